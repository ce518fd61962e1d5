/*
 * Turns stored connection settings and device configurations into ready device client objects. The
 * first CreateDeviceClient overload calls CreateDeviceCommunication to build a transport channel
 * (USB, serial, Ethernet or modem, in either a CDI or PCW form) from an
 * IOnlineCommunicationSetting, then wraps that channel in the client class picked by
 * DeviceCommunicationType. The other two overloads build clients from a serial number alone: one
 * by reflection over a client Type, and one that picks the Type by testing the runtime type of an
 * IDeviceConfiguration. The private Map helpers translate plain settings values (baud rate, data
 * bits, dial mode, client id) into the key enums the transports expect; on an unknown value they
 * log and return a fallback. Unsupported inputs are logged through the shared Logger and answered
 * with null, so callers must check for null.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO.Ports;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Configuration;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Configuration;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Configuration;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Configuration;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Configuration;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Configuration;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Configuration;

using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Probenehmer;

using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;

using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Detection;
using Jalvirio.DeviceAccess.Communication.PCW;

using Jalvirio.DeviceAccess.Transport.Serial;
using Jalvirio.DeviceAccess.Transport.Modem;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35;
using Jalvirio.Shared.Logging;
using Jalvirio.Fdm.Common.BusinessEntities;


namespace Jalvirio.Fdm.Common.DeviceAccessService
{
    /// <summary>
    /// Stateless factory: it has no instance members, and the Logger is the only static field, so
    /// calls need no set-up and no particular order.
    /// </summary>
    internal static class DeviceClientBuilder
    {
        /// <summary>
        /// Single logger shared by every method here; each unsupported or unmappable input is
        /// reported through Fatal before a null or a fallback value is returned.
        /// </summary>
        private static readonly EventLogger Logger = EventLogger.Instance;


        /// <summary>
        /// Creates an instance of a device client.
        /// </summary>
        /// <param name="deviceCommunicationType">The communication setting type.</param>
        /// <param name="communicationSetting">The communication setting to create the connection to the device.</param>
        /// <returns>A device client.</returns>
        internal static IDeviceClient CreateDeviceClient(DeviceCommunicationType deviceCommunicationType, IOnlineCommunicationSetting communicationSetting)
        {

            // Communication setting not available, cannot initialize device client.
            if (communicationSetting == null) return null;

            // Map communication settings.
            IDeviceCommunication communicationChannel = null;

            // The channel is created inside the try so that, if a client constructor throws, the
            // catch can release the channel before the exception leaves this method.
            try
            {
                // Returns null for None, for unsupported types, and for settings it cannot map; it
                // throws InvalidOperationException when a needed nullable setting has no value.
                communicationChannel = CreateDeviceCommunication(communicationSetting);

                // Map the communiaction settings failed, cannot initialize device client.
                if (communicationChannel == null) return null;

                // Each supported DeviceCommunicationType gets a new client that receives the
                // channel; on success the channel is handed over and this method does not dispose
                // it.
                switch (deviceCommunicationType)
                {
                    case DeviceCommunicationType.MemographM:
                        return new MemographMClient(communicationChannel);
                    case DeviceCommunicationType.EcographT:
                        return new EcographTClient(communicationChannel);
                    // Dph and Dph24 fall through to one case, so both get the same
                    // DataManagerCompactClient.
                    case DeviceCommunicationType.Dph:
                    case DeviceCommunicationType.Dph24:
                        return new Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.DataManagerCompactClient(communicationChannel);
                    case DeviceCommunicationType.Ecograph:
                        return new EcographClient(communicationChannel);
                    case DeviceCommunicationType.EcographA:
                        return new EcographAClient(communicationChannel);
                    case DeviceCommunicationType.EcographC:
                        return new EcographCClient(communicationChannel);
                    case DeviceCommunicationType.Memograph:
                        return new MemographClient(communicationChannel);
                    case DeviceCommunicationType.MemographS:
                        return new MemographSClient(communicationChannel);
                    case DeviceCommunicationType.EcographTRsg35:
                        return new EcographT_RSG35Client(communicationChannel);
                    case DeviceCommunicationType.MemographMRsg45:
                        return new MemographM_RSG45Client(communicationChannel);
                    case DeviceCommunicationType.LiquilineCm44:
                        return new LiquilineCM44xClient(communicationChannel);
                    case DeviceCommunicationType.Liquistation:
                        return new LiquistationCSFxxClient(communicationChannel);
                    case DeviceCommunicationType.Liquiport:
                        return new LiquiportCSPxxClient(communicationChannel);
                    case DeviceCommunicationType.LiquilineSystemCa80:
                        return new LiquilineCA80Client(communicationChannel);
                    // Any type not listed above, for example a value added to the enum later, is
                    // logged and yields null.
                    default:
                        string message = string.Format(CultureInfo.InvariantCulture, "DeviceClientBuilder::CreateDeviceClient: Device client '{0}' not supported.", deviceCommunicationType);
                        Logger.Fatal(message);
                        return null;
                }
            }
            catch
            {
                // The channel is still null if CreateDeviceCommunication itself threw, so disposal
                // runs only when a channel was built and the client constructor failed.
                if (communicationChannel != null)
                {
                    communicationChannel.Dispose();
                }

                // A bare throw rethrows the same exception with its original stack, after the
                // channel has been released.
                throw;
            }
        }



        /// <summary>
        /// Creates an instance of a device client.
        /// </summary>
        /// <param name="deviceClientType">The desired device client type.</param>
        /// <param name="serialNumber">The serial number of the mass storage device.</param>
        /// <returns>A device client.</returns>
        internal static IDeviceClient CreateDeviceClient(Type deviceClientType, string serialNumber)
        {
            // Looks up the public constructor that takes a single string and calls it with the
            // serial number, which may be null when the caller has none.
            try
            {
                // the serial number's constructor also when the record names none (a client has one for a channel too)
                return (IDeviceClient)deviceClientType.GetConstructor(new[] { typeof(string) }).Invoke(new object[] { serialNumber });
            }
            catch (ArgumentException)
            {
                // Only ArgumentException is turned into a logged null result; any other exception,
                // such as one thrown inside the client constructor and wrapped by Invoke, reaches
                // the caller.
                Logger.Fatal("DeviceAccessService::StartReadDataFromMassStorageJob: ArgumentException - Unknown device client.");
                return null;
            }
        }



        /// <summary>
        /// Attempts to create a device client instance from serial number from given device configuration.
        /// </summary>
        /// <param name="deviceConfiguration">The device configuration.</param>
        /// <returns>The device client instance.</returns>
        internal static IDeviceClient CreateDeviceClient(IDeviceConfiguration deviceConfiguration)
        {
            // The type tests run in this order and the first match wins, so a configuration object
            // that is an instance of more than one tested type gets the client of the earlier
            // test.
            if (deviceConfiguration is MemographMConfiguration)
            {
                var clientType = typeof(MemographMClient);
                return CreateDeviceClient(clientType, deviceConfiguration.SerialNumber);
            }

            if (deviceConfiguration is EcographTConfiguration)
            {
                var clientType = typeof(EcographTClient);
                return CreateDeviceClient(clientType, deviceConfiguration.SerialNumber);
            }

            if (deviceConfiguration is EcographConfiguration)
            {
                var clientType = typeof(EcographClient);
                return CreateDeviceClient(clientType, deviceConfiguration.SerialNumber);
            }

            if (deviceConfiguration is EcographCConfiguration)
            {
                var clientType = typeof(EcographCClient);
                return CreateDeviceClient(clientType, deviceConfiguration.SerialNumber);
            }

            if (deviceConfiguration is EcographAConfiguration)
            {
                var clientType = typeof(EcographAClient);
                return CreateDeviceClient(clientType, deviceConfiguration.SerialNumber);
            }

            if (deviceConfiguration is MemographConfiguration)
            {
                var clientType = typeof(MemographClient);
                return CreateDeviceClient(clientType, deviceConfiguration.SerialNumber);
            }

            if (deviceConfiguration is MemographSConfiguration)
            {
                var clientType = typeof(MemographSClient);
                return CreateDeviceClient(clientType, deviceConfiguration.SerialNumber);
            }

            // No client class is tied to any other configuration type here, so those fall through
            // to null.
            return null;
        }



        /// <summary>
        /// Gets the device client identifier.
        /// </summary>
        /// <param name="onlineSetting">The online communication setting of the asset.</param>
        /// <returns>The device client identifier for the CDI client factory.</returns>
        internal static DeviceClientIds GetClientIdentifier(IOnlineCommunicationSetting onlineSetting)
        {
            // Only the integer ClientIdentifier is read from the setting; for example 3 gives
            // Client3, while 7 is logged and gives None.
            return MapClientIdentifier(onlineSetting.ClientIdentifier);
        }



        /// <summary>
        /// Creates an instance of a device communication.
        /// </summary>
        /// <param name="communicationSetting">Communication setting to create the communication channel.</param>
        /// <returns>A device communication or null when the communication type is not supported.</returns>
        private static IDeviceCommunication CreateDeviceCommunication(IOnlineCommunicationSetting communicationSetting)
        {
            // Each branch returns a new, unconnected channel object, or null when the type cannot
            // be mapped; CreateDeviceClient treats null as failure.
            switch (communicationSetting.CommunicationType)
            {
                // None means no online channel is configured, so no channel is built.
                case OnlineCommunicationType.None:
                    return null;

                // The attached USB devices are listed so the channel can use the tag and serial
                // number the device reports, rather than the stored ones.
                case OnlineCommunicationType.USB:
                    //First get usb devices
                    List<CDIDeviceIdentity> deviceIds = USBDeviceDetection.GetAllDevices();
                    foreach (CDIDeviceIdentity deviceId in deviceIds)
                    {
                        // The serial number match ignores case, so a stored "ab12" matches a
                        // detected "AB12"; the first matching device wins.
                        if (String.Compare(deviceId.SerialNumber, communicationSetting.DeviceSerialNumber, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            return new CDIUSBCommunication(deviceId.Tag, deviceId.SerialNumber);
                        }
                    }

                    // With no matching device attached, the channel is still built from the stored
                    // tag and serial number.
                    return new CDIUSBCommunication(communicationSetting.DeviceTag, communicationSetting.DeviceSerialNumber);



                case OnlineCommunicationType.ConfigurationUSB:
                    // Configuration over USB is mapped only for MemographM and EcographT devices;
                    // any other device type yields null.
                    switch (communicationSetting.DeviceCommunicationType)
                    {
                        case DeviceCommunicationType.MemographM:
                        case DeviceCommunicationType.EcographT:
                            // The first three arguments are the same fixed values for both device
                            // types; only the device address comes from the setting.
                            return new PCWUSBCommunication("bc5cec40-12ae-4643-aa80-c8fea490018e",
                                261,
                                5962,
                                communicationSetting.DeviceAddress);
                        default:
                            return null;
                    }

                case OnlineCommunicationType.ConfigurationSerial:
                    {
                        // Configuration over serial uses fixed line settings (115200 baud, 8 data
                        // bits, no parity, one stop bit, 500 write timeout); only the read timeout
                        // and the port name come from the setting, and SerialReadTimeOut must have
                        // a value.
                        var serialSettings = new SerialBasicSettings
                        {
                            BaudRate = SerialBasicSettings.BaudRateKeys.BR115200,
                            DataBits = SerialBasicSettings.DataBitKeys.DB8,
                            Parity = Parity.None,
                            ReadTimeout = communicationSetting.SerialReadTimeOut.Value,
                            PortName = communicationSetting.SerialPortName,
                            StopBits = StopBits.One,
                            WriteTimeout = 500
                        };
                        return new PCWSerialCommunication(serialSettings, communicationSetting.DeviceAddress);
                    }

                // Every line setting here is taken from the setting through .Value, so each
                // nullable must be filled or an InvalidOperationException is thrown.
                case OnlineCommunicationType.Serial:
                    {
                        var serialSettings = new SerialBasicSettings
                        {
                            BaudRate = MapBaudrateToBaudrateKey(communicationSetting.SerialBaudRate.Value),
                            DataBits = MapDataBitToDataBitKey(communicationSetting.SerialDataBits.Value),
                            Parity = communicationSetting.SerialParity.Value,
                            ReadTimeout = communicationSetting.SerialReadTimeOut.Value,
                            PortName = communicationSetting.SerialPortName,
                            StopBits = communicationSetting.SerialStopBits.Value,
                            WriteTimeout = 500
                        };

                        return new PCWSerialCommunication(serialSettings, communicationSetting.DeviceAddress);
                    }

                // Unlike the PCW serial case, the CDI serial channel tolerates a missing baud rate
                // and read timeout by using 115200 and 3000.
                case OnlineCommunicationType.CdiSerial:
                    {
                        //Map serial baud rate.
                        int cdiSerialBaudrate = 115200;
                        if (communicationSetting.SerialBaudRate.HasValue)
                        {
                            cdiSerialBaudrate = communicationSetting.SerialBaudRate.Value;
                        }

                        //Map port name to number.
                        int cdiPortNumber = OnlineCommunicationSetting.PortNameToNumber(communicationSetting.SerialPortName);

                        if (cdiPortNumber == -1)
                        {
                            Logger.Fatal("DeviceClientBuilder::MapDeviceCommunicationSetting: Cannot map serial port name " + communicationSetting.SerialPortName + " to number.");
                            return null;
                        }

                        int cdiReadTimeout = 3000;
                        if (communicationSetting.SerialReadTimeOut.HasValue)
                        {
                            cdiReadTimeout = communicationSetting.SerialReadTimeOut.Value;
                        }

                        CDISerialCommunication cdiSerialCommunication = null;
                        // The setup after construction is guarded so that a channel whose property
                        // assignment throws is disposed before the exception is rethrown.
                        try
                        {
                            cdiSerialCommunication = new CDISerialCommunication(cdiPortNumber, cdiSerialBaudrate, false, false);
                            cdiSerialCommunication.ReadTimeout = cdiReadTimeout;
                            cdiSerialCommunication.DeviceAddress = communicationSetting.DeviceAddress;
                        }
                        catch
                        {
                            // The variable stays null when the constructor itself throws, so
                            // disposal only happens when a channel object exists.
                            if (cdiSerialCommunication != null)
                            {
                                cdiSerialCommunication.Dispose();
                            }

                            throw;
                        }

                        return cdiSerialCommunication;
                    }


                case OnlineCommunicationType.Ethernet:
                    // EthernetPort must have a value; the remaining arguments are fixed and the
                    // same for every Ethernet setting.
                    return new PCWEthernetCommunication(communicationSetting.EthernetServerAddress, communicationSetting.EthernetPort.Value, communicationSetting.DeviceAddress, 10000, 10000, false, 3);

                case OnlineCommunicationType.CdiEthernet:
                    // The port is narrowed from int to UInt16 for the CDI constructor.
                    return new CDIEthernetCommunication(communicationSetting.EthernetServerAddress, (UInt16)communicationSetting.EthernetPort.Value);

                case OnlineCommunicationType.Modem:
                    {
                        // The PCW modem channel uses the same fully settings-driven serial line as
                        // the Serial case, so all of those nullables must be filled as well.
                        var serialSettings = new SerialBasicSettings
                        {
                            BaudRate = MapBaudrateToBaudrateKey(communicationSetting.SerialBaudRate.Value),
                            DataBits = MapDataBitToDataBitKey(communicationSetting.SerialDataBits.Value),
                            Parity = communicationSetting.SerialParity.Value,
                            ReadTimeout = communicationSetting.SerialReadTimeOut.Value,
                            PortName = communicationSetting.SerialPortName,
                            StopBits = communicationSetting.SerialStopBits.Value,
                            WriteTimeout = 500
                        };

                        // ModemDialMode and ModemConnectWaitTimeOut must also have values here;
                        // unlike the CdiModem case, nothing is checked first, so a missing value
                        // throws.
                        var dialMode = MapDialMode(communicationSetting.ModemDialMode.Value);
                        var initCommand = communicationSetting.ModemInitCommand;
                        return new PCWModemCommunication(serialSettings,
                                                         communicationSetting.ModemCallNumber,
                                                         communicationSetting.ModemDialingPrefix,
                                                         dialMode,
                                                         communicationSetting.ModemConnectWaitTimeOut.Value,
                                                         initCommand,
                                                         communicationSetting.DeviceAddress);
                    }

                // The argument checks below run before any .Value access, so missing modem values
                // are logged and return null instead of throwing.
                case OnlineCommunicationType.CdiModem:
                    {
                        #region Argument check

                        //Map port name to number.
                        int cdiPortNumber = OnlineCommunicationSetting.PortNameToNumber(communicationSetting.SerialPortName);

                        if (cdiPortNumber == -1)
                        {
                            Logger.Fatal("DeviceClientBuilder::MapDeviceCommunicationSetting: Cannot map serial port name " + communicationSetting.SerialPortName + " to number.");
                            return null;
                        }

                        // Dial mode, connect wait timeout and read timeout are required; the baud
                        // rate alone has a default.
                        if (!communicationSetting.ModemDialMode.HasValue || !communicationSetting.ModemConnectWaitTimeOut.HasValue || !communicationSetting.SerialReadTimeOut.HasValue)
                        {
                            Logger.Fatal("DeviceClientBuilder::MapDeviceCommunicationSetting: CDI Modem settings not available.");
                            return null;
                        }

                        //Map serial baud rate.
                        int cdiSerialBaudrate = 115200;
                        if (communicationSetting.SerialBaudRate.HasValue)
                        {
                            cdiSerialBaudrate = communicationSetting.SerialBaudRate.Value;
                        }
                        #endregion

                        // The FDM dial mode is translated to the CDI key enum, which is a
                        // different type from the one used in the PCW modem case.
                        var dialMode = MapCdiDialMode(communicationSetting.ModemDialMode.Value);
                        return new CDIModemCommunication(cdiPortNumber, cdiSerialBaudrate,
                                                         communicationSetting.ModemCallNumber,
                                                         communicationSetting.ModemDialingPrefix,
                                                         communicationSetting.ModemInitCommand,
                                                         dialMode,
                                                         communicationSetting.ModemConnectWaitTimeOut.Value,
                                                         communicationSetting.SerialReadTimeOut.Value,
                                                         true, true);
                    }

                // SerialAutomatic is listed on purpose but is not mapped to a channel, so it is
                // reported and null is returned.
                case OnlineCommunicationType.SerialAutomatic:
                    Logger.Fatal("DeviceClientBuilder::MapDeviceCommunicationSetting: Cannot map SerialAutomatic communication type.");
                    return null;

                // Reached by any CommunicationType value not handled above.
                default:
                    Logger.Fatal("DeviceClientBuilder::MapDeviceCommunicationSetting: Unknown device client.");
                    return null;
            }
        }



        /// <summary>
        /// Maps a baud rate to the DeviceAccess framework <see cref="SerialBasicSettings.BaudRateKeys"/>.
        /// </summary>
        /// <param name="baudrate">The baudrate to be mapped.</param>
        /// <returns>The mapped baudrate.</returns>
        private static SerialBasicSettings.BaudRateKeys MapBaudrateToBaudrateKey(int baudrate)
        {
            // Only exact standard rates are accepted; there is no rounding to the nearest rate.
            switch (baudrate)
            {
                case 110:
                    return SerialBasicSettings.BaudRateKeys.BR110;

                case 300:
                    return SerialBasicSettings.BaudRateKeys.BR300;

                case 600:
                    return SerialBasicSettings.BaudRateKeys.BR600;

                case 1200:
                    return SerialBasicSettings.BaudRateKeys.BR1200;

                case 2400:
                    return SerialBasicSettings.BaudRateKeys.BR2400;

                case 4800:
                    return SerialBasicSettings.BaudRateKeys.BR4800;

                case 9600:
                    return SerialBasicSettings.BaudRateKeys.BR9600;

                case 14400:
                    return SerialBasicSettings.BaudRateKeys.BR14400;

                case 19200:
                    return SerialBasicSettings.BaudRateKeys.BR19200;

                case 28800:
                    return SerialBasicSettings.BaudRateKeys.BR28800;

                case 38400:
                    return SerialBasicSettings.BaudRateKeys.BR38400;

                case 56000:
                    return SerialBasicSettings.BaudRateKeys.BR56000;

                case 57600:
                    return SerialBasicSettings.BaudRateKeys.BR57600;

                case 115200:
                    return SerialBasicSettings.BaudRateKeys.BR115200;

                case 128000:
                    return SerialBasicSettings.BaudRateKeys.BR128000;

                case 256000:
                    return SerialBasicSettings.BaudRateKeys.BR256000;

                default:
                    string message = string.Format(CultureInfo.InvariantCulture, "ConnnectionSettingsBuilder::MapBaudrateToBaudrateKey: Unknown baud rate {0}.", baudrate);
                    Logger.Fatal(message);
                    // Unknown rates fall back to BR19200 after logging, so the channel is still
                    // built, with that rate.
                    return SerialBasicSettings.BaudRateKeys.BR19200;
            }
        }



        private static SerialBasicSettings.DataBitKeys MapDataBitToDataBitKey(int databits)
        {
            // Accepts 5 to 8 data bits; any other count is logged and replaced by DB8.
            switch (databits)
            {
                case 5:
                    return SerialBasicSettings.DataBitKeys.DB5;

                case 6:
                    return SerialBasicSettings.DataBitKeys.DB6;

                case 7:
                    return SerialBasicSettings.DataBitKeys.DB7;

                case 8:
                    return SerialBasicSettings.DataBitKeys.DB8;

                default:
                    string message = string.Format(CultureInfo.InvariantCulture, "ConnnectionSettingsBuilder::MapDataBitToDataBitKey: Unknown data bit {0}.", databits);
                    Logger.Fatal(message);
                    return SerialBasicSettings.DataBitKeys.DB8;
            }
        }



        /// <summary>
        /// Maps a dial mode of the FDM framework to a DeviceAccess framework dial mode key.
        /// </summary>
        /// <param name="dialMode">The dial mode to maps.</param>
        /// <returns>The dial mode key for DeviceAccess framework.</returns>
        private static ModemChannel.DialModeKeys MapDialMode(ModemDialMode dialMode)
        {
            // The three named modes map one to one; a value outside them, such as an integer cast
            // to the enum, leaves the switch and reaches the fallback below.
            switch (dialMode)
            {
                case ModemDialMode.Default:
                    return ModemChannel.DialModeKeys.Default;

                case ModemDialMode.Pulse:
                    return ModemChannel.DialModeKeys.Pulse;

                case ModemDialMode.Tone:
                    return ModemChannel.DialModeKeys.Tone;
            }

            // The unknown mode is logged and Default is returned, so modem setup goes on instead
            // of failing.
            string message = string.Format(CultureInfo.InvariantCulture, "ConnnectionSettingsBuilder::MapDialMode: Unknown dial mode {0}.", dialMode);
            Logger.Fatal(message);
            return ModemChannel.DialModeKeys.Default;
        }


        /// <summary>
        /// Maps a dial mode of the FDM framework to a CDI device access framework dial mode key.
        /// </summary>
        /// <param name="dialMode">The dial mode to maps.</param>
        /// <returns>The dial mode key for CDI DeviceAccess framework.</returns>
        private static ModemDialModeKeys MapCdiDialMode(ModemDialMode dialMode)
        {
            // Same mapping as MapDialMode, but it returns the CDI key enum used by
            // CDIModemCommunication.
            switch (dialMode)
            {
                case ModemDialMode.Default:
                    return ModemDialModeKeys.Default;

                case ModemDialMode.Pulse:
                    return ModemDialModeKeys.Pulse;

                case ModemDialMode.Tone:
                    return ModemDialModeKeys.Tone;
            }

            // As in MapDialMode, an unknown mode is logged and the Default key is used.
            string message = string.Format(CultureInfo.InvariantCulture, "ConnnectionSettingsBuilder::MapCdiDialMode: Unknown dial mode {0}.", dialMode);
            Logger.Fatal(message);
            return ModemDialModeKeys.Default;
        }



        /// <summary>
        /// Maps the client identifier from IOnlineCommunicationSetting to DeviceClientIds of DeviceAccessService.
        /// </summary>
        /// <param name="deviceIdentifier">The value to be mapped.</param>
        /// <returns>The mapped DeviceClientIds value.</returns>
        private static DeviceClientIds MapClientIdentifier(int deviceIdentifier)
        {
            // Values 0 to 4 map directly onto the DeviceClientIds members; any other integer,
            // including a negative one, is logged and maps to None.
            switch (deviceIdentifier)
            {
                case 0:
                    return DeviceClientIds.None;

                case 1:
                    return DeviceClientIds.Client1;

                case 2:
                    return DeviceClientIds.Client2;

                case 3:
                    return DeviceClientIds.Client3;

                case 4:
                    return DeviceClientIds.Client4;

                default:
                    string message = string.Format(CultureInfo.InvariantCulture,
                                "ConnnectionSettingsBuilder::MapClientIdentifier: Unknown identifier {0}.", deviceIdentifier);
                    Logger.Fatal(message);
                    return DeviceClientIds.None;
            }
        }
    }
}
