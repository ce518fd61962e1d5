/*
 * Parses the raw files that a compact data manager writes to mass storage. It reads a checksummed
 * configuration block of basic settings, channel settings and analysis settings, then record data
 * blocks that each hold record data sets of log messages or analysis reports.
 * CurrentProtocolVersion is shared state: IsConfigurationKnown or GetBasicConfiguration sets it,
 * and the channel, analysis and basic-settings readers use it to decide which optional bytes
 * exist. So the basic settings must be parsed before channels and analyses. The parsed
 * configuration is later passed to the record readers, which need its analyses for report types
 * and intervals and its channels for activity filtering.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Jalvirio.Shared.IO;
using Jalvirio.Shared.Logging;

using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.Analysis;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Analysis;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Reports;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using static Jalvirio.DeviceAccess.Connection.Shared.DeviceRecordData;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Jalvirio.DeviceAccess.Connection.Shared.Messages;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact
{
    /// <summary>
    /// Protocol-specific overrides of the storage interpreter base; the base drives the calls, and
    /// this class only decodes the compact byte layout.
    /// </summary>
    public sealed class DataManagerCompactStorageInterpreter : DataManagerStorageInterpreterBase
    {
        #region Properties

        /// <summary>
        /// Highest protocol version GetBasicConfiguration accepts; a larger version byte makes it
        /// throw FirmwareProtocolVersionNotSupported.
        /// </summary>
        private const byte SupportedProtocollVersion = 2;

        /// <summary>
        /// Version byte from the most recently parsed configuration header; versions 0 and 1 lack
        /// several fields, so every later reader depends on it being set first.
        /// </summary>
        private byte CurrentProtocolVersion { get; set; }

        #endregion

        #region Methods


        /// <summary>
        /// Prefix that the ProgramInfo field of a configuration header must start with for
        /// IsConfigurationKnown to accept the file.
        /// </summary>
        protected override string GetProgramName()
        {
            return "RF";
        }
        /// <summary>
        /// Reads the leading fields of a configuration header in the same order and widths as
        /// GetBasicConfiguration, and stores the protocol version as a side effect. The stream is
        /// left after the Tag field and is not rewound.
        /// </summary>
        protected override bool IsConfigurationKnown(EndianBinaryReader br)
        {
            // Strings are fixed-width fields of the given sizes, so the reader position after this
            // initializer depends only on these widths, never on the text content.
            var compactConfig = new DataManagerCompactConfiguration
                            {
                                ProtocolVersion = (CurrentProtocolVersion = br.ReadByte()),
                                LanguageId = (DataManagerLanguageIds)br.ReadByte(),
                                OrderCode = GetCharString(br, 61),
                                OrderIdent = GetCharString(br, 21),
                                SerialNumber = GetCharString(br, 12),
                                Version = GetCharString(br, 15),
                                ENPVersion = GetCharString(br, 9),
                                ProgramInfo = GetCharString(br, 8),
                                Name = GetUTF16String(br, 34),
                                ManufacturerId = br.ReadUInt16(),
                                Tag = GetUTF16String(br, 66)
                            };

            // A null or empty ProgramInfo is rejected before StartsWith is called; for example
            // "RF1234" is accepted and "XY1234" is not.
            return !String.IsNullOrEmpty(compactConfig.ProgramInfo) && compactConfig.ProgramInfo.StartsWith(GetProgramName());
        }

        /// <summary>
        /// Client type that the connection layer pairs with files this interpreter accepts.
        /// </summary>
        public override Type DeviceClient
        {
            get { return typeof(DataManagerCompactClient); }
        }

        #endregion
        
        #region Read Device Record

        /// <summary>
        /// Parses one record data block and merges its time range into recordData. It returns
        /// MassStorageDamaged for a bad tag, id or CRC, the block quality when a data set fails,
        /// NoMassStorageWithinTimeSpan when the block lies outside the requested window, and Ok
        /// otherwise. Whatever the outcome, the finally block moves the stream to the end of this
        /// block.
        /// </summary>
        protected override MassStorageQuality ReadRecordDataBlock(EndianBinaryReader br, DateTime startTime, DateTime stopTime, MassStorageDeviceRecordData recordData, IDeviceConfiguration deviceConfig)
        {
            // Remembered so that the CRC range, the loop limit and the final repositioning are all
            // measured from the block start tag.
            var dataBlockStartPos = br.BaseStream.Position;
            var recordDataQuality = MassStorageQuality.Ok;
            DataManagerCompactDataBlock dataBlock = null;

            // Header layout: 2-byte start tag, 2-byte length, 4-byte CRC, 4-byte configuration id,
            // followed by a 4-byte begin timestamp.
            var start = br.ReadUInt16();
            var length = br.ReadUInt16();
            var uCRC = br.ReadUInt32();
            var id = br.ReadUInt32();

            try
            {
                // These early returns still pass through the finally block, so the stream is moved
                // past the block even when it is rejected.
                if (start != (ushort)DataManagerConfigChars.DataStart)
                {
                    Logger.Error("DataManagerCompactStorageInterpreter.ReadRecordDataBlock Invalid data block start tag.", DeviceAccessCodes.MethodParameterError);
                    return MassStorageQuality.MassStorageDamaged;
                }
                // The block must belong to the configuration that was passed in; a mismatched id
                // is treated as damage, not as a skippable block.
                if (deviceConfig.Id != id)
                {
                    Logger.Error("DataManagerCompactStorageInterpreter.ReadRecordDataBlock. Invalid configuration identifier.", DeviceAccessCodes.MethodParameterError);
                    return MassStorageQuality.MassStorageDamaged;
                }

                // CRC range example: a block starting at 100 with length 200 is checked from 102
                // up to 306. Begin is provisional and is replaced by OverrideDataBlockTime once
                // the contents are parsed.
                dataBlock = new DataManagerCompactDataBlock(uCRC)
                                {
                                    DeviceConfiguration = deviceConfig,
                                    CRCStartPosition = dataBlockStartPos + 2,
                                    CRCStopPosition = dataBlockStartPos + length + 6,
                                    Begin = GetDateTime(br.ReadUInt32()),
                                    File = ((FileStream)br.BaseStream).Name,
                                    Length = length
                                };

                // The block is added before the CRC check, so damaged blocks still appear in
                // recordData with their Quality set.
                recordData.DataBlock.Add(dataBlock);

                // IsRecordDataChecksumValid is given the reader, so the caller relies on the base
                // for where the stream stands afterward; only the finally block fixes the final
                // position.
                if (!IsRecordDataChecksumValid(br, dataBlock))
                {
                    Logger.Error("DataManagerCompactStorageInterpreter.ReadRecordDataBlock. Invalid data block crc.", DeviceAccessCodes.MethodParameterError);
                    return (dataBlock.Quality = MassStorageQuality.MassStorageDamaged);
                }

                // Data sets are read back to back until the position reaches start + length; each
                // ReadRecordDataSet call consumes one complete set including its trailing length.
                while (br.BaseStream.Position < (dataBlockStartPos + length))
                {
                    bool parseResult = ReadRecordDataSet(br, dataBlock, deviceConfig as DataManagerCompactConfiguration);

                    //stop if the data set could not be parsed or the data block quality is not ok
                    if (!parseResult || (int)dataBlock.Quality != (int)MassStorageQuality.Ok)
                    {
                        // Returning here skips the time override and the range merge, so a partly
                        // parsed block contributes messages and reports but not its time span.
                        Logger.Error("DataManagerCompactStorageInterpreter.ReadRecordDataBlock. Error while reading record data set. Position: " + br.BaseStream.Position + " DataBlock Begin: " + dataBlock.StartPosition, DeviceAccessCodes.MethodParameterError);
                        return dataBlock.Quality;
                    }
                }
                //Override the databloc Begin/End properties
                OverrideDataBlockTime(dataBlock);

                if (!ExitsRecordData(dataBlock.Begin, dataBlock.End, startTime, stopTime))
                    return MassStorageQuality.NoMassStorageWithinTimeSpan;
                //Override the devicerecorddata.begin/end
                if (dataBlock.Begin.CompareTo(recordData.Begin) < 0 || recordData.Begin.Equals(new DateTime(1800, 1, 1)))
                    recordData.Begin = dataBlock.Begin;
                // recordData.Begin is also replaced when it still holds the 1800-01-01 value,
                // which serves as the not-yet-set marker; End is simply widened to the latest
                // block end.
                if (dataBlock.End.CompareTo(recordData.End) > 0)
                    recordData.End = dataBlock.End;

            }
            catch (DeviceClientException dcException)
            {
                // DeviceClientException is rethrown unchanged so the error code from inner
                // readers, such as an unsupported protocol, reaches the caller.
                Logger.Error("DataManagerCompactStorageInterpreter.ReadRecordDataBlock. DeviceClientException Error. DataBlock Start Pos: " + dataBlockStartPos + " Current Pos:" + br.BaseStream.Position, DeviceAccessCodes.MethodParameterError, dcException);
                throw;
            }
            catch (Exception exception)
            {
                Logger.Error("DataManagerCompactStorageInterpreter.ReadRecordDataBlock. Exception Error. DataBlock Start Pos: " + dataBlockStartPos + " Current Pos:" + br.BaseStream.Position, DeviceAccessCodes.MethodParameterError, exception);
                // Any other failure, such as end of stream or an invalid cast, is wrapped as a
                // FileAccess DeviceClientException.
                throw new DeviceClientException(DeviceAccessCodes.MethodParameterError, DeviceAccessCatgories.FileAccess, exception.Message);
            }
            finally
            {
                //There is a summer / normal time issue with the usb packet drift correction, so we could read a record data block two times.
                //Because we know the block structure we must set the position after the crc, there we can rest, because we have already all record data!
                //
                // [------------DataBlock-------------]
                // [ Start/Length/CRC][  DataBlock  ] 

                br.BaseStream.Position = dataBlockStartPos + 2 + 4 + 4 + length;
            }

            // Always Ok at this point; other qualities leave through the early returns.
            return recordDataQuality;
        }
        /// <summary>
        /// Parses the configuration block: CRC check, header, then tagged sub-blocks until the Stop
        /// tag or the end of the block. config starts as an empty compact configuration and is
        /// replaced once BasicSettings is read. The finally block seeks to length + 10 from the
        /// beginning of the stream, so record data reading starts there whatever this method
        /// returns.
        /// </summary>
        protected override MassStorageQuality ReadConfiguration(EndianBinaryReader br, out IDeviceConfiguration config)
        {
            // Gives the out parameter a non-null value even when the method returns before any
            // basic settings are found.
            config = new DataManagerCompactConfiguration();
            // Declared outside the try so the finally seek can use it; if reading fails before the
            // length field, the seek goes to offset 10.
            ushort length = 0;

            try
            {
                // The configuration's checksum and its length-based loop limit are both anchored
                // at this position.
                var configStartPos = br.BaseStream.Position;

                if (!IsConfigurationChecksumValid(br))
                {
                    Logger.Error("Can't read configuration -> crc is invalid", DeviceAccessCodes.MethodParameterError);
                    return MassStorageQuality.MassStorageDamaged;
                }

                // Header: 2-byte start tag, 2-byte length, 4-byte configuration id that record
                // data blocks must repeat.
                var start = br.ReadUInt16();
                length = br.ReadUInt16();
                var id = br.ReadUInt32();

                // The tag is checked only after the CRC test and the header reads, so a CRC-valid
                // block with a wrong tag still returns MassStorageDamaged.
                if (start != (ushort)DataManagerConfigChars.ConfigStart)
                {
                    Logger.Error("Invalid configuration data block start tag.", DeviceAccessCodes.MethodParameterError);
                    return MassStorageQuality.MassStorageDamaged;
                }

                // Tracks the sub-block tags already parsed, so a repeated tag is not decoded a
                // second time.
                var allreadyKnownConfigs = new List<DataManagerConfigChars>();

                //for each config block found contained in this configuration block                
                while (br.BaseStream.Position < configStartPos + length + 4)
                {
                    // Each sub-block begins with a one-byte tag; the sub-block readers continue
                    // directly after it, except GetAnalogChannels, which steps back one byte.
                    var configChar = (DataManagerConfigChars)br.ReadByte();

                    if (!allreadyKnownConfigs.Contains(configChar))
                    {
                        allreadyKnownConfigs.Add(configChar);

                        switch (configChar)
                        {
                            // Must come first in the file because it sets CurrentProtocolVersion,
                            // ChannelCount and AnalysisCount, which the channel and analysis
                            // readers use.
                            case DataManagerConfigChars.BasicSettings:
                                var basicSettings = GetBasicConfiguration(br, id);
                                config = basicSettings;
                                // The returned settings replace config even when null; a null
                                // result ends parsing as damaged.
                                if (basicSettings == null)
                                    return MassStorageQuality.MassStorageDamaged;

                                continue;

                            case DataManagerConfigChars.ChannelSettings:
                                // The cast works because config is always a compact configuration,
                                // either the initial placeholder or the result of
                                // GetBasicConfiguration.
                                config.Channels.AddRange(GetAnalogChannels(br, (DataManagerCompactConfiguration)config));
                                continue;

                            case DataManagerConfigChars.AnalysisSettings:
                                //ANALYSIS settings
                                //number of analysis is specified in basic config, so be carefully to ask for BasicSettings first.

                                ((DataManagerCompactConfiguration)config).Analysis = GetAnalysis(br, (DataManagerCompactConfiguration)config);

                                continue;
                        }
                    }

                    //already read or unknown => skip memory block. Go to the next one.
                    var go2NextPos = br.ReadUInt16();

                    // For a duplicate or unknown tag the next two bytes are read; a Stop value
                    // ends parsing successfully, any other value is logged and the loop goes on at
                    // the following byte.
                    if (go2NextPos == (ushort)DataManagerConfigChars.Stop)
                        return MassStorageQuality.Ok;

                    Logger.Error("DataManagerCompactStorageInterpreter. Can't find next configuration block to read! Skip it... . File: " + ((FileStream)br.BaseStream).Name, DeviceAccessCodes.MethodParameterError);
                }
                // These two 16-bit values follow the last sub-block and are read only to reach the
                // closing tag.
                var bla1 = br.ReadUInt16();
                var bla2 = br.ReadUInt16();

                // Only a Stop tag here makes the configuration Ok; anything else is reported as
                // damaged.
                var nextConfigStart = br.ReadUInt16();
                return nextConfigStart == (ushort)DataManagerConfigChars.Stop ? MassStorageQuality.Ok : MassStorageQuality.MassStorageDamaged;
            }
            catch (DeviceClientException)
            {
                Logger.Error("DataManagerCompactStorageInterpreter.ReadConfiguration. DeviceClientException");
                throw;
            }
            catch (Exception e)
            {
                Logger.Error("DataManagerCompactStorageInterpreter.ReadConfiguration. Exception occured in ParseConfiguration! File: " + ((FileStream)br.BaseStream).Name, DeviceAccessCodes.MethodParameterError, e);
                throw new DeviceClientException(DeviceAccessCodes.MethodParameterError, DeviceAccessCatgories.FileAccess, e.Message);
            }
            finally
            {
                // The target is an absolute offset from the start of the stream, not from
                // configStartPos; with length 500 the next read starts at 510.
                br.Seek(length + 10, SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// Decodes the basic settings sub-block and records its protocol version in
        /// CurrentProtocolVersion for the readers that follow.
        /// </summary>
        protected override DataManagerConfigurationBase GetBasicConfiguration(EndianBinaryReader br, uint configId)
        {
            // Version 0 or 1 files end after AnalysisCount; from version 2 on, a time zone byte
            // and a summer/normal time byte follow, and any nonzero value of the latter means
            // active.
            var basicSettings = new DataManagerCompactConfiguration
                                    {
                                        Id = configId,

                                        ProtocolVersion = CurrentProtocolVersion = br.ReadByte(),
                                        LanguageId = (DataManagerLanguageIds)br.ReadByte(),
                                        OrderCode = GetCharString(br, 61),
                                        OrderIdent = GetCharString(br, 21),
                                        SerialNumber = GetCharString(br, 12),
                                        Version = GetCharString(br, 15),
                                        ENPVersion = GetCharString(br, 9),
                                        ProgramInfo = GetCharString(br, 8),
                                        Name = GetUTF16String(br, 34),
                                        ManufacturerId = br.ReadUInt16(),
                                        Tag = GetUTF16String(br, 66),
                                        ModuleId = br.ReadUInt16(),
                                        ChannelCount = br.ReadByte(),
                                        AnalysisCount = br.ReadByte(),
                                        TimeZone = CurrentProtocolVersion <= 1 ? DataManagerTimeZones.None : (DataManagerTimeZones)br.ReadByte(),
                                        IsSummerNormalTimeChangeActiv = CurrentProtocolVersion > 1 ? br.ReadByte() > 0 : false
                                    };

            // Checked after all fields are read, so the stream has already moved past them when
            // the exception is thrown; with SupportedProtocollVersion 2, a version byte of 3 fails
            // here.
            if (CurrentProtocolVersion > SupportedProtocollVersion)
                throw new DeviceClientException(DeviceAccessCodes.FirmwareProtocolVersionNotSupported, DeviceAccessCatgories.FileAccess);

            // The subtype is derived from ProgramInfo; IsBatchController relies on it to detect
            // batch-controller files.
            basicSettings.SubType = basicSettings.GetSubType(basicSettings.ProgramInfo);

            return basicSettings;
        }

        /// <summary>
        /// Replaces the provisional block Begin and End with times taken from the parsed messages
        /// and reports. Begin starts at MaxDateTime and End at MinDateTime, so a block with no
        /// messages or reports keeps that inverted range.
        /// </summary>
        private void OverrideDataBlockTime(DeviceDataBlockBase dataBlock)
        {
            if (dataBlock == null)
                return;

            try
            {
                //Set as beginning the FletimeBegin Date
                dataBlock.Begin = MaxDateTime;
                //Set as end FileTimeEndDate
                dataBlock.End = MinDateTime;

                //Get the Timestamp of the message with the last status if exist
                if (dataBlock.Messages != null && dataBlock.Messages.Count > 0)
                {
                    // The message chosen by GetLatestMessage supplies the initial Begin and its
                    // UTC offset.
                    IDeviceMessage lastStatusMessage = dataBlock.Messages.GetLatestMessage();
                    if (lastStatusMessage != null)
                    {
                        dataBlock.Begin = lastStatusMessage.TimeStamp;
                        dataBlock.BeginUTCOffset = lastStatusMessage.TimeUTCOffset;
                    }
                }

                //if there are reports, verify if any begin is minor than the block begin date
                if (dataBlock.Reports != null && dataBlock.Reports.Count > 0)
                {
                    // The current Begin is passed in; when a report is returned, its Begin and
                    // offset replace the message-based value.
                    IDeviceReport minBeginReport = dataBlock.Reports.GetLatestReport(dataBlock.Begin);
                    if (minBeginReport != null)
                    {
                        dataBlock.Begin = minBeginReport.Begin;
                        dataBlock.BeginUTCOffset = minBeginReport.BeginUTCOffset;
                    }
                }

                //Get the Timestamp of the message with the first status if exist
                if (dataBlock.Messages != null && dataBlock.Messages.Count > 0)
                {
                    // End is chosen in the same way, first from the message returned by
                    // GetOldestMessage.
                    IDeviceMessage maxEndMessage = dataBlock.Messages.GetOldestMessage();
                    if (maxEndMessage != null)
                    {
                        dataBlock.End = maxEndMessage.TimeStamp;
                        dataBlock.EndUTCOffset = maxEndMessage.TimeUTCOffset;
                    }
                }

                //if there are reports, verify if any end is mayor than the block end date
                if (dataBlock.Reports != null && dataBlock.Reports.Count > 0)
                {
                    // Then it is replaced by the report End that GetOldestReport returns for the
                    // current End, if any.
                    IDeviceReport maxEndreport = dataBlock.Reports.GetOldestReport(dataBlock.End);
                    if (maxEndreport != null)
                    {
                        dataBlock.End = maxEndreport.End;
                        dataBlock.EndUTCOffset = maxEndreport.EndUTCOffset;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "DataManagerCompactInterpreter.SetDataBlockUTCOffset Error.");
                // Any failure is raised as a MethodParameterNull DeviceClientException in the
                // Common category.
                throw new DeviceClientException(DeviceAccessCodes.MethodParameterNull, DeviceAccessCatgories.Common, e.Message);
            }
        }
        /// <summary>
        /// Reads one record data set: a 2-byte length, entries that each start with a control byte,
        /// and the same length repeated as a check. It returns false for an unknown control byte or
        /// a length mismatch; the latter also marks the block damaged.
        /// </summary>
        private bool ReadRecordDataSet(EndianBinaryReader br, DeviceDataBlockBase dataBlock, DataManagerCompactConfiguration config)
        {
            var recordDataSetStartPos = br.BaseStream.Position;

            // The length counts the bytes between this field and the trailing copy of the length.
            var dataSetLength = br.ReadUInt16();
            // Example: length field read at 1000 with value 50 puts the content end at 1052, where
            // the trailing length is expected.
            var dataSetEndPos = br.BaseStream.Position + dataSetLength;

            byte controlChar;

            //Read messages and reports in the record data set loop
            while (br.BaseStream.Position < dataSetEndPos)
            {
                try
                {
                    // 0x09 introduces log messages; 0x10 to 0x1F introduce analysis reports, and
                    // the low nibble selects the analysis, so 0x12 means analysis 2.
                    controlChar = br.ReadByte();

                    //Read log messages
                    if (controlChar == 0x09)
                    {
                        dataBlock.Messages.AddRange(GetMessages(br, dataSetLength));
                    }

                    //Read reports
                    else if ((controlChar & 0xF0) == 0x10)
                    {
                        // GetMessages and GetAnalysisReports both read up to the data set end, so
                        // in practice each data set holds one message group or one report group.
                        dataBlock.Reports.AddRange(GetAnalysisReports(br, dataSetLength, controlChar, config));
                    }
                    else
                    {
                        // An unknown control byte leaves the stream inside the set; the caller
                        // stops reading the block, and its finally block repositions the stream.
                        Logger.Error("DataManagerCompactInterprter.ReadRecordDataSet: Unknown Control Character! RecordDataSet Start Pos: " + recordDataSetStartPos + " Current Pos: " + br.BaseStream.Position, DeviceAccessCodes.MethodParameterError);
                        return false;
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(e, "DataManagerCompactInterprter.ReadRecordDataSet: General Error. RecordDataSet Start Pos: " + recordDataSetStartPos + " Current Pos: " + br.BaseStream.Position);
                    throw new DeviceClientException(DeviceAccessCodes.MethodParameterError, DeviceAccessCatgories.FileAccess, e.Message);
                }
            }

            // Read from wherever the entry loop stopped, so an entry that overran or underran its
            // bounds shows up here as a mismatch.
            var dataSetLengthCompare = br.ReadUInt16();

            //verification code in the record data set
            if (dataSetLength != dataSetLengthCompare)
            {
                Logger.Error("DataManagerCompactInterprter.ReadRecordDataSet: RecordDataSet Invalid Length Compare. RecordDataSet Start Pos: " + recordDataSetStartPos + " Current Pos: " + br.BaseStream.Position, DeviceAccessCodes.MethodParameterError);
                // Only this failure marks the block damaged; an unknown control byte returns false
                // with the block quality unchanged.
                dataBlock.Quality = MassStorageQuality.MassStorageDamaged;
                return false;
            }

            return true;
        }
        /// <summary>
        /// Decodes log messages until the end of the data set. Each entry is a 4-byte timestamp, an
        /// offset byte, an order byte, a category byte, a character count byte and UTF-16 text. The
        /// result is sorted by order number.
        /// </summary>
        private List<IDeviceMessage> GetMessages(EndianBinaryReader br, ushort dsLength)
        {
            var messages = new List<IDeviceMessage>();
            // The control byte has already been read, so subtracting one lands exactly at the data
            // set end computed by ReadRecordDataSet.
            var messagesEndPos = br.BaseStream.Position + dsLength - 1; //- controlchar in the record data set header

            while (br.BaseStream.Position < messagesEndPos)
            {
                //parserValues
                var messageTimeStamp = GetDateTime(br.ReadUInt32());
                // Bit 7 of this byte marks the 25th hour of a daylight-saving change, and the
                // lower bits carry the UTC offset decoded by GetUTCOffset.
                var messageTimeUTCOffset = br.ReadSByte();

                // The text length byte counts characters and is doubled to a byte count, so 5
                // means 10 bytes of UTF-16.
                var message = new DataManagerCompactMessage
                {
                    TimeStamp = messageTimeStamp,
                    OrderNumber = br.ReadByte(),
                    Category = br.ReadByte(),
                    Text = GetUTF16String(br, br.ReadByte() * 2),
                    IsHour25 = ((messageTimeUTCOffset & 0x80) == 0x80),
                    TimeUTCOffset = GetUTCOffset(messageTimeUTCOffset)
                };

                // The stored time is shifted by its offset; for example 0x04 (one hour) turns
                // 10:00 into 11:00.
                message.TimeStamp = message.TimeStamp.Add(message.TimeUTCOffset);

                // Entries whose time fails the range check are still consumed from the stream but
                // are dropped.
                if (IsValidDateTime(message))
                    messages.Add(message);
            }

            // List.Sort is not stable, so messages that share an order number may end up in any
            // relative order.
            messages.Sort(CompareMessageOrder);

            return messages;
        }
        /// <summary>
        /// Orders messages ascending by the device-assigned order number; both arguments must be
        /// compact messages or the cast throws.
        /// </summary>
        private int CompareMessageOrder(IDeviceMessage x, IDeviceMessage y)
        {
            if (((DataManagerCompactMessage)x).OrderNumber < ((DataManagerCompactMessage)y).OrderNumber) return -1;
            if (((DataManagerCompactMessage)x).OrderNumber == ((DataManagerCompactMessage)y).OrderNumber) return 0;
            return 1;
        }
        /// <summary>
        /// Decodes one analysis report group. A shared header holds the report time, the period end
        /// time, each with an offset byte, and a 4-byte period in seconds. Per-channel entries
        /// follow until the data set ends. On batch-controller files, a 0xFF channel entry carries
        /// batch information that applies to the reports after it.
        /// </summary>
        private List<IDeviceReport> GetAnalysisReports(EndianBinaryReader br, ushort dsLength, byte controlChar, DataManagerCompactConfiguration config)
        {
            // Turns, for example, control byte 0x13 into analysis index 3.
            controlChar &= 0x0F; //only the lower 4 bits are relevant to identify the right interval

            var reports = new List<IDeviceReport>();
            // The report entries run to the end of the data set for the same reason as in
            // GetMessages.
            var analysisEndpos = br.BaseStream.Position + dsLength - 1; //- controlchar in the record data set header

            //identify the interval which is saved in the referenced analysis data set through the control character
            var interval = GetReportType(controlChar, config);

            // The header times are passed on unshifted; AddReportBaseValues applies the offsets
            // per report.
            var reportTimeStamp = GetDateTime(br.ReadUInt32());
            var reportTimeOffset = br.ReadSByte();
            // Bit 7 of the first offset byte is stored in dataValid, but here it is only combined
            // into isHour25.
            var dataValid = (reportTimeOffset & 0x80) == 0x80;

            var periodEndtimestamp = GetDateTime(br.ReadUInt32());
            var periodEndUTCOffset = br.ReadSByte();
            var isPeriodEndHour25 = (periodEndUTCOffset & 0x80) == 0x80;

            // The 25th-hour flag is set when bit 7 is set in either the report offset byte or the
            // period end offset byte.
            var isHour25 = isPeriodEndHour25 || dataValid;

            // Example: a raw value of 3600 gives a one-hour period.
            var period = new TimeSpan(TimeSpan.TicksPerSecond * br.ReadUInt32());

            BatchInfo batchInfo = null;

            /*
           * Read analysis data
           */
            while (br.BaseStream.Position < analysisEndpos)
            {
                // Each entry begins with a channel number; 0xFF on batch-controller files means a
                // batch information record rather than a channel.
                var channelNumber = br.ReadByte();

                // The batch info persists for the remaining entries of this group, until another
                // 0xFF record replaces it.
                if (IsBatchInfoAvailable(channelNumber, config))
                {
                    batchInfo = GetBatchInfo(br);
                    continue;
                }

                //create the right report object
                var report = IsBatchController(config) && batchInfo != null
                                 ? GetBatchReport(batchInfo,
                                                  channelNumber,
                                                  reportTimeStamp, reportTimeOffset,
                                                  periodEndtimestamp, periodEndUTCOffset,
                                                  period,
                                                  isHour25,
                                                  interval,
                                                  controlChar,
                                                  config,
                                                  br)
                                 : GetAnalogReport(channelNumber,
                                                 reportTimeStamp, reportTimeOffset,
                                                 periodEndtimestamp, periodEndUTCOffset,
                                                 period,
                                                 isHour25,
                                                 interval,
                                                 controlChar,
                                                 config,
                                                 br);

                //nan report by DM-FID05 are reported only as NaN values! Because these are also real existing reports of the device, they are filtered here!
                if (IsValidDateTime(report) && config.Channels.IsActiv(channelNumber))
                    reports.Add(report);
            }

            // Reports are returned in file order; unlike messages they are not sorted.
            return reports;
        }
        /// <summary>
        /// Layout: character count byte, UTF-16 name of twice that many bytes, 4-byte batch number,
        /// flag byte decoded later by GetBatchState.
        /// </summary>
        private BatchInfo GetBatchInfo(EndianBinaryReader br)
        {
            var batchInfo = new BatchInfo();
            batchInfo.Name = GetUTF16String(br, br.ReadByte() * 2);
            batchInfo.Number = br.ReadUInt32();
            batchInfo.Flag = br.ReadByte();

            return batchInfo;
        }
        /// <summary>
        /// Builds a plain analog report whose per-channel fields are read by AddReportBaseValues.
        /// </summary>
        private DataManagerAnalogReportBase GetAnalogReport(byte channelNumber, DateTime begin, sbyte beginUTCOffset, DateTime end, sbyte endUTCOffset, TimeSpan period, bool isHour25, DeviceReportBase.ReportTypes type, byte controlChar, DataManagerCompactConfiguration config, EndianBinaryReader br)
        {
            var report = new DataManagerCompactAnalogReport();
            AddReportBaseValues(report, channelNumber, begin, beginUTCOffset, end, endUTCOffset, period, isHour25, type, controlChar, config, br);

            return report;
        }
        /// <summary>
        /// Builds a batch report carrying the current batch name, number and state, then reads the
        /// per-channel fields the same way as an analog report.
        /// </summary>
        private DataManagerAnalogReportBase GetBatchReport(BatchInfo batchInfo, byte channelNumber, DateTime begin, sbyte beginUTCOffset, DateTime end, sbyte endUTCOffset, TimeSpan period, bool isHour25, DeviceReportBase.ReportTypes type, byte controlChar, DataManagerCompactConfiguration config, EndianBinaryReader br)
        {
            var report = new DataManagerCompactBatchReport();

            if (batchInfo != null)
            {
                report.BatchName = batchInfo.Name;
                report.BatchNumber = batchInfo.Number;
                report.BatchState = GetBatchState(batchInfo.Flag);
            }

            AddReportBaseValues(report, channelNumber, begin, beginUTCOffset, end, endUTCOffset, period, isHour25, type, controlChar, config, br);
            return report;
        }
        /// <summary>
        /// Combines the flag bits into BatchStates: bit 0 no flow, bit 1 over flow, bit 2 under
        /// flow, bit 3 power off/on, bit 4 aborted. Example: 0x09 gives NoFlowError and PowerOffOn;
        /// higher bits are ignored.
        /// </summary>
        private BatchStates GetBatchState(byte flag)
        {
            var batchState = BatchStates.None;

            if ((flag & 0x01) == 0x01)
                batchState |= BatchStates.NoFlowError;

            if ((flag & 0x02) == 0x02)
                batchState |= BatchStates.OverFlowError;

            if ((flag & 0x04) == 0x04)
                batchState |= BatchStates.UnderFlowError;

            if ((flag & 0x08) == 0x08)
                batchState |= BatchStates.PowerOffOn;

            if ((flag & 0x10) == 0x10)
                batchState |= BatchStates.BatchAborted;

            return batchState;
        }
        /// <summary>
        /// Reads the channel type byte and the type-specific values from the stream, and fills in
        /// the common report fields from the group header.
        /// </summary>
        private void AddReportBaseValues(DataManagerAnalogReportBase report, byte channelNumber, DateTime begin, sbyte beginUTCOffset, DateTime end, sbyte endUTCOffset, TimeSpan period, bool isHour25, DeviceReportBase.ReportTypes type, byte controlChar, DataManagerCompactConfiguration config, EndianBinaryReader br)
        {
            //this failure must be logged internally,because the exception that will be thrown from this point could not be catched by the device access method and the logging must be done here.
            if (report == null)
            {
                Logger.Error("DataManagerCompactInterpreter.AddReportValues report == null.");
                return;
            }

            //Default values
            report.ChannelNumber = channelNumber;
            // The channel type byte selects the value layout read by the switch below.
            report.ChannelType = (DataManagerChannelTypes)br.ReadByte();
            report.Type = type;
            // Throws ArgumentException when the analysis index is out of range; ReadRecordDataSet
            // wraps it as a DeviceClientException.
            report.Interval = GetAnalysisInterval(controlChar, config);
            // Begin and End are shifted by their offsets like message timestamps, while the
            // offsets themselves are also stored for display.
            report.Begin = begin.Add(GetUTCOffset(beginUTCOffset));
            report.BeginUTCOffset = GetUTCOffset(beginUTCOffset);
            report.End = end.Add(GetUTCOffset(endUTCOffset));
            report.EndUTCOffset = GetUTCOffset(endUTCOffset);
            report.Period = period;
            report.IsHour25 = isHour25;

            // Value layouts: MinMaxAverage uses 27 bytes (float, timestamp, offset, twice, then
            // the average float and a flag byte), Average uses 5, Counter 17, CounterType2 9, and
            // Count 4 without a flag byte.
            switch (report.ChannelType)
            {
                case DataManagerChannelTypes.MinMaxAverage: AddMinMaxAverageValues(report, br); break;
                case DataManagerChannelTypes.Average: AddAverageValues(report, br); break;
                case DataManagerChannelTypes.Counter: AddCounterValues(report, br); break;
                case DataManagerChannelTypes.CounterType2: AddCounterType2Values(report, br); break;
                case DataManagerChannelTypes.Count: AddCountValues(report, br); break;
                default: Logger.Error("DataManagerCompactInterpreter.AddReportValues Unknown value"); break;
            }
        }
        /// <summary>
        /// True when the configuration subtype, derived from ProgramInfo, is the batch controller.
        /// </summary>
        private bool IsBatchController(IDeviceConfiguration config)
        {
            return config.SubType == DeviceClientBase.DeviceSubTypeKeys.DM_Batchcontroller;
        }
        /// <summary>
        /// The 0xFF channel number counts as batch info only on batch-controller files; elsewhere
        /// it is read as an ordinary channel.
        /// </summary>
        private bool IsBatchInfoAvailable(byte channelNumber, DataManagerCompactConfiguration config)
        {
            return IsBatchController(config) && channelNumber == 0xFF;
        }
        /// <summary>
        /// A single counter as an 8-byte double, followed by the flag byte.
        /// </summary>
        private void AddCounterType2Values(DataManagerAnalogReportBase report, EndianBinaryReader br)
        {
            report.Counter = br.ReadDouble();
            var isValueValid = !double.IsInfinity(report.Counter) && !double.IsNaN(report.Counter);
            AddDFlagValue(report, br.ReadByte(), isValueValid);
        }
        /// <summary>
        /// Count reports carry only a 4-byte unsigned count and no flag byte, so their state and
        /// limit stay at their defaults.
        /// </summary>
        private void AddCountValues(DataManagerAnalogReportBase report, EndianBinaryReader br)
        {
            report.Count = br.ReadUInt32();
        }
        /// <summary>
        /// Minimum and maximum each come with their own timestamp and offset; the average has none.
        /// </summary>
        private void AddMinMaxAverageValues(DataManagerAnalogReportBase report, EndianBinaryReader br)
        {
            report.Min = br.ReadSingle();
            report.MinTimestamp = GetDateTime(br.ReadUInt32());
            report.MinTimeUTCOffset = GetUTCOffset(br.ReadSByte());

            report.Max = br.ReadSingle();
            report.MaxTimestamp = GetDateTime(br.ReadUInt32());
            report.MaxTimeUTCOffset = GetUTCOffset(br.ReadSByte());
            report.Average = br.ReadSingle();

            // The timestamps are shifted only after both offsets have been decoded.
            report.MinTimestamp = report.MinTimestamp.Add(report.MinTimeUTCOffset);
            report.MaxTimestamp = report.MaxTimestamp.Add(report.MaxTimeUTCOffset);

            // A single NaN or infinite value among the three marks the whole report InvalidValue.
            var isValueValid = !(float.IsInfinity(report.Min) || float.IsNaN(report.Min) ||
                                 float.IsInfinity(report.Max) || float.IsNaN(report.Max) ||
                                 float.IsInfinity(report.Average) || float.IsNaN(report.Average));

            AddDFlagValue(report, br.ReadByte(), isValueValid);
        }
        private void AddAverageValues(DataManagerAnalogReportBase report, EndianBinaryReader br)
        {
            report.Average = br.ReadSingle();

            var isValueValid = !(float.IsInfinity(report.Average) || float.IsNaN(report.Average));

            AddDFlagValue(report, br.ReadByte(), isValueValid);
        }
        private void AddCounterValues(DataManagerAnalogReportBase report, EndianBinaryReader br)
        {
            report.Counter = br.ReadDouble();
            report.TotalCounter = br.ReadDouble();

            var isValueValid = !(double.IsInfinity(report.Counter) || double.IsNaN(report.Counter) || double.IsInfinity(report.TotalCounter) || double.IsNaN(report.TotalCounter));

            AddDFlagValue(report, br.ReadByte(), isValueValid);
        }
        /// <summary>
        /// Decodes the flag byte: the low three bits give the analysis state, and the limit comes
        /// from the shifted byte. A non-finite value overrides the state with InvalidValue.
        /// </summary>
        private void AddDFlagValue(DataManagerAnalogReportBase report, byte aFlag, bool isValueValid)
        {
            report.State = (DataManagerAnalysisState)(aFlag & 0x07);

            if (!isValueValid)
            {
                report.State = DataManagerAnalysisState.InvalidValue;
            }

            // Example: flag 0xA1 gives state 1; shifting gives 0x28, and masking with 0x78 leaves
            // a limit of 0x28.
            aFlag = (byte)(aFlag >> 2);

            report.Limit = (DataManagerAnalysisLimit)(aFlag & 0x78);
        }
        /// <summary>
        /// Maps the mode of the selected analysis to a report type; modes without a case give None.
        /// </summary>
        private DeviceReportBase.ReportTypes GetReportType(byte control, DataManagerCompactConfiguration config)
        {
            // The analysis list must be parsed and hold more than control entries; for example
            // control 3 needs at least 4 analyses.
            if (config.Analysis.Count <= control)
            {
                throw new ArgumentException("DataaManagerCompaactInterpretrer.GetReportType cotrol value is invalid");
            }

            switch (config.Analysis[control].Mode)
            {
                case DataManagerAnalysisMode.Intermediate: return DeviceReportBase.ReportTypes.Intermediate;
                case DataManagerAnalysisMode.Day: return DeviceReportBase.ReportTypes.Daily;
                case DataManagerAnalysisMode.Month: return DeviceReportBase.ReportTypes.Monthly;
                case DataManagerAnalysisMode.Year: return DeviceReportBase.ReportTypes.Yearly;
                case DataManagerAnalysisMode.BillingDate: return DeviceReportBase.ReportTypes.BillingDate;
                case DataManagerAnalysisMode.External: return DeviceReportBase.ReportTypes.External;
                default: return DeviceReportBase.ReportTypes.None;
            }
        }
        /// <summary>
        /// Returns the configured interval of the selected analysis; only Intermediate analyses
        /// carry anything other than Off.
        /// </summary>
        private DataManagerAnalysisIntervals GetAnalysisInterval(byte control, DataManagerCompactConfiguration config)
        {
            if (config == null || config.Analysis == null || config.Analysis.Count <= control)
            {
                throw new ArgumentException("DataManagerCompaactInterpretrer.GetAnalysisInterval cotrol value is invalid");
            }

            return config.Analysis[control].Interval;
        }

        /// <summary>
        /// Decodes an offset byte into a TimeSpan. Bits 0 to 5 count quarter hours, bit 6 makes the
        /// value negative, and bit 7 is ignored here. Example: 0x04 gives +1 h; 0x7C has bit 6 set,
        /// so 0x3C | 0xC0 is 0xFC, which is -4 as sbyte and gives -1 h.
        /// </summary>
        public TimeSpan GetUTCOffset(sbyte rawOffset)
        {
            //negative offset: sign-extend the 6 bit value
            if ((rawOffset & 0x40) == 0x40)
                return new TimeSpan((long)(TimeSpan.TicksPerSecond * (sbyte)((rawOffset & 0x3F) | 0xC0) * 0.25 * 3600));

            // A positive value; for example 0x22 (34 quarter hours) gives 8.5 hours.
            return new TimeSpan((long)(TimeSpan.TicksPerSecond * (rawOffset & 0x3F) * 0.25 * 3600));
        }

        /// <summary>
        /// Device timestamps count seconds from 1984-01-01 00:00 UTC; for example 86400 gives
        /// 1984-01-02.
        /// </summary>
        private DateTime GetDateTime(uint timeStamp)
        {
            return new DateTime(1984, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(timeStamp);
        }
        /// <summary>
        /// A report is kept only when both Begin and End are at least MinDateTime and below
        /// DateTime.MaxValue.
        /// </summary>
        private bool IsValidDateTime(IDeviceReport report)
        {
            //this is required because some non existing reports a read out with date wich are invalid.
            //this values has a 1754/01/01 :( i could only filter by date
            return report != null && report.Begin.CompareTo(MinDateTime) >= 0 && report.Begin.CompareTo(DateTime.MaxValue) < 0 && report.End.CompareTo(MinDateTime) >= 0 && report.End.CompareTo(DateTime.MaxValue) < 0;
        }
        /// <summary>
        /// A message is kept only when its timestamp is at least MinDateTime and below
        /// DateTime.MaxValue.
        /// </summary>
        private bool IsValidDateTime(IDeviceMessage message)
        {
            //this is required because some non existing reports a read out with date wich are invalid.
            //this values has a 1754/01/01 :( i could only filter by date

            return message != null && message.TimeStamp.CompareTo(MinDateTime) >= 0 && message.TimeStamp.CompareTo(DateTime.MaxValue) < 0;
        }

        /// <summary>
        /// Reads ChannelCount channel records, each starting with its own one-byte configuration
        /// tag that is skipped.
        /// </summary>
        private List<IDeviceChannel> GetAnalogChannels(EndianBinaryReader br, DataManagerConfigurationBase config)
        {
            if (config == null)
            {
                Logger.Error("DataManagerStorageInterpreterBase.GetAnalogChannels basicSettings == null", DeviceAccessCodes.MethodParameterError);
                throw new ArgumentException("DataManagerStorageInterpreterBase.GetAnalogChannels basicSettings == null!");
            }

            // Steps back over the ChannelSettings tag already read by ReadConfiguration, because
            // the first channel record starts with that tag.
            br.Seek(-1, SeekOrigin.Current); //come back because we first try to find the next block!
            // A list created with a capacity has exactly that Capacity, so the loop runs
            // ChannelCount times; a count of 0 reads nothing.
            var channels = new List<IDeviceChannel>(config.ChannelCount);       //Only for Compact....
            // Per channel: tag, number, an activity byte except in protocol version 0, 14-byte
            // name, 20-byte unit, digit count byte and two float scale limits, which makes 46
            // bytes, or 45 in version 0.
            for (ushort count = 0; count < channels.Capacity; count++)
            {
                // In protocol version 0 no activity byte is present, and every channel is treated
                // as active without reading a byte.
                br.ReadByte();//Ignore the config Id
                channels.Add(new DataManagerCompactAnalogChannel
                {
                    Number = br.ReadByte(),
                    Activ = 0 == CurrentProtocolVersion || br.ReadByte() > 0,
                    Name = GetUTF16String(br, 14),
                    Unit = GetUTF16String(br, 20),
                    CommaDigits = br.ReadByte(),
                    LowerScale = br.ReadSingle(),
                    UpperScale = br.ReadSingle()
                });
            }
            return channels;
        }
        /// <summary>
        /// Reads one mode byte per analysis, then, from protocol version 2 on, a single interval
        /// byte shared by every Intermediate analysis.
        /// </summary>
        private List<DataManagerCompactAnalysis> GetAnalysis(EndianBinaryReader br, DataManagerConfigurationBase config)
        {
            if (config == null)
            {
                Logger.Error("DataManagerStorageInterpreterBase.GetAnalysis basicSettings == null", DeviceAccessCodes.MethodParameterError);
                throw new ArgumentException("DataManagerStorageInterpreterBase.GetAnalysis basicSettings == null!");
            }
            // Capacity equals AnalysisCount, so the loop below reads exactly that many mode bytes.
            var allAnalysis = new List<DataManagerCompactAnalysis>(config.AnalysisCount);   //Only for Compact....

            // The analysis Number equals its position, which is the index that the report control
            // byte's low nibble selects.
            for (byte analysisCounter = 0; analysisCounter < allAnalysis.Capacity; analysisCounter++)
            {
                //analysis data
                DataManagerCompactAnalysis analysis = new DataManagerCompactAnalysis
                    {
                        Mode = (DataManagerAnalysisMode)br.ReadByte(),
                        Interval = DataManagerAnalysisIntervals.Off,
                        Number = analysisCounter
                    };

                allAnalysis.Add(analysis);
            }



            // Version 0 and 1 files have no interval byte, so Intermediate analyses get interval
            // value 0.
            var interval = (DataManagerAnalysisIntervals)(CurrentProtocolVersion <= 1 ? 0 : br.ReadByte());
            // Non-Intermediate analyses keep Off, so GetAnalysisInterval returns Off for their
            // reports.
            allAnalysis.ForEach(a =>
            {
                if (a.Mode == DataManagerAnalysisMode.Intermediate)
                {
                    a.Interval = interval;
                }
            });
            return allAnalysis;
        }
        #endregion

        /// <summary>
        /// Holds the most recent batch record of a report group until the next 0xFF entry replaces
        /// it.
        /// </summary>
        private sealed class BatchInfo
        {
            public string Name { get; set; }
            public uint Number { get; set; }
            public byte Flag { get; set; }
        }
    }
}
