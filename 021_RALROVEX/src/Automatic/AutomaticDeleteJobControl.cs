/*
 * A Windows Forms control for editing the automatic delete-values job of one device. It combines a
 * trigger sub-control for the schedule, a combo for choosing the time span type, and a duration
 * editor for the custom time slot. Initialize loads the device's job, or creates a new one, and
 * UpdateUISettings turns it into trigger settings that go to the base class's UpdateSafeUI. Each
 * editor's change handler writes the edit into Job, recomputes which editors are enabled and calls
 * FireSettingsChanged. Reload follows change events for delete jobs of the same device, and
 * IsDirty compares Job with the clone taken when Job was last assigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using RenbeTra.SmartFieldPackEditor;
using RenbeTra.SmartFieldPackEditor.Duration;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
    /// <summary>
    /// User control to setup automatic job values to delete.
    /// </summary>
    public class AutomaticDeleteJobControl : AutomaticControlBase
    {
        #region fields

        /// <summary>
        /// The quoted 'x' is a placeholder that InitTimeSlotEditorUI replaces with the localized
        /// day or days word, giving for example "d 'Days' h:m:s".
        /// </summary>
        private const string DefaultTimeSpanFormat = "d 'x' h:m:s";

        #endregion

        #region fields

        /// <summary>
        /// The device.
        /// </summary>
        private IDevice deviceRef;

        /// <summary>
        /// Stated, that the modify access are allowed.
        /// </summary>
        private bool isModifyAccessAllowed;

        /// <summary>
        /// Stated, that the user can allowed to start and stop a job.
        /// </summary>
        private bool isStartStopAccessAllowed;

        /// <summary>
        /// The delete value job.
        /// </summary>
        private AutomaticDeleteValuesJob deleteValuesJob;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Its OnValueChanged and OnActiveStateChanged events are wired in InitializeComponent to
        /// the trigger handlers below.
        /// </summary>
        private AutomaticTriggerControl triggerControl;

        private UltraLabel timeSlotLabel;

        private TimeSpanEditor timeSlotEditor;

        /// <summary>
        /// After InitializeUI, its items carry TimeSpanType values with Custom at index 0, which
        /// IsCustomTimeSpanSelected relies on.
        /// </summary>
        private UltraComboEditor _timeSpanTypeEditor;

        private UltraLabel _customTimeSpanLabel;

        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instanc of the <see cref="AutomaticDeleteJobControl"/> class.
        /// </summary>
        public AutomaticDeleteJobControl()
        {
            // The designer controls must exist before InitializeUI replaces their items and texts.
            this.InitializeComponent();
            this.InitializeUI();
        }

        #endregion

        #region methods

        private void InitializeUI()
        {
            this.InitTimeSpanTypeEditor();
            this.InitTimeSlotEditorUI();
            this.InitEditorLabelUI();
        }

        private void InitEditorLabelUI()
        {
            this.timeSlotLabel.Text = Resources.Automatic.Resources.StrTimeSlot;
            this._customTimeSpanLabel.Text = Resources.Automatic.Resources.Period;
        }

        private void InitTimeSpanTypeEditor()
        {
            // Clearing drops the designer items, whose DataValue is a string; only enum values can
            // match in SetTimeSpanTypeInEditor and survive the cast in
            // TimeSpanTypeEditorOnValueChanged.
            this._timeSpanTypeEditor.Items.Clear();
            this._timeSpanTypeEditor.Items.Add(new ValueListItem(TimeSpanType.Custom, Resources.Automatic.Resources.TimeSpanTypeCustom));
            this._timeSpanTypeEditor.Items.Add(new ValueListItem(TimeSpanType.LastMonth, Resources.Automatic.Resources.TimeSpanTypeLastMonth));
            this._timeSpanTypeEditor.Items.Add(new ValueListItem(TimeSpanType.LastYear, Resources.Automatic.Resources.TimeSpanTypeLastYear));
            // Any ValueChanged raised here comes before a Job exists, so the handler returns
            // early.
            this._timeSpanTypeEditor.SelectedIndex = 0;
        }

        private void InitTimeSlotEditorUI()
        {

            // With no value, the designer's format stays in place.
            if (this.timeSlotEditor.Value == null)
                return;
            // Only more than one day uses the plural, so 2 days gives StrDays while 1 day and 0
            // days both give StrDay.
            if (((TimeSpan)this.timeSlotEditor.Value).Days > 1)
                this.timeSlotEditor.CustomFormat = DefaultTimeSpanFormat.Replace("x", Resources.Automatic.Resources.StrDays);
            else
                this.timeSlotEditor.CustomFormat = DefaultTimeSpanFormat.Replace("x", Resources.Automatic.Resources.StrDay);
        }

        /// <summary>
        /// Update user interface.
        /// </summary>
        private void UpdateUISettings()
        {
            // A negative Id takes settings derived from UserPeriod; otherwise they come from the
            // stored trigger, falling back to interval 1, day and month 0 and midnight when
            // Trigger is null. Only the hour, minute and second of StartTime are taken from the
            // job.
            var setting = this.Job.Id < 0
                ? this.GetTriggerSettingsByTimeSlot(this.Job.Activ, this.UserPeriod)
                : new AutomaticTriggerSettings
                      {
                          EventKey = this.Job.Trigger != null ? this.Job.Trigger.EventPeriod : new AutomaticJobTrigger().EventPeriod,
                          RepeatAll = this.Job.Trigger != null ? (int)this.Job.Trigger.Interval : 1,
                          StartDay = this.Job.Trigger != null ? this.Job.Trigger.Day : (short)0,
                          StartMonth = this.Job.Trigger != null ? this.Job.Trigger.Month : (short)0,
                          StartTime = new DateTime(2009, 1, 1, this.Job.Trigger != null ? this.Job.Trigger.Hour : 0, this.Job.Trigger != null ? this.Job.Trigger.Min : 0, this.Job.Trigger != null ? this.Job.Trigger.Sec : 0),
                          IsActiv = this.Job.Activ
                      };
            // External triggering is offered only when CanExternalyTriggered holds, and the
            // additional external trigger is always off.
            setting.CanExtern = this.CanExternalyTriggered;
            setting.CanAdditionalExtern = false;

            this.UpdateSafeUI(setting);
        }

        /// <summary>
        /// True only when the job has a trigger, is active and is not set to the Manuel period; the
        /// time span editors stay disabled otherwise.
        /// </summary>
        private bool IsTimeSpanActiv
        {
            get
            {
                return this.Job != null && this.Job.Trigger != null && this.Job.Activ && this.Job.Trigger.EventPeriod != AutomaticTriggerTimeEvents.Manuel;
            }
        }

        private bool IsCustomTimeSpanSelected
        {
            get
            {
                return this._timeSpanTypeEditor.SelectedIndex == 0;
            }
        }

        private bool CanExternalyTriggered
        {
            get
            {
                // Only a device of type Device that communicates over TCP qualifies.
                return this.deviceRef != null && 
                    this.deviceRef.DeviceType == Jalvirio.Fdm.Common.Interfaces.Enums.DeviceType.Device &&
                    this.deviceRef.CommunicationSetting.CommunicationType == Jalvirio.Fdm.Common.Interfaces.Enums.OnlineCommunicationType.TCP;
            }
        }

        #endregion

        /// <summary>
        /// Selects the item whose DataValue equals the given type and falls back to index 0, which
        /// is Custom, when none matches.
        /// </summary>
        private void SetTimeSpanTypeInEditor(TimeSpanType type)
        {
            foreach (var item in this._timeSpanTypeEditor.Items)
            {
                if(object.Equals(item.DataValue, type))
                {
                    this._timeSpanTypeEditor.SelectedItem = item;
                    return;
                }
            }
            this._timeSpanTypeEditor.SelectedIndex = 0;
        }

        #region Overrides of AutomaticControlBase

        protected override void UpdateUI(AutomaticTriggerSettings triggerSettings)
        {
            this.triggerControl.UpdateUISettings(triggerSettings);
            // An empty time slot becomes 100 days and is written into the Job itself, so
            // TimeSpan.Parse below always gets a value.
            if (string.IsNullOrEmpty(this.Job.TimeSlot))
            {
                this.Job.TimeSlot = "100.00:00:00";
            }

            // The combo must be set before the enabled state is computed, because
            // IsCustomTimeSpanSelected reads its selection.
            this.SetTimeSpanTypeInEditor(this.Job.TimeSpanType);
            this.timeSlotEditor.Value = TimeSpan.Parse(this.Job.TimeSlot);
            this.timeSlotEditor.Enabled = this.timeSlotLabel.Enabled = this.isModifyAccessAllowed && this.IsTimeSpanActiv && this.IsCustomTimeSpanSelected;
            this._timeSpanTypeEditor.Enabled = this.isModifyAccessAllowed && this.IsTimeSpanActiv;
        }

        /// <summary>
        /// Synchronized locks on this, the same monitor as the Job getter, which can re-enter it.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override void Reload(AutomaticChangeEventArgs evtArgs, object sender)
        {
            // Events raised by this control itself, events without arguments and calls made before
            // a Job is loaded are ignored.
            if (sender == this || evtArgs == null || this.Job == null) return;
            // Continues only if the event contains a job of exactly this type whose device has the
            // same DatabaseId as this job's device.
            if (!evtArgs.Jobs.Exists(j => j.GetType() == typeof(AutomaticDeleteValuesJob) && ((AutomaticDeleteValuesJob)j).Device != null && this.Job.Device != null && this.Job.Device.DatabaseId == ((AutomaticDeleteValuesJob)j).Device.DatabaseId)) return;
            switch (evtArgs.Event)
            {
                case AutomaticChangeEvents.Delete:
                    // A deleted job stays in place but is marked inactive.
                    this.Job.Activ = false;
                    break;
                case AutomaticChangeEvents.Insert:
                case AutomaticChangeEvents.Moved:
                case AutomaticChangeEvents.Modified:
                    // Reloads from the database or starts a fresh job for the same device; the Job
                    // setter takes a new reference clone, so IsDirty becomes false.
                    this.Job = this.LoadAutomaticJobByHostAndDevice<AutomaticDeleteValuesJob>(this.Job.Device) ?? new AutomaticDeleteValuesJob(this.Job.Device);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            if(this.Job == null)
            {
                throw new NullReferenceException("AutomaticDeleteJobControl.Reload Job is null.");
            }
            this.UpdateUISettings();
        }

        public bool IsValid { get { return true; } }
        /// <summary>
        /// Compares against the clone taken in the Job setter, so the result depends on the job
        /// type's Equals.
        /// </summary>
        public bool IsDirty { get { return !this.ReferenceJob.Equals(this.Job); } }

        #endregion

        #region Implementation of IAutomaticUIControl

        /// <summary>
        /// Initializes the specified database service.
        /// </summary>
        /// <param name="databaseService">
        /// The database service.
        /// </param>
        /// <param name="device">
        /// The device.
        /// </param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Initialize(Jalvirio.Fdm.Common.Interfaces.DatabaseService.IDatabaseService databaseService, IDevice device)
        {
            this.Initialize(databaseService);
            // For the same device object with a job already loaded, nothing is reloaded; any other
            // device reference replaces the job.
            if (this.Job != null && device == this.deviceRef) return;
            this.deviceRef = device;
            this.Job = this.LoadAutomaticJobByHostAndDevice<AutomaticDeleteValuesJob>(device) ?? new AutomaticDeleteValuesJob(device);
            this.UpdateUISettings();
        }

        /// <summary>
        /// Initializes the specified database service.
        /// </summary>
        /// <param name="databaseService">
        /// The database service.
        /// </param>
        /// <param name="device">
        /// The device.
        /// </param>
        /// <param name="timeSlots">
        /// The time slots.
        /// </param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Initialize(Jalvirio.Fdm.Common.Interfaces.DatabaseService.IDatabaseService databaseService, IDevice device, IList<IPeriod> timeSlots)
        {
            // The check happens before any state changes.
            if (timeSlots == null) { throw new ArgumentNullException("timeSlots"); }

            this.Initialize(databaseService);
            if (this.Job != null && device == this.deviceRef) return;
            this.deviceRef = device;
            this.Job = this.LoadAutomaticJobByHostAndDevice<AutomaticDeleteValuesJob>(device) ?? new AutomaticDeleteValuesJob(device);

            // The first entry of timeSlots becomes UserPeriod; UpdateUISettings reads it for jobs
            // with a negative Id, so this must happen before that call.
            if (HasPeriodChanged(timeSlots, UserPeriod))
            {
                this.UserPeriod = timeSlots[0];
            }

            this.UpdateUISettings();
        }

        /// <summary>
        /// Gets Job.
        /// </summary>
        public AutomaticDeleteValuesJob Job
        {
            get
            {
                // Same monitor as the Synchronized methods.
                lock (this)
                {
                    return this.deleteValuesJob;
                }
            }

            private set
            {
                this.deleteValuesJob = value;
                // The value must not be null because Clone is called on it; the clone is the
                // baseline for IsDirty.
                this.ReferenceJob = (IAutomaticJob)this.deleteValuesJob.Clone();
            }
        }

        /// <summary>
        /// Set modify and start/stop access.
        /// </summary>
        /// <param name="isAllowed">
        /// True, to set.
        /// </param>
        public void SetModifyAccess(bool isAllowed)
        {
            // The flag is stored first because the enabled states below read it.
            this.isModifyAccessAllowed = isAllowed;
            this.triggerControl.SetModifyAccess(isAllowed);

            this.timeSlotEditor.Enabled = this.isModifyAccessAllowed && this.IsTimeSpanActiv && this.IsCustomTimeSpanSelected;
            this._timeSpanTypeEditor.Enabled = this.isModifyAccessAllowed && this.IsTimeSpanActiv;
        }

        public void SetStartStopAccess(bool isAllowed)
        {
            this.isStartStopAccessAllowed = isAllowed;
            this.triggerControl.SetStartStopAccess(isAllowed);
        }

        #endregion

        #region Event Handling.

        private void TimeSlotEditorOnValueChanged(object sender, EventArgs e)
        {
            // A missing job or value is ignored.
            if (this.Job == null || this.timeSlotEditor.Value == null) { return; }
            this.InitTimeSlotEditorUI();
            // TimeSpan.ToString gives for example "2.03:00:00" for 2 days 3 hours, the form
            // TimeSpan.Parse reads back in UpdateUI.
            this.Job.TimeSlot = this.timeSlotEditor.Value.ToString();
            this.FireSettingsChanged();
        }

        /// <summary>
        /// Change of trigger state event handler.
        /// </summary>
        /// <param name="state">
        /// The state.
        /// </param>
        private void AutomaticTriggerControlOnActiveStateChanged(bool state)
        {
            if (this.Job == null) return;
            // Here enabling depends only on the new state and modify access, not on the Custom
            // selection.
            this.timeSlotEditor.Enabled = state && this.isModifyAccessAllowed;
            this.timeSlotLabel.Enabled = state && this.isModifyAccessAllowed;
            this._timeSpanTypeEditor.Enabled = state && this.isModifyAccessAllowed;

            // Without start/stop access, switching the trigger on still leaves the job inactive.
            this.Job.Activ = state && this.isStartStopAccessAllowed;
            this.FireSettingsChanged();
        }

        /// <summary>
        /// Change of Auto update trigger value
        /// </summary>
        /// <param name="settings">
        /// The settings.
        /// </param>
        private void AutomaticTriggerControlOnValueChanged(AutomaticTriggerSettings settings)
        {
            if (settings == null || this.Job == null) return;
            // A trigger is created on first edit, and missing interval, day or month values become
            // 0.
            this.Job.Trigger = this.Job.Trigger ?? new AutomaticJobTrigger();
            this.Job.Trigger.EventPeriod = settings.EventKey;
            this.Job.Trigger.Interval = (short)(settings.RepeatAll ?? 0);
            this.Job.Trigger.Day = (short)(settings.StartDay ?? 0);
            this.Job.Trigger.Month = (short)(settings.StartMonth ?? 0);
            if (settings.StartTime.HasValue)
            {
                var cult = new CultureInfo("de-DE");
                // The start time is formatted as HH:mm:ss in a fixed culture and parsed back, so
                // 14:05:30 yields Hour 14, Min 5, Sec 30.
                var time = TimeSpan.Parse(settings.StartTime.Value.ToString("HH:mm:ss", cult));
                this.Job.Trigger.Hour = (short)time.Hours;
                this.Job.Trigger.Min = (short)time.Minutes;
                this.Job.Trigger.Sec = (short)time.Seconds;
            }

            // Recomputed after the trigger update because IsTimeSpanActiv reads the new
            // EventPeriod.
            this.timeSlotEditor.Enabled = this.timeSlotLabel.Enabled = this.isModifyAccessAllowed && this.IsTimeSpanActiv && this.IsCustomTimeSpanSelected;
            this._timeSpanTypeEditor.Enabled = this.isModifyAccessAllowed && this.IsTimeSpanActiv;
            this.FireSettingsChanged();
        }

        private void TimeSpanTypeEditorOnValueChanged(object sender, System.EventArgs e)
        {
            if (this.Job == null || this._timeSpanTypeEditor.SelectedItem == null) return;
            // The cast needs the enum items added by InitTimeSpanTypeEditor; the designer items
            // hold strings.
            this.Job.TimeSpanType = (TimeSpanType)this._timeSpanTypeEditor.SelectedItem.DataValue;
            this.timeSlotEditor.Enabled = this.timeSlotLabel.Enabled = this.isModifyAccessAllowed && this.IsTimeSpanActiv && this.IsCustomTimeSpanSelected;
            this._timeSpanTypeEditor.Enabled = this.isModifyAccessAllowed && this.IsTimeSpanActiv;
            this.FireSettingsChanged();
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// True if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer components only during explicit disposal, then lets the base class
            // release the rest.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            ValueListItem valueListItem1 = new ValueListItem();
            ValueListItem valueListItem2 = new ValueListItem();
            ValueListItem valueListItem3 = new ValueListItem();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this.triggerControl = new AutomaticTriggerControl();
            this.timeSlotLabel = new UltraLabel();
            this.timeSlotEditor = new TimeSpanEditor();
            this._timeSpanTypeEditor = new UltraComboEditor();
            this._customTimeSpanLabel = new UltraLabel();
            ((ISupportInitialize)(this.timeSlotEditor)).BeginInit();
            ((ISupportInitialize)(this._timeSpanTypeEditor)).BeginInit();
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
            this.triggerControl.Location = new Point(0, 0);
            this.triggerControl.Margin = new Padding(4);
            this.triggerControl.Name = "triggerControl";
            this.triggerControl.Size = new Size(575, 105);
            this.triggerControl.TabIndex = 0;
            this.triggerControl.OnValueChanged += new AutomaticTriggerControl.OnValueChangedDelegate(this.AutomaticTriggerControlOnValueChanged);
            this.triggerControl.OnActiveStateChanged += new AutomaticTriggerControl.OnActiveStateChangedDelegate(this.AutomaticTriggerControlOnActiveStateChanged);
            // 
            // timeSlotLabel
            // 
            appearance1.TextVAlignAsString = "Middle";
            this.timeSlotLabel.Appearance = appearance1;
            this.timeSlotLabel.Location = new Point(305, 111);
            this.timeSlotLabel.Name = "timeSlotLabel";
            this.timeSlotLabel.Size = new Size(94, 23);
            this.timeSlotLabel.TabIndex = 1;
            this.timeSlotLabel.Text = "Zeitversatz:";
            // 
            // timeSlotEditor
            // 
            this.timeSlotEditor.CustomFormat = "'                     ' d 'Tage' h:m:s";
            this.timeSlotEditor.FixedWidth = false;
            this.timeSlotEditor.Format = TimeSpanEditor.TimeSpanEditorFormat.Custom;
            this.timeSlotEditor.Location = new Point(401, 111);
            this.timeSlotEditor.MaxDuration = TimeSpan.Parse("730.00:00:00");
            this.timeSlotEditor.MinDuration = TimeSpan.Parse("00:01:00");
            this.timeSlotEditor.Name = "timeSlotEditor";
            this.timeSlotEditor.ShowUpDown = true;
            this.timeSlotEditor.Size = new Size(170, 21);
            this.timeSlotEditor.TabIndex = 4;
            this.timeSlotEditor.TabKeyNavigationMode = FieldPackEditor.TabKeyNavigationModes.EachField;
            this.timeSlotEditor.Value = TimeSpan.Parse("00:10:00");
            this.timeSlotEditor.ValueChanged += new EventHandler(this.TimeSlotEditorOnValueChanged);
            // 
            // _timeSpanTypeEditor
            // 
            this._timeSpanTypeEditor.DropDownStyle = DropDownStyle.DropDown;
            valueListItem1.DataValue = "ValueListItem0";
            valueListItem1.DisplayText = "Custom";
            valueListItem2.DataValue = "ValueListItem1";
            valueListItem2.DisplayText = "Last Month";
            valueListItem3.DataValue = "ValueListItem2";
            valueListItem3.DisplayText = "Last Year";
            this._timeSpanTypeEditor.Items.AddRange(new ValueListItem[] { valueListItem1, valueListItem2, valueListItem3 });
            this._timeSpanTypeEditor.Location = new Point(120, 113);
            this._timeSpanTypeEditor.Name = "_timeSpanTypeEditor";
            this._timeSpanTypeEditor.Size = new Size(170, 21);
            this._timeSpanTypeEditor.TabIndex = 2;
            this._timeSpanTypeEditor.ValueChanged += new EventHandler(this.TimeSpanTypeEditorOnValueChanged);
            // 
            // _customTimeSpanLabel
            // 
            appearance2.TextVAlignAsString = "Middle";
            this._customTimeSpanLabel.Appearance = appearance2;
            this._customTimeSpanLabel.Location = new Point(17, 113);
            this._customTimeSpanLabel.Name = "_customTimeSpanLabel";
            this._customTimeSpanLabel.Size = new Size(87, 23);
            this._customTimeSpanLabel.TabIndex = 3;
            this._customTimeSpanLabel.Text = "Timespan:";
            // 
            // AutomaticDeleteJobControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScrollMinSize = new Size(0, 0);
            this.Controls.Add(this._customTimeSpanLabel);
            this.Controls.Add(this._timeSpanTypeEditor);
            this.Controls.Add(this.timeSlotEditor);
            this.Controls.Add(this.timeSlotLabel);
            this.Controls.Add(this.triggerControl);
            this.Margin = new Padding(4);
            this.Name = "AutomaticDeleteJobControl";
            this.Size = new Size(578, 148);
            ((ISupportInitialize)(this.timeSlotEditor)).EndInit();
            ((ISupportInitialize)(this._timeSpanTypeEditor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
