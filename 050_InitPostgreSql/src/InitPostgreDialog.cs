/*
 * A Windows Forms dialog that lets the user set up a PostgreSQL connection and create the database
 * schema on it. The constructor reuses the stored connection setting when it is a PostgreSQL one,
 * or else builds a new one, and places that setting's configuration control in the panel. The
 * create button validates the shared _connectionSetting, runs the initializer and reports each
 * failure in a message box. On success it may update reporting settings and restart the reporting
 * server, then saves the setting, refreshes the license and closes the form. The form owns
 * _connectionSetting and disposes it with itself.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Lanlavan.Fdm.Database.InitPostgreSql;
using Jalvirio.Fdm.Common.BpiDashboardAccessService;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Resources.DataManagement;
using Jalvirio.Fdm.Database.PostgreSqlAdapter;

namespace InitPostgreSql
{
    public sealed partial class InitPostgreDialog : Form
    {
        #region Fields

        /// <summary>
        /// Edited through the embedded configuration control and read by every step of schema
        /// creation; never null once the constructor finishes.
        /// </summary>
        private readonly PostgreConnectionSetting _connectionSetting;
        /// <summary>
        /// Its licensing flag decides both which configuration pages are shown and whether
        /// reporting setup runs after a successful init.
        /// </summary>
        private readonly IAccessControlService _accessControlService;

        #endregion


        /// <summary>
        /// Creates an instance of this form
        /// </summary>
        public InitPostgreDialog()
        {
            InitializeComponent();
            Text = Resources.InitPostgreTool;
            m_buttonCreateSchema.Text = Resources.InitPostgreToolButtonCreateSchema;
            var initializer = new PostgreSqlInitializer();
            _accessControlService = initializer.AccessControlService;
            var baseConnectionSetting = initializer.CurrentConnectionSetting;
            // The stored setting is reused only for the PostgreSQL adapter; the `as` cast may
            // still give null, which the next check handles.
            if (baseConnectionSetting != null && baseConnectionSetting.AdapterType == DatabaseAdapterType.PostgreSql)
            {
                _connectionSetting = baseConnectionSetting as PostgreConnectionSetting;
            }
            // Covers no stored setting, another adapter type or a failed cast by creating a fresh
            // setting with a reporting connection tester.
            if (_connectionSetting == null)
            {
                _connectionSetting = new PostgreConnectionSetting(new ReportingConnectionTester());
            }
            var showReportingOptions = _accessControlService.Licensing.IsReportingAllowed ? DisplayOptions.ShowMultipleDatabaseOptions : DisplayOptions.SinglePage;
            var configurationControl = _connectionSetting.OpenConfigurationControl(CheckConnectionBehavior.OfflineDatabaseCheck, showReportingOptions);
            // The control edits _connectionSetting directly, so the click handler reads the user's
            // input from that field rather than from the control.
            m_panel.Controls.Add(configurationControl);
            configurationControl.Dock = DockStyle.Fill;
        }

        #region Event handling

        /// <summary>
        /// Creates a new BPI schema and closes the dialog
        /// </summary>
        private void OnButtonCreateSchemaClick(object sender, EventArgs e)
        {
            // Two guards run before any database work: the configuration must report Ok and the
            // connection string must be non-empty; either failure shows the same error and keeps
            // the dialog open.
            if (_connectionSetting.IsDatabaseConfigurationValid() != ConnectionSettingsErrorCode.Ok)
            {
                ShowErrorMessageBox(Resources.Str_InitSchemaMbox);
                return;
            }
            var connectionString = _connectionSetting.ConnectionString;
            if (String.IsNullOrEmpty(connectionString))
            {
                ShowErrorMessageBox(Resources.Str_InitSchemaMbox);
                return;
            }
            var initializer = new PostgreSqlInitializer();
            var code = initializer.InitDatabase(_connectionSetting);
            // Failure and DatabaseTooNew show their error and then reach Close, so the dialog
            // closes after those errors too; a code matching no case also just closes.
            switch (code)
            {
                case RecreateErrorCode.Failure:
                    ShowErrorMessageBox(Resources.Str_InitSchemaMbox);
                    break;
                case RecreateErrorCode.DatabaseTooNew:
                    ShowErrorMessageBox(Resources.Str_InitSchemaNewVersionMbox);
                    break;
                case RecreateErrorCode.Success:
                {
                    var updateReportingOK = true;
                    // With reporting licensed, the connection setting is saved even if the
                    // reporting update fails, but the restart runs only on success; on failure the
                    // return keeps the dialog open and skips RefreshLicense and Close.
                    if (_accessControlService.Licensing.IsReportingAllowed)
                    {
                        updateReportingOK = UpdateReportingSettings();
                        initializer.SaveConnectionSetting(_connectionSetting);
                        if (updateReportingOK)
                        {
                            RestartTomcatService();
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        initializer.SaveConnectionSetting(_connectionSetting);
                    }
                    // Reached on the unlicensed path and on the licensed path only after a
                    // successful reporting update.
                    initializer.RefreshLicense();
                    break;
                }
            }
            Close();
        }

        /// <summary>
        /// Restarts the Tomcat Reporting Server
        /// </summary>
        private void RestartTomcatService()
        {
            // With no reporting setting the method does nothing.
            var reportingSetting = _connectionSetting.ReportingSetting;
            if (reportingSetting != null)
            {
                // A local reporting server is restarted directly; for a remote one only an
                // information message is shown and nothing is restarted.
                if (Jalvirio.Fdm.Common.BusinessEntities.Helper.NetworkAccess.IsLocalIpAddress(reportingSetting.Server))
                {
                    reportingSetting.RestartServer();
                }
                else
                {
                    MessageBox.Show(this, Resources.RestartTomcatServerMessageBox,
                                       Resources.RestartTomcatServerMessageBoxTitle, MessageBoxButtons.OK,
                                       MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, 0);
                }
            }
        }



        /// <summary>
        /// Create the Reporting Db user, if necessary.
        /// </summary>
        /// <returns>True means reporting database is correct, False otherwise</returns>
        private bool UpdateReportingSettings()
        {
            // The result is a flag set, checked in a fixed order where the first matching flag
            // decides; e.g. with both NoServerAvailable and NoUser set, only the no-server error
            // is shown and false is returned.
            var reportingSettingCode = _connectionSetting.CheckReportingSettings();
            if ((reportingSettingCode & ReportingSettingsErrorCode.NoServerAvailable) > 0)
            {
                ShowErrorMessageBox(Resources.InitReportingNoReportingServer);
                return false;
            }
            if ((reportingSettingCode & ReportingSettingsErrorCode.WrongPasswordForAdministrator) > 0)
            {
                ShowErrorMessageBox(Resources.InitReportingWrongPassword);
                return false;
            }
            // Here the user is asked before saving; answering No, or a save that fails, returns
            // false so the caller leaves the dialog open.
            if ((reportingSettingCode & ReportingSettingsErrorCode.NoUser) > 0)
            {
                var result = MessageBox.Show(this, Resources.InitReportingCreateUser, Text, MessageBoxButtons.YesNo,
                                             MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, 0);
                if (result == DialogResult.Yes)
                {
                    bool reportingDbSet = _connectionSetting.SaveReportingSettings();
                    if (reportingDbSet)
                        return true;
                    ShowErrorMessageBox(Resources.InitReportingCannotSaveSettings);
                }
                return false;
            }
            // Handled the same way as a missing user: confirm, then save the reporting settings.
            if ((reportingSettingCode & ReportingSettingsErrorCode.UserHasTooManyRights) > 0)
            {
                var result = MessageBox.Show(this, Resources.InitReportingUserHasTooManyRights, Text, MessageBoxButtons.YesNo,
                                             MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, 0);
                if (result == DialogResult.Yes)
                {
                    bool reportingDbSet = _connectionSetting.SaveReportingSettings();
                    if (reportingDbSet)
                        return true;
                    ShowErrorMessageBox(Resources.InitReportingCannotSaveSettings);
                }
                return false;
            }
            // No problem flag matched, so the settings are saved without asking; a failed save is
            // reported and returned as false.
            var reportingDbSetOk =_connectionSetting.SaveReportingSettings();
            if (!reportingDbSetOk)
                ShowErrorMessageBox(Resources.InitReportingCannotSaveSettings);
            return reportingDbSetOk;
        }

        #endregion


        /// <summary>
        /// Shows a message box with the error text specified.
        /// </summary>
        /// <param name="errorText">Error text to show</param>
        private void ShowErrorMessageBox(string errorText)
        {
            // default gives no option flags; right alignment and RTL reading are added only for a
            // right-to-left layout.
            var options = default(MessageBoxOptions);
            if (IsRightToLeft(this))
                options |= MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading;
            MessageBox.Show(this, errorText, Text, MessageBoxButtons.OK, MessageBoxIcon.Error,
                            MessageBoxDefaultButton.Button1, options);
        }

        private static bool IsRightToLeft(IWin32Window owner)
        {
            // For a control owner only RightToLeft.Yes counts, so Inherit and No give false;
            // owners that are not controls fall back to the current UI culture.
            var ownerCtrl = owner as Control;
            if (ownerCtrl != null)
                return ownerCtrl.RightToLeft == RightToLeft.Yes;
            return System.Threading.Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft;
        }

        /// <summary>
        /// releases all allocated resources
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed resources, including the connection setting, are released only on an
            // explicit Dispose, not when disposing is false.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (_connectionSetting != null)
                {
                    _connectionSetting.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        private Panel m_panel;
        private Button m_buttonCreateSchema;

        #endregion
    }
}
