/*
 * Runs one scheduled export of a device's stored values into a binary file through ArchivService.
 * The constructor validates the settings and wires the archive service's events to handlers on
 * this job. Execute checks that the job is active and the target folder exists, starts the export
 * asynchronously, and then blocks in WaitForEvent until ActionComplete or ActionFailed sets
 * AbortWaiting, while each ProgressInfo event calls ResetWaitTime. Release cancels a running
 * export before handing over to the base class, and every Execute path records its outcome with
 * UpdateExecutedJobHistory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using Jalvirio.Fdm.Automatic.InterProcessCommunication;
using Jalvirio.Fdm.Automatic.WindowsService.Database;
using Jalvirio.Fdm.Automatic.WindowsService.Shared;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.ArchivService;
using Jalvirio.Fdm.Common.AuditTrailService;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.OptionService;
using Jalvirio.Fdm.Common.TopologyService;
using LogEntryResources = Jalvirio.Fdm.Automatic.Resources.LogEntries;

namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule.Jobs
{
    /// <summary>
    /// The automatic binary (*.fdm) export job: exports the values of the job's device for the job's time span.
    /// </summary>
    public sealed class FdmAutomaticBinaryExportJob : FdmAutomaticExportJobBase
    {
        #region fields

        private readonly FdmDbAutomaticBinaryExportJob exportSettings;
        private readonly OnlineCommunicationSetting commSettings;
        private readonly IAccessControlService accessControlService;
        private readonly ITopologyService topologyService;
        private readonly ArchivService archivAccess;

        #endregion

        #region ctor

        public FdmAutomaticBinaryExportJob(FdmDbAutomaticJobBase settings, FdmDatabaseAdapter dbAdapter, DateTime startTime, DateTime fireTime, DateTime nextFireTime, DateTime? previousFireTime)
            : base(settings, dbAdapter, startTime, fireTime, nextFireTime, previousFireTime)
        {
            // The settings arrive as the base type. Anything other than a binary export job with a
            // device and that device's communication settings is logged as fatal and thrown, so
            // the rest of the class can rely on all three being present.
            exportSettings = settings as FdmDbAutomaticBinaryExportJob;
            if (exportSettings == null || exportSettings.Device == null || exportSettings.Device.CommSettings == null)
            {
                throw Logger.Fatal(new Exception("FdmAutomaticBinaryExportJob Invalid Arguments."));
            }

            commSettings = new OnlineCommunicationSetting(exportSettings.Device.CommSettings);
            // The access control, audit trail and topology services are built to feed the archive
            // service. The topology service is kept in a field because Execute disposes it when a
            // run ends.
            accessControlService = new AutomaticAccessControlService(dbAdapter.Service, false);
            var auditTrailService = new AuditTrailService(dbAdapter.Service, accessControlService);
            topologyService = new TopologyService(dbAdapter.Service, auditTrailService, accessControlService);
            archivAccess = new ArchivService(new OptionService(), dbAdapter.Service, topologyService, auditTrailService, accessControlService);
            // ActionComplete and ActionFailed are the only handlers here that end Execute's wait,
            // by setting AbortWaiting.
            archivAccess.ActionComplete += ActionComplete;
            archivAccess.ActionFailed += ActionFailed;
            archivAccess.OverrideExistingFile += OverrideExistingFile;
            archivAccess.ProgressInfo += ProgressInfo;

            // Set before any run, so the error id reported for this job defaults to an unknown
            // export error.
            ErrorId = InterProcessErrorMessage.ErrorIds.UnknownExportError;
        }

        #endregion

        #region event callbacks

        private void ProgressInfo(object sender, ArchivingProgressEventArgs e)
        {
            // Calls ResetWaitTime on every progress report, which keeps the job's wait going while
            // the export is still reporting progress.
            ResetWaitTime();
        }

        private void OverrideExistingFile(object sender, DoWorkEventArgs e)
        {
            // Answers the archive service's question with true, so an existing file at the target
            // is overwritten without asking.
            e.Result = true;
        }

        private void ActionFailed(object sender, EventArgs e)
        {
            // The run is marked as failed before the wait is released, so Execute sees the error
            // as soon as WaitForEvent returns.
            IsExportErrorOccurred = true;
            Logger.Error("FdmAutomaticBinaryExportJob.ActionFailed");
            AbortWaiting = true;
        }

        private void ActionComplete(object sender, ArchivingCompleteEventArgs e)
        {
            // Any result state other than Success counts as an error. The flag is set before
            // AbortWaiting, so Execute reads the final value.
            IsExportErrorOccurred = e.ResultState != Common.Interfaces.Wizard.ActivityResultState.Success;
            AbortWaiting = true;
        }

        #endregion

        /// <summary>
        /// Written by the archive callbacks and read by Execute after the wait; it is cleared at
        /// the start of each export.
        /// </summary>
        private bool IsExportErrorOccurred { get; set; }

        #region public methods

        public override bool Execute()
        {
            // Whatever key this holds when the finally block runs is written to the job history,
            // so each branch sets it before returning.
            AutomaticExecutedInfoKey infoKey = AutomaticExecutedInfoKey.None;
            try
            {
                if (!exportSettings.Activ)
                {
                    Logger.Info(string.Format("Binary Export Job Is Not Activ. Id: {0}, FireTime: {1}, Device: {2}", Id, FireTime.ToFullString(), DeviceTemplateName));
                    infoKey = AutomaticExecutedInfoKey.JobIsInactiv;
                    // An inactive job counts as a successful run: it returns true, and the history
                    // records JobIsInactiv.
                    return true;
                }

                base.Execute();

                IDevice device = DbAdapter.GetDevice(exportSettings.Device.Id);
                // The helper maps the UNC path and the configured path to MappedPath using an
                // FdmAutomaticSecurity built from the database adapter, and it is disposed when
                // the block ends.
                using (var pathHelper = new FdmAutomaticPathHelper(exportSettings.UNCPath, exportSettings.Path, new FdmAutomaticSecurity(DbAdapter)))
                {
                    string exportPath = pathHelper.MappedPath;
                    // A device that is no longer found in the database is reported with the same
                    // path-not-found log entry and DirectoryNotAvailable key as a missing folder.
                    if (device == null || !Directory.Exists(exportPath))
                    {
                        AddLogEntry(string.Format(CultureInfo.InvariantCulture, LogEntryResources.BinaryExportJobPathNotFound, exportPath), LogEntryType.Error, LogEntryResources.BinaryExportJobPathNotFoundRemedy);
                        Logger.Error(string.Format("Binary Export Job Error. File path not found: {0}, FireTime: {1}, Device: {2}", exportPath, FireTime.ToFullString(), DeviceTemplateName));
                        infoKey = AutomaticExecutedInfoKey.DirectoryNotAvailable;
                        return false;
                    }

                    // The exported range is derived from the fire time and the job's time span
                    // setting through the base class's trigger helper.
                    DateTime startTime = triggerHelper.GetStartTime(FireTime, exportSettings.TimeSpan, exportSettings.TimeSpanType);
                    DateTime stopTime = triggerHelper.GetStopTime(FireTime, exportSettings.TimeSpanType);
                    // The IsReleased check and the start of the export happen inside one lock on
                    // the job, so a release made under the same lock can't fall between them. A
                    // released job returns true with StopRequest.
                    lock (this)
                    {
                        if (IsReleased)
                        {
                            infoKey = AutomaticExecutedInfoKey.StopRequest;
                            return true;
                        }

                        // Cleared before starting, so a failure flag from an earlier run doesn't
                        // carry over.
                        IsExportErrorOccurred = false;
                        // Exports only this one device, with no file-size limit and into a newly
                        // created file. The call returns at once, and the results come back
                        // through the event handlers.
                        archivAccess.ExportToBinaryAsynchronous(new List<IDevice> { device }, exportSettings.File, exportPath, startTime, stopTime, MaxFileSizeTypes.Unlimited, FileExportMode.CreateNew);
                    }

                    // A failed wait and an error reported by a callback are both logged as no data
                    // available and return false.
                    if (!WaitForEvent() || IsExportErrorOccurred)
                    {
                        AddLogEntry(LogEntryResources.BinaryExportJobNoDataAvailable, LogEntryType.Error, LogEntryResources.BinaryExportJobNoDataAvailableRemedy);
                        Logger.Error(string.Format("Error With Binary Export Job. Id: {0}, FireTime: {1}, Device: {2}", Id, FireTime.ToFullString(), DeviceTemplateName));
                        infoKey = AutomaticExecutedInfoKey.ExportOrCopyError;
                        return false;
                    }

                    AddLogEntry(LogEntryResources.BinaryExportJobSuccessful, LogEntryType.Successful, null);
                    infoKey = AutomaticExecutedInfoKey.Ok;
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, string.Format("Error With Binary Export Job. Id: {0}, FireTime: {1}, Device: {2}", Id, FireTime.ToFullString(), DeviceTemplateName));
                infoKey = AutomaticExecutedInfoKey.ExecuteError;
            }
            finally
            {
                // Runs after every path, including the inactive and stop cases, so the topology
                // service is disposed at the end of each Execute call.
                topologyService.Dispose();
                UpdateExecutedJobHistory(0, infoKey);
            }
            return false;
        }

        public override bool Release()
        {
            // Cancels any export in progress before the base class releases the job.
            archivAccess.CancelExportToBinary();
            return base.Release();
        }

        public DeviceCommunicationType GetDeviceType()
        {
            return commSettings.DeviceCommunicationType;
        }

        public override string GetLogEntryIdentity()
        {
            return string.Format("Type: Binary export, Device: {0}, Path: {1}", exportSettings.DeviceTemplateName, exportSettings.Path);
        }

        public override string ToString()
        {
            return string.Format("{0}, ExportSettings: {1}", base.ToString(), exportSettings);
        }

        #endregion

        private void AddLogEntry(string message, LogEntryType type, string remedy)
        {
            LogEntries.Add(new LogEntry(message, type, Id, FireTime, remedy));
        }
    }
}
