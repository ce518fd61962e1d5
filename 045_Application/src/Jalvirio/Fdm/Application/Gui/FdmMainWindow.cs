/*
 * Main application window that brings the program up, reacts to login, license and database
 * events, and saves its own layout on exit. The constructor restores the saved window placement
 * and starts polling the automatic service state. Initialize must then supply the connection
 * result, the user management flag and the plugin loader before the window is shown. Load builds
 * the window and menu managers; Shown subscribes to the database and access control services,
 * loads plugins and either reports a failed connection or starts the login flow. Later events keep
 * the status bar panels, menu visibility and title in step with the current user, license and
 * connection.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Application.Gui.Commands;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinToolbars;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Infragistics.Win.UltraWinExplorerBar;
using Jalvirio.Fdm.Common.SharedUserInterfaces.UserManagement;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using System;
using System.Globalization;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Application.Gui.Tools;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic;
using Jalvirio.Fdm.Common.Resources.UserAdministration;
using Jalvirio.Fdm.Common.SharedUserInterfaces.SupportFile;
using Jalvirio.Fdm.Common.Resources.Gui;
using Resources = Jalvirio.Fdm.Common.Resources.Automatic.Resources;
using Images = Jalvirio.Fdm.Common.Resources.Automatic.Images;

namespace Jalvirio.Fdm.Application.Gui
{
    /// <summary>
    ///     This is the main window of the FDM application.
    /// </summary>
    public partial class FdmMainWindow : Form
    {
        #region Fields (16) 

        /// <summary>
        /// Key of the status bar panel that shows the automatic service state; UpdateStatusBar
        /// writes its text, tooltip and icon through this key.
        /// </summary>
        private const string AutomatikStatusBarKey = @"automaticStatePanel";
        /// <summary>
        /// Result of the last connection check. Initialize sets it and
        /// OnDatabaseServiceConnectionSettingSaved retests it; the closing, Shown and login
        /// handlers only write audit trail events while it is NoError.
        /// </summary>
        private CheckConnectionSettingsErrorCode m_connectionCheckingErrorCode;
        /// <summary>
        /// Sender id of the progress report that currently owns the status bar progress panel, or
        /// Guid.Empty while the panel is free.
        /// </summary>
        private Guid _progressBarUser = Guid.Empty;
        /// <summary>
        /// Owner of the progress panel before it was last released; OnWindowManagerProgress uses it
        /// to drop late reports from that sender.
        /// </summary>
        private Guid _lastProgressBarUser = Guid.Empty;
        /// <summary>
        /// User management state the window currently works with; OnClosing compares it with the
        /// stored settings, and the connection saving handler changes it.
        /// </summary>
        private bool m_isUserManagementEnabled;
        /// <summary>
        /// Set once the start audit event is written, so that the Shown handler and a later
        /// successful connection save don't both write it.
        /// </summary>
        private bool m_startFdmAuditTrailMessageCreated;
        /// <summary>
        /// Connection setting captured when a change begins, written back if the new setting is
        /// rejected because no administrator logged in.
        /// </summary>
        private IDatabaseConnectionSetting m_connectionSetting;
        private PluginLoader m_pluginLoader;
        /// <summary>
        /// Set from LicenseActivated when a restart is needed; OnClosing then skips the exit
        /// confirmation.
        /// </summary>
        private bool _disableCloseMessageBecauseLicenseWasChanged;
        /// <summary>
        /// Poller for the automatic service state; null while no display is running, which lets
        /// start and stop check for it.
        /// </summary>
        private AutomaticServiceStateController serviceController;
        /// <summary>
        /// Most recent state from the poller, written under the instance lock and read later by
        /// UpdateStatusBar on the UI thread.
        /// </summary>
        private StateChangeArgs changeArgs;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Initializes a new instance of the <see cref="FdmMainWindow" /> class.
        /// In this constructor the size and position of the for window is wrong, because the window size and size is not set yet!
        /// And this constructor calls the Designer generated Function in the function <see cref="InitializeComponent" />
        /// </summary>
        public FdmMainWindow()
        {
            // Designer controls must exist before the dock manager settings below can be applied
            // to them.
            InitializeComponent();

            // Fix: see http://devnet.infragistics.com/forums/t/33161.aspx
            m_DockManager.DragIndicatorStyle = DragIndicatorStyle.VisualStudio2008;
            // Drag behaviour of the dock manager is set in code after InitializeComponent, so it
            // overrides whatever the designer set.
            m_DockManager.DragWindowStyle = DragWindowStyle.LayeredWindow;

            // Stored window placement is applied before the form is first shown. A stored
            // Minimized state leaves the designer defaults in place, and a stored Maximized state
            // sets only the state, because the location and size apply only to a normal window.
            var optionService = ServiceManager.Instance.OptionService;

            if (optionService.MainWindowState != FormWindowState.Minimized)
            {
                StartPosition = FormStartPosition.Manual;
                WindowState = optionService.MainWindowState;
                if (optionService.MainWindowState == FormWindowState.Normal)
                {
                    Location = optionService.MainWindowLocation;
                    Size = optionService.MainWindowSize;
                }
            }

            // Subscribed here, not in Shown, so a license activated before the window appears
            // still updates the title and the restart flag.
            ServiceManager.Instance.AccessControlService.Licensing.LicenseActivated += OnLicensingLicenseActivated;

            // Status polling starts in the constructor, so the automatic service panel fills
            // independently of the database connection.
            StartAutomaticStatusDisplay();
        }

        #endregion Constructors 

        #region Methods (25) 

        // Public Methods (1) 

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="error">The connection checking error code.</param>
        /// <param name="isUserManagementEnabled">if set to <c>true</c> than user administration is enabled.</param>
        /// <param name="pluginLoader">The plugin loader.</param>
        public void Initialize(CheckConnectionSettingsErrorCode error, bool isUserManagementEnabled, PluginLoader pluginLoader)
        {
            // These values are read by the Shown handler; InitializePlugins calls m_pluginLoader,
            // so this method has to run before Shown fires.
            m_connectionCheckingErrorCode = error;
            m_isUserManagementEnabled = isUserManagementEnabled;
            m_pluginLoader = pluginLoader;
        }

        // Protected Methods (3) 

        /// <summary>
        /// Closes all open windows, asks the user for confirmation and saves the window settings.
        /// </summary>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Every open child window is asked to close first; if any refuses, closing the main
            // window is cancelled and nothing is saved or audited.
            var windowManager = ServiceManager.Instance.WindowManager;

            if(!windowManager.CloseAllOpenWindows())
            {
                e.Cancel = true;
                return;
            }

            // The confirmation is skipped when the stored user administration setting no longer
            // matches the state the window started with, or when a license change needs a restart.
            var doAskingForClosing = true;

            if (m_connectionCheckingErrorCode == CheckConnectionSettingsErrorCode.NoError)
            {
                var accessControlService = ServiceManager.Instance.AccessControlService;
                var userAdminSettings = accessControlService.UserAdministrationSettings;
                // Null settings, for example when nothing could be read, keep the confirmation on.
                if (userAdminSettings != null &&
                    m_isUserManagementEnabled != userAdminSettings.Enabled)
                {
                    doAskingForClosing = false;
                }
            }

            if (_disableCloseMessageBecauseLicenseWasChanged)
            {
                doAskingForClosing = false;
            }

            if (doAskingForClosing)
            {
                // The last owned LoginDialog, if any, becomes the owner of the message box so the
                // question appears above the login dialog rather than behind it.
                IWin32Window owner = this;
                foreach (Form form in OwnedForms)
                {
                    if (form.GetType() == typeof(LoginDialog))
                    {
                        owner = form;
                    }
                }

                var result = MessageBox.Show(
                    owner,
                    Jalvirio.Fdm.Common.Resources.Gui.Resources.Str_ExitFdmMbox,
                    Jalvirio.Fdm.Common.Resources.Gui.Resources.Str_ExitFdmMboxTitle,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);

                // A No answer cancels closing before any settings are saved or the status polling
                // is stopped.
                if (result == DialogResult.No)
                {
                    // The user have answered with "NO",
                    // so the user has aborted the closing of the application.
                    e.Cancel = true;
                    return;
                }
            }

            // Save window properties, if it is not minimized
            if (WindowState != FormWindowState.Minimized)
            {
                // Placement is saved only for a non-minimized window; together with the
                // constructor this means a minimized window never overwrites the last useful
                // placement.
                var optionService = ServiceManager.Instance.OptionService;
                optionService.MainWindowLocation = Location;
                optionService.MainWindowSize = Size;
                optionService.MainWindowState = WindowState;
                optionService.Save();
            }

            // Polling stops before the exit audit event; StopAutomaticStatusDisplay does nothing
            // if it was already stopped.
            StopAutomaticStatusDisplay();

            if (m_connectionCheckingErrorCode == CheckConnectionSettingsErrorCode.NoError)
            {
                // The exit audit event needs a working database connection, so it is written only
                // when the last check succeeded.
                ServiceManager.Instance.AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.ExitApplication);
            }

            base.OnClosing(e);
        }

        /// <summary>
        /// Catches Ctrl+Shift+S anywhere in the window to write a support file with the current
        /// database service.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == (Keys.Control | Keys.Shift | Keys.S))
            {
                var supportFileCreator = new SupportFileCreator(this, ServiceManager.Instance.DatabaseService);
                supportFileCreator.WriteSupportFile();
                // Returning true marks the key as handled, so the focused control never receives
                // it.
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // Private Methods (21) 

        /// <summary>
        /// Handles the Load event of the FdmGui control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void OnFdmMainWindowLoad(object sender, EventArgs e)
        {
            // The managers wrap the designer's toolbars, dock, tabbed MDI and status bar
            // components and are handed to ServiceManager, which the rest of the code then reaches
            // through ServiceManager.Instance.
            var windowManager = new Common.SharedUserInterfaces.WindowManager(m_ToolbarsManager, m_DockManager, m_TabbedMdiManager, mainStatusBar, this);

            var menuManager = new MenuManager(m_ToolbarsManager, this);

            ServiceManager.Instance.InitializeAfterMainWindowIsShown(windowManager, menuManager);

            // Progress is subscribed before Initialize so that progress raised during
            // initialization is not missed.
            windowManager.Progress += OnWindowManagerProgress;
            windowManager.Initialize();

            // Menu setup runs last, after the window manager has been initialized.
            menuManager.SetupMenu();
        }

        /// <summary>
        /// Drives the shared status bar progress panel from several reporters, letting only one
        /// sender own the panel at a time. Example: A reports 30 and takes the panel; B reports 50
        /// and is ignored; A reports 100 and releases it; a late 40 from A is then dropped, while a
        /// 40 from B takes the panel.
        /// </summary>
        private void OnWindowManagerProgress(object sender, ProgressEventArgs args)
        {
            // Make sure to use the main thread.
            if (InvokeRequired)
            {
                // Invoke blocks the reporting thread until the panel has been updated on the UI
                // thread.
                MethodInvoker invoker = () => OnWindowManagerProgress(sender, args);
                Invoke(invoker);
                return;
            }

            // if another control is responsible for the progress bar
            if (_progressBarUser != Guid.Empty && _progressBarUser != args.Sender)
            {
                return;
            }

            // if the progress bar controll has changed.
            if(_progressBarUser == Guid.Empty && _lastProgressBarUser != Guid.Empty 
                && _lastProgressBarUser == args.Sender
                && args.Progress != 100)
            {
                return;
            }
            
            // The panel key has to match the panel defined in the designer.
            var progressPanel = mainStatusBar.Panels["progressbar"];

            // When the user wants a marque
            if (args.EnableMarqueMode && progressPanel.Style == PanelStyle.Progress)
            {
                progressPanel.Style = PanelStyle.Marquee;

                // The marquee uses a wide image, so the scaled image size is widened here and set
                // back to 16 by 16 when returning to the progress style.
                progressPanel.Appearance.Image = Properties.Resources.Marquee;
                progressPanel.UltraStatusBar.ScaledImageSize = new Size(77, 16);

                progressPanel.MarqueeInfo.Delay = 50;
                progressPanel.MarqueeInfo.MarqueeStyle = MarqueeStyle.Always;
                progressPanel.MarqueeInfo.MarqueeScrollAmount = 10;

                progressPanel.MarqueeInfo.Start();
            }

            // Leaving marquee mode stops the animation before the style returns to a normal
            // progress bar.
            if (!args.EnableMarqueMode && progressPanel.Style == PanelStyle.Marquee)
            {
                progressPanel.MarqueeInfo.Stop();

                progressPanel.Style = PanelStyle.Progress;
                progressPanel.UltraStatusBar.ScaledImageSize = new Size(16,16);
            }

            // Progress 0 or 100 means start or end: the panel is hidden, ownership is released and
            // the previous owner is remembered. Any value in between claims the panel for the
            // sender.
            if (args.Progress != 0 && args.Progress != 100)
            {
                _progressBarUser = args.Sender;
                progressPanel.Visible = true;
            }else
            {
                _lastProgressBarUser = _progressBarUser;
                _progressBarUser = Guid.Empty;
                progressPanel.Visible = false;
                return;
            }

            progressPanel.ProgressBarInfo.Value = args.Progress;
            // An empty information text falls back to a fixed label format for the progress value.
            if (!string.IsNullOrEmpty(args.InformationText))
            {
                progressPanel.ProgressBarInfo.Label = args.InformationText;
            }
            else
            {
                progressPanel.ProgressBarInfo.Label = @"[Formatted]";
            }

            // Update repaints the status bar at once, which keeps the progress visible while the
            // UI thread is busy.
            mainStatusBar.Update();
        }

        /// <summary>
        /// Handles the <see cref="E:System.Windows.Forms.Form.Shown" /> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void OnMainWindowShown(object sender, EventArgs e)
        {
            // Service events are subscribed only once the window is visible, because several
            // handlers show dialogs owned by this window.
            var databaseService = ServiceManager.Instance.DatabaseService;
            databaseService.ConnectionSettingChanging += OnDatabaseServiceConnectionSettingChanging;
            databaseService.ConnectionSettingSaving += OnDatabaseServiceConnectionSettingSaving;
            databaseService.ConnectionSettingSaved += OnDatabaseServiceConnectionSettingSaved;
            
            var accessControlService = ServiceManager.Instance.AccessControlService;
            accessControlService.UserChanged += OnAccessControlServiceUserChanged;
            accessControlService.ExecutingFdaAction += OnAccessControlServiceExecutingFdaAction;
            accessControlService.FdaAuthenticationFailed += OnAccessControlServiceFdaAuthenticationFailed;
            accessControlService.LoggedIn += OnAccessControlServiceLoggedIn;
            accessControlService.LoggingOut += OnAccessControlServiceLoggingOut;
            accessControlService.LoggedOut += OnAccessControlServiceLoggedOut;

            // Floating licenses are checked before the plugins are loaded.
            var workFlowFactory = new WorkflowFactory(accessControlService.Licensing);
            workFlowFactory.CheckFloatingLicenses(databaseService,this);
            
            InitializePlugins();

            // Without a working connection no audit events are written; the user is shown the
            // error and then the settings dialog.
            if (m_connectionCheckingErrorCode != CheckConnectionSettingsErrorCode.NoError)
            {
                // There is no database connection
                mainStatusBar.Panels["userInfo"].Text = Jalvirio.Fdm.Common.Resources.Gui.Resources.Str_NoDatabaseConnection;
                // Menus are set up even without a connection, so the window stays usable to
                // correct the connection settings.
                ShowMenuEntriesForUser();

                // Zero means no MessageBoxOptions are set.
                MessageBoxOptions showMessageBoxOption = 0;

                // The message chosen depends on the error code: an unsupported database version, a
                // version that needs upgrading, or any other failure, which falls back to the
                // generic no-connection message.
                if (m_connectionCheckingErrorCode == CheckConnectionSettingsErrorCode.UnsupportedDatabaseVersion)
                {
                    MessageBox.Show(
                        this,
                        Jalvirio.Fdm.Common.Resources.Gui.Resources.Str_DatabaseVersionTooHighMbox,
                        Jalvirio.Fdm.Common.Resources.Gui.Resources.Str_DatabaseVersionTooHighMboxTitle,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error,
                        MessageBoxDefaultButton.Button1,
                        showMessageBoxOption);
                }
                else if (m_connectionCheckingErrorCode == CheckConnectionSettingsErrorCode.DatabaseVersionMustBeUpgraded)
                {
                    MessageBox.Show(
                        this,
                        Jalvirio.Fdm.Common.Resources.Gui.Resources.Str_DatabaseVersionTooLowMbox,
                        Jalvirio.Fdm.Common.Resources.Gui.Resources.Str_DatabaseVersionTooLowMboxTitle,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error,
                        MessageBoxDefaultButton.Button1,
                        showMessageBoxOption);
                }
                else
                {
                    MessageBox.Show(
                        this,
                        Jalvirio.Fdm.Common.Resources.Gui.Resources.Str_NoDatabaseConnectionMbox,
                        Jalvirio.Fdm.Common.Resources.Gui.Resources.Str_NoDatabaseConnection,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error,
                        MessageBoxDefaultButton.Button1,
                        showMessageBoxOption);
                }
                // Settings dialog follows the error message, so the connection can be corrected
                // straight away.
                var command = new ShowSettingsDialogCommand(this, accessControlService);
                command.Execute();
            }
            else
            {
                // The flag stops OnDatabaseServiceConnectionSettingSaved from writing a second
                // start event later.
                ServiceManager.Instance.AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.StartApplication);
                m_startFdmAuditTrailMessageCreated = true;

                if(m_isUserManagementEnabled)
                {
                    // With user management on, the login dialog is shown before the menus are set
                    // for the user.
                    var command = new ShowLoginDialogCommand(this, true);
                    command.Execute();
                }
                ShowMenuEntriesForUser();
                // Database size check runs only on the connected path, after login.
                CheckRemainingDatabaseSize();

                var licensing = ServiceManager.Instance.AccessControlService.Licensing;
                var optionService = ServiceManager.Instance.OptionService;
                var workflowFactory = new WorkflowFactory(licensing);
                workflowFactory.ShowUpdateToProfessionalInfoDialog(this, accessControlService, optionService);
            }
        }

        /// <summary>
        /// Warns when free database space falls to the configured limit in megabytes, creating both
        /// settings in the database with defaults when they are missing. Example: no limit stored
        /// means 2000 is stored and used, and 1500 MB free then shows the dialog. Any exception is
        /// swallowed, so this check never stops startup.
        /// </summary>
        private void CheckRemainingDatabaseSize()
        {
            try
            {
                var databaseService = ServiceManager.Instance.DatabaseService;
                if (!databaseService.IsDatabaseLayerAvailable)
                {
                    // don't check if the database layer is not available.
                    return;
                }

                string showDatabaseSizeWarning;
                // if the flag does not exist in the database, we create this.
                if (databaseService.StructuralDatabaseLayer.TryGetSetting("SHOW_DATABASE_SIZE_WARNING", out showDatabaseSizeWarning))
                {
                    // Settings are stored as text; the warning is off only for a value equal to
                    // false.ToString(), compared case-insensitively.
                    if (string.Equals(showDatabaseSizeWarning, false.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        // don't check if the warning is disabled
                        return;
                    }
                }
                else
                {
                    databaseService.StructuralDatabaseLayer.SetSetting("SHOW_DATABASE_SIZE_WARNING", true.ToString());
                }

                string warningLimitStr;
                // default warning size is 2GB
                var warningLimit = 2000;
                // if the flag does not exist in the database, we create this.
                if (databaseService.StructuralDatabaseLayer.TryGetSetting("DATABASE_SIZE_WARNING_LIMIT", out warningLimitStr))
                {
                    int outVal;
                    // An unparsable stored limit keeps the default of 2000 for this run and is not
                    // overwritten in the database.
                    if (int.TryParse(warningLimitStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out outVal))
                    {
                        warningLimit = outVal;
                    }

                }
                else
                {
                    databaseService.StructuralDatabaseLayer.SetSetting("DATABASE_SIZE_WARNING_LIMIT", warningLimit.ToString(CultureInfo.InvariantCulture));
                }

                var databaseInformation = databaseService.StructuralDatabaseLayer.GetDatabaseInformation();

                // No warning is shown when the free size is unknown (null).
                if (databaseInformation.FreeSizeInMegaBytes != null &&  
                    databaseInformation.FreeSizeInMegaBytes.Value <= warningLimit)
                {
                    var accessControlService = ServiceManager.Instance.AccessControlService;
                    // Permission to maintain the database is handed to the dialog as the
                    // administrator flag.
                    var isAdministrator = accessControlService.IsAllowed(PermissionType.MaintenanceDatabase);
                    using (var databaseSizeWarningDialog = new DatabaseSizeWarningDialog(databaseInformation,
                                                                                  warningLimit, isAdministrator))
                    {
                        var result = databaseSizeWarningDialog.ShowDialog(this);
                        // Warning is switched off permanently only when the dialog closes with OK
                        // and its suppress option is checked.
                        if (result == DialogResult.OK && databaseSizeWarningDialog.SuppressWarning)
                        {
                            databaseService.StructuralDatabaseLayer.SetSetting("SHOW_DATABASE_SIZE_WARNING", false.ToString());
                        }
                    }
                }

            }
            catch (Exception)
            {
                // do nothing, because this should not be checked first before any databes connection is available.
            }

        }

        /// <summary>
        /// Sets menu visibility from the user management state, the current permissions and the
        /// license; it runs at startup and again after any user or user management change.
        /// </summary>
        private void ShowMenuEntriesForUser()
        {
            var accessControlService = ServiceManager.Instance.AccessControlService;
            // These three entries only make sense with user management on; ChangePassword also
            // needs its permission.
            m_ToolbarsManager.Tools["LoginUnderOtherUserName"].SharedProps.Visible = m_isUserManagementEnabled;
            m_ToolbarsManager.Tools["ChangePassword"].SharedProps.Visible = m_isUserManagementEnabled &&
                                                                            accessControlService.IsAllowed(PermissionType.UserAdministrationChangePassword);
            m_ToolbarsManager.Tools["Logoff"].SharedProps.Visible = m_isUserManagementEnabled;

            var isViewTaskBarAllowed = accessControlService.IsAllowed(PermissionType.ShowTaskPane);
            m_ToolbarsManager.Tools["ViewTaskBar"].SharedProps.Visible = isViewTaskBarAllowed;

            var borderFactory = new WorkflowFactory(ServiceManager.Instance.AccessControlService.Licensing);
            var canChangeLicense = borderFactory.ShowChangeLicenseMenuEntry(ServiceManager.Instance.AccessControlService);
            // The ChangeLicense entry depends on the licensing workflow rather than on a
            // permission.
            m_ToolbarsManager.Tools["ChangeLicense"].SharedProps.Visible = canChangeLicense;

            var command = new ShowTaskPaneCommand { State = isViewTaskBarAllowed };
            // The whole View menu follows the task pane permission.
            m_ToolbarsManager.Tools["View"].SharedProps.Visible = isViewTaskBarAllowed;

            // title is changed only when a user with a role is logged in.
            var changeTitle = ServiceManager.Instance.AccessControlService.UserRole != UserRoleType.NoRole;
            if (changeTitle)
            {
                Text = borderFactory.ApplicationTitle;
            }
        }

        /// <summary>
        /// Handles the <see cref="E:AccessControlService.LoggedIn"/> event.
        /// The user has logged in successful.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnAccessControlServiceLoggedIn(object sender, EventArgs e)
        {
            // License monitoring starts at each successful login and stops again in
            // OnAccessControlServiceLoggedOut.
            var accessControlService = ServiceManager.Instance.AccessControlService;
            var licensingService = accessControlService.Licensing;
            var startSuccess = licensingService.StartLicenseMonitoring(true);
            // On a license error the message is shown, status polling stops and the exit audit
            // event is written while connected.
            if (startSuccess != LicenseErrorState.NoError)
            {
                // one of the licenses has expired, show message
                LicenseErrorMessageBox.ShowMessage(this, startSuccess);
                StopAutomaticStatusDisplay();
                if (m_connectionCheckingErrorCode == CheckConnectionSettingsErrorCode.NoError)
                {
                    ServiceManager.Instance.AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.ExitApplication);
                }
                // Base closing notification is raised directly with new arguments, bypassing this
                // class's own OnClosing confirmation and window saving.
                base.OnClosing(new System.ComponentModel.CancelEventArgs());
                return;
            }

            // With valid licenses the floating license availability is checked for the logged-in
            // user.
            var builder = new WorkflowFactory(licensingService);
            builder.CheckFloatingLicenseAvailability(this, accessControlService);
        }

        /// <summary>
        /// Handles the <see cref="E:AccessControlService.LoggingOut" /> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="Jalvirio.Fdm.Common.Interfaces.AccessControlService.LogoffEventArgs "/> instance containing the event data.</param>
        private void OnAccessControlServiceLoggingOut(object sender, LogoffEventArgs args)
        {
            var auditTrailService = ServiceManager.Instance.AuditTrailService;
            // Automatic logoffs are audited as a separate event type from manual ones.
            if (args.IsAutomaticallyLoggedOut)
            {
                auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.AutoLogoffLogout);
            }
            else
            {
                auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.Logout);
            }
        }

        /// <summary>
        /// Handles the <see cref="E:AccessControlService.LoggedOut" /> event.
        /// The user has logged out, the login dialog is shown again.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="Jalvirio.Fdm.Common.Interfaces.AccessControlService.LogoffEventArgs"/> instance containing the event data.</param>
        private void OnAccessControlServiceLoggedOut(object sender, LogoffEventArgs args)
        {
            #region invoke

            // Logout can be raised off the UI thread, so the handler re-runs itself synchronously
            // on the UI thread before it touches any controls.
            if (this.InvokeRequired)
            {
                MethodInvoker invoker = () => OnAccessControlServiceLoggedOut(sender, args);
                this.Invoke(invoker);
                return;
            }

            #endregion

            // Menu entries are hidden and license monitoring is stopped before the login dialog
            // opens again.
            ServiceManager.Instance.WindowManager.DisplayMenuEntries(false);

            var licensingService = ServiceManager.Instance.AccessControlService.Licensing;
            licensingService.StopLicenseMonitoring();

            // show login dialog
            var command = new ShowLoginDialogCommand(this, false);
            command.Execute();
        }

        /// <summary>
        /// Handles the <see cref="E:AccessControlService.UserChanged" /> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnAccessControlServiceUserChanged(object sender, EventArgs e)
        {
            #region invoke

            if (this.InvokeRequired)
            {
                MethodInvoker invoker = () => OnAccessControlServiceUserChanged(sender, e);
                this.Invoke(invoker);
                return;
            }

            #endregion

            var accessControlService = ServiceManager.Instance.AccessControlService;

            // The status text shows the user and role only when user administration is on and the
            // user has a role; otherwise the panel is emptied.
            if (accessControlService.IsUserAdministrationEnabled)
            {
                var userInfo=string.Empty;

                if (accessControlService.UserRole != UserRoleType.NoRole)
                {
                    userInfo = string.Format(CultureInfo.InvariantCulture, Jalvirio.Fdm.Common.Resources.UserAdministration.Resources.Str_UserInfo, 
                        accessControlService.UserId, TranslationHelper.GetUserRoleName(accessControlService.UserRole));
                }
                mainStatusBar.Panels["userInfo"].Text = userInfo;
            }
            else
            {
                mainStatusBar.Panels["userInfo"].Text = string.Empty;
            }

            var taskPane = ServiceManager.Instance.WindowManager.TaskPane;
            #region Remove All temporary groupes
            // Loop breaks right after the removal, so the collection is not enumerated further
            // once it has changed; only the first group with that text is removed.
            foreach (UltraExplorerBarGroup group in taskPane.Groups)
            {
                if (group.Text == "New Group")
                {
                    // remove temp create group                
                    taskPane.Groups.Remove(group);
                    break;
                }
            }
            #endregion

            var databaseService = ServiceManager.Instance.DatabaseService;
            // A failed connection test replaces the user text with the no-connection message.
            var testResult = databaseService.TestDatabaseConnection(1);
            if (testResult != CheckConnectionSettingsErrorCode.NoError)
            {
                mainStatusBar.Panels["userInfo"].Text = Jalvirio.Fdm.Common.Resources.Gui.Resources.Str_NoDatabaseConnection;
            }

            // Menus are refreshed last, for the new user's permissions.
            ShowMenuEntriesForUser();
        }

        /// <summary>
        /// Handles the <see cref="E:AccessControlService.ExecuteFdaAction" /> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="Jalvirio.Fdm.Common.Interfaces.AccessControlService.UserAuthenticationEventArgs"/> instance containing the event data.</param>
        private void OnAccessControlServiceExecutingFdaAction(object sender, UserAuthenticationEventArgs args)
        {
            #region invoke

            // Invoke is synchronous, so the code that raised the event sees the entered password
            // and reason in args once this handler returns.
            if (this.InvokeRequired)
            {
                MethodInvoker invoker = () => OnAccessControlServiceExecutingFdaAction(sender, args);
                this.Invoke(invoker);
                return;
            }

            #endregion

            // A required reason selects the dialog that also asks for a reason; otherwise only the
            // password is asked for.
            if (args.IsReasonRequired)
            {
                using (var loginDialog = new FdaLoginDialogWithReason(args.UserIdentifier, 
                    ServiceManager.Instance.AccessControlService.MaxPasswordLength))
                {
                    var result = loginDialog.ShowDialog(this);

                    // On cancel args stay unchanged, so no password or reason is passed back.
                    if (result == DialogResult.OK)
                    {
                        args.EnteredPassword = loginDialog.EnteredPassword;
                        args.Reason = loginDialog.Reason;
                    }
                }
            }
            else
            {
                using (var loginDialog = new FdaLoginDialog(args.UserIdentifier, 
                    ServiceManager.Instance.AccessControlService.MaxPasswordLength))
                {
                    var result = loginDialog.ShowDialog(this);

                    if (result == DialogResult.OK)
                    {
                        args.EnteredPassword = loginDialog.EnteredPasswort;
                    }
                }
            }

        }

        /// <summary>
        /// Handles the <see cref="E:AccessControlService.FdaAuthenticationFailed" /> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="Jalvirio.Fdm.Common.Interfaces.AccessControlService.FdaAuthenticationFailedEventArgs"/> instance containing the event data.</param>
        private void OnAccessControlServiceFdaAuthenticationFailed(object sender, FdaAuthenticationFailedEventArgs args)
        {
            #region invoke

            if (this.InvokeRequired)
            {
                MethodInvoker invoker = () => OnAccessControlServiceFdaAuthenticationFailed(sender, args);
                this.Invoke(invoker);
                return;
            }

            #endregion

            // Error text comes from the event arguments, so the access control service decides
            // what the user is told.
            MessageBox.Show(
                this,
                args.ErrorText,
                Jalvirio.Fdm.Common.Resources.UserAdministration.Resources.Str_LoginFailed,
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }

        /// <summary>
        /// Handles the <see cref="E:Infragistics.Win.UltraWinTabbedMdi.UltraTabbedMdiManager.TabDropped" /> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The instance containing the event data.</param>
        /// <remarks>
        /// This method floats the pane of a dropped child window
        /// inside the bounds of the main window.
        /// </remarks>
        private void OnTabbedMdiManagerTabDropped(object sender, MdiTabDroppedEventArgs e)
        {
            var tab = e.Tab;
            // Only MdiChildForm tabs carry a pane; other forms are left where they were dropped.
            var form = tab.Form as MdiChildForm;

            if (form != null)
            {
                var pane = form.Pane;

                // Pane floats in a rectangle inset from the main window. Example: a window at
                // (100, 50) sized 1200 by 800 gives a rectangle at (300, 160) sized 950 by 640.
                var rectangle = new Rectangle(Location.X + 200, Location.Y + 110, Size.Width-250, Size.Height-160);
                pane.Float(false, rectangle);
            }
        }

        /// <summary>
        /// Handles the <see cref="E:Infragistics.Win.UltraWinTabbedMdi.UltraTabbedMdiManager.InitializeContextMenu" /> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void OnTabbedMdiManagerInitializeContextMenu(object sender, MdiTabContextMenuEventArgs e)
        {
            // Only the default tab context menu is changed; its Dockable and Hide entries are
            // hidden and all other entries stay.
            if (e.ContextMenuType == MdiTabContextMenu.Default)
            {
                foreach (MenuItem menuItem in e.ContextMenu.MenuItems)
                {
                    switch (e.GetMenuType(menuItem))
                    {
                        case MdiTabMenuItems.Dockable:
                        case MdiTabMenuItems.Hide:
                            menuItem.Visible = false;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the <see cref="E:DatabaseService.ConnectionSettingChanging" /> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="Jalvirio.Fdm.Common.Interfaces.Events.CancelableEventArgs"/> instance containing the event data.</param>
        private void OnDatabaseServiceConnectionSettingChanging(object sender, CancelableEventArgs args)
        {
            var databaseService = ServiceManager.Instance.DatabaseService;
            // Snapshot of the current connection setting, taken before a change, for
            // OnDatabaseServiceConnectionSettingSaving to restore.
            m_connectionSetting = databaseService.CurrentConnectionSetting;
        }

        /// <summary>
        /// Handles the <see cref="E:DatabaseService.ConnectionSettingSaving" /> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="Jalvirio.Fdm.Common.Interfaces.Events.CancelableEventArgs"/> instance containing the event data.</param>
        private void OnDatabaseServiceConnectionSettingSaving(object sender, CancelableEventArgs args)
        {
            // Decides whether a new connection setting may be saved. Without user management it is
            // always allowed. With it, an administrator must log in, and only a Single or Floating
            // license is accepted.
            var accessControlService = ServiceManager.Instance.AccessControlService;
            var isUserManagementEnabled = accessControlService.IsUserAdministrationEnabled;
            if (!isUserManagementEnabled)
            {
                // The window drops to the no user management state and refreshes its menus.
                args.Allow = true;
                m_isUserManagementEnabled = false;
                ShowMenuEntriesForUser();
                return;
            }

            var currentLicense = accessControlService.Licensing.CurrentLicense;
            // Any license other than Single or Floating rejects the save at once, without asking
            // for an administrator.
            if (currentLicense != LicenseType.Single && currentLicense != LicenseType.Floating)
            {
                args.Allow = false;
                MessageBox.Show(
                this,
                Jalvirio.Fdm.Common.Resources.Gui.Resources.LicenseExpiredDatabaseCannotBeUsed,
                Jalvirio.Fdm.Common.Resources.Gui.Resources.LicenseExpiredDatabaseCannotBeUsedTitle,
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
                return;
            }

            MessageBox.Show(
                this,
                Jalvirio.Fdm.Common.Resources.UserAdministration.Resources.Str_DatabaseSettingsChangedMbox,
                Jalvirio.Fdm.Common.Resources.UserAdministration.Resources.Str_AdministratorRequiredMboxTitle,
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);

            var command = new ShowAdministratorLoginCommand(this);
            command.Execute();
            // Only an OK result together with the Administrator role accepts the setting and turns
            // user management on in this window.
            if (command.Result == DialogResult.OK && accessControlService.UserRole == UserRoleType.Administrator)
            {
                m_isUserManagementEnabled = true;
                ShowMenuEntriesForUser();
                args.Allow = true;
                return;
            }
            // no administrator is logged in
            MessageBox.Show(
                this,
                Jalvirio.Fdm.Common.Resources.UserAdministration.Resources.Str_InsufficientRightsMbox,
                Jalvirio.Fdm.Common.Resources.UserAdministration.Resources.Str_AdministratorRequiredMboxTitle,
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);

            // If no administrator logged in, the captured previous setting is restored before the
            // save is rejected.
            var databaseService = ServiceManager.Instance.DatabaseService;
            databaseService.ChangeConnectionSettings(m_connectionSetting);

            args.Allow = false;

            // restore user admin settings view
            ServiceManager.Instance.WindowManager.DisplayMenuEntries(true);
            m_ToolbarsManager.Tools["HelpAbout"].SharedProps.Visible = true;
        }

        /// <summary>
        /// Handles the <see cref="E:DatabaseService.ConnectionSettingSaved" /> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnDatabaseServiceConnectionSettingSaved(object sender, EventArgs e)
        {
            var databaseService = ServiceManager.Instance.DatabaseService;
            // Connection is retested after every save, so later closing and audit checks use the
            // new result.
            m_connectionCheckingErrorCode = databaseService.TestDatabaseConnection(1);
            if (m_connectionCheckingErrorCode == CheckConnectionSettingsErrorCode.NoError && !m_startFdmAuditTrailMessageCreated)
            {
                // Start audit event is written the first time a save brings a working connection,
                // if Shown could not write it.
                ServiceManager.Instance.AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.StartApplication);
                m_startFdmAuditTrailMessageCreated = true;
            }
        }

        /// <summary>
        /// Handles the <see cref="E:Control.HelpRequested"/> event.
        /// Display online help for currently selected editor or control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="hlpevent">The <see cref="HelpEventArgs"/> instance containing the event data.</param>
        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Overview topic is opened whatever control has focus; Handled stops the default help
            // processing.
            OnlineHelp.OpenHelp(this, OnlineHelpKey.Overview);
            hlpevent.Handled = true;
        }

        /// <summary>
        /// Handles the <see cref="E:Licensing.LicenseActivated" /> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="LicenseActivatedEventArgs"/> instance containing the event data.</param>
        private void OnLicensingLicenseActivated(object sender, LicenseActivatedEventArgs args)
        {
            // Title follows the newly activated license at once; the restart flag is read later by
            // OnClosing.
            var workFlowFactory = new WorkflowFactory(ServiceManager.Instance.AccessControlService.Licensing);
            Text = workFlowFactory.ApplicationTitle;
            _disableCloseMessageBecauseLicenseWasChanged = args.IsRestartNecessary;
        }

        /// <summary>
        /// Initializes plugins
        /// </summary>
        private void InitializePlugins()
        {
            var windowManager = ServiceManager.Instance.WindowManager;

            // Task pane groups are cleared, so the pane holds only what the plugins add.
            windowManager.TaskPane.Groups.Clear();

            var pluginHost = new PluginHost(
                windowManager,
                m_ToolbarsManager
                );

            // Plugins are loaded first and then initialized with a host built from the window
            // manager and the toolbars.
            m_pluginLoader.LoadPlugins();
            m_pluginLoader.InitializePlugins(pluginHost);
        }

        #region Automatic (2)

        /// <summary>
        /// Creates and starts the poller once; a second call does nothing while a poller exists.
        /// </summary>
        private void StartAutomaticStatusDisplay()
        {
            if (serviceController != null)
            {
                return;
            }
            serviceController = new AutomaticServiceStateController(ServiceManager.Instance.DatabaseService);
            serviceController.OnStateChanged += OnStateChanged;
            serviceController.Start();

        }

        /// <summary>
        /// Synchronized takes the instance lock, so poller callbacks don't overwrite changeArgs at
        /// the same time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        void OnStateChanged(StateChangeArgs args)
        {
            if (args == null)
            {
                return;
            }
            changeArgs = args;
            if (mainStatusBar.InvokeRequired)
            {
                // BeginInvoke does not wait, so UpdateStatusBar reads changeArgs when it runs and
                // may show a newer state than the one that queued it.
                mainStatusBar.BeginInvoke(new MethodInvoker(UpdateStatusBar));
            }
            else
                UpdateStatusBar();
        }

        private void UpdateStatusBar()
        {
            // Maps the latest service state to panel text, tooltip and icon. Each state except
            // Uninstalled is prefixed with the service label; Uninstalled uses its own message
            // alone.
            var text = Resources.Str_AutomatikServiceStatusBarTxt + @": ";
            string tooltipText = null;
            string statusBarText = null;
            System.Drawing.Image icon = null;
            switch (changeArgs.State)
            {
                case StateChangeArgs.ServiceStates.Unknown:
                    statusBarText = text + Resources.Str_Unknown;
                    tooltipText = text + Resources.Str_Unknown;
                    icon = Images.gear_warning;
                    break;
                case StateChangeArgs.ServiceStates.Stopped:
                    statusBarText = text + Resources.Str_Stopped;
                    tooltipText = text + Resources.Str_Stopped;
                    icon = Images.gear_warning;
                    break;
                case StateChangeArgs.ServiceStates.Paused:
                    statusBarText = text + Resources.Str_Paused;
                    tooltipText = text + Resources.Str_Paused;
                    icon = Images.gear_pause;
                    break;
                case StateChangeArgs.ServiceStates.Running:
                    statusBarText = text + Resources.Str_Running;
                    tooltipText = text + Resources.Str_Running;
                    icon = Images.gear_ok;
                    break;

                case StateChangeArgs.ServiceStates.Pending:
                    statusBarText = text + Resources.Str_Pending;
                    tooltipText = text + Resources.Str_Pending;
                    icon = Images.gear_ok;
                    break;
                case StateChangeArgs.ServiceStates.Inactiv:
                    statusBarText = text + Resources.StrInactiv;
                    tooltipText = text + Resources.StrInactiv;
                    icon = Images.gear_warning;
                    break;

                case StateChangeArgs.ServiceStates.Uninstalled:
                    statusBarText = Resources.Str_AutomaticStatusNotInstalled;
                    tooltipText = Resources.Str_AutomaticStatusNotInstalled;
                    icon = Images.gear_forbidden;
                    break;
            }
            // An unmatched state leaves all three values null, so the panel shows only a space,
            // with no tooltip and no icon.
            mainStatusBar.Panels[AutomatikStatusBarKey].Text = statusBarText + @" ";
            mainStatusBar.Panels[AutomatikStatusBarKey].ToolTipText = tooltipText;
            mainStatusBar.Panels[AutomatikStatusBarKey].Appearance.Image = icon;

        }

        /// <summary>
        /// Null check makes repeated stops harmless; clearing the field lets
        /// StartAutomaticStatusDisplay create a new poller.
        /// </summary>
        private void StopAutomaticStatusDisplay()
        {
            if (serviceController == null)
            {
                return;
            }
            serviceController.Stop();
            serviceController = null;
        }
        #endregion
        #endregion Methods

    }
}
