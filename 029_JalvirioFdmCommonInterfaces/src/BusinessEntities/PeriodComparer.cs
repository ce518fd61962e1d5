/*
 * Orders periods by start time, falling back to stop time only when the start times are equal.
 */
using System.Collections.Generic;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
    /// <summary>
    /// A custom comparer for comparing two periods.
    /// </summary>
    public class PeriodComparer : IComparer<IPeriod>
    {
        public int Compare(IPeriod x, IPeriod y)
        {
            //Test startTime
            if (x.StartTime < y.StartTime)
            {
                return -1;
            }

            if (x.StartTime > y.StartTime)
            {
                return 1;
            }

            // Start times match here, so the period with the earlier stop sorts first.
            if (x.StopTime < y.StopTime)
            {
                return -1;
            }

            if (x.StopTime > y.StopTime)
            {
                return 1;
            }

            // The same start and stop gives zero, even for distinct period objects.
            return 0;
        }
    }
}
