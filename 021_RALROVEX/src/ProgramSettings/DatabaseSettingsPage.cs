/*
 * Database settings page that lets the user pick a database adapter, hosts that adapter's own
 * configuration control and edits a database-size warning. Initialize fills the adapter combo from
 * the database service and snapshots the current adapter type, connection string, reporting
 * setting and whether a test connection succeeded; changing the selection swaps the hosted control
 * for the chosen adapter's connection setting. ValidateSettings and OnOK compare the edited
 * setting with that snapshot: ValidateSettings asks the user to confirm a change, and OnOK applies
 * it through the database service only after all other windows could be closed. The warning flag
 * and limit are read from and written to the structural database layer as string settings.
 */
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using DataManagement = Jalvirio.Fdm.Common.Resources.DataManagement;
using Gui = Jalvirio.Fdm.Common.Resources.Gui;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using DatabaseAdapterType = Jalvirio.Fdm.Common.Interfaces.Enums.DatabaseAdapterType;
using ValueListItem = Infragistics.Win.ValueListItem;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings
{
    // This class is public only because the compiler requires it so.
    // It's functionality should not be used directly by other
    // Fieldmanager components.
    // All interactions with this class should be done through IDatabaseService!

    /// <summary>
    ///  Control displaying a dropbox to select the database system to use and encapsulate the adapter dependent control
    /// </summary>
    public class DatabaseSettingsPage : UserControl, ISettingsPageInfo
    {
        private readonly IServiceManager _serviceManager;
        private readonly IWindowManager _windowManager;

        /// <summary>
        /// Connection setting whose configuration control is currently shown; it is replaced when
        /// another adapter is selected, and it is the object OnOK applies.
        /// </summary>
        private IDatabaseConnectionSetting _currentConnectionSetting;
        /// <summary>
        /// Snapshot taken in Initialize; OnOK and ValidateSettings compare the edited setting
        /// against these three values to decide whether anything changed.
        /// </summary>
        private DatabaseAdapterType _initialAdapterType;
        private string _initialConnectionString;
        private IReportingSetting _initialReportSetting;

        /// <summary>
        /// True only if the test connection in Initialize returned Ok. When false, OnOK reapplies
        /// the connection setting even if nothing was edited, and the stored warning settings are
        /// not read.
        /// </summary>
        private bool _wasConnectionAvailable;
        private IContainer components;
        private System.Windows.Forms.Label m_Database;
        private System.Windows.Forms.Panel m_SettingsPanel;
        private UltraComboEditor m_AdapterListBox;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private UltraCheckEditor _enableLimitWarningCheckEditor;
        private UltraLabel _megaBytesLabel;
        private UltraNumericEditor _warningLimitEditor;


        public DatabaseSettingsPage(IServiceManager serviceManager, IWindowManager windowManager)
        {
            _serviceManager = serviceManager;
            _windowManager = windowManager;
            // Must come before the next lines, because the labels and editors they set are created
            // there.
            InitializeComponent();
            m_Database.Text = DataManagement.Resources.DatabaseSettingsPage_Database;
            _enableLimitWarningCheckEditor.Text = DataManagement.Resources.DatabaseSettingsPage_StorageWarning;
            _megaBytesLabel.Text = DataManagement.Resources.DatabaseSettingsPage_MByte;
            HelpRequested += OnHelpRequested;
        }

        #region ISettingsPageInfo
        /// <summary>
        /// Returns the page itself after loading adapters and state; the snapshot fields keep their
        /// defaults when the service has no current connection setting.
        /// </summary>
        public Control Initialize()
        {
            m_AdapterListBox.BeginUpdate();
            IDatabaseService dbService = _serviceManager.DatabaseService;

            // Add all possible databse to the combobox
            foreach (IDatabaseAdapterInfo adapter in dbService.AvailableAdapters)
            {
                m_AdapterListBox.Items.Add(adapter);
            }

            m_AdapterListBox.EndUpdate();

            _currentConnectionSetting = dbService.CurrentConnectionSetting;
            if (_currentConnectionSetting != null)
            {
                _initialConnectionString = _currentConnectionSetting.ConnectionString;
                _initialAdapterType = _currentConnectionSetting.AdapterType;
                _initialReportSetting = _currentConnectionSetting.ReportingSetting;
                // The result only feeds _wasConnectionAvailable; any code other than Ok counts as
                // unavailable.
                _wasConnectionAvailable = (dbService.TestDatabaseConnection(1) ==
                                           CheckConnectionSettingsErrorCode.Ok);

                bool adapterFound = false;
                // select the current database adapter (partly because of the hard coded apater creation) 
                foreach (ValueListItem item in m_AdapterListBox.Items) 
                {
                    if (((IDatabaseAdapterInfo)item.DataValue).AdapterType == _initialAdapterType)
                    {
                        adapterFound = true;
                        // If this selection raises SelectionChanged, OnDatabaseSelectionChanged
                        // returns early because the adapter type equals that of
                        // _currentConnectionSetting, so DisplaySettings below adds the control
                        // explicitly.
                        m_AdapterListBox.SelectedItem = item;
                        break;
                    }
                }

                // If you cannot find db adapter, select first item
                if (!adapterFound && m_AdapterListBox.Items.Count > 0)
                {
                    m_AdapterListBox.SelectedIndex = 0;
                }

                DisplaySettings();
            }
            else
            {
                _wasConnectionAvailable = false;
                if (m_AdapterListBox.Items.Count > 0)
                {
                    // With no current setting, creating a connection setting and its control for
                    // the first adapter is left to OnDatabaseSelectionChanged, if this selection
                    // raises that event.
                    m_AdapterListBox.SelectedIndex = 0;
                }
            }

            // Runs after the connection test, because the stored warning values are read only when
            // that test succeeded.
            InitDatabaseLimitWarning();

            return this;
        }

        /// <summary>
        /// Call this method when the user presses the OK button.
        /// </summary>
        public void OnOK()
        {
            // Nothing to apply when neither Initialize nor a selection change produced a setting.
            if (_currentConnectionSetting == null)
            {
                return;
            }
           var connectionResult = _currentConnectionSetting.IsDatabaseConfigurationValid();

            // Each listed error stops OnOK before anything is saved, including the warning
            // settings. UnsupportedDatabase stops it without a message, and any other code falls
            // through to applying the setting.
            switch (connectionResult)
            {
                case ConnectionSettingsErrorCode.DatabaseVersionTooHigh:
                    MessageBox.Show(this, Gui.Resources.Str_DatabaseVersionTooHighMbox, Gui.Resources.Str_DatabaseVersionTooHighMboxTitle,
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;

                case ConnectionSettingsErrorCode.DatabaseVersionTooLow:
                    MessageBox.Show(this, Gui.Resources.Str_DatabaseVersionTooLowMbox, Gui.Resources.Str_DatabaseVersionTooLowMboxTitle,
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;

                case ConnectionSettingsErrorCode.InvalidSettings:
                    MessageBox.Show(this, DataManagement.Resources.Str_DbInvalidSettings, DataManagement.Resources.Str_DbInvalidSettingsTitle, MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    return;
                case ConnectionSettingsErrorCode.UnsupportedDatabase:
                    return;
            }

            // Close the (active) configuration control
            // Necessary to prevent the named-pipe from keep stuck and other troubles...
            _currentConnectionSetting.CloseConfigurationControl(true);

            // Only change DB setting when setting really changed
            if (_currentConnectionSetting.AdapterType == _initialAdapterType &&
                _currentConnectionSetting.ConnectionString == _initialConnectionString &&
                _currentConnectionSetting.ReportingSetting.Equals(_initialReportSetting) &&
                _wasConnectionAvailable &&
                _serviceManager.AccessControlService.UserRole != UserRoleType.UserDenied)
            {
                // Reached only when the adapter type, the connection string (compared with ==) and
                // the reporting setting all equal the snapshot, the connection worked at start,
                // and the user's role is not UserDenied; in that case only the warning settings
                // are written.
                SaveLimitSettings();
                return;
            }

            // If any open window refuses to close, the connection change is dropped but the
            // warning settings are still saved.
            bool result = _windowManager.CloseAllOpenWindows();
            if (!result)
            {
                SaveLimitSettings();
                return;
            }

            IDatabaseService dbService = _serviceManager.DatabaseService;
            // The reporting check, persisting and topology refresh happen only when the service
            // accepted the new setting; the refresh and server restart happen only when saving
            // also succeeded.
            bool bResult = dbService.ChangeConnectionSettings(_currentConnectionSetting);
            if (bResult)
            {
                VerifyReporting(_currentConnectionSetting);
                bool saved = dbService.SaveCurrentConnectionSettings();
                if (saved)
                {
                    // By refreshing the topology, Connections that could not be resolved are removed automatically
                    ITopologyService topoService = _serviceManager.TopologyService;
                    topoService.Refresh();
                    RestartTomcatService(_currentConnectionSetting);
                }
            }
            // Reached on every path past validation, whether or not the connection change
            // succeeded.
            SaveLimitSettings();
        }

        /// <summary>
        /// When modal settings dialog is closed, we must give a chance to all sub-pages depending on database
        /// settings to cancel settings modification done if any.
        /// </summary>
        public void OnDialogClosed()
        {
            if (_currentConnectionSetting != null)
            {
                // Closes the hosted control with false, where OnOK passes true before applying.
                _currentConnectionSetting.CloseConfigurationControl(false);
            }
        }

        public void OnHelp()
        {
            OnlineHelp.OpenHelp(this, OnlineHelpKey.SettingsDatabase);
        }
        bool ISettingsPageInfo.ValidateSettings()
        {
            // Unlike OnOK, compares the connection string through IsConnectionStringEqual. It
            // returns false when the user answers No, and returns true without a prompt when
            // nothing changed.
            if (_currentConnectionSetting.AdapterType != _initialAdapterType ||
                !_currentConnectionSetting.IsConnectionStringEqual(_initialConnectionString) ||
                !_currentConnectionSetting.ReportingSetting.Equals(_initialReportSetting))
            {
                DialogResult result = MessageBox.Show(this,
                                                      DataManagement.Resources.Str_ConfirmDbSettings,
                                                      DataManagement.Resources.Str_ConfirmDbSettingsTitle,
                                                      MessageBoxButtons.YesNo,
                                                      MessageBoxIcon.Warning);

                return result == DialogResult.Yes;
            }

            return true;
        }

        string ISettingsPageInfo.PageName
        {
            get
            {
                return Gui.Resources.Str_DatabaseSettings;
            }
        }
        #endregion
        #region Methods called by UI
        /// <summary>
        /// The user just changed the adapter selection. We must create a new adpter and the associated subpanel.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDatabaseSelectionChanged(object sender, System.EventArgs e)
        {
            // The combo items carry the IDatabaseAdapterInfo objects added in Initialize as their
            // DataValue.
            IDatabaseAdapterInfo adapterInfo = m_AdapterListBox.SelectedItem != null ? (IDatabaseAdapterInfo)m_AdapterListBox.SelectedItem.DataValue : null;
            if (adapterInfo == null)
            {
                return;
            }

            // Create the adapter (with "null" database settings)
            if (_currentConnectionSetting != null && _currentConnectionSetting.AdapterType == adapterInfo.AdapterType)
            {
                // Reselecting the adapter already shown keeps the existing setting and its
                // control, along with any unsaved edits.
                return;
            }

            if (_currentConnectionSetting != null && m_SettingsPanel != null)
            {
                // Cleanup the current control then create the new one
                m_SettingsPanel.Controls.Clear();
                // The old control is removed from the panel and closed with false before the
                // replacement is created.
                _currentConnectionSetting.CloseConfigurationControl(false);
            }

            // And display interface ...
            IDatabaseService dbservice = _serviceManager.DatabaseService;
            // Switching back to the adapter in use reuses the service's live setting instead of a
            // fresh one from GetConnectionSetting, so its current values reappear.
            if (dbservice.CurrentConnectionSetting != null && dbservice.CurrentConnectionSetting.AdapterType == adapterInfo.AdapterType)
            {
                _currentConnectionSetting = dbservice.CurrentConnectionSetting;
            }
            else
            {
                _currentConnectionSetting = dbservice.GetConnectionSetting(adapterInfo.AdapterType);
            }

            DisplaySettings();
        }

        /// <summary>
        /// Extract from the current adapter its configuration control and display it in settings window.
        /// </summary>
        private void DisplaySettings()
        {
            if (m_SettingsPanel != null && _currentConnectionSetting != null)
            {
                // The hosted control shows multiple-database options only when the license allows
                // reporting, and a single page otherwise.
                var displayOptions = _serviceManager.AccessControlService.Licensing.IsReportingAllowed ? DisplayOptions.ShowMultipleDatabaseOptions : DisplayOptions.SinglePage;
                UserControl currentControl = _currentConnectionSetting.OpenConfigurationControl(CheckConnectionBehavior.DefaultBehavior, displayOptions);
                currentControl.Dock = DockStyle.Fill;
                m_SettingsPanel.Controls.Add(currentControl);
            }
        }

        private void VerifyReporting(IDatabaseConnectionSetting connectionSetting)
        {
            if (connectionSetting != null && _serviceManager.AccessControlService.Licensing.IsReportingAllowed && connectionSetting.ReportingSetting != null)
            {
                ReportingSettingsErrorCode code = connectionSetting.CheckReportingSettings();
                // Warns unless the ServerReachable flag is set and the
                // ServerAccessibleButDatabaseNotAccessible flag is clear. For example, a code with
                // only ServerReachable set passes, while one with both flags set warns.
                if ((code & ReportingSettingsErrorCode.ServerReachable) == 0 ||
                    (code & ReportingSettingsErrorCode.ServerAccessibleButDatabaseNotAccessible) != 0)
                {
                    MessageBox.Show(this, DataManagement.Resources.ReportingCannotBeUsedMessageBox,
                                    DataManagement.Resources.ReportingCannotBeUsedMessageBoxTitle, MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                }
            }
        }

        private void RestartTomcatService(IDatabaseConnectionSetting connectionSetting)
        {
            // Skipped entirely when the license does not allow reporting.
            if (!_serviceManager.AccessControlService.Licensing.IsReportingAllowed)
                return;

            IReportingSetting reportSetting = connectionSetting.ReportingSetting;
            if (reportSetting != null)
            {
                // The reporting server is restarted directly only when its address is local; for a
                // remote server the user only gets an informational message.
                bool isLocal = NetworkAccess.IsLocalIpAddress(reportSetting.Server);
                if (isLocal)
                {
                    reportSetting.RestartServer();
                }
                else
                {
                    MessageBox.Show(this,
                                    DataManagement.Resources.RestartTomcatServerMessageBox,
                                    DataManagement.Resources.RestartTomcatServerMessageBoxTitle, MessageBoxButtons.OK,
                                    MessageBoxIcon.Information);
                }
            }
        }

        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            OnlineHelp.OpenHelp(this, OnlineHelpKey.SettingsDatabase);
            hlpevent.Handled = true;
        }
        #endregion

        private void InitDatabaseLimitWarning()
        {
            // These defaults (warning on, limit 2000) stay in place when nothing is stored, when
            // no connection was available at Initialize, or when reading fails.
            _enableLimitWarningCheckEditor.Checked = true;
            _warningLimitEditor.Value = 2000;

            // Any exception from the database layer is swallowed, leaving the defaults in place,
            // so the page still opens.
            try
            {
                if (_wasConnectionAvailable)
                {
                    IDatabaseService service = _serviceManager.DatabaseService;
                    string enableWarning;
                    if (service.StructuralDatabaseLayer.TryGetSetting("SHOW_DATABASE_SIZE_WARNING", out enableWarning))
                    {
                        // Only a stored "False", in any letter case, turns the warning off; any
                        // other stored value leaves it on.
                        if (string.Equals(enableWarning, bool.FalseString, System.StringComparison.OrdinalIgnoreCase))
                        {
                            _enableLimitWarningCheckEditor.Checked = false;
                        }
                    }
                    string limitString;
                    int limit;
                    if (service.StructuralDatabaseLayer.TryGetSetting("DATABASE_SIZE_WARNING_LIMIT", out limitString))
                    {
                        // An unparsable stored limit keeps the default. Parsing uses invariant
                        // culture, matching how SaveLimitSettings writes the value.
                        if (int.TryParse(limitString, NumberStyles.Integer, CultureInfo.InvariantCulture, out limit))
                        {
                            _warningLimitEditor.Value = limit;
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        private void SaveLimitSettings()
        {
            try
            {
                IStructuralDatabaseLayer dblayer = _serviceManager.DatabaseService.StructuralDatabaseLayer;
                // The flag is stored as bool.TrueString or bool.FalseString, which
                // InitDatabaseLimitWarning reads back case-insensitively. Exceptions are
                // swallowed, so a failed write goes unreported.
                dblayer.SetSetting("SHOW_DATABASE_SIZE_WARNING", _enableLimitWarningCheckEditor.Checked ? bool.TrueString : bool.FalseString);
                // The limit is written only while the warning is enabled, so turning the warning
                // off leaves the previously stored limit untouched.
                if (_enableLimitWarningCheckEditor.Checked)
                {
                    int limit = System.Convert.ToInt32(_warningLimitEditor.Value);
                    dblayer.SetSetting("DATABASE_SIZE_WARNING_LIMIT", limit.ToString(CultureInfo.InvariantCulture));
                }
            }
            catch (System.Exception)
            {
            }
        }

        private void EnableLimitWarningCheckEditorOnCheckedChanged(object sender, System.EventArgs e)
        {
            bool enableLimit = _enableLimitWarningCheckEditor.Checked;
            // The limit editor and its unit label follow the checkbox, so the limit can only be
            // edited while the warning is on.
            _warningLimitEditor.Enabled = enableLimit;
            _megaBytesLabel.Enabled = enableLimit;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout from resources and wires the two event handlers; the limit editor's
        /// MinValue of 100 sets the lowest limit a user can enter.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DatabaseSettingsPage));
            m_Database = new System.Windows.Forms.Label();
            m_SettingsPanel = new System.Windows.Forms.Panel();
            m_AdapterListBox = new UltraComboEditor();
            _enableLimitWarningCheckEditor = new UltraCheckEditor();
            flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            _warningLimitEditor = new UltraNumericEditor();
            _megaBytesLabel = new UltraLabel();
            flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            ((ISupportInitialize)m_AdapterListBox).BeginInit();
            ((ISupportInitialize)_enableLimitWarningCheckEditor).BeginInit();
            flowLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)_warningLimitEditor).BeginInit();
            flowLayoutPanel2.SuspendLayout();
            SuspendLayout();
            // 
            // m_Database
            // 
            resources.ApplyResources(m_Database, "m_Database");
            m_Database.Name = "m_Database";
            // 
            // m_SettingsPanel
            // 
            resources.ApplyResources(m_SettingsPanel, "m_SettingsPanel");
            m_SettingsPanel.Name = "m_SettingsPanel";
            // 
            // m_AdapterListBox
            // 
            resources.ApplyResources(m_AdapterListBox, "m_AdapterListBox");
            m_AdapterListBox.DropDownStyle = DropDownStyle.DropDown;
            m_AdapterListBox.Name = "m_AdapterListBox";
            m_AdapterListBox.SelectionChanged += OnDatabaseSelectionChanged;
            // 
            // _enableLimitWarningCheckEditor
            // 
            resources.ApplyResources(_enableLimitWarningCheckEditor, "_enableLimitWarningCheckEditor");
            _enableLimitWarningCheckEditor.Name = "_enableLimitWarningCheckEditor";
            _enableLimitWarningCheckEditor.CheckedChanged += EnableLimitWarningCheckEditorOnCheckedChanged;
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(flowLayoutPanel1, "flowLayoutPanel1");
            flowLayoutPanel1.Controls.Add(_enableLimitWarningCheckEditor);
            flowLayoutPanel1.Controls.Add(_warningLimitEditor);
            flowLayoutPanel1.Controls.Add(_megaBytesLabel);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // _warningLimitEditor
            // 
            resources.ApplyResources(_warningLimitEditor, "_warningLimitEditor");
            _warningLimitEditor.MinValue = 100;
            _warningLimitEditor.Name = "_warningLimitEditor";
            _warningLimitEditor.PromptChar = ' ';
            _warningLimitEditor.SpinButtonDisplayStyle = ButtonDisplayStyle.Always;
            // 
            // _megaBytesLabel
            // 
            resources.ApplyResources(_megaBytesLabel, "_megaBytesLabel");
            _megaBytesLabel.Name = "_megaBytesLabel";
            // 
            // flowLayoutPanel2
            // 
            resources.ApplyResources(flowLayoutPanel2, "flowLayoutPanel2");
            flowLayoutPanel2.Controls.Add(m_Database);
            flowLayoutPanel2.Controls.Add(m_AdapterListBox);
            flowLayoutPanel2.Name = "flowLayoutPanel2";
            // 
            // DatabaseSettingsPage
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            Controls.Add(flowLayoutPanel2);
            Controls.Add(flowLayoutPanel1);
            Controls.Add(m_SettingsPanel);
            Name = "DatabaseSettingsPage";
            ((ISupportInitialize)m_AdapterListBox).EndInit();
            ((ISupportInitialize)_enableLimitWarningCheckEditor).EndInit();
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            ((ISupportInitialize)_warningLimitEditor).EndInit();
            flowLayoutPanel2.ResumeLayout(false);
            flowLayoutPanel2.PerformLayout();
            ResumeLayout(false);
        }
    }
}
