/*
 * Serializes one device configuration and its recorded data into a binary stream, and reads such a
 * stream back into the database. Export is built with the second constructor, which clips the
 * requested time span to the configuration's stored range; WriteData then writes the configuration
 * header, its channels, report types, limits, device events, batch settings and alarm reports, in
 * that order. Import is built with the first constructor; ReadData reads the same sections in the
 * same order and collects the data into in-memory lists keyed by channel or batch setting. It then
 * creates or updates the device, and stores each collection against the matching database objects
 * through the private Store methods. Both directions raise progress events through the shared
 * ArchivService.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.ArchivService.BinaryFile.ImporterFileVersion1
{
    /// <summary>
    /// Wraps the configuration object into a separate class for doing custom easier to understand
    /// read and write operations.
    /// </summary>
    internal class ConfigWrapperDeprecated
    {
        #region class fields

        // The following constants define the number of progress steps for the single data handling tasks.
        private const Int32 ExportTaskWeigth = 10;
        // ReSharper disable once UnusedMember.Local
        private const Int32 ImportTaskWeigth = 10;
        // Reference to the shared class EventLogger for notifying some errors in debug build
        private static EventLogger s_logger = EventLogger.Instance;

        #endregion class fields

        #region constructors
        
        /// <summary>
        /// Only the export constructor sets m_configuration, m_startTime, m_stopTime and
        /// m_fileExporter, and WriteData uses all of them. Only the import constructor sets
        /// m_device, and ReadData returns at once without it.
        /// </summary>
        private readonly IDatabaseService m_databaseService;
        private readonly ArchivService m_archivService;
        private readonly IConfiguration m_configuration;
        /// <summary>
        /// Export window; the export constructor may narrow it to the configuration's stored range,
        /// so channel data, device events and alarm reports all use the clipped bounds.
        /// </summary>
        private readonly DateTime m_startTime;
        private readonly DateTime m_stopTime;
        private readonly IDevice m_device;
        /// <summary>
        /// WriteData polls its Canceled flag between items and stops writing as soon as it turns
        /// true.
        /// </summary>
        private readonly BinaryFileExporter m_fileExporter;

        /// <summary>
        /// Import constructor: the configuration itself is not known yet and is rebuilt from the
        /// stream by ReadData.
        /// </summary>
        public ConfigWrapperDeprecated(IDatabaseService databaseService, ArchivService archivService, IDevice device)
        {
            m_databaseService = databaseService;
            m_archivService = archivService;
            m_device = device;
        }

        /// <summary>
        /// Export constructor: stores the arguments and then clips the time span, but only when the
        /// database service, its structural layer and the configuration range are all available;
        /// otherwise the caller's times are kept unchanged.
        /// </summary>
        public ConfigWrapperDeprecated(BinaryFileExporter exporter, IDatabaseService databaseService, ArchivService archivService, IConfiguration configuration, DateTime startTime, DateTime stopTime)
        {
            m_fileExporter = exporter;
            m_databaseService = databaseService;
            m_archivService = archivService;
            m_configuration = configuration;
            m_startTime = startTime;
            m_stopTime = stopTime;

            // Archive start time and end time adaption, necessary for Samples 6.8
            if (m_databaseService != null)
            {
                IStructuralDatabaseLayer structuralDatabaseLayer = m_databaseService.StructuralDatabaseLayer;
                if (structuralDatabaseLayer != null)
                {
                    IPeriod confPeriod = structuralDatabaseLayer.GetConfigurationRange(m_configuration);
                    if (confPeriod != null)
                    {
                        // Each bound is clipped on its own, so the window becomes the overlap of
                        // both ranges: requested day 1 to day 31 with a stored range of day 10 to
                        // day 40 gives day 10 to day 31.
                        if (m_startTime < confPeriod.StartTime)
                        {
                            m_startTime = confPeriod.StartTime;
                        }

                        if (m_stopTime > confPeriod.StopTime)
                        {
                            m_stopTime = confPeriod.StopTime;
                        }
                    }
                }
            }
        }

        #endregion constructors

        #region properties

        /// <summary>
        /// Exposes the configuration being exported; it is null for an instance made by the import
        /// constructor.
        /// </summary>
        public IConfiguration Configuration
        {
            get { return m_configuration; }
        }

        #endregion properties

        #region methods

        /// <summary>
        /// Writes the export sections in the fixed order that ReadData expects: integrity byte,
        /// tag, number, then count-prefixed channels, report types and limits. Next come day-sized
        /// device event chunks ended by -1, then count-prefixed batch settings and alarm reports.
        /// Progress rises by 6/10 of progressLength after the channels and 4/10 at the end. Integer
        /// division can make the sum fall short: with progressLength 7 it adds 4 and then 2.
        /// </summary>
        public void WriteData(BinaryWriter writer, Int32 currentProgress, Int32 progressLength)
        {
            // Write out the integrity of the configuration
            writer.Write((Byte) m_configuration.DataIntegrity);

            // Write out the configuration's scope data
            writer.Write(m_configuration.Tag);
            // ReadData reads this field back with ReadInt64, so both sides must keep an 8-byte
            // value at this position.
            writer.Write(m_configuration.Number);

            // Write out the configuration's channel data
            writer.Write(m_configuration.Channels.Count);
            // The count is written before the items so the reader knows how many channel records
            // follow. Each channel record is produced by ChannelWrapperDeprecated using the
            // clipped time window.
            foreach (IChannel channel in m_configuration.Channels)
            {
                ChannelWrapperDeprecated channelWrapper = new ChannelWrapperDeprecated(m_databaseService, m_configuration, channel, m_startTime, m_stopTime);
                channelWrapper.WriteData(writer);
                // Cancellation is checked after each channel, so a channel that was started is
                // always written completely before the method returns.
                if (m_fileExporter.Canceled)
                {
                    return;
                }
            }
            // Example: with progressLength 50 this adds 30, the first 60 percent of this task's
            // share.
            currentProgress += (6 * progressLength) / 10; //60 of 100
            // Progress 60%
            m_archivService.RaiseProgressEvent(currentProgress);

            // Without the measurement layer, nothing after the channel section is written, and the
            // final progress event is not raised.
            IMeasurementDatabaseLayer measurementDatabaseLayer = m_databaseService.MeasurementDatabaseLayer;
            if (measurementDatabaseLayer == null)
            {
                return;
            }

            // Write out the report types
            IList<IAnalysis> reportTypes = m_configuration.ReportTypes;
            // Report types and limits are written with their own WriteBinaryData, and ReadData
            // reads them back with the matching ReadBinaryData on new Analysis and Limit objects.
            writer.Write(reportTypes.Count);
            foreach (IAnalysis reportType in reportTypes)
            {
                reportType.WriteBinaryData(writer);
                if (m_fileExporter.Canceled)
                {
                    return;
                }
            }

            // Write out the limits
            IList<ILimit> limits = m_configuration.Limits;
            // The limits written here are the ones that ReadData later matches alarm reports
            // against by equality.
            writer.Write(limits.Count);
            foreach (ILimit limit in limits)
            {
                limit.WriteBinaryData(writer);
                if (m_fileExporter.Canceled)
                {
                    return;
                }
            }

            // Write out the device events
            // We do all this in singular steps of one day each
            DateTime currentTime = m_startTime;
            DatabaseResultList<IDeviceEvent> deviceEventList;
            DateTime nextTime;
            // Events are queried one day at a time. Example: from day 1 00:00 to day 3 12:00, the
            // windows are day 1 00:00 to day 2 00:00, then day 2 00:00.001 to day 3 00:00.001,
            // then day 3 00:00.002 to day 3 12:00. After that currentTime passes the stop time and
            // the loop ends. Because this is a do-while loop, at least one query is made even when
            // start is after stop.
            do
            {
                if (m_fileExporter.Canceled)
                {
                    // Only this cancellation point reports completion with the Canceled state and
                    // the clipped period. The other cancellation checks in this method simply
                    // return.
                    m_archivService.RaiseActionCompleteEvent(ActivityResultState.Canceled,
                        ResultInfo.AlreadyExist,
                        new Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Period(m_startTime, m_stopTime));
                    return;
                }
                nextTime = currentTime.AddDays(1);
                // The last window is cut off at the stop time so no events after the export span
                // are requested.
                nextTime = (nextTime < m_stopTime) ? nextTime : m_stopTime;
                deviceEventList = measurementDatabaseLayer.GetDeviceEvents(m_configuration, currentTime, nextTime);
                // Empty windows write nothing, so the stream holds only chunks with at least one
                // event, each preceded by its count.
                if (deviceEventList.Results.Count > 0)
                {
                    writer.Write(deviceEventList.Results.Count);
                    foreach (IDeviceEvent deviceEvent in deviceEventList.Results)
                    {
                        deviceEvent.WriteBinaryData(writer);
                        if (m_fileExporter.Canceled)
                        {
                            return;
                        }
                    }
                }
                // Each new window starts 1 ms after the previous end, so consecutive windows do
                // not share their boundary instant.
                currentTime = nextTime.AddMilliseconds(1);
            }
            while (currentTime <= m_stopTime);
            // Write out an end symbol, since we have no way to predict for a given time interval the correct number of events.
            writer.Write((Int32)(-1));

            // Write out the batch settings
            writer.Write(m_configuration.BatchSettings.Count);
            // Each batch setting, together with the data it belongs to, is written by
            // BatchSettingWrapper. This loop has no cancellation check.
            foreach (IBatchSetting batchSetting in m_configuration.BatchSettings)
            {
                BatchSettingWrapper batchSettingWrapper = new BatchSettingWrapper(m_databaseService, batchSetting);
                batchSettingWrapper.WriteData(writer);
            }

            // Write out the alarm reports
            DatabaseResultList<IAlarmReport> alarmReportList = measurementDatabaseLayer.GetAlarmReports(m_configuration,
                new Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Period(m_startTime, m_stopTime));
            // Alarm reports are fetched in a single query over the whole clipped period, not day
            // by day as the device events are.
            writer.Write(alarmReportList.Results.Count);
            foreach (IAlarmReport alarmReport in alarmReportList.Results)
            {
                alarmReport.WriteBinaryData(writer);
                if (m_fileExporter.Canceled)
                {
                    return;
                }
            }
            // Example: with progressLength 50 this adds the remaining 20, bringing this task's
            // share to 50.
            currentProgress += (4 * progressLength) / 10; //100 of 100
            // Progress 100%
            m_archivService.RaiseProgressEvent(currentProgress);
        }

        /// <summary>
        /// Reads a stream in WriteData's layout into a fresh Configuration, creates or updates the
        /// device and configuration in the database, then stores the collected data against the
        /// stored objects. Progress rises by 3, 3, 2 and 2 tenths of progressLength. Nothing is
        /// raised if the reader or device is missing, or if the device or configuration cannot be
        /// resolved after the store.
        /// </summary>
        public void ReadData(BinaryReader reader, Int32 currentProgress, Int32 progressLength)
        {
            // A null device means this instance came from the export constructor, so an import is
            // impossible and nothing is read.
            if (reader == null || m_device == null)
            {
                return;
            }

            // Read in the configuration's integrity
            Configuration configuration = new Configuration();
            // The single byte is cast straight back to the enum, matching the byte cast in
            // WriteData.
            configuration.DataIntegrity = (DataIntegrityType) reader.ReadByte();

            // Read in the configuration's scope data
            configuration.Tag = reader.ReadString();
            configuration.Number = reader.ReadInt64();
            
            // Read in the configuration's channels
            Dictionary<IChannel, IList<IMeasurement>> measurementCollection = new Dictionary<IChannel, IList<IMeasurement>>();
            Dictionary<IChannel, IList<IReportBase>> channelReportCollection = new Dictionary<IChannel, IList<IReportBase>>();
            Dictionary<IChannel, IList<IWasteWaterReport>> wasteWaterReportCollection = new Dictionary<IChannel, IList<IWasteWaterReport>>();
            Dictionary<IChannel, IList<IExternalWaterReport>> externalWaterReportCollection = new Dictionary<IChannel, IList<IExternalWaterReport>>();
            // Each of the four dictionaries maps an imported channel to the data read for it. The
            // Store methods later use these keys to find the matching database channel.
            Int32 channelCount = reader.ReadInt32();
            for (Int32 i = 0; i < channelCount; i++)
            {
                List<IMeasurement> measurements = new List<IMeasurement>();
                List<IReportBase> channelReports = new List<IReportBase>();
                List<IWasteWaterReport> wasteWaterReports = new List<IWasteWaterReport>();
                List<IExternalWaterReport> externalWaterReports = new List<IExternalWaterReport>();
                // The wrapper fills the four lists passed to it while reading one channel record.
                // This is how measurements and reports reach the dictionaries.
                ChannelWrapperDeprecated channelWrapper = new ChannelWrapperDeprecated(measurements, channelReports, wasteWaterReports, externalWaterReports);
                IChannel confChannel = channelWrapper.ReadData(reader);
                // A channel the wrapper returns as null is skipped together with its lists, but
                // its record has already been consumed from the stream, so reading continues in
                // step.
                if (confChannel != null)
                {
                    configuration.Channels.Add(confChannel);
                    // Dictionary.Add throws if an equal channel is already a key, so two channels
                    // that compare equal would abort the import here.
                    measurementCollection.Add(confChannel, measurements);
                    channelReportCollection.Add(confChannel, channelReports);
                    wasteWaterReportCollection.Add(confChannel, wasteWaterReports);
                    externalWaterReportCollection.Add(confChannel, externalWaterReports);
                }
            }

            // Read in the configuration's report types
            List<IAnalysis> reportTypes = new List<IAnalysis>();
            Int32 reportTypeCount = reader.ReadInt32();
            for (Int32 i = 0; i < reportTypeCount; i++)
            {
                Analysis reportType = new Analysis();
                reportType.ReadBinaryData(reader);
                reportTypes.Add(reportType);
            }
            // Report types and limits are gathered first and then added to the configuration in
            // one call each.
            configuration.AddReportTypes(reportTypes);

            // Read in the configuration's limits
            List<ILimit> limits = new List<ILimit>();
            Int32 limitCount = reader.ReadInt32();
            for (Int32 i = 0; i < limitCount; i++)
            {
                Limit limit = new Limit();
                limit.ReadBinaryData(reader);
                limits.Add(limit);
            }
            // Limits must be in place before the alarm reports are read, because each alarm
            // report's limit is looked up in this list.
            configuration.AddLimits(limits);

            // Read in the configuration's device events
            List<IDeviceEvent> deviceEvents = new List<IDeviceEvent>();
            Int32 deviceEventCount;
            // Chunks are read until the -1 end marker, since the writer does not know the total
            // number of events in advance. Every chunk is appended to one flat list.
            while(true)
            {
                deviceEventCount = reader.ReadInt32();
                if (-1 == deviceEventCount)
                {
                    break;
                }
                // A chunk count of 0 would simply add nothing, although the writer never produces
                // one.
                for (Int32 i = 0; i < deviceEventCount; i++)
                {
                    DeviceEvent deviceEvent = new DeviceEvent();
                    deviceEvent.ReadBinaryData(reader);
                    deviceEvents.Add(deviceEvent);
                }
            }

            // Read in the configuration's batch settings and the batches that belong to them
            Dictionary<IBatchSetting, IList<IBatch>> batchesCollection = new Dictionary<IBatchSetting, IList<IBatch>>();
            Int32 batchSettingCount = reader.ReadInt32();
            for (Int32 i = 0; i < batchSettingCount; i++)
            {
                List<IBatch> batches = new List<IBatch>();
                // BatchSettingWrapper fills the batches list while reading one batch setting. The
                // pair is kept only when a setting is returned.
                BatchSettingWrapper batchSettingWrapper = new BatchSettingWrapper(batches);
                IBatchSetting batchSetting = batchSettingWrapper.ReadData(reader);
                if (batchSetting != null)
                {
                    configuration.BatchSettings.Add(batchSetting);
                    batchesCollection.Add(batchSetting, batches);
                }
            }

            // Read in the configuration's alarm reports
            List<IAlarmReport> alarmReports = new List<IAlarmReport>();
            Int32 alarmReportCount = reader.ReadInt32();
            for (Int32 i = 0; i < alarmReportCount; i++)
            {
                AlarmReport alarmReport = new AlarmReport();
                alarmReport.ReadBinaryData(reader);
                // The deserialized limit is replaced by the equal instance held in the
                // configuration, so the alarm report shares the object that was imported with the
                // configuration. If no equal limit is found, the report keeps its own copy.
                Int32 index = configuration.Limits.IndexOf(alarmReport.Limit);
                if (index >= 0)
                {
                    alarmReport.Limit = configuration.Limits[index];
                }
                alarmReports.Add(alarmReport);
            }

            // Create a new device and the configuration, but keep track of all configuration updates
            IDevice dbDevice = StoreDeviceInDatabase(configuration);
            if (dbDevice == null)
            {
                return;
            }
            // The stored device is searched for a configuration equal to the imported one. Its
            // instance carries the database identifiers that every later Store call needs.
            Int32 dbConfigIndex = dbDevice.Configurations.IndexOf(configuration);
            if (dbConfigIndex < 0)
            {
                return;
            }
            IConfiguration dbConfiguration = dbDevice.Configurations[dbConfigIndex];

            // Write out the channel measurements
            StoreChannelMeasurementsInDatabase(dbConfiguration, measurementCollection);
            // Example: with progressLength 40, the four steps add 12, 12, 8 and 8.
            currentProgress += (3 * progressLength) / 10; //30 of 100
            // Progress 30%
            m_archivService.RaiseProgressEvent(currentProgress);

            // Write out the channel reports
            StoreChannelReportsInDatabase(dbConfiguration, channelReportCollection);
            currentProgress += (3 * progressLength) / 10; //60 of 100
            // Progress 60%
            m_archivService.RaiseProgressEvent(currentProgress);

            // Write out all waste water reports
            StoreWasteWaterReportsInDatabase(dbConfiguration, wasteWaterReportCollection);

            // Write out all external water reports
            StoreExternalWaterReportsInDatabase(dbConfiguration, externalWaterReportCollection);
            
            // Waste water and external water reports share this 20 percent step.
            currentProgress += (2 * progressLength) / 10; //80 of 100
            // Progress 80%
            m_archivService.RaiseProgressEvent(currentProgress);

            // Write out the device events
            // Storing all Device Events in a single step is OK, the database function does the job
            StoreDeviceEventsInDatabase(dbConfiguration, deviceEvents);

            // Write out the batches
            StoreBatchesInDatabase(dbConfiguration, batchesCollection);

            // Write out the alarm reports
            StoreAlarmReportsInDatabase(dbConfiguration, alarmReports);
            // Device events, batches and alarm reports together make up the final 20 percent.
            currentProgress += (2 * progressLength) / 10; //100 of 100
            // Progress 100%
            m_archivService.RaiseProgressEvent(currentProgress);
        }

        /// <summary>
        /// Builds DeviceInfo and ConfigurationInfo and asks the structural layer to create the
        /// device and configuration if they are new. It writes an audit entry only for a newly
        /// created device, and grants access rights unless the current user is a field technician.
        /// Returns null when the database service, structural layer, device or configuration is
        /// missing.
        /// </summary>
        private IDevice StoreDeviceInDatabase(IConfiguration configuration)
        {
            if (m_databaseService == null || m_device == null || configuration == null)
            {
                return null;
            }

            // Without the structural layer no device can be created, and ReadData stops before
            // storing any data.
            IStructuralDatabaseLayer structuralDatabaseLayer = m_databaseService.StructuralDatabaseLayer;
            if (structuralDatabaseLayer == null)
            {
                return null;
            }

            // Create the device info
            DeviceInfo deviceInfo = new DeviceInfo
                {
                    DataIntegrity = m_device.DataIntegrity,
                    DeviceType = m_device.DeviceType,
                    Subtype = m_device.Subtype,
                    OnlineSetting = m_device.CommunicationSetting,
                    Name = (m_device.Name == null) ? string.Empty : m_device.Name,
                    PlantNodeName = (configuration.Tag == null) ? string.Empty : configuration.Tag,
                    SerialNumber = (m_device.SerialNumber == null) ? string.Empty : m_device.SerialNumber,
                    VersionNumber = (m_device.VersionNumber == null) ? string.Empty : m_device.VersionNumber
                };

            // Create the configuration info
            ConfigurationInfo configurationInfo = new ConfigurationInfo
                {
                    Tag = (configuration.Tag == null) ? string.Empty : configuration.Tag,
                    PlantNodeName = (configuration.Tag == null) ? string.Empty : configuration.Tag,
                    ConfigNumber = configuration.Number,
                    DataIntegrity = configuration.DataIntegrity
                };
            // The channels, batch settings, report types and limits are passed along so that the
            // stored configuration contains matching objects. ReadData and the Store methods later
            // find these objects by IndexOf.
            configurationInfo.AddChannels(configuration.Channels);
            configurationInfo.AddBatchSettings(configuration.BatchSettings);
            configurationInfo.AddReportTypes(configuration.ReportTypes);
            configurationInfo.AddLimits(configuration.Limits);

            // Create a new configuration or update an existing
            DeviceResult deviceResult = structuralDatabaseLayer.CreateIfNewDevice(
                m_archivService.AccessControlService,
                deviceInfo,
                configurationInfo);
            // An existing device that was only updated gets no audit entry. The entry is also
            // skipped when no audit trail service is available.
            if (deviceResult.Status == CreateDeviceStatus.NewDeviceCreated && m_archivService.AuditTrailService != null)
            {
                m_archivService.AuditTrailService.CreateAuditTrailEventForDevice(AuditTrailEventType.ImportedDeviceData, deviceInfo.PlantNodeName, deviceResult.NewlyCreatedPlantNode.DeviceOrConfigurationId);
            }
            // Check if we have to grant access rights to all plant nodes of the device
            if (m_archivService.AccessControlService.UserRole != UserRoleType.FieldTechnician)
            {
                // The shared logger is handed over so that GrantAccessRights can report its
                // problems.
                m_archivService.GrantAccessRights(deviceResult, deviceResult.Device, s_logger);
            }
            // The device returned by the database layer is used instead of m_device, because its
            // configurations hold the database identifiers.
            return deviceResult.Device;
        }

        /// <summary>
        /// For each imported channel, finds the equal channel in the stored configuration and
        /// stores that channel's measurements against it. Analog and digital channels use separate
        /// store calls.
        /// </summary>
        private void StoreChannelMeasurementsInDatabase(IConfiguration databaseConfiguration, IDictionary<IChannel, IList<IMeasurement>> measurementsCollection)
        {
            if (m_databaseService == null || databaseConfiguration == null || measurementsCollection == null)
            {
                return;
            }

            // Get the database layer for measurement operation
            IMeasurementDatabaseLayer measurementDatabaseLayer = m_databaseService.MeasurementDatabaseLayer;
            if (measurementDatabaseLayer == null)
            {
                return;
            }
            
            foreach (IChannel channel in measurementsCollection.Keys)
            {
                // Channels with no equal channel in the stored configuration are skipped, and
                // their measurements are not stored.
                Int32 index = databaseConfiguration.Channels.IndexOf(channel);
                if (index < 0)
                {
                    continue;
                }
                IChannel dbChannel = databaseConfiguration.Channels[index];
                
                // Extract the existing analog or digital data from the retrieved
                // object list and cast it to the specific type
                if (channel.IsAnalog)
                {
                    // The analog or digital filter is chosen by the imported channel's IsAnalog
                    // flag. Measurements of the other kind are silently dropped by the as-cast.
                    List<IAnalogMeasurement> analogMeasurements = new List<IAnalogMeasurement>();
                    foreach (IMeasurement measurement in measurementsCollection[channel])
                    {
                        IAnalogMeasurement analogMeasurement = measurement as IAnalogMeasurement;
                        if (analogMeasurement != null)
                        {
                            analogMeasurements.Add(analogMeasurement);
                        }
                    }
                    // The measurements are stored against the database channel, not the imported
                    // key, so the rows link to the stored channel.
                    measurementDatabaseLayer.StoreIfNewAnalogMeasurements(analogMeasurements, dbChannel);
                }
                else
                {
                    List<IDigitalMeasurement> digitalMeasurements = new List<IDigitalMeasurement>();
                    foreach (IMeasurement measurement in measurementsCollection[channel])
                    {
                        IDigitalMeasurement digitalMeasurement = measurement as IDigitalMeasurement;
                        if (digitalMeasurement != null)
                        {
                            digitalMeasurements.Add(digitalMeasurement);
                        }
                    }
                    measurementDatabaseLayer.StoreIfNewDigitalMeasurements(digitalMeasurements, dbChannel);
                }
            }
        }

        /// <summary>
        /// Same channel mapping as for measurements, but each report is first re-pointed at the
        /// database channel and then stored with the configuration's database id.
        /// </summary>
        private void StoreChannelReportsInDatabase(IConfiguration dbConfiguration, IDictionary<IChannel, IList<IReportBase>> channelReportsCollection)
        {
            if (m_databaseService == null || dbConfiguration == null || channelReportsCollection == null)
            {
                return;
            }

            // Get the database layer for measurement operation
            IMeasurementDatabaseLayer measurementDatabaseLayer = m_databaseService.MeasurementDatabaseLayer;
            if (measurementDatabaseLayer == null)
            {
                return;
            }
            
            foreach (IChannel channel in channelReportsCollection.Keys)
            {
                Int32 index = dbConfiguration.Channels.IndexOf(channel);
                if (index < 0)
                {
                    continue;
                }
                IChannel dbChannel = dbConfiguration.Channels[index];
                
                // Extract the existing analog or digital data from the retrieved
                // object list and cast it to the specific type
                if (channel.IsAnalog)
                {
                    List<IAnalogChannelReport> analogReports = new List<IAnalogChannelReport>();
                    foreach (IReportBase report in channelReportsCollection[channel])
                    {
                        IAnalogChannelReport analogReport = report as IAnalogChannelReport;
                        if (analogReport != null)
                        {
                            // The report is changed in place, so the objects in
                            // channelReportsCollection point to the database channel after this
                            // call.
                            analogReport.Channel = dbChannel;
                            analogReports.Add(analogReport);
                        }
                    }
                    // Each channel's analog reports are passed to the database layer in a single
                    // call.
                    measurementDatabaseLayer.StoreIfNewAnalogChannelReports(dbConfiguration.DatabaseId, analogReports);
                }
                else
                {
                    List<IDigitalChannelReport> digitalReports = new List<IDigitalChannelReport>();
                    foreach (IReportBase report in channelReportsCollection[channel])
                    {
                        IDigitalChannelReport digitalReport = report as IDigitalChannelReport;
                        if (digitalReport != null)
                        {
                            digitalReport.Channel = dbChannel;
                            digitalReports.Add(digitalReport);
                        }
                    }
                    measurementDatabaseLayer.StoreIfNewDigitalChannelReports(dbConfiguration.DatabaseId, digitalReports);
                }
            }
        }

        /// <summary>
        /// Stores waste water reports one by one, using the configuration's database id. The
        /// channel lookup here only decides whether a channel's reports are stored.
        /// </summary>
        private void StoreWasteWaterReportsInDatabase(IConfiguration dbConfiguration, IDictionary<IChannel, IList<IWasteWaterReport>> wasteWaterReportsCollection)
        {
            if (m_databaseService == null || dbConfiguration == null || wasteWaterReportsCollection == null)
            {
                return;
            }

            // Get the database layer for measurement operation
            IMeasurementDatabaseLayer measurementDatabaseLayer = m_databaseService.MeasurementDatabaseLayer;
            if (measurementDatabaseLayer == null)
            {
                return;
            }

            foreach (IChannel channel in wasteWaterReportsCollection.Keys)
            {
                // The index is used only as a membership test; the reports are not linked to the
                // database channel.
                Int32 index = dbConfiguration.Channels.IndexOf(channel);
                if (index < 0)
                {
                    continue;
                }

                foreach (IWasteWaterReport report in wasteWaterReportsCollection[channel])
                {
                    // Unlike the channel reports, these are stored one call per report.
                    measurementDatabaseLayer.StoreIfNewWasteWaterReport(dbConfiguration.DatabaseId, report);
                }
            }
        }

        /// <summary>
        /// Same logic as the waste water reports: a channel filter, then one store call per report
        /// using the configuration's database id.
        /// </summary>
        private void StoreExternalWaterReportsInDatabase(IConfiguration dbConfiguration, IDictionary<IChannel, IList<IExternalWaterReport>> externalWaterReportsCollection)
        {
            if (m_databaseService == null || dbConfiguration == null || externalWaterReportsCollection == null)
            {
                return;
            }

            // Get the database layer for measurement operation
            IMeasurementDatabaseLayer measurementDatabaseLayer = m_databaseService.MeasurementDatabaseLayer;
            if (measurementDatabaseLayer == null)
            {
                return;
            }

            foreach (IChannel channel in externalWaterReportsCollection.Keys)
            {
                Int32 index = dbConfiguration.Channels.IndexOf(channel);
                if (index < 0)
                {
                    continue;
                }

                foreach (IExternalWaterReport report in externalWaterReportsCollection[channel])
                {
                    measurementDatabaseLayer.StoreIfNewExternalWaterReport(dbConfiguration.DatabaseId, report);
                }
            }
        }

        /// <summary>
        /// Device events carry no channel, so the whole flat list read from all chunks is stored in
        /// one call.
        /// </summary>
        private void StoreDeviceEventsInDatabase(IConfiguration dbConfiguration, IList<IDeviceEvent> deviceEvents)
        {
            if (m_databaseService == null || dbConfiguration == null || deviceEvents == null)
            {
                return;
            }

            // Get the database layer for measurement operation
            IMeasurementDatabaseLayer measurementDatabaseLayer = m_databaseService.MeasurementDatabaseLayer;
            if (measurementDatabaseLayer == null)
            {
                return;
            }

            // Duplicate handling is left to the database layer's store-if-new call.
            measurementDatabaseLayer.StoreIfNewDeviceEvents(dbConfiguration.DatabaseId, deviceEvents);
        }

        /// <summary>
        /// Maps each imported batch setting to the equal stored setting and stores its batches with
        /// both database ids. Settings without a stored match are skipped.
        /// </summary>
        private void StoreBatchesInDatabase(IConfiguration dbConfiguration, IDictionary<IBatchSetting, IList<IBatch>> batchesCollection)
        {
            if (m_databaseService == null || dbConfiguration == null || batchesCollection == null)
            {
                return;
            }

            // Get the database layer for measurement operation
            IMeasurementDatabaseLayer measurementDatabaseLayer = m_databaseService.MeasurementDatabaseLayer;
            if (measurementDatabaseLayer == null)
            {
                return;
            }

            foreach (IBatchSetting batchSetting in batchesCollection.Keys)
            {
                Int32 index = dbConfiguration.BatchSettings.IndexOf(batchSetting);
                if (index < 0)
                {
                    continue;
                }
                // The stored setting is needed only for its DatabaseId. The batch objects
                // themselves are passed on unchanged.
                IBatchSetting dbBatchSetting = dbConfiguration.BatchSettings[index];

                foreach (IBatch batch in batchesCollection[batchSetting])
                {
                    measurementDatabaseLayer.StoreIfNewBatch(dbConfiguration.DatabaseId, dbBatchSetting.DatabaseId, batch);
                }
            }
        }

        /// <summary>
        /// Replaces each report's limit with the equal limit of the stored configuration so the
        /// report carries that limit's database identity, then stores all reports in one call.
        /// </summary>
        private void StoreAlarmReportsInDatabase(IConfiguration dbConfiguration, IList<IAlarmReport> alarmReports)
        {
            if (m_databaseService == null || dbConfiguration == null || alarmReports == null)
            {
                return;
            }

            // Get the database layer for measurement operation
            IMeasurementDatabaseLayer measurementDatabaseLayer = m_databaseService.MeasurementDatabaseLayer;
            if (measurementDatabaseLayer == null)
            {
                return;
            }

            // Set the limit database identifiers to be able to store the limit
            foreach (AlarmReport alarmReport in alarmReports)
            {
                // The foreach casts every element to the concrete AlarmReport type. That holds for
                // the list built by ReadData, but any other IAlarmReport implementation would
                // throw an InvalidCastException.
                Int32 index = dbConfiguration.Limits.IndexOf(alarmReport.Limit);
                if (index >= 0)
                {
                    ILimit dbLimit = dbConfiguration.Limits[index];
                    alarmReport.Limit = dbLimit;
                }
            }

            // Reports whose limit has no equal stored limit are still passed on, with the limit
            // they had after ReadData.
            measurementDatabaseLayer.StoreIfNewAlarmReports(dbConfiguration.DatabaseId, alarmReports);
        }
        
        #endregion methods
    }
}
