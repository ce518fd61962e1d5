/*
 * Reads recorder mass-storage files: a configuration section that describes channels, groups,
 * analysis slots, limits, batches and external water settings, followed by checksummed data blocks
 * that hold sampled values, event messages and periodic analysis reports. ParseConfiguration walks
 * tagged configuration blocks and builds one configuration object. Every later data read depends
 * on that object for channel numbers, group membership, string widths and protocol version.
 * ParseRecordDataBlock validates each data block, routes it by its control byte to the value,
 * message or report readers, and merges the results into one block per configuration id. All
 * readers consume the stream strictly in order, so each field must be read, or skipped by its
 * exact size.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Reports;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using static Jalvirio.DeviceAccess.Connection.Shared.DeviceRecordData;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Jalvirio.DeviceAccess.Connection.Shared.Messages;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45
{
    /// <summary>
    /// The overrides supply configuration and data block parsing for this recorder. Each private
    /// helper decodes one record layout and advances the shared reader past exactly the bytes it
    /// decoded or skipped, so the next helper starts at its own first byte.
    /// </summary>
    public sealed class MemographM_RSG45StorageInterpreter : RecorderStorageInterpreter3
    {
        /// <summary>
        /// Channel numbering offsets: analog channels keep their raw number, digital channels are
        /// shifted by 40 and math channels by 40 + 20 = 60, so one Channels list can hold all three
        /// kinds without collisions. GetDigitalChannels, GetMathChannels and GetChannelReports all
        /// apply these same offsets and must stay in step.
        /// </summary>
        private const byte U8_MAX_ANALOG_IN = 40;
        private const byte U8_MAX_DIGITAL_IN = 20;
        private const byte U8_MAX_MATH = 12;

        /// <summary>
        /// Client type paired with this interpreter.
        /// </summary>
        public override Type DeviceClient
        {
            get { return typeof(MemographM_RSG45Client); }
        }

        #region RecordDataInterpreter Members
        /// <summary>
        /// Returns the constant 47 as an invariant-culture string. IsConfigurationKnown parses it
        /// back to a number and compares it with the module id read from the file.
        /// </summary>
        protected override string GetProgramName()
        {
            return 47.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Checks only the first configuration block header: the file is accepted only if that
        /// block is the basic one and its module id equals the number from GetProgramName. The
        /// reader is left after the basic fields and is not rewound here.
        /// </summary>
        protected override bool IsConfigurationKnown(EndianBinaryReader br)
        {
            var blockId = (RecorderBlockHeader.ConfigControlChars) br.ReadByte();
            // The block length is read only to step past the three-byte header, which is one id
            // byte plus a UInt16.
            br.ReadUInt16();  //blockLength

            if (blockId != RecorderBlockHeader.ConfigControlChars.Basic)
                return false;

            // Config id 0 is passed because only the module id is compared here.
            var conf = (MemographM_RSG45Configuration) GetBasicConfiguration(br, 0u);
            return ushort.Parse(GetProgramName()) == conf.ModuleId;
        }

        /// <summary>
        /// Builds the configuration from the section at the reader's current position. Layout:
        /// UInt16 length, a start tag byte that must be 32, a UInt32 config id, two skipped UInt32
        /// fields, and the first data timestamp. Tagged blocks follow until the NoMore tag, a
        /// repeated or unknown tag, or the length bound. Format problems return MassStorageDamaged.
        /// Exceptions are logged and rethrown as DeviceClientException.
        /// </summary>
        protected override MassStorageQuality ParseConfiguration(EndianBinaryReader br, out IDeviceConfiguration config)
        {
            // Replaced by the basic block's object once that block is read; until then the helper
            // readers receive this empty instance.
            config = new MemographM_RSG45Configuration();
            UInt16 length = 0;
            try
            {
                // Start of the section; the loop bound below is measured from here.
                Int64 configPosition = br.BaseStream.Position;

                // The checksum is verified before any field is decoded, and a bad checksum marks
                // the whole storage damaged.
                if (!IsConfigurationChecksumValid(br))
                {
                    Logger.Error("Can't read configuration -> crc is invalid", DeviceAccessCodes.DataCorruptionDetected);
                    return MassStorageQuality.MassStorageDamaged;
                }

                length = br.ReadUInt16();
                Byte confEventPointer = br.ReadByte();
                UInt32 confConfigID = br.ReadUInt32();
                br.ReadUInt32();
                br.ReadUInt32();
                // Timestamp of the first recorded data. Its local time, UTC offset and 25-hour
                // flag are copied into the basic configuration and later seed the Begin of each
                // new data block.
                StDateTimeUtc first = br.ReadStDateTimeUtc();
                TimeSpan firstOffset = GetUTCOffset(first);
                DateTime firstTime = GetRecordTime(first);

                if (confEventPointer != 32)
                {
                    Logger.Error("Invalid configuration data block start tag.", DeviceAccessCodes.DataCorruptionDetected);
                    return MassStorageQuality.MassStorageDamaged;
                }

                // Block ids seen so far. Multi-entry blocks (analog, digital, math, group, limit)
                // are consumed as a whole run by their readers, so the same id appearing again
                // means either the end of the section or corruption.
                List<RecorderBlockHeader.ConfigControlChars> triggerOnce = new List<RecorderBlockHeader.ConfigControlChars>();

                // Example: for a section starting at 0 with length 1200, blocks are read while the
                // position is below 1204.
                while (br.BaseStream.Position < configPosition + length + 4) // 4 uint16 length bytes
                {
                    Int64 p = br.BaseStream.Position;
                    var blockId = (RecorderBlockHeader.ConfigControlChars) br.ReadByte();
                    br.ReadUInt16();  //blockLength

                    // A repeated id is accepted only when IsConfigurationEndPosition reports the
                    // end of the configuration; otherwise parsing stops and the storage is marked
                    // damaged.
                    if (triggerOnce.Contains(blockId))
                    {
                        if (IsConfigurationEndPosition(br))
                            return MassStorageQuality.Ok;
                        Logger.Error("Can't find next configuration block to read! Skip it...", DeviceAccessCodes.DataCorruptionDetected);
                        return MassStorageQuality.MassStorageDamaged;
                    }
                    triggerOnce.Add(blockId);

                    switch (blockId)
                    {
                        case RecorderBlockHeader.ConfigControlChars.Basic:
                            // The other blocks read string widths and maximum counts from the
                            // object created here, so they rely on the basic block being parsed
                            // first. The header values read above are stored on this object in the
                            // lines below.
                            RecorderBasicConfiguration basicConfig = GetBasicConfiguration(br, confConfigID);
                            config = basicConfig;
                            if (basicConfig == null)
                                return MassStorageQuality.MassStorageDamaged;

                            ((RecorderBasicConfiguration2) config).FirstDataTimestamp = firstTime;
                            ((RecorderBasicConfiguration2) config).FirstUTCOffset = firstOffset;
                            ((RecorderBasicConfiguration2) config).IsSummerNormalTimeChangeActiv = first.Is25Hour;

                            break;
                        // Each channel reader steps back over the header just read and then
                        // consumes every entry of the run itself.
                        case RecorderBlockHeader.ConfigControlChars.Analog:
                            config.Channels.AddRange(GetAnalogChannels(br, config as MemographM_RSG45Configuration));
                            break;
                        case RecorderBlockHeader.ConfigControlChars.Digital:
                            config.Channels.AddRange(GetDigitalChannels(br, config as MemographM_RSG45Configuration));
                            break;
                        case RecorderBlockHeader.ConfigControlChars.Math:
                            config.Channels.AddRange(GetMathChannels(br, config as MemographM_RSG45Configuration));
                            break;
                        // Groups need the channel list already filled, because GetGroupsV2 keeps
                        // only channel numbers that exist in config.Channels.
                        case RecorderBlockHeader.ConfigControlChars.Group:
                            ((MemographM_RSG45Configuration) config).Groups.AddRange(GetGroupsV2(br, config as MemographM_RSG45Configuration));
                            break;
                        // Must be present before any analysis report is decoded, because
                        // GetReportType indexes its AnalysisInfos.
                        case RecorderBlockHeader.ConfigControlChars.Analysis:
                            ((MemographM_RSG45Configuration) config).Analysis = GetAnalysis(br, config as MemographM_RSG45Configuration);
                            break;
                        case RecorderBlockHeader.ConfigControlChars.Limit:
                            ((MemographM_RSG45Configuration) config).Limits = GetLimits(br, config as MemographM_RSG45Configuration);
                            break;
                        case RecorderBlockHeader.ConfigControlChars.Batch:
                            ((MemographM_RSG45Configuration) config).Batches = GetBatches(br, config as MemographM_RSG45Configuration);
                            break;
                        // The channel counts read here decide how many report entries
                        // GetInfiltrationWaterReports and GetMinMaxFloatingReports decode rather
                        // than skip.
                        case RecorderBlockHeader.ConfigControlChars.Abwasser:
                            ((MemographM_RSG45Configuration) config).ExternalWater = GetExternalWater(br, config as MemographM_RSG45Configuration);
                            break;
                        case RecorderBlockHeader.ConfigControlChars.ApplicationSettings:
                            ((MemographM_RSG45Configuration) config).ApplicationSettings = GetApplicationSettings(br, config as MemographM_RSG45Configuration);
                            break;
                        // Explicit terminator of the block list.
                        case RecorderBlockHeader.ConfigControlChars.NoMore:
                            return MassStorageQuality.Ok;
                        // An unknown id is handled the same way as a repeated one.
                        default:
                            if (IsConfigurationEndPosition(br))
                                return MassStorageQuality.Ok;
                            Logger.Error("Can't find next configuration block to read! Skip it...", DeviceAccessCodes.DataCorruptionDetected);
                            return MassStorageQuality.MassStorageDamaged;
                    }
                }
                // Reached when the section length is used up without a terminator.
                return MassStorageQuality.Ok;
            }
            catch (Exception ex)
            {
                // The file name for the log and the exception message comes from casting the base
                // stream to FileStream.
                Logger.Error("Exception occured in ParseConfiguration! File: " + ((FileStream) br.BaseStream).Name,
                    DeviceAccessCodes.DataCorruptionDetected, ex);
                throw new DeviceClientException(DeviceAccessCodes.DataCorruptionDetected, DeviceAccessCatgories.Transport,
                    "Exception occured in ParseConfiguration! File: " + ((FileStream) br.BaseStream).Name);
            }
            finally
            {
                // Runs on every exit path, including the early returns and the rethrow. It leaves
                // the reader at absolute position length + 4 from the start of the stream. If the
                // exception came before length was read, length is still 0 and the reader lands at
                // position 4.
                br.Seek(length + 4, SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// Decodes one data block at the current position. Layout: UInt16 length, a checksum check,
        /// control byte, UInt32 config id, UInt32 offset, UInt32 serial number, one record data
        /// set, then a trailer of UInt16 CRC, control byte and length that must repeat the leading
        /// ones. Results are merged into the record data's block for that config id.
        /// </summary>
        protected override MassStorageQuality ParseRecordDataBlock(EndianBinaryReader br, DateTime startTime, DateTime stopTime,
            MassStorageDeviceRecordData recordData, IDeviceConfiguration deviceConfig)
        {
            // Kept so the finally clause can jump to the next block whatever happened inside.
            Int64 start = br.BaseStream.Position;
            UInt16 length = 0;
            try
            {
                length = br.ReadUInt16();
                // The checksum check starts at the length field just read, two bytes back.
                if (!IsDataBlockChecksumValid(br, br.BaseStream.Position - 2))
                {
                    Logger.Error("Invalid data block crc.", DeviceAccessCodes.DataCorruptionDetected);
                    return MassStorageQuality.MassStorageDamaged;
                }

                // The control byte is stored on the block and drives ReadRecordDataSet. dsOffset
                // and dsSerialNumber are used only when a new block object is created.
                var dataBlockControlChar = br.ReadByte();
                var confId = br.ReadUInt32();
                UInt32 dsOffset = br.ReadUInt32();
                UInt32 dsSerialNumber = br.ReadUInt32();
                var conf = (MemographM_RSG45Configuration) deviceConfig;

                // One data block object per configuration id: later blocks with the same id add
                // their values, messages and reports to it instead of creating a new one.
                var dataBlock = (MemographM_RSG45DataBlock) recordData.DataBlock.GetBlockByConfig(confId);
                if (dataBlock == null)
                {
                    // A new block starts at the configuration's first data timestamp.
                    // IsStandardTime is the inverse of the summer/normal time switch flag.
                    dataBlock = new MemographM_RSG45DataBlock(dsOffset, dsSerialNumber)
                                    {
                                        ConfigurationId = confId,
                                        DeviceConfiguration = deviceConfig,
                                        Begin = conf.FirstDataTimestamp,
                                        BeginUTCOffset = conf.FirstUTCOffset,
                                        IsStandardTime = !conf.IsSummerNormalTimeChangeActiv,
                                        IsUserLogged = false
                                    };
                    recordData.DataBlock.Add(dataBlock);
                }

                // These fields are overwritten by every block merged into the same object, so they
                // describe the most recently read block.
                dataBlock.ControlChar = dataBlockControlChar;
                dataBlock.Length = length;
                dataBlock.StartPosition = start;
                dataBlock.File = ((FileStream) br.BaseStream).Name;

                // Fails when the control byte is unknown. The block's Quality is then
                // MassStorageDamaged and is returned as is.
                Boolean status = ReadRecordDataSet(br, dataBlock, conf);
                if (status == false || dataBlock.Quality != MassStorageQuality.Ok)
                {
                    Logger.Error("Key while reading record data set. Position: " + br.BaseStream.Position + " DataBlock Begin: " + dataBlock.StartPosition, DeviceAccessCodes.DataCorruptionDetected);
                    return dataBlock.Quality;
                }

                // The trailing CRC is read past without use. The repeated control byte and length
                // confirm that the data set was read to its exact end.
                br.ReadUInt16(); // CRC
                byte conlchar = br.ReadByte();
                UInt16 conlen = br.ReadUInt16();

                // Example: a block with control byte 0x12 and length 40 passes only if the trailer
                // also holds 0x12 and 40.
                return conlchar == dataBlockControlChar && length == conlen ? MassStorageQuality.Ok : MassStorageQuality.MassStorageDamaged;
            }
            catch (Exception ex)
            {
                Logger.Error("Exception occured in ParseRecordDataBlock! File: " + ((FileStream) br.BaseStream).Name,
                    DeviceAccessCodes.DataCorruptionDetected, ex);
                // Exceptions here mark only this block damaged and are not rethrown. The finally
                // clause still moves the reader to the next block.
                return MassStorageQuality.MassStorageDamaged;
            }
            finally
            {
                // Example: a block at 5000 with length 60 leaves the reader at 5064. If an early
                // exception left length at 0, the reader lands at start + 4.
                br.BaseStream.Position = start + length + 4; // 4 uint16 length bytes
            }
        }

        /// <summary>
        /// Reads the basic settings in fixed order; object initializer assignments run top to
        /// bottom, matching the on-disk order. The short strings each have a leading length byte.
        /// Name and Tag have a count byte that is doubled before being passed to ReadWideString.
        /// The Len values size the fixed-width strings in later entries, and ProtocolVersion gates
        /// optional fields in messages and application settings.
        /// </summary>
        protected override RecorderBasicConfiguration GetBasicConfiguration(EndianBinaryReader br, uint configId)
        {
            return new MemographM_RSG45Configuration()
            {
                Id = configId,
                ProtocolVersion = br.ReadByte(),
                OrderCode = ReadString(br, br.ReadByte()),
                SerialNumber = ReadString(br, br.ReadByte()),
                Version = ReadString(br, br.ReadByte()),
                ENPVersion = ReadString(br, br.ReadByte()),
                ProgramInfo = ReadString(br, br.ReadByte()),
                Name = ReadWideString(br, br.ReadByte() * 2),
                Tag = ReadWideString(br, br.ReadByte() * 2),
                ManufacturerId = br.ReadUInt16(),
                ModuleId = br.ReadUInt16(),
                MaxAnalogChannelCount = br.ReadByte(),
                MaxDigitalChannelCount = br.ReadByte(),
                MaxMathChannelCount = br.ReadByte(),
                MaxRelaisCount = br.ReadByte(),
                MaxGroupsCount = br.ReadByte(),
                MaxChannelsPerGroup = br.ReadByte(),
                MaxLimitCount = br.ReadByte(),
                LenUnitName = br.ReadByte(),
                LenChName = br.ReadByte(),
                LenDim = br.ReadByte(),
                LenGroup = br.ReadByte(),
                LenOnOff = br.ReadByte(),
                OptionApp = br.ReadByte(),
                NrAnalysis = br.ReadByte(),
                TimeZone = br.ReadByte(),
                IsSummerNormalTimeChangeActiv = br.ReadByte() > 0,
            };
        }

        #endregion

        #region DataBlockInterpreter

        /// <summary>
        /// Routes a data set by its control byte. The full byte is checked for a text message
        /// first; otherwise the high nibble picks the value, high-speed or analysis reader, and the
        /// low bits are passed on as group id or analysis index. Example: for control byte 0x23 the
        /// switch sees 0x20, and the callee uses 3 from the low bits.
        /// </summary>
        bool ReadRecordDataSet(EndianBinaryReader br, MemographM_RSG45DataBlock dataBlockBase, MemographM_RSG45Configuration deviceConfig)
        {
            Int64 dataSetStart = br.BaseStream.Position;
            var dsControlChar = (RecorderDataBlockBase.RecordDataControlKeys) dataBlockBase.ControlChar;
            if (dsControlChar == RecorderDataBlockBase.RecordDataControlKeys.TextMessage1)
            {
                dataBlockBase.Messages.Add(GetTextMessage(br, deviceConfig));
            }
            else
                switch ((RecorderDataBlockBase.RecordDataControlKeys) (Byte) (dataBlockBase.ControlChar & 0xF0))
                {
                    case RecorderDataBlockBase.RecordDataControlKeys.DigitalAnalog:
                        dataBlockBase.Values.AddRange(GetAnalogDigitalMathValues(br, dataBlockBase.ControlChar, deviceConfig));
                        break;
                    case RecorderDataBlockBase.RecordDataControlKeys.HighSpeed:
                        dataBlockBase.Values.AddRange(GetHighSpeedValues(br, dataBlockBase.ControlChar, deviceConfig));
                        break;
                    case RecorderDataBlockBase.RecordDataControlKeys.Analysis:
                        dataBlockBase.Reports.AddRange(GetAnalysisReports(br, dataBlockBase.ControlChar, deviceConfig));
                        break;
                    default:
                        // Marks the block damaged so ParseRecordDataBlock returns this quality.
                        dataBlockBase.Quality = MassStorageQuality.MassStorageDamaged;
                        Logger.Error("ReadRecordDataSet: Unknown dsControlChar! Position: " + br.BaseStream.Position + " Record data set begin: " + dataSetStart);
                        return false;
                }
            return true;
        }

        /// <summary>
        /// Reads one high-speed record for a group: a timestamp, a skipped byte, a UInt32 holding
        /// eight 4-bit channel types from the most significant nibble down, and a sample count
        /// shared by all channels. Each non-zero nibble consumes the next channel of the group's
        /// InternChannelNumbers. A type 1 channel reads count analog samples, and a type 3 channel
        /// reads one flag word.
        /// </summary>
        List<IDeviceValue> GetHighSpeedValues(EndianBinaryReader br, Byte controlChar, IDeviceConfiguration deviceConfig)
        {
            List<IDeviceValue> retVal = new List<IDeviceValue>();
            MemographM_RSG45Configuration conf = (MemographM_RSG45Configuration) deviceConfig;
            // The low nibble of the control byte is the group id. Without that group the rest of
            // the record cannot be decoded, so nothing more is read and an empty list is returned.
            MemographM_RSG45Group group = conf.Groups.GetGroupById(controlChar & 0x0F);

            if (group == null)
            {
                Logger.Error("MemographM_RSG45StorageInterpreter.GetHighSpeedValues unknown group. File: {0}, Pos: {1}", ((FileStream)br.BaseStream).Name, br.BaseStream.Position);
                return retVal;
            }

            // One timestamp covers all channels in the record; sample i of each channel is placed
            // i × 100 ms after it.
            StDateTimeUtc timestamp = br.ReadStDateTimeUtc();
            TimeSpan timestampOffset = GetUTCOffset(timestamp);
            DateTime timeStamp = GetRecordTime(timestamp);
            br.ReadByte();
            UInt32 channelTypes = br.ReadUInt32();
            Byte countValues = br.ReadByte();

            // channelCounter is compared before it is incremented, starting at -1, so the loop
            // body runs nine times. After eight 4-bit shifts all 32 bits are gone, and the ninth
            // pass sees type 0.
            Int32 channelCounter = -1;
            Int32 channelNrIndex = -1;
            while (channelCounter++ < 8)
            {
                // Top nibble of the remaining word; the shift at the end of the loop brings up the
                // next one. Example: 0x13000000 gives type 1, then type 3, then zeros.
                Byte channelType = (Byte) (channelTypes >> 28);
                if (0 != channelType)
                {
                    // Get channel number from channel group
                    Int16 channelNr = 0x7FFF;
                    // The group index follows the count of non-zero nibbles so far, so the nth
                    // active type maps to the nth internal channel number. Past the end of the
                    // list, 0x7FFF is kept.
                    if (ExistsGroupValue(group, ++channelNrIndex))
                        channelNr = group.InternChannelNumbers[channelNrIndex];
                    IDeviceChannel channel = deviceConfig.Channels.GetByNr(channelNr);
                    // Falls back to the raw number when the channel is unknown. Such values are
                    // still read, which keeps the stream aligned, but they are dropped below.
                    UInt16 number = channel != null ? channel.Number : (UInt16) channelNr;
                    List<IDeviceValue> values = null;

                    switch (channelType)
                    {
                        case 0x01:
                            values = GetAnalogHighspeedValues(br, countValues, timeStamp, timestampOffset, timestamp.Is25Hour, group.Number, number);
                            break;
                        case 0x03:
                            values = GetDigitalHighspeedValues(br, countValues, timeStamp, timestampOffset, timestamp.Is25Hour, group.Number, number);
                            break;
                    }
                    // Values are added only for channels present in the configuration.
                    if (values != null && channel != null)
                        retVal.AddRange(values);
                }
                channelTypes <<= 4;
            }
            return retVal;
        }

        /// <summary>
        /// One UInt16 carries the digital samples, bit 0 first, spaced 100 ms apart from the record
        /// timestamp. Example: count 3 and flags 0b101 give true at +0 ms, false at +100 ms and
        /// true at +200 ms.
        /// </summary>
        List<IDeviceValue> GetDigitalHighspeedValues(EndianBinaryReader br, Byte countValues, DateTime timeStamp, TimeSpan offset, bool isHour25, UInt16 groupId, UInt16 channelNr)
        {
            UInt16 flags = br.ReadUInt16();
            List<IDeviceValue> retVal = new List<IDeviceValue>();

            for (Int32 i = 0; i < countValues; i++)
            {
                MemographM_RSG45DigitalValue digitalValue = new MemographM_RSG45DigitalValue {IsHighSpeed = true, TimeStamp = timeStamp.AddMilliseconds(i*100), TimeUTCOffset = offset, Value = (flags & 0x01) == 0x01, GroupId = groupId, ChannelNr = channelNr, IsHour25 = isHour25};
                flags >>= 1;

                // Samples whose timestamp IsValidDateTime rejects are left out. The flag word is
                // already consumed, so leaving a sample out does not shift the stream.
                if (IsValidDateTime(digitalValue))
                    retVal.Add(digitalValue);
            }
            return retVal;
        }

        /// <summary>
        /// Each sample is a UInt16 status followed by a float, spaced 100 ms apart. The status
        /// gives state, memory mode and limit key. Min and max are set to the sample value itself.
        /// </summary>
        List<IDeviceValue> GetAnalogHighspeedValues(EndianBinaryReader br, Byte countValues, DateTime timeStamp, TimeSpan offset, bool isHour25, UInt16 groupId, UInt16 channelNr)
        {
            List<IDeviceValue> retVal = new List<IDeviceValue>();
            for (Int32 i = 0; i < countValues; i++)
            {
                // The status is read before the initializer, whose Value assignment then reads the
                // float that follows it on disk.
                UInt16 statusFlag = br.ReadUInt16();
                MemographM_RSG45AnalogValue analogValue = new MemographM_RSG45AnalogValue
                {
                    IsHighSpeed = true,
                    State = GetStateKeyByFlag(statusFlag),
                    Mode = GetMemModeKey(statusFlag),
                    Limit = GetLimitKeyByFlag(statusFlag),
                    TimeStamp = timeStamp.AddMilliseconds(i*100),
                    TimeUTCOffset = offset,
                    Value = br.ReadSingle(),
                    GroupId = groupId,
                    ChannelNr = channelNr,
                    IsHour25 = isHour25
                };
                analogValue.MaxValue = analogValue.MinValue = analogValue.Value;

                if (IsValidDateTime(analogValue))
                {
                    // Invalid-value handling is applied only to samples that pass the time check.
                    ResetInvalidAnalogValues(analogValue, br);
                    retVal.Add(analogValue);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Reads one standard record for a group: a timestamp, a skipped byte and a UInt32 of eight
        /// 4-bit channel types, then one value per non-zero nibble in order. Type 1 is a plain
        /// analog value, type 2 an envelope with min and max, and type 3 a digital byte. Channel
        /// numbers come from the group in the same way as in GetHighSpeedValues.
        /// </summary>
        List<IDeviceValue> GetAnalogDigitalMathValues(EndianBinaryReader br, Byte controlByte, IDeviceConfiguration deviceConfig)
        {
            List<IDeviceValue> retVal = new List<IDeviceValue>();
            MemographM_RSG45Configuration conf = (MemographM_RSG45Configuration) deviceConfig;
            MemographM_RSG45Group group = conf.Groups.GetGroupById(controlByte & 0x0F);

            if (group == null)
            {
                Logger.Error("MemographM_RSG45StorageInterpreter.GetAnalogDigitalMathValues unknown group. File: {0}, Pos: {1}", ((FileStream)br.BaseStream).Name, br.BaseStream.Position);
                return retVal;
            }

            // All values in the record share this timestamp, offset and 25-hour flag.
            StDateTimeUtc timestamp = br.ReadStDateTimeUtc();
            TimeSpan offset = GetUTCOffset(timestamp);
            DateTime resultTime = GetRecordTime(timestamp);
            br.ReadByte();
            UInt32 channelTypes = br.ReadUInt32();

            // Same nine-pass nibble walk as in GetHighSpeedValues; the last pass always sees type
            // 0.
            Int32 channelCounter = -1;
            Int32 analogChannelNr = -1;
            while (channelCounter++ < 8)
            {
                Byte channelType = (Byte) (channelTypes >> 28);
                if (0 != channelType)
                {
                    Int16 channelNr = 0x7FFF;
                    if (ExistsGroupValue(group, ++analogChannelNr))
                    {
                        channelNr = group.InternChannelNumbers[analogChannelNr];
                    }

                    IDeviceChannel channel = deviceConfig.Channels.GetByNr(channelNr);
                    UInt16 number = channel != null ? channel.Number : (UInt16) channelNr;
                    IDeviceValue result = null;

                    switch (channelType)
                    {
                        case 0x01:
                            result = GetAnalogValue(br, number, resultTime, offset, timestamp.Is25Hour, group, false);
                            break;
                        case 0x02:
                            result = GetAnalogValue(br, number, resultTime, offset, timestamp.Is25Hour, group, true);
                            break;
                        case 0x03:
                            result = GetDigitalValue(br, number, resultTime, offset, timestamp.Is25Hour, group);
                            break;
                    }

                    // Results with no group entry (0x7FFF) or a rejected timestamp are discarded
                    // after being read. Unlike the high-speed path, a value whose number is not in
                    // the configuration is still kept, using the raw number.
                    if (result != null && channelNr < 0x7FFF && IsValidDateTime(result))
                        retVal.Add(result);
                }
                channelTypes <<= 4;
            }
            return retVal;
        }

        /// <summary>
        /// True when the group has an internal channel at this index; a null group or an
        /// out-of-range index gives false.
        /// </summary>
        bool ExistsGroupValue(MemographM_RSG45Group group, int index)
        {
            return group != null && group.InternChannelNumbers.Count > index;
        }

        /// <summary>
        /// The digital value is a single byte, and any non-zero value means on.
        /// </summary>
        MemographM_RSG45DigitalValue GetDigitalValue(EndianBinaryReader br, UInt16 channelNr, DateTime timeStamp, TimeSpan offset, bool isHour25, RecorderGroupBase mGroupBase)
        {
            MemographM_RSG45DigitalValue retVal = new MemographM_RSG45DigitalValue
                                          {
                                              IsHighSpeed = false,
                                              Value = br.ReadByte() != 0,
                                              GroupId = mGroupBase.Number,
                                              TimeStamp = timeStamp,
                                              TimeUTCOffset = offset,
                                              ChannelNr = channelNr,
                                              IsHour25 = isHour25
                                          };
            return retVal;
        }

        /// <summary>
        /// Reads a UInt16 status and a float. For envelope records the first float is the minimum,
        /// a second float follows as the maximum, and Value is set to 0. Example: status, 1.5f,
        /// 3.0f gives MinValue 1.5, MaxValue 3.0 and Value 0.
        /// </summary>
        MemographM_RSG45AnalogValue GetAnalogValue(EndianBinaryReader br, UInt16 channelNr, DateTime timeStamp, TimeSpan offset, bool isHour25, RecorderGroupBase mGroupBase, bool isEnvelope)
        {
            UInt16 status = br.ReadUInt16();
            MemographM_RSG45AnalogValue retVal = new MemographM_RSG45AnalogValue
                                  {
                                      IsHighSpeed = false,
                                      Value = br.ReadSingle(),
                                      State = GetStateKeyByFlag(status),
                                      Mode = GetValueModeKey(status),
                                      Limit = GetLimitKeyByFlag(status),
                                      GroupId = mGroupBase.Number,
                                      TimeStamp = timeStamp,
                                      TimeUTCOffset = offset,
                                      ChannelNr = channelNr,
                                      IsHour25 = isHour25
                                  };
            if (isEnvelope)
            {
                retVal.MinValue = retVal.Value;
                retVal.Value = 0;
                retVal.MaxValue = br.ReadSingle();
            }
            // Applied to plain and envelope values after all floats are read.
            ResetInvalidAnalogValues(retVal, br);
            return retVal;
        }
        
        /// <summary>
        /// The memory mode sits in bits 6 and 7 of the status. Example: status 0x0085 masks to
        /// 0x80, which gives ExternCycle.
        /// </summary>
        RecorderDataBlockBase.ValueMemoryModeKeys GetValueModeKey(UInt16 flag)
        {
            switch (flag & 0xC0)
            {
                case 0x00: return RecorderDataBlockBase.ValueMemoryModeKeys.Standard;
                case 0x40: return RecorderDataBlockBase.ValueMemoryModeKeys.AlarmCycle;
                case 0x80: return RecorderDataBlockBase.ValueMemoryModeKeys.ExternCycle;
                case 0xC0: return RecorderDataBlockBase.ValueMemoryModeKeys.IdenticalValue;
                default: return RecorderDataBlockBase.ValueMemoryModeKeys.Standard;
            }
        }

        /// <summary>
        /// Decodes one analysis record: a record timestamp, a skipped UInt16, period start and stop
        /// timestamps, the period length in seconds and a feature byte rFlag. Sections follow in
        /// fixed order, each present only when its rFlag bit is set: batch (bit 0 or 1),
        /// infiltration water (bit 3) and min/max values (bit 4). Channel reports come last, up to
        /// a 0xFF terminator. The calls below must keep this order.
        /// </summary>
        List<IDeviceReport> GetAnalysisReports(EndianBinaryReader br, Byte controlByte, IDeviceConfiguration deviceConfig)
        {
            List<IDeviceReport> retVal = new List<IDeviceReport>();

            StDateTimeUtc ts = br.ReadStDateTimeUtc(); // ts
            TimeSpan dataRecordTimeUtcOffset = GetUTCOffset(ts);
            DateTime dataRecordTime = GetRecordTime(ts);

            br.ReadUInt16();
            StDateTimeUtc startTime = br.ReadStDateTimeUtc();
            DateTime begin = GetRecordTime(startTime);
            TimeSpan beginOffset = GetUTCOffset(startTime);
            StDateTimeUtc stopTime = br.ReadStDateTimeUtc();
            DateTime end = GetRecordTime(stopTime);
            TimeSpan endOffset = GetUTCOffset(stopTime);
            // A report counts as a 25-hour-day report if either end of its period falls in one.
            bool isHour25 = startTime.Is25Hour || stopTime.Is25Hour;
            // Period length in seconds. Each report's Period is this value times TicksPerSecond,
            // so 3600 gives one hour.
            Int64 timeSpan = br.ReadUInt32();
            Byte rFlag = br.ReadByte();

            // Resolved before any section is read, so every report in this record gets the same
            // type. Unsupported indexes or modes throw from here.
            var bType = GetReportType(controlByte, (MemographM_RSG45Configuration) deviceConfig); 
            MemographM_RSG45BatchReport bat = GetBatchReport(br, begin, end, beginOffset, endOffset, timeSpan, isHour25, bType, rFlag, controlByte);
            // A batch report is kept only if its times pass IsValidDateTime; its bytes are
            // consumed either way.
            if (bat != null && IsValidDateTime(bat))
                retVal.Add(bat);

            List<IDeviceReport> waw = GetInfiltrationWaterReports(br, begin, end, beginOffset, endOffset, timeSpan, isHour25, bType, rFlag, deviceConfig);
            if (waw != null && waw.Count > 0)
                retVal.AddRange(waw);
            
            List<IDeviceReport> was = GetMinMaxFloatingReports(br, begin, end, beginOffset, endOffset, timeSpan, isHour25, bType, rFlag, deviceConfig);
            if (was != null && was.Count > 0)
                retVal.AddRange(was);

            List<IDeviceReport> chanl = GetChannelReports(br, begin, end, beginOffset, endOffset, timeSpan, isHour25, bType, rFlag, deviceConfig);
            if (chanl != null && chanl.Count > 0)
                retVal.AddRange(chanl);

            return retVal;
        }

        /// <summary>
        /// Reads min/max entries when rFlag bit 4 is set: a count byte, then per entry a channel
        /// byte, a min double and timestamp, a max double and timestamp, and a UInt16 state.
        /// Entries at positions below MaxHighestLowestValueChannelCount are decoded, and later ones
        /// are skipped by 33 bytes. When the bit is clear it returns null without reading.
        /// </summary>
        List<IDeviceReport> GetMinMaxFloatingReports(EndianBinaryReader br, DateTime begin, DateTime end, TimeSpan beginOffset, TimeSpan endOffset, Int64 timeSpan, bool isHour25, DeviceReportBase.ReportTypes rType, byte rFlag, IDeviceConfiguration deviceConfig)
        {
            if ((rFlag & 0x10) != 0x10)
                return null;
            
            MemographM_RSG45Configuration conf = (MemographM_RSG45Configuration) deviceConfig;
            // Without an external water block the limit is 0, so every entry is skipped.
            ushort maxChannelCount = conf.ExternalWater != null ? conf.ExternalWater.MaxHighestLowestValueChannelCount : (ushort)0;
            
            int count = br.ReadByte();
            List<IDeviceReport> retVal = new List<IDeviceReport>(count);
            // Capacity equals the count read above and does not grow, because at most that many
            // items are added.
            for (int i = 0; i < retVal.Capacity; i++)
            {
                if (i < maxChannelCount)
                {
                    StDateTimeUtc minTime = null;
                    StDateTimeUtc maxTime = null;
                    MemographM_RSG45WasteWaterReport wasteWaterReport = new MemographM_RSG45WasteWaterReport
                                                                    {
                                                                        ChannelNumber = br.ReadByte(),
                                                                        MinValue = br.ReadDouble(),
                                                                        MinTimeStamp = GetRecordTime(minTime = br.ReadStDateTimeUtc()),
                                                                        MinUTCOffset = GetUTCOffset(minTime),
                                                                        MaxValue = br.ReadDouble(),
                                                                        MaxTimeStamp = GetRecordTime(maxTime = br.ReadStDateTimeUtc()),
                                                                        MaxUTCOffset = GetUTCOffset(maxTime),
                                                                        State = GetStateKeyByFlag(br.ReadUInt16()),
                                                                        Period = new TimeSpan(TimeSpan.TicksPerSecond*timeSpan),
                                                                        Type = rType,
                                                                        Begin = begin,
                                                                        BeginUTCOffset = beginOffset,
                                                                        End = end,
                                                                        EndUTCOffset = endOffset,
                                                                        IsHour25 = isHour25
                                                                    };
                    // Entries whose state is not Ok or whose times are rejected are dropped after
                    // being fully read.
                    if (wasteWaterReport.State != RecorderDataBlockBase.ValueStateKeys.Ok || !IsValidDateTime(wasteWaterReport))
                        continue;
                    
                    ResetInvalidWasteWaterReportValues(wasteWaterReport, br);
                    retVal.Add(wasteWaterReport);
                }
                else
                    br.Seek(33, SeekOrigin.Current);
            }
            return retVal;
        }

        /// <summary>
        /// Replaces an infinite or NaN min or max with 0 and logs the file position; a null report
        /// is ignored.
        /// </summary>
        void ResetInvalidWasteWaterReportValues(MemographM_RSG45WasteWaterReport report, EndianBinaryReader br)
        {
            if (report == null)
                return;

            if (Double.IsInfinity(report.MinValue) || Double.IsNaN(report.MinValue))
            {
                report.MinValue = 0;
                Logger.Error("MemographM RSG45 waste water report value invalid. MinValue. " + GetFileNameAndLineNumber(br));
            }

            if (Double.IsInfinity(report.MaxValue) || Double.IsNaN(report.MaxValue))
            {
                report.MaxValue = 0;
                Logger.Error("MemographM RSG45 waste water report value invalid. MaxValue. " + GetFileNameAndLineNumber(br));
            }
        }

        /// <summary>
        /// Reads external water amounts when rFlag bit 3 is set: a count byte, then per entry a
        /// channel byte, an amount double and a UInt16 state. Entries at positions from
        /// MaxChannelCount on are skipped by 11 bytes, which is 1 + 8 + 2. When the bit is clear it
        /// returns null without reading.
        /// </summary>
        List<IDeviceReport> GetInfiltrationWaterReports(EndianBinaryReader br, DateTime begin, DateTime end, TimeSpan beginOffset, TimeSpan endOffset, Int64 timeSpan, bool isHour25, DeviceReportBase.ReportTypes rType, byte rFlag, IDeviceConfiguration deviceConfig)
        {
            if ((rFlag & 0x08) != 0x08)
                return null;

            MemographM_RSG45Configuration conf = (MemographM_RSG45Configuration) deviceConfig;
            ushort maxChannelCount = conf.ExternalWater != null ? conf.ExternalWater.MaxChannelCount : (ushort) 0;

            Int32 count = br.ReadByte();
            List<IDeviceReport> retVal = new List<IDeviceReport>(count);
            for (int i = 0; i < retVal.Capacity; i++)
            {
                if (i < maxChannelCount)
                {
                    MemographM_RSG45ExternalWaterReport externalWaterReport = new MemographM_RSG45ExternalWaterReport
                                                                      {
                                                                          ChannelNumber = br.ReadByte(),
                                                                          Amount = br.ReadDouble(),
                                                                          State = GetStateKeyByFlag(br.ReadUInt16()),
                                                                          Period = new TimeSpan(TimeSpan.TicksPerSecond*timeSpan),
                                                                          Type = rType,
                                                                          Begin = begin,
                                                                          BeginUTCOffset = beginOffset,
                                                                          End = end,
                                                                          EndUTCOffset = endOffset,
                                                                          IsHour25 = isHour25
                                                                      };
                    // Dropped entries are still fully consumed before the next one is read.
                    if (externalWaterReport.State != RecorderDataBlockBase.ValueStateKeys.Ok || !IsValidDateTime(externalWaterReport))
                        continue;
                    
                    ResetInvalidExternalWaterReportValues(externalWaterReport, br);
                    retVal.Add(externalWaterReport);
                }
                else
                    br.Seek(11, SeekOrigin.Current);
            }
            return retVal;
        }

        /// <summary>
        /// Sets an infinite or NaN amount to 0 and logs the file position.
        /// </summary>
        void ResetInvalidExternalWaterReportValues(MemographM_RSG45ExternalWaterReport report, EndianBinaryReader br)
        {
            if (report == null)
                return;

            if (Double.IsInfinity(report.Amount) || Double.IsNaN(report.Amount))
            {
                report.Amount = 0;
                Logger.Error("MemographM RSG45 external water report value invalid. Amount. " + GetFileNameAndLineNumber(br));
            }
        }

        /// <summary>
        /// Reads the batch section when rFlag bit 0 or 1 is set: three wide strings, each with a
        /// leading length byte, and a status byte. With bit 1, four more strings follow for the
        /// start and stop user. Id is the low three bits of the control byte plus one, so 0x32
        /// gives batch 3. Status bits 0 to 3 set the limit, power, device error and input signal
        /// flags.
        /// </summary>
        MemographM_RSG45BatchReport GetBatchReport(EndianBinaryReader br, DateTime begin, DateTime end, TimeSpan beginOffset, TimeSpan endOffset, Int64 timeSpan, bool isHour25, DeviceReportBase.ReportTypes rType, byte rFlag, Byte controlByte)
        {
            if ((rFlag & 0x01) != 0x01 && (rFlag & 0x02) != 0x02) 
                return null;

            MemographM_RSG45BatchReport report = new MemographM_RSG45BatchReport
                                                 {
                                                     Begin = begin,
                                                     BeginUTCOffset = beginOffset,
                                                     End = end,
                                                     EndUTCOffset = endOffset,
                                                     Period = new TimeSpan(TimeSpan.TicksPerSecond*timeSpan),
                                                     Description = ReadWideString(br, br.ReadByte()*2),
                                                     Name = ReadWideString(br, br.ReadByte()*2),
                                                     Number = ReadWideString(br, br.ReadByte()*2),
                                                     Type = rType,
                                                     Status = br.ReadByte(),
                                                     Id = (Byte)((controlByte & 7) + 1),
                                                     IsHour25 = isHour25
                                                 };
            report.IsLimitFailure = ((report.Status & 1) == 1);
            report.IsPowerFailure = ((report.Status & 2) == 2);
            report.IsDeviceError = ((report.Status & 4) == 4);
            report.IsInputSignalInvalid = ((report.Status & 8) == 8);

            // Without bit 1, the user fields are not present in the record.
            if ((rFlag & 0x02) != 0x02)
                return report;

            report.StartUserId = ReadWideString(br, br.ReadByte()*2);
            report.StartUserName = ReadWideString(br, br.ReadByte()*2);
            report.StopUserId = ReadWideString(br, br.ReadByte()*2);
            report.StopUserName = ReadWideString(br, br.ReadByte()*2);
            return report;
        }

        /// <summary>
        /// The low three bits of the control byte select one of four analysis slots in the
        /// configuration; the values 4 to 7 throw. The slot's mode then maps one-to-one to a report
        /// type, and a mode not listed also throws.
        /// </summary>
        DeviceReportBase.ReportTypes GetReportType(byte controlByte, MemographM_RSG45Configuration config)
        {
            AnalysisInfo analysis = null;
            if ((controlByte & 7) == 0)
            {
                analysis = config.Analysis.AnalysisInfos[0];
            }
            else if  ((controlByte & 7) == 1)
            {
                    analysis = config.Analysis.AnalysisInfos[1];
            }
            else if ((controlByte & 7) == 2)
            {
                analysis = config.Analysis.AnalysisInfos[2];
            }
            else if ((controlByte & 7) == 3)
            {
                analysis = config.Analysis.AnalysisInfos[3];
            }
            else
                throw new NotSupportedException("MemographM_RSG45StorageInterpreter.GetReportType Unknown ReportType");

            switch (analysis.Mode)
            {
                case AnalysisInfo.AnalysisMode.Am_Off:
                    return DeviceReportBase.ReportTypes.None;
                case AnalysisInfo.AnalysisMode.Am_External:
                    return DeviceReportBase.ReportTypes.External;
                case AnalysisInfo.AnalysisMode.Am_External2:
                    return DeviceReportBase.ReportTypes.External2;
                case AnalysisInfo.AnalysisMode.Am_External3:
                    return DeviceReportBase.ReportTypes.External3;
                case AnalysisInfo.AnalysisMode.Am_External4:
                    return DeviceReportBase.ReportTypes.External4;
                case AnalysisInfo.AnalysisMode.Am_1min:
                    return DeviceReportBase.ReportTypes.Min1;
                case AnalysisInfo.AnalysisMode.Am_2min:
                    return DeviceReportBase.ReportTypes.Min2;
                case AnalysisInfo.AnalysisMode.Am_3min:
                    return DeviceReportBase.ReportTypes.Min3;
                case AnalysisInfo.AnalysisMode.Am_4min:
                    return DeviceReportBase.ReportTypes.Min4;
                case AnalysisInfo.AnalysisMode.Am_5min:
                    return DeviceReportBase.ReportTypes.Min5;
                case AnalysisInfo.AnalysisMode.Am_10min:
                    return DeviceReportBase.ReportTypes.Min10;
                case AnalysisInfo.AnalysisMode.Am_15min:
                    return DeviceReportBase.ReportTypes.Min15;
                case AnalysisInfo.AnalysisMode.Am_30min:
                    return DeviceReportBase.ReportTypes.Min30;
                case AnalysisInfo.AnalysisMode.Am_1h:
                    return DeviceReportBase.ReportTypes.Hour1;
                case AnalysisInfo.AnalysisMode.Am_2h:
                    return DeviceReportBase.ReportTypes.Hour2;
                case AnalysisInfo.AnalysisMode.Am_3h:
                    return DeviceReportBase.ReportTypes.Hour3;
                case AnalysisInfo.AnalysisMode.Am_4h:
                    return DeviceReportBase.ReportTypes.Hour4;
                case AnalysisInfo.AnalysisMode.Am_6h:
                    return DeviceReportBase.ReportTypes.Hour6;
                case AnalysisInfo.AnalysisMode.Am_8h:
                    return DeviceReportBase.ReportTypes.Hour8;
                case AnalysisInfo.AnalysisMode.Am_12h:
                    return DeviceReportBase.ReportTypes.Hour12;
                case AnalysisInfo.AnalysisMode.Am_Day:
                    return DeviceReportBase.ReportTypes.Daily;
                case AnalysisInfo.AnalysisMode.Am_Week:
                    return DeviceReportBase.ReportTypes.Weekly;
                case AnalysisInfo.AnalysisMode.Am_Month:
                    return DeviceReportBase.ReportTypes.Monthly;
                case AnalysisInfo.AnalysisMode.Am_Year:
                    return DeviceReportBase.ReportTypes.Yearly;
                default:
                    throw new NotSupportedException("MemographM_RSG45StorageInterpreter.GetReportType Unknown AnalysisMode");
            }
        }

        /// <summary>
        /// Reads channel entries until a 0xFF byte. Each entry begins with a channel byte and a
        /// type byte: 0 analog, 1 digital (number shifted by 40), 2 math (shifted by 60), 3 alarm.
        /// A report is kept when it is non-null and its times are valid. Except for alarms, it must
        /// also belong to an active configured channel.
        /// </summary>
        List<IDeviceReport> GetChannelReports(EndianBinaryReader br, DateTime begin, DateTime end, TimeSpan beginOffset, TimeSpan endOffset, Int64 timeSpan, bool isHour25, DeviceReportBase.ReportTypes reportType, Byte rFlag, IDeviceConfiguration deviceConfig)
        {
            List<IDeviceReport> retVal = new List<IDeviceReport>();
            // Reads one byte ahead. Anything other than 0xFF is stepped back over and read again
            // as the channel number; the 0xFF terminator stays consumed.
            while ((br.ReadByte()) != 0xFF)
            {
                br.Seek(-1, SeekOrigin.Current);
                UInt16 ch = br.ReadByte();
                byte ct = br.ReadByte();

                IDeviceReport report = null;
                // An unknown type yields no report and reads no further bytes for the entry.
                switch (ct)
                {
                    case 0:
                        report = GetAnalogChannelReport(br, ch, ct, begin, end, beginOffset, endOffset, timeSpan, isHour25, reportType, deviceConfig);
                        break;
                    case 1:
                        // Example: raw channel 5 of type 1 becomes 45, the number
                        // GetDigitalChannels gave that input.
                        ch += U8_MAX_ANALOG_IN;
                        report = GetDigitalChannelReport(br, ch, ct, begin, end, beginOffset, endOffset, timeSpan, isHour25, reportType, deviceConfig);
                        break;
                    case 2:
                        // Math channels use the same offset of 60 as GetMathChannels.
                        ch += (U8_MAX_ANALOG_IN + U8_MAX_DIGITAL_IN);
                        report = GetMathChannelReport(br, ch, ct, begin, end, beginOffset, endOffset, timeSpan, isHour25, reportType, deviceConfig);
                        break;
                    case 3:
                        report = GetAlarmChannelReport(br, ch, ct, begin, end, beginOffset, endOffset, timeSpan, isHour25, rFlag, reportType, deviceConfig);
                        break;
                }

                if (report != null)
                {
                    if (IsValidDateTime(report))
                    {
                        if (IsChannelActiv(ch, ct, deviceConfig))
                        {
                            retVal.Add(report);
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Alarm entries are always accepted. Other types need a configured channel with this
        /// number whose Activ flag is set, and a null configuration rejects them.
        /// </summary>
        bool IsChannelActiv(UInt16 channelNr, Byte channelType, IDeviceConfiguration deviceConfig)
        {
            if (channelType == 3)
                return true;

            if (deviceConfig == null)
                return false;

            IDeviceChannel channel = deviceConfig.Channels.Find(c => c.Number == channelNr);
            if (channel == null)
                return false;

            return channel.Activ;
        }

        /// <summary>
        /// Math reports come in analog or digital form. The feature byte is read and then stepped
        /// back over, because both readers consume it themselves; bit 0 set selects the analog
        /// layout.
        /// </summary>
        IDeviceReport GetMathChannelReport(EndianBinaryReader br, UInt16 channelNr, Byte channelType, DateTime begin,
                                           DateTime end, TimeSpan beginOffset, TimeSpan endOffset, Int64 timeSpan,
                                           bool isHour25, DeviceReportBase.ReportTypes reportType, IDeviceConfiguration config)
        {
            if (channelType != 2)
                return null;

            Byte tmp = br.ReadByte();
            br.Seek(-1, SeekOrigin.Current);
            if ((tmp & 0x01) == 0x01)
                return GetAnalogChannelReport(br, channelNr, channelType, begin, end, beginOffset, endOffset, timeSpan, isHour25, reportType, config);
            return GetDigitalChannelReport(br, channelNr, channelType, begin, end, beginOffset, endOffset, timeSpan, isHour25, reportType, config);
        }

        /// <summary>
        /// Alarm entry: two UInt32 values read into LimitFailureCount and LimitFailureTimeSpan.
        /// Returns null without reading unless rFlag bit 2 is set and the type is 3.
        /// </summary>
        MemographM_RSG45AlarmReport GetAlarmChannelReport(EndianBinaryReader br, UInt16 channelNr, UInt16 channelType, DateTime begin,
                                                          DateTime end, TimeSpan beginOffset, TimeSpan endOffset,
                                                          Int64 timeSpan, bool isHour25, Byte rFlag, DeviceReportBase.ReportTypes reportType, IDeviceConfiguration deviceConfig)
        {
            if ((rFlag & 0x04) != 0x04 || channelType != 3)
                return null;
            
            return new MemographM_RSG45AlarmReport
                   {
                       ChannelNumber = channelNr,
                       LimitFailureCount = br.ReadUInt32(),
                       LimitFailureTimeSpan = br.ReadUInt32(),
                       Period = new TimeSpan(TimeSpan.TicksPerSecond*timeSpan),
                       Type = reportType,
                       Begin = begin,
                       BeginUTCOffset = beginOffset,
                       End = end,
                       EndUTCOffset = endOffset,
                       IsHour25 = isHour25
                   };
        }

        /// <summary>
        /// Digital or math-digital entry: a skipped feature byte, Counter and TotalCounter doubles,
        /// then a UInt16 of flags that gives the limit key. The mode comes from the configured
        /// channel, looked up as a digital channel for type 1 and a math channel for type 2. If the
        /// lookup finds no channel of that kind, GetDigitalReportMode receives null.
        /// </summary>
        MemographM_RSG45DigitalReport GetDigitalChannelReport(EndianBinaryReader br, UInt16 channelNr, Byte channelType, DateTime begin,
                                                              DateTime end, TimeSpan beginOffset, TimeSpan endOffset,
                                                              Int64 timeSpan, bool isHour25, DeviceReportBase.ReportTypes reportType, IDeviceConfiguration config)
        {
            if (channelType != 1 && channelType != 2)
                return null;

            br.ReadByte();
            MemographM_RSG45DigitalReport report = new MemographM_RSG45DigitalReport
                                               {
                                                   Counter = br.ReadDouble(),
                                                   TotalCounter = br.ReadDouble(),
                                                   ChannelNumber = channelNr,
                                                   Type = reportType,
                                                   Begin = begin,
                                                   BeginUTCOffset = beginOffset,
                                                   End = end,
                                                   EndUTCOffset = endOffset,
                                                   Period = new TimeSpan(TimeSpan.TicksPerSecond*timeSpan),
                                                   IsHour25 = isHour25
                                               };

            IDeviceChannel channel = null;
            if (channelType == 1)
            {
                channel = config.Channels.GetByNr((Int16) report.ChannelNumber) as RecorderDigitalChannel;
            }
            else if (channelType == 2)
            {
                channel = config.Channels.GetByNr((Int16) report.ChannelNumber) as RecorderMathChannel;
            }

            UInt16 digitalReportFlags = br.ReadUInt16();
            report.Limit = GetLimitKeyByFlag(digitalReportFlags);
            report.Mode = GetDigitalReportMode(channel);
            ResetInvalidDigitalReportValues(report, br);
            return report;
        }

        /// <summary>
        /// Analog or math-analog entry led by a feature byte. Bit 2 means nothing follows, and null
        /// is returned. Bit 0 adds min and max floats with timestamps, an average float and a
        /// UInt16 of flags; bit 1 adds Counter and TotalCounter doubles with their own flags.
        /// Example: 0x03 with valid timestamps gives Average | MinValue | MaxValue | Counter.
        /// </summary>
        MemographM_RSG45AnalogReport GetAnalogChannelReport(EndianBinaryReader br, UInt16 channelNr, byte channelType, DateTime begin,
                                                            DateTime end, TimeSpan beginOffset, TimeSpan endOffset,
                                                            Int64 timeSpan, bool isHour25, DeviceReportBase.ReportTypes reportType, IDeviceConfiguration deviceConfig)
        {
            switch (channelType)
            {
                case 0x00:
                case 0x02:
                    MemographM_RSG45AnalogReport retVal = new MemographM_RSG45AnalogReport
                                              {
                                                  ValueType = RecorderDataBlockBase.ValueTypeKeys.None,
                                                  Period = new TimeSpan(TimeSpan.TicksPerSecond * timeSpan),
                                                  ChannelNumber = channelNr,
                                                  Type = reportType,
                                                  Begin = begin,
                                                  BeginUTCOffset = beginOffset,
                                                  End = end,
                                                  EndUTCOffset = endOffset,
                                                  IsHour25 = isHour25
                                              };

                    byte featureFlags = br.ReadBytes(1)[0];
                    if ((featureFlags & 0x04) == 0x04)
                        return null;

                    if ((featureFlags & 0x01) == 0x01)
                    {
                        retVal.Min = br.ReadSingle();
                        StDateTimeUtc minTimestamp = br.ReadStDateTimeUtc();
                        TimeSpan minTimeUTCOffset = GetUTCOffset(minTimestamp);
                        retVal.MinTimestamp = GetRecordTime(minTimestamp);
                        retVal.MinTimeUTCOffset = minTimeUTCOffset;
                        retVal.Max = br.ReadSingle();
                        StDateTimeUtc maxTimestamp = br.ReadStDateTimeUtc();
                        TimeSpan maxTimeUTCOffset = GetUTCOffset(maxTimestamp);
                        retVal.MaxTimestamp = GetRecordTime(maxTimestamp);
                        retVal.MaxTimeUTCOffset = maxTimeUTCOffset;
                        retVal.Average = br.ReadSingle();

                        // Average is always set when bit 0 is present. Min and Max are added only
                        // when their timestamps pass IsRecordTimeValid.
                        retVal.ValueType = RecorderDataBlockBase.ValueTypeKeys.AverageValue;
                        if (IsRecordTimeValid(retVal.MinTimestamp))
                            retVal.ValueType |= RecorderDataBlockBase.ValueTypeKeys.MinValue;
                        if (IsRecordTimeValid(retVal.MaxTimestamp))
                            retVal.ValueType |= RecorderDataBlockBase.ValueTypeKeys.MaxValue;

                        UInt16 flags = br.ReadUInt16();
                        retVal.ValueState = GetStateKeyByFlag(flags);
                        retVal.ValueLimit = GetLimitKeyByFlag(flags);
                    }

                    if ((featureFlags & 0x02) == 0x02)
                    {
                        retVal.Counter = br.ReadDouble();
                        retVal.TotalCounter = br.ReadDouble();

                        UInt16 counterFlags = br.ReadUInt16();
                        retVal.CounterState = GetStateKeyByFlag(counterFlags);
                        retVal.CounterLimit = GetLimitKeyByFlag(counterFlags);

                        // An entry with only bit 1 ends up with ValueType Counter alone.
                        if (retVal.ValueType == RecorderDataBlockBase.ValueTypeKeys.None)
                            retVal.ValueType = RecorderDataBlockBase.ValueTypeKeys.Counter;
                        else
                            retVal.ValueType |= RecorderDataBlockBase.ValueTypeKeys.Counter;
                    }
                    ResetInvalidAnalogReportValues(retVal, br);
                    return retVal;
                // Other types yield no report and read nothing.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Decodes a message record in on-disk order: an event timestamp, an operation timestamp,
        /// attribute, id and category bytes, the text, and optional user fields. Extra data follows
        /// for RUEB messages (attribute bit 7) or calibration messages (bit 6, protocol 5 and up).
        /// Each field is read in turn, so the reads below must keep this order.
        /// </summary>
        IDeviceMessage GetTextMessage(EndianBinaryReader br, MemographM_RSG45Configuration config)
        {
            StDateTimeUtc timestamp = br.ReadStDateTimeUtc(); // ts

            DateTime time = GetRecordTime(timestamp);
            TimeSpan offset = GetUTCOffset(timestamp);

            StDateTimeUtc opTime = br.ReadStDateTimeUtc(); // ts
            TimeSpan opOffset = GetUTCOffset(opTime);
            DateTime opTimestamp = GetRecordTime(opTime);

            Byte attributes = br.ReadBytes(1)[0];
            byte id = br.ReadByte();
            MessageCategoryKey category = TextMessageCategoryKey(br.ReadByte());
            
            // For these categories the second timestamp becomes the message time; IsHour25 still
            // comes from the first.
            if (category == MessageCategoryKey.TextStored || category == MessageCategoryKey.PowerOff || category == MessageCategoryKey.PowerOn || category == MessageCategoryKey.SelfCalibration)
            {
                time = opTimestamp;
                offset = opOffset;
            }

            DeviceMessageBase retVal;
            // Bit 7 takes precedence: a record with both bit 7 and bit 6 set is read as RUEB, and
            // the calibration payload below is not read.
            if ((attributes & 0x80) == 0x80)
            {
                retVal = new MemographM_RSG45RUEBMessage
                                      {
                                          Category = (UInt16) category,
                                          IsHour25 = timestamp.Is25Hour
                                      };
            }
            else if (((config.ProtocolVersion >= 5) && (attributes & 0x40) == 0x40))
            {
                retVal = new MemographM_RSG45CalibrationMessage()
                                      {
                                          Category = (ushort)category,
                                          IsHour25 = timestamp.Is25Hour
                                      };
            }
            else
            {
                retVal = new MemographM_RSG45TextMessage
                                     {
                                         Category = (ushort) category,
                                         IsHour25 = timestamp.Is25Hour
                                     };
            }

            // Time, offset, id and text are common to all three message kinds.
            retVal.TimeStamp = time;
            retVal.TimeUTCOffset = offset;
            retVal.Id = id;
            retVal.Text = ReadWideString(br, br.ReadByte() * 2);

            // Bit 0 means user administration data follows: a user id, plus a user name when the
            // protocol is below 3 or bit 1 is set. Example: protocol 4 with attributes 0x01 reads
            // only the id.
            if ((attributes & 0x01) == 0x01)
            {
                retVal.IsUserAdministrationEnabled = true;
                retVal.UserId = ReadWideString(br, br.ReadByte() * 2);
                if (config.ProtocolVersion < 3 || (attributes & 0x02) == 0x02)
                    retVal.UserName = ReadWideString(br, br.ReadByte() * 2);
            }

            if ((attributes & 0x80) == 0x80)
            {
                // The low nibble holds the decimal places. Bits 8, 4, 5 and 6 announce a channel
                // number, start time, high value and amount, read in that order. Example: 0x0132
                // gives 2 decimals, a channel number, a start time, and a high value with its
                // unit, but no amount.
                UInt16 dataFlag = br.ReadUInt16();

                MemographM_RSG45RUEBMessage rueb = (MemographM_RSG45RUEBMessage) retVal;
                rueb.DecimalPlaces = (Byte) (dataFlag & 0x0F);
                rueb.IsTimspanAvailable = false;

                rueb.IsChannelNrAvailable = false;
                if ((dataFlag & 0x100) == 0x100)
                {
                    rueb.IsChannelNrAvailable = true;
                    rueb.ChannelNr = br.ReadUInt16();
                }

                rueb.IsStartTimeAvailable = false;
                if ((dataFlag & 0x10) == 0x10)
                {
                    rueb.IsStartTimeAvailable = true;
                    StDateTimeUtc ST = br.ReadStDateTimeUtc();
                    TimeSpan UTCOffset = GetUTCOffset(ST);
                    rueb.StartTime = GetRecordTime(ST);
                    rueb.StartUTCOffset = UTCOffset;
                }

                rueb.IsHighValueAvailable = false;
                // Each availability flag and value is reset before its check, so absent fields
                // read as false and 0.
                rueb.HighValue = 0;
                if ((dataFlag & 0x20) == 0x20)
                {
                    rueb.IsHighValueAvailable = true;
                    rueb.HighValue = br.ReadSingle();
                    rueb.HighValueDim = ReadWideString(br, br.ReadByte() * 2);
                }

                rueb.IsAmountAvailable = false;
                rueb.Amount = 0;
                if ((dataFlag & 0x40) == 0x40)
                {
                    rueb.IsAmountAvailable = true;
                    rueb.Amount = br.ReadDouble();
                    rueb.AmountDim = ReadWideString(br, br.ReadByte() * 2);
                }
            }
            // Calibration payload in fixed order: four length-prefixed strings, unit and decimal
            // bytes, a UInt32 operating hour count, nine floats, an assessment byte, a calibration
            // id and a status byte. Protocol 6 and up adds four more strings.
            if (retVal is MemographM_RSG45CalibrationMessage)
            {
                MemographM_RSG45CalibrationMessage cal = retVal as MemographM_RSG45CalibrationMessage;
                cal.DeviceTag = ReadString(br, br.ReadByte());
                cal.SerialNumber = ReadString(br, br.ReadByte());
                cal.DeviceName = ReadString(br, br.ReadByte());
                cal.OrderCode = ReadString(br, br.ReadByte());
                cal.TemperatureUnit = (CalibrationUnitKeys) br.ReadByte();
                cal.Decimal = br.ReadByte();
                cal.OperationHour = br.ReadUInt32();
                cal.ReferenceTemperatur = br.ReadSingle();
                cal.MeasuredTemperatur = br.ReadSingle();
                cal.Deviation = br.ReadSingle();
                cal.Uncertainty = br.ReadSingle();
                cal.Adjustment = br.ReadSingle();
                cal.LowerAllowedDeviationLimit = br.ReadSingle();
                cal.UpperAllowedDeviationLimit = br.ReadSingle();
                cal.LowerWarningValue = br.ReadSingle();
                cal.UpperWarningValue = br.ReadSingle();
                cal.Assessment = (CalibrationAssessmentKeys) br.ReadByte();
                cal.CalibrationId = br.ReadUInt32();
                cal.Status = (CalibrationValueStatus) br.ReadByte();

                if (config.ProtocolVersion >= 6)
                {
                    cal.ExtendedOrderCode = ReadString(br, br.ReadByte());
                    cal.EHOrderNumber = ReadString(br, br.ReadByte());
                    cal.CustomerOrderNumber = ReadString(br, br.ReadByte());
                    cal.BuildInCeramicReference = ReadString(br, br.ReadByte());
                }
            }
            
            return retVal;
        }


        /// <summary>
        /// Maps category bytes 1 to 14; any other value becomes None.
        /// </summary>
        MessageCategoryKey TextMessageCategoryKey(Byte c)
        {
            switch (c)
            {
                case 1:
                    return MessageCategoryKey.LimitOn;
                case 2:
                    return MessageCategoryKey.LimitOff;
                case 3:
                    return MessageCategoryKey.DigitalStateOn;
                case 4:
                    return MessageCategoryKey.DigitalStateOff;
                case 5:
                    return MessageCategoryKey.SetupChanged;
                case 6:
                    return MessageCategoryKey.PowerOn;
                case 7:
                    return MessageCategoryKey.PowerOff;
                case 8:
                    return MessageCategoryKey.Service;
                case 9:
                    return MessageCategoryKey.Micellaneous;
                case 10:
                    return MessageCategoryKey.SDCard_UsbStick;
                case 11:
                    return MessageCategoryKey.UserManagement;
                case 12:
                    return MessageCategoryKey.MessageConfiguration;
                case 13:
                    return MessageCategoryKey.TextStored;
                case 14:
                    return MessageCategoryKey.SelfCalibration;
                default:
                    return MessageCategoryKey.None;
            }
        }

        #endregion

        #region Configuration

        /// <summary>
        /// Maps the stored input type code. Codes 7, 11 and 12 all map to ProfibusDP, and unknown
        /// codes map to Off, which makes GetAnalogChannels drop the channel.
        /// </summary>
        RecorderAnalogChannel.AnalogInputType GetAnalogInputType(int t)
        {
            switch (t)
            {
                case 0: return RecorderAnalogChannel.AnalogInputType.Off;
                case 1: return RecorderAnalogChannel.AnalogInputType.Power;
                case 2: return RecorderAnalogChannel.AnalogInputType.Voltage;
                case 3: return RecorderAnalogChannel.AnalogInputType.Resistor;
                case 4: return RecorderAnalogChannel.AnalogInputType.Thermocouple;
                case 5: return RecorderAnalogChannel.AnalogInputType.Pulse;
                case 6: return RecorderAnalogChannel.AnalogInputType.Frequency;
                case 7: return RecorderAnalogChannel.AnalogInputType.ProfibusDP;
                case 8: return RecorderAnalogChannel.AnalogInputType.ModbusSlave;
                case 9: return RecorderAnalogChannel.AnalogInputType.ModbusMaster;
                case 10: return RecorderAnalogChannel.AnalogInputType.Hart;
                case 11: return RecorderAnalogChannel.AnalogInputType.ProfibusDP;
                case 12: return RecorderAnalogChannel.AnalogInputType.ProfibusDP;
                default: return RecorderAnalogChannel.AnalogInputType.Off;
            }
        }

        /// <summary>
        /// Unknown mode codes map to None.
        /// </summary>
        RecorderAnalogChannel.AnalogChannelMode GetAnalogChannelMode(int m)
        {
            switch (m)
            {
                case 0: return RecorderAnalogChannel.AnalogChannelMode.Current;
                case 1: return RecorderAnalogChannel.AnalogChannelMode.Average;
                case 2: return RecorderAnalogChannel.AnalogChannelMode.Min;
                case 3: return RecorderAnalogChannel.AnalogChannelMode.Max;
                case 4: return RecorderAnalogChannel.AnalogChannelMode.EnvelopeCurve;
                case 5: return RecorderAnalogChannel.AnalogChannelMode.Counter;
                case 6: return RecorderAnalogChannel.AnalogChannelMode.InstantAndCounter;
                default: return RecorderAnalogChannel.AnalogChannelMode.None;
            }
        }

        /// <summary>
        /// 0 gives IV, 1 gives Counter, and any other code gives None. GetAnalogChannels uses
        /// Counter to switch HART and Modbus master inputs to counter mode.
        /// </summary>
        RecorderAnalogChannel.AnalogMwTyp GetAnalogMwTyp(int t)
        {
            switch (t)
            {
                case 0: return RecorderAnalogChannel.AnalogMwTyp.IV;
                case 1: return RecorderAnalogChannel.AnalogMwTyp.Counter;
                default: return RecorderAnalogChannel.AnalogMwTyp.None;
            }
        }

        /// <summary>
        /// Unknown codes map to Off, so such digital channels are dropped.
        /// </summary>
        RecorderDigitalChannel.DigitalInputTypes GetDigitalInputType(int t)
        {
            switch (t)
            {
                case 0: return RecorderDigitalChannel.DigitalInputTypes.Off;
                case 1: return RecorderDigitalChannel.DigitalInputTypes.ControlInput;
                case 2: return RecorderDigitalChannel.DigitalInputTypes.OnOffEvent;
                case 3: return RecorderDigitalChannel.DigitalInputTypes.PulseCounter;
                case 4: return RecorderDigitalChannel.DigitalInputTypes.OperationalTime;
                case 5: return RecorderDigitalChannel.DigitalInputTypes.EventAndOperationTime;
                case 6: return RecorderDigitalChannel.DigitalInputTypes.QuantityFromTime;
                default: return RecorderDigitalChannel.DigitalInputTypes.Off;
            }
        }

        /// <summary>
        /// Unknown codes map to Off, so such math channels are dropped.
        /// </summary>
        RecorderMathChannel.MathChannelMode GetMathMode(int t)
        {
            switch (t)
            {
                case 0: return RecorderMathChannel.MathChannelMode.Off;
                case 1: return RecorderMathChannel.MathChannelMode.Average;
                case 2: return RecorderMathChannel.MathChannelMode.Current;
                case 3: return RecorderMathChannel.MathChannelMode.Min;
                case 4: return RecorderMathChannel.MathChannelMode.Max;
                case 5: return RecorderMathChannel.MathChannelMode.Envelope;
                case 6: return RecorderMathChannel.MathChannelMode.DigitalState;
                case 7: return RecorderMathChannel.MathChannelMode.DigitalCounter;
                case 8: return RecorderMathChannel.MathChannelMode.DigitalOperationTime;
                default: return RecorderMathChannel.MathChannelMode.Off;
            }
        }

        /// <summary>
        /// Unknown input codes map to Off. Unlike the mode, the input does not decide whether the
        /// channel is kept.
        /// </summary>
        RecorderMathChannel.MathChannelInput GetMathInput(int t)
        {
            switch (t)
            {
                case 0: return RecorderMathChannel.MathChannelInput.Off;
                case 1: return RecorderMathChannel.MathChannelInput.Formula;
                case 2: return RecorderMathChannel.MathChannelInput.Energy;
                case 3: return RecorderMathChannel.MathChannelInput.Mass;
                case 4: return RecorderMathChannel.MathChannelInput.Density;
                case 5: return RecorderMathChannel.MathChannelInput.Enthalpy;
                default: return RecorderMathChannel.MathChannelInput.Off;
            }
        }

        /// <summary>
        /// Widens a block's Begin and End to cover its message and value timestamps and report
        /// periods, then widens the record data range over all blocks. The existing Begin and End
        /// are the starting bounds, so the range only grows.
        /// </summary>
        void SetRecordTimeRanges(DeviceDataBlockBase dataBlock, MassStorageDeviceRecordData recordData)
        {
            if (dataBlock == null)
                return;

            if (dataBlock.Messages != null && dataBlock.Messages.Count > 0)
            {
                foreach (IDeviceMessage message in dataBlock.Messages)
                {
                    if (message.TimeStamp.CompareTo(dataBlock.Begin) < 0)
                        dataBlock.Begin = message.TimeStamp;
                    if (message.TimeStamp.CompareTo(dataBlock.End) > 0)
                        dataBlock.End = message.TimeStamp;
                }
            }

            if (dataBlock.Values != null && dataBlock.Values.Count > 0)
            {
                foreach (IDeviceValue value in dataBlock.Values)
                {
                    if (value.TimeStamp.CompareTo(dataBlock.Begin) < 0)
                        dataBlock.Begin = value.TimeStamp;
                    if (value.TimeStamp.CompareTo(dataBlock.End) > 0)
                        dataBlock.End = value.TimeStamp;
                }
            }

            if (dataBlock.Reports != null && dataBlock.Reports.Count > 0)
            {
                foreach (IDeviceReport report in dataBlock.Reports)
                {
                    if (report.Begin.CompareTo(dataBlock.Begin) < 0)
                        dataBlock.Begin = report.Begin;
                    if (report.End.CompareTo(dataBlock.End) > 0)
                        dataBlock.End = report.End;
                }
            }

            if (recordData == null)
                return;

            foreach (IDeviceDataBlock db in recordData.DataBlock)
            {
                // A record Begin at or before MinDateTime counts as unset and is replaced by the
                // Begin of the first block.
                if (db.Begin.CompareTo(recordData.Begin) < 0 || recordData.Begin.CompareTo(MinDateTime) <= 0)
                    recordData.Begin = db.Begin;
                if (db.End.CompareTo(recordData.End) > 0)
                    recordData.End = db.End;
            }
        }

        /// <summary>
        /// Reads MaxAnalogChannelCount consecutive entries. Each has its own three-byte header,
        /// which must carry the Analog id or the method throws. Per entry: UInt16 number, input
        /// type, mode and value-type bytes, a name and unit whose widths come from the basic
        /// settings, a decimals byte, two zoom floats, an integration byte and an integration unit.
        /// Channels of input type Off are read but not returned.
        /// </summary>
        List<IDeviceChannel> GetAnalogChannels(EndianBinaryReader br, MemographM_RSG45Configuration config)
        {
            if (config == null)
            {
                Logger.Error($"GetAnalogChannels basicSettings == null! Position: {br.BaseStream.Position} ", DeviceAccessCodes.ConfigurationMissingOrCorrupted);
                throw new DeviceClientException(DeviceAccessCodes.ConfigurationMissingOrCorrupted, DeviceAccessCatgories.Transport);
            }

            // Steps back over the header that ParseConfiguration already read, so the loop reads
            // every entry header the same way.
            br.BaseStream.Seek(-3, SeekOrigin.Current);
            List<IDeviceChannel> retVal = new List<IDeviceChannel>(config.MaxAnalogChannelCount);
            for (UInt16 i = 0; i < config.MaxAnalogChannelCount; ++i)
            {
                RecorderBlockHeader.ConfigControlChars blockId = (RecorderBlockHeader.ConfigControlChars) br.ReadByte();
                br.ReadUInt16();  // block length

                if (blockId != RecorderBlockHeader.ConfigControlChars.Analog)
                {
                    Logger.Error($"GetAnalogChannels blockId != ConfigControl.Analog!! Position: {br.BaseStream.Position} ", DeviceAccessCodes.ConfigurationMissingOrCorrupted);
                    throw new DeviceClientException(DeviceAccessCodes.ConfigurationMissingOrCorrupted, DeviceAccessCatgories.Transport);
                }

                MemographM_RSG45AnalogChannel channel = new MemographM_RSG45AnalogChannel
                                                {
                                                    Number = br.ReadUInt16(),
                                                    InputType = GetAnalogInputType(br.ReadByte()),
                                                    ChannelMode = GetAnalogChannelMode(br.ReadByte()),
                                                    MwTyp = GetAnalogMwTyp(br.ReadByte()),
                                                    Name = ReadWideString(br, config.LenChName * 2),
                                                    Unit = ReadWideString(br, config.LenDim * 2),
                                                    CommaDigits = br.ReadByte(),
                                                    LowerZoom = br.ReadSingle(),
                                                    UpperZoom = br.ReadSingle(),
                                                    IsIntegration = br.ReadByte() > 0,
                                                    IntegrationDimension = ReadWideString(br, config.LenDim * 2),
                                                    Activ = true
                                                };
                // Pulse inputs are always integrating. In Counter mode the unit is copied to the
                // integration unit; otherwise the integration unit becomes the unit and the mode
                // is set to InstantAndCounter. HART and Modbus master inputs switch to counter
                // mode only when their value type is Counter.
                if (channel.InputType != RecorderAnalogChannel.AnalogInputType.Off)
                {
                    if (channel.InputType == RecorderAnalogChannel.AnalogInputType.Pulse)
                    {
                        if (channel.ChannelMode == RecorderAnalogChannel.AnalogChannelMode.Counter)
                        {
                            channel.IsIntegration = true;
                            channel.IntegrationDimension = channel.Unit;
                            channel.ChannelMode = RecorderAnalogChannel.AnalogChannelMode.Counter;
                        }
                        else
                        {
                            channel.IsIntegration = true;
                            channel.Unit = channel.IntegrationDimension;
                            channel.ChannelMode = RecorderAnalogChannel.AnalogChannelMode.InstantAndCounter;
                        }
                    }
                    else if (channel.InputType == RecorderAnalogChannel.AnalogInputType.Hart || channel.InputType == RecorderAnalogChannel.AnalogInputType.ModbusMaster)
                    {
                        if (channel.MwTyp == RecorderAnalogChannel.AnalogMwTyp.Counter)
                        {
                            channel.IsIntegration = true;
                            channel.IntegrationDimension = channel.Unit;
                            channel.ChannelMode = RecorderAnalogChannel.AnalogChannelMode.Counter;
                        }
                    }
                    retVal.Add(channel);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Reads MaxDigitalChannelCount entries with Digital headers: UInt16 number, mode byte,
        /// name, unit, decimals, and off and on texts. Numbers are shifted by 40, so raw 3 becomes
        /// 43. Channels in mode Off are dropped, and event or control inputs lose their unit.
        /// </summary>
        List<IDeviceChannel> GetDigitalChannels(EndianBinaryReader br, MemographM_RSG45Configuration config)
        {
            if (config == null)
            {
                Logger.Error($"GetDigitalChannels basicSettings == null! Position: {br.BaseStream.Position} ", DeviceAccessCodes.ConfigurationMissingOrCorrupted);
                throw new DeviceClientException(DeviceAccessCodes.ConfigurationMissingOrCorrupted, DeviceAccessCatgories.Transport);
            }

            br.BaseStream.Seek(-3, SeekOrigin.Current);
            List<IDeviceChannel> retVal = new List<IDeviceChannel>(config.MaxDigitalChannelCount);
            for (UInt16 i = 0; i < retVal.Capacity; ++i)
            {
                RecorderBlockHeader.ConfigControlChars blockId = (RecorderBlockHeader.ConfigControlChars) br.ReadByte();
                br.ReadUInt16(); // block length

                if (blockId != RecorderBlockHeader.ConfigControlChars.Digital)
                {
                    Logger.Error($"GetDigitalChannels blockId != ConfigControl.Digital! Position: {br.BaseStream.Position} ", DeviceAccessCodes.ConfigurationMissingOrCorrupted);
                    throw new DeviceClientException(DeviceAccessCodes.ConfigurationMissingOrCorrupted, DeviceAccessCatgories.Transport);
                }

                MemographM_RSG45DigitalChannel channel = new MemographM_RSG45DigitalChannel
                                                 {
                                                     Number = (UInt16) (U8_MAX_ANALOG_IN + br.ReadUInt16()),
                                                     Mode = GetDigitalInputType(br.ReadByte()),
                                                     Name = ReadWideString(br, config.LenChName * 2),
                                                     Unit = ReadWideString(br, config.LenDim * 2),
                                                     CommaDigits = br.ReadByte(),
                                                     OffText = ReadWideString(br, config.LenOnOff * 2),
                                                     OnText = ReadWideString(br, config.LenOnOff * 2),
                                                     Activ = true
                                                 };
                if (channel.Mode != RecorderDigitalChannel.DigitalInputTypes.Off)
                {
                    if (channel.Mode == RecorderDigitalChannel.DigitalInputTypes.OnOffEvent ||
                        channel.Mode == RecorderDigitalChannel.DigitalInputTypes.ControlInput)
                    {
                        channel.Unit = String.Empty;
                    }
                    retVal.Add(channel);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Reads MaxMathChannelCount entries with Math headers: UInt16 number, input and mode
        /// bytes, name, unit, decimals, off and on texts, zoom floats, an integration byte and an
        /// integration unit. Numbers are shifted by 60, so raw 0 becomes 60, and entries in mode
        /// Off are dropped.
        /// </summary>
        List<IDeviceChannel> GetMathChannels(EndianBinaryReader br, MemographM_RSG45Configuration config)
        {
            if (config == null)
            {
                Logger.Error($"GetMathChannels basicSettings == null! Position: {br.BaseStream.Position} ", DeviceAccessCodes.ConfigurationMissingOrCorrupted);
                throw new DeviceClientException(DeviceAccessCodes.ConfigurationMissingOrCorrupted, DeviceAccessCatgories.Transport);
            }

            br.BaseStream.Seek(-3, SeekOrigin.Current);
            List<IDeviceChannel> retVal = new List<IDeviceChannel>(config.MaxMathChannelCount);
            for (UInt16 i = 0; i < retVal.Capacity; ++i)
            {
                RecorderBlockHeader.ConfigControlChars blockId = (RecorderBlockHeader.ConfigControlChars) br.ReadByte();
                br.ReadUInt16();  // block length

                if (blockId != RecorderBlockHeader.ConfigControlChars.Math)
                {
                    Logger.Error($"GetMathChannels blockId != ConfigControl.Math! Position: {br.BaseStream.Position} ", DeviceAccessCodes.ConfigurationMissingOrCorrupted);
                    throw new DeviceClientException(DeviceAccessCodes.ConfigurationMissingOrCorrupted, DeviceAccessCatgories.Transport);
                }

                MemographM_RSG45MathChannel channel = new MemographM_RSG45MathChannel
                                              {
                                                  Number = (UInt16) (U8_MAX_ANALOG_IN + U8_MAX_DIGITAL_IN + br.ReadUInt16()),
                                                  Input = GetMathInput(br.ReadByte()),
                                                  Mode = GetMathMode(br.ReadByte()),
                                                  Name = ReadWideString(br, config.LenChName * 2),
                                                  Unit = ReadWideString(br, config.LenDim * 2),
                                                  CommaDigits = br.ReadByte(),
                                                  OffText = ReadWideString(br, config.LenOnOff * 2),
                                                  OnText = ReadWideString(br, config.LenOnOff * 2),
                                                  LowerZoom = br.ReadSingle(),
                                                  UpperZoom = br.ReadSingle(),
                                                  IsIntegration = br.ReadByte() > 0,
                                                  IntegrationDimension = ReadWideString(br, config.LenDim * 2),
                                                  Activ = true
                                              };
                if (channel.Mode != RecorderMathChannel.MathChannelMode.Off)
                {
                    retVal.Add(channel);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Reads MaxGroupsCount entries with Group headers: UInt16 number, name,
        /// MaxChannelsPerGroup internal channel slots, a batch key byte, and a second list of the
        /// same size. Slots are stored one-based. Zero, 32767 in the second list, and numbers with
        /// no configured channel are dropped.
        /// </summary>
        List<MemographM_RSG45Group> GetGroupsV2(EndianBinaryReader br, MemographM_RSG45Configuration config)
        {
            if (config == null)
            {
                throw Logger.Fatal(new ArgumentException("GetGroupsV2 basicSettings == null!"));
            }

            br.BaseStream.Seek(-3, SeekOrigin.Current);
            List<MemographM_RSG45Group> retVal = new List<MemographM_RSG45Group>(config.MaxGroupsCount);
            for (UInt16 i = 0; i < retVal.Capacity; ++i)
            {
                RecorderBlockHeader.ConfigControlChars blockId = (RecorderBlockHeader.ConfigControlChars) br.ReadByte();
                br.ReadUInt16();  // block length

                if (blockId != RecorderBlockHeader.ConfigControlChars.Group)
                {
                    Logger.Error($"GetGroupsV2 blockId != ConfigControl.GroupV2! Position: {br.BaseStream.Position} ", DeviceAccessCodes.DataCorruptionDetected);
                    throw new DeviceClientException(DeviceAccessCodes.DataCorruptionDetected, DeviceAccessCatgories.Transport);
                }

                MemographM_RSG45Group group = new MemographM_RSG45Group
                                          {
                                              Number = br.ReadUInt16(),
                                              Name = ReadWideString(br, config.LenGroup*2),
                                              ChannelNumbers = new List<Int16>(),
                                              InternChannelNumbers = new List<Int16>(),
                                              Batches = new List<UInt16>()
                                          };
                Int32 j;
                for (j = 0; j < config.MaxChannelsPerGroup; j++)
                {
                    short channelNr = br.ReadInt16();
                    // Example: slot value 41 becomes 40, which is kept only if a channel numbered
                    // 40, the first digital input, was read earlier. The value readers map active
                    // nibbles to this list by position.
                    if (channelNr > 0 && ExistsChannel(channelNr - 1, config))
                    {
                        group.InternChannelNumbers.Add((Int16) (channelNr - 1));
                    }
                }
                
                group.BatchKey = br.ReadByte();
                for (j = 0; j < config.MaxChannelsPerGroup; j++)
                {
                    short channelNr = br.ReadInt16();
                    if (channelNr > 0 && channelNr < 32767 && ExistsChannel(channelNr - 1, config))
                    {
                        group.ChannelNumbers.Add((Int16) (channelNr-1));
                    }                    
                }

                // A group with both lists empty is skipped, so the result can hold fewer than
                // MaxGroupsCount groups.
                if (group.InternChannelNumbers.Count == 0 && group.ChannelNumbers.Count == 0)
                    continue;

                retVal.Add(group);
            }
            return retVal;
        }

        /// <summary>
        /// Null-safe lookup of a configured channel by number.
        /// </summary>
        bool ExistsChannel(int channelNr, MemographM_RSG45Configuration config)
        {
            return (config != null && config.Channels != null && config.Channels.Exists(c => c.Number == channelNr));
        }

        /// <summary>
        /// Reads four analysis slots laid out as four UInt16 modes followed by four flag bytes,
        /// jumping between the two parts. With start P, slot k takes its mode from P + 2k and its
        /// flags from P + 8 + k. For k = 0 the jump is +6 to P + 8, then back 7 to P + 2, and the
        /// reader ends at P + 12. Slots are appended in file order, so AnalysisInfos[k] is slot k.
        /// </summary>
        MemographM_RSG45Analysis GetAnalysis(EndianBinaryReader br, MemographM_RSG45Configuration config)
        {
            if (config == null)
            {
                throw Logger.Fatal(new ArgumentException("GetAnalysis basicSettings == null!"));
            }

            UInt16 externalToAdd = 0;
            int extCounter = 0;

            MemographM_RSG45Analysis retVal = new MemographM_RSG45Analysis {AnalysisInfos = new List<AnalysisInfo>(4)};

            for (Int32 i = 3; i >= 0; --i)
            {
                AnalysisInfo analysisInfo = new AnalysisInfo
                                            {
                                                Mode = DeviceGetAnalysisMode(br.ReadUInt16(), extCounter++)                                                
                                            };
                br.BaseStream.Position += (i*2) + externalToAdd;
                byte flag = br.ReadByte();
                analysisInfo.IsStandard = true;
                // Batch needs bit 0; batch with user administration needs both bits 0 and 1. Bits
                // 2, 3 and 4 enable alarm statistics, external water data and high/low value
                // saving.
                analysisInfo.IsBatch = (flag & 0x01) == 0x01;
                analysisInfo.IsBatchWithUserAdmin = (flag & 0x03) == 0x03;
                analysisInfo.IsAlarmStatisticActiv = (flag & 0x04) == 0x04;
                analysisInfo.IsExternalWaterDataActiv = (flag & 0x08) == 0x08;
                analysisInfo.IsHighLowValueSavingActiv = (flag & 0x10) == 0x10;

                if (i != 0)
                {
                    externalToAdd++;
                    br.BaseStream.Position -= (i * 2) + externalToAdd;
                }

                retVal.AnalysisInfos.Add(analysisInfo);
            }
            return retVal;
        }

        /// <summary>
        /// A raw External mode is numbered by slot position: slot 0 gives External, 1 External2, 2
        /// External3 and 3 External4. Other modes pass through as cast.
        /// </summary>
        AnalysisInfo.AnalysisMode DeviceGetAnalysisMode(UInt16 mode, int index)
        {
            if ((AnalysisInfo.AnalysisMode) mode == AnalysisInfo.AnalysisMode.Am_External)
            {
                switch (index)
                {
                    case 0:
                        return AnalysisInfo.AnalysisMode.Am_External;
                    case 1:
                        return AnalysisInfo.AnalysisMode.Am_External2;
                    case 2:
                        return AnalysisInfo.AnalysisMode.Am_External3;
                    case 3:
                        return AnalysisInfo.AnalysisMode.Am_External4;
                    default:
                        return AnalysisInfo.AnalysisMode.Am_External;
                }
            }
            return (AnalysisInfo.AnalysisMode) mode;
        }

        /// <summary>
        /// Reads MaxLimitCount entries with Limit headers: UInt16 number, mode byte and name. Any
        /// other header id throws.
        /// </summary>
        List<MemographM_RSG45Limit> GetLimits(EndianBinaryReader br, MemographM_RSG45Configuration config)
        {
            if (config == null)
            {
                throw Logger.Fatal(new ArgumentException("GetLimits basicSettings == null!"));
            }

            br.BaseStream.Seek(-3, SeekOrigin.Current);
            List<MemographM_RSG45Limit> retVal = new List<MemographM_RSG45Limit>(config.MaxLimitCount);
            for (UInt16 i = 0; i < retVal.Capacity; ++i)
            {
                RecorderBlockHeader.ConfigControlChars blockId = (RecorderBlockHeader.ConfigControlChars) br.ReadByte();
                br.ReadUInt16();  // block length

                if (blockId != RecorderBlockHeader.ConfigControlChars.Limit)
                {
                    Logger.Error($"GetGroupsV2 blockId != ConfigControl.GroupV2! Position: {br.BaseStream.Position} ", DeviceAccessCodes.DataCorruptionDetected);
                    throw new DeviceClientException(DeviceAccessCodes.DataCorruptionDetected, DeviceAccessCatgories.Transport);
                }

                MemographM_RSG45Limit limit = new MemographM_RSG45Limit
                                          {
                                              Number = br.ReadUInt16(),
                                              Mode = br.ReadByte(),                                              
                                              Name = ReadWideString(br, config.LenChName*2)
                                          };                
                // Mode 0 entries are read for alignment but not kept.
                if (limit.Mode > 0)
                {
                    retVal.Add(limit);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Reads a batch count byte, a used-count byte, and that many fixed-width descriptions,
        /// keeping only the first used-count ones with ids 1, 2 and so on. Then one byte per group
        /// assigns it: 0 to no batch, 1 to every batch, and n above 1 to the batch with id n - 1.
        /// Example: byte 3 for group 4 adds group 4 to batch 2. Unlike the channel readers, it does
        /// not step back over the header.
        /// </summary>
        List<MemographM_RSG45Batch> GetBatches(EndianBinaryReader br, MemographM_RSG45Configuration config)
        {
            if (config == null)
            {
                throw Logger.Fatal(new ArgumentException("GetBatch basicSettings == null!"));
            }

            // Descriptions for batches that are not kept are still read, so the group bytes after
            // them line up.
            List<MemographM_RSG45Batch> retVal = new List<MemographM_RSG45Batch>(br.ReadByte());
            byte index = br.ReadByte();
            for (UInt16 i = 0; i < retVal.Capacity; i++) // MaxBatch
            {
                MemographM_RSG45Batch batchObj = new MemographM_RSG45Batch
                                             {
                                                 Description = ReadWideString(br, config.LenChName * 2),
                                                 Id = (UInt16)(i + 1)
                                             };
                if (i < index)
                    retVal.Add(batchObj);
            }

            for (Int32 i = 0; i < config.MaxGroupsCount; i++)
            {
                byte batchNr = br.ReadByte();
                if (batchNr <= 0)
                    continue;

                ushort groupNr = (UInt16) i;
                if (batchNr > 1)
                {
                    batchNr--;
                    MemographM_RSG45Batch batch = retVal.Find(b => b.Id == batchNr);
                    // Existence checks keep each group listed at most once per batch.
                    if (batch != null && !batch.Groups.Exists(g => g == groupNr))
                        batch.Groups.Add(groupNr);
                }
                else if (batchNr == 1)
                {
                    foreach (MemographM_RSG45Batch batch in retVal)
                    {
                        if (!batch.Groups.Exists(g => g == groupNr))
                            batch.Groups.Add(groupNr);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Protocol versions below 5 have no settings here, and nothing is read. From version 5 on,
        /// the layout is a UInt16 mask, a self-calibration byte where any non-zero value is true,
        /// and 15 bytes kept as Unused.
        /// </summary>
        MemographM_RSG45ApplicationSettings GetApplicationSettings(EndianBinaryReader br, MemographM_RSG45Configuration config)
        {
            if (config == null)
            {
                throw Logger.Fatal(new ArgumentException("GetApplicationSettings basicSettings == null!"));
            }
            
            MemographM_RSG45ApplicationSettings settings = new MemographM_RSG45ApplicationSettings();
            if (config.ProtocolVersion < 5)
            {
                return settings;
            }

            settings.Mask = br.ReadUInt16();
            settings.IsSelfCalibration = Convert.ToBoolean(br.ReadByte());   
            settings.Unused = br.ReadBytes(15);
            return settings;
        }

        /// <summary>
        /// Reads a UInt16 count and that many UInt16 channel numbers, then a second count and list
        /// for highest/lowest value channels. Zeros are dropped from the lists but the counts are
        /// kept, because the report readers use the counts to decide which entries to decode.
        /// </summary>
        MemographM_RSG45ExternalWater GetExternalWater(EndianBinaryReader br, MemographM_RSG45Configuration config)
        {
            if (config == null)
            {
                throw Logger.Fatal(new ArgumentException("GetExternalWater basicSettings == null!"));
            }

            MemographM_RSG45ExternalWater retVal = new MemographM_RSG45ExternalWater
                                               {
                                                   MaxChannelCount = br.ReadUInt16()
                                               };
            retVal.ChannelNumbers = new List<UInt16>(retVal.MaxChannelCount);
            for (Int32 i = 0; i < retVal.MaxChannelCount; i++)
            {
                var ch = br.ReadUInt16();
                if (ch != 0)
                    retVal.ChannelNumbers.Add(ch);
            }

            retVal.MaxHighestLowestValueChannelCount = br.ReadUInt16();
            retVal.HighestLowestValueChannelNumbers = new List<UInt16>(retVal.MaxHighestLowestValueChannelCount);
            for (Int32 i = 0; i < retVal.MaxHighestLowestValueChannelCount; i++)
            {
                var ch = br.ReadUInt16();
                if (ch != 0)
                    retVal.HighestLowestValueChannelNumbers.Add(ch);
            }
            return retVal;
        }

        #endregion
        
        #region Private & protected methods

        /// <summary>
        /// Reads a fixed 31-character wide string, passing 62 to ReadWideString.
        /// </summary>
        string ReadDeviceTag(EndianBinaryReader br)
        {
            return ReadWideString(br, 31 * 2);
        }

        #endregion
    }
}
