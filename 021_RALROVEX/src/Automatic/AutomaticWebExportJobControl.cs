namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Windows.Forms;

    using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Interfaces.Exceptions;
    using Jalvirio.Fdm.Common.Interfaces.TemplateService;
    using Jalvirio.Fdm.Common.Resources.Automatic;
    using Jalvirio.Fdm.Common.WebAccessService;

    using Jalvirio.Fdm.Common.BusinessEntities.Automatic;

    using Infragistics.Win;
    using Infragistics.Win.Misc;
    using Infragistics.Win.UltraWinEditors;

    using ITemplate = Jalvirio.Fdm.Common.Interfaces.TemplateService.ITemplate;
    using IAutomaticJobTrigger = Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic.IAutomaticJobTrigger;
    using IAutomaticJob = Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic.IAutomaticJob;
    using IDevice = Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IDevice;
    using AutomaticJobTrigger = Jalvirio.Fdm.Common.BusinessEntities.Automatic.AutomaticJobTrigger;
    using Appearance = Infragistics.Win.Appearance;
    using Resources = Jalvirio.Fdm.Common.Resources.Automatic.Resources;

    public class AutomaticWebExportJobControl : AutomaticControlBase
    {
        private AutomaticWebExportJob webExportJob;
        private IVisualizationTemplate templateRef;
        private bool isModifyAccessAllowed;
        private bool isStartStopAccessAllowed;

        private System.ComponentModel.IContainer components;
        private AutomaticTriggerControl triggerControl;
        private Infragistics.Win.Misc.UltraLabel userNameLabel;
        private Infragistics.Win.Misc.UltraLabel timeOutLabel;
        private Infragistics.Win.Misc.UltraLabel passwordLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor userNameEditor;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor urlEditor;
        private Infragistics.Win.Misc.UltraLabel urlLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor passwordEditor;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor timeoutEditor;
        private Infragistics.Win.Misc.UltraLabel pingLabel;
        private Infragistics.Win.Misc.UltraButton pingButton;
        private Infragistics.Win.Misc.UltraLabel testResultLabel;
        private Infragistics.Win.Misc.UltraLabel certLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor certPathEditor;
        private Infragistics.Win.Misc.UltraButton certPathButton;

        private enum TestUrlKeys
        {
            None = -1,
            Ok,
            Unreachable,
            InvalidSettings
        }

        public AutomaticWebExportJobControl()
        {
            InitializeComponent();

            InitializeUI();
        }

        private void InitializeUI()
        {
            InitEditorUI();
            InitEditorLabelUI();
        }

        private void InitEditorUI()
        {
            this.userNameEditor.Text = string.Empty;
            this.passwordEditor.Text = string.Empty;
            this.urlEditor.Text = string.Format(@"http:\\");
            this.certPathEditor.Text = string.Empty;

            this.timeoutEditor.MinValue = 10;
            this.timeoutEditor.MaxValue = 3600;
            this.timeoutEditor.Value = 10;

            TestResultOkAppearance = (Appearance)testResultLabel.Appearance;

            this.pingLabel.Text = Resources.StrConnectionTest;
            this.testResultLabel.Text = string.Empty;
        }

        private void InitEditorLabelUI()
        {
            this.userNameLabel.Text = Resources.StrUserName;
            this.timeOutLabel.Text = Resources.StrTimeout;
            this.passwordLabel.Text = Resources.StrPassword1;
            this.urlLabel.Text = Resources.StrUrl;
            this.certLabel.Text = Resources.StrCertificate;
        }

        private Appearance TestResultOkAppearance { get; set; }

        private Appearance TestResultErrorAppearance
        {
            get
            {
                var errorAppearance = new Appearance { ForeColor = Color.Red };
                return errorAppearance;
            }
        }

        private void UpdateUISettings()
        {
            var settings = Job.Id >= 0
                               ? new AutomaticTriggerSettings
                                     {
                                         EventKey = Job.Trigger != null ? Job.Trigger.EventPeriod : new AutomaticJobTrigger().EventPeriod,
                                         RepeatAll = Job.Trigger != null ? Job.Trigger.Interval : 1,
                                         StartDay = Job.Trigger != null ? Job.Trigger.Day : (short)0,
                                         StartMonth = Job.Trigger != null ? Job.Trigger.Month : (short)0,
                                         StartTime =
                                             Job.Trigger != null
                                                 ? new DateTime(
                                                       2009, 1, 1, Job.Trigger.Hour, Job.Trigger.Min, Job.Trigger.Sec)
                                                 : new DateTime(2009, 1, 1, 0, 0, 0),
                                         IsActiv = Job.Activ
                                     }
                               : GetTriggerSettingsByTimeSlot(false, UserPeriod);

            settings.CanExtern = CanExternallyTriggered;
            settings.CanAdditionalExtern = false;

            UpdateSafeUI(settings);
        }

        /// <summary>
        ///   True if any machinery in this template is wireless, false otherwise.
        /// </summary>
        private bool CanExternallyTriggered
        {
            get
            {
                try
                {
                    if(Job == null || Job.Template == null)
                    {
                        return false;
                    }

                    var template = Job.Template;

                    if(Job.Template.TemplateData == null
                       || Job.Template.TemplateData.Count <= 0)
                    {
                        template =
                            DatabaseService.StructuralDatabaseLayer.GetVisualizationTemplate(
                                Job.Template.Id) as IVisualizationTemplate;

                        if(template == null)
                        {
                            return false;
                        }
                    }

                    foreach(var tplData in template.TemplateData)
                    {
                        var device = DatabaseService.StructuralDatabaseLayer.GetDevice(tplData.DeviceDatabaseId);

                        if(device.Result.DeviceType == DeviceType.DMU
                           && device.Result.CommunicationSetting != null
                           && device.Result.CommunicationSetting.CommunicationType == OnlineCommunicationType.CDMA
                           || device.Result.DeviceType == DeviceType.Wireless550D
                           && device.Result.CommunicationSetting != null
                           && device.Result.CommunicationSetting.CommunicationType == OnlineCommunicationType.Satellite)
                        {
                            return true;
                        }
                    }
                }
                catch(DatabaseException)
                {
                }

                return false;
            }
        }

        private IAccessControlService AccessControl { get; set; }

        private bool AreSettingsValid
        {
            get
            {
                if(!IsTimeoutValid)
                {
                    return false;
                }

                if(!IsUserNameValid)
                {
                    return false;
                }

                if(!IsPasswordValid)
                {
                    return false;
                }

                if(!IsUrlValid)
                {
                    return false;
                }

                if(!IsCertPathValid)
                {
                    return false;
                }

                return true;
            }
        }

        private bool IsUserNameValid
        {
            get { return !string.IsNullOrEmpty(userNameEditor.Text); }
        }

        private bool IsPasswordValid
        {
            get { return !string.IsNullOrEmpty(passwordEditor.Text); }
        }

        private bool IsTimeoutValid
        {
            get
            {
                if(!(timeoutEditor.Value is int))
                {
                    return false;
                }

                var timeoutMilliSecs = (int)timeoutEditor.Value;
                return 10 <= timeoutMilliSecs && timeoutMilliSecs <= 3600;
            }
        }

        private bool IsUrlValid
        {
            get
            {
                var editorUrl = urlEditor.Value as string;

                if(string.IsNullOrEmpty(editorUrl))
                {
                    return false;
                }

                if(!Regex.IsMatch(
                        editorUrl,
                        @"^(ht|f|sf)tp(s?)\:\/\/[0-9a-zA-Z]([-.\w]*[0-9a-zA-Z])*(:(0-9)*)*(\/?)([a-zA-Z0-9\-\.\?\,\'\/\\\+&amp;%\$#_]*)?$"))
                {
                    return false;
                }

                Uri uri;
                if(!Uri.TryCreate(editorUrl, UriKind.RelativeOrAbsolute, out uri))
                {
                    return false;
                }

                return true;
            }
        }

        private bool IsCertPathValid
        {
            get
            {
                var editorUrl = urlEditor.Value as string;

                if(string.IsNullOrEmpty(editorUrl))
                {
                    return false;
                }

                if(!IsHttpsRequest(editorUrl))
                {
                    return true;
                }

                var editorCertPath = certPathEditor.Value as string;

                return !string.IsNullOrEmpty(editorCertPath) && File.Exists(editorCertPath);
            }
        }

        private bool IsWebServiceTested { get; set; }

        protected override void UpdateUI(AutomaticTriggerSettings triggerSettings)
        {
            timeoutEditor.Value = Job.Timeout;
            urlEditor.Value = Job.Url;
            certPathEditor.Value = Job.CertPath;
            passwordEditor.Value = AutomaticSecurityHelper.Decrypt(Job.Password, true);
            userNameEditor.Value = Job.UserName;

            pingButton.Enabled = Job.Activ;

            triggerControl.UpdateUISettings(triggerSettings);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override void Reload(AutomaticChangeEventArgs evtArgs, object sender)
        {
            if(sender == this || !IsReloadAllowed || evtArgs == null || Job == null)
            {
                return;
            }

            if(!evtArgs.Jobs.Exists(
                j => j is AutomaticWebExportJob && (((AutomaticWebExportJob)j).Template != null) && Job.Template != null
                     && Job.Template.Id == ((AutomaticWebExportJob)j).Template.Id))
            {
                return;
            }

            switch(evtArgs.Event)
            {
                case AutomaticChangeEvents.Delete:
                    {
                        Job.Activ = false;
                        break;
                    }

                case AutomaticChangeEvents.None:
                case AutomaticChangeEvents.Created:
                case AutomaticChangeEvents.Modified:
                    {
                        Job = this.LoadAutomaticJobByHostAndTemplate<AutomaticWebExportJob>(Job.Template)
                              ?? new AutomaticWebExportJob(Job.Template);
                        break;
                    }

                default:
                    {
                        throw new ArgumentOutOfRangeException();
                    }
            }

            if(ReferenceEquals(Job, null))
            {
                throw new NullReferenceException("AutomaticWebExportJobControl.Reload Job is null.");
            }

            UpdateUISettings();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Initialize(
            IDatabaseService databaseService,
            IVisualizationTemplate template,
            IAccessControlService accessControl,
            AutomaticWebExportJob job)
        {
            Initialize(databaseService);

            AccessControl = accessControl;

            Job = job ?? this.LoadAutomaticJobByHostAndTemplate<AutomaticWebExportJob>(template)
                  ?? new AutomaticWebExportJob(template);
            templateRef = template;

            UpdateUISettings();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Initialize(
            IDatabaseService databaseService, IVisualizationTemplate template, IAccessControlService accessControl)
        {
            Initialize(databaseService);

            if(Job != null && ReferenceEquals(template, templateRef))
            {
                return;
            }

            AccessControl = accessControl;
            templateRef = template;

            Job = this.LoadAutomaticJobByHostAndTemplate<AutomaticWebExportJob>(template)
                  ?? new AutomaticWebExportJob(template);

            UpdateUISettings();
        }

        public AutomaticWebExportJob Job
        {
            get
            {
                return webExportJob;
            }

            private set
            {
                webExportJob = value;
                ReferenceJob = (IAutomaticJob)webExportJob.Clone();
            }
        }

        public bool IsValid { get; private set; }

        public bool IsDirty
        {
            get
            {
                return !ReferenceJob.Equals(Job);
            }
        }

        public void SetModifyAccess(bool isAllowed)
        {
            isModifyAccessAllowed = isAllowed;
            triggerControl.SetModifyAccess(isAllowed);

            timeoutEditor.Enabled = isModifyAccessAllowed ? timeoutEditor.Enabled : false;
            userNameEditor.Enabled = isModifyAccessAllowed ? userNameEditor.Enabled : false;
            passwordEditor.Enabled = isModifyAccessAllowed ? passwordEditor.Enabled : false;
            urlEditor.Enabled = isModifyAccessAllowed ? urlEditor.Enabled : false;
            certPathEditor.Enabled = false;
        }

        public void SetStartStopAccess(bool isAllowed)
        {
            isStartStopAccessAllowed = isAllowed;
            triggerControl.SetStartStopAccess(isAllowed);
        }

        [Category("Properties")]
        [Description("Is reload allowed.")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool IsReloadAllowed { get; set; }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void triggerControl_OnActiveStateChanged(bool state)
        {
            if(Job == null)
            {
                return;
            }

            passwordEditor.Enabled = state && isModifyAccessAllowed;
            userNameEditor.Enabled = state && isModifyAccessAllowed;
            urlEditor.Enabled = state && isModifyAccessAllowed;
            certPathEditor.Enabled = state && isModifyAccessAllowed && IsHttpsRequest(Job.Url) && IsCertPathValid;
            timeoutEditor.Enabled = state && isModifyAccessAllowed;

            pingButton.Enabled = state && isModifyAccessAllowed;

            Job.Activ = state && isStartStopAccessAllowed;

            if(!state || !isModifyAccessAllowed)
            {
                IsValid = true;
            }
            else
            {
                IsValid = AreSettingsValid;
            }

            FireSettingsChanged();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void triggerControl_OnValueChanged(AutomaticTriggerSettings settings)
        {
            if(settings == null || Job == null)
            {
                return;
            }

            Job.Trigger = Job.Trigger ?? new AutomaticJobTrigger();

            Job.Trigger.EventPeriod = settings.EventKey;
            Job.Trigger.Interval = (short)(settings.RepeatAll ?? 0);
            Job.Trigger.Day = (short)(settings.StartDay ?? 0);
            Job.Trigger.Month = settings.StartMonth ?? (short)0;

            if(settings.StartTime != null)
            {
                var time = TimeSpan.Parse(settings.StartTime.GetValueOrDefault().ToString("HH:mm:ss", new CultureInfo("de-DE")));
                Job.Trigger.Hour = (short)time.Hours;
                Job.Trigger.Min = (short)time.Minutes;
                Job.Trigger.Sec = (short)time.Seconds;
            }

            FireSettingsChanged();
        }

        private void userNameEditor_BeforeEnterEditMode(object sender, CancelEventArgs e)
        {
            userNameEditor.Appearance.TextHAlign = HAlign.Left;
        }

        private void userNameEditor_BeforeExitEditMode(object sender, BeforeExitEditModeEventArgs e)
        {
            userNameEditor.Appearance.TextHAlign = HAlign.Right;
        }

        private void passwordEditor_BeforeEnterEditMode(object sender, CancelEventArgs e)
        {
            passwordEditor.Appearance.TextHAlign = HAlign.Left;
        }

        private void passwordEditor_BeforeExitEditMode(object sender, BeforeExitEditModeEventArgs e)
        {
            passwordEditor.Appearance.TextHAlign = HAlign.Right;
        }

        private void pingButton_Click(object sender, EventArgs e)
        {
            IsWebServiceTested = false;

            if(AreSettingsValid)
            {
                var infoServeWebAccessService = new InfoServeWebAccessService(
                    urlEditor.Text, (int)timeoutEditor.Value, userNameEditor.Text, passwordEditor.Text, certPathEditor.Text);

                IsWebServiceTested = infoServeWebAccessService.IsServiceAvailable();

                if(IsWebServiceTested)
                {
                    SetTestResultText(TestUrlKeys.Ok);
                }
                else
                {
                    SetTestResultText(TestUrlKeys.Unreachable);
                }

                IsValid = AreSettingsValid && IsWebServiceTested;

                FireSettingsChanged();
            }
            else
            {
                SetTestResultText(TestUrlKeys.InvalidSettings);

                IsValid = AreSettingsValid && IsWebServiceTested;

                FireSettingsChanged();
            }
        }

        private void SetTestResultText(TestUrlKeys urlKey)
        {
            switch(urlKey)
            {
                case TestUrlKeys.None:
                    testResultLabel.Text = string.Empty;
                    break;

                case TestUrlKeys.Ok:
                    testResultLabel.Text = Resources.StrOk;
                    testResultLabel.Appearance = TestResultOkAppearance;
                    break;

                case TestUrlKeys.Unreachable:
                    testResultLabel.Text = Resources.StrNotReachable;
                    testResultLabel.Appearance = TestResultErrorAppearance;
                    break;

                default:
                    testResultLabel.Text = Resources.StrSettingsInvalid;
                    testResultLabel.Appearance = TestResultErrorAppearance;
                    break;
            }
        }

        private void timeoutEditor_ValueChanged(object sender, EventArgs e)
        {
            if(Job == null)
            {
                return;
            }

            SetTestResultText(TestUrlKeys.None);

            IsValid = AreSettingsValid;

            Job.Timeout = (int)timeoutEditor.Value;
            FireSettingsChanged();
        }

        private void userNameEditor_ValueChanged(object sender, EventArgs e)
        {
            if(Job == null)
            {
                return;
            }

            SetTestResultText(TestUrlKeys.None);

            IsValid = AreSettingsValid;

            Job.UserName = (string)userNameEditor.Value;
            FireSettingsChanged();
        }

        private void passwordEditor_ValueChanged(object sender, EventArgs e)
        {
            if(Job == null)
            {
                return;
            }

            SetTestResultText(TestUrlKeys.None);

            IsValid = AreSettingsValid;

            Job.Password = AutomaticSecurityHelper.Encrypt((string)passwordEditor.Value, true);
            FireSettingsChanged();
        }

        private void urlEditor_ValueChanged(object sender, EventArgs e)
        {
            if(Job == null)
            {
                return;
            }

            SetTestResultText(TestUrlKeys.None);

            IsValid = AreSettingsValid;

            Job.Url = (string)urlEditor.Value;

            EnableCertificateEditors(IsHttpsRequest(Job.Url));
            FireSettingsChanged();
        }

        private void certificatePathButton_Click(object sender, EventArgs e)
        {
            using(var openFileDialog = new OpenFileDialog
            {
                InitialDirectory = @"c:\",
                Filter = string.Format(@"{0}|*.crt", Resources.StrCertificate.Replace(":", "")),
                Title = Resources.StrCertificate.Replace(":", ""),
                RestoreDirectory = true
            })
            {
                if(openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    SetCertPath(openFileDialog.FileName);
                }
            }
        }

        private void certPathEditor_ValueChanged(object sender, EventArgs e)
        {
            if(Job == null)
            {
                return;
            }

            SetTestResultText(TestUrlKeys.None);

            IsValid = AreSettingsValid;

            Job.CertPath = (string)certPathEditor.Value;
            FireSettingsChanged();
        }

        private bool IsHttpsRequest(string url)
        {
            if(string.IsNullOrEmpty(url))
            {
                return false;
            }

            return url.ToLower().Contains("https");
        }

        private void SetCertPath(string path)
        {
            this.BeginInvoke(new MethodInvoker(() => this.certPathEditor.Text = path));
        }

        private void EnableCertificateEditors(bool enabled)
        {
            this.BeginInvoke(
                new MethodInvoker(
                    () =>
                        {
                            this.certPathButton.Enabled = enabled;
                            this.certPathEditor.Enabled = enabled;
                        }));
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        [System.CodeDom.Compiler.GeneratedCode("Visual Studio Designer", "2008")]
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            this.triggerControl = new AutomaticTriggerControl();
            this.userNameLabel = new Infragistics.Win.Misc.UltraLabel();
            this.timeOutLabel = new Infragistics.Win.Misc.UltraLabel();
            this.passwordLabel = new Infragistics.Win.Misc.UltraLabel();
            this.userNameEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.urlEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.urlLabel = new Infragistics.Win.Misc.UltraLabel();
            this.passwordEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.timeoutEditor = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.pingLabel = new Infragistics.Win.Misc.UltraLabel();
            this.pingButton = new Infragistics.Win.Misc.UltraButton();
            this.testResultLabel = new Infragistics.Win.Misc.UltraLabel();
            this.certLabel = new Infragistics.Win.Misc.UltraLabel();
            this.certPathEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.certPathButton = new Infragistics.Win.Misc.UltraButton();
            ((System.ComponentModel.ISupportInitialize)(this.userNameEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.urlEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.passwordEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeoutEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.certPathEditor)).BeginInit();
            this.SuspendLayout();
            // 
            // triggerControl
            // 
            this.triggerControl.IsActiv = true;
            this.triggerControl.IsAdditionalExternTriggerAllowed = false;
            this.triggerControl.IsEvendPeriodPanelEnabled = true;
            this.triggerControl.IsEvendPeriodPanelVisible = true;
            this.triggerControl.IsExternTriggerAllowed = true;
            this.triggerControl.IsRepeatAllPanelEnabled = true;
            this.triggerControl.IsRepeatAllPanelVisible = true;
            this.triggerControl.IsStartDayPanelVisible = false;
            this.triggerControl.IsStartTimePanelVisible = false;
            this.triggerControl.Location = new System.Drawing.Point(0, 0);
            this.triggerControl.Margin = new System.Windows.Forms.Padding(4);
            this.triggerControl.Name = "triggerControl";
            this.triggerControl.Size = new System.Drawing.Size(575, 105);
            this.triggerControl.TabIndex = 0;
            this.triggerControl.OnValueChanged += new AutomaticTriggerControl.OnValueChangedDelegate(this.triggerControl_OnValueChanged);
            this.triggerControl.OnActiveStateChanged += new AutomaticTriggerControl.OnActiveStateChangedDelegate(this.triggerControl_OnActiveStateChanged);
            // 
            // userNameLabel
            // 
            appearance1.TextVAlignAsString = "Middle";
            this.userNameLabel.Appearance = appearance1;
            this.userNameLabel.Location = new System.Drawing.Point(16, 140);
            this.userNameLabel.Name = "userNameLabel";
            this.userNameLabel.Size = new System.Drawing.Size(108, 23);
            this.userNameLabel.TabIndex = 7;
            this.userNameLabel.Text = "User name:";
            // 
            // timeOutLabel
            // 
            appearance2.TextVAlignAsString = "Middle";
            this.timeOutLabel.Appearance = appearance2;
            this.timeOutLabel.Location = new System.Drawing.Point(16, 111);
            this.timeOutLabel.Name = "timeOutLabel";
            this.timeOutLabel.Size = new System.Drawing.Size(100, 23);
            this.timeOutLabel.TabIndex = 1;
            this.timeOutLabel.Text = "Timeout:";
            // 
            // passwordLabel
            // 
            appearance3.TextVAlignAsString = "Middle";
            this.passwordLabel.Appearance = appearance3;
            this.passwordLabel.Location = new System.Drawing.Point(16, 169);
            this.passwordLabel.Name = "passwordLabel";
            this.passwordLabel.Size = new System.Drawing.Size(108, 23);
            this.passwordLabel.TabIndex = 11;
            this.passwordLabel.Text = "Password:";
            // 
            // userNameEditor
            // 
            appearance4.TextHAlignAsString = "Right";
            this.userNameEditor.Appearance = appearance4;
            this.userNameEditor.Location = new System.Drawing.Point(120, 140);
            this.userNameEditor.Name = "userNameEditor";
            this.userNameEditor.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.userNameEditor.Size = new System.Drawing.Size(170, 21);
            this.userNameEditor.TabIndex = 2;
            this.userNameEditor.ValueChanged += new System.EventHandler(this.userNameEditor_ValueChanged);
            this.userNameEditor.BeforeEnterEditMode += new System.ComponentModel.CancelEventHandler(this.userNameEditor_BeforeEnterEditMode);
            this.userNameEditor.BeforeExitEditMode += new Infragistics.Win.BeforeExitEditModeEventHandler(this.userNameEditor_BeforeExitEditMode);
            // 
            // urlEditor
            // 
            this.urlEditor.Location = new System.Drawing.Point(120, 198);
            this.urlEditor.Name = "urlEditor";
            this.urlEditor.Size = new System.Drawing.Size(396, 21);
            this.urlEditor.TabIndex = 4;
            this.urlEditor.Text = @"http:\\\\";
            this.urlEditor.ValueChanged += new System.EventHandler(this.urlEditor_ValueChanged);
            // 
            // urlLabel
            // 
            appearance5.TextVAlignAsString = "Middle";
            this.urlLabel.Appearance = appearance5;
            this.urlLabel.Location = new System.Drawing.Point(16, 198);
            this.urlLabel.Name = "urlLabel";
            this.urlLabel.Size = new System.Drawing.Size(100, 23);
            this.urlLabel.TabIndex = 15;
            this.urlLabel.Text = "Url:";
            // 
            // passwordEditor
            // 
            appearance6.TextHAlignAsString = "Right";
            this.passwordEditor.Appearance = appearance6;
            this.passwordEditor.Location = new System.Drawing.Point(120, 169);
            this.passwordEditor.Name = "passwordEditor";
            this.passwordEditor.PasswordChar = '*';
            this.passwordEditor.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.passwordEditor.Size = new System.Drawing.Size(170, 21);
            this.passwordEditor.TabIndex = 3;
            this.passwordEditor.ValueChanged += new System.EventHandler(this.passwordEditor_ValueChanged);
            this.passwordEditor.BeforeEnterEditMode += new System.ComponentModel.CancelEventHandler(this.passwordEditor_BeforeEnterEditMode);
            this.passwordEditor.BeforeExitEditMode += new Infragistics.Win.BeforeExitEditModeEventHandler(this.passwordEditor_BeforeExitEditMode);
            // 
            // timeoutEditor
            // 
            appearance7.TextHAlignAsString = "Right";
            this.timeoutEditor.Appearance = appearance7;
            this.timeoutEditor.Location = new System.Drawing.Point(120, 111);
            this.timeoutEditor.Name = "timeoutEditor";
            this.timeoutEditor.PromptChar = ' ';
            this.timeoutEditor.Size = new System.Drawing.Size(170, 21);
            this.timeoutEditor.TabIndex = 1;
            this.timeoutEditor.ValueChanged += new System.EventHandler(this.timeoutEditor_ValueChanged);
            // 
            // pingLabel
            // 
            appearance8.TextVAlignAsString = "Middle";
            this.pingLabel.Appearance = appearance8;
            this.pingLabel.Location = new System.Drawing.Point(16, 264);
            this.pingLabel.Name = "pingLabel";
            this.pingLabel.Size = new System.Drawing.Size(100, 23);
            this.pingLabel.TabIndex = 18;
            this.pingLabel.Text = "Verbindungstest:";
            // 
            // pingButton
            // 
            this.pingButton.Enabled = false;
            this.pingButton.Location = new System.Drawing.Point(120, 263);
            this.pingButton.Name = "pingButton";
            this.pingButton.Size = new System.Drawing.Size(75, 23);
            this.pingButton.TabIndex = 5;
            this.pingButton.Text = "Test";
            this.pingButton.Click += new System.EventHandler(this.pingButton_Click);
            // 
            // testResultLabel
            // 
            appearance9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            appearance9.TextVAlignAsString = "Middle";
            this.testResultLabel.Appearance = appearance9;
            this.testResultLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.testResultLabel.Location = new System.Drawing.Point(203, 264);
            this.testResultLabel.Name = "testResultLabel";
            this.testResultLabel.Size = new System.Drawing.Size(313, 23);
            this.testResultLabel.TabIndex = 20;
            this.testResultLabel.Text = "Ok";
            // 
            // certLabel
            // 
            appearance10.TextVAlignAsString = "Middle";
            this.certLabel.Appearance = appearance10;
            this.certLabel.Location = new System.Drawing.Point(16, 227);
            this.certLabel.Name = "certLabel";
            this.certLabel.Size = new System.Drawing.Size(100, 23);
            this.certLabel.TabIndex = 21;
            this.certLabel.Text = "Zertifikate:";
            // 
            // certPathEditor
            // 
            this.certPathEditor.Enabled = false;
            this.certPathEditor.Location = new System.Drawing.Point(120, 227);
            this.certPathEditor.Name = "certPathEditor";
            this.certPathEditor.Size = new System.Drawing.Size(396, 21);
            this.certPathEditor.TabIndex = 22;
            this.certPathEditor.ValueChanged += new System.EventHandler(this.certPathEditor_ValueChanged);
            // 
            // certPathButton
            // 
            this.certPathButton.Enabled = false;
            this.certPathButton.Location = new System.Drawing.Point(522, 226);
            this.certPathButton.Name = "certPathButton";
            this.certPathButton.Size = new System.Drawing.Size(27, 23);
            this.certPathButton.TabIndex = 23;
            this.certPathButton.Text = "...";
            this.certPathButton.Click += new System.EventHandler(this.certificatePathButton_Click);
            // 
            // AutomaticWebExportJobControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.Controls.Add(this.certPathButton);
            this.Controls.Add(this.certPathEditor);
            this.Controls.Add(this.certLabel);
            this.Controls.Add(this.testResultLabel);
            this.Controls.Add(this.pingButton);
            this.Controls.Add(this.pingLabel);
            this.Controls.Add(this.timeoutEditor);
            this.Controls.Add(this.passwordEditor);
            this.Controls.Add(this.urlLabel);
            this.Controls.Add(this.urlEditor);
            this.Controls.Add(this.userNameEditor);
            this.Controls.Add(this.passwordLabel);
            this.Controls.Add(this.userNameLabel);
            this.Controls.Add(this.timeOutLabel);
            this.Controls.Add(this.triggerControl);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "AutomaticWebExportJobControl";
            this.Size = new System.Drawing.Size(649, 313);
            ((System.ComponentModel.ISupportInitialize)(this.userNameEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.urlEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.passwordEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeoutEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.certPathEditor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
