/*
 * A TCP server that accepts clients on a port, reads framed LiveMessage requests from each one and
 * passes them to a LiveSubscriptionServer, answering each request with a confirmation that carries
 * the request's Uuid. It also pushes events raised by that subscription server (channel data,
 * device connection changes, browse results) to the client named in each event. BeginStart starts
 * a background thread that binds, listens and loops: it posts one BeginAccept at a time and waits
 * on waitForNextUser. The accept callback signals that event so the next accept can be posted, and
 * BeginStop sets abortWaiting before signalling it. receiverList maps each client's remote
 * endpoint string to its socket, and that string is both the message Sender and the event
 * Receiver.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Jalvirio.Fdm.LiveDataInterfaces;
using Jalvirio.Shared.Logging;
using EH.Fdm.Common.Branding.Properties;

namespace Jalvirio.Fdm.LiveDataServers
{
    public class LiveDataServer
    {
        /// <summary>
        /// Runs WaitForNextDataClient and is replaced each time BeginStart gets past its IsStarted
        /// check.
        /// </summary>
        private Thread waitForConnectThread;

        /// <summary>
        /// Owned by this server; its three events are wired in the constructor and unwired in
        /// Close, and every call into it passes the client's endpoint key.
        /// </summary>
        private readonly LiveSubscriptionServer subscriptionServer = new LiveSubscriptionServer();

        /// <summary>
        /// Written by BeginStop and read by the accept loop on the worker thread each time
        /// waitForNextUser releases it.
        /// </summary>
        private bool abortWaiting;

        /// <summary>
        /// True only from a successful Bind and Listen until the accept loop ends; read and written
        /// through IsStarted under lock.
        /// </summary>
        private bool isStarted;

        private readonly EventLogger Logger = EventLogger.Instance;

        private readonly Dictionary<string, Socket> receiverList = new Dictionary<string, Socket>();

        /// <summary>
        /// Manual-reset: cleared before each BeginAccept and set by the accept callback or by
        /// BeginStop, so only one accept is outstanding at a time.
        /// </summary>
        private readonly ManualResetEvent waitForNextUser = new ManualResetEvent(false);

        public LiveDataServer()
        {
            // int.Parse throws if the resource string is not a number, which makes the constructor
            // fail.
            Port = int.Parse(Resources.LiveDataServerDefaultPort);
            subscriptionServer.OnUpdataChannelDataEvent += OnUpdataChannelDataEvent;
            subscriptionServer.OnDeviceChannelBrowseEvent += OnDeviceChannelBrowseEvent;
            subscriptionServer.OnDeviceConnectionChangedEvent += OnDeviceConnectionChangedEvent;
        }
        #region Start and Stop

        /// <summary>
        /// For an instance method, Synchronized locks on this, the same monitor IsStarted takes
        /// with lock(this).
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void BeginStart()
        {
            BeginStart(Port);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void BeginStart(int port)
        {
            try
            {
                // Only returns early once the worker has bound and started listening; otherwise
                // the caller's port is taken.
                if (IsStarted)
                {
                    return;
                }

                // Set before the thread starts because the worker reads Port when it binds.
                Port = port;
                // A previous BeginStop leaves this true, so it must be cleared or the new loop
                // would exit at once.
                abortWaiting = false;

                // The worker takes the caller's culture, and IsBackground keeps it from holding
                // the process open.
                waitForConnectThread = new Thread(WaitForNextDataClient)
                {
                    CurrentCulture = Thread.CurrentThread.CurrentCulture,
                    CurrentUICulture = Thread.CurrentThread.CurrentUICulture,
                    IsBackground = true
                };
                waitForConnectThread.Start();
            }
            catch (Exception e)
            {
                // Errors are logged and not thrown; the caller can check IsStarted to see whether
                // listening began.
                Logger.Error(string.Format("LiveDataServer.Start Error. Message: {0}", e));
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void BeginStop()
        {
            try
            {
                if (!IsStarted)
                {
                    return;
                }
                // The flag is set before the signal, so the loop sees it as soon as WaitOne
                // returns and leaves; the listener is then disposed by its using block.
                abortWaiting = true;
                waitForNextUser.Set();
            }
            catch (Exception e)
            {
                Logger.Error(string.Format("LiveDataServer.Stop Error. Message: {0}", e));
            }
        }

        /// <summary>
        /// lock(this) shares the monitor with the Synchronized methods, so reads here wait while
        /// one of them runs.
        /// </summary>
        public bool IsStarted
        {
            get
            {
                bool res;
                lock (this)
                {
                    res = isStarted;
                }
                return res;
            }
            set
            {
                lock (this)
                {
                    isStarted = value;
                }
            }
        }

        public int Port { get; private set; }

        /// <summary>
        /// After Close, events from subscriptionServer no longer reach clients; sockets already
        /// accepted are not closed here.
        /// </summary>
        public void Close()
        {
            BeginStop();
            subscriptionServer.OnUpdataChannelDataEvent -= OnUpdataChannelDataEvent;
            subscriptionServer.OnDeviceChannelBrowseEvent -= OnDeviceChannelBrowseEvent;
            subscriptionServer.OnDeviceConnectionChangedEvent -= OnDeviceConnectionChangedEvent;
        }

        #endregion


        #region receive

        private void WaitForNextDataClient()
        {
            // Disposing the listener at the end of the using block stops new connections only;
            // accepted sockets stay in receiverList.
            using (var listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp)
            {
                ExclusiveAddressUse = false,
                ReceiveTimeout = 10000,
                SendTimeout = 10000
            })
            {
                try
                {
                    // ReuseAddress lets the port be bound again soon after an earlier listener on
                    // it was closed.
                    listener.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);

                    listener.Bind(new IPEndPoint(IPAddress.Any, Port));
                    // Up to 100 pending connections can queue before they are accepted.
                    listener.Listen(100);
                    listener.Blocking = false;

                    // Reached only after Bind and Listen succeed; if the port is taken, the
                    // SocketException is logged and IsStarted stays false.
                    IsStarted = true;

                    while (!abortWaiting)
                    {
                        waitForNextUser.Reset();
                        listener.BeginAccept(OnConnectionAccept, listener);
                        // Blocks until OnConnectionAccept or BeginStop sets the event, then loops
                        // to post the next accept or exit.
                        waitForNextUser.WaitOne();
                    }
                }
                catch (SocketException e)
                {
                    Logger.Error(e, string.Format("LiveDataServer.DoWaitForNextDataClient SocketException. SocketErrorCode: {0}, ErrorCode: {1} ", e.SocketErrorCode, e.ErrorCode));
                }
                catch (Exception e)
                {
                    Logger.Error(e, "LiveDataServer.DoWaitForNextDataClient General Error.");
                }
                
                // Reached when the loop ends after a stop or after any caught error.
                IsStarted = false;
            }
        }

        /// <summary>
        /// Synchronized, so accept callbacks run one at a time and never overlap RemoveSocket's
        /// changes to receiverList.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void OnConnectionAccept(IAsyncResult ar)
        {
            try
            {
                // Signalled first so the worker posts the next accept while this client is being
                // set up; during a stop the listener is then disposed and EndAccept throws
                // ObjectDisposedException.
                waitForNextUser.Set();

                var listener = (Socket) ar.AsyncState;
                var socket = listener.EndAccept(ar);

                string device = socket.RemoteEndPoint.ToString();

                if (!receiverList.ContainsKey(device))
                {
                    receiverList.Add(device, socket);
                }

                // The state keeps the endpoint key so later reads do not have to read
                // RemoteEndPoint again.
                var state = new LiveStateObject { WorkSocket = socket, Receiver = device };

                // Receives up to 32768 bytes into state.Buffer; ReadCallback continues from there.
                socket.BeginReceive(state.Buffer, 0, 32768, 0, ReadCallback, state);
            }
            catch (SocketException e)
            {
                Logger.Error(e, "LiveDataServer.OnConnectionAccept Socket Error.");
            }
            catch (ObjectDisposedException)
            {
                //LiveDataServer.Stop() is called while receiving. No other handling needed.
            }
            catch (Exception e)
            {
                Logger.Error(e, "LiveDataServer.OnConnectionAccept Error.");
            }
        }


        /// <summary>
        /// Collects the bytes received from one client until a whole message is present, handles
        /// every message in them, then posts the next receive with the same state.
        /// </summary>
        private void ReadCallback(IAsyncResult ar)
        {
            var state = (LiveStateObject)ar.AsyncState;
            var socket = state.WorkSocket;
            // the name the socket was listed under when accepted: Mono reads a gone client's address no more
            string device = state.Receiver;
            try
            {
                int bytesRead = socket.EndReceive(ar);

                if (bytesRead > 0)
                {
                    // Adds the newly received bytes to the bytes collected so far from this
                    // client.
                    state.MessageBytes.AddRange(state.Buffer, bytesRead, 0);
                    // If no complete message is present yet, the collected bytes are kept and the
                    // next receive appends to them.
                    if (LiveMessage.IsComplete(state.MessageBytes))
                    {
                        var clientMessage = new LiveMessage(device, state.MessageBytes);
                        LiveMessage serverMessage = HandleMessage(clientMessage);

                        if (serverMessage != null)
                        {
                            // The reply is sent asynchronously, so handling of any following
                            // messages goes on without waiting.
                            BeginSendServerResponseMessage(socket, serverMessage);
                        }
                        // One read may hold several messages; Index gives where the next begins.
                        // The loop parses each one in turn and stops after a message reports no
                        // more or is not valid; HandleMessage returns null for an invalid message,
                        // so nothing is sent for it.
                        if (clientMessage.HasMore())
                        {
                            var index = clientMessage.Index;
                            var hasMore = true;
                            while (hasMore)
                            {
                                LiveMessage nextClientMessage = new LiveMessage(device, state.MessageBytes, index);
                                hasMore = nextClientMessage.HasMore() && nextClientMessage.IsValid;
                                index = nextClientMessage.Index;
                                LiveMessage next = HandleMessage(nextClientMessage);
                                if (next != null)
                                {
                                    BeginSendServerResponseMessage(socket, next);
                                }
                            }
                        }

                        // Everything collected is dropped once the messages are handled, so the
                        // next read starts a new message.
                        state.MessageBytes.Clear();
                        state.Buffer = new byte[32768];
                    }
                    else if (!LiveMessage.IsParseable(state.MessageBytes))
                    {
                        state.MessageBytes.Clear();
                        state.Buffer = new byte[32768];
                    }
                }
                else
                {
                    // A zero-byte read means the peer closed the connection; the socket is closed
                    // and no further receive is posted, which ends this client's read loop.
                    socket.Shutdown(SocketShutdown.Both);
                    socket.Close();
                    return;
                }
                // The same state is reused, so a partial message carries over into the next read.
                socket.BeginReceive(state.Buffer, 0, 32768, 0, ReadCallback, state);
            }
            catch (SocketException)
            {
                // Uses the key saved at accept time, so the client's entry and its subscriptions
                // are removed even though the connection is gone.
                RemoveSocket(device);
                Logger.Info("LiveDataServer.ReadCallback Error. Client connection not correctly closed");
            }
            catch (Exception e)
            {
                Logger.Error(e, "LiveDataServer.ReadCallback Error.");
                // For errors other than socket errors, the partial message is dropped and reading
                // resumes only while the socket still reports itself connected.
                if (socket.Connected)
                {
                    state.MessageBytes.Clear();
                    state.Buffer = new byte[32768];
                    socket.BeginReceive(state.Buffer, 0, 32768, 0, ReadCallback, state);
                }
            }
        }
        #endregion

        #region Receiver Socket Handling

        /// <summary>
        /// Poll returns true for reading either when data is waiting or when the peer has closed;
        /// Available being 0 means the peer closed, so only that case gives false. It waits up to
        /// 1000 microseconds.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private bool IsSocketConnected(string receiver)
        {
            if (!receiverList.ContainsKey(receiver))
            {
                return false;
            }
            var socket = receiverList[receiver];
            return !(socket.Poll(1000, SelectMode.SelectRead) && (socket.Available == 0));
        }
        /// <summary>
        /// Synchronized, like the accept callback. An unknown key does nothing, so repeated calls
        /// for one client have no further effect.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void RemoveSocket(string receiver)
        {
            if (!receiverList.ContainsKey(receiver))
            {
                return;
            }
            receiverList.Remove(receiver);
            // Asks the subscription server to end every subscription held by this receiver; the
            // socket itself is not closed here.
            subscriptionServer.BeginUnSubscribe(receiver);
        }

        /// <summary>
        /// Null or empty receivers count as absent instead of being looked up.
        /// </summary>
        private bool ExistsSocket(string receiver)
        {
            return !string.IsNullOrEmpty(receiver) && receiverList.ContainsKey(receiver);
        }

        #endregion


        #region Send
        /// <summary>
        /// Completes a send started by BeginSendServerResponseMessage; a failure is only logged,
        /// with the exception message.
        /// </summary>
        private void WriteCallback(IAsyncResult ar)
        {
            try
            {
                var socket = (Socket)ar.AsyncState;
                socket.EndSend(ar);
            }
            catch (Exception e)
            {
                Logger.Error(string.Format("LiveDataServer WriteCallback Error. Message: {0}", e.Message));
            }
        }

        #endregion


        #region Message Handling

        /// <summary>
        /// Returns the reply to send, or null when there is none: for a null or invalid message and
        /// for any type not in the switch.
        /// </summary>
        private LiveMessage HandleMessage(LiveMessage clientMessage)
        {
            if (clientMessage == null || !clientMessage.IsValid)
            {
                return null;
            }
            // The message's type byte is cast to LiveMessageKeys, so any value not listed falls to
            // default.
            switch ((LiveMessageKeys)clientMessage.Type)
            {
                case LiveMessageKeys.ClientFindChannelsRequest:
                    {
                        return HandleFindChannelsMessage(clientMessage);
                    }
                case LiveMessageKeys.ClientCancelFindChannelsRequest:
                    {
                        return HandleCancelFindChannelsMessage(clientMessage);
                    }
                case LiveMessageKeys.ClientSubscribeRequest:
                    {
                        return HandleSubscribeChannelsMessage(clientMessage);
                    }
                case LiveMessageKeys.ClientUnSubscribeRequest:
                    {
                        return HandleUnSubscribeChannelsMessage(clientMessage);
                    }
                case LiveMessageKeys.ClientChangeUpdateRateRequest:
                    {
                        return HandleChangeUpdateRateMessage(clientMessage);
                    }
                case LiveMessageKeys.ClientDisconnectRequest:
                    {
                        return HandleClientDisconnectMessage(clientMessage);
                    }
                case LiveMessageKeys.ClientChangeCommunicationRequest:
                    {
                        return HandleComChangedMessage(clientMessage);
                    }
                default:
                    return HandleUnknownClientRequest(clientMessage);
            }
        }

        /// <summary>
        /// Like the handlers below, it parses the payload, acts for the sender and answers with one
        /// byte, 1 for success and 0 for failure, tagged with the request's Uuid.
        /// </summary>
        private LiveMessage HandleComChangedMessage(LiveMessage clientMessage)
        {
            var comData = new LiveComSettingsData(clientMessage.Data);
            bool res = subscriptionServer.ChangeCommunication(comData.DeviceId, comData.Settings, clientMessage.Sender);
            var data = new List<byte> { Convert.ToByte(res) };
            return new LiveMessage(data, (byte)LiveMessageKeys.ClientConfirmationResponse, clientMessage.Uuid);
        }

        /// <summary>
        /// The client is unlisted only when its Disconnect flag is set; the parsed data is sent
        /// back under the request's own type.
        /// </summary>
        private LiveMessage HandleClientDisconnectMessage(LiveMessage clientMessage)
        {
            var d = new LiveDisconnectData(clientMessage.Data);
            if (d.Disconnect)
            {
                RemoveSocket(clientMessage.Sender);
            }
            var data = d.ToBytes();
            return new LiveMessage(data, (byte) LiveMessageKeys.ClientDisconnectRequest, clientMessage.Uuid);
        }

        private LiveMessage HandleUnknownClientRequest(LiveMessage clientMessage)
        {
            return null;
        }

        private LiveMessage HandleFindChannelsMessage(LiveMessage clientMessage)
        {
            var liveDevice = new LiveDevice(clientMessage.Data);
            bool res = subscriptionServer.BeginFindChannels(liveDevice, clientMessage.Sender);
            var data = new List<byte> { Convert.ToByte(res) };
            return new LiveMessage(data, (byte)LiveMessageKeys.ClientConfirmationResponse, clientMessage.Uuid);
        }

        private LiveMessage HandleCancelFindChannelsMessage(LiveMessage clientMessage)
        {
            var liveDevice = new LiveDevice(clientMessage.Data);
            bool res = subscriptionServer.BeginCancelFindChannels(liveDevice, clientMessage.Sender);
            var data = new List<byte> { Convert.ToByte(res) };
            return new LiveMessage(data, (byte)LiveMessageKeys.ClientConfirmationResponse, clientMessage.Uuid);
        }

        private LiveMessage HandleSubscribeChannelsMessage(LiveMessage clientMessage)
        {
            var channelList = new LiveChannelList(clientMessage.Data);
            bool res = subscriptionServer.BeginSubscribe(channelList, clientMessage.Sender);
            var data = new List<byte> { Convert.ToByte(res) };
            return new LiveMessage(data, (byte)LiveMessageKeys.ClientConfirmationResponse, clientMessage.Uuid);
        }

        private LiveMessage HandleUnSubscribeChannelsMessage(LiveMessage clientMessage)
        {
            var channelList = new LiveChannelList(clientMessage.Data);
            bool res = subscriptionServer.BeginUnSubscribe(channelList, clientMessage.Sender);
            var data = new List<byte> { Convert.ToByte(res) };
            return new LiveMessage(data, (byte)LiveMessageKeys.ClientConfirmationResponse, clientMessage.Uuid);
        }

        private LiveMessage HandleChangeUpdateRateMessage(LiveMessage clientMessage)
        {
            var updateData = new LiveUpdateRateData(clientMessage.Data);
            bool res = subscriptionServer.ChangeUpdateRate(updateData.Device, updateData.NewUpdateRate, clientMessage.Sender);
            var data = new List<byte> { Convert.ToByte(res) };
            return new LiveMessage(data, (byte)LiveMessageKeys.ClientConfirmationResponse, clientMessage.Uuid);
        }
        #endregion


        #region Send Server Response Messages


        /// <summary>
        /// Returns false only when BeginSend throws; a null message counts as sent. On a
        /// SocketException the socket is shut down and closed, with any error there ignored.
        /// </summary>
        private bool BeginSendServerResponseMessage(Socket socket, LiveMessage serverMessage)
        {
            if (serverMessage == null)
            {
                return true;
            }
            try
            {
                // ToArray copies the message bytes into the array that is sent.
                socket.BeginSend(serverMessage.Data.ToArray(), 0, serverMessage.Data.Count, 0, WriteCallback, socket);
                return true;
            }
            catch (SocketException)
            {
                try
                {
                    socket.Shutdown(SocketShutdown.Both);
                    socket.Close();
                    Logger.Info("LiveDataServer.BeginSendServerResponseMessage client connection is closed.");
                }
                catch (Exception)
                {
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Blocking counterpart used by two of the event handlers. A SocketError result other than
        /// Success is logged but still returns true; only a thrown exception gives false.
        /// </summary>
        private bool SendServerResponseMessage(Socket socket, LiveMessage serverMessage)
        {
            if (serverMessage == null)
            {
                return true;
            }
            try
            {
                SocketError res;
                socket.Send(serverMessage.Data.ToArray(), 0, serverMessage.Data.Count, 0, out res);

                if (res != SocketError.Success)
                {
                    string receiverName = string.Empty;
                    try
                    {
                        // RemoteEndPoint can throw on a socket that is no longer connected, so the
                        // name is read under its own try and stays empty if that fails.
                        receiverName = socket.RemoteEndPoint.ToString();
                    }
                    catch (Exception)
                    {
                       
                    }
                    
                    Logger.Error("SocketError occourred. Error: {0}, Receiver: {1}", res, receiverName);

                }
                return true;
            }
            catch (SocketException)
            {
                try
                {
                    socket.Shutdown(SocketShutdown.Both);
                    socket.Close();
                    Logger.Info("LiveDataServer.SendServerResponseMessage client connection is closed.");
                }
                catch (Exception)
                {
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }


        #endregion

        #region Events
        /// <summary>
        /// Pushes channel data to the receiver named in the event; when that receiver is not
        /// listed, ExistsReceiver is set to false in the event args for the code that raised it.
        /// </summary>
        private void OnUpdataChannelDataEvent(object sender, LiveDataEventArgs e)
        {
            try
            {
                if (!ExistsSocket(e.Receiver))
                {
                    e.ExistsReceiver = false;
                    return;
                }
                var socket = receiverList[e.Receiver];
                // Pushed without a Uuid because it answers no single request.
                var serverMessage = new LiveMessage(e.Data.ToBytes(), (byte)LiveMessageKeys.ClientUpdateDataResponse);
                // A failed send unlists the receiver and ends its subscriptions through
                // RemoveSocket.
                if (BeginSendServerResponseMessage(socket, serverMessage) == false)
                {
                    //Remove faulty socket
                    Logger.Error("LiveDataServer.OnUpdataChannelDataEvent receiver removed. Receiver: {0}", e.Receiver);
                    RemoveSocket(e.Receiver);
                }
            }
            catch (Exception)
            {
            }
        }

       
        /// <summary>
        /// Same pattern as OnUpdataChannelDataEvent, but it sends with the blocking method and uses
        /// the ClientConnectionResponse type.
        /// </summary>
        private void OnDeviceConnectionChangedEvent(object sender, LiveDeviceConnectionEventArgs e)
        {
            try
            {
                if (!ExistsSocket(e.Receiver))
                {
                    e.ExistsReceiver = false;
                    return;
                }
                var socket = receiverList[e.Receiver];
                var serverMessage = new LiveMessage(e.Data.ToBytes(), (byte)LiveMessageKeys.ClientConnectionResponse);
                if (SendServerResponseMessage(socket, serverMessage) == false)
                {
                    //Remove faulty socket
                    Logger.Error("LiveDataServer.OnDeviceConnectionChangedEvent receiver removed. Receiver: {0}", e.Receiver);
                    RemoveSocket(e.Receiver);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Browse results are sent under the ClientFindChannelsRequest type, the same type the
        /// client used to start the search.
        /// </summary>
        private void OnDeviceChannelBrowseEvent(object sender, LiveChannelFoundEventArgs e)
        {
            try
            {
                if (!ExistsSocket(e.Receiver))
                {
                    e.ExistsReceiver = false;
                    return;
                }
                var socket = receiverList[e.Receiver];
                var serverMessage = new LiveMessage(e.Data.ToBytes(), (byte)LiveMessageKeys.ClientFindChannelsRequest);
                if (SendServerResponseMessage(socket, serverMessage) == false)
                {
                    //Remove faulty socket
                    Logger.Error("LiveDataServer.OnDeviceChannelBrowseEvent receiver removed. Receiver: {0}", e.Receiver);
                    RemoveSocket(e.Receiver);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
