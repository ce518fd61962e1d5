/*
 * Builds the list of report types that can be chosen for one or more device configurations, for an
 * Infragistics value list. The constructor collects each configuration's analysis types into a
 * list sorted by a fixed display order, marking types without stored data as disabled. It then
 * takes Instantaneous out of the list into a flag, and, when more than one configuration is
 * selected, folds all measuring-period types into one placeholder entry. After construction,
 * callers map a list position back to analysis types through GetMainReportType and
 * GetSelectedAnalysisType, which both read the same item list and sorted collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Shared.Logging;
using Infragistics.Win;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections
{
    using Visualization = Jalvirio.Fdm.Common.Resources.Visualization.Resources;
	internal class ReportTypesModel
	{
		private readonly EventLogger _logger = EventLogger.Instance;
		/// <summary>
		/// Copy of the selections passed to the constructor; the count decides whether reports are
		/// combined.
		/// </summary>
		private readonly Collection<ConfigurationSelection> _configurations;
		private readonly IDatabaseService _databaseService;
		/// <summary>
		/// Keyed by analysis type and ordered by ReportTypeDataComparer, so Instantaneous always
		/// sorts first and the other types keep their fixed order.
		/// </summary>
		private readonly SortedList<AnalysisType, ReportTypeData> _availableReportTypes;
		private readonly bool _combineReports;

		/// <summary>
		/// Replaced as a whole by CombineReports, so callers that kept an older ReportItems
		/// reference still see the uncombined list.
		/// </summary>
		private IList<ValueListItem> _valueItems;

		public ReportTypesModel(IDatabaseService databaseService, IEnumerable<ConfigurationSelection> configurations)
		{
			_availableReportTypes = new SortedList<AnalysisType, ReportTypeData>(new ReportTypeDataComparer());
			_valueItems = new List<ValueListItem>();
			_databaseService = databaseService;

			_configurations = new Collection<ConfigurationSelection>();
			foreach (ConfigurationSelection configuration in configurations)
			{
				_configurations.Add(configuration);
			}

			// With two or more selections the measuring-period types of all of them share one list
			// entry.
			_combineReports = _configurations.Count > 1;

			// Must run before the items are built, because it fills the sorted collection that the
			// loop below reads.
			GenerateReportTypes();

			ValueListItem itemToAdd;
			foreach (var reportData in _availableReportTypes.Values)
			{
				itemToAdd = new ValueListItem(reportData, reportData.DisplayText);
				// Disabled types stay selectable in the list but are drawn gray, so the user sees
				// that no stored data exists for them.
				if (!reportData.IsEnabled)
				{
					itemToAdd.Appearance.ForeColor = System.Drawing.Color.Gray;
				}

				_valueItems.Add(itemToAdd);
			}

			// Instantaneous sorts to position -1, so it can only ever be the first item; checking
			// item 0 is enough to find it.
			if (_valueItems.Count > 0)
			{
				var reportType = (ReportTypeData)_valueItems[0].DataValue;
				IsInstantaneousEnabled = reportType.ReportType == AnalysisType.Instantaneous;
			}
			else
			{
				IsInstantaneousEnabled = false;
			}

			if (IsInstantaneousEnabled)
			{
				// Instantaneous is offered through IsInstantaneousEnabled rather than as a list
				// entry, so it is removed before combining.
				_valueItems.RemoveAt(0);
			}

			if (_combineReports)
			{
				CombineReports();
			}
		}

		public IList<ValueListItem> ReportItems
		{
			get
			{
				return _valueItems;
			}
		}

		/// <summary>
		/// Returns NotSet for a position outside the list. For the combined placeholder it returns
		/// the first measuring-period type in sorted order, e.g. EnergyBalance_Day (position 14)
		/// before EnergyBalance_Week (position 15).
		/// </summary>
		public AnalysisType GetMainReportType(int position)
		{
			if (position < 0 || _valueItems.Count <= position)
			{
				return AnalysisType.NotSet;
			}

			var reportType = (ReportTypeData)_valueItems[position].DataValue;
			if (!_combineReports)
			{
				return reportType.ReportType;
			}

			if (reportType.ReportType == AnalysisType.NotSet && _combineReports)
			{
				foreach (var analysisType in _availableReportTypes.Keys)
				{
					if (IsMeasuringPeriod(analysisType))
					{
						return analysisType;
					}
				}
			}

			return reportType.ReportType;
		}

		/// <summary>
		/// Resolves a list position to the analysis type one configuration uses, matched by
		/// DatabaseId; returns NotSet for a bad position, a null configuration or no match.
		/// </summary>
		public AnalysisType GetSelectedAnalysisType(IConfiguration configuration, int position)
		{
			if (position < 0 || _valueItems.Count <= position)
			{
				return AnalysisType.NotSet;
			}

			if (configuration == null)
			{
				return AnalysisType.NotSet;
			}

			var reportType = (ReportTypeData)_valueItems[position].DataValue;
			// The combined placeholder has no tuples of its own, so the measuring-period entries
			// are searched in sorted order and the first tuple for this configuration wins.
			if (reportType.ReportType == AnalysisType.NotSet && _combineReports)
			{
				foreach (var analysisType in _availableReportTypes.Keys)
				{
					if (IsMeasuringPeriod(analysisType))
					{
						var reportTypeFound = _availableReportTypes[analysisType];
						foreach (var configurationAnalysisTupel in reportTypeFound.ConfigurationAnalysis)
						{
							// Tuples of disabled types hold a null configuration, so they never
							// match here.
							if (configurationAnalysisTupel.Configuration != null && configurationAnalysisTupel.Configuration.DatabaseId == configuration.DatabaseId)
							{
								return configurationAnalysisTupel.AnalysisType;
							}
						}
					}
				}
			}
			else
			{
				foreach (var configurationAnalysisTupel in reportType.ConfigurationAnalysis)
				{
					if (configurationAnalysisTupel.Configuration != null && configurationAnalysisTupel.Configuration.DatabaseId == configuration.DatabaseId)
					{
						return configurationAnalysisTupel.AnalysisType;
					}
				}
			}

			return AnalysisType.NotSet;
		}

		/// <summary>
		/// Batch settings that are not group settings count as trend data without a database query;
		/// otherwise the channels are checked one by one and the first one with stored measurements
		/// gives true.
		/// </summary>
		public bool IsTrendValuesAvailable(IConfiguration configuration)
		{
			if (!_databaseService.IsDatabaseLayerAvailable)
			{
				return false;
			}

			if (ContainsBatchSettings(configuration))
			{
				return true;
			}

			foreach (var channel in configuration.Channels)
			{
				var measurementsRange = _databaseService.MeasurementDatabaseLayer.GetAvailableMeasurementsRange(channel, Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Period.AllDataAvailable);
				if (measurementsRange != null && measurementsRange.DatabaseContainsMeasurements)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns or sets a value indicating if the instantaneous option is enabled or not.
		/// </summary>
		public bool IsInstantaneousEnabled
		{
			get;
			set;
		}

		/// <summary>
		/// Selections missing a device or a configuration are skipped, and device types not named
		/// in the switch add no report types.
		/// </summary>
		private void GenerateReportTypes()
		{
			foreach (var configurationSelection in _configurations)
			{
				var device = configurationSelection.ParentDevice;
				var configuration = configurationSelection.Configuration;

				if (device == null || configuration == null)
				{
					continue;
				}

				switch (device.DeviceType)
				{
					case DeviceType.Imported:
						InitializeImportedTypes(configuration);
						break;
					case DeviceType.VessMinus:
					case DeviceType.VessPlus:
					case DeviceType.VessData:
					case DeviceType.VessPlus2:
					case DeviceType.VessData2:
					case DeviceType.VessMicropas:
						InitializeWithoutReportTypesInfo(configuration);
						break;

					case DeviceType.VessPro2:
					case DeviceType.VessPro3:
					case DeviceType.VessPro4:
						InitializeWithReportTypesInfo(configuration);
						break;

					case DeviceType.DataManager:
						InitializeDataManagerTypes(configuration);
						break;

					case DeviceType.ProBox:
						InitializeProbenehmerTypes(configuration);
						break;
				}
			}
		}

		/// <summary>
		/// Imported devices only ever offer Instantaneous, and only when trend data exists.
		/// </summary>
		private void InitializeImportedTypes(IConfiguration configuration)
		{
			if (IsTrendValuesAvailable(configuration))
			{
				InsertAnalysisType(AnalysisType.Instantaneous, true, configuration);
			}
		}

		/// <summary>
		/// These devices carry no list of report types, so every type found in the database is
		/// added as enabled.
		/// </summary>
		private void InitializeWithoutReportTypesInfo(IConfiguration configuration)
		{
			if (IsTrendValuesAvailable(configuration))
			{
				InsertAnalysisType(AnalysisType.Instantaneous, true, configuration);
			}

			var analysisTypes = GetAvailableAnalysisTypesFromDatabase(configuration);
			foreach (var analysisType in analysisTypes)
			{
				InsertAnalysisType(analysisType, true, configuration);
			}
		}

		/// <summary>
		/// Configured report types are added, each enabled only when the database also holds data
		/// for it.
		/// </summary>
		private void InitializeWithReportTypesInfo(IConfiguration configuration)
		{
			if (IsTrendValuesAvailable(configuration) || ContainsBatchSettings(configuration))
			{
				InsertAnalysisType(AnalysisType.Instantaneous, true, configuration);
			}

			var typesAnalysis = configuration.ReportTypes;
			IList<AnalysisType> configuredTypes = new List<AnalysisType>(typesAnalysis.Count);
			foreach (var analysis in typesAnalysis)
			{
				configuredTypes.Add(analysis.AnalysisType);
			}

			var typesInDatabase = GetAvailableAnalysisTypesFromDatabase(configuration);
			InsertAnalysisTypeList(configuredTypes, typesInDatabase, configuration);
		}

		private bool ContainsBatchSettings(IConfiguration configuration)
		{
			foreach (var batchSetting in configuration.BatchSettings)
			{
				if (!batchSetting.IsGroupSetting)
				{
					return true;
				}
			}

			return false;
		}

		private void InitializeDataManagerTypes(IConfiguration configuration)
		{
			var typesAnalysis = configuration.ReportTypes;
			IList<AnalysisType> configuredTypes = new List<AnalysisType>(typesAnalysis.Count); 
			foreach (var analysis in typesAnalysis)
			{
				configuredTypes.Add(analysis.AnalysisType);
			}

			var typesInDatabase = GetAvailableAnalysisTypesFromDatabase(configuration);
			InsertAnalysisTypeList(configuredTypes, typesInDatabase, configuration);
		}

		/// <summary>
		/// Always offers Instantaneous, without checking for data.
		/// </summary>
		private void InitializeProbenehmerTypes(IConfiguration configuration)
		{
			InsertAnalysisType(AnalysisType.Instantaneous, true, configuration);
		}

		/// <summary>
		/// NotSet is ignored because it marks the combined placeholder. An enabled entry wins over
		/// a disabled one in any order: if configuration A has no Trend data and B has, Trend ends
		/// enabled with a tuple for B only.
		/// </summary>
		private void InsertAnalysisType(AnalysisType analysisType, bool isEnabled, IConfiguration configuration)
		{
			if (analysisType == AnalysisType.NotSet)
			{
				return;
			}

			if (_availableReportTypes.ContainsKey(analysisType))
			{
				// A disabled repeat adds nothing, so an entry that is already enabled stays
				// enabled.
				if (isEnabled)
				{
					var reportType = _availableReportTypes[analysisType];
					reportType.AddConfigurationAnalysis(configuration, analysisType);
					reportType.IsEnabled = true;
				}
			}
			else
			{
				var reportType = new ReportTypeData(analysisType, isEnabled);
				if(isEnabled)
				{
					reportType.AddConfigurationAnalysis(configuration, analysisType);
				}
				else
				{
					// A disabled type records a tuple without a configuration, which the
					// DatabaseId lookups skip.
					reportType.AddConfigurationAnalysis(null, analysisType);
				}
				_availableReportTypes.Add(analysisType, reportType);
			}
		}

		/// <summary>
		/// Each configured type is enabled exactly when it appears in the database list; database
		/// types that were not configured are not added.
		/// </summary>
		private void InsertAnalysisTypeList(IEnumerable<AnalysisType> configuredTypes, IEnumerable<AnalysisType> typesInDatabase, IConfiguration configuration)
		{
			bool anyTypeFound;
			foreach (var reportType in configuredTypes)
			{
				anyTypeFound = false;
				foreach (var analysisType in typesInDatabase)
				{
					if (reportType == analysisType)
					{
						anyTypeFound = true;
						break;
					}
				}

				InsertAnalysisType(reportType, anyTypeFound, configuration);
			}
		}

		/// <summary>
		/// Returns an empty list when no measurement layer exists or a DatabaseException is thrown;
		/// that exception is logged, while other exceptions reach the caller.
		/// </summary>
		private IEnumerable<AnalysisType> GetAvailableAnalysisTypesFromDatabase(IBusinessEntity configuration)
		{
			var dataBase = _databaseService.MeasurementDatabaseLayer;
			if (dataBase == null)
			{
				return new List<AnalysisType>(0);
			}

			try
			{
				return dataBase.GetAnalysisTypes(configuration.DatabaseId, Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Period.AllDataAvailable);
			}
			catch (DatabaseException ex)
			{
				_logger.Error(ex);
			}

			return new List<AnalysisType>(0);
		}

		/// <summary>
		/// Non-measuring-period items keep their order, and one placeholder for all
		/// measuring-period items, including disabled ones, is appended at the end.
		/// </summary>
		private void CombineReports()
		{
			IList<ValueListItem> combinedItems = new List<ValueListItem>();
			IList<AnalysisType> combinedAnalysisTypes = new List<AnalysisType>();
			var foundCombinedItem = false;

			foreach (var item in _valueItems)
			{
				var analysisTypeData = (ReportTypeData)item.DataValue;
				if (!IsMeasuringPeriod(analysisTypeData.ReportType))
				{
					combinedItems.Add(item);
				}
				else
				{
					foundCombinedItem = true;
					combinedAnalysisTypes.Add(analysisTypeData.ReportType);
				}
			}

			if (foundCombinedItem)
			{
				var displayNameCombined = Visualization.Str_MeasuringPeriods;
				// With a single measuring-period type the placeholder takes that type's report
				// name; as soon as two types differ, e.g. EnergyBalance_Day and WaterBalance_Day,
				// it falls back to the generic measuring-periods text.
				if (combinedAnalysisTypes.Count >= 1)
				{
					var combinedAnalysisType = combinedAnalysisTypes[0];
					displayNameCombined = TranslationHelper.GetReportName(combinedAnalysisType);
					for (var index = 1; index < combinedAnalysisTypes.Count; index++)
					{
						var analysisType = combinedAnalysisTypes[index];
						if (analysisType != combinedAnalysisType)
						{
							displayNameCombined = Visualization.Str_MeasuringPeriods;
							break;
						}
					}
				}

				// NotSet marks this entry as the placeholder for GetMainReportType and
				// GetSelectedAnalysisType; it is always enabled.
				var combinedReport = new ReportTypeData(AnalysisType.NotSet, true);

				var valueItem = new ValueListItem(combinedReport, displayNameCombined);
				combinedItems.Add(valueItem);
			}

			_valueItems = combinedItems;
		}

		/// <summary>
		/// The types listed here return false, and every other type, including Trend, Batch, Total
		/// and the energy and water balance types, counts as a measuring period.
		/// </summary>
		private static bool IsMeasuringPeriod(AnalysisType analysisType)
		{
			switch (analysisType)
			{
				case AnalysisType.Instantaneous:
				case AnalysisType.NotSet:
				case AnalysisType.Statistical_DayWeek:
				case AnalysisType.Statistical_MonthDayWeek:
				case AnalysisType.Statistical_MonthDayWeek_Network_Pressure:
				case AnalysisType.Statistical_MonthDayWeek_LeakageDetection:
				case AnalysisType.Statistical_Interval:
				case AnalysisType.Statistical_Wssb_CombinedFlow:
				case AnalysisType.Statistical_Wssb_CombinedPressure:
				case AnalysisType.Statistical_Wssb_Combined:
				case AnalysisType.Statistical_SND:
					return false;
				default:
					return true;
			}
		}

		#region Helper classes

		/// <summary>
		/// One list entry: an analysis type, whether data exists for it, and the configurations
		/// that use it.
		/// </summary>
		private class ReportTypeData
		{
			private readonly IList<ConfigurationAnalysisTupel> _configurationAnalysis = new List<ConfigurationAnalysisTupel>();

			public ReportTypeData(AnalysisType reportType, bool isEnabled)
			{
				ReportType = reportType;
				IsEnabled = isEnabled;
			}

			public AnalysisType ReportType { get; private set; }

			public bool IsEnabled { get; set; }

			/// <summary>
			/// Translated again on each access from the report type.
			/// </summary>
			public string DisplayText
			{
				get
				{
					return TranslationHelper.GetReportName(ReportType);
				}
			}

			public IEnumerable<ConfigurationAnalysisTupel> ConfigurationAnalysis
			{
				get
				{
					return _configurationAnalysis;
				}
			}

			public void AddConfigurationAnalysis(IConfiguration configuration, AnalysisType analysis)
			{
				var tupel = new ConfigurationAnalysisTupel(configuration, analysis);
				_configurationAnalysis.Add(tupel);
			}
		}

		/// <summary>
		/// Pairs a configuration, null for a disabled type, with the analysis type it uses.
		/// </summary>
		private class ConfigurationAnalysisTupel
		{
			public ConfigurationAnalysisTupel(IConfiguration configuration, AnalysisType analysisType)
			{
				Configuration = configuration;
				AnalysisType = analysisType;
			}

			public IConfiguration Configuration { get; private set; }

			public AnalysisType AnalysisType { get; private set; }
		}

		/// <summary>
		/// Comparer to compare the report types for sorting.
		/// </summary>
		private class ReportTypeDataComparer : IComparer<AnalysisType>
		{
			public int Compare(AnalysisType x, AnalysisType y)
			{
				return GetPosition(x).CompareTo(GetPosition(y));
			}

			/// <summary>
			/// Gives each known type a fixed rank; Instantaneous gets -1 so it sorts before
			/// everything else.
			/// </summary>
			private static int GetPosition(AnalysisType analysisType)
			{
				switch (analysisType)
				{
					case AnalysisType.Instantaneous:
						return -1;

					case AnalysisType.NotSet:
						return 0;

					case AnalysisType.Trend:
						return 1;

					case AnalysisType.Channel:
						return 2;
					case AnalysisType.Batch:
						return 3;
					case AnalysisType.Total:
						return 4;

					case AnalysisType.Statistical_DayWeek:
						return 5;
					case AnalysisType.Statistical_MonthDayWeek:
						return 6;
					case AnalysisType.Statistical_MonthDayWeek_Network_Pressure:
						return 7;
					case AnalysisType.Statistical_MonthDayWeek_LeakageDetection:
						return 8;
					case AnalysisType.Statistical_Interval:
						return 9;

					case AnalysisType.Statistical_Wssb_CombinedFlow:
						return 10;
					case AnalysisType.Statistical_Wssb_CombinedPressure:
						return 11;
					case AnalysisType.Statistical_Wssb_Combined:
						return 12;
					case AnalysisType.Statistical_SND:
						return 13;

					case AnalysisType.EnergyBalance_Day:
						return 14;
					case AnalysisType.EnergyBalance_Week:
						return 15;
					case AnalysisType.EnergyBalance_Month:
						return 16;
					case AnalysisType.EnergyBalance_Year:
						return 17;
					case AnalysisType.EnergyBalance_Free:
						return 18;
                    case AnalysisType.WaterBalance_Day:
                        return 19;
                    case AnalysisType.WaterBalance_Week:
                        return 20;
                    case AnalysisType.WaterBalance_Month:
                        return 21;
                    case AnalysisType.WaterBalance_Year:
                        return 22;
                    case AnalysisType.WaterBalance_Free:
                        return 23;

                    case AnalysisType.Import:
						return 24;
					case AnalysisType.Database:
						return 25;
					case AnalysisType.Vess:
						return 26;

					case AnalysisType.Statistical_Wssb_Flow:
						return 27;

					case AnalysisType.Statistical_Wssb_LeakageRates_Od:
						return 28;
				}

				// Types not listed are ranked by their numeric enum value.
				return (int)analysisType;
			}
		}

		#endregion
	}
}
