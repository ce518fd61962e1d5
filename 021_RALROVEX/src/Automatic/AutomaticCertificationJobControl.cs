/*
 * A WinForms control that edits the automatic certification export job of one device: the schedule
 * is set through an embedded trigger control, and the export folder, create-folder flag and
 * timestamp flag are set through the other editors. Initialize loads the device's job from the
 * database, or creates a new one, and then UpdateUISettings pushes the job's values to the
 * editors. The Job setter stores a clone in ReferenceJob, and IsDirty compares the edited job
 * against that snapshot. Each editor handler writes its value back into Job and calls
 * FireSettingsChanged. Reload refreshes the job when another sender reports a change to a job for
 * the same device. The handlers dereference Job, so Initialize must run before the user edits
 * anything.
 */
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Shared.File;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
    using Infragistics.Win.Misc;
    using Infragistics.Win.UltraWinEditors;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

    public class AutomaticCertificationJobControl : AutomaticControlBase
    {
        /// <summary>
        /// Backing field for Job; it is replaced as a whole by Initialize and Reload.
        /// </summary>
        private AutomaticCertificationExportJob certificationExportJob;
        /// <summary>
        /// Both access flags are false until the Set...Access methods run, so the trigger handler
        /// leaves the job inactive and the editors disabled until then.
        /// </summary>
        private bool isStartStopAccessAllowed;
        private bool isModifyAccessAllowed;
        /// <summary>
        /// The device from the last Initialize call. It is compared by reference to skip reloading
        /// when the same device object is passed again.
        /// </summary>
        private IDevice deviceRef;

        private IContainer components;
        private AutomaticTriggerControl triggerControl;
        private UltraLabel exportPathLabel;
        private UltraButton exportPathButton;
        private UltraTextEditor exportPathTextField;
        private UltraLabel directoryPerDeviceLabel;
        private UltraCheckEditor createExportFolderEditor;
        private UltraLabel postFixLabel;
        private UltraCheckEditor timestampPostEditor;

        public AutomaticCertificationJobControl()
        {
            InitializeComponent();
            InitializeUI();
        }

        private void InitializeUI()
        {
            // The control starts valid, because an inactive job needs no export settings.
            IsValid = true;
            InitEditorLabelUI();
        }

        private void UpdateUISettings()
        {
            // When Job.Trigger is null, the defaults are the EventPeriod of a fresh trigger,
            // repeat 1, day and month 0, and midnight. The date part of StartTime is fixed, and
            // only the time of day comes from the trigger.
            AutomaticTriggerSettings triggerSettings = new AutomaticTriggerSettings
            {
                EventKey = (this.Job.Trigger ?? new AutomaticJobTrigger()).EventPeriod,
                RepeatAll = Job.Trigger != null ? (int?)Job.Trigger.Interval : 1,
                StartDay = Job.Trigger != null ? (short?)Job.Trigger.Day : 0,
                StartMonth = Job.Trigger != null ? (short?)Job.Trigger.Month : 0,
                StartTime = Job.Trigger != null ? new DateTime(2009, 1, 1, Job.Trigger.Hour, Job.Trigger.Min, Job.Trigger.Sec) : new DateTime(2009, 1, 1, 0, 0, 0),
                CanExtern = false,
                CanAdditionalExtern = false,
                IsActiv = Job.Activ,
                IsAdditionalExtern = false,
            };
            UpdateSafeUI(triggerSettings);
        }

        private void InitEditorLabelUI()
        {
            // These resource strings replace the designer's default texts, because InitializeUI
            // runs after InitializeComponent.
            exportPathLabel.Text = Jalvirio.Fdm.Common.Resources.Automatic.Resources.AutomaticCertificationExportPath;
            directoryPerDeviceLabel.Text = Jalvirio.Fdm.Common.Resources.Automatic.Resources.AutomaticCertificationExportFolder;
            createExportFolderEditor.Text = Jalvirio.Fdm.Common.Resources.Automatic.Resources.AutomaticCertificationCreateExportFolder;
            postFixLabel.Text = Jalvirio.Fdm.Common.Resources.Automatic.Resources.AutomaticCertificationTimestamp;
            timestampPostEditor.Text = Jalvirio.Fdm.Common.Resources.Automatic.Resources.AutomaticCertificationCreateTimestamp;
            exportPathButton.Text = Jalvirio.Fdm.Common.Resources.Automatic.Resources.AutomaticCertificationPathChooserText;
        }

        protected override void UpdateUI(AutomaticTriggerSettings triggerSettings)
        {
            triggerControl.UpdateUISettings(triggerSettings);
            createExportFolderEditor.Checked = Job.IsCreateFolder;
            timestampPostEditor.Checked = Job.IsAddTimestamp;
            exportPathTextField.Text = Job.FilePath;
        }

        /// <summary>
        /// Synchronized locks on this instance, so Reload and Initialize cannot replace Job at the
        /// same time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override void Reload(AutomaticChangeEventArgs evtArgs, object sender)
        {
            // Ignores events raised by this control, null arguments, a missing Job, and events
            // that contain no certification job with the same device DatabaseId. The exact type is
            // compared, so a derived job type does not match.
            if (sender == this || evtArgs == null || Job == null || !evtArgs.Jobs.Exists(j => j.GetType() == typeof(AutomaticCertificationExportJob) &&
                    ((AutomaticCertificationExportJob)j).Device != null &&
                    Job.Device != null &&
                    Job.Device.DatabaseId == ((AutomaticCertificationExportJob)j).Device.DatabaseId))
                return;

            switch (evtArgs.Event)
            {
                // A delete only deactivates the local job; its other settings stay in the editors.
                case AutomaticChangeEvents.Delete:
                    this.Job.Activ = false;
                    break;
                case AutomaticChangeEvents.Update:
                case AutomaticChangeEvents.Added:
                case AutomaticChangeEvents.Triggered:
                    // Reloads from the database, or falls back to a new job for the device.
                    // Assigning Job also renews ReferenceJob, so IsDirty becomes false again.
                    Job = LoadAutomaticJobByHostAndDevice<AutomaticCertificationExportJob>(Job.Device) ??
                        new AutomaticCertificationExportJob(Job.Device);
                    break;
                default:
                    // Any other event value throws.
                    throw new ArgumentOutOfRangeException();
            }
            if (Job == null)
                throw new NullReferenceException("AutomaticCertificationExportJobControl.Reload Job is null.");
            UpdateUISettings();
        }

        private bool AreLayoutSettingsValid
        {
            get
            {
                // Both paths and a chosen format and file handling are required. Only the
                // active-state handler consults this.
                return !string.IsNullOrEmpty(Job.UncFilePath)
                    && !string.IsNullOrEmpty(Job.FilePath)
                    && Job.Format != ExportFormat.None
                    && Job.FileHandling != ExportFileHandling.None;
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Initialize(IDatabaseService databaseService, Jalvirio.Fdm.Common.Interfaces.ITopologyService topologyService, IDevice device)
        {
            // The base Initialize runs on every call, even when the job reload below is skipped.
            Initialize(databaseService);
            if (Job != null && device == deviceRef) // do not load additional device on every RibbonActivate
                return;

            deviceRef = device;
            Job = LoadAutomaticJobByHostAndDevice<AutomaticCertificationExportJob>(device) ??
                   new AutomaticCertificationExportJob(device);
            
            UpdateUISettings();
        }

        public AutomaticCertificationExportJob Job
        {
            get { return certificationExportJob; }
            // The value must not be null, because it is cloned at once to form the clean snapshot.
            private set
            {
                certificationExportJob = value;
                ReferenceJob = (IAutomaticJob)certificationExportJob.Clone();
            }
        }

        public void SetModifyAccess(bool isAllowed)
        {
            isModifyAccessAllowed = isAllowed;

            triggerControl.SetModifyAccess(isAllowed);
            // Passing true never enables these editors; only the active-state handler enables
            // them. Passing false disables them.
            exportPathButton.Enabled = isModifyAccessAllowed ? exportPathButton.Enabled : false;
            createExportFolderEditor.Enabled = isModifyAccessAllowed ? createExportFolderEditor.Enabled : false;
            timestampPostEditor.Enabled = isModifyAccessAllowed ? timestampPostEditor.Enabled : false;
        }

        public void SetStartStopAccess(bool isAllowed)
        {
            isStartStopAccessAllowed = isAllowed;
            triggerControl.SetStartStopAccess(isAllowed);
        }

        public bool IsValid { get; private set; }

        public bool IsDirty
        {
            get
            {
                // A job whose UNC path is remote and that has no stored network identity counts as
                // dirty even when it is unchanged, until credentials exist.
                return !ReferenceJob.Equals(Job) || ((IsRemoteUNCPath(Job.UncFilePath)) && !ExistsNetworkIdentity);
            }
        }

        /// <summary>
        /// Asks for credentials only for an active job that targets a remote UNC path and has no
        /// identity. Returns false if the dialog is cancelled or invalid. Otherwise it copies the
        /// user name and password into ServiceSettings, loading those settings from the database
        /// first if they are null.
        /// </summary>
        public bool IsNetworkIdentityValid()
        {
            if (Job.Activ && IsRemoteUNCPath(Job.UncFilePath) && !ExistsNetworkIdentity)
            {
                AutomaticLoginDialog dialog = new AutomaticLoginDialog();
                if (DialogResult.OK != dialog.ShowDialog() || !dialog.IsValid)
                    return false;

                if (ServiceSettings == null)
                    ServiceSettings = (AutomaticServiceSettings)DatabaseService.AutomaticDatabaseLayer.GetAutomaticSettings();

                ServiceSettings.Password = dialog.Password;
                ServiceSettings.UserName = dialog.User;
            }
            return true;
        }

        private void triggerControl_OnActiveStateChanged(bool state)
        {
            if (Job == null)
                return;

            // The job is active only if the trigger is on and the user may start and stop jobs.
            Job.Activ = state && isStartStopAccessAllowed;

            exportPathButton.Enabled = state && isModifyAccessAllowed;
            createExportFolderEditor.Enabled = state && isModifyAccessAllowed;
            timestampPostEditor.Enabled = state && isModifyAccessAllowed;

            // Inactive or read-only jobs are always valid. Otherwise the export settings decide.
            if (!state || !isModifyAccessAllowed)
                IsValid = true;
            else
                IsValid = AreLayoutSettingsValid;

            FireSettingsChanged();
        }

        private void triggerControl_OnValueChanged(AutomaticTriggerSettings settings)
        {
            if (settings == null || Job == null)
                return;

            // The trigger is created on first edit if the job has none.
            Job.Trigger = Job.Trigger ?? new AutomaticJobTrigger();

            Job.Trigger.EventPeriod = settings.EventKey;

            // Null values become 0 here, whereas UpdateUISettings shows a repeat of 1 for a
            // missing trigger.
            Job.Trigger.Interval = (short)(settings.RepeatAll == null ? 0 : settings.RepeatAll);
            Job.Trigger.Day = (short)(settings.StartDay == null ? 0 : settings.StartDay);
            Job.Trigger.Month = (short)(settings.StartMonth == null ? 0 : settings.StartMonth);
            if (settings.StartTime != null)
            {
                DateTime? time = settings.StartTime;
                // Keeps only the time of day by formatting it as HH:mm:ss and parsing it back. For
                // example, 14:05:09 gives Hour 14, Min 5, Sec 9, and the date is discarded.
                TimeSpan ts = TimeSpan.Parse(new DateTime(time.Value.Year, time.Value.Month, time.Value.Day,
                                 time.Value.Hour, time.Value.Minute, time.Value.Second).ToString("HH:mm:ss", new System.Globalization.CultureInfo("de-DE")));
                Job.Trigger.Hour = (short)ts.Hours;
                Job.Trigger.Min = (short)ts.Minutes;
                Job.Trigger.Sec = (short)ts.Seconds;
            }
            FireSettingsChanged();
        }


        private void exportPathButton_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog exportFolderBrowserDialog1 = new FolderBrowserDialog())
            {
                exportFolderBrowserDialog1.Description = "Select path for certification Pdf export";
                exportFolderBrowserDialog1.RootFolder = Environment.SpecialFolder.Desktop;

                if (exportFolderBrowserDialog1.ShowDialog(this) == DialogResult.OK)
                {
                    // Choosing a folder marks the control valid without checking format or file
                    // handling.
                    IsValid = true;
                    Job.FilePath = exportFolderBrowserDialog1.SelectedPath;
                    // The UNC form of the path is what IsDirty and IsNetworkIdentityValid test for
                    // a remote share.
                    Job.UncFilePath = ShareCollection.PathToUnc(Job.FilePath);
                    exportPathTextField.Text = Job.FilePath;
                    FireSettingsChanged();
                }
            }
        }

        private void createExportFolderEditor_CheckedChanged(object sender, EventArgs e)
        {
            Job.IsCreateFolder = createExportFolderEditor.Checked;
            FireSettingsChanged();
        }

        private void timestampPostEditor_CheckedChanged(object sender, EventArgs e)
        {
            Job.IsAddTimestamp = timestampPostEditor.Checked;
            FireSettingsChanged();
        }

        protected override void Dispose(bool disposing)
        {
            // Designer-created components are disposed only on an explicit Dispose, not during
            // finalization.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The trigger control hides the start-day and start-time panels. The path
        /// text box is disabled, so the path can only be set through the button. The handlers wired
        /// here write back into Job.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance exportPathLabelAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance directoryPerDeviceLabelAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance postFixLabelAppearance = new Infragistics.Win.Appearance();
            this.triggerControl = new AutomaticTriggerControl();
            this.exportPathLabel = new UltraLabel();
            this.exportPathButton = new UltraButton();
            this.exportPathTextField = new UltraTextEditor();
            this.directoryPerDeviceLabel = new UltraLabel();
            this.createExportFolderEditor = new UltraCheckEditor();
            this.postFixLabel = new UltraLabel();
            this.timestampPostEditor = new UltraCheckEditor();
            ((ISupportInitialize)(this.exportPathTextField)).BeginInit();
            ((ISupportInitialize)(this.createExportFolderEditor)).BeginInit();
            ((ISupportInitialize)(this.timestampPostEditor)).BeginInit();
            this.SuspendLayout();
            // 
            // triggerControl
            // 
            this.triggerControl.IsActiv = true;
            this.triggerControl.IsAdditionalExternTriggerAllowed = true;
            this.triggerControl.IsEvendPeriodPanelEnabled = true;
            this.triggerControl.IsEvendPeriodPanelVisible = true;
            this.triggerControl.IsExternTriggerAllowed = true;
            this.triggerControl.IsRepeatAllPanelEnabled = true;
            this.triggerControl.IsRepeatAllPanelVisible = true;
            this.triggerControl.IsStartDayPanelVisible = false;
            this.triggerControl.IsStartTimePanelVisible = false;
            this.triggerControl.Location = new System.Drawing.Point(0, 0);
            this.triggerControl.Margin = new Padding(4);
            this.triggerControl.Name = "triggerControl";
            this.triggerControl.Size = new System.Drawing.Size(575, 105);
            this.triggerControl.TabIndex = 0;
            this.triggerControl.OnValueChanged += new AutomaticTriggerControl.OnValueChangedDelegate(this.triggerControl_OnValueChanged);
            this.triggerControl.OnActiveStateChanged += new AutomaticTriggerControl.OnActiveStateChangedDelegate(this.triggerControl_OnActiveStateChanged);
            // 
            // exportPathLabel
            // 
            exportPathLabelAppearance.TextVAlignAsString = "Middle";
            this.exportPathLabel.Appearance = exportPathLabelAppearance;
            this.exportPathLabel.Location = new System.Drawing.Point(16, 111);
            this.exportPathLabel.Name = "exportPathLabel";
            this.exportPathLabel.Size = new System.Drawing.Size(87, 23);
            this.exportPathLabel.TabIndex = 18;
            this.exportPathLabel.Text = "Export Path:";
            // 
            // exportPathButton
            // 
            this.exportPathButton.Location = new System.Drawing.Point(522, 110);
            this.exportPathButton.Name = "exportPathButton";
            this.exportPathButton.Size = new System.Drawing.Size(27, 23);
            this.exportPathButton.TabIndex = 25;
            this.exportPathButton.Text = "...";
            this.exportPathButton.Click += new EventHandler(this.exportPathButton_Click);
            // 
            // exportPathTextField
            // 
            this.exportPathTextField.Enabled = false;
            this.exportPathTextField.Location = new System.Drawing.Point(120, 111);
            this.exportPathTextField.Name = "exportPathTextField";
            this.exportPathTextField.Size = new System.Drawing.Size(396, 21);
            this.exportPathTextField.TabIndex = 24;
            // 
            // directoryPerDeviceLabel
            // 
            directoryPerDeviceLabelAppearance.TextVAlignAsString = "Middle";
            this.directoryPerDeviceLabel.Appearance = directoryPerDeviceLabelAppearance;
            this.directoryPerDeviceLabel.Location = new System.Drawing.Point(16, 140);
            this.directoryPerDeviceLabel.Name = "directoryPerDeviceLabel";
            this.directoryPerDeviceLabel.Size = new System.Drawing.Size(102, 23);
            this.directoryPerDeviceLabel.TabIndex = 26;
            this.directoryPerDeviceLabel.Text = "Export Folder:";
            // 
            // createExportFolderEditor
            // 
            this.createExportFolderEditor.Checked = true;
            this.createExportFolderEditor.CheckState = CheckState.Checked;
            this.createExportFolderEditor.Location = new System.Drawing.Point(120, 143);
            this.createExportFolderEditor.Name = "createExportFolderEditor";
            this.createExportFolderEditor.Size = new System.Drawing.Size(396, 20);
            this.createExportFolderEditor.TabIndex = 27;
            this.createExportFolderEditor.Text = "Create export folder for every device";
            this.createExportFolderEditor.CheckedChanged += new EventHandler(this.createExportFolderEditor_CheckedChanged);
            // 
            // postFixLabel
            // 
            postFixLabelAppearance.TextVAlignAsString = "Middle";
            this.postFixLabel.Appearance = postFixLabelAppearance;
            this.postFixLabel.Location = new System.Drawing.Point(16, 169);
            this.postFixLabel.Name = "postFixLabel";
            this.postFixLabel.Size = new System.Drawing.Size(102, 23);
            this.postFixLabel.TabIndex = 28;
            this.postFixLabel.Text = "Timestamp:";
            // 
            // timestampPostEditor
            // 
            this.timestampPostEditor.Location = new System.Drawing.Point(120, 172);
            this.timestampPostEditor.Name = "timestampPostEditor";
            this.timestampPostEditor.Size = new System.Drawing.Size(396, 20);
            this.timestampPostEditor.TabIndex = 29;
            this.timestampPostEditor.Text = "Append timestamp at the end of the file name.";
            this.timestampPostEditor.CheckedChanged += new EventHandler(this.timestampPostEditor_CheckedChanged);
            // 
            // AutomaticCertificationJobControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.Controls.Add(this.timestampPostEditor);
            this.Controls.Add(this.postFixLabel);
            this.Controls.Add(this.createExportFolderEditor);
            this.Controls.Add(this.directoryPerDeviceLabel);
            this.Controls.Add(this.exportPathButton);
            this.Controls.Add(this.exportPathTextField);
            this.Controls.Add(this.exportPathLabel);
            this.Controls.Add(this.triggerControl);
            this.Margin = new Padding(4);
            this.Name = "AutomaticCertificationJobControl";
            this.Size = new System.Drawing.Size(578, 246);
            ((ISupportInitialize)(this.exportPathTextField)).EndInit();
            ((ISupportInitialize)(this.createExportFolderEditor)).EndInit();
            ((ISupportInitialize)(this.timestampPostEditor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
