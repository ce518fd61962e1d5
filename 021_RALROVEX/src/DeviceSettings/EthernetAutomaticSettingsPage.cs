/*
 * Builds and restores the online communication setting for an Ethernet connection, always tagged
 * with the ACRONET communication type instead of the DeviceType property the base page uses. The
 * getter reads the device address, port, server text and read-out PC number from the inherited
 * editors. When the multi-readout box is unchecked, the read-out PC number is forced to 1. The
 * setter writes a stored setting back into the same editors. Automatic device detection is
 * reported as supported.
 */
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Resources;
using Infragistics.Win.UltraWinEditors;
using System.Globalization;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings
{
    [System.ComponentModel.ToolboxItem(false)]
    internal class EthernetAutomaticSettingsPage : EthernetSettingsPage
    {
        public override bool SupportsAutomaticDeviceDetection
        {
            get
            {
                return true;
            }
        }

        public override IOnlineCommunicationSetting Setting
        {
            get
            {
                int clientIdentifier = int.Parse(this.m_clientIdentifier.SelectedItem.ToString(), CultureInfo.InvariantCulture);
                if (!m_enableReadoutPC.Checked)
                {
                    // The selected combo item is parsed before this check, so a selection is
                    // needed even though its value is replaced here.
                    clientIdentifier = 1;
                }
                return new OnlineCommunicationSetting(
                        byte.Parse(m_DeviceAddress.Text, CultureInfo.InvariantCulture),
                        int.Parse(m_EthernetPort.Text, CultureInfo.InvariantCulture), 
                        m_ServerAddress.Text, 
                        DeviceCommunicationType.ACRONET,
                        clientIdentifier) as IOnlineCommunicationSetting;
            }
            set
            {
                this.m_DeviceAddress.Text = value.DeviceAddress.ToString(CultureInfo.InvariantCulture);
                this.m_ServerAddress.Text = value.EthernetServerAddress;
                this.m_EthernetPort.Text = value.EthernetPort.ToString();
                ComboHelper.SelectComboBoxItem(this.m_clientIdentifier, value.ClientIdentifier.ToString(CultureInfo.InvariantCulture));
            }
        }
    }
}
