/*
 * Builds tabular report data for batch bindings. It finds the channels that both a binding's
 * batch-setting groups and its configuration selection include, derives unbound report columns
 * from what each channel allows, and fills one object array per row from analog or digital channel
 * reports read through the measurement database layer. Both constructors run the same fixed order:
 * collect channel infos, build column infos, then build the table, which sizes and indexes every
 * row by the column list. With a list of bindings, each row is one batch and each column is one
 * statistic of one channel. With a single binding, each row is one channel and the columns are
 * statistic kinds shared by all channels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Batch
{
    /// <summary>
    /// Results are computed once in the constructor and exposed through the two properties; nothing
    /// later recomputes them.
    /// </summary>
    public class BatchBindingDataManager
    {
        /// <summary>
        /// Shared logger that receives fatal entries for ambiguous report lookups and database
        /// exceptions.
        /// </summary>
        private readonly EventLogger _logger = EventLogger.Instance;
        private readonly IDatabaseService _databaseService;
        /// <summary>
        /// Source of the rows. The single-binding constructor fills it with a new list holding just
        /// that binding, which the single-binding table builder reads at index 0.
        /// </summary>
        private readonly BindingList<BatchBinding> _batchBindings;
        /// <summary>
        /// Column definitions in row order: index x of every row array in _channelReportTable holds
        /// the value for _columnInfos[x].
        /// </summary>
        private readonly IList<BatchUnboundColumnInfo> _columnInfos;
        /// <summary>
        /// Row arrays keyed by batch database id in list mode, or by a running channel index
        /// starting at 0 in single-binding mode.
        /// </summary>
        private readonly Dictionary<long, Object[]> _channelReportTable;

        /// <summary>
        /// List mode keeps a reference to the given list, but the table reflects only the bindings
        /// present during construction.
        /// </summary>
        public BatchBindingDataManager(BindingList<BatchBinding> batchBindings, IDatabaseService databaseService)
        {
            _batchBindings = batchBindings;
            _databaseService = databaseService;
            // Columns must be built before the table, because the table builder allocates each row
            // with columnInfos.Count slots.
            IList<ChannelBatchesInfo> channelBatchesInfos = CreateChannelBatchesInfos();
            _columnInfos = CreateUnboundColumnInfos(channelBatchesInfos);
            _channelReportTable = CreateChannelReportTable(channelBatchesInfos, _columnInfos);
        }

        public BatchBindingDataManager(BatchBinding batchBinding, IDatabaseService databaseService)
        {
            // Wrapping the single binding lets it share CreateChannelBatchesInfos with list mode.
            _batchBindings = new BindingList<BatchBinding> { batchBinding };
            _databaseService = databaseService;
            IEnumerable<ChannelBatchesInfo> channelBatchesInfos = CreateChannelBatchesInfos();
            // Single-binding columns carry no channel, so one column list serves every channel
            // row.
            _columnInfos = CreateUnboundColumnInfosForSingleBatchBinding(channelBatchesInfos);
            _channelReportTable = CreateChannelReportTableForSingleBatchBinding(channelBatchesInfos, _columnInfos);
        }

        public IList<BatchUnboundColumnInfo> ChannelReportColumnInfos
        {
            get { return _columnInfos; }
        }

        public Dictionary<long, Object[]> ChannelReportTable
        {
            get { return _channelReportTable; }
        }

        /// <summary>
        /// Groups channels by the bindings that use them. A configuration channel is taken only if
        /// its number is in one of the binding's batch-setting channel groups and the channel
        /// object is in the binding's selected channels. For example, binding A with qualifying
        /// channels 1 and 2 and binding B with channel 2 give two infos: channel 1 with [A] and
        /// channel 2 with [A, B]. An info's device and analysis kind come from the first binding
        /// that added its channel.
        /// </summary>
        private IList<ChannelBatchesInfo> CreateChannelBatchesInfos()
        {
            var result = new List<ChannelBatchesInfo>();

            foreach (BatchBinding batchBindingInfo in _batchBindings)
            {
                // Numbers from all groups of this binding. Because this is a list, Contains is a
                // linear scan and repeated numbers do no harm.
                var channelGroupNumbers = new List<int>();
                foreach (IChannelGroup channelGroup in batchBindingInfo.BatchSetting.Groups)
                {
                    foreach (var channelNumber in channelGroup.ChannelInGroup)
                    {
                        channelGroupNumbers.Add(channelNumber.Number);
                    }
                }

                foreach (IChannel channel in batchBindingInfo.Configuration.Channels)
                {
                    if (channelGroupNumbers.Contains(channel.ChannelNumber) && IsChannelSelected(batchBindingInfo, channel))
                    {
                        // The lookup uses Equals, so a channel equal to one seen in an earlier
                        // binding joins that info instead of adding a second set of columns.
                        ChannelBatchesInfo channelBatchInfo = GetChannelBatchInfo(result, channel);
                        if (channelBatchInfo != null)
                        {
                            // Prevents the same binding from being listed twice when its
                            // configuration yields an equal channel more than once.
                            if (!channelBatchInfo.BatchBindings.Contains(batchBindingInfo))
                            {
                                channelBatchInfo.BatchBindings.Add(batchBindingInfo);
                            }
                        }
                        else
                        {
                            var channelBatchesInfo = new ChannelBatchesInfo(
                                channel,
                                batchBindingInfo.ParentDevice,
                                batchBindingInfo.Batch.AnalysisKind);
                            channelBatchesInfo.AddBatchBindings(new List<BatchBinding> { batchBindingInfo });
                            result.Add(channelBatchesInfo);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Matches the channel object, not its number. A null selection counts as nothing selected.
        /// </summary>
        private bool IsChannelSelected(BatchBinding batchBinding, IChannel channel)
        {
            var selectedChannels = batchBinding.ConfigurationSelection.SelectedChannels;
            return selectedChannels != null && selectedChannels.Contains(channel);
        }

        /// <summary>
        /// Builds one row per binding, keyed by the batch's database id; Dictionary.Add throws if
        /// two bindings share that id. For each binding it fetches reports only for channels whose
        /// info lists that binding, then walks the columns in order. A column whose channel has no
        /// report for the binding gets an empty string. With channel 1 only in A, B's row holds
        /// empty strings in every channel 1 column.
        /// </summary>
        private Dictionary<long, Object[]> CreateChannelReportTable(IList<ChannelBatchesInfo> channelBatchesInfos, IList<BatchUnboundColumnInfo> columnInfos)
        {
            var result = new Dictionary<long, Object[]>();

            foreach (BatchBinding batchBindingInfo in _batchBindings)
            {
                // The binding's own start and stop times form the requested period; together with
                // the batch time period they select among several returned reports.
                IPeriod period = new Period(batchBindingInfo.StartDateTime, batchBindingInfo.StopDateTime);
                TimeSpan duration = batchBindingInfo.Batch.TimePeriod;

                // Per-binding lookups, kept apart by kind because GetCellValue casts the report
                // according to the channel's IsAnalog.
                var analogChannelReports = new Dictionary<IChannel, IAnalogChannelReport>();
                var digitalChannelReports = new Dictionary<IChannel, IDigitalChannelReport>();

                foreach (ChannelBatchesInfo batchesInfo in channelBatchesInfos)
                {
                    if (batchesInfo.BatchBindings.Contains(batchBindingInfo))
                    {
                        if (batchesInfo.Channel.IsAnalog)
                        {
                            IAnalogChannelReport analogChannelReport = GetAnalogChannelReports(batchesInfo.Channel, batchBindingInfo, period, duration);
                            if (analogChannelReport != null)
                            {
                                analogChannelReports.Add(batchesInfo.Channel, analogChannelReport);
                            }
                        }
                        else
                        {
                            IDigitalChannelReport digitalChannelReport = GetDigitalChannelReports(batchesInfo.Channel, batchBindingInfo, period, duration);
                            if (digitalChannelReport != null)
                            {
                                digitalChannelReports.Add(batchesInfo.Channel, digitalChannelReport);
                            }
                        }
                    }
                }

                var rowValue = new Object[columnInfos.Count];
                for (int x = 0; x < columnInfos.Count; x++)
                {
                    // The column's own channel decides which lookup to use; a missing entry means
                    // no report was found or the channel is not in this binding.
                    if (columnInfos[x].Channel.IsAnalog)
                    {
                        rowValue[x] = analogChannelReports.ContainsKey(columnInfos[x].Channel)
                            ? GetCellValue(columnInfos[x], analogChannelReports[columnInfos[x].Channel])
                            : String.Empty;
                    }
                    else
                    {
                        rowValue[x] = digitalChannelReports.ContainsKey(columnInfos[x].Channel)
                            ? GetCellValue(columnInfos[x], digitalChannelReports[columnInfos[x].Channel])
                            : String.Empty;
                    }
                }

                // In this mode a cell may still be null when GetCellValue has no case for the
                // column type.
                result.Add(batchBindingInfo.Batch.DatabaseId, rowValue);
            }

            return result;
        }

        /// <summary>
        /// Builds one row per channel for the only binding, keyed 0, 1, 2 and so on in channel-info
        /// order. Tag and unit cells come straight from the channel even without a report. Other
        /// cells are empty when no report was found, and otherwise are formatted from the report.
        /// </summary>
        private Dictionary<long, Object[]> CreateChannelReportTableForSingleBatchBinding(IEnumerable<ChannelBatchesInfo> channelBatchesInfos, IList<BatchUnboundColumnInfo> columnInfos)
        {
            var result = new Dictionary<long, Object[]>();

            // Relies on the single-binding constructor having put exactly one binding into the
            // list.
            BatchBinding batchBindingInfo = _batchBindings[0];

            IPeriod period = new Period(batchBindingInfo.StartDateTime, batchBindingInfo.StopDateTime);
            TimeSpan duration = batchBindingInfo.Batch.TimePeriod;

            long i = 0;
            foreach (ChannelBatchesInfo batchesInfo in channelBatchesInfos)
            {
                // Cast to the common base so one variable holds either kind; GetCellValue casts
                // back according to the channel.
                IReportBase channelReport = batchesInfo.Channel.IsAnalog
                    ? (IReportBase)GetAnalogChannelReports(batchesInfo.Channel, batchBindingInfo, period, duration)
                    : GetDigitalChannelReports(batchesInfo.Channel, batchBindingInfo, period, duration);

                var rowValue = new Object[columnInfos.Count];
                for (int x = 0; x < columnInfos.Count; x++)
                {
                    if (columnInfos[x].UnboundColumnType == UnboundColumnType.ChannelTag)
                    {
                        // A null tag or unit becomes an empty string.
                        rowValue[x] = batchesInfo.Channel.Tag ?? String.Empty;
                    }
                    else if (columnInfos[x].UnboundColumnType == UnboundColumnType.MeasurementUnit)
                    {
                        rowValue[x] = batchesInfo.Channel.MeasurementUnit ?? String.Empty;
                    }
                    else if (channelReport == null)
                    {
                        rowValue[x] = String.Empty;
                    }
                    else
                    {
                        // Shared columns have no channel, so a per-row copy bound to this channel
                        // is made; GetCellValue needs the channel to choose the analog or digital
                        // branch.
                        var columnInfo = new BatchUnboundColumnInfo(columnInfos[x].UnboundColumnType, batchesInfo.Channel);
                        // A column type that does not apply to this channel kind, such as Min on a
                        // digital channel, gives null here and becomes an empty string.
                        rowValue[x] = GetCellValue(columnInfo, channelReport) ?? String.Empty;
                    }
                }

                result.Add(i++, rowValue);
            }

            return result;
        }

        /// <summary>
        /// Fetches the digital report for the channel, configuration id, period and analysis kind.
        /// It returns null when the database layer is unavailable, when no report exists, or when a
        /// DatabaseException is caught and logged. A single result is returned as is. With several,
        /// the one whose start, stop and time period equal the requested values wins. If none
        /// match, the first result is returned.
        /// </summary>
        private IDigitalChannelReport GetDigitalChannelReports(IChannel channel, BatchBinding batchBinding, IPeriod period, TimeSpan duration)
        {
            if (!_databaseService.IsDatabaseLayerAvailable)
            {
                return null;
            }

            try
            {
                DatabaseResultList<IDigitalChannelReport> reports = _databaseService.MeasurementDatabaseLayer.GetDigitalChannelReports(channel, batchBinding.Configuration.DatabaseId, period, batchBinding.Batch.AnalysisKind);
                // An empty result list means no report for this window; callers show null as an
                // empty cell.
                if (reports.Results.Count == 0)
                {
                    return null;
                }

                // Default when there is only one result, or when no result matches exactly.
                IDigitalChannelReport result = reports.Results[0];
                if (reports.Results.Count > 1)
                {
                    bool foundMatch = false;
                    foreach (IDigitalChannelReport report in reports.Results)
                    {
                        // Exact comparison on all three values: a report for the same window but
                        // with a different time period is skipped.
                        if (report.StartTime == period.StartTime && report.StopTime == period.StopTime && report.TimePeriod == duration)
                        {
                            // Logs only on the second and later matches. The loop keeps running,
                            // so the last match is the one returned.
                            if (foundMatch)
                            {
                                _logger.Fatal("BatchBindingDataManager::Found several matching digital channel reports.");
                            }
                            result = report;
                            foundMatch = true;
                        }
                    }

                    if (!foundMatch)
                    {
                        _logger.Fatal("BatchBindingDataManager::Found no matching digital channel report.");
                    }
                }

                return result;
            }
            catch (DatabaseException e)
            {
                _logger.Fatal(e);
                return null;
            }
        }

        /// <summary>
        /// Analog counterpart of GetDigitalChannelReports, with the same null returns, the same
        /// matching on start, stop and time period, and the same fallback to the first result.
        /// </summary>
        private IAnalogChannelReport GetAnalogChannelReports(IChannel channel, BatchBinding batchBinding, IPeriod period, TimeSpan duration)
        {
            if (!_databaseService.IsDatabaseLayerAvailable)
            {
                return null;
            }

            try
            {
                var reports = _databaseService.MeasurementDatabaseLayer.GetAnalogChannelReports(channel, batchBinding.Configuration.DatabaseId, period, batchBinding.Batch.AnalysisKind);
                if (reports.Results.Count == 0)
                {
                    return null;
                }

                // Default when there is only one result, or when nothing matches exactly.
                IAnalogChannelReport result = reports.Results[0];
                if (reports.Results.Count > 1)
                {
                    bool foundMatch = false;
                    foreach (IAnalogChannelReport report in reports.Results)
                    {
                        if (report.StartTime == period.StartTime && report.StopTime == period.StopTime && report.TimePeriod == duration)
                        {
                            if (foundMatch)
                            {
                                _logger.Fatal("BatchBindingDataManager::Found several matching analog channel reports.");
                            }
                            // A later exact match replaces an earlier one, so the last match wins.
                            result = report;
                            foundMatch = true;
                        }
                    }

                    if (!foundMatch)
                    {
                        _logger.Fatal("BatchBindingDataManager::Found no matching analog channel report.");
                    }
                }

                return result;
            }
            catch (DatabaseException e)
            {
                _logger.Fatal(e);
                return null;
            }
        }

        /// <summary>
        /// Linear search by Equals. Null tells the caller the channel has no info yet and a new one
        /// must be created.
        /// </summary>
        private static ChannelBatchesInfo GetChannelBatchInfo(IEnumerable<ChannelBatchesInfo> infos, IChannel channel)
        {
            foreach (ChannelBatchesInfo info in infos)
            {
                if (Equals(info.Channel, channel))
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// List-mode columns. For each channel info in order, it adds the columns the channel
        /// allows. Analog channels can get Min with MinTime, Max with MaxTime, Average, and the two
        /// counters; digital channels get only the counters. An analog channel allowing min and
        /// average adds Min, MinTime and Average, three columns bound to that channel.
        /// </summary>
        private IList<BatchUnboundColumnInfo> CreateUnboundColumnInfos(IEnumerable<ChannelBatchesInfo> channelBatchesInfos)
        {
            IList<BatchUnboundColumnInfo> result = new List<BatchUnboundColumnInfo>();

            // One selection model is asked, per channel, device and analysis kind, which columns
            // the report may show.
            var channelSelectionModel = new ChannelSelectionModel(_databaseService);

            foreach (ChannelBatchesInfo channelBatchesInfo in channelBatchesInfos)
            {
                SelectableColumns selectableColumns = channelSelectionModel.GetSelectableColumnsForReport(
                    channelBatchesInfo.Channel, channelBatchesInfo.Device, channelBatchesInfo.AnalysisType);

                if (channelBatchesInfo.Channel.IsAnalog)
                {
                    // A flag counts only when all of its bits are set in the returned mask.
                    if ((selectableColumns & SelectableColumns.ColumnMin) == SelectableColumns.ColumnMin)
                    {
                        result.Add(new BatchUnboundColumnInfo(UnboundColumnType.Min, channelBatchesInfo.Channel));
                        result.Add(new BatchUnboundColumnInfo(UnboundColumnType.MinTime, channelBatchesInfo.Channel));
                    }
                    if ((selectableColumns & SelectableColumns.ColumnMax) == SelectableColumns.ColumnMax)
                    {
                        result.Add(new BatchUnboundColumnInfo(UnboundColumnType.Max, channelBatchesInfo.Channel));
                        result.Add(new BatchUnboundColumnInfo(UnboundColumnType.MaxTime, channelBatchesInfo.Channel));
                    }
                    if ((selectableColumns & SelectableColumns.ColumnAverage) == SelectableColumns.ColumnAverage)
                    {
                        result.Add(new BatchUnboundColumnInfo(UnboundColumnType.Average, channelBatchesInfo.Channel));
                    }
                    // StatusOrCounter maps to AverageEnergyCounter and InstantOrTotalCounter maps
                    // to TotalEnergyCounter, for both channel kinds.
                    if ((selectableColumns & SelectableColumns.ColumnStatusOrCounter) == SelectableColumns.ColumnStatusOrCounter)
                    {
                        result.Add(new BatchUnboundColumnInfo(UnboundColumnType.AverageEnergyCounter, channelBatchesInfo.Channel));
                    }
                    if ((selectableColumns & SelectableColumns.ColumnInstantOrTotalCounter) == SelectableColumns.ColumnInstantOrTotalCounter)
                    {
                        result.Add(new BatchUnboundColumnInfo(UnboundColumnType.TotalEnergyCounter, channelBatchesInfo.Channel));
                    }
                }
                else
                {
                    if ((selectableColumns & SelectableColumns.ColumnStatusOrCounter) == SelectableColumns.ColumnStatusOrCounter)
                    {
                        result.Add(new BatchUnboundColumnInfo(UnboundColumnType.AverageEnergyCounter, channelBatchesInfo.Channel));
                    }
                    if ((selectableColumns & SelectableColumns.ColumnInstantOrTotalCounter) == SelectableColumns.ColumnInstantOrTotalCounter)
                    {
                        result.Add(new BatchUnboundColumnInfo(UnboundColumnType.TotalEnergyCounter, channelBatchesInfo.Channel));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Single-binding columns. The list starts with ChannelTag and MeasurementUnit, then
        /// appends each other type the first time any channel allows it, giving a union without
        /// duplicates in first-seen order. An analog channel allowing min, followed by a digital
        /// channel with the status-or-counter flag, gives ChannelTag, MeasurementUnit, Min, MinTime
        /// and AverageEnergyCounter.
        /// </summary>
        private IList<BatchUnboundColumnInfo> CreateUnboundColumnInfosForSingleBatchBinding(IEnumerable<ChannelBatchesInfo> channelBatchesInfos)
        {
            IList<UnboundColumnType> unboundColumnTypeResult = new List<UnboundColumnType> { UnboundColumnType.ChannelTag, UnboundColumnType.MeasurementUnit };

            var channelSelectionModel = new ChannelSelectionModel(_databaseService);

            foreach (ChannelBatchesInfo channelBatchesInfo in channelBatchesInfos)
            {
                SelectableColumns selectableColumns = channelSelectionModel.GetSelectableColumnsForReport(
                    channelBatchesInfo.Channel, channelBatchesInfo.Device, channelBatchesInfo.AnalysisType);

                if (channelBatchesInfo.Channel.IsAnalog)
                {
                    if ((selectableColumns & SelectableColumns.ColumnMin) == SelectableColumns.ColumnMin)
                    {
                        // The Contains checks keep each type once even when several channels allow
                        // it.
                        if (!unboundColumnTypeResult.Contains(UnboundColumnType.Min))
                        {
                            unboundColumnTypeResult.Add(UnboundColumnType.Min);
                        }
                        if (!unboundColumnTypeResult.Contains(UnboundColumnType.MinTime))
                        {
                            unboundColumnTypeResult.Add(UnboundColumnType.MinTime);
                        }
                    }
                    if ((selectableColumns & SelectableColumns.ColumnMax) == SelectableColumns.ColumnMax)
                    {
                        if (!unboundColumnTypeResult.Contains(UnboundColumnType.Max))
                        {
                            unboundColumnTypeResult.Add(UnboundColumnType.Max);
                        }
                        if (!unboundColumnTypeResult.Contains(UnboundColumnType.MaxTime))
                        {
                            unboundColumnTypeResult.Add(UnboundColumnType.MaxTime);
                        }
                    }
                    if ((selectableColumns & SelectableColumns.ColumnAverage) == SelectableColumns.ColumnAverage)
                    {
                        if (!unboundColumnTypeResult.Contains(UnboundColumnType.Average))
                        {
                            unboundColumnTypeResult.Add(UnboundColumnType.Average);
                        }
                    }
                    if ((selectableColumns & SelectableColumns.ColumnStatusOrCounter) == SelectableColumns.ColumnStatusOrCounter)
                    {
                        if (!unboundColumnTypeResult.Contains(UnboundColumnType.AverageEnergyCounter))
                        {
                            unboundColumnTypeResult.Add(UnboundColumnType.AverageEnergyCounter);
                        }
                    }
                    if ((selectableColumns & SelectableColumns.ColumnInstantOrTotalCounter) == SelectableColumns.ColumnInstantOrTotalCounter)
                    {
                        if (!unboundColumnTypeResult.Contains(UnboundColumnType.TotalEnergyCounter))
                        {
                            unboundColumnTypeResult.Add(UnboundColumnType.TotalEnergyCounter);
                        }
                    }
                }
                else
                {
                    if ((selectableColumns & SelectableColumns.ColumnStatusOrCounter) == SelectableColumns.ColumnStatusOrCounter)
                    {
                        if (!unboundColumnTypeResult.Contains(UnboundColumnType.AverageEnergyCounter))
                        {
                            unboundColumnTypeResult.Add(UnboundColumnType.AverageEnergyCounter);
                        }
                    }
                    if ((selectableColumns & SelectableColumns.ColumnInstantOrTotalCounter) == SelectableColumns.ColumnInstantOrTotalCounter)
                    {
                        if (!unboundColumnTypeResult.Contains(UnboundColumnType.TotalEnergyCounter))
                        {
                            unboundColumnTypeResult.Add(UnboundColumnType.TotalEnergyCounter);
                        }
                    }
                }
            }

            // Columns carry a null channel here; the single-binding table builder pairs each one
            // with the row's channel.
            var result = new List<BatchUnboundColumnInfo>(unboundColumnTypeResult.Count);
            foreach (UnboundColumnType columnType in unboundColumnTypeResult)
            {
                result.Add(new BatchUnboundColumnInfo(columnType, null));
            }
            return result;
        }

        /// <summary>
        /// Formats one cell from a report. The column's channel decides the cast, so the report
        /// must be of the matching kind. Min, Max and Average are formatted as floats with the
        /// report's precision, the analog counters as doubles, and timestamps as full date-time
        /// strings. Types with no case here, including ChannelTag and MeasurementUnit, return null.
        /// </summary>
        private static object GetCellValue(BatchUnboundColumnInfo columnInfo, IReportBase channelReport)
        {
            object result = null;

            if (columnInfo.Channel.IsAnalog)
            {
                var analogChannelReport = (IAnalogChannelReport)channelReport;
                switch (columnInfo.UnboundColumnType)
                {
                    case UnboundColumnType.Min:
                        result = MeasurementFormatter.ConvertFloat(analogChannelReport.Min, analogChannelReport.Precision);
                        break;
                    case UnboundColumnType.MinTime:
                        result = DateTimeFormatter.DateTimeFullString(analogChannelReport.MinTimestamp);
                        break;
                    case UnboundColumnType.Max:
                        result = MeasurementFormatter.ConvertFloat(analogChannelReport.Max, analogChannelReport.Precision);
                        break;
                    case UnboundColumnType.MaxTime:
                        result = DateTimeFormatter.DateTimeFullString(analogChannelReport.MaxTimestamp);
                        break;
                    case UnboundColumnType.Average:
                        result = MeasurementFormatter.ConvertFloat(analogChannelReport.Average, analogChannelReport.Precision);
                        break;
                    case UnboundColumnType.AverageEnergyCounter:
                        result = MeasurementFormatter.ConvertDouble(analogChannelReport.Counter, analogChannelReport.Precision);
                        break;
                    case UnboundColumnType.TotalEnergyCounter:
                        result = MeasurementFormatter.ConvertDouble(analogChannelReport.TotalCounter, analogChannelReport.Precision);
                        break;
                }
            }
            else
            {
                var digitalChannelReport = (IDigitalChannelReport)channelReport;
                switch (columnInfo.UnboundColumnType)
                {
                    case UnboundColumnType.AverageEnergyCounter:
                        // Digital counters go through a formatter that also receives the whole
                        // report, not just the value and precision.
                        result = MeasurementFormatter.GetDigitalChannelReportCounterValue(digitalChannelReport, digitalChannelReport.Counter, digitalChannelReport.Precision);
                        break;
                    case UnboundColumnType.TotalEnergyCounter:
                        result = MeasurementFormatter.GetDigitalChannelReportCounterValue(digitalChannelReport, digitalChannelReport.TotalCounter, digitalChannelReport.Precision);
                        break;
                }
            }

            return result;
        }
    }
}
