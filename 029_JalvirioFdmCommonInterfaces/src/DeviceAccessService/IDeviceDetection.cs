/*
 * Declares device auto-detection that starts from a communication setting, reports progress and
 * completion through events, exposes whether it is running, and can be cancelled.
 */
using System;
using Jalvirio.Fdm.Common.Interfaces.Events;

namespace Jalvirio.Fdm.Common.Interfaces.DeviceAccessService
{
    public interface IDeviceDetection
    {
        event EventHandler<SerialDeviceAutoDetectionEventArgs> DetectionFinished;
        event EventHandler<ProgressEventArgs> Progress;

        bool IsDeviceDetectionInProgress { get; }

        bool BeginDeviceAutoDetection(IOnlineCommunicationSetting settings);

        void Cancel();
    }
}
