/*
 * Connects to a CDI device over TCP/IP by loading a native library at run time and calling its
 * exports through delegates built from function pointers. The constructor normalizes the address
 * and stores the port, timeout and retry settings. Initialize loads the library once and passes
 * those settings to the native init export. Connect runs Initialize, then opens the device and
 * keeps the returned handle in DeviceHandle, and Disconnect closes that handle and then zeroes it.
 * Read and Write check their arguments and hand off to the inherited ReadParameter and
 * WriteParameter, and each public operation locks the instance, so calls on one object run one at
 * a time.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Text.RegularExpressions;

using Jalvirio.Shared.Platform;

using Jalvirio.DeviceAccess.Resources;

using Jalvirio.DeviceAccess.Common;

using Jalvirio.DeviceAccess.Communication.CDI.Shared;
using System.Runtime.CompilerServices;

namespace Jalvirio.DeviceAccess.Communication.CDI
{
    public sealed class CDIEthernetCommunication : CDICommunicationBase
    {
        /// <summary>
        /// Each delegate mirrors one native export that GetProcAddress finds by name and
        /// Marshal.GetDelegateForFunctionPointer binds, so the parameter types and their order here
        /// must match the native signatures exactly.
        /// </summary>
        private delegate UInt32 CDI_TCPIPInitCommunication(UInt32 ulTimeout, Int32 lRetryCount, Boolean bLogEnabled);
        /// <summary>
        /// The native side writes the new device handle into the out parameter; Connect stores it
        /// only when the return code is 0.
        /// </summary>
        private delegate UInt32 CDI_TCPIPConnectToDevice(String szIPAddressOrHostName, UInt16 usTCPPortNumber, out Int32 plDeviceHandle);
        private delegate UInt32 CDI_TCPIPDisconnectFromDevice(Int32 lDeviceHandle);
        private delegate UInt32 CDI_TCPIPGetCommunicationState(out UInt32 pulTimeout, out UInt32 plRetryCount, out Boolean pbLogEnabled);

        #region Public Members

        /// <summary>
        /// Defaults used by the two-argument constructor: a timeout of 15000 and five retries, both
        /// passed unchanged to the native init call.
        /// </summary>
        public const UInt32 EthernetDefaultTimeout = 15000;
        public const Int32 EthernetDefaultRetryCount = 5;

        public CDIEthernetCommunication(String serverAddress, UInt16 port) :
            this(serverAddress, port, EthernetDefaultTimeout, EthernetDefaultRetryCount )
        {

        }

        /// <summary>
        /// Logging starts disabled; TimeOut, RetryCount and LogEnabled are inherited and are read
        /// by Initialize when it calls the native init, so they must be set before that call.
        /// </summary>
        public CDIEthernetCommunication(String serverAddress, UInt16 port, UInt32 timeout, Int32 retryCount)
        {
            if (Regex.IsMatch(serverAddress, @"^((25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$"))
            {
                Address = Regex.Replace(serverAddress, @"0*([0-9]+)", "${1}");
            }
            else
            {
                Address = serverAddress;
            }

            Port = port;

            LogEnabled = false;
            TimeOut = timeout;
            RetryCount = retryCount;
        }
      
        public UInt16 Port { get; private set; }
        public String Address { get; private set; }

        /// <summary>
        /// The 64-bit library is picked only when the process itself is 64-bit (IntPtr.Size is 8)
        /// and PlatformHelper reports a 64-bit OS; otherwise the 32-bit name is used, and both are
        /// resolved in the application base directory.
        /// </summary>
        protected override string LibName
        {
            get { return (IntPtr.Size == 8 && PlatformHelper.IsOS64Bit()) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CDIProtocolTCPIPDLL_64.dll") : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CDIProtocolTCPIPDLL.dll"); }
        }
        #endregion

        /// <summary>
        /// Synchronized takes the same instance lock as Connect, Disconnect, Read and Write, so two
        /// threads cannot run the native init at the same time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void Initialize()
        {
            try
            {
                // Returns at once when already initialized, so Connect can safely call this on
                // every attempt.
                if (this.IsInitialized)
                {
                    return;
                }

                // The library handle is loaded once and reused, so a retry after a failed init
                // does not load the library again.
                if (LibPtr == IntPtr.Zero)
                {
                    LibPtr = CDICommunicationBase.LoadLibrary(LibName);
                }

                IntPtr pDLLAddr = CDICommunicationBase.GetProcAddress(LibPtr, "CDI_TCPIPInitCommunication");
                CDI_TCPIPInitCommunication oParse = (CDI_TCPIPInitCommunication)Marshal.GetDelegateForFunctionPointer(pDLLAddr, typeof(CDI_TCPIPInitCommunication));

                UInt32 ret;

                // A non-zero return is a native error code, which is mapped to an error key and
                // message under the TCP category; the raw code also travels with the exception.
                if ((ret = oParse(this.TimeOut, this.RetryCount, this.LogEnabled)) != (UInt32)0)
                {
                    throw new DeviceCommunicationException(CDIErrorCodeHelper.ToRtnCode(CDIErrorCategory.CDITCP, ret), DeviceAccessCatgories.CDICatgory, CDIErrorCodeHelper.ToStr(CDIErrorCategory.CDITCP, ret), ret);
                }

                // Reached only after the native init returned 0, so a failed init never runs the
                // base step.
                base.Initialize();
            }
            catch (SEHException ex)
            {
                // SEHException is caught first because faults raised inside the native library
                // surface as it; it is logged and rethrown with the init error key.
                this.Logger.Error("CDITCPCommunication.Initialize SEHException.", DeviceAccessCodes.CDIInitializeError, ex);
                throw new DeviceCommunicationException(DeviceAccessCodes.CDIInitializeError, DeviceAccessCatgories.CDICatgory, ex.Message);
            }
            // Own exceptions throws by initialization code.
            catch (DeviceCommunicationException ex)
            {
                // Exceptions of the library's own type, including the one thrown above for a
                // non-zero return, are logged and rethrown with throw, which keeps their code and
                // stack.
                Logger.Error(String.Format("CDITCPCommunication.Initialize DeviceCommunicationException: Category: {0}, Message: {1}, Error Key: {2}, CommError: {3}", ex.Category, ex.Message, ex.ErrorCode, ex.CommError));
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception is wrapped with the init error key, so only
                // DeviceCommunicationException leaves this method.
                this.Logger.Error("CDITCPCommunication.Initialize Exception.", DeviceAccessCodes.CDIInitializeError, ex);
                throw new DeviceCommunicationException(DeviceAccessCodes.CDIInitializeError, DeviceAccessCatgories.CDICatgory, ex.Message);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool Connect()
        {
            try
            {
                // An existing valid handle returns true, so repeated Connect calls do not open a
                // second connection.
                if (IsHandleValid)
                {
                    return true;
                }

                // Runs under this method's lock and does nothing if already initialized; its
                // failures are logged there, then logged again by the catch blocks below before
                // being rethrown.
                Initialize();

                IntPtr pDLLAddr = CDICommunicationBase.GetProcAddress(LibPtr, "CDI_TCPIPConnectToDevice");
                var oParse = (CDI_TCPIPConnectToDevice)Marshal.GetDelegateForFunctionPointer(pDLLAddr, typeof(CDI_TCPIPConnectToDevice));

                Int32 handle = 0;
                UInt32 ret = oParse(this.Address, this.Port, out handle);

                switch (ret)
                {
                    // No error, store the device handle.
                    case 0:
                        {
                            DeviceHandle = handle;
                            return true;
                        }
                    // Engine already started.
                    case (UInt32)CDIErrorCodes.START_ERROR_ENGINE_ALREADY_STARTED:
                        {
                            // An engine that is already running counts as success, but the
                            // returned handle is not stored, so DeviceHandle keeps its earlier
                            // value.
                            Logger.Info(String.Format("CDIEthernetCommunicatin.Connect START_ERROR_ENGINE_ALREADY_STARTED."));
                            return true;
                        }
                    // Other errors.
                    default:
                        {
                            // Every other code becomes an exception under the TCP category, with
                            // the raw code attached.
                            throw new DeviceCommunicationException(CDIErrorCodeHelper.ToRtnCode(CDIErrorCategory.CDITCP, ret), DeviceAccessCatgories.CDICatgory, CDIErrorCodeHelper.ToStr(CDIErrorCategory.CDITCP, ret), ret);
                        }
                }
            }
            catch (System.Runtime.InteropServices.SEHException ex)
            {
                this.Logger.Error("CDITCPCommunication.Connect SEHException.", DeviceAccessCodes.CDIConnectError, ex);
                throw new DeviceCommunicationException(DeviceAccessCodes.CDIConnectError, DeviceAccessCatgories.CDICatgory, ex.Message);
            }
            // Own exceptions throws by initialization code.
            catch (DeviceCommunicationException ex)
            {
                Logger.Error(String.Format("CDITCPCommunication.Connect DeviceCommunicationException: Category: {0}, Message: {1}, Error Key: {2}, Comm Error: {3}", ex.Category, ex.Message, ex.ErrorCode, ex.CommError));
                throw;
            }
            // Try to interpret system exception.
            catch (Exception ex)
            {
                this.Logger.Error("CDITCPCommunication.Connect Exception.", DeviceAccessCodes.CDIConnectError, ex);
                throw new DeviceCommunicationException(DeviceAccessCodes.CDIConnectError, DeviceAccessCatgories.CDICatgory, ex.Message);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool Disconnect()
        {
            // With no valid handle this returns true without calling the native library; the check
            // sits outside the try, so nothing is logged.
            if (!IsHandleValid)
            {
                return true;
            }

            try
            {
                // LibPtr was loaded by Initialize during Connect; the export is looked up again on
                // every call.
                IntPtr pDLLAddr = CDICommunicationBase.GetProcAddress(LibPtr, "CDI_TCPIPDisconnectFromDevice");
                var oParse = (CDI_TCPIPDisconnectFromDevice)Marshal.GetDelegateForFunctionPointer(pDLLAddr, typeof(CDI_TCPIPDisconnectFromDevice));

                UInt32 ret;

                if ((ret = oParse(DeviceHandle)) != (UInt32)0)
                {
                    throw new DeviceCommunicationException(CDIErrorCodeHelper.ToRtnCode(CDIErrorCategory.CDITCP, ret), DeviceAccessCatgories.CDICatgory, CDIErrorCodeHelper.ToStr(CDIErrorCategory.CDITCP, ret), ret);
                }

                // Runs only after the native disconnect returned 0.
                base.Disconnect();
            }
            // SEH exception
            catch (SEHException ex)
            {
                this.Logger.Error("CDITCPCommunication.Disconnect SEHException.", DeviceAccessCodes.CDIDisconnectError, ex);
                throw new DeviceCommunicationException(DeviceAccessCodes.CDIDisconnectError, DeviceAccessCatgories.CDICatgory, ex.Message);
            }
            // Own exceptions throws by initialization code.
            catch (DeviceCommunicationException ex)
            {
                Logger.Error(String.Format("CDITCPCommunication.Disconnect DeviceCommunicationException: Category: {0}, Message: {1}, Error Key: {2}, CommError {3}", ex.Category, ex.Message, ex.ErrorCode, ex.CommError));
                throw;
            }
            // Try to interpret system exception.
            catch (Exception ex)
            {
                this.Logger.Error("CDITCPCommunication.Disconnect Exception.", DeviceAccessCodes.CDIDisconnectError, ex);
                throw new DeviceCommunicationException(DeviceAccessCodes.CDIDisconnectError, DeviceAccessCatgories.CDICatgory, ex.Message);
            }
            finally
            {
                // Zeroes the handle whether the native disconnect succeeded or threw, so a failed
                // disconnect still drops the stored handle while its exception propagates.
                DeviceHandle = 0;
            }

            // Reached only when the try block finished without an exception.
            return true;
        }

        /// <summary>
        /// Redefined virtual method which can read a CDI paramter into a byte array of any type and any size (inside the ranges and limits of CDI).
        /// </summary>
        /// <param name="sendData">CDI instruction byte array to be sent before reading.</param>
        /// <param name="offset">Additional offset for the sendData array.</param>
        /// <param name="count">How many bytes should be read.</param>
        /// <returns>A byte array read from device.</returns>        
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override byte[] Read(byte[] sendData, int offset, int count)
        {
            if (sendData == null)
            {
                throw new DeviceCommunicationException(DeviceAccessCodes.CDIUnknownError, DeviceAccessCatgories.CDICatgory, "CDITCPCommunication.Read sendData == null!");
            }

            // GetParamInfo decodes the parameter description from sendData within offset and
            // count; a null result is reported as an error rather than passed on.
            CDIParameterInfo info = this.GetParamInfo(sendData, offset, count);

            if (info == null)
            {
                throw new DeviceCommunicationException(DeviceAccessCodes.CDIUnknownError, DeviceAccessCatgories.CDICatgory, "CDITCPCommunication.Read GetParamInfo.");
            }

            return ReadParameter(info);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void Write(byte[] sendData, Int32 offset, Int32 count)
        {
            if (sendData == null)
            {
                throw new DeviceCommunicationException(DeviceAccessCodes.CDIUnknownError, DeviceAccessCatgories.CDICatgory, "CDITCPCommunication.Write sendData == null!");
            }

            // Unlike Read, only sendData is passed here, so the parameter info is decoded from the
            // whole array without offset or count.
            CDIParameterInfo info = this.GetParamInfo(sendData);

            if (info == null)
            {
                throw new DeviceCommunicationException(DeviceAccessCodes.CDIUnknownError, DeviceAccessCatgories.CDICatgory, "CDITCPCommunication.Write GetParamInfo.");
            }

            // The data handed on starts six bytes past the caller's offset, so with offset 0 the
            // write data is read from index 6 onward; count passes unchanged.
            Write(info, sendData, offset + 6, count);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void Write(CDIParameterInfo info, byte[] sendData, int offset, int count)
        {
            // Both arguments are checked together, so a null in either one gives the same error
            // message.
            if (sendData == null || info == null)
            {
                throw new DeviceCommunicationException(DeviceAccessCodes.CDIUnknownError, DeviceAccessCatgories.CDICatgory, "CDITCPCommunication.Write sendData == null!");
            }

            WriteParameter(info, sendData, offset, count);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override byte[] Read(CDIParameterInfo info)
        {
            // Rejects a missing parameter description with the unknown-error key before the
            // inherited read runs.
            if (info == null)
            {
                throw new DeviceCommunicationException(DeviceAccessCodes.CDIUnknownError, DeviceAccessCatgories.CDICatgory, "CDITCPCommunication.Read sendData == null!");
            }

            return ReadParameter(info);
        }
    };
};
