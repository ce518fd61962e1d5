/*
 * Accepts TCP connections from recorders that announce a readout, and passes each accepted message
 * to the single handler given to Start. Start launches a background thread that binds the port and
 * loops: it calls BeginAccept, then waits on allDone until the accept callback or Stop signals.
 * Each connection gets one receive. The received text must be at least three ';'-separated fields,
 * the first starting with "READOUT" and the second matching an id registered through Add. The
 * device gets an ERROR, UNKNOWN or OK reply, and the socket is closed after the send. Public
 * members and callbacks lock on the instance, and messages and errors reach the handler through
 * FireAsyncOnDevicePortEvent.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.Shared.Logging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder
{
    /// <summary>
    /// RecorderPortListener
    /// </summary>
    public class RecorderPortListener : IDisposable
    {
        private readonly EventLogger Logger = EventLogger.Instance;
        /// <summary>
        /// The accept callback and Stop set this event. The accept loop waits on it so that it
        /// posts the next BeginAccept only after the previous accept has completed.
        /// </summary>
        private readonly ManualResetEvent allDone = new ManualResetEvent(false);

        /// <summary>
        /// The port number 8001 is the registered Internet Application for this Recorder.
        /// </summary>
        public const int DefaultPort = 8001;

        /// <summary>
        /// A non-null value is the only thing IsRunning checks. It is set by Start and cleared only
        /// by Stop.
        /// </summary>
        private Thread waitForConnectThread;
        /// <summary>
        /// The accept loop checks this flag once each time it wakes, so it must be set before
        /// allDone is signalled.
        /// </summary>
        private bool abortWaiting;
        private bool isDisposed;
        /// <summary>
        /// Holds the one handler passed to Start. Stop sets it to null, and
        /// FireAsyncOnDevicePortEvent does nothing while it is null.
        /// </summary>
        private event EventHandler<DevicePortEventArgs> OnDevicePortEvent;

        private int Port { get; set; }

        /// <summary>
        /// The first field of a device message must start with this text. The next three constants
        /// are the replies sent back to the device.
        /// </summary>
        private const string Cmd = "READOUT";
        private const string CmdError = "ERROR";
        private const string CmdUnknown = "UNKNOWN";
        private const string CmdOk = "OK";
        private const char Splitter = ';';

        /// <summary>
        /// Ids that may trigger a readout, matched exactly against the second field of a message.
        /// Add keeps them unique, and Stop clears them.
        /// </summary>
        private List<string> deviceIdents = new List<string>();

        /// <summary>
        /// RecorderPortListener
        /// </summary>
        public RecorderPortListener(int port)
        {
            // A port of zero or less selects DefaultPort. For example, 0 gives 8001 and 9000 gives
            // 9000.
            Port = DefaultPort;
            if (port > 0)
                Port = port;
        }

        /// <summary>
        /// 
        /// </summary>
        ~RecorderPortListener()
        {
            // Takes the same path as Dispose(true). Because isDisposed is already set after an
            // explicit Dispose, this call then returns at once.
            Dispose(false);
        }

        /// <summary>
        /// 
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="disposing"></param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }

            // The flag is set before the cleanup, so a second call returns even if the cleanup
            // below threw. Any exception from the cleanup is swallowed.
            isDisposed = true;

            try
            {
                EventHelper.RemoveAllEventHandlers(this);
                Stop();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Asynchrones Lauscher starten.
        /// </summary>
        /// <returns>Netzwerkverbindung aufgebaut</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool Start(EventHandler<DevicePortEventArgs> devicePortEvent)
        {
            try
            {
                // If the listener is already running, the call returns true and keeps the earlier
                // handler; the new one is ignored.
                if (!IsRunning)
                {
                    // The thrown exception is caught below and Start returns false. The handler is
                    // not stored yet, so the error is only logged. Because the wait inside
                    // FireAsyncOnDevicePortEvent still runs under the instance lock, the failed
                    // call takes about 3 s.
                    if (devicePortEvent == null)
                        throw new NullReferenceException("OnDevicePortEvent==null");

                    OnDevicePortEvent = devicePortEvent;
                    abortWaiting = false;
                    // The thread copies the caller's cultures and is a background thread, so it
                    // does not keep the process alive.
                    waitForConnectThread = new Thread(DoWaitForIncomingConnection)
                        {
                            CurrentCulture = Thread.CurrentThread.CurrentCulture,
                            CurrentUICulture = Thread.CurrentThread.CurrentUICulture,
                            IsBackground = true
                        };
                    waitForConnectThread.Start();
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "RecorderPortListener.Start Error.");
                FireAsyncOnDevicePortEvent(new DevicePortEventArgs(null, false, ex.Message));
            }

            return false;
        }

        /// <summary>
        /// Add new device to list.
        /// </summary>
        /// <param name="devices">Device identifier list.</param>
        /// <returns>Ok or not.</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool Add(List<string> devices)
        {
            try
            {
                // Ids can only be registered while running. Stop clears the list, so ids must be
                // added again after each restart.
                if (!IsRunning)
                    return false;

                if (devices != null)
                    devices.ForEach(i =>
                        {
                            // The string comparison is exact and case-sensitive, so "DEV01" and
                            // "dev01" count as two different ids.
                            if (!deviceIdents.Exists(d => d.Equals(i)))
                            {
                                deviceIdents.Add(i);
                            }
                        });

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "RecorderPortListener.Add Error.");
                FireAsyncOnDevicePortEvent(new DevicePortEventArgs(null, false, ex.Message));
            }

            return false;
        }

        /// <summary>
        /// Remove the device from list.
        /// </summary>
        /// <param name="devices">Device identifier list.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Remove(List<string> devices)
        {
            try
            {
                // Remove works whether or not the listener is running. Because Add never stores
                // duplicates, one List.Remove call is enough to take an id out.
                if (devices != null)
                    devices.ForEach(i =>
                    {
                        if (deviceIdents.Exists(d => d.Equals(i)))
                        {
                            deviceIdents.Remove(i);
                        }
                    });
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "RecorderPortListener.Add Error.");
                FireAsyncOnDevicePortEvent(new DevicePortEventArgs(null, false, ex.Message));
            }
        }

        /// <summary>
        /// 
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Stop()
        {
            try
            {
                if (!IsRunning)
                    return;

                // The order matters. The abort flag is set first so that the loop woken by
                // allDone.Set sees it and exits. The handler is cleared, so later errors are only
                // logged. After a 1 s wait the thread is aborted and the field is reset, which
                // makes IsRunning false.
                abortWaiting = true;
                OnDevicePortEvent = null;
                deviceIdents.Clear();
                allDone.Set();

                Thread.Sleep(1000);

                waitForConnectThread.Abort();
                waitForConnectThread = null;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "RecorderPortListener.Stop Error.");
                FireAsyncOnDevicePortEvent(new DevicePortEventArgs(null, false, ex.Message));
            }
        }

        /// <summary>
        /// Liefert eine enstprechende Aussage ueber den derzeitigen Status des Networkers
        /// </summary>
        public bool IsRunning
        {
            get
            {
                lock (this)
                {
                    // MethodImplOptions.Synchronized on instance methods locks on this, so this
                    // lock shares one monitor with every synchronized member.
                    return waitForConnectThread != null;
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="ar"></param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnConnectionAccept(IAsyncResult ar)
        {
            try
            {
                // The accept loop is released first, so it can post the next BeginAccept while
                // this connection is handled.
                allDone.Set();
                var listener = (Socket)ar.AsyncState;
                // When Stop disposes the listener, a pending accept completes here and EndAccept
                // throws ObjectDisposedException, which the catch below ignores.
                var handler = listener.EndAccept(ar);

                var state = new StateObject
                    {
                        WorkSocket = handler
                    };

                // Only one receive is posted per connection. The whole message must therefore
                // arrive in a single read of at most 2048 bytes; later bytes are never read.
                handler.BeginReceive(state.Buffer, 0, StateObject.BufferSize, SocketFlags.None, ReadCallback, state);
            }
            catch (ObjectDisposedException)
            {
                // Ignore this exception. Just occured during application closing.
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "RecorderPortListener.OnConnectionAccept Error.");
                FireAsyncOnDevicePortEvent(new DevicePortEventArgs(null, false, ex.Message));
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="ar"></param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void ReadCallback(IAsyncResult ar)
        {
            try
            {
                var state = (StateObject)ar.AsyncState;
                var received = state.WorkSocket.EndReceive(ar);

                // A result of zero means the peer closed without sending data, so nothing is
                // checked and no reply is sent.
                if (received > 0)
                {
                    state.Message.Append(Encoding.ASCII.GetString(state.Buffer, 0, received));
                    // The format check runs first. It guarantees at least three fields, so
                    // IsUnknownDevice can safely index entries[1].
                    if (IsErrorMessage(state))
                    {
                        // Rejected messages get a reply but never reach the handler.
                        Send(state.WorkSocket, CmdError);
                        Logger.Warn("RecorderPortListener.ReadCallback device message not valid. " + state.Message);
                        return;
                    }

                    if (IsUnknownDevice(state))
                    {
                        Send(state.WorkSocket, CmdUnknown);
                        Logger.Warn(string.Format("RecorderPortListener.ReadCallback Device ({0}) not registered for automatic readout. Please reconfigure the automatic template or device job with external trigger.", state.Message));
                        return;
                    }

                    var msg = state.Message.ToString();
                    // The event is raised before the OK reply. Because FireAsyncOnDevicePortEvent
                    // waits 3 s while this callback holds the instance lock, the OK goes out at
                    // least 3 s after the message arrives.
                    FireAsyncOnDevicePortEvent(new DevicePortEventArgs(msg, true, null));
                    Send(state.WorkSocket, CmdOk);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "RecorderPortListener.ReadCallback Error.");
                FireAsyncOnDevicePortEvent(new DevicePortEventArgs(null, false, ex.Message));
            }
        }

        private bool IsUnknownDevice(StateObject state)
        {
            var msg = state.Message.ToString();
            // Empty fields are dropped before indexing. For example, "READOUT;;DEV01;42" gives
            // ["READOUT","DEV01","42"], so the id checked is "DEV01".
            var entries = msg.Split(new[] { Splitter }, StringSplitOptions.RemoveEmptyEntries);
            return !deviceIdents.Exists(d => d.Equals(entries[1]));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        private bool IsErrorMessage(StateObject state)
        {
            var msg = state.Message.ToString();

            if (string.IsNullOrEmpty(msg))
                return true;

            var entries = msg.Split(new[] { Splitter }, StringSplitOptions.RemoveEmptyEntries);
            // At least three non-empty fields are required. For example, "READOUT;DEV01" gives
            // only two and is answered with ERROR.
            if (entries.Length < 3)
                return true;

            // Only the prefix is checked, so a first field such as "READOUT2" also passes.
            if (!entries[0].StartsWith(Cmd))
                return true;

            return false;
        }

        private void Send(Socket handler, string data)
        {
            try
            {
                byte[] response = Encoding.ASCII.GetBytes(data);
                // The reply is sent asynchronously. SendCallback then shuts down and closes the
                // socket, so every reply ends the connection.
                handler.BeginSend(response, 0, response.Length, SocketFlags.None, SendCallback, handler);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "RecorderPortListener.Send Error.");
                FireAsyncOnDevicePortEvent(new DevicePortEventArgs(null, false, ex.Message));
            }
        }

        private void SendCallback(IAsyncResult ar)
        {
            try
            {
                var handler = (Socket)ar.AsyncState;
                handler.EndSend(ar);
                // Both directions are shut down before Close, so exactly one reply is possible per
                // connection.
                handler.Shutdown(SocketShutdown.Both);
                handler.Close();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "RecorderPortListener.SendCallback Error.");
                FireAsyncOnDevicePortEvent(new DevicePortEventArgs(null, false, ex.Message));
            }
        }

        private void DoWaitForIncomingConnection()
        {
            var listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp)
                {
                    ExclusiveAddressUse = false,
                    ReceiveTimeout = 4000,
                    SendTimeout = 4000
                };

            try
            {
                // ReuseAddress together with ExclusiveAddressUse = false lets the port be bound
                // again soon after an earlier listener on it has closed.
                listener.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                // If the bind fails, for example because the port is in use, the SocketException
                // below is logged and reported and the thread ends. IsRunning still reports true
                // until Stop is called.
                listener.Bind(new IPEndPoint(IPAddress.Any, Port));
                listener.Listen(100);

                listener.Blocking = false;

                // Each pass resets the event, posts one accept, and blocks until
                // OnConnectionAccept or Stop signals it. After Stop the loop ends and the finally
                // block disposes the listener.
                while (!abortWaiting)
                {
                    allDone.Reset();
                    listener.BeginAccept(OnConnectionAccept, listener);
                    allDone.WaitOne();
                }
            }
            catch (SocketException ex)
            {
                Logger.Error(ex, String.Format("RecorderPortListener.DoWaitForDeviceConnection SocketException. SocketErrorCode: {0}, ErrorCode: {1} ", ex.SocketErrorCode, ex.ErrorCode));
                FireAsyncOnDevicePortEvent(new DevicePortEventArgs(null, false, ex.Message));
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "RecorderPortListener.DoWaitForDeviceConnection General Error.");
                FireAsyncOnDevicePortEvent(new DevicePortEventArgs(null, false, ex.Message));
            }
            finally
            {
                if (listener != null)
                {
                    listener.Dispose();
                }
            }
        }

        private void FireAsyncOnDevicePortEvent(DevicePortEventArgs args)
        {
            // Every event is delayed by 3 s on the calling thread before it is dispatched. A
            // caller holding the instance lock keeps the lock for that whole time.
            Thread.Sleep(3000);

            if (OnDevicePortEvent != null)
            {
                // The handler runs asynchronously. The delegate itself is passed as the state, so
                // the completion callback can call EndInvoke on it.
                OnDevicePortEvent.BeginInvoke(this, args, DevicePortEventCallbackMethod, OnDevicePortEvent);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="ar"></param>
        private void DevicePortEventCallbackMethod(IAsyncResult ar)
        {
            try
            {
                var operation = (EventHandler<DevicePortEventArgs>)ar.AsyncState;
                // EndInvoke rethrows any exception the handler raised, and that exception is
                // swallowed here.
                operation.EndInvoke(ar);
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        private class StateObject
        {
            /// <summary>
            /// 
            /// </summary>
            public const int BufferSize = 2048;

            /// <summary>
            /// 
            /// </summary>
            public StateObject()
            {
                // Each connection gets its own 2048-byte buffer. Message collects the ASCII text
                // that ReadCallback decodes from it.
                Buffer = new byte[BufferSize];
                Message = new StringBuilder();
            }

            /// <summary>
            /// 
            /// </summary>
            public Socket WorkSocket { get; set; }

            /// <summary>
            /// 
            /// </summary>
            public byte[] Buffer { get; private set; }

            /// <summary>
            /// 
            /// </summary>
            public StringBuilder Message { get; private set; }
        }
    }

    /// <summary>
    /// 
    /// </summary>
    public class DevicePortEventArgs : EventArgs
    {
        /// <summary>
        /// 
        /// </summary>
        public DevicePortEventArgs(string message, bool succeeded, string error)
        {
            // Successful readouts pass the message with succeeded set to true and a null error.
            // Failures pass a null message, false, and the exception text.
            Message = message;
            Succeeded = succeeded;
            Error = error;
        }

        /// <summary>
        /// 
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public bool Succeeded { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public string Error { get; private set; }
    }
}
