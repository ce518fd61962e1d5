/*
 * Resolves which ChannelInfo applies to a combined channel at a given timestamp. For each combined
 * channel it keeps a map from periods to channel info. Callers fill it with Add, one period per
 * channel info, and then query it with GetChannelInfo. Clear drops every entry.
 */
using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.BusinessEntities.Tables
{
  public class ChannelInfoByTimestampCache
  {
    /// <summary>
    /// The outer key uses CombinedChannelInfo's own equality and hash behaviour.
    /// </summary>
    private readonly Dictionary<CombinedChannelInfo, ChannelInfoByPeriod> _cache = new Dictionary<CombinedChannelInfo, ChannelInfoByPeriod>();

    public ChannelInfo GetChannelInfo(CombinedChannelInfo combinedChannelInfo, DateTime timestamp)
    {
      // A combined channel with a single member returns that member directly, even if nothing was
      // ever added for it.
      if (combinedChannelInfo.Channels.Count == 1)
      {
        return combinedChannelInfo.Channels[0];
      }

      ChannelInfoByPeriod channelInfoByPeriod;
      if (_cache.TryGetValue(combinedChannelInfo, out channelInfoByPeriod))
      {
        return channelInfoByPeriod.GetChannelInfo(timestamp);
      }

      // Returns null when nothing was added for this combined channel; the inner lookup returns
      // null when no period covers the timestamp.
      return null;
    }

    public void Add(CombinedChannelInfo combinedChannelInfo, ChannelInfo channelInfo, IPeriod period)
    {
      ChannelInfoByPeriod channelInfoByPeriod;
      if (!_cache.TryGetValue(combinedChannelInfo, out channelInfoByPeriod))
      {
        channelInfoByPeriod = new ChannelInfoByPeriod();
        _cache.Add(combinedChannelInfo, channelInfoByPeriod);
      }
      channelInfoByPeriod.Add(channelInfo, period);
    }

    public void Clear()
    {
      _cache.Clear();
    }

    #region Nested type: ChannelInfoByPeriod

    private class ChannelInfoByPeriod
    {
      private readonly Dictionary<IPeriod, ChannelInfo> _cache = new Dictionary<IPeriod, ChannelInfo>();

      public void Add(ChannelInfo channelInfo, IPeriod period)
      {
        // The first channel info added for a period wins, and later adds for the same period are
        // ignored.
        if (!_cache.ContainsKey(period))
        {
          _cache.Add(period, channelInfo);
        }
      }

      public ChannelInfo GetChannelInfo(DateTime timeStamp)
      {
        foreach (var periodEntry in _cache)
        {
          var period = periodEntry.Key;
          // Both bounds are inclusive, so a period ending at 06:00 matches a 06:00 timestamp. With
          // overlapping periods, the first match in the dictionary's enumeration order is
          // returned.
          if (period.StartTime <= timeStamp && timeStamp <= period.StopTime)
          {
            var channelInfo = periodEntry.Value;
            return channelInfo;
          }
        }
        return null;
      }
    }

    #endregion
  }
}
