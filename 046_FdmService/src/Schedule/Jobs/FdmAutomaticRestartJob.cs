/*
 * A scheduled job that, when fired, logs an attempt and then ends the whole running process with
 * exit code 1, while keeping the base job's settings, timing and executability check unchanged.
 */
namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule.Jobs
{
    using System;
    using System.Runtime.CompilerServices;

    using Jalvirio.Fdm.Common.BusinessEntities;
    using Jalvirio.Fdm.Automatic.WindowsService.Database;

    using Jalvirio.Fdm.Common;

    using Quartz;
    using Jalvirio.Fdm.Automatic.WindowsService;

    public class FdmAutomaticRestartJob : FdmAutomaticJobBase
    {
        public FdmAutomaticRestartJob(FdmDbAutomaticJobBase settings, FdmDatabaseAdapter dbAdapter, DateTime startTime, DateTime fireTime, DateTime nextFireTime, DateTime? previousFireTime)
        : base(settings, dbAdapter, startTime, fireTime, nextFireTime, previousFireTime)
        {
        }

        /// <summary>
        /// This function realize the business logic of the job and has to to overriden in derived classes.
        /// </summary>
        /// <returns>The execution result. False, if an error occurred.</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool Execute()
        {
            // The Synchronized attribute on Execute makes calls on the same instance run one at a
            // time.
            try
            {
                Logger.Info(string.Format("Try to restart the automatic service. "));

                // Environment.Exit stops the whole process, including any other running jobs, so
                // the lines after it run only if the call throws.
                Environment.Exit(1);
              
                return true;
            }
            catch (Exception ex)
            {
                // Only the message is logged, not the stack trace, and control falls through to
                // return false.
                Logger.Error(string.Format("Error while restarting the automatic service. Error: {0}", ex.Message));
            }

            return false;
        }

                /// <summary>
                /// Supplies an empty string as this job's log entry identity.
                /// </summary>
                public override string GetLogEntryIdentity()
        {
            return "";
        }


        /// <summary>
        /// Overridden only to defer entirely to the base class check.
        /// </summary>
        public override bool IsExecutable
        {
            get
            {
                return base.IsExecutable;
            }
        }
    }
}
