/*
 * Builds a time-based report table and chart series from measurement reports. InitOrUpdate turns
 * the selected configurations and timeslots into measurement groups and a flat grid column layout.
 * LoadValues then pages analog, digital, water, batch and alarm reports from the database into a
 * shared ReportCache, and GetCellValue and GetValues read that cache back as styled TableValue
 * cells and thinned ValueEntry lists. Each grid column is mapped through _startColumnPosition to
 * its timeslot and through _columnIndexInfos to the channel or limit and value kind it shows, and
 * InitializeDataSourceColumns, InitializeGridColumns and InitColumnHeaderTitles must list columns
 * in that same order. Grid reads go through a window of about 500 rows (_tableCache) that is
 * rebuilt around any requested row outside it, and devices keeping UTC time have query periods
 * shifted into UTC and report times shifted back to device time before use.
 */
namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.Runtime;

    using Jalvirio.Fdm.Common.BusinessEntities;
    using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
    using Jalvirio.Fdm.Common.BusinessEntities.Devices;
    using Jalvirio.Fdm.Common.BusinessEntities.Helper;
    using Jalvirio.Fdm.Common.BusinessEntities.Linq;
    using Jalvirio.Fdm.Common.BusinessEntities.Reports;
    using Jalvirio.Fdm.Common.BusinessEntities.Tables;
    using Jalvirio.Fdm.Common.BusinessEntities.Templates;
    using Jalvirio.Fdm.Common.Interfaces;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Interfaces.Events;
    using Jalvirio.Shared.Logging;

    using Infragistics.Win.UltraWinDataSource;
    using Infragistics.Win.UltraWinGrid;

    using Point = System.Drawing.Point;
    #endregion

    /// <summary>
    /// Helper class to get Reports.
    /// </summary>
    public class ReportDataManager3 : IDataManager2
    {
        /// <summary>
        /// Additional information about a table column.
        /// </summary>
        private class ExtendedColumnInfo
        {
            /// <summary>
            /// Builds the info for a column that shows a channel value; LimitInfo stays null, so
            /// code reading such a column has to go through CombinedChannelInfo.
            /// </summary>
            public ExtendedColumnInfo(CombinedChannelInfo combinedChannelInfo, ColumnType columnType, int cacheColumnIndex)
            {
                this.CombinedChannelInfo = combinedChannelInfo;
                this.ColumnType = columnType;
                this.CacheColumnIndex = cacheColumnIndex;
            }

            /// <summary>
            /// Builds the info for an alarm limit column; CombinedChannelInfo stays null here,
            /// which is why the duration-column check in GetCellValue tests it for null before
            /// reading its analysis type.
            /// </summary>
            public ExtendedColumnInfo(CombinedLimitInfo limitInfo, ColumnType columnType, int cacheColumnIndex)
            {
                this.LimitInfo = limitInfo;
                this.ColumnType = columnType;
                this.CacheColumnIndex = cacheColumnIndex;
            }

            /// <summary>
            /// Set only for the two alarm columns of a limit; GetCellValue passes it to the report
            /// cache to find the alarm report of a row.
            /// </summary>
            public CombinedLimitInfo LimitInfo { get; private set; }

            public CombinedChannelInfo CombinedChannelInfo { get; private set; }

            /// <summary>
            /// Decides both which path GetCellValue takes (table cache row or report cache lookup)
            /// and which field of a report becomes the cell value.
            /// </summary>
            public ColumnType ColumnType { get; private set; }

            /// <summary>
            /// Index into each object[] row of _tableCache that holds the report for this column;
            /// all columns of one combined channel in one timeslot share the same index and pick
            /// their field through ColumnType.
            /// </summary>
            public int CacheColumnIndex { get; private set; }
        }

        /// <summary>
        /// The red color.
        /// </summary>
        private static readonly Color ColorRed = Color.Red;

        /// <summary>
        /// The light gray color.
        /// </summary>
        private static readonly Color ColorGray = Color.LightGray;

        /// <summary>
        /// The orange color.
        /// </summary>
        private static readonly Color ColorOrange = Color.Orange;

        /// <summary>
        /// The yellow color.
        /// </summary>
        private static readonly Color ColorYellow = Color.Yellow;

        /// <summary>
        /// Maximum values that can be loaded from database at once.
        /// </summary>
        private const int MAX_DB_VALUES = 1000000;

        /// <summary>
        /// Analog channels MemoryFailPoint reservation in MB.
        /// </summary>
        private const int MEMORY_FAILPOINT_RESERVATION_FOR_ANALOG_REPORTS = 128;

        /// <summary>
        /// Digital channels MemoryFailPoint reservation in MB.
        /// </summary>
        private const int MEMORY_FAILPOINT_RESERVATION_FOR_DIGITAL_REPORTS = 128;

        /// <summary>
        /// Waste water MemoryFailPoint reservation in MB.
        /// </summary>
        private const int MEMORY_FAILPOINT_RESERVATION_FOR_WASTE_WATER_REPORTS = 128;

        /// <summary>
        /// External water MemoryFailPoint reservation in MB.
        /// </summary>
        private const int MEMORY_FAILPOINT_RESERVATION_FOR_EXTERNAL_WATER_REPORTS = 128;

        /// <summary>
        /// Alarm reports MemoryFailPoint reservation in MB.
        /// </summary>
        private const int MEMORY_FAILPOINT_RESERVATION_FOR_ALARM_REPORTS = 128;

        /// <summary>
        /// Batches MemoryFailPoint reservation in MB.
        /// </summary>
        private const int MEMORY_FAILPOINT_RESERVATION_FOR_BATCHES = 64;

        /// <summary>
        /// Number of rows held in the table cache.
        /// </summary>
        private const int TABLE_CACHE_ROW_SIZE = 500;

        /// <summary>
        /// Last series handed out by GetValues for each channel, kept so SearchNearestCellValue can
        /// find the point under a chart position without querying the report cache again; GetValues
        /// drops the entry when no statistic is selected for the channel.
        /// </summary>
        private readonly IDictionary<CombinedChannelInfo, IList<ValueEntry>> _chartCache = new Dictionary<CombinedChannelInfo, IList<ValueEntry>>();

        /// <summary>
        /// A dictionary from column index to column type.
        /// </summary>
        private readonly IDictionary<int, ExtendedColumnInfo> _columnIndexInfos = new Dictionary<int, ExtendedColumnInfo>();     

        /// <summary>
        /// The logger.
        /// </summary>
        private readonly EventLogger _logger = EventLogger.Instance;

        /// <summary>
        /// List with column header titles.
        /// </summary>
        private readonly IList<string> _columnHeaderTitles = new List<string>();

        /// <summary>
        /// Service to fetch device informations.
        /// </summary>
        private readonly IDatabaseService _databaseService;

        /// <summary>
        /// The selected timeslots to generate the report.
        /// </summary>
        private IList<IPeriod> _selectedTimeSlots;

        /// <summary>
        /// All selected configurations.
        /// </summary>
        private ICollection<CommonSelections.ConfigurationSelection> _selectedConfigurations;             

        /// <summary>
        /// The batch periods that are overlay. If they are set and the visible timeslot is equal
        /// to the single selected timeslot than all values will just be loaded inside the batch periods.
        /// </summary>
        private IList<IPeriod> _batchPeriods;

        /// <summary>
        /// Base data integrity.
        /// </summary>
        private VisualizationDataIntegrityType _baseDataIntegrity;

        /// <summary>
        /// Information which array cell is the start column.
        /// </summary>
        private IList<int> _startColumnPosition;

        /// <summary>
        /// Table cache.
        /// </summary>
        private SortedList<IExtendedPeriod, object[]> _tableCache;

        /// <summary>
        /// Least analysis type in selected configurations.
        /// </summary>
        private AnalysisType _analysisType;

        /// <summary>
        /// Additional columns caused by external batch informations.
        /// </summary>
        private int _cacheColumnsCount;

        /// <summary>
        /// Start row of the table cache.
        /// </summary>
        private int _tableCacheStartRow;

        /// <summary>
        /// Stop row of the table cache.
        /// </summary>
        private int _tableCacheStopRow;

        /// <summary>
        /// The report cache.
        /// </summary>
        private readonly ReportCache _cache;

        /// <summary>
        /// The cache load info.
        /// </summary>
        private ReportCacheLoadInfo _cacheLoadInfo;

        /// <summary>
        /// Controller if load values should be canceled.
        /// </summary>
        private bool _isCancelLoadValue;

        /// <summary>
        /// Occurs when the progress has changed.
        /// </summary>
        public event EventHandler<ProgressEventArgs> Progress;          

        /// <summary>
        /// Precisions of the analog reports.
        /// </summary>
        private Dictionary<CombinedChannelInfo, byte> _precisions = new Dictionary<CombinedChannelInfo, byte>();

        /// <summary>
        /// Initializes a new instance of the ReportDataManager3 class.
        /// </summary>
        /// <param name="databaseService">The database service.</param>
        public ReportDataManager3(IDatabaseService databaseService)
        {
            // The report cache is created once and kept for the manager's lifetime; later calls
            // clear and reinitialize it rather than replacing it, so RowCount and all cache
            // lookups go through this one instance.
            this._cache = new ReportCache();
            this._databaseService = databaseService;
        }

        #region Properties

        /// <summary>
        /// Gets the data integrity.
        /// </summary>
        /// <value>
        /// The data integrity.
        /// </value>
        public VisualizationDataIntegrityType DataIntegrity { get; private set; }

        /// <summary>
        /// Gets a value indicating whether data volume was reduced.
        /// </summary>
        public bool ReducedDataVolume { get; private set; }

        /// <summary>
        /// Then number of rows in the grid.
        /// </summary>
        public int RowCount
        {
            // Read straight from the report cache, so it changes when the cache is reinitialized
            // or loaded, not when the table cache window moves.
            get { return this._cache.RowCount; }
        }

        /// <summary>
        /// The number of columns in the grid.
        /// </summary>
        public int ColumnCount { get; private set; }

        /// <summary>
        /// Gets the main timespan of all report dates.
        /// </summary>
        public IPeriod TotalPeriod
        {
            // Scans only the first and last row: the earliest start among the timeslot periods of
            // row 0 and the latest stop among the periods of the last row form the result, which
            // treats rows as ordered in time. Null periods, meaning a timeslot without data in
            // that row, are skipped, and null is returned when there are no rows or either row has
            // no period at all.
            get
            {
                if (this._cache.RowCount == 0)
                {
                    return null;
                }

                DateTime? result = null;
                // Example: row 0 holds periods starting 08:00 and 07:00 for two timeslots, so the
                // result starts at 07:00.
                IExtendedPeriod[] extendedPeriods = this._cache.GetPeriodsForRow(0);
                foreach (var extendedPeriod in extendedPeriods)
                {
                    if (extendedPeriod != null)
                    {
                        if (!result.HasValue)
                        {
                            result = extendedPeriod.TimeRange.StartTime;
                        }
                        else
                        {
                            var time = extendedPeriod.TimeRange.StartTime;
                            if (time < result)
                            {
                                result = extendedPeriod.TimeRange.StartTime;
                            }
                        }
                    }
                }

                DateTime? stopTime = null;
                // Same search on the last row for the latest stop; with periods ending 18:00 and
                // 19:00 the result stops at 19:00.
                extendedPeriods = this._cache.GetPeriodsForRow(this._cache.RowCount - 1);
                foreach (var extendedPeriod in extendedPeriods)
                {
                    if (extendedPeriod != null)
                    {
                        if (!stopTime.HasValue)
                        {
                            stopTime = extendedPeriod.TimeRange.StopTime;
                        }
                        else
                        {
                            var time = extendedPeriod.TimeRange.StopTime;
                            if (time > stopTime)
                            {
                                stopTime = extendedPeriod.TimeRange.StopTime;
                            }
                        }
                    }
                }

                if (result.HasValue && stopTime.HasValue)
                {
                    return new Period(result.Value, stopTime.Value);
                }

                return null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether to use StopTime only to retrieve report values.
        /// </summary>
        public bool UseStopTimeOnly
        {
            // The flag lives in the report cache and is also passed to the analog and digital
            // database queries in the loaders below, so its value at LoadValues time is what the
            // data is fetched with.
            get { return this._cache.UseStopTimeOnly; }
            set
            {
                this._cache.UseStopTimeOnly = value;
            }
        }

        /// <summary>
        /// Gets the report groups.
        /// </summary>
        public IList<MeasurementGroup> MeasurementGroups { get; private set; }

        /// <summary>
        /// Gets a value whether loading values from database is necessary.
        /// </summary>
        public bool IsLoadingNecessary
        {
            get
            {
                // Reading this property before InitOrUpdate throws, because the load plan it asks
                // is only created there.
                if (this._cacheLoadInfo == null)
                {
                    throw new InvalidOperationException("InitOrUpdate was not called.");
                }

                // When nothing needs loading this getter has a side effect: it reinitializes the
                // report cache for the current timeslots and analysis types and forces a garbage
                // collection, so the cache rows follow the new selection even though LoadValues
                // will not run.
                bool isLoadingNecessary = this._cacheLoadInfo.IsLoadingNecessary;
                if (!isLoadingNecessary)
                {
                    // Do the cleanup here
                    this._cache.InitOrUpdate(
                        this._selectedTimeSlots, this._cacheLoadInfo.AnalysisTypes);
#pragma warning disable 618
                    GC.Collect();
#pragma warning restore 618
                }

                return isLoadingNecessary;
            }
        }

        #endregion

        /// <summary>
        /// Init or Updates the parameters for report preparation.
        /// </summary>
        /// <param name="selectedConfigurations">The selected configurations.</param>
        /// <param name="selectedTimeSlots">The selected visible timeslots.</param>
        public void InitOrUpdate(
            ICollection<CommonSelections.ConfigurationSelection> selectedConfigurations,
            IList<IPeriod> selectedTimeSlots)
        {
            // Null configurations are rejected up front; an empty collection is accepted and
            // yields no measurement groups.
            if (selectedConfigurations == null)
            {
                throw new ArgumentNullException("selectedConfigurations");
            }

            this._selectedConfigurations = selectedConfigurations;
            
            // Check batch timeslots
            if (this._batchPeriods != null && this._batchPeriods.Count > 0)
            {
                // Do some cleanup first
                this._cache.ClearCache();
                // A previous call left batch periods behind, so precisions are dropped together
                // with the report cache cleared just above; GetPrecision would otherwise keep
                // reporting digits for reports that are gone.
                this._precisions.Clear();
#pragma warning disable 618
                // Forced collection frees the dropped reports before the next load, whose
                // MemoryFailPoint checks look at the memory currently available.
                GC.Collect();
#pragma warning restore 618
            }

            // With batches selected, the visible timeslots are replaced by one period spanning all
            // selected batches, and the passed timeslots are kept as _batchPeriods, which the
            // analog and digital loaders then query one by one instead of the whole span. Example:
            // batches 08:00–09:00 and 14:00–15:00 give a single timeslot 08:00–15:00.
            IPeriod overallBatchPeriod = this.CompressBatchPeriods(selectedConfigurations);
            if (overallBatchPeriod != null)
            {
                // A single timeslot means a single measurement group, so the table shows one set
                // of time columns for the whole batch span.
                this._selectedTimeSlots = new List<IPeriod> { overallBatchPeriod };
                this._batchPeriods = selectedTimeSlots;
            }
            else
            {
                // Without batches the timeslots are used as given and batch filtering is switched
                // off by clearing _batchPeriods.
                this._selectedTimeSlots = selectedTimeSlots;
                this._batchPeriods = null;
            }

            // Collects the analysis type of every selected configuration so the smallest one can
            // drive the time rounding that UpdateTableCache applies when aligning timeslots.
            var at = new List<AnalysisType>();
            foreach (CommonSelections.ConfigurationSelection configurationSelection in selectedConfigurations)
            {
                at.Add(configurationSelection.AnalysisType);
            }

            this._analysisType = Jalvirio.Fdm.Common.BusinessEntities.Reports.ReportChunkSizeCalculator.GetSmallestAnalysisType(at);

            // A fresh list is needed because GenerateReportGroups clears and fills it;
            // GenerateReportGroups must also run before the header titles and the load plan, which
            // both read MeasurementGroups.
            this._startColumnPosition = new List<int>();
            this.GenerateReportGroups();
            this.InitColumnHeaderTitles();
            // The load plan is built from the cache and the new groups; IsLoadingNecessary and
            // LoadValues both depend on it.
            this._cacheLoadInfo = new ReportCacheLoadInfo(this._cache, this.MeasurementGroups);
            // Placing the window start past the last row and the stop at -1 makes the window
            // empty, so the first cell read after this call rebuilds the table cache.
            this._tableCacheStartRow = this.RowCount + 1;
            this._tableCacheStopRow = -1;
        }

        /// <summary>
        /// Sets the base data integrity.
        /// </summary>
        /// <param name="baseDataIntegrity">The base data integrity.</param>
        public void SetBaseDataIntegrity(VisualizationDataIntegrityType baseDataIntegrity)
        {
            // Used only for cell styling: when it is InvalidChecksum, every cell built by
            // CreateTableValue, CreateDigitalReportTableValue and FormatReportTableValue is marked
            // as manipulated and colored orange, whatever the report's own integrity says.
            this._baseDataIntegrity = baseDataIntegrity;
        }

        /// <summary>
        /// Cancel to load values.
        /// </summary>
        public void CancelLoadValues()
        {
            // Only sets a flag; LoadValues resets it at its start and checks it between load
            // steps, and the analog and digital paging loops stop requesting further pages once it
            // is set.
            this._isCancelLoadValue = true;
        }

        /// <summary>
        /// Gets the precision for the specified combined channel info.
        /// </summary>
        /// <param name="combinedChannelInfo">The requested combined channel info.</param>
        /// <returns>The precision of 0 if no precision is available.</returns>
        public byte GetPrecision(CombinedChannelInfo combinedChannelInfo)
        {
            // Precisions exist only for analog channels, since only the analog loader records them
            // through UpdatePrecision; digital channels and channels not loaded yet get 0.
            byte precision;
            if (this._precisions.TryGetValue(combinedChannelInfo, out precision))
            {
                return precision;
            }

            return 0;
        }

        /// <summary>
        /// Gets all values from the report manager.
        /// </summary>
        /// <param name="combinedChannelInfo">Combined channel to show on the chart.</param>
        /// <param name="visibleTimespan">The timespan of the visible area.</param>
        /// <param name="visiblePixels">Sum of visible pixels.</param>
        /// <returns>List of DateTime, double entries.</returns>
        public IList<ValueEntry> GetValues(CombinedChannelInfo combinedChannelInfo, IPeriod visibleTimespan, int visiblePixels)
        {
            // A null channel is rejected; a null visibleTimespan is passed on to the helper and
            // the cache unchecked.
            if (combinedChannelInfo == null)
            {
                throw new ArgumentNullException("combinedChannelInfo");
            }

            // ReducedDataVolume describes only the latest call, so it is reset before thinning
            // starts.
            this.ReducedDataVolume = false;
            var result = new List<ValueEntry>();
            DateTime previousTime = Period.AllDataAvailable.StartTime;
            // Minimum time between two kept points, derived from the visible timespan and the
            // pixel count; reports starting closer than this to the last kept report are dropped.
            var sampleInterval = DataManagerHelper.CalculateMinimumDistanceForReports(visibleTimespan, visiblePixels);

            if (combinedChannelInfo.DataType == ChannelDataType.Analog)
            {
                // With no statistic selected there is nothing to draw, so the stored chart series
                // for the channel is discarded and an empty list returned.
                if (!combinedChannelInfo.IsMinSelected && !combinedChannelInfo.IsMaxSelected &&
                    !combinedChannelInfo.IsAverageSelected &&
                    !combinedChannelInfo.IsCounterSelected && !combinedChannelInfo.IsTotalCounterSelected)
                {
                    if (this._chartCache.ContainsKey(combinedChannelInfo))
                    {
                        this._chartCache.Remove(combinedChannelInfo);
                    }

                    return result;
                }

                IList<IAnalogChannelReport> analogChannelReports = this._cache.GetAnalogChannelReports(combinedChannelInfo, visibleTimespan);
                foreach (IAnalogChannelReport report in analogChannelReports)
                {
                    // Thinning example: with a 10 minute interval and reports starting 00:00,
                    // 00:05, 00:10 and 00:15, the reports at 00:00 and 00:10 are kept, the other
                    // two are skipped and ReducedDataVolume becomes true. The distance is measured
                    // from the last kept report, not from the report just before.
                    if (report.StartTime < previousTime.Add(sampleInterval))
                    {
                        this.ReducedDataVolume = true;
                    }
                    else
                    {
                        result.Add(new ValueEntry(report, report.Precision));
                        previousTime = report.StartTime;
                    }
                }
            }
            else if (combinedChannelInfo.DataType == ChannelDataType.Digital)
            {
                // Digital channels carry only counters, so only the two counter flags decide
                // whether a series is produced.
                if (!combinedChannelInfo.IsCounterSelected && !combinedChannelInfo.IsTotalCounterSelected)
                {
                    if (this._chartCache.ContainsKey(combinedChannelInfo))
                    {
                        this._chartCache.Remove(combinedChannelInfo);
                    }

                    return result;
                }

                IList<IDigitalChannelReport> digitalChannelReports = this._cache.GetDigitalChannelReports(combinedChannelInfo, visibleTimespan);
                foreach (IDigitalChannelReport report in digitalChannelReports)
                {
                    // Same thinning rule as for analog reports, measured from the last kept
                    // digital report.
                    if (report.StartTime < previousTime.Add(sampleInterval))
                    {
                        this.ReducedDataVolume = true;
                    }
                    else
                    {
                        result.Add(new ValueEntry(report, report.Precision));
                        previousTime = report.StartTime;
                    }
                }
            }

            // The series is stored for SearchNearestCellValue whatever its content; a channel that
            // is neither analog nor digital stores an empty list.
            if (this._chartCache.ContainsKey(combinedChannelInfo))
            {
                this._chartCache[combinedChannelInfo] = result;
            }
            else
            {
                this._chartCache.Add(combinedChannelInfo, result);
            }

            return result;
        }

        /// <summary>
        /// Adjusts the visible period to the next cached value.
        /// </summary>
        /// <param name="channelInfo">Channel to observe.</param>
        /// <param name="visiblePeriod">The visible period.</param>
        /// <param name="maximumPeriod">The maximum period.</param>
        /// <param name="maxIncrease">The maximum increase.</param>
        /// <returns>Period to show.</returns>
        public IPeriod CalculateAdjustedPeriod(
            CombinedChannelInfo channelInfo, 
            IPeriod visiblePeriod, 
            IPeriod maximumPeriod, 
            TimeSpan maxIncrease)
        {
            // Widens the visible period outward toward maximumPeriod so its edges land on
            // boundaries of reports already in the cache; all three reference arguments must be
            // non-null.
            if (channelInfo == null)
            {
                throw new ArgumentNullException("channelInfo");
            }

            if (visiblePeriod == null)
            {
                throw new ArgumentNullException("visiblePeriod");
            }

            if (maximumPeriod == null)
            {
                throw new ArgumentNullException("maximumPeriod");
            }

            // The result is a new Period, so the caller's visible period is never modified.
            var result = new Period(
                visiblePeriod.StartTime, 
                visiblePeriod.StopTime);
            
            // No widening is allowed for a zero or negative maxIncrease, and none is tried without
            // a database layer; both cases return the unchanged copy.
            if (maxIncrease <= TimeSpan.Zero)
            {
                return result;
            }

            // If the database layer is not available we need to return here
            if (!this._databaseService.IsDatabaseLayerAvailable)
            {
                return result;
            }

            // Take 1 minute as start period to increase the time range
            var increaseTimespan = TimeSpan.FromMinutes(1);
            // The first step is one minute, or maxIncrease when that is shorter; each pass doubles
            // the step.
            if (maxIncrease < increaseTimespan)
            {
                increaseTimespan = maxIncrease;
            }

            bool loop = true;
            // A side already at or beyond the maximum period counts as reached from the start and
            // is never moved.
            bool startTimeReached = visiblePeriod.StartTime <= maximumPeriod.StartTime;
            bool stopTimeReached = maximumPeriod.StopTime <= visiblePeriod.StopTime;

            try
            {
                do
                {
                    if (!startTimeReached)
                    {
                        // Steps accumulate: after steps of 1, 2 and 4 minutes the start has moved
                        // 7 minutes back, clamped to maximumPeriod.StartTime.
                        result.StartTime = result.StartTime - increaseTimespan;
                        if (result.StartTime < maximumPeriod.StartTime)
                        {
                            result.StartTime = maximumPeriod.StartTime;
                        }
                    }

                    if (!stopTimeReached)
                    {
                        result.StopTime = result.StopTime + increaseTimespan;
                        if (result.StopTime > maximumPeriod.StopTime)
                        {
                            result.StopTime = maximumPeriod.StopTime;
                        }
                    }

                    if (!startTimeReached)
                    {
                        // Looks at cached reports in the newly added stretch before the visible
                        // start and walks them from the latest backwards, so the start snaps to
                        // the nearest report that begins before the visible start; additional-hour
                        // reports are ignored.
                        var residencyAtNewStartTime = this.GetAvailableTimeRanges(channelInfo, new Period(result.StartTime, visiblePeriod.StartTime.AddMilliseconds(-1)));
                        for (int i = residencyAtNewStartTime.Count - 1; i >= 0; i--)
                        {
                            var residency = residencyAtNewStartTime[i];

                            // Skip all periods that occured because of additional hours
                            if (!residency.IsAdditionalHour)
                            {
                                // Does the residency include the new start time?
                                if (residency.TimeRange.StartTime < visiblePeriod.StartTime)
                                {
                                    result.StartTime = residency.TimeRange.StartTime;
                                    startTimeReached = true;
                                    break;
                                }
                            }
                        }
                    }

                    if (!stopTimeReached)
                    {
                        // Mirrors the start search: reports after the visible stop are walked from
                        // the earliest forward, and the stop snaps to the first one that ends
                        // after the visible stop.
                        var residencyAtNewStopTime = this.GetAvailableTimeRanges(channelInfo, new Period(visiblePeriod.StopTime.AddMilliseconds(1), result.StopTime));
                        for (int i = 0; i < residencyAtNewStopTime.Count; i++)
                        {
                            var residency = residencyAtNewStopTime[i];

                            // Skip all periods that occured because of additional hours
                            if (!residency.IsAdditionalHour)
                            {
                                // Does the residency include the new stop time?
                                if (residency.TimeRange.StopTime > visiblePeriod.StopTime)
                                {
                                    result.StopTime = residency.TimeRange.StopTime;
                                    stopTimeReached = true;
                                    break;
                                }
                            }
                        }
                    }

                    // Reaching the maximum period on a side also ends the search on that side,
                    // even when no report boundary was found there.
                    if (result.StartTime == maximumPeriod.StartTime)
                    {
                        startTimeReached = true;
                    }

                    if (result.StopTime == maximumPeriod.StopTime)
                    {
                        stopTimeReached = true;
                    }

                    // The loop ends when both sides are settled.
                    if (startTimeReached)
                    {
                        if (stopTimeReached)
                        {
                            loop = false;
                        }
                    }

                    // The loop also ends once the current step reaches maxIncrease; the step, not
                    // the total widening, is compared. With maxIncrease 10 minutes the steps are
                    // 1, 2, 4, 8 and 16 minutes before the loop stops.
                    if (increaseTimespan >= maxIncrease)
                    {
                        loop = false;
                    }

                    // Doubling through TotalMinutes keeps fractional minutes, so a step shorter
                    // than one minute doubles exactly.
                    double doubleRepresentationOfTimeSpan = increaseTimespan.TotalMinutes * 2;
                    increaseTimespan = TimeSpan.FromMinutes(doubleRepresentationOfTimeSpan);
                }
                while (loop);
            }
            catch (Interfaces.Exceptions.DatabaseException exception)
            {
                // A database failure ends the widening and the period grown so far is returned.
                this._logger.Error(exception);
            }

            return result;
        }

        /// <summary>
        /// Searches the nearest cell value to a given timestamp.
        /// </summary>
        /// <param name="channelInfo">The channel to observe.</param>
        /// <param name="columnType">The type of the column.</param>
        /// <param name="timestamp">The timestamp.</param>
        /// <returns>
        /// The nearest table value.
        /// </returns>
        public NearestCellValue SearchNearestCellValue(CombinedChannelInfo channelInfo, ColumnType columnType, DateTime timestamp)
        {
            // Works only on a series produced earlier by GetValues; channels without one give
            // null.
            if (!this._chartCache.ContainsKey(channelInfo))
            {
                return null;
            }

            IList<ValueEntry> valueEntries = this._chartCache[channelInfo];
            IReportBase nearestItem = null;
            // Linear scan for the report that starts at or before the timestamp and whose
            // successor starts after it. Example: entries starting 10:00, 10:15 and 10:30 with a
            // timestamp of 10:20 select the 10:15 entry.
            for (int i = 0; i < valueEntries.Count - 1; i++)
            {
                var currentEntry = (IReportBase)valueEntries[i].Entry;
                var nextEntry = (IReportBase)valueEntries[i + 1].Entry;

                if (currentEntry.StartTime <= timestamp && timestamp < nextEntry.StartTime)
                {
                    nearestItem = currentEntry;
                    break;
                }
            }

            // Was nothing found?
            if (nearestItem == null && valueEntries.Count > 0)
            {
                // Timestamps at or after the last start, and also ones before the first start,
                // fall through the scan and get the last entry.
                nearestItem = (IReportBase)valueEntries[valueEntries.Count - 1].Entry;
            }

            // Nothing found?
            if (nearestItem == null)
            {
                return null;
            }

            // Cell text and styling come from the same CreateTableValue the grid uses, so the
            // readout matches the table cell.
            TableValue tableValue = this.CreateTableValue(nearestItem, columnType);
            return new NearestCellValue(tableValue, nearestItem.StartTime);
        }

        /// <summary>
        /// Loads values from the database.
        /// </summary>
        /// <returns>The result.</returns>
        public LoadValuesResult LoadValues()
        {
            // The cancel flag is reset first so a cancel from an earlier run does not abort this
            // one.
            this._isCancelLoadValue = false;

            // Expects InitOrUpdate to have run; the load plan is read here without the null check
            // IsLoadingNecessary does.
            if (!this._cacheLoadInfo.IsLoadingNecessary)
            {
                return LoadValuesResult.Successful;
            }

            // When the plan says existing reports cannot be kept, precisions are dropped together
            // with the cache so no old maximum survives.
            if (this._cacheLoadInfo.IsClearCacheNecessary)
            {
                this._precisions.Clear();
                this._cache.ClearCache();
            }

            // The report cache is prepared for the timeslots still to load, not for all selected
            // ones.
            this._cache.InitOrUpdate(this._cacheLoadInfo.TimeslotsToLoad, this._cacheLoadInfo.AnalysisTypes);

            // The table cache is recreated with a comparer built from the analysis types;
            // InsertReport later matches report periods against its keys through this comparer.
            this._tableCache = new SortedList<IExtendedPeriod, object[]>(
                new ExtendedPeriodComparer(this._cacheLoadInfo.AnalysisTypes));

            // The +1 leaves room for the alarm stage. Example: 2 timeslots and 3 channels give 7
            // steps; after the six channel steps the progress is (int)(6 / 7 * 100) = 85 percent,
            // and 100 is sent only at the very end.
            int maximumLoadIterations = (this._cacheLoadInfo.TimeslotsToLoad.Count * this._cacheLoadInfo.ChannelsToLoad.Count) + 1;
            int currentLoadIteration = 0;
            // One id per run, so all progress events of this load carry the same sender.
            Guid sender = Guid.NewGuid();
            LoadValuesResult result = LoadValuesResult.Successful;
            // Channels form the outer loop and timeslots the inner one; each step loads channel
            // reports, then external water, waste water and batch reports, and any non-successful
            // result of these loaders clears the cache and precisions before returning.
            foreach (CombinedChannelInfo combinedChannelInfo in this._cacheLoadInfo.ChannelsToLoad)
            {
                foreach (IPeriod period in this._cacheLoadInfo.TimeslotsToLoad)
                {
                    double progressPercentage = ((double)currentLoadIteration / maximumLoadIterations) * 100;
                    string text = string.Format(CultureInfo.InvariantCulture, Resources.SharedUserInterface.Resources.Str_LoadChannelProgress, combinedChannelInfo.Tag);
                    this.SendProgress((int)progressPercentage, sender, text);
                    if (result != LoadValuesResult.Successful)
                    {
                        // Clear created caches before exit
                        this._cache.ClearCache();
                        this._precisions.Clear();
                        return result;
                    }

                    // Cancel is noticed here between steps; a loader that is running finishes its
                    // step first, though the paging loops inside stop early.
                    if (this._isCancelLoadValue)
                    {
                        this._cache.ClearCache();
                        this._precisions.Clear();
                        return LoadValuesResult.Canceled;
                    }

                    // Load nessesary data into cache. This will not load
                    // data that is already present into memory.
                    if (combinedChannelInfo.DataType == ChannelDataType.Analog)
                    {
                        // The batch periods make the loader query individual batch windows instead
                        // of the whole timeslot.
                        result = this.LoadAnalogReportsIntoCache(combinedChannelInfo, period, this._batchPeriods);
                    }
                    else if (combinedChannelInfo.DataType == ChannelDataType.Digital)
                    {
                        result = this.LoadDigitalReportsIntoCache(combinedChannelInfo, period, this._batchPeriods);
                    }

                    if (result != LoadValuesResult.Successful)
                    {
                        // Clear created caches before exit
                        this._cache.ClearCache();
                        this._precisions.Clear();
                        return result;
                    }

                    // External water reports are loaded for every channel step; the loader itself
                    // skips channels without support.
                    result = this.LoadExternalWaterReportsIntoCache(combinedChannelInfo, period);
                    if (result != LoadValuesResult.Successful)
                    {
                        // Clear created caches before exit
                        this._cache.ClearCache();
                        this._precisions.Clear();
                        return result;
                    }

                    result = this.LoadWasteWaterReportsIntoCache(combinedChannelInfo, period);
                    if (result != LoadValuesResult.Successful)
                    {
                        // Clear created caches before exit
                        this._cache.ClearCache();
                        this._precisions.Clear();
                        return result;
                    }

                    // Batch lists do not depend on the timeslot; the loader skips batch settings
                    // already cached, so running it for each timeslot fetches each list once.
                    result = this.LoadBatchReportsIntoCache(combinedChannelInfo);
                    if (result != LoadValuesResult.Successful)
                    {
                        // Clear created caches before exit
                        this._cache.ClearCache();
                        this._precisions.Clear();
                        return result;
                    }

                    // Counts completed channel-timeslot steps for the progress value only.
                    currentLoadIteration++;
                }
            }

            // The channel stage ends below 100 percent thanks to the extra step in the divisor.
            double finishProgressPercentage = ((double)currentLoadIteration / maximumLoadIterations) * 100;
            this.SendProgress((int)finishProgressPercentage, sender, Resources.SharedUserInterface.Resources.Str_LoadLimits);

            // Alarm reports are loaded per timeslot and configuration after all channels; a
            // failure is checked at the start of the next pass, and the result of the last alarm
            // load is returned as it is.
            foreach (IPeriod period in this._cacheLoadInfo.TimeslotsToLoad)
            {
                foreach (CommonSelections.ConfigurationSelection configurationSelection in this._selectedConfigurations)
                {
                    if (result != LoadValuesResult.Successful)
                    {
                        // Clear created caches before exit
                        this._cache.ClearCache();
                        this._precisions.Clear();
                        return result;
                    }

                    if (this._isCancelLoadValue)
                    {
                        this._cache.ClearCache();
                        this._precisions.Clear();
                        return LoadValuesResult.Canceled;
                    }

                    result = this.LoadAlarmReportsIntoCache(configurationSelection, period);
                }
            }

            this.SendProgress(100, sender, string.Empty);

            // Resets the table cache window to empty so the next cell read rebuilds it from the
            // newly loaded data.
            this._tableCacheStartRow = this.RowCount + 1;
            this._tableCacheStopRow = -1;

            return result;
        }

        /// <summary>
        /// Initializes the data source columns.
        /// </summary>
        /// <param name="columns">The collection of data source columns to add columns to.</param>
        public void InitializeDataSourceColumns(UltraDataColumnsCollection columns)
        {
            if (columns == null)
            {
                throw new ArgumentNullException("columns");
            }

            // Columns are rebuilt from scratch; their order must follow the column indexes laid
            // down by GenerateReportGroups, because the grid and GetCellValue address columns only
            // by position.
            columns.Clear();

            IList<MeasurementGroup> localMeasurementGroups = this.MeasurementGroups;
            // Each measurement group starts with its start, stop and duration columns; the group
            // index in the key keeps keys of different timeslots apart.
            for (int i = 0; i < this.MeasurementGroups.Count; i++)
            {
                MeasurementGroup measurementGroup = localMeasurementGroups[i];

                // Add a column for the start time
                columns.Add("StartTime_" + i.ToString(CultureInfo.InvariantCulture));

                // Add a column for the stop time
                columns.Add("StopTime_" + i.ToString(CultureInfo.InvariantCulture));

                // Add a column for the duration
                columns.Add("Duration_" + i.ToString(CultureInfo.InvariantCulture));

                // Add a column for each measurement data
                foreach (CombinedChannelInfo combinedChannelInfo in measurementGroup.ChannelList)
                {
                    // External batch columns come first for a channel, with the started-by and
                    // stopped-by pair only when the selected batches carry user information.
                    if (combinedChannelInfo.ShowExternalBatchColumns)
                    {
                        columns.Add(combinedChannelInfo.Key + "EXTERNALBATCHDESCRIPTION");
                        columns.Add(combinedChannelInfo.Key + "EXTERNALBATCHNAME");
                        columns.Add(combinedChannelInfo.Key + "EXTERNALBATCHNUMBER");
                        if (combinedChannelInfo.ShowBatchUserNames)
                        {
                            columns.Add(combinedChannelInfo.Key + "EXTERNALBATCHSTARTEDBY");
                            columns.Add(combinedChannelInfo.Key + "EXTERNALBATCHSTOPPEDBY");
                        }
                    }

                    switch (combinedChannelInfo.DataType)
                    {
                        case ChannelDataType.Analog:
                            // Batch name and number come right after the external batch columns
                            // for analog channels.
                            if (combinedChannelInfo.ShowBatchColumns)
                            {
                                columns.Add(combinedChannelInfo.Key + "BATCHNAME");
                                columns.Add(combinedChannelInfo.Key + "BATCHNUMBER");
                            }
                            // Min and max each bring a value column and a time column.
                            if (combinedChannelInfo.IsMinSelected)
                            {
                                columns.Add(combinedChannelInfo.Key + "MIX");
                                columns.Add(combinedChannelInfo.Key + "MIXTIME");
                            }
                            if (combinedChannelInfo.IsMaxSelected)
                            {
                                columns.Add(combinedChannelInfo.Key + "MAX");
                                columns.Add(combinedChannelInfo.Key + "MAXTIME");
                            }
                            if (combinedChannelInfo.IsAverageSelected)
                            {
                                columns.Add(combinedChannelInfo.Key + "AVERAGE");
                            }

                            if (combinedChannelInfo.IsCounterSelected)
                            {
                                columns.Add(combinedChannelInfo.Key + "COUNTER");
                            }

                            if (combinedChannelInfo.IsTotalCounterSelected)
                            {
                                columns.Add(combinedChannelInfo.Key + "TOTAL_COUNTER");
                            }

                            break;
                        case ChannelDataType.Digital:
                            if (combinedChannelInfo.IsCounterSelected)
                            {
                                columns.Add(combinedChannelInfo.Key + "COUNTER");
                            }

                            if (combinedChannelInfo.IsTotalCounterSelected)
                            {
                                columns.Add(combinedChannelInfo.Key + "TOTAL_COUNTER");
                            }

                            break;
                    }

                    // Water report columns follow the statistic columns of the channel: one
                    // seepage column, then four waste water columns.
                    if (combinedChannelInfo.ShowExternalWaterReportColumns)
                    {
                        columns.Add(combinedChannelInfo.Key + "SEEPAGE");
                    }

                    if (combinedChannelInfo.ShowWasteWaterReportColumns)
                    {
                        columns.Add(combinedChannelInfo.Key + "QUANTITYMINVALUE");
                        columns.Add(combinedChannelInfo.Key + "QUANTITYMINTIME");
                        columns.Add(combinedChannelInfo.Key + "QUANTITYMAXVALUE");
                        columns.Add(combinedChannelInfo.Key + "QUANTITYMAXTIME");
                    }
                }

                foreach (CombinedLimitInfo combinedLimitInfo in measurementGroup.LimitList)
                {
                    // Limit descriptions need not be unique, so a new GUID is appended to each key
                    // to keep data source column keys distinct.
                    string columnKey = combinedLimitInfo.Description + " " + Guid.NewGuid().ToString("D");
                    columns.Add(columnKey + "QUANTITY");
                    columns.Add(columnKey + "TIME");
                }
            }
        }

        /// <summary>
        /// Initializes the grid columns.
        /// </summary>
        /// <param name="columns">The collection of grid columns to add columns to.</param>
        public void InitializeGridColumns(ColumnsCollection columns)
        {
            if (columns == null)
            {
                throw new ArgumentNullException("columns");
            }

            // Titles are rebuilt here in the same order as InitColumnHeaderTitles, so
            // GetColumnHeaderTitle stays aligned with the visible captions.
            this._columnHeaderTitles.Clear();

            // Grid columns are reached by position, so this method expects the data source columns
            // from InitializeDataSourceColumns to exist in the same order.
            int currentColumn = 0;
            IList<MeasurementGroup> localMeasurementGroups = this.MeasurementGroups;
            for (int i = 0; i < this.MeasurementGroups.Count; i++)
            {
                MeasurementGroup measurementGroup = localMeasurementGroups[i];

                // Add StartTime column
                UltraGridColumn startTimeColumn = columns[currentColumn];
                startTimeColumn.Header.Caption = Resources.Visualization.Resources.Str_StartTime;
                this._columnHeaderTitles.Add(Resources.Visualization.Resources.Str_StartTime);
                startTimeColumn.CellClickAction = CellClickAction.EditAndSelectText;
                // Start and stop columns get a width measured from the formatted period bounds of
                // their timeslot.
                startTimeColumn.Width = CalculateOptimalTimestampColumnWidth(measurementGroup.Period);
                currentColumn++;

                // Add StopTime column
                UltraGridColumn stopTimeColumn = columns[currentColumn];
                stopTimeColumn.Header.Caption = Resources.Visualization.Resources.Str_StopTime;
                this._columnHeaderTitles.Add(Resources.Visualization.Resources.Str_StopTime);
                stopTimeColumn.CellClickAction = CellClickAction.EditAndSelectText;
                stopTimeColumn.Width = CalculateOptimalTimestampColumnWidth(measurementGroup.Period);
                currentColumn++;

                // Add Duration column
                UltraGridColumn durationColumn = columns[currentColumn];
                durationColumn.Header.Caption = Resources.Visualization.Resources.Str_Batch_Header_Duration;
                this._columnHeaderTitles.Add(Resources.Visualization.Resources.Str_Batch_Header_Duration);
                durationColumn.CellClickAction = CellClickAction.EditAndSelectText;
                // Duration text can be short, so the column keeps at least 55 pixels before auto
                // sizing.
                durationColumn.MinWidth = 55;
                durationColumn.PerformAutoResize();
                currentColumn++;

                // Add all other header columns.
                foreach (CombinedChannelInfo combinedChannelInfo in measurementGroup.ChannelList)
                {
                    // The first channel of the combined channel supplies the device object for the
                    // water report headers; Channels is expected to be non-empty.
                    var device = combinedChannelInfo.Channels.First().Channel;

                    if (combinedChannelInfo.ShowExternalBatchColumns)
                    {
                        UltraGridColumn column = columns[currentColumn];
                        column.Header.Caption = combinedChannelInfo.BatchDescriptionColumnTitle;
                        this._columnHeaderTitles.Add(combinedChannelInfo.BatchDescriptionColumnTitle);
                        column.CellClickAction = CellClickAction.EditAndSelectText;
                        column.PerformAutoResize();
                        currentColumn++;

                        column = columns[currentColumn];
                        column.Header.Caption = combinedChannelInfo.BatchNameColumnTitle;
                        this._columnHeaderTitles.Add(combinedChannelInfo.BatchNameColumnTitle);
                        column.CellClickAction = CellClickAction.EditAndSelectText;
                        column.PerformAutoResize();
                        currentColumn++;

                        column = columns[currentColumn];
                        column.Header.Caption = combinedChannelInfo.BatchNumberColumnTitle;
                        this._columnHeaderTitles.Add(combinedChannelInfo.BatchNumberColumnTitle);
                        column.CellClickAction = CellClickAction.EditAndSelectText;
                        column.PerformAutoResize();
                        currentColumn++;

                        if (combinedChannelInfo.ShowBatchUserNames)
                        {
                            column = columns[currentColumn];
                            column.Header.Caption = combinedChannelInfo.BatchStartedByTitle;
                            this._columnHeaderTitles.Add(combinedChannelInfo.BatchStartedByTitle);
                            column.CellClickAction = CellClickAction.EditAndSelectText;
                            column.PerformAutoResize();
                            currentColumn++;

                            column = columns[currentColumn];
                            column.Header.Caption = combinedChannelInfo.BatchStoppedByTitle;
                            this._columnHeaderTitles.Add(combinedChannelInfo.BatchStoppedByTitle);
                            column.CellClickAction = CellClickAction.EditAndSelectText;
                            column.PerformAutoResize();
                            currentColumn++;
                        }
                    }

                    switch (combinedChannelInfo.DataType)
                    {
                        case ChannelDataType.Analog:
                            if (combinedChannelInfo.ShowBatchColumns)
                            {
                                UltraGridColumn column = columns[currentColumn];
                                column.Header.Caption = combinedChannelInfo.BatchNameColumnTitle;
                                this._columnHeaderTitles.Add(combinedChannelInfo.BatchNameColumnTitle);
                                column.CellClickAction = CellClickAction.EditAndSelectText;
                                column.PerformAutoResize();
                                currentColumn++;

                                column = columns[currentColumn];
                                column.Header.Caption = combinedChannelInfo.BatchNumberColumnTitle;
                                this._columnHeaderTitles.Add(combinedChannelInfo.BatchNumberColumnTitle);
                                column.CellClickAction = CellClickAction.EditAndSelectText;
                                column.PerformAutoResize();
                                currentColumn++;
                            }
                            if (combinedChannelInfo.IsMinSelected)
                            {
                                UltraGridColumn column = columns[currentColumn];
                                column.Header.Caption = combinedChannelInfo.ColumnTitle(WizardChannelTypes.Min);
                                this._columnHeaderTitles.Add(combinedChannelInfo.ColumnTitle(WizardChannelTypes.Min));
                                column.CellClickAction = CellClickAction.EditAndSelectText;
                                column.PerformAutoResize();
                                currentColumn++;

                                column = columns[currentColumn];
                                var tempHeaderText = string.Format(CultureInfo.InvariantCulture,
                                    "{0} - {1}",
                                    combinedChannelInfo.ColumnTitle(WizardChannelTypes.Min),
                                    Resources.Visualization.Resources.Str_Time);
                                column.Header.Caption = tempHeaderText;
                                this._columnHeaderTitles.Add(tempHeaderText);
                                column.CellClickAction = CellClickAction.EditAndSelectText;
                                // Time columns take the wider of the header-based auto size and
                                // the measured timestamp width, so neither the caption nor the
                                // date is cut off.
                                column.Width = Math.Max(column.CalculateAutoResizeWidth(), CalculateOptimalTimestampColumnWidth(measurementGroup.Period));
                                currentColumn++;
                            }

                            if (combinedChannelInfo.IsMaxSelected)
                            {
                                UltraGridColumn column = columns[currentColumn];
                                column.Header.Caption = combinedChannelInfo.ColumnTitle(WizardChannelTypes.Max);
                                this._columnHeaderTitles.Add(combinedChannelInfo.ColumnTitle(WizardChannelTypes.Max));
                                column.CellClickAction = CellClickAction.EditAndSelectText;
                                column.PerformAutoResize();
                                currentColumn++;

                                column = columns[currentColumn];
                                var tempHeaderText = string.Format(CultureInfo.InvariantCulture,
                                    "{0} - {1}",
                                    combinedChannelInfo.ColumnTitle(WizardChannelTypes.Max),
                                    Resources.Visualization.Resources.Str_Time);
                                column.Header.Caption = tempHeaderText;
                                this._columnHeaderTitles.Add(tempHeaderText);
                                column.CellClickAction = CellClickAction.EditAndSelectText;
                                column.Width = Math.Max(column.CalculateAutoResizeWidth(), CalculateOptimalTimestampColumnWidth(measurementGroup.Period));
                                currentColumn++;
                            }

                            if (combinedChannelInfo.IsAverageSelected)
                            {
                                UltraGridColumn column = columns[currentColumn];
                                column.Header.Caption = combinedChannelInfo.ColumnTitle(WizardChannelTypes.Average);
                                this._columnHeaderTitles.Add(combinedChannelInfo.ColumnTitle(WizardChannelTypes.Average));
                                column.CellClickAction = CellClickAction.EditAndSelectText;
                                column.PerformAutoResize();
                                currentColumn++;
                            }

                            if (combinedChannelInfo.IsCounterSelected)
                            {
                                UltraGridColumn column = columns[currentColumn];
                                column.Header.Caption = combinedChannelInfo.ColumnTitle(WizardChannelTypes.Counter);
                                this._columnHeaderTitles.Add(combinedChannelInfo.ColumnTitle(WizardChannelTypes.Counter));
                                column.CellClickAction = CellClickAction.EditAndSelectText;
                                column.PerformAutoResize();
                                currentColumn++;
                            }

                            if (combinedChannelInfo.IsTotalCounterSelected)
                            {
                                UltraGridColumn column = columns[currentColumn];
                                column.Header.Caption = combinedChannelInfo.ColumnTitle(WizardChannelTypes.TotalCounter);
                                this._columnHeaderTitles.Add(combinedChannelInfo.ColumnTitle(WizardChannelTypes.TotalCounter));
                                column.CellClickAction = CellClickAction.EditAndSelectText;
                                column.PerformAutoResize();
                                currentColumn++;
                            }

                            break;
                        case ChannelDataType.Digital:
                            if (combinedChannelInfo.IsCounterSelected)
                            {
                                UltraGridColumn column = columns[currentColumn];
                                column.Header.Caption = combinedChannelInfo.ColumnTitle(WizardChannelTypes.Counter);
                                this._columnHeaderTitles.Add(combinedChannelInfo.ColumnTitle(WizardChannelTypes.Counter));
                                column.CellClickAction = CellClickAction.EditAndSelectText;
                                column.PerformAutoResize();
                                currentColumn++;
                            }

                            if (combinedChannelInfo.IsTotalCounterSelected)
                            {
                                UltraGridColumn column = columns[currentColumn];
                                column.Header.Caption = combinedChannelInfo.ColumnTitle(WizardChannelTypes.TotalCounter);
                                this._columnHeaderTitles.Add(combinedChannelInfo.ColumnTitle(WizardChannelTypes.TotalCounter));
                                column.CellClickAction = CellClickAction.EditAndSelectText;
                                column.PerformAutoResize();
                                currentColumn++;
                            }

                            break;
                    }

                    if (combinedChannelInfo.ShowExternalWaterReportColumns)
                    {
                        UltraGridColumn column = columns[currentColumn];
                        // Water report captions are formatted from the device and the report type
                        // rather than from the combined channel's own titles.
                        column.Header.Caption = ColumnFormatter.CreateColumnHeader(
                            device, 
                            SpecialReportType.ExternalWater);
                        this._columnHeaderTitles.Add(column.Header.Caption);
                        column.CellClickAction = CellClickAction.EditAndSelectText;
                        column.PerformAutoResize();
                        currentColumn++;
                    }

                    if (combinedChannelInfo.ShowWasteWaterReportColumns)
                    {
                        UltraGridColumn column = columns[currentColumn];
                        string tempCaption = ColumnFormatter.CreateColumnHeader(
                            device, 
                            SpecialReportType.QuantityMinValue);
                        column.Header.Caption = tempCaption;
                        this._columnHeaderTitles.Add(tempCaption);
                        column.CellClickAction = CellClickAction.EditAndSelectText;
                        column.PerformAutoResize();
                        currentColumn++;

                        column = columns[currentColumn];
                        tempCaption = ColumnFormatter.CreateColumnHeader(
                            device, 
                            SpecialReportType.QuantityMinTime);
                        column.Header.Caption = tempCaption;
                        this._columnHeaderTitles.Add(tempCaption);
                        column.CellClickAction = CellClickAction.EditAndSelectText;
                        column.Width = Math.Max(column.CalculateAutoResizeWidth(), CalculateOptimalTimestampColumnWidth(measurementGroup.Period));
                        currentColumn++;

                        column = columns[currentColumn];
                        tempCaption = ColumnFormatter.CreateColumnHeader(
                            device, 
                            SpecialReportType.QuantityMaxValue);
                        column.Header.Caption = tempCaption;
                        this._columnHeaderTitles.Add(tempCaption);
                        column.CellClickAction = CellClickAction.EditAndSelectText;
                        column.PerformAutoResize();
                        currentColumn++;

                        column = columns[currentColumn];
                        tempCaption = ColumnFormatter.CreateColumnHeader(
                            device, 
                            SpecialReportType.QuantityMaxTime);
                        column.Header.Caption = tempCaption;
                        this._columnHeaderTitles.Add(tempCaption);
                        column.CellClickAction = CellClickAction.EditAndSelectText;
                        column.Width = Math.Max(column.CalculateAutoResizeWidth(), CalculateOptimalTimestampColumnWidth(measurementGroup.Period));
                        currentColumn++;                   
                    }
                }

                // Every limit gets a quantity column and a duration column, captioned with the
                // limit description.
                foreach (CombinedLimitInfo combinedLimitInfo in measurementGroup.LimitList)
                {
                    UltraGridColumn column = columns[currentColumn];
                    var tempHeaderText = string.Format(CultureInfo.InvariantCulture,
                        "{0} - {1}",
                        combinedLimitInfo.Description,
                        Resources.BusinessEntities.Resources.Str_Quantity);
                    column.Header.Caption = tempHeaderText;
                    this._columnHeaderTitles.Add(tempHeaderText);
                    column.CellClickAction = CellClickAction.EditAndSelectText;
                    column.PerformAutoResize();
                    currentColumn++;

                    column = columns[currentColumn];
                    tempHeaderText = string.Format(CultureInfo.InvariantCulture,
                        "{0} - {1}",
                        combinedLimitInfo.Description,
                        Resources.BusinessEntities.Resources.Str_Duration);
                    column.Header.Caption = tempHeaderText;
                    this._columnHeaderTitles.Add(tempHeaderText);
                    column.CellClickAction = CellClickAction.EditAndSelectText;
                    column.PerformAutoResize();
                    currentColumn++;
                }
            }

            // Two header lines are used when configuration names are appended to captions, one
            // otherwise.
            bool appendNameInDataGrid = AppendConfigurationNameHelper.AppendNecessary(this._selectedConfigurations);
            if (appendNameInDataGrid)
            {
                columns.Band.ColHeaderLines = 2;
            }
            else
            {
                columns.Band.ColHeaderLines = 1;
            }
        }

        /// <summary>
        /// Gets a table cell value.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <param name="row">The row.</param>
        /// <returns>The table value.</returns>
        public TableValue GetCellValue(int column, int row)
        {
            // Makes sure the requested row lies inside the table cache window, rebuilding the
            // window around it when needed, before any cell data is read.
            bool isLoaded = this.LoadRowIntoCache(row);
            if (!isLoaded)
            {
                return new TableValue(null);
            }

            // Period of the cell's own timeslot in this row; it is null when that timeslot has no
            // data for the row, which gives empty time cells.
            IExtendedPeriod extendedPeriod = this.GetPeriod(row, column);

            // Start, stop and duration cells are derived from the period alone and need no report;
            // additional hours are painted yellow with a matching tooltip.
            if (this.IsStartColumn(column))
            {
                if (extendedPeriod == null)
                {
                    return new TableValue(null);
                }

                // Full date and time of the period start, flagged as a timestamp for the grid.
                string text = DateTimeFormatter.DateTimeFullString(extendedPeriod.TimeRange.StartTime);
                var result = new TableValue(text) { IsTimeStamp = true };

                if (extendedPeriod.IsAdditionalHour)
                {
                    result.UseStyle = true;
                    result.BackColor = ColorYellow;
                    result.TooltipText = Resources.Visualization.Resources.Str_AdditionalHour;
                    result.IsAdditionalHour = true;
                }
                else
                {
                    result.TooltipText = Resources.Visualization.Resources.Str_NormalHour;
                }

                return result;
            }

            if (this.IsStopColumn(column))
            {
                if (extendedPeriod == null)
                {
                    return new TableValue(null);
                }

                // Same as the start cell but showing the period stop.
                string text = DateTimeFormatter.DateTimeFullString(extendedPeriod.TimeRange.StopTime);
                var result = new TableValue(text) { IsTimeStamp = true };

                if (extendedPeriod.IsAdditionalHour)
                {
                    result.UseStyle = true;
                    result.BackColor = ColorYellow;
                    result.TooltipText = Resources.Visualization.Resources.Str_AdditionalHour;
                    result.IsAdditionalHour = true;
                }
                else
                {
                    result.TooltipText = Resources.Visualization.Resources.Str_NormalHour;
                }

                return result;
            }

            if (this.IsDurationColumn(column))
            {
                if (extendedPeriod == null)
                {
                    return new TableValue(null);
                }

                // Stop-day format is the default for durations.
                ReportDurationFormat reportDurationFormat = ReportDurationFormat.StopDayFormat;

                // Try to catch the external batch reports
                ExtendedColumnInfo extendedColumnInfo;
                // The duration format depends on the first data column after this one: when it
                // belongs to a channel with an external analysis type, the duration is shown in
                // start-time format.
                if (this._columnIndexInfos.TryGetValue(column + 1, out extendedColumnInfo))
                {
                    if (extendedColumnInfo.CombinedChannelInfo != null
                        && AnalyisTypeCheck.IsExternal(extendedColumnInfo.CombinedChannelInfo.AnalysisType))
                    {
                        reportDurationFormat = ReportDurationFormat.StartTime;
                    }
                }

                string text = DateTimeFormatter.GetReportDuration(
                    extendedPeriod.TimePeriod, 
                    reportDurationFormat);

                var result = new TableValue(text);

                if (extendedPeriod.IsAdditionalHour)
                {
                    result.UseStyle = true;
                    result.BackColor = ColorYellow;
                    result.TooltipText = Resources.Visualization.Resources.Str_AdditionalHour;
                    result.IsAdditionalHour = true;
                }
                else
                {
                    result.TooltipText = Resources.Visualization.Resources.Str_NormalHour;
                }

                return result;
            }

            // Every non-time column has an entry from GenerateReportGroups; an index outside the
            // layout throws KeyNotFoundException.
            ExtendedColumnInfo columnInfo = this._columnIndexInfos[column];

            // External batch, alarm and water cells read their reports from the report cache by
            // period rather than from the table cache row.
            switch (columnInfo.ColumnType)
            {
                case ColumnType.ExternalBatchDescription:
                case ColumnType.ExternalBatchName:
                case ColumnType.ExternalBatchNumber:
                case ColumnType.ExternalBatchStartedBy:
                case ColumnType.ExternalBatchStoppedBy:
                    return this.CreateExternalBatchTableValue(extendedPeriod, columnInfo);
                case ColumnType.AlarmReportQuantity:
                case ColumnType.AlarmReportTime:
                    return this.CreateAlarmReportTableValue(extendedPeriod, columnInfo);
                case ColumnType.ExternalWaterSeepage:
                    return this.CreateExternalWaterReportTableValue(extendedPeriod, columnInfo);
                case ColumnType.WasteWaterQuantityMinValue:
                case ColumnType.WasteWaterQuantityMaxValue:
                case ColumnType.WasteWaterQuantityMinTime:
                case ColumnType.WasteWaterQuantityMaxTime:
                    return this.CreateWasteWaterReportTableValue(extendedPeriod, columnInfo);
            }

            // The row array is found by its offset from the window start, which relies on the
            // sorted keys of _tableCache being in row order. Example: with the window starting at
            // row 750, row 760 reads Values[10].
            int cacheRowIndex = this.GetCacheIndex(row);
            object[] values = this._tableCache.Values[cacheRowIndex];
            // The cache column holds the whole report; ColumnType then decides which of its fields
            // becomes the cell.
            var report = values[columnInfo.CacheColumnIndex] as IReportBase;
            if (report != null)
            {
                ColumnType columnType = columnInfo.ColumnType;
                return this.CreateTableValue(report, columnType);
            }

            return new TableValue(null);
        }

        /// <summary>
        /// Gets the row index of a timestamp.
        /// </summary>
        /// <param name="timestamp">The timestamp.</param>
        /// <returns>The row index.</returns>
        public int RowIndexOfTimestamp(DateTime timestamp)
        {
            // No rows means no match.
            if (this.RowCount == 0)
            {
                return -1;
            }

            // Do the search
            for (int row = 0; row < this._cache.RowCount; row++)
            {
                // Linear scan over every row and each timeslot period in it; a row matches when
                // any period contains the timestamp, start inclusive and stop exclusive, or starts
                // at or after it.
                IExtendedPeriod[] extendedPeriods = this._cache.GetPeriodsForRow(row);

                foreach (var extendedPeriod in extendedPeriods)
                {
                    if (extendedPeriod != null)
                    {
                        // Check the regular case..
                        if (extendedPeriod.TimeRange.StartTime <= timestamp && timestamp < (extendedPeriod.TimeRange.StopTime))
                        {
                            // Example: rows 08:00–09:00 and 09:00–10:00 with timestamp 09:00 give
                            // row 1, because the stop is exclusive.
                            return row;
                        }

                        // ..End return the first row with bigger timestamp.
                        if (extendedPeriod.TimeRange.StartTime >= timestamp)
                        {
                            // A timestamp in a gap before a row gives that row, so searching
                            // always lands on the next data.
                            return row;
                        }
                    }
                }
            }

            // A timestamp after every period gives -1.
            return -1;
        }

        /// <summary>
        /// Gets the row index of the batch name.
        /// </summary>
        /// <param name="batchName">Name of the batch.</param>
        /// <returns>The row index.</returns>
        public int RowIndexOfBatchName(string batchName)
        {
            // Searches only the rows currently held in the table cache window, not the whole
            // report, and returns the absolute row number; the match is a case-sensitive substring
            // test on the batch name.
            foreach (ExtendedColumnInfo extendedColumnInfo in this._columnIndexInfos.Values)
            {
                if (extendedColumnInfo.ColumnType == ColumnType.BatchName)
                {
                    for (int i = 0; i < this._tableCache.Values.Count; i++)
                    {
                        object[] values = this._tableCache.Values[i];
                        var iReportBase = values[extendedColumnInfo.CacheColumnIndex] as IReportBase;
                        var result = iReportBase as IAnalogChannelReport;
                        if (result != null)
                        {
                            if (result.BatchInformation != null)
                            {
                                if (result.BatchInformation.BatchName.Contains(batchName))
                                {
                                    // Window offset plus window start gives the row number the
                                    // grid uses.
                                    return this._tableCacheStartRow + i;
                                }
                            }
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Gets the row index of the batch number.
        /// </summary>
        /// <param name="batchNumber">The batch number.</param>
        /// <returns>The row index.</returns>
        public int RowIndexOfBatchNumber(string batchNumber)
        {
            // First try to find a exact match
            foreach (ExtendedColumnInfo extendedColumnInfo in this._columnIndexInfos.Values)
            {
                // The first pass looks for an exact, case-ignoring match of the number's invariant
                // text, so searching 12 finds a batch numbered 12 before one numbered 112 even if
                // the latter comes first.
                if (extendedColumnInfo.ColumnType == ColumnType.BatchNumber)
                {
                    for (int i = 0; i < this._tableCache.Values.Count; i++)
                    {
                        object[] values = this._tableCache.Values[i];
                        var iReportBase = values[extendedColumnInfo.CacheColumnIndex] as IReportBase;
                        var result = iReportBase as IAnalogChannelReport;
                        if (result != null)
                        {
                            if (result.BatchInformation != null)
                            {
                                uint tempBatchNumber = result.BatchInformation.BatchNumber;
                                if (string.Compare(tempBatchNumber.ToString(CultureInfo.InvariantCulture), batchNumber, StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    return this._tableCacheStartRow + i;
                                }
                            }
                        }
                    }
                }
            }

            // Then try to find in the middle of the string
            foreach (ExtendedColumnInfo extendedColumnInfo in this._columnIndexInfos.Values)
            {
                // Only when no exact match exists in the window does a substring match count.
                if (extendedColumnInfo.ColumnType == ColumnType.BatchNumber)
                {
                    for (int i = 0; i < this._tableCache.Values.Count; i++)
                    {
                        object[] values = this._tableCache.Values[i];
                        var iReportBase = values[extendedColumnInfo.CacheColumnIndex] as IReportBase;
                        var result = iReportBase as IAnalogChannelReport;
                        if (result != null)
                        {
                            if (result.BatchInformation != null)
                            {
                                if (result.BatchInformation.BatchNumber.ToString(CultureInfo.InvariantCulture).Contains(batchNumber))
                                {
                                    return this._tableCacheStartRow + i;
                                }
                            }
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Gets the timestamp of the row index.
        /// </summary>
        /// <param name="rowIndex">The row Index.</param>
        /// <returns>The timestamp of the first column found.</returns>
        public DateTime TimestampOfRowIndex(int rowIndex)
        {
            // The row's timestamp is the stop time of its period.
            return this.PeriodOfRowIndex(rowIndex).StopTime;
        }

        /// <summary>
        /// Gets the period of the row index.
        /// </summary>
        /// <param name="rowIndex">The index of the row.</param>
        /// <returns>The period of the first column found.</returns>
        public IPeriod PeriodOfRowIndex(int rowIndex)
        {
            // With no rows the whole report span is used, and when that is also missing, the first
            // selected timeslot; that fallback needs InitOrUpdate to have set at least one
            // timeslot.
            if (this.RowCount == 0 || this._cache.RowCount == 0)
            {
                IPeriod period = this.TotalPeriod;
                if (period != null)
                {
                    return period;
                }

                return this._selectedTimeSlots[0];
            }
            
            // The first timeslot with a period in this row wins.
            IExtendedPeriod[] extendedPErriods = this._cache.GetPeriodsForRow(rowIndex);

            foreach (var extendedPeriod in extendedPErriods)
            {
                if (extendedPeriod != null)
                {
                    return extendedPeriod.TimeRange;
                }
            }

            // Rows without a period in any timeslot fall back to the row's main period.
            return this._cache.GetMainPeriodForRow(rowIndex).TimeRange;
        }

        /// <summary>
        /// Gets the column header title.
        /// </summary>
        /// <param name="columnIndex">Index of the column.</param>
        /// <returns>The column title.</returns>
        public string GetColumnHeaderTitle(int columnIndex)
        {           
            // The index follows the flat grid column numbering; an index past the last title
            // throws.
            return this._columnHeaderTitles[columnIndex];
        }

        /// <summary>
        /// Checks all passed batch periods and compress them to one overlay period.
        /// </summary>
        /// <param name="configurationSelections">The configuration selections.</param>
        /// <returns>The compressed period. Null if no batches were found.</returns>
        private IPeriod CompressBatchPeriods(ICollection<CommonSelections.ConfigurationSelection> configurationSelections)
        {
            // Starts with an inverted period, MaxValue to MinValue, so any batch narrows it; if no
            // batch was seen the start stays after the stop and null is returned. Example: batches
            // 08:00–09:00 and 10:00–12:00 give 08:00–12:00, gap included.
            Period compressedPeriod = new Period(DateTime.MaxValue, DateTime.MinValue);
            foreach (CommonSelections.ConfigurationSelection configurationSelection in configurationSelections)
            {
                foreach (CommonSelections.SelectedBatch selectedBatch in configurationSelection.SelectedBatches)
                {
                    if (selectedBatch.Batch.StartTime < compressedPeriod.StartTime)
                    {
                        compressedPeriod.StartTime = selectedBatch.Batch.StartTime;
                    }

                    if (selectedBatch.Batch.StopTime > compressedPeriod.StopTime)
                    {
                        compressedPeriod.StopTime = selectedBatch.Batch.StopTime;
                    }
                }
            }

            if (compressedPeriod.StartTime <= compressedPeriod.StopTime)
            {
                return compressedPeriod;
            }

            return null;
        }

        /// <summary>
        /// Initialize the column header titles.
        /// </summary>
        private void InitColumnHeaderTitles()
        {
            // Builds the same titles as InitializeGridColumns without touching grid columns, so
            // titles exist right after InitOrUpdate; both must list columns in the order
            // GenerateReportGroups uses.
            this._columnHeaderTitles.Clear();

            IList<MeasurementGroup> localMeasurementGroups = this.MeasurementGroups;
            for (int i = 0; i < this.MeasurementGroups.Count; i++)
            {
                MeasurementGroup measurementGroup = localMeasurementGroups[i];

                // Add StartTime column
                this._columnHeaderTitles.Add(Resources.Visualization.Resources.Str_StartTime);

                // Add StopTime column
                this._columnHeaderTitles.Add(Resources.Visualization.Resources.Str_StopTime);

                // Add Duration column
                this._columnHeaderTitles.Add(Resources.Visualization.Resources.Str_Batch_Header_Duration);

                // Add all other header columns.
                foreach (CombinedChannelInfo combinedChannelInfo in measurementGroup.ChannelList)
                {
                    // The first channel's device object is what the water report headers are
                    // formatted from.
                    var channel = combinedChannelInfo.Channels.First().Channel;

                    if (combinedChannelInfo.ShowExternalBatchColumns)
                    {
                        this._columnHeaderTitles.Add(combinedChannelInfo.BatchDescriptionColumnTitle);
                        this._columnHeaderTitles.Add(combinedChannelInfo.BatchNameColumnTitle);
                        this._columnHeaderTitles.Add(combinedChannelInfo.BatchNumberColumnTitle);
                        if (combinedChannelInfo.ShowBatchUserNames)
                        {
                            this._columnHeaderTitles.Add(combinedChannelInfo.BatchStartedByTitle);
                            this._columnHeaderTitles.Add(combinedChannelInfo.BatchStoppedByTitle);
                        }
                    }

                    switch (combinedChannelInfo.DataType)
                    {
                        case ChannelDataType.Analog:
                            if (combinedChannelInfo.ShowBatchColumns)
                            {
                                this._columnHeaderTitles.Add(combinedChannelInfo.BatchNameColumnTitle);
                                this._columnHeaderTitles.Add(combinedChannelInfo.BatchNumberColumnTitle);
                            }
                            if (combinedChannelInfo.IsMinSelected)
                            {
                                this._columnHeaderTitles.Add(combinedChannelInfo.ColumnTitle(WizardChannelTypes.Min));
                                string tempHeaderText = string.Format(CultureInfo.InvariantCulture,
                                    "{0} - {1}",
                                    combinedChannelInfo.ColumnTitle(WizardChannelTypes.Min),
                                    Resources.Visualization.Resources.Str_Time);
                                this._columnHeaderTitles.Add(tempHeaderText);
                            }

                            if (combinedChannelInfo.IsMaxSelected)
                            {
                                this._columnHeaderTitles.Add(combinedChannelInfo.ColumnTitle(WizardChannelTypes.Max));
                                string tempHeaderText = string.Format(CultureInfo.InvariantCulture,
                                    "{0} - {1}",
                                    combinedChannelInfo.ColumnTitle(WizardChannelTypes.Max),
                                    Resources.Visualization.Resources.Str_Time);
                                this._columnHeaderTitles.Add(tempHeaderText);
                            }

                            if (combinedChannelInfo.IsAverageSelected)
                            {                               
                                this._columnHeaderTitles.Add(combinedChannelInfo.ColumnTitle(WizardChannelTypes.Average));
                            }

                            if (combinedChannelInfo.IsCounterSelected)
                            {
                                this._columnHeaderTitles.Add(combinedChannelInfo.ColumnTitle(WizardChannelTypes.Counter));
                            }

                            if (combinedChannelInfo.IsTotalCounterSelected)
                            {
                                this._columnHeaderTitles.Add(combinedChannelInfo.ColumnTitle(WizardChannelTypes.TotalCounter));
                            }

                            break;
                        case ChannelDataType.Digital:
                            if (combinedChannelInfo.IsCounterSelected)
                            {
                                this._columnHeaderTitles.Add(combinedChannelInfo.ColumnTitle(WizardChannelTypes.Counter));
                            }

                            if (combinedChannelInfo.IsTotalCounterSelected)
                            {
                                this._columnHeaderTitles.Add(combinedChannelInfo.ColumnTitle(WizardChannelTypes.TotalCounter));
                            }

                            break;
                    }

                    if (combinedChannelInfo.ShowExternalWaterReportColumns)
                    {
                        string columnHeader = ColumnFormatter.CreateColumnHeader(
                            channel, 
                            SpecialReportType.ExternalWater);
                        this._columnHeaderTitles.Add(columnHeader);
                    }

                    if (combinedChannelInfo.ShowWasteWaterReportColumns)
                    {
                        string columnHeader = ColumnFormatter.CreateColumnHeader(
                            channel, 
                            SpecialReportType.QuantityMinValue);
                        this._columnHeaderTitles.Add(columnHeader);

                        columnHeader = ColumnFormatter.CreateColumnHeader(
                            channel, 
                            SpecialReportType.QuantityMinTime);
                        this._columnHeaderTitles.Add(columnHeader);

                        columnHeader = ColumnFormatter.CreateColumnHeader(
                            channel, 
                            SpecialReportType.QuantityMaxValue);
                        this._columnHeaderTitles.Add(columnHeader);

                        columnHeader = ColumnFormatter.CreateColumnHeader(
                            channel, 
                            SpecialReportType.QuantityMaxTime);
                        this._columnHeaderTitles.Add(columnHeader);                    
                    }
                }

                // Two titles per limit, matching the quantity and duration columns.
                foreach (CombinedLimitInfo combinedLimitInfo in measurementGroup.LimitList)
                {
                    string columnHeader = string.Format(CultureInfo.InvariantCulture,
                        "{0} - {1}",
                        combinedLimitInfo.Description,
                        Resources.BusinessEntities.Resources.Str_Quantity);
                    this._columnHeaderTitles.Add(columnHeader);

                    columnHeader = string.Format(CultureInfo.InvariantCulture,
                        "{0} - {1}",
                        combinedLimitInfo.Description,
                        Resources.BusinessEntities.Resources.Str_Duration);
                    this._columnHeaderTitles.Add(columnHeader);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is start column] [the specified column].
        /// </summary>
        /// <param name="column">The column.</param>
        /// <returns><value>True</value> if [is start column] [the specified column]; otherwise, <value>false</value>.</returns>
        private bool IsStartColumn(int column)
        {
            // Start columns are where the timeslot index in _startColumnPosition increases.
            // Example: two timeslots with seven columns each give positions 0,0,0,0,0,0,0,1,1,…;
            // column 7 is a start column because position 6 is 0 and position 7 is 1.
            if (column == 0)
            {
                return true;
            }

            int column1 = this._startColumnPosition[column - 1];
            int column2 = this._startColumnPosition[column];

            if (column1 < column2)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets a value indicating whether [is stop column] [the specified column].
        /// </summary>
        /// <param name="column">The column.</param>
        /// <returns><value>True</value> if [is stop column] [the specified column]; otherwise, <value>false</value>.</returns>
        private bool IsStopColumn(int column)
        {
            // The stop column is the one right after a start column; in the example above that is
            // column 8.
            if (column == 0)
            {
                return false;
            }

            return this.IsStartColumn(column - 1);
        }

        /// <summary>
        /// Gets a value indicating whether [is duration column] [the specified column].
        /// </summary>
        /// <param name="column">The column.</param>
        /// <returns><value>True</value> if [is duration column] [the specified column]; otherwise, <value>false</value>.</returns>
        private bool IsDurationColumn(int column)
        {
            // The duration column is the second after a start column, column 9 in the example;
            // columns 0 and 1 can never be one.
            if (column < 2)
            {
                return false;
            }

            return this.IsStartColumn(column - 2);
        }

        /// <summary>
        /// Gets the period.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <returns>The period.</returns>
        private IExtendedPeriod GetPeriod(int row, int column)
        {
            // Maps the grid column to its timeslot index and picks that timeslot's period from the
            // row's period array.
            int startColumn = this._startColumnPosition[column];
            return this._cache.GetPeriodsForRow(row)[startColumn];
        }

        /// <summary>
        /// Loads analog report values into the cache.
        /// </summary>
        /// <param name="combinedChannelInfo">The channel informations to request report data for.</param>
        /// <param name="period">The time slot.</param>
        /// <param name="batchPeriods">The batch periods. If null is passes ignore it. </param>
        /// <returns>The result of loading values.</returns>
        private LoadValuesResult LoadAnalogReportsIntoCache(
            CombinedChannelInfo combinedChannelInfo, 
            IPeriod period, 
            IList<IPeriod> batchPeriods)
        {
            // Returns DatabaseException without querying when the database layer is unavailable,
            // which makes LoadValues clear the cache and stop.
            if (!this._databaseService.IsDatabaseLayerAvailable)
            {
                return LoadValuesResult.DatabaseException;
            }

            try
            {
                // MemoryFailPoint checks that about 128 MB could be allocated before loading; if
                // not, its constructor throws InsufficientMemoryException, which becomes
                // OutOfMemory below.
                using (MemoryFailPoint tester = new MemoryFailPoint(MEMORY_FAILPOINT_RESERVATION_FOR_ANALOG_REPORTS))
                {
                    if (batchPeriods != null && batchPeriods.Count > 0)
                    {
                        // Check if timeslot fitted into batchPeriod
                        foreach (IPeriod batchPeriod in batchPeriods)
                        {
                            // Only batch windows lying entirely inside the timeslot are loaded,
                            // meaning batch start not before the slot start and batch stop not
                            // after the slot stop; their results are filed under the timeslot.
                            // This branch does no paging and no UTC conversion.
                            if (!(batchPeriod.StartTime < period.StartTime) && !(period.StopTime < batchPeriod.StopTime))
                            {
                                foreach (ChannelInfo channelInfo in combinedChannelInfo.Channels)
                                {
                                    DatabaseResultList<IAnalogChannelReport> databaseResult =
                                        this._databaseService.MeasurementDatabaseLayer.GetAnalogChannelReports(
                                            channelInfo.Channel,
                                            channelInfo.Configuration.DatabaseId,
                                            batchPeriod,
                                            combinedChannelInfo.AnalysisType,
                                            this.UseStopTimeOnly,
                                            MAX_DB_VALUES);

                                    if (!databaseResult.IsChecksumValid)
                                    {
                                        this.DataIntegrity = VisualizationDataIntegrityType.InvalidChecksum;
                                    }

                                    // Precision is raised per result list, so the stored value
                                    // ends as the largest over all batch windows.
                                    this.UpdatePrecision(combinedChannelInfo, databaseResult.Results);
                                    this._cache.AddResults(combinedChannelInfo, period, databaseResult.Results);
                                }
                            }
                        }

                        // With batch periods present, the regular whole-slot load below is
                        // skipped.
                        return LoadValuesResult.Successful;
                    }

                    foreach (ChannelInfo channelInfo in combinedChannelInfo.Channels)
                    {
                        bool isReady = false;
                        IPeriod currentPeriod = new Period(period.StartTime, period.StopTime);

                        IDevice device = combinedChannelInfo.Device;
                        // For devices that keep UTC the query period is shifted into UTC; the
                        // cache still receives the reports under the original local period.
                        if (UtcConverter.DeviceSupportsUtc(device.DeviceType))
                        {
                            currentPeriod = LocalTimeToUtcTime(device, currentPeriod);
                        }

                        // Pages through the timeslot: each request returns at most MAX_DB_VALUES
                        // reports and a full page means more may follow. Example: 2.5 million
                        // reports need three requests of 1,000,000, 1,000,000 and 500,000.
                        while (!isReady && !this._isCancelLoadValue)
                        {
                            DatabaseResultList<IAnalogChannelReport> databaseResult =
                                this._databaseService.MeasurementDatabaseLayer.GetAnalogChannelReports(
                                    channelInfo.Channel,
                                    channelInfo.Configuration.DatabaseId,
                                    currentPeriod,
                                    combinedChannelInfo.AnalysisType,
                                    this.UseStopTimeOnly,
                                    MAX_DB_VALUES);

                            if (!databaseResult.IsChecksumValid)
                            {
                                this.DataIntegrity = VisualizationDataIntegrityType.InvalidChecksum;
                            }

                            // The next page starts at the last report's stop, taken before the
                            // conversion below so it stays in the UTC frame of the query period;
                            // an empty result uses the period stop.
                            DateTime nextStartTime = databaseResult.Results.Count > 0 ? databaseResult.Results[databaseResult.Results.Count - 1].StopTime : currentPeriod.StopTime;
                            if (UtcConverter.DeviceSupportsUtc(device.DeviceType))
                            {
                                var utcConverter = new UtcConverter(device);
                                if (utcConverter.OffsetIsNotZero)
                                {
                                    // Start, stop and the min and max timestamps are moved from
                                    // UTC to device time so they match the local rows; this
                                    // happens only when the device offset is non-zero.
                                    foreach (IAnalogChannelReport analogChannelReport in databaseResult.Results)
                                    {
                                        analogChannelReport.StartTime =
                                            utcConverter.UtcToDeviceTime(analogChannelReport.StartTime);

                                        analogChannelReport.StopTime =
                                            utcConverter.UtcToDeviceTime(analogChannelReport.StopTime);

                                        analogChannelReport.MinTimestamp =
                                            utcConverter.UtcToDeviceTime(analogChannelReport.MinTimestamp);

                                        analogChannelReport.MaxTimestamp =
                                            utcConverter.UtcToDeviceTime(analogChannelReport.MaxTimestamp);
                                    }
                                }
                            }

                            this.UpdatePrecision(combinedChannelInfo, databaseResult.Results);
                            // Results are added under the requested local period, not under the
                            // paged UTC period.
                            this._cache.AddResults(combinedChannelInfo, period, databaseResult.Results);

                            // A page shorter than MAX_DB_VALUES ends paging for this channel.
                            if (databaseResult.Results.Count < MAX_DB_VALUES)
                            {
                                isReady = true;
                            }
                            else
                            {
                                currentPeriod = new Period(nextStartTime, currentPeriod.StopTime);
                            }
                        }
                    }
                }
            }
            catch (Jalvirio.Fdm.Common.Interfaces.Exceptions.DatabaseException exception)
            {
                this._logger.Exception(
                    "Database exception occured when loading analog report data for channel " + combinedChannelInfo.Tag,
                    exception);
                return LoadValuesResult.DatabaseException;
            }

            catch (InsufficientMemoryException)
            {
                // Raised by the MemoryFailPoint when the reservation cannot be met; it is caught
                // before the broader OutOfMemoryException it derives from and is not logged.
                return LoadValuesResult.OutOfMemory;
            }
            catch (OutOfMemoryException exception)
            {
                // Any other out-of-memory condition during loading is logged with the reservation
                // size.
                this._logger.Exception(
                    "MemoryFailPoint to low for analog channel reports (" + MEMORY_FAILPOINT_RESERVATION_FOR_ANALOG_REPORTS + " MB).",
                    exception);
                return LoadValuesResult.OutOfMemory;
            }

            return LoadValuesResult.Successful;
        }

        /// <summary>
        /// Updates the precision value.
        /// </summary>
        /// <param name="combinedChannelInfo">The combined channel information.</param>
        /// <param name="reports">The reports.</param>
        private void UpdatePrecision(CombinedChannelInfo combinedChannelInfo, IEnumerable<IAnalogChannelReport> reports)
        {
            // Keeps the largest precision seen for the channel across pages and timeslots.
            // Example: a stored 2 and a page with precisions 1 and 3 leave 3; an empty page stores
            // 0 only if the channel had no entry yet.
            byte precision = 0;
            foreach (IAnalogChannelReport report in reports)
            {
                precision = Math.Max(precision, report.Precision);
            }

            // setup export precision of the measurement view
            // if it already exists we keep the biggest precision
            byte actualPrecision;
            if (this._precisions.TryGetValue(combinedChannelInfo, out actualPrecision))
            {
                this._precisions[combinedChannelInfo] = Math.Max(actualPrecision, precision);
            }
            else
            {
                this._precisions.Add(combinedChannelInfo, precision);
            }
        }

        /// <summary>
        /// Loads digital report values into the cache.
        /// </summary>
        /// <param name="combinedCannelInfo">The channel informations to request report data for.</param>
        /// <param name="period">The time slot.</param>
        /// <param name="batchPeriods">The batch periods. If null is passes ignore it. </param>
        /// <returns>The result of loading values.</returns>
        private LoadValuesResult LoadDigitalReportsIntoCache(
            CombinedChannelInfo combinedCannelInfo, 
            IPeriod period, 
            IList<IPeriod> batchPeriods)
        {
            // Same shape as the analog loader, with availability check, MemoryFailPoint,
            // batch-window branch and UTC paging; it queries with each channel's own analysis type
            // and records no precision.
            if (!this._databaseService.IsDatabaseLayerAvailable)
            {
                return LoadValuesResult.DatabaseException;
            }

            try
            {
                using (var tester = new MemoryFailPoint(MEMORY_FAILPOINT_RESERVATION_FOR_DIGITAL_REPORTS))
                {
                    if (batchPeriods != null && batchPeriods.Count > 0)
                    {
                        // Check if timeslot fitted into batchPeriod
                        foreach (IPeriod batchPeriod in batchPeriods)
                        {
                            // Batch windows fully inside the timeslot replace the whole-slot load,
                            // with no paging or UTC conversion.
                            if (!(batchPeriod.StartTime < period.StartTime) && !(period.StopTime < batchPeriod.StopTime))
                            {
                                foreach (ChannelInfo channelInfo in combinedCannelInfo.Channels)
                                {
                                    DatabaseResultList<IDigitalChannelReport> databaseResult =
                                        this._databaseService.MeasurementDatabaseLayer.GetDigitalChannelReports(
                                            channelInfo.Channel,
                                            channelInfo.Configuration.DatabaseId,
                                            batchPeriod,
                                            channelInfo.AnalysisType,
                                            this.UseStopTimeOnly,
                                            MAX_DB_VALUES);

                                    if (!databaseResult.IsChecksumValid)
                                    {
                                        this.DataIntegrity = VisualizationDataIntegrityType.InvalidChecksum;
                                    }

                                    this._cache.AddResults(combinedCannelInfo, period, databaseResult.Results);
                                }
                            }
                        }

                        return LoadValuesResult.Successful;
                    }

                    foreach (ChannelInfo channelInfo in combinedCannelInfo.Channels)
                    {
                        bool isReady = false;
                        IPeriod currentPeriod = new Period(period.StartTime, period.StopTime);

                        IDevice device = combinedCannelInfo.Device;
                        if (UtcConverter.DeviceSupportsUtc(device.DeviceType))
                        {
                            currentPeriod = LocalTimeToUtcTime(device, currentPeriod);
                        }

                        while (!isReady && !this._isCancelLoadValue)
                        {
                            DatabaseResultList<IDigitalChannelReport> databaseResult =
                                this._databaseService.MeasurementDatabaseLayer.GetDigitalChannelReports(
                                    channelInfo.Channel,
                                    channelInfo.Configuration.DatabaseId,
                                    currentPeriod,
                                    channelInfo.AnalysisType,
                                    this.UseStopTimeOnly,
                                    MAX_DB_VALUES);

                            if (!databaseResult.IsChecksumValid)
                            {
                                this.DataIntegrity = VisualizationDataIntegrityType.InvalidChecksum;
                            }

                            // The next page start comes from the unconverted last report, keeping
                            // it in the query's UTC frame.
                            DateTime nextStartTime = databaseResult.Results.Count > 0 ? databaseResult.Results[databaseResult.Results.Count - 1].StopTime : currentPeriod.StopTime;
                            if (UtcConverter.DeviceSupportsUtc(device.DeviceType))
                            {
                                var utcConverter = new UtcConverter(device);
                                if (utcConverter.OffsetIsNotZero)
                                {
                                    foreach (IDigitalChannelReport report in databaseResult.Results)
                                    {
                                        // Only start and stop are moved to device time for digital
                                        // reports.
                                        report.StartTime = utcConverter.UtcToDeviceTime(report.StartTime);
                                        report.StopTime = utcConverter.UtcToDeviceTime(report.StopTime);
                                    }
                                }
                            }

                            this._cache.AddResults(combinedCannelInfo, period, databaseResult.Results);

                            // A page shorter than MAX_DB_VALUES ends paging for this channel.
                            if (databaseResult.Results.Count < MAX_DB_VALUES)
                            {
                                isReady = true;
                            }
                            else
                            {
                                currentPeriod = new Period(nextStartTime, currentPeriod.StopTime);
                            }
                        }
                    }
                }
            }
            catch (Jalvirio.Fdm.Common.Interfaces.Exceptions.DatabaseException exception)
            {
                this._logger.Exception(
                    "Database exception occured when loading digital report data for channel " + combinedCannelInfo.Tag,
                    exception);
                return LoadValuesResult.DatabaseException;
            }

            catch (InsufficientMemoryException)
            {
                return LoadValuesResult.OutOfMemory;
            }
            catch (OutOfMemoryException exception)
            {
                this._logger.Exception(
                    "MemoryFailPoint to low for digital channel reports (" + MEMORY_FAILPOINT_RESERVATION_FOR_DIGITAL_REPORTS + " MB).",
                    exception);
                return LoadValuesResult.OutOfMemory;
            }

            return LoadValuesResult.Successful;
        }

        /// <summary>
        /// Loads alarm report values into the cache.
        /// </summary>
        /// <param name="configurationSelection">The configruation selection to request report data for.</param>
        /// <param name="currentPeriod">The time slot.</param>
        /// <returns>The result of loading values.</returns>
        private LoadValuesResult LoadAlarmReportsIntoCache(CommonSelections.ConfigurationSelection configurationSelection, IPeriod currentPeriod)
        {
            // Configurations whose device does not support alarm reports for the analysis type
            // count as loaded, with nothing added.
            if (!DeviceInformation.SupportsAlarmReport(configurationSelection.Configuration, configurationSelection.AnalysisType))
            {
                return LoadValuesResult.Successful;
            }

            if (!this._databaseService.IsDatabaseLayerAvailable)
            {
                return LoadValuesResult.DatabaseException;
            }

            try
            {
                using (MemoryFailPoint tester = new MemoryFailPoint(MEMORY_FAILPOINT_RESERVATION_FOR_ALARM_REPORTS))
                {
                    // The whole timeslot is fetched in one request without paging; for UTC devices
                    // the period is shifted into UTC here and the returned start and stop are
                    // moved back to device time below.
                    IPeriod period = currentPeriod;
                    IDevice device = configurationSelection.ParentDevice;
                    if (UtcConverter.DeviceSupportsUtc(device.DeviceType))
                    {
                        period = LocalTimeToUtcTime(device, currentPeriod);
                    }

                    DatabaseResultList<IAlarmReport> databaseSingleAlarm = this._databaseService.MeasurementDatabaseLayer.GetAlarmReports(configurationSelection.Configuration, period, configurationSelection.AnalysisType);

                    if (!databaseSingleAlarm.IsChecksumValid)
                    {
                        this.DataIntegrity = VisualizationDataIntegrityType.InvalidChecksum;
                    }

                    if (UtcConverter.DeviceSupportsUtc(device.DeviceType))
                    {
                        var utcConverter = new UtcConverter(device);
                        if (utcConverter.OffsetIsNotZero)
                        {
                            foreach (IAlarmReport alarmReport in databaseSingleAlarm.Results)
                            {
                                alarmReport.StartTime =
                                    utcConverter.UtcToDeviceTime(alarmReport.StartTime);

                                alarmReport.StopTime =
                                    utcConverter.UtcToDeviceTime(alarmReport.StopTime);
                            }
                        }
                    }

                    // Alarm reports are added without a period key; CreateAlarmReportTableValue
                    // later finds them by row period and limit.
                    this._cache.AddAlarmReports(databaseSingleAlarm.Results);
                }
            }
            catch (Interfaces.Exceptions.DatabaseException exception)
            {
                this._logger.Exception("Database exception occured when loading alarm reports for configuration with database id: " + configurationSelection.Configuration.DatabaseId, exception);
                return LoadValuesResult.DatabaseException;
            }
            catch (InsufficientMemoryException)
            {
                return LoadValuesResult.OutOfMemory;
            }
            catch (OutOfMemoryException exception)
            {
                this._logger.Exception("MemoryFailPoint to low for alarm reports (" + MEMORY_FAILPOINT_RESERVATION_FOR_ALARM_REPORTS + " MB).", exception);
                return LoadValuesResult.OutOfMemory;
            }

            return LoadValuesResult.Successful;
        }

        /// <summary>
        /// Loads external water reports into the cache.
        /// </summary>
        /// <param name="combinedChannelInfo">The combined channel informations to load report for.</param>
        /// <param name="currentPeriod">The time slot.</param>
        /// <returns>The result of loading values.</returns>
        private LoadValuesResult LoadExternalWaterReportsIntoCache(CombinedChannelInfo combinedChannelInfo, IPeriod currentPeriod)
        {
            // Report support is checked per channel, and channels without external water support
            // are skipped without a query.
            var deviceReportInfo = new DeviceReportInfo(this._databaseService, combinedChannelInfo.Device);
            if (!this._databaseService.IsDatabaseLayerAvailable)
            {
                return LoadValuesResult.DatabaseException;
            }

            try
            {
                using (MemoryFailPoint tester = new MemoryFailPoint(MEMORY_FAILPOINT_RESERVATION_FOR_EXTERNAL_WATER_REPORTS))
                {
                    IPeriod period = currentPeriod;
                    IDevice device = combinedChannelInfo.Device;
                    if (UtcConverter.DeviceSupportsUtc(device.DeviceType))
                    {
                        period = LocalTimeToUtcTime(device, currentPeriod);
                    }

                    // The UTC period is computed once for the device and reused for every channel
                    // of the combined channel.
                    foreach (ChannelInfo channelInfo in combinedChannelInfo.Channels)
                    {
                        if (deviceReportInfo.SupportsExternalWaterReport(channelInfo.Configuration, channelInfo.Channel, channelInfo.AnalysisType))
                        {
                            DatabaseResultList<IExternalWaterReport> databaseResult =
                                this._databaseService.MeasurementDatabaseLayer.GetExternalWaterReports(
                                    channelInfo.Channel, period, channelInfo.AnalysisType);

                            if (!databaseResult.IsChecksumValid)
                            {
                                this.DataIntegrity = VisualizationDataIntegrityType.InvalidChecksum;
                            }

                            if (UtcConverter.DeviceSupportsUtc(device.DeviceType))
                            {
                                var utcConverter = new UtcConverter(device);
                                if (utcConverter.OffsetIsNotZero)
                                {
                                    foreach (IExternalWaterReport report in databaseResult.Results)
                                    {
                                        report.StartTime = utcConverter.UtcToDeviceTime(report.StartTime);
                                        report.StopTime = utcConverter.UtcToDeviceTime(report.StopTime);
                                    }
                                }
                            }

                            // Converted reports are added to the cache without a period key;
                            // lookups later go by row period and combined channel.
                            this._cache.AddExternalWaterReports(databaseResult.Results);
                        }
                    }
                }
            }
            catch (Jalvirio.Fdm.Common.Interfaces.Exceptions.DatabaseException exception)
            {
                this._logger.Exception(
                    "Database exception occured when loading external water reports for channel " + combinedChannelInfo.Tag,
                    exception);
                return LoadValuesResult.DatabaseException;
            }

            catch (InsufficientMemoryException)
            {
                return LoadValuesResult.OutOfMemory;
            }
            catch (OutOfMemoryException exception)
            {
                this._logger.Exception(
                    "MemoryFailPoint to low for external water reports (" + MEMORY_FAILPOINT_RESERVATION_FOR_EXTERNAL_WATER_REPORTS + " MB).",
                    exception);
                return LoadValuesResult.OutOfMemory;
            }

            return LoadValuesResult.Successful;
        }

        /// <summary>
        /// Loads waste water reports into the cache.
        /// </summary>
        /// <param name="combinedChannelInfo">The combined channel informations to load report for.</param>
        /// <param name="currentPeriod">The time slot.</param>
        /// <returns>The result of loading values.</returns>
        private LoadValuesResult LoadWasteWaterReportsIntoCache(CombinedChannelInfo combinedChannelInfo, IPeriod currentPeriod)
        {
            // Same flow as the external water loader, with waste water support checked per
            // channel.
            var deviceReportInfo = new DeviceReportInfo(this._databaseService, combinedChannelInfo.Device);
            if (!this._databaseService.IsDatabaseLayerAvailable)
            {
                return LoadValuesResult.DatabaseException;
            }

            try
            {
                using (MemoryFailPoint tester = new MemoryFailPoint(MEMORY_FAILPOINT_RESERVATION_FOR_WASTE_WATER_REPORTS))
                {
                    IPeriod period = currentPeriod;
                    IDevice device = combinedChannelInfo.Device;
                    if (UtcConverter.DeviceSupportsUtc(device.DeviceType))
                    {
                        period = LocalTimeToUtcTime(device, currentPeriod);
                    }

                    foreach (ChannelInfo channelInfo in combinedChannelInfo.Channels)
                    {
                        if (deviceReportInfo.SupportsWasteWaterReport(
                            channelInfo.Configuration,
                            channelInfo.Channel,
                            channelInfo.AnalysisType))
                        {
                            DatabaseResultList<IWasteWaterReport> databaseResult =
                                this._databaseService.MeasurementDatabaseLayer.GetWasteWaterReports(
                                    channelInfo.Channel, period, channelInfo.AnalysisType);

                            if (!databaseResult.IsChecksumValid)
                            {
                                this.DataIntegrity = VisualizationDataIntegrityType.InvalidChecksum;
                            }

                            // Conversion is skipped when the query gave no result list or the
                            // combined channel has no device.
                            if (databaseResult.Results != null && device != null)
                            {
                                if (UtcConverter.DeviceSupportsUtc(device.DeviceType))
                                {
                                    var utcConverter = new UtcConverter(device);
                                    if (utcConverter.OffsetIsNotZero)
                                    {
                                        foreach (IWasteWaterReport report in databaseResult.Results)
                                        {
                                            report.StartTime = utcConverter.UtcToDeviceTime(report.StartTime);
                                            report.StopTime = utcConverter.UtcToDeviceTime(report.StopTime);
                                        }
                                    }
                                }
                            }

                            this._cache.AddWasteWaterReports(databaseResult.Results);
                        }
                    }
                }
            }
            catch (Jalvirio.Fdm.Common.Interfaces.Exceptions.DatabaseException exception)
            {
                this._logger.Exception(
                    "Database exception occured when loading waste water reports for channel " + combinedChannelInfo.Tag,
                    exception);
                return LoadValuesResult.DatabaseException;
            }

            catch (InsufficientMemoryException)
            {
                return LoadValuesResult.OutOfMemory;
            }
            catch (OutOfMemoryException exception)
            {
                this._logger.Exception(
                    "MemoryFailPoint to low for waste water reports (" + MEMORY_FAILPOINT_RESERVATION_FOR_WASTE_WATER_REPORTS + " MB).",
                    exception);
                return LoadValuesResult.OutOfMemory;
            }

            return LoadValuesResult.Successful;
        }

        /// <summary>
        /// Loads batch reports into cache.
        /// </summary>
        /// <param name="combinedChannelInfo">Combined channel informations to load report for.</param>
        /// <returns>Result of loading values.</returns>
        private LoadValuesResult LoadBatchReportsIntoCache(CombinedChannelInfo combinedChannelInfo)
        {
            // Batch lists are loaded independently of any timeslot.
            if (!this._databaseService.IsDatabaseLayerAvailable)
            {
                return LoadValuesResult.DatabaseException;
            }

            try
            {
                using (var tester = new MemoryFailPoint(MEMORY_FAILPOINT_RESERVATION_FOR_BATCHES))
                {
                    foreach (var channelInfo in combinedChannelInfo.Channels)
                    {
                        var batchSettings = channelInfo.Configuration.BatchSettings;
                        foreach (var batchSetting in batchSettings)
                        {
                            // Only non-group batch settings of channels that show external batch
                            // columns are loaded; group settings are ignored.
                            if (!batchSetting.IsGroupSetting && channelInfo.ShowExternalBatchColumns)
                            {
                                // Each batch setting id is fetched once and reused, because
                                // LoadValues calls this for every timeslot and the request takes
                                // no period.
                                if (!this._cache.CacheContainsBatches(batchSetting.DatabaseId))
                                {
                                    DatabaseResultList<IBatch> databaseResult =
                                        this._databaseService.MeasurementDatabaseLayer.GetBatches(batchSetting.DatabaseId);
                                    if (!databaseResult.IsChecksumValid)
                                    {
                                        this.DataIntegrity = VisualizationDataIntegrityType.InvalidChecksum;
                                    }

                                    // A null result list is not added to the cache.
                                    if (databaseResult.Results != null)
                                    {
                                        this._cache.AddBatches(batchSetting.DatabaseId, databaseResult.Results);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Jalvirio.Fdm.Common.Interfaces.Exceptions.DatabaseException exception)
            {
                this._logger.Exception("Database exception occured when loading batch reports for channel " + combinedChannelInfo.Tag, exception);
                return LoadValuesResult.DatabaseException;
            }
            catch (InsufficientMemoryException)
            {
                return LoadValuesResult.OutOfMemory;
            }
            catch (OutOfMemoryException exception)
            {
                this._logger.Exception("MemoryFailPoint to low for batch reports (" + MEMORY_FAILPOINT_RESERVATION_FOR_BATCHES + " MB).", exception);
                return LoadValuesResult.OutOfMemory;
            }

            return LoadValuesResult.Successful;
        }

        /// <summary>
        /// Calculates the UTC time for the specified local time.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="period">The period.</param>
        /// <returns>
        /// The period in UTC time.
        /// </returns>
        private static IPeriod LocalTimeToUtcTime(IDevice device, IPeriod period)
        {
            // Subtracts the device offset from both ends and keeps Range. Example: with an offset
            // of two hours, 10:00–11:00 becomes 08:00–09:00.
            var utcConverter = new UtcConverter(device);
            var result = new Period(period.StartTime - utcConverter.Offset, period.StopTime - utcConverter.Offset) { Range = period.Range };

            return result;
        }

        /// <summary>
        /// Gets the available time ranges.
        /// </summary>
        /// <param name="channelInfo">The channel to observe.</param>
        /// <param name="maximumPeriod">The maximum period.</param>
        /// <returns>
        /// List of available periods.
        /// </returns>
        private IList<IExtendedPeriod> GetAvailableTimeRanges(CombinedChannelInfo channelInfo, IPeriod maximumPeriod)
        {
            // The cache is queried with the UTC form of the period for UTC devices, and the found
            // boundaries are moved back to device time before returning, so callers compare them
            // with local times.
            IPeriod utcPeriod = maximumPeriod;
            IDevice device = channelInfo.Device;
            if (UtcConverter.DeviceSupportsUtc(device.DeviceType))
            {
                utcPeriod = LocalTimeToUtcTime(device, maximumPeriod);
            }

            List<IExtendedPeriod> result = new List<IExtendedPeriod>();
            if (channelInfo.DataType == ChannelDataType.Analog)
            {
                IList<IAnalogChannelReport> analogChannelReports =
                    this._cache.GetAnalogChannelReports(channelInfo, utcPeriod);

                foreach (IAnalogChannelReport report in analogChannelReports)
                {
                    // Each report becomes a new ExtendedPeriod, so the conversion below changes
                    // these objects and not the cached reports.
                    result.Add(new ExtendedPeriod(new Period(report.StartTime, report.StopTime)) { IsAdditionalHour = report.IsAdditionalHour, TimePeriod = report.TimePeriod });
                }
            }
            else
            {
                // Anything not analog is read as digital here.
                IList<IDigitalChannelReport> digitalChannelReports = this._cache.GetDigitalChannelReports(channelInfo, utcPeriod);
                foreach (IDigitalChannelReport report in digitalChannelReports)
                {
                    result.Add(new ExtendedPeriod(new Period(report.StartTime, report.StopTime)) { IsAdditionalHour = report.IsAdditionalHour, TimePeriod = report.TimePeriod });
                }
            }

            if (UtcConverter.DeviceSupportsUtc(device.DeviceType))
            {
                var utcConverter = new UtcConverter(device);
                foreach (IExtendedPeriod extendedPeriod in result)
                {
                    extendedPeriod.TimeRange.StartTime = utcConverter.UtcToDeviceTime(extendedPeriod.TimeRange.StartTime);
                    extendedPeriod.TimeRange.StopTime = utcConverter.UtcToDeviceTime(extendedPeriod.TimeRange.StopTime);
                }
            }

            return result;
        }

        /// <summary>
        /// Creates the table value for a report.
        /// </summary>
        /// <param name="report">The report.</param>
        /// <param name="columnType">The column type.</param>
        /// <returns>The table value.</returns>
        private TableValue CreateTableValue(IReportBase report, ColumnType columnType)
        {
            // A null report gives an empty cell.
            if (report == null)
            {
                return new TableValue(null);
            }

            // A cell counts as manipulated when the report's own integrity or the base integrity
            // set through SetBaseDataIntegrity says the checksum is invalid.
            bool isInvalidChecksum = report.DataIntegrity.IsChecksumInvalid() || this._baseDataIntegrity == VisualizationDataIntegrityType.InvalidChecksum;

            bool isTimestamp = false;

            string textState = string.Empty;
            string textLimit = string.Empty;

            bool useTableLeft = false;

            var analogChannelReport = report as IAnalogChannelReport;
            if (analogChannelReport != null)
            {
                object value = null;
                StateType state = StateType.Ok;
                LimitType limit = LimitType.Ok;
                // The column type selects the field: min, max, average and their time columns use
                // the value state and limit, counter its own state and limit, total counter
                // neither, and batch columns the batch status.
                switch (columnType)
                {
                    case ColumnType.Min:
                        value = analogChannelReport.Min;
                        state = analogChannelReport.ValueState;
                        textState = TranslationHelper.GetState(state);
                        limit = analogChannelReport.ValueLimit;
                        textLimit = TranslationHelper.GetLimit(limit);
                        break;
                    case ColumnType.MinTime:
                        value = DateTimeFormatter.DateTimeFullString(
                            analogChannelReport.MinTimestamp);
                        state = analogChannelReport.ValueState;
                        textState = TranslationHelper.GetState(state);
                        limit = analogChannelReport.ValueLimit;
                        textLimit = TranslationHelper.GetLimit(limit);
                        isTimestamp = true;
                        break;
                    case ColumnType.Max:
                        value = analogChannelReport.Max;
                        state = analogChannelReport.ValueState;
                        textState = TranslationHelper.GetState(state);
                        limit = analogChannelReport.ValueLimit;
                        textLimit = TranslationHelper.GetLimit(limit);
                        break;
                    case ColumnType.MaxTime:
                        value = DateTimeFormatter.DateTimeFullString(
                            analogChannelReport.MaxTimestamp);
                        state = analogChannelReport.ValueState;
                        textState = TranslationHelper.GetState(state);
                        limit = analogChannelReport.ValueLimit;
                        textLimit = TranslationHelper.GetLimit(limit);
                        isTimestamp = true;
                        break;
                    case ColumnType.Average:
                        value = analogChannelReport.Average;
                        state = analogChannelReport.ValueState;
                        textState = TranslationHelper.GetState(state);
                        limit = analogChannelReport.ValueLimit;
                        textLimit = TranslationHelper.GetLimit(limit);
                        break;
                    case ColumnType.Counter:
                        value = analogChannelReport.Counter;
                        state = analogChannelReport.CounterState;
                        textState = TranslationHelper.GetState(state);
                        limit = analogChannelReport.CounterLimit;
                        textLimit = TranslationHelper.GetLimit(limit);
                        break;
                    // Total counter leaves state and limit at Ok, so it is colored only for
                    // integrity.
                    case ColumnType.TotalCounter:
                        value = analogChannelReport.TotalCounter;
                        break;
                    // Batch cells stay empty when the report has no batch information; a batch
                    // status other than Ok marks the cell red.
                    case ColumnType.BatchName:
                        if (analogChannelReport.BatchInformation != null)
                        {
                            value = analogChannelReport.BatchInformation.BatchName;
                            textState = TranslationHelper.GetReportBatchStates(analogChannelReport.BatchInformation.Status);
                            useTableLeft = analogChannelReport.BatchInformation.Status != ReportBatchStates.Ok;
                        }
                        break;
                    case ColumnType.BatchNumber:
                        if (analogChannelReport.BatchInformation != null)
                        {
                            value = analogChannelReport.BatchInformation.BatchNumber;
                            textState = TranslationHelper.GetReportBatchStates(analogChannelReport.BatchInformation.Status);
                            useTableLeft = analogChannelReport.BatchInformation.Status != ReportBatchStates.Ok;
                        }
                        break;
                }

                // The report's precision travels with the value so the grid can format numbers;
                // min and max time columns carry preformatted strings flagged as timestamps.
                TableValue result = new TableValue(value) { Precision = analogChannelReport.Precision, IsTimeStamp = isTimestamp, IsInvalidChecksum = isInvalidChecksum };

                string dataIntegrityState;
                // Imported data is shaded gray only when the checksum is fine; a manipulated cell
                // gets the manipulated text instead.
                if (isInvalidChecksum)
                {
                    dataIntegrityState = Resources.Visualization.Resources.Str_ManipulatedData;
                }
                else
                {
                    if (analogChannelReport.DataIntegrity.IsImportedData())
                    {
                        result.UseStyle = true;
                        result.BackColor = ColorGray;
                        dataIntegrityState = Resources.SharedUserInterface.Resources.Str_ImportedData;
                    }
                    else
                    {
                        dataIntegrityState = Resources.SharedUserInterface.Resources.Str_OriginalData;
                    }
                }

                // Colors are applied in order and the last one wins: gray for imported data, red
                // for a limit or state problem or a batch not in Ok status, and orange for an
                // invalid checksum over all of them.
                if (limit != LimitType.Ok)
                {
                    result.UseStyle = true;
                    result.BackColor = ColorRed;
                }

                if (state != StateType.Ok)
                {
                    result.UseStyle = true;
                    result.BackColor = ColorRed;
                    // A known bad state replaces the value with the state text; an Unknown state
                    // keeps the number but still turns the cell red.
                    if (state != StateType.Unknown)
                    {
                        result.Value = textState;
                    }
                }

                if (useTableLeft)
                {
                    result.UseStyle = true;
                    result.BackColor = ColorRed;
                }

                if (isInvalidChecksum)
                {
                    result.UseStyle = true;
                    result.BackColor = ColorOrange;
                }

                // The tooltip shows state and integrity, plus the limit when there is limit text.
                if (string.IsNullOrEmpty(textLimit))
                {
                    result.TooltipText = string.Format(CultureInfo.InvariantCulture, Resources.SharedUserInterface.Resources.Str_CellTooltipWithoutLimit, textState, dataIntegrityState);
                }
                else
                {
                    result.TooltipText = string.Format(CultureInfo.InvariantCulture, Resources.SharedUserInterface.Resources.Str_CellTooltip, textState, textLimit, dataIntegrityState);
                }

                return result;
            }

            // Digital reports get their own formatting; any other report type becomes an empty
            // cell.
            var digitalChannelReport = report as IDigitalChannelReport;
            if (digitalChannelReport != null)
            {
                return this.CreateDigitalReportTableValue(digitalChannelReport, columnType);
            }

            return new TableValue(null);
        }

        /// <summary>
        /// Creates the table value for a digital report.
        /// </summary>
        /// <param name="digitalChannelReport">The digital channel report.</param>
        /// <param name="columnType">The column type.</param>
        /// <returns>The table value.</returns>
        private TableValue CreateDigitalReportTableValue(IDigitalChannelReport digitalChannelReport, ColumnType columnType)
        {
            // Same checks as the analog path with differences: gray for imported data is applied
            // even when the checksum is invalid, any non-Ok state including Unknown replaces the
            // value with its text, and an invalid checksum appends the manipulated text to the
            // integrity text.
            bool isInvalidChecksum = digitalChannelReport.DataIntegrity.IsChecksumInvalid() || this._baseDataIntegrity == VisualizationDataIntegrityType.InvalidChecksum;

            object value = null;
            StateType state = StateType.Ok;
            LimitType limit = LimitType.Ok;
            string textState = string.Empty;
            string textLimit = string.Empty;

            switch (columnType)
            {
                // Counter values are formatted by MeasurementFormatter from the report and its
                // precision rather than shown as raw numbers.
                case ColumnType.Counter:
                    value = MeasurementFormatter.GetDigitalChannelReportCounterValue(digitalChannelReport,
                        digitalChannelReport.Counter, digitalChannelReport.Precision);
                    state = digitalChannelReport.CounterState;
                    limit = digitalChannelReport.CounterLimit;
                    textState = TranslationHelper.GetState(state);
                    textLimit = TranslationHelper.GetLimit(limit);
                    break;
                case ColumnType.TotalCounter:
                    value = MeasurementFormatter.GetDigitalChannelReportCounterValue(digitalChannelReport,
                        digitalChannelReport.TotalCounter, digitalChannelReport.Precision);
                    break;
            }

            TableValue result = new TableValue(value) { Precision = digitalChannelReport.Precision, IsInvalidChecksum = isInvalidChecksum };

            string dataIntegrityState;
            if (digitalChannelReport.DataIntegrity.IsImportedData())
            {
                result.UseStyle = true;
                result.BackColor = ColorGray;
                dataIntegrityState = Resources.SharedUserInterface.Resources.Str_ImportedData;
            }
            else
            {
                dataIntegrityState = Resources.SharedUserInterface.Resources.Str_OriginalData;
            }

            if (limit != LimitType.Ok)
            {
                result.UseStyle = true;
                result.BackColor = ColorRed;
            }

            if (state != StateType.Ok)
            {
                result.UseStyle = true;
                result.Value = TranslationHelper.GetState(state);
                result.BackColor = ColorRed;
            }

            if (isInvalidChecksum)
            {
                dataIntegrityState = dataIntegrityState + ", " + Resources.Visualization.Resources.Str_ManipulatedData;
                result.UseStyle = true;
                result.BackColor = ColorOrange;
            }

            // Total counter cells have neither state nor limit text, so their tooltip is just the
            // integrity text.
            if (string.IsNullOrEmpty(textState) && string.IsNullOrEmpty(textLimit))
            {
                result.TooltipText = dataIntegrityState;
            }
            else
            {
                result.TooltipText = string.Format(CultureInfo.InvariantCulture, Resources.SharedUserInterface.Resources.Str_CellTooltip, textState, textLimit, dataIntegrityState);
            }

            return result;
        }

        /// <summary>
        /// Creates the table value for an external batch.
        /// </summary>
        /// <param name="extendedPeriod">The extended period.</param>
        /// <param name="extendedColumnInfo">The extended column information.</param>
        /// <returns>The table value.</returns>
        private TableValue CreateExternalBatchTableValue(IExtendedPeriod extendedPeriod, ExtendedColumnInfo extendedColumnInfo)
        {
            // Without a row period there is nothing to look up a batch for.
            if (extendedPeriod == null)
            {
                return new TableValue(null);
            }

            // Loop through all batch settings
            var channelInfos = extendedColumnInfo.CombinedChannelInfo.Channels;
            foreach (ChannelInfo channelInfo in channelInfos)
            {
                var batchSettings = channelInfo.Configuration.BatchSettings;
                foreach (var batchSetting in batchSettings)
                {
                    // The first non-group batch setting, across the channels in order, that has a
                    // cached batch for this period decides the cell; later settings are not
                    // consulted, and no match gives an empty string rather than null.
                    if (!batchSetting.IsGroupSetting)
                    {
                        var batch = this._cache.GetBatch(batchSetting.DatabaseId, extendedPeriod, channelInfo.AnalysisType);
                        if (batch != null)
                        {
                            // And create the table value
                            switch (extendedColumnInfo.ColumnType)
                            {
                                case ColumnType.ExternalBatchDescription:
                                    return new TableValue(batch.Description);
                                case ColumnType.ExternalBatchNumber:
                                    return new TableValue(batch.BatchNumber);
                                case ColumnType.ExternalBatchName:
                                    return new TableValue(batch.Name);
                                case ColumnType.ExternalBatchStartedBy:
                                    return new TableValue(MeasurementFormatter.GetBatchUser(batch.StartUserId, batch.StartUserName));
                                case ColumnType.ExternalBatchStoppedBy:
                                    return new TableValue(MeasurementFormatter.GetBatchUser(batch.StopUserId, batch.StopUserName));
                                default:
                                    return new TableValue(string.Empty);
                            }
                        }
                    }
                }
            }

            // No Batch found? Just add an empty string.
            return new TableValue(string.Empty);
        }

        /// <summary>
        /// Creates the table value for a alarm report.
        /// </summary>
        /// <param name="extendedPeriod">The extended period.</param>
        /// <param name="extendedColumnInfo">The extended column information.</param>
        /// <returns>The table value.</returns>
        private TableValue CreateAlarmReportTableValue(IExtendedPeriod extendedPeriod, ExtendedColumnInfo extendedColumnInfo)
        {
            // Needs both the row period and a cached alarm report for that period and limit;
            // either missing gives an empty cell.
            if (extendedPeriod == null)
            {
                return new TableValue(null);
            }

            // Retrieve alarm report
            var report = this._cache.GetAlarmReport(extendedPeriod, extendedColumnInfo.LimitInfo);
            if (report == null)
            {
                return new TableValue(null);
            }

            // Create table value
            switch (extendedColumnInfo.ColumnType)
            {
                // Quantity shows the failure count and time shows the failure duration as long
                // operating-hours text; alarm cells pass no state, so they are never replaced by
                // state text.
                case ColumnType.AlarmReportQuantity:
                    return this.FormatReportTableValue(report.FailureCount, report.IsAdditionalHour, report.DataIntegrity, null);
                case ColumnType.AlarmReportTime:
                    string durationText = DateTimeFormatter.OperationalHoursString(report.FailureDuration,
                        TimeFormatTypes.Long);
                    return this.FormatReportTableValue(durationText, report.IsAdditionalHour, report.DataIntegrity, null);
                default:
                    return new TableValue(null);
            }
        }

        /// <summary>
        /// Creates the table value for an external water report.
        /// </summary>
        /// <param name="extendedPeriod">The extended period.</param>
        /// <param name="extendedColumnInfo">The extended column information.</param>
        /// <returns>The table value.</returns>
        private TableValue CreateExternalWaterReportTableValue(IExtendedPeriod extendedPeriod, ExtendedColumnInfo extendedColumnInfo)
        {
            // Retrieve report
            var report = this._cache.GetExternalWaterReport(extendedPeriod, extendedColumnInfo.CombinedChannelInfo);
            // Missing reports, including rows without a period, give an empty cell.
            if (report == null)
            {
                return new TableValue(null);
            }

            // Create table value value
            switch (extendedColumnInfo.ColumnType)
            {
                case ColumnType.ExternalWaterSeepage:
                    TableValue tableValue = FormatReportTableValue(report.Amount, report.IsAdditionalHour, report.DataIntegrity, report.State);
                    // The seepage amount is always shown with one decimal place, and the report
                    // state can turn the cell red.
                    tableValue.Precision = 1;
                    return tableValue;
                default:
                    return new TableValue(null);
            }
        }

        /// <summary>
        /// Creates the table value for an waste water report.
        /// </summary>
        /// <param name="extendedPeriod">The extended period.</param>
        /// <param name="extendedColumnInfo">The extended column information.</param>
        /// <returns>The table value.</returns>
        private TableValue CreateWasteWaterReportTableValue(IExtendedPeriod extendedPeriod, ExtendedColumnInfo extendedColumnInfo)
        {
            // Retrieve report
            var report = this._cache.GetWasteWaterReport(extendedPeriod, extendedColumnInfo.CombinedChannelInfo);
            if (report == null)
            {
                return new TableValue(null);
            }

            // Create table value
            switch (extendedColumnInfo.ColumnType)
            {
                case ColumnType.WasteWaterQuantityMinValue:
                    TableValue tableValue = FormatReportTableValue(report.Min, report.IsAdditionalHour, report.DataIntegrity, report.State);
                    // Value columns show min or max with one decimal place and the report state.
                    tableValue.Precision = 1;
                    return tableValue;
                case ColumnType.WasteWaterQuantityMaxValue:
                    tableValue = FormatReportTableValue(report.Max, report.IsAdditionalHour, report.DataIntegrity, report.State);
                    tableValue.Precision = 1;
                    return tableValue;
                case ColumnType.WasteWaterQuantityMinTime:
                    // Time columns show formatted timestamps and pass no state, so they keep their
                    // text even when the report state is bad.
                    tableValue = FormatReportTableValue(DateTimeFormatter.DateTimeFullString(report.MinTimestamp), report.IsAdditionalHour, report.DataIntegrity, null);
                    tableValue.IsTimeStamp = true;
                    return tableValue;
                case ColumnType.WasteWaterQuantityMaxTime:
                    tableValue = FormatReportTableValue(DateTimeFormatter.DateTimeFullString(report.MaxTimestamp), report.IsAdditionalHour, report.DataIntegrity, null);
                    tableValue.IsTimeStamp = true;
                    return tableValue;
                default:
                    return new TableValue(null);
            }
        }

        /// <summary>
        /// Formats the report table value.
        /// </summary>
        /// <param name="value">The value to show.</param>
        /// <param name="isAdditionalHour">if set to <c>true</c> [is additional hour].</param>
        /// <param name="dataIntegrity">The data integrity.</param>
        /// <param name="state">State of the value.</param>
        /// <returns>The table value.</returns>
        private TableValue FormatReportTableValue(object value, bool isAdditionalHour, DataIntegrityType dataIntegrity, StateType? state)
        {
            // Shared styling for alarm and water cells: integrity decides the base tooltip and
            // gray shading, a non-Ok state turns the cell red, and an invalid checksum ends
            // orange; a null state skips state handling entirely.
            bool isInvalidChecksum = dataIntegrity.IsChecksumInvalid() || this._baseDataIntegrity == VisualizationDataIntegrityType.InvalidChecksum;
            TableValue result = new TableValue(value) { IsAdditionalHour = isAdditionalHour, IsInvalidChecksum = isInvalidChecksum };

            string dataIntegrityState;
            if (isInvalidChecksum)
            {
                dataIntegrityState = Resources.Visualization.Resources.Str_ManipulatedData;
            }
            else
            {
                if (dataIntegrity.IsImportedData())
                {
                    result.UseStyle = true;
                    result.BackColor = ColorGray;
                    dataIntegrityState = Resources.SharedUserInterface.Resources.Str_ImportedData;
                }
                else
                {
                    dataIntegrityState = Resources.SharedUserInterface.Resources.Str_OriginalData;
                }
            }

            // The tooltip is just the integrity text unless a state problem replaces it below.
            result.TooltipText = dataIntegrityState;

            string stateText;
            if (state != null && state != StateType.Ok)
            {
                result.UseStyle = true;
                result.BackColor = ColorRed;
                stateText = TranslationHelper.GetState(state.Value);
                // Unknown states keep the value but still color the cell red; e.g. a waste water
                // min cell in a known bad state shows the state text on red with a tooltip
                // combining state and integrity.
                if (state != StateType.Unknown)
                {
                    result.Value = stateText;
                }

                result.TooltipText = string.Format(CultureInfo.InvariantCulture, Resources.SharedUserInterface.Resources.Str_CellTooltipWithoutLimit, stateText, dataIntegrityState);
            }

            // Applied last so orange wins over red and gray.
            if (isInvalidChecksum)
            {
                result.UseStyle = true;
                result.BackColor = ColorOrange;
            }

            return result;
        }

        /// <summary>
        /// Generates the report groups.
        /// </summary>
        private void GenerateReportGroups()
        {
            // Lays out the flat grid: per timeslot three time columns, then each combined
            // channel's columns, then two columns per alarm limit; every column gets one
            // _startColumnPosition entry holding its timeslot index, and every non-time column an
            // entry in _columnIndexInfos.
            this._cacheColumnsCount = 0;
            this._columnIndexInfos.Clear();
            this._startColumnPosition.Clear();

            IList<MeasurementGroup> resultingList = new List<MeasurementGroup>();
            int currentColumns = 0;
            int currentCacheColumnIndex = 0;

            foreach (IPeriod timeslot in this._selectedTimeSlots)
            {
                // Start, stop and duration share the timeslot index but get no column info;
                // GetCellValue recognizes them by position alone.
                this._startColumnPosition.Add(currentCacheColumnIndex);
                currentColumns++;
                this._startColumnPosition.Add(currentCacheColumnIndex);
                currentColumns++;
                this._startColumnPosition.Add(currentCacheColumnIndex);
                currentColumns++;

                // Each timeslot becomes a group with its own random key and the timeslot as its
                // period.
                MeasurementGroup measurementGroup = new MeasurementGroup(GenerateKey(), timeslot);

                // Channels are rebuilt from the selection for every timeslot, so each measurement
                // group holds its own CombinedChannelInfo objects with the same settings.
                IList<CombinedChannelInfo> channelInfos = this.GetColumnsFromSelection(this._selectedConfigurations);
                foreach (CombinedChannelInfo combinedChannelInfo in channelInfos)
                {
                    // Example: one timeslot with one analog channel showing min and average and
                    // one limit gives columns 0 to 2 for time, 3 min, 4 min time, 5 average, 6
                    // limit quantity and 7 limit time; ColumnCount is 8 and the channel columns
                    // use cache column 0.
                    currentColumns = this.InsertExtendedColumnInfo(combinedChannelInfo, currentColumns, currentCacheColumnIndex);
                }

                // Adds information about limits enabled across configurations
                IList<CombinedLimitInfo> limitInfos = this.GetAlarmReportColumnsFromSelection(this._selectedConfigurations);
                foreach (CombinedLimitInfo limitInfo in limitInfos)
                {
                    // Limit columns take the cache index of the last channel inserted; the alarm
                    // path in GetCellValue reads limit cells from the report cache and does not
                    // use this index.
                    this._columnIndexInfos.Add(currentColumns, new ExtendedColumnInfo(limitInfo, ColumnType.AlarmReportQuantity, this._cacheColumnsCount - 1));
                    this._startColumnPosition.Add(currentCacheColumnIndex);
                    currentColumns++;

                    this._columnIndexInfos.Add(currentColumns, new ExtendedColumnInfo(limitInfo, ColumnType.AlarmReportTime, this._cacheColumnsCount - 1));
                    this._startColumnPosition.Add(currentCacheColumnIndex);
                    currentColumns++;
                }

                // A timeslot without any channel still adds its three time columns to ColumnCount
                // but no measurement group.
                if (channelInfos.Count > 0)
                {
                    measurementGroup.AddRange(channelInfos);
                    measurementGroup.AddRange(limitInfos);
                    resultingList.Add(measurementGroup);
                }

                // The timeslot index advances once per timeslot, however many columns the timeslot
                // produced.
                currentCacheColumnIndex++;
            }

            this.ColumnCount = currentColumns;
            this.MeasurementGroups = resultingList;
        }

        /// <summary>
        /// Gets the alarm report columns from selection.
        /// </summary>
        /// <param name="selectedConfigurations">The selected configurations.</param>
        /// <returns>Information about device limits.</returns>
        private IList<CombinedLimitInfo> GetAlarmReportColumnsFromSelection(ICollection<CommonSelections.ConfigurationSelection> selectedConfigurations)
        {
            // Collects enabled limits from configurations that have selected children and support
            // alarm reports.
            var tempList = new List<LimitInfo>();
            foreach (CommonSelections.ConfigurationSelection configurationSelection in selectedConfigurations)
            {
                if (configurationSelection.SelectedChildren.Count != 0)
                {
                    var configuration = configurationSelection.Configuration;
                    if (DeviceInformation.SupportsAlarmReport(configuration, configurationSelection.AnalysisType))
                    {
                        foreach (ILimit limit in configuration.Limits)
                        {
                            if (limit.IsLimitEnabled)
                            {
                                var limitInfo = new LimitInfo(configuration, limit, configurationSelection.AnalysisType, configurationSelection.Name);
                                tempList.Add(limitInfo);
                            }
                        }
                    }
                }
            }

            // Equal limits across configurations are grouped by CombinableLimitInfoComparer, so
            // each group shares one pair of columns.
            var list = tempList.GroupBy(l => l, new CombinableLimitInfoComparer()).Select(l => new CombinedLimitInfo(l.ToList())).ToList();
            return list;
        }

        /// <summary>
        /// Gets the columns from selection.
        /// </summary>
        /// <param name="selectedConfigurations">The selection.</param>
        /// <returns>The combined channel list.</returns>
        private IList<CombinedChannelInfo> GetColumnsFromSelection(ICollection<CommonSelections.ConfigurationSelection> selectedConfigurations)
        {
            List<CombinedChannelInfo> temp = new List<CombinedChannelInfo>();
            // Channels are grouped per parent device id so device report support is looked up once
            // per device and similar channels are combined only within a device.
            var selectionsGroupedWithDevices = selectedConfigurations.GroupBy(c => c.ParentDevice.DatabaseId).ToList();

            // Whether captions need the configuration name is decided once for the whole selection
            // and handed to every combined channel.
            bool appendConfigurationName = AppendConfigurationNameHelper.AppendNecessary(selectedConfigurations);

            foreach (var selectionsGroupedWithDevice in selectionsGroupedWithDevices)
            {
                var channelInfoList = new List<ChannelInfo>();

                // Every selection in a group has the same parent device id, so the first one's
                // device stands for the group.
                IDevice parentDevice = selectionsGroupedWithDevice.First().ParentDevice;
                var deviceReportInfo = new DeviceReportInfo(this._databaseService, parentDevice);

                // Both flags are reset for each device.
                bool batchInfoWasAlreadyCreatedForAnalogChannel = false;
                bool externalBatchInfoWasAlreadyCreatedForAnalogChannel = false;

                foreach (CommonSelections.ConfigurationSelection configurationSelection in selectionsGroupedWithDevice)
                {
                    foreach (CommonSelections.ChildSelection childSelection in configurationSelection.SelectedChildren)
                    {
                        // Only analog and digital channel selections become columns; other child
                        // types are ignored.
                        if (childSelection.DeviceType == CommonSelections.DisplayDeviceTypes.AnalogChannel ||
                            childSelection.DeviceType == CommonSelections.DisplayDeviceTypes.DigitalChannel)
                        {
                            ChannelInfo channelInfo = this.CreateReportChannelInfo(configurationSelection, childSelection);
                            // Each channel's batch flags feed the next channel: a channel that
                            // shows the batch columns makes the following channel of the same
                            // device skip them.
                            channelInfo.ShowBatchColumns = DeviceInformation.SupportsAnalogChannelReportBatches(parentDevice, channelInfo.AnalysisType) && !batchInfoWasAlreadyCreatedForAnalogChannel;
                            channelInfo.ShowExternalBatchColumns = DeviceInformation.SupportsExternalBatches(configurationSelection.Configuration, configurationSelection.AnalysisType) && !externalBatchInfoWasAlreadyCreatedForAnalogChannel;
                            // User name columns appear when any selected batch of the
                            // configuration carries a start or stop user id or name.
                            channelInfo.ShowBatchUserNames = ContainsUserNames(configurationSelection.SelectedBatches);
                            channelInfo.ShowExternalWaterReportColumns = deviceReportInfo.SupportsExternalWaterReport(configurationSelection.Configuration, channelInfo.Channel, channelInfo.AnalysisType);
                            channelInfo.ShowWasteWaterReportColumns = deviceReportInfo.SupportsWasteWaterReport(configurationSelection.Configuration, channelInfo.Channel, channelInfo.AnalysisType);

                            batchInfoWasAlreadyCreatedForAnalogChannel = channelInfo.ShowBatchColumns;
                            externalBatchInfoWasAlreadyCreatedForAnalogChannel = channelInfo.ShowExternalBatchColumns;

                            channelInfoList.Add(channelInfo);
                        }
                    }
                }

                // Merging happens per device, after all of the device's channels were collected.
                var combinedChannelInfos = this.CombineSimilarChannels(channelInfoList, parentDevice, appendConfigurationName);
                temp.AddRange(combinedChannelInfos);
            }

            // The final order comes from the display order of the selected configurations, not
            // from the device grouping above.
            temp.Sort(new CombinedChannelInfoDisplayOrderComparer(selectedConfigurations.Select(c => c.Configuration)));
            return temp;
        }

        /// <summary>
        /// Combines the similar channels.
        /// </summary>
        /// <param name="channelInfoList">The channel info list.</param>
        /// <param name="device">The device.</param>
        /// <param name="appendConfigName">if set to <c>true</c> [append configuration name].</param>
        /// <returns>The combined channel info entries.</returns>
        private IList<CombinedChannelInfo> CombineSimilarChannels(IList<ChannelInfo> channelInfoList, IDevice device, bool appendConfigName)
        {
            // Channels that CombinableChannelInfoComparer treats as equal are merged into one
            // CombinedChannelInfo, and groups keep the order in which they first appear.
            var groupedByDatabaseId = channelInfoList.GroupBy(info => info, new CombinableChannelInfoComparer());
            return groupedByDatabaseId.Select(i => this.CreateCombinedChannelInfo(i, device, appendConfigName)).ToList();
        }

        /// <summary>
        /// Creates the combined channel info.
        /// </summary>
        /// <param name="channels">The channels.</param>
        /// <param name="device">The device.</param>
        /// <param name="appendConfigName">if set to <c>true</c> [append configuration name].</param>
        /// <returns>The combined channel info.</returns>
        private CombinedChannelInfo CreateCombinedChannelInfo(IEnumerable<ChannelInfo> channels, IDevice device, bool appendConfigName)
        {
            var channelList = channels.ToList();

            ChannelInfo first = channelList.First();
            // The data type of a combined channel is taken from its first member; GroupBy yields
            // no empty groups, so First always finds one.
            ChannelDataType dataType = first.Channel.IsAnalog ? ChannelDataType.Analog : ChannelDataType.Digital;
            var result = new CombinedChannelInfo(device, channelList, dataType) { AppendConfigName = appendConfigName };

            return result;
        }

        /// <summary>
        /// Determines whether [contains user names] [the specified batches].
        /// </summary>
        /// <param name="batches">The batches.</param>
        /// <returns><value>True</value> if [contains user names] [the specified batches]; otherwise, <value>false</value>.</returns>
        private static bool ContainsUserNames(IEnumerable<CommonSelections.SelectedBatch> batches)
        {
            foreach (CommonSelections.SelectedBatch selectedBatch in batches)
            {
                if (selectedBatch.Batch != null)
                {
                    // Any one of the four user fields being non-empty is enough; null batches are
                    // skipped.
                    if (!string.IsNullOrEmpty(selectedBatch.Batch.StartUserId) || !string.IsNullOrEmpty(selectedBatch.Batch.StartUserName) || !string.IsNullOrEmpty(selectedBatch.Batch.StopUserId) || !string.IsNullOrEmpty(selectedBatch.Batch.StopUserName))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Generates the key.
        /// </summary>
        /// <returns> With the generated key.</returns>
        private static string GenerateKey()
        {
            // The N format gives 32 hex digits without hyphens.
            return Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Creates the report channel info.
        /// </summary>
        /// <param name="config">The config.</param>
        /// <param name="child">The child.</param>
        /// <returns>The channel info.</returns>
        private Jalvirio.Fdm.Common.BusinessEntities.Tables.ChannelInfo CreateReportChannelInfo(CommonSelections.ConfigurationSelection config, CommonSelections.ChildSelection child)
        {
            // Configuration, channel, analysis type, selected statistics and selection name come
            // from the selection.
            var ci = new Jalvirio.Fdm.Common.BusinessEntities.Tables.ChannelInfo(
                config.Configuration,
                child.Channel,
                config.AnalysisType,
                child.SelectedChannelTypes,
                config.Name);

            // The per-statistic channel states of the selection are copied onto the new channel
            // info.
            ci.MinChannelState = child.MinChannelState;
            ci.MaxChannelState = child.MaxChannelState;
            ci.AverageChannelState = child.AverageChannelState;
            ci.CounterChannelState = child.CounterChannelState;

            return ci;
        }

        /// <summary>
        /// Inserts the extended column information.
        /// </summary>
        /// <param name="combinedChannelInfo">The combined channel information.</param>
        /// <param name="columnCount">The column count.</param>
        /// <param name="startColumnIndex">Start index of the column.</param>
        /// <returns>The new column count.</returns>
        private int InsertExtendedColumnInfo(CombinedChannelInfo combinedChannelInfo, int columnCount, int startColumnIndex)
        {
            // External batch informations
            if (combinedChannelInfo.ShowExternalBatchColumns)
            {
                // Column order here is the one every column builder follows: external batch, batch
                // name and number, min and min time, max and max time, average, counter, total
                // counter, seepage, then four waste water columns; all of this channel's columns
                // point at the current _cacheColumnsCount.
                this._columnIndexInfos.Add(columnCount, new ExtendedColumnInfo(combinedChannelInfo, ColumnType.ExternalBatchDescription, this._cacheColumnsCount));
                this._startColumnPosition.Add(startColumnIndex);
                columnCount++;

                this._columnIndexInfos.Add(columnCount, new ExtendedColumnInfo(combinedChannelInfo, ColumnType.ExternalBatchName, this._cacheColumnsCount));
                this._startColumnPosition.Add(startColumnIndex);
                columnCount++;

                this._columnIndexInfos.Add(columnCount, new ExtendedColumnInfo(combinedChannelInfo, ColumnType.ExternalBatchNumber, this._cacheColumnsCount));
                this._startColumnPosition.Add(startColumnIndex);
                columnCount++;

                if (combinedChannelInfo.ShowBatchUserNames)
                {
                    this._columnIndexInfos.Add(columnCount, new ExtendedColumnInfo(combinedChannelInfo, ColumnType.ExternalBatchStartedBy, this._cacheColumnsCount));
                    this._startColumnPosition.Add(startColumnIndex);
                    columnCount++;

                    this._columnIndexInfos.Add(columnCount, new ExtendedColumnInfo(combinedChannelInfo, ColumnType.ExternalBatchStoppedBy, this._cacheColumnsCount));
                    this._startColumnPosition.Add(startColumnIndex);
                    columnCount++;
                }
            }

            // Batch informations
            if (combinedChannelInfo.ShowBatchColumns)
            {
                // Batch name and number columns are added whenever ShowBatchColumns is set,
                // whatever the data type.
                this._columnIndexInfos.Add(columnCount, new ExtendedColumnInfo(combinedChannelInfo, ColumnType.BatchName, this._cacheColumnsCount));
                this._startColumnPosition.Add(startColumnIndex);
                columnCount++;

                this._columnIndexInfos.Add(columnCount, new ExtendedColumnInfo(combinedChannelInfo, ColumnType.BatchNumber, this._cacheColumnsCount));
                this._startColumnPosition.Add(startColumnIndex);
                columnCount++;
            }

            // Each statistic adds its columns only when selected, so a channel with nothing
            // selected adds none but still takes a cache column.
            if (combinedChannelInfo.IsMinSelected)
            {
                this._columnIndexInfos.Add(columnCount, new ExtendedColumnInfo(combinedChannelInfo, ColumnType.Min, this._cacheColumnsCount));
                this._startColumnPosition.Add(startColumnIndex);
                columnCount++;

                this._columnIndexInfos.Add(columnCount, new ExtendedColumnInfo(combinedChannelInfo, ColumnType.MinTime, this._cacheColumnsCount));
                this._startColumnPosition.Add(startColumnIndex);
                columnCount++;
            }

            if (combinedChannelInfo.IsMaxSelected)
            {
                this._columnIndexInfos.Add(columnCount, new ExtendedColumnInfo(combinedChannelInfo, ColumnType.Max, this._cacheColumnsCount));
                this._startColumnPosition.Add(startColumnIndex);
                columnCount++;

                this._columnIndexInfos.Add(columnCount, new ExtendedColumnInfo(combinedChannelInfo, ColumnType.MaxTime, this._cacheColumnsCount));
                this._startColumnPosition.Add(startColumnIndex);
                columnCount++;
            }

            if (combinedChannelInfo.IsAverageSelected)
            {
                this._columnIndexInfos.Add(columnCount, new ExtendedColumnInfo(combinedChannelInfo, ColumnType.Average, this._cacheColumnsCount));
                this._startColumnPosition.Add(startColumnIndex);
                columnCount++;
            }

            if (combinedChannelInfo.IsCounterSelected)
            {
                this._columnIndexInfos.Add(columnCount, new ExtendedColumnInfo(combinedChannelInfo, ColumnType.Counter, this._cacheColumnsCount));
                this._startColumnPosition.Add(startColumnIndex);
                columnCount++;
            }

            if (combinedChannelInfo.IsTotalCounterSelected)
            {
                this._columnIndexInfos.Add(columnCount, new ExtendedColumnInfo(combinedChannelInfo, ColumnType.TotalCounter, this._cacheColumnsCount));
                this._startColumnPosition.Add(startColumnIndex);
                columnCount++;
            }

            // Water columns read from the report cache in GetCellValue, not from the table cache
            // row.
            if (combinedChannelInfo.ShowExternalWaterReportColumns)
            {
                this._columnIndexInfos.Add(columnCount, new ExtendedColumnInfo(combinedChannelInfo, ColumnType.ExternalWaterSeepage, this._cacheColumnsCount));
                this._startColumnPosition.Add(startColumnIndex);
                columnCount++;
            }

            if (combinedChannelInfo.ShowWasteWaterReportColumns)
            {
                this._columnIndexInfos.Add(columnCount, new ExtendedColumnInfo(combinedChannelInfo, ColumnType.WasteWaterQuantityMinValue, this._cacheColumnsCount));
                this._startColumnPosition.Add(startColumnIndex);
                columnCount++;
                this._columnIndexInfos.Add(columnCount, new ExtendedColumnInfo(combinedChannelInfo, ColumnType.WasteWaterQuantityMinTime, this._cacheColumnsCount));
                this._startColumnPosition.Add(startColumnIndex);
                columnCount++;
                this._columnIndexInfos.Add(columnCount, new ExtendedColumnInfo(combinedChannelInfo, ColumnType.WasteWaterQuantityMaxValue, this._cacheColumnsCount));
                this._startColumnPosition.Add(startColumnIndex);
                columnCount++;
                this._columnIndexInfos.Add(columnCount, new ExtendedColumnInfo(combinedChannelInfo, ColumnType.WasteWaterQuantityMaxTime, this._cacheColumnsCount));
                this._startColumnPosition.Add(startColumnIndex);
                columnCount++;
            }

            // One cache column per combined channel per timeslot; UpdateTableCache fills them in
            // the same order by counting channels across measurement groups.
            this._cacheColumnsCount++;

            return columnCount;
        }

        /// <summary>
        /// Sends the progress.
        /// </summary>
        /// <param name="progress">The progress.</param>
        /// <param name="sender">The sender.</param>
        /// <param name="text">The progress text.</param>
        private void SendProgress(int progress, Guid sender, string text)
        {
            // Copying the delegate first means a subscriber removed between the check and the call
            // cannot cause a call on null.
            EventHandler<ProgressEventArgs> handler = this.Progress;
            if (handler != null)
            {
                var progressEventArgs = new ProgressEventArgs(progress, sender) { InformationText = text };
                handler(this, progressEventArgs);
            }
        }
        
        /// <summary>
        /// Loads the row into cache.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns>The returned table was loaded or not.</returns>
        private bool LoadRowIntoCache(int row)
        {
            // Refresh table cache if it is currently not filled or it does not contain the required value
            if (this._tableCache.Count == 0 || row < this._tableCacheStartRow || this._tableCacheStopRow < row)
            {
                // Rebuilds the window when it is empty or the row lies outside start to stop, both
                // inclusive.
                this.UpdateTableCache(row);
            }

            return true;
        }

        /// <summary>
        /// Gets the cache index.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns>The cache index.</returns>
        private int GetCacheIndex(int row)
        {
            // Row offset inside the window, valid only after LoadRowIntoCache placed the row in
            // the window.
            int result = row - this._tableCacheStartRow;
            return result;
        }

        /// <summary>
        /// Updates the table cache.
        /// </summary>
        /// <param name="row">The row.</param>
        private void UpdateTableCache(int row)
        {
            // Without measurement groups the window is left untouched.
            if (this.MeasurementGroups.Count == 0)
            {
                return;
            }

            // The window is rebuilt from scratch; old row arrays are discarded.
            this._tableCache.Clear();

            // Build a new Table Cache
            this._tableCacheStartRow = Math.Max(0, row - (TABLE_CACHE_ROW_SIZE / 2));
            // The window starts half its size before the row and reaches up to 500 rows past its
            // start, clamped to the report. Example: row 1000 in a 5000 row report gives rows 750
            // to 1250; row 100 gives 0 to 500.
            this._tableCacheStopRow = Math.Min(this.RowCount - 1, this._tableCacheStartRow + TABLE_CACHE_ROW_SIZE);
            for (int tableCacheRow = this._tableCacheStartRow; tableCacheRow <= this._tableCacheStopRow; tableCacheRow++)
            {
                // Every window row gets an empty array keyed by its main period; reports are
                // dropped into these arrays later by matching period.
                IExtendedPeriod extendedPeriod = this._cache.GetMainPeriodForRow(tableCacheRow);
                // One slot per cache column, so a row can hold one report per combined channel per
                // timeslot.
                var rowArray = new object[this._cacheColumnsCount];
                this._tableCache.Add(extendedPeriod, rowArray);
            }

            if (this.MeasurementGroups.Count == 0)
            {
                // No channels selected so the table cache will remain empty.
                return;
            }

            // Counts cache columns across all groups, starting at the first.
            int column = 0;
            var localMeasurementGroups = this.MeasurementGroups;

            // The time span covered by the window rows, on the axis of the first measurement
            // group.
            IPeriod mainPeriod = this.DetermineMainPeriod();
            // The first group is the reference that every other timeslot is aligned to.
            IPeriod referenceMeasurementGroup = localMeasurementGroups[0].Period;
            for (int measurementIndex = 0; measurementIndex < this.MeasurementGroups.Count; measurementIndex++)
            {
                MeasurementGroup measurementGroup = localMeasurementGroups[measurementIndex];
                // Each later timeslot is shifted onto the first one's axis. Example: the first
                // group starts 8 January and this group 1 January, so intervalOffset is 7 days and
                // this group's reports are fetched for the window moved back by that offset.
                TimeSpan intervalOffset = referenceMeasurementGroup.StartTime - measurementGroup.Period.StartTime;
                // The shift applied to report times is rounded by TimestampConverter according to
                // the smallest analysis type; the fetch end uses the unrounded offset.
                TimeSpan roundOffset = TimestampConverter.RoundOffset(intervalOffset, this._analysisType);
                var period = new Period(mainPeriod.StartTime - roundOffset, mainPeriod.StopTime - intervalOffset);

                // Get the reports for all selected channels in the loaded timeslots
                if (measurementGroup.ChannelList.Count != 0)
                {
                    // The column counter runs on across groups in the same channel order
                    // GenerateReportGroups used, so it equals each channel's CacheColumnIndex.
                    for (int channelPosition = 0; channelPosition < measurementGroup.ChannelList.Count; channelPosition++)
                    {
                        CombinedChannelInfo combinedChannelInfo = measurementGroup.ChannelList[channelPosition];
                        switch (combinedChannelInfo.DataType)
                        {
                            case ChannelDataType.Analog:
                                IEnumerable<IAnalogChannelReport> analogChannelReports = this._cache.GetAnalogChannelReports(combinedChannelInfo, period);
                                foreach (IAnalogChannelReport analogChannelReport in analogChannelReports)
                                {
                                    // Report periods are moved forward by the rounded offset so
                                    // they land on the first group's row keys; in the example
                                    // above, with a rounded offset of 7 days, a report at 1
                                    // January 06:00 lands on the 8 January 06:00 row.
                                    var fullPeriod = new ExtendedPeriod(new Period(analogChannelReport.StartTime + roundOffset, analogChannelReport.StopTime + roundOffset))
                                    {
                                        IsAdditionalHour = analogChannelReport.IsAdditionalHour,
                                        TimePeriod = analogChannelReport.TimePeriod
                                    };
                                    // Reports whose shifted period matches no window row are
                                    // skipped by InsertReport.
                                    this.InsertReport(column, fullPeriod, analogChannelReport);
                                }

                                break;
                            case ChannelDataType.Digital:
                                IEnumerable<IDigitalChannelReport> digitalChannelReports = this._cache.GetDigitalChannelReports(combinedChannelInfo, period);
                                foreach (IDigitalChannelReport digitalChannelReport in digitalChannelReports)
                                {
                                    var fullPeriod = new ExtendedPeriod(new Period(digitalChannelReport.StartTime + roundOffset, digitalChannelReport.StopTime + roundOffset))
                                    {
                                        IsAdditionalHour = digitalChannelReport.IsAdditionalHour,
                                        TimePeriod = digitalChannelReport.TimePeriod
                                    };
                                    this.InsertReport(column, fullPeriod, digitalChannelReport);
                                }

                                break;
                        }

                        // Advances once per channel, whether or not any report was found for it.
                        column++;
                    }
                }
            }
        }

        /// <summary>
        /// Determines the main period.
        /// </summary>
        /// <returns>The period.</returns>
        private IPeriod DetermineMainPeriod()
        {
            // Starts from the bounds of the first and last window rows and widens them to the
            // earliest start and latest stop among all window rows.
            DateTime startTime = this._cache.GetMainPeriodForRow(this._tableCacheStartRow).TimeRange.StartTime;
            DateTime stopTime = this._cache.GetMainPeriodForRow(this._tableCacheStopRow).TimeRange.StopTime;

            if (this._tableCacheStartRow <= this._tableCacheStopRow)
            {
                for (int loop = this._tableCacheStartRow; loop <= this._tableCacheStopRow; loop++)
                {
                    IExtendedPeriod period = this._cache.GetMainPeriodForRow(loop);
                    if (period.TimeRange.StartTime < startTime)
                    {
                        startTime = period.TimeRange.StartTime;
                    }

                    if (stopTime < period.TimeRange.StopTime)
                    {
                        stopTime = period.TimeRange.StopTime;
                    }
                }

                return new Period(startTime, stopTime);
            }
            
            // When the stop row lies before the start row, the rows from stop up to just before
            // start are scanned instead.
            for (int loop = this._tableCacheStopRow; loop < this._tableCacheStartRow; loop++)
            {
                IExtendedPeriod period = this._cache.GetMainPeriodForRow(loop);
                if (period.TimeRange.StartTime < startTime)
                {
                    startTime = period.TimeRange.StartTime;
                }

                if (stopTime < period.TimeRange.StopTime)
                {
                    stopTime = period.TimeRange.StopTime;
                }
            }

            return new Period(startTime, stopTime);
        }

        /// <summary>
        /// Inserts the report.
        /// </summary>
        /// <param name="columnIndex">Index of the column.</param>
        /// <param name="periodKey">The timespan.</param>
        /// <param name="report">The report.</param>
        private void InsertReport(int columnIndex, IExtendedPeriod periodKey, IReportBase report)
        {
            object[] columnValues;
            // Lookup uses the comparer given to the table cache; a report without a matching row,
            // such as one outside the window, is skipped.
            if (!this._tableCache.TryGetValue(periodKey, out columnValues))
            {
                return;
            }

            // A later report for the same row and column overwrites an earlier one.
            columnValues[columnIndex] = report;
        }

        /// <summary>
        /// Calculates the optimal size of the timestamp column.
        /// </summary>
        /// <param name="period">The period.</param>
        /// <returns>The optimal size.</returns>
        private static int CalculateOptimalTimestampColumnWidth(IPeriod period)
        {
            // Without a period a fixed width of 170 is used.
            if (period == null)
            {
                return 170;
            }

            int result = 0;
            // The font matches the one used to measure the formatted start and stop timestamps; it
            // is disposed after measuring.
            using (Font font = new Font("Microsoft Sans Serif", 8.25F))
            {
                string dateTimeStart = DateTimeFormatter.DateTimeFullString(period.StartTime);
                Size size = System.Windows.Forms.TextRenderer.MeasureText(dateTimeStart, font);
                if (result < size.Width)
                {
                    result = size.Width;
                }

                string dateTimeStop = DateTimeFormatter.DateTimeFullString(period.StopTime);
                size = System.Windows.Forms.TextRenderer.MeasureText(dateTimeStop, font);
                if (result < size.Width)
                {
                    result = size.Width;
                }
            }

            // Keeps the wider measurement plus a 6 pixel margin, but at least 100. Example: widths
            // 118 and 121 give 127; anything under 94 ends at 100.
            return Math.Max(result + 6, 100);
        }        
    }
}
