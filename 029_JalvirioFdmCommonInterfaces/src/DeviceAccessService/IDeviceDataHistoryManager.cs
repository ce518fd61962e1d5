/*
 * Declares how a device read-state event is written into device data history, with an optional
 * explicit timestamp.
 */
using System;
using Jalvirio.Fdm.Common.Interfaces.Events;

namespace Jalvirio.Fdm.Common.Interfaces.DeviceAccessService
{
    public interface IDeviceDataHistoryManager
    {
        bool UpdateDeviceDataHistory(DeviceDataReadStateEventArgs args);

        /// <summary>
        /// Overload that takes the timestamp from the caller.
        /// </summary>
        bool UpdateDeviceDataHistory(DeviceDataReadStateEventArgs args, DateTime timeStamp);
    }
}
