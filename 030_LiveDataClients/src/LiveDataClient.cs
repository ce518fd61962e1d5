/*
 * Keeps one TCP connection to a live data server, turning caller requests into messages and the
 * server's byte stream back into events. BeginConnect resolves the address, creates the socket and
 * starts an asynchronous connect; its completion in OnConnectionAccept raises the server
 * connection event. Each request method checks IsConnected, has LiveMessageFactory build a
 * message, sends it asynchronously and then calls BeginReceiveServerResponse, which starts at most
 * one receive loop per socket. OnReceivedData collects bytes until LiveMessage reports a complete
 * message, dispatches each contained message through HandleMessage to the matching Fire method,
 * and re-arms the receive. The instance itself is the lock shared by IsConnected, the receive-loop
 * bookkeeping, OnReceivedData and Dispose.
 */
#region Using Directives

using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using Jalvirio.Fdm.LiveDataInterfaces;
using Jalvirio.Shared.Logging;
using LiveChannelDataList = Jalvirio.Fdm.LiveDataInterfaces.LiveChannelDataList;
using LiveComSettingsData = Jalvirio.Fdm.LiveDataInterfaces.LiveComSettingsData;

#endregion

namespace Jalvirio.Fdm.LiveDataClients
{
    /// <summary>
    /// This class opens a tcp socket connection to a data server. 
    /// It creates request messages for actions that can be performed on the server side
    /// and sends them to the server. The responses from the server are received asynchronously
    /// and the various events are fired on the clients side.
    /// </summary>
    public sealed class LiveDataClient : ILiveDataClient
    {
        #region Internal Fields

        /// <summary>
        /// Builds every outgoing request; each request method passes its payload together with the
        /// LiveMessageKeys value that tells the server which action is meant.
        /// </summary>
        private readonly LiveMessageFactory messageFactory = new LiveMessageFactory();
        private readonly Jalvirio.Shared.Logging.EventLogger logger = EventLogger.Instance;

        /// <summary>
        /// BeginConnect assigns a new socket here, and sends, receives and closes all act on
        /// whichever socket the field holds at that moment.
        /// </summary>
        private Socket clientSocket; // clients socket that connects to the remote end
        /// <summary>
        /// Compared with clientSocket under the instance lock, so repeated calls to
        /// BeginReceiveServerResponse start at most one loop per socket; a socket created by a
        /// later BeginConnect differs from this value, which lets a fresh loop start on it.
        /// </summary>
        private Socket receivingSocket; // socket that currently has a receive loop running
        /// <summary>
        /// Set once by Dispose so that a second call, including the one from the finalizer, returns
        /// without touching the socket again.
        /// </summary>
        private bool isDisposed;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LiveDataClient"/> class.
        /// </summary>
        public LiveDataClient()
        {
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="LiveDataClient"/> class. 
        /// </summary>
        ~LiveDataClient()
        {
            // Lets the socket be shut down even when the caller never disposes; the isDisposed
            // flag makes this harmless after an explicit Dispose.
            Dispose();
        }

        #endregion

        #region Interface Implementation

        /// <summary>
        /// Gets or sets whether received frames are written to the console.
        /// </summary>
        public bool IsLogging { get; set; }

        /// <summary>
        /// Gets whether the client socket is connected with the server socket.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                bool connected;
                // Locks on the instance, the same monitor that the Synchronized attribute uses for
                // OnReceivedData and Dispose, so the check never overlaps with those methods.
                lock (this)
                {
                    // Socket.Connected reflects the outcome of the last socket operation, so a
                    // peer that dropped silently still reads as connected until a send or receive
                    // fails.
                    connected = clientSocket != null && clientSocket.Connected;
                }

                return connected;
            }
        }

        /// <summary>
        /// Begins a connection with a server. This actually just creates the socket for the server
        /// and begins listening asynchronously for server responses that are of interest.
        /// When the connection changed event is fired the client can find out if the server socket works
        /// by calling the <see cref="IsConnected"/> property.
        /// </summary>
        /// <param name="serverAddress">The adresse (IP/Domain name) of the server socket.</param>
        /// <param name="portNumber">The port of the server socket.</param>
        public void BeginConnect(string serverAddress, ushort portNumber)
        {
            try
            {
                // An already connected client ignores the call, so reconnecting to another server
                // requires the current connection to end first.
                if (IsConnected)
                {
                    return;
                }

                // Stored before any socket work so that later callbacks, which receive no address,
                // can report events with the address the caller gave.
                ServerAddress = serverAddress;
                PortNumber = portNumber;

                IPAddress ipAddress;
                // A literal IPv4 address skips name resolution; anything that does not parse as an
                // address is treated as a host name.
                bool isIPAddress = IPAddress.TryParse(serverAddress, out ipAddress);
                if (isIPAddress)
                {
                    // A zero-second linger makes Close drop unsent data and reset the connection
                    // at once instead of waiting. The 10000 ms timeouts apply to synchronous sends
                    // and receives, not to the Begin calls used here.
                    clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp) // IPv4
                        {
                            ExclusiveAddressUse = false,
                            LingerState = new LingerOption(true, 0),
                            ReceiveTimeout = 10000,
                            SendTimeout = 10000
                        };

                    IPEndPoint serverEndPoint = new IPEndPoint(ipAddress, portNumber);
                    // Returns at once; success or failure is reported later through
                    // OnConnectionAccept on another thread.
                    clientSocket.BeginConnect(serverEndPoint, OnConnectionAccept, null);
                }
                else // is domain
                {
                    // This lookup is synchronous and blocks the caller; an unknown host surfaces
                    // as a SocketException and is mapped to NoSuchHost below.
                    IPHostEntry addressList = Dns.GetHostEntry(serverAddress);
                    foreach (IPAddress address in addressList.AddressList)
                    {
                        // Only the first IPv4 entry is tried. If the host has no IPv4 address, no
                        // socket is created, no connect starts and no event is raised here.
                        if (address.AddressFamily == AddressFamily.InterNetwork) // IPv4
                        {
                            IPEndPoint serverEndPoint = new IPEndPoint(address, portNumber);
                            clientSocket = new Socket(serverEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp)
                                {
                                    ExclusiveAddressUse = false,
                                    LingerState = new LingerOption(true, 0),
                                    ReceiveTimeout = 10000,
                                    SendTimeout = 10000
                                };

                            clientSocket.BeginConnect(serverEndPoint, OnConnectionAccept, null);
                            // Stops after the first usable address, so other addresses of the host
                            // are never attempted if this one fails.
                            break;
                        }
                    }
                }

                // The connect is still pending at this point, so this call may find the socket not
                // yet connected and return; every request method repeats it, so the loop starts at
                // the latest with the first request after the connection is up.
                BeginReceiveServerResponse();
            }
            catch (SocketException e)
            {
                // Translates the socket error into a ConnectInfoKeys reason for listeners.
                // InvalidArgument and any error without a case raise no event here, unlike
                // OnConnectionAccept, whose default branch reports ServerRefused.
                switch (e.ErrorCode)
                {
                    case (int)SocketError.AddressNotAvailable:
                        FireOnLiveServerConnectionChangedEvent(new LiveConnectionData(false, ConnectInfoKeys.BadServerAddress), serverAddress);
                        break;
                    case (int)SocketError.HostNotFound:
                        FireOnLiveServerConnectionChangedEvent(new LiveConnectionData(false, ConnectInfoKeys.NoSuchHost), serverAddress);
                        break;
                    case (int)SocketError.HostUnreachable:
                        FireOnLiveServerConnectionChangedEvent(new LiveConnectionData(false, ConnectInfoKeys.ServerRefused), serverAddress);
                        break;
                    case (int)SocketError.TimedOut:
                        FireOnLiveServerConnectionChangedEvent(new LiveConnectionData(false, ConnectInfoKeys.Timeout), serverAddress);
                        break;
                    case (int)SocketError.InvalidArgument:
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Failures other than socket errors, such as an invalid argument to the lookup,
                // are logged and reported as CouldNotConnect.
                logger.Error(string.Format("LiveDataClient BeginConnect. " + "Message: {0}", ex.Message));
                FireOnLiveServerConnectionChangedEvent(new LiveConnectionData(false, ConnectInfoKeys.CouldNotConnect), serverAddress);
            }
        }

        /// <summary>
        /// Gracefully closes the connection to the server.
        /// </summary>
        public void BeginDisconnect()
        {
            try
            {
                // Without a connection there is nothing to close, and no event is raised.
                if (IsConnected == false)
                {
                    return;
                }

                // The disconnect is requested from the server rather than done locally; a reply
                // carrying this same message key is routed by HandleMessage to
                // HandleServerDisconnectMessage, which closes the socket.
                LiveDisconnectData disconnectData = new LiveDisconnectData(true);
                LiveMessage requestMessage = messageFactory.CreateRequestMessage(disconnectData,
                                                                                 LiveMessageKeys.ClientDisconnectRequest);

                BeginSendClientRequest(requestMessage);
                // Ensures a receive loop exists so that the server's answer to the request is
                // read; each request method ends with this same send-then-receive pair.
                BeginReceiveServerResponse();
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("LiveDataClient BeginDisconnect. " + "Message: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Starts the auto-scanning to find new channels for the given device.
        /// </summary>
        /// <param name="device"></param>
        public void BeginFindChannels(ILiveDevice device)
        {
            try
            {
                if (IsConnected == false)
                {
                    return;
                }

                // The device object itself is the payload; the message key alone distinguishes a
                // scan start from the cancel request below.
                LiveMessage requestMessage = messageFactory.CreateRequestMessage(device,
                                                                                 LiveMessageKeys.
                                                                                     ClientFindChannelsRequest);

                BeginSendClientRequest(requestMessage);
                BeginReceiveServerResponse();
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("LiveDataClient BeginFindChannels. " + "Message: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Cancels the auto-scanning.
        /// </summary>
        /// <param name="device"></param>
        public void BeginCancelFindChannels(ILiveDevice device)
        {
            try
            {
                if (IsConnected == false)
                {
                    return;
                }

                // Same payload as BeginFindChannels; only the ClientCancelFindChannelsRequest key
                // differs.
                LiveMessage requestMessage = messageFactory.CreateRequestMessage(device,
                                                                                 LiveMessageKeys.
                                                                                     ClientCancelFindChannelsRequest);

                BeginSendClientRequest(requestMessage);
                BeginReceiveServerResponse();
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("LiveDataClient BeginCancelFindChannels. " + "Message: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Subscribes the specified list of channels on the server side and thus
        /// causes the server to start polling and updating values for the given channels.
        /// </summary>
        /// <param name="channels"></param>
        public void BeginSubscribe(ILiveChannelList channels)
        {
            try
            {
                if (IsConnected == false)
                {
                    return;
                }

                // Sends the whole channel list in one message; an unconnected client drops the
                // request without any notice to the caller.
                LiveMessage requestMessage = messageFactory.CreateRequestMessage(channels,
                                                                                 LiveMessageKeys.ClientSubscribeRequest);

                BeginSendClientRequest(requestMessage);
                BeginReceiveServerResponse();
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("LiveDataClient BeginSubscribe. " + "Message: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Unsubscribes the specified list of channels on the server side and thus
        /// causes the server to stop polling and updating values for the given channels.
        /// Any channel on server side that is not in any subscription list anymore will
        /// not be polled anymore.
        /// </summary>
        /// <param name="channels"></param>
        public void BeginUnSubscribe(ILiveChannelList channels)
        {
            try
            {
                if (IsConnected == false)
                {
                    return;
                }

                // Mirrors BeginSubscribe with the unsubscribe key, so the same list shape is
                // expected for both.
                LiveMessage requestMessage = messageFactory.CreateRequestMessage(channels,
                                                                                 LiveMessageKeys.
                                                                                     ClientUnSubscribeRequest);

                BeginSendClientRequest(requestMessage);
                BeginReceiveServerResponse();
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("LiveDataClient BeginUnSubscribe. " + "Message: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Changes the update rate for the given device. Thus causes the server to
        /// decide how long it will wait between polling intervals.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="updateRateInMs"></param>
        public void ChangeUpdateRate(ILiveDevice device, int updateRateInMs)
        {
            try
            {
                if (IsConnected == false)
                {
                    return;
                }

                // The rate is passed through unchanged, so no range check on updateRateInMs
                // happens on this side.
                LiveUpdateRateData updateData = new LiveUpdateRateData(device, updateRateInMs);
                LiveMessage requestMessage = messageFactory.CreateRequestMessage(updateData,
                                                                                 LiveMessageKeys.
                                                                                     ClientChangeUpdateRateRequest);

                BeginSendClientRequest(requestMessage);
                BeginReceiveServerResponse();
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("LiveDataClient ChangeUpdateRate. " + "Message: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Changes the communication settings for the given device. Thus causes the server
        /// to switch the connection used for the given device.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="newSettings"></param>
        public void ChangeCommunication(long deviceId, ILiveComSettings newSettings)
        {
            try
            {
                // Checked before the connection state, so a null value is logged even while
                // disconnected; the thrown exception is caught by this method's own catch and only
                // logged, so it never reaches the caller.
                if (newSettings == null)
                {
                    throw new NullReferenceException("newSettings");
                }

                if (IsConnected == false)
                {
                    return;
                }

                // Pairs the device id with the new settings so the server can tell which device's
                // connection to switch.
                LiveComSettingsData comData = new LiveComSettingsData(deviceId, newSettings);
                LiveMessage requestMessage = messageFactory.CreateRequestMessage(comData,
                                                                                 LiveMessageKeys.
                                                                                     ClientChangeCommunicationRequest);

                BeginSendClientRequest(requestMessage);
                BeginReceiveServerResponse();
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("LiveDataClient ChangeCommunication. " + "Message: {0}", ex.Message));
            }
        }

        #endregion

        #region Private Methods (Connection)

        // will be called when server accepted the socket connection
        private void OnConnectionAccept(IAsyncResult result)
        {
            try
            {
                // A callback without a socket, for example after a failed host lookup left none,
                // is reported as CouldNotConnect instead of throwing.
                if (!result.IsCompleted || clientSocket == null)
                {
                    logger.Error("LiveDataClient OnConnectionAccept. " + "Client socket not valid.");
                    FireOnLiveServerConnectionChangedEvent(new LiveConnectionData(false, ConnectInfoKeys.CouldNotConnect), ServerAddress);
                    return;
                }

                // EndConnect throws when the connection attempt failed, which sends control to the
                // SocketException mapping below.
                clientSocket.EndConnect(result);
                if (clientSocket.Connected == false)
                {
                    logger.Error("LiveDataClient OnConnectionAccept. " + "Client socket not connected.");
                    FireOnLiveServerConnectionChangedEvent(new LiveConnectionData(false, ConnectInfoKeys.CouldNotConnect), ServerAddress);
                    return;
                }

                // The only place where a successful connection is announced; listeners can then
                // read IsConnected.
                FireOnLiveServerConnectionChangedEvent(new LiveConnectionData(true, ConnectInfoKeys.NoInfo), ServerAddress);
            }
            catch (SocketException e)
            {
                // A refused connection has no case of its own and falls into the default branch,
                // so listeners see ServerRefused.
                switch (e.ErrorCode)
                {
                    case (int)SocketError.AddressNotAvailable:
                        FireOnLiveServerConnectionChangedEvent(new LiveConnectionData(false, ConnectInfoKeys.BadServerAddress), ServerAddress);
                        break;
                    case (int)SocketError.HostNotFound:
                        FireOnLiveServerConnectionChangedEvent(new LiveConnectionData(false, ConnectInfoKeys.NoSuchHost), ServerAddress);
                        break;
                    case (int)SocketError.HostUnreachable:
                        FireOnLiveServerConnectionChangedEvent(new LiveConnectionData(false, ConnectInfoKeys.ServerRefused), ServerAddress);
                        break;
                    case (int)SocketError.TimedOut:
                        FireOnLiveServerConnectionChangedEvent(new LiveConnectionData(false, ConnectInfoKeys.Timeout), ServerAddress);
                        break;
                    case (int)SocketError.InvalidArgument:
                        break;
                    default:
                        FireOnLiveServerConnectionChangedEvent(new LiveConnectionData(false, ConnectInfoKeys.ServerRefused), ServerAddress);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any other failure during connection completion is also reported to listeners as
                // ServerRefused.
                logger.Error(string.Format("LiveDataClient OnConnectionAccept. " + "Message: {0}", ex.Message));
                FireOnLiveServerConnectionChangedEvent(new LiveConnectionData(false, ConnectInfoKeys.ServerRefused), ServerAddress);
            }
        }

        #endregion

        #region Private Methods (Async send)

        // callback for async send data to a remote host
        private void OnSendRequestCompleted(IAsyncResult result)
        {
            try
            {
                // Ends the send on the current clientSocket field rather than on the socket stored
                // in the state object; failures are only logged.
                clientSocket.EndSend(result);
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("LiveDataClient OnSendRequestCompleted. " + "Message: {0}", ex.Message));
            }
        }

        // sends a client request. note that its async
        private void BeginSendClientRequest(LiveMessage message)
        {
            try
            {
                // Serialises the message's bytes into an array once, because BeginSend needs a
                // contiguous buffer.
                byte[] messageData = message.Data.ToArray();

                LiveStateObject so = new LiveStateObject();
                so.WorkSocket = clientSocket;

                SocketError error;
                // This overload reports socket failures through error rather than throwing them;
                // they are logged below and the request is not retried.
                clientSocket.BeginSend(messageData, 0, messageData.Length, SocketFlags.None, out error,
                                       OnSendRequestCompleted,
                                       so);

                if (error != SocketError.Success)
                {
                    logger.Error(string.Format("LiveDataClient BeginSendClientRequest. Socket error: {0}", error));
                }
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("LiveDataClient BeginSendClientRequest. " + "Message: {0}", ex.Message));
            }
        }

        #endregion

        #region Private Methods (Async receive)

        /// <summary>
        /// Starts the receive loop for the current socket unless one is already running on it, so
        /// every request method can call this freely.
        /// </summary>
        private void BeginReceiveServerResponse()
        {
            // A fresh state object per loop carries the buffer and the byte list that collects
            // partial messages across reads.
            LiveStateObject so = new LiveStateObject();
            so.WorkSocket = clientSocket;

            try
            {
                if (IsConnected == false)
                {
                    return;
                }

                // The check and the assignment must happen under one lock; otherwise two threads
                // could both see no loop and start two receives on the same socket.
                lock (this)
                {
                    if (receivingSocket == clientSocket)
                    {
                        return;
                    }

                    receivingSocket = clientSocket;
                }

                // OnReceivedData re-arms itself after each read, so this single call keeps the
                // loop running until the socket closes, a disconnect message arrives or an error
                // occurs.
                clientSocket.BeginReceive(so.Buffer, 0, so.Buffer.Length, SocketFlags.None, OnReceivedData,
                                          so);
            }
            catch (Exception ex)
            {
                // Clearing the marker lets a later call try again after a failed start.
                lock (this)
                {
                    receivingSocket = null;
                }

                logger.Error(string.Format("LiveDataClient BeginReceiveServerResponse. " + "Message: {0}", ex.Message));
            }
        }

        // this is responsible for receiving and fire the events that cause all changes to do on the gui
        // or whatever program lies on top of this.
        // parts of a previous response may still be inside the buffer, so the received bytes are collected
        // until a complete message is available. the buffer has a length of 32kb, a message will always be smaller
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnReceivedData(IAsyncResult ar)
        {
            try
            {
                // The state object is the one created in BeginReceiveServerResponse and passed
                // along on every re-arm, so its byte list persists between reads.
                LiveStateObject so = (LiveStateObject)ar.AsyncState;
                Socket workSocket = so.WorkSocket;
                // A socket closed locally, for example by Dispose or a disconnect message, ends
                // the loop here without raising any event.
                if (!workSocket.Connected)
                {
                    return;
                }

                // complete reading
                SocketError error;
                // Zero bytes means the server closed its side; that case is handled in the else
                // branch below.
                int bytesRead = workSocket.EndReceive(ar, out error);

                if (bytesRead > 0)
                {
                    // The fresh bytes are appended to what earlier reads left, because one message
                    // can arrive split over several reads.
                    so.MessageBytes.AddRange(so.Buffer, bytesRead, 0); // we got a complete bytearray, add it to the bytelist

                    // When enabled, each read is written to the console as a timestamp, the byte
                    // count and the bytes in decimal separated by dashes.
                    if (IsLogging)
                    {
                        Console.Out.Write("\n{1} Receive Frame ({0}) >>>> ", bytesRead, DateTime.Now.ToString("HH:mm:ss.fff"));
                        for (int i = 0; i < bytesRead; i++)
                        {
                            Console.Out.Write("{0}-", so.Buffer[i]);
                        }
                    }

                    // For example, if a message arrives as a 100-byte read followed by a 50-byte
                    // read, and the first part is parseable but not complete, the 100 bytes stay
                    // in the list; the second read makes 150 bytes, the message is complete and is
                    // handled.
                    if (LiveMessage.IsComplete(so.MessageBytes))
                    {
                        if (IsLogging)
                        {
                            Console.Out.Write("\n{1} Complete Receive Buffer ({0}) >>>> ", so.MessageBytes.Count, DateTime.Now.ToString("HH:mm:ss.fff"));
                            so.MessageBytes.ForEach(b => Console.Out.Write("{0}-", b));
                        }

                        // valid message
                        string sender = workSocket.RemoteEndPoint.ToString();
                        // The sender string is the server's remote endpoint, passed to every event
                        // raised for this message.
                        LiveMessage clientMessage = new LiveMessage(sender, so.MessageBytes);

                        // False only for a disconnect message; the loop then ends without
                        // re-arming, since the socket is being closed.
                        if (!HandleMessage(clientMessage))
                        {
                            return; // this is received before disconnect, so we can already return
                        }

                        // Further messages in the same buffer are read only when the first is not
                        // a data update; after an update-data response the remaining bytes are
                        // dropped by the clear below.
                        bool hasMore = clientMessage.HasMore() &&
                                       clientMessage.Type != (int)LiveMessageKeys.ClientUpdateDataResponse;
                        if (hasMore)
                        {
                            int index = clientMessage.Index;
                            // Each pass parses from the index the previous message ended at, so
                            // several messages that arrived in one read are all dispatched.
                            while (hasMore) // read out more than one valid message pro call
                            {
                                LiveMessage message = new LiveMessage(sender, so.MessageBytes, index);
                                // An invalid message ends the loop after this pass; HandleMessage
                                // skips it because it is invalid.
                                hasMore = message.HasMore() && message.IsValid;
                                index = message.Index;
                                // A disconnect inside the batch stops processing at once, just as
                                // for the first message.
                                if (HandleMessage(message) == false)
                                {
                                    return;
                                }
                            }
                        }

                        // After a complete message the collected bytes and the buffer start over,
                        // so nothing from this batch is parsed twice.
                        so.MessageBytes.Clear();
                        so.Buffer = new byte[32768];
                    }
                    else if (LiveMessage.IsParseable(so.MessageBytes) == false)
                    {
                        // Bytes that cannot form a message are discarded so the next read starts
                        // clean; bytes that are parseable but incomplete are kept for the next
                        // read.
                        so.MessageBytes.Clear();
                        so.Buffer = new byte[32768];
                    }

                    // Re-arms on the current clientSocket field with the same state object, which
                    // keeps any partial message for the next read.
                    clientSocket.BeginReceive(so.Buffer, 0, so.Buffer.Length, SocketFlags.None, OnReceivedData,
                                              so);
                }
                else
                {
                    // A zero-byte read reports the server connection as lost and closes the
                    // socket, which ends this loop.
                    FireOnLiveServerConnectionChangedEvent(new LiveConnectionData(false, ConnectInfoKeys.NoInfo), ServerAddress);
                    workSocket.Close();
                }
            }
            catch (Exception ex)
            {
                // The method runs under the instance lock through its Synchronized attribute, so
                // this write cannot race with BeginReceiveServerResponse; clearing it allows a new
                // loop to start.
                receivingSocket = null;
                logger.Error(string.Format("LiveDataClient OnReceivedData. " + "Message: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Routes a parsed message by its type to the matching handler. Returns false only for a
        /// disconnect so callers stop reading; null or invalid messages, and handler exceptions,
        /// which are logged, all return true so processing continues.
        /// </summary>
        private bool HandleMessage(LiveMessage clientMessage)
        {
            if (clientMessage == null || !clientMessage.IsValid)
            {
                return true;
            }

            try
            {
                switch ((LiveMessageKeys)clientMessage.Type)
                {
                    case LiveMessageKeys.ClientFindChannelsRequest:
                        HandleFindChannelsMessage(clientMessage);
                        break;
                    // The server's disconnect answer uses the request key; returning false stops
                    // the receive loop even when the message's disconnect flag is not set.
                    case LiveMessageKeys.ClientDisconnectRequest:
                        HandleServerDisconnectMessage(clientMessage);
                        return false;
                    case LiveMessageKeys.ClientUpdateDataResponse:
                        HandleUpdateDataMessage(clientMessage);
                        break;
                    case LiveMessageKeys.ClientConnectionResponse:
                        HandleConnectionMessage(clientMessage);
                        break;
                    case LiveMessageKeys.ClientConfirmationResponse:
                        // nothing to do here ...
                        break;
                    default:
                        // Types without a case go to HandleUnknownServerResponse, whose body is
                        // empty, so they are ignored.
                        HandleUnknownServerResponse(clientMessage);
                        break;
                }
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("LiveDataClient HandleMessage. " + "Message: {0}", ex.Message));
            }
            return true;
        }

        /// <summary>
        /// Decodes the message payload into device connection data and raises the device connection
        /// event with the server as sender.
        /// </summary>
        private void HandleConnectionMessage(LiveMessage clientMessage)
        {
            LiveDeviceConnectionData connectionData = new LiveDeviceConnectionData(clientMessage.Data);
            FireOnLiveDeviceConnectionChangedEvent(connectionData, clientMessage.Sender);
        }

        /// <summary>
        /// Decodes the payload into a channel data list; the event is raised asynchronously, so
        /// handlers run after this method returns.
        /// </summary>
        private void HandleUpdateDataMessage(LiveMessage clientMessage)
        {
            LiveChannelDataList dataList = new LiveChannelDataList(clientMessage.Data);
            FireOnLiveDeviceDataUpdateEvent(dataList, clientMessage.Sender);
        }

        /// <summary>
        /// Closes the socket when the server confirms the disconnect; every exception, including
        /// one from a socket already closed, is swallowed.
        /// </summary>
        private void HandleServerDisconnectMessage(LiveMessage clientMessage)
        {
            try
            {
                LiveDisconnectData disconnect = new LiveDisconnectData(clientMessage.Data);
                if (disconnect.Disconnect)
                {
                    // Reads the endpoint before closing, because RemoteEndPoint is no longer
                    // available on a closed socket.
                    string sender = clientSocket.RemoteEndPoint.ToString();
                    FireOnLiveServerConnectionChangedEvent(new LiveConnectionData(false, ConnectInfoKeys.NoInfo), sender);

                    // Shutting down both directions before Close lets the server see an orderly
                    // end. Closing makes the connected check in OnReceivedData fail, which stops
                    // any pending receive.
                    clientSocket.Shutdown(SocketShutdown.Both);
                    clientSocket.Close();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Decodes the payload into found-channel data and raises the channel found event.
        /// </summary>
        private void HandleFindChannelsMessage(LiveMessage clientMessage)
        {
            LiveChannelFoundData channelData = new LiveChannelFoundData(clientMessage.Data);
            FireOnLiveDeviceChannelFoundEvent(channelData, clientMessage.Sender);
        }
        #endregion

        #region Private Methods (Begin invoke EventHandlers)

        private void FireOnLiveDeviceChannelFoundEvent(LiveChannelFoundData channelData, string sender)
        {
            if (OnLiveDeviceChannelFoundEvent != null)
            {
                // Unlike the other events this one is invoked synchronously on the receiving
                // thread while OnReceivedData holds the instance lock, so a slow handler delays
                // further data, and an exception from it is caught and logged by HandleMessage.
                OnLiveDeviceChannelFoundEvent.Invoke(this, new LiveChannelFoundEventArgs(channelData, sender));
            }
        }

        private void FireOnLiveDeviceDataUpdateEvent(LiveChannelDataList channelData, string sender)
        {
            if (OnLiveDeviceDataUpdateEvent == null)
            {
                return;
            }

            // Raised asynchronously, so handlers run on thread-pool threads, not on the caller's
            // thread, and in no fixed order relative to each other.
            BeginInvokeEach(OnLiveDeviceDataUpdateEvent, new LiveDataEventArgs(channelData, sender), DeviceDataUpdateCallbackMethod);
        }

        private void FireOnLiveServerConnectionChangedEvent(LiveConnectionData data, string sender)
        {
            if (OnLiveServerConnectionChangedEvent != null)
            {
                // Also used from BeginConnect and OnConnectionAccept, so this event can reach
                // listeners from the caller's thread context or from socket callbacks, always
                // through the thread pool.
                BeginInvokeEach(OnLiveServerConnectionChangedEvent, new LiveConnectEventArgs(data, sender), ServerConnectionChangedCallbackMethod);
            }
        }

        private void FireOnLiveDeviceConnectionChangedEvent(LiveDeviceConnectionData data, string sender)
        {
            if (OnLiveDeviceConnectionChangedEvent != null)
            {
                BeginInvokeEach(OnLiveDeviceConnectionChangedEvent, new LiveDeviceConnectionEventArgs(data, sender), DeviceConnectionChangedCallbackMethod);
            }
        }

        /// <summary>
        /// Starts each listener of an event on its own, so that the callback can end it (BeginInvoke takes a single target only).
        /// </summary>
        private void BeginInvokeEach<TArgs>(EventHandler<TArgs> handlers, TArgs args, AsyncCallback callback)
        {
            // A multicast delegate cannot be started asynchronously as a whole, so each subscriber
            // is split out and started separately.
            foreach (EventHandler<TArgs> handler in handlers.GetInvocationList())
            {
                // The handler itself is passed as the async state so that the callback can call
                // EndInvoke on that same delegate.
                handler.BeginInvoke(this, args, callback, handler);
            }
        }

        #endregion

        #region Private Methods (Async Callback Methods)

        /// <summary>
        /// Completes one asynchronous data update handler; an exception thrown by the handler is
        /// rethrown by EndInvoke and swallowed here.
        /// </summary>
        private void DeviceDataUpdateCallbackMethod(IAsyncResult ar)
        {
            try
            {
                // The cast matches the state set in BeginInvokeEach, which is the individual
                // handler that was started.
                EventHandler<LiveDataEventArgs> handler = (EventHandler<LiveDataEventArgs>)ar.AsyncState;
                handler.EndInvoke(ar);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same completion pattern for the server connection event; handler failures never reach
        /// the client.
        /// </summary>
        private void ServerConnectionChangedCallbackMethod(IAsyncResult ar)
        {
            try
            {
                EventHandler<LiveConnectEventArgs> handler = (EventHandler<LiveConnectEventArgs>)ar.AsyncState;
                handler.EndInvoke(ar);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same completion pattern for the device connection event, with the matching argument
        /// type.
        /// </summary>
        private void DeviceConnectionChangedCallbackMethod(IAsyncResult ar)
        {
            try
            {
                EventHandler<LiveDeviceConnectionEventArgs> handler = (EventHandler<LiveDeviceConnectionEventArgs>)ar.AsyncState;
                handler.EndInvoke(ar);
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Private Methods (Unknown request)

        /// <summary>
        /// Receives every message whose type has no case in HandleMessage; its body is empty, so
        /// such messages have no effect.
        /// </summary>
        private void HandleUnknownServerResponse(LiveMessage clientMessage)
        {
        }

        #endregion

        /// <summary>
        /// Synchronized on the instance, so Dispose cannot run while OnReceivedData or the
        /// IsConnected check holds the lock, and two concurrent calls see isDisposed in order.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Dispose()
        {
            try
            {
                if (isDisposed)
                {
                    return;
                }

                isDisposed = true;
                // Handlers are passed to the helper before the socket is closed, so closing the
                // socket raises no connection event from this client.
                LiveEventHelper.RemoveAllEventHandlers(this);
                if (clientSocket != null)
                {
                    // Shutdown is only attempted on a connected socket, because it fails on one
                    // that is not; Close runs in both cases.
                    if (clientSocket.Connected)
                    {
                        clientSocket.Shutdown(SocketShutdown.Both);
                    }

                    // Closing also ends any pending receive; its callback then sees an unconnected
                    // socket and returns without raising events.
                    clientSocket.Close();
                }

                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception)
            {
            }
        }

        #region Public Properties

        /// <summary>
        /// Gets the address of the server that is used by this client.
        /// </summary>
        public string ServerAddress { get; private set; }

        /// <summary>
        /// Gets the port number of the server that is used by this client.
        /// </summary>
        public ushort PortNumber { get; private set; }

        #endregion

        #region Event Implementation

        /// <summary>
        /// Called when the connection to a server is established and will
        /// also be invoked when the currently connected server endures a connection change.
        /// </summary>
        public event EventHandler<LiveConnectEventArgs> OnLiveServerConnectionChangedEvent;

        /// <summary>
        /// Called when device data has been sent back.
        /// </summary>
        public event EventHandler<LiveDataEventArgs> OnLiveDeviceDataUpdateEvent;

        /// <summary>
        /// Called when a new channel has been found.
        /// </summary>
        public event EventHandler<LiveChannelFoundEventArgs> OnLiveDeviceChannelFoundEvent;

        /// <summary>
        /// Called when a device does a reconnect.
        /// </summary>
        public event EventHandler<LiveDeviceConnectionEventArgs> OnLiveDeviceConnectionChangedEvent;

        #endregion
    }
}
