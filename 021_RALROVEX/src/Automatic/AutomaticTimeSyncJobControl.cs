/*
 * A Windows Forms user control for editing the automatic time-synchronisation job of one device:
 * its trigger schedule, whether it is active, and a tolerance of up to two days. Initialize loads
 * the job for a device, or creates one, and keeps a cloned snapshot of it. UpdateUISettings then
 * turns the job into trigger settings and pushes them to the child controls. Edits in the trigger
 * control and the tolerance editor are written straight back into the job, and each one calls
 * FireSettingsChanged. Reload reacts to change notifications for the same device by reloading or
 * deactivating the job and refreshing the UI.
 */
using System;
using System.Runtime.CompilerServices;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Resources.Automatic;
using RenbeTra.SmartFieldPackEditor.Duration;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
    using Resources = Jalvirio.Fdm.Common.Resources.Automatic.Resources;

    /// <summary>
    /// Adds a time-sync-specific trigger mapping and a tolerance editor on top of the shared base
    /// control. It must be initialised with a device before any of the job-dependent members are
    /// used.
    /// </summary>
    public class AutomaticTimeSyncJobControl : AutomaticControlBase
    {
        #region Constants

        /// <summary>
        /// The quoted 'x' is a literal placeholder. InitToleranceEditor replaces it with the
        /// localised singular or plural word for day.
        /// </summary>
        private const string DefaultTimeSpanFormat = "d 'x' h:m:s";

        #endregion

        #region Members

        /// <summary>
        /// The job being edited. It is assigned only through the Job property, so a reference
        /// snapshot is taken with every assignment.
        /// </summary>
        private AutomaticTimeSynchronizeJob timeSyncJob;
        /// <summary>
        /// Remembered so that the active-state handler can re-enable the tolerance editor only when
        /// modifying is allowed.
        /// </summary>
        private bool isModifyAccessAllowed;
        private bool isStartStopAccessAllowed;
        /// <summary>
        /// The device whose job is shown. Initialize compares it by reference to skip reloading
        /// when it is called again for the same device.
        /// </summary>
        private Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IDevice deviceRef;

        private System.ComponentModel.IContainer components;
        private AutomaticTriggerControl triggerControl;
        private Infragistics.Win.Misc.UltraLabel toleranceLabel;
        private TimeSpanEditor toleranceEditor;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public AutomaticTimeSyncJobControl ()
        {
            // The designer components have to exist before InitializeUI, which reads the tolerance
            // editor's value and sets the label text.
            InitializeComponent();
            InitializeUI();
        }

        /// <summary>
        /// ----- InitializeUI -----
        ///
        /// Initializes the UI.
        /// </summary>
        private void InitializeUI ()
        {
            // With IsAlreadySet false, a job that has not been saved yet gets its trigger settings
            // from the base time-slot logic instead of from its own trigger.
            IsAlreadySet = false;
            DeviceType = DeviceType.Unknown;
            InitToleranceEditor();

            toleranceLabel.Text = Resources.StrTolerance;
        }
        #endregion

        #region Boolean properties

        private bool IsAlreadySet { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// ----- UpdateUISettings -----
        ///
        /// Updates the UI.
        /// </summary>
        private void UpdateUISettings ()
        {
            // A job with a negative Id that is not marked as set takes the suggested time slot.
            // Any other job maps its stored trigger, falling back to the device default period, an
            // interval of 1 and midnight when it has no trigger. StartTime uses a fixed date, so
            // only its time of day matters.
            var triggerSettings = Job.Id < 0 && IsAlreadySet == false
                                      ? GetTriggerSettingsByTimeSlot (false, UserPeriod)
                                      : new AutomaticTriggerSettings
                                            {
                                                EventKey = Job.Trigger != null ? Job.Trigger.EventPeriod : DefaultEventPeriod,
                                                RepeatAll = Job.Trigger != null ? Job.Trigger.Interval : 1,
                                                StartDay = Job.Trigger != null ? Job.Trigger.Day : (short) 0,
                                                StartMonth = Job.Trigger != null ? Job.Trigger.Month : (short) 0,
                                                StartTime = Job.Trigger != null
                                                                ? new DateTime (2009, 1, 1, Job.Trigger.Hour, Job.Trigger.Min,
                                                                                Job.Trigger.Sec)
                                                                : new DateTime (2009, 1, 1, 0, 0, 0),
                                                IsActiv = Job.Activ
                                            };

            // External triggering depends on the device and its link. The additional external
            // trigger is always switched off for this job type.
            triggerSettings.CanExtern = CanExternalyTriggered;
            triggerSettings.CanAdditionalExtern = false;
            UpdateSafeUI (triggerSettings);
        }

        private bool CanExternalyTriggered
        {
            get
            {
                // True only for a RadioPigPro on GSM or an M2460 on Ethernet, and false for every
                // other device or link. It dereferences deviceRef, so it needs Initialize to have
                // run first.
                return deviceRef.DeviceType == DeviceType.RadioPigPro
                           ? deviceRef.CommunicationSetting.CommunicationType == OnlineCommunicationType.GSM
                           : deviceRef.DeviceType == DeviceType.M2460 && deviceRef.CommunicationSetting.CommunicationType == OnlineCommunicationType.ETHERNET;
            }
        }

        /// <summary>
        /// ----- InitToleranceEditor -----
        ///
        /// Initializes the tolerance editor.
        /// </summary>
        private void InitToleranceEditor ()
        {
            // This is the value the designer set, which is zero ticks unless something changed it.
            // The format is therefore chosen once at construction and not again when the value
            // changes.
            var toleranceValue = (TimeSpan) toleranceEditor.Value;

            // More than one whole day uses the plural word, so 2.00:00:00 shows the plural. A
            // value of 1.00:00:00 or less uses the singular word.
            if (toleranceValue.Days > 1)
            {
                toleranceEditor.CustomFormat = ((TimeSpan) toleranceEditor.Value).Days > 9
                                                   ? DefaultTimeSpanFormat.Replace ("x", Resources.StrDays)
                                                   : DefaultTimeSpanFormat.Replace ("x", Resources.StrDays);
            }
            else
            {
                toleranceEditor.CustomFormat = DefaultTimeSpanFormat.Replace ("x", Resources.StrDay);
            }
        }

        /// <summary>
        /// Daily for the six listed device types and Weekly for all others. The same list appears
        /// in IsEventPeriodAllowed.
        /// </summary>
        private AutomaticTriggerTimeEvents DefaultEventPeriod
        {
            get
            {
                return DeviceType == DeviceType.Genius
                       || DeviceType == DeviceType.InTouchPro
                       || DeviceType == DeviceType.InTouchProNet
                       || DeviceType == DeviceType.InTouchL
                       || DeviceType == DeviceType.RadioPigPro
                       || DeviceType == DeviceType.M2460
                           ? AutomaticTriggerTimeEvents.Daily
                           : AutomaticTriggerTimeEvents.Weekly;
            }
        }

        /// <summary>
        /// The exact negation of the device list in DefaultEventPeriod. For those six types the
        /// user cannot change the period, and UpdateUI locks it to Daily.
        /// </summary>
        private bool IsEventPeriodAllowed
        {
            get
            {
                return DeviceType != DeviceType.Genius
                       && DeviceType != DeviceType.InTouchPro
                       && DeviceType != DeviceType.InTouchProNet
                       && DeviceType != DeviceType.InTouchL
                       && DeviceType != DeviceType.RadioPigPro
                       && DeviceType != DeviceType.M2460;
            }
        }

        private DeviceType DeviceType { get; set; }

        #endregion

        #region External interface

        /// <summary>
        /// You MUST call Initialize AFTER(!!!) database service connection is established.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Initialize(IDatabaseService databaseService, IDevice device, DeviceType deviceType)
        {
            // The base initialisation runs on every call, even when the early return below skips
            // reloading the job.
            Initialize(databaseService);

            // Calling Initialize again for the same device object keeps the loaded job and any
            // unsaved edits.
            if (Job != null && device == deviceRef)
            {                
                return;
            }

            deviceRef = device;

            DeviceType = deviceType;

            // A device with no stored job gets a new, unsaved job, so the control always has a job
            // to edit after this point.
            Job = LoadAutomaticJobByHostAndDevice<AutomaticTimeSynchronizeJob>(device) ??
                  new AutomaticTimeSynchronizeJob(device);

            UpdateUISettings();
        }

        /// <summary>
        /// The setter clones the new job into ReferenceJob. IsDirty compares against that clone, so
        /// it reports only changes made since the last load or reload.
        /// </summary>
        public AutomaticTimeSynchronizeJob Job
        {
            get
            {
                return timeSyncJob;
            }
            private set
            {
                timeSyncJob = value;
                ReferenceJob = (IAutomaticJob)timeSyncJob.Clone ();
            }
        }

        public bool IsValid { get; private set; }

        public bool IsDirty
        {
            // Relies on the job's Equals override to compare content. Any change made by the
            // handlers below makes the control dirty.
            get { return !ReferenceJob.Equals (Job); }
        }

        public void SetModifyAccess (bool isAllowed)
        {
            isModifyAccessAllowed = isAllowed;
            triggerControl.SetModifyAccess (isAllowed);

            // This can only disable the tolerance editor. Re-enabling it happens in the
            // active-state handler, and only when modifying is allowed.
            toleranceEditor.Enabled = isModifyAccessAllowed ? toleranceEditor.Enabled : false;
        }

        public void SetStartStopAccess (bool isAllowed)
        {
            isStartStopAccessAllowed = isAllowed;
            triggerControl.SetStartStopAccess (isAllowed);
        }

        #endregion


        /// <summary>
        /// Sets the trigger control first, so that the device restriction below overrides whatever
        /// period the settings carried.
        /// </summary>
        protected override void UpdateUI (AutomaticTriggerSettings triggerSettings)
        {
            triggerControl.UpdateUISettings (triggerSettings);

            // For the six fixed-period device types, the period shown is forced to Daily and the
            // user cannot change it.
            if (!IsEventPeriodAllowed)
            {
                triggerControl.EventPeriod = DefaultEventPeriod;
                triggerControl.IsEvendPeriodPanelEnabled = false;
            }

            // The tolerance is stored as ticks. For example, 36000000000 ticks is shown as one
            // hour.
            toleranceEditor.Value = TimeSpan.FromTicks (Job.Tolerance);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override void Reload (AutomaticChangeEventArgs evtArgs, object sender)
        {
            // Ignores notifications raised by this control itself, empty notifications, and
            // notifications that arrive before a job has been loaded.
            if (sender == this || evtArgs == null || Job == null) return;

            // Keeps only time-sync jobs whose device has the same database id as this job's
            // device. A job without a device on either side never matches.
            var jobs = evtArgs.Jobs.FindAll(j => j.GetType() == typeof(AutomaticTimeSynchronizeJob)
                                 && ((AutomaticTimeSynchronizeJob)j).Device != null
                                 && Job.Device != null
                                 && Job.Device.DatabaseId == ((AutomaticTimeSynchronizeJob)j).Device.DatabaseId);

            if (jobs.Count == 0) return;

            switch (evtArgs.Event)
            {
                // A delete only switches the local job off. It stays loaded and its Id is kept.
                case AutomaticChangeEvents.Delete:
                    Job.Activ = false;
                    break;

                case AutomaticChangeEvents.System:
                case AutomaticChangeEvents.Insert:
                case AutomaticChangeEvents.Update:
                    // Insert, update and system changes reload the job from the database, falling
                    // back to a new job. The Job setter then resets the dirty snapshot.
                    Job = LoadAutomaticJobByHostAndDevice<AutomaticTimeSynchronizeJob>(Job.Device) ??
                          new AutomaticTimeSynchronizeJob(Job.Device);
                    break;
                default:
                    // Any other event value is treated as an error, not ignored.
                    throw new ArgumentOutOfRangeException();
            }

            if (Job == null) throw new NullReferenceException("AutomaticTimeSynchronizeJobControl.Reload Job is null.");

            UpdateUISettings();
        }

        #region Event Handling

        private void triggerControl_OnActiveStateChanged (bool state)
        {
            if (Job == null) return;

            // The job becomes active only if the control reports it as active and the user holds
            // start/stop rights. Without those rights it is always stored as inactive.
            Job.Activ = state && isStartStopAccessAllowed;
            // Ties the tolerance editor's enabled state to both the active state and the modify
            // right.
            toleranceEditor.Enabled = state && isModifyAccessAllowed;

            FireSettingsChanged();
        }

        private void triggerControl_OnValueChanged (AutomaticTriggerSettings settings)
        {
            if (settings == null || Job == null) return;

            // A trigger is created on first edit if the job has none. Null numeric settings are
            // stored as 0.
            Job.Trigger = Job.Trigger ?? new AutomaticJobTrigger();
            Job.Trigger.EventPeriod = settings.EventKey;
            Job.Trigger.Interval = (short) (settings.RepeatAll ?? 0);
            Job.Trigger.Day = (short) (settings.StartDay ?? 0);
            Job.Trigger.Month = (short) (settings.StartMonth ?? 0);

            
            // When no start time is supplied, the validity flag and the stored hour, minute and
            // second are left as they were.
            if (settings.StartTime != null)
            {
                // Formats the time of day as HH:mm:ss and parses it back, so the date part is
                // discarded and only hours, minutes and seconds remain.
                var time = TimeSpan.Parse(settings.StartTime.Value.ToString("HH:mm:ss", new System.Globalization.CultureInfo("de-DE")));
                // Any time from 02:00:00 to 02:59:59, plus exactly 03:00:00, marks the job
                // invalid. For example, 02:30:15 is rejected, while 03:00:01 and 01:59:59 are
                // accepted.
                if ((time.Hours == 2 && time.Minutes >= 0)
                    || (time.Hours == 3 && time.Minutes == 0 && time.Seconds == 0))
                {
                    IsValid = false;
                    triggerControl.SetError(Resources.StrAutomaticTimeSyncInvalidRange);
                }
                else
                {
                    triggerControl.ResetError();
                    IsValid = true;
                }

                // The time is stored even when it is flagged invalid. IsValid is what reports the
                // problem to callers.
                Job.Trigger.Hour = (short)time.Hours;
                Job.Trigger.Min = (short) time.Minutes;
                Job.Trigger.Sec = (short) time.Seconds;
            }
            FireSettingsChanged();
        }

        private void toleranceEditor_ValueChanged(object sender, EventArgs e)
        {
            if (Job == null) return;

            // Stores the editor value as ticks, which is the reverse of the conversion in
            // UpdateUI.
            Job.Tolerance = ((TimeSpan) toleranceEditor.Value).Ticks;
            FireSettingsChanged();
        }

        #endregion

        #region Designer

        protected override void Dispose (bool disposing)
        {
            // Disposes the designer component container when one was created, then lets the base
            // class release the child controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent ()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.triggerControl = new AutomaticTriggerControl();
            this.toleranceLabel = new Infragistics.Win.Misc.UltraLabel();
            this.toleranceEditor = new TimeSpanEditor();
            ((System.ComponentModel.ISupportInitialize)(this.toleranceEditor)).BeginInit();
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
            // toleranceLabel
            // 
            appearance1.TextVAlignAsString = "Middle";
            this.toleranceLabel.Appearance = appearance1;
            this.toleranceLabel.Location = new System.Drawing.Point(16, 110);
            this.toleranceLabel.Name = "toleranceLabel";
            this.toleranceLabel.Size = new System.Drawing.Size(100, 23);
            this.toleranceLabel.TabIndex = 1;
            // This designer text is replaced by the localised resource in InitializeUI.
            this.toleranceLabel.Text = "Toleranz:";
            // 
            // toleranceEditor
            // 
            this.toleranceEditor.CustomFormat = "'                      ' d 'Days' h:m:s";
            this.toleranceEditor.FixedWidth = false;
            this.toleranceEditor.Format = TimeSpanEditor.TimeSpanEditorFormat.Custom;
            this.toleranceEditor.Location = new System.Drawing.Point(120, 111);
            // Limits the tolerance to between zero and two days. The day-word choice in
            // InitToleranceEditor therefore only ever sees 0 to 2 days.
            this.toleranceEditor.MaxDuration = TimeSpan.Parse("2.00:00:00");
            this.toleranceEditor.MinDuration = TimeSpan.Parse("00:00:00");
            this.toleranceEditor.Name = "toleranceEditor";
            this.toleranceEditor.ShowUpDown = true;
            this.toleranceEditor.Size = new System.Drawing.Size(170, 21);
            this.toleranceEditor.TabIndex = 2;
            this.toleranceEditor.ValueChanged += new EventHandler(this.toleranceEditor_ValueChanged);
            // 
            // AutomaticTimeSyncJobControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.Controls.Add(this.toleranceEditor);
            this.Controls.Add(this.toleranceLabel);
            this.Controls.Add(this.triggerControl);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "AutomaticTimeSyncJobControl";
            this.Size = new System.Drawing.Size(597, 158);
            ((System.ComponentModel.ISupportInitialize)(this.toleranceEditor)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
