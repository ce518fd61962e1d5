/*
 * Carries payloads over a transport channel using the PCW framing. Outgoing data is wrapped by the
 * adapter from PCWProtocolAdapter.Instance and sent with a configurable number of attempts. Each
 * reply is checked (not empty, optional address check, checksum) and unwrapped before it is
 * returned. Subclasses supply TransportChannel, and Connect copies DeviceAddress into the adapter
 * before opening it. A five-second timer raises OnCommunicationAlive when keep-alive is allowed
 * and nothing has been sent for over five seconds. The Synchronized methods and the timer handler
 * lock the same instance, so transfers, disposal and the alive check never interleave.
 */
namespace Jalvirio.DeviceAccess.Communication.PCW
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Threading;
    using System.Timers;

    using Jalvirio.DeviceAccess.Common;
    using Jalvirio.DeviceAccess.Communication.PCW.Shared;
    using Jalvirio.DeviceAccess.Transport;

    /// <summary>
    /// Base class for PCW Communikation
    /// </summary>
    public abstract class PCWCommunicationBase : DeviceCommunicationBase
    {
        /// <summary>
        /// Default retry count for Transport channel.
        /// </summary>
        public const int DefaultRetryCount = 3;

        /// <summary>
        /// Preserves the last error occured on a communication level.
        /// </summary>
        private DeviceAccessCodes lastError;

        /// <summary>
        /// Timer checking for an idle communication.
        /// </summary>
        private readonly System.Timers.Timer checkAliveTimer;

        /// <summary>
        /// Determines if the Dispose method has been called before
        /// </summary>
        private bool isDisposed;

        #region Events
        /// <summary>
        /// Indicate that device not returns responses without requests. 
        /// </summary>
        public event EventHandler<PCWCommunicationAliveArgs> OnCommunicationAlive;
        #endregion

        #region Construktors

        /// <summary>
        /// Chains to the byte constructor with address 0, which ends in the full constructor with
        /// DefaultRetryCount and the address check switched on.
        /// </summary>
        protected PCWCommunicationBase()
            : this(0)
        {
        }

        /// <summary>
        /// Uses address 0 and DefaultRetryCount, but lets the caller turn the reply address check
        /// on or off.
        /// </summary>
        protected PCWCommunicationBase(bool isAddressCheckEnabled)
            : this(0, DefaultRetryCount, isAddressCheckEnabled)
        {
        }

        /// <summary>
        /// Specialized constructor 
        /// </summary>
        /// <param name="deviceAddress">Target Device Address</param>
        protected PCWCommunicationBase(byte deviceAddress)
            : this(deviceAddress, DefaultRetryCount)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PCWCommunicationBase"/> class with the specified device address.
        /// </summary>
        /// <param name="deviceAddress">The device's address to communicate with</param>
        /// <param name="retryCount">Modbus retries</param>
        protected PCWCommunicationBase(
            byte deviceAddress, 
            int retryCount)
            : this(deviceAddress, retryCount, true)
        {
        }

        /// <summary>
        /// Every other constructor ends here, so the defaults set below apply to every instance
        /// whichever overload was used.
        /// </summary>
        protected PCWCommunicationBase(byte deviceAddress, int retryCount, bool isAddressCheckEnabled)
        {
            this.DeviceAddress = deviceAddress;
            this.SendRetryCount = retryCount;
            // Pause in milliseconds between failed attempts. With the default 3 attempts, a
            // request that keeps failing sleeps 3 × 150 = 450 ms in total, on top of any channel
            // timeouts.
            this.WaitBeforeRetry = 150;
            this.LogEvents = true;

            // The timer fires every 5000 ms on a thread-pool thread. The handler decides from
            // LastSendTime whether the line has been idle long enough to raise the alive event.
            this.checkAliveTimer = new System.Timers.Timer(5000);
            this.checkAliveTimer.Elapsed += new ElapsedEventHandler(this.CheckAliveTimer_Elapsed);

            // The timer starts here, before a subclass has set TransportChannel. It still does
            // nothing until IsKeepAliveAllowed is true and the event has a subscriber.
            this.checkAliveTimer.Enabled = true;

            // When false, IsBufferValid skips the address comparison, so replies from any address
            // are accepted as long as their checksum passes.
            IsDeviceAddressCheckActiv = isAddressCheckEnabled;
        }

        /// <summary>
        /// Runs only if Dispose was never called. It passes false, but Dispose ignores the flag and
        /// still stops the timer and disposes the channel.
        /// </summary>
        ~PCWCommunicationBase()
        {
            this.Dispose(false);
        }
        #endregion

        /// <summary>
        /// Gets a value indicating whether device address check is active or not.
        /// </summary>
        public bool IsDeviceAddressCheckActiv { get; private set; }

        /// <summary>
        /// Gets or sets Modbus address of device.
        /// </summary>
        public byte DeviceAddress { get; set; }

        /// <summary>
        /// Gets or sets Retry count for Transport channel.
        /// </summary>
        public int SendRetryCount { get; set; }

        /// <summary>
        /// Gets or sets wait time befor retry in milliseconds. (default 150ms)
        /// </summary>
        public int WaitBeforeRetry { get; set; }

        /// <summary>
        /// Gets or sets the receive time out for channel.
        /// </summary>
        public int ReceiveTimeOut
        {
            // Returns -1 while no channel is assigned, so callers can tell "no channel" from a
            // real timeout value.
            get
            {
                if (TransportChannel != null)
                {
                    return TransportChannel.ReceiveTimeOut;
                }

                return -1;
            }

            set
            {
                // With no channel assigned the value is dropped, not stored. It must be set again
                // after TransportChannel is assigned.
                if (TransportChannel != null)
                {
                    TransportChannel.ReceiveTimeOut = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the send time out for the channel.
        /// </summary>
        public int SendTimeOut
        {
            get
            {
                if (TransportChannel != null)
                {
                    return TransportChannel.SendTimeOut;
                }

                return -1;
            }

            set
            {
                if (TransportChannel != null)
                {
                    TransportChannel.SendTimeOut = value;
                }
            }
        }

        /// <summary>
        /// Indicates if communication interfacehas been opened before.
        /// </summary>
        public override bool IsConnected
        {
            // False both when no channel exists and when the channel reports it is closed. Read
            // and Write rely on this to refuse sending before Connect.
            get { return TransportChannel != null && TransportChannel.IsConnected; }
        }

        /// <summary>
        /// Gets a reference to the transport channel.
        /// </summary>
        protected ITransportChannel TransportChannel { get; set; }

        /// <summary>
        /// Gets a reference to the PCWProtocolAdapter.
        /// </summary>
        protected PCWProtocolAdapter ProtocolAdapter
        {
            // Every call returns the object from PCWProtocolAdapter.Instance. Wrapping, unwrapping
            // and the address check all use the address Initialize last wrote into it.
            get { return PCWProtocolAdapter.Instance; }
        }

        /// <summary>
        /// A bool auto-property defaults to false, so the alive event stays silent until a subclass
        /// sets or overrides this.
        /// </summary>
        protected virtual bool IsKeepAliveAllowed { get; set; }

        /// <summary>
        /// Written by SaveCurrentSendTime before each transfer and read by the timer handler. Until
        /// the first send it holds DateTime.MinValue, so the first timer tick counts as idle.
        /// </summary>
        private DateTime LastSendTime { get; set; }
        #region Methods

        /// <summary>
        /// Returns a value indicating if the bytes received from the target device have a valid address.
        /// </summary>
        /// <param name="receiveBuffer">The bytes received from the target device.</param>
        /// <returns>Valid address or not.</returns>
        protected virtual bool IsBufferValid(byte[] receiveBuffer)
        {
            // An empty reply is reported as false, not thrown, so the Read loops treat it as a
            // failed attempt and retry.
            if (receiveBuffer.IsNullOrEmpty())
            {
                this.lastError = DeviceAccessCodes.ReceiveDataIsInvalid;
                if (this.LogEvents)
                {
                    this.Logger.Error("DeviceCommunicationBase.IsBufferValid: Empty receiveBuffer.", DeviceAccessCodes.ReceiveDataIsInvalid);
                }
                return false;
            }

            // An address mismatch is thrown instead of returned as false. It therefore escapes the
            // retry loops in Read and WriteUnpackedBytesReadProtocol at once, with no further
            // attempts.
            if (this.IsDeviceAddressCheckActiv && !this.ProtocolAdapter.IsAddressValid(receiveBuffer))
            {
                this.lastError = DeviceAccessCodes.DeviceReturnedAnUnknownAddress;
                if (this.LogEvents)
                {
                    this.Logger.Info("DeviceCommunicationBase.IsBufferValid: Unknown Device Address.", DeviceAccessCodes.ReceiveDataIsInvalid);
                }

                // Callers rethrow this unchanged through their DeviceCommunicationException catch
                // blocks. ReadQuietAndOnce is the exception: it swallows it and returns null.
                throw new DeviceCommunicationException(DeviceAccessCodes.DeviceReturnedAnUnknownAddress, DeviceAccessCatgories.Hardware);
            }

            // Checked only after the empty and address tests pass. A failure records
            // ReceiveDataChecksumWrong in lastError, which Read uses if every attempt fails.
            if (!this.ProtocolAdapter.IsCheckSumValid(receiveBuffer))
            {
                this.lastError = DeviceAccessCodes.ReceiveDataChecksumWrong;
                if (this.LogEvents)
                {
                    this.Logger.Error("DeviceCommunicationBase.IsBufferValid: Checksum is invalid.", DeviceAccessCodes.ReceiveDataChecksumWrong);
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Synchronized locks the instance, the same monitor the timer handler takes with
        /// lock(this). The timer never sees a half-written DateTime.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void SaveCurrentSendTime()
        {
            this.LastSendTime = DateTime.Now;
        }

        #endregion

        #region Override Methods
        
        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override void Dispose(bool disposing)
        {
            // The flag makes a second call, from user code or the finalizer, a no-op. It is set
            // before any cleanup, so a failing step is not retried on the next call.
            if (this.isDisposed)
            {
                return;
            }

            this.isDisposed = true;

            try
            {
                // The handler is removed before Close so the timer no longer calls into a disposed
                // object.
                if (this.checkAliveTimer != null)
                {
                    this.checkAliveTimer.Elapsed -= new ElapsedEventHandler(this.CheckAliveTimer_Elapsed);
                    this.checkAliveTimer.Close();
                }

                if (this.TransportChannel != null)
                {
                    this.TransportChannel.Dispose();
                }

                // The channel is cleared after disposal, so IsConnected turns false and Read and
                // Write then report the connection as closed.
                this.TransportChannel = null;

                // The base class always receives true, whichever path called Dispose. Any
                // exception from these steps is swallowed by the empty catch below.
                base.Dispose(true);
            }
            catch (Exception)
            {
            }
        }

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void Initialize()
        {
            // Writes this instance's address into the adapter from PCWProtocolAdapter.Instance.
            // Connect calls this before opening the channel so framing and the address check use
            // DeviceAddress.
            this.ProtocolAdapter.Address = this.DeviceAddress;
        }

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool CanCommunicate()
        {
            // The caller's retry count is saved so the finally block can restore it, whether the
            // probe succeeds, returns empty or throws.
            int retryCount = this.SendRetryCount;
            try
            {
                // With one attempt, a device that does not answer fails after a single try instead
                // of SendRetryCount tries. Other Synchronized calls are blocked on the instance
                // lock while the value is lowered.
                this.SendRetryCount = 1;
                // Goes through the full Read path. Any exception, an address mismatch included, is
                // caught below and turned into false.
                string testData = this.Read("V7049");

                return !string.IsNullOrEmpty(testData);
            }
            catch (Exception)
            {
            }
            finally
            {
                this.SendRetryCount = retryCount;
            }

            return false;
        }

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool Connect()
        {
            try
            {
                // A missing channel is a programming error, so it throws instead of returning
                // false. The DeviceCommunicationException catch below logs it and rethrows it
                // unchanged.
                if (this.TransportChannel == null)
                {
                    throw new DeviceCommunicationException(DeviceAccessCodes.CheckParameter, DeviceAccessCatgories.Programm, "PCWCommunicationBase.Connect TransportChannel not defined!");
                }

                // An already open channel returns true without calling Initialize again, so
                // DeviceAddress changes made since the last connect reach the adapter only after a
                // disconnect and reconnect.
                if (this.TransportChannel.IsConnected)
                {
                    return true;
                }

                // Must run before the channel opens so the first frame sent after Connect already
                // carries this device's address.
                this.Initialize();
                return this.TransportChannel.Connect();
            }
            catch (TransportException ex)
            {
                if (this.LogEvents)
                {
                    this.Logger.Error("PCWCommunicationBase.Disconnect TransportException. ", DeviceAccessCodes.ErrorWhenConnectingTransportChannel, ex);
                }

                // Transport failures are wrapped so that callers only have to handle
                // DeviceCommunicationException.
                throw new DeviceCommunicationException(ex);
            }
            catch (DeviceCommunicationException ex)
            {
                if (this.LogEvents)
                {
                    this.Logger.Error("PCWCommunicationBase.Disconnect DeviceCommunicationException. ", DeviceAccessCodes.ErrorWhenConnectingDevice, ex);
                }

                // A plain throw keeps the original stack trace and error code, including the
                // CheckParameter error raised above.
                throw;
            }
            catch (Exception ex)
            {
                if (this.LogEvents)
                {
                    this.Logger.Error("PCWCommunicationBase.Disconnect Exception. " + ex.Message);
                }

                throw new DeviceCommunicationException(DeviceAccessCodes.ErrorWhenConnectingDevice, DeviceAccessCatgories.Programm, ex.Message);
            }
        }

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool Disconnect()
        {
            try
            {
                // As in Connect, a missing channel throws instead of returning false, and the
                // catch below rethrows it unchanged.
                if (this.TransportChannel == null)
                {
                    throw new DeviceCommunicationException(DeviceAccessCodes.CheckParameter, DeviceAccessCatgories.Programm, "PCWCommunicationBase.DisConnect TransportChannel not defined!");
                }

                // The result of the channel's Disconnect is passed through unchanged. Any
                // exception is logged with DeviceNotResponding and surfaces as
                // DeviceCommunicationException.
                return this.TransportChannel.Disconnect();
            }
            catch (TransportException ex)
            {
                if (this.LogEvents)
                {
                    this.Logger.Error("PCWCommunicationBase.Disconnect TransportException. ", DeviceAccessCodes.DeviceNotResponding, ex);
                }

                throw new DeviceCommunicationException(ex);
            }
            catch (DeviceCommunicationException ex)
            {
                if (this.LogEvents)
                {
                    this.Logger.Error("PCWCommunicationBase.Disconnect DeviceCommunicationException. ", DeviceAccessCodes.DeviceNotResponding, ex);
                }

                throw;
            }
            catch (Exception ex)
            {
                if (this.LogEvents)
                {
                    this.Logger.Error("PCWCommunicationBase.Disconnect Exception. ", DeviceAccessCodes.DeviceNotResponding, ex);
                }

                throw new DeviceCommunicationException(DeviceAccessCodes.DeviceNotResponding, DeviceAccessCatgories.Programm, ex.Message);
            }
        }

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override string Read(string sendData)
        {
            try
            {
                // Rejected before encoding so an empty command never reaches the byte overload.
                if (string.IsNullOrEmpty(sendData))
                {
                    throw new DeviceCommunicationException(DeviceAccessCodes.Error, DeviceAccessCatgories.Programm, "DeviceCommunicationBase.Read Error. sendData == null");
                }

                // Text is converted with the platform's default ANSI code page both ways, so
                // commands and replies must fit that encoding.
                byte[] stream = Encoding.Default.GetBytes(sendData);
                byte[] resBuffer = this.Read(stream);

                string result = Encoding.Default.GetString(resBuffer);

                // The test reads the unwrapped reply's last byte. ReadQuietAndOnce applies the
                // same rule, so both text reads format replies the same way.
                if (resBuffer[resBuffer.Length - 1] == (Char)0x32)
                {
                    result += " ";

                }
                return result;
            }
            catch (TransportException ex)
            {
                if (this.LogEvents)
                {
                    this.Logger.Error("PCWCommunicationBase.Read TransportException. ", DeviceAccessCodes.Error, ex);
                }

                throw new DeviceCommunicationException(ex);
            }
            catch (DeviceCommunicationException ex)
            {
                if (this.LogEvents)
                {
                    this.Logger.Error("PCWCommunicationBase.Read DeviceCommunicationException. ", DeviceAccessCodes.Error, ex);
                }

                throw;
            }
            catch (Exception ex)
            {
                if (this.LogEvents)
                {
                    this.Logger.Error("PCWCommunicationBase.Read Exception. ", DeviceAccessCodes.Error, ex);
                }

                throw new DeviceCommunicationException(DeviceAccessCodes.Error, DeviceAccessCatgories.Programm, ex.Message);
            }
        }

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override byte[] Read(byte[] sendData, int offset, int count)
        {
            try
            {
                // The connection check comes before argument validation, so an empty command on a
                // closed channel reports CouldNotConnectTransportChannel.
                if (!this.IsConnected)
                {
                    throw new DeviceCommunicationException(DeviceAccessCodes.CouldNotConnectTransportChannel, DeviceAccessCatgories.Programm, "DeviceCommunicationBase.Read: Can't send data connection is closed.");
                }

                // The whole array is checked, not the offset..count range that is actually
                // wrapped.
                if (sendData.IsNullOrEmpty())
                {
                    throw new DeviceCommunicationException(DeviceAccessCodes.CheckParameter, DeviceAccessCatgories.Programm, "DeviceCommunicationBase.Read: SendData null or empty.");
                }

                // Recorded before any attempt, so even a failing request restarts the five-second
                // idle window of the alive timer.
                this.SaveCurrentSendTime();
                // The frame is built once, outside the loop, so every attempt sends the same
                // bytes.
                sendData = this.ProtocolAdapter.Wrap(sendData, offset, count);

                // The count is read from SendRetryCount, so 3 means up to three exchanges. If it
                // is 0 or negative the loop body never runs and the throw below reports whatever
                // lastError an earlier call left.
                for (sbyte i = 1; i <= this.SendRetryCount; i++)
                {
                    // Each attempt starts with a fresh empty buffer so a reply from a failed
                    // attempt is never validated again.
                    byte[] resBuffer = new byte[0];
                    if (!this.TransportChannel.SendReceive(sendData, 0, sendData.Length, ref resBuffer))
                    {
                        this.lastError = DeviceAccessCodes.Error;
                        if (this.LogEvents)
                        {
                            this.Logger.Error("DeviceCommunicationBase.Read: Error while sending/receiving. RetryCount: " + i, DeviceAccessCodes.ReceiveDataIsInvalid);
                        }
                        Thread.Sleep(this.WaitBeforeRetry);
                        continue;
                    }

                    // IsBufferValid has already set lastError and logged. A false result only
                    // needs the pause and another attempt, and an address mismatch throws out of
                    // the loop.
                    if (!this.IsBufferValid(resBuffer))
                    {
                        Thread.Sleep(this.WaitBeforeRetry);
                        continue;
                    }

                    // A null result means the frame could not be unwrapped and counts as a failed
                    // attempt. Otherwise the unwrapped payload is returned at once.
                    byte[] unwrappedBuffer = this.ProtocolAdapter.UnWrap(resBuffer);

                    if (unwrappedBuffer == null)
                    {
                        this.lastError = DeviceAccessCodes.ReceiveDataIsInvalid;
                        if (this.LogEvents)
                        {
                            this.Logger.Error("DeviceCommunicationBase.Read: Received bytes are invalid. RetryCount: " + i, DeviceAccessCodes.ReceiveDataIsInvalid);
                        }
                        Thread.Sleep(this.WaitBeforeRetry);
                        continue;
                    }

                    return unwrappedBuffer;
                }

                // Reached only after every attempt failed. The error code comes from the last
                // failure, so with three attempts ending in a checksum error the exception carries
                // ReceiveDataChecksumWrong.
                throw new DeviceCommunicationException(this.lastError, DeviceAccessCatgories.Programm, "DeviceCommunicationBase.Read: Can't read/write data. Retry count: " + this.SendRetryCount);
            }
            catch (TransportException ex)
            {
                if (this.LogEvents)
                {
                    this.Logger.Error("PCWCommunicationBase.Read TransportException. ", DeviceAccessCodes.Error, ex);
                }

                throw new DeviceCommunicationException(ex);
            }
            catch (DeviceCommunicationException ex)
            {
                if (this.LogEvents)
                {
                    this.Logger.Error("PCWCommunicationBase.Read DeviceCommunicationException. ", DeviceAccessCodes.Error, ex);
                }

                throw;
            }
            catch (Exception ex)
            {
                if (this.LogEvents)
                {
                    this.Logger.Error("PCWCommunicationBase.Read Exception. ", DeviceAccessCodes.Error, ex);
                }

                throw new DeviceCommunicationException(DeviceAccessCodes.Error, DeviceAccessCatgories.Programm, ex.Message);
            }
        }
        
        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override byte[] Read(byte[] sendData)
        {
            // Checked here so the call below never reads Length of a null array. The log entry is
            // written even when LogEvents is false.
            if (sendData.IsNullOrEmpty())
            {
                this.Logger.Error("PCWCommunicationBase.Read Error. Send Data are empty.", DeviceAccessCodes.Error);
                throw new DeviceCommunicationException(DeviceAccessCodes.Error, DeviceAccessCatgories.Programm, "PCWCommunicationBase.Read Error. Send Data are empty.");
            }

            // Sends the whole array. All retry, validation and exception wrapping happen in the
            // three-argument overload.
            return this.Read(sendData, 0, sendData.Length);
        }

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void Write(byte[] sendData, int offset, int count)
        {
            try
            {
                // Same order as Read: connection first, then data. Write only sends and never
                // waits for or checks a reply.
                if (!this.IsConnected)
                {
                    throw new DeviceCommunicationException(DeviceAccessCodes.CouldNotConnectTransportChannel, DeviceAccessCatgories.Programm, "DeviceCommunicationBase.Write: Can't send data connection is closed.");
                }

                if (sendData.IsNullOrEmpty())
                {
                    throw new DeviceCommunicationException(DeviceAccessCodes.CheckParameter, DeviceAccessCatgories.Programm, "DeviceCommunicationBase.Write: Send data are empty.");
                }

                this.SaveCurrentSendTime();
                // Wrapped once so every attempt sends the identical frame. The send time is
                // recorded first so the alive timer sees the bus as busy.
                sendData = this.ProtocolAdapter.Wrap(sendData, offset, count);
                // An attempt counts as successful as soon as the channel's Send returns true.
                // After SendRetryCount failures the method throws.
                for (sbyte i = 1; i <= this.SendRetryCount; i++)
                {
                    if (!this.TransportChannel.Send(sendData, 0, sendData.Length))
                    {
                        if (this.LogEvents)
                        {
                            this.Logger.Error("DeviceCommunicationBase.Write: Error while sending/receiving. RetryCount: " + (i + 1));
                        }
                        Thread.Sleep(this.WaitBeforeRetry);
                        continue;
                    }

                    return;
                }

                // Unlike Read, this always reports the generic Error code, because no reply was
                // ever validated.
                throw new DeviceCommunicationException(DeviceAccessCodes.Error, DeviceAccessCatgories.Programm, "DeviceCommunicationBase.Write: Can't read/write data. Retry count: " + this.SendRetryCount);
            }
            catch (TransportException ex)
            {
                // The catch blocks of Write log whether or not LogEvents is set, then wrap or
                // rethrow as Read does.
                this.Logger.Error("PCWCommunicationBase.Write TransportException. ", DeviceAccessCodes.Error, ex);
                throw new DeviceCommunicationException(ex);
            }
            catch (DeviceCommunicationException ex)
            {
                this.Logger.Error("PCWCommunicationBase.Write DeviceCommunicationException. ", DeviceAccessCodes.Error, ex);
                throw;
            }
            catch (Exception ex)
            {
                this.Logger.Error("PCWCommunicationBase.Write Exception. ", DeviceAccessCodes.Error, ex);
                throw new DeviceCommunicationException(DeviceAccessCodes.Error, DeviceAccessCatgories.Programm, ex.Message);
            }
        }

        /// <summary>
        /// The text is encoded with the default ANSI code page and passed to the Synchronized
        /// Write, which locks the instance for the actual transfer.
        /// </summary>
        public override void Write(string sendData)
        {
            if (string.IsNullOrEmpty(sendData))
            {
                this.Logger.Error("DeviceCommunicationBase.Write: Send data are empty.", DeviceAccessCodes.Error);
                throw new DeviceCommunicationException(DeviceAccessCodes.Error, DeviceAccessCatgories.Programm, "DeviceCommunicationBase.Write: Send data are empty.");
            }

            // An empty string is rejected above, so the buffer here always holds at least one byte
            // for a single-byte code page.
            byte[] buffer = Encoding.Default.GetBytes(sendData);
            this.Write(buffer, 0,buffer.Length);
        }
        
        /// <summary>
        /// Schreibt die Daten ohne das PCW Protokoll zum Gerät 
        /// </summary>
        /// <param name="stream">zu sendende Daten</param>
        /// <param name="retry">Anzahl der Versuche</param>
        public override void WriteUnpackedBytes(byte[] stream, int retry)
        {
            try
            {
                if (!this.IsConnected)
                {
                    throw new DeviceCommunicationException(DeviceAccessCodes.CouldNotConnectTransportChannel, DeviceAccessCatgories.Programm, "DeviceCommunicationBase.WriteUnpackedBytes: Can't send data connection is closed.");
                }

                if ((stream == null) || (stream.Length <= 0))
                {
                    throw new DeviceCommunicationException(DeviceAccessCodes.CheckParameter, DeviceAccessCatgories.Programm, "DeviceCommunicationBase.WriteUnpackedBytes: Send data are empty.");
                }

                // A non-positive retry value still gets one attempt. For example 0 or -2 both
                // become 1, and 4 gives four sends.
                retry = retry <= 0 ? 1 : retry;

                // The raw bytes are sent without PCW wrapping, but the send time is still recorded
                // so the alive timer treats the line as busy.
                this.SaveCurrentSendTime();
                for (sbyte i = 0; i < retry; i++)
                {
                    if (!this.TransportChannel.Send(stream, 0, stream.Length))
                    {
                        if (this.LogEvents)
                        {
                            this.Logger.Error("DeviceCommunicationBase.WriteUnpackedBytes: Error while sending/receiving. RetryCount: " + (i + 1));
                        }

                        Thread.Sleep(this.WaitBeforeRetry);
                        continue;
                    }

                    return;
                }

                // The message quotes SendRetryCount, not the retry argument that actually limited
                // the attempts.
                throw new DeviceCommunicationException(DeviceAccessCodes.Error, DeviceAccessCatgories.Programm, "DeviceCommunicationBase.Write: Can't read/write data. Retry count: " + this.SendRetryCount);
            }
            catch (TransportException ex)
            {
                this.Logger.Error("PCWCommunicationBase.WriteUnpackedBytes TransportException. ", DeviceAccessCodes.Error, ex);
                throw new DeviceCommunicationException(ex);
            }
            catch (DeviceCommunicationException ex)
            {
                this.Logger.Error("PCWCommunicationBase.WriteUnpackedBytes DeviceCommunicationException. ", DeviceAccessCodes.Error, ex);
                throw;
            }
            catch (Exception ex)
            {
                this.Logger.Error("PCWCommunicationBase.WriteUnpackedBytes Exception. ", DeviceAccessCodes.Error, ex);
                throw new DeviceCommunicationException(DeviceAccessCodes.Error, DeviceAccessCatgories.Programm, ex.Message);
            }
        }

        /// <summary>
        /// Schreiben/Lesen Vorgang ohne das PCW Protokoll für nested Protokolle (z.B. Modbus) 
        /// </summary>
        /// <param name="stream">zu sendende Daten</param>
        /// <param name="retry">Anzahl der Versuche</param>
        /// <returns>Die gelesene Daten des geschriebenen Frames</returns>
        public override byte[] WriteUnpackedBytesReadProtocol(byte[] stream, int retry)
        {
            try
            {
                if (!this.IsConnected)
                {
                    throw new DeviceCommunicationException(DeviceAccessCodes.CouldNotConnectTransportChannel, DeviceAccessCatgories.Programm, "DeviceCommunicationBase.WriteUnpackedBytes: Can't send data connection is closed.");
                }

                if ((stream == null) || (stream.Length <= 0))
                {
                    throw new DeviceCommunicationException(DeviceAccessCodes.CheckParameter, DeviceAccessCatgories.Programm, "DeviceCommunicationBase.WriteUnpackedBytes: Send data are empty.");
                }

                // The same clamping as WriteUnpackedBytes: at least one attempt, otherwise exactly
                // the requested number.
                retry = retry <= 0 ? 1 : retry;

                this.SaveCurrentSendTime();
                for (sbyte i = 0; i < retry; i++)
                {
                    byte[] resBuffer = new byte[0];
                    // The request goes out raw, but the reply is validated and unwrapped as a PCW
                    // frame. This is for inner protocols carried inside PCW replies.
                    if (!this.TransportChannel.SendReceive(stream, 0, stream.Length, ref resBuffer))
                    {
                        this.lastError = DeviceAccessCodes.Error;
                        if (this.LogEvents)
                        {
                            this.Logger.Error("DeviceCommunicationBase.WriteUnpackedBytes: Error while sending/receiving. RetryCount: " + (i + 1));
                        }

                        Thread.Sleep(this.WaitBeforeRetry);
                        continue;
                    }

                    // The same reply rules as Read apply: an empty reply or bad checksum retries,
                    // and an address mismatch throws out of the loop.
                    if (!this.IsBufferValid(resBuffer))
                    {
                        Thread.Sleep(this.WaitBeforeRetry);
                        continue;
                    }

                    byte[] unwrappedBuffer = this.ProtocolAdapter.UnWrap(resBuffer);

                    if (unwrappedBuffer == null)
                    {
                        this.lastError = DeviceAccessCodes.ReceiveDataIsInvalid;
                        if (this.LogEvents)
                        {
                            this.Logger.Error("DeviceCommunicationBase.Read: Received bytes are invalid. RetryCount: " + i, DeviceAccessCodes.ReceiveDataIsInvalid);
                        }
                        Thread.Sleep(this.WaitBeforeRetry);
                        continue;
                    }

                    return unwrappedBuffer;
                }

                // Undefined in lastError means no error was ever recorded for this instance, so
                // nothing is logged.
                if (this.LogEvents && (this.lastError != DeviceAccessCodes.Undefined))
                {
                    this.Logger.Error("DeviceCommunicationBase.Read error. Error code: " + this.lastError);
                }

                // Unlike Read, exhausted attempts return an empty array instead of throwing.
                // Callers must check the length to detect failure.
                return new byte[0];
            }
            catch (TransportException ex)
            {
                this.Logger.Error("PCWCommunicationBase.WriteUnpackedBytes TransportException. ", DeviceAccessCodes.Error, ex);
                throw new DeviceCommunicationException(ex);
            }
            catch (DeviceCommunicationException ex)
            {
                this.Logger.Error("PCWCommunicationBase.WriteUnpackedBytes DeviceCommunicationException. ", DeviceAccessCodes.Error, ex);
                throw;
            }
            catch (Exception ex)
            {
                this.Logger.Error("PCWCommunicationBase.WriteUnpackedBytes Exception. ", DeviceAccessCodes.Error, ex);
                throw new DeviceCommunicationException(DeviceAccessCodes.Error, DeviceAccessCatgories.Programm, ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Read Communication Alive, no retry, no check, no exception
        /// </summary>
        /// <param name="data">abzufragende Geräteantwort</param>
        /// <returns>empfangene Daten oder null</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public string ReadQuietAndOnce(string data)
        {
            try
            {
                // Returns null instead of throwing for a closed channel or empty request. This
                // method never lets an exception reach its caller.
                if (!this.IsConnected || string.IsNullOrEmpty(data))
                {
                    return null;
                }

                byte[] stream = Encoding.Default.GetBytes(data);
                // LastSendTime is not updated here, so calling this does not postpone the next
                // OnCommunicationAlive event.
                stream = this.ProtocolAdapter.Wrap(stream, 0, stream.Length);

                byte[] resBuffer = new byte[0];
                // Only one exchange is tried, with no pause and no retry. A failed send/receive
                // yields null immediately.
                if (!this.TransportChannel.SendReceive(stream, 0, stream.Length, ref resBuffer))
                {
                    return null;
                }

                // IsBufferValid still sets lastError and logs. An address mismatch throws, and the
                // catch below turns that into null as well.
                if (!this.IsBufferValid(resBuffer))
                {
                    return null;
                }

                byte[] unwrappedBuffer = this.ProtocolAdapter.UnWrap(resBuffer);

                if (unwrappedBuffer == null)
                {
                    return null;
                }

                string result = Encoding.Default.GetString(unwrappedBuffer);

                // The same last-byte rule as Read(string), so both text reads return the same
                // string for the same reply.
                if (unwrappedBuffer[unwrappedBuffer.Length - 1] == (Char)0x32)
                {
                    result += " ";
                }

                return result;
            }
            catch (Exception)
            {
            }

            // Reached only when an exception was swallowed. Every failure, whatever its kind,
            // looks the same to the caller.
            return null;
        }

        #region Hilfmethoden
        /// <summary>
        /// Prüfung auf Hintergrund Polling (NRM_ACK_POLL)
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">e not used</param>
        private void CheckAliveTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Locking the instance matches the monitor used by the Synchronized methods, so the
            // alive check never runs in the middle of a transfer.
            lock (this)
            {
                // Checked first so that instances which never allow keep-alive do no work on each
                // tick.
                if (!this.IsKeepAliveAllowed)
                {
                    return;
                }

                // Without subscribers there is nothing to notify, so the idle time is not even
                // computed.
                if (this.OnCommunicationAlive != null)
                {
                    // Fires only when strictly more than five seconds have passed since the last
                    // recorded send. If the last send was at 10:00:00, a tick at 10:00:04 stays
                    // quiet and one at 10:00:06 raises the event.
                    if (DateTime.Now.Subtract(this.LastSendTime) > new TimeSpan(0, 0, 5))
                    {
                        this.OnCommunicationAlive(this, new PCWCommunicationAliveArgs());
                    }
                }
            }
        }
        #endregion
    }
}
