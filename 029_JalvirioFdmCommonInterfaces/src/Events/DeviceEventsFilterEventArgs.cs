/*
 * Event data naming a device and a category. Both are stored as given, and handlers can change
 * them.
 */
using System;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
    public class DeviceEventsFilterEventArgs : EventArgs
    {
        public DeviceEventsFilterEventArgs(string deviceName, string categoryName)
        {
            DeviceName = deviceName;
            CategoryName = categoryName;
        }

        public string DeviceName { get; set; }

        public string CategoryName { get; set; }
    }
}
