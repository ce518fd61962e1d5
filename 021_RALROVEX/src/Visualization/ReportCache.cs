/*
 * Caches channel reports for a grid in which each configured time slot is a column and each row is
 * one period on slot 0's time axis. AddResults shifts each report of a slot onto slot 0's axis,
 * merges the shifted period into the sorted row list _periodCache and stores the unshifted period
 * in that slot's cell. It also merges the report itself into the per-channel analog or digital
 * list. Alarm, external water and waste water reports are bucketed by period in SortedLists
 * ordered by ExtendedPeriodComparer, and batches are kept per settings id. InitOrUpdate builds
 * that comparer and those lists and sets the columns, so the period-keyed calls need it first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvirio.Fdm.Common.BusinessEntities.Tables;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Reports;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization {
    public class ReportCache : ICache {
        /// <summary>
        /// Per-channel lists kept in ascending comparer order by the merge in
        /// UpdateMeasurementCacheEntry; the range search in GetDigitalChannelReports relies on that
        /// order.
        /// </summary>
        private readonly Dictionary<CombinedChannelInfo, List<IDigitalChannelReport>> _digitalCache = new Dictionary<CombinedChannelInfo, List<IDigitalChannelReport>>();
        /// <summary>
        /// Same layout as _digitalCache, for analog reports.
        /// </summary>
        private readonly Dictionary<CombinedChannelInfo, List<IAnalogChannelReport>> _analogCache = new Dictionary<CombinedChannelInfo, List<IAnalogChannelReport>>();
        /// <summary>
        /// Batch lists per batch settings id; AddBatches keeps the first list given for an id.
        /// </summary>
        private readonly Dictionary<long, IList<IBatch>> _cachedBatchReports = new Dictionary<long, IList<IBatch>>();
        /// <summary>
        /// Null until the first InitOrUpdate, which creates this and the two lists below with
        /// _extendedPeriodComparer; the Add and Get methods for these buckets dereference them
        /// without a null check.
        /// </summary>
        private SortedList<IExtendedPeriod, IList<IAlarmReport>> _cachedAlarmReports;
        private SortedList<IExtendedPeriod, IList<IExternalWaterReport>> _cachedExternalWaterReports;
        private SortedList<IExtendedPeriod, IList<IWasteWaterReport>> _cachedWasteWaterReports;
        /// <summary>
        /// Grid rows in ascending key order; each row holds one cell per time slot that was
        /// configured when the row was created.
        /// </summary>
        private readonly List<PeriodCacheEntry> _periodCache = new List<PeriodCacheEntry>();
        /// <summary>
        /// Current columns; slot 0's start is the reference point for the shift computed in
        /// CalculateShiftInformation.
        /// </summary>
        private readonly List<IPeriod> _timeSlots = new List<IPeriod>();
        private ExtendedPeriodComparer _extendedPeriodComparer;
        /// <summary>
        /// Smallest analysis type of the last InitOrUpdate, used to round the slot shift.
        /// </summary>
        private AnalysisType _analysisType;
        private readonly EventLogger _logger = EventLogger.Instance;

        /// <summary>
        /// When true, range searches and trimming test a report's stop time against the window
        /// start, so a report that starts before the window but ends inside it is kept.
        /// </summary>
        public bool UseStopTimeOnly { get; set; }

        /// <summary>
        /// Replaces the column set, rebuilds the sorted buckets for the new comparer and trims
        /// existing rows to the new first slot. Rows are trimmed only when an earlier column set
        /// exists.
        /// </summary>
        public void InitOrUpdate(IList<IPeriod> timeSlots, IList<AnalysisType> analysisTypes) {
            _extendedPeriodComparer = new ExtendedPeriodComparer(analysisTypes);
            _analysisType = ReportChunkSizeCalculator.GetSmallestAnalysisType(analysisTypes);
            // A SortedList fixes its comparer at construction, so these calls copy non-empty
            // buckets into new lists ordered by the new comparer.
            ReInitializeAlarmReports(_extendedPeriodComparer);
            ReinitializeExternalWaterReports(_extendedPeriodComparer);
            ReinitializeCachedWasteWaterReport(_extendedPeriodComparer);

            // Keeps only rows whose key lies inside the new slot 0. For example, with a new slot 0
            // of 06:00–12:00, rows keyed 05:00–06:00 and 12:00–13:00 are removed unless
            // UseStopTimeOnly keeps the first because its stop is 06:00.
            if (_timeSlots.Count != 0) {
                int indexFirst;
                if (UseStopTimeOnly) {
                    indexFirst = _periodCache.FindIndex(p => p.Key.TimeRange.StopTime >= timeSlots[0].StartTime);
                } else {
                    indexFirst = _periodCache.FindIndex(p => p.Key.TimeRange.StartTime >= timeSlots[0].StartTime);
                }
                // No row starts late enough, so every row is dropped.
                if (indexFirst == -1) {
                    _periodCache.Clear();
                } else if (indexFirst > 0) {
                    _periodCache.RemoveRange(0, indexFirst);
                }

                // Searches from the end for the last row that stops by the new slot 0's stop.
                // Every row after it is removed, and if none qualifies the whole list is cleared.
                int indexLast = _periodCache.FindLastIndex(p => p.Key.TimeRange.StopTime <= timeSlots[0].StopTime);
                if (indexLast == -1) {
                    _periodCache.Clear();
                } else if (indexLast + 1 < _periodCache.Count) {
                    _periodCache.RemoveRange(indexLast + 1, _periodCache.Count - indexLast - 1);
                }
            }
            
            // Columns are replaced only after trimming, because trimming reads the new slots while
            // _timeSlots.Count still describes the old set.
            _timeSlots.Clear();
            _timeSlots.AddRange(timeSlots);
        }

        /// <summary>
        /// Analog keys come first, then digital keys; a channel key present in both caches appears
        /// twice.
        /// </summary>
        public IList<CombinedChannelInfo> CachedChannels {
            get {
                var channels = new List<CombinedChannelInfo>();
                foreach (CombinedChannelInfo channelInfo in _analogCache.Keys) {
                    channels.Add(channelInfo);
                }
                foreach (CombinedChannelInfo channelInfo in _digitalCache.Keys) {
                    channels.Add(channelInfo);
                }
                return channels;
            }
        }
        public IList<IPeriod> CachedPeriods {
            get { return _timeSlots; }
        }
        public int RowCount {
            get { return _periodCache.Count; }
        }

        /// <summary>
        /// Merges one slot's analog reports into the grid rows and into this channel's report list
        /// in a single forward pass. The merge walk only moves forward, so it relies on
        /// analogReports being in ascending comparer order.
        /// </summary>
        public void AddResults(CombinedChannelInfo channelInfo, IPeriod period, IList<IAnalogChannelReport> analogReports) {
            if (analogReports.Count == 0) {
                return;
            }
            // The slot is found by matching period against _timeSlots; a period matching no column
            // is logged and ignored.
            ShiftInfo shiftInfo = CalculateShiftInformation(period);
            if (shiftInfo == null) {
                _logger.Error("Timespan not found");
                return;
            }

            // init caches
            PeriodCacheState periodCacheState = InitTimeStampCacheState(shiftInfo.CurrentColumn);
            // Creates the channel's list if it is missing, so a channel appears in CachedChannels
            // after its first non-empty call.
            PeriodCacheState<IAnalogChannelReport> reportCacheState = CreateAnalogChannelReportCacheState(channelInfo);

            // process all new timestamps
            foreach (IAnalogChannelReport channelReport in analogReports) {
                // The shifted period becomes the row key, so equal offsets in different slots
                // share a row. The unshifted period is what is stored in the cell and compared
                // against the channel's list.
                ExtendedPeriod period1 = new ExtendedPeriod(new Period(channelReport.StartTime + shiftInfo.Shift, channelReport.StopTime + shiftInfo.Shift)) {
                    IsAdditionalHour = channelReport.IsAdditionalHour,
                    TimePeriod = channelReport.TimePeriod
                };

                ExtendedPeriod period2 = new ExtendedPeriod(new Period(channelReport.StartTime, channelReport.StopTime)) {
                    IsAdditionalHour = channelReport.IsAdditionalHour,
                    TimePeriod = channelReport.TimePeriod
                };

                // False only when the row walk is past the end of the cache and the new row is out
                // of order with the rows queued before it. In that case the report is also left
                // out of the channel list.
                bool reportNeeded = UpdateTimestampCacheEntry(periodCacheState, period1, period2);
                if (reportNeeded) {
                    UpdateMeasurementCacheEntry<IAnalogChannelReport>(reportCacheState, channelReport, period2);
                }
            }

            // save new rows
            EndPeriodCacheState(periodCacheState);

            // save new events/reports
            EndMeasurementCacheState(reportCacheState);
        }

        /// <summary>
        /// Digital counterpart of the analog AddResults, with the same shift, row merge and
        /// per-channel merge.
        /// </summary>
        public void AddResults(CombinedChannelInfo channelInfo, IPeriod period, IList<IDigitalChannelReport> digitalChannelReports) {
            if (digitalChannelReports.Count == 0) {
                return;
            }
            ShiftInfo shiftInfo = CalculateShiftInformation(period);
            if (shiftInfo == null) {
                _logger.Error("Timespan not found");
                return;
            }

            // init caches
            PeriodCacheState periodCacheState = InitTimeStampCacheState(shiftInfo.CurrentColumn);
            // Uses the digital cache's list for this channel, creating an empty one if none
            // exists.
            PeriodCacheState<IDigitalChannelReport> reportCacheState = CreateDigitalChannelReportCacheState(channelInfo);

            // process all new timestamps
            foreach (IDigitalChannelReport channelReport in digitalChannelReports) {
                ExtendedPeriod period1 = new ExtendedPeriod(new Period(channelReport.StartTime + shiftInfo.Shift, channelReport.StopTime + shiftInfo.Shift)) {
                    IsAdditionalHour = channelReport.IsAdditionalHour,
                    TimePeriod = channelReport.TimePeriod
                };

                ExtendedPeriod period2 = new ExtendedPeriod(new Period(channelReport.StartTime, channelReport.StopTime)) {
                    IsAdditionalHour = channelReport.IsAdditionalHour,
                    TimePeriod = channelReport.TimePeriod
                };

                bool reportNeeded = UpdateTimestampCacheEntry(periodCacheState, period1, period2);
                if (reportNeeded) {
                    UpdateMeasurementCacheEntry<IDigitalChannelReport>(reportCacheState, channelReport, period2);
                }
            }

            // save new rows
            EndPeriodCacheState(periodCacheState);

            // save new events/reports
            EndMeasurementCacheState(reportCacheState);
        }

        /// <summary>
        /// Buckets each report under its own period. A report is skipped when an equal report with
        /// an equal channel is already in that bucket.
        /// </summary>
        public void AddExternalWaterReports(IEnumerable<IExternalWaterReport> externalWaterReports) {
            foreach (var externalWaterReport in externalWaterReports) {
                ExtendedPeriod period = new ExtendedPeriod(new Period(externalWaterReport.StartTime, externalWaterReport.StopTime)) {
                    IsAdditionalHour = externalWaterReport.IsAdditionalHour,
                    TimePeriod = externalWaterReport.TimePeriod
                };
                IList<IExternalWaterReport> externalWaterReports2;
                // Lookup uses the SortedList's comparer, so a report whose period the comparer
                // treats as equal joins an existing bucket.
                if (!_cachedExternalWaterReports.TryGetValue(period, out externalWaterReports2)) {
                    externalWaterReports2 = new List<IExternalWaterReport>();
                    _cachedExternalWaterReports.Add(period, externalWaterReports2);
                }

                // check existing report
                bool found = false;
                foreach (var report in externalWaterReports2) {
                    // Both the report and its channel must be equal for the incoming report to
                    // count as a duplicate.
                    if (report.Equals(externalWaterReport) && report.Channel.Equals(externalWaterReport.Channel)) {
                        found = true;
                        break;
                    }
                }
                if (!found) {
                    externalWaterReports2.Add(externalWaterReport);
                }
            }
        }

        /// <summary>
        /// Same bucketing and duplicate check as AddExternalWaterReports, for waste water reports.
        /// </summary>
        public void AddWasteWaterReports(IEnumerable<IWasteWaterReport> wasteWaterReports) {
            foreach (var wasteWaterReport in wasteWaterReports) {
                ExtendedPeriod period = new ExtendedPeriod(new Period(wasteWaterReport.StartTime, wasteWaterReport.StopTime)) {
                    IsAdditionalHour = wasteWaterReport.IsAdditionalHour,
                    TimePeriod = wasteWaterReport.TimePeriod
                };
                IList<IWasteWaterReport> wasteWaterReports2;
                if (!_cachedWasteWaterReports.TryGetValue(period, out wasteWaterReports2)) {
                    wasteWaterReports2 = new List<IWasteWaterReport>();
                    _cachedWasteWaterReports.Add(period, wasteWaterReports2);
                }

                // check existing report
                bool found = false;
                foreach (var report in wasteWaterReports2) {
                    if (report.Equals(wasteWaterReport) && report.Channel.Equals(wasteWaterReport.Channel)) {
                        found = true;
                        break;
                    }
                }
                if (!found) {
                    wasteWaterReports2.Add(wasteWaterReport);
                }
            }
        }
        /// <summary>
        /// Buckets alarm reports by period like the water reports, but the duplicate check uses
        /// report equality only.
        /// </summary>
        public void AddAlarmReports(IEnumerable<IAlarmReport> alarmReports) {
            foreach (var alarmReport in alarmReports) {
                ExtendedPeriod period = new ExtendedPeriod(new Period(alarmReport.StartTime, alarmReport.StopTime)) {
                    IsAdditionalHour = alarmReport.IsAdditionalHour,
                    TimePeriod = alarmReport.TimePeriod
                };
                IList<IAlarmReport> alarmReports2;
                if (!_cachedAlarmReports.TryGetValue(period, out alarmReports2)) {
                    alarmReports2 = new List<IAlarmReport>();
                    _cachedAlarmReports.Add(period, alarmReports2);
                }

                // check existing report
                bool found = false;
                foreach (var report in alarmReports2) {
                    if (report.Equals(alarmReport)) {
                        found = true;
                        break;
                    }
                }
                if (!found) {
                    alarmReports2.Add(alarmReport);
                }
            }
        }

        /// <summary>
        /// The first list stored for an id wins; later lists for the same id are ignored. The list
        /// is stored as given, so later changes the caller makes to it are visible here.
        /// </summary>
        public void AddBatches(long batchSettingsId, IList<IBatch> batches) {
            if (!_cachedBatchReports.ContainsKey(batchSettingsId)) {
                _cachedBatchReports.Add(batchSettingsId, batches);
            }
        }

        /// <summary>
        /// Empties every cache but keeps the sorted buckets and their comparer, so InitOrUpdate is
        /// still needed to set new columns.
        /// </summary>
        public void ClearCache() {
            _timeSlots.Clear();
            _periodCache.Clear();
            _digitalCache.Clear();
            _analogCache.Clear();

            if (_cachedAlarmReports != null) {
                _cachedAlarmReports.Clear();
            }
            if (_cachedBatchReports != null) {
                _cachedBatchReports.Clear();
            }
            if (_cachedExternalWaterReports != null) {
                _cachedExternalWaterReports.Clear();
            }
            if (_cachedWasteWaterReports != null) {
                _cachedWasteWaterReports.Clear();
            }

            // Forces a full garbage collection after the cached lists have been emptied.
            GC.Collect();
        }

        /// <summary>
        /// Returns the row's cell array: index i is slot i's unshifted period, or null where that
        /// slot had no report for the row.
        /// </summary>
        public IExtendedPeriod[] GetPeriodsForRow(int rownumber) {
            return _periodCache[rownumber].Periods;
        }
        /// <summary>
        /// The row key is the shifted period, possibly widened by later matches in
        /// UpdateTimestampCacheEntry.
        /// </summary>
        public IExtendedPeriod GetMainPeriodForRow(int rowNumber) {
            return _periodCache[rowNumber].Key;
        }
        /// <summary>
        /// Returns a new list holding the channel's cached reports that fall inside period. A
        /// negative duration or an unknown channel gives an empty list.
        /// </summary>
        public IList<IAnalogChannelReport> GetAnalogChannelReports(CombinedChannelInfo channelInfo, IPeriod period) {
            List<IAnalogChannelReport> reports;

            if (period.Duration < TimeSpan.Zero) {
                return new List<IAnalogChannelReport>();
            }
            if (!_analogCache.TryGetValue(channelInfo, out reports)) {
                return new List<IAnalogChannelReport>();
            }

            int indexFirst;
            // With reports 0–1h, 1–2h and 2–3h and a period of 1h–2h, the first match is index 1
            // by start time, or index 0 by stop time when UseStopTimeOnly is set.
            if (UseStopTimeOnly) {
                indexFirst = reports.FindIndex(m => m.StopTime >= period.StartTime);
            } else {
                indexFirst = reports.FindIndex(m => m.StartTime >= period.StartTime);
            }
            if (indexFirst == -1) {
                return new List<IAnalogChannelReport>();
            }

            // Continuing the example, the last report stopping by 2h is index 1. The result is
            // then [1–2h], or [0–1h, 1–2h] when UseStopTimeOnly is set.
            int indexLast = reports.FindLastIndex(m => m.StopTime <= period.StopTime);
            // indexLast below indexFirst means no report lies wholly inside the window.
            if (indexLast == -1 || indexLast < indexFirst) {
                return new List<IAnalogChannelReport>();
            }

            // GetRange returns a shallow copy, so callers can change the returned list without
            // touching the cache.
            return reports.GetRange(indexFirst, indexLast - indexFirst + 1);
        }
        /// <summary>
        /// Same window search as GetAnalogChannelReports, over the digital cache.
        /// </summary>
        public IList<IDigitalChannelReport> GetDigitalChannelReports(CombinedChannelInfo combinedChannelInfo, IPeriod period) {
            List<IDigitalChannelReport> reports;

            if (period.Duration < TimeSpan.Zero) {
                return new List<IDigitalChannelReport>();
            }
            if (!_digitalCache.TryGetValue(combinedChannelInfo, out reports)) {
                return new List<IDigitalChannelReport>();
            }

            int indexFirst;
            if (UseStopTimeOnly) {
                indexFirst = reports.FindIndex(m => m.StopTime >= period.StartTime);
            } else {
                indexFirst = reports.FindIndex(m => m.StartTime >= period.StartTime);
            }
            if (indexFirst == -1) {
                return new List<IDigitalChannelReport>();
            }

            int indexLast = reports.FindLastIndex(m => m.StopTime <= period.StopTime);
            if (indexLast == -1 || indexLast < indexFirst) {
                return new List<IDigitalChannelReport>();
            }

            return reports.GetRange(indexFirst, indexLast - indexFirst + 1);
        }

        /// <summary>
        /// Finds the bucket by comparer-equal period, then returns the first report in it whose
        /// channel is one of the combined channels and whose analysis kind matches.
        /// </summary>
        public IExternalWaterReport GetExternalWaterReport(IExtendedPeriod extendedPeriod, CombinedChannelInfo combinedChannelInfo) {
            if (extendedPeriod == null) {
                return null;
            }
            IList<IExternalWaterReport> externalWaterReports2;
            if (!_cachedExternalWaterReports.TryGetValue(extendedPeriod, out externalWaterReports2)) {
                return null;
            }

            foreach (var report in externalWaterReports2) {
                // Matches against every channel in the combined info, not just the first.
                if (combinedChannelInfo.Channels.Select(c => c.Channel).Any(c => c.Equals(report.Channel)) &&
                    report.AnalysisKind == combinedChannelInfo.AnalysisType) {
                    return report;
                }
            }
            return null;
        }

        /// <summary>
        /// Same lookup as GetExternalWaterReport, over the waste water buckets.
        /// </summary>
        public IWasteWaterReport GetWasteWaterReport(IExtendedPeriod extendedPeriod, CombinedChannelInfo combinedChannelInfo) {
            if (extendedPeriod == null) {
                return null;
            }
            IList<IWasteWaterReport> wasteWaterReports2;
            if (!_cachedWasteWaterReports.TryGetValue(extendedPeriod, out wasteWaterReports2)) {
                return null;
            }

            foreach (var report in wasteWaterReports2) {
                if (combinedChannelInfo.Channels.Select(c => c.Channel).Any(c => c.Equals(report.Channel)) &&
                    report.AnalysisKind == combinedChannelInfo.AnalysisType) {
                    return report;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the bucket by period and returns the first report whose limit equals a listed
        /// limit and has the same DatabaseId.
        /// </summary>
        public IAlarmReport GetAlarmReport(IExtendedPeriod extendedPeriod, CombinedLimitInfo combinedLimits) {
            IList<IAlarmReport> alarmReports2;
            if (!_cachedAlarmReports.TryGetValue(extendedPeriod, out alarmReports2)) {
                return null;
            }
            // The outer loop runs over limits, so the order of LimitInfoList decides which report
            // wins when several match.
            foreach (var limitInfo in combinedLimits.LimitInfoList) {
                var limit = limitInfo.Limit;
                foreach (var report in alarmReports2) {
                    if (report.Limit.Equals(limit) && report.Limit.DatabaseId == limit.DatabaseId) {
                        return report;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first batch for the id with the same analysis kind, exactly equal start and
        /// stop times, and the same additional-hour flag. TimePeriod is not compared.
        /// </summary>
        public IBatch GetBatch(long batchSettingsId, IExtendedPeriod extendedPeriod, AnalysisType analysisType) {
            if (!_cachedBatchReports.ContainsKey(batchSettingsId)) {
                return null;
            }
            foreach (IBatch batchLocalDateTime in _cachedBatchReports[batchSettingsId]) {
                if (batchLocalDateTime.AnalysisKind == analysisType &&
                    batchLocalDateTime.StartTime == extendedPeriod.TimeRange.StartTime &&
                    batchLocalDateTime.StopTime == extendedPeriod.TimeRange.StopTime &&
                    batchLocalDateTime.IsAdditionalHour == extendedPeriod.IsAdditionalHour) {
                    return batchLocalDateTime;
                }
            }
            return null;
        }

        /// <summary>
        /// True once AddBatches has stored a list for the id, even an empty one.
        /// </summary>
        public bool CacheContainsBatches(long batchSettingsId) {
            return _cachedBatchReports.ContainsKey(batchSettingsId);
        }

        /// <summary>
        /// Returns the column whose slot PeriodComparer treats as equal to period, together with
        /// the offset that maps that slot onto slot 0. Returns null when no slot matches.
        /// </summary>
        private ShiftInfo CalculateShiftInformation(IPeriod period) {
            var periodComparer = new PeriodComparer();
            for (int i = 0; i < _timeSlots.Count; i++) {
                IPeriod timeSlot = _timeSlots[i];
                if (periodComparer.Compare(timeSlot, period) == 0) {
                    // If slot 0 starts two days before the matching slot, shift is minus two days.
                    // Adding it moves that slot's reports onto slot 0's axis, after rounding by
                    // TimestampConverter.RoundOffset for _analysisType.
                    TimeSpan shift = _timeSlots[0].StartTime - timeSlot.StartTime;
                    shift = TimestampConverter.RoundOffset(shift, _analysisType);
                    int currentColumn = i;
                    return new ShiftInfo(shift, currentColumn);
                }
            }
            return null;
        }
        /// <summary>
        /// Puts the row cursor on row 0 when rows exist. Otherwise the cursor entry stays null,
        /// which means every new row is appended.
        /// </summary>
        private PeriodCacheState InitTimeStampCacheState(int currentColumn) {
            var periodCacheState = new PeriodCacheState(currentColumn);
            if (_periodCache.Count > 0) {
                periodCacheState.PeriodCacheIndex = 0;
                periodCacheState.PeriodCacheEntry = _periodCache[0];
            }
            return periodCacheState;
        }
        /// <summary>
        /// Same cursor setup as InitTimeStampCacheState, for the channel's report list. The cursor
        /// period is rebuilt from the first cached report, and an empty list leaves CacheEntry null
        /// so new reports are appended.
        /// </summary>
        private PeriodCacheState<IAnalogChannelReport> CreateAnalogChannelReportCacheState(CombinedChannelInfo combinedChannelInfo) {
            List<IAnalogChannelReport> reports;
            if (!_analogCache.TryGetValue(combinedChannelInfo, out reports)) {
                reports = new List<IAnalogChannelReport>();
                _analogCache.Add(combinedChannelInfo, reports);
            }

            var reportCacheState = new PeriodCacheState<IAnalogChannelReport>(reports);
            if (reports.Count > 0) {
                reportCacheState.CacheIndex = 0;
                var measurement = reports[0];
                reportCacheState.CacheEntry = new ExtendedPeriod(new Period(measurement.StartTime, measurement.StopTime)) {
                    IsAdditionalHour = measurement.IsAdditionalHour,
                    TimePeriod = measurement.TimePeriod
                };
            }
            return reportCacheState;
        }
        /// <summary>
        /// Digital counterpart of CreateAnalogChannelReportCacheState.
        /// </summary>
        private PeriodCacheState<IDigitalChannelReport> CreateDigitalChannelReportCacheState(CombinedChannelInfo combinedChannelInfo) {
            List<IDigitalChannelReport> reports;
            if (!_digitalCache.TryGetValue(combinedChannelInfo, out reports)) {
                reports = new List<IDigitalChannelReport>();
                _digitalCache.Add(combinedChannelInfo, reports);
            }

            var reportCacheState = new PeriodCacheState<IDigitalChannelReport>(reports);
            if (reports.Count > 0) {
                reportCacheState.CacheIndex = 0;
                var measurement = reports[0];
                reportCacheState.CacheEntry = new ExtendedPeriod(new Period(measurement.StartTime, measurement.StopTime)) {
                    IsAdditionalHour = measurement.IsAdditionalHour,
                    TimePeriod = measurement.TimePeriod
                };
            }
            return reportCacheState;
        }
        /// <summary>
        /// One step of a forward merge of row keys into _periodCache. New rows wait in PeriodsToAdd
        /// and are inserted at the cursor once the walk passes them, which keeps the list sorted.
        /// The cell for currentPeriod is set on a matched or new row.
        /// </summary>
        private bool UpdateTimestampCacheEntry(PeriodCacheState state, IExtendedPeriod key, IExtendedPeriod currentPeriod) {
            // caching mode?
            if (state.PeriodCacheEntry != null) {
                // The cursor row is the first cached row not yet passed; the key is compared
                // against it.
                int diff = _extendedPeriodComparer.Compare(key, state.PeriodCacheEntry.Key);

                // gap
                if (diff < 0) {
                    // Key sorts before the cursor row, so it becomes a queued new row.
                    PeriodCacheEntry newCacheEntry = CreatePeriodCacheEntry(key, state.CurrentColumn, currentPeriod);
                    state.PeriodsToAdd.Add(newCacheEntry);
                } 
                // found
                else if (diff == 0) {
                    // Exact match: the cell is set on the cursor row before the queued rows are
                    // inserted ahead of it.
                    PeriodCacheEntry periodCacheEntry = _periodCache[state.PeriodCacheIndex];
                    periodCacheEntry.Periods[state.CurrentColumn] = currentPeriod;

                    // save new reports
                    _periodCache.InsertRange(state.PeriodCacheIndex, state.PeriodsToAdd);

                    // check if we have to update key times
                    IExtendedPeriod storedPeriod = periodCacheEntry.Key;
                    // The row key is widened to cover both the stored key and the incoming key, on
                    // a clone that replaces the key only if a bound moved.
                    IExtendedPeriod changedPeriod = (IExtendedPeriod)storedPeriod.Clone();
                    bool changed = false;
                    // For example, if the comparer treats a key starting 5 minutes earlier as
                    // equal, the row's start moves back by those 5 minutes.
                    if (key.TimeRange.StartTime < changedPeriod.TimeRange.StartTime) {
                        changed = true;
                        changedPeriod.TimeRange.StartTime = key.TimeRange.StartTime;
                    }
                    if (changedPeriod.TimeRange.StopTime < key.TimeRange.StopTime) {
                        changed = true;
                        changedPeriod.TimeRange.StopTime = key.TimeRange.StopTime;
                    }
                    if (changed) {
                        periodCacheEntry.Key = changedPeriod;
                        state.PeriodCacheEntry.Key = changedPeriod;
                    }

                    // jump to next cache entry
                    state.PeriodCacheIndex += state.PeriodsToAdd.Count;
                    // The cursor was advanced by the inserted count, so it still points at the
                    // matched row. For example, with cursor 5 and two queued rows, the matched row
                    // moves to 7 and so does the cursor.
                    state.PeriodsToAdd.Clear();
                }
                // not found
                else {
                    // save new rows
                    _periodCache.InsertRange(state.PeriodCacheIndex, state.PeriodsToAdd);

                    // continue caching
                    state.PeriodCacheIndex += state.PeriodsToAdd.Count + 1;
                    // The queued rows are now in the list and the cursor sits just past the row
                    // that the key has overtaken.
                    state.PeriodsToAdd.Clear();

                    // Despite its name, this flag only controls whether a new row is queued; the
                    // method still returns true either way.
                    bool reportNeeded = true;

                    // Scans forward for the first row not before key. The bound includes Count so
                    // that running off the end switches to append mode.
                    for (int i = state.PeriodCacheIndex; i <= _periodCache.Count; i++) {
                        // end of cached data => add all new rows
                        if (i == _periodCache.Count) {
                            state.PeriodCacheEntry = null;      // no more caching, just add everything at the end
                            break;
                        }

                        PeriodCacheEntry cachedRow = _periodCache[i];
                        int diff2 = _extendedPeriodComparer.Compare(key, cachedRow.Key);

                        // no match => continue caching
                        if (diff2 < 0) {
                            // A later row becomes the new cursor and key is queued before it.
                            state.PeriodCacheIndex = i;
                            state.PeriodCacheEntry = cachedRow;
                            break;
                        } 
                        // match => update entry in cache
                        if (diff2 == 0) {
                            // An existing row matches, so only its cell is set and no row is
                            // queued.
                            cachedRow.Periods[state.CurrentColumn] = currentPeriod;

                            state.PeriodCacheIndex = i;
                            state.PeriodCacheEntry = cachedRow;
                            reportNeeded = false;
                            break;
                        }
                    }

                    if (reportNeeded) {
                        var newCacheEntry = CreatePeriodCacheEntry(key, state.CurrentColumn, currentPeriod);
                        state.PeriodsToAdd.Add(newCacheEntry);
                    }
                }
            }
            // no caching
            else {
                // Append mode after the last cached row. New rows are accepted only in strictly
                // rising order.
                PeriodCacheEntry cacheEntry = CreatePeriodCacheEntry(key, state.CurrentColumn, currentPeriod);

                // add entry new
                if (state.PeriodsToAdd.Count == 0) {
                    state.PeriodsToAdd.Add(cacheEntry);
                } 
                // add entry sorted
                else if (state.PeriodsToAdd.Count > 0 && _extendedPeriodComparer.Compare(state.PeriodsToAdd[state.PeriodsToAdd.Count - 1].Key, cacheEntry.Key) < 0) {
                    state.PeriodsToAdd.Add(cacheEntry);
                } 
                // add entry not sorted
                else {
                    // A key equal to or below the last queued row is dropped, and the caller then
                    // skips the report too.
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Forward merge of one report into the channel list, like UpdateTimestampCacheEntry.
        /// Queued reports in ReportsToAdd go in at CacheIndex, and a report equal to a cached one
        /// is not added.
        /// </summary>
        private void UpdateMeasurementCacheEntry<T>(PeriodCacheState<T> state, T measurement, IExtendedPeriod currentPeriod) where T : IReportBase {
            // cache mode
            if (state.CacheEntry != null) {
                int diff = _extendedPeriodComparer.Compare(currentPeriod, state.CacheEntry);

                // gap, measurement before next cached measurement
                if (diff < 0) {
                    // The report sorts before the cursor report, so it is queued to be inserted
                    // ahead of it.
                    state.ReportsToAdd.Add(measurement);
                } 
                // found, add them all
                else if (diff == 0) {
                    // save new reports
                    state.CachedReports.InsertRange(state.CacheIndex, state.ReportsToAdd);

                    // continue caching
                    state.CacheIndex += state.ReportsToAdd.Count;
                    // The incoming report equals the cursor report and is not added. Queued
                    // reports went in ahead of it and the cursor moved by their count to stay on
                    // it.
                    state.ReportsToAdd.Clear();
                } 
                // measurement after cached measurements
                else {
                    // save new rows
                    state.CachedReports.InsertRange(state.CacheIndex, state.ReportsToAdd);
                    
                    // continue caching
                    state.CacheIndex += state.ReportsToAdd.Count + 1;
                    state.ReportsToAdd.Clear();

                    // Cleared when an equal cached report is found during the scan below.
                    bool addmeasurement = true;

                    // Scans past cached reports that sort before the incoming one. An equal one
                    // does not stop the scan, so the cursor lands on the next later report or
                    // switches to append mode.
                    for (int i = state.CacheIndex; i <= state.CachedReports.Count; i++) {
                        // end of cached data => measurement has to be added, even if it is not sorted
                        if (i == state.CachedReports.Count) {
                            state.CacheEntry = null;            // no more caching, just add everything at the end
                            break;
                        }

                        T cachedMeasurement = state.CachedReports[i];
                        IExtendedPeriod hp = new ExtendedPeriod(new Period(cachedMeasurement.StartTime, cachedMeasurement.StopTime)) {
                            IsAdditionalHour = cachedMeasurement.IsAdditionalHour,
                            TimePeriod = cachedMeasurement.TimePeriod
                        };
                        int diff2 = _extendedPeriodComparer.Compare(currentPeriod, hp);

                        // no match => continue caching
                        if (diff2 < 0) {
                            state.CacheIndex = i;
                            state.CacheEntry = hp;
                            break;
                        }
                        // match => skip entry (equals)
                        if (diff2 == 0) {
                            addmeasurement = false;
                        }
                    }

                    // add measurement
                    if (addmeasurement) {
                        state.ReportsToAdd.Add(measurement);
                    }
                }
            } 
            // no caching, just add them
            else {
                // Append mode: every report is queued without an order check, since rows already
                // filter out-of-order input.
                state.ReportsToAdd.Add(measurement);
            }
        }
        /// <summary>
        /// Flushes queued rows at the cursor while it still points at a cached row, or at the end
        /// in append mode; called once after the loop in AddResults.
        /// </summary>
        private void EndPeriodCacheState(PeriodCacheState state) {
            // still caching -> insert reports
            if (state.PeriodCacheEntry != null) {
                _periodCache.InsertRange(state.PeriodCacheIndex, state.PeriodsToAdd);

            // jump to end -> append
            } else {
                _periodCache.AddRange(state.PeriodsToAdd);
            }

            state.PeriodsToAdd.Clear();
        }
        /// <summary>
        /// Flushes queued reports at the cursor, or at the end in append mode, into the live list
        /// in the channel cache.
        /// </summary>
        private void EndMeasurementCacheState<T>(PeriodCacheState<T> state) where T : IReportBase {
            // still caching -> insert reports
            if (state.CacheEntry != null) {
                state.CachedReports.InsertRange(state.CacheIndex, state.ReportsToAdd);

            // jump to end -> append
            } else {
                state.CachedReports.AddRange(state.ReportsToAdd);
            }

            state.ReportsToAdd.Clear();
        }

        /// <summary>
        /// The cell array is sized to the current column count, and only currentColumn is filled.
        /// </summary>
        private PeriodCacheEntry CreatePeriodCacheEntry(IExtendedPeriod key, int currentColumn, IExtendedPeriod value) {
            var cacheEntry = new PeriodCacheEntry(key, _timeSlots.Count, _extendedPeriodComparer);
            cacheEntry.Periods[currentColumn] = value;
            return cacheEntry;
        }

        /// <summary>
        /// Creates the bucket list on first use; a non-empty list is copied into a new one ordered
        /// by the new comparer. SortedList.Add throws if that comparer treats two old keys as
        /// equal.
        /// </summary>
        private void ReinitializeCachedWasteWaterReport(ExtendedPeriodComparer extendedPeriodComparer) {
            if (_cachedWasteWaterReports == null) {
                _cachedWasteWaterReports = new SortedList<IExtendedPeriod, IList<IWasteWaterReport>>(extendedPeriodComparer);
                return;
            }

            if (_cachedWasteWaterReports.Count > 0) {
                var tmpArray = new SortedList<IExtendedPeriod, IList<IWasteWaterReport>>(extendedPeriodComparer);
                foreach (var keyValuePair in _cachedWasteWaterReports) {
                    tmpArray.Add(keyValuePair.Key, keyValuePair.Value);
                }
                _cachedWasteWaterReports = tmpArray;
            }
        }

        /// <summary>
        /// Same rebuild as ReinitializeCachedWasteWaterReport, for external water buckets.
        /// </summary>
        private void ReinitializeExternalWaterReports(ExtendedPeriodComparer extendedPeriodComparer) {
            if (_cachedExternalWaterReports == null) {
                _cachedExternalWaterReports = new SortedList<IExtendedPeriod, IList<IExternalWaterReport>>(extendedPeriodComparer);
                return;
            }

            if (_cachedExternalWaterReports.Count > 0) {
                var tmpArray = new SortedList<IExtendedPeriod, IList<IExternalWaterReport>>(extendedPeriodComparer);
                foreach (var keyValuePair in _cachedExternalWaterReports) {
                    tmpArray.Add(keyValuePair.Key, keyValuePair.Value);
                }
                _cachedExternalWaterReports = tmpArray;
            }
        }

        /// <summary>
        /// Same rebuild, for alarm buckets.
        /// </summary>
        private void ReInitializeAlarmReports(ExtendedPeriodComparer extendedPeriodComparer) {
            if (_cachedAlarmReports == null) {
                _cachedAlarmReports = new SortedList<IExtendedPeriod, IList<IAlarmReport>>(extendedPeriodComparer);
                return;
            }

            if (_cachedAlarmReports.Count > 0) {
                var tmpArray = new SortedList<IExtendedPeriod, IList<IAlarmReport>>(extendedPeriodComparer);
                foreach (var keyValuePair in _cachedAlarmReports) {
                    tmpArray.Add(keyValuePair.Key, keyValuePair.Value);
                }
                _cachedAlarmReports = tmpArray;
            }
        }

        /// <summary>
        /// Result of CalculateShiftInformation: the offset onto slot 0's axis and the column index
        /// of the matching slot.
        /// </summary>
        private class ShiftInfo {
            public ShiftInfo(TimeSpan shift, int currentColumn) {
                Shift = shift;
                CurrentColumn = currentColumn;
            }

            public TimeSpan Shift { get; private set; }
            public int CurrentColumn { get; private set; }
        }
        /// <summary>
        /// Cursor for merging into _periodCache. PeriodCacheIndex and PeriodCacheEntry mark the
        /// first cached row not yet passed, and a null entry means append mode.
        /// </summary>
        private class PeriodCacheState {
            public PeriodCacheState(int currentColumn) {
                CurrentColumn = currentColumn;
                // -1 marks no cursor; it is only read while PeriodCacheEntry is set, which also
                // sets a valid index.
                PeriodCacheIndex = -1;
                PeriodsToAdd = new List<PeriodCacheEntry>();
            }

            public int CurrentColumn { get; private set; }
            public int PeriodCacheIndex { get; set; }
            public PeriodCacheEntry PeriodCacheEntry { get; set; }
            public IList<PeriodCacheEntry> PeriodsToAdd { get; private set; }
        }
        /// <summary>
        /// One grid row: the shifted key period and one cell per column.
        /// </summary>
        private class PeriodCacheEntry : IEquatable<PeriodCacheEntry> {
            private readonly ExtendedPeriodComparer _comparer;

            public PeriodCacheEntry(IExtendedPeriod key, int timestampColumnCount, ExtendedPeriodComparer comparer) {
                Key = key;
                Periods = new IExtendedPeriod[timestampColumnCount];
                _comparer = comparer;
            }

            public IExtendedPeriod Key { get; set; }
            public IExtendedPeriod[] Periods { get; private set; }

            /// <summary>
            /// Two rows are equal when the comparer ranks their keys equal; the cells are not
            /// compared.
            /// </summary>
            public bool Equals(PeriodCacheEntry other) {
                if (other == null) {
                    return false;
                }
                return _comparer.Compare(Key, other.Key) == 0;
            }
        }
        /// <summary>
        /// Cursor for merging into one channel's report list; CacheEntry is the period of the
        /// report at CacheIndex, or null in append mode.
        /// </summary>
        private class PeriodCacheState<T> where T : IReportBase {
            public PeriodCacheState(List<T> cachedReports) {
                CachedReports = cachedReports;
                ReportsToAdd = new List<T>();
            }

            /// <summary>
            /// This is the list held in the channel cache, so inserts here change the cache
            /// directly.
            /// </summary>
            public List<T> CachedReports { get; private set; }
            public IList<T> ReportsToAdd { get; private set; }
            public int CacheIndex { get; set; }
            public IExtendedPeriod CacheEntry { get; set; }
        }
    }
}
