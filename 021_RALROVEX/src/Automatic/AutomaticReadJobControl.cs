/*
 * A WinForms control that edits the automatic read-out job of one device through an embedded
 * AutomaticTriggerControl. Initialize loads the stored job for the device, or makes a new one, and
 * UpdateUISettings copies its trigger into the child control. The child's events write edits back
 * into Job and call FireSettingsChanged. Reload refreshes the job when change events for the same
 * device come from another sender. The host queries IsDirty against a snapshot taken when Job is
 * assigned, and IsValid for the externally triggered batch rule.
 */
namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
    using Jalvirio.Fdm.Common.Interfaces;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Resources.Automatic;

    public class AutomaticReadJobControl : AutomaticControlBase
    {
        /// <summary>
        /// Working copy that the trigger control edits; it is only replaced through the Job setter,
        /// so the snapshot used by IsDirty stays in step.
        /// </summary>
        private AutomaticReadJob readOutJob;

        private bool isModifyAccessAllowed;

        /// <summary>
        /// Gates activation: an activate request from the trigger control is stored as inactive
        /// unless this is true.
        /// </summary>
        private bool isStartStopAccessAllowed;

        /// <summary>
        /// The device passed to Initialize; it is compared by reference to skip a reload when the
        /// same device is shown again.
        /// </summary>
        private IDevice deviceRef;
        /// <summary>
        /// Keeps IsValid from showing the conflict message again on each repeated check while the
        /// conflict lasts.
        /// </summary>
        private bool _batchErrorShown;
        private ITopologyService _topologyService;

        private IContainer components;

        private AutomaticTriggerControl triggerControl;

        public AutomaticReadJobControl()
        {
            this.InitializeComponent();
            this.InitializeUI();
        }

        private void InitializeUI()
        {
        }


        private void UpdateUISettings()
        {
            // With no trigger, the defaults are the event period of a fresh AutomaticJobTrigger,
            // interval 1, day and month 0 and a start time of 00:00:00. Only the time of day in
            // StartTime is read back, because TriggerControlOnValueChanged formats it as HH:mm:ss.
            AutomaticTriggerSettings settings = new AutomaticTriggerSettings
                {
                    EventKey = this.Job.Trigger != null ? this.Job.Trigger.EventPeriod : new AutomaticJobTrigger().EventPeriod,
                    RepeatAll = this.Job.Trigger != null ? this.Job.Trigger.Interval : 1,
                    StartDay = this.Job.Trigger != null ? this.Job.Trigger.Day : (short)0,
                    StartMonth = this.Job.Trigger != null ? this.Job.Trigger.Month : (short)0,
                    StartTime = this.Job.Trigger != null ? new DateTime(2009, 1, 1, this.Job.Trigger.Hour, this.Job.Trigger.Min, this.Job.Trigger.Sec) : new DateTime(2009, 1, 1, 0, 0, 0),
                    CanExtern = this.CanExternalyTriggered,
                    CanAdditionalExtern = this.CanExternalyTriggered,
                    IsActiv = this.Job.Activ,
                    IsAdditionalExtern =  this.Job.IsAdditionalExtern
                };

            this.UpdateSafeUI(settings);
        }

        /// <summary>
        /// true only for QComBatch via LiveData and for ECC
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Entire method is rather simple.")]
        private bool CanExternalyTriggered
        {
            get
            {
                // Reads deviceRef, so Initialize must have set a device before the settings are
                // built.
                return (this.deviceRef.DeviceType == DeviceType.QComBatch && this.deviceRef.CommunicationSetting.CommunicationType == OnlineCommunicationType.LiveDataC1)
                    || (this.deviceRef.DeviceType == DeviceType.EmbeddedControlCenter && this.deviceRef.CommunicationSetting.CommunicationType == OnlineCommunicationType.ECC);
            }
        }

        /// <summary>
        /// current job can not be checked since it must also be part of result 
        /// and since current job may not have valid serial yet a lot of duplicates would occur
        /// </summary>
        /// <param name="conflictingDevice">not null if error was found</param>
        private bool CheckBatchTriggeredReadoutIsValid(out IDevice conflictingDevice)
        {
            // Only jobs marked as additional external triggers take part in the check; all others
            // pass at once.
            if (!Job.IsAdditionalExtern)
            {
                conflictingDevice = null;
                return true;
            }
            try
            {
                // Without a database layer no other jobs can be compared, so the job counts as
                // valid.
                if (!DatabaseService.IsDatabaseLayerAvailable || DatabaseService.AutomaticDatabaseLayer == null)
                {
                    conflictingDevice = null;
                    return true;
                }

                var jobs = DatabaseService.AutomaticDatabaseLayer.GetAutomaticJobs<AutomaticReadJob>();
                foreach (var job in jobs)
                {
                    // Each other active job is compared. Example: with this device at DatabaseId
                    // 5, an active additional-extern job on a device with the same serial and
                    // DatabaseId 7 is a conflict, while one at DatabaseId 3 is not.
                    if (job.Activ && job.Id != Job.Id)
                    {
                        if ((!string.Empty.Equals(job.Device.SerialNumber) || !string.Empty.Equals(Job.Device.SerialNumber)))
                        {
                            if (string.Equals(job.Device.SerialNumber, Job.Device.SerialNumber, StringComparison.OrdinalIgnoreCase) && job.IsAdditionalExtern 
                                && job.Device.DatabaseId > Job.Device.DatabaseId)
                            {
                                conflictingDevice = job.Device;

                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            conflictingDevice = null;
            return true;
        }

        private void ShowBatchTriggeredReadoutError(IDevice conflictingDevice)
        {
            // "-" stands in for the plant node when the topology service finds no node for the
            // conflicting device.
            string plantNode = "-";
            var node = _topologyService.GetDeviceNode(conflictingDevice);
            if (node != null)
            {
                plantNode = node.Name;
            }

            string msg = String.Format(CultureInfo.InvariantCulture, Resources.AutomaticReadJobControlExternTriggeredNotPossibleMsg, plantNode);

            MessageBox.Show(this, msg, Resources.AutomaticReadJobControlExternTriggeredNotPossibleTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);

        }

        protected override void UpdateUI(AutomaticTriggerSettings triggerSettings)
        {
            this.triggerControl.UpdateUISettings(triggerSettings);
        }

        /// <summary>
        /// Synchronized locks on the instance, so Reload and Initialize do not replace Job at the
        /// same time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override void Reload(AutomaticChangeEventArgs evtArgs, object sender)
        {
            // Events raised by this control itself are ignored, so its own saves do not reload it.
            if (ReferenceEquals(sender, this) || evtArgs == null || this.Job == null)
            {
                return;
            }

            // Only read jobs for the same device, matched by DatabaseId, cause a refresh.
            if (evtArgs.Jobs.Exists(j => j.GetType() == typeof(AutomaticReadJob) 
                                         && ((AutomaticReadJob)j).Device != null
                                         && this.Job.Device != null
                                         && this.Job.Device.DatabaseId == ((AutomaticReadJob)j).Device.DatabaseId))
            {
                switch (evtArgs.Event)
                {
                    case AutomaticChangeEvents.Delete:
                        // A delete only marks the local job inactive; its trigger settings stay in
                        // the editor.
                        this.Job.Activ = false;
                        break;
                    case AutomaticChangeEvents.Changed:
                    case AutomaticChangeEvents.Activated:
                    case AutomaticChangeEvents.Inactivated:
                        // Reloading goes through the Job setter, which also resets the IsDirty
                        // snapshot, so unsaved local edits are dropped.
                        this.Job = this.LoadAutomaticJobByHostAndDevice<AutomaticReadJob>(this.Job.Device) ?? new AutomaticReadJob(this.Job.Device);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                if (this.Job == null)
                {
                    throw new NullReferenceException("AutomaticReadOutJobControl.Reload Job is null.");
                }

                this.UpdateUISettings();
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Initialize(IDatabaseService databaseService, ITopologyService topologyService, IDevice device)
        {
            this._topologyService = topologyService;
            // Base initialization runs on every call, even when the same device returns early
            // below.
            this.Initialize(databaseService);
            // Showing the same device again keeps the current job and its unsaved edits instead of
            // reloading.
            if (this.Job != null && ReferenceEquals(device, this.deviceRef))
            {
                return;
            }

            this.deviceRef = device;
            this.Job = this.LoadAutomaticJobByHostAndDevice<AutomaticReadJob>(device) ?? new AutomaticReadJob(device);
            this.UpdateUISettings();
        }

        public AutomaticReadJob Job
        {
            get
            {
                return this.readOutJob;
            }

            private set
            {
                this.readOutJob = value;
                // A clone, not the same reference, is kept as ReferenceJob, so later edits to Job
                // make IsDirty true.
                this.ReferenceJob = (IAutomaticJob)this.readOutJob.Clone();
            }
        }

        public bool IsValid
        {
            get
            {
                IDevice conflictingDevice;
                // The message shows on the first failing check only; a passing check clears the
                // flag so a later conflict shows it again.
                if (!CheckBatchTriggeredReadoutIsValid(out conflictingDevice))
                {
                    if (!_batchErrorShown)
                    {
                        ShowBatchTriggeredReadoutError(conflictingDevice);
                    }

                    _batchErrorShown = true;
                    return false;
                }
                _batchErrorShown = false;
                return true;
            }
        }

        public bool IsDirty
        {
            get
            {
                return !this.ReferenceJob.Equals(this.Job);
            }
        }

        public void SetModifyAccess(bool isAllowed)
        {
            isModifyAccessAllowed = isAllowed;
            triggerControl.SetModifyAccess(isAllowed);
        }

        public void SetStartStopAccess(bool isAllowed)
        {
            this.isStartStopAccessAllowed = isAllowed;
            triggerControl.SetStartStopAccess(isAllowed);
        }

        private void triggerControl_OnActiveStateChanged(bool state)
        {
            if (this.Job == null)
            {
                return;
            }

            // Example: the user activates (state true) without start/stop access, so Activ is
            // stored as false.
            this.Job.Activ = state && this.isStartStopAccessAllowed;
            this.FireSettingsChanged();
        }


        private void TriggerControlOnValueChanged(AutomaticTriggerSettings settings)
        {
            if (settings == null || this.Job == null)
            {
                return;
            }

            // Each value change rewrites every trigger field from the settings, creating a trigger
            // first if the job has none.
            Job.IsAdditionalExtern = settings.IsAdditionalExtern;
            this.Job.Trigger = this.Job.Trigger ?? new AutomaticJobTrigger();

            this.Job.Trigger.EventPeriod = settings.EventKey;
            // A missing RepeatAll becomes 0 here, while the UI default for a job without a trigger
            // is 1.
            this.Job.Trigger.Interval = (short)(settings.RepeatAll ?? 0);
            this.Job.Trigger.Day = settings.StartDay ?? 0;
            this.Job.Trigger.Month = settings.StartMonth ?? 0;
            if (settings.StartTime != null)
            {
                // The time is formatted as HH:mm:ss and parsed back to split it, e.g. 14:05:30
                // gives Hour 14, Min 5, Sec 30; the date part is dropped.
                TimeSpan val = TimeSpan.Parse(settings.StartTime.Value.ToString("HH:mm:ss", new CultureInfo("de-DE")));
                this.Job.Trigger.Hour = (short)val.Hours;
                this.Job.Trigger.Min = (short)val.Minutes;
                this.Job.Trigger.Sec = (short)val.Seconds;
            }

            this.FireSettingsChanged();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the child trigger control with start day and start time panels hidden and wires
        /// its two events to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.triggerControl = new AutomaticTriggerControl();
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
            this.triggerControl.OnActiveStateChanged += new AutomaticTriggerControl.OnActiveStateChangedDelegate(this.triggerControl_OnActiveStateChanged);
            this.triggerControl.OnValueChanged += new AutomaticTriggerControl.OnValueChangedDelegate(this.TriggerControlOnValueChanged);
            // 
            // AutomaticReadJobControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.Controls.Add(this.triggerControl);
            this.Margin = new Padding(4);
            this.Name = "AutomaticReadJobControl";
            this.Size = new System.Drawing.Size(578, 121);
            this.ResumeLayout(false);
        }
    }
}
