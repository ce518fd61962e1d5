using System;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using System.Text;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using Jalvirio.Fdm.Automatic.AuditTrail;
using Jalvirio.Fdm.Automatic.TrayIconApplication.Database;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.AuditTrailService;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.OptionService;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Globalization;
using EH.Fdm.Common.Branding.Properties;
using Jalvirio.Fdm.Automatic.Resources;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.UserManagement;

using Jalvirio.Fdm.Automatic.TrayIconApplication.Forms;

using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Automatic.TrayIconApplication
{
    using Resources = EH.Fdm.Common.Branding.Properties.Resources;

    /// <summary>
    /// The main class of the FDM tray icon.
    /// </summary>
    public sealed class FdmTrayIconController : INotifyMenuItemCallback, IDisposable
    {
        #region Fields

        /// <summary>
        /// Singelton instance.
        /// </summary>
        private static FdmTrayIconController controller;

        /// <summary>
        /// Access to database information.
        /// </summary>
        private readonly OptionService optionService;

        /// <summary>
        /// The database adapter to database with access control.
        /// </summary>
        private readonly FdmDatabaseAdapter dbAdapter;

        /// <summary>
        /// The access control service, used to proof the authorisation of a user.
        /// </summary>
        private IAccessControlService accessControlService;

        /// <summary>
        /// The audit trail service.
        /// </summary>
        private AuditTrailService auditTrailService;

        /// <summary>
        /// Dialog box which represents the event log of the running application.
        /// </summary>
        private FdmTrayIconEventLog eventLogDialog;

        /// <summary>
        /// A file watcher (unintsall listener).
        /// </summary>
        private FileSystemWatcher unInstallWatcher;

        /// <summary>
        /// The name of the FDM app.
        /// </summary>
        private const string FdmAppName = "Fdm";

        /// <summary>
        /// The registry value for the app path.
        /// </summary>
        private const string FdmAppPathRegKey = "Path";

        /// <summary>
        /// The file name of the FDM launcher.
        /// </summary>
        private const string FdmLauncherName = "FdmLauncher.exe";

        /// <summary>
        /// User login dialog.
        /// </summary>
        private LoginDialog loginDialog;

        /// <summary>
        /// Start/Stop keys for automatic host state.
        /// </summary>
        public enum AutomaticHostStateKeys
        {
            None = 0,

            IsServiceActiv = 1,

            BinaryExportJobActiv = 2,

            ReadValuesJobActiv = 3,

            ExcelExportJobActiv = 4,

            DeleteValuesJobActiv = 5,

            TimeSynchronizeJobActiv = 6,

            PrintTemplateJobActiv = 7,

            PdfExportJobActiv = 8,

            IsWebExportActiv = 9,

            IsCertificationExportActiv = 10,
        }

        /// <summary>
        /// If true user is logged in, otherwise false.
        /// </summary>
        private bool isLoggedIn;

        /// <summary>
        /// Indicating whether class is already disposed.
        /// </summary>
        private bool isDisposed;
        #endregion

        #region Externals

        /// <summary>
        /// Finds a window.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Imports SendMessage from User32.dll
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// The windows message to close a window.
        /// </summary>
        private const int WM_CLOSE = 0x10;

        [DllImport("kernel32.dll")]
        private static extern bool QueryFullProcessImageName([In] IntPtr hprocess,
            [In] int dwFlags, [Out] StringBuilder lpExeName, out int size);

        [Flags]
        private enum ProcessAccessFlags : uint
        {
            All = 0x001F0FFF,
            Terminate = 0x00000001,
            CreateThread = 0x00000002,
            VMOperation = 0x00000008,
            VMRead = 0x00000010,
            VMWrite = 0x00000020,
            DupHandle = 0x00000040,
            SetInformation = 0x00000200,
            QueryInformation = 0x00001000,
            Synchronize = 0x00100000
        }

        [DllImport("kernel32.dll")]
        private static extern IntPtr OpenProcess(ProcessAccessFlags dwDesiredAccess, 
            [MarshalAs(UnmanagedType.Bool)] bool bInheritHandle, int dwProcessId);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hHandle);
        #endregion

        #region Constructors

        /// <summary>
        /// Singelton constructor.
        /// </summary>
        private FdmTrayIconController()
        {
            try
            {
                optionService = new OptionService();
                dbAdapter = new FdmDatabaseAdapter();
                dbAdapter.OnConnectionChanged += OnConnectionChanged;
                dbAdapter.OpenConnection();
            }
            catch (Exception e)
            {
                logger.Error(e, "Exception occoured during FdmTrayIconController initialization ");
            }
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~FdmTrayIconController()
        {
            Dispose();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Initialize the tray icon controller.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Initialize()
        {
            AddUninstallListener();
        }

        /// <summary>
        /// Release the tray icon controller.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Release()
        {
            if (eventLogDialog != null)
            {
                eventLogDialog.Close();
            }
            eventLogDialog = null;
            Application.Exit();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Singleton instance.
        /// </summary>
        public static FdmTrayIconController Instance
        {
            get { return controller ?? (controller = new FdmTrayIconController()); }
        }

        /// <summary>
        /// Get the path of the log folder.
        /// </summary>
        public string LogPath
        {
            get
            {
                return PathUtilities.GetSavePath(Resources.DbConfigPath);
            }
        }

        /// <summary>
        /// Get the path for the log file.
        /// </summary>
        public string LogFilePath
        {
            get { return Path.Combine(LogPath, "WindowsServiceLog.txt"); }
        }

        /// <summary>
        /// Get the culture of the options.
        /// </summary>
        public CultureInfo Culture { get { return optionService.Culture; } }

        /// <summary>
        /// Write an audit trail to the data base.
        /// </summary>
        /// <param name="evt">The audit trail id of the event.</param>
        /// <param name="text">Some informational text (can be string.Empty).</param>
        public void WriteAuditTrail(AuditTrailEvents evt, string text)
        {
            if (dbAdapter == null)
            {
                return;
            }
            dbAdapter.WriteAuditTrailEntry(evt, text);
        }



        /// <summary>
        /// The logger.
        /// </summary>
        private readonly EventLogger logger = EventLogger.Instance;
        #endregion

        #region Event Handler

        /// <summary>
        /// Connection changed event handler.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event arguments.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnConnectionChanged(object sender, DatabaseChangeEventArgs e)
        {
            try
            {
                accessControlService = new AutomaticAccessControlService(dbAdapter.DatabaseService, false);
                auditTrailService = new AuditTrailService(dbAdapter.DatabaseService, accessControlService);
           }
            catch (Exception exc)
            {
                logger.Error(exc, "Exception occurred during OnConnectionChanged.");
            }
        }

        /// <summary>
        /// Handles the action event which is triggert when an menu item was selected.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="eventArgs">The event data.</param>
        public void OnMenuActionReceived(object sender, MenuItemEventArgs eventArgs)
        {
            try
            {
                if (eventArgs.Action == MenuItemEventArgs.MenuItemAction.None)
                {
                    return;
                }
                CloseOpenWindows();
                if (!dbAdapter.ReOpenConnection())
                {
                    MessageBox.Show(String.Format(Text.TxtKeyAutomaticNoDbAvailable, 
                        Resources.ApplicationName), 
                        Text.TxtInformation, 
                        MessageBoxButtons.OK);
                    return;
                }
            
                if (IsLoginDialogAccessed(sender as NotifyIconMenu))
                {
                    loginDialog.BringToFront();
                    return;
                }
                if (!IsUserAllowed(sender as NotifyIconMenu))
                {
                    logger.Error("FdmTrayIconController.OnMenuActionReceived User Is Not Allowed!");
                    return;
                }
            
                if (!IsOperationAllowed(eventArgs.Key))
                {
                    MessageBox.Show(Text.TxtKeyAccessRightsError, 
                        Text.TxtInformation, 
                        MessageBoxButtons.OK);
                    logger.Error("FdmTrayIconController.OnMenuActionReceived User Is Not Allowed To Do The Action: " + eventArgs.Key);
                    return;
                }
                IAutomaticHostState automaticHostState = dbAdapter.GetAutomaticJobsState();
                if (automaticHostState == null)
                {
                    automaticHostState = new AutomaticHostState(Environment.MachineName);
                }
                var menu = (NotifyIconMenu)sender;
                switch (eventArgs.Key)
                {
                    case NotifyIconMenu.NotifyMenuItemKeys.StartFdmApplication:
                        StartFdmApplication();
                        break;
                    case NotifyIconMenu.NotifyMenuItemKeys.StopFdmApplication:
                        StopFdmApplication();
                        break;
                    case NotifyIconMenu.NotifyMenuItemKeys.StartFdmService:
                    case NotifyIconMenu.NotifyMenuItemKeys.StopFdmService:
                        StartStopService(!automaticHostState.IsServiceActiv);
                        break;
                    case NotifyIconMenu.NotifyMenuItemKeys.StartAutoExcelExport:
                    case NotifyIconMenu.NotifyMenuItemKeys.StopAutoExcelExport:
                        StartStopExcelExport(!automaticHostState.ExcelExportJobActiv);
                        break;
                    case NotifyIconMenu.NotifyMenuItemKeys.StartAutoPdfExport:
                    case NotifyIconMenu.NotifyMenuItemKeys.StopAutoPdfExport:
                        StartStopPdfExport(!automaticHostState.PdfExportJobActiv);
                        break;
                    case NotifyIconMenu.NotifyMenuItemKeys.StartAutoWebExport:
                    case NotifyIconMenu.NotifyMenuItemKeys.StopAutoWebExport:
                        StartStopWebExport(!automaticHostState.IsWebExportActiv);
                        break;
                    case NotifyIconMenu.NotifyMenuItemKeys.StartAutoCertificationExport:
                    case NotifyIconMenu.NotifyMenuItemKeys.StopAutoCertificationExport:
                         StartStopCertificationExport(!automaticHostState.IsCertificationExportActiv);
                        break;
                    case NotifyIconMenu.NotifyMenuItemKeys.StartAutoReadValues:
                    case NotifyIconMenu.NotifyMenuItemKeys.StopAutoReadValues:
                        StartStopReadOut(!automaticHostState.ReadValuesJobActiv);
                        break;
                    case NotifyIconMenu.NotifyMenuItemKeys.StartAutoBinaryExport:
                    case NotifyIconMenu.NotifyMenuItemKeys.StopAutoBinaryExport:
                        StartStopBinaryExport(!automaticHostState.BinaryExportJobActiv);
                        break;
                    case NotifyIconMenu.NotifyMenuItemKeys.StartAutoDeleteValues:
                    case NotifyIconMenu.NotifyMenuItemKeys.StopAutoDeleteValues:
                        StartStopDeleteValues(!automaticHostState.DeleteValuesJobActiv);
                        break;
                    case NotifyIconMenu.NotifyMenuItemKeys.StartAutoTimeSynchronize:
                    case NotifyIconMenu.NotifyMenuItemKeys.StopAutoTimeSynchronize:
                       StartStopTimeSync(!automaticHostState.TimeSynchronizeJobActiv);
                        break;
                    case NotifyIconMenu.NotifyMenuItemKeys.StartAutoPrintTemplate:
                    case NotifyIconMenu.NotifyMenuItemKeys.StopAutoPrintTemplate:
                        StartStopPrintOut(!automaticHostState.PrintTemplateJobActiv);
                        break;
                    case NotifyIconMenu.NotifyMenuItemKeys.StopTrayIconApplication:
                        Release();
                        break;
                    case NotifyIconMenu.NotifyMenuItemKeys.EventLog:
                        ShowLogEventDialog();
                        break;
                    case NotifyIconMenu.NotifyMenuItemKeys.LogOff:
                        LogOff(sender as NotifyIconMenu);
                        break;
                    case NotifyIconMenu.NotifyMenuItemKeys.BeforePopupShown:
                        BeforePopup(menu, automaticHostState);
                        break;
                }
            }
            catch (DatabaseException ex)
            {
                MessageBox.Show(String.Format(Text.TxtKeyDabasebaseError, Resources.ApplicationName),
                    Text.TxtInformation, 
                    MessageBoxButtons.OK);
                logger.Error(ex, "FdmTrayIconController.OnMenuActionReceived Database Error. Message: " + ex.Message);
            }
            catch (Exception e)
            {
                MessageBox.Show(String.Format(Text.TxtKeyGeneralError, e.Message), 
                    Text.TxtInformation, 
                    MessageBoxButtons.OK);
                logger.Error(e, "FdmTrayIconController.OnMenuActionReceived Error. Message: " + e.Message);
            }
        }

        /// <summary>
        /// Log off an user and disables trayicon menu
        /// </summary>
        /// <param name="menu"></param>
        private void LogOff(NotifyIconMenu menu)
        {
            if (menu == null) return;
            menu.SetItemEnable(NotifyIconMenu.NotifyMenuItemKeys.LogOff, false);
            isLoggedIn = false;
        }

        /// <summary>
        /// Closes any wondows which might be open.
        /// </summary>
        private void CloseOpenWindows()
        {
            IntPtr zHandle = FindWindow(null, Text.TxtInformation);
            if (zHandle != IntPtr.Zero)
            {
                SendMessage(zHandle, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Handles the BeforePopupShown message.
        /// </summary>
        /// <param name="trayIconMenu">The tray icon menu handle which raised the event.</param>
        /// <param name="hostState">The host state model.</param>
        private void BeforePopup(NotifyIconMenu trayIconMenu, IAutomaticHostState hostState)
        {
            bool fdmAlreadyRunning = IsFdmAlreadyRunning();
            trayIconMenu.SetItemVisible(NotifyIconMenu.NotifyMenuItemKeys.StopFdmApplication, fdmAlreadyRunning);
            trayIconMenu.SetItemVisible(NotifyIconMenu.NotifyMenuItemKeys.StartFdmApplication, !fdmAlreadyRunning);

            try
            {
                trayIconMenu.SetItemVisible(NotifyIconMenu.NotifyMenuItemKeys.StartFdmService, !hostState.IsServiceActiv);
                trayIconMenu.SetItemVisible(NotifyIconMenu.NotifyMenuItemKeys.StopFdmService, hostState.IsServiceActiv);
                trayIconMenu.SetItemEnable(NotifyIconMenu.NotifyMenuItemKeys.StartAutoReadValues, 
                    hostState.IsServiceActiv);
                trayIconMenu.SetItemChecked(NotifyIconMenu.NotifyMenuItemKeys.StartAutoReadValues,
                    hostState.ReadValuesJobActiv);
                trayIconMenu.SetItemEnable(NotifyIconMenu.NotifyMenuItemKeys.StartAutoPrintTemplate,
                    hostState.IsServiceActiv);
                trayIconMenu.SetItemChecked(NotifyIconMenu.NotifyMenuItemKeys.StartAutoPrintTemplate,
                    hostState.PrintTemplateJobActiv);
                trayIconMenu.SetItemEnable(NotifyIconMenu.NotifyMenuItemKeys.StartAutoExcelExport, 
                    hostState.IsServiceActiv);
                trayIconMenu.SetItemChecked(NotifyIconMenu.NotifyMenuItemKeys.StartAutoExcelExport,
                    hostState.ExcelExportJobActiv);
                trayIconMenu.SetItemEnable(NotifyIconMenu.NotifyMenuItemKeys.StartAutoPdfExport,
                    hostState.IsServiceActiv);
                trayIconMenu.SetItemChecked(NotifyIconMenu.NotifyMenuItemKeys.StartAutoPdfExport,
                    hostState.PdfExportJobActiv);
                trayIconMenu.SetItemEnable(NotifyIconMenu.NotifyMenuItemKeys.StartAutoBinaryExport,
                    hostState.IsServiceActiv);
                trayIconMenu.SetItemChecked(NotifyIconMenu.NotifyMenuItemKeys.StartAutoBinaryExport,
                    hostState.BinaryExportJobActiv);
                trayIconMenu.SetItemEnable(NotifyIconMenu.NotifyMenuItemKeys.StartAutoTimeSynchronize,
                    hostState.IsServiceActiv);
                trayIconMenu.SetItemChecked(NotifyIconMenu.NotifyMenuItemKeys.StartAutoTimeSynchronize,
                    hostState.TimeSynchronizeJobActiv);
                trayIconMenu.SetItemEnable(NotifyIconMenu.NotifyMenuItemKeys.StartAutoDeleteValues,
                    hostState.IsServiceActiv);
                trayIconMenu.SetItemChecked(NotifyIconMenu.NotifyMenuItemKeys.StartAutoDeleteValues,
                    hostState.DeleteValuesJobActiv);
                trayIconMenu.SetItemEnable(NotifyIconMenu.NotifyMenuItemKeys.StartAutoWebExport,
                   hostState.IsServiceActiv);
                trayIconMenu.SetItemChecked(NotifyIconMenu.NotifyMenuItemKeys.StartAutoWebExport,
                    hostState.IsWebExportActiv);
                trayIconMenu.SetItemEnable(NotifyIconMenu.NotifyMenuItemKeys.StartAutoCertificationExport,
                    hostState.IsServiceActiv);
                trayIconMenu.SetItemChecked(NotifyIconMenu.NotifyMenuItemKeys.StartAutoCertificationExport,
                    hostState.IsCertificationExportActiv);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "FdmTrayIconComponent.OnAutomaticStateChanged Error");
            }
        }

        /// <summary>
        /// Shows or brings to front of the log event dialog.
        /// </summary>
        private void ShowLogEventDialog()
        {
            if (eventLogDialog != null)
            {
                eventLogDialog.BringToFront();
                eventLogDialog.WindowState = FormWindowState.Normal;
                return;
            }
            eventLogDialog = new FdmTrayIconEventLog();
            eventLogDialog.ShowDialog();
            eventLogDialog = null;
        }

        /// <summary>
        /// Start or Stops the excel export job.
        /// </summary>
        /// <param name="enable">true for Start, otherwise false.</param>
        private void StartStopExcelExport(bool enable)
        {
            if (!IsStartStopAccessAllowed)
            {
                return;
            }
            dbAdapter.SaveAutomaticJobsState(AutomaticHostStateKeys.ExcelExportJobActiv, enable);
            var eventID = enable ? AuditTrailEventType.AutomaticExcelCsvExportStarted : AuditTrailEventType.AutomaticExcelCsvExportStopped;
            auditTrailService.CreateAuditTrailEvent(eventID);
        }

        /// <summary>
        /// Start or Stops the service.
        /// </summary>
        /// <param name="enable">true for Start, otherwise false.</param>
        private void StartStopService(bool enable)
        {
            if (!IsStartStopAccessAllowed)
            {
                return;
            }
            dbAdapter.SaveAutomaticJobsState(AutomaticHostStateKeys.IsServiceActiv, enable);
            var eventID = enable ? AuditTrailEventType.AutomaticServiceStarted : AuditTrailEventType.AutomaticServiceStopped;
            auditTrailService.CreateAuditTrailEvent(eventID);
        }

        /// <summary>
        /// Start or Stops the pdf export job.
        /// </summary>
        /// <param name="enable">true for Start, otherwise false.</param>
        private void StartStopPdfExport(bool enable)
        {
            if (!IsStartStopAccessAllowed)
            {
                return;
            }
            dbAdapter.SaveAutomaticJobsState(AutomaticHostStateKeys.PdfExportJobActiv, enable);
            var eventID = enable ? AuditTrailEventType.AutomaticPdfExportStarted : AuditTrailEventType.AutomaticPdfExportStopped;
            auditTrailService.CreateAuditTrailEvent(eventID);
        }

        /// <summary>
        /// Start or Stops the web export job.
        /// </summary>
        /// <param name="enable">true for Start, otherwise false.</param>
        private void StartStopWebExport(bool enable)
        {
            if (!IsStartStopAccessAllowed)
            {
                return;
            }
            dbAdapter.SaveAutomaticJobsState(AutomaticHostStateKeys.IsWebExportActiv, enable);
            var eventID = enable ? AuditTrailEventType.AutomaticWebExportStarted : AuditTrailEventType.AutomaticWebExportStopped;
            auditTrailService.CreateAuditTrailEvent(eventID);
        }


        /// <summary>
        /// Start or Stops the  certification export job.
        /// </summary>
        /// <param name="enable">true for Start, otherwise false.</param>
        private void StartStopCertificationExport(bool enable)
        {
            if (!IsStartStopAccessAllowed)
            {
                return;
            }
            dbAdapter.SaveAutomaticJobsState(AutomaticHostStateKeys.IsCertificationExportActiv, enable);
            var eventID = enable ? AuditTrailEventType.AutomaticCertificationExportStarted : AuditTrailEventType.AutomaticCertificationExportStopped;
            auditTrailService.CreateAuditTrailEvent(eventID);
        }
        /// <summary>
        /// Start or Stops the binary export job.
        /// </summary>
        /// <param name="enable">true for Start, otherwise false.</param>
        private void StartStopBinaryExport(bool enable)
        {
            if (!IsStartStopAccessAllowed)
            {
                return;
            }
            dbAdapter.SaveAutomaticJobsState(AutomaticHostStateKeys.BinaryExportJobActiv, enable);
            var eventID = enable ? AuditTrailEventType.AutomaticBinaryExportStarted : AuditTrailEventType.AutomaticBinaryExportStopped;
            auditTrailService.CreateAuditTrailEvent(eventID);
        }

        /// <summary>
        /// Start or Stops the time synchronize job.
        /// </summary>
        /// <param name="enable">true for Start, otherwise false.</param>
        private void StartStopTimeSync(bool enable)
        {
            if (!IsStartStopAccessAllowed)
            {
                return;
            }
            dbAdapter.SaveAutomaticJobsState(AutomaticHostStateKeys.TimeSynchronizeJobActiv, enable);
            var eventID = enable ?
                AuditTrailEventType.AutomaticTimeSyncStarted : AuditTrailEventType.AutomaticTimeSyncStopped;
            auditTrailService.CreateAuditTrailEvent(eventID);
        }

        /// <summary>
        /// Start or Stops the delete values job.
        /// </summary>
        /// <param name="enable">true for Start, otherwise false.</param>
        private void StartStopDeleteValues(bool enable)
        {
            if (!IsStartStopAccessAllowed)
            {
                return;
            }
            dbAdapter.SaveAutomaticJobsState(AutomaticHostStateKeys.DeleteValuesJobActiv, enable);
            var eventID = enable ? 
                AuditTrailEventType.AutomaticDeleteValuesStarted : AuditTrailEventType.AutomaticDeleteValuesStopped;
            auditTrailService.CreateAuditTrailEvent(eventID);
        }

        /// <summary>
        /// Start or Stops the print template job.
        /// </summary>
        /// <param name="enable">true for Start, otherwise false.</param>
        private void StartStopPrintOut(bool enable)
        {
            if (!IsStartStopAccessAllowed)
            {
                return;
            }
            dbAdapter.SaveAutomaticJobsState(AutomaticHostStateKeys.PrintTemplateJobActiv, enable);
            var eventID = enable ? AuditTrailEventType.AutomaticPrintStarted : AuditTrailEventType.AutomaticPrintStopped;
            auditTrailService.CreateAuditTrailEvent(eventID);
        }

        /// <summary>
        /// Start or Stops the read out job.
        /// </summary>
        /// <param name="enable">true for Start, otherwise false.</param>
        private void StartStopReadOut(bool enable)
        {
            if (!IsStartStopAccessAllowed)
            {
                return;
            }
            dbAdapter.SaveAutomaticJobsState(AutomaticHostStateKeys.ReadValuesJobActiv, enable);
            var eventID = enable ? AuditTrailEventType.AutomaticReadOutStarted : AuditTrailEventType.AutomaticReadOutStopped;
            auditTrailService.CreateAuditTrailEvent(eventID);
        }

        /// <summary>
        /// Is called when somebody will change the contents of the install dir.
        /// If the program has deleted stop the tray icon application.
        /// </summary>
        /// <param name="sender">The file system watcher.</param>
        /// <param name="e">The event data.</param>
        private void OnUnInstall(object sender, FileSystemEventArgs e)
        {
            switch (e.ChangeType)
            {
                case WatcherChangeTypes.Deleted:
                    Release();
                    break;
                case WatcherChangeTypes.Changed:
                    break;
                case WatcherChangeTypes.Created:
                    break;
                case WatcherChangeTypes.All:
                    break;
                case WatcherChangeTypes.Renamed:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Get the installation path from the registry.
        /// Can be null of not exists.
        /// </summary>
        /// <returns>The registry value or null.</returns>
        internal string GetFdmApplicationPath()
        {
            using (var registryKey = 
                Registry.LocalMachine.OpenSubKey(Resources.FdmAppPathRegDir,
                RegistryKeyPermissionCheck.ReadSubTree, 
                RegistryRights.QueryValues) 
                ?? 
                Registry.LocalMachine.OpenSubKey(@Resources.FdmWow6432AppPathRegDir,
                RegistryKeyPermissionCheck.ReadSubTree,
                RegistryRights.QueryValues))
            {
                if (registryKey != null && registryKey.GetValue(FdmAppPathRegKey) != null)
                {
                    return registryKey.GetValue(FdmAppPathRegKey) as string;
                }
            }
            return null;
        }

        /// <summary>
        /// Checks if the user has rights to start or stop elements.
        /// </summary>
        private bool IsStartStopAccessAllowed
        {
            get
            {
                return accessControlService.IsAllowed(PermissionType.AutomaticStartStopActions);
            }
        }

        /// <summary>
        /// Checks if the user has started an valid operation.
        /// </summary>
        /// <param name="key">The key of an operation.</param>
        /// <returns>true if allowed otherwise false.</returns>
        private bool IsOperationAllowed(NotifyIconMenu.NotifyMenuItemKeys key)
        {
            if (!dbAdapter.IsUserAdministrationEnabled) return true;
            IUser user = accessControlService.GetUserByUserId(accessControlService.UserId);
            switch (key)
            {
                case NotifyIconMenu.NotifyMenuItemKeys.StartFdmService:
                case NotifyIconMenu.NotifyMenuItemKeys.StopFdmService:
                case NotifyIconMenu.NotifyMenuItemKeys.StartAutoReadValues:
                case NotifyIconMenu.NotifyMenuItemKeys.StopAutoReadValues:
                case NotifyIconMenu.NotifyMenuItemKeys.StartAutoExcelExport:
                case NotifyIconMenu.NotifyMenuItemKeys.StopAutoExcelExport:
                case NotifyIconMenu.NotifyMenuItemKeys.StartAutoBinaryExport:
                case NotifyIconMenu.NotifyMenuItemKeys.StopAutoBinaryExport:
                case NotifyIconMenu.NotifyMenuItemKeys.StartAutoPrintTemplate:
                case NotifyIconMenu.NotifyMenuItemKeys.StopAutoPrintTemplate:
                case NotifyIconMenu.NotifyMenuItemKeys.StartAutoDeleteValues:
                case NotifyIconMenu.NotifyMenuItemKeys.StopAutoDeleteValues:
                case NotifyIconMenu.NotifyMenuItemKeys.StartAutoTimeSynchronize:
                case NotifyIconMenu.NotifyMenuItemKeys.StopAutoTimeSynchronize:
                case NotifyIconMenu.NotifyMenuItemKeys.StartAutoPdfExport:
                case NotifyIconMenu.NotifyMenuItemKeys.StopAutoPdfExport:
                case NotifyIconMenu.NotifyMenuItemKeys.StartAutoWebExport:
                case NotifyIconMenu.NotifyMenuItemKeys.StopAutoWebExport:
                case NotifyIconMenu.NotifyMenuItemKeys.StartAutoCertificationExport:
                case NotifyIconMenu.NotifyMenuItemKeys.StopAutoCertificationExport:
                    return (user.AccessRole != UserRoleType.Viewer && user.AccessRole != UserRoleType.AuditViewer);

                case NotifyIconMenu.NotifyMenuItemKeys.None:
                case NotifyIconMenu.NotifyMenuItemKeys.StartFdmApplication:
                case NotifyIconMenu.NotifyMenuItemKeys.StopFdmApplication:
                case NotifyIconMenu.NotifyMenuItemKeys.StopTrayIconApplication:
                case NotifyIconMenu.NotifyMenuItemKeys.EventLog:
                case NotifyIconMenu.NotifyMenuItemKeys.BeforePopupShown:
                case NotifyIconMenu.NotifyMenuItemKeys.ServiceState:
                // now login and logoff can be acceessed by all users
                case NotifyIconMenu.NotifyMenuItemKeys.LogOff:
                    return true;
                default:
                    throw new ArgumentOutOfRangeException("key");
            }
        }

        /// <summary>
        /// Checks if login dialog is open already, if so login dialog is brought to front and further operations are disabled.
        /// If login dialog is not open further operations are enabled(only if menu is not null).
        /// </summary>
        /// <param name="menu">Used to disable or enable further operations of the tray icon app.</param>
        /// <returns>true if login dialog is open already, false if not.</returns>
        private bool IsLoginDialogAccessed(NotifyIconMenu menu)
        {
            if (menu == null)
            {
                logger.Error("FdmTrayIconController.IsLoginDialogAccessed menu == null");
                return false;
            }
            menu.IsPopupAllowed = loginDialog == null;
            return loginDialog != null;
        }

        /// <summary>
        /// Tries to create new LoginDialog and pass it to the shared component.
        /// </summary>
        /// <param name="menu">Used to disable or enable further operations of the tray icon app.</param>
        /// <returns>true if user has logged in, false if not</returns>
        private bool IsUserAllowed(NotifyIconMenu menu)
        {
            if (menu == null)
            {
                logger.Error("FdmTrayIconController.IsUserAllowed menu == null");
                return false;
            }
            try
            {
                if (dbAdapter.IsUserAdministrationEnabled && !isLoggedIn)
                {
                    menu.IsPopupAllowed = false;
                    var dialogVallidationLogic = new ApplicationLoginValidationLogic(accessControlService, auditTrailService, true);
                    using (loginDialog = new LoginDialog(dialogVallidationLogic, accessControlService) { TopMost = true })
                    {
                        isLoggedIn = DialogResult.OK == loginDialog.ShowDialog();
                    }
                  
                    menu.IsPopupAllowed = isLoggedIn;
                    menu.SetItemEnable(NotifyIconMenu.NotifyMenuItemKeys.LogOff, true);

                    return isLoggedIn;
                }
                menu.IsPopupAllowed = true;
                return true;
            }
            finally
            {
                loginDialog = null;
            }
        }
        #endregion

        /// <summary>
        /// Adds an file system watcher to the installl dir. Useful to stop the application
        /// when the installation was deleted.
        /// </summary>
        private void AddUninstallListener()
        {
            var dir = GetFdmApplicationPath();
            if (dir == null)
            {
                return;
            }
            const string filter = @"*.exe";

            unInstallWatcher = new FileSystemWatcher
            {
                Path = dir,
                Filter = filter,
                EnableRaisingEvents = true
            };
            unInstallWatcher.Deleted += OnUnInstall;
        }

        /// <summary>
        /// Starts the FDM application.
        /// </summary>
        private void StartFdmApplication()
        {
            try
            {
                var startInfo = new ProcessStartInfo
                {
                    ErrorDialog = true,
                    FileName = FdmLauncherPath
                };
                Process.Start(startInfo);
            }
            catch (Exception e)
            {
                logger.Error(e, "FdmTrayIconController.StartFdmApplication General Error.");
            }

        }

        /// <summary>
        /// Stops the FDM application.
        /// </summary>
        private void StopFdmApplication()
        {
            try
            {
                Process[] processByNames = Process.GetProcessesByName(FdmAppName);
                foreach (Process process in processByNames)
                {
                    var fileName = GetExecutablePath(process);
                    if (fileName.Equals(FdmPath, StringComparison.OrdinalIgnoreCase))
                    {
                        process.CloseMainWindow();
                        return; // There should only run one process.
                    }
                }
                logger.Info("FdmTrayIconController StopFdmApplication Error. Nothing to close.");
            }
            catch (Exception e)
            {
                logger.Error(e, "FdmTrayIconController.StopFdmApplication General Error.");
            }
        }

        /// <summary>
        /// Gets the full FDM path.
        /// </summary>
        private string FdmPath
        {
            get
            {
                string result = GetFdmApplicationPath();
                if (result == null)
                {
                    logger.Fatal("FdmTrayIconController.FdmPath Can't Find InstalltionPath!");
                    return null;
                }
                if (result.IndexOf(".exe") < 0)
                {
                    result = Path.Combine(result, "Fdm.exe");
                }
                if (!File.Exists(result))
                {
                    logger.Error("FdmTrayIconController.FdmPath File Does Not Exist!");
                    return null; // nonsense to look for process if we don't know who to look at
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the full FDMLauncher path.
        /// </summary>
        private string FdmLauncherPath
        {
            get
            {
                string result = GetFdmApplicationPath();
                if (result == null)
                {
                    logger.Fatal("FdmTrayIconController.FdmPath Can't Find InstalltionPath!");
                    return null;
                }
                if (result.IndexOf(".exe") < 0)
                {
                    result = Path.Combine(result, FdmLauncherName);
                }
                if (!File.Exists(result))
                {
                    logger.Error("FdmTrayIconController.FdmPath File Does Not Exist!");
                    return null; 
                }
                return result;
            }
        }

        /// <summary>
        /// Checks if an fdm instance is already running.
        /// </summary>
        /// <returns>true if should be an fdm is running.</returns>
        private bool IsFdmAlreadyRunning()
        {
            try
            {
                Process[] processByNames = Process.GetProcessesByName(FdmAppName);
                foreach (Process process in processByNames)
                {
                    var fileName = GetExecutablePath(process);
                    if (fileName.Equals(FdmPath, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error("FdmTrayIconController.IsFdmAlreadyRunning Exception: " + e);
            }
            return false;
        }
 
        private string GetExecutablePath(Process process)
        {
            if (Environment.OSVersion.Version.Major >= 6)
            {
                return GetExecutablePathAboveVista(process.Id);
            }
            return process.MainModule.FileName;
        }

        private string GetExecutablePathAboveVista(int processId)
        {
            var buffer = new StringBuilder(1024);
            IntPtr hprocess = OpenProcess(ProcessAccessFlags.QueryInformation,
                false, processId);
            if (hprocess != IntPtr.Zero)
            {
                try
                {
                    int size = buffer.Capacity;
                    if (QueryFullProcessImageName(hprocess, 0, buffer, out size))
                    {
                        return buffer.ToString();
                    }
                }
                finally
                {
                    CloseHandle(hprocess);
                }
            }
            return string.Empty;
        }

        #region IDisposable Members

        /// <summary>
        /// Releases the tray icon controller.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Dispose()
        {
            try
            {
                if (isDisposed)
                {
                    return;
                }
                isDisposed = true;
                if (dbAdapter != null)
                {
                    dbAdapter.OnConnectionChanged -= OnConnectionChanged;
                }
                if (accessControlService != null)
                {
                    accessControlService.Dispose();
                }
                Release();
                
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
