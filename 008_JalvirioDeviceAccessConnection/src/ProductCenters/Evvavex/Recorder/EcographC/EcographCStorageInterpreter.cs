/*
 * Reads the storage files of EcographC recorders: a configuration section parsed block by block,
 * then framed record data blocks decoded against that configuration. ParseConfiguration walks the
 * configuration blocks in a fixed order and fills one EcographCConfiguration. The private readers
 * size their string fields from lengths read in the general block, and the group reader prunes the
 * digital channels read before it. ParseRecordDataBlock checks each block's framing and reads data
 * sets until the trailer. In each data set, a control byte selects the handler for digital
 * samples, high-speed samples, reports or messages. Those handlers cast the passed configuration
 * to EcographCConfiguration and look up its groups, channels, message texts and statistics modes.
 * Wherever a record declares its own length, the reader is reset to that length in a finally
 * block, so a record that is only partly read does not shift the reads that follow.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalvirio.Shared.IO;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using static Jalvirio.DeviceAccess.Connection.Shared.DeviceRecordData;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Jalvirio.DeviceAccess.Connection.Shared.Messages;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC
{
    /// <summary>
    /// Interprets the storage media files of the recorder family EcographC
    /// </summary>
    public sealed class EcographCStorageInterpreter : RecorderStorageInterpreter2
    {
        /// <summary>
        /// Length of the channel description string
        /// </summary>
        private const int Len_Channel_Desc = 10;
        /// <summary>
        /// Length of the channel unit string
        /// </summary>
        private const int Len_Channel_Dim = 6;
        /// <summary>
        /// Length of the KKS description string
        /// </summary>
        private const int Len_KKS_Desc = 13;
        /// <summary>
        /// Length of the 0_1 description string
        /// </summary>
        private const int Len_Z_Txt_0_1 = 5;
        /// <summary>
        /// Length of the message string
        /// </summary>
        private const int Len_Mld_Txt = 22;
        /// <summary>
        /// Length of the group description string
        /// </summary>
        private const int Len_Group_Desc = 18;

        #region Overrides of RecorderStorageInterpreter

        /// <summary>
        /// Recognises the file by reading its program info field with GetAnsiProgrammInfo and
        /// passing the text to the EcographC identifier check.
        /// </summary>
        protected override bool IsConfigurationKnown(EndianBinaryReader br)
        {
            return JalvirioDeviceIdentifier.IsEcographC(GetAnsiProgrammInfo(br));
        }

        /// <summary>
        /// Reads the general settings record field by field in stored order. When readHeader is
        /// true, the block descriptor is consumed first so that the reader sits on the first field.
        /// The lengths read here (LenChannelDesc, LenKKSDesc, LenChannelDim, LenRelayStateTxt,
        /// LenMessage) set the widths of the text reads in the channel, relay and message readers.
        /// MaxDigitalChannelCount, MaxRelaisCount, MaxGroupsCount and MaxChannelsPerGroup set how
        /// many records those readers expect. The configId argument is not read, and Id is always
        /// set to 0.
        /// </summary>
        protected override RecorderBasicConfiguration GetBasicConfiguration(EndianBinaryReader br, ushort configId, bool readHeader)
        {
            // Get data desc
            if (readHeader)
            {
                // Constructing the descriptor reads it from the stream, which moves the reader
                // past the block header; the object is not used afterwards.
                DataDesc desc = new DataDesc(br);
            }

            // Object initializers run top to bottom, so the order of these assignments is the
            // order in which bytes are consumed and must match the stored record exactly; swapping
            // two lines would shift every later field.
            EcographCConfiguration basicSettings = new EcographCConfiguration
            {
                Id = 0,
                ProgramInfo = ReadAnsiString(br, 8).Trim(),
                Version = ReadAnsiString(br, Len_Channel_Desc).Trim(),
                SerialNumber = ReadAnsiString(br, 8).Trim(),
                Tag = ReadAnsiString(br, 20).Trim(),
                MaxDigitalChannelCount = br.ReadUInt16(),
                MaxRelaisCount = br.ReadUInt16(),
                MaxLimitCount = br.ReadUInt16(),
                MaxGroupsCount = br.ReadUInt16(),
                MaxChannelsPerGroup = br.ReadUInt16(),
                SystemMessageCount = br.ReadUInt16(),
                LimitMessageCount = br.ReadUInt16(),
                StateMessageCount = br.ReadUInt16(),
                LenChannelDesc = br.ReadUInt16(),
                LenKKSDesc = br.ReadUInt16(),
                LenChannelDim = br.ReadUInt16(),
                LenDigitalStateTxt = br.ReadUInt16(),
                LenRelayStateTxt = br.ReadUInt16(),
                LenMessage = br.ReadUInt16(),
                LenGroupDesc = br.ReadUInt16(),
                HighSpeedSampleRate = br.ReadUInt16(),
                Dummy = br.ReadBytes(12)
            };

            if (String.IsNullOrEmpty(basicSettings.ProgramInfo) || basicSettings.ProgramInfo.Length < 2)
            {
                // There seem to be efm files starting with 0xBC, 0x00, 0x00
                return basicSettings;
            }

            return basicSettings;
        }

        /// <summary>
        /// Walks the configuration section from the current position up to the end returned by
        /// GetConfigBlockLength, dispatching on each block's descriptor. Blocks must appear in this
        /// order: general, digital channels, relays, groups, statistics, messages. prevControlChar
        /// holds the block expected next, and IsNextBlockEntryValid treats any other block as
        /// damage. Reaching the message block ends parsing with Ok. Exceptions are logged and
        /// rethrown as DeviceClientException. In every case the finally block leaves the reader at
        /// the end of the configuration section, where record data begins.
        /// </summary>
        protected override MassStorageQuality ParseConfiguration(EndianBinaryReader br, out IDeviceConfiguration config)
        {
            // Gives the out parameter a value on every return path, including the damage returns
            // that can happen before the general block has been read.
            config = new EcographCConfiguration();

            // The file name is used only in log messages; it is taken by casting the reader's base
            // stream to FileStream.
            string file = ((FileStream)br.BaseStream).Name;
            // -1 means the section end is not known yet, so the finally block does no seek if
            // GetConfigBlockLength itself throws.
            long configBlockEnd = -1;
            MassStorageQuality config_quality = MassStorageQuality.Ok;

            try
            {
                configBlockEnd = GetConfigBlockLength(br);

                // The general block is the only block accepted first.
                CControlChars prevControlChar = CControlChars.ALLGEMEIN_DESCR;
                while (br.BaseStream.Position < configBlockEnd)
                {
                    // Get next data desc block
                    DataDesc dataDesc = new DataDesc(br);
                    // Steps back four bytes so that the block-specific reader below starts at the
                    // descriptor it needs and reads it again itself.
                    br.BaseStream.Seek(-4, SeekOrigin.Current);

                    if (!IsNextBlockEntryValid(dataDesc.BlockId, prevControlChar))
                    {
                        Logger.Error("Configuration file damaged! Skip it... . File: " + file, DeviceAccessCodes.RecorderFileVerficationFailed);
                        return MassStorageQuality.MassStorageDamaged;
                    }

                    switch (dataDesc.BlockId)
                    {
                        case CControlChars.ALLGEMEIN_DESCR:
                            // Replaces the placeholder configuration with the parsed one. Every
                            // later case casts config to EcographCConfiguration and adds to its
                            // lists, so this block has to come before all the others.
                            config = GetBasicConfiguration(br, 0, true);

                            if (config == null)
                            {
                                return MassStorageQuality.MassStorageDamaged;
                            }

                            prevControlChar = CControlChars.DIGITAL_CH_DESCR;
                            break;

                        case CControlChars.DIGITAL_CH_DESCR:
                            // Digital channels have to exist before the group block, because
                            // GetGroups removes channels from this list.
                            config.Channels.AddRange(GetDigitalChannels(br, config as EcographCConfiguration));
                            prevControlChar = CControlChars.RELAY_DESCR;
                            break;

                        case CControlChars.GRUPPEN_DESCR:
                            ((EcographCConfiguration)config).Groups.AddRange(GetGroups(br, config as EcographCConfiguration));
                            prevControlChar = CControlChars.STATISTICS_DESCR;
                            break;

                        // The message block is the last one expected. Returning here leaves the
                        // loop, and the finally block still moves the reader to the section end.
                        case CControlChars.MELD_DESCR:
                            ((EcographCConfiguration)config).Messages.AddRange(GetMessages(br, config as EcographCConfiguration));
                            return MassStorageQuality.Ok;

                        case CControlChars.RELAY_DESCR:
                            ((EcographCConfiguration)config).Relays.AddRange(GetRelaySettings(br, config as EcographCConfiguration));
                            prevControlChar = CControlChars.GRUPPEN_DESCR;
                            break;

                        case CControlChars.STATISTICS_DESCR:
                            ((EcographCConfiguration)config).Statistics = GetStatisticsSettings(br, config as EcographCConfiguration);
                            prevControlChar = CControlChars.MELD_DESCR;
                            break;
                    }
                }

                // Reached when the section ends without a message block; the result is still Ok.
                config_quality = MassStorageQuality.Ok;
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("Exception occured in ParseConfiguration! Position: {0} File: {1}", br.BaseStream.Position, file), DeviceAccessCodes.RecorderFileVerficationFailed, ex);
                // Callers get a DeviceClientException with the verification code; the original
                // exception is only logged.
                throw new DeviceClientException(DeviceAccessCodes.RecorderFileVerficationFailed, DeviceAccessCatgories.MassStorage);
            }
            finally
            {
                // Ensure that we read the PROPER number of bytes
                if (configBlockEnd > 0 && br.BaseStream.Length > configBlockEnd)
                {
                    // Seeks only when the section end is known and lies inside the stream. This
                    // keeps later record parsing aligned even if a block reader consumed too few
                    // or too many bytes.
                    br.Seek((int)configBlockEnd, SeekOrigin.Begin);
                }
            }

            return config_quality;
        }

        /// <summary>
        /// Reads one framed data block. The 5-byte header holds start tag, configuration id and
        /// block length. After it come a checksum check, a time-base byte and start time, data sets
        /// up to the 12-byte trailer, and finally the trailer with end time, repeated length and
        /// end tag 0x03. A valid block is appended to recordData and widens its Begin/End range. A
        /// damaged block returns MassStorageDamaged and is not added. The finally block always
        /// moves the reader to startPos + blockLen, then past sector padding, so the next call
        /// starts at the next block even after an error.
        /// </summary>
        protected override MassStorageQuality ParseRecordDataBlock(EndianBinaryReader br, DateTime startTime, DateTime stopTime, MassStorageDeviceRecordData recordData, IDeviceConfiguration deviceConfig)
        {
            // Quality of most recently read data block
            MassStorageQuality recordDataBlockQuality = MassStorageQuality.Ok;

            long startPos = br.BaseStream.Position;
            // The header is read before the try block because the finally block needs startPos and
            // blockLen to reposition the reader.
            byte startTag = (byte)br.ReadByte();
            ushort configID = (ushort)br.ReadUInt16();
            ushort blockLen = (ushort)br.ReadUInt16();

            try
            {
                EcographCDataBlock db = new EcographCDataBlock(configID)
                {
                    ConfigurationId = 0,
                    DeviceConfiguration = deviceConfig,
                    StartPosition = startPos,
                    File = ((FileStream)br.BaseStream).Name,
                    Length = blockLen
                };

                // A block must begin with tag 1; any other value means the reader is not at a
                // block boundary.
                if (startTag != 1)
                {
                    Logger.Error("Invalid data block start tag.", DeviceAccessCodes.RecorderFileVerficationFailed);
                    return db.Quality = MassStorageQuality.MassStorageDamaged;
                }

                // The checksum is checked over the block before any content is decoded, using the
                // declared length and start offset.
                if (!IsChecksumValid(br, blockLen, startPos))
                {
                    Logger.Error("Invalid data block crc.", DeviceAccessCodes.RecorderFileVerficationFailed);
                    return db.Quality = MassStorageQuality.MassStorageDamaged;
                }

                // A value of 0xFE marks a block recorded outside standard time; values, messages
                // and reports decoded from it get IsHour25 = true.
                db.IsStandardTime = !(br.ReadByte() == 0xFE);
                db.Begin = GetRecordTime(br);

                // Data sets are read until only the 12 trailer bytes remain; each call consumes
                // exactly one data set.
                while (br.BaseStream.Position < startPos + blockLen - 12)
                {
                    bool result = ReadRecordDataSet(br, db, (EcographCConfiguration)deviceConfig);

                    // ReadRecordDataSet can return true and still mark the block damaged after a
                    // length mismatch, so both the result and the quality are checked.
                    if (!result || db.Quality != MassStorageQuality.Ok)
                    {
                        Logger.Error("Key while reading record data set. Position: " + br.BaseStream.Position + " DataBlock Begin: " + db.StartPosition, DeviceAccessCodes.RecorderFileVerficationFailed);
                        return db.Quality;
                    }
                }

                // Four trailer bytes before the end time are read and discarded.
                br.ReadUInt32();
                db.End = GetRecordTime(br);

                byte sysCode = br.ReadByte();
                ushort len = br.ReadUInt16();
                byte endTag = br.ReadByte();
                // The trailer repeats the block length. A different value, or an end tag other
                // than 0x03, means the data sets used a different number of bytes than the header
                // declared.
                if (endTag != 0x03 || len != blockLen)
                {
                    Logger.Error("Invalid data block end tag.", DeviceAccessCodes.RecorderFileVerficationFailed);
                    return db.Quality = MassStorageQuality.MassStorageDamaged;
                }

                recordData.DataBlock.Add(db);

                // 1800-01-01 is treated as the unset value of recordData.Begin. While it is unset,
                // the first block sets the range. After that, End only moves later and Begin only
                // moves earlier. Example: blocks 10:00–10:05 and then 09:50–09:55 give a range of
                // 09:50–10:05.
                if (recordData.Begin.CompareTo(new DateTime(1800, 1, 1)) == 0 || recordData.End.CompareTo(db.End) < 0)
                {
                    recordData.End = db.End;
                }

                // Begin is moved only to an earlier time; the same unset check lets the first
                // block set it.
                if (recordData.Begin.CompareTo(new DateTime(1800, 1, 1)) == 0 || recordData.Begin.CompareTo(db.Begin) > 0)
                {
                    recordData.Begin = db.Begin;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("Exception occured in ParseRecordDataBlock! Position: {0} Block Begin: {1} File: {2}", br.BaseStream.Position, startPos, ((FileStream)br.BaseStream).Name), DeviceAccessCodes.RecorderFileVerficationFailed, ex);
                // Exceptions, including the DeviceClientException thrown by ReadRecordDataSet,
                // become a damaged result here instead of propagating.
                return MassStorageQuality.MassStorageDamaged;
            }
            finally
            {
                // Ensure that we read the PROPER number of bytes
                br.BaseStream.Position = startPos + blockLen;
                // Skips unused sector bytes after the block, as worked out by
                // StepOverUnusedSectorData from blockLen.
                StepOverUnusedSectorData(br, blockLen);
            }

            // Reached only on success, so the value is still Ok.
            return recordDataBlockQuality;
        }

        public override Type DeviceClient
        {
            // The client type that goes with this interpreter.
            get { return typeof(EcographCClient); }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Reads the statistics block: enable flag, data and display modes for each interval, day
        /// start time, counter mode, external analysis setting and 8 padding bytes. It returns null
        /// when the descriptor is not a statistics block. In both cases the finally block moves the
        /// reader to pos + BlockLen. DayDataMode read here later sets how many daily values
        /// GetStatisticsReports reads per channel.
        /// </summary>
        private EcographCStatistics GetStatisticsSettings(EndianBinaryReader br, EcographCConfiguration config)
        {
            // The configuration is not used for reading here; it is only checked for null.
            if (config == null) throw Logger.Fatal(new ArgumentException("GetStatisticsSettings basicSettings == null!"));

            long pos = br.BaseStream.Position;
            DataDesc h = new DataDesc(br);

            try
            {
                if (h.BlockId != CControlChars.STATISTICS_DESCR) return null;

                EcographCStatistics stats = new EcographCStatistics()
                {
                    Enabled = br.ReadBoolean(),
                    InterDataMode = br.ReadUInt16(),
                    InterDispMode = br.ReadUInt16(),
                    DayDataMode = br.ReadUInt16(),
                    DayDispMode = br.ReadUInt16(),
                    DayStarTime = GetRecordTime(br),
                    MonthDataMode = br.ReadUInt16(),
                    MonthDispMode = br.ReadUInt16(),
                    YearDataMode = br.ReadUInt16(),
                    YearDispMode = br.ReadUInt16(),
                    DummyDataMode = br.ReadUInt16(),
                    DummyDispMode = br.ReadUInt16(),
                    YearCounterMode = br.ReadInt16(),
                    ExternalAnalysis = br.ReadInt16(),
                    Dummy = br.ReadBytes(8),
                };

                return stats;
            }
            finally
            {
                // Runs on both return paths, so the declared block length, not the number of
                // fields read, decides where the next block starts.
                br.BaseStream.Position = pos + h.BlockLen;
            }
        }

        /// <summary>
        /// Reads MaxRelaisCount relay records, each with its own descriptor. A record with another
        /// block id is skipped by continue, and its bytes are still passed over because the finally
        /// block runs. The loop count, not the block ids, therefore decides how many records are
        /// consumed. Text widths come from the general block, padded to an even size:
        /// LenRelayStateTxt 5 reads 6 bytes, 6 reads 6.
        /// </summary>
        private List<EcographRelay> GetRelaySettings(EndianBinaryReader br, EcographCConfiguration config)
        {
            if (config == null) throw Logger.Fatal(new ArgumentException("GetRelaySettings basicSettings == null!"));

            // The count sets only the initial capacity; skipped records leave the list shorter.
            List<EcographRelay> relays = new List<EcographRelay>(config.MaxRelaisCount);
            for (ushort i = 0; i < config.MaxRelaisCount; i++)
            {
                long pos = br.BaseStream.Position;
                DataDesc desc = new DataDesc(br);

                try
                {
                    if (desc.BlockId != CControlChars.RELAY_DESCR) continue;

                    EcographRelay r = new EcographRelay()
                    {
                        Description = ReadAnsiString(br, config.LenChannelDesc + config.LenChannelDesc % 2).Trim(),
                        KKSDescription = ReadAnsiString(br, config.LenKKSDesc + config.LenKKSDesc % 2).Trim(),
                        Mode = br.ReadInt16(),
                        StateTxtOff = ReadAnsiString(br, config.LenRelayStateTxt + config.LenRelayStateTxt % 2).Trim(),
                        StateTxtOn = ReadAnsiString(br, config.LenRelayStateTxt + config.LenRelayStateTxt % 2).Trim(),
                        Dummy = br.ReadBytes(12),
                    };

                    relays.Add(r);
                }
                finally
                {
                    // Also runs on continue; jumping by BlockLen keeps the reader aligned when a
                    // record is longer than the fields decoded from it.
                    br.BaseStream.Position = pos + desc.BlockLen;
                }
            }

            return relays;
        }

        /// <summary>
        /// Reads MaxDigitalChannelCount channel records, each with its own descriptor that supplies
        /// the channel number. Text widths are the configured lengths padded to even, so
        /// LenChannelDesc 11 reads 12 bytes. The on and off texts use the constant width 5, which
        /// reads 6 bytes. A channel whose mode code maps to Off, or whose Typ is 0, is dropped.
        /// Every kept channel starts active; RemoveInactivDigitalChannels may deactivate and remove
        /// it later.
        /// </summary>
        private List<IDeviceChannel> GetDigitalChannels(EndianBinaryReader br, EcographCConfiguration config)
        {
            if (config == null) throw Logger.Fatal(new ArgumentException("GetDigitalChannels basicSettings == null!"));

            List<IDeviceChannel> channels = new List<IDeviceChannel>(config.MaxDigitalChannelCount);
            for (ushort i = 0; i < config.MaxDigitalChannelCount; i++)
            {
                long pos = br.BaseStream.Position;
                DataDesc desc = new DataDesc(br);

                try
                {
                    // A record that is not a digital channel is skipped, and the finally block
                    // still passes over it.
                    if (desc.BlockId != CControlChars.DIGITAL_CH_DESCR) continue;

                    EcographCDigitalChannel c = new EcographCDigitalChannel()
                    {
                        Activ = true,
                        Number = desc.Number,
                        Typ = br.ReadUInt16(),
                        Name = ReadAnsiString(br, config.LenChannelDesc + config.LenChannelDesc % 2).Trim(),
                        KKS_Description = ReadAnsiString(br, config.LenKKSDesc + config.LenKKSDesc % 2).Trim(),
                        Mode = GetDigitalChannelSignalType(br.ReadUInt16()),
                        ControlFunction = br.ReadUInt16(),
                        Unit = ReadAnsiString(br, config.LenChannelDim + config.LenChannelDim % 2).Trim(),
                        PulseFactor = br.ReadInt32(),
                        CommaDigits = br.ReadUInt16(),
                        OffText = ReadAnsiString(br, Len_Z_Txt_0_1 + Len_Z_Txt_0_1 % 2).Trim(),
                        OnText = ReadAnsiString(br, Len_Z_Txt_0_1 + Len_Z_Txt_0_1 % 2).Trim(),
                        Message_0_1 = br.ReadUInt16(),
                        Message_1_0 = br.ReadUInt16(),
                        CommitMessage = br.ReadInt16(),
                        DummyB = br.ReadBytes(12),
                    };

                    // A dropped channel has still consumed its whole record through the finally
                    // block. Off covers every mode code outside 1–6.
                    if (c.Mode == RecorderDigitalChannel.DigitalInputTypes.Off || c.Typ == 0) continue;

                    // Event and control inputs have no unit, so any stored unit text is cleared.
                    if (c.Mode == RecorderDigitalChannel.DigitalInputTypes.OnOffEvent || c.Mode == RecorderDigitalChannel.DigitalInputTypes.ControlInput)
                    {
                        c.Unit = String.Empty;
                    }

                    channels.Add(c);
                }
                finally
                {
                    // Positions the reader at the next record using the descriptor length, whether
                    // the channel was kept, dropped or skipped.
                    br.BaseStream.Position = pos + desc.BlockLen;
                }
            }

            return channels;
        }

        /// <summary>
        /// Maps the stored mode code to an input type: 1–6 map to the listed types, and any other
        /// code, including 0, becomes Off, which GetDigitalChannels treats as unused.
        /// </summary>
        private RecorderDigitalChannel.DigitalInputTypes GetDigitalChannelSignalType(ushort typ)
        {
            switch (typ)
            {
                case 1:
                    return RecorderDigitalChannel.DigitalInputTypes.OnOffEvent;
                case 2:
                    return RecorderDigitalChannel.DigitalInputTypes.ControlInput;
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
        /// Reads MaxGroupsCount group records. Each holds type, an 18-byte name, two saving cycles,
        /// MaxChannelsPerGroup signed channel slots and 12 padding bytes. The group number comes
        /// from the descriptor, and a slot value of -1 means empty. After all groups are read,
        /// digital channels that belong to no group and produce no reports are removed from the
        /// configuration.
        /// </summary>
        private List<EcographCGroup> GetGroups(EndianBinaryReader br, EcographCConfiguration config)
        {
            if (config == null) throw Logger.Fatal(new ArgumentException("GetGroups basicSettings == null!"));

            List<EcographCGroup> groups = new List<EcographCGroup>(config.MaxGroupsCount);
            for (ushort i = 0; i < config.MaxGroupsCount; i++)
            {
                long pos = br.BaseStream.Position;
                DataDesc desc = new DataDesc(br);

                try
                {
                    if (desc.BlockId != CControlChars.GRUPPEN_DESCR) continue;

                    EcographCGroup g = new EcographCGroup()
                    {
                        Number = desc.Number,
                        Typ = br.ReadUInt16(),
                        Name = ReadAnsiString(br, Len_Group_Desc).Trim(),
                        SavingCycleStd = br.ReadUInt16(),
                        SavingCycleAlarm = br.ReadUInt16(),
                        ChannelNumbers = ReadShortList(br, config.MaxChannelsPerGroup),
                        DummyS = br.ReadBytes(12),
                    };

                    // Remove invalid channel indexes
                    g.OriginalChannelNumbers = new List<short>(g.ChannelNumbers);
                    // OriginalChannelNumbers keeps every slot at its position, because bit i of a
                    // group's data word belongs to slot i; only ChannelNumbers is compacted.
                    // Example: slots [3, -1, 5] give ChannelNumbers [3, 5], while slot 2 still
                    // holds channel 5.
                    g.ChannelNumbers.RemoveAll(u => u == -1);
                    // A group with only empty slots is dropped, so data sets carrying its id later
                    // find no group and give no values.
                    if (g.ChannelNumbers.Count <= 0) continue;

                    groups.Add(g);
                }
                finally
                {
                    // Moves to the next group record by the declared length, including after
                    // continue.
                    br.BaseStream.Position = pos + desc.BlockLen;
                }
            }

            // Has to run after the group list is complete, and relies on the digital channels from
            // the earlier block already being in config.Channels.
            RemoveInactivDigitalChannels(config, groups);

            return groups;
        }

        /// <summary>
        /// A digital channel stays active if any group lists it, or if its mode produces digital
        /// reports. Group entries are compared with the channel number minus MaxAnalogChannelCount;
        /// for example, with MaxAnalogChannelCount 8, channel number 12 matches a group entry of 4.
        /// Inactive channels are only flagged inside the loop.
        /// </summary>
        private void RemoveInactivDigitalChannels(EcographCConfiguration config, List<EcographCGroup> groups)
        {
            foreach (IDeviceChannel deviceChannel in config.Channels)
            {
                EcographCDigitalChannel channel = deviceChannel as EcographCDigitalChannel;
                if (channel != null)
                {
                    if (!groups.Exists(g => g.ChannelNumbers.Exists(d => d == deviceChannel.Number - config.MaxAnalogChannelCount)))
                    {
                        if (!AreDigitalReportsAvailable(deviceChannel))
                        {
                            channel.Activ = false;
                        }
                    }
                }
            }

            // Removal happens after the loop because changing config.Channels while enumerating it
            // would throw; non-digital channels are never removed here.
            config.Channels.RemoveAll(c => c is EcographCDigitalChannel && !c.Activ);
        }

        /// <summary>
        /// Maps mode codes 0–3 to average, current, min and max; any other code gives Off.
        /// </summary>
        private RecorderMathChannel.MathChannelMode GetMathChannelMode(ushort mode)
        {
            switch (mode)
            {
                case 0:
                    return RecorderMathChannel.MathChannelMode.Average;
                case 1:
                    return RecorderMathChannel.MathChannelMode.Current;
                case 2:
                    return RecorderMathChannel.MathChannelMode.Min;
                case 3:
                    return RecorderMathChannel.MathChannelMode.Max;
                default:
                    return RecorderMathChannel.MathChannelMode.Off;
            }
        }

        /// <summary>
        /// Reads len unsigned 16-bit values in stored order; a len of 0 or less gives an empty
        /// list.
        /// </summary>
        private List<ushort> ReadUShortList(EndianBinaryReader br, int len)
        {
            List<ushort> l = new List<ushort>();

            for (int i = 0; i < len; i++)
            {
                l.Add(br.ReadUInt16());
            }

            return l;
        }

        /// <summary>
        /// Reads len signed 16-bit values in stored order; GetGroups uses it for channel slots,
        /// where -1 marks an empty slot.
        /// </summary>
        private List<short> ReadShortList(EndianBinaryReader br, int len)
        {
            List<short> l = new List<short>();

            for (int i = 0; i < len; i++)
            {
                l.Add(br.ReadInt16());
            }

            return l;
        }

        /// <summary>
        /// Reads the message texts of one block. Each slot is LenMessage bytes padded to even.
        /// Slots are numbered from 0 in stored order, and the counter advances even when an empty
        /// slot is not added. Number therefore stays equal to the slot index, which GetSysMessages
        /// matches against message ids. Example: slots "A", "", "B" give messages numbered 0 and 2.
        /// </summary>
        private List<EcographCMessage> GetMessages(EndianBinaryReader br, EcographCConfiguration config)
        {
            if (config == null) throw Logger.Fatal(new ArgumentException("GetGroups basicSettings == null!"));

            List<EcographCMessage> messages = new List<EcographCMessage>(config.SystemMessageCount);

            long pos = br.BaseStream.Position;
            DataDesc desc = new DataDesc(br);

            if (desc.BlockId != CControlChars.MELD_DESCR) return messages;

            try
            {
                int bytesLeft = desc.BlockLen;
                ushort counter = 0;
                while (bytesLeft >= (byte)(config.LenMessage + config.LenMessage % 2))
                {
                    EcographCMessage m = new EcographCMessage
                    {
                        Number = counter++,
                        Text = ReadAnsiString(br, config.LenMessage + config.LenMessage % 2).Trim()
                    };

                    if (!String.IsNullOrEmpty(m.Text)) messages.Add(m);

                    bytesLeft -= (byte)(config.LenMessage + config.LenMessage % 2);
                }

                // Passes over 12 padding bytes; the finally block then sets the final position
                // from the descriptor in any case.
                br.ReadBytes(12); //Skip Dummy

                return messages;
            }
            finally
            {
                // The next read starts at the end declared by the descriptor, however many text
                // slots were decoded.
                br.BaseStream.Position = pos + desc.BlockLen;
            }
        }

        /// <summary>
        /// Reads one data set. It consists of a length prefix (one byte, or 0 followed by a 16-bit
        /// length), a time code of variable size, payload items, and a trailing copy of the length.
        /// The time code, in seconds, is added to dataBlock.DiffTime, so each set is timed relative
        /// to all earlier sets in the block. Each payload item starts with a control byte that
        /// selects its handler. The method returns false after an unknown control byte. A length
        /// mismatch marks the block damaged but still returns true. Any exception is logged and
        /// thrown as DeviceClientException.
        /// </summary>
        private bool ReadRecordDataSet(EndianBinaryReader br, EcographCDataBlock dataBlock, EcographCConfiguration deviceConfig)
        {
            long startPosition = br.BaseStream.Position;

            int payloadLen, headerSizeLen, timeCodeLen, dataLen;
            long timeCode;
            int temp;
            long terminalPosition;

            try
            {
                // A nonzero value is itself the set length (short form); zero announces a
                // following 16-bit length.
                dataBlock.LengthDsl = br.ReadByte(); // Get type field, possible a time code field

                dataLen = 0;
                if (dataBlock.LengthDsl == 0)
                {
                    // Second word provides length
                    dataLen = br.ReadUInt16();
                    // Long form header: the zero marker plus two length bytes.
                    headerSizeLen = 3;
                }
                else
                {
                    // Get Dsl
                    dataLen = dataBlock.LengthDsl;
                    headerSizeLen = 1;
                }

                // Get time code
                timeCode = 0;
                temp = br.ReadByte();
                // The first byte selects the time code form: 0x00–0x7F is the value itself in one
                // byte; 0x80–0xBF carries six high bits followed by one low byte; 0xC0–0xFF is a
                // marker followed by four bytes.
                if (temp >= 0x00 && temp <= 0x7F)
                {
                    timeCode = temp;
                    timeCodeLen = 1;
                }
                else if (temp >= 0x80 && temp <= 0xBF)
                {
                    byte[] msb = new byte[4];
                    msb[2] = (byte)(temp & 0x3F);
                    msb[3] = br.ReadByte();
                    // The two bytes sit in array positions 2 and 3 and the array is reversed, so
                    // on a little-endian machine the first byte becomes the more significant.
                    // Example: bytes 0x81 0x02 give (0x01 << 8) | 0x02 = 258 seconds.
                    timeCode = BitConverter.ToInt32(msb.Reverse(), 0);
                    timeCodeLen = 2;
                }
                else
                {
                    // The marker byte is discarded and the next four bytes form the value, first
                    // byte most significant; with the marker, the code takes 5 bytes.
                    timeCode = BitConverter.ToInt32(new[] { br.ReadByte(), br.ReadByte(), br.ReadByte(), br.ReadByte() }.Reverse(), 0);
                    timeCodeLen = 5;
                }

                // Time codes accumulate across the block: codes of 5 and then 3 put the second set
                // 8 seconds after Begin.
                dataBlock.DiffTime = dataBlock.DiffTime.Add(new TimeSpan(TimeSpan.TicksPerSecond * timeCode));
                // The header size is counted twice because the length is repeated after the
                // payload. Example, short form: length 10 with a 1-byte time code leaves 10 − 2 −
                // 1 = 7 payload bytes. Example, long form: length 300 with a 2-byte code leaves
                // 300 − 6 − 2 = 292.
                dataBlock.LengthData = payloadLen = dataLen - 2 * headerSizeLen - timeCodeLen;

                // Get Data
                terminalPosition = br.BaseStream.Position + payloadLen;
                // Items are read until the payload end. LengthData counts down the remaining
                // payload: by one for each control byte here, and by two for each digital word in
                // GetDigitalValues.
                while (br.BaseStream.Position < terminalPosition)
                {
                    byte temporaryByte = br.ReadByte();
                    dataBlock.LengthData -= 1;

                    // The top two bits choose the item family. Inside a family, masking with 0xF8
                    // keeps the top five bits as the exact key. The low three bits are a parameter
                    // that the handler reads from the control byte, either a group id or an
                    // interval.
                    switch ((EcographCDataBlock.EcographCDataKeys)(temporaryByte & 0xC0))
                    {
                        case EcographCDataBlock.EcographCDataKeys.Digital:
                            switch ((EcographCDataBlock.EcographCDataKeys)(temporaryByte & 0xF8))
                            {
                                case EcographCDataBlock.EcographCDataKeys.Digital:
                                    dataBlock.Values.AddRange(GetDigitalValues(br, temporaryByte, dataBlock, deviceConfig));
                                    break;

                                case EcographCDataBlock.EcographCDataKeys.DigitalHighSpeed:
                                    dataBlock.Values.AddRange(GetDigitalHighspeedValues(br, temporaryByte, dataBlock, deviceConfig));
                                    break;

                                // An unknown key leaves the item length unknown, so the rest of
                                // the set cannot be read and the block is marked damaged.
                                default:
                                    dataBlock.Quality = MassStorageQuality.MassStorageDamaged;
                                    Logger.Error("ReadRecordDataSet: Unknown dsControlChar! Position: " + br.BaseStream.Position + " Record data set begin: " + startPosition, DeviceAccessCodes.RecorderFileVerficationFailed);
                                    return false;
                            }
                            break;

                        default:
                            switch ((EcographCDataBlock.EcographCDataKeys)(temporaryByte & 0xF8))
                            {
                                case EcographCDataBlock.EcographCDataKeys.ReportValues:
                                    dataBlock.Reports.AddRange(GetAnalysisReports(br, temporaryByte, dataBlock, deviceConfig));
                                    break;
                                case EcographCDataBlock.EcographCDataKeys.TextMessage:
                                    dataBlock.Messages.AddRange(GetTextMessages(br, deviceConfig));
                                    break;
                                case EcographCDataBlock.EcographCDataKeys.SysMessage:
                                    dataBlock.Messages.AddRange(GetSysMessages(br, dataBlock, deviceConfig));
                                    break;
                                case EcographCDataBlock.EcographCDataKeys.StatisticReport:
                                    dataBlock.Reports.AddRange(GetStatisticsReports(br, temporaryByte, dataBlock, deviceConfig));
                                    break;
                                // Min/max and single report items consist of the key alone here;
                                // no further bytes are read for them.
                                case EcographCDataBlock.EcographCDataKeys.MinMaxReport:
                                    break;
                                case EcographCDataBlock.EcographCDataKeys.SingleReport:
                                    break;
                                default:
                                    dataBlock.Quality = MassStorageQuality.MassStorageDamaged;
                                    Logger.Error("ReadRecordDataSet: Unknown dsControlChar! Position: " + br.BaseStream.Position + " Record data set begin: " + startPosition, DeviceAccessCodes.RecorderFileVerficationFailed);
                                    return false;
                            }
                            break;
                    }
                }

                int dsDiffl = 0;
                // The trailer mirrors the header: the long form has a 16-bit length and one more
                // byte, the short form a single byte.
                if (dataBlock.LengthDsl == 0)
                {
                    dsDiffl = br.ReadUInt16();
                    br.ReadByte();// Get time code extension
                }
                else
                {
                    dsDiffl = br.ReadByte();
                }

                // A different trailing length means the payload was consumed with a different size
                // than declared; the block is marked damaged and the caller stops reading it.
                if (dsDiffl != dataLen)
                {
                    Logger.Error("ReadRecordDataSet: Invalid length compare! Position: " + br.BaseStream.Position + " Record data set begin: " + startPosition, DeviceAccessCodes.RecorderFileVerficationFailed);
                    dataBlock.Quality = MassStorageQuality.MassStorageDamaged;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("Exception occured in ReadRecordDataSet! Position: {0} File: {1}", br.BaseStream.Position, ((FileStream)br.BaseStream).Name), DeviceAccessCodes.RecorderFileVerficationFailed, ex);
                throw new DeviceClientException(DeviceAccessCodes.RecorderFileVerficationFailed, DeviceAccessCatgories.MassStorage);
            }

            return true;
        }

        /// <summary>
        /// Reads a text message: timestamp, 25th-hour flag, a byte added to the timestamp as
        /// milliseconds, a category code mapped by GetEventCategory, then a length byte and the
        /// text. InternalNumber is at most 255, so DecodeTime always gets a value in range; for
        /// example, 120 adds 120 ms.
        /// </summary>
        private List<IDeviceMessage> GetTextMessages(EndianBinaryReader br, IDeviceConfiguration deviceConfig)
        {
            EcographCTextMessage m = new EcographCTextMessage
            {
                TimeStamp = GetRecordTime(br),
                IsHour25 = br.ReadByte() > 0,
                InternalNumber = br.ReadByte(),
                Category = GetEventCategory(br.ReadByte()),
                Text = GetDataText(br, br.ReadByte()),
                ChannelNr = 0
            };
            m.TimeStamp = m.TimeStamp.Add(DecodeTime(0, 0, 0, m.InternalNumber));

            return new List<IDeviceMessage>() { m };
        }

        /// <summary>
        /// Reads at most len bytes and stops at the first zero byte, which is not part of the text.
        /// The collected bytes are converted by GetAsciiStrFromAnsiBytes, and a length of 0 gives
        /// the text of no bytes.
        /// </summary>
        private string GetDataText(EndianBinaryReader br, int len)
        {
            List<byte> dataBytes = new List<byte>();
            for (int i = 0; i < len; i++)
            {
                byte c = br.ReadByte();
                if (c == 0x00) break;

                dataBytes.Add(c);
            }

            return GetAsciiStrFromAnsiBytes(dataBytes.ToArray());
        }

        /// <summary>
        /// Reads a statistics report item. The interval is the control byte's low three bits plus
        /// one, so 1–8, and GetReportType maps 1–4 to intermediate, daily, monthly and yearly. A
        /// shared header holds start, stop and the period in seconds. For intervals 1–4,
        /// per-channel records follow until the channel number 0xFF. Each record contains only the
        /// fields that fit the channel's mode.
        /// </summary>
        private List<IDeviceReport> GetStatisticsReports(EndianBinaryReader br, byte controlByte, EcographCDataBlock dataBlock, IDeviceConfiguration deviceConfig)
        {
            List<IDeviceReport> reports = new List<IDeviceReport>();

            EcographCConfiguration cfg = (EcographCConfiguration)deviceConfig;

            //Interval = 0 nicht berücksichtigten (kommt eh nicht vor)

            int interval = (int)((controlByte & 0x07) + 1);
            // The header is read for every interval; other intervals give no reports.
            DateTime start = GetRecordTime(br);
            DateTime stop = GetRecordTime(br);
            TimeSpan period = new TimeSpan(TimeSpan.TicksPerSecond * br.ReadUInt32());
            DeviceReportBase.ReportTypes reportType = GetReportType(interval);

            // Only intervals 1–4 carry per-channel records.
            if (interval >= 1 && interval <= 4)
            {
                byte channelNr = br.ReadByte();
                // 0xFF ends the channel list.
                while (channelNr != 0xFF)
                {
                    var channel = (deviceConfig.Channels.GetByTypeAndNr(typeof(EcographCDigitalChannel), channelNr) as EcographCDigitalChannel);
                    // An unknown channel ends the list, because the size of its record depends on
                    // the channel mode and cannot be determined.
                    if (channel == null)
                    {
                        break;
                    }

                    // Initializer order is read order. Group 1 modes read two Int32 switching
                    // counts. Group 2 modes read two doubles and an Int32 limit count.
                    // EventAndOperationTime belongs to both groups and reads all five. Fields not
                    // read stay -1.
                    EcographCStatisticsReport report = new EcographCStatisticsReport()
                    {
                        ChannelNumber = channelNr,
                        Begin = start,
                        Period = period,
                        End = stop,
                        ReportType = reportType,
                        LowToHighSwitchingOperationCount = IsChannelModeGroup1(channel) ? br.ReadInt32() : -1,
                        HighToLowSwitchingOperationCount = IsChannelModeGroup1(channel) ? br.ReadInt32() : -1,
                        Counter = IsChannelModeGroup2(channel) ? br.ReadDouble() : -1,
                        TotalCounter = IsChannelModeGroup2(channel) ? br.ReadDouble() : -1,
                        LimitFailureCount = IsChannelModeGroup2(channel) ? br.ReadInt32() : -1,
                    };

                    switch (reportType)
                    {
                        case DeviceReportBase.ReportTypes.Daily:
                            if (IsChannelModeGroup1(channel))
                            {
                                // A daily record holds DayDataMode doubles per applicable group,
                                // taken from the statistics settings; an EventAndOperationTime
                                // channel reads both lists.
                                for (int i = 0; i < cfg.Statistics.DayDataMode; i++)
                                {
                                    report.DailyLowToHighOperations.Add(br.ReadDouble());
                                }
                            }

                            if (IsChannelModeGroup2(channel))
                            {
                                for (int i = 0; i < cfg.Statistics.DayDataMode; i++)
                                {
                                    report.DailyOperationTimePartition.Add(br.ReadDouble());
                                }
                            }
                            break;

                        case DeviceReportBase.ReportTypes.Monthly:
                            if (IsChannelModeGroup2(channel))
                            {
                                // A monthly record holds 7 doubles for group 2 modes.
                                for (int i = 0; i < 7; i++)
                                {
                                    report.MonthlyOperationTimePartition.Add(br.ReadDouble());
                                }
                            }
                            break;

                        case DeviceReportBase.ReportTypes.Yearly:
                            if (IsChannelModeGroup2(channel))
                            {
                                // A yearly record holds 11 doubles for group 2 modes.
                                for (int i = 0; i < 11; i++)
                                {
                                    report.YearlyOperationTimePartition.Add(br.ReadDouble());
                                }
                            }
                            break;
                    }

                    // The next channel number is read before the reset, which does not read from
                    // the stream and uses it only for log text.
                    channelNr = br.ReadByte(); // Read next channel number

                    ResetInvalidDigitalReportValues(report, br);
                    reports.Add(report);
                }
            }

            return reports;
        }

        /// <summary>
        /// Replaces infinity or NaN by 0 in the counters and in the daily, monthly and yearly
        /// lists, logging each replacement with the location text from GetFileNameAndLineNumber. A
        /// null report is ignored.
        /// </summary>
        private void ResetInvalidDigitalReportValues(EcographCStatisticsReport report, EndianBinaryReader br)
        {
            if(report == null) return;

            if(Double.IsInfinity(report.Counter) || Double.IsNaN(report.Counter))
            {
                report.Counter = 0;
                Logger.Error("EcographC statistics report value invalid. TotalCounter. " + GetFileNameAndLineNumber(br));
            }

            if (Double.IsInfinity(report.TotalCounter) || Double.IsNaN(report.TotalCounter))
            {
                report.TotalCounter = 0;
                Logger.Error("EcographC statistics report value invalid. TotalCounter. " + GetFileNameAndLineNumber(br));
            }

            if (report.DailyLowToHighOperations != null && report.DailyLowToHighOperations.Count > 0)
            {
                for (int i = 0; i < report.DailyLowToHighOperations.Count; i++)
                {
                    if(Double.IsInfinity(report.DailyLowToHighOperations[i]) || Double.IsNaN(report.DailyLowToHighOperations[i]))
                    {
                        report.DailyLowToHighOperations[i] = 0;
                        Logger.Error("EcographC statistics report value invalid. DailyLowToHighOperations. " + GetFileNameAndLineNumber(br));
                    }
                }
            }

            if (report.YearlyOperationTimePartition != null && report.YearlyOperationTimePartition.Count > 0)
            {
                for (int i = 0; i < report.YearlyOperationTimePartition.Count; i++)
                {
                    if (Double.IsInfinity(report.YearlyOperationTimePartition[i]) || Double.IsNaN(report.YearlyOperationTimePartition[i]))
                    {
                        report.YearlyOperationTimePartition[i] = 0;
                        Logger.Error("EcographC statistics report value invalid. YearlyOperationTimePartition. " + GetFileNameAndLineNumber(br));
                    }
                }
            }

            if (report.MonthlyOperationTimePartition != null && report.MonthlyOperationTimePartition.Count > 0)
            {
                for (int i = 0; i < report.MonthlyOperationTimePartition.Count; i++)
                {
                    if (Double.IsInfinity(report.MonthlyOperationTimePartition[i]) || Double.IsNaN(report.MonthlyOperationTimePartition[i]))
                    {
                        report.MonthlyOperationTimePartition[i] = 0;
                        Logger.Error("EcographC statistics report value invalid. MonthlyOperationTimePartition. " + GetFileNameAndLineNumber(br));
                    }
                }
            }
        }

        /// <summary>
        /// Modes whose statistics records carry switching counts.
        /// </summary>
        private bool IsChannelModeGroup1(EcographCDigitalChannel channel)
        {
            return channel.Mode == RecorderDigitalChannel.DigitalInputTypes.OnOffEvent || channel.Mode == RecorderDigitalChannel.DigitalInputTypes.EventAndOperationTime;
        }

        /// <summary>
        /// Modes whose statistics records carry counter values; EventAndOperationTime is in both
        /// groups, so its records hold both sets of fields.
        /// </summary>
        private bool IsChannelModeGroup2(EcographCDigitalChannel channel)
        {
            return channel.Mode == RecorderDigitalChannel.DigitalInputTypes.PulseCounter ||
                   channel.Mode == RecorderDigitalChannel.DigitalInputTypes.OperationalTime ||
                   channel.Mode == RecorderDigitalChannel.DigitalInputTypes.QuantityFromTime ||
                   channel.Mode == RecorderDigitalChannel.DigitalInputTypes.EventAndOperationTime;
        }

        /// <summary>
        /// Reads an analysis report item with the same interval rule and header as the statistics
        /// reports. For intervals 1–4 it reads one counter per reporting channel. The reports are
        /// marked as hour 25 when the block is not in standard time.
        /// </summary>
        private List<IDeviceReport> GetAnalysisReports(EndianBinaryReader br, byte controlByte, EcographCDataBlock dataBlock, IDeviceConfiguration deviceConfig)
        {
            List<IDeviceReport> reports = new List<IDeviceReport>();

            int interval = (int)((controlByte & 0x07) + 1);

            DateTime start = GetRecordTime(br);
            DateTime stop = GetRecordTime(br);
            TimeSpan period = new TimeSpan(TimeSpan.TicksPerSecond * br.ReadUInt32());
            DeviceReportBase.ReportTypes type = GetReportType(interval);

            if (interval >= 1 && interval <= 4)
            {
                reports.AddRange(GetDigitalChannelReports(br, deviceConfig, type, start, stop, period, !dataBlock.IsStandardTime));
            }

            return reports;
        }

        /// <summary>
        /// Maps intervals 1–5 to report types; the 1–8 range from the control byte leaves 6–8 as
        /// None.
        /// </summary>
        private DeviceReportBase.ReportTypes GetReportType(int intervall)
        {
            switch (intervall)
            {
                case 1:
                    return DeviceReportBase.ReportTypes.Intermediate;
                case 2:
                    return DeviceReportBase.ReportTypes.Daily;
                case 3:
                    return DeviceReportBase.ReportTypes.Monthly;
                case 4:
                    return DeviceReportBase.ReportTypes.Yearly;
                case 5:
                    return DeviceReportBase.ReportTypes.External;
                default:
                    return DeviceReportBase.ReportTypes.None;
            }
        }

        /// <summary>
        /// Goes through the configuration channels in list order and reads one double for each
        /// channel that produces digital reports. The stored values must match that order and
        /// count, so adding or removing a reporting channel shifts every value after it. The base
        /// class's ResetInvalidDigitalReportValues is called here, not this class's overload for
        /// statistics reports.
        /// </summary>
        private List<IDeviceReport> GetDigitalChannelReports(EndianBinaryReader br, IDeviceConfiguration deviceConfig, DeviceReportBase.ReportTypes type, DateTime start, DateTime stop, TimeSpan period, bool isHour25)
        {
            List<IDeviceReport> reports = new List<IDeviceReport>();

            for (ushort i = 0; i < deviceConfig.Channels.Count; i++)
            {
                IDeviceChannel c = deviceConfig.Channels[i];

                if (AreDigitalReportsAvailable(c))
                {
                    EcographCDigitalReport r = GetDigitalChannelReport(br, type, start, stop, period, isHour25, c);
                    if (r != null)
                    {
                        base.ResetInvalidDigitalReportValues(r, br);
                        reports.Add(r);
                    }
                }
            }

            return reports;
        }

        /// <summary>
        /// True only for EcographC digital channels in pulse counter, operational time, event and
        /// operation time, or quantity from time mode.
        /// </summary>
        private bool AreDigitalReportsAvailable(IDeviceChannel channel)
        {
            if (!(channel is EcographCDigitalChannel))
            {
                return false;
            }

            EcographCDigitalChannel eChannel = (EcographCDigitalChannel)channel;

            switch (eChannel.Mode)
            {
                case RecorderDigitalChannel.DigitalInputTypes.PulseCounter:
                case RecorderDigitalChannel.DigitalInputTypes.OperationalTime:
                case RecorderDigitalChannel.DigitalInputTypes.EventAndOperationTime:
                case RecorderDigitalChannel.DigitalInputTypes.QuantityFromTime:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Reads one double counter for the channel and fills the rest from the shared header; it
        /// never returns null.
        /// </summary>
        private EcographCDigitalReport GetDigitalChannelReport(EndianBinaryReader br, DeviceReportBase.ReportTypes type, DateTime start, DateTime stop, TimeSpan period, bool isHour25, IDeviceChannel channel)
        {
            EcographCDigitalReport report = new EcographCDigitalReport()
            {
                Counter = br.ReadDouble(),
                Period = period,
                ChannelNumber = channel.Number,
                Type = type,
                Begin = start,
                End = stop,
                IsHour25 = isHour25
            };

            return report;
        }

        /// <summary>
        /// Reads a high-speed digital item. The group id is the control byte's low three bits, and
        /// HighSpeedSampleRate 16-bit words follow, one sample of the whole group each. Slot i of
        /// OriginalChannelNumbers is paired with bit position i through IsBitEnabled. Empty slots,
        /// out-of-range slots and unknown or Off channels give no value, but their bit position
        /// still counts.
        /// </summary>
        private List<IDeviceValue> GetDigitalHighspeedValues(EndianBinaryReader br, byte controlByte, EcographCDataBlock dataBlock, IDeviceConfiguration deviceConfig)
        {
            List<IDeviceValue> values = new List<IDeviceValue>();

            EcographCConfiguration cfg = (EcographCConfiguration)deviceConfig;
            byte groupId = (byte)(controlByte & 0x07);

            // An unknown id includes groups dropped by GetGroups because they had no channel.
            EcographCGroup currentGroup = cfg.Groups.GetGroupById(groupId);
            if (currentGroup == null)
            {
                Logger.Error("EcographCStorageInterpreter.GetDigitalHighspeedValues Group not found! Position: " + br.BaseStream.Position);
                return new List<IDeviceValue>();
            }

            for (int j = 0; j < cfg.HighSpeedSampleRate; j++)
            {
                short data = br.ReadInt16();

                for (int i = 0; i < currentGroup.OriginalChannelNumbers.Count; i++)
                {
                    short channelIndex = currentGroup.OriginalChannelNumbers[i];

                    if (channelIndex >= 0 && channelIndex < cfg.MaxDigitalChannelCount)
                    {
                        EcographCDigitalChannel channel = (deviceConfig.Channels.GetByTypeAndNr(typeof(EcographCDigitalChannel), channelIndex) as EcographCDigitalChannel);
                        if (channel != null && channel.Mode != RecorderDigitalChannel.DigitalInputTypes.Off)
                        {
                            // Sample j is stamped at Begin plus j times HighSpeedTime, converted
                            // at 10,000 ticks per millisecond. Example: a 10 ms sample time puts j
                            // = 3 at 30 ms, which is 300,000 ticks.
                            EcographCDigitalValue v = new EcographCDigitalValue()
                            {
                                GroupId = currentGroup.Number,
                                IsHighSpeed = true,
                                TimeStamp = dataBlock.Begin.Add(new TimeSpan((long)((10000.0 * (((float)j) * cfg.HighSpeedTime.TotalMilliseconds))))),
                                ChannelNr = channel.Number,
                                IsHour25 = !dataBlock.IsStandardTime,
                                Value = IsBitEnabled(data, i)
                            };
                            values.Add(v);
                        }
                    }
                }
            }

            return values;
        }

        /// <summary>
        /// Reads a normal digital item: one 16-bit word holding the states of the group's slots,
        /// stamped at Begin plus the time accumulated in DiffTime. The group id is the control
        /// byte's low three bits. No word is read when LengthData shows no payload left.
        /// </summary>
        private List<IDeviceValue> GetDigitalValues(EndianBinaryReader br, byte controlByte, EcographCDataBlock dataBlock, IDeviceConfiguration deviceConfig)
        {
            List<IDeviceValue> values = new List<IDeviceValue>();

            EcographCConfiguration cfg = (EcographCConfiguration)deviceConfig;
            byte groupId = (byte)(controlByte & 0x07);

            EcographCGroup currentGroup = cfg.Groups.GetGroupById(groupId);
            if (currentGroup == null)
            {
                Logger.Error("EcographCStorageInterpreter.GetDigitalValues Group not found! Position: " + br.BaseStream.Position);
                return new List<IDeviceValue>();
            }

            if (dataBlock.LengthData <= 0) return values;

            short data = br.ReadInt16();
            // Keeps LengthData in step with the two bytes just consumed.
            dataBlock.LengthData -= 2;

            // Slot i is paired with bit position i through IsBitEnabled. Using
            // OriginalChannelNumbers rather than the compacted list keeps that pairing correct
            // when some slots are empty.
            for (int i = 0; i < currentGroup.OriginalChannelNumbers.Count; i++)
            {
                short channelIndex = currentGroup.OriginalChannelNumbers[i];

                if (channelIndex >= 0 && channelIndex < cfg.MaxDigitalChannelCount)
                {
                    EcographCDigitalChannel channel = (deviceConfig.Channels.GetByTypeAndNr(typeof(EcographCDigitalChannel), channelIndex) as EcographCDigitalChannel);
                    if (channel != null && channel.Mode != RecorderDigitalChannel.DigitalInputTypes.Off)
                    {
                        EcographCDigitalValue v = new EcographCDigitalValue()
                        {
                            GroupId = currentGroup.Number,
                            IsHighSpeed = false,
                            TimeStamp = dataBlock.Begin.Add(dataBlock.DiffTime),
                            ChannelNr = channel.Number,
                            IsHour25 = !dataBlock.IsStandardTime,
                            Value = IsBitEnabled(data, i)
                        };
                        values.Add(v);
                    }
                }
            }

            return values;
        }

        /// <summary>
        /// Reads a system message: timestamp, 25th-hour flag, a byte added as milliseconds,
        /// category code, channel number and a 16-bit message id. The text is taken from the
        /// configuration message whose slot number equals the id; when no slot matches, Text stays
        /// unset.
        /// </summary>
        private List<IDeviceMessage> GetSysMessages(EndianBinaryReader br, EcographCDataBlock dataBlock, IDeviceConfiguration deviceConfig)
        {
            EcographCTextMessage message = new EcographCTextMessage
            {
                TimeStamp = GetRecordTime(br),
                IsHour25 = br.ReadByte() > 0,
                InternalNumber = br.ReadByte(),
                Category = GetEventCategory(br.ReadByte()),
                ChannelNr = br.ReadByte(),
                Id = br.ReadUInt16()
            };
            message.TimeStamp = message.TimeStamp.Add(DecodeTime(0, 0, 0, message.InternalNumber));

            // Ids are matched against the slot numbers from GetMessages; empty slots were not
            // stored, so their ids find no text.
            if (((EcographCConfiguration)deviceConfig).Messages.Exists(m => m.Number == message.Id))
            {
                message.Text = ((EcographCConfiguration)deviceConfig).Messages.Find(m => m.Number == message.Id).Text;
            }

            return new List<IDeviceMessage>() { message };
        }

        /// <summary>
        /// Maps stored event codes 1–9 to category numbers; any other code gives 0.
        /// </summary>
        private ushort GetEventCategory(int key)
        {
            switch (key)
            {
                case 1:
                    return 2;
                case 2:
                    return 15;
                case 3:
                    return 3;
                case 4:
                    return 1;
                case 5:
                    return 21;
                case 6:
                    return 22;
                case 7:
                    return 4;
                case 8:
                    return 20;
                case 9:
                    return 5;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Maps an analog channel mode to the value type key and passes it on; modes not listed
        /// give Ok.
        /// </summary>
        private RecorderDataBlockBase.ValueStateKeys GetValueState(RecorderAnalogChannel.AnalogChannelMode mode, byte[] values, byte[] values2, EcographCConfiguration c)
        {
            switch (mode)
            {
                case RecorderAnalogChannel.AnalogChannelMode.Average:
                    return GetValueState(RecorderDataBlockBase.ValueTypeKeys.AverageValue, values, values2, c);
                case RecorderAnalogChannel.AnalogChannelMode.Current:
                    return GetValueState(RecorderDataBlockBase.ValueTypeKeys.InstantValue, values, values2, c);
                case RecorderAnalogChannel.AnalogChannelMode.Min:
                    return GetValueState(RecorderDataBlockBase.ValueTypeKeys.MinValue, values, values2, c);
                case RecorderAnalogChannel.AnalogChannelMode.Max:
                    return GetValueState(RecorderDataBlockBase.ValueTypeKeys.MaxValue, values, values2, c);
                case RecorderAnalogChannel.AnalogChannelMode.EnvelopeCurve:
                    return GetValueState(RecorderDataBlockBase.ValueTypeKeys.AllSignals, values, values2, c);
                default:
                    return RecorderDataBlockBase.ValueStateKeys.Ok;
            }
        }

        /// <summary>
        /// Maps a math channel mode to the value type key the same way; modes not listed give Ok.
        /// </summary>
        private RecorderDataBlockBase.ValueStateKeys GetValueState(RecorderMathChannel.MathChannelMode mode, byte[] values, byte[] values2, EcographCConfiguration c)
        {
            switch (mode)
            {
                case RecorderMathChannel.MathChannelMode.Average:
                    return GetValueState(RecorderDataBlockBase.ValueTypeKeys.AverageValue, values, values2, c);
                case RecorderMathChannel.MathChannelMode.Current:
                    return GetValueState(RecorderDataBlockBase.ValueTypeKeys.InstantValue, values, values2, c);
                case RecorderMathChannel.MathChannelMode.Min:
                    return GetValueState(RecorderDataBlockBase.ValueTypeKeys.MinValue, values, values2, c);
                case RecorderMathChannel.MathChannelMode.Max:
                    return GetValueState(RecorderDataBlockBase.ValueTypeKeys.MaxValue, values, values2, c);
                case RecorderMathChannel.MathChannelMode.Envelope:
                    return GetValueState(RecorderDataBlockBase.ValueTypeKeys.AllSignals, values, values2, c);
                default:
                    return RecorderDataBlockBase.ValueStateKeys.Ok;
            }
        }

        /// <summary>
        /// Passes null as the second array.
        /// </summary>
        private RecorderDataBlockBase.ValueStateKeys GetValueState(RecorderDataBlockBase.ValueTypeKeys t, byte[] values, EcographCConfiguration c)
        {
            return GetValueState(t, values, null, c);
        }

        private RecorderDataBlockBase.ValueStateKeys GetValueState(RecorderDataBlockBase.ValueTypeKeys t, byte[] maxValue, byte[] minValue, EcographCConfiguration c)
        {
            if (minValue != null)
                BitConverter.ToUInt16(new[] { minValue[0], minValue[1] }, 0);

            if (maxValue != null)
                BitConverter.ToUInt16(new[] { maxValue[0], maxValue[1] }, 0);

            return RecorderDataBlockBase.ValueStateKeys.Ok;
        }

        /// <summary>
        /// Builds a time span from its parts at 10,000 ticks per millisecond. Example: 0 h, 0 min,
        /// 1 s, 250 ms is 1,250 ms, which is 12,500,000 ticks. Any part outside its range gives
        /// TimeSpan.MinValue.
        /// </summary>
        private TimeSpan DecodeTime(int hour, int min, int sec, int msec)
        {
            if (hour < 24 && min < 60 && sec < 60 && msec < 1000)
            {
                return new TimeSpan(10000L * ((hour * 3600000) + (min * 60000) + (sec * 1000) + msec));
            }

            return TimeSpan.MinValue;
        }

        #endregion
    }
}
