/*
 * Represents a time span between a start and a stop time, each with its own TimeSpan offset,
 * tagged with a PeriodRange. Periods built by the constructors are marked user defined, while
 * AllDataAvailable builds a fresh, very wide period marked as covering all data. Equals,
 * GetHashCode and Clone work over the same values, so a clone compares equal to its source.
 */
using System;
using System.Globalization;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
    public class Period : IPeriod, ICloneable
    {
        public Period(DateTime startTime, DateTime stopTime)
        {
            StartTime = startTime;
            StopTime = stopTime;
            // Every constructed period starts as user defined. AllDataAvailable and Clone
            // overwrite Range afterwards.
            Range = PeriodRange.RangeUserDefined;
        }

        public Period(DateTime startTime, TimeSpan startTimeOffset, DateTime stopTime, TimeSpan stopTimeOffset)
            : this(startTime, stopTime)
        {
            StartTimeOffset = startTimeOffset;
            StopTimeOffset = stopTimeOffset;
        }

        /// <summary>
        /// Gets a period describing all available data from minvalue to maxvalue.
        /// </summary>
        public static IPeriod AllDataAvailable
        {
            get
            {
                // A new instance is returned on each read, so changing the result does not affect
                // later callers. The offsets are the extreme TimeSpan values.
                IPeriod p = new Period(MinStartTime, MinStartTimeOffset, MaxStopTime, MaxStopTimeOffset);
                p.Range = PeriodRange.RangeAllDataAvailable;

                return p;
            }
        }

        public DateTime StartTime { get; set; }

        public TimeSpan StartTimeOffset { get; set; }

        public DateTime StopTime { get; set; }

        public TimeSpan StopTimeOffset { get; set; }

        /// <summary>
        /// Stop minus start, ignoring both offsets. For example, 10:00 to 12:30 gives 2:30, and a
        /// stop before the start gives a negative span.
        /// </summary>
        public TimeSpan Duration
        {
            get { return StopTime - StartTime; }
        }

        public PeriodRange Range { get; set; }

        private static DateTime MinStartTime
        {
            get
            {
                return new DateTime(1900, 1, 1);
            }
        }

        private static DateTime MaxStopTime
        {
            get
            {
                return new DateTime(9000, 1, 1);
            }
        }

        private static TimeSpan MinStartTimeOffset
        {
            get { return TimeSpan.MinValue; }
        }

        private static TimeSpan MaxStopTimeOffset
        {
            get { return TimeSpan.MaxValue; }
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Any IPeriod implementation can compare equal, not only Period, provided all four
            // time values and the range match.
            var other = obj as IPeriod;
            if (other == null)
            {
                return false;
            }
            return other.StartTime.Equals(StartTime) && other.StartTimeOffset.Equals(StartTimeOffset) &&
                   other.StopTime.Equals(StopTime) && other.StopTimeOffset.Equals(StopTimeOffset) && other.Range == Range;
        }

        /// <summary>
        /// The offsets are left out of the hash. This stays consistent with Equals, because periods
        /// equal there also share start, stop and range.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = StartTime.GetHashCode();
            hashCode = (hashCode*397) ^ StopTime.GetHashCode();
            hashCode = (hashCode*397) ^ Range.GetHashCode();
            return hashCode;
        }

        public object Clone()
        {
            // The four-argument constructor resets Range to user defined, so the original Range
            // has to be copied back on the next line.
            var clone = new Period(StartTime, StartTimeOffset, StopTime, StopTimeOffset);
            clone.Range = Range;
            return clone;
        }

        public override string ToString()
        {
            // The range is written with the "G" format, which gives its enum name. The times are
            // formatted with the current culture.
            return string.Format(CultureInfo.CurrentCulture, "{0} - {1} ({2})", StartTime, StopTime, Range.ToString("G"));
        }
    }
}
