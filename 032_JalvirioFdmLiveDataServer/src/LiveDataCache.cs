/*
 * Keeps the latest channel values for each device; PushValues writes them, PopValues returns
 * cloned copies of requested channels, and both run under one lock.
 */
using System;
using System.Collections.Generic;
using Jalvirio.Fdm.LiveDataInterfaces;

namespace Jalvirio.Fdm.LiveDataServers
{
    internal class LiveDataCache
    {
        private readonly Dictionary<long, Dictionary<int, ILiveChannelData>> cache =
            new Dictionary<long, Dictionary<int, ILiveChannelData>>();

        /// <summary>
        /// Each push replaces the device's whole channel map with the caller's dictionary, so
        /// channels left out of a push stop being returned.
        /// </summary>
        public void PushValues(long deviceUuid, Dictionary<int, ILiveChannelData> newValues)
        {
            lock (this)
            {
                if (!cache.ContainsKey(deviceUuid))
                {
                    cache.Add(deviceUuid, newValues);
                }
                else
                {
                    cache[deviceUuid] = newValues;
                }
            }
        }

        public LiveChannelDataList PopValues(long deviceUuid, ILiveChannelList channels)
        {
            lock (this)
            {
                var liveChannelDataList = new LiveChannelDataList();
                if (cache.ContainsKey(deviceUuid))
                {
                    var values = cache[deviceUuid];
                    foreach (var channel in channels)
                    {
                        if (values.ContainsKey(channel.Number))
                        {
                            // Stored values must implement ICloneable or this cast throws; reading
                            // leaves entries cached.
                            liveChannelDataList.Add((ILiveChannelData)((ICloneable)values[channel.Number]).Clone());
                        }
                    }
                }
                // An unknown device or no matching channel numbers give an empty list.
                return liveChannelDataList;
            }
        }
    }
}
