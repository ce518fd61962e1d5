using System.Collections.Generic;

using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Tables;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
    /// <summary>
    /// Cache interface for DataManager2.
    /// </summary>
    public interface ICache
    {
        /// <summary>
        /// Gets list of cached channels.
        /// </summary>
        IList<CombinedChannelInfo> CachedChannels { get; }

        /// <summary>
        /// Gets list of cached periods.
        /// </summary>
        IList<IPeriod> CachedPeriods { get; }

        /// <summary>
        /// Removes all caching data from memory.
        /// </summary>
        void ClearCache();
    }
}
