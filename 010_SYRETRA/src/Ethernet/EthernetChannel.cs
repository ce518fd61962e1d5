/*
 * Connects to a device by numeric address or host name, sends request bytes and collects the reply
 * through chained asynchronous receives. Connect optionally pings the host, opens the socket and
 * then lets the base class finish. Send writes bytes and reconnects on a connection reset.
 * SendReceive pairs a Send with an asynchronous read that OnReceivedData keeps restarting until
 * IsReceiveBufferValid accepts the accumulated bytes. The caller and the callback meet through
 * receiveDoneEvent and a list of StateObject records guarded by the Mutex lock, while the public
 * methods also serialize on the instance. Connect must succeed before Send or SendReceive.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Text;
using System.Security;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Transport;

namespace Jalvirio.DeviceAccess.Transport.Ethernet
{
  
    public class EthernetChannel : TransportChannelBase
    {
        /// <summary>
        /// The string constant is the lock object shared by SendReceive and the receive callback
        /// for the record list and each record's fields.
        /// </summary>
        private const string Mutex = "Mutex";

        #region Class StateObject

        /// <summary>
        /// Per-request receive record. Buffer is the chunk array handed to BeginReceive, and Data
        /// accumulates every chunk so far. IsValid is cleared when the waiting caller gives up, and
        /// HasFailed tells that caller the reply cannot complete.
        /// </summary>
        private class StateObject
        {
            public StateObject(int bufferSize)
            {
                // A negative size is rejected; zero is allowed here, but Send refuses
                // ReadBufferSize <= 0 before SendReceive builds a record.
                if (bufferSize < 0)
                    throw new ArgumentOutOfRangeException("bufferSize");

                BufferSize = bufferSize;
                Buffer = new byte[bufferSize];
                Data = new List<byte>();
                // Records start valid, so FindFirstValidStateObject and the finally block in
                // SendReceive treat a fresh record as owned by a live caller.
                IsValid = true;
            }

            //Client socket.
            public Socket Socket { get; set; }
            // Size of receive buffer.
            public int BufferSize { get; private set; }
            // Receive buffer.
            public byte[] Buffer { get; private set; }
            // Received data.
            public List<byte> Data { get; private set; }
            // Connection is valid.
            public bool IsValid { get; set; }
            // Receive operation ended before the data was complete.
            public bool HasFailed { get; set; }

            /// <summary>
            /// Swaps in a new array of the same size rather than clearing the old one, so the next
            /// BeginReceive writes into fresh memory; bytes already in Data are unaffected.
            /// </summary>
            public void ResetBuffer()
            {
                Buffer = new byte[BufferSize];
            }
        } 

        #endregion
     
        /// <summary>
        /// Null until the first Connect, replaced on every Connect and set back to null by Dispose;
        /// IsConnected derives its answer from this socket.
        /// </summary>
        private Socket clientSocket;

        /// <summary>
        /// Holds either a dotted numeric address with leading zeros stripped or a host name that
        /// Connect resolves through DNS.
        /// </summary>
        private string serverAddress;

        /// <summary>
        /// Records of receives still in flight; read and changed only inside lock (Mutex) by
        /// SendReceive and OnReceivedData.
        /// </summary>
        private List<StateObject> receiverObjects = new List<StateObject>();
        private AddressFamily addressFamily = AddressFamily.Unknown;
        private ProtocolType protocolType = ProtocolType.Unknown;
        private SocketType socketType = SocketType.Unknown;
        /// <summary>
        /// -1 until Port is set; Connect uses the value as-is for the endpoint.
        /// </summary>
        private int clientPort = -1;
        /// <summary>
        /// Set by the first Dispose call so that later calls return at once.
        /// </summary>
        private bool isDisposed;

        #region EthernetChannel Class Constructor/Destructor

        /// <summary>
        /// The default channel is an IPv4 TCP stream with ping checking enabled.
        /// </summary>
        public EthernetChannel()
            : this(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp)
        { }
        public EthernetChannel(AddressFamily addressFamily, SocketType socketType, ProtocolType protocolType)
            : this(addressFamily, socketType, protocolType, true)
        { }

        /// <summary>
        /// ReadBufferSize is the size of each asynchronous read chunk, not a limit on the reply,
        /// because OnReceivedData appends chunks to Data until the reply is complete.
        /// </summary>
        public EthernetChannel(AddressFamily addressFamily, SocketType socketType, ProtocolType protocolType, bool usePingRequest)
        {
            this.addressFamily = addressFamily;
            this.socketType = socketType;
            this.protocolType = protocolType;
            ReadBufferSize = 1024 * 4; // 4kB
            IsPingRequestAllowed = usePingRequest;
         }

        /// <summary>
        /// On the finalizer path Dispose(false) swallows cleanup exceptions instead of rethrowing
        /// them.
        /// </summary>
        ~EthernetChannel()
        {
            Dispose(false);
        }

        #endregion

        #region EthernetChannel Class Properties

        /// <summary>
        /// The three socket settings are used only when Connect gets a numeric address; the
        /// host-name path builds a stream TCP socket regardless.
        /// </summary>
        public ProtocolType ProtocolType
        {
            get { return protocolType; }
            set { protocolType = value; }
        }

        public AddressFamily AddressFamily
        {
            get  { return addressFamily; }
            set  { addressFamily = value; }
        }

        public SocketType SocketType
        {
            get { return socketType; }
            set { socketType = value; }
        }

        public string ServerAddress
        {
            get { return serverAddress;  }
            set
            {
                // Null or empty values are ignored, keeping the previous address.
                if (String.IsNullOrEmpty(value))
                {
                    return;
                }
                serverAddress = Regex.IsMatch(value, @"^[0-9]+(\.[0-9]+){3}$") ? new Regex(@"0*([0-9]+)").Replace(value, "${1}") : value;
            }
        }
        
        public int Port
        {
            get { return clientPort;  }
            set { clientPort = value; }
        }

        /// <summary>
        /// Send refuses to run when this is zero or negative.
        /// </summary>
        public int ReadBufferSize
        {
            get;
            set;
        }

        /// <summary>
        /// When false, Ping reports success without sending anything, so Connect goes straight to
        /// opening the socket.
        /// </summary>
        public bool IsPingRequestAllowed
        {
            get; 
            set;
        }
       
        #endregion

        #region EthernetChannel Class Private Methods

        /// <summary>
        /// Sends up to count echo requests, each with a 3000 ms timeout, and stops at the first
        /// success. With count 3, an unreachable host costs about three timeouts and three warnings
        /// before false is returned. The synchronized attribute locks the instance, which Connect
        /// already holds, so this nested call re-enters the same monitor.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private bool Ping(string ip,  int count)
        {
            if (!IsPingRequestAllowed) // Default setting = true
            {
                return true;
            }
            
            using (Ping pingSender = new Ping())
            {
                PingOptions options = new PingOptions
                                          {
                                              DontFragment = true
                                          };

                // Fixed 32-byte ASCII payload for every echo request, sent with DontFragment set.
                byte[] data = Encoding.ASCII.GetBytes("aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa");

                for (int i = 0; i < count; i++)
                {
                    PingReply reply = pingSender.Send(ip, 3000, data, options);
                    // A null reply or any status other than Success counts as a failed attempt.
                    if ((reply != null) && (reply.Status == IPStatus.Success))
                    {
                        return true; // Ping successful
                    }
                    Logger.Warn(String.Format("Can not resolve the host with IP: {0}. Attempt: {1} of {2}.", ip, i + 1, count));
                }
                return false; // Ping unsuccessful
            }
        }

        /// <summary>
        /// Completion callback for every BeginReceive issued by SendReceive or by itself. It adds
        /// the received chunk and signals receiveDoneEvent when the bytes form a complete reply or
        /// the read failed. Otherwise it reissues BeginReceive with itself as callback, so one
        /// reply can span many chunks.
        /// </summary>
        private void OnReceivedData(IAsyncResult ar)
        {
            lock (Mutex)
            {
                // Declared outside try so that the catch block can flag the record once it has
                // been looked up.
                StateObject stateObject = null;
                try
                {
                    // Without a state object there is nothing to attach data to, so the callback
                    // ends without signaling.
                    if ((ar == null) || (ar.AsyncState == null))
                    {
                        return;
                    }
                    StateObject so = (StateObject) ar.AsyncState;
                    
                    // Resetting keeps the waiting caller blocked while this chunk is processed;
                    // each path below that ends a live request sets the event again.
                    receiveDoneEvent.Reset();

                    // We must find the right StateObject for this receive operation.
                    stateObject = FindFirstValidStateObject(so);
                   
                    // Read data from async read operation.
                    Socket s = so.Socket;
                    SocketError socketError;
                    // EndReceive completes the read started with record so, even when the data
                    // then goes to a different record chosen by FindFirstValidStateObject.
                    int size = s.EndReceive(ar, out socketError);
                    // Zero bytes arrive when the peer has closed the connection or the receive
                    // failed with an error reported in socketError. The record is flagged failed
                    // and the caller wakes, so SendReceive returns false.
                    if (size <= 0)
                    {
                        stateObject.HasFailed = true;
                        receiveDoneEvent.Set();
                        return;
                    }
                    stateObject.Data.AddRange(so.Buffer, size);

                    // Check if data received completely.
                    if (IsReceiveBufferValid(stateObject.Data))
                    {
                        // Received completely! Ok!
                        receiveDoneEvent.Set();
                        return;
                    }
                    // Reaching here means the reply is still incomplete. If the originating record
                    // was invalidated because its caller timed out, it is dropped from the list
                    // and no further read is issued.
                    if (!so.IsValid)
                    {
                        RemoveStateObject(so);
                        // Received data is not complete and can not complete. Finish and cancel async read operation.
                        return;
                    }

                    // Restart async read.
                    stateObject.ResetBuffer();
                    // The next chunk goes into the record that received this one, which is passed
                    // as state so the following callback continues the same accumulation; the call
                    // is made while still holding the Mutex lock.
                    clientSocket.BeginReceive(stateObject.Buffer, 0, stateObject.Buffer.Length, SocketFlags.None, OnReceivedData, stateObject);
                }
                catch (Exception e)
                {
                    // Any exception wakes the waiting caller; the record is flagged failed only
                    // when the lookup had already happened.
                    if (stateObject != null)
                    {
                        stateObject.HasFailed = true;
                    }
                    receiveDoneEvent.Set();
                    // The message is stored in LastError and the exception is logged, not rethrown
                    // from the callback.
                    LastError = e.Message;
                    Logger.Error("Ethernetchannel.OnReceivedData", DeviceAccessCodes.DevEvent_Channel_Receive_GenErr,  e);
                }
            }
        }

        /// <summary>
        /// Chooses the record that receives a chunk. A valid originating record keeps its own data.
        /// An invalidated one hands it to the first valid record in list order, falling back to
        /// itself only when none is valid or the list is empty. For example, if A timed out and B
        /// is waiting, a late chunk from A's read is added to B's Data.
        /// </summary>
        private StateObject FindFirstValidStateObject(StateObject fromStateObject)
        {
            if (fromStateObject.IsValid || receiverObjects.Count <= 0)
            {
                return fromStateObject;
            }
            StateObject validStateObject = receiverObjects.Find(s => s.IsValid);
            // Se we find the first valid one, if there is not, we take fromStateObject.
            return validStateObject ?? fromStateObject;
        }
        
        private void RemoveStateObject(StateObject stateObject)
        {
            // Removing a record that is not listed leaves the list unchanged.
            if (stateObject == null || receiverObjects.Count <= 0)
            {
                return;
            }
            receiverObjects.Remove(stateObject);
        } 
        
        private void AddStateObject(StateObject stateObject)
        {
            if (stateObject == null || receiverObjects == null)
            {
                return;
            }
            // Duplicates are ignored, so a record appears at most once in the list.
            if (receiverObjects.Contains(stateObject))
            {
                return;
            }
            receiverObjects.Add(stateObject);
        }

        /// <summary>
        /// Errors while tearing down the old connection are ignored because Connect builds a new
        /// socket anyway. The result is what Connect returns, and Connect throws TransportException
        /// when it fails.
        /// </summary>
        private bool ReConnect()
        {
            try
            {
                Disconnect();
            }
            catch (Exception)
            {}
            return Connect();
        }
        #endregion
        
        #region IEthernetChannel and ITransportChannel Members

        /// <summary>
        /// Returns true immediately when already connected. Otherwise it pings, opens a socket,
        /// applies the base timeouts and lets base.Connect finish. Every failure surfaces as a
        /// TransportException whose code depends on the kind of exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool Connect()
        {
            try
            {
                if (IsConnected)
                {
                    return true;
                }

                // TD 9142
                if (!this.Ping(serverAddress, 3))
                {
                    // Three failed echo attempts abort before any socket is made; with pinging
                    // disabled this never throws.
                    throw new TransportException(DeviceAccessCodes.DevEvent_Channel_General_C4, DeviceAccessCatgories.Channel, "Can't ping the device check your IP settings.");
                }

                IPAddress ipAddress;
                // A numeric address uses the configured family, socket type and protocol; anything
                // else is resolved as a host name.
                if (IPAddress.TryParse(serverAddress, out ipAddress))
                {
                    // ExclusiveAddressUse false lets other sockets share the local address. The
                    // zero-second linger set next makes Close reset the connection at once instead
                    // of waiting to flush pending data.
                    clientSocket = new Socket(addressFamily, socketType, protocolType) {ExclusiveAddressUse = false};
                    // TD 6895: 0 ms wait before TCP/IP RST in Connection reset state and then destroy the connection
                    clientSocket.LingerState = new LingerOption(true, 0);
                    // Socket.Connect blocks and throws SocketException on failure, which is
                    // handled by the catch blocks below.
                    clientSocket.Connect(new IPEndPoint(ipAddress, clientPort));
                }
                else
                {
                    // Only IPv4 addresses from DNS are tried, in the order returned. A connect
                    // that throws leaves the loop through the SocketException handler rather than
                    // moving on to the next address.
                    IPHostEntry hostEntry = Dns.GetHostEntry(serverAddress);
                    foreach (IPAddress ip in hostEntry.AddressList)
                    {
                        if (ip.AddressFamily == AddressFamily.InterNetwork)
                        {
                            var ipEndPoint = new IPEndPoint(ip, clientPort);
                            clientSocket = new Socket(ipEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp) { ExclusiveAddressUse = false };
                            // TD 6895: 0 ms wait before TCP/IP RST in Connection reset state and then destroy the connection
                            clientSocket.LingerState = new LingerOption(true, 0);
                            clientSocket.Connect(ipEndPoint);
                            // The first address that connects is kept.
                            if (clientSocket.Connected)
                            {
                                break;
                            }
                        }
                    }
                }

                // Still null when no socket was ever created, for example when DNS returned no
                // IPv4 address on a first connect.
                if (clientSocket == null)
                {
                    Logger.Error("EthernetChannel.Connect Error. Connection can't be opened.", DeviceAccessCodes.DevEvent_Channel_Connect_GenErr);
                    throw new TransportException(DeviceAccessCodes.DevEvent_Channel_Connect_GenErr, DeviceAccessCatgories.Channel, "EthernetChannel.Connect Error. Socket Invalid.");

                }

                // Covers a socket that exists but is not connected, such as one left from an
                // earlier connection when no new address was tried.
                if (!clientSocket.Connected)
                {
                    Logger.Error("EthernetChannel.Connect Error. Connection can't be opened.", DeviceAccessCodes.DevEvent_Channel_Connect_C4);
                    throw new TransportException(DeviceAccessCodes.DevEvent_Channel_Connect_C4, DeviceAccessCatgories.Channel, "EthernetChannel.Connect Error. Connection can't be opened");
                }

                // Timeouts from the base class are applied only once the connection is up.
                clientSocket.ReceiveTimeout = ReceiveTimeOut;
                clientSocket.SendTimeout = SendTimeOut;
                 return base.Connect();
            }
            catch (SecurityException e)
            {
                Logger.Error("EthernetChannel.Connect SecurityException.", DeviceAccessCodes.DevEvent_Channel_Connect_C4, e);
                throw new TransportException(DeviceAccessCodes.DevEvent_Channel_Connect_C4, DeviceAccessCatgories.Channel, e.Message);
            }
            catch (InvalidOperationException e)
            {
                Logger.Error("EthernetChannel.Connect InvalidOperationException.", DeviceAccessCodes.DevEvent_Channel_Connect_C4, e);
                throw new TransportException(DeviceAccessCodes.DevEvent_Channel_Connect_C4, DeviceAccessCatgories.Channel, e.Message);
            }
            catch (SocketException e)
            {
                Logger.Error(String.Format("EthernetChannel.Connect Socket Error! Message: {0}, ErrorCode:  {1}, SocketErrorCode:  {2}, NativeErrorcode: {3}", e.Message, e.ErrorCode, e.SocketErrorCode, e.NativeErrorCode));
                // ErrorCode is compared with SocketError values cast to int. Address and
                // reachability failures map to the general C4 code, an invalid argument maps to
                // C2, and all other errors map to the connect C4 code.
                switch (e.ErrorCode)
                {
                    case (Int32) SocketError.AddressNotAvailable:
                    case (Int32) SocketError.TimedOut:
                    case (Int32) SocketError.HostUnreachable:
                    case (Int32) SocketError.HostNotFound:
                        throw new TransportException(DeviceAccessCodes.DevEvent_Channel_General_C4, DeviceAccessCatgories.Channel, e.Message);
                    case (Int32) SocketError.InvalidArgument:
                        throw new TransportException(DeviceAccessCodes.DevEvent_Channel_Connect_C2, DeviceAccessCatgories.Channel, e.Message);
                    default:
                        throw new TransportException(DeviceAccessCodes.DevEvent_Channel_Connect_C4, DeviceAccessCatgories.Channel, e.Message);
                }
            }
            catch (TransportException)
            {
                // passing through.
                throw;
            }
            catch (Exception e)
            {
                // Any remaining exception, such as an argument error, is logged and wrapped with
                // the connect C4 code.
                Logger.Error("EthernetChannel.Connect General Error! ", DeviceAccessCodes.DevEvent_Channel_Connect_C4, e);
                throw new TransportException(DeviceAccessCodes.DevEvent_Channel_Connect_C4, DeviceAccessCatgories.Channel, e.Message);
            }
        }

       
        /// <summary>
        /// Sends a request and blocks until the reply is complete, the read fails or ReceiveTimeOut
        /// elapses. Only a complete reply yields true and replaces receivedData; every other
        /// outcome returns false or throws TransportException.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool SendReceive(byte[] sendData, int offset, int count, ref byte[] receivedData)
        {
            try
            {
               
                // Reset proceeding mechanism. Watch node between Send and WaitOne!!!
                receiveDoneEvent.Reset();
             
                // The event is reset before sending, so a completion signal for this reply cannot
                // be lost between Send and WaitOne. A false Send, which follows a successful
                // reconnect after a reset, skips the read entirely.
                if(!Send(sendData, offset , count))
                {
                    return false;
                }
                // Each call gets its own record, bound to the current socket and sized by
                // ReadBufferSize.
                StateObject stateObject = new StateObject(ReadBufferSize) { Socket = clientSocket};
                try
                {
                // Registering the record and starting the read under Mutex means a fast callback,
                // which also takes Mutex, finds the record already in the list.
                lock (Mutex)
                {
                AddStateObject(stateObject);    
                //  New async read.
                clientSocket.BeginReceive(stateObject.Buffer, 0, stateObject.Buffer.Length, SocketFlags.None, OnReceivedData, stateObject);
                }
                // On timeout the record is marked invalid under the lock instead of being removed.
                // The pending read keeps running, and its callback later routes the data to a
                // newer valid record or drops this one from the list.
                if (!receiveDoneEvent.WaitOne(ReceiveTimeOut, false))
                {
                    // Canceling pending async read.
                    lock (Mutex)
                    {
                        stateObject.IsValid = false;
                    }
                    return false;
                }
                lock (Mutex)
                {
                // HasFailed is set by the callback for a closed connection or a receive exception;
                // then nothing is returned even if some bytes had arrived.
                if (stateObject.HasFailed)
                {
                    return false;
                }
                // Copies the accumulated bytes into a new array; for example, chunks of 4096 and
                // 100 bytes give a 4196-byte result.
                receivedData = new byte[stateObject.Data.Count];
                Array.Copy(stateObject.Data.ToArray(), 0, receivedData, 0, stateObject.Data.Count);
                }
                return true;
                }
                finally
                {
                    lock (Mutex)
                    {
                    // Only records that are still valid are removed here; one invalidated by the
                    // timeout path stays listed until its callback removes it.
                    if (stateObject.IsValid)
                    {
                        RemoveStateObject(stateObject);
                    }
                    }
                }
            }
            catch (InvalidOperationException e)
            {
                // Wrapped with the send C3 code, like the general case below.
                Logger.Error("EthernetChannel.SendReceive InvalidOperationException. ", DeviceAccessCodes.DevEvent_Channel_Send_C3, e);
                throw new TransportException(DeviceAccessCodes.DevEvent_Channel_Send_C3, DeviceAccessCatgories.Channel, e.Message);
            }
            catch (SocketException e)
            {
                Logger.Error(String.Format("EthernetChannel.SendReceive Socket Error! Message: {0}, ErrorCode:  {1}, SocketErrorCode:  {2}, NativeErrorcode: {3}", e.Message, e.ErrorCode, e.SocketErrorCode, e.NativeErrorCode));
                // Same mapping as in Connect, except that unlisted socket errors get the send C3
                // code.
                switch (e.ErrorCode)
                {
                    case (Int32)SocketError.AddressNotAvailable:
                    case (Int32)SocketError.TimedOut:
                    case (Int32)SocketError.HostUnreachable:
                    case (Int32)SocketError.HostNotFound:
                        throw new TransportException(DeviceAccessCodes.DevEvent_Channel_General_C4, DeviceAccessCatgories.Channel, e.Message);
                    case (Int32)SocketError.InvalidArgument:
                        throw new TransportException(DeviceAccessCodes.DevEvent_Channel_Connect_C2, DeviceAccessCatgories.Channel, e.Message);
                    default:
                        throw new TransportException(DeviceAccessCodes.DevEvent_Channel_Send_C3, DeviceAccessCatgories.Channel, e.Message);
                }
            }
            catch (TransportException)
            {
                // passing through.
                throw;
            }
            catch (Exception e)
            {
                Logger.Error("EthernetChannel.SendReceive General Error!", DeviceAccessCodes.DevEvent_Channel_Send_C3, e);
                throw new TransportException(DeviceAccessCodes.DevEvent_Channel_Send_C3, DeviceAccessCatgories.Channel, e.Message);
            }
        }

        /// <summary>
        /// Validates input and state, clamps the range, writes synchronously and translates the
        /// socket error. It returns true on success, and false when a connection reset was followed
        /// by a successful reconnect, in which case the data is not resent.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool Send(byte[] sendData, int offset, int count)
        {
            bool returnValue;
            try
            {
                if (sendData.IsNullOrEmpty())
                {
                    Logger.Error("EthernetChannel.Send Error. Send Data Null Or Empty!", DeviceAccessCodes.DevEvent_Channel_Send_C3);
                    throw new TransportException(DeviceAccessCodes.DevEvent_Channel_Send_C3, DeviceAccessCatgories.Channel, "EthernetChannel.Send Error. Send Data Null Or Empty!");
                }
                // Because SendReceive calls Send first, this check stops it before it builds a
                // record with an unusable chunk size.
                if (ReadBufferSize <= 0)
                {
                    Logger.Error("EthernetChannel.Send Error. ReadBufferSize <=0 !", DeviceAccessCodes.DevEvent_Channel_Send_C3);
                    throw new TransportException(DeviceAccessCodes.DevEvent_Channel_Send_C3, DeviceAccessCatgories.Channel, "EthernetChannel.Send Error. ReadBufferSize <=0 !");
                }
                
                if (!IsConnected)
                {
                    Logger.Error("EthernetChannel.Send Error. Device not connected!", DeviceAccessCodes.DevEvent_Channel_C0);
                    throw new TransportException(DeviceAccessCodes.DevEvent_Channel_C0, DeviceAccessCatgories.Channel, "EthernetChannel.Send Error. Device not connected!");
                }
                
                // A negative offset becomes 0, and a negative or too large count becomes the array
                // length; for example, a 10-byte array with offset -3 and count 20 gives 0 and 10.
                offset = offset < 0 ? 0 : offset; 
                count = (count < 0) || (count > sendData.Length) ? sendData.Length : count;
                
                SocketError socketError;
                // This overload reports socket failures through socketError instead of throwing
                // SocketException.
                clientSocket.Send(sendData, offset, count, SocketFlags.None, out socketError);

                switch (socketError)
                {
                    case SocketError.Success:
                        {
                            returnValue = true;
                            break;
                        }
                    // ReConnect runs Disconnect and Connect under the monitor this method already
                    // holds. If it succeeds the result is false; if Connect fails, its
                    // TransportException passes through, and a false result leads to the exception
                    // below.
                    case SocketError.ConnectionReset:
                        {
                            if (ReConnect())
                            {
                                Logger.Info("EthernetChannel.Send reopened the connection.");
                                returnValue = false;
                                break;
                            }

                            Logger.Error(String.Format("EthernetChannel.Send ConnectionReset Error! SocketError: {0}", socketError));
                            throw new TransportException(DeviceAccessCodes.DevEvent_Channel_Connect_GenErr, DeviceAccessCatgories.Channel, "EthernetChannel.Send ConnectionReset Error!");
                        }
                    // Any other error value is reported with the generic connect code.
                    default:
                        {
                            Logger.Error(String.Format("EthernetChannel.Send Send Error! Message: socketError != SocketError.Success. SocketError: {0}", socketError));
                            throw new TransportException(DeviceAccessCodes.DevEvent_Channel_Connect_GenErr, DeviceAccessCatgories.Channel, "EthernetChannel.Send Send Socket Error!");
                        }
                }
            }
            catch (SocketException e)
            {
                Logger.Error(String.Format("EthernetChannel.Send Socket Error! Message: {0}, ErrorCode:  {1}, SocketErrorCode:  {2}, NativeErrorcode: {3}", e.Message, e.ErrorCode, e.SocketErrorCode, e.NativeErrorCode));
                // Same mapping as in SendReceive.
                switch (e.ErrorCode)
                {
                    case (Int32) SocketError.AddressNotAvailable:
                    case (Int32) SocketError.TimedOut:
                    case (Int32) SocketError.HostUnreachable:
                    case (Int32) SocketError.HostNotFound:
                        throw new TransportException(DeviceAccessCodes.DevEvent_Channel_General_C4, DeviceAccessCatgories.Channel, e.Message);
                    case (Int32) SocketError.InvalidArgument:
                        throw new TransportException(DeviceAccessCodes.DevEvent_Channel_Connect_C2, DeviceAccessCatgories.Channel, e.Message);
                    default:
                        throw new TransportException(DeviceAccessCodes.DevEvent_Channel_Send_C3, DeviceAccessCatgories.Channel, e.Message);
                }
            }
            catch (TransportException)
            {
                // passing through.
                throw;
            }
            catch (Exception e)
            {
                Logger.Error("EthernetChannel.Send General Error! ", DeviceAccessCodes.DevEvent_Channel_Send_C3, e);
                throw new TransportException(DeviceAccessCodes.DevEvent_Channel_Send_C3, DeviceAccessCatgories.Channel, e.Message);
            }

            return returnValue;
        }
       
        /// <summary>
        /// Returns true without touching the socket when not connected. Otherwise
        /// Socket.Disconnect(false) ends the connection without allowing the socket to be reused,
        /// and the base class finishes.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool Disconnect()
        {
            try
            {
                if (!IsConnected)
                {
                    return true;
                }
                clientSocket.Disconnect(false);
                return base.Disconnect();
            }
           
            catch (SocketException e)
            {
                Logger.Error(String.Format("EthernetChannel.Send Socket Error! Message: {0}, ErrorCode:  {1}, SocketErrorCode:  {2}, NativeErrorcode: {3}", e.Message, e.ErrorCode, e.SocketErrorCode, e.NativeErrorCode));
                // Same mapping as the other methods, with the disconnect code as the fallback.
                switch (e.ErrorCode)
                {
                    case (Int32)SocketError.AddressNotAvailable:
                    case (Int32)SocketError.TimedOut:
                    case (Int32)SocketError.HostUnreachable:
                    case (Int32)SocketError.HostNotFound:
                        throw new TransportException(DeviceAccessCodes.DevEvent_Channel_General_C4, DeviceAccessCatgories.Channel, e.Message);
                    case (Int32)SocketError.InvalidArgument:
                        throw new TransportException(DeviceAccessCodes.DevEvent_Channel_Connect_C2, DeviceAccessCatgories.Channel, e.Message);
                    default:
                        throw new TransportException(DeviceAccessCodes.DevEvent_Channel_Disconnect_GenErr, DeviceAccessCatgories.Channel, e.Message);
                }
            }
            catch (TransportException)
            {
                // passing through.
                throw;
            }
            catch (Exception e)
            {
                Logger.Error(String.Format("EthernetChannel.Disconnect General Error! Message: {0}", e.Message), e);
                throw new TransportException(DeviceAccessCodes.DevEvent_Channel_Disconnect_GenErr, DeviceAccessCatgories.Channel, e.Message);
            }
        }


        public override bool IsConnected
        {
            get
            {
				// lock (this) takes the same monitor as the synchronized methods, so the check
				// does not interleave with Connect, Disconnect or Dispose on another thread.
				// Socket.Connected reflects the state as of the socket's last operation.
				lock (this)
				{ // BEGIN: lock region
					return (clientSocket != null) && (clientSocket.Connected);
			    } // ENDE: lock region
            }
        }
        
        /// <summary>
        /// Runs once: it disconnects, closes the socket and clears the field in finally, so even a
        /// failed close leaves no socket behind. Exceptions reach the caller only when disposing is
        /// true; on the finalizer path they are swallowed.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }

            isDisposed = true;
            try
            {
                // BEGIN: try
                Disconnect(); // We have to disconnect if we are in active mode and still connected
                // With no socket there is nothing to close; returning here still runs the finally
                // block.
                if (clientSocket == null)
                {
                    return;
                }
                
                clientSocket.Close();
                // END: try
            }
            catch (TransportException)
            {
                // passing through.
                if (disposing)
                {
                    throw;
                }
            }
            catch (Exception e)
            {
                if (disposing)
                {
                    throw new TransportException(DeviceAccessCodes.DevEvent_Channel_Disconnect_GenErr, DeviceAccessCatgories.Channel, e.Message);
                }
            }
            finally
            {
                clientSocket = null;
            }
            // Reached only when a socket existed and no exception was rethrown.
            base.Dispose(true);
        }
        #endregion
    }
}
