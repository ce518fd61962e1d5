using System.Collections.Generic;
using Jalvirio.Fdm.Common.BusinessEntities.Tables;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
    /// <summary>
    /// Calculation of the necessary loading information for <see cref="IMeasurement"/> data.
    /// </summary>
    public class MeasurementCacheLoadInfo : CacheLoadInfoBase
    {
        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="MeasurementCacheLoadInfo"/> class.
        /// </summary>
        /// <param name="cache">The cache to check.</param>
        /// <param name="requiredChannelInfo">All required channels.</param>
        /// <param name="requiredTimeSlots">All required timeslots.</param>
        public MeasurementCacheLoadInfo(ICache cache, IEnumerable<CombinedChannelInfo> requiredChannelInfo, IList<IPeriod> requiredTimeSlots)
            : base(cache, requiredChannelInfo, requiredTimeSlots)
        {
        }
        #endregion
    }
}
