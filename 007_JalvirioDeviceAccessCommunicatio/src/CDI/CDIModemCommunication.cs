/*
 * Drives a serial-modem link through a native CDI library that is loaded from the application base
 * directory, choosing the 64-bit or 32-bit DLL at run time. Each operation looks up a named export
 * with GetProcAddress, wraps it in a private delegate and treats any nonzero return as failure.
 * Initialize has to succeed before the engine can start. It sends the dialing settings as one text
 * string, initializes the COM port and then calls base.Initialize. Connect runs Initialize and
 * starts the engine, using the COM port number as the device handle, and Disconnect stops the
 * engine and clears that handle. Read and Write check their arguments and hand off to the base's
 * parameter helpers, and every failure is logged and surfaced as DeviceCommunicationException.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.Shared.Platform;

namespace Jalvirio.DeviceAccess.Communication.CDI
{
    /// <summary>
    /// Modem(통신방식) CDI 통신 방법을 정의하는 멤버 포함한다
    /// </summary>
    public sealed class CDIModemCommunication : CDICommunicationBase
    {
        #region 생성자 멤버

        /// <summary>
        /// 인스턴스를 초기화 한다.
        /// </summary>
        /// <param name="phoneNumber">Dialing 전화번호</param>
        /// <param name="dialingPrefix">Dialing Prefix</param>
        /// <param name="userCommand">User 명령어</param>
        /// <param name="dialingMode">Modem Dialing 옵션</param>
        /// <param name="waitToConnect">원격 기지국 Modem 설정시간(Second)</param>
        /// <param name="comPort">포트명</param>
        /// <param name="baudRate">전송 속도</param>
        /// <param name="readTimeout">Read Timeout</param>
        /// <param name="dtr">DTR 설정 값</param>
        /// <param name="rts">RTS 설정 값</param>
        public CDIModemCommunication(
            int comPort, 
            int baudRate, 
            string phoneNumber, 
            string dialingPrefix, 
            string userCommand, 
            ModemDialModeKeys dialingMode, 
            int waitToConnect,
            int readTimeout,
            bool dtr, 
            bool rts)
        {
            // The readTimeout parameter is stored in the unsigned TimeOut, and Initialize casts
            // TimeOut back to int when it calls CDI_InitCommunication.
            PhoneNumber = phoneNumber;
            DialingPrefix = dialingPrefix;
            DialingMode = dialingMode;
            UserCommand = userCommand;
            WaitToConnect = waitToConnect;
            TimeOut = (uint)readTimeout;
            ComPort = comPort;
            BaudRate = baudRate;
            DTR = dtr;
            RTS = rts;
            // These are fixed defaults that the constructor does not take as parameters: three
            // retries, echo and hook off, carrier, verbose and the second DTR flag on, and a
            // WaitToCall of 2. Initialize sends each flag to the library as 0 or 1.
            RetryCount = 3;
            IsEcho = false;
            IsHook = false;
            IsCarrier = true;
            IsVerbose = true;
            IsDTR2 = true;
            WaitToCall = 2;
        }

        #endregion

        #region 속성 멤버

        /// <summary>
        /// Dialing 전화번호
        /// </summary>
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Dialing Prefix
        /// </summary>
        public string DialingPrefix { get; set; }

        /// <summary>
        /// Modem Dialing 옵션
        /// </summary>
        public ModemDialModeKeys DialingMode { get; set; }

        /// <summary>
        /// User 명령어
        /// </summary>
        public string UserCommand { get; set; }

        /// <summary>
        /// 원격 기지국 Modem 설정시간(Second)
        /// </summary>
        public int WaitToConnect { get; set; }

        /// <summary>
        /// 시도 대기
        /// </summary>
        public int WaitToCall { get; set; }

        /// <summary>
        /// 포트명
        /// </summary>
        public int ComPort { get; set; }

        /// <summary>
        /// 전송 속도
        /// </summary>
        public int BaudRate { get; set; }

        /// <summary>
        /// DTR 설정 값
        /// </summary>
        public bool DTR { get; set; }

        /// <summary>
        /// RTS 설정 값
        /// </summary>
        public bool RTS { get; set; }

        /// <summary>
        /// CDI Modem Carrier 설정 여부
        /// </summary>
        public bool IsCarrier { get; set; }

        /// <summary>
        /// CDI Modem Verbose 설정 여부
        /// </summary>
        public bool IsVerbose { get; set; }

        /// <summary>
        /// CDI Modem Echo 설정 여부
        /// </summary>
        public bool IsEcho { get; set; }

        /// <summary>
        /// CDI Modem Hook 설정 여부
        /// </summary>
        public bool IsHook { get; set; }

        /// <summary>
        /// CDI Modem DTR 설정 여부
        /// </summary>
        public bool IsDTR2 { get; set; }

        #endregion

        #region 속성 재정의 멤버

        /// <summary>
        /// CDI Protocol DLL 이름
        /// </summary>
        protected override string LibName
        {
            // The 64-bit DLL is chosen only when the process is 64-bit (IntPtr.Size of 8) and
            // PlatformHelper also reports a 64-bit OS. For example, a 32-bit process on a 64-bit
            // OS has IntPtr.Size 4 and falls through to CDIProtocolModemDLL.dll.
            get
            {
                if (IntPtr.Size == 8)
                {
                    if (PlatformHelper.IsOS64Bit())
                    {
                        return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CDIProtocolModemDLL64.dll");
                    }
                }

                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CDIProtocolModemDLL.dll");
            }
        }

        #endregion

        #region 속성 멤버

        /// <summary>
        /// Modem 통신 설정 상태 값을 가져온다.
        /// </summary>
        public CDISerialCOMPortSettings CommunicationState
        {
            // The getter returns null until Initialize has succeeded. After that it asks the
            // native library for the port's live state and packs the seven out-values into
            // CDISerialCOMPortSettings.
            get
            {
                try
                {
                    if (!IsInitialized)
                    {
                        return null;
                    }

                    // These locals are placeholders that the native call overwrites through its
                    // ref parameters. Their values reach the result only when the call returns 0.
                    CDIState state = CDIState.ENGINE_STOPPED;
                    int baudRate = 0;
                    int timeOut = 0;
                    int retryCount = 0;
                    bool enableLog = false;
                    bool dtr = false;
                    bool rts = false;

                    // The library is loaded here if nothing has loaded it yet, so this getter does
                    // not depend on which method filled LibPtr.
                    if (LibPtr == IntPtr.Zero)
                    {
                        LibPtr = LoadLibrary(LibName);
                    }

                    IntPtr procAddress =
                        GetProcAddress(LibPtr, "CDI_GetCommunicationState");
                    CDI_GetCommunicationState pfnGetCommunicationState = Marshal.GetDelegateForFunctionPointer
                    (procAddress, typeof(CDI_GetCommunicationState)) as CDI_GetCommunicationState;
                    uint returnValue = pfnGetCommunicationState(
                        ComPort,
                        ref state,
                        ref baudRate,
                        ref timeOut,
                        ref retryCount,
                        ref enableLog,
                        ref dtr,
                        ref rts);
                    // A failure here is reported with the fixed CDIInitialize code and the raw
                    // return value. It is not translated through CDIErrorCodeHelper the way the
                    // Initialize, Connect and Disconnect failures are.
                    if (returnValue != 0)// SUCCESS
                    {
                        throw new DeviceCommunicationException(
                            DeviceAccessCodes.CDIInitialize,
                            DeviceAccessCatgories.Communication,
                            "CDIModemCommunication.CommunicationState CDI_GetCommunicationState Error.",
                            returnValue);
                    }

                    return new CDISerialCOMPortSettings(state, baudRate, timeOut, retryCount, enableLog, dtr, rts);
                }
                catch (SEHException ex)
                {
                    // A structured exception raised inside the native code is rewrapped with the
                    // CDIIOCTL code, keeping only its message.
                    Logger.Error("CDIModemCommunication.CommunicationState SEHException.", DeviceAccessCodes.CDIIOCTL, ex);
                    throw new DeviceCommunicationException(
                        DeviceAccessCodes.CDIIOCTL,
                        DeviceAccessCatgories.Communication,
                        ex.Message);
                }
                catch (DeviceCommunicationException ex)
                {
                    // The exception thrown just above is caught here, before the general handler,
                    // so it is logged with its category, code and CommError and then rethrown
                    // unchanged instead of being wrapped a second time.
                    this.Logger.Error(string.Format("CDIModemCommunication.CommunicationState DeviceCommunicationException: Category: {0}, Message: {1}, Error Key: {2}, CommError: {3}", ex.Category, ex.Message, ex.ErrorCode, ex.CommError));
                    throw;
                }
                catch (Exception ex)
                {
                    // Any other failure, such as an exception while building the delegate, becomes
                    // a DeviceCommunicationException with the CDIIOCTL code.
                    Logger.Error("CDIModemCommunication.CommunicationState Exception.", DeviceAccessCodes.CDIIOCTL, ex);
                    throw new DeviceCommunicationException(
                        DeviceAccessCodes.CDIIOCTL,
                        DeviceAccessCatgories.Communication,
                        ex.Message);
                }
            }
        }
        
        #endregion

        #region 메서드 재정의 멤버

        /// <summary>
        /// Modem(통신방식) 통신을 위해 CDI 기능을 초기화 한다.
        /// </summary>
        public override void Initialize()
        {
            try
            {
                // Once initialized, the method returns at once, so the repeated Initialize calls
                // made by Connect do not resend the settings or reinitialize the port.
                if (IsInitialized)
                {
                    return;
                }

                // The library is loaded once per instance. The pointer is kept in LibPtr, and
                // every later GetProcAddress lookup in this class uses it.
                if (LibPtr == IntPtr.Zero)
                {
                    LibPtr = LoadLibrary(LibName);
                }

                // CDI_ExtraSettings.
                IntPtr procAddress = GetProcAddress(LibPtr, "CDI_ExtraSettings");
                // The extra modem settings are applied before CDI_InitCommunication in this
                // method, and a failure here stops the sequence before the port is initialized.
                CDI_ExtraSettings pfnExtraSettings =
                    Marshal.GetDelegateForFunctionPointer(procAddress, typeof(CDI_ExtraSettings)) as CDI_ExtraSettings;

                // The settings are sent as comma-separated key=value pairs. Booleans become 0 or 1
                // through Convert.ToByte and the dial mode becomes its integer value, so with the
                // constructor defaults the string contains "Modem_IsEcho=0" and
                // "Modem_IsCarrier=1". The last field takes the base's ReadTimeout, not the
                // TimeOut set in the constructor.
                string settings = string.Format(
                    "Modem_PhoneNumber={0}, Modem_DialingPrefix={1}, Modem_UserCommand={2}, Modem_DialingMode={3}, Modem_WaitToConnect={4}, Modem_IsEcho={5}, Modem_IsHook={6}, Modem_IsCarrier={7}, Modem_IsVerbose={8}, Modem_IsDTR2={9}, Modem_WaitToCall={10}, Modem_WaitReadTimeOut={11}",
                    PhoneNumber,
                    DialingPrefix,
                    UserCommand,
                    (int)DialingMode,
                    WaitToConnect,
                    Convert.ToByte(IsEcho),
                    Convert.ToByte(IsHook),
                    Convert.ToByte(IsCarrier),
                    Convert.ToByte(IsVerbose),
                    Convert.ToByte(IsDTR2),
                    WaitToCall,
                    ReadTimeout);
                // A nonzero result is turned into a return code and a message under the Init
                // category by CDIErrorCodeHelper, and the raw value is passed along to the
                // exception as well.
                uint returnValue = pfnExtraSettings(settings);
                if (returnValue != 0)
                {
                    throw new DeviceCommunicationException(
                        CDIErrorCodeHelper.ToRtnCode(CDIErrorCategory.Init, returnValue),
                        DeviceAccessCatgories.Communication,
                        CDIErrorCodeHelper.ToStr(CDIErrorCategory.Init, returnValue),
                        returnValue);
                }

                // CDI_InitCommunication.
                procAddress = GetProcAddress(LibPtr, "CDI_InitCommunication");
                CDI_InitCommunication pfnInitCommunication =
                    Marshal.GetDelegateForFunctionPointer(procAddress, typeof(CDI_InitCommunication)) as CDI_InitCommunication;
                // The port is initialized with the COM port, baud rate, timeout (converted to
                // int), retry count, the base's LogEnabled flag, DTR and RTS, in the order the
                // delegate declares.
                returnValue = pfnInitCommunication(ComPort, BaudRate, (int)TimeOut, RetryCount, LogEnabled, DTR, RTS);
                if (returnValue != 0)
                {
                    throw new DeviceCommunicationException(
                        CDIErrorCodeHelper.ToRtnCode(CDIErrorCategory.Init, returnValue),
                        DeviceAccessCatgories.Communication,
                        CDIErrorCodeHelper.ToStr(CDIErrorCategory.Init, returnValue),
                        returnValue);
                }

                // This line is reached only after both native calls return 0. Any throw before it
                // skips base.Initialize, so a later call tries the whole sequence again.
                base.Initialize();
            }
            catch (SEHException ex)
            {
                // Native structured exceptions raised during initialization are rewrapped with the
                // CDIInitialize code.
                Logger.Error("CDIModemCommunication.Initialize SEHException.", DeviceAccessCodes.CDIInitialize, ex);
                throw new DeviceCommunicationException(
                    DeviceAccessCodes.CDIInitialize,
                    DeviceAccessCatgories.Communication,
                    ex.Message);
            }
            catch (DeviceCommunicationException ex)
            {
                // Failures already raised as DeviceCommunicationException keep their own code and
                // are only logged before being rethrown.
                string m = "CDIModemCommunication.Initialize DeviceCommunicationException: Category: {0}, Message: {1}, Error Key: {2}, CommError: {3}";
                string errMsg = string.Format(m, ex.Category, ex.Message, ex.ErrorCode, ex.CommError);
                Logger.Error(errMsg);
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception is wrapped with the CDIInitialize code. The original
                // exception is passed to the logger but only its message goes into the new
                // exception.
                Logger.Error("CDIModemCommunication.Initialize Exception.", DeviceAccessCodes.CDIInitialize, ex);
                throw new DeviceCommunicationException(
                    DeviceAccessCodes.CDIInitialize,
                    DeviceAccessCatgories.Communication,
                    ex.Message);
            }
        }

        /// <summary>
        /// Modem(통신방식) 통신을 위해 연결한다.
        /// </summary>
        /// <returns>true : 성공, false : 실패</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool Connect()
        {
            try
            {
                // A valid handle means the engine is already started, so the method returns true
                // without calling the library. The Synchronized attribute makes concurrent
                // Connect, Disconnect, Read and Write calls on one instance run one at a time.
                if (IsHandleValid)
                {
                    return true;
                }

                // This is a no-op after the first successful initialization and throws if
                // initialization fails, so the engine is never started on an uninitialized port.
                Initialize();

                IntPtr procAddress = GetProcAddress(LibPtr, "CDI_Start");
                CDI_Start pfnStart =
                    Marshal.GetDelegateForFunctionPointer(procAddress, typeof(CDI_Start)) as CDI_Start;
                uint returnValue = pfnStart(ComPort);
                if (returnValue != 0)
                {
                    // If the engine is already running, the method logs a warning and returns
                    // true, but it leaves DeviceHandle as it was instead of setting it to the
                    // port.
                    if (returnValue == 0x80000001)//START_ERROR_ENGINE_ALREADY_STARTED
                    {
                        this.Logger.Warn("CDISerialCommunicatin.Connect START_ERROR_ENGINE_ALREADY_STARTED.");
                        return true;
                    }

                    throw new DeviceCommunicationException(
                        CDIErrorCodeHelper.ToRtnCode(CDIErrorCategory.Start, returnValue),
                        DeviceAccessCatgories.Communication,
                        CDIErrorCodeHelper.ToStr(CDIErrorCategory.Start, returnValue),
                        returnValue);
                }

                // The COM port number doubles as the device handle. IsHandleValid, which Connect
                // and Disconnect check, depends on this assignment.
                DeviceHandle = ComPort;

                return true;
            }
            catch (SEHException ex)
            {
                // Native structured exceptions raised while starting are rewrapped with the
                // CDIIOCTL code.
                Logger.Error("CDIModemCommunication.Connect SEHException.", DeviceAccessCodes.CDIIOCTL, ex);
                throw new DeviceCommunicationException(
                    DeviceAccessCodes.CDIIOCTL,
                    DeviceAccessCatgories.Communication,
                    ex.Message);
            }
            catch (DeviceCommunicationException ex)
            {
                string m = "CDIModemCommunication.Connect DeviceCommunicationException: Category: {0}, Message: {1}, Error Key: {2}, CommError: {3}";
                string errMsg = string.Format(m, ex.Category, ex.Message, ex.ErrorCode, ex.CommError);
                Logger.Error(errMsg);
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception raised while connecting is wrapped with the CDIIOCTL code.
                Logger.Error("CDIModemCommunication.Connect Exception.", DeviceAccessCodes.CDIIOCTL, ex);
                throw new DeviceCommunicationException(
                    DeviceAccessCodes.CDIIOCTL,
                    DeviceAccessCatgories.Communication,
                    ex.Message);
            }
        }

        /// <summary>
        /// Modem(통신방식) 통신을 연결 닫기
        /// </summary>
        /// <returns>true : 성공, false : 실패</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool Disconnect()
        {
            // Without a valid handle there is no started engine to stop, so the method reports
            // success without calling the library.
            if (!IsHandleValid)
            {
                return true;
            }

            try
            {
                IntPtr procAddress = GetProcAddress(LibPtr, "CDI_Stop");
                CDI_Stop pfnStop =
                    Marshal.GetDelegateForFunctionPointer(procAddress, typeof(CDI_Stop)) as CDI_Stop;
                // The engine is stopped by COM port number, the same value that Connect stored as
                // the handle.
                uint returnValue = pfnStop(ComPort);
                if (returnValue != 0)
                {
                    throw new DeviceCommunicationException(
                        CDIErrorCodeHelper.ToRtnCode(CDIErrorCategory.Stop, returnValue),
                        DeviceAccessCatgories.Communication,
                        CDIErrorCodeHelper.ToStr(CDIErrorCategory.Stop, returnValue),
                        returnValue);
                }

                // base.Disconnect runs only when CDI_Stop returns 0. A failed stop throws before
                // reaching it.
                base.Disconnect();
            }
            catch (SEHException ex)
            {
                Logger.Error("CDIModemCommunication.Disconnect SEHException.", DeviceAccessCodes.CDIDisconnect, ex);
                throw new DeviceCommunicationException(
                    DeviceAccessCodes.CDIDisconnect,
                    DeviceAccessCatgories.Communication,
                    ex.Message);
            }
            catch (DeviceCommunicationException ex)
            {
                string m = "CDIModemCommunication.Disconnect DeviceCommunicationException: Category: {0}, Message: {1}, Error Key: {2}, CommError: {3}";
                string errMsg = string.Format(m, ex.Category, ex.Message, ex.ErrorCode, ex.CommError);
                Logger.Error(errMsg);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("CDIModemCommunication.Disconnect Exception.", DeviceAccessCodes.CDIDisconnect, ex);
                throw new DeviceCommunicationException(
                    DeviceAccessCodes.CDIDisconnect,
                    DeviceAccessCatgories.Communication,
                    ex.Message);
            }
            finally
            {
                // The handle is cleared even when the stop fails and the exception propagates. A
                // later Disconnect then returns early, and Connect will try to start the engine
                // again.
                DeviceHandle = 0;
            }

            // This line is reached only on success, because every failure path throws.
            return true;
        }

        /// <summary>
        /// Modem 통신을 이용하여 데이터 쓰기
        /// </summary>
        /// <param name="info">CDI 파라미터</param>
        /// <param name="sendData">송신 데이터</param>
        /// <param name="offset">offset 시작 지점</param>
        /// <param name="count">송신할 데이터 수</param>
        [SuppressMessage(
            "Microsoft.Design", 
            "CA1062:Validate arguments of public methods", 
            MessageId = "0", 
            Justification = "It is sendData param does not have a meaning that validate.")]
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void Write(CDIParameterInfo info, byte[] sendData, int offset, int count)
        {
            // A null in either argument is rejected with the ArgumentNull code. The offset and
            // count are passed to WriteParameter without being checked here.
            if (sendData == null || info == null)
            {
                throw new DeviceCommunicationException(
                    DeviceAccessCodes.ArgumentNull,
                    DeviceAccessCatgories.Communication,
                    "CDITCPCommunication.Write sendData == null!");
            }

            WriteParameter(info, sendData, offset, count);
        }

        /// <summary>
        /// Modem 통신을 이용하여 데이터 읽기
        /// </summary>
        /// <param name="info">CDI 파라미터</param>
        /// <returns>읽기 데이터</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override byte[] Read(CDIParameterInfo info)
        {
            if (info == null)
            {
                // A null info raises a plain ArgumentException, not a
                // DeviceCommunicationException, so callers that catch only the latter will not
                // catch it.
                throw new ArgumentException("CDIModemCommunication.Read info == null!");
            }

            return ReadParameter(info);
        }

        #endregion

        #region Delegate 정의

        /// <summary>
        /// CDI Modem 추가 설정을 적용한다.
        /// </summary>
        /// <param name="cdi_adladdress">Modem 설정 문자열</param>
        /// <returns>CDI 설정 성공 여부 값</returns>
        private delegate 
            uint 
            CDI_ExtraSettings(string cdi_adladdress); 

        /// <summary>
        /// 통신 포트를 사용하여 통신을 시작한다.
        /// </summary>
        /// <param name="lComPort">Modem 통신으로 연결하기 위한 COM Port 정보</param>
        /// <returns>CDI 통신 성공 여부 값</returns>
        private delegate
            uint
            CDI_Start(int lComPort); 

        /// <summary>
        /// 통신 포트를 통해 통신을 중지한다.
        /// </summary>
        /// <param name="lComPort">COM Port 정보</param>
        /// <returns>CDI 중지 성공 여부 값</returns>
        private delegate
            uint
            CDI_Stop(int lComPort); 

        /// <summary>
        /// CDI 통신 설정 상태를 가져온다.
        /// </summary>
        /// <param name="lComPort">COM Port 정보</param>
        /// <param name="peState">CDI 통신 상태</param>
        /// <param name="plBaudrate">CDI 통신의 Baud rate</param>
        /// <param name="plTimeout">CDI 통신의 Timeout 값</param>
        /// <param name="plRetryCount">Retry Count 값</param>
        /// <param name="pbEnableLog">CDI 통신은 로깅을하고 있는지 알려 주는 값이다.</param>
        /// <param name="pbDTR">CDI 통신의 DTR 값</param>
        /// <param name="pbRTS">CDI 통신의 RTS 값</param>
        /// <returns>CDI 통신 상태 값</returns>
        private delegate
            uint
            CDI_GetCommunicationState(
            int lComPort,
            [MarshalAs(UnmanagedType.I4)]ref CDIState peState,
            ref int plBaudrate,
            ref int plTimeout,
            ref int plRetryCount,
            ref bool pbEnableLog,
            ref bool pbDTR,
            ref bool pbRTS);

        /// <summary>
        /// CDI 모뎀 통신을 초기화 한다.
        /// </summary>
        /// <param name="lComPort">COM Port 정보</param>
        /// <param name="lBaudrate">통신의 BaudRate</param>
        /// <param name="lTimeout">통신의 Timeout 값</param>
        /// <param name="lRetryCount">Retry Count 값</param>
        /// <param name="bEnableLog">통신은 Log 기능을 사용할 것인지 나타내는 Flag</param>
        /// <param name="bDTR">시리얼 통신의 DTR 설정값</param>
        /// <param name="bRTS">시리얼 통신의 RTS 설정값</param>
        /// <returns>통신 초기화 값</returns>
        private delegate
            uint
            CDI_InitCommunication(int lComPort, int lBaudrate, int lTimeout, int lRetryCount, bool bEnableLog, bool bDTR, bool bRTS);

        #endregion
    }
}
