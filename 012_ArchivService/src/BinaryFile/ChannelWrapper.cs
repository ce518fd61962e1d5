/*
 * Copies one measurement channel between the database and a binary archive stream, in both
 * directions. Writing puts out the channel header, then time-sliced blocks of measurements and of
 * channel reports, then counted lists of waste water and external water reports. Each measurement
 * or channel report block is prefixed by its Int32 count, and each of those two sequences is
 * closed by -1. Reading consumes the same layout in the same order, matches the header to a
 * configured channel and hands each decoded block to the measurement database layer. Both
 * directions add half the channel's progress length twice to a shared progress value and report it
 * to the owning ArchivService.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Jalvirio.Fdm.Common.ArchivService.BinaryFile
{
    internal class ChannelWrapper
    {
        #region Constants

        /// <summary>
        /// Upper bound on how many measurements one write block should hold. A block longer than 12
        /// hours whose count exceeds it is cut once to 12 hours, and the shorter block's count is
        /// not checked again.
        /// </summary>
        private const long MaxMeasurementBlockSize = 500000;
        /// <summary>
        /// Same bound for channel report blocks. These start one calendar month long and are cut
        /// once to 12 hours when their count exceeds it.
        /// </summary>
        private const long MaxChannelReportBlockSize = 500000;

        #endregion

        #region Members

        /// <summary>
        /// Used only by ReadData, to log a decoded channel that has no counterpart in the
        /// configuration.
        /// </summary>
        private readonly Shared.Logging.EventLogger m_logger = Shared.Logging.EventLogger.Instance;
        /// <summary>
        /// Ordering applied to every measurement block read from the archive before that block is
        /// stored.
        /// </summary>
        private readonly Jalvirio.Fdm.Common.BusinessEntities.MeasurementDateComparer m_comparer = new Jalvirio.Fdm.Common.BusinessEntities.MeasurementDateComparer();
        /// <summary>
        /// Source of the measurement database layer, which is fetched anew on each use. If the
        /// service or the layer is null, the writers and store helpers return without doing
        /// anything.
        /// </summary>
        private readonly Interfaces.DatabaseService.IDatabaseService m_databaseService;
        /// <summary>
        /// Read only by CreatePeriodFromLocalTime, which dereferences it, so it must be non-null
        /// whenever a write runs.
        /// </summary>
        private readonly Interfaces.BusinessEntities.IDevice m_device;
        /// <summary>
        /// Supplies Channels for matching in ReadData and DatabaseId for every report query and
        /// store.
        /// </summary>
        private readonly Interfaces.BusinessEntities.IConfiguration m_configuration;
        /// <summary>
        /// Receives the progress value after each half of a channel has been written or read.
        /// </summary>
        private readonly ArchivService m_archivService;
        /// <summary>
        /// Share of the overall progress that this channel accounts for. It is added in two halves
        /// using integer division, so an odd value such as 5 adds 2 + 2 and drops 1.
        /// </summary>
        private readonly int m_progressLength;
        /// <summary>
        /// Channel and time range to export. Only the second constructor sets them; the first
        /// leaves m_channel null and both times at default(DateTime).
        /// </summary>
        private readonly Interfaces.BusinessEntities.IChannel m_channel;
        private readonly DateTime m_startTime;
        private readonly DateTime m_stopTime;
        /// <summary>
        /// Running progress value, seeded by the caller and raised once after the measurements and
        /// once after the channel reports.
        /// </summary>
        private int m_currentProgress;

        #endregion

        #region Construction

        /// <summary>
        /// Reading constructor. ReadData takes the channel from the stream and never uses the time
        /// range, so neither is supplied.
        /// </summary>
        public ChannelWrapper(ArchivService archivService, Interfaces.DatabaseService.IDatabaseService databaseService,
                              Interfaces.BusinessEntities.IDevice device,
                              Interfaces.BusinessEntities.IConfiguration configuration, int currentProgress, int progressLength)
        {
            m_archivService = archivService;
            m_databaseService = databaseService;
            m_device = device;
            m_configuration = configuration;
            m_currentProgress = currentProgress;
            m_progressLength = progressLength;

        }
        /// <summary>
        /// Writing constructor. WriteData exports m_channel's data between startTime and stopTime.
        /// </summary>
        public ChannelWrapper(ArchivService archivService, Interfaces.DatabaseService.IDatabaseService databaseService,
                               Interfaces.BusinessEntities.IDevice device,
                              Interfaces.BusinessEntities.IConfiguration configuration, Interfaces.BusinessEntities.IChannel channel,
            DateTime startTime, DateTime stopTime, int currentProgress, int progressLength)
        {
            m_archivService = archivService;
            m_databaseService = databaseService;
            m_device = device;
            m_configuration = configuration;
            m_channel = channel;
            m_startTime = startTime;
            m_stopTime = stopTime;
            m_currentProgress = currentProgress;
            m_progressLength = progressLength;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Writes the channel header in this order: integrity byte, analog flag, channel number,
        /// tag and unit, then either ten analog fields or three digital fields. Field order and
        /// widths must stay identical to ReadChannel, because nothing in the stream marks field
        /// boundaries. BinaryWriter throws ArgumentNullException on a null string, so Tag,
        /// MeasurementUnit and the other string fields need values.
        /// </summary>
        public static void WriteChannel(BinaryWriter writer, Interfaces.BusinessEntities.IChannel channel)
        {
            // Write the channel header
            writer.Write((byte)channel.DataIntegrity);

            // This flag is the only thing ReadChannel uses to pick a layout, so it must agree with
            // the interface the channel implements below.
            writer.Write(channel.IsAnalog);

            writer.Write(channel.ChannelNumber);
            writer.Write(channel.Tag);
            writer.Write(channel.MeasurementUnit);

            Interfaces.BusinessEntities.IAnalogChannel analogChannel = channel as Interfaces.BusinessEntities.IAnalogChannel;
            if (analogChannel != null)
            {
                // Enums are narrowed to one byte here, except the two unit ids, which take four
                // bytes each. The byte casts keep only the low eight bits in the default unchecked
                // context. ReadChannel reads each value back at the same width.
                writer.Write((byte)analogChannel.AnalogValueType);
                writer.Write(analogChannel.Precision);
                writer.Write(analogChannel.IsIntegration);
                writer.Write(analogChannel.IntegrationDimension);
                writer.Write(analogChannel.ProcessValue);
                writer.Write(analogChannel.Scale);
                writer.Write((int)analogChannel.StandardUnit);
                writer.Write((int)analogChannel.GuiUnit);
                writer.Write((byte)analogChannel.StandardFormat);
                writer.Write((byte)analogChannel.GuiFormat);
                // Returning here keeps an analog channel from also being tested as digital.
                return;
            }

            // A channel that implements neither interface gets only the common fields.
            Interfaces.BusinessEntities.IDigitalChannel digitalChannel = channel as Interfaces.BusinessEntities.IDigitalChannel;
            if (digitalChannel != null)
            {
                writer.Write(digitalChannel.HighStateText);
                writer.Write(digitalChannel.LowStateText);
                writer.Write((byte)digitalChannel.DigitalValueType);
            }
        }
        /// <summary>
        /// Builds a new AnalogChannel or DigitalChannel from a header written by WriteChannel; a
        /// false analog flag selects the digital layout. The result is a standalone object, not the
        /// configured instance, and ReadData matches it afterwards.
        /// </summary>
        public static Interfaces.BusinessEntities.IChannel ReadChannel(BinaryReader reader)
        {
            // Read in channels.
            Interfaces.Enums.DataIntegrityType dataIntegrity = (Interfaces.Enums.DataIntegrityType)reader.ReadByte();
            bool isAnalog = reader.ReadBoolean();

            if (isAnalog)
            {
                BusinessEntities.AnalogChannel analogChannel = new BusinessEntities.AnalogChannel();

                analogChannel.DataIntegrity = dataIntegrity;
                analogChannel.ChannelNumber = reader.ReadInt32();
                analogChannel.Tag = reader.ReadString();
                analogChannel.MeasurementUnit = reader.ReadString();
                analogChannel.AnalogValueType = (Interfaces.Enums.AnalogChannelValueType)reader.ReadByte();
                analogChannel.Precision = reader.ReadByte();
                analogChannel.IsIntegration = reader.ReadBoolean();
                analogChannel.IntegrationDimension = reader.ReadString();
                analogChannel.ProcessValue = reader.ReadString();
                analogChannel.Scale = reader.ReadSingle();
                analogChannel.StandardUnit = (AutoRanging.UnitId)reader.ReadInt32();
                analogChannel.GuiUnit = (AutoRanging.UnitId)reader.ReadInt32();
                analogChannel.StandardFormat = (AutoRanging.FormatId)reader.ReadByte();
                analogChannel.GuiFormat = (AutoRanging.FormatId)reader.ReadByte();

                return analogChannel;
            }

            // We are not analog so we have to be digital
            BusinessEntities.DigitalChannel digitalChannel = new BusinessEntities.DigitalChannel();

            digitalChannel.DataIntegrity = dataIntegrity;
            digitalChannel.ChannelNumber = reader.ReadInt32();
            digitalChannel.Tag = reader.ReadString();
            digitalChannel.MeasurementUnit = reader.ReadString();
            digitalChannel.HighStateText = reader.ReadString();
            digitalChannel.LowStateText = reader.ReadString();
            digitalChannel.DigitalValueType = (Interfaces.Enums.DigitalChannelValueType)reader.ReadByte();

            return digitalChannel;
        }

        /// <summary>
        /// Writes this wrapper's channel in the layout ReadData expects. Returns false when the
        /// measurement database layer is missing at the water report stage. By then the header and
        /// any measurement sections are already in the stream, so the stream holds a partial
        /// channel.
        /// </summary>
        public bool WriteData(BinaryWriter writer)
        {
            // write channel header
            WriteChannel(writer,m_channel);

            // write binary data
            if (m_channel.IsAnalog == true)
            {
                // The as-cast gives null unless m_channel is the concrete AnalogChannel type. In
                // that case WriteAnalogChannel returns true having written no section.
                bool res = WriteAnalogChannel(m_channel as BusinessEntities.AnalogChannel, writer);
                if (res == false) return false;
            }
            else
            {
                bool res = WriteDigitalChannel(m_channel as BusinessEntities.DigitalChannel, writer);
                if (res == false) return false;
            }

            // The layer is fetched again here for the water reports.
            Interfaces.DatabaseService.IMeasurementDatabaseLayer layer = m_databaseService.MeasurementDatabaseLayer;
            if (null==layer)
                return false;

            // Write the waste water reports.
            Interfaces.DatabaseService.DatabaseResultList<Interfaces.BusinessEntities.Reports.IWasteWaterReport> wasteWaterReports =
                layer.GetWasteWaterReports(m_channel, new Interfaces.BusinessEntities.Period(m_startTime, m_stopTime));

            // Count prefix for the report list. Unlike the measurement sections there is no -1
            // terminator, and ReadData rejects a negative count.
            writer.Write(wasteWaterReports.Results.Count);
            foreach (Interfaces.BusinessEntities.Reports.IWasteWaterReport wasteWaterReport in wasteWaterReports.Results)
            {
                // Each report serialises its own fields, so the record layout lives in the report
                // type.
                wasteWaterReport.WriteBinaryData(writer);
            }

            // Write the external water reports.
            Interfaces.DatabaseService.DatabaseResultList<Interfaces.BusinessEntities.Reports.IExternalWaterReport> externalWaterReports =
                layer.GetExternalWaterReports(m_channel, new Interfaces.BusinessEntities.Period(m_startTime, m_stopTime));

            // Same counted layout as the waste water list, and ReadData reads it back directly
            // after that list.
            writer.Write(externalWaterReports.Results.Count);
            foreach (Interfaces.BusinessEntities.Reports.IExternalWaterReport externalWaterReport in externalWaterReports.Results)
            {
                externalWaterReport.WriteBinaryData(writer);
            }

            return true;
        }
        /// <summary>
        /// Reads one channel written by WriteData and stores its measurements and reports. Returns
        /// null for a null reader, or when no configured channel equals the decoded header. In the
        /// second case the stream is left just after the header, with the rest of the channel
        /// unread. Otherwise it returns the channel decoded from the stream, not the configured
        /// instance.
        /// </summary>
        public Interfaces.BusinessEntities.IChannel ReadData(BinaryReader reader)
        {
            if (null == reader)
                return null;

            // Read in channel.
            Interfaces.BusinessEntities.IChannel channel = ReadChannel(reader);

            // Find matching channel in database
            Interfaces.BusinessEntities.IChannel foundChannel = null;
            // Matching relies on the channel types' Equals, and the first equal configured channel
            // wins.
            foreach (Interfaces.BusinessEntities.IChannel configChannel in m_configuration.Channels)
            {
                if (configChannel.Equals(channel))
                {
                    foundChannel = configChannel;
                    break;
                }
            }
            if (null==foundChannel)
            {
                // The tag falls back to an empty string, so a null tag still produces a log line.
                string error = string.Format(CultureInfo.InvariantCulture,
                                             "ChannelWrapper::ReadData - No channel '{0}' in database found!",
                                             channel.Tag??string.Empty);
                m_logger.Error(error);
                return null;
            }

            // If analog read in the measurements
            if (channel.IsAnalog == true)
            {
                ReadAnalogChannel(foundChannel as Interfaces.BusinessEntities.IAnalogChannel, reader);
            }
            else
            {
                ReadDigitalChannel(foundChannel as Interfaces.BusinessEntities.IDigitalChannel, reader);
            }

            // Read in waste water reports.
            int wasteWaterReportLength = reader.ReadInt32();
            // A negative count means a corrupt archive. Zero is valid and stores nothing.
            if (wasteWaterReportLength < 0)
                throw new InvalidDataException("ChannelWrapper::ReadData - Invalid waste water report count in archive file.");
            IList<Interfaces.BusinessEntities.Reports.IWasteWaterReport> wasteWaterReports =
                new List<Interfaces.BusinessEntities.Reports.IWasteWaterReport>();
            for (int i = 0; i < wasteWaterReportLength; ++i)
            {
                BusinessEntities.Reports.WasteWaterReport wasteWaterReport = new BusinessEntities.Reports.WasteWaterReport();
                wasteWaterReport.ReadBinaryData(reader);

                // Water reports are tied to the channel decoded from the stream. Channel reports
                // in ReadAnalogChannel and ReadDigitalChannel are tied to the configured channel
                // instead.
                wasteWaterReport.Channel = channel;
                wasteWaterReports.Add(wasteWaterReport);
            }
            // Waste water reports are stored before the external section is read, so an exception
            // there leaves them already in the database.
            StoreWasteWaterReportsInDatabase(wasteWaterReports);

            // Read in external water reports
            int externalWaterReportLength = reader.ReadInt32();
            if (externalWaterReportLength < 0)
                throw new InvalidDataException("ChannelWrapper::ReadData - Invalid external water report count in archive file.");
            IList<Interfaces.BusinessEntities.Reports.IExternalWaterReport> externalWaterReports =
                new List<Interfaces.BusinessEntities.Reports.IExternalWaterReport>();
            for (int i = 0; i < externalWaterReportLength; ++i)
            {
                BusinessEntities.Reports.ExternalWaterReport externalWaterReport = new BusinessEntities.Reports.ExternalWaterReport();
                externalWaterReport.ReadBinaryData(reader);

                externalWaterReport.Channel = channel;
                externalWaterReports.Add(externalWaterReport);
            }
            StoreExternalWaterReportsInDatabase(externalWaterReports);

            return channel;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Exports every analog measurement in the channel's available range as count-prefixed
        /// blocks, then a -1 terminator, then the channel reports. If configuration, channel,
        /// writer, service or layer is null, it returns true without writing anything, not even the
        /// terminators. Progress rises by half of m_progressLength after the measurements and by
        /// the other half after the reports.
        /// </summary>
        private bool WriteAnalogChannel(Interfaces.BusinessEntities.IAnalogChannel analogChannel, BinaryWriter writer)
        {
            if ((null == m_configuration) || (null == analogChannel) || (null == writer))
                return true;

            if (m_databaseService == null)
                return true;

            Interfaces.DatabaseService.IMeasurementDatabaseLayer measurementDatabaseLayer = m_databaseService.MeasurementDatabaseLayer;
            if (null == measurementDatabaseLayer)
                return true;

            DateTime startTime= m_startTime;
            DateTime stopTime=m_stopTime;

            // Calculate the number of days between these two dates, don't read one block.
            // If it's more than 12 hours shorten the range to 12 hours. Half a day seems like
            // an appropriate block size.
            Interfaces.BusinessEntities.IPeriod period = CreatePeriodFromLocalTime(startTime,stopTime);
            // Asks the layer which measurements exist in the requested range, shifted by
            // CreatePeriodFromLocalTime when the device supports UTC. The returned range replaces
            // the loop bounds as is, and the later block queries use it without any shift.
            Interfaces.DatabaseService.IMeasurementSizeInfo measurementCount = 
                measurementDatabaseLayer.GetAvailableMeasurementsPeriod(analogChannel, period);
            if ((null == measurementCount) || (measurementCount.MeasurementCount == 0))
            {
                // With nothing available, start equals stop, so the loop runs once over a
                // zero-length period.
                startTime = stopTime;
            }
            else
            {
                startTime = measurementCount.MeasurementRange.StartTime;
                stopTime = measurementCount.MeasurementRange.StopTime;
            }

            // Each pass covers at most one day. Example: for a range from day 1 00:00 to day 3
            // 06:00, the first block is day 1 00:00 to day 2 00:00. If that day holds 600,000
            // measurements, the block becomes day 1 00:00 to 12:00, and the next pass starts at
            // day 1 12:00:00.001. The loop ends once the start passes stopTime.
            do
            {
                // Read in a day.
                DateTime nextTime = startTime.AddDays(1) < stopTime ? startTime.AddDays(1) : stopTime;

                // Calculate the new next time to cover not more than 500,000 elements 
                if (( nextTime - startTime).TotalHours > 12)
                {
                    period = new Interfaces.BusinessEntities.Period(startTime, nextTime);
                    measurementCount = measurementDatabaseLayer.GetAvailableMeasurementsPeriod(analogChannel, period);
                    // Blocks of 12 hours or less are never counted, and a block that has been cut
                    // is not checked again.
                    if ((null != measurementCount) && (measurementCount.MeasurementCount > MaxMeasurementBlockSize))
                    {
                        nextTime = startTime.AddHours(12);
                    }
                }

                // Each pass advances to 1 ms past nextTime, so consecutive periods don't share
                // their boundary instant.
                period = new Interfaces.BusinessEntities.Period(startTime,nextTime);
                // A fresh BlobDecoder is passed for every block.
                Interfaces.DatabaseService.DatabaseResultList<Interfaces.BusinessEntities.IAnalogMeasurement> analogChannelMeasurements = measurementDatabaseLayer.
                    GetAnalogMeasurements(analogChannel, period, new BusinessEntities.DataConversion.BlobDecoder());

                // If at least one measurement exists write it to the disc.
                if (analogChannelMeasurements.Results.Count > 0)
                {
                    // write count of measurements
                    writer.Write(analogChannelMeasurements.Results.Count);

                    // Write measurements
                    foreach (Interfaces.BusinessEntities.IAnalogMeasurement analogMeasurement in analogChannelMeasurements.Results)
                    {
                        // Each measurement writes its own record. Empty blocks are skipped
                        // entirely, so the reader only sees positive counts before the -1.
                        analogMeasurement.WriteBinaryData(writer);
                    }
                }

                // Move on.
                startTime = nextTime.AddMilliseconds(1);
            } while (startTime <= stopTime);

            // Write count of measurements
            writer.Write(-1);

            // Update the progress.
            m_currentProgress += m_progressLength / 2;
            // The first half of this channel's progress share is reported once the measurement
            // section, including its -1, is complete.
            m_archivService.RaiseProgressEvent(m_currentProgress); 

            // Write channel reports
            bool res = WriteAnalogChannelReportToFile(analogChannel, writer, measurementDatabaseLayer);
            // WriteAnalogChannelReportToFile has no path that returns false, so execution
            // continues here.
            if (res == false) return false;

            // Update the progress.
            m_currentProgress += m_progressLength / 2;
            m_archivService.RaiseProgressEvent(m_currentProgress);

            return true;
        }
        /// <summary>
        /// Exports analog channel reports with the same count-prefixed blocks and -1 terminator as
        /// the measurements. Availability and fetching go through the configuration's DatabaseId,
        /// and blocks start one calendar month long. It relies on the caller having checked the
        /// layer and m_configuration for null, and it returns true on every path; exceptions from
        /// the layer propagate.
        /// </summary>
        private bool WriteAnalogChannelReportToFile(Interfaces.BusinessEntities.IAnalogChannel analogChannel, 
            BinaryWriter writer,Interfaces.DatabaseService.IMeasurementDatabaseLayer measurementDatabaseLayer)
        {
            DateTime startTime= m_startTime;
            DateTime stopTime=m_stopTime;

            // Calculate the number of days between these two dates, don't read one block.
            // If it's more than 12 hours shorten the range to 12 hours. Half a day seems like
            // an appropriate block size.
            Interfaces.BusinessEntities.IPeriod period = CreatePeriodFromLocalTime(startTime, stopTime);
            // Report availability is queried over the shifted period, and the returned range then
            // drives the loop unshifted, as in WriteAnalogChannel.
            Interfaces.DatabaseService.IMeasurementSizeInfo measurementCount =
                measurementDatabaseLayer.GetAvailableReportsPeriod(m_configuration.DatabaseId, analogChannel, period);
            if ((null == measurementCount) || (measurementCount.MeasurementCount == 0))
            {
                // With no reports available, the loop makes one pass over a zero-length period.
                startTime = stopTime;
            }
            else
            {
                startTime = measurementCount.MeasurementRange.StartTime;
                stopTime = measurementCount.MeasurementRange.StopTime;
            }

            // AddMonths clamps to the target month's last day, so a start on 31 January gives 28
            // or 29 February and block lengths follow the calendar.
            do
            {
                // Read in a month.
                DateTime nextTime = startTime.AddMonths(1);
                if (stopTime < nextTime)
                {
                    nextTime = stopTime;
                }

                // Calculate the new next time to cover not more than 500,000 elements 
                if ((nextTime - startTime).TotalHours > 12)
                {
                    period = new Interfaces.BusinessEntities.Period(startTime, nextTime);
                    measurementCount = measurementDatabaseLayer.GetAvailableReportsPeriod(m_configuration.DatabaseId, analogChannel, period);
                    // After a cut, the next block starts half a day later and grows back to a
                    // month. This means a range is walked in 12-hour steps only while the month
                    // ahead holds more reports than the limit.
                    if ((null != measurementCount) && (measurementCount.MeasurementCount > MaxChannelReportBlockSize))
                    {
                        nextTime = startTime.AddHours(12);
                    }
                }

                period = new Interfaces.BusinessEntities.Period(startTime, nextTime);
                Interfaces.DatabaseService.DatabaseResultList<Interfaces.BusinessEntities.Reports.IAnalogChannelReport> analogChannelMeasurements = measurementDatabaseLayer.
                    GetAnalogChannelReports(analogChannel, m_configuration.DatabaseId, period);

                // If at least one channel report exists write it to the disc
                if (analogChannelMeasurements.Results.Count > 0)
                {
                    // write count of reports
                    writer.Write(analogChannelMeasurements.Results.Count);

                    // Write channel repots
                    foreach (Interfaces.BusinessEntities.Reports.IAnalogChannelReport analogMeasurement in analogChannelMeasurements.Results)
                    {
                        // Each report writes its own record, and blocks without reports write
                        // nothing.
                        analogMeasurement.WriteBinaryData(writer);
                    }
                }

                // Move on.
                startTime = nextTime.AddMilliseconds(1);
            } while (startTime <= stopTime);

            // Write count of measurements
            writer.Write(-1);

            return true;
        }
        /// <summary>
        /// Digital counterpart of WriteAnalogChannel. It has the same null guards returning true
        /// without writing, the same day-or-12-hour blocks under MaxMeasurementBlockSize, the same
        /// -1 terminator and the same progress halves, and fetches digital measurements with a
        /// fresh BlobDecoder per block.
        /// </summary>
        private bool WriteDigitalChannel(Interfaces.BusinessEntities.IDigitalChannel digitalChannel, BinaryWriter writer)
        {
            if ((null == m_configuration) || (null == digitalChannel) || (null == writer))
                return true;

            if (m_databaseService == null)
                return true;

            Interfaces.DatabaseService.IMeasurementDatabaseLayer measurementDatabaseLayer = m_databaseService.MeasurementDatabaseLayer;
            if (null == measurementDatabaseLayer)
                return true;

            DateTime startTime = m_startTime;
            DateTime stopTime = m_stopTime;

            // Calculate the number of days between these two dates, don't read one block.
            // If it's more than 12 hours shorten the range to 12 hours. Half a day seems like
            // an appropriate block size.
            Interfaces.BusinessEntities.IPeriod period = CreatePeriodFromLocalTime(startTime, stopTime);
            // Same shifted availability query as the analog writer, and its range becomes the
            // unshifted loop bounds.
            Interfaces.DatabaseService.IMeasurementSizeInfo measurementCount =
                measurementDatabaseLayer.GetAvailableMeasurementsPeriod(digitalChannel, period);
            if ((null == measurementCount) || (measurementCount.MeasurementCount == 0))
            {
                startTime = stopTime;
            }
            else
            {
                startTime = measurementCount.MeasurementRange.StartTime;
                stopTime = measurementCount.MeasurementRange.StopTime;
            }

            // One-day blocks, cut once to 12 hours when their count exceeds
            // MaxMeasurementBlockSize; each pass then steps to 1 ms past the block's end.
            do
            {
                // Read in a day.
                DateTime nextTime = startTime.AddDays(1) < stopTime ? startTime.AddDays(1) : stopTime;

                // Calculate the new next time to cover not more than 500,000 elements 
                if ((nextTime - startTime).TotalHours > 12)
                {
                    period = new Interfaces.BusinessEntities.Period(startTime, nextTime);
                    measurementCount = measurementDatabaseLayer.GetAvailableMeasurementsPeriod(digitalChannel, period);
                    if ((null != measurementCount) && (measurementCount.MeasurementCount > MaxMeasurementBlockSize))
                    {
                        nextTime = startTime.AddHours(12);
                    }
                }

                period = new Interfaces.BusinessEntities.Period(startTime, nextTime);
                Interfaces.DatabaseService.DatabaseResultList<Interfaces.BusinessEntities.IDigitalMeasurement> digitalChannelMeasurements = measurementDatabaseLayer.
                    GetDigitalMeasurements(digitalChannel, period, new BusinessEntities.DataConversion.BlobDecoder());

                // If at least one measurement exists write it to the disc.
                if (digitalChannelMeasurements.Results.Count > 0)
                {
                    // write count of measurements
                    writer.Write(digitalChannelMeasurements.Results.Count);

                    // Write measurements
                    foreach (Interfaces.BusinessEntities.IDigitalMeasurement digitalMeasurement in digitalChannelMeasurements.Results)
                    {
                        // Empty blocks are skipped, so only positive counts precede the -1.
                        digitalMeasurement.WriteBinaryData(writer);
                    }
                }

                // Move on.
                startTime = nextTime.AddMilliseconds(1);
            } while (startTime <= stopTime);

            // Write count of measurements
            writer.Write(-1);

            // Update the progress.
            m_currentProgress += m_progressLength / 2;
            // First half of the progress share, reported after the measurement section's -1.
            m_archivService.RaiseProgressEvent(m_currentProgress);

            // Write channel reports
            bool res = WriteDigitalChannelReportToFile(digitalChannel, writer, measurementDatabaseLayer);
            // WriteDigitalChannelReportToFile has no path that returns false, so execution
            // continues here.
            if (res == false) return false;

            // Update the progress.
            m_currentProgress += m_progressLength / 2;
            m_archivService.RaiseProgressEvent(m_currentProgress);

            return true;
        }
        /// <summary>
        /// Digital counterpart of WriteAnalogChannelReportToFile. Blocks are a month long, cut to
        /// 12 hours above MaxChannelReportBlockSize, keyed by the configuration's DatabaseId and
        /// closed by -1, and it returns true on every path.
        /// </summary>
        private bool WriteDigitalChannelReportToFile(Interfaces.BusinessEntities.IDigitalChannel digitalChannel,
            BinaryWriter writer, Interfaces.DatabaseService.IMeasurementDatabaseLayer measurementDatabaseLayer)
        {
            DateTime startTime = m_startTime;
            DateTime stopTime = m_stopTime;

            // Calculate the number of days between these two dates, don't read one block.
            // If it's more than 12 hours shorten the range to 12 hours. Half a day seems like
            // an appropriate block size.
            Interfaces.BusinessEntities.IPeriod period = CreatePeriodFromLocalTime(startTime, stopTime);
            Interfaces.DatabaseService.IMeasurementSizeInfo measurementCount =
                measurementDatabaseLayer.GetAvailableReportsPeriod(m_configuration.DatabaseId, digitalChannel, period);
            if ((null == measurementCount) || (measurementCount.MeasurementCount == 0))
            {
                startTime = stopTime;
            }
            else
            {
                startTime = measurementCount.MeasurementRange.StartTime;
                stopTime = measurementCount.MeasurementRange.StopTime;
            }

            do
            {
                // Read in a month.
                DateTime nextTime = startTime.AddMonths(1);
                if (stopTime < nextTime)
                {
                    nextTime = stopTime;
                }

                // Calculate the new next time to cover not more than 500,000 elements 
                if ((nextTime - startTime).TotalHours > 12)
                {
                    period = new Interfaces.BusinessEntities.Period(startTime, nextTime);
                    measurementCount = measurementDatabaseLayer.GetAvailableReportsPeriod(m_configuration.DatabaseId, digitalChannel, period);
                    // Only blocks longer than 12 hours are counted, and a cut block is not checked
                    // again.
                    if ((null != measurementCount) && (measurementCount.MeasurementCount > MaxChannelReportBlockSize))
                    {
                        nextTime = startTime.AddHours(12);
                    }
                }

                period = new Interfaces.BusinessEntities.Period(startTime, nextTime);
                Interfaces.DatabaseService.DatabaseResultList<Interfaces.BusinessEntities.Reports.IDigitalChannelReport> digitalChannelMeasurements = measurementDatabaseLayer.
                    GetDigitalChannelReports(digitalChannel, m_configuration.DatabaseId, period);

                // If at least one measurement exists write it to the disc
                if (digitalChannelMeasurements.Results.Count > 0)
                {
                    // write count of reports
                    writer.Write(digitalChannelMeasurements.Results.Count);

                    // Write channel repots
                    foreach (Interfaces.BusinessEntities.Reports.IDigitalChannelReport digitalMeasurement in digitalChannelMeasurements.Results)
                    {
                        digitalMeasurement.WriteBinaryData(writer);
                    }
                }

                // Move on.
                startTime = nextTime.AddMilliseconds(1);
            } while (startTime <= stopTime);

            // Write no measurements
            writer.Write(-1);

            return true;
        }

        /// <summary>
        /// Reads the two terminated sections written by WriteAnalogChannel: measurement blocks
        /// until -1, then channel report blocks until -1. Each block is stored as soon as it is
        /// read. Any other negative count throws InvalidDataException, and a count of zero passes
        /// an empty list to the store. With a null channel or reader it returns before reading
        /// anything and raises no progress.
        /// </summary>
        private void ReadAnalogChannel(Interfaces.BusinessEntities.IAnalogChannel analogChannel, BinaryReader reader)
        {
            if ((null == analogChannel) || (null == reader))
                return;

            for (; ; )
            {
                // -1 is the section terminator written by the exporter, so it must be tested
                // before the general negative check.
                int count = reader.ReadInt32();
                if (count == -1)
                    break;
                if (count < 0)
                    throw new InvalidDataException("ChannelWrapper::ReadAnalogChannel - Invalid measurement count in archive file.");

                IList<Interfaces.BusinessEntities.IAnalogMeasurement> analogMeasurements = new List<Interfaces.BusinessEntities.IAnalogMeasurement>();
                for (int i = 0; i < count; ++i)
                {
                    BusinessEntities.AnalogMeasurement analogMeasurement = new Jalvirio.Fdm.Common.BusinessEntities.AnalogMeasurement();
                    analogMeasurement.ReadBinaryData(reader);

                    analogMeasurements.Add(analogMeasurement);
                }

                // ArrayList.Adapter wraps the list without copying, so the sort reorders
                // analogMeasurements in place using the non-generic comparer before the block is
                // stored.
                ArrayList.Adapter(analogMeasurements as IList).Sort(m_comparer);

                // Measurements are stored against the configured channel passed in from ReadData.
                StoreAnalogChannelMeasurementsInDatabase(analogChannel, analogMeasurements);
            }

            m_currentProgress += m_progressLength / 2;
            // Progress advances by the same halves as the exporter, so both directions report
            // matching values.
            m_archivService.RaiseProgressEvent(m_currentProgress);

            // Read channel reports
            for (; ; )
            {
                int reportCount = reader.ReadInt32();
                if (reportCount == -1)
                    break;
                if (reportCount < 0)
                    throw new InvalidDataException("ChannelWrapper::ReadAnalogChannel - Invalid channel report count in archive file.");

                IList<Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports.IAnalogChannelReport> channelReports =
                    new List<Interfaces.BusinessEntities.Reports.IAnalogChannelReport>();
                for (int i = 0; i < reportCount; ++i)
                {
                    BusinessEntities.Reports.AnalogChannelReport analogChannelReport = new Jalvirio.Fdm.Common.BusinessEntities.Reports.AnalogChannelReport();
                    analogChannelReport.ReadBinaryData(reader);
                    // Reports are linked to the configured channel, not to the one decoded from
                    // the header.
                    analogChannelReport.Channel = analogChannel;

                    channelReports.Add(analogChannelReport);
                }
                // Each report block is stored as one list, keyed by the configuration's
                // DatabaseId.
                StoreAnalogChannelReportsInDatabase(channelReports);
            }

            m_currentProgress += m_progressLength / 2;
            m_archivService.RaiseProgressEvent(m_currentProgress);
        }
        /// <summary>
        /// Digital counterpart of ReadAnalogChannel, with the same terminators, count checks,
        /// in-place sorting, configured-channel linking and progress halves.
        /// </summary>
        private void ReadDigitalChannel(Interfaces.BusinessEntities.IDigitalChannel digitalChannel, BinaryReader reader)
        {
            if ((null == digitalChannel) || (null == reader))
                return;
            
            for (; ; )
            {
                int count = reader.ReadInt32();
                if (count == -1)
                    break;
                if (count < 0)
                    throw new InvalidDataException("ChannelWrapper::ReadDigitalChannel - Invalid measurement count in archive file.");

                IList<Interfaces.BusinessEntities.IDigitalMeasurement> digitalMeasurements = new List<Interfaces.BusinessEntities.IDigitalMeasurement>();
                for (int i = 0; i < count; ++i)
                {
                    BusinessEntities.DigitalMeasurement digitalMeasurement = new Jalvirio.Fdm.Common.BusinessEntities.DigitalMeasurement();
                    digitalMeasurement.ReadBinaryData(reader);

                    digitalMeasurements.Add(digitalMeasurement);
                }

                // In-place sort through the adapter, as in ReadAnalogChannel.
                ArrayList.Adapter(digitalMeasurements as IList).Sort(m_comparer);

                StoreDigitalChannelMeasurementsInDatabase(digitalChannel, digitalMeasurements);
            }

            m_currentProgress += m_progressLength / 2;
            m_archivService.RaiseProgressEvent(m_currentProgress);

            // Read channel reports
            for (; ; )
            {
                int reportCount = reader.ReadInt32();
                if (reportCount == -1)
                    break;
                if (reportCount < 0)
                    throw new InvalidDataException("ChannelWrapper::ReadDigitalChannel - Invalid channel report count in archive file.");

                IList<Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports.IDigitalChannelReport> channelReports =
                    new List<Interfaces.BusinessEntities.Reports.IDigitalChannelReport>();
                for (int i = 0; i < reportCount; ++i)
                {
                    BusinessEntities.Reports.DigitalChannelReport digitalChannelReport = new Jalvirio.Fdm.Common.BusinessEntities.Reports.DigitalChannelReport();
                    digitalChannelReport.ReadBinaryData(reader);
                    // Linked to the configured channel, as in the analog reader.
                    digitalChannelReport.Channel = digitalChannel;

                    channelReports.Add(digitalChannelReport);
                }
                StoreDigitalChannelReportsInDatabase(channelReports);
            }

            m_currentProgress += m_progressLength / 2;
            m_archivService.RaiseProgressEvent(m_currentProgress);
        }

        /// <summary>
        /// The store helpers do nothing when the service, configuration, list or layer is null.
        /// Whether records already present are skipped is decided by the layer's StoreIfNew
        /// methods.
        /// </summary>
        private void StoreAnalogChannelMeasurementsInDatabase(Interfaces.BusinessEntities.IChannel analogChannel,
                                                                 IList<Interfaces.BusinessEntities.IAnalogMeasurement> analogMeasurements)
        {
            if ((null == m_databaseService) || (null == m_configuration) || (null == analogMeasurements))
                return;

            Interfaces.DatabaseService.IMeasurementDatabaseLayer measurementDatabaseLayer = m_databaseService.MeasurementDatabaseLayer;
            if (null == measurementDatabaseLayer)
                return;

            measurementDatabaseLayer.StoreIfNewAnalogMeasurements(analogMeasurements, analogChannel);
        }
        private void StoreDigitalChannelMeasurementsInDatabase(Interfaces.BusinessEntities.IChannel digitalChannel,
                                                                  IList<Interfaces.BusinessEntities.IDigitalMeasurement> digitalMeasurements)
        {
            if ((null == m_databaseService) || (null == m_configuration) || (null == digitalMeasurements))
                return;

            Interfaces.DatabaseService.IMeasurementDatabaseLayer measurementDatabaseLayer = m_databaseService.MeasurementDatabaseLayer;
            if (null == measurementDatabaseLayer)
                return;

            measurementDatabaseLayer.StoreIfNewDigitalMeasurements(digitalMeasurements, digitalChannel);
        }

        /// <summary>
        /// Channel reports are stored as one batch, keyed by the configuration's DatabaseId.
        /// </summary>
        private void StoreAnalogChannelReportsInDatabase(
            IList<Interfaces.BusinessEntities.Reports.IAnalogChannelReport> analogChannelReports)
        {
            if ((null == m_databaseService) || (null == m_configuration) || (null == analogChannelReports))
                return;

            Interfaces.DatabaseService.IMeasurementDatabaseLayer measurementDatabaseLayer = m_databaseService.MeasurementDatabaseLayer;
            if (null == measurementDatabaseLayer)
                return;

            measurementDatabaseLayer.StoreIfNewAnalogChannelReports(m_configuration.DatabaseId, analogChannelReports);
        }
        private void StoreDigitalChannelReportsInDatabase(
            IList<Interfaces.BusinessEntities.Reports.IDigitalChannelReport> digitalChannelReports)
        {
            if ((null == m_databaseService) || (null == m_configuration) || (null == digitalChannelReports))
                return;

            Interfaces.DatabaseService.IMeasurementDatabaseLayer measurementDatabaseLayer = m_databaseService.MeasurementDatabaseLayer;
            if (null == measurementDatabaseLayer)
                return;

            measurementDatabaseLayer.StoreIfNewDigitalChannelReports(m_configuration.DatabaseId, digitalChannelReports);
        }

        /// <summary>
        /// Unlike the channel report helpers, water reports are stored with one call per report.
        /// </summary>
        private void StoreWasteWaterReportsInDatabase(IEnumerable<Interfaces.BusinessEntities.Reports.IWasteWaterReport>
                                                          wasteWaterReportsCollection)
        {
            if ((null == m_databaseService) || (null == m_configuration) || (null == wasteWaterReportsCollection))
                return;

            Interfaces.DatabaseService.IMeasurementDatabaseLayer measurementDatabaseLayer = m_databaseService.MeasurementDatabaseLayer;
            if (null == measurementDatabaseLayer)
                return;

            foreach (Interfaces.BusinessEntities.Reports.IWasteWaterReport wasteWaterReports in wasteWaterReportsCollection)
            {
                measurementDatabaseLayer.StoreIfNewWasteWaterReport(m_configuration.DatabaseId, wasteWaterReports);
            }
        }
        private void StoreExternalWaterReportsInDatabase(IEnumerable<Interfaces.BusinessEntities.Reports.IExternalWaterReport>
                                                             externalWaterReportsCollection)
        {
            if ((null == m_databaseService) || (null == m_configuration) || (null == externalWaterReportsCollection))
                return;

            Interfaces.DatabaseService.IMeasurementDatabaseLayer measurementDatabaseLayer = m_databaseService.MeasurementDatabaseLayer;
            if (null == measurementDatabaseLayer)
                return;

            foreach (Interfaces.BusinessEntities.Reports.IExternalWaterReport externalWaterReport in externalWaterReportsCollection)
            {
                measurementDatabaseLayer.StoreIfNewExternalWaterReport(m_configuration.DatabaseId, externalWaterReport);
            }
        }

        /// <summary>
        /// Converts a device-local range into the period used by the availability queries. For
        /// device types that support UTC, both ends are moved back by the converter's offset: with
        /// an offset of +2 hours, 10:00–18:00 becomes 08:00–16:00. Otherwise the times pass through
        /// unchanged. m_device is dereferenced, so it must be set.
        /// </summary>
        private Interfaces.BusinessEntities.IPeriod CreatePeriodFromLocalTime(DateTime startTime, DateTime stopTime)
        {
            Interfaces.BusinessEntities.IPeriod period;
            if (Jalvirio.Fdm.Common.BusinessEntities.UtcConverter.DeviceSupportsUtc(m_device.DeviceType))
            {
                Jalvirio.Fdm.Common.BusinessEntities.UtcConverter converter = new Jalvirio.Fdm.Common.BusinessEntities.UtcConverter(m_device);
                period = new Interfaces.BusinessEntities.Period(startTime - converter.Offset, stopTime - converter.Offset);
            }
            else
            {
                period = new Interfaces.BusinessEntities.Period(startTime, stopTime);
            }
            return period;

        }

        #endregion
    }
}
