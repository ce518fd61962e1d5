/*
 * Reads a recorder's mass-storage file in two stages. ParseConfiguration walks the configuration
 * block and builds a configuration from the basic header, the analog, digital and math channel
 * records, the groups and the analysis settings. ParseRecordDataBlock then frames each record data
 * block and attaches it to a data block keyed by its configuration id. It dispatches on the
 * control byte to readers for text messages, analysis reports, periodic values and high-speed
 * values. Channel numbers share one range: analog numbers as stored, digital shifted by 40 and
 * math by 60. The configuration must be parsed first, because the data readers take group
 * membership, analysis modes, protocol version and string lengths from it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using static Jalvirio.DeviceAccess.Connection.Shared.DeviceRecordData;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Jalvirio.DeviceAccess.Connection.Shared.Messages;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35
{
    /// <summary>
    /// Supplies the format-specific overrides of RecorderStorageInterpreter3. Every reader here
    /// consumes bytes from the shared EndianBinaryReader in file order, so reordering any read
    /// shifts every later field.
    /// </summary>
    public sealed class EcographT_RSG35StorageInterpreter : RecorderStorageInterpreter3
    {
        /// <summary>
        /// Channel number offsets. Digital numbers are stored raw and shifted by 40, and math
        /// numbers by 40 + 20 = 60, so the three kinds never overlap. For example, raw digital 3
        /// becomes 43 and raw math 3 becomes 63.
        /// </summary>
        private const byte U8_MAX_ANALOG_IN = 40;
        private const byte U8_MAX_DIGITAL_IN = 20;
        private const byte U8_MAX_MATH = 12;

        #region Implementation of ProductStorageInterpreter

        /// <summary>
        /// Reports which client type belongs with the storage this class interprets.
        /// </summary>
        public override Type DeviceClient
        {
            get
            {
                return typeof (EcographT_RSG35Client);
            }
        }

        #endregion

        #region Overrides of RecorderStorageInterpreter3

        /// <summary>
        /// Returns the module id expected in the basic configuration. It is formatted with the
        /// invariant culture so IsConfigurationKnown can parse it back with UInt16.Parse on any
        /// locale.
        /// </summary>
        protected override string GetProgramName()
        {
            return 38.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads the 1-byte control char and skips the UInt16 after it. Only a Basic block is then
        /// parsed, with id 0, and its ModuleId is compared with the program name. The reader is
        /// left after whatever was read, so a caller that needs the position must save it first.
        /// </summary>
        protected override bool IsConfigurationKnown(EndianBinaryReader br)
        {
            RecorderBlockHeader.ConfigControlChars msy = (RecorderBlockHeader.ConfigControlChars) br.ReadByte();
            br.ReadUInt16();
            if (msy != RecorderBlockHeader.ConfigControlChars.Basic)
            {
                return false;
            }
            EcographT_RSG35Configuration basicSettings =
                (EcographT_RSG35Configuration)GetBasicConfiguration(br, 0);
            return UInt16.Parse(GetProgramName()) == basicSettings.ModuleId;
        }

        #region ParseConfiguration

        /// <summary>
        /// Parses the whole configuration block into config and returns Ok or MassStorageDamaged.
        /// config is assigned before any read, so callers get a non-null object even on failure.
        /// Sub-blocks start with a 1-byte control char and a UInt16. Only the first occurrence of
        /// each kind is dispatched, and the channel and group readers step back over that header to
        /// read every record of their kind in one go.
        /// </summary>
        protected override MassStorageQuality ParseConfiguration(EndianBinaryReader br, out IDeviceConfiguration config)
        {
            config = new EcographT_RSG35Configuration();
            // Declared outside the try so the finally can position the reader even when parsing
            // stops early. It stays 0 if the checksum check fails, and the finally then seeks to
            // offset 4.
            UInt16 configBlockLength = 0;


            try
            {
                #region configuration start

                // Start of the block, used for the loop bound below.
                long configBlockStartByte = br.BaseStream.Position;

                if (!IsConfigurationChecksumValid(br))
                {
                    Logger.Error(@"Can't read configuration -> crc is invalid", (DeviceAccessCodes)536870931);
                    return MassStorageQuality.MassStorageDamaged;
                }

                // Header layout: UInt16 length, control byte, UInt32 block id, UInt32 head CRC,
                // UInt32 body CRC, then the block's start date.
                configBlockLength = br.ReadUInt16();
                byte configControlChar = br.ReadByte();

                // blockId is passed to GetBasicConfiguration as the configuration Id.
                UInt32 blockId = br.ReadUInt32();
                UInt32 headCrc = br.ReadUInt32();

                br.ReadUInt32(); // bodyCrc
                
                // The start date supplies the first data timestamp, its UTC offset and the 25-hour
                // flag, which the Basic case copies into the configuration.
                StDateTimeUtc vonDate = br.ReadStDateTimeUtc();
                TimeSpan utcOffset = GetUTCOffset(vonDate);
                DateTime recordTime = GetRecordTime(vonDate);

                // The control byte is checked only after the fixed header has been read, so the
                // reader is already past the header when this error is reported.
                if (configControlChar != 0x20)
                {
                    Logger.Error(@"Invalid configuration data block start tag.", (DeviceAccessCodes)536870931);
                    return MassStorageQuality.MassStorageDamaged;
                }
                #endregion
                #region read configuration channels

                // Kinds already handled. A second occurrence of a kind is not dispatched again,
                // because the first dispatch consumed all records of that kind. It goes to the
                // end-position check instead.
                List<RecorderBlockHeader.ConfigControlChars> defaultBlocks = new List<RecorderBlockHeader.ConfigControlChars>();
                RecorderBlockHeader.ConfigControlChars blockControlChar;

                // The block spans length + 4 bytes from its start. For example, a block at offset
                // 0 with length 1000 is walked until position 1004.
                while (br.BaseStream.Position < (configBlockStartByte + configBlockLength + 4))
                {
                    long blockStartOffset = br.BaseStream.Position;

                    blockControlChar = (RecorderBlockHeader.ConfigControlChars)br.ReadByte();
                    // Skips the UInt16 that follows every sub-block control char.
                    br.ReadUInt16();

                    if (!defaultBlocks.Contains(blockControlChar))
                    {
                        defaultBlocks.Add(blockControlChar);

                        switch (blockControlChar)
                        {
                            // Basic must come before the channel, group and analysis blocks,
                            // because their readers size their loops and strings from the counts
                            // and lengths read here. An earlier channel block would be read with
                            // the configuration created at the top of this method.
                            case RecorderBlockHeader.ConfigControlChars.Basic:
                                {
                                    RecorderBasicConfiguration tmpConfiguration = (RecorderBasicConfiguration)GetBasicConfiguration(br, blockId);
                                    config = tmpConfiguration;

                                    if (tmpConfiguration == null)
                                    {
                                        return MassStorageQuality.MassStorageDamaged;
                                    }

                                    // Timing from the block header is stored here so
                                    // ParseRecordDataBlock can seed each new data block's Begin,
                                    // UTC offset and standard-time flag.
                                    RecorderBasicConfiguration2 basicConfiguration = (RecorderBasicConfiguration2)config;
                                    basicConfiguration.FirstDataTimestamp = recordTime;
                                    basicConfiguration.FirstUTCOffset = utcOffset;
                                    basicConfiguration.IsSummerNormalTimeChangeActiv = vonDate.Is25Hour;
                                }
                                continue;

                            // A message block is not parsed. break leads to the end-position
                            // check, so unless the block lies at the configuration end, the parse
                            // reports damage.
                            case RecorderBlockHeader.ConfigControlChars.Message:
                                break;

                            // Each channel reader steps back over the 3-byte header it was
                            // dispatched on and reads the configured maximum number of records
                            // itself. A record of another kind throws, and the catch below turns
                            // that into MassStorageDamaged.
                            case RecorderBlockHeader.ConfigControlChars.Analog:
                                {
                                    config.Channels.AddRange(GetAnalogChannels(br, config as EcographT_RSG35Configuration));
                                }
                                continue;

                            case RecorderBlockHeader.ConfigControlChars.Digital:
                                {
                                    config.Channels.AddRange(GetDigitalChannels(br, config as EcographT_RSG35Configuration));
                                }
                                continue;

                            case RecorderBlockHeader.ConfigControlChars.Math:
                                {
                                    config.Channels.AddRange(GetMathChannels(br, config as EcographT_RSG35Configuration));
                                }
                                continue;

                            // Groups must follow the channels, because GetGroupsV2 keeps only
                            // channel numbers that already exist in config.Channels.
                            case RecorderBlockHeader.ConfigControlChars.Group:
                                {
                                    ((EcographT_RSG35Configuration)config).Groups.AddRange(GetGroupsV2(br, config as EcographT_RSG35Configuration));
                                }
                                continue;

                            // The analysis modes read here are what GetReportType looks up later,
                            // when analysis reports are parsed from data blocks.
                            case RecorderBlockHeader.ConfigControlChars.Analysis:
                                {
                                    ((EcographT_RSG35Configuration)config).Analysis = GetAnalysis(br, config as EcographT_RSG35Configuration);
                                }
                                continue;

                            // End marker. Parsing stops with Ok even if bytes remain before the
                            // computed block end.
                            case RecorderBlockHeader.ConfigControlChars.NoMore:
                                return MassStorageQuality.Ok;

                        }
                    }

                    // Reached for repeated kinds, for Message blocks and for any control char
                    // without a case. The result is Ok only if IsConfigurationEndPosition accepts
                    // the current position; otherwise the parse stops as damaged.
                    if (IsConfigurationEndPosition(br))
                    {
                        return MassStorageQuality.Ok;

                    }
                    Logger.Error(@"Can't find next configuration block to read! Skip it...", (DeviceAccessCodes)536870931);
                    return MassStorageQuality.MassStorageDamaged;
                }

                // Reached when the loop passes the block extent without meeting NoMore.
                return MassStorageQuality.Ok;
                #endregion
            }
            catch (Exception exception)
            {
                // The file name comes from casting the base stream to FileStream, so this log line
                // expects a file-backed reader.
                Logger.Error("Exception occured in ParseConfiguration! File: " + ((FileStream)br.BaseStream).Name, new object[] { (DeviceAccessCodes)536870931,exception });

                return MassStorageQuality.MassStorageDamaged;
            }
            finally
            {
                // Runs on every exit path. The seek is measured from the start of the stream, not
                // from configBlockStartByte, so it lands on the loop's end bound only when the
                // block starts at offset 0.
                br.Seek(configBlockLength + 4, SeekOrigin.Begin);
            }
        }

        #endregion

        #region ParseRecordDataBlock

        /// <summary>
        /// Reads one record data block at the reader's position and adds its contents to the
        /// DataBlock entry for its configuration id, creating that entry the first time the id
        /// appears. Framing: UInt16 length, a checksum over the block, control byte, UInt32 config
        /// id, two UInt32 CRCs, the data set, a UInt16 CRC, then a trailer that repeats the control
        /// byte and the length.
        /// </summary>
        protected override MassStorageQuality ParseRecordDataBlock(EndianBinaryReader br, DateTime startTime, DateTime stopTime, MassStorageDeviceRecordData recordData, IDeviceConfiguration deviceConfig)
        {
            long defaultBlockStart = br.BaseStream.Position;
            // Declared before the try so the finally can always step to the next block. If reading
            // the length throws, it stays 0 and the reader moves to start + 4.
            ushort dataBlockLength = 0; 

            try
            {
                dataBlockLength = br.ReadUInt16();
                // The checksum is checked from the block start, which is two bytes back now that
                // the length has been consumed.
                if (!IsDataBlockChecksumValid(br, br.BaseStream.Position - 2))
                {
                    Logger.Error(@"Invalid data block crc.", (DeviceAccessCodes)536870931);
                    return MassStorageQuality.MassStorageDamaged;
                }
                
                byte dsControlChar = br.ReadByte();
                UInt32 configId = br.ReadUInt32();
                UInt32 headCrc = br.ReadUInt32();
                UInt32 bodyCrc = br.ReadUInt32();

                bool isRecordDataSetRead;
                var deviceConfiguration = (EcographT_RSG35Configuration)deviceConfig;

                // Blocks that share a config id accumulate into one data block. A new entry takes
                // its initial Begin, UTC offset and standard-time flag from the configuration's
                // first data timestamp.
                var dataBlockBase = (EcographT_RSG35DataBlock) recordData.DataBlock.GetBlockByConfig(configId);
                if (dataBlockBase == null)
                {
                    dataBlockBase = new EcographT_RSG35DataBlock(headCrc, bodyCrc)
                    {
                        ConfigurationId = configId,
                        DeviceConfiguration = deviceConfig,
                        Begin = deviceConfiguration.FirstDataTimestamp,
                        BeginUTCOffset = deviceConfiguration.FirstUTCOffset,
                        IsStandardTime = !deviceConfiguration.IsSummerNormalTimeChangeActiv,
                        IsUserLogged = false
                    };
                    recordData.DataBlock.Add(dataBlockBase);
                }

                // These fields describe the most recently parsed block. They are overwritten for
                // each block merged into the same entry.
                dataBlockBase.ControlChar = dsControlChar;
                dataBlockBase.Length = dataBlockLength;
                dataBlockBase.StartPosition = defaultBlockStart;
                dataBlockBase.File = ((FileStream) br.BaseStream).Name;
                

                // Dispatches on the control byte. A false result or a non-Ok Quality ends the
                // parse with that quality, leaving the trailer unread.
                isRecordDataSetRead = ReadRecordDataSet(br, dataBlockBase, deviceConfiguration);
                if(!isRecordDataSetRead || dataBlockBase.Quality != MassStorageQuality.Ok)
                {
                    Logger.Error(@"Key while reading record data set. Position: " + br.BaseStream.Position + " DataBlock Begin: " + dataBlockBase.StartPosition, (DeviceAccessCodes)536870931);
                    return dataBlockBase.Quality;
                }
                // Skips the UInt16 CRC after the data set. The trailer's control byte and length
                // must then equal the header's, or the block is reported damaged.
                br.ReadUInt16(); // CRC

                byte controlChar = br.ReadByte();
                UInt16 blockLength = br.ReadUInt16();
               
                return controlChar != dsControlChar || dataBlockLength != blockLength ? MassStorageQuality.MassStorageDamaged : MassStorageQuality.Ok;
            }
            catch (Exception exception)
            {
                // Failures here are logged and rethrown as DeviceClientException instead of being
                // turned into a quality value as in ParseConfiguration.
                Logger.Error(@"Exception occured in ParseRecordDataBlock! File: " + ((FileStream) br.BaseStream).Name, new object[] { (DeviceAccessCodes)536870931, exception });
                throw new DeviceClientException((DeviceAccessCodes) 536870931, DeviceAccessCatgories.Connection, "Exception occured in ParseConfiguration! File: " + ((FileStream)br.BaseStream).Name);
            }
            finally
            {
                // The next block starts at start + length + 4 whatever happened above. For
                // example, a block at 5000 with length 120 leaves the reader at 5124.
                br.BaseStream.Position = defaultBlockStart + dataBlockLength + 4;
            }
        }

        #endregion

        /// <summary>
        /// Reads the basic settings record field by field in fixed order. Strings carry a one-byte
        /// length prefix: narrow strings take that many bytes, wide strings twice as many, so a
        /// name count of 5 reads 10 bytes. The later lengths (LenChName, LenDim, LenGroup,
        /// LenOnOff) size the strings of every channel and group record. The Max counts set how
        /// many records each channel reader expects.
        /// </summary>
        protected override RecorderBasicConfiguration GetBasicConfiguration(EndianBinaryReader br, UInt32 configId)
        {
            var tmp = new EcographT_RSG35Configuration();

            tmp.Id = configId;                              //4 Byte
            tmp.ProtocolVersion = br.ReadByte();            //1 Byte
            tmp.OrderCode = ReadString(br, br.ReadByte());  //n Byte
            tmp.SerialNumber = ReadString(br, br.ReadByte());//n Byte
            tmp.Version = ReadString(br, br.ReadByte());//n Byte
            tmp.ENPVersion = ReadString(br, br.ReadByte());          //n Byte
            tmp.ProgramInfo = ReadString(br, br.ReadByte());      //n Byte
            tmp.Name = ReadWideString(br, (int)br.ReadByte()*2);//n Byte
            tmp.Tag = ReadWideString(br, (int)br.ReadByte()*2);//n Byte
            tmp.ManufacturerId = br.ReadUInt16();              //2 Byte
            tmp.ModuleId = br.ReadUInt16();              //2 Byte
            tmp.MaxAnalogChannelCount = br.ReadByte();    //1 Byte
            tmp.MaxDigitalChannelCount = br.ReadByte();   //1 Byte
            tmp.MaxMathChannelCount = br.ReadByte();      //1 Byte
            tmp.MaxRelaisCount = br.ReadByte();           //1 Byte
            tmp.MaxGroupsCount = br.ReadByte();           //1 Byte
            tmp.MaxChannelsPerGroup = br.ReadByte();      //1 Byte
            tmp.MaxLimitCount = br.ReadByte();            //1 Byte
            tmp.LenUnitName = br.ReadByte();              //1 Byte
            tmp.LenChName = br.ReadByte();                //1 Byte
            tmp.LenDim = br.ReadByte();                   //1 Byte
            tmp.LenGroup = br.ReadByte();                 //1 Byte
            tmp.LenOnOff = br.ReadByte();                 //1 Byte
            tmp.OptionApp = br.ReadByte();                //1 Byte
            tmp.NrAnalysis = br.ReadByte();               //1 Byte
            tmp.TimeZone = br.ReadByte();                 //1 Byte

            // Any non-zero byte marks the summer/normal time change as active.
            tmp.IsSummerNormalTimeChangeActiv = br.ReadByte() > 0;

            return tmp;
        }

        #endregion
        #region Private helpers

        /// <summary>
        /// Routes one data set by its control byte. The exact TextMessage1 key reads a text
        /// message. Otherwise the high nibble selects analysis reports, periodic values or
        /// high-speed values, and the low nibble is left for that reader; for example, 0x35 gives
        /// sub-key 0x30 and low nibble 5. Unknown sub-keys mark the block damaged and return false.
        /// </summary>
        private bool ReadRecordDataSet(EndianBinaryReader br, EcographT_RSG35DataBlock dataBlockBase, EcographT_RSG35Configuration deviceConfig)
        {
            long recordDataSetStart = br.BaseStream.Position;

            Byte controlChar = dataBlockBase.ControlChar;
            RecorderDataBlockBase.RecordDataControlKeys type = (RecorderDataBlockBase.RecordDataControlKeys)controlChar;

            if (type == RecorderDataBlockBase.RecordDataControlKeys.TextMessage1)
            {
                dataBlockBase.Messages.Add(GetTextMessage(br, deviceConfig));
            }
            else
            {
                // Masking keeps only the high nibble, so every group number or analysis slot
                // carried in the low nibble reaches the same case.
                RecorderDataBlockBase.RecordDataControlKeys dsSubKey = (RecorderDataBlockBase.RecordDataControlKeys)((byte)(controlChar & 0xF0));

                switch (dsSubKey)
                {
                    case RecorderDataBlockBase.RecordDataControlKeys.Analysis:
                        dataBlockBase.Reports.AddRange(GetAnalysisReports(br, controlChar, deviceConfig));
                        break;

                    case RecorderDataBlockBase.RecordDataControlKeys.DigitalAnalog:
                        dataBlockBase.Values.AddRange(GetAnalogDigitalMathValues(br, controlChar, deviceConfig));
                        break;
                    case RecorderDataBlockBase.RecordDataControlKeys.HighSpeed:
                        dataBlockBase.Values.AddRange(GetHighSpeedValues(br, controlChar, deviceConfig));
                        break;

                    default:
                        dataBlockBase.Quality = MassStorageQuality.MassStorageDamaged;
                        Logger.Error("ReadRecordDataSet: Unknown dsControlChar! Position: " + br.BaseStream.Position + " Record data set begin: " + recordDataSetStart);
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads one high-speed data set for the group named by the control byte's low nibble. It
        /// reads a timestamp, a scale byte, a UInt32 channel control word and the sample count.
        /// Then, for each non-zero nibble of the control word, it reads a run of samples for the
        /// next channel in the group's InternChannelNumbers. Samples start at the set's timestamp
        /// and are spaced 100 ms apart.
        /// </summary>
        private List<IDeviceValue> GetHighSpeedValues(EndianBinaryReader br, Byte controlChar, IDeviceConfiguration deviceConfig)
        {
            var highSpeedValues = new List<IDeviceValue>();
            var basicSettings = (EcographT_RSG35Configuration)deviceConfig;

            // get group  
            EcographT_RSG35Group recorderGroup = basicSettings.Groups.GetGroupById(controlChar & 0xF);
            // Unknown group: returns nothing and leaves the data set unread.
            // ParseRecordDataBlock's finally still moves the reader to the next block.
            if (recorderGroup == null)
            {
                Logger.Error("EcographT_RSG35StorageInterpreter.GetHighSpeedValues unknown group. File: {0}, Pos: {1}",((FileStream)br.BaseStream).Name, br.BaseStream.Position);
                return highSpeedValues;
            }
           
            StDateTimeUtc c_stDateTime = br.ReadStDateTimeUtc();
            TimeSpan utcOffset = GetUTCOffset(c_stDateTime);
            DateTime recordTime = GetRecordTime(c_stDateTime);
            
            // The scale byte is read only to advance the reader; samples are not scaled here.
            br.ReadByte();//scale
            UInt32 hsDataCtrl = br.ReadUInt32();//hsDataCtrl
            // One sample count serves every channel in the set.
            byte dataSetCount = br.ReadByte();

            // The body runs nine times (i is -1 to 7 on entry), but after eight 4-bit shifts the
            // 32-bit word is zero, so the ninth pass always sees type 0. Nibbles are taken from
            // the top, so 0x13000000 gives analog, then digital, then nothing.
            int i = -1;
            int count = -1;
            while (i++ < 8)
            {
                byte channelType = (byte)((hsDataCtrl & 0xF0000000) >> 28);

                if (channelType == 0)
                {
                    hsDataCtrl = hsDataCtrl << 4;
                    continue;
                }

                // count advances only for non-zero nibbles, so the n-th used nibble maps to the
                // n-th group entry. Without such an entry the index stays short.MaxValue.
                short channelIndex = short.MaxValue;
                if (this.ExistsGroupValue(recorderGroup, ++count))
                {
                    channelIndex = recorderGroup.InternChannelNumbers[count];
                }

                IDeviceChannel groupChannel = basicSettings.Channels.GetByNr(channelIndex);
                // If no configured channel matches, the raw index becomes the number, but those
                // samples are discarded below.
                ushort channelNr = groupChannel != null ? groupChannel.Number : (ushort)channelIndex;
                var values = new List<IDeviceValue>();

                // Type 1 reads analog samples and type 3 reads digital bits. Any other non-zero
                // type reads no bytes and yields an empty list.
                switch (channelType)
                {
                    case 0x01:
                        values = GetAnalogHighspeedValues(br, dataSetCount, recordTime, utcOffset, c_stDateTime.Is25Hour, recorderGroup.Number, channelNr);
                        break;

                    case 0x03:
                        values = GetDigitalHighspeedValues(br, dataSetCount, recordTime, utcOffset, c_stDateTime.Is25Hour, recorderGroup.Number, channelNr);
                        break;
                }

                // Samples are consumed from the stream even for unmatched channels, which keeps
                // later channels aligned; only the results are discarded.
                if (groupChannel != null)
                {
                    highSpeedValues.AddRange(values);
                }

                hsDataCtrl = hsDataCtrl << 4;
            }

            return highSpeedValues;
        }

        /// <summary>
        /// Decodes countValues on/off samples from a single UInt16, least significant bit first.
        /// For example, countValues 3 with bits 0b101 gives true, false, true at +0, +100 and +200
        /// ms. Past 16 samples the shifted word is zero, so later samples read false. Samples that
        /// fail IsValidDateTime are skipped but still use up their bit.
        /// </summary>
        private List<IDeviceValue> GetDigitalHighspeedValues(EndianBinaryReader br, byte countValues,
            DateTime timeStamp, TimeSpan offset, bool isHour25, ushort groupId, ushort channelNr)
        {
            List<IDeviceValue> digitalHighspeedValues = new List<IDeviceValue>();
            UInt16 bitData = br.ReadUInt16();

            for (int i = 0; i < countValues; i++)
            {
                var dvalue = new EcographT_RSG35DigitalValue()
                {
                    IsHighSpeed = true,
                    TimeStamp = timeStamp.AddMilliseconds(i * 100),
                    TimeUTCOffset = offset,
                    Value = (int)(bitData & 0x0001) == 1,
                    GroupId = groupId,
                    ChannelNr = channelNr,
                    IsHour25 = isHour25
                };

                bitData = (ushort)(bitData >> 1);

                if (IsValidDateTime(dvalue))
                {
                    digitalHighspeedValues.Add(dvalue);
                }
            }

            return digitalHighspeedValues;
        }

        /// <summary>
        /// Each sample is a UInt16 status word followed by a 4-byte float, 6 bytes in all, read in
        /// that order by the initializer. Min and Max are set to the sample itself. Samples that
        /// fail IsValidDateTime are read but not kept, and only kept samples pass through
        /// ResetInvalidAnalogValues.
        /// </summary>
        private List<IDeviceValue> GetAnalogHighspeedValues(EndianBinaryReader br, byte countValues,
            DateTime timeStamp, TimeSpan offset, bool isHour25, ushort groupId, ushort channelNr)
        {
            List<IDeviceValue> analogHighspeedValues = new List<IDeviceValue>();

            for (int i = 0; i < countValues; i++)
            {
                UInt16 infoBit = br.ReadUInt16();
                var value = new EcographT_RSG35AnalogValue()
                {
                    IsHighSpeed = true,
                    State = GetStateKeyByFlag(infoBit),
                    Mode = GetMemModeKey(infoBit),
                    Limit = GetLimitKeyByFlag(infoBit),
                    TimeStamp = timeStamp.AddMilliseconds(i * 100),
                    TimeUTCOffset = offset,
                    Value = br.ReadSingle(),
                    GroupId = groupId,
                    ChannelNr = channelNr,
                    IsHour25 = isHour25
                };
                value.MaxValue = value.MinValue = value.Value;

                if (IsValidDateTime(value))
                {
                    this.ResetInvalidAnalogValues(value, br);

                    analogHighspeedValues.Add(value);
                }
            }

            return analogHighspeedValues;
        }

        /// <summary>
        /// Reads one periodic data set for the group named by the low nibble. It reads a timestamp,
        /// a skipped byte and a UInt32 control word whose nibbles, top first, give each channel's
        /// type, then one value per non-zero nibble. Type 1 is a 6-byte analog value, type 2 an
        /// envelope with a second float, and type 3 a 1-byte digital state. All values share the
        /// set's timestamp.
        /// </summary>
        private List<IDeviceValue> GetAnalogDigitalMathValues(EndianBinaryReader br, Byte controlByte, IDeviceConfiguration deviceConfig)
        {
            List<IDeviceValue> deviceValues = new List<IDeviceValue>();

            var basicSettings = (EcographT_RSG35Configuration) deviceConfig;
            var recorderGroup = basicSettings.Groups.GetGroupById(controlByte & 0xF);

            if (recorderGroup == null)
            {
                Logger.Error("EcographT_RSG35StorageInterpreter.GetAnalogDigitalMathValues unknown group. File: {0}, Pos: {1}", ((FileStream)br.BaseStream).Name, br.BaseStream.Position);
                return deviceValues;
            }

            StDateTimeUtc c_stDateTime = br.ReadStDateTimeUtc();
            TimeSpan utcOffset = GetUTCOffset(c_stDateTime);
            DateTime recordTime = GetRecordTime(c_stDateTime);

            br.ReadByte();
            uint channelDataCtrl = br.ReadUInt32();

            int i = -1;
            int count = -1;
            // Same nine-pass nibble walk as in GetHighSpeedValues; the last pass always sees zero.
            while (i++ < 8)
            {
                byte channelType = (byte)((channelDataCtrl & 0xF0000000) >> 28);

                if (channelType == 0)
                {
                    channelDataCtrl = channelDataCtrl << 4;
                    continue;
                }

                // Without a matching group entry the number stays short.MaxValue. The value is
                // still read so the stream stays aligned, then rejected below.
                short channelNr = short.MaxValue;
                if (this.ExistsGroupValue(recorderGroup, ++count))
                {
                    channelNr = recorderGroup.InternChannelNumbers[count];
                }

                IDeviceValue dveValue = null;

                // Other non-zero types read nothing and leave dveValue null, which the check below
                // skips.
                switch (channelType)
                {
                    case (0x01):
                        dveValue = this.GetAnalogValue(br, (ushort)channelNr, recordTime, utcOffset, c_stDateTime.Is25Hour, recorderGroup, false);
                        break;

                    case (0x02):
                        dveValue = this.GetAnalogValue(br, (ushort)channelNr, recordTime, utcOffset, c_stDateTime.Is25Hour, recorderGroup, true);
                        break;

                    case (0x03):
                        dveValue = this.GetDigitalValue(br, (ushort)channelNr, recordTime, utcOffset, c_stDateTime.Is25Hour, recorderGroup);
                        break;
                }

                // A value is kept only when it was read, belongs to a group entry and has a valid
                // timestamp. The control word is shifted on both paths so the next nibble moves to
                // the top.
                if (dveValue == null || channelNr >= short.MaxValue || !IsValidDateTime(dveValue))
                {
                    channelDataCtrl = channelDataCtrl << 4;
                    continue;
                }

                deviceValues.Add(dveValue);

                channelDataCtrl = channelDataCtrl << 4;
            }
            return deviceValues;
        }

        /// <summary>
        /// True when the group has an entry at index; index counts the used nibbles from zero.
        /// </summary>
        private bool ExistsGroupValue(EcographT_RSG35Group group, int index)
        {
            return group != null && group.InternChannelNumbers.Count > index;
        }

        /// <summary>
        /// Reads a single byte; any non-zero value is On.
        /// </summary>
        private EcographT_RSG35DigitalValue GetDigitalValue(EndianBinaryReader br, UInt16 channelNr, DateTime timeStamp, TimeSpan offset, bool isHour25, RecorderGroupBase groupBase)
        {
            return new EcographT_RSG35DigitalValue()
            {
                IsHighSpeed = false,
                Value = br.ReadByte() != 0,
                GroupId = groupBase.Number,
                TimeStamp = timeStamp,
                TimeUTCOffset = offset,
                ChannelNr = channelNr,
                IsHour25 = isHour25
            };
        }

        /// <summary>
        /// Reads the UInt16 status word, then the float, then for an envelope a second float. For
        /// an envelope the first float becomes MinValue, the second MaxValue, and Value is set to
        /// 0; for example, 2.5 then 7.0 gives Min 2.5, Max 7.0, Value 0. Non-envelope values do not
        /// assign Min or Max here.
        /// </summary>
        private EcographT_RSG35AnalogValue GetAnalogValue(EndianBinaryReader br, ushort channelNr, DateTime timeStamp,
            TimeSpan offset, bool isHour25, RecorderGroupBase mGroupBase, bool isEnvelope)
        {
            UInt16 infoBit = br.ReadUInt16();

            var value = new EcographT_RSG35AnalogValue
            {
                IsHighSpeed = false,
                Value = br.ReadSingle(),
                State = GetStateKeyByFlag(infoBit),
                Mode = GetMemModeKey(infoBit),
                Limit = GetLimitKeyByFlag(infoBit),
                GroupId = mGroupBase.Number,
                TimeStamp = timeStamp,
                TimeUTCOffset = offset,
                ChannelNr = channelNr,
                IsHour25 = isHour25
            };

            if (isEnvelope)
            {
                value.MinValue = value.Value;
                value.Value = 0f;
                value.MaxValue = br.ReadSingle();
            }

            this.ResetInvalidAnalogValues(value, br);
            return value;
        }

        /// <summary>
        /// Reads an analysis data set: its timestamp, a UInt16 duration, the begin and end times, a
        /// UInt32 total duration in seconds and a flag byte. The channel reports that follow are
        /// then read until the 0xFF terminator. is25Hour is set when either the begin or the end
        /// time falls in the repeated hour.
        /// </summary>
        private List<IDeviceReport> GetAnalysisReports(EndianBinaryReader br, Byte controlByte, IDeviceConfiguration deviceConfig)
        {
            List<IDeviceReport> deviceReports = new List<IDeviceReport>();
        
            StDateTimeUtc c_stDateTime;
            TimeSpan analysisBeginUTCOffset;
            DateTime analysisBegin;
            UInt16 duration;
            StDateTimeUtc beginDatetime;
            DateTime beginTime;
            TimeSpan beginUTCOffset;
            StDateTimeUtc endDatetime;
            DateTime endTime;
            TimeSpan endUTCOffset;
            bool is25Hour;
            Int64 totalDuration;
            Byte rFlag;
            DeviceReportBase.ReportTypes reportType;

            c_stDateTime = br.ReadStDateTimeUtc();
            analysisBeginUTCOffset = GetUTCOffset(c_stDateTime);
            analysisBegin = GetRecordTime(c_stDateTime);
            duration = br.ReadUInt16();
            beginDatetime = br.ReadStDateTimeUtc();
            beginTime = GetRecordTime(beginDatetime);
            beginUTCOffset =  GetUTCOffset(beginDatetime);
            endDatetime = br.ReadStDateTimeUtc();
            endTime = GetRecordTime(endDatetime);
            endUTCOffset = GetUTCOffset(endDatetime);
            is25Hour = beginDatetime.Is25Hour || endDatetime.Is25Hour;
            totalDuration = br.ReadUInt32();
            rFlag = br.ReadByte();
            // Resolved before the channel reports, so a slot number outside 0 to 3 throws before
            // any channel payload is read.
            reportType = GetReportType(controlByte, (EcographT_RSG35Configuration)deviceConfig);

            var chlReports = GetChannelReports(br, beginTime, endTime, beginUTCOffset,
                endUTCOffset, totalDuration, is25Hour, reportType, rFlag, deviceConfig);
            if (chlReports != null && chlReports.Count > 0)
            {
                deviceReports.AddRange(chlReports);
            }

           
            return deviceReports;
        }

        /// <summary>
        /// Selects one of the four configured analysis slots with controlByte &amp; 7 (0x42 selects
        /// slot 2) and maps that slot's mode to a report type. Values 4 to 7, or a mode without a
        /// case, throw NotSupportedException, which ParseRecordDataBlock rethrows as
        /// DeviceClientException. The Analysis block must already hold four entries.
        /// </summary>
        private DeviceReportBase.ReportTypes GetReportType(byte controlByte, EcographT_RSG35Configuration config)
        {
            //first analysis filed
            AnalysisInfo analysisInfo;
            if ((byte)(controlByte & 0x0007) == 0)
            {
                analysisInfo = config.Analysis.AnalysisInfos[0];
            }
            //second analysis filed
            else if ((byte)(controlByte & 0x0007) == 1)
            {
                analysisInfo = config.Analysis.AnalysisInfos[1];
            }
            //third analysis filed
            else if ((byte)(controlByte & 0x0007) == 2)
            {
                analysisInfo = config.Analysis.AnalysisInfos[2];
            }
            //four analysis filed
            else if ((byte)(controlByte & 0x0007) == 3)
            {
                analysisInfo = config.Analysis.AnalysisInfos[3];
            }
            else
            {
                throw new NotSupportedException("EcographT_RSG35StorageInterpreter.GetReportType Unknown ReportType");
            }

            //translate analysis modes to device reports
            switch (analysisInfo.Mode)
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
                    throw new NotSupportedException("EcographT_RSG35StorageInterpreter.GetReportType Unknown AnalysisMode");
            }
        }

        /// <summary>
        /// Reads channel reports until a channel byte of 0xFF. Each entry is the channel byte, a
        /// type byte and that type's payload. Digital and math numbers are shifted into the shared
        /// numbering (raw 3 becomes 43 or 63) so IsChannelActiv can find them. A type other than 0,
        /// 1 or 2 reads no payload. Reports are kept only with a valid timestamp and an active
        /// configured channel.
        /// </summary>
        private List<IDeviceReport> GetChannelReports(EndianBinaryReader br, DateTime begin, DateTime end,
            TimeSpan beginOffset, TimeSpan endOffset, Int64 timeSpan, bool isHour25, DeviceReportBase.ReportTypes reportType, byte rFlag, IDeviceConfiguration deviceConfig)
        {
            List<IDeviceReport> reports = new List<IDeviceReport>();
            UInt16 channelNr;
            Byte channelType;
            IDeviceReport meassure;

            while (true)
            {
                channelNr = (UInt16)br.ReadByte();
                if (channelNr < 0 || channelNr == 0xFF)
                {
                    break;
                }

                channelType = br.ReadByte();
                meassure = null;

                switch (channelType)
                {
                    case (0x00):
                        //analog channel
                        meassure = GetAnalogChannelReport(br, channelNr, channelType, begin, end,
                            beginOffset, endOffset, timeSpan, isHour25, reportType, deviceConfig);
                        break;

                    case (0x01):
                        //digital channel
                        channelNr = (UInt16)(channelNr + U8_MAX_ANALOG_IN);
                        meassure = GetDigitalChannelReport(br, channelNr, channelType, begin, end,
                            beginOffset, endOffset, timeSpan, isHour25, reportType, deviceConfig);
                        break;

                    case (0x02):
                        //math channel
                        channelNr = (UInt16)(channelNr + U8_MAX_ANALOG_IN + U8_MAX_DIGITAL_IN);
                        meassure = GetMathChannelReport(br, channelNr, channelType, begin, end,
                            beginOffset, endOffset, timeSpan, isHour25, reportType, deviceConfig);
                        break;
                }

                if (meassure != null)
                {
                    if (IsValidDateTime(meassure))
                    {
                        if (IsChannelActiv(channelNr, deviceConfig))
                        {
                            reports.Add(meassure);
                        }
                    }
                }
            }
            return reports;
        }

        /// <summary>
        /// Looks the number up among the configured channels; a number with no channel counts as
        /// inactive.
        /// </summary>
        private bool IsChannelActiv(UInt16 channelNr, IDeviceConfiguration deviceConfig)
        {
            if (deviceConfig == null || channelNr < 0)
            {
                return false;
            }

            IDeviceChannel channel =
                deviceConfig.Channels.Find(c =>
                    c.Number == channelNr
                );

            if (channel == null)
            {
                return false;
            }

            return channel.Activ;
        }

        /// <summary>
        /// Math reports come in either form. The first payload byte is peeked and the reader
        /// stepped back. If bit 0 is set, the analog reader reads that byte as its value mask; if
        /// clear, the digital reader skips it.
        /// </summary>
        private IDeviceReport GetMathChannelReport(EndianBinaryReader br, UInt16 channelNr, Byte channelType,
            DateTime begin, DateTime end, TimeSpan beginOffset, TimeSpan endOffset, Int64 timeSpan, bool isHour25, DeviceReportBase.ReportTypes reportType, IDeviceConfiguration config)
        {
            if (channelType != 0x02)
            {
                return null;
            }
           
            byte mode = br.ReadByte();
            br.Seek(-1, SeekOrigin.Current);

            if ((mode &0x01) == 1)
            {
                return GetAnalogChannelReport(br, channelNr, channelType, begin, end,
                    beginOffset, endOffset, timeSpan, isHour25, reportType, config);
            }
            return GetDigitalChannelReport(br, channelNr, channelType, begin, end,
                    beginOffset, endOffset, timeSpan, isHour25, reportType, config);
        }

        /// <summary>
        /// Payload: one skipped byte, Counter and TotalCounter as doubles, then a UInt16 flag for
        /// the limit, 19 bytes in all. Period is the total duration in seconds, so 3600 gives one
        /// hour. The configured channel is looked up only to derive Mode, and a channel of the
        /// wrong kind yields null through the as-cast.
        /// </summary>
        private EcographT_RSG35DigitalReport GetDigitalChannelReport(EndianBinaryReader br, UInt16 channelNr, Byte channelType,
            DateTime begin, DateTime end, TimeSpan beginOffset, TimeSpan endOffset, Int64 timeSpan, bool isHour25, DeviceReportBase.ReportTypes reportType, IDeviceConfiguration config)
        {
            if (channelType != 0x01 && channelType != 0x02)
            {
                return null;
            }

            br.ReadByte();

            var digitalReport = new EcographT_RSG35DigitalReport()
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

            IDeviceChannel reportChannel = null;
            if (channelType == (0x01))
            {
                reportChannel = config.Channels.GetByNr((short)digitalReport.ChannelNumber) as RecorderDigitalChannel;
            }
            else if (channelType == (0x02))
            {
                reportChannel = config.Channels.GetByNr((short)digitalReport.ChannelNumber) as RecorderMathChannel;
            }
            
            UInt16 flag = br.ReadUInt16();
            digitalReport.Limit = GetLimitKeyByFlag(flag);
            digitalReport.Mode = GetDigitalReportMode(reportChannel);

            ResetInvalidDigitalReportValues(digitalReport, br);

            return digitalReport;
        }



        /// <summary>
        /// The payload starts with a value mask byte. With 0x04 set, null is returned after that
        /// byte alone. 0x01 adds min with its time, max with its time, the average and a UInt16
        /// flag. 0x02 adds Counter and TotalCounter doubles and a flag. ValueType starts as Average
        /// and gains Min and Max only for valid timestamps, then Counter: mask 0x03 with valid
        /// times gives Average|Min|Max|Counter, and mask 0 leaves None.
        /// </summary>
        private EcographT_RSG35AnalogReport GetAnalogChannelReport(EndianBinaryReader br, UInt16 channelNr, Byte channelType,
            DateTime begin, DateTime end, TimeSpan beginOffset, TimeSpan endOffset, Int64 timeSpan, bool isHour25, DeviceReportBase.ReportTypes reportType, IDeviceConfiguration deviceConfig)
        {
            if(channelType != 0x00 && channelType != 0x02)
            {
                return null;
            }

            EcographT_RSG35AnalogReport analogReport = new EcographT_RSG35AnalogReport()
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

            byte valueMask = br.ReadByte();

            if ((valueMask & 0x04) == 0x04)
            {
                return null;
            }

            if ((valueMask & 0x01) == 0x01)//min max avg
            {
                analogReport.Min = br.ReadSingle();

                StDateTimeUtc minDate = br.ReadStDateTimeUtc();
                TimeSpan minTimestampUTCOffset = GetUTCOffset(minDate);
                analogReport.MinTimestamp = GetRecordTime(minDate);
                analogReport.MinTimeUTCOffset = minTimestampUTCOffset;

                analogReport.Max = br.ReadSingle();

                StDateTimeUtc maxDate = br.ReadStDateTimeUtc();
                TimeSpan maxTimestampOffset = GetUTCOffset(maxDate);
                analogReport.MaxTimestamp = GetRecordTime(maxDate);
                analogReport.MaxTimeUTCOffset = maxTimestampOffset;

                analogReport.Average = br.ReadSingle();


                analogReport.ValueType = RecorderDataBlockBase.ValueTypeKeys.AverageValue;
                if (IsRecordTimeValid(analogReport.MinTimestamp))
                {
                    analogReport.ValueType |= RecorderDataBlockBase.ValueTypeKeys.MinValue;
                }
                if (IsRecordTimeValid(analogReport.MaxTimestamp))
                {
                    analogReport.ValueType |= RecorderDataBlockBase.ValueTypeKeys.MaxValue;
                }

                UInt16 flag = br.ReadUInt16();
                analogReport.ValueState = GetStateKeyByFlag(flag);
                analogReport.ValueLimit = GetLimitKeyByFlag(flag);
            }

            if ((valueMask & 0x02) == 0x02)//counter
            {
                analogReport.Counter = br.ReadDouble();
                analogReport.TotalCounter = br.ReadDouble();
                
                UInt16 flag = br.ReadUInt16();
                analogReport.CounterState = GetStateKeyByFlag(flag);
                analogReport.CounterLimit = GetLimitKeyByFlag(flag);

                // Without the min/max section ValueType is still None, so Counter replaces it
                // rather than being combined with it.
                if (analogReport.ValueType == RecorderDataBlockBase.ValueTypeKeys.None)
                {
                    analogReport.ValueType = RecorderDataBlockBase.ValueTypeKeys.Counter;
                }
                else
                {
                    analogReport.ValueType |= RecorderDataBlockBase.ValueTypeKeys.Counter;
                }

            }

            ResetInvalidAnalogReportValues(analogReport, br);
            return analogReport;
        }

        /// <summary>
        /// Layout: message time, received time, flag byte, message id, category byte,
        /// length-prefixed wide text, then optional user fields. For stored-text and power on/off
        /// messages the received time replaces the message time, while IsHour25 still comes from
        /// the message time.
        /// </summary>
        private IDeviceMessage GetTextMessage(EndianBinaryReader br, EcographT_RSG35Configuration config)
        {
            StDateTimeUtc c_stDateTime = br.ReadStDateTimeUtc();
            TimeSpan messageDatetimeUTCOffset = GetUTCOffset(c_stDateTime);
            DateTime messageDatetime = GetRecordTime(c_stDateTime);

            StDateTimeUtc receivedDateTime = br.ReadStDateTimeUtc();
            TimeSpan receivedDatetimeUTCOffset = GetUTCOffset(receivedDateTime);
            DateTime receivedTime = GetRecordTime(receivedDateTime);

            Byte flag = br.ReadByte();
            Byte messageId = br.ReadByte();

            MessageCategoryKey category = GetCategory(br.ReadByte());

            if (category == MessageCategoryKey.TextStored ||
                category == MessageCategoryKey.PowerOff ||
                category == MessageCategoryKey.PowerOn)
            {
                messageDatetime = receivedTime;
                messageDatetimeUTCOffset = receivedDatetimeUTCOffset;
            }

            EcographT_RSG35TextMessage textMessage = new EcographT_RSG35TextMessage
            {
                Category = (ushort)category,
                TimeStamp = messageDatetime,
                TimeUTCOffset = messageDatetimeUTCOffset,
                IsHour25 = c_stDateTime.Is25Hour,
                Id = messageId,
                Text = ReadWideString(br, br.ReadByte() * 2)
            };

            // Flag bit 0 means user fields follow. The user id is always read; the user name is
            // read before protocol 3 or when bit 1 is set. So flag 0x01 under protocol 3 reads the
            // id only, and 0x03 reads both.
            if ((flag & 0x01) == 0x01)
            {
                textMessage.IsUserAdministrationEnabled = true;
                textMessage.UserId = ReadWideString(br, br.ReadByte() * 2);

                if (config.ProtocolVersion < 3 || (flag & 0x02) == 0x02)
                {
                    //if ProtocolVersion >= 3 && Bit 1 = 0 -> No user name available.
                    textMessage.UserName = ReadWideString(br, br.ReadByte() * 2);
                }
            }

            return textMessage;
        }

        /// <summary>
        /// Maps category bytes 1 to 13; anything else, including 0, becomes None.
        /// </summary>
        private MessageCategoryKey GetCategory(byte c)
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
                default:
                    return MessageCategoryKey.None;
            }
        }

        /// <summary>
        /// Maps the stored input type. 7, 11 and 12 all map to ProfibusDP, and unmatched values
        /// become Off, which makes GetAnalogChannels drop the channel.
        /// </summary>
        private RecorderAnalogChannel.AnalogInputType GetAnalogInputType(int t)
        {
            switch (t)
            {
                case 0:
                    return RecorderAnalogChannel.AnalogInputType.Off;
                case 1:
                    return RecorderAnalogChannel.AnalogInputType.Power;
                case 2:
                    return RecorderAnalogChannel.AnalogInputType.Voltage;
                case 3:
                    return RecorderAnalogChannel.AnalogInputType.Resistor;
                case 4:
                    return RecorderAnalogChannel.AnalogInputType.Thermocouple;
                case 5:
                    return RecorderAnalogChannel.AnalogInputType.Pulse;
                case 6:
                    return RecorderAnalogChannel.AnalogInputType.Frequency;
                case 7:
                case 11:
                case 12:
                    return RecorderAnalogChannel.AnalogInputType.ProfibusDP;
                case 8:
                    return RecorderAnalogChannel.AnalogInputType.ModbusSlave;
                case 9:
                    return RecorderAnalogChannel.AnalogInputType.ModbusMaster;
                case 10:
                    return RecorderAnalogChannel.AnalogInputType.Hart;
                default:
                    return RecorderAnalogChannel.AnalogInputType.Off;
            }
        }

        /// <summary>
        /// Unmatched mode values map to None rather than to a default mode.
        /// </summary>
        private RecorderAnalogChannel.AnalogChannelMode GetAnalogChannelMode(int m)
        {
            switch (m)
            {
                case 0:
                    return RecorderAnalogChannel.AnalogChannelMode.Current;
                case 1:
                    return RecorderAnalogChannel.AnalogChannelMode.Average;
                case 2:
                    return RecorderAnalogChannel.AnalogChannelMode.Min;
                case 3:
                    return RecorderAnalogChannel.AnalogChannelMode.Max;
                case 4:
                    return RecorderAnalogChannel.AnalogChannelMode.EnvelopeCurve;
                case 5:
                    return RecorderAnalogChannel.AnalogChannelMode.Counter;
                case 6:
                    return RecorderAnalogChannel.AnalogChannelMode.InstantAndCounter;
                default:
                    return RecorderAnalogChannel.AnalogChannelMode.None;
            }
        }

        /// <summary>
        /// Only 0 and 1 are recognised. The Counter result turns a Hart channel into a counter in
        /// GetAnalogChannels.
        /// </summary>
        private RecorderAnalogChannel.AnalogMwTyp GetAnalogMwTyp(int t)
        {
            switch (t)
            {
                case 0:
                    return RecorderAnalogChannel.AnalogMwTyp.IV;
                case 1:
                    return RecorderAnalogChannel.AnalogMwTyp.Counter;
                default:
                    return RecorderAnalogChannel.AnalogMwTyp.None;
            }
        }


        /// <summary>
        /// Unmatched values become Off, so GetDigitalChannels reads the record but does not return
        /// the channel.
        /// </summary>
        private RecorderDigitalChannel.DigitalInputTypes GetDigitalInputType(int t)
        {
            switch (t)
            {
                case 0:
                    return RecorderDigitalChannel.DigitalInputTypes.Off;
                case 1:              
                    return RecorderDigitalChannel.DigitalInputTypes.ControlInput;
                case 2:
                    return RecorderDigitalChannel.DigitalInputTypes.OnOffEvent;
                case 3:
                    return RecorderDigitalChannel.DigitalInputTypes.PulseCounter;
                case 4:
                    return RecorderDigitalChannel.DigitalInputTypes.OperationalTime;
                case 5:
                    return RecorderDigitalChannel.DigitalInputTypes.EventAndOperationTime;
                case 6:
                    return RecorderDigitalChannel.DigitalInputTypes.QuantityFromTime;
                default:
                    return RecorderDigitalChannel.DigitalInputTypes.Off;
            }
        }

        /// <summary>
        /// The numbering differs from the analog modes: here 1 is Average and 2 is Current.
        /// Unmatched values become Off, and GetMathChannels drops such channels.
        /// </summary>
        private RecorderMathChannel.MathChannelMode GetMathMode(int t)
        {
            switch (t)
            {
                case 0:
                    return RecorderMathChannel.MathChannelMode.Off;
                case 1:
                    return RecorderMathChannel.MathChannelMode.Average;
                case 2:
                    return RecorderMathChannel.MathChannelMode.Current;
                case 3:
                    return RecorderMathChannel.MathChannelMode.Min;
                case 4:
                    return RecorderMathChannel.MathChannelMode.Max;
                case 5:
                    return RecorderMathChannel.MathChannelMode.Envelope;
                case 6:
                    return RecorderMathChannel.MathChannelMode.DigitalState;
                case 7:
                    return RecorderMathChannel.MathChannelMode.DigitalCounter;
                case 8:
                    return RecorderMathChannel.MathChannelMode.DigitalOperationTime;
                default:
                    return RecorderMathChannel.MathChannelMode.Off;
            }
        }

        /// <summary>
        /// Unmatched inputs map to Off. Whether a math channel is kept depends only on its mode,
        /// not on its input.
        /// </summary>
        private RecorderMathChannel.MathChannelInput GetMathInput(int t)
        {
            switch (t)
            {
                case 0:
                    return RecorderMathChannel.MathChannelInput.Off;
                case 1:
                    return RecorderMathChannel.MathChannelInput.Formula;
                case 2:
                    return RecorderMathChannel.MathChannelInput.Energy;
                case 3:
                    return RecorderMathChannel.MathChannelInput.Mass;
                case 4:
                    return RecorderMathChannel.MathChannelInput.Density;
                case 5:
                    return RecorderMathChannel.MathChannelInput.Enthalpy;
                default:
                    return RecorderMathChannel.MathChannelInput.Off;
            }
        }

        /// <summary>
        /// Widens a data block's Begin and End to cover every message and value timestamp and every
        /// report's begin and end. It then widens recordData over all its data blocks.
        /// recordData.Begin is also replaced while it is at or before MinDateTime, so such a start
        /// takes the first block's begin.
        /// </summary>
        private void SetRecordTimeRanges(DeviceDataBlockBase dataBlock, MassStorageDeviceRecordData recordData)
        {
            if (dataBlock == null)
            {
                return;
            }
            if (dataBlock.Messages != null && dataBlock.Messages.Count > 0)
            {
                foreach (IDeviceMessage deviceMessage in dataBlock.Messages)
                {
                    if (deviceMessage.TimeStamp.CompareTo(dataBlock.Begin) < 0)
                    {
                        dataBlock.Begin = deviceMessage.TimeStamp;
                    }
                    if (deviceMessage.TimeStamp.CompareTo(dataBlock.End) > 0)
                    {
                        dataBlock.End = deviceMessage.TimeStamp;
                    }
                }
            }

            if (dataBlock.Values != null && dataBlock.Values.Count > 0)
            {
                foreach (IDeviceValue deviceValue in dataBlock.Values)
                {
                    if (deviceValue.TimeStamp.CompareTo(dataBlock.Begin) < 0)
                    {
                        dataBlock.Begin = deviceValue.TimeStamp;
                    }
                    if (deviceValue.TimeStamp.CompareTo(dataBlock.End) > 0)
                    {
                        dataBlock.End = deviceValue.TimeStamp;
                    }
                }
            }

            if (dataBlock.Reports != null && dataBlock.Reports.Count > 0)
            {
                foreach (IDeviceReport deviceReport in dataBlock.Reports)
                {
                    if (deviceReport.Begin.CompareTo(dataBlock.Begin) < 0)
                    {
                        dataBlock.Begin = deviceReport.Begin;
                    }
                    if (deviceReport.End.CompareTo(dataBlock.End) > 0)
                    {
                        dataBlock.End = deviceReport.End;
                    }
                }
            }

            if (recordData != null)
            {
                foreach (IDeviceDataBlock deviceDataBlock in recordData.DataBlock)
                {
                    if (deviceDataBlock.Begin.CompareTo(recordData.Begin) < 0 || recordData.Begin.CompareTo(MinDateTime) <= 0)
                    {
                        recordData.Begin = deviceDataBlock.Begin;
                    }
                    if (deviceDataBlock.End.CompareTo(recordData.End) > 0)
                    {
                        recordData.End = deviceDataBlock.End;
                    }
                }
            }
        }

        /// <summary>
        /// Reads MaxAnalogChannelCount analog records, each with its own 3-byte header, which is
        /// why the reader first steps back over the header ParseConfiguration already consumed. The
        /// initializer reads, in order: number, input type, mode, value type, name, unit, decimals,
        /// two zoom floats, integration flag and integration unit. Channels whose input is Off are
        /// read but not returned.
        /// </summary>
        private List<IDeviceChannel> GetAnalogChannels(EndianBinaryReader br, EcographT_RSG35Configuration config)
        {
            if (config == null)
            {
                Logger.Error(string.Format("GetAnalogChannels basicSettings == null! Position: {0} ", br.BaseStream.Position), (DeviceAccessCodes)536870913);
                throw new DeviceClientException((DeviceAccessCodes)536870913, DeviceAccessCatgories.Connection);
            }

            br.BaseStream.Seek(-3, SeekOrigin.Current);
            var channels = new List<IDeviceChannel>(config.MaxAnalogChannelCount);
           
            for (UInt16 i = 0; i < config.MaxAnalogChannelCount; i++)
            {
                // A record of another kind throws, and ParseConfiguration's catch turns that into
                // MassStorageDamaged. The file must therefore hold exactly the configured number
                // of analog records in a row.
                var blockControlChar = (RecorderBlockHeader.ConfigControlChars)br.ReadByte();
                br.ReadUInt16();

                if (blockControlChar != RecorderBlockHeader.ConfigControlChars.Analog)
                {
                    Logger.Error(string.Format("GetAnalogChannels blockId != ConfigControl.Analog!! Position: {0} ", br.BaseStream.Position), (DeviceAccessCodes)536870913);
                    throw new DeviceClientException((DeviceAccessCodes)536870913, DeviceAccessCatgories.Connection);
                }

                var channel = new EcographT_RSG35AnalogChannel
                {
                    Number = br.ReadUInt16(),
                    InputType = this.GetAnalogInputType(br.ReadByte()),
                    ChannelMode = this.GetAnalogChannelMode(br.ReadByte()),
                    MwTyp = this.GetAnalogMwTyp(br.ReadByte()),
                    Name = ReadWideString(br, config.LenChName * 2),
                    Unit = ReadWideString(br, config.LenDim * 2),
                    CommaDigits = br.ReadByte(),
                    LowerZoom = br.ReadSingle(),
                    UpperZoom = br.ReadSingle(),
                    IsIntegration = br.ReadByte() > 0,
                    IntegrationDimension = ReadWideString(br, config.LenDim * 2),
                    Activ = true
                };

                if (channel.InputType != RecorderAnalogChannel.AnalogInputType.Off)
                {
                    // Pulse inputs are always integrated. Before protocol 3, or in Counter mode,
                    // the channel becomes counter-only with its unit copied to the integration
                    // unit. Otherwise it becomes instant-and-counter, and the integration unit is
                    // used as its unit.
                    if (channel.InputType == RecorderAnalogChannel.AnalogInputType.Pulse)
                    {
                        if (config.ProtocolVersion < 3 || channel.ChannelMode == RecorderAnalogChannel.AnalogChannelMode.Counter)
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
                    else if (channel.InputType == RecorderAnalogChannel.AnalogInputType.Hart && channel.MwTyp == RecorderAnalogChannel.AnalogMwTyp.Counter)
                    {
                        channel.IsIntegration = true;
                        channel.IntegrationDimension = channel.Unit;
                        channel.ChannelMode = RecorderAnalogChannel.AnalogChannelMode.Counter;
                    }

                    channels.Add(channel);
                }
            }
            return channels;
        }

        /// <summary>
        /// Same record walk as GetAnalogChannels, for digital records. The loop bound is the list's
        /// Capacity, which stays MaxDigitalChannelCount because at most one channel is added per
        /// pass. Numbers are shifted by 40 to match the digital numbers used in reports and groups.
        /// </summary>
        private List<IDeviceChannel> GetDigitalChannels(EndianBinaryReader br, EcographT_RSG35Configuration config)
        {
            if (config == null)
            {
                Logger.Error(string.Format("GetDigitalChannels basicSettings == null! Position: {0} ", br.BaseStream.Position), (DeviceAccessCodes)536870913);
                throw new DeviceClientException((DeviceAccessCodes)536870913, DeviceAccessCatgories.Connection);
            }

            br.BaseStream.Seek(-3, SeekOrigin.Current);
            var channels = new List<IDeviceChannel>(config.MaxDigitalChannelCount);

            for (UInt16 i = 0; i < channels.Capacity; i++)
            {
                var blockControlChar = (RecorderBlockHeader.ConfigControlChars)br.ReadByte();
                br.ReadUInt16();

                if (blockControlChar != RecorderBlockHeader.ConfigControlChars.Digital)
                {
                    Logger.Error(string.Format("GetDigitalChannels blockId != ConfigControl.Digital! Position: {0} ", br.BaseStream.Position), (DeviceAccessCodes)536870913);
                    throw new DeviceClientException((DeviceAccessCodes)536870913, DeviceAccessCatgories.Connection);
                }

                var channel = new EcographT_RSG35DigitalChannel
                {
                    Number = (ushort) (U8_MAX_ANALOG_IN + br.ReadUInt16()),
                    Mode = this.GetDigitalInputType(br.ReadByte()),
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
                    channels.Add(channel);
                }
            }
            return channels;
        }

        /// <summary>
        /// Same walk for math records, bounded by Capacity as in GetDigitalChannels. Numbers are
        /// shifted by 60, so raw 2 becomes 62, and a channel is kept only when its mode is not Off.
        /// </summary>
        private List<IDeviceChannel> GetMathChannels(EndianBinaryReader br, EcographT_RSG35Configuration config)
        {
            if (config == null)
            {
                Logger.Error(string.Format("GetMathChannels basicSettings == null! Position: {0} ", br.BaseStream.Position), (DeviceAccessCodes)536870913);
                throw new DeviceClientException((DeviceAccessCodes)536870913, DeviceAccessCatgories.Connection);
            }

            br.BaseStream.Seek(-3, SeekOrigin.Current);
            var deviceChannels = new List<IDeviceChannel>(config.MaxMathChannelCount);

            for (UInt16 i = 0; i < deviceChannels.Capacity; i++)
            {
                var blockControlChar = (RecorderBlockHeader.ConfigControlChars)br.ReadByte();
                br.ReadUInt16();

                if (blockControlChar != RecorderBlockHeader.ConfigControlChars.Math)
                {
                    Logger.Error(string.Format("GetMathChannels blockId != ConfigControl.Math! Position: {0} ", br.BaseStream.Position), (DeviceAccessCodes)536870913);
                    throw new DeviceClientException((DeviceAccessCodes)536870913, DeviceAccessCatgories.Connection);
                }

                var channel = new EcographT_RSG35MathChannel
                {
                    Number = (ushort)(U8_MAX_ANALOG_IN + U8_MAX_DIGITAL_IN + br.ReadUInt16()),
                    Input = this.GetMathInput(br.ReadByte()),
                    Mode = this.GetMathMode(br.ReadByte()),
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
                  deviceChannels.Add(channel);
                }
            }
            return deviceChannels;
        }    

        /// <summary>
        /// Reads MaxGroupsCount group records, each with its own header. A record holds the number,
        /// a wide name of LenGroup characters, MaxChannelsPerGroup Int16 slots for
        /// InternChannelNumbers, a batch key byte and a second set of slots for ChannelNumbers.
        /// Slots store channel number + 1, so stored 44 becomes 43, and a slot is kept only if that
        /// number already exists in config.Channels. Groups with both lists empty are dropped.
        /// </summary>
        private List<EcographT_RSG35Group> GetGroupsV2(EndianBinaryReader br, EcographT_RSG35Configuration config)
        {
            if (config == null)
            {
                throw Logger.Fatal(new ArgumentException("GetGroupsV2 basicSettings == null!"));
            }

            br.BaseStream.Seek(-3, SeekOrigin.Current);
            var groups = new List<EcographT_RSG35Group>(config.MaxGroupsCount);

            for (UInt16 i = 0; i < config.MaxGroupsCount; i++)
            {
                var blockControlChar = (RecorderBlockHeader.ConfigControlChars)br.ReadByte();
                br.ReadUInt16();

                if (blockControlChar != RecorderBlockHeader.ConfigControlChars.Group )
                {
                    Logger.Error(string.Format("GetGroupsV2 blockId != ConfigControl.GroupV2! Position: {0} ", br.BaseStream.Position), (DeviceAccessCodes)536870931);
                    throw new DeviceClientException((DeviceAccessCodes)536870931, DeviceAccessCatgories.Connection);
                }

                var group = new EcographT_RSG35Group
                {
                    Number = br.ReadUInt16(),
                    Name = ReadWideString(br, config.LenGroup * 2),
                    ChannelNumbers = new List<Int16>(),
                    InternChannelNumbers = new List<short>(),
                    Batches = new List<UInt16>()
                };


                for (int j = 0; j < config.MaxChannelsPerGroup; j++)
                {
                    //Channels which are not assigned to a group have the value -1. Channels which are assigned to a group have the index of the channel, incremented by 1.

                    Int16 channelNumber = br.ReadInt16();
                    // Zero and -1 fail the > 0 test, so unassigned slots are skipped, but every
                    // slot is still read to keep the record aligned.
                    if (channelNumber > 0 && this.ExistsChannel(channelNumber - 1, config))
                    {
                        group.InternChannelNumbers.Add((Int16) (channelNumber - 1));
                    }
                }

                group.BatchKey = br.ReadByte();

                for (UInt16 j = 0; j < config.MaxChannelsPerGroup; j++)
                {
                    //Channels which are not assigned to a group have the value -1. Channels which are assigned to a group have the index of the channel, incremented by 1.
                    Int16 channelNumber = br.ReadInt16();
                    if (channelNumber > 0 && channelNumber < short.MaxValue &&
                        this.ExistsChannel(channelNumber - 1, config))
                    {
                        group.ChannelNumbers.Add((Int16) (channelNumber - 1));
                    }
                }

                if (group.InternChannelNumbers.Count!=0 || group.ChannelNumbers.Count!= 0)
                {
                    groups.Add(group);
                } 
            }

            return groups;
        }

        /// <summary>
        /// Matches against the configured Number, which is already offset for digital and math
        /// channels, so group slots use the shared numbering.
        /// </summary>
        private bool ExistsChannel(int channelNr, EcographT_RSG35Configuration config)
        {
            return config != null && config.Channels != null && config.Channels.Exists(c => c.Number == channelNr);
        }
      
        /// <summary>
        /// The analysis record stores four UInt16 modes first and then four flag bytes; the
        /// position arithmetic pairs mode k with flag k. From start P: slot 0 reads its mode at P
        /// and its flag at P+8, slot 1 at P+2 and P+9, slot 2 at P+4 and P+10, slot 3 at P+6 and
        /// P+11. The reader ends at P+12. No step back is made here, so P lies directly after the
        /// 3-byte header.
        /// </summary>
        private EcographT_RSG35Analysis GetAnalysis(EndianBinaryReader br, EcographT_RSG35Configuration config)
        {
            if (config == null)
            {
                throw Logger.Fatal(new ArgumentException("GetAnalysis basicSettings == null!"));
            }

            UInt16 index = 0;
            int count = 0;
            var a_analysisInfos = new EcographT_RSG35Analysis
            {
                AnalysisInfos = new List<AnalysisInfo>(4)
            };
            
            // i counts down from 3 so that i*2 is the distance from the end of this slot's mode to
            // the end of the mode table. index counts the flags already read.
            for(int i = 3; i>=0;--i)
            {
                // count++ passes the slot index 0 to 3 to GetAnalysisMode before incrementing.
                var info = new AnalysisInfo()
                {
                    Mode = GetAnalysisMode(br.ReadUInt16(), count++),
                };
                
                br.BaseStream.Position += i*2 + index;
                
                Byte batchFlag = br.ReadByte();
                
                info.IsStandard = true;
                // For example, flag 0x05 gives a batch with alarm statistics but without user
                // administration, since bit 1 is clear.
                info.IsBatch = (batchFlag & 0x01) == 0x01;
                info.IsBatchWithUserAdmin = (batchFlag & 0x03) == 0x03;
                info.IsAlarmStatisticActiv = (batchFlag & 0x04) == 0x04;
                info.IsExternalWaterDataActiv = (batchFlag & 0x08) == 0x08;
                info.IsHighLowValueSavingActiv = (batchFlag & 0x10) == 0x10;
                
                // The last slot needs no rewind. For the others the reader goes back to the next
                // mode; after slot 0 it moves from P+9 back by 7 to P+2.
                if(i!=0)
                {
                    index++;
                    br.BaseStream.Position -= (i*2) + index;
                }
                
                a_analysisInfos.AnalysisInfos.Add(info);
            }
            
            
            return a_analysisInfos;
        }
        

        /// <summary>
        /// A stored external mode is numbered by its slot, so slot 1 becomes External2 and slot 3
        /// External4. Every other value is cast unchanged, and a value without a named mode fails
        /// only later, in GetReportType.
        /// </summary>
        private AnalysisInfo.AnalysisMode GetAnalysisMode(UInt16 mode, int index)
        {
            switch ((AnalysisInfo.AnalysisMode) mode)
            {
                case  AnalysisInfo.AnalysisMode.Am_External:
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
                default:
                    return (AnalysisInfo.AnalysisMode)mode;
            }
        }

        #endregion
    }
}
