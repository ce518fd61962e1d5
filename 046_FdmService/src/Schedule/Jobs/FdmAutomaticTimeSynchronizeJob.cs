/*
 * Runs one scheduled clock synchronization of a device. The constructor validates the settings and
 * subscribes to the device access service's synchronized event. Execute starts the synchronization
 * asynchronously under a lock, then blocks in WaitForEvent until DeviceDateTimeSynchronized
 * records the result and sets AbortWaiting. The request carries this job's random Guid, and the
 * handler ignores events for any other identifier. Release unsubscribes and disposes the access
 * control service before the base release, and every Execute path records its outcome in the job
 * history.
 */
using System;
using System.Globalization;
using Jalvirio.Fdm.Automatic.InterProcessCommunication;
using Jalvirio.Fdm.Automatic.WindowsService.Database;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Events;
using LogEntryResources = Jalvirio.Fdm.Automatic.Resources.LogEntries;

namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule.Jobs
{
    /// <summary>
    /// The automatic time synchronization job: sets the clock of the job's device through the device access service.
    /// </summary>
    public sealed class FdmAutomaticTimeSynchronizeJob : FdmAutomaticJobBase
    {
        #region fields

        private readonly FdmDbAutomaticTimeSynchronizeJob syncSettings;
        private readonly OnlineCommunicationSetting commSettings;
        private readonly AutomaticAccessControlService accessControlService;
        private readonly DeviceAccessService deviceAccess;
        /// <summary>
        /// A fresh identifier for each job instance. It is passed with the sync request and matched
        /// in the event handler, so only this job's reply is taken.
        /// </summary>
        private readonly Guid userId = Guid.NewGuid();

        #endregion

        #region ctor

        public FdmAutomaticTimeSynchronizeJob(FdmDbAutomaticJobBase settings, FdmDatabaseAdapter dbAdapter, DateTime startTime, DateTime fireTime, DateTime nextFireTime, DateTime? previousFireTime)
            : base(settings, dbAdapter, startTime, fireTime, nextFireTime, previousFireTime)
        {
            // Anything other than a time synchronization job with a device and communication
            // settings is logged as fatal and thrown, so later code can use those settings without
            // checks.
            syncSettings = settings as FdmDbAutomaticTimeSynchronizeJob;
            if (syncSettings == null || syncSettings.Device == null || syncSettings.Device.CommSettings == null)
            {
                throw Logger.Fatal(new Exception("FdmAutomaticTimeSynchronizeJob Invalid Arguments."));
            }

            commSettings = new OnlineCommunicationSetting(syncSettings.Device.CommSettings);
            accessControlService = new AutomaticAccessControlService(dbAdapter.Service, false);
            deviceAccess = new DeviceAccessService(dbAdapter.Service, accessControlService, new Common.OptionService.OptionService());
            deviceAccess.OnDeviceDateTimeSynchronized += DeviceDateTimeSynchronized;
        }

        #endregion

        private bool IsSynchronized { get; set; }

        private string SyncMessage { get; set; }

        private void DeviceDateTimeSynchronized(object sender, DeviceSynchronizeDateTimeEventArgs e)
        {
            // Events for other requests are ignored and leave the wait running.
            if (e.UserIdentifier != userId)
            {
                return;
            }
            // The result and message are stored before AbortWaiting, so Execute reads them once
            // the wait ends.
            IsSynchronized = e.DateTimeSucessfulSynchronized;
            SyncMessage = e.Message;
            AbortWaiting = true;
        }

        #region public methods

        public override bool Execute()
        {
            AutomaticExecutedInfoKey infoKey = AutomaticExecutedInfoKey.None;
            try
            {
                if (!syncSettings.Activ)
                {
                    Logger.Info(string.Format("Time Synchronize Job Is Not Activ. Id: {0}, FireTime: {1}, Device: {2}", Id, FireTime.ToFullString(), DeviceTemplateName));
                    infoKey = AutomaticExecutedInfoKey.JobIsInactiv;
                    // An inactive job counts as a successful run and is recorded as JobIsInactiv.
                    return true;
                }

                base.Execute();
                // Checking IsReleased and starting the request under one lock keeps a release made
                // under that lock from falling between the two steps. A released job returns true
                // with StopRequest.
                lock (this)
                {
                    if (IsReleased)
                    {
                        infoKey = AutomaticExecutedInfoKey.StopRequest;
                        return true;
                    }

                    // Cleared before the request, so a result from an earlier run can't be read as
                    // this one's.
                    IsSynchronized = false;
                    deviceAccess.BeginSyncDeviceDataTime(commSettings, userId);
                }

                // A failed wait and a reported failure both produce a RuntimeError entry whose
                // remedy names the device tag. SyncMessage appears only in the technical log.
                if (!WaitForEvent() || !IsSynchronized)
                {
                    LogEntries.Add(new LogEntry(LogEntryResources.TimeSynchronizeJobNotSuccessful, LogEntryType.Error, Id, FireTime,
                        string.Format(CultureInfo.InvariantCulture, LogEntryResources.TimeSynchronizeJobNotSuccessfulRemedy, syncSettings.Device.DeviceTag)));
                    Logger.Error(string.Format("Time Synchronize Job failed. Id: {0}, FireTime: {1}, Device: {2}, Message: {3}", Id, FireTime.ToFullString(), DeviceTemplateName, SyncMessage));
                    infoKey = AutomaticExecutedInfoKey.RuntimeError;
                    return false;
                }

                // The success entry formats the communication settings, the service's current
                // local time and a fixed 0 into the resource text.
                LogEntries.Add(new LogEntry(string.Format(CultureInfo.InvariantCulture, LogEntryResources.TimeSynchronizeJobSuccessful, commSettings.Settings, DateTime.Now.ToFullString(), 0d),
                    LogEntryType.Successful, Id, FireTime, null));
                infoKey = AutomaticExecutedInfoKey.Ok;
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, string.Format("Error With Time Synchronize Job. Id: {0}, FireTime: {1}, Device: {2}", Id, FireTime.ToFullString(), DeviceTemplateName));
                infoKey = AutomaticExecutedInfoKey.ExceptionOccurred;
            }
            finally
            {
                // Runs on every path, so inactive, released, failed and thrown runs all reach the
                // job history.
                UpdateExecutedJobHistory(0, infoKey);
            }
            return false;
        }

        public override bool Release()
        {
            // Unsubscribes first, so no synchronization event that arrives late reaches the job
            // after release.
            deviceAccess.OnDeviceDateTimeSynchronized -= DeviceDateTimeSynchronized;
            accessControlService.Dispose();
            return base.Release();
        }

        public DeviceCommunicationType GetDeviceType()
        {
            // Reports the device communication type of the settings copied in the constructor.
            return commSettings.DeviceCommunicationType;
        }

        public override string GetLogEntryIdentity()
        {
            return string.Format("Type: Time synchronization, Device: {0}", syncSettings.DeviceTemplateName);
        }

        public override string ToString()
        {
            return string.Format("{0}, TimeSynchronizeSettings: {1}", base.ToString(), syncSettings);
        }

        #endregion
    }
}
