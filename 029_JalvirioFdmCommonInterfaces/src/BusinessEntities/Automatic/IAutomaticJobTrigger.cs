/*
 * Defines when an automatic job is triggered: the kind of period, the start day of the month or
 * week, and an IAutomaticJobTrigger that holds the period together with an interval and a month,
 * day, hour, minute and second, each as a short.
 */
using System;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic
{
    /// <summary>
    /// Values follow declaration order, from Minutely = 0 to WaitForExtern = 15, so inserting or
    /// moving a member shifts the numeric value of every member after it.
    /// </summary>
    public enum AutomaticTriggerTimeEvents : short
    {
        Minutely,
        Hourly,
        Daily,
        Weekly,
        Monthly,
        Extern,
        Yearly,
        Quarterly,
        AfterScanJob,
        Every_Device_Communication,
        FixedTimeJob,
        IntervalJob,
        Manuel,
        ONEVENT,
        OnDemand,
        WaitForExtern
    }

    public enum AutomaticTriggerStartMonthDay : short
    {
        /// <summary>
        /// FirstInMonth is 0 and LastInMonth is 1, so each numbered day has the value day + 1; for
        /// example, _15 is 16 and _31 is 32.
        /// </summary>
        FirstInMonth,
        LastInMonth,
        _1,
        _2,
        _3,
        _4,
        _5,
        _6,
        _7,
        _8,
        _9,
        _10,
        _11,
        _12,
        _13,
        _14,
        _15,
        _16,
        _17,
        _18,
        _19,
        _20,
        _21,
        _22,
        _23,
        _24,
        _25,
        _26,
        _27,
        _28,
        _29,
        _30,
        _31
    }

    public enum AutomaticTriggerStartWeekDay : short
    {
        /// <summary>
        /// Monday is 0 through Sunday at 6, unlike System.DayOfWeek where Sunday is 0 and Monday is
        /// 1, so a plain cast between the two shifts every day.
        /// </summary>
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saterday,
        Sunday
    }

    public interface IAutomaticJobTrigger : IAutomaticEntity, IEquatable<IAutomaticJobTrigger>, ICloneable
    {
        AutomaticTriggerTimeEvents EventPeriod { get; set; }

        short Interval { get; set; }

        short Month { get; set; }

        short Day { get; set; }

        short Hour { get; set; }

        short Min { get; set; }

        short Sec { get; set; }
    }
}
