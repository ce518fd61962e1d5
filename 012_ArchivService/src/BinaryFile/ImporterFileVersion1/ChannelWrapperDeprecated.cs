/*
 * Writes one channel with its measurements and reports to a binary stream, and reads that layout
 * back. The exporter constructor supplies a database service, configuration, channel and time
 * range. WriteData then writes the channel header, the analog or digital fields, measurement and
 * channel-report blocks fetched window by window, and finally waste water and external water
 * reports. The importer constructor supplies four lists. ReadData consumes the same layout in the
 * same order, builds a new AnalogChannel or DigitalChannel and appends every decoded measurement
 * and report to those lists. The stream carries no field tags, so writer and reader must stay in
 * step field for field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Period = Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Period;

// ReSharper disable once CheckNamespace
namespace Jalvirio.Fdm.Common.ArchivService.BinaryFile.ImporterFileVersion1
{
    internal class ChannelWrapperDeprecated
    {
        private readonly IDatabaseService m_databaseService;
        private readonly IConfiguration m_configuration;
        private readonly IChannel m_channel;
        private readonly DateTime m_startTime;
        private readonly DateTime m_stopTime;
        /// <summary>
        /// Only the import path fills these lists, and the exporter constructor leaves them null.
        /// </summary>
        private readonly IList<IMeasurement> m_measurements;
        private readonly IList<IReportBase> m_channelReports;
        private readonly IList<IWasteWaterReport> m_wasteWaterReports;
        private readonly IList<IExternalWaterReport> m_externalWaterReports;
        /// <summary>
        /// A window longer than 12 hours is cut to 12 hours when it holds more items than these
        /// limits, which keeps each single fetch smaller.
        /// </summary>
        private const long MAX_MEASUREMENT_BLOCK_SIZE = 500000;
        private const long MAX_CHANNEL_REPORT_BLOCK_SIZE = 500000;

        #region Constructors

        /// <summary>
        /// Used by ArchiveServiceImporter. 
        /// </summary>
        public ChannelWrapperDeprecated(IList<IMeasurement> measurements, IList<IReportBase> channelReports,
            IList<IWasteWaterReport> wasteWaterReports, IList<IExternalWaterReport> externalWaterReports)
        {
            // The database service, configuration, channel and time range stay unset here, so
            // Channel returns null on an instance built this way.
            m_measurements = measurements;
            m_channelReports = channelReports;
            m_wasteWaterReports = wasteWaterReports;
            m_externalWaterReports = externalWaterReports;
        }

        /// <summary>
        /// Used by ArchiveServiceExporter. 
        /// </summary>
        public ChannelWrapperDeprecated(IDatabaseService databaseService, IConfiguration configuration, IChannel channel, DateTime startTime,
            DateTime stopTime)
        {
            // The four result lists stay null here. The whole export period is passed in, and the
            // channel helpers split it into windows.
            m_databaseService = databaseService;
            m_configuration = configuration;
            m_channel = channel;
            m_startTime = startTime;
            m_stopTime = stopTime;
        }

        #endregion
        #region Properties

        public IChannel Channel
        {
            get { return m_channel; }
        }
        #endregion
        #region Methods

        /// <summary>
        /// The header order here is integrity byte, analog flag, channel number, tag, unit.
        /// ReadData reads the same fields in the same order.
        /// </summary>
        public void WriteData(BinaryWriter writer)
        {
            // Write channel base data
            writer.Write((byte) m_channel.DataIntegrity);
            writer.Write(m_channel.IsAnalog);
            writer.Write(m_channel.ChannelNumber);
            writer.Write(m_channel.Tag);
            writer.Write(m_channel.MeasurementUnit);

            // Write channel specific data
            if (m_channel.IsAnalog)
            {
                // The cast yields null when the channel is not an AnalogChannel, and the helper
                // then returns without writing its channel-specific section.
                WriteAnalogChannel(m_channel as AnalogChannel, writer);
            }
            else
            {
                WriteDigitalChannel(m_channel as DigitalChannel, writer);
            }

            // Without a database service or measurement layer, the waste water and external water
            // counts below are not written at all.
            if (m_databaseService == null)
            {
                return;
            }
            var measurementDatabaseLayer = m_databaseService.MeasurementDatabaseLayer;
            if (measurementDatabaseLayer == null)
            {
                return;
            }
            // Waste water reports for the whole period come from one call, without the windowing
            // used for measurements. They are written as a plain count followed by each report.
            var readResult = measurementDatabaseLayer.GetWasteWaterReports(m_channel, new Period(m_startTime, m_stopTime));
            writer.Write(readResult.Results.Count);
            foreach (var wasteWaterReport in readResult.Results)
            {
                wasteWaterReport.WriteBinaryData(writer);
            }

            // External water reports use the same count-then-items form, and ReadData reads them
            // last.
            var readResult2 = measurementDatabaseLayer.GetExternalWaterReports(m_channel, new Period(m_startTime, m_stopTime));
            writer.Write(readResult2.Results.Count);
            foreach (var externalWaterReport in readResult2.Results)
            {
                externalWaterReport.WriteBinaryData(writer);
            }
        }

        /// <summary>
        /// Only an instance built with the list-taking constructor can run this, because decoded
        /// items are appended to those lists. A null reader returns null without consuming
        /// anything.
        /// </summary>
        public IChannel ReadData(BinaryReader reader)
        {
            if (reader == null)
            {
                return null;
            }

            // Read channel base data
            var integrity = (DataIntegrityType) reader.ReadByte();
            // The analog flag chooses which concrete channel is built and which specific-data
            // reader runs, mirroring the branch in WriteData.
            var isAnalog = reader.ReadBoolean();
            IChannel wrapper;
            if (isAnalog)
            {
                // Object initializer members run in written order, so channel number, tag and unit
                // are consumed in the order WriteData wrote them.
                var channel = new AnalogChannel
                {
                    DataIntegrity = integrity,
                    ChannelNumber = reader.ReadInt32(),
                    Tag = reader.ReadString(),
                    MeasurementUnit = reader.ReadString()
                };
                // Read channel specific data
                ReadAnalogChannel(channel, reader);
                wrapper = channel;
            }
            else
            {
                var channel = new DigitalChannel
                {
                    DataIntegrity = integrity,
                    ChannelNumber = reader.ReadInt32(),
                    Tag = reader.ReadString(),
                    MeasurementUnit = reader.ReadString()
                };
                // Read channel specific data
                ReadDigitalChannel(channel, reader);
                wrapper = channel;
            }

            // These two sections are a single count each with no -1 terminator, unlike the
            // measurement and report blocks.
            var wasteWaterReportCount = reader.ReadInt32();

            for (var i = 0; i < wasteWaterReportCount; i++)
            {
                var wasteWaterReport = new WasteWaterReport();
                wasteWaterReport.ReadBinaryData(reader);
                // Each report is linked to the channel just built from the stream.
                wasteWaterReport.Channel = wrapper;
                m_wasteWaterReports.Add(wasteWaterReport);
            }
            var externalWaterReportCount = reader.ReadInt32();

            for (var i = 0; i < externalWaterReportCount; i++)
            {
                var externalWaterReport = new ExternalWaterReport();
                externalWaterReport.ReadBinaryData(reader);
                externalWaterReport.Channel = wrapper;
                m_externalWaterReports.Add(externalWaterReport);
            }

            return wrapper;
        }

        /// <summary>
        /// Writes the analog fields, then two sequences of count-prefixed blocks, first
        /// measurements and then analog channel reports, each ended by -1. Nothing is written when
        /// the configuration, channel or writer is null.
        /// </summary>
        private void WriteAnalogChannel(AnalogChannel analogChannel, BinaryWriter writer)
        {
            if ((m_configuration == null) || (analogChannel == null) || (writer == null))
            {
                return;
            }

            writer.Write((byte) analogChannel.AnalogValueType);
            writer.Write(analogChannel.IsIntegration);
            // ReadAnalogChannel reads Precision back with ReadByte.
            writer.Write(analogChannel.Precision);

            if (m_databaseService == null)
            {
                return;
            }

            IMeasurementDatabaseLayer measurementDatabaseLayer = m_databaseService.MeasurementDatabaseLayer;
            if (measurementDatabaseLayer == null)
            {
                return;
            }

            // The do-while handles at least one window, even when m_startTime is already past
            // m_stopTime. In that case the window is simply m_startTime to m_stopTime.
            var intervalStart = m_startTime;
            do
            {
                // Each window ends one day after its start or at m_stopTime, whichever is earlier.
                var intervalFinish = (intervalStart.AddDays(1) < m_stopTime)
                    ? intervalStart.AddDays(1)
                    : m_stopTime;
                var span1 = (intervalFinish - intervalStart);
                // Only windows longer than 12 hours ask for an item count first. Example: a
                // 24-hour window reporting 600000 measurements exceeds 500000, so only 00:00 to
                // 12:00 is fetched, and the next window starts at 12:00:00.001.
                if (span1.TotalHours > 12)
                {
                    var availableMeasurementsPeriod = measurementDatabaseLayer.GetAvailableMeasurementsPeriod(
                    analogChannel, new Period(intervalStart, intervalFinish));
                    if ((availableMeasurementsPeriod != null) && (availableMeasurementsPeriod.MeasurementCount > MAX_MEASUREMENT_BLOCK_SIZE))
                    {
                        // Avoid too big amount of measurements per interval because of memory issues
                        intervalFinish = intervalStart.AddHours(12);
                    }
                }
                var measurements = measurementDatabaseLayer.GetAnalogMeasurements(
                analogChannel, new Period(intervalStart, intervalFinish), new BlobDecoder());
                // An empty window writes nothing, so the number of blocks varies and the reader
                // depends on the -1 terminator rather than a block count.
                if (measurements.Results.Count > 0)
                {
                    writer.Write(measurements.Results.Count);
                    foreach (var measurement in measurements.Results)
                    {
                        measurement.WriteBinaryData(writer);
                    }
                }
                // The next window starts 1 ms after this one ended. Example with small counts,
                // start day 1 00:00 and stop day 3 06:00: the windows are day 1 00:00 to day 2
                // 00:00, then day 2 00:00:00.001 to day 3 00:00:00.001, then day 3 00:00:00.002 to
                // 06:00. After that the start passes the stop and the loop ends.
                intervalStart = intervalFinish.AddMilliseconds(1);
            } while (intervalStart <= m_stopTime);

            // End marker for the measurement blocks; ReadAnalogChannel leaves its first loop on
            // this value.
            writer.Write(-1);

            // Channel reports use the same windowing. The count check here asks for reports
            // available under the configuration's DatabaseId and compares against
            // MAX_CHANNEL_REPORT_BLOCK_SIZE.
            intervalStart = m_startTime;
            do
            {
                var intervalFinish = (intervalStart.AddDays(1) < m_stopTime)
                    ? intervalStart.AddDays(1)
                    : m_stopTime;
                var span2 = (intervalFinish - intervalStart);
                if (span2.TotalHours > 12)
                {
                    var availableReportsPeriod = measurementDatabaseLayer.GetAvailableReportsPeriod(m_configuration.DatabaseId,
                    analogChannel, new Period(intervalStart, intervalFinish));
                    if ((availableReportsPeriod != null) && (availableReportsPeriod.MeasurementCount > MAX_CHANNEL_REPORT_BLOCK_SIZE))
                    {
                        // Avoid too big amount of channel reports per interval because of memory issues
                        intervalFinish = intervalStart.AddHours(12);
                    }
                }
                var reports = measurementDatabaseLayer.GetAnalogChannelReports(
                analogChannel, m_configuration.DatabaseId, new Period(intervalStart, intervalFinish));
                if (reports.Results.Count > 0)
                {
                    writer.Write(reports.Results.Count);
                    foreach (var report in reports.Results)
                    {
                        report.WriteBinaryData(writer);
                    }
                }
                intervalStart = intervalFinish.AddMilliseconds(1);
            } while (intervalStart <= m_stopTime);

            // End marker for the report blocks and the last value of the analog-specific section.
            writer.Write(-1);
        }

        /// <summary>
        /// Follows the layout of WriteAnalogChannel, with a different header: high-state text,
        /// low-state text and value type byte. The blocks hold digital measurements and digital
        /// channel reports.
        /// </summary>
        private void WriteDigitalChannel(DigitalChannel digitalChannel, BinaryWriter writer)
        {
            if ((m_configuration == null) || (digitalChannel == null) || (writer == null))
            {
                return;
            }

            writer.Write(digitalChannel.HighStateText);
            writer.Write(digitalChannel.LowStateText);
            writer.Write((byte)digitalChannel.DigitalValueType);

            if (m_databaseService == null)
            {
                return;
            }

            IMeasurementDatabaseLayer measurementDatabaseLayer = m_databaseService.MeasurementDatabaseLayer;
            if (measurementDatabaseLayer == null)
            {
                return;
            }

            var intervalStart = m_startTime;
            do
            {
                // The windowing, the 12-hour cut and the 1 ms step behave exactly as in
                // WriteAnalogChannel.
                var intervalFinish = (intervalStart.AddDays(1) < m_stopTime)
                    ? intervalStart.AddDays(1)
                    : m_stopTime;
                var span1 = (intervalFinish - intervalStart);
                if (span1.TotalHours > 12)
                {
                    var availableMeasurementsPeriod = measurementDatabaseLayer.GetAvailableMeasurementsPeriod(
                    digitalChannel, new Period(intervalStart, intervalFinish));
                    if ((availableMeasurementsPeriod != null) && (availableMeasurementsPeriod.MeasurementCount > MAX_MEASUREMENT_BLOCK_SIZE))
                    {
                        // Avoid too big amount of measurements per interval because of memory issues
                        intervalFinish = intervalStart.AddHours(12);
                    }
                }
                var measurements = measurementDatabaseLayer.GetDigitalMeasurements(
                digitalChannel, new Period(intervalStart, intervalFinish), new BlobDecoder());
                if (measurements.Results.Count > 0)
                {
                    writer.Write(measurements.Results.Count);
                    foreach (var measurement in measurements.Results)
                    {
                        measurement.WriteBinaryData(writer);
                    }
                }
                intervalStart = intervalFinish.AddMilliseconds(1);
            } while (intervalStart <= m_stopTime);

            // Terminates the digital measurement blocks for ReadDigitalChannel.
            writer.Write(-1);

            intervalStart = m_startTime;
            do
            {
                var intervalFinish = (intervalStart.AddDays(1) < m_stopTime)
                    ? intervalStart.AddDays(1)
                    : m_stopTime;
                var span2 = (intervalFinish - intervalStart);
                if (span2.TotalHours > 12)
                {
                    // The report count is scoped to the configuration's DatabaseId, matching the
                    // fetch below.
                    var availableReportsPeriod = measurementDatabaseLayer.GetAvailableReportsPeriod(m_configuration.DatabaseId,
                    digitalChannel, new Period(intervalStart, intervalFinish));
                    if ((availableReportsPeriod != null) && (availableReportsPeriod.MeasurementCount > MAX_CHANNEL_REPORT_BLOCK_SIZE))
                    {
                        // Avoid too big amount of channel reports per interval because of memory issues
                        intervalFinish = intervalStart.AddHours(12);
                    }
                }
                var reports = measurementDatabaseLayer.GetDigitalChannelReports(
                digitalChannel, m_configuration.DatabaseId, new Period(intervalStart, intervalFinish));
                if (reports.Results.Count > 0)
                {
                    writer.Write(reports.Results.Count);
                    foreach (var report in reports.Results)
                    {
                        report.WriteBinaryData(writer);
                    }
                }
                intervalStart = intervalFinish.AddMilliseconds(1);
            } while (intervalStart <= m_stopTime);

            // Terminates the digital report blocks.
            writer.Write(-1);
        }

        /// <summary>
        /// Reads the analog header, then blocks until a count of -1. A zero count reads nothing and
        /// moves on to the next count. A stream that ends before the marker makes ReadInt32 throw
        /// EndOfStreamException.
        /// </summary>
        private void ReadAnalogChannel(AnalogChannel analogChannel, BinaryReader reader)
        {
            if ((analogChannel == null) || (reader == null))
            {
                return;
            }

            // The value type byte is cast without a range check, so an unknown byte gives an
            // unnamed enum value.
            analogChannel.AnalogValueType = (AnalogChannelValueType) reader.ReadByte();
            analogChannel.IsIntegration = reader.ReadBoolean();
            analogChannel.Precision = reader.ReadByte();

            while (true)
            {
                var measuremenCount = reader.ReadInt32();
                if (measuremenCount == -1)
                {
                    break;
                }

                for (var i = 0; i < measuremenCount; i++)
                {
                    var measurement = new AnalogMeasurement();
                    measurement.ReadBinaryData(reader);
                    // Measurements go into the shared list without any link to the channel. Only
                    // reports get their Channel set below.
                    m_measurements.Add(measurement);
                }
            }

            // Report blocks start right after the measurement terminator, using the same
            // count-until-minus-one framing.
            while (true)
            {
                var reportCount = reader.ReadInt32();
                if (reportCount == -1)
                {
                    break;
                }

                for (var i = 0; i < reportCount; i++)
                {
                    var report = new AnalogChannelReport();
                    report.ReadBinaryData(reader);
                    report.Channel = analogChannel;
                    m_channelReports.Add(report);
                }
            }
        }

        /// <summary>
        /// Mirrors WriteDigitalChannel: the two state texts and the value type, then -1-terminated
        /// measurement and report blocks. The items go into the same shared lists that
        /// ReadAnalogChannel fills.
        /// </summary>
        private void ReadDigitalChannel(DigitalChannel digitalChannel, BinaryReader reader)
        {
            if ((digitalChannel == null) || (reader == null))
            {
                return;
            }

            digitalChannel.HighStateText = reader.ReadString();
            digitalChannel.LowStateText = reader.ReadString();
            digitalChannel.DigitalValueType = (DigitalChannelValueType) reader.ReadByte();

            while (true)
            {
                var measuremenCount = reader.ReadInt32();
                if (measuremenCount == -1)
                {
                    break;
                }

                for (var i = 0; i < measuremenCount; i++)
                {
                    var measurement = new DigitalMeasurement();
                    measurement.ReadBinaryData(reader);
                    // Digital and analog measurements share one list, so a caller reading several
                    // channels gets them mixed in stream order.
                    m_measurements.Add(measurement);
                }
            }

            while (true)
            {
                var reportCount = reader.ReadInt32();
                if (reportCount == -1)
                {
                    break;
                }

                for (var i = 0; i < reportCount; i++)
                {
                    var report = new DigitalChannelReport();
                    report.ReadBinaryData(reader);
                    // Each report refers back to the DigitalChannel built in ReadData.
                    report.Channel = digitalChannel;
                    m_channelReports.Add(report);
                }
            }
        }
        #endregion
    }
}
