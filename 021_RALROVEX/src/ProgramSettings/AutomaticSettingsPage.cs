/*
 * Reads and edits the settings of a background automatic service and of a tray-icon process:
 * start/stop buttons and a startup-type checkbox for each, network login credentials stored
 * encrypted, data server host and port, a batch readout port, email options and the template
 * update behavior. Initialize must run first. It caches the database layer, starts a service state
 * controller whose OnStateChanged callback re-enables the service buttons, and fills each group
 * through Enable* wrappers that hop onto the UI thread with BeginInvoke when needed. The enabled
 * state of each Start/Stop button pair doubles as the running state: the Initialize*UI methods
 * derive label text from it. OnOK writes everything back, and OnDialogClosed releases the
 * controller.
 */
namespace Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security.AccessControl;
    using System.Security.Cryptography;
    using System.Security.Principal;
    using System.Text;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using Jalvirio.Fdm.Common.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces;
    using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Interfaces.OptionService;
    using Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic;
    using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
    using Infragistics.Win;
    using Jalvirio.Shared.Logging;
    using Jalvirio.Shared.Service;
    using Jalvirio.Shared.User;
    using Jalvirio.Shared.Wow;
    using Jalvirio.Fdm.Automatic.WindowsService.Email;
    using Resources = Jalvirio.Fdm.Common.Resources.Automatic.Resources;
    using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;
    using PropertiesResources = Jalvirio.Fdm.Common.Resources.Properties.Resources;

    public partial class AutomaticSettingsPage : UserControl, ISettingsPageInfo
    {
        /// <summary>
        /// Win32 process access-right flags for OpenProcess. Only QueryInformation is used here,
        /// which is the right QueryFullProcessImageName needs on the opened handle.
        /// </summary>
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

        /// <summary>
        /// HKLM Run key that holds the tray icon's autostart value. AutoRunDir chooses between this
        /// path and the Wow6432Node path below.
        /// </summary>
        private const string StrAutoRunDir = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private const string StrAutoRunWow6432Dir = @"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\Run";
        /// <summary>
        /// Used both as the process name passed to GetProcessesByName and as the value name inside
        /// the Run key.
        /// </summary>
        private const string TrayIconAppName = "FDMTrayIcon";
        /// <summary>
        /// Value name read from the application path key in GetFdmApplicationPath.
        /// </summary>
        private const string FdmAppPathRegKey = "Path";
        private readonly EventLogger logger = EventLogger.Instance;
        /// <summary>
        /// Created in Initialize and cleared in FreeServiceController. It is null before Initialize
        /// and after OnDialogClosed.
        /// </summary>
        private AutomaticServiceStateController serviceController;
        /// <summary>
        /// Written by ValidateEmailSettings and read by UpdateEmailSettings. It starts false, so if
        /// validation never ran, OnOK saves email sending as disabled.
        /// </summary>
        private bool _emailSettingsAreValid;

        /// <summary>
        /// Only stores the manager and builds the controls. No settings are loaded until Initialize
        /// is called.
        /// </summary>
        public AutomaticSettingsPage(IServiceManager serviceManager)
        {
            ServiceManager = serviceManager;
            InitializeComponent();
        }

        /// <summary>
        /// On OS major version 6 and later it asks the native API by process id. Older systems read
        /// the path from the main module instead.
        /// </summary>
        private string GetExecutablePath(Process Process)
        {
            if (Environment.OSVersion.Version.Major >= 6)
            {
                return GetExecutablePathAboveVista(Process.Id);
            }

            return Process.MainModule.FileName;
        }

        /// <summary>
        /// Opens the process with query rights only and asks for its full image path in a
        /// 1024-character buffer. If either the open or the query fails, it returns an empty string
        /// rather than null. That lets callers compare the result with Equals without a null check.
        /// </summary>
        private static string GetExecutablePathAboveVista(int ProcessId)
        {
            var buffer = new StringBuilder(1024);
            IntPtr hprocess = OpenProcess(ProcessAccessFlags.QueryInformation, false, ProcessId);
            if (hprocess != IntPtr.Zero)
            {
                try
                {
                    // size is in/out. On the way in it holds the buffer capacity in characters; on
                    // return it holds the number of characters written.
                    int size = buffer.Capacity;
                    if (QueryFullProcessImageName(hprocess, 0, buffer, out size))
                    {
                        return buffer.ToString();
                    }
                }
                finally
                {
                    // Runs on success and on failure of the query, so every handle that was opened
                    // is closed.
                    CloseHandle(hprocess);
                }
            }

            return string.Empty;
        }

        [DllImport("kernel32.dll")]
        private static extern bool QueryFullProcessImageName([In] IntPtr hprocess, [In] int dwFlags, [Out] StringBuilder lpExeName, out int size);

        [DllImport("kernel32.dll")]
        private static extern IntPtr OpenProcess(
            ProcessAccessFlags dwDesiredAccess,
            [MarshalAs(UnmanagedType.Bool)] bool bInheritHandle,
            int dwProcessId);

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool CloseHandle(IntPtr hHandle);

        #region Net login identity

        /// <summary>
        /// Sets the labels and clears both editors first. If GetAutomaticSettings returns null, the
        /// editors stay empty and IsInitialized stays false, so OnOK skips saving entirely.
        /// </summary>
        private void InitializeNetLoginIdentity()
        {
            netIdentGroupBox.Text = Resources.StrNetIdentity;
            userLabel.Text = Resources.StrUser + ":";
            passwordLabel.Text = Resources.StrPassword + ":";
            m_loginName.Text = string.Empty;
            m_password.Text = string.Empty;
            IAutomaticDatabaseLayer database = ServiceManager.DatabaseService.AutomaticDatabaseLayer;
            IAutomaticServiceSettings settings = database.GetAutomaticSettings();
            if (settings == null)
            {
                return;
            }

            m_loginName.Text = settings.UserName;
            // A null or empty stored password is shown as it is. Otherwise it is decrypted with
            // the hashed key, and any decrypt failure shows an empty field.
            m_password.Text = string.IsNullOrEmpty(settings.Password) ? settings.Password : Decrypt(settings.Password, true);
            // Set only on this path, once stored settings were found. It gates every write in
            // OnOK.
            IsInitialized = true;
        }

        #endregion

       #region DataServer

        /// <summary>
        /// Rebuilds the host list from the database. Each item carries its settings object as
        /// DataValue and the host name as display text. Selecting an item fires
        /// DataServerHostNameComboBoxOnSelectionChanged, which copies that item's stored port into
        /// the port editor.
        /// </summary>
        private void InitializeDataServerControls()
        {
            dataServerGroupBox.Text = Resources.StrDataServerSettings;
            dataServerHostNameLabel.Text = Resources.StrDataServerHostName;
            dataServerPortLabel.Text = Resources.StrDataServerPort;
            dataServerHostNameComboBox.Items.Clear();
            IAutomaticDatabaseLayer database = ServiceManager.DatabaseService.AutomaticDatabaseLayer;

            foreach (IAutomaticDataServerSettings settings in database.GetDataServerSettings())
            {
                var item = new ValueListItem(settings, settings.HostName);
                dataServerHostNameComboBox.Items.Add(item);
            }

            IOptionService options = ServiceManager.OptionService;
            
            // Selects the item whose host matches the option service's host, ignoring case;
            // "Server1" matches "SERVER1". Only the first match is taken.
            foreach (ValueListItem item in dataServerHostNameComboBox.Items)
            {
                if (string.Equals(((IAutomaticDataServerSettings)item.DataValue).HostName, options.DataServerHostName, StringComparison.OrdinalIgnoreCase))
                {
                    dataServerHostNameComboBox.SelectedItem = item;
                    break;
                }
            }

            // Falls back to the first entry. Example: the option host is "x" and the list holds
            // "a" and "b", so "a" is selected. An empty list leaves nothing selected, and
            // UpdateDataServerSettings then saves nothing.
            if (dataServerHostNameComboBox.SelectedItem == null && dataServerHostNameComboBox.Items.Count > 0)
            {
                dataServerHostNameComboBox.SelectedIndex = 0;
            }
        }

        #endregion

        #region AutomaticServiceUI

        /// <summary>
        /// Reads the state from the buttons EnableServiceControl set. Both disabled means not
        /// installed, only Start enabled means stopped, and only Stop enabled means running. With
        /// both enabled no branch matches and the label keeps its previous text.
        /// </summary>
        private void InitializeServiceUI()
        {
            if (!(serviceStartButton.Enabled) && !(serviceStopButton.Enabled))
            {
                serviceStateLabel.Text = Resources.StrAutomaticServiceNotInstalled;
            }
            else if (serviceStartButton.Enabled && !(serviceStopButton.Enabled))
            {
                serviceStateLabel.Text = Resources.StrAutomaticServiceIsStopped;
            }
            else if (!(serviceStartButton.Enabled) && serviceStopButton.Enabled)
            {
                serviceStateLabel.Text = Resources.StrAutomaticServiceIsRunning;
            }

            serviceStartButton.Text = Resources.StrStart;
            serviceStopButton.Text = Resources.StrStop;
            serviceGroupBox.Text = Resources.StrAutomaticService;
            // The caption depends on the current check state. That is why it is rebuilt after
            // every startup-type change.
            serviceStartupEditor.Text = (serviceStartupEditor.Checked) ? Resources.StrAutomaticServiceAutoStartupType : Resources.StrAutomaticServiceManualStartupType;
        }

        #endregion

        #region TrayIconUI

        /// <summary>
        /// Same mapping as InitializeServiceUI, applied to the tray buttons. Every text is
        /// formatted with the tray short name from the branding resources.
        /// </summary>
        private void InitializeTrayUI()
        {
            if (!(trayStartButton.Enabled) && !(trayStopButton.Enabled))
            {
                trayStateLabel.Text = string.Format(Resources.StrAutomaticTrayNotInstalled, EH.Fdm.Common.Branding.Properties.Resources.TrayIconShortName);
            }
            else if (trayStartButton.Enabled && !(trayStopButton.Enabled))
            {
                trayStateLabel.Text = string.Format(Resources.StrAutomaticTrayIsStopped, EH.Fdm.Common.Branding.Properties.Resources.TrayIconShortName);
            }
            else if (!(trayStartButton.Enabled) && trayStopButton.Enabled)
            {
                trayStateLabel.Text = string.Format(Resources.StrAutomaticTrayIsRunning, EH.Fdm.Common.Branding.Properties.Resources.TrayIconShortName);
            }

            trayStartButton.Text = Resources.StrStart;
            trayStopButton.Text = Resources.StrStop;
            trayGroupBox.Text = string.Format(Resources.StrAutomaticTrayIcon,  EH.Fdm.Common.Branding.Properties.Resources.TrayIconShortName);
            trayStartupEditor.Text = (trayStartupEditor.Checked) ? string.Format(Resources.StrAutomaticTrayAutoStartupType, EH.Fdm.Common.Branding.Properties.Resources.TrayIconShortName) : string.Format(Resources.StrAutomaticTrayManualStartupType, EH.Fdm.Common.Branding.Properties.Resources.TrayIconShortName);
        }

        #endregion

        private IServiceManager ServiceManager { get; set; }

        /// <summary>
        /// Chooses the Run key path from WowHelper's bitness result. X86 and X64 use the plain
        /// path, and X64_OF_X86 uses the Wow6432Node path. None is logged and yields an empty path.
        /// Any other value throws.
        /// </summary>
        private string AutoRunDir
        {
            get
            {
                var wow = WowHelper.GetWoW();
                switch (wow)
                {
                    case Wow.None:
                        logger.Error("AutomaticSettingsPage AutoRunDir not known: None.");
                        return string.Empty;
                    case Wow.X86:
                    case Wow.X64:
                        return StrAutoRunDir;
                    case Wow.X64_OF_X86:
                        return StrAutoRunWow6432Dir;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// True only when the key exists and its EnableLUA value is non-zero. The key path comes
        /// from resources.
        /// </summary>
        private bool IsUACEnabled
        {
            get
            {
                RegistryKey value = Registry.LocalMachine.OpenSubKey(PropertiesResources.UACRegPath, RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.QueryValues);
                return value != null && (int)value.GetValue("EnableLUA") != 0;
            }
        }

        /// <summary>
        /// Set only by InitializeNetLoginIdentity, after stored settings were loaded.
        /// </summary>
        private bool IsInitialized { get; set; }

        /// <summary>
        /// The database layer captured in Initialize. OnOK compares it with the current layer and
        /// skips saving if they differ. This keeps values loaded from one database from being
        /// written into another.
        /// </summary>
        private IAutomaticDatabaseLayer DatabaseLayer { get; set; }

        #region ISettingsPageInfo Members

        /// <summary>
        /// The order matters. The state controller is subscribed before Start so that no state
        /// change is missed. Initial button states then come from live checks of the tray process
        /// and the service. After that, every settings group is filled. The page returns itself as
        /// the control to host.
        /// </summary>
        public Control Initialize()
        {
            DatabaseLayer = ServiceManager.DatabaseService.AutomaticDatabaseLayer;
            serviceController = new AutomaticServiceStateController(ServiceManager.DatabaseService);
            serviceController.OnStateChanged += OnStateChanged;
            serviceController.Start();
            HelpRequested += OnHelpRequested;
            // A running tray disables Start and enables Stop; a stopped tray does the reverse. The
            // service buttons below follow the same rule.
            bool trayRunning = IsTrayIconRunning;
            EnableTrayControls(!trayRunning, trayRunning);
            bool serviceRunning = this.IsServiceRunning;
            EnableServiceControls(!serviceRunning, serviceRunning);
            EnableNetLoginIdentityControls();
            EnableDataServerControls();
            EnableBatchTriggeredReadoutControls();
            EnableEmailSettingsControls();
            InitializeTemplateUpdateBehavior();
            return this;
        }
        /// <summary>
        /// Returns without writing when no automatic settings were loaded, or when the database
        /// layer changed since Initialize. Otherwise it saves credentials first, then the data
        /// server, batch port, email and template settings. Only the data server and batch steps
        /// catch and log their own exceptions.
        /// </summary>
        public void OnOK()
        {
            if (!IsInitialized || ServiceManager.DatabaseService.AutomaticDatabaseLayer != DatabaseLayer)
            {
                return;
            }

            IAutomaticDatabaseLayer database = ServiceManager.DatabaseService.AutomaticDatabaseLayer;
            IAutomaticServiceSettings settings = database.GetAutomaticSettings();
            settings.UserName = m_loginName.Text ?? string.Empty;
            // A null text becomes empty. Empty text also stays empty, because Encrypt returns
            // empty for it.
            settings.Password = (m_password.Text == null) ? string.Empty : Encrypt(m_password.Text, true);
            database.UpdateAutomaticSettings(settings);
            UpdateDataServerSettings();
            UpdateBatchTriggeredReadoutSettings();
            UpdateEmailSettings();
            UpdateTemplateUpdateSettings();
        }

        /// <summary>
        /// Detaches and stops the state controller, so no further state callbacks reach this page.
        /// </summary>
        public void OnDialogClosed()
        {
            FreeServiceController();
        }

        public void OnHelp()
        {
            OnlineHelp.OpenHelp(this, OnlineHelpKey.SettingsAutomatic);
        }

        /// <summary>
        /// Fails only when the email settings were changed and enabled, do not pass their own
        /// check, and the user answers No.
        /// </summary>
        bool ISettingsPageInfo.ValidateSettings()
        {
            return ValidateEmailSettings();
        }

        string ISettingsPageInfo.PageName
        {
            get { return Resources.StrGlobalAutomaticSettingsTitle; }
        }
        
        #endregion
        
        /// <summary>
        /// Permission checked before either startup-type checkbox may change.
        /// </summary>
        private bool IsModifyAccessAllowed
        {
            get
            {
                return ServiceManager.AccessControlService.IsAllowed(PermissionType.AutomaticSettings);
            }
        }

        /// <summary>
        /// Permission checked by all four start/stop button handlers.
        /// </summary>
        private bool IsStartStopAccessAllowed
        {
            get
            {
                return ServiceManager.AccessControlService.IsAllowed(PermissionType.AutomaticStartStopActions);
            }
        }

        /// <summary>
        /// Synchronized locks on this instance, so two concurrent calls cannot both stop the same
        /// controller. The null check makes repeat calls do nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void FreeServiceController()
        {
            if (serviceController != null)
            {
                serviceController.OnStateChanged -= OnStateChanged;
                serviceController.Stop();
                serviceController = null;
            }
        }

        /// <summary>
        /// Setting Handled stops the help request from also being passed on to parent controls.
        /// </summary>
        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            OnlineHelp.OpenHelp(this, OnlineHelpKey.SettingsAutomatic);
            hlpevent.Handled = true;
        }

        #region Tray icon

        /// <summary>
        /// Matches by process name first, then by full executable path against TrayIconPath. A
        /// same-named program from another folder does not count. An empty path from a failed query
        /// never matches.
        /// </summary>
        private bool IsTrayIconRunning
        {
            get
            {
                Process[] processes = Process.GetProcessesByName(TrayIconAppName);
                foreach (Process process in processes)
                {
                    string path = GetExecutablePath(process);
                    if (path.Equals(TrayIconPath, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Combines the directory part of the registered application path with the tray executable
        /// name.
        /// </summary>
        private string TrayIconPath { get { return Path.Combine(Path.GetDirectoryName(GetFdmApplicationPath()), "FDMTrayIcon.exe"); } }

        /// <summary>
        /// Tries the native application-path key first and then its Wow6432Node counterpart.
        /// Returns null when neither key has the value. A non-string value also becomes null
        /// through the as cast.
        /// </summary>
        private string GetFdmApplicationPath()
        {
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(EH.Fdm.Common.Branding.Properties.Resources.FdmAppPathRegDir, RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.QueryValues) 
                ?? Registry.LocalMachine.OpenSubKey(EH.Fdm.Common.Branding.Properties.Resources.FdmWow6432AppPathRegDir, RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.QueryValues);

            if (rk != null && rk.GetValue(FdmAppPathRegKey) != null)
            {
                return rk.GetValue(FdmAppPathRegKey) as string;
            }

            return null;
        }

        #endregion

        #region WindowsService

        /// <summary>
        /// Only Running counts as running. Pending or stopped states report false.
        /// </summary>
        private bool IsServiceRunning
        {
            get { return WindowsServiceController.Instance.GetStatus(EH.Fdm.Common.Branding.Properties.Resources.AutomaticServiceName) == ServiceStatus.Running; }
        }

        #endregion

        /// <summary>
        /// OnStateChanged can arrive off the UI thread. BeginInvoke queues the update for the UI
        /// thread and returns at once, so the caller is not blocked.
        /// </summary>
        private void EnableTrayControls(bool canStart, bool canStop)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() =>
                {
                    EnableTrayControl(canStart, canStop);
                }));
                return;
            }
            EnableTrayControl(canStart, canStop);
        }
        /// <summary>
        /// Both handlers are detached while Checked is synced from the registry. Otherwise the sync
        /// would run the permission check, show its prompt, and rewrite the Run key. They are
        /// reattached afterwards.
        /// </summary>
        private void EnableTrayControl(bool canStart, bool canStop)
        {
            trayStartButton.Enabled = canStart; trayStopButton.Enabled = canStop;
            trayStartupEditor.CheckedChanged -= trayStartupEditor_CheckedChanged;
            trayStartupEditor.BeforeCheckStateChanged -= trayStartupEditor_BeforeCheckStateChanged;
            trayStartupEditor.Checked = AutoStartRegEntryExists();
            trayStartupEditor.CheckedChanged += trayStartupEditor_CheckedChanged;
            trayStartupEditor.BeforeCheckStateChanged += trayStartupEditor_BeforeCheckStateChanged;
            InitializeTrayUI();
        }

        private void EnableServiceControls(bool canStart, bool canStop)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() =>
                {
                    EnableServiceControl(canStart, canStop);
                }));
                return;
            }
            EnableServiceControl(canStart, canStop);
        }

        /// <summary>
        /// Same detach-sync-reattach pattern as the tray version. The box is checked only when the
        /// service start mode is Auto_Start.
        /// </summary>
        private void EnableServiceControl(bool canStart, bool canStop)
        {
            serviceStartButton.Enabled = canStart;
            serviceStopButton.Enabled = canStop;
            serviceStartupEditor.CheckedChanged -= serviceStartupEditor_CheckedChanged;
            serviceStartupEditor.BeforeCheckStateChanged -= serviceStartupEditor_BeforeCheckStateChanged;
            serviceStartupEditor.Checked = WindowsServiceController.Instance.GetStartModeUpdate(EH.Fdm.Common.Branding.Properties.Resources.AutomaticServiceName) == ServiceStarTypes.Auto_Start;
            serviceStartupEditor.CheckedChanged += serviceStartupEditor_CheckedChanged;
            serviceStartupEditor.BeforeCheckStateChanged += serviceStartupEditor_BeforeCheckStateChanged;
            InitializeServiceUI();
        }

        private void EnableNetLoginIdentityControls()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(InitializeNetLoginIdentity));
                return;
            }
            InitializeNetLoginIdentity();
        }

         private void EnableDataServerControls()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(InitializeDataServerControls));
                return;
            }
            InitializeDataServerControls();
        }

        /// <summary>
        /// Re-invokes itself on the UI thread. The port starts at 8001 and is replaced by the
        /// stored setting only if it parses as a ushort. For example, "8010" gives 8010, while
        /// "abc" or "70000" keep 8001. Any exception is logged and the default stays.
        /// </summary>
        private void EnableBatchTriggeredReadoutControls()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(EnableBatchTriggeredReadoutControls));
                return;
            }

            _batchTriggeredReadingGroupBox.Text = SharedUserInterface.AutomaticSettingsPage_BatchTriggeredReadoutGroupBox;
            _batchReadoutPortLabel.Text = SharedUserInterface.AutomaticSettingsPage_BatchPort;

            try
            {
                _batchPort.Value = 8001;

                IStructuralDatabaseLayer dbLayer = this.ServiceManager.DatabaseService.StructuralDatabaseLayer;
                string valueString;
                ushort value;

                if (dbLayer != null && dbLayer.TryGetSetting("SETTING_KEY_AUTOMATIC_BATCH_READOUT_PORT", out valueString) && ushort.TryParse(valueString, out value))
                {
                    _batchPort.Value = value;
                }
            }
            catch (Exception e)
            {
                logger.Error(e, "Cannot determine batch port.");
            }
        }

        /// <summary>
        /// Checked only when the stored behavior is CreateNewTemplate. Any other value leaves it
        /// unchecked.
        /// </summary>
        private void InitializeTemplateUpdateBehavior()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(InitializeTemplateUpdateBehavior));
                return;
            }

            _templateUpdateBehaviorGroupBox.Text = SharedUserInterface.AutomaticSettingsPage_TemplateUpdateBehaviorGroupBox;
            _createNewTemplateCheckEditor.Text = SharedUserInterface.AutomaticSettingsPage_CreateNewTemplate;
            _createNewTemplateCheckEditor.Checked = ServiceManager.OptionService.AutomaticJobTemplateUpdate == TemplateUpdateBehavior.CreateNewTemplate;
        }

        /// <summary>
        /// Without an email licence, the email control is hidden. The page height and the scroll
        /// minimum shrink by its height so no gap is left. Email options are still loaded into the
        /// control in both cases.
        /// </summary>
        private void EnableEmailSettingsControls()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(EnableEmailSettingsControls));
                return;
            }

            if (!IsSendEmailAllowed)
            {
                _emailSettings.Visible = false;
                Height -= _emailSettings.Height;
                AutoScrollMinSize = new Size(AutoScrollMinSize.Width, AutoScrollMinSize.Height - _emailSettings.Height);
            }

            _emailSettings.EmailOptions = EmailOptions.ReadFromDatabase(ServiceManager.DatabaseService.StructuralDatabaseLayer);
        }

        /// <summary>
        /// Opens the Run key for writing and does nothing if it is missing. DeleteValue with false
        /// does not throw when the value is absent.
        /// </summary>
        private void UnRegisterTrayIcon()
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(AutoRunDir, true);
            if (key == null)
            {
                return;
            }
            key.DeleteValue(TrayIconAppName, false);
            key.Close();
        }

        /// <summary>
        /// Creates the Run key if it is missing, reopens it writable, and stores the tray
        /// executable path under TrayIconAppName. That entry is what AutoStartRegEntryExists looks
        /// for.
        /// </summary>
        private void RegisterTrayIcon()
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(AutoRunDir, true);
            key = key ?? Registry.LocalMachine.CreateSubKey(AutoRunDir);
            key = Registry.LocalMachine.OpenSubKey(AutoRunDir, true);
            if (key == null)
            {
                return;
            }
            key.SetValue(TrayIconAppName, GetFdmApplicationPath() + @"\FDMTrayIcon.exe");
            key.Close();
        }

        /// <summary>
        /// True only when the Run key holds a value named TrayIconAppName, whatever that value
        /// contains.
        /// </summary>
        private bool AutoStartRegEntryExists()
        {
            bool res = false;
            RegistryKey key = Registry.LocalMachine.OpenSubKey(AutoRunDir, RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.QueryValues);
            if (key != null && key.GetValue(TrayIconAppName) != null)
            {
                res = true;
            }
            return res;
        }

        /// <summary>
        /// Reading this property can show a message box, because every denial shows the same info
        /// message before returning false. With UAC on Vista or later, the current token must be in
        /// the Administrator role. Otherwise UserSecurityHelper decides from the machine and user
        /// names.
        /// </summary>
        private bool IsUserRoleAllowed
        {
            get
            {
                if (WowHelper.IsVistaOrHigher && IsUACEnabled)
                {
                    WindowsIdentity wi = WindowsIdentity.GetCurrent();
                    if (wi == null)
                    {
                        MessageBox.Show(this, string.Format(Resources.StrUACIsEnabled, EH.Fdm.Common.Branding.Properties.Resources.ApplicationName), Resources.StrInfo,
                                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1,
                                        (MessageBoxOptions)0);
                        return false;
                    }
                    WindowsPrincipal wp = new WindowsPrincipal(wi);
                    if (!wp.IsInRole(WindowsBuiltInRole.Administrator))
                    {
                        MessageBox.Show(this, string.Format(Resources.StrUACIsEnabled, EH.Fdm.Common.Branding.Properties.Resources.ApplicationName), Resources.StrInfo,
                                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1,
                                        (MessageBoxOptions)0);
                        return false;
                    }
                    return true;
                }
                if (!UserSecurityHelper.HasAdminRights(Environment.MachineName, Environment.UserName))
                {
                    MessageBox.Show(this, string.Format(Resources.StrUACIsEnabled, EH.Fdm.Common.Branding.Properties.Resources.ApplicationName), Resources.StrInfo,
                                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Returns empty for null or empty input and for any failure, which is logged. With
        /// useHasing, the key is the MD5 hash of a fixed passphrase; otherwise it is the
        /// passphrase's raw UTF-8 bytes. The text is encrypted with TripleDES in ECB mode with
        /// PKCS7 padding to 8-byte blocks and returned as Base64. Example: 5 bytes pad to 8, giving
        /// 12 Base64 characters; 8 bytes pad to 16, giving 24. Decrypt must derive the key the same
        /// way, or stored passwords can no longer be read.
        /// </summary>
        private string Encrypt(string toEncrypt, bool useHasing)
        {
            try
            {
                if (string.IsNullOrEmpty(toEncrypt))
                {
                    return string.Empty;
                }
                byte[] keyArray;
                byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);
            
                if (useHasing)
                {
                    var value = new MD5CryptoServiceProvider();
                    keyArray = value.ComputeHash(Encoding.UTF8.GetBytes("ENCRYPTION_KEY_PLACEHOLDER"));
                    value.Clear();
                }
                else
                {
                    keyArray = Encoding.UTF8.GetBytes("ENCRYPTION_KEY_PLACEHOLDER");
                }
                var tdes = new TripleDESCryptoServiceProvider { Key = keyArray, Mode = CipherMode.ECB, Padding = PaddingMode.PKCS7 };
                ICryptoTransform cTransform = tdes.CreateEncryptor();
                byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
                tdes.Clear();
                return Convert.ToBase64String(resultArray, 0, resultArray.Length);
            }
            catch (Exception e)
            {
                logger.Error("AutomaticSettingsPage encrypt network password did not succeed. Message: " + e.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// Reverses Encrypt: Base64 decode, the same key derivation, TripleDES decrypt, then UTF-8
        /// decode. Input that is not valid Base64 throws and reaches the outer catch, which logs
        /// it. A wrong key or bad padding fails in the inner transform and returns empty without
        /// logging.
        /// </summary>
        private string Decrypt(string cypherString, bool useHasing)
        {

            try
            {
                byte[] keyArray;
                byte[] toDecryptArray = Convert.FromBase64String(cypherString);

                if (useHasing)
                {
                    var value = new MD5CryptoServiceProvider();
                    keyArray = value.ComputeHash(Encoding.UTF8.GetBytes("ENCRYPTION_KEY_PLACEHOLDER"));
                    value.Clear();
                }
                else
                {
                    keyArray = Encoding.UTF8.GetBytes("ENCRYPTION_KEY_PLACEHOLDER");
                }

                var tdes = new TripleDESCryptoServiceProvider { Key = keyArray, Mode = CipherMode.ECB, Padding = PaddingMode.PKCS7 };
                ICryptoTransform cTransform = tdes.CreateDecryptor();

                byte[] resultArray;
                try
                {
                    resultArray = cTransform.TransformFinalBlock(
                    toDecryptArray, 0, toDecryptArray.Length);
                    tdes.Clear();
                    return Encoding.UTF8.GetString(resultArray, 0, resultArray.Length);
                }
                catch (Exception ex)
                {
                    return string.Empty;
                }
            }
            catch (Exception e)
            {
                logger.Error("AutomaticSettingsPage decrypt network password did not succeed. Message: " + e.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// Does nothing without a selected host. The stored port of the selected item is compared
        /// with the editor value. A change needs confirmation, and No is the default button.
        /// Declining returns before the option service is touched, so a changed host selection is
        /// not saved either. Any exception is logged and skips the remaining steps.
        /// </summary>
        private void UpdateDataServerSettings()
        {
            try
            {
                ValueListItem selectedItem = dataServerHostNameComboBox.SelectedItem;
                if (selectedItem == null)
                {
                    return;
                }
                var automaticSettings = (IAutomaticDataServerSettings)selectedItem.DataValue;
                ushort portValue = Convert.ToUInt16(dataServerPort.Value);
                // Example: the item stored 8005 and the editor shows 8006, so the port has changed
                // and a confirmation is asked.
                bool settingsHaveChanged = automaticSettings.Port != portValue;
                
                if (settingsHaveChanged)
                {
                    DialogResult dr = MessageBox.Show(this, Resources.StrDataServerPortNumberChangedMboxText, Resources.StrDataServerPortNumberChangedMboxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                    if (dr != DialogResult.Yes)
                    {
                        return;
                    }
                }

                if (settingsHaveChanged)
                {
                    IAutomaticDatabaseLayer database = ServiceManager.DatabaseService.AutomaticDatabaseLayer;
                    // Updates the settings object held by the combo item as well as the database
                    // row. Reselecting the host afterwards therefore shows the new port.
                    automaticSettings.Port = portValue;
                    database.InsertOrUpdateDataServerSettings(automaticSettings);
                }
             
                IOptionService options = ServiceManager.OptionService;
                // The options are saved only when the port or the host, compared ignoring case,
                // actually differ.
                if (options.DataServerPort != portValue || !string.Equals(options.DataServerHostName, automaticSettings.HostName, StringComparison.OrdinalIgnoreCase))
                {
                    options.DataServerPort = portValue;
                    options.DataServerHostName = automaticSettings.HostName;
                    options.Save();
                }
            }
            catch (Exception e)
            {
                logger.Exception("Cannot save data server settings.", e);
            }
        }

        /// <summary>
        /// Always valid without an email licence. With one, it checks only enabled settings that
        /// differ from the database, so unchanged settings are not revalidated. Invalid settings
        /// set the flag false and ask the user. Yes lets the dialog continue, and
        /// UpdateEmailSettings then stores email as disabled; No blocks the dialog.
        /// </summary>
        private bool ValidateEmailSettings()
        {
            if (!IsSendEmailAllowed)
            {
                _emailSettingsAreValid = true;
                return true;
            }

            EmailOptions databaseOptions = EmailOptions.ReadFromDatabase(ServiceManager.DatabaseService.StructuralDatabaseLayer);
            EmailOptions uiOptions = _emailSettings.EmailOptions;
            _emailSettingsAreValid = true;
            if (uiOptions.IsEnabled && !databaseOptions.Equals(uiOptions))
            {
                bool uiSettingsAreValid = _emailSettings.CheckIsValid();
                if (!uiSettingsAreValid)
                {
                    _emailSettingsAreValid = false;
                    DialogResult result = MessageBox.Show(this, SharedUserInterface.AutomaticSettingsPage_InvalidEmailSettings_Msg, SharedUserInterface.AutomaticSettingsPage_InvalidEmailSettings_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return (result == DialogResult.Yes);
                }
            }

            return true;
        }

        /// <summary>
        /// Saves the trimmed text only if it parses as a ushort, and stores the text rather than
        /// the parsed number. Example: " 8002 " is saved as "8002" and "08002" as "08002". Empty or
        /// non-numeric text leaves the stored value unchanged.
        /// </summary>
        private void UpdateBatchTriggeredReadoutSettings()
        {
            try
            {
                IStructuralDatabaseLayer dbLayer = this.ServiceManager.DatabaseService.StructuralDatabaseLayer;
                if (dbLayer != null)
                {
                    string strValue = _batchPort.Text.Trim();
                    ushort value;
                    if (!string.IsNullOrEmpty(strValue) && ushort.TryParse(strValue, out value))
                    {
                        dbLayer.SetSetting("SETTING_KEY_AUTOMATIC_BATCH_READOUT_PORT", strValue);
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error(e, "Error during saving of batch triggered readout port.");
            }
        }

        /// <summary>
        /// Forces email sending off when it is not licensed or when validation flagged the settings
        /// invalid. It then writes only if the result differs from the database.
        /// </summary>
        private void UpdateEmailSettings()
        {
            EmailOptions databaseOptions = EmailOptions.ReadFromDatabase(ServiceManager.DatabaseService.StructuralDatabaseLayer);
            EmailOptions uiOptions = _emailSettings.EmailOptions;

            if (!IsSendEmailAllowed)
            {
                uiOptions.IsEnabled = false;
            }

            if (!_emailSettingsAreValid)
            {
                uiOptions.IsEnabled = false;
            }

            if (!databaseOptions.Equals(uiOptions))
            {
                uiOptions.WriteToDatabase(ServiceManager.DatabaseService.StructuralDatabaseLayer);
            }
        }

        /// <summary>
        /// Writes and saves the option service on every OK, even when the behavior is unchanged.
        /// </summary>
        private void UpdateTemplateUpdateSettings()
        {
            TemplateUpdateBehavior templateUpdateBehavior = _createNewTemplateCheckEditor.Checked ? TemplateUpdateBehavior.CreateNewTemplate : TemplateUpdateBehavior.UpdateTemplate;
            ServiceManager.OptionService.AutomaticJobTemplateUpdate = templateUpdateBehavior;
            ServiceManager.OptionService.Save();
        }

        /// <summary>
        /// Email sending is allowed only for Full and Simple licences. Every other licence type
        /// hides and disables it.
        /// </summary>
        private bool IsSendEmailAllowed
        {
            get
            {
                ILicensing licensInfo = ServiceManager.AccessControlService.Licensing;
                return licensInfo.CurrentLicense == LicenseType.Full || licensInfo.CurrentLicense == LicenseType.Simple;
            }
        }

        /// <summary>
        /// Maps the controller state onto the service button pair and resets the wait cursor that
        /// the start/stop clicks set. Unknown and Uninstalled disable both buttons. Pending,
        /// Paused, Running and Inactiv enable only Stop. Any other state throws.
        /// </summary>
        private void OnStateChanged(StateChangeArgs args)
        {
            Cursor.Current = Cursors.Default;
            switch (args.State)
            {
                case StateChangeArgs.ServiceStates.Unknown:
                case StateChangeArgs.ServiceStates.Uninstalled:
                    EnableServiceControls(false, false);
                    return;
                case StateChangeArgs.ServiceStates.Stopped:
                    EnableServiceControls(true, false);
                    return;
                case StateChangeArgs.ServiceStates.Pending:
                case StateChangeArgs.ServiceStates.Paused:
                case StateChangeArgs.ServiceStates.Running:
                case StateChangeArgs.ServiceStates.Inactiv:
                    EnableServiceControls(false, true);
                    return;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// The permission check runs before the admin check, so users without permission get no
        /// prompt. Start only issues the request. The buttons change later, when the controller
        /// reports the new state through OnStateChanged. A Win32Exception is shown as the UAC info
        /// message.
        /// </summary>
        private void serviceStartButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (!IsStartStopAccessAllowed)
                {
                    logger.Info("AutomaticSettingsPage.ServiceStartButton_Click Not Rights To Do That!");
                    return;
                }
                if (!IsUserRoleAllowed)
                {
                    logger.Info("AutomaticSettingsPage.ServiceStartButton_Click User role not allowed!");
                    return;
                }
                Cursor.Current = Cursors.WaitCursor;
                WindowsServiceController.Instance.Start(EH.Fdm.Common.Branding.Properties.Resources.AutomaticServiceName);
            }
            catch (Win32Exception)
            {
                MessageBox.Show(this, string.Format(Resources.StrUACIsEnabled, EH.Fdm.Common.Branding.Properties.Resources.ApplicationName), Resources.StrInfo,
                                     MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Same checks and error handling as the start handler. The button update likewise arrives
        /// later through OnStateChanged.
        /// </summary>
        private void serviceStopButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (!IsStartStopAccessAllowed)
                {
                    logger.Info("AutomaticSettingsPage.ServiceStopButton_Click Not Rights To Do That!");
                    return;
                }
                if (!IsUserRoleAllowed)
                {
                    logger.Info("AutomaticSettingsPage.ServiceStopButton_Click User role not allowed!");
                    return;
                }
                Cursor.Current = Cursors.WaitCursor;
                WindowsServiceController.Instance.Stop(EH.Fdm.Common.Branding.Properties.Resources.AutomaticServiceName);
            }
            catch (Win32Exception)
            {
                MessageBox.Show(this, string.Format(Resources.StrUACIsEnabled, EH.Fdm.Common.Branding.Properties.Resources.ApplicationName), Resources.StrInfo,
                                     MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// No controller watches the tray, so its buttons are switched at once after Process.Start
        /// and an audit event is written. The cursor is reset in finally on every exit path.
        /// </summary>
        private void trayStartButton_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                if (!IsStartStopAccessAllowed)
                {
                    logger.Info("AutomaticSettingsPage.TrayStartButton_Click Not Rights To Do That!");
                    return;
                }
                if (!IsUserRoleAllowed)
                {
                    logger.Info("AutomaticSettingsPage.TrayStartButton_Click User role not allowed!");
                    return;
                }
                var info = new ProcessStartInfo(TrayIconPath);
                Process.Start(info);
                EnableTrayControls(false, true);
                ServiceManager.AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticTrayIconStarted);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Kills every process with the tray name whose path matches TrayIconPath and leaves others
        /// alone. The buttons switch to stopped and the audit event is written even if no process
        /// matched.
        /// </summary>
        private void trayStopButton_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                if (!IsStartStopAccessAllowed)
                {
                    logger.Info("AutomaticSettingsPage.TrayStopButton_Click Not Rights To Do That!");
                    return;
                }
                if (!IsUserRoleAllowed)
                {
                    logger.Info("AutomaticSettingsPage.TrayStopButton_Click User role not allowed!");
                    return;
                }
                Process[] processes = Process.GetProcessesByName(TrayIconAppName);
                foreach (Process process in processes)
                {
                    string path = GetExecutablePath(process);
                    if (!string.IsNullOrEmpty(path) && path.Equals(TrayIconPath, StringComparison.OrdinalIgnoreCase))
                    {
                        process.Kill();
                    }
                }

                EnableTrayControls(true, false);
                ServiceManager.AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticTrayIconStopped);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Runs only after BeforeCheckStateChanged let the change through. Checked maps to
        /// Auto_Start and unchecked to Manual_Start. The handler writes the start mode, records an
        /// audit event and refreshes the caption. A Win32Exception shows the UAC info message.
        /// </summary>
        private void serviceStartupEditor_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                ServiceStarTypes startType = serviceStartupEditor.Checked ? ServiceStarTypes.Auto_Start : ServiceStarTypes.Manual_Start;
                WindowsServiceController.Instance.SetStartModeUpdate(EH.Fdm.Common.Branding.Properties.Resources.AutomaticServiceName, startType);
                ServiceManager.AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticServiceStartTypeChanged);
                InitializeServiceUI();
            }
            catch (Win32Exception)
            {
                MessageBox.Show(this, string.Format(Resources.StrUACIsEnabled, EH.Fdm.Common.Branding.Properties.Resources.ApplicationName), Resources.StrInfo,
                                     MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Checked adds the Run key entry and unchecked removes it. Either way an audit event is
        /// written and the captions are refreshed.
        /// </summary>
        private void trayStartupEditor_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                if (!trayStartupEditor.Checked)
                {
                    UnRegisterTrayIcon();
                }
                else
                {
                    RegisterTrayIcon();
                }
                ServiceManager.AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticTrayIconStartTypeChanged);
                InitializeTrayUI();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Cancelling keeps the checkbox as it was, so CheckedChanged never fires. The admin check,
        /// with its possible message box, runs only for users who already hold the modify
        /// permission.
        /// </summary>
        private void serviceStartupEditor_BeforeCheckStateChanged(object sender, CancelEventArgs e)
        {
            if (!IsModifyAccessAllowed)
            {
                e.Cancel = true;
                logger.Info("AutomaticSettingsPage.ServiceStartupEditor_BeforeCheckStateChanged Not Rights To Do That!");
            }
            else
            {
                if (!IsUserRoleAllowed)
                {
                    e.Cancel = true;
                    logger.Info("AutomaticSettingsPage.serviceStartupEditor_BeforeCheckStateChanged User role not allowed!");
                }
            }
        }

        /// <summary>
        /// Same two-step gate as the service checkbox, guarding the Run key write in
        /// trayStartupEditor_CheckedChanged.
        /// </summary>
        private void trayStartupEditor_BeforeCheckStateChanged(object sender, CancelEventArgs e)
        {
            if (!IsModifyAccessAllowed)
            {
                e.Cancel = true;
                logger.Info("AutomaticSettingsPage.TrayStartupEditor_BeforeCheckStateChanged Not Rights To Do That!");
            }
            else
            {
                if (!IsUserRoleAllowed)
                {
                    e.Cancel = true;
                    logger.Info("AutomaticSettingsPage.trayStartupEditor_BeforeCheckStateChanged User role not allowed!");
                }
            }
        }

        /// <summary>
        /// Copies the selected server's stored port into the editor. Switching hosts discards any
        /// port typed but not yet saved.
        /// </summary>
        private void DataServerHostNameComboBoxOnSelectionChanged(object sender, EventArgs e)
        {
            ValueListItem item = dataServerHostNameComboBox.SelectedItem;
            if (item != null)
            {
                dataServerPort.Value = ((IAutomaticDataServerSettings)item.DataValue).Port;
            }
        }
    }
}
