using System;
using Jalvirio.Fdm.Common.ArchivService.Settings.Binaries;
using Jalvirio.Fdm.Common.BusinessEntities.Devices;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.ArchivService
{
    internal class DeviceCreator
    {
        private readonly IDatabaseService _databaseService;
        private readonly IAccessControlService _accessControlService;
        private readonly IAuditTrailService _auditTrailService;

        public DeviceCreator(IDatabaseService databaseService, IAccessControlService accessControlService, IAuditTrailService auditTrailService)
        {
            _databaseService = databaseService;
            _accessControlService = accessControlService;
            _auditTrailService = auditTrailService;
        }

        public static DeviceSetting CreateExportSetting(IDevice device, string plantNodeName, CustomDeviceExportSettings exportSettings)
        {
            DeviceChanges deviceChanges = DeviceChanges.None;
            string deviceNewName = plantNodeName;

            // If there are export settings for this device, apply them
            if (exportSettings.ExistSetting(device))
            {
                DeviceExportSetting setting = exportSettings.GetSetting(device);

                // Apply serial number change
                if (setting.IsSerialNumberChanged)
                {
                    device.SerialNumber = setting.SerialNumber;
                    deviceChanges = deviceChanges | DeviceChanges.SerialNumberChanged;
                }

                // Apply online settings changes
                if (setting.IsOnlineSettingChanged)
                {
                    device.CommunicationSetting = setting.OnlineSetting;
                    deviceChanges = deviceChanges | DeviceChanges.CommunicationSettingsChanged;
                }

                // Check if the online settings are CDI a data block must not be passed to Device Designer, so it is deleted.
                if (deviceChanges != DeviceChanges.None && device.CommunicationSetting != null && DeviceCommunicationInfo.IsCdiCommunicationType(device.CommunicationSetting.CommunicationType))
                {
                    device.CommunicationSetting.DataBlock = string.Empty;
                }

                // Apply name change.
                if (!string.IsNullOrEmpty(setting.Name) && !string.Equals(setting.Name, plantNodeName))
                {
                    deviceNewName = setting.Name;
                    deviceChanges = deviceChanges | DeviceChanges.NameChanged;
                }
            }

            // Crate export setting for device
            return new DeviceSetting(device, deviceNewName, deviceChanges);
        }

        /// <summary>
        /// Creates the configuration for the already existing device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="configurationSetting">The configuration setting.</param>
        /// <returns>Created configuration.</returns>
        public IConfiguration CreateConfiguration(IDevice device, ConfigurationSetting configurationSetting)
        {
            // Create a configuration in DB and create the BE-Objects for it.
            var configurationInfo = new ConfigurationInfo(configurationSetting.Configuration)
            {
                PlantNodeName = configurationSetting.PlantNodeName
            };

            var newlyCreated = _databaseService.StructuralDatabaseLayer.CreateIfNewConfiguration(device, configurationInfo);
            return newlyCreated;
        }

        /// <summary>
        /// Creates the device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="configurationSetting">The configuration setting.</param>
        /// <returns>Create device result.</returns>
        public DeviceResult CreateDevice(DeviceSetting device, ConfigurationSetting configurationSetting = null)
        {
            var importingDevice = new DeviceInfo(device.Device) { PlantNodeName = device.PlantNodeName };

            ConfigurationInfo configurationInfo = null;
            if (configurationSetting != null)
            {
                configurationInfo = new ConfigurationInfo(configurationSetting.Configuration) { PlantNodeName = configurationSetting.PlantNodeName };
            }

            // When creating the device now, always also create the channels (in case there is a configuration as well, this is done anyway, but otherwise we need it)
            if (configurationInfo != null)
            {
                return InternalCreateDevice(importingDevice, configurationInfo);
            }

            // In case the device is imported without a configuration, create a dummy configuration and remove it afterwards
            var configuration = new ConfigurationInfo
            {
                Tag = "DUMMY",
                ConfigNumber = -1,
                PlantNodeName = string.Empty
            };

            DeviceResult result = InternalCreateDevice(importingDevice, configuration);
            if (result.Device != null)
            {
                var dummyConfiguration = Common.BusinessEntities.Linq.Enumerable.FirstOrDefault<IConfiguration>(result.Device.Configurations, c => c.Tag == "DUMMY" && c.Number == -1);
                if (dummyConfiguration != null)
                {
                    _databaseService.StructuralDatabaseLayer.DeleteConfiguration(dummyConfiguration.DatabaseId);
                }
            }

            return result;
        }

        /// <summary>
        /// Creates the device.
        /// </summary>
        /// <param name="deviceInfo">The device info.</param>
        /// <param name="configurationInfo">The configuration info.</param>
        /// <returns>Create device result.</returns>
        private DeviceResult InternalCreateDevice(DeviceInfo deviceInfo, ConfigurationInfo configurationInfo)
        {
            DeviceResult result;

            // If the device is virtual, we have to handle it differently
            if (deviceInfo.DeviceType == DeviceType.Virtual)
            {
                result = _databaseService.StructuralDatabaseLayer.CreateDeviceIgnoreChannels(_accessControlService, deviceInfo, configurationInfo);
            }
            else
            {
                result = _databaseService.StructuralDatabaseLayer.CreateIfNewDevice(_accessControlService, deviceInfo, configurationInfo);
            }

            if (CreateDeviceStatus.Created == result.Status)
            {
                _auditTrailService.CreateAuditTrailEventForDevice(AuditTrailEventType.ImportEx, deviceInfo.PlantNodeName,
                                                       result.NewlyCreatedPlantNode.DeviceOrConfigurationId);
            }

            return result;
        }
    }
}
