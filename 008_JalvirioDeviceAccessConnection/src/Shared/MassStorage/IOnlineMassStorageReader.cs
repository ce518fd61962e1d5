using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Memory;

namespace Jalvirio.DeviceAccess.Connection.Shared.MassStorage
{
    /// <summary>
    /// Interface to device specific mass storage reader eventhandling and actions.
    /// </summary>
    public interface IOnlineMassStorageReader
    {
        event EventHandler<RecorderFileInfosEventArgs> OnDeviceFileInfosReceived;

        /// <summary>
        /// Is the current modus capable, that reading the device mass storage is permitted.
        /// </summary>
        bool IsOnlineMassStorageReadAllowed { get; }

        /// <summary>
        /// Reading mass storage information.
        /// </summary>
        /// <param name="clientId"></param>
        /// <param name="userEventId"></param>
        void BeginReadOnlineMassStorageInformation(DeviceClientIds clientId, uint userEventId);

        /// <summary>
        /// Reading mass storage files and data.
        /// </summary>
        /// <param name="fileInfos"></param>
        void BeginReadOnlineMassStorageData(Dictionary<string, List<RecorderFileInfo>> fileInfos, DeviceClientIds clientId, uint userEventId);
    }
}
