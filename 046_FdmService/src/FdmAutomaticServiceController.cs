/*
 * Runs the automatic-job service: Initialize builds the options, database adapter, access control,
 * live-data and inter-process servers, scheduler and job model, then starts one background worker
 * thread. Scheduler trigger callbacks turn stored job settings into runnable job objects and add
 * them to a shared queue. The worker takes jobs off that queue one at a time in priority order and
 * checks license and feature switches before each run. Changes to stored job definitions arrive
 * through a model callback that starts, updates or stops scheduled jobs and refreshes their
 * executed-job records. Job results go to a size-capped text log, failures also to an alarm email,
 * and Release sets the abort flag and tears everything down.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using EH.Fdm.Common.Branding.Properties;
using Jalvirio.Fdm.Automatic.InterProcessCommunication;
using Jalvirio.Fdm.Automatic.Resources;
using Jalvirio.Fdm.Automatic.WindowsService.Database;
using Jalvirio.Fdm.Automatic.WindowsService.Email;
using Jalvirio.Fdm.Automatic.WindowsService.InterProcess;
using Jalvirio.Fdm.Automatic.WindowsService.LiveData;
using Jalvirio.Fdm.Automatic.WindowsService.Schedule;
using Jalvirio.Fdm.Automatic.WindowsService.Schedule.Jobs;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.OptionService;
using Jalvirio.Shared.Logging;
using Jalvirio.Fdm.Common.BusinessEntities;



namespace Jalvirio.Fdm.Automatic.WindowsService
{
    /// <summary>
    /// Single instance reached through Instance; the private constructor does nothing, so all setup
    /// happens in Initialize and all teardown in Release.
    /// </summary>
    public sealed class FdmAutomaticServiceController
    {
        #region Constants

        /// <summary>
        /// File size in bytes above which AppendLogEntry deletes and recreates the log; a file of
        /// exactly 1,000,000 bytes is still appended to.
        /// </summary>
        const int FMaxFileLogSize = 1000000;
        /// <summary>
        /// Upper size in bytes for carrying old lines over: a file under 1,500,000 bytes is read
        /// before deletion so its tail survives, while a larger one is dropped whole.
        /// </summary>
        const int FMaxMaxFileLogSize = 1500000;
        /// <summary>
        /// Number of trailing lines copied into the recreated log, used only when the old file had
        /// more lines than this.
        /// </summary>
        const int LogFileDeleteLineCount = 500;
        /// <summary>
        /// Start value of the pass countdown that triggers a reset of the running state on
        /// executed-job records.
        /// </summary>
        const int MaxLoopCountBeforeResetRunningState = 100;

        #endregion

        #region Members

        private EventLogger logger = EventLogger.GetLogger(Settings.Default.Logger);
        /// <summary>
        /// Pending jobs waiting for the worker thread, kept sorted by CompareJobs; the list object
        /// is also the lock taken by trigger callbacks, job-change callbacks, the worker's pick-up
        /// and Release.
        /// </summary>
        private List<FdmAutomaticJobBase> automaticJobs = new List<FdmAutomaticJobBase>();
        /// <summary>
        /// Backing field for Instance, created on first access.
        /// </summary>
        private static FdmAutomaticServiceController instance = null;
        private AutomaticAccessControlService accessControlService = null;
        private FdmAutomaticServiceModel jobModel = null;
        private FdmAutomaticJobScheduler jobScheduler = null;
        private FdmDatabaseAdapter dbAdapter = null;
        /// <summary>
        /// Job the worker has taken off the queue, null between jobs; Release and
        /// OnAutomaticJobChanged call Release on it from other threads.
        /// </summary>
        private FdmAutomaticJobBase executingJob = null;
        private LiveDataManager liveDataManager = null;
        private FdmInterProcessServer interProcessServer = null;
        private OptionService optionService = null;
        /// <summary>
        /// Background thread running ExecuteJobs until abort is set.
        /// </summary>
        private Thread executeJobThread = null;
        /// <summary>
        /// Set only by Release; the worker tests it before each pass.
        /// </summary>
        private bool abort;
        /// <summary>
        /// Countdown decremented once per worker pass; see the reset in ExecuteJobs.
        /// </summary>
        private int loopCountBeforeResetJobState = MaxLoopCountBeforeResetRunningState;
        private FdmAutomaticDatabaseStorageObserver _databaseStorageObserver = null;
        #endregion

        #region Constructor / Destructor
        private FdmAutomaticServiceController()
        { }
        #endregion

        #region Construction / Destruction

        /// <summary>
        /// Copied once from the job model during Initialize.
        /// </summary>
        public static bool IsLogging { get; private set; }

        public void Initialize()
        {
            try
            {
                // Once optionService is set, Initialize does nothing, also when an earlier call
                // failed part way and left later members null.
                if (optionService != null) return;
                // Service Configuration Options
                optionService = new OptionService();
                // Init default thread culture
                Thread.CurrentThread.CurrentUICulture = optionService.Culture;
                // init DatabaseAdapter
                dbAdapter = new FdmDatabaseAdapter();
                // Access control built on the adapter's service; ExecuteJobs, IsAllowed and the
                // license helpers read its Licensing.
                accessControlService = new AutomaticAccessControlService(dbAdapter.Service, true);
                // LiveDataManagerBase
                liveDataManager = new LiveDataManager(dbAdapter);
                liveDataManager.Start(); // Register Remoting Handler
                interProcessServer = new FdmInterProcessServer();
                interProcessServer.Start(); // the IPC server that the FDM application's automatic plug-in (034) reaches
                _databaseStorageObserver = new FdmAutomaticDatabaseStorageObserver(dbAdapter, this);
                // JobScheduler
                jobScheduler = new FdmAutomaticJobScheduler(dbAdapter);
                // get all needed models
                jobModel = new FdmAutomaticServiceModel(dbAdapter, new OnAutomaticJobChangedDelegate(OnAutomaticJobChanged));
                IsLogging = jobModel.IsLogging;
                // job execute thread
                executeJobThread = new Thread(new ThreadStart(ExecuteJobs));
                // The worker copies the caller's cultures, whose UI culture was just set from the
                // options, so jobs start with the configured language.
                executeJobThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                executeJobThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                // Background thread, so it does not keep the process alive on exit.
                executeJobThread.IsBackground = true;
                // The worker starts only after every member above exists, because ExecuteJobs uses
                // dbAdapter, jobModel, optionService and accessControlService without null checks.
                executeJobThread.Start();
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so a failed Initialize leaves the controller
                // partly built and the worker thread unstarted.
                logger.Error(ex, "FdmAutomaticServiceController.Initialize General Error.");
            }
        }

        public void Release()
        {
            try
            {
                // Abort is raised first so the worker leaves its loop at its next check while the
                // members it uses are disposed.
                abort = true;
                liveDataManager.Stop(); // Unregister Remoting Handler
                if (interProcessServer != null) interProcessServer.Dispose();
                if (_databaseStorageObserver != null) _databaseStorageObserver.Dispose();
                // clear job arrays
                lock (automaticJobs)
                {
                    // Inside the queue lock the running job is released and all queued jobs are
                    // dropped without being run.
                    if (executingJob != null) executingJob.Release();
                    automaticJobs.Clear();
                }
                // shutdown jobs
                if (jobScheduler != null) jobScheduler.Shutdown();
                jobScheduler = null;
                if (accessControlService != null) accessControlService.Dispose();
                if (dbAdapter != null) dbAdapter.Dispose();
                if (jobModel != null) jobModel.Dispose();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "FdmAutomaticServiceController.Release General Error.");
            }
            // The caller is held for 1.5 s after teardown, also when teardown threw.
            Thread.Sleep(1500);
        }

        #endregion

        #region Logging

        public string LogPath
        {
            // Folder derived from the branding DbConfigPath resource through
            // PathUtilities.GetSavePath; the service log file lives inside it.
            get { return PathUtilities.GetSavePath(EH.Fdm.Common.Branding.Properties.Resources.DbConfigPath); }
        }

        public string LogFilePath
        {
            get { return Path.Combine(LogPath, "WindowsServiceLog.txt"); }
        }

        public CultureInfo Culture
        {
            get
            {
                // Needs Initialize to have run, since optionService is created there.
                return optionService.Culture;
            }
        }

        public void WriteAuditTrail(AuditTrailEvents evt, string text)
        {
            // Before Initialize the adapter is null and audit entries are dropped.
            if (dbAdapter == null) return;
            dbAdapter.WriteAuditTrailEntry(evt, text);
        }

        #endregion

        #region Interface

        /// <summary>
        /// Handles a scheduler trigger: builds the concrete job class for the settings' runtime
        /// type, stamps its queue time and inserts it into the queue under the lock.
        /// </summary>
        public void OnQuartzJobTriggerEventReceived(FdmDbAutomaticJobBase jobSettings, DateTime? startTime, DateTime? fireTime, DateTime? nextFireTime, DateTime? previousFireTime, bool allowExisting)
        {
            DateTime myFireTime;
            DateTime myStartTime, myNextFireTime;
            lock (automaticJobs)
            {
                // With allowExisting true the name check is skipped, so a second copy of the same
                // job can be queued.
                if (!allowExisting && automaticJobs.Exists(jobSettings.Name)) return; // to prevent double

                // Scheduler times are converted to local time and a missing value falls back to
                // now; previousFireTime is passed on unconverted.
                myFireTime = fireTime.HasValue ? fireTime.Value.ToLocalTime() : DateTime.Now;
                myStartTime = startTime.HasValue ? startTime.Value.ToLocalTime() : DateTime.Now;
                myNextFireTime = nextFireTime.HasValue ? nextFireTime.Value.ToLocalTime() : DateTime.Now;
                FdmAutomaticJobBase job = null;
                if (jobSettings is FdmDbAutomaticReadJob)
                    job = new FdmAutomaticReadValuesJob(jobSettings, dbAdapter, myStartTime, myFireTime, myNextFireTime, previousFireTime);
                else if (jobSettings is FdmDbAutomaticPrintJob)
                    job = new FdmAutomaticPrintTemplateJob(jobSettings, dbAdapter, myStartTime, myFireTime, myNextFireTime, previousFireTime);
                else if (jobSettings is FdmDbAutomaticExcelExportJob)
                    job = new FdmAutomaticExcelExportJob(jobSettings, dbAdapter, myStartTime, myFireTime, myNextFireTime, previousFireTime);
                else if (jobSettings is FdmDbAutomaticPdfExportJob)
                    job = new FdmAutomaticPdfExportJob(jobSettings, dbAdapter, myStartTime, myFireTime, myNextFireTime, previousFireTime);
                else if (jobSettings is FdmDbAutomaticBinaryExportJob)
                    job = new FdmAutomaticBinaryExportJob(jobSettings, dbAdapter, myStartTime, myFireTime, myNextFireTime, previousFireTime);
                else if (jobSettings is FdmDbAutomaticMultiTemplatePdfExportJob)
                    job = new FdmAutomaticMultiTemplatePdfExportJob(jobSettings, dbAdapter, myStartTime, myFireTime, myNextFireTime, previousFireTime);
                else if (jobSettings is FdmDbAutomaticTimeSynchronizeJob)
                    job = new FdmAutomaticTimeSynchronizeJob(jobSettings, dbAdapter, myStartTime, myFireTime, myNextFireTime, previousFireTime);
                else if (jobSettings is FdmDbAutomaticDeleteValuesJob)
                    job = new FdmAutomaticDeleteValuesJob(jobSettings, dbAdapter, myStartTime, myFireTime, myNextFireTime, previousFireTime);
                else if (jobSettings is FdmDbAutomaticWebExportJob)
                    job = new FdmAutomaticWebExportJob(jobSettings, dbAdapter, myStartTime, myFireTime, myNextFireTime, previousFireTime);
                else if (jobSettings is FdmDbAutomaticCertificationExportJob)
                    job = new FdmAutomaticCertificationExportJob(jobSettings, dbAdapter, myStartTime, myFireTime, myNextFireTime, previousFireTime);
                else
                {
                    // Settings of any type not tested above are logged as fatal and nothing is
                    // queued.
                    logger.Fatal("FdmAutomaticServiceController OnQuartzJobTriggerEventReceived Unknown Job Base.");
                    return;
                }
                job.QueueTimestamp = DateTime.Now;
                automaticJobs.Add(job);
                // Sorting after each insert keeps index 0 the next job for the worker, which also
                // re-sorts before taking one.
                if (automaticJobs.Count > 1) automaticJobs.Sort(CompareJobs);
            }
        }

        /// <summary>
        /// Callback handed to the job model; each list may be null or empty and is then skipped.
        /// All work runs under the queue lock, so the worker cannot pick a job between its
        /// unscheduling and its removal from the queue.
        /// </summary>
        private void OnAutomaticJobChanged(List<FdmDbAutomaticJobBase> deletedJobs, List<FdmDbAutomaticJobBase> addedJobs, List<FdmDbAutomaticJobBase> updatedJobs)
        {
            lock (automaticJobs)
            {
                if (deletedJobs != null && deletedJobs.Count > 0)
                    deletedJobs.ForEach(j =>
                    {
                        // A deleted job is unscheduled first, then its executed-job record is
                        // refreshed with no start time, which keeps the stored Next value.
                        jobScheduler.StopJob(j.Name, j.Group);
                        UpdateExecutingJobList(null, j);
                        // Only the first queued job matching both type and id is removed; a job
                        // already running is released in place.
                        int idx = automaticJobs.FindIndex(aj => { return aj.Typ == j.Typ && aj.Id == j.Id; });
                        if (idx >= 0) automaticJobs.RemoveAt(idx);
                        if (executingJob != null && executingJob.Typ == j.Typ && executingJob.Id == j.Id) executingJob.Release();
                    });
                if (addedJobs != null && addedJobs.Count > 0)
                    addedJobs.ForEach(j =>
                    {
                        // The start time from StartJob becomes First and Next when the record is
                        // new, or Next when it exists.
                        var res = jobScheduler.StartJob(GetQuartzJobDetails(j), GetQuartzJobTrigger(j));
                        UpdateExecutingJobList(res, j);
                    });
                if (updatedJobs != null && updatedJobs.Count > 0)
                {
                    List<JobScheduleSettings> updateSendList =new List<JobScheduleSettings>();
                    updatedJobs.ForEach(j =>
                    {
                        // UpdateJob reschedules with the rebuilt details and trigger; its
                        // resulting time becomes the record's Next.
                        var res = jobScheduler.UpdateJob(GetQuartzJobDetails(j), GetQuartzJobTrigger(j));
                        updateSendList.Add(new JobScheduleSettings() {
                            Trigger = jobScheduler.GetTriggerSettingsByJob(j.Name, j.Group),
                            DeviceTemplateName = j.DeviceTemplateName,
                            IsJobActiv = j.Activ,
                            JobGroupName = j.Group,
                            JobId = j.Id,
                            JobName = j.Name,
                            JobType = j.Typ
                        });
                        UpdateExecutingJobList(res, j);
                    });
                }
            }
        }

        /// <summary>
        /// Keeps the executed-job record of a job in step with its settings: a missing record is
        /// created not running with counters zeroed, and an existing one gets activity, device or
        /// template name and id, Next and the dirty flag. A null job is only logged.
        /// </summary>
        private void UpdateExecutingJobList(DateTime? startTime, FdmDbAutomaticJobBase job)
        {
            if (job == null)
            {
                logger.Error("Can not update the executing job list because the job reference is unknown.");
                return;
            }
            ExecutedJobTypeKeys jobType = GetExecutedJobType(job.Typ);
            // Looked up by job id plus the lookup key, not by name.
            IAutomaticExecutedJobs execJob = dbAdapter.GetExecutedJob(job.Id, jobType);
            if (execJob == null)
            {
                // New record: First and Next take the start time ticks, or 0 when the scheduler
                // gave none, and Last is 0.
                dbAdapter.InsertOrUpdateExecutedJob(new AutomaticExecutedJobs()
                {
                    Last = 0L, 
                    First = startTime.HasValue ? startTime.Value.Ticks : 0L,
                    Next = startTime.HasValue ? startTime.Value.Ticks : 0L,
                    DeviceOrTemplateName = job.DeviceTemplateName,
                    JobType = GetExecutedJobTyps(job.Typ),
                    JobId = job.Id,
                    LastUsedDataHistory = string.Empty,
                    IsFindLastMissedActiv = false,
                    RepeatCount = 0,
                    IsRunning = false,
                    IsActiv = job.Activ,
                    IsDirty = true,
                    DeviceOrTemplateId = job.DeviceTemplateId,
                    InfoKey = 0,
                    HasSucceeded = true,
                    HostName = System.Environment.MachineName
                });
            }
            else
            {
                execJob.IsActiv = job.Activ;
                // A null start time keeps the stored Next, so a deletion leaves the previous
                // schedule value in place.
                execJob.Next = startTime.HasValue ? startTime.Value.Ticks : execJob.Next;
                execJob.DeviceOrTemplateName = job.DeviceTemplateName;
                execJob.DeviceOrTemplateId = job.DeviceTemplateId;
                execJob.IsDirty = true;
                // An existing host name is kept; only a missing one is filled with this machine's
                // name.
                execJob.HostName = execJob.HostName ?? System.Environment.MachineName;
                dbAdapter.InsertOrUpdateExecutedJob(execJob);
            }
        }

        /// <summary>
        /// Maps the settings type key to the value stored in a record's JobType; unknown keys give
        /// None.
        /// </summary>
        private ExecutedJobTypes GetExecutedJobTyps(JobTypeKeys key)
        {
            switch (key)
            {
                case JobTypeKeys.BinaryExport: return ExecutedJobTypes.BinaryExport;
                case JobTypeKeys.DeleteValues: return ExecutedJobTypes.DeleteValues;
                case JobTypeKeys.ExcelExport: return ExecutedJobTypes.ExcelExport;
                case JobTypeKeys.PrintTemplate: return ExecutedJobTypes.PrintTemplate;
                case JobTypeKeys.ReadValues: return ExecutedJobTypes.ReadValues;
                case JobTypeKeys.TimeSync: return ExecutedJobTypes.TimeSync;
                case JobTypeKeys.PdfExport: return ExecutedJobTypes.PdfExport;
                case JobTypeKeys.WebExport: return ExecutedJobTypes.WebExport;
                case JobTypeKeys.CertificationExport: return ExecutedJobTypes.CertificationExport;
                case JobTypeKeys.MultiTemplatePdfExport: return ExecutedJobTypes.MultiTemplatePdfExport;
            }
            return ExecutedJobTypes.None;
        }

        /// <summary>
        /// Maps the settings type key to the key used to look a record up; unknown keys give None.
        /// Lookup and storage use different enums, hence two mappings.
        /// </summary>
        private ExecutedJobTypeKeys GetExecutedJobType(JobTypeKeys jobType)
        {
            switch (jobType)
            {
                case JobTypeKeys.BinaryExport: return ExecutedJobTypeKeys.BinaryExport;
                case JobTypeKeys.DeleteValues: return ExecutedJobTypeKeys.DeleteValues;
                case JobTypeKeys.ExcelExport: return ExecutedJobTypeKeys.ExcelExport;
                case JobTypeKeys.PrintTemplate: return ExecutedJobTypeKeys.PrintTemplate;
                case JobTypeKeys.ReadValues: return ExecutedJobTypeKeys.ReadValues;
                case JobTypeKeys.TimeSync: return ExecutedJobTypeKeys.TimeSync;
                case JobTypeKeys.PdfExport: return ExecutedJobTypeKeys.PdfExport;
                case JobTypeKeys.WebExport: return ExecutedJobTypeKeys.WebExport;
                case JobTypeKeys.CertificationExport: return ExecutedJobTypeKeys.CertificationExport;
                case JobTypeKeys.MultiTemplatePdfExport: return ExecutedJobTypeKeys.MultiTemplatePdfExport;
                default: return ExecutedJobTypeKeys.None;
            }
        }

        private JobTypeKeys GetJobKeyForObj(FdmDbAutomaticJobBase obj)
        {
            if (obj is FdmDbAutomaticBinaryExportJob) return JobTypeKeys.BinaryExport;
            if (obj is FdmDbAutomaticDeleteValuesJob) return JobTypeKeys.DeleteValues;
            if (obj is FdmDbAutomaticPdfExportJob) return JobTypeKeys.PdfExport;
            if (obj is FdmDbAutomaticPrintJob) return JobTypeKeys.PrintTemplate;
            if (obj is FdmDbAutomaticReadJob) return JobTypeKeys.ReadValues;
            if (obj is FdmDbAutomaticTimeSynchronizeJob) return JobTypeKeys.TimeSync;
            if (obj is FdmDbAutomaticExcelExportJob) return JobTypeKeys.ExcelExport;
            if (obj is FdmDbAutomaticWebExportJob) return JobTypeKeys.WebExport;
            if (obj is FdmDbAutomaticCertificationExportJob) return JobTypeKeys.CertificationExport;
            if (obj is FdmDbAutomaticMultiTemplatePdfExportJob) return JobTypeKeys.MultiTemplatePdfExport;
            return JobTypeKeys.None;
        }

        /// <summary>
        /// Worker loop: each pass takes at most one job, runs it, then pauses 150 ms, so an empty
        /// queue is polled about six to seven times a second.
        /// </summary>
        private void ExecuteJobs()
        {
            while (!abort)
            {
                try
                {
                    // select executing job
                    lock (automaticJobs)
                    {
                        // Cleared before the pick so Release and change callbacks see no job while
                        // the queue is empty.
                        executingJob = null;
                        // With an empty queue, continue leaves the lock and goes straight to the
                        // finally block's pause.
                        if (automaticJobs.Count <= 0) continue;
                        // Re-sorted before every pick; the job at index 0 is taken off the queue,
                        // so a job refused by a later check is not put back.
                        automaticJobs.Sort(CompareJobs);
                        executingJob = automaticJobs[0];
                        automaticJobs.RemoveAt(0);
                    }
                    // execute job
                    if (executingJob != null)
                    {
                        // A license is taken per job; without one the job is dropped with an error
                        // log entry and alarm email, and FreeLicense is not called because the
                        // inner try was never entered.
                        if (!TryGetFreeLicense())
                        {
                            List<LogEntry> logEntries = new List<LogEntry>{new LogEntry(string.Format(LogEntries.NoLicenseAvailableError, executingJob.GetLogEntryIdentity()), LogEntryType.Error, executingJob.Id, executingJob.FireTime, LogEntries.NoLicenseAvailableErrorRemedy)};
                            WriteLogEntries(logEntries);
                            SendAlarmEmail(logEntries);
                            continue; // No license
                        }
                        try
                        {
                            // A job refused by feature switches or license is dropped; the finally
                            // block still frees the license.
                            if (!IsAllowed(executingJob))
                            {
                                continue;
                            }
                            // Read-value jobs may pause here until 5 s after their fire time.
                            WaitIfRequired(executingJob);
                            // A job that reports itself not executable is dropped after its own
                            // log entries are written and mailed.
                            if (!executingJob.IsExecutable)
                            {
                                WriteLogEntries(executingJob.LogEntries);
                                SendAlarmEmail(executingJob.LogEntries);
                                continue;
                            }
                            try
                            {
                                // The audit entry is written before Execute, so it records a start
                                // even when the job then fails.
                                WriteAuditTrail(executingJob, string.Empty);
                                bool success = executingJob.Execute();
                                WriteLogEntries(executingJob.LogEntries);
                                // do not inform user if job was successfull
                                if (!success) SendAlarmEmail(executingJob.LogEntries);
                            }
                            finally
                            {
                                // Whatever Execute did, the job is released, the adapter's
                                // resources are cleared and a full garbage collection runs before
                                // the next pass.
                                executingJob.Release(); 
                                executingJob = null;
                                dbAdapter.ClearResources();
                                GC.Collect();
                            }
                        }
                        finally
                        {
                            FreeLicense();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any error in a pass is logged and the loop goes on; it never ends the
                    // thread.
                    logger.Error(ex, "FdmAutomaticServiceController ExecuteJobs general error.");
                }
                finally
                {
                    // Runs after every pass, including the continue paths.
                    Thread.Sleep(150);
                    // The UI culture is reapplied from the options on each pass.
                    Thread.CurrentThread.CurrentUICulture = optionService.Culture;

                    // reset running state from executed Jobs
                    if (loopCountBeforeResetJobState-- <= 0)
                    {
                        // Reached when the counter was already 0 before the post-decrement, so
                        // starting from 100 the running-state reset happens on the 101st pass and
                        // then every 101 passes, at least about 15 s apart given the 150 ms pause.
                        loopCountBeforeResetJobState = MaxLoopCountBeforeResetRunningState;
                        dbAdapter.ResetRunningStateOnExecutedJobs();
                    }
                }
            }
        }

        /// <summary>
        /// Only read-value jobs wait, and only until 5 s after their fire time. Example: fired 2 s
        /// ago gives diff -3 s and the worker sleeps 3 s; fired 7 s ago gives diff +2 s and the job
        /// runs at once.
        /// </summary>
        private void WaitIfRequired(FdmAutomaticJobBase job)
        {
            if (!(job is FdmAutomaticReadValuesJob)) return; // waiting not required for the job type

            // wait 5 sec.
            TimeSpan diff = (DateTime.Now.Subtract(job.FireTime)).Subtract(new TimeSpan(0, 0, 5));
            if (diff.Ticks > 0) return;
            Thread.Sleep(diff.Negate());
        }

        /// <summary>
        /// Writes the start event for the job's type through the public overload; a type with no
        /// case writes nothing.
        /// </summary>
        private void WriteAuditTrail(FdmAutomaticJobBase job, string text)
        {
            switch (job.Typ)
            {
                case JobTypeKeys.BinaryExport: WriteAuditTrail(AuditTrailEvents.AutomaticBinaryExportStarted, text); break;
                case JobTypeKeys.DeleteValues: WriteAuditTrail(AuditTrailEvents.AutomaticDeleteValuesStarted, text); break;
                case JobTypeKeys.ExcelExport: WriteAuditTrail(AuditTrailEvents.AutomaticExcelCsvExportStarted, text); break;
                case JobTypeKeys.PrintTemplate: WriteAuditTrail(AuditTrailEvents.AutomaticPrintStarted, text); break;
                case JobTypeKeys.ReadValues: WriteAuditTrail(AuditTrailEvents.AutomaticReadOutStarted, text); break;
                case JobTypeKeys.TimeSync: WriteAuditTrail(AuditTrailEvents.AutomaticTimeSyncStarted, text); break;
                case JobTypeKeys.PdfExport: WriteAuditTrail(AuditTrailEvents.AutomaticPdfExportStarted, text); break;
                case JobTypeKeys.WebExport: WriteAuditTrail(AuditTrailEvents.AutomaticWebExportStarted, text); break;
                case JobTypeKeys.CertificationExport: WriteAuditTrail(AuditTrailEvents.AutomaticCertificationExportStarted, text); break;
                case JobTypeKeys.MultiTemplatePdfExport: WriteAuditTrail(AuditTrailEvents.AutomaticMultiTemplatePdfExportStarted, text); break;
            }
        }

        /// <summary>
        /// Starts license monitoring and counts only the Free state as success; every other state
        /// means the job does not run.
        /// </summary>
        private bool TryGetFreeLicense()
        {
          return accessControlService.Licensing.StartLicenseMonitoring(false) == LicenseErrorState.Free;
        }

        /// <summary>
        /// Paired with TryGetFreeLicense through the finally block in ExecuteJobs.
        /// </summary>
        private void FreeLicense()
        {
            accessControlService.Licensing.StopLicenseMonitoring();
        }

        /// <summary>
        /// Two gates: feature switches from the job model, then the current license type. Failing a
        /// switch only skips this run; failing the license also switches the job off in the
        /// database.
        /// </summary>
        private bool IsAllowed(FdmAutomaticJobBase job)
        {
            if (job == null)
            {
                logger.Error("Service controller unknown job!");
                return false;
            }
            // Multi-template PDF export shares the PDF export switch.
            if ( 
                !jobModel.IsServiceActiv ||
                (job is FdmAutomaticBinaryExportJob && !jobModel.IsBinaryExport) ||
                (job is FdmAutomaticExcelExportJob && !jobModel.IsExcelExport) ||
                (job is FdmAutomaticPdfExportJob && !jobModel.IsPdfExport) ||
                (job is FdmAutomaticMultiTemplatePdfExportJob && !jobModel.IsPdfExport) ||
                (job is FdmAutomaticReadValuesJob && !jobModel.IsReadValues) ||
                (job is FdmAutomaticDeleteValuesJob && !jobModel.IsDeleteValues) ||
                (job is FdmAutomaticTimeSynchronizeJob && !jobModel.IsTimeSynchronize) ||
                (job is FdmAutomaticPrintTemplateJob && !jobModel.IsPrintTemplate) ||
                (job is FdmAutomaticWebExportJob && !jobModel.IsWebExportActiv) ||
                (job is FdmAutomaticCertificationExportJob && !jobModel.ICertificationExportActiv)
                ) return false;

            bool isAllowed = true;
            // Any license value not listed leaves isAllowed true, as SoftwareEvaluation and
            // Professional do.
            switch (accessControlService.Licensing.CurrentLicense)
            {
                case LicenseType.NoLicense: isAllowed = false; break;
                case  LicenseType.Analyse:
                case LicenseType.VersionWithRunningRuntime:
                    // Analyse and runtime licenses refuse report and export jobs outright and
                    // allow device jobs only over the communication types listed below.
                    if (job is FdmAutomaticPrintTemplateJob || job is FdmAutomaticExcelExportJob
                        || job is FdmAutomaticPdfExportJob || job is FdmAutomaticMultiTemplatePdfExportJob 
                        || job is FdmAutomaticWebExportJob) isAllowed = false;
                    else
                    {
                        // A job of none of the five tested types keeps None, which the switch
                        // below refuses.
                        DeviceCommunicationType devType = DeviceCommunicationType.None;
                        if (job is FdmAutomaticReadValuesJob) devType = ((FdmAutomaticReadValuesJob)job).GetDeviceType();
                        else if (job is FdmAutomaticBinaryExportJob) devType = ((FdmAutomaticBinaryExportJob)job).GetDeviceType();
                        else if (job is FdmAutomaticTimeSynchronizeJob) devType = ((FdmAutomaticTimeSynchronizeJob)job).GetDeviceType();
                        else if (job is FdmAutomaticDeleteValuesJob) devType = ((FdmAutomaticDeleteValuesJob)job).GetDeviceType();
                        else if (job is FdmAutomaticCertificationExportJob) devType = ((FdmAutomaticCertificationExportJob)job).GetDeviceType();

                        switch (devType)
                        {
                            case DeviceCommunicationType.fdmDeviceCommunicationUsb:
                            case DeviceCommunicationType.fdmDeviceCommunicationSerial:
                            case DeviceCommunicationType.fdmDeviceCommunicationRFTerm6BX:
                            case DeviceCommunicationType.fdmDeviceCommunicationRFTerm5BX:
                            case DeviceCommunicationType.fdmDeviceCommunicationRFTerm5X:
                            case DeviceCommunicationType.fdmDeviceCommunicationRFTerm6X:
                            case DeviceCommunicationType.fdmDeviceCommunicationRFTerm7X:
                                break;
                            default: isAllowed = false;
                                break;
                        }
                    }
                    break;
                case LicenseType.SoftwareEvaluation:
                case LicenseType.Professional: break;
            }
            if (!isAllowed)
            {
                // The job is switched off in the database before the warning names the device or
                // template, the license and the job class.
                dbAdapter.SetAutomaticJobActivity(job.Typ, job.Id, false);
                logger.Warn(
                    string.Format(
                        "The automatic job ({0}) can't be executed because the current license model ({1}) does not support this job {2}. Please upgrade to Professional Version.",
                        job.DeviceTemplateName, accessControlService.Licensing.CurrentLicense, job.GetType())
                );
            }
            return isAllowed;
        }

        /// <summary>
        /// Sort order, smallest first: read-value jobs, time sync, web export, binary export, Excel
        /// export, PDF export, multi-template PDF, certification export, then print and other jobs,
        /// with delete-values jobs last. Read jobs among themselves, delete jobs among themselves
        /// and the remaining types go by fire time; other same-type pairs return 0. Tests use exact
        /// GetType equality, so subclasses do not match.
        /// </summary>
        private int CompareJobs(FdmAutomaticJobBase first, FdmAutomaticJobBase second)
        {
            if (first == null || second == null || object.ReferenceEquals(first, second)) return 0;
            if (first.GetType() == typeof(FdmAutomaticReadValuesJob) && second.GetType() != typeof(FdmAutomaticReadValuesJob)) return -1;
            if (first.GetType() != typeof(FdmAutomaticReadValuesJob) && second.GetType() == typeof(FdmAutomaticReadValuesJob)) return 1;
            if (first.GetType() == typeof(FdmAutomaticReadValuesJob) && second.GetType() == typeof(FdmAutomaticReadValuesJob))
            {
                // Equal fire times give 1, so two read jobs are never reported equal; the earlier
                // fire time sorts first.
                return first.FireTime.CompareTo(second.FireTime) >= 0 ? 1 : -1;
            }

            if (first.GetType() == typeof(FdmAutomaticTimeSynchronizeJob) && second.GetType() != typeof(FdmAutomaticTimeSynchronizeJob)) return -1;
            if (first.GetType() != typeof(FdmAutomaticTimeSynchronizeJob) && second.GetType() == typeof(FdmAutomaticTimeSynchronizeJob)) return 1;
            if (first.GetType() == typeof(FdmAutomaticTimeSynchronizeJob) && second.GetType() == typeof(FdmAutomaticTimeSynchronizeJob)) return 0;

            if (first.GetType() == typeof(FdmAutomaticWebExportJob) && second.GetType() != typeof(FdmAutomaticWebExportJob)) return -1;
            if (first.GetType() != typeof(FdmAutomaticWebExportJob) && second.GetType() == typeof(FdmAutomaticWebExportJob)) return 1;
            if (first.GetType() == typeof(FdmAutomaticWebExportJob) && second.GetType() == typeof(FdmAutomaticWebExportJob)) return 0;

            if (first.GetType() == typeof(FdmAutomaticBinaryExportJob) && second.GetType() != typeof(FdmAutomaticBinaryExportJob)) return -1;
            if (first.GetType() != typeof(FdmAutomaticBinaryExportJob) && second.GetType() == typeof(FdmAutomaticBinaryExportJob)) return 1;
            if (first.GetType() == typeof(FdmAutomaticBinaryExportJob) && second.GetType() == typeof(FdmAutomaticBinaryExportJob)) return 0;
            
            if (first.GetType() == typeof(FdmAutomaticExcelExportJob) && second.GetType() != typeof(FdmAutomaticExcelExportJob)) return -1;
            if (first.GetType() != typeof(FdmAutomaticExcelExportJob) && second.GetType() == typeof(FdmAutomaticExcelExportJob)) return 1;
            if (first.GetType() == typeof(FdmAutomaticExcelExportJob) && second.GetType() == typeof(FdmAutomaticExcelExportJob)) return 0;

            if (first.GetType() == typeof(FdmAutomaticPdfExportJob) && second.GetType() != typeof(FdmAutomaticPdfExportJob)) return -1;
            if (first.GetType() != typeof(FdmAutomaticPdfExportJob) && second.GetType() == typeof(FdmAutomaticPdfExportJob)) return 1;
            if (first.GetType() == typeof(FdmAutomaticPdfExportJob) && second.GetType() == typeof(FdmAutomaticPdfExportJob)) return 0;

            if (first.GetType() == typeof(FdmAutomaticMultiTemplatePdfExportJob) && second.GetType() != typeof(FdmAutomaticMultiTemplatePdfExportJob)) return -1;
            if (first.GetType() != typeof(FdmAutomaticMultiTemplatePdfExportJob) && second.GetType() == typeof(FdmAutomaticMultiTemplatePdfExportJob)) return 1;
            if (first.GetType() == typeof(FdmAutomaticMultiTemplatePdfExportJob) && second.GetType() == typeof(FdmAutomaticMultiTemplatePdfExportJob)) return 0;

            // The delete-values checks come before the certification ones, so a delete job still
            // sorts after a certification job.
            if (first.GetType() == typeof(FdmAutomaticDeleteValuesJob) && second.GetType() != typeof(FdmAutomaticDeleteValuesJob)) return 1;
            if (first.GetType() != typeof(FdmAutomaticDeleteValuesJob) && second.GetType() == typeof(FdmAutomaticDeleteValuesJob)) return -1;
            if (first.GetType() == typeof(FdmAutomaticCertificationExportJob) && second.GetType() != typeof(FdmAutomaticCertificationExportJob)) return -1;
            if (first.GetType() != typeof(FdmAutomaticCertificationExportJob) && second.GetType() == typeof(FdmAutomaticCertificationExportJob)) return 1;
            if (first.GetType() == typeof(FdmAutomaticCertificationExportJob) && second.GetType() == typeof(FdmAutomaticCertificationExportJob)) return 0;

            // Reached for two delete jobs or for pairs where neither job has a ranked type; the
            // earlier fire time wins and ties give 1.
            return first.FireTime.CompareTo(second.FireTime) >= 0 ? 1 : -1;
        }


        /// <summary>
        /// Builds the scheduler job details: the generic scheduled job class plus the full settings
        /// object in its data map, so the settings travel with the scheduled job under that key.
        /// Null settings give null.
        /// </summary>
        private JobSettings GetQuartzJobDetails(FdmDbAutomaticJobBase dbAutoJobSettings)
        {
            if (dbAutoJobSettings == null) return null;
            var js = new JobSettings()
            {
                Group = dbAutoJobSettings.Group,
                Name = dbAutoJobSettings.Name,
                Typ = typeof(FdmAutomaticQuartzJob)
            };
            js.DataMap["AutomaticJobSettingsKey"] = dbAutoJobSettings; // job settings to work with in job service
            return js;
        }

        /// <summary>
        /// Get Quartz trigger settings from dbJobBase side
        /// </summary>
        /// <param name="dbAutoJobSettings"></param>
        /// <returns></returns>
        private TriggerSettings GetQuartzJobTrigger(FdmDbAutomaticJobBase dbAutoJobSettings)
        {
            // Missing settings or a missing trigger give null instead of a trigger.
            if (dbAutoJobSettings == null || dbAutoJobSettings.Trigger == null) return null;
            return new TriggerSettings()
            {
                EventPeriod = dbAutoJobSettings.Trigger.EventPeriod,
                Interval = dbAutoJobSettings.Trigger.Interval,
                Priority = dbAutoJobSettings.Trigger.Prior,
                Hour = dbAutoJobSettings.Trigger.Hour,
                Day = dbAutoJobSettings.Trigger.Day,
                Min = dbAutoJobSettings.Trigger.Min,
                Month = dbAutoJobSettings.Trigger.Month
            };
        }

        /// <summary>
        /// Sends one alarm email holding every entry, each formatted like the file log but without
        /// the remedy indent. It stops silently for an empty list or missing or disabled email
        /// options, and with a warning when the license is neither Professional nor
        /// SoftwareEvaluation. The send outcome goes to the file log only.
        /// </summary>
        internal void SendAlarmEmail(IList<LogEntry> logEntries, string subject = null)
        {
            if (logEntries.Count == 0) return;
            EmailOptions emailOptions = EmailOptions.ReadFromDatabase(dbAdapter.Service.StructuralDatabaseLayer);
            if (emailOptions == null || !emailOptions.IsEnabled) return;
            // The license is read through a separate access-control service over a new database
            // service, disposed at the end of the block.
            using (var accessControlAdapter = new AutomaticAccessControlService(new DatabaseService(), false))
            {
                var licensing = accessControlAdapter.Licensing;
                if (licensing.CurrentLicense != LicenseType.Professional && licensing.CurrentLicense != LicenseType.SoftwareEvaluation)
                {
                    logger.Warn("Email notification is enabled but not allowed by current license {0}.", licensing.CurrentLicense);                   
                    return;
                }
            }

            EmailSender sender = new EmailSender(emailOptions);
            StringBuilder sb = new StringBuilder();
            foreach (LogEntry logEntry in logEntries)
            {
                // Entries are separated by a blank line; CreateFullMessage already ends each one
                // with a line break.
                if (sb.Length > 0) sb.AppendLine();
                string res = CreateFullMessage(logEntry, false);
                sb.AppendLine(res);
            }
            // Callers may pass a subject; otherwise the failed-job subject text is used.
            string subj = subject ?? Text.TxtKeyAutomaticJobFailedEmailSubject;
            var result = sender.SendEmail(subj, sb.ToString());
            switch (result.State)
            {
                case EmailResultErrorState.Successful:
                    {
                        string receivers = string.Join(", ", emailOptions.Receivers.ToArray());
                        string message = string.Format(CultureInfo.InvariantCulture, LogEntries.SendEmailSuccessful, receivers);
                        AppendLogEntry(new LogEntry(message, LogEntryType.Successful));
                    }
                    break;
                case EmailResultErrorState.SmtpFailedRecipientsError:
                    {
                        string message = string.Format(CultureInfo.InvariantCulture, LogEntries.SendEmailFailedRecipientsError, result.ErrorMessage);
                        AppendLogEntry(new LogEntry(message, LogEntryType.Error, remedy: LogEntries.SendEmailFailedRecipientsErrorRemedy));
                    }
                    break;
                default:
                    {
                        string message = string.Format(CultureInfo.InvariantCulture, LogEntries.SendEmailError, result.ErrorMessage);
                        AppendLogEntry(new LogEntry(message, LogEntryType.Error, remedy: LogEntries.SendEmailErrorRemedy));
                    }
                    break;
            }
        }

        /// <summary>
        /// Appends each entry to the file log in list order, reopening the file for each.
        /// </summary>
        internal void WriteLogEntries(IList<LogEntry> logEntries)
        {
            foreach (LogEntry logEntry in logEntries)
            {
                AppendLogEntry(logEntry);
            }
        }

        /// <summary>
        /// Writes one entry to the size-capped service log. Example: a 1,200,000-byte file is read,
        /// deleted and recreated with its last 500 lines plus the new entry; a 1,600,000-byte file
        /// is deleted without keeping lines; a 900,000-byte file is appended to.
        /// </summary>
        private void AppendLogEntry(LogEntry entry)
        {
            try
            {
                // The directory created here is the parent of LogPath; a null or empty result
                // skips writing.
                string logficDir = Path.GetDirectoryName(LogPath);
                if (string.IsNullOrEmpty(logficDir)) return;
                if (!Directory.Exists(logficDir)) Directory.CreateDirectory(logficDir);
                string[] lines = null;
                if (File.Exists(LogFilePath))
                {
                    FileInfo fi = new FileInfo(LogFilePath);
                    // Old lines are read before the deletion below, since afterwards the file is
                    // gone.
                    if (fi.Length < FMaxMaxFileLogSize) lines = File.ReadAllLines(LogFilePath);
                    if (fi.Length > FMaxFileLogSize) File.Delete(LogFilePath);
                }
                if (!File.Exists(LogFilePath))
                {
                    using (StreamWriter sw = File.CreateText(LogFilePath))
                    {
                        // A file with 500 lines or fewer contributes none, so only the new entry
                        // remains.
                        if (lines != null && lines.Length > LogFileDeleteLineCount)
                        {
                            for (int i = (lines.Length - LogFileDeleteLineCount); i < lines.Length; i++)
                            {
                                sw.WriteLine(lines[i]);
                            }
                        }
                        WriteFile(sw, entry);
                    }
                }
                else
                {
                    using (StreamWriter sw = File.AppendText(LogFilePath))
                    {
                        WriteFile(sw, entry);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any IO failure is logged and the entry is lost; callers never see it.
                logger.Error(ex, "FdmAutomaticServiceController.LogMessage Error while writing log entry.");
            }
        }

        /// <summary>
        /// Formats an entry as the current local time, the message, the id when it is 0 or more,
        /// the fire time when set and the remedy on its own line, ending with a line break. The
        /// time is the moment of formatting, not of the entry. With the flag set, the remedy is
        /// indented 20 spaces.
        /// </summary>
        private string CreateFullMessage(LogEntry logEntry, bool appendTabBeforeRemedyMessage)
        {
            StringBuilder logMessage = new StringBuilder();
            logMessage.Append(System.DateTime.Now.ToFullString());
            logMessage.AppendFormat(CultureInfo.InvariantCulture, " {0}", logEntry.Message);
            if (logEntry.Id >= 0L) logMessage.AppendFormat(CultureInfo.InvariantCulture, ", {0} {1}", LogEntries.Id, logEntry.Id);
            if (logEntry.FireTime.HasValue) logMessage.AppendFormat(CultureInfo.InvariantCulture, ", " + LogEntries.FireTime, logEntry.FireTime.Value.ToFullString());
            if (!string.IsNullOrEmpty(logEntry.Remedy))
            {
                logMessage.AppendLine();
                if (appendTabBeforeRemedyMessage) logMessage.Append(new String(' ', 20));
                logMessage.AppendFormat(CultureInfo.InvariantCulture, "{0} {1}", LogEntries.Remedy, logEntry.Remedy);
            }
            logMessage.AppendLine();
            return logMessage.ToString();
        }

        /// <summary>
        /// File form of CreateFullMessage, with the remedy indented.
        /// </summary>
        private void WriteFile(StreamWriter sw, LogEntry logEntry)
        {
            string logMessageStr = CreateFullMessage(logEntry, true);
            sw.Write(logMessageStr);
        }
        #endregion

        /// <summary>
        /// Created on first read; the private constructor makes this the only way to obtain the
        /// controller.
        /// </summary>
        public static FdmAutomaticServiceController Instance
        {
            get
            {
                if (instance == null)
                    instance = new FdmAutomaticServiceController();
                return instance;
            }
        }
    }
}
