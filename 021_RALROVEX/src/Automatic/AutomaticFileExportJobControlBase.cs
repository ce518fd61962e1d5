/*
 * Edits the shared part of a file export job: its schedule through an AutomaticTriggerControl, the
 * target folder and file name, the file handling mode and a time span. LayOut places these in one
 * table together with the derived control's extra rows and content editors. Values flow both ways
 * through the abstract Job* properties: UpdateUI copies them from the job into the editors, and
 * the change handlers write them back into the job and raise FireSettingsChanged. The path and
 * name handlers first recompute IsValid. Editing is enabled only when the job is active and modify
 * access was granted, and activating a job needs start/stop access. A derived constructor must
 * call LayOut, and ExportJob must be set before UpdateUISettings runs.
 */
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
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using RenbeTra.SmartFieldPackEditor.Duration;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
    using Resources = Jalvirio.Fdm.Common.Resources.Automatic.Resources;

    /// <summary>
    /// Base of the file export job editors: schedule, export file, file handling and time span of the job. The derived
    /// control adds its own settings and exported contents and tells where the job keeps the edited values.
    /// </summary>
    public abstract class AutomaticFileExportJobControlBase : AutomaticControlBase
    {
        /// <summary>
        /// Ten minutes in day.hours:minutes:seconds form, which TimeSpan.Parse reads as 0 days
        /// 00:10:00. The time span handler writes values back with TimeSpan.ToString, which drops a
        /// zero day part, e.g. "00:10:00".
        /// </summary>
        private const string DefaultTimeSpan = "00.00:10:00";

        /// <summary>
        /// Stays false until SetModifyAccess(true), so every editor in _editors is disabled by
        /// default.
        /// </summary>
        private bool _isModifyAccessAllowed;
        /// <summary>
        /// Set by SetStartStopAccess; without it, a request from the trigger control to activate
        /// the job leaves ExportJob.Activ false.
        /// </summary>
        private bool _isStartStopAccessAllowed;
        /// <summary>
        /// Every input control that EnableEditors toggles: each editor and button added by AddRow
        /// and each content editor given to LayOut. Labels and the trigger control are not in it.
        /// </summary>
        private readonly List<Control> _editors = new List<Control>();

        private readonly AutomaticTriggerControl _triggerControl = new AutomaticTriggerControl();
        private readonly UltraLabel _filePathLabel = new UltraLabel();
        private readonly UltraTextEditor _filePathEditor = new UltraTextEditor();
        private readonly UltraButton _filePathButton = new UltraButton();
        private readonly UltraLabel _fileNameLabel = new UltraLabel();
        private readonly UltraTextEditor _fileNameEditor = new UltraTextEditor();
        private readonly UltraLabel _fileHandlingLabel = new UltraLabel();
        /// <summary>
        /// Its items carry ExportFileHandling values as DataValue, and both Select and the
        /// ValueChanged handler rely on that mapping.
        /// </summary>
        private readonly UltraComboEditor _fileHandlingEditor = new UltraComboEditor();
        private readonly UltraLabel _timeSpanLabel = new UltraLabel();
        private readonly TimeSpanEditor _timeSpanEditor = new TimeSpanEditor();

        protected AutomaticFileExportJobControlBase()
        {
            _filePathLabel.Text = Resources.Str_FilePath;
            _filePathButton.Text = "...";
            _fileNameLabel.Text = Resources.StrFileName;
            _fileHandlingLabel.Text = Resources.StrFileHandling;
            // There are three choices only, so a job whose JobFileHandling is None matches no item
            // and Select leaves the previous selection in place.
            _fileHandlingEditor.Items.Add(new ValueListItem(ExportFileHandling.New, Resources.Str_Create));
            _fileHandlingEditor.Items.Add(new ValueListItem(ExportFileHandling.Append, Resources.Str_Append));
            _fileHandlingEditor.Items.Add(new ValueListItem(ExportFileHandling.Override, Resources.Str_Override));
            _timeSpanLabel.Text = Resources.StrTimeSpan;

            _triggerControl.OnValueChanged += TriggerControlOnValueChanged;
            _triggerControl.OnActiveStateChanged += TriggerControlOnActiveStateChanged;
            _filePathButton.Click += FilePathButtonOnClick;
            // The null check keeps edits made before a job is loaded from being written anywhere.
            // UpdateValidity follows because path and name take part in IsValid.
            _filePathEditor.ValueChanged += (sender, e) => { if (ExportJob != null) { JobFilePath = _filePathEditor.Text; UpdateValidity(); } };
            _fileNameEditor.ValueChanged += (sender, e) => { if (ExportJob != null) { JobFileName = _fileNameEditor.Text; UpdateValidity(); } };
            _fileHandlingEditor.ValueChanged += (sender, e) =>
            {
                // SelectedItem can be null while the list has no selection. File handling is not
                // part of IsValid, so the change is only announced.
                if (ExportJob != null && _fileHandlingEditor.SelectedItem != null)
                {
                    JobFileHandling = (ExportFileHandling)_fileHandlingEditor.SelectedItem.DataValue;
                    FireSettingsChanged();
                }
            };
            _timeSpanEditor.ValueChanged += (sender, e) =>
            {
                if (ExportJob != null)
                {
                    // The value is cast to TimeSpan, so the editor is expected to hold one
                    // whenever a job is loaded; it is stored as text because JobTimeSpan is a
                    // string.
                    JobTimeSpan = ((TimeSpan)_timeSpanEditor.Value).ToString();
                    FireSettingsChanged();
                }
            };
        }

        /// <summary>
        /// Lays out the schedule, the export file, the derived control's label and editor pairs, the file handling,
        /// the exported contents and the time span.
        /// </summary>
        protected void LayOut(Control[] labelsAndEditors, params Control[] contentEditors)
        {
            // Column 0 holds labels at their natural width, column 1 takes all remaining width for
            // editors, and column 2 holds the optional button of a row.
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, AutoSize = true };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            _triggerControl.Dock = DockStyle.Fill;
            // Row 0 is the schedule, spanning all three columns.
            layout.Controls.Add(_triggerControl, 0, 0);
            layout.SetColumnSpan(_triggerControl, 3);
            AddRow(layout, 1, _filePathLabel, _filePathEditor, _filePathButton);
            AddRow(layout, 2, _fileNameLabel, _fileNameEditor);
            // Derived rows start right after the file name row. labelsAndEditors is read as
            // alternating label and editor, so its length must be even. With no pairs, as in the
            // PDF editors, file handling lands in row 3, the contents panel in row 4 and the time
            // span in row 5.
            int row = 3;
            for (int i = 0; i < labelsAndEditors.Length; i += 2)
            {
                AddRow(layout, row++, labelsAndEditors[i], labelsAndEditors[i + 1]);
            }
            AddRow(layout, row++, _fileHandlingLabel, _fileHandlingEditor);
            // The content editors share one flowing panel in the editor column, with no label
            // beside them. They are also added to _editors, so access rights and active state
            // govern them too.
            var contents = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill };
            contents.Controls.AddRange(contentEditors);
            _editors.AddRange(contentEditors);
            layout.Controls.Add(contents, 1, row++);
            AddRow(layout, row, _timeSpanLabel, _timeSpanEditor);
            Controls.Add(layout);
        }

        /// <summary>
        /// Puts the label in column 0 and the editor, filling column 1, in the given row. It
        /// records the editor, and the button when given, in _editors.
        /// </summary>
        private void AddRow(TableLayoutPanel layout, int row, Control label, Control editor, Control button = null)
        {
            label.Anchor = AnchorStyles.Left;
            editor.Dock = DockStyle.Fill;
            layout.Controls.Add(label, 0, row);
            layout.Controls.Add(editor, 1, row);
            _editors.Add(editor);
            if (button != null)
            {
                layout.Controls.Add(button, 2, row);
                _editors.Add(button);
            }
        }

        /// <summary>
        /// The job being edited.
        /// </summary>
        protected abstract AutomaticJobBase ExportJob { get; }

        /// <summary>
        /// These are where the derived control stores the edited values in its job. The editor
        /// handlers and UpdateUI read and write only through them, so a job must be loaded whenever
        /// they run.
        /// </summary>
        protected abstract string JobFilePath { get; set; }

        protected abstract string JobFileName { get; set; }

        protected abstract ExportFileHandling JobFileHandling { get; set; }

        protected abstract string JobTimeSpan { get; set; }

        /// <summary>
        /// Passed on as the trigger settings' CanExtern flag in UpdateUISettings.
        /// </summary>
        protected abstract bool CanExternallyTriggered();

        /// <summary>
        /// Whether the job's own settings let it export something.
        /// </summary>
        protected abstract bool AreContentsValid();

        /// <summary>
        /// Shows the job's own settings and exported contents.
        /// </summary>
        protected abstract void ShowContents();

        /// <summary>
        /// Only set by Initialize.
        /// </summary>
        protected IOptionService OptionService { get; private set; }

        /// <summary>
        /// Runs the base initialization with the database service first, then keeps the option
        /// service for derived controls.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void Initialize(IDatabaseService databaseService, IOptionService optionService)
        {
            Initialize(databaseService);
            OptionService = optionService;
        }

        /// <summary>
        /// Maps FileExportMode to the editor's choices. CreateNew and SingleFile both become New,
        /// and Append and Override map by name. Any other value becomes None, which no combo item
        /// matches.
        /// </summary>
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
            // New jobs (negative Id) and jobs without a trigger get defaults from
            // GetTriggerSettingsByTimeSlot; otherwise the settings are built from the stored
            // trigger. Only the time of day of StartTime carries meaning, because its date part is
            // a fixed constant. E.g. Hour 6, Min 30, Sec 0 gives a StartTime at 06:30:00.
            AutomaticJobBase job = ExportJob;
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
            // External triggering is left to the derived control to decide, while additional
            // external triggering is always switched off here.
            settings.CanExtern = CanExternallyTriggered();
            settings.CanAdditionalExtern = false;
            // The built settings go to the base's UpdateSafeUI.
            UpdateSafeUI(settings);
        }

        protected override void UpdateUI(AutomaticTriggerSettings settings)
        {
            // An empty time span is replaced in the job itself before it is parsed, since
            // TimeSpan.Parse throws on an empty string.
            if (string.IsNullOrEmpty(JobTimeSpan))
            {
                JobTimeSpan = DefaultTimeSpan;
            }
            // Setting editor values raises their ValueChanged handlers, which write the same
            // values back into the job and announce the change. A null path or name becomes empty
            // text.
            _filePathEditor.Text = JobFilePath ?? string.Empty;
            _fileNameEditor.Text = JobFileName ?? string.Empty;
            Select(_fileHandlingEditor, JobFileHandling);
            ShowContents();
            _timeSpanEditor.Value = TimeSpan.Parse(JobTimeSpan);
            // Validity is recomputed only after every editor and the trigger show the job. Editors
            // are enabled last, from the job's active state.
            _triggerControl.UpdateUISettings(settings);
            UpdateValidity();
            EnableEditors(ExportJob.Activ);
        }

        /// <summary>
        /// Compares each item's DataValue with value by Equals. If several items match, the last
        /// one wins; if none match, the selection is left unchanged.
        /// </summary>
        protected static void Select(UltraComboEditor editor, object value)
        {
            foreach (ValueListItem item in editor.Items)
            {
                if (Equals(item.DataValue, value))
                {
                    editor.SelectedItem = item;
                }
            }
        }

        /// <summary>
        /// The result is valid when there is no job or the job is inactive. Otherwise path and name
        /// must be non-empty, the path must begin with two backslashes (not checked further) or
        /// name an existing directory, and AreContentsValid must hold. E.g. an active job whose
        /// path names a folder that does not exist is invalid. Settings-changed is raised in every
        /// case.
        /// </summary>
        protected void UpdateValidity()
        {
            AutomaticJobBase job = ExportJob;
            IsValid = job == null || !job.Activ
                      || (!string.IsNullOrEmpty(JobFilePath) && !string.IsNullOrEmpty(JobFileName)
                          && (JobFilePath.StartsWith(@"\\") || Directory.Exists(JobFilePath))
                          && AreContentsValid());
            FireSettingsChanged();
        }

        /// <summary>
        /// Only UpdateValidity sets it.
        /// </summary>
        public bool IsValid { get; private set; }

        /// <summary>
        /// False while no ReferenceJob is set. Otherwise it is dirty when
        /// ReferenceJob.Equals(ExportJob) is false, or when IsRemoteUNCPath holds for the file path
        /// and ExistsNetworkIdentity is false.
        /// </summary>
        public bool IsDirty
        {
            get { return ReferenceJob != null && (!ReferenceJob.Equals(ExportJob) || (IsRemoteUNCPath(JobFilePath) && !ExistsNetworkIdentity)); }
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
            // Hides or shows the label and the editor together, while the getter reads only the
            // editor.
            set { _fileHandlingEditor.Visible = _fileHandlingLabel.Visible = value; }
        }

        /// <summary>
        /// Passes the flag to the trigger control too and re-applies the enabled state at once.
        /// Editors stay disabled while no job is loaded.
        /// </summary>
        public void SetModifyAccess(bool isAllowed)
        {
            _isModifyAccessAllowed = isAllowed;
            _triggerControl.SetModifyAccess(isAllowed);
            EnableEditors(ExportJob != null && ExportJob.Activ);
        }

        public void SetStartStopAccess(bool isAllowed)
        {
            // Only recorded here and in the trigger control; it takes effect on the next
            // activation request.
            _isStartStopAccessAllowed = isAllowed;
            _triggerControl.SetStartStopAccess(isAllowed);
        }

        /// <summary>
        /// Asks for the service's network identity when an active job writes to a share and none is stored yet.
        /// </summary>
        public bool IsNetworkIdentityValid()
        {
            // ExportJob must be set. Nothing is asked when the job is inactive, the path does not
            // satisfy IsRemoteUNCPath, or an identity already exists; in those cases the result is
            // true.
            if (ExportJob.Activ && IsRemoteUNCPath(JobFilePath) && !ExistsNetworkIdentity)
            {
                var dialog = new AutomaticLoginDialog();
                // A cancelled dialog, or one whose IsValid is false, ends with false and stores
                // nothing.
                if ((DialogResult.OK != dialog.ShowDialog()) || (!dialog.IsValid))
                {
                    return false;
                }
                // Service settings are loaded from the database only when none are held yet, and
                // the typed user and password are then written into them.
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
            // Editors are enabled only when the job is active and modify access was granted. E.g.
            // an active job with modify access false leaves all of them disabled.
            bool enabled = isActive && _isModifyAccessAllowed;
            foreach (Control editor in _editors)
            {
                editor.Enabled = enabled;
            }
        }

        private void TriggerControlOnActiveStateChanged(bool state)
        {
            if (ExportJob == null)
            {
                return;
            }
            // The job becomes active only with start/stop access. The editors follow the requested
            // state, still limited by modify access inside EnableEditors. Validity is rechecked
            // because an inactive job always counts as valid.
            ExportJob.Activ = state && _isStartStopAccessAllowed;
            EnableEditors(state);
            UpdateValidity();
        }

        private void TriggerControlOnValueChanged(AutomaticTriggerSettings settings)
        {
            AutomaticJobBase job = ExportJob;
            if (settings == null || job == null)
            {
                return;
            }
            // A missing trigger is created on the first change. Absent repeat, day and month
            // values become 0, and the repeat value is narrowed to short.
            job.Trigger = job.Trigger ?? new AutomaticJobTrigger();
            job.Trigger.EventPeriod = settings.EventKey;
            job.Trigger.Interval = (short)(settings.RepeatAll ?? 0);
            job.Trigger.Day = settings.StartDay ?? 0;
            job.Trigger.Month = settings.StartMonth ?? 0;
            // Without a start time, the earlier hour, minute and second are kept.
            if (settings.StartTime.HasValue)
            {
                job.Trigger.Hour = (short)settings.StartTime.Value.Hour;
                job.Trigger.Min = (short)settings.StartTime.Value.Minute;
                job.Trigger.Sec = (short)settings.StartTime.Value.Second;
            }
            FireSettingsChanged();
        }

        private void FilePathButtonOnClick(object sender, EventArgs e)
        {
            // The dialog opens at the current path text and is disposed by the using block. On OK,
            // the new text raises the path editor's ValueChanged, which stores it in the job and
            // rechecks validity.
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
