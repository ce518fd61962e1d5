/*
 * Keeps a cache of live device values that a background worker thread fills by polling registered
 * update devices. On each pass it reconnects dropped devices whose reconnect delay has passed,
 * reads their values and pushes them into a cache that ReadValues drains by device id. Callers
 * register devices through BeginAddChannels or BeginBrowse, which create one update device per
 * database id on first use and hook its browse and connection events. The removal methods strip
 * channels or browsers and drop a device once nothing uses it. Every access to the device list
 * happens inside a lock on UpdateListLock, which the worker thread and the public methods share.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using Jalvirio.Shared.Logging;
using Jalvirio.Fdm.LiveDataInterfaces;

namespace Jalvirio.Fdm.LiveDataServers
{
    /// <summary>
    /// Close and Dispose both stop the worker by setting abortUpdateThread. Only Close disconnects
    /// the devices and empties the list.
    /// </summary>
    public sealed class LiveDeviceAccess : IDisposable
    {
        #region Events

        /// <summary>
        /// Forwards a device's connection change with this instance as sender. If the event reports
        /// no receiver, the device is also queued for removal.
        /// </summary>
        public event EventHandler<LiveDeviceConnectionEventArgs> OnDeviceConnectionChangedEvent;
        public event EventHandler<LiveChannelFoundEventArgs> OnDeviceChannelBrowseEvent;

        #endregion

        private EventLogger logger = EventLogger.Instance;
        /// <summary>
        /// Holds at most one entry per Uuid, because GetUpdateDevice returns an existing match
        /// before creating a new one.
        /// </summary>
        private readonly List<LiveUpdateDevice> updateList = new List<LiveUpdateDevice>();
        private readonly LiveDataCache dataCache = new LiveDataCache();
        private delegate void RemoveDeviceDelegate(long deviceId, string receiver);
        /// <summary>
        /// Kept in a field so the same instance can be passed as AsyncState to BeginInvoke and
        /// ended in RemoveCallbackMethod.
        /// </summary>
        private RemoveDeviceDelegate DoRemoveDeviceDelegate;
        /// <summary>
        /// Only sets the starting value of ReadUpdateCycle. The property setter does not use it as
        /// a lower bound.
        /// </summary>
        private const int MinReadUpdateWaitCycleInMs = 900;
        /// <summary>
        /// String literals are interned, so any code that locks on an equal literal shares this
        /// same monitor.
        /// </summary>
        private const string UpdateListLock = @"UpdateListLock";
        private readonly Thread updateThread;
        /// <summary>
        /// Checked only at the top of each worker loop. After it is set, the worker still finishes
        /// its current pass and sleep before exiting.
        /// </summary>
        private bool abortUpdateThread;
        private bool isDisposed;

        #region Constructor

        public LiveDeviceAccess()
        {
            DoRemoveDeviceDelegate = RemoveDevice;

            ReadUpdateCycle = MinReadUpdateWaitCycleInMs;

            // A background thread does not keep the process alive. Polling begins at construction,
            // before any device is registered.
            updateThread = new Thread(UpdateCache) {IsBackground = true, Name = @"LiveDeviceAccessUpdaterThread"};
            updateThread.Start();
        }

        ~LiveDeviceAccess()
        {
            Dispose();
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Runs on the worker thread until abortUpdateThread is set. Holding the lock for a whole
        /// pass blocks the public methods during device reads and reconnects.
        /// </summary>
        private void UpdateCache()
        {
            while (!abortUpdateThread)
            {
                var updateStartTime = DateTime.Now.Ticks;

                lock (UpdateListLock) // protect updateList while update device values!
                {
                    foreach (var device in updateList)
                    {
                        // Only update devices which exists ...
                        if (!device.ExistsChannels()) continue;

                        // Do we have to reconnect again?
                        if (!device.IsConnected())
                        {
                            // No reconnection waiting delay has expired yet?
                            if (!device.IsReConnectAllowed()) continue;
                            // Reconnects with the device's Owner. A device that fails to reconnect
                            // still falls through to ReadValues below.
                            device.ReConnect(device.Owner);
                        }

                        // Read device values and store them inside the internal cache ...
                        var values = device.ReadValues(device.Owner);
                        // Cache entries are keyed by Uuid, while ReadValues pops by the caller's
                        // DatabaseId.
                        dataCache.PushValues(device.Uuid, values);
                    }
                }

                var updateEndTime = DateTime.Now.Ticks;
                // Sleeps for whatever remains of the cycle. With ReadUpdateCycle 900 and a 300 ms
                // pass it sleeps 600 ms. A 1000 ms pass gives -100, so the next pass starts at
                // once.
                var waitCycle = (int) (ReadUpdateCycle - (updateEndTime - updateStartTime)/TimeSpan.TicksPerMillisecond);
                if (waitCycle > 0)
                    Thread.Sleep(waitCycle);
            }
        }

        private void OnConnectionStateChanged(object sender, LiveDeviceConnectionEventArgs e)
        {
            if (OnDeviceConnectionChangedEvent != null)
            {
                OnDeviceConnectionChangedEvent(this, e);
            }

            // Removal goes through BeginInvoke, so this handler returns without waiting for
            // UpdateListLock.
            if (!e.ExistsReceiver && e.Data != null)
                BeginRemoveDevice(e.Data.DeviceId, e.Receiver);
        }

        private void OnChannelBrowseUpdateEvent(object sender, LiveChannelFoundEventArgs e)
        {
            if (OnDeviceChannelBrowseEvent != null)
            {
                OnDeviceChannelBrowseEvent(this, e);
            }

            // A browse result carries its device only through the channel, so the id comes from
            // Channel.Device.DatabaseId.
            if (!e.ExistsReceiver && e.Data != null && e.Data.Channel != null)
                BeginRemoveDevice(e.Data.Channel.Device.DatabaseId, e.Receiver);
        }

        /// <summary>
        /// The caller must hold UpdateListLock. An existing device is returned regardless of
        /// listener, so listener only becomes part of a newly created device.
        /// </summary>
        private LiveUpdateDevice GetUpdateDevice(ILiveDevice device, string listener)
        {
            var updateDevice = FindUpdateDevice(device);
            if (updateDevice != null)
            {
                return updateDevice;
            }

            switch (device.Type)
            {
                case DeviceTypes.PC10F:
                case DeviceTypes.PC16F:
                    updateDevice = new LivePCWUpdateDevice(device.DatabaseId, listener, device, device.Communication);
                    break;

                case DeviceTypes.CP15M:
                case DeviceTypes.CP18M:
                case DeviceTypes.CP20M:
                    updateDevice = new LiveCDIUpdateDevice(device.DatabaseId, listener, device, device.Communication);
                    break;

                default:
                    // An unknown type throws before anything is created or added, leaving the list
                    // unchanged.
                    throw new ArgumentOutOfRangeException();
            }

            // The device is initialized and its handlers attached before it enters the list the
            // worker polls. Handlers are attached only on creation, so a device found again is
            // never subscribed twice.
            updateDevice.Initialize();
            // Add event handlers once!
            updateDevice.OnChannelBrowseUpdateEvent += OnChannelBrowseUpdateEvent;
            updateDevice.OnConnectionStateChanged += OnConnectionStateChanged;

            updateList.Add(updateDevice);
            return updateDevice;
        }

        private LiveUpdateDevice FindUpdateDevice(ILiveDevice device)
        {
            // Compares each device's Uuid with the given DatabaseId.
            return updateList.Find(d => d.Uuid == device.DatabaseId);
        }

        /// <summary>
        /// Runs inside UpdateListLock, so the two-second sleep below also stalls the worker and
        /// every public method. A device with no Owner, or with browsers or channels left, stays in
        /// the list.
        /// </summary>
        private void RemoveUpdateDevice(LiveUpdateDevice updateDevice, string listener)
        {
            if (updateDevice == null) return;

            // Device is still in use?
            if (updateDevice.Owner == null || updateDevice.ExistsBrowsers() || updateDevice.ExistsChannels())
                return;

            updateDevice.BeginDisconnect(listener);

            // Wait until connection was terminated ...
            Thread.Sleep(2000);

            // Remove event handlers from device!
            updateDevice.OnChannelBrowseUpdateEvent -= OnChannelBrowseUpdateEvent;
            updateDevice.OnConnectionStateChanged -= OnConnectionStateChanged;

            // Remove device from internal list ...
            updateList.Remove(updateDevice);
        }

        private void BeginRemoveDevice(long deviceId, string receiver)
        {
            // An empty receiver means there is no owner to match, so nothing is queued.
            if (String.IsNullOrEmpty(receiver))
                return;

            DoRemoveDeviceDelegate.BeginInvoke(deviceId, receiver, 
                RemoveCallbackMethod, DoRemoveDeviceDelegate);
        }

        /// <summary>
        /// EndInvoke completes the asynchronous call and rethrows any exception from RemoveDevice.
        /// Such exceptions are discarded here.
        /// </summary>
        private void RemoveCallbackMethod(IAsyncResult ar)
        {
            // retrieve the delegate
            var d = (RemoveDeviceDelegate)ar.AsyncState;

            try
            {
                d.EndInvoke(ar);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. It matches on both the device id and an Owner equal to
        /// receiver, so a device owned by another listener is left alone.
        /// </summary>
        private void RemoveDevice(long deviceId, string receiver)
        {
            if (String.IsNullOrEmpty(receiver))
                return;

            lock (UpdateListLock)
            {
                // Find device ...
                var updateDevice = updateList.Find
                (
                    u => (u.Device.DatabaseId == deviceId && 
                        !String.IsNullOrEmpty(u.Owner) && u.Owner.Equals(receiver))
                );

                if (updateDevice != null)
                {
                    // Remove event handlers!
                    updateDevice.OnChannelBrowseUpdateEvent -= OnChannelBrowseUpdateEvent;
                    updateDevice.OnConnectionStateChanged -= OnConnectionStateChanged;

                    // Remove device ...
                    updateDevice.BeginDisconnect(String.Empty);
                    updateList.Remove(updateDevice);
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The polling period in milliseconds, reread by the worker on every pass.
        /// </summary>
        public int ReadUpdateCycle { get; set; }

        /// <summary>
        /// Add channel(s) to update list ...
        /// </summary>
        /// <param name="device"></param>
        /// <param name="channels"></param>
        /// <param name="listener"></param>
        public void BeginAddChannels(ILiveDevice device, ILiveChannelList channels, string listener)
        {
            // Clone channels (we need a deep copy here!) ...
            var deepChannels = channels == null ? new LiveChannelList(device) : (ILiveChannelList) channels.Clone();

            // The channels are cloned before the lock, so later changes to the caller's list don't
            // reach the device. Null channels become an empty list for that device.
            lock (UpdateListLock)
            {
                // Get main read device ...
                var updateDevice = GetUpdateDevice(device, listener);

                // Update device name ...
                if (updateDevice.Device != null && !updateDevice.Device.Name.Equals(device.Name))
                {
                    // Keeps the stored device's name in step with the caller's copy.
                    updateDevice.Device.Name = device.Name;
                }

                // Add channel(s) to device ...
                updateDevice.AddChannels(deepChannels);
            }
        }

        /// <summary>
        /// Remove channel(s) from update list ...
        /// </summary>
        /// <param name="device"></param>
        /// <param name="channels"></param>
        /// <param name="listener"></param>
        public void BeginRemoveChannels(ILiveDevice device, ILiveChannelList channels, 
            string listener)
        {
            // With a device, this removes the listed channels, or all of them when channels is
            // null. With no device, it tries to drop every device for the listener.
            lock (UpdateListLock)
            {
                if (device != null)
                {
                    // Find device ...
                    var updateDevice = FindUpdateDevice(device);
                    // Device not found!
                    if (updateDevice == null) 
                        return;

                    // Do we have to remove all channels?
                    if (channels != null)
                    {
                        foreach (var channel in channels)
                        {
                            updateDevice.RemoveChannel(channel);
                        }
                    }
                    else
                        updateDevice.RemoveAllChannels();

                    // Remove device from internal list?
                    RemoveUpdateDevice(updateDevice, listener);
                }
                else if (!String.IsNullOrEmpty(listener))
                {
                    // Runs backwards because RemoveUpdateDevice may remove the current entry from
                    // updateList.
                    for (var index = updateList.Count - 1; index >= 0; index--)
                    {
                        RemoveUpdateDevice(updateList[index], listener);
                    }
                }
            }
        }

        /// <summary>
        /// Removes a device from update list ...
        /// </summary>
        /// <param name="device"></param>
        public void BeginRemoveDevice(ILiveDevice device, string listener)
        {
            if (device == null) return;

            lock (UpdateListLock)
            {
                // Find device ...
                var updateDevice = FindUpdateDevice(device);
                // Device not found!
                if (updateDevice == null)
                    return;

                // Remove all channels from device ...
                updateDevice.RemoveAllChannels();
                // Remove device from internal list?
                RemoveUpdateDevice(updateDevice, listener);
            }
        }

        public void BeginBrowse(ILiveDevice device, string listener)
        {
            lock (UpdateListLock)
            {
                // Get main read device ...
                var updateDevice = GetUpdateDevice(device, listener);

                // Update device name ...
                if (updateDevice.Device != null && !updateDevice.Device.Name.Equals(device.Name))
                {
                    updateDevice.Device.Name = device.Name;
                }

                // Start browsing device ...
                updateDevice.BeginBrowse(listener);
            }
        }

        public void BeginEndBrowse(ILiveDevice device, string listener)
        {
            lock (UpdateListLock)
            {
                // Find device ...
                var updateDevice = FindUpdateDevice(device);
                // Device not found!
                if (updateDevice == null)
                    return;

                updateDevice.EndBrowse(listener);
                // After browsing ends, the device is dropped only if no channels or browsers
                // remain.
                RemoveUpdateDevice(updateDevice, listener);
            }
        }

        /// <summary>
        /// Read values from cache ...
        /// </summary>
        /// <param name="device"></param>
        /// <param name="channels"></param>
        /// <returns></returns>
        public LiveChannelDataList ReadValues(ILiveDevice device, ILiveChannelList channels)
        {
            // Reads from the cache without UpdateListLock, so it does not wait for a polling pass.
            return dataCache.PopValues(device.DatabaseId, channels);
        }

        public void Close(string listener)
        {
            lock (UpdateListLock)
            {
                // The worker sees this flag on its next loop check. The cache is not cleared, so
                // values still pending can be read.
                abortUpdateThread = true;

                foreach (var device in updateList)
                {
                    device.BeginDisconnect(listener);
                }

                updateList.Clear();
            }
        }

        public bool Reconnect(long deviceUuid, ILiveComSettings newSettings, string listener)
        {
            lock (UpdateListLock)
            {
                // Find device ...
                var updateDevice = updateList.Find(d => d.Uuid == deviceUuid);
                if (updateDevice != null)
                {
                    // Returns the device's own reconnect result. A device that isn't found gives
                    // false below.
                    return updateDevice.ReConnect(newSettings);
                }
            }

            return false;
        }
        
        #endregion

        #region Dispose

        /// <summary>
        /// Synchronized locks on the instance, so concurrent calls, including the one from the
        /// finalizer, run one after another. The isDisposed check then lets only the first one act.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Dispose()
        {
            try
            {
                // Only call this method once !
                if (isDisposed) return;
                isDisposed = true;

                abortUpdateThread = true;

                // Remove all event handlers!
                LiveEventHelper.RemoveAllEventHandlers(this);

                // Forces a collection and waits for finalizers before returning.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
