using System;
using System.ComponentModel;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings
{
    /// <summary>
    /// Connection page for a CDI device reached through a modem: the serial line to the modem and the number to call.
    /// </summary>
    [ToolboxItem(false)]
    internal class ModemCdiSettingsPage : SeriallineCdiSettingsPage, ISettingPageOptions
    {
        private readonly ModemSettingsPanel _modem = new ModemSettingsPanel();

        public ModemCdiSettingsPage()
        {
            Controls.Add(_modem);
            _modem.CallNumberChanged += (sender, e) => IsValidChanged?.Invoke(this, EventArgs.Empty);
            m_Setup.ValueChanged += (sender, e) => IsValidChanged?.Invoke(this, EventArgs.Empty);
        }

        public new event EventHandler<EventArgs> IsValidChanged;

        /// <summary>
        /// A modem connection set up by hand needs a number to call.
        /// </summary>
        public new bool IsValid
        {
            get { return m_Setup.CheckedIndex == SetupAutomatically || _modem.HasCallNumber; }
        }

        public override IOnlineCommunicationSetting Setting
        {
            get
            {
                var setting = base.Setting;
                return m_Setup.CheckedIndex == SetupAutomatically ? setting : _modem.ToModemSetting(setting, OnlineCommunicationType.CdiModem);
            }

            set
            {
                base.Setting = value;
                _modem.Show(value);
            }
        }
    }
}
