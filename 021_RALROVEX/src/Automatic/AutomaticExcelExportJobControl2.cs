using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Shared.Serialization;
using RenbeTra.SmartFieldPackEditor.Duration;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
    using Resources = Jalvirio.Fdm.Common.Resources.Automatic.Resources;

    /// <summary>
    /// Editor of an <see cref="AutomaticExcelExportJob"/>: schedule, export file, file format and size, file handling,
    /// exported contents (values, events) and time span of the template's Excel/CSV export.
    /// </summary>
    public class AutomaticExcelExportJobControl2 : AutomaticControlBase
    {
        private const string DefaultTimeSpan = "00.00:10:00";

        private AutomaticExcelExportJob _job;
        private IVisualizationTemplate _templateRef;
        private bool _isModifyAccessAllowed;
        private bool _isStartStopAccessAllowed;

        private readonly AutomaticTriggerControl _triggerControl = new AutomaticTriggerControl();
        private readonly UltraLabel _filePathLabel = new UltraLabel();
        private readonly UltraTextEditor _filePathEditor = new UltraTextEditor();
        private readonly UltraButton _filePathButton = new UltraButton();
        private readonly UltraLabel _fileNameLabel = new UltraLabel();
        private readonly UltraTextEditor _fileNameEditor = new UltraTextEditor();
        private readonly UltraLabel _fileFormatLabel = new UltraLabel();
        private readonly UltraComboEditor _fileFormatEditor = new UltraComboEditor();
        private readonly UltraLabel _maxFileSizeLabel = new UltraLabel();
        private readonly UltraComboEditor _maxFileSizeEditor = new UltraComboEditor();
        private readonly UltraLabel _fileHandlingLabel = new UltraLabel();
        private readonly UltraComboEditor _fileHandlingEditor = new UltraComboEditor();
        private readonly UltraCheckEditor _valuesEditor = new UltraCheckEditor();
        private readonly UltraCheckEditor _eventsEditor = new UltraCheckEditor();
        private readonly UltraLabel _timeSpanLabel = new UltraLabel();
        private readonly TimeSpanEditor _timeSpanEditor = new TimeSpanEditor();

        public AutomaticExcelExportJobControl2()
        {
            _filePathLabel.Text = Resources.Str_FilePath;
            _filePathButton.Text = "...";
            _fileNameLabel.Text = Resources.StrFileName;
            _fileFormatLabel.Text = Resources.Str_FileFormat;
            _fileFormatEditor.Items.Add(new ValueListItem(FileFormatType.CSV, Resources.StrCSVExportFormatText));
            _fileFormatEditor.Items.Add(new ValueListItem(FileFormatType.CSVEnergyMonitoring, Resources.StrCSVEnergyExportFormatText));
            _fileFormatEditor.Items.Add(new ValueListItem(FileFormatType.Excel2003, Resources.StrXlsExportFormatText));
            _maxFileSizeLabel.Text = Resources.StrMaxFileSize;
            _maxFileSizeEditor.Items.Add(new ValueListItem(MaxFileSizeTypes.Unlimited, Jalvirio.Fdm.Common.Resources.Export.Resources.Str_Unlimited));
            _maxFileSizeEditor.Items.Add(new ValueListItem(MaxFileSizeTypes.Size650, Jalvirio.Fdm.Common.Resources.Export.Resources.Str_CD));
            _maxFileSizeEditor.Items.Add(new ValueListItem(MaxFileSizeTypes.Size4500, Jalvirio.Fdm.Common.Resources.Export.Resources.Str_DVD));
            _fileHandlingLabel.Text = Resources.StrFileHandling;
            _fileHandlingEditor.Items.Add(new ValueListItem(ExportFileHandling.New, Resources.Str_Create));
            _fileHandlingEditor.Items.Add(new ValueListItem(ExportFileHandling.Append, Resources.Str_Append));
            _fileHandlingEditor.Items.Add(new ValueListItem(ExportFileHandling.Override, Resources.Str_Override));
            _valuesEditor.Text = Resources.StrValues;
            _eventsEditor.Text = Resources.StrEvents;
            _timeSpanLabel.Text = Resources.StrTimeSpan;

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, AutoSize = true };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            _triggerControl.Dock = DockStyle.Fill;
            layout.Controls.Add(_triggerControl, 0, 0);
            layout.SetColumnSpan(_triggerControl, 3);
            AddRow(layout, 1, _filePathLabel, _filePathEditor, _filePathButton);
            AddRow(layout, 2, _fileNameLabel, _fileNameEditor);
            AddRow(layout, 3, _fileFormatLabel, _fileFormatEditor);
            AddRow(layout, 4, _maxFileSizeLabel, _maxFileSizeEditor);
            AddRow(layout, 5, _fileHandlingLabel, _fileHandlingEditor);
            var contents = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill };
            contents.Controls.AddRange(new Control[] { _valuesEditor, _eventsEditor });
            layout.Controls.Add(contents, 1, 6);
            AddRow(layout, 7, _timeSpanLabel, _timeSpanEditor);
            Controls.Add(layout);

            _triggerControl.OnValueChanged += TriggerControlOnValueChanged;
            _triggerControl.OnActiveStateChanged += TriggerControlOnActiveStateChanged;
            _filePathButton.Click += FilePathButtonOnClick;
            _filePathEditor.ValueChanged += (sender, e) => { if (Job != null) { Job.FilePath = _filePathEditor.Text; UpdateValidity(); } };
            _fileNameEditor.ValueChanged += (sender, e) => { if (Job != null) { Job.FileName = _fileNameEditor.Text; UpdateValidity(); } };
            _fileFormatEditor.ValueChanged += (sender, e) => { if (Job != null && _fileFormatEditor.SelectedItem != null) { Job.FileFormat = (FileFormatType)_fileFormatEditor.SelectedItem.DataValue; UpdateValidity(); } };
            _maxFileSizeEditor.ValueChanged += (sender, e) => { if (Job != null && _maxFileSizeEditor.SelectedItem != null) { Job.MaxFileSize = (MaxFileSizeTypes)_maxFileSizeEditor.SelectedItem.DataValue; FireSettingsChanged(); } };
            _fileHandlingEditor.ValueChanged += (sender, e) => { if (Job != null && _fileHandlingEditor.SelectedItem != null) { Job.FileHandling = (ExportFileHandling)_fileHandlingEditor.SelectedItem.DataValue; FireSettingsChanged(); } };
            _valuesEditor.CheckedChanged += (sender, e) => { if (Job != null) { Job.ExportValues = SetFlag(Job.ExportValues, ExportTypes.Data, _valuesEditor.Checked); UpdateValidity(); } };
            _eventsEditor.CheckedChanged += (sender, e) => { if (Job != null) { Job.ExportValues = SetFlag(Job.ExportValues, ExportTypes.Events, _eventsEditor.Checked); UpdateValidity(); } };
            _timeSpanEditor.ValueChanged += (sender, e) => { if (Job != null) { Job.TimeSpan = ((TimeSpan)_timeSpanEditor.Value).ToString(); FireSettingsChanged(); } };
        }

        private static void AddRow(TableLayoutPanel layout, int row, Control label, Control editor, Control button = null)
        {
            label.Anchor = AnchorStyles.Left;
            editor.Dock = DockStyle.Fill;
            layout.Controls.Add(label, 0, row);
            layout.Controls.Add(editor, 1, row);
            if (button != null)
            {
                layout.Controls.Add(button, 2, row);
            }
        }

        private static ExportTypes SetFlag(ExportTypes value, ExportTypes flag, bool isSet)
        {
            return isSet ? value | flag : value & ~flag;
        }

        /// <summary>
        /// Excel export job being edited.
        /// </summary>
        public AutomaticExcelExportJob Job
        {
            get { return _job; }
            private set
            {
                _job = value;
                ReferenceJob = (IAutomaticJob)value.Clone();
            }
        }

        private IAccessControlService AccessControl { get; set; }

        private IOptionService OptionService { get; set; }

        public bool IsValid { get; private set; }

        public bool IsDirty
        {
            get { return ReferenceJob != null && (!ReferenceJob.Equals(Job) || (IsRemoteUNCPath(Job.FilePath) && !ExistsNetworkIdentity)); }
        }

        [Description("Is reload allowed.")]
        [Category("Properties")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool IsReloadAllowed { get; set; }

        [Description("Is the file handling visible.")]
        [Category("Properties")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool IsFileHandlingVisible
        {
            get { return _fileHandlingEditor.Visible; }
            set { _fileHandlingEditor.Visible = _fileHandlingLabel.Visible = value; }
        }

        /// <summary>
        /// Loads the job of this host for the template, else takes the given job, else a new one.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Initialize(IDatabaseService databaseService, IVisualizationTemplate template, IOptionService optionService,
            IAccessControlService accessControl, AutomaticExcelExportJob job)
        {
            Initialize(databaseService);
            OptionService = optionService;
            AccessControl = accessControl;
            _templateRef = template;

            AutomaticExcelExportJob tmpJob = LoadAutomaticJobByHostAndTemplate<AutomaticExcelExportJob>(template);
            Job = tmpJob ?? job ?? new AutomaticExcelExportJob(template);

            UpdateUISettings();
        }

        /// <summary>
        /// Loads the job of this host for the template; a new job takes the export wizard's file settings.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Initialize(IDatabaseService databaseService, IVisualizationTemplate template, IOptionService optionService,
            IAccessControlService accessControl, IList<IPeriod> timeSlots, string file, string path, FileFormatType fileFormat,
            MaxFileSizeTypes fileSize, FileExportMode exportMode, ExportTypes exportTypes)
        {
            if (timeSlots == null)
            {
                throw new ArgumentNullException("timeSlots");
            }

            Initialize(databaseService);
            OptionService = optionService;
            AccessControl = accessControl;

            if (Job != null && template == _templateRef)
            {
                return;
            }
            _templateRef = template;

            AutomaticExcelExportJob tmpJob = LoadAutomaticJobByHostAndTemplate<AutomaticExcelExportJob>(template);
            AutomaticExcelExportJob newJob = tmpJob ?? new AutomaticExcelExportJob(template);

            if (HasPeriodChanged(timeSlots, UserPeriod))
            {
                UserPeriod = timeSlots[0];
            }

            if (newJob.Id < 0)
            {
                newJob.FileName = file;
                newJob.FilePath = path;
                newJob.FileFormat = fileFormat;
                newJob.MaxFileSize = fileSize;
                newJob.FileHandling = ToExportFileHandling(exportMode);
                newJob.ExportValues = ToJobExportTypes(exportTypes);
            }
            Job = newJob;

            UpdateUISettings();
        }

        private static ExportFileHandling ToExportFileHandling(FileExportMode exportMode)
        {
            switch (exportMode)
            {
                case FileExportMode.Append:
                    return ExportFileHandling.Append;
                case FileExportMode.Override:
                    return ExportFileHandling.Override;
                case FileExportMode.CreateNew:
                case FileExportMode.SingleFile:
                    return ExportFileHandling.New;
                default:
                    return ExportFileHandling.None;
            }
        }

        /// <summary>
        /// The export wizard names values and events as value history; the service reads the data and event flags.
        /// </summary>
        private static ExportTypes ToJobExportTypes(ExportTypes exportTypes)
        {
            switch (exportTypes)
            {
                case ExportTypes.ValueHistory:
                    return ExportTypes.Data;
                case ExportTypes.ValueHistoryAndEvents:
                    return ExportTypes.All;
                default:
                    return exportTypes;
            }
        }

        /// <summary>
        /// Stores the layout of a job saved before layouts were kept: a job without layout settings gets the
        /// default (empty) layout, serialized the way the print job keeps its layout.
        /// </summary>
        public static void UpdateToLayoutSaving(AutomaticExcelExportJob updateJob, IAccessControlService accessControl)
        {
            if (updateJob == null || updateJob.Id <= 0 || !string.IsNullOrEmpty(updateJob.LayoutSettings))
            {
                return;
            }

            var stream = new MemoryStream();
            new SerializationWriter(stream, new Version(1, 0)).Flush();
            updateJob.LayoutSettings = Convert.ToBase64String(stream.ToArray());
        }

        private void UpdateUISettings()
        {
            AutomaticExcelExportJob job = Job;
            UpdateToLayoutSaving(job, AccessControl);
            AutomaticTriggerSettings settings = job.Id < 0 || job.Trigger == null
                ? GetTriggerSettingsByTimeSlot(false, UserPeriod)
                : new AutomaticTriggerSettings
                    {
                        EventKey = job.Trigger.EventPeriod,
                        RepeatAll = job.Trigger.Interval,
                        StartDay = job.Trigger.Day,
                        StartMonth = job.Trigger.Month,
                        StartTime = new DateTime(2009, 1, 1, job.Trigger.Hour, job.Trigger.Min, job.Trigger.Sec),
                        IsActiv = job.Activ
                    };
            settings.CanExtern = false;
            settings.CanAdditionalExtern = false;
            UpdateSafeUI(settings);
        }

        protected override void UpdateUI(AutomaticTriggerSettings settings)
        {
            AutomaticExcelExportJob job = Job;
            if (string.IsNullOrEmpty(job.TimeSpan))
            {
                job.TimeSpan = DefaultTimeSpan;
            }
            _filePathEditor.Text = job.FilePath ?? string.Empty;
            _fileNameEditor.Text = job.FileName ?? string.Empty;
            Select(_fileFormatEditor, job.FileFormat);
            Select(_maxFileSizeEditor, job.MaxFileSize);
            Select(_fileHandlingEditor, job.FileHandling);
            _valuesEditor.Checked = (job.ExportValues & ExportTypes.Data) == ExportTypes.Data;
            _eventsEditor.Checked = (job.ExportValues & ExportTypes.Events) == ExportTypes.Events;
            _timeSpanEditor.Value = TimeSpan.Parse(job.TimeSpan);
            _triggerControl.UpdateUISettings(settings);
            UpdateValidity();
            EnableEditors(job.Activ);
        }

        private static void Select(UltraComboEditor editor, object value)
        {
            foreach (ValueListItem item in editor.Items)
            {
                if (Equals(item.DataValue, value))
                {
                    editor.SelectedItem = item;
                }
            }
        }

        private void UpdateValidity()
        {
            AutomaticExcelExportJob job = Job;
            IsValid = job == null || !job.Activ
                      || (!string.IsNullOrEmpty(job.FilePath) && !string.IsNullOrEmpty(job.FileName)
                          && (job.FilePath.StartsWith(@"\\") || Directory.Exists(job.FilePath))
                          && job.FileFormat != FileFormatType.None
                          && (job.ExportValues & ExportTypes.All) != ExportTypes.None);
            FireSettingsChanged();
        }

        public void SetModifyAccess(bool isAllowed)
        {
            _isModifyAccessAllowed = isAllowed;
            _triggerControl.SetModifyAccess(isAllowed);
            EnableEditors(Job != null && Job.Activ);
        }

        public void SetStartStopAccess(bool isAllowed)
        {
            _isStartStopAccessAllowed = isAllowed;
            _triggerControl.SetStartStopAccess(isAllowed);
        }

        /// <summary>
        /// Asks for the service's network identity when an active job writes to a share and none is stored yet.
        /// </summary>
        public bool IsNetworkIdentityValid()
        {
            if (Job.Activ && IsRemoteUNCPath(Job.FilePath) && !ExistsNetworkIdentity)
            {
                var dialog = new AutomaticLoginDialog();
                if ((DialogResult.OK != dialog.ShowDialog()) || (!dialog.IsValid))
                {
                    return false;
                }
                if (ServiceSettings == null)
                {
                    ServiceSettings = (AutomaticServiceSettings)DatabaseService.AutomaticDatabaseLayer.GetAutomaticSettings();
                }
                ServiceSettings.Password = dialog.Password;
                ServiceSettings.UserName = dialog.User;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override void Reload(AutomaticChangeEventArgs evtArgs, object sender)
        {
            if (sender == this || !IsReloadAllowed || evtArgs == null || Job == null || Job.Template == null)
            {
                return;
            }

            if (!evtArgs.Jobs.Exists(j => j is AutomaticExcelExportJob && ((AutomaticExcelExportJob)j).Template != null
                && Job.Template.Id == ((AutomaticExcelExportJob)j).Template.Id))
            {
                return;
            }

            switch (evtArgs.Event)
            {
                case AutomaticChangeEvents.Remove:
                    Job.Activ = false;
                    break;
                case AutomaticChangeEvents.Insert:
                case AutomaticChangeEvents.Update:
                case AutomaticChangeEvents.StateChanged:
                    Job = LoadAutomaticJobByHostAndTemplate<AutomaticExcelExportJob>(Job.Template) ?? new AutomaticExcelExportJob(Job.Template);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            UpdateUISettings();
        }

        private void EnableEditors(bool isActive)
        {
            bool enabled = isActive && _isModifyAccessAllowed;
            foreach (Control editor in new Control[] { _filePathEditor, _filePathButton, _fileNameEditor, _fileFormatEditor, _maxFileSizeEditor, _fileHandlingEditor, _valuesEditor, _eventsEditor, _timeSpanEditor })
            {
                editor.Enabled = enabled;
            }
        }

        private void TriggerControlOnActiveStateChanged(bool state)
        {
            if (Job == null)
            {
                return;
            }
            Job.Activ = state && _isStartStopAccessAllowed;
            EnableEditors(state);
            UpdateValidity();
        }

        private void TriggerControlOnValueChanged(AutomaticTriggerSettings settings)
        {
            if (settings == null || Job == null)
            {
                return;
            }
            Job.Trigger = Job.Trigger ?? new AutomaticJobTrigger();
            Job.Trigger.EventPeriod = settings.EventKey;
            Job.Trigger.Interval = (short)(settings.RepeatAll ?? 0);
            Job.Trigger.Day = settings.StartDay ?? 0;
            Job.Trigger.Month = settings.StartMonth ?? 0;
            if (settings.StartTime.HasValue)
            {
                Job.Trigger.Hour = (short)settings.StartTime.Value.Hour;
                Job.Trigger.Min = (short)settings.StartTime.Value.Minute;
                Job.Trigger.Sec = (short)settings.StartTime.Value.Second;
            }
            FireSettingsChanged();
        }

        private void FilePathButtonOnClick(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = _filePathEditor.Text })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    _filePathEditor.Text = dialog.SelectedPath;
                }
            }
        }
    }
}
