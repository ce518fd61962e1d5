/*
 * Runs a one-shot device auto-detection on a background thread and reports the communication
 * settings it finds through events posted to the synchronization context captured at construction.
 * BeginDeviceAutoDetection stores the input setting, clears the shared result list and starts a
 * worker thread. The worker either accepts the given setting as it is or, depending on the
 * communication type, probes for an Ethernet, serial or USB device through the shared connector.
 * Each probe maps the found device to a communication type, checks the whitelist and license, and
 * builds result settings. Normal paths end in RaiseDeviceDetectionFinished, which clears the
 * in-progress flag, while serial scan progress from the connector is forwarded as marquee
 * progress.
 */
namespace Jalvirio.Fdm.Common.DeviceAccessService
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO.Ports;
    using System.Threading;
    using Jalvirio.DeviceAccess.Communication;
    using Jalvirio.DeviceAccess.Communication.CDI;
    using Jalvirio.DeviceAccess.Communication.PCW;
    using Jalvirio.DeviceAccess.Connection.Shared;
    using Jalvirio.DeviceAccess.Connection.Shared.Detection;
    using Jalvirio.Fdm.Common.BusinessEntities;
    using Jalvirio.Fdm.Common.BusinessEntities.Devices;
    using Jalvirio.Fdm.Common.Interfaces;
    using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
    using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Interfaces.Events;
    using Jalvirio.Fdm.Common.Resources.DeviceManagement;

    /// <summary>
    ///     This class implements the device detection.
    /// </summary>
    public class DeviceDetection : IDeviceDetection
    {
        /// <summary>
        /// Lower bound applied by AdjustTimeoutRange to timeouts read from a probed client; smaller
        /// values are raised to it.
        /// </summary>
        private const int MIN_TIME_OUT = 100;

        /// <summary>
        /// Upper bound applied by AdjustTimeoutRange; larger timeouts are lowered to it.
        /// </summary>
        private const int MAX_TIME_OUT = 10000000;

        /// <summary>
        /// OPC port given to CDI-readout Ethernet results when the input setting has no OpcPort.
        /// </summary>
        private const ushort DefaultNeuOpcPort = 8002;

        /// <summary>
        /// This value and the parity and stop-bit defaults below are used for CDI serial results in
        /// place of values read from the client; only address, port, baud rate and timeout come
        /// from the CDI communication.
        /// </summary>
        private const int DefaultSerialCommunicationDataBits = 8;

        private const Parity DefaultSerialCommunicationParity = Parity.None;

        private const StopBits DefaultSerialCommunicationStopBits = StopBits.One;

        /// <summary>
        /// Performs all probing. Its COM port scan progress event is subscribed in the constructor,
        /// and Cancel calls AbortScanning on it.
        /// </summary>
        private readonly Jalvirio.DeviceAccess.Connection.Shared.Detection.DeviceAccessConnector _deviceAccessConnector =
            new Jalvirio.DeviceAccess.Connection.Shared.Detection.DeviceAccessConnector();

        /// <summary>
        /// All events are posted through this context, so handlers run on the constructing thread
        /// when that thread had a context. Otherwise a default SynchronizationContext is used,
        /// whose Post queues the call to the thread pool.
        /// </summary>
        private readonly SynchronizationContext _synchronizationContext;

        /// <summary>
        /// Filled by the worker thread and passed to the finished event; cleared at the start of
        /// each run.
        /// </summary>
        private readonly IList<IOnlineCommunicationSetting> _results = new List<IOnlineCommunicationSetting>();

        private readonly ILicensing _licensing;

        /// <summary>
        /// Input setting of the current run, read by the worker thread and the probe methods.
        /// </summary>
        private IOnlineCommunicationSetting _setting;

        /// <summary>
        /// Prevents overlapping runs. It is set on the calling thread in BeginDeviceAutoDetection
        /// and cleared on the worker thread in RaiseDeviceDetectionFinished.
        /// </summary>
        private bool _deviceDetectionInProgress;

        /// <summary>
        /// Created once per run so that the marquee and the final progress events of one run carry
        /// the same identity.
        /// </summary>
        private Guid _progressGuid;

        /// <summary>
        /// Records whether any scan progress was posted during this run, so that a closing 100%
        /// progress event is sent only when a progress display was opened.
        /// </summary>
        private bool _progressWasSend;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DeviceDetection" /> class.
        /// </summary>
        /// <param name="licensing">Licensing</param>
        public DeviceDetection(ILicensing licensing)
        {
            _licensing = licensing;
            _synchronizationContext = SynchronizationContext.Current ?? new SynchronizationContext();

            _deviceAccessConnector.OnComPortScanProgress += OnDeviceAccessConnectorOnComPortScanProgress;
        }

        /// <summary>
        ///     This event is triggered when the device is detection auto-detection was finished
        /// </summary>
        public event EventHandler<SerialDeviceAutoDetectionEventArgs> DetectionFinished;

        /// <summary>
        ///     Gets or sets the progress.
        /// </summary>
        /// <value>The progress.</value>
        public event EventHandler<ProgressEventArgs> Progress;

        /// <summary>
        ///     Gets a value indicating whether this instance is device detection in progress.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is device detection in progress; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeviceDetectionInProgress
        {
            get
            {
                return _deviceDetectionInProgress;
            }
        }

        /// <summary>
        ///     Runs the device auto detecht in a thread.
        /// </summary>
        /// <param name="settings">Initial communication settings.</param>
        /// <returns>Returns if thread will start.</returns>
        public bool BeginDeviceAutoDetection(IOnlineCommunicationSetting settings)
        {
            // A second call during an active run starts nothing and its setting is ignored.
            if (_deviceDetectionInProgress)
            {
                return false;
            }

            // State is reset before the thread starts, so the worker never sees the results or
            // progress flag of a previous run.
            _deviceDetectionInProgress = true;
            _progressWasSend = false;
            _progressGuid = Guid.NewGuid();
            _results.Clear();
            _setting = settings;

            // The worker takes the caller's cultures, so the progress messages built from
            // resources on this thread are formatted in the caller's culture.
            var deviceDetectionThread = new Thread(DeviceDetectionThread)
            {
                CurrentCulture = CultureInfo.CurrentCulture,
                CurrentUICulture = CultureInfo.CurrentUICulture,
                Name = "DeviceDetection"
            };

            deviceDetectionThread.Start();

            return true;
        }

        /// <summary>
        ///     Cancels this instance.
        /// </summary>
        public void Cancel()
        {
            // Does nothing when no run is active; otherwise it asks the connector to stop
            // scanning.
            if (_deviceAccessConnector != null && _deviceDetectionInProgress)
            {
                _deviceAccessConnector.AbortScanning();
            }
        }

        private void DeviceDetectionThread()
        {
            /* fast return if no detection is needed */
            if (_setting.DeviceCommunicationType != DeviceCommunicationType.None &&
                _setting.CommunicationType != OnlineCommunicationType.CdiEthernet)
            {
                if (_setting.CommunicationType != OnlineCommunicationType.None)
                {
                    // use the setting as a result
                    this._results.Add(_setting);
                }

                RaiseDeviceDetectionFinished(DeviceDetectionState.Finished);
                return;
            }

            // CdiEthernet reaches this switch even with a known device type, so it is always
            // probed over Ethernet.
            switch (_setting.CommunicationType)
            {
                case OnlineCommunicationType.Ethernet: // the automatic Ethernet page
                case OnlineCommunicationType.EthernetDescription:
                case OnlineCommunicationType.EthernetSerialQuery:
                case OnlineCommunicationType.CdiEthernet:
                    DetectEthernetDevice();
                    break;
                case OnlineCommunicationType.Serial:
                case OnlineCommunicationType.SerialGpsType2:
                    DetectSerialDevice();
                    break;
                case OnlineCommunicationType.ReadwinUsb:
                case OnlineCommunicationType.ReadwinCableDownloadNew:
                case OnlineCommunicationType.ReadwinCableDownloadOld:
                    DetectUsbDevice();
                    break;
                // Example: communication type None together with an unknown device type ends with
                // Error and no results.
                default:
                    RaiseDeviceDetectionFinished(DeviceDetectionState.Error);
                    break;
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times", Justification = "Dispose checked")]
        private void DetectEthernetDevice()
        {
            // Ethernet probing needs a port; without one the run ends with Error and no results.
            if (!_setting.EthernetPort.HasValue)
            {
                RaiseDeviceDetectionFinished(DeviceDetectionState.Error);
                return;
            }

            IDeviceClient client = null;
            IDeviceInfo deviceInfo = null;
            try
            {
                bool canConnect = _deviceAccessConnector.CanConnectTCPDevice(
                    _setting.DeviceAddress,
                    _setting.EthernetServerAddress,
                    _setting.EthernetPort.Value,
                    out client,
                    out deviceInfo);

                // The probe connection is closed as soon as the check returns. The client is
                // disposed in the finally block on every path.
                if (client != null && client.IsConnected)
                {
                    client.CloseConnection();
                }

                if (!canConnect)
                {
                    RaiseDeviceDetectionFinished(DeviceDetectionState.Error);
                    return;
                }

                var communicationType = deviceInfo.DeviceType.MapDeviceCommunicationType(deviceInfo.DeviceSubType);
                // CheckLicenses has already raised the finished event when it fails, so the method
                // only returns here.
                if (!CheckLicenses(communicationType, deviceInfo.ManufacturerId))
                {
                    return;
                }

                // Devices with CDI readout get a setting built from port, server address, data
                // block and OPC port. Other devices get a setting built from the device address
                // and client identifier.
                if (DeviceCommunicationInfo.SupportsCdiReadout(communicationType))
                {
                    var result = new OnlineCommunicationSetting(
                        _setting.EthernetPort.Value,
                        _setting.EthernetServerAddress,
                        communicationType,
                        _setting.DataBlock,
                        _setting.OpcPort ?? DefaultNeuOpcPort);

                    _results.Add(result);
                }
                else
                {
                    var result = new OnlineCommunicationSetting(
                        _setting.DeviceAddress,
                        _setting.EthernetPort.Value,
                        _setting.EthernetServerAddress,
                        communicationType,
                        _setting.ClientIdentifier);

                    _results.Add(result);
                }

                RaiseDeviceDetectionFinished(DeviceDetectionState.Finished);
            }
            finally
            {
                if (client != null)
                {
                    client.Dispose();
                }
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times", Justification = "Dispose checked")]
        private void DetectSerialDevice()
        {
            IDeviceClient client = null;
            IDeviceInfo deviceInfo = null;
            try
            {
                // Results are built from the values the connector found on the client, such as
                // port, baud rate and timeout, not from the input setting.
                var canConnect = _deviceAccessConnector.CanConnectSerialDevice(
                    _setting.DeviceAddress,
                    out client,
                    out deviceInfo);
                if (!canConnect)
                {
                    RaiseDeviceDetectionFinished(DeviceDetectionState.Error);
                    return;
                }

                var communicationType = deviceInfo.DeviceType.MapDeviceCommunicationType(deviceInfo.DeviceSubType);
                if (!CheckLicenses(communicationType, deviceInfo.ManufacturerId))
                {
                    return;
                }

                if (client != null)
                {
                    // Both communication kinds are tested on their own. If the communication is
                    // neither of them, Finished is still raised, with an empty result list.
                    var cdiClient = client.Communication as CDISerialCommunication;
                    if (cdiClient != null)
                    {
                        // The CDI port is numeric and is turned into a name, for example 4 into
                        // "COM4".
                        OnlineCommunicationSetting result = OnlineCommunicationSetting.CreateCdiSerial(
                            cdiClient.DeviceAddress,
                            MapSerialPortNumberToName(cdiClient.ComPort),
                            cdiClient.BaudRate,
                            DefaultSerialCommunicationDataBits,
                            DefaultSerialCommunicationParity,
                            DefaultSerialCommunicationStopBits,
                            AdjustTimeoutRange(cdiClient.ReadTimeout),
                            communicationType,
                            _setting.DataBlock);

                        _results.Add(result);
                    }

                    var pcwClient = client.Communication as PCWSerialCommunication;
                    if (pcwClient != null)
                    {
                        OnlineCommunicationSetting result = OnlineCommunicationSetting.CreatePcwSerial(
                            pcwClient.DeviceAddress,
                            pcwClient.ComPort,
                            pcwClient.Baudrate,
                            pcwClient.DataBits,
                            pcwClient.Parity,
                            pcwClient.StopBits,
                            AdjustTimeoutRange(pcwClient.ReceiveTimeOut),
                            communicationType,
                            this._setting.ClientIdentifier);

                        _results.Add(result);
                    }

                    if (client.IsConnected)
                    {
                        client.CloseConnection();
                    }

                    // Disposing here and setting the variable to null keeps the finally block from
                    // disposing the client a second time.
                    client.Dispose();
                    client = null;
                }

                RaiseDeviceDetectionFinished(DeviceDetectionState.Finished);
            }
            finally
            {
                if (client != null)
                {
                    client.Dispose();
                }
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times", Justification = "Dispose checked")]
        private void DetectUsbDevice()
        {
            IDeviceClient client = null;
            try
            {
                // The connector returns the list of found devices and may also return a connected
                // client through the out parameter.
                var foundDevices = this._deviceAccessConnector.GetAllConnectedUSBDevices(out client);
                if (foundDevices == null || foundDevices.Count == 0)
                {
                    RaiseDeviceDetectionFinished(DeviceDetectionState.Error);
                    return;
                }

                var deviceFoundDedected = false;
                if (client != null)
                {
                    var pcwClient = client.Communication as PCWSerialCommunication;
                    if (pcwClient != null)
                    {
                        // this type doesn't match the identification query required to get the exact type
                        deviceFoundDedected = true;

                        // For a PCW client, the type comes from the client's device keys while the
                        // manufacturer and tag come from the first listed device. Only one result
                        // is produced, however many devices were listed.
                        var communicationType = client.DeviceKey.MapDeviceCommunicationType(client.DeviceSubKey);

                        DeviceInfoBase firstFoundDevice = foundDevices[0];
                        var manufacturerId = firstFoundDevice.ManufacturerId;
                        if (!this.CheckLicenses(communicationType, manufacturerId))
                        {
                            return;
                        }

                        OnlineCommunicationSetting result = new OnlineCommunicationSetting(
                            pcwClient.DeviceAddress,
                            pcwClient.ComPort,
                            AdjustTimeoutRange(pcwClient.ReceiveTimeOut),
                            communicationType,
                            this._setting.ClientIdentifier);

                        result.DeviceTag = firstFoundDevice.Tag;

                        this._results.Add(result);
                    }

                    if (client.IsConnected)
                    {
                        client.CloseConnection();
                    }
                }

                // Without a PCW client, each listed device yields one result.
                if (!deviceFoundDedected)
                {
                    foreach (var foundDevice in foundDevices)
                    {
                        var communicationType =
                            foundDevice.DeviceType.MapDeviceCommunicationType(foundDevice.DeviceSubType);

                        OnlineCommunicationSetting result;
                        // CDI-readout devices are addressed by tag and serial, together with the
                        // input data block. Others use the input device address and client
                        // identifier. The tag is recorded in both cases.
                        if (DeviceCommunicationInfo.SupportsCdiReadout(communicationType))
                        {
                            result = new OnlineCommunicationSetting(
                                foundDevice.Tag,
                                foundDevice.Serial,
                                communicationType,
                                this._setting.DataBlock);
                            result.DeviceTag = foundDevice.Tag;
                        }
                        else
                        {
                            result = new OnlineCommunicationSetting(
                                this._setting.DeviceAddress,
                                communicationType,
                                this._setting.ClientIdentifier);
                            result.DeviceTag = foundDevice.Tag;
                        }

                        this._results.Add(result);
                    }
                }

                RaiseDeviceDetectionFinished(DeviceDetectionState.Finished);
            }
            finally
            {
                if (client != null)
                {
                    client.Dispose();
                }
            }
        }

        /// <summary>
        /// Maps the communication type back to a device type. A device that fails the whitelist
        /// check for its type and manufacturer ends the run with Error. A license giving less than
        /// full access ends it with NotAuthorized. On failure it raises the finished event itself,
        /// so callers must return without raising it again.
        /// </summary>
        private bool CheckLicenses(
            DeviceCommunicationType deviceCommunicationType,
            int manufacturerId)
        {
            DeviceType deviceType = deviceCommunicationType.MapDeviceCommunicationType();
            if (!DeviceLicenseInfo.IsDeviceSupportedByWhitelist(deviceType, manufacturerId))
            {
                RaiseDeviceDetectionFinished(DeviceDetectionState.Error);
                return false;
            }

            if (DeviceLicenseInfo.DeviceAccessLevel(this._licensing.CurrentLicense, deviceType) !=
                AccessLevel.FullAccess)
            {
                this.RaiseDeviceDetectionFinished(DeviceDetectionState.NotAuthorized);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Raised on whatever thread the connector scans on; the handler only builds the event and
        /// posts it to the captured context.
        /// </summary>
        private void OnDeviceAccessConnectorOnComPortScanProgress(object sender, ComPortProgressEventArgs args)
        {
            // set flag
            _progressWasSend = true;

            // The message shows the port and baud rate being tried, using a format taken from the
            // resources.
            var message = string.Format(
                CultureInfo.CurrentCulture,
                Jalvirio.Fdm.Common.Resources.DeviceManagement.Resources.Str_SerialPortScanning,
                args.CurrentPort,
                args.CurrentBaudRate);
            // Copying the delegate first keeps a handler removed between the null check and the
            // call from causing a null invocation.
            var onProgress = Progress;
            if (onProgress != null)
            {
                // Progress stays at a fixed 50 in marquee mode, so the display animates instead of
                // showing a real percentage.
                var eventArgs = new ProgressEventArgs(50, _progressGuid)
                {
                    EnableMarqueMode = true, InformationText = message
                };
                _synchronizationContext.Post(_ => onProgress(this, eventArgs), null);
            }
        }

        private void RaiseDeviceDetectionFinished(DeviceDetectionState state)
        {
            // Closes the marquee with a 100% non-marquee event, but only if scan progress was
            // shown during this run.
            if (_progressWasSend)
            {
                var onProgress = Progress;
                if (onProgress != null)
                {
                    var eventArgs = new ProgressEventArgs(100, _progressGuid)
                    {
                        EnableMarqueMode = false
                    };
                    _synchronizationContext.Post(_ => onProgress(this, eventArgs), null);
                }
            }

            var onDetectionFinished = DetectionFinished;
            if (onDetectionFinished != null)
            {
                // The finished event carries the results gathered so far together with the final
                // state, which is Finished, Error or NotAuthorized.
                var args = new SerialDeviceAutoDetectionEventArgs(_results, state);
                _synchronizationContext.Post(_ => onDetectionFinished(this, args), null);
            }

            // Because the events are only posted, the flag can already be false before the
            // handlers run, so a handler may start a new run.
            _deviceDetectionInProgress = false;
        }

        /// <summary>
        ///     Maps the serial port number to the string name (e.g. from 4 to COM4).
        /// </summary>
        /// <param name="number">The number.</param>
        /// <returns>The com port name</returns>
        private static string MapSerialPortNumberToName(int number)
        {
            // Invariant culture keeps the port name free of culture-specific digit formatting.
            return string.Format(CultureInfo.InvariantCulture, "COM{0}", number);
        }

        /// <summary>
        /// Clamps a timeout into the allowed range. Example: 50 becomes 100, 20000000 becomes
        /// 10000000, and 5000 stays 5000.
        /// </summary>
        private int AdjustTimeoutRange(int timeout)
        {
            if (timeout < MIN_TIME_OUT)
            {
                return MIN_TIME_OUT;
            }

            if (MAX_TIME_OUT < timeout)
            {
                return MAX_TIME_OUT;
            }

            return timeout;
        }
    }
}
