/*
 * Exports the logged measurements of selected devices for a time window into one zip-backed binary
 * file. ExportToBinary keeps only devices whose stored checksum is valid and whose database range
 * overlaps the window, handles overwrite or append of the target file, and writes a header of file
 * version and device count. For each device, AddDeviceData writes the device record, its name and
 * its overlapping configurations, then hands each configuration's measurements to a ConfigWrapper
 * that also receives this exporter. The Canceled flag is set from outside and checked after every
 * device and configuration. Progress runs on a 0–100 scale split evenly over devices, then
 * configurations, and outcomes are reported through ArchivService events rather than return
 * values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.ArchivService.BinaryFile
{
    /// <summary>
    /// This class handles the export of measurements to the binary format.
    /// </summary>
    internal class BinaryFileExporter
    {
        //--- Begin Private Members -------------------------------

        private readonly EventLogger m_logger = EventLogger.Instance;

        /// <summary>
        /// Written first into the stream, so anything reading these files has to expect this
        /// version number.
        /// </summary>
        private const Int32 FileVersion = 4;

        /// <summary>
        /// Upper end of the progress scale; each device gets an equal share of it.
        /// </summary>
        private const Int32 ProgressBarMaxValue = 100;

        private readonly IDatabaseService m_databaseService;
        private readonly ArchivService m_archivService;
        private readonly ITopologyService m_topologyService;
        private readonly IAuditTrailService m_auditTrailService;
        /// <summary>
        /// Set through the Canceled property and polled between devices and configurations. Nothing
        /// in this class sets it back to false.
        /// </summary>
        private Boolean m_canceled;

        //--- End Private Members ---------------------------------

        //--- Begin Constructions and Destruction -----------------

        /// <summary>
        /// Default constructor.
        /// </summary>
        internal BinaryFileExporter(IDatabaseService databaseService, 
                                         ITopologyService topologyService, 
                                         ArchivService archivService, 
                                         IAuditTrailService auditTrailService)
        {
            m_databaseService = databaseService;
            m_topologyService = topologyService;
            m_archivService = archivService;
            m_auditTrailService = auditTrailService;
        }

        //--- End Constructions and Destruction -------------------

        //--- Begin Public Members --------------------------------

        public Boolean Canceled
        {
            get { return m_canceled; }
            set { m_canceled = value; }
        }

        /// <summary>
        /// Reports its outcome only through events raised on the archive service. Failure,
        /// cancellation and a declined overwrite all end the export early.
        /// </summary>
        public void ExportToBinary(IList<IDevice> devices, String fileName, String dirName, DateTime beginTimestamp, DateTime endTimestamp,
            MaxFileSizeTypes maxFileSize, FileExportMode fileExportMode)
        {
            // Without a database service no device range can be read, so the whole export ends
            // with an Error result.
            if (m_databaseService == null)
            {
                m_logger.Error("BinaryFileExporter.ExportToBinary: DatabaseService is null");
                m_archivService.RaiseActionCompleteEvent(ActivityResultState.Error, new Period(beginTimestamp, endTimestamp));
                return;
            }

            IStructuralDatabaseLayer databaseLayer = m_databaseService.StructuralDatabaseLayer;

            // filter all devices for export which contain measurements in the given period
            IList<IDevice> validDevices = new List<IDevice>();
            foreach (IDevice device in devices)
            {
                // if device is manipulated external, then state make only sense for the device as single object
                // - to avoid that device appears twice on the export list and is exported twice, a result is send
                bool isDeviceManipulated = IsDeviceManipulated(device.DatabaseId);
                // A device with an invalid stored checksum gets its own Error event with
                // DeviceManipulated and is left out. The export continues with the remaining
                // devices, so one call can raise several completion events.
                if (isDeviceManipulated)
                {
                    m_archivService.RaiseActionCompleteEvent(ActivityResultState.Error, ResultInfo.DeviceManipulated, new Period(beginTimestamp, endTimestamp));
                    continue;
                }
                
                // Devices with no stored range are skipped. For devices that support UTC, the
                // stored range is converted with UtcToDeviceTime before it is compared with the
                // requested window.
                var devicePeriod = databaseLayer.GetDeviceRange(device);
                if (devicePeriod != null)
                {
                    if (UtcConverter.DeviceSupportsUtc(device.DeviceType))
                    {
                        var utcConverter = new UtcConverter(device);
                        devicePeriod.StartTime = utcConverter.UtcToDeviceTime(devicePeriod.StartTime);
                        devicePeriod.StopTime = utcConverter.UtcToDeviceTime(devicePeriod.StopTime);
                    }
                    // Overlap test, inclusive at both ends. Example: a range of 10:00–12:00 and a
                    // window of 11:00–13:00 give 10:00 <= 13:00 and 12:00 >= 11:00, so the device
                    // is exported.
                    if (devicePeriod.StartTime <= endTimestamp && devicePeriod.StopTime >= beginTimestamp)
                    {
                        validDevices.Add(device);
                    }
                }
            }

            // alert and exit if all selected devices are not valid
            if (validDevices.Count == 0)
            {
                // Reached when no device survives the filter, including the case where every
                // device was rejected as manipulated.
                m_archivService.RaiseActionCompleteEvent(ActivityResultState.CompletedNothingDone, ResultInfo.AlreadyUpToDate, new Period(beginTimestamp, endTimestamp));
                return; ;
            }

            // create export data file
            String fullFileName = Path.Combine(dirName, fileName);
            // In Append mode an existing file is kept and extended. Otherwise the user is asked
            // first, and a refusal ends the export as Success without touching the file.
            if (File.Exists(fullFileName) && fileExportMode != FileExportMode.Append)
            {
                // raise override file event and break if user doesn't answers positive
                var result = m_archivService.RaiseOverrideFileEvent();
                if (!result)
                {
                    m_archivService.RaiseActionCompleteEvent(ActivityResultState.Success, new Period(beginTimestamp, endTimestamp));
                    return;
                }

                File.Delete(fullFileName);
            }

            // Maps the requested size limit onto the zip volume split size. A value not listed in
            // the switch stays Unlimited.
            var fileSize = ZipStreamVolumeSize.Unlimited;
            switch (maxFileSize)
            {
                case MaxFileSizeTypes.Unlimited:
                    fileSize = ZipStreamVolumeSize.Unlimited;
                    break;
                case MaxFileSizeTypes.Size650:
                    fileSize = ZipStreamVolumeSize.Split650MB;
                    break;
                case MaxFileSizeTypes.Size4700MB:
                    fileSize = ZipStreamVolumeSize.Split4700MB;
                    break;
            }

            // Only CreateNew and Append are mapped. Any other mode leaves the stream mode at None.
            var zipStreamMode = ZipStreamMode.None;
            switch (fileExportMode)
            {
                case FileExportMode.CreateNew:
                    zipStreamMode = ZipStreamMode.WriteOnly;
                    break;
                case FileExportMode.Append:
                    zipStreamMode = ZipStreamMode.WriteOnlyAppend;
                    break;
            }

            Boolean succeeded = false;
            using (var stream = new ZipStream(fullFileName, zipStreamMode, fileSize))
            {
                stream.WriteFileVersion(FileVersion);
                // The device count is written before any device data, so a reader knows how many
                // device blocks follow.
                stream.WriteDeviceNumber(validDevices.Count);

                // add device data to file
                using (var writer = new BinaryWriter(stream))
                {
                    // Accumulated progress. Example: with 4 devices each device adds 100 / 4 = 25,
                    // so progress reads 50 after the second device.
                    double currentProgress = 0;
                    // go through all valid devices
                    for (Int32 number = 0; number < validDevices.Count; number++)
                    {
                        // write logged measurments for a device
                        succeeded = AddDeviceData(writer, validDevices[number], beginTimestamp, endTimestamp, currentProgress, 
                            (double)ProgressBarMaxValue / validDevices.Count);
                        // A failed device stops the loop. It counts as a cancellation if the flag
                        // is set and as an error otherwise.
                        if (!succeeded)
                        {
                            if (m_canceled)
                            {
                                m_archivService.RaiseActionCompleteEvent(ActivityResultState.Success, ResultInfo.Canceled, new Period(beginTimestamp, endTimestamp));
                            }
                            else
                            {
                                m_archivService.RaiseActionCompleteEvent(ActivityResultState.Error, new Period(beginTimestamp, endTimestamp));
                            }
                            break;
                        }
                        // The flag is checked again after a successful device, so a cancel request
                        // during the last device still stops the export.
                        if (m_canceled)
                        {
                            m_archivService.RaiseActionCompleteEvent(ActivityResultState.Success, ResultInfo.Canceled, new Period(beginTimestamp, endTimestamp));
                            break;
                        }
                        currentProgress += (double)ProgressBarMaxValue / validDevices.Count;
                        m_archivService.RaiseProgressEvent((Int32)currentProgress);
                    }
                }
            }

            // The partial file is deleted only after the using blocks have disposed the writer and
            // the stream. A failed delete is logged and not reported further.
            if (!succeeded || m_canceled)
            {
                try
                {
                    File.Delete(fullFileName);
                }
                catch (Exception ex)
                {
                    m_logger.Exception("Cannot delete file " + fullFileName, ex);
                }
                return;
            }

            // The audit trail entry is created only on success, using the service held by the
            // archive service.
            var auditTrailService = m_archivService.AuditTrailService;
            if (auditTrailService != null)
            {
                auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.TransducerDataArchivedToBinary, fullFileName);
            }
            m_archivService.RaiseActionCompleteEvent(ActivityResultState.Success, new Period(beginTimestamp, endTimestamp));
        }

        //--- End Public Members ----------------------------------

        //--- Begin Private Members -------------------------------

        /// <summary>
        /// Adds data of a device to the a given <see cref="BinaryWriter"/>.
        /// </summary>
        private bool AddDeviceData(BinaryWriter writer, IDevice device, DateTime startTime, DateTime stopTime, double currentProgress, double progressLength)
        {
            // Returns false for null arguments, for a device without an overlapping configuration,
            // when a wrapper fails, or on cancellation. The caller treats any false as ending the
            // whole export.
            if (writer == null || device == null)
            {
                return false;
            }

            IStructuralDatabaseLayer databaseLayer = m_databaseService.StructuralDatabaseLayer;

            // filter out all configurations between start and stop time
            IList<IConfiguration> validConfigurations = new List<IConfiguration>();
            // Uses the same inclusive overlap test and UTC conversion as the device filter,
            // applied to each configuration's stored range.
            foreach (IConfiguration configuration in device.Configurations)
            {
                var configurationPeriod = databaseLayer.GetConfigurationRange(configuration);
                if (configurationPeriod != null)
                {
                    if (UtcConverter.DeviceSupportsUtc(device.DeviceType))
                    {
                        var utcConverter = new UtcConverter(device);
                        configurationPeriod.StartTime = utcConverter.UtcToDeviceTime(configurationPeriod.StartTime);
                        configurationPeriod.StopTime = utcConverter.UtcToDeviceTime(configurationPeriod.StopTime);
                    }
                    if (configurationPeriod.StartTime <= stopTime && configurationPeriod.StopTime >= startTime)
                    {
                        validConfigurations.Add(configuration);
                    }
                }
            }
            // If no configuration overlaps the window, nothing is written for this device, even
            // though the device passed the device-level filter.
            if (validConfigurations.Count == 0)
            {
                m_logger.Error("BinaryFileExporter.AddDeviceData: No configuration for export available.");
                return false;
            }

            // store data in stream
            device.WriteBinaryData(writer);

            String workingUnitName = DeviceNodeName(device);
            writer.Write(workingUnitName);

            writer.Write(validConfigurations.Count);
            // All configuration headers come before any measurement data, so a reader knows every
            // configuration of the device before the data blocks follow.
            for (Int32 numberOfConfigurations = 0; numberOfConfigurations < validConfigurations.Count; ++numberOfConfigurations)
            {
                IConfiguration configuration = validConfigurations[numberOfConfigurations];
                String configurationName = ConfigurationName(configuration);
                ConfigWrapper.WriteConfiguration(m_databaseService, writer, configuration, configurationName);
            }

            // Splits the device's progress share evenly. Example: a share of 25 with 2
            // configurations gives each wrapper 12.5, starting at the current progress.
            for (Int32 number = 0; number < validConfigurations.Count; ++number)
            {
                var wrapper = new ConfigWrapper(this, m_databaseService, m_archivService, device, validConfigurations[number],
                    startTime, stopTime);
                var succeeded = wrapper.WriteData(writer, currentProgress, progressLength / validConfigurations.Count);
                if (!succeeded)
                {
                    return false;
                }
                // Checked after each configuration, so cancellation ends the device without
                // writing the remaining configurations.
                if (m_canceled)
                {
                    return false;
                }
                currentProgress += progressLength / validConfigurations.Count;
                m_archivService.RaiseProgressEvent((Int32)currentProgress);
            }
            return true;
        }

        /// <summary>
        /// Gets the device name written to the data base.
        /// </summary>
        private String DeviceNodeName(IDevice device)
        {
            // Name lookup order: the topology node's name, then the first configuration's tag,
            // then the device's own name.
            IPlantNode deviceNode = m_topologyService.GetDeviceNode(device);
            if (deviceNode == null)
            {
                if (device.Configurations.Count > 0)
                {
                    // if no working unit is available use the first configurations tag from file
                    return device.Configurations[0].Tag;
                }
                return device.Name;
            }
            
            return deviceNode.Name;
        }

        /// <summary>
        /// Gets the configuration name written to the data base.
        /// </summary>
        private String ConfigurationName(IConfiguration configuration)
        {
            // Uses the configuration's tag when the topology has no node for this configuration.
            IPlantNode configurationNode = m_topologyService.GetConfigurationNode(configuration);
            if (configurationNode == null)
            {
                return configuration.Tag;
            }

            return configurationNode.Name;
        }

        /// <summary>
        /// Checks if a device is externally manipulated or not.
        /// </summary>
        /// <param name="deviceDatabaseId">Database id of the device.</param>
        /// <returns>True if it is externally edited, false otherwise.</returns>
        private Boolean IsDeviceManipulated(Int64 deviceDatabaseId)
        {
            // When no database layer is available, the device is treated as not manipulated and
            // stays in the export.
            if (!m_databaseService.IsDatabaseLayerAvailable)
            {
                return false;
            }
            // A device counts as manipulated when its stored record fails the checksum check.
            var result = m_databaseService.StructuralDatabaseLayer.GetDevice(deviceDatabaseId);

            // check if device checksum is valid
            if (!result.IsChecksumValid)
            {
                return true;
            }

            return false;
        }

        //--- End Private Members ---------------------------------
    }
}
