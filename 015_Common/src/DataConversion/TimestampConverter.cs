/*
 * Rounds a time offset up, away from zero, to a whole multiple of a step chosen by the analysis
 * type. RoundOffset maps the type to a step and hands both to RoundOffsetInternal. That method
 * rounds the offset's magnitude by ceiling division in ticks and then puts the sign back. A zero
 * offset, or a type the switch does not list, comes back unchanged.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.DataConversion
{
    using System;

    using Jalvirio.Fdm.Common.Interfaces.Enums;

    public static class TimestampConverter
    {
        /// <summary>
        /// Rounds the given timestamp offset to the next larger aggregation type interval (e.g. 1 year -> next day, 10 seconds -> next minute, 23 minutes -> next 30 minutes interval)
        /// </summary>
        /// <param name="originalOffset">The original offset.</param>
        /// <param name="analysisType">Type of the analysis.</param>
        /// <returns></returns>
        public static TimeSpan RoundOffset(TimeSpan originalOffset, AnalysisType analysisType)
        {
            // Zero is returned as is for every analysis type, before any step is chosen.
            if (originalOffset == TimeSpan.Zero)
            {
                return originalOffset;
            }

            switch (analysisType)
            {
                // Yearly and Monthly both use a one-day step, so long offsets are rounded only to
                // whole days.
                case AnalysisType.Yearly:
                    return RoundOffsetInternal(originalOffset, new TimeSpan(1, 0, 0, 0));
                case AnalysisType.Monthly:
                    return RoundOffsetInternal(originalOffset, new TimeSpan(1, 0, 0, 0));
                case AnalysisType.Weekly:
                    return RoundOffsetInternal(originalOffset, new TimeSpan(7, 0, 0, 0));
                case AnalysisType.Daily:
                    return RoundOffsetInternal(originalOffset, new TimeSpan(1, 0, 0, 0));
                case AnalysisType.HalfDay:
                    return RoundOffsetInternal(originalOffset, new TimeSpan(0, 12, 0, 0));
                case AnalysisType.Hour6:
                    return RoundOffsetInternal(originalOffset, new TimeSpan(0, 8, 0, 0));
                case AnalysisType.Hour4:
                    return RoundOffsetInternal(originalOffset, new TimeSpan(0, 6, 0, 0));
                case AnalysisType.Hour3:
                    return RoundOffsetInternal(originalOffset, new TimeSpan(0, 4, 0, 0));
                case AnalysisType.Hour2:
                    return RoundOffsetInternal(originalOffset, new TimeSpan(0, 3, 0, 0));
                case AnalysisType.Hour1:
                    return RoundOffsetInternal(originalOffset, new TimeSpan(0, 2, 0, 0));
                case AnalysisType.Min30:
                    return RoundOffsetInternal(originalOffset, new TimeSpan(0, 1, 0, 0));
                case AnalysisType.Min15:
                    return RoundOffsetInternal(originalOffset, new TimeSpan(0, 0, 30, 0));
                case AnalysisType.TenMinutesAndFifteenSeconds:
                    return RoundOffsetInternal(originalOffset, new TimeSpan(0, 0, 15, 0));
                case AnalysisType.Min10:
                    return RoundOffsetInternal(originalOffset, new TimeSpan(0, 0, 10, 0));
                case AnalysisType.Min5:
                    return RoundOffsetInternal(originalOffset, new TimeSpan(0, 0, 5, 0));
                case AnalysisType.Min4:
                    return RoundOffsetInternal(originalOffset, new TimeSpan(0, 0, 4, 0));
                case AnalysisType.Min3:
                    return RoundOffsetInternal(originalOffset, new TimeSpan(0, 0, 3, 0));
                case AnalysisType.DoubleMinute:
                    return RoundOffsetInternal(originalOffset, new TimeSpan(0, 0, 2, 0));
                case AnalysisType.Minute:
                    return RoundOffsetInternal(originalOffset, new TimeSpan(0, 0, 1, 0));

                // Types without a step leave the offset unrounded.
                default:
                    return originalOffset;
            }
        }

        private static TimeSpan RoundOffsetInternal(TimeSpan originalOffset, TimeSpan minimumOffset)
        {
            // Rounding works on the magnitude so that a negative offset is also rounded further
            // from zero. For example, -10 seconds with a one-minute step becomes -1 minute rather
            // than zero. TimeSpan.Negate throws OverflowException for TimeSpan.MinValue.
            bool negativeOffset = false;

            if (originalOffset.Ticks < 0)
            {
                originalOffset = originalOffset.Negate();
                negativeOffset = true;
            }

            long originalOffsetTicks = originalOffset.Ticks;
            long minimumOffsetTicks = minimumOffset.Ticks;
            // Adding step - 1 before the integer division turns it into a ceiling, so an exact
            // multiple stays put. Example: 23 minutes is 13,800,000,000 ticks and a 30-minute step
            // is 18,000,000,000 ticks; (13,800,000,000 + 17,999,999,999) / 18,000,000,000 = 1,
            // giving 30 minutes, while 30 minutes itself also gives 1.
            long newOffsetCount = (originalOffsetTicks + minimumOffsetTicks - 1) / minimumOffsetTicks;
            // Scales the count of steps back to ticks.
            long newOffset = newOffsetCount * minimumOffsetTicks;

            TimeSpan newOffsetTimeSpan = new TimeSpan(newOffset);

            // Restores the sign taken off above.
            if (negativeOffset)
            {
                newOffsetTimeSpan = newOffsetTimeSpan.Negate();
            }

            return newOffsetTimeSpan;
        }
    }
}
