using System;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Shared.Logging;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTree;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.LiveDataInterfaces;
using Infragistics.Win;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections
{
	/// <summary>
	/// This model encapsulates logic to determine if a channel is selectable in a report. Handed one or more Channels it will determine if it can be selected in a report, 
	/// trend or live data display.
	/// </summary>
	public class ChannelSelectionModel
	{
		#region private class-members
		private readonly IDatabaseService _databaseService;
		private readonly EventLogger _logger = EventLogger.Instance;
		#endregion

		#region ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="ChannelSelectionModel"/> class.
		/// </summary>
		/// <param name="databaseService">Database service.</param>
		public ChannelSelectionModel(IDatabaseService databaseService)
		{
			_databaseService = databaseService;
		}

		#endregion

		#region IChannelSelectionModel implementation
		
		/// <summary>
		/// Determines whether a channel is selectable for a specific trend.
		/// </summary>
		/// <param name="configuration">The configuration.</param>
		/// <param name="channel">The channel.</param>
		/// <returns></returns>
		public bool IsTrendChannelSelectable(IConfiguration configuration, IChannel channel)
		{
			// check if channel is part of any batch setting
			if (ChannelBelongsToBatchSetting(channel, configuration, AnalysisType.All))
			{
				return true;
			}

			if (channel is IDigitalChannel digitalChannel && !digitalChannel.IsTrendSelectable)
			{
				return false;
			}

			try
			{
				// do not select channel if database is not available
				if (_databaseService?.StructuralDatabaseLayer != null)
				{
					return _databaseService.StructuralDatabaseLayer.IsDataAvailable(channel);
				}
			}
			catch (DatabaseException ex)
			{
				_logger.Error(ex);
			}

			return false;
		}

		/// <summary>
		/// Determines whether a channel is visible for a specific report.
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="device">The device.</param>
		/// <param name="analysisType">Type of the analysis.</param>
		/// <returns></returns>
		public bool IsReportChannelSelectable(IChannel channel, IDevice device, AnalysisType analysisType)
		{
			if (channel == null)
			{
				return false;
			}

			if (analysisType == AnalysisType.Unknown)
			{
				return false;
			}

			// check if channel is part of any batch setting
			if (ReportChannelBelongsToBatchSetting(channel, device, analysisType))
			{
				return true;
			}

			// if not batch setting was selected, this set all
			if (channel is IDigitalChannel digitalChannel)
			{
				return digitalChannel.IsReportSelectable;
			}

			if (channel is IAnalogChannel analogChannel)
			{
				if (analogChannel.AnalogValueType == AnalogChannelValueType.EthernetMeasuringStatus || analogChannel.AnalogValueType == AnalogChannelValueType.MeasurementErrorCode)
				{
					return false;
				}

				if (analogChannel.AnalogValueType == AnalogChannelValueType.MeterStatus)
				{
					return false;
				}

				// rules specific depending on data manager not satisfied --> evaluate based on default rules
				return IsAnalogChannelReportSelectable(analogChannel, device, analysisType);
			}

			_logger.Error($"{nameof(ChannelSelectionModel)}.{nameof(IsReportChannelSelectable)}: Unknown channel type {channel}");
			return false;
		}

		/// <summary>
		/// Determines which statistics columns for reports and tables are default selectable for the given <paramref name="channel"/>.
		/// </summary>
		/// <param name="channel">To determine selectable columns for.</param>
		/// <param name="device">The device of the channel.</param>
		/// <param name="analysisType">The report type.</param>
		/// <returns></returns>
		public SelectableColumns GetSelectableColumnsForReport(IChannel channel, IDevice device, AnalysisType analysisType)
		{
			if (channel == null)
			{
				return SelectableColumns.None;
			}

			if (channel is IAnalogChannel analogChannel) //  analog channel
			{
				if (!IsAnalogChannelReportSelectable(analogChannel, device, analysisType))
				{
					return SelectableColumns.None;
				}

				// check in which report type the analog channel is calculated. Based on this the IsReportSelectable is set above 
				if (TryApplyDataManagerRules(analogChannel, device, analysisType, out var selectableColumns))
				{
					return selectableColumns;
				}

				if (analogChannel.IsCounter)
				{
					// calculate volume counter statistic manually: ColumnStatusOrCounter have to be selected because volume counter needs a status channel to calculate
					selectableColumns = SelectableColumns.ColumnStatusOrCounter;
					if (DeviceInformation.SupportsAnalogChannelReportTotalCounter(device, analysisType, analogChannel))
					{
						selectableColumns |= SelectableColumns.ColumnInstantOrTotalCounter;
					}
					return selectableColumns;
				}
				if (analogChannel.IsIntegration)
				{
					return SelectableColumns.ColumnMin | SelectableColumns.ColumnMax | SelectableColumns.ColumnAverage | SelectableColumns.ColumnInstantOrTotalCounter | SelectableColumns.ColumnStatusOrCounter;
				}
				return SelectableColumns.ColumnMin | SelectableColumns.ColumnMax | SelectableColumns.ColumnAverage;
			}

			if (channel is IDigitalChannel digitalChannel) // status channel
			{
				// ReSharper disable once MergeIntoPattern
				if (digitalChannel.IsReportSelectable)
				{
					var selectableColumns = SelectableColumns.ColumnStatusOrCounter;
					if (DeviceInformation.SupportsDigitalChannelReportTotalCounter(device, analysisType, digitalChannel))
					{
						selectableColumns |= SelectableColumns.ColumnInstantOrTotalCounter;
					}
					return selectableColumns;
				}
				return SelectableColumns.None;
			}

			_logger.Error($"{nameof(ChannelSelectionModel)}.{nameof(GetSelectableColumnsForReport)}: Unknown channel type {channel}");
			return SelectableColumns.None;
		}

		/// <summary>
		/// Determines which batch settings can be selected.
		/// </summary>
		/// <param name="batchSetting">The batch setting.</param>
        /// <param name="analysisType">The ReportType.</param>
		/// <returns>selectable batch settings</returns>
		public static bool CanSelectBatchSetting(IBatchSetting batchSetting, AnalysisType analysisType)
		{
		    switch (analysisType)
		    {
                case AnalysisType.All:
                    return true;

                case AnalysisType.PeakValueReport:
		            return batchSetting.Number == 1;

                case AnalysisType.FormulaReport:
                    return batchSetting.Number == 2;

                case AnalysisType.HistogramReport:
                    return batchSetting.Number == 3;

                case AnalysisType.PressureProfileSummaryReport:
                    return batchSetting.Number == 4;
            }

            return false;
		}

		#endregion

		#region private IChannelSelectionModel implementation

		/// <summary>
		/// Determines whether a channel is selectable for a specific report.
		/// </summary>
		/// <param name="analogChannel">The analog channel.</param>
		/// <param name="device">The device.</param>
		/// <param name="reportType">Type of the report.</param>
		/// <returns>
		/// 	<c>true</c> if [is analog channel report selectable] [the specified analog channel]; otherwise, <c>false</c>.
		/// </returns>
		private bool IsAnalogChannelReportSelectable(IAnalogChannel analogChannel, IDevice device, AnalysisType reportType)
		{
			// do not select if channel is not visible (esp. after dynamic upgrade)
			if (!analogChannel.IsVisible)
			{
				return false;
			}

		    if (device == null)
		    {
                _logger.Error($"{nameof(ChannelSelectionModel)}.{nameof(IsAnalogChannelReportSelectable)}: Device is null.");
		        return false;
		    }

			if (device.DeviceType == DeviceType.DataManager)
			{
				return IsDataManagerAnalogChannelReportSelectable(analogChannel, device, reportType);
			}

			return true;
		}

		/// <summary>
		/// Determines whether an analog channel is selectable for a specific report.
		/// </summary>
		/// <param name="analogChannel">The analog channel.</param>
		/// <param name="device">The device.</param>
		/// <param name="reportType">Type of the report.</param>
		/// <returns>
		/// true if selectable; otherwise, false.
		/// </returns>
		private bool IsDataManagerAnalogChannelReportSelectable(IAnalogChannel analogChannel, IDevice device, AnalysisType reportType)
		{
			// GetSelectableColumnsForReport implemented the IsReportSelectable logic, so make sure that defaults in ChannelDatabaseLayer.VerifyAnalogChannelValues() are also implemented there
		    if (device.SubtypeInfo == SubDeviceType.EnviromentalBaseStation)
		    {
		        switch (reportType)
		        {
		            case AnalysisType.DaysSummaryReport:
		            case AnalysisType.BatchSummaryReport:
		            case AnalysisType.EventSummaryReport:

		                return !(analogChannel.AnalogValueType == AnalogChannelValueType.BatteryLevel);

                    case AnalysisType.PeakValueReport:

		                if (analogChannel.AnalogValueType == AnalogChannelValueType.EthernetValue ||
		                    analogChannel.AnalogValueType == AnalogChannelValueType.BatteryLevel)
		                {
		                    return true;
		                }

		                break;
		        }

		        return false;
		    }

		    if (IsDataManagerIntermediateReport(reportType))
			{
				switch (analogChannel.AnalogValueType)
				{
					case AnalogChannelValueType.RawCounter:
					case AnalogChannelValueType.NormalizedCounter:
					case AnalogChannelValueType.UncorrectedCounter:
					case AnalogChannelValueType.UncorrectedNormalizedCounter:
					case AnalogChannelValueType.EthernetCounterValue:
						// "if it has Ethernet, and it's a DM, and it's a counter channel, and it doesn't have a counter (i.e. channel value) for this report type, then return false (i.e. not selectable)"
					    return IsDataManagerCounterDataAvailable(analogChannel, device, reportType);
				}
			}
			else if (reportType == AnalysisType.PressureProfileReport)
			{
				switch (analogChannel.AnalogValueType)
				{
					case AnalogChannelValueType.Velocity:
					case AnalogChannelValueType.Pressure:
					case AnalogChannelValueType.BatteryLevel:
					case AnalogChannelValueType.EthernetValue:
						// only counter values are selectable in this report
						return false;
				}
			}

			return true;
		}


        /// <summary>
        /// Determines whether the required counter values for a data manager report or an intermediate report are available in the database for the configuration of the channel.
        /// </summary>
        /// <param name="analogChannel">The channel for which to check the counter value availability.</param>
        /// <param name="device">Device</param>
        /// <param name="reportType">Type of the report.</param>
        /// <returns>
        /// true if the specified report for the specified configuration supports DataManager-calculated counters and data is available in the database otherwise, false.
        /// </returns>
        private bool IsDataManagerCounterDataAvailable(IAnalogChannel analogChannel, IDevice device, AnalysisType reportType)
        {
            // Evaluate the possible DataManagerIntermediateCounterAvailable setting, depending on the configuration:
            // In case the analog channel has a force temperature but no force pressure, we have one configuration with uncorrected counter and another
            // one with normalized counter, so need to consider the case.
            IConfiguration channelsConfiguration = null;
            foreach (IConfiguration configuration in device.Configurations)
            {
                foreach (IChannel channel in configuration.Channels)
                {
                    if (channel.DatabaseId == analogChannel.DatabaseId)
                    {
                        channelsConfiguration = configuration;
                        break;
                    }
                }

                if (channelsConfiguration != null)
                {
                    break;
                }
            }
            if (channelsConfiguration == null)
            {
                return false;
            }

            bool calculatedDataManagerCountersAreAvailable = false;
            foreach (IAnalysis reportTypeInfo in channelsConfiguration.ReportTypes)
            {
                if (reportTypeInfo.AnalysisType == reportType)
                {
                    calculatedDataManagerCountersAreAvailable = reportTypeInfo.IsDataManagerIntermediateCounterAvailable;
                }
            }

            // We need counter values only for volume counter
            if (calculatedDataManagerCountersAreAvailable)
            {
                if (analogChannel.AnalogValueType == AnalogChannelValueType.UncorrectedCounter
                    || analogChannel.AnalogValueType == AnalogChannelValueType.EthernetCounterValue
                    || analogChannel.AnalogValueType == AnalogChannelValueType.NormalizedCounter
                    || analogChannel.AnalogValueType == AnalogChannelValueType.UncorrectedNormalizedCounter
                    || analogChannel.AnalogValueType == AnalogChannelValueType.RawCounter)
                {
                    calculatedDataManagerCountersAreAvailable = DatabaseContainsCounterValuesForDataManagerVolumeCounter(channelsConfiguration, analogChannel, reportType);
                }
            }

            return calculatedDataManagerCountersAreAvailable;
        }

        /// <summary>
        /// determines wether forced flow volume counter values are available for the given configuration/channel/report combination
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="analogChannel"></param>
        /// <param name="analysisType"></param>
        /// <returns></returns>
        private bool DatabaseContainsCounterValuesForDataManagerVolumeCounter(IConfiguration configuration, IAnalogChannel analogChannel, AnalysisType analysisType)
	    {
            // ReSharper disable once ConditionIsAlwaysTrueOrFalse
            if (_databaseService == null || !_databaseService.IsDatabaseLayerAvailable)
            {
                return false;
            }

            try
            {
                IMeasurementSizeInfo measurementSizeInfo = _databaseService.MeasurementDatabaseLayer.GetAvailableReportsPeriod(configuration.DatabaseId, analogChannel, Period.AllDataAvailable, analysisType);
                if (measurementSizeInfo == null || measurementSizeInfo.MeasurementCount == 0)
                {
                    return false;
                }
                return true;
            }
            catch (DatabaseException ex)
            {
                _logger.Error(ex);
            }

	        return false;
	    }

        /// <summary>
        /// Determines whether [is data manager intermediate report] [the specified report type].
        /// </summary>
        /// <param name="reportType">Type of the report.</param>
        /// <returns>
        /// 	<c>true</c> if [is data manager intermediate report] [the specified report type]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsDataManagerIntermediateReport(AnalysisType reportType)
		{
		    switch (reportType)
		    {
				case AnalysisType.IntermediateReportBatch:
		        case AnalysisType.IntermediateReportPressureProfile:
		        case AnalysisType.IntermediateReportHistogram:
		        case AnalysisType.IntermediateReportFormula:
		        case AnalysisType.ValveFunctionalCheckReport:
		        case AnalysisType.ReportB1Standard:
		        case AnalysisType.ReportB2Extended:
		        case AnalysisType.ReportB3DailyValues:
		        case AnalysisType.ReportB4MinMaxValues:
		        case AnalysisType.ReportB5Integrated:
		        case AnalysisType.ReportB6Compressed:
		        case AnalysisType.ReportB7SortableError:
		        case AnalysisType.ReportB8SortableNumbering:
		        case AnalysisType.ReportB9EventReport:
		        case AnalysisType.ReportB10DailyIntermediate:
		        case AnalysisType.ReportB11LimitIntermediate:
		            return true;
		        default:
                    return false;
		    }
		}

		/// <summary>
		/// Tries the apply rules for channels with device subtype enviromental base station or depending on report type.
		/// </summary>
		/// <param name="analogChannel">The analog channel.</param>
		/// <param name="device">The device.</param>
		/// <param name="reportType">Type of the report.</param>
		/// <param name="selectableColumns">The selectable columns.</param>
		/// <returns>
		///   <c>false</c> if no rule was applied and defaults have to be calculated.
		/// </returns>
		private bool TryApplyDataManagerRules(IAnalogChannel analogChannel, IDevice device, AnalysisType reportType, out SelectableColumns selectableColumns)
		{
		    if (device == null)
		    {
                _logger.Error($"{nameof(ChannelSelectionModel)}.{nameof(TryApplyDataManagerRules)}: Device is null.");
		        selectableColumns = SelectableColumns.None;
		        return false;
		    }

		    if (device.SubtypeInfo == SubDeviceType.EnviromentalBaseStation)
			{
				switch (reportType)
				{
					case AnalysisType.DaysSummaryReport:
					case AnalysisType.BatchSummaryReport:
					case AnalysisType.EventSummaryReport:

                        // Never activate MinMax columns for Enviroment Base Station channels
                        selectableColumns = SelectableColumns.ColumnStatusOrCounter;

                        if (DeviceInformation.SupportsAnalogChannelReportTotalCounter(device, reportType, analogChannel))
                        {
                            selectableColumns |= SelectableColumns.ColumnInstantOrTotalCounter;
                        }

					    return true;

					case AnalysisType.PeakValueReport:

						if ( analogChannel.AnalogValueType == AnalogChannelValueType.EthernetValue
							||analogChannel.AnalogValueType == AnalogChannelValueType.BatteryLevel)
						{
                            // Never activate MinMax columns for Enviroment Base Station channels
					        selectableColumns = SelectableColumns.ColumnStatusOrCounter;

					        if (DeviceInformation.SupportsAnalogChannelReportTotalCounter(device, reportType, analogChannel))
					        {
					            selectableColumns |= SelectableColumns.ColumnInstantOrTotalCounter;
					        }
					    }
                        else
						{
							selectableColumns = SelectableColumns.None;
						}

					    return true;
				}
				
			    selectableColumns = SelectableColumns.None;
                return true;
			}
			if (IsDataManagerIntermediateReport(reportType))
			{
				switch (analogChannel.AnalogValueType)
				{
					case AnalogChannelValueType.Velocity:
					case AnalogChannelValueType.Pressure:
					case AnalogChannelValueType.BatteryLevel:
					case AnalogChannelValueType.EthernetValue:

						selectableColumns = SelectableColumns.ColumnAverage;
						//DM inter hide extra column (only show average)
					    return true;

					case AnalogChannelValueType.RawCounter:
					case AnalogChannelValueType.NormalizedCounter:
					case AnalogChannelValueType.UncorrectedCounter:
					case AnalogChannelValueType.UncorrectedNormalizedCounter:
					case AnalogChannelValueType.EthernetCounterValue:
						
						// "if it has Ethernet, and it's a DM, and it's a counter channel, and it doesn't have a counter (i.e. channel value) for this report type, then return false (i.e. not selectable)"
					    var counterValuesAvailable = IsDataManagerCounterDataAvailable(analogChannel, device, reportType);

						if(counterValuesAvailable)
						{
							selectableColumns = SelectableColumns.ColumnStatusOrCounter;
						    if (DeviceInformation.SupportsAnalogChannelReportTotalCounter(device, reportType, analogChannel))
						    {
						        selectableColumns |= SelectableColumns.ColumnInstantOrTotalCounter;
						    }
                        }
						else
						{
							selectableColumns = SelectableColumns.None;
						}
						return true;					
				}
			}
			// summary reports show min, max and average for measured values
			else if (reportType == AnalysisType.EventSummaryReport
					 || reportType == AnalysisType.BatchSummaryReport 
					 || reportType == AnalysisType.DaysSummaryReport)
			{
				switch (analogChannel.AnalogValueType)
				{
					case AnalogChannelValueType.Velocity:
					case AnalogChannelValueType.Pressure:
					case AnalogChannelValueType.BatteryLevel:
					case AnalogChannelValueType.EthernetValue:
						selectableColumns = SelectableColumns.ColumnMin | SelectableColumns.ColumnMax | SelectableColumns.ColumnAverage;
						return true;

					case AnalogChannelValueType.RawCounter:
					case AnalogChannelValueType.NormalizedCounter:
					case AnalogChannelValueType.UncorrectedNormalizedCounter:
					case AnalogChannelValueType.UncorrectedCounter:
					case AnalogChannelValueType.EthernetCounterValue:
						
						selectableColumns = SelectableColumns.ColumnStatusOrCounter;
					    if (DeviceInformation.SupportsAnalogChannelReportTotalCounter(device, reportType, analogChannel))
					    {
					        selectableColumns |= SelectableColumns.ColumnInstantOrTotalCounter;
					    }
						return true;
				}
			}
			// for "normal" data manager reports do not enable stat columns for measured values
			else if (reportType == AnalysisType.PressureProfileReport)
			{
				switch (analogChannel.AnalogValueType)
				{
					case AnalogChannelValueType.RawCounter:
					case AnalogChannelValueType.NormalizedCounter:
					case AnalogChannelValueType.UncorrectedNormalizedCounter:
					case AnalogChannelValueType.UncorrectedCounter:
					case AnalogChannelValueType.EthernetCounterValue:
						
						selectableColumns = SelectableColumns.ColumnStatusOrCounter;
					    if (DeviceInformation.SupportsAnalogChannelReportTotalCounter(device, reportType, analogChannel))
					    {
					        selectableColumns |= SelectableColumns.ColumnInstantOrTotalCounter;
					    }
						return true;

					case AnalogChannelValueType.Velocity:
					case AnalogChannelValueType.Pressure:
					case AnalogChannelValueType.BatteryLevel:
					case AnalogChannelValueType.EthernetValue:
						// no stat columns
						selectableColumns = SelectableColumns.None;
						return true;
				}
			}

            selectableColumns = SelectableColumns.None;
            return false;
		}

		/// <summary>
		/// Determines if a channel is part of a batch setting of the given configuration with a given analysis type
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="configuration">The configuration.</param>
		/// <param name="analysisType">Type of the analysis.</param>
		/// <returns>
		/// 	<c>true</c> if [is channel part of a batch setting] [the specified channel]; otherwise, <c>false</c>.
		/// </returns>
		private bool ChannelBelongsToBatchSetting(IChannel channel, IConfiguration configuration, AnalysisType analysisType)
		{
			// iterate over batch settings to see if the channel is included
			foreach (var batchSetting in configuration.BatchSettings)
			{
				// ignore group settings
				if(!batchSetting.IsGroupSetting)
				{
					if (CanSelectBatchSetting(batchSetting, analysisType))
					{
						// iterate over all channel groups inside the batch setting
						foreach (var group in batchSetting.Groups)
						{
							// iterate over all channel numbers to see if the channel is included in the group
							foreach (var channelInGroup in group.ChannelInGroup)
							{
								// if we found it, return true
								if (channelInGroup.IsAnalog == channel.IsAnalog && channelInGroup.Number == channel.ChannelNumber)
								{
									return true;
								}
							}
						}
					}
				}
			}

			// none of the batches settings of the configuration contain this channel
			return false;
		}

		/// <summary>
		/// Determines if a channel is part of a batch setting, for a specific device and report type
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="device">The device.</param>
		/// <param name="analysisType">Type of the analysis.</param>
		/// <returns>
		/// 	<c>true</c> if [is channel part of a batch setting] [the specified channel]; otherwise, <c>false</c>.
		/// </returns>
		private bool ReportChannelBelongsToBatchSetting(IChannel channel, IDevice device, AnalysisType analysisType)
		{
			// iterate over all configurations and only check the configurations the given channel belongs to
			foreach (var configuration in device.Configurations)
			{
				foreach (var configurationChannel in configuration.Channels)
				{
					if (configurationChannel.DatabaseId == channel.DatabaseId && configurationChannel.IsAnalog == channel.IsAnalog)
					{
						// check the batch settings of the configuration the channel belongs to
						return ChannelBelongsToBatchSetting(channel, configuration, analysisType);
					}
				}
			}
			// none of the batches settings of the configuration contain this channel
			return false;
		}

		#endregion
	}
}
