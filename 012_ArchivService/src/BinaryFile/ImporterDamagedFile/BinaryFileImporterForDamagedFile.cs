/*
 * Imports devices, their configurations and batch data from a compressed binary archive into the
 * database, and reports progress and the final result through the archive service.
 * ImportFromBinary checks the file version, then reads one device record after another. Each
 * device passes a license check and a whitelist check before its configuration headers are read,
 * and these headers are stored before the configuration data that follows them is read. The first
 * configuration of a device creates the device itself, and later configurations are added to it.
 * Per-device checks record a result state and info in two instance fields, which the final
 * completion event reports.
 */
namespace Jalvirio.Fdm.Common.ArchivService.BinaryFile.ImporterDamagedFile
{
    #region Using imports

    using System;
    using System.Collections.Generic;
    using System.IO;

    using Jalvirio.Fdm.Common.BusinessEntities;
    using Jalvirio.Fdm.Common.BusinessEntities.Devices;
    using Jalvirio.Fdm.Common.Interfaces;
    using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
    using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Interfaces.Exceptions;
    using Jalvirio.Fdm.Common.Interfaces.Wizard;
    using Jalvirio.Shared.Logging;


    #endregion

    internal class BinaryFileImporterForDamagedFile
    {
        #region Constants

        /// <summary>
        /// Highest file version this importer accepts; ImportFromBinary rejects any archive whose
        /// version is greater.
        /// </summary>
        private const int FileVersion = 3;
        /// <summary>
        /// Total progress range that is split evenly among the devices in the archive.
        /// </summary>
        private const int ProgressBarMaxValue = 100;

        #endregion

        #region Fields

        private readonly IDatabaseService m_databaseService;
        private readonly ITopologyService m_topologyService;
        private readonly ArchivService m_archivService;
        private readonly LicenseType _currentLicense;

        #endregion

        #region Constructors and Destructors

        internal BinaryFileImporterForDamagedFile(IDatabaseService databaseService, ITopologyService topologyService, ArchivService archivService, LicenseType currentLicense)
        {
            this.m_databaseService = databaseService;
            this.m_topologyService = topologyService;
            this.m_archivService = archivService;
            _currentLicense = currentLicense;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// If the database or archive service is missing, the method returns without raising any
        /// event. A DatabaseException thrown while storing batches passes out of this method, so
        /// neither the audit entry nor the completion event is produced.
        /// </summary>
        public void ImportFromBinary(string fullFileName)
        {
            if ((null == this.m_databaseService) || (null == this.m_archivService))
            {
                return;
            }

            using (var zipStream = new ZipStream(fullFileName, ZipStreamMode.ReadOnly))
            {
                var fileVersion = zipStream.ReadFileVersion();
                // Older versions are accepted, but GetDeviceData only reads further data for
                // version 2 or higher.
                if (FileVersion < fileVersion)
                {
                    this.m_archivService.RaiseActionCompleteEvent(ActivityResultState.Error, ResultInfo.FailedFileWrongVersion, null);
                    return;
                }

                // Held as a float so each device's share keeps its fraction. With 3 devices the
                // share is 33.33 and is passed on as 33, while the running total goes 33.33,
                // 66.67, 100 and is raised as 33, 66, 100. With 0 devices the loop does not run
                // and no division happens.
                float numOfDevices = zipStream.ReadDeviceNumber();
                using (BinaryReader reader = new BinaryReader(zipStream))
                {
                    float progress = 0.0f;
                    for (int index = 0; index < numOfDevices; index++)
                    {
                        this.GetDeviceData(fileVersion, reader, (int)progress, (int)(ProgressBarMaxValue / numOfDevices));
                        progress += ProgressBarMaxValue / numOfDevices;
                        this.m_archivService.RaiseProgressEvent((int)progress);
                    }
                }
            }

            this.m_topologyService.Refresh();

            var auditTrailService = this.m_archivService.AuditTrailService;
            if (null != auditTrailService)
            {
                // Stays empty when Path.GetFileName rejects the path with an ArgumentException, so
                // the audit event is still written.
                string fileNameWithExtension = string.Empty;
                try
                {
                    fileNameWithExtension = Path.GetFileName(fullFileName);
                }
                catch (ArgumentException)
                {
                    // ignore
                }

                auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.ImportSingleFormat, fileNameWithExtension);
            }

            // Reports whatever GetDeviceData and ImportFileVersion2OrHigher last stored, or the
            // enum defaults if no device set them. These fields are never reset here, so a second
            // call on the same instance starts from the previous result.
            this.m_archivService.RaiseActionCompleteEvent(_importFinishedState, _importFinishedInfo, null);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads a device header and then applies two checks: read-only license access and a failed
        /// whitelist check each record a result and skip the rest of that device.
        /// </summary>
        private void GetDeviceData(int fileVersion, BinaryReader reader, int currentProgress, int progressLength)
        {
            IDevice device = new Device();
            device.ReadBinaryData(reader);

            AccessLevel accessLevel = DeviceLicenseInfo.DeviceAccessLevel(_currentLicense, device.DeviceType);

            if (accessLevel == AccessLevel.ReadOnly)
            {
                _importFinishedState = ActivityResultState.PossibleDataLost;
                _importFinishedInfo = ResultInfo.FailedLicenseNotSupportsDevice;
                return;
            }

            if (!DeviceLicenseInfo.IsDeviceSupportedByWhitelist(device.DeviceType, device.ManufacturerIdent))
            {
                _importFinishedState = ActivityResultState.Error;
                _importFinishedInfo = ResultInfo.FailedDeviceManufacturerIdIsntOnWhitelist;
                return;
            }

            // For versions below 2 nothing beyond the device header is read.
            if (fileVersion >= 2)
            {
                this.ImportFileVersion2OrHigher(fileVersion, device, reader, currentProgress, progressLength);
            }
        }

        /// <summary>
        /// Works in two passes. All configuration headers are read first, and only then is each
        /// configuration stored and its data read, in the same order the headers appeared.
        /// </summary>
        private void ImportFileVersion2OrHigher(int fileVersion, IDevice device, BinaryReader reader, int currentProgress, int progressLength)
        {
            var deviceNodeName = reader.ReadString();
            var numOfConfigs = reader.ReadInt32();

            IList<ConfigurationWithBatches> configs = new List<ConfigurationWithBatches>();

            for (int index = 0; index < numOfConfigs; index++)
            {
                var config = ConfigWrapperForDamagedFile.ReadConfiguration(fileVersion, reader);

                // A null header abandons the whole device, and configurations already read for it
                // are not stored.
                if (null == config)
                {
                    return;
                }

                // Only raises the reported result. The configuration is still imported.
                if (this.IsPossibleDataLost(device, config.Configuration))
                {
                    _importFinishedState = ActivityResultState.PossibleDataLost;
                    _importFinishedInfo = ResultInfo.WarningHintsDataMayBeMissing;
                }

                configs.Add(config);
            }

            bool firstConfig = true;
            double progress = currentProgress;

            // The device record is created together with the first configuration, so firstConfig
            // must stay true only for the first iteration.
            foreach (var current in configs)
            {
                var config = this.StoreConfiguration(device, deviceNodeName, current, firstConfig);


                firstConfig = false;
                var configWrapper = new ConfigWrapperForDamagedFile(this.m_databaseService,m_archivService, device, config);

                // Each configuration gets an equal slice of the device's progress share. For
                // example, a share of 33 with 2 configurations gives 16.5 each.
                configWrapper.ReadData(reader, progress, (double)progressLength / numOfConfigs);

                progress += (double)progressLength / numOfConfigs;
                this.m_archivService.RaiseProgressEvent((int)progress);
            }

        }

        /// <summary>
        /// Returns the database's copy of the configuration where it can be found. If device
        /// creation fails or the configuration is not found on the new device, it logs an error and
        /// falls back to the object read from the file. The non-first path can return null, in
        /// which case StoreBatchesInDatabase does nothing.
        /// </summary>
        private IConfiguration StoreConfiguration(IDevice device, string deviceNodeName, ConfigurationWithBatches configWithBatches, bool isFirstConfiguration)
        {
            IConfiguration config;

            if (isFirstConfiguration)
            {
                var newlyCreatedDevice = StoreDeviceInDatabase(this.m_archivService.AccessControlService, this.m_databaseService, this.m_archivService, device, deviceNodeName, configWithBatches.Configuration, configWithBatches.ConfigurationName);
                if (null == newlyCreatedDevice)
                {
                    s_logger.Error("Could not create device: " + device.Name);
                    return configWithBatches.Configuration;
                }

                // Finds the stored configuration by the configuration type's own equality, because
                // the database copy is the one whose ids are needed for batches.
                var index = newlyCreatedDevice.Configurations.IndexOf(configWithBatches.Configuration);
                if (0 > index)
                {
                    s_logger.Error("Could not find configuration: " + configWithBatches.Configuration.Tag);
                    return configWithBatches.Configuration;
                }

                config = newlyCreatedDevice.Configurations[index];
            }
            else
            {
                config = StoreConfigurationInDatabase(this.m_databaseService, device, configWithBatches.Configuration, configWithBatches.ConfigurationName);
            }

            StoreBatchesInDatabase(config, configWithBatches.Batches);

            return config;
        }

        /// <summary>
        /// Creates the device only if it is new, passing its first configuration along, and returns
        /// the device as the database layer reports it. A null service, device, configuration or
        /// structural layer returns null.
        /// </summary>
        private static IDevice StoreDeviceInDatabase(IAccessControlService accessControlService, IDatabaseService databaseService, ArchivService archivService, IDevice device, string deviceName, IConfiguration configuration, string configurationName)
        {
            if (null == databaseService || null == device || null == configuration)
            {
                return null;
            }

            var structuralDBLayer = databaseService.StructuralDatabaseLayer;
            if (null == structuralDBLayer)
            {
                return null;
            }

            var deviceInfo = new DeviceInfo(device) { PlantNodeName = deviceName ?? string.Empty };
            var configInfo = new ConfigurationInfo(configuration) { PlantNodeName = configurationName ?? string.Empty };

            DeviceResult result = structuralDBLayer.CreateIfNewDevice(accessControlService, deviceInfo, configInfo);

            // An audit entry is written only when a device was actually created, not when an
            // existing one matched.
            if (CreateDeviceStatus.NewDeviceCreated == result.Status && null != archivService.AuditTrailService)
            {
                archivService.AuditTrailService.CreateAuditTrailEventForDevice(AuditTrailEventType.DeviceCreated, deviceInfo.PlantNodeName, result.NewlyCreatedPlantNode.DeviceOrConfigurationId);
            }

            // Administrators are skipped here. Any other role gets access rights granted for the
            // result.
            if (archivService.AccessControlService.UserRole != UserRoleType.Administrator)
            {
                archivService.GrantAccessRights(result, result.Device, s_logger);
            }

            if (null != result.Device)
            {
                // Copies the database id onto the in-memory device, which is later passed as the
                // parent to StoreConfigurationInDatabase.
                device.DatabaseId = result.Device.DatabaseId;
            }

            return result.Device;
        }

        /// <summary>
        /// Adds a further configuration under the parent device if it is new. It returns null when
        /// a service, an argument or the structural layer is missing.
        /// </summary>
        private static IConfiguration StoreConfigurationInDatabase(IDatabaseService databaseService, IDevice parentDevice, IConfiguration configuration, string configurationName)
        {
            if (null == databaseService || null == parentDevice || null == configuration)
            {
                return null;
            }

            var structuralDBLayer = databaseService.StructuralDatabaseLayer;
            if (null == structuralDBLayer)
            {
                return null;
            }

            var configInfo = new ConfigurationInfo(configuration) { PlantNodeName = configurationName ?? string.Empty };

            var newlyCreatedConfig = structuralDBLayer.CreateIfNewConfiguration(parentDevice, configInfo);
            return newlyCreatedConfig;
        }

        /// <summary>
        /// Batches are keyed by the setting read from the file. Each key is matched to the stored
        /// configuration's setting so that the stored setting's database id is used. Keys with no
        /// match are skipped silently.
        /// </summary>
        private void StoreBatchesInDatabase(IConfiguration databaseConfiguration, IDictionary<IBatchSetting, IList<IBatch>> batchesCollection)
        {
            if (null == databaseConfiguration || null == batchesCollection)
            {
                return;
            }

            var measurementDBLayer = this.m_databaseService.MeasurementDatabaseLayer;
            if (null == measurementDBLayer)
            {
                return;
            }

            try
            {
                foreach (var batchSetting in batchesCollection.Keys)
                {
                    var idx = databaseConfiguration.BatchSettings.IndexOf(batchSetting);
                    if (0 <= idx)
                    {
                        var databaseBatchSetting = databaseConfiguration.BatchSettings[idx];

                        foreach (var batch in batchesCollection[batchSetting])
                        {
                            measurementDBLayer.StoreIfNewBatch(databaseConfiguration.DatabaseId, databaseBatchSetting.DatabaseId, batch);
                        }
                    }
                }
            }
            catch (DatabaseException ex)
            {
                s_logger.Error(ex);
                throw;
            }
        }
 
        /// <summary>
        /// Reports whether importing this configuration may lose information. This is true for
        /// every range extender device, and for any configuration with a report type whose alarm
        /// statistic is active. Null arguments give false.
        /// </summary>
        public bool IsPossibleDataLost(IDevice device, IConfiguration configuration)
        {
            if (device == null || configuration == null)
            {
                return false;
            }

            switch (device.DeviceType)
            {
                case DeviceType.RangeExtender:
                    return true;
            }

            if (configuration.ReportTypes != null)
            {
                foreach (var reportType in configuration.ReportTypes)
                {
                    if (reportType.IsAlarmStatisticActiv)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion


        #region Fields

        /// <summary>
        /// Result state reported when the import finishes. Later assignments overwrite earlier
        /// ones, so the last device or configuration that set it wins.
        /// </summary>
        private ActivityResultState _importFinishedState;

        #endregion





        #region Fields

        /// <summary>
        /// Result info paired with _importFinishedState and overwritten together with it.
        /// </summary>
        private ResultInfo _importFinishedInfo;

        #endregion

        private static EventLogger s_logger = EventLogger.Instance;
    }
}
