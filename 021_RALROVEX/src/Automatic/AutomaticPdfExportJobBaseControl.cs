using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using RenbeTra.SmartFieldPackEditor.Duration;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
    using Resources = Jalvirio.Fdm.Common.Resources.Automatic.Resources;

    /// <summary>
    /// Base of the PDF export job editors: schedule, export file, file handling, exported contents and time span
    /// of an <see cref="AutomaticPdfExportJobBase"/>. The derived control loads the job and tells which template it exports.
    /// </summary>
    public abstract class AutomaticPdfExportJobBaseControl : AutomaticControlBase
    {
        private const string DefaultTimeSpan = "00.00:10:00";

        private AutomaticPdfExportJobBase _baseJob;
        private bool _isModifyAccessAllowed;
        private bool _isStartStopAccessAllowed;

        private readonly AutomaticTriggerControl _triggerControl = new AutomaticTriggerControl();
        private readonly UltraLabel _filePathLabel = new UltraLabel();
        private readonly UltraTextEditor _filePathEditor = new UltraTextEditor();
        private readonly UltraButton _filePathButton = new UltraButton();
        private readonly UltraLabel _fileNameLabel = new UltraLabel();
        private readonly UltraTextEditor _fileNameEditor = new UltraTextEditor();
        private readonly UltraLabel _fileHandlingLabel = new UltraLabel();
        private readonly UltraComboEditor _fileHandlingEditor = new UltraComboEditor();
        private readonly UltraCheckEditor _valuesEditor = new UltraCheckEditor();
        private readonly UltraCheckEditor _eventsEditor = new UltraCheckEditor();
        private readonly UltraCheckEditor _chartEditor = new UltraCheckEditor();
        private readonly UltraLabel _timeSpanLabel = new UltraLabel();
        private readonly TimeSpanEditor _timeSpanEditor = new TimeSpanEditor();

        protected AutomaticPdfExportJobBaseControl()
        {
            _filePathLabel.Text = Resources.Str_FilePath;
            _filePathButton.Text = "...";
            _fileNameLabel.Text = Resources.StrFileName;
            _fileHandlingLabel.Text = Resources.StrFileHandling;
            _fileHandlingEditor.Items.Add(new ValueListItem(ExportFileHandling.New, Resources.Str_Create));
            _fileHandlingEditor.Items.Add(new ValueListItem(ExportFileHandling.Append, Resources.Str_Append));
            _fileHandlingEditor.Items.Add(new ValueListItem(ExportFileHandling.Override, Resources.Str_Override));
            _valuesEditor.Text = Resources.StrValues;
            _eventsEditor.Text = Resources.StrEvents;
            _chartEditor.Text = Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_GraphShowTitle_Graph;
            _timeSpanLabel.Text = Resources.StrTimeSpan;

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, AutoSize = true };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            _triggerControl.Dock = DockStyle.Fill;
            layout.Controls.Add(_triggerControl, 0, 0);
            layout.SetColumnSpan(_triggerControl, 3);
            AddRow(layout, 1, _filePathLabel, _filePathEditor, _filePathButton);
            AddRow(layout, 2, _fileNameLabel, _fileNameEditor, null);
            AddRow(layout, 3, _fileHandlingLabel, _fileHandlingEditor, null);
            var contents = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill };
            contents.Controls.AddRange(new Control[] { _valuesEditor, _eventsEditor, _chartEditor });
            layout.Controls.Add(contents, 1, 4);
            AddRow(layout, 5, _timeSpanLabel, _timeSpanEditor, null);
            Controls.Add(layout);

            _triggerControl.OnValueChanged += TriggerControlOnValueChanged;
            _triggerControl.OnActiveStateChanged += TriggerControlOnActiveStateChanged;
            _filePathButton.Click += FilePathButtonOnClick;
            _filePathEditor.ValueChanged += (sender, e) => { if (BaseJob != null) { BaseJob.FilePath = _filePathEditor.Text; UpdateValidity(); } };
            _fileNameEditor.ValueChanged += (sender, e) => { if (BaseJob != null) { BaseJob.FileName = _fileNameEditor.Text; UpdateValidity(); } };
            _fileHandlingEditor.ValueChanged += (sender, e) =>
            {
                if (BaseJob != null && _fileHandlingEditor.SelectedItem != null)
                {
                    BaseJob.FileHandling = (ExportFileHandling)_fileHandlingEditor.SelectedItem.DataValue;
                    FireSettingsChanged();
                }
            };
            _valuesEditor.CheckedChanged += (sender, e) => { if (BaseJob != null) { BaseJob.AreValuesExported = _valuesEditor.Checked; UpdateValidity(); } };
            _eventsEditor.CheckedChanged += (sender, e) => { if (BaseJob != null) { BaseJob.AreEventsExported = _eventsEditor.Checked; UpdateValidity(); } };
            _chartEditor.CheckedChanged += (sender, e) => { if (BaseJob != null) { BaseJob.IsChartExported = _chartEditor.Checked; UpdateValidity(); } };
            _timeSpanEditor.ValueChanged += (sender, e) =>
            {
                if (BaseJob != null)
                {
                    BaseJob.TimeSpan = ((TimeSpan)_timeSpanEditor.Value).ToString();
                    FireSettingsChanged();
                }
            };
        }

        private static void AddRow(TableLayoutPanel layout, int row, Control label, Control editor, Control button)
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

        /// <summary>
        /// The job being edited.
        /// </summary>
        protected AutomaticPdfExportJobBase BaseJob
        {
            get { return _baseJob; }
            set { _baseJob = value; }
        }

        /// <summary>
        /// The template the job exports.
        /// </summary>
        protected abstract IVisualizationTemplate Settings { get; }

        protected abstract bool CanExternallyTriggered();

        protected abstract bool ExistsBatchSettings();

        protected IOptionService OptionService { get; private set; }

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void Initialize(IDatabaseService databaseService, IOptionService optionService)
        {
            Initialize(databaseService);
            OptionService = optionService;
        }

        protected static ExportFileHandling ToExportFileHandling(FileExportMode exportMode)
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
        /// Shows the job's schedule and settings.
        /// </summary>
        protected virtual void UpdateUISettings()
        {
            AutomaticPdfExportJobBase job = BaseJob;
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
            settings.CanExtern = CanExternallyTriggered();
            settings.CanAdditionalExtern = false;
            UpdateSafeUI(settings);
        }

        protected override void UpdateUI(AutomaticTriggerSettings settings)
        {
            AutomaticPdfExportJobBase job = BaseJob;
            if (string.IsNullOrEmpty(job.TimeSpan))
            {
                job.TimeSpan = DefaultTimeSpan;
            }
            _filePathEditor.Text = job.FilePath ?? string.Empty;
            _fileNameEditor.Text = job.FileName ?? string.Empty;
            foreach (ValueListItem item in _fileHandlingEditor.Items)
            {
                if (Equals(item.DataValue, job.FileHandling))
                {
                    _fileHandlingEditor.SelectedItem = item;
                }
            }
            _valuesEditor.Checked = job.AreValuesExported;
            _eventsEditor.Checked = job.AreEventsExported;
            _chartEditor.Checked = job.IsChartExported;
            _timeSpanEditor.Value = TimeSpan.Parse(job.TimeSpan);
            _triggerControl.UpdateUISettings(settings);
            UpdateValidity();
            EnableEditors(job.Activ);
        }

        private bool UpdateValidity()
        {
            AutomaticPdfExportJobBase job = BaseJob;
            IsValid = job == null || !job.Activ
                      || (!string.IsNullOrEmpty(job.FilePath) && !string.IsNullOrEmpty(job.FileName)
                          && (job.FilePath.StartsWith(@"\\") || Directory.Exists(job.FilePath))
                          && (job.AreValuesExported || job.AreEventsExported || job.IsChartExported));
            FireSettingsChanged();
            return IsValid;
        }

        public bool IsValid { get; private set; }

        public bool IsDirty
        {
            get { return ReferenceJob != null && (!ReferenceJob.Equals(BaseJob) || (IsRemoteUNCPath(BaseJob.FilePath) && !ExistsNetworkIdentity)); }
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

        public void SetModifyAccess(bool isAllowed)
        {
            _isModifyAccessAllowed = isAllowed;
            _triggerControl.SetModifyAccess(isAllowed);
            EnableEditors(BaseJob != null && BaseJob.Activ);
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
            if (BaseJob.Activ && IsRemoteUNCPath(BaseJob.FilePath) && !ExistsNetworkIdentity)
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

        private void EnableEditors(bool isActive)
        {
            bool enabled = isActive && _isModifyAccessAllowed;
            foreach (Control editor in new Control[] { _filePathEditor, _filePathButton, _fileNameEditor, _fileHandlingEditor, _valuesEditor, _eventsEditor, _chartEditor, _timeSpanEditor })
            {
                editor.Enabled = enabled;
            }
        }

        private void TriggerControlOnActiveStateChanged(bool state)
        {
            if (BaseJob == null)
            {
                return;
            }
            BaseJob.Activ = state && _isStartStopAccessAllowed;
            EnableEditors(state);
            UpdateValidity();
        }

        private void TriggerControlOnValueChanged(AutomaticTriggerSettings settings)
        {
            if (settings == null || BaseJob == null)
            {
                return;
            }
            BaseJob.Trigger = BaseJob.Trigger ?? new AutomaticJobTrigger();
            BaseJob.Trigger.EventPeriod = settings.EventKey;
            BaseJob.Trigger.Interval = (short)(settings.RepeatAll ?? 0);
            BaseJob.Trigger.Day = settings.StartDay ?? 0;
            BaseJob.Trigger.Month = settings.StartMonth ?? 0;
            if (settings.StartTime.HasValue)
            {
                BaseJob.Trigger.Hour = (short)settings.StartTime.Value.Hour;
                BaseJob.Trigger.Min = (short)settings.StartTime.Value.Minute;
                BaseJob.Trigger.Sec = (short)settings.StartTime.Value.Second;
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
