/*
 * Base for device communication classes. It holds shared settings and a logger, and supplies a
 * dispose pattern guarded by a flag. Every I/O operation gets a default that either returns a
 * fixed value or throws NotImplementedException, so a derived class overrides only the operations
 * it supports.
 */
using System;
using System.Runtime.CompilerServices;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.Shared.Logging;

namespace Jalvirio.DeviceAccess.Communication
{
    public abstract class DeviceCommunicationBase : IDeviceCommunication
    {
        /// <summary>
        /// Shared EventLogger instance, exposed to derived classes through Logger.
        /// </summary>
        private readonly EventLogger logger = EventLogger.Instance;

        private bool isDisposed;

        /// <summary>
        /// Defaults: event logging on, read and write timeouts both 1000.
        /// </summary>
        protected DeviceCommunicationBase()
        {
            LogEvents = true;

            ReadTimeout = 1000;
            WriteTimeout = 1000;
        }


        ~DeviceCommunicationBase()
        {
            Dispose(false);
        }


        /// <summary>
        /// Does not suppress finalization, so the finalizer still runs later. The isDisposed check
        /// makes that second call return at once.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }


        /// <summary>
        /// Marks the object disposed and forces a garbage collection, swallowing any exception.
        /// CDICommunicationBase calls this after its own teardown.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected virtual void Dispose(bool disposing)
        {
            try
            {
                if (isDisposed)
                {
                    return;
                }

                isDisposed = true;
                GC.Collect();
            }
            catch (Exception)
            {
            }
        }

        protected EventLogger Logger
        {
            get { return logger; }
        }

        public bool LogEvents { get; set; }

        public int ReadTimeout { get; set; }

        public int WriteTimeout { get; set; }

        /// <summary>
        /// False by default; derived classes report their own connection state.
        /// </summary>
        public virtual bool IsConnected
        {
            get { return false; }
        }


        /// <summary>
        /// Only disconnects; it does not dispose the object.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public virtual void Release()
        {
            Disconnect();
        }


        [MethodImpl(MethodImplOptions.Synchronized)]
        public abstract void Initialize();

        [MethodImpl(MethodImplOptions.Synchronized)]
        public abstract bool Connect();

        [MethodImpl(MethodImplOptions.Synchronized)]
        public abstract bool Disconnect();

        /// <summary>
        /// Default reports true without contacting any device.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public virtual bool CanCommunicate()
        {
            return true;
        }


        [MethodImpl(MethodImplOptions.Synchronized)]
        public virtual string Read(string sendData)
        {
            throw new NotImplementedException("DeviceCommunicationBase.Read");
        }


        [MethodImpl(MethodImplOptions.Synchronized)]
        public virtual byte[] Read(byte[] sendData, int offset, int count)
        {
            throw new NotImplementedException("DeviceCommunicationBase.Read");
        }


        [MethodImpl(MethodImplOptions.Synchronized)]
        public virtual byte[] Read(byte[] sendData)
        {
            throw new NotImplementedException("DeviceCommunicationBase.Read");
        }


        [MethodImpl(MethodImplOptions.Synchronized)]
        public virtual void Write(byte[] sendData, int offset, int count)
        {
            throw new NotImplementedException("DeviceCommunicationBase.Write");
        }


        public virtual void Write(string sendData)
        {
            throw new NotImplementedException("DeviceCommunicationBase.Write");
        }


        public virtual void WriteUnpackedBytes(byte[] stream, int retry)
        {
            throw new NotImplementedException("DeviceCommunicationBase.WriteUnpackedBytes");
        }


        public virtual byte[] WriteUnpackedBytesReadProtocol(byte[] stream, int retry)
        {
            throw new NotImplementedException("DeviceCommunicationBase.WriteUnpackedBytesReadProtocol");
        }
    }
}
