/*
 * Builds the selection model for a visualization template by turning each template data entry into
 * a ConfigurationSelection. For each entry it loads the device, finds the configuration by id and
 * resolves a display name through the topology service. It then marks the template's channels and
 * batch settings as selected and swaps them into the available children list at the matching
 * position. After that, AddBatches attaches the caller's selected batches that exist in the
 * database. DataIntegrity holds the combined checksum outcome of the last InitializeConfigurations
 * call, so read it after that call returns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections
{
    public class ConfigurationSelectionHelper
    {
        private readonly EventLogger _logger = EventLogger.Instance;

        private readonly IDatabaseService _databaseService;
        private readonly ITopologyService _topologyService;

        public ConfigurationSelectionHelper(IDatabaseService databaseService, ITopologyService topologyService)
        {
            _databaseService = databaseService;
            _topologyService = topologyService;
            // Starts as Valid, so reading DataIntegrity before any initialization reports no
            // integrity problem.
            DataIntegrity = VisualizationDataIntegrityType.Valid;
        }

        /// <summary>
        /// Within one InitializeConfigurations call this only ever moves from Valid to
        /// BatchIntegrityCheckFailed, and a single failing entry is enough to set it.
        /// </summary>
        public VisualizationDataIntegrityType DataIntegrity { get; private set; }

        /// <summary>
        /// A null template throws, while a null or empty selectedBatches just attaches no batches.
        /// Entries that fail to resolve are skipped, so the result can hold fewer selections than
        /// template.TemplateData.
        /// </summary>
        public Collection<ConfigurationSelection> InitializeConfigurations(IVisualizationTemplate template, IList<IBatch> selectedBatches)
        {
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }

            var selections = new Collection<ConfigurationSelection>();
            // Reset here so that a failure from a previous call does not carry over into this
            // result.
            DataIntegrity = VisualizationDataIntegrityType.Valid;

            // Iterate through all templates created in the template tool
            foreach (ITemplateData templateData in template.TemplateData)
            {
                IDevice result;
                bool isChecksumValid;

                try
                {
                    // The device checksum flag is kept and later combined with the batch checks
                    // for this entry.
                    DatabaseResult<IDevice> tmp = _databaseService.StructuralDatabaseLayer.GetDevice(templateData.DeviceDatabaseId);
                    result = tmp.Result;
                    isChecksumValid = tmp.IsChecksumValid;
                }
                catch (DatabaseException databaseException)
                {
                    // Only DatabaseException is caught here, so any other exception from the
                    // lookup leaves the method. A failed entry adds nothing and does not change
                    // DataIntegrity.
                    _logger.Fatal(databaseException);
                    continue;
                }

                IConfiguration configuration = null;
                // Linear search in which the first configuration whose DatabaseId matches the
                // template's configuration id wins.
                foreach (IConfiguration configurationUnderDevice in result.Configurations)
                {
                    if (configurationUnderDevice.DatabaseId == templateData.ConfigurationDatabaseId)
                    {
                        configuration = configurationUnderDevice;
                        break;
                    }
                }

                if (configuration == null)
                {
                    // The entry is dropped with only a warning, so its device checksum never
                    // reaches DataIntegrity.
                    _logger.Warn(string.Format(CultureInfo.InvariantCulture, "Configuration {0} not found!", templateData.ConfigurationDatabaseId));
                    continue;
                }

                // We search if a name has been set for this node
                string displayName = templateData.Name;

                // We get the device name by the node
                IPlantNode plantNodeFromDevice = _topologyService.GetConfigurationNode(configuration);
                // The template's name is only a fallback. When the topology has a node for the
                // configuration, the device node name replaces it.
                if (plantNodeFromDevice != null)
	            {
                    displayName = _topologyService.GetDeviceNodeName(plantNodeFromDevice);
	            }

                ConfigurationSelection configurationSelection = new ConfigurationSelection(displayName,
                                                                                            TranslationHelper.GetDeviceTypeName(
                                                                                                result.DeviceType,
                                                                                                result.Subtype,
                                                                                                result.HumanReadableDeviceName),
                                                                                            configuration, result,
                                                                                            templateData.AnalysisType,
                                                                                            _databaseService)
                                                            {
                                                                IsReport = template.IsReportTemplate
                                                            };

                // Iterate through the selected channel data
                foreach (ITemplateChannelData templateChannelData in templateData.ChannelData)
                {
                    // Instantaneous is always selected, and the min, max, average, counter and
                    // total counter flags and states come from the template.
                    ChildSelection channelSelection = new ChildSelection(templateChannelData.Channel)
                                                      {
                                                          IsInstantaneousSelected = true,
                                                          ChannelSetUp = templateChannelData.ChannelSetUp,
                                                          IsMinSelected = templateChannelData.IsMin,
                                                          MinChannelState = templateChannelData.MinChannelSetUp,
                                                          IsMaxSelected = templateChannelData.IsMax,
                                                          MaxChannelState = templateChannelData.MaxChannelSetUp,
                                                          IsAverageSelected = templateChannelData.IsAverage,
                                                          AverageChannelState = templateChannelData.AverageChannelSetUp,
                                                          IsCounterSelected = templateChannelData.IsCounter,
                                                          CounterChannelState = templateChannelData.CounterChannelSetUp,
                                                          IsTotalCounterSelected = templateChannelData.IsTotalCounter,
                                                          TotalCounterChannelState = templateChannelData.TotalCounterChannelSetUp
                                                      };

                    var digitalChannel = templateChannelData.Channel as IDigitalChannel;
                    // The status flag is set only for digital channels under instantaneous
                    // analysis; otherwise it keeps whatever ChildSelection sets by default.
                    if (digitalChannel != null && templateData.AnalysisType == AnalysisType.Instantaneous)
                    {
                        channelSelection.IsStatusSelected = digitalChannel.IsTrendState;
                    }
                    
                    configurationSelection.SelectedChildren.Add(channelSelection);

                    // Replace channel in available children
                    for (int i = 0; i < configurationSelection.AvailableChildren.Count; i++)
                    {
                        ChildSelection child = configurationSelection.AvailableChildren[i];

                        // Channel && IsAnalogOnly  --- Because digital and analog channels can have the same databaseId
                        if (child.Channel != null && child.Channel.DatabaseId == channelSelection.Channel.DatabaseId &&
                            child.Channel.IsAnalog == channelSelection.Channel.IsAnalog)
                        {
                            configurationSelection.AvailableChildren.RemoveAt(i);
                            configurationSelection.AvailableChildren.Insert(i, channelSelection);
                            break;
                        }
                    }
                }

                // Iterate through the selected batch setting data
                foreach (long batchSettingsDatabaseId in templateData.BatchSettingsDatabaseId)
                {
                    // Batch setting ids that are not found in this configuration are skipped
                    // without logging.
                    IBatchSetting batchSetting = SearchBatchSetting(batchSettingsDatabaseId, configuration);

                    if (batchSetting != null)
                    {
                        ChildSelection batchSettingSelection = new ChildSelection(batchSetting);
                        configurationSelection.SelectedChildren.Add(batchSettingSelection);

                        for (int i = 0; i < configurationSelection.AvailableChildren.Count; i++)
                        {
                            ChildSelection child = configurationSelection.AvailableChildren[i];

                            // The null check passes over channel children, which carry no
                            // BatchSettings.
                            if (child.BatchSettings != null && child.BatchSettings.DatabaseId == batchSettingSelection.BatchSettings.DatabaseId)
                            {
                                configurationSelection.AvailableChildren.RemoveAt(i);
                                configurationSelection.AvailableChildren.Insert(i, batchSettingSelection);
                                break;
                            }
                        }
                    }
                }

                // This runs after the children are filled in and returns BatchIntegrityCheckFailed
                // if any batch lookup reported a bad checksum.
                VisualizationDataIntegrityType integrityType = AddBatches(configurationSelection, selectedBatches);

                // Batch integrity check error overrules device check, which may not even have been checked  if
                // there are no channels or batchsettings selected in this configurationSelection.
                if (integrityType == VisualizationDataIntegrityType.BatchIntegrityCheckFailed)
                {
                    // Example: the device checksum is valid but a batch checksum fails, so
                    // isChecksumValid becomes false and DataIntegrity is marked as failed below.
                    isChecksumValid = false;
                }

                if (!isChecksumValid)
                {
                    DataIntegrity = VisualizationDataIntegrityType.BatchIntegrityCheckFailed;
                }

                selections.Add(configurationSelection);
            }

            return selections;
        }

        /// <summary>
        /// Returns Valid unless a batch query for a non-group setting reports an invalid checksum.
        /// Each setting is handled in its own try, so one failing setting is logged and the rest
        /// are still processed.
        /// </summary>
        private VisualizationDataIntegrityType AddBatches(ConfigurationSelection configurationSelection, IList<IBatch> selectedBatches)
        {
            var integrityType = VisualizationDataIntegrityType.Valid;
            if (selectedBatches == null || selectedBatches.Count == 0)
                return integrityType;

            // for each batch setting determine which batches are available in db
            foreach (IBatchSetting batchSetting in configurationSelection.SelectedBatchSettings)
            {
                try
                {
                    // Group settings are skipped before any database query, so they never
                    // contribute batches or checksum failures.
                    if (batchSetting.IsGroupSetting)
                        continue;

                    // One query per non-group setting, returning the batches stored under that
                    // setting's id.
                    DatabaseResultList<IBatch> batchresult = _databaseService.MeasurementDatabaseLayer.GetBatches(batchSetting.DatabaseId);

                    // The flag is sticky, so a later setting with a valid checksum does not clear
                    // it.
                    if (!batchresult.IsChecksumValid)
                        integrityType = VisualizationDataIntegrityType.BatchIntegrityCheckFailed;


                    // Keeps the caller's order and adds each selected batch at most once per
                    // setting, stopping at the first matching id. Example: selected ids 1, 2, 3
                    // against stored ids 2, 3, 4 adds 2 then 3. A batch stored under two settings
                    // yields two SelectedBatch entries.
                    foreach (IBatch selectedBatch in selectedBatches)
                    {
                        foreach (IBatch dbBatch in batchresult.Results)
                        {
                            if (selectedBatch.DatabaseId == dbBatch.DatabaseId)
                            {
                                var batchSelection = new SelectedBatch(selectedBatch, batchSetting);
                                configurationSelection.SelectedBatches.Add(batchSelection);
                                break;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Every exception type is caught here. An integrity failure already recorded
                    // for this setting is kept even if a later step throws.
                    _logger.Fatal(e);
                }

            }
            return integrityType;
        }

        /// <summary>
        /// Makes a check passing through the brachsettings in the configuration
        /// and returns the batchsetting that is equal to the id passed as parameter.
        /// </summary>
        /// <param name="batchSettingDatabaseId">The batch setting database identifier.</param>
        /// <param name="configuration">The configuration.</param>
        /// <returns></returns>
        private static IBatchSetting SearchBatchSetting(long batchSettingDatabaseId, IConfiguration configuration)
        {
            // Returns the first setting with a matching id, or null when none match, which the
            // caller treats as "skip this id".
            foreach (IBatchSetting batchSetting in configuration.BatchSettings)
            {
                if (batchSetting.DatabaseId == batchSettingDatabaseId)
                {
                    return batchSetting;
                }
            }

            return null;
        }
    }
}
