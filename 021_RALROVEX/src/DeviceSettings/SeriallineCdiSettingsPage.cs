/*
 * Serial settings page for CDI devices that reuses the inherited serial-port controls but hides
 * the readout-PC checkbox and the client-identifier controls, so only the address and port
 * parameters stay editable. The Setting setter loads an OnlineCommunicationSetting into the
 * controls and caches the time-related values that have no control on this page. The getter builds
 * a new automatic or manual setting from the controls and writes those cached values back, so they
 * survive a load-edit-save round trip. Automatic mode is tied to index 0 of m_Setup and, through
 * the override at the end, to PcAutomatic only.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO.Ports;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings
{
    [ToolboxItem(false)]
    internal class SeriallineCdiSettingsPage : SerialinePcwSettingsPage
    {
        /// <summary>
        /// Captured once at construction; the device address and the baud rate and data-bit texts
        /// are parsed and formatted with it.
        /// </summary>
        private readonly CultureInfo _cultureInfo = CultureInfo.CurrentCulture;
        /// <summary>
        /// These values have no control on this page; the Setting setter fills them and the getter
        /// copies them unchanged into each setting it builds.
        /// </summary>
        private string _dataBlock;
        private TimeSetting _timeSetting;
        private int _timezone;
        private DateTime _beginSummertime;
        private DateTime _beginWintertime;

        public SeriallineCdiSettingsPage()
        {
            // Hides the readout-PC checkbox and the client-identifier controls and resets the
            // address to 0; ShowClientId ignores writes, so the false set here stays in force.
            m_enableReadoutPC.Visible = false;
            _showClientId = false;
            m_clientIdentifier.Visible = false;
            m_clientIdentifierLabel.Visible = false;
            m_DeviceAddress.Value = 0;
        }

        public override IOnlineCommunicationSetting Setting
        {
            get
            {
                // The editor holds seconds and the setting expects milliseconds, e.g. 2.5 becomes
                // 2500.
                var connectionTimeout = (int)((double)m_readTimeout.Value * 1000d);
                
                // Index 0 of m_Setup is the automatic option; any other index builds a manual
                // serial setting.
                bool isAutomaticDeviceDetection = m_Setup.CheckedIndex == 0;
                OnlineCommunicationSetting setting;

                if (isAutomaticDeviceDetection)
                {
                    // Automatic detection uses only the device type, address and data block; the
                    // port controls are not read in this branch.
                    setting = OnlineCommunicationSetting.CreateSerialAutomatic(_deviceType,
                                                                               byte.Parse(m_DeviceAddress.Text,
                                                                                          _cultureInfo), 1, _dataBlock);
                }
                else
                {
                    // Parity and stop bits are parsed by enum name from each combo item's
                    // DataValue, while baud rate and data bits are parsed from the item text; a
                    // value that does not parse throws here.
                    setting = OnlineCommunicationSetting.CreateCdiSerial(byte.Parse(m_DeviceAddress.Text, _cultureInfo),
                                                                         m_Port.Text,
                                                                         int.Parse(m_Baudrate.SelectedItem.ToString(),
                                                                                   _cultureInfo),
                                                                         int.Parse(m_DataBits.SelectedItem.ToString(),
                                                                                   _cultureInfo),
                                                                         (Parity)
                                                                         Enum.Parse(typeof (Parity),
                                                                                    m_Parity.SelectedItem.DataValue.
                                                                                        ToString()),
                                                                         (StopBits)
                                                                         Enum.Parse(typeof (StopBits),
                                                                                    m_StopBits.SelectedItem.DataValue.
                                                                                        ToString()), connectionTimeout,
                                                                         _deviceType, _dataBlock);
                }

                // Assigned after creation in both branches, so the cached time values reach either
                // kind of setting.
                setting.TimeSetting = _timeSetting;
                setting.TimeZone = _timezone;
                setting.BeginSummertime = _beginSummertime;
                setting.BeginWintertime = _beginWintertime;
                
                return setting;
            }

            set
            {
                m_DeviceAddress.Text = value.DeviceAddress.ToString(_cultureInfo);
                // Selects the automatic index only for PcAutomatic; every other communication type
                // switches to the manual layout.
                m_Setup.CheckedIndex = IsAutomaticCommunicationType(value.CommunicationType) ? 0 : 1;
                
                // For PcAutomatic the port controls keep their current values; otherwise each
                // parameter is applied only when present, so a null leaves that control unchanged.
                if (value.CommunicationType != OnlineCommunicationType.PcAutomatic)
                {
                    if (value.SerialPortName != null)
                        m_Port.Value = value.SerialPortName;
                    if (value.SerialBaudRate != null)
                        m_Baudrate.Value = value.SerialBaudRate.ToString();
                    if (value.SerialDataBits != null)
                        m_DataBits.Value = value.SerialDataBits.ToString();
                    if (value.SerialParity != null)
                        ComboHelper.SelectComboBoxItem(m_Parity, value.SerialParity.ToString());
                    if (value.SerialStopBits != null)
                        ComboHelper.SelectComboBoxItem(m_StopBits, value.SerialStopBits.ToString());
                    if (value.SerialReadTimeOut != null)
                    {
                        // Converts milliseconds back to the seconds shown in the editor, e.g. 3000
                        // becomes 3.0.
                        double readTimeout = value.SerialReadTimeOut.Value/1000d;
                        SetConnectionTimeoutValue(readTimeout);
                    }
                }

                _dataBlock = value.DataBlock;
                _timeSetting = value.TimeSetting;
                _timezone = value.TimeZone;
                _beginSummertime = value.BeginSummertime;
                _beginWintertime = value.BeginWintertime;
                // Still selects the client identifier in its combo even though the constructor hid
                // that combo.
                ComboHelper.SelectComboBoxItem(m_clientIdentifier, value.ClientIdentifier.ToString(CultureInfo.InvariantCulture));
            }
        }

        public override bool ShowClientId
        {
            get
            {
                return this._showClientId;
            }
            // Writes are discarded, so the client identifier cannot be made visible on this page.
            set
            {
                //force always to hide the ClientIdentifier
            }
        }

        /// <summary>
        /// Narrows the automatic case to PcAutomatic; the Setting setter uses it to choose the
        /// m_Setup index.
        /// </summary>
        protected override bool IsAutomaticCommunicationType(OnlineCommunicationType communicationType)
        {
            return communicationType == OnlineCommunicationType.PcAutomatic;
        }
    }
}
