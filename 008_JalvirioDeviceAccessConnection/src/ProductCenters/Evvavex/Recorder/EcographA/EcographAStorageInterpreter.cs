/*
 * Reads an Ecograph A recorder's mass-storage file in two stages: the configuration block becomes
 * an EcographAConfiguration holding analog, math and digital channels, groups and message texts,
 * and each data block becomes a list of time-stamped values, reports and system messages.
 * ParseConfiguration walks the descriptor-tagged sub-blocks in a fixed order (general, analog,
 * digital, groups, messages), and each reader jumps to the end of its record using the descriptor
 * length. ParseRecordDataBlock checks the frame of a data block, then calls ReadRecordDataSet
 * repeatedly; it dispatches on control bytes to the value, report and message readers. Those
 * readers find channels and groups in the configuration, so they only work after it has been
 * parsed. Raw counts are turned into engineering values by ScaleValue, and status codes are turned
 * into value states by GetValueState.
 */
using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.Shared.IO;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using static Jalvirio.DeviceAccess.Connection.Shared.DeviceRecordData;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Channels;
using Jalvirio.DeviceAccess.Connection.Shared.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Shared;


namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA
{
    /// <summary>
    /// Supplies the Ecograph A overrides of RecorderStorageInterpreter2: file identification,
    /// configuration parsing, data-block parsing and the client type. The class declares no
    /// instance fields. All parsing state is carried by the reader's stream position, the
    /// configuration object and the data block object passed between the methods.
    /// </summary>
    public sealed class EcographAStorageInterpreter : RecorderStorageInterpreter2
    {
        #region members

        /// <summary>
        /// Fixed byte widths of text fields read with ReadAnsiString. Each read advances the stream
        /// by exactly this many bytes, so a wrong width shifts every field after it in the same
        /// record. Len_Channel_Dim is also used as MaxChannelsPerGroup, so each channel list in a
        /// group record holds six UInt16 entries.
        /// </summary>
        private const int Len_Channel_Desc = 10;
        private const int Len_Channel_Dim = 6;
        private const int Len_KKS_Desc = 13;
        private const int Len_Z_Txt_0_1 = 5;
        private const int Len_Mld_Txt = 22;
        private const int Len_Group_Desc = 18;

        #endregion

        #region public methods

        #region IDeviceInterpreter implementation

        /// <summary>
        /// Identifies the file by reading its program-info string through the base-class helper and
        /// passing it to JalvirioDeviceIdentifier.IsEcographA. Any other recorder type yields
        /// false.
        /// </summary>
        protected override bool IsConfigurationKnown(EndianBinaryReader br)
        {
            String info = this.GetAnsiProgrammInfo(br);
            return JalvirioDeviceIdentifier.IsEcographA(info);
        }
        #endregion

        /// <summary>
        /// Reads the general configuration record field by field in stream order and returns a new
        /// EcographAConfiguration. When readHeader is true, the record's descriptor is consumed
        /// first. ParseConfiguration passes true because it rewinds over the descriptor after
        /// peeking at it. Id is always 0 here, and the group limits are constants rather than file
        /// values.
        /// </summary>
        protected override RecorderBasicConfiguration GetBasicConfiguration(EndianBinaryReader br, ushort configId, bool readHeader)
        {
            if (readHeader == true)
            {
                // The descriptor is read only to move past it; its contents are not used for the
                // general record.
                DataDesc desc = new DataDesc(br);
            }

            // An object initializer assigns properties in textual order, so the order below is the
            // on-disk layout: 8-byte program info, 10-byte version, 8-byte serial number and
            // 20-byte tag, followed by six UInt16 counts, seven 16-bit range markers and 12
            // reserved bytes. Moving one assignment would misread every field after it.
            // MaxGroupsCount is fixed at 1 and MaxChannelsPerGroup at 6, and GetGroups and the
            // high-speed reader rely on both.
            EcographAConfiguration basicConfig = new EcographAConfiguration()
            {
                Id = 0,	// 8 Byte Memo1, kein Identifier
                ProgramInfo = ReadAnsiString(br, 8).Trim(),
                Version = ReadAnsiString(br, Len_Channel_Desc).Trim(),
                SerialNumber = ReadAnsiString(br, 8).Trim(),
                Tag = ReadAnsiString(br, 20).Trim(), //    Len_Dev_Tag  =  20,	{ Calo - Tag }
                MaxAnalogChannelCount = br.ReadUInt16(),
                MaxDigitalChannelCount = br.ReadUInt16(),
                MaxLimitCount = br.ReadUInt16(),
                MaxGroupsCount = 1,
                MaxChannelsPerGroup = Len_Channel_Dim,
                SystemMessageCount = br.ReadUInt16(),
                LimitMessageCount = br.ReadUInt16(),
                StateMessageCount = br.ReadUInt16(),
                BeginRangeNorm = br.ReadInt16(),	// =  0x0000; { Analoge Wertebereich - Untergrenze }
                EndRangeNorm = br.ReadInt16(),	// =  0x0400; { Analoge Wertebereich - Obergrenze }
                UnderRangeLimit = br.ReadInt16(),	// =  0x0000; { Messbereichsunterschreitung }
                OverRangeLimit = br.ReadInt16(),	// =  0x0400; { Messbereichsüberschreitung }
                UnderRangeId = br.ReadInt16(),	// =  0x0000; { ID for Unterschreitung = Drahtbruch }
                OverRangeId = br.ReadUInt16(),	// =  0xFFFF; { ID für Uberschreitung }
                InvalidId = br.ReadInt16(),	// =  0xFFF7
                Dummy = br.ReadBytes(12),	// 12 Byte unbenutzt
            };

            #region 1.	Pr?ung = "magic word".
            if (string.IsNullOrEmpty(basicConfig.ProgramInfo) || basicConfig.ProgramInfo.Length < 2)
            {
                return basicConfig;
            }
            #endregion
            return basicConfig;
        }

        /// <summary>
        /// Parses the complete configuration block. GetConfigBlockLength gives the block's end
        /// position. A loop peeks at each sub-block descriptor, checks it against the id expected
        /// next, and hands it to the matching reader. Returns Ok after the message block, or when
        /// the end position is reached first. Returns MassStorageDamaged when a descriptor arrives
        /// out of order. Any exception is logged with the stream position and rethrown as
        /// DeviceClientException.
        /// </summary>
        protected override MassStorageQuality ParseConfiguration(EndianBinaryReader br, out IDeviceConfiguration config)
        {
            // An empty configuration is assigned first so the out parameter holds an object on
            // every return path. The general block later replaces it with the instance that is
            // actually filled.
            config = new EcographAConfiguration();

            // for logging
            String filename = (br.BaseStream as System.IO.FileStream).Name;
            // -1 means the end position is not yet known. If GetConfigBlockLength throws, the
            // finally block then skips its seek.
            Int64 configBlockEndPos = -1;
            try
            {
                // cfg header
                configBlockEndPos = this.GetConfigBlockLength(br);

                // A small state machine. The general block must come first, and each case sets the
                // id it will accept next. This enforces the order general, analog, digital,
                // groups, messages.
                CControlChars lastReadBlock = CControlChars.ALLGEMEIN_DESCR;

                while (br.BaseStream.Position < configBlockEndPos)
                {
                    // Peeks at the descriptor only to learn its BlockId.
                    DataDesc desc = new DataDesc(br);
                    // Rewinds the four bytes just consumed, because every block reader below reads
                    // its own descriptor again from the same position.
                    br.BaseStream.Seek(-4, System.IO.SeekOrigin.Current);

                    // When the base-class order check rejects the descriptor for the expected
                    // block, the file is logged and reported as damaged, and nothing after it is
                    // interpreted.
                    if (!IsNextBlockEntryValid(desc.BlockId, lastReadBlock))
                    {
                        this.Logger.Error("Configuration file damaged! Skip it... . File: " + filename, DeviceAccessCodes.MassStorageInterpreter);
                        return MassStorageQuality.MassStorageDamaged;
                    }

                    switch (desc.BlockId)
                    {
                        case CControlChars.ALLGEMEIN_DESCR:
                            // Config id 0 and readHeader true are needed because of the rewind
                            // above: the descriptor is still in front of the general record.
                            RecorderBasicConfiguration baseConfig = this.GetBasicConfiguration(br, 0, true);
                            IDeviceConfiguration conf = baseConfig;
                            // From here on, config refers to the instance returned by
                            // GetBasicConfiguration, so the later cases add to the object that
                            // carries the counts read here.
                            config = baseConfig;

                            if (conf == null)
                            {
                                return MassStorageQuality.MassStorageDamaged;
                            }

                            lastReadBlock = CControlChars.ANALOG_CH_DESCR;
                            break;

                        case CControlChars.ANALOG_CH_DESCR:
                            // The number of analog records read is bounded by
                            // MaxAnalogChannelCount from the general block. Analog and math
                            // channels enter config.Channels before any digital channel.
                            config.Channels.AddRange(GetAnalogChannels(br, config as EcographAConfiguration));

                            lastReadBlock = CControlChars.DIGITAL_CH_DESCR;
                            break;

                        case CControlChars.DIGITAL_CH_DESCR:
                            // Digital channels get numbers offset by MaxAnalogChannelCount, so
                            // they do not collide with the analog numbers added just before.
                            config.Channels.AddRange(GetDigitalChannels(br, config as EcographAConfiguration));
                            lastReadBlock = CControlChars.GRUPPEN_DESCR;
                            break;

                        case CControlChars.GRUPPEN_DESCR:
                            (config as EcographAConfiguration).Groups.AddRange(GetGroups(br, config as EcographAConfiguration));
                            lastReadBlock = CControlChars.MELD_DESCR;
                            break;

                        case CControlChars.MELD_DESCR:
                            (config as EcographAConfiguration).Messages.AddRange(GetMessages(br, config as EcographAConfiguration));
                            // The message block is the last one expected. The method returns at
                            // once, and the finally block still moves the stream to the
                            // configuration end.
                            return MassStorageQuality.Ok;
                    }
                }

                // Reached when the stream passes the block end before a message block is seen;
                // this case is still reported as Ok.
                return MassStorageQuality.Ok;
            }
            catch (System.Exception e)
            {
                this.Logger.Error(String.Format("Exception occured in ParseConfiguration! Position: {0} File: {1}", br.BaseStream.Position, filename), DeviceAccessCodes.MassStorageInterpreter, e);
                throw new DeviceClientException(DeviceAccessCodes.MassStorageInterpreter, DeviceAccessCatgories.deviceError);
            }
            finally
            {
                // Seeks only when a positive end position was found and lies inside the stream.
                // Record-data parsing then starts right after the configuration, even if a reader
                // stopped early or overran.
                if (configBlockEndPos > 0 && br.BaseStream.Length > configBlockEndPos)
                {
                    br.Seek((Int32)configBlockEndPos, System.IO.SeekOrigin.Begin);
                }
            }
        }

        /// <summary>
        /// Parses one data block. The header is a start tag (0x01), a UInt16 id and a UInt16 length
        /// counted from the start tag. The body is a time flag byte, a begin timestamp and a series
        /// of data sets. The trailer is 4 skipped bytes, an end timestamp, one byte, the repeated
        /// length and an end tag (0x03). A block is added to recordData only if every check passes,
        /// and the record's time span is then widened. Any failure returns MassStorageDamaged.
        /// </summary>
        protected override MassStorageQuality ParseRecordDataBlock(EndianBinaryReader br, DateTime startTime, DateTime stopTime, MassStorageDeviceRecordData recordData, IDeviceConfiguration deviceConfig)
        {
            MassStorageQuality quality = MassStorageQuality.Ok;
            // begin is the offset of the start tag. The data-set loop bound, the final seek and
            // the checksum call are all measured from it.
            Int64 begin = br.BaseStream.Position;

            // The three header fields are read outside the try, so an exception here is not caught
            // or logged by this method.
            Byte startTag = br.ReadByte();
            UInt16 id = br.ReadUInt16();
            UInt16 length = br.ReadUInt16();

            try
            {
                // The block object is created before validation so its Quality can be marked. A
                // rejected block is never added to recordData.DataBlock.
                EcographADataBlock dataBlock = new EcographADataBlock(id)
                {
                    ConfigurationId = 0,
                    DeviceConfiguration = deviceConfig,
                    StartPosition = begin,
                    File = (br.BaseStream as System.IO.FileStream).Name,
                    Length = length,
                };

                if (startTag != 0x01)
                {
                    this.Logger.Error("Invalid data block start tag.", DeviceAccessCodes.MassStorageInterpreter);
                    dataBlock.Quality = MassStorageQuality.MassStorageDamaged;

                    return MassStorageQuality.MassStorageDamaged;
                }

                // The block is rejected by the base-class checksum test before any of its content
                // is interpreted.
                if (IsChecksumValid(br, length, begin) == false)
                {
                    this.Logger.Error("Invalid data block crc.", DeviceAccessCodes.MassStorageInterpreter);
                    dataBlock.Quality = MassStorageQuality.MassStorageDamaged;
                    
                    return MassStorageQuality.MassStorageDamaged;
                }

                // A flag byte of 0xFE marks the block as not standard time, and every value and
                // report from it then gets IsHour25 true. Every other byte value counts as
                // standard time.
                dataBlock.IsStandardTime = br.ReadByte() != 0xFE;

                // begin time stamp
                dataBlock.Begin = GetRecordTime(br);

                // Data sets are read until the position comes within 12 bytes of the block end.
                // Those last 12 bytes are left for the trailer read after the loop.
                while (br.BaseStream.Position < (begin + (Int64)length - 12))
                {
                    // Each data set advances dataBlock.DiffTime, so the sets must be read in file
                    // order for their timestamps to be right.
                    bool readOk = ReadRecordDataSet(br, dataBlock, deviceConfig as EcographAConfiguration);

                    // Stops at the first data set that fails or that marks the block damaged. A
                    // trailing-length mismatch in ReadRecordDataSet returns true but sets Quality,
                    // so it also ends the block here.
                    if (readOk == false || dataBlock.Quality != MassStorageQuality.Ok)
                    {
                        this.Logger.Error("Key while reading record data set. Position: " + br.BaseStream.Position + " DataBlock Begin: " + dataBlock.StartPosition, DeviceAccessCodes.MassStorageInterpreter);

                        return dataBlock.Quality;
                    }
                }

                // time stamp at the end
                br.ReadUInt32();
                // The end timestamp follows the four bytes skipped on the line above.
                dataBlock.End = GetRecordTime(br);

                br.ReadByte();
                UInt16 endLength = br.ReadUInt16();
                byte endTag = br.ReadByte();

                // The trailer repeats the header length. A different length or an end tag other
                // than 0x03 means the block boundaries are wrong, and the block is rejected.
                if (endTag != 0x03 || endLength != length)
                {
                    this.Logger.Error("Invalid data block end tag.", DeviceAccessCodes.MassStorageInterpreter);
                    dataBlock.Quality = MassStorageQuality.MassStorageDamaged;

                    return MassStorageQuality.MassStorageDamaged;
                }

                recordData.DataBlock.Add(dataBlock);

                // 1800-01-01 marks an unset recordData.Begin. While it is unset, this block
                // supplies both Begin and End. After that, End only moves later and Begin only
                // moves earlier. Example: a record spanning 10:00 to 11:00 plus a block from 10:30
                // to 11:30 becomes 10:00 to 11:30.
                if (recordData.Begin.CompareTo(new DateTime(1800, 1, 1)) == 0 ||
                    (recordData.End.CompareTo(dataBlock.End) < 0))
                {
                    recordData.End = dataBlock.End;
                }
                if (recordData.Begin.CompareTo(new DateTime(1800, 1, 1)) == 0 ||
                     recordData.Begin.CompareTo(dataBlock.Begin) > 0)
                {
                    recordData.Begin = dataBlock.Begin;
                }
            }
            catch (System.Exception e)
            {
                this.Logger.Error(String.Format("Exception occured in ParseRecordDataBlock! Position: {0} Block Begin: {1} File: {2}", br.BaseStream.Position, begin, (br.BaseStream as System.IO.FileStream).Name), DeviceAccessCodes.MassStorageInterpreter, e);
                // Exceptions are turned into a damaged result instead of propagating. This
                // includes the DeviceClientException rethrown by ReadRecordDataSet, so the caller
                // can go on to the next block.
                return MassStorageQuality.MassStorageDamaged;
            }
            finally
            {
                // The finally block runs on every return path above, so the stream always ends at
                // begin + length. StepOverUnusedSectorData then skips the padding after the block,
                // and the next call starts at the following block even after a failure.
                br.BaseStream.Position = begin + length;
                this.StepOverUnusedSectorData(br, length);
            }

            return quality;
        }

        /// <summary>
        /// The client type associated with this interpreter.
        /// </summary>
        public override Type DeviceClient
        {
            get { return typeof(EcographAClient); }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Reads MaxAnalogChannelCount channel records, each with its own descriptor. Records with
        /// another block id, an Off input type or a zero active flag are not returned. Input type
        /// Power becomes an EcographAAnalogChannel and type Math an EcographAMathChannel, both
        /// numbered by the descriptor. The mode set here is a default; SetAnalogChannelMode
        /// replaces it from the group data.
        /// </summary>
        private List<IDeviceChannel> GetAnalogChannels(EndianBinaryReader br, EcographAConfiguration config)
        {
            // The configuration is null when the caller's object is not an EcographAConfiguration.
            // An empty list is returned, and the caller adds no channels.
            if (config == null)
            {
                Logger.Error("EcographAStorageInterpreter.GetAnalogChannels wrong block identifier!");
                return new List<IDeviceChannel>();
            }

            List<IDeviceChannel> channels = new List<IDeviceChannel>(config.MaxAnalogChannelCount);

            for (ushort i = 0; i < config.MaxAnalogChannelCount; i++)
            {
                // The record start is saved so the finally block can jump to blockBegin +
                // BlockLen. The next record is then found by the descriptor length, whatever
                // number of fields was actually read.
                Int64 blockBegin = br.BaseStream.Position;
                DataDesc desc = new DataDesc(br);

                try
                {
                    if (desc.BlockId != CControlChars.ANALOG_CH_DESCR)
                    {
                        // A continue inside try still runs the finally block, so skipped records
                        // still advance the stream by their full length.
                        continue;
                    }

                    RecorderAnalogChannel.AnalogInputType inputType = this.GetAnalogChannelType(br.ReadUInt16());

                    if (inputType == RecorderAnalogChannel.AnalogInputType.Off)
                    {
                        continue;
                    }

                    // Name, unit, comma digits and the active flag are common to both channel
                    // kinds and come before the kind-specific remainder of the record.
                    String channelName = ReadAnsiString(br, Len_Channel_Desc).Trim(); // 10
                    String dimension = ReadAnsiString(br, Len_Channel_Dim).Trim(); // 6
                    UInt16 commaDigits = br.ReadUInt16();
                    UInt16 isActiv = br.ReadUInt16();

                    if (inputType == RecorderAnalogChannel.AnalogInputType.Math)
                    {
                        // The math record has the same field layout as the analog record below.
                        // GetPointValue applies commaDigits to each Int32 scale and zoom limit,
                        // and the 12 reserved bytes close the record.
                        EcographAMathChannel mathChannel = new EcographAMathChannel()
                        {
                            Activ = true,
                            Number = desc.Number,
                            Mode = RecorderMathChannel.MathChannelMode.Average,
                            Name = channelName,
                            Unit = dimension,
                            CommaDigits = commaDigits,
                            ReferenzTemp = br.ReadUInt16(),
                            KKS_Description = ReadAnsiString(br, Len_KKS_Desc + 1), // 14
                            LowerScale = this.GetPointValue(br.ReadInt32(), commaDigits),
                            UpperScale = this.GetPointValue(br.ReadInt32(), commaDigits),
                            LowerZoom = this.GetPointValue(br.ReadInt32(), commaDigits),
                            UpperZoom = this.GetPointValue(br.ReadInt32(), commaDigits),
                            FilterTime = br.ReadUInt32(),
                            Resolution = br.ReadUInt16(),
                            Integration = br.ReadUInt16(),
                            IntegrationDimension = ReadAnsiString(br, Len_Channel_Dim).Trim(),
                            DummyS = br.ReadBytes(12),      // 12 lpReserved
                        };

                        // Diff is the scale span that ScaleValue multiplies by; for example,
                        // LowerScale 0 and UpperScale 100 give Diff 100. IsIntegration is true
                        // whenever Integration is nonzero, and the report readers then expect an
                        // extra 8-byte counter for the channel.
                        mathChannel.Diff = mathChannel.UpperScale - mathChannel.LowerScale;
                        mathChannel.IsIntegration = mathChannel.Integration > 0;

                        if (isActiv > 0)
                        {
                            channels.Add(mathChannel);
                        }
                    }
                    else
                    {
                        EcographAAnalogChannel analogChannel = new EcographAAnalogChannel()
                        {
                            Activ = true,
                            Number = desc.Number,
                            ChannelMode = RecorderAnalogChannel.AnalogChannelMode.Average,
                            Name = channelName,
                            Unit = dimension,
                            CommaDigits = commaDigits,
                            ReferenzTemp = br.ReadUInt16(),
                            KKS_Description = ReadAnsiString(br, Len_KKS_Desc + 1), // 14
                            LowerScale = this.GetPointValue(br.ReadInt32(), commaDigits),
                            UpperScale = this.GetPointValue(br.ReadInt32(), commaDigits),
                            LowerZoom = this.GetPointValue(br.ReadInt32(), commaDigits),
                            UpperZoom = this.GetPointValue(br.ReadInt32(), commaDigits),
                            FilterTime = br.ReadUInt32(),
                            Resolution = br.ReadUInt16(),
                            Integration = br.ReadUInt16(),
                            IntegrationDimension = ReadAnsiString(br, Len_Channel_Dim).Trim(),
                            DummyS = br.ReadBytes(12),      // 12 lpReserved
                        };

                        // Same derivation as for math channels: Diff is the scale span used by
                        // ScaleValue, and a nonzero Integration turns on the extra report counter.
                        analogChannel.Diff = analogChannel.UpperScale - analogChannel.LowerScale;
                        analogChannel.IsIntegration = analogChannel.Integration > 0;

                        // Only Power inputs with a nonzero active flag are kept; any other type
                        // leaves the built channel unused.
                        switch (inputType)
                        {
                            // Leistungseingang
                            case RecorderAnalogChannel.AnalogInputType.Power:
                                if (isActiv > 0)
                                {
                                    channels.Add(analogChannel);
                                }
                                break;
                        }
                    }
                }
                finally
                {
                    br.BaseStream.Position = blockBegin + desc.BlockLen;
                }
            }

            return channels;
        }

        /// <summary>
        /// Maps the raw input-type word to a channel kind: 1 and 3 become Power, 2 becomes Math,
        /// and every other value becomes Off, which GetAnalogChannels drops.
        /// </summary>
        private RecorderAnalogChannel.AnalogInputType GetAnalogChannelType(UInt16 typ)
        {
            switch(typ)
            {
                case 0x0001:
                case 0x0003:
                    return RecorderAnalogChannel.AnalogInputType.Power;

                case 0x0002:
                    return RecorderAnalogChannel.AnalogInputType.Math;

                default:
                    return RecorderAnalogChannel.AnalogInputType.Off;
            }
        }

        /// <summary>
        /// Reads MaxDigitalChannelCount digital records, each positioned by its descriptor length.
        /// Channel numbers follow the analog range: for example, with 6 analog channels, descriptor
        /// number 2 becomes channel 8. Records whose signal mode is Off or whose Typ is 0 are
        /// dropped. A null configuration is passed to Logger.Fatal and the result is thrown.
        /// </summary>
        private List<IDeviceChannel> GetDigitalChannels(EndianBinaryReader br, EcographAConfiguration config)
        {
            if (config == null)
            {
                throw this.Logger.Fatal(new System.ArgumentException("GetDigitalChannels basicSettings == null!"));
            }

            List<IDeviceChannel> channels = new List<IDeviceChannel>(config.MaxDigitalChannelCount);

            for (ushort i = 0; i < config.MaxDigitalChannelCount; i++)
            {
                // dig kanal

                Int64 blockBegin = br.BaseStream.Position;
                DataDesc desc = new DataDesc(br);

                try
                {
                    if (desc.BlockId != CControlChars.DIGITAL_CH_DESCR)
                    {
                        continue;
                    }

                    // Initializer order is the record layout: type, 10-byte name, 14-byte tag
                    // text, mode word, control function, 6-byte unit, pulse factor, comma digits,
                    // the two 6-byte state texts, the two message numbers, the commit message and
                    // 12 reserved bytes.
                    EcographADigitalChannel digitalChannel = new EcographADigitalChannel()
                    {
                        Activ = true,
                        Number = (ushort)(config.MaxAnalogChannelCount + desc.Number),
                        Typ = br.ReadUInt16(),
                        Name = this.ReadAnsiString(br, Len_Channel_Desc).Trim(), // 10
                        KKS_Description = this.ReadAnsiString(br, Len_KKS_Desc + 1).Trim(), // 14
                        Mode = GetDigitalChannelSignalType(br.ReadUInt16()),
                        ControlFunction = br.ReadUInt16(),
                        Unit = this.ReadAnsiString(br, Len_Channel_Dim).Trim(), // 6
                        PulseFactor = br.ReadInt16(),
                        CommaDigits = br.ReadUInt16(),
                        OffText = this.ReadAnsiString(br, Len_Channel_Dim).Trim(), // 6
                        OnText = this.ReadAnsiString(br, Len_Channel_Dim).Trim(), // 6
                        Message_0_1 = br.ReadUInt16(),
                        Message_1_0 = br.ReadUInt16(),
                        CommitMessage = br.ReadInt16(),
                        DummyB = br.ReadBytes(12),
                    };

                    // The record is read completely before this test, but the finally block
                    // positions the stream from the descriptor anyway.
                    if (digitalChannel.Mode == RecorderDigitalChannel.DigitalInputTypes.Off ||
                        digitalChannel.Typ == 0)
                    {
                        continue;
                    }

                    if (digitalChannel.Mode == RecorderDigitalChannel.DigitalInputTypes.OnOffEvent
                        || digitalChannel.Mode == RecorderDigitalChannel.DigitalInputTypes.ControlInput)
                    {
                        // For event and control inputs the unit text read from the file is
                        // replaced by an empty string.
                        digitalChannel.Unit = String.Empty;
                    }
                    
                    channels.Add(digitalChannel);
                }
                finally
                {
                    br.BaseStream.Position = blockBegin + desc.BlockLen;
                }
            }

            return channels;
        }

        /// <summary>
        /// Maps the raw signal-type word 1 to 5 to the digital input kinds. Any other value becomes
        /// Off, and GetDigitalChannels drops those channels.
        /// </summary>
        private RecorderDigitalChannel.DigitalInputTypes GetDigitalChannelSignalType(UInt16 typ)
        {
            switch(typ)
            {
                case 0x0001:
                    return RecorderDigitalChannel.DigitalInputTypes.OnOffEvent;

                case 0x0002:
                    return RecorderDigitalChannel.DigitalInputTypes.ControlInput;

                case 0x0003:
                    return RecorderDigitalChannel.DigitalInputTypes.PulseCounter;

                case 0x0004:
                    return RecorderDigitalChannel.DigitalInputTypes.OperationalTime;

                case 0x0005:
                    return RecorderDigitalChannel.DigitalInputTypes.EventAndOperationTime;

                default:
                    return RecorderDigitalChannel.DigitalInputTypes.Off;
            }
        }

        /// <summary>
        /// Reads MaxGroupsCount group records, which is 1. Each record holds three lists of
        /// MaxChannelsPerGroup UInt16 entries: analog channel numbers, analog mode ids and digital
        /// channel numbers. An entry of 0xFFFF means an unused slot. The method uses the lists to
        /// set channel modes and to fill ChannelNumbers. Groups without any channel are dropped,
        /// and digital channels that nothing refers to are removed afterwards.
        /// </summary>
        private List<EcographAGroup> GetGroups(EndianBinaryReader br, EcographAConfiguration config)
        {
            if (config == null)
            {
                throw this.Logger.Fatal(new System.ArgumentException("GetGroups basicSettings == null!"));
            }

            List<EcographAGroup> groups = new List<EcographAGroup>(config.MaxGroupsCount);

            for (ushort i = 0; i < config.MaxGroupsCount; i++)
            {
                // Gruppen

                Int64 blockBegin = br.BaseStream.Position;
                DataDesc desc = new DataDesc(br);

                try
                {
                    if (desc.BlockId != CControlChars.GRUPPEN_DESCR)
                    {
                        continue;
                    }

                    EcographAGroup group = new EcographAGroup()
                    {
                        ChannelNumbers = new List<short>(),
                        Number = desc.Number,
                        Typ = br.ReadUInt16(),
                        Name = this.ReadAnsiString(br, Len_Group_Desc).Trim(),// 18
                        A_Channel_Nrs = this.ReadUShortList(br, config.MaxChannelsPerGroup),
                        A_Channel_Ids = this.ReadUShortList(br, config.MaxChannelsPerGroup),
                        D_Channel_Nrs = this.ReadUShortList(br, config.MaxChannelsPerGroup),
                        EnvelopeCurve = br.ReadUInt16(),// lLload;
                        DummyS = br.ReadBytes(12), // 12 lpReserved;
                    };

                    // The digital list is copied before 0xFFFF entries are removed.
                    // GetDigitalValues maps bit i of the value byte to slot i, so it needs the
                    // unfiltered positions.
                    group.D_OriginalChannel_Nrs = new List<ushort>(group.D_Channel_Nrs);

                    // nicht vorhanden channel ids entfernen
                    group.A_Channel_Nrs.RemoveAll(u => u == 0xffff);
                    group.A_Channel_Ids.RemoveAll(u => u == 0xffff);
                    group.D_Channel_Nrs.RemoveAll(u => u == 0xffff);

                    // Analogkanalmode setzen
                    this.SetAnalogChannelMode(config, group);

                    // Kanaele in die Gruppe aufnehmen
                    foreach (ushort nr in group.A_Channel_Nrs)
                    {
                        // ChannelNumbers lists analog numbers first, then the raw digital slot
                        // numbers. The digital ones do not include the MaxAnalogChannelCount
                        // offset that digital channel objects carry.
                        group.ChannelNumbers.Add((short)nr);
                    }

                    foreach (ushort nr in group.D_Channel_Nrs)
                    {
                        group.ChannelNumbers.Add((short)nr);
                    }

                    if (group.ChannelNumbers.Count == 0)
                    {
                        // A group with no channels is not added. Because this continue is inside
                        // the try, the finally block still skips the record.
                        continue;
                    }

                    groups.Add(group);
                }
                finally
                {
                    br.BaseStream.Position = blockBegin + desc.BlockLen;
                }
            }

            // Runs only after all groups are known, because a digital channel is kept only if some
            // group lists it.
            this.RemoveInactivDigitalChannels(config, groups);

            return groups;
        }

        /// <summary>
        /// Drops digital channels that no group lists and whose mode produces no reports. A
        /// channel's raw group number is its Number minus MaxAnalogChannelCount. Example: with 6
        /// analog channels, channel 8 is kept if any group's filtered digital list contains 2, or
        /// if its mode is a pulse counter or an operating-time kind. Marked channels are removed
        /// from config.Channels at the end.
        /// </summary>
        private void RemoveInactivDigitalChannels(EcographAConfiguration config, List<EcographAGroup> groups)
        {
            foreach (IDeviceChannel channel in config.Channels)
            {
                EcographADigitalChannel digitchannel = channel as EcographADigitalChannel;

                if (digitchannel == null)
                    continue;

                if (groups.Exists(g => { return g.D_Channel_Nrs.Exists(d => { return d == channel.Number - config.MaxAnalogChannelCount; }); }) == false
                    && this.AreDigitalReportsAvailable(channel) == false)
                {
                    digitchannel.Activ = false; // verst das Geraet fehlt total
                }
            }
            // Removal happens after the loop because config.Channels is enumerated above and
            // cannot be changed while that enumeration runs.
            config.Channels.RemoveAll(c => { return c is EcographADigitalChannel && c.Activ == false; });
        }

        /// <summary>
        /// For each slot of the group's analog list, finds the channel with that number and sets
        /// its mode from the mode id in the same slot. Analog and math channels use separate
        /// mappings. When a slot and the next slot name the same channel with ids 2 and 3 (min,
        /// then max), the mode set from the first slot of that pair becomes the envelope mode.
        /// </summary>
        private void SetAnalogChannelMode(EcographAConfiguration config, EcographAGroup group)
        {
            // nur echte analogkanaele abarbeiten
            for (int i = 0; i < group.A_Channel_Nrs.Count; i++)
            {
                ushort channelNr = group.A_Channel_Nrs[i];

                // -1 marks that there is no next slot, so the pair test cannot match on the last
                // entry.
                int nextNr = -1;
                if (i + 1 < group.A_Channel_Nrs.Count)
                {
                    nextNr = group.A_Channel_Nrs[i + 1];
                }

                // An analog channel and a math channel may both be looked up for the same number.
                // The two are set independently.
                EcographAAnalogChannel analogChannel = config.Channels.Find((IDeviceChannel c) => { return c is EcographAAnalogChannel && c.Number == channelNr; }) as EcographAAnalogChannel;

                if (analogChannel != null)
                {
                    analogChannel.ChannelMode = GetAnalogChannelMode(group.A_Channel_Ids[i]);

                    if (channelNr >= 0 && nextNr >= 0 && channelNr == nextNr
                        && group.A_Channel_Ids[i] == 2 && group.A_Channel_Ids[i + 1] == 3)
                    {
                        analogChannel.ChannelMode = RecorderAnalogChannel.AnalogChannelMode.EnvelopeCurve;
                    }
                }

                EcographAMathChannel mathChannel = config.Channels.Find((IDeviceChannel c) => { return c is EcographAMathChannel && c.Number == channelNr; }) as EcographAMathChannel;

                if (mathChannel != null)
                {
                    mathChannel.Mode = GetMathChannelMode(group.A_Channel_Ids[i]);

                    if (channelNr >= 0 && nextNr >= 0 && channelNr == nextNr
                        && group.A_Channel_Ids[i] == 2 && group.A_Channel_Ids[i + 1] == 3)
                    {
                        mathChannel.Mode = RecorderMathChannel.MathChannelMode.Envelope;
                    }
                }
            }
        }

        /// <summary>
        /// Maps a group mode id to an analog channel mode: 0 average, 1 current value, 2 min, 3
        /// max, 4 envelope, and anything else None. Channels in mode None yield no values or
        /// reports.
        /// </summary>
        private RecorderAnalogChannel.AnalogChannelMode GetAnalogChannelMode(UInt16 mode)
        {
            switch(mode)
            {
                case 0: // Mittelwert
                    return RecorderAnalogChannel.AnalogChannelMode.Average;

                case 1:  // LW
                    return RecorderAnalogChannel.AnalogChannelMode.Current;

                case 2:  // Min/Max
                    return RecorderAnalogChannel.AnalogChannelMode.Min;

                case 3:
                    return RecorderAnalogChannel.AnalogChannelMode.Max;

                case 4: // H?llkurve
                    return RecorderAnalogChannel.AnalogChannelMode.EnvelopeCurve;

                default:
                    return RecorderAnalogChannel.AnalogChannelMode.None;
            }
        }

        /// <summary>
        /// Math channels use the same ids 0 to 3, but id 4 and every other value map to Off. A math
        /// channel reaches the envelope mode only through the min/max pair test in
        /// SetAnalogChannelMode.
        /// </summary>
        private RecorderMathChannel.MathChannelMode GetMathChannelMode(UInt16 mode)
        {
            switch (mode)
            {
                case 0: // Mittelwert
                    return RecorderMathChannel.MathChannelMode.Average;

                case 1:  // LW
                    return RecorderMathChannel.MathChannelMode.Current;

                case 2:  // Min/Max
                    return RecorderMathChannel.MathChannelMode.Min;

                case 3:
                    return RecorderMathChannel.MathChannelMode.Max;

                default:
                    return RecorderMathChannel.MathChannelMode.Off;
            }
        }

        /// <summary>
        /// Reads exactly len consecutive UInt16 words and keeps every one, including the 0xFFFF
        /// unused markers. Callers filter those out themselves.
        /// </summary>
        private List<UInt16> ReadUShortList(EndianBinaryReader br, Int32 len)
        {
            List<UInt16> l = new List<UInt16>();

            for (Int32 i = 0; i < len; i++)
            {
                l.Add(br.ReadUInt16());
            }

            return l;
        }

        /// <summary>
        /// Reads the message-text block: one descriptor, then 22-byte texts numbered from 0. Up to
        /// SystemMessageCount + LimitMessageCount + StateMessageCount texts are read.
        /// GetSysMessages later uses each text's list index as the message id. The finally block
        /// puts the stream at the block end, whether the loop ended by count or by position.
        /// </summary>
        private List<EcographAMessage> GetMessages(EndianBinaryReader br, EcographAConfiguration config)
        {
            if (config == null)
            {
                throw this.Logger.Fatal(new System.ArgumentException("GetGroups basicSettings == null!"));
            }

            Int32 totalMsg = config.SystemMessageCount + config.LimitMessageCount + config.StateMessageCount;

            List<EcographAMessage> messages = new List<EcographAMessage>(config.SystemMessageCount);

            Int64 blockBegin = br.BaseStream.Position;
            DataDesc desc = new DataDesc(br);

            // On a wrong block id, only the descriptor has been consumed. ParseConfiguration still
            // returns Ok and seeks to the configuration end in its own finally block.
            if (desc.BlockId != CControlChars.MELD_DESCR)
            {
                return messages;
            }

            try
            {
                for (UInt16 i = 0; i < totalMsg; i++)
                {
                    EcographAMessage m = new EcographAMessage()
                    {
                        Number = i,
                        Text = this.ReadAnsiString(br, Len_Mld_Txt).Trim(), // 22
                    };

                    messages.Add(m);

                    // alle configurationen wurden gelesen, der Block ist zu ende
                    if (br.BaseStream.Position > blockBegin + desc.BlockLen)
                    {
                        break;
                    }
                }

                // These 12 bytes are consumed, but the finally block below resets the position to
                // the block end anyway.
                br.ReadBytes(12); // leftOver
                return messages;
            }
            finally
            {
                br.BaseStream.Position = blockBegin + desc.BlockLen;
            }
        }

        #region readRecordDataSet

        /// <summary>
        /// Reads one data set. The layout is a leading length (one byte, or 0 followed by a
        /// UInt16), a 1-, 2- or 5-byte time delta, a series of items each starting with a control
        /// byte, and a trailing length that must equal the leading one. Returns false on an unknown
        /// control byte. A length mismatch only marks the block damaged. Any exception is logged
        /// and rethrown as DeviceClientException.
        /// </summary>
        private bool ReadRecordDataSet(EndianBinaryReader br, EcographADataBlock dataBlock, EcographAConfiguration deviceConfig)
        {
            Int64 beginOfRecord = br.BaseStream.Position;

            try
            {
                Int32 bytesLenDataset = 0;
                dataBlock.LengthDsl = br.ReadByte(); // 1 byte

                Int32 lenLengthField;

                // Examples: a first byte of 0x20 gives a 32-byte set with a one-byte length field.
                // A first byte of 0 followed by the UInt16 300 gives a 300-byte set, and
                // lenLengthField becomes 3 because the trailing form is a UInt16 plus a reserved
                // byte.
                if (dataBlock.LengthDsl == 0)
                {
                    // we expect the byte lenght readed from the first byte to be in the range 0-63.
                    // If we read 0 we expect the length of the following data set to have a length greater than 63 so we read 2 more bytes
                    // The length field in that case is a UInt16 stored in the next 2 bytes.
                    bytesLenDataset = br.ReadUInt16(); // 2 byte
                    // LengthDsl is stored on the block so the trailer code below knows which
                    // length form to read back.
                    lenLengthField = 3;
                }
                else
                {
                    bytesLenDataset = dataBlock.LengthDsl;
                    lenLengthField = 1;
                }

                // the next bytes are storing the lenght of the elapsed time that this data set represents in comparision to the one from the last data set.
                // the first byte is read
                // {0x00..0x7F} = full Byte;
                // {0x80..0xBF} = 2 Byte;
                // {0xC0..0xFF} = 5 Byte;
                Int64 elapsedTime = 0;
                Int32 readedBytes = 0;

                // Every byte value falls into exactly one of the three ranges below, so
                // readedBytes is always set.
                Int32 currByte = br.ReadByte();

                if (currByte >= 0 && currByte <= 127)
                {
                    elapsedTime = currByte;
                    readedBytes = 1;
                }
                else if (currByte >= 128 && currByte <= 191)
                {
                    // Two-byte form: the low six bits of the first byte are the high byte of the
                    // delta, and the next byte is the low byte. Assuming Reverse flips the array
                    // for a little-endian BitConverter, 0x81 0x2C gives 0x012C = 300 seconds.
                    Byte[] b = new Byte[4] { 0x00, 0x00, (byte)((currByte & 0x3F)), br.ReadByte() };

                    elapsedTime = System.BitConverter.ToInt32(b.Reverse(), 0);
                    readedBytes = 2;
                }
                else if (currByte >= 192 && currByte <= 255)
                {
                    // Five-byte form: the next four bytes hold the whole delta, and the bits of
                    // the first byte are not used.
                    Byte[] b = new Byte[4] { br.ReadByte(), br.ReadByte(), br.ReadByte(), br.ReadByte() };

                    elapsedTime = System.BitConverter.ToInt32(b.Reverse(), 0);

                    readedBytes = 5;
                }

                // the time elapsed since the last data set, expressed in seconds
                // compute the actual time of the record by adding the delta to the actual time
                dataBlock.DiffTime = dataBlock.DiffTime.Add(new TimeSpan(TimeSpan.TicksPerSecond * elapsedTime));

                // computing the amount of data in the rest of the datablock
                // total length - (number fo bytes defining the total length + number of bytes defining the delta time) = rest of the data block
                Int32 dataLength = bytesLenDataset - 2 * lenLengthField - readedBytes;
                // LengthData is a running remainder. The control byte and each 2-byte value read
                // by GetAnalogValues are subtracted from it, and that reader stops taking group
                // values once it reaches 0.
                dataBlock.LengthData = dataLength;

                Int64 startDataSetData = br.BaseStream.Position;

                // readin data
                while (br.BaseStream.Position < (startDataSetData + dataLength))
                {
                    Byte controlByte = br.ReadByte();
                    --dataBlock.LengthData;

                    // The top two bits of the control byte select the item family. In the first
                    // family and in the default branch, the top five bits (mask 0xF8) select the
                    // exact item kind. The low three bits carry a group id or report interval,
                    // which the item readers extract themselves.
                    switch ((EcographADataBlock.EcographADataKeys)(controlByte & 0xC0))
                    {
                        case EcographADataBlock.EcographADataKeys.Analog:
                            {
                                switch ((EcographADataBlock.EcographADataKeys)(controlByte & 0xF8))
                                {
                                    case EcographADataBlock.EcographADataKeys.Analog:
                                    case EcographADataBlock.EcographADataKeys.AnalogMinMax:
                                        {
                                            dataBlock.Values.AddRange(this.GetAnalogValues(br, controlByte, dataBlock, deviceConfig));
                                        }
                                        break;

                                    case EcographADataBlock.EcographADataKeys.AnalogHighSpeed:
                                        {
                                            dataBlock.Values.AddRange(this.GetAnalogHighSpeedValues(br, controlByte, deviceConfig));
                                        }
                                        break;

                                    default:
                                        {
                                            dataBlock.Quality = MassStorageQuality.MassStorageDamaged;
                                            this.Logger.Error("ReadRecordDataSet: Unknown dsControlChar! Position: " + br.BaseStream.Position + " Record data set begin: " + beginOfRecord, DeviceAccessCodes.MassStorageInterpreter);

                                            // The length of an unknown item cannot be known, so
                                            // the rest of the set cannot be read. The block is
                                            // marked damaged, and the false return makes
                                            // ParseRecordDataBlock abandon it.
                                            return false;
                                        }
                                }
                            }
                            break;

                        case EcographADataBlock.EcographADataKeys.AnalogSingle:
                            {
                                dataBlock.Values.AddRange(this.GetAnalogSingleValues(br, controlByte, dataBlock, deviceConfig));
                            }
                            break;

                        case EcographADataBlock.EcographADataKeys.AnalogSingleHihgSpeed:
                            {
                                dataBlock.Values.AddRange(this.GetAnalogSingleHighSpeedValues(br, controlByte, dataBlock, deviceConfig));
                            }
                            break;


                        default:
                            {
                                switch ((EcographADataBlock.EcographADataKeys)(controlByte & 0xF8))
                                {
                                    case EcographADataBlock.EcographADataKeys.ReportValues:
                                        {
                                            dataBlock.Reports.AddRange(this.GetAnalysisReports(br, controlByte, dataBlock, deviceConfig));
                                        }
                                        break;

                                    case EcographADataBlock.EcographADataKeys.SysMessage:
                                        {
                                            dataBlock.Messages.AddRange(this.GetSysMessages(br, dataBlock, deviceConfig));
                                        }
                                        break;

                                    case EcographADataBlock.EcographADataKeys.Digital:
                                        {
                                            dataBlock.Values.AddRange(this.GetDigitalValues(br, controlByte, dataBlock, deviceConfig));
                                        }
                                        break;

                                    default:
                                        {
                                            dataBlock.Quality = MassStorageQuality.MassStorageDamaged;
                                            this.Logger.Error("ReadRecordDataSet: Unknown dsControlChar! Position: " + br.BaseStream.Position + " Record data set begin: " + beginOfRecord, DeviceAccessCodes.MassStorageInterpreter);

                                            return false;
                                        }
                                }
                            }
                            break;
                    }
                }

                // The trailing length uses the same form as the leading one: a UInt16 plus a
                // reserved byte in the long form, a single byte otherwise.
                Int32 length = 0;

                if (dataBlock.LengthDsl == 0)
                {
                    length = br.ReadUInt16();
                    br.ReadByte(); // lpReserved
                }
                else
                {
                    length = br.ReadByte();
                }

                // A mismatch means the items consumed a different number of bytes than the set
                // declared. The set still returns true, but the Quality change makes
                // ParseRecordDataBlock stop the block.
                if (length != bytesLenDataset)
                {
                    this.Logger.Error("ReadRecordDataSet: Invalid length compare! Position: " + br.BaseStream.Position + " Record data set begin: " + beginOfRecord, DeviceAccessCodes.MassStorageInterpreter);

                    // not seen as fatal, reading goes on
                    dataBlock.Quality = MassStorageQuality.MassStorageDamaged;
                }
            }
            catch (System.Exception e)
            {
                this.Logger.Error(String.Format("Exception occured in ReadRecordDataSet! Position: {0} File: {1}", br.BaseStream.Position, (br.BaseStream as System.IO.FileStream).Name), DeviceAccessCodes.MassStorageInterpreter, e);
                throw new DeviceClientException(DeviceAccessCodes.MassStorageInterpreter, DeviceAccessCatgories.deviceError);
            }

            return true;
        }

        /// <summary>
        /// Reads one value per configured slot of the group named by the low three bits of the
        /// control byte. Each value is 2 bytes, or 4 for envelope channels (min, then max). All
        /// values share the timestamp Begin + DiffTime. A number matching no analog channel is
        /// looked up as a math channel. Returns an empty list, without reading any value bytes,
        /// when the group is unknown.
        /// </summary>
        private List<IDeviceValue> GetAnalogValues(EndianBinaryReader br, Byte controlByte, EcographADataBlock dataBlock, IDeviceConfiguration deviceConfig)
        {
            List<IDeviceValue> values = new List<IDeviceValue>();
            EcographAConfiguration conf = deviceConfig as EcographAConfiguration;

            Byte groupId = (Byte)(controlByte & 0x07);

            EcographAGroup group = conf.Groups.GetGroupById(groupId);

            if (group == null)
            {
                this.Logger.Error("EcographAStorageInterpreter.GetAnalogValues Group not found! Position: " + br.BaseStream.Position);
                return new List<IDeviceValue>();
            }

            // analoge Eingaenge der Gruppe abarbeiten
            foreach (ushort nr in group.A_Channel_Nrs)
            {
                // The LengthData guard stops reading once the set's item bytes are used up, so a
                // set carrying fewer values than the group has slots yields only the leading ones.
                if (nr >= 0 && dataBlock.LengthData > 0)
                {
                    IDeviceChannel channel = deviceConfig.Channels.GetByTypeAndNr(typeof(EcographAAnalogChannel), (short)nr);

                    if (channel != null && channel is EcographAAnalogChannel)
                    {
                        EcographAAnalogChannel analogChannel = (EcographAAnalogChannel)channel; // ConfigAnalogChannel

                        if (analogChannel.ChannelMode == RecorderAnalogChannel.AnalogChannelMode.None)
                        {
                            // A channel in mode None is skipped without consuming any bytes.
                            continue; 
                        }

                        // read 2 value bytes
                        Byte[] valueBytes = new Byte[2] { br.ReadByte(), br.ReadByte() };

                        EcographAAnalogValue value = new EcographAAnalogValue()
                        {
                            GroupId = group.Number,
                            IsHighSpeed = false,
                            TimeStamp = dataBlock.Begin.Add(dataBlock.DiffTime),
                            ChannelNr = channel.Number,
                            IsHour25 = !dataBlock.IsStandardTime,
                            Value = this.ScaleValue(2, valueBytes[0], valueBytes[1], analogChannel.LowerScale, analogChannel.Diff, analogChannel.Resolution, conf.BeginRangeNorm),
                        };

                        dataBlock.LengthData -= 2;

                        // band curve
                        Byte[] valueBytes2 = null;

                        // In envelope mode the first value becomes MinValue, the second becomes
                        // MaxValue, and Value is set to 0.
                        if (analogChannel.ChannelMode == RecorderAnalogChannel.AnalogChannelMode.EnvelopeCurve)
                        {
                            valueBytes2 = new Byte[2] { br.ReadByte(), br.ReadByte() };

                            Single maxValue = this.ScaleValue(2, valueBytes2[0], valueBytes2[1], analogChannel.LowerScale, analogChannel.Diff, analogChannel.Resolution, conf.BeginRangeNorm);

                            // envelope bekommen zwei signale -> min und max
                            value.MinValue = value.Value;
                            value.Value = 0;
                            value.MaxValue = maxValue;

                            dataBlock.LengthData -= 2;
                        }

                        // For envelope channels the second byte pair is checked as well, so a
                        // status code in either signal sets the state.
                        value.State = this.GetValueState(analogChannel.ChannelMode, valueBytes, valueBytes2, conf);

                        // Called after State has been set, so it sees the state derived from the
                        // raw bytes.
                        this.ResetInvalidAnalogValues(value, br);

                        values.Add(value);
                    }

                    // math channels
                    if (channel == null)
                    {
                        channel = deviceConfig.Channels.GetByTypeAndNr(typeof(EcographAMathChannel), (short)nr);
                    }

                    if (channel != null && channel is EcographAMathChannel)
                    {
                        EcographAMathChannel mathChannel = (EcographAMathChannel)channel;

                        if (mathChannel.Mode == RecorderMathChannel.MathChannelMode.Off)
                        {
                            continue;
                        }

                        EcographAAnalogValue value = new EcographAAnalogValue()
                        {
                            GroupId = group.Number,
                            IsHighSpeed = false,
                            TimeStamp = dataBlock.Begin.Add(dataBlock.DiffTime),
                            ChannelNr = channel.Number,
                            IsHour25 = !dataBlock.IsStandardTime,
                            Value = this.ScaleValue(2, br.ReadByte(), br.ReadByte(), mathChannel.LowerScale, mathChannel.Diff, mathChannel.Resolution, conf.BeginRangeNorm),
                        };
                        // The math branch reads its 2 bytes inside the initializer, then subtracts
                        // them from LengthData just like the analog branch.
                        dataBlock.LengthData -= 2;

                        // band curve
                        if (mathChannel.Mode == RecorderMathChannel.MathChannelMode.Envelope)
                        {
                            Single maxValue = this.ScaleValue(2, br.ReadByte(), br.ReadByte(), mathChannel.LowerScale, mathChannel.Diff, mathChannel.Resolution, conf.BeginRangeNorm);

                            // envelope bekommen zwei signale -> min und max
                            value.MinValue = value.Value;
                            value.Value = 0;
                            value.MaxValue = maxValue;

                            dataBlock.LengthData -= 2;
                        }

                        // Unlike the analog branch, no State is derived from the raw bytes for
                        // math values before this call.
                        this.ResetInvalidAnalogValues(value, br);

                        values.Add(value);
                    }
                }
            }

            return values;
        }

        /// <summary>
        /// Turns a raw count into an engineering value: (value - beginRangeNorm) × diff / res +
        /// scale. Example: bytes 0x02 0x00 give 512; with norm 0, diff 100, res 1024 and scale 0
        /// the result is 50.0. The division is done in double, so res 0 produces an infinity or NaN
        /// instead of an exception.
        /// </summary>
        private Single ScaleValue(Int32 len, Byte b1, Byte b2, Single scale, Double diff, Int32 res, Int16 beginRangeNorm)
        {
            Int32 value = 0;
           
            try
            {
                // Diagnose einzelnen Byte = Messwert ;  ein Messwert ist aus zwei Bytes zusammengesetzt
                if (len == 1)
                {
                    value = b1; // read it as unsinged byte!
                }
                else
                {
                    // Two-byte values are big-endian and signed. For example, 0xFF 0xF7 becomes
                    // -9, not 65527.
                    value = (Int16)((b1 << 8) | b2); // read it as signed short!
                }

                // Any exception in this calculation is caught, and NaN is returned instead.
                return ((Single)((value - beginRangeNorm) * diff / res) + scale);
            }
            catch (System.Exception)
            {
            }

            return Single.NaN;
        }

        /// <summary>
        /// High-speed group items carry no stored values. For each of the group's analog slots, up
        /// to MaxChannelsPerGroup, the 18-byte payload (nine UInt16) is read and discarded. The
        /// result is always an empty list.
        /// </summary>
        private List<IDeviceValue> GetAnalogHighSpeedValues(EndianBinaryReader br, Byte controlByte, IDeviceConfiguration deviceConfig)
        {
            Byte groupId = (Byte)(controlByte & 0x07);

            // Hochgeschwindigekit! ignoriere nur die bytes!
            for (int i = 0; i < (deviceConfig as EcographAConfiguration).MaxChannelsPerGroup; i++)
            {
                EcographAGroup group = (deviceConfig as EcographAConfiguration).Groups.GetGroupById(groupId);

                // A missing group, or an index past the group's analog list, logs a warning and
                // reads no bytes for that slot.
                if (group == null || group.A_Channel_Nrs.Count <= i)
                {
                    this.Logger.Warn("EcographAStorageInterpreter.GetAnalogHighSpeedValues can't find the group.");
                    continue;
                }

                UInt16 nr = group.A_Channel_Nrs[i];

                if (nr >= 0)
                {
                    for (int j = 0; j < 9; j++)
                    {
                        br.ReadUInt16();
                    }
                }
            }

            return new List<IDeviceValue>();
        }

        /// <summary>
        /// Reads one analog channel's value, always consuming 4 bytes: a 2-byte value and a 2-byte
        /// filler. Bits 3 to 5 of the control byte give the channel number, and bits 0 to 2 give
        /// the group id. Example: controlByte &amp; 0x38 = 0x10 selects channel 2. The timestamp is
        /// Begin + DiffTime, as for group values.
        /// </summary>
        private List<IDeviceValue> GetAnalogSingleValues(EndianBinaryReader br, Byte controlByte, EcographADataBlock dataBlock, IDeviceConfiguration deviceConfig)
        {
            EcographAConfiguration conf = deviceConfig as EcographAConfiguration;
            List<IDeviceValue> values = new List<IDeviceValue>();

            Byte groupId = (Byte)(controlByte & 0x07);
            Byte singleByteId = (Byte)((controlByte & 0x38) >> 3);

            EcographAAnalogChannel channel = deviceConfig.Channels.GetByTypeAndNr(typeof(EcographAAnalogChannel), singleByteId) as EcographAAnalogChannel;

            if (channel == null)
            {
                this.Logger.Error("EcographAStorageInterpreter.GetAnalogSingleValues can't find the channel.");
                // The 4 payload bytes are still consumed, so the next item starts at the right
                // position.
                br.ReadBytes(4); // value and dummy
                return values;
            }

            if (channel.ChannelMode != RecorderAnalogChannel.AnalogChannelMode.None)
            {
                Byte[] valueBytes = new Byte[2] { br.ReadByte(), br.ReadByte() };

                EcographAAnalogValue value = new EcographAAnalogValue()
                {
                    GroupId = groupId,
                    IsHighSpeed = false,
                    TimeStamp = dataBlock.Begin.Add(dataBlock.DiffTime),
                    ChannelNr = channel.Number,
                    IsHour25 = !dataBlock.IsStandardTime,
                    Value = this.ScaleValue(2, valueBytes[0], valueBytes[1], channel.LowerScale, channel.Diff, channel.Resolution, conf.BeginRangeNorm),
                };

                // Only one byte pair exists here, so the state check passes null for the second
                // signal.
                value.State = this.GetValueState(channel.ChannelMode, valueBytes, null, conf);

                br.ReadUInt16(); // Dummy

                this.ResetInvalidAnalogValues(value, br);

                values.Add(value);
            }
            else
            {
                br.ReadBytes(4); // value and dummy
            }

            return values;
        }

        /// <summary>
        /// A single-channel high-speed item: its 18-byte payload (nine UInt16) is read and
        /// discarded, and the result is always an empty list.
        /// </summary>
        private List<IDeviceValue> GetAnalogSingleHighSpeedValues(EndianBinaryReader br, Byte controlByte, EcographADataBlock dataBlock, IDeviceConfiguration deviceConfig)
        {
            Byte singleByteId = (Byte)(controlByte & 0x38);

            // nur die Bytes nehmen
            if (singleByteId >= 0)
            {
                for (Int32 j = 0; j < 9; j++)
                {
                    br.ReadUInt16();
                }
            }

            return new List<IDeviceValue>();
        }

        /// <summary>
        /// Reads a report item. The interval is the low three bits plus 1 (1 to 8), followed by a
        /// start time, a stop time and a UInt32 period in seconds. Interval 5 yields a batch
        /// report. Intervals 1 to 4 yield one report per reporting analog or math channel, then one
        /// per reporting digital channel, each read in configuration order. Intervals 6 to 8 read
        /// only the header.
        /// </summary>
        private List<IDeviceReport> GetAnalysisReports(EndianBinaryReader br, Byte controlByte, EcographADataBlock dataBlock, IDeviceConfiguration deviceConfig)
        {
            List<IDeviceReport> reports = new List<IDeviceReport>();

            Int32 intervall = (controlByte & 0x07) + 1;

            DateTime start = this.GetRecordTime(br);
            DateTime stop = this.GetRecordTime(br);
            TimeSpan period = new TimeSpan(TimeSpan.TicksPerSecond * br.ReadUInt32());

            // Intervals 1 to 5 map to intermediate, daily, monthly, yearly and external report
            // types; any other interval maps to None.
            DeviceReportBase.ReportTypes type = this.GetReportType(intervall);

            #region external

            EcographABatchReport batchReport = this.GetBatchReport(br, deviceConfig, type, start, stop, period, !dataBlock.IsStandardTime, intervall);

            if (batchReport != null)
            {
                reports.Add(batchReport);
            }
            #endregion
            #region intermediate report

            // Analog reports come before digital ones in the stream, so these two calls must stay
            // in this order.
            if (intervall >= 1 && intervall <= 4)
            {
                reports.AddRange(GetAnalogChannelReports(br, deviceConfig, type, start, stop, period, !dataBlock.IsStandardTime));
                reports.AddRange(GetDigitalChannelReports(br, deviceConfig, type, start, stop, period, !dataBlock.IsStandardTime));
            }
            #endregion

            return reports;
        }

        /// <summary>
        /// Builds a batch report only for interval 5 (External) and returns null otherwise. The
        /// fields are read in initializer order: two 35-byte user names, two 22-byte texts, a
        /// 20-byte number, a status byte with its top bit cleared, an 8-byte double and a 35-byte
        /// text. The Id is taken from the configuration, which is 0 for this device.
        /// </summary>
        private EcographABatchReport GetBatchReport(EndianBinaryReader br, IDeviceConfiguration deviceConfig, DeviceReportBase.ReportTypes type, DateTime start, DateTime stop, TimeSpan period, bool isHour25, int intervall)
        {
            if (type != DeviceReportBase.ReportTypes.External || intervall != 5)
            {
                return null;
            }

            EcographABatchReport report = new EcographABatchReport()
            {
                Begin = start,
                End = stop,
                Period = period,
                Type = type,
                IsHour25 = isHour25,
                Id = (UInt16)deviceConfig.Id,
                StartUserName = ReadAnsiString(br, 35).ToString(),
                StopUserName = ReadAnsiString(br, 35).ToString(),
                Name = ReadAnsiString(br, Len_Mld_Txt).ToString(),
                Code = ReadAnsiString(br, Len_Mld_Txt).ToString(),
                Number = ReadAnsiString(br, 20).ToString(),
                Status = (Byte)(br.ReadByte() & 0x7f),
                ReserveValue = BitConverter.ToDouble(br.ReadBytes(8), 0),
                ReserveText = ReadAnsiString(br, 35).ToString(),
            };

            // Status bits 0 to 4 become separate flags. Example: a raw status of 0x85 is masked to
            // 5, which sets IsUnitNotReleased and IsDeviceError.
            report.IsUnitNotReleased = (report.Status & 1) == 1;
            report.IsLimitFailure = (report.Status & 2) == 2;
            report.IsDeviceError = (report.Status & 4) == 4;
            report.IsPowerFailure = (report.Status & 8) == 8;
            report.IsMaintenance = (report.Status & 16) == 16;

            return report;
        }

        private DeviceReportBase.ReportTypes GetReportType(Int32 intervall)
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
        /// Reads an 8-byte counter for each channel in config.Channels whose mode produces digital
        /// reports. The channel order in the configuration must match the order of the counters in
        /// the file, because nothing in the stream identifies the channel.
        /// </summary>
        private List<IDeviceReport> GetDigitalChannelReports(EndianBinaryReader br, IDeviceConfiguration deviceConfig, DeviceReportBase.ReportTypes type, DateTime start, DateTime stop, TimeSpan period, bool isHour25)
        {
            List<IDeviceReport> reports = new List<IDeviceReport>();

            for (UInt16 i = 0; i < deviceConfig.Channels.Count; i++)
            {
                IDeviceChannel channel = deviceConfig.Channels[i];

                if (AreDigitalReportsAvailable(channel))
                {
                    EcographADigitalReport report = GetDigitalChannelReport(br, type, start, stop, period, isHour25, channel);

                    if (report != null)
                    {
                        // Runs after the counter is read, and before the report is added to the
                        // result.
                        this.ResetInvalidDigitalReportValues(report, br);
                        reports.Add(report);
                    }
                }
            }

            return reports;
        }

        /// <summary>
        /// A digital channel produces reports only in the pulse-counter, operating-time and
        /// event-with-operating-time modes. Non-digital channels return false. The same test keeps
        /// unreferenced digital channels in the configuration.
        /// </summary>
        private Boolean AreDigitalReportsAvailable(IDeviceChannel channel)
        {
            if (!(channel is EcographADigitalChannel))
            {
                return false;
            }

            EcographADigitalChannel digitChannel = (EcographADigitalChannel)channel;
            switch (digitChannel.Mode)
            {
                case RecorderDigitalChannel.DigitalInputTypes.PulseCounter:
                case RecorderDigitalChannel.DigitalInputTypes.OperationalTime:
                case RecorderDigitalChannel.DigitalInputTypes.EventAndOperationTime:
                    {
                        return true;
                    }

                default:
                    return false;
            }
        }

        /// <summary>
        /// Each digital report consists of one 8-byte double counter; all other fields come from
        /// the shared report header.
        /// </summary>
        private EcographADigitalReport GetDigitalChannelReport(EndianBinaryReader br, DeviceReportBase.ReportTypes type, DateTime start, DateTime stop, TimeSpan period, Boolean isHour25, IDeviceChannel channel)
        {
            return new EcographADigitalReport()
            {
                Counter = br.ReadDouble(),
                Period = period,
                ChannelNumber = channel.Number,
                Type = type,
                Begin = start,
                End = stop,
                IsHour25 = isHour25,
            };
        }

        /// <summary>
        /// Goes through config.Channels in order and reads a report for each analog or math
        /// channel. Channels in mode None or Off return null and consume no bytes. Digital channels
        /// are left to GetDigitalChannelReports.
        /// </summary>
        private List<IDeviceReport> GetAnalogChannelReports(EndianBinaryReader br, IDeviceConfiguration deviceConfig, DeviceReportBase.ReportTypes type, DateTime start, DateTime stop, TimeSpan period, Boolean isHour25)
        {
            List<IDeviceReport> reports = new List<IDeviceReport>();

            for (UInt16 i = 0; i < deviceConfig.Channels.Count; i++)
            {
                IDeviceChannel channel = deviceConfig.Channels[i];

                if (channel is EcographAAnalogChannel)
                {
                    EcographAAnalogReport report = this.GetAnalogChannelReport(br, deviceConfig, type, start, stop, period, isHour25, channel);

                    if (report != null)
                    {
                        reports.Add(report);
                    }
                }
                else if (channel is EcographAMathChannel)
                {
                    EcographAAnalogReport report = this.GetMathChannelReport(br, deviceConfig, type, start, stop, period, isHour25, channel);

                    if (report != null)
                    {
                        reports.Add(report);
                    }
                }
            }

            return reports;
        }

        /// <summary>
        /// Reads an analog channel report in initializer order: min value, min timestamp, max
        /// value, max timestamp, average, then an 8-byte counter for integrating channels. Each
        /// value is 1 byte when Resolution is at most 255, otherwise 2 bytes. Example: Resolution
        /// 1024 gives 2-byte values. Returns null without reading anything for channels in mode
        /// None.
        /// </summary>
        private EcographAAnalogReport GetAnalogChannelReport(EndianBinaryReader br, IDeviceConfiguration deviceConfig, DeviceReportBase.ReportTypes type, DateTime start, DateTime stop, TimeSpan period, Boolean isHour25, IDeviceChannel channel)
        {
            if (!(channel is EcographAAnalogChannel) ||
                ((EcographAAnalogChannel)channel).ChannelMode == RecorderAnalogChannel.AnalogChannelMode.None)
            {
                return null;
            }

            EcographAConfiguration conf = deviceConfig as EcographAConfiguration;
            EcographAAnalogChannel analogChannel = (EcographAAnalogChannel)channel;
            Int32 len = (analogChannel.Resolution > 0xff ? 2 : 1);

            // dummy captures the average's raw bytes while they are read inside the initializer,
            // so GetValueState can check them afterwards. In the 1-byte form the second byte is 0.
            Byte[] dummy = new Byte[2];

            EcographAAnalogReport report = new EcographAAnalogReport()
            {
                Min = this.ScaleValue(len, br.ReadByte(), len > 1 ? br.ReadByte() : (Byte)0, analogChannel.LowerScale, analogChannel.Diff, analogChannel.Resolution, conf.BeginRangeNorm),
                MinTimestamp = this.GetRecordTime(br),
                Max = this.ScaleValue(len, br.ReadByte(), len > 1 ? br.ReadByte() : (Byte)0, analogChannel.LowerScale, analogChannel.Diff, analogChannel.Resolution, conf.BeginRangeNorm),
                MaxTimestamp = this.GetRecordTime(br),
                ValueType = RecorderDataBlockBase.ValueTypeKeys.AverageValue,
                Average = this.ScaleValue(len, dummy[0] = br.ReadByte(), dummy[1] = len > 1 ? br.ReadByte() : (Byte)0, analogChannel.LowerScale, analogChannel.Diff, analogChannel.Resolution, conf.BeginRangeNorm),
                Period = period,
                ChannelNumber = channel.Number,
                Type = type,
                Begin = start, 
                End = stop, 
                IsHour25 = isHour25,
            };

            // In counter mode the min, max and average values are cleared, and both timestamps are
            // set to the 1800-01-01 marker before the validity tests below.
            if (analogChannel.ChannelMode == RecorderAnalogChannel.AnalogChannelMode.Counter)
            {
                // COUNTER [6]
                report.Max = 0;
                report.Min = 0;
                report.Average = 0;
                report.MaxTimestamp = new DateTime(1800, 1, 1);
                report.MinTimestamp = new DateTime(1800, 1, 1);
            }

            // ValueType starts as AverageValue and gains the MinValue and MaxValue flags only when
            // the corresponding timestamp passes the base-class validity test.
            if (IsRecordTimeValid(report.MinTimestamp))
            {
                report.ValueType |= RecorderDataBlockBase.ValueTypeKeys.MinValue;
            }

            if (IsRecordTimeValid(report.MaxTimestamp))
            {
                report.ValueType |= RecorderDataBlockBase.ValueTypeKeys.MaxValue;
            }

            // Signal state
            report.ValueState = this.GetValueState(RecorderDataBlockBase.ValueTypeKeys.AverageValue, dummy, null, deviceConfig as EcographAConfiguration);

            if (analogChannel.IsIntegration)
            {
                // The counter follows the min, max and average fields, so it can only be read
                // after them.
                report.Counter = br.ReadDouble();
            }

            ResetInvalidAnalogReportValues(report, br);

            return report;
        }

        /// <summary>
        /// Same layout as the analog report. The raw bytes are read into locals first so the
        /// average's bytes can be passed both to ScaleValue and to GetValueState. Returns null
        /// without reading anything for math channels in mode Off.
        /// </summary>
        private EcographAAnalogReport GetMathChannelReport(EndianBinaryReader br, IDeviceConfiguration deviceConfig, DeviceReportBase.ReportTypes type, DateTime start, DateTime stop, TimeSpan period, Boolean isHour25, IDeviceChannel channel)
        {
            if (!(channel is EcographAMathChannel) ||
                ((EcographAMathChannel)channel).Mode == RecorderMathChannel.MathChannelMode.Off)
            {
                return null;
            }
            EcographAConfiguration conf = deviceConfig as EcographAConfiguration;

            EcographAMathChannel mathChannel = (EcographAMathChannel)channel;
            // Example: Resolution 100 gives 1-byte values, so each of the three value fields takes
            // one byte.
            Int32 len = (mathChannel.Resolution > 0xff ? 2 : 1);

            Byte d0 = br.ReadByte();
            Byte d00 = (len > 1 ? br.ReadByte() : (Byte)0);
            DateTime minTimeStamp = this.GetRecordTime(br);

            Byte d1 = br.ReadByte();
            Byte d11 = (len > 1 ? br.ReadByte() : (Byte)0);
            DateTime maxTimeStamp = this.GetRecordTime(br);

            Byte d2 = br.ReadByte();
            Byte d22 = (len > 1 ? br.ReadByte() : (Byte)0);

            EcographAAnalogReport report = new EcographAAnalogReport()
            {
                Min = this.ScaleValue(len, d0, d00, mathChannel.LowerScale, mathChannel.Diff, mathChannel.Resolution, conf.BeginRangeNorm),
                MinTimestamp = minTimeStamp,
                Max = this.ScaleValue(len, d1, d11, mathChannel.LowerScale, mathChannel.Diff, mathChannel.Resolution, conf.BeginRangeNorm),
                MaxTimestamp = maxTimeStamp,
                ValueType = RecorderDataBlockBase.ValueTypeKeys.AverageValue,
                Average = this.ScaleValue(len, d2, d22, mathChannel.LowerScale, mathChannel.Diff, mathChannel.Resolution, conf.BeginRangeNorm),
                Period = period,
                ChannelNumber = channel.Number,
                Type = type,
                Begin = start,
                End = stop,
                IsHour25 = isHour25,
            };

            // The state is derived from the channel's mode, before the DigitalCounter branch below
            // clears the values.
            report.ValueState = this.GetValueState(mathChannel.Mode, new Byte[] { d2, d22 }, null, deviceConfig as EcographAConfiguration);

            if (mathChannel.Mode == RecorderMathChannel.MathChannelMode.DigitalCounter)
            {
                report.Max = 0;
                report.Min = 0;
                report.Average = 0;
                report.MaxTimestamp = new DateTime(1800, 1, 1);
                report.MinTimestamp = new DateTime(1800, 1, 1);
            }

            if (IsRecordTimeValid(report.MinTimestamp))
            {
                report.ValueType |= RecorderDataBlockBase.ValueTypeKeys.MinValue;
            }

            if (IsRecordTimeValid(report.MaxTimestamp))
            {
                report.ValueType |= RecorderDataBlockBase.ValueTypeKeys.MaxValue;
            }

            if (mathChannel.IsIntegration)
            {
                report.Counter = br.ReadDouble();
            }

            ResetInvalidAnalogReportValues(report, br);

            return report;
        }

        #region digital

        /// <summary>
        /// Reads one byte of state bits for the group named by the low three bits of the control
        /// byte. Bit i belongs to slot i of the unfiltered digital list, so unused slots (0xFFFF)
        /// still take up their bit. Example: with 6 analog channels, slot entries 0, 1 and 3 map to
        /// channels 6, 7 and 9, each taking its slot's bit.
        /// </summary>
        private List<IDeviceValue> GetDigitalValues(EndianBinaryReader br, Byte controlByte, EcographADataBlock dataBlock, IDeviceConfiguration deviceConfig)
        {
            List<IDeviceValue> values = new List<IDeviceValue>();
            EcographAConfiguration conf = deviceConfig as EcographAConfiguration;

            Byte groupId = (Byte)(controlByte & 0x07);

            EcographAGroup group = conf.Groups.GetGroupById(groupId);

            if (group == null)
            {
                this.Logger.Error("EcographAStorageInterpreter.GetDigitalValues Group not found! Position: " + br.BaseStream.Position);
                return new List<IDeviceValue>();
            }

            // Exactly one byte is read for the whole group, which covers at most eight slots.
            Byte bits = br.ReadByte();

            for (Int32 i = 0; i < group.D_OriginalChannel_Nrs.Count; i++)
            {
                UInt16 nr = group.D_OriginalChannel_Nrs[i];

                if (nr < 0xffff)
                {
                    // Adds the analog offset so the number matches the digital channel numbering
                    // used in GetDigitalChannels.
                    nr += (deviceConfig as EcographAConfiguration).MaxAnalogChannelCount;

                    IDeviceChannel channel = deviceConfig.Channels.GetByTypeAndNr(typeof(EcographADigitalChannel), (short)nr);

                    if (channel != null && channel is EcographADigitalChannel)
                    {
                        EcographADigitalChannel digitalChannel = (EcographADigitalChannel)channel;

                        // Channels that RemoveInactivDigitalChannels removed are not found, so
                        // their bits are ignored.
                        if (digitalChannel.Mode != RecorderDigitalChannel.DigitalInputTypes.Off)
                        {
                            EcographADigitalValue value = new EcographADigitalValue()
                            {
                                GroupId = group.Number,
                                IsHighSpeed = false,
                                TimeStamp = dataBlock.Begin.Add(dataBlock.DiffTime),
                                ChannelNr = digitalChannel.Number,
                                IsHour25 = !dataBlock.IsStandardTime,
                                Value = this.IsBitEnabled(bits, i),
                            };

                            values.Add(value);
                        }
                    }
                }
            }

            return values;
        }

        #endregion // digital

        #region messages

        /// <summary>
        /// Reads a 2-byte message id and builds one text message stamped Begin + DiffTime. Ids 0
        /// and 1 get category 3, and every other id gets category 1. The text is looked up by list
        /// index in the configured messages. Ids beyond that list leave Text unset.
        /// </summary>
        private List<IDeviceMessage> GetSysMessages(EndianBinaryReader br, EcographADataBlock dataBlock, IDeviceConfiguration deviceConfig)
        {
            EcographATextMessage msg = new EcographATextMessage()
            {
                TimeStamp = dataBlock.Begin.Add(dataBlock.DiffTime),
                Id = br.ReadUInt16(),
                Category = this.GetMessageCategory(1),
            };

            if (msg.Id == 0 || msg.Id == 1)
            {
                msg.Category = this.GetMessageCategory(3);
            }

            if ((deviceConfig as EcographAConfiguration).Messages.Count > msg.Id)
            {
                // hole den im configuration available Text
                msg.Text = (deviceConfig as EcographAConfiguration).Messages[(int)msg.Id].Text;
            }

            return new List<IDeviceMessage>() { msg };
        }

        #endregion // messages

        #region properties

        #region ValueState

        /// <summary>
        /// Translates an analog channel mode into the value type whose status rules apply. Average,
        /// current, min and max check one signal, and envelope checks both. Other modes report Ok
        /// without looking at the bytes.
        /// </summary>
        private RecorderDataBlockBase.ValueStateKeys GetValueState(RecorderAnalogChannel.AnalogChannelMode mode, Byte[] values, Byte[] values2, EcographAConfiguration c)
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
        /// The same translation for math channel modes; the math envelope mode checks both signals.
        /// </summary>
        private RecorderDataBlockBase.ValueStateKeys GetValueState(RecorderMathChannel.MathChannelMode mode, Byte[] values, Byte[] values2, EcographAConfiguration c)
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
        /// Convenience overload for a single signal; the second array is passed as null.
        /// </summary>
        private RecorderDataBlockBase.ValueStateKeys GetValueState(RecorderDataBlockBase.ValueTypeKeys t, Byte[] values, EcographAConfiguration c)
        {
            return this.GetValueState(t, values, null, c);
        }

        /// <summary>
        /// Builds a big-endian signed Int16 from each pair of bytes and compares it with the
        /// configured UnderRangeId, OverRangeId and InvalidId, in that order. The first match wins,
        /// so a value equal to two markers is reported as the earlier one. Callers pass their first
        /// signal as maxValue and their second as minValue. A null array counts as 0.
        /// </summary>
        private RecorderDataBlockBase.ValueStateKeys GetValueState(RecorderDataBlockBase.ValueTypeKeys t, Byte[] maxValue, Byte[] minValue, EcographAConfiguration c)
        {
            Int32 minV = minValue != null ? (Int16)((minValue[0] << 8) | minValue[1]) : 0;
            // OverRangeId is unsigned and is cast to Int16 below. If it were read as 0xFFFF, it
            // would become -1 and match raw bytes 0xFF 0xFF.
            Int32 maxV = maxValue != null ? (Int16)((maxValue[0] << 8) | maxValue[1]) : 0;

            switch (t)
            {
                case RecorderDataBlockBase.ValueTypeKeys.AverageValue:
                case RecorderDataBlockBase.ValueTypeKeys.InstantValue:
                case RecorderDataBlockBase.ValueTypeKeys.MinValue:
                case RecorderDataBlockBase.ValueTypeKeys.MaxValue:
                    {
                        // Signal war ausserhalb der Berechnung gewesen. Ich rechne eih positiven Wert raus
                        // Wert nicht interpretiert falls numerischer Fehler oder Signal fehlt.
                        if (maxV == c.UnderRangeId)
                        {
                            return RecorderDataBlockBase.ValueStateKeys.BrokenWire;
                        }
                        else if (maxV == (Int16)c.OverRangeId)
                        {
                            return RecorderDataBlockBase.ValueStateKeys.UpperRange;
                        }
                        else if (maxV == c.InvalidId)
                        {
                            return RecorderDataBlockBase.ValueStateKeys.InvalidValue;
                        }
                    }
                    break;

                case RecorderDataBlockBase.ValueTypeKeys.AllSignals:
                    {
                        // Signal war ausserhalb der Berechnung gewesen. Ich rechne eih positiven Wert raus
                        // Wert nicht interpretiert falls numerischer Fehler oder Signal fehlt.
                        if (maxV == c.UnderRangeId || minV == c.UnderRangeId)
                        {
                            return RecorderDataBlockBase.ValueStateKeys.BrokenWire;
                        }
                        else if (maxV == (Int16)c.OverRangeId || minV == (Int16)c.OverRangeId)
                        {
                            return RecorderDataBlockBase.ValueStateKeys.UpperRange;
                        }
                        else if (maxV == c.InvalidId || minV == c.InvalidId)
                        {
                            return RecorderDataBlockBase.ValueStateKeys.InvalidValue;
                        }
                    }
                    break;
            }

            // Values that match no marker, and value types without status rules, count as Ok.
            return RecorderDataBlockBase.ValueStateKeys.Ok;
        }
        #endregion

        #endregion // properties

        #endregion // private methods

        #endregion // readRecordDataSet
    }
}
