using System;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
    /// <summary>
    /// Contains Information about communicationSettings changes
    /// </summary>
    public class DeviceCommunicationChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceCommunicationChangedEventArgs"/> class.
        /// </summary>
        /// <param name="changedSettings">The changed settings.</param>
        /// <param name="device">The device.</param>
        public DeviceCommunicationChangedEventArgs(IOnlineCommunicationSetting changedSettings, IDevice device)
        {
            ChangedSettings = changedSettings;
            Device = device;
        }

        /// <summary>
        /// Gets the changed communications settings
        /// </summary>
        public IOnlineCommunicationSetting ChangedSettings { get; private set; }

        /// <summary>
        /// Gets the device the eventet when changing the setting
        /// </summary>
        public IDevice Device { get; private set; }
    }
}
