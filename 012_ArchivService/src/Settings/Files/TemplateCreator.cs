/*
 * Imports template settings into the template tree. It first checks whether a matching template
 * already exists and still points at live data, and otherwise rebuilds it with devices and
 * configurations created through DeviceCreator. TryGetExistingTemplate walks the folder path from
 * the root node and then falls back to a lookup by name alone, deleting any match whose references
 * have all disappeared. AddTemplateToDatabase picks the visualization or live view path, clones
 * the template and remaps its device, configuration, channel and batch setting ids to the newly
 * created entities. It then stores the result under its folder path and returns progress messages
 * for the caller to report.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Jalvirio.Fdm.Common.ArchivService.Settings.Binaries;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Common.ArchivService.Settings.Files
{
	/// <summary>
	/// Holds no state beyond the four injected services, so one instance can process several
	/// template settings in turn.
	/// </summary>
	internal class TemplateCreator
	{
		private readonly ITemplateService _templateService;
		private readonly DeviceCreator _deviceCreator;
		private readonly ITopologyService _topologyService;
		private readonly IDatabaseService _databaseService;

		public TemplateCreator(IDatabaseService databaseService, ITopologyService topologyService, ITemplateService templateService, DeviceCreator deviceCreator)
		{
			_topologyService = topologyService;
			_templateService = templateService;
			_deviceCreator = deviceCreator;
			_databaseService = databaseService;
		}

		/// <summary>
		/// Returns true only for a template that passes IsTemplateValid. Every invalid match found
		/// on the way is removed from the tree, so calling this can delete nodes even when it
		/// returns false. A missing folder ends the search at once, without the name-only fallback.
		/// </summary>
		public bool TryGetExistingTemplate(TemplateSetting templateSetting, out ITemplate existingTemplate)
		{
			ITemplateNode templateNode = _templateService.RootNode;

			foreach (string folder in templateSetting.Folders)
			{
				// Folder names are matched case-sensitively, while the template name below is
				// matched ignoring case.
				templateNode = templateNode.Children.FirstOrDefault(c => c.NodeType == TemplateNodeType.FolderNode && c.Name == folder);

				if (templateNode == null)
				{
					existingTemplate = null;
					return false;
				}
			}

			// Only direct children of the last folder are searched, and only visualization or live
			// template nodes count.
			templateNode = templateNode.Children.FirstOrDefault(c => IsTemplateNode(c) && string.Equals(c.Name, templateSetting.Template.Name, StringComparison.OrdinalIgnoreCase));
			if (templateNode != null)
			{
				existingTemplate = _templateService.GetVisualizationTemplate(templateNode);
				if (IsTemplateValid(existingTemplate))
				{
					return true;
				}
				// The stale template is deleted before the fallback lookup, which goes on looking
				// for a usable one.
				RemoveTemplate(templateNode);
			}

			// Second lookup by name alone through the template service, so the folder path is not
			// part of this match.
			templateNode = _templateService.GetTemplateNodeByName(templateSetting.Template.Name);
			if (templateNode != null)
			{
				existingTemplate = _templateService.GetVisualizationTemplate(templateNode);
				if (IsTemplateValid(existingTemplate))
				{
					return true;
				}
				RemoveTemplate(templateNode);
			}

			existingTemplate = null;
			return false;
		}


		/// <summary>
		/// Any template that is not an IVisualizationTemplate is cast to ILiveViewTemplate, so a
		/// template of another kind throws InvalidCastException here.
		/// </summary>
		public IList<SettingsProgressResult> AddTemplateToDatabase(TemplateSetting templateSetting, string fileName, ImportState importState)
		{
			IVisualizationTemplate visualizationTemplate = templateSetting.Template as IVisualizationTemplate;
			if (visualizationTemplate != null)
			{
				return AddVisualizationTemplateToDatabase(visualizationTemplate, templateSetting, fileName, importState);
			}

			ILiveViewTemplate liveViewTemplate = (ILiveViewTemplate)templateSetting.Template;
			return AddLiveViewTemplateToDatabase(liveViewTemplate, templateSetting, fileName, importState);
		}

		private void RemoveTemplate(ITemplateNode templateNode)
		{
			_templateService.RemoveNode(templateNode);
		}

		/// <summary>
		/// One surviving reference is enough: a single existing device or configuration makes the
		/// whole template valid. A template with empty lists, or of neither type, is invalid.
		/// </summary>
		private bool IsTemplateValid(ITemplate template)
		{
			IVisualizationTemplate visualizationTemplate = template as IVisualizationTemplate;
			if (visualizationTemplate != null)
			{
				foreach (ITemplateData templateData in visualizationTemplate.TemplateData)
				{
					if (IsDeviceAvailable(templateData.DeviceDatabaseId) || IsConfigurationAvailable(templateData.ConfigurationDatabaseId))
					{
						return true;
					}
				}
			}

			ILiveViewTemplate liveViewTemplate = template as ILiveViewTemplate;
			if (liveViewTemplate != null)
			{
				foreach (long deviceDatabaseId in liveViewTemplate.SelectedLiveDevices)
				{
					if (IsDeviceAvailable(deviceDatabaseId))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// A failed lookup, a null result or a null Result all count as not available, so database
		/// errors never escape from this check.
		/// </summary>
		private bool IsDeviceAvailable(long deviceDatabaseId)
		{
			try
			{
				DatabaseResult<IDevice> result = _databaseService.StructuralDatabaseLayer.GetDevice(deviceDatabaseId);
				return result != null && result.Result != null;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private bool IsConfigurationAvailable(long configurationDatabaseId)
		{
			try
			{
				DatabaseResult<IConfiguration> result = _databaseService.StructuralDatabaseLayer.GetConfiguration(configurationDatabaseId);
				return result != null && result.Result != null;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// The clone keeps the template's other properties but starts with no data entries, which
		/// are then rebuilt one by one in the original order.
		/// </summary>
		private IList<SettingsProgressResult> AddVisualizationTemplateToDatabase(IVisualizationTemplate visualizationTemplate, TemplateSetting templateSetting, string fileName, ImportState importState)
		{
			List<SettingsProgressResult> results = new List<SettingsProgressResult>();

			VisualizationTemplate newVisualizationTemplate = (VisualizationTemplate)((ICloneable) visualizationTemplate).Clone();
			newVisualizationTemplate.ClearTemplateData();
			foreach (ITemplateData templateData in visualizationTemplate.TemplateData)
			{
				IDevice device = null;
				IConfiguration configuration = null;

				DeviceSetting deviceSetting;
				// If the visualizationtemplate has references to an unavailable device/configuration then will that device and configuration simply not be added.
				if (templateSetting.Devices.TryGetValue(templateData.DeviceDatabaseId, out deviceSetting))
				{
					ConfigurationSetting configurationSetting;
					// A missing configuration setting leaves configurationSetting null, and
					// CreateDevice then receives null.
					templateSetting.Configurations.TryGetValue(templateData.ConfigurationDatabaseId, out configurationSetting); // Configuration might be null.

					DeviceResult createDeviceResult = _deviceCreator.CreateDevice(deviceSetting, configurationSetting);
					if (createDeviceResult.Status == CreateDeviceStatus.NewDeviceCreated)
					{
						// Only devices that were newly created are recorded and reported; devices
						// reused from the database produce no message.
						importState.NewlyImportedDevices.Add(deviceSetting);

						string message = string.Format(CultureInfo.InvariantCulture, Resources.Import.Resources.ImportSettings_CreatedDevice, createDeviceResult.NewlyCreatedPlantNode.Name);
						results.Add(new SettingsProgressResult(SettingsResult.Information, SettingsCategory.Templates, message, fileName));
					}

					device = createDeviceResult.Device;
					if (device != null && configurationSetting != null)
					{
						// A configuration is created only when both the device and its setting
						// exist.
						configuration = _deviceCreator.CreateConfiguration(device, configurationSetting);
					}

					// The topology is refreshed after every entry whose device setting was found,
					// whether or not anything new was created.
					_topologyService.Refresh();
				}

				// Unresolved devices and configurations all get the same id, -1, unlike the live
				// view path, which counts down.
				long deviceDatabaseId = device == null ? -1 : device.DatabaseId;
				long configDatabaseId = configuration == null ? -1 : configuration.DatabaseId;

				// With a null configuration, every channel becomes a placeholder with id -1, and
				// every batch setting known to the setting is dropped.
				IList<ITemplateChannelData> updatedChannels = CreateUpdatedChannels(configuration, templateData);
				IList<long> updatedBatchSettings = CreateUpdatedBatchSettings(configuration, templateData, templateSetting);
				var newVisTempData = new TemplateData(deviceDatabaseId, configDatabaseId, templateData.AnalysisType, updatedChannels, updatedBatchSettings)
				{
					Name = templateData.Name,
					Flags = templateData.Flags
				};

				newVisualizationTemplate.AddTemplateData(new List<ITemplateData>() { newVisTempData });
			}

			// Folders are created as needed; no existing template with the same name is checked
			// for here.
			AddTemplate(newVisualizationTemplate, templateSetting.Folders);

			{
				string message = string.Format(CultureInfo.InvariantCulture, Resources.Import.Resources.ImportSettings_TemplateImportSuccessful, templateSetting.Template.Name);
				results.Add(new SettingsProgressResult(SettingsResult.Information, SettingsCategory.Templates, message, fileName));
				return results;
			}
		}

		private IList<SettingsProgressResult> AddLiveViewTemplateToDatabase(ILiveViewTemplate liveViewTemplate, TemplateSetting templateSetting, string fileName, ImportState importState)
		{
			List<SettingsProgressResult> results = new List<SettingsProgressResult>();
			// Each unresolved live device gets its own negative id. For example, selected devices
			// [a, b, c] where a and c are missing become [-1, b's new id, -2].
			long deviceId = -1;
				List<long> devices = new List<long>();

				foreach (long liveDevice in liveViewTemplate.SelectedLiveDevices)
				{
					IDevice device = null;
					DeviceSetting deviceSetting;

					// If the livetemplate has references to an unavailable device then will that device simply not be added.
					if (templateSetting.Devices.TryGetValue(liveDevice, out deviceSetting))
					{
						DeviceResult createDeviceResult = _deviceCreator.CreateDevice(deviceSetting, null);
						if (createDeviceResult.Status == CreateDeviceStatus.NewDeviceCreated)
						{
							importState.NewlyImportedDevices.Add(deviceSetting);

							string message = string.Format(CultureInfo.InvariantCulture, Resources.Import.Resources.ImportSettings_CreatedDevice, createDeviceResult.NewlyCreatedPlantNode.Name);
							results.Add(new SettingsProgressResult(SettingsResult.Information, SettingsCategory.Templates, message, fileName));
						}

						device = createDeviceResult.Device;
					}

					if (device != null)
					{
						devices.Add(device.DatabaseId);
					}
					else
					{
						devices.Add(deviceId);
						deviceId--;
					}
				}

				// The clone receives the remapped list, which has the same length and order as
				// SelectedLiveDevices.
				ILiveViewTemplate newTemplate = (ILiveViewTemplate)((ICloneable) liveViewTemplate).Clone();
				newTemplate.SelectedLiveDevices = devices;

				AddTemplate(newTemplate, templateSetting.Folders);

				{
					string message = string.Format(CultureInfo.InvariantCulture, Resources.Import.Resources.ImportSettings_TemplateImportSuccessful, templateSetting.Template.Name);
					results.Add(new SettingsProgressResult(SettingsResult.Information, SettingsCategory.Templates, message, fileName));
					return results;
				}
			}

		/// <summary>
		/// Walks the folder path from the root node, reusing folders whose names match exactly and
		/// creating the ones that are missing, then adds the template node under the last folder.
		/// </summary>
		private void AddTemplate(ITemplate template, IList<string> folders)
		{
			ITemplateNode parent = _templateService.RootNode;
			ITemplateNode node;
			foreach (string folder in folders)
			{
				node = parent.Children.FirstOrDefault(c => c.NodeType == TemplateNodeType.FolderNode && c.Name == folder);

				if (node == null)
				{
					parent = _templateService.CreateFolderNode(parent, folder);
				}
				else
				{
					parent = node;
				}
			}

			_templateService.CreateTemplateNode(parent, template.Name, template);
		}

		private bool IsTemplateNode(ITemplateNode templateNode)
		{
			return templateNode.NodeType == TemplateNodeType.VisualizationTemplate || templateNode.NodeType == TemplateNodeType.LiveTemplate;
		}

		/// <summary>
		/// Returns one entry for each input channel. Each clone is pointed at the equal channel in
		/// the new configuration, or at a copy of the old channel with DatabaseId -1 when there is
		/// no match.
		/// </summary>
		private IList<ITemplateChannelData> CreateUpdatedChannels(IConfiguration configuration, ITemplateData templateData)
		{
			List<ITemplateChannelData> updatedChannels = new List<ITemplateChannelData>();

			foreach (ITemplateChannelData templateChannelData in templateData.ChannelData)
			{
				ITemplateChannelData updatedTemplateChannelData = (ITemplateChannelData)((ICloneable)templateChannelData).Clone();
				if (configuration != null)
				{
					updatedTemplateChannelData.Channel = configuration.Channels.FirstOrDefault(c => c.Equals(templateChannelData.Channel));
				}
				else
				{
					updatedTemplateChannelData.Channel = null;
				}

				// Did not find the channel in the updated configuration, will probably fail somewhere else.
				if (updatedTemplateChannelData.Channel == null)
				{
					IChannel updatedChannel = (IChannel)((ICloneable)templateChannelData.Channel).Clone();
					updatedChannel.DatabaseId = -1;
					updatedTemplateChannelData.Channel = updatedChannel;
				}

				updatedChannels.Add(updatedTemplateChannelData);
			}
			return updatedChannels;
		}

		/// <summary>
		/// Ids known to the template setting are mapped to the equal batch setting in the
		/// configuration; a known id with no match is dropped. Unknown ids get distinct
		/// placeholders counting down from -1. For example, [5, 9, 7], where 5 matches id 42, 9 is
		/// unknown and 7 has no match, gives [42, -1].
		/// </summary>
		private IList<long> CreateUpdatedBatchSettings(IConfiguration configuration, ITemplateData templateData, TemplateSetting templateSetting)
		{
			List<long> updatedBatchSettings = new List<long>();

			long negativeId = -1;
			foreach (long batchSettingsDatabaseId in templateData.BatchSettingsDatabaseId)
			{
				BusinessEntities.Linq.Enumerable.BoolFunc<IBatchSetting> batchSettingPredicate = null;

				IBatchSetting batchSetting;
				if (templateSetting.BatchSettings.TryGetValue(batchSettingsDatabaseId, out batchSetting))
				{
					// The predicate captures the batchSetting found in this iteration, because it
					// is reset to null each time round.
					IBatchSetting newBatchSetting = configuration == null ? null : configuration.BatchSettings.FirstOrDefault(batchSettingPredicate ?? (batchSettingPredicate = b => b.Equals(batchSetting)));
					if (newBatchSetting != null)
					{
						updatedBatchSettings.Add(newBatchSetting.DatabaseId);
					}
				}
				else
				{
					updatedBatchSettings.Add(negativeId);
					negativeId--;
				}
			}

			return updatedBatchSettings;
		}
	}
}
