using System;
using Jalvirio.Fdm.Automatic.WindowsService.Database;
using Jalvirio.Fdm.Automatic.WindowsService.Schedule;
using Xunit;

namespace Fdm.Tests.FdmService
{
  // The first fire time the scheduler reports for each trigger period, as the service schedules a job read from the database.
  public class FdmAutomaticJobSchedulerTests
  {
    // No database is configured here: the adapter stays unconnected, which the scheduler doesn't need.
    private static readonly FdmAutomaticJobScheduler Scheduler = new FdmAutomaticJobScheduler(new FdmDatabaseAdapter());

    private static DateTime FirstFire(TriggerSettings trigger)
    {
      DateTime? first = Scheduler.StartJob(new JobSettings { Name = Guid.NewGuid().ToString(), Typ = typeof(FdmAutomaticQuartzJob) }, trigger);
      Assert.True(first.HasValue, "the trigger was not scheduled");
      return first.Value;
    }

    [Fact]
    public void MinutelyFiresOnTheNextIntervalBoundary()
    {
      DateTime first = FirstFire(new TriggerSettings { EventPeriod = EventPeriod.Minutely, Interval = 5 });
      Assert.Equal(0, first.Minute % 5);
      Assert.InRange(first - DateTime.Now, TimeSpan.Zero, TimeSpan.FromMinutes(5));
    }

    [Fact]
    public void DailyStartsTodayAtTheGivenTime()
    {
      // As written: the trigger starts today at hour:minute, so a time already past fires at once (misfire).
      DateTime first = FirstFire(new TriggerSettings { EventPeriod = EventPeriod.Daily, Hour = 6, Min = 30 });
      Assert.Equal(DateTime.Today.AddHours(6).AddMinutes(30), first);
    }

    [Fact]
    public void HourlyStartsTodayAtTheGivenTime()
    {
      DateTime first = FirstFire(new TriggerSettings { EventPeriod = EventPeriod.Hourly, Interval = 2, Hour = 13, Min = 10 });
      Assert.Equal(DateTime.Today.AddHours(13).AddMinutes(10), first);
    }

    [Fact]
    public void WeeklyCountsItsDaysFromMonday()
    {
      DateTime first = FirstFire(new TriggerSettings { EventPeriod = EventPeriod.Weekly, Day = 6, Hour = 7, Min = 0 });
      Assert.Equal(DayOfWeek.Sunday, first.DayOfWeek);
      Assert.Equal(new TimeSpan(7, 0, 0), first.TimeOfDay);
    }

    [Theory]
    [InlineData((short)MonthDayKeys.FirstSaterdayOfMonth, DayOfWeek.Saturday)]
    [InlineData((short)MonthDayKeys.FirstMondayOfMonth, DayOfWeek.Monday)]
    public void MonthlyFirstWeekdayFallsInTheFirstWeek(short day, DayOfWeek weekday)
    {
      DateTime first = FirstFire(new TriggerSettings { EventPeriod = EventPeriod.Monthly, Day = day, Hour = 8, Min = 15 });
      Assert.Equal(weekday, first.DayOfWeek);
      Assert.InRange(first.Day, 1, 7);
    }

    [Fact]
    public void MonthlyLastDayFiresOnTheMonthsLastDay()
    {
      DateTime first = FirstFire(new TriggerSettings { EventPeriod = EventPeriod.Monthly, Day = (short)MonthDayKeys.LastDayOfMonth, Hour = 23, Min = 0 });
      Assert.Equal(DateTime.DaysInMonth(first.Year, first.Month), first.Day);
    }

    [Fact]
    public void MonthlyDayOfMonthFollowsTheWeekdayKeys()
    {
      // Day values after the eight MonthDayKeys name the day of month: 7 + 15 is the 15th.
      DateTime first = FirstFire(new TriggerSettings { EventPeriod = EventPeriod.Monthly, Day = 7 + 15, Hour = 12, Min = 0 });
      Assert.Equal(15, first.Day);
    }

    [Fact]
    public void QuarterlyFiresInTheFirstMonthOfAQuarter()
    {
      DateTime first = FirstFire(new TriggerSettings { EventPeriod = EventPeriod.Quarterly, Day = (short)MonthDayKeys.LastDayOfMonth, Hour = 1, Min = 0 });
      Assert.Contains(first.Month, new[] { 1, 4, 7, 10 });
      Assert.Equal(DateTime.DaysInMonth(first.Year, first.Month), first.Day);
    }

    [Fact]
    public void YearlyFiresOnTheFirstOfTheGivenMonth()
    {
      DateTime first = FirstFire(new TriggerSettings { EventPeriod = EventPeriod.Yearly, Month = 3, Hour = 0, Min = 5 });
      Assert.Equal(new DateTime(first.Year, 3, 1, 0, 5, 0), first);
    }
  }
}
