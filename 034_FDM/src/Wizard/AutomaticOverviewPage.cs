/*
 * Shows a live grid of automatic jobs that have execution records, lets the user tick jobs on and
 * off, delete them and move them to another host, and keeps the grid in step with the database. A
 * background thread started from the Load handler runs one pass per second under LockFlag. Each
 * pass turns every executed-job record into an AutomaticJobViewEntry, reloads the local host state
 * every fifth pass, prunes rows without a record every third pass and rebuilds the host filter
 * list. Grid changes from that thread are posted to the UI thread with BeginInvoke. UI handlers
 * write job definitions back to the database and create audit trail events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic;
using Jalvirio.Shared.Logging;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Resources = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;
using ResourcesAutomatic = Jalvirio.Fdm.Common.Resources.Automatic.Resources;

namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    /// <summary>
    /// Kept out of the designer toolbox. Besides being a wizard page, the class serves its wizard
    /// as a last, close and delete page through the interfaces it implements.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public class AutomaticOverviewPage : UserControl, IWizardPage, IAutomaticLastPage, IAutomaticClosePage, IAutomaticDeletePage
    {
        /// <summary>
        /// Shared logger. Polling and host-name errors are logged here rather than thrown, so one
        /// failing pass or record does not end the worker loop.
        /// </summary>
        private readonly EventLogger logger = EventLogger.Instance;
        /// <summary>
        /// Number of polling passes between host state reloads. With the one-second sleep the state
        /// is read on passes 1, 6, 11 and so on, which is roughly every five seconds plus the time
        /// each pass takes.
        /// </summary>
        private const int HostStateTimeout = 5;
        /// <summary>
        /// Number of polling passes between prunes of grid rows that no longer have an executed-job
        /// record. Pruning runs on passes 1, 4, 7 and so on.
        /// </summary>
        private const int RemoveUnknownEntriesTimeout = 3;
        /// <summary>
        /// Last host state read for this machine. It is null until the first pass, which always
        /// attempts a reload because currentHostStateTimeout starts at zero, so IsAllowed and
        /// IsJobTypeActiv get a value before any entry is built.
        /// </summary>
        private IAutomaticHostState hostState;
        /// <summary>
        /// Countdowns for the two periodic steps. They are decremented before the test, and both
        /// start at zero, so each step runs on the very first pass.
        /// </summary>
        private int currentHostStateTimeout;
        private int currentRemoveUnknownTimeout;
        /// <summary>
        /// Worker that runs UpdateJobStates. It is created in Initialize and started once, from the
        /// Load handler.
        /// </summary>
        private Thread updateJobStateListThread;
        /// <summary>
        /// Stop request for the polling loop, set by Close and by the finalizer. The loop tests it
        /// only at the top of each pass, so the thread ends up to one pass plus one second later,
        /// and nothing waits for it.
        /// </summary>
        private bool abortUpdateJobStates;

        /// <summary>
        /// Lock object shared by the polling pass, the Activ checkbox handler and
        /// OnDeleteAutomaticJob, so those three sections never run at the same time.
        /// </summary>
        private string LockFlag = "LockAccess";

        /// <summary>
        /// InitializeComponent must run first because Initialize subscribes to events of the grid
        /// it creates. WizardState is taken from the engine before anything reads DataBaseLayer,
        /// which goes through it.
        /// </summary>
        public AutomaticOverviewPage(AutomaticWizardEngine engine)
        {
            InitializeComponent();
            WizardEngine = engine;
            WizardState = engine.WizardState;
            Initialize();
        }

        /// <summary>
        /// Raises the stop flag if the page is finalized, so the worker loop ends after its current
        /// pass.
        /// </summary>
        ~AutomaticOverviewPage()
        {
            abortUpdateJobStates = true;
        }

        /// <summary>
        /// Prepares the worker but does not start it. Starting is left to the Load handler, after
        /// InitializeUI has given the grid the BindingList data source that every polling step
        /// casts to.
        /// </summary>
        private void Initialize()
        {
            IsServiceRunning = true;
            // The worker copies the UI thread's culture and UI culture, so culture-dependent
            // formatting and resource lookups done on it match the UI thread. As a background
            // thread it does not keep the process alive.
            updateJobStateListThread = new Thread(UpdateJobStates)
                {
                    Name = "AutomaticOverviewPage.UpdateJobStates",
                    IsBackground = true,
                    CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture,
                    CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture
                };
            // The edit-mode handlers are attached here in code. The designer wires the other grid
            // events.
            abortUpdateJobStates = false;
            eventViewGrid.BeforeExitEditMode += eventViewGrid_BeforeExitEditMode;
            eventViewGrid.AfterExitEditMode += eventViewGrid_AfterExitEditMode;
        }

        /// <summary>
        /// Polling loop. Each pass holds LockFlag while it reads all executed-job records, updates
        /// or adds one grid entry per record, clears the records' dirty flags, prunes rows and
        /// reloads host state when their countdowns expire, and refreshes the host filter list. It
        /// then sleeps one second outside the lock.
        /// </summary>
        private void UpdateJobStates()
        {
            while (!abortUpdateJobStates)
            {
                lock (LockFlag)
                {
                    try
                    {
                        bool hasHostStateChanged = false;
                        // Pre-decrement. After a reload sets the counter to 5, the next passes see
                        // 4, 3, 2, 1 and then 0, which reloads again, so reloads come five passes
                        // apart.
                        if (--currentHostStateTimeout <= 0)
                        {
                            currentHostStateTimeout = HostStateTimeout;
                            // A missing state is replaced by a default AutomaticHostState, so
                            // later checks do not dereference null. A changed state forces every
                            // entry to be rewritten this pass even when its record is unchanged,
                            // because the IsAllowed column depends on the host state.
                            IAutomaticHostState updatedState = GetAutomaticHostState() ?? new AutomaticHostState();
                            hasHostStateChanged = !updatedState.Equals(hostState);

                            hostState = hasHostStateChanged ? updatedState : hostState;
                        }

                        // Fetched fresh each pass. This one list drives the entry updates, the
                        // dirty-flag reset, pruning and the host filter, so all four work from the
                        // same snapshot.
                        List<IAutomaticExecutedJobs> jobs = DataBaseLayer.GetAllExecutedJobs();
                        foreach (IAutomaticExecutedJobs jobState in jobs)
                        {
                            // Each record has its own catch, so a failure only skips that record's
                            // entry and the rest of the pass goes on.
                            try
                            {
                                UpdateJobViewEntry(jobState, hasHostStateChanged);
                            }
                            catch (Exception e)
                            {
                                logger.Error(string.Format("Error while updating the automatic live overview entry. Message: {0}", e.Message));
                            }
                        }

                        // Dirty flags are cleared only after every record has been processed.
                        // UpdateJobViewEntry skips unchanged records that are not dirty, so
                        // clearing earlier would hide updates flagged by UpdateReactivationFlag.
                        DataBaseLayer.ResetDirtyFlagsForAllExecutedJobs(jobs);

                        if (--currentRemoveUnknownTimeout <= 0)
                        {
                            currentRemoveUnknownTimeout = RemoveUnknownEntriesTimeout;
                            // Runs after the updates, so entries added in this pass are already in
                            // the data source when they are matched against the same list.
                            RemoveUnknownJobVieEntries(jobs);
                        }

                        // Runs every pass. The combo is rebuilt only when the set of host names
                        // differs from its current items.
                        UpdateHostNames(jobs);
                    }
                    catch (Exception e)
                    {
                        logger.Error(string.Format("Error while updating the automatic live overview. Message: {0}", e.Message));
                    }
                }

                // The sleep is outside the lock, which gives the UI handlers waiting on LockFlag a
                // window between passes.
                Thread.Sleep(1000);
            }
        }

        private Boolean IsInEditMode()
        {
            return eventViewGrid.ActiveCell != null && eventViewGrid.ActiveCell.IsInEditMode;
        }

        /// <summary>
        /// Builds the filter list: distinct host names, sorted with the default string comparer,
        /// with the all-hosts resource text inserted at index 0. Example: hosts B, A, B give the
        /// all-hosts text, then A, then B. The all entry must stay first because
        /// RefreshServiceMachineFilter treats index 0 as no filter.
        /// </summary>
        private List<string> GetServiceHostMachines(List<IAutomaticExecutedJobs> jobs)
        {
            List<string> machineNames = new List<string>();
            foreach (IAutomaticExecutedJobs job in jobs)
            {
                if (!machineNames.Exists(n => n.Equals(job.HostName)))
                {
                    machineNames.Add(job.HostName);
                }
            }
            machineNames.Sort();
            machineNames.Insert(0, ResourcesAutomatic.StrAutomaticHostsAll);
            return machineNames;
        }

        /// <summary>
        /// Turns one executed-job record into grid state, and ignores records with a negative
        /// JobId. A job not yet in the grid is added only while its definition exists and, when it
        /// has one, its device or template exists. Otherwise its execution record is deleted and no
        /// row appears. Existing entries are left alone when the record is not dirty, host state is
        /// unchanged and IsEqual finds no difference.
        /// </summary>
        private void UpdateJobViewEntry(IAutomaticExecutedJobs jobState, bool hasHostStateChanged)
        {
            if (jobState.JobId < 0)
            {
                return;
            }

            AutomaticJobViewEntry entry = GetDataSource(jobState.JobId, jobState.JobType);
            if (entry == null)
            {
                if (!ExistsAutomaticJob(jobState) || !ExistsJobOrTemplate(jobState))
                {
                    DeleteAutomaticExecutionHistory(jobState.JobId, jobState.JobType, jobState.HostName);
                    return;
                }

                entry = new AutomaticJobViewEntry
                    {
                        Id = jobState.JobId,
                        IsRunning = false,
                        TypeKey = (int) jobState.JobType,
                        Name = TranslationHelper.GetJobType(jobState.JobType)
                    };
                // The new entry is added on the UI thread. The worker waits at most one second and
                // goes on even if the add has not run yet. It then fills the entry's fields on
                // this thread and posts UpdateGrid, which finds the row by Id and TypeKey.
                IAsyncResult result = eventViewGrid.BeginInvoke(new AddEntryToGridDelegate(AddEntryToGrid), entry);
                result.AsyncWaitHandle.WaitOne(1000);
            }
            else if (!jobState.IsDirty && !hasHostStateChanged && IsEqual(entry, jobState))
            {
                return;
            }

            // Both checks read the same host state flags. IsAllowed is true only when the local
            // service is active and the job's type is switched on in its state; types not listed
            // in either check pass both.
            entry.IsAllowed = IsAllowed(jobState.JobType, hostState) && IsJobTypeActiv(hostState, jobState.JobType);
            entry.TemplateDevice = jobState.DeviceOrTemplateName;
            // Computed before the other fields are written and while entry.Activ still holds the
            // value shown in the grid, which IsJobEntryActiv compares against.
            entry.Activ = IsJobEntryActiv(jobState, entry);
            entry.IsRunning = jobState.IsRunning;
            entry.DeviceOrTemplateId = jobState.DeviceOrTemplateId;
            // The device type is looked up only while the entry has none (zero or less). Template
            // jobs and failed lookups yield 0, so they are asked again on later updates.
            entry.DeviceType = entry.DeviceType <= 0 ? GetDeviceType(jobState.DeviceOrTemplateId, jobState.JobType) : entry.DeviceType;
            // Each time column keeps its current text when the record's ticks are zero; see
            // GetDateTimeAsString. PreviousFireTime and FireTime both come from the record's Last
            // value.
            entry.StartTime = GetDateTimeAsString(jobState.First, entry.StartTime);
            entry.PreviousFireTime = GetDateTimeAsString(jobState.Last, entry.PreviousFireTime);
            entry.FireTime = GetDateTimeAsString(jobState.Last, entry.FireTime);
            entry.NextFireTime = GetDateTimeAsString(jobState.Next, entry.NextFireTime);
            entry.HasSucceeded = jobState.HasSucceeded;
            entry.InfoKey = jobState.InfoKey;
            entry.ServiceMachine = jobState.HostName;

            // Posted with the same one-second bounded wait as the add. A busy UI thread, for
            // example one waiting on LockFlag in a handler, delays the loop by at most a second
            // per call instead of stopping it.
            IAsyncResult res = eventViewGrid.BeginInvoke(new UpdateGridDelegate(UpdateGrid), entry, jobState);
            res.AsyncWaitHandle.WaitOne(1000);
        }

        /// <summary>
        /// Compares only the displayed fields copied from the record. Activ, IsAllowed,
        /// HasSucceeded, InfoKey and the device ids are not compared, so a change in those alone
        /// reaches the grid only through the dirty flag or a host state change. Time strings are
        /// formatted with the entry's own text as fallback, so zero ticks count as equal.
        /// </summary>
        private bool IsEqual(AutomaticJobViewEntry jobEntry, IAutomaticExecutedJobs jobState)
        {
            return  jobEntry.IsRunning == jobState.IsRunning &&
                    string.Equals(jobEntry.ServiceMachine, jobState.HostName) &&
                    string.Equals(jobEntry.TemplateDevice, jobState.DeviceOrTemplateName) &&
                    string.Equals(jobEntry.StartTime, GetDateTimeAsString(jobState.First, jobEntry.StartTime)) &&
                    string.Equals(jobEntry.PreviousFireTime, GetDateTimeAsString(jobState.Last, jobEntry.PreviousFireTime)) &&
                    string.Equals(jobEntry.FireTime, GetDateTimeAsString(jobState.Last, jobEntry.FireTime)) &&
                    string.Equals(jobEntry.NextFireTime, GetDateTimeAsString(jobState.Next, jobEntry.NextFireTime));
        }

        private delegate void RemoveEntryFromGridDelegate(List<AutomaticJobViewEntry> jobs);

        /// <summary>
        /// Collects grid entries whose Id and TypeKey match no record in the current list, and
        /// posts their removal without waiting for it. RemoveEntryFromGrid also deletes each
        /// entry's job definition and writes an audit event. Any exception, such as a data source
        /// of another type, silently abandons this prune.
        /// </summary>
        private void RemoveUnknownJobVieEntries(List<IAutomaticExecutedJobs> executingJobs)
        {
            try
            {
                List<AutomaticJobViewEntry> unknownEntries = new List<AutomaticJobViewEntry>();
                BindingList<AutomaticJobViewEntry> rows = (BindingList<AutomaticJobViewEntry>)eventViewGrid.DataSource;

                for (int i = 0; i < rows.Count; i++)
                {
                    AutomaticJobViewEntry automaticJobViewEntry = rows[i];
                    // TypeKey holds the job type as an int; the record's type is widened to long
                    // for the comparison.
                    if (!executingJobs.Exists(j => j.JobId == automaticJobViewEntry.Id && (long) j.JobType == automaticJobViewEntry.TypeKey))
                    {
                        unknownEntries.Add(automaticJobViewEntry);
                    }
                }

                eventViewGrid.BeginInvoke(new RemoveEntryFromGridDelegate(RemoveEntryFromGrid), unknownEntries);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Decides the checkbox value. When the record and the grid agree, the record's value is
        /// used. When they disagree, the stored job definition decides, and the shown value is kept
        /// if the definition cannot be found. Example: the user unticks Activ and
        /// UpdateAutomaticJobState stores false, but the record still says true; the definition
        /// returns false, so the checkbox does not jump back.
        /// </summary>
        private bool IsJobEntryActiv(IAutomaticExecutedJobs jobState, AutomaticJobViewEntry entry)
        {
            if (jobState.IsActiv != entry.Activ)
            {
                IAutomaticJob currentJob = GetAutomaticJob(jobState.JobId, jobState.JobType);
                return (currentJob == null) ? entry.Activ : currentJob.Activ;
            }

            return jobState.IsActiv;
        }

        private void DeleteAutomaticExecutionHistory(long jobId, ExecutedJobTypes type, string hostName)
        {
            DataBaseLayer.DeleteExecutedJobById(jobId, type, hostName);
        }

        /// <summary>
        /// Maps the executed-job type to its entity class and loads the definition by id. Unknown
        /// types give null, which IsJobEntryActiv treats as keeping the shown value.
        /// </summary>
        private IAutomaticJob GetAutomaticJob(long jobId, ExecutedJobTypes type)
        {
            switch (type)
            {
                case ExecutedJobTypes.BinaryExport:
                    return DataBaseLayer.GetAutomaticJobById<AutomaticBinaryExportJob>(jobId);
                case ExecutedJobTypes.DeleteValues:
                    return DataBaseLayer.GetAutomaticJobById<AutomaticDeleteValuesJob>(jobId);
                case ExecutedJobTypes.ExcelExport:
                    return DataBaseLayer.GetAutomaticJobById<AutomaticExcelExportJob>(jobId);
                case ExecutedJobTypes.PdfExport:
                    return DataBaseLayer.GetAutomaticJobById<AutomaticPdfExportJob>(jobId);
                case ExecutedJobTypes.MultiTemplatePdfExport:
                    return DataBaseLayer.GetAutomaticJobById<AutomaticMultiTemplatePdfExportJob>(jobId);
                case ExecutedJobTypes.PrintTemplate:
                    return DataBaseLayer.GetAutomaticJobById<AutomaticPrintJob>(jobId);
                case ExecutedJobTypes.ReadValues:
                    return DataBaseLayer.GetAutomaticJobById<AutomaticReadJob>(jobId);
                case ExecutedJobTypes.TimeSync:
                    return DataBaseLayer.GetAutomaticJobById<AutomaticTimeSynchronizeJob>(jobId);
                case ExecutedJobTypes.WebExport:
                    return DataBaseLayer.GetAutomaticJobById<AutomaticWebExportJob>(jobId);
                case ExecutedJobTypes.CertificationExport:
                    return DataBaseLayer.GetAutomaticJobById<AutomaticCertificationExportJob>(jobId);
            }
            return null;
        }

        /// <summary>
        /// Uses the same type mapping as GetAutomaticJob but only asks whether the definition
        /// exists. Unknown types count as missing, which makes UpdateJobViewEntry delete their
        /// execution record.
        /// </summary>
        private bool ExistsAutomaticJob(IAutomaticExecutedJobs jobState)
        {
            switch (jobState.JobType)
            {
                case ExecutedJobTypes.BinaryExport:
                    return DataBaseLayer.ExistsAutomaticJob<AutomaticBinaryExportJob>(jobState.JobId);
                case ExecutedJobTypes.DeleteValues:
                    return DataBaseLayer.ExistsAutomaticJob<AutomaticDeleteValuesJob>(jobState.JobId);
                case ExecutedJobTypes.ExcelExport:
                    return DataBaseLayer.ExistsAutomaticJob<AutomaticExcelExportJob>(jobState.JobId);
                case ExecutedJobTypes.PdfExport:
                    return DataBaseLayer.ExistsAutomaticJob<AutomaticPdfExportJob>(jobState.JobId);
                case ExecutedJobTypes.MultiTemplatePdfExport:
                    return DataBaseLayer.ExistsAutomaticJob<AutomaticMultiTemplatePdfExportJob>(jobState.JobId);
                case ExecutedJobTypes.PrintTemplate:
                    return DataBaseLayer.ExistsAutomaticJob<AutomaticPrintJob>(jobState.JobId);
                case ExecutedJobTypes.ReadValues:
                    return DataBaseLayer.ExistsAutomaticJob<AutomaticReadJob>(jobState.JobId);
                case ExecutedJobTypes.TimeSync:
                    return DataBaseLayer.ExistsAutomaticJob<AutomaticTimeSynchronizeJob>(jobState.JobId);
                case ExecutedJobTypes.WebExport:
                    return DataBaseLayer.ExistsAutomaticJob<AutomaticWebExportJob>(jobState.JobId);
                case ExecutedJobTypes.CertificationExport:
                    return DataBaseLayer.ExistsAutomaticJob<AutomaticCertificationExportJob>(jobState.JobId);
            }
            return false;
        }

        /// <summary>
        /// A negative DeviceOrTemplateId skips the lookup and counts as existing. Device-based
        /// types look up a device and template-based types a visualization template. Any other
        /// type, and any exception, yields false, which UpdateJobViewEntry treats as a vanished
        /// dependency.
        /// </summary>
        private bool ExistsJobOrTemplate(IAutomaticExecutedJobs jobState)
        {
            if (jobState.DeviceOrTemplateId < 0)
            {
                return true;
            }

            bool exists;
            try
            {
                switch (jobState.JobType)
                {
                    case ExecutedJobTypes.BinaryExport:
                    case ExecutedJobTypes.DeleteValues:
                    case ExecutedJobTypes.ReadValues:
                    case ExecutedJobTypes.TimeSync:
                    case ExecutedJobTypes.CertificationExport:
                        {
                            exists = (StructuralDatabaseLayer.GetDevice(jobState.DeviceOrTemplateId) != null);
                            return exists;
                        }
                    case ExecutedJobTypes.ExcelExport:
                    case ExecutedJobTypes.PdfExport:
                    case ExecutedJobTypes.PrintTemplate:
                    case ExecutedJobTypes.WebExport:
                        {
                            exists = (StructuralDatabaseLayer.GetVisualizationTemplate(jobState.DeviceOrTemplateId) != null);
                            return exists;
                        }
                }
            }
            catch (Exception) { }

            return false;
        }

        /// <summary>
        /// Formats a tick count for a time column and keeps the previous text when there is nothing
        /// new. Negative ticks give StrNotAvailable. Zero returns lastProperty, or StrNotAvailable
        /// when that is null or empty. A date in year 4000 or later gives StrExternTriggered, and
        /// any other date goes through DateTimeFormatter. Example: zero ticks with lastProperty
        /// holding an already formatted time return that text unchanged.
        /// </summary>
        private string GetDateTimeAsString(long ticks, string lastProperty)
        {
            if (ticks < 0)
            {
                return ResourcesAutomatic.StrNotAvailable;
            }
            if (ticks == 0 && !string.IsNullOrEmpty(lastProperty))
            {
                return lastProperty;
            }
            if (ticks == 0 && string.IsNullOrEmpty(lastProperty))
            {
                return ResourcesAutomatic.StrNotAvailable;
            }

            DateTime dateTime = new DateTime(ticks);
            if (dateTime.Year >= 4000)
            {
                return ResourcesAutomatic.StrExternTriggered;
            }
            return DateTimeFormatter.DateTimeFullString(dateTime);
        }

        /// <summary>
        /// True only when the local service is active and this job type is switched on in its
        /// state; types not listed count as active. IsAllowed makes the same checks.
        /// </summary>
        private bool IsJobTypeActiv(IAutomaticHostState state, ExecutedJobTypes type)
        {
            if (!state.IsServiceActiv)
            {
                return false;
            }

            switch (type)
            {
                case ExecutedJobTypes.BinaryExport:
                    {
                        return state.BinaryExportJobActiv;
                    }
                case ExecutedJobTypes.DeleteValues:
                    {
                        return state.DeleteValuesJobActiv;
                    }
                case ExecutedJobTypes.ExcelExport:
                    {
                        return state.ExcelExportJobActiv;
                    }
                case ExecutedJobTypes.PdfExport:
                    {
                        return state.PdfExportJobActiv;
                    }
                case ExecutedJobTypes.PrintTemplate:
                    {
                        return state.PrintTemplateJobActiv;
                    }
                case ExecutedJobTypes.ReadValues:
                    {
                        return state.ReadValuesJobActiv;
                    }
                case ExecutedJobTypes.TimeSync:
                    {
                        return state.TimeSynchronizeJobActiv;
                    }
                case ExecutedJobTypes.WebExport:
                    {
                        return state.IsWebExportActiv;
                    }
                case ExecutedJobTypes.CertificationExport:
                {
                    return state.IsCertificationExportActiv;
                }
            }

            return true;
        }

        /// <summary>
        /// Only device-based job types resolve a device. A negative id, template-based types, a
        /// missing device or any exception give 0.
        /// </summary>
        private int GetDeviceType(long deviceOrTemplateId, ExecutedJobTypes jobType)
        {
            if (deviceOrTemplateId < 0)
            {
                return 0;
            }

            int deviceType;
            switch (jobType)
            {
                case ExecutedJobTypes.BinaryExport:
                case ExecutedJobTypes.DeleteValues:
                case ExecutedJobTypes.ReadValues:
                case ExecutedJobTypes.TimeSync:
                case ExecutedJobTypes.CertificationExport:
                    {
                        try
                        {
                            IDevice device = StructuralDatabaseLayer.GetDevice(deviceOrTemplateId).Result;
                            if (device != null)
                            {
                                deviceType = (int)device.DeviceType;
                                return deviceType;
                            }
                        }
                        catch (Exception) { }
                        break;
                    }
            }

            return 0;
        }

        /// <summary>
        /// Called from the Load handler before the worker starts. It gives the grid an empty
        /// BindingList and sets localized column captions. The Activ column is editable only with
        /// the start/stop permission, which is read once here, so a permission change takes effect
        /// only when the page loads again.
        /// </summary>
        private void InitializeUI()
        {
            overviewGroupBox.Text = ResourcesAutomatic.StrAutomaticOverviewGroup;

            //Grid
            eventViewGrid.CreateControl();
            // Every later access casts DataSource to this BindingList type, so polling, pruning
            // and the add and remove steps all depend on it.
            eventViewGrid.DataSource = new BindingList<AutomaticJobViewEntry>();

            if (eventViewGrid == null || eventViewGrid.DisplayLayout == null || eventViewGrid.DisplayLayout.Bands[0] == null || eventViewGrid.DisplayLayout.Bands[0].Columns == null)
            {
                throw new NullReferenceException("AutomaticOverviewPage InitializeUI Null Ref.");
            }

            // Each column key is tested with Exists first, so an absent column simply keeps its
            // designer caption.
            if (eventViewGrid.DisplayLayout.Bands[0].Columns.Exists(ColumnKeys.Activ.ToString()))
            {
                eventViewGrid.DisplayLayout.Bands[0].Columns[ColumnKeys.Activ.ToString()].CellActivation = IsStartStopAccessAllowed ? Activation.AllowEdit : Activation.Disabled;
                eventViewGrid.DisplayLayout.Bands[0].Columns[ColumnKeys.Activ.ToString()].Header.Caption = ResourcesAutomatic.StrActiv;
            }

            if (eventViewGrid.DisplayLayout.Bands[0].Columns.Exists("TemplateDevice"))
            {
                eventViewGrid.DisplayLayout.Bands[0].Columns["TemplateDevice"].Header.Caption = ResourcesAutomatic.StrAutomaticDeviceTemplateDesc;
            }

            if (eventViewGrid.DisplayLayout.Bands[0].Columns.Exists("StartTime"))
            {
                eventViewGrid.DisplayLayout.Bands[0].Columns["StartTime"].Header.Caption = ResourcesAutomatic.StrAutomaticStartTimeDesc;
            }

            if (eventViewGrid.DisplayLayout.Bands[0].Columns.Exists("PreviousFireTime"))
            {
                eventViewGrid.DisplayLayout.Bands[0].Columns["PreviousFireTime"].Header.Caption = ResourcesAutomatic.StrAutomaticPreviousTimeDesc;
            }

            if (eventViewGrid.DisplayLayout.Bands[0].Columns.Exists("FireTime"))
            {
                eventViewGrid.DisplayLayout.Bands[0].Columns["FireTime"].Header.Caption = ResourcesAutomatic.StrAutomaticFireTimeDesc;
            }

            if (eventViewGrid.DisplayLayout.Bands[0].Columns.Exists("NextFireTime"))
            {
                eventViewGrid.DisplayLayout.Bands[0].Columns["NextFireTime"].Header.Caption = ResourcesAutomatic.StrAutomaticNextFireTimeDesc;
            }

            if (eventViewGrid.DisplayLayout.Bands[0].Columns.Exists("ServiceMachine"))
            {
                eventViewGrid.DisplayLayout.Bands[0].Columns["ServiceMachine"].Header.Caption =
                    ResourcesAutomatic.StrAutomaticHostTableHeader;
            }
        }

        private DefaultButton CancelButton { get; set; }

        /// <summary>
        /// Finds the grid row for a job by comparing the hidden TypeKey and Id cells. It returns -1
        /// when no row matches or a cell value cannot be cast, and the per-row work in
        /// UpdateGridByIdx is skipped for -1.
        /// </summary>
        private int GetJobViewEntryIdx(ExecutedJobTypes t, long jobId)
        {
            try
            {
                for (int i = 0; i < eventViewGrid.Rows.Count; i++)
                {
                    if ((int) eventViewGrid.Rows[i].GetCellValue("TypeKey") == (int) t &&
                        (long) eventViewGrid.Rows[i].GetCellValue("Id") == jobId)
                    {
                        return eventViewGrid.Rows[i].Index;
                    }
                }
            }
            catch (Exception) { }
            return -1;
        }

        /// <summary>
        /// Uses the host state passed in; UpdateJobViewEntry passes the field reloaded by the
        /// polling loop.
        /// </summary>
        private bool IsAllowed(ExecutedJobTypes type, IAutomaticHostState hostState)
        {
            if (!hostState.IsServiceActiv)
            {
                return false;
            }

            switch (type)
            {
                case ExecutedJobTypes.BinaryExport:
                    {
                        return hostState.BinaryExportJobActiv;
                    }
                case ExecutedJobTypes.DeleteValues:
                    {
                        return hostState.DeleteValuesJobActiv;
                    }
                case ExecutedJobTypes.ExcelExport:
                    {
                        return hostState.ExcelExportJobActiv;
                    }
                case ExecutedJobTypes.PdfExport:
                    {
                        return hostState.PdfExportJobActiv;
                    }
                case ExecutedJobTypes.PrintTemplate:
                    {
                        return hostState.PrintTemplateJobActiv;
                    }
                case ExecutedJobTypes.ReadValues:
                    {
                        return hostState.ReadValuesJobActiv;
                    }
                case ExecutedJobTypes.TimeSync:
                    {
                        return hostState.TimeSynchronizeJobActiv;
                    }
                case ExecutedJobTypes.WebExport:
                    {
                        return hostState.IsWebExportActiv;
                    }
                case ExecutedJobTypes.CertificationExport:
                    {
                        return hostState.IsCertificationExportActiv;
                    }
            }

            return true;
        }

        /// <summary>
        /// Linear search of the bound list by Id and job type. Null tells UpdateJobViewEntry that
        /// the job is new to the grid.
        /// </summary>
        private AutomaticJobViewEntry GetDataSource(long jobId, ExecutedJobTypes jobType)
        {
            foreach (AutomaticJobViewEntry entry in (BindingList<AutomaticJobViewEntry>) eventViewGrid.DataSource)
            {
                if (entry.Id == jobId && entry.TypeKey == (long)jobType)
                {
                    return entry;
                }
            }
            
            return null;
        }

        private delegate void AddEntryToGridDelegate(AutomaticJobViewEntry entry);
        /// <summary>
        /// Synchronized locks on the page instance, so the posted add, remove and update steps do
        /// not overlap with one another.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void AddEntryToGrid(AutomaticJobViewEntry entry)
        {
            eventViewGrid.CreateControl();
            ((BindingList<AutomaticJobViewEntry>)eventViewGrid.DataSource).Add(entry);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void RemoveEntryFromGrid(List<AutomaticJobViewEntry> jobs)
        {
            // Removes the entries in reverse list order. Each entry's job definition is deleted
            // from the database, with an audit event, before its row leaves the bound list. The
            // selection is cleared afterwards so no removed row stays selected.
            bool refresh = false;
            for (int i = jobs.Count - 1; i >= 0; i--)
            {
                AutomaticJobViewEntry entryToDelete = jobs[i];
                DeleteAutomaticJob(entryToDelete);

                BindingList<AutomaticJobViewEntry> rows = (BindingList<AutomaticJobViewEntry>) eventViewGrid.DataSource;
                rows.Remove(entryToDelete);
                refresh = true;
            }

            if (refresh)
            {
                eventViewGrid.Selected.Rows.Clear();
            }
        }

        private delegate void UpdateGridDelegate(AutomaticJobViewEntry entry, IAutomaticExecutedJobs state);
        [MethodImpl(MethodImplOptions.Synchronized)]

        private void UpdateGrid(AutomaticJobViewEntry entry, IAutomaticExecutedJobs state)
        {
            // The row index is looked up on the UI thread when the update runs, so rows added,
            // removed or re-sorted after the worker posted the call are taken into account.
            int idx = GetJobViewEntryIdx(state.JobType, state.JobId);
            UpdateGridByIdx(entry, idx);
        }

        private delegate void UpdateGridByIdxDelegate(AutomaticJobViewEntry entry, int idx);

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void UpdateGridByIdx(AutomaticJobViewEntry entry, int idx)
        {
            eventViewGrid.CreateControl();

            UpdateActivation(entry);
            UpdateRowColors(entry, idx);

            if (eventViewGrid.ActiveRow != null)
            {
                eventViewGrid.ActiveRow.Update();
            }
            eventViewGrid.PerformAction(UltraGridAction.ExitEditMode);  


            eventViewGrid.UpdateData();
            eventViewGrid.Refresh();
            eventViewGrid.Update();

            // RefreshFilters re-evaluates the host filter for the updated row, so a row whose
            // ServiceMachine changed is shown or hidden to match the combo.
            if (0 <= idx && idx < eventViewGrid.Rows.Count)
            {
                eventViewGrid.Rows[idx].RefreshFilters();
            }
        }

        /// <summary>
        /// Checks the current license for this job type and the entry's device type through
        /// AutomaticEntityHelper. Job types not listed, such as MultiTemplatePdfExport, count as
        /// licensed.
        /// </summary>
        private bool IsAccessLicensed(AutomaticJobViewEntry entry)
        {
            DeviceType deviceType = (DeviceType) entry.DeviceType;
            ExecutedJobTypes jobType = (ExecutedJobTypes) entry.TypeKey;
            LicenseType licenseType = WizardState.AccessControlService.Licensing.CurrentLicense;

            switch (jobType)
            {
                case ExecutedJobTypes.BinaryExport:
                    return AutomaticEntityHelper.Instance.IsAccessLicensed(typeof (AutomaticBinaryExportJob), deviceType, licenseType);
                case ExecutedJobTypes.DeleteValues:
                    return AutomaticEntityHelper.Instance.IsAccessLicensed(typeof (AutomaticDeleteValuesJob), deviceType, licenseType);
                case ExecutedJobTypes.ExcelExport:
                    return AutomaticEntityHelper.Instance.IsAccessLicensed(typeof (AutomaticExcelExportJob), deviceType, licenseType);
                case ExecutedJobTypes.PrintTemplate:
                    return AutomaticEntityHelper.Instance.IsAccessLicensed(typeof (AutomaticPrintJob), deviceType, licenseType);
                case ExecutedJobTypes.ReadValues:
                    return AutomaticEntityHelper.Instance.IsAccessLicensed(typeof (AutomaticReadJob), deviceType, licenseType);
                case ExecutedJobTypes.TimeSync:
                    return AutomaticEntityHelper.Instance.IsAccessLicensed(typeof (AutomaticTimeSynchronizeJob), deviceType, licenseType);
                case ExecutedJobTypes.PdfExport:
                    return AutomaticEntityHelper.Instance.IsAccessLicensed(typeof (AutomaticPdfExportJob), deviceType, licenseType);
                case ExecutedJobTypes.WebExport:
                    return AutomaticEntityHelper.Instance.IsAccessLicensed(typeof (AutomaticWebExportJob), deviceType, licenseType);
                case ExecutedJobTypes.CertificationExport:
                    return AutomaticEntityHelper.Instance.IsAccessLicensed(typeof (AutomaticCertificationExportJob), deviceType, licenseType);
            }

            return true;
        }

        /// <summary>
        /// Licensing is checked for the passed entry once per grid row. When that entry is not
        /// licensed, each row is disabled and the group box caption gets the not-licensed suffix;
        /// otherwise the caption is reset. Rows are never re-enabled here.
        /// </summary>
        private void UpdateActivation(AutomaticJobViewEntry entry)
        {
            bool restrictedJobFound = false;
            for (int i = 0; i < eventViewGrid.Rows.Count; i++)
            {
                if (!IsAccessLicensed(entry))
                {
                    eventViewGrid.Rows[i].Activation = Activation.Disabled;
                    restrictedJobFound = true;
                }
            }

            if (restrictedJobFound)
            {
                overviewGroupBox.Text = ResourcesAutomatic.StrAutomaticOverviewGroup + @": "
                                        + ResourcesAutomatic.StrAutomaticJobsNotLicensed;
            }
            else
            {
                overviewGroupBox.Text = ResourcesAutomatic.StrAutomaticOverviewGroup;
            }
        }
        
        /// <summary>
        /// Colours one row by priority: dark grey when unlicensed, red when IsServiceRunning is
        /// false, otherwise white, or orange for inactive or disallowed jobs. A running job turns
        /// light green only after every other light-green row is reset to white, so at most one row
        /// is green at a time. An index outside the rows, such as -1, does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void UpdateRowColors(AutomaticJobViewEntry entry, int idx)
        {
            if (eventViewGrid.Rows.Count <= idx || idx < 0)
            {
                return;
            }

            try
            {
                if (!IsAccessLicensed(entry))
                {
                    eventViewGrid.Rows[idx].Appearance.BackColor = Color.DarkGray;
                    eventViewGrid.Rows[idx].Appearance.ForeColor = Color.White;
                    return;
                }

                if (!IsServiceRunning)
                {
                    eventViewGrid.Rows[idx].Appearance.BackColor = Color.Red;
                    eventViewGrid.Rows[idx].Appearance.ForeColor = Color.White;
                    return;
                }

                eventViewGrid.Rows[idx].Appearance.BackColor = Color.White;
                eventViewGrid.Rows[idx].Appearance.ForeColor = Color.Black;

                if (!entry.Activ || !entry.IsAllowed)
                {
                    eventViewGrid.Rows[idx].Appearance.BackColor = Color.Orange;
                    eventViewGrid.Rows[idx].Appearance.ForeColor = Color.White;
                }

                if (entry.IsRunning)
                {
                    for (int i = 0; i < eventViewGrid.Rows.Count; i++)
                    {
                        if (eventViewGrid.Rows[i].Appearance.BackColor ==
                            Color.LightGreen)
                        {
                            eventViewGrid.Rows[i].Appearance.BackColor = Color.White;
                            eventViewGrid.Rows[i].Appearance.ForeColor = Color.Black;
                        }
                    }

                    eventViewGrid.Rows[idx].Appearance.BackColor = Color.LightGreen;
                    eventViewGrid.Rows[idx].Appearance.ForeColor = Color.White;
                }
            }
            catch (Exception) { }
        }

        private bool IsServiceRunning { get; set; }

        /// <summary>
        /// Reads only the state stored under this machine's name, so the allowed and active flags
        /// of every row come from the local host's state, whatever host the job runs on.
        /// </summary>
        private IAutomaticHostState GetAutomaticHostState()
        {
            return DataBaseLayer.GetAutomaticHostState(Environment.MachineName);
        }

        /// <summary>
        /// Acts only when a job is being deactivated. It clears IsFindLastMissedActiv on the job's
        /// execution record and marks the record dirty, so the next polling pass rewrites that row.
        /// A job type of 0 or a missing record leaves everything unchanged.
        /// </summary>
        private void UpdateReactivationFlag(AutomaticJobViewEntry entry, bool activated)
        {
            if (activated || entry == null)
            {
                return;
            }

            ExecutedJobTypes jobType = (ExecutedJobTypes) entry.TypeKey;
            if (jobType == 0)
            {
                return;
            }

            IAutomaticExecutedJobs automaticExecutedJobs = DataBaseLayer.GetExecutedJobById(entry.Id, jobType);
            if (automaticExecutedJobs == null)
            {
                return;
            }

            automaticExecutedJobs.IsFindLastMissedActiv = false;
            automaticExecutedJobs.IsDirty = true;

            DataBaseLayer.InsertOrUpdateExecutedJob(automaticExecutedJobs);
        }

        /// <summary>
        /// Stores the checkbox value in the job definition and records a started or stopped audit
        /// event that matches the new value. Multi-template PDF jobs use the PDF export events. If
        /// the type is unknown or the definition is gone, nothing is saved and no event is written.
        /// </summary>
        private void UpdateAutomaticJobState(AutomaticJobViewEntry entry)
        {
            AuditTrailEventType eventType = 0;
            IAutomaticJob job = null;

            ExecutedJobTypes jobType = (ExecutedJobTypes) entry.TypeKey;
            switch (jobType)
            {
                case ExecutedJobTypes.BinaryExport:
                    job = DataBaseLayer.GetAutomaticJobById<AutomaticBinaryExportJob>(entry.Id);
                    eventType = entry.Activ
                        ? AuditTrailEventType.AutomaticBinaryExportStarted
                        : AuditTrailEventType.AutomaticBinaryExportStopped;
                    break;
                case ExecutedJobTypes.DeleteValues:
                    job = DataBaseLayer.GetAutomaticJobById<AutomaticDeleteValuesJob>(entry.Id);
                    eventType = entry.Activ
                        ? AuditTrailEventType.AutomaticDeleteValuesStarted
                        : AuditTrailEventType.AutomaticDeleteValuesStopped;
                    break;
                case ExecutedJobTypes.ExcelExport:
                    job = DataBaseLayer.GetAutomaticJobById<AutomaticExcelExportJob>(entry.Id);
                    eventType = entry.Activ
                        ? AuditTrailEventType.AutomaticExcelCsvExportStarted
                        : AuditTrailEventType.AutomaticExcelCsvExportStopped;
                    break;
                case ExecutedJobTypes.PdfExport:
                    job = DataBaseLayer.GetAutomaticJobById<AutomaticPdfExportJob>(entry.Id);
                    eventType = entry.Activ
                        ? AuditTrailEventType.AutomaticPdfExportStarted
                        : AuditTrailEventType.AutomaticPdfExportStopped;
                    break;
                case ExecutedJobTypes.MultiTemplatePdfExport:
                    job = DataBaseLayer.GetAutomaticJobById<AutomaticMultiTemplatePdfExportJob>(entry.Id);
                    eventType = entry.Activ
                        ? AuditTrailEventType.AutomaticPdfExportStarted
                        : AuditTrailEventType.AutomaticPdfExportStopped;
                    break;
                case ExecutedJobTypes.PrintTemplate:
                    job = DataBaseLayer.GetAutomaticJobById<AutomaticPrintJob>(entry.Id);
                    eventType = entry.Activ
                        ? AuditTrailEventType.AutomaticPrintStarted
                        : AuditTrailEventType.AutomaticPrintStopped;
                    break;
                case ExecutedJobTypes.ReadValues:
                    job = DataBaseLayer.GetAutomaticJobById<AutomaticReadJob>(entry.Id);
                    eventType = entry.Activ
                        ? AuditTrailEventType.AutomaticReadOutStarted
                        : AuditTrailEventType.AutomaticReadOutStopped;
                    break;
                case ExecutedJobTypes.TimeSync:
                    job = DataBaseLayer.GetAutomaticJobById<AutomaticTimeSynchronizeJob>(entry.Id);
                    eventType = entry.Activ
                        ? AuditTrailEventType.AutomaticTimeSyncStarted
                        : AuditTrailEventType.AutomaticTimeSyncStopped;
                    break;
                case ExecutedJobTypes.WebExport:
                    job = DataBaseLayer.GetAutomaticJobById<AutomaticWebExportJob>(entry.Id);
                    eventType = entry.Activ
                        ? AuditTrailEventType.AutomaticWebExportStarted
                        : AuditTrailEventType.AutomaticWebExportStopped;
                    break;
                case ExecutedJobTypes.CertificationExport:
                    job = DataBaseLayer.GetAutomaticJobById<AutomaticCertificationExportJob>(entry.Id);
                    eventType = entry.Activ
                    ? AuditTrailEventType.AutomaticCertificationExportStarted
                    : AuditTrailEventType.AutomaticCertificationExportStopped;
                    break;
            }

            if (job == null)
            {
                return;
            }

            job.Activ = entry.Activ;
            DataBaseLayer.InsertOrUpdateAutomaticJob(job);
            WizardState.AuditTrailService.CreateAuditTrailEvent(eventType);
        }

        /// <summary>
        /// Deletes the job definition behind a grid entry and writes the matching deletion audit
        /// event. Multi-template PDF jobs use the ObjektMultiTemplatePdfExportJobEdit event. A
        /// missing definition is logged and skipped, while the caller still removes the row.
        /// </summary>
        private void DeleteAutomaticJob(AutomaticJobViewEntry entry)
        {
            IAutomaticJob job = null;
            AuditTrailEventType eventType = 0;

            ExecutedJobTypes jobType = (ExecutedJobTypes) entry.TypeKey;
            switch (jobType)
            {
                case ExecutedJobTypes.BinaryExport:
                    job = DataBaseLayer.GetAutomaticJobById<AutomaticBinaryExportJob>(entry.Id);
                    eventType = AuditTrailEventType.AutomaticBinaryExportDeleted;
                    break;
                case ExecutedJobTypes.DeleteValues:
                    job = DataBaseLayer.GetAutomaticJobById<AutomaticDeleteValuesJob>(entry.Id);
                    eventType = AuditTrailEventType.AutomaticDeleteValuesDeleted;
                    break;
                case ExecutedJobTypes.PdfExport:
                    job = DataBaseLayer.GetAutomaticJobById<AutomaticPdfExportJob>(entry.Id);
                    eventType = AuditTrailEventType.AutomaticPdfExportDeleted;
                    break;
                case ExecutedJobTypes.MultiTemplatePdfExport:
                    job = DataBaseLayer.GetAutomaticJobById<AutomaticMultiTemplatePdfExportJob>(entry.Id);
                    eventType = AuditTrailEventType.ObjektMultiTemplatePdfExportJobEdit;
                    break;
                case ExecutedJobTypes.PrintTemplate:
                    job = DataBaseLayer.GetAutomaticJobById<AutomaticPrintJob>(entry.Id);
                    eventType = AuditTrailEventType.AutomaticPrintDeleted;
                    break;
                case ExecutedJobTypes.ReadValues:
                    job = DataBaseLayer.GetAutomaticJobById<AutomaticReadJob>(entry.Id);
                    eventType = AuditTrailEventType.AutomaticReadOutDeleted;
                    break;
                case ExecutedJobTypes.TimeSync:
                    job = DataBaseLayer.GetAutomaticJobById<AutomaticTimeSynchronizeJob>(entry.Id);
                    eventType = AuditTrailEventType.AutomaticTimeSyncDeleted;
                    break;
                case ExecutedJobTypes.ExcelExport:
                    job = DataBaseLayer.GetAutomaticJobById<AutomaticExcelExportJob>(entry.Id);
                    eventType = AuditTrailEventType.AutomaticExcelCsvExportDeleted;
                    break;
                case ExecutedJobTypes.WebExport:
                    job = DataBaseLayer.GetAutomaticJobById<AutomaticWebExportJob>(entry.Id);
                    eventType = AuditTrailEventType.AutomaticWebExportDeleted;
                    break;
                case ExecutedJobTypes.CertificationExport:
                {
                    job = DataBaseLayer.GetAutomaticJobById<AutomaticCertificationExportJob>(entry.Id);
                    eventType = AuditTrailEventType.AutomaticCertificationExportDeleted;
                    break;
                }
            }

            if (job == null)
            {
                logger.Error("AutomaticOverviewPage.DeleteAutomaticJob automaticJob ==null!");
                return;
            }

            DataBaseLayer.DeleteAutomaticJob(job);
            WizardState.AuditTrailService.CreateAuditTrailEvent(eventType);
        }

        /// <summary>
        /// Moves a job to another host. It picks the definition and the host-changed audit event by
        /// job type, and formats the audit text with the device or the template wording, passing
        /// TemplateDevice, old host, new host and Id. False is returned when the definition is
        /// missing or any step throws, and both cases are logged.
        /// </summary>
        private bool UpdateMachineNameInDatabase(AutomaticJobViewEntry entry, string oldValue, string newValue)
        {
            try
            {
                IAutomaticJob job = null;
                AuditTrailEventType eventType = 0;
                string eventArgs = string.Empty;

                ExecutedJobTypes jobType = (ExecutedJobTypes)entry.TypeKey;
                switch (jobType)
                {
                    case ExecutedJobTypes.BinaryExport:
                        job = DataBaseLayer.GetAutomaticJobById<AutomaticBinaryExportJob>(entry.Id);
                        eventType = AuditTrailEventType.AutomaticBinaryExportHostChanged;
                        eventArgs = string.Format(ResourcesAutomatic.StrAutomaticHostNameChangeAdditionalDeviceAuditTrailText,
                            entry.TemplateDevice, oldValue, newValue, entry.Id);
                        break;
                    case ExecutedJobTypes.DeleteValues:
                        job = DataBaseLayer.GetAutomaticJobById<AutomaticDeleteValuesJob>(entry.Id);
                        eventType = AuditTrailEventType.AutomaticDeleteValuesHostChanged;
                        eventArgs = string.Format(ResourcesAutomatic.StrAutomaticHostNameChangeAdditionalDeviceAuditTrailText,
                            entry.TemplateDevice, oldValue, newValue, entry.Id);
                        break;
                    case ExecutedJobTypes.PdfExport:
                        job = DataBaseLayer.GetAutomaticJobById<AutomaticPdfExportJob>(entry.Id);
                        eventType = AuditTrailEventType.AutomaticPdfExportHostChanged;
                        eventArgs = string.Format(ResourcesAutomatic.StrAutomaticHostNameChangeAdditionalTemplateAuditTrailText,
                            entry.TemplateDevice, oldValue, newValue, entry.Id);
                        break;
                    case ExecutedJobTypes.MultiTemplatePdfExport:
                        job = DataBaseLayer.GetAutomaticJobById<AutomaticMultiTemplatePdfExportJob>(entry.Id);
                        eventType = AuditTrailEventType.ObjektMultiTemplatePdfExportJobHostNameEdit;
                        eventArgs = string.Format(ResourcesAutomatic.StrAutomaticHostNameChangeAdditionalTemplateAuditTrailText,
                            entry.TemplateDevice, oldValue, newValue, entry.Id);
                        break;
                    case ExecutedJobTypes.PrintTemplate:
                        job = DataBaseLayer.GetAutomaticJobById<AutomaticPrintJob>(entry.Id);
                        eventType = AuditTrailEventType.AutomaticPrintHostChanged;
                        eventArgs = string.Format(ResourcesAutomatic.StrAutomaticHostNameChangeAdditionalTemplateAuditTrailText,
                            entry.TemplateDevice, oldValue, newValue, entry.Id);
                        break;
                    case ExecutedJobTypes.ReadValues:
                        job = DataBaseLayer.GetAutomaticJobById<AutomaticReadJob>(entry.Id);
                        eventType = AuditTrailEventType.AutomaticReadOutHostChanged;
                        eventArgs = string.Format(ResourcesAutomatic.StrAutomaticHostNameChangeAdditionalDeviceAuditTrailText,
                            entry.TemplateDevice, oldValue, newValue, entry.Id);
                        break;
                    case ExecutedJobTypes.TimeSync:
                        job = DataBaseLayer.GetAutomaticJobById<AutomaticTimeSynchronizeJob>(entry.Id);
                        eventType = AuditTrailEventType.AutomaticTimeSyncHostChanged;
                        eventArgs = string.Format(ResourcesAutomatic.StrAutomaticHostNameChangeAdditionalDeviceAuditTrailText,
                            entry.TemplateDevice, oldValue, newValue, entry.Id);
                        break;
                    case ExecutedJobTypes.ExcelExport:
                        job = DataBaseLayer.GetAutomaticJobById<AutomaticExcelExportJob>(entry.Id);
                        eventType = AuditTrailEventType.AutomaticExcelCsvExportHostChanged;
                        eventArgs = string.Format(ResourcesAutomatic.StrAutomaticHostNameChangeAdditionalTemplateAuditTrailText,
                            entry.TemplateDevice, oldValue, newValue, entry.Id);
                        break;
                    case ExecutedJobTypes.WebExport:
                        job = DataBaseLayer.GetAutomaticJobById<AutomaticWebExportJob>(entry.Id);
                        eventType = AuditTrailEventType.AutomaticWebExportHostChanged;
                        eventArgs = string.Format(ResourcesAutomatic.StrAutomaticHostNameChangeAdditionalTemplateAuditTrailText,
                            entry.TemplateDevice, oldValue, newValue, entry.Id);
                        break;
                    case ExecutedJobTypes.CertificationExport:
                    {
                        job = DataBaseLayer.GetAutomaticJobById<AutomaticCertificationExportJob>(entry.Id);
                        eventType = AuditTrailEventType.AutomaticCertificationExportHostChanged;
                        eventArgs = string.Format(ResourcesAutomatic.StrAutomaticHostNameChangeAdditionalDeviceAuditTrailText,
                            entry.TemplateDevice, oldValue, newValue, entry.Id);
                        break;
                    }
                }

                if (job == null)
                {
                    logger.Error(string.Format(
                        "AutomaticOverviewPage update host name error (automaticJob ==null). Id: {0}, Device or template: {1}, Old value: {2}, New value: {3}",
                        entry.Id, entry.TemplateDevice, oldValue, newValue));
                    return false;
                }

                job.Host = newValue;
                DataBaseLayer.InsertOrUpdateAutomaticJob(job);
                // The execution record gets the new host too, because each polling pass copies the
                // record's HostName into the row's ServiceMachine.
                DataBaseLayer.UpdateExecutedJobHostNameById(job.Id, (long)job.JobType, job.Host);
                WizardState.AuditTrailService.CreateAuditTrailEvent(eventType, eventArgs);
                return true;
            }
            catch (Exception e)
            {
                logger.Error(string.Format(
                        "AutomaticOverviewPage update host name exception error. Id: {0}, Device or template: {1}, Old value: {2}, New value: {3}. Exception: {4}",
                        entry.Id, entry.TemplateDevice, oldValue, newValue, e.Message));
            }
            return false;
        }

        /// <summary>
        /// Keeps the first button of type Cancel; the cast expects it to be a DefaultButton.
        /// </summary>
        private void SetCancelButton(IEnumerable<IDefaultButton> defaultButtons)
        {
            foreach (IDefaultButton button in defaultButtons)
            {
                if (button.ButtonType == DefaultButtonType.Cancel)
                {
                    CancelButton = (DefaultButton)button;
                    return;
                }
            }
        }

        /// <summary>
        /// Shows Close while this page is active and Cancel again once it is left. Nothing changes
        /// when no button was captured.
        /// </summary>
        private void ChangeCancelButton(bool toClose)
        {
            if (CancelButton == null)
            {
                return;
            }

            CancelButton.Text = toClose ? Resources.Str_Close : Resources.Str_Cancel;
        }

        /// <summary>
        /// Both permission properties ask the access control service on every read. Only the Activ
        /// column's editability is fixed when the page loads.
        /// </summary>
        private bool IsStartStopAccessAllowed
        {
            get { return WizardState.AccessControlService.IsAllowed(PermissionType.AutomaticStartStopActions); }
        }

        private bool IsModificationAllowed
        {
            get { return WizardState.AccessControlService.IsAllowed(PermissionType.AutomaticModifyActions); }
        }

        /// <summary>
        /// These names are used through ToString as grid column keys, so Activ must match the
        /// designer column key.
        /// </summary>
        private enum ColumnKeys
        {
            Activ = 0,
        }

        #region Implementation of IAutomaticWizardPage

        public AutomaticWizardEngine WizardEngine { get; private set; }

        #endregion

        #region Database properties

        /// <summary>
        /// Both database layers are taken from the wizard state on every access rather than cached.
        /// </summary>
        private IAutomaticDatabaseLayer DataBaseLayer
        {
            get { return WizardState.DatabaseService.AutomaticDatabaseLayer; }
        }

        private IStructuralDatabaseLayer StructuralDatabaseLayer
        {
            get { return WizardState.DatabaseService.StructuralDatabaseLayer; }
        }

        #endregion

        #region events

        /// <summary>
        /// The order matters: InitializeUI installs the BindingList data source that the worker
        /// casts to, so the thread starts only afterwards. Thread.Start throws if called a second
        /// time, so this relies on Load firing once.
        /// </summary>
        private void AutomaticOverviewPage_Load(object sender, EventArgs e)
        {
            InitializeUI();
            updateJobStateListThread.Start();
        }

        /// <summary>
        /// Runs on the UI thread under LockFlag, so the worker cannot rewrite the entry while the
        /// new checkbox value is stored. The handler parses the cell text, clears the reactivation
        /// flag when the box is unticked, updates the job definition and audit trail, and posts the
        /// grid refresh instead of running it inside the event.
        /// </summary>
        private void eventViewGrid_CellChange(object sender, CellEventArgs e)
        {
            lock (LockFlag)
            {
                if (e.Cell.Column.Key == ColumnKeys.Activ.ToString())
                {
                    int idx = e.Cell.Row.Index;
                    AutomaticJobViewEntry entry = e.Cell.Row.ListObject as AutomaticJobViewEntry;
                    if (entry == null)
                    {
                        return;
                    }

                    // bool.Parse accepts the True or False text that a checkbox cell gives.
                    entry.Activ = bool.Parse(e.Cell.Text);

                    UpdateReactivationFlag(entry, entry.Activ);
                    UpdateAutomaticJobState(entry);
                    eventViewGrid.BeginInvoke(new UpdateGridByIdxDelegate(UpdateGridByIdx), entry, idx);
                }
            }
        }

        private void eventViewGrid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            // Toolbar item 1 is enabled only for users allowed to modify jobs and only while a row
            // is selected.
            BeginInvoke(new UpdateToolbarItem(OnUpdateToolbarItem), 1, IsModificationAllowed && eventViewGrid.Selected.Rows.Count > 0);
        }

        private delegate void UpdateToolbarItem(int index, bool enable);

        private void OnUpdateToolbarItem(int index, bool enable)
        {
            WizardEngine.ToolBarItems[index].Enabled = enable;
        }

        /// <summary>
        /// The grid's own delete prompt is turned off because OnDeleteAutomaticJob asks instead.
        /// The deletion is cancelled when the user lacks permission or declines.
        /// </summary>
        private void eventViewGrid_BeforeRowsDeleted(object sender, BeforeRowsDeletedEventArgs e)
        {
            e.DisplayPromptMsg = false;
            
            if (!IsModificationAllowed)
            {
                e.Cancel = true;
                return;
            }

            if (!OnDeleteAutomaticJob())
            {
                e.Cancel = true;
            }
        }

        #endregion

        #region Implementation of IWizardPage

        #region Events

        public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

        #endregion

        public IToolBarItemCollection ToolBarItems
        {
            get 
            {
                return toolbarItems;
            }
        }

        /// <summary>
        /// Leaving the page restores the Cancel caption and disables toolbar item 1.
        /// </summary>
        public virtual void Deactivate()
        {
            ChangeCancelButton(false);
            BeginInvoke(new UpdateToolbarItem(OnUpdateToolbarItem), 1, false);
        }

        public bool IsValid
        {
            get { return true; }
        }

        public UserControl Page
        {
            get { return this; }
        }

        public AutomaticWizardState WizardState { get; private set; }

        private readonly IToolBarItemCollection toolbarItems = new ToolBarItemCollection();

        #region Members

        private void FirePageStateChanged(bool allowNext)
        {
            if (PageStateChanged != null)
            {
                PageStateChanged(this, new PageStateChangedEventArgs(allowNext));
            }
        }

        #endregion

        /// <summary>
        /// Only a forward move captures and renames the Cancel button; going back keeps what was
        /// set before. Either way the page reports that the wizard may move on.
        /// </summary>
        public void Activate(ICollection<IDefaultButton> defaultButtons, bool goForward)
        {
            if (goForward)
            {
                eventViewGrid.CreateControl();

                SetCancelButton(defaultButtons);
                ChangeCancelButton(true);
            }

            FirePageStateChanged(true);
        }

        public string HeaderString
        {
            get
            {
                // Fills StrStepOf with 3, 3 and the page title.
                return String.Format(ResourcesAutomatic.StrStepOf, 3, 3, ResourcesAutomatic.StrAutomaticOverviewPageText);
            }
        }

        #endregion

        #region Implementation of IAutomaticClosePage

        /// <summary>
        /// Only stops the polling loop, whatever isForced says. The thread ends after its current
        /// pass and sleep.
        /// </summary>
        public void Close(bool isForced)
        {
            abortUpdateJobStates = true;
        }

        #endregion

        #region Implementation of IAutomaticDeletePage

        /// <summary>
        /// Asks for confirmation with No as the default. It then collects the selected rows'
        /// entries under LockFlag and posts their removal, which also deletes their job
        /// definitions. Returns true when confirmed, even if nothing is selected, and false when
        /// declined or when showing the dialog fails. Toolbar item 1 is disabled after every
        /// confirmed attempt.
        /// </summary>
        public bool OnDeleteAutomaticJob()
        {
            try
            {
                if (DialogResult.Yes != MessageBox.Show(this, ResourcesAutomatic.StrAutomaticDeleteDialogMessage,
                                                        ResourcesAutomatic.StrAutomaticDeleteDialogTitle,
                                                        MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                                                        MessageBoxDefaultButton.Button2))
                {
                    return false;
                }

                lock (LockFlag)
                {
                    try
                    {
                        eventViewGrid.CreateControl();
                        if (eventViewGrid.Selected.Rows.Count <= 0)
                        {
                            return true;
                        }

                        List<AutomaticJobViewEntry> entriesToDelete = new List<AutomaticJobViewEntry>();
                        foreach (UltraGridRow row in eventViewGrid.Selected.Rows)
                        {
                            AutomaticJobViewEntry jobEntry = row.ListObject as AutomaticJobViewEntry;
                            if (jobEntry != null)
                            {
                                entriesToDelete.Add(jobEntry);
                            }
                        }
                        // Removal runs later on the UI thread, after this lock is released.
                        eventViewGrid.BeginInvoke(new RemoveEntryFromGridDelegate(RemoveEntryFromGrid), entriesToDelete);
                    }
                    catch (Exception) { }
                    finally
                    {

                        try
                        {
                            BeginInvoke(new UpdateToolbarItem(OnUpdateToolbarItem), 1, false);
                        }
                        catch (Exception) { }
                    }
                }

                return true;
            }
            catch (Exception exception)
            {
                logger.Error(exception, "AutomaticOverviewPage.OnDeleteAutomaticJob Error.");
            }

            return false;
        }

        #endregion

        private void eventViewGrid_BeforeExitEditMode(object sender, BeforeExitEditModeEventArgs e)
        {
        }

        private void eventViewGrid_AfterExitEditMode(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Rebuilds the sorted host list and reports whether it differs from the combo's items by
        /// count or by a missing name. Example: records on hosts A and B give three items including
        /// the all entry, and a combo already holding those three texts returns false and is left
        /// alone.
        /// </summary>
        private bool AreNewHostNamesAvailable(List<IAutomaticExecutedJobs> jobs, out List<string> machineNames)
        {
            machineNames = GetServiceHostMachines(jobs);
            if (serverComboBox.Items.Count < 0)
            {
                return true;
            }

            List<string> comboxBoxMachines = new List<string>();
            foreach (ValueListItem listItem in serverComboBox.Items)
            {
                comboxBoxMachines.Add(listItem.ToString());
            }

            if (comboxBoxMachines.Count != machineNames.Count)
            {
                return true;
            }

            foreach (string machineName in machineNames)
            {
                if (!comboxBoxMachines.Exists(m => m.Equals(machineName)))
                {
                    return true;
                }
            }

            return false;
        }

        private void UpdateHostNames(List<IAutomaticExecutedJobs> jobs)
        {
            List<string> machineNames;
            if (AreNewHostNamesAvailable(jobs, out machineNames))
            {
                UpdateHostNamesFromCombobox(machineNames);
            }
        }

        /// <summary>
        /// Called from the worker, so it reposts itself to the UI thread and returns. On the UI
        /// thread it replaces the items and selects this machine's name when present, otherwise
        /// index 0, the all-hosts entry. A rebuild therefore also resets the user's filter choice.
        /// </summary>
        private void UpdateHostNamesFromCombobox(List<string> machineNames)
        {
            if (InvokeRequired)
            {
                MethodInvoker updateHostNames = delegate { UpdateHostNamesFromCombobox(machineNames); };
                BeginInvoke(updateHostNames);
                return;
            }

            int idx = 0;
            serverComboBox.Items.Clear();
            for (int i = 0; i < machineNames.Count; i++)
            {
                serverComboBox.Items.Add(machineNames[i]);
                if (machineNames[i].Equals(Environment.MachineName))
                {
                    idx = i;
                }
            }
            serverComboBox.SelectedIndex = idx;
        }

        /// <summary>
        /// Handles Return and Escape only while a ServiceMachine cell is being edited. Return asks
        /// the user to confirm the new host. On Yes the value goes to the cell and the database,
        /// and a successful save ends editing, commits the row and reapplies the host filter. A
        /// failed save, or a No, restores the old value and cancels the edit. Escape just cancels.
        /// </summary>
        private void eventViewGrid_KeyDown(object sender, KeyEventArgs e)
        {
            UltraGridCell cell = eventViewGrid.ActiveCell;
            if (cell == null || !"ServiceMachine".Equals(cell.Column.Key))
            {
                return;
            }

            if (!cell.IsInEditMode)
            {
                return;
            }

            if (e.KeyCode == Keys.Return)
            {
                AutomaticJobViewEntry entry = (AutomaticJobViewEntry) cell.Row.ListObject;
                string oldValue = (string) ((string) cell.Value).Clone();
                string newValue = (string) cell.EditorResolved.CurrentEditText.Clone();
                if (DialogResult.Yes == MessageBox.Show(this,
                    string.Format(ResourcesAutomatic.StrAutomaticConfirmMachineNameChanging, oldValue, newValue),
                    ResourcesAutomatic.StrAutomaticConfirmHostNameChangeDialogTitle,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2))
                {
                    cell.Value = newValue;
                    if (ExistsJobForHostNameAlready())
                    {
                        MessageBox.Show(this, "Job already exists in the database for the device or template",
                                        ResourcesAutomatic.StrAutomaticConfirmHostNameChangeDialogTitle,
                                        MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                                        MessageBoxDefaultButton.Button2);
                    }
                    if (UpdateMachineNameInDatabase(entry, oldValue, newValue))
                    {
                        eventViewGrid.PerformAction(UltraGridAction.ExitEditMode);  
                        cell.Row.Update();
                        // Called directly to re-filter the grid, so a row moved to another host
                        // disappears while a specific host is selected.
                        ServerComboBoxOnSelectedIndexChanged(null, null);
                    }
                    else
                    {
                        cell.Value = oldValue;
                        cell.CancelUpdate();
                        eventViewGrid.PerformAction(UltraGridAction.ExitEditMode);
                        cell.Row.Update();
                    }
                }
                else
                {
                    cell.Value = oldValue;
                    cell.CancelUpdate();
                    eventViewGrid.PerformAction(UltraGridAction.ExitEditMode);
                    cell.Row.Update();
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                cell.CancelUpdate();
                eventViewGrid.PerformAction(UltraGridAction.ExitEditMode);
                cell.Row.Update();
            }
        }

        private bool ExistsJobForHostNameAlready()
        {
            return false;
        }

        /// <summary>
        /// When the user clicks anywhere other than the ServiceMachine cell being edited, asks
        /// whether to leave edit mode. Yes discards the typed value and ends editing; No returns
        /// without acting.
        /// </summary>
        private void eventViewGrid_MouseDown(object sender, MouseEventArgs e)
        {
            UltraGridCell cell = eventViewGrid.ActiveCell;
            if (cell == null || !"ServiceMachine".Equals(cell.Column.Key))
            {
                return;
            }

            if (!cell.IsInEditMode)
            {
                return;
            }

            // SelectableItem equals the cell when the click lands on the cell being edited, which
            // needs no prompt.
            UIElement element = eventViewGrid.DisplayLayout.UIElement.ElementFromPoint(e.Location);
            if (element == null || element.SelectableItem == cell)
            {
                return;
            }

            if (DialogResult.No == MessageBox.Show(@"Do you really want to leave the edit mode?", @"Caption",
                                                   MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                                                   MessageBoxDefaultButton.Button2))
            {
                return;
            }

            cell.CancelUpdate();
            eventViewGrid.PerformAction(UltraGridAction.ExitEditMode);
            cell.Row.Update();
        }

        private void ServerComboBoxOnSelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshServiceMachineFilter();
        }

        /// <summary>
        /// Index 0 is the all-hosts entry and clears the ServiceMachine column filter. Any other
        /// index filters on equality with the selected item, applied to all rows in the band.
        /// Nothing happens while the combo is empty.
        /// </summary>
        private void RefreshServiceMachineFilter()
        {
            if (serverComboBox.Items.Count <= 0)
            {
                return;
            }

            ValueListItem selectedItem = serverComboBox.Items[serverComboBox.SelectedIndex];
            if (serverComboBox.SelectedIndex == 0)
            {
                eventViewGrid.DisplayLayout.Bands[0].Override.RowFilterMode = RowFilterMode.AllRowsInBand;
                eventViewGrid.DisplayLayout.Bands[0].ColumnFilters["ServiceMachine"].FilterConditions.Clear();
            }
            else
            {
                eventViewGrid.DisplayLayout.Bands[0].Override.RowFilterMode = RowFilterMode.AllRowsInBand;
                eventViewGrid.DisplayLayout.Bands[0].ColumnFilters["ServiceMachine"].FilterConditions.Clear();
                eventViewGrid.DisplayLayout.Bands[0].ColumnFilters["ServiceMachine"].FilterConditions.Add(
                    FilterComparisionOperator.Equals, selectedItem);
            }
        }

        /// <summary>
        /// Disposes the component container together with the control. The worker is stopped
        /// through Close, not here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Builds the layout. It declares the grid's 18 columns and hides the bookkeeping ones such
        /// as Id, TypeKey and DeviceType. Activ becomes a checkbox, and Activ and ServiceMachine
        /// are the only visible columns not set to Disabled, with ServiceMachine sorted ascending.
        /// The grid, combo and Load events are wired to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Layout.GridBagConstraint gridBagConstraint1 = new Infragistics.Win.Layout.GridBagConstraint();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Activ", 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Id", 1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TemplateDevice", 2);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Name", 3);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("FireTime", 4);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PreviousFireTime", 5);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("NextFireTime", 6);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("IsRunning", 7);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn9 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TypeKey", 8);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn10 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("StartTime", 9);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn11 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("IsAllowed", 10);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn12 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("DeviceId", 11);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn13 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("DeviceOrTemplateId", 12);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn14 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("InfoKey", 13);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn15 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("HasSucceeded", 14);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn16 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ServiceMachineName", 15);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn17 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("DeviceType", 16);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn18 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ServiceMachine", 17, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Layout.GridBagConstraint gridBagConstraint2 = new Infragistics.Win.Layout.GridBagConstraint();
            this.ultraGridBagLayoutPanel1 = new Infragistics.Win.Misc.UltraGridBagLayoutPanel();
            this.overviewGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.serverComboBox = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.ultraGridBagLayoutPanel2 = new Infragistics.Win.Misc.UltraGridBagLayoutPanel();
            this.eventViewGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).BeginInit();
            this.ultraGridBagLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.overviewGroupBox)).BeginInit();
            this.overviewGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel2)).BeginInit();
            this.ultraGridBagLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.eventViewGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraGridBagLayoutPanel1
            // 
            this.ultraGridBagLayoutPanel1.Controls.Add(this.overviewGroupBox);
            this.ultraGridBagLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGridBagLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.ultraGridBagLayoutPanel1.Name = "ultraGridBagLayoutPanel1";
            this.ultraGridBagLayoutPanel1.Size = new System.Drawing.Size(841, 654);
            this.ultraGridBagLayoutPanel1.TabIndex = 0;
            // 
            // overviewGroupBox
            // 
            this.overviewGroupBox.ContentPadding.Bottom = 35;
            this.overviewGroupBox.ContentPadding.Left = 5;
            this.overviewGroupBox.ContentPadding.Right = 5;
            this.overviewGroupBox.ContentPadding.Top = 15;
            this.overviewGroupBox.Controls.Add(this.label1);
            this.overviewGroupBox.Controls.Add(this.serverComboBox);
            this.overviewGroupBox.Controls.Add(this.ultraGridBagLayoutPanel2);
            this.overviewGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            gridBagConstraint1.Anchor = Infragistics.Win.Layout.AnchorType.TopLeft;
            gridBagConstraint1.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint1.OriginX = 0;
            gridBagConstraint1.OriginY = 0;
            gridBagConstraint1.WeightX = 100F;
            gridBagConstraint1.WeightY = 100F;
            this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.overviewGroupBox, gridBagConstraint1);
            this.overviewGroupBox.Location = new System.Drawing.Point(0, 0);
            this.overviewGroupBox.Name = "overviewGroupBox";
            this.ultraGridBagLayoutPanel1.SetPreferredSize(this.overviewGroupBox, new System.Drawing.Size(200, 510));
            this.overviewGroupBox.Size = new System.Drawing.Size(841, 654);
            this.overviewGroupBox.TabIndex = 0;
            this.overviewGroupBox.Text = "ultraGroupBox1";
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 627);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(32, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Filter:";
            // 
            // serverComboBox
            // 
            this.serverComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.serverComboBox.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            this.serverComboBox.Location = new System.Drawing.Point(49, 624);
            this.serverComboBox.Name = "serverComboBox";
            this.serverComboBox.Size = new System.Drawing.Size(179, 21);
            this.serverComboBox.TabIndex = 1;
            this.serverComboBox.SelectionChanged += new System.EventHandler(this.ServerComboBoxOnSelectedIndexChanged);
            // 
            // ultraGridBagLayoutPanel2
            // 
            this.ultraGridBagLayoutPanel2.Controls.Add(this.eventViewGrid);
            this.ultraGridBagLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGridBagLayoutPanel2.Location = new System.Drawing.Point(8, 31);
            this.ultraGridBagLayoutPanel2.Name = "ultraGridBagLayoutPanel2";
            this.ultraGridBagLayoutPanel2.Size = new System.Drawing.Size(825, 585);
            this.ultraGridBagLayoutPanel2.TabIndex = 0;
            // 
            // eventViewGrid
            // 
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.eventViewGrid.DisplayLayout.Appearance = appearance1;
            this.eventViewGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            ultraGridColumn1.DataType = typeof(bool);
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn1.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.CheckBox;
            ultraGridColumn1.Width = 40;
            ultraGridColumn2.DataType = typeof(long);
            ultraGridColumn2.Header.VisiblePosition = 1;
            ultraGridColumn2.Hidden = true;
            ultraGridColumn3.CellActivation = Infragistics.Win.UltraWinGrid.Activation.Disabled;
            ultraGridColumn3.Header.VisiblePosition = 2;
            ultraGridColumn3.Width = 210;
            ultraGridColumn4.CellActivation = Infragistics.Win.UltraWinGrid.Activation.Disabled;
            ultraGridColumn4.Header.VisiblePosition = 4;
            ultraGridColumn4.Width = 130;
            ultraGridColumn5.CellActivation = Infragistics.Win.UltraWinGrid.Activation.Disabled;
            ultraGridColumn5.Format = "yyyy-MM-dd HH:mm:ss";
            ultraGridColumn5.Header.VisiblePosition = 7;
            ultraGridColumn5.Hidden = true;
            ultraGridColumn5.Width = 115;
            ultraGridColumn6.CellActivation = Infragistics.Win.UltraWinGrid.Activation.Disabled;
            ultraGridColumn6.Format = "yyyy-MM-dd HH:mm:ss";
            ultraGridColumn6.Header.VisiblePosition = 6;
            ultraGridColumn6.Width = 106;
            ultraGridColumn7.CellActivation = Infragistics.Win.UltraWinGrid.Activation.Disabled;
            ultraGridColumn7.Format = "yyyy-MM-dd HH:mm:ss";
            ultraGridColumn7.Header.VisiblePosition = 8;
            ultraGridColumn7.Width = 111;
            ultraGridColumn8.DataType = typeof(bool);
            ultraGridColumn8.Header.VisiblePosition = 9;
            ultraGridColumn8.Hidden = true;
            ultraGridColumn9.DataType = typeof(int);
            ultraGridColumn9.Header.VisiblePosition = 10;
            ultraGridColumn9.Hidden = true;
            ultraGridColumn9.Width = 101;
            ultraGridColumn10.CellActivation = Infragistics.Win.UltraWinGrid.Activation.Disabled;
            ultraGridColumn10.Format = "yyyy-MM-dd HH:mm:ss";
            ultraGridColumn10.Header.VisiblePosition = 5;
            ultraGridColumn10.Width = 107;
            ultraGridColumn11.DataType = typeof(bool);
            ultraGridColumn11.Header.VisiblePosition = 11;
            ultraGridColumn11.Hidden = true;
            ultraGridColumn11.Width = 90;
            ultraGridColumn12.DataType = typeof(int);
            ultraGridColumn12.Header.VisiblePosition = 12;
            ultraGridColumn12.Hidden = true;
            ultraGridColumn12.Width = 101;
            ultraGridColumn13.DataType = typeof(long);
            ultraGridColumn13.Header.VisiblePosition = 13;
            ultraGridColumn13.Hidden = true;
            ultraGridColumn13.Width = 101;
            ultraGridColumn14.DataType = typeof(int);
            ultraGridColumn14.Header.VisiblePosition = 14;
            ultraGridColumn14.Hidden = true;
            ultraGridColumn14.Width = 101;
            ultraGridColumn15.DataType = typeof(bool);
            ultraGridColumn15.Header.VisiblePosition = 15;
            ultraGridColumn15.Hidden = true;
            ultraGridColumn15.Width = 101;
            ultraGridColumn16.Header.VisiblePosition = 16;
            ultraGridColumn16.Hidden = true;
            ultraGridColumn16.Width = 101;
            ultraGridColumn17.DataType = typeof(int);
            ultraGridColumn17.Header.VisiblePosition = 17;
            ultraGridColumn17.Hidden = true;
            ultraGridColumn17.Width = 101;
            ultraGridColumn18.ButtonDisplayStyle = Infragistics.Win.UltraWinGrid.ButtonDisplayStyle.OnCellActivate;
            ultraGridColumn18.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            ultraGridColumn18.CellDisplayStyle = Infragistics.Win.UltraWinGrid.CellDisplayStyle.PlainText;
            ultraGridColumn18.Header.VisiblePosition = 3;
            ultraGridColumn18.Width = 100;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3,
            ultraGridColumn4,
            ultraGridColumn5,
            ultraGridColumn6,
            ultraGridColumn7,
            ultraGridColumn8,
            ultraGridColumn9,
            ultraGridColumn10,
            ultraGridColumn11,
            ultraGridColumn12,
            ultraGridColumn13,
            ultraGridColumn14,
            ultraGridColumn15,
            ultraGridColumn16,
            ultraGridColumn17,
            ultraGridColumn18});
            this.eventViewGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.eventViewGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.eventViewGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.eventViewGrid.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.eventViewGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.eventViewGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.eventViewGrid.DisplayLayout.GroupByBox.Hidden = true;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.eventViewGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.eventViewGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.eventViewGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this.eventViewGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.eventViewGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            this.eventViewGrid.DisplayLayout.Override.CardAreaAppearance = appearance5;
            appearance6.BorderColor = System.Drawing.Color.Silver;
            this.eventViewGrid.DisplayLayout.Override.CellAppearance = appearance6;
            this.eventViewGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.eventViewGrid.DisplayLayout.Override.CellPadding = 0;
            appearance7.BackColor = System.Drawing.SystemColors.Control;
            appearance7.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance7.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance7.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance7.BorderColor = System.Drawing.SystemColors.Window;
            this.eventViewGrid.DisplayLayout.Override.GroupByRowAppearance = appearance7;
            appearance8.TextHAlignAsString = "Left";
            this.eventViewGrid.DisplayLayout.Override.HeaderAppearance = appearance8;
            this.eventViewGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.eventViewGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance9.BackColor = System.Drawing.SystemColors.Window;
            appearance9.BorderColor = System.Drawing.Color.Silver;
            this.eventViewGrid.DisplayLayout.Override.RowAppearance = appearance9;
            this.eventViewGrid.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.SeparateElement;
            this.eventViewGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this.eventViewGrid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.AutoFree;
            this.eventViewGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.eventViewGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.eventViewGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            appearance10.BackColor = System.Drawing.SystemColors.ControlLight;
            this.eventViewGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance10;
            this.eventViewGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.eventViewGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.eventViewGrid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.eventViewGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.eventViewGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            gridBagConstraint2.Anchor = Infragistics.Win.Layout.AnchorType.TopLeft;
            gridBagConstraint2.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint2.Insets.Bottom = 10;
            gridBagConstraint2.Insets.Left = 10;
            gridBagConstraint2.Insets.Right = 10;
            gridBagConstraint2.Insets.Top = 15;
            gridBagConstraint2.OriginX = 0;
            gridBagConstraint2.OriginY = 0;
            gridBagConstraint2.WeightX = 100F;
            gridBagConstraint2.WeightY = 100F;
            this.ultraGridBagLayoutPanel2.SetGridBagConstraint(this.eventViewGrid, gridBagConstraint2);
            this.eventViewGrid.Location = new System.Drawing.Point(0, 0);
            this.eventViewGrid.Name = "eventViewGrid";
            this.ultraGridBagLayoutPanel2.SetPreferredSize(this.eventViewGrid, new System.Drawing.Size(550, 80));
            this.eventViewGrid.Size = new System.Drawing.Size(825, 585);
            this.eventViewGrid.TabIndex = 0;
            this.eventViewGrid.Text = "ultraGrid1";
            this.eventViewGrid.UpdateMode = Infragistics.Win.UltraWinGrid.UpdateMode.OnCellChangeOrLostFocus;
            this.eventViewGrid.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.eventViewGrid_CellChange);
            this.eventViewGrid.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.eventViewGrid_AfterSelectChange);
            this.eventViewGrid.BeforeRowsDeleted += new Infragistics.Win.UltraWinGrid.BeforeRowsDeletedEventHandler(this.eventViewGrid_BeforeRowsDeleted);
            this.eventViewGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.eventViewGrid_KeyDown);
            this.eventViewGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.eventViewGrid_MouseDown);
            // 
            // AutomaticOverviewPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(500, 250);
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.ultraGridBagLayoutPanel1);
            this.Name = "AutomaticOverviewPage";
            this.Size = new System.Drawing.Size(841, 654);
            this.Load += new System.EventHandler(this.AutomaticOverviewPage_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).EndInit();
            this.ultraGridBagLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.overviewGroupBox)).EndInit();
            this.overviewGroupBox.ResumeLayout(false);
            this.overviewGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel2)).EndInit();
            this.ultraGridBagLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.eventViewGrid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private Infragistics.Win.Misc.UltraGridBagLayoutPanel ultraGridBagLayoutPanel1;
        private Infragistics.Win.Misc.UltraGroupBox overviewGroupBox;
        private Infragistics.Win.Misc.UltraGridBagLayoutPanel ultraGridBagLayoutPanel2;
        /// <summary>
        /// The job grid. Its DataSource is the BindingList installed by InitializeUI.
        /// </summary>
        private Infragistics.Win.UltraWinGrid.UltraGrid eventViewGrid;
        /// <summary>
        /// The host filter. Item 0 is always the all-hosts text, as built by
        /// GetServiceHostMachines.
        /// </summary>
        private Infragistics.Win.UltraWinEditors.UltraComboEditor serverComboBox;
        private System.Windows.Forms.Label label1;
    }
}
