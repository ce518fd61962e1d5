/*
 * Imports a zipped binary archive into the database, reporting progress and a final result through
 * the archive service. ImportFromBinary checks the file version, reads the device count and hands
 * each device to GetDeviceData. GetDeviceData reads the device header, applies the license and
 * whitelist checks, and dispatches to a reader for that file version. From version 2 on, all
 * configurations of a device are read first and then stored in order: the first creates the device
 * together with its configuration, later ones are added to it, and each configuration's batches
 * are stored under its matching batch settings. The skip result fields are written only when a
 * device is rejected, and they are reported once, in the completion event at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Jalvirio.Fdm.Common.ArchivService.BinaryFile.ImporterFileVersion1;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Devices;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.ArchivService.BinaryFile
{
    /// <summary>
    /// This class handles the import of binary data into the database.
    /// </summary>
    internal class BinaryFileImporter
    {
        //--- Begin Private Members -------------------------------
        private static EventLogger s_logger = EventLogger.Instance;

        /// <summary>
        /// Highest file format version this importer can read; files with a greater version are
        /// rejected, while any lower version is accepted.
        /// </summary>
        private const int FileVersion = 4;

        /// <summary>
        /// Progress runs from 0 to 100; this range is divided evenly among the devices and then
        /// among each device's configurations.
        /// </summary>
        private const int ProgressBarMaxValue = 100;

        private readonly IDatabaseService m_databaseService;
        private readonly ITopologyService m_topologyService;
        private readonly ArchivService m_archivService;
        private readonly LicenseType _currentLicense;
        /// <summary>
        /// These two fields are set only when a device is skipped, so a later skip overwrites an
        /// earlier one, and an import with no skips reports the default values of both enums.
        /// </summary>
        private ActivityResultState _importFinishedState;
        private ResultInfo _importFinishedInfo;

        //--- End Private Members ---------------------------------

        //--- Begin Constructions and Destruction -----------------

        /// <summary>
        /// Default constructor.
        /// </summary>
        internal BinaryFileImporter(IDatabaseService databaseService, ITopologyService topologyService, ArchivService archivService,
            LicenseType currentLicense)
        {
            m_databaseService = databaseService;
            m_topologyService = topologyService;
            m_archivService = archivService;
            _currentLicense = currentLicense;
        }

        //--- End Constructions and Destruction -------------------

        //--- Begin Public Members --------------------------------

        public void ImportFromBinary(String fullFileName)
        {
            // Without a database or archive service, nothing is read and no completion event is
            // raised.
            if (m_databaseService == null || m_archivService == null)
            {
                return;
            }

            using (var stream = new ZipStream(fullFileName, ZipStreamMode.ReadOnly))
            {
                int fileVersion = stream.ReadFileVersion();
                // A file written in a newer format aborts the import with IncompatibleVersionFile
                // before any device is read.
                if (Int32.Parse(FileVersion.ToString()) < fileVersion)
                {
                    m_archivService.RaiseActionCompleteEvent(ActivityResultState.Error, ResultInfo.IncompatibleVersionFile, null);
                    return;
                }

                // The count is held as a float so that the per-device share stays fractional; with
                // 4 devices each share is 25, offsets 0, 25, 50 and 75 are passed on, and 25, 50,
                // 75 and 100 are reported.
                float deviceCount = stream.ReadDeviceNumber();
                // The reader continues on the zip stream from where the version and device count
                // were read, so the devices must be consumed strictly in file order.
                using (System.IO.BinaryReader reader = new System.IO.BinaryReader(stream))
                {
                    float currentProgress = 0;
                    for (int number = 0; number < deviceCount; number++)
                    {
                        // Each device receives its start offset and its share of the progress
                        // range, which it splits further among its configurations.
                        GetDeviceData(fileVersion, reader, (int)currentProgress, (int)(ProgressBarMaxValue / deviceCount));
                        currentProgress += ProgressBarMaxValue / deviceCount;
                        m_archivService.RaiseProgressEvent((int)currentProgress);
                    }
                }
            }

            // update the works tree after importing
            m_topologyService.Refresh();

            IAuditTrailService auditTrailService = m_archivService.AuditTrailService;
            if (auditTrailService != null)
            {
                // get the file name without the directory
                String fileName = String.Empty;
                // Path.GetFileName throws ArgumentException for paths with invalid characters; in
                // that case the audit event is written with an empty file name.
                try
                {
                    fileName = Path.GetFileName(fullFileName);
                }
                catch (ArgumentException)
                {
                }
                auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.TransducerDataArchivedFromBinary, fileName);
            }
            // The completion event is reached only if no exception escapes the loop above.
            m_archivService.RaiseActionCompleteEvent(_importFinishedState, _importFinishedInfo, null);
        }

        //--- End Public Members ----------------------------------

        //--- Begin Private Members -------------------------------
        /// <summary>
        /// Gets data of a device from the given <see cref="BinaryReader"/> and stores it in the database.
        /// </summary>
        private void GetDeviceData(int fileVersion, BinaryReader reader, int currentProgress, int progressLength)
        {
            IDevice device = new Device();
            // Only the device header is read here; its device type and manufacturer decide whether
            // the rest of its data is imported.
            device.ReadBinaryData(reader);

            var deviceAccessLevelForSelectedDevices = DeviceLicenseInfo.DeviceAccessLevel(_currentLicense, device.DeviceType);
            // If the license grants no access to this device type, the device is skipped with
            // CompletedSkippedSomeInputs, and the loop in ImportFromBinary moves on to the next
            // device.
            if(deviceAccessLevelForSelectedDevices == AccessLevel.None)
            {
                _importFinishedState = ActivityResultState.CompletedSkippedSomeInputs;
                _importFinishedInfo = ResultInfo.MissingLicenseForDeviceType;
                return;
            }

            // A device missing from the whitelist records an Error result, but the import still
            // continues with the next device.
            if(!DeviceLicenseInfo.IsDeviceSupportedByWhitelist(device.DeviceType, device.ManufacturerIdent))
            {
                _importFinishedState = ActivityResultState.Error;
                _importFinishedInfo = ResultInfo.DeviceTypeCanNotBeProcessed;
                return;
            }

            // Version 1 files are handled in a single pass by the deprecated wrapper; version 2
            // and above use the two-pass path below.
            if (fileVersion < 2)
            {
                ImportFileVersion1(device, reader, currentProgress, progressLength);
            }
            else if (fileVersion >= 2)
            {
                ImportFileVersion2OrHigher(fileVersion, device, reader, currentProgress, progressLength);
            }
        }

        private void ImportFileVersion1(IDevice device, BinaryReader reader, int currentProgress, int progressLength)
        {
            // Integer division splits the share: with a share of 25 and 3 configurations, each
            // gets 8, so progress rises by only 24 here. With zero configurations the loop body
            // never runs, so no division by zero occurs.
            Int32 configurationNumber = reader.ReadInt32();
            for (Int32 number = 0; number < configurationNumber; ++number)
            {
                var deviceWrapper = new ConfigWrapperDeprecated(m_databaseService, m_archivService, device);
                deviceWrapper.ReadData(reader, currentProgress, progressLength / configurationNumber);
                currentProgress += progressLength / configurationNumber;
                m_archivService.RaiseProgressEvent(currentProgress);
            }   
        }

        private void ImportFileVersion2OrHigher(int fileVersion, IDevice device, BinaryReader reader, int currentProgress, int progressLength)
        {
            // Version 2 layout: device node name, configuration count, every configuration header
            // with its batches, and then the per-configuration data read by
            // ConfigWrapper.ReadData.
            String deviceNodeName = reader.ReadString();

            var configurationCollection = new List<ConfigurationWithBatches>();
            var configurationNumber = reader.ReadInt32();
            for (var i = 0; i < configurationNumber; i++)
            {
                // collect data from all configurations to create created/modified event table correctly
                var configWithbatches = ConfigWrapper.ReadConfiguration(fileVersion, reader);
                // A configuration that cannot be read stops this device completely; any
                // configurations already read are discarded and nothing is stored.
                if (configWithbatches == null)
                {
                    return;
                }
                configurationCollection.Add(configWithbatches);
            }
            
            bool isFirstConfiguration = true; // the device must be created with the first configuration
            // A double is used so that shares are not truncated; with a share of 25 and 3
            // configurations, each one advances progress by about 8.33.
            double progress = currentProgress;
            foreach (ConfigurationWithBatches item in configurationCollection)
            {
                // store configuration data in the database and proceed import
                IConfiguration configuration = StoreConfiguration(device, deviceNodeName, item, isFirstConfiguration);
                isFirstConfiguration = false;

                // proceed import
                ConfigWrapper configWrapper = new ConfigWrapper(m_databaseService, m_archivService, device, configuration);
                // ReadData reads the remaining data of the configurations in the same order their
                // headers were read, continuing after the last header.
                configWrapper.ReadData(reader, progress, ((double)progressLength / (double)configurationNumber));

                progress += ((double)progressLength / (double)configurationNumber);
                m_archivService.RaiseProgressEvent((int)progress);   
            }
        }

        /// <summary>
        /// Writes device and configurations to database if they don't already exists.
        /// </summary>
        private IConfiguration StoreConfiguration(IDevice device, String deviceNodeName, ConfigurationWithBatches configWithBatches,
            bool isFirstConfiguration)
        {
            IConfiguration dbStoredConfiguration;
            // The first configuration creates the device, and the stored copy is then looked up so
            // that its database ids are available for the batches. On either failure, the
            // in-memory configuration is returned and its batches are not stored.
            if (isFirstConfiguration)
            {
                var storedDevice = StoreDeviceInDatabase(m_archivService.AccessControlService, m_databaseService, m_archivService, device, deviceNodeName,
                    configWithBatches.Configuration, configWithBatches.ConfigurationName);
                
                // check for null
                if (storedDevice == null)
                {
                    s_logger.Error("Could not create device: " + device.Name);
                    return configWithBatches.Configuration;
                }

                // IndexOf relies on the configuration's equality to find its stored counterpart in
                // the device returned from the database.
                int index = storedDevice.Configurations.IndexOf(configWithBatches.Configuration);
                
                // check for valid index
                if (index < 0)
                {
                    s_logger.Error("Could not find configuration: " + configWithBatches.Configuration.Tag);
                    return configWithBatches.Configuration;
                }

                dbStoredConfiguration = storedDevice.Configurations[index];
            }
            else
            {
                // Later configurations are attached to the device whose DatabaseId was set while
                // storing the first one; a null result makes StoreBatchesInDatabase store nothing.
                dbStoredConfiguration = StoreConfigurationInDatabase(m_databaseService, device, configWithBatches.Configuration,
                    configWithBatches.ConfigurationName);
            }

            // store batches in data base
            StoreBatchesInDatabase(dbStoredConfiguration, configWithBatches.Batches);

            return dbStoredConfiguration;
        }

        private static IDevice StoreDeviceInDatabase(IAccessControlService accessControlService, IDatabaseService databaseService, ArchivService archivService, 
            IDevice device, String deviceName, IConfiguration configuration, String configurationName)
        {
            // Null is returned when an input is missing; StoreConfiguration logs this and stores
            // no batches.
            if (databaseService == null || device == null || configuration == null)
            {
                return null;
            }

            IStructuralDatabaseLayer databaseLayer = databaseService.StructuralDatabaseLayer;
            if (databaseLayer == null)
            {
                return null;
            }

            // create device with work unit from database
            var deviceInfo = new DeviceInfo(device) { PlantNodeName = deviceName ?? String.Empty };
            // check if device can only appear 1 times (hart and electroninc rosemount devices can appear multible times)
            // only the first device has to be checked cause the other do not have new device informations
            var multibleIdentDevices = databaseLayer.GetDevices(deviceInfo);
            // When more than one device already matches this device's identity, creation of a new
            // device is forced instead of resolving to one of the existing matches.
            if (multibleIdentDevices != null && multibleIdentDevices.Results.Count > 1)
            {
                deviceInfo.ResolveDuplicateDeviceConflict = DuplicateDeviceBehavior.CreateDevice;
            }

            /*
             * all informations for the configuration of the device are important because the default load profiles
             * have to become create
             */
            var configurationInfo = new ConfigurationInfo(configuration) { PlantNodeName = configurationName ?? String.Empty };

            // The device is created together with its first configuration; the audit event is
            // written only when a new device was actually created.
            var deviceResult = databaseLayer.CreateIfNewDevice(accessControlService, deviceInfo, configurationInfo);
            if (CreateDeviceStatus.Created == deviceResult.Status && archivService.AuditTrailService != null)
            {
                archivService.AuditTrailService.CreateAuditTrailEventForDevice(
                    AuditTrailEventType.CompletedCommissioningAutoCreatedStructure, deviceInfo.PlantNodeName, deviceResult.NewlyCreatedPlantNode.DeviceOrConfigurationId);
            }
            // Access rights on the result are granted for every user role except the operator
            // account.
            if (archivService.AccessControlService.UserRole != UserRoleType.OperatorAccount)
            {
                archivService.GrantAccessRights(deviceResult, deviceResult.Device, s_logger);
            }
            if (deviceResult.Device != null)
            {
                // The database id is copied back onto the in-memory device, so that later
                // configurations of this device attach to the stored device.
                device.DatabaseId = deviceResult.Device.DatabaseId;
            }
            return deviceResult.Device;
        }

        private static IConfiguration StoreConfigurationInDatabase(IDatabaseService databaseService, IDevice parentDevice, IConfiguration configuration, String configurationName)
        {
            if (databaseService == null || parentDevice == null || configuration == null)
            {
                return null;
            }

            IStructuralDatabaseLayer databaseLayer = databaseService.StructuralDatabaseLayer;
            if (databaseLayer == null)
            {
                return null;
            }

            // create working unit from database and profile database
            var configurationInfo = new ConfigurationInfo(configuration) { PlantNodeName = configurationName ?? String.Empty };

            // CreateIfNewConfiguration returns the configuration that is stored under the parent
            // device.
            var dbStoredConfiguration = databaseLayer.CreateIfNewConfiguration(parentDevice, configurationInfo);

            return dbStoredConfiguration;
        }

        private void StoreBatchesInDatabase(IConfiguration databaseConfiguration, IDictionary<IBatchSetting, IList<IBatch>> batchesCollection)
        {
            if (databaseConfiguration == null || batchesCollection == null)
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
                // Batch settings from the file are matched to the stored configuration's settings
                // by equality; a setting with no match is skipped silently, along with all of its
                // batches.
                foreach (IBatchSetting existingBatchSetting in batchesCollection.Keys)
                {
                    var index = databaseConfiguration.BatchSettings.IndexOf(existingBatchSetting);
                    if (index >= 0)
                    {
                        var batchSetting = databaseConfiguration.BatchSettings[index];
                        foreach (IBatch existing in batchesCollection[existingBatchSetting])
                        {
                            // Batches are stored under the database ids of the stored
                            // configuration and batch setting, not under those of the objects read
                            // from the file.
                            measurementDatabaseLayer.StoreIfNewBatch(databaseConfiguration.DatabaseId, batchSetting.DatabaseId, existing);
                        }
                    }
                    
                }
            }
            catch (DatabaseException e)
            {
                // The error is logged and rethrown, so it escapes ImportFromBinary; no completion
                // event is raised and no further devices are imported.
                s_logger.Error(e);
                throw;
            }
        }
        //--- End Private Members ---------------------------------
    }
}
