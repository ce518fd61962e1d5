/*
 * Declares the storage contract for automatic jobs and the data around them: job definitions,
 * per-host state, executed-job records, batch runs, multi-templates, device data history, data
 * server settings and calibration export history. Two events let listeners hear of job setting
 * changes and template id changes, each through its own delegate type. The interface holds no
 * state and sets no call order of its own. Many lookups are keyed by host name or device id, and
 * several take a generic job type T.
 */
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.PrintService;

namespace Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic
{
    /// <summary>
    /// Event signature for OnAutomaticJobSettingsChanged; the change details travel in
    /// AutomaticChangeEventArgs.
    /// </summary>
    public delegate void OnAutomaticJobSettingsChangedDelegate(object sender, AutomaticChangeEventArgs evtArgs);
    public delegate void OnAutomaticReplaceTemplateIdsDelegate(object sender, AutomaticReplaceTemplateIdsEventArgs evtArgs);
    /// <summary>
    /// Members carry no explicit values, so the 23 names number 0 to 22 in declaration order, and
    /// None is 14, not 0. default(AutomaticChangeEvents) is therefore Insert. Adding a member
    /// anywhere but the end shifts every later value.
    /// </summary>
    public enum AutomaticChangeEvents
    {
        Insert,
        Delete,
        Update,
        InsertOrUpdate,
        Activated,
        Added,
        AutomaticJobChanged,
        AutomaticJobDeleted,
        AutomaticJobStateChanged,
        Changed,
        Created,
        Inactivated,
        Modified,
        Moved,
        None,
        ROW_DELETED,
        Remove,
        ServiceSettingsChanged,
        Started,
        StateChanged,
        Stopped,
        System,
        Triggered
    }
    public interface IAutomaticDatabaseLayer
    {
        event OnAutomaticJobSettingsChangedDelegate OnAutomaticJobSettingsChanged;
        event OnAutomaticReplaceTemplateIdsDelegate OnAutomaticTemplateIdsChanged;

        void UpdateNotConfiguredHostNameJobs(string newHostName);
        void UpdateExecutedJobHostNameById(long jobId, long jobType, string newHost);
        IAutomaticCertificationExportHistory GetCalibrationExportHistoryByDevice(long deviceId);
        IAutomaticCertificationExportHistory UpdateCalibrationExportHistory(IAutomaticCertificationExportHistory history);
        /// <summary>
        /// Returns an IEnumerable rather than a List, so callers should not assume the sequence is
        /// already materialized or cheap to enumerate twice.
        /// </summary>
        IEnumerable<SelfCalibrationEvent> GetAllNewCalibrationInfosByDevice(long deviceId, long lastCalibrationId);

        List<IAutomaticDataServerSettings> GetDataServerSettings();
        IAutomaticDataServerSettings InsertOrUpdateDataServerSettings(IAutomaticDataServerSettings settings);
        void ClearPoolConnections();
        void DeleteDataServerSettings(IAutomaticDataServerSettings settings);
        /// <summary>
        /// Unlike GetAutomaticJobById and the other job getters, T here has no IAutomaticJob
        /// constraint, so any type argument is accepted; the same holds for ExistsAutomaticJob.
        /// </summary>
        List<T> GetAutomaticJobsWhereLayoutIsInvalid<T>();
        List<IAutomaticDeviceDataHistory> GetCurrentDeviceDataHistory(long deviceId);
        List<IAutomaticDeviceDataHistory> GetDeviceDataHistory(List<long> dataHistoryIds);
        void UpdateCurrentDeviceDataStateHistory(long deviceId, bool state);
        /// <summary>
        /// This overload takes no id filter, unlike the one above, which takes a list of data
        /// history ids.
        /// </summary>
        List<IAutomaticDeviceDataHistory> GetDeviceDataHistory();
        void DeleteDeviceDataHistory(List<IAutomaticDeviceDataHistory> unUsedDataHistory);
        IAutomaticDeviceDataHistory InsertOrUpdateDeviceDataHistory(IAutomaticDeviceDataHistory dataHistory);
        List<string> GetAutomaticHostNames();
        IAutomaticServiceSettings GetAutomaticSettings();
        void UpdateUNCPathWithLocalPathSettings();
        IAutomaticServiceSettings UpdateAutomaticSettings(IAutomaticServiceSettings settings);

        List<long> GetAutomaticVisualizationTemplates();
        void ReplaceAutomaticTemplateIds(long oldTemplateId, long newTemplateId);

        List<IAutomaticExecutedBatchJob> GetAutomaticExecutedBatchJobsById(long jobId);
        void DeleteAutomaticExecutedBatchJobsById(long jobId);
        IAutomaticExecutedBatchJob InsertAutomaticExecutedBatchJob(IAutomaticExecutedBatchJob job);
        IAutomaticExecutedJobs GetExecutedJobById(long jobId, ExecutedJobTypes type);
        List<IAutomaticExecutedJobs> GetAllExecutedJobs();
        void ResetRunningStateOnExecutedJobs(string hostname);
        List<IAutomaticExecutedJobs> GetAllExecutedJobsFromHost(string hostName);
        void ResetDirtyFlagsForAllExecutedJobs(List<IAutomaticExecutedJobs> executedJobs);
        /// <summary>
        /// Deletion is keyed by job id, type and host name together, whereas GetExecutedJobById
        /// takes only id and type.
        /// </summary>
        void DeleteExecutedJobById(long jobId, ExecutedJobTypes type, string hostName);
        IAutomaticExecutedJobs InsertOrUpdateExecutedJob(IAutomaticExecutedJobs job);
        string GetDeviceTagById(long deviceId);

        /// <summary>
        /// T is constrained to IAutomaticJob, so callers name the concrete job interface and
        /// receive it typed, without a cast.
        /// </summary>
        T GetAutomaticJobById<T>(long id)
            where T : IAutomaticJob;

        bool ExistsAutomaticJob<T>(long id);

        List<T> GetAutomaticJobs<T>()
            where T : IAutomaticJob;

        List<T> GetAutomaticJobsByHost<T>(string host)
            where T : IAutomaticJob;

        List<T> GetAutomaticJobsByHostAndDevice<T>(string host, IDevice device)
            where T : IAutomaticJob;

        List<T> GetAutomaticJobsByHostAndTemplate<T>(string host, long templateId)
            where T : IAutomaticJob;

        /// <summary>
        /// Returns IAutomaticJob rather than void, so an implementation can hand back the stored
        /// job; the list overload below returns a list for many jobs at once.
        /// </summary>
        IAutomaticJob InsertOrUpdateAutomaticJob(IAutomaticJob job);
        List<IAutomaticJob> InsertOrUpdateAutomaticJobs(List<IAutomaticJob> jobs);
        IAutomaticHostState InsertOrUpdateAutomaticHostState(IAutomaticHostState state);
        IAutomaticHostState GetAutomaticHostState(string host);
        void DeleteAutomaticJob(IAutomaticJob job);
        void DeleteAutomaticJobs(List<IAutomaticJob> jobs);
        void DeleteAutomaticJobsByDevice(long deviceId);

        void DeleteAutomaticJobTrigger(IAutomaticJobTrigger trigger);
        void DeleteAutomaticHostState(IAutomaticHostState hostState);
        void DeleteAutomaticJobByTemplate(long templateId);
        List<IAutomaticJob> GetAllExternTriggeredAutomaticJobs();
        IList<IAutomaticMultiTemplate> GetMultiTemplates(long jobId);
        void DeleteMultiTemplates(IList<IAutomaticMultiTemplate> multiTemplates);
        IAutomaticMultiTemplate InsertOrUpdateMultiTemplate(IAutomaticMultiTemplate multiTemplate);
    }
}
