/*
 * Builds print-ready Dundas charts from a visualization template, split into pages either by a
 * fixed calendar time range or by a fixed number of data rows per page. Every page goes through
 * GenerateDundasChart, which resolves configuration selections, loads events and values through
 * data managers, merges integrity flags from events, configurations and batches, and hands the
 * result to a GraphGenerator. The class keeps every GraphGenerator it creates and disposes them
 * all together in Dispose. State and the configuration integrity field are shared across calls,
 * and InitializeConfigurations must run before GetDataIntegrity reads that field.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization;
using Dundas.Charting.WinControl;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.TemplateView
{
    public class ChartGenerator : IDisposable
    {
        private readonly IDatabaseService _databaseService;
        /// <summary>
        /// CreateGraphGenerator adds one generator here per chart it builds, including charts the
        /// page loops later drop for having no chart areas; all of them live until Dispose.
        /// </summary>
        private readonly List<GraphGenerator> _graphGenerators = new List<GraphGenerator>();
        private readonly IMessageService _messageService;
        private readonly ITopologyService _topologyService;
        /// <summary>
        /// Overwritten by every InitializeConfigurations call and read right after by
        /// GetDataIntegrity, so it only ever reflects the most recent configuration load.
        /// </summary>
        private VisualizationDataIntegrityType _configurationIntegrity;

        public ChartGenerator(IDatabaseService databaseService, ITopologyService topologyService, IMessageService messageService)
        {
            _databaseService = databaseService;
            _topologyService = topologyService;
            _messageService = messageService;
            // State starts as Successful and GenerateDundasChart replaces it only while it is
            // still Successful, so after several pages it holds the first non-successful load
            // result.
            State = LoadValuesResult.Successful;
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        public LoadValuesResult State { get; set; }

        /// <summary>
        /// A time-range split takes precedence over a value split. When neither applies, including
        /// when ValuesPerPage is zero or negative, an empty list is returned rather than null.
        /// </summary>
        public IList<Chart> GenerateDundasChartList(IVisualizationTemplate template, IList<IPeriod> timeSlots,
            IPrinterSettings printerSettings, IList<IBatch> batches)
        {
            if (printerSettings.IsSplitByTimeRange)
            {
                return GetPagesSplittedByTimeRange(template, timeSlots, printerSettings, batches);
            }

            if (printerSettings.IsSplitByValues && printerSettings.ValuesPerPage > 0)
            {
                return GetPagesSplittedByValues(template, timeSlots, printerSettings, batches);
            }
            
            return new List<Chart>();
        }

        public Chart GenerateDundasChart(IVisualizationTemplate template, IList<IPeriod> timeSlots,
            IPrinterSettings printerSettings, IList<IBatch> batches, TimeSpan? forceWidth = null)
        {
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }
            if (printerSettings == null)
            {
                throw new ArgumentNullException("printerSettings");
            }

            // Must run before GetDataIntegrity below, because it refreshes _configurationIntegrity
            // as a side effect.
            Collection<ConfigurationSelection> selectedConfigurations = InitializeConfigurations(template, batches);
            var batchesIntegrity = GetBatchesIntegrity(selectedConfigurations);

            var eventManager = new EventDataManager2(_databaseService, _messageService);
            eventManager.InitOrUpdate(selectedConfigurations, timeSlots);
            eventManager.LoadEvents();

            VisualizationDataIntegrityType dataIntegrity = GetDataIntegrity(eventManager, _configurationIntegrity,
                batchesIntegrity);

            IDataManager2 dataManager;
            // Report templates read through ReportDataManager3 and all other templates through
            // MeasurementDataManager3. Both receive the same selections, time slots and base
            // integrity.
            if (template.IsReportTemplate)
            {
                dataManager = new ReportDataManager3(_databaseService);
            }
            else
            {
                dataManager = new MeasurementDataManager3(_databaseService);
            }
            dataManager.InitOrUpdate(selectedConfigurations, timeSlots);
            dataManager.SetBaseDataIntegrity(dataIntegrity);

            var loadResult = dataManager.LoadValues();
            // Keeps the first failure across pages: a later successful page cannot reset State
            // back to Successful.
            if (State == LoadValuesResult.Successful)
            {
                State = loadResult;
            }
            // Null here means the load produced no total period. The page loops skip null charts,
            // and no GraphGenerator is created for them.
            if (dataManager.TotalPeriod == null)
            {
                return null;
            }

            GraphGenerator graphGenerator = CreateGraphGenerator();
            graphGenerator.UseLargeLabels = true;

            IVisualizationZoomPosition zoomPosition;
            // The horizontal zoom always spans the full 0–100 range, because paging already limits
            // the time shown. Only the vertical range follows the template, unless the complete
            // range is printed.
            if (printerSettings.PrintCompleteTimeRange)
            {
                zoomPosition = new VisualizationZoomPosition {
                    LeftZoomPosition = 0, 
                    RightZoomPosition = 100, 
                    UpperZoomPosition = 0, 
                    LowerZoomPosition = 100
                };
            }
            else
            {
                zoomPosition = new VisualizationZoomPosition {
                    LeftZoomPosition = 0, 
                    RightZoomPosition = 100, 
                    UpperZoomPosition = template.ZoomPosition.UpperZoomPosition, 
                    LowerZoomPosition = template.ZoomPosition.LowerZoomPosition
                };
            }

            // forceWidth carries the nominal page duration, which can be longer than the clipped
            // periods on a last partial page.
            graphGenerator.CreateChart(eventManager, dataManager, zoomPosition, template.ChartSetUp,
                dataIntegrity, forceWidth);
            graphGenerator.ShowLegendOnBottomForPrinting();

            return graphGenerator.Chart;
        }

        private IList<Chart> GetPagesSplittedByTimeRange(IVisualizationTemplate template, IList<IPeriod> timeSlots,
            IPrinterSettings printerSettings, IList<IBatch> batches)
        {
            var charts = new List<Chart>();

            // The page count is derived from the first time slot only; the other slots are sliced
            // by the same page offsets.
            int pageCount = TimeRangeGetNeededPageNumber(timeSlots, printerSettings);

            for (int pageIndex = 0; pageIndex < pageCount; pageIndex++)
            {
                IList<IPeriod> pageTimeSlots = new List<IPeriod>();
                TimeSpan? forceWidth = null;
                foreach (IPeriod timeSlot in timeSlots)
                {
                    // Each slot's page start is its own start plus pageIndex steps of the range,
                    // so slots with different starts stay aligned page by page.
                    DateTime startTime = TimeRangeGetStartTime(pageIndex, printerSettings.TimeRangePerPage,
                        timeSlot.StartTime);
                    DateTime stopTime = AddTimeRange(startTime, printerSettings.TimeRangePerPage);
                    // Taken before clamping, so a last page cut short still reports the full
                    // range. Example: a 36-hour slot with Range1Day gives page 1 the period
                    // 24h–36h but a forceWidth of 1 day. With several slots, the last slot's value
                    // wins.
                    forceWidth = stopTime - startTime;
                    if (stopTime > timeSlot.StopTime)
                    {
                        stopTime = timeSlot.StopTime;
                    }
                    var period = new Period(startTime, stopTime);
                    pageTimeSlots.Add(period);
                }

                Chart chart = GenerateDundasChart(template, pageTimeSlots, printerSettings, batches, forceWidth);

                // Empty pages are dropped, so the result can hold fewer charts than pageCount.
                if (chart != null && chart.ChartAreas.Count > 0)
                {
                    charts.Add(chart);
                }
            }

            return charts;
        }

        private IList<Chart> GetPagesSplittedByValues(IVisualizationTemplate template, IList<IPeriod> timeSlots,
            IPrinterSettings printerSettings, IList<IBatch> batches)
        {
            var charts = new List<Chart>();

            // One full-range load supplies the row count and row timestamps that drive paging. Its
            // LoadValues result is not copied into State.
            IDataManager2 dataManager2 = GetDataManager2(template, timeSlots, batches);

            if (dataManager2 != null)
            {
                // Index advances by ValuesPerPage and is capped at RowCount. Example: RowCount 25
                // and ValuesPerPage 10 give pages at 0, 10 and 20, and then min(25, 30) = 25 ends
                // the loop. The caller only takes this path with a positive ValuesPerPage.
                for (int index = 0; index < dataManager2.RowCount; index = Math.Min(dataManager2.RowCount, index + printerSettings.ValuesPerPage))
                {
                    TimeSpan timeSpan = ConvertValuesPerPageToTimeSpan(dataManager2, printerSettings, index);

                    var pageTimeSlots = new List<IPeriod>();
                    DateTime startTimeOfPage = dataManager2.TimestampOfRowIndex(index);
                    // The offset is measured from the first slot's start and added to every slot,
                    // so all slots shift together to the page's first row.
                    TimeSpan offsetFromTotalPeriod = startTimeOfPage - timeSlots[0].StartTime;
                    foreach (IPeriod timeSlot in timeSlots)
                    {
						DateTime startTimeOfTimeSlot = timeSlot.StartTime + offsetFromTotalPeriod;
						DateTime stopTimeOfTimeSlot = startTimeOfTimeSlot + timeSpan;
						// Keeps a page from extending past the end of its slot; the unclipped
						// timeSpan is still passed as the chart width.
						if (stopTimeOfTimeSlot > timeSlot.StopTime)
						{
							stopTimeOfTimeSlot = timeSlot.StopTime;
						}
						var period = new Period(startTimeOfTimeSlot, stopTimeOfTimeSlot);
						pageTimeSlots.Add(period);
					}

                    Chart chart = GenerateDundasChart(template, pageTimeSlots, printerSettings, batches, timeSpan);

                    if (chart != null && chart.ChartAreas.Count > 0)
                    {
                        charts.Add(chart);
                    }
                }
            }

            return charts;
        }

        /// <summary>
        /// Returns the time covered by ValuesPerPage rows from startIndex, measured first to last
        /// row. When too few rows remain, it extrapolates from the average spacing of the last
        /// rows; with no spacing to measure, it falls back to one minute per value.
        /// </summary>
        private TimeSpan ConvertValuesPerPageToTimeSpan(IDataManager2 dataManager2, IPrinterSettings printerSettings, int startIndex)
        {
            int numberOfValuesPerPage = printerSettings.ValuesPerPage;
            int endIndex = startIndex + numberOfValuesPerPage - 1;
            // The whole page fits inside the data, so the span is measured directly. Example:
            // ValuesPerPage 10 and startIndex 0 give timestamp(9) − timestamp(0).
            if (endIndex < dataManager2.RowCount)
            {   
                var startTimeStamp = dataManager2.TimestampOfRowIndex(startIndex);
                var stopTimeStamp = dataManager2.TimestampOfRowIndex(endIndex);
                var timeDiff = stopTimeStamp - startTimeStamp;
                return timeDiff;
            }

            endIndex = dataManager2.RowCount - 1;
            // Example: RowCount 25, ValuesPerPage 10 and startIndex 20 give endIndex 24 and
            // lastIndex 15. The span timestamp(24) − timestamp(15) covers 9 intervals; the average
            // is multiplied by 9 (ValuesPerPage − 1) to estimate a full page.
            var lastIndex = Math.Max(0, endIndex - numberOfValuesPerPage + 1);
            if (lastIndex < endIndex)
            {
                var startTimeStamp = dataManager2.TimestampOfRowIndex(lastIndex);
                var stopTimeStamp = dataManager2.TimestampOfRowIndex(endIndex);
                var timeDiff = stopTimeStamp - startTimeStamp;
                var numberOfEntries = (double)(endIndex - lastIndex);
                var timePerEntry = timeDiff.TotalMilliseconds / numberOfEntries;
                var newTimeInMilliseconds = (numberOfValuesPerPage - 1) * timePerEntry;
                return TimeSpan.FromMilliseconds(newTimeInMilliseconds);
            }

            // Reached when only one row exists (endIndex 0 and lastIndex 0), so there is no
            // interval to average.
            return TimeSpan.FromMinutes(numberOfValuesPerPage);

        }

        /// <summary>
        /// Uses calendar arithmetic, so month and year steps vary in length with the month. Any
        /// PeriodRange not listed throws.
        /// </summary>
        private static DateTime AddTimeRange(DateTime currentTime, PeriodRange timeRange)
        {
            switch (timeRange)
            {
                case PeriodRange.Range1Year:
                    return currentTime.AddYears(1);
                case PeriodRange.Range6Months:
                    return currentTime.AddMonths(6);
                case PeriodRange.Range3Months:
                    return currentTime.AddMonths(3);
                case PeriodRange.Range1Month:
                    return currentTime.AddMonths(1);
                case PeriodRange.Range3Weeks:
                    return currentTime.AddDays(21);
                case PeriodRange.Range2Weeks:
                    return currentTime.AddDays(14);
                case PeriodRange.Range1Week:
                    return currentTime.AddDays(7);
                case PeriodRange.Range6Days:
                    return currentTime.AddDays(6);
                case PeriodRange.Range5Days:
                    return currentTime.AddDays(5);
                case PeriodRange.Range4Days:
                    return currentTime.AddDays(4);
                case PeriodRange.Range3Days:
                    return currentTime.AddDays(3);
                case PeriodRange.Range2Days:
                    return currentTime.AddDays(2);
                case PeriodRange.Range1Day:
                    return currentTime.AddDays(1);
                case PeriodRange.Range16Hours:
                    return currentTime.AddHours(16);
                case PeriodRange.Range12Hours:
                    return currentTime.AddHours(12);
                case PeriodRange.Range8Hours:
                    return currentTime.AddHours(8);
                case PeriodRange.Range6Hours:
                    return currentTime.AddHours(6);
                case PeriodRange.Range4Hours:
                    return currentTime.AddHours(4);
                case PeriodRange.Range2Hours:
                    return currentTime.AddHours(2);
                case PeriodRange.Range1Hour:
                    return currentTime.AddHours(1);
                case PeriodRange.Range30Minutes:
                    return currentTime.AddMinutes(30);
                case PeriodRange.Range15Minutes:
                    return currentTime.AddMinutes(15);
                default:
                    throw new Exception("unknown PeriodRange");
            }
        }

        /// <summary>
        /// Repeats GenerateDundasChart's load path without building a chart. It does not update
        /// State and returns the manager even when TotalPeriod is null; the caller only needs
        /// RowCount and TimestampOfRowIndex.
        /// </summary>
        private IDataManager2 GetDataManager2(IVisualizationTemplate template, IList<IPeriod> timeSlots, IList<IBatch> batches)
        {
            var selectedConfigurations = InitializeConfigurations(template, batches);
            var batchesIntegrity = GetBatchesIntegrity(selectedConfigurations);

            var eventManager = new EventDataManager2(_databaseService, _messageService);
            eventManager.InitOrUpdate(selectedConfigurations, timeSlots);
            eventManager.LoadEvents();

            VisualizationDataIntegrityType dataIntegrity = GetDataIntegrity(eventManager, _configurationIntegrity, batchesIntegrity);

            IDataManager2 dataManager2;
            if (template.IsReportTemplate)
            {
                dataManager2 = new ReportDataManager3(_databaseService);
            }
            else
            {
                dataManager2 = new MeasurementDataManager3(_databaseService);
            }
            dataManager2.InitOrUpdate(selectedConfigurations, timeSlots);
            dataManager2.SetBaseDataIntegrity(dataIntegrity);

            dataManager2.LoadValues();

            return dataManager2;
        }

        /// <summary>
        /// Adds the range step by step instead of multiplying it, and month clamping carries over.
        /// Example: Jan 31 plus Range1Month twice gives Feb 28 (or 29) and then Mar 28 (or 29), not
        /// Mar 31. This uses the same stepping as TimeRangeGetNeededPageNumber, so pages line up
        /// with the count.
        /// </summary>
        private DateTime TimeRangeGetStartTime(int pageIndex, PeriodRange pr, DateTime startTime)
        {
            DateTime toUse = startTime;
            for (int i = 0; i < pageIndex; i++)
            {
                toUse = AddTimeRange(toUse, pr);
            }
            return toUse;
        }

        /// <summary>
        /// Counts how many range steps from the first slot's start stay before its stop. Example:
        /// 00:00 to 10:00 with Range4Hours visits 00:00, 04:00 and 08:00, giving 3 pages. A slot
        /// whose start is not before its stop gives 0 pages.
        /// </summary>
        private int TimeRangeGetNeededPageNumber(IList<IPeriod> timeSlots, IPrinterSettings printerSettings)
        {
            PeriodRange periodRange = printerSettings.TimeRangePerPage;
            IPeriod timeSlot = timeSlots[0];
            int pages = 0;
            for (DateTime t = timeSlot.StartTime; t < timeSlot.StopTime; t = AddTimeRange(t, periodRange))
            {
                pages++;
            }
            return pages;
        }

        /// <summary>
        /// Priority order: a non-Normal event integrity wins, then a non-Normal configuration
        /// integrity, then the batches' integrity. Only the first deviation found is reported.
        /// </summary>
        private static VisualizationDataIntegrityType GetDataIntegrity(EventDataManager2 eventManager,
            VisualizationDataIntegrityType configurationIntegrity, VisualizationDataIntegrityType batchesIntegrity)
        {
            VisualizationDataIntegrityType dataIntegrity = eventManager.DataIntegrity;
            if (dataIntegrity == VisualizationDataIntegrityType.Normal && configurationIntegrity != VisualizationDataIntegrityType.Normal)
            {
                dataIntegrity = configurationIntegrity;
            }
            if (dataIntegrity == VisualizationDataIntegrityType.Normal && batchesIntegrity != VisualizationDataIntegrityType.Normal)
            {
                dataIntegrity = batchesIntegrity;
            }

            return dataIntegrity;
        }

        /// <summary>
        /// Queries the batches for each selected batch setting and returns ContainsManipulatedData
        /// at the first invalid checksum, skipping any remaining queries. With no selections or no
        /// batch settings the result is Normal.
        /// </summary>
        private VisualizationDataIntegrityType GetBatchesIntegrity(IEnumerable<ConfigurationSelection> selectedConfigurations)
        {
            foreach (ConfigurationSelection configurationSelection in selectedConfigurations)
            {
                IList<IBatchSetting> batchSettingList = configurationSelection.SelectedBatchSettings;
                foreach (IBatchSetting batchSetting in batchSettingList)
                {
                    DatabaseResultList<IBatch> batches =
                        _databaseService.MeasurementDatabaseLayer.GetBatches(batchSetting.DatabaseId);
                    if (!batches.IsChecksumValid)
                    {
                        return VisualizationDataIntegrityType.ContainsManipulatedData;
                    }
                }
            }

            return VisualizationDataIntegrityType.Normal;
        }

        private Collection<ConfigurationSelection> InitializeConfigurations(IVisualizationTemplate template,
            IList<IBatch> batches)
        {
            var configurationHelper = new ConfigurationSelectionHelper(_databaseService, _topologyService);
            Collection<ConfigurationSelection> selectedConfigurations = configurationHelper.InitializeConfigurations(
                template, batches);

            // Stored in a field instead of returned, which is why callers must read the integrity
            // only after this call.
            _configurationIntegrity = configurationHelper.DataIntegrity;

            return selectedConfigurations;
        }

        /// <summary>
        /// Clearing after disposal means a second Dispose call finds no generators to dispose
        /// again.
        /// </summary>
        private void DisposeGraphGenerators()
        {
            foreach (GraphGenerator graphGenerator in _graphGenerators)
            {
                graphGenerator.Dispose();
            }
            _graphGenerators.Clear();
        }

        /// <summary>
        /// Registering the generator here ties its lifetime to this ChartGenerator rather than to
        /// the returned Chart.
        /// </summary>
        private GraphGenerator CreateGraphGenerator()
        {
            var graphGenerator = new GraphGenerator();
            _graphGenerators.Add(graphGenerator);
            return graphGenerator;
        }

        /// <summary>
        /// The generators are released only when disposing is true, which is the path Dispose()
        /// takes.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeGraphGenerators();
            }
        }
    }
}
