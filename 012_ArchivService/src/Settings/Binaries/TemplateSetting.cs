/*
 * Builds a serializable snapshot of a template plus the device, configuration and batch setting
 * records it refers to, so the template can be recreated from that snapshot alone. The public
 * Create picks a path by template kind. Visualization templates gather devices first, then
 * configurations, whose plant node names may be taken from the devices already gathered, then
 * batch settings found inside those configurations. Live view templates gather only devices and
 * leave the other two maps empty. Serialization writes a version byte and the five members under
 * fixed keys, and the serialization constructor reads those members back by the same keys.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Jalvirio.Fdm.Common.ArchivService.Settings.Files;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Common.ArchivService.Settings.Binaries
{
    /// <summary>
    /// Binary transportable container for all settings required to recreate a template.
    /// Keep backwards compatibility in mind when changing this class.
    /// </summary>
    [Serializable]
    internal class TemplateSetting : ISerializable
    {
        /// <summary>
        /// Written with every serialized instance under the key FdmVersionNumber; the serialization
        /// constructor does not read it back.
        /// </summary>
        private const byte FDM_VERSION_NUMBER = 0;

        /// <summary>
        /// Folders is not set here; it stays null until the public Create assigns it after
        /// construction.
        /// </summary>
        private TemplateSetting(ITemplate template, IDictionary<long, DeviceSetting> devices,
            IDictionary<long, ConfigurationSetting> configurations, IDictionary<long, IBatchSetting> batchSettings)
        {
            Template = template;
            Devices = devices;
            Configurations = configurations;
            BatchSettings = batchSettings;
        }

        /// <summary>
        /// Any template that is not an IVisualizationTemplate is cast to ILiveViewTemplate, so a
        /// template of neither kind throws InvalidCastException there instead of producing a
        /// setting.
        /// </summary>
        public static TemplateSetting Create(ITemplate template, IList<string> folders, IDatabaseService databaseService,
            ITopologyService topologyService, CustomDeviceExportSettings exportSettings)
        {
            var visualizationTemplate = template as IVisualizationTemplate;
            if (visualizationTemplate != null)
            {
                var templateSetting = Create(visualizationTemplate, databaseService, topologyService, exportSettings);
                templateSetting.Folders = folders;
                return templateSetting;
            }

            var liveViewTemplate = (ILiveViewTemplate)template;
            var templateSettings = Create(liveViewTemplate, databaseService, topologyService, exportSettings);
            templateSettings.Folders = folders;
            return templateSettings;
        }

        private static TemplateSetting Create(ILiveViewTemplate template, IDatabaseService databaseService, ITopologyService topologyService,
            CustomDeviceExportSettings exportSettings)
        {
            // Distinct makes each device id looked up once, which also keeps devices.Add from
            // throwing on a repeated key.
            var deviceIds = template.SelectedLiveDevices.Distinct();
            var devices = new Dictionary<long, DeviceSetting>();
            foreach (var id in deviceIds)
            {
                // A DatabaseException skips only the current device and the loop continues; any
                // other exception type propagates out of Create.
                try
                {
                    var databaseResult = databaseService.StructuralDatabaseLayer.GetDevice(id);
                    if (databaseResult.Result != null)
                    {
                        // A device with no plant node in the topology is stored with an empty
                        // plant node name rather than being skipped.
                        var plantNodeName = string.Empty;
                        var plantNode = topologyService.GetDeviceNode(databaseResult.Result);
                        if (plantNode != null)
                        {
                            plantNodeName = plantNode.Name;
                        }

                        var setting = DeviceCreator.CreateExportSetting(databaseResult.Result, plantNodeName, exportSettings);
                        devices.Add(id, setting);
                    }
                }
                catch (Common.Interfaces.Exceptions.DatabaseException)
                {
                    // ignore if device doesn't exist anymore
                }
            }

            // Live view templates export no configurations or batch settings, so these maps are
            // passed on empty, never null.
            var configurations = new Dictionary<long, ConfigurationSetting>();
            var batchSettings = new Dictionary<long, IBatchSetting>();

            return new TemplateSetting(template, devices, configurations, batchSettings);
        }

        private static TemplateSetting Create(IVisualizationTemplate template, IDatabaseService databaseService, ITopologyService topologyService,
            CustomDeviceExportSettings exportSettings)
        {
            // Ids come from every TemplateData entry; entries with device ids 5, 5 and 7 lead to
            // lookups for 5 and 7 only.
            var deviceIds = template.TemplateData.Select(d => d.DeviceDatabaseId).Distinct();
            var devices = new Dictionary<long, DeviceSetting>();
            foreach (var id in deviceIds)
            {
                try
                {
                    var databaseResult = databaseService.StructuralDatabaseLayer.GetDevice(id);
                    if (databaseResult.Result != null)
                    {
                        var plantNodeName = string.Empty;
                        var plantNode = topologyService.GetDeviceNode(databaseResult.Result);
                        if (plantNode != null)
                        {
                            plantNodeName = plantNode.Name;
                        }

                        var setting = DeviceCreator.CreateExportSetting(databaseResult.Result, plantNodeName, exportSettings);
                        devices.Add(id, setting);
                    }
                }
                catch (Common.Interfaces.Exceptions.DatabaseException)
                {
                    // ignore if device doesn't exist anymore
                }
            }

            // Configurations are gathered after devices because their naming below looks up
            // entries in the devices map.
            var configurationIds = template.TemplateData.Select(d => d.ConfigurationDatabaseId).Distinct();
            var configurations = new Dictionary<long, ConfigurationSetting>();
            foreach (var id in configurationIds)
            {
                try
                {
                    var databaseResult = databaseService.StructuralDatabaseLayer.GetConfiguration(id);
                    if (databaseResult.Result != null)
                    {
                        var plantNodeName = string.Empty;
                        var plantNode = topologyService.GetConfigurationNode(databaseResult.Result);
                        if (plantNode != null)
                        {
                            var parent = plantNode.Parent;
                            DeviceSetting device;
                            // When the configuration node has the same name as its parent
                            // (ordinal, so case-sensitive) and the parent's id is among the
                            // exported devices, the device's stored plant node name is reused. For
                            // example, node "Press1" under parent "Press1" with id 12 present in
                            // devices takes devices[12].PlantNodeName; otherwise the node's own
                            // name is used.
                            if (parent != null && string.Equals(plantNode.Name, parent.Name, StringComparison.Ordinal) &&
                                devices.TryGetValue(parent.DeviceOrConfigurationId, out device))
                            {
                                plantNodeName = device.PlantNodeName;
                            }
                            else
                            {
                                plantNodeName = plantNode.Name;
                            }
                        }

                        configurations.Add(id, new ConfigurationSetting(databaseResult.Result, plantNodeName));
                    }
                }
                catch (Common.Interfaces.Exceptions.DatabaseException)
                {
                    // ignore if configuration doesn't exist anymore
                }
            }

            // SelectMany flattens each entry's id collection, so entries holding ids [3, 4] and
            // [4] yield 3 and 4.
            var batchSettingIds = template.TemplateData.SelectMany(t => t.BatchSettingsDatabaseId).Distinct();
            var batchSettings = new Dictionary<long, IBatchSetting>();
            foreach (var batchSettingId in batchSettingIds)
            {
                // Batch settings are not fetched from the database; they are searched for in the
                // already exported configurations. The search follows the map's enumeration order,
                // the first match wins, and break stops a second Add for the same id. An id found
                // in no exported configuration is left out.
                foreach (var configurationSetting in configurations.Values)
                {
                    var configuration = configurationSetting.Configuration;
                    var batchSetting = configuration.BatchSettings.FirstOrDefault(b => b.DatabaseId == batchSettingId);
                    if (batchSetting != null)
                    {
                        batchSettings.Add(batchSettingId, batchSetting);
                        break;
                    }
                }
            }

            return new TemplateSetting(template, devices, configurations, batchSettings);
        }

        /// <summary>
        /// Each key read here must match one written in GetObjectData; a missing key makes GetValue
        /// throw SerializationException, so new members need care when reading older streams.
        /// </summary>
        protected TemplateSetting(SerializationInfo info, StreamingContext context)
        {
            Template = (ITemplate)info.GetValue("Template", typeof(ITemplate));
            Devices = (IDictionary<long, DeviceSetting>)info.GetValue("Devices", typeof(IDictionary<long, DeviceSetting>));
            Configurations = (IDictionary<long, ConfigurationSetting>)info.GetValue("Configurations", typeof(IDictionary<long, ConfigurationSetting>));
            Folders = (IList<string>)info.GetValue("Folders", typeof(IList<string>));
            BatchSettings = (IDictionary<long, IBatchSetting>)info.GetValue("BatchSettings", typeof(IDictionary<long, IBatchSetting>));
        }

        /// <summary>
        /// Devices needed for the template recreation.
        /// </summary>
        public IDictionary<long, DeviceSetting> Devices { get; private set; }
        /// <summary>
        /// Configurations needed for the template recreation.
        /// </summary>
        public IDictionary<long, ConfigurationSetting> Configurations { get; private set; }
        /// <summary>
        /// Batch settings needed for the template recreation.
        /// </summary>
        public IDictionary<long, IBatchSetting> BatchSettings { get; private set; }
        /// <summary>
        /// Template which should get recreated.
        /// </summary>
        public ITemplate Template { get; private set; }
        /// <summary>
        /// Folders the exported template should be placed in.
        /// </summary>
        public IList<string> Folders { get; private set; }

        /// <summary>
        /// Callers must hold the serialization formatter permission for this method to run.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand,
            SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // These key strings form the stored format; renaming one stops the serialization
            // constructor from reading data written under the old name.
            info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);
            info.AddValue("Template", Template);
            info.AddValue("Devices", Devices);
            info.AddValue("Configurations", Configurations);
            info.AddValue("Folders", Folders);
            info.AddValue("BatchSettings", BatchSettings);
        }
    }
}
