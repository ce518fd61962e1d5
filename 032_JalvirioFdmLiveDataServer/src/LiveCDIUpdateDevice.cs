/*
 * Reads channel configuration and live measurements from a device over the CDI protocol.
 * Initialize chooses a serial, Ethernet or USB transport from the runtime type of the
 * communication settings, and it must run first because every other method casts Communication to
 * CDICommunicationBase. Each channel getter sends one Read to block 0x01F4, addressing the channel
 * by splitting its number into an array byte and an instance byte. Each getter falls back to a
 * fixed default when the reply is null or too short. ReadValues polls every configured channel
 * under one shared timestamp and decodes a double plus a 16-bit flag word from each reply. When a
 * channel fails, it disconnects, logs the error and raises a not-responding state change.
 */
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;
using Jalvirio.Fdm.LiveDataInterfaces;
using System;
using System.Collections.Generic;

namespace Jalvirio.Fdm.LiveDataServers
{
    internal class LiveCDIUpdateDevice : LiveUpdateDevice
    {
        /// <summary>
        /// These are the range defaults returned when the device type or firmware gives no
        /// per-channel zoom, or when the reply is null or empty.
        /// </summary>
        public const float DefaultUpperZoom = 100.0f;
        public const float DefaultLowerZoom = 0.0f;
        /// <summary>
        /// GetFirmwareVersion returns this when no version can be read. Because it is negative it
        /// is below 20000, so a DataLogger with unknown firmware gets the default zoom range.
        /// </summary>
        public const Int32 UnknownFirmwareVersion = -1;

        public LiveCDIUpdateDevice(Int64 uuid, string owner, ILiveDevice device, ILiveComSettings deviceCommunication)
            : base(uuid, owner, device, deviceCommunication)
        {
        }

        /// <summary>
        /// Takes the low byte of the channel number as the CDI instance; e.g. 515 (0x0203) gives 3.
        /// </summary>
        private Byte GetInstanceId(Int32 number)
        {
            return (Byte)(number & 0xFF);
        }

        /// <summary>
        /// Takes bits 8..15 of the channel number as the CDI array id; e.g. 515 (0x0203) gives 2.
        /// Bits above 15 are dropped.
        /// </summary>
        private Byte GetArrayId(Int32 number)
        {
            return (Byte)(number >> 8 & 0xFF);
        }

        /// <summary>
        /// Reads parameter 0 at array 0, instance 0. At least two bytes are needed to build the
        /// count; otherwise 0 channels are reported.
        /// </summary>
        protected override UInt16 GetChannelCount()
        {
            CDICommunicationBase commbase = (CDICommunicationBase)Communication;
            Byte[] value = commbase.Read(new CDIParameterInfo()
            {
                ArrayId = 0,
                BlockId = 0x01F4,
                Instance = 0,
                ParamId = 0
            });

            if (value != null && value.Length > 1) return BitConverter.ToUInt16(value, 0);
            else return 0;
        }

        /// <summary>
        /// Parameter 1 holds the enabled flag. A null reply reads as inactive, and any non-zero
        /// first byte reads as active.
        /// </summary>
        protected override Boolean GetChannelState(Int32 number)
        {
            CDICommunicationBase commbase = (CDICommunicationBase)Communication;
            Byte[] value = commbase.Read(new CDIParameterInfo()
            {
                ArrayId = GetArrayId(number),
                BlockId = 0x01F4,
                Instance = GetInstanceId(number),
                ParamId = 1
            });
            return value != null && BitConverter.ToBoolean(value, 0);
        }

        /// <summary>
        /// Decodes parameter 4 as UTF-8 and trims NUL characters from both ends, so a zero-filled
        /// fixed-width field yields only its text. A null reply gives an empty string.
        /// </summary>
        protected override String GetChannelName(Int32 number)
        {
            CDICommunicationBase commbase = (CDICommunicationBase)Communication;
            Byte[] value = commbase.Read(new CDIParameterInfo()
            {
                ArrayId = GetArrayId(number),
                BlockId = 0x01F4,
                Instance = GetInstanceId(number),
                ParamId = 4
            });
            if (value != null) return System.Text.Encoding.UTF8.GetString(value).Trim(new Char[] { '\0' });
            return String.Empty;
        }

        /// <summary>
        /// Uses the same decoding as GetChannelName, applied to parameter 5.
        /// </summary>
        protected override String GetChannelUnit(Int32 number)
        {
            CDICommunicationBase commbase = (CDICommunicationBase)Communication;
            byte[] value = commbase.Read(new CDIParameterInfo()
            {
                ArrayId = GetArrayId(number),
                BlockId = 0x01F4,
                Instance = GetInstanceId(number),
                ParamId = 5
            });
            if (value != null) return System.Text.Encoding.UTF8.GetString(value).Trim(new Char[] { '\0' });
            return String.Empty;
        }

        /// <summary>
        /// Only the first byte of parameter 6 is used. A return of 0xFF means nothing was read.
        /// </summary>
        protected override Byte GetChannelDecimalPlaces(Int32 number)
        {
            CDICommunicationBase commbase = (CDICommunicationBase)Communication;
            Byte[] value = commbase.Read(new CDIParameterInfo()
            {
                ArrayId = GetArrayId(number),
                BlockId = 0x01F4,
                Instance = GetInstanceId(number),
                ParamId = 6
            });
            if (value != null && value.Length > 0) return value[0];
            else return 0xFF;
        }

        /// <summary>
        /// Casts the first byte of parameter 2 directly to ChannelTypes. With no reply, the
        /// unchecked cast of -1 returns a value that no single reply byte (0..255) can produce.
        /// </summary>
        protected override ChannelTypes GetChannelType(Int32 number)
        {
            CDICommunicationBase commbase = (CDICommunicationBase)Communication;
            Byte[] value = commbase.Read(new CDIParameterInfo()
            {
                ArrayId = GetArrayId(number),
                BlockId = 0x01F4,
                Instance = GetInstanceId(number),
                ParamId = 2
            });
            if (value != null && value.Length > 0) return (ChannelTypes)value[0];
            else return unchecked((ChannelTypes)(-1));
        }

        /// <summary>
        /// Handles parameter 3 the same way as the channel type, with the same -1 fallback.
        /// </summary>
        protected override ChannelCounterTypes GetChannelCounterType(Int32 number)
        {
            CDICommunicationBase commbase = (CDICommunicationBase)Communication;
            Byte[] value = commbase.Read(new CDIParameterInfo()
            {
                ArrayId = GetArrayId(number),
                BlockId = 0x01F4,
                Instance = GetInstanceId(number),
                ParamId = 3
            });
            if (value != null && value.Length > 0) return (ChannelCounterTypes)value[0];
            else return unchecked((ChannelCounterTypes)(-1));
        }

        /// <summary>
        /// A DataLogger below firmware 20000, a PressureConverter and any other type return
        /// DefaultUpperZoom without touching the device. A DataLogger from firmware 20000 up jumps
        /// into the DataGate branch and reads parameter 14 as a float. E.g. fwVersion 19999 gives
        /// 100, while 20000 reads the device.
        /// </summary>
        protected override float GetChannelUpperZoom(Int32 number, Int32 fwVersion)
        {
            switch (Device.Type)
            {
                case DeviceTypes.DataLogger:
                    if (fwVersion < 20000) return DefaultUpperZoom;
                    // C# forbids implicit fall-through, so goto case lets a newer DataLogger share
                    // the DataGate read.
                    goto case DeviceTypes.DataGate;
                case DeviceTypes.PressureConverter:
                    return DefaultUpperZoom;
                case DeviceTypes.DataGate:
                    CDICommunicationBase commbase = (CDICommunicationBase)Communication;
                    Byte[] value = commbase.Read(new CDIParameterInfo()
                    {
                        ArrayId = GetArrayId(number),
                        BlockId = 0x01F4,
                        Instance = GetInstanceId(number),
                        ParamId = 14
                    });
                    if (value != null && value.Length > 0) return BitConverter.ToSingle(value, 0);
                    else return DefaultUpperZoom;
                default:
                    return DefaultUpperZoom;
            }
        }

        /// <summary>
        /// Mirrors GetChannelUpperZoom for the lower bound: it reads parameter 13 and falls back to
        /// DefaultLowerZoom.
        /// </summary>
        protected override float GetChannelLowerZoom(Int32 number, Int32 fwVersion)
        {
            switch (Device.Type)
            {
                case DeviceTypes.DataLogger:
                    if (fwVersion < 20000) return DefaultLowerZoom;
                    goto case DeviceTypes.DataGate;
                case DeviceTypes.PressureConverter:
                    return DefaultLowerZoom;
                case DeviceTypes.DataGate:
                    CDICommunicationBase commbase = (CDICommunicationBase)Communication;
                    Byte[] value = commbase.Read(new CDIParameterInfo()
                    {
                        ArrayId = GetArrayId(number),
                        BlockId = 0x01F4,
                        Instance = GetInstanceId(number),
                        ParamId = 13
                    });
                    if (value != null && value.Length > 0) return BitConverter.ToSingle(value, 0);
                    else return DefaultLowerZoom;
                default:
                    return DefaultLowerZoom;
            }
        }

        /// <summary>
        /// Only DataLogger and DataGate devices are queried. The method reads block 0, parameter 0
        /// and takes an Int32 starting at byte offset 3.
        /// </summary>
        protected override Int32 GetFirmwareVersion()
        {
            if (Device.Type != DeviceTypes.DataLogger && Device.Type != DeviceTypes.DataGate) return UnknownFirmwareVersion;
            CDICommunicationBase commbase = (CDICommunicationBase)Communication;
            Byte[] value = commbase.Read(new CDIParameterInfo()
            {
                ArrayId = 0,
                BlockId = 0,
                Instance = 0,
                ParamId = 0
            });
            if (value != null && value.Length > 4) return BitConverter.ToInt32(value, 3);
            return UnknownFirmwareVersion;
        }

        /// <summary>
        /// Each settings check is independent, so whichever type matches replaces Communication; if
        /// none matches, Communication keeps its previous value. UTF-8 support is flagged whatever
        /// the transport, matching the UTF-8 decoding of names and units.
        /// </summary>
        public override void Initialize()
        {
            LiveSerialComSettings serialsettings = CommunicationSettings as LiveSerialComSettings;
            if (serialsettings != null)
            {
                // The serial transport gets read and write timeouts of 10000, set after
                // construction through the shared base type.
                Communication = new CDISerialCommunication(serialsettings.ComPort, serialsettings.Baudrate, false, false);
                ((DeviceAccess.Communication.DeviceCommunicationBase)Communication).ReadTimeout = 10000;
                ((DeviceAccess.Communication.DeviceCommunicationBase)Communication).WriteTimeout = 10000;
            }

            LiveTcpComSettings ethernetsettings = (CommunicationSettings as LiveTcpComSettings);
            if (ethernetsettings != null)
            {
                Communication = new CDIEthernetCommunication(ethernetsettings.Address, ethernetsettings.Port, 15000, 3);
            }

            LiveUsbComSettings usbsettings = (CommunicationSettings as LiveUsbComSettings);
            if (usbsettings != null)
            {
                Communication = new CDIUSBCommunication(usbsettings.DeviceTag, usbsettings.DeviceSerialNumber);
            }
            Device.IsUTF8Supported = true;
        }

        /// <summary>
        /// Returns the readings of this pass keyed by channel number. A channel whose reply is null
        /// or shorter than 10 bytes is left out of the result.
        /// </summary>
        public override Dictionary<Int32, ILiveChannelData> ReadValues(String listener)
        {
            Dictionary<Int32, ILiveChannelData> data = new Dictionary<Int32, ILiveChannelData>();

            if (Channels == null || Channels.IsEmpty()) return data;

            CDICommunicationBase commbase = (CDICommunicationBase)Communication;
            CDIParameterInfo param = new CDIParameterInfo()
            {
                BlockId = 0x01F4,
                ParamId = 0x000C
            };

            // All channels of one poll share a single timestamp, even though they are read one
            // after another.
            Int64 timestamp = DateTime.Now.Ticks;

            foreach (ILiveChannel channel in Channels)
            {
                try
                {
                    // One parameter object is reused for every channel. Only the array id and
                    // instance change, split the same way as in GetArrayId and GetInstanceId.
                    param.ArrayId = (Byte)(channel.Number >> 8 & 0xFF);
                    param.Instance = (Byte)(channel.Number & 0xFF);
                    Byte[] value = commbase.Read(param);
                    // The reply holds a double in bytes 0..7 and a flag word in bytes 8..9, so 10
                    // bytes is the minimum length.
                    if (value != null && value.Length > 9)
                    {
                        UInt16 flags = BitConverter.ToUInt16(value, 8);
                        // E.g. flags 0x0012 give state 2 and limit bits 0x0010.
                        ValueStates valueState = (ValueStates)(Byte)(flags & 0x000F); //bits 0..3
                        ValueLimits valueLimit = (ValueLimits)(UInt16)(flags & 0xFFF0); //bits 4..15
                        Double rawValue = 0.0d;

                        try
                        {
                            // If this conversion throws, rawValue stays 0.0 and the entry is still
                            // added with its flags.
                            rawValue = BitConverter.ToDouble(value, 0);
                        }
                        catch (Exception)
                        { }

                        // If a channel number appears twice in Channels, Add throws, and the
                        // general handler below catches it.
                        data.Add(channel.Number,
                                 new LiveChannelData(
                                     channel.Device.DatabaseId,
                                     channel.Number,
                                     timestamp,
                                     rawValue,
                                     valueState,
                                     valueLimit));
                    }
                }
                catch (DeviceAccess.Communication.DeviceCommunicationException ex)
                {
                    // Disconnect errors are swallowed so that logging and the notification still
                    // run. The loop then moves on to the next channel, so one unreachable device
                    // can raise the event once per channel.
                    try
                    {

                        commbase.Disconnect();
                    }
                    catch (Exception)
                    {
                    }
                    logger.Error($"LiveDeviceAccess read values error. Message: {ex.Message}, " +
                                 $"Error: {ex.ErrorCode}, DeviceError: {ex.DeviceError}, " +
                                 $"DeviceMessage: {ex.DeviceMessage}, DeviceName: {Device.Name}, " +
                                 $"Serial: {Device.SerialNumber}, " +
                                 $"Interface: {CommunicationSettings}");
                    // Tells the listener that requested this read that the device is not
                    // responding.
                    FireOnConnectionStateChanged(Device.DatabaseId, false, false, ConnectInfoKeys.DeviceNotResponding, listener);
                }
                catch (Exception ex)
                {
                    // Applies the same recovery to any other exception, but the log line carries
                    // no device error details.
                    try
                    {
                        commbase.Disconnect();
                    }
                    catch (Exception)
                    {
                    }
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
