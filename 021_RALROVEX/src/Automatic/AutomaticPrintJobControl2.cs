/*
 * Shows and edits one automatic print job for a visualization template, with a trigger
 * sub-control, a time span choice and a printer layout button. Initialize loads the job stored for
 * the template from the database, or else uses a passed-in job or a new one, and UpdateUISettings
 * turns the job's trigger into settings for the base class's UpdateSafeUI; the UpdateUI override
 * pushes such settings into the controls. Edits from the sub-controls write straight into Job,
 * recompute IsValid and raise FireSettingsChanged. IsDirty compares Job with the clone taken each
 * time Job is replaced. The printer layout is kept on the job as Base64 text of a serialized
 * PrinterSettings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Shared.Serialization;
using Infragistics.Win;
using RenbeTra.SmartFieldPackEditor.Duration;
using AutomaticResources = Jalvirio.Fdm.Common.Resources.Automatic.Resources;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
    /// <summary>
    ///     A user interface element to display a <see cref="IVisualizationTemplate" /> given from the server database.
    /// </summary>
    public class AutomaticPrintJobControl2 : AutomaticControlBase
    {
        /// <summary>
        /// The default time span format.
        /// </summary>
        private const string DefaultTimeSpanFormat = "d 'x' h:m:s";

        #region Member Attributs

        /// <summary>
        /// Working copy of the template given to Initialize; it is handed to the printer settings
        /// dialog and receives the job's saved printer settings in InitTemplateCloneSettings, so
        /// the dialog opens with the stored layout.
        /// </summary>
        private IVisualizationTemplate templateClone;

        /// <summary>
        /// Keeps the template instance passed to Initialize, as opposed to the clone above.
        /// </summary>
        private IVisualizationTemplate templateRef;

        /// <summary>
        /// Backing field of Job; stays null until Initialize runs, which is why every event handler
        /// returns early on a null Job.
        /// </summary>
        private AutomaticPrintJob printJob = null;

        /// <summary>
        /// Set by SetModifyAccess; while false, trigger and time span edits cannot enable editors
        /// or make the layout a validity requirement.
        /// </summary>
        private bool isModifyAccessAllowed = false;

        /// <summary>
        /// Set by SetStartStopAccess; while false, TriggerControlOnActiveStateChanged can never
        /// mark the job active, whatever state the trigger control reports.
        /// </summary>
        private bool isStartStopAccessAllowed = false;

        /// <summary>
        /// Serialized form of the last template passed to Initialize; compared with the new
        /// template's serialization to skip reinitializing when nothing changed.
        /// </summary>
        private string templateAsString = string.Empty;

        #endregion

        #region Auto-generated Designer-Code

        /// <summary>
        ///     Die zum Designer erforderliche Variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Sub-control that edits the trigger; its OnValueChanged and OnActiveStateChanged events
        /// drive most of this control's state changes.
        /// </summary>
        private AutomaticTriggerControl triggerControl;
        private Infragistics.Win.Misc.UltraLabel timeSpanLabel;
        /// <summary>
        /// Duration editor limited to between one minute and 62 days; its value is stored on the
        /// job as TimeSpan text.
        /// </summary>
        private TimeSpanEditor timeSpanEditor;
        private Infragistics.Win.Misc.UltraLabel editLabel;
        private Infragistics.Win.Misc.UltraButton layoutSettingsButton;
        /// <summary>
        /// Warning picture shown while the job is active but has no stored layout settings.
        /// </summary>
        private Infragistics.Win.UltraWinEditors.UltraPictureBox layoutSettingsBox;
        /// <summary>
        /// Holds TimeSpanType values; index 0 must stay Custom because IsCustomTimeSpanSelected
        /// tests the index, not the value.
        /// </summary>
        private Infragistics.Win.UltraWinEditors.UltraComboEditor _timeSpanTypeEditor;
        private Infragistics.Win.Misc.UltraLabel _customTimeSpanLabel;

        #endregion

        #region Construtror

        /// <summary>
        /// Initializes a new instance of the <see cref="AutomaticPrintJobControl2"/> class.
        /// </summary>
        public AutomaticPrintJobControl2()
        {
            // Must run first: it creates the child controls that InitializeUI then configures.
            InitializeComponent();

            // Overrides the designer's fixed texts and list items with resource strings and
            // enum-valued items.
            InitializeUI();
        }

        #endregion

        #region Initialization of UI

        /// <summary>
        /// Method initialize all UI components of the control.
        /// </summary>
        private void InitializeUI()
        {
            InitTimeSpanEditorUI();

            // Events raised here, such as ValueChanged when the selection is set, reach handlers
            // that return at once because Job is still null during construction.
            InitTimeSpanTypeEditor();

            timeSpanLabel.Text = AutomaticResources.StrTimeSpan;
            _customTimeSpanLabel.Text = AutomaticResources.Period;

            editLabel.Text = AutomaticResources.StrSettings;
            layoutSettingsButton.Text = AutomaticResources.StrEdit;
        }

        /// <summary>
        /// Replaces the designer's list items, whose DataValues are plain strings, with items
        /// carrying TimeSpanType values; TimeSpanTypeEditorOnValueChanged casts DataValue to
        /// TimeSpanType, so this replacement is required. The add order fixes Custom at index 0.
        /// </summary>
        private void InitTimeSpanTypeEditor()
        {
            _timeSpanTypeEditor.Items.Clear();

            _timeSpanTypeEditor.Items.Add(new ValueListItem(TimeSpanType.Custom, AutomaticResources.TimeSpanTypeCustom));
            _timeSpanTypeEditor.Items.Add(new ValueListItem(TimeSpanType.LastMonth, AutomaticResources.TimeSpanTypeLastMonth));
            _timeSpanTypeEditor.Items.Add(new ValueListItem(TimeSpanType.LastYear, AutomaticResources.TimeSpanTypeLastYear));

            _timeSpanTypeEditor.SelectedIndex = 0;
        }

        /// <summary>
        ///  Initializes the <see cref="timeSpanEditor" />.
        /// </summary>
        private void InitTimeSpanEditorUI()
        {
            // Chooses the singular or plural day word for the display format; 0 and 1 day both get
            // the singular. For example, a value of 00:01:00 has Days 0 and uses StrDay, while
            // 3.00:00:00 uses StrDays. It runs again on each value change so the word follows the
            // value.
            if (((TimeSpan)timeSpanEditor.Value).Days <= 1)
            {
                // The quoted 'x' in DefaultTimeSpanFormat is a literal placeholder that Replace
                // swaps for the localized day word, giving a format such as d 'word' h:m:s.
                timeSpanEditor.CustomFormat = DefaultTimeSpanFormat.Replace("x", AutomaticResources.StrDay);
            }
            else
            {
                timeSpanEditor.CustomFormat = DefaultTimeSpanFormat.Replace("x", AutomaticResources.StrDays);
            }
        }

        /// <summary>
        /// Builds trigger settings from the current Job and hands them to the base class. A job
        /// with a negative Id takes its settings from the base class's
        /// GetTriggerSettingsByTimeSlot. Otherwise each field comes from Job.Trigger, with defaults
        /// when there is no trigger: the event period of a fresh AutomaticJobTrigger, interval 1,
        /// day 0, month 0 and midnight. Only the hour, minute and second of StartTime carry meaning
        /// here; TriggerControlOnValueChanged reads back only those parts.
        /// </summary>
        private void UpdateUISettings()
        {
            AutomaticTriggerSettings settings = Job.Id < 0
                                                    ? GetTriggerSettingsByTimeSlot(false)
                                                    : new AutomaticTriggerSettings
                                                        {
                                                            EventKey = Job.Trigger != null ? Job.Trigger.EventPeriod : new AutomaticJobTrigger().EventPeriod,
                                                            RepeatAll = Job.Trigger != null ? (int?)Job.Trigger.Interval : 1,
                                                            StartDay = Job.Trigger != null ? (short?)Job.Trigger.Day : 0,
                                                            StartMonth = Job.Trigger != null ? (short?)Job.Trigger.Month : 0,
                                                            StartTime = new DateTime(2009, 1, 1,
                                                                                     Job.Trigger != null
                                                                                         ? Job.Trigger.Hour
                                                                                         : 0,
                                                                                     Job.Trigger != null
                                                                                         ? Job.Trigger.Min
                                                                                         : 0,
                                                                                     Job.Trigger != null
                                                                                         ? Job.Trigger.Sec
                                                                                         : 0),
                                                            IsActiv = Job.Activ
                                                        };

            // Computed on each call, so this can query the database once per device in the
            // template.
            settings.CanExtern = CanExternallyTriggered;
            // Additional external triggering is never offered for print jobs, matching the
            // designer setting IsAdditionalExternTriggerAllowed = false.
            settings.CanAdditionalExtern = false;

            UpdateSafeUI(settings);
        }

        /// <summary>
        /// True when at least one device used by the job's template can trigger externally: a flow
        /// device with Server communication or an energy device with OPC communication. Returns
        /// false for a missing job or template, when the template cannot be reloaded, when no
        /// device matches, or when a DatabaseException is thrown.
        /// </summary>
        private bool CanExternallyTriggered
        {
            get
            {
                try
                {
                    if (Job == null || Job.Template == null)
                    {
                        return false;
                    }

                    // A template without TemplateData is treated as not fully loaded, so its full
                    // form is fetched by Id before the devices are inspected.
                    IVisualizationTemplate visualizationTemplate = Job.Template;
                    if (Job.Template.TemplateData == null || Job.Template.TemplateData.Count <= 0)
                    {
                        visualizationTemplate = DatabaseService.StructuralDatabaseLayer.GetVisualizationTemplate(Job.Template.Id) as IVisualizationTemplate;

                        if (visualizationTemplate == null)
                        {
                            return false;
                        }
                    }

                    DatabaseResult<IDevice> result;
                    // Checks each template entry's device in turn and stops at the first one that
                    // qualifies; later devices are not queried.
                    foreach (ITemplateData templateData in visualizationTemplate.TemplateData)
                    {
                        result = DatabaseService.StructuralDatabaseLayer.GetDevice(templateData.DeviceDatabaseId);

                        if ((result.Result.DeviceType == DeviceType.FlowDevice
                            && result.Result.CommunicationSetting != null
                            && result.Result.CommunicationSetting.CommunicationType == OnlineCommunicationType.Server)

                         || (result.Result.DeviceType == DeviceType.EnergyDevice
                            && result.Result.CommunicationSetting != null
                            && result.Result.CommunicationSetting.CommunicationType == OnlineCommunicationType.OPC))
                            return true;
                    }
                }
                catch (DatabaseException)
                {
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is time span activ].
        /// </summary>
        /// <value><c>true</c> if [is time span activ]; otherwise, <c>false</c>.</value>
        private bool IsTimeSpanActiv
        {
            get
            {
                // The time span editors apply only to an active job with a trigger whose event
                // period is not OnDemand.
                return Job != null &&
                       Job.Trigger != null &&
                       Job.Activ && !Job.Trigger.EventPeriod.Equals(AutomaticTriggerTimeEvents.OnDemand);
            }
        }

        /// <summary>
        /// Relies on the item order from InitTimeSpanTypeEditor, where Custom is at index 0.
        /// </summary>
        private bool IsCustomTimeSpanSelected
        {
            get
            {
                return _timeSpanTypeEditor.SelectedIndex == 0;
            }
        }

        /// <summary>
        /// Gets or sets the option service which uses the default service from database layer.
        /// </summary>
        /// <value>The option service.</value>
        private IOptionService OptionService { get; set; }

        /// <summary>
        /// Stored by Initialize together with OptionService.
        /// </summary>
        private IPrintService PrintService { get; set; }

        /// <summary>
        /// Gets a value indicating whether [layout settings valid].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [layout settings valid]; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// If the <see cref="AutomaticPrintJob" /> <see cref="LayoutSettings" /> are not <null /> <c>true</c> else <c>false</c>.
        /// </remarks>
        private bool AreLayoutSettingsValid
        {
            get
            {
                // An empty string counts as missing, the same as null. Callers must have a
                // non-null Job.
                return !string.IsNullOrEmpty(Job.LayoutSettings);
            }
        }

        /// <summary>
        /// Decodes the job's Base64 layout text back into a PrinterSettings and attaches it to
        /// templateClone, reversing the encoding done in LayoutSettingsButtonOnClick and
        /// UpdateToLayoutSaving. Does nothing when no layout is stored. Needs templateClone, which
        /// Initialize assigns. Text that is not valid Base64 makes Convert.FromBase64String throw.
        /// </summary>
        private void InitTemplateCloneSettings()
        {
            if (string.IsNullOrEmpty(Job.LayoutSettings))
            {
                return;
            }

            PrinterSettings settings = new PrinterSettings();
            settings.Deserialize(
                new SerializationReader(new MemoryStream(Convert.FromBase64String(Job.LayoutSettings))));

            templateClone.PrinterSetting = settings;
        }

        #endregion

        #region Save job methods

        /// <summary>
        /// Updates to layout saving.
        /// </summary>>
        /// <remarks>
        /// This is a small hack to update the old automatic template job saving 
        /// to new one.
        /// </remarks>
        public static void UpdateToLayoutSaving(AutomaticPrintJob updateJob, IVisualizationTemplate template)
        {
            // Converts a stored job that only names a printer into the layout-settings form. It
            // returns untouched for a null job, a job with Id 0 or below, a null template, a job
            // that already has layout settings, or one with no printer name. When the printer
            // cannot be resolved, an information box names it and LayoutSettings stays empty,
            // which keeps an active job invalid.
            if (updateJob == null || updateJob.Id <= 0 || template == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(updateJob.LayoutSettings))
            {
                return;
            }

            if (string.IsNullOrEmpty(updateJob.PrinterName))
            {
                return;
            }

            PrinterSettings settings = new PrinterSettings
                                           {
                                               Settings = GetPrinterSettings(updateJob.PrinterName)
                                           };

            if (settings.Settings == null)
            {
                MessageBox.Show(String.Format(AutomaticResources.StrUsedPrinterNotFound, updateJob.PrinterName),
                    AutomaticResources.StrInfo, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Uses the same version 1.0 SerializationWriter and Base64 encoding as the dialog
            // path, so InitTemplateCloneSettings can read either result.
            MemoryStream stream = new MemoryStream();
            settings.Serialize(new SerializationWriter(stream, new Version(1, 0)));

            updateJob.LayoutSettings = Convert.ToBase64String(stream.ToArray());
        }

        /// <summary>
        /// Gets the printer settings.
        /// </summary>
        /// <returns></returns>
        private static System.Drawing.Printing.PrinterSettings GetPrinterSettings(string printerName)
        {
            // Resolves a printer name to System.Drawing settings. An installed printer must match
            // by exact, case-sensitive string equality. A name starting with two backslashes is
            // accepted as a network path even when it is not installed. Any other name, or a null
            // or empty one, yields null.
            if (string.IsNullOrEmpty(printerName))
            {
                return null;
            }

            // Checking all installed printer. 
            foreach (string printer in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
            {
                if (printerName.Equals(printer))
                {
                    return new System.Drawing.Printing.PrinterSettings { PrinterName = printer };
                }
            }

            // Maybe it's a network printer.
            if (printerName.StartsWith("\\\\"))
            {
                return new System.Drawing.Printing.PrinterSettings { PrinterName = printerName };
            }

            return null;
        }

        #endregion

        #region Update UI

        /// <summary>
        /// Selects the list item whose DataValue equals the given enum value. object.Equals
        /// compares the boxed enums by value. When no item matches, it falls back to index 0, which
        /// is Custom.
        /// </summary>
        private void SetTimeSpanTypeInEditor(TimeSpanType type)
        {
            foreach (ValueListItem item in _timeSpanTypeEditor.Items)
            {
                if (Equals(item.DataValue, type))
                {
                    _timeSpanTypeEditor.SelectedItem = item;
                    return;
                }
            }

            _timeSpanTypeEditor.SelectedIndex = 0;
        }

        #endregion

        #region AutomaticControlBase Members

        /// <summary>
        /// Pushes settings into the controls and recomputes state from Job. A job counts as valid
        /// when it is inactive or has layout settings. The warning picture appears for an active
        /// job without them. A stored time span string, as written by TimeSpanEditorOnValueChanged,
        /// is parsed back into the editor. The editors are then enabled only for an active,
        /// non-on-demand job, and the duration editor only when Custom is selected.
        /// </summary>
        protected override void UpdateUI(AutomaticTriggerSettings settings)
        {
            triggerControl.UpdateUISettings(settings);

            UpdateToLayoutSaving(Job, null);

            // Must run after the layout conversion step above so that any layout produced there
            // reaches the template clone.
            InitTemplateCloneSettings();

            IsValid = !Job.Activ || !string.IsNullOrEmpty(Job.LayoutSettings);

            layoutSettingsBox.Visible = (string.IsNullOrEmpty(Job.LayoutSettings) && Job.Activ);

            if (!string.IsNullOrEmpty(Job.TimeSpan))
            {
                timeSpanEditor.Value = TimeSpan.Parse(Job.TimeSpan);
            }

            SetTimeSpanTypeInEditor(Job.TimeSpanType);
            timeSpanEditor.Enabled = _customTimeSpanLabel.Enabled = IsTimeSpanActiv && IsCustomTimeSpanSelected;
            _timeSpanTypeEditor.Enabled = IsTimeSpanActiv;
        }

        /// <summary>
        /// Synchronized locks on this instance, so Reload and the synchronized Initialize overloads
        /// never run at the same time on one control.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override void Reload(AutomaticChangeEventArgs evtArgs, object sender)
        {
            // Ignores changes this control raised itself, and changes that arrive before
            // Initialize has set a job or while reloading is switched off.
            if (sender == this || !IsReloadAllowed || evtArgs == null || Job == null)
            {
                return;
            }

            // Reacts only when the event carries an AutomaticPrintJob for the same template Id as
            // this control's job; jobs of other types or templates are ignored.
            if (evtArgs.Jobs.Exists(j => j.GetType() == typeof(AutomaticPrintJob) && ((AutomaticPrintJob)j).Template != null && Job.Template != null && Job.Template.Id == ((AutomaticPrintJob)j).Template.Id))
            {
                switch (evtArgs.Event)
                {
                    case AutomaticChangeEvents.Stopped:
                        // Stopping only clears the flag on the current job and does not reload it.
                        // Started, Changed and Added reload the job from the database, or build a
                        // new one for the template when none is stored.
                        Job.Activ = false;
                        break;
                    case AutomaticChangeEvents.Started:
                    case AutomaticChangeEvents.Changed:
                    case AutomaticChangeEvents.Added:
                        Job = LoadAutomaticJobByHostAndTemplate<AutomaticPrintJob>(Job.Template) ?? new AutomaticPrintJob(Job.Template);
                        break;
                    default:
                        // Any other event value is treated as outside the handled range.
                        throw new ArgumentOutOfRangeException();
                }

                if (Job == null)
                {
                    throw new NullReferenceException("AutomaticPrintJobControl.Reload Job is null.");
                }

                // Refreshes the controls from the possibly replaced job.
                UpdateUISettings();
            }
        }

        #endregion

        #region Properties

        public AutomaticPrintJob Job
        {
            get
            {
                return printJob;
            }

            // Each assignment also stores a clone as ReferenceJob, so IsDirty is measured against
            // the job as it was when last set. The value must not be null, because Clone is called
            // on it.
            private set
            {
                printJob = value;
                ReferenceJob = (IAutomaticJob)printJob.Clone();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        public bool IsValid
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets if the job or default job has changes.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is dirty; otherwise, <c>false</c>.
        /// </value>
        public bool IsDirty
        {
            get
            {
                // Equality is tested through the reference clone's Equals against the live job,
                // which the event handlers change in place.
                return !ReferenceJob.Equals(Job);
            }
        }

        /// <summary>
        /// Initializes the specified database service and the template.
        /// </summary>
        /// <param name="databaseService">The database service.</param>
        /// <param name="template">The template.</param>
        /// <param name="optService">The option service.</param>
        /// <param name="printService">The print service.</param>
        /// <param name="settings">The settings.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Initialize(IDatabaseService databaseService, IVisualizationTemplate template, IOptionService optService, IPrintService printService, IPrinterSettings settings)
        {
            // Same as the full overload with no fallback job.
            Initialize(databaseService, template, optService, printService, settings, null);
        }

        /// <summary>
        /// Initializes the specified database service and the template.
        /// </summary>
        /// <param name="databaseService">The database service.</param>
        /// <param name="template">The template.</param>
        /// <param name="optService">The option service.</param>
        /// <param name="printService">The print service.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="job">The job.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Initialize(IDatabaseService databaseService, IVisualizationTemplate template, IOptionService optService, IPrintService printService, IPrinterSettings settings, AutomaticPrintJob job)
        {
            // The base class gets the database service first; LoadAutomaticJobByHostAndTemplate
            // and CanExternallyTriggered both use DatabaseService.
            Initialize(databaseService);

            // Skips the reload when the current job equals the passed job and the template
            // serializes to the same text as last time. Any difference in template content forces
            // a full reinitialization. The template must not be null, since it is serialized here.
            if (Job != null && Job.Equals(job) && templateAsString.Equals(template.Serialize()))
            {
                // Same old settings, no need to update something, but reset the states.
                return;
            }

            OptionService = optService;
            PrintService = printService;

            templateRef = template;
            // The clone must be a VisualizationTemplate, because the result is cast to that
            // concrete type.
            templateClone = (VisualizationTemplate)template.Clone();
            templateAsString = template.Serialize();

            // Priority order: the job stored in the database for this host and template, then the
            // caller's job, then a new job for the template.
            Job =
                LoadAutomaticJobByHostAndTemplate<AutomaticPrintJob>(template) ??
                job ?? new AutomaticPrintJob(template);

            UpdateUISettings();
        }

        /// <summary>
        /// Only ever narrows access: each editor stays enabled only if it already was and
        /// modification is allowed. Enabling again happens later, when the handlers recompute
        /// Enabled from job state.
        /// </summary>
        public void SetModifyAccess(bool isAllowed)
        {
            isModifyAccessAllowed = isAllowed;
            triggerControl.SetModifyAccess(isAllowed);
            timeSpanEditor.Enabled = isModifyAccessAllowed && timeSpanEditor.Enabled;
            _timeSpanTypeEditor.Enabled = isModifyAccessAllowed && _timeSpanTypeEditor.Enabled;
            layoutSettingsButton.Enabled = isModifyAccessAllowed && layoutSettingsButton.Enabled;
        }

        /// <summary>
        /// The flag takes effect on the next active-state change, where it limits whether Job.Activ
        /// can become true.
        /// </summary>
        public void SetStartStopAccess(bool isAllowed)
        {
            isStartStopAccessAllowed = isAllowed;
            triggerControl.SetStartStopAccess(isAllowed);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is reload allowed.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is reload allowed; otherwise, <c>false</c>.
        /// </value>
        [Description("Is reload allowed.")]
        [Category("Properties")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool IsReloadAllowed
        {
            get;
            set;
        }

        #endregion

        #region All controllproperty changed

        /// <summary>
        /// The job becomes active only when both the trigger control reports active and start/stop
        /// access is allowed. Validity then needs layout settings only when the job is active and
        /// modification is allowed; otherwise it is valid. The warning picture is updated only when
        /// no layout is stored and modification is allowed. The editors follow the active state and
        /// modify access only, without the Custom check.
        /// </summary>
        private void TriggerControlOnActiveStateChanged(bool state)
        {
            if (Job == null)
            {
                return;
            }

            layoutSettingsButton.Enabled = state && isModifyAccessAllowed;

            Job.Activ = state && isStartStopAccessAllowed;

            if (!state || !isModifyAccessAllowed)
            {
                IsValid = true;
            }
            else
            {
                IsValid = AreLayoutSettingsValid;
            }

            if (string.IsNullOrEmpty(Job.LayoutSettings) && isModifyAccessAllowed)
            {
                layoutSettingsBox.Visible = !IsValid;
            }

            timeSpanEditor.Enabled = state && isModifyAccessAllowed;
            _timeSpanTypeEditor.Enabled = state && isModifyAccessAllowed;

            FireSettingsChanged();
        }

        /// <summary>
        /// Copies the trigger control's settings into Job.Trigger, creating it if missing. Nullable
        /// values fall back to 0, and the interval is narrowed to short.
        /// </summary>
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
                // Formatting with a fixed culture gives 24-hour colon-separated text that
                // TimeSpan.Parse reads back into its parts; for example, a start time of 14:05:09
                // yields Hour 14, Min 5, Sec 9.
                TimeSpan timeOfDay =  TimeSpan.Parse(settings.StartTime.Value.ToString("HH:mm:ss", new CultureInfo("de-DE")));

                Job.Trigger.Hour = (short)timeOfDay.Hours;
                Job.Trigger.Min = (short)timeOfDay.Minutes;
                Job.Trigger.Sec = (short)timeOfDay.Seconds;
			}

            // Recomputes editor access because the event period may have switched to or from
            // OnDemand.
            timeSpanEditor.Enabled = _customTimeSpanLabel.Enabled = IsTimeSpanActiv && IsCustomTimeSpanSelected;
            _timeSpanTypeEditor.Enabled = IsTimeSpanActiv;

            // Validity is derived from whether the duration editor is now enabled: when it is
            // disabled, or modification is not allowed, the job is valid without layout settings.
            if (!timeSpanEditor.Enabled || !isModifyAccessAllowed)
            {
                IsValid = true;
            }
            else
            {
                IsValid = AreLayoutSettingsValid;
            }

            FireSettingsChanged();
        }

        /// <summary>
        /// Refreshes the day word in the format, then stores the value in TimeSpan text form, for
        /// example 3.04:05:06, which UpdateUI parses back with TimeSpan.Parse.
        /// </summary>
        private void TimeSpanEditorOnValueChanged(object sender, EventArgs e)
        {
            if (Job == null)
            {
                return;
            }

            InitTimeSpanEditorUI();
            Job.TimeSpan = timeSpanEditor.Value.ToString();

            FireSettingsChanged();
        }

        /// <summary>
        /// Layouts the settings button on click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void LayoutSettingsButtonOnClick(object sender, EventArgs e)
        {
            // The dialog edits templateClone, which InitTemplateCloneSettings has loaded with the
            // job's current layout. The time range part of the dialog is turned off for automatic
            // jobs.
            using (PrinterSettingsDialog dialog = new PrinterSettingsDialog(OptionService, templateClone))
            {
                dialog.IsTimeRangeSettingsEnabled = false;

                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    IPrinterSettings printerSettings = dialog.PrinterSettings;

                    // When the settings name an output file, its name and directory are stored
                    // separately on the job; for example, a file out\report.pdf gives FileName
                    // report.pdf and FilePath out.
                    if (printerSettings.Settings != null && !string.IsNullOrEmpty(printerSettings.Settings.PrintFileName))
                    {
                        Job.FileName = Path.GetFileName(printerSettings.Settings.PrintFileName);
                        Job.FilePath = Path.GetDirectoryName(printerSettings.Settings.PrintFileName);
                    }

                    // The settings are serialized with writer version 1.0 and stored as Base64,
                    // the format that InitTemplateCloneSettings decodes.
                    MemoryStream stream = new MemoryStream();
                    ((PrinterSettings)printerSettings).Serialize(new SerializationWriter(stream, new Version(1, 0)));

                    Job.LayoutSettings = Convert.ToBase64String(stream.ToArray());

                    // Assigns IsValid and shows the warning picture when the layout is still
                    // missing. Listeners are notified only when the result is valid.
                    layoutSettingsBox.Visible = !(IsValid = AreLayoutSettingsValid);

                    if (!IsValid)
                    {
                        return;
                    }

                    FireSettingsChanged();
                }
                else
                {
                    // On cancel, the job is left unchanged and only the validity and warning state
                    // are refreshed.
                    layoutSettingsBox.Visible = !(IsValid = AreLayoutSettingsValid);
                }
            }
        }

        /// <summary>
        /// Stores the chosen TimeSpanType on the job. The cast relies on the enum-valued items
        /// added by InitTimeSpanTypeEditor. The duration editor is then enabled only for Custom.
        /// </summary>
        private void TimeSpanTypeEditorOnValueChanged(object sender, EventArgs e)
        {
            if (Job == null)
            {
                return;
            }

            Job.TimeSpanType = (TimeSpanType) _timeSpanTypeEditor.SelectedItem.DataValue;

            timeSpanEditor.Enabled = _customTimeSpanLabel.Enabled = IsTimeSpanActiv && IsCustomTimeSpanSelected;
            _timeSpanTypeEditor.Enabled = IsTimeSpanActiv;

            FireSettingsChanged();
        }

        #endregion

        #region Dispose

        /// <summary>
        ///     Die verwendeten Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer components container before the base class disposes the
            // control.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutomaticPrintJobControl2));
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            this.triggerControl = new Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticTriggerControl();
            this.timeSpanLabel = new Infragistics.Win.Misc.UltraLabel();
            this.timeSpanEditor = new RenbeTra.SmartFieldPackEditor.Duration.TimeSpanEditor();
            this.editLabel = new Infragistics.Win.Misc.UltraLabel();
            this.layoutSettingsButton = new Infragistics.Win.Misc.UltraButton();
            this.layoutSettingsBox = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this._timeSpanTypeEditor = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this._customTimeSpanLabel = new Infragistics.Win.Misc.UltraLabel();
            ((System.ComponentModel.ISupportInitialize)(this.timeSpanEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._timeSpanTypeEditor)).BeginInit();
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
            this.triggerControl.OnValueChanged += new Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticTriggerControl.OnValueChangedDelegate(this.TriggerControlOnValueChanged);
            this.triggerControl.OnActiveStateChanged += new Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticTriggerControl.OnActiveStateChangedDelegate(this.TriggerControlOnActiveStateChanged);

            // 
            // timeSpanLabel
            // 
            appearance1.TextHAlignAsString = "Left";
            appearance1.TextVAlignAsString = "Middle";
            this.timeSpanLabel.Appearance = appearance1;
            this.timeSpanLabel.Location = new System.Drawing.Point(16, 109);
            this.timeSpanLabel.Name = "timeSpanLabel";
            this.timeSpanLabel.Size = new System.Drawing.Size(100, 23);
            this.timeSpanLabel.TabIndex = 1;
            this.timeSpanLabel.Text = "Time span:";
            // 
            // timeSpanEditor
            // 
            this.timeSpanEditor.CustomFormat = "\'                     \' d \'Tage\' h:m:s";
            this.timeSpanEditor.FixedWidth = false;
            this.timeSpanEditor.Format = RenbeTra.SmartFieldPackEditor.Duration.TimeSpanEditor.TimeSpanEditorFormat.DHMS;
            this.timeSpanEditor.Location = new System.Drawing.Point(401, 111);
            this.timeSpanEditor.MaxDuration = System.TimeSpan.Parse("62.00:00:00");
            this.timeSpanEditor.MinDuration = System.TimeSpan.Parse("00:01:00");
            this.timeSpanEditor.Name = "timeSpanEditor";
            this.timeSpanEditor.ShowUpDown = true;
            this.timeSpanEditor.Size = new System.Drawing.Size(170, 21);
            this.timeSpanEditor.TabIndex = 4;
            this.timeSpanEditor.TabKeyNavigationMode = RenbeTra.SmartFieldPackEditor.FieldPackEditor.TabKeyNavigationModes.EachField;
            this.timeSpanEditor.Value = System.TimeSpan.Parse("00:01:00");
            this.timeSpanEditor.ValueChanged += new System.EventHandler(this.TimeSpanEditorOnValueChanged);
            // 
            // editLabel
            // 
            appearance2.TextHAlignAsString = "Left";
            appearance2.TextVAlignAsString = "Middle";
            this.editLabel.Appearance = appearance2;
            this.editLabel.Location = new System.Drawing.Point(16, 140);
            this.editLabel.Name = "editLabel";
            this.editLabel.Size = new System.Drawing.Size(100, 23);
            this.editLabel.TabIndex = 5;
            this.editLabel.Text = "Printer:";
            // 
            // layoutSettingsButton
            // 
            this.layoutSettingsButton.Location = new System.Drawing.Point(210, 139);
            this.layoutSettingsButton.Name = "layoutSettingsButton";
            this.layoutSettingsButton.Size = new System.Drawing.Size(80, 23);
            this.layoutSettingsButton.TabIndex = 7;
            this.layoutSettingsButton.Text = "Bearbeiten";
            this.layoutSettingsButton.Click += new System.EventHandler(this.LayoutSettingsButtonOnClick);
            // 
            // layoutSettingsBox
            // 
            this.layoutSettingsBox.BorderShadowColor = System.Drawing.Color.Empty;
            this.layoutSettingsBox.Image = ((object)(resources.GetObject("layoutSettingsBox.Image")));
            this.layoutSettingsBox.Location = new System.Drawing.Point(184, 140);
            this.layoutSettingsBox.Name = "layoutSettingsBox";
            this.layoutSettingsBox.Size = new System.Drawing.Size(20, 20);
            this.layoutSettingsBox.TabIndex = 6;
            this.layoutSettingsBox.Visible = false;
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
            this._timeSpanTypeEditor.Location = new System.Drawing.Point(120, 109);
            this._timeSpanTypeEditor.Name = "_timeSpanTypeEditor";
            this._timeSpanTypeEditor.Size = new System.Drawing.Size(170, 21);
            this._timeSpanTypeEditor.TabIndex = 2;
            this._timeSpanTypeEditor.ValueChanged += new System.EventHandler(this.TimeSpanTypeEditorOnValueChanged);
            // 
            // _customTimeSpanLabel
            // 
            appearance3.TextVAlignAsString = "Middle";
            this._customTimeSpanLabel.Appearance = appearance3;
            this._customTimeSpanLabel.Location = new System.Drawing.Point(305, 109);
            this._customTimeSpanLabel.Name = "_customTimeSpanLabel";
            this._customTimeSpanLabel.Size = new System.Drawing.Size(87, 23);
            this._customTimeSpanLabel.TabIndex = 3;
            this._customTimeSpanLabel.Text = "Timespan:";
            // 
            // AutomaticPrintJobControl2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.Controls.Add(this._customTimeSpanLabel);
            this.Controls.Add(this._timeSpanTypeEditor);
            this.Controls.Add(this.layoutSettingsBox);
            this.Controls.Add(this.layoutSettingsButton);
            this.Controls.Add(this.editLabel);
            this.Controls.Add(this.timeSpanEditor);
            this.Controls.Add(this.timeSpanLabel);
            this.Controls.Add(this.triggerControl);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "AutomaticPrintJobControl2";
            this.Size = new System.Drawing.Size(578, 179);
            ((System.ComponentModel.ISupportInitialize)(this.timeSpanEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._timeSpanTypeEditor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
