/*
 * Holds the shared state of an export wizard: the injected services, the user's choices of
 * devices, time slots, file target and automatic jobs, and the configuration selections built from
 * a stored template. InitializeFromTemplate loads a template through the structural database
 * layer, checks access rights and license limits, then rebuilds SelectedConfigurations with
 * channel and batch children and sets SelectedReportType. IsDataAvailable and its helpers then
 * walk TimeSlots and SelectedConfigurations against the measurement database layer to decide
 * whether there is anything to export. Setting TemplateName or TemplateAction retitles the docking
 * window's tab, but only once a DockingWindow is attached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using Jalvirio.Fdm.Common.BusinessEntities.Devices;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Plugin.Export.Wizard
{
	public class ExportWizardState
	{
		private readonly EventLogger _logger = EventLogger.Instance;

		private TemplateAction _templateAction;
		private string _templateName;

		/// <summary>
		/// The collections are created empty here so later code can Add and Clear without null
		/// checks. Assigning TemplateName runs its setter, which calls SetTabHeaderTitle, but
		/// DockingWindow is still null at this point, so no title is applied yet.
		/// </summary>
		public ExportWizardState(ITopologyService topologyService, IDeviceAccessService deviceAccessService, IDatabaseService databaseService, IOptionService optionService, IArchivService archivService, ITemplateService templateService, IAuditTrailService auditTrailService, IAccessControlService accessControlService, ISettingsArchiveService settingsArchiveService)
		{
			TopologyService = topologyService;
			DeviceAccessService = deviceAccessService;
			DatabaseService = databaseService;
			OptionService = optionService;
			ArchivService = archivService;
			TemplateService = templateService;
			AuditTrailService = auditTrailService;
			AccessControlService = accessControlService;
			SettinsArchiveService = settingsArchiveService;

			SelectedDevices = new Collection<IDevice>();
			// A BindingList raises ListChanged when it is edited, while the property exposes it
			// only as IList<IPeriod>.
			TimeSlots = new BindingList<IPeriod>();
			SelectedConfigurations = new Collection<ConfigurationSelection>();
			TemplateName = string.Empty;
			CustomDeviceSettings = new CustomDeviceExportSettings();
		}

		#region Services

		public ITopologyService TopologyService { get; private set; }

		public IDeviceAccessService DeviceAccessService { get; private set; }

		public IDatabaseService DatabaseService { get; private set; }

		public IArchivService ArchivService { get; private set; }

		public IOptionService OptionService { get; private set; }

		public ITemplateService TemplateService { get; private set; }

		public IAuditTrailService AuditTrailService { get; private set; }

		public IAccessControlService AccessControlService { get; private set; }

		public ISettingsArchiveService SettinsArchiveService { get; private set; }
		#endregion

		#region DialogData

		public Collection<IDevice> SelectedDevices { get; private set; }

		public DockingWindow DockingWindow { get; set; }

		public FileFormatType FileType { get; set; }

		public MaxFileSizeTypes FileMaxSize { get; set; }

		public FileExportMode FileExportMode { get; set; }

		public string FileName { get; set; }

		public string FilePath { get; set; }

		public bool DeleteDataAfterExport { get; set; }

		public bool IsExportRepeated { get; set; }

		public TemplateAction TemplateAction
		{
			get { return _templateAction; }
			set
			{
				_templateAction = value;

				// Any action other than Open resets the title to the plain export text; Open
				// leaves the title for the TemplateName setter to decide.
				if (_templateAction != TemplateAction.Open)
				{
					SetTabHeaderTitle(Common.Resources.Export.Resources.Str_Export);
				}
			}
		}

		public string TemplateName
		{
			get { return _templateName; }

			set
			{
				_templateName = value;

				// Null or empty gives the plain export title; a name such as "Daily" gives the
				// export text followed by " [Daily]", formatted with the invariant culture.
				if (string.IsNullOrEmpty(value))
				{
					SetTabHeaderTitle(Common.Resources.Export.Resources.Str_Export);
				}
				else
				{
					string tabTitle = string.Format(CultureInfo.InvariantCulture, "{0} [{1}]", Common.Resources.Export.Resources.Str_Export, value);
					SetTabHeaderTitle(tabTitle);
				}
			}
		}

		public ITemplateNode TemplateNode { get; set; }

		public AnalysisType SelectedReportType { get; set; }

		public IList<IPeriod> TimeSlots { get; private set; }

		public Collection<ConfigurationSelection> SelectedConfigurations { get; private set; }

		public bool OverwriteFile { get; set; }

		public IAutomaticServiceSettings AutomaticServiceSettings { get; set; }

		public IAutomaticJob ExcelCsvJobSettings { get; set; }

		public bool IsExcelExportDirty { get; set; }

		public IAutomaticJob BinaryJobSettings { get; set; }

		public bool IsBinaryExportDirty { get; set; }

		public IAutomaticJob DeleteJobSettings { get; set; }

		public bool IsDeleteValuesDirty { get; set; }

		public bool IsValuesExported { get; set; }

		public bool IsEventsExported { get; set; }

		public bool IsCustomDeviceSettingsActivated { get; set; }

		public CustomDeviceExportSettings CustomDeviceSettings { get; private set; }

		#endregion

		#region Public methods

		/// <summary>
		/// Returns a status code rather than throwing. The checks run in order: database available,
		/// template loaded, configuration access rights, template device count against the license,
		/// then per-entry device license and configuration lookup. Entries whose device or
		/// configuration cannot be loaded are skipped and counted as errors rather than aborting
		/// the whole load.
		/// </summary>
		public InitTemplateErrorType InitializeFromTemplate(long templateDatabaseId)
		{
			LicenseType license = AccessControlService.Licensing.CurrentLicense;

			if (!DatabaseService.IsDatabaseLayerAvailable)
			{
				_logger.Fatal("No database available");

				// An unavailable database is reported as TemplateNotFound, and the existing
				// selections are left untouched because Clear only runs after this check.
				return InitTemplateErrorType.TemplateNotFound;
			}

			SelectedConfigurations.Clear();

			IStructuralDatabaseLayer dbl = DatabaseService.StructuralDatabaseLayer;

			IVisualizationTemplate template = null;

			try
			{
				// The "as" cast yields null when the loaded object is not a visualization
				// template. A DatabaseException is only logged and also leaves template null, so
				// both cases end as TemplateNotFound below.
				template = dbl.GetVisualizationTemplate(templateDatabaseId) as IVisualizationTemplate;
			}
			catch (DatabaseException exception)
			{
				_logger.Fatal(exception, "InitializeFromTemplate::LoadConfigurationsFromTemplate");
			}

			if (template == null)
			{
				return InitTemplateErrorType.TemplateNotFound;
			}

			IList<long> configurationAccessList = AccessControlService.GetUserConfigurationAccessRights();

			// A null access list skips the rights check entirely. For an entry whose configuration
			// id is not in the list, a lookup that returns no configuration skips the entry here,
			// and the later loop reports it as missing. A configuration that does exist, or a
			// lookup that throws, returns NoAccessRights.
			if (configurationAccessList != null)
			{
				foreach (ITemplateData templateData in template.TemplateData)
				{
					if (!configurationAccessList.Contains(templateData.ConfigurationDatabaseId))
					{
						try
						{
							DatabaseResult<IConfiguration> configurationResult = dbl.GetConfiguration(templateData.ConfigurationDatabaseId);

							if (configurationResult.Result == null)
							{
								continue;
							}
						}
						catch (DatabaseException exception)
						{
							_logger.Exception("Exception during database access.", exception);
						}

						return InitTemplateErrorType.NoAccessRights;
					}
				}
			}

			int numberOfDevices = template.TemplateData.Count;

			// Counts all template entries, including ones that may turn out to be missing later;
			// for example, three entries against a license maximum of one gives
			// MultipleDevicesNotSupportedByLicense.
			if (numberOfDevices > TemplateLicenseInfo.MaxAllowedDevicesPerTemplate(license))
			{
				return InitTemplateErrorType.MultipleDevicesNotSupportedByLicense;
			}

			bool errorOccurred = false;
			foreach (ITemplateData tmplData in template.TemplateData)
			{
				IDevice device;

				// A DatabaseException while loading the device marks the error and moves on to the
				// next entry.
				try
				{
					DatabaseResult<IDevice> result = dbl.GetDevice(tmplData.DeviceDatabaseId);
					device = result.Result;
				}
				catch (DatabaseException exception)
				{
					_logger.Fatal(exception);
					errorOccurred = true;
					continue;
				}

				// This returns in the middle of the loop, so selections already added for earlier
				// entries remain in SelectedConfigurations.
				if (DeviceLicenseInfo.DeviceAccessLevel(license, device.DeviceType) == AccessLevel.NoAccess)
				{
					return InitTemplateErrorType.DeviceNotSupportedByLicense;
				}

				// Get the respective configuration from the device
				IConfiguration selectedConfig = null;

				// Linear search by DatabaseId; the first matching configuration wins.
				foreach (IConfiguration config in device.Configurations)
				{
					if (config.DatabaseId == tmplData.ConfigurationDatabaseId)
					{
						selectedConfig = config;
						break;
					}
				}

				if (selectedConfig == null)
				{
					_logger.Error(string.Format(CultureInfo.InvariantCulture, "Configuration {0} not found!", tmplData.ConfigurationDatabaseId));
					errorOccurred = true;
					continue;
				}

				// Create the ConfigurationSelection-Node.
				string configurationName = tmplData.Name;
				// The name stored in the template is the default, and it is replaced by the
				// topology name when the configuration has a node in the plant topology.
				IPlantNode node = TopologyService.GetConfigurationNode(selectedConfig);
				if (node != null)
				{
					configurationName = TopologyService.GetDeviceNodeName(node);
				}

				ConfigurationSelection configurationSelection = new ConfigurationSelection(configurationName, TranslationHelper.GetDeviceTypeName(device.DeviceType, device.Subtype, device.HumanReadableDeviceName), selectedConfig, device, tmplData.AnalysisType, DatabaseService) { IsReport = template.IsReportTemplate };

				// Create the Channel-Nodes.
				foreach (ITemplateChannelData tmpChannelData in tmplData.ChannelData)
				{
					// Every stored channel is marked as instantaneous-selected; the min, max,
					// average, counter and total counter flags and their setup states are copied
					// as stored in the template.
					ChildSelection newChild = new ChildSelection(tmpChannelData.Channel)
					{
						IsInstantaneousSelected = true,
						ChannelSetUp = tmpChannelData.ChannelSetUp,

						IsMinSelected = tmpChannelData.IsMin,
						MinChannelState = tmpChannelData.MinChannelSetUp,

						IsMaxSelected = tmpChannelData.IsMax,
						MaxChannelState = tmpChannelData.MaxChannelSetUp,

						IsAverageSelected = tmpChannelData.IsAverage,
						AverageChannelState = tmpChannelData.AverageChannelSetUp,

						IsCounterSelected = tmpChannelData.IsCounter,
						CounterChannelState = tmpChannelData.CounterChannelSetUp,

						IsTotalCounterSelected = tmpChannelData.IsTotalCounter,
						TotalCounterChannelState = tmpChannelData.TotalCounterChannelSetUp
					};
					configurationSelection.SelectedChildren.Add(newChild);
				}

				// Add Batches to the Node.
				foreach (long tmpDatabaseId in tmplData.BatchSettingsDatabaseId)
				{
					// Each stored batch id is matched against the configuration's batch settings.
					// Ids with no match add nothing, and every batch setting that matches adds its
					// own child.
					foreach (IBatchSetting tmpBatch in selectedConfig.BatchSettings)
					{
						if (tmpBatch.DatabaseId == tmpDatabaseId)
						{
							ChildSelection newchild = new ChildSelection(tmpBatch);
							configurationSelection.SelectedChildren.Add(newchild);
						}
					}
				}

				SelectedConfigurations.Add(configurationSelection);
			}

			// An entry that fails while others succeed gives SomeConfigurationsMissing; if every
			// entry fails, the result is AllConfigurationsMissing. For example, three entries with
			// one missing configuration give two selections and SomeConfigurationsMissing.
			// SelectedReportType is only set on these final paths.
			if (errorOccurred && (SelectedConfigurations.Count == 0))
			{
				return InitTemplateErrorType.AllConfigurationsMissing;
			}

			SelectedReportType = template.TemplateType;

			return errorOccurred
				? InitTemplateErrorType.SomeConfigurationsMissing
				: InitTemplateErrorType.Successful;
		}

		/// <summary>
		/// Does nothing while no DockingWindow is attached.
		/// </summary>
		public void SetTabHeaderTitle(string title)
		{
			if (DockingWindow != null)
			{
				DockingWindow.ApplyTitle(title);
			}
		}

		/// <summary>
		/// Returns true at the first batch-settings child found in any selection; an empty
		/// collection, or selections that hold only channels, give false.
		/// </summary>
		public static bool IsBatchSettingsSelected(Collection<ConfigurationSelection> configurationSelections)
		{
			if (configurationSelections == null)
			{
				throw new ArgumentNullException("configurationSelections");
			}

			foreach (ConfigurationSelection configSel in configurationSelections)
			{
				foreach (ChildSelection childSel in configSel.SelectedChildren)
				{
					if (childSel.DeviceType == DisplayDeviceTypes.BatchSettings)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Check if any data is available.
		/// </summary>
		/// <returns>True if any data is available.</returns>
		public bool IsDataAvailable(bool isValuesSelected, bool isEventsSelected)
		{
			if (!DatabaseService.IsDatabaseLayerAvailable)
			{
				return false;
			}

			// Periods are checked in TimeSlots order, and the method returns at the first hit. For
			// values, an Instantaneous report type queries measurement ranges, while any other
			// type queries report ranges. For events, device events are checked before logbook
			// entries. With both flags false or TimeSlots empty, no query runs and the result is
			// false. A DatabaseException thrown by any helper is logged and turned into false.
			try
			{
				foreach (IPeriod period in TimeSlots)
				{
					//////////////////////////////////////////////////
					//Measurement and Report Data
					if (isValuesSelected)
					{
						if (SelectedReportType == AnalysisType.Instantaneous)
						{
							//Measurement
							bool isMeasurementDataAvailable = IsMeasurementDataAvailable(period);

							if (isMeasurementDataAvailable)
							{
								return true;
							}
						}
						else
						{
							//Report
							bool isReportDataAvailable = IsReportDataAvailable(period);
							if (isReportDataAvailable)
							{
								return true;
							}
						}
					}

					//////////////////////////////////////////////////
					//DeviceEvents and Logbook
					if (isEventsSelected)
					{
						bool isEventDataAvailable = IsEventDataAvailable(period);
						if (isEventDataAvailable)
						{
							return true;
						}

						bool isLogbookDataAvailable = IsLogbookDataAvailable(period);
						if (isLogbookDataAvailable)
						{
							return true;
						}
					}
				}
			}
			catch (DatabaseException exception)
			{
				_logger.Error(exception);
				return false;
			}

			return false;
		}

		/// <summary>
		/// Checks if report data is available for the period. This MUST BE USED FROM A THREAD!
		/// </summary>
		public bool IsReportDataAvailable(IPeriod period)
		{
			if (!DatabaseService.IsDatabaseLayerAvailable)
			{
				return false;
			}

			foreach (ConfigurationSelection configuration in SelectedConfigurations)
			{
				foreach (ChildSelection measurementChannel in configuration.SelectedChildren)
				{
					// Only analog and digital channel children are queried; batch-settings
					// children are skipped. The range uses each configuration's own AnalysisType
					// rather than SelectedReportType.
					if ((measurementChannel.DeviceType == DisplayDeviceTypes.AnalogChannel) ||
						(measurementChannel.DeviceType == DisplayDeviceTypes.DigitalChannel))
					{
						// Get the range for the reports
						IMeasurementRangeInfo rangeInfo = DatabaseService.MeasurementDatabaseLayer.GetAvailableReportsRange(configuration.Configuration.DatabaseId, measurementChannel.Channel,
						                                                                                                        period, configuration.AnalysisType);

						// A null range info counts as no data.
						if ((rangeInfo != null) && (rangeInfo.DatabaseContainsMeasurements))
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Checks if measurement data is available for the period. This MUST BE USED FROM A THREAD!
		/// </summary>
		public bool IsMeasurementDataAvailable(IPeriod period)
		{
			if (!DatabaseService.IsDatabaseLayerAvailable)
			{
				return false;
			}

			foreach (ConfigurationSelection configuration in SelectedConfigurations)
			{
				// Issues one range query per selected channel, covering every value kind of that
				// channel, and stops at the first channel whose range reports stored measurements.
				foreach (ChannelWithSetupState channel in configuration.SelectedChannelsWithSetUpState)
				{
					// Get the available channel informations for min,max, instantaneous, avg, cnt, ttlcnt
					IMeasurementRangeInfo rangeInfo = DatabaseService.MeasurementDatabaseLayer.GetAvailableMeasurementsRange(channel.Channel, period);

					if ((rangeInfo != null) && (rangeInfo.DatabaseContainsMeasurements))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Checks if event data is available for the period. This MUST BE USED FROM A THREAD!
		/// </summary>
		public bool IsEventDataAvailable(IPeriod period)
		{
			// The null check runs before the database check, so a null period throws even when the
			// database is unavailable.
			if (period == null)
			{
				throw new ArgumentNullException("period");
			}

			if (!DatabaseService.IsDatabaseLayerAvailable)
			{
				return false;
			}

			foreach (ConfigurationSelection configuration in SelectedConfigurations)
			{
				// The query uses the period's start and stop times; any non-empty result for any
				// configuration counts as available data.
				DatabaseResultList<IDeviceEvent> result = DatabaseService.MeasurementDatabaseLayer.GetDeviceEvents(configuration.Configuration, period.StartTime, period.StopTime);

				if (result.Results.Count > 0)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// This is a synchronous operation! This MUST BE USED FROM A THREAD!
		/// </summary>
		public bool IsLogbookDataAvailable(IPeriod period)
		{
			if (!DatabaseService.IsDatabaseLayerAvailable)
			{
				return false;
			}

			foreach (ConfigurationSelection configuration in SelectedConfigurations)
			{
				// The period is passed to the logbook query as a whole; any entry for any
				// configuration counts as available data.
				DatabaseResultList<ILogbook> result = DatabaseService.MeasurementDatabaseLayer.GetLogbookEntries(configuration.Configuration, period);

				if (result.Results.Count > 0)
				{
					return true;
				}
			}

			return false;
		}
		#endregion
	}
}
