namespace Jalvirio.Fdm.Common.BusinessEntities.Probenehmer
{
    using System;
    using System.Collections;

    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;

    /// <summary>
    /// Compares two ILogbook's.
    /// </summary>
    public class LogbookComparer : IComparer
    {
        /// <summary>
        /// Compares two <see cref="ILogbook"/> objects and returns a value indicating whether one is less than, equal to, or greater than the other.
        /// </summary>
        /// <param name="x1">The first <see cref="ILogbook"/> to compare.</param>
        /// <param name="y1">The second <see cref="ILogbook"/> to compare.</param>
        /// <returns>A signed integer that indicates the relative values of <c>x</c> and <c>y</c>, as shown in the following table.
        /// Value Meaning Less than zero <c>x</c> is less than <c>y</c>. Zero <c>x</c> equals <c>y</c>. Greater than zero <c>x</c> is greater than <c>y</c>.</returns>
        public int Compare(object x1, object y1)
        {
            var x = (ILogbook)x1;
            var y = (ILogbook)y1;

            if (x == null && y == null)
            {
                return 0;
            }

            if (x == null)
            {
                return -1;
            }

            if (y == null)
            {
                return 1;
            }

            int difference = DateTime.Compare(x.Timestamp, y.Timestamp);
            if (difference != 0)
            {
                return difference;
            }

            if (!x.DaylightSavingTime && y.DaylightSavingTime)
            {
                return 1;
            }

            if (x.DaylightSavingTime && !y.DaylightSavingTime)
            {
                return -1;
            }

            return x.DatabaseId.CompareTo(y.DatabaseId);
        }
    }
}
