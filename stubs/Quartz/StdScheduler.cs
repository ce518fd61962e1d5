// Part of the Quartz.NET 1.x stand-in (see Quartz.cs): the scheduler. A 1.x StdScheduler wraps a Quartz 3.x
// scheduler: each 1.x job is scheduled as a 3.x job that, when it fires, creates the 1.x job class and runs it.
extern alias Q3;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Quartz.Spi;
using Quartz.Util;

namespace Quartz.Impl
{
    public class StdSchedulerFactory : ISchedulerFactory
    {
        private static readonly ConditionalWeakTable<Q3::Quartz.IScheduler, StdScheduler> Schedulers =
            new ConditionalWeakTable<Q3::Quartz.IScheduler, StdScheduler>();

        /// <summary>The scheduler of this process (Quartz 3.x's default one), created on first use.</summary>
        public IScheduler GetScheduler()
        {
            var scheduler = new Q3::Quartz.Impl.StdSchedulerFactory().GetScheduler().GetAwaiter().GetResult();
            return Schedulers.GetValue(scheduler, s => new StdScheduler(s));
        }
    }

    public class StdScheduler : IScheduler
    {
        internal const string SchedulerKey = "Quartz1.StdScheduler";

        private readonly Q3::Quartz.IScheduler scheduler;
        private readonly object sync = new object();
        private readonly Dictionary<Q3::Quartz.JobKey, JobDetail> jobs = new Dictionary<Q3::Quartz.JobKey, JobDetail>();
        private readonly Dictionary<Q3::Quartz.TriggerKey, ScheduledTrigger> triggers = new Dictionary<Q3::Quartz.TriggerKey, ScheduledTrigger>();
        private readonly List<JobExecutionContext> executing = new List<JobExecutionContext>();

        internal StdScheduler(Q3::Quartz.IScheduler scheduler)
        {
            this.scheduler = scheduler;
        }

        public bool IsShutdown { get { return scheduler.IsShutdown; } }

        public string[] JobGroupNames { get { return Wait(scheduler.GetJobGroupNames()).ToArray(); } }

        public void Start() { Wait(scheduler.Start()); }

        public void Shutdown(bool waitForJobsToComplete) { Wait(scheduler.Shutdown(waitForJobsToComplete)); }

        /// <summary>Schedules jobDetail with trigger (a SimpleTrigger or CronTrigger); returns the first fire time (UTC).</summary>
        public DateTime ScheduleJob(JobDetail jobDetail, Trigger trigger)
        {
            if (jobDetail == null) throw new ArgumentNullException(nameof(jobDetail));
            var operable = (trigger as SimpleTrigger)?.Operable ?? (trigger as CronTrigger)?.Operable;
            // Quartz 1.x schedules any Trigger subclass, but this stub refuses every trigger other
            // than a SimpleTrigger or a CronTrigger with a SchedulerException.
            if (operable == null) throw new SchedulerException("Only a SimpleTrigger or a CronTrigger can be scheduled.");

            var jobKey = Keys.Job(jobDetail.Name, jobDetail.Group);
            var data = new Q3::Quartz.JobDataMap();
            data.Put(SchedulerKey, this);
            var job = Q3::Quartz.JobBuilder.Create(typeof(IStatefulJob).IsAssignableFrom(jobDetail.JobType) ? typeof(Job.StatefulJobRunner) : typeof(Job.JobRunner))
                .WithIdentity(jobKey)
                .StoreDurably(jobDetail.Durable)
                .RequestRecovery(jobDetail.RequestsRecovery)
                .UsingJobData(data)
                .Build();
            var q3Trigger = operable.Build(jobKey);
            lock (sync)
            {
                jobs[jobKey] = jobDetail;
                triggers[q3Trigger.Key] = new ScheduledTrigger(jobKey, trigger);
            }
            try
            {
                var first = Wait(scheduler.ScheduleJob(job, q3Trigger));
                operable.Attach(scheduler, q3Trigger.Key);
                return first.UtcDateTime;
            }
            catch
            {
                Forget(jobKey);
                throw;
            }
        }

        public bool DeleteJob(string jobName, string groupName)
        {
            var jobKey = Keys.Job(jobName, groupName);
            var deleted = Wait(scheduler.DeleteJob(jobKey));
            Forget(jobKey);
            return deleted;
        }

        public string[] GetJobNames(string groupName)
        {
            return Wait(scheduler.GetJobKeys(Q3::Quartz.Impl.Matchers.GroupMatcher<Q3::Quartz.JobKey>.GroupEquals(groupName)))
                .Select(k => k.Name).ToArray();
        }

        /// <summary>The job as it was scheduled (its data map is the one its runs get), or null once the scheduler dropped it.</summary>
        public JobDetail GetJobDetail(string jobName, string groupName)
        {
            var jobKey = Keys.Job(jobName, groupName);
            if (!Wait(scheduler.CheckExists(jobKey)))
            {
                Forget(jobKey);
                return null;
            }
            lock (sync)
            {
                JobDetail jobDetail;
                return jobs.TryGetValue(jobKey, out jobDetail) ? jobDetail : null;
            }
        }

        public Trigger[] GetTriggersOfJob(string jobName, string groupName)
        {
            var live = Wait(scheduler.GetTriggersOfJob(Keys.Job(jobName, groupName)));
            lock (sync)
            {
                // Quartz 1.x returns every trigger of the job, but this stub leaves out any
                // trigger the 3.x scheduler holds that was not scheduled through this
                // StdScheduler.
                return live.Where(t => triggers.ContainsKey(t.Key)).Select(t => triggers[t.Key].Trigger).ToArray();
            }
        }

        public IList<JobExecutionContext> GetCurrentlyExecutingJobs()
        {
            lock (sync)
            {
                return executing.ToList();
            }
        }

        /// <summary>Runs a fired 1.x job: a new instance of its class, given the job, its trigger and the fire times.</summary>
        internal void Run(Q3::Quartz.IJobExecutionContext fired)
        {
            JobDetail jobDetail;
            ScheduledTrigger scheduled;
            lock (sync)
            {
                if (!jobs.TryGetValue(fired.JobDetail.Key, out jobDetail)) return;
                triggers.TryGetValue(fired.Trigger.Key, out scheduled);
            }
            var trigger = scheduled?.Trigger;
            var job = (IJob)Activator.CreateInstance(jobDetail.JobType);
            var context = new JobExecutionContext(this, jobDetail, trigger, job, fired.FireTimeUtc.UtcDateTime,
                fired.ScheduledFireTimeUtc?.UtcDateTime, fired.PreviousFireTimeUtc?.UtcDateTime, fired.NextFireTimeUtc?.UtcDateTime);
            lock (sync)
            {
                executing.Add(context);
            }
            try
            {
                job.Execute(context);
            }
            finally
            {
                lock (sync)
                {
                    executing.Remove(context);
                }
            }
        }

        private void Forget(Q3::Quartz.JobKey jobKey)
        {
            lock (sync)
            {
                jobs.Remove(jobKey);
                foreach (var key in triggers.Keys.Where(k => triggers[k].JobKey.Equals(jobKey)).ToList()) triggers.Remove(key);
            }
        }

        private static T Wait<T>(Task<T> task) { return task.GetAwaiter().GetResult(); }

        private static void Wait(Task task) { task.GetAwaiter().GetResult(); }
    }
}

namespace Quartz.Job
{
    /// <summary>The 3.x job that runs a 1.x job (see StdScheduler.Run).</summary>
    internal class JobRunner : Q3::Quartz.IJob
    {
        public Task Execute(Q3::Quartz.IJobExecutionContext context)
        {
            ((Impl.StdScheduler)context.JobDetail.JobDataMap[Impl.StdScheduler.SchedulerKey]).Run(context);
            return Task.CompletedTask;
        }
    }

    /// <summary>The same for an IStatefulJob: never two runs at once, data kept between runs.</summary>
    [Q3::Quartz.DisallowConcurrentExecution]
    [Q3::Quartz.PersistJobDataAfterExecution]
    internal class StatefulJobRunner : JobRunner
    {
    }
}

namespace Quartz.Util
{
    internal static class Keys
    {
        internal static Q3::Quartz.JobKey Job(string name, string group)
        {
            return new Q3::Quartz.JobKey(name, group ?? Scheduler.DefaultGroup);
        }
    }
}

namespace Quartz.Spi
{
    /// <summary>A 1.x trigger as scheduled, with the job it fires.</summary>
    internal sealed class ScheduledTrigger
    {
        internal ScheduledTrigger(Q3::Quartz.JobKey jobKey, Trigger trigger)
        {
            JobKey = jobKey;
            Trigger = trigger;
        }

        internal Q3::Quartz.JobKey JobKey { get; }
        internal Trigger Trigger { get; }
    }
}
