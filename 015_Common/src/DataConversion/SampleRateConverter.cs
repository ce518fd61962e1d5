/*
 * Turns either a measured period with a measurement count, or an analysis type, into a time
 * between samples in milliseconds. The first overload divides the period's length by the count.
 * The second picks a fixed interval from a switch over the analysis type and returns its length in
 * milliseconds, or NaN for a type the switch does not list. The two overloads share no state and
 * can be called in any order.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.DataConversion
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.Enums;

    public static class SampleRateConverter
    {
        /// <summary>
        /// Calculates the sample rate in milliseconds between measurements over a time frame.
        /// </summary>
        /// <param name="count">Count of the measurements.</param>
        /// <param name="measurementRange">Start and stop time of the measured period.</param>
        /// <returns><see cref="double"/> representing the time between measurements in milliseconds.</returns>
        public static double GetSampleRate(long count, IPeriod measurementRange)
        {
            // A stop time earlier than the start time gives a negative span, and so a negative
            // rate.
            TimeSpan timeSpan = measurementRange.StopTime - measurementRange.StartTime;
            // The long count is widened to double, so a count of zero throws nothing: it yields
            // positive or negative infinity, or NaN when the span is also zero. Example: a
            // one-hour period with 60 measurements gives 3,600,000 / 60 = 60,000 ms.
            var sampleRate = timeSpan.TotalMilliseconds / count;

            return sampleRate;
        }

        /// <summary>
        /// Gets the sample rate in milliseconds for the defined <paramref name="analysisType"/>    
        /// </summary>
        /// <param name="analysisType">The analysis type.</param>
        /// <returns><see cref="double"/> representing the time between measurements in milliseconds.</returns>
        public static double GetSampleRate(AnalysisType analysisType)
        {
            // Left unassigned here; every listed case assigns it and the default returns early, so
            // it is always set when read below.
            TimeSpan timeSpan;

            // test for analysis type of record ID
            switch (analysisType)
            {
                // Yearly and Monthly use fixed lengths of 365 and 31 days, whatever the calendar
                // year or month.
                case AnalysisType.Yearly:
                    timeSpan = new TimeSpan(365, 0, 0, 0);
                    break;
                case AnalysisType.Monthly:
                    timeSpan = new TimeSpan(31, 0, 0, 0);
                    break;
                case AnalysisType.Weekly:
                    timeSpan = new TimeSpan(7, 0, 0, 0);
                    break;
                case AnalysisType.Daily:
                    timeSpan = new TimeSpan(1, 0, 0, 0);
                    break;
                case AnalysisType.HalfDay:
                    timeSpan = new TimeSpan(0, 12, 0, 0);
                    break;
                case AnalysisType.Hour6:
                    timeSpan = new TimeSpan(0, 8, 0, 0);
                    break;
                case AnalysisType.Hour4:
                    timeSpan = new TimeSpan(0, 6, 0, 0);
                    break;
                case AnalysisType.Hour3:
                    timeSpan = new TimeSpan(0, 4, 0, 0);
                    break;
                case AnalysisType.Hour2:
                    timeSpan = new TimeSpan(0, 3, 0, 0);
                    break;
                case AnalysisType.Hour1:
                    timeSpan = new TimeSpan(0, 2, 0, 0);
                    break;
                case AnalysisType.Min30:
                    timeSpan = new TimeSpan(0, 1, 0, 0);
                    break;
                case AnalysisType.Min15:
                    timeSpan = new TimeSpan(0, 0, 30, 0);
                    break;
                case AnalysisType.TenMinutesAndFifteenSeconds:
                    timeSpan = new TimeSpan(0, 0, 15, 0);
                    break;
                case AnalysisType.Min10:
                    timeSpan = new TimeSpan(0, 0, 10, 0);
                    break;
                case AnalysisType.Min5:
                    timeSpan = new TimeSpan(0, 0, 5, 0);
                    break;
                case AnalysisType.Min4:
                    timeSpan = new TimeSpan(0, 0, 4, 0);
                    break;
                case AnalysisType.Min3:
                    timeSpan = new TimeSpan(0, 0, 3, 0);
                    break;
                case AnalysisType.DoubleMinute:
                    timeSpan = new TimeSpan(0, 0, 2, 0);
                    break;
                case AnalysisType.Minute:
                    timeSpan = new TimeSpan(0, 0, 1, 0);
                    break;

                // Callers must test the result with double.IsNaN, since NaN compares unequal to
                // every value, itself included.
                default:
                    return Double.NaN;
            }

            // Example: Daily gives one day, 24 × 60 × 60 × 1000 = 86,400,000 ms.
            return timeSpan.TotalMilliseconds;
        }
    }
}
