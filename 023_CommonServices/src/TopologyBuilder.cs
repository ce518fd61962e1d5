/*
 * Builds an in-memory plant hierarchy from the rows of a structural database table, and loads and
 * saves the user's plant view settings as XML. GetPlantView takes the first Enterprise row as the
 * root and attaches the other rows beneath it by matching each row's parentRef to a node's id. It
 * then walks the tree once, fetching devices through the database service, to set time ranges and
 * access levels from the license captured at construction. GetPlantViewWithAccessRights builds
 * that same tree, gathers the ids the user may reach plus all their ancestors, and marks other
 * nodes as not visible instead of removing them. Both settings methods log every failure and never
 * rethrow it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Security;
using System.Xml;
using System.Xml.Serialization;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Devices;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Resources.SharedUserInterface;
using Jalvirio.Shared.Logging;
using EH.Fdm.Common.Branding.Properties;

namespace Jalvirio.Fdm.Common.TopologyService
{
	/// <summary>
	/// Class which encapsulate the functionality for building a topology from a list of topology nodes.
	/// </summary>
	internal class TopologyBuilder
	{
		#region Private Fields

		private readonly IDatabaseService _databaseService;

		/// <summary>
		/// Read once in the constructor, so all access levels computed later by this instance use
		/// this snapshot of the license.
		/// </summary>
		private readonly LicenseType _currentLicense;

		private readonly EventLogger _logger = EventLogger.Instance;

		#endregion Private Fields

		#region Construction


		public TopologyBuilder(IDatabaseService databaseService, ILicensing licensing)
		{
			_databaseService = databaseService;
			_currentLicense = licensing.CurrentLicense;
		}

		#endregion Construction


		#region Internal Methods

		/// <summary>
		/// Loads and returns the plant view settings. A settings file is only saved for the user when they actively saves his choices.
		/// So if the file doesn't exist a default settings is saved and returned.
		/// </summary>
		/// <returns>Plant view settings.</returns>
		internal static PlantViewSettings LoadPlantViewSettings()
		{
			// The method is static and cannot use the _logger instance field, so it takes the
			// logger singleton directly.
			EventLogger currentLogger = EventLogger.Instance;
			PlantViewSettings plantViewSettings = new PlantViewSettings();
			// Set when the file is found only under local application data, so that the file read
			// from there is written again through SavePlantViewSettings.
			bool shouldResave = false;

			try
			{
				string settingsFilePath = EH.Fdm.Common.Branding.Properties.Resources.SettingsPath.GetLoadFile(EH.Fdm.Common.Branding.Properties.Resources.PlantViewSettingsFileName);

				if (!File.Exists(settingsFilePath))
				{
					string localSettingsPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
					string localAppDataPath = Path.Combine(localSettingsPath, EH.Fdm.Common.Branding.Properties.Resources.SettingsPath);
					settingsFilePath = Path.Combine(localAppDataPath, EH.Fdm.Common.Branding.Properties.Resources.PlantViewSettingsFileName);
					shouldResave = true;
				}

				if (File.Exists(settingsFilePath))
				{
					XmlSerializer backupXmlSerializer = new XmlSerializer(typeof(PlantViewSettings));

					using (FileStream filestream = new FileStream(settingsFilePath, FileMode.Open))
					{
						// If deserialization throws, the assignment does not happen and the
						// default object created above is returned after the error is logged.
						plantViewSettings = (PlantViewSettings)backupXmlSerializer.Deserialize(filestream);
					}

					if (shouldResave)
					{
						SavePlantViewSettings(plantViewSettings);
					}
				}
				else
				{
					//We try to save a default settings file, and then return the default settings object created in the beginning
					SavePlantViewSettings(plantViewSettings);
				}
			}
			catch (IOException ex)
			{
				// Every failure is logged and swallowed, so the caller gets either the file
				// contents or the defaults.
				currentLogger.Error(ex);
			}
			catch (SecurityException ex)
			{
				currentLogger.Error(ex);
			}
			catch (NotSupportedException ex)
			{
				currentLogger.Error(ex);
			}
			catch (UnauthorizedAccessException ex)
			{
				currentLogger.Error(ex);
			}
			catch (InvalidOperationException ex)
			{
				currentLogger.Error(ex);
			}
			catch (Exception ex)
			{
				currentLogger.Error(ex);
			}

			return plantViewSettings;
		}

		/// <summary>
		/// Saves the users choices to a settings file.
		/// </summary>
		/// <param name="plantViewSettings">The settings to save to file.</param>
		internal static void SavePlantViewSettings(PlantViewSettings plantViewSettings)
		{
			EventLogger currentLogger = EventLogger.Instance;
			// GetSavePath gives a directory, which is created if missing before the file name is
			// appended.
			string settingsFilePath = EH.Fdm.Common.Branding.Properties.Resources.SettingsPath.GetSavePath();

			try
			{
				if (!Directory.Exists(settingsFilePath))
				{
					Directory.CreateDirectory(settingsFilePath);
				}

				string settingsFile = Path.Combine(settingsFilePath, EH.Fdm.Common.Branding.Properties.Resources.PlantViewSettingsFileName);

				XmlSerializer xmlSerializer = new XmlSerializer(typeof(PlantViewSettings));

				// XmlWriter.Create overwrites any existing file at this path.
				using (XmlWriter xmlWriter = XmlWriter.Create(settingsFile))
				{
					xmlSerializer.Serialize(xmlWriter, plantViewSettings);
				}
			}
			catch (IOException ex)
			{
				// Errors are only logged, so a caller cannot tell that the save failed.
				currentLogger.Error(ex);
			}
			catch (UnauthorizedAccessException ex)
			{
				currentLogger.Error(ex);
			}
			catch (NotSupportedException ex)
			{
				currentLogger.Error(ex);
			}
			catch (SecurityException ex)
			{
				currentLogger.Error(ex);
			}
			catch (Exception ex)
			{
				currentLogger.Error(ex);
			}
		}

		/// <summary>
		/// Gets the Plant View as a IPlantNode including all its children.
		/// TopLevel Enterprise as the root - and all other levels below.
		/// </summary>
		/// <param name="rawPlantView">DataTable from the structural database.</param>
		/// <returns>USing recursive approach returns a tree with nodes.</returns>
		internal IPlantNode GetPlantView(DataTable rawPlantView)
		{
			IPlantNode rootNode = null;

			foreach (DataRow row in rawPlantView.Rows)
			{
				PlantNodeType plantNodeType = (PlantNodeType)Enum.ToObject(typeof(PlantNodeType), System.Convert.ToByte(row["plantNodeType"], CultureInfo.InvariantCulture));
				if (plantNodeType == PlantNodeType.Enterprise)
				{
					// Only the first Enterprise row becomes the root. If there is none, rootNode
					// stays null, children are skipped, and the recursive pass returns at once, so
					// null is returned.
					rootNode = CreatePlantNode(row);
					rootNode.Name = GetEnterpriseNodeName(rootNode);
					break;
				}
			}

			if (rootNode != null)
			{
				AppendChildren(rootNode, rawPlantView);
			}

			// Only the root's descendants receive ranges and access levels here, because the
			// recursion handles the children of the node it is given.
			ApplyTimeRangesAndAccessLevelRecursive(rootNode, null, AccessLevel.ForNoDevices);
			return rootNode;
		}

		/// <summary>
		/// Returns the plant view with the hierarchy containing only the devices and nodes the user has access to.
		/// </summary>
		/// <param name="rawPlantView">The raw data tbale from the structural database.</param>
		/// <param name="userAccessRights">The users database ids witch he has access to.</param>
		/// <returns>Returns the plant view tree with the correct access rights.</returns>
		internal IPlantNode GetPlantViewWithAccessRights(DataTable rawPlantView, IList<int> userAccessRights)
		{
			IList<int> tmpPlantNodesWithAccessRights = new List<int>();
			IPlantNode rootNode = GetPlantView(rawPlantView);

			if (rootNode == null)
			{
				return null;
			}

			// Must run before HideNodesWithOutAccessRights, which only reads the set that this
			// call fills.
			RecursiveChildren(rootNode, userAccessRights, tmpPlantNodesWithAccessRights);
			HideNodesWithOutAccessRights(rootNode, tmpPlantNodesWithAccessRights);
			return rootNode;
		}

		/// <summary>
		/// Visits every descendant of plantNode but not plantNode itself. Each id found in
		/// userAccessRights is added together with all of its ancestors, so the root's id is added
		/// as soon as any descendant matches.
		/// </summary>
		private static void RecursiveChildren(IPlantNode plantNode, ICollection<int> userAccessRights, ICollection<int> plantNodesWithAccessRights)
		{
			foreach (var node in plantNode.Children)
			{
				if (userAccessRights.Contains(node.DatabaseId))
				{
					plantNodesWithAccessRights.Add(node.DatabaseId);
					InsertAccessibleParent(node, plantNodesWithAccessRights);
				}

				RecursiveChildren(node, userAccessRights, plantNodesWithAccessRights);
			}
		}

		/// <summary>
		/// Climbs to the root, adding each ancestor id that is not yet present, and keeps climbing
		/// even when an id was already there.
		/// </summary>
		private static void InsertAccessibleParent(IPlantNode plantNode, ICollection<int> plantNodesWithAccessRights)
		{
			if (plantNode.Parent != null)
			{
				if (plantNodesWithAccessRights.Contains(plantNode.Parent.DatabaseId) == false)
				{
					plantNodesWithAccessRights.Add(plantNode.Parent.DatabaseId);
				}

				InsertAccessibleParent(plantNode.Parent, plantNodesWithAccessRights);
			}
		}

		/// <summary>
		/// Recurses only into children whose ids are in the set. Any other child gets CanSee =
		/// false and is not descended into. Example: with access to device 7 under area 3 under
		/// enterprise 1, the set is {7, 3, 1}, and a sibling area 4 is hidden.
		/// </summary>
		private static void HideNodesWithOutAccessRights(IPlantNode plantNode, ICollection<int> plantNodesWithAccessRights)
		{
			for (int i = plantNode.Children.Count - 1; i >= 0; i--)
			{
				IPlantNode child = plantNode.Children[i];

				if (plantNodesWithAccessRights.Contains(child.DatabaseId))
				{
					HideNodesWithOutAccessRights(child, plantNodesWithAccessRights);
				}
				else
				{
					// Configuration nodes stay visible even when their ids are not in the set,
					// such as configurations under an accessible device.
					if (child.PlantNodeType != PlantNodeType.Configuration)
					{
						child.CanSee = false;
					}
				}
			}
		}

		#endregion


		#region Private Methods

		/// <summary>
		/// Scans the whole table for each node it attaches, so the work grows with the square of
		/// the row count. Rows with a null parentRef are never attached.
		/// </summary>
		private static void AppendChildren(IPlantNode parentNode, DataTable rawPlantView)
		{
			foreach (DataRow row in rawPlantView.Rows)
			{
				if (row.IsNull("parentRef") == false)
				{
					int parentRef = System.Convert.ToInt32(row["parentRef"], CultureInfo.InvariantCulture);

					if (parentRef == parentNode.DatabaseId)
					{
						// Create a new node and add it to the tree.
						IPlantNode plantNode = CreatePlantNode(row);

						parentNode.AddChild(plantNode);

						// Append the newly created child to the tree.
						AppendChildren(plantNode, rawPlantView);
					}
				}
			}
		}

		/// <summary>
		/// Maps one row's id, name, type and reference to a node. A null name becomes empty, and a
		/// time range is taken from the event and data columns when they are usable.
		/// </summary>
		private static IPlantNode CreatePlantNode(DataRow row)
		{
			PlantNode plantNode = new PlantNode
				      {
					      DatabaseId = System.Convert.ToInt32(row["id"], CultureInfo.InvariantCulture),
					      Name = (row.IsNull("name")) ? string.Empty : (string)row["name"],
					      PlantNodeType = (PlantNodeType)Enum.ToObject(typeof(PlantNodeType), System.Convert.ToByte(row["plantNodeType"], CultureInfo.InvariantCulture))
				      };

			if (row.IsNull("deviceOrConfigurationRef") == false)
			{
				plantNode.DeviceOrConfigurationId = System.Convert.ToInt64(row["deviceOrConfigurationRef"], CultureInfo.InvariantCulture);
			}
			else
			{
				// -1 marks a node with no referenced device or configuration.
				plantNode.DeviceOrConfigurationId = -1;
			}

			//get range from eventLog
			DateTime? eventStartTime = null;
			DateTime? eventStopTime = null;
			// The stop time is read only when the start is present, so the two event columns are
			// expected to be null together.
			if (row.IsNull("eventStartTime") == false)
			{
				eventStartTime = Convert.ToDateTime(row["eventStartTime"]);
				eventStopTime = Convert.ToDateTime(row["eventStopTime"]);
			}

			//if you get range from dataLogSummary
			if (row.IsNull("dataStartTime") == false)
			{
				DateTime dataStartTime = Convert.ToDateTime(row["dataStartTime"]);
				DateTime dataStopTime = Convert.ToDateTime(row["dataStopTime"]);

				// When both sources exist, their union is kept. For example, event hours 10 to 12
				// and data hours 9 to 11 give 9 to 12.
				if (eventStartTime == null)
				{
					eventStartTime = dataStartTime;
					eventStopTime = dataStopTime;
				}
				else
				{
					eventStartTime = (eventStartTime > dataStartTime) ? dataStartTime : eventStartTime;
					eventStopTime = (eventStopTime < dataStopTime) ? dataStopTime : eventStopTime;
				}
			}

			// Range stays null when no times exist or the start is after the stop.
			// UpdateConfigurationRangeIfNull later fills it for configuration nodes.
			if (eventStartTime.HasValue && eventStartTime.Value <= eventStopTime.Value)
			{
				plantNode.Range = new Period(eventStartTime.Value, eventStopTime.Value);
			}

			return plantNode;

		}

		private static string GetEnterpriseNodeName(IPlantNode enterpriseNode)
		{
			if (enterpriseNode.PlantNodeType != PlantNodeType.Enterprise)
			{
				return enterpriseNode.Name;
			}

			// Only the exact name "Enterprise", ignoring case, is replaced with the localized type
			// name. Any other name is kept.
			if (string.Compare(enterpriseNode.Name, "Enterprise", StringComparison.OrdinalIgnoreCase) == 0)
			{
				return Resources.SharedUserInterface.Resources.Str_PlantNodeTypeEnterprise;
			}

			return enterpriseNode.Name;
		}

		/// <summary>
		/// Sets Access and Range on each child of rootNode and then recurses. A configuration node
		/// takes its parent's device and a device node loads its own device, and both get access
		/// from the license and device type. Other nodes get ForAllDevices only when the inherited
		/// level is ForAllDevices.
		/// </summary>
		private void ApplyTimeRangesAndAccessLevelRecursive(IPlantNode rootNode, IDevice parentDevice, AccessLevel parentAccessLevel)
		{
			if (rootNode == null)
			{
				return;
			}

			foreach (IPlantNode plantNode in rootNode.Children)
			{
				IDevice device = null;
				AccessLevel accessLevel = parentAccessLevel;

				switch (plantNode.PlantNodeType)
				{
					case PlantNodeType.Configuration:
						try
						{
							// Reuses the device already loaded for the parent device node and
							// queries only when the ids differ.
							if (parentDevice != null && plantNode.Parent.DeviceOrConfigurationId == parentDevice.DatabaseId)
							{
								device = parentDevice;
							}
							else
							{
								device = _databaseService.StructuralDatabaseLayer.GetDevice(plantNode.Parent.DeviceOrConfigurationId).Result;
							}

							UpdateConfigurationRangeIfNull(plantNode);

							plantNode.Access = DeviceLicenseInfo.DeviceAccessLevel(_currentLicense, device.DeviceType);
						}
						catch (DatabaseException ex)
						{
							_logger.Error(ex);
						}

						break;
					case PlantNodeType.Device:
						try
						{
							// The configuration children have not been visited yet, so
							// GetChildrenRange fills their ranges itself.
							device = _databaseService.StructuralDatabaseLayer.GetDevice(plantNode.DeviceOrConfigurationId).Result;

							IPeriod range = GetChildrenRange(plantNode);
							if (range != null)
							{
								// Child ranges are treated as UTC and shown on the device node in
								// the device's own time.
								UtcConverter utcConverter = new UtcConverter(device);
								Period deviceRange = new Period(utcConverter.UtcToDeviceTime(range.StartTime), utcConverter.UtcToDeviceTime(range.StopTime));

								plantNode.Range = deviceRange;
							}

							plantNode.Access = DeviceLicenseInfo.DeviceAccessLevel(_currentLicense, device.DeviceType);
						}
						catch (DatabaseException ex)
						{
							_logger.Error(ex);
						}

						break;
					default:
						plantNode.Access = (parentAccessLevel == AccessLevel.ForAllDevices) ? AccessLevel.ForAllDevices : AccessLevel.ForNoDevices;
						break;
				}

				// The device is passed down so that configuration children can skip a second
				// lookup.
				ApplyTimeRangesAndAccessLevelRecursive(plantNode, device, accessLevel);
			}
		}

		private IPeriod GetChildrenRange(IPlantNode deviceNode)
		{
			if (deviceNode == null)
			{
				return null;
			}

			// Sentinels are set with the start far in the future and the stop far in the past, so
			// the first real child range replaces both. If no child has a range, the result still
			// equals emptyRange and null is returned. Example: children spanning days 1 to 5 and
			// days 3 to 9 give days 1 to 9.
			DateTime startTime = new DateTime(3000, 1, 1);
			DateTime stopTime = new DateTime(1000, 1, 1);

			Period emptyRange = new Period(startTime, stopTime);

			foreach (IPlantNode configurationNode in deviceNode.Children)
			{
				if (configurationNode.Range == null)
				{
					UpdateConfigurationRangeIfNull(configurationNode);
				}

				if (configurationNode.Range != null)
				{
					startTime = (startTime > configurationNode.Range.StartTime) ? configurationNode.Range.StartTime : startTime;
					stopTime = (stopTime < configurationNode.Range.StopTime) ? configurationNode.Range.StopTime : stopTime;
				}
			}

			Period range = new Period(startTime, stopTime);

			return !range.Equals(emptyRange) ? range : null;
		}

		private void UpdateConfigurationRangeIfNull(IPlantNode configurationNode)
		{
			// Only configuration nodes without a range reach the database query below.
			if ((configurationNode == null) || configurationNode.PlantNodeType != PlantNodeType.Configuration)
			{
				return;
			}

			if (configurationNode.Range != null)
			{
				return;
			}

			// The result is read as two entries, the event log period first and the data log
			// summary period second, and either may be null.
			IPeriod[] ranges = _databaseService.StructuralDatabaseLayer.UpdateConfigurationRange(configurationNode.DeviceOrConfigurationId);

			IPeriod eventLogPeriod = ranges[0];
			IPeriod dataLogSummaryPeriod = ranges[1];

			IPeriod deviceRange = null;

			// When both periods exist, the earliest start and latest stop are used. When only one
			// exists, it is used as is. When neither exists, Range stays null.
			if ((eventLogPeriod != null) && (dataLogSummaryPeriod != null))
			{
				deviceRange = new Period((eventLogPeriod.StartTime < dataLogSummaryPeriod.StartTime) ? eventLogPeriod.StartTime : dataLogSummaryPeriod.StartTime,
					(eventLogPeriod.StopTime > dataLogSummaryPeriod.StopTime) ? eventLogPeriod.StopTime : dataLogSummaryPeriod.StopTime);

			}
			else if (eventLogPeriod != null)
			{
				deviceRange = eventLogPeriod;
			}
			else if (dataLogSummaryPeriod != null)
			{
				deviceRange = dataLogSummaryPeriod;
			}

			configurationNode.Range = deviceRange;
		}

		#endregion Private Methods
	}
}
