/*
 * Event data holding the serial devices found by a detection run and its SerialDeviceBrowser
 * return code.
 */
using System;
using System.Collections.Generic;

namespace Jalvirio.DeviceAccess.Connection.Shared.Detection
{
    public sealed class SerialDeviceDetectionArgs : EventArgs
    {
        public List<SerialDeviceSettings> Result { get; internal set; }

        public SerialDeviceBrowser.ReturnCode ReturnCode { get; internal set; }
    }
}
