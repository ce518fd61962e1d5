/*
 * Abstract base for the automatic-job data layer. It leaves every IAutomaticDatabaseLayer storage
 * operation to derived classes: jobs, executed jobs, batch jobs, host states, data server
 * settings, device data history, templates and calibration export history. The base supplies only
 * the two change events and protected helpers that raise them. The single-job helper wraps its job
 * in a new list and forwards to the list helper. The list helper drops null or empty input before
 * raising. The two EventArgs classes that follow carry the event payloads to subscribers.
 */
using System.Collections.Generic;
using System.Linq;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.PrintService;

namespace Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic
{
    public abstract class AutomaticDatabaseLayerBase : IAutomaticDatabaseLayer
    {
        #region Konstanten

        /// <summary>
        /// A public const is compiled into every assembly that references it, so changing this text
        /// requires rebuilding those assemblies.
        /// </summary>
        public const string DefaultNotConfiguredHostName = "NOT_CONFIGURED"; 

        #endregion //Konstanten

        #region IAutomaticDatabaseLayer Members

        /// <summary>
        /// C# lets only the declaring class invoke a field-like event, so derived classes must
        /// raise this one through FireAutomaticJobSettingsChanged.
        /// </summary>
        public event OnAutomaticJobSettingsChangedDelegate OnAutomaticJobSettingsChanged;
        /// <summary>
        /// Derived classes can raise this event only through FireAutomaticTemplateIdsChanged, for
        /// the same reason as the job-settings event.
        /// </summary>
        public event OnAutomaticReplaceTemplateIdsDelegate OnAutomaticTemplateIdsChanged;

        /// <summary>
        /// Passes the three values unchanged into AutomaticReplaceTemplateIdsEventArgs, with this
        /// instance as sender. Without subscribers nothing happens, and jobType is not checked for
        /// null.
        /// </summary>
        protected void FireAutomaticTemplateIdsChanged(long oldTemplate, long newTemplate, System.Type jobType)
        {
            if (OnAutomaticTemplateIdsChanged != null)
            {
                OnAutomaticTemplateIdsChanged(this, new AutomaticReplaceTemplateIdsEventArgs(oldTemplate, newTemplate, jobType));
            }
        }

        /// <summary>
        /// Overload for one job: a null job is ignored, and any other job is wrapped in a new
        /// one-element list, so handlers always receive a list.
        /// </summary>
        protected void FireAutomaticJobSettingsChanged(AutomaticChangeEvents evt, IAutomaticJob job) 
        {
            if (job == null) return;
            FireAutomaticJobSettingsChanged(evt, new List<IAutomaticJob>() { job });
        }

        /// <summary>
        /// Returns without raising for a null or empty list, so subscribers never see an empty
        /// Jobs. The caller's list object itself becomes Jobs, so the caller and every handler
        /// share the same list.
        /// </summary>
        protected void FireAutomaticJobSettingsChanged(AutomaticChangeEvents evt, List<IAutomaticJob> jobs)
        {
            if (jobs == null || jobs.Count <= 0) return;
            if (OnAutomaticJobSettingsChanged != null)
            {
                OnAutomaticJobSettingsChanged(this, new AutomaticChangeEventArgs(evt, jobs));
            }
        }

        /// <summary>
        /// Every remaining member of this class is abstract with no default body, so each concrete
        /// data layer must implement all of them.
        /// </summary>
        public abstract void UpdateNotConfiguredHostNameJobs(string newHostName);
        /// <summary>
        /// The job type here is a plain long, whereas GetExecutedJobById and DeleteExecutedJobById
        /// take an ExecutedJobTypes value.
        /// </summary>
        public abstract void UpdateExecutedJobHostNameById(long jobId, long jobType, string newHost);

        public abstract IAutomaticCertificationExportHistory GetCalibrationExportHistoryByDevice(long deviceId);
        public abstract IAutomaticCertificationExportHistory UpdateCalibrationExportHistory(IAutomaticCertificationExportHistory history);
        public abstract IEnumerable<SelfCalibrationEvent> GetAllNewCalibrationInfosByDevice(long deviceId, long lastCalibrationId);

        public abstract void ClearPoolConnections();

        public abstract List<IAutomaticDataServerSettings> GetDataServerSettings();
        public abstract IAutomaticDataServerSettings InsertOrUpdateDataServerSettings(IAutomaticDataServerSettings settings);
        public abstract void DeleteDataServerSettings(IAutomaticDataServerSettings settings);

        public abstract List<IAutomaticDeviceDataHistory> GetDeviceDataHistory(List<long> dataHistoryIds);
        
        public abstract void UpdateCurrentDeviceDataStateHistory(long deviceId, bool state);

        /// <summary>
        /// Unlike the IAutomaticJob-constrained generic lookups below, T has no constraint here, so
        /// any type argument compiles.
        /// </summary>
        public abstract List<T> GetAutomaticJobsWhereLayoutIsInvalid<T>();

        public abstract List<IAutomaticDeviceDataHistory> GetCurrentDeviceDataHistory(long deviceId);
        public abstract List<IAutomaticDeviceDataHistory> GetDeviceDataHistory();
        public abstract void DeleteDeviceDataHistory(List<IAutomaticDeviceDataHistory> unUsedDataHistory);
        public abstract IAutomaticDeviceDataHistory InsertOrUpdateDeviceDataHistory(IAutomaticDeviceDataHistory dataHistory);

        public abstract List<string> GetAutomaticHostNames();

        public abstract IAutomaticExecutedJobs GetExecutedJobById(long jobId, ExecutedJobTypes type);
        public abstract List<IAutomaticExecutedJobs> GetAllExecutedJobs();

        /// <summary>
        /// Es werden alle Auftraege von einem Host auf Dirty gesetzt.
        /// </summary>
        /// <param name="hostname">Name des Hosts</param>
        public abstract void ResetRunningStateOnExecutedJobs(string hostname);

        /// <summary>
        /// Alle in der Datenbank abgelegten Automatischen exportierten Dateien fuer den Host abrufen
        /// </summary>
        /// <param name="hostName">Der Hostname von dem die ausgefuehrten Auftraege abgerufen werden sollen</param>
        /// <returns>Liste der gefundenen Ergebnisse</returns>
        public abstract List<IAutomaticExecutedJobs> GetAllExecutedJobsFromHost(string hostName);


        /// <summary>
        /// Es werden alle ausgeführten Auftraege aus der Datenbank auf Dirty gesetzt.
        /// </summary>
        /// <param name="executedJobs">Zu aktualisierende ausgeführte Aufträge</param>
        public abstract void ResetDirtyFlagsForAllExecutedJobs(List<IAutomaticExecutedJobs> executedJobs);


        /// <summary>
        /// Deleting an executed job needs a host name as well as the id and type that identify it
        /// in GetExecutedJobById.
        /// </summary>
        public abstract void DeleteExecutedJobById(long jobId, ExecutedJobTypes type, string hostName);

        public abstract IAutomaticExecutedJobs InsertOrUpdateExecutedJob(IAutomaticExecutedJobs job);

        public abstract void UpdateUNCPathWithLocalPathSettings();

        public abstract IAutomaticServiceSettings UpdateAutomaticSettings(IAutomaticServiceSettings settings);
        public abstract IAutomaticServiceSettings GetAutomaticSettings();

        public abstract List<long> GetAutomaticVisualizationTemplates();
        /// <summary>
        /// Takes the same old/new id pair that FireAutomaticTemplateIdsChanged forwards, but no job
        /// type; each implementation decides whether to raise that event.
        /// </summary>
        public abstract void ReplaceAutomaticTemplateIds(long oldTemplateId, long newTemplateId);

        public abstract List<IAutomaticExecutedBatchJob> GetAutomaticExecutedBatchJobsById(long jobId);

        public abstract void DeleteAutomaticExecutedBatchJobsById(long jobId);

        public abstract IAutomaticExecutedBatchJob InsertAutomaticExecutedBatchJob(IAutomaticExecutedBatchJob job);

        public abstract string GetDeviceTagById(long deviceId);

        /// <summary>
        /// T must implement IAutomaticJob, so callers get the job back already typed as the
        /// interface they asked for.
        /// </summary>
        public abstract T GetAutomaticJobById<T>(long id) where T : IAutomaticJob;

        /// <summary>
        /// Unlike GetAutomaticJobById, T here has no IAutomaticJob constraint.
        /// </summary>
        public abstract bool ExistsAutomaticJob<T>(long id);

        public abstract List<T> GetAutomaticJobs<T>() where T : IAutomaticJob;

        public abstract List<T> GetAutomaticJobsByHost<T>(string host) where T : IAutomaticJob;
        
        public abstract List<T> GetAutomaticJobsByHostAndDevice<T>(string host, IDevice device) where T : IAutomaticJob;

        public abstract List<T> GetAutomaticJobsByHostAndTemplate<T>(string host, long templateId) where T : IAutomaticJob;

        public abstract IAutomaticJob InsertOrUpdateAutomaticJob(IAutomaticJob job);
        public abstract List<IAutomaticJob> InsertOrUpdateAutomaticJobs(List<IAutomaticJob> jobs);
        public abstract IAutomaticHostState InsertOrUpdateAutomaticHostState(IAutomaticHostState state);
        public abstract IAutomaticHostState GetAutomaticHostState(string host);

        public abstract void DeleteAutomaticJob(IAutomaticJob job);
        public abstract void DeleteAutomaticJobs(List<IAutomaticJob> jobs);
        public abstract void DeleteAutomaticJobsByDevice(long deviceId);
        public abstract void DeleteAutomaticJobTrigger(IAutomaticJobTrigger trigger);
        public abstract void DeleteAutomaticHostState(IAutomaticHostState hostState);
        public abstract void DeleteAutomaticJobByTemplate(long templateId);

        public abstract List<IAutomaticJob> GetAllExternTriggeredAutomaticJobs();

        public abstract IList<IAutomaticMultiTemplate> GetMultiTemplates(long jobId);
        public abstract void DeleteMultiTemplates(IList<IAutomaticMultiTemplate> multiTemplates);
        public abstract IAutomaticMultiTemplate InsertOrUpdateMultiTemplate(IAutomaticMultiTemplate multiTemplate);

        #endregion
    }

    /// <summary>
    /// Payload of OnAutomaticJobSettingsChanged: the change kind and the affected jobs, both fixed
    /// by the constructor.
    /// </summary>
    public class AutomaticChangeEventArgs : System.EventArgs
    {
        public AutomaticChangeEventArgs(AutomaticChangeEvents evt, List<IAutomaticJob> jobs)
        {
            Event = evt;
            Jobs = jobs;
        }

        public AutomaticChangeEvents Event { get; private set; }

        public List<IAutomaticJob> Jobs { get; private set; }

    }

    /// <summary>
    /// Payload of OnAutomaticTemplateIdsChanged: the replaced and replacing template ids plus a job
    /// type, all fixed by the constructor.
    /// </summary>
    public class AutomaticReplaceTemplateIdsEventArgs : System.EventArgs
    {
        public AutomaticReplaceTemplateIdsEventArgs(long oldTemplate, long newTemplate, System.Type jobType)
        {
            OldTemplate = oldTemplate;
            NewTemplate = newTemplate;
            JobType = jobType;
        }

        public System.Type JobType { get; private set; }

        public long OldTemplate { get; private set; }
        public long NewTemplate { get; private set; }
        
    }
}
