/*
 * Edits the settings of one binary export job per device: when it runs (through the embedded
 * trigger control), which data time span it covers and which .fdm file it writes. Initialize loads
 * the job for a device from the database, or creates a new one, and pushes its trigger and fields
 * into the editors through UpdateUISettings and UpdateUI. Reload repeats that load when a change
 * event names a binary export job for the same device. Each editor's change handler writes its
 * value back into Job and calls FireSettingsChanged, while a clone kept in ReferenceJob lets
 * IsDirty tell edited state from loaded state. IsValid and the warning icon track whether the
 * chosen file path is usable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Resources.Automatic;
using Jalvirio.Shared.File;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using RenbeTra.SmartFieldPackEditor.Duration;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
    public class AutomaticBinaryExportJobControl : AutomaticControlBase
    {
        #region const
        /// <summary>
        /// InitTimeSpanEditorUI replaces the x inside the quoted literal with a localized singular
        /// or plural day word.
        /// </summary>
        private const string DefaultTimeSpanFormat = "d 'x' h:m:s";
        #endregion

        #region variables
        /// <summary>
        /// Backing field of Job; only the Job setter writes it, so ReferenceJob is refreshed with
        /// every assignment.
        /// </summary>
        private AutomaticBinaryExportJob binaryExportJob;
        /// <summary>
        /// Device the current Job was loaded for; both Initialize overloads compare it by reference
        /// to skip reloading when called again for the same device.
        /// </summary>
        private IDevice deviceRef;

        /// <summary>
        /// Both flags start false until SetModifyAccess and SetStartStopAccess are called, and
        /// TriggerControlOnActiveStateChanged combines them with the active state.
        /// </summary>
        private bool isModifyAccessAllowed;
        private bool isStartStopAccessAllowed;

        private IContainer components;
        private AutomaticTriggerControl triggerControl;
        private UltraLabel timeSpanLabel;
        private TimeSpanEditor timeSpanEditor;
        private UltraLabel filePathLabel;
        private UltraComboEditor filePathEditor;
        private UltraButton filePathButton;
        private UltraPictureBox filePathPicBox;
        private UltraComboEditor _timeSpanTypeEditor;
        private UltraLabel _customTimeSpanLabel;
        #endregion

        #region constructor
        public AutomaticBinaryExportJobControl()
        {
            InitializeComponent();

            // Runs after InitializeComponent because it replaces the designer's placeholder combo
            // items and label texts with resource strings.
            InitializeUI();
        }

        private void InitializeUI()
        {
            InitTimeSpanTypeEditor();
            InitTimeSpanEditorUI();
            InitEditorLabelUI();
        }

        private void InitEditorLabelUI()
        {
            timeSpanLabel.Text = Resources.Automatic.Resources.StrTimeSpan;
            _customTimeSpanLabel.Text = Resources.Automatic.Resources.Period;
            filePathLabel.Text = Resources.Automatic.Resources.Str_FilePath;
        }

        private void InitTimeSpanTypeEditor()
        {
            // Clearing drops the designer items, whose data values are plain strings, so every
            // item's DataValue is a TimeSpanType, as the cast in TimeSpanTypeEditorOnValueChanged
            // and the comparison in SetTimeSpanTypeInEditor need. Custom must stay first because
            // IsCustomTimeSpanSelected tests index 0.
            _timeSpanTypeEditor.Items.Clear();
            _timeSpanTypeEditor.Items.Add(new ValueListItem(TimeSpanType.Custom, Resources.Automatic.Resources.TimeSpanTypeCustom));
            _timeSpanTypeEditor.Items.Add(new ValueListItem(TimeSpanType.LastMonth, Resources.Automatic.Resources.TimeSpanTypeLastMonth));
            _timeSpanTypeEditor.Items.Add(new ValueListItem(TimeSpanType.LastYear, Resources.Automatic.Resources.TimeSpanTypeLastYear));
            _timeSpanTypeEditor.SelectedIndex = 0;
        }

        private void UpdateUISettings()
        {
            // A job with a negative Id takes its trigger settings from the current user period.
            // Otherwise they are rebuilt from the stored trigger; with no trigger the defaults are
            // an interval of 1, day and month 0 and a start time of midnight. Only the hour,
            // minute and second of StartTime carry information.
            AutomaticTriggerSettings settings = Job.Id < 0 ? GetTriggerSettingsByTimeSlot(false, UserPeriod) : new AutomaticTriggerSettings
                                                                                                               {
                                                                                                                   EventKey = Job.Trigger != null ? Job.Trigger.EventPeriod : default(AutomaticTriggerTimeEvents),
                                                                                                                   RepeatAll = Job.Trigger != null ? (int?)Job.Trigger.Interval : 1,
                                                                                                                   StartDay = Job.Trigger != null ? Job.Trigger.Day : (short?)0,
                                                                                                                   StartMonth = Job.Trigger != null ? Job.Trigger.Month : (short?)0,
                                                                                                                   StartTime = new DateTime(2009, 1, 1, Job.Trigger != null ? Job.Trigger.Hour : 0, Job.Trigger != null ? Job.Trigger.Min : 0, Job.Trigger != null ? Job.Trigger.Sec : 0),
                                                                                                                   IsActiv = Job.Activ
                                                                                                               };
            // External triggers are switched off for this job type whichever branch built the
            // settings, matching the designer setup of the trigger control.
            settings.CanExtern = false;
            settings.CanAdditionalExtern = false;
            UpdateSafeUI(settings);
        }

        private bool IsTimeSpanActiv
        {
            get
            {
                // The time span editors are usable only for an active job whose trigger exists and
                // is not the external event.
                return Job != null && (Job.Trigger != null && (Job.Activ && (Job.Trigger.EventPeriod != AutomaticTriggerTimeEvents.Extern)));
            }
        }

        private void InitTimeSpanEditorUI()
        {
            // A value of 2 days or more uses StrDays, while 0 or 1 day uses StrDay, since only
            // Days > 1 picks the plural.
            if (((TimeSpan)timeSpanEditor.Value).Days > 1)
                timeSpanEditor.CustomFormat = DefaultTimeSpanFormat.Replace("x", Resources.Automatic.Resources.StrDays);
            else
                timeSpanEditor.CustomFormat = DefaultTimeSpanFormat.Replace("x", Resources.Automatic.Resources.StrDay);
        }

        private IOptionService OptionService { get; set; }

        private bool IsFilePathEditorValid
        {
            get
            {
                // Accepts a path only when its directory exists and its extension is .fdm in any
                // letter case. For example C:\exports\run.FDM passes if C:\exports exists, while
                // C:\exports\run.txt or a bare file name fails. The Path calls can throw on
                // illegal characters, and FilePathEditorOnValueChanged catches that.
                return (!string.IsNullOrEmpty(filePathEditor.Text) 
                    && Directory.Exists(Path.GetDirectoryName(filePathEditor.Text)) 
                    && !string.IsNullOrEmpty(Path.GetExtension(filePathEditor.Text))
                    && Path.GetExtension(filePathEditor.Text).Equals(".fdm", StringComparison.OrdinalIgnoreCase));
            }
        }

        private bool IsCustomTimeSpanSelected
        {
            get
            {
                // Depends on Custom being the first item added in InitTimeSpanTypeEditor.
                return _timeSpanTypeEditor.SelectedIndex == 0;
            }
        }

        private void SetTimeSpanTypeInEditor(TimeSpanType type)
        {
            foreach (ValueListItem item in _timeSpanTypeEditor.Items)
            {
                if (object.Equals(item.DataValue, type))
                {
                    _timeSpanTypeEditor.SelectedItem = item;
                    return;
                }
            }

            // A type not present in the list falls back to the first item, Custom.
            _timeSpanTypeEditor.SelectedIndex = 0;
        }
        #endregion

        #region overrides
        protected override void UpdateUI(AutomaticTriggerSettings triggerSettings)
        {
            // An empty stored span becomes ten minutes, the designer's initial editor value, so
            // TimeSpan.Parse below always gets text.
            if (string.IsNullOrEmpty(Job.TimeSpan))
                Job.TimeSpan = "00.00:10:00";

            SetTimeSpanTypeInEditor(Job.TimeSpanType);
            timeSpanEditor.Value = TimeSpan.Parse(Job.TimeSpan);
            timeSpanEditor.Enabled = _customTimeSpanLabel.Enabled = IsTimeSpanActiv && IsCustomTimeSpanSelected;
            _timeSpanTypeEditor.Enabled = IsTimeSpanActiv;
            
            // The combo is refilled from the export file history on each update; without an option
            // service it stays empty.
            filePathEditor.Items.Clear();
            if (OptionService != null) 
                foreach (String item in OptionService.ExportBinaryFileHistory) filePathEditor.Items.Add(item);

            if (!string.IsNullOrEmpty(Job.DirName))
            {
                // A job with a directory gets its full path selected. A negative index from
                // FindString is the not-found case, and then the path is appended to the list
                // before it is selected.
                filePathEditor.SelectedIndex = filePathEditor.Items.ValueList.FindString(Path.Combine(Job.DirName, Job.FileName));

                if (filePathEditor.SelectedIndex < 0)
                {
                    filePathEditor.Items.Add(Path.Combine(Job.DirName, Job.FileName));
                    filePathEditor.SelectedIndex = filePathEditor.Items.ValueList.FindString(Path.Combine(Job.DirName, Job.FileName));
                }
            }
            else if (filePathEditor.Items.Count > 0)
            {
                // A job without a directory adopts the first history entry as its file and
                // directory.
                Job.FileName = Path.GetFileName(filePathEditor.Items[0].DataValue as string);
                Job.DirName = Path.GetDirectoryName(filePathEditor.Items[0].DataValue as string);
                filePathEditor.SelectedIndex = 0;
            }
            else
            {
                // With no history and no directory, the job's file fields are set to empty
                // strings.
                Job.FileName = string.Empty;
                Job.DirName = string.Empty;
            }

            // TriggerControl
            triggerControl.UpdateUISettings(triggerSettings);
        }

        /// <summary>
        /// Synchronized locks on the control instance, so Reload, the Initialize overloads, the Job
        /// getter and the handlers marked this way do not run interleaved.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override void Reload(AutomaticChangeEventArgs evtArgs, object sender)
        {
            // Ignores events this control raised itself and events arriving before any job is
            // loaded.
            if ((ReferenceEquals(sender, this)) || (evtArgs == null) || (Job == null))
                return;

            // Reacts only when one of the event's jobs is exactly an AutomaticBinaryExportJob for
            // the same device, compared by DatabaseId; the exact type test excludes subclasses.
            if (!evtArgs.Jobs.Exists(j => 
                j.GetType() == typeof(AutomaticBinaryExportJob) &&
                ((AutomaticBinaryExportJob) j).Device != null && Job.Device != null &&
                Job.Device.DatabaseId == ((AutomaticBinaryExportJob)j).Device.DatabaseId))
                return;

            switch (evtArgs.Event)
            {
                // Stopped only clears the active flag on the current job, without reloading and
                // without resetting ReferenceJob. Created, Update and Started reload the job from
                // the database or start a new one, and any other event value throws.
                case AutomaticChangeEvents.Stopped: Job.Activ = false; break;
                case AutomaticChangeEvents.Created:
                case AutomaticChangeEvents.Update:
                case AutomaticChangeEvents.Started: Job = LoadAutomaticJobByHostAndDevice<AutomaticBinaryExportJob>(Job.Device)
                                                          ?? new AutomaticBinaryExportJob(Job.Device);
                    break;
                default: throw new ArgumentOutOfRangeException();
            }

            if (Job == null) throw new NullReferenceException("AutomaticBinaryExportJobControl.Reload Job is null.");
            UpdateUISettings();
        }
        #endregion

        #region public methods & properties
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Initialize(IDatabaseService databaseService, IOptionService optService, IDevice device)
        {
            // The database and option services are refreshed on every call, even when the early
            // return below keeps the loaded job and its edits.
            Initialize(databaseService);
            OptionService = optService;

            if ((Job != null) && (device == deviceRef))
                return;

            deviceRef = device;
            Job = LoadAutomaticJobByHostAndDevice<AutomaticBinaryExportJob>(device)
                  ?? new AutomaticBinaryExportJob(device);

            UpdateUISettings();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Initialize(IDatabaseService databaseService, IDevice device, IOptionService optService, IList<IPeriod> timeSlots, string file, string path)
        {
            if (timeSlots == null) throw new ArgumentNullException("timeSlots");
            
            Initialize(databaseService);
            OptionService = optService;

            if ((Job != null) && (device == deviceRef))
                return;

            deviceRef = device;
            Job = LoadAutomaticJobByHostAndDevice<AutomaticBinaryExportJob>(device) ?? new AutomaticBinaryExportJob(device);

            // When the time slots differ from UserPeriod, the first slot becomes the period that
            // UpdateUISettings uses for a job with a negative Id.
            if (HasPeriodChanged(timeSlots, UserPeriod)) UserPeriod = timeSlots[0];
            
            // The file and directory arguments only seed a job with a negative Id; any other job
            // keeps its own path.
            if (Job != null && Job.Id < 0)
            {
                Job.FileName = file;
                Job.DirName = path;
            }
            UpdateUISettings();
        }

        public AutomaticBinaryExportJob Job 
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return binaryExportJob; } 
            private set
            {
                binaryExportJob = value;
                // The value must not be null, since it is cloned here. The clone is the baseline
                // IsDirty compares against, so each reload through this setter clears the dirty
                // state.
                ReferenceJob = (IAutomaticJob) (binaryExportJob.Clone());
            }
        }

        public bool IsValid { get; private set; }

        /// <summary>
        /// Also reports dirty while the export path is a remote UNC path and no network identity
        /// exists.
        /// </summary>
        public bool IsDirty { get { return !ReferenceJob.Equals(Job) || (IsRemoteUNCPath(Job.UNCFilePath) && !ExistsNetworkIdentity); } }

        public void SetModifyAccess(bool isAllowed)
        {
            isModifyAccessAllowed = isAllowed;
            triggerControl.SetModifyAccess(isAllowed);
            // Each editor's state is ANDed with its current one, so this call can only disable
            // editors. Re-enabling happens in TriggerControlOnActiveStateChanged, which reads the
            // stored flag.
            filePathEditor.Enabled = isModifyAccessAllowed && filePathEditor.Enabled;
            filePathButton.Enabled = isModifyAccessAllowed && filePathButton.Enabled;
            timeSpanEditor.Enabled = isModifyAccessAllowed && timeSpanEditor.Enabled;
            _timeSpanTypeEditor.Enabled = isModifyAccessAllowed && _timeSpanTypeEditor.Enabled;
            
        }

        public void SetStartStopAccess(bool isAllowed)
        {
            isStartStopAccessAllowed = isAllowed;
            triggerControl.SetStartStopAccess(isAllowed);
        }

        public bool IsNetworkIdentityValid()
        {
            // Asks for credentials only for an active job writing to a remote UNC path without a
            // network identity. Cancelling or an invalid login returns false. Otherwise the
            // service settings are loaded from the database when none exist yet, and they receive
            // the entered user name and password.
            if (Job.Activ && IsRemoteUNCPath(Job.UNCFilePath) && !ExistsNetworkIdentity)
            {
                var dialog = new AutomaticLoginDialog();
                if ((DialogResult.OK != dialog.ShowDialog()) || (!dialog.IsValid)) return false;
                if (ServiceSettings == null)
                    ServiceSettings = ServiceSettings = (AutomaticServiceSettings)DatabaseService.AutomaticDatabaseLayer.GetAutomaticSettings();
                ServiceSettings.Password = dialog.Password;
                ServiceSettings.UserName = dialog.User;
            }

            return true;
        }
        #endregion

        #region public properties
        [Description("Is event period panel visible.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Properties")]
        [Browsable(true)]
        public bool IsFilePathVisible
        {
            get
            {
                return filePathEditor.Visible;
            }
            set
            {
                filePathEditor.Visible = value;
                filePathLabel.Visible = value;
                filePathButton.Visible = value;                

                // Hiding the path hides the warning icon too. Showing the path leaves the icon
                // alone, because its visibility follows IsValid.
                if (!value)
                    filePathPicBox.Visible = false;
            }
        }
        #endregion

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void TriggerControlOnActiveStateChanged(bool state)
        {
            if (Job == null)
                return;

            timeSpanEditor.Enabled = state && isModifyAccessAllowed;
            _timeSpanTypeEditor.Enabled = state && isModifyAccessAllowed;
            // The job is marked active only when start/stop access was granted, even if the
            // trigger control reports active.
            Job.Activ = state && isStartStopAccessAllowed;
            filePathEditor.Enabled = state && isModifyAccessAllowed;
            filePathButton.Enabled = state && isModifyAccessAllowed;
            // An inactive job needs no file, so it counts as valid. An active job with a bad path
            // becomes invalid, and an active job with a good path keeps its previous IsValid.
            if (!state)
                IsValid = true;
            else if (!IsFilePathEditorValid)
                IsValid = false;

            if (IsFilePathVisible) 
                filePathPicBox.Visible = !IsValid;

            FireSettingsChanged();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void TimeSpanEditorOnValueChanged(object sender, EventArgs e)
        {
            if (Job == null)
                return;

            InitTimeSpanEditorUI();
            // Stores the span in TimeSpan's default text form, for example 1.02:00:00 for one day
            // and two hours, which UpdateUI reads back with TimeSpan.Parse.
            Job.TimeSpan = ((TimeSpan)timeSpanEditor.Value).ToString();

            FireSettingsChanged();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void TriggerControlOnValueChanged(AutomaticTriggerSettings settings)
        {
            if ((settings == null) || (Job == null))
                return;

            // Creates a trigger on the first edit, so a job loaded without one can still store
            // settings.
            Job.Trigger = Job.Trigger ?? new AutomaticJobTrigger();
            Job.Trigger.EventPeriod = settings.EventKey;
            // Missing interval, day and month values from the trigger control become 0.
            Job.Trigger.Interval = (short) (settings.RepeatAll ?? 0);
            Job.Trigger.Day = (short) (settings.StartDay ?? 0);
            Job.Trigger.Month = (short) (settings.StartMonth ?? 0);
            if (settings.StartTime != null)
            {
                DateTime evtTime = (DateTime)settings.StartTime;
                // Only the time of day is kept: a start time of 14:05:30 formats to that text and
                // parses to Hours 14, Minutes 5 and Seconds 30. A null StartTime leaves the stored
                // time unchanged.
                TimeSpan time = TimeSpan.Parse(string.Format("{0:HH:mm:ss}", evtTime));
                Job.Trigger.Hour = (short)time.Hours;
                Job.Trigger.Min = (short)time.Minutes;
                Job.Trigger.Sec = (short)time.Seconds;
            }

            // enable/disable evendPeriodPanels
            timeSpanEditor.Enabled = _customTimeSpanLabel.Enabled = IsTimeSpanActiv && IsCustomTimeSpanSelected;
            _timeSpanTypeEditor.Enabled = IsTimeSpanActiv;

            FireSettingsChanged();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void FilePathButtonOnClick(object sender, EventArgs e)
        {
            var fileDialog = new SaveFileDialog
                                 {
                                     Filter = string.Format("FDM {0} (*.fdm)|*.fdm", Resources.Automatic.Resources.Str_Files)
                                 };

            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                filePathEditor.Items.Add(fileDialog.FileName);
                // The new path is appended and selected as the last item. This changes the
                // editor's value, so FilePathEditorOnValueChanged validates the path and copies it
                // into Job. FireSettingsChanged below runs even when the dialog was cancelled.
                filePathEditor.SelectedIndex = filePathEditor.Items.Count - 1;
            }

            FireSettingsChanged();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void FilePathEditorOnValueChanged(object sender, EventArgs e)
        {
            if (Job == null) return;
            
            try
            {
                // An invalid path returns before FireSettingsChanged, so no settings change is
                // raised. The warning icon shows only for an active job.
                if (!IsFilePathEditorValid)
                {
                    IsValid = false;
                    filePathPicBox.Visible = Job.Activ;
                    return;
                }
                else
                {
                    IsValid = true;
                    filePathPicBox.Visible = false;
                    Job.FileName = Path.GetFileName(filePathEditor.Text);
                    // DirName keeps a trailing separator, so C:\exports\run.fdm yields FileName
                    // run.fdm and DirName C:\exports\. The UNC form is derived from that
                    // directory, and the full path goes into the file history.
                    Job.DirName = Path.GetDirectoryName(filePathEditor.Text) + Path.DirectorySeparatorChar;
                    Job.UNCFilePath = ShareCollection.PathToUnc(Job.DirName);
                    OptionService.AddToBinaryExportFileHistory(Path.Combine(Job.DirName, Job.FileName));
                }
            }
            catch (Exception)
            {
                IsValid = false;
                filePathPicBox.Visible = true;
            }

            FireSettingsChanged();
        }

        private void TimeSpanTypeEditorOnValueChanged(object sender, EventArgs e)
        {
            if (Job == null) return;

            // SelectedItem must hold a TimeSpanType, which InitTimeSpanTypeEditor ensures by
            // replacing the designer's string items. Only Custom enables the duration editor; Last
            // Month and Last Year leave it disabled.
            Job.TimeSpanType = (TimeSpanType)_timeSpanTypeEditor.SelectedItem.DataValue;
            timeSpanEditor.Enabled = _customTimeSpanLabel.Enabled = IsTimeSpanActiv && IsCustomTimeSpanSelected;
            _timeSpanTypeEditor.Enabled = IsTimeSpanActiv;

            FireSettingsChanged();
        }

        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit Dispose call, not when
            // disposing is false.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutomaticBinaryExportJobControl));
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            this.timeSpanLabel = new Infragistics.Win.Misc.UltraLabel();
            this.timeSpanEditor = new RenbeTra.SmartFieldPackEditor.Duration.TimeSpanEditor();
            this.triggerControl = new Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticTriggerControl();
            this.filePathLabel = new Infragistics.Win.Misc.UltraLabel();
            this.filePathEditor = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.filePathButton = new Infragistics.Win.Misc.UltraButton();
            this.filePathPicBox = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this._timeSpanTypeEditor = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this._customTimeSpanLabel = new Infragistics.Win.Misc.UltraLabel();
            ((System.ComponentModel.ISupportInitialize)(this.timeSpanEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.filePathEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._timeSpanTypeEditor)).BeginInit();
            this.SuspendLayout();
            // 
            // timeSpanLabel
            // 
            appearance1.TextVAlignAsString = "Middle";
            this.timeSpanLabel.Appearance = appearance1;
            this.timeSpanLabel.Location = new System.Drawing.Point(16, 111);
            this.timeSpanLabel.Name = "timeSpanLabel";
            this.timeSpanLabel.Size = new System.Drawing.Size(100, 20);
            this.timeSpanLabel.TabIndex = 1;
            this.timeSpanLabel.Text = "Daten Zeitbereich:";
            // 
            // timeSpanEditor
            // 
            this.timeSpanEditor.CustomFormat = "\'                     \' d \'Tage\' h:m:s";
            this.timeSpanEditor.FixedWidth = false;
            this.timeSpanEditor.Format = RenbeTra.SmartFieldPackEditor.Duration.TimeSpanEditor.TimeSpanEditorFormat.DaysToSeconds;
            this.timeSpanEditor.Location = new System.Drawing.Point(401, 111);
            this.timeSpanEditor.MaxDuration = System.TimeSpan.Parse("62.00:00:00");
            this.timeSpanEditor.MinDuration = System.TimeSpan.Parse("00:01:00");
            this.timeSpanEditor.Name = "timeSpanEditor";
            this.timeSpanEditor.ShowUpDown = true;
            this.timeSpanEditor.Size = new System.Drawing.Size(170, 21);
            this.timeSpanEditor.TabIndex = 4;
            this.timeSpanEditor.TabKeyNavigationMode = RenbeTra.SmartFieldPackEditor.FieldPackEditor.TabKeyNavigationModes.EachField;
            this.timeSpanEditor.Value = System.TimeSpan.Parse("00:10:00");
            this.timeSpanEditor.ValueChanged += new System.EventHandler(this.TimeSpanEditorOnValueChanged);
            // 
            // triggerControl
            // 
            this.triggerControl.IsActiv = true;
            this.triggerControl.IsAdditionalExternTriggerAllowed = false;
            this.triggerControl.IsEvendPeriodPanelEnabled = true;
            this.triggerControl.IsEvendPeriodPanelVisible = true;
            this.triggerControl.IsExternTriggerAllowed = false;
            this.triggerControl.IsRepeatAllPanelEnabled = true;
            this.triggerControl.IsRepeatAllPanelVisible = true;
            this.triggerControl.IsStartDayPanelVisible = false;
            this.triggerControl.IsStartTimePanelVisible = false;
            this.triggerControl.Location = new System.Drawing.Point(0, 0);
            this.triggerControl.Margin = new System.Windows.Forms.Padding(4);
            this.triggerControl.Name = "triggerControl";
            this.triggerControl.Size = new System.Drawing.Size(575, 105);
            this.triggerControl.TabIndex = 0;
            this.triggerControl.OnValueChanged += new Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticTriggerControl.OnValueChangedDelegate(this.TriggerControlOnValueChanged);
            this.triggerControl.OnActiveStateChanged += new Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticTriggerControl.OnActiveStateChangedDelegate(this.TriggerControlOnActiveStateChanged);
            // 
            // filePathLabel
            // 
            appearance2.TextVAlignAsString = "Middle";
            this.filePathLabel.Appearance = appearance2;
            this.filePathLabel.Location = new System.Drawing.Point(16, 140);
            this.filePathLabel.Name = "filePathLabel";
            this.filePathLabel.Size = new System.Drawing.Size(103, 23);
            this.filePathLabel.TabIndex = 5;
            this.filePathLabel.Text = "File path:";
            // 
            // filePathEditor
            // 
            this.filePathEditor.Location = new System.Drawing.Point(120, 140);
            this.filePathEditor.Name = "filePathEditor";
            this.filePathEditor.Size = new System.Drawing.Size(413, 21);
            this.filePathEditor.TabIndex = 7;
            this.filePathEditor.ValueChanged += new System.EventHandler(this.FilePathEditorOnValueChanged);
            // 
            // filePathButton
            // 
            this.filePathButton.Location = new System.Drawing.Point(547, 140);
            this.filePathButton.Name = "filePathButton";
            this.filePathButton.Size = new System.Drawing.Size(25, 23);
            this.filePathButton.TabIndex = 8;
            this.filePathButton.Text = "...";
            this.filePathButton.Click += new System.EventHandler(this.FilePathButtonOnClick);
            // 
            // filePathPicBox
            // 
            this.filePathPicBox.BorderShadowColor = System.Drawing.Color.Empty;
            this.filePathPicBox.Image = ((object)(resources.GetObject("filePathPicBox.Image")));
            this.filePathPicBox.Location = new System.Drawing.Point(96, 143);
            this.filePathPicBox.Name = "filePathPicBox";
            this.filePathPicBox.Size = new System.Drawing.Size(20, 20);
            this.filePathPicBox.TabIndex = 6;
            this.filePathPicBox.Visible = false;
            // 
            // _timeSpanTypeEditor
            // 
            this._timeSpanTypeEditor.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            valueListItem1.DataValue = "ValueListItem0";
            valueListItem1.DisplayText = "Custom";
            valueListItem2.DataValue = "ValueListItem1";
            valueListItem2.DisplayText = "Last Month";
            valueListItem3.DataValue = "ValueListItem2";
            valueListItem3.DisplayText = "Last Year";
            this._timeSpanTypeEditor.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2,
            valueListItem3});
            this._timeSpanTypeEditor.Location = new System.Drawing.Point(120, 110);
            this._timeSpanTypeEditor.Name = "_timeSpanTypeEditor";
            this._timeSpanTypeEditor.Size = new System.Drawing.Size(170, 21);
            this._timeSpanTypeEditor.TabIndex = 2;
            this._timeSpanTypeEditor.ValueChanged += new System.EventHandler(this.TimeSpanTypeEditorOnValueChanged);
            // 
            // _customTimeSpanLabel
            // 
            appearance3.TextVAlignAsString = "Middle";
            this._customTimeSpanLabel.Appearance = appearance3;
            this._customTimeSpanLabel.Location = new System.Drawing.Point(305, 110);
            this._customTimeSpanLabel.Name = "_customTimeSpanLabel";
            this._customTimeSpanLabel.Size = new System.Drawing.Size(87, 23);
            this._customTimeSpanLabel.TabIndex = 3;
            this._customTimeSpanLabel.Text = "Timespan:";
            // 
            // AutomaticBinaryExportJobControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScrollMinSize = new System.Drawing.Size(577, 173);
            this.Controls.Add(this._customTimeSpanLabel);
            this.Controls.Add(this._timeSpanTypeEditor);
            this.Controls.Add(this.filePathPicBox);
            this.Controls.Add(this.filePathButton);
            this.Controls.Add(this.filePathEditor);
            this.Controls.Add(this.filePathLabel);
            this.Controls.Add(this.timeSpanEditor);
            this.Controls.Add(this.timeSpanLabel);
            this.Controls.Add(this.triggerControl);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "AutomaticBinaryExportJobControl";
            this.Size = new System.Drawing.Size(577, 173);
            ((System.ComponentModel.ISupportInitialize)(this.timeSpanEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.filePathEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._timeSpanTypeEditor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
