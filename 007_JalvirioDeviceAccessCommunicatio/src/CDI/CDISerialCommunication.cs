/*
 * Drives a CDI device over a serial COM port through a native library loaded at run time, calling
 * its exports through delegates built from function pointers. Initialize loads the library once,
 * passes the port, baud rate, timeout, retries, logging and DTR/RTS to the init export, then sends
 * the device address as an extra setting. Connect runs Initialize and starts the engine for the
 * COM port, using the port number as DeviceHandle. Disconnect stops the engine and zeroes the
 * handle, even when the stop fails. CommunicationState reads the active settings back from the
 * library, and Read and Write check their arguments before handing off to the inherited
 * ReadParameter and WriteParameter.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

using Jalvirio.Shared.Platform;

using Jalvirio.DeviceAccess.Common;

using Jalvirio.DeviceAccess.Communication.CDI.Shared;
using System.Runtime.CompilerServices;

namespace Jalvirio.DeviceAccess.Communication.CDI
{
	public sealed class CDISerialCommunication : CDICommunicationBase
	{
		// CDI DLL functions definitions.
		private delegate UInt32 CDI_InitCommunication(Int32 lComPort, Int32 lBaudrate, Int32 lTimeout, Int32 lRetryCount, Boolean bEnableLog, Boolean bDTR, Boolean bRTS);
        /// <summary>
        /// Takes a single "name=value" settings string; Initialize uses it to pass the device
        /// address.
        /// </summary>
        private delegate UInt32 CDI_ExtraSettings(String cdi_adladdress);
		/// <summary>
		/// Start and stop are keyed by the COM port number, not by a handle returned from the
		/// library.
		/// </summary>
		private delegate UInt32 CDI_Start(Int32 lComPort);
		private delegate UInt32 CDI_Stop(Int32 lComPort);
        /// <summary>
        /// The engine state is marshalled as a 4-byte integer straight into the CDIState enum,
        /// followed by the settings the library currently holds for that port.
        /// </summary>
        private delegate UInt32 CDI_GetCommunicationState(Int32 lComPort, [MarshalAs(UnmanagedType.I4)] out CDIState peState, out Int32 plBaudrate, out Int32 plTimeout, out Int32 plRetryCount, out Boolean pbEnableLog, out Boolean pbDTR, out Boolean pbRTS);
		
        private delegate Int32 CDI_ReceiveCyclic(Int32 ulTime, [MarshalAs(UnmanagedType.LPStruct)] ByteArray oCyclicData, Int32 ulTmTime, Byte ucCIDResponse, Byte ucSTA);

		#region Public Members
		/// <summary>
		/// Chains with device address 0, which the constructor documentation describes as meaning
		/// no address in the protocol.
		/// </summary>
		public CDISerialCommunication(Int32 comPort, Int32 baudRate, Boolean dtr, Boolean rts) :
            this(0,comPort,baudRate,dtr,rts)
		{

		}

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="deviceAddress">Address of the device, when bus consist of more than one device. Range 1-30 valid, 0 for no address in protocol.</param>
        /// <param name="comPort">COM port.</param>
        /// <param name="baudRate">Baudrate.</param>
        /// <param name="dtr">DTR signal set.</param>
        /// <param name="rts">RTS signal set.</param>
		public CDISerialCommunication(Byte deviceAddress, Int32 comPort, Int32 baudRate, Boolean dtr, Boolean rts)
		{
            // Values above 30 are rejected; 0 is accepted, and the shorter constructor relies on
            // that.
            if (deviceAddress < 0 || deviceAddress > 30)
            {
                throw new ArgumentException("Device address invalid (use 1-30)", "deviceAddress");
            }
            
            this.ComPort = comPort;
			this.BaudRate = baudRate;
			this.DTR = dtr;
			this.RTS = rts;
			// Timeout comes from the inherited DefaultTimeOut and retries default to 3; Initialize
			// passes both to the native init, so any change must come before the first Initialize
			// or Connect.
			this.TimeOut = DefaultTimeOut;
            this.RetryCount = 3;
            this.DeviceAddress = deviceAddress;
		}

        /// <summary>
        /// Gets or sets the address of the device.
        /// </summary>
        public Byte DeviceAddress { get; set; }
		/// <summary>
		/// Gets or sets the COM port.
		/// </summary>
		public Int32 ComPort { get; set; }
		/// <summary>
		/// Gets or sets the Baudrate of the communication.
		/// </summary>
		public Int32 BaudRate { get; set; }
		/// <summary>
		/// Gets or sets whether DTR is set.
		/// </summary>
		public Boolean DTR { get; set; }

		/// <summary>
		/// Gets or sets whether RTS is set.
		/// </summary>
		public Boolean RTS { get; set; }

        /// <summary>
        /// Returns null instead of querying when the communication has not been initialized, so
        /// callers must check the result for null.
        /// </summary>
        public CDISerialCOMPortSettings CommunicationState
        {
            get
            {
                try
                {
                    if (!IsInitialized)
                    {
                        return null;
                    }

                    CDIState state = CDIState.ENGINE_STOPPED;
                    Int32 baudrate = 0;
                    Int32 timeout = 0;
                    Int32 retry = 0;
                    Boolean enableLog = false;
                    Boolean dtr = false;
                    Boolean rts = false;

                    // Loads the library if no handle is held yet, so the query does not depend on
                    // LibPtr having been set earlier.
                    if (LibPtr == IntPtr.Zero)
                    {
                        LibPtr = CDICommunicationBase.LoadLibrary(LibName);
                    }

                    IntPtr pDLLAddr = CDICommunicationBase.GetProcAddress(LibPtr, "CDI_GetCommunicationState");
                    var oParse = (CDI_GetCommunicationState)Marshal.GetDelegateForFunctionPointer(pDLLAddr, typeof(CDI_GetCommunicationState));

                    UInt32 ret;

                    // Queries by ComPort. A non-zero return is thrown under the init error key
                    // with the raw code, and the catch for the library's own exception type logs
                    // and rethrows it unchanged, so it keeps that key rather than the connect key
                    // used for other failures here.
                    if ((ret = oParse(ComPort, out state, out baudrate, out timeout, out retry, out enableLog, out dtr, out rts)) != 0)
                    {
                        throw new DeviceCommunicationException(DeviceAccessCodes.CDIInitializeError, DeviceAccessCatgories.CDICatgory, "CDISerialCommunication.CommunicationState CDI_GetCommunicationState Error.", ret);
                    }

                    // The snapshot is a new plain object, so changing its settable properties
                    // alters neither the library nor this instance.
                    return new CDISerialCOMPortSettings(state, baudrate, timeout, retry, enableLog, dtr, rts);
                }
                catch (SEHException ex)
                {
                    // Native faults and unexpected exceptions are logged and rewrapped with the
                    // connect error key.
                    this.Logger.Error("CDISerialCommunication.CommunicationState SEHException.", DeviceAccessCodes.CDIConnectError, ex);
                    throw new DeviceCommunicationException(DeviceAccessCodes.CDIConnectError, DeviceAccessCatgories.CDICatgory, ex.Message);
                }
                // Own exceptions throws by initialization code.
                catch (DeviceCommunicationException ex)
                {
                    Logger.Error(String.Format("CDISerialCommunication.CommunicationState DeviceCommunicationException: Category: {0}, Message: {1}, Error Key: {2}, CommError: {3}", ex.Category, ex.Message, ex.ErrorCode, ex.CommError));
                    throw;
                }
                catch (Exception ex)
                {
                    this.Logger.Error("CDISerialCommunication.CommunicationState Exception.", DeviceAccessCodes.CDIConnectError, ex);
                    throw new DeviceCommunicationException(DeviceAccessCodes.CDIConnectError, DeviceAccessCatgories.CDICatgory, ex.Message);
                }
            }
        }

        /// <summary>
        /// Initialization of the communication. Loads the CDI DLL and starts initialization. If successfull IsInitialized == true
        /// </summary>
        public override void Initialize()
        {
            // Unlike Connect, this method is not marked Synchronized, so only calls made through
            // Connect run under the instance lock.
            try
            {
                // Returns at once when already initialized, so repeated Connect calls do not send
                // the settings again.
                if (this.IsInitialized)
                {
                    return;
                }

                // The library is loaded once and reused, so a retry after a failed init does not
                // load it again.
                if (LibPtr == IntPtr.Zero)
                {
                    LibPtr = CDICommunicationBase.LoadLibrary(LibName);
                }

                IntPtr libAddr = CDICommunicationBase.GetProcAddress(LibPtr, "CDI_InitCommunication");
                var libInitDelegate = (CDI_InitCommunication)Marshal.GetDelegateForFunctionPointer(libAddr, typeof(CDI_InitCommunication));

                UInt32 uiReturnValue;

                // TimeOut is cast to Int32 to match the native signature; a non-zero return is
                // mapped under the Init category with the raw code attached.
                if ((uiReturnValue = libInitDelegate(ComPort, BaudRate, (Int32)TimeOut, RetryCount, LogEnabled, DTR, RTS)) != 0)
                {
                    throw new DeviceCommunicationException(CDIErrorCodeHelper.ToRtnCode(CDIErrorCategory.Init, uiReturnValue), DeviceAccessCatgories.CDICatgory, CDIErrorCodeHelper.ToStr(CDIErrorCategory.Init, uiReturnValue), uiReturnValue);
                }

                // Runs only after the init call succeeded, so the address setting goes to an
                // engine that has already accepted the port settings.
                IntPtr extraAddr = CDICommunicationBase.GetProcAddress(LibPtr, "CDI_ExtraSettings");
                var extraDelegate = (CDI_ExtraSettings)Marshal.GetDelegateForFunctionPointer(extraAddr, typeof(CDI_ExtraSettings));

                // The device address is sent as text, e.g. DeviceAddress 5 gives
                // "CDI_ADLAddress=5"; errors from this call are also mapped under the Init
                // category.
                if ((uiReturnValue = extraDelegate(String.Format("CDI_ADLAddress={0}", DeviceAddress))) != 0)
                {
                    throw new DeviceCommunicationException(CDIErrorCodeHelper.ToRtnCode(CDIErrorCategory.Init, uiReturnValue), DeviceAccessCatgories.CDICatgory, CDIErrorCodeHelper.ToStr(CDIErrorCategory.Init, uiReturnValue), uiReturnValue);
                }

                // Reached only when both native calls returned 0, so a failure in the extra
                // setting skips the base step even though the native init had already succeeded.
                base.Initialize();
            }
            catch (SEHException ex)
            {
                // SEHException covers faults raised inside the native library; it is logged and
                // rewrapped with the init error key.
                this.Logger.Error("CDISerialCommunication.Initialize SEHException.", DeviceAccessCodes.CDIInitializeError, ex);
                throw new DeviceCommunicationException(DeviceAccessCodes.CDIInitializeError, DeviceAccessCatgories.CDICatgory, ex.Message);
            }
            // Own exceptions throws by initialization code.
            catch (DeviceCommunicationException ex)
            {
                // Errors thrown above for non-zero codes are logged and rethrown with throw, which
                // keeps their code and stack.
                Logger.Error(String.Format("CDISerialCommunication.Initialize DeviceCommunicationException: Category: {0}, Message: {1}, Error Key: {2}, CommError: {3}", ex.Category, ex.Message, ex.ErrorCode, ex.CommError));
                throw;
            }
            // Catch all other exceptions
            catch (Exception ex)
            {
                // Any other exception is wrapped with the init error key, so callers see only
                // DeviceCommunicationException from the try block.
                this.Logger.Error("CDISerialCommunication.Initialize Exception.", DeviceAccessCodes.CDIInitializeError, ex);
                throw new DeviceCommunicationException(DeviceAccessCodes.CDIInitializeError, DeviceAccessCatgories.CDICatgory, ex.Message);
            }
        }

        /// <summary>
        /// Start communicaton with the desired driver.
        /// Connection port is in handle.
        /// </summary>
        /// <returns>True if communication was succesfully started, else Exception is thrown.</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override Boolean Connect()
        {
            try
            {
                // A valid handle returns true without calling the library again.
                if (IsHandleValid)
                {
                    return true;
                }

                // Runs under this method's lock; its failures are logged there, then logged again
                // below before being rethrown.
                Initialize();

                IntPtr libAddr = CDICommunicationBase.GetProcAddress(LibPtr, "CDI_Start");
                var libConnectDelegate = (CDI_Start)Marshal.GetDelegateForFunctionPointer(libAddr, typeof(CDI_Start));

                UInt32 uiReturnValue = libConnectDelegate(ComPort);

                switch(uiReturnValue)
                {
                    // No error 
                    case 0:
                        {
                            // CDI_Start returns no handle, so the COM port number is stored
                            // instead; e.g. port 3 gives DeviceHandle 3.
                            DeviceHandle = ComPort;
                            return true;
                        }
                    // Engine already started.
                    case (UInt32)CDIErrorCodes.START_ERROR_ENGINE_ALREADY_STARTED:
                        {
                            // An engine already running on this port counts as success and is
                            // logged as a warning, but DeviceHandle is not set in this case.
                            Logger.Warn(String.Format("CDISerialCommunicatin.Connect START_ERROR_ENGINE_ALREADY_STARTED."));
                            return true;
                        }
                    // Other errors.
                    default:
                        {
                            // Other codes are mapped under the Start category, with the raw code
                            // attached.
                            throw new DeviceCommunicationException(CDIErrorCodeHelper.ToRtnCode(CDIErrorCategory.Start, uiReturnValue), DeviceAccessCatgories.CDICatgory, CDIErrorCodeHelper.ToStr(CDIErrorCategory.Start, uiReturnValue), uiReturnValue);
                        }
                }
            }
            catch( SEHException ex )
            {
                this.Logger.Error("CDISerialCommunication.Connect SEHException.", DeviceAccessCodes.CDIConnectError, ex);
                throw new DeviceCommunicationException(DeviceAccessCodes.CDIConnectError, DeviceAccessCatgories.CDICatgory, ex.Message);
            }
                // Own exceptions throws by initialization code.
            catch (DeviceCommunicationException ex)
            {
                Logger.Error(String.Format("CDISerialCommunication.Connect DeviceCommunicationException: Category: {0}, Message: {1}, Error Key: {2}, CommError: {3}", ex.Category, ex.Message, ex.ErrorCode, ex.CommError));
                throw;
            }
            catch (Exception ex)
            {
                this.Logger.Error("CDISerialCommunication.Connect Exception.", DeviceAccessCodes.CDIConnectError, ex);
                throw new DeviceCommunicationException(DeviceAccessCodes.CDIConnectError, DeviceAccessCatgories.CDICatgory, ex.Message);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override Boolean Disconnect()
        {
			// Without a valid handle this returns true without calling CDI_Stop; the check sits
			// outside the try, so nothing is logged.
			if (!IsHandleValid)
			{
				return true;
			}

			try
			{
                IntPtr libAddr = CDICommunicationBase.GetProcAddress(LibPtr, "CDI_Stop");
                var libDisconnectDelegate = (CDI_Stop)Marshal.GetDelegateForFunctionPointer(libAddr, typeof(CDI_Stop));

                UInt32 uiReturnValue;

                // Stops the engine by ComPort rather than DeviceHandle; a non-zero return is
                // mapped under the Stop category.
                if ((uiReturnValue = libDisconnectDelegate(ComPort)) != 0)
                {
                    throw new DeviceCommunicationException(CDIErrorCodeHelper.ToRtnCode(CDIErrorCategory.Stop, uiReturnValue), DeviceAccessCatgories.CDICatgory, CDIErrorCodeHelper.ToStr(CDIErrorCategory.Stop, uiReturnValue), uiReturnValue);
                }

                // Runs only after CDI_Stop returned 0.
                base.Disconnect();
            }
            // SEH exception
            catch (SEHException ex)
            {
                this.Logger.Error("CDISerialCommunication.Disconnect SEHException.", DeviceAccessCodes.CDIDisconnectError, ex);
                throw new DeviceCommunicationException(DeviceAccessCodes.CDIDisconnectError, DeviceAccessCatgories.CDICatgory, ex.Message);
            }
                // Own exceptions throws by initialization code.
            catch (DeviceCommunicationException ex)
            {
                Logger.Error(String.Format("CDISerialCommunication.Disconnect DeviceCommunicationException: Category: {0}, Message: {1}, Error Key: {2}, CommError: {3}", ex.Category, ex.Message, ex.ErrorCode, ex.CommError));
                throw;
            }
                // Try to interpret system exception.
            catch (Exception ex)
            {
                this.Logger.Error("CDISerialCommunication.Disconnect Exception.", DeviceAccessCodes.CDIDisconnectError, ex);
                throw new DeviceCommunicationException(DeviceAccessCodes.CDIDisconnectError, DeviceAccessCatgories.CDICatgory, ex.Message);
            }
			finally
			{
				// The handle is zeroed whether CDI_Stop succeeded or threw; any exception still
				// propagates after this runs.
				DeviceHandle = 0;
			}

            // Reached only when the try block finished without an exception.
            return true;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void Write(CDIParameterInfo info, byte[] sendData, int offset, int count)
        {
            // A null in either argument gives the same error, with the unknown-error key.
            if (sendData == null || info == null)
            {
                throw new DeviceCommunicationException(DeviceAccessCodes.CDIUnknownError, DeviceAccessCatgories.CDICatgory, "CDITCPCommunication.Write sendData == null!");
            }

            WriteParameter(info, sendData, offset, count);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override byte[] Read(CDIParameterInfo info)
        {
            if (info == null)
            {
                // A null info throws ArgumentException rather than DeviceCommunicationException,
                // so callers that catch only the latter will not catch this.
                throw new ArgumentException("CDISerialCommunication.Read info == null!");
            }

            return ReadParameter(info);
        }

        /// <summary>
        /// The 64-bit library is chosen only for a 64-bit process on an OS that PlatformHelper
        /// reports as 64-bit; both names are resolved in the application base directory.
        /// </summary>
        protected override string LibName
        {
            get { return (IntPtr.Size == 8 && PlatformHelper.IsOS64Bit()) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CDIProtocolDLL64.dll") : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CDIProtocolDLL.dll"); }
        }
        #endregion
    };
};
