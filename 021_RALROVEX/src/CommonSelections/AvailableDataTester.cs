/*
 * Answers, for a fixed set of configuration selections and an analysis type, whether data exist in
 * a period and which overall period the data span. Instantaneous analysis checks measurements on
 * the selected channels, while any other type checks reports on selected children of channel type;
 * both also look at device events and logbook entries of the configuration. The two range
 * properties shift each range found to device time with ApplyUtcSetting and merge it into one
 * period through UpdateLongestRange. They fall back to the configuration's range where nothing
 * more specific exists. Database errors are logged, after which the availability checks answer
 * false and the range properties rethrow.
 */
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Shared.Logging;
using System;
using System.Collections.ObjectModel;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections
{
    /// <summary>
    /// Provides helpful functions for creating available data reports
    /// </summary>
    public class AvailableDataTester
    {
        private readonly IDatabaseService _databaseService;
        private readonly Collection<ConfigurationSelection> _configurations;
        private readonly AnalysisType _reportType;
        /// <summary>
        /// Shared logger instance, used for every caught DatabaseException.
        /// </summary>
        private readonly EventLogger _logger = EventLogger.Instance;

        /// <summary>
        /// Initialize a new instance of the <see cref="AvailableDataTester"/> class, with the specified database layer, configugartions and report type
        /// </summary>
        /// <param name="databaseService">Database layer </param>
        /// <param name="configurations">Collection of selected configurations</param>
        /// <param name="reportType">Selected report type or measurement</param>
        public AvailableDataTester(IDatabaseService databaseService, Collection<ConfigurationSelection> configurations, AnalysisType reportType)
        {
            _databaseService = databaseService;
            _configurations = configurations;
            _reportType = reportType;
        }

        /// <summary>
        /// Returns <b>true</b> if the at least one of the configured channels or the connected device/configuration has data within the <paramref name="period"/>.
        /// </summary>
        /// <param name="period">The period, that is checked for data</param>
        public bool IsDataAvailable(IPeriod period)
        {
            // Without a database layer nothing is queried and the answer is false. Instantaneous
            // uses the measurement path, and every other type uses the report path.
            if (!_databaseService.IsDatabaseLayerAvailable)
            {
                return false;
            }
            if (_reportType == AnalysisType.Instantaneous)
            {
                return IsMeasurementDataAvailable(period);
            }
            return IsReportDataAvailable(period);
        }

        /// <summary>
        /// Returns the longest range for all configurations and selections.
        /// </summary>
        public IPeriod LongestMeasurementPeriod
        {
            get
            {
                try
                {
                    IPeriod allDataPeriod = Period.AllDataAvailable;
                    // Stays null until a first range is found, so a null result means no data was
                    // found or no database layer is available.
                    IPeriod longestRange = null;

                    if (!_databaseService.IsDatabaseLayerAvailable)
                    {
                        return null;
                    }
                    IMeasurementDatabaseLayer layer = _databaseService.MeasurementDatabaseLayer;
                    foreach (ConfigurationSelection config in _configurations)
                    {
                        IDevice device = config.ParentDevice;

                        // A selected configuration with no selected channels contributes only its
                        // configuration range, and is skipped if that range is null. A
                        // configuration that is neither selected nor has channels contributes
                        // nothing, since the branch below needs at least one channel.
                        if (config.IsConfigurationSelected.HasValue)
                        {
                            if (
                                config.IsConfigurationSelected.Value == true && 
                                config.SelectedChannels.Count == 0
                                )
                            {
                                IPeriod configurationPeriod = GetConfigurationRange(device, config.Configuration);
                                if (configurationPeriod == null)
                                {
                                    continue;
                                }
                                UpdateLongestRange(ref longestRange, configurationPeriod);
                                continue;
                            }
                        }

                        // With channels selected, the configuration's events range and each
                        // channel's measurement range are merged. The configuration range is used
                        // only when neither yields data.
                        if (config.SelectedChannels.Count != 0)
                        {
                            bool dataAvailableForConfiguration = false;
                            // check events first
                            IPeriod eventsRange = layer.GetAvailableEventsPeriod(config.Configuration.DatabaseId, Period.AllDataAvailable);
                            if (eventsRange != null)
                            {
                                UpdateLongestRange(ref longestRange, eventsRange);
                                dataAvailableForConfiguration = true;
                            }

                            foreach (IChannel channel in config.SelectedChannels)
                            {
                                // Channels whose range info is null or reports no measurements add
                                // nothing.
                                IMeasurementRangeInfo info = layer.GetAvailableMeasurementsRange(channel, allDataPeriod);
                                if (info != null && info.DatabaseContainsMeasurements)
                                {
                                    dataAvailableForConfiguration = true;
                                    // The range is shifted to device time before it is merged.
                                    IPeriod channelPeriod = ApplyUtcSetting(info.MeasurementRange, device);
                                    UpdateLongestRange(ref longestRange, channelPeriod);
                                }
                            }

                            if (!dataAvailableForConfiguration)
                            {
                                // if Measured range for configuration is not available
                                // without any selected channels then check configuration range
                                IPeriod configurationPeriod = GetConfigurationRange(device, config.Configuration);
                                if (configurationPeriod != null)
                                {
                                    UpdateLongestRange(ref longestRange, configurationPeriod);
                                }
                            }
                        }
                    }
                    // E.g. events spanning 1 to 5 and a channel spanning 3 to 9 give one period
                    // from 1 to 9.
                    return longestRange;
                }
                catch (DatabaseException ex)
                {
                    // The error is logged and then passed on to the caller unchanged.
                    _logger.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns the longest range for all report configurations and selections.
        /// </summary>
        public IPeriod LongestReportPeriod
        {
            get
            {
                try
                {
                    IPeriod allDataPeriod = Period.AllDataAvailable;
                    IPeriod longestRange = null;

                    if (!_databaseService.IsDatabaseLayerAvailable)
                    {
                        return null;
                    }
                    IMeasurementDatabaseLayer layer = _databaseService.MeasurementDatabaseLayer;
                    foreach (ConfigurationSelection config in _configurations)
                    {
                        // Only configurations with selected children count here. Unlike in the
                        // measurement range, a selected configuration without children adds
                        // nothing.
                        if (config.SelectedChildren.Count != 0)
                        {
                            IDevice device = config.ParentDevice;
                            bool dataAvailableForConfiguration = false;
                            bool dataAvailableForChildren = false;
                            // check events first
                            IPeriod eventsRange = layer.GetAvailableEventsPeriod(config.Configuration.DatabaseId, Period.AllDataAvailable);
                            if (eventsRange != null)
                            {
                                UpdateLongestRange(ref longestRange, eventsRange);
                                dataAvailableForConfiguration = true;
                            }

                            foreach (ChildSelection child in config.SelectedChildren)
                            {
                                // Only analog and digital channel children have report ranges; all
                                // other children are skipped.
                                if (child.DeviceType == DisplayDeviceTypes.AnalogChannel || 
                                    child.DeviceType == DisplayDeviceTypes.DigitalChannel)
                                {
                                    // The range is requested for the current analysis type, so
                                    // another report type can yield a different period.
                                    IMeasurementRangeInfo info = layer.GetAvailableReportsRange(
                                        config.Configuration.DatabaseId, child.Channel, allDataPeriod, _reportType);
                                    if (info != null && info.DatabaseContainsMeasurements)
                                    {
                                        dataAvailableForChildren = true;
                                        IPeriod availableTimeFrame = ApplyUtcSetting(info.MeasurementRange, device);
                                        UpdateLongestRange(ref longestRange, availableTimeFrame);
                                    }
                                }
                            }
                            // The configuration range is the fallback only when neither the events
                            // nor any channel child yielded data.
                            if (dataAvailableForChildren == false && dataAvailableForConfiguration == false)
                            {
                                // if Measured range for configuration is not available
                                // without any selected channels then check configuration range
                                IPeriod configurationPeriod = GetConfigurationRange(device, config.Configuration);
                                if (configurationPeriod != null)
                                {
                                    UpdateLongestRange(ref longestRange, configurationPeriod);
                                }
                            }
                        }
                    }
                    return longestRange;
                }
                catch (DatabaseException ex)
                {
                    _logger.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns the <paramref name="configuration"/> range with the given device's timezone value
        /// </summary>
        /// <param name="device"></param>
        /// <param name="configuration"></param>
        /// <returns></returns>
        private IPeriod GetConfigurationRange(IDevice device, IConfiguration configuration)
        {
            IStructuralDatabaseLayer layer = _databaseService.StructuralDatabaseLayer;
            // Without a structural layer there is no configuration range, and callers treat null
            // as no data.
            if (layer == null)
            {
                return null;
            }
            IPeriod configurationPeriod = layer.GetConfigurationRange(configuration);
            return ApplyUtcSetting(configurationPeriod, device);
        }

        /// <summary>
        /// Checks whether the device's utc setting is supported and returns device's time from utc time
        /// </summary>
        /// <param name="timeRange"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        private static IPeriod ApplyUtcSetting(IPeriod timeRange, IDevice device)
        {
            // A null range stays null, and with no device the range is returned unshifted.
            if (timeRange == null)
            {
                return null;
            }
            if (device == null)
            {
                return timeRange;
            }
            // Start and stop are converted from UTC to device time only for device types that
            // UtcConverter supports. The conversion is written into the given period object, which
            // is then returned.
            if (UtcConverter.DeviceSupportsUtc(device.DeviceType))
            {
                UtcConverter converter = new UtcConverter(device);
                timeRange.StartTime = converter.UtcToDeviceTime(timeRange.StartTime);
                timeRange.StopTime = converter.UtcToDeviceTime(timeRange.StopTime);
            }
            return timeRange;
        }

        /// <summary>
        /// Updates the <paramref name="longestRange"/> with the new range if the start time or stop time is before/after than the current values
        /// </summary>
        /// <param name="longestRange"></param>
        /// <param name="newRange"></param>
        private static void UpdateLongestRange(ref IPeriod longestRange, IPeriod newRange)
        {
            // The first range found is kept as the running result itself, and later ranges widen
            // that same object in place. E.g. a running range of 2 to 6 and a new range of 1 to 4
            // give 1 to 6; a new range of 3 to 8 then gives 1 to 8.
            if (longestRange == null)
            {
                longestRange = newRange;
                return;
            }
            if (newRange.StartTime < longestRange.StartTime)
            {
                longestRange.StartTime = newRange.StartTime;
            }
            if (longestRange.StopTime < newRange.StopTime)
            {
                longestRange.StopTime = newRange.StopTime;
            }
        }

        /// <summary>
        /// Returns <c>true</c> if any of the child of any configuration if the period contains measured data or
        /// any event in the period.
        /// </summary>
        private bool IsMeasurementDataAvailable(IPeriod period)
        {
            try
            {
                IMeasurementDatabaseLayer layer = _databaseService.MeasurementDatabaseLayer;
                foreach (ConfigurationSelection config in _configurations)
                {
                    // if configuration is selected but no child is selected
                    // Assuming that the current Server supports Measurement Range Per Configuration
                    if (config.IsConfigurationSelected.HasValue)
                    {
                        // A selected configuration without selected channels is answered by the
                        // structural layer alone. True ends the search, while false moves on to
                        // the next configuration without checking this one's events or logbooks.
                        if (
                            config.IsConfigurationSelected.Value == true && 
                            config.SelectedChannels.Count == 0
                            )
                        {
                            bool dataAvailable = _databaseService.StructuralDatabaseLayer.IsDataAvailable(config.Configuration,
                                                                           period);
                            if (dataAvailable)
                            {
                                return true;
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                    
                    // If channel selection is available, which means device has selection support, then proceed the old way
                    foreach (IChannel channel in config.SelectedChannels)
                    {
                        // Each channel is probed with a result limit of 1, so one measurement in
                        // the period is enough to answer true.
                        if (channel.IsAnalog)
                        {
                            DatabaseResultList<IAnalogMeasurement> firstMeasValue =
                                layer.GetAnalogMeasurements(channel,
                                                            period,
                                                            1);
                            if (firstMeasValue.Results.Count > 0)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            DatabaseResultList<IDigitalMeasurement> firstMeasValue =
                                layer.GetDigitalMeasurements(channel,
                                                             period,
                                                             1);
                            if (firstMeasValue.Results.Count > 0)
                            {
                                return true;
                            }
                        }
                    }

                    //Try events and logbooks
                    bool dataAvailableForEventsAndLogbooks = CheckEventsAndLogbooks(period, config);
                    // Events and logbooks are checked after the channels, for every configuration
                    // that reaches this point.
                    if (dataAvailableForEventsAndLogbooks)
                    {
                        return true;
                    }
                }
            }
            catch (DatabaseException ex)
            {
                // A database error is logged and ends the whole search with false.
                _logger.Error(ex);
            }

            return false;
        }

        /// <summary>
        /// Returns <c>true</c> if any of the child of any configuration contains data in the specified period. Checks events and logbooks, too.
        /// </summary>
        private bool IsReportDataAvailable(IPeriod period)
        {
            try
            {
                IMeasurementDatabaseLayer layer = _databaseService.MeasurementDatabaseLayer;
                foreach (ConfigurationSelection config in _configurations)
                {
                    // Children other than analog or digital channels are skipped. The first
                    // channel with report data for the analysis type answers true.
                    foreach (ChildSelection child in config.SelectedChildren)
                    {
                        if (child.DeviceType == DisplayDeviceTypes.AnalogChannel || child.DeviceType == DisplayDeviceTypes.DigitalChannel)
                        {
                            bool dataAvailable = layer.IsReportDataAvailable(config.Configuration.DatabaseId, child.Channel, period, _reportType);
                            if (dataAvailable)
                            {
                                return true;
                            }
                        }
                    }

                    //Try events and logbooks
                    bool dataAvailableForEventsAndLogbooks = CheckEventsAndLogbooks(period, config);
                    // Events and logbooks are checked even for configurations without any channel
                    // children.
                    if (dataAvailableForEventsAndLogbooks)
                    {
                        return true;
                    }
                }
            }
            catch (DatabaseException ex)
            {
                // A database error is logged and ends the whole search with false.
                _logger.Error(ex);
            }

            return false;
        }

        /// <summary>
        /// Checks whether the given configuration has any events on the specified date range
        /// </summary>
        /// <param name="period"></param>
        /// <param name="selectedConfiguration"></param>
        /// <returns></returns>
        private bool CheckEventsAndLogbooks(IPeriod period, ConfigurationSelection selectedConfiguration)
        {
            // Asks for at most one device event in the period, since one is enough.
            DatabaseResultList<IDeviceEvent> deviceEvents =
                _databaseService.MeasurementDatabaseLayer.GetDeviceEvents(selectedConfiguration.Configuration,
                                                                            period, 1);
            if (deviceEvents.Results.Count > 0)
            {
                return true;
            }

            // Logbook entries are requested without a limit, and any entry answers true.
            DatabaseResultList<Interfaces.BusinessEntities.Probenehmer.ILogbook> logbooks = _databaseService.MeasurementDatabaseLayer.GetLogbookEntries(selectedConfiguration.Configuration, period);
            if (logbooks.Results.Count > 0)
            {
                return true;
            }
            return false;
        }
    }
}
