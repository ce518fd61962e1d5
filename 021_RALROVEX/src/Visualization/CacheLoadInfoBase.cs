using System.Collections.Generic;
using Jalvirio.Fdm.Common.BusinessEntities.Tables;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
    /// <summary>
    /// Calculation of the necessary loading information since the last time the cache was used.
    /// </summary>
    /// <remarks>
    /// Keeps information lists about 
    /// - the missing timeslots
    /// - the missing channels
    /// - if the complete cache must be cleared (is necessary if other timeslots are required than the one that are in cache)
    /// </remarks>
    public abstract class CacheLoadInfoBase
    {
        private readonly IList<IPeriod> _requiredTimeSlots;

        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="CacheLoadInfoBase" /> class.
        /// </summary>
        /// <param name="cache">The cache to check.</param>
        /// <param name="requiredChannelInfo">All required channels.</param>
        /// <param name="requiredTimeSlots">All required timeslots.</param>
        protected CacheLoadInfoBase(ICache cache, IEnumerable<CombinedChannelInfo> requiredChannelInfo, IList<IPeriod> requiredTimeSlots)
        {
            ChannelsToLoad = new List<CombinedChannelInfo>();
            TimeslotsToLoad = new List<IPeriod>();

            Cache = cache;
            RequiredChannelInfo = requiredChannelInfo;
            _requiredTimeSlots = requiredTimeSlots;

            CalculateCacheLoadInfoBase();
        }
        #endregion

        #region Properties

        /// <summary>
        /// The channels to load;
        /// </summary>
        public IList<CombinedChannelInfo> ChannelsToLoad { get; private set; }

        /// <summary>
        /// The timeslots to load.
        /// </summary>
        public IList<IPeriod> TimeslotsToLoad { get; private set; }

        /// <summary>
        /// true, if the complete cache must be cleared
        /// </summary>
        public bool IsClearCacheNecessary { get; private set; }

        /// <summary>
        /// true, if loading is necessary
        /// </summary>
        public bool IsLoadingNecessary
        {
            get
            {
                return ChannelsToLoad.Count > 0 && TimeslotsToLoad.Count > 0;
            }
        }

        /// <summary>
        /// The last used cache.
        /// </summary>
        protected ICache Cache { get; private set; }

        /// <summary>
        /// All required channels.
        /// </summary>
        protected IEnumerable<CombinedChannelInfo> RequiredChannelInfo { get; private set; }
        #endregion

        #region Method overrides
        /// <summary>
        /// Checks inheritor specific conditions
        /// </summary>
        protected virtual void PostCalculateCacheLoadInfo()
        {
        }

        /// <summary>
        /// Checks inheritor specific conditions in case of a force reload
        /// </summary>
        protected virtual void PostForceReload()
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Indicates that all required information must be (re-)loaded from database..
        /// </summary>
        /// <remarks>
        /// Sets IsClearCacheNecessary, TimeslotsToLoad, ChannelsToLoad accordingly
        /// </remarks>
        protected void ForceReload()
        {
            IsClearCacheNecessary = true;

            TimeslotsToLoad = _requiredTimeSlots;

            ChannelsToLoad.Clear();
            foreach (var info in RequiredChannelInfo)
            {
                ChannelsToLoad.Add(info);
            }

            PostForceReload();
        }

        private void CalculateCacheLoadInfoBase()
        {
            var cachedChannels = Cache.CachedChannels;

            // Detect new channels that are not yet in cache.
            foreach (var info in RequiredChannelInfo)
            {
                if (!Contains(cachedChannels, info) && !Contains(ChannelsToLoad, info))
                {
                    ChannelsToLoad.Add(info);
                }
            }

            var cachedPeriods = Cache.CachedPeriods;
            // No Periods in cache? => force reload!
            if (Cache.CachedPeriods.Count == 0)
            {
                ForceReload();
                return;
            }

            var firstRequiredPeriod = _requiredTimeSlots[0];
            var firstCachedPeriod = cachedPeriods[0];

            // Not all the time needed in cache? => force reload!
            if (firstRequiredPeriod.StartTime < firstCachedPeriod.StartTime
                || firstCachedPeriod.StopTime < firstRequiredPeriod.StopTime)
            {
                ForceReload();
                return;
            }

            {
                if (_requiredTimeSlots.Count > cachedPeriods.Count)
                {
                    ForceReload();
                    return;
                }

                // Detect new periods that are not yet in cache.

                for (var i = 1; i < _requiredTimeSlots.Count; i++)
                {
                    var cachedTimeslot = cachedPeriods[i];
                    var requiredTimeslot = _requiredTimeSlots[i];

                    if (cachedTimeslot.StartTime != requiredTimeslot.StartTime
                        || cachedTimeslot.StopTime != requiredTimeslot.StopTime)
                    {
                        ForceReload();
                        return;
                    }
                }
            }

            // we have to load everything
            if (ChannelsToLoad.Count > 0)
            {
                TimeslotsToLoad = _requiredTimeSlots;
            }

            PostCalculateCacheLoadInfo();
        }

        #endregion

        #region Helpers
        private static bool Contains(IList<CombinedChannelInfo> list, CombinedChannelInfo combinedChannelInfo)
        {
            foreach (var info in list)
            {
                if (info.Equals(combinedChannelInfo))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
