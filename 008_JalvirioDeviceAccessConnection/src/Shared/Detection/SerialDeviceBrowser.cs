/*
 * Searches the local serial ports for one device of a requested type and reports the port settings
 * and bus address at which it answered. The single instance finds its device clients by reflection
 * and builds one 8N1 port setting per baud rate key, kept in a fixed probe order. Browse and
 * BeginBrowse both run DoWork on a pool thread through a delegate: Browse blocks for the result,
 * while BeginBrowse hands it to OnBrowseCompleted. An auto-reset wait handle lets one search run
 * at a time, because each caller takes it and DoWork releases it. CancelBrowse raises a volatile
 * flag that the probe loops check before each attempt.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Resources;
using Jalvirio.DeviceAccess.Transport.Serial;
using Jalvirio.Shared.Logging;

namespace Jalvirio.DeviceAccess.Connection.Shared.Detection
{
    public delegate void OnSerialPortBrowseCompletedDelegate(SerialDeviceDetectionArgs e);

    public sealed class SerialDeviceBrowser : IDisposable
    {
        #region enum's

        /// <summary>
        /// Ok means a device answered and Result holds its settings. Cancel means CancelBrowse
        /// stopped the search. Error covers a thrown failure, a search that found nothing and a
        /// type with no matching client.
        /// </summary>
        public enum ReturnCode
        {
            Ok,
            Cancel,
            Error
        }

        #endregion

        #region custom events

        public event OnSerialPortBrowseCompletedDelegate OnBrowseCompleted;

        #endregion

        #region fields

        private delegate SerialDeviceDetectionArgs OnExecuteBrowseDelegate(DeviceClientBase.DeviceTypeKeys deviceType);

        private static SerialDeviceBrowser instance;
        /// <summary>
        /// Written by the caller's thread and read by the search on a pool thread, hence volatile.
        /// Browse and BeginBrowse clear it before each run.
        /// </summary>
        private volatile bool abortDeviceDetection;
        private bool isDisposed;
        /// <summary>
        /// Starts signaled, so the first WaitOne succeeds and closes it. It stays closed until
        /// DoWork's finally block sets it again.
        /// </summary>
        private readonly EventWaitHandle waitForSingleAccess = new EventWaitHandle(true, EventResetMode.AutoReset);
        private readonly List<SerialBasicSettings> comPortSettingList = new List<SerialBasicSettings>();
        /// <summary>
        /// Holds one instance per client type. Every search reuses these instances, and each probe
        /// attempt replaces their Communication.
        /// </summary>
        private readonly List<IDeviceClient> deviceClients = new List<IDeviceClient>();

        private readonly EventLogger logger = EventLogger.Instance;

        #endregion

        #region constructor's

        private SerialDeviceBrowser()
        {
            DeviceAccessCultureInfo.Initialize();

            InitDeviceClients();
            InitSerialPortSettings();
        }

        ~SerialDeviceBrowser()
        {
            Dispose(false);
        }

        #endregion

        #region methods

        /// <summary>
        /// Creates one instance through the parameterless constructor of each concrete class in
        /// this assembly that implements IDeviceClient. A matching type without such a constructor
        /// makes Activator throw, which fails the constructor and with it the Instance getter.
        /// </summary>
        private void InitDeviceClients()
        {
            // init device clients
            foreach (Type t in GetType().Assembly.GetTypes())
            {
                if (typeof (IDeviceClient).IsAssignableFrom(t) && t.IsInterface == false && t.IsAbstract == false)
                {
                    deviceClients.Add((IDeviceClient) Activator.CreateInstance(t));
                }
            }
        }

        /// <summary>
        /// Locks on the browser, so only one DoWork runs at once. ReturnCode starts as Error and
        /// Result as an empty list, so both a missing client and a search without an answer return
        /// Error with no entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private SerialDeviceDetectionArgs DoWork(DeviceClientBase.DeviceTypeKeys deviceType)
        {
            var args = new SerialDeviceDetectionArgs {ReturnCode = ReturnCode.Error};

            try
            {
                args.Result = new List<SerialDeviceSettings>();
                IDeviceClient device = deviceClients.Find(d => d.DeviceKey == deviceType);
                if (null == device)
                {
                    return args;
                }
                SerialDeviceSettings deviceSettings = OpenConnection(device);
                if (null != deviceSettings)
                {
                    args.ReturnCode = ReturnCode.Ok;
                    args.Result.Add(deviceSettings);
                    return args;
                }
            }
            catch (CancelException)
            {
                args.ReturnCode = ReturnCode.Cancel;
            }
            catch (Exception ex)
            {
                args.ReturnCode = ReturnCode.Error;
                // Failures are logged and reported rather than thrown, so EndInvoke always gets a
                // result.
                logger.Fatal("SerialDeviceBrowser.DoWork General Key.", DeviceAccessCodes.NoDevicesFound, ex);
            }
            finally
            {
                // Releases the handle taken by Browse or BeginBrowse on every exit, including the
                // early returns, so the next caller is not held until its timeout.
                waitForSingleAccess.Set();
            }
            return args;
        }

        /// <summary>
        /// Tries every port name the system reports against each entry of comPortSettingList, with
        /// ports in the outer loop, and returns the first settings that yield a device, or null.
        /// With COM1 and COM3, all rates are tried on COM1 before COM3.
        /// </summary>
        private SerialDeviceSettings OpenConnection(IDeviceClient deviceClient)
        {
            string[] comPorts = SerialPort.GetPortNames();

            foreach (string comPort in comPorts)
            {
                foreach (SerialBasicSettings serialSettings in comPortSettingList)
                {
                    // Throwing unwinds both loops to DoWork, which turns the exception into
                    // Cancel.
                    if (abortDeviceDetection)
                    {
                        throw new CancelException();
                    }

                    // The enum value is passed as the baud rate itself. This port object only
                    // carries settings, and the probe below reads its properties.
                    var serialPort = new SerialPort(comPort, (int) serialSettings.BaudRate, serialSettings.Parity,
                                                    (int) serialSettings.DataBits, serialSettings.StopBits)
                                         {ReadTimeout = serialSettings.ReadTimeout};

                    SerialDeviceSettings settings = OpenConnection(deviceClient, serialPort);

                    if (settings != null)
                    {
                        return (settings);
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Attention: clone vom originalen SerialPort der serial basic settings wird verwendet
        /// nur BaudRate , Parity, DataBits, StopBits & ReadTimeOut werden berücksichtigt!!
        /// </summary>
        private SerialDeviceSettings OpenConnection(IDeviceClient deviceClient, SerialPort serialPort)
        {
            // Builds a communication object for the client's auto-detect protocol, connects, and
            // asks the client to identify itself at addresses 0 and then 1. It returns settings
            // for the first address that answers, or null.
            try
            {
                if (deviceClient.SerialAutoProtocol == ProtocolTypes.Cdi)
                {
                    // CDI takes a port number, read from the name after its first three
                    // characters, so COM7 gives 7. A name of another form makes int.Parse throw,
                    // and the outer catch turns that into null.
                    deviceClient.Communication = new CDISerialCommunication(
                        int.Parse(serialPort.PortName.Substring(3)),
                        serialPort.BaudRate,
                        false, false);
                }
                else if (deviceClient.SerialAutoProtocol == ProtocolTypes.Pcw)
                {
                    deviceClient.Communication = new PCWSerialCommunication(
                        new SerialBasicSettings(serialPort),
                        0,
                        1);
                }
                else
                {
                    // A client with any other protocol gets null for every port and rate.
                    logger.Fatal("SerialDeviceBrowser cannot work with no ");
                    return null;
                }

                deviceClient.Communication.LogEvents = false;
                deviceClient.Communication.Connect();

                if (!deviceClient.Communication.IsConnected)
                {
                    return null;
                }

                // A failure at one address, other than cancellation, is swallowed and the next
                // address is tried.
                for (byte devAdr = 0; devAdr < 2; devAdr++)
                {
                    try
                    {
                        if (abortDeviceDetection)
                        {
                            throw new CancelException();
                        }

                        // Only PCW gets the address, with one send and no pause before a retry,
                        // and then it is re-initialized. CDI ignores devAdr, so its second pass
                        // repeats the same query.
                        if (deviceClient.Communication is PCWSerialCommunication)
                        {
                            ((PCWSerialCommunication) deviceClient.Communication).SendRetryCount = 1;
                            ((PCWSerialCommunication) deviceClient.Communication).WaitBeforeRetry = 0;
                            ((PCWSerialCommunication) deviceClient.Communication).DeviceAddress = devAdr;
                            ((DeviceCommunicationBase) deviceClient.Communication).Initialize();
                        }

                        IDeviceInfo deviceInfo = deviceClient.Initialize();

                        // Copies the probe settings and the address that answered. The finally
                        // block still closes the connection after this return, so the caller
                        // receives settings rather than an open link.
                        return new SerialDeviceSettings
                                   {
                                       ComPort = new SerialBasicSettings
                                                     {
                                                         BaudRate = (SerialBasicSettings.BaudRateKeys) serialPort.BaudRate,
                                                         DataBits =
                                                             (SerialBasicSettings.DataBitKeys) (byte) serialPort.
                                                                                                          DataBits,
                                                         Parity = serialPort.Parity,
                                                         PortName = serialPort.PortName,
                                                         StopBits = serialPort.StopBits,
                                                         ReadTimeout = serialPort.ReadTimeout
                                                     },
                                       Device = deviceInfo,
                                       ClientId = deviceClient.Id,
                                       Address = devAdr
                                   };
                    }
                    catch (CancelException)
                    {
                        // Rethrown so that cancellation reaches DoWork instead of being swallowed
                        // like other failures.
                        throw;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (CancelException)
            {
                throw;
            }
            catch (Exception)
            {
            }
            finally
            {
                deviceClient.CloseConnection();
            }
            return null;
        }

        /// <summary>
        /// Builds one entry per BaudRateKeys value with 8 data bits, no parity, one stop bit and a
        /// 1000 ms timeout, then sorts the entries into probe order.
        /// </summary>
        private void InitSerialPortSettings()
        {
            foreach (int item in Enum.GetValues(typeof (SerialBasicSettings.BaudRateKeys)))
            {
                comPortSettingList.Add(new SerialBasicSettings
                                           {
                                               BaudRate = (SerialBasicSettings.BaudRateKeys) item,
                                               Parity = Parity.None,
                                               DataBits = (SerialBasicSettings.DataBitKeys) 8,
                                               StopBits = StopBits.One,
                                               ReadTimeout = 1000
                                           });
            }
            comPortSettingList.Sort(BaudRateComparision);
        }

        /// <summary>
        /// Orders 115200 first, then 19200, 9600 and 256000, then the remaining rates by descending
        /// enum value. Each tier is checked only when neither side belongs to a higher one. For
        /// example, 19200 against 115200 returns 1, so 115200 comes first. 38400 against 57600
        /// falls through to the end, where 38400 &lt; 57600 gives 1, so 57600 comes first.
        /// </summary>
        private int BaudRateComparision(SerialBasicSettings first, SerialBasicSettings second)
        {
            if (first.BaudRate == SerialBasicSettings.BaudRateKeys.BR115200
                && second.BaudRate != SerialBasicSettings.BaudRateKeys.BR115200)
            {
                return -1;
            }
            if (first.BaudRate != SerialBasicSettings.BaudRateKeys.BR115200
                && second.BaudRate == SerialBasicSettings.BaudRateKeys.BR115200)
            {
                return 1;
            }
            if (first.BaudRate != SerialBasicSettings.BaudRateKeys.BR115200
                && second.BaudRate != SerialBasicSettings.BaudRateKeys.BR115200)
            {
                if (first.BaudRate == SerialBasicSettings.BaudRateKeys.BR19200
                    && second.BaudRate != SerialBasicSettings.BaudRateKeys.BR19200)
                {
                    return -1;
                }
                if (first.BaudRate != SerialBasicSettings.BaudRateKeys.BR19200
                    && second.BaudRate == SerialBasicSettings.BaudRateKeys.BR19200)
                {
                    return 1;
                }
                if (first.BaudRate != SerialBasicSettings.BaudRateKeys.BR19200 &&
                    second.BaudRate != SerialBasicSettings.BaudRateKeys.BR19200)
                {
                    if (first.BaudRate == SerialBasicSettings.BaudRateKeys.BR9600 &&
                        second.BaudRate != SerialBasicSettings.BaudRateKeys.BR9600)
                    {
                        return -1;
                    }
                    if (first.BaudRate != SerialBasicSettings.BaudRateKeys.BR9600 &&
                        second.BaudRate == SerialBasicSettings.BaudRateKeys.BR9600)
                    {
                        return 1;
                    }
                    if (first.BaudRate != SerialBasicSettings.BaudRateKeys.BR9600 &&
                        second.BaudRate != SerialBasicSettings.BaudRateKeys.BR9600)
                    {
                        if (first.BaudRate == SerialBasicSettings.BaudRateKeys.BR256000 &&
                            second.BaudRate != SerialBasicSettings.BaudRateKeys.BR256000)
                        {
                            return -1;
                        }
                        if (first.BaudRate != SerialBasicSettings.BaudRateKeys.BR256000 &&
                            second.BaudRate == SerialBasicSettings.BaudRateKeys.BR256000)
                        {
                            return 1;
                        }
                    }
                }
            }
            if (first.BaudRate >= second.BaudRate)
            {
                return -1;
            }
            if (first.BaudRate < second.BaudRate)
            {
                return 1;
            }
            return 1;
        }

        /// <summary>
        /// Completion callback of BeginBrowse, run on a pool thread. It recovers the delegate from
        /// the AsyncResult, calls EndInvoke to get DoWork's args and raises OnBrowseCompleted with
        /// them. If no handler is attached by then, the result is dropped. Exceptions from
        /// EndInvoke or from the handler are swallowed.
        /// </summary>
        private void WaitAndFireEvent(IAsyncResult result)
        {
            try
            {
                var dlg = (OnExecuteBrowseDelegate) ((AsyncResult) result).AsyncDelegate;

                if (OnBrowseCompleted != null)
                {
                    OnBrowseCompleted(dlg.EndInvoke(result));
                }
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Shares DoWork's lock, so it waits for a running search to finish. The isDisposed flag
        /// makes any second call, such as from the finalizer, return at once. The disposing flag is
        /// not read.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }

            isDisposed = true;
            try
            {
                EventHelper.RemoveAllEventHandlers(this);
                GC.Collect();
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region properties

        /// <summary>
        /// Blocking search: waits up to 5 s for the handle and throws if it does not come free,
        /// then runs DoWork and waits on EndInvoke. The result is returned directly and
        /// OnBrowseCompleted is not raised.
        /// </summary>
        public SerialDeviceDetectionArgs Browse(DeviceClientBase.DeviceTypeKeys deviceType)
        {
            if (!waitForSingleAccess.WaitOne(TimeSpan.FromSeconds(5), false))
            {
                throw logger.Fatal(
                    new ArgumentException("SerialDeviceBrowser.Browse another thread already access's the device!"));
            }

            abortDeviceDetection = false;
            var deviceBrowseDelegate = new OnExecuteBrowseDelegate(DoWork);
            IAsyncResult result = deviceBrowseDelegate.BeginInvoke(deviceType, null, null);
            return deviceBrowseDelegate.EndInvoke(result);
        }

        /// <summary>
        /// Needs a handler first, takes the handle the same way Browse does, and then returns at
        /// once, with WaitAndFireEvent delivering the result.
        /// </summary>
        public void BeginBrowse(DeviceClientBase.DeviceTypeKeys deviceType)
        {
            if (this.OnBrowseCompleted == null)
            {
                throw logger.Fatal(new ApplicationException("SerialDeviceBrowser.BeginBrowse OnBrowseCompleted not initialized!"));
            }

            if (!waitForSingleAccess.WaitOne(TimeSpan.FromSeconds(5), false))
            {
                throw logger.Fatal(new ArgumentException("SerialDeviceBrowser.BeginBrowse another thread already access's the device!"));
            }

            abortDeviceDetection = false;
            var deviceBrowseDelegate = new OnExecuteBrowseDelegate(DoWork);
            deviceBrowseDelegate.BeginInvoke(deviceType, WaitAndFireEvent, deviceBrowseDelegate);
        }

        /// <summary>
        /// Raises the flag, then waits up to 10 s for the handle, which frees only when a running
        /// DoWork exits. Setting it again leaves it open for the next search. With no search
        /// running, the call returns true at once.
        /// </summary>
        public bool CancelBrowse()
        {
            abortDeviceDetection = true;
            if (!waitForSingleAccess.WaitOne(TimeSpan.FromSeconds(10), false))
            {
                throw logger.Fatal(new ArgumentException("SerialDeviceBrowser.BeginBrowse another thread already access's the device!"));
            }
            waitForSingleAccess.Set();
            return true;
        }

        public static SerialDeviceBrowser Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SerialDeviceBrowser();
                }
                return instance;
            }
        }

        #endregion

        #region helper classes

        /// <summary>
        /// Marker exception that unwinds the probe loops. The catch blocks single it out so it
        /// passes through the ones that swallow other errors.
        /// </summary>
        private class CancelException : Exception
        {
            public CancelException()
            {
            }
        }

        #endregion
    }
}
