/*
 * Drives a USB device through a native CDI library loaded from the application base directory,
 * picking the 64-bit or 32-bit DLL at run time. Initialize sets the timeout, retry count and
 * logging in the library. Connect runs Initialize, opens the device by tag and serial number and
 * stores the handle the library returns, and Disconnect releases that handle and clears it. The
 * byte-array Read and Write first derive a CDIParameterInfo from the request bytes with the base's
 * GetParamInfo and then go through the same ReadParameter and WriteParameter helpers as the
 * overloads that take the info directly. All public operations are synchronized on the instance.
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
    /// CDI USB 통신 방법을 정의하는 멤버 포함한다.
    /// </summary>
    public sealed class CDIUSBCommunication : CDICommunicationBase
    {
        #region 생성자 멤버

        /// <summary>
        /// 인스턴스를 초기화 한다.
        /// </summary>
        public CDIUSBCommunication(string deviceTag, string deviceSerialNumber)
        {
            // The defaults are logging off, a timeout of 2000, three retries and Encoding.Default.
            // Connect re-encodes the tag and serial number only if TextEncoding is later set to
            // Encoding.UTF8.
            DeviceTag = deviceTag;
            DeviceSerialNumber = deviceSerialNumber;
            LogEnabled = false;
            TimeOut = 2000;
            RetryCount = 3;
            TextEncoding = System.Text.Encoding.Default;
        }

        #endregion

        #region 속성 멤버

        /// <summary>
        /// CDI Tag 명을 가져온다.
        /// </summary>
        public string DeviceTag { get; private set; }

        /// <summary>
        /// CDI USB Serial Number 을 가져온다.
        /// </summary>
        public string DeviceSerialNumber { get; private set; }

        #endregion

        #region 속성 재정의 멤버

        /// <summary>
        /// CDI Protocol DLL 이름을 가져온다.
        /// </summary>
        protected override string LibName
        {
            get
            {
                // The 64-bit DLL is used only when both the process (IntPtr.Size of 8) and the OS
                // are 64-bit. In every other case the 32-bit DLL name is returned.
                if (IntPtr.Size == 8)
                {
                    if (PlatformHelper.IsOS64Bit())
                    {
                        return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CDIProtocolUSBDLL_64.dll");
                    }
                }

                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CDIProtocolUSBDLL.dll");
            }
        }

        #endregion

        #region 메서드 재정의 멤버

        /// <summary>
        /// USB 장치와 통신을 위해 CDI 기능 초기화
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void Initialize()
        {
            try
            {
                // Once initialized, the method returns at once, so Connect can call it every time
                // without reconfiguring the library.
                if (IsInitialized)
                {
                    return;
                }

                if (LibPtr == IntPtr.Zero)
                {
                    // The library is loaded once and kept in LibPtr for the connect and disconnect
                    // lookups.
                    LibPtr = LoadLibrary(LibName);
                }

                // CDI_USBInitCommunication.
                IntPtr procAddress = GetProcAddress(LibPtr, "CDI_USBInitCommunication");
                CDI_USBInitCommunication pfnUsbInitCommunication = Marshal.GetDelegateForFunctionPointer
                    (procAddress, typeof(CDI_USBInitCommunication)) as CDI_USBInitCommunication;
                // TimeOut is passed as unsigned, matching the delegate. A nonzero result is mapped
                // under the CDIUSB category, and unlike the Connect failures the raw value is not
                // attached to the exception.
                uint returnValue =
                    pfnUsbInitCommunication(TimeOut, RetryCount, LogEnabled);
                if (returnValue != 0) // SUCCESS
                {
                    throw new DeviceCommunicationException(
                        CDIErrorCodeHelper.ToRtnCode(CDIErrorCategory.CDIUSB, returnValue),
                        DeviceAccessCatgories.Communication,
                        CDIErrorCodeHelper.ToStr(CDIErrorCategory.CDIUSB, returnValue));
                }

                // base.Initialize runs only after the native call returns 0, so a failure leaves
                // the instance uninitialized and the next call retries.
                base.Initialize();
            }
            catch (SEHException ex)
            {
                Logger.Error("CDIUSBCommunication.Initialize SEHException.", DeviceAccessCodes.CDIInitialize, ex);
                throw new DeviceCommunicationException(
                    DeviceAccessCodes.CDIInitialize,
                    DeviceAccessCatgories.Communication,
                    ex.Message);
            }
            catch (DeviceCommunicationException ex)
            {
                // This log line leaves out CommError, which the Connect and Disconnect handlers
                // include.
                this.Logger.Error(string.Format("CDIUSBCommunication.Initialize DeviceCommunicationException: Category: {0}, Message: {1}, Error Key: {2}", ex.Category, ex.Message, ex.ErrorCode));
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception raised while initializing is wrapped with the CDIInitialize
                // code and keeps only its message.
                Logger.Error("CDIUSBCommunication.Initialize Exception.", DeviceAccessCodes.CDIInitialize, ex);
                throw new DeviceCommunicationException(
                    DeviceAccessCodes.CDIInitialize,
                    DeviceAccessCatgories.Communication,
                    ex.Message);
            }
        }

        /// <summary>
        /// USB 장치와 연결 한다.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool Connect()
        {
            try
            {
                // An existing valid handle means the device is already open, so no second
                // connection is made.
                if (IsHandleValid)
                {
                    return true;
                }

                // This throws if the library cannot be initialized, which stops the connect before
                // the device is opened.
                Initialize();

                IntPtr procAddress = GetProcAddress(LibPtr, "CDI_USBConnectToDevice");
                CDI_USBConnectToDevice pfnUsbConnect = Marshal.GetDelegateForFunctionPointer
                        (procAddress, typeof(CDI_USBConnectToDevice)) as CDI_USBConnectToDevice;
                string deviceTag = DeviceTag;
                string deviceSerialNumber = DeviceSerialNumber;
                // The test compares references, so it matches only the Encoding.UTF8 instance
                // itself and not some other UTF-8 encoding object.
                if (TextEncoding == System.Text.Encoding.UTF8)
                {
                    // Each string is encoded to UTF-8 bytes and read back with the default
                    // encoding before it goes to the native call. For ASCII-only text the result
                    // is the same as the input.
                    deviceTag = System.Text.Encoding.Default.GetString(System.Text.Encoding.UTF8.GetBytes(DeviceTag));
                    deviceSerialNumber = System.Text.Encoding.Default.GetString(System.Text.Encoding.UTF8.GetBytes(DeviceSerialNumber));
                }

                int deviceHandle;
                // The library returns the device handle through the out parameter, and it is
                // stored only when the call succeeds.
                uint returnValue = pfnUsbConnect(deviceTag, deviceSerialNumber, out deviceHandle);
                if (returnValue != 0)
                {
                    // If the engine is already started, the method treats that as success and
                    // returns true without storing a handle.
                    if (returnValue == 0x80000001)//START_ERROR_ENGINE_ALREADY_STARTED
                    {
                        this.Logger.Warn("CDIUSBCommunicatin.Connect START_ERROR_ENGINE_ALREADY_STARTED.");
                        return true;
                    }

                    throw new DeviceCommunicationException(
                        CDIErrorCodeHelper.ToRtnCode(CDIErrorCategory.CDIUSB, returnValue),
                        DeviceAccessCatgories.Communication,
                        CDIErrorCodeHelper.ToStr(CDIErrorCategory.CDIUSB, returnValue),
                        returnValue);
                }

                // Unlike the modem class, the handle comes from the library rather than from a
                // port number.
                DeviceHandle = deviceHandle;

                return true;
            }
            catch (SEHException ex)
            {
                // Every USB catch site tags its wrapped exceptions with the CDIInitialize code,
                // including those in Connect and Disconnect.
                this.Logger.Error("CDIUSBCommunication.Connect SEHException.", DeviceAccessCodes.CDIInitialize, ex);
                throw new DeviceCommunicationException(
                   DeviceAccessCodes.CDIInitialize,
                   DeviceAccessCatgories.Communication,
                   ex.Message);
            }
            catch (DeviceCommunicationException ex)
            {
                this.Logger.Error(string.Format("CDIUSBCommunication.Connect DeviceCommunicationException: Category: {0}, Message: {1}, Error Key: {2}, CommError: {3}", ex.Category, ex.Message, ex.ErrorCode, ex.CommError));
                throw;
            }
            catch (Exception ex)
            {
                this.Logger.Error("CDIUSBCommunication.Connect Exception.", DeviceAccessCodes.CDIInitialize, ex);
                throw new DeviceCommunicationException(
                   DeviceAccessCodes.CDIInitialize,
                   DeviceAccessCatgories.Communication,
                   ex.Message);
            }
        }

        /// <summary>
        /// USB 장치와 연결을 끊는다
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool Disconnect()
        {
            // Without a valid handle there is nothing to release, so the method returns true at
            // once.
            if (!IsHandleValid)
            {
                return true;
            }

            try
            {
                IntPtr procAddress = GetProcAddress(LibPtr, "CDI_USBDisconnectFromDevice");
                CDI_USBDisconnectFromDevice pfnDisconnect = Marshal.GetDelegateForFunctionPointer
                    (procAddress, typeof(CDI_USBDisconnectFromDevice)) as CDI_USBDisconnectFromDevice;
                // The handle stored by Connect identifies which device to release.
                uint returnValue = pfnDisconnect(DeviceHandle);
                // A return of 0x80000003 is accepted like 0, so base.Disconnect still runs and the
                // method returns true.
                if (returnValue != 0 && returnValue != 0x80000003)
                {
                    throw new DeviceCommunicationException(
                        CDIErrorCodeHelper.ToRtnCode(CDIErrorCategory.CDIUSB, returnValue),
                        DeviceAccessCatgories.Communication,
                        CDIErrorCodeHelper.ToStr(CDIErrorCategory.CDIUSB, returnValue),
                        returnValue);
                }

                base.Disconnect();
            }
            catch (SEHException ex)
            {
                this.Logger.Error("CDIUSBCommunication.Disconnect SEHException.", DeviceAccessCodes.CDIInitialize, ex);
                throw new DeviceCommunicationException(
                   DeviceAccessCodes.CDIInitialize,
                   DeviceAccessCatgories.Communication,
                   ex.Message);
            }
            catch (DeviceCommunicationException ex)
            {
                this.Logger.Error(string.Format("CDIUSBCommunication.Disconnect DeviceCommunicationException: Category: {0}, Message: {1}, Error Key: {2}, CommError: {3}", ex.Category, ex.Message, ex.ErrorCode, ex.CommError));
                throw;
            }
            catch (Exception ex)
            {
                this.Logger.Error("CDIUSBCommunication.Disconnect Exception.", DeviceAccessCodes.CDIInitialize, ex);
                throw new DeviceCommunicationException(
                   DeviceAccessCodes.CDIInitialize,
                   DeviceAccessCatgories.Communication,
                   ex.Message);
            }
            finally
            {
                // The handle is cleared whether or not the release succeeded, so a failed
                // disconnect does not leave a stale handle behind.
                DeviceHandle = 0;
            }

            return true;
        }

        /// <summary>
        /// USB 장치의 데이터를 읽는다.
        /// </summary>
        /// <param name="sendData">읽기 요청 데이터</param>
        /// <param name="offset">offset</param>
        /// <param name="count">조회할 데이터 수</param>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1062:Validate arguments of public methods", 
            MessageId = "0", 
            Justification = "It is sendData param does not have a meaning that validate.")]
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override byte[] Read(byte[] sendData, int offset, int count)
        {
            // A null request is reported with the CDIInitialize code, not ArgumentNull as in the
            // overloads that take a CDIParameterInfo.
            if (sendData == null)
            {
                throw new DeviceCommunicationException(
                    DeviceAccessCodes.CDIInitialize,
                    DeviceAccessCatgories.Communication,
                    "CDIUSBCommunication.Read sendData == null!");
            }

            // The request bytes, offset and count are turned into a parameter description. A null
            // result means no parameter could be derived, and it becomes an exception.
            CDIParameterInfo info = GetParamInfo(sendData, offset, count);
            if (info == null)
            {
                throw new DeviceCommunicationException(
                    DeviceAccessCodes.CDIInitialize,
                    DeviceAccessCatgories.Communication,
                    "CDIUSBCommunication.Read GetParamInfo.");
            }

            return ReadParameter(info);
        }

        /// <summary>
        /// USB 장치에 데이터를 쓴다.
        /// </summary>
        /// <param name="sendData">쓰기 요청 데이터</param>
        /// <param name="offset">offset</param>
        /// <param name="count">쓰기 데이터 수</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void Write(byte[] sendData, int offset, int count)
        {
            if (sendData == null)
            {
                throw new DeviceCommunicationException(
                    DeviceAccessCodes.CDIInitialize,
                    DeviceAccessCatgories.Communication,
                    "CDIUSBCommunication.Write sendData == null!");
            }

            // This lookup uses the single-argument GetParamInfo overload, so offset and count play
            // no part in finding the parameter.
            CDIParameterInfo info = GetParamInfo(sendData);
            if (info == null)
            {
                throw new DeviceCommunicationException(
                   DeviceAccessCodes.CDIInitialize,
                   DeviceAccessCatgories.Communication,
                   "CDIUSBCommunication.Write GetParamInfo.");
            }

            // The data is handed on starting six bytes past the caller's offset while count is
            // passed unchanged. For example, an offset of 0 makes WriteParameter start at index 6.
            Write(info, sendData, offset + 6, count);
        }

        /// <summary>
        /// USB 장치에 데이터를 쓴다.
        /// </summary>
        /// <param name="info">CDI 파라미터</param>
        /// <param name="sendData">송신할 데이터</param>
        /// <param name="offset">offset 시작 지점</param>
        /// <param name="count">송신할 데이터 수</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void Write(CDIParameterInfo info, byte[] sendData, int offset, int count)
        {
            // This overload does its own null checks because the byte-array Write is not its only
            // caller.
            if (sendData == null || info == null)
            {
                throw new DeviceCommunicationException(
                    DeviceAccessCodes.ArgumentNull,
                    DeviceAccessCatgories.Communication,
                    "CDIUSBCommunication.Write. sendData == null || info == null");
            }

            WriteParameter(info, sendData, offset, count);
        }

        /// <summary>
        /// USB 장치에 데이터를 읽기
        /// </summary>
        /// <param name="info">CDI 파라미터</param>
        /// <returns>CDI 파라미터 값</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override byte[] Read(CDIParameterInfo info)
        {
            // A null info is rejected with the ArgumentNull code before any native work is done.
            if (info == null)
            {
                throw new DeviceCommunicationException(
                    DeviceAccessCodes.ArgumentNull,
                    DeviceAccessCatgories.Communication,
                    "CDIUSBCommunication.Read. info == null");
            }

            return ReadParameter(info);
        }

        #endregion

        #region Delegate 정의

        /// <summary>
        /// The delegate signatures have to match the native exports in parameter order and types,
        /// because GetDelegateForFunctionPointer does not check them.
        /// </summary>
        private delegate uint CDI_USBInitCommunication(uint ulTimeout, int lRetryCount, bool bLogEnabled);

        /// <summary>
        /// The device handle comes back in the out parameter. Connect stores it as DeviceHandle
        /// only when the return value is 0.
        /// </summary>
        private delegate uint CDI_USBConnectToDevice(string szDeviceTag, string szDeviceSerialNumber, out int pulDeviceHandle);
        
        private delegate uint CDI_USBDisconnectFromDevice(int ulDeviceHandle);

        #endregion
    }
}
