/*
 * Talks to a device through a text command protocol over serial, Ethernet or USB, and maps its
 * replies onto the channel getters and value polling of the live update base type. Channel
 * metadata comes from one MCH command per channel. The reply is parsed into a ChannelInfo and kept
 * in channelInfos, so later getter calls for that channel are answered without a device read.
 * GetChannelCount empties that cache before reading the count, so each new enumeration queries
 * every channel again. ReadValues sends each channel's stored read command and splits the reply
 * into a leading state character, a number and, for non-counter channels, a trailing limit
 * character.
 */
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Transport.Serial;
using Jalvirio.DeviceAccess.Transport.USB;
using Jalvirio.Fdm.LiveDataInterfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;

namespace Jalvirio.Fdm.LiveDataServers
{
    internal class LivePCWUpdateDevice : LiveUpdateDevice
    {
        /// <summary>
        /// Holds the parsed result of one MCH reply. An instance is inactive only when built with
        /// false, which happens when the reply's first field does not start with "0".
        /// </summary>
        private class ChannelInfo
        {
            public ChannelInfo(Int32 number) : this(number, true) { }

            public ChannelInfo(Int32 number, Boolean active)
            {
                Number = number;
                IsActive = active;
            }

            public Boolean IsActive { get; private set; }

            public String Name { get; set; }

            public String Unit { get; set; }

            public Int32 Number { get; private set; }

            public Byte DecimalPlaces { get; set; }

            public ChannelTypes Type { get; set; }

            public ChannelCounterTypes CounterType { get; set; }

            /// <summary>
            /// UpperZoom and LowerZoom are set only for Analog channels, parsed with the en-US
            /// culture, and stay 0 for other types.
            /// </summary>
            public Single UpperZoom { get; set; }

            public Single LowerZoom { get; set; }

            /// <summary>
            /// This is the command ReadValues sends to fetch the channel's current value. It stays
            /// null if the reply had fewer than five fields.
            /// </summary>
            public String Command { get; set; }

            /// <summary>
            /// LowStateTxt and HighStateTxt are set only for Counter channels, from fields 7 and 8
            /// of the MCH reply.
            /// </summary>
            public String LowStateTxt { get; set; }

            public String HighStateTxt { get; set; }
        }

        /// <summary>
        /// This cache is keyed by channel number, filled lazily by GetChannelInfo and emptied by
        /// GetChannelCount.
        /// </summary>
        private Dictionary<Int32, ChannelInfo> channelInfos = new Dictionary<Int32, ChannelInfo>();

        public LivePCWUpdateDevice(Int64 uuid, String owner, ILiveDevice device, ILiveComSettings deviceCommunication)
            : base(uuid, owner, device, deviceCommunication)
        {
        }

        /// <summary>
        /// Returns the cached entry if there is one. Otherwise it sends MCH plus the zero-padded
        /// channel number and parses the semicolon-separated reply by field position.
        /// </summary>
        private ChannelInfo GetChannelInfo(Int32 number)
        {
            if (channelInfos.ContainsKey(number)) return channelInfos[number];
            ChannelInfo channel = new ChannelInfo(number);

            PCWCommunicationBase commbase = (PCWCommunicationBase)Communication;
            // Pads the number to at least three digits: 7 becomes "007" and 42 becomes "042",
            // while 1000 stays "1000".
            String cmd = (number < 10 ? "00" + number : (number < 100 ? "0" + number : number.ToString()));
            String value = commbase.Read("MCH" + cmd);
            // A null or empty reply skips parsing, so a default active channel with no name,
            // command or type is cached.
            if (!String.IsNullOrEmpty(value))
            {
                String[] parts = value.Split(';');
                // When the first field lacks the leading "0", the method returns an inactive
                // channel without caching it, so that channel is queried again on every later
                // call.
                if (parts.Length <= 0 || !parts[0].StartsWith("0")) return new ChannelInfo(number, false);
                for (Int32 i = 0; i < parts.Length; i++)
                {
                    switch (i)
                    {
                        case 0:
                            // The first field is "0" followed by a type letter; e.g. "0A" makes an
                            // Analog channel. An unknown letter leaves Type at its default.
                            switch (parts[i].Remove(0, 1))
                            {
                                case "A":
                                    channel.Type = ChannelTypes.Analog;
                                    break;
                                case "B":
                                    channel.Type = ChannelTypes.Digital;
                                    break;
                                case "M":
                                    channel.Type = ChannelTypes.Mechanical;
                                    break;
                                case "D":
                                    channel.Type = ChannelTypes.Counter;
                                    break;
                            }
                            break;
                        case 1: channel.Name = parts[i]; break;
                        case 2: channel.Unit = parts[i]; break;
                        // Byte.Parse throws on a non-numeric or out-of-range field. The exception
                        // then leaves GetChannelInfo before anything is cached.
                        case 3: channel.DecimalPlaces = Byte.Parse(parts[i]); break;
                        case 4: channel.Command = parts[i]; break;
                        case 5:
                            {
                                // Maps device counter codes to ChannelCounterTypes, several of
                                // them by numeric cast. Codes 0 to 3 and 9 all become Timer, while
                                // code 4 and any unlisted code leave the default.
                                switch (parts[i])
                                {
                                    case "0":
                                    case "1":
                                    case "2":
                                    case "3":
                                        channel.CounterType = ChannelCounterTypes.Timer;
                                        break;
                                    case "5":
                                        channel.CounterType = ChannelCounterTypes.UpwardCounter;
                                        break;
                                    case "6":
                                        channel.CounterType = ChannelCounterTypes.DownwardCounter;
                                        break;
                                    case "7":
                                        channel.CounterType = (ChannelCounterTypes)3;
                                        break;
                                    case "8":
                                        channel.CounterType = (ChannelCounterTypes)4;
                                        break;
                                    case "9":
                                        channel.CounterType = ChannelCounterTypes.Timer;
                                        break;
                                    case "10":
                                        channel.CounterType = (ChannelCounterTypes)2;
                                        break;
                                    case "11":
                                        channel.CounterType = (ChannelCounterTypes)9;
                                        break;
                                    case "12":
                                        channel.CounterType = (ChannelCounterTypes)10;
                                        break;
                                    case "13":
                                        channel.CounterType = (ChannelCounterTypes)11;
                                        break;
                                    case "14":
                                        channel.CounterType = (ChannelCounterTypes)12;
                                        break;
                                    case "15":
                                        channel.CounterType = (ChannelCounterTypes)13;
                                        break;
                                }
                            }
                            break;
                        // Field 6 has no case and is ignored. Fields 7 and 8 depend on the type
                        // taken from field 0, which the loop always handles first. Every branch
                        // uses continue to move the outer loop to the next field, so this case
                        // never falls through.
                        case 7:
                            switch (channel.Type)
                            {
                                case ChannelTypes.Digital:
                                    continue;

                                case ChannelTypes.Analog:
                                    // For field 7, an Analog channel stores its lower range and a
                                    // Counter stores its low-state text. Digital and other types
                                    // ignore the field.
                                    channel.LowerZoom = Single.Parse(parts[i], new CultureInfo("en-US")); continue;
                                case ChannelTypes.Counter: channel.LowStateTxt = parts[i]; continue;
                                default: continue;
                            }
                        case 8:
                            {
                                // Field 8 is handled the same way: the upper range for Analog and
                                // the high-state text for Counter.
                                switch (channel.Type)
                                {
                                    case ChannelTypes.Digital:
                                        continue;

                                    case ChannelTypes.Analog:
                                        channel.UpperZoom = Single.Parse(parts[i], new CultureInfo("en-US")); continue;

                                    case ChannelTypes.Counter:
                                        channel.HighStateTxt = parts[i];
                                        continue;
                                    default: continue;
                                }
                            }
                    }
                }
            }
            // Execution reaches this point only for a parsed or an empty reply, because the
            // inactive case returned earlier.
            if (!channelInfos.ContainsKey(number)) channelInfos.Add(number, channel);
            return channel;
        }

        protected override UInt16 GetChannelCount()
        {
            // Clearing the cache forces later getters to send MCH again, so the metadata reflects
            // the device as of this enumeration.
            channelInfos.Clear();
            PCWCommunicationBase commbase = (PCWCommunicationBase)Communication;
            String value = commbase.Read("MANZ");
            // The reply is a status character followed by the count; e.g. "012" gives 12. Any
            // reply not starting with '0' gives 0, and a non-numeric remainder makes UInt16.Parse
            // throw.
            if (!String.IsNullOrEmpty(value) && value[0] == '0') return UInt16.Parse(value.Substring(1));
            return 0;
        }

        /// <summary>
        /// All getters below go through GetChannelInfo, so only the first call per channel after
        /// GetChannelCount reaches the device.
        /// </summary>
        protected override Boolean GetChannelState(Int32 number)
        {
            ChannelInfo channel = GetChannelInfo(number);
            return channel.IsActive;
        }

        protected override String GetChannelName(Int32 number)
        {
            ChannelInfo channel = GetChannelInfo(number);
            return channel.Name;
        }

        protected override String GetChannelUnit(Int32 number)
        {
            ChannelInfo channel = GetChannelInfo(number);
            return channel.Unit;
        }

        protected override Byte GetChannelDecimalPlaces(Int32 number)
        {
            ChannelInfo channel = GetChannelInfo(number);
            return channel.DecimalPlaces;
        }

        protected override ChannelTypes GetChannelType(Int32 number)
        {
            ChannelInfo channel = GetChannelInfo(number);
            return channel.Type;
        }

        /// <summary>
        /// The firmware version is not used here; the zoom comes from the parsed MCH reply.
        /// </summary>
        protected override float GetChannelUpperZoom(Int32 number, Int32 firmwareVersion)
        {
            ChannelInfo channel = GetChannelInfo(number);
            return channel.UpperZoom;
        }

        protected override float GetChannelLowerZoom(Int32 number, Int32 firmwareVersion)
        {
            ChannelInfo channel = GetChannelInfo(number);
            return channel.LowerZoom;
        }

        protected override ChannelCounterTypes GetChannelCounterType(Int32 number)
        {
            ChannelInfo channel = GetChannelInfo(number);
            return channel.CounterType;
        }

        /// <summary>
        /// Each settings check is independent: the matching type replaces Communication, and an
        /// unmatched type leaves it unchanged.
        /// </summary>
        public override void Initialize()
        {
            LiveSerialComSettings serialsettings = CommunicationSettings as LiveSerialComSettings;
            if (serialsettings != null)
            {
                // Uses 8 data bits, no parity and one stop bit. The baud rate is cast straight to
                // the enum, and the port name is COM plus the configured number, e.g. 3 gives
                // "COM3".
                Communication = new PCWSerialCommunication(
                    new SerialBasicSettings
                    {
                        BaudRate = (SerialBasicSettings.BaudRateKeys)serialsettings.Baudrate,
                        DataBits = (SerialBasicSettings.DataBitKeys)8,
                        Parity = Parity.None,
                        PortName = "COM" + serialsettings.ComPort,
                        StopBits = StopBits.One,
                        ReadTimeout = 10000,
                        WriteTimeout = 10000
                    },
                    serialsettings.DeviceAddress);
            }

            LiveTcpComSettings ethernetsettings = CommunicationSettings as LiveTcpComSettings;
            if (ethernetsettings != null)
            {
                Communication = new PCWEthernetCommunication(ethernetsettings.Address, (int)ethernetsettings.Port,
                    ethernetsettings.DeviceAddress, 15000, 15000, false, 3);
            }

            LiveUsbComSettings usbsettings = CommunicationSettings as LiveUsbComSettings;
            if (usbsettings != null)
            {
                List<USBSettings> devices = new List<USBSettings>();
                // Any browsing error is swallowed, so the empty list drives the messages below.
                try
                {
                    devices = USBChannel.BrowseDevices(new Guid("bc5cec40-12ae-4643-aa80-c8fea490018e"),
                                                                 261,
                                                                 5962);
                }
                catch (Exception)
                { }

                // The USB communication object is created even when no device was found. If one or
                // more were found, the first one's settings are applied to it.
                Communication = new PCWUSBCommunication("bc5cec40-12ae-4643-aa80-c8fea490018e",
                                                            261,
                                                            5962,
                                                            1);
                if (devices.Count > 0)
                {
                    ((PCWUSBCommunication)Communication).Settings = devices[0];
                }
                if (devices.Count == 0)
                {
                    logger.Error($"LiveDeviceAccess.Initialize. There was no USB device found. Please check your device USB settings or disconnect and connect again the device.");
                }
                if (devices.Count > 1)
                {
                    logger.Error($"LiveDeviceAccess.Initialize. There are more then one USB devices connected. The live view will take alwasy the first one");
                }
            }
            Device.IsUTF8Supported = true;
        }

        public override Dictionary<Int32, ILiveChannelData> ReadValues(String listener)
        {
            Dictionary<Int32, ILiveChannelData> data = new Dictionary<Int32, ILiveChannelData>();

            if (Channels == null || Channels.IsEmpty()) return data;

            PCWCommunicationBase commbase = (PCWCommunicationBase)Communication;

            // All channels read in this pass share one timestamp.
            Int64 timestamp = DateTime.Now.Ticks;

            foreach (ILiveChannel channel in Channels)
            {
                try
                {
                    // Inactive channels are never cached, so each pass sends MCH for them again
                    // before skipping them.
                    ChannelInfo chinfo = GetChannelInfo(channel.Number);
                    if (chinfo == null || !chinfo.IsActive)
                    {
                        logger.Error($"Can't read current channel value. Device: {Device.Name}, SN: {Device.SerialNumber}, ChNr: {channel.Number}");
                        continue;
                    }

                    // Sends the command stored from field 4 of the MCH reply.
                    string value = commbase.Read(chinfo.Command);
                    if (String.IsNullOrEmpty(value))
                    {
                        logger.Error($"Current device response invalid. Device: {Device.Name}, SN: {Device.SerialNumber}, ChNr: {channel.Number}.");
                        continue;
                    }
                    ValueStates valueState = 0;
                    ValueLimits valueLimit = 0;
                    Double rawValue = 0.0d;

                    // The first character is the value state: '0' leaves the state at 0 and any
                    // unlisted character counts as OffScale. Codes '5' and '6' become enum values
                    // 6 and 5 by numeric cast.
                    switch (value[0])
                    {
                        case '0': break;
                        case '1': valueState = ValueStates.Error; break;
                        case '2': valueState = ValueStates.InRange; break;
                        case '3': valueState = ValueStates.OffScale; break;
                        case '4': valueState = ValueStates.LowLimit; break;
                        case '5': valueState = (ValueStates)6; break;
                        case '6': valueState = (ValueStates)5; break;
                        default: valueState = ValueStates.OffScale; break;
                    }

                    if (chinfo.Type == ChannelTypes.Counter)
                    {
                        // Counter replies have no limit character, so everything after the state
                        // character is the number. Commas are replaced by dots for invariant
                        // parsing, and a failed TryParse leaves rawValue at 0.
                        Double.TryParse(value.Replace(',', '.').Remove(0, 1), NumberStyles.Any, CultureInfo.InvariantCulture, out rawValue);
                    }
                    else
                    {
                        // Other channel types end in a limit character; an unlisted one leaves no
                        // limit set.
                        switch (value[value.Length - 1])
                        {
                            case '0': break;
                            case '1': valueLimit = ValueLimits.UpperLimit; break;
                            case '2': valueLimit = ValueLimits.LowerLimit; break;
                            case '3': valueLimit = ValueLimits.Mechanical; break;
                        }
                        // Strips the state character and then the final limit character, using the
                        // original length. E.g. "212,51" gives state InRange, limit UpperLimit and
                        // value 12.5.
                        Double.TryParse(value.Replace(',', '.').Remove(0, 1).Remove(value.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out rawValue);
                    }

                    data.Add(channel.Number,
                        new LiveChannelData(channel.Device.DatabaseId, channel.Number, timestamp, rawValue, valueState, valueLimit));
                }
                catch (DeviceAccess.Communication.DeviceCommunicationException ex)
                {
                    // Disconnect failures are ignored so that logging and the not-responding
                    // notification still happen. The loop then continues with the next channel.
                    try
                    {
                        commbase.Disconnect();
                    }
                    catch (Exception)
                    { }
                    logger.Error($"LiveDeviceAccess read values error. Message: {ex.Message}, " +
                                 $"Error: {ex.ErrorCode}, DeviceError: {ex.DeviceError}, " +
                                 $"DeviceMessage: {ex.DeviceMessage}, DeviceName: {Device.Name}, " +
                                 $"Serial: {Device.SerialNumber}, " +
                                 $"Interface: {CommunicationSettings}");
                    FireOnConnectionStateChanged(Device.DatabaseId, false, false, ConnectInfoKeys.DeviceNotResponding, listener);
                }
                catch (Exception ex)
                {
                    // Applies the same recovery to other exceptions, including parse failures
                    // raised inside GetChannelInfo, but logs no device error details.
                    try
                    {
                        commbase.Disconnect();
                    }
                    catch (Exception)
                    { }
                    logger.Error($"LiveDeviceAccess common read values error error. Message: {ex.Message}, " +
                                 $"DeviceName: {Device.Name}, Serial: {Device.SerialNumber}, " +
                                 $"Interface: {CommunicationSettings}");
                    FireOnConnectionStateChanged(Device.DatabaseId, false, false, ConnectInfoKeys.DeviceNotResponding, listener);
                }
            }

            return data;
        }
    }
}
