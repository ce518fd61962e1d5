/*
 * Drives a Hayes-style AT modem over a serial port as a transport channel: Connect opens the port,
 * sends initialization commands, dials, and waits for a modem status line to change. Disconnect
 * escapes to command mode, hangs up and closes the port. Outgoing data goes through Send, which
 * clears all buffers before writing. The DataReceived handler runs on the port's event thread and
 * appends bytes to a shared buffer under a lock. It signals the inherited receiveDoneEvent once
 * the buffer looks complete, and SendReceive waits on that signal and then drains the buffer. The
 * useModemAnswer flag picks the completeness test: modem "OK" replies during AT exchanges, the
 * inherited IsReceiveBufferValid check otherwise.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Transport.Serial;

namespace Jalvirio.DeviceAccess.Transport.Modem
{
    public sealed class ModemChannel : TransportChannelBase
    {
        /// <summary>
        /// Every AT command ends with a carriage return, and carriage returns are trimmed from the
        /// ends of replies before they are checked.
        /// </summary>
        private const char CR = '\r';

        [DllImport("kernel32.dll", EntryPoint = "GetCommModemStatus")]
        private static extern bool GetCommModemStatus(IntPtr hFile, out uint lpModemStat);

        /// <summary>
        /// Filled by the DataReceived thread and emptied by Send and SendReceive on the caller's
        /// thread; the reader and SendReceive both lock on this list while touching it.
        /// </summary>
        private readonly List<byte> portBuffer = new List<byte>(2000);
        private readonly SerialBasicSettings serialSettings;

        /// <summary>
        /// Set by the PinChanged event thread and polled by InitializeConnection; together with the
        /// two flags below, any one being true ends the wait for a connection.
        /// </summary>
        private bool hasCDChanged;

        private bool hasCsrChanged;
        private bool hasCtsChanged;
        private bool isDisposed;
        private SerialPort serialPort;
        /// <summary>
        /// When true, DataReceived treats the buffer as complete once it holds a modem "OK" style
        /// answer instead of a full device frame. It is set around AT command exchanges.
        /// </summary>
        private bool useModemAnswer;

        /// <summary>
        /// Rejects a null settings object, then copies the read and write timeouts and sets the
        /// defaults. These are: echo off, plain dial mode, &amp;C1 and &amp;D2 on, verbose results,
        /// two comma pauses before the number, and a 60 second connect wait.
        /// </summary>
        public ModemChannel(SerialBasicSettings serialBasicSettings)
        {
            if (serialBasicSettings == null)
            {
                throw new ArgumentException("SerialChannel initialize argument is null!");
            }

            serialSettings = serialBasicSettings;
            ReceiveTimeOut = serialBasicSettings.ReadTimeout;
            SendTimeOut = serialBasicSettings.WriteTimeout;

            IsEcho = false;
            DialMode = DialModeKeys.Default;
            IsHook = false;
            IsCarrier = true;
            IsDTR2 = true;
            IsVerbose = true;
            WaitToCall = 2;
            WaitToConnect = 60;
            Encoding = Encoding.UTF7;
            UserModemCmd = null;
        }

        /// <summary>
        /// The finalizer path only calls base.Dispose(false); it does not touch the port or send
        /// any modem commands.
        /// </summary>
        ~ModemChannel()
        {
            Dispose(false);
        }

        public SerialBasicSettings SerialSettings
        {
            get
            {
                return serialSettings;
            }
        }

        public Encoding Encoding { get; set; }

        public string DialingPrefix { get; set; }

        public string UserModemCmd { get; set; }

        public string ModemNumber { get; set; }

        public int WaitToCall { get; set; }

        public int WaitToConnect { get; set; }

        public DialModeKeys DialMode { get; set; }

        //E Command echo>>
        public bool IsEcho { get; set; }

        //Hook
        public bool IsHook { get; set; }

        // &C Required Carrier>>
        public bool IsCarrier { get; set; }

        // &D CD and DTR Signal handling>>
        public bool IsDTR2 { get; set; }

        // V Command verbose mode>>
        public bool IsVerbose { get; set; }

        /// <summary>
        /// Only logs the serial error type; it neither signals receiveDoneEvent nor changes
        /// connection state, so a waiting SendReceive still ends by data or timeout.
        /// </summary>
        private void serialPort_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            switch (e.EventType)
            {
                case SerialError.Frame:
                    Logger.Error("Serial 'Framing error' Error Received");
                    break;
                case SerialError.Overrun:
                    Logger.Error("Serial 'Character buffer overrun' Error Received");
                    break;
                case SerialError.RXOver:
                    Logger.Error("Serial 'Input buffer overflow' Error Received");
                    break;
                case SerialError.RXParity:
                    Logger.Error("Serial 'Parity error' Error Received");
                    break;
                case SerialError.TXFull:
                    Logger.Error("Serial 'Output buffer full' Error Received");
                    break;
                default:
                    Logger.Error("Unknown SerialPort Error Received");
                    break;
            }
        }

        /// <summary>
        /// Returns false for null or empty text without touching the port. Otherwise it encodes
        /// with the system default encoding and returns Send's result, so a port failure surfaces
        /// as a TransportException, not false.
        /// </summary>
        private bool WriteMessage(string message)
        {
            if (message == null || string.IsNullOrEmpty(message))
            {
                return false;
            }

            byte[] sendData = Encoding.Default.GetBytes(message);
            return Send(sendData, 0, sendData.Length);
        }

        private bool WriteMessage(StringBuilder str)
        {
            return WriteMessage(str.ToString());
        }

        /// <summary>
        /// Decodes the reply with the system default encoding. It returns null when SendReceive
        /// timed out or produced no array, so callers pass null straight to IsModemValueValid,
        /// which rejects it.
        /// </summary>
        private string WriteReadMessage(string message)
        {
            byte[] receivedData = null;
            byte[] sendData = Encoding.Default.GetBytes(message);
            bool isReceived = SendReceive(sendData, 0, sendData.Length, ref receivedData);

            return !isReceived || receivedData == null ? null : Encoding.Default.GetString(receivedData);
        }

        private string WriteReadMessage(StringBuilder message)
        {
            return WriteReadMessage(message.ToString());
        }

        /// <summary>
        /// Used by DataReceived on the raw buffer; an empty buffer counts as not yet valid, so the
        /// receive event stays unsignalled until more bytes arrive.
        /// </summary>
        private bool IsModemValueValid(List<byte> modemValue)
        {
            return modemValue != null && modemValue.Count > 0 && IsModemValueValid(Encoding.Default.GetString(modemValue.ToArray()));
        }

        private bool IsModemValueValid(string modemValue)
        {
            if (modemValue == null)
            {
                return false;
            }

            // Trim removes only carriage returns at the ends; line feeds stay, which does not
            // matter because the test below is a substring search.
            modemValue = modemValue.Trim(new[] { CR });

            // Matches "ok" in any letter case, or any "0" character, which covers the numeric
            // result code 0 when verbose mode is off. Example: "\r\nOK\r\n" passes,
            // "\r\nERROR\r\n" fails, and "\r\n0\r" passes.
            return modemValue.ToLower().IndexOf("ok") >= 0 || modemValue.IndexOf("0") >= 0;
        }

        /// <summary>
        /// Builds a new port from the stored settings with DTR and RTS raised, wires the three
        /// event handlers, then opens it. Open can throw UnauthorizedAccessException or
        /// IOException, which Connect maps to TransportException.
        /// </summary>
        private bool OpenSerialPort()
        {
            serialPort = new SerialPort(
                serialSettings.PortName,
                (int)serialSettings.BaudRate,
                serialSettings.Parity,
                (int)serialSettings.DataBits,
                serialSettings.StopBits)
            {
                ReadTimeout = ReceiveTimeOut,
                WriteTimeout = SendTimeOut,
                DtrEnable = true,
                RtsEnable = true
            };

            // Handlers are attached before Open so no data, error or pin event from the newly
            // opened port is missed.
            serialPort.DataReceived += serialPort_DataReceived;
            serialPort.ErrorReceived += serialPort_ErrorReceived;
            serialPort.PinChanged += serialPort_PinChanged;

            serialPort.Open();

            return serialPort.IsOpen;
        }

        /// <summary>
        /// Drains every available byte into portBuffer, then signals receiveDoneEvent only if the
        /// accumulated buffer passes the current completeness test. An incomplete reply therefore
        /// leaves the event reset, and the next DataReceived call keeps appending until the check
        /// passes or the caller times out.
        /// </summary>
        private void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                lock (portBuffer)
                {
                    if (((SerialPort)sender).BytesToRead <= 0)
                    {
                        return;
                    }

                    // Reset before reading so a reply that is still incomplete after this batch
                    // does not leave an earlier signal standing.
                    receiveDoneEvent.Reset();
                    var bytesToRead = ((SerialPort)sender).BytesToRead;
                    while (((SerialPort)sender).BytesToRead > 0)
                    {
                        portBuffer.Add((byte)((SerialPort)sender).ReadByte());
                    }

                    // Which test applies depends on the phase: modem command replies during
                    // initialization and release, device frames while connected.
                    if (useModemAnswer)
                    {
                        if (!IsModemValueValid(portBuffer))
                        {
                            return;
                        }
                    }
                    else
                    {
                        if (!IsReceiveBufferValid(portBuffer))
                        {
                            return;
                        }
                    }

                    receiveDoneEvent.Set();
                }
            }
            catch (Exception exception)
            {
                // The event is set on any failure so a SendReceive waiting on it returns at once
                // instead of waiting for its full timeout.
                receiveDoneEvent.Set();
                Logger.Error("SerialChannel.SerialPort_DataReceived General Error. ", DeviceAccessCodes.Generic, exception);
            }
        }

        /// <summary>
        /// Clears all three flags and then sets only the one matching this event, so the flags
        /// record the most recent pin change only.
        /// </summary>
        private void serialPort_PinChanged(object sender, SerialPinChangedEventArgs e)
        {
            hasCDChanged = false;
            hasCtsChanged = false;
            hasCsrChanged = false;

            if (e.EventType == SerialPinChange.CDChanged)
            {
                hasCDChanged = true;
            }
            else if (e.EventType == SerialPinChange.CtsChanged)
            {
                hasCtsChanged = true;
            }
            else if (e.EventType == SerialPinChange.DsrChanged)
            {
                hasCsrChanged = true;
            }
        }

        /// <summary>
        /// Detaches the handlers before closing so no event arrives on a port being torn down, and
        /// does nothing when no port exists. A failure is logged and rethrown as a
        /// TransportException with the ConnectionDispose code.
        /// </summary>
        private void CloseSerialPort()
        {
            if (serialPort == null)
            {
                return;
            }

            try
            {
                serialPort.PinChanged -= serialPort_PinChanged;
                serialPort.ErrorReceived -= serialPort_ErrorReceived;
                serialPort.DataReceived -= serialPort_DataReceived;
                serialPort.Close();

                serialPort = null;
            }
            catch (Exception exception)
            {
                Logger.Error("ModemChannel.CloseSerialPort Error.", DeviceAccessCodes.ConnectionDispose, exception);
                throw new TransportException(DeviceAccessCodes.ConnectionDispose, DeviceAccessCatgories.General, exception.Message);
            }
        }

        private bool IsModemInitialized { get; set; }

        /// <summary>
        /// Sends the settings command, then the optional user command, then a plain "AT" check,
        /// pausing one second between them. Each must get a reply that IsModemValueValid accepts,
        /// or a TransportException is thrown. With the defaults the first command is
        /// "ATE0&amp;C1&amp;D2V1\r".
        /// </summary>
        private void InitializeModem()
        {
            // Turns on answer mode first so DataReceived signals on the modem's short reply rather
            // than waiting for a full device frame.
            useModemAnswer = true;
            StringBuilder echoStr = new StringBuilder("AT");

            echoStr.Append(IsEcho ? "E1" : "E0");
            // &C1 and &D2 are appended only when enabled; when disabled the modem keeps its
            // current setting for them.
            echoStr.Append(IsCarrier ? "&C1" : "");
            echoStr.Append(IsDTR2 ? "&D2" : "");
            echoStr.Append(IsVerbose ? "V1" : "V0");
            echoStr.Append(CR);

            var message = WriteReadMessage(echoStr);
            if (!IsModemValueValid(message))
            {
                Logger.Error(string.Format("ModemChannel.InitializeModem Error. Command error: {0}", echoStr), DeviceAccessCodes.ModemInitialize);
                throw new TransportException(DeviceAccessCodes.ModemInitialize, DeviceAccessCatgories.General, "ModemChannel.InitializeModem Modem Does Not Answer! Cmd: " + echoStr);
            }

            // The user command is sent as given with only a carriage return added, so it must be a
            // complete AT command line.
            if (!string.IsNullOrEmpty(UserModemCmd))
            {
                Thread.Sleep(1000);
                message = WriteReadMessage(UserModemCmd + CR);
                if (!IsModemValueValid(message))
                {
                    Logger.Error(string.Format("ModemChannel.InitializeModem Error. User definied Modem Init command failed: {0}", echoStr), DeviceAccessCodes.ModemUserDefInitialize);
                    throw new TransportException(DeviceAccessCodes.ModemUserDefInitialize, DeviceAccessCatgories.General, "ModemChannel.InitializeModem Modem Init Command Failed: " + echoStr);
                }
            }

            Thread.Sleep(1000);
            message = WriteReadMessage("AT" + CR);
            if (!IsModemValueValid(message))
            {
                Logger.Error("ModemChannel.InitializeModem Error. Check command after initialize failed: AT+CR", DeviceAccessCodes.ModemUserDefInitialize);
                throw new TransportException(DeviceAccessCodes.ModemUserDefInitialize, DeviceAccessCatgories.General, "ModemChannel.InitializeModem Modem Init Command Failed: AT+CR");
            }

            // Answer mode is switched off only after every check passes; IsModemInitialized then
            // allows ReleaseModem to run on disconnect.
            useModemAnswer = false;
            IsModemInitialized = true;
        }

        /// <summary>
        /// Returns a data-mode modem to command mode and hangs up. It sends a carriage return, then
        /// the "+++" escape sequence, then "ATH0". Each step is only written, with no reply read,
        /// and a false from WriteMessage raises a TransportException.
        /// </summary>
        private void ReleaseModem()
        {
            if (!IsModemInitialized)
            {
                return;
            }

            // The pauses before and after "+++" give the line the idle time that the Hayes escape
            // sequence needs before the modem will recognize it.
            Thread.Sleep(1200);
            useModemAnswer = true;
            StringBuilder command = new StringBuilder(CR.ToString());
            if (!WriteMessage(command))
            {
                Logger.Error("ModemChannel.ReleaseModem Error. Error while read/write CR command.", DeviceAccessCodes.ModemRelease);
                throw new TransportException(DeviceAccessCodes.ModemRelease, DeviceAccessCatgories.General, "ModemChannel.ReleaseModem Failed Cmd: " + command);
            }

            command = new StringBuilder("+++");
            if (!WriteMessage(command))
            {
                Logger.Error("ModemChannel.ReleaseModem Error. Error while read/write +++ command.", DeviceAccessCodes.ModemRelease);
                throw new TransportException(DeviceAccessCodes.ModemRelease, DeviceAccessCatgories.General, "ModemChannel.ReleaseModem Failed Cmd: " + command);
            }

            Thread.Sleep(1200);
            // ATH0 puts the modem on hook; the half second pause afterwards gives it time to
            // finish before the port is closed.
            command = new StringBuilder("ATH0").Append(CR);
            if (!WriteMessage(command))
            {
                Logger.Error("ModemChannel.ReleaseModem Error. Error while read/write ATH0 command.", DeviceAccessCodes.ModemRelease);
                throw new TransportException(DeviceAccessCodes.ModemRelease, DeviceAccessCatgories.General, "ModemChannel.ReleaseModem Failed Cmd: " + command);
            }

            Thread.Sleep(500);
            useModemAnswer = false;
        }

        /// <summary>
        /// Builds and sends the dial command, then polls every 100 ms for up to WaitToConnect
        /// seconds for a CD, CTS or DSR change. It throws a TransportException if none arrives.
        /// Example: Tone mode, prefix "9", WaitToCall 2 and number "5551234" give
        /// "ATXDT9,,5551234\r", while Default mode gives "ATD95551234\r".
        /// </summary>
        private void InitializeConnection()
        {
            Thread.Sleep(1000);
            StringBuilder stringBuilder = new StringBuilder("AT");

            if (DialMode == DialModeKeys.Pulse)
            {
                stringBuilder.Append("X").Append("DP");
            }
            else if (DialMode == DialModeKeys.Tone)
            {
                stringBuilder.Append("X").Append("DT");
            }
            else
            {
                stringBuilder.Append("D");
            }

            if (!string.IsNullOrEmpty(DialingPrefix))
            {
                stringBuilder.Append(DialingPrefix);
            }

            // Each comma is a dial pause in the AT dial string, so WaitToCall sets how many pauses
            // come between the prefix and the number; a negative WaitToCall makes Append throw.
            if ((DialMode == DialModeKeys.Pulse) || (DialMode == DialModeKeys.Tone))
            {
                stringBuilder.Append(',', WaitToCall);
            }

            stringBuilder.Append(ModemNumber);
            stringBuilder.Append(CR);
            // Flags are cleared before dialing so a pin change from initialization is not taken as
            // the connection.
            hasCDChanged = hasCsrChanged = hasCtsChanged = false;

            if (!WriteMessage(stringBuilder.ToString()))
            {
                Logger.Error("ModemChannel.InitializeConnection Error. Error while read/write AT command.", DeviceAccessCodes.ModemUserDefInitialize);
                throw new TransportException(DeviceAccessCodes.ModemUserDefInitialize, DeviceAccessCatgories.General, "ModemChannel.InitializeConnection Failed Cmd: " + stringBuilder);
            }

            // The deadline uses local wall-clock time, so the loop ends when DateTime.Now passes
            // it; a WaitToConnect of zero or less throws at once unless a flag was already set.
            DateTime waitEnd = DateTime.Now.AddSeconds(WaitToConnect);
            while (waitEnd.CompareTo(DateTime.Now) > 0)
            {
                if (hasCDChanged || hasCsrChanged || hasCtsChanged)
                {
                    return;
                }

                Thread.Sleep(100);
            }

            throw new TransportException(DeviceAccessCodes.ModemUserDefInitialize, DeviceAccessCatgories.General, "ModemChannel.InitializeConnection Can't Connect To Modem.");
        }

        /// <summary>
        /// The Synchronized attribute locks on this instance, so Connect, Disconnect, Send,
        /// SendReceive and Dispose never run at the same time on one channel. Returns true at once
        /// when the port is already open, and false only when Open succeeds but the port reports
        /// closed.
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

                if (!OpenSerialPort())
                {
                    Logger.Error("ModemChannel.Connect Can't Open Serial Port For Modem Communication.", DeviceAccessCodes.ConnectionOpen);
                    return false;
                }

                // Any failure during initialization or dialing closes the port before rethrowing,
                // so a failed Connect leaves IsConnected false and a later Connect reopens from
                // scratch.
                try
                {
                    InitializeModem();
                    InitializeConnection();
                }
                catch
                {
                    CloseSerialPort();
                    throw;
                }

                // The result of base.Connect becomes this method's result only after the modem has
                // reported a line change.
                return base.Connect();
            }
            catch (UnauthorizedAccessException exception)
            {
                Logger.Error("ModemChannel.Connect UnauthorizedAccessException. Port already in use. ", DeviceAccessCodes.ConnectionPortAccess, exception);
                throw new TransportException(DeviceAccessCodes.ConnectionPortAccess, DeviceAccessCatgories.General, exception.Message);
            }
            catch (System.IO.IOException exception)
            {
                Logger.Error("ModemChannel.Connect IOException. ", DeviceAccessCodes.ConnectionIO, exception);
                throw new TransportException(DeviceAccessCodes.ConnectionIO, DeviceAccessCatgories.General, exception.Message);
            }
            catch (TransportException)
            {
                throw;
            }
            catch (Exception exception)
            {
                Logger.Error("ModemChannel.Connect General Error. ", DeviceAccessCodes.ConnectionOpen, exception);
                throw new TransportException(DeviceAccessCodes.ConnectionOpen, DeviceAccessCatgories.General, exception.Message);
            }
        }

        /// <summary>
        /// Returns true when the port is not open. Otherwise it releases the modem, closes the port
        /// and returns base.Disconnect's result, with all failures surfacing as TransportException.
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

                // Release must come before closing because it writes through Send, which requires
                // an open port.
                ReleaseModem();
                CloseSerialPort();
                return base.Disconnect();
            }
            catch (InvalidOperationException exception)
            {
                Logger.Error("ModemChannel.Disconnect InvalidOperationException. ", DeviceAccessCodes.ConnectionDispose, exception);
                throw new TransportException(DeviceAccessCodes.ConnectionDispose, DeviceAccessCatgories.General, exception.Message);
            }
            catch (TransportException)
            {
                throw;
            }
            catch (Exception exception)
            {
                Logger.Error("ModemChannel.Disconnect General Error. ", DeviceAccessCodes.ConnectionDispose, exception);
                throw new TransportException(DeviceAccessCodes.ConnectionDispose, DeviceAccessCatgories.General, exception.Message);
            }
        }

        /// <summary>
        /// Holds the instance lock while waiting on receiveDoneEvent; DataReceived takes only the
        /// portBuffer lock, so the reader thread can still fill the buffer and signal.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool SendReceive(byte[] sendData, int offset, int count, ref byte[] receivedData)
        {
            try
            {
                try
                {
                    Send(sendData, offset, count);

                    // On timeout the method returns false, but the finally block still hands over
                    // whatever partial bytes arrived through receivedData.
                    if (!receiveDoneEvent.WaitOne(ReceiveTimeOut, false))
                    {
                        return false;
                    }
                }
                finally
                {
                    // The buffer is copied and cleared in all cases, including exceptions, so the
                    // next exchange starts empty and receivedData is never left holding an earlier
                    // reply.
                    lock (portBuffer)
                    {
                        receivedData = portBuffer.ToArray();
                        portBuffer.Clear();
                    }
                }

                return true;
            }
            catch (InvalidOperationException exception)
            {
                Logger.Error("ModemChannel.SendReceive InvalidOperationException. ", DeviceAccessCodes.SerialTransmission, exception);
                throw new TransportException(DeviceAccessCodes.SerialTransmission, DeviceAccessCatgories.General, exception.Message);
            }
            catch (TransportException)
            {
                throw;
            }
            catch (Exception exception)
            {
                Logger.Error("ModemChannel.SendReceive SendReceive Error!", DeviceAccessCodes.SerialTransmission, exception);
                throw new TransportException(DeviceAccessCodes.SerialTransmission, DeviceAccessCatgories.General, exception.Message);
            }
        }

        /// <summary>
        /// Throws a TransportException for null or empty data or a closed port, never returning
        /// false; otherwise it writes the bytes and returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool Send(byte[] sendData, int offset, int count)
        {
            try
            {
                if (sendData.IsNullOrEmpty())
                {
                    Logger.Fatal("ModemChannel.Send Error. sendData == null || sendData.Length <= 0", DeviceAccessCodes.Generic);
                    throw new TransportException(DeviceAccessCodes.Generic, DeviceAccessCatgories.General, "ModemChannel.Send Error. SendData Null Or Empty");
                }

                if (!IsConnected)
                {
                    Logger.Error("ModemChannel.Send Error. Device not connected!", DeviceAccessCodes.Generic);
                    throw new TransportException(DeviceAccessCodes.Generic, DeviceAccessCatgories.General, "ModemChannel.Send Error. Device Not Connected");
                }

                // Out-of-range arguments are clamped rather than rejected: a negative offset
                // becomes 0, and a count that is negative or larger than the array becomes the
                // whole length. Example: count -1 on a 10-byte array gives 10.
                offset = offset < 0 ? 0 : offset;
                count = count < 0 || count > sendData.Length ? sendData.Length : count;

                // Discarding both port buffers and the collected bytes drops any stale input, so
                // the next completed buffer belongs to this request.
                serialPort.DiscardInBuffer();
                serialPort.DiscardOutBuffer();
                portBuffer.Clear();

                // Reset right before writing so only a reply to these bytes can signal
                // SendReceive.
                receiveDoneEvent.Reset();
                serialPort.Write(sendData, offset, count);
                return true;
            }
            catch (InvalidOperationException exception)
            {
                Logger.Error("ModemChannel.Send InvalidOperationException. ", DeviceAccessCodes.SerialTransmission, exception);
                throw new TransportException(DeviceAccessCodes.SerialTransmission, DeviceAccessCatgories.General, exception.Message);
            }
            catch (TimeoutException exception)
            {
                Logger.Error("ModemChannel.Send SendReceive TimeoutException!", DeviceAccessCodes.SerialTransmission, exception);
                throw new TransportException(DeviceAccessCodes.SerialTransmission, DeviceAccessCatgories.General, exception.Message);
            }
            catch (TransportException)
            {
                throw;
            }
            catch (Exception exception)
            {
                Logger.Error("ModemChannel.Send SendReceive Exception!", DeviceAccessCodes.SerialTransmission, exception);
                throw new TransportException(DeviceAccessCodes.SerialTransmission, DeviceAccessCatgories.General, exception.Message);
            }
        }

        /// <summary>
        /// Open state of the port alone; it does not reflect whether the modem has dialed or still
        /// holds a carrier.
        /// </summary>
        public override bool IsConnected
        {
            get
            {
                return serialPort != null && serialPort.IsOpen;
            }
        }

        /// <summary>
        /// The first call marks the object disposed, so any later call returns at once, even if
        /// this one threw. The finalizer path only calls the base. The explicit path waits,
        /// disconnects and disposes any remaining port before calling base.Dispose(true), which is
        /// skipped when an exception escapes.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }

            isDisposed = true;
            if (!disposing)
            {
                base.Dispose(false);
                return;
            }

            try
            {
                // The pause before Disconnect keeps the line idle so the "+++" escape in
                // ReleaseModem is preceded by the required silence.
                Thread.Sleep(1200);
                useModemAnswer = true;
                Disconnect();

                // Disconnect already clears the port when it was open; this handles a port object
                // that exists but is closed, where Disconnect returns early.
                if (serialPort != null)
                {
                    serialPort.Dispose();
                    serialPort = null;
                }
            }
            catch (TransportException)
            {
                throw;
            }
            catch (Exception exception)
            {
                Logger.Error("ModemChannel Dispose Error!", DeviceAccessCodes.SerialClose, exception);
                throw new TransportException(DeviceAccessCodes.SerialClose, DeviceAccessCatgories.General, exception.Message);
            }

            base.Dispose(true);
        }

        /// <summary>
        /// Default dials with a plain "D", while Pulse and Tone add "X" with "DP" or "DT" and also
        /// the comma pauses.
        /// </summary>
        public enum DialModeKeys : int
        {
            Default,
            Pulse,
            Tone
        }

        // Dialing
        public enum DialToneKeys : int
        {
            DT,
            DP,
            D
        }

        // Buffer Answer Values
        public enum ModemResultKeys : int
        {
            OK,
            CONNECT,
            RING,
            NO_CARRIER,
            ERROR,
            CONNECT_1200,
            NO_DIALTONE,
            BUSY,
            NO_ANSWER,
            CONNECT_0600,
            CONNECT_2400,
            CONNECT_4800,
            CONNECT_9600,
            CONNECT_7200,
            CONNECT_12000,
            CONNECT_14400,
            CONNECT_19200,
            CONNECT_38400,
            CONNECT_57600,
            CONNECT_115200,
            /// <summary>
            /// After each explicit value, later members count up from it; for example
            /// CONNECT_1200TX_75RX is 23 and DELAYED is 29.
            /// </summary>
            CONNECT_75TX_1200RX = 22,
            CONNECT_1200TX_75RX,
            CONNECTX_38400 = 28,
            DELAYED,
            NO_SERVICED = 30,
            FAX = 33,
            DATA = 35,
            CARRIER_300 = 40,
            CARRIER_1200_75 = 44,
            CARRIER_75_1200,
            CARRIER_1200,
            CARRIER_2400,
            CARRIER_4800,
            CARRIER_9600 = 50,
            COMPRESSION_CLASS_5 = 66,
            COMPRESSION_V_42BIS,
            COMPRESSION_ADC,
            COMPRESSION_NONE,
            PROTOCOL_NONE = 70,
            PROTOCOL_ERROR_CONTROL_LAP_B,
            PROTOCOL_ERROR_CONTROL_LAP_B_HDX,
            PROTOCOL_ERROR_CONTROL_LAP_B_AFT,
            PROTOCOL_X_25LAP_B,
            PROTOCOL_X_25_LAP_B_HDX,
            PROTOCOL_X_25_LAP_B_AFT,
            PROTOCOL_LAP_M,
            PROTOCOL_LAP_M_HDX_V_42,
            PROTOCOL_LAP_M_AFT,
            PROTOCOL_ALT,
            AUTOSTREAM_LEVEL_1 = 91,
            AUTOSTREAM_LEVEL_2,
            AUTOSTREAM_LEVEL_3
        }

    }
}
