/*
 * Parses the mass-storage files written by a Memograph recorder: a configuration section, then
 * checksummed record data blocks. ParseConfiguration reads the configuration sections in a fixed
 * order (general, analog channels, digital channels, groups, messages) into a
 * MemographConfiguration. ParseRecordDataBlock then uses that configuration to turn each block's
 * data sets into values, reports and messages. Group ids taken from control bytes select groups,
 * channel scaling comes from the parsed channels, and message texts are looked up by index. Every
 * reader advances one shared EndianBinaryReader, so the order of reads must match the file layout
 * byte for byte.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Channels;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using static Jalvirio.DeviceAccess.Connection.Shared.DeviceRecordData;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Shared;
using Jalvirio.Shared.IO;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Reports;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Jalvirio.DeviceAccess.Resources;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.DeviceAccess.Connection.Shared.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Reports;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph
{
    /// <summary>
    /// Overrides the hooks of RecorderStorageInterpreter2; helpers used below such as
    /// GetRecordTime, ReadAnsiString, IsChecksumValid, GetPointValue and the ResetInvalid* methods
    /// come from the base class.
    /// </summary>
    public sealed class MemographStorageInterpreter : RecorderStorageInterpreter2
    {
        #region " IRecorderStorageInterpreter2 "

        /// <summary>
        /// Accepts a file only when the program info read from the stream by the base helper
        /// identifies a Memograph device.
        /// </summary>
        protected override bool IsConfigurationKnown(EndianBinaryReader br)
        {
            return Evvavex.Shared.JalvirioDeviceIdentifier.IsMemograph(this.GetProgrammInfo(br));
        }

        /// <summary>
        /// Reads the general configuration record into a MemographConfiguration; configId is not
        /// used and Id is always set to 0.
        /// </summary>
        protected override RecorderBasicConfiguration GetBasicConfiguration(EndianBinaryReader br, ushort configId, bool readHeader)
        {
            // With readHeader the section descriptor is consumed first, so the stream must be
            // positioned at the descriptor and not at the first string.
            if (readHeader)
            {
                new DataDesc(br);
            }

            // Object initializers run their assignments in textual order, so the order of members
            // here is the on-disk field order: four fixed-width strings (8, 8, 8 and 20 bytes)
            // followed by eight 16-bit counts. Reordering these lines would change which bytes go
            // into which field.
            MemographConfiguration config = new MemographConfiguration() { 
                Id = 0,
                ProgramInfo = this.ReadAnsiString(br, 8).Trim(),
                Version = this.ReadAnsiString(br, 8).Trim(),
                SerialNumber = this.ReadAnsiString(br, 8).Trim(),
                Tag = this.ReadAnsiString(br, 20).Trim(),
                MaxAnalogChannelCount = br.ReadUInt16(),
                MaxDigitalChannelCount = br.ReadUInt16(),                
                MaxGroupsCount = br.ReadUInt16(),
                MaxChannelsPerGroup = br.ReadUInt16(),
                MaxLimitCount = br.ReadUInt16(),
                SystemMessageCount = br.ReadUInt16(),
                LimitMessageCount = br.ReadUInt16(),
                StateMessageCount = br.ReadUInt16(),
            };

            if (string.IsNullOrEmpty(config.ProgramInfo) || config.ProgramInfo.Length < 2)
            {
                return config;
            }

            return config;
        }

        /// <summary>
        /// Reads the configuration sections one after another until the configuration block end is
        /// reached or the message section has been read. Any exception is logged and rethrown as a
        /// DeviceClientException, and the finally block always tries to leave the stream at the end
        /// of the configuration block.
        /// </summary>
        protected override MassStorageQuality ParseConfiguration(EndianBinaryReader br, out IDeviceConfiguration config)
        {
            // Gives the caller a non-null configuration if an early damaged return happens before
            // the general section is parsed; the general-section case later replaces it.
            config = new MemographConfiguration();

            long configBlockEndPosition = -1;
            try
            {
                // The returned value is used as an absolute stream position: the loop runs while
                // the position is below it, and the finally block seeks to it.
                configBlockEndPosition = this.GetConfigBlockLength(br);

                // The expected block id starts at the general section and moves forward one step
                // after each section, so the sections must appear as general, analog, digital,
                // groups, messages.
                CControlChars controlChar = CControlChars.ALLGEMEIN_DESCR; // start control char
                while (br.BaseStream.Position < configBlockEndPosition)
                {
                    // The descriptor is read only to learn the block id; rewinding four bytes lets
                    // each section reader below read the same descriptor itself.
                    DataDesc dataDesc = new DataDesc(br);
                    br.BaseStream.Seek(-4, SeekOrigin.Current);
                    // A block id out of sequence marks the whole configuration as damaged. The log
                    // line casts the base stream to FileStream to report the file name.
                    if (!this.IsNextBlockEntryValid(dataDesc.BlockId, controlChar))
                    {
                        Logger.Error("Configuration file damaged! Skip it... . File: " + ((FileStream)br.BaseStream).Name, DeviceAccessCodes.ParseRecordDataBlockFailed);
                        return MassStorageQuality.MassStorageDamaged;
                    }

                    switch (dataDesc.BlockId)
                    {
                        case CControlChars.ALLGEMEIN_DESCR:
                            // If the general record does not produce a MemographConfiguration,
                            // config becomes null as well, so the caller sees a null configuration
                            // together with the damaged result.
                            MemographConfiguration basic = this.GetBasicConfiguration(br, 0, true) as MemographConfiguration;

                            config = basic;
                            if (basic == null)
                            {
                                return MassStorageQuality.MassStorageDamaged;
                            }

                            // The channel sections depend on the counts read here, such as
                            // MaxAnalogChannelCount, so they can only be parsed after this step.
                            controlChar = CControlChars.ANALOG_CH_DESCR;
                            break;
                        case CControlChars.ANALOG_CH_DESCR:
                            // The digital and group sections that follow reuse the same config
                            // instance, so channels added here are visible to them.
                            config.Channels.AddRange(this.GetAnalogChannels(br, (config as MemographConfiguration)));
                            controlChar = CControlChars.DIGITAL_CH_DESCR;
                            break;
                        case CControlChars.DIGITAL_CH_DESCR:
                            config.Channels.AddRange(this.GetDigitalChannels(br, (config as MemographConfiguration)));
                            controlChar = CControlChars.GRUPPEN_DESCR;
                            break;
                        case CControlChars.GRUPPEN_DESCR:
                            (config as MemographConfiguration).Groups.AddRange(this.GetGroups(br, (config as MemographConfiguration)));
                            controlChar = CControlChars.MELD_DESCR;
                            break;
                        // The message section is the last one expected; after it, parsing stops
                        // even if the configuration block end has not been reached.
                        case CControlChars.MELD_DESCR:
                            (config as MemographConfiguration).Messages.AddRange(this.GetMessages(br, (config as MemographConfiguration)));
                            return MassStorageQuality.Ok;
                    }
                }

                // Reached only when the block end is hit before the message section; the result is
                // still Ok.
                return MassStorageQuality.Ok;
            }
            catch (Exception ex)
            {
                // Logs the position where parsing failed, then converts the exception into a
                // business-rule DeviceClientException for the caller.
                Logger.Error(string.Format("Exception occured in ParseConfiguration! Position: {0} File: {1}", br.BaseStream.Position, ((FileStream)br.BaseStream).Name), DeviceAccessCodes.ParseRecordDataBlockFailed, ex);
                throw new DeviceClientException(DeviceAccessCodes.ParseRecordDataBlockFailed, DeviceAccessCatgories.BusinessRule);
            }
            finally
            {
                // The seek happens only when an end position was obtained and lies inside the
                // file. This runs after damaged returns and exceptions too, so record-block
                // parsing can continue from the same place.
                if (configBlockEndPosition > 0 && br.BaseStream.Length > configBlockEndPosition)
                {
                    br.Seek((int)configBlockEndPosition, SeekOrigin.Begin);
                }
            }
        }

        /// <summary>
        /// Validates and decodes one record data block. The header is a start byte, a 16-bit id and
        /// a 16-bit length. Then a checksum check, a time-mode byte and the begin time, then data
        /// sets up to the trailer. The trailer carries an end time, a repeated length and an end
        /// byte. Whatever happens, the finally block moves the stream to dataBlockStart + length.
        /// </summary>
        protected override MassStorageQuality ParseRecordDataBlock(EndianBinaryReader br, DateTime startTime, DateTime stopTime, MassStorageDeviceRecordData recordData, IDeviceConfiguration deviceConfig)
        {
            MassStorageQuality returnValue = MassStorageQuality.Ok;
            long dataBlockStart = br.BaseStream.Position;
            
            // The header takes five bytes: one start tag byte, then two 16-bit words for the block
            // id and the total block length counted from dataBlockStart.
            byte primary = br.ReadByte();
            ushort id = br.ReadUInt16();
            ushort length = br.ReadUInt16();
            MemographDataBlock dataBlock;

            try
            {
                // The block object is created before validation so a failure can still record its
                // quality on it, even though a rejected block is not added to recordData.
                dataBlock = new MemographDataBlock(id) { ConfigurationId = 0, DeviceConfiguration = deviceConfig, StartPosition = dataBlockStart, File = ((FileStream)br.BaseStream).Name, Length = length };
                // Only a start tag of 1 is accepted.
                if (primary != 1)
                {
                    Logger.Error("Invalid data block start tag.", DeviceAccessCodes.ParseRecordDataBlockFailed);
                    return (dataBlock.Quality = MassStorageQuality.MassStorageDamaged);
                }

                // The checksum is checked over the declared length before any payload is decoded,
                // so a corrupt block is rejected without partially filling recordData.
                if (!this.IsChecksumValid(br, length, dataBlockStart))
                {
                    Logger.Error("Invalid data block crc.", DeviceAccessCodes.ParseRecordDataBlockFailed);
                    return (dataBlock.Quality = MassStorageQuality.MassStorageDamaged);
                }

                // A value of 254 in this byte marks the block as not standard time; decoded values
                // then get IsHour25 set from this flag.
                dataBlock.IsStandardTime = br.ReadByte() != 254;
                // Begin is the base time: each data set adds its offset to DiffTime, and value
                // timestamps are Begin + DiffTime.
                dataBlock.Begin = this.GetRecordTime(br);

                // The last 12 bytes of the block are left for the trailer read below, so data sets
                // are parsed only up to that point.
                while (br.BaseStream.Position < dataBlockStart + length - 12)
                {
                    // A data set can fail either by returning false (unknown control byte) or by
                    // setting the block quality (length mismatch); both stop the block.
                    bool success = this.ReadRecordDataSet(br, dataBlock, deviceConfig);
                    if (!success || dataBlock.Quality != MassStorageQuality.Ok)
                    {
                        Logger.Error("Key while reading record data set. Position: " + br.BaseStream.Position + " DataBlock Begin: " + dataBlock.StartPosition, DeviceAccessCodes.ParseRecordDataBlockFailed);
                        return dataBlock.Quality;
                    }
                }

                // Trailer fields: a 32-bit word that is read and ignored, the end time, one
                // ignored byte, the repeated block length and the end tag, which must be 3.
                br.ReadUInt32(); // carry over
                dataBlock.End = this.GetRecordTime(br);
                br.ReadByte();
                ushort length2 = br.ReadUInt16();
                byte end = br.ReadByte();
                // The repeated length must equal the header length; this guards against a block
                // whose data sets were mis-parsed.
                if (end != 3 || length2 != length)
                {
                    Logger.Error("Invalid data block end tag.", DeviceAccessCodes.ParseRecordDataBlockFailed);
                    return (dataBlock.Quality = MassStorageQuality.MassStorageDamaged);
                }

                // Only fully validated blocks reach recordData.
                recordData.DataBlock.Add(dataBlock);
                // A begin of 1800-01-01 is treated as "no block added yet". In that case, or when
                // this block ends later, recordData.End takes this block's end.
                if (recordData.Begin.CompareTo(new DateTime(1800, 1, 1)) == 0 || recordData.End.CompareTo(dataBlock.End) < 0)
                {
                    recordData.End = dataBlock.End;
                }

                // Same sentinel check for Begin: the first block sets it, and later blocks only
                // move it earlier. For example, with blocks beginning at 10:00 and 09:00, Begin
                // ends at 09:00.
                if (recordData.Begin.CompareTo(new DateTime(1800, 1, 1)) == 0 || recordData.Begin.CompareTo(dataBlock.Begin) > 0)
                {
                    recordData.Begin = dataBlock.Begin;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the data-set readers are logged with both the current and the
                // block start position and reported as a damaged block instead of being rethrown.
                Logger.Error(string.Format("Exception occured in ParseRecordDataBlock! Position: {0} Block Begin: {1} File: {2}", br.BaseStream.Position, dataBlockStart, ((FileStream)br.BaseStream).Name), DeviceAccessCodes.ParseRecordDataBlockFailed, ex);
                return MassStorageQuality.MassStorageDamaged;
            }
            finally
            {
                // Make sure the stream is at the end of the data block for the next step.
                br.BaseStream.Position = dataBlockStart + length;
                // After forcing the position to the declared block end, the block length is passed
                // to StepOverUnusedSectorData, which may advance the stream further before the
                // next block is read.
                this.StepOverUnusedSectorData(br, length);
            }

            // Only reached on success, so the result here is always Ok.
            return returnValue;
        }

        /// <summary>
        /// Ties this interpreter to the MemographClient device client type.
        /// </summary>
        public override Type DeviceClient
        {
            get { return typeof(MemographClient); }
        }
  
        #endregion

        #region " private methods "

        /// <summary>
        /// Character widths of fixed-size text fields. Every read uses width + width % 2, which
        /// rounds odd widths up to an even byte count: 10 stays 10, 5 becomes 6, 15 becomes 16, and
        /// 22 stays 22.
        /// </summary>
        private int Len_Channel_Desc = 10;
        private int Len_Channel_Dim = 5;
        private int Len_Z_Txt_0_1 = 5;
        private int Len_Mld_Txt = 22;
        private int Len_Group_Desc = 15;

        /// <summary>
        /// Reads one data set: a length prefix, a variable-length time offset, a run of
        /// control-byte-tagged entries, and a length suffix that must repeat the prefix. It returns
        /// false on an unknown control byte. It returns true but marks the block damaged on a
        /// length mismatch. Exceptions are rethrown as DeviceClientException, which
        /// ParseRecordDataBlock catches.
        /// </summary>
        private bool ReadRecordDataSet(EndianBinaryReader br, MemographDataBlock dataBlock, IDeviceConfiguration deviceConfig)
        {
            long recordSetStart = br.BaseStream.Position;

            try
            {
                // A prefix byte of 0 switches to the extended form with a 16-bit length; any other
                // value is the set length itself.
                dataBlock.LengthDsl = br.ReadByte(); // desc length       
                int len = 0;
                int byteAmount = 0;
                int timeByteAmount = 0;

                // byteAmount counts the length bytes at each end of the set: 1 for the short form,
                // 3 for the extended form (the 0 byte plus the 16-bit length, and the mirrored
                // bytes at the end).
                if (dataBlock.LengthDsl == 0)
                {
                    // extended data block
                    len = br.ReadUInt16(); // data + overhead                    
                    byteAmount = 3;
                }
                else
                {
                    len = dataBlock.LengthDsl;
                    byteAmount = 1;
                }

                // The first time byte's high bits choose the encoding: below 128 the byte itself
                // is the offset in seconds, 128 to 191 means a two-byte form, and anything higher
                // means a marker byte followed by four bytes.
                long diffSeconds = 0; // diff time holds the second amount                
                int firstTimeByte = br.ReadByte();
                if (firstTimeByte >= 0 && firstTimeByte <= 127)
                {
                    // 1 Bit (bei msb) = 0 => 1 Byte mit 7 Bit => 0 bis 127
                    diffSeconds = firstTimeByte;
                    timeByteAmount = 1;
                }
                else if (firstTimeByte >= 128 && firstTimeByte <= 191)
                {
                    // 2 Bit (bei msb) = 1 00 => 2 Byte mit 14 Bit => 128 bis 16383
                    byte[] buffer = new byte[4];
                    buffer[2] = (byte)(firstTimeByte & 0x3F);
                    buffer[3] = br.ReadByte();
                    diffSeconds = BitConverter.ToInt32(buffer.Reverse(), 0);
                    timeByteAmount = 2;
                }
                else
                {
                    // 3 Bit (bei msb) = 1 01 => 4 Bytes mit 30 Bit => 16384 bis 1073741823
                    diffSeconds = BitConverter.ToInt32(new byte[4] { br.ReadByte(), br.ReadByte(), br.ReadByte(), br.ReadByte() }.Reverse(), 0);
                    timeByteAmount = 5;
                }

                // Offsets add up across the sets of a block: sets with offsets 10, 10 and 5 give
                // timestamps Begin+10 s, +20 s and +25 s.
                dataBlock.DiffTime = dataBlock.DiffTime.Add(new TimeSpan(diffSeconds * TimeSpan.TicksPerSecond));

                // from the real block size we have to subtract the length bytes at the start
                // and at the end of the dataset (1 byte, { 1 byte + 2 bytes }) and the time (1 - 5 byte)
                int dataLength;
                // Payload size is the set length minus both length fields and the time bytes.
                // Example: short form with len 20 and a 1-byte time gives 20 − 2 − 1 = 17;
                // extended form with len 300 and a 2-byte time gives 300 − 6 − 2 = 292.
                dataBlock.LengthData = dataLength = len - 2 * byteAmount - timeByteAmount;

                long dataStart = br.BaseStream.Position;
                // The loop is bounded by stream position, while LengthData is a separate running
                // remainder that GetAnalogValues checks before reading each value.
                while (br.BaseStream.Position < dataStart + dataLength)
                {
                    // parse data values
                    byte dsControlByte = br.ReadByte();
                    // Each entry starts with a control byte; its low three bits carry the
                    // group/data-set id used by the readers below.
                    dataBlock.LengthData -= 1; // let another 1 byte count into datalen - the controlbyte
                    // The top two bits (mask 0xC0) choose the entry family; the 0xC0 family and
                    // the remaining cases are then split further on the top five bits (mask 0xF8).
                    switch ((MemographDataBlock.MemographDataKeys)(dsControlByte & 0xC0))
                    {
                        case MemographDataBlock.MemographDataKeys.Analog: // 11 000 000 (Analog log each)
                            // Within the 0xC0 family only the two analog kinds are accepted; any
                            // other pattern makes the whole block damaged.
                            switch ((MemographDataBlock.MemographDataKeys)(dsControlByte & 0xF8))
                            {
                                case MemographDataBlock.MemographDataKeys.Analog: // 11 000 000 (Analog log each)
                                    dataBlock.Values.AddRange(this.GetAnalogValues(br, dsControlByte, dataBlock, deviceConfig));
                                    break;
                                case MemographDataBlock.MemographDataKeys.AnalogHighSpeed: // 11 000 100 (Analog Highspeed each)
                                    dataBlock.Values.AddRange(this.GetAnalogHighSpeedValues(br, dsControlByte, deviceConfig));
                                    break;
                                default:
                                    dataBlock.Quality = MassStorageQuality.MassStorageDamaged;
                                    Logger.Error("ReadRecordDataSet: Unknown dsControlChar! Position: " + br.BaseStream.Position + " Record data set begin: " + recordSetStart, DeviceAccessCodes.ParseRecordDataBlockFailed);
                                    return false;
                            }

                            break;
                        // Single-value entries carry the channel number in bits 3 to 5 of the
                        // control byte as well as the group id in bits 0 to 2.
                        case MemographDataBlock.MemographDataKeys.AnalogSingle: // 10 000 000 (Analog single)
                            dataBlock.Values.AddRange(this.GetAnalogSingleValues(br, dsControlByte, dataBlock, deviceConfig));
                            break;
                        case MemographDataBlock.MemographDataKeys.AnalogSingleHihgSpeed: // 10 000 001 (Analog single highspeed)
                            dataBlock.Values.AddRange(this.GetAnalogSingleHighSpeedValues(br, dsControlByte, dataBlock, deviceConfig));
                            break;
                        default:
                            // Report, message and digital entries are identified by the top five
                            // bits, so the low three bits remain free for an interval or group id.
                            switch ((MemographDataBlock.MemographDataKeys)(dsControlByte & 0xF8))
                            {
                                // Both report entry kinds use the same reader; the layout
                                // difference is carried by IsDataFormatFromType2, which is decided
                                // per configuration.
                                case MemographDataBlock.MemographDataKeys.ReportValues: // 01 000 000 Report Values
                                    dataBlock.Reports.AddRange(this.GetAnalysisReports(br, dsControlByte, dataBlock, deviceConfig, this.IsDataFormatFromType2(deviceConfig)));
                                    break;
                                case MemographDataBlock.MemographDataKeys.TextMessage: // 01 001 000 Text Message
                                    // A text message carries its own timestamp instead of using
                                    // Begin + DiffTime.
                                    dataBlock.Messages.Add(this.GetTextMessages(br));
                                    break;
                                case MemographDataBlock.MemographDataKeys.SysMessage: // 01 001 100 Sys Message
                                    // System messages take their timestamp from the block time and
                                    // their text from the configuration's message list.
                                    dataBlock.Messages.AddRange(this.GetSysMessages(br, dataBlock, deviceConfig));
                                    break;
                                case MemographDataBlock.MemographDataKeys.Digital: // 01 000 101 Digital data
                                    dataBlock.Values.AddRange(this.GetDigitalValues(br, dsControlByte, dataBlock, deviceConfig));
                                    break;
                                case MemographDataBlock.MemographDataKeys.ReportTimeRange2: // Analysis Report Mepsi Firmware Version starting with 3.x
                                    dataBlock.Reports.AddRange(this.GetAnalysisReports(br, dsControlByte, dataBlock, deviceConfig, this.IsDataFormatFromType2(deviceConfig)));
                                    break;
                                default:
                                    dataBlock.Quality = MassStorageQuality.MassStorageDamaged;
                                    Logger.Error("ReadRecordDataSet: Unknown dsControlChar! Position: " + br.BaseStream.Position + " Record data set begin: " + recordSetStart, DeviceAccessCodes.ParseRecordDataBlockFailed);
                                    return false;
                            }

                            break;
                    }
                }
                // The extended form mirrors its prefix as a 16-bit length followed by a byte, so
                // three bytes are consumed here, matching byteAmount.
                int end = 0;
                if (dataBlock.LengthDsl == 0)
                {
                    // extended data block
                    end = br.ReadUInt16();
                    br.ReadByte(); // Desc length
                }
                else
                {
                    end = br.ReadByte();
                }

                // A mismatch means the entries consumed a different number of bytes than the set
                // declared; the block is marked damaged and ParseRecordDataBlock stops on the
                // quality check.
                if (end != len)
                {
                    Logger.Error("ReadRecordDataSet: Invalid length compare! Position: " + br.BaseStream.Position + " Record data set begin: " + recordSetStart, DeviceAccessCodes.ParseRecordDataBlockFailed);
                    dataBlock.Quality = MassStorageQuality.MassStorageDamaged;
                }
            }
            catch (Exception ex)
            {
                // Wraps any read failure so ParseRecordDataBlock can log the block start and mark
                // the block damaged.
                Logger.Error(string.Format("Exception occured in ReadRecordDataSet! Position: {0} File: {1}", br.BaseStream.Position, ((FileStream)br.BaseStream).Name), DeviceAccessCodes.ParseRecordDataBlockFailed, ex);
                throw new DeviceClientException(DeviceAccessCodes.ParseRecordDataBlockFailed, DeviceAccessCatgories.BusinessRule);
            }

            // True only means the control bytes were recognised; the caller must still check
            // dataBlock.Quality.
            return true;
        }

        /// <summary>
        /// Decodes one averaged sample for each analog or math channel of the group selected by the
        /// control byte. Channel numbers come from the group's analog list in order. Each active
        /// channel uses two bytes, or four in envelope mode. If the group is missing, an empty list
        /// is returned without consuming any value bytes.
        /// </summary>
        private List<IDeviceValue> GetAnalogValues(EndianBinaryReader br, byte controlByte, MemographDataBlock dataBlock, IDeviceConfiguration deviceConfig)
        {
            List<IDeviceValue> values = new List<IDeviceValue>();

            // get only the data set id
            MemographConfiguration memoConfig = (MemographConfiguration)deviceConfig;
            // The low three bits of the control byte give the group id, so at most eight groups
            // can be addressed this way.
            byte dataSetId = (byte)(controlByte & 0x7);
            MemographGroup group = memoConfig.Groups.GetGroupById(dataSetId);
            if (group == null)
            {
                Logger.Error("MemographStorageInterpreter.GetAnalogValues Group not found! Position: " + br.BaseStream.Position);
                return new List<IDeviceValue>();
            }
            // The iteration order of A_Channel_Nrs is the order of values in the entry, so the
            // group's list must match the device layout.
            foreach (ushort chNr in group.A_Channel_Nrs)
            {
                // Reading stops once LengthData reaches zero, so a group listing more channels
                // than the entry holds does not read past the entry.
                if (chNr >= 0 && dataBlock.LengthData > 0)
                {
                    IDeviceChannel channel = deviceConfig.Channels.GetByTypeAndNr(typeof(MemographAnalogChannel), (short)chNr);
                    if (channel != null && channel is MemographAnalogChannel)
                    {
                        MemographAnalogChannel ch = (MemographAnalogChannel)channel;
                        // A channel whose mode resolved to None has no bytes in the entry and is
                        // skipped without reading; continue also skips the math lookup for that
                        // number.
                        if (ch.ChannelMode == RecorderAnalogChannel.AnalogChannelMode.None)
                        {
                            continue;
                        }

                        byte[] buffer = new byte[2];
                        // Values are signed 16-bit words scaled with the channel's range; the
                        // timestamp is the block begin plus the offsets accumulated so far.
                        MemographAnalogValue ag = new MemographAnalogValue() { GroupId = group.Number, IsHighSpeed = false, TimeStamp = dataBlock.Begin.Add(dataBlock.DiffTime), ChannelNr = channel.Number, IsHour25 = !dataBlock.IsStandardTime, Value = this.ScaleValue(2, buffer[0] = br.ReadByte(), buffer[1] = br.ReadByte(), ch.LowerScale, ch.Diff, ch.Resolution) };
                        dataBlock.LengthData -= 2; // two bytes per value
                        // In envelope mode the first word becomes the minimum and the second the
                        // maximum, and Value is set to 0.
                        if (ch.ChannelMode == RecorderAnalogChannel.AnalogChannelMode.EnvelopeCurve)
                        {
                            byte[] buffert1 = new byte[2];
                            float maxAvgAdd = ScaleValue(2, buffert1[0] = br.ReadByte(), buffert1[1] = br.ReadByte(), ch.LowerScale, ch.Diff, ch.Resolution);
                            ag.MinValue = ag.Value;
                            ag.Value = 0;
                            ag.MaxValue = maxAvgAdd;
                            dataBlock.LengthData -= 2;
                        }

                        // The base-class reset runs before the value is stored, so invalid
                        // readings do not reach dataBlock.Values unchanged.
                        this.ResetInvalidAnalogValues(ag, br);
                        values.Add(ag);
                    }

                    // Math channels share the channel-number space with analog channels and are
                    // looked up only when no analog channel has that number.
                    if (channel == null)
                    {
                        channel = deviceConfig.Channels.GetByTypeAndNr(typeof(MemographMathChannel), (short)chNr);
                    }

                    // A math channel in mode Off contributes no bytes and produces no value.
                    if (channel != null && channel is MemographMathChannel)
                    {
                        MemographMathChannel mathChannel = (MemographMathChannel)channel;

                        if (mathChannel.Mode != RecorderMathChannel.MathChannelMode.Off)
                        {
                            // Math values use the same two-byte scaling as analog values, with the
                            // math channel's own range and resolution.
                            MemographAnalogValue mathValue = new MemographAnalogValue() { GroupId = group.Number, IsHighSpeed = false, TimeStamp = dataBlock.Begin.Add(dataBlock.DiffTime), ChannelNr = channel.Number, IsHour25 = !dataBlock.IsStandardTime, Value = this.ScaleValue(2, br.ReadByte(), br.ReadByte(), mathChannel.LowerScale, mathChannel.Diff, mathChannel.Resolution) };
                            dataBlock.LengthData -= 2;

                            if (mathChannel.Mode == RecorderMathChannel.MathChannelMode.Envelope)
                            {
                                float maxAvgAdd = this.ScaleValue(2, br.ReadByte(), br.ReadByte(), mathChannel.LowerScale, mathChannel.Diff, mathChannel.Resolution);
                                mathValue.MinValue = mathValue.Value;
                                mathValue.Value = 0;
                                mathValue.MaxValue = maxAvgAdd;
                                dataBlock.LengthData -= 2;
                            }

                            this.ResetInvalidAnalogValues(mathValue, br);
                            values.Add(mathValue);
                        }
                    }
                }
            }

            return values;
        }

        /// <summary>
        /// Converts raw bytes to an engineering value: value = diff × raw / res + scale. With len
        /// 1, raw is the unsigned byte; otherwise raw is the signed 16-bit big-endian word.
        /// Example: bytes 0x01 0xF4 give 500; with diff 100, res 1000 and scale 0 the result is 50.
        /// Bytes 0xFF 0xFF give −1. If an exception is caught, NaN is returned.
        /// </summary>
        private float ScaleValue(int len, byte b1, byte b2, float scale, double diff, int res)
        {
            int val = 0;
            try
            {
                if (len == 1)
                {
                    val = b1;
                }
                else
                {
                    // The cast to short makes values with the top bit set negative, so 0x8000
                    // gives −32768 instead of 32768.
                    val = (short)(256 * b1 + b2);
                }

                // The division is done in double, so a res of 0 yields an infinite or NaN result
                // rather than an exception.
                return (float)(diff * val / res) + scale;
            }
            catch (Exception)
            {
            }
            return float.NaN;
        }

        /// <summary>
        /// Consumes the high-speed entry for the group in the control byte and returns no values.
        /// For each analog channel number in the group, nine 16-bit words are read, looping at most
        /// MaxChannelsPerGroup times.
        /// </summary>
        private List<IDeviceValue> GetAnalogHighSpeedValues(EndianBinaryReader br, byte controlByte, IDeviceConfiguration deviceConfig) // 11 000 100 (Analog Highspeed each)
        {
            byte dataSetId = (byte)(controlByte & 0x7);

            MemographConfiguration memoConfig = (MemographConfiguration)deviceConfig;

            // The group is looked up again on every pass. If the group is missing or has fewer
            // channels than i, nothing is read for that index; only a warning is logged.
            for (int i = 0; i < memoConfig.MaxChannelsPerGroup; i++)
            {
                MemographGroup group = memoConfig.Groups.GetGroupById(dataSetId);

                if (group == null || group.A_Channel_Nrs.Count <= i)
                {
                    Logger.Warn("MemographStorageInterpreter.GetAnalogHighSpeedValues can't find the group.");
                    continue;
                }

                ushort chNr = group.A_Channel_Nrs[i];
                if (chNr >= 0)
                {
                    // Nine 16-bit words, 18 bytes, are consumed for each channel so the stream
                    // stays aligned with the next entry.
                    for (int j = 0; j < 9; j++)
                    {
                        br.ReadUInt16();
                    }
                }
            }

            return new List<IDeviceValue>();
        }

        /// <summary>
        /// Reads one sample for a single analog channel addressed directly by the control byte.
        /// Four bytes are always consumed: a two-byte value and two trailing bytes.
        /// </summary>
        private List<IDeviceValue> GetAnalogSingleValues(EndianBinaryReader br, byte controlByte, MemographDataBlock dataBlock, IDeviceConfiguration deviceConfig) // 10 000 000 (Analog single)
        {
            List<IDeviceValue> values = new List<IDeviceValue>();

            // get only the data set id
            byte dataSetId = (byte)(controlByte & 0x7);
            // Example: control byte 0x9A (1001 1010) gives group id 0x9A & 0x7 = 2 and channel
            // bits 0x9A & 0x38 = 0x18, which shifted right by 3 gives channel 3.
            byte chNr = (byte)(controlByte & 0x38); // 56 = 00111000            
            // Only analog channels are looked up here; math channels cannot be addressed by a
            // single-value entry.
            MemographAnalogChannel channel = deviceConfig.Channels.GetByTypeAndNr(typeof(MemographAnalogChannel), (byte)(chNr >> 3)) as MemographAnalogChannel;
            if (channel == null)
            {
                Logger.Error("MemographStorageInterpreter.GetAnalogSingleValues can't find the channel.");
                // Even when the channel cannot be used, all four bytes are skipped so the next
                // control byte is read at the right place.
                br.ReadBytes(4); // value and 2 bytes
                return values;
            }

            if (channel.ChannelMode == RecorderAnalogChannel.AnalogChannelMode.None)
            {
                br.ReadBytes(4); // value and 2 bytes
                return values;
            }

            // GroupId is taken from the control byte rather than from a group object, because no
            // group lookup is done for single entries.
            MemographAnalogValue ag = new MemographAnalogValue() { GroupId = dataSetId, IsHighSpeed = false, TimeStamp = dataBlock.Begin.Add(dataBlock.DiffTime), ChannelNr = channel.Number, IsHour25 = !dataBlock.IsStandardTime, Value = this.ScaleValue(2, br.ReadByte(), br.ReadByte(), channel.LowerScale, channel.Diff, channel.Resolution) };
            // The two bytes after the value are read and ignored.
            br.ReadUInt16();

            this.ResetInvalidAnalogValues(ag, br);
            values.Add(ag);
            return values;
        }

        /// <summary>
        /// Consumes a single high-speed entry, nine 16-bit words, and returns no values.
        /// </summary>
        private List<IDeviceValue> GetAnalogSingleHighSpeedValues(EndianBinaryReader br, byte controlByte, MemographDataBlock dataBlock, IDeviceConfiguration deviceConfig) // 10 000 001 (Analog single highspeed)
        {
            byte chNr = (byte)(controlByte & 0x38); // 56 = 00111000

            if (chNr >= 0)
            {
                for (int j = 0; j < 9; j++)
                {
                    br.ReadUInt16();
                }
            }

            return new List<IDeviceValue>();
        }

        #region " Reports "

        /// <summary>
        /// Chooses the report layout from the configuration's program info prefix. The extended
        /// layout adds water and waste water reports for integrating channels and suppresses batch
        /// reports. A null configuration or empty program info gives false.
        /// </summary>
        private bool IsDataFormatFromType2(IDeviceConfiguration config)
        {
            return (config != null && !string.IsNullOrEmpty(config.ProgramInfo) && (config.ProgramInfo.StartsWith("GLD1") || config.ProgramInfo.StartsWith("GLD2") || config.ProgramInfo.StartsWith("GLE8"))); // Clamp/Waterbox
        }

        /// <summary>
        /// Decodes one report entry. Its header holds the start time, the stop time and a 32-bit
        /// period in seconds. After that come, in this fixed order, an optional batch report, the
        /// analog and math channel reports in configuration order, and the digital channel reports.
        /// </summary>
        private List<IDeviceReport> GetAnalysisReports(EndianBinaryReader br, byte controlByte, MemographDataBlock dataBlock, IDeviceConfiguration deviceConfig, bool isDataFormatType2)
        {
            List<IDeviceReport> reports = new List<IDeviceReport>();
            // The interval is the low three bits plus one, giving 1 to 8. For example, low bits
            // 001 give interval 2, which GetReportType turns into a daily report.
            int intervall = (controlByte & 0x7) + 1;
            DateTime startTime = this.GetRecordTime(br);
            DateTime stopTime = this.GetRecordTime(br);
            // The 32-bit period is in seconds; for example 86400 becomes a one-day TimeSpan.
            TimeSpan period = new TimeSpan(br.ReadUInt32() * TimeSpan.TicksPerSecond);
            DeviceReportBase.ReportTypes type = this.GetReportType(intervall);

            // The batch part, if present, comes first in the entry, so it must be read before the
            // channel reports.
            MemographBatchReport report = this.GetBatchReport(br, deviceConfig, type, startTime, stopTime, period, !dataBlock.IsStandardTime, intervall, isDataFormatType2);
            if (report != null)
            {
                reports.Add(report);
            }

            // The analog and digital readers walk config.Channels in list order, so the channel
            // list order must match the order in which the device wrote the per-channel report
            // data.
            reports.AddRange(this.GetAnalogChannelReports(br, deviceConfig, type, startTime, stopTime, period, !dataBlock.IsStandardTime, isDataFormatType2));
            reports.AddRange(this.GetDigitalChannelReports(br, deviceConfig, type, startTime, stopTime, period, !dataBlock.IsStandardTime, isDataFormatType2));

            return reports;
        }

        /// <summary>
        /// Reads the batch header for intervals 7 and 8 in the standard layout only; otherwise no
        /// bytes are read and null is returned. As a side effect, it creates the configuration's
        /// Batch on first use and registers every configured channel number in it once.
        /// </summary>
        private MemographBatchReport GetBatchReport(EndianBinaryReader br, IDeviceConfiguration deviceConfig, DeviceReportBase.ReportTypes type, DateTime start, DateTime stop, TimeSpan period, bool isHour25, int intervall, bool isDataFormatType2)
        {
            // Returning before any read keeps the stream unchanged for all other intervals and for
            // the extended layout.
            if (isDataFormatType2 || (intervall != 7 && intervall != 8)) // Standard Batch Report/Extern Batch Report
            {
                return null;
            }

            // Each of the four text fields is 30 bytes for interval 7 and 15 bytes for interval 8,
            // so the header is 120 or 60 bytes long.
            int len = (intervall == 7) ? 30 : 15;
            MemographBatchReport report = new MemographBatchReport()
            {
                Begin = start,
                End = stop,
                Period = period,
                Number = this.ReadAnsiString(br, len).Trim(),
                Description = this.ReadAnsiString(br, len).Trim(),
                Name = this.ReadAnsiString(br, len).Trim(),
                Dummy = this.ReadAnsiString(br, len).Trim(),
                Type = type,
                Id = (ushort)deviceConfig.Id,
                IsHour25 = isHour25
            };

            // The Batch is created lazily with a localized name the first time a batch report is
            // found.
            if ((deviceConfig as MemographConfiguration).Batch == null)
            {
                (deviceConfig as MemographConfiguration).Batch = new MemographBatch() { Description = Strings.ChargeName };
            }

            // The Exists check keeps channel numbers unique in the Batch, so repeated batch
            // reports do not add duplicates.
            deviceConfig.Channels.ForEach((IDeviceChannel c) =>
            {
                if (!(deviceConfig as MemographConfiguration).Batch.Channels.Exists(cn => cn == c.Number))
                {
                    (deviceConfig as MemographConfiguration).Batch.Channels.Add(c.Number);
                }
            });
            return report;
        }

        /// <summary>
        /// Maps the report interval to a report type; intervals 5, 6 and 7 and any other value give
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
                case 8:
                    return DeviceReportBase.ReportTypes.External;
                case 5:
                case 6:
                case 7:
                default:
                    break;
            }

            return DeviceReportBase.ReportTypes.None;
        }

        /// <summary>
        /// Adds reports for the digital channels whose mode keeps a counter. Each qualifying
        /// channel reads an 8-byte counter. In the extended layout it also reads an external water
        /// amount and a waste water min/max record, since integration is passed as true for all of
        /// them.
        /// </summary>
        private List<IDeviceReport> GetDigitalChannelReports(EndianBinaryReader br, IDeviceConfiguration deviceConfig, DeviceReportBase.ReportTypes type, DateTime start, DateTime stop, TimeSpan period, bool isHour25, bool isDataFormatType2)
        {
            List<IDeviceReport> reports = new List<IDeviceReport>();

            for (ushort i = 0; i < deviceConfig.Channels.Count; i++)
            {
                IDeviceChannel channel = deviceConfig.Channels[i];
                // Channels that fail this test contribute no bytes to the entry, so the set of
                // qualifying channels must match what the device wrote.
                if (this.AreDigitalReportsAvailable(channel))
                {
                    MemographDigitalReport report = this.GetDigitalChannelReport(br, type, start, stop, period, isHour25, channel);
                    if (report != null)
                    {
                        reports.Add(report);
                    }

                    // The water and waste water readers return null without reading unless the
                    // extended layout is in use.
                    MemographExternalWaterReport waterReport = this.GetExternalWaterReport(br, type, start, stop, period, isHour25, channel, isDataFormatType2, true);
                    if (waterReport != null)
                    {
                        reports.Add(waterReport);
                    }

                    // The waste water part follows the water amount, matching the order used for
                    // analog channels.
                    MemographWasteWaterReport wasteReport = this.GetWasteWaterReport(br, type, start, stop, period, isHour25, channel, isDataFormatType2, true);
                    if (wasteReport != null)
                    {
                        reports.Add(wasteReport);
                    }
                }
            }

            return reports;
        }

        /// <summary>
        /// True only for digital channels in pulse counter, operational time, or
        /// event-and-operation-time mode. It is shared by report decoding and by the pruning of
        /// inactive digital channels, so changing it affects both.
        /// </summary>
        private bool AreDigitalReportsAvailable(IDeviceChannel channel)
        {
            if (!(channel is MemographDigitalChannel))
            {
                return false;
            }

            MemographDigitalChannel ch = (MemographDigitalChannel)channel;
            switch (ch.Mode)
            {
                case RecorderDigitalChannel.DigitalInputTypes.PulseCounter:
                case RecorderDigitalChannel.DigitalInputTypes.OperationalTime:
                case RecorderDigitalChannel.DigitalInputTypes.EventAndOperationTime:
                    return true;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Reads the 8-byte counter of a digital report and passes the report to the base-class
        /// reset for invalid values.
        /// </summary>
        private MemographDigitalReport GetDigitalChannelReport(EndianBinaryReader br, DeviceReportBase.ReportTypes type, DateTime start, DateTime stop, TimeSpan period, bool isHour25, IDeviceChannel channel)
        {
            MemographDigitalReport report = new MemographDigitalReport() { Counter = br.ReadDouble(), Period = period, ChannelNumber = channel.Number, Type = type, Begin = start, End = stop, IsHour25 = isHour25 };
            this.ResetInvalidDigitalReportValues(report, br);
            return report;
        }

        /// <summary>
        /// Walks every configured channel in list order. Analog and math channels each read a
        /// statistics report, and may add water and waste water reports depending on their own
        /// integration flag and the layout. Other channel types are skipped without reading.
        /// </summary>
        private List<IDeviceReport> GetAnalogChannelReports(EndianBinaryReader br, IDeviceConfiguration deviceConfig, DeviceReportBase.ReportTypes type, DateTime start, DateTime stop, TimeSpan period, bool isHour25, bool isDataFormatType2)
        {
            List<IDeviceReport> reports = new List<IDeviceReport>();

            // The loop index is a ushort, which is enough as long as the channel count stays below
            // 65536.
            for (ushort i = 0; i < deviceConfig.Channels.Count; i++)
            {
                IDeviceChannel channel = deviceConfig.Channels[i];
                if (channel is MemographAnalogChannel)
                {
                    MemographAnalogChannel ch = (MemographAnalogChannel)channel;

                    // Returns null without reading for an analog channel in mode None, so such
                    // channels occupy no bytes in the entry.
                    MemographAnalogReport report = this.GetAnalogChannelReport(br, deviceConfig, type, start, stop, period, isHour25, channel, isDataFormatType2);
                    if (report != null)
                    {
                        reports.Add(report);
                    }

                    // Unlike digital channels, analog and math channels only get the extra reports
                    // when the channel itself integrates.
                    MemographExternalWaterReport waterReport = this.GetExternalWaterReport(br, type, start, stop, period, isHour25, channel, isDataFormatType2, ch.IsIntegration);
                    if (waterReport != null)
                    {
                        reports.Add(waterReport);
                    }

                    MemographWasteWaterReport wasteReport = this.GetWasteWaterReport(br, type, start, stop, period, isHour25, channel, isDataFormatType2, ch.IsIntegration);
                    if (wasteReport != null)
                    {
                        reports.Add(wasteReport);
                    }
                }
                else if (channel is MemographMathChannel)
                {
                    MemographMathChannel ch = (MemographMathChannel)channel;

                    // Math reports use the same byte layout as analog reports but take their
                    // scaling from the math channel.
                    MemographAnalogReport report = this.GetMathChannelReport(br, deviceConfig, type, start, stop, period, isHour25, channel);
                    if (report != null)
                    {
                        reports.Add(report);
                    }

                    MemographExternalWaterReport waterReport = this.GetExternalWaterReport(br, type, start, stop, period, isHour25, channel, isDataFormatType2, ch.IsIntegration);
                    if (waterReport != null)
                    {
                        reports.Add(waterReport);
                    }

                    MemographWasteWaterReport wasteReport = this.GetWasteWaterReport(br, type, start, stop, period, isHour25, channel, isDataFormatType2, ch.IsIntegration);
                    if (wasteReport != null)
                    {
                        reports.Add(wasteReport);
                    }
                }
            }

            return reports;
        }

        /// <summary>
        /// In the extended layout and for integrating channels, reads a minimum double with its
        /// timestamp and a maximum double with its timestamp, in that order. Otherwise it returns
        /// null and reads nothing.
        /// </summary>
        private MemographWasteWaterReport GetWasteWaterReport(EndianBinaryReader br, DeviceReportBase.ReportTypes type, DateTime start, DateTime stop, TimeSpan period, bool isHour25, IDeviceChannel channel, bool isDataFormatType2, bool isIntegration)
        {
            if (isIntegration && isDataFormatType2) // Waterbox/Clamp
            {
                // The initializer order is the byte order in the file: min value, min time, max
                // value, max time.
                MemographWasteWaterReport report = new MemographWasteWaterReport() { ChannelNumber = channel.Number, MinValue = br.ReadDouble(), MinTimeStamp = this.GetRecordTime(br), MaxValue = br.ReadDouble(), MaxTimeStamp = this.GetRecordTime(br), Period = period, Type = type, Begin = start, End = stop, IsHour25 = isHour25 };
                this.ResetInvalidWasteWaterReportValues(report, br);
                return report;
            }

            return null;
        }

        /// <summary>
        /// Replaces an infinite or NaN minimum or maximum with 0 and logs the file name and
        /// position from the reader; a null report is ignored.
        /// </summary>
        private void ResetInvalidWasteWaterReportValues(MemographWasteWaterReport report, EndianBinaryReader br)
        {
            if (report == null)
            {
                return;
            }

            if (double.IsInfinity(report.MinValue) || double.IsNaN(report.MinValue))
            {
                report.MinValue = 0;
                Logger.Error("Memograph waste water report value invalid. MinValue. " + this.GetFileNameAndLineNumber(br));
            }

            if (double.IsInfinity(report.MaxValue) || double.IsNaN(report.MaxValue))
            {
                report.MaxValue = 0;
                Logger.Error("Memograph waste water report value invalid. MaxValue. " + this.GetFileNameAndLineNumber(br));
            }
        }

        /// <summary>
        /// In the extended layout and for integrating channels, reads a single 8-byte amount;
        /// otherwise it returns null without reading.
        /// </summary>
        private MemographExternalWaterReport GetExternalWaterReport(EndianBinaryReader br, DeviceReportBase.ReportTypes type, DateTime start, DateTime stop, TimeSpan period, bool isHour25, IDeviceChannel channel, bool isDataFormatType2, bool isIntegration)
        {
            if (isIntegration && isDataFormatType2) // Waterbox/Clamp
            {
                MemographExternalWaterReport report = new MemographExternalWaterReport() { ChannelNumber = channel.Number, Amount = br.ReadDouble(), Period = period, Type = type, Begin = start, End = stop, IsHour25 = isHour25 };
                this.ResetInvalidExternalWaterReportValues(report, br);
                return report;
            }

            return null;
        }

        /// <summary>
        /// Replaces an infinite or NaN amount with 0 and logs where it was read; a null report is
        /// ignored.
        /// </summary>
        private void ResetInvalidExternalWaterReportValues(MemographExternalWaterReport report, EndianBinaryReader br)
        {
            if (report == null)
            {
                return;
            }

            if (double.IsInfinity(report.Amount) || double.IsNaN(report.Amount))
            {
                report.Amount = 0;
                Logger.Error("Memograph external water report value invalid. Amount. " + this.GetFileNameAndLineNumber(br));
            }
        }

        /// <summary>
        /// Reads min, min time, max, max time and average for an analog channel, then an 8-byte
        /// counter if the channel integrates. Channels in mode None return null and consume
        /// nothing.
        /// </summary>
        private MemographAnalogReport GetAnalogChannelReport(EndianBinaryReader br, IDeviceConfiguration deviceConfig, DeviceReportBase.ReportTypes type, DateTime start, DateTime stop, TimeSpan period, bool isHour25, IDeviceChannel channel, bool isDataFormatType2)
        {
            if (!(channel is MemographAnalogChannel) || (channel as MemographAnalogChannel).ChannelMode == RecorderAnalogChannel.AnalogChannelMode.None)
            {
                return null;
            }

            MemographAnalogChannel ch = (MemographAnalogChannel)channel;
            // The value width follows the resolution. For example, resolution 1000 uses two bytes
            // per value; resolution 200 uses one unsigned byte, so a raw 100 with diff 50 and
            // scale 0 gives 50 × 100 / 200 = 25.
            int len = ch.Resolution > 255 ? 2 : 1;
            byte[] buffert = new byte[2];

            // In the one-byte case the second byte is not read; passing 0 keeps ScaleValue on its
            // one-byte path.
            MemographAnalogReport newReport = new MemographAnalogReport() { Min = this.ScaleValue(len, br.ReadByte(), len > 1 ? br.ReadByte() : (byte)0, ch.LowerScale, ch.Diff, ch.Resolution), MinTimestamp = this.GetRecordTime(br), Max = this.ScaleValue(len, br.ReadByte(), len > 1 ? br.ReadByte() : (byte)0, ch.LowerScale, ch.Diff, ch.Resolution), MaxTimestamp = this.GetRecordTime(br), ValueType = RecorderDataBlockBase.ValueTypeKeys.AverageValue, Average = this.ScaleValue(len, buffert[0] = br.ReadByte(), buffert[1] = len > 1 ? br.ReadByte() : (byte)0, ch.LowerScale, ch.Diff, ch.Resolution), Period = period, ChannelNumber = channel.Number, Type = type, Begin = start, End = stop, IsHour25 = isHour25 };
            MemographAnalogReport report = newReport;

            // A counter channel has no statistic values
            if (ch.ChannelMode == RecorderAnalogChannel.AnalogChannelMode.Counter)
            {
                // The bytes are still consumed before being discarded, so the stream stays aligned
                // for counter channels.
                report.Max = 0;
                report.Min = 0;
                report.Average = 0;
                report.MaxTimestamp = new DateTime(1800, 1, 1);
                report.MinTimestamp = new DateTime(1800, 1, 1);
            }

            // ValueType always includes the average; the min and max flags are added only when
            // their timestamps pass IsRecordTimeValid.
            if (this.IsRecordTimeValid(report.MinTimestamp))
            {
                report.ValueType |= RecorderDataBlockBase.ValueTypeKeys.MinValue;
            }

            if (this.IsRecordTimeValid(report.MaxTimestamp))
            {
                report.ValueType |= RecorderDataBlockBase.ValueTypeKeys.MaxValue;
            }

            // The integration counter follows the statistics and is present only for integrating
            // channels, so IsIntegration must match the device setup.
            if (ch.IsIntegration)
            {
                report.Counter = br.ReadDouble();
            }

            this.ResetInvalidAnalogReportValues(report, br);
            return report;
        }

        /// <summary>
        /// Reads the same layout as the analog report for a math channel; channels in mode Off
        /// return null and consume nothing.
        /// </summary>
        private MemographAnalogReport GetMathChannelReport(EndianBinaryReader br, IDeviceConfiguration deviceConfig, DeviceReportBase.ReportTypes type, DateTime start, DateTime stop, TimeSpan period, bool isHour25, IDeviceChannel channel)
        {
            if (!(channel is MemographMathChannel) || (channel as MemographMathChannel).Mode == RecorderMathChannel.MathChannelMode.Off)
            {
                return null;
            }

            MemographMathChannel ch = (MemographMathChannel)channel;
            // The width rule matches the analog report: a resolution above 255 means two bytes per
            // value.
            int len = ch.Resolution > 255 ? 2 : 1;

            MemographAnalogReport report = new MemographAnalogReport() { Min = this.ScaleValue(len, br.ReadByte(), len > 1 ? br.ReadByte() : (byte)0, ch.LowerScale, ch.Diff, ch.Resolution), MinTimestamp = this.GetRecordTime(br), Max = this.ScaleValue(len, br.ReadByte(), len > 1 ? br.ReadByte() : (byte)0, ch.LowerScale, ch.Diff, ch.Resolution), MaxTimestamp = this.GetRecordTime(br), ValueType = RecorderDataBlockBase.ValueTypeKeys.AverageValue, Average = this.ScaleValue(len, br.ReadByte(), len > 1 ? br.ReadByte() : (byte)0, ch.LowerScale, ch.Diff, ch.Resolution), Period = period, ChannelNumber = channel.Number, Type = type, Begin = start, End = stop, IsHour25 = isHour25 };

            // A counter channel has no statistic values
            if (ch.Mode == RecorderMathChannel.MathChannelMode.DigitalCounter)
            {
                report.Max = 0;
                report.Min = 0;
                report.Average = 0;
                report.MaxTimestamp = new DateTime(1800, 1, 1);
                report.MinTimestamp = new DateTime(1800, 1, 1);
            }

            if (this.IsRecordTimeValid(report.MinTimestamp))
            {
                report.ValueType |= RecorderDataBlockBase.ValueTypeKeys.MinValue;
            }

            if (this.IsRecordTimeValid(report.MaxTimestamp))
            {
                report.ValueType |= RecorderDataBlockBase.ValueTypeKeys.MaxValue;
            }

            // As for analog channels, an 8-byte counter follows only when the math channel
            // integrates.
            if (ch.IsIntegration)
            {
                report.Counter = br.ReadDouble();
            }

            return report;
        }

        #endregion

        #region " Digital Values "

        /// <summary>
        /// Decodes one status byte for the group in the control byte into one on/off value for each
        /// active digital channel of that group.
        /// </summary>
        private List<IDeviceValue> GetDigitalValues(EndianBinaryReader br, byte controlByte, MemographDataBlock dataBlock, IDeviceConfiguration deviceConfig) // 01 000 101 - Digital
        {
            List<IDeviceValue> values = new List<IDeviceValue>();

            // get only the data set id
            MemographConfiguration memoConfig = (MemographConfiguration)deviceConfig;
            byte dataSetId = (byte)(controlByte & 0x7);
            MemographGroup group = memoConfig.Groups.GetGroupById(dataSetId);
            if (group == null)
            {
                Logger.Error("MemographStorageInterpreter.GetDigitalValues Group not found! Position: " + br.BaseStream.Position);
                return new List<IDeviceValue>();
            }

            // All digital states of a group arrive in one byte, so a group can describe at most
            // eight digital inputs this way.
            byte buffert = br.ReadByte();
            // D_OriginalChannel_Nrs still holds the 0xFFFF empty slots, so index i stays equal to
            // the bit position even when slots before it are unused.
            for (int i = 0; i < group.D_OriginalChannel_Nrs.Count; i++)
            {
                ushort channelNr = group.D_OriginalChannel_Nrs[i];
                // Empty slots are skipped, but the index still advances, which keeps the following
                // bits aligned.
                if (channelNr < ushort.MaxValue)
                {
                    // Group entries use device-relative digital numbers, while channels are stored
                    // as MaxAnalogChannelCount + number. For example, with 12 analog channels,
                    // slot number 2 refers to channel 14.
                    channelNr += memoConfig.MaxAnalogChannelCount;

                    MemographDigitalChannel channel = deviceConfig.Channels.GetByTypeAndNr(typeof(MemographDigitalChannel), (short)channelNr) as MemographDigitalChannel;
                    if (channel != null && channel.Mode != RecorderDigitalChannel.DigitalInputTypes.Off)
                    {
                        // Each value takes bit i of the status byte and the block time plus the
                        // accumulated offset.
                        MemographDigitalValue digitalValue = new MemographDigitalValue() { GroupId = group.Number, IsHighSpeed = false, TimeStamp = dataBlock.Begin.Add(dataBlock.DiffTime), ChannelNr = channel.Number, IsHour25 = !dataBlock.IsStandardTime, Value = this.IsBitEnabled(buffert, i) };
                        values.Add(digitalValue);
                    }
                }
            }

            return values;
        }

        #endregion

        #region " Text Messages "

        /// <summary>
        /// Reads a text message with its own timestamp, a byte whose nonzero value sets IsHour25, a
        /// category byte, and a length-prefixed text. The initializer order is the byte order, and
        /// the length byte is read just before the text it sizes.
        /// </summary>
        private MemographTextMessage GetTextMessages(EndianBinaryReader br)
        {
            return new MemographTextMessage() { TimeStamp = this.GetRecordTime(br), IsHour25 = br.ReadByte() > 0, Category = this.GetTextMessagesCategory(br.ReadByte()), Id = 0, Text = this.ReadAnsiString(br, br.ReadByte()) };
        }

        /// <summary>
        /// The values returned by GetTextMessagesCategory line up with these numbers; for example
        /// device code 1 gives 13, which is EvtLoginLogout here.
        /// </summary>
        private enum TextEventCategory
        {
            EvtUnknown = 0,
            EvtLimit = 1,
            EvtDigControl = 2,
            EvtSetupChanged = 3,
            EvtPowerOffOn = 4,
            EvtService = 5,
            EvtRelais = 21,
            EvtMessage = 10,
            EvtExtMP = 11,
            EvtComment = 12,
            EvtLoginLogout = 13,
            EvtProductStartStop = 14,
            EvtText = 15,
            EvtPasswordChange = 16,
            EvtExternalAdjust = 17,
            EvtRearCoverChanged = 18,
            EvtExtText = 19,
            EvtTelealarm = 20,
            EvtDigital = 22
        }

        /// <summary>
        /// Translates a device category code into the numeric category stored on the message; codes
        /// other than 1 to 11 give 0.
        /// </summary>
        private ushort GetTextMessagesCategory(short cat) 
        { 
            switch(cat)
            {
                case 1:
                    return 13;
                case 2:
                    return 14;
                case 3:
                    return 2;
                case 4:
                    return 19;
                case 5:
                    return 15;
                case 6:
                    return 16;
                case 7:
                    return 17;
                case 8:
                    return 3;
                case 9:
                    return 1;
                case 10:
                    return 18;
                case 11:
                    return 4;
                default: 
                    return 0;
            }
        }

        #endregion

        /// <summary>
        /// Builds a single system message from a 16-bit id. The timestamp is the block time plus
        /// the accumulated offset. Ids 0 and 1 get category 3 and all other ids category 1, both
        /// through GetMessageCategory.
        /// </summary>
        private List<IDeviceMessage> GetSysMessages(EndianBinaryReader br, MemographDataBlock dataBlock, IDeviceConfiguration deviceConfig)
        {
            // Only the two-byte id is consumed from the stream; everything else comes from the
            // block and the configuration.
            MemographTextMessage msg = new MemographTextMessage() { TimeStamp = dataBlock.Begin.Add(dataBlock.DiffTime), Id = br.ReadUInt16(), Category = this.GetMessageCategory(1)};
            if (msg.Id == 0 || msg.Id == 1)
            {
                msg.Category = this.GetMessageCategory(3);
            }

            // The id is used as an index into the message texts parsed from the configuration. An
            // id outside that list leaves Text unset instead of throwing.
            if ((deviceConfig as MemographConfiguration).Messages.Count > msg.Id)
            {
                msg.Text = (deviceConfig as MemographConfiguration).Messages[msg.Id].Text;
            }

            return new List<IDeviceMessage>() { msg };
        }

        #region " private methods "

        /// <summary>
        /// Reads MaxAnalogChannelCount channel records, each beginning with its own descriptor.
        /// Each record becomes an analog channel, a math channel, or nothing. After each record the
        /// position jumps to the record start plus the descriptor's BlockLen, so unread fields and
        /// skipped records never shift the next one.
        /// </summary>
        private List<IDeviceChannel> GetAnalogChannels(EndianBinaryReader br, MemographConfiguration config)
        {
            if (config == null)
            {
                Logger.Error("MemographStorageInterpreter.GetAnalogChannels wrong block identifier!");
                return new List<IDeviceChannel>();
            }

            // Capacity is only a hint; disabled or inactive channels are left out, so the result
            // is usually shorter.
            List<IDeviceChannel> channels = new List<IDeviceChannel>((int)config.MaxAnalogChannelCount);
            for (ushort i = 0; i < config.MaxAnalogChannelCount; i++)
            {
                // The record start is kept so the finally block can jump to the record end
                // whatever path is taken.
                long beginOfChannel = br.BaseStream.Position;

                // The descriptor supplies both the channel number and the record length used to
                // reach the next record.
                DataDesc desc = new DataDesc(br); // first channel desc

                try
                {
                    // A record with a foreign block id is skipped, but the finally block still
                    // moves past it using its declared length.
                    if (desc.BlockId != CControlChars.ANALOG_CH_DESCR)
                    {
                        continue;
                    }

                    // first ushort is only available in memograph configs - determines the channel mode (analog, math, off)
                    RecorderAnalogChannel.AnalogInputType typ = this.GetAnalogChannelType(br.ReadUInt16());

                    // For an Off channel no further fields are read; the finally block skips the
                    // rest of the record.
                    if (typ != RecorderAnalogChannel.AnalogInputType.Off)
                    {
                        // Math and analog channels are built from the same fields, but are kept
                        // only when this activation word is nonzero.
                        ushort activastion = br.ReadUInt16(); // activation               
                        ushort commaDigits = 0; // digits behind comma

                        if (typ == RecorderAnalogChannel.AnalogInputType.Math)
                        {
                            // Field order in this initializer is the record layout. commaDigits is
                            // captured as it is read, so the four scale and zoom values that
                            // follow use it. Strings are padded to even lengths: 10 bytes for the
                            // name, 6 for the unit and integration unit.
                            MemographMathChannel mathChannel = new MemographMathChannel() { Activ = true, Number = desc.Number, Mode = RecorderMathChannel.MathChannelMode.Average, ReferenzTemp = br.ReadUInt16(), Name = this.ReadAnsiString(br, Len_Channel_Desc + Len_Channel_Desc % 2).Trim(), Unit = this.ReadAnsiString(br, Len_Channel_Dim + Len_Channel_Dim % 2).Trim(), CommaDigits = (commaDigits = br.ReadUInt16()), LowerScale = this.GetPointValue(br.ReadInt32(), commaDigits), UpperScale = this.GetPointValue(br.ReadInt32(), commaDigits), LowerZoom = this.GetPointValue(br.ReadInt32(), commaDigits), UpperZoom = this.GetPointValue(br.ReadInt32(), commaDigits), FilterTime = br.ReadUInt32(), Integration = br.ReadUInt16(), IntegrationDimension = this.ReadAnsiString(br, Len_Channel_Dim + Len_Channel_Dim % 2).Trim(), Resolution = br.ReadUInt16() };
                            // Diff is the span that ScaleValue multiplies by; for example a range
                            // of 0 to 200 gives Diff 200.
                            mathChannel.Diff = mathChannel.UpperScale - mathChannel.LowerScale;
                            mathChannel.IsIntegration = mathChannel.Integration > 0;
                            // The mode set here is only a default; SetAnalogChannelMode changes it
                            // while groups are parsed.
                            if (activastion > 0)
                            {
                                channels.Add(mathChannel);
                            }
                        }
                        else
                        {
                            // Same layout as the math record, plus the input type. The channel
                            // mode starts as Average and is later replaced from the group
                            // settings.
                            MemographAnalogChannel channel = new MemographAnalogChannel() { Activ = true, Number = desc.Number, ChannelMode = RecorderAnalogChannel.AnalogChannelMode.Average, InputType = typ, ReferenzTemp = br.ReadUInt16(), Name = this.ReadAnsiString(br, Len_Channel_Desc + Len_Channel_Desc % 2).Trim(), Unit = this.ReadAnsiString(br, Len_Channel_Dim + Len_Channel_Dim % 2).Trim(), CommaDigits = (commaDigits = br.ReadUInt16()), LowerScale = this.GetPointValue(br.ReadInt32(), commaDigits), UpperScale = this.GetPointValue(br.ReadInt32(), commaDigits), LowerZoom = this.GetPointValue(br.ReadInt32(), commaDigits), UpperZoom = this.GetPointValue(br.ReadInt32(), commaDigits), FilterTime = br.ReadUInt32(), Integration = br.ReadUInt16(), IntegrationDimension = this.ReadAnsiString(br, Len_Channel_Dim + Len_Channel_Dim % 2).Trim(), Resolution = br.ReadUInt16() };
                            channel.Diff = channel.UpperScale - channel.LowerScale;
                            channel.IsIntegration = channel.Integration > 0;

                            // GetAnalogChannelType returns only Power, Math or Off, so every
                            // record reaching this branch is a Power channel and is kept when
                            // activated.
                            if (typ == RecorderAnalogChannel.AnalogInputType.Power)
                            {
                                if (activastion > 0)
                                {
                                    channels.Add(channel);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // Running in finally, this jump also happens after continue, so each pass
                    // starts exactly at the next descriptor.
                    br.BaseStream.Position = beginOfChannel + desc.BlockLen;
                }
            }

            return channels;
        }

        /// <summary>
        /// Maps the leading type word of an analog record: 1 and 3 give Power, 2 gives Math, and
        /// every other value gives Off.
        /// </summary>
        private RecorderAnalogChannel.AnalogInputType GetAnalogChannelType(ushort typ)
        {
            switch (typ)
            {
                case 1:
                case 3: // RTD
                    return RecorderAnalogChannel.AnalogInputType.Power;
                case 2:
                    return RecorderAnalogChannel.AnalogInputType.Math;
            }

            return RecorderAnalogChannel.AnalogInputType.Off;
        }

        /// <summary>
        /// Reads MaxDigitalChannelCount digital records and keeps those with a usable mode and a
        /// nonzero type. Like the analog reader, it always jumps to the record end given by the
        /// descriptor.
        /// </summary>
        private List<IDeviceChannel> GetDigitalChannels(EndianBinaryReader br, MemographConfiguration config)
        {
            if (config == null)
            {
                throw Logger.Fatal(new ArgumentException("GetDigitalChannels basicSettings == null!"));
            }

            List<IDeviceChannel> channels = new List<IDeviceChannel>((int)config.MaxDigitalChannelCount);
            for (ushort i = 0; i < config.MaxDigitalChannelCount; i++)
            {
                long beginOfChannel = br.BaseStream.Position;

                DataDesc desc = new DataDesc(br); // first channel desc
                try
                {
                    if (desc.BlockId != CControlChars.DIGITAL_CH_DESCR)
                    {
                        continue;
                    }

                    // Digital channels are numbered after the analog range: with 12 analog
                    // channels, descriptor number 0 becomes channel 12. The initializer order is
                    // the record layout, and strings are padded to even widths.
                    MemographDigitalChannel channel = new MemographDigitalChannel() { Activ = true, Number = (ushort)(config.MaxAnalogChannelCount + desc.Number), Typ = br.ReadUInt16(), Mode = this.GetDigitalChannelSignalType(br.ReadUInt16()), ControlFunction = br.ReadUInt16(), Name = this.ReadAnsiString(br, Len_Channel_Desc + Len_Channel_Desc % 2).Trim(), Unit = this.ReadAnsiString(br, Len_Channel_Dim + Len_Channel_Dim % 2).Trim(), PulseFactor = br.ReadInt16(), CommaDigits = br.ReadUInt16(), OffText = this.ReadAnsiString(br, Len_Z_Txt_0_1 + Len_Z_Txt_0_1 % 2).Trim(), OnText = this.ReadAnsiString(br, Len_Z_Txt_0_1 + Len_Z_Txt_0_1 % 2).Trim(), Message_0_1 = br.ReadUInt16(), Message_1_0 = br.ReadUInt16(), CommitMessage = br.ReadInt16(), TotalYearCounter = br.ReadDouble() };
                    // A channel that is switched off or has type 0 is dropped after its fields are
                    // read; the finally jump still keeps the stream aligned.
                    if (channel.Mode == RecorderDigitalChannel.DigitalInputTypes.Off || channel.Typ == 0)
                    {
                        continue;
                    }

                    // On/off events and control inputs have no measuring unit, so any unit text
                    // read for them is cleared.
                    if (channel.Mode == RecorderDigitalChannel.DigitalInputTypes.OnOffEvent || channel.Mode == RecorderDigitalChannel.DigitalInputTypes.ControlInput)
                    {
                        channel.Unit = string.Empty;
                    }

                    channels.Add(channel);
                }
                finally
                {
                    // The jump uses BlockLen from the descriptor, so records longer than the
                    // fields read here are handled.
                    br.BaseStream.Position = beginOfChannel + desc.BlockLen;
                }
            }

            return channels;
        }

        /// <summary>
        /// Maps the signal type word to a digital mode: 1 to 4 and 6 give specific modes, while 5
        /// and unknown values give Off.
        /// </summary>
        private RecorderDigitalChannel.DigitalInputTypes GetDigitalChannelSignalType(ushort typ)
        {
            switch (typ)
            {
                case 1:
                    return RecorderDigitalChannel.DigitalInputTypes.ControlInput;
                case 2:
                    return RecorderDigitalChannel.DigitalInputTypes.PulseCounter;
                case 3:
                    return RecorderDigitalChannel.DigitalInputTypes.OnOffEvent;
                case 4:
                    return RecorderDigitalChannel.DigitalInputTypes.OperationalTime;
                case 5:
                    return RecorderDigitalChannel.DigitalInputTypes.Off;
                case 6:
                    return RecorderDigitalChannel.DigitalInputTypes.EventAndOperationTime;
            }

            return RecorderDigitalChannel.DigitalInputTypes.Off;
        }

        /// <summary>
        /// Reads MaxGroupsCount group records and keeps the groups that list at least one channel.
        /// While doing so it sets the analog and math channel modes from each group. Afterwards it
        /// removes digital channels that are neither in a group nor report-capable, so the channel
        /// sections must already be parsed.
        /// </summary>
        private List<MemographGroup> GetGroups(EndianBinaryReader br, MemographConfiguration config)
        {
            if (config == null)
            {
                throw Logger.Fatal(new ArgumentException("GetGroups basicSettings == null!"));
            }

            List<MemographGroup> groups = new List<MemographGroup>((int)config.MaxGroupsCount);

            for (ushort i = 0; i < config.MaxGroupsCount; i++)
            {
                long beginOfGroup = br.BaseStream.Position;

                DataDesc desc = new DataDesc(br); // first channel desc
                try
                {
                    if (desc.BlockId != CControlChars.GRUPPEN_DESCR)
                    {
                        continue;
                    }

                    // Each group holds three lists of exactly MaxChannelsPerGroup 16-bit words:
                    // analog channel numbers, per-slot mode ids, and digital channel numbers. They
                    // are read in that order, followed by the envelope word.
                    MemographGroup dg = new MemographGroup() { Number = desc.Number, Typ = br.ReadUInt16(), Name = this.ReadAnsiString(br, Len_Group_Desc + Len_Group_Desc % 2).Trim(), A_Channel_Nrs = this.ReadUShortList(br, config.MaxChannelsPerGroup), A_Channel_Ids = this.ReadUShortList(br, config.MaxChannelsPerGroup), D_Channel_Nrs = this.ReadUShortList(br, config.MaxChannelsPerGroup), EnvelopeCurve = br.ReadUInt16(), ChannelNumbers = new List<short>() };
                    // The unfiltered digital list is copied before empty slots are removed,
                    // because GetDigitalValues needs the original slot positions to pick bits from
                    // the status byte.
                    dg.D_OriginalChannel_Nrs = new List<ushort>(dg.D_Channel_Nrs);
                    // 0xFFFF marks an empty slot in all three lists.
                    dg.A_Channel_Nrs.RemoveAll(u => u == ushort.MaxValue);
                    dg.A_Channel_Ids.RemoveAll(u => u == ushort.MaxValue);
                    dg.D_Channel_Nrs.RemoveAll(u => u == ushort.MaxValue);

                    // Modes are set from this group's ids; if a channel appears in several groups,
                    // the group parsed last decides its mode.
                    this.SetAnalogChannelMode(config, dg);

                    foreach (ushort chNr in dg.A_Channel_Nrs)
                    {
                        dg.ChannelNumbers.Add((short)chNr);
                    }

                    foreach (ushort chNr in dg.D_Channel_Nrs)
                    {
                        dg.ChannelNumbers.Add((short)chNr);
                    }

                    // Groups without any analog or digital channel are not added, but the stream
                    // still moves past their record.
                    if (dg.ChannelNumbers.Count == 0)
                    {
                        continue;
                    }

                    groups.Add(dg);
                }
                finally
                {
                    // This jump makes the next group read start at its own descriptor even when a
                    // group was skipped.
                    br.BaseStream.Position = beginOfGroup + desc.BlockLen;
                }
            }

            // This must run after every group is known, because a digital channel is kept when it
            // appears in any group.
            this.RemoveInactivDigitalChannels(config, groups);

            return groups;
        }

        /// <summary>
        /// Marks digital channels inactive when no group lists their device-relative number and
        /// they produce no reports, then removes every inactive digital channel from the
        /// configuration.
        /// </summary>
        private void RemoveInactivDigitalChannels(MemographConfiguration config, List<MemographGroup> groups)
        {
            foreach (IDeviceChannel channel in config.Channels)
            {
                MemographDigitalChannel digitalChannel = channel as MemographDigitalChannel;
                if (digitalChannel != null)
                {
                    // Channel numbers are shifted back by MaxAnalogChannelCount to compare with
                    // the device-relative numbers stored in the groups; for example channel 14
                    // with 12 analog channels matches group entry 2.
                    if (!groups.Exists(g => g.D_Channel_Nrs.Exists(d => d == channel.Number - config.MaxAnalogChannelCount)) && !this.AreDigitalReportsAvailable(channel))
                    {
                        digitalChannel.Activ = false;
                    }
                }
            }

            // Removal happens after the loop, so the channel list is not changed while it is being
            // iterated.
            config.Channels.RemoveAll(c => c is MemographDigitalChannel && !c.Activ);
        }

        /// <summary>
        /// Assigns each analog or math channel listed in the group the mode given by the id at the
        /// same position. Where a channel number is followed by the same number and the ids at
        /// those two positions are 2 then 3, the mode at that position is set to envelope.
        /// </summary>
        private void SetAnalogChannelMode(MemographConfiguration config, MemographGroup group)
        {
            for (int i = 0; i < group.A_Channel_Nrs.Count; i++)
            {
                ushort channelNr = group.A_Channel_Nrs[i];
                int nextchannelNr = -1;
                if (i + 1 < group.A_Channel_Nrs.Count)
                {
                    nextchannelNr = group.A_Channel_Nrs[i + 1];
                }

                MemographAnalogChannel analogChannel = config.Channels.Find(c => c is MemographAnalogChannel && c.Number == channelNr) as MemographAnalogChannel;
                if (analogChannel != null)
                {
                    analogChannel.ChannelMode = this.GetAnalogChannelMode(group.A_Channel_Ids[i]);
                    // The check needs a following slot; nextchannelNr stays −1 for the last slot,
                    // so the pair test fails there.
                    if (channelNr >= 0 && nextchannelNr >= 0 && channelNr == nextchannelNr && group.A_Channel_Ids[i] == 2 && group.A_Channel_Ids[i + 1] == 3)
                    {
                        analogChannel.ChannelMode = RecorderAnalogChannel.AnalogChannelMode.EnvelopeCurve;
                    }
                }

                // Math channels are matched separately, so a number used by both an analog and a
                // math channel would update both.
                MemographMathChannel mathChannel = config.Channels.Find(c => c is MemographMathChannel && c.Number == channelNr) as MemographMathChannel;
                if (mathChannel != null)
                {
                    mathChannel.Mode = this.GetMathChannelMode(group.A_Channel_Ids[i]);
                    if (channelNr >= 0 && nextchannelNr >= 0 && channelNr == nextchannelNr && group.A_Channel_Ids[i] == 2 && group.A_Channel_Ids[i + 1] == 3)
                    {
                        mathChannel.Mode = RecorderMathChannel.MathChannelMode.Envelope;
                    }
                }
            }
        }

        /// <summary>
        /// Maps a group mode id to an analog channel mode: 0 to 3 give average, current, min and
        /// max, and anything else gives None, which makes the channel contribute no sample data.
        /// </summary>
        private RecorderAnalogChannel.AnalogChannelMode GetAnalogChannelMode(ushort mode)
        {
            switch (mode)
            {
                case 0:
                    return RecorderAnalogChannel.AnalogChannelMode.Average;
                case 1:
                    return RecorderAnalogChannel.AnalogChannelMode.Current;
                case 2:
                    return RecorderAnalogChannel.AnalogChannelMode.Min;
                case 3:
                    return RecorderAnalogChannel.AnalogChannelMode.Max;
                default:
                    break;
            }

            return RecorderAnalogChannel.AnalogChannelMode.None;
        }

        /// <summary>
        /// Maps a group mode id to a math channel mode; values outside 0 to 3 give Off.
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
            }

            return RecorderMathChannel.MathChannelMode.Off;
        }

        /// <summary>
        /// Reads exactly len 16-bit words, consuming 2 × len bytes, including 0xFFFF empty slots.
        /// </summary>
        private List<ushort> ReadUShortList(EndianBinaryReader br, int len)
        {
            List<ushort> list = new List<ushort>();
            for (int i = 0; i < len; i++)
            {
                list.Add(br.ReadUInt16());
            }

            return list;
        }

        /// <summary>
        /// Reads the message texts into a list whose positions act as message ids for
        /// GetSysMessages. The count is the sum of the system, limit and state message counts, and
        /// each text is 22 bytes. The stream ends at the end of the message block.
        /// </summary>
        private List<MemographMessage> GetMessages(EndianBinaryReader br, MemographConfiguration config)
        {
            if (config == null)
            {
                throw Logger.Fatal(new ArgumentException("GetGroups basicSettings == null!"));
            }

            // For example, 10 system, 20 limit and 5 state messages mean up to 35 texts.
            int amount = config.SystemMessageCount + config.LimitMessageCount + config.StateMessageCount;
            List<MemographMessage> messages = new List<MemographMessage>(amount);

            long beginOfMessages = br.BaseStream.Position;

            DataDesc desc = new DataDesc(br); // messages desc
            // With a foreign block id the method returns before the try block, so the stream is
            // left just after the descriptor instead of at a block end.
            if (desc.BlockId != CControlChars.MELD_DESCR)
            {
                return messages;
            }

            try
            {
                for (ushort i = 0; i < amount; i++)
                {
                    // Number is always 0; the position in the list is what links a text to a
                    // message id.
                    MemographMessage message = new MemographMessage() { Number = 0, Text = this.ReadAnsiString(br, Len_Mld_Txt + Len_Mld_Txt % 2).Trim() };
                    messages.Add(message);

                    // Ab der MEPIS Firmware Version 3.x fehlt am Ende des Messageblocks ein MPI_MSGDIMS_LG...Bytes
                    // (6 '\0'-Bytes) - deshalb müssen die 6 bytes abgefangen werden...
                    if (br.BaseStream.Position > beginOfMessages + desc.BlockLen)
                    {
                        break;
                    }
                }

                return messages;
            }
            finally
            {
                // The final position comes from the descriptor's BlockLen, not from how many texts
                // were read, so a short or longer block still leaves the stream at its end.
                br.BaseStream.Position = beginOfMessages + desc.BlockLen;
            }
        }
        #endregion // " private methods "

        #endregion
    }
}
