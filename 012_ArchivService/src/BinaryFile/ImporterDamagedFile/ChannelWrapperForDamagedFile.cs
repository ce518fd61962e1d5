using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Shared.Logging;
using AutoRanging;

namespace Jalvirio.Fdm.Common.ArchivService.BinaryFile.ImporterDamagedFile
{
    /// <summary>
    /// Handles converting the channel into bytearray representation and reading it back in 
    /// </summary>
    internal class ChannelWrapperForDamagedFile
    {
        #region Members

        /// <summary>
        /// Used to log to the event log
        /// </summary>
        private readonly EventLogger m_logger = EventLogger.Instance;

        /// <summary>
        /// The maximum amount of measurements loaded as one block
        /// </summary>
        private const long MaxMeasurementBlockSize = 500000;

        /// <summary>
        /// The maximum amount of channel reports loaded as one block
        /// </summary>
        private const long MaxChannelReportBlockSize = 500000;

        /// <summary>
        /// Encapsulates the access to the database
        /// </summary>
        private readonly IDatabaseService m_databaseService;

        /// <summary>
        /// The device for which the configuration was loaded
        /// </summary>
        private readonly IDevice m_device;

        /// <summary>
        /// The configuration containing this channel
        /// </summary>
        private readonly IConfiguration m_configuration;

        /// <summary>
        /// The archiv service
        /// </summary>
        private readonly ArchivService m_archivService;

        /// <summary>
        /// The length of the progress that must be executed
        /// </summary>
        private readonly int m_progressLength;

        /// <summary>
        /// The channel contained in this wrapper
        /// </summary>
        private readonly IChannel m_channel;

        /// <summary>
        /// The start time of the period for which the data has to be provided
        /// </summary>
        private readonly DateTime m_startTime;

        /// <summary>
        /// The stop time of the period for which the data has to be provided
        /// </summary>
        private readonly DateTime m_stopTime;

        /// <summary>
        /// Compares two measurements
        /// </summary>
        private readonly MeasurementDateComparer m_comparer = new MeasurementDateComparer();

        /// <summary>
        /// The current progression
        /// </summary>
        private int m_currentProgress;

        #endregion

        #region Creation

        /// <summary>
        /// Constructor for wrappering a channel report or a channel configuration
        /// </summary>
        /// <param name="archivService">The archiv service</param>
        /// <param name="databaseService">The databse service</param>
        /// <param name="device">The device the config belongs to</param>
        /// <param name="configuration">The device configuration</param>
        /// <param name="currentProgress">The current progress</param>
        /// <param name="progressLength">The progress length</param>
        public ChannelWrapperForDamagedFile(ArchivService archivService, IDatabaseService databaseService,
            IDevice device, IConfiguration configuration, int currentProgress, int progressLength)
        {
            m_archivService = archivService;
            m_databaseService = databaseService;
            m_device = device;
            m_configuration = configuration;
            m_currentProgress = currentProgress;
            m_progressLength = progressLength;
        }

        /// <summary>
        /// Constructor for wrappering a channel measurements
        /// </summary>
        /// <param name="archivService">The archiv service</param>
        /// <param name="databaseService">The databse service</param>
        /// <param name="device">The device the config belongs to</param>
        /// <param name="configuration">The device configuration</param>
        /// <param name="channel">The channel to wrap</param>
        /// <param name="startTime">The startTime of the period for which the data has to be provided</param>
        /// <param name="stopTime">The stopTime of the period for which the data has to be provided</param>
        /// <param name="currentProgress">The current progress</param>
        /// <param name="progressLength">The progress length</param>
        public ChannelWrapperForDamagedFile(ArchivService archivService, IDatabaseService databaseService,
            IDevice device, IConfiguration configuration, IChannel channel, DateTime startTime, DateTime stopTime,
            int currentProgress, int progressLength)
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
        /// Writes the channel to the stream
        /// </summary>
        /// <param name="writer">The stream</param>
        /// <param name="channel">The channel</param>
        public static void WriteChannel(BinaryWriter writer, IChannel channel)
        {
            // Write channel basis
            writer.Write((byte)channel.DataIntegrity);
            writer.Write(channel.IsAnalog);
            writer.Write(channel.ChannelNumber);
            writer.Write(channel.Tag);
            writer.Write(channel.MeasurementUnit);

            // Write subclass specific data
            var analogChannel = channel as IAnalogChannel;
            if (analogChannel != null)
            {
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
            }
            else
            {
                var digitalChannel = channel as IDigitalChannel;
                if (digitalChannel != null)
                {
                    writer.Write(digitalChannel.HighStateText);
                    writer.Write(digitalChannel.LowStateText);
                    writer.Write((byte)digitalChannel.DigitalValueType);
                }
            }
        }

        /// <summary>
        /// Reads the channel from the stream
        /// </summary>
        /// <param name="reader">The stream</param>
        public static IChannel ReadChannel(BinaryReader reader)
        {
            // Read channel basis
            var dataIntegrity = (DataIntegrityType)reader.ReadByte();
            var isAnalog = reader.ReadBoolean();
            if (isAnalog)
            {
                var analogChannel = new AnalogChannel();
                analogChannel.DataIntegrity = dataIntegrity;
                analogChannel.ChannelNumber = reader.ReadInt32();
                analogChannel.Tag = reader.ReadString();
                analogChannel.MeasurementUnit = reader.ReadString();

                // Read analog specific data
                analogChannel.AnalogValueType = (AnalogChannelValueType)reader.ReadByte();
                analogChannel.Precision = reader.ReadByte();
                analogChannel.IsIntegration = reader.ReadBoolean();
                analogChannel.IntegrationDimension = reader.ReadString();
                analogChannel.ProcessValue = reader.ReadString();
                analogChannel.Scale = reader.ReadSingle();
                analogChannel.StandardUnit = (UnitId)reader.ReadInt32();
                analogChannel.GuiUnit = (UnitId)reader.ReadInt32();
                analogChannel.StandardFormat = (FormatId)reader.ReadByte();
                analogChannel.GuiFormat = (FormatId)reader.ReadByte();

                return analogChannel;
            }
            else
            {
                var digitalChannel = new DigitalChannel();
                digitalChannel.DataIntegrity = dataIntegrity;
                digitalChannel.ChannelNumber = reader.ReadInt32();
                digitalChannel.Tag = reader.ReadString();
                digitalChannel.MeasurementUnit = reader.ReadString();

                // Read digital specific data
                digitalChannel.HighStateText = reader.ReadString();
                digitalChannel.LowStateText = reader.ReadString();
                digitalChannel.DigitalValueType = (DigitalChannelValueType)reader.ReadByte();

                return digitalChannel;
            }
        }

        /// <summary>
        /// Serializes the "data" of the channel.
        /// Warning, this include measurements -> blocking method
        /// </summary>
        /// <param name="writer">The binary writer</param>
        /// <returns>True if serialization was successful; otherwise false</returns>
        public bool WriteData(BinaryWriter writer)
        {
            // Write channel tag and channel type first
            WriteChannel(writer, m_channel);

            // Write channel measurements
            bool success;
            if (m_channel.IsAnalog)
            {
                success = WriteAnalogChannel(m_channel as AnalogChannel, writer);
                if (!success)
                {
                    return false;
                }
            }
            else
            {
                success = WriteDigitalChannel(m_channel as DigitalChannel, writer);
                if (!success)
                {
                    return false;
                }
            }

            // Get all available waste water reports
            IMeasurementDatabaseLayer layer = m_databaseService.MeasurementDatabaseLayer;

            if (layer == null)
            {
                return false;
            }

            DatabaseResultList<IWasteWaterReport> wasteWaterReports = layer.GetWasteWaterReports(m_channel, new Period(m_startTime, m_stopTime));

            if (!wasteWaterReports.IsChecksumValid)
            {
                m_archivService.RaiseActionCompleteEvent(ActivityResultState.Error, ResultInfo.CRCError, new Period(m_startTime, m_stopTime));
                return false;
            }

            writer.Write(wasteWaterReports.Results.Count);
            foreach (IWasteWaterReport report in wasteWaterReports.Results)
            {
                report.WriteBinaryData(writer);
            }

            // Get all external water reports
            DatabaseResultList<IExternalWaterReport> externalWaterReports = layer.GetExternalWaterReports(m_channel, new Period(m_startTime, m_stopTime));

            if (!externalWaterReports.IsChecksumValid)
            {
                m_archivService.RaiseActionCompleteEvent(ActivityResultState.Error, ResultInfo.CRCError, new Period(m_startTime, m_stopTime));
                return false;
            }

            writer.Write(externalWaterReports.Results.Count);
            foreach (IExternalWaterReport report in externalWaterReports.Results)
            {
                report.WriteBinaryData(writer);
            }

            return true;
        }

        /// <summary>
        /// Realizes the de-serialization of the data layout provided by WriteData,
        /// Warning! The channel must exist in this configuration (we guess that it does exist).
        /// </summary>
        /// <param name="reader">Binary streamer</param>
        public IChannel ReadData(BinaryReader reader)
        {
            if (reader == null)
            {
                return null;
            }

            // Read channel definition
            var sourceChannel = ReadChannel(reader);

            // Search the corresponding channel
            IChannel targetChannel = null;
            foreach (IChannel channel in m_configuration.Channels)
            {
                if (channel.Equals(sourceChannel))
                {
                    targetChannel = channel;
                    break;
                }
            }

            if (targetChannel == null)
            {
                string message = String.Format(CultureInfo.InvariantCulture, "ChannelWrapper::ReadData - No channel '{0}' in database found!", sourceChannel.Tag ?? String.Empty);
                m_logger.Error(message);
                return null;
            }

            // Read channel measurements
            if (sourceChannel.IsAnalog)
            {
                ReadAnalogChannel(targetChannel as IAnalogChannel, reader);
            }
            else
            {
                ReadDigitalChannel(targetChannel as IDigitalChannel, reader);
            }

            // Read waste water reports
            int numberOfWasteWaterReports = reader.ReadInt32();

            IList<IWasteWaterReport> wasteWaterReportsCollection = new List<IWasteWaterReport>();

            for (int i = 0; i < numberOfWasteWaterReports; i++)
            {
                var wasteWaterReport = new WasteWaterReport();
                wasteWaterReport.ReadBinaryData(reader);
                wasteWaterReport.Channel = sourceChannel;
                wasteWaterReportsCollection.Add(wasteWaterReport);
            }

            //  Store the waste water report
            StoreWasteWaterReportsInDatabase(wasteWaterReportsCollection);

            // Read external water reports
            int numberOfExternalWaterReports = reader.ReadInt32();

            IList<IExternalWaterReport> externalWaterReportsCollection = new List<IExternalWaterReport>();

            for (int i = 0; i < numberOfExternalWaterReports; i++)
            {
                var externalWaterReport = new ExternalWaterReport();
                externalWaterReport.ReadBinaryData(reader);
                externalWaterReport.Channel = sourceChannel;
                externalWaterReportsCollection.Add(externalWaterReport);
            }

            //  Store the external water report
            StoreExternalWaterReportsInDatabase(externalWaterReportsCollection);

            return sourceChannel;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Writes the measurements of an analog channel and the channel reports to the specified binary stream. This is a long running operation blocking !
        /// </summary>
        /// <param name="analogChannel">Analog channel to get the data from</param>
        /// <param name="writer">The binary write stream</param>
        /// <returns>True if measurements have been written otherwise false</returns>
        private bool WriteAnalogChannel(IAnalogChannel analogChannel, BinaryWriter writer)
        {
            if (m_configuration == null || analogChannel == null || writer == null)
            {
                return true;
            }

            if (m_databaseService == null)
            {
                return true;
            }

            IMeasurementDatabaseLayer layer = m_databaseService.MeasurementDatabaseLayer;
            if (layer == null)
            {
                return true;
            }

            // Prepare channel measurements
            DateTime startTimeLocal = m_startTime;
            DateTime stopTimeLocal = m_stopTime;

            // create a utc period
            IPeriod period = CreatePeriodFromLocalTime(startTimeLocal,stopTimeLocal);
            IMeasurementSizeInfo dbPeriodInfo = layer.GetAvailableMeasurementsPeriod(analogChannel, period);
            if (dbPeriodInfo == null || dbPeriodInfo.MeasurementCount == 0)
            {
                startTimeLocal = stopTimeLocal;
            }
                // Only export measurements for the available time range  (MeasurementLimited)
            else
            {
                startTimeLocal = dbPeriodInfo.MeasurementRange.StartTime;
                stopTimeLocal = dbPeriodInfo.MeasurementRange.StopTime;
            }

            // Do while loop (at least one iteration - all selection ranges > 12h exceed the block size
            do
            {
                // Take a day block as a starting point

                // Check block size otherwise to huge ...

                // Calculate the stop time of the block
                DateTime stopTimeBlock = startTimeLocal.AddDays(1) < stopTimeLocal ? startTimeLocal.AddDays(1) : stopTimeLocal;

                // check the size of this period and make sure the block is not too big
                if ((stopTimeBlock - startTimeLocal).TotalHours > 12)
                {
                    // create a utc period
                    period = new Period(startTimeLocal, stopTimeBlock);
                    // Get size of the block
                    dbPeriodInfo = layer.GetAvailableMeasurementsPeriod(analogChannel, period);
                    if (dbPeriodInfo != null && dbPeriodInfo.MeasurementCount > MaxMeasurementBlockSize)
                    {
                        stopTimeBlock = startTimeLocal.AddHours(12);
                    }
                }

                // create a utc period
                period = new Period(startTimeLocal, stopTimeBlock);
                DatabaseResultList<IAnalogMeasurement> analogChannelMeasurements = layer.GetAnalogMeasurements(analogChannel, period, new BlobDecoder());

                if (!analogChannelMeasurements.IsChecksumValid)
                {
                    m_archivService.RaiseActionCompleteEvent(ActivityResultState.Error, ResultInfo.CRCError, new Period(m_startTime, m_stopTime));
                    return false;
                }

                // If there are measurements write them, otherwise skip measurement block
                if (analogChannelMeasurements.Results.Count > 0)
                {
                    writer.Write(analogChannelMeasurements.Results.Count);
                    foreach (IAnalogMeasurement measurement in analogChannelMeasurements.Results)
                    {
                        measurement.WriteBinaryData(writer);
                    }
                }

                // Set start time for next iteration
                startTimeLocal = stopTimeBlock.AddMilliseconds(1);
            } while (startTimeLocal <= stopTimeLocal);

            // Write -1 to finish measurement blocks
            writer.Write((int)-1);

            m_currentProgress += m_progressLength / 2;
            m_archivService.RaiseProgressEvent(m_currentProgress);

            // Write report data
            bool success = WriteAnalogChannelReportToFile(analogChannel, writer, layer);

            if (!success)
            {
                // No need to raise complete event since this method is already called from somewhere that raises the event
                return false;
            }

            m_currentProgress += m_progressLength / 2;
            m_archivService.RaiseProgressEvent(m_currentProgress);

            return true;
        }

        /// <summary>
        /// Writes the data of an analog channel report to the binary stream
        /// </summary>
        /// <param name="analogChannel">Analog channel to get the data from</param>
        /// <param name="writer">The binary write stream</param>
        /// <param name="measurementDatabaseLayer">DatabaseLayer to access analog channel report data</param>
        /// <returns>True if report have been written otherwise false</returns>
        private bool WriteAnalogChannelReportToFile(IAnalogChannel analogChannel, BinaryWriter writer, IMeasurementDatabaseLayer measurementDatabaseLayer)
        {
            // Prepare channel measurements
            DateTime startTimeLocal = m_startTime;
            DateTime stopTimeLocal = m_stopTime;

            IPeriod period = CreatePeriodFromLocalTime(startTimeLocal, stopTimeLocal);
            IMeasurementSizeInfo dbPeriodInfo = measurementDatabaseLayer.GetAvailableReportsPeriod(m_configuration.DatabaseId, analogChannel, period);
            if (dbPeriodInfo == null || dbPeriodInfo.MeasurementCount == 0)
            {
                startTimeLocal = stopTimeLocal;
            }
            // Only export reports for the available time range  (ReportLimited)
            else
            {
                startTimeLocal = dbPeriodInfo.MeasurementRange.StartTime;
                stopTimeLocal = dbPeriodInfo.MeasurementRange.StopTime;
            }

            // Do while loop (at least one iteration - all selection ranges > 12h exceed the block size
            do
            {
                // Take a month as a starting point

                // Calculate the stop time of the block
                DateTime stopTimeBlock = startTimeLocal.AddMonths(1);
                if (stopTimeLocal < stopTimeBlock)
                {
                    stopTimeBlock = stopTimeLocal;
                }

                // check the size of this period and make sure the block is not too big
                if ((stopTimeBlock - startTimeLocal).TotalHours > 12)
                {
                    // create a utc period
                    period = new Period(startTimeLocal, stopTimeBlock);
                    // Limit the amount of reports selected by half a day (a day would be too heavy)
                    dbPeriodInfo = measurementDatabaseLayer.GetAvailableReportsPeriod(m_configuration.DatabaseId, analogChannel, period);
                    if (dbPeriodInfo != null && dbPeriodInfo.MeasurementCount > MaxChannelReportBlockSize)
                    {
                        stopTimeBlock = startTimeLocal.AddHours(12);
                    }
                }

                // create a utc period
                period = new Period(startTimeLocal, stopTimeBlock);
                DatabaseResultList<IAnalogChannelReport> analogChannelReports = measurementDatabaseLayer.GetAnalogChannelReports(analogChannel, m_configuration.DatabaseId, period);

                if (!analogChannelReports.IsChecksumValid)
                {
                    m_archivService.RaiseActionCompleteEvent(ActivityResultState.Error, ResultInfo.CRCError, new Period(m_startTime, m_stopTime));
                    return false;
                }

                if (analogChannelReports.Results.Count > 0)
                {
                    writer.Write(analogChannelReports.Results.Count);
                    foreach (IAnalogChannelReport report in analogChannelReports.Results)
                    {
                        report.WriteBinaryData(writer);
                    }
                }

                // Set start time for next iteration
                startTimeLocal = stopTimeBlock.AddMilliseconds(1);
            } while (startTimeLocal <= stopTimeLocal);

            // Write -1 to finish measurement blocks
            writer.Write((int)-1);

            return true;
        }

        /// <summary>
        /// Writes the measurements of a digital channel and the channel reports to the specified binary stream. This is a long running operation blocking !
        /// </summary>
        /// <param name="digitalChannel">Digital to get the data from</param>
        /// <param name="writer">The binary write stream</param>
        /// <returns>True if measurements have been written otherwise false</returns>
        private bool WriteDigitalChannel(IDigitalChannel digitalChannel, BinaryWriter writer)
        {
            if (m_configuration == null || digitalChannel == null || writer == null)
            {
                return true;
            }

            if (m_databaseService == null)
            {
                return true;
            }

            IMeasurementDatabaseLayer layer = m_databaseService.MeasurementDatabaseLayer;
            if (layer == null)
            {
                return true;
            }

            // Prepare channel measurements
            DateTime startTimeLocal = m_startTime;
            DateTime stopTimeLocal = m_stopTime;

            // create a utc period
            IPeriod period = CreatePeriodFromLocalTime(startTimeLocal,stopTimeLocal);
            IMeasurementSizeInfo dbPeriodInfo = layer.GetAvailableMeasurementsPeriod(digitalChannel, period);
            if (dbPeriodInfo == null || dbPeriodInfo.MeasurementCount == 0)
            {
                startTimeLocal = stopTimeLocal;
            }
                // Only export measurements for the available time range  (MeasurementLimited)
            else
            {
                startTimeLocal = dbPeriodInfo.MeasurementRange.StartTime;
                stopTimeLocal = dbPeriodInfo.MeasurementRange.StopTime;
            }

            // Do while loop (at least one iteration - all selection ranges > 12h exceed the block size
            do
            {
                // Take a day block as a starting point

                // Check block size otherwise to huge ...

                // Calculate the stop time of the block
                DateTime stopTimeBlock = startTimeLocal.AddDays(1) < stopTimeLocal ? startTimeLocal.AddDays(1) : stopTimeLocal;

                // check the size of this period and make sure the block is not too big
                if ((stopTimeBlock - startTimeLocal).TotalHours > 12)
                {
                    // create a utc period
                    period = new Period(startTimeLocal,stopTimeBlock);
                    // Get size of the block
                    dbPeriodInfo = layer.GetAvailableMeasurementsPeriod(digitalChannel, period);
                    if (dbPeriodInfo != null && dbPeriodInfo.MeasurementCount > MaxMeasurementBlockSize)
                    {
                        stopTimeBlock = startTimeLocal.AddHours(12);
                    }
                }

                // create a utc period
                period = new Period(startTimeLocal, stopTimeBlock);
                DatabaseResultList<IDigitalMeasurement> digitalChannelMeasurements = layer.GetDigitalMeasurements(digitalChannel, period, new BlobDecoder());

                if (!digitalChannelMeasurements.IsChecksumValid)
                {
                    m_archivService.RaiseActionCompleteEvent(ActivityResultState.Error, ResultInfo.CRCError, new Period(m_startTime, m_stopTime));
                    return false;
                }

                // If there are measurements write them, otherwise skip measurement block
                if (digitalChannelMeasurements.Results.Count > 0)
                {
                    writer.Write(digitalChannelMeasurements.Results.Count);
                    foreach (IDigitalMeasurement measurement in digitalChannelMeasurements.Results)
                    {
                        measurement.WriteBinaryData(writer);
                    }
                }

                // Set start time for next iteration
                startTimeLocal = stopTimeBlock.AddMilliseconds(1);
            } while (startTimeLocal <= stopTimeLocal);

            // Write -1 to finish measurement blocks
            writer.Write((int)-1);

            m_currentProgress += m_progressLength / 2;
            m_archivService.RaiseProgressEvent(m_currentProgress);

            // Write report data
            bool success = WriteDigitalChannelReportToFile(digitalChannel, writer, layer);

            if (!success)
            {
                // no need to raise a action complete event -> since we were called by a method that already raises this event
                return false;
            }

            m_currentProgress += m_progressLength / 2;
            m_archivService.RaiseProgressEvent(m_currentProgress);

            return true;
        }

        /// <summary>
        /// Writes the data of a digital channel report to the binary stream
        /// </summary>
        /// <param name="digitalChannel">Digital channel to get the data from</param>
        /// <param name="writer">The binary write stream</param>
        /// <param name="measurementDatabaseLayer">DatabaseLayer to access digital channel report data</param>
        /// <returns>True if report have been written otherwise false</returns>
        private bool WriteDigitalChannelReportToFile(IDigitalChannel digitalChannel, BinaryWriter writer, IMeasurementDatabaseLayer measurementDatabaseLayer)
        {
            // Prepare channel measurements
            DateTime startTimeLocal = m_startTime;
            DateTime stopTimeLocal = m_stopTime;

            // create a utc period
            IPeriod period = CreatePeriodFromLocalTime(startTimeLocal, stopTimeLocal);
            IMeasurementSizeInfo dbPeriodInfo = measurementDatabaseLayer.GetAvailableReportsPeriod(m_configuration.DatabaseId, digitalChannel, period);
            if (dbPeriodInfo == null || dbPeriodInfo.MeasurementCount == 0)
            {
                startTimeLocal = stopTimeLocal;
            }
                // Only export reports for the available time range  (MeasurementLimited)
            else
            {
                startTimeLocal = dbPeriodInfo.MeasurementRange.StartTime;
                stopTimeLocal = dbPeriodInfo.MeasurementRange.StopTime;
            }

            // Do while loop (at least one iteration - all selection ranges > 12h exceed the block size
            do
            {
                // Take a month as a starting point

                // Calculate the stop time of the block
                DateTime stopTimeBlock = startTimeLocal.AddMonths(1);
                if (stopTimeLocal < stopTimeBlock)
                {
                    stopTimeBlock = stopTimeLocal;
                }

                // check the size of this period and make sure the block is not too big
                if ((stopTimeBlock - startTimeLocal).TotalHours > 12)
                {
                    // create a utc period
                    period = new Period(startTimeLocal,stopTimeBlock);

                    // Limit the amount of reports selected by half a day (a day would be too heavy)
                    dbPeriodInfo = measurementDatabaseLayer.GetAvailableReportsPeriod(m_configuration.DatabaseId, digitalChannel, period);
                    if (dbPeriodInfo != null && dbPeriodInfo.MeasurementCount > MaxChannelReportBlockSize)
                    {
                        stopTimeBlock = startTimeLocal.AddHours(12);
                    }
                }

                // create a utc period
                period = new Period(startTimeLocal, stopTimeBlock);
                DatabaseResultList<IDigitalChannelReport> digitalChannelReports = measurementDatabaseLayer.GetDigitalChannelReports(digitalChannel, m_configuration.DatabaseId, period);

                if (!digitalChannelReports.IsChecksumValid)
                {
                    m_archivService.RaiseActionCompleteEvent(ActivityResultState.Error, ResultInfo.CRCError, new Period(m_startTime, m_stopTime));
                    return false;
                }

                if (digitalChannelReports.Results.Count > 0)
                {
                    writer.Write(digitalChannelReports.Results.Count);
                    foreach (IDigitalChannelReport report in digitalChannelReports.Results)
                    {
                        report.WriteBinaryData(writer);
                    }
                }

                // Set start time for next iteration
                startTimeLocal = stopTimeBlock.AddMilliseconds(1);
            } while (startTimeLocal <= stopTimeLocal);

            // Write -1 to finish measurement blocks
            writer.Write((int)-1);

            return true;
        }

        /// <summary>
        /// Reads the data of the analog channel from the binary reader
        /// </summary>
        /// <param name="analogChannel">The analog channel</param>
        /// <param name="reader">The reader to get the data from</param>
        private void ReadAnalogChannel(IAnalogChannel analogChannel, BinaryReader reader)
        {
            if (analogChannel == null || reader == null)
            {
                return;
            }


            // Read analog channel measurements
            while (true)
            {
                int blockSize = reader.ReadInt32();

                // -1 indicates end of block group
                if (blockSize == -1)
                {
                    break;
                }

                IList<IAnalogMeasurement> analogMeasurements = new List<IAnalogMeasurement>();
                for (int i = 0; i < blockSize; i++)
                {
                    var measurement = new AnalogMeasurement();
                    measurement.ReadBinaryData(reader);
                    analogMeasurements.Add(measurement);
                }

                // Sort analog channel measurements
                ArrayList.Adapter((IList)analogMeasurements).Sort(m_comparer);

                // Store the analog channel measurements
                StoreAnalogChannelMeasurementsInDatabase(analogChannel, analogMeasurements);
            }

            m_currentProgress += m_progressLength / 2;
            m_archivService.RaiseProgressEvent(m_currentProgress);

            // Read analog channel reports
            while (true)
            {
                int blockSize = reader.ReadInt32();

                // -1 indicates end of block group
                if (blockSize == -1)
                {
                    break;
                }

                IList<IAnalogChannelReport> analogReports = new List<IAnalogChannelReport>();
                for (int i = 0; i < blockSize; i++)
                {
                    var analogReport = new AnalogChannelReport();
                    analogReport.ReadBinaryData(reader);
                    analogReport.Channel = analogChannel;
                    analogReports.Add(analogReport);
                }

                // Store the analog channel reports
                StoreAnalogChannelReportsInDatabase(analogReports);
            }

            m_currentProgress += m_progressLength / 2;
            m_archivService.RaiseProgressEvent(m_currentProgress);
        }
 
        /// <summary>
        /// Reads the data of the digital channel from the binary reader
        /// </summary>
        /// <param name="digitalChannel">The digital channel</param>
        /// <param name="reader">The reader to get the data from</param>
        private void ReadDigitalChannel(IDigitalChannel digitalChannel, BinaryReader reader)
        {
            if (digitalChannel == null || reader == null)
            {
                return;
            }

            // Read digital channel measurements
            while (true)
            {
                int blockSize = reader.ReadInt32();

                // -1 indicates end of block group
                if (blockSize == -1)
                {
                    break;
                }

                IList<IDigitalMeasurement> digitalMeasurements = new List<IDigitalMeasurement>();
                for (int i = 0; i < blockSize; i++)
                {
                    var measurement = new DigitalMeasurement();
                    measurement.ReadBinaryData(reader);
                    digitalMeasurements.Add(measurement);
                }
                // sort the blocks
                ArrayList.Adapter((IList)digitalMeasurements).Sort(this.m_comparer);

                // Store the digital channel measurements
                StoreDigitalChannelMeasurementsInDatabase(digitalChannel, digitalMeasurements);
            }

            m_currentProgress += m_progressLength / 2;
            m_archivService.RaiseProgressEvent(m_currentProgress);

            // Read digital channel reports
            while (true)
            {
                int blockSize = reader.ReadInt32();

                // -1 indicates end of block group
                if (blockSize == -1)
                {
                    break;
                }

                IList<IDigitalChannelReport> digitalReports = new List<IDigitalChannelReport>();
                for (int i = 0; i < blockSize; i++)
                {
                    var digitalReport = new DigitalChannelReport();
                    digitalReport.ReadBinaryData(reader);
                    digitalReport.Channel = digitalChannel;
                    digitalReports.Add(digitalReport);
                }

                // Store the digital channel reports
                StoreDigitalChannelReportsInDatabase(digitalReports);
            }

            m_currentProgress += m_progressLength / 2;
            m_archivService.RaiseProgressEvent(m_currentProgress);
        }

        /// <summary>
        /// Stores the measurements in the database
        /// </summary>
        /// <param name="analogChannel">The analog channel</param>
        /// <param name="analogMeasurements">The analog measurements to be stored</param>
        private void StoreAnalogChannelMeasurementsInDatabase(IChannel analogChannel, IList<IAnalogMeasurement> analogMeasurements)
        {
            if (m_databaseService == null || m_configuration == null || analogMeasurements == null)
            {
                return;
            }

            IMeasurementDatabaseLayer layer = m_databaseService.MeasurementDatabaseLayer;
            if (layer == null)
            {
                return;
            }

            layer.StoreIfNewAnalogMeasurements(analogMeasurements, analogChannel);
        }

        /// <summary>
        /// Stores the measurements in the database
        /// </summary>
        /// <param name="digitalChannel">The digital channel </param>
        /// <param name="digitalMeasurements">The digital measurements to be stored</param>
        private void StoreDigitalChannelMeasurementsInDatabase(IChannel digitalChannel, IList<IDigitalMeasurement> digitalMeasurements)
        {
            if (m_databaseService == null || m_configuration == null || digitalMeasurements == null)
            {
                return;
            }

            IMeasurementDatabaseLayer layer = m_databaseService.MeasurementDatabaseLayer;
            if (layer == null)
            {
                return;
            }

            layer.StoreIfNewDigitalMeasurements(digitalMeasurements, digitalChannel);
        }

        /// <summary>
        /// Stores the analog channel reports in the database
        /// </summary>
        /// <param name="analogChannelReports">The measurements to be stored</param>
        private void StoreAnalogChannelReportsInDatabase(IList<IAnalogChannelReport> analogChannelReports)
        {
            if (m_databaseService == null || m_configuration == null || analogChannelReports == null)
            {
                return;
            }

            IMeasurementDatabaseLayer layer = m_databaseService.MeasurementDatabaseLayer;
            if (layer == null)
            {
                return;
            }

            layer.StoreIfNewAnalogChannelReports(m_configuration.DatabaseId, analogChannelReports);
        }

        /// <summary>
        /// Stores the digital channel reports in the database
        /// </summary>
        /// <param name="digitalChannelReports">The measurements to be stored</param>
        private void StoreDigitalChannelReportsInDatabase(IList<IDigitalChannelReport> digitalChannelReports)
        {
            if (m_databaseService == null || m_configuration == null || digitalChannelReports == null)
            {
                return;
            }

            IMeasurementDatabaseLayer layer = m_databaseService.MeasurementDatabaseLayer;
            if (layer == null)
            {
                return;
            }

            layer.StoreIfNewDigitalChannelReports(m_configuration.DatabaseId, digitalChannelReports);
        }

         /// <summary>
        /// Writes the waste water report to the database
        /// </summary>
        /// <param name="wasteWaterReportsCollection">Enumeration of waste water reports</param>
        private void StoreWasteWaterReportsInDatabase(IEnumerable<IWasteWaterReport> wasteWaterReportsCollection)
        {
            if (m_databaseService == null || m_configuration == null || wasteWaterReportsCollection == null)
            {
                return;
            }

            IMeasurementDatabaseLayer layer = m_databaseService.MeasurementDatabaseLayer;
            if (layer == null)
            {
                return;
            }

            foreach (IWasteWaterReport wasteWaterReport in wasteWaterReportsCollection)
            {
                layer.StoreIfNewWasteWaterReport(m_configuration.DatabaseId, wasteWaterReport);
            }
        }

        /// <summary>
        /// Stores the external water reports to the database
        /// </summary>
        /// <param name="externalWaterReportsCollection">Enumeration of external water reports</param>
        private void StoreExternalWaterReportsInDatabase(IEnumerable<IExternalWaterReport> externalWaterReportsCollection)
        {
            if (m_databaseService == null || m_configuration == null || externalWaterReportsCollection == null)
            {
                return;
            }

            IMeasurementDatabaseLayer layer = m_databaseService.MeasurementDatabaseLayer;
            if (layer == null)
            {
                return;
            }

            foreach (IExternalWaterReport externalWaterReport in externalWaterReportsCollection)
            {
                layer.StoreIfNewExternalWaterReport(m_configuration.DatabaseId, externalWaterReport);
            }
        }

         /// <summary>
         /// Creates a utc period from the local time 
         /// </summary>
         /// <param name="startTime">The start time of the local period</param>
         /// <param name="stopTime">The stop time of the local period</param>
         /// <returns>The utc period</returns>
        private IPeriod CreatePeriodFromLocalTime(DateTime startTime, DateTime stopTime)
        {
            IPeriod period;

            if (UtcConverter.DeviceSupportsUtc(m_device.DeviceType))
            {
                // convert to UTC time
                var converter = new UtcConverter(m_device);

                period = new Period(startTime - converter.Offset, stopTime - converter.Offset);
            }
            else
            {
                period = new Period(startTime, stopTime);
            }

            return period;
        }

        #endregion
    }
}
