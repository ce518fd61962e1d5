/*
 * Edits the settings for an Oracle database connection and, when the display options enable
 * reporting, for a reporting server and its read-only user. Connection fields are loaded from a
 * connection string on Load or ResetToDefault and turned back into one through
 * OracleConnectionStringBuilder; empty host, port or SID fall back to branding defaults.
 * Text-change handlers show or clear a forbidden icon beside each field as it is typed. The two
 * Test buttons raise events for the owner to run the actual checks: the database test runs
 * synchronously on the UI thread, while the reporting test runs on a thread-pool thread and
 * marshals its result back.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using EH.Fdm.Common.Branding.Properties;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Resources.Properties;
using Oracle.DataAccess.Client;
using DataResources = Jalvirio.Fdm.Common.Resources.DataManagement.Resources;
using GuiResources = Jalvirio.Fdm.Common.Resources.Gui.Resources;
using Resources = EH.Fdm.Common.Branding.Properties.Resources;

namespace Jalvirio.Fdm.Database.OracleAdapter
{
    public partial class OracleConfigurationUserControl : UserControl
    {
        /// <summary>
        /// Kept so that Load and ResetToDefault can both restore the fields to the string the
        /// control was created with.
        /// </summary>
        private readonly String _initialConnectionString;

        public OracleConfigurationUserControl(String initialConnectionString, DisplayOptions displayOptions)
        {
            _initialConnectionString = initialConnectionString;

            // InitializeComponent must run first, because localization and the visibility line
            // below write to controls it creates.
            InitializeComponent();
            InitializeLocalization();

            // Reporting is enabled only when the enableReporting flag is set, whatever other flags
            // are combined with it.
            IsReportingEnabled = (displayOptions & DisplayOptions.enableReporting) == DisplayOptions.enableReporting;
            _reportingGroupBox.Visible = IsReportingEnabled;
        }

        /// <summary>
        /// Subscribers receive the candidate settings and report the outcome by setting ErrorCode,
        /// and for the database check IsValid, on the event args.
        /// </summary>
        internal event EventHandler<CheckConnectionSettingsEventArgs> TestDatabaseButtonPressed;
        internal event EventHandler<CheckReportingSettingsEventArgs> TestReportingButtonPressed;

        /// <summary>
        /// Reading builds a new string from the current field values, and writing splits a string
        /// back into those fields.
        /// </summary>
        internal String ConnectionString
        {
            get
            {
                return GetConnectionString();
            }
            set
            {
                SetConnectionString(value);
            }
        }

        internal Boolean IsReportingEnabled
        {
            get;
            private set;
        }

        internal IReportingSetting ReportingSetting
        {
            get
            {
                // The port editor's range of 0 to 65535 keeps this value within UInt16.
                return new ReportingSetting
                {
                    Server = _reportingServerTextEditor.Text.Trim(),
                    Port = Convert.ToUInt16(_reportingPortNumericEditor.Value),
                    ReadonlyUserName = _reportingReadonlyUserNameTextEditor.Text.Trim(),
                    ReadonlyUserPassword = _reportingReadonlyUserPasswordTextEditor.Text.Trim()
                };
            }
            set
            {
                // A null setting is ignored and leaves the reporting fields as they are.
                if (value == null)
                {
                    return;
                }

                _reportingServerTextEditor.Text = value.Server;
                _reportingPortNumericEditor.Value = value.Port;
                _reportingReadonlyUserNameTextEditor.Text = value.ReadonlyUserName;
                _reportingReadonlyUserPasswordTextEditor.Text = value.ReadonlyUserPassword;
            }
        }

        /// <summary>
        /// This is the same reload that happens on Load, so any edits made since then are
        /// discarded.
        /// </summary>
        internal void ResetToDefault()
        {
            SetConnectionString(_initialConnectionString);
        }

        /// <summary>
        /// Returns true only when host, SID, user name and password are all non-empty and the port
        /// text parses as an integer; the parsed port's range is not checked.
        /// </summary>
        internal Boolean IsConfigurationValid()
        {
            if (String.IsNullOrEmpty(m_textBoxHost.Text))
            {
                return false;
            }

            if (String.IsNullOrEmpty(m_textBoxSid.Text))
            {
                return false;
            }

            Int32 portNumber;
            if (!Int32.TryParse(m_textBoxPort.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out portNumber))
            {
                return false;
            }

            // Unlike GetConnectionString, empty credentials are never replaced by defaults, so an
            // empty user name or password fails validation.
            return !String.IsNullOrEmpty(m_textBoxPassword.Text) && !String.IsNullOrEmpty(m_textBoxUserName.Text);
        }

        /// <summary>
        /// Empty host, unparsable port and empty SID are replaced with the branding defaults, so a
        /// string is produced even from an incomplete form. User name and password are passed
        /// through as typed.
        /// </summary>
        private String GetConnectionString()
        {
            String host = m_textBoxHost.Text;
            if (String.IsNullOrEmpty(host))
            {
                host = Resources.OracleDefaultHost;
            }
            // Port text is parsed with the invariant culture, so digit grouping or local digits
            // are rejected and the default port is used instead.
            Int32 portNumber;
            if (!Int32.TryParse(m_textBoxPort.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out portNumber))
            {
                portNumber = Int32.Parse(Resources.OracleDefaultPort, NumberStyles.Integer, CultureInfo.InvariantCulture);
            }

            String sid = m_textBoxSid.Text;
            if (String.IsNullOrEmpty(sid))
            {
                sid = Resources.OracleDefaultSid;
            }

            // EncodeDataSource packs host, port and SID into the single DataSource value;
            // SetConnectionString reverses this with the matching Decode methods.
            String builtConnectionString = new OracleConnectionStringBuilder
            {
                DataSource = OracleConnectionSetting.EncodeDataSource(host, portNumber, sid),
                UserID = m_textBoxUserName.Text,
                Password = m_textBoxPassword.Text
            }.ConnectionString;
            return builtConnectionString;
        }

        /// <summary>
        /// Each Text assignment raises that field's TextChanged handler, so the warning icons are
        /// updated as a side effect.
        /// </summary>
        private void SetConnectionString(String connectionString)
        {
            // A null or empty string loads the default host, port and SID and clears the
            // credentials, which shows the forbidden icons beside user name and password.
            if (String.IsNullOrEmpty(connectionString))
            {
                m_textBoxHost.Text = Resources.OracleDefaultHost;
                m_textBoxPort.Text = Resources.OracleDefaultPort;
                m_textBoxSid.Text = Resources.OracleDefaultSid;
                m_textBoxUserName.Text = String.Empty;
                m_textBoxPassword.Text = String.Empty;
            }
            else
            {
                // A string the builder cannot parse is not caught here and fails the caller.
                OracleConnectionStringBuilder builder = new OracleConnectionStringBuilder(connectionString); 
                m_textBoxSid.Text = OracleConnectionSetting.DecodeSid(builder.DataSource);
                m_textBoxHost.Text = OracleConnectionSetting.DecodeHost(builder.DataSource);
                m_textBoxPort.Text = OracleConnectionSetting.DecodePort(builder.DataSource);
                m_textBoxUserName.Text = builder.UserID;
                m_textBoxPassword.Text = builder.Password;
            }
        }

        /// <summary>
        /// Replaces the designer's fixed captions with localized resource strings.
        /// </summary>
        private void InitializeLocalization()
        {
            m_groupBoxConnection.Text = DataResources.InitOracleGroupBoxConnection;
            m_labelHost.Text = DataResources.InitOracleLabelHost;
            m_labelPort.Text = DataResources.InitOracleLabelPort;
            m_labelSid.Text = DataResources.InitOracleLabelSid;
            m_labelUsername.Text = DataResources.InitOracleLabelUserName;
            m_labelPassword.Text = DataResources.InitOracleLabelPassword;
            m_testButton.Text = DataResources.InitOracleTestButton;

            _reportingGroupBox.Text = DataResources.InitOracleReportingGroupBox;
            _reportingServerLabel.Text = DataResources.InitOracleReportingServerLabel;
            _reportingPortLabel.Text = DataResources.InitOracleReportingPortLabel;
            _reportingReadonlyUserNameLabel.Text = DataResources.InitOracleReportingReadonlyUserNameLabel;
            _reportingReadonlyUserPasswordLabel.Text = DataResources.InitOracleReportingReadonlyUserPasswordLabel;
            _reportingTestButton.Text = DataResources.InitOracleReportingTestButton;
        }

        private void ConfigurationUserControlOnLoad(Object sender, EventArgs e)
        {
            SetConnectionString(_initialConnectionString);
        }

        /// <summary>
        /// This handler and the next three follow the same rule: an empty field shows the forbidden
        /// image, and any text clears it.
        /// </summary>
        private void OnTextBoxHostTextChanged(Object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(m_textBoxHost.Text))
            {
                m_labelHostWarning.Image = Jalvirio.Fdm.Common.Resources.Properties.Resources.forbidden;
            }
            else
            {
                m_labelHostWarning.Image = null;
            }
        }

        private void OnTextBoxSidTextChanged(Object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(m_textBoxSid.Text))
            {
                m_labelSidWarning.Image = Jalvirio.Fdm.Common.Resources.Properties.Resources.forbidden;
            }
            else
            {
                m_labelSidWarning.Image = null;
            }
        }

        private void OnTextBoxUserNameTextChanged(Object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(m_textBoxUserName.Text))
            {
                m_labelUserNameWarning.Image = Jalvirio.Fdm.Common.Resources.Properties.Resources.forbidden;
            }
            else
            {
                m_labelUserNameWarning.Image = null;
            }
        }

        private void OnTextBoxPasswordTextChanged(Object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(m_textBoxPassword.Text))
            {
                m_labelPasswordWarning.Image = Jalvirio.Fdm.Common.Resources.Properties.Resources.forbidden;
            }
            else
            {
                m_labelPasswordWarning.Image = null;
            }
        }

        /// <summary>
        /// The database test needs both a valid form and a subscriber's verdict; with no
        /// subscriber, a form that passes IsConfigurationValid is reported as successful without
        /// any connection attempt.
        /// </summary>
        private void OnTestButtonClick(Object sender, EventArgs e)
        {
            m_labelTestInfo.Text = string.Empty;
            // Update repaints the cleared label right away, because the handler below blocks the
            // UI thread until it returns.
            m_labelTestInfo.Update();

            bool result = IsConfigurationValid();
            CheckConnectionSettingsErrorCode upgradeState = CheckConnectionSettingsErrorCode.None;
            // The connection string is built only after validation passes, so the subscriber never
            // receives one filled in from defaults.
            if (result && TestDatabaseButtonPressed != null)
            {
                var connectionStringForTest = GetConnectionString();
                var eventArgs = new CheckConnectionSettingsEventArgs(connectionStringForTest);
                TestDatabaseButtonPressed(this, eventArgs);
                upgradeState = eventArgs.ErrorCode;
                result = eventArgs.IsValid;
            }

            // Success takes precedence over the error code; version errors get their own messages,
            // and any other failure gets the generic one.
            if (result)
            {
                m_labelTestInfo.Text = DataResources.Str_DbConnectionSuccessful;
                m_labelTestInfo.Appearance.ForeColor = Color.Green;
            }
            else if (upgradeState == CheckConnectionSettingsErrorCode.DatabaseVersionTooHigh)
            {
                m_labelTestInfo.Text = GuiResources.Str_DatabaseVersionTooHighMbox;
                m_labelTestInfo.Appearance.ForeColor = Color.Red;
            }
            else if (upgradeState == CheckConnectionSettingsErrorCode.DatabaseVersionTooLow)
            {
                m_labelTestInfo.Text = GuiResources.Str_DatabaseVersionTooLowMbox;
                m_labelTestInfo.Appearance.ForeColor = Color.Red;
            }
            else
            {
                m_labelTestInfo.Text = DataResources.Str_DbConnectionFails;
                m_labelTestInfo.Appearance.ForeColor = Color.Red;
            }
        }

        /// <summary>
        /// Shared by both numeric editors: invalid input is replaced by the last valid value, and
        /// the focus is released so the user can leave the field.
        /// </summary>
        private void OnNumericEditorValidationError(Object sender, Infragistics.Win.UltraWinEditors.ValidationErrorEventArgs e)
        {
            Infragistics.Win.UltraWinEditors.UltraNumericEditor numericEditor = sender as Infragistics.Win.UltraWinEditors.UltraNumericEditor;
            if (numericEditor != null)
            {
                numericEditor.Value = e.LastValidValue;
                e.RetainFocus = false;
            }
        }

        private void ReportingServerTextEditorOnTextChanged(Object sender, EventArgs e)
        {
            var ipRegex = new Regex(@"^(?:(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$");
            var hostnameRegex = new Regex(@"^(([a-zA-Z0-9]|[a-zA-Z0-9][a-zA-Z0-9\-]*[a-zA-Z0-9])\.)*([A-Za-z]|[A-Za-z][A-Za-z0-9\-]*[A-Za-z0-9])$");

            if (!String.IsNullOrEmpty(_reportingServerTextEditor.Text) &&
                !ipRegex.IsMatch(_reportingServerTextEditor.Text) &&
                !hostnameRegex.IsMatch(_reportingServerTextEditor.Text))
            {
                _reportingServerWarningPictureBox.Image = Jalvirio.Fdm.Common.Resources.Properties.Resources.forbidden;
            }
            else
            {
                _reportingServerWarningPictureBox.Image = null;
            }
        }

        private void ReportingReadonlyUserNameTextEditorOnTextChanged(Object sender, EventArgs e)
        {
            // The pattern is not anchored, so any single letter anywhere makes the name pass: "1a"
            // is accepted and "123" is flagged.
            const string userNameRegex = @"[a-zA-Z]";
            bool isUserNameValid = !String.IsNullOrEmpty(_reportingReadonlyUserNameTextEditor.Text) &&
                                    Regex.IsMatch(_reportingReadonlyUserNameTextEditor.Text, userNameRegex); 

            _reportingReadonlyUserNameWarningPictureBox.Image = isUserNameValid ? null : Jalvirio.Fdm.Common.Resources.Properties.Resources.forbidden;    
        }

        /// <summary>
        /// Nothing happens when no one subscribes to TestReportingButtonPressed.
        /// </summary>
        private void ReportingTestButtonOnClick(Object sender, EventArgs e)
        {
            var handler = TestReportingButtonPressed;
            if (handler != null)
            {
                // The settings and the connection string are read here on the UI thread, before
                // queuing, because the worker thread must not touch the controls.
                var eventArgs = new CheckReportingSettingsEventArgs(ReportingSetting, GetConnectionString());
                // The handler runs off the UI thread so a slow reporting check does not freeze the
                // form; its result is passed to UpdateReportingTestInformation, which switches
                // back to the UI thread.
                ThreadPool.QueueUserWorkItem(o =>
                {
                    handler(this, eventArgs);
                    UpdateReportingTestInformation(eventArgs.ErrorCode);
                });
            }
        }

        /// <summary>
        /// Called from the thread-pool worker, so it re-enters itself on the UI thread before
        /// touching any labels.
        /// </summary>
        private void UpdateReportingTestInformation(ReportingSettingsErrorCode connectionState)
        {
            // Invoke blocks the worker until the UI thread has finished the update.
            if (InvokeRequired)
            {
                MethodInvoker del = () => UpdateReportingTestInformation(connectionState);
                Invoke(del);
                return;
            }

            // The order of checks sets the priority when several flags are combined: for example,
            // server unavailable together with invalid credentials shows only the server message.
            // Any code that matches none of these branches leaves the label unchanged.
            if (connectionState == ReportingSettingsErrorCode.None)
            {
                _reportingTestInfoLabel.Appearance.ForeColor = Color.Green;
                _reportingTestInfoLabel.Text = DataResources.ReportSettingsSuccessful;
            }
            else if ((connectionState & ReportingSettingsErrorCode.ErrorReportingServerNotAvailable) != 0)
            {
                _reportingTestInfoLabel.Appearance.ForeColor = Color.Red;
                _reportingTestInfoLabel.Text = DataResources.ReportSettingsErrorReportingServerNotAvailable;
            }
            else if ((connectionState & ReportingSettingsErrorCode.ReadonlyUserCredentialInvalid) != 0 || 
                     (connectionState & ReportingSettingsErrorCode.DatabaseServerNotAvailable) != 0)
            {
                _reportingTestInfoLabel.Appearance.ForeColor = Color.Red;
                _reportingTestInfoLabel.Text = DataResources.ReportSettingsErrorCannotConnectToDatabase;
            }
            else if ((connectionState & ReportingSettingsErrorCode.WarningReadonlyUserHasTooManyAccessRights) == ReportingSettingsErrorCode.WarningReadonlyUserHasTooManyAccessRights)
            {
                // The access-rights warning is shown only when no error flag matched above.
                _reportingTestInfoLabel.Appearance.ForeColor = Color.DarkOrange;
                _reportingTestInfoLabel.Text = DataResources.ReportSettingsWarningReadonlyUserHasTooManyAccessRights;
            }
        }
    }
}
