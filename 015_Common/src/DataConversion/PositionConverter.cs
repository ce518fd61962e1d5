/*
 * Maps linearly between row indices and timestamps within a period, with row 0 at the start time
 * and row RowCount - 1 at the end time. The two methods are inverses up to rounding, and neither
 * clamps its input, so rows or timestamps outside the range map outside it.
 */
using System;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.BusinessEntities.DataConversion
{
	public class PositionConverter
	{
		public PositionConverter(IPeriod range, int rowCount)
		{
			Range = range;
			RowCount = rowCount;
		}

		public IPeriod Range { get; private set; }

		public int RowCount { get; private set; }

		public DateTime CalculateTimestampFromRowPosition(int row)
		{
			if (RowCount == 0)
			{
				throw new ArgumentException("row");
			}

			if (RowCount == 1)
			{
				return Range.StartTime;
			}

			double rowPosition = row;

			// Example: with RowCount 5 and an 8-hour range, row 2 gives a ratio of 0.5 and a
			// timestamp of start plus 4 hours.
			double rowRatio = rowPosition/(RowCount - 1);

			double timeSpanToSampleTimeSpanRatio = Range.Duration.TotalMilliseconds;

			double time = timeSpanToSampleTimeSpanRatio*rowRatio;

			return Range.StartTime.AddMilliseconds(time);
		}

		public int CalculateRowPositionFromTimestamp(DateTime timestamp)
		{
			if (RowCount == 0)
			{
				throw new ArgumentException("row");
			}

			// A zero-length range maps every timestamp to row 0 instead of dividing by a zero
			// duration.
			if (Range.Duration == TimeSpan.Zero)
			{
				return 0;
			}
			double timeSpanInMs = Range.Duration.TotalMilliseconds;
			double difference = (timestamp - Range.StartTime).TotalMilliseconds;

			double ratio = difference/timeSpanInMs;

			double numberOfvisibleRows = (RowCount - 1)*ratio;

			// Math.Round sends midpoints to the nearest even integer, so 2.5 becomes row 2 and 3.5
			// becomes row 4.
			return (int) Math.Round(numberOfvisibleRows);
		}
	}
}
