/*
 * Loads analog and digital measurements for the selected configurations and time slots from the
 * database service into a MeasurementCache, and serves them to charts as ValueEntry lists and to
 * an Infragistics grid as formatted, coloured TableValue cells. InitOrUpdate must run first. It
 * sorts the time slots, builds one MeasurementGroup of combined channel columns per slot, and
 * computes which slots and channels still need loading. LoadValues then pages the data in, channel
 * by channel and slot by slot, reporting progress and honouring cancellation. Grid cells are read
 * through a sliding window of about 500 rows, rebuilt whenever a requested row falls outside it.
 * Chart results are kept per channel so nearest-value lookups can search them later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Runtime;
using System.Text;
using System.Windows.Forms;
using AutoRanging;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.BusinessEntities.Tables;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using Jalvirio.Shared.Logging;
using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;
using VisualizationResources = Jalvirio.Fdm.Common.Resources.Visualization.Resources;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
    public class MeasurementDataManager3 : IDataManager2
    {
        /// <summary>
        /// Cell background colours. Because later assignments overwrite earlier ones in
        /// CreateTableValue, orange for manipulated data ends up on top of red, gray and yellow.
        /// </summary>
        private static readonly Color ColorRed = Color.Red;
        private static readonly Color ColorGray = Color.LightGray;
        private static readonly Color ColorOrange = Color.Orange;
        private static readonly Color ColorYellow = Color.Yellow;

        /// <summary>
        /// Maximum number of measurements requested per database call; a page of exactly this size
        /// makes the loaders ask for another page.
        /// </summary>
        private const int MAX_DB_VALUES = 1000000;

        /// <summary>
        /// Holds the last list GetValues produced for each combined channel; SearchNearestCellValue
        /// can only answer for channels present here.
        /// </summary>
        private readonly IDictionary<CombinedChannelInfo, IList<ValueEntry>> _chartCache = new Dictionary<CombinedChannelInfo, IList<ValueEntry>>();
        /// <summary>
        /// Maps a grid column index to the combined channel shown in that column; timestamp columns
        /// have no entry.
        /// </summary>
        private readonly IDictionary<int, CombinedChannelInfo> _columnIndexInfo = new Dictionary<int, CombinedChannelInfo>();
        private readonly EventLogger _logger = EventLogger.Instance;
        private readonly IList<string> _columnHeaderTitles = new List<string>();
        /// <summary>
        /// Orders fetched measurement lists so that the first and last element give the covered
        /// time span.
        /// </summary>
        private readonly MeasurementDateComparer _comparer = new MeasurementDateComparer();
        private readonly MeasurementCache _cache = new MeasurementCache();
        /// <summary>
        /// Records which member channel of a combined channel covers which time span, so a
        /// measurement timestamp can be resolved to its ChannelInfo.
        /// </summary>
        private readonly ChannelInfoByTimestampCache _channelInfoByTimeStamps = new ChannelInfoByTimestampCache();

        /// <summary>
        /// Memory fail point reservation for one analog value (float), one timestamp (long) and object overhead, when fetching values from the database.
        /// </summary>
        private const int MEMORY_FAILPOINT_RESERVATION_FOR_MAX_ANALOG_VALUES = 112;

        /// <summary>
        /// Memory fail point reservation for one digital value (bool / byte) and one timestamp (long) and object overhead, when fetching values from the database.
        /// </summary>
        private const int MEMORY_FAILPOINT_RESERVATION_FOR_MAX_DIGITAL_VALUES = 112;

        /// <summary>
        /// Megabytes estimated per MAX_DB_VALUES measurements when
        /// DetermineIfSpecialBatchHandlingShallBeUsed probes whether a whole batch fits in memory.
        /// </summary>
        private const int MEMORY_RESERVATION_FOR_SIZE_ESTIMATION = 80;

        /// <summary>
        /// Masking with 3 keeps only the two lowest bits of a state, giving the base state in
        /// GetProbenehmerStateBackgroundColor. For example, a state value of 6 (binary 110) has
        /// base 2.
        /// </summary>
        private const int PROBENEHMER_BASE_STATE_MASK = 3;

        private readonly IDatabaseService _databaseService;
        private IList<IPeriod> _selectedTimeSlots;
        private ICollection<ConfigurationSelection> _selectedConfigurations;
        private VisualizationDataIntegrityType _baseDataIntegrity;
        /// <summary>
        /// One entry per grid column, holding the index of the time slot that column belongs to.
        /// IsTimestampColumn detects a new slot where this index increases.
        /// </summary>
        private IList<int> _timestampColumnPosition;
        /// <summary>
        /// Grid row window keyed by each row's main timestamp; each value array holds one slot per
        /// grid column.
        /// </summary>
        private SortedList<IExtendedDateTime, object[]> _tableCache;

        /// <summary>
        /// Inclusive first and last row currently held in _tableCache. Start greater than stop
        /// marks the window as stale.
        /// </summary>
        private int _tableCacheStartRow;
        private int _tableCacheStopRow;

        /// <summary>
        /// Window height for _tableCache; UpdateTableCache loads up to this many rows plus one,
        /// roughly centred on the requested row.
        /// </summary>
        private const int TABLE_CACHE_ROW_SIZE = 500;
        private MeasurementCacheLoadInfo _cacheLoadInfo;
        /// <summary>
        /// Set by CancelLoadValues and polled between time slots and database pages in LoadValues
        /// and the loaders; reset at the start of each LoadValues.
        /// </summary>
        private bool _isCancelLoadValue;
        private const int ANALOGUE_MEASUREMENTS_DATA_REDUCTION_LIMIT = 500;
        private const int DIGITAL_MEASUREMENTS_DATA_REDUCTION_LIMIT = 400;
        /// <summary>
        /// True when a batch selection is too large to hold in memory. The measurement cache then
        /// keeps only reduced data, and the grid reads full values straight from the database.
        /// </summary>
        private bool _useReducedDataForLargeBatches;
        private bool _isReducedDataVolume;

        public MeasurementDataManager3(IDatabaseService databaseService)
        {
            _databaseService = databaseService;
        }

        public event EventHandler<ProgressEventArgs> Progress;

        public VisualizationDataIntegrityType DataIntegrity { get; private set; }
        /// <summary>
        /// Reports reduction if the last GetValues call thinned its data or if large-batch handling
        /// is active; the setter only affects the first part.
        /// </summary>
        public bool ReducedDataVolume
        {
            get {
                return _isReducedDataVolume || _useReducedDataForLargeBatches;
            }
            private set {
                _isReducedDataVolume = value;
            }
        }

        public IList<MeasurementGroup> MeasurementGroups { get; private set; }

        public int RowCount
        {
            get { return _cache.RowCount; }
        }

        public int ColumnCount { get; private set; }

        /// <summary>
        /// Spans from the earliest timestamp in the first cache row to the latest in the last row,
        /// widened to the sampler range when one exists. For example, sampler range 08:00–12:00 and
        /// cache rows 09:00–13:00 give 08:00–13:00. Returns null when the cache is empty or no
        /// bound can be found.
        /// </summary>
        public IPeriod TotalPeriod {
            get {
                if (_cache.RowCount == 0)
                    return null;

                DateTime? firstAvailableTime = null;
                DateTime? lastAvailableTime = null;

                IPeriod samplerAllDataAvailableRange = DetermineSamplerAllDataAvailableRange();
                if (samplerAllDataAvailableRange != null) {
                    firstAvailableTime = samplerAllDataAvailableRange.StartTime;
                    lastAvailableTime = samplerAllDataAvailableRange.StopTime;
                }

                // Each row carries one timestamp per time slot, some possibly null; only the
                // non-null ones take part in the minimum.
                IExtendedDateTime[] timestamps = _cache.GetTimestampsForRow(0);
                foreach (var timestamp in timestamps) {
                    if (timestamp == null)
                        continue;

                    if (!firstAvailableTime.HasValue) {
                        firstAvailableTime = timestamp.TimeStamp;
                    }
                    else {
                        if (timestamp.TimeStamp < firstAvailableTime) {
                            firstAvailableTime = timestamp.TimeStamp;
                        }
                    }
                }

                timestamps = _cache.GetTimestampsForRow(_cache.RowCount - 1);
                foreach (var timestamp in timestamps) {
                    if (timestamp == null)
                        continue;

                    if (!lastAvailableTime.HasValue) {
                        lastAvailableTime = timestamp.TimeStamp;
                    }
                    else {
                        if (timestamp.TimeStamp > lastAvailableTime) {
                            lastAvailableTime = timestamp.TimeStamp;
                        }
                    }
                }

                if (firstAvailableTime.HasValue && lastAvailableTime.HasValue) {
                    return new Period(firstAvailableTime.Value, lastAvailableTime.Value);
                }

                return null;
            }
        }

        /// <summary>
        /// Throws until InitOrUpdate has created the load info. Reading this property has side
        /// effects: when nothing needs loading, it applies the selected time slots to the cache and
        /// forces a garbage collection.
        /// </summary>
        public bool IsLoadingNecessary {
            get {
                if (_cacheLoadInfo == null) {
                    throw new InvalidOperationException("InitOrUpdate was not called.");
                }
                var loadingNecessary = _cacheLoadInfo.IsLoadingNecessary;
                if (!loadingNecessary) {
                    _cache.InitOrUpdateTimeSlots(_selectedTimeSlots);
                    GC.Collect();
                }
                return loadingNecessary;
            }
        }

        /// <summary>
        /// Resets the layout for a new selection. GenerateMeasurementGroups needs the sorted slots
        /// and the fresh _timestampColumnPosition list. InitColumnHeaderTitles needs the groups it
        /// produces. The load info needs the channel columns in _columnIndexInfo, so this order
        /// must be kept.
        /// </summary>
        public void InitOrUpdate(ICollection<ConfigurationSelection> selectedConfigurations, IList<IPeriod> selectedTimeSlots)
        {
            _selectedConfigurations = selectedConfigurations;
            var tempTimeslots = new List<IPeriod>(selectedTimeSlots);
            // Sorts by duration, longest first, so the longest slot becomes group 0.
            // UpdateTableCache aligns all other slots to that first slot's start.
            tempTimeslots.Sort((p1, p2) => p2.Duration.CompareTo(p1.Duration));
            _selectedTimeSlots = tempTimeslots;
            var extendedDateTimeComparer = new ExtendedDateTimeComparer();
            // The comparer lets rows be keyed and matched by ExtendedDateTime, which carries the
            // additional-hour flag besides the time.
            _tableCache = new SortedList<IExtendedDateTime, object[]>(extendedDateTimeComparer);
            _timestampColumnPosition = new List<int>();

            GenerateMeasurementGroups();
            InitColumnHeaderTitles();

            _cacheLoadInfo = new MeasurementCacheLoadInfo(_cache, _columnIndexInfo.Values, _selectedTimeSlots);
            _tableCacheStartRow = RowCount + 1; // Must be greater than _tableCacheStopRow, so the next access to _tableCache will trigger the reload.
            _tableCacheStopRow = -1;
        }

        public void SetBaseDataIntegrity(VisualizationDataIntegrityType baseDataIntegrity)
        {
            _baseDataIntegrity = baseDataIntegrity;
        }

        public void CancelLoadValues()
        {
            _isCancelLoadValue = true;
        }

        /// <summary>
        /// Digital channels get 0. For analog channels, the result is the largest precision over
        /// all member channels. A channel with a standard or GUI format contributes the precision
        /// of the lower of its two formats, measured on a fixed sample value. Otherwise it
        /// contributes its own Precision.
        /// </summary>
        public byte GetPrecision(CombinedChannelInfo combinedChannelInfo)
        {
            byte precision = 0;
            if (!combinedChannelInfo.IsAnalog) {
                return precision;
            }

            foreach (ChannelInfo channelInfo in combinedChannelInfo.Channels) {
                var analogChannel = (IAnalogChannel)channelInfo.Channel;

                if (analogChannel.StandardFormat != FormatId.None
                    || analogChannel.GuiFormat != FormatId.None) {
                    // In case of formated values we look for the largest format, which is lower or equal to both the standard and the gui format.
                    // Reason: the standard format might have more digits than the gui format (guif1 > stdf1), then for instance -4.99999 will be
                    // displayed as "5.00000", which is nice. And -4.9 will be displayed as "-4.90000" which looks a bit strange.
                    var formatId = UnitConverter.GetLowestFormatId(analogChannel.StandardFormat, analogChannel.GuiFormat);
                    byte precisionFromFormat = UnitConverter.GetPrecision(0.23456789, formatId);
                    precision = Math.Max(precision, precisionFromFormat);
                }
                else {
                    precision = Math.Max(precision, analogChannel.Precision);
                }
            }
            return precision;
        }

        /// <summary>
        /// Fetches the cached measurements of a channel for the visible span and thins them when
        /// there are more than 500 analog or 400 digital values. Each value is paired with display
        /// precision or a tooltip. Measurements whose timestamp maps to no member channel are
        /// dropped. visiblePixels is not read. The list replaces any earlier entry in _chartCache.
        /// </summary>
        public IList<ValueEntry> GetValues(CombinedChannelInfo combinedChannelInfo, IPeriod visibleTimespan, int visiblePixels)
        {
            if (combinedChannelInfo == null) {
                throw new ArgumentNullException("combinedChannelInfo");
            }

            ReducedDataVolume = false;
            var values = new List<ValueEntry>();
            if (combinedChannelInfo.IsAnalog) {
                IList<IAnalogMeasurement> analogMeasurements = _cache.GetAnalogMeasurements(combinedChannelInfo, visibleTimespan);
                if (analogMeasurements.Count > ANALOGUE_MEASUREMENTS_DATA_REDUCTION_LIMIT) {
                    ReducedDataVolume = true;
                    analogMeasurements = AnalogueMeasurementReduction.ReduceData(analogMeasurements);
                }
                else {
                    ReducedDataVolume = false;
                }

                // Logbook devices get their values converted into the channel's GUI unit and
                // scaled for the chart. Autorange resolves to the unit DetermineAutorangeUnit
                // stored during loading. Other devices keep raw values and the channel precision.
                var hasLogbook = combinedChannelInfo.Device != null && DeviceInformation.SupportsLogbook(combinedChannelInfo.Device);
                if (hasLogbook) {
                    foreach (var analogMeasurement in analogMeasurements) {
                        ChannelInfo channelInfo = _channelInfoByTimeStamps.GetChannelInfo(combinedChannelInfo, analogMeasurement.Timestamp);
                        if (channelInfo == null) {
                            continue;
                        }
                        var analogChannel = (IAnalogChannel)channelInfo.Channel;
                        // Works on a clone so the converted value does not overwrite the
                        // measurement held in the cache.
                        var convertedAnalogMeasurement = (IAnalogMeasurement)analogMeasurement.Clone();
                        if (analogChannel.GuiUnit != UnitId.NoConversion) {
                            UnitId guiUnitId = analogChannel.GuiUnit;
                            if (guiUnitId == UnitId.Autorange) {
                                guiUnitId = combinedChannelInfo.AutoRangeUnit;
                            }
                            var unitValue = new UnitValuePair(analogChannel.StandardUnit, analogMeasurement.Value);
                            var convertedValue = UnitConverter.Convert(unitValue, guiUnitId);
                            double chartValue = UnitConverter.FormatToChartValue(convertedValue, analogChannel.StandardUnit, analogChannel.Scale,
                                analogChannel.StandardFormat, analogChannel.GuiFormat);
                            convertedAnalogMeasurement.Value = Convert.ToSingle(chartValue);
                        }
                        var precision = UnitConverter.GetPrecision(convertedAnalogMeasurement.Value, analogChannel.GuiFormat);
                        values.Add(new ValueEntry(convertedAnalogMeasurement, precision));
                    }
                }
                else {
                    foreach (var analogMeasurement in analogMeasurements) {
                        ChannelInfo channelInfo = _channelInfoByTimeStamps.GetChannelInfo(combinedChannelInfo, analogMeasurement.Timestamp);
                        if (channelInfo == null) {
                            continue;
                        }
                        var analogChannel = (IAnalogChannel)channelInfo.Channel;
                        values.Add(new ValueEntry(analogMeasurement, analogChannel.Precision));
                    }
                }
            }
            else {
                var digitalMeasurements = _cache.GetDigitalMeasurements(combinedChannelInfo, visibleTimespan);
                // Unlike the analog branch, the flag is only ever set to true here. The false
                // written at the method start stands when there is no reduction.
                if (digitalMeasurements.Count > DIGITAL_MEASUREMENTS_DATA_REDUCTION_LIMIT) {
                    ReducedDataVolume = true;
                    digitalMeasurements = DigitalMeasurementReduction.ReduceData(digitalMeasurements);
                }
                foreach (IDigitalMeasurement digitalMeasurement in digitalMeasurements) {
                    ChannelInfo channelInfo = _channelInfoByTimeStamps.GetChannelInfo(combinedChannelInfo, digitalMeasurement.Timestamp);
                    if (channelInfo == null) {
                        continue;
                    }
                    string displayValue = MeasurementFormatter.GetDigitalChannelValue((IDigitalChannel)channelInfo.Channel, digitalMeasurement.Value);
                    values.Add(new ValueEntry(digitalMeasurement, 0) { ToolTip = displayValue });
                }
            }
            if (_chartCache.ContainsKey(combinedChannelInfo)) {
                _chartCache[combinedChannelInfo] = values;
            }
            else {
                _chartCache.Add(combinedChannelInfo, values);
            }
            return values;
        }

        /// <summary>
        /// Calculates a period, which is between <param name="visiblePeriod"/> and <param name="maximumPeriod"/>.
        /// The <param name="maximumPeriod"/> is only used, when measurement data exists in the database.
        /// The difference between visiblePeriod and adjustedPeriod is at maximun <param name="maxIncrease"/>.
        /// </summary>
        /// <returns>Adjusted period.</returns>
        public IPeriod CalculateAdjustedPeriod(CombinedChannelInfo channelInfo, IPeriod visiblePeriod, IPeriod maximumPeriod, TimeSpan maxIncrease)
        {
            if (channelInfo == null) {
                throw new ArgumentNullException("channelInfo");
            }
            if (visiblePeriod == null) {
                throw new ArgumentNullException("visiblePeriod");
            }
            if (maximumPeriod == null) {
                throw new ArgumentNullException("maximumPeriod");
            }
            var minimalAdjustedPeriod = new Period(visiblePeriod.StartTime, visiblePeriod.StopTime);
            // A zero or negative allowance, or a missing database layer, leaves the visible period
            // unchanged.
            if (maxIncrease <= TimeSpan.Zero) {
                return minimalAdjustedPeriod;
            }

            if (!_databaseService.IsDatabaseLayerAvailable) {
                return minimalAdjustedPeriod;
            }

            var increment = TimeSpan.FromMinutes(1);
            if (maxIncrease < increment) {
                increment = maxIncrease;
            }

            var moreDataToCheck = true;
            // A side already at or beyond the maximum bound is never extended or searched.
            bool startTimeIsMinimum = visiblePeriod.StartTime <= maximumPeriod.StartTime;
            bool stopTimeIsMaximum = maximumPeriod.StopTime <= visiblePeriod.StopTime;

            do {
                if (!startTimeIsMinimum) {
                    minimalAdjustedPeriod.StartTime = minimalAdjustedPeriod.StartTime - increment;
                    if (minimalAdjustedPeriod.StartTime < maximumPeriod.StartTime) {
                        minimalAdjustedPeriod.StartTime = maximumPeriod.StartTime;
                    }
                }

                if (!stopTimeIsMaximum) {
                    minimalAdjustedPeriod.StopTime = minimalAdjustedPeriod.StopTime + increment;
                    if (minimalAdjustedPeriod.StopTime > maximumPeriod.StopTime) {
                        minimalAdjustedPeriod.StopTime = maximumPeriod.StopTime;
                    }
                }

                if (!startTimeIsMinimum) {
                    if (channelInfo.IsAnalog) {
                        // Searches only up to 1 ms before the visible start, so values inside the
                        // visible period are not counted. Scanning backwards takes the measurement
                        // nearest the start, which becomes the new start and stops further growth
                        // on this side.
                        var analogMeasurements = _cache.GetAnalogMeasurements(channelInfo, new Period(minimalAdjustedPeriod.StartTime, visiblePeriod.StartTime.AddMilliseconds(-1)));
                        for (var i = analogMeasurements.Count - 1; i >= 0; i--) {
                            DateTime timestamp = analogMeasurements[i].Timestamp;
                            if (timestamp < visiblePeriod.StartTime) {
                                minimalAdjustedPeriod.StartTime = timestamp;
                                startTimeIsMinimum = true;
                                break;
                            }
                        }
                    }
                    else {
                        var digitalMeasurements = _cache.GetDigitalMeasurements(channelInfo, new Period(minimalAdjustedPeriod.StartTime, visiblePeriod.StartTime.AddMilliseconds(-1)));
                        for (var i = digitalMeasurements.Count - 1; i >= 0; i--) {
                            DateTime timestamp = digitalMeasurements[i].Timestamp;
                            if (timestamp < visiblePeriod.StartTime) {
                                minimalAdjustedPeriod.StartTime = timestamp;
                                startTimeIsMinimum = true;
                                break;
                            }
                        }
                    }
                }

                if (!stopTimeIsMaximum) {
                    if (channelInfo.IsAnalog) {
                        // Mirrors the start side: it looks from 1 ms after the visible stop and
                        // takes the first later measurement as the new stop.
                        var analogMeasurements = _cache.GetAnalogMeasurements(channelInfo, new Period(visiblePeriod.StopTime.AddMilliseconds(1), minimalAdjustedPeriod.StopTime));
                        for (var i = 0; i < analogMeasurements.Count; i++) {
                            DateTime timestamp = analogMeasurements[i].Timestamp;
                            if (timestamp > visiblePeriod.StopTime) {
                                minimalAdjustedPeriod.StopTime = timestamp;
                                stopTimeIsMaximum = true;
                                break;
                            }
                        }
                    }
                    else {
                        var digitalMeasurements = _cache.GetDigitalMeasurements(channelInfo, new Period(visiblePeriod.StopTime.AddMilliseconds(1), minimalAdjustedPeriod.StopTime));
                        for (var i = 0; i < digitalMeasurements.Count; i++) {
                            DateTime timestamp = digitalMeasurements[i].Timestamp;
                            if (timestamp > visiblePeriod.StopTime) {
                                minimalAdjustedPeriod.StopTime = timestamp;
                                stopTimeIsMaximum = true;
                                break;
                            }
                        }
                    }
                }

                // Reaching a maximum bound by clamping also ends the search on that side.
                if (minimalAdjustedPeriod.StartTime == maximumPeriod.StartTime) {
                    startTimeIsMinimum = true;
                }
                if (minimalAdjustedPeriod.StopTime == maximumPeriod.StopTime) {
                    stopTimeIsMaximum = true;
                }
                if (startTimeIsMinimum) {
                    if (stopTimeIsMaximum) {
                        moreDataToCheck = false;
                    }
                }
                // The loop ends once both sides are settled or the increment has reached
                // maxIncrease. For example, with maxIncrease of 30 s the increment starts at 30 s,
                // so only one pass runs.
                if (increment >= maxIncrease) {
                    moreDataToCheck = false;
                }
                var doubleMinutes = (increment.TotalMinutes * 2);
                increment = TimeSpan.FromMinutes(doubleMinutes);
            } while (moreDataToCheck);
            return minimalAdjustedPeriod;
        }

        /// <summary>
        /// Works on the list GetValues last stored for the channel, so it returns null until
        /// GetValues has run for it. Measurements flagged as additional hour are skipped. An exact
        /// timestamp match wins; otherwise the nearer of the two neighbours is taken. On a tie the
        /// later one is chosen, since the earlier one must be strictly closer. A timestamp after
        /// all values yields null.
        /// </summary>
        public NearestCellValue SearchNearestCellValue(CombinedChannelInfo channelInfo, ColumnType columnType, DateTime timestamp)
        {
            if (channelInfo == null) {
                throw new ArgumentNullException("channelInfo");
            }

            if (!_chartCache.ContainsKey(channelInfo))
                return null;

            IList<ValueEntry> values = _chartCache[channelInfo];

            IMeasurement mainMeasurement = null;
            IMeasurement lastMeasurement = null;
            foreach (ValueEntry valueEntry in values) {
                var measurement = (IMeasurement)valueEntry.Entry;
                if (measurement.IsAdditionalHour) continue;
                if (measurement.Timestamp == timestamp) {
                    mainMeasurement = measurement;
                    break;
                }
                if (measurement.Timestamp > timestamp) {
                    if (lastMeasurement != null && timestamp - lastMeasurement.Timestamp < (measurement.Timestamp - timestamp)) {
                        mainMeasurement = lastMeasurement;
                        break;
                    }
                    mainMeasurement = measurement;
                    break;
                }
                lastMeasurement = measurement;
            }
            if (mainMeasurement == null)
                return null;
            TableValue tableValue;
            // Devices without logbook support get the fully styled cell. For logbook devices, only
            // analog values are shown, formatted with the lower of the GUI and standard formats of
            // the first member channel; digital values give null.
            if (IsDataLogger(channelInfo.Device)) {
                tableValue = CreateTableValue(mainMeasurement, channelInfo);
            }
            else {
                var analogMeasurement = mainMeasurement as IAnalogMeasurement;
                var analogChannel = channelInfo.Channels.First().Channel as IAnalogChannel;
                if (analogMeasurement != null && analogChannel != null) {
                    FormatId lowestFormatId = UnitConverter.GetLowestFormatId(analogChannel.GuiFormat, analogChannel.StandardFormat);
                    string formatedValue = UnitConverter.FormatValue(analogMeasurement.Value, lowestFormatId);
                    tableValue = new TableValue(formatedValue);
                }
                else {
                    return null;
                }
            }
            return new NearestCellValue(tableValue, mainMeasurement.Timestamp);
        }

        /// <summary>
        /// Loads each pending combined channel for each pending time slot, in that nested order.
        /// Progress is sent before each step as a truncated percentage. For example, 2 channels × 3
        /// slots report 0, 16, 33, 50, 66 and 83, then 100. Each step's result is examined at the
        /// top of the next step.
        /// </summary>
        public LoadValuesResult LoadValues()
        {
            _isCancelLoadValue = false;
            if (!_cacheLoadInfo.IsLoadingNecessary) {
                return LoadValuesResult.Successful;
            }
            // Drops previously cached data when the load info says the new selection cannot reuse
            // it; the timestamp-to-channel map is cleared with it so both stay consistent.
            if (_cacheLoadInfo.IsClearCacheNecessary) {
                _cache.ClearCache();
                _channelInfoByTimeStamps.Clear();
            }
            _cache.InitOrUpdateTimeSlots(_cacheLoadInfo.TimeslotsToLoad);
            // Must be decided before any loading, because the loaders use this flag to choose
            // which cache receives full and which receives reduced data.
            _useReducedDataForLargeBatches = DetermineIfSpecialBatchHandlingShallBeUsed();

            int totalChannelTimeslotToLoad = _cacheLoadInfo.TimeslotsToLoad.Count * _cacheLoadInfo.ChannelsToLoad.Count;
            int currentIteration = 0;
            var progressSender = Guid.NewGuid();
            LoadValuesResult result = LoadValuesResult.Successful;
            foreach (CombinedChannelInfo combinedChannelInfo in _cacheLoadInfo.ChannelsToLoad) {
                foreach (IPeriod timeslot in _cacheLoadInfo.TimeslotsToLoad) {
                    var progress = ((double)(currentIteration) / (double)totalChannelTimeslotToLoad) * 100;
                    string infoText = string.Format(CultureInfo.InvariantCulture, SharedUserInterface.Str_LoadChannelProgress, combinedChannelInfo.Tag);
                    SendProgress((int)progress, progressSender, infoText);
                    // A failed or cancelled step empties both caches so no partially loaded
                    // selection remains.
                    if (result != LoadValuesResult.Successful) {
                        _cache.ClearCache();
                        _channelInfoByTimeStamps.Clear();
                        return result;
                    }
                    if (_isCancelLoadValue) {
                        _cache.ClearCache();
                        _channelInfoByTimeStamps.Clear();
                        return LoadValuesResult.Canceled;
                    }
                    if (combinedChannelInfo.IsAnalog) {
                        result = LoadAnalogMeasurementsIntoCache(combinedChannelInfo, timeslot);
                        // Recomputed after every analog slot load, so AutoRangeUnit ends up
                        // reflecting the slot loaded last for that channel.
                        UpdateAutorangeUnit(combinedChannelInfo, timeslot);
                    }
                    else {
                        result = LoadDigitalMeasurementsIntoCache(combinedChannelInfo, timeslot);
                    }
                    currentIteration++;
                }
            }
            SendProgress(100, progressSender, string.Empty);
            // Loading changed the rows, so the grid window is marked stale the same way
            // InitOrUpdate does.
            _tableCacheStartRow = RowCount + 1; // Must be greater than _tableCacheStopRow, so the next access to _tableCache will trigger the reload.
            _tableCacheStopRow = -1;
            return result;
        }

        /// <summary>
        /// Creates data source columns in the same order the grid expects: per measurement group,
        /// one "Timestamp_&lt;group index&gt;" column followed by one column per combined channel
        /// keyed by its Key.
        /// </summary>
        public void InitializeDataSourceColumns(UltraDataColumnsCollection columns)
        {
            if (columns == null) {
                throw new ArgumentNullException("columns");
            }
            columns.Clear();
            IList<MeasurementGroup> measurementGroups = MeasurementGroups;
            for (var i = 0; i < measurementGroups.Count; i++) {
                MeasurementGroup measurementGroup = measurementGroups[i];
                columns.Add("Timestamp_" + i.ToString(CultureInfo.InvariantCulture));
                foreach (CombinedChannelInfo channel in measurementGroup.ChannelList) {
                    columns.Add(channel.Key);
                }
            }
        }

        /// <summary>
        /// Walks the columns with one running index in the same group-then-channel order as
        /// InitializeDataSourceColumns, so both methods must change together. It also rebuilds the
        /// header titles used by GetColumnHeaderTitle.
        /// </summary>
        public void InitializeGridColumns(ColumnsCollection columns)
        {
            if (columns == null) {
                throw new ArgumentNullException("columns");
            }
            _columnHeaderTitles.Clear();
            int columnIndex = 0;

            IList<MeasurementGroup> measurementGroups = MeasurementGroups;
            for (var i = 0; i < measurementGroups.Count; i++) {
                UltraGridColumn column = columns[columnIndex];
                column.Header.Caption = VisualizationResources.Str_Export_Header_TimeStamp;
                _columnHeaderTitles.Add(VisualizationResources.Str_Export_Header_TimeStamp);
                column.Header.VisiblePosition = columnIndex;
                column.CellClickAction = CellClickAction.RowSelect;
                column.Width = CalculateOptimalTimestampColumnWidth();

                columnIndex++;
                MeasurementGroup measurementGroup = measurementGroups[i];
                foreach (CombinedChannelInfo combinedChannelInfo in measurementGroup.ChannelList) {
                    column = columns[columnIndex];

                    column.Header.Caption = combinedChannelInfo.ColumnTitle(WizardChannelTypes.AnalysisType);
                    _columnHeaderTitles.Add(combinedChannelInfo.ColumnTitle(WizardChannelTypes.AnalysisType));
                    column.CellClickAction = CellClickAction.RowSelect;
                    column.PerformAutoResize(PerformAutoSizeType.None, AutoResizeColumnWidthOptions.All);

                    columnIndex++;
                }
            }
            // A second header line is reserved when configuration names are appended to channel
            // titles.
            bool appendingConfigurationNameNecessary = AppendConfigurationNameHelper.AppendNecessary(_selectedConfigurations);
            if (appendingConfigurationNameNecessary) {
                columns.Band.ColHeaderLines = 2;
            }
            else {
                columns.Band.ColHeaderLines = 1;
            }
        }

        /// <summary>
        /// Ensures the row is inside the table window, then answers from it. Timestamp columns show
        /// the row's timestamp for that column's slot, and additional-hour stamps are highlighted
        /// yellow. Channel columns turn the stored measurement into a styled cell. Empty slots
        /// yield a TableValue holding null.
        /// </summary>
        public TableValue GetCellValue(int column, int row)
        {
            bool valueAvailable = LoadRowIntoCache(row);
            if (!valueAvailable) {
                return new TableValue(null);
            }

            IExtendedDateTime timeStamp = GetTimeStamp(row, column);
            if (IsTimestampColumn(column)) {
                if (timeStamp == null) {
                    return new TableValue(null);
                }
                string timestampAsString = DateTimeFormatter.DateTimeFullString(timeStamp.TimeStamp, _cache.ContainsTimestampsWith100MillisecondsPrecisision);
                var cell = new TableValue(timestampAsString) { IsTimeStamp = true };
                if (timeStamp.IsAdditionalHour) {
                    cell.UseStyle = true;
                    cell.BackColor = ColorYellow;
                    cell.IsAdditionalHour = true;
                    cell.TooltipText = VisualizationResources.Str_AdditionalHour;
                }
                else {
                    cell.TooltipText = VisualizationResources.Str_NormalHour;
                }
                return cell;
            }

            // The window array is indexed by row offset from _tableCacheStartRow, and the array
            // inside by grid column.
            int index = GetCacheIndex(row);
            object[] values = _tableCache.Values[index];
            object value = values[column];

            var measurement = value as IMeasurement;
            if (measurement != null) {
                CombinedChannelInfo combinedChannelInfo = _columnIndexInfo[column];
                return CreateTableValue(measurement, combinedChannelInfo);
            }
            return new TableValue(null);
        }

        /// <summary>
        /// Returns -2 when the cache is empty or no row qualifies. Returns -1 when any first-row
        /// timestamp is later than the target, or any last-row timestamp is earlier. Otherwise
        /// returns the first row having any timestamp at or after the target.
        /// </summary>
        public int RowIndexOfTimestamp(DateTime timestamp)
        {
            if (RowCount == 0)
                return -2;
            foreach (var item in _cache.GetTimestampsForRow(0)) {
                if (item != null && item.TimeStamp > timestamp)
                    return -1;
            }
            foreach (var item in _cache.GetTimestampsForRow(_cache.RowCount - 1)) {
                if (item != null && item.TimeStamp < timestamp)
                    return -1;
            }

            for (var i = 0; i < _cache.RowCount; i++) {
                var row = _cache.GetTimestampsForRow(i);
                foreach (var item in row) {
                    if (item != null && item.TimeStamp >= timestamp)
                        return i;
                }
            }
            return -2;
        }

        public int RowIndexOfBatchName(string batchName)
        {
            return 2;
        }

        public int RowIndexOfBatchNumber(string batchNumber)
        {
            return 3;
        }

        /// <summary>
        /// With an empty cache it falls back to the start of TotalPeriod, else to the start of the
        /// first selected slot, which after InitOrUpdate's sort is the longest. Otherwise the index
        /// is clamped to the last row, and the first non-null timestamp of that row is returned, or
        /// default(DateTime) if there is none.
        /// </summary>
        public DateTime TimestampOfRowIndex(int rowIndex)
        {
            if (RowCount == 0 || _cache.RowCount == 0) {
                var visualizationTimespan = TotalPeriod;
                return visualizationTimespan != null ? visualizationTimespan.StartTime : _selectedTimeSlots[0].StartTime;
            }

            var validRowIndex = _cache.RowCount - 1;
            if (rowIndex > validRowIndex)
                rowIndex = validRowIndex;
            IExtendedDateTime[] timestamps = _cache.GetTimestampsForRow(rowIndex);
            foreach (var timestamp in timestamps) {
                if (timestamp != null)
                    return timestamp.TimeStamp;
            }
            return default(DateTime);
        }

        public IPeriod PeriodOfRowIndex(int rowIndex)
        {
            return null;
        }

        public string GetColumnHeaderTitle(int columnIndex)
        {
            return _columnHeaderTitles[columnIndex];
        }

        /// <summary>
        /// Only applies when at least one selected slot is in sampled mode. The range is the union
        /// of the stored configuration ranges of all logbook-capable devices, in device time. The
        /// first range found is widened in place by the later ones.
        /// </summary>
        private IPeriod DetermineSamplerAllDataAvailableRange()
        {
            var sampledModeWasSelected = false;
            foreach (IPeriod selectedPeriod in _selectedTimeSlots) {
                if (selectedPeriod.Range == PeriodRange.Sampled) {
                    sampledModeWasSelected = true;
                    break;
                }
            }

            if (!sampledModeWasSelected)
                return null;

            IPeriod samplerAllDataAvailableRange = null;

            foreach (ConfigurationSelection selection in _selectedConfigurations) {
                if (!DeviceInformation.SupportsLogbook(selection.ParentDevice))
                    continue;

                var configRange = GetConfigurationRange(selection.ParentDevice, selection.Configuration);
                if (configRange == null)
                    continue;

                if (samplerAllDataAvailableRange == null) {
                    samplerAllDataAvailableRange = configRange;
                    continue;
                }

                if (configRange.StartTime < samplerAllDataAvailableRange.StartTime) {
                    samplerAllDataAvailableRange.StartTime = configRange.StartTime;
                }
                if (samplerAllDataAvailableRange.StopTime < configRange.StopTime) {
                    samplerAllDataAvailableRange.StopTime = configRange.StopTime;
                }
            }

            return samplerAllDataAvailableRange;
        }

        private IPeriod GetConfigurationRange(IDevice device, IConfiguration configuration)
        {
            var structuralDatabaseLayer = _databaseService.StructuralDatabaseLayer;
            if (structuralDatabaseLayer == null)
                return null;

            IPeriod period = structuralDatabaseLayer.GetConfigurationRange(configuration);
            return ApplyUtcSetting(period, device);
        }

        /// <summary>
        /// Modifies the given period in place and returns the same object. A null device leaves it
        /// in UTC as stored.
        /// </summary>
        private static IPeriod ApplyUtcSetting(IPeriod timeRange, IDevice device)
        {
            if (timeRange == null)
                return null;

            if (device == null)
                return timeRange;

            if (UtcConverter.DeviceSupportsUtc(device.DeviceType)) {
                var utcConverter = new UtcConverter(device);

                timeRange.StartTime = utcConverter.UtcToDeviceTime(timeRange.StartTime);
                timeRange.StopTime = utcConverter.UtcToDeviceTime(timeRange.StopTime);
            }

            return timeRange;
        }

        /// <summary>
        /// Mirrors the title order of InitializeGridColumns so GetColumnHeaderTitle works before
        /// the grid columns exist.
        /// </summary>
        private void InitColumnHeaderTitles()
        {
            _columnHeaderTitles.Clear();
            IList<MeasurementGroup> measurementGroups = MeasurementGroups;
            for (var i = 0; i < measurementGroups.Count; i++) {
                _columnHeaderTitles.Add(VisualizationResources.Str_Export_Header_TimeStamp);
                MeasurementGroup measurementGroup = measurementGroups[i];
                foreach (CombinedChannelInfo channelInfo in measurementGroup.ChannelList) {
                    _columnHeaderTitles.Add(channelInfo.ColumnTitle(WizardChannelTypes.AnalysisType));
                }
            }
        }

        /// <summary>
        /// Column 0 is always a timestamp. Otherwise a column starts a new slot when its slot index
        /// is larger than its left neighbour's. For example, two slots with three channels each
        /// give indexes 0,0,0,0,1,1,1,1, so columns 0 and 4 are timestamps.
        /// </summary>
        private bool IsTimestampColumn(int column)
        {
            if (column == 0)
                return true;
            var previousTimestamp = _timestampColumnPosition[column - 1];
            var currentTimestamp = _timestampColumnPosition[column];
            if (previousTimestamp < currentTimestamp)
                return true;
            return false;
        }

        /// <summary>
        /// Picks from the row the timestamp belonging to the column's time slot.
        /// </summary>
        private IExtendedDateTime GetTimeStamp(int row, int column)
        {
            int timestampIndex = _timestampColumnPosition[column];
            return _cache.GetTimestampsForRow(row)[timestampIndex];
        }

        /// <summary>
        /// Pages each member channel's measurements for the period out of the database, at most
        /// MAX_DB_VALUES per call. A full page restarts the query from the last returned timestamp;
        /// a shorter page ends that channel. Cancellation is checked before each page. Database and
        /// memory failures are logged and turned into a result code instead of being thrown.
        /// </summary>
        private LoadValuesResult LoadAnalogMeasurementsIntoCache(CombinedChannelInfo combinedChannelInfo, IPeriod period)
        {
            if (!_databaseService.IsDatabaseLayerAvailable) {
                return LoadValuesResult.DatabaseException;
            }
            try {
                foreach (ChannelInfo channelInfo in combinedChannelInfo.Channels) {
                    bool loadingFinished = false;
                    var p = new Period(period.StartTime, period.StopTime);
                    while (!loadingFinished && !_isCancelLoadValue) {
                        // Collecting first lets the MemoryFailPoint check see memory freed by
                        // earlier pages. MemoryFailPoint takes its size in megabytes and throws
                        // InsufficientMemoryException when that much cannot be reserved.
                        GC.Collect();
                        using (new MemoryFailPoint(MEMORY_FAILPOINT_RESERVATION_FOR_MAX_ANALOG_VALUES)) {
                            DatabaseResultList<IAnalogMeasurement> result = _databaseService.MeasurementDatabaseLayer.GetAnalogMeasurements(channelInfo.Channel, p, MAX_DB_VALUES);
                            // Any page with an invalid checksum sets the manager-wide
                            // DataIntegrity to Safe.
                            if (!result.IsChecksumValid) {
                                DataIntegrity = VisualizationDataIntegrityType.Safe;
                            }
                            // The result list is sorted in place through a non-generic adapter, so
                            // index 0 and the last index hold the earliest and latest timestamps.
                            ArrayList.Adapter((IList)result.Results).Sort(_comparer);
                            if (result.Results.Count > 0) {
                                var firstTimestamp = result.Results[0].Timestamp;
                                var lastTimestamp = result.Results[result.Results.Count - 1].Timestamp;
                                _channelInfoByTimeStamps.Add(combinedChannelInfo, channelInfo, new Period(firstTimestamp, lastTimestamp));
                            }
                            // In large-batch mode, the timestamp cache gets every value so grid
                            // rows stay complete, while the measurement cache used for charts gets
                            // only the reduced set.
                            if (_useReducedDataForLargeBatches) {
                                _cache.AddResults(combinedChannelInfo, period, result.Results, CacheDestination.TimestampCache);
                                var reducedResults = AnalogueMeasurementReduction.ReduceData(result.Results);
                                _cache.AddResults(combinedChannelInfo, period, reducedResults, CacheDestination.MeasurementCache);
                            }
                            else {
                                _cache.AddResults(combinedChannelInfo, period, result.Results, CacheDestination.Both);
                            }
                            if (result.Results.Count < MAX_DB_VALUES) {
                                loadingFinished = true;
                            }
                            else {
                                p = new Period(result.Results[result.Results.Count - 1].Timestamp, period.StopTime);
                            }
                        }
                    }
                }
            }
            catch (DatabaseException exception) {
                _logger.Error("Database exception occurred when loading analog data for channel {0}.", combinedChannelInfo.Tag);
                _logger.Error(exception.ToString());
                return LoadValuesResult.DatabaseException;
            }
            catch (InsufficientMemoryException) {
                _logger.Error("Insufficient memory to load all data for channel {0}.", combinedChannelInfo.Tag);
                return LoadValuesResult.OutOfMemory;
            }
            catch (OutOfMemoryException exception) {
                _logger.Error("MemoryFailPoint to low ({0} MB).", MEMORY_FAILPOINT_RESERVATION_FOR_MAX_ANALOG_VALUES);
                _logger.Error(exception.ToString());
                return LoadValuesResult.OutOfMemory;
            }
            return LoadValuesResult.Successful;
        }

        /// <summary>
        /// Same paging, cancellation, cache routing and error mapping as the analog loader, for
        /// digital channels. Unlike the analog loader, the insufficient-memory case is not logged.
        /// </summary>
        private LoadValuesResult LoadDigitalMeasurementsIntoCache(CombinedChannelInfo combinedChannelInfo, IPeriod period)
        {
            if (!_databaseService.IsDatabaseLayerAvailable) {
                return LoadValuesResult.DatabaseException;
            }
            try {
                foreach (ChannelInfo channelInfo in combinedChannelInfo.Channels) {
                    bool loadingFinished = false;
                    var p = new Period(period.StartTime, period.StopTime);
                    while (!loadingFinished && !_isCancelLoadValue) {
                        GC.Collect();
                        using (new MemoryFailPoint(MEMORY_FAILPOINT_RESERVATION_FOR_MAX_DIGITAL_VALUES)) {
                            DatabaseResultList<IDigitalMeasurement> result = _databaseService.MeasurementDatabaseLayer.GetDigitalMeasurements(channelInfo.Channel, p, MAX_DB_VALUES);
                            if (!result.IsChecksumValid) {
                                DataIntegrity = VisualizationDataIntegrityType.Safe;
                            }
                            ArrayList.Adapter((IList)result.Results).Sort(_comparer);
                            if (result.Results.Count > 0) {
                                var firstTimestamp = result.Results[0].Timestamp;
                                var lastTimestamp = result.Results[result.Results.Count - 1].Timestamp;
                                _channelInfoByTimeStamps.Add(combinedChannelInfo, channelInfo, new Period(firstTimestamp, lastTimestamp));
                            }
                            if (_useReducedDataForLargeBatches) {
                                _cache.AddResults(combinedChannelInfo, period, result.Results, CacheDestination.TimestampCache);
                                var reducedResults = DigitalMeasurementReduction.ReduceData(result.Results);
                                _cache.AddResults(combinedChannelInfo, period, reducedResults, CacheDestination.MeasurementCache);
                            }
                            else {
                                _cache.AddResults(combinedChannelInfo, period, result.Results, CacheDestination.Both);
                            }
                            if (result.Results.Count < MAX_DB_VALUES) {
                                loadingFinished = true;
                            }
                            else {
                                p = new Period(result.Results[result.Results.Count - 1].Timestamp, period.StopTime);
                            }
                        }
                    }
                }
            }
            catch (DatabaseException exception) {
                _logger.Exception("Database exception occured when loading digital data for channel " + combinedChannelInfo.Tag, exception);
                return LoadValuesResult.DatabaseException;
            }
            catch (InsufficientMemoryException) {
                return LoadValuesResult.OutOfMemory;
            }
            catch (OutOfMemoryException exception) {
                _logger.Exception("MemoryFailPoint to low (" + MEMORY_FAILPOINT_RESERVATION_FOR_MAX_DIGITAL_VALUES + " MB).", exception);
                return LoadValuesResult.OutOfMemory;
            }
            return LoadValuesResult.Successful;
        }

        /// <summary>
        /// A value counts as manipulated if its own checksum flag is invalid or the base data
        /// integrity is Safe. Analog values go to the overload below. Digital values are formatted
        /// through the member channel that covers their timestamp. Later style steps overwrite the
        /// colour, so orange beats gray, which beats yellow.
        /// </summary>
        private TableValue CreateTableValue(IMeasurement measurement, CombinedChannelInfo combinedChannelInfo)
        {
            if (measurement == null) {
                return new TableValue(null);
            }
            var isManipulatedData = measurement.MeasurementType.IsChecksumInvalid() || _baseDataIntegrity == VisualizationDataIntegrityType.Safe;

            var analogMeasurement = measurement as IAnalogMeasurement;
            if (analogMeasurement != null) {
                return CreateTableValue(analogMeasurement, combinedChannelInfo, isManipulatedData);
            }

            ChannelInfo channelInfo = _channelInfoByTimeStamps.GetChannelInfo(combinedChannelInfo, measurement.Timestamp);
            if (channelInfo == null) {
                return new TableValue(null);
            }

            var digitalMeasurement = measurement as IDigitalMeasurement;
            if (digitalMeasurement != null) {
                string value = MeasurementFormatter.GetDigitalChannelValue((IDigitalChannel)channelInfo.Channel, digitalMeasurement.Value);
                var cell = new TableValue(value);
                if ((digitalMeasurement.MeasurementType & MeasurementType.IsHighspeed) == MeasurementType.IsHighspeed) {
                    cell.IsAdditionalHour = true;
                    cell.UseStyle = true;
                    cell.BackColor = ColorYellow;
                }
                string tooltip;
                if ((digitalMeasurement.MeasurementType & MeasurementType.Cloned) == MeasurementType.Cloned) {
                    cell.UseStyle = true;
                    cell.BackColor = ColorGray;
                    tooltip = SharedUserInterface.Str_ImportedData;
                }
                else {
                    tooltip = SharedUserInterface.Str_OriginalData;
                }
                // The aggregation flag appends the highspeed text to the tooltip, while the
                // highspeed flag above only changes styling.
                if ((digitalMeasurement.MeasurementType & MeasurementType.Aggregation) == MeasurementType.Aggregation) {
                    tooltip = tooltip + ", " + SharedUserInterface.Str_Highspeed;
                }

                if (isManipulatedData) {
                    cell.IsInvalidChecksum = true;
                    tooltip = string.Format(CultureInfo.InvariantCulture, "{0}, {1}", tooltip, VisualizationResources.Str_ManipulatedData);
                    cell.UseStyle = true;
                    cell.BackColor = ColorOrange;
                }

                cell.TooltipText = tooltip;
                return cell;
            }
            return new TableValue(null);
        }

        /// <summary>
        /// Starts from the converted value and picks a base tooltip: manipulated data takes
        /// precedence over imported data. Colours are then applied in sequence, with later ones
        /// overwriting earlier ones. The order is: gray for cloned, yellow for highspeed, state and
        /// limit colours, and finally orange for manipulated data. The tooltip combines translated
        /// state, limit and origin text.
        /// </summary>
        private TableValue CreateTableValue(IAnalogMeasurement analogMeasurement, CombinedChannelInfo combinedChannelInfo, bool isManipulatedData)
        {
            var cell = ConvertAnalogValueToTableValue(analogMeasurement, combinedChannelInfo);

            bool isDataLogger = IsDataLogger(combinedChannelInfo.Device);

            string tooltip;
            if (isManipulatedData)
            {
                cell.IsInvalidChecksum = true;
                tooltip = VisualizationResources.Str_ManipulatedData;
            }
            else if ((analogMeasurement.MeasurementType & MeasurementType.Cloned) == MeasurementType.Cloned)
            {
                cell.UseStyle = true;
                cell.BackColor = ColorGray;
                tooltip = SharedUserInterface.Str_ImportedData;
            }
            else
            {
                tooltip = SharedUserInterface.Str_OriginalData;
            }
            if ((analogMeasurement.MeasurementType & MeasurementType.IsHighspeed) == MeasurementType.IsHighspeed)
            {
                cell.UseStyle = true;
                cell.IsAdditionalHour = true;
                cell.BackColor = ColorYellow;
            }

            if ((analogMeasurement.MeasurementType & MeasurementType.Aggregation) == MeasurementType.Aggregation)
            {
                tooltip = tooltip + ", " + SharedUserInterface.Str_Highspeed;
            }

            // For devices without logbook support, any non-zero state is coloured. Overrange is
            // red and reference adjustment is yellow. Any other state also replaces the cell text
            // with the translated state and is red. A limit other than Ok forces red afterwards.
            if (isDataLogger)
            {
                if (analogMeasurement.State != 0)
                {
                    cell.UseStyle = true;
                    switch (analogMeasurement.State)
                    {
                        case StateType.OverrangedLimit:
                            cell.BackColor = ColorRed;
                            break;
                        case StateType.RefAdj:
                            cell.BackColor = ColorYellow;
                            break;
                        default:
                            cell.Value = TranslationHelper.GetState(analogMeasurement.State);
                            cell.BackColor = ColorRed;
                            break;
                    }
                }
                if (analogMeasurement.Limit != LimitType.Ok)
                {
                    cell.UseStyle = true;
                    cell.BackColor = ColorRed;
                }
            }
            else if (analogMeasurement.State != 0)
            {
                Color backgroundColor = GetProbenehmerStateBackgroundColor(analogMeasurement);
                cell.UseStyle = true;
                cell.BackColor = backgroundColor;
            }
            if (isManipulatedData) {
                cell.UseStyle = true;
                cell.BackColor = ColorOrange;
            }
            
            string stateAsString = isDataLogger
                                       ? TranslationHelper.GetState(analogMeasurement.State)
                                       : TranslationHelper.GetProbenehmerState(analogMeasurement.State);
            cell.TooltipText = string.Format(CultureInfo.InvariantCulture,
                                             SharedUserInterface.Str_CellTooltip,
                                             stateAsString,
                                             TranslationHelper.GetLimit(analogMeasurement.Limit),
                                             tooltip);
            return cell;
        }

        /// <summary>
        /// Treats a missing device as a data logger after logging the error, so callers never need
        /// a null check. Devices with logbook support return false.
        /// </summary>
        private bool IsDataLogger(IDevice device)
        {
            if (device == null) {
                _logger.Error("MeasurementDataManager3::IsDataLogger: Unknown device.");
                return true;
            }
            if (DeviceInformation.SupportsLogbook(device)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Non-logbook channels keep the raw float and pass the channel precision to the cell.
        /// Logbook channels become a display string and keep precision 0. They are formatted with
        /// the GUI format when no unit conversion is set, or converted to the GUI or autorange unit
        /// and formatted otherwise.
        /// </summary>
        private TableValue ConvertAnalogValueToTableValue(IAnalogMeasurement analogMeasurement, CombinedChannelInfo combinedChannelInfo)
        {
            object value = analogMeasurement.Value;
            byte precision = 0;
            if (combinedChannelInfo.IsAnalog) {
                bool hasLogbook = combinedChannelInfo.Device != null && DeviceInformation.SupportsLogbook(combinedChannelInfo.Device);
                // Resolves the member channel whose loaded time span contains this timestamp,
                // since combined channels can switch member channel over time.
                ChannelInfo channelInfo = _channelInfoByTimeStamps.GetChannelInfo(combinedChannelInfo, analogMeasurement.Timestamp);
                var analogChannel = (IAnalogChannel)channelInfo.Channel;
                if (!hasLogbook) {
                    precision = analogChannel.Precision;
                }
                else if (analogChannel.GuiUnit == UnitId.NoConversion) {
                    value = UnitConverter.FormatValue(analogMeasurement.Value, analogChannel.GuiFormat);
                }
                else {
                    var unitValue = new UnitValuePair(analogChannel.StandardUnit, analogMeasurement.Value);
                    UnitId convertToUnitId = analogChannel.GuiUnit;
                    if (convertToUnitId == UnitId.Autorange) {
                        // Get unit for autorange from parent CombinedChannelInfo
                        convertToUnitId = combinedChannelInfo.AutoRangeUnit;
                    }
                    UnitValuePair newValue = UnitConverter.Convert(unitValue, convertToUnitId);
                    string formattedValue = UnitConverter.FormatToDisplayValue(
                        newValue, analogChannel.StandardUnit, analogChannel.Scale, analogChannel.StandardFormat, analogChannel.GuiFormat);
                    value = formattedValue;
                }
            }

            return new TableValue(value) { Precision = precision };
        }

        /// <summary>
        /// Splits the state into a base state from the lowest two bits plus independent flags.
        /// Preparation is yellow when transfer was cancelled or an alarm is unconfirmed, otherwise
        /// white. Cancelled and finished collections are red unless an alarm is unconfirmed, which
        /// makes them yellow. Started collections are yellow. Anything else is white.
        /// </summary>
        private static Color GetProbenehmerStateBackgroundColor(IAnalogMeasurement analogMeasurement)
        {
            var baseState = (StateType)((int)analogMeasurement.State & PROBENEHMER_BASE_STATE_MASK);
            bool baseIsPreparation = baseState == StateType.Preparation;
            bool baseIsCollectionCancelled = baseState == StateType.CollectionCancelled;
            bool baseIsCollectionStarted = baseState == StateType.CollectionStarted;
            bool baseIsCollectionFinished = baseState == StateType.CollectionFinished;

            bool collectionStopped = (analogMeasurement.State & StateType.InvalidTransferCanceled) == StateType.InvalidTransferCanceled;
            bool alarmUnconfirmed = (analogMeasurement.State & StateType.AlarmUnconfirmed) == StateType.AlarmUnconfirmed;

            if (baseIsPreparation) {
                if (collectionStopped || alarmUnconfirmed) {
                    return ColorYellow;
                }
                return Color.White;
            }
            if (baseIsCollectionCancelled) {
                if (alarmUnconfirmed) {
                    return ColorYellow;
                }
                return ColorRed;
            }
            if (baseIsCollectionStarted) {
                return ColorYellow;
            }
            if (baseIsCollectionFinished) {
                if (alarmUnconfirmed) {
                    return ColorYellow;
                }
                return ColorRed;
            }
            return Color.White;
        }

        /// <summary>
        /// Builds the column layout: for each sorted time slot, one timestamp column followed by
        /// that slot's channel columns. It fills _timestampColumnPosition for every column and
        /// _columnIndexInfo for channel columns. A slot without channels still uses a timestamp
        /// column index but adds no group. ColumnCount is the total number of column indexes used.
        /// </summary>
        private void GenerateMeasurementGroups()
        {
            var measurementGroups = new List<MeasurementGroup>();
            _timestampColumnPosition.Clear();
            _columnIndexInfo.Clear();

            var columnIndex = 0;
            var timestampColumnPosition = 0;

            foreach (IPeriod timeSlot in _selectedTimeSlots) {
                _timestampColumnPosition.Add(timestampColumnPosition);
                columnIndex++;

                var measurementGroup = new MeasurementGroup(GenerateKey(), timeSlot);
                // Called once per slot, so each group gets its own CombinedChannelInfo instances
                // even when slots share configurations.
                IList<CombinedChannelInfo> columns = GetColumnsFromSelection(_selectedConfigurations);
                foreach (CombinedChannelInfo combinedChannelInfo in columns) {
                    _columnIndexInfo.Add(columnIndex, combinedChannelInfo);
                    _timestampColumnPosition.Add(timestampColumnPosition);
                    columnIndex++;
                }
                if (columns.Count > 0) {
                    measurementGroup.AddRange(columns);
                    measurementGroups.Add(measurementGroup);
                }
                timestampColumnPosition++;
            }
            ColumnCount = columnIndex;
            MeasurementGroups = measurementGroups;
        }

        /// <summary>
        /// Groups the selections by device database id and collects the selected channels of each
        /// device, skipping digital channels that are not trend selectable. It merges similar
        /// channels of one device into combined columns, then sorts all columns by the display
        /// order of the configurations.
        /// </summary>
        private IList<CombinedChannelInfo> GetColumnsFromSelection(ICollection<ConfigurationSelection> selectedConfigurations)
        {
            var result = new List<CombinedChannelInfo>();
            var groupedSelections = selectedConfigurations.GroupBy(c => c.ParentDevice.DatabaseId).ToList();
            // Computed once over all selections, so every combined channel shares the same
            // setting.
            bool appendConfigName = AppendConfigurationNameHelper.AppendNecessary(selectedConfigurations);
            foreach (var selectionOfOneDevice in groupedSelections) {
                var channels = new List<ChannelInfo>();
                foreach (ConfigurationSelection config in selectionOfOneDevice) {
                    foreach (ChannelWithSetupState channelWithState in config.SelectedChannelsWithSetUpState) {
                        var digitalChannel = channelWithState.Channel as IDigitalChannel;
                        if (digitalChannel != null && !digitalChannel.IsTrendSelectable) continue;
                        ChannelInfo info = CreateMeasurementChannelInfo(config, channelWithState.Channel);
                        info.ChannelState = channelWithState.ChannelState;
                        channels.Add(info);
                    }
                }
                var device = selectionOfOneDevice.First().ParentDevice;
                IList<CombinedChannelInfo> column = CombineSimilarChannels(channels, device, appendConfigName);
                result.AddRange(column);
            }
            result.Sort(new CombinedChannelInfoDisplayOrderComparer(selectedConfigurations.Select(c => c.Configuration)));
            return result;
        }

        private IList<CombinedChannelInfo> CombineSimilarChannels(IList<ChannelInfo> channels, IDevice device, bool appendConfigName)
        {
            // Channels the comparer considers combinable fall into one group. Each group becomes
            // one column, typed analog or digital by its first channel.
            IEnumerable<System.Linq.IGrouping<ChannelInfo, ChannelInfo>> groupedChannels = channels.GroupBy(info => info, new CombinableChannelInfoComparer());
            return groupedChannels.Select(i => CreateCombinedChannelInfo(i, device, appendConfigName)).ToList();
        }

        private CombinedChannelInfo CreateCombinedChannelInfo(IEnumerable<ChannelInfo> channels, IDevice device, bool appendConfigName)
        {
            var channelList = channels.ToList();
            ChannelInfo firstChannel = channelList.First();
            ChannelDataType dataType = firstChannel.Channel.IsAnalog ? ChannelDataType.AnalogMeasurements : ChannelDataType.DigitalMeasurements;
            var info = new CombinedChannelInfo(device, channelList, dataType) { AppendConfigName = appendConfigName };
            return info;
        }

        private static string GenerateKey()
        {
            // The "N" format gives 32 hex digits without hyphens, used as a unique group key.
            return Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture);
        }

        private ChannelInfo CreateMeasurementChannelInfo(ConfigurationSelection config, IChannel channel)
        {
            return new ChannelInfo(config.Configuration, channel, config.AnalysisType, WizardChannelTypes.AnalysisType, config.Name);
        }

        /// <summary>
        /// Only combined channels whose first member has GUI unit Autorange get an AutoRangeUnit;
        /// others keep theirs unchanged.
        /// </summary>
        private void UpdateAutorangeUnit(CombinedChannelInfo combinedChannelInfo, IPeriod period)
        {
            var analogChannel = combinedChannelInfo.Channels.First().Channel as IAnalogChannel;
            if (analogChannel == null) {
                return;
            }
            if (analogChannel.GuiUnit == UnitId.Autorange) {
                combinedChannelInfo.AutoRangeUnit = DetermineAutorangeUnit(combinedChannelInfo, period);
            }
        }

        /// <summary>
        /// Picks the unit by converting the midpoint of the smallest and largest cached value
        /// through the Autorange GUI unit. For example, values ranging 200 to 1800 in the standard
        /// unit convert 1000. With no values in the slot, the standard unit is returned.
        /// </summary>
        private UnitId DetermineAutorangeUnit(CombinedChannelInfo combinedChannelInfo, IPeriod timeSlot)
        {
            var analogChannel = (IAnalogChannel)(combinedChannelInfo.Channels.First().Channel);
            IList<IAnalogMeasurement> measurements = _cache.GetAnalogMeasurements(combinedChannelInfo, timeSlot);
            if (measurements.Count == 0) {
                return analogChannel.StandardUnit;
            }
            var minValue = float.MaxValue;
            var maxValue = float.MinValue;
            foreach (IAnalogMeasurement measurement in measurements) {
                if (measurement.Value < minValue) {
                    minValue = measurement.Value;
                }
                if (maxValue < measurement.Value) {
                    maxValue = measurement.Value;
                }
            }
            var averageValue = (float)((minValue + maxValue) / 2.0);
            var unitValue = new UnitValuePair(analogChannel.StandardUnit, averageValue);
            UnitValuePair autoRangedValue = UnitConverter.Convert(unitValue, analogChannel.GuiUnit);
            return autoRangedValue.UnitId;
        }

        private void SendProgress(int progress, Guid sender, string text)
        {
            // Copying the delegate to a local first means an unsubscribe between the null check
            // and the call cannot cause a null invocation.
            EventHandler<ProgressEventArgs> handler = Progress;
            if (handler == null)
                return;

            var e = new ProgressEventArgs(progress, sender) { InformationText = text };
            handler(this, e);
        }

        /// <summary>
        /// Rebuilds the window when it is empty or the row lies outside the current start..stop
        /// range, which includes the stale state set by InitOrUpdate and LoadValues.
        /// </summary>
        private bool LoadRowIntoCache(int row)
        {
            if (_tableCache.Count == 0 || row < _tableCacheStartRow || _tableCacheStopRow < row) {
                UpdateTableCache(row);
            }
            return true;
        }

        /// <summary>
        /// Converts an absolute row into a position inside the window. For example, with the window
        /// starting at row 750, row 800 maps to index 50.
        /// </summary>
        private int GetCacheIndex(int row)
        {
            var index = row - _tableCacheStartRow;
            return index;
        }

        /// <summary>
        /// Rebuilds the grid window around the requested row. It creates one empty value array per
        /// row, keyed by that row's main timestamp. Then it fills channel columns from every
        /// group's data for the visible time range. For example, row 1000 with 5000 rows loads rows
        /// 750 through 1250, while row 100 loads rows 0 through 500.
        /// </summary>
        private void UpdateTableCache(int row)
        {
            if (MeasurementGroups.Count == 0)
                return;
            _tableCache.Clear();

            int middleRow = 250;
            _tableCacheStartRow = Math.Max(0, row - middleRow);
            _tableCacheStopRow = Math.Min(RowCount - 1, _tableCacheStartRow + TABLE_CACHE_ROW_SIZE);

            for (int i = _tableCacheStartRow; i <= _tableCacheStopRow; i++) {
                IExtendedDateTime key = _cache.GetMainTimestampForRow(i);
                var values = new object[ColumnCount];
                _tableCache.Add(key, values);
            }

            if (MeasurementGroups.Count == 0)
                return;

            var currentColumn = 0;
            IList<MeasurementGroup> measurementGroups = MeasurementGroups;
            IExtendedDateTime timeOfFirstVisibleRow = _cache.GetMainTimestampForRow(_tableCacheStartRow);
            IExtendedDateTime timeOfLastVisibleRow = _cache.GetMainTimestampForRow(_tableCacheStopRow);
            // The visible period is taken from the main timestamps of the first and last window
            // rows, which live on the first group's time axis.
            var visiblePeriod = new Period(timeOfFirstVisibleRow.TimeStamp, timeOfLastVisibleRow.TimeStamp);
            IPeriod firstVisualizationTimeSlot = measurementGroups[0].Period;
            for (var i = 0; i < measurementGroups.Count; i++) {
                currentColumn++;
                MeasurementGroup measurementGroup = measurementGroups[i];
                if (measurementGroup.ChannelList.Count == 0)
                    continue;

                // Shifts the visible period into this group's own slot by the difference of slot
                // starts. For example, if the first slot starts at 10:00 and this one at 08:00,
                // the difference is 2 h and 10:05–10:20 becomes 08:05–08:20. It is then clipped to
                // the slot.
                TimeSpan startDifference = firstVisualizationTimeSlot.StartTime - measurementGroup.Period.StartTime;
                var measurementPeriod = new Period(visiblePeriod.StartTime - startDifference,
                                                   visiblePeriod.StopTime - startDifference);

                if (measurementPeriod.StartTime < measurementGroup.Period.StartTime)
                    measurementPeriod.StartTime = measurementGroup.Period.StartTime;
                if (measurementGroup.Period.StopTime < measurementPeriod.StopTime)
                    measurementPeriod.StopTime = measurementGroup.Period.StopTime;

                for (var j = 0; j < measurementGroup.ChannelList.Count; j++) {
                    CombinedChannelInfo channelInfo = measurementGroup.ChannelList[j];
                    switch (channelInfo.DataType) {
                        case ChannelDataType.AnalogMeasurements:
                            IEnumerable<IAnalogMeasurement> analogMeasurements = GetAnalogMeasurementsForTable(channelInfo, measurementPeriod);
                            foreach (IAnalogMeasurement measurement in analogMeasurements) {
                                // Adding the difference back moves each value onto the first
                                // group's time axis. A value at 08:07 gets key 10:07, which
                                // matches the row it belongs to.
                                var key = new ExtendedDateTime(measurement.Timestamp + startDifference, measurement.IsAdditionalHour);
                                InsertValueInRow(currentColumn, key, measurement);
                            }
                            break;
                        case ChannelDataType.DigitalMeasurements:
                            IEnumerable<IDigitalMeasurement> digitalMeasurements = GetDigitalMeasurementsForTable(channelInfo, measurementPeriod);
                            foreach (IDigitalMeasurement measurement in digitalMeasurements) {
                                var key = new ExtendedDateTime(measurement.Timestamp + startDifference, measurement.IsAdditionalHour);
                                InsertValueInRow(currentColumn, key, measurement);
                            }
                            break;
                    }
                    currentColumn++;
                }
            }
        }

        /// <summary>
        /// In large-batch mode the measurement cache holds only reduced data, so the table reads
        /// each member channel directly from the database for the window's period. It merges and
        /// sorts the results. A database error is logged and yields an empty list. Otherwise it
        /// reads from the cache.
        /// </summary>
        private IEnumerable<IAnalogMeasurement> GetAnalogMeasurementsForTable(CombinedChannelInfo combinedChannelInfo, IPeriod currentPeriod)
        {
            if (_useReducedDataForLargeBatches) {
                try {
                    var measurements = new List<IAnalogMeasurement>();
                    foreach (var channelInfo in combinedChannelInfo.Channels) {
                        var result = _databaseService.MeasurementDatabaseLayer.GetAnalogMeasurements(channelInfo.Channel, currentPeriod, MAX_DB_VALUES);
                        if (result != null) {
                            measurements.AddRange(result.Results);
                        }
                    }
                    ArrayList.Adapter(measurements).Sort(_comparer);
                    return measurements;
                }
                catch (DatabaseException dbex) {
                    _logger.Error(dbex);
                }
                return new List<IAnalogMeasurement>();
            }
            return _cache.GetAnalogMeasurements(combinedChannelInfo, currentPeriod);
        }

        /// <summary>
        /// Digital counterpart of GetAnalogMeasurementsForTable with the same batch-mode database
        /// path and error handling.
        /// </summary>
        private IEnumerable<IDigitalMeasurement> GetDigitalMeasurementsForTable(CombinedChannelInfo combinedChannelInfo, IPeriod currentPeriod)
        {
            if (_useReducedDataForLargeBatches) {
                try {
                    var measurements = new List<IDigitalMeasurement>();
                    foreach (var channelInfo in combinedChannelInfo.Channels) {
                        var result = _databaseService.MeasurementDatabaseLayer.GetDigitalMeasurements(channelInfo.Channel, currentPeriod, MAX_DB_VALUES);
                        if (result != null) {
                            measurements.AddRange(result.Results);
                        }
                    }
                    ArrayList.Adapter(measurements).Sort(_comparer);
                    return measurements;
                }
                catch (DatabaseException dbex) {
                    _logger.Error(dbex);
                }
                return new List<IDigitalMeasurement>();
            }
            return _cache.GetDigitalMeasurements(combinedChannelInfo, currentPeriod);
        }

        /// <summary>
        /// Values whose shifted timestamp matches no row key in the window are dropped silently.
        /// </summary>
        private void InsertValueInRow(int column, IExtendedDateTime timeStamp, object value)
        {
            object[] values;
            if (!_tableCache.TryGetValue(timeStamp, out values))
                return;
            values[column] = value;
        }

        /// <summary>
        /// Measures the formatted start and stop of every selected slot with the grid font and
        /// takes the widest. It adds 5 pixels when millisecond precision is shown, then 6 pixels of
        /// padding, with at least 100. For example, a widest text of 120 with milliseconds gives
        /// 131.
        /// </summary>
        private int CalculateOptimalTimestampColumnWidth()
        {
            var largestWidth = 0;
            using (var font = new Font("Microsoft Sans Serif", 8.25F))
            {
                foreach (var selectedTimeSlot in _selectedTimeSlots) {
                    string startTimeFormatted = DateTimeFormatter.DateTimeFullString(selectedTimeSlot.StartTime, _cache.ContainsTimestampsWith100MillisecondsPrecisision);
                    var startTimeTextSize = TextRenderer.MeasureText(startTimeFormatted, font);
                    if (largestWidth < startTimeTextSize.Width)
                        largestWidth = startTimeTextSize.Width;
                    string stopTimeFormatted = DateTimeFormatter.DateTimeFullString(selectedTimeSlot.StopTime, _cache.ContainsTimestampsWith100MillisecondsPrecisision);
                    var stopTimeTextSize = TextRenderer.MeasureText(stopTimeFormatted, font);
                    if (largestWidth < stopTimeTextSize.Width)
                        largestWidth = stopTimeTextSize.Width;
                }
            }
            if (_cache.ContainsTimestampsWith100MillisecondsPrecisision) {
                // The column might be to small for the milliseconds, therefore it is set longer as normally necessary.
                const int additionalWidth = 5;
                largestWidth += additionalWidth;
            }

            return Math.Max(largestWidth + 6, 100);
        }

        /// <summary>
        /// Applies only to batch selections. It sums the available measurement counts over all
        /// pending channels and slots and estimates megabytes as count / 1,000,000 × 80 per kind.
        /// For example, 3,000,000 analog and 500,000 digital values give 240 + 40 = 280 MB.
        /// Large-batch mode is chosen when that reservation fails or the database query throws.
        /// </summary>
        private bool DetermineIfSpecialBatchHandlingShallBeUsed()
        {
            if (!VisualizationTools.IsBatchSettingsSelected(_selectedConfigurations)) {
                return false;
            }
            long analogCountOfMeasurements = 0L;
            long digitalCountOfMeasurements = 0L;
            try {
                foreach (var combinedChannelInfo in _cacheLoadInfo.ChannelsToLoad) {
                    foreach (var channelInfo in combinedChannelInfo.Channels) {
                        foreach (var timeslot in _cacheLoadInfo.TimeslotsToLoad) {
                            var periodInfo = _databaseService.MeasurementDatabaseLayer.GetAvailableMeasurementsPeriod(channelInfo.Channel, timeslot);
                            if (periodInfo != null) {
                                if (channelInfo.Channel.IsAnalog) {
                                    analogCountOfMeasurements += periodInfo.MeasurementCount;
                                }
                                else {
                                    digitalCountOfMeasurements += periodInfo.MeasurementCount;
                                }
                            }
                        }
                    }
                }
                var analogMemoryRequired = ((double)analogCountOfMeasurements / MAX_DB_VALUES) * MEMORY_RESERVATION_FOR_SIZE_ESTIMATION;
                var digitalMemoryRequired = ((double)digitalCountOfMeasurements / MAX_DB_VALUES) * MEMORY_RESERVATION_FOR_SIZE_ESTIMATION;
                var memoryRequired = (int)(analogMemoryRequired + digitalMemoryRequired);
                // A zero estimate skips the probe, so an empty batch never uses large-batch mode.
                if (0 < memoryRequired) {
                    using (new MemoryFailPoint(memoryRequired)) {
                        // Memory lack will raise an exception.
                    }
                }
            }
            catch (DatabaseException dbex) {
                _logger.Exception("Database exception occured when calling GetAvailableMeasurementsPeriod", dbex);
                return true;
            }
            catch (InsufficientMemoryException) {
                return true;
            }
            catch (OutOfMemoryException) {
                return true;
            }
            // Don't use special batch handling, if memory is sufficient.
            return false;
        }
    }
}
