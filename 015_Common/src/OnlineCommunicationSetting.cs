/*
 * Describes one way of reaching a device online: connection kind, device communication type,
 * address, and Ethernet, serial, modem, USB and time values. It turns all of this into a single
 * text and back. Each constructor and Create factory fills one group of values for its connection
 * kind and leaves the rest null or zero. The Settings getter writes each set value as an escaped
 * key=value pair. Its setter parses such text and replaces every property, falling back to
 * defaults for missing or unreadable pairs. Equality, hash code and ToString all go through that
 * text, so two settings are equal exactly when their stored texts match.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO.Ports;
    using System.Text;
    using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
    using Jalvirio.Fdm.Common.Interfaces.Enums;

    /// <summary>
    /// How FDM reaches a device online. Stored in the device row as the text of <see cref="Settings"/>:
    /// invariant "key=value" pairs joined by ';' (values URI-escaped), only the values that are set.
    /// </summary>
    [Serializable]
    public class OnlineCommunicationSetting : IOnlineCommunicationSetting
    {
        /// <summary>
        /// Both types start as Undefined; the constructors that chain here set only their own group
        /// of values, and every nullable value they do not set stays null, so the Settings text
        /// omits it.
        /// </summary>
        public OnlineCommunicationSetting()
        {
            CommunicationType = OnlineCommunicationType.Undefined;
            DeviceCommunicationType = DeviceCommunicationType.Undefined;
        }

        public OnlineCommunicationSetting(string settings)
            : this()
        {
            // The setter overwrites every property from the text, so the Undefined defaults set
            // above stay only when the text has no readable Type or Device pair.
            Settings = settings;
        }

        /// <summary>
        /// The connection kind is derived from the device type by Convert, e.g. UsbDevice gives Usb
        /// and Rs232Modem gives Modem; unlisted types give Undefined.
        /// </summary>
        public OnlineCommunicationSetting(DeviceCommunicationType deviceCommunicationType)
            : this(Convert(deviceCommunicationType), deviceCommunicationType)
        {
        }

        /// <summary>Ethernet connection of a CDI device that answers with data blocks and an OPC port (the CDI Ethernet settings page, the device detection).</summary>
        public OnlineCommunicationSetting(int ethernetPort, string ethernetServerAddress, DeviceCommunicationType deviceCommunicationType, string dataBlock, int opcPort)
            : this(OnlineCommunicationType.CdiEthernet, deviceCommunicationType)
        {
            EthernetPort = ethernetPort;
            EthernetServerAddress = ethernetServerAddress;
            DataBlock = dataBlock;
            // The int is narrowed to 16 bits, so only ports from 0 to 65535 keep their number.
            OpcPort = (UInt16)opcPort;
        }

        /// <summary>Ethernet connection of an addressed (PCW) device (the Ethernet settings pages, the device detection).</summary>
        public OnlineCommunicationSetting(byte deviceAddress, int ethernetPort, string ethernetServerAddress, DeviceCommunicationType deviceCommunicationType, int clientIdentifier)
            : this(OnlineCommunicationType.Ethernet, deviceCommunicationType)
        {
            DeviceAddress = deviceAddress;
            EthernetPort = ethernetPort;
            EthernetServerAddress = ethernetServerAddress;
            ClientIdentifier = clientIdentifier;
        }

        /// <summary>Serial connection with the port's default line settings.</summary>
        public OnlineCommunicationSetting(byte deviceAddress, string serialPortName, int serialReadTimeOut, DeviceCommunicationType deviceCommunicationType, int clientIdentifier)
            : this(OnlineCommunicationType.PcwSerial, deviceCommunicationType)
        {
            DeviceAddress = deviceAddress;
            SerialPortName = serialPortName;
            SerialReadTimeOut = serialReadTimeOut;
            ClientIdentifier = clientIdentifier;
        }

        /// <summary>USB connection of a device found by its tag and serial number.</summary>
        public OnlineCommunicationSetting(string deviceTag, string deviceSerialNumber, DeviceCommunicationType deviceCommunicationType, string dataBlock)
            : this(deviceCommunicationType)
        {
            // The connection kind comes from Convert, so a USB device type gives Usb;
            // DeviceAddress stays 0 and is left out of the readable text.
            DeviceTag = deviceTag;
            DeviceSerialNumber = deviceSerialNumber;
            DataBlock = dataBlock;
        }

        /// <summary>Connection of an addressed device over the transport its type implies.</summary>
        public OnlineCommunicationSetting(byte deviceAddress, DeviceCommunicationType deviceCommunicationType, int clientIdentifier)
            : this(deviceCommunicationType)
        {
            // No host, port or serial port name is set here; they stay null and are left out of
            // the Settings text.
            DeviceAddress = deviceAddress;
            ClientIdentifier = clientIdentifier;
        }

        public OnlineCommunicationSetting(OnlineCommunicationType communicationType, DeviceCommunicationType deviceCommunicationType)
            : this()
        {
            CommunicationType = communicationType;
            DeviceCommunicationType = deviceCommunicationType;
        }

        public OnlineCommunicationType CommunicationType { get; private set; }
        public DeviceCommunicationType DeviceCommunicationType { get; private set; }
        public byte DeviceAddress { get; private set; }
        public int ClientIdentifier { get; private set; }
        public string EthernetServerAddress { get; private set; }
        public int? EthernetPort { get; private set; }
        public string SerialPortName { get; private set; }
        public int? SerialBaudRate { get; private set; }
        public int? SerialDataBits { get; private set; }
        public Parity? SerialParity { get; private set; }
        public StopBits? SerialStopBits { get; private set; }
        public int? SerialReadTimeOut { get; private set; }
        public string ModemCallNumber { get; private set; }
        public string ModemDialingPrefix { get; private set; }
        public ModemDialMode? ModemDialMode { get; private set; }
        public string ModemInitCommand { get; private set; }
        public int? ModemConnectWaitTimeOut { get; private set; }
        public string DataBlock { get; set; }
        public string DeviceSerialNumber { get; set; }
        public string DeviceTag { get; set; }
        public TimeSetting TimeSetting { get; set; }
        public int TimeZone { get; set; }
        public DateTime BeginSummertime { get; set; }
        public DateTime BeginWintertime { get; set; }
        public UInt16? OpcPort { get; private set; }

        /// <summary>
        /// Gets or sets the stored text form of the setting.
        /// </summary>
        public string Settings
        {
            get
            {
                // Pairs are written in a fixed order; the setter looks keys up by name, so the
                // order matters only for equality, which compares the whole text.
                var parts = new List<string>();
                Add(parts, "Type", CommunicationType.ToString());
                Add(parts, "Device", DeviceCommunicationType.ToString());
                // Address, Client, Time, TimeZone, Summer and Winter are not nullable, so their
                // pairs are always written, even when the value is 0.
                Add(parts, "Address", DeviceAddress.ToString(CultureInfo.InvariantCulture));
                Add(parts, "Client", ClientIdentifier.ToString(CultureInfo.InvariantCulture));
                Add(parts, "Host", EthernetServerAddress);
                Add(parts, "Port", EthernetPort);
                Add(parts, "SerialPort", SerialPortName);
                Add(parts, "Baud", SerialBaudRate);
                Add(parts, "DataBits", SerialDataBits);
                // Enums are written by name; a null nullable skips the pair, which the setter
                // turns back into null.
                Add(parts, "Parity", SerialParity.HasValue ? SerialParity.Value.ToString() : null);
                Add(parts, "StopBits", SerialStopBits.HasValue ? SerialStopBits.Value.ToString() : null);
                Add(parts, "ReadTimeout", SerialReadTimeOut);
                Add(parts, "CallNumber", ModemCallNumber);
                Add(parts, "DialPrefix", ModemDialingPrefix);
                Add(parts, "DialMode", ModemDialMode.HasValue ? ModemDialMode.Value.ToString() : null);
                Add(parts, "InitCommand", ModemInitCommand);
                Add(parts, "ConnectTimeout", ModemConnectWaitTimeOut);
                Add(parts, "DataBlock", DataBlock);
                Add(parts, "Serial", DeviceSerialNumber);
                Add(parts, "Tag", DeviceTag);
                Add(parts, "Time", TimeSetting.ToString());
                Add(parts, "TimeZone", TimeZone);
                // Dates are kept as ticks, e.g. an unset date writes Summer=0; the Kind of the
                // DateTime is not stored, so it reads back as Unspecified.
                Add(parts, "Summer", BeginSummertime.Ticks);
                Add(parts, "Winter", BeginWintertime.Ticks);
                Add(parts, "OpcPort", OpcPort);
                // Because Add escapes each value, every ';' in the result separates pairs, e.g. a
                // host of plant-pc and port 8000 appear as ;Host=plant-pc;Port=8000;.
                return string.Join(";", parts.ToArray());
            }

            set
            {
                // A later pair with the same key replaces an earlier one, and keys are matched
                // case-sensitively.
                var values = new Dictionary<string, string>();
                foreach (string part in (value ?? string.Empty).Split(';'))
                {
                    int separator = part.IndexOf('=');
                    // Parts without '=' or with an empty key (separator at 0) are skipped, as is
                    // the single empty part that a null value gives.
                    if (separator > 0)
                    {
                        // Everything after the first '=' is the value; unescaping undoes Add, e.g.
                        // %3B turns back into ';'.
                        values[part.Substring(0, separator)] = Uri.UnescapeDataString(part.Substring(separator + 1));
                    }
                }

                CommunicationType = ParseEnum(values, "Type", OnlineCommunicationType.Undefined);
                DeviceCommunicationType = ParseEnum(values, "Device", DeviceCommunicationType.Undefined);
                // A missing or unreadable Address or Client becomes 0; the int is cast to byte, so
                // only values from 0 to 255 keep their number.
                DeviceAddress = (byte)(ParseInt(values, "Address") ?? 0);
                ClientIdentifier = ParseInt(values, "Client") ?? 0;
                EthernetServerAddress = Get(values, "Host");
                EthernetPort = ParseInt(values, "Port");
                SerialPortName = Get(values, "SerialPort");
                SerialBaudRate = ParseInt(values, "Baud");
                SerialDataBits = ParseInt(values, "DataBits");
                // The key is checked first so that a missing pair gives null, while a present but
                // unreadable name falls back to None (One for StopBits, Default for DialMode).
                SerialParity = values.ContainsKey("Parity") ? ParseEnum(values, "Parity", Parity.None) : (Parity?)null;
                SerialStopBits = values.ContainsKey("StopBits") ? ParseEnum(values, "StopBits", StopBits.One) : (StopBits?)null;
                SerialReadTimeOut = ParseInt(values, "ReadTimeout");
                ModemCallNumber = Get(values, "CallNumber");
                ModemDialingPrefix = Get(values, "DialPrefix");
                ModemDialMode = values.ContainsKey("DialMode") ? ParseEnum(values, "DialMode", Interfaces.Enums.ModemDialMode.Default) : (ModemDialMode?)null;
                ModemInitCommand = Get(values, "InitCommand");
                ModemConnectWaitTimeOut = ParseInt(values, "ConnectTimeout");
                DataBlock = Get(values, "DataBlock");
                DeviceSerialNumber = Get(values, "Serial");
                DeviceTag = Get(values, "Tag");
                TimeSetting = ParseEnum(values, "Time", TimeSetting.DeviceTime);
                TimeZone = ParseInt(values, "TimeZone") ?? 0;
                // A missing or unreadable date gives 0 ticks, which is DateTime.MinValue; a
                // negative tick count makes the DateTime constructor throw.
                BeginSummertime = new DateTime(ParseLong(values, "Summer"));
                BeginWintertime = new DateTime(ParseLong(values, "Winter"));
                int? opcPort = ParseInt(values, "OpcPort");
                // As in the CDI Ethernet constructor, the port is narrowed to 16 bits; a missing
                // or unreadable port stays null.
                OpcPort = opcPort.HasValue ? (UInt16)opcPort.Value : (UInt16?)null;
            }
        }

        public string HumanReadableSettings
        {
            // Only the English text is produced here, the same as EnglishHumanReadableSettings.
            get { return EnglishHumanReadableSettings; }
        }

        public string EnglishHumanReadableSettings
        {
            get
            {
                // Starts with the connection kind and appends only the parts that are set, e.g.
                // Ethernet with host plant-pc, port 8000 and address 1 reads "Ethernet,
                // plant-pc:8000, Address 1".
                var text = new StringBuilder(CommunicationType.ToString());
                if (!string.IsNullOrEmpty(EthernetServerAddress))
                {
                    text.Append(", ").Append(EthernetServerAddress);
                    if (EthernetPort.HasValue)
                    {
                        text.Append(':').Append(EthernetPort.Value.ToString(CultureInfo.InvariantCulture));
                    }
                }
                if (!string.IsNullOrEmpty(SerialPortName))
                {
                    text.Append(", ").Append(SerialPortName);
                    if (SerialBaudRate.HasValue)
                    {
                        text.Append(", ").Append(SerialBaudRate.Value.ToString(CultureInfo.InvariantCulture)).Append(" Baud");
                    }
                }
                if (!string.IsNullOrEmpty(ModemCallNumber))
                {
                    // The prefix is joined to the number without a separator; a null prefix
                    // appends nothing.
                    text.Append(", ").Append(ModemDialingPrefix).Append(ModemCallNumber);
                }
                if (!string.IsNullOrEmpty(DeviceSerialNumber))
                {
                    text.Append(", S/N ").Append(DeviceSerialNumber);
                }
                // Address 0 is treated as no address and left out.
                if (DeviceAddress != 0)
                {
                    text.Append(", Address ").Append(DeviceAddress.ToString(CultureInfo.InvariantCulture));
                }
                return text.ToString();
            }
        }

        public static OnlineCommunicationSetting CreateCdiSerial(byte deviceAddress, string serialPortName, int baudRate, int dataBits, Parity parity, StopBits stopBits, int readTimeOut, DeviceCommunicationType deviceCommunicationType, string dataBlock)
        {
            // Takes the shared serial values from CreateSerial and adds the data block;
            // ClientIdentifier stays 0.
            var setting = CreateSerial(OnlineCommunicationType.CdiSerial, deviceAddress, serialPortName, baudRate, dataBits, parity, stopBits, readTimeOut, deviceCommunicationType);
            setting.DataBlock = dataBlock;
            return setting;
        }

        public static OnlineCommunicationSetting CreatePcwSerial(byte deviceAddress, string serialPortName, int baudRate, int dataBits, Parity parity, StopBits stopBits, int readTimeOut, DeviceCommunicationType deviceCommunicationType, int clientIdentifier)
        {
            // Same serial values, plus the client identifier; DataBlock stays null.
            var setting = CreateSerial(OnlineCommunicationType.PcwSerial, deviceAddress, serialPortName, baudRate, dataBits, parity, stopBits, readTimeOut, deviceCommunicationType);
            setting.ClientIdentifier = clientIdentifier;
            return setting;
        }

        /// <summary>Serial connection whose port is searched when the device is read.</summary>
        public static OnlineCommunicationSetting CreateSerialAutomatic(DeviceCommunicationType deviceCommunicationType, byte deviceAddress, int clientIdentifier, string dataBlock)
        {
            // Only the address, client and data block are stored; port name and line values stay
            // null, so the Settings text has no SerialPort pair.
            return new OnlineCommunicationSetting(OnlineCommunicationType.SerialAutomatic, deviceCommunicationType)
                       {
                           DeviceAddress = deviceAddress,
                           ClientIdentifier = clientIdentifier,
                           DataBlock = dataBlock
                       };
        }

        /// <summary>Number of a serial port name such as "COM3"; 0 if the name holds none.</summary>
        public static int PortNameToNumber(string portName)
        {
            int number;
            // Strips any leading run of the letters C, O and M in either case, e.g. "COM3" gives
            // "3" and so 3, "com12" gives 12; NumberStyles.None rejects signs and spaces, so "COM
            // 3" or "USB1" give 0.
            string digits = (portName ?? string.Empty).TrimStart('C', 'O', 'M', 'c', 'o', 'm');
            return int.TryParse(digits, NumberStyles.None, CultureInfo.InvariantCulture, out number) ? number : 0;
        }

        /// <summary>The connection kind that a device communication type implies.</summary>
        public static OnlineCommunicationType Convert(DeviceCommunicationType deviceCommunicationType)
        {
            // Unlisted device types, including Undefined, fall to the default and give Undefined.
            switch (deviceCommunicationType)
            {
                case DeviceCommunicationType.Automatic:
                    return OnlineCommunicationType.Auto;
                case DeviceCommunicationType.UsbAutomatic:
                case DeviceCommunicationType.UsbDevice:
                case DeviceCommunicationType.UsbPhysical:
                case DeviceCommunicationType.UsbLogSet:
                case DeviceCommunicationType.Fv3UsbDevice:
                case DeviceCommunicationType.fdmDeviceCommunicationUsb:
                    return OnlineCommunicationType.Usb;
                case DeviceCommunicationType.AnyCdiDevice:
                    return OnlineCommunicationType.CdiSerial;
                case DeviceCommunicationType.Rs232Cable:
                case DeviceCommunicationType.Rs485Gateway:
                case DeviceCommunicationType.fdmDeviceCommunicationSerial:
                    return OnlineCommunicationType.Serial;
                case DeviceCommunicationType.Rs232Modem:
                case DeviceCommunicationType.ErrorHandlingModem:
                case DeviceCommunicationType.UsbGsmModem:
                case DeviceCommunicationType.UsbCdmaModem:
                case DeviceCommunicationType.CdmaModem:
                    return OnlineCommunicationType.Modem;
                case DeviceCommunicationType.Ethernet_EngyCalII:
                case DeviceCommunicationType.Ethernet_EngyCalII_and_PTB:
                case DeviceCommunicationType.NetworkServer:
                case DeviceCommunicationType.EhWebServerNT:
                    return OnlineCommunicationType.Ethernet;
                case DeviceCommunicationType.Fv3ModbusDevice:
                    return OnlineCommunicationType.Modbus;
                case DeviceCommunicationType.Imported:
                case DeviceCommunicationType.ImportFromFile:
                case DeviceCommunicationType.SdCard:
                case DeviceCommunicationType.CfCard:
                case DeviceCommunicationType.CompactFlashCard:
                case DeviceCommunicationType.MmcCard:
                    return OnlineCommunicationType.Offline;
                default:
                    return OnlineCommunicationType.Undefined;
            }
        }

        public bool Equals(IOnlineCommunicationSetting other)
        {
            // Equality compares the whole stored text ordinally, so a null and an empty string in
            // the same property count as equal, because both leave the pair out.
            return other != null && string.Equals(Settings, other.Settings, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IOnlineCommunicationSetting);
        }

        public override int GetHashCode()
        {
            // Consistent with Equals since both use the stored text; the getter always returns a
            // string because the Type pair is always written.
            return Settings.GetHashCode();
        }

        public override string ToString()
        {
            // Returns the same text that Equals compares.
            return Settings;
        }

        private static OnlineCommunicationSetting CreateSerial(OnlineCommunicationType communicationType, byte deviceAddress, string serialPortName, int baudRate, int dataBits, Parity parity, StopBits stopBits, int readTimeOut, DeviceCommunicationType deviceCommunicationType)
        {
            // The object initialiser may use the private setters because this method is inside the
            // class; the callers add the data block or client identifier afterwards.
            return new OnlineCommunicationSetting(communicationType, deviceCommunicationType)
                       {
                           DeviceAddress = deviceAddress,
                           SerialPortName = serialPortName,
                           SerialBaudRate = baudRate,
                           SerialDataBits = dataBits,
                           SerialParity = parity,
                           SerialStopBits = stopBits,
                           SerialReadTimeOut = readTimeOut
                       };
        }

        private static void Add(List<string> parts, string key, object value)
        {
            // A null nullable boxes to null, so an unset int? or string writes no pair at all.
            if (value == null)
            {
                return;
            }
            // Invariant culture keeps the written digits in the form that the setter's invariant
            // parsing reads back.
            string text = System.Convert.ToString(value, CultureInfo.InvariantCulture);
            if (!string.IsNullOrEmpty(text))
            {
                // Escaping turns ';' and '=' inside a value into %3B and %3D, so the setter's
                // split cannot break the value apart.
                parts.Add(key + "=" + Uri.EscapeDataString(text));
            }
        }

        private static string Get(Dictionary<string, string> values, string key)
        {
            string value;
            // A missing key gives null, which ParseInt, ParseLong and ParseEnum turn into their
            // fallback.
            return values.TryGetValue(key, out value) ? value : null;
        }

        private static int? ParseInt(Dictionary<string, string> values, string key)
        {
            int result;
            string value = Get(values, key);
            // NumberStyles.Integer allows surrounding spaces and a sign; text outside the int
            // range fails and gives null.
            return value != null && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : (int?)null;
        }

        private static long ParseLong(Dictionary<string, string> values, string key)
        {
            long result;
            string value = Get(values, key);
            return value != null && long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        private static T ParseEnum<T>(Dictionary<string, string> values, string key, T defaultValue) where T : struct
        {
            T result;
            string value = Get(values, key);
            // Enum.TryParse here is case-sensitive and also accepts a numeric string, which gives
            // that number even when it names no member.
            return value != null && Enum.TryParse(value, out result) ? result : defaultValue;
        }
    }
}
