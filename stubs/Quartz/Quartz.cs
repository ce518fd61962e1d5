// Stand-in for the Quartz.NET 1.x API (namespace Quartz and Quartz.Impl), used by 046's FdmAutomaticJobScheduler.
// The jobs, triggers and data maps keep the 1.x shape the service was written against; the scheduling, the firing
// on worker threads and the cron and interval arithmetic are handed on to the real Quartz 3.x package.
using System;
using System.Collections;

namespace Quartz
{
    /// <summary>A calendar that excludes times from a trigger's schedule (FDM uses none).</summary>
    public interface ICalendar
    {
    }

    public interface IJob
    {
        void Execute(JobExecutionContext context);
    }

    /// <summary>A job whose instances never run at the same time and whose data map is kept between runs.</summary>
    public interface IStatefulJob : IJob
    {
    }

    public interface IJobListener
    {
        string Name { get; }
        void JobToBeExecuted(JobExecutionContext context);
        void JobExecutionVetoed(JobExecutionContext context);
        void JobWasExecuted(JobExecutionContext context, JobExecutionException jobException);
    }

    public interface ISchedulerFactory
    {
        IScheduler GetScheduler();
    }

    public interface IScheduler
    {
        bool IsShutdown { get; }
        string[] JobGroupNames { get; }
        void Start();
        void Shutdown(bool waitForJobsToComplete);
        DateTime ScheduleJob(JobDetail jobDetail, Trigger trigger);
        bool DeleteJob(string jobName, string groupName);
        string[] GetJobNames(string groupName);
        JobDetail GetJobDetail(string jobName, string groupName);
        Trigger[] GetTriggersOfJob(string jobName, string groupName);
        System.Collections.Generic.IList<JobExecutionContext> GetCurrentlyExecutingJobs();
    }

    [Serializable]
    public class SchedulerException : Exception
    {
        public SchedulerException(string message) : base(message) { }

        public SchedulerException(string message, Exception innerException) : base(message, innerException) { }
    }

    [Serializable]
    public class JobExecutionException : SchedulerException
    {
        public JobExecutionException(string message) : base(message) { }

        public JobExecutionException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>The data a job is given, by key.</summary>
    [Serializable]
    public class JobDataMap : Hashtable
    {
        public JobDataMap() { }

        public JobDataMap(IDictionary map) : base(map) { }

        protected JobDataMap(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    /// <summary>A job's name, group, class and data.</summary>
    public class JobDetail
    {
        public JobDetail(string name, string group, Type jobType, bool isVolatile, bool isDurable, bool requestsRecovery)
        {
            Name = name;
            Group = group ?? Scheduler.DefaultGroup;
            JobType = jobType;
            Volatile = isVolatile;
            Durable = isDurable;
            RequestsRecovery = requestsRecovery;
        }

        public string Name { get; }
        public string Group { get; }
        public Type JobType { get; }
        public bool Volatile { get; }
        public bool Durable { get; }
        public bool RequestsRecovery { get; }
        public JobDataMap JobDataMap { get; set; } = new JobDataMap();
    }

    /// <summary>What a running job is told about its run.</summary>
    public class JobExecutionContext
    {
        internal JobExecutionContext(IScheduler scheduler, JobDetail jobDetail, Trigger trigger, IJob jobInstance,
            DateTime? fireTimeUtc, DateTime? scheduledFireTimeUtc, DateTime? previousFireTimeUtc, DateTime? nextFireTimeUtc)
        {
            Scheduler = scheduler;
            JobDetail = jobDetail;
            Trigger = trigger;
            JobInstance = jobInstance;
            FireTimeUtc = fireTimeUtc;
            ScheduledFireTimeUtc = scheduledFireTimeUtc;
            PreviousFireTimeUtc = previousFireTimeUtc;
            NextFireTimeUtc = nextFireTimeUtc;
        }

        public IScheduler Scheduler { get; }
        public JobDetail JobDetail { get; }
        public Trigger Trigger { get; }
        public IJob JobInstance { get; }
        public DateTime? FireTimeUtc { get; }
        public DateTime? ScheduledFireTimeUtc { get; }
        public DateTime? PreviousFireTimeUtc { get; }
        public DateTime? NextFireTimeUtc { get; }
    }

    internal static class Scheduler
    {
        internal const string DefaultGroup = "DEFAULT";
    }
}
