/*
 * Exports every device found in the plant topology as a zip archive of binary-serialized device
 * settings, and imports either that archive or a single serialized setting back into the database.
 * Export walks the topology tree from the root, builds one DeviceSetting per device node and
 * writes each one as its own zip entry. Import chooses its path by file name: the archive name
 * leads to per-entry extraction, and any other name is read as one serialized setting. Each
 * imported setting is matched against database devices by serial number, type and subtype; a match
 * is reported as existing unless this same import added it, and otherwise DeviceCreator adds the
 * device and the ImportState records it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using ComponentAce.Compression.Archiver;
using ComponentAce.Compression.ZipForge;
using Jalvirio.Fdm.Common.ArchivService.Settings.Binaries;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Shared.Logging;
using Jalvirio.Fdm.Common.Resources.Import;

namespace Jalvirio.Fdm.Common.ArchivService.Settings.Files
{
    public class DeviceSettingsFile : ISettingsFile
    {
        private readonly IDatabaseService _databaseService;
        private readonly ITopologyService _topologyService;
        private readonly EventLogger _logger = EventLogger.Instance;
        /// <summary>
        /// Built in the constructor from the database, access control and audit services, and used
        /// for adding devices on import; export uses the static DeviceCreator.CreateExportSetting
        /// instead.
        /// </summary>
        private readonly DeviceCreator _deviceCreator;

        public DeviceSettingsFile(IDatabaseService databaseService, ITopologyService topologyService, IAccessControlService accessControlService, IAuditTrailService auditTrailService)
            
        {
      
            _databaseService = databaseService;
            _topologyService = topologyService;
            _deviceCreator = new DeviceCreator(databaseService, accessControlService, auditTrailService);
          }

        public string FileName
        {
            get { return "Devices.zip.settings"; }
        }

        public SettingsCategory Category
        {
            get { return SettingsCategory.Devices; }
        }

        public bool CanExport
        {
            get { return true; }
        }

        /// <summary>
        /// Returns a MemoryStream holding the whole archive, rewound to position 0; it is not
        /// disposed here, so the caller must dispose it.
        /// </summary>
        public Stream CreateExportStream(ExportSettingsOptions options)
        {
            var deviceSettings = GetAllDeviceSettings(options);

            var stream = new MemoryStream(); 
            using (var zipArchive = new ZipForge()) 
            { 
                zipArchive.CompressionLevel = CompressionLevel.Normal; 
                // Opened with true here to write a new archive into the empty memory stream, and
                // with false on import, where an existing archive is read.
                zipArchive.OpenArchive(stream, true); 

                // The counter is 1 for the first entry, so entry names stay distinct even when two
                // devices share a node name, e.g. "Pump_1.settings" and "Pump_2.settings".
                var i = 0; 
                foreach (var deviceSetting in deviceSettings) 
                { 
                    ++i; 

                    using (var deviceStream = CreateStream(deviceSetting)) 
                    { 
                        var deviceName = string.Format(CultureInfo.InvariantCulture, "{0}_{1}.settings", deviceSetting.PlantNodeName, i); 
                        var fileName = CreateValidFileName(deviceName); 
                        zipArchive.AddFromStream(fileName, deviceStream); 
                    } 
                } 
                // The archive is closed before the stream is rewound; without the seek the caller
                // would start reading at the end and get no bytes.
                zipArchive.CloseArchive(); 
            }

            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }

        /// <summary>
        /// Accepts the archive by its name (case-insensitive) or any stream that deserializes to a
        /// DeviceSetting; any exception from reading or casting makes the answer false.
        /// </summary>
        public bool CanImport(string fileName, Stream stream)
        {
            try
            {
                return String.Equals(FileName, fileName, StringComparison.OrdinalIgnoreCase) || CreateFromStream(stream) != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// For the archive there is one result per entry; for a single file the list is empty when
        /// ImportSingleFile returns null. Exceptions from a single file are not caught here, while
        /// the archive path catches them per entry.
        /// </summary>
        public IList<SettingsProgressResult> ImportFromStream(string fileName, Stream stream, ImportState importState)
        {
            var result = new List<SettingsProgressResult>();

            if (String.Equals(FileName, fileName, StringComparison.OrdinalIgnoreCase))
            {
                var settingsProgressResults = ImportZipFile(stream, importState);
                result.AddRange(settingsProgressResults);
            }
            else
            {
                var settingsProgressResult = ImportSingleFile(fileName, stream, importState);
                if (settingsProgressResult != null)
                {
                    result.Add(settingsProgressResult);
                }
            }

            return result;
        }

        public IEnumerable<string> GetHostNames(string fileName, Stream stream)
        {
            return Enumerable.Empty<string>();
        }

        private IList<DeviceSetting> GetAllDeviceSettings(ExportSettingsOptions options)
        {
            return GetAllDeviceSettings(_topologyService.RootNode, options);
        }

        /// <summary>
        /// Depth-first search: a device node whose device is found yields only its own setting and
        /// its children are not visited; a device node without a device falls through, and its
        /// children are searched like those of any other node. A null options.DeviceSettings is
        /// replaced by a default CustomDeviceExportSettings.
        /// </summary>
        private IList<DeviceSetting> GetAllDeviceSettings(IPlantNode plantNode, ExportSettingsOptions options)
        {
            var result = new List<DeviceSetting>();

            if (plantNode.PlantNodeType == PlantNodeType.Device)
            {
                var device = _topologyService.GetDevice(plantNode);
                if (device != null)
                {
                    var deviceSetting = DeviceCreator.CreateExportSetting(device, plantNode.Name, options.DeviceSettings ?? new CustomDeviceExportSettings() );

                    result.Add(deviceSetting);

                    return result;
                }
            }

            foreach (var child in plantNode.Children)
            {
                var childSettings = GetAllDeviceSettings(child, options);
                result.AddRange(childSettings);
            }

            return result;
        }

        /// <summary>
        /// The returned MemoryStream is rewound so the zip archive reads it from the start;
        /// CreateExportStream disposes it after adding the entry.
        /// </summary>
        private Stream CreateStream(DeviceSetting deviceSetting)
        {
            var formatter = new BinaryFormatter();

            var deviceStream = new MemoryStream();
            formatter.Serialize(deviceStream, deviceSetting);
            deviceStream.Seek(0, SeekOrigin.Begin);
            return deviceStream;
        }

        /// <summary>
        /// The cast throws when the deserialized object is not a DeviceSetting, and CanImport and
        /// ImportZipFile rely on that exception to reject such content.
        /// </summary>
        private DeviceSetting CreateFromStream(Stream stream)
        {
            var formatter = new BinaryFormatter
                {
                    Binder = new DeserializationBinder(),
                    AssemblyFormat = FormatterAssemblyStyle.Simple
                };
            var deviceSetting = (DeviceSetting)formatter.Deserialize(stream);
            return deviceSetting;
        }

        /// <summary>
        /// Each character from Path.GetInvalidFileNameChars becomes an underscore, e.g.
        /// "Hall/Pump_1.settings" becomes "Hall_Pump_1.settings".
        /// </summary>
        private string CreateValidFileName(string name)
        {
            foreach(var invalidFileNameChar in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(invalidFileNameChar, '_');
            }

            return name;
        }

        /// <summary>
        /// Each entry is extracted into its own memory stream and imported; a failing entry is
        /// logged and reported as an Error result, and the remaining entries are still processed.
        /// </summary>
        private IList<SettingsProgressResult> ImportZipFile(Stream stream, ImportState importState)
        {
            var result = new List<SettingsProgressResult>();

            using (var zipArchive = new ZipForge())
            {
                zipArchive.OpenArchive(stream, false);
                foreach (ArchiveItem archiveItem in zipArchive)
                {
                    try
                    {
                        using (var memoryStream = new MemoryStream())
                        {
                            zipArchive.ExtractToStream(archiveItem.FullName, memoryStream);
                            // Extraction leaves the position at the end, so the stream is rewound
                            // before deserializing.
                            memoryStream.Seek(0, SeekOrigin.Begin);

                            // Results are labelled with the entry's FileName, while extraction
                            // above uses its FullName.
                            var settingsProgressResult = ImportSingleFile(archiveItem.FileName,
                                                                          memoryStream,
                                                                          importState);
                            if (settingsProgressResult != null)
                            {
                                result.Add(settingsProgressResult);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex, "Import of device settings file failed. File name: " + archiveItem.FileName);
                        var message = string.Format(CultureInfo.InvariantCulture, Resources.Import.Resources.ImportSettings_CannotImportFileWithError, archiveItem.FileName, ex.Message);
                        result.Add(new SettingsProgressResult(SettingsResult.Error, Category, message, archiveItem.FileName));
                    }
                }
                zipArchive.CloseArchive();
            }

            return result;
        }

        /// <summary>
        /// The conflict check runs before creation, so a device already in the database is never
        /// created a second time.
        /// </summary>
        private SettingsProgressResult ImportSingleFile(string fileName, Stream stream, ImportState importState)
        {
            var deviceSetting = CreateFromStream(stream);
            DeviceSetting conflictingDevice;
            if (TryGetConflictingDevice(deviceSetting, out conflictingDevice))
            {
                return HandleConflictingDevice(fileName, conflictingDevice, importState);
            }

            return AddDevice(deviceSetting, fileName, importState);
        }

        /// <summary>
        /// The first database device whose serial number, device type and subtype all equal the
        /// imported one counts as the conflict. It is returned as a new DeviceSetting named after
        /// its topology node, or after the device's own name when no node is found.
        /// </summary>
        private bool TryGetConflictingDevice(DeviceSetting setting, out DeviceSetting conflict)
        {
            var deviceInSetting = setting.Device;

            var deviceInDatabase =
                Enumerable.FirstOrDefault<IDevice>(_databaseService.StructuralDatabaseLayer.GetAllDevices().Results,
                                      d => d.SerialNumber == deviceInSetting.SerialNumber
                                        && d.DeviceType == deviceInSetting.DeviceType
                                        && d.Subtype == deviceInSetting.Subtype);

            if (deviceInDatabase != null)
            {
                var nodeOfImportedDevice = _topologyService.GetDeviceNode(deviceInDatabase);
                var name = nodeOfImportedDevice != null ? nodeOfImportedDevice.Name : deviceInDatabase.Name;

                conflict = new DeviceSetting(deviceInDatabase, name, DeviceChanges.None);
                return true;
            }

            conflict = null;
            return false;
        }

        /// <summary>
        /// Returns null when the device is in state.NewlyImportedDevices, i.e. added earlier in
        /// this same import. For example, when an archive holds the same device twice, the first
        /// entry adds it and the second finds it in the database but yields no "already exists"
        /// result.
        /// </summary>
        private SettingsProgressResult HandleConflictingDevice(string fileName, DeviceSetting setting, ImportState state)
        {
            var alreadyImportedDevice = Enumerable.Any<DeviceSetting>(state.NewlyImportedDevices,
                                    d => d.Device.SerialNumber == setting.Device.SerialNumber
                                      && d.Device.DeviceType == setting.Device.DeviceType
                                      && d.Device.Subtype == setting.Device.Subtype);
            if (!alreadyImportedDevice)
            {
                var msg = String.Format(CultureInfo.InvariantCulture, Resources.Import.Resources.ImportSettings_DeviceAlreadyExists, setting.PlantNodeName);
                var result = new SettingsProgressResult(SettingsResult.Exists, Category, msg, fileName);
                return result;
            }
            return null;
        }

        /// <summary>
        /// On success the setting is recorded in the import state, so later duplicates in this run
        /// are not reported as existing, and the topology is refreshed before the next entry's
        /// conflict lookup. Any other status returns null and produces no result.
        /// </summary>
        private SettingsProgressResult AddDevice(DeviceSetting setting, string fileName, ImportState importState)
        {
            var result = _deviceCreator.CreateDevice(setting, null);
            if (result.Status == CreateDeviceStatus.Success)
            {
                importState.NewlyImportedDevices.Add(setting);
                _topologyService.Refresh();

                var msg = string.Format(CultureInfo.InvariantCulture, Resources.Import.Resources.ImportSettings_DeviceImportSuccessful, result.NewlyCreatedPlantNode.Name);
                return new SettingsProgressResult(SettingsResult.Success, SettingsCategory.Devices, msg, fileName);
            }
            return null;
        }
    }
}
