/*
 * Manages one live device connection on behalf of a concrete subclass, which supplies ReadValues,
 * Initialize and the per-channel queries. This base class runs connect, disconnect and channel
 * browsing under a single DeviceLock and reports each step through the OnConnectionStateChanged
 * and OnChannelBrowseUpdateEvent events. Callers can run those operations synchronously or hand
 * them to background invocation through the Begin methods, whose callbacks swallow any exception.
 * Active browses are tracked per listener in a separately locked list, so EndBrowse can cancel a
 * running browse without waiting for DeviceLock. Communication is never assigned here, so nothing
 * connects until a subclass sets it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Transport;
using Jalvirio.Fdm.LiveDataInterfaces;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.LiveDataServers
{
    /// <summary>
    /// Base for live devices; concrete subclasses must implement the abstract channel queries plus
    /// ReadValues and Initialize, and must set Communication before Connect or Browse will do
    /// anything.
    /// </summary>
    internal abstract class LiveUpdateDevice : IDisposable
    {
        #region Private Delegates

        /// <summary>
        /// Signatures match Browse, Connect and Disconnect, which the constructor assigns to the
        /// three delegate fields so they can be started asynchronously with BeginInvoke.
        /// </summary>
        private delegate void BeginBrowseChannelDelegate(string listener);

        private delegate Boolean BeginConnectDelegate(String listener);

        private delegate void BeginDisconnectDelegate(String listener);

        #endregion

        #region Private Callback Handlers

        /// <summary>
        /// Completes an asynchronous Connect started by BeginConnect; the delegate itself was
        /// passed as AsyncState so it is available here for EndInvoke.
        /// </summary>
        private void ConnectCallbackMethod(IAsyncResult ar)
        {
            // EndInvoke rethrows any exception Connect raised on the background thread; it is
            // discarded here, and the bool result of Connect is dropped as well.
            try
            {
                ((BeginConnectDelegate) ar.AsyncState).EndInvoke(ar);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Completes an asynchronous Disconnect started by BeginDisconnect, using the delegate
        /// stored in AsyncState.
        /// </summary>
        private void DisconnectCallbackMethod(IAsyncResult ar)
        {
            // Exceptions rethrown by EndInvoke are discarded; Disconnect already reports its
            // outcome through OnConnectionStateChanged.
            try
            {
                ((BeginDisconnectDelegate) ar.AsyncState).EndInvoke(ar);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Completes an asynchronous Browse started by BeginBrowse, using the delegate stored in
        /// AsyncState.
        /// </summary>
        private void BrowseCallbackMethod(IAsyncResult ar)
        {
            // Exceptions rethrown by EndInvoke are discarded; Browse signals its own completion
            // with a final browse update event.
            try
            {
                ((BeginBrowseChannelDelegate) ar.AsyncState).EndInvoke(ar);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Completes the probe connect started in CanConnect; the Socket was passed as AsyncState
        /// so EndConnect can be called on it.
        /// </summary>
        private void TestTcpConnectionCallbackMethod(IAsyncResult ar)
        {
            // The using block in CanConnect disposes the socket after the wait, possibly before
            // this callback runs, so ObjectDisposedException is expected and ignored along with
            // any other connect failure.
            try
            {
                ((Socket) ar.AsyncState).EndConnect(ar);
            }
                // ReSharper disable EmptyGeneralCatchClause
            catch (ObjectDisposedException)
            {
            }
            catch (Exception)
            {
            }
            // ReSharper restore EmptyGeneralCatchClause
        }

        #endregion

        #region Private Thread Save Methods

        /// <summary>
        /// Registers a listener as actively browsing; the Exists check keeps each listener at most
        /// once in the list.
        /// </summary>
        private void AddBrowser(String listener)
        {
            // browsers is locked on its own, separate from DeviceLock, so EndBrowse and the cancel
            // check inside Browse can touch it while a browse holds DeviceLock.
            lock (browsers)
            {
                if (!browsers.Exists(l => l.Equals(listener)))
                {
                    browsers.Add(listener);
                }
            }
        }

        /// <summary>
        /// Returns true only when the listener was present and got removed; Browse reads a false
        /// result as meaning the browse was canceled.
        /// </summary>
        private bool RemoveBrowser(String listener)
        {
            lock (browsers)
            {
                if (browsers.Exists(l => l.Equals(listener)))
                {
                    return browsers.Remove(listener);
                }
            }
            return false;
        }

        /// <summary>
        /// Cancel check used by the Browse loop: once EndBrowse or Disconnect removes the listener,
        /// this returns false and the loop stops.
        /// </summary>
        private bool ExistsBrowser(String listener)
        {
            bool res;
            lock (browsers)
            {
                res = browsers.Exists(l => l.Equals(listener));
            }
            return res;
        }

        /// <summary>
        /// Clears every browsing listener at once; Disconnect calls this, so a disconnect marks all
        /// running browses as canceled.
        /// </summary>
        private void RemoveAllBrowser()
        {
            lock (browsers)
            {
                browsers.Clear();
            }
        }

        #endregion

        #region Publics

        /// <summary>
        /// Decides whether a connection attempt is worthwhile; serial and USB settings are accepted
        /// without a probe, TCP settings are probed with a real socket connect, and every failure
        /// path fires a No_response_but_sonde_found event to Owner and returns false.
        /// </summary>
        public bool CanConnect()
        {
            // Without settings there is nothing to probe, so this returns false without firing an
            // event.
            if (null == CommunicationSettings)
            {
                return false;
            }
            // ReSharper disable EmptyGeneralCatchClause
            try
            {
                // ReSharper restore EmptyGeneralCatchClause
                if ((CommunicationSettings is LiveSerialComSettings) ||
                    (CommunicationSettings is LiveUsbComSettings))
                {
                    // Serial and USB targets are not probed here; success is left to
                    // Communication.Connect.
                    return true;
                }
                // Any settings type other than serial, USB or TCP makes this cast throw
                // InvalidCastException, which the outer catch turns into the failure event and a
                // false result.
                LiveTcpComSettings tcpSettings = (LiveTcpComSettings) CommunicationSettings;
                IPAddress address;
                // A literal IP address gets a single probe; a host name goes to DNS in the else
                // branch below.
                if (IPAddress.TryParse(tcpSettings.Address, out address))
                {
                    // ExclusiveAddressUse is turned off on the probe socket, and the using block
                    // disposes it once the wait below finishes or times out.
                    using (
                        Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp)
                        {
                            ExclusiveAddressUse = false
                        })
                    {
                        // The port is cast to int because the settings value is passed to an int
                        // parameter; completion is handled by TestTcpConnectionCallbackMethod.
                        IAsyncResult result = client.BeginConnect(address, (int) tcpSettings.Port,
                            TestTcpConnectionCallbackMethod, client);

                        // Blocks up to TcpTestConnectionWaitTimeInMs, 10000 ms, for the connect
                        // attempt to complete; a timeout leaves success false and the method falls
                        // through to the failure event.
                        bool success = result.AsyncWaitHandle.WaitOne(TcpTestConnectionWaitTimeInMs, true);
                        // On completion the probe connection is closed immediately with
                        // Disconnect(false), so the socket is not reused and the real connection
                        // is opened separately by Communication.
                        if (success)
                        {
                            client.Disconnect(false);
                            return true;
                        }
                    }
                }
                else
                {
                    // Resolves the host name; a DNS failure throws and ends in the generic catch,
                    // so an unresolvable host counts as not reachable.
                    IPHostEntry ipHostInfo = Dns.GetHostEntry(tcpSettings.Address);
                    // Tries each resolved address in order, stopping at the first one that
                    // answers; with addresses A and B, a timeout on A costs up to 10000 ms before
                    // B is tried.
                    foreach (IPAddress ipAddress in ipHostInfo.AddressList)
                    {
                        // Only IPv4 addresses are probed; IPv6 entries in the host entry are
                        // skipped.
                        if (ipAddress.AddressFamily == AddressFamily.InterNetwork)
                        {
                            // The endpoint is built only to take its AddressFamily for the socket;
                            // the connect itself uses ipAddress and the port directly.
                            IPEndPoint remoteEndPoint = new IPEndPoint(ipAddress, (int) tcpSettings.Port);
                            using (
                                Socket client = new Socket(remoteEndPoint.AddressFamily, SocketType.Stream,
                                    ProtocolType.Tcp)
                                {
                                    ExclusiveAddressUse = false
                                })
                            {
                                IAsyncResult result = client.BeginConnect(ipAddress,
                                    (int) tcpSettings.Port, TestTcpConnectionCallbackMethod, client);

                                // Same 10000 ms wait as for a literal address, applied separately
                                // to each IPv4 address.
                                bool success = result.AsyncWaitHandle.WaitOne(TcpTestConnectionWaitTimeInMs, true);
                                if (success)
                                {
                                    client.Disconnect(false);
                                    return true;
                                }
                            }
                        }
                    }
                }
                // ReSharper disable EmptyGeneralCatchClause
            }
            catch (Exception)
            {
            }
            // ReSharper restore EmptyGeneralCatchClause
            FireOnConnectionStateChanged(Device.DatabaseId, false, false,
                ConnectInfoKeys.No_response_but_sonde_found, Owner);
            // Reached after a timeout, an exhausted address list or any caught exception; the
            // failure event above has already been fired to Owner.
            return false;
        }

        /// <summary>
        /// Throttles automatic reconnects: TimeoutBeforeReconnect starts at 0, so the first call
        /// returns true and resets the counter to 10, the next ten calls see 10 down to 1 and
        /// return false, and the eleventh returns true again.
        /// </summary>
        public bool IsReConnectAllowed()
        {
            // The post-decrement runs even when the test fails, so on the allowed call the counter
            // briefly drops to -1 before it is reset.
            if (TimeoutBeforeReconnect-- > 0)
            {
                return false;
            }

            TimeoutBeforeReconnect = MinLoopsBeforeAutoReconnect;
            return true;
        }

        /// <summary>
        /// Full reconnect for one listener; each of the two calls fires its own connection state
        /// event to that listener.
        /// </summary>
        public void ReConnect(String listener)
        {
            Disconnect(listener);
            Connect(listener);
        }

        /// <summary>
        /// Reconnects only when the new settings differ from the current ones according to
        /// HasSettingsChanged; returns false without any event when they are null or equal.
        /// </summary>
        public bool ReConnect(ILiveComSettings newCommunication)
        {
            if (!HasSettingsChanged(newCommunication))
            {
                return false;
            }            

            // Tells Owner that a reconnect is in progress before the old connection is torn down.
            FireOnConnectionStateChanged(Device.DatabaseId, true, false, ConnectInfoKeys.Reconnecting, Owner);

            // The new settings are stored before Disconnect and Initialize, so Initialize and the
            // later CanConnect probe already see the new values.
            CommunicationSettings = newCommunication;
            Disconnect(Owner);
            // Initialize runs after the old connection is closed and before Connect, and the
            // result of Connect becomes the return value.
            Initialize();
            return Connect(Owner);
        }

        /// <summary>
        /// Starts Connect for the listener in the background; the result is only visible through
        /// OnConnectionStateChanged.
        /// </summary>
        public void BeginConnect(String listener)
        {
            DoBeginConnectDelegate.BeginInvoke(listener, ConnectCallbackMethod, DoBeginConnectDelegate);
        }

        /// <summary>
        /// Starts Disconnect for the listener in the background; completion is reported through
        /// OnConnectionStateChanged.
        /// </summary>
        public void BeginDisconnect(String listener)
        {
            DoBeginDisconnectDelegate.BeginInvoke(listener, DisconnectCallbackMethod, DoBeginDisconnectDelegate);
        }

        /// <summary>
        /// Starts Browse for the listener in the background; progress and completion arrive through
        /// OnChannelBrowseUpdateEvent.
        /// </summary>
        public void BeginBrowse(String listener)
        {
            DoBeginBrowseChannelDelegate.BeginInvoke(listener, BrowseCallbackMethod, DoBeginBrowseChannelDelegate);
        }

        /// <summary>
        /// Cancels a running browse for this listener by removing it from browsers; the Browse loop
        /// notices on its next channel and its final event reports canceled.
        /// </summary>
        public void EndBrowse(String listener)
        {
            // Does not take DeviceLock, so it takes effect while Browse is still holding that
            // lock.
            RemoveBrowser(listener);

            logger.Info(string.Format("LiveDeviceAccess stopped browsing the device. Name: {0}, Serial: {1}, Interface: {2}", Device.Name, Device.SerialNumber, CommunicationSettings));
        }

        /// <summary>
        /// Null-safe connection check that takes no lock, so it can report a stale state while
        /// another thread is connecting or disconnecting.
        /// </summary>
        public bool IsConnected()
        {
            return Communication != null && Communication.IsConnected;
        }

        /// <summary>
        /// Any exception, including one from a null Communication, is reported as false.
        /// </summary>
        public bool CanCommunicate()
        {
            // ReSharper disable EmptyGeneralCatchClause
            try
            {
                return Communication.CanCommunicate();
            }
            catch (Exception)
            {
                return false;
            }
            // ReSharper restore EmptyGeneralCatchClause
        }

        /// <summary>
        /// Merges channels into the device list; a null argument is ignored and the list is created
        /// on first use for Device.
        /// </summary>
        public void AddChannels(ILiveChannelList addChannels)
        {
            if (addChannels == null)
            {
                return;
            }

            if (Channels == null)
            {
                Channels = new LiveChannelList(Device);
            }

            foreach (ILiveChannel ch in addChannels)
            {
                // Exists on the channel list filters duplicates, so adding the same channel twice
                // keeps one entry.
                if (!Channels.Exists(ch))
                {
                    Channels.Add(ch);
                }
            }
        }

        /// <summary>
        /// Null channel or no list yet means there is nothing to remove.
        /// </summary>
        public void RemoveChannel(ILiveChannel removeChannel)
        {
            if (removeChannel == null || Channels == null)
            {
                return;
            }

            Channels.Remove(removeChannel);
        }

        public void RemoveAllChannels()
        {
            if (Channels == null)
            {
                return;
            }

            Channels.Clear();
        }

        /// <summary>
        /// True only when a channel list exists and holds at least one channel.
        /// </summary>
        public bool ExistsChannels()
        {
            return Channels != null && !Channels.IsEmpty();
        }

        /// <summary>
        /// True while at least one listener is still browsing; read under the browsers lock.
        /// </summary>
        public bool ExistsBrowsers()
        {
            bool result;
            lock (browsers)
            {
                result = browsers.Count > 0;
            }
            return result;
        }

        /// <summary>
        /// Implemented by subclasses to read current channel values for a listener, keyed by an
        /// Int32 per channel.
        /// </summary>
        public abstract Dictionary<Int32, ILiveChannelData> ReadValues(String listener);

        /// <summary>
        /// Implemented by subclasses; ReConnect calls it between Disconnect and Connect after new
        /// settings are stored.
        /// </summary>
        public abstract void Initialize();

        #endregion

        #region Publics Events

        /// <summary>
        /// Raised for connect progress, results, disconnects and browse failures, carrying the
        /// device id, connecting and connected flags, an info key and the listener.
        /// </summary>
        public event EventHandler<LiveDeviceConnectionEventArgs> OnConnectionStateChanged;

        /// <summary>
        /// Raised once per browsed channel with a progress percentage, and once more at the end
        /// with a null channel, 100 and a canceled flag.
        /// </summary>
        public event EventHandler<LiveChannelFoundEventArgs> OnChannelBrowseUpdateEvent;

        #endregion

        #region Publics Properties

        /// <summary>
        /// Set once by the constructor, as are Owner and Device.
        /// </summary>
        public Int64 Uuid { get; private set; }

        /// <summary>
        /// Listener name used when the device acts for itself, as in ReConnect with new settings
        /// and the failure event in CanConnect.
        /// </summary>
        public string Owner { get; private set; }

        public ILiveDevice Device { get; private set; }

        #endregion

        #region Protected

        /// <summary>
        /// Stores identity and settings, then binds the three delegate fields to Connect,
        /// Disconnect and Browse so the Begin methods can invoke them asynchronously.
        /// </summary>
        protected LiveUpdateDevice(long deviceUuid, String owner, ILiveDevice device, ILiveComSettings deviceCommunication)
        {
            CommunicationSettings = deviceCommunication;
            Device = device;
            Uuid = deviceUuid;
            Owner = owner;

            // Set up delegates
            DoBeginConnectDelegate = Connect;
            DoBeginDisconnectDelegate = Disconnect;
            DoBeginBrowseChannelDelegate = Browse;
        }

        /// <summary>
        /// Finalizer path into Dispose, which behaves the same whichever flag it is given.
        /// </summary>
        ~LiveUpdateDevice()
        {
            Dispose(false);
        }

        #endregion

        #region Protected Fire Event Methods

        /// <summary>
        /// Raises OnConnectionStateChanged only when handlers are attached; with none, the call
        /// does nothing.
        /// </summary>
        protected void FireOnConnectionStateChanged(long deviceId, bool isConnecting, bool isConnected,
            ConnectInfoKeys infoKey, String listener)
        {
            if (OnConnectionStateChanged != null)
            {
                OnConnectionStateChanged(this,
                    new LiveDeviceConnectionEventArgs(new LiveDeviceConnectionData(deviceId, isConnecting, isConnected, infoKey), listener));
            }
        }

        /// <summary>
        /// Progress is a percentage in the range up to 100; a null channel marks the closing event
        /// of a browse.
        /// </summary>
        protected void FireOnChannelBrowseUpdateEvent(long deviceId, ILiveChannel channel, float progress,bool isCanceled, String listener)
        {
            if (OnChannelBrowseUpdateEvent != null)
            {
                OnChannelBrowseUpdateEvent(this, new LiveChannelFoundEventArgs(new LiveChannelFoundData(deviceId, channel, progress, isCanceled), listener));
            }
        }

        #endregion

        #region Protected Members

        /// <summary>
        /// Number of IsReConnectAllowed calls refused after each allowed one.
        /// </summary>
        private const int MinLoopsBeforeAutoReconnect = 10;

        protected ILiveComSettings CommunicationSettings { get; set; }
        
        /// <summary>
        /// Created lazily by AddChannels and only replaced there.
        /// </summary>
        protected ILiveChannelList Channels { get; private set; }

        /// <summary>
        /// Must be set by a subclass; Connect, Browse and Disconnect all stop early when it is
        /// null.
        /// </summary>
        protected IDeviceCommunication Communication { get; set; }

        /// <summary>
        /// Opens the device connection under DeviceLock and returns whether it is connected; every
        /// exit through the try, including the early returns, passes through finally, which fires a
        /// final state event with the current connected flag and infoKey.
        /// </summary>
        protected bool Connect(String listener)
        {
            ConnectInfoKeys infoKey = ConnectInfoKeys.Ok;
            bool connected = false;

            // DeviceLock is re-entrant for the holding thread, so Browse can call Connect while it
            // already holds the lock.
            lock (DeviceLock)
            {
                try
                {
                    // With no Communication, returns false and the finally block still reports
                    // connected false with key Ok.
                    if (Communication == null)
                    {
                        return false;
                    }       

                    // Already connected: returns true without probing, and finally reports
                    // connected true with key Ok.
                    if (Communication.IsConnected)
                    {
                        connected = true;
                        return true;
                    }

                    // Announces the connecting phase before the probe, which can block for up to
                    // 10000 ms per address.
                    FireOnConnectionStateChanged(Device.DatabaseId, true, false, infoKey, listener);

                    // CanConnect fires its own No_response_but_sonde_found event to Owner; the
                    // same key is then sent to this listener by the finally block.
                    if (!CanConnect())
                    {
                        infoKey = ConnectInfoKeys.No_response_but_sonde_found;
                        return false;
                    }

                    // The success message below is logged whenever Connect returns without
                    // throwing, even when it returns false.
                    connected = Communication.Connect();
                    logger.Info(string.Format("LiveDeviceAccess successfully opened connection to device. Name: {0}, Serial: {1}, Interface: {2}", Device.Name, Device.SerialNumber, CommunicationSettings));
                    return connected;
                }
                catch (DeviceCommunicationException ex)
                {
                    // Any error code except None forces connected to false before the code is
                    // mapped to an info key.
                    if (ex.ErrorCode != DeviceAccessCodes.None)
                    {
                        connected = false;
                    }

                    // Maps the device error code to the info key sent by the finally block, and
                    // logs a message for each known code.
                    switch (ex.ErrorCode)
                    {
                        case DeviceAccessCodes.InternalError:
                            infoKey = ConnectInfoKeys.Error;
                            logger.Error(string.Format("LiveDeviceAccess connection error. " +
                                                       "Unknown internal error. {0}", ex.Message));
                            break;
                        case DeviceAccessCodes.Connection:
                            infoKey = ConnectInfoKeys.Error;
                            logger.Error(string.Format("LiveDeviceAccess connection error. " +
                                                       "General connection error. {0}", ex.Message));
                            break;
                        case DeviceAccessCodes.Communication:
                            infoKey = ConnectInfoKeys.Error;
                            logger.Error(string.Format("LiveDeviceAccess connection error. " +
                                                       "General communication error. {0}", ex.Message));
                            break;
                        case DeviceAccessCodes.InvalidCommunication:
                            infoKey = ConnectInfoKeys.Error;
                            logger.Error(string.Format("LiveDeviceAccess connection error. " +
                                                       "Invalid communication error. {0}", ex.Message));
                            break;
                        case DeviceAccessCodes.ChecksumCommunication:
                            infoKey = ConnectInfoKeys.Error;
                            logger.Error(string.Format("LiveDeviceAccess connection error. " +
                                                       "Checksum communication error. {0}", ex.Message));
                            break;
                        case DeviceAccessCodes.Device:
                            infoKey = ConnectInfoKeys.Error;
                            logger.Error(string.Format("LiveDeviceAccess connection error. " +
                                                       "Specific device error. {0}", ex.Message));
                            break;
                        case DeviceAccessCodes.UnknownDevice:
                            infoKey = ConnectInfoKeys.Unknown_device;
                            logger.Error(string.Format("LiveDeviceAccess connection error. " +
                                                       "Unknown device error. {0}", ex.Message));
                            break;
                        case DeviceAccessCodes.UnsupportedDevice:
                            infoKey = ConnectInfoKeys.Device_not_supported;
                            logger.Error(string.Format("LiveDeviceAccess connection error. " +
                                                       "Device not supported error. {0}", ex.Message));
                            break;
                        case DeviceAccessCodes.InvalidDeviceResponse:
                            infoKey = ConnectInfoKeys.Error;
                            logger.Error(string.Format("LiveDeviceAccess connection error. " +
                                                       "Invalid device response error. {0}", ex.Message));
                            break;
                        case DeviceAccessCodes.DeviceMismatch:
                            infoKey = ConnectInfoKeys.Error;
                            logger.Error(string.Format("LiveDeviceAccess connection error. " +
                                                       "Device mismatch error. {0}", ex.Message));
                            break;
                        case DeviceAccessCodes.DeviceDisconnected:
                            infoKey = ConnectInfoKeys.No_response_response;
                            logger.Error(string.Format("LiveDeviceAccess connection error. " +
                                                       "Device disconnected error. {0}", ex.Message));
                            break;
                        case DeviceAccessCodes.DeviceNotFound:
                            infoKey = ConnectInfoKeys.No_response_but_sonde_found;
                            logger.Error(string.Format("LiveDeviceAccess connection error. " +
                                                       "Device not found error. {0}", ex.Message));
                            break;
                        case DeviceAccessCodes.Winsocket:
                            infoKey = ConnectInfoKeys.Error;
                            logger.Error(string.Format("LiveDeviceAccess connection error. " +
                                                       "Winsocket error. {0}", ex.Message));
                            break;
                        case DeviceAccessCodes.DeviceAddressNotAvailable:
                            infoKey = ConnectInfoKeys.Timeout;
                            logger.Error(string.Format("LiveDeviceAccess connection error. " +
                                                       "Address not available error. {0}", ex.Message));
                            break;
                        case DeviceAccessCodes.ComPortAlreadyInUse:
                            infoKey = ConnectInfoKeys.Com_port_in_use;
                            logger.Error(string.Format("LiveDeviceAccess connection error. " +
                                                       "COM port already in use error. {0}", ex.Message));
                            break;
                        case DeviceAccessCodes.ComPortDoesNotExists:
                            infoKey = ConnectInfoKeys.Com_port_missing;
                            logger.Error(string.Format("LiveDeviceAccess connection error. " +
                                                       "COM port does not exists. {0}", ex.Message));
                            break;
                        case DeviceAccessCodes.WriteCommandDenied:
                            infoKey = ConnectInfoKeys.Access_denied;
                            logger.Error(string.Format("LiveDeviceAccess connection error. " +
                                                       "Device access denied error. {0}", ex.Message));
                            break;
                        case DeviceAccessCodes.DeviceSpecificError:
                            infoKey = ConnectInfoKeys.Error;
                            logger.Error(string.Format("LiveDeviceAccess connection error. " +
                                                       "Different device found error. {0}", ex.Message));
                            break;
                        case DeviceAccessCodes.WriteParameterError:
                            infoKey = ConnectInfoKeys.Error;
                            logger.Error(string.Format("LiveDeviceAccess connection error. " +
                                                       "Parameter write error. {0}", ex.Message));
                            break;
                        case DeviceAccessCodes.CmdNextAddressError:
                            infoKey = ConnectInfoKeys.Error;
                            logger.Error(string.Format("LiveDeviceAccess connection error. " +
                                                       "Device address error. {0}", ex.Message));
                            break;
                        case DeviceAccessCodes.ConnectionLost:
                            infoKey = ConnectInfoKeys.Error;
                            logger.Error(string.Format("LiveDeviceAccess connection error. " +
                                                       "Connection lost error. {0}", ex.Message));
                            break;
                        case DeviceAccessCodes.ConnectionIsClosed:
                            infoKey = ConnectInfoKeys.Error;
                            logger.Error(string.Format("LiveDeviceAccess connection error. " +
                                                       "Connection is closed error. {0}", ex.Message));
                            break;
                        case DeviceAccessCodes.ConnectionIsAlreadyClosed:
                            infoKey = ConnectInfoKeys.Error;
                            logger.Error(string.Format("LiveDeviceAccess connection error. " +
                                                       "Connection is already closed error. {0}", ex.Message));
                            break;
                        case DeviceAccessCodes.ConnectionClosed:
                            infoKey = ConnectInfoKeys.Error;
                            logger.Error(string.Format("LiveDeviceAccess connection error. " +
                                                       "Connection closed error. {0}", ex.Message));
                            break;
                        // None and ConnectionError leave infoKey at Ok and fire no extra event.
                        case DeviceAccessCodes.None:
                            break;
                        case DeviceAccessCodes.ConnectionError:
                            break;
                        case DeviceAccessCodes.CmdNoMemoryDevice:
                        case DeviceAccessCodes.CmdInvalidDevice:
                        case DeviceAccessCodes.CmdInvalidLength:
                        case DeviceAccessCodes.CmdWrongBaud:
                        case DeviceAccessCodes.CmdInvalidFunction:
                        case DeviceAccessCodes.CmdMalformedLine:
                        case DeviceAccessCodes.CmdNotLocked:
                        case DeviceAccessCodes.CmdNextAddressUpdateNotAllowed:
                        case DeviceAccessCodes.CmdNoMemoryMcu:
                        case DeviceAccessCodes.CmdInvalidBaud:
                        case DeviceAccessCodes.CmdInvalidData:
                        case DeviceAccessCodes.CmdNotBlank:
                        case DeviceAccessCodes.CmdCantCount:
                        case DeviceAccessCodes.CmdReadError:
                        // The listed command codes and any unlisted code fire an Invalid_argument
                        // event here, while infoKey stays Ok, so the finally block then sends a
                        // second event with key Ok.
                        default:
                            FireOnConnectionStateChanged(Device.DatabaseId, false, false, ConnectInfoKeys.Invalid_argument, listener);
                            break;
                    }

                    // Both the detailed device error and the current Communication settings are
                    // logged for every code.
                    logger.Error(string.Format("LiveDeviceAccess connection error. " +
                                               "Message: {0}, Error: {1}, DeviceError: {2}, DeviceMessage: {3}, DeviceName: {4}, Serial: {5}, Interface: {6}",
                        ex.Message, ex.ErrorCode, ex.DeviceError, ex.DeviceMessage,
                        Device.Name, Device.SerialNumber, CommunicationSettings));
                    logger.Error(string.Format("Please check your communication settings. Settings: {0}",
                        Communication));
                    // ReSharper disable EmptyGeneralCatchClause
                    try
                    {
                        // Closes whatever part of the connection was opened; errors from this
                        // cleanup are ignored so the original failure is what gets reported.
                        if (Communication != null)
                        {
                            Communication.Disconnect();
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // ReSharper restore EmptyGeneralCatchClause
                }
                catch (Exception ex)
                {
                    // Any other exception is reported as Invalid_argument with connected false.
                    connected = false;
                    infoKey = ConnectInfoKeys.Invalid_argument;
                    logger.Error(string.Format("LiveDeviceAccess common connection error. " +
                                               "Message: {0}, DeviceName: {1}, Serial: {2}, Interface: {3}",
                                               ex.Message, Device.Name, Device.SerialNumber, CommunicationSettings));
                    logger.Error(string.Format("Please check your communication settings. Settings: {0}", Communication));
                    
                    // ReSharper disable EmptyGeneralCatchClause
                    try
                    {
                        if (Communication != null)
                        {
                            Communication.Disconnect();
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // ReSharper restore EmptyGeneralCatchClause
                }
                finally
                {
                    // Runs on every path out of the try, including the early returns, so each
                    // Connect call ends with exactly this one closing state event.
                    FireOnConnectionStateChanged(Device.DatabaseId, false, connected, infoKey, listener);
                }
            }
            // Reached only after a caught exception, so a failed attempt always returns false.
            return false;
        }

        /// <summary>
        /// Closes the connection under DeviceLock and reports the result to the listener in
        /// finally.
        /// </summary>
        protected void Disconnect(String listener)
        {
            lock (DeviceLock)
            {
                ConnectInfoKeys infoKey = ConnectInfoKeys.Ok;
                // Starts true so the finally event reports true only if the Communication call
                // below completes.
                bool diconnected = true;
                try
                {
                    // Runs before the null check, so even with no Communication every running
                    // browse is marked as canceled.
                    RemoveAllBrowser();

                    if (Communication == null)
                    {
                        // No Communication: returns, and finally reports false with key Ok.
                        diconnected = false;
                        return;
                    }
                    // The state event carries the negation of what Communication.Disconnect
                    // returns, so a true result from Disconnect is reported with the connected
                    // flag false.
                    diconnected = !Communication.Disconnect();
                    logger.Info(string.Format("LiveDeviceAccess successfully closed connection to device. Name: {0}, Serial: {1}, Interface: {2}", Device.Name, Device.SerialNumber, CommunicationSettings));
                }
                catch (DeviceCommunicationException ex)
                {
                    // A device error reports key Error; any other exception reports
                    // Invalid_argument.
                    diconnected = false;
                    infoKey = ConnectInfoKeys.Error;
                    logger.Error(string.Format("LiveDeviceAccess close connection error. " +
                                               "Message: {0}, Error: {1}, DeviceError: {2}, DeviceMessage: {3}, DeviceName: {4}, Serial: {5}, Interface: {6}",
                        ex.Message, ex.ErrorCode, ex.DeviceError, ex.DeviceMessage,
                        Device.Name, Device.SerialNumber, CommunicationSettings));
                }
                catch (Exception ex)
                {
                    diconnected = false;
                    infoKey = ConnectInfoKeys.Invalid_argument;
                    logger.Error(string.Format("LiveDeviceAccess common close connection error. " +
                                               "Message: {0}, DeviceName: {1}, Serial: {2}, Interface: {3}",
                                               ex.Message, Device.Name, Device.SerialNumber, CommunicationSettings));
                }
                finally
                {
                    FireOnConnectionStateChanged(Device.DatabaseId, false, diconnected, infoKey, listener);
                }
            }
        }

        /// <summary>
        /// Walks every channel of the device for one listener, raising an update event per channel
        /// and a closing event in finally; it holds DeviceLock for the whole walk, so other Connect
        /// or Disconnect calls wait until it ends.
        /// </summary>
        protected void Browse(String listener)
        {
            lock (DeviceLock)
            {
                try
                {
                    // The listener is registered before any check so that the finally block can
                    // tell a finished browse from a canceled one by whether it is still listed.
                    AddBrowser(listener);

                    // With no Communication the browse ends at once; finally still sends the
                    // closing event with canceled false.
                    if (Communication == null)
                    {
                        return;
                    }

                    // Connect re-enters DeviceLock on this thread and fires its own state events;
                    // a failed connect ends the browse with the closing event.
                    if (!Connect(listener))
                    {
                        return;
                    }

                    // A count of 0 skips the loop, so the progress division below never runs with
                    // a zero divisor.
                    UInt16 chCount = GetChannelCount();

                    // Progress per channel is (i + 1) * (100 / chCount); with 4 channels the
                    // events report 25, 50, 75 and 100.
                    for (int i = 0; i < chCount; i++)
                    {
                        // check cancel event   
                        if (!ExistsBrowser(listener))
                        {
                            // Breaking leaves the listener out of browsers, so the finally block
                            // reports the browse as canceled.
                            break;
                        }

                        // An inactive channel is reported as a plain LiveChannel without querying
                        // its details.
                        var chState = GetChannelState(i);

                        if (!chState)
                        {
                            FireOnChannelBrowseUpdateEvent(Device.DatabaseId, new LiveChannel(i, false, Device), (i + 1) * (100.0f / chCount), false, listener);

                            // Pauses 50 ms after each inactive channel's report; the DeviceLock
                            // stays held during the pause.
                            System.Threading.Thread.Sleep(50);
                        }
                        else
                        {
                            // Returns null when a non-device error occurs while reading details;
                            // device errors propagate to the catch below.
                            ILiveChannel ch = GetChannelInformation(i);

                            if (ch == null)
                            {
                                // A channel whose details could not be read sends a state event
                                // instead of a browse update, so that channel's progress step is
                                // not reported.
                                FireOnConnectionStateChanged(Device.DatabaseId, false, false,
                                    ConnectInfoKeys.No_sonde_or_sensor_found, listener);
                            }
                            else
                            {
                                FireOnChannelBrowseUpdateEvent(Device.DatabaseId, ch, (i + 1) * (100.0f / chCount), false, listener);
                            }
                        }
                    }
                }
                catch (DeviceCommunicationException ex)
                {
                    // Disconnect and tell the client that we disconnected
                    Disconnect(listener);
                    FireOnConnectionStateChanged(Device.DatabaseId, false, false, ConnectInfoKeys.Device_disconnected, listener);
                    logger.Error(string.Format("LiveDeviceAccess common browse error. " +
                                               "Message: {0}, DeviceName: {1}, Serial: {2}, Interface: {3}",
                                               ex.Message, Device.Name, Device.SerialNumber, CommunicationSettings));
                }
                catch (Exception ex)
                {
                    // Disconnect and tell the client that no sensor/sonde was found
                    Disconnect(listener);
                    // Other errors also disconnect, then report No_sonde_or_sensor_found.
                    FireOnConnectionStateChanged(Device.DatabaseId, false,
                        false,
                        ConnectInfoKeys.No_sonde_or_sensor_found, listener);
                    logger.Error(string.Format("LiveDeviceAccess common browse error. " +
                                                "Message: {0}, DeviceName: {1}, Serial: {2}, Interface: {3}",
                                                ex.Message, Device.Name, Device.SerialNumber, CommunicationSettings));
                }
                finally
                {
                    // RemoveBrowser returns false when the listener was already removed by
                    // EndBrowse or by Disconnect, which is what marks the browse as canceled.
                    bool canceled = !RemoveBrowser(listener);

                    // Waits 150 ms, still under DeviceLock, before the closing event.
                    System.Threading.Thread.Sleep(150);
                    // Closing event always carries a null channel and progress 100, whether the
                    // browse finished, failed or was canceled.
                    FireOnChannelBrowseUpdateEvent(Device.DatabaseId, null, 100.0f, canceled, listener);

                    logger.Info(string.Format("LiveDeviceAccess successfully browsed the device. Name: {0}, Serial: {1}, Interface: {2}", Device.Name, Device.SerialNumber, CommunicationSettings));
                }
            }
        }

        // Only shraed access here, devicelock lock means must already have been obtained
        protected ILiveChannel GetChannelInformation(int channelNr)
        {
            // Reads all details of one channel through the abstract queries; runs while Browse
            // holds DeviceLock.
            try
            {
                string channelName = GetChannelName(channelNr);
                string channelUnit = GetChannelUnit(channelNr);
                byte decimalPlaces = GetChannelDecimalPlaces(channelNr);                
                // The channel type decides whether a counter type is queried; other types keep
                // ChannelCounterTypes.Unknown.
                var channelType = GetChannelType(channelNr);
                ChannelCounterTypes channelCounterType = ChannelCounterTypes.Unknown;

                switch (channelType)
                {
                    case ChannelTypes.Scaled64Counter:
                    case ChannelTypes.Unscaled128Counter:
                        // Only the two counter channel types ask the device for their counter
                        // type.
                        channelCounterType = GetChannelCounterType(channelNr);
                        break;
                }

                // Firmware version is read for each channel and passed to both zoom queries;
                // without an override it is -1.
                int version = GetFirmwareVersion();
                float channelUpperZoom = GetChannelUpperZoom(channelNr, version);
                float channelLowerZoom = GetChannelLowerZoom(channelNr, version);

                return new LiveChannel(channelNr, channelType, true, channelName, channelUnit,
                    channelUpperZoom, channelLowerZoom, decimalPlaces, channelCounterType, Device);
            }
            catch (DeviceCommunicationException ex)
            {
                // Device errors are passed on so that Browse can disconnect and report
                // Device_disconnected.
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other error is logged and turned into null, which Browse reports as
                // No_sonde_or_sensor_found for that channel.
                logger.Error(string.Format("LiveDeviceAccess common get channel information error. " +
                                            "Message: {0}, DeviceName: {1}, Serial: {2}, Interface: {3}",
                                            ex.Message, Device.Name, Device.SerialNumber, CommunicationSettings));
                return null;               
            }
        }

        /// <summary>
        /// Subclasses can override this to supply a version to the zoom queries; the base value is
        /// -1.
        /// </summary>
        protected virtual int GetFirmwareVersion()
        {
            return -1;
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Built from a char array so it is a separate string instance rather than the interned
        /// literal, keeping this lock private to this object.
        /// </summary>
        private readonly String DeviceLock = new String("DeviceLock".ToCharArray());

        /// <summary>
        /// Shared logger instance; the protected field lets subclasses log through it too.
        /// </summary>
        protected EventLogger logger = EventLogger.Instance;

        /// <summary>
        /// Listeners with an active browse; guarded by locking the list itself and never by
        /// DeviceLock.
        /// </summary>
        private List<String> browsers = new List<String>();

        private BeginBrowseChannelDelegate DoBeginBrowseChannelDelegate;

        private BeginConnectDelegate DoBeginConnectDelegate;

        private BeginDisconnectDelegate DoBeginDisconnectDelegate;

        /// <summary>
        /// Upper bound per probed address in CanConnect; a host name resolving to three IPv4
        /// addresses can block for up to 30000 ms.
        /// </summary>
        private const int TcpTestConnectionWaitTimeInMs = 10000;

        /// <summary>
        /// Countdown used by IsReConnectAllowed; its default 0 lets the first reconnect through.
        /// </summary>
        private int TimeoutBeforeReconnect;

        /// <summary>
        /// Number of channels Browse walks, indices 0 to count - 1.
        /// </summary>
        protected abstract UInt16 GetChannelCount();

        /// <summary>
        /// True when the channel is active; inactive channels are reported without querying their
        /// details.
        /// </summary>
        protected abstract Boolean GetChannelState(int number);

        protected abstract string GetChannelName(int number);

        protected abstract string GetChannelUnit(int number);

        protected abstract byte GetChannelDecimalPlaces(int number);

        protected abstract ChannelTypes GetChannelType(int number);

        /// <summary>
        /// The zoom queries take the value from GetFirmwareVersion, -1 unless overridden.
        /// </summary>
        protected abstract float GetChannelUpperZoom(int number, int fwVersion);

        protected abstract float GetChannelLowerZoom(int number, int fwVersion);

        protected abstract ChannelCounterTypes GetChannelCounterType(int number);

        /// <summary>
        /// Set once by Dispose so that later calls return at once.
        /// </summary>
        private bool isDisposed;

        #endregion

        /// <summary>
        /// Null new settings never count as a change; with no current settings any non-null value
        /// does; otherwise CompareTo decides, with 0 meaning equal.
        /// </summary>
        protected bool HasSettingsChanged(ILiveComSettings newSettings)
        {
            if (null == newSettings)
            {
                return false;
            }

            if (null == CommunicationSettings)
            {
                return true;
            }

            return CommunicationSettings.CompareTo(newSettings) != 0;
        }

        /// <summary>
        /// Public dispose entry; shares the guarded body with the finalizer.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// MethodImplOptions.Synchronized locks on this instance for the whole call, so concurrent
        /// Dispose calls run one at a time and the isDisposed check cannot be passed twice.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected virtual void Dispose(bool disposing)
        {
            // ReSharper disable EmptyGeneralCatchClause
            try
            {
                // ReSharper restore EmptyGeneralCatchClause
                if (isDisposed)
                {
                    return;
                }
                isDisposed = true;

                // Detaches event handlers from this instance through LiveEventHelper, so no
                // further connection or browse events reach former subscribers.
                LiveEventHelper.RemoveAllEventHandlers(this);

                // Forces a full collection and waits for pending finalizers before returning, so
                // Dispose blocks until that finishes; any exception here is ignored.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                // ReSharper disable EmptyGeneralCatchClause
            }
            catch (Exception)
            {
            }
            // ReSharper restore EmptyGeneralCatchClause
        }
    }
}
