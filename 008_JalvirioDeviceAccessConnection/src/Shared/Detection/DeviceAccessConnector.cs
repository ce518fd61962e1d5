/*
 * Probes for a measuring device over TCP, serial ports or USB and, on success, returns a client
 * that is ready to use along with an info record describing the device. Each CanConnect entry
 * point clears the abort flag, tries the PCW protocol before the CDI protocol, and turns any
 * exception into a logged false result. Both protocols go through an IsDeviceAccessInfoValid
 * overload: it connects, builds the info with GetDeviceInfo, then builds the client with
 * GetDeviceClient keyed on the info's DeviceType. A null result or an abort at any of those steps
 * disconnects and reports failure. The shared isAborted flag is read between steps, and
 * AbortScanning is not synchronized, so another thread can stop a scan while a synchronized probe
 * holds the instance lock.
 */
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Detection;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Communication.PCW.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Probenehmer;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Parameter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Parameter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Jalvirio.DeviceAccess.Connection.Shared.Parameter;
using Jalvirio.DeviceAccess.Transport.Serial;
using Jalvirio.DeviceAccess.Transport.USB;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using EcographCommands = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Commands;
using EcographACommands = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands;
using EcographCCommands = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands;
using EcographTCommands = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Commands;
using MemographCommands = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Commands;
using MemographMCommands = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Commands;
using MemographSCommands = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Commands;

namespace Jalvirio.DeviceAccess.Connection.Shared.Detection
{
    /// <summary>
    /// Keeps no reference to the communication objects or clients it creates; once one is returned
    /// through an out parameter, it is the caller's.
    /// </summary>
    public class DeviceAccessConnector : IDisposable
    {
        #region Events & Delegates

        /// <summary>
        /// Raised for each port and baud rate pair before that pair is tested, with the second
        /// argument false. It is raised again with true when opening the port is refused. Handlers
        /// run on the scanning thread.
        /// </summary>
        public event EventHandler<ComPortProgressEventArgs> OnComPortScanProgress;

        #endregion

        #region Variables & Properties

        /// <summary>
        /// GUID string for the PCW USB interface. It is used with the vendor and product ids below
        /// both to browse for interfaces and to build USBSettings.
        /// </summary>
        private const String PcwEndpointProtocol = "bc5cec40-12ae-4643-aa80-c8fea490018e";
        private const int PcwUsbVendorId = 261;
        private const int PcwUsbProductId = 5962;

        readonly Jalvirio.Shared.Logging.EventLogger Logger = Jalvirio.Shared.Logging.EventLogger.Instance;
        /// <summary>
        /// Tried for each serial port from fastest to slowest; the first rate at which a tester
        /// answers ends the scan. With three ports, up to 21 port and rate pairs are tried.
        /// </summary>
        readonly int[] Baudrates = new int[] { 115200, 57600, 38400, 19200, 9600, 4800, 2400 };
        /// <summary>
        /// Set by AbortScanning and cleared at the start of each public CanConnect call; the
        /// scanning loops and both IsDeviceAccessInfoValid overloads read it between steps.
        /// </summary>
        private bool isAborted = false;
        private bool isDisposed = false;

        #endregion

        #region Public Methods

        public DeviceAccessConnector()
        {
        }

        /// <summary>
        /// Runs the same cleanup as Dispose with disposing false; if Dispose already ran, the
        /// isDisposed check makes it return at once.
        /// </summary>
        ~DeviceAccessConnector()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Synchronized so that an explicit call and a finalizer call cannot both get past the
        /// isDisposed check. Any exception during cleanup is swallowed, so disposal never throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed == true) { return; }
            isDisposed = true;

            try
            {
                this.RemoveAllEventHandlers();
                GC.Collect();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Returns true with client and info set when a device answers at the address. It returns
        /// false for an empty address, no ping reply, no protocol match, or any exception, which is
        /// logged. Only the PCW probe uses deviceAddress; the CDI probe ignores it. On success the
        /// connection stays open inside the returned client.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool CanConnectTCPDevice(byte deviceAddress, String ipAddress, int port, out IDeviceClient client, out IDeviceInfo info)
        {
            client = null;
            info = null;

            if (string.IsNullOrEmpty(ipAddress) == true) { return false; }

            try
            {
                this.isAborted = false;
                ipAddress = Regex.IsMatch(ipAddress, @"^[0-9]+(\.[0-9]+){3}$") ? Regex.Replace(ipAddress, @"0*([0-9]+)", "$1") : ipAddress;
                // Three attempts with a 1000 ms timeout each, so an unreachable host costs about
                // three seconds before any protocol is tried.
                if (this.Ping(ipAddress, 3) == false) { return false; }

                // PCW Ethernet is tried first with its longer timeouts; CDI Ethernet is only tried
                // when PCW finds nothing.
                if (IsPcwEthernetDevice(ipAddress, port, deviceAddress, out client, out info) == true) { return true; }
                if (IsCdiEthernetDevice(ipAddress, port, out client, out info) == true) { return true; }
            }
            catch (DeviceCommunicationException dex)
            {
                this.Logger.Error(String.Format("CanConnectTCPDevice Error. Message: {0}", dex));
            }
            catch (DeviceClientException dex)
            {
                this.Logger.Error(String.Format("CanConnectTCPDevice Error. Message: {0}", dex));
            }
            catch (Exception ex)
            {
                this.Logger.Error(String.Format("CanConnectTCPDevice Error. Message: {0}", ex.Message));
            }
            // Reached after every logged exception and after both protocols fail; client and info
            // are then null unless a probe left info set before throwing.
            return false;
        }

        /// <summary>
        /// Scans serial ports in the order the system reports them, through the four-argument
        /// overload. This wrapper adds the lock, the reset of the abort flag and the logging.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool CanConnectSerialDevice(byte deviceAddress, out IDeviceClient client, out IDeviceInfo info)
        {
            client = null;
            info = null;

            try
            {
                //Connect über COM-Port
                this.isAborted = false;
                // Returns whatever the scan returns. A tester hit that then fails validation still
                // ends the scan with false.
                return this.CanConnectSerialDevice(deviceAddress, out client, out info, isReversePortOrder: false);
            }
            catch (DeviceCommunicationException dex)
            {
                this.Logger.Error(String.Format("CanConnectSerialDevice Error. Message: {0}", dex));
            }
            catch (DeviceClientException dex)
            {
                this.Logger.Error(String.Format("CanConnectSerialDevice Error. Message: {0}", dex));
            }
            catch (Exception ex)
            {
                this.Logger.Error(String.Format("CanConnectSerialDevice Error. Message: {0}", ex.Message));
            }
            return false;
        }


        /// <summary>
        /// Tries every PCW USB interface that matches the vendor and product ids first, then every
        /// detected CDI USB device. The first one whose info and client both come up is returned,
        /// still connected.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool CanConnectUSBDevice(byte deviceAddress, out IDeviceClient client, out IDeviceInfo info)
        {
            client = null;
            info = null;
            try
            {
                //Connect über CDI-USB-Schnittstelle
                this.isAborted = false;
                // Each helper resets client and info on entry, so a failed PCW attempt does not
                // leak partial results into the CDI attempt.
                if (this.IsPcwUsbDevice(deviceAddress, out client, out info) == true) { return true; }
                if (this.IsCdiUsbDevice(deviceAddress, out client, out info) == true) { return true; }
            }
            catch (DeviceCommunicationException dex)
            {
                this.Logger.Error(String.Format("CanConnectUSBDevice Error. Message: {0}", dex));
            }
            catch (DeviceClientException dex)
            {
                this.Logger.Error(String.Format("CanConnectUSBDevice Error. Message: {0}", dex));
            }
            catch (Exception ex)
            {
                this.Logger.Error(String.Format("CanConnectUSBDevice Error. Message: {0}", ex.Message));
            }
            return false;
        }

        /// <summary>
        /// Collects info records for CDI and PCW USB devices and chooses the return shape by how
        /// many were found. With none, it falls back to a serial scan in reverse port order at
        /// address 1. With exactly one, it reconnects to that device and also returns a connected
        /// client. With several, it returns the list with client null. Unlike the CanConnect
        /// methods, it leaves isAborted as it is, so an earlier AbortScanning call still cuts this
        /// browse short.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public List<DeviceInfoBase> GetAllConnectedUSBDevices(out IDeviceClient client)
        {
            List<DeviceInfoBase> devices = new List<DeviceInfoBase>();
            client = null;

            try
            {
                // The CDI list comes straight from the USB browser; unlike the PCW entries below,
                // these entries are not connected to or probed first.
                List<DeviceInfoBase> cdiDevices = this.GetCdiUSBDevices();
                devices.AddRange(cdiDevices);

                // Receives the path of the last PCW interface GetPcwUSBDevices tried. It is used
                // to rebuild USB settings when the single device found is a PCW one.
                String pcwUsbPath;
                List<DeviceInfoBase> pcwDevices = this.GetPcwUSBDevices(out pcwUsbPath);
                devices.AddRange(pcwDevices);

                if (devices.Count <= 0)
                {
                    // On success, the serial fallback returns a one-element list whose client is
                    // still connected; on failure, the empty list falls through to the final
                    // return.
                    if (this.CanConnectSerialDevice(1, out client, out IDeviceInfo info, isReversePortOrder: true) == true)
                    {
                        return new List<DeviceInfoBase>() { info as DeviceInfoBase };
                    }
                }
                else if (devices.Count == 1)
                {
                    // With exactly one device, a non-empty CDI list shows that the device is the
                    // CDI one; otherwise it came from the PCW list.
                    if (cdiDevices.Count > 0)
                    {
                        // Reopens the CDI device by its Tag and Serial with a 200 ms timeout. The
                        // fresh info from the device replaces the browsed record in the returned
                        // list.
                        if (this.IsDeviceAccessInfoValid(new CDIUSBCommunication(devices[0].Tag, devices[0].Serial), 200, out client, out IDeviceInfo cdiInfo) == true)
                        {
                            return new List<DeviceInfoBase>() { cdiInfo as DeviceInfoBase };
                        }
                    }
                    else
                    {
                        //Create settings
                        var usbSettings = new USBSettings(new Guid(PcwEndpointProtocol), PcwUsbVendorId, PcwUsbProductId, pcwUsbPath);
                        // Builds new USB settings from the remembered path. canDisconnect is false
                        // so the client handed back keeps an open connection.
                        if (this.IsDeviceAccessInfoValid(
                           new PCWUSBCommunication(PcwEndpointProtocol, PcwUsbVendorId, PcwUsbProductId, 1, false) { Settings = usbSettings },
                           200,
                           200,
                           out client,
                           out IDeviceInfo pcwInfo,
                           canDisconnect: false) == true)
                        {
                            return new List<DeviceInfoBase>() { pcwInfo as DeviceInfoBase };
                        }
                    }
                }
            }
            catch (DeviceCommunicationException dex)
            {
                this.Logger.Error(String.Format("GetAllConnectedUSBDevices Error. Message: {0}", dex));
            }
            catch (DeviceClientException dex)
            {
                this.Logger.Error(String.Format("GetAllConnectedUSBDevices Error. Message: {0}", dex));
            }
            catch (Exception ex)
            {
                this.Logger.Error(String.Format("GetAllConnectedUSBDevices Error. Message: {0}", ex.Message));
            }

            // Reached with several devices, when reconnecting to the only device fails, or after
            // an exception. Each of these cases returns the gathered info records with client
            // null.
            return devices;
        }

        /// <summary>
        /// Only sets the flag; running loops notice it at their next check, and the next CanConnect
        /// call clears it.
        /// </summary>
        public void AbortScanning() { this.isAborted = true; }

        #endregion

        #region Private PCW

        /// <summary>
        /// Fully validates each matching interface with 200 ms timeouts and disconnects after each
        /// success, so only the info records are kept and the clients built during validation are
        /// dropped. On abort it returns the records gathered so far.
        /// </summary>
        private List<DeviceInfoBase> GetPcwUSBDevices(out String lastPcwUsbPath)
        {
            lastPcwUsbPath = null;
            var devices = new List<DeviceInfoBase>();

            List<USBSettings> pcwInterfaces = USBChannel.BrowseDevices(new Guid(PcwEndpointProtocol), PcwUsbVendorId, PcwUsbProductId);
            for (int i = 0; i < pcwInterfaces.Count; i++)
            {
                if (this.isAborted == true) { return devices; }

                var communication = new PCWUSBCommunication(PcwEndpointProtocol, PcwUsbVendorId, PcwUsbProductId, 1) { Settings = pcwInterfaces[i] };
                // Set before validation, so the path is recorded even for an interface that then
                // fails.
                lastPcwUsbPath = pcwInterfaces[i].Path;
                if (this.IsDeviceAccessInfoValid(communication, 200, 200, out IDeviceClient client, out IDeviceInfo info, canDisconnect: true) == true)
                {
                    devices.Add(info as DeviceInfoBase);
                }
            }
            return devices;
        }

        /// <summary>
        /// Swaps in probe settings so that a silent device fails fast: logging off, one send
        /// attempt, no retry wait, and the given timeouts. The finally block restores retries, wait
        /// and timeouts even on success, so the returned client works with the communication's own
        /// settings. LogEvents ends as true whatever it was before. On success the connection stays
        /// open unless canDisconnect is true.
        /// </summary>
        private bool IsDeviceAccessInfoValid(PCWCommunicationBase communication, int receiveTimeOut, int sendTimeOut, out IDeviceClient client, out IDeviceInfo info, bool canDisconnect = false)
        {
            client = null;
            info = null;
            if (communication is null) { return false; }
            int waitBeforeRetry = communication.WaitBeforeRetry;
            int sendRetryCount = communication.SendRetryCount;
            var receiveTimeOutTemp = communication.ReceiveTimeOut;
            var sendTimeOutTemp = communication.SendTimeOut;
            try
            {
                communication.LogEvents = false;
                communication.SendRetryCount = 1;
                communication.WaitBeforeRetry = 0;
                communication.ReceiveTimeOut = receiveTimeOut;
                communication.SendTimeOut = sendTimeOut;
                // Checked before Connect, so an abort set between interfaces stops before another
                // port is opened.
                if (this.isAborted == true) { return false; }

                if (communication.Connect() == true)
                {
                    if (this.isAborted == true) { return false; }
                    info = this.GetDeviceInfo(communication);
                    // Any failure after connecting disconnects before returning, so a half-probed
                    // connection is not left open.
                    if (info is null || this.isAborted == true)
                    {
                        communication.Disconnect();
                        return false;
                    }

                    // GetDeviceClient throws ArgumentOutOfRangeException for an unmapped device
                    // type. The catch below handles that like any other failure: it disconnects
                    // and returns false, with info possibly already set.
                    client = this.GetDeviceClient(communication, info);
                    if (client is null || this.isAborted == true)
                    {
                        communication.Disconnect();
                        return false;
                    }

                    if (canDisconnect == true) { communication.Disconnect(); }
                    return true;
                }
            }
            catch (Exception)
            {
                // Disconnects only if still connected. The out values may hold partial results
                // here, so callers go by the return value alone.
                if (communication.IsConnected == true) { communication.Disconnect(); }
            }
            finally
            {
                communication.LogEvents = true;
                communication.SendRetryCount = sendRetryCount;
                communication.WaitBeforeRetry = waitBeforeRetry;
                communication.ReceiveTimeOut = receiveTimeOutTemp;
                communication.SendTimeOut = sendTimeOutTemp;
            }

            return false;
        }

        /// <summary>
        /// Reuses one communication object across all browsed interfaces, swapping only its
        /// Settings. The first interface that validates with 500 ms timeouts stays connected and is
        /// returned.
        /// </summary>
        private bool IsPcwUsbDevice(byte deviceAddress, out IDeviceClient client, out IDeviceInfo info)
        {
            client = null;
            info = null;
            var pcwCommunication = new PCWUSBCommunication(PcwEndpointProtocol, PcwUsbVendorId, PcwUsbProductId, deviceAddress, false) { DeviceAddress = deviceAddress };
            var pcwInterfaces = pcwCommunication.BrowseDevices();
            // No interfaces, or a null browse result, means no PCW USB device, and the CDI USB
            // probe runs next.
            if (pcwInterfaces is null || pcwInterfaces.Count <= 0) { return false; }

            foreach (var pcwInterface in pcwInterfaces)
            {
                if (this.isAborted == true) { return false; }

                pcwCommunication.Settings = pcwInterface;


                if (this.IsDeviceAccessInfoValid(pcwCommunication, 500, 500, out client, out info, canDisconnect: false) == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses a 3500 ms receive and 2000 ms send timeout, longer than the USB and serial probes.
        /// The connection stays open on success.
        /// </summary>
        Boolean IsPcwEthernetDevice(String address, int port, byte deviceAddress, out IDeviceClient client, out IDeviceInfo info)
        {
            client = null;
            info = null;
            PCWEthernetCommunication communication = new PCWEthernetCommunication(address, port, deviceAddress, false);
            return this.IsDeviceAccessInfoValid(communication, 3500, 2000, out client, out info, canDisconnect: false);
        }

        /// <summary>
        /// Writes the two bytes 0x04 0x24 unpacked, waits 200 ms, then reads the V7049 reply. The
        /// program id is the eight characters after the reply's first character, and it selects
        /// which family reader builds the info. Returns null for a short or unexpected reply, an
        /// unknown program, or any exception; the caller then disconnects.
        /// </summary>
        private IDeviceInfo GetDeviceInfo(PCWCommunicationBase communication)
        {
            if (communication is null) { return null; }
            try
            {

                communication.WriteUnpackedBytes(new byte[] { 0x04, 0x24 }, 1);
                Thread.Sleep(200);
                String vCmdValue = communication.ReadQuietAndOnce("V7049");
                // A reply that is exactly "9" is not taken as the answer; the query is sent once
                // more and the second reply is used.
                if (string.IsNullOrEmpty(vCmdValue) == false && vCmdValue.Length == 1 && vCmdValue[0] == '9')
                {
                    vCmdValue = communication.ReadQuietAndOnce("V7049");
                }
                // The reply must be at least ten characters and start with one of the six accepted
                // characters. For example, "0ABCDEFGHx" passes and yields the program "ABCDEFGH";
                // a nine-character reply is rejected.
                if (string.IsNullOrEmpty(vCmdValue) == true || vCmdValue.Length <= 9 || (vCmdValue[0] != '0' && vCmdValue[0] != '2' && vCmdValue[0] != 'R' && vCmdValue[0] != 'S' && vCmdValue[0] != 'X' && vCmdValue[0] != 'T'))
                {
                    return null;
                }

                String program = vCmdValue.Substring(1, 8);
                // The family checks run in this order and the first match wins; a program that
                // matches none falls out of the chain to null.
                if (JalvirioDeviceIdentifier.IsEcograph(program) == true)
                {
                    return this.GetEcographInfo(vCmdValue, program, communication);
                }
                else if (JalvirioDeviceIdentifier.IsEcographA(program) == true)
                {
                    return this.GetEcographAInfo(vCmdValue, program, communication);
                }
                else if (JalvirioDeviceIdentifier.IsEcographC(program) == true)
                {
                    return this.GetEcographCInfo(vCmdValue, program, communication);
                }
                else if (JalvirioDeviceIdentifier.IsEcographT(program) == true)
                {
                    return this.GetEcographTInfo(vCmdValue, program, communication);
                }
                else if (JalvirioDeviceIdentifier.IsMemograph(program) == true)
                {
                    return this.GetMemographInfo(vCmdValue, program, communication);
                }
                else if (JalvirioDeviceIdentifier.IsMemographS(program) == true)
                {
                    return this.GetMemographSInfo(vCmdValue, program, communication);
                }
                else if (JalvirioDeviceIdentifier.IsMemographM(program) == true)
                {
                    return this.GetMemographMInfo(vCmdValue, program, communication);
                }

            }
            catch (Exception ex) { }
            // Also reached when no family matches, so an unrecognised program is handled like a
            // failed read.
            return null;
        }

        /// <summary>
        /// Reads the tag with the TAG command and takes the serial from the V reply's CpuNr. The
        /// subtype comes from the program id through MemographMConfiguration. Version is left as an
        /// empty Version, and ManufacturerId is not set on this path.
        /// </summary>
        private IDeviceInfo GetMemographMInfo(String vCmdValue, String program, PCWCommunicationBase communication)
        {
            String value = communication.Read("TAG");
            MemographMCommands.TagCmdValue tag = new MemographMCommands.TagCmdValue(value);
            MemographMCommands.VCmdValue v = new MemographMCommands.VCmdValue(vCmdValue);

            var info = new DeviceInfoBase()
            {
                Name = program,
                Tag = tag.Tag,
                Serial = v.CpuNr,
                Version = new Version(),
                DeviceClient = typeof(MemographMClient),
                DeviceFamily = DeviceClientBase.DeviceFamilyKeys.Recorder,
                DeviceType = DeviceClientBase.DeviceTypeKeys.MemographM,
                DeviceSubType = MemographMConfiguration.GetSubType(program),
                Options = v.Options.AsString
            };
            return info;
        }
        /// <summary>
        /// Same shape as the other recorder readers: the tag comes from the "R10000;0" string
        /// reply, the serial and options come from the V reply, and the subtype is None.
        /// </summary>
        private IDeviceInfo GetMemographSInfo(String vCmdValue, String program, PCWCommunicationBase communication)
        {
            String value = communication.Read("R10000;0");
            MemographSCommands.TagCmdValue tag = new MemographSCommands.TagCmdValue(value);
            MemographSCommands.VCmdValue v = new MemographSCommands.VCmdValue(vCmdValue);

            var info = new DeviceInfoBase()
            {
                Name = program,
                Tag = tag.Tag,
                Serial = v.CpuNr,
                Version = new Version(),
                DeviceClient = typeof(MemographSClient),
                DeviceFamily = DeviceClientBase.DeviceFamilyKeys.Recorder,
                DeviceType = DeviceClientBase.DeviceTypeKeys.MemographS,
                DeviceSubType = DeviceClientBase.DeviceSubTypeKeys.None,
                Options = v.Options.AsString
            };
            return info;
        }
        /// <summary>
        /// The tag comes from the "R1000" string reply; otherwise this matches the other recorder
        /// readers, with subtype None.
        /// </summary>
        private IDeviceInfo GetMemographInfo(String vCmdValue, String program, PCWCommunicationBase communication)
        {
            String value = communication.Read("R1000");
            MemographCommands.TagCmdValue tag = new MemographCommands.TagCmdValue(value);
            MemographCommands.VCmdValue v = new MemographCommands.VCmdValue(vCmdValue);

            var info = new DeviceInfoBase()
            {
                Name = program,
                Tag = tag.Tag,
                Serial = v.CpuNr,
                Version = new Version(),
                DeviceClient = typeof(MemographClient),
                DeviceFamily = DeviceClientBase.DeviceFamilyKeys.Recorder,
                DeviceType = DeviceClientBase.DeviceTypeKeys.Memograph,
                DeviceSubType = DeviceClientBase.DeviceSubTypeKeys.None,
                Options = v.Options.AsString
            };
            return info;
        }

        /// <summary>
        /// The tag comes from the "RU_NAME;0" string reply. The subtype is derived from the program
        /// id through EcographTConfiguration rather than being None.
        /// </summary>
        private IDeviceInfo GetEcographTInfo(String vCmdValue, String program, PCWCommunicationBase communication)
        {
            String value = communication.Read("RU_NAME;0");
            EcographTCommands.TagCmdValue tag = new EcographTCommands.TagCmdValue(value);
            EcographTCommands.VCmdValue v = new EcographTCommands.VCmdValue(vCmdValue);

            var info = new DeviceInfoBase()
            {
                Name = program,
                Tag = tag.Tag,
                Serial = v.CpuNr,
                Version = new Version(),
                DeviceClient = typeof(EcographTClient),
                DeviceFamily = DeviceClientBase.DeviceFamilyKeys.Recorder,
                DeviceType = DeviceClientBase.DeviceTypeKeys.EcographT,
                DeviceSubType = EcographTConfiguration.GetSubType(program),
                Options = v.Options.AsString
            };
            return info;
        }
        /// <summary>
        /// Sends "R10000;0" as bytes and parses the raw byte reply, unlike the string-based
        /// readers; the subtype is None.
        /// </summary>
        private IDeviceInfo GetEcographCInfo(String vCmdValue, String program, PCWCommunicationBase communication)
        {
            // Encoding.Default turns the command into bytes in the system's default encoding; for
            // this ASCII-only text the bytes match ASCII.
            Byte[] value = communication.Read(Encoding.Default.GetBytes("R10000;0"));
            EcographCCommands.TagCmdValue tag = new EcographCCommands.TagCmdValue(value);
            EcographCCommands.VCmdValue v = new EcographCCommands.VCmdValue(vCmdValue);

            var info = new DeviceInfoBase()
            {
                Name = program,
                Tag = tag.Tag,
                Serial = v.CpuNr,
                Version = new Version(),
                DeviceClient = typeof(EcographCClient),
                DeviceFamily = DeviceClientBase.DeviceFamilyKeys.Recorder,
                DeviceType = DeviceClientBase.DeviceTypeKeys.EcographC,
                DeviceSubType = DeviceClientBase.DeviceSubTypeKeys.None,
                Options = v.Options.AsString
            };
            return info;
        }
        /// <summary>
        /// Byte-based like the reader above, with its own command-value parsers; the subtype is
        /// None.
        /// </summary>
        private IDeviceInfo GetEcographAInfo(String vCmdValue, String program, PCWCommunicationBase communication)
        {
            Byte[] value = communication.Read(Encoding.Default.GetBytes("R10000;0"));
            EcographACommands.TagCmdValue tag = new EcographACommands.TagCmdValue(value);
            EcographACommands.VCmdValue v = new EcographACommands.VCmdValue(vCmdValue);

            var info = new DeviceInfoBase()
            {
                Name = program,
                Tag = tag.Tag,
                Serial = v.CpuNr,
                Version = new Version(),
                DeviceClient = typeof(EcographAClient),
                DeviceFamily = DeviceClientBase.DeviceFamilyKeys.Recorder,
                DeviceType = DeviceClientBase.DeviceTypeKeys.EcographA,
                DeviceSubType = DeviceClientBase.DeviceSubTypeKeys.None,
                Options = v.Options.AsString
            };
            return info;
        }
        /// <summary>
        /// Byte-based like the two readers above, with its own command-value parsers; the subtype
        /// is None.
        /// </summary>
        private IDeviceInfo GetEcographInfo(String vCmdValue, String program, PCWCommunicationBase communication)
        {
            Byte[] value = communication.Read(Encoding.Default.GetBytes("R10000;0"));
            EcographCommands.TagCmdValue tag = new EcographCommands.TagCmdValue(value);
            EcographCommands.VCmdValue v = new EcographCommands.VCmdValue(vCmdValue);

            var info = new DeviceInfoBase()
            {
                Name = program,
                Tag = tag.Tag,
                Serial = v.CpuNr,
                Version = new Version(),
                DeviceClient = typeof(EcographClient),
                DeviceFamily = DeviceClientBase.DeviceFamilyKeys.Recorder,
                DeviceType = DeviceClientBase.DeviceTypeKeys.Ecograph,
                DeviceSubType = DeviceClientBase.DeviceSubTypeKeys.None,
                Options = v.Options.AsString
            };
            return info;
        }

        #endregion

        #region Private CDI


        /// <summary>
        /// Returns the browser's CDI device list as is, without connecting to any entry.
        /// </summary>
        private List<DeviceInfoBase> GetCdiUSBDevices()
        {
            var browser = new USBDeviceBrowser();
            return browser.GetAllDevices(USBDeviceProtocol.CDI);
        }

        /// <summary>
        /// Swaps only the timeout and restores it in the finally block; logging and retries are
        /// left alone. On success the connection stays open inside the returned client. An
        /// ArgumentOutOfRangeException from GetDeviceClient lands in the catch and yields false.
        /// </summary>
        private bool IsDeviceAccessInfoValid(CDICommunicationBase communication, uint receiveTimeOut, out IDeviceClient client, out IDeviceInfo info)
        {
            client = null;
            info = null;
            if (communication is null) { return false; }
            var timeOutOld = communication.TimeOut;
            try
            {
                communication.TimeOut = receiveTimeOut;
                if (this.isAborted == true) { return false; }

                if (communication.Connect() == true)
                {
                    info = this.GetDeviceInfo(communication);
                    // The abort flag is checked only after GetDeviceInfo, so an abort set during
                    // Connect still lets one identity read run.
                    if (info is null || this.isAborted == true)
                    {
                        communication.Disconnect();
                        return false;
                    }

                    client = this.GetDeviceClient(communication, info);
                    if (client is null || this.isAborted == true)
                    {
                        communication.Disconnect();
                        return false;
                    }
                    return true;
                }
            }
            catch (Exception)
            {
            }
            finally { communication.TimeOut = timeOutOld; }
            return false;
        }

        /// <summary>
        /// Opens the port at 8N1 with 1000 ms read and write timeouts. baudRate is cast to the enum
        /// numerically, so the enum values have to equal the rates in Baudrates. The probe itself
        /// then uses 500 ms timeouts and leaves the connection open on success.
        /// </summary>
        private bool IsPcwSerialDevice(String portName, int baudRate, byte deviceAddress, out IDeviceClient client, out IDeviceInfo info)
        {
            client = null;
            info = null;
            SerialBasicSettings connection = new SerialBasicSettings()
            {
                PortName = portName,
                BaudRate = (SerialBasicSettings.BaudRateKeys)baudRate,
                Parity = Parity.None,
                DataBits = (SerialBasicSettings.DataBitKeys)8,
                StopBits = StopBits.One,
                ReadTimeout = 1000,
                WriteTimeout = 1000
            };
            PCWSerialCommunication communication = new PCWSerialCommunication(connection, deviceAddress);
            // Waits 300 ms before connecting; the tester has just closed the same port.
            Thread.Sleep(300);
            return this.IsDeviceAccessInfoValid(communication, 500, 500, out client, out info, canDisconnect: false);
        }

        /// <summary>
        /// Takes the port number from the characters after the first three, so "COM7" gives 7 and
        /// "COM12" gives 12. Names of three characters or fewer are rejected. Non-digit text there
        /// makes int.Parse throw, and the serial scan's inner catch then moves on to the next baud
        /// rate.
        /// </summary>
        private bool IsCdiSerialDevice(String portName, int baudRate, byte deviceAddress, out IDeviceClient client, out IDeviceInfo info)
        {
            client = null;
            info = null;
            if (string.IsNullOrEmpty(portName) == true || portName.Length <= 3) { return false; }

            Int32 serialNr = int.Parse(portName.Substring(3));
            CDISerialCommunication communication = new CDISerialCommunication(
                deviceAddress,
                serialNr,
                baudRate,
                false,
                false);
            return this.IsDeviceAccessInfoValid(communication, 500, out client, out info);
        }

        /// <summary>
        /// Walks the CDI USB detection list and connects to each device by tag and serial number
        /// with a 500 ms timeout; the first one that validates is returned, still connected.
        /// </summary>
        private bool IsCdiUsbDevice(byte deviceAddress, out IDeviceClient client, out IDeviceInfo info)
        {
            client = null;
            info = null;
            List<CDIDeviceIdentity> devices = USBDeviceDetection.GetAllDevices();
            foreach (CDIDeviceIdentity device in devices)
            {
                if (this.isAborted == true) { return false; }
                CDIUSBCommunication communication = new CDIUSBCommunication(device.Tag, device.SerialNumber);
                if (this.IsDeviceAccessInfoValid(communication, 500, out client, out info) == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The port is cast to ushort, so values above 65535 wrap, for example 65536 becomes 0. The
        /// CDI probe uses a 1500 ms timeout.
        /// </summary>
        private bool IsCdiEthernetDevice(String address, int port, out IDeviceClient client, out IDeviceInfo info)
        {
            CDIEthernetCommunication communication = new CDIEthernetCommunication(address, (ushort)port);
            return this.IsDeviceAccessInfoValid(communication, 1500, out client, out info);
        }

        /// <summary>
        /// Reads the device identity and dispatches on its module id to one of three parameter
        /// readers; any other id returns null. The result is rebuilt as a plain DeviceInfoBase
        /// carrying ManufacturerId, so callers never see the family-specific subclass, and Options
        /// is not copied.
        /// </summary>
        private IDeviceInfo GetDeviceInfo(CDICommunicationBase communication)
        {
            if (communication is null) { return null; }
            try
            {
                CDIDeviceIdentity deviceIdentity = (new DeviceIdentParameter(communication)).Identity;
                if (deviceIdentity is null) { return null; }

                DeviceInfoBase dBase = null;
                ushort manufactorId = 0;
                // The first three cases are raw module ids grouped with the data-manager reader;
                // the others use named CDIModuleIds values.
                switch ((int)deviceIdentity.ModuleId)
                {
                    //Datamanager:
                    case 24:
                    case 25:
                    case 27:
                        dBase = this.GetDataManagerInfoBase(communication, deviceIdentity, out manufactorId);
                        break;

                    //RSxx:
                    case (int)CDIModuleIds.EcographT_RSG35:
                    case (int)CDIModuleIds.MemographM_RSG45:
                        dBase = this.GetRecorderInfoBase(communication, deviceIdentity, out manufactorId);
                        break;

                    //Liquisystem:
                    case (int)CDIModuleIds.LiquilineCM44x:
                    case (int)CDIModuleIds.LiquistationCSFxx:
                    case (int)CDIModuleIds.LiquiportCSPxx:
                    case (int)CDIModuleIds.LiquilineCA80:
                        dBase = this.GetWelnevanLoggerInfoBase(communication, deviceIdentity, out manufactorId);
                        break;

                    default:
                        return null;
                }

                if (dBase is null) { return null; }
                return new DeviceInfoBase()
                {
                    Tag = dBase.Tag,
                    ManufacturerId = manufactorId,
                    Serial = dBase.Serial,
                    DeviceClient = dBase.DeviceClient,
                    DeviceType = dBase.DeviceType,
                    DeviceSubType = dBase.DeviceSubType,
                    Name = dBase.Name,
                    Version = dBase.Version
                };
            }
            catch (Exception) { }
            return null;
        }


        /// <summary>
        /// Builds the tag, serial, name and manufacturer parameter objects on the same
        /// communication and takes their property values; the manufacturer id goes out separately
        /// because RecorderDeviceInfo is constructed without it.
        /// </summary>
        private DeviceInfoBase GetRecorderInfoBase(CDICommunicationBase communication, CDIDeviceIdentity deviceIdentity, out ushort manufactoryId)
        {
            TagParam tag = new TagParam(communication);
            SerialParam serial = new SerialParam(communication);
            ENPParam deviceName = new ENPParam(communication);
            ENP_MFIDParam mid = new ENP_MFIDParam(communication);
            manufactoryId = mid.ManufactoryId;
            return new RecorderDeviceInfo(deviceIdentity, tag.Tag, serial.Serial, deviceName.DeviceName);
        }

        /// <summary>
        /// Reads the same four values through the LiquiSeries parameter types, then maps the module
        /// id to a subtype. Dispatch only sends the four listed ids here, so the None default is
        /// only a fallback.
        /// </summary>
        private DeviceInfoBase GetWelnevanLoggerInfoBase(CDICommunicationBase communication, CDIDeviceIdentity deviceIdentity, out ushort manufactoryId)
        {
            LiquiSeries_DeviceTagParam tag = new LiquiSeries_DeviceTagParam(communication);
            LiquiSeries_SerialNumberParam serial = new LiquiSeries_SerialNumberParam(communication);
            LiquiSeries_DeviceNameParam deviceName = new LiquiSeries_DeviceNameParam(communication);
            LiquiSeries_ManufactorIdParam mfid = new LiquiSeries_ManufactorIdParam(communication);
            manufactoryId = mfid.ManufactoryId;

            DeviceClientBase.DeviceSubTypeKeys deviceSubType = DeviceClientBase.DeviceSubTypeKeys.None;
            switch (deviceIdentity.ModuleId)
            {
                case CDIModuleIds.LiquilineCA80: deviceSubType = DeviceClientBase.DeviceSubTypeKeys.LiquisystemCA80; break;
                case CDIModuleIds.LiquilineCM44x: deviceSubType = DeviceClientBase.DeviceSubTypeKeys.LiquilineCM44; break;
                case CDIModuleIds.LiquiportCSPxx: deviceSubType = DeviceClientBase.DeviceSubTypeKeys.LiquiPort; break;
                case CDIModuleIds.LiquistationCSFxx: deviceSubType = DeviceClientBase.DeviceSubTypeKeys.Liquistation; break;
                default: break;
            }

            return new WelnevanLoggerDeviceInfo(deviceIdentity, tag.Tag, serial.Serial, deviceName.DeviceName)
            {
                DeviceSubType = deviceSubType
            };
        }


        /// <summary>
        /// Uses the UTF8 parameter variants for tag, serial and name; the manufacturer id goes out
        /// separately, as in the other readers.
        /// </summary>
        private DeviceInfoBase GetDataManagerInfoBase(CDICommunicationBase communication, CDIDeviceIdentity deviceIdentity, out ushort manufactoryId)
        {
            UTF8TagParameter tag = new UTF8TagParameter(communication);
            UTF8SerialParameter serial = new UTF8SerialParameter(communication);
            UTF8ENPParameter deviceName = new UTF8ENPParameter(communication);
            DeviceENP_MFIDParameter mid = new DeviceENP_MFIDParameter(communication);
            manufactoryId = mid.ManufactoryId;
            return new DataManagerDeviceInfo(deviceIdentity, tag.Tag, serial.Serial, deviceName.DeviceName);
        }

        /// <summary>
        /// Sends up to count echo requests, each with a 32-byte payload, DontFragment set and a
        /// 1000 ms timeout, and stops at the first Success. A PingException from Send, for example
        /// for an unresolvable host name, propagates to CanConnectTCPDevice's general catch.
        /// </summary>
        private bool Ping(String ip, int count)
        {
            Ping ping = new Ping();
            PingOptions options = new PingOptions() { DontFragment = true };

            byte[] data = Encoding.ASCII.GetBytes(new String('a', 32));
            for (int i = 0; i < count; i++)
            {
                PingReply reply = ping.Send(ip, 1000, data, options);
                if (reply is null == false && reply.Status == IPStatus.Success)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Private SERIAL

        /// <summary>
        /// Public but neither synchronized nor clearing isAborted; the wrappers above do both. For
        /// each port and each rate, it tries CDI at address 0, then CDI at deviceAddress when that
        /// is above 0, then PCW at deviceAddress. The first tester hit hands over to full
        /// validation, and that result ends the whole scan.
        /// </summary>
        public bool CanConnectSerialDevice(byte deviceAddress, out IDeviceClient client, out IDeviceInfo info, bool isReversePortOrder)
        {
            client = null;
            info = null;
            try
            {

                CDISerialPortTester CDITester = new CDISerialPortTester();
                PCWSerialPortTester PCWTester = new PCWSerialPortTester();

                // Reverse order is requested only by the USB fallback; the plain serial entry
                // point keeps the system's order.
                String[] ports = isReversePortOrder == true ? SerialPort.GetPortNames().Reverse() : SerialPort.GetPortNames();
                if (ports is null) { return false; }
                foreach (var port in ports)
                {
                    foreach (var baudrate in this.Baudrates)
                    {
                        if (this.isAborted == true) { return false; }
                        SerialPort serialPort = null;
                        try
                        {
                            serialPort = new SerialPort(port, baudrate, Parity.None, 8, StopBits.One);
                            this.FireComPortScanEvent(serialPort);
                            // The testers close the port themselves on success and on failure,
                            // with a 250 ms timeout, so the full probe can reopen it. A device
                            // found at address 0 is then probed at address 0, not at
                            // deviceAddress.
                            if (CDITester.IsDeviceAvailable(serialPort, 0, 250, closePortOnFail: true, closePortOnSuccess: true) == true)
                            {
                                return this.IsCdiSerialDevice(port, baudrate, 0, out client, out info);
                            }
                            // Address 0 was already tried just above, so a second CDI test is only
                            // worth making for a non-zero address.
                            if (deviceAddress > 0)
                            {
                                if (CDITester.IsDeviceAvailable(serialPort, deviceAddress, 250, closePortOnFail: true, closePortOnSuccess: true) == true)
                                {
                                    return this.IsCdiSerialDevice(port, baudrate, deviceAddress, out client, out info);
                                }
                            }
                            if (PCWTester.IsDeviceAvailable(serialPort, deviceAddress, 250, closePortOnFail: true, closePortOnSuccess: true) == true)
                            {
                                return this.IsPcwSerialDevice(port, baudrate, deviceAddress, out client, out info);
                            }
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            // Opening a port that another process holds throws
                            // UnauthorizedAccessException. The in-use event is raised and break
                            // skips the remaining rates for that port.
                            if (serialPort is null == false) { this.FireComPortInUseEvent(serialPort); }
                            break;
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }
            catch (DeviceCommunicationException dex)
            {
                this.Logger.Error(String.Format("CanConnectSerialDevice Error. Message: {0}", dex));
            }
            catch (DeviceClientException dex)
            {
                this.Logger.Error(String.Format("CanConnectSerialDevice Error. Message: {0}", dex));
            }
            catch (Exception ex)
            {
                this.Logger.Error(String.Format("CanConnectSerialDevice Error. Message: {0}", ex.Message));
            }
            return false;
        }

        /// <summary>
        /// The false flag marks a normal scan step; FireComPortInUseEvent passes true for a port
        /// that could not be opened.
        /// </summary>
        private void FireComPortScanEvent(SerialPort port)
        {
            if (this.OnComPortScanProgress != null) { this.OnComPortScanProgress(this, new ComPortProgressEventArgs(port, false)); }
        }

        private void FireComPortInUseEvent(SerialPort port)
        {
            if (this.OnComPortScanProgress != null) { this.OnComPortScanProgress(this, new ComPortProgressEventArgs(port, true)); }
        }
        #endregion

        #region Private


        /// <summary>
        /// Maps the info's DeviceType to its client class and attaches the info to the client. Any
        /// type not listed throws ArgumentOutOfRangeException, which both IsDeviceAccessInfoValid
        /// overloads catch and report as no device found.
        /// </summary>
        private IDeviceClient GetDeviceClient(IDeviceCommunication communication, IDeviceInfo deviceInfo)
        {
            if (communication is null || deviceInfo is null) { return null; }
            switch (deviceInfo.DeviceType)
            {
                case DeviceClientBase.DeviceTypeKeys.EcographT: return new EcographTClient(communication) { Info = deviceInfo };
                case DeviceClientBase.DeviceTypeKeys.MemographM: return new MemographMClient(communication) { Info = deviceInfo };
                case DeviceClientBase.DeviceTypeKeys.DataManagerCompact: return new DataManagerCompactClient(communication) { Info = deviceInfo };


                case DeviceClientBase.DeviceTypeKeys.WelnevanLiquilineDevice: return new LiquilineClient(communication) { Info = deviceInfo };
                case DeviceClientBase.DeviceTypeKeys.Ecograph: return new EcographClient(communication) { Info = deviceInfo };
                case DeviceClientBase.DeviceTypeKeys.EcographA: return new EcographAClient(communication) { Info = deviceInfo };
                case DeviceClientBase.DeviceTypeKeys.EcographC: return new EcographCClient(communication) { Info = deviceInfo };
                case DeviceClientBase.DeviceTypeKeys.Memograph: return new MemographClient(communication) { Info = deviceInfo };
                case DeviceClientBase.DeviceTypeKeys.MemographS: return new MemographSClient(communication) { Info = deviceInfo };
                case DeviceClientBase.DeviceTypeKeys.EcographT_RSG35: return new EcographT_RSG35Client(communication) { Info = deviceInfo };
                case DeviceClientBase.DeviceTypeKeys.MemographM_RSG45: return new MemographM_RSG45Client(communication) { Info = deviceInfo };

                default: throw new ArgumentOutOfRangeException();
            }
        }

        #endregion
    }
}
