/*
 * Base control for automatic-job editors that holds the database service and listens for
 * job-setting changes from the automatic database layer. Initialize must be called before the load
 * and existence helpers, which use DatabaseService directly; Release undoes the subscription.
 * Notifications go to OnAutomaticJobSettingsChanged and then to the virtual Reload. Subclasses
 * report their own edits through FireSettingsChanged and route UI refreshes through UpdateSafeUI.
 * The Reload and load/existence methods are synchronized on the instance, so they never run at the
 * same time.
 */
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Shared.Logging;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
    public partial class AutomaticControlBase : UserControl
    {
        #region [Private Attributes]

        private readonly EventLogger logger = EventLogger.Instance;

        #endregion


        #region [Constructors]

        public AutomaticControlBase()
        {
            InitializeComponent();
        }

        #endregion


        #region [Properties]

        /// <summary>
        /// Records whether the change handler is attached, so repeated Initialize calls do not
        /// attach it twice; Release resets it.
        /// </summary>
        private bool ExistsChangeListener { get; set; }
        protected IAutomaticJob ReferenceJob { get; set; }
        
        #endregion


        #region [Protected Helpers]

        protected void Initialize(IDatabaseService databaseService)
        {
            if (databaseService == null)
            {
                throw new NullReferenceException("AutomaticControlBase Initialize with null!");
            }

            // Passing the same service again does nothing. A different service replaces the stored
            // one, but the handler is attached only while no listener is recorded, so without a
            // Release in between the new layer gets no subscription.
            if (DatabaseService == databaseService)
            {
                return;
            }

            DatabaseService = databaseService;
            if (!ExistsChangeListener)
            {
                databaseService.AutomaticDatabaseLayer.OnAutomaticJobSettingsChanged
                        += OnAutomaticJobSettingsChanged;

                ExistsChangeListener = true;
            }
        }

        /// <summary>
        /// Starts from a default AutomaticJobTrigger and then picks a recurrence from the slot's
        /// duration; a null slot or zero duration keeps the defaults.
        /// </summary>
        protected AutomaticTriggerSettings GetTriggerSettingsByTimeSlot(bool activ, IPeriod timeSlot = null)
        {
            var ajt = new AutomaticJobTrigger();
            var triggerSettings = new AutomaticTriggerSettings
                                      {
                                          IsActiv = activ,
                                          EventKey = ajt.EventPeriod,
                                          RepeatAll = ajt.Interval,
                                          StartDay = ajt.Day,
                                          StartMonth = ajt.Month,
                                          StartTime = new DateTime(2009, 1, 1, ajt.Hour, ajt.Min, ajt.Sec)
                                      };

            TimeSpan tss = timeSlot != null ? timeSlot.Duration : new TimeSpan(0, 0, 0, 0);
            // Spans over 31 days but under 91 days 6 hours are cut to 30 days, keeping hours,
            // minutes and seconds, so they reach the monthly branch with a valid January day; for
            // example, 45 days 3 h becomes 30 days 3 h.
            tss = tss.Days > 31 && tss.CompareTo(new TimeSpan(91, 6, 0, 0)) < 0 ? new TimeSpan(30, tss.Hours, tss.Minutes, tss.Seconds) : tss;

            if (tss.Equals(new TimeSpan(0, 0, 0, 0)))
            {
                //Do nothing, keeping default settings
            }
            else if (tss.CompareTo(new TimeSpan(0, 1, 0, 0)) <= 0)
            {
                //-> Less than 1 Hour
                triggerSettings.EventKey = AutomaticTriggerTimeEvents.Minutely;
                // Minutes round up, so a 90-second slot gives RepeatAll 2 and exactly one hour
                // gives 60.
                triggerSettings.RepeatAll = (int)Math.Ceiling(tss.TotalMinutes);
            }
            else if (tss.CompareTo(new TimeSpan(0, 24, 0, 0)) <= 0)
            {
                //-> Less than 24 hours
                triggerSettings.EventKey = AutomaticTriggerTimeEvents.Hourly;
                // Hours are truncated, so 5 h 30 min gives RepeatAll 5 and exactly 24 h gives 24.
                triggerSettings.RepeatAll = (int)tss.TotalHours;
            }
            else if (tss.CompareTo(new TimeSpan(1, 0, 0, 0)) <= 0)
            {
                //-> Less than 1 Day
                triggerSettings.StartTime = new DateTime(2009, 1, 1, tss.Hours, tss.Minutes, tss.Seconds);
                triggerSettings.EventKey = AutomaticTriggerTimeEvents.Daily;
                triggerSettings.RepeatAll = 1;
                triggerSettings.StartDay = 0;
            }
            else if (tss.CompareTo(new TimeSpan(7, 0, 0, 0)) <= 0)
            {
                //-> less than 7 days
                triggerSettings.StartTime = new DateTime(2009, 1, 1, tss.Hours, tss.Minutes, tss.Seconds);
                // Only the slot's time-of-day part goes into StartTime on a fixed date; for
                // example, 3 days 4 h 15 min gives 04:15:00 with a repeat of 1 from day 0.
                triggerSettings.EventKey = AutomaticTriggerTimeEvents.Weekly;
                triggerSettings.RepeatAll = 1;
                triggerSettings.StartDay = 0;
            }
            else if (tss.CompareTo(new TimeSpan(91, 6, 0, 0)) >= 0 && tss.CompareTo(new TimeSpan(365, 0, 0, 0)) < 0)
            {
                //-> 3 Months
                triggerSettings.StartTime = new DateTime(2009, 1, 1, tss.Hours, tss.Minutes, tss.Seconds);
                // Reached for spans from 91 days 6 h up to, but not including, 365 days, because
                // shorter long spans were cut to 30 days above; StartDay is 1 here and for yearly,
                // but 0 for weekly and monthly.
                triggerSettings.EventKey = AutomaticTriggerTimeEvents.Quarterly;
                triggerSettings.RepeatAll = 1;
                triggerSettings.StartDay = 1;
            }
            else if (tss.CompareTo(new TimeSpan(365, 0, 0, 0)) >= 0)
            {
                //-> one year
                triggerSettings.StartTime = new DateTime(2009, 1, 1, tss.Hours, tss.Minutes, tss.Seconds);
                triggerSettings.EventKey = AutomaticTriggerTimeEvents.Yearly;
                triggerSettings.RepeatAll = 1;
                triggerSettings.StartDay = 1;
            }
            else
            {
                //-> between a week and three months
                triggerSettings.StartTime = new DateTime(2009, 1, tss.Days, tss.Hours, tss.Minutes, tss.Seconds);
                // Spans longer than 7 days with a day count of 7 to 31 use that count as the
                // January day, so 10 days 2 h gives 10 January 02:00:00.
                triggerSettings.EventKey = AutomaticTriggerTimeEvents.Monthly;
                triggerSettings.RepeatAll = 1;
                triggerSettings.StartDay = 0;
            }

            return triggerSettings;
        }

        /// <summary>
        /// Reports a change when there is no previous period, or when the first listed period
        /// differs from it in start or stop time; later entries are ignored, and a null or empty
        /// list counts as unchanged.
        /// </summary>
        protected bool HasPeriodChanged(IList<IPeriod> periods, IPeriod lastPeriod)
        {
            if (lastPeriod == null)
            {
                return true;
            }

            if (periods != null && periods.Count > 0)
            {
                DateTime obs = periods[0].StartTime;
                if (obs.CompareTo(lastPeriod.StartTime) != 0 || periods[0].StopTime.CompareTo(lastPeriod.StopTime) != 0)
                {
                    return true;
                }
            }
            return false;
        }

        protected IPeriod UserPeriod { get; set; }
        protected IDatabaseService DatabaseService { get; private set; }

        /// <summary>
        /// Empty in the base class, for subclasses to override; Synchronized locks this instance
        /// for the whole call.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected virtual void Reload(AutomaticChangeEventArgs evtArgs, object sender)
        {
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected T LoadAutomaticJob<T>() where T: IAutomaticJob
        {
            // If the layer is unavailable, connection settings are reloaded once and checked
            // again; on failure, or when the layer is null, the error is logged and default(T) is
            // returned.
            if (!DatabaseService.IsDatabaseLayerAvailable)
            {
                DatabaseService.LoadConnectionSettings();
                if (!DatabaseService.IsDatabaseLayerAvailable)
                {
                    Logger.Error("AutomaticControlBase LoadAutomaticJobs. No Db available!");
                    return default(T);
                }
            }

            IAutomaticDatabaseLayer dbLayer = DatabaseService.AutomaticDatabaseLayer;
            if (dbLayer == null)
            {
                logger.Error("AutomaticControlBase LoadAutomaticJobs. DB Not Initialized!");
                return default(T);
            }

            // Jobs are looked up by this computer's name and only the first is used; a null or
            // empty result gives default(T).
            List<T> jobs = dbLayer.GetAutomaticJobsByHost<T>(Environment.MachineName);
            if (jobs != null && jobs.Count > 0)
            {
                return jobs[0];
            }
            return default(T);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected bool ExistsAutomaticJob<T>(AutomaticJobBase job) where T : IAutomaticJob
        {
            // A null job or a negative Id counts as absent without a database query; database
            // availability is not checked here.
            return job == null || job.Id < 0 ? false : DatabaseService.AutomaticDatabaseLayer.ExistsAutomaticJob<T>(job.Id);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected T LoadAutomaticJobByHostAndDevice<T>(IDevice device) where T: IAutomaticJob
        {
            // A null device returns default(T) before any database access; the rest mirrors
            // LoadAutomaticJob but also filters by device.
            if (device == null)
            {
                return default(T);
            }

            if (!DatabaseService.IsDatabaseLayerAvailable)
            {
                DatabaseService.LoadConnectionSettings();
                if (!DatabaseService.IsDatabaseLayerAvailable)
                {
                    Logger.Error("AutomaticControlBase LoadAutomaticJobsByHostAndDevice. No Db available!");
                    return default(T);
                }
            }

            IAutomaticDatabaseLayer dbLayer = DatabaseService.AutomaticDatabaseLayer;
            if (dbLayer == null)
            {
                logger.Error("AutomaticControlBase LoadAutomaticJobsByHostAndDevice. DB Not Initialized!");
                return default(T);
            }

            List<T> jobs = dbLayer.GetAutomaticJobsByHostAndDevice<T>(Environment.MachineName, device);
            if (jobs != null && jobs.Count > 0)
            {
                return jobs[0];
            }
            return default(T);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected T LoadAutomaticJobByHostAndTemplate<T>(IVisualizationTemplate template) where T : IAutomaticJob
        {
            if (template == null)
            {
                return default(T);
            }

            if (!DatabaseService.IsDatabaseLayerAvailable)
            {
                DatabaseService.LoadConnectionSettings();
                if (!DatabaseService.IsDatabaseLayerAvailable)
                {
                    Logger.Error("AutomaticControlBase LoadAutomaticJobsByHostAndTemplate. No Db available!");
                    return default(T);
                }
            }

            IAutomaticDatabaseLayer dbLayer = DatabaseService.AutomaticDatabaseLayer;
            if (dbLayer == null)
            {
                logger.Error("AutomaticControlBase LoadAutomaticJobsByHostAndTemplate. DB Not Initialized!");
                return default(T);
            }

            List<T> jobs = dbLayer.GetAutomaticJobsByHostAndTemplate<T>(Environment.MachineName, template.Id);
            if (jobs != null && jobs.Count > 0)
            {
                return jobs[0];
            }
            return default(T);
        }

        protected EventLogger Logger
        {
            get { return logger; }
        }

        protected void FireSettingsChanged()
        {
            if (OnSettingsChanged != null)
            {
                // Raised with this control as sender and empty arguments, so listeners read the
                // new state from the control itself.
                OnSettingsChanged(this , EventArgs.Empty); 
            }
        }


        protected static bool IsRemoteUNCPath(string filePath)
        {
            // True for any non-empty path not starting with two backslashes plus this machine's
            // name, using a case-sensitive match; for example, \\OTHERPC\share gives true, while
            // null or empty gives false.
            return !string.IsNullOrEmpty(filePath) && !filePath.StartsWith("\\\\" + Environment.MachineName);
        }

        protected bool ExistsNetworkIdentity
        {
            get
            {
                // Queries the settings on every access; an identity exists only when both user
                // name and password are non-empty.
                IAutomaticServiceSettings settings = DatabaseService.AutomaticDatabaseLayer.GetAutomaticSettings();
                return settings != null && !string.IsNullOrEmpty(settings.UserName) && !string.IsNullOrEmpty(settings.Password);
            }
        }

        protected void UpdateSafeUI(AutomaticTriggerSettings settings)
        {
            // Off the UI thread, the call is queued to the UI thread with BeginInvoke and returns
            // without waiting; the re-entered call skips the update if the control was disposed in
            // the meantime.
            if (InvokeRequired)
            {
                //-> call nested so we can pass in the method/function i.e. the managed helper method   
                BeginInvoke(new MethodInvoker(() => UpdateSafeUI(settings)));
                return;
            }
            if (IsDisposed)
            {
                //-> UI has been disposed
                return;
            }
            //-> we can now execute this method in the unsafe context relative to the UI
            UpdateUI(settings);
        }

        protected virtual void UpdateUI(AutomaticTriggerSettings settings)
        {
            //just a stub
        }
        #endregion


        #region [Public Interface]

        public event EventHandler<EventArgs> OnSettingsChanged;

        public virtual void Release()
        {
            // Detaches the handler and clears the service so the control can be initialized again;
            // the load helpers need a fresh Initialize before use.
            if (DatabaseService != null)
            {
                DatabaseService.AutomaticDatabaseLayer.OnAutomaticJobSettingsChanged
                       -= OnAutomaticJobSettingsChanged;

                ExistsChangeListener = false;
                DatabaseService = null;
            }
        }

        public bool IsInitialized { get; protected set; }
        public AutomaticServiceSettings ServiceSettings { get; set; }

        #endregion


        #region [IAutomaticDatabaseLayer Event Handler]

        private void OnAutomaticJobSettingsChanged(object sender, AutomaticChangeEventArgs evtArgs)
        {
            // Only these four events lead to Reload and any others are ignored; the handler runs
            // on the thread that raises the event.
            switch (evtArgs.Event)
            {
                case AutomaticChangeEvents.AutomaticJobDeleted:
                case AutomaticChangeEvents.AutomaticJobChanged:
                case AutomaticChangeEvents.ServiceSettingsChanged:
                case AutomaticChangeEvents.AutomaticJobStateChanged:
                    
                    Reload(evtArgs, sender);
                    break;
            }
        }
        #endregion


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();

            base.Dispose(disposing);
        }
    }
}
