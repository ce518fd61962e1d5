using System;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
    /// <summary>
    /// Helpers for the DataManager.
    /// </summary>
    public static class DataManagerHelper
    {
        /// <summary>
        /// Calculates the minimal distance in seconds between 2 data points for reports
        /// </summary>
        /// <param name="visibleTimeSpan">The visible time span</param>
        /// <param name="visiblePixels">The visible pixels</param>
        /// <returns>The minimal distance</returns>
        public static TimeSpan CalculateMinimumDistanceForReports(IPeriod visibleTimeSpan, int visiblePixels)
        {
            if (visiblePixels == 0)
            {
                return TimeSpan.MaxValue;
            }
            return TimeSpan.FromMilliseconds((visibleTimeSpan.Duration.TotalMilliseconds * 2) / visiblePixels);
        }
    }
}
