/*
 * Talks to an ESS device over a serial COM port through a native library loaded at run time and
 * called through delegates built from exported function addresses. Connect opens a channel for
 * ComPort, stores the channel value in the inherited Channel field, sets the retry count and uses
 * the port number as DeviceHandle. Disconnect closes that channel and sets the handle back to 0.
 * Read and Write connect on demand when IsHandleValid is false and then pass the work to the base
 * class. Each of these methods is synchronized on the instance, so calls on one object do not
 * overlap.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Resources;

namespace Jalvirio.DeviceAccess.Communication.ESS
{
    public class ESSSerialCommunication : ESSCommunicationBase
    {
        /// <summary>
        /// Timeout and retries start from the base defaults and can be changed before Connect,
        /// which sends Retries to the library.
        /// </summary>
        public ESSSerialCommunication(UInt16 comPort, Int32 baudRate, bool dtr, bool rts)
        {
            ComPort = comPort;
            BaudRate = baudRate;
            Dtr = dtr;
            Rts = rts;
            TimeOut = DefaultTimeOut;
            Retries = DefaultRetries;
        }

        /// <summary>
        /// Also becomes DeviceHandle after a successful Connect.
        /// </summary>
        public UInt16 ComPort { get; set; }

        public Int32 BaudRate { get; set; }

        public bool Dtr { get; set; }

        public bool Rts { get; set; }

        protected override string LibName
        {
            get
            {
                return "JalvirioCommIss.dll";
            }
        }

        /// <summary>
        /// Has nothing to set up, because Connect does the work whether it is called directly or
        /// from Read and Write.
        /// </summary>
        public override void Initialize()
        {
        }

        #region delegates
        // Serial Delegates.
        //const char* ESS_Driver_GetDLLVersion(Char *strBuilder, ULong buildersize);
        //ULong ESS_Driver_RequestGet(ULong comPort, Byte bockIdx, Byte paramIdx,Byte subIdx,Char *data,Byte length, ULong appKey);
        //ULong ESS_Driver_RequestSet(ULong comPort, Byte bockIdx, Byte paramIdx,Byte subIdx,Char *data,Byte length, ULong appKey);
        //Boolean ESS_Driver_FetchConfirmation(ULong service,ULong comPort,ESS_Courier_Confirmation *issGetConf,Int *qualityOfService);
        //Boolean ESS_Driver_OpenChannel(UShort comPort, ULong* issDriver);
        private delegate bool ESS_OpenChannel(UInt16 comPort, ref UInt32 issDriver);
        //Boolean ESS_Driver_CloseChannel(ULong *issDriver);
        private delegate bool ESS_CloseChannel(ref UInt32 issDriver);
        //Void ESS_Driver_SetNumberOfRetries(ULong retries, UShort comPort);
        private delegate void ESS_SetNumberOfRetries(UInt32 retries, UInt32 comPort);
        //Boolean ESS_Driver_IsServiceCompleted(ULong service);

        #endregion delegates

        #region Connect / Disconnect

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public override bool Connect()
        {
            if (LibPointer == IntPtr.Zero)
            {
                // The library is loaded only while LibPointer is still zero, so later Connect
                // calls reuse the same module.
                LibPointer = LoadLibrary(LibName);
            }

            //Boolean ESS_Driver_OpenChannel(UShort comPort, ULong *issDriver);
            var getProcAddress = Marshal.GetDelegateForFunctionPointer(GetProcAddress(base.LibPointer, "OpenChannel"), typeof(ESS_OpenChannel));
            ESS_OpenChannel essOpen = (ESS_OpenChannel)(getProcAddress);
            // The library fills Channel through the reference; a false result is logged and
            // thrown, and DeviceHandle stays unchanged.
            if (!essOpen(ComPort, ref Channel))
            {
                Logger.Error(Strings.ESSOpenConnection);
                throw new DeviceCommunicationException(Strings.ESSOpenConnection);
            }

            getProcAddress = Marshal.GetDelegateForFunctionPointer(GetProcAddress(base.LibPointer, "SetNumberOfRetries"), typeof(ESS_SetNumberOfRetries));
            ESS_SetNumberOfRetries essSetNumberOfRetries = (ESS_SetNumberOfRetries)(getProcAddress);
            // ComPort is widened to the unsigned 32-bit parameter that the delegate declares.
            essSetNumberOfRetries(this.Retries, this.ComPort);

            DeviceHandle = ComPort;

            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public override bool Disconnect()
        {
            // Returns true without calling the library when the handle is not valid.
            if (!IsHandleValid)
            {
                return true;
            }

            //Boolean ESS_Driver_CloseChannel(ULong *issDriver);
            var getProcAddress = Marshal.GetDelegateForFunctionPointer(GetProcAddress(base.LibPointer, "CloseChannel"), typeof(ESS_CloseChannel));
            ESS_CloseChannel essClose = (ESS_CloseChannel)(getProcAddress);
            if (!essClose(ref Channel))
            {
                Logger.Error(Strings.ESSOpenConnection);
                throw new DeviceCommunicationException(Strings.ESSOpenConnection);
            }

            // Resets the handle that Connect set to the port number.
            DeviceHandle = 0;
            return true;
        }

        #endregion

        #region Read / Write
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public byte[] Read(ESSParameterInfo info)
        {
            // Opens the channel first if needed; a failed open throws from Connect before the base
            // read runs.
            if (!IsHandleValid)
            {
                Connect();
            }

            return base.Read(info);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void Write(ESSParameterInfo info, byte[] sendData)
        {
            // Connects first if needed, the same way Read does.
            if (!IsHandleValid)
            {
                Connect();
            }

            base.Write(info, sendData);
        }
        #endregion
    }
}
