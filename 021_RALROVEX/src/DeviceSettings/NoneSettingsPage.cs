/*
 * Stands in as the settings page when no connection type is chosen. It only remembers the device
 * type of the setting it was given and gives back a setting of type None for that device type.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings
{
    /// <summary>
    /// The page shown while no connection is chosen: it has nothing to set and gives a setting without a connection.
    /// </summary>
    [ToolboxItem(false)]
    internal class NoneSettingsPage : UserControl, IOnlineSettingsPageInfo
    {
        public NoneSettingsPage()
        {
            BackColor = System.Drawing.Color.White;
        }

        /// <summary>
        /// The page itself is the control to show; nothing else is set up.
        /// </summary>
        public Control Initialize()
        {
            return this;
        }

        public void Activate()
        {
        }

        public string PageText
        {
            get { return string.Empty; }
        }

        public IOnlineCommunicationSetting Setting
        {
            get { return new OnlineCommunicationSetting(OnlineCommunicationType.None, DeviceType); }
            // A null setting resets the device type to Undefined; everything else in the setting
            // is dropped.
            set { DeviceType = value != null ? value.DeviceCommunicationType : DeviceCommunicationType.Undefined; }
        }

        public DeviceCommunicationType DeviceType { get; set; }

        public bool SupportsAutomaticDeviceDetection
        {
            get { return false; }
        }
    }
}
