/*
 * Builds the modem fields of a modem connection page and turns them into a modem setting. The page
 * passes in its setup option set and the index of its automatic choice. While that choice is
 * checked, the panel needs no call number and hands back the page's serial setting unchanged.
 * ToSetting appends the modem fields as key=value pairs to the serial settings string, and Show
 * fills the fields back from a setting. IsValidChanged is raised when the call number or the setup
 * choice changes, so the page can read IsValid again.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings
{
    /// <summary>
    /// The modem part of the modem connection pages: number to call, dialing prefix, dial mode,
    /// init command and connect timeout. Unless its page's setup is automatic, it turns the serial setting of its page
    /// into a modem setting and needs a number to call.
    /// </summary>
    internal class ModemSettingsPanel : TableLayoutPanel
    {
        private readonly TextBox _callNumber = new TextBox { Width = 200 };
        private readonly TextBox _dialingPrefix = new TextBox { Width = 80 };
        private readonly ComboBox _dialMode = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 120 };
        private readonly TextBox _initCommand = new TextBox { Width = 200 };
        /// <summary>
        /// Connect timeout in seconds, from 1 to 600, default 60; it is stored in the settings as
        /// milliseconds.
        /// </summary>
        private readonly NumericUpDown _connectTimeout = new NumericUpDown { Minimum = 1, Maximum = 600, Value = 60, Width = 80 };
        private readonly UltraOptionSet _setup;
        /// <summary>
        /// Index within _setup that stands for automatic setup; it is compared with CheckedIndex.
        /// </summary>
        private readonly int _setupAutomatically;
        private readonly OnlineCommunicationType _modemType;

        public ModemSettingsPanel(UltraOptionSet setup, int setupAutomatically, OnlineCommunicationType modemType)
        {
            _setup = setup;
            _setupAutomatically = setupAutomatically;
            _modemType = modemType;
            Dock = DockStyle.Bottom;
            AutoSize = true;
            ColumnCount = 2;
            // With two columns, each AddRow puts its label in the first cell and its editor in the
            // second, so the rows appear in this order.
            AddRow("Call number", _callNumber);
            AddRow("Dialing prefix", _dialingPrefix);
            AddRow("Dial mode", _dialMode);
            AddRow("Init command", _initCommand);
            AddRow("Connect timeout [s]", _connectTimeout);

            foreach (ModemDialMode mode in Enum.GetValues(typeof(ModemDialMode)))
            {
                _dialMode.Items.Add(mode);
            }

            // Default stays selected unless Show picks another mode.
            _dialMode.SelectedItem = ModemDialMode.Default;
            _callNumber.TextChanged += (sender, e) => IsValidChanged?.Invoke(this, EventArgs.Empty);
            _setup.ValueChanged += (sender, e) => IsValidChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler<EventArgs> IsValidChanged;

        /// <summary>
        /// A modem connection set up by hand needs a number to call.
        /// </summary>
        public bool IsValid
        {
            // Whitespace counts as empty, so a call number of "  " is not valid unless setup is
            // automatic.
            get { return _setup.CheckedIndex == _setupAutomatically || _callNumber.Text.Trim().Length > 0; }
        }

        /// <summary>
        /// The given serial setting of the page, as a modem setting unless the setup is automatic.
        /// </summary>
        public IOnlineCommunicationSetting ToSetting(IOnlineCommunicationSetting serialSetting)
        {
            if (_setup.CheckedIndex == _setupAutomatically)
            {
                return serialSetting;
            }
            // Free-text fields are escaped so that a ';' or '=' typed in them cannot split a pair.
            // The timeout goes from seconds to milliseconds with invariant digits, so 60 becomes
            // ConnectTimeout=60000.
            string settings = serialSetting.Settings
                + ";Type=" + _modemType
                + ";CallNumber=" + Uri.EscapeDataString(_callNumber.Text.Trim())
                + ";DialPrefix=" + Uri.EscapeDataString(_dialingPrefix.Text.Trim())
                + ";DialMode=" + _dialMode.SelectedItem
                + ";InitCommand=" + Uri.EscapeDataString(_initCommand.Text.Trim())
                + ";ConnectTimeout=" + ((int)_connectTimeout.Value * 1000).ToString(CultureInfo.InvariantCulture);
            return new OnlineCommunicationSetting(settings);
        }

        public void Show(IOnlineCommunicationSetting setting)
        {
            _callNumber.Text = setting.ModemCallNumber ?? string.Empty;
            _dialingPrefix.Text = setting.ModemDialingPrefix ?? string.Empty;
            _dialMode.SelectedItem = setting.ModemDialMode ?? ModemDialMode.Default;
            _initCommand.Text = setting.ModemInitCommand ?? string.Empty;
            if (setting.ModemConnectWaitTimeOut.HasValue)
            {
                // Milliseconds go back to whole seconds by integer division and are then clamped
                // into the editor's range: 45500 gives 45, 900000 gives 600, and 500 gives 0 and
                // then 1. Without a value the editor keeps what it already shows.
                _connectTimeout.Value = Math.Max(_connectTimeout.Minimum, Math.Min(_connectTimeout.Maximum, setting.ModemConnectWaitTimeOut.Value / 1000));
            }
        }

        private void AddRow(string text, Control editor)
        {
            Controls.Add(new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left });
            Controls.Add(editor);
        }
    }
}
