/*
 * Defines the shared base for byte-oriented device transport channels. Connect and Disconnect only
 * flip a connection flag, and the convenience SendReceive overloads funnel into the offset/count
 * overload, which derived channels must override. Helpers check received frames: a
 * position-to-byte check table, and SOH/STX/ETX framing that trims the list in place. A polling
 * wait counts WaitTime down from MaxWaitTime until it runs out or AbortWaiting is set. The logger
 * is fetched lazily, and disposal runs only once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.Shared.Logging;

namespace Jalvirio.DeviceAccess.Transport
{
    public abstract class TransportChannelBase : ITransportChannel, IDisposable
    {
        #region DataMembers

        /// <summary>
        /// Auto-reset and initially unsignaled, so each Set releases a single waiter and then
        /// closes again by itself.
        /// </summary>
        protected readonly EventWaitHandle receiveDoneEvent = new EventWaitHandle(false, EventResetMode.AutoReset);
        /// <summary>
        /// Generated once per instance, so two channels with the same Name still have distinct Ids.
        /// </summary>
        private readonly Guid id = Guid.NewGuid();
        private const byte SOH = 0x01;
        private const byte STX = 0x02;
        private const byte ETX = 0x03;
        private EventLogger logger;
        private bool isConnected;
        private bool isDisposed;

        #endregion DataMembers

        #region NetworkStuff

        protected TransportChannelBase()
        {
            Name = string.Empty;
        }

        ~TransportChannelBase()
        {
            Dispose(false);
        }

        public virtual bool Connect()
        {
            isConnected = true;
            return true;
        }

        public virtual bool Disconnect()
        {
            isConnected = false;
            return true;
        }

        public virtual bool SendReceive(byte[] sendData, int offset, int count, ref byte[] receviedData)
        {
            // Throws unless a derived channel overrides it; the other SendReceive overloads end up
            // here.
            throw new NotImplementedException("SendReceive not implemented");
        }

        public virtual bool SendReceive(byte[] sendData, int offset, int count, ref byte[] receviedData, bool useEtxCheck)
        {
            // The base ignores useEtxCheck and behaves like the four-argument overload.
            return SendReceive(sendData, offset, count, ref receviedData);
        }

        /// <summary>
        /// Synchronized locks on the instance, the same monitor that lock(this) uses in
        /// WaitForEvent and ResetWaitTime, so these calls serialize with each other.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public virtual bool SendReceive(byte[] sendData, ref byte[] receivedData)
        {
            if (sendData == null || sendData.Length == 0)
            {
                Logger.Fatal("TransportChannelBase.SendReceive Error: SendData null or Empty! ErrorCode: " + DeviceAccessCodes.TransportError);
                return false;
            }
            // Sends the whole array, for example a 6-byte request becomes offset 0, count 6.
            return SendReceive(sendData, 0, sendData.Length, ref receivedData);
        }

        public virtual bool Send(byte[] sendData, int offset, int count)
        {
            throw new NotImplementedException("TransportChannelBase.Send Is Not Implemented! ErrorCode: " + DeviceAccessCodes.TransportError);
        }

        public virtual byte[] Receive(int count)
        {
            throw new NotImplementedException("TransportChannelBase.Receive Is Not Implemented! ErrorCode: " + DeviceAccessCodes.TransportError);
        }

        #endregion NetworkStuff

        #region Properties

        public Guid Id { get { return id; } }
        public virtual bool IsConnected { get { return isConnected; } }
        public string Name { get; set; }
        public int ReceiveTimeOut { get; set; }
        public int SendTimeOut { get; set; }
        public int ReadDelay { get; set; }
        public string LastError { get; internal set; }
        public int LastErrorId { get; internal set; }
        /// <summary>
        /// Maps a byte position to the byte expected there; negative keys count from the end, so -1
        /// is the last byte. A null table disables IsReceiveBufferValid_Old.
        /// </summary>
        public Dictionary<int, byte> ReadCheckBuffer { get; set; }
        #endregion Properties

        #region INTERNAL

        private TimeSpan WaitTime { get; set; }

        protected int GetFrameCopyIndex(bool isFirstReceive, byte[] receiveBuffer)
        {
            if (receiveBuffer == null || receiveBuffer.Length <= 0)
                return 0;

            if (!isFirstReceive)
                return 0;
            
            // Only on the first read, a leading 0xFF or 0x00 is treated as a filler byte, so
            // copying starts at index 1; otherwise it starts at 0.
            if (receiveBuffer[0] != 0xff && receiveBuffer[0] != 0)
                return 0;

            return 1;
        }

        /// <summary>
        /// Dieser Implementierung prüft auf ein suchstring, der zu dem einzelner Bytes von der rechten
        /// (1=letztes Byte im Buffer) und von linken Seite (0=erstes Byte im Buffer) bestehen darf.
        /// </summary>
        protected bool IsReceiveBufferValid_Old(IList<byte> data)
        {
            if (ReadCheckBuffer == null)
                return true;

            // An empty buffer fails only when the table has entries; with an empty table it
            // passes.
            if ((data == null || (data.Count <= 0 && ReadCheckBuffer.Count > 0)))
                return false;

            foreach (var keyValuePair in ReadCheckBuffer)
            {
                if (keyValuePair.Key < 0)
                {
                    int negativeKey = Math.Abs(keyValuePair.Key);

                    // For 5 bytes and key -2 this checks index 3; a key reaching before the start
                    // fails.
                    if (data.Count - negativeKey < 0)
                        return false;

                    if (data[data.Count - negativeKey] == keyValuePair.Value)
                        continue;

                    //prüfung auf rs485 nullen ignorieren in der listenendphase
                    if (data[data.Count-1] == 0 && data[data.Count - negativeKey - 1] == keyValuePair.Value)
                        return true;

                    if (data[data.Count - 1] == 0xff && data[data.Count - negativeKey - 1] == keyValuePair.Value)
                        return true;

                    return false;
                }  
                if (data.Count <= keyValuePair.Key || data[keyValuePair.Key] != keyValuePair.Value)
                    return false;
            }
            return true;
        }

        protected bool IsReceiveBufferValid(List<byte> data)
        {
            try
            {
                if (data == null || data.Count <= 0)
                    return false;

                // Uses the first ETX in the list; at least one byte must follow it, the LRC.
                int pos_etx = data.FindIndex(delegate(Byte b) { return b == ETX; });

                //ende nicht angegeben
                if (pos_etx < 0 || data.Count < (pos_etx + 2))
                    return false;

                //start angeben
                int pos_soh = data.FindIndex(delegate(Byte b) { return b == SOH; });
                if (pos_soh < 0)
                    return false;

                int pos_stx = data.FindIndex(delegate(Byte b) { return b == STX; });
                if (pos_stx < 0)
                    return false;

                // ab hier alles ok

                //auf die LRC byte am ende bedacht nehmen
                //alles überflüssigen löschen
                if (data.Count > (pos_etx + 2))
                    data.RemoveRange(pos_etx + 2, data.Count - (pos_etx + 2));

                //alles von vorne löschen
                if (pos_soh > 0)
                    data.RemoveRange(0, pos_soh);
              
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported as an invalid buffer.
                Logger.Error("TransportChannelBase.IsReceiveBufferValid Error. " + ex.Message);
            }
            return false;
        }
        
        protected virtual bool WaitForEvent()
        {
            try
            {
                // Returns true only when another thread sets AbortWaiting; the countdown reaching
                // zero returns false. ResetWaitTime must run first, since a zero WaitTime times
                // out after the first 100 ms.
                while (!AbortWaiting)
                {
                    Thread.Sleep(100);
                    lock (this)
                    {
                        // With MaxWaitTime of one second this allows ten 100 ms steps before
                        // timing out.
                        WaitTime = WaitTime.Subtract(TimeSpan.FromMilliseconds(100));
                        if (WaitTime.CompareTo(new TimeSpan(0, 0, 0)) <= 0)
                        {
                            return false;
                        }
                    }

                }
                return true;
            }
            finally
            {
                // Restores the budget and clears the abort flag on every exit, so the next wait
                // starts fresh.
                ResetWaitTime();
                AbortWaiting = false;
            }
        }

        protected void ResetWaitTime()
        {
            lock (this)
            {
                WaitTime = MaxWaitTime;
            }
        }

        protected TimeSpan MaxWaitTime { get; set; }

        protected bool AbortWaiting { get; set; }

        protected EventLogger Logger
        {
            // Caches the shared EventLogger instance on first use.
            get { return logger ?? (logger = EventLogger.Instance); }
        }
        #endregion INTERNAL

        #region Dispose
        public void Dispose()
        {
            Dispose(true);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected virtual void Dispose(bool disposing)
        {
            try
            {
                // Repeated calls, including one from the finalizer after an explicit Dispose, do
                // nothing.
                if (isDisposed)
                    return;
                
                isDisposed = true;
                // Forces a garbage collection; any exception here is swallowed.
                GC.Collect();
            }
            catch (Exception)
            {
            }
        }
        #endregion Dispose
    }
}
