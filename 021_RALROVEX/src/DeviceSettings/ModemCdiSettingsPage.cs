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
        private readonly ModemSettingsPanel _modem;

        public ModemCdiSettingsPage()
        {
            _modem = new ModemSettingsPanel(m_Setup, SetupAutomatically, OnlineCommunicationType.CdiModem);
            Controls.Add(_modem);
            _modem.IsValidChanged += (sender, e) => IsValidChanged?.Invoke(this, EventArgs.Empty);
        }

        public new event EventHandler<EventArgs> IsValidChanged;

        public new bool IsValid
        {
            get { return _modem.IsValid; }
        }

        public override IOnlineCommunicationSetting Setting
        {
            get { return _modem.ToSetting(base.Setting); }

            set
            {
                base.Setting = value;
                _modem.Show(value);
            }
        }
    }
}
