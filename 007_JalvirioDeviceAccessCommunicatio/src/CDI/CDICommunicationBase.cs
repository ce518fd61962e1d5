/*
 * Wraps a native CDI protocol library that is loaded by name at run time, and gives derived device
 * classes parameter reads and writes over it. Each native entry point is looked up with
 * GetProcAddress and bound to one of the private delegate types when it is needed. LibPtr must
 * therefore hold a loaded module, and Initialize, WriteParameter and ReadParameter each load it
 * from LibName if it is still zero. Initialize must succeed before reads and writes, because both
 * check IsInitialized and a nonzero DeviceHandle. Data crosses the native boundary in unmanaged
 * buffers that are freed in finally blocks.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;
using Jalvirio.DeviceAccess.Resources;

namespace Jalvirio.DeviceAccess.Communication.CDI
{
    public abstract class CDICommunicationBase : DeviceCommunicationBase
    {
        /// <summary>
        /// Minimum number of bytes in a parameter address: two for block id, two for parameter id,
        /// one for instance and one for array id. GetParamInfo rejects shorter input.
        /// </summary>
        protected const byte ParamInfoOffset = 6;
        /// <summary>
        /// Defaults used by the parameterless constructor: timeout 3000, three retries and logging
        /// off.
        /// </summary>
        protected const uint DefaultTimeOut = 3000;
        protected const int DefaultRetryCount = 3;
        protected const bool DefaultLogEnabled = false;
        /// <summary>
        /// Holds the delegate that Initialize registers with the native library. Keeping it in a
        /// field keeps it reachable while native code may call it. Dispose uses this same instance
        /// to unregister and then clears it.
        /// </summary>
        private OnDisconnectPhysicalLayerDelegate disconnectCallback;

        /// <summary>
        /// Set on the first Dispose, so later calls, including the one from the finalizer, return
        /// at once.
        /// </summary>
        private bool isDisposed;

        protected CDICommunicationBase()
            : this(DefaultTimeOut, DefaultRetryCount, DefaultLogEnabled)
        {
        }


        /// <summary>
        /// Stores the settings only. No library is loaded here; LibPtr starts at zero and is filled
        /// on first use.
        /// </summary>
        protected CDICommunicationBase(uint timeOut, int retryCount, bool logEnabled)
        {
            TimeOut = timeOut;
            RetryCount = retryCount;
            LogEnabled = logEnabled;

            LibPtr = IntPtr.Zero;
        }


        /// <summary>
        /// Runs the same teardown as Dispose, passing false. The isDisposed guard makes it do
        /// nothing after an explicit Dispose.
        /// </summary>
        ~CDICommunicationBase()
        {
            Dispose(false);
        }

        public bool LogEnabled { get; set; }

        public uint TimeOut { get; set; }

        public int RetryCount { get; set; }

        public Encoding TextEncoding { get; set; }

        /// <summary>
        /// Module handle returned by LoadLibrary; zero means the library is not loaded yet.
        /// </summary>
        protected IntPtr LibPtr { get; set; }

        protected bool IsInitialized { get; set; }

        /// <summary>
        /// Native device handle passed to every read and write. IsHandleValid treats zero as no
        /// connection.
        /// </summary>
        protected int DeviceHandle { get; set; }

        [DllImport("kernel32.dll")]
        protected static extern IntPtr LoadLibrary(string dllFilePath);

        [DllImport("kernel32.dll")]
        protected static extern bool FreeLibrary(IntPtr libPtr);

        [DllImport("kernel32.dll")]
        protected static extern IntPtr GetProcAddress(IntPtr hModule, string procname);

        /// <summary>
        /// File name passed to LoadLibrary, supplied by each derived class.
        /// </summary>
        protected abstract string LibName { get; }

        /// <summary>
        /// Decodes six bytes starting at offset into a parameter address. Returns null for null
        /// input, or when the array length or count is below ParamInfoOffset. BitConverter reads in
        /// machine byte order, so on a little-endian machine the bytes 01 00 02 00 03 04 give
        /// BlockId 1, ParamId 2, Instance 3 and ArrayId 4.
        /// </summary>
        protected CDIParameterInfo GetParamInfo(byte[] paramInfo, int offset, int count)
        {
            if (paramInfo == null || paramInfo.Length < ParamInfoOffset || count < ParamInfoOffset)
            {
                return null;
            }

            CDIParameterInfo info = new CDIParameterInfo();
            info.BlockId = BitConverter.ToUInt16(paramInfo, offset + 0);
            info.ParamId = BitConverter.ToUInt16(paramInfo, offset + 2);
            info.Instance = paramInfo[offset + 4];
            info.ArrayId = paramInfo[offset + 5];

            return info;
        }


        /// <summary>
        /// Decodes from the start of the array. For null it passes a count of zero, so the other
        /// overload returns null instead of reading Length.
        /// </summary>
        protected CDIParameterInfo GetParamInfo(byte[] paramInfo)
        {
            return GetParamInfo(paramInfo, 0, paramInfo == null ? 0 : paramInfo.Length);
        }


        [MethodImpl(MethodImplOptions.Synchronized)]
        public abstract void Write(CDIParameterInfo info, byte[] sendData, int offset, int count);

        [MethodImpl(MethodImplOptions.Synchronized)]
        public abstract byte[] Read(CDIParameterInfo info);

        /// <summary>
        /// Writes valueLength bytes from value, starting at valueOffset, to one device parameter
        /// through CDI_WriteParameter. Unlike ReadParameter, it throws when there is no handle or
        /// Initialize has not completed.
        /// </summary>
        protected void WriteParameter(CDIParameterInfo paramInfo, byte[] value, int valueOffset, int valueLength)
        {
            if(!IsHandleValid || !IsInitialized)
            {
                throw new DeviceCommunicationException(DeviceAccessCodes.UnspecifiedErrorCode, DeviceAccessCatgories.IdentService);
            }

            try
            {
                PIDLong oPid = new PIDLong();
                oPid.ucInstance = paramInfo.Instance;
                oPid.usBlockID = paramInfo.BlockId;
                oPid.ucArrayID = paramInfo.ArrayId;
                oPid.usRelParamID = paramInfo.ParamId;

                // write data
                ByteArray writeData = new ByteArray();
                int errorCode = 0;
                ushort pusSTA = 0;
                ushort pusCID = 0;

                try
                {
                    // Clamps the length to what the array holds past the offset. With 10 bytes,
                    // offset 4 and length 8, the sum 12 exceeds 10, so 6 bytes are written.
                    if ((valueOffset + valueLength) > value.Length)
                    {
                        valueLength = value.Length - valueOffset;
                    }

                    if (LibPtr == IntPtr.Zero)
                    {
                        LibPtr = LoadLibrary(LibName);
                    }

                    // The native call takes the data as a pointer plus a count, so the bytes are
                    // copied into unmanaged memory. The count is cast to ushort.
                    writeData.pabyDataBytes = Marshal.AllocHGlobal(valueLength);
                    Marshal.Copy(value, valueOffset, writeData.pabyDataBytes, valueLength);
                    writeData.usNumberOfBytes = (ushort) valueLength;

                    // The entry point is resolved again on every call.
                    IntPtr ppaddr = GetProcAddress(LibPtr, "CDI_WriteParameter");
                    CDI_WriteParameter write
                        = (CDI_WriteParameter) Marshal.GetDelegateForFunctionPointer(ppaddr, typeof(CDI_WriteParameter));
                    CDIErrorCategory cat = CDIErrorCategory.ReadWrite;
                    uint rtn = write(DeviceHandle, oPid, writeData, ref pusCID, ref pusSTA, ref errorCode);
                    // Failure is either a nonzero return or a nonzero device error written back
                    // through errorCode. Both are mapped through CDIErrorCodeHelper under the
                    // ReadWrite category, and the raw return value travels with the exception.
                    if (rtn != 0 || errorCode != 0)
                    {
                        throw new DeviceCommunicationException(
                            CDIErrorCodeHelper.ToRtnCode(cat, rtn),
                            DeviceAccessCatgories.IdentService,
                            CDIErrorCodeHelper.ToStr(cat, rtn), errorCode,
                            CDIErrorCodeHelper.ToDeviceMessage(errorCode), rtn);
                    }
                }
                finally
                {
                    // Frees the unmanaged copy whether the native call succeeded or threw.
                    if (writeData.pabyDataBytes != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(writeData.pabyDataBytes);
                    }
                }
            }
            catch (SEHException sexception)
            {
                // Native faults arrive as SEHException. They are logged and rethrown as
                // DeviceCommunicationException with the generic code. DeviceCommunicationException
                // thrown above is not caught here and passes through.
                Logger.Error(
                    string.Format("CDIUSBCommunication.WriteParameter SEHException: Message: {0}", sexception.Message));
                throw new DeviceCommunicationException(DeviceAccessCodes.UnspecifiedErrorCode,
                                                        DeviceAccessCatgories.IdentService, sexception.Message);
            }
        }

        /// <summary>
        /// Reads one parameter through CDI_ReadParameter and returns a managed copy of the bytes.
        /// With no handle, or before Initialize, it returns an empty array, which CanCommunicate
        /// treats as no communication.
        /// </summary>
        protected byte[] ReadParameter(CDIParameterInfo paramInfo)
        {
            if (!IsHandleValid || !IsInitialized)
            {
                return new byte[0];
            }
            try
            {
                ByteArray readData;
                readData = new ByteArray();

                PIDLong oPid = new PIDLong();
                oPid.ucInstance = paramInfo.Instance;
                oPid.usBlockID = paramInfo.BlockId;
                oPid.ucArrayID = paramInfo.ArrayId;
                oPid.usRelParamID = paramInfo.ParamId;

                // read data
                int errorCode = 0;
                ushort pusSTA = 0;
                ushort pusCID = 0;
                try
                {
                    // Fixed 4095-byte unmanaged buffer for the reply. The structure is passed to
                    // the native call by reference, and the call reports back how many bytes it
                    // filled.
                    readData.pabyDataBytes = Marshal.AllocHGlobal(4095);

                    if (LibPtr == IntPtr.Zero)
                    {
                        LibPtr = LoadLibrary(LibName);
                    }

                    IntPtr ppaddr = GetProcAddress(LibPtr, "CDI_ReadParameter");
                    var read =
                        (CDI_ReadParameter)
                        Marshal.GetDelegateForFunctionPointer(ppaddr, typeof (CDI_ReadParameter));
                    CDIErrorCategory cat = CDIErrorCategory.ReadWrite;
                    uint rtn = read(DeviceHandle, oPid, ref readData, ref pusCID, ref pusSTA, ref errorCode);
                    if (rtn != 0 || errorCode != 0)
                    {
                        throw new DeviceCommunicationException(
                            CDIErrorCodeHelper.ToRtnCode(cat, rtn),
                            DeviceAccessCatgories.IdentService,
                            CDIErrorCodeHelper.ToStr(cat, rtn), errorCode,
                            CDIErrorCodeHelper.ToDeviceMessage(errorCode), rtn);
                    }

                    // Copies exactly the count the native call reported, so the returned array can
                    // be shorter than the buffer.
                    byte[] data = new byte[(int) readData.usNumberOfBytes];
                    Marshal.Copy(readData.pabyDataBytes, data, 0, data.Length);
                    return data;
                }
                finally
                {
                    if (readData.pabyDataBytes != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(readData.pabyDataBytes);
                    }
                }
            }
            catch (SEHException sexception)
            {
                Logger.Error(string.Format("CDIUSBCommunication.ReadParameter SEHException: Message: {0}", sexception.Message));
                throw new DeviceCommunicationException(DeviceAccessCodes.UnspecifiedErrorCode, DeviceAccessCatgories.IdentService, sexception.Message);
            }
        }

        /// <summary>
        /// Tears down once: disconnects, unregisters the disconnect callback if Initialize
        /// registered one, then runs base disposal. isDisposed is set before this work, so a failed
        /// teardown is not retried. Any exception is logged and swallowed, so disposal never
        /// throws, including from the finalizer.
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
                Disconnect();

                if (disconnectCallback != null)
                {
                    IntPtr ppaddr = GetProcAddress(LibPtr, "CDI_UnregisterOnDisconnectPhysicalLayer");
                    var desc =
                        (CDI_UnregisterOnDisconnectPhysicalLayer)
                        Marshal.GetDelegateForFunctionPointer(ppaddr, typeof(CDI_UnregisterOnDisconnectPhysicalLayer));
                    desc(disconnectCallback);
                    disconnectCallback = null;
                }
                base.Dispose(true);
            }
            catch (Exception e)
            {
                Logger.Error(e, "CDICommunicationBase.Dispose Error.");
            }
        }

        /// <summary>
        /// Loads the library if needed and calls CDI_GetDLLVersion as a first check that the
        /// library answers. It then registers OnDisconnectEvent for physical-layer disconnects. A
        /// nonzero return from either call throws with the Init category and leaves IsInitialized
        /// false; the object is marked initialized only after both succeed.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void Initialize()
        {
            if (LibPtr == IntPtr.Zero)
            {
                LibPtr = LoadLibrary(LibName);
            }

            // register the function of GetDLLVersion
            IntPtr ppaddr = GetProcAddress(LibPtr, "CDI_GetDLLVersion");

            var cgd =
                (CDI_GetDLLVersion) Marshal.GetDelegateForFunctionPointer(ppaddr, typeof (CDI_GetDLLVersion));

            // Receives the version text into a 256-character buffer. Only the return code is
            // checked; the text is not kept.
            StringBuilder versInfo = new StringBuilder(256);
            uint rtn = cgd(versInfo);

            if (rtn != 0)
            {
                throw new DeviceCommunicationException(CDIErrorCodeHelper.ToRtnCode(CDIErrorCategory.Init, rtn),
                                                   DeviceAccessCatgories.IdentService,
                                                   CDIErrorCodeHelper.ToStr(CDIErrorCategory.Init, rtn), rtn);
            }

            IntPtr ptrdisconnect = GetProcAddress(LibPtr, "CDI_RegisterOnDisconnectPhysicalLayer");
            CDI_RegisterOnDisconnectPhysicalLayer oDis =
                (CDI_RegisterOnDisconnectPhysicalLayer)
                Marshal.GetDelegateForFunctionPointer(ptrdisconnect, typeof(CDI_RegisterOnDisconnectPhysicalLayer));

            disconnectCallback = OnDisconnectEvent;
            rtn = oDis(disconnectCallback);
            if (rtn != 0)
            {
                throw new DeviceCommunicationException(CDIErrorCodeHelper.ToRtnCode(CDIErrorCategory.Init, rtn),
                                                       DeviceAccessCatgories.IdentService,
                                                       CDIErrorCodeHelper.ToStr(CDIErrorCategory.Init, rtn), rtn);
            }

            IsInitialized = true;
        }


        /// <summary>
        /// Zero means no device handle; any other value counts as connected.
        /// </summary>
        protected bool IsHandleValid
        {
            get { return DeviceHandle != 0; }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool Connect()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only clears local state and makes no native call. Afterwards reads return empty and
        /// writes throw until a handle is set and Initialize runs again.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool Disconnect()
        {
            DeviceHandle = 0;
            IsInitialized = false;
            return true;
        }

        /// <summary>
        /// Probes the device by reading the parameter whose block, parameter, instance and array
        /// ids are all zero. Returns true only if bytes come back. On a read failure it logs the
        /// details, relabels two specific CommError values as access denied, and rethrows the same
        /// exception.
        /// </summary>
        public override bool CanCommunicate()
        {
            try
            {
                CDIParameterInfo info = new CDIParameterInfo();
                info.ArrayId = 0;
                info.BlockId = 0;
                info.Instance = 0;
                info.ParamId = 0;

                byte[] data = ReadParameter(info);
                
                return (data != null) && (data.Length > 0);
            }
            catch (DeviceCommunicationException dcx)
            {
                Logger.Error(string.Format("CDICommunicationBase.CanCommunicate Error. Message:  {0}, CommError: {1}, DeviceError: {2}, DeviceMessage: {3}, ErrorCode: {4}",
                    dcx.Message,dcx.CommError,dcx.DeviceError,dcx.DeviceMessage,dcx.ErrorCode));
                if (dcx.CommError == 0x10000000 || dcx.CommError == 0x10000001)
                {
                    dcx.InternalMessage = Strings.DeviceAccessDenied;
                    dcx.ErrorCode = DeviceAccessCodes.HidCommunicationDenied;
                }
                throw;
            }
        }


        public override bool IsConnected
        {
            get
            {
                // Locks this, the same monitor that the Synchronized instance methods use, so the
                // handle is read consistently with Disconnect, Initialize and Dispose.
                lock (this)
                {
                    return IsHandleValid;
                }
            }
        }


        /// <summary>
        /// Sends the whole array by forwarding to the abstract offset overload. A null array or
        /// null address throws ArgumentException.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public virtual void Write(CDIParameterInfo info, byte[] sendData)
        {
            if (sendData == null || info == null)
            {
                throw new ArgumentException("USBCommunicationBase.Write sendData || info == null!");
            }

            Write(info, sendData, 0, sendData.Length);
        }

        /// <summary>
        /// Native buffer descriptor: a pointer to the bytes and their count. Its field order must
        /// match the native structure.
        /// </summary>
        protected struct ByteArray
        {
            public IntPtr pabyDataBytes; // points to first element of byte array (array of datatype BYTE)
            public ushort usNumberOfBytes;
        }

        protected struct PIDShort
        {
            public byte ucParamID; // Parameter ID of the Device Variables
            public byte ucRFU; // Reserved for future use
            public byte ucSubId; // Sub ID of Device Variable
            public byte ucSlotId; // Meant for identifying the Slot/Bay/Module Address
        }

        /// <summary>
        /// Long-form parameter address passed to the native read and write calls, filled field by
        /// field from CDIParameterInfo.
        /// </summary>
        protected struct PIDLong
        {
            public ushort usBlockID; // Block ID of Command Variable
            public byte ucInstance; // Instance of Command Variable
            public ushort usRelParamID; // Parameter ID of the Device Variables
            public byte ucArrayID; // Array ID of Command Variable
        }


        protected delegate int ReceiveCyclic(int ulTime, [MarshalAs(UnmanagedType.LPStruct)] ByteArray oCyclicData,
                                             int ulTmTime,
                                             byte ucCIDResponse, byte ucSTA);


        /// <summary>
        /// Delegate types matching native exports. Each is bound with
        /// Marshal.GetDelegateForFunctionPointer from a GetProcAddress result.
        /// </summary>
        private delegate uint CDI_GetDLLVersion(StringBuilder pszDLLVersion);

        private delegate uint CDI_ReadParameter(
            int ulDeviceHandle,
            PIDLong oPID,
            [Out] [In] ref ByteArray pData,
            ref ushort pucCIDResponse,
            ref ushort pucSTA,
            ref int plError);

        private delegate uint CDI_RegisterOnDisconnectPhysicalLayer(OnDisconnectPhysicalLayerDelegate oCallbackFunction);

        private delegate uint CDI_UnregisterOnDisconnectPhysicalLayer(
            OnDisconnectPhysicalLayerDelegate oCallbackFunction);

        private delegate uint CDI_WriteParameter(int ulDeviceHandle, PIDLong oPID, ByteArray oData,
                                                 ref ushort pucCIDResponse, ref ushort pucSTA, ref int plError);

        /// <summary>
        /// Signature of the callback the native library calls on a physical-layer disconnect,
        /// passing the affected handle.
        /// </summary>
        private delegate bool OnDisconnectPhysicalLayerDelegate(int handle);

        /// <summary>
        /// Callback registered in Initialize. It returns true and changes no state.
        /// </summary>
        private bool OnDisconnectEvent(int handle)
        {
            return true;
        }
    }
}
