/*
 * Decodes recorder mass-storage files in two stages. The first stage walks the configuration block
 * in a fixed order: general settings, then analog channels, digital channels, groups and message
 * texts. The result is one MemographSConfiguration that holds the channels, groups and message
 * list. The second stage splits each record data block into data sets, and each data set into
 * entries chosen by a control byte. Every entry handler looks up channels and groups in that
 * configuration, so the configuration must be parsed before any record block is decoded. The
 * handlers share one MemographSDataBlock, whose DiffTime sets the timestamps and whose LengthData
 * limits how many bytes they read.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using Jalvirio.DeviceAccess.Common;
    using Jalvirio.DeviceAccess.Communication;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Channels;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Configuration;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Messages;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Reports;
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
    using Jalvirio.DeviceAccess.Resources;
    using Jalvirio.Shared.IO;

    /// <summary>
    /// Storage interpreter for one recorder family. It overrides the configuration probe, the
    /// configuration parser and the record block parser of RecorderStorageInterpreter2, and the
    /// rest of its members are private decoders. It keeps no state of its own between calls.
    /// Everything carried from one call to the next lives in the configuration object and the data
    /// block object passed in.
    /// </summary>
    public sealed class MemographSStorageInterpreter : RecorderStorageInterpreter2
    {
        /// <summary>
        /// <see cref="System.Byte" /> length of a channel desc.
        /// </summary>
        private const int Len_Channel_Desc = 10;

        /// <summary>
        /// <see cref="System.Byte" /> length of a channel dim.
        /// </summary>
        private const int Len_Channel_Dim = 5;

        /// <summary>
        /// <see cref="System.Byte" /> length of a zero text.
        /// </summary>
        private const int Len_Z_Txt_0_1 = 5;

        /// <summary>
        /// <see cref="System.Byte" /> length of a message text.
        /// </summary>
        private const int Len_Mld_Txt = 22;

        /// <summary>
        /// <see cref="System.Byte" /> length of a group desc.
        /// </summary>
        private const int Len_Group_Desc = 15;

        /// <summary>
        /// <see cref="System.Byte" /> length of a system message.
        /// </summary>
        private const int Len_Sys_Mld = 100;

        /// <summary>
        /// <see cref="System.Byte" /> up to 8 groups.
        /// </summary>
        private const int MAX_GROUPS = 8;

        /// <summary>
        /// <see cref="System.Byte" /> up to 8 channels per group.
        /// </summary>
        private const int MAX_GROUP_CHANNELS = 8;

        /// <summary>
        /// Returns if the configuration block is known.
        /// </summary>
        /// <param name="br">Is the binary reader.</param>
        /// <returns>Value indicates if the configuration block is known.</returns>
        protected override bool IsConfigurationKnown(EndianBinaryReader br)
        {
            // Probes whether the configuration block belongs to this device family by parsing only
            // the general settings. Any exception during the probe counts as "not known" rather
            // than an error. The method does not restore the reader position afterwards.
            try
            {
                // The configuration block length is only needed here to size the decrypting reader
                // for the encrypted variant.
                long dataBlockLen = GetConfigBlockLength(br);
                var dataDesc = new DataDesc(br);
                // Steps back over the descriptor just read, so that GetBasicConfiguration, called
                // with readHeader true, starts at the descriptor again.
                br.BaseStream.Seek(-4, SeekOrigin.Current);
                IDeviceConfiguration basePgmConfig = null;
                // Only the three general-descriptor ids lead to a configuration. For any other
                // first block, basePgmConfig stays null and the method returns false.
                switch (dataDesc.BlockId)
                {
                    case CControlChars.ALLGEMEIN_DESCR:
                    case CControlChars.ALLGEMEIN_DESCR_ATA:
                    case CControlChars.ALLGEMEIN_DESCR_C:
                        if (dataDesc.BlockId == CControlChars.ALLGEMEIN_DESCR_ATA)
                        {
                            // The position is saved because the decrypting reader is positioned to
                            // match the original reader after its own setup writes.
                            long savePos = br.BaseStream.Position;
                            // Builds a second reader over the block from byte 1 up to the block
                            // length, through GetEncryptedReader. All further reads for this block
                            // go through it instead of br.
                            var encryptedReader = GetEncryptedReader(br, 1, (int)dataBlockLen - 1);
                            encryptedReader.Seek(0, SeekOrigin.Begin);
                            // Writes the value 5 as the first byte of the decrypting reader's
                            // stream, then moves that stream to the saved position so parsing
                            // continues at the same offset.
                            encryptedReader.BaseStream.WriteByte((byte)5);
                            encryptedReader.BaseStream.Position = savePos;
                            basePgmConfig = GetBasicConfiguration(encryptedReader, 0, true);
                            // The decrypting reader is only needed for this probe, so it is closed
                            // here. ParseConfiguration keeps its own one open instead.
                            encryptedReader.Close();
                        }
                        else
                        {
                            basePgmConfig = GetBasicConfiguration(br, 0, true);
                        }

                        break;
                }

                // The file is accepted only when a configuration was read and its program info
                // string is recognised by JalvirioDeviceIdentifier.IsMemographS.
                return basePgmConfig != null && JalvirioDeviceIdentifier.IsMemographS(basePgmConfig.ProgramInfo);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the basic configuration.
        /// </summary>
        /// <param name="br">Is the binary reader.</param>
        /// <returns>Value indicates the basic configuration.</returns>
        protected override RecorderBasicConfiguration GetBasicConfiguration(EndianBinaryReader br, ushort configId, bool readHeader)
        {
            // When readHeader is true, the block descriptor is consumed first and discarded.
            // Callers that have already rewound to the descriptor pass true.
            if (readHeader)
            {
                new DataDesc(br);
            }

            // Reads a fixed 96-byte layout in field order: four space-padded ANSI strings of 8,
            // 10, 8 and 20 bytes (46 bytes), then nineteen 16-bit fields (38 bytes), then 12
            // reserve bytes. Object initializers run in source order, so reordering these lines
            // changes which bytes land in which field. The configId argument is not used, and Id
            // is always 0.
            var basicSettings = new MemographSConfiguration()
            {
                Id = 0,
                ProgramInfo = ReadAnsiString(br, 8).Trim(),
                Version = ReadAnsiString(br, 10).Trim(),
                SerialNumber = ReadAnsiString(br, 8).Trim(),
                Tag = ReadAnsiString(br, 20).Trim(),
                MemoryMode = br.ReadUInt16(),
                MaxAnalogChannelCount = br.ReadUInt16(),
                MaxDigitalChannelCount = br.ReadUInt16(),
                MaxGroupsCount = br.ReadUInt16(),
                MaxChannelsPerGroup = br.ReadUInt16(),
                MaxLimitCount = br.ReadUInt16(),
                SystemMessageCount = br.ReadUInt16(),
                LimitMessageCount = br.ReadUInt16(),
                StateMessageCount = br.ReadUInt16(),
                MessageLength = br.ReadUInt16(),
                MessageOffset = br.ReadUInt16(),
                BeginRangeNorm = br.ReadInt16(),
                EndRangeNorm = br.ReadInt16(),
                UnderRangeLimit = br.ReadInt16(),
                OverRangeLimit = br.ReadInt16(),
                UnderRangeId = br.ReadInt16(),
                OverRangeId = br.ReadUInt16(),
                UnderInvalidId = br.ReadInt16(),
                OverInvalidId = br.ReadInt16(),
                Dummy = br.ReadBytes(12)
            };

            if (string.IsNullOrEmpty(basicSettings.ProgramInfo) || basicSettings.ProgramInfo.Length < 2)
            {
                return basicSettings;
            }

            return basicSettings;
        }

        /// <summary>
        /// Parses the configuration information.
        /// </summary>
        /// <param name="br">Is the file stream.</param>
        /// <param name="config">Is the adopted configuration.</param>
        /// <returns>Value indicates the mass storage quality.</returns>
        protected override MassStorageQuality ParseConfiguration(EndianBinaryReader br, out IDeviceConfiguration config)
        { 
            // The out parameter is assigned before anything can fail. Callers therefore get an
            // empty configuration, not null, when the method returns early with
            // MassStorageDamaged.
            config = new MemographSConfiguration();
            // The reader must wrap a FileStream. The cast runs outside the try block, so any other
            // stream type throws an InvalidCastException straight to the caller.
            var fileName = ((FileStream)br.BaseStream).Name;

            long dataBlockLen = -1;
            // br2 is the reader actually parsed from. It starts as br and is replaced by a
            // decrypting reader when the general block uses the encrypted descriptor id. From then
            // on, every following block is read through br2.
            EndianBinaryReader br2 = br;
            try
            {
                dataBlockLen = GetConfigBlockLength(br);
                // Holds the block id expected next. Each case advances it along the chain:
                // general, analog, digital, groups, messages.
                CControlChars controlChar = CControlChars.ALLGEMEIN_DESCR;

                // The loop runs until the reader reaches the configuration block length. A message
                // block ends parsing early with Ok.
                while (br2.BaseStream.Position < dataBlockLen)
                {
                    var dataDesc = new DataDesc(br2);
                    // The descriptor is read only to see its id. The rewind lets each section
                    // reader consume the descriptor itself.
                    br2.BaseStream.Seek(-4, SeekOrigin.Current);
                    // A block id that IsNextBlockEntryValid rejects against the expected id stops
                    // parsing. The file is then reported as damaged, without an exception.
                    if (!this.IsNextBlockEntryValid(dataDesc.BlockId, controlChar))
                    {
                        Logger.Error("Configuration file damaged! Skip it... . File: " + fileName, DeviceAccessCodes.StorageMassDeviceConfigsDamagedError);
                        return MassStorageQuality.MassStorageDamaged;
                    }

                    switch (dataDesc.BlockId)
                    {
                        case CControlChars.ALLGEMEIN_DESCR:
                        case CControlChars.ALLGEMEIN_DESCR_ATA:
                        case CControlChars.ALLGEMEIN_DESCR_C:
                            // For the encrypted variant, the same decrypting-reader setup as in
                            // IsConfigurationKnown is done, but the reader is kept for the
                            // following blocks.
                            if (dataDesc.BlockId == CControlChars.ALLGEMEIN_DESCR_ATA)
                            {
                                long savePos = br.BaseStream.Position;
                                br2 = GetEncryptedReader(br, 1, (int)dataBlockLen - 1);
                                br2.Seek(0, SeekOrigin.Begin);
                                br2.BaseStream.WriteByte((byte)5);
                                br2.BaseStream.Position = savePos;
                            }

                            // The general block fills config with its basic settings. Its Max
                            // counts then size every later section.
                            MemographSConfiguration basePgmConfig = (MemographSConfiguration)(config = this.GetBasicConfiguration(br2, 0, true));
                            if (basePgmConfig == null)
                            {
                                return MassStorageQuality.MassStorageDamaged;
                            }

                            ((MemographSConfiguration)config).IsConfigEncryptionActiv = dataDesc.BlockId == CControlChars.ALLGEMEIN_DESCR_ATA;
                            ((MemographSConfiguration)config).IsValueEncryptionActiv = dataDesc.BlockId == CControlChars.ALLGEMEIN_DESCR_ATA || dataDesc.BlockId == CControlChars.ALLGEMEIN_DESCR_C;
                            // The encryption flags mark the file as follows: config encryption
                            // only for the ATA id, value encryption for the ATA or C ids. Later
                            // string reads in record data pass IsValueEncryptionActiv to
                            // ReadAnsiString.
                            controlChar = CControlChars.ANALOG_CH_DESCR;
                            break;
                        // One analog-descriptor case handles all analog channel descriptors.
                        // GetAnalogChannels loops MaxAnalogChannelCount times itself, so the outer
                        // loop sees this id only once.
                        case CControlChars.ANALOG_CH_DESCR:
                            config.Channels.AddRange(this.GetAnalogChannels(br2, config as MemographSConfiguration));
                            controlChar = CControlChars.DIGITAL_CH_DESCR;
                            break;
                        // Digital channels are appended after the analog ones. Their numbers are
                        // offset by MaxAnalogChannelCount inside GetDigitalChannels.
                        case CControlChars.DIGITAL_CH_DESCR:
                            config.Channels.AddRange(this.GetDigitalChannels(br2, config as MemographSConfiguration));
                            controlChar = CControlChars.GRUPPEN_DESCR;
                            break;
                        // Groups are read after both channel lists on purpose. GetGroups sets
                        // analog and math channel modes from group entries and removes digital
                        // channels that no group or report uses.
                        case CControlChars.GRUPPEN_DESCR:
                            ((MemographSConfiguration)config).Groups.AddRange(this.GetGroups(br2, config as MemographSConfiguration));
                            controlChar = CControlChars.MELD_DESCR;
                            break;
                        // The message block is the last expected section. After its texts are
                        // stored, the method returns at once without checking for more blocks.
                        case CControlChars.MELD_DESCR:
                            ((MemographSConfiguration)config).Messages.AddRange(this.GetMessages(br2, config as MemographSConfiguration));
                            return MassStorageQuality.Ok;
                    }
                }

                // Reached when the loop hits the block length before a message block appeared.
                // This is also reported as Ok.
                return MassStorageQuality.Ok;
            }
            catch (Exception ex)
            {
                // Any exception is logged with the reader position and file name, then turned into
                // a DeviceClientException for configuration damage.
                Logger.Error(string.Format("Exception occured in ParseConfiguration! Position: {0} File: {1}", br2.BaseStream.Position, fileName), DeviceAccessCodes.StorageMassDeviceConfigsDamagedError, ex);
                throw new DeviceClientException(DeviceAccessCodes.StorageMassDeviceConfigsDamagedError, DeviceAccessCatgories.StorageMassDevices);
            }
            finally
            {
                // Runs on every exit, including early returns and exceptions. It moves the
                // original reader to the end of the configuration block when the file is longer
                // than that, so record parsing starts at the first data block.
                if (dataBlockLen > 0 && br.BaseStream.Length > dataBlockLen)
                {
                    br.Seek((int)dataBlockLen, SeekOrigin.Begin);
                }
            }
        }

        /// <summary>
        /// Parses one record data block starting at the current position. Its layout is a 5-byte
        /// header (start tag, id, length), a time flag and begin time, a run of data sets, and a
        /// trailer. Only a block that passes every check is added to recordData, and recordData's
        /// Begin and End are widened to cover it. On every exit, the reader is moved to startPos +
        /// blockLen and past unused sector data, so the next call starts at the next block.
        /// </summary>
        protected override MassStorageQuality ParseRecordDataBlock(EndianBinaryReader br, DateTime startTime, DateTime stopTime, MassStorageDeviceRecordData recordData, IDeviceConfiguration deviceConfig)
        {
            // Stays Ok unless a data set fails, in which case it takes the data block's quality.
            MassStorageQuality deviceDataDescDamaged = MassStorageQuality.Ok;

            // CD Block
            long startPos = br.BaseStream.Position;
            byte blockStartTag = br.ReadByte();     // Control = 1  = CD_START
            ushort blockId = br.ReadUInt16();       // Identifier
            ushort blockLen = br.ReadUInt16();      // Blocklänge -> von CD_START bis CD_ENDE

            try
            {
                // The data block is created before validation so that failing paths can set its
                // Quality. It is added to recordData only at the end, after all checks pass.
                MemographSDataBlock dataBlock = new MemographSDataBlock(blockId)
                {
                    ConfigurationId = 0,
                    DeviceConfiguration = deviceConfig,
                    StartPosition = startPos,
                    File = ((FileStream)br.BaseStream).Name,
                    Length = blockLen
                };
                // A start byte other than 0x01 means the position is not at a block start. The
                // block is reported as damaged.
                if (blockStartTag != 0x01)
                {
                    Logger.Error("Invalid data block start tag.", DeviceAccessCodes.StorageMassDeviceConfigsDamagedError);
                    return dataBlock.Quality = MassStorageQuality.MassStorageDamaged;
                }

                // The checksum is checked over the whole block before any content is decoded.
                if (!this.IsChecksumValid(br, blockLen, startPos))
                {
                    Logger.Error("Invalid data block crc.", DeviceAccessCodes.StorageMassDeviceConfigsDamagedError);
                    return dataBlock.Quality = MassStorageQuality.MassStorageDamaged;
                }

                // A flag byte equal to 254 makes IsStandardTime false. Every value decoded from
                // this block then gets IsHour25 set to true.
                dataBlock.IsStandardTime = br.ReadByte() != 254;
                // Begin is the reference time. Each data set adds its relative seconds to
                // DiffTime, and entries are stamped Begin + DiffTime.
                dataBlock.Begin = this.GetRecordTime(br);

                // DL Blocks
                while (br.BaseStream.Position < startPos + blockLen - 12)
                {
                    // Data sets are read until 12 bytes before the block end. That leaves room for
                    // the trailer: location length, end time, end descriptor, check field and end
                    // tag.
                    var isRecordDataSetValid = this.ReadRecordDataSet(br, dataBlock, (MemographSConfiguration)deviceConfig);
                    // ReadRecordDataSet returns false on an unknown control byte, and it marks
                    // Quality as damaged on a length mismatch. Either one stops the block, and the
                    // block is not added.
                    if (!isRecordDataSetValid || dataBlock.Quality != MassStorageQuality.Ok)
                    {
                        Logger.Error("Key while reading record data set. Position: " + br.BaseStream.Position + " DataBlock Begin: " + dataBlock.StartPosition, DeviceAccessCodes.StorageMassDeviceConfigsDamagedError);
                        return deviceDataDescDamaged = dataBlock.Quality;
                    }
                }

                // The location length is read only to step over it. Its value is not used.
                uint lenLs = br.ReadUInt32();           // Length of location information
                dataBlock.End = this.GetRecordTime(br);
                byte endDescriptor = br.ReadByte();
                ushort checkSum = br.ReadUInt16();
                byte blockEndTag = br.ReadByte();       // Control = 3  = DR_ENDE
                // The trailer must end with tag 0x03, and its 16-bit check field must equal the
                // header's block length. Otherwise the block is damaged.
                if (blockEndTag != 0x03 || checkSum != blockLen)
                {
                    Logger.Error("Invalid data block end tag.", DeviceAccessCodes.StorageMassDeviceConfigsDamagedError);
                    return dataBlock.Quality = MassStorageQuality.MassStorageDamaged;
                }

                recordData.DataBlock.Add(dataBlock);

                // 1 January 1800 marks recordData's range as unset. The first accepted block sets
                // both ends, and later blocks only widen them: an earlier Begin or a later End
                // replaces the current one.
                if (recordData.Begin.CompareTo(new DateTime(1800, 1, 1)) == 0 || recordData.End.CompareTo(dataBlock.End) < 0)
                {
                    recordData.End = dataBlock.End;
                }

                if (recordData.Begin.CompareTo(new DateTime(1800, 1, 1)) == 0 || recordData.Begin.CompareTo(dataBlock.Begin) > 0)
                {
                    recordData.Begin = dataBlock.Begin;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("Exception occured in ParseRecordDataBlock! Position: {0} Block Begin: {1} File: {2}", br.BaseStream.Position, startPos, ((FileStream)br.BaseStream).Name), DeviceAccessCodes.StorageMassDeviceConfigsDamagedError, ex);
                return MassStorageQuality.MassStorageDamaged;
            }
            finally
            {
                // Realigns to the header's length whatever happened above, even after an exception
                // or damage, then lets StepOverUnusedSectorData skip filler after the block.
                br.BaseStream.Position = startPos + blockLen;
                this.StepOverUnusedSectorData(br, blockLen);
            }

            return deviceDataDescDamaged;
        }

        /// <summary>
        /// Names the client type matching this interpreter.
        /// </summary>
        public override Type DeviceClient
        {
            get { return typeof(MemographSClient); }
        }

        /// <summary>
        /// Reads MaxAnalogChannelCount consecutive channel descriptor blocks. Each one becomes an
        /// analog or math channel, or is skipped when its type is off or its in-use word is 0.
        /// Unlike the digital and group readers, a null configuration only logs and returns an
        /// empty list.
        /// </summary>
        private List<IDeviceChannel> GetAnalogChannels(EndianBinaryReader br, MemographSConfiguration config)
        {
            if (config == null)
            {
                Logger.Error("MemographSStorageInterpreter.GetAnalogChannels wrong block identifier!");
                return new List<IDeviceChannel>();
            }

            var channels = new List<IDeviceChannel>(config.MaxAnalogChannelCount);
            // The loop counts descriptor slots, not channels. One descriptor is consumed per
            // iteration whether or not a channel is produced.
            for (ushort i = 0; i < config.MaxAnalogChannelCount; i++)
            {
                // The start of each descriptor is kept so the finally block can jump to its end by
                // its own length, whatever was read.
                long savePos = br.BaseStream.Position;
                DataDesc dataDesc = new DataDesc(br);
                try
                {
                    // A descriptor with another id is skipped. Only its length is used to move on.
                    if (dataDesc.BlockId != CControlChars.ANALOG_CH_DESCR)
                        continue;

                    // The first word is the input type. Only types other than Off have a body
                    // worth reading.
                    RecorderAnalogChannel.AnalogInputType analogInputType = this.GetAnalogChannelType(br.ReadUInt16());
                    if (analogInputType != RecorderAnalogChannel.AnalogInputType.Off)
                    {
                        // A channel whose in-use word is 0 is still read in full but not added to
                        // the list.
                        ushort isUsed = br.ReadUInt16();
                        ushort scaling = 0;
                        // Math and analog channels share the same body layout: reference, 10-byte
                        // name, 6-byte unit, decimal places, four 32-bit range values scaled with
                        // those decimal places, 32-bit filter time, integration word, 6-byte
                        // integration unit, resolution and 12 reserve bytes. Mode starts as
                        // Average until SetAnalogChannelMode applies the group entries.
                        if (analogInputType == RecorderAnalogChannel.AnalogInputType.Math)
                        {
                            MemographSMathChannel mchannel = new MemographSMathChannel()
                            {
                                Activ = true,
                                Number = dataDesc.Number,
                                Mode = RecorderMathChannel.MathChannelMode.Average,
                                ReferenzTemp = br.ReadUInt16(),
                                Name = ReadAnsiString(br, MemographSStorageInterpreter.Len_Channel_Desc).Trim(),
                                Unit = ReadAnsiString(br, 6).Trim(),
                                CommaDigits = scaling = br.ReadUInt16(),
                                LowerScale = GetPointValue(br.ReadInt32(), scaling),
                                UpperScale = GetPointValue(br.ReadInt32(), scaling),
                                LowerZoom = GetPointValue(br.ReadInt32(), scaling),
                                UpperZoom = GetPointValue(br.ReadInt32(), scaling),
                                FilterTime = br.ReadUInt32(),
                                Integration = br.ReadUInt16(),
                                IntegrationDimension = ReadAnsiString(br, 6).Trim(),
                                Resolution = br.ReadUInt16(),
                                DummyS = br.ReadBytes(12)
                            };
                            // Diff, the span between the upper and lower scale, is the factor
                            // ScaleValue uses to map raw readings onto the channel range.
                            mchannel.Diff = mchannel.UpperScale - mchannel.LowerScale;
                            mchannel.IsIntegration = mchannel.Integration > 0;
                            // Only math channels marked in use are added. Their number is the
                            // descriptor number, the same numbering space as analog channels.
                            if (isUsed > 0)
                            {
                                channels.Add(mchannel);
                            }
                        }
                        else
                        {
                            // Same layout as the math branch. InputType keeps the decoded type,
                            // Power for codes 1 and 3.
                            MemographSAnalogChannel achannel = new MemographSAnalogChannel
                            {
                                Activ = true,
                                Number = dataDesc.Number,
                                ChannelMode = RecorderAnalogChannel.AnalogChannelMode.Average,
                                InputType = analogInputType,
                                ReferenzTemp = br.ReadUInt16(),
                                Name = ReadAnsiString(br, MemographSStorageInterpreter.Len_Channel_Desc).Trim(),
                                Unit = ReadAnsiString(br, 6).Trim(),
                                CommaDigits = scaling = br.ReadUInt16(),
                                LowerScale = GetPointValue(br.ReadInt32(), scaling),
                                UpperScale = GetPointValue(br.ReadInt32(), scaling),
                                LowerZoom = GetPointValue(br.ReadInt32(), scaling),
                                UpperZoom = GetPointValue(br.ReadInt32(), scaling),
                                FilterTime = br.ReadUInt32(),
                                Integration = br.ReadUInt16(),
                                IntegrationDimension = ReadAnsiString(br, 6).Trim(),
                                Resolution = br.ReadUInt16(),
                                DummyS = br.ReadBytes(12)
                            };
                            achannel.Diff = achannel.UpperScale - achannel.LowerScale;
                            achannel.IsIntegration = achannel.Integration > 0;
                            if (analogInputType == RecorderAnalogChannel.AnalogInputType.Off)
                            {
                                continue;
                            }

                            // Only analog channels marked in use are added.
                            if (isUsed > 0)
                            {
                                channels.Add(achannel);
                            }
                        }
                    }
                }
                finally
                {
                    // Jumps to the end of this descriptor by its declared length. This runs even
                    // when the id did not match or a branch used continue, so any reserve or
                    // unknown bytes are skipped.
                    br.BaseStream.Position = savePos + dataDesc.BlockLen;
                }
            }

            return channels;
        }

        /// <summary>
        /// Maps the raw input type word: 1 and 3 give Power, 2 gives Math, and 0 or any other value
        /// gives Off.
        /// </summary>
        private RecorderAnalogChannel.AnalogInputType GetAnalogChannelType(ushort typ)
        {
            switch (typ)
            {
                case 0x0001:
                case 0x0003:
                    return RecorderAnalogChannel.AnalogInputType.Power;
                case 0x0002:
                    return RecorderAnalogChannel.AnalogInputType.Math;
                case 0x0000:
                default:
                    return RecorderAnalogChannel.AnalogInputType.Off;
            }
        }

        private RecorderAnalogChannel.AnalogChannelMode GetDefaultAnalogChannelMode(ushort typ)
        {
            return RecorderAnalogChannel.AnalogChannelMode.None;
        }

        /// <summary>
        /// Reads MaxDigitalChannelCount digital descriptor blocks. It keeps every channel whose
        /// mode is not Off and whose type word is not 0. A null configuration throws through
        /// Logger.Fatal.
        /// </summary>
        private List<IDeviceChannel> GetDigitalChannels(EndianBinaryReader br, MemographSConfiguration config)
        {
            if (config == null)
            {
                throw Logger.Fatal(new ArgumentException("GetDigitalChannels basicSettings == null!"));
            }

            var channels = new List<IDeviceChannel>(config.MaxDigitalChannelCount);
            for (var i = 0; i < config.MaxDigitalChannelCount; i++)
            {
                long savePos = br.BaseStream.Position;
                var dataDesc = new DataDesc(br);
                try
                {
                    if (dataDesc.BlockId != CControlChars.DIGITAL_CH_DESCR) { continue; }

                    // Digital channel numbers follow the analog range. For example, with
                    // MaxAnalogChannelCount 20, descriptor number 3 becomes channel 23. The fields
                    // read in order are type, mode, control function, 10-byte name, 6-byte unit,
                    // pulse factor, decimal places, 6-byte off and on texts, two message numbers,
                    // a commit message and 12 reserve bytes.
                    MemographSDigitalChannel digitalChannel = new MemographSDigitalChannel
                    {
                        Activ = true,
                        Number = (ushort)(config.MaxAnalogChannelCount + dataDesc.Number),
                        Typ = br.ReadUInt16(),
                        Mode = this.GetDigitalChannelSignalType(br.ReadUInt16()),
                        ControlFunction = br.ReadUInt16(),
                        Name = ReadAnsiString(br, MemographSStorageInterpreter.Len_Channel_Desc).Trim(),
                        Unit = ReadAnsiString(br, 6).Trim(),
                        PulseFactor = br.ReadInt16(),
                        CommaDigits = br.ReadUInt16(),
                        OffText = ReadAnsiString(br, 6).Trim(),
                        OnText = ReadAnsiString(br, 6).Trim(),
                        Message_0_1 = br.ReadUInt16(),
                        Message_1_0 = br.ReadUInt16(),
                        CommitMessage = br.ReadInt16(),
                        DummyB = br.ReadBytes(12)
                    };
                    // The whole body is read before this check. Skipped channels still leave the
                    // reader at the descriptor's end through the finally block.
                    if (digitalChannel.Mode == RecorderDigitalChannel.DigitalInputTypes.Off
                        || digitalChannel.Typ == 0)
                    {
                        continue;
                    }

                    // On/off-event and control-input channels carry no unit, so the unit text read
                    // from the file is cleared.
                    if (digitalChannel.Mode == RecorderDigitalChannel.DigitalInputTypes.OnOffEvent
                        || digitalChannel.Mode == RecorderDigitalChannel.DigitalInputTypes.ControlInput)
                    {
                        digitalChannel.Unit = string.Empty;
                    }

                    channels.Add(digitalChannel);
                }
                finally
                {
                    // Moves to the next descriptor by this descriptor's length, on every path.
                    br.BaseStream.Position = savePos + dataDesc.BlockLen;
                }
            }

            return channels;
        }

        /// <summary>
        /// Maps the raw digital mode word: 1 control input, 2 pulse counter, 3 on/off event, 4
        /// operating time, 6 event plus operating time. Codes 5, 0 and any other value give Off.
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
                case 0:
                default:
                    return RecorderDigitalChannel.DigitalInputTypes.Off;
            }
        }

        /// <summary>
        /// Reads MaxGroupsCount group descriptors. Each group has three parallel lists of
        /// MaxChannelsPerGroup words: analog channel numbers, analog value ids and digital channel
        /// numbers. Groups are also where analog and math channel modes are set, and once all
        /// groups are read, digital channels not used anywhere are dropped.
        /// </summary>
        private List<MemographSGroup> GetGroups(EndianBinaryReader br, MemographSConfiguration config)
        {
            if (config == null)
            {
                throw Logger.Fatal(new ArgumentException("GetGroups basicSettings == null!"));
            }

            var groups = new List<MemographSGroup>(config.MaxGroupsCount);
            for (ushort i = 0; i < config.MaxGroupsCount; i++)
            {
                long savePos = br.BaseStream.Position;
                DataDesc dataDesc = new DataDesc(br);
                try
                {
                    if (dataDesc.BlockId != CControlChars.GRUPPEN_DESCR)
                    {
                        continue;
                    }

                    // The body is a type word, a 16-byte name, the three lists (2 ×
                    // MaxChannelsPerGroup bytes each), an envelope word and 12 reserve bytes. For
                    // example, MaxChannelsPerGroup 8 gives 2 + 16 + 48 + 2 + 12 = 80 bytes.
                    MemographSGroup pgmGroup = new MemographSGroup
                    {
                        ChannelNumbers = new List<short>(),
                        Number = dataDesc.Number,
                        Typ = br.ReadUInt16(),
                        Name = ReadAnsiString(br, 16).Trim(),
                        A_Channel_Nrs = this.ReadUShortList(br, config.MaxChannelsPerGroup),
                        A_Channel_Ids = this.ReadUShortList(br, config.MaxChannelsPerGroup),
                        D_Channel_Nrs = this.ReadUShortList(br, config.MaxChannelsPerGroup),
                        EnvelopeCurve = br.ReadUInt16(),
                        DummyS = br.ReadBytes(12)
                    };
                    // The unfiltered digital list is copied before entries are removed.
                    // GetDigitalValues relies on its positions, because bit i of the on/off byte
                    // belongs to entry i, including entries that hold 65535.
                    pgmGroup.D_OriginalChannel_Nrs = new List<ushort>(pgmGroup.D_Channel_Nrs);
                    // Entries equal to 65535 are removed from all three working lists. Each list
                    // is filtered on its own.
                    pgmGroup.A_Channel_Nrs.RemoveAll((u) => u == 65535);
                    pgmGroup.A_Channel_Ids.RemoveAll((u) => u == 65535);
                    pgmGroup.D_Channel_Nrs.RemoveAll((u) => u == 65535);
                    // Modes are assigned from this group's entries right away. A channel listed in
                    // several groups ends with the mode of the last entry processed for it.
                    this.SetAnalogChannelMode(config, pgmGroup);

                    // ChannelNumbers lists analog numbers first, then digital numbers as stored in
                    // the group, without the analog offset.
                    foreach (ushort analogChannel in pgmGroup.A_Channel_Nrs)
                    {
                        pgmGroup.ChannelNumbers.Add((short)analogChannel);
                    }

                    foreach (ushort digitalChannel in pgmGroup.D_Channel_Nrs)
                    {
                        pgmGroup.ChannelNumbers.Add((short)digitalChannel);
                    }

                    // A group with no analog or digital entries is dropped. Its descriptor is
                    // still skipped by the finally block.
                    if (pgmGroup.ChannelNumbers.Count == 0)
                    {
                        continue;
                    }

                    groups.Add(pgmGroup);
                }
                finally
                {
                    br.BaseStream.Position = savePos + dataDesc.BlockLen;
                }
            }

            // Runs only once every group is known, because a digital channel counts as used if any
            // group lists it.
            this.RemoveInactivDigitalChannels(config, groups);

            return groups;
        }

        /// <summary>
        /// Marks a digital channel inactive when no group lists it and its mode produces no
        /// reports, then removes all inactive digital channels. Group lists hold raw digital
        /// numbers, so the channel's number minus MaxAnalogChannelCount is compared. For example,
        /// channel 23 with 20 analog channels matches a group entry of 3.
        /// </summary>
        private void RemoveInactivDigitalChannels(MemographSConfiguration config, List<MemographSGroup> groups)
        {
            foreach (var channel in config.Channels)
            {
                var digitalChannel = channel as MemographSDigitalChannel;
                if (digitalChannel == null)
                {
                    continue;
                }

                // Channels in pulse-counter or operating-time modes stay even without a group,
                // because report data sets carry values for them.
                if (!groups.Exists(g => g.D_Channel_Nrs.Exists(d => d == channel.Number - config.MaxAnalogChannelCount))
                    && AreDigitalReportsAvailable(channel) == false)
                {
                    digitalChannel.Activ = false;
                }
            }

            // Removal happens after the loop, because the list cannot be changed while foreach is
            // enumerating it.
            config.Channels.RemoveAll(c => (c is MemographSDigitalChannel) && c.Activ == false);
        }

        /// <summary>
        /// Walks a group's analog entries in order and sets the matching channel's mode from the
        /// value id at the same index. It tests the analog and math channel lists separately, so a
        /// number can match either kind. Each entry assigns the mode afresh, so later entries for
        /// the same channel replace earlier ones.
        /// </summary>
        private void SetAnalogChannelMode(MemographSConfiguration config, MemographSGroup group)
        {
            for (int i = 0; i < group.A_Channel_Nrs.Count; i++)
            {
                ushort channelNr = group.A_Channel_Nrs[i];
                int nextChannelNr = -1;
                if (i + 1 < group.A_Channel_Nrs.Count)
                {
                    nextChannelNr = group.A_Channel_Nrs[i + 1];
                }

                // Only MemographSAnalogChannel instances are matched here. Math channels with the
                // same number are handled just below.
                MemographSAnalogChannel achannel = config.Channels.Find(c => (c is MemographSAnalogChannel) && c.Number == channelNr) as MemographSAnalogChannel;
                if (achannel != null)
                {
                    achannel.ChannelMode = this.GetAnalogChannelMode(group.A_Channel_Ids[i]);
                    // Tests whether this entry and the next name the same channel, with value ids
                    // 2 and 3 in that order. In that case, envelope mode is set for this entry.
                    if (channelNr >= 0 && nextChannelNr >= 0 && channelNr == nextChannelNr && group.A_Channel_Ids[i] == 2 && group.A_Channel_Ids[i + 1] == 3)
                    {
                        achannel.ChannelMode = RecorderAnalogChannel.AnalogChannelMode.EnvelopeCurve;
                    }
                }

                // The same mode assignment for math channels, through GetMathChannelMode.
                MemographSMathChannel mchannel = config.Channels.Find(c => (c is MemographSMathChannel) && c.Number == channelNr) as MemographSMathChannel;
                if (mchannel != null)
                {
                    mchannel.Mode = this.GetMathChannelMode(group.A_Channel_Ids[i]);
                    if (channelNr >= 0 && nextChannelNr >= 0 && channelNr == nextChannelNr && group.A_Channel_Ids[i] == 2 && group.A_Channel_Ids[i + 1] == 3)
                    {
                        mchannel.Mode = RecorderMathChannel.MathChannelMode.Envelope;
                    }
                }
            }
        }

        /// <summary>
        /// Maps a group value id: 0 average, 1 current, 2 min, 3 max. Any other id gives None,
        /// which later makes GetAnalogValues skip the channel and GetAnalogChannelReport return
        /// null.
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
                    return RecorderAnalogChannel.AnalogChannelMode.None;
            }
        }

        /// <summary>
        /// Same mapping for math channels, except that unknown ids give Off instead of None.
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
        /// Reads len consecutive 16-bit words in file order. No filtering is done here.
        /// </summary>
        private List<ushort> ReadUShortList(EndianBinaryReader br, int len)
        {
            List<ushort> items = new List<ushort>();
            for (int i = 0; i < len; i++)
            {
                items.Add(br.ReadUInt16());
            }

            return items;
        }

        /// <summary>
        /// Reads the message text table. The count is the sum of the system, limit and state
        /// message counts, and each text is a fixed 22-byte string. The list index later acts as
        /// the message id in GetSysMessages, so order must be kept.
        /// </summary>
        private List<MemographSMessage> GetMessages(EndianBinaryReader br, MemographSConfiguration config)
        {
            if (config == null)
            {
                throw Logger.Fatal(new ArgumentException("GetGroups basicSettings == null!"));
            }

            // For example, counts of 40, 20 and 10 ask for 70 texts, or 1540 bytes after the
            // descriptor.
            int count = config.SystemMessageCount + config.LimitMessageCount + config.StateMessageCount;
            var messages = new List<MemographSMessage>(count);

            long savePos = br.BaseStream.Position;
            var dataDesc = new DataDesc(br);
            // When the descriptor is not a message block, an empty list is returned. The reader
            // then stays just past that descriptor.
            if (dataDesc.BlockId != CControlChars.MELD_DESCR)
            {
                return messages;
            }

            try
            {
                // Reading stops early once the position passes the block end. The text that
                // crossed the end is still added.
                for (ushort i = 0; i < count; i++)
                {
                    MemographSMessage message = new MemographSMessage
                    {
                        Number = 0,
                        Text = ReadAnsiString(br, Len_Mld_Txt).Trim()
                    };
                    messages.Add(message);
                    if (br.BaseStream.Position > savePos + dataDesc.BlockLen)
                        break;
                }

                return messages;
            }
            finally
            {
                // Jumps to the block end by its declared length, whether the count was reached or
                // not.
                br.BaseStream.Position = savePos + dataDesc.BlockLen;
            }
        }

        /// <summary>
        /// Decodes one data set: a length prefix, a relative timestamp, a run of entries each led
        /// by a control byte, and a trailing copy of the length. It returns false for an unknown
        /// control byte. A trailing length mismatch only marks the block damaged, which
        /// ParseRecordDataBlock then detects. Exceptions are logged and rethrown as
        /// DeviceClientException.
        /// </summary>
        private bool ReadRecordDataSet(EndianBinaryReader br, MemographSDataBlock dataBlock, MemographSConfiguration deviceConfig)
        {
            long dataSetStartPos = br.BaseStream.Position;
            try
            {
                // A non-zero first byte is the whole set length, and the prefix is 1 byte long. A
                // zero byte is followed by a 16-bit length, making the prefix 3 bytes. The trailer
                // mirrors the prefix, so lenDsl is counted twice below.
                dataBlock.LengthDsl = br.ReadByte();
                int dataSetLen = 0;
                int lenDsl = 0;
                if (dataBlock.LengthDsl == 0)
                {
                    dataSetLen = br.ReadUInt16();
                    lenDsl = 3;
                }
                else
                {
                    dataSetLen = dataBlock.LengthDsl;
                    lenDsl = 1;
                }

                int timeStampLen = 0;
                long timeStamp = 0;
                // The relative timestamp has three sizes. A byte of 0x00–0x7F is the seconds
                // itself (1 byte). A byte of 0x80–0xBF supplies 6 high bits followed by one low
                // byte (2 bytes). Any other byte is followed by a 4-byte value (5 bytes). The
                // seconds are added to DiffTime, so timestamps add up across the data sets of a
                // block.
                int b1 = br.ReadByte();
                if (b1 >= 0x00 && b1 <= 0x7F)
                {
                    timeStamp = (b1);
                    timeStampLen = 1;
                }
                else if (b1 >= 0x80 && b1 <= 0xBF)
                {
                    // The two timestamp bytes are assembled as the low half of a big-endian 32-bit
                    // value. For example, 0x81 followed by 0x2C gives 1 × 256 + 44 = 300 seconds
                    // on a little-endian host.
                    byte[] ibytes = new byte[4];
                    ibytes[2] = (byte)(b1 & 63);
                    ibytes[3] = br.ReadByte();
                    timeStamp = BitConverter.ToInt32(ibytes.Reverse(), 0);
                    timeStampLen = 2;
                }
                else
                {
                    // In the long form, the four bytes after the marker byte are reversed before
                    // conversion, so the first byte is the most significant on a little-endian
                    // host.
                    timeStamp = BitConverter.ToInt32(new byte[] { br.ReadByte(), br.ReadByte(), br.ReadByte(), br.ReadByte() }.Reverse(), 0);
                    timeStampLen = 5;
                }

                // Set output
                dataBlock.DiffTime = dataBlock.DiffTime.Add(new TimeSpan(TimeSpan.TicksPerSecond * timeStamp));
                // Content length is the set length minus two length fields and the timestamp. For
                // example, a set length of 20 with 1-byte lengths and a 1-byte timestamp leaves 20
                // − (1 + 1 + 1) = 17 bytes of entries.
                int length = dataSetLen - (lenDsl + lenDsl + timeStampLen);
                // LengthData is the byte budget shared with the entry handlers. Each handler
                // subtracts what it reads, and several stop reading once the budget reaches zero.
                dataBlock.LengthData = length;

                long endPos = br.BaseStream.Position;
                // The loop is bounded by stream position, not by LengthData, so handlers that read
                // more or less than their budget move the end of this loop.
                while (br.BaseStream.Position < (endPos + length))
                {
                    byte dsControlChar = br.ReadByte();
                    dataBlock.LengthData -= 1;
                    // The top two bits (mask 192) choose the entry family. Inside families that
                    // share those bits, the top five bits (mask 248) choose the exact kind.
                    // Handlers take the group number from the low three bits.
                    switch ((MemographSDataBlock.MemographSDataKeys)(byte)(dsControlChar & 192))
                    {
                        case MemographSDataBlock.MemographSDataKeys.Analog:
                            // Within the analog family, the top five bits decide between ordinary
                            // and high-speed group values. Any other combination is an unknown
                            // control byte and fails the set.
                            switch ((MemographSDataBlock.MemographSDataKeys)(byte)(dsControlChar & 248))
                            {
                                case MemographSDataBlock.MemographSDataKeys.Analog:
                                    dataBlock.Values.AddRange(this.GetAnalogValues(br, dsControlChar, dataBlock, deviceConfig));
                                    break;
                                case MemographSDataBlock.MemographSDataKeys.AnalogHighSpeed:
                                    dataBlock.Values.AddRange(this.GetAnalogHighSpeedValues(br, dsControlChar, dataBlock, deviceConfig));
                                    break;
                                default:
                                    dataBlock.Quality = MassStorageQuality.MassStorageDamaged;
                                    Logger.Error("ReadRecordDataSet: Unknown dsControlChar! Position: " + br.BaseStream.Position + " Record data set begin: " + dataSetStartPos, DeviceAccessCodes.StorageMassDeviceConfigsDamagedError);
                                    return false;
                            }

                            break;
                        // Single-channel entries are told apart by the top two bits alone. The
                        // remaining bits hold the channel and group numbers.
                        case MemographSDataBlock.MemographSDataKeys.AnalogSingle:
                            dataBlock.Values.AddRange(this.GetAnalogSingleValues(br, dsControlChar, dataBlock, deviceConfig));
                            break;
                        case MemographSDataBlock.MemographSDataKeys.AnalogSingleHihgSpeed:
                            dataBlock.Values.AddRange(this.GetAnalogSingleHighSpeedValues(br, dsControlChar, dataBlock, deviceConfig));
                            break;
                        default:
                            // The remaining families share their top two bits, so the top five
                            // bits pick reports, text messages, system messages or digital edges.
                            // Anything else fails the set.
                            switch ((MemographSDataBlock.MemographSDataKeys)(byte)(dsControlChar & 248))
                            {
                                case MemographSDataBlock.MemographSDataKeys.ReportValues:
                                    dataBlock.Reports.AddRange(this.GetAnalysisReports(br, dsControlChar, dataBlock, deviceConfig));
                                    break;
                                case MemographSDataBlock.MemographSDataKeys.TextMessage:
                                    // Text messages are matched on the whole control byte. Code 18
                                    // is a full text message; other codes in this family add
                                    // nothing and read no bytes here.
                                    switch (dsControlChar)
                                    {
                                        case 18:
                                            dataBlock.Messages.Add(this.GetTextMessagesType5(br, deviceConfig));
                                            break;
                                        case 20:
                                            dataBlock.Messages.AddRange(this.GetTextMessageInfoBlock(br));
                                            break;
                                    }

                                    break;
                                case MemographSDataBlock.MemographSDataKeys.SysMessage:
                                    dataBlock.Messages.AddRange(this.GetSysMessages(br, dataBlock, deviceConfig));
                                    break;
                                case MemographSDataBlock.MemographSDataKeys.Digital:
                                    dataBlock.Values.AddRange(this.GetDigitalValues(br, dsControlChar, dataBlock, deviceConfig));
                                    break;
                                default:
                                    dataBlock.Quality = MassStorageQuality.MassStorageDamaged;
                                    Logger.Error("ReadRecordDataSet: Unknown dsControlChar! Position: " + br.BaseStream.Position + " Record data set begin: " + dataSetStartPos, DeviceAccessCodes.StorageMassDeviceConfigsDamagedError);
                                    return false;
                            }

                            break;
                    }
                }

                // The trailing length uses the same form as the prefix: a single byte, or for the
                // long form a 16-bit value followed by one extra byte.
                int checkLenDs = 0;
                if (dataBlock.LengthDsl == 0)
                {
                    checkLenDs = br.ReadUInt16();
                    br.ReadByte(); // 0-Byte
                }
                else
                {
                    checkLenDs = br.ReadByte();
                }

                // A mismatch does not stop decoding here. The method still returns true, but the
                // damaged quality makes ParseRecordDataBlock reject the whole block.
                if (checkLenDs != dataSetLen)
                {
                    Logger.Error("ReadRecordDataSet: Invalid length compare! Position: " + br.BaseStream.Position + " Record data set begin: " + dataSetStartPos, DeviceAccessCodes.StorageMassDeviceConfigsDamagedError);
                    dataBlock.Quality = MassStorageQuality.MassStorageDamaged;
                }
            }
            catch (Exception ex)
            {
                // Wraps any read or decode failure in a DeviceClientException.
                // ParseRecordDataBlock catches it and returns MassStorageDamaged.
                Logger.Error(string.Format("Exception occured in ReadRecordDataSet! Position: {0} File: {1}", br.BaseStream.Position, ((FileStream)br.BaseStream).Name), DeviceAccessCodes.StorageMassDeviceConfigsDamagedError, ex);
                throw new DeviceClientException(DeviceAccessCodes.StorageMassDeviceConfigsDamagedError, DeviceAccessCatgories.StorageMassDevices);
            }

            return true;
        }

        /// <summary>
        /// Decodes one group entry by walking the group's analog channel list in order. Each
        /// channel present in the configuration contributes a 2-byte raw value, or 4 bytes in
        /// envelope mode. Channels in None or Off mode consume nothing. The order of the group list
        /// therefore has to match the order of bytes in the file.
        /// </summary>
        private List<IDeviceValue> GetAnalogValues(EndianBinaryReader br, byte controlByte, MemographSDataBlock dataBlock, IDeviceConfiguration deviceConfig)
        {
            // c0 : [MGRA_1]  Messwerte von Record          Analog max. 1-Byte je Kanal von 4 Kanälen in Gruppe1 (Messwert von Kanal 1-4) 
            //             [MGRA_2]                                Analog max. 2-Byte je Kanal von 4 Kanälen in Gruppe1 (Messwert von Kanal 1-4) 
            //             [MGRA_3]                                Analog max. 3-Byte je Kanal von 4 Kanälen in Gruppe1 (Messwert von Kanal 1-4) 
            // c1 : [MGRA_4]                                Analog max. 1-Byte je Kanal von 4 Kanälen von in Gruppe2 (Messwert von Kanal 5-8) 
            //             [MGRA_5]                                Analog max. 2-Byte je Kanal von 4 Kanälen von in Gruppe2 (Messwert von Kanal 5-8) 
            //             [MGRA_6]                                Analog max. 3-Byte je Kanal von 4 Kanälen von in Gruppe2 (Messwert von Kanal 5-8) 
            // c2 : [MGRA_7]                                Analog max. 1-Byte je Kanal von 4 Kanälen in Gruppe3 (Messwert von Kanal 9-12)  
            //             [MGRA_8]                                Analog max. 2-Byte je Kanal von 4 Kanälen in Gruppe3 (Messwert von Kanal 9-12)  
            //             [MGRA_9]                                Analog max. 3-Byte je Kanal von 4 Kanälen in Gruppe3 (Messwert von Kanal 9-12)  
            // c3 : [MGRA_10]                              Analog max. 1-Byte je Kanal von 4 Kanälen in Gruppe4 (Messwert von Kanal 13-16)  
            //             [MGRA_11]                              Analog max. 2-Byte je Kanal von 4 Kanälen in Gruppe4 (Messwert von Kanal 13-16)  
            //             [MGRA_12]                              Analog max. 3-Byte je Kanal von 4 Kanälen in Gruppe4 (Messwert von Kanal 13-16) 
            // c4 : [MGRA_13]                              Analog max. 1-Byte je Kanal von 4 Kanälen in Gruppe5 (Messwert von Kanal 17-20)  
            //             [MGRA_14]                              Analog max. 2-Byte je Kanal von 4 Kanälen in Gruppe5 (Messwert von Kanal 17-20)  
            //             [MGRA_15]                              Analog max. 3-Byte je Kanal von 4 Kanälen in Gruppe5 (Messwert von Kanal 17-20)  

            // Es gibt eine maximale Anzahl von 20 analogen Meßstellen/Kanälen.
            // Es gibt eine maximale Anzahl von Log-/Meßgruppen. 8
            // Der Wert des Ka­nals 1 kann sich event. in verschiedenen Gruppen befinden.

            var channels = new List<IDeviceValue>();
            var config = (MemographSConfiguration)deviceConfig;
            // The low three bits of the control byte are the group number, 0–7.
            var groupNr = (byte)(controlByte & 7);

            // Without a matching group, the entry's bytes cannot be sized. Nothing is read, and
            // the outer loop goes on at the current position.
            var groupConfig = config.Groups.GetGroupById(groupNr);
            if (groupConfig == null)
            {
                Logger.Error("MemographSStorageInterpreter.GetAnalogValues Group not found! Position: " + br.BaseStream.Position);
                return new List<IDeviceValue>();
            }

            foreach (var channelNr in groupConfig.A_Channel_Nrs)
            {
                // Reading stops for the remaining channels once the set's byte budget is used up.
                if (channelNr >= 0 && dataBlock.LengthData > 0)
                {
                    // An analog channel is looked up first. Only when none exists is the same
                    // number looked up among math channels, because both kinds share one
                    // numbering.
                    IDeviceChannel channel = deviceConfig.Channels.GetByTypeAndNr(typeof(MemographSAnalogChannel), (short)channelNr);
                    if (channel != null && channel is MemographSAnalogChannel)
                    {
                        MemographSAnalogChannel achannel = (MemographSAnalogChannel)channel;
                        // Channels in None mode have no bytes in the entry, so skipping them
                        // without reading keeps later channels aligned.
                        if (achannel.ChannelMode == RecorderAnalogChannel.AnalogChannelMode.None)
                        {
                            continue;
                        }

                        byte[] values = new byte[2];
                        // The two raw bytes are kept in values for the state check, and scaled
                        // through ScaleValue with the channel range and the configuration's
                        // BeginRangeNorm.
                        MemographSAnalogValue analogValue = new MemographSAnalogValue
                        {
                            GroupId = groupConfig.Number,
                            IsHighSpeed = false,
                            TimeStamp = dataBlock.Begin.Add(dataBlock.DiffTime),
                            ChannelNr = channel.Number,
                            IsHour25 = dataBlock.IsStandardTime == false,
                            Value = ScaleValue(2, values[0] = br.ReadByte(), values[1] = br.ReadByte(), achannel.LowerScale, achannel.Diff, achannel.Resolution, config.BeginRangeNorm),
                        };
                        // Each 2-byte reading is charged against the set's byte budget.
                        dataBlock.LengthData -= 2;
                        byte[] values2 = null;
                        // Envelope entries carry a second reading. The first becomes MinValue, the
                        // second MaxValue, and Value is set to 0.
                        if (achannel.ChannelMode == RecorderAnalogChannel.AnalogChannelMode.EnvelopeCurve)
                        {
                            values2 = new byte[] { br.ReadByte(), br.ReadByte() };
                            float mvalue = ScaleValue(2, values2[0], values2[1], achannel.LowerScale, achannel.Diff, achannel.Resolution, config.BeginRangeNorm);
                            analogValue.MinValue = analogValue.Value;
                            analogValue.Value = 0f;
                            analogValue.MaxValue = mvalue;
                            dataBlock.LengthData -= 2;
                        }

                        // State comes from the raw bytes, not the scaled value, through the
                        // mode-based GetValueState overload.
                        analogValue.State = this.GetValueState(achannel.ChannelMode, values, values2, config);
                        this.ResetInvalidAnalogValues(analogValue, br);
                        channels.Add(analogValue);
                    }

                    // Reached with channel still null only when no analog channel had this number.
                    if (channel == null)
                    {
                        channel = deviceConfig.Channels.GetByTypeAndNr(typeof(MemographSMathChannel), (short)channelNr);
                    }

                    if (channel != null && channel is MemographSMathChannel)
                    {
                        MemographSMathChannel mchannel = (MemographSMathChannel)channel;
                        // Math channels in Off mode contribute no bytes, matching the analog None
                        // case.
                        if (mchannel.Mode != RecorderMathChannel.MathChannelMode.Off)
                        {
                            byte[] values = new byte[2];
                            MemographSAnalogValue analogValue = new MemographSAnalogValue
                            {
                                GroupId = groupConfig.Number,
                                IsHighSpeed = false,
                                TimeStamp = dataBlock.Begin.Add(dataBlock.DiffTime),
                                ChannelNr = channel.Number,
                                IsHour25 = dataBlock.IsStandardTime == false,
                                Value = ScaleValue(2, values[0] = br.ReadByte(), values[1] = br.ReadByte(), mchannel.LowerScale, mchannel.Diff, mchannel.Resolution, config.BeginRangeNorm),
                            };
                            dataBlock.LengthData -= 2;
                            byte[] values2 = null;
                            if (mchannel.Mode == RecorderMathChannel.MathChannelMode.Envelope)
                            {
                                values2 = new byte[] { br.ReadByte(), br.ReadByte() };
                                float value2 = ScaleValue(2, values2[0], values2[1], mchannel.LowerScale, mchannel.Diff, mchannel.Resolution, config.BeginRangeNorm);
                                analogValue.MinValue = analogValue.Value;
                                analogValue.Value = 0f;
                                analogValue.MaxValue = value2;
                                dataBlock.LengthData -= 2;
                            }

                            analogValue.State = this.GetValueState(mchannel.Mode, values, values2, config);
                            this.ResetInvalidAnalogValues(analogValue, br);
                            channels.Add(analogValue);
                        }
                    }
                }
            }

            return channels;
        }

        /// <summary>
        /// Converts a raw reading into channel units as ((raw − beginRangeNorm) × diff / res) +
        /// scale. With len 1, raw is the first byte. Otherwise raw is big-endian with the top bit
        /// cleared. For example, 0x10, 0x00 gives 4096, and with norm 0, diff 100, res 8192 and
        /// scale 0 the result is 50. Any exception gives NaN.
        /// </summary>
        private float ScaleValue(int len, byte b1, byte b2, float scale, double diff, int res, short beginRangeNorm)
        {
            int value = 0;
            try
            {
                if (len == 1)
                {
                    value = b1;
                }
                else
                {
                    // Addition binds tighter than the AND, so the full 16-bit value is formed
                    // first and then masked to 15 bits. For example, 0x80, 0x05 gives 5.
                    value = ((short)(256 * b1 + b2 & 32767));
                }

                return (float)(((value - beginRangeNorm) * diff) / res) + scale;
            }
            catch (Exception)
            {
            }

            return float.NaN;
        }

        /// <summary>
        /// Steps over a high-speed group entry without producing values. For each group slot that
        /// holds a channel while budget remains, it skips nine 16-bit words (18 bytes) and charges
        /// them to LengthData. The result is always an empty list.
        /// </summary>
        private List<IDeviceValue> GetAnalogHighSpeedValues(EndianBinaryReader br, byte controlByte, RecorderDataBlockBase dataBlock, IDeviceConfiguration deviceConfig)
        {
            var groupNr = (byte)(controlByte & 7);

            for (int cn = 0; cn < ((MemographSConfiguration)deviceConfig).MaxChannelsPerGroup; cn++)
            {
                if (dataBlock.LengthData > 0)
                {
                    var groupConfig = ((MemographSConfiguration)deviceConfig).Groups.GetGroupById(groupNr);
                    // Slots beyond the group's filtered analog list, or a missing group, are
                    // logged and skipped without reading.
                    if (groupConfig == null || groupConfig.A_Channel_Nrs.Count <= cn)
                    {
                        Logger.Warn("MemographSStorageInterpreter.GetAnalogHighSpeedValues can't find the group.");
                        continue;
                    }

                    var channelNr = groupConfig.A_Channel_Nrs[cn];
                    if (channelNr >= 0)
                    {
                        for (int j = 0; j < 9; j++)
                        {
                            br.ReadUInt16();
                            dataBlock.LengthData -= 2;
                        }
                    }
                }
            }

            var channels = new List<IDeviceValue>();

            return channels;
        }

        /// <summary>
        /// Decodes a single-channel entry. The channel number comes from control byte bits 3–5 and
        /// the group number from bits 0–2, so low bits 010101 mean channel 2 in group 5. The entry
        /// always holds 4 bytes: a 2-byte value and a 2-byte check word. All 4 are consumed even
        /// when the channel is unknown or in None mode.
        /// </summary>
        private List<IDeviceValue> GetAnalogSingleValues(EndianBinaryReader br, byte controlByte, MemographSDataBlock dataBlock, IDeviceConfiguration deviceConfig)
        {
            // 11 : [MGRA_16] Analog Wert 3-Byte von Kanal 1-20     Zeitstempel 1-Byte (Sekunden)
            // d0 : [MGRA_17] Analog Wert 2-Byte von Kanal 1-20
            //             [MGRA_18] Analog Wert 3-Byte von Kanal 1-20
            // d8 : [MGRA_19] Analog Wert 2-Byte von Kanal 1-20
            //             [MGRA_20] Analog Wert 3-Byte von Kanal 1-20

            var config = (MemographSConfiguration)deviceConfig;
            var channels = new List<IDeviceValue>();
            var groupNr = (byte)(controlByte & 7);
            var channelNr = (byte)((controlByte & 56) >> 3);

            // Only analog channels are matched here. A math channel with this number counts as not
            // found.
            MemographSAnalogChannel achannel = deviceConfig.Channels.GetByTypeAndNr(typeof(MemographSAnalogChannel), channelNr) as MemographSAnalogChannel;
            if (achannel == null)
            {
                Logger.Error("MemographSStorageInterpreter.GetAnalogSingleValues can't find the channel.");
                // The 4 bytes are skipped so the next control byte is read at the right place.
                br.ReadBytes(4); // value and checksum 2-Byte
                dataBlock.LengthData -= 4;
                return channels;
            }

            if (achannel.ChannelMode != RecorderAnalogChannel.AnalogChannelMode.None)
            {
                byte[] values = new byte[2];
                MemographSAnalogValue analogValue = new MemographSAnalogValue
                {
                    GroupId = groupNr,
                    IsHighSpeed = false,
                    TimeStamp = dataBlock.Begin.Add(dataBlock.DiffTime),
                    ChannelNr = achannel.Number,
                    IsHour25 = dataBlock.IsStandardTime == false,
                    Value = ScaleValue(2, values[0] = br.ReadByte(), values[1] = br.ReadByte(), achannel.LowerScale, achannel.Diff, achannel.Resolution, config.BeginRangeNorm),
                    State = this.GetValueState(achannel.ChannelMode, values, null, config),
                };
                // The check word is read to keep alignment. Its value is not compared.
                br.ReadUInt16(); // checksum 2-Byte
                this.ResetInvalidAnalogValues(analogValue, br);
                channels.Add(analogValue);
                dataBlock.LengthData -= 4;
            }
            else
            {
                br.ReadBytes(4); // value and checksum 2-Byte
                dataBlock.LengthData -= 4;
            }

            return channels;
        }

        /// <summary>
        /// Steps over a single-channel high-speed entry by reading up to nine 16-bit words while
        /// budget remains. No values are returned.
        /// </summary>
        private List<IDeviceValue> GetAnalogSingleHighSpeedValues(EndianBinaryReader br, byte controlByte, MemographSDataBlock dataBlock, IDeviceConfiguration deviceConfig)
        {
            var channelNr = (byte)(controlByte & 56);
            if (channelNr >= 0)
            {
                for (int j = 0; j < 9; j++)
                {
                    if (dataBlock.LengthData > 0)
                    {
                        br.ReadUInt16();
                        dataBlock.LengthData -= 2;
                    }
                }
            }

            return new List<IDeviceValue>();
        }

        /// <summary>
        /// Decodes a report entry. The interval code is the low three bits plus one, followed by
        /// start time, stop time and a 32-bit period in seconds. Interval 5 carries a batch report
        /// first. Intervals 1–5 then carry analog and math reports followed by digital counter
        /// reports, in configuration channel order. Codes 6–8 read nothing more.
        /// </summary>
        private List<IDeviceReport> GetAnalysisReports(EndianBinaryReader br, byte controlByte, MemographSDataBlock dataBlock, IDeviceConfiguration deviceConfig)
        {
            var reports = new List<IDeviceReport>();

            var intervall = (byte)(controlByte & 7);
            intervall += 1; // Report 1-5 
            DateTime start = this.GetRecordTime(br);
            DateTime stop = this.GetRecordTime(br);
            // The period is stored in whole seconds. For example, 86400 gives one day.
            TimeSpan period = new TimeSpan(TimeSpan.TicksPerSecond * br.ReadUInt32());
            var type = this.GetReportType(intervall);

            // MemographSAnalogReport(s) are sent at endtime except batch time intervall! Means we have to read start and enddate!
            MemographSBatchReport batchReport = this.GetBatchReport(br, deviceConfig, type, start, stop, period, (dataBlock.IsStandardTime == false), intervall);
            // After a batch report, intervall is reset to 1 so that the channel reports that
            // follow it in the entry are read as well.
            if (batchReport != null)
            {
                reports.Add(batchReport);
                intervall = 1;      // yes we are done here.. similar to the others, reset to first interval!
            }

            if (intervall >= 1 && intervall <= 4)
            {
                reports.AddRange(this.GetAnalogChannelReports(br, deviceConfig, type, start, stop, period, (dataBlock.IsStandardTime == false)));
                reports.AddRange(this.GetDigitalChannelReports(br, deviceConfig, type, start, stop, period, (dataBlock.IsStandardTime == false)));
            }

            return reports;
        }

        /// <summary>
        /// Reads the batch record that only interval 5 carries. Its layout is text fields of 35,
        /// 35, 22, 22 and 20 bytes, one status byte, an 8-byte double and a 35-byte text, each text
        /// decrypted when value encryption is on. It also makes sure the configuration has a Batch
        /// entry listing every channel number once.
        /// </summary>
        private MemographSBatchReport GetBatchReport(EndianBinaryReader br, IDeviceConfiguration deviceConfig, DeviceReportBase.ReportTypes type, DateTime start, DateTime stop, TimeSpan period, bool isHour25, int intervall)
        {
            // Just intervall 5 (batch time) has string attributes.
            if (type != DeviceReportBase.ReportTypes.External || intervall != 5)
            {
                return null;
            }

            MemographSBatchReport batchReport = new MemographSBatchReport
            {
                Begin = start,
                End = stop,
                Period = period,
                Type = type,
                IsHour25 = isHour25,
                Id = (ushort)deviceConfig.Id,
                StartUserName = ReadAnsiString(br, 35, ((MemographSConfiguration)deviceConfig).IsValueEncryptionActiv).Trim(),
                StopUserName = ReadAnsiString(br, 35, ((MemographSConfiguration)deviceConfig).IsValueEncryptionActiv).Trim(),
                Name = ReadAnsiString(br, Len_Mld_Txt, ((MemographSConfiguration)deviceConfig).IsValueEncryptionActiv).Trim(),
                Description = ReadAnsiString(br, Len_Mld_Txt, ((MemographSConfiguration)deviceConfig).IsValueEncryptionActiv).Trim(),
                Number = ReadAnsiString(br, 20, ((MemographSConfiguration)deviceConfig).IsValueEncryptionActiv).Trim(),
                Status = (byte)(br.ReadByte() & 127), // 0111 1111, mask used to hide the legacy ( useSimplePassword )
                ReserveValue = BitConverter.ToDouble(br.ReadBytes(8), 0),
                ReserveText = ReadAnsiString(br, 35, ((MemographSConfiguration)deviceConfig).IsValueEncryptionActiv).Trim()
            };

            batchReport.IsUnitNotReleased = ((batchReport.Status & 1) == 1);                 // Bit 0: Der Logger gehört nicht zu der zum aktuellen Archiv zugehörenden Anlage(Logger wurde nicht frei geschaltet).
            batchReport.IsLimitFailure = ((batchReport.Status & 2) == 2);                      // Bit 1: Ein Grenzwert wurde überschritten.
            batchReport.IsDeviceError = ((batchReport.Status & 4) == 4);                       // Bit 2: Der Logger hat einen Gerätefehler.
            batchReport.IsPowerFailure = ((batchReport.Status & 8) == 8);                      // Bit 3: Wärend der Batchlaufzeit hat eine Span­nungsunterbrechung stattgefunden.
            batchReport.IsMaintenance = ((batchReport.Status & 16) == 16);                     // Bit 4: Der Wert Grund existiert und gibt den Wartungsgrund an.
            // The batch object is created on first use with the product name as description. Later
            // batch reports reuse it.
            if (((MemographSConfiguration)deviceConfig).Batch == null)
            {
                ((MemographSConfiguration)deviceConfig).Batch = new MemographSBatch { Description = Strings.ProductName };
            }

            // Channel numbers are added only if not already listed, so repeated batch reports do
            // not create duplicates.
            deviceConfig.Channels.ForEach(c =>
            {
                if (!((MemographSConfiguration)deviceConfig).Batch.Channels.Exists(cn => cn == c.Number))
                {
                    ((MemographSConfiguration)deviceConfig).Batch.Channels.Add(c.Number);
                }
            });
            return batchReport;
        }

        /// <summary>
        /// Maps interval codes 1–5 to intermediate, daily, monthly, yearly and external reports.
        /// Any other code gives None.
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
        /// Reads one 8-byte counter per digital channel that has reports, in the order channels
        /// appear in the configuration. The file must hold them in that order.
        /// </summary>
        private List<IDeviceReport> GetDigitalChannelReports(EndianBinaryReader br, IDeviceConfiguration deviceConfig, DeviceReportBase.ReportTypes type, DateTime start, DateTime stop, TimeSpan period, bool isHour25)
        {
            var reports = new List<IDeviceReport>();
            for (ushort k = 0; k < deviceConfig.Channels.Count; k++)
            {
                IDeviceChannel channel = deviceConfig.Channels[k];
                // Only pulse-counter, operating-time and event-plus-operating-time channels carry
                // a counter, so other channels consume no bytes.
                if (this.AreDigitalReportsAvailable(channel) == false)
                {
                    continue;
                }

                MemographSDigitalReport digitalReport = this.GetDigitalChannelReport(br, type, start, stop, period, isHour25, channel);
                if (digitalReport == null)
                {
                    continue;
                }

                // The counter is passed to ResetInvalidDigitalReportValues before being stored.
                this.ResetInvalidDigitalReportValues(digitalReport, br);
                reports.Add(digitalReport);
            }

            return reports;
        }

        /// <summary>
        /// True only for digital channels in pulse-counter, operating-time or
        /// event-plus-operating-time mode. GetGroups also uses this to keep such channels when no
        /// group lists them.
        /// </summary>
        private bool AreDigitalReportsAvailable(IDeviceChannel channel)
        {
            if ((channel is MemographSDigitalChannel) == false)
            {
                return false;
            }

            MemographSDigitalChannel digitalChannel = (MemographSDigitalChannel)channel;
            switch (digitalChannel.Mode)
            {
                case RecorderDigitalChannel.DigitalInputTypes.PulseCounter:
                case RecorderDigitalChannel.DigitalInputTypes.OperationalTime:
                case RecorderDigitalChannel.DigitalInputTypes.EventAndOperationTime:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Reads the channel's 8-byte counter and wraps it with the shared report timing.
        /// </summary>
        private MemographSDigitalReport GetDigitalChannelReport(EndianBinaryReader br, DeviceReportBase.ReportTypes type, DateTime start, DateTime stop, TimeSpan period, bool isHour25, IDeviceChannel channel)
        {
            MemographSDigitalReport digitalReport = new MemographSDigitalReport
            {
                Counter = br.ReadDouble(),
                Period = period,
                ChannelNumber = channel.Number,
                Type = type,
                Begin = start,
                End = stop,
                IsHour25 = isHour25
            };
            
            return digitalReport;
        }

        /// <summary>
        /// Walks all channels in configuration order and reads an analog or math report for each
        /// active one. Digital channels are skipped here and handled afterwards, so the file holds
        /// all analog and math reports before the digital ones.
        /// </summary>
        private List<IDeviceReport> GetAnalogChannelReports(EndianBinaryReader br, IDeviceConfiguration deviceConfig, DeviceReportBase.ReportTypes type, DateTime start, DateTime stop, TimeSpan period, bool isHour25)
        {
            var reports = new List<IDeviceReport>();
            for (ushort k = 0; k < deviceConfig.Channels.Count; k++)
            {
                IDeviceChannel channel = deviceConfig.Channels[k];
                if (channel is MemographSAnalogChannel)
                {
                    MemographSAnalogReport report = this.GetAnalogChannelReport(br, deviceConfig, type, start, stop, period, isHour25, channel);
                    if (report != null)
                    {
                        reports.Add(report);
                    }
                }
                else if (channel is MemographSMathChannel)
                {
                    MemographSAnalogReport report = this.GetMathChannelReport(br, deviceConfig, type, start, stop, period, isHour25, channel);
                    if (report != null)
                    {
                        reports.Add(report);
                    }
                }
            }

            return reports;
        }

        private MemographSWasteWaterReport GetWasteWaterReport(EndianBinaryReader br, DeviceReportBase.ReportTypes type, DateTime start, DateTime stop, TimeSpan period, bool isHour25, IDeviceChannel channel, bool isDataFormatType2, bool isIntegration)
        {
            if (isIntegration && isDataFormatType2)
            {
                return new MemographSWasteWaterReport
                {
                    ChannelNumber = channel.Number,
                    MinValue = br.ReadDouble(),
                    MinTimeStamp = this.GetRecordTime(br),
                    MaxValue = br.ReadDouble(),
                    MaxTimeStamp = this.GetRecordTime(br),
                    Period = period,
                    Type = type,
                    Begin = start,
                    End = stop,
                    IsHour25 = isHour25
                };
            }

            return null;
        }

        private MemographSExternalWaterReport GetExternalWaterReport(EndianBinaryReader br, DeviceReportBase.ReportTypes type, DateTime start, DateTime stop, TimeSpan period, bool isHour25, IDeviceChannel channel, bool isDataFormatType2, bool isIntegration)
        {
            if (isIntegration && isDataFormatType2)
            {
                return new MemographSExternalWaterReport
                {
                    ChannelNumber = channel.Number,
                    Amount = br.ReadDouble(),
                    Period = period,
                    Type = type,
                    Begin = start,
                    End = stop,
                    IsHour25 = isHour25
                };
            }

            return null;
        }

        /// <summary>
        /// Reads min, min time, max, max time and average for an analog channel, plus an 8-byte
        /// counter when integration is on. Channels in None mode read nothing.
        /// </summary>
        private MemographSAnalogReport GetAnalogChannelReport(EndianBinaryReader br, IDeviceConfiguration deviceConfig, DeviceReportBase.ReportTypes type, DateTime start, DateTime stop, TimeSpan period, bool isHour25, IDeviceChannel channel)
        {
            if ((channel is MemographSAnalogChannel) == false || (((MemographSAnalogChannel)channel).ChannelMode == RecorderAnalogChannel.AnalogChannelMode.None))
            {
                return null;
            }

            var config = (MemographSConfiguration)deviceConfig;
            MemographSAnalogChannel achannel = (MemographSAnalogChannel)channel;
            // A resolution above 255 means 2 bytes per reading, otherwise 1. For example, 1000
            // gives 2 bytes and 200 gives 1 byte with a second byte of 0.
            int resolution = achannel.Resolution > 255 ? 2 : 1;
            // Each reading's second byte exists only in the 2-byte form, so the byte order here
            // follows the file layout exactly.
            byte minValue = br.ReadByte();
            byte minValue2 = resolution > 1 ? br.ReadByte() : (byte)0;
            DateTime minTime = this.GetRecordTime(br);
            byte maxValue = br.ReadByte();
            byte maxValue2 = resolution > 1 ? br.ReadByte() : (byte)0;
            DateTime maxTime = this.GetRecordTime(br);
            byte value = br.ReadByte();
            byte value2 = resolution > 1 ? br.ReadByte() : (byte)0;
            MemographSAnalogReport report = new MemographSAnalogReport
            {
                Min = this.ScaleValue(resolution, minValue, minValue2, achannel.LowerScale, achannel.Diff, achannel.Resolution, config.BeginRangeNorm),
                MinTimestamp = minTime,
                Max = this.ScaleValue(resolution, maxValue, maxValue2, achannel.LowerScale, achannel.Diff, achannel.Resolution, config.BeginRangeNorm),
                MaxTimestamp = maxTime,
                ValueType = RecorderDataBlockBase.ValueTypeKeys.AverageValue,
                Average = this.ScaleValue(resolution, value, value2, achannel.LowerScale, achannel.Diff, achannel.Resolution, config.BeginRangeNorm),
                Period = period,
                ChannelNumber = channel.Number,
                Type = type,
                Begin = start,
                End = stop,
                IsHour25 = isHour25,
                ValueState = this.GetValueState(RecorderDataBlockBase.ValueTypeKeys.AverageValue, new byte[] { value, value2 }, null, (MemographSConfiguration)deviceConfig)
            };
            // Counter channels keep none of the read statistics. The values are zeroed and the
            // times set to 1 January 1800.
            if (achannel.ChannelMode == RecorderAnalogChannel.AnalogChannelMode.Counter)
            {
                report.Max = 0f;
                report.Min = 0f;
                report.Average = 0f;
                report.MaxTimestamp = new DateTime(1800, 1, 1);
                report.MinTimestamp = new DateTime(1800, 1, 1);
            }

            // Min and max are marked as present only when IsRecordTimeValid accepts their
            // timestamps.
            if (this.IsRecordTimeValid(report.MinTimestamp))
            {
                report.ValueType |= RecorderDataBlockBase.ValueTypeKeys.MinValue;
            }

            if (this.IsRecordTimeValid(report.MaxTimestamp))
            {
                report.ValueType |= RecorderDataBlockBase.ValueTypeKeys.MaxValue;
            }

            // The counter double follows the statistics only for channels with integration
            // configured, that is, an integration word above 0.
            if (achannel.IsIntegration)
            {
                report.Counter = br.ReadDouble();
            }

            this.ResetInvalidAnalogReportValues(report, br);
            return report;
        }

        private RecorderDataBlockBase.ValueStateKeys GetValueState(RecorderDataBlockBase.ValueTypeKeys t, int maxValue, int minValue, MemographSConfiguration c)
        {
            int valueMax = maxValue | 32767;
            int valueMin = minValue | 32767;

            switch (t)
            {
                case RecorderDataBlockBase.ValueTypeKeys.AverageValue:
                case RecorderDataBlockBase.ValueTypeKeys.InstantValue:
                case RecorderDataBlockBase.ValueTypeKeys.MinValue:
                case RecorderDataBlockBase.ValueTypeKeys.MaxValue:
                    if ((maxValue & 32768) == 32768)
                    {
                        return RecorderDataBlockBase.ValueStateKeys.FailureValue;
                    }

                    if (valueMax == c.UnderRangeLimit)
                    {
                        return RecorderDataBlockBase.ValueStateKeys.BrokenWire;
                    }

                    if (valueMax == c.OverRangeLimit)
                    {
                        return RecorderDataBlockBase.ValueStateKeys.UpperRange;
                    }

                    if (valueMax == c.UnderRangeId || valueMax == c.OverRangeId)
                    {
                        return RecorderDataBlockBase.ValueStateKeys.InvalidValue;
                    }

                    break;
                case RecorderDataBlockBase.ValueTypeKeys.AllSignals:
                    // These are the old ranges marked as legacy!!!    
                    if ((maxValue & 32768) == 32768 || (minValue & 32768) == 32768)
                    {
                        return RecorderDataBlockBase.ValueStateKeys.FailureValue;
                    }

                    if (valueMax == c.UnderRangeLimit || valueMin == c.UnderRangeLimit)
                    {
                        return RecorderDataBlockBase.ValueStateKeys.BrokenWire;
                    }

                    if (valueMax == c.OverRangeLimit || valueMin == c.OverRangeLimit)
                    {
                        return RecorderDataBlockBase.ValueStateKeys.BrokenWire;
                    }

                    if (valueMax == c.UnderRangeId || valueMin == c.UnderRangeId || valueMax == c.OverRangeId || valueMin == c.OverRangeId)
                    {
                        return RecorderDataBlockBase.ValueStateKeys.InvalidValue;
                    }

                    break;
            }

            return RecorderDataBlockBase.ValueStateKeys.Ok;
        }

        /// <summary>
        /// Same layout and rules as the analog report, for math channels. Here Off mode reads
        /// nothing, DigitalCounter mode zeroes the statistics, and no invalid-value reset is
        /// applied.
        /// </summary>
        private MemographSAnalogReport GetMathChannelReport(EndianBinaryReader br, IDeviceConfiguration deviceConfig, DeviceReportBase.ReportTypes type, DateTime start, DateTime stop, TimeSpan period, bool isHour25, IDeviceChannel channel)
        {
            if ((channel is MemographSMathChannel) == false || (((MemographSMathChannel)channel).Mode == RecorderMathChannel.MathChannelMode.Off))
            {
                return null;
            }

            MemographSMathChannel achannel = (MemographSMathChannel)channel;
            var config = (MemographSConfiguration)deviceConfig;
            // Same byte-width rule as for analog reports: resolution above 255 means 2 bytes per
            // reading.
            int resolution = achannel.Resolution > 255 ? 2 : 1;
            byte minValue = br.ReadByte();
            byte minValue2 = resolution > 1 ? br.ReadByte() : (byte)0;
            DateTime minTime = this.GetRecordTime(br);
            byte maxValue = br.ReadByte();
            byte maxValue2 = resolution > 1 ? br.ReadByte() : (byte)0;
            DateTime maxTime = this.GetRecordTime(br);
            byte value = br.ReadByte();
            byte value2 = resolution > 1 ? br.ReadByte() : (byte)0;
            MemographSAnalogReport report = new MemographSAnalogReport
            {
                Min = this.ScaleValue(resolution, minValue, minValue2, achannel.LowerScale, achannel.Diff, achannel.Resolution, config.BeginRangeNorm),
                MinTimestamp = minTime,
                Max = this.ScaleValue(resolution, maxValue, maxValue2, achannel.LowerScale, achannel.Diff, achannel.Resolution, config.BeginRangeNorm),
                MaxTimestamp = maxTime,
                ValueType = RecorderDataBlockBase.ValueTypeKeys.AverageValue,
                Average = this.ScaleValue(resolution, value, value2, achannel.LowerScale, achannel.Diff, achannel.Resolution, config.BeginRangeNorm),
                Period = period,
                ChannelNumber = channel.Number,
                Type = type,
                Begin = start,
                End = stop,
                IsHour25 = isHour25,
                ValueState = this.GetValueState(RecorderDataBlockBase.ValueTypeKeys.AverageValue, new byte[] { value, value2 }, null, (MemographSConfiguration)deviceConfig)
            };
            if (achannel.Mode == RecorderMathChannel.MathChannelMode.DigitalCounter)
            {
                report.Max = 0f;
                report.Min = 0f;
                report.Average = 0f;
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

            // The counter double is present only when integration is configured for the math
            // channel.
            if (achannel.IsIntegration)
            {
                report.Counter = br.ReadDouble();
            }

            return report;
        }

        /// <summary>
        /// Decodes a digital edge entry. It reads one on/off byte and reports bit i for the i-th
        /// entry of the group's unfiltered digital list, for every entry that maps to an active
        /// digital channel.
        /// </summary>
        private List<IDeviceValue> GetDigitalValues(EndianBinaryReader br, byte controlByte, MemographSDataBlock dataBlock, IDeviceConfiguration deviceConfig)
        {
            // dc : [MGRD_1]  2-Byte Wert für die jeweiligen 16 Flanken der digitalen Eingänge
            // dd : [62H] 3-Byte Zeitstempel in Sekunden

            var channels = new List<IDeviceValue>();
            var config = (MemographSConfiguration)deviceConfig;
            // The low three bits of the control byte are the group number.
            var groupNr = (byte)(controlByte & 7);
            var groupConfig = config.Groups.GetGroupById(groupNr);
            if (groupConfig == null)
            {
                Logger.Error("MemographSStorageInterpreter.GetDigitalValues Group not found! Position: " + br.BaseStream.Position);
                return new List<IDeviceValue>();
            }

            var onOff = br.ReadByte();
            // The unfiltered list keeps bit positions aligned even where slots hold 65535.
            for (int i = 0; i < groupConfig.D_OriginalChannel_Nrs.Count; i++)
            {
                var channelNr = groupConfig.D_OriginalChannel_Nrs[i];
                // Slots holding 65535 produce no value, but their bit position is still used up.
                if (channelNr >= ushort.MaxValue)
                {
                    continue;
                }

                // Group lists store raw digital numbers. Adding MaxAnalogChannelCount gives the
                // channel number used in the configuration.
                channelNr += config.MaxAnalogChannelCount;
                MemographSDigitalChannel channel = deviceConfig.Channels.GetByTypeAndNr(typeof(MemographSDigitalChannel), (short)channelNr) as MemographSDigitalChannel;
                if (channel == null || channel.Mode == RecorderDigitalChannel.DigitalInputTypes.Off)
                {
                    continue;
                }

                MemographSDigitalValue digitalValue = new MemographSDigitalValue
                {
                    GroupId = groupConfig.Number,
                    IsHighSpeed = false,
                    TimeStamp = dataBlock.Begin.Add(dataBlock.DiffTime),
                    ChannelNr = channel.Number,
                    IsHour25 = dataBlock.IsStandardTime == false,
                    Value = this.IsBitEnabled(onOff, i)
                };

                channels.Add(digitalValue);
            }

            return channels;
        }

        /// <summary>
        /// Reads a full text message: a record time, a one-byte hour-25 flag, a one-byte category,
        /// then five strings, each preceded by a one-byte length. Object initializers evaluate in
        /// order, so each length byte is read just before its string.
        /// </summary>
        private MemographSTextMessage GetTextMessagesType5(EndianBinaryReader br, MemographSConfiguration config)
        {
            return new MemographSTextMessage
            {
                TimeStamp = this.GetRecordTime(br),
                IsHour25 = br.ReadByte() > 0,
                Category = this.GetTextMessagesCategory(br.ReadByte()),
                Id = 0,
                UserId = ReadAnsiString(br, br.ReadByte(), config.IsValueEncryptionActiv).Trim(),
                UserName = ReadAnsiString(br, br.ReadByte(), config.IsValueEncryptionActiv).Trim(),
                Text = ReadAnsiString(br, br.ReadByte(), config.IsValueEncryptionActiv).Trim(),
                Reference = ReadAnsiString(br, br.ReadByte(), config.IsValueEncryptionActiv).Trim(),
                Reserve = ReadAnsiString(br, br.ReadByte(), config.IsValueEncryptionActiv).Trim()
            };
        }

        private List<IDeviceMessage> GetTextMessageInfoBlock(EndianBinaryReader br)
        {
            List<IDeviceMessage> messages = new List<IDeviceMessage>();

            return messages;
        }

        /// <summary>
        /// Maps the device's category codes 1–10 onto TextEventCategory values. Any other code
        /// gives EvtUnknown.
        /// </summary>
        private ushort GetTextMessagesCategory(short cat)
        {
            switch (cat)
            {
                case 1:
                    return (ushort)TextEventCategory.EvtLoginLogout;
                case 2:
                    return (ushort)TextEventCategory.EvtProductStartStop;
                case 3:
                    return (ushort)TextEventCategory.EvtDigControl;
                case 4:
                    return (ushort)TextEventCategory.EvtExtText;
                case 5:
                    return (ushort)TextEventCategory.EvtText;
                case 6:
                    return (ushort)TextEventCategory.EvtPasswordChange;
                case 7:
                    return (ushort)TextEventCategory.EvtExternalAdjust;
                case 8:
                    return (ushort)TextEventCategory.EvtSetupChanged;
                case 9:
                    return (ushort)TextEventCategory.EvtLimit;
                case 10:
                    return (ushort)TextEventCategory.EvtRearCoverChanged;
                default:
                    return (ushort)TextEventCategory.EvtUnknown;
            }
        }

        /// <summary>
        /// Reads a 16-bit system message id and stamps it with the data set time. Ids 0 and 1 are
        /// categorised as setup changes, all others as limit events.
        /// </summary>
        private List<IDeviceMessage> GetSysMessages(EndianBinaryReader br, MemographSDataBlock dataBlock, IDeviceConfiguration deviceConfig)
        {
            var message = new MemographSTextMessage
            {
                TimeStamp = dataBlock.Begin.Add(dataBlock.DiffTime),
                Id = br.ReadUInt16(),
                Category = (ushort)TextEventCategory.EvtLimit
            };
            if (message.Id == 0 || message.Id == 1)
            {
                message.Category = (ushort)TextEventCategory.EvtSetupChanged;
            }

            // The text comes from the configuration's message table by index. An id beyond the
            // table leaves the text unset.
            if (((MemographSConfiguration)deviceConfig).Messages.Count > message.Id)
            {
                message.Text = ((MemographSConfiguration)deviceConfig).Messages[(int)message.Id].Text;
            }

            return new List<IDeviceMessage> { message };
        }

        /// <summary>
        /// Chooses the value type for an analog channel mode and delegates to the byte-array check.
        /// Envelope mode checks both readings. Modes without a mapping are reported as Ok.
        /// </summary>
        private RecorderDataBlockBase.ValueStateKeys GetValueState(RecorderAnalogChannel.AnalogChannelMode mode, byte[] values, byte[] values2, MemographSConfiguration c)
        {
            switch (mode)
            {
                case RecorderAnalogChannel.AnalogChannelMode.Average:
                    return this.GetValueState(RecorderDataBlockBase.ValueTypeKeys.AverageValue, values, values2, c);
                case RecorderAnalogChannel.AnalogChannelMode.Current:
                    return this.GetValueState(RecorderDataBlockBase.ValueTypeKeys.InstantValue, values, values2, c);
                case RecorderAnalogChannel.AnalogChannelMode.Min:
                    return this.GetValueState(RecorderDataBlockBase.ValueTypeKeys.MinValue, values, values2, c);
                case RecorderAnalogChannel.AnalogChannelMode.Max:
                    return this.GetValueState(RecorderDataBlockBase.ValueTypeKeys.MaxValue, values, values2, c);
                case RecorderAnalogChannel.AnalogChannelMode.EnvelopeCurve:
                    return this.GetValueState(RecorderDataBlockBase.ValueTypeKeys.AllSignals, values, values2, c);
                default:
                    return RecorderDataBlockBase.ValueStateKeys.Ok;
            }
        }

        /// <summary>
        /// Same dispatch for math channel modes. Envelope mode checks both readings, and Off or
        /// other modes are Ok.
        /// </summary>
        private RecorderDataBlockBase.ValueStateKeys GetValueState(RecorderMathChannel.MathChannelMode mode, byte[] values, byte[] values2, MemographSConfiguration c)
        {
            switch (mode)
            {
                case RecorderMathChannel.MathChannelMode.Average:
                    return this.GetValueState(RecorderDataBlockBase.ValueTypeKeys.AverageValue, values, values2, c);
                case RecorderMathChannel.MathChannelMode.Current:
                    return this.GetValueState(RecorderDataBlockBase.ValueTypeKeys.InstantValue, values, values2, c);
                case RecorderMathChannel.MathChannelMode.Min:
                    return this.GetValueState(RecorderDataBlockBase.ValueTypeKeys.MinValue, values, values2, c);
                case RecorderMathChannel.MathChannelMode.Max:
                    return this.GetValueState(RecorderDataBlockBase.ValueTypeKeys.MaxValue, values, values2, c);
                case RecorderMathChannel.MathChannelMode.Envelope:
                    return this.GetValueState(RecorderDataBlockBase.ValueTypeKeys.AllSignals, values, values2, c);
                default:
                    return RecorderDataBlockBase.ValueStateKeys.Ok;
            }
        }

        private RecorderDataBlockBase.ValueStateKeys GetValueState(RecorderDataBlockBase.ValueTypeKeys t, byte[] values, MemographSConfiguration c)
        {
            return this.GetValueState(t, values, null, c);
        }

        /// <summary>
        /// Rebuilds big-endian 16-bit raw readings, clears the top bit and compares them with the
        /// configuration's range and invalid markers. A null array counts as 0.
        /// </summary>
        private RecorderDataBlockBase.ValueStateKeys GetValueState(RecorderDataBlockBase.ValueTypeKeys t, byte[] maxValue, byte[] minValue, MemographSConfiguration c)
        {
            int valueMin = (minValue != null) ? (short)(256 * minValue[0] + minValue[1]) : 0;
            int valueMax = (maxValue != null) ? (short)(256 * maxValue[0] + maxValue[1]) : 0;
            // Masking to 15 bits matches the masking in ScaleValue. For example, 0xFF, 0xFF and
            // 0x7F, 0xFF both become 32767.
            valueMax = valueMax & 32767;
            valueMin = valueMin & 32767;

            switch (t)
            {
                case RecorderDataBlockBase.ValueTypeKeys.AverageValue:
                case RecorderDataBlockBase.ValueTypeKeys.InstantValue:
                case RecorderDataBlockBase.ValueTypeKeys.MinValue:
                case RecorderDataBlockBase.ValueTypeKeys.MaxValue:
                    // For single-reading types, the checks run in a fixed order: under-range id
                    // means broken wire, over-range id means upper range, and either invalid id
                    // means invalid value.
                    if (valueMax == c.UnderRangeId)
                    {
                        return RecorderDataBlockBase.ValueStateKeys.BrokenWire;
                    }

                    if (valueMax == c.OverRangeId)
                    {
                        return RecorderDataBlockBase.ValueStateKeys.UpperRange;
                    }

                    if (valueMax == c.UnderInvalidId || valueMax == c.OverInvalidId)
                    {
                        return RecorderDataBlockBase.ValueStateKeys.InvalidValue;
                    }

                    break;
                // Envelope values check both readings against the range ids before the invalid
                // ids.
                case RecorderDataBlockBase.ValueTypeKeys.AllSignals:
                    // These are the old ranges marked as legacy!!!    
                    if (valueMax == c.UnderRangeId || valueMin == c.UnderRangeId)
                    {
                        return RecorderDataBlockBase.ValueStateKeys.BrokenWire;
                    }

                    if (valueMax == c.OverRangeId || valueMin == c.OverRangeId)
                    {
                        return RecorderDataBlockBase.ValueStateKeys.UpperRange;
                    }

                    if (valueMax == c.UnderInvalidId || valueMin == c.OverInvalidId)
                    {
                        return RecorderDataBlockBase.ValueStateKeys.InvalidValue;
                    }

                    break;
            }

            return RecorderDataBlockBase.ValueStateKeys.Ok;
        }

        /// <summary>
        /// Category numbers stored on decoded text messages. GetTextMessagesCategory maps device
        /// codes into this set, and GetSysMessages uses EvtLimit and EvtSetupChanged.
        /// </summary>
        private enum TextEventCategory : int
        {
            EvtUnknown = 0,
            EvtLimit = 1,
            EvtDigControl = 2,
            EvtSetupChanged = 3,
            EvtPowerOffOn = 4,
            EvtService = 5,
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
            EvtDigital = 22,
            EvtRelais = 21,
        }
    }
}
