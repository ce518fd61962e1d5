using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings;
using Jalvirio.Shared.Service;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class DeviceInfoDialog : Form
    {
        private enum PageKey
        {
            ConfigureOnlineSettingsPage,
            DatabaseInformationPage,
            ReadJobTasksPage,
            DeleteJobTasksPage,
            TimeSyncTasksPage,
            BinaryExportTaksPage,
            TimeZoneSettingsPage,
            CertificationJobTasksPage,
        }

        private const string EXBAR_GROUP = "MainGroup";

        private readonly Dictionary<PageKey, InternalPageInfo> _pageInfos = new Dictionary<PageKey, InternalPageInfo>();
        private readonly string _deviceTitle;
        private readonly IList<IDisposable> _disposables = new List<IDisposable>();
        private readonly bool _isWindowsServiceRunning;

        private InternalPageInfo _currentPage;

        private bool _handleMenuEvents;

        private IAccessControlService _accessControlService;

        public event EventHandler<ProgressEventArgs> Progress;

        #region Initialisierung

        public DeviceInfoDialog(string deviceTitle, IDevice device, ITopologyService topologyService, IDatabaseService databaseService, IAccessControlService accessControlService, IAuditTrailService auditTrailService, IOptionService optionService, IDeviceAccessService deviceAccessService)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            _accessControlService = accessControlService;

            _deviceTitle = deviceTitle;

            InitializeComponent();

            for (var index = m_ultraExplorerBar.KeyActionMappings.Count - 1; index >= 0; index--)
            {
                var keyActionMapping = m_ultraExplorerBar.KeyActionMappings[index];
                if ((keyActionMapping.KeyCode & System.Windows.Forms.Keys.Tab) == System.Windows.Forms.Keys.Tab)
                {
                    m_ultraExplorerBar.KeyActionMappings.Remove(keyActionMapping);
                }
            }

            _isWindowsServiceRunning = WindowsServiceController.Instance.Exists(LANLAVAN.Fdm.Common.Branding.Properties.Resources.AutomaticServiceName);

            var ultraExplorerBarGroup = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup(EXBAR_GROUP);
            m_ultraExplorerBar.Groups.Add(ultraExplorerBarGroup);

            // Seite mit den Einstellungen für die Schnittstelle hinzufügen
            var paSettingPageInfo = new DeviceSettingsPageInfo(device, topologyService, deviceAccessService, databaseService, auditTrailService);
            _disposables.Add(paSettingPageInfo);
            paSettingPageInfo.SettingChanged += OnOnlineInterfaceSettingsSettingTypeChanged;
            paSettingPageInfo.Progress += OnProgress;
            AddPage(paSettingPageInfo, Properties.Resources.SettingsConnection, PageKey.ConfigureOnlineSettingsPage);

            // Seite mit Angaben über die Datenbank hinzufügen
            var databasePageInfo = new DeviceInfoPage(device, databaseService);
            _disposables.Add(databasePageInfo);
            AddPage(databasePageInfo, Properties.Resources.DataInformation, PageKey.DatabaseInformationPage);

            // Seite mit den Informationen über die Leseintervalle hinzufügen
            var readJobPageInfo = new AutomaticReadJobPageInfo(accessControlService, auditTrailService, databaseService, topologyService, device);
            _disposables.Add(readJobPageInfo);
            AddPage(readJobPageInfo, Properties.Resources.AutomaticReadJob, PageKey.ReadJobTasksPage);

            // Seite mit den Informationen über die automatische Löschung hinzufügen
            var deleteJobPageInfo = new AutomaticDeleteJobPageInfo(accessControlService, auditTrailService, databaseService, device);
            _disposables.Add(deleteJobPageInfo);
            AddPage(deleteJobPageInfo, Properties.Resources.AutomaticDeleteJob, PageKey.DeleteJobTasksPage);

            // Seite mit den Informationen über die automatische Zeitsynchronisation hinzufügen
            var timeSyncPageInfo = new AutomaticTimeSyncJobPageInfo(accessControlService, auditTrailService, databaseService, device);
            timeSyncPageInfo.SetEnabled(IsDeviceTimeSyncAutomaticSupported(device));
            _disposables.Add(timeSyncPageInfo);
            AddPage(timeSyncPageInfo, Properties.Resources.AutomaticTimeSyncJob, PageKey.TimeSyncTasksPage);

            // Seite mit der binären Datenverzeichnisablage hinzufügen
            var binaryExportPageInfo = new AutomaticBinaryExportJobPageInfo(accessControlService, auditTrailService, databaseService, optionService, device);
            _disposables.Add(binaryExportPageInfo);
            AddPage(binaryExportPageInfo, Properties.Resources.AutomaticBinJob, PageKey.BinaryExportTaksPage);

            // Seite mit den Informationen über die automatische Zertifizierung hinzufügen
            var certificationPageInfo = new AutomaticCertificationJobPageInfo(accessControlService, auditTrailService, databaseService, topologyService, device);
            _disposables.Add(certificationPageInfo);
            AddPage(certificationPageInfo, Properties.Resources.AutomaticCertificateJob, PageKey.CertificationJobTasksPage);

            // Falls sich das Gerätemodell das Feature unterstützt, muss noch die Seite mit 
            // den Einstellungen für die Zeitzone angezeigt werden.
            if (UtcConverter.DeviceSupportsUtc(device.DeviceType))
            {
                var timeZoneSettingsPageInfo = new TimeZoneSettingsPage(device, topologyService);
                _disposables.Add(timeZoneSettingsPageInfo);
                AddPage(timeZoneSettingsPageInfo, Properties.Resources.TimeZone, PageKey.TimeZoneSettingsPage);
            }

            OnOnlineInterfaceSettingsSettingTypeChanged(this, EventArgs.Empty);
        }

        protected override void OnShown(EventArgs e)
        {
            Text = string.Format(CultureInfo.InvariantCulture, Jalvirio.Fdm.Common.Resources.DataManagement.Resources.Str_DeviceSettings, _deviceTitle);

            if (_pageInfos.Count > 0)
            {
                foreach (var pageInfo in _pageInfos.Values)
                    pageInfo.Control = null;

                _handleMenuEvents = false;
                var item = m_ultraExplorerBar.Groups[EXBAR_GROUP].Items[0];

                foreach (var menuItem in m_ultraExplorerBar.Groups[EXBAR_GROUP].Items)
                {
                    menuItem.Active = menuItem == item;
                    menuItem.Checked = menuItem == item;
                }

                var pageKey = (PageKey)Enum.Parse(typeof (PageKey), item.Key, true);
                ChangeCurrentPage(_pageInfos[pageKey]);

                _handleMenuEvents = true;
            }

            base.OnShown(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            foreach (var pageInfo in _pageInfos.Values)
            {
                pageInfo.Info.OnDialogClosed();
            }

            base.OnClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                foreach (var disposable in _disposables)
                {
                    disposable.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void AddPage(ISettingsPageInfo pageInfo, System.Drawing.Image image, PageKey pageKey)
        {
            var item = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem(pageKey.ToString("G"));
            _disposables.Add(item);
            item.Text = pageInfo.PageName;
            item.Settings.AppearancesSmall.Appearance.Image = image;
            item.Settings.Style = Infragistics.Win.UltraWinExplorerBar.ItemStyle.SmallImagesWithText;
            item.Settings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;

            m_ultraExplorerBar.Groups[EXBAR_GROUP].Items.Add(item);
            var newPage = new InternalPageInfo { Info = pageInfo, Key = pageKey, Item = item };
            _pageInfos.Add(pageKey, newPage);
        }

        #endregion

        private void ChangeCurrentPage(InternalPageInfo pageInfo)
        {
            // Alte Seite aus PageHost entfernen
            m_pageHost.Controls.Clear();

            // Falls noch nicht vorhanden die Seite initialisieren
            if (pageInfo.Control == null)
                pageInfo.Control = pageInfo.Info.Initialize();

            if (pageInfo.Control != null)
            {
                m_pageHostGroupBox.Text = pageInfo.Info.PageName;

                pageInfo.Control.Dock = DockStyle.Fill;
                m_pageHost.Controls.Add(pageInfo.Control);

                _currentPage = pageInfo;

                // Auswahl in Menü anpassen
                var item = m_ultraExplorerBar.Groups[EXBAR_GROUP].Items[pageInfo.Key.ToString("G")];
                if (m_ultraExplorerBar.ActiveItem != item)
                {
                    _handleMenuEvents = false;
                    m_ultraExplorerBar.ActiveItem = item;
                    _handleMenuEvents = true;
                }
            }
        }

        #region Eventhandler

        private void OnProgress(object sender, ProgressEventArgs args)
        {
            var handler = Progress;
            if (handler != null)
                handler(sender, args);
        }

        private void OnOkButtonClick(object sender, EventArgs e)
        {
            if (_currentPage != null && !_currentPage.Info.ValidateSettings())
                return;

            Enabled = false;

            foreach (var pageInfo in _pageInfos.Values)
            {
                if (pageInfo.Item.Settings.Enabled != Infragistics.Win.DefaultableBoolean.False)
                    pageInfo.Info.OnOK();
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void OnExplorerBarActiveItemChanging(object sender, Infragistics.Win.UltraWinExplorerBar.CancelableItemEventArgs e)
        {
            if (!_handleMenuEvents)
                return;

            if (_currentPage != null && !_currentPage.Info.ValidateSettings())
                e.Cancel = true;
        }

        private void OnExplorerBarActiveItemChanged(object sender, Infragistics.Win.UltraWinExplorerBar.ItemEventArgs e)
        {
            if (!_handleMenuEvents)
                return;

            var key = e.Item.Key;
            var pageKey = (PageKey) Enum.Parse(typeof (PageKey), key, true);
            var pageInfo = _pageInfos[pageKey];
            ChangeCurrentPage(pageInfo);
        }

        private void OnHelpButtonClick(object sender, EventArgs e)
        {
            if (_currentPage == null)
            {
                OnlineHelp.OpenHelp(this, OnlineHelpKey.Overview);
                return;
            }

            var key = OnlineHelpKey.Overview;
            switch (_currentPage.Key)
            {
                case PageKey.ConfigureOnlineSettingsPage:
                    key = OnlineHelpKey.DeviceInfoConfigureInterface;
                    break;
                case PageKey.DatabaseInformationPage:
                    key = OnlineHelpKey.DeviceInfoDatabaseInfo;
                    break;
                case PageKey.ReadJobTasksPage:
                    key = OnlineHelpKey.DeviceInfoAutomaticReadoutTasks;
                    break;
                case PageKey.DeleteJobTasksPage:
                    key = OnlineHelpKey.DeviceInfoAutomaticDeleteTasks;
                    break;
                case PageKey.TimeSyncTasksPage:
                    key = OnlineHelpKey.DeviceInfoAutomaticTimeSyncTasks;
                    break;
                case PageKey.BinaryExportTaksPage:
                    key = OnlineHelpKey.DeviceInfoAutomaticBinaryExportTaks;
                    break;
                case PageKey.CertificationJobTasksPage:
                    key = OnlineHelpKey.DeviceInfoDatabaseInfo;
                    break;
            }

            OnlineHelp.OpenHelp(this, key);
        }

        private void OnHelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            OnHelpButtonClick(this, EventArgs.Empty);
            hlpevent.Handled = true;
        }

        private void OnOnlineInterfaceSettingsSettingTypeChanged(object sender, EventArgs e)
        {
            if (!_isWindowsServiceRunning)
                return;

            InternalPageInfo infoPage;
            if (!_pageInfos.TryGetValue(PageKey.ConfigureOnlineSettingsPage, out infoPage))
                return;

            var settingsPageInfo = infoPage.Info as DeviceSettingsPageInfo;
            if (settingsPageInfo == null)
                return;

            var enableAutomaticPages = IsDeviceCommunicationValid(settingsPageInfo.Device) && _accessControlService.IsAllowed(PermissionType.AddOrEditCommunicationSettings);
            EnableAutomaticPages(enableAutomaticPages);
        }

        #endregion

        #region Helper

        private void EnableAutomaticPages(bool enablePages)
        {
            var isActive = enablePages
                               ? Infragistics.Win.DefaultableBoolean.True
                               : Infragistics.Win.DefaultableBoolean.False;
            _pageInfos[PageKey.ReadJobTasksPage].Item.Settings.Enabled = isActive;
            _pageInfos[PageKey.DeleteJobTasksPage].Item.Settings.Enabled = isActive;
            _pageInfos[PageKey.TimeSyncTasksPage].Item.Settings.Enabled = isActive;
            _pageInfos[PageKey.BinaryExportTaksPage].Item.Settings.Enabled = isActive;
            _pageInfos[PageKey.CertificationJobTasksPage].Item.Settings.Enabled = isActive;
        }

        private bool IsDeviceTimeSyncAutomaticSupported(IDevice device)
        {
            if (device.DeviceType == DeviceType.PN868)
                return false;

            return true;
        }

        private static bool IsDeviceCommunicationValid(IDevice device)
        {
            if (device == null || device.CommunicationSetting == null || device.CommunicationSetting.CommunicationType == OnlineCommunicationType.None)
                return false;
            return true;
        }

        #endregion

        #region Windows Forms Designer generated code

        private System.ComponentModel.IContainer components;
        private Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar m_ultraExplorerBar;
        private System.Windows.Forms.Panel m_pageHost;
        private Infragistics.Win.Misc.UltraButton m_helpButton;
        private Infragistics.Win.Misc.UltraButton m_okButton;
        private Infragistics.Win.Misc.UltraButton m_cancelButton;
        private Infragistics.Win.Misc.UltraPanel m_backgroundPanel;
        private Infragistics.Win.Misc.UltraGroupBox m_pageHostGroupBox;
        private Infragistics.Win.Misc.UltraPanel m_greyLine;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Visual Studio Designer", "2008")]
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceInfoDialog));
            var appearance4 = new Infragistics.Win.Appearance();
            var appearance6 = new Infragistics.Win.Appearance();
            var appearance5 = new Infragistics.Win.Appearance();
            var appearance1 = new Infragistics.Win.Appearance();
            var appearance2 = new Infragistics.Win.Appearance();
            var appearance3 = new Infragistics.Win.Appearance();
            var appearance7 = new Infragistics.Win.Appearance();
            var appearance8 = new Infragistics.Win.Appearance();
            this.m_ultraExplorerBar = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar();
            this.m_pageHost = new System.Windows.Forms.Panel();
            this.m_helpButton = new Infragistics.Win.Misc.UltraButton();
            this.m_okButton = new Infragistics.Win.Misc.UltraButton();
            this.m_cancelButton = new Infragistics.Win.Misc.UltraButton();
            this.m_backgroundPanel = new Infragistics.Win.Misc.UltraPanel();
            this.m_greyLine = new Infragistics.Win.Misc.UltraPanel();
            this.m_pageHostGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_ultraExplorerBar)).BeginInit();
            this.m_backgroundPanel.ClientArea.SuspendLayout();
            this.m_backgroundPanel.SuspendLayout();
            this.m_greyLine.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_pageHostGroupBox)).BeginInit();
            this.m_pageHostGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ultraExplorerBar
            // 
            resources.ApplyResources(this.m_ultraExplorerBar, "m_ultraExplorerBar");
            appearance4.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(appearance4.FontData, "appearance4.FontData");
            resources.ApplyResources(appearance4, "appearance4");
            appearance4.ForceApplyResources = "FontData|";
            this.m_ultraExplorerBar.Appearance = appearance4;
            this.m_ultraExplorerBar.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.m_ultraExplorerBar.GroupSettings.HeaderVisible = Infragistics.Win.DefaultableBoolean.False;
            this.m_ultraExplorerBar.GroupSettings.NavigationAllowHide = Infragistics.Win.DefaultableBoolean.False;
            this.m_ultraExplorerBar.GroupSettings.Style = Infragistics.Win.UltraWinExplorerBar.GroupStyle.Armada;
            appearance6.BackColor = System.Drawing.Color.White;
            appearance6.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(182)))), ((int)(((byte)(214)))), ((int)(((byte)(255)))));
            appearance6.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance6.BorderColor = System.Drawing.Color.DarkBlue;
            resources.ApplyResources(appearance6.FontData, "appearance6.FontData");
            resources.ApplyResources(appearance6, "appearance6");
            appearance6.ForceApplyResources = "FontData|";
            this.m_ultraExplorerBar.ItemSettings.AppearancesLarge.CheckedAppearance = appearance6;
            appearance5.BackColor = System.Drawing.Color.White;
            appearance5.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(182)))), ((int)(((byte)(214)))), ((int)(((byte)(255)))));
            appearance5.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance5.BorderColor = System.Drawing.Color.DarkBlue;
            resources.ApplyResources(appearance5.FontData, "appearance5.FontData");
            resources.ApplyResources(appearance5, "appearance5");
            appearance5.ForceApplyResources = "FontData|";
            this.m_ultraExplorerBar.ItemSettings.AppearancesLarge.HotTrackAppearance = appearance5;
            this.m_ultraExplorerBar.Name = "m_ultraExplorerBar";
            this.m_ultraExplorerBar.NavigationAllowGroupReorder = false;
            this.m_ultraExplorerBar.ShowDefaultContextMenu = false;
            this.m_ultraExplorerBar.Style = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarStyle.UltraToolbar;
            this.m_ultraExplorerBar.ViewStyle = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarViewStyle.Office2007;
            this.m_ultraExplorerBar.ActiveItemChanged += new Infragistics.Win.UltraWinExplorerBar.ActiveItemChangedEventHandler(this.OnExplorerBarActiveItemChanged);
            this.m_ultraExplorerBar.ActiveItemChanging += new Infragistics.Win.UltraWinExplorerBar.ActiveItemChangingEventHandler(this.OnExplorerBarActiveItemChanging);
            // 
            // m_pageHost
            // 
            resources.ApplyResources(this.m_pageHost, "m_pageHost");
            this.m_pageHost.Name = "m_pageHost";
            // 
            // m_helpButton
            // 
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
            appearance1.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.help;
            resources.ApplyResources(appearance1.FontData, "appearance1.FontData");
            resources.ApplyResources(appearance1, "appearance1");
            appearance1.ForceApplyResources = "FontData|";
            this.m_helpButton.Appearance = appearance1;
            this.m_helpButton.Name = "m_helpButton";
            this.m_helpButton.Click += new System.EventHandler(this.OnHelpButtonClick);
            // 
            // m_okButton
            // 
            resources.ApplyResources(this.m_okButton, "m_okButton");
            appearance2.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.ok;
            resources.ApplyResources(appearance2.FontData, "appearance2.FontData");
            resources.ApplyResources(appearance2, "appearance2");
            appearance2.ForceApplyResources = "FontData|";
            this.m_okButton.Appearance = appearance2;
            this.m_okButton.Name = "m_okButton";
            this.m_okButton.Click += new System.EventHandler(this.OnOkButtonClick);
            // 
            // m_cancelButton
            // 
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            appearance3.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.cancel;
            resources.ApplyResources(appearance3.FontData, "appearance3.FontData");
            resources.ApplyResources(appearance3, "appearance3");
            appearance3.ForceApplyResources = "FontData|";
            this.m_cancelButton.Appearance = appearance3;
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_cancelButton.Click += new System.EventHandler(this.OnCancelButtonClick);
            // 
            // m_backgroundPanel
            // 
            appearance7.BackColor = System.Drawing.Color.White;
            appearance7.BackColor2 = System.Drawing.SystemColors.ControlLight;
            appearance7.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            resources.ApplyResources(appearance7.FontData, "appearance7.FontData");
            resources.ApplyResources(appearance7, "appearance7");
            appearance7.ForceApplyResources = "FontData|";
            this.m_backgroundPanel.Appearance = appearance7;
            // 
            // m_backgroundPanel.ClientArea
            // 
            this.m_backgroundPanel.ClientArea.Controls.Add(this.m_greyLine);
            this.m_backgroundPanel.ClientArea.Controls.Add(this.m_cancelButton);
            this.m_backgroundPanel.ClientArea.Controls.Add(this.m_pageHostGroupBox);
            this.m_backgroundPanel.ClientArea.Controls.Add(this.m_okButton);
            this.m_backgroundPanel.ClientArea.Controls.Add(this.m_ultraExplorerBar);
            this.m_backgroundPanel.ClientArea.Controls.Add(this.m_helpButton);
            resources.ApplyResources(this.m_backgroundPanel, "m_backgroundPanel");
            this.m_backgroundPanel.Name = "m_backgroundPanel";
            // 
            // m_greyLine
            // 
            resources.ApplyResources(this.m_greyLine, "m_greyLine");
            appearance8.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(appearance8.FontData, "appearance8.FontData");
            resources.ApplyResources(appearance8, "appearance8");
            appearance8.ForceApplyResources = "FontData|";
            this.m_greyLine.Appearance = appearance8;
            this.m_greyLine.Name = "m_greyLine";
            // 
            // m_pageHostGroupBox
            // 
            resources.ApplyResources(this.m_pageHostGroupBox, "m_pageHostGroupBox");
            this.m_pageHostGroupBox.ContentPadding.Bottom = 7;
            this.m_pageHostGroupBox.Controls.Add(this.m_pageHost);
            this.m_pageHostGroupBox.Name = "m_pageHostGroupBox";
            // 
            // DeviceInfoDialog
            // 
            this.AcceptButton = this.m_okButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.m_cancelButton;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.m_backgroundPanel);
            this.Name = "DeviceInfoDialog";
            this.ShowInTaskbar = false;
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnHelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.m_ultraExplorerBar)).EndInit();
            this.m_backgroundPanel.ClientArea.ResumeLayout(false);
            this.m_backgroundPanel.ResumeLayout(false);
            this.m_greyLine.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_pageHostGroupBox)).EndInit();
            this.m_pageHostGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

		#endregion

        #region Nested type: InternalPageInfo

        private class InternalPageInfo
        {
            public System.Windows.Forms.Control Control { get; set; }
            public ISettingsPageInfo Info { get; set; }
            public PageKey Key { get; set; }
            public Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem Item { get; set; }
        }

        #endregion
    }
}
