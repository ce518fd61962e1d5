/*
 * Serializes a configuration to a binary stream and reads it back: its structure (channels, report
 * types, limits, batch settings, time zone) and its measurement data (channel data, device events,
 * logbooks, alarm reports) within a time window. The static WriteConfiguration and
 * ReadConfiguration handle the structure and must keep the same field order. The instance methods
 * WriteData and ReadData handle the data and must also mirror each other. The export constructor
 * clips the window to the configuration's stored range. Export reports progress through the
 * archive service, checks the exporter's Canceled flag, and signals errors through completion
 * events. Import hands each read block to the database's StoreIfNew methods.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.ArchivService.BinaryFile.ImporterDamagedFile
{
    /// <summary>
    /// The wrapper for a <see cref="IConfiguration">configuration</see>.
    /// </summary>
    internal class ConfigWrapperForDamagedFile
    {
        #region fields
              
        // Task weigth in %
        private const int ExportTaskWeigth = 10;
        /// <summary>
        /// On import, channels share (ImportTaskWeigth - 1)/ImportTaskWeigth of the progress
        /// length, that is 90%. On export, channels share (ExportTaskWeigth - 3)/ExportTaskWeigth,
        /// that is 70%, and the remaining 30% is added after the alarm reports.
        /// </summary>
        private const int ImportTaskWeigth = 10;
        private readonly IDatabaseService m_databaseService;
        private readonly ArchivService m_archivService;
        private readonly IDevice m_device;
        private readonly IConfiguration m_configuration;
        /// <summary>
        /// The export window, in device time. It is left at DateTime's default when the import
        /// constructor is used.
        /// </summary>
        private readonly DateTime m_startTime;
        private readonly DateTime m_stopTime;
        /// <summary>
        /// WriteData and its helpers poll this exporter's Canceled flag, so only the export
        /// constructor supports writing.
        /// </summary>
        private readonly BinaryFileExporter m_fileExporter;
        private static EventLogger s_logger = EventLogger.Instance;
        #endregion

        #region constructors

        /// <summary>
        /// Import constructor: no exporter and no time window are set, so this instance is meant
        /// for ReadData only.
        /// </summary>
        public ConfigWrapperForDamagedFile(IDatabaseService databaseService, ArchivService archivService, IDevice device, IConfiguration configuration)
        {
            m_databaseService = databaseService;
            m_archivService = archivService;
            m_device = device;
            m_configuration = configuration;
        }

        /// <summary>
        /// Export constructor: stores the requested window and then narrows it to the range the
        /// database holds for this configuration.
        /// </summary>
        public ConfigWrapperForDamagedFile(BinaryFileExporter exporter, IDatabaseService databaseService, ArchivService archivService, IDevice device, IConfiguration configuration, DateTime startTime, DateTime stopTime)
        {
            m_fileExporter = exporter;
            m_databaseService = databaseService;
            m_archivService = archivService;
            m_device = device;
            m_configuration = configuration;
            m_startTime = startTime;
            m_stopTime = stopTime;

            // Restrict start and stop time to actual configuration range.
            if (m_databaseService != null)
            {
                IStructuralDatabaseLayer structuralDatabaseLayer = m_databaseService.StructuralDatabaseLayer;
                if (structuralDatabaseLayer != null)
                {
                    // When the device supports UTC, the range is converted to device time so that
                    // it compares like with like against the requested start and stop. The
                    // returned period object is modified in place.
                    IPeriod configurationPeriod = structuralDatabaseLayer.GetConfigurationRange(m_configuration);

                    if (configurationPeriod != null && UtcConverter.DeviceSupportsUtc(m_device.DeviceType))
                    {
                        UtcConverter utcConverter = new UtcConverter(m_device);
                        configurationPeriod.StartTime = utcConverter.UtcToDeviceTime(configurationPeriod.StartTime);
                        configurationPeriod.StopTime = utcConverter.UtcToDeviceTime(configurationPeriod.StopTime);
                    }

                    if (configurationPeriod != null)
                    {
                        // Example: requested 1 Jan to 31 Jan with a configuration range of 10 Jan
                        // to 20 Jan gives a window of 10 Jan to 20 Jan. Bounds already inside the
                        // range stay unchanged.
                        if (m_startTime < configurationPeriod.StartTime)
                        {
                            m_startTime = configurationPeriod.StartTime;
                        }

                        if (m_stopTime > configurationPeriod.StopTime)
                        {
                            m_stopTime = configurationPeriod.StopTime;
                        }
                    }
                }
            }
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets the configuration.
        /// </summary>
        public IConfiguration Configuration
        {
            get { return m_configuration; }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Writes the configuration.
        /// </summary>
        /// <param name="databaseService">The database service.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="configuration">The configuration.</param>
        /// <param name="plantNodeName">Name of the plant node.</param>
        public static void WriteConfiguration(IDatabaseService databaseService, BinaryWriter writer, IConfiguration configuration, string plantNodeName)
        {
            // write integrity
            writer.Write((byte) configuration.DataIntegrity);

            // write location details
            writer.Write(configuration.Tag);
            // ReadConfiguration reads this value with ReadInt64, so it must serialize as eight
            // bytes. The tag and plant node name are length-prefixed strings.
            writer.Write(configuration.Number);
            writer.Write(plantNodeName);

            // write channels 
            writer.Write(configuration.Channels.Count);
            // Each section is a count followed by that many records, and ReadConfiguration reads
            // the sections in this exact order.
            foreach (IChannel channel in configuration.Channels)
            {
                ChannelWrapperForDamagedFile.WriteChannel(writer, channel);
            }

            IList<IAnalysis> analysis = configuration.ReportTypes;
            writer.Write(analysis.Count);
            foreach (IAnalysis at in analysis)
            {
                at.WriteBinaryData(writer);
            }

            IList<ILimit> limits = configuration.Limits;
            writer.Write(limits.Count);
            foreach (ILimit limit in limits)
            {
                limit.WriteBinaryData(writer);
            }

            // write batch settings
            writer.Write(configuration.BatchSettings.Count);
            foreach (IBatchSetting batchSetting in configuration.BatchSettings)
            {
                // Writing a batch setting needs the database service. The read side instead
                // collects that setting's batches into a list.
                BatchSettingWrapper batchSettingWrapper = new BatchSettingWrapper(databaseService, batchSetting);
                batchSettingWrapper.WriteData(writer);
            }

            // Time zone and flags are always written as Int32 values at the end, but
            // ReadConfiguration reads them only when fileVersion is greater than 2.
            writer.Write((int)configuration.TimeZone);
            writer.Write((int)configuration.Flags);
        }

        /// <summary>
        /// Reads the configuration.
        /// </summary>
        /// <param name="fileVersion">The file version.</param>
        /// <param name="reader">The reader.</param>
        public static ConfigurationWithBatches ReadConfiguration(int fileVersion, BinaryReader reader)
        {
            // read integrity
            Configuration configuration = new Configuration();

            // Fields are read in exactly the order WriteConfiguration writes them. Any mismatch
            // shifts every later read.
            configuration.DataIntegrity = (Interfaces.Enums.DataIntegrityType)reader.ReadByte();

            // read location details            
            configuration.Tag = reader.ReadString();
            configuration.Number = reader.ReadInt64();
            // The plant node name is not set on the configuration. It is returned alongside it in
            // ConfigurationWithBatches.
            string plantNodeName = reader.ReadString();

            int channelCount = reader.ReadInt32();
            IList<IChannel> channels = new List<IChannel>();
            for (int index = 0; index < channelCount; index++)
            {
                IChannel channel = ChannelWrapperForDamagedFile.ReadChannel(reader);
                channels.Add(channel);
            }
            configuration.AddChannels(channels);

            int reportTypesCount = reader.ReadInt32();
            List<IAnalysis> analysis = new List<IAnalysis>();
            for (int index = 0; index < reportTypesCount; index++)
            {
                Analysis at = new Analysis();
                at.ReadBinaryData(reader);
                analysis.Add(at);
            }
            configuration.AddReportTypes(analysis);

            int limitCount = reader.ReadInt32();
            List<ILimit> limits = new List<ILimit>();
            for (int index = 0; index < limitCount; index++)
            {
                Limit limit = new Limit();
                limit.ReadBinaryData(reader);
                limits.Add(limit);
            }
            configuration.AddLimits(limits);

            int batchSettingCount = reader.ReadInt32();
            Dictionary<IBatchSetting, IList<IBatch>> batchSettingToBatches = new Dictionary<IBatchSetting, IList<IBatch>>();
            for (int index = 0; index < batchSettingCount; index++)
            {
                var batchList = new List<IBatch>();
                // The wrapper fills batchList while reading. When ReadData returns null, that
                // setting and its list are left out of the result.
                var batchSettingWrapper = new BatchSettingWrapper(batchList);
                var batchSettingIterator = batchSettingWrapper.ReadData(reader);
                if (batchSettingIterator != null)
                {
                    // Dictionary.Add throws ArgumentException if two read settings compare equal
                    // as keys.
                    batchSettingToBatches.Add(batchSettingIterator, batchList);
                }
            }

            IList<IBatchSetting> batchSettingList = new List<IBatchSetting>(batchSettingToBatches.Keys.Count);
            foreach (IBatchSetting batchSetting in batchSettingToBatches.Keys)
            {
                batchSettingList.Add(batchSetting);
            }

            configuration.AddBatchSettings(batchSettingList);

            // For files of version 2 or lower these fields are absent, so the configuration keeps
            // its default time zone and flags.
            if (fileVersion > 2)
            {
                // Time zone configuration support
                configuration.TimeZone = (ConfigurationTimeZone)reader.ReadInt32();
                configuration.Flags = (ConfigurationFlags)reader.ReadInt32();
            }

            return new ConfigurationWithBatches(configuration, plantNodeName, batchSettingToBatches);
        }

        /// <summary>
        /// Writes the data of configuration into binary file.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="currentProgress">The current progress.</param>
        /// <param name="progressLength">Length of the progress.</param>
        public void WriteData(BinaryWriter writer, double currentProgress, double progressLength)
        {
            // Example: progressLength 100 with 7 channels gives channelProgressLength 70 and 10
            // per channel. With no channels the per-channel step is 0.
            int channelCount = m_configuration.Channels.Count;
            double channelProgressLength = (ExportTaskWeigth - 3) * (progressLength / ExportTaskWeigth);
            double tempPv;
            if (channelCount == 0)
            {
                tempPv = 0;
            }
            else
            {
                tempPv = channelProgressLength / channelCount;
            }

            //Write the channel data
            writer.Write(m_configuration.Channels.Count);
            foreach (IChannel channel in m_configuration.Channels)
            {
                // Each channel wrapper gets the clipped window and an integer progress slice. The
                // cast truncates, so 23.33 becomes 23.
                var wrapper = new ChannelWrapperForDamagedFile(m_archivService, m_databaseService, m_device, m_configuration, channel, m_startTime, m_stopTime, (int)currentProgress, (int)tempPv);
                bool success = wrapper.WriteData(writer);
                if (!success)
                {
                    // A failed channel ends the export here without writing the later sections.
                    return;
                }
                // Progress accumulates as a double, so truncation affects only the reported value
                // and does not build up across channels.
                currentProgress += tempPv;
                m_archivService.RaiseProgressEvent((int)currentProgress);
                if (m_fileExporter.Canceled)
                {
                    return;
                }
            }

            // Without a measurement layer, only the channel data has been written.
            IMeasurementDatabaseLayer measurementDatabaseLayer = m_databaseService.MeasurementDatabaseLayer;
            if (measurementDatabaseLayer == null)
            {
                return;
            }

            {
                // Device events and logbooks are each written as day-sized chunks ended by -1. On
                // failure, each helper raises its own completion event before returning false.
                bool success = WriteDeviceEvents(writer, measurementDatabaseLayer);
                if (!success)
                {
                    return;
                }
            }
            
            {
                bool success = WriteLogbooks(writer, measurementDatabaseLayer);
                if (!success)
                {
                    return;
                }
            }

            // Alarm reports for the whole window are fetched in one query. An invalid checksum
            // ends the export with an Error completion event covering the clipped window.
            var alarmReportsResult = measurementDatabaseLayer.GetAlarmReports(m_configuration, new Period(m_startTime, m_stopTime));
            if (!alarmReportsResult.IsChecksumValid)
            {
                m_archivService.RaiseActionCompleteEvent(ActivityResultState.Error, ResultInfo.CalculatedFileIntegrityInvalid, new Period(m_startTime, m_stopTime));                
                return;
            }
            // Unlike events and logbooks, alarm reports use a single count with no -1 terminator,
            // which matches ReadData.
            writer.Write(alarmReportsResult.Results.Count);
            foreach (IAlarmReport alarmReport in alarmReportsResult.Results)
            {
                alarmReport.WriteBinaryData(writer);
                if (m_fileExporter.Canceled)
                {
                    return;
                }
            }
            // Adds the remaining 3/ExportTaskWeigth of the progress length, that is 30 out of 100.
            currentProgress += 3 * progressLength / ExportTaskWeigth;
            m_archivService.RaiseProgressEvent((int)currentProgress);
        }

        /// <summary>
        /// Reads the data of configuration from binary file.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="currentProgress">The current progress.</param>
        /// <param name="progressLength">Length of the progress.</param>
        public void ReadData(BinaryReader reader, double currentProgress, double progressLength)
        {
            // Without a reader or configuration, nothing is read or stored.
            if (reader == null || m_configuration == null)
            {
                return;
            }

            // The stream must hold, in this order: channel count, channel blocks, device event
            // chunks up to -1, logbook chunks up to -1, then an alarm report count with its
            // reports.
            int channelCount = reader.ReadInt32();

            // Example: progressLength 100 with 3 channels gives 90 / 3 = 30 per channel.
            double channelProgressLength = (ImportTaskWeigth - 1) * (progressLength / ImportTaskWeigth);
            double tempPv;
            if (channelCount == 0)
            {
                tempPv = 0;
            }
            else
            {
                tempPv = channelProgressLength / channelCount;
            }

            for (int index = 0; index < channelCount; index++)
            {
                // This wrapper constructor takes no time window, matching the import-only use.
                var wrapper = new ChannelWrapperForDamagedFile(m_archivService, m_databaseService, m_device, m_configuration, (int)currentProgress, (int)tempPv);
                // use only import
                wrapper.ReadData(reader);
                currentProgress += tempPv;
                m_archivService.RaiseProgressEvent((int)currentProgress);
            }

            // Each chunk is stored as soon as it is read, before the next size is read, so earlier
            // chunks are already in the database if a later read throws.
            while (true)
            {
                int size = reader.ReadInt32();
                // -1 ends the sequence. WriteDeviceEvents writes no chunk for empty days, so a
                // size of 0 does not come from it.
                if (size == -1)
                {
                    break;
                }
                IList<IDeviceEvent> deviceEvents = new List<IDeviceEvent>();
                for (int idx = 0; idx < size; idx++)
                {
                    var deviceEvent = new DeviceEvent();
                    deviceEvent.ReadBinaryData(reader);
                    deviceEvents.Add(deviceEvent);
                }
                StoreDeviceEventsInDatabase(m_configuration, deviceEvents);                
            }

            while (true)
            {
                int size = reader.ReadInt32();
                if (size == -1)
                {
                    break;
                }
                IList<ILogbook> logbooks = new List<ILogbook>();
                for (int idx = 0; idx < size; idx++)
                {
                    // The UInt16 type tag written before each record chooses the concrete logbook
                    // class that reads the rest of the record.
                    ILogbook logbook = CreateNewLogbookFromType((LogbookType)reader.ReadUInt16());
                    logbook.ReadBinaryData(reader);
                    logbooks.Add(logbook);
                }
                StoreLogbooksInDatabase(m_configuration, logbooks);
            }

            int alarmReportCount = reader.ReadInt32();
            IList<IAlarmReport> alarmReports = new List<IAlarmReport>();
            for (int idx = 0; idx < alarmReportCount; idx++)
            {
                var alarmReport = new AlarmReport();
                alarmReport.ReadBinaryData(reader);
                alarmReports.Add(alarmReport);
            }
            // Each report's limit is re-linked to the configuration's own limit instances before
            // storing.
            StoreAlarmReportsInDatabase(m_configuration, alarmReports);

            // Progress is set to the full progressLength, not advanced by a remainder.
            currentProgress = progressLength;
            m_archivService.RaiseProgressEvent((int)currentProgress);
        }

        /// <summary>
        /// Writes device events for the window in one-day chunks. Each non-empty chunk is written
        /// as a count followed by its events, and a final -1 follows. Returns false on cancel or
        /// checksum failure.
        /// </summary>
        private bool WriteDeviceEvents(BinaryWriter writer, IMeasurementDatabaseLayer measurementDatabaseLayer)
        {
            DateTime startTime = m_startTime;
            DateTime stopTime = m_stopTime;

            // Use time without offset when reading events
            UtcConverter utcConverter = null;
            // For UTC-capable devices, both bounds are shifted back by the device offset before
            // querying. Example with a +2 h offset: 10:00 becomes 08:00. Completion events still
            // report the unshifted fields.
            if (UtcConverter.DeviceSupportsUtc(m_device.DeviceType))
            {
                utcConverter = new UtcConverter(m_device);
                // Rebuilding from Ticks gives a DateTime whose Kind is Unspecified.
                startTime = new DateTime(startTime.Ticks) - utcConverter.Offset;
                stopTime = new DateTime(stopTime.Ticks) - utcConverter.Offset;
            }

            DateTime indexStart = startTime;
            do
            {
                if (m_fileExporter.Canceled)
                {
                    m_archivService.RaiseActionCompleteEvent(ActivityResultState.ResultCancel, ResultInfo.ExportCanceledByUser, new Period(m_startTime, m_stopTime));
                    return false;
                }

                // A chunk ends at whichever comes first, one day later or the stop time. Example:
                // start 1 Jan 00:00 and stop 2 Jan 12:00 give the chunks up to 2 Jan 00:00, then
                // from 2 Jan 00:00:00.001 to 12:00, and then the loop ends.
                DateTime indexNext = indexStart.AddDays(1.0) < stopTime ? indexStart.AddDays(1.0) : stopTime;
                DatabaseResultList<IDeviceEvent> eventResult = measurementDatabaseLayer.GetDeviceEvents(m_configuration, indexStart, indexNext);
                if (!eventResult.IsChecksumValid)
                {
                    m_archivService.RaiseActionCompleteEvent(ActivityResultState.Error, ResultInfo.CalculatedFileIntegrityInvalid, new Period(m_startTime, m_stopTime));
                    return false;
                }
                // Empty chunks write nothing, so the reader sees only positive sizes before the
                // -1.
                if (eventResult.Results.Count > 0)
                {
                    writer.Write(eventResult.Results.Count);
                    foreach (IDeviceEvent eventItem in eventResult.Results)
                    {
                        eventItem.WriteBinaryData(writer);
                        if (m_fileExporter.Canceled)
                        {
                            // A cancel detected mid-chunk returns without raising a completion
                            // event, unlike the check at the top of the loop.
                            return false;
                        }
                    }
                }
                // The next chunk starts 1 ms after the previous end, so consecutive queries do not
                // share the boundary instant.
                indexStart = indexNext.AddMilliseconds(1.0);
            } while (indexStart <= stopTime);
            // Terminator that ReadData's device event loop waits for.
            writer.Write(-1);
            return true;
        }

        /// <summary>
        /// Returns without storing when the database service, configuration, list or measurement
        /// layer is null. A DatabaseException is logged and rethrown, so it propagates out of
        /// ReadData.
        /// </summary>
        private void StoreDeviceEventsInDatabase(IConfiguration databaseConfiguration, IList<IDeviceEvent> deviceEvents)
        {
            if (m_databaseService == null || databaseConfiguration == null || deviceEvents == null)
            {
                return;
            }

            IMeasurementDatabaseLayer measurementDatabaseLayer = m_databaseService.MeasurementDatabaseLayer;
            if (measurementDatabaseLayer == null)
            {
                return;
            }

            try
            {
                measurementDatabaseLayer.StoreIfNewDeviceEvents(databaseConfiguration.DatabaseId, deviceEvents);
                
            }
            catch (DatabaseException ex)
            {
                s_logger.Error(ex);
                throw;
            }            
        }        
        

        /// <summary>
        /// Same day-chunk scheme as WriteDeviceEvents, but the bounds are not shifted by a UTC
        /// offset and the query is made with a Period.
        /// </summary>
        private bool WriteLogbooks(BinaryWriter writer, IMeasurementDatabaseLayer measurementDatabaseLayer)
        {
            DateTime startTime = m_startTime;

            DateTime indexStart = startTime;
            do
            {
                if (m_fileExporter.Canceled)
                {
                    m_archivService.RaiseActionCompleteEvent(ActivityResultState.ResultCancel, ResultInfo.ExportCanceledByUser, new Period(m_startTime, m_stopTime));
                    return false;
                }

                DateTime indexNext = indexStart.AddDays(1.0) < m_stopTime ? indexStart.AddDays(1.0) : m_stopTime;
                DatabaseResultList<ILogbook> logbookEntries = measurementDatabaseLayer.GetLogbookEntries(m_configuration, new Period(indexStart, indexNext));
                if (!logbookEntries.IsChecksumValid)
                {
                    m_archivService.RaiseActionCompleteEvent(ActivityResultState.Error, ResultInfo.CalculatedFileIntegrityInvalid, new Period(m_startTime, m_stopTime));
                    return false;
                }
                if (logbookEntries.Results.Count > 0)
                {
                    writer.Write(logbookEntries.Results.Count);
                    foreach (ILogbook logbook in logbookEntries.Results)
                    {
                        // The type tag precedes each record so that CreateNewLogbookFromType can
                        // pick the class on import.
                        writer.Write((ushort)logbook.LogbookType);
                        logbook.WriteBinaryData(writer);
                        if (m_fileExporter.Canceled)
                        {
                            return false;
                        }
                    }
                }
                indexStart = indexNext.AddMilliseconds(1.0);
            } while (indexStart <= m_stopTime);
            writer.Write(-1);
            return true;
        }
        
        /// <summary>
        /// Maps a stored logbook type tag to a new empty instance of the matching class. An unknown
        /// tag is logged as Fatal and yields null.
        /// </summary>
        private static ILogbook CreateNewLogbookFromType(LogbookType logbookType)
        {
            switch (logbookType)
            {
                case LogbookType.VersionLogbook:
                    return new VersionLogbook();
                case LogbookType.HardwareLogbook:
                    return new HardwareLogbook();
                case LogbookType.CalibrationLogbook:
                    return new CalibrationLogbook();
                case LogbookType.ProgramLogbook:
                    return new ProgramLogbook();
                case LogbookType.DiagnosticsLogbook:
                    return new DiagnosticsLogbook();
                case LogbookType.OperationLogbook:
                    return new OperationLogbook();
                default:
                    s_logger.Fatal("Unknown logbook type: " + logbookType);
                    return null;
            }
        }

        /// <summary>
        /// Same guards and error handling as StoreDeviceEventsInDatabase, applied to a chunk of
        /// logbooks.
        /// </summary>
        private void StoreLogbooksInDatabase(IConfiguration databaseConfiguration, IList<ILogbook> logbooks)
        {
            if (m_databaseService == null || databaseConfiguration == null || logbooks == null)
            {
                return;
            }

            IMeasurementDatabaseLayer measurementDatabaseLayer = m_databaseService.MeasurementDatabaseLayer;
            if (measurementDatabaseLayer == null)
            {
                return;
            }

            try
            {
                measurementDatabaseLayer.StoreIfNewLogbookEntry(databaseConfiguration.DatabaseId, logbooks);

            }
            catch (DatabaseException ex)
            {
                s_logger.Error(ex);
                throw;
            }
        }

        private void StoreAlarmReportsInDatabase(IConfiguration databaseConfiguration, IList<IAlarmReport> alarmReports)
        {
            if (m_databaseService == null || databaseConfiguration == null || alarmReports == null)
            {
                return;
            }

            IMeasurementDatabaseLayer measurementDatabaseLayer = m_databaseService.MeasurementDatabaseLayer;
            if (measurementDatabaseLayer == null)
            {
                return;
            }

            // The loop variable is typed AlarmReport, which holds because ReadData creates only
            // AlarmReport instances. IndexOf finds an equal limit in the configuration, and the
            // report is then pointed at that instance. Reports with no match keep their
            // deserialized limit.
            foreach (AlarmReport alarmReport in alarmReports)
            {
                int indexOfLimit = databaseConfiguration.Limits.IndexOf(alarmReport.Limit);
                if (indexOfLimit >= 0)
                {
                    var limit = databaseConfiguration.Limits[indexOfLimit];
                    alarmReport.Limit = limit;
                }
            }

            try
            {
                // Runs after re-linking, so the stored reports refer to the configuration's limit
                // objects.
                measurementDatabaseLayer.StoreIfNewAlarmReports(databaseConfiguration.DatabaseId, alarmReports);

            }
            catch (DatabaseException ex)
            {
                s_logger.Error(ex);
                throw;
            }
        }
        #endregion        
    }
}
