/*
 * Keeps a list of live-data subscriptions, each one a device, its channel list and a subscriber
 * string. A background thread polls those subscriptions and pushes the values it reads to
 * listeners. Subscribe and unsubscribe calls change that list and pass the matching add, remove or
 * browse requests on to the device access object. The polling thread, the public calls and the
 * async callback all share the subscription list, and each of them takes the same lock before
 * touching it. Shutdown sets a flag, and the polling loop checks that flag at the start of each
 * cycle.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Jalvirio.Fdm.LiveDataInterfaces;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.LiveDataServers
{
    /// <summary>
    /// Created once per server; building an instance starts polling at once.
    /// </summary>
    internal sealed class LiveSubscriptionServer
    {
        // variable with low performance usage
        private EventLogger logger = EventLogger.Instance;

        /// <summary>
        /// Compared with DateTime tick differences, where one tick is 100 ns, so 10,000,000 ticks
        /// make a one-second polling cycle.
        /// </summary>
        private const long WaitBeforeNextCheckInMs = 10000L * 1000;
        /// <summary>
        /// Every method that reads or changes the subscriptions list locks on this object, the
        /// polling thread included.
        /// </summary>
        private const string SubscriptionListLock = "SubscriptionListLock";

        /// <summary>
        /// One entry per subscriber and device Uuid; the same device can appear several times under
        /// different subscribers.
        /// </summary>
        private List<LiveSubDevice> subscriptions = new List<LiveSubDevice>();
        private LiveDeviceAccess deviceAccess = new LiveDeviceAccess();
        /// <summary>
        /// Backing delegate for OnUpdataChannelDataEvent; it is invoked asynchronously from the
        /// polling thread.
        /// </summary>
        private EventHandler<LiveDataEventArgs> channelDataUpdated;

        /// <summary>
        /// Forwards subscriptions straight to the device access object, so this server holds no
        /// handler list of its own.
        /// </summary>
        public event EventHandler<LiveDeviceConnectionEventArgs> OnDeviceConnectionChangedEvent
        {
            add
            {
                deviceAccess.OnDeviceConnectionChangedEvent += value;
            }
            remove
            {
                deviceAccess.OnDeviceConnectionChangedEvent -= value;
            }
        }

        public event EventHandler<LiveChannelFoundEventArgs> OnDeviceChannelBrowseEvent
        {
            add
            {
                deviceAccess.OnDeviceChannelBrowseEvent += value;
            }
            remove
            {
                deviceAccess.OnDeviceChannelBrowseEvent -= value;
            }
        }

        /// <summary>
        /// Add and remove are lock-free: each one retries until no other thread has replaced the
        /// delegate between the read and the swap.
        /// </summary>
        public event EventHandler<LiveDataEventArgs> OnUpdataChannelDataEvent
        {
            add
            {
                EventHandler<LiveDataEventArgs> handler;
                do
                {
                    handler = this.channelDataUpdated;
                }
                while (Interlocked.CompareExchange(ref this.channelDataUpdated, (EventHandler<LiveDataEventArgs>)Delegate.Combine(handler, value), handler) != handler);
            }
            remove
            {
                EventHandler<LiveDataEventArgs> handler;
                do
                {
                    handler = this.channelDataUpdated;
                }
                while (Interlocked.CompareExchange(ref this.channelDataUpdated, (EventHandler<LiveDataEventArgs>)Delegate.Remove(handler, value), handler) != handler);
            }
        }

        private Thread subscriptionUpdateThread;
        private bool abortUpdateThread = false;

        /// <summary>
        /// A background thread, so it does not keep the process alive once foreground threads end.
        /// </summary>
        public LiveSubscriptionServer()
        {
            subscriptionUpdateThread = new Thread(new ThreadStart(UpdateSubscriptions));
            subscriptionUpdateThread.IsBackground = true;
            subscriptionUpdateThread.Name = "UpdateSubscriptionsThread";
            subscriptionUpdateThread.Start();
        }

        /// <summary>
        /// Returns false for a null channel list, an empty subscriber, or a device that is not a
        /// LiveDevice; otherwise merges the channels into that subscriber's entry for the device.
        /// </summary>
        public bool BeginSubscribe(ILiveChannelList channels, string subscriber)
        {
            if (channels == null || String.IsNullOrEmpty(subscriber))
            {
                return false;
            }

            LiveDevice device = channels.GetDevice() as LiveDevice;
            if (device == null)
            {
                return false;
            }

            // Setzen der notwendigen Locks
            lock (SubscriptionListLock)
            {
                ILiveDevice d = channels.GetDevice();
                ILiveChannelList addChannels = null;

                // Looks for an entry with the same subscriber and device Uuid so that repeated
                // calls extend one channel list and do not make duplicates.
                foreach (LiveSubDevice s in subscriptions)
                {
                    if (s.Subscriber.Equals(subscriber) && s.Uuid.Equals(d.Uuid))
                    {
                        addChannels = s.Channels;
                        break;
                    }
                }

                if (addChannels == null)
                {
                    addChannels = new LiveChannelList(device);
                    subscriptions.Add(new LiveSubDevice(device, addChannels, subscriber));
                }

                // Exists keeps a channel from being added twice when a caller resubscribes to
                // channels it already holds.
                foreach (ILiveChannel c in channels)
                {
                    if (!addChannels.Exists(c))
                    {
                        addChannels.Add(c);
                    }
                }

                // Passes the whole merged list, not only the newly requested channels.
                deviceAccess.BeginAddChannels(device, addChannels, subscriber);
                return true;
            }
        }

        public bool BeginUnSubscribe(string subscriber)
        {
            return BeginUnSubscribe(null, subscriber);
        }

        /// <summary>
        /// With a null channel list, drops every device of the subscriber; otherwise drops only the
        /// given channels of one device. Returns false only for an empty subscriber.
        /// </summary>
        public bool BeginUnSubscribe(ILiveChannelList channels, string subscriber)
        {
            if (String.IsNullOrEmpty(subscriber))
            {
                return false;
            }

            // Setzen der notwendigen Locks
            lock (SubscriptionListLock)
            {
                LiveSubDevice device = null;

                // When no entry matches the subscriber and device, nothing changes, yet the call
                // still returns true.
                if (channels != null)
                {
                    ILiveDevice d = channels.GetDevice();

                    foreach (LiveSubDevice s in subscriptions)
                    {
                        if (s.Subscriber.Equals(subscriber) && s.Uuid.Equals(d.Uuid))
                        {
                            device = s;
                            break;
                        }
                    }

                    if (device != null)
                    {
                        ILiveChannelList removeableChannels = GetRemoveableChannels(channels);
                        // If the channels that can be removed cover the whole list, the entire
                        // entry goes. Otherwise only those channels leave the list, and channels
                        // still shared with another subscriber stay in it.
                        if (removeableChannels.Count >= device.Channels.Count)
                        {
                            subscriptions.Remove(device);
                        }
                        else
                        {
                            device.Channels.Remove(removeableChannels);
                        }

                        // Only channels that no other subscription uses are removed from the
                        // device.
                        if (removeableChannels.Count > 0)
                        {
                            deviceAccess.BeginRemoveChannels(device.Device, removeableChannels, subscriber);
                        }
                    }
                    return true;
                }
                
                // Alle Kanäle und Subdevices mit dem angegebenen Subscriber abmelden
                List<ILiveDevice> removeableDevices = GetRemoveableDevices(subscriber);
                // GetRemoveableDevices has to run before RemoveAll, because its count includes
                // this subscriber's own entries.
                foreach (ILiveDevice d in removeableDevices)
                {
                    deviceAccess.BeginRemoveDevice(d, subscriber);
                }
                subscriptions.RemoveAll(d => d.Subscriber.Equals(subscriber));
                return true;
            }
        }

        /// <summary>
        /// Browsing needs no subscription entry; results arrive through OnDeviceChannelBrowseEvent.
        /// </summary>
        public bool BeginFindChannels(ILiveDevice device, string subscriber)
        {
            // Setzen der notwendigen Locks
            lock (SubscriptionListLock)
            {
                deviceAccess.BeginBrowse(device, subscriber);
                return true;
            }
        }

        public bool BeginCancelFindChannels(ILiveDevice device, string subscriber)
        {
            // Setzen der notwendigen Locks
            lock (SubscriptionListLock)
            {
                deviceAccess.BeginEndBrowse(device, subscriber);
                return true;
            }
        }

        /// <summary>
        /// Clears the entries of every subscriber, although Close receives only the one given.
        /// </summary>
        public void Shutdown(string subscriber)
        {
            // Setzen der notwendigen Locks
            lock (SubscriptionListLock)
            {
                // The polling loop sees this flag only after its current sleep, so it may run for
                // up to one more cycle.
                abortUpdateThread = true;

                deviceAccess.Close(subscriber);
                subscriptions.Clear();
            }
        }

        /// <summary>
        /// Updates every matching entry and returns true if at least one matched.
        /// </summary>
        public bool ChangeUpdateRate(ILiveDevice device, int newUpdateRate, string subscriber)
        {
            // Setzen der notwendigen Locks
            lock (SubscriptionListLock)
            {
                bool subExists = false;
                foreach (LiveSubDevice d in subscriptions)
                {
                    if (d.Subscriber.Equals(subscriber) && d.Uuid.Equals(device.Uuid))
                    {
                        d.UpdateRate = newUpdateRate;
                        subExists = true;
                    }
                }
                return subExists;
            }
        }

        public bool ChangeCommunication(long deviceId, ILiveComSettings newSettings, string subscriber)
        {
            // Setzen der notwendigen Locks
            lock (SubscriptionListLock)
            {
                return deviceAccess.Reconnect(deviceId, newSettings, subscriber);
            }
        }

        /// <summary>
        /// A cycle reads every due subscription, then sleeps for what is left of the one-second
        /// period.
        /// </summary>
        private void UpdateSubscriptions()
        {
            // Zero on the first pass; afterwards it holds the milliseconds taken by the previous
            // full cycle, sleep included.
            int updateIntervalInMs = 0;
            while (!abortUpdateThread)
            {
                long oldTickCount = DateTime.Now.Ticks;

                // Setzen der notwendigen Locks
                lock (SubscriptionListLock)
                {
                    foreach (LiveSubDevice d in subscriptions)
                    {
                        // if a device has to be updated, do it and fire event WITHOUT error thrown
                        if (d.IsUpdateNecessary(updateIntervalInMs))
                        {
                            LiveChannelDataList newValues = deviceAccess.ReadValues(d.Device, d.Channels);
                            FireOnUpdataChannelDataEvent(newValues, d.Subscriber);
                        }
                    }
                } // end lock

                // calculate the new sleeping interval
                updateIntervalInMs = (int)((WaitBeforeNextCheckInMs - (DateTime.Now.Ticks - oldTickCount)) / 10000);
                // Example: reading takes 1,500,000 ticks, so the sleep is (10,000,000 − 1,500,000)
                // / 10,000 = 850 ms. The next pass then hands about 1000 ms to IsUpdateNecessary.
                // If reading took more than one second, the sleep is skipped.
                if (updateIntervalInMs > 0)
                {
                    Thread.Sleep(updateIntervalInMs);
                }
                // calculate the new update rate
                updateIntervalInMs = (int)((DateTime.Now.Ticks - oldTickCount) / 10000);
            }
        }

        /// <summary>
        /// Sends one event per subscription read, addressed to that subscription's subscriber.
        /// </summary>
        private void FireOnUpdataChannelDataEvent(LiveChannelDataList newValues, string receiver)
        {
            if (this.channelDataUpdated != null)
            {
                LiveDataEventArgs eventArgs = new LiveDataEventArgs(newValues, receiver);
                // The event args travel as async state so that the callback can check whether the
                // receiver still exists.
                this.channelDataUpdated.BeginInvoke(this, eventArgs, new AsyncCallback(this.OnUpdateSendCallback), eventArgs);
            }
        }

        /// <summary>
        /// Receives the channels to drop and returns the ones held by fewer than two subscriptions
        /// on the same device Uuid.
        /// </summary>
        private ILiveChannelList GetRemoveableChannels(ILiveChannelList removeChannels)
        {
            LiveChannelList removeableChannels = new LiveChannelList(removeChannels.GetDevice());
            // The caller's own entry is part of this set.
            List<LiveSubDevice> devices = subscriptions.FindAll(s => s.Device.Uuid.Equals(removeChannels.GetDevice().Uuid));

            // Show me the channels that are not used by another subscription
            foreach (ILiveChannel c in removeChannels)
            {
                int noSubs = 0;
                foreach (LiveSubDevice s in devices)
                {
                    if (s.Channels.Exists(c))
                    {
                        noSubs++;
                    }
                }

                // Example: a channel held only by the caller counts 1 and is removable; one also
                // held by another subscriber counts 2 and is kept.
                if (noSubs < 2)
                {
                    removeableChannels.Add(c);
                }
            }

            return removeableChannels;
        }

        /// <summary>
        /// Returns the caller's devices that no other subscription entry shares.
        /// </summary>
        private List<ILiveDevice> GetRemoveableDevices(string subscriber)
        {
            List<ILiveDevice> removeableDevices = new List<ILiveDevice>();
            string[] subscribers = subscriber.Split(':');
            if (subscribers.Length <= 0)
            {
                subscribers = new string[] { subscriber };
            }

            // Matches the full subscriber string.
            List<LiveSubDevice> removeableSubDevices = subscriptions.FindAll(s => s.Subscriber.Equals(subscriber));

            // Show me the devices that are not used by another subscription
            foreach (LiveSubDevice subDevice in removeableSubDevices)
            {
                int noSubs = 0;
                foreach (LiveSubDevice s in subscriptions)
                {
                    // Devices are matched here by DatabaseId rather than by Uuid.
                    if (s.Device.DatabaseId == subDevice.Device.DatabaseId)
                    {
                        noSubs++;
                    }
                }

                // A count of 1 means only the caller's own entry uses the device.
                if (noSubs < 2)
                {
                    removeableDevices.Add(subDevice.Device);
                }
            }

            return removeableDevices;
        }

        /// <summary>
        /// Runs on a thread-pool thread after each asynchronous event delivery.
        /// </summary>
        private void OnUpdateSendCallback(IAsyncResult result)
        {
            // When a callback is not existing -> unsubscribe all devices and channels for this callback
            if (!((LiveDataEventArgs)result.AsyncState).ExistsReceiver)
            {
                // Takes the subscription lock itself, which is why this callback must not run
                // while the lock is held on the same thread.
                BeginUnSubscribe(((LiveDataEventArgs)result.AsyncState).Receiver);
            }
        }
    }
}
