/*
 * Moves one configuration and its recorded data between the database and a binary archive stream,
 * for both export and import. The static WriteConfiguration and ReadConfiguration handle the
 * configuration's structure (channels, report types, limits, batch settings, time zone, flags),
 * and each must read fields in exactly the order the other writes them. An instance built with the
 * exporter constructor clamps the requested period to the configuration's stored range, then
 * WriteData writes channel values, device events, logbooks and alarm reports. ReadData consumes
 * that same layout and stores each part through the measurement database layer. Progress is
 * reported through the shared ArchivService as each section finishes.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.IO;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Shared.Logging;

#endregion

namespace Jalvirio.Fdm.Common.ArchivService.BinaryFile
{
    /// <summary>
    /// Configuration wrapper parse one configuration.
    /// </summary>
    /// <remarks>
    /// Used when exporting and importing data
    /// </remarks>
    internal class ConfigWrapper
    {
        #region Members

        /// <summary>
        /// One logger shared by all instances, used for database errors, unmatched alarm limits and
        /// unknown logbook types.
        /// </summary>
        private static EventLogger s_logger = EventLogger.Instance;
        /// <summary>
        /// Export progress is split in tenths: WriteData gives 7 of 10 parts to channels and adds
        /// the other 3 once events, logbooks and alarm reports are written.
        /// </summary>
        private const int ExportTaskWeight = 10;
        /// <summary>
        /// Import gives 9 of 10 parts to channels; ReadData sets the final value directly at the
        /// end.
        /// </summary>
        private const int ImportTaskWeight = 10;
        /// <summary>
        /// Used by both import and export; the Store helpers return without storing when it is
        /// null.
        /// </summary>
        private readonly IDatabaseService m_databaseService;
        private readonly ArchivService m_archivService;
        private readonly IDevice m_device;
        private readonly IConfiguration m_configuration;
        private readonly DateTime m_startTime;
        private readonly DateTime m_stopTime;
        /// <summary>
        /// Set only by the exporter constructor; WriteData, WriteDeviceEvents and WriteLogbooks
        /// read its Canceled flag, so they need an instance built with that constructor.
        /// </summary>
        private readonly BinaryFileExporter m_fileExporter;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="databaseService">Database service</param>
        /// <param name="archivService">Archiv service</param>
        /// <param name="device">Selected device</param>
        /// <param name="configuration">Read configuration</param>
        public ConfigWrapper(IDatabaseService databaseService, ArchivService archivService,
                             IDevice device, IConfiguration configuration)
        {
            // Import constructor: m_startTime and m_stopTime keep default(DateTime) and
            // m_fileExporter stays null, which ReadData does not use.
            m_databaseService = databaseService;
            m_archivService = archivService;
            m_device = device;
            m_configuration = configuration;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="exporter">Binary file exporter</param>
        /// <param name="databaseService">Database service</param>
        /// <param name="archivService">Archiv service</param>
        /// <param name="device">Selected device</param>
        /// <param name="configuration">Configuration to export</param>
        /// <param name="startTime">Start of the export period</param>
        /// <param name="stopTime">End of the export period</param>
        public ConfigWrapper(BinaryFileExporter exporter, IDatabaseService databaseService, ArchivService archivService,
                             IDevice device, IConfiguration configuration, DateTime startTime, DateTime stopTime)
        {
            // Export constructor: stores the requested period, then narrows it to the range the
            // database holds for this configuration.
            m_fileExporter = exporter;
            m_databaseService = databaseService;
            m_archivService = archivService;
            m_device = device;
            m_configuration = configuration;
            m_startTime = startTime;
            m_stopTime = stopTime;

            if (m_databaseService != null)
            {
                IStructuralDatabaseLayer structuralDatabaseLayer = m_databaseService.StructuralDatabaseLayer;
                if (structuralDatabaseLayer != null)
                {
                    // A null range leaves the requested period unchanged.
                    IPeriod configurationPeriod = structuralDatabaseLayer.GetConfigurationRange(m_configuration);

                    // Time shift timestamps, if device records in device time
                    if (configurationPeriod != null && UtcConverter.DeviceSupportsUtc(m_device.DeviceType))
                    {
                        // The stored range comes back in UTC; converting it to device time puts it
                        // in the same time base as the requested start and stop before they are
                        // compared.
                        var utcConverter = new UtcConverter(m_device);
                        configurationPeriod.StartTime = utcConverter.UtcToDeviceTime(configurationPeriod.StartTime);
                        configurationPeriod.StopTime = utcConverter.UtcToDeviceTime(configurationPeriod.StopTime);
                    }

                    if (configurationPeriod != null)
                    {
                        // Only narrows and never widens: with a requested 00:00–24:00 and a stored
                        // range 06:00–18:00, the export period becomes 06:00–18:00, while a
                        // request of 08:00–10:00 stays as it is.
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

        #region Properties

        /// <summary>
        /// Gets the config of the configuration
        /// </summary>
        public IConfiguration Configuration
        {
            get { return m_configuration; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Writes configuration to the specified writer
        /// </summary>
        /// <param name="databaseService">Database service</param>
        /// <param name="writer">Writer to use</param>
        /// <param name="configuration">Configuration to write</param>
        /// <param name="plantNodeName">Name of the plant node</param>
        public static void WriteConfiguration(IDatabaseService databaseService, BinaryWriter writer,
                                              IConfiguration configuration, string plantNodeName)
        {
            // Layout: integrity byte, tag string, number, plant node name, then count-prefixed
            // lists of channels, report types, limits and batch settings, and finally time zone
            // and flags as Int32. ReadConfiguration reads these fields back in this order.
            writer.Write((byte) configuration.DataIntegrity);
            writer.Write(configuration.Tag);
            writer.Write(configuration.Number);
            writer.Write(plantNodeName);
            // Every list is preceded by its count so the reader knows how many entries to consume.
            writer.Write(configuration.Channels.Count);

            foreach (IChannel c in configuration.Channels)
            {
                ChannelWrapper.WriteChannel(writer, c);
            }

            // Each report type, limit and alarm item is cast to IBinaryDataAccess, so every
            // element must implement it or the cast throws.
            IList<IAnalysis> analysi = configuration.ReportTypes;
            writer.Write(analysi.Count);
            foreach (IAnalysis analyse in analysi)
            {
                ((IBinaryDataAccess) analyse).WriteBinaryData(writer);
            }

            IList<ILimit> limits = configuration.Limits;
            writer.Write(limits.Count);
            foreach (ILimit l in limits)
            {
                ((IBinaryDataAccess) l).WriteBinaryData(writer);
            }

            // Each setting is wrapped with the database service, which gives the wrapper a way to
            // load its batches while writing.
            writer.Write(configuration.BatchSettings.Count);
            foreach (IBatchSetting s in configuration.BatchSettings)
            {
                // Init with no batches first, load it on demand
                var batchSettingWrapper = new BatchSettingWrapper(databaseService, s);

                // Write data
                batchSettingWrapper.WriteData(writer);
            }

            // added in version 3
            writer.Write((int)configuration.TimeZone);
            // added for ChangeOverTrigger setting; 
            writer.Write((int)configuration.Flags);
        }

        /// <summary>
        /// Reads a configuration
        /// </summary>
        /// <param name="fileVersion">Version of the file being read</param>
        /// <param name="reader">Reader to use</param>
        /// <returns>Read configuration object</returns>
        public static ConfigurationWithBatches ReadConfiguration(int fileVersion, BinaryReader reader)
        {
            // Reads the fields in exactly the order WriteConfiguration wrote them; any mismatch
            // shifts every later read.
            var configuration = new Jalvirio.Fdm.Common.BusinessEntities.Configuration
                                    {
                                        DataIntegrity = (DataIntegrityType) reader.ReadByte(),
                                        Tag = reader.ReadString(),
                                        Number = reader.ReadInt64(),
                                    };
            // The plant node name is not stored on the Configuration; it travels to the caller
            // inside ConfigurationWithBatches.
            string plantNodeName = reader.ReadString();
            int cntChannels = reader.ReadInt32();
            IList<IChannel> channels = new List<IChannel>();
            for (int i = 0; i < cntChannels; i++)
            {
                IChannel c = ChannelWrapper.ReadChannel(reader);
                channels.Add(c);
            }
            configuration.AddChannels(channels);

            var analyses = new List<IAnalysis>();
            int cntReportTypes = reader.ReadInt32();
            for (int i = 0; i < cntReportTypes; i++)
            {
                var analysis = new Analysis();
                analysis.ReadBinaryData(reader);
                analyses.Add(analysis);
            }
            configuration.AddReportTypes(analyses);

            var limits = new List<ILimit>();
            int cntLimits = reader.ReadInt32();
            for (int i = 0; i < cntLimits; i++)
            {
                var limit = new Limit();
                limit.ReadBinaryData(reader);
                limits.Add(limit);
            }
            configuration.AddLimits(limits);

            // Maps each batch setting to the list handed to its wrapper; the wrapper fills that
            // list while reading, so the batches are ready once ReadData returns.
            var batchNumbers = new Dictionary<IBatchSetting, IList<IBatch>>();
            int cntBatchSettings = reader.ReadInt32();
            for (int i = 0; i < cntBatchSettings; i++)
            {
                // Load batches of current batch setting on demand
                List<IBatch> batchesOfBatchSetting = new List<IBatch>();
                var batchWrapper = new BatchSettingWrapper(batchesOfBatchSetting);
                IBatchSetting batchSetting = batchWrapper.ReadData(reader);
                // A null setting still consumes its bytes but is left out of the result.
                // Dictionary.Add throws if a setting equal to one already read appears again.
                if (batchSetting != null)
                {
                    batchNumbers.Add(batchSetting, batchesOfBatchSetting);
                }
            }
            IList<IBatchSetting> batchSettings = new List<IBatchSetting>(batchNumbers.Keys.Count);
            foreach (var batchSetting in batchNumbers.Keys)
            {
                batchSettings.Add(batchSetting);
            }
            configuration.AddBatchSettings(batchSettings);

            // added in version 3
            if (fileVersion > 2)
            {
                configuration.TimeZone = (ConfigurationTimeZone) reader.ReadInt32();
                configuration.Flags = (ConfigurationFlags)reader.ReadInt32();
            }

            return new ConfigurationWithBatches(configuration, plantNodeName, batchNumbers);
        }

        /// <summary>
        /// Writes data to the specified writer
        /// </summary>
        /// <param name="writer">Writer to use</param>
        /// <param name="currentProgress">current progress</param>
        /// <param name="progressLength">progress bar length</param>
        /// <returns>true, if successfully</returns>
        public bool WriteData(BinaryWriter writer, double currentProgress, double progressLength)
        {
            // Stream layout: channel count and channel blocks, device event blocks ended by -1,
            // logbook blocks ended by -1, then the alarm report count and reports; ReadData reads
            // it in the same order.
            int channelCount = m_configuration.Channels.Count;
            // Example: progressLength 50 gives 35 for channels; with 7 channels each adds 5. With
            // 2 channels each adds 17.5, but ChannelWrapper receives the truncated int 17.
            double channelProgress = 7d * (progressLength / ExportTaskWeight); // 70% on channels
        
            double oneChannelProgress;
            // Guards the division when the configuration has no channels.
            if (channelCount == 0)
            {
                oneChannelProgress = 0;
            }
            else
            {
                oneChannelProgress = channelProgress / channelCount;
            }

            writer.Write(m_configuration.Channels.Count);
            foreach (IChannel c in m_configuration.Channels)
            {
                // Init with no values first, load it on demand
                var cr = new ChannelWrapper(m_archivService, m_databaseService, m_device, m_configuration, c,
                                      m_startTime, m_stopTime, (int) currentProgress, (int) oneChannelProgress);
                // Write data
                bool success = cr.WriteData(writer);
                // A failed channel stops the export at once, so later sections are not written and
                // the stream ends part way.
                if (!success)
                {
                    return false;
                }
                currentProgress += oneChannelProgress;
                m_archivService.RaiseProgressEvent((int)currentProgress);
                // Cancellation is checked after each channel, so a channel that has started is
                // always written in full.
                if(m_fileExporter.Canceled)
                {
                    return false;
                }
            }

            // Reached only after all channel data is written; without a measurement layer the
            // export reports failure here.
            IMeasurementDatabaseLayer measurementDatabaseLayer = m_databaseService.MeasurementDatabaseLayer;
            if (measurementDatabaseLayer == null)
            {
                return false;
            }
            bool ret;
            ret = WriteDeviceEvents(writer, measurementDatabaseLayer);
            if (!ret)
            {
                return false;
            }
            ret = WriteLogbooks(writer, measurementDatabaseLayer);
            if (!ret)
            {
                return false;
            }

            // Write alarm reports
            DatabaseResultList<IAlarmReport> alarmReporters = measurementDatabaseLayer.GetAlarmReports(
                m_configuration, new Period(m_startTime, m_stopTime));
            writer.Write(alarmReporters.Results.Count);
            foreach (IAlarmReport alarmReporter in alarmReporters.Results)
            {
                ((IBinaryDataAccess)alarmReporter).WriteBinaryData(writer);
                if (m_fileExporter.Canceled)
                {
                    return false;
                }
            }

            // Adds the remaining three tenths; with progressLength 50 that is 15.
            currentProgress += (3 * progressLength / ExportTaskWeight);
            m_archivService.RaiseProgressEvent((int)currentProgress);
            return true;
        }

        /// <summary>
        /// Reads data from the specified reader
        /// </summary>
        /// <param name="reader">Reader to use</param>
        /// <param name="currentProgress">current progress</param>
        /// <param name="progressLength">progress bar length</param>
        public void ReadData(BinaryReader reader, double currentProgress, double progressLength)
        {
            // Returns before reading anything, so the stream position is unchanged.
            if ((reader == null) || (m_configuration == null))
            {
                return;
            }

            int channelCount = reader.ReadInt32();
            // Example: progressLength 100 with 4 channels gives 22.5 per channel, passed to
            // ChannelWrapper as 22.
            double channelProgress = 9d * (progressLength / ImportTaskWeight); // 90%

            double oneChannelProgress;
            if(channelCount == 0)
            {
                oneChannelProgress = 0;
            }
            else
            {
                oneChannelProgress = channelProgress / channelCount;
            }

            for (int i = 0; i < channelCount; i++)
            {
                // Each wrapper reads one channel's block and advances the reader to the next
                // section.
                var cr = new ChannelWrapper(m_archivService, m_databaseService, m_device, m_configuration, (int) currentProgress, (int) oneChannelProgress);
                cr.ReadData(reader);
                currentProgress += oneChannelProgress;
                m_archivService.RaiseProgressEvent((int)currentProgress);
            }

            // event log
            while(true)
            {
                int count = reader.ReadInt32();
                if(count == -1)
                {
                    break;
                }
                IList<IDeviceEvent> deviceEvents = new List<IDeviceEvent>();
                for (int i = 0; i < count; i++)
                {
                    var deviceEvent = new DeviceEvent();
                    deviceEvent.ReadBinaryData(reader);
                    deviceEvents.Add(deviceEvent);
                }

                StoreDeviceEventsInDatabase(m_configuration, deviceEvents);
            }

            // Logbook entries use the same block and -1 layout as device events.
            while (true)
            {
                int count = reader.ReadInt32();
                if (count == -1)
                {
                    break;
                }

                IList<ILogbook> logbookEntries = new List<ILogbook>();
                for (int i = 0; i < count; i++)
                {
                    // Each entry starts with a UInt16 type that picks the concrete class whose
                    // ReadBinaryData reads the rest.
                    var logbookType = (LogbookType) reader.ReadUInt16();
                    ILogbook logbookEntry = CreateNewLogbookFromType(logbookType);
                    logbookEntry.ReadBinaryData(reader);
                    logbookEntries.Add(logbookEntry);
                }

                StoreLogbooksInDatabase(m_configuration, logbookEntries);
            }

            int cntAlarmReports = reader.ReadInt32();
            var alarmReports = new List<IAlarmReport>();
            for (int i = 0; i < cntAlarmReports; i++)
            {
                var alarmReport = new AlarmReport();
                alarmReport.ReadBinaryData(reader);
                // IndexOf relies on the limit's equality, so a limit read from the file is swapped
                // for the matching instance already held by the configuration.
                int indexOfLimit = m_configuration.Limits.IndexOf(alarmReport.Limit);
                if(indexOfLimit >= 0)
                {
                    alarmReport.Limit = m_configuration.Limits[indexOfLimit];
                }
                else
                {
                    // An unmatched report is logged but still stored with the limit it was read
                    // with.
                    s_logger.Error("Alarm report without limit information");
                }
                alarmReports.Add(alarmReport);
            }

            StoreAlarmReportsInDatabase(m_configuration, alarmReports);

            // Runs after all events, logbooks and alarm reports are stored so the configuration's
            // stored range can take in the new data.
            m_databaseService.StructuralDatabaseLayer.UpdateConfigurationRange(m_configuration.DatabaseId);

            // Reports progressLength itself as the final value, whatever the channel steps added
            // up to.
            currentProgress = progressLength;
            m_archivService.RaiseProgressEvent((int)currentProgress);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Walks the export period in one-day windows, writes a count and events only for windows
        /// that hold events, and ends with -1. Returns false when canceled.
        /// </summary>
        private bool WriteDeviceEvents(BinaryWriter writer, IMeasurementDatabaseLayer measurementDatabaseLayer)
        {
            DateTime timeStart = m_startTime;
            DateTime timeEnd = m_stopTime;

            // Time shift start and stop time, if device does not record in utc time
            if (UtcConverter.DeviceSupportsUtc(m_device.DeviceType))
            {
                var utcConverter = new UtcConverter(m_device);
                // For UTC-capable devices the device-time bounds are shifted by the converter's
                // offset before the query. new DateTime(Ticks) keeps the ticks but sets Kind to
                // Unspecified.
                timeStart = new DateTime(timeStart.Ticks) - utcConverter.Offset;
                timeEnd = new DateTime(timeEnd.Ticks) - utcConverter.Offset;
            }

            DateTime fromTime = timeStart;
            do
            {
                // Only this check, at the start of a window, raises the canceled completion event;
                // the check inside the write loop returns without raising it.
                if(m_fileExporter.Canceled)
                {
                    m_archivService.RaiseActionCompleteEvent(ActivityResultState.ActionCanceled, ResultInfo.BackupCanceled, new Period(m_startTime, m_stopTime));
                    return false;
                }

                // Example: a period from 0h to 60h queries 0h–24h, then 24h+1ms–48h+1ms, then
                // 48h+2ms–60h, after which fromTime passes the end. The do-while always runs at
                // least one query.
                DateTime toTime = (fromTime.AddDays(1) < timeEnd) ? fromTime.AddDays(1) : timeEnd;
                DatabaseResultList<IDeviceEvent> listDeviceEvents = measurementDatabaseLayer.GetDeviceEvents(m_configuration, fromTime, toTime);
                if (listDeviceEvents.Results.Count > 0)
                {
                    writer.Write(listDeviceEvents.Results.Count);
                    foreach (IDeviceEvent deviceEvent in listDeviceEvents.Results)
                    {
                        ((IBinaryDataAccess)deviceEvent).WriteBinaryData(writer);
                        if (m_fileExporter.Canceled)
                        {
                            return false;
                        }
                    }
                }

                // Starting the next window 1 ms after the last one ends keeps consecutive windows
                // from sharing their boundary instant.
                fromTime = toTime.AddMilliseconds(1);

            } while (fromTime <= timeEnd);

            // Empty windows are skipped, so a count of 0 is never written and -1 alone ends the
            // section for ReadData.
            writer.Write(-1);

            return true;
        }

        /// <summary>
        /// Silently skips storing when the service, configuration, list or measurement layer is
        /// missing.
        /// </summary>
        private void StoreDeviceEventsInDatabase(IConfiguration databaseConfiguration, IList<IDeviceEvent> deviceEvents)
        {
            if ((m_databaseService == null) || (databaseConfiguration == null) || (deviceEvents == null))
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
            catch (DatabaseException e)
            {
                // Database failures are logged and rethrown, which ends ReadData partway through
                // the stream.
                s_logger.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Same day-window scheme as WriteDeviceEvents, but with no UTC shift, and each entry is
        /// preceded by its UInt16 logbook type for CreateNewLogbookFromType on import.
        /// </summary>
        private bool WriteLogbooks(BinaryWriter writer, IMeasurementDatabaseLayer measurementDatabaseLayer)
        {
            DateTime timeStart = m_startTime;
            DateTime timeEnd = m_stopTime;

            DateTime fromTime = timeStart;
            do
            {
                if (m_fileExporter.Canceled)
                {
                    m_archivService.RaiseActionCompleteEvent(ActivityResultState.ActionCanceled, ResultInfo.BackupCanceled, new Period(m_startTime, m_stopTime));
                    return false;
                }

                DateTime toTime = (fromTime.AddDays(1) < m_stopTime) ? fromTime.AddDays(1) : m_stopTime;
                DatabaseResultList<ILogbook> logEntries = measurementDatabaseLayer.GetLogbookEntries(m_configuration, 
                    new Period(fromTime, toTime));
                if (logEntries.Results.Count > 0)
                {
                    writer.Write(logEntries.Results.Count);
                    foreach (ILogbook logbook in logEntries.Results)
                    {
                        writer.Write((ushort) logbook.LogbookType);
                        ((IBinaryDataAccess) logbook).WriteBinaryData(writer);
                        if (m_fileExporter.Canceled)
                        {
                            return false;
                        }
                    }
                }
                fromTime = toTime.AddMilliseconds(1);
            } while (fromTime <= timeEnd);

            writer.Write(-1);

            return true;
        }

        /// <summary>
        /// Maps the type read from the stream to a new empty logbook of the matching class; an
        /// unknown type is logged as fatal and gives null.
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

                case LogbookType.AnalyzerEventLogbook:
                    return new AnalysatorEventLogbook();

                case LogbookType.AnalyzerCalibrationLogbook:
                    return new AnalyzerCalibrationLogbook();

                default:
                    s_logger.Fatal("Unknown logbook type: " + logbookType);
                    return null;
            }
        }

        /// <summary>
        /// Same guards and rethrow behavior as StoreDeviceEventsInDatabase.
        /// </summary>
        private void StoreLogbooksInDatabase(IConfiguration databaseConfiguration, IList<ILogbook> logbooks)
        {
            if ((m_databaseService == null) || (databaseConfiguration == null) || (logbooks == null))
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
            catch (DatabaseException e)
            {
                s_logger.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Same guards and rethrow as the other Store helpers. Every item must be an AlarmReport,
        /// because the loop variable is declared with that class.
        /// </summary>
        private void StoreAlarmReportsInDatabase(IConfiguration databaseConfiguration, IList<IAlarmReport> alarmReports)
        {
            if ((m_databaseService == null) || (databaseConfiguration == null) || (alarmReports == null))
            {
                return;
            }

            IMeasurementDatabaseLayer measurementDatabaseLayer = m_databaseService.MeasurementDatabaseLayer;
            if (measurementDatabaseLayer == null)
            {
                return;
            }

            // Repeats the limit matching against the configuration passed in, so each stored
            // report refers to that configuration's limit instance when an equal one exists.
            foreach (AlarmReport ar in alarmReports)
            {
                int indexOfLimit = databaseConfiguration.Limits.IndexOf(ar.Limit);
                if (indexOfLimit >= 0)
                {
                    ar.Limit = databaseConfiguration.Limits[indexOfLimit];
                }
            }
            
            try
            {
                measurementDatabaseLayer.StoreIfNewAlarmReports(databaseConfiguration.DatabaseId, alarmReports);
            }
            catch (DatabaseException e)
            {
                s_logger.Error(e);
                throw;
            }
        }

        #endregion
    }
}
