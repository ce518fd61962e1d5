/*
 * Reads device logbook files from mass storage in four ways: checking whether a file matches,
 * reporting its time span, turning its contents into a data block of messages and values, and
 * reading only the device configuration. Every entry point first reads the log file version from
 * the stream through LogFileReaderFactory and picks a version-specific reader, then reads the
 * start block or the whole log from that same stream. CanParse, ParseRecordTimSpan and
 * ParseRecordData turn failures into MassStorageQuality values, while ParseConfiguration passes
 * them on as DeviceClientException. CreateConfiguration builds the configuration from the start
 * block for both the record path and the configuration path, and the channel helpers add logbook
 * channels numbered 0.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Probenehmer.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Reader;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using static Jalvirio.DeviceAccess.Connection.Shared.DeviceRecordData;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Jalvirio.DeviceAccess.Resources;
using DeviceSubTypeKeys = Jalvirio.DeviceAccess.Connection.Shared.DeviceClientBase.DeviceSubTypeKeys;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Probenehmer
{
    /// <summary>
    /// Handles files with the "dat" extension, offers no default record directories and names
    /// LiquilineClient as the client type for the records it produces.
    /// </summary>
    public sealed class LiquilineStorageInterpreter : MassStorageInterpreterBase
    {
        /// <summary>
        /// A cheap match check that reads only the version and the start block, never the whole
        /// log. It returns Ok only when a reader exists for the version, the start block can be
        /// read and its manufacturer id is 17. A DeviceClientException is dropped without logging
        /// and falls through to MassStorageNotKnown, while an IOException is logged and reported as
        /// MassStorageNotFound.
        /// </summary>
        public override MassStorageQuality CanParse(string file)
        {
            try
            {
                // A null path and a path that does not exist are both reported as not found, and
                // no stream is opened.
                if (file == null || !File.Exists(file))
                {
                    Logger.Info("Can't open the file to read stored record file header. File: " + file);
                    return MassStorageQuality.MassStorageNotFound;
                }

                // FileShare.Read lets other readers open the file at the same time, and the using
                // block closes the stream on every return path.
                using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var logFileVersion = LogFileReaderFactory.ReadLogFileVersionSafe(stream);
                    // A null reader means the version read from the file has no matching reader,
                    // so the format counts as unknown rather than damaged.
                    var logFileReader = LogFileReaderFactory.GetLogFileReader(logFileVersion);
                    if (logFileReader == null)
                    {
                        return MassStorageQuality.MassStorageNotKnown;
                    }

                    // The Safe variant signals an unreadable header with null, which is handled
                    // here instead of through the catch blocks.
                    var startBlock = logFileReader.ReadStartBlockSafe(stream);
                    if (startBlock == null)
                    {
                        return MassStorageQuality.MassStorageNotKnown;
                    }

                    // A file with a readable header but any manufacturer id other than 17 is still
                    // rejected as not known.
                    if (startBlock.ManufacturerId != 17)
                    {
                        return MassStorageQuality.MassStorageNotKnown;
                    }
                }

                return MassStorageQuality.Ok;
            }
            catch (DeviceClientException deviceClientException)
            {
            }
            catch (IOException ex)
            {
                // An I/O failure during the header read is reported as not found, not as damaged.
                Logger.Error("LiquilineStorageInterpreter.CanParse IOException. File: " + file, DeviceAccessCodes.JALVIRIO830204, ex);
                return MassStorageQuality.MassStorageNotFound;
            }
            catch (Exception ex)
            {
                // This is logged, and execution then falls through to the final
                // MassStorageNotKnown.
                Logger.Error("LiquilineStorageInterpreter.CanParse Exception. File: " + file, DeviceAccessCodes.JALVIRIO830207, ex);
            }

            // Reached only after a DeviceClientException or a general exception, because every
            // path inside the try returns.
            return MassStorageQuality.MassStorageNotKnown;
        }

        /// <summary>
        /// Reads the whole log because the begin and end times come from the reader's StartTime and
        /// StopTime, which are read only after ReadLogFile. Both out values are set to null first,
        /// so every return path, including the exception paths, leaves them defined. A checksum
        /// failure, an IOException or any other exception gives MassStorageDamaged, while a
        /// DeviceClientException gives MassStorageNotKnown.
        /// </summary>
        public override MassStorageQuality ParseRecordTimSpan(string file, out DateTime? beginTime, out DateTime? endTime)
        {
            beginTime = null;
            endTime = null;

            try
            {
                if (file == null || !File.Exists(file))
                {
                    Logger.Info("Can't open the file to read stored record file header. File: " + file);
                    return MassStorageQuality.MassStorageNotFound;
                }

                using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var logFileVersion = LogFileReaderFactory.ReadLogFileVersionSafe(stream);
                    var logFileReader = LogFileReaderFactory.GetLogFileReader(logFileVersion);
                    if (logFileReader == null)
                    {
                        return MassStorageQuality.MassStorageNotKnown;
                    }

                    // This call has to come before the reader's StartTime and StopTime are read
                    // below, because the times are taken from the reader and not from the returned
                    // log object.
                    var logfile = logFileReader.ReadLogFile(stream);
                    if (logfile == null)
                    {
                        return MassStorageQuality.MassStorageNotKnown;
                    }

                    // A start block of size 0 counts as valid but timeless: the result is Ok with
                    // both times left null, so callers must accept Ok with no span.
                    if (logfile.StartBlock.Size == 0)
                    {
                        return MassStorageQuality.Ok;
                    }

                    beginTime = logFileReader.StartTime;
                    endTime = logFileReader.StopTime;
                    return MassStorageQuality.Ok;
                }
            }
            catch (ChecksumException checksumException)
            {
                // A checksum mismatch marks the file as damaged, and unlike the other damaged
                // cases here it is not logged.
                return MassStorageQuality.MassStorageDamaged;
            }
            catch (DeviceClientException deviceClientException)
            {
            }
            catch (IOException ex)
            {
                Logger.Error("LiquilineStorageInterpreter.ParseRecordTimSpan IOException. File: " + file, DeviceAccessCodes.JALVIRIO830203, ex);
                return MassStorageQuality.MassStorageDamaged;
            }
            catch (Exception ex)
            {
                Logger.Error("LiquilineStorageInterpreter.ParseRecordTimSpan Exception. File: " + file, DeviceAccessCodes.JALVIRIO830203, ex);
                return MassStorageQuality.MassStorageDamaged;
            }

            // Reached only after a DeviceClientException, which is caught without logging.
            return MassStorageQuality.MassStorageNotKnown;
        }

        /// <summary>
        /// The stream belongs to the caller and is not disposed here. The method reads the log,
        /// either whole or limited to a time range, and turns every block of each log kind that the
        /// log object implements into one ProbenehmerDataBlock. It adds that block to recordData
        /// only if it holds at least one message or value. Every exception is logged and mapped to
        /// MassStorageDamaged, so the caller never sees a throw from this method.
        /// </summary>
        public override MassStorageQuality ParseRecordData(FileStream stream, DateTime startTime, DateTime stopTime, MassStorageDeviceRecordData recordData)
        {
            try
            {
                if (stream.Length == 0)
                {
                    // There are cases, when you power down the device during the upload process.
                    // this can lead the fact that are a chance to get just a few files, but some files are missed.
                    // before the upload process start will create zero length file there to mark we are in the upload process.
                    // So, we close the method and return the state of
                    // the upload process as MassStorageNotReceived
                    Logger.Info("ParseRecordData: we have got a marker file which indicates that the upload process was broken after we got some files !!!!");
                    return MassStorageQuality.MassStorageNotReceived;
                }

                var logFileVersion = LogFileReaderFactory.ReadLogFileVersionSafe(stream);
                var logFileReader = LogFileReaderFactory.GetLogFileReader(logFileVersion);
                if (logFileReader == null)
                {
                    return MassStorageQuality.MassStorageNotKnown;
                }

                ILogFile logFile;
                // Both bounds equal to DateTime.MinValue means no range was asked for. If only one
                // bound is MinValue, for example a start of MinValue with a real stop time, the
                // ranged overload is still used with that MinValue.
                if (startTime == DateTime.MinValue && stopTime == DateTime.MinValue)
                {
                    logFile = logFileReader.ReadLogFile(stream);
                }
                else
                {
                    logFile = logFileReader.ReadLogFile(stream, startTime, stopTime);
                }

                if (logFile == null)
                {
                    return MassStorageQuality.MassStorageNotKnown;
                }

                // An empty logbook returns Ok without touching recordData, so its DataBlock list,
                // Begin and End stay as they were.
                if (logFileReader.Count == 0)
                {
                    // empty logbook, no Error -> doesn't add a new ProbenehmerDataBlock
                    return MassStorageQuality.Ok;
                }

                // The configuration is rebuilt from the start block of the parsed log, and File
                // records the path of the stream being parsed.
                var dataBlock = new ProbenehmerDataBlock()
                {
                    DeviceConfiguration = CreateConfiguration(logFile.StartBlock),
                    File = stream.Name,
                };

                // One log object may implement several of these log interfaces, and each type
                // check runs on its own. Messages therefore build up in a fixed order (hardware,
                // version, event, diagnosis, parameter, calibration, analyzer calibration,
                // program) and are not sorted by timestamp here.
                var hardwareLog = logFile as IHardwareLog;
                if (hardwareLog != null)
                {
                    foreach (var block in hardwareLog.HwBlocks)
                    {
                        var hw = new ProbenehmerLogbookMessage(block)
                        {
                            TimeStamp = block.TimeStamp
                        };

                        dataBlock.Messages.Add(hw);
                    }
                }

                var versionLog = logFile as IVersionLog;
                if (versionLog != null)
                {
                    foreach (var block in versionLog.VerBlocks)
                    {
                        var version = new ProbenehmerLogbookMessage(block)
                        {
                            TimeStamp = block.TimeStamp
                        };

                        dataBlock.Messages.Add(version);
                    }
                }

                var eventLog = logFile as IAnalysatorEventLog;
                if (eventLog != null)
                {
                    foreach (var block in eventLog.AnalysatorEventBlocks)
                    {
                        var eventMessage = new ProbenehmerLogbookMessage(block)
                        {
                            TimeStamp = block.TimeStamp
                        };

                        dataBlock.Messages.Add(eventMessage);
                    }
                }

                var logdiag = logFile as IDiagnosisLog;
                if (logdiag != null)
                {
                    foreach (var block in logdiag.DiagBlocks)
                    {
                        var events = new ProbenehmerLogbookMessage(block)
                        {
                            TimeStamp = block.TimeStamp
                        };

                        dataBlock.Messages.Add(events);
                    }
                }

                var paramlog = logFile as IParameterLog;
                if (paramlog != null)
                {
                    foreach (var block in paramlog.ParamBlocks)
                    {
                        var param = new ProbenehmerLogbookMessage(block)
                        {
                            TimeStamp = block.TimeStamp
                        };

                        dataBlock.Messages.Add(param);
                    }
                }

                var calibrationLog = logFile as ICalibrationLog;
                if (calibrationLog != null)
                {
                    foreach (var block in calibrationLog.CalibrationBlocks)
                    {
                        // The message and its timestamp come from the calibration's base block,
                        // and the result, reference, data set, standard addition and sample blocks
                        // are attached to the same message.
                        var reference = new ProbenehmerLogbookMessage(block.BaseBlock)
                        {
                            TimeStamp = block.BaseBlock.TimeStamp,
                            CalibrationEvents = block.ResultBlocks,
                            CalibrationReferences = block.ReferenceBlocks,
                            DataSetBlocks = block.DataSetBlocks,
                            StandardAdditionBlocks = block.StandardAdditionBlocks,
                            CalibrationSampleBlock = block.CalibrationSampleBlock
                        };

                        dataBlock.Messages.Add(reference);
                    }
                }

                var analyzerCalibrationLog = logFile as IAnalyzerCalibrationLog;
                if (analyzerCalibrationLog != null)
                {
                    foreach (IAnalyzerCalBlock block in analyzerCalibrationLog.AnalyzerCalibrationBlocks)
                    {
                        // An analyzer calibration also becomes one message built from its base
                        // block, carrying its result, additional and point blocks.
                        var calibration = new ProbenehmerLogbookMessage(block.BaseBlock)
                        {
                            TimeStamp = block.BaseBlock.TimeStamp,
                            ResultBlocks = block.ResultBlocks,
                            AdditionalBlocks = block.AdditionalBlocks,
                            PointBlocks = block.PointBlocks
                        };
                        dataBlock.Messages.Add(calibration);
                    }
                }

                var programLog = logFile as IProgramLog;
                if (programLog != null)
                {
                    foreach (var block in programLog.ProgramBlocks)
                    {
                        var program = new ProbenehmerLogbookMessage(block)
                        {
                            TimeStamp = block.TimeStamp
                        };

                        dataBlock.Messages.Add(program);
                    }
                }

                var dataLog = logFile as IDataLog;
                if (dataLog != null)
                {
                    // The channel is added to this block's own configuration. Every measurement
                    // gets ChannelNr 0 to match the Number 0 that CreateLogbookChannel gives the
                    // channel.
                    var logbookChannel = CreateLogbookChannel(dataLog.ChannelConfiguration);
                    dataBlock.DeviceConfiguration.Channels.Add(logbookChannel);
                    foreach (var block in dataLog.MeasurementBlocks)
                    {
                        var measurement = new DataLogbookAnalogValue(block)
                        {
                            ChannelNr = 0
                        };

                        dataBlock.Values.Add(measurement);
                    }
                }

                var analysatorDataLog = logFile as IAnalysatorDataLog;
                if (analysatorDataLog != null)
                {
                    // Analyzer measurements also use ChannelNr 0, so a log that implemented both
                    // data log kinds would add two channels, both numbered 0.
                    var logbookChannel = CreateAnalysatorLogbookChannel(analysatorDataLog.ChannelConfiguration);
                    dataBlock.DeviceConfiguration.Channels.Add(logbookChannel);
                    foreach (var block in analysatorDataLog.MeasurementBlocks)
                    {
                        var measurement = new AnalysatorDataLogbookAnalogValue(block)
                        {
                            ChannelNr = 0
                        };

                        dataBlock.Values.Add(measurement);
                    }
                }

                // A second emptiness check catches a log whose reader count is nonzero but which
                // implements none of the interfaces above, or whose block lists are empty.
                if (dataBlock.Messages.Count == 0 && dataBlock.Values.Count == 0)
                {
                    // empty logbook, no Error -> doesn't add a new ProbenehmerDataBlock
                    return MassStorageQuality.Ok;
                }

                // The block is added before the times are set. recordData.Begin and End are
                // overwritten with this file's times, so across several calls the values from the
                // last parsed file remain, and a null reader time leaves the earlier value in
                // place.
                recordData.DataBlock.Add(dataBlock);
                if (logFileReader.StartTime != null)
                {
                    recordData.Begin = logFileReader.StartTime.Value;
                    dataBlock.Begin = recordData.Begin;
                }

                if (logFileReader.StopTime != null)
                {
                    recordData.End = logFileReader.StopTime.Value;
                    dataBlock.End = recordData.End;
                }

                return MassStorageQuality.Ok;
            }
            catch (ChecksumException checksumException)
            {
                // Checksum, device client, I/O and other failures all map to MassStorageDamaged.
                // Every log entry except the general one includes the stream name.
                Logger.Error("LiquilineStorageInterpreter.ParseRecordData ChecksumException. File: " + stream.Name, DeviceAccessCodes.JALVIRIO830203, checksumException);
                return MassStorageQuality.MassStorageDamaged;
            }
            catch (DeviceClientException deviceClientException)
            {
                Logger.Error("LiquilineStorageInterpreter.ParseRecordData DeviceClientException. File: " + stream.Name, DeviceAccessCodes.JALVIRIO830203, deviceClientException);
                return MassStorageQuality.MassStorageDamaged;
            }
            catch (IOException ex)
            {
                Logger.Error("LiquilineStorageInterpreter.ParseRecordData IOException. File: " + stream.Name, DeviceAccessCodes.JALVIRIO830203, ex);
                return MassStorageQuality.MassStorageDamaged;
            }
            catch (Exception exception)
            {
                Logger.Error("LiquilineStorageInterpreter.ParseRecordData Exception. ", DeviceAccessCodes.JALVIRIO830203, exception);
                return MassStorageQuality.MassStorageDamaged;
            }
        }

        /// <summary>
        /// Parse the stored device configuration from the specified stream.
        /// </summary>
        /// <param name="stream">The specified stream.</param>
        /// <param name="config">The parsed configuration.</param>
        /// <returns>The quality of the stored record data.</returns>
        /// <exception cref="DeviceClientException">An exception was occured.</exception>
        public override MassStorageQuality ParseConfiguration(FileStream stream, out IDeviceConfiguration config)
        {
            // The out value is cleared first so it is null on the null-stream return and whenever
            // an exception leaves this method.
            config = null;
            if (stream == null)
            {
                // A null stream is reported as MassStorageNotFound and does not throw, unlike the
                // failures inside the read.
                Logger.Fatal("Can't read from stream, because stream is null.");
                return MassStorageQuality.MassStorageNotFound;
            }

            try
            {
                return this.ReadConfiguration(stream, out config);
            }
            catch (DeviceClientException)
            {
                // ReadConfiguration already wraps its own failures in DeviceClientException, and
                // those pass through here unchanged.
                throw;
            }
            catch (IOException ex)
            {
                // Logger.Error returns the exception it was given, so the I/O failure is logged
                // and thrown in a single statement, keeping only the original message.
                throw Logger.Error(new DeviceClientException(DeviceAccessCodes.JALVIRIO830203, DeviceAccessCatgories.JALVIRIO03, ex.Message));
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "RecorderStorageInterpreter.ParseConfiguration Exception. File: " + stream.Name);
                throw new DeviceClientException(DeviceAccessCodes.JALVIRIO830203, DeviceAccessCatgories.JALVIRIO03, ex.Message);
            }
        }

        public override List<string> DefaultRecordDirectories
        {
            get
            {
                // A new empty list is returned on each access, so callers cannot change shared
                // state through it.
                return new List<String>();
            }
        }

        public override List<string> RecordFileExtensions
        {
            get
            {
                // The extension is given without a leading dot.
                return new List<string> { "dat" };
            }
        }

        public override Type DeviceClient
        {
            get { return typeof(LiquilineClient); }
        }

        /// <summary>
        /// Reads only the header part needed for a configuration: the start block and, for the two
        /// data logbook types, the channel configuration block after it. It uses ReadStartBlock,
        /// not the Safe variant, so a header read failure throws and is caught below. Any exception
        /// is logged and thrown again as DeviceClientException whose message names the file but not
        /// the original error.
        /// </summary>
        private MassStorageQuality ReadConfiguration(FileStream stream, out IDeviceConfiguration configuration)
        {
            configuration = null;
            try
            {
                var logFileVersion = LogFileReaderFactory.ReadLogFileVersionSafe(stream);
                var logFileReader = LogFileReaderFactory.GetLogFileReader(logFileVersion);
                if (logFileReader == null)
                {
                    return MassStorageQuality.MassStorageNotKnown;
                }

                var startBlock = logFileReader.ReadStartBlock(stream);
                if (startBlock == null)
                {
                    return MassStorageQuality.MassStorageNotKnown;
                }

                // Logbook types other than the two data types get a configuration with no channels
                // added.
                configuration = CreateConfiguration(startBlock);
                // LogbookType holds a single value, so at most one of the two channel blocks below
                // is read from the stream.
                if (startBlock.LogbookType == LogbookType.DataLogbook)
                {
                    // The start block's firmware version is passed to the reader along with the
                    // stream for reading the channel block.
                    var dataChannelConfig = logFileReader.ReadChannelConfigurationBlock(stream, startBlock.FirmwareVersion);
                    var logbookChannel = CreateLogbookChannel(dataChannelConfig);
                    configuration.Channels.Add(logbookChannel);
                }

                if (startBlock.LogbookType == LogbookType.AnalyzerDataLogbook)
                {
                    var dataChannelConfig = logFileReader.ReadAnalysatorChannelConfigurationBlock(stream, startBlock.FirmwareVersion);
                    var logbookChannel = CreateAnalysatorLogbookChannel(dataChannelConfig);
                    configuration.Channels.Add(logbookChannel);
                }

                return MassStorageQuality.Ok;
            }
            catch (Exception ex)
            {
                Logger.Error("Exception occured in ParseConfiguration! File: " + stream.Name, DeviceAccessCodes.JALVIRIO830203, ex);
                throw new DeviceClientException(DeviceAccessCodes.JALVIRIO830203, DeviceAccessCatgories.JALVIRIO03, "Exception occured in ParseConfiguration! File: " + stream.Name);
            }
        }

        /// <summary>
        /// Takes the channel name from the block's Parameter and always uses number 0, which
        /// matches the ChannelNr 0 given to data values in ParseRecordData.
        /// </summary>
        private static DataLogbookChannel CreateLogbookChannel(IDataChannelConfigurationBlock dataChannelConfigurationBlock)
        {
            var logbookChannel = new DataLogbookChannel
            {
                Name = dataChannelConfigurationBlock.Parameter,
                Number = 0,
                ChannelConfiguration = dataChannelConfigurationBlock
            };
            return logbookChannel;
        }

        /// <summary>
        /// Works like CreateLogbookChannel for the analyzer channel block, also with the fixed
        /// number 0.
        /// </summary>
        private static AnalysatorDataLogbookChannel CreateAnalysatorLogbookChannel(IAnalysatorDataChannelConfigurationBlock dataChannelConfigurationBlock)
        {
            var logbookChannel = new AnalysatorDataLogbookChannel
            {
                Name = dataChannelConfigurationBlock.Parameter,
                Number = 0,
                ChannelConfiguration = dataChannelConfigurationBlock
            };

            return logbookChannel;
        }

        /// <summary>
        /// A null start block gives a null configuration. Otherwise Id is always 0, Version
        /// combines firmware version and build number through FormatVersion, and ProgramInfo
        /// formats the build number with the invariant culture so the text does not change with the
        /// machine's locale.
        /// </summary>
        private static ProbenehmerConfiguration CreateConfiguration(IStartBlock startBlock)
        {
            if (startBlock == null)
            {
                return null;
            }

            var configuration = new ProbenehmerConfiguration
            {
                Id = 0,
                Tag = startBlock.DeviceTag,
                LogbookType = startBlock.LogbookType,
                Name = startBlock.DeviceName,
                OrderCode = startBlock.OrderNumber,
                OrderIdent = startBlock.OrderIdent,
                ENPVersion = startBlock.EnpVersion,
                ManufacturerId = startBlock.ManufacturerId,
                SerialNumber = startBlock.SerialNumber,
                Version = MessageUtilities.FormatVersion(startBlock.FirmwareVersion, startBlock.FirmwareBuildNumber),
                ProgramInfo = startBlock.FirmwareBuildNumber.ToString(System.Globalization.CultureInfo.InvariantCulture),
                SubType = CreateSubType(startBlock.DeviceName),
                HumanReadableName = DetermineHumanReadableName(startBlock)
            };

            return configuration;
        }

        private static string DetermineHumanReadableName(IStartBlock startBlock)
        {
            // Start blocks with a firmware version below 0x010500 give an empty name instead of
            // the block's value; for example 0x010400 gives string.Empty while 0x010500 returns
            // the stored name.
            if (startBlock.FirmwareVersion < 0x010500)
            {
                return string.Empty;
            }

            return startBlock.HumanReadableName;
        }

        private static DeviceSubTypeKeys CreateSubType(string deviceName)
        {
            // Only an exact, case-sensitive match with one of the four listed names selects a
            // specific key. Any other name, including null, gives the unknown subtype key.
            switch (deviceName)
            {
                case "Liquiline CM44":
                    return DeviceSubTypeKeys.LiquilineCM44;
                case "Liquiport":
                    return DeviceSubTypeKeys.LiquiPort;
                case "Liquistation":
                    return DeviceSubTypeKeys.Liquistation;
                case "Liquiline System CA80":
                    return DeviceSubTypeKeys.LiquisystemCA80;
            }

            return DeviceSubTypeKeys.LiquilineUnknown;
        }
    }
}
