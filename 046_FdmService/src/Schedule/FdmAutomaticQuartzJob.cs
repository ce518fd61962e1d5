/*
 * A Quartz job that, when fired, takes an FdmDbAutomaticJobBase from the job detail's data map and
 * passes it to the shared controller. It also passes the trigger start time and the current, next
 * and previous fire times in UTC. Because it is an IStatefulJob, Quartz does not run the same job
 * detail concurrently.
 */
using Jalvirio.Fdm.Automatic.WindowsService.Database;
using Quartz;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule
{
    public sealed class FdmAutomaticQuartzJob : IStatefulJob
    {
        #region Fields
        /// <summary>
        /// The scheduling side must store the job object in the JobDataMap under this key, because
        /// Execute reads it back by this key.
        /// </summary>
        public const string JobSettingsKey = "AutomaticJobSettingsKey";
        private EventLogger logger = EventLogger.GetLogger(Settings.Default.Logger);
        #endregion Fields

        #region Constructors

        public FdmAutomaticQuartzJob()
        {
        }

        #endregion Constructors

        #region IStatefulJob Members

        public void Execute(JobExecutionContext context)
        {
            FdmDbAutomaticJobBase job = context.JobDetail.JobDataMap[JobSettingsKey] as FdmDbAutomaticJobBase;
            // The as cast gives null when the stored value is null or not an
            // FdmDbAutomaticJobBase. In that case the controller is not notified.
            if (job == null) {
                logger.Fatal("FdmAutomaticQuartzJob Execute: FdmDbAutomaticJobBase is null.");
                return;
            }

            // Give the Service Instance the information from triggered event.
            FdmAutomaticServiceController.Instance.OnQuartzJobTriggerEventReceived(job, context.Trigger.StartTimeUtc, context.FireTimeUtc, context.NextFireTimeUtc, context.PreviousFireTimeUtc, false);
        }

    #endregion IStatefulJob Members

    }
}
