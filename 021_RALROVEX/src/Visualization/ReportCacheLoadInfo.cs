/*
 * Builds a report's cache-load description from measurement groups by flattening their channels
 * and periods into the lists the base class works with. After the base calculation, it gathers the
 * distinct analysis types of the required channels. It then forces a full reload when the cache
 * already holds channels but none of the channels still to load equals a cached one.
 * PostForceReload adds the same analysis types.
 */
using System.Collections.Generic;
using Jalvirio.Fdm.Common.BusinessEntities.Tables;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;


namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
    public class ReportCacheLoadInfo : CacheLoadInfoBase
    {
        /// <summary>
        /// Only the two Post hooks fill this list, and Contains skips duplicates, so each analysis
        /// type is listed once. It is never cleared here.
        /// </summary>
        private readonly IList<AnalysisType> _analysisTypes = new List<AnalysisType>();


        /// <summary>
        /// Both lists come from the same groups. The period list gets one entry per group, so two
        /// groups sharing a period still give two entries.
        /// </summary>
        public ReportCacheLoadInfo(ICache cache, IList<MeasurementGroup> measurementGroups) : 
            base(cache, CreateChannelInfoList(measurementGroups), CreatePeriodList(measurementGroups))
        {
        }


        public IList<AnalysisType> AnalysisTypes
        {
            get { return _analysisTypes; }
        }


        protected override void PostForceReload()
        {
            foreach (CombinedChannelInfo channelInfo in RequiredChannelInfo)
            {
                if (!Contains(AnalysisTypes, channelInfo.AnalysisType))
                {
                    AnalysisTypes.Add(channelInfo.AnalysisType);
                }
            }
        }


        protected override void PostCalculateCacheLoadInfo()
        {
            base.PostCalculateCacheLoadInfo();
            foreach (CombinedChannelInfo channelInfo in RequiredChannelInfo)
            {
                if (!Contains(AnalysisTypes, channelInfo.AnalysisType))
                {
                    AnalysisTypes.Add(channelInfo.AnalysisType);
                }
            }

            // If a clearcache is necessary then these checks are not necessary as everything
            // needs to be loaded after the clering the cache
            if (IsClearCacheNecessary)
            {
                return;
            }

            // If the cache is empty there is no need to add the rest of these channels
            if (Cache.CachedChannels.Count == 0)
            {
                return;
            }

            if (ChannelsToLoad.Count > 0)
            {
                // This stays true only when no channel to load equals any cached channel. For
                // example, with A and B cached and C and D to load, it stays true and the reload
                // is forced; if A is to load, the loop breaks early.
                bool isemptyschannel = true;

                foreach (CombinedChannelInfo channelInfo in ChannelsToLoad)
                {
                    if (CacheContainsCompatibleChannel(channelInfo))
                    {
                        isemptyschannel = false;
                        break;
                    }
                }

                if (isemptyschannel)
                {
                    ForceReload();
                }
            }
        }


        private static IList<CombinedChannelInfo> CreateChannelInfoList(IList<MeasurementGroup> measurementGroups)
        {
            var channelInfoList = new List<CombinedChannelInfo>();

            // Channels are appended in group order, and duplicates across groups are kept.
            foreach (MeasurementGroup measurementGroup in measurementGroups)
            {
                foreach (CombinedChannelInfo channelInfo in measurementGroup.ChannelList)
                {
                    channelInfoList.Add(channelInfo);
                }
            }

            return channelInfoList;
        }


        private static IList<IPeriod> CreatePeriodList(IList<MeasurementGroup> measurementGroups)
        {
            var periodList = new List<IPeriod>();

            foreach (MeasurementGroup measurementGroup in measurementGroups)
            {
                periodList.Add(measurementGroup.Period);
            }

            return periodList;
        }


        /// <summary>
        /// This is a linear scan using ==, and it returns false for an empty list.
        /// </summary>
        private bool Contains(IEnumerable<AnalysisType> analysisTypes, AnalysisType analysisType)
        {
            foreach (AnalysisType element in analysisTypes)
            {
                if (element == analysisType)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Matching relies on CombinedChannelInfo.Equals. The caller only reaches this when the
        /// cache is not empty.
        /// </summary>
        private bool CacheContainsCompatibleChannel(CombinedChannelInfo channelInfo)
        {
            foreach (CombinedChannelInfo cachedChannel in Cache.CachedChannels)
            {
                if (channelInfo.Equals(cachedChannel))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
