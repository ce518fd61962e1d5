/*
 * Provides reads and writes of device parameters through a native library loaded at run time, and
 * holds retry, timeout and logging settings plus a device handle whose non-zero value marks the
 * connection as open. Read and Write each look up three exported functions through LibPointer,
 * start a request on Channel, poll for completion for up to one second, then fetch the
 * confirmation. Either one throws DeviceCommunicationException if the request did not complete or
 * the confirmation reports an error. Read, Write and Disconnect are synchronized on the instance,
 * and IsConnected locks the same instance, so these calls never overlap.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Resources;
using Jalvirio.Shared.Logging;

namespace Jalvirio.DeviceAccess.Communication.ESS
{
    public abstract class ESSCommunicationBase : DeviceCommunicationBase
    {
        /// <summary>
        /// Defaults used by the parameterless constructor.
        /// </summary>
        protected const uint DefaultTimeOut = 5000;
        protected const Int32 DefaultRetries = 5;
        protected const bool DefaultLogEnabled = false;
        /// <summary>
        /// Passed as the driver argument to every request and confirmation fetch; it stays 0 unless
        /// a derived class changes it.
        /// </summary>
        protected UInt32 Channel = 0;

        /// <summary>
        /// These kernel32 imports let a derived class load the library named by LibName and resolve
        /// its exports by name for Marshal.GetDelegateForFunctionPointer.
        /// </summary>
        [DllImport("kernel32.dll")]
        protected static extern IntPtr LoadLibrary(string dllFilePath);
        [DllImport("kernel32.dll")]
        protected static extern bool FreeLibrary(IntPtr libPtr);
        [DllImport("kernel32.dll")]
        protected static extern IntPtr GetProcAddress(IntPtr module, string procname);

        #region delegates
        //ESS Courier Delegates.
        //const char* ESS_Courier_GetDLLVersion(Char *strBuilder, ULong buildersize);
        private delegate UInt32 ESS_GetDLLVersion(StringBuilder strBuilder);
        //ULong ESS_Courier_RequestGet(ULong issdriver, Byte bockIdx, Byte paramIdx,Byte subIdx,Char *data,Byte length, ULong appKey);
        private delegate UInt32 ESS_RequestGet(UInt32 issDriver, Byte bockIdx, Byte paramIdx, Byte subIdx, ref Byte data, Byte length, UInt32 appKey);
        //ULong ESS_Courier_RequestSet(ULong issdriver, Byte bockIdx, Byte paramIdx,Byte subIdx,Char *data,Byte length, ULong appKey);
        private delegate UInt32 ESS_RequestSet(UInt32 issDriver, Byte bockIdx, Byte paramIdx, Byte subIdx, ref Byte data, Byte length, UInt32 appKey);
        //Boolean ESS_Courier_FetchConfirmation(ULong service,ULong iss,ESS_Courier_Confirmation *issGetConf,Int *qualityOfService);
        private delegate Boolean ESS_FetchConfirmation(UInt32 service, UInt32 issDriver, ref ESSConfirmation issGetConf, ref Int32 qualityOfService);
        //Boolean ESS_Courier_IsServiceCompleted(ULong service);
        private delegate Boolean ESS_IsServiceCompleted(UInt32 service);
        #endregion

        /// <summary>
        /// Chains to the main constructor with 5 retries, a timeout of 5000 and logging off.
        /// </summary>
        protected ESSCommunicationBase()
            : this(DefaultRetries, DefaultTimeOut, DefaultLogEnabled)
        {
        }

        protected ESSCommunicationBase(uint retries, uint timeOut, bool logEnabled)
        {
            TimeOut = timeOut;
            Retries = retries;
            LogEnabled = logEnabled;
            // Zero means no library has been loaded yet, so Read and Write need a derived class to
            // set this first.
            LibPointer = IntPtr.Zero;
        }

        /// <summary>
        /// Runs during garbage collection: it releases the library handle first, then calls
        /// Dispose.
        /// </summary>
        ~ESSCommunicationBase()
        {
            FreeLibrary(LibPointer);
            Dispose();
        }

        protected IntPtr LibPointer { get; set; }

        /// <summary>
        /// Zero means not connected; IsHandleValid and IsConnected read it, and Disconnect resets
        /// it.
        /// </summary>
        protected int DeviceHandle { get; set; }

        public uint TimeOut { get; set; }

        public uint Retries { get; set; }

        public bool LogEnabled { get; set; }

        public override bool IsConnected
        {
            get
            {
                // Locks the same monitor as the synchronized methods, so IsConnected waits while a
                // Read or Write is in progress.
                lock (this)
                {
                    return IsHandleValid;
                }
            }
        }

        protected bool IsHandleValid
        {
            get
            {
                return DeviceHandle != 0;
            }
        }

        #region Connnect / Disconnect

        /// <summary>
        /// Each derived class supplies the file name of its native library here.
        /// </summary>
        protected abstract string LibName
        {
            get;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public override bool Disconnect()
        {
            // Disconnect only clears the handle, which turns IsConnected false; the library stays
            // loaded and the method returns true in every case.
            DeviceHandle = 0;

            return true;
        }

        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public byte[] Read(ESSParameterInfo info)
        {
            // Create a buffer to store up to the LSC protocol maximum 32 bytes
            byte[] rawData = new byte[32];
            // Getting data back from the instrumentation
            ESSConfirmation issGetConf = new ESSConfirmation();
            // The confirmation buffer is allocated before the native fetch fills it; Read returns
            // this array as it stands after the fetch.
            issGetConf.Data = new byte[256];
            int qualityOfService = 0;

            // The exports are resolved by name on every call, and each function pointer is wrapped
            // in its matching delegate type.
            var getProcAddress = Marshal.GetDelegateForFunctionPointer(GetProcAddress(LibPointer, "RequestGet"), typeof(ESS_RequestGet));
            ESS_RequestGet essRequestGet = (ESS_RequestGet)(getProcAddress);

            getProcAddress = Marshal.GetDelegateForFunctionPointer(GetProcAddress(LibPointer, "IsServiceCompleted"), typeof(ESS_IsServiceCompleted));
            ESS_IsServiceCompleted essIsServiceCompleted = (ESS_IsServiceCompleted)(getProcAddress);

            getProcAddress = Marshal.GetDelegateForFunctionPointer(GetProcAddress(LibPointer, "FetchConfirmation"), typeof(ESS_FetchConfirmation));
            ESS_FetchConfirmation essFetchConfirmation = (ESS_FetchConfirmation)(getProcAddress);

            // Starts the request with a length and app key of 0; the returned service number
            // identifies the request for polling and for fetching its confirmation.
            uint service = essRequestGet(Channel, info.BlockIndex, info.ParameterIndex, info.ArrayIndex, ref rawData[0], 0, 0);

            Stopwatch watch = new Stopwatch();
            watch.Start();

            // Polls without sleeping until the service reports completion or 1000 ms have passed.
            while (watch.Elapsed.TotalMilliseconds < 1000.0)
            {
                if (essIsServiceCompleted(service))
                {
                    break;
                }
            }
            watch.Stop();

            // Completion is checked once more after the loop, so a request that finishes right at
            // the deadline still counts as done.
            if (!essIsServiceCompleted(service))
            {
                // The message lists block, parameter, array index and instance joined by " | ",
                // for example "3 | 12 | 0 | 1".
                Logger.Error(string.Format(Strings.ESSParameterReadFailed, info.BlockIndex + " | " + info.ParameterIndex + " | " + info.ArrayIndex + " | " + info.Instance));

                throw new DeviceCommunicationException(string.Format(Strings.ESSParameterReadFailed, info.BlockIndex + " | " + info.ParameterIndex + " | " + info.ArrayIndex + " | " + info.Instance));
            }

            // A non-zero Error in the confirmation means the request failed even though the
            // service completed.
            essFetchConfirmation(service, Channel, ref issGetConf, ref qualityOfService);
            if(issGetConf.Error != 0)
            {
                Logger.Error(string.Format(Strings.ESSParameterReadFailed, info.BlockIndex + " | " + info.ParameterIndex + " | " + info.ArrayIndex + " | " + info.Instance));
                throw new DeviceCommunicationException(string.Format(Strings.ESSParameterReadFailed, info.BlockIndex + " | " + info.ParameterIndex + " | " + info.ArrayIndex + " | " + info.Instance));
            }

            return issGetConf.Data;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public virtual void Write(ESSParameterInfo info, byte[] sendData)
        {
            // The array is not copied, so the native call receives the caller's own buffer.
            byte[] data = sendData;
            ESSConfirmation issGetConf = new ESSConfirmation();
            issGetConf.Data = new byte[256];
            int qualityOfService = 0;

            var getProcAddress = Marshal.GetDelegateForFunctionPointer(GetProcAddress(LibPointer, "RequestSet"), typeof(ESS_RequestSet));
            ESS_RequestSet essRequestSet = (ESS_RequestSet)(getProcAddress);

            getProcAddress = Marshal.GetDelegateForFunctionPointer(GetProcAddress(LibPointer, "IsServiceCompleted"), typeof(ESS_IsServiceCompleted));
            ESS_IsServiceCompleted essIsServiceCompleted = (ESS_IsServiceCompleted)(getProcAddress);

            getProcAddress = Marshal.GetDelegateForFunctionPointer(GetProcAddress(LibPointer, "FetchConfirmation"), typeof(ESS_FetchConfirmation));
            ESS_FetchConfirmation essFetchConfirmation = (ESS_FetchConfirmation)(getProcAddress);

            // Passing the first element by ref gives the native side a pointer to the buffer. The
            // length is cast to a byte: 4 bytes send 4, while 300 bytes wrap to 44. An empty array
            // throws IndexOutOfRangeException here.
            uint service = essRequestSet(Channel, info.BlockIndex, info.ParameterIndex, info.ArrayIndex, ref data[0], (byte)data.Length, 0);

            Stopwatch watch = new Stopwatch();
            watch.Start();

            while (watch.Elapsed.TotalMilliseconds < 1000.0)
            {
                if (essIsServiceCompleted(service))
                {
                    break;
                }
            }
            watch.Stop();

            // Same completion rule as Read: if the service is still not complete after the
            // one-second poll, the failure is logged and an exception is thrown.
            if (!essIsServiceCompleted(service))
            {
                Logger.Error(string.Format(Strings.ESSParameterWriteFailed, info.BlockIndex + " | " + info.ParameterIndex + " | " + info.ArrayIndex + " | " + info.Instance));

                throw new DeviceCommunicationException(string.Format(Strings.ESSParameterWriteFailed, info.BlockIndex + " | " + info.ParameterIndex + " | " + info.ArrayIndex + " | " + info.Instance));
            }

            // Write ignores the returned data; only the Error field decides whether the write
            // succeeded.
            essFetchConfirmation(service, Channel, ref issGetConf, ref qualityOfService);
            if(issGetConf.Error != 0)
            {
                Logger.Error(string.Format(Strings.ESSParameterWriteFailed, info.BlockIndex + " | " + info.ParameterIndex + " | " + info.ArrayIndex + " | " + info.Instance));
                throw new DeviceCommunicationException(string.Format(Strings.ESSParameterWriteFailed, info.BlockIndex + " | " + info.ParameterIndex + " | " + info.ArrayIndex + " | " + info.Instance));
            }
        }
    }
}
