/*
 * A Quartz job listener that collects jobs about to run, plus JobTriggerSettings, the record the
 * scheduler uses to report a job's trigger times. JobToBeExecuted adds an entry to a shared list
 * under a lock. A background thread waits up to one second per pass, and when the list is not
 * empty it writes "Fire update" to the console and clears the list. Several job starts within one
 * pass therefore produce a single line.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Quartz;

namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule
{
    public class GlobalJobListener : IJobListener
    {
        private Thread thread;
        private readonly List<FdmAutomaticQuartzJob> jobs = new List<FdmAutomaticQuartzJob>();
        /// <summary>
        /// This is an auto-reset event; the loop waits on it with a one-second timeout.
        /// </summary>
        private readonly EventWaitHandle wait = new EventWaitHandle(false, EventResetMode.AutoReset);

        #region constructor
        public GlobalJobListener()
        {
            Abort = false;
            thread = new Thread(DoUpdate);
            // As a background thread, it does not keep the process alive.
            thread.IsBackground = true;
            thread.Start();
        }

        ~GlobalJobListener()
        {
            // Setting Abort ends the update loop on its next pass.
            Abort = true;
        }
        #endregion

        public void DoUpdate()
        {
            while (!Abort)
            {
                wait.WaitOne(1000);
                // The same lock guards adding in JobToBeExecuted, so adding and clearing never
                // interleave.
                lock (this)
                {
                    if (jobs.Count > 0)
                    {
                        Console.Out.WriteLine("Fire update ");
                        jobs.Clear();
                    }
                }
            }
        }

        private bool Abort { get; set; }

        public void JobExecutionVetoed(JobExecutionContext context)
        {
        }

        public void JobToBeExecuted(JobExecutionContext context)
        {
            wait.Reset();

            lock (this)
            {
                jobs.Add(new FdmAutomaticQuartzJob());
            }
        }

        public void JobWasExecuted(JobExecutionContext context, JobExecutionException jobException)
        {
        }

        public string Name
        {
            get { return "FdmAutomaticJobListener"; }
        }
    }

    /// <summary>
    /// Filled in by the scheduler's GetTriggerSettingsByJob. The fire times are nullable because a
    /// trigger may have no next or previous fire. Times taken from Quartz are in UTC.
    /// </summary>
    public class JobTriggerSettings
    {
        public string JobName
        {
            get;
            set;
        }

        public string GroupName
        {
            get;
            set;
        }

        public DateTime? NextFireTime
        {
            get;
            set;
        }

        public DateTime? PreviousFireTime
        {
            get;
            set;
        }

        public DateTime StartTime
        {
            get;
            set;
        }
    }
}
