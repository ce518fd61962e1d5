/*
 * Parses a version-2 binary logbook stream into typed log objects, one shape per logbook type.
 * ReadLogFile turns on CRC calculation, wraps the stream in a ByteReader and a DataReaderVersion2,
 * reads the start block and then picks a per-type reader from its LogbookType. Each per-type
 * reader clears StartTime, StopTime and Count and passes a parsing delegate to the nested
 * LogReaderVersion2. That class reads the data-set version header, runs the delegate, reads the
 * stop block and checks its CRC. Entries whose timestamp falls outside the requested range are
 * still consumed but not kept. Kept entries widen the time range and raise the count, so those
 * three properties describe the latest log read by this instance.
 */
using System;
using System.IO;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks;
using Jalvirio.Shared.Logging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Reader
{
    /// <summary>
    /// Holds no stream state of its own; each public read builds a fresh ByteReader and
    /// DataReaderVersion2 over the stream it is given. Only StartTime, StopTime and Count carry
    /// over between calls.
    /// </summary>
    internal class LogFileReaderVersion2 : ILogFileReader
    {
        /// <summary>
        /// Earliest timestamp of the entries kept by the last log read, or null if none passed the
        /// filter. When ReadLogFile returns null because the start block fails, the values from the
        /// previous read stay in place.
        /// </summary>
        public DateTime? StartTime { get; private set; }
        /// <summary>
        /// Latest timestamp of the kept entries, maintained together with StartTime by
        /// UpdateTimeRange.
        /// </summary>
        public DateTime? StopTime { get; private set; }
        /// <summary>
        /// Number of entries that passed the time filter and were added to the log. Skipped unknown
        /// entries and rejected entries are not counted.
        /// </summary>
        public int Count { get; private set; }

        /// <summary>
        /// Probes only the header. Before each field it checks that enough bytes remain, and it
        /// returns null rather than reading past the end. A zero log-file version, a missing or
        /// non-zero main format version, or any string that comes back null also gives null. Unlike
        /// the unchecked ReadStartBlock, it leaves HumanReadableName unset and does not enable
        /// checksum calculation.
        /// </summary>
        public IStartBlock ReadStartBlockSafe(Stream stream)
        {
            var byteReader = new ByteReader(stream, LogFileVersion.Version2);
            var dataReader = new DataReaderVersion2(byteReader);

            var logFileVersion = BlockReader.ReadLogFileVersionSafe(dataReader);
            // A log-file version of 0 counts as an unreadable header, so the probe gives up before
            // touching the format version.
            if (logFileVersion == 0)
                return null;

            var dataSetVersionFormatVersion = BlockReader.ReadHeaderVersionStructureSafe(dataReader);
            if (dataSetVersionFormatVersion == null || dataSetVersionFormatVersion.MainVersion != 0)
                return null;

            var result = new StartBlock { Version = logFileVersion };

            // This is 2 + 1 + 4 = 7 bytes: the unnamed ushort, the logbook type byte and the uint
            // size. One check covers all three reads that follow, so none of them can run off the
            // end.
            const int bytesUntilDeviceName = sizeof(ushort) + sizeof(byte) + sizeof(uint);
            if (!byteReader.ContainsByteCount(bytesUntilDeviceName))
                return null;
            // The value is discarded, but the two bytes must still be consumed so that the logbook
            // type byte is read from the right offset.
            dataReader.ReadUInt16();
            result.LogbookType = (LogbookType)dataReader.ReadUInt8();
            result.Size = dataReader.ReadUInt32();

            //bytesUntilDeviceTag = sizeof(1 byte string length)
            const int bytesUntilDeviceTag = 1;
            // Only the length byte is checked here. Whether the string body is complete is left to
            // ReadAsciiStringSafe, and its null result ends the probe. The same one-byte check is
            // reused before every string field below.
            if (!byteReader.ContainsByteCount(bytesUntilDeviceTag))
                return null;
            result.SerialNumber = dataReader.ReadAsciiStringSafe();
            if (result.SerialNumber == null)
                return null;

            if (!byteReader.ContainsByteCount(bytesUntilDeviceTag))
                return null;
            result.OrderNumber = dataReader.ReadAsciiStringSafe();
            if (result.OrderNumber == null)
                return null;

            if (!byteReader.ContainsByteCount(bytesUntilDeviceTag))
                return null;
            result.OrderIdent = dataReader.ReadAsciiStringSafe();
            if (result.OrderIdent == null)
                return null;

            // Each fixed-size constant is sized for the field read straight after its check, here
            // the uint firmware version. The constant's name refers to the field that follows that
            // one.
            const int bytesUntilFirmwareBuildNumber = sizeof(uint);
            if (!byteReader.ContainsByteCount(bytesUntilFirmwareBuildNumber))
                return null;
            result.FirmwareVersion = dataReader.ReadUInt32();
            // Two bytes for the ushort firmware build number read next.
            const int bytesUntilEnpVersion = sizeof(ushort);
            if (!byteReader.ContainsByteCount(bytesUntilEnpVersion))
                return null;
            result.FirmwareBuildNumber = dataReader.ReadUInt16();
            if (!byteReader.ContainsByteCount(bytesUntilDeviceTag))
                return null;
            result.EnpVersion = dataReader.ReadAsciiStringSafe();
            if (result.EnpVersion == null)
                return null;

            if (!byteReader.ContainsByteCount(bytesUntilDeviceTag))
                return null;
            result.DeviceTag = dataReader.ReadAsciiStringSafe();
            if (result.DeviceTag == null)
                return null;

            if (!byteReader.ContainsByteCount(bytesUntilDeviceTag))
                return null;
            result.DeviceName = dataReader.ReadAsciiStringSafe();
            if (result.DeviceName == null)
                return null;

            // Two bytes for the ushort manufacturer id. That is the last field read, and nothing
            // after it is consumed.
            const int bytesUntilUnitVersionStructCount = sizeof(ushort);
            if (!byteReader.ContainsByteCount(bytesUntilUnitVersionStructCount))
                return null;
            result.ManufacturerId = dataReader.ReadUInt16();

            return result;
        }

        /// <summary>
        /// Reads the same header layout without any availability checks, through the static
        /// overload. The reader built here does not have checksum calculation enabled.
        /// </summary>
        public IStartBlock ReadStartBlock(Stream stream)
        {
            var byteReader = new ByteReader(stream, LogFileVersion.Version2);
            var dataReader = new DataReaderVersion2(byteReader);
            return ReadStartBlock(dataReader);
        }

        /// <summary>
        /// Reads the data-set version header and discards it, then reads the format version. Only
        /// main version 0 is parsed, using the version-2 channel configuration layout. Any other
        /// main version returns null without reading further.
        /// </summary>
        public IDataChannelConfigurationBlock ReadChannelConfigurationBlock(Stream stream, uint firmwareVersion)
        {
            var byteReader = new ByteReader(stream, LogFileVersion.Version2);
            var dataReader = new DataReaderVersion2(byteReader);
            // Read header
            BlockReader.ReadDataSetVersionHeader(dataReader);
            var dataSetFormatVersion = BlockReader.ReadHeaderVersionStructureSafe(dataReader);

            if (dataSetFormatVersion.MainVersion == 0)
                return BlockReader.ReadDataChannelConfigurationBlockVersion2(dataReader);

            return null;
        }

        
        /// <summary>
        /// Same sequence as ReadChannelConfigurationBlock, but main version 0 is parsed with the
        /// version-3 channel configuration layout used by analyzer data logs.
        /// </summary>
        public IAnalysatorDataChannelConfigurationBlock ReadAnalysatorChannelConfigurationBlock(Stream stream, uint firmwareVersion)
        { 
            var byteReader = new ByteReader(stream, LogFileVersion.Version2);
            var dataReader = new DataReaderVersion2(byteReader);
            // Read header
            BlockReader.ReadDataSetVersionHeader(dataReader);
            var dataSetFormatVersion = BlockReader.ReadHeaderVersionStructureSafe(dataReader);

            if (dataSetFormatVersion.MainVersion == 0)
                return BlockReader.ReadDataChannelConfigurationBlockVersion3(dataReader);

            return null;
        }

        public ILogFile ReadLogFile(Stream stream)
        {
            // MinValue and MaxValue make the inclusive range filter accept every timestamp, so
            // every known entry is kept.
            return ReadLogFile(stream, DateTime.MinValue, DateTime.MaxValue);
        }

        /// <summary>
        /// Both bounds are inclusive. With startTime 10:00 and stopTime 12:00, an entry at 12:00 is
        /// kept and one at 12:00:01 is dropped, but both are fully read. Checksum calculation is
        /// enabled before the start block is read, so those bytes are read with it already on.
        /// </summary>
        public ILogFile ReadLogFile(Stream stream, DateTime startTime, DateTime stopTime)
        {
            var byteReader = new ByteReader(stream, LogFileVersion.Version2) { EnableChecksumCalculation = true };
            var dataReader = new DataReaderVersion2(byteReader);

            // Read header
            var start = ReadStartBlock(dataReader);
            if (start == null)
                return null;
            // LogbookType comes from a raw byte cast, so it can hold a value with no named member.
            // Such values match no case and fall through to the final null.
            switch (start.LogbookType)
            {
                case LogbookType.HardwareLogbook:
                    return ReadHardwareLog(dataReader, startTime, stopTime, start);
                case LogbookType.VersionLogbook:
                    return ReadVersionLog(dataReader, startTime, stopTime, start);
                case LogbookType.DiagnosticsLogbook:
                    return ReadDiagnosisLog(dataReader, startTime, stopTime, start);
                case LogbookType.OperationLogbook:
                    return ReadParameterLog(dataReader, startTime, stopTime, start);
                case LogbookType.CalibrationLogbook:
                    return ReadCalibrationLog(dataReader, startTime, stopTime, start);
                case LogbookType.AnalyzerCalibrationLogbook:
                    return ReadAnalyzerCalibrationLog(dataReader, startTime, stopTime, start);
                case LogbookType.ProgramLogbook:
                    return ReadProgramLog(dataReader, startTime, stopTime, start);
                case LogbookType.DataLogbook:
                    return ReadDataLog(dataReader, startTime, stopTime, start);
                case LogbookType.AnalyzerDataLogbook:
                    return ReadAnalyzerDataLog(dataReader, startTime, stopTime, start);
                case LogbookType.AnalyzerEventLogbook:
                    return ReadAnalyzerEventLog(dataReader, startTime, stopTime, start);
            }
            return null;
        }

        /// <summary>
        /// C# evaluates object initializer assignments in textual order, so the order of the
        /// assignments below is the field order in the stream. Reordering them would misread every
        /// field after the change. Only a non-zero main version yields null here, and ReadLogFile
        /// then returns null too.
        /// </summary>
        private static IStartBlock ReadStartBlock(DataReaderVersion2 dataReader)
        {
            var logFileVersion = BlockReader.ReadLogFileVersionSafe(dataReader);
            var version = BlockReader.ReadHeaderVersionStructureSafe(dataReader);

            if (version.MainVersion != 0)
                return null;

            // Same unnamed ushort as in ReadStartBlockSafe; it is consumed to stay aligned with
            // the logbook type byte.
            dataReader.ReadUInt16();
            var startBlock = new StartBlock
                   {
                       Version = logFileVersion,
                       LogbookType = (LogbookType)dataReader.ReadUInt8(),
                       Size = dataReader.ReadUInt32(),
                       SerialNumber = dataReader.ReadAsciiString(),
                       OrderNumber = dataReader.ReadAsciiString(),
                       OrderIdent = dataReader.ReadAsciiString(),
                       FirmwareVersion = dataReader.ReadUInt32(),
                       FirmwareBuildNumber = dataReader.ReadUInt16(),
                       EnpVersion = dataReader.ReadAsciiString(),
                       DeviceTag = dataReader.ReadAsciiString(),
                       DeviceName = dataReader.ReadAsciiString(),
                       ManufacturerId = dataReader.ReadUInt16()
                   };
            // Names the log after the device name read above; the safe probe does not set this.
            startBlock.HumanReadableName = startBlock.DeviceName;
            return startBlock;
        }

        /// <summary>
        /// StartBlock.Size is used as the number of entries. Each entry begins with a header
        /// resolved against logFile.DataSetVersions. Data-set type 0 is parsed as a hardware block
        /// and any other type is skipped by its byte size. The trailing DMVS blocks are skipped
        /// either way.
        /// </summary>
        private IHardwareLog ReadHardwareLog(DataReaderVersion2 dataReaderVersion2, DateTime startTime, DateTime stopTime, IStartBlock startBlock)
        {
            StartTime = null;
            StopTime = null;
            Count = 0;

            // ReadFrom runs the delegate before it returns, so the lambda sees this call's
            // startTime and stopTime. ReadFrom has also already filled DataSetVersions, which the
            // entry headers need.
            return new LogReaderVersion2<HardwareLog>((logFile, dataReader) =>
            {
                var blockCount = logFile.StartBlock.Size;
                for (var i = 0U; i < blockCount; ++i)
                {
                    var logbookEntryHeader = BlockReader.ReadDataSetVersionStructureForLogbookEntry(dataReader, logFile.DataSetVersions);
                    switch (logbookEntryHeader.DataSetVersionStructure.DataSetType)
                    {
                        case 0:
                            ReadHardwareLogMainVersion0(logFile, dataReader, startTime, stopTime);
                            // dataReaderVersion2 and the lambda's dataReader are the same
                            // instance, because ReadFrom passes its argument to the delegate.
                            ReadUnknownDmvsBlocks(dataReaderVersion2, logbookEntryHeader.DataSetVersionStructure);
                            break;
                        default:
                            // Skipping by the header's size keeps the stream aligned, so the next
                            // header is read at its true offset.
                            dataReader.ReadAndDiscardBytes(logbookEntryHeader.Size);
                            ReadUnknownDmvsBlocks(dataReader, logbookEntryHeader.DataSetVersionStructure);
                            break;
                    }
                }
            }, startBlock).ReadFrom(dataReaderVersion2);
        }

        /// <summary>
        /// The block is read in full before the time check, so a rejected entry still moves the
        /// reader past its bytes.
        /// </summary>
        private void ReadHardwareLogMainVersion0(HardwareLog logFile, DataReaderVersion2 dataReader, DateTime startTime, DateTime stopTime)
        {
            var block = BlockReader.ReadHwBlockVersion2(dataReader);
            var timeStamp = block.TimeStamp;
            if (timeStamp < startTime || timeStamp > stopTime)
                return;

            logFile.AddHwBlock(block);
            UpdateTimeRange(timeStamp);
            ++Count;
        }

        /// <summary>
        /// Same entry loop as the hardware log, with type 0 parsed as a version block.
        /// </summary>
        private IVersionLog ReadVersionLog(DataReaderVersion2 dataReaderVersion2, DateTime startTime, DateTime stopTime, IStartBlock startBlock)
        {
            StartTime = null;
            StopTime = null;
            Count = 0;

            return new LogReaderVersion2<VersionLog>((logFile, dataReader) =>
            {
                var blockCount = logFile.StartBlock.Size;
                for (var i = 0U; i < blockCount; ++i)
                {
                    var logbookEntryHeader = BlockReader.ReadDataSetVersionStructureForLogbookEntry(dataReader, logFile.DataSetVersions);
                    switch (logbookEntryHeader.DataSetVersionStructure.DataSetType)
                    {
                        case 0:
                            ReadVersionLogMainVersion0(logFile, dataReader, startTime, stopTime);
                            ReadUnknownDmvsBlocks(dataReaderVersion2, logbookEntryHeader.DataSetVersionStructure);
                            break;
                        default:
                            dataReader.ReadAndDiscardBytes(logbookEntryHeader.Size);
                            ReadUnknownDmvsBlocks(dataReader, logbookEntryHeader.DataSetVersionStructure);
                            break;
                    }
                }
            }, startBlock).ReadFrom(dataReaderVersion2);
        }

        private void ReadVersionLogMainVersion0(VersionLog logFile, DataReaderVersion2 dataReader, DateTime startTime, DateTime stopTime)
        {
            var block = BlockReader.ReadVerBlock(dataReader);
            var timeStamp = block.TimeStamp;
            if (timeStamp < startTime || timeStamp > stopTime)
                return;

            logFile.AddVerBlock(block);
            UpdateTimeRange(timeStamp);
            ++Count;
        }

        /// <summary>
        /// Same entry loop as the hardware log, with type 0 parsed as a diagnosis block.
        /// </summary>
        private IDiagnosisLog ReadDiagnosisLog(DataReaderVersion2 dataReaderVersion2, DateTime startTime, DateTime stopTime, IStartBlock startBlock)
        {
            StartTime = null;
            StopTime = null;
            Count = 0;

            return new LogReaderVersion2<DiagnosisLog>((logFile, dataReader) =>
            {
                var blockCount = logFile.StartBlock.Size;
                for (var i = 0U; i < blockCount; ++i)
                {
                    var logbookEntryHeader = BlockReader.ReadDataSetVersionStructureForLogbookEntry(dataReader, logFile.DataSetVersions);
                    switch (logbookEntryHeader.DataSetVersionStructure.DataSetType)
                    {
                        case 0:
                            ReadDiagnosisLogMainVersion0(logFile, dataReader, startTime, stopTime);
                            ReadUnknownDmvsBlocks(dataReaderVersion2, logbookEntryHeader.DataSetVersionStructure);
                            break;
                        default:
                            dataReader.ReadAndDiscardBytes(logbookEntryHeader.Size);
                            ReadUnknownDmvsBlocks(dataReader, logbookEntryHeader.DataSetVersionStructure);
                            break;
                    }
                }
            }, startBlock).ReadFrom(dataReaderVersion2);
        }

        private void ReadDiagnosisLogMainVersion0(DiagnosisLog logFile, DataReaderVersion2 dataReader, DateTime startTime, DateTime stopTime)
        {
            var block = BlockReader.ReadDiagBlockVersion2(dataReader);
            var timeStamp = block.TimeStamp;
            if (timeStamp < startTime || timeStamp > stopTime)
                return;

            logFile.AddDiagBlock(block);
            UpdateTimeRange(timeStamp);
            ++Count;
        }

        /// <summary>
        /// Same entry loop as the hardware log, with type 0 parsed as a parameter block.
        /// </summary>
        private IParameterLog ReadParameterLog(DataReaderVersion2 dataReaderVersion2, DateTime startTime, DateTime stopTime, IStartBlock startBlock)
        {
            StartTime = null;
            StopTime = null;
            Count = 0;

            return new LogReaderVersion2<ParameterLog>((logFile, dataReader) =>
            {
                var blockCount = logFile.StartBlock.Size;
                for (var i = 0U; i < blockCount; ++i)
                {
                    var logbookEntryHeader = BlockReader.ReadDataSetVersionStructureForLogbookEntry(dataReader, logFile.DataSetVersions);

                    switch (logbookEntryHeader.DataSetVersionStructure.DataSetType)
                    {
                        case 0:
                            ReadParameterLogMainVersion0(logFile, dataReader, startTime, stopTime);
                            ReadUnknownDmvsBlocks(dataReaderVersion2, logbookEntryHeader.DataSetVersionStructure);
                            break;
                        default:
                            dataReader.ReadAndDiscardBytes(logbookEntryHeader.Size);
                            ReadUnknownDmvsBlocks(dataReader, logbookEntryHeader.DataSetVersionStructure);
                            break;
                    }
                }
            }, startBlock).ReadFrom(dataReaderVersion2);
        }

        private void ReadParameterLogMainVersion0(ParameterLog logFile, DataReaderVersion2 dataReader, DateTime startTime, DateTime stopTime)
        {
            var block = BlockReader.ReadParamBlock(dataReader);
            var timeStamp = block.TimeStamp;
            if (timeStamp < startTime || timeStamp > stopTime)
                return;

            logFile.AddParamBlock(block);
            UpdateTimeRange(timeStamp);
            ++Count;
        }

        /// <summary>
        /// After the data-set version header, one format version and one unit-version header are
        /// read for the whole log. Main version 0 is parsed. For any other version, every entry is
        /// skipped by its header size and null is returned. Even then ReadFrom still reads the stop
        /// block and checks the CRC, so a mismatch throws instead of returning null.
        /// </summary>
        private IAnalyzerCalibrationLog ReadAnalyzerCalibrationLog(DataReaderVersion2 dataReaderVersion2, DateTime startTime, DateTime stopTime, IStartBlock startBlock)
        {
            StartTime = null;
            StopTime = null;
            Count = 0;

            // Captured by the lambda below. The delegate runs inside ReadFrom, so the flag holds
            // its final value by the return statement.
            var mainVersionIsUnknown = false;
            var analyzerLogFile = new LogReaderVersion2<AnalyzerCalibrationLog>((logFile, dataReader) =>
            {
                var dataSetFormatVersion = BlockReader.ReadHeaderVersionStructureSafe(dataReaderVersion2);
                // The unit-version header read here is handed to every calibration block of the
                // log as its LogbookHeader.
                var uvHeader = BlockReader.ReadUnitVersionHeader(dataReaderVersion2, true);
                switch (dataSetFormatVersion.MainVersion)
                {
                    case 0:
                        ReadAnalyzerCalibrationLogMainVersion0(logFile, dataReader, startTime, stopTime, uvHeader);
                        break;
                    default:
                        var blockCount = logFile.StartBlock.Size;
                        // Counts come from StartBlock.Size just as in the known path. Each skipped
                        // entry also has its trailing DMVS blocks consumed, so the stop block is
                        // reached at the right offset.
                        for (var i = 0U; i < blockCount; ++i)
                        {
                            var logbookEntryHeader = BlockReader.ReadDataSetVersionStructureForLogbookEntry(dataReader, logFile.DataSetVersions);
                            dataReader.ReadAndDiscardBytes(logbookEntryHeader.Size);
                            ReadUnknownDmvsBlocks(dataReader, logbookEntryHeader.DataSetVersionStructure);
                        }
                        mainVersionIsUnknown = true;
                        break;
                }
            }, startBlock).ReadFrom(dataReaderVersion2);

            return mainVersionIsUnknown ? null : analyzerLogFile;
        }

        /// <summary>
        /// Entries here have no data-set version header. Each one starts with a ushort length and a
        /// type byte, both consumed and ignored. Next come the base block and three lists, each
        /// prefixed by a one-byte count, so each list holds at most 255 items. No DMVS skipping
        /// happens per entry in this path.
        /// </summary>
        private void ReadAnalyzerCalibrationLogMainVersion0(AnalyzerCalibrationLog logFile, DataReaderVersion2 dataReader, DateTime startTime, DateTime stopTime, UnitVersionHeader header)
        {
            var blockCount = logFile.StartBlock.Size;
            for (var i = 0U; i < blockCount; ++i)
            {
                dataReader.ReadUInt16(); //blocklength does not need to be read manually
                dataReader.ReadUInt8(); //caldatasettype already known
                // Every block gets the shared unit-version header and the analyzer calibration
                // type, whatever the base block read.
                var block = new AnalyzerCalBlock(); 
                block.BaseBlock = BlockReader.ReadAnalyzerCalBaseBlock(dataReader);
                block.BaseBlock.LogbookHeader = header;
                block.BaseBlock.CalibrationDataSetType = CalibrationDataSetType.AnalyzerCalibration;

                // The list order in the stream is results, then additional info, then calibration
                // points. Reading them in any other order would misparse the rest of the entry.
                var resultBlockCount = dataReader.ReadUInt8();
                for (var j = 0; j < resultBlockCount; ++j)
                {
                    IAnalyzerCalResultBlock resultBlock = BlockReader.ReadAnalyzerCalResultBlock(dataReader, header);
                    block.AddResultBlock(resultBlock);
                }
                var additionalInfoBlockCount = dataReader.ReadUInt8();
                for (var j = 0; j < additionalInfoBlockCount; ++j)
                {
                    IAnalyzerCalAdditionalInfoBlock additionalInfoBlock = BlockReader.ReadAnalyzerCalAdditionalInfoBlock(dataReader, header);
                    block.AddAdditionalInfoBlock(additionalInfoBlock);
                }

                var calPointBlockCount = dataReader.ReadUInt8();
                for (var j = 0; j < calPointBlockCount; ++j)
                {
                    var point = BlockReader.ReadAnalyzerCalPointBlock(dataReader, header);
                    block.AddPointBlock(point);
                }
                // The filter runs only after all sub-blocks are read, so continue moves to the
                // next entry with the reader already past this one.
                var timeStamp = block.BaseBlock.TimeStamp;
                if (timeStamp < startTime || timeStamp > stopTime)
                    continue;

                logFile.AddAnalyzerCalibrationBlock(block);
                UpdateTimeRange(timeStamp);
                ++Count;
            }
        }

        /// <summary>
        /// Same shape as ReadAnalyzerCalibrationLog: one shared format version and unit-version
        /// header, main version 0 parsed, other versions skipped entry by entry and reported as
        /// null.
        /// </summary>
        private ICalibrationLog ReadCalibrationLog(DataReaderVersion2 dataReaderVersion2, DateTime startTime, DateTime stopTime, IStartBlock startBlock)
        {
            StartTime = null;
            StopTime = null;
            Count = 0;

            var mainVersionIsUnknown = false;
            var calibrationLogFile = new LogReaderVersion2<CalibrationLog>((logFile, dataReader) =>
            {
                var dataSetFormatVersion = BlockReader.ReadHeaderVersionStructureSafe(dataReaderVersion2);
                var uvHeader = BlockReader.ReadUnitVersionHeader(dataReaderVersion2, true);
                switch (dataSetFormatVersion.MainVersion)
                {
                    case 0:
                        ReadCalibrationLogMainVersion0(logFile, dataReader, startTime, stopTime, uvHeader);
                        break;
                    default:
                        var blockCount = logFile.StartBlock.Size;
                        for (var i = 0U; i < blockCount; ++i)
                        {
                            var logbookEntryHeader = BlockReader.ReadDataSetVersionStructureForLogbookEntry(dataReader, logFile.DataSetVersions);
                            dataReader.ReadAndDiscardBytes(logbookEntryHeader.Size);
                            ReadUnknownDmvsBlocks(dataReader, logbookEntryHeader.DataSetVersionStructure);
                        }
                        mainVersionIsUnknown = true;
                        break;
                }
            }, startBlock).ReadFrom(dataReaderVersion2);

            return mainVersionIsUnknown ? null : calibrationLogFile;
        }

        /// <summary>
        /// Unlike the analyzer calibration path, each entry here has its own data-set version
        /// header. Type 0 is read as a Memosens calibration, type 1 as a sampler calibration, and
        /// any other type is skipped by size. Trailing DMVS blocks are consumed after each entry.
        /// </summary>
        private void ReadCalibrationLogMainVersion0(CalibrationLog logFile, DataReaderVersion2 dataReader, DateTime startTime, DateTime stopTime, UnitVersionHeader header)
        {
            var blockCount = logFile.StartBlock.Size;
            for (var i = 0U; i < blockCount; ++i)
            {
                var logbookEntryHeader = BlockReader.ReadDataSetVersionStructureForLogbookEntry(dataReader, logFile.DataSetVersions);
                switch (logbookEntryHeader.DataSetVersionStructure.DataSetType)
                {
                    case 0:
                        ReadCalibrationLogVersion0(logFile, dataReader, startTime, stopTime, header);
                        ReadUnknownDmvsBlocks(dataReader, logbookEntryHeader.DataSetVersionStructure);
                        break;
                    case 1:
                        ReadCalibrationLogVersion1(logFile, dataReader, startTime, stopTime, header);
                        ReadUnknownDmvsBlocks(dataReader, logbookEntryHeader.DataSetVersionStructure);
                        break;
                    default:
                        dataReader.ReadAndDiscardBytes(logbookEntryHeader.Size);
                        ReadUnknownDmvsBlocks(dataReader, logbookEntryHeader.DataSetVersionStructure);
                        break;
                }
            }
        }

        /// <summary>
        /// The stream order is base block, a byte-counted list of results, a byte-counted list of
        /// references, then two optional blocks. Each optional block is preceded by a bool saying
        /// whether it is present. When a flag is false, nothing further is read for that block.
        /// </summary>
        private void ReadCalibrationLogVersion0(CalibrationLog logFile, DataReaderVersion2 dataReader, DateTime startTime, DateTime stopTime, UnitVersionHeader header)
        {
            var block = new CalBlock();
            block.BaseBlock = BlockReader.ReadCalBaseBlock(dataReader);
            block.BaseBlock.LogbookHeader = header;
            block.BaseBlock.CalibrationDataSetType = CalibrationDataSetType.MemosensCalibration;

            var resultBlockCount = dataReader.ReadUInt8();
            for (var j = 0; j < resultBlockCount; ++j)
            {
                var resultBlock = BlockReader.ReadCalResultBlock(dataReader, header);
                block.AddResultBlock(resultBlock);
            }

            var refBlockCount = dataReader.ReadUInt8();
            for (var j = 0; j < refBlockCount; ++j)
            {
                var calReferenceBlock = BlockReader.ReadCalReferenceBlock(dataReader, header);
                block.AddReferenceBlock(calReferenceBlock);
            }

            // A false flag means no data-set block follows, so the next byte read is the
            // standard-addition flag.
            var dataSetBlockExists = dataReader.ReadBool();
            if (dataSetBlockExists)
            {
                var dataSetBlock = BlockReader.ReadCalDataSetBlock(dataReader, header);
                block.AddDataSetBlock(dataSetBlock);
            }

            var stdAddBlockExists = dataReader.ReadBool();
            if (stdAddBlockExists)
            {
                var stdAddBlock = BlockReader.ReadCalStandardAdditionBlock(dataReader, header);
                block.AddStandardAddtionBlock(stdAddBlock);
            }

            var timeStamp = block.BaseBlock.TimeStamp;
            if (timeStamp < startTime || timeStamp > stopTime)
                return;

            logFile.AddCalibrationBlock(block);
            UpdateTimeRange(timeStamp);
            ++Count;
        }

        /// <summary>
        /// Sampler calibration layout: the sampler base block, a byte-counted list of results, and
        /// a byte-counted list of samples. It has no optional blocks.
        /// </summary>
        private void ReadCalibrationLogVersion1(CalibrationLog logFile, DataReaderVersion2 dataReader, DateTime startTime, DateTime stopTime, UnitVersionHeader header)
        {
            var block = new CalBlock();
            block.BaseBlock = BlockReader.ReadSamplerCalBaseBlock(dataReader);
            block.BaseBlock.LogbookHeader = header;
            block.BaseBlock.CalibrationDataSetType = CalibrationDataSetType.SamplerCalibration;

            var resultBlockCount = dataReader.ReadUInt8();
            for (var j = 0; j < resultBlockCount; ++j)
            {
                // Result blocks are given only header.UnitIdVersion here, while the Memosens path
                // passes the whole header.
                var resultBlock = BlockReader.ReadCalResultBlock(dataReader, header.UnitIdVersion);
                block.AddResultBlock(resultBlock);
            }

            var sampleCount = dataReader.ReadUInt8();
            for (var j = 0; j < sampleCount; ++j)
            {
                var calibrationSampleBlock = BlockReader.ReadCalSampleBlock(dataReader, header);
                block.AddCalibrationSampleBlock(calibrationSampleBlock);
            }

            var timeStamp = block.BaseBlock.TimeStamp;
            if (timeStamp < startTime || timeStamp > stopTime)
                return;

            logFile.AddCalibrationBlock(block);
            UpdateTimeRange(timeStamp);
            ++Count;
        }

        /// <summary>
        /// Same shape as the calibration readers: one shared format version and unit-version
        /// header, with main version 0 parsed and other versions skipped and reported as null.
        /// </summary>
        private IProgramLog ReadProgramLog(DataReaderVersion2 dataReaderVersion2, DateTime startTime, DateTime stopTime, IStartBlock startBlock)
        {
            StartTime = null;
            StopTime = null;
            Count = 0;

            var foundUnknownProgamBlock = false;
            var programLog = new LogReaderVersion2<ProgramLog>((logFile, dataReader) =>
            {
                var dataSetFormatVersion = BlockReader.ReadHeaderVersionStructureSafe(dataReaderVersion2);
                var uvHeader = BlockReader.ReadUnitVersionHeader(dataReaderVersion2, true);
                switch (dataSetFormatVersion.MainVersion)
                {
                    case 0:
                        ReadProgramLogMainVersion0(logFile, dataReader, startTime, stopTime, uvHeader);
                        break;
                    default:
                        var blockCount = logFile.StartBlock.Size;
                        for (var i = 0U; i < blockCount; ++i)
                        {
                            var logbookEntryHeader = BlockReader.ReadDataSetVersionStructureForLogbookEntry(dataReader, logFile.DataSetVersions);
                            dataReader.ReadAndDiscardBytes(logbookEntryHeader.Size);
                            ReadUnknownDmvsBlocks(dataReader, logbookEntryHeader.DataSetVersionStructure);
                        }
                        foundUnknownProgamBlock = true;
                        break;
                }
            }, startBlock).ReadFrom(dataReaderVersion2);

            return foundUnknownProgamBlock ? null : programLog;
        }

        /// <summary>
        /// Data-set types 0 through 7 all go to one block reader, which receives the type to choose
        /// the layout. Types 8 and above are skipped by their header size.
        /// </summary>
        private void ReadProgramLogMainVersion0(ProgramLog logFile, DataReaderVersion2 dataReader, DateTime startTime, DateTime stopTime, UnitVersionHeader unitVersionHeader)
        {
            var blockCount = logFile.StartBlock.Size;
            for (var i = 0U; i < blockCount; ++i)
            {
                var logbookEntryHeader = BlockReader.ReadDataSetVersionStructureForLogbookEntry(dataReader, logFile.DataSetVersions);
                switch (logbookEntryHeader.DataSetVersionStructure.DataSetType)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                        ReadProgramBlockVersion2(logFile, dataReader, logbookEntryHeader.DataSetVersionStructure.DataSetType, startTime, stopTime, unitVersionHeader);
                        ReadUnknownDmvsBlocks(dataReader, logbookEntryHeader.DataSetVersionStructure);
                        break;
                    default:
                        dataReader.ReadAndDiscardBytes(logbookEntryHeader.Size);
                        ReadUnknownDmvsBlocks(dataReader, logbookEntryHeader.DataSetVersionStructure);
                        break;
                }
            }
        }

        /// <summary>
        /// The time filter is applied after the block is fully read, so rejected entries still
        /// advance the reader.
        /// </summary>
        private void ReadProgramBlockVersion2(ProgramLog logFile, DataReaderVersion2 dataReader, ushort dataSetType, DateTime startTime, DateTime stopTime, UnitVersionHeader unitVersionHeader)
        {
            var block = BlockReader.ReadProgramBlockVersion2(dataReader, dataSetType, unitVersionHeader);
            var timeStamp = block.TimeStamp;
            if (timeStamp < startTime || timeStamp > stopTime)
                return;

            logFile.AddProgramBlock(block);
            UpdateTimeRange(timeStamp);
            ++Count;
        }

        /// <summary>
        /// Unlike the entry-based logs, a single logbook entry header is read for the whole log,
        /// before the block format version. Main version 0 reads the channel configuration and then
        /// the measurement blocks. For any other version, the configuration is skipped by a ushort
        /// length prefix and the data is skipped as fixed-size records.
        /// </summary>
        private IDataLog ReadDataLog(DataReaderVersion2 dataReaderVersion2, DateTime startTime, DateTime stopTime, IStartBlock startBlock)
        {
            StartTime = null;
            StopTime = null;
            Count = 0;

            var unknownDataLogFound = false;
            var dataLog = new LogReaderVersion2<DataLog>((logFile, dataReader) =>
            {
                var logbookEntryHeader = BlockReader.ReadDataSetVersionStructureForLogbookEntry(dataReader, logFile.DataSetVersions);
                // The format version comes after the entry header here, while the calibration and
                // program readers read it first; the order must follow the stream layout.
                var blockFormatVersion = BlockReader.ReadHeaderVersionStructureSafe(dataReaderVersion2);
                if (blockFormatVersion.MainVersion == 0)
                {
                    ReadDataLogMainVersion0(logFile, dataReader, startTime, stopTime);
                }
                else
                {
                    // The configuration layout is unknown here, so its size is read from a
                    // two-byte prefix and that many bytes are discarded.
                    var dataChannelConfigBlockSize = dataReader.ReadUInt16();
                    dataReader.ReadAndDiscardBytes(dataChannelConfigBlockSize);
                    var blockCount = logFile.StartBlock.Size;
                    for (var i = 0U; i < blockCount; ++i)
                    {
                        // Every record is taken to be logbookEntryHeader.Size bytes long. With
                        // Size 4 in the start block and a header size of 12, the loop discards 48
                        // bytes.
                        dataReader.ReadAndDiscardBytes(logbookEntryHeader.Size);
                    }
                    unknownDataLogFound = true;
                }
                // DMVS blocks are skipped once for the whole log, after all the measurement data,
                // using the single entry header read above.
                ReadUnknownDmvsBlocks(dataReaderVersion2, logbookEntryHeader.DataSetVersionStructure);
            }, startBlock).ReadFrom(dataReaderVersion2);

            return unknownDataLogFound ? null : dataLog;
        }

        /// <summary>
        /// Same as ReadDataLog, except that main version 0 reads the version-3 channel
        /// configuration through ReadAnalysatorDataLogMainVersion0.
        /// </summary>
        private IAnalysatorDataLog ReadAnalyzerDataLog(DataReaderVersion2 dataReaderVersion2, DateTime startTime, DateTime stopTime, IStartBlock startBlock)
        {
            StartTime = null;
            StopTime = null;
            Count = 0;

            var unknownDataLogFound = false;
            var dataLog = new LogReaderVersion2<AnalysatorDataLog>((logFile, dataReader) =>
            {
                var logbookEntryHeader = BlockReader.ReadDataSetVersionStructureForLogbookEntry(dataReader, logFile.DataSetVersions);
                var blockFormatVersion = BlockReader.ReadHeaderVersionStructureSafe(dataReaderVersion2);
                if (blockFormatVersion.MainVersion == 0)
                {
                    ReadAnalysatorDataLogMainVersion0(logFile, dataReader, startTime, stopTime);
                }
                else
                {
                    var dataChannelConfigBlockSize = dataReader.ReadUInt16();
                    dataReader.ReadAndDiscardBytes(dataChannelConfigBlockSize);
                    var blockCount = logFile.StartBlock.Size;
                    for (var i = 0U; i < blockCount; ++i)
                    {
                        dataReader.ReadAndDiscardBytes(logbookEntryHeader.Size);
                    }
                    unknownDataLogFound = true;
                }
                ReadUnknownDmvsBlocks(dataReaderVersion2, logbookEntryHeader.DataSetVersionStructure);
            }, startBlock).ReadFrom(dataReaderVersion2);

            return unknownDataLogFound ? null : dataLog;

        }


        /// <summary>
        /// Same entry loop as the hardware log, with type 0 parsed as an analyzer event block.
        /// </summary>
        private IAnalysatorEventLog ReadAnalyzerEventLog(DataReaderVersion2 dataReaderVersion2, DateTime startTime, DateTime stopTime, IStartBlock startBlock)
        {
            StartTime = null;
            StopTime = null;
            Count = 0;

            return new LogReaderVersion2<AnalysatorEventLog>((logFile, dataReader) =>
            {
                var blockCount = logFile.StartBlock.Size;
                for (var i = 0U; i < blockCount; ++i)
                {
                    var logbookEntryHeader = BlockReader.ReadDataSetVersionStructureForLogbookEntry(dataReader, logFile.DataSetVersions);
                    switch (logbookEntryHeader.DataSetVersionStructure.DataSetType)
                    {
                        case 0:
                            ReadAnalysatorEventLogMainVersion0(logFile, dataReader, startTime, stopTime);
                            ReadUnknownDmvsBlocks(dataReaderVersion2, logbookEntryHeader.DataSetVersionStructure);
                            break;
                        default:
                            dataReader.ReadAndDiscardBytes(logbookEntryHeader.Size);
                            ReadUnknownDmvsBlocks(dataReader, logbookEntryHeader.DataSetVersionStructure);
                            break;
                    }
                }
            }, startBlock).ReadFrom(dataReaderVersion2);
        }

        private void ReadAnalysatorEventLogMainVersion0(AnalysatorEventLog logFile, DataReaderVersion2 dataReader, DateTime startTime, DateTime stopTime)
        {
            var block = BlockReader.ReadAnalysatorEventBlock(dataReader);
            var timeStamp = block.TimeStamp;
            if (timeStamp < startTime || timeStamp > stopTime)
                return;

            logFile.AddAnalysatorEventBlock(block);
            UpdateTimeRange(timeStamp);
            ++Count;
        }

        /// <summary>
        /// The channel configuration sits once at the start, and StartBlock.Size measurement blocks
        /// follow it with no per-block header.
        /// </summary>
        private void ReadDataLogMainVersion0(DataLog logFile, DataReaderVersion2 dataReader, DateTime startTime, DateTime stopTime)
        {
            logFile.ChannelConfiguration = BlockReader.ReadDataChannelConfigurationBlockVersion2(dataReader);
            var blockCount = logFile.StartBlock.Size;
            for (var i = 0U; i < blockCount; ++i)
            {
                var block = BlockReader.ReadDataMeasurementBlock(dataReader);
                var timeStamp = block.TimeStamp;
                switch (timeStamp)
                {
                    // Inside a switch nested in a for loop, continue moves on to the next loop
                    // pass. An out-of-range block has already been read, so it is simply not
                    // added.
                    case DateTime time when time < startTime || time > stopTime:
                        continue;
                    default:
                        logFile.AddMeasurementBlock(block);
                        UpdateTimeRange(timeStamp);
                        ++Count;
                        break;
                }

            }
        }

        /// <summary>
        /// Mirrors ReadDataLogMainVersion0 but reads the version-3 channel configuration layout.
        /// </summary>
        private void ReadAnalysatorDataLogMainVersion0(AnalysatorDataLog logFile, DataReaderVersion2 dataReader, DateTime startTime, DateTime stopTime)
        {
            logFile.ChannelConfiguration = BlockReader.ReadDataChannelConfigurationBlockVersion3(dataReader);
            var blockCount = logFile.StartBlock.Size;
            for (var i = 0U; i < blockCount; ++i)
            {
                var block = BlockReader.ReadDataMeasurementBlock(dataReader);
                var timeStamp = block.TimeStamp;
                switch (timeStamp)
                {
                    // Same inclusive bounds as every other reader: a timestamp equal to startTime
                    // or stopTime is kept.
                    case DateTime time when time < startTime || time > stopTime:
                        continue;
                    default:
                        logFile.AddMeasurementBlock(block);
                        UpdateTimeRange(timeStamp);
                        ++Count;
                        break;
                }
            }
        }

        /// <summary>
        /// Consumes the DMVS blocks listed in a data-set version structure without interpreting
        /// them. A listed size of 0 means the real size comes from a ushort prefix in the stream.
        /// For example, listed sizes 8 and 0, with a stream prefix of 20, skip 8 bytes, read the
        /// 2-byte prefix, then skip 20 bytes.
        /// </summary>
        private static void ReadUnknownDmvsBlocks(DataReaderVersion2 dataReader, DataSetVersionStructure dataSetVersionStructure)
        {
            // With a count of zero, the list is not iterated at all.
            if (dataSetVersionStructure.DmvsInformationCount == 0)
                return;
            foreach (var dmvsInformation in dataSetVersionStructure.DmvsInformation)
            {
                var dmvsSize = dmvsInformation.Size;
                if (dmvsInformation.Size == 0)
                {
                    dmvsSize = dataReader.ReadUInt16();
                }
                dataReader.ReadAndDiscardBytes(dmvsSize);
            }
        }

        /// <summary>
        /// Widens the kept time range to include the timestamp. Entries at 10:05, 09:50 and 10:20
        /// end as StartTime 09:50 and StopTime 10:20. Only kept entries are passed in, so the range
        /// never leaves the requested bounds.
        /// </summary>
        private void UpdateTimeRange(DateTime timeStamp)
        {
            if (!StartTime.HasValue || StartTime.Value > timeStamp)
                StartTime = timeStamp;
            if (!StopTime.HasValue || StopTime.Value < timeStamp)
                StopTime = timeStamp;
        }

        /// <summary>
        /// Shared skeleton for every logbook type. It creates a T through the new() constraint,
        /// fills its start block and data-set versions, lets the delegate read the body, and then
        /// verifies the stop block CRC.
        /// </summary>
        private class LogReaderVersion2<T> where T : LogFileBase, new()
        {
            /// <summary>
            /// Taken from EventLogger.Instance and used only to report a CRC mismatch before
            /// throwing.
            /// </summary>
            private readonly EventLogger _logger;

            private readonly RcDelegate _delegate;

            private readonly IStartBlock _startBlock;

            /// <summary>
            /// The delegate receives the new log and the same reader given to ReadFrom. It must
            /// consume exactly the bytes between the data-set version header and the stop block.
            /// Otherwise the stop block is read from the wrong offset.
            /// </summary>
            internal delegate void RcDelegate(T logFile, DataReaderVersion2 dataReader);

            public LogReaderVersion2(RcDelegate readerDelegate, IStartBlock startBlock)
            {
                _delegate = readerDelegate;
                _logger = EventLogger.Instance;
                _startBlock = startBlock;
            }

            /// <summary>
            /// The order is: enable checksum, read the data-set version header, run the delegate,
            /// read the stop block, compare the CRC. The log is returned only when the CRC matches;
            /// otherwise a ChecksumException is thrown.
            /// </summary>
            public T ReadFrom(DataReaderVersion2 dataReader)
            {
                // ReadFrom sets this itself, so the CRC is calculated whatever state the given
                // reader was in.
                dataReader.ByteReader.EnableChecksumCalculation = true;
                // DataSetVersions must be filled before the delegate runs, because each entry
                // header is resolved against it.
                var logFile = new T
                {
                    StartBlock = _startBlock,
                    DataSetVersions = BlockReader.ReadDataSetVersionHeader(dataReader)
                };
                _delegate.Invoke(logFile, dataReader);
                logFile.StopBlock = BlockReader.ReadStopBlockVersion2(dataReader);
                // The stored CRC is compared with the reader's running Crc32 as it stands after
                // the stop block has been read.
                ValidateCrc(logFile.StopBlock.Crc32CheckSum, dataReader.ByteReader.Crc32);

                return logFile;
            }

            /// <summary>
            /// Returns silently on a match. On a mismatch it logs an error naming the log type,
            /// then throws with both the calculated and the expected value attached, so the caller
            /// receives no log.
            /// </summary>
            private void ValidateCrc(uint expected, uint calculated)
            {
                if (expected == calculated) return;

                _logger.Error("CRC Error Reading " + typeof(T).Name);
                var exception = new ChecksumException("CRC Error.")
                {
                    CalculatedChecksum = calculated,
                    ExpectedChecksum = expected
                };
                throw exception;
            }
        }
    }
}
