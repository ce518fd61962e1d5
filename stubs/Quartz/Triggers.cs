// Part of the Quartz.NET 1.x stand-in (see Quartz.cs): the 1.x triggers. A SimpleTrigger or CronTrigger builds the
// matching Quartz 3.x trigger and lets it do the fire-time arithmetic; once scheduled it reads the live 3.x trigger.
extern alias Q3;

using System;
using Quartz.Impl.Triggers;

namespace Quartz
{
    /// <summary>When a job fires. Subclasses say how the fire times follow one another.</summary>
    public abstract class Trigger
    {
        public string Name { get; set; }
        public string Group { get; set; } = Scheduler.DefaultGroup;
        public int Priority { get; set; } = 5;
        public DateTime StartTimeUtc { get; set; } = DateTime.UtcNow;
        public DateTime? EndTimeUtc { get; set; }

        public abstract DateTime? FinalFireTimeUtc { get; }
        public abstract bool HasMillisecondPrecision { get; }
        public abstract DateTime? ComputeFirstFireTimeUtc(ICalendar cal);
        public abstract DateTime? GetFireTimeAfter(DateTime? afterTime);
        public abstract bool GetMayFireAgain();
        public abstract DateTime? GetNextFireTimeUtc();
        public abstract DateTime? GetPreviousFireTimeUtc();
        public abstract void Triggered(ICalendar cal);
        public abstract void UpdateAfterMisfire(ICalendar cal);
        public abstract void UpdateWithNewCalendar(ICalendar cal, TimeSpan misfireThreshold);
        protected abstract bool ValidateMisfireInstruction(int misfireInstruction);
    }

    /// <summary>Fires at StartTimeUtc and then every RepeatInterval, RepeatCount more times (-1: without end).</summary>
    public class SimpleTrigger : Trigger
    {
        public const int RepeatIndefinitely = -1;

        private readonly OperableTrigger operable;

        public SimpleTrigger()
        {
            operable = new OperableTrigger(this, () => Q3::Quartz.SimpleScheduleBuilder.Create()
                .WithInterval(RepeatInterval).WithRepeatCount(RepeatCount));
        }

        public TimeSpan RepeatInterval { get; set; }
        public int RepeatCount { get; set; }

        public override DateTime? FinalFireTimeUtc { get { return operable.FinalFireTimeUtc; } }
        public override bool HasMillisecondPrecision { get { return operable.HasMillisecondPrecision; } }
        public override DateTime? ComputeFirstFireTimeUtc(ICalendar cal) { return operable.ComputeFirstFireTimeUtc(); }
        public override DateTime? GetFireTimeAfter(DateTime? afterTime) { return operable.GetFireTimeAfter(afterTime); }
        public override bool GetMayFireAgain() { return operable.GetMayFireAgain(); }
        public override DateTime? GetNextFireTimeUtc() { return operable.GetNextFireTimeUtc(); }
        public override DateTime? GetPreviousFireTimeUtc() { return operable.GetPreviousFireTimeUtc(); }
        public override void Triggered(ICalendar cal) { operable.Triggered(); }
        public override void UpdateAfterMisfire(ICalendar cal) { operable.UpdateAfterMisfire(); }
        public override void UpdateWithNewCalendar(ICalendar cal, TimeSpan misfireThreshold) { operable.UpdateWithNewCalendar(misfireThreshold); }
        protected override bool ValidateMisfireInstruction(int misfireInstruction) { return operable.ValidateMisfireInstruction(misfireInstruction); }

        internal OperableTrigger Operable { get { return operable; } }
    }

    /// <summary>Fires at the times a cron expression names ("sec min hour day-of-month month day-of-week [year]"), in local time.</summary>
    public class CronTrigger : Trigger
    {
        private readonly OperableTrigger operable;
        private string cronExpressionString;

        public CronTrigger()
        {
            operable = new OperableTrigger(this, () => Q3::Quartz.CronScheduleBuilder.CronSchedule(cronExpressionString)
                .InTimeZone(TimeZoneInfo.Local));
        }

        /// <summary>The cron expression; one that can't be parsed is refused with a FormatException.</summary>
        public string CronExpressionString
        {
            get { return cronExpressionString; }
            set
            {
                Q3::Quartz.CronExpression.ValidateExpression(value);
                cronExpressionString = value;
            }
        }

        public override DateTime? FinalFireTimeUtc { get { return operable.FinalFireTimeUtc; } }
        public override bool HasMillisecondPrecision { get { return operable.HasMillisecondPrecision; } }
        public override DateTime? ComputeFirstFireTimeUtc(ICalendar cal) { return operable.ComputeFirstFireTimeUtc(); }
        public override DateTime? GetFireTimeAfter(DateTime? afterTime) { return operable.GetFireTimeAfter(afterTime); }
        public override bool GetMayFireAgain() { return operable.GetMayFireAgain(); }
        public override DateTime? GetNextFireTimeUtc() { return operable.GetNextFireTimeUtc(); }
        public override DateTime? GetPreviousFireTimeUtc() { return operable.GetPreviousFireTimeUtc(); }
        public override void Triggered(ICalendar cal) { operable.Triggered(); }
        public override void UpdateAfterMisfire(ICalendar cal) { operable.UpdateAfterMisfire(); }
        public override void UpdateWithNewCalendar(ICalendar cal, TimeSpan misfireThreshold) { operable.UpdateWithNewCalendar(misfireThreshold); }
        protected override bool ValidateMisfireInstruction(int misfireInstruction) { return operable.ValidateMisfireInstruction(misfireInstruction); }

        internal OperableTrigger Operable { get { return operable; } }
    }

    /// <summary>Makes the usual triggers.</summary>
    public static class TriggerUtils
    {
        /// <summary>Fires now and then every intervalInMinutes minutes, without end.</summary>
        public static Trigger MakeMinutelyTrigger(int intervalInMinutes)
        {
            return new SimpleTrigger { RepeatInterval = TimeSpan.FromMinutes(intervalInMinutes), RepeatCount = SimpleTrigger.RepeatIndefinitely };
        }

        /// <summary>Fires now and then every intervalInHours hours, without end.</summary>
        public static Trigger MakeHourlyTrigger(int intervalInHours)
        {
            return new SimpleTrigger { RepeatInterval = TimeSpan.FromHours(intervalInHours), RepeatCount = SimpleTrigger.RepeatIndefinitely };
        }

        /// <summary>Fires every day at hour:minute (local time).</summary>
        public static Trigger MakeDailyTrigger(int hour, int minute)
        {
            return Cron(string.Format("0 {0} {1} ? * *", minute, hour));
        }

        /// <summary>Fires every week on dayOfWeek at hour:minute (local time).</summary>
        public static Trigger MakeWeeklyTrigger(DayOfWeek dayOfWeek, int hour, int minute)
        {
            return Cron(string.Format("0 {0} {1} ? * {2}", minute, hour, (int)dayOfWeek + 1));
        }

        /// <summary>Fires every month on day dayOfMonth (1 to 31, or -1 for the last day) at hour:minute (local time).</summary>
        public static Trigger MakeMonthlyTrigger(int dayOfMonth, int hour, int minute)
        {
            return Cron(string.Format("0 {0} {1} {2} * ?", minute, hour, dayOfMonth == -1 ? "L" : dayOfMonth.ToString()));
        }

        /// <summary>The first time after date whose minute is a multiple of minuteBase (the next full hour for 0 or 60 and more), seconds cut off.</summary>
        public static DateTime GetNextGivenMinuteDate(DateTime? date, int minuteBase)
        {
            var from = date ?? DateTime.UtcNow;
            var hour = new DateTime(from.Year, from.Month, from.Day, from.Hour, 0, 0, from.Kind);
            if (minuteBase <= 0 || minuteBase >= 60)
            {
                return hour.AddHours(1);
            }
            var minute = (from.Minute / minuteBase + 1) * minuteBase;
            return minute >= 60 ? hour.AddHours(1) : hour.AddMinutes(minute);
        }

        private static Trigger Cron(string expression)
        {
            return new CronTrigger { CronExpressionString = expression };
        }
    }
}

namespace Quartz.Impl.Triggers
{
    using Q3Trigger = Q3::Quartz.Spi.IOperableTrigger;

    /// <summary>
    /// The Quartz 3.x trigger behind a 1.x SimpleTrigger or CronTrigger: built from the 1.x trigger's settings
    /// until it is scheduled, then the one the 3.x scheduler holds.
    /// </summary>
    internal sealed class OperableTrigger
    {
        private readonly Trigger owner;
        private readonly Func<Q3::Quartz.IScheduleBuilder> schedule;
        private Q3Trigger local;
        private Q3::Quartz.IScheduler scheduler;

        internal OperableTrigger(Trigger owner, Func<Q3::Quartz.IScheduleBuilder> schedule)
        {
            this.owner = owner;
            this.schedule = schedule;
        }

        internal Q3::Quartz.TriggerKey Key { get; private set; }

        /// <summary>A new 3.x trigger from the 1.x trigger's current settings, for the job jobKey.</summary>
        internal Q3::Quartz.ITrigger Build(Q3::Quartz.JobKey jobKey)
        {
            var builder = Q3::Quartz.TriggerBuilder.Create()
                .WithIdentity(owner.Name ?? Guid.NewGuid().ToString(), owner.Group ?? Scheduler.DefaultGroup)
                .WithPriority(owner.Priority)
                .StartAt(new DateTimeOffset(DateTime.SpecifyKind(owner.StartTimeUtc, DateTimeKind.Utc)))
                .WithSchedule(schedule());
            if (owner.EndTimeUtc.HasValue) builder = builder.EndAt(new DateTimeOffset(DateTime.SpecifyKind(owner.EndTimeUtc.Value, DateTimeKind.Utc)));
            if (jobKey != null) builder = builder.ForJob(jobKey);
            return builder.Build();
        }

        /// <summary>From now on the trigger is the one the 3.x scheduler holds under key.</summary>
        internal void Attach(Q3::Quartz.IScheduler scheduler, Q3::Quartz.TriggerKey key)
        {
            this.scheduler = scheduler;
            Key = key;
        }

        private Q3Trigger Current
        {
            get
            {
                if (scheduler != null)
                {
                    var live = scheduler.GetTrigger(Key).Result as Q3Trigger;
                    if (live != null) return live;
                }
                return local ?? (local = (Q3Trigger)Build(null));
            }
        }

        internal DateTime? FinalFireTimeUtc { get { return Utc(Current.FinalFireTimeUtc); } }
        internal bool HasMillisecondPrecision { get { return Current.HasMillisecondPrecision; } }

        internal DateTime? ComputeFirstFireTimeUtc()
        {
            local = (Q3Trigger)Build(null);
            return Utc(local.ComputeFirstFireTimeUtc(null));
        }

        internal DateTime? GetFireTimeAfter(DateTime? afterTime)
        {
            return Utc(Current.GetFireTimeAfter(afterTime.HasValue ? new DateTimeOffset(afterTime.Value.ToUniversalTime()) : (DateTimeOffset?)null));
        }

        internal bool GetMayFireAgain() { return Current.GetMayFireAgain(); }
        internal DateTime? GetNextFireTimeUtc() { return Utc(Current.GetNextFireTimeUtc()); }
        internal DateTime? GetPreviousFireTimeUtc() { return Utc(Current.GetPreviousFireTimeUtc()); }
        internal void Triggered() { Current.Triggered(null); }
        internal void UpdateAfterMisfire() { Current.UpdateAfterMisfire(null); }
        internal void UpdateWithNewCalendar(TimeSpan misfireThreshold) { Current.UpdateWithNewCalendar(null, misfireThreshold); }

        internal bool ValidateMisfireInstruction(int misfireInstruction)
        {
            try
            {
                ((Q3::Quartz.Impl.Triggers.AbstractTrigger)Build(null)).MisfireInstruction = misfireInstruction;
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        private static DateTime? Utc(DateTimeOffset? time)
        {
            return time.HasValue ? time.Value.UtcDateTime : (DateTime?)null;
        }
    }
}
