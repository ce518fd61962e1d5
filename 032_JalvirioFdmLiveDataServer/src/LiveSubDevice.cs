/*
 * Tracks one subscriber's interest in a live device and its channels, and decides on each tick
 * whether that subscription is due for an update. Callers pass the elapsed milliseconds to
 * IsUpdateNecessary, which counts down a field that the UpdateRate setter reloads.
 */
using System;

using Jalvirio.Fdm.LiveDataInterfaces;

namespace Jalvirio.Fdm.LiveDataServers
{
    internal class LiveSubDevice : IEquatable<LiveSubDevice>
    {
        private const int MaxUpdateRateInMs = 1000;

        private int timeToUpdateInMs = 0;

        private int updateRate;
        public int UpdateRate
        {
            get { return updateRate; }
            set 
            {
                // Rates under 1000 ms are raised to 1000, so 200 becomes 1000 while 1500 is kept.
                if (value < MaxUpdateRateInMs)
                {
                    value = MaxUpdateRateInMs;
                }
                updateRate = value;
                // Zeroing the countdown makes the next IsUpdateNecessary call return true at once.
                timeToUpdateInMs = 0; 
            }
        }

        public string Uuid
        {
            get;
            private set;
        }

        public string Subscriber
        {
            get;
            private set;
        }

        public ILiveDevice Device
        {
            get;
            private set;
        }

        public ILiveChannelList Channels
        {
            get;
            private set;
        }

        public LiveSubDevice(LiveDevice device, ILiveChannelList channels, string subscriber)
        {
            if (device == null)
            {
                throw new NullReferenceException("device parameter");
            }
            
            Device = device;
            Channels = channels;
            Subscriber = subscriber;
            Uuid = device.Uuid;
            UpdateRate = device.UpdateRate;
        }

        public bool IsUpdateNecessary(int elapsedTimeInMs)
        {
            timeToUpdateInMs = timeToUpdateInMs - elapsedTimeInMs; // reducing amount of time of interval
            // Fires with up to 50 ms left: with rate 1000 and ticks of 480 the countdown goes
            // 1000, 520, 40, so the second tick fires.
            if (timeToUpdateInMs <= 50)
            {
                timeToUpdateInMs = UpdateRate; // reseting amount of time of interval
                return true;
            }
            return false;
        }

        #region IEquatable<LiveSubDevice> Members

        public bool Equals(LiveSubDevice other)
        {
            if (other == null)
            {
                return false;
            }

            // Matches by device Uuid alone, ignoring subscriber and channels.
            return Uuid.Equals(other.Uuid);
        }

        #endregion
    }
}
