/*
 * Names the preset period ranges for display and finds the preset that fits inside a given period.
 * GetPeriodDescription turns a PeriodRange into a label read from the shared user-interface
 * resources. NextShorterPeriodRange compares a period's stop time with its start time plus each
 * preset length, from a year down to 15 minutes. The two methods share only the PeriodRange values
 * and keep no state.
 */
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.PeriodSelector
{
    using Jalvirio.Fdm.Common.Resources.SharedUserInterface;

    public static class PeriodDescription
    {
        /// <summary>
        /// Any PeriodRange value without a case here gets an empty string, so the caller receives a
        /// blank label rather than an exception.
        /// </summary>
        public static string GetPeriodDescription(PeriodRange range)
        {
            switch (range)
            {
                case PeriodRange.RangeUserDefined:
                    return Resources.Str_RangeUserDefinded;
                case PeriodRange.RangeAllDataAvailable:
                    return Resources.Str_RangeAllDataAvailable;
                case PeriodRange.Year:
                    return Resources.Str_Range1Year;
                case PeriodRange.HalfYear:
                    return Resources.Str_Range6Months;
                case PeriodRange.Quarter:
                    return Resources.Str_Range3Months;
                case PeriodRange.Month:
                    return Resources.Str_Range1Month;
                case PeriodRange.Last3Weeks:
                    return Resources.Str_Range3Weeks;
                case PeriodRange.Last14Days:
                    return Resources.Str_Range2Weeks;
                case PeriodRange.LastWeek:
                    return Resources.Str_Range1Week;
                case PeriodRange.Last144Hours:
                    return Resources.Str_Range6Days;
                case PeriodRange.Last120Hours:
                    return Resources.Str_Range5Days;
                case PeriodRange.Last96Hours:
                    return Resources.Str_Range4Days;
                case PeriodRange.Last72Hours:
                    return Resources.Str_Range3Days;
                case PeriodRange.Last48Hours:
                    return Resources.Str_Range2Days;
                case PeriodRange.LastDay:
                    return Resources.Str_Range1Day;
                case PeriodRange.Last16Hours:
                    return Resources.Str_Range16Hours;
                case PeriodRange.Last12Hours:
                    return Resources.Str_Range12Hours;
                case PeriodRange.Last8Hours:
                    return Resources.Str_Range8Hours;
                case PeriodRange.Last6Hours:
                    return Resources.Str_Range6Hours;
                case PeriodRange.Last4Hours:
                    return Resources.Str_Range4Hours;
                case PeriodRange.Last2Hours:
                    return Resources.Str_Range2Hours;
                case PeriodRange.LastHour:
                    return Resources.Str_Range1Hour;
                case PeriodRange.Last30Minutes:
                    return Resources.Str_Range30Minutes;
                case PeriodRange.Last15Minutes:
                    return Resources.Str_Range15Minutes;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns the longest preset that is strictly shorter than the period. The tests run from
        /// longest to shortest and stop at the first one whose length the span exceeds. A 10-day
        /// period exceeds 7 days but not 14, so it gives LastWeek. A period of exactly one day does
        /// not exceed start plus one day, so it drops to Last16Hours.
        /// </summary>
        public static PeriodRange NextShorterPeriodRange(IPeriod period)
        {
            // A null period gives the same result as a period too short for any preset.
            if (period == null)
            {
                return PeriodRange.RangeUserDefined;
            }

            // Year and month steps use calendar arithmetic, so their length depends on the start
            // date. AddMonths clamps to the last day of the target month, so starting on day 31
            // lands on day 30 when the next month has 30 days.
            if (period.StopTime > period.StartTime.AddYears(1))
            {
                return PeriodRange.Year;
            }
            if (period.StopTime > period.StartTime.AddMonths(6))
            {
                return PeriodRange.HalfYear;
            }
            if (period.StopTime > period.StartTime.AddMonths(3))
            {
                return PeriodRange.Quarter;
            }
            if (period.StopTime > period.StartTime.AddMonths(1))
            {
                return PeriodRange.Month;
            }

            // A 25-day span fails the one-month test above but exceeds 21 days, so it yields
            // Last3Weeks.
            if (period.StopTime > period.StartTime.AddDays(3*7))
            {
                return PeriodRange.Last3Weeks;
            }
            if (period.StopTime > period.StartTime.AddDays(2*7))
            {
                return PeriodRange.Last14Days;
            }
            if (period.StopTime > period.StartTime.AddDays(7))
            {
                return PeriodRange.LastWeek;
            }

            // These hour-named presets are tested in whole days. AddDays(6) adds exactly the 144
            // hours of the name, and the same holds for 120, 96, 72 and 48 hours.
            if (period.StopTime > period.StartTime.AddDays(6))
            {
                return PeriodRange.Last144Hours;
            }
            if (period.StopTime > period.StartTime.AddDays(5))
            {
                return PeriodRange.Last120Hours;
            }
            if (period.StopTime > period.StartTime.AddDays(4))
            {
                return PeriodRange.Last96Hours;
            }
            if (period.StopTime > period.StartTime.AddDays(3))
            {
                return PeriodRange.Last72Hours;
            }
            if (period.StopTime > period.StartTime.AddDays(2))
            {
                return PeriodRange.Last48Hours;
            }
            if (period.StopTime > period.StartTime.AddDays(1))
            {
                return PeriodRange.LastDay;
            }

            // No preset lies between 16 and 24 hours, so a 20-hour period yields Last16Hours.
            if (period.StopTime > period.StartTime.AddHours(16))
            {
                return PeriodRange.Last16Hours;
            }
            if (period.StopTime > period.StartTime.AddHours(12))
            {
                return PeriodRange.Last12Hours;
            }
            if (period.StopTime > period.StartTime.AddHours(8))
            {
                return PeriodRange.Last8Hours;
            }
            if (period.StopTime > period.StartTime.AddHours(6))
            {
                return PeriodRange.Last6Hours;
            }
            if (period.StopTime > period.StartTime.AddHours(4))
            {
                return PeriodRange.Last4Hours;
            }
            if (period.StopTime > period.StartTime.AddHours(2))
            {
                return PeriodRange.Last2Hours;
            }
            if (period.StopTime > period.StartTime.AddHours(1))
            {
                return PeriodRange.LastHour;
            }
            if (period.StopTime > period.StartTime.AddMinutes(30))
            {
                return PeriodRange.Last30Minutes;
            }
            if (period.StopTime > period.StartTime.AddMinutes(15))
            {
                return PeriodRange.Last15Minutes;
            }

            // Reached for spans of 15 minutes or less, including zero and periods whose stop time
            // is before their start.
            return PeriodRange.RangeUserDefined;
        }
    }
}
