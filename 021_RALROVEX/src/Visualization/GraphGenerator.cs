/*
 * Builds and drives an interactive time-series chart for the measurement groups of a data manager.
 * An upper area holds analog, status and counter channels and a lower area holds digital channels,
 * which can be folded into the upper area. CreateChart copies the groups, lays out both areas and
 * creates one series, legend entries and a Y sub-axis per selected channel; ApplyChartSetUp and
 * ZoomChart then apply the stored settings. Zoom, scroll and highlight work on percent zoom
 * positions in a shared zoom object and call ReloadDataPoints, which loads only the visible window
 * at a resolution tied to the plot width. Groups covering other periods are shifted onto the first
 * group's timeline.
 */
namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Text;
    using System.Globalization;
    using System.IO;
    using System.Windows.Forms;

    using Dundas.Charting.WinControl;

    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Interfaces.Events;
    using Jalvirio.Fdm.Common.Interfaces.TemplateService;
    using Jalvirio.Fdm.Common.BusinessEntities.Helper;
    using Jalvirio.Fdm.Common.BusinessEntities.Linq;
    using Jalvirio.Fdm.Common.BusinessEntities.Tables;

    using Jalvirio.Shared.Logging;

    using Period = Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Period;

    /// <summary>
    /// Owns one chart control and disposes it together with its areas. CreateChart has to run
    /// first: until it has built both areas, many members return early or do nothing.
    /// </summary>
    public class GraphGenerator : IDisposable
    {
        #region Constants and Fields

        /// <summary>
        /// Suffix added to the first group's name to form the analog area name. Every series name
        /// starts with its area name, which lets ReloadDataPoints rebuild the names to find the
        /// series again.
        /// </summary>
        private const string ANALOGUE_AREA = "AnalogueArea";
        private const string DIGITAL_AREA = "DigitalArea";
        /// <summary>
        /// Marks the transparent strip lines added by Highlight, so Highlight can find them again
        /// for removal and DrawStripLines can paint only these.
        /// </summary>
        private const string DUMMY_STRIP_LINE_TITLE = "DummyTitle";
        /// <summary>
        /// Names of custom series attributes on digital series: position index, low and high Y
        /// value, and the display texts for both states. The values are stored as invariant-culture
        /// strings and parsed again wherever they are read.
        /// </summary>
        private const string DIGITAL_SERIES_INDEX = "Index";
        private const string DIGITAL_SERIES_LOW_VALUE = "LowValue";
        private const string DIGITAL_SERIES_HEIGHT_VALUE = "HeightValue";
        private const string DIGITAL_SERIES_LOW_TEXT = "LowText";
        private const string DIGITAL_SERIES_HIGH_TEXT = "HeightText";
        /// <summary>
        /// Used as the smallest height, in percent of the chart, that SetChartLegend1Position gives
        /// the value cursor legend.
        /// </summary>
        private const float Y_AXIS_ZOOM_PERCENT = 10;
        /// <summary>
        /// Lowest value allowed for the digital axis maximum, and the limit at which the next
        /// digital low value wraps back to 1.
        /// </summary>
        private const int DIGITAL_CHANNEL_UPPER_VALUE = 25;
        /// <summary>
        /// Top offset of the analog area in percent of the chart height.
        /// </summary>
        private const float Y_TOP_POSITION = 3;
        /// <summary>
        /// Pixel height kept free for X axis labels when SetChartLegend1Position divides the height
        /// between the two areas.
        /// </summary>
        private const int X_AXIS_LABEL_HEIGHT_IN_PIXEL = 47;
        /// <summary>
        /// Color of the 5-pixel highlight lines that DrawStripLines paints across both areas.
        /// </summary>
        private static readonly Color ColorStripline = Color.FromArgb(255, 0, 136, 255);
        /// <summary>
        /// Multiplier on the step height when ChangeStepHeight recomputes the digital Y values.
        /// </summary>
        private const double DIGITAL_SERIES_SCALE_FACTOR = 1;

        /// <summary>
        /// Shared logger; LogState writes to it when a digital sub-axis cannot be found after a
        /// move.
        /// </summary>
        private readonly EventLogger _logger = EventLogger.Instance;

        /// <summary>
        /// Replaced in the constructor by absolute paths under the application base directory.
        /// Legend cells are compared with these exact strings, so the same fields are used for
        /// setting and for testing.
        /// </summary>
        private readonly string _imageChecked = @"Resources\chk_checked.png";
        private readonly string _imageUnchecked = @"Resources\chk_unchecked.png";

        /// <summary>
        /// Last X cursor position as an OLE date, kept while the cursor moves.
        /// OnChartCursorPositionChanged reports it when the value cursor is off.
        /// </summary>
        private double m_valueCursorPosition;

        /// <summary>
        /// Maps each channel scale to the Y sub-axis built for it, so channels with an equal scale
        /// share one axis. CreateChart and DisableMultiYAxes empty it, and the next
        /// CreateIfNewSubAxisY builds new sub-axes.
        /// </summary>
        private IDictionary<IChannelScale, SubAxis> _axes;
        /// <summary>
        /// Setup state of every channel, keyed by full series name. Most per-series code reads it
        /// with the indexer, which throws for a series that has no entry.
        /// </summary>
        private IDictionary<string, IChannelSetUpState> m_channelSetUpState;

        /// <summary>
        /// Low Y value for the next digital series; CreateChartSeries raises it by 2 after each
        /// digital series and wraps it to 1.
        /// </summary>
        private int m_digitalChannelLowValue;

        private IChartSetUpState _chartState;

        /// <summary>
        /// The single chart control that every method draws into; created in the constructor and
        /// exposed through the Chart property.
        /// </summary>
        private readonly Chart _chart;

        /// <summary>
        /// Hands out colors for channels whose formatting has no color yet.
        /// </summary>
        private readonly PredefinedColors _predefinedColors = new PredefinedColors();

        /// <summary>
        /// Filtered events keyed by their timestamp shifted onto the main timeline. The keys stay
        /// sorted, so the painters can stop at the first event past the view.
        /// </summary>
        private readonly SortedList<DateTime, EventBinding2> _eventBindings = new SortedList<DateTime, EventBinding2>();

        /// <summary>
        /// Zoom window in percent (0 to 100) of the full X and Y axis ranges. The object comes from
        /// the caller and is changed in place by the zoom methods and the view handlers.
        /// </summary>
        private IVisualizationZoomPosition m_zoomPosition;

        /// <summary>
        /// Period of the first group, which CreateChart may clamp or widen. It sets the X axis
        /// range and is the timeline that all other groups are shifted onto.
        /// </summary>
        private IPeriod _mainAreaPeriod;
        /// <summary>
        /// For each non-empty group, the group-local period now in view; ReloadDataPoints clears
        /// and refills it.
        /// </summary>
        private readonly IList<IPeriod> _visibleTimeRanges = new List<IPeriod>();

        /// <summary>
        /// Data source for values, precision, nearest-value lookups and range adjustment; set by
        /// CreateChart.
        /// </summary>
        private IDataManager2 m_dataManager2;
        /// <summary>
        /// Event source; CreateChart moves the EventBindingAdded subscription to each new manager.
        /// </summary>
        private EventDataManager2 _eventDataManager;
        /// <summary>
        /// Local copies of the data manager's groups, made by CreateChart, in the same order as
        /// m_virtualChartAreas.
        /// </summary>
        private IList<MeasurementGroup> _measurementGroups;

        /// <summary>
        /// Set when a view change arrives without a valid position. The next left mouse-up then
        /// reloads the points.
        /// </summary>
        private bool m_areaWasScrolled;

        /// <summary>
        /// One entry per group, empty groups included, holding the group period and its shift. The
        /// index matches the index in _measurementGroups.
        /// </summary>
        private readonly IList<VirtualChartArea> m_virtualChartAreas = new List<VirtualChartArea>();

        /// <summary>
        /// Integrity passed to CreateChart; GetInvalidCheckSumString checks it before the data and
        /// event integrity.
        /// </summary>
        private VisualizationDataIntegrityType m_configurationIntegrity;
        /// <summary>
        /// Integrity and reduced-volume flag gathered from the data manager during the latest load;
        /// ResetDataState clears both.
        /// </summary>
        private VisualizationDataIntegrityType m_dataIntegrity;
        private bool m_isReducedData;
        /// <summary>
        /// Largest gap between consecutive samples found while the groups were first loaded.
        /// ReloadDataPoints passes it to CalculateAdjustedPeriod.
        /// </summary>
        private TimeSpan m_maxSampleRate;

        /// <summary>
        /// Set by ShowLegendOnBottomForPrinting so that OnSizeChanged repeats the print layout
        /// after every resize.
        /// </summary>
        private bool _showLegendOnBottomForPrint;

        #endregion

        #region Public Events

        /// <summary>
        /// Raised with the time under the X cursor after the cursor has moved.
        /// </summary>
        public event EventHandler<ValueCursorChangedEventArgs> ValueCursorChanged;

        public event EventHandler<ProgressEventArgs> Progress; 

        /// <summary>
        /// Raised by ApplyChartSetUp with the legend visibility from the chart state.
        /// </summary>
        public event EventHandler<ShowChartLegendChangedEventArgs> ShowChartLegendChanged; 

        /// <summary>
        /// Raised after a valid change of the main X view, and with position 0 after a zoom reset
        /// from the scroll bar.
        /// </summary>
        public event EventHandler<ViewEventArgs> ChartAxisViewChanged;

        /// <summary>
        /// Raised by ApplyChartSetUp with the visibility of the bottom buttons.
        /// </summary>
        public event EventHandler<ShowChartButtonsChangedEventArgs> ChartButtonsChanged;

        /// <summary>
        /// Raised from the optional export context menu with the visible X range.
        /// </summary>
        public event EventHandler<ChartContextMenuExportEventArgs> OnSpecialExportClicked;

        #endregion

        #region Public Properties

        /// <summary>
        /// Copied from the chart state's multi-axis flag by ApplyChartSetUp.
        /// </summary>
        public bool IsMultiAxisYEnabled { get; set; }

        /// <summary>
        /// Passed to the helper whenever areas and sub-axes are created, and switches the printed
        /// legend to a 12-point font.
        /// </summary>
        public bool UseLargeLabels { get; set; }

        public bool IsSeriesLegendEnabled
        {
            get
            {
                // Legends are read by the integer value of LegendTypeEnum, which relies on the
                // order in which InitializeComponent adds them.
                return _chart.Legends[(int)LegendTypeEnum.Series].Enabled;
            }
        }

        /// <summary>
        /// The Enabled flag of the value cursor legend also serves as the on/off state of the value
        /// cursor; the other members read this property to decide whether the cursor is active.
        /// </summary>
        public bool ValueCursorEnabled
        {
            get
            {
                return _chart.Legends[(int)LegendTypeEnum.ValueCursor].Enabled;
            }

            set
            {
                _chart.Legends[(int)LegendTypeEnum.ValueCursor].Enabled = value;
            }
        }

        public IChartSetUpState ChartState
        {
            get { return _chartState; }
        }

        public Chart Chart
        {
            get { return _chart; }
        }

        public IVisualizationZoomPosition ZoomPosition
        {
            get
            {
                return m_zoomPosition;
            }
        }

        public Legend MainLegend
        {
            get
            {
                // Returns null while the chart holds no legends.
                if (_chart.Legends.Count == 0)
                {
                    return null;
                }

                return _chart.Legends[(int)LegendTypeEnum.Series];
            }
        }

        public IDictionary<string, IChannelSetUpState> ChannelSetUpStates
        {
            get { return m_channelSetUpState; }
        }

        public IList<IPeriod> VisibleTimeRanges
        {
            get
            {
                // Returns a new empty list while no area exists, for example after CreateChart
                // found no data. Otherwise returns the live list that ReloadDataPoints refills.
                if (_chart.ChartAreas.Count == 0)
                {
                    return new List<IPeriod>(0);
                }

                return _visibleTimeRanges;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Classifies the enabled series by their ChannelDataType attribute: analog, status and
        /// counter count as analogue, digital as digital. Unlike GetSelectedChannelTypes it looks
        /// only at series that are shown, so hiding every digital channel makes the chart count as
        /// analogue-only.
        /// </summary>
        private SelectedChannelTypes VisibleChannelTypes
        {
            get
            {
                var visibleChannelTypes = SelectedChannelTypes.None;

                foreach (var series in _chart.Series)
                {
                    if (!series.Enabled)
                    {
                        continue;
                    }

                    // Enum.Parse throws if a series has no parsable ChannelDataType attribute.
                    var channelDatType = (ChannelDataType)Enum.Parse(typeof(ChannelDataType), series.GetAttribute("ChannelDataType"));

                    switch (channelDatType)
                    {
                        case ChannelDataType.Analog:
                        case ChannelDataType.Status:
                        case ChannelDataType.Counter:
                            visibleChannelTypes |= SelectedChannelTypes.Analogue;
                            break;

                        case ChannelDataType.Digital:
                            visibleChannelTypes |= SelectedChannelTypes.Digital;
                            break;
                    }

                    // Stops as soon as both flags are set, because later series cannot change the
                    // result.
                    if (visibleChannelTypes == (SelectedChannelTypes.Analogue | SelectedChannelTypes.Digital))
                    {
                        break;
                    }
                }

                return visibleChannelTypes;
            }
        }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Creates the chart, hooks paint and resize handlers, builds the placeholder area and both
        /// legends, resolves the checkbox image paths and lets both legends size and place
        /// themselves outside the plot. Areas and series are added later by CreateChart.
        /// </summary>
        public GraphGenerator()
        {
            _chart = new Chart();
            _chart.PostPaint += OnPostPaint;

            // overwrite the value of SetUpChartArea
            _chart.AntiAliasing = AntiAliasing.Graphics;

            _chart.SizeChanged += OnSizeChanged;

            InitializeComponent();

            // Absolute paths make the image files independent of the current working directory.
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            _imageChecked = Path.Combine(baseDir, @"Resources\chk_checked.png");
            _imageUnchecked = Path.Combine(baseDir, @"Resources\chk_unchecked.png");

            _chart.Legends[(int)LegendTypeEnum.Series].BackColor = Color.Transparent;
            _chart.Legends[(int)LegendTypeEnum.Series].Position.Auto = true;
            _chart.Legends[(int)LegendTypeEnum.Series].DockInsideChartArea = false;

            _chart.Legends[(int)LegendTypeEnum.ValueCursor].BackColor = Color.Transparent;
            _chart.Legends[(int)LegendTypeEnum.ValueCursor].Position.Auto = true;
            _chart.Legends[(int)LegendTypeEnum.ValueCursor].DockInsideChartArea = false;
            // The value cursor legend uses the wide table style, so its items are laid out side by
            // side.
            _chart.Legends[(int)LegendTypeEnum.ValueCursor].TableStyle = LegendTableStyle.Wide;

            IsMultiAxisYEnabled = false;

            // Adds the export menu only when the command line requests it.
            ActivateSpecialContextMenu();
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Rebuilds the chart from scratch. Both managers are required. Groups are copied, events
        /// rehooked, old series, legends and areas removed, and with data present the analog and
        /// digital areas are laid out, the main period set, a default display ratio picked, each
        /// group inserted and the chart state and zoom applied. forceWidth widens a shorter main
        /// period. With no groups or no rows the chart ends with no area at all.
        /// </summary>
        public void CreateChart(
            EventDataManager2 eventManager, 
            IDataManager2 dataManager2, 
            IVisualizationZoomPosition zoomPosition,
            IChartSetUpState chartSetUpState, 
            VisualizationDataIntegrityType integrity,
            TimeSpan? forceWidth = null)
        {
            if (eventManager == null)
            {
                throw new ArgumentNullException("eventManager");
            }

            if (dataManager2 == null)
            {
                throw new ArgumentNullException("dataManager2");
            }

            // Kept for the later loads, reloads and cursor lookups.
            m_dataManager2 = dataManager2;

            _measurementGroups = new List<MeasurementGroup>();

            // Each group is rebuilt from the Clone result of its period plus its channel and limit
            // lists; all later code works on these local groups.
            foreach (var mg in dataManager2.MeasurementGroups)
            {
                var group = new MeasurementGroup(mg.Name, (IPeriod)mg.Period.Clone());
                group.AddRange(mg.ChannelList);
                group.AddRange(mg.LimitList);
                _measurementGroups.Add(group);
            }

            m_configurationIntegrity = integrity;

            // The previous manager is unhooked first, so a repeated CreateChart leaves only the
            // new manager calling OnEventsListChanged.
            if (_eventDataManager != null)
            {
                _eventDataManager.EventBindingAdded -= OnEventsListChanged;
            }

            _eventDataManager = eventManager;
            _eventDataManager.EventBindingAdded += OnEventsListChanged;

            // Fresh maps, so sub-axes and setup states of the previous chart are not reused.
            _axes = new Dictionary<IChannelScale, SubAxis>();
            m_channelSetUpState = new Dictionary<string, IChannelSetUpState>();

            _chartState = chartSetUpState;
            m_zoomPosition = zoomPosition;

            // The value cursor starts off with every new chart.
            ValueCursorEnabled = false;

            // Removes series, legend items and every area, the placeholder from
            // InitializeComponent included, before rebuilding.
            _chart.Series.Clear();
            _chart.Legends[(int)LegendTypeEnum.Series].CustomItems.Clear();
            _chart.Legends[(int)LegendTypeEnum.ValueCursor].CustomItems.Clear();
            _chart.ChartAreas.Clear();

            // Placement of digital traces starts again at low value 1.
            m_digitalChannelLowValue = 1;

            _mainAreaPeriod = null;
            _visibleTimeRanges.Clear();
            m_virtualChartAreas.Clear();

            // Returning here leaves no area; members that check the area count then do nothing.
            if ((_measurementGroups.Count <= 0) || (m_dataManager2.RowCount <= 0))
            {
                return;
            }

            // Analog area at the top: starts at 3 percent, 47 percent high, 99 percent wide, with
            // a fixed inner plot from 5 to 95 percent of its width.
            var analogArea = GraphGeneratorHelper.CreateChartArea(UseLargeLabels);
            analogArea.Name = _measurementGroups[0].Name + ANALOGUE_AREA;
            analogArea.Position.X = 0;
            analogArea.Position.Y = Y_TOP_POSITION;
            analogArea.Position.Width = 99;
            analogArea.Position.Height = 47; // 100=100%
            analogArea.InnerPlotPosition.Auto = false;
            analogArea.InnerPlotPosition.X = 5;
            analogArea.InnerPlotPosition.Width = 90;
            analogArea.InnerPlotPosition.Y = 0;
            analogArea.InnerPlotPosition.Height = 100;

            GraphGeneratorHelper.EnableAxisXMajorGrid(analogArea, true);
            GraphGeneratorHelper.EnableAxisYMajorGrid(analogArea, true);

            _chart.ChartAreas.Add(analogArea);

            // The digital area starts right under the analog one (3 + 47 = 50), is 50 percent high
            // and is aligned vertically with the analog area so both show the same X positions.
            var digitalArea = GraphGeneratorHelper.CreateChartArea(UseLargeLabels);
            digitalArea.Name = _measurementGroups[0].Name + DIGITAL_AREA;
            digitalArea.Position.Y = analogArea.Position.Y + analogArea.Position.Height;
            digitalArea.Position.Height = 50; // 0=0%, 100=100%
            digitalArea.AlignOrientation = AreaAlignOrientation.Vertical;
            digitalArea.AlignWithChartArea = analogArea.Name;
            digitalArea.AlignType = AreaAlignType.All;
            digitalArea.InnerPlotPosition.Auto = true;

            GraphGeneratorHelper.EnableAxisXMajorGrid(digitalArea, true);
            GraphGeneratorHelper.EnableAxisYMajorGrid(digitalArea, false);

            _chart.ChartAreas.Add(digitalArea);

            // Zoom flags are applied now that both areas exist.
            ApplyZoomSettingsToChartArea();

            _mainAreaPeriod = _measurementGroups[0].Period;
            // Without a total period from the data manager, the month before today is used as the
            // limit.
            var maximumTotalPeriod = m_dataManager2.TotalPeriod ?? new Period(DateTime.Today.AddMonths(-1), DateTime.Today);

            // 730 hours are taken as one month. Calendar-day and calendar-month periods at least
            // that long are clamped to the total period; shorter periods and other ranges are not
            // changed.
            var daysToClampRange = new TimeSpan(730, 0, 0); // 1 month = 730 hours
            // Only active for calendar day periods
            // In the case of favorites show report they will not get to visualization in the case you dont have data
            if (_mainAreaPeriod.Range == PeriodRange.CalendarDay
                || _mainAreaPeriod.Range == PeriodRange.CalendarMonth)
            {
                if (_mainAreaPeriod.Duration >= daysToClampRange)
                {
                    if (_mainAreaPeriod.StartTime < maximumTotalPeriod.StartTime)
                    {
                        _mainAreaPeriod.StartTime = maximumTotalPeriod.StartTime;
                    }

                    if (_mainAreaPeriod.StopTime > maximumTotalPeriod.StopTime)
                    {
                        _mainAreaPeriod.StopTime = maximumTotalPeriod.StopTime;
                    }
                }
            }

            // A shorter main period is extended at its end: a 2-hour period with a forced width of
            // 6 hours ends 6 hours after its start.
            if (forceWidth.HasValue && _mainAreaPeriod.Duration < forceWidth)
            {
                _mainAreaPeriod.StopTime = _mainAreaPeriod.StartTime + forceWidth.Value;
            }

            // X limits are OLE automation dates on both areas; a period whose start lies after its
            // stop leaves them unset by this method.
            if (_mainAreaPeriod.StartTime <= _mainAreaPeriod.StopTime)
            {
                analogArea.AxisX.Minimum = _mainAreaPeriod.StartTime.ToOADate();
                analogArea.AxisX.Maximum = _mainAreaPeriod.StopTime.ToOADate();

                digitalArea.AxisX.Minimum = _mainAreaPeriod.StartTime.ToOADate();
                digitalArea.AxisX.Maximum = _mainAreaPeriod.StopTime.ToOADate();
            }

            // A display area under 20 percent gets a default from the configured channel types: 50
            // with none, 75 with both, 20 for digital only and 100 for analog only.
            if (_chartState.DisplayArea < 20)
            {
                var selectedChannels = GetSelectedChannelTypes(_measurementGroups);

                switch (selectedChannels)
                {
                    case SelectedChannelTypes.None:
                        _chartState.DisplayArea = 50;
                        break;

                    case SelectedChannelTypes.Analogue | SelectedChannelTypes.Digital:
                        _chartState.DisplayArea = 75;
                        break;

                    case SelectedChannelTypes.Digital:
                        _chartState.DisplayArea = 20;
                        break;

                    case SelectedChannelTypes.Analogue:
                        _chartState.DisplayArea = 100;
                        break;
                }
            }

            // Area 0, the analog area, is recalculated before the groups are inserted, which
            // convert times to pixels on its X axis.
            var chartArea = _chart.ChartAreas[0];
            chartArea.ReCalc();

            // Reset so the groups inserted below gather the largest sample gap afresh.
            m_maxSampleRate = TimeSpan.Zero;

            for (var i = 0; i < _measurementGroups.Count; i++)
            {
                var group = _measurementGroups[i];

                // With several groups, each group's series are preceded in the series legend by a
                // title showing the group's period and followed by an empty spacer item.
                if (_measurementGroups.Count > 1)
                {
                    var period = (IPeriod)group.Period.Clone();

                    var caption = string.Format(
                        CultureInfo.InvariantCulture, 
                        Resources.Visualization.Resources.Str_XtoYWithoutLinebreak,
                        DateTimeFormatter.DateTimeToMinuteString(period.StartTime), 
                        DateTimeFormatter.DateTimeToMinuteString(period.StopTime));

                    _chart.Legends[(int)LegendTypeEnum.Series].CustomItems.Add(GraphGeneratorHelper.CreateSeriesLegendTitle(caption));
                }

                InsertMeasurementGroupIntoChartArea(group, i);

                if (_measurementGroups.Count > 1)
                {
                    _chart.Legends[(int)LegendTypeEnum.Series].CustomItems.Add(GraphGeneratorHelper.CreateSeriesLegendTitle(string.Empty));
                }
            }

            // Stacked bar series are moved behind all others once every group is in.
            ResetSeriesOrder();

            // Disable major grid in digital area
            var analogChartArea = _chart.ChartAreas[1];
            // Index 1 is the digital area: its sub-axis major grids are switched off while those
            // of area 0 are switched on.
            GraphGeneratorHelper.EnableSubAxisMajorGrid(analogChartArea.AxisY, false);
            GraphGeneratorHelper.EnableSubAxisMajorGrid(analogChartArea.AxisY2, false);
            GraphGeneratorHelper.EnableSubAxisMajorGrid(chartArea.AxisY, true);
            GraphGeneratorHelper.EnableSubAxisMajorGrid(chartArea.AxisY2, true);

            // The chart state is applied first, which may move digital series between areas, then
            // ZoomChart restores the stored zoom window.
            ApplyChartSetUp();

            ZoomChart();
        }

        /// <summary>
        /// Rearranges the series legend for printing: unchecked entries are hidden, checkbox image
        /// cells become text cells, the legend docks at the bottom with a height from
        /// CalculateHorizontalSpaceNeededByPrintedLegend, and the areas shrink to make room. The
        /// flag makes OnSizeChanged repeat this layout after each resize.
        /// </summary>
        public void ShowLegendOnBottomForPrinting()
        {
            if (_chart.ChartAreas.Count < 2)
            {
                return;
            }

            _showLegendOnBottomForPrint = true;

            const float XAxisLabelHeight = 3f;
            const float maxHeight = 97f;


            // The series legend is switched on for the print, whatever the chart state says.
            MainLegend.Enabled = true;
            // Disable images, (re)set maximum of two columns and boost font size
            foreach (var custom_item in MainLegend.CustomItems)
            {
                // An entry whose checkbox shows the unchecked image belongs to a hidden series and
                // is left out of the print.
                var isVisible = custom_item.Cells[0].Image != _imageUnchecked;
                if (!isVisible)
                {
                    custom_item.Enabled = false;
                }
                else
                {
                    custom_item.Cells[0].CellType = LegendCellType.Text;
                }
            }

            // The returned value is a height in percent of the chart; it is used as the legend's
            // maximum size and is also taken off the area heights.
            var needWidth = CalculateHorizontalSpaceNeededByPrintedLegend(MainLegend);
            MainLegend.Docking = LegendDocking.Bottom;
            MainLegend.MaxAutoSize = needWidth;
            // A large wrap threshold keeps every legend text on one line.
            MainLegend.TextWrapThreshold = 1000;
            if (UseLargeLabels)
            {
                MainLegend.Font = new Font(FontFamily.GenericSansSerif, 12);
            }

            var analogArea = _chart.ChartAreas[0];
            var digitalArea = _chart.ChartAreas[1];

            var visibleChannels = VisibleChannelTypes;

            // With both channel types shown, the areas divide the remaining height by the display
            // ratio: legend 20 and ratio 75 give an analog height of 0.75 × (100 − 3 − 20) = 57.75
            // and a digital height of 97 − 57.75 − 20 = 19.25, never below 0.
            if (visibleChannels == (SelectedChannelTypes.Analogue | SelectedChannelTypes.Digital))
            {
                var height = GetAnalogAreaHeight(_chart.Height, XAxisLabelHeight, needWidth, _chartState.DisplayArea, 0);
                analogArea.Position.Y = XAxisLabelHeight;
                analogArea.Position.Height = height;

                digitalArea.Position.Y = analogArea.Position.Y + analogArea.Position.Height;
                digitalArea.Position.Height = Math.Max(maxHeight - analogArea.Position.Height - needWidth, 0);
            }
            else
            {
                // Otherwise the analog area alone fills the space between the 3 percent top and
                // the legend.
                analogArea.Position.Height = maxHeight - needWidth;
                analogArea.Position.Y = XAxisLabelHeight;
            }

            // X labels are rebuilt for the new area sizes.
            GraphGeneratorHelper.CreateXAxisLabels(_chart, _measurementGroups, _chartState); // Redraw labels
        }

        /// <summary>
        /// Estimates the legend height in percent of the chart. The widest title plus 50 pixels
        /// gives the column width; chart width divided by it gives the column count (at least 2);
        /// the item count divided by that, rounded up, plus 3 gives the rows. Rows times line
        /// height become a percentage capped at 50. Example: width 800, widest title 150 → 200 px
        /// columns, 4 columns; 10 items → 3 + 3 = 6 rows; 14 px rows on a 400 px chart give 21
        /// percent.
        /// </summary>
        private float CalculateHorizontalSpaceNeededByPrintedLegend(Legend legend)
        {
            const double distance = 15 + 35; // imageWidth + imageDistance

            // Starting at 1 keeps the division below away from zero when the legend has no items.
            double charWidth = 1; // don't use 0

            foreach (var li in legend.CustomItems)
            {
                // Cell 2 holds the title text of a series legend item.
                var textSize = TextRenderer.MeasureText(li.Cells[2].Text, legend.Font);
                var width = textSize.Width + distance;

                if (charWidth < width)
                {
                    charWidth = width;
                }
            }

            // printedAvailableWidth / maxCharWidth = maximum amount of columns
            // example:
            //  printedAvailableWidth = 500
            //  charWidth = 49
            //  maximum amount of colums = 10
            var maximumNrOfColumns = (int)Math.Max((_chart.Width / charWidth), 2);

            var numberOfChannels = legend.CustomItems.Count;
            // Ceiling division: 10 items in 4 columns need 3 rows, 8 items exactly 2.
            var neededColumns = (numberOfChannels % maximumNrOfColumns == 0) ? numberOfChannels / maximumNrOfColumns : (numberOfChannels / maximumNrOfColumns) + 1;

            if (neededColumns > 0)
            {
                // Three extra rows are added whenever at least one row is needed.
                neededColumns += 3;
            }

            // Height of one text line in the legend font plus one pixel.
            var lineHeight = TextRenderer.MeasureText("Áy", legend.Font).Height + 1;
            double neededHeight = neededColumns * lineHeight;
            var neededWidth = (neededHeight / _chart.Height) * 100d; // percent of plot height

            return (float)Math.Min(neededWidth, 50d);
        }

        /// <summary>
        /// The value cursor legend is sized as 3 items per row, each row taking 4 percent of the
        /// chart height.
        /// </summary>
        private const int ValueCursorNumberOfColumns = 3;

        private const int ValueCursorLegendItemHeight = 4;

        /// <summary>
        /// Sizes the value cursor legend and divides the remaining height between the areas. A
        /// shown legend takes 4 percent per row of 3 items, kept between 10 and 65: 7 items give 3
        /// rows and 12 percent, while 2 items give 4, raised to 10. A hidden legend takes no
        /// height.
        /// </summary>
        private void SetChartLegend1Position(bool isLegendVisible)
        {
            if (_chart.ChartAreas.Count < 2)
            {
                return;
            }

            const float XAxisLabelHeight = 3f;
            const float maxHeight = 97f;

            float height = 0;

            if (isLegendVisible)
            {
                // calculate height of value cursor legend
                var numberOfChannels = _chart.Legends[(int)LegendTypeEnum.ValueCursor].CustomItems.Count;
                // Ceiling division of items by the 3 per row.
                var neededColumns = (numberOfChannels % ValueCursorNumberOfColumns == 0)
                                        ? numberOfChannels / ValueCursorNumberOfColumns
                                        : (numberOfChannels / ValueCursorNumberOfColumns) + 1;
                height = ValueCursorLegendItemHeight * neededColumns;
                height = Math.Max(height, Y_AXIS_ZOOM_PERCENT);
                height = Math.Min(height, 65);
                _chart.Legends[(int)LegendTypeEnum.ValueCursor].MaxAutoSize = height;
            }

            var analogArea = _chart.ChartAreas[0];
            var digitalArea = _chart.ChartAreas[1];

            var visibleChannels = VisibleChannelTypes;

            // Both areas are stacked only when both types are shown and the display ratio is under
            // 100. GetAnalogAreaHeight also removes the X label pixels: a 470 px chart with 47 px
            // labels loses 10 percent, so legend 12 and ratio 75 give 0.75 × (100 − 15 − 10) =
            // 56.25, leaving 97 − 56.25 − 12 = 28.75 for the digital area.
            if (visibleChannels == (SelectedChannelTypes.Analogue | SelectedChannelTypes.Digital) && _chartState.DisplayArea < 100)
            {
                var gap = XAxisLabelHeight;

                var analogAreaHeight = GetAnalogAreaHeight(_chart.Height, gap, height, _chartState.DisplayArea, X_AXIS_LABEL_HEIGHT_IN_PIXEL);
                analogArea.Position.Y = gap;
                analogArea.Position.Height = analogAreaHeight;

                digitalArea.Position.Y = analogArea.Position.Y + analogArea.Position.Height;
                digitalArea.Position.Height = maxHeight - analogArea.Position.Height - height;
            }
            else
            {
                // Otherwise the analog area takes all 97 percent below the top minus the legend.
                analogArea.Position.Height = maxHeight - height;
                analogArea.Position.Y = XAxisLabelHeight;
            }
        }

        /// <summary>
        /// Adds an Export context menu only when the process command line contains
        /// SpecialExportMenu=true; clicking it reports the visible X range through
        /// OnSpecialExportClicked.
        /// </summary>
        private void ActivateSpecialContextMenu()
        {
            var cmd = Environment.CommandLine;
            if (string.IsNullOrEmpty(cmd) || !cmd.Contains("SpecialExportMenu=true"))
            {
                return;
            }

            // The item is created hidden, then made visible and given its click handler by name.
            _chart.ContextMenu = new ContextMenu(new[]
                {
                    new MenuItem
                    {
                        Visible = false,
                        Enabled = true,
                        Name = "Export",
                        Text = "Export",
                        Tag = "xls"
                    }
                });
            _chart.ContextMenu.MenuItems["Export"].Visible = true;
            _chart.ContextMenu.MenuItems["Export"].Click += OnExportMenuClicked;
        }

        /// <summary>
        /// Converts the current X view limits of area 0 from OLE dates and passes them with the
        /// visualization key to the subscribers.
        /// </summary>
        private void OnExportMenuClicked(object sender, EventArgs e)
        {
            var start = DateTime.FromOADate(_chart.ChartAreas[0].AxisX.View.GetViewMinimum());
            var stop = DateTime.FromOADate(_chart.ChartAreas[0].AxisX.View.GetViewMaximum());

            // The delegate is copied before the null check, so a listener removed between check
            // and call cannot cause a null call.
            var temp = OnSpecialExportClicked;
            if (temp != null)
            {
                temp(this, new ChartContextMenuExportEventArgs(start, stop, ChartContextMenuExportEventArgs.ExportKeys.Visualization));
            }
        }

        /// <summary>
        /// <para>
        /// Highlights the region if the centered mouse position corresponds to any of the timestamps in
        /// <paramref name="timeStamps"/>.
        /// </para>
        /// 
        /// <b>Note:</b> The other member measurements will not be highlighted.
        /// </summary>
        /// <param name="timeStamps">The time point.</param>
        /// <param name="periods">Time spans when alarms/warnings occurred (activated state).</param>
        public void Highlight(IList<DateTime> timeStamps, IList<IPeriod> periods)
        {
            if (timeStamps == null)
            {
                throw new ArgumentNullException("timeStamps");
            }

            if (periods == null)
            {
                throw new ArgumentNullException("periods");
            }

            // Both areas are needed; without them nothing is removed or added.
            if (_chart.ChartAreas.Count < 2)
            {
                return;
            }

            var analogArea = _chart.ChartAreas[0];

            // Remove all existing strip lines first
            for (var i = analogArea.AxisX.StripLines.Count; i > 0; i--)
            {
                // Looping from the end lets RemoveAt drop entries without skipping the next one.
                // Only strip lines with the dummy title are removed; any other strip line on the X
                // axis stays.
                if (analogArea.AxisX.StripLines[i - 1].Title == DUMMY_STRIP_LINE_TITLE)
                {
                    analogArea.AxisX.StripLines.RemoveAt(i - 1);
                }
            }

            // Stop highlighting any timestamp if no graph is presented.
            if (double.IsNaN(analogArea.AxisX.Maximum) || double.IsNaN(analogArea.AxisX.Minimum))
            {
                return;
            }

            // Each timestamp becomes a transparent zero-width strip line in every virtual area
            // whose group period contains it, placed at the timestamp plus that area's shift. The
            // visible mark is painted later by DrawStripLines.
            foreach (var ts in timeStamps)
            {
                // Create a strip line in the middle of the visible range with a border
                foreach (var area in m_virtualChartAreas)
                {
                    var start = area.Period.StartTime;
                    var stop = area.Period.StopTime;

                    if ((start <= ts) && (ts <= stop))
                    {
                        var stripLine = new StripLine();
                        stripLine.BackColor = Color.Transparent;
                        stripLine.Title = DUMMY_STRIP_LINE_TITLE;
                        stripLine.TitleColor = Color.Transparent;
                        stripLine.IntervalOffsetType = DateTimeIntervalType.Seconds;
                        // The shift maps the group-local time onto the main timeline where all
                        // series are drawn.
                        var offset = ts + area.Shift;
                        stripLine.IntervalOffset = offset.ToOADate();
                        stripLine.StripWidthType = DateTimeIntervalType.Number;
                        stripLine.StripWidth = 0;
                        stripLine.BorderWidth = 5;
                        stripLine.BorderColor = Color.Transparent;
                        stripLine.BorderStyle = ChartDashStyle.Solid;

                        analogArea.AxisX.StripLines.Add(stripLine);

                        // Center current view to memberMeasurement.Timestamp
                        var visibleRange = (analogArea.AxisX.View.GetViewMaximum() - analogArea.AxisX.View.GetViewMinimum()) / 2;
                        // Scrolls so the mark is centered: the view start becomes the mark minus
                        // half the view width, so a mark at 10.5 with a view from 10.0 to 10.2
                        // moves the view to start at 10.4.
                        analogArea.AxisX.View.Scroll(stripLine.IntervalOffset - visibleRange);
                    }
                }
            }

            // A period gets a strip line only in areas whose group period contains all of it; the
            // line covers the period's length in seconds from the shifted start, and the view
            // scrolls so the period starts at the left edge.
            foreach (var period in periods)
            {
                // Create a strip line with a border
                foreach (var area in m_virtualChartAreas)
                {
                    var start = area.Period.StartTime;
                    var stop = area.Period.StopTime;

                    if ((start <= period.StartTime) && (period.StopTime <= stop))
                    {
                        var stripLine = new StripLine();
                        stripLine.BackColor = Color.Transparent;
                        stripLine.Title = DUMMY_STRIP_LINE_TITLE;
                        stripLine.TitleColor = Color.Transparent;
                        stripLine.IntervalOffsetType = DateTimeIntervalType.Seconds;
                        var offset = period.StartTime + area.Shift;
                        stripLine.IntervalOffset = offset.ToOADate();
                        stripLine.StripWidthType = DateTimeIntervalType.Seconds;
                        // Abs keeps the width positive if the period's duration is negative.
                        stripLine.StripWidth = Math.Abs(period.Duration.TotalSeconds);

                        analogArea.AxisX.StripLines.Add(stripLine);

                        // Scroll to begin of active event
                        analogArea.AxisX.View.Scroll(stripLine.IntervalOffset);
                    }
                }
            }

            // http://sourceforge.net/projects/mschart/forums/forum/271993/topic/4655817
            // It is the only way to proper repaint the chart!?
            ReloadDataPoints();
        }

        /// <summary>
        /// Sets the same chart type on every series, whatever is selected.
        /// </summary>
        public void ChangeDiagramType(SeriesChartType chartType)
        {
            // unrelated to selection
            foreach (var series in _chart.Series)
            {
                series.Type = chartType;
            }
        }

        /// <summary>
        /// Narrows the X window by a quarter of its width on each side: 0–100 becomes 25–75, 25–75
        /// becomes 37.5–62.5. With X and Y zoom the Y window loses 5 on each side while it stays
        /// open. Nothing changes once area 0 shows 200 ms or less. The zoom is applied and the
        /// points reloaded for the new view.
        /// </summary>
        public void ZoomIn()
        {
            if ((m_zoomPosition.RightZoomPosition - m_zoomPosition.LeftZoomPosition) < double.MinValue)
            {
                return;
            }

            // Don't allow zoom when scale is to small
            if (_chart.ChartAreas.Count > 0)
            {
                var mainArea = _chart.ChartAreas[0];
                var visiblePeriod = GraphGeneratorHelper.GetChartAreaVisiblePeriod(mainArea);

                // Visible period of area 0; at or below 200 ms no further zoom is allowed.
                if (visiblePeriod.Duration.TotalMilliseconds <= 200)
                {
                    return;
                }
            }

            var delta = (m_zoomPosition.RightZoomPosition - m_zoomPosition.LeftZoomPosition) / 4;

            // The X window changes only if its left edge stays below its right edge after the
            // step.
            if ((m_zoomPosition.LeftZoomPosition + delta) < (m_zoomPosition.RightZoomPosition - delta))
            {
                m_zoomPosition.LeftZoomPosition = m_zoomPosition.LeftZoomPosition + delta;
                m_zoomPosition.RightZoomPosition = m_zoomPosition.RightZoomPosition - delta;
            }

            if (_chartState.Zoom == ZoomDirectionType.XAxisAndYAxis)
            {
                if ((m_zoomPosition.LowerZoomPosition + 5) < (m_zoomPosition.UpperZoomPosition - 5))
                {
                    m_zoomPosition.LowerZoomPosition = m_zoomPosition.LowerZoomPosition + 5;
                    m_zoomPosition.UpperZoomPosition = m_zoomPosition.UpperZoomPosition - 5;
                }
            }

            ZoomChart();

            ReloadDataPoints();
        }

        /// <summary>
        /// Widens the X window by half its width on each side, clamped to 0 and 100: 37.5–62.5
        /// becomes 25–75, and 25–75 becomes 0–100. With X and Y zoom the Y window widens by 5 on
        /// each side, also clamped. The zoom is applied and the points reloaded.
        /// </summary>
        public void ZoomOut()
        {
            var delta = (m_zoomPosition.RightZoomPosition - m_zoomPosition.LeftZoomPosition) / 2;

            // Because of the rounding, a new left edge of 0.5 or less snaps to 0; on the right,
            // 99.5 or more snaps to 100.
            if (Math.Round(m_zoomPosition.LeftZoomPosition - delta) > 0)
            {
                m_zoomPosition.LeftZoomPosition = m_zoomPosition.LeftZoomPosition - delta;
            }
            else
            {
                m_zoomPosition.LeftZoomPosition = 0;
            }

            if (Math.Round(m_zoomPosition.RightZoomPosition + delta) < 100)
            {
                m_zoomPosition.RightZoomPosition = m_zoomPosition.RightZoomPosition + delta;
            }
            else
            {
                m_zoomPosition.RightZoomPosition = 100;
            }

            if (_chartState.Zoom == ZoomDirectionType.XAxisAndYAxis)
            {
                if ((m_zoomPosition.LowerZoomPosition - 5) > 0)
                {
                    m_zoomPosition.LowerZoomPosition = m_zoomPosition.LowerZoomPosition - 5;
                }
                else
                {
                    m_zoomPosition.LowerZoomPosition = 0;
                }

                if ((m_zoomPosition.UpperZoomPosition + 5) < 100)
                {
                    m_zoomPosition.UpperZoomPosition = m_zoomPosition.UpperZoomPosition + 5;
                }
                else
                {
                    m_zoomPosition.UpperZoomPosition = 100;
                }
            }

            ZoomChart();

            ReloadDataPoints();
        }

        /// <summary>
        /// Restores the full view: clears the X sub-axes, resets the X view and every Y sub-axis
        /// view, sets X2 to the X range and the zoom window to 0–100. These steps run only while
        /// the analog area is visible; the scroll bars are switched off and the points reloaded in
        /// any case.
        /// </summary>
        public void ResetZoom()
        {
            if (_chart.ChartAreas.Count == 0)
            {
                return;
            }

            var analogArea = _chart.ChartAreas[0];

            if (analogArea.Visible)
            {
                analogArea.AxisX.SubAxes.Clear();
                analogArea.AxisX.View.ZoomReset(0);
                analogArea.AxisX.View.ZoomReset(0);
                // X2 is kept at the same range as X, as ZoomChart also does.
                analogArea.AxisX2.Minimum = analogArea.AxisX.Minimum;
                analogArea.AxisX2.Maximum = analogArea.AxisX.Maximum;

                foreach (SubAxis axisY in analogArea.AxisY.SubAxes)
                {
                    axisY.View.ZoomReset(0);
                }

                foreach (SubAxis axisY in analogArea.AxisY2.SubAxes)
                {
                    axisY.View.ZoomReset(0);
                }

                m_zoomPosition.LeftZoomPosition = 0;
                m_zoomPosition.RightZoomPosition = 100;
                m_zoomPosition.LowerZoomPosition = 0;
                m_zoomPosition.UpperZoomPosition = 100;
            }

            analogArea.AxisX.ScrollBar.Enabled = false;
            analogArea.AxisY.ScrollBar.Enabled = false;

            ReloadDataPoints();
        }

        /// <summary>
        /// Toggles the value cursor: flips the cursor legend, re-lays out the areas for its height,
        /// and shows a 1-pixel cursor line on both areas or hides it with width 0. When it is
        /// switched off, the value and time cells of every cursor legend item are cleared.
        /// </summary>
        public void EnableValueCursor()
        {
            ValueCursorEnabled = !ValueCursorEnabled;

            // Layout runs before the area check, and that method handles the case of fewer than
            // two areas itself.
            SetChartLegend1Position(ValueCursorEnabled);

            if (_chart.ChartAreas.Count == 0)
            {
                return;
            }

            _chart.ChartAreas[0].CursorX.LineWidth = ValueCursorEnabled ? 1 : 0;
            _chart.ChartAreas[0].ReCalc();

            _chart.ChartAreas[1].CursorX.LineWidth = ValueCursorEnabled ? 1 : 0;
            _chart.ChartAreas[1].ReCalc();

            if (ValueCursorEnabled)
            {
                return;
            }

            foreach (LegendItem item in _chart.Legends[(int)LegendTypeEnum.ValueCursor].CustomItems)
            {
                item.Cells[2].Text = string.Empty;
                item.Cells[3].Text = string.Empty;
            }
        }

        /// <summary>
        /// The key must be a series name made by CreateChartSeries; other keys make the dictionary
        /// throw KeyNotFoundException.
        /// </summary>
        public IChannelSetUpState GetChannelSetUpState(string key)
        {
            return m_channelSetUpState[key];
        }

        /// <summary>
        /// Applies the chart state in a fixed order. First the area layout, because it moves
        /// digital series and their sub-axes between areas. Then zoom flags, legend and button
        /// notices, the event list, background and digital step height. Last the Y axes: one
        /// sub-axis per scale in multi-axis mode, otherwise only the digital sub-axes.
        /// </summary>
        public void ApplyChartSetUp()
        {
            SetDisplayArea();
            ApplyZoomSettingsToChartArea();
            IsMultiAxisYEnabled = _chartState.ShowMultiYAxis;
            DisableSeriesLegend(!_chartState.ShowLegend);
            DisableBottomButtons(_chartState.ShowBottomButtons);
            CreateSortedEventsList();
            ActiveBackground();
            // Step height runs before the Y axes are rebuilt, because it writes new digital limits
            // into the channel scales, which CreateIfNewSubAxisY then reads.
            ChangeStepHeight(_chartState.StepHeight);

            if (_chartState.ShowMultiYAxis)
            {
                ApplySettingsToYAxis();
            }
            else
            {
                DisableMultiYAxes();
                CreateDigitalChannelAxis();
            }
        }

        /// <summary>
        /// Chooses between one combined area and two stacked areas. With display ratio 100, or only
        /// one channel type shown, digital series and their sub-axes move into the analog area, the
        /// digital area is hidden and the analog plot sizes itself. Otherwise digital series move
        /// back, and the analog plot gets a fixed inner position whose side margins come from
        /// AdjustInnerPlotPositionWidth. The value cursor legend layout is refreshed at the end.
        /// </summary>
        public void SetDisplayArea()
        {
            if (_chart == null || _chart.ChartAreas.Count < 2)
            {
                return;
            }

            var analogChartArea = _chart.ChartAreas[0];
            var digitalChartArea = _chart.ChartAreas[1];

            // The top X axis and the plain Y labels are switched off; values are shown on the Y
            // sub-axes.
            analogChartArea.AxisX2.Enabled = AxisEnabled.False; // Disable x-axis top
            analogChartArea.AxisY.LabelStyle.Enabled = false;
            digitalChartArea.AxisY.LabelStyle.Enabled = false;

            // Grid style and width come from the chart state; the stored style value is cast
            // straight to the chart's dash style.
            analogChartArea.AxisX.MajorGrid.LineStyle = (ChartDashStyle)_chartState.GridLineStyle;
            analogChartArea.AxisX.MajorGrid.LineWidth = _chartState.GridPenWidth;
            digitalChartArea.AxisX.MajorGrid.LineStyle = (ChartDashStyle)_chartState.GridLineStyle;
            digitalChartArea.AxisX.MajorGrid.LineWidth = _chartState.GridPenWidth;
            GraphGeneratorHelper.CreateXAxisLabels(_chart, _measurementGroups, _chartState);

            var visibleChannels = VisibleChannelTypes;

            if (_chartState.DisplayArea == 100 || visibleChannels == SelectedChannelTypes.Analogue || visibleChannels == SelectedChannelTypes.Digital)           
            {
                analogChartArea.AxisX.ScrollBar.Enabled = true;
                analogChartArea.InnerPlotPosition.Auto = true;

                // Moving digital series into the analog area must happen before the digital area
                // is hidden, or they would stay in an invisible area.
                MoveDigitalChannels(digitalChartArea, analogChartArea);

                digitalChartArea.Visible = false;

                GraphGeneratorHelper.CreateXAxisLabels(_chart, _measurementGroups, _chartState); // Redraw labels
            }
            else
            {
                // With nothing shown there is nothing to move back.
                if (visibleChannels != SelectedChannelTypes.None)
                {
                    MoveDigitalChannels(analogChartArea, digitalChartArea);
                }

                analogChartArea.InnerPlotPosition.Auto = false;
                analogChartArea.InnerPlotPosition.Y = 0;
                analogChartArea.InnerPlotPosition.Height = 100;

                // Runs after the inner plot is set to fixed, because it ignores automatic inner
                // plots.
                AdjustInnerPlotPositionWidth();
                
                analogChartArea.AxisX.ScrollBar.Enabled = false;
                // In the stacked layout the analog area's custom X labels are removed.
                analogChartArea.AxisX.CustomLabels.Clear();

                digitalChartArea.Visible = true;
            }

            SetChartLegend1Position(ValueCursorEnabled);
        }

        /// <summary>
        /// <para>
        /// Gets the left and right space needed by the axes to prevent that the values on the axes break over the 
        /// chart border.
        /// </para>
        /// 
        /// <b>Note:</b> The GDI+ measurements of strings and drawing output is not always the same. It has to be
        /// tested if this function produces valid values in all cases.
        /// </summary>
        /// <remarks>
        /// This algorithm can be optimized by calculating the longest string for the axis
        /// format instead of using the axis minimum and maximum.
        /// </remarks>
        private void AdjustInnerPlotPositionWidth()
        {
            // Sets the fixed inner plot of area 0 so that the labels of all Y sub-axes on both
            // sides fit inside the area.
            if ((_chart == null) || (_chart.ChartAreas.Count < 1))
            {
                return;
            }

            var chartArea = _chart.ChartAreas[0];

            // Only a fixed inner plot is changed; an automatic one is sized by the control.
            if (chartArea.InnerPlotPosition.Auto)
            {
                return;
            }

            const double MAX_SPACE_PERCENT_FOR_EACH_AXIS_Y = 30;

            // Chart width in pixels, at least 100.
            var rightMostBound = Math.Max(_chart.Width, 100);

            var leftAxes = GetRequiredSpaceForAxes(chartArea.AxisY);
            var rightAxes = GetRequiredSpaceForAxes(chartArea.AxisY2);

            // Each side gets its axes' pixel need as a percentage of the width, at most 30: width
            // 1000 with 120 px on the left and 54 px on the right gives X 12 and width 82.6.
            var leftPercent = Math.Min((leftAxes / rightMostBound) * 100, MAX_SPACE_PERCENT_FOR_EACH_AXIS_Y);
            var rightPercent = Math.Min((rightAxes / rightMostBound) * 100, MAX_SPACE_PERCENT_FOR_EACH_AXIS_Y);
            var middlePercent = 100 - leftPercent - rightPercent;

            chartArea.InnerPlotPosition.X = (float)leftPercent;
            chartArea.InnerPlotPosition.Width = (float)middlePercent;
        }

        /// <summary>
        /// Gets the required space for the axes.
        /// </summary>
        /// <param name="axisY">The axis Y.</param>
        /// <returns>The space (positive value) in unit <b>pixel</b>.</returns>
        private double GetRequiredSpaceForAxes(Axis axisY)
        {
            var requiredSpace = 0d;
            const double LABEL_DISTANCE = 1.2;
            var pixelPerPercent = _chart.Width / 100d;

            // For each enabled sub-axis: its location offset (a percentage of the width) in
            // pixels, plus the wider of its formatted view minimum and maximum, plus 1.2 percent
            // of the width. At width 1000 one percent is 10 px, so offset 0 with labels 30 and 42
            // px wide needs 42 + 12 = 54 px.
            foreach (SubAxis subAxis in axisY.SubAxes)
            {
                if (subAxis.Enabled != AxisEnabled.True)
                {
                    continue;
                }

                var required = (double)subAxis.LocationOffset * pixelPerPercent;
                double maxSize = 0;
                double minSize = 0;

                // A NaN view limit adds no label width.
                var endValue = subAxis.View.GetViewMaximum();
                if (!double.IsNaN(endValue))
                {
                    // produce the same output than the control (int.ToString and double.ToString),
                    // apply format string if one was configured
                    var output = endValue.ToString(subAxis.LabelStyle.Format);

                    // workaround: https://support.microsoft.com/en-us/kb/947759
                    var size = TextRenderer.MeasureText(output, subAxis.LabelStyle.Font);

                    maxSize = size.Width;
                }

                var startValue = subAxis.View.GetViewMinimum();
                if (!double.IsNaN(startValue))
                {
                    // produce the same output than the control (int.ToString and double.ToString),
                    // apply format string if one was configured
                    var output = startValue.ToString(subAxis.LabelStyle.Format);

                    // workaround: https://support.microsoft.com/en-us/kb/947759
                    var size = TextRenderer.MeasureText(output, subAxis.LabelStyle.Font);

                    minSize = size.Width;
                }

                required += Math.Max(maxSize, minSize);
                required += LABEL_DISTANCE * pixelPerPercent;
                requiredSpace += required;
            }

            return requiredSpace;
        }

        /// <summary>
        /// Tints every area with a fixed gradient end color when the background is on and at least
        /// one channel is visible; otherwise sets Color.Empty.
        /// </summary>
        public void ActiveBackground()
        {
            if (_chart.ChartAreas.Count == 0)
            {
                return;
            }
            bool isAnyChannelVisible = false;

            // Iterate over ChannelSetUpState instead of _chart.Series
            foreach (var channelSetUpState in m_channelSetUpState.Values)
            {
                // Channel setup states are checked here instead of series, and one visible channel
                // is enough.
                if (channelSetUpState.Visible)
                {
                    isAnyChannelVisible = true;
                    break;
                }
            }

            var backColor = isAnyChannelVisible && _chartState.BackgroundActivated
                ? Color.FromArgb(182, 214, 255)
                : Color.Empty;
            
            foreach (var chartArea in _chart.ChartAreas)
            {
                chartArea.BackGradientEndColor = backColor;
            }
        }

        /// <summary>
        /// Removes every Y sub-axis from each area and links all series back to the primary Y axis.
        /// </summary>
        private void DisableMultiYAxes()
        {
            foreach (var area in _chart.ChartAreas)
            {
                DisableMultiYAxes(area, true);
            }
        }

        /// <summary>
        /// Series are moved back to the primary axis, sub-axes cleared and the scale map emptied
        /// only for visible areas; ReCalc runs in any case. Once _axes is empty, the next
        /// CreateIfNewSubAxisY builds new sub-axes.
        /// </summary>
        private void DisableMultiYAxes(ChartArea chartArea, bool enableAxisYMajorGrid)
        {
            if (chartArea == null)
            {
                throw new ArgumentNullException("chartArea");
            }

            if (chartArea.Visible)
            {
                // REMOVE all extra axies
                foreach (var series in _chart.Series)
                {
                    series.YSubAxisName = string.Empty;
                    series.YAxisType = AxisType.Primary;
                }

                chartArea.AxisY.SubAxes.Clear();
                chartArea.AxisY2.SubAxes.Clear();
                _axes.Clear();

                GraphGeneratorHelper.EnableAxisYMajorGrid(chartArea, enableAxisYMajorGrid);
            }
            chartArea.ReCalc();
        }

        /// <summary>
        /// Only tells listeners the requested legend visibility; the legend itself is not changed
        /// here.
        /// </summary>
        private void DisableSeriesLegend(bool isDisable)
        {
            var temp = ShowChartLegendChanged;
            if (temp != null)
            {
                temp(this, new ShowChartLegendChangedEventArgs(!isDisable));
            }
        }

        /// <summary>
        /// Only tells listeners the requested button visibility.
        /// </summary>
        private void DisableBottomButtons(bool buttonsVisible)
        {
            var temp = ChartButtonsChanged;
            if (temp != null)
            {
                temp(this, new ShowChartButtonsChangedEventArgs(buttonsVisible));
            }
        }

        /// <summary>
        /// Copies the selected series' formatting to each series whose formatting compares equal to
        /// it with the != operator, then restores the series order.
        /// </summary>
        public void ApplyChannelFormatting(Series selectedSeries)
        {
            if (selectedSeries == null)
            {
                throw new ArgumentNullException("selectedSeries");
            }

            // Throws KeyNotFoundException for a series this chart did not create.
            var selectedChannel = m_channelSetUpState[selectedSeries.Name];
            var channelFormatting = selectedChannel.Formatting;

            foreach (var series in _chart.Series)
            {
                if (m_channelSetUpState[series.Name].Formatting != channelFormatting)
                {
                    continue;
                }

                GraphGeneratorHelper.ApplyChannelFormatting(series, channelFormatting);
            }

            ResetSeriesOrder();
        }

        /// <summary>
        /// Applies each series' own formatting again and restores the series order.
        /// </summary>
        public void ApplyChannelFormatting()
        {
            foreach (var series in _chart.Series)
            {
                var channelFormatting = m_channelSetUpState[series.Name].Formatting;
                GraphGeneratorHelper.ApplyChannelFormatting(series, channelFormatting);
            }

            ResetSeriesOrder();
        }

        /// <summary>
        /// Rebuilds the Y sub-axes for multi-axis mode. Series are visited sorted by legend text
        /// plus name. For each one the sub-axis of its scale is created or reused, digital state
        /// texts become custom labels, the axis is placed left or right, then scaling, zoom, log
        /// mode, interval and help lines are applied. At the end Y grids in the digital area are
        /// switched off and sub-axes with no visible series are disabled.
        /// </summary>
        public void ApplySettingsToYAxis()
        {
            DisableMultiYAxes();

            // Clear all dynamic costum labels
            foreach (var subAxis in _axes.Values)
            {
                subAxis.CustomLabels.Clear();
            }

            var sortedList = new SortedList<string, Series>();
            foreach (var series in _chart.Series)
            {
                // Appending the unique series name keeps the sort keys distinct when legend texts
                // repeat.
                sortedList.Add(series.LegendText + series.Name, series);
            }

            foreach (var series in sortedList.Values)
            {
                var axisKey = m_channelSetUpState[series.Name].Scale;
                var channelFormatting = m_channelSetUpState[series.Name].Formatting;

                // The series' current area, which SetDisplayArea may have changed, receives the
                // sub-axis.
                var chartArea = _chart.ChartAreas[series.ChartArea];

                var subAxisY = CreateIfNewSubAxisY(
                    chartArea, axisKey.MeasurementUnit, channelFormatting.Color, axisKey, channelFormatting.DataType);

                #region ExtraSection for digital channels

                var strHeightValue = series.GetAttribute(DIGITAL_SERIES_HEIGHT_VALUE);
                var strLowValue = series.GetAttribute(DIGITAL_SERIES_LOW_VALUE);

                var strHighText = series.GetAttribute(DIGITAL_SERIES_HIGH_TEXT);
                var strLowText = series.GetAttribute(DIGITAL_SERIES_LOW_TEXT);

                // This section runs only when all four digital attributes are present on the
                // series.
                if (strHeightValue != null && strLowValue != null && strHighText != null && strLowText != null)
                {
                    var hasHighCustomLabel = false;
                    var hasLowCustomLabel = false;
                    // A label with the same value and text is not added twice, because several
                    // series can share this sub-axis.
                    foreach (var clabel in subAxisY.CustomLabels)
                    {
                        if (clabel.From == double.Parse(strHeightValue) && clabel.Text == strHighText)
                        {
                            hasHighCustomLabel = true;
                        }

                        if (clabel.From == double.Parse(strLowValue) && clabel.Text == strLowText)
                        {
                            hasLowCustomLabel = true;
                        }
                    }

                    if (!hasHighCustomLabel)
                    {
                        // Insert text instead of bool value
                        var idx = subAxisY.CustomLabels.Add(double.Parse(strHeightValue) - 1, double.Parse(strHeightValue) + 1, strHighText);
                        // Each label spans the value ±1, so the state text appears at the trace
                        // height, colored like its series.
                        subAxisY.CustomLabels[idx].TextColor = series.Color;
                    }

                    if (!hasLowCustomLabel)
                    {
                        // Insert text instead of bool value
                        var idx = subAxisY.CustomLabels.Add(double.Parse(strLowValue) - 1, double.Parse(strLowValue) + 1, strLowText);
                        subAxisY.CustomLabels[idx].TextColor = series.Color;
                    }
                }
                #endregion
                
                    // Yaxis2 moves the sub-axis under the primary Y axis, with offset 1 when its
                    // old parent has no sub-axes left. RightSide moves it under Y2 with offset 0.
                    // LeftSide keeps the place chosen by CreateIfNewSubAxisY.
                    if (axisKey.YAxisType != YAxisType.LeftSide)
                    {
                        if (axisKey.YAxisType == YAxisType.Yaxis2)
                        {
                            subAxisY.ParentAxis.SubAxes.Remove(subAxisY);
                            if (((subAxisY.ParentAxis == null) || (subAxisY.ParentAxis.SubAxes == null))
                                || (subAxisY.ParentAxis.SubAxes.Count == 0))
                            {
                                subAxisY.LocationOffset = 1;
                            }
                            chartArea.AxisY.SubAxes.Add(subAxisY);
                        }

                        if (axisKey.YAxisType == YAxisType.RightSide)
                        {
                            subAxisY.LocationOffset = 0;
                            subAxisY.ParentAxis.SubAxes.Remove(subAxisY);
                            chartArea.AxisY2.SubAxes.Add(subAxisY);
                        }
                    }

                // The series is linked to the sub-axis by name and to primary or secondary Y
                // depending on where the sub-axis ended up.
                series.YSubAxisName = subAxisY.Name;
                series.YAxisType = subAxisY.Type == AxisName.Y ? AxisType.Primary : AxisType.Secondary;

                // An inverted scale reverses the sub-axis and plots the series against the
                // secondary X axis.
                subAxisY.Reverse = axisKey.ScaleInverted;
                series.XAxisType = axisKey.ScaleInverted ? AxisType.Secondary : AxisType.Primary;
                subAxisY.Margin = !axisKey.ScaleYAxisToMaxValue; // Margin exactly the other way round!

                // Auto scale computes the limits from the data here; scale-to-max without auto
                // scale leaves the limits as they are; otherwise the fixed minimum and maximum of
                // the scale are used.
                if (axisKey.ScaleYAxisToMaxValue || axisKey.AutoScale)
                {
                    if (axisKey.AutoScale)
                    {
                        AdjustAxisScalesForConstantValues(series, axisKey, subAxisY);
                    }
                }
                else
                {
                    subAxisY.Minimum = axisKey.Minimum;
                    subAxisY.Maximum = axisKey.Maximum;
                }

                // With X and Y zoom and a Y window other than 0–100, the sub-axis view is zoomed
                // to that window: limits 0 to 50 with window 20–60 give a view of 10 to 30.
                if (_chartState.Zoom == ZoomDirectionType.XAxisAndYAxis)
                {
                    if (m_zoomPosition.LowerZoomPosition != 0 || m_zoomPosition.UpperZoomPosition != 100)
                    {
                        var minimumValue = subAxisY.Minimum;
                        var maximumValue = subAxisY.Maximum;

                        var zoomMinimum = minimumValue + ((maximumValue - minimumValue) * m_zoomPosition.LowerZoomPosition / 100);
                        var zoomMaximum = minimumValue + ((maximumValue - minimumValue) * m_zoomPosition.UpperZoomPosition / 100);
                        subAxisY.View.Zoom(zoomMinimum, zoomMaximum);
                    }
                }

                // Adjust scale
                var scale = subAxisY.Maximum - subAxisY.Minimum;

                // Label format follows the sub-axis limits and whether exponent notation is
                // allowed.
                subAxisY.LabelStyle.Format = GraphGeneratorHelper.LabelStyleFormatString(subAxisY, axisKey.IsExponentialYAxisLabelAllowed);

                // For visible non-digital series with automatic scaling, a range wider than 5 that
                // is not zoomed is handed back to the control by setting NaN limits: 0..50 becomes
                // automatic, while 0..4 keeps the computed limits.
                if (series.Enabled && axisKey.ChannelDataType != ChannelDataType.Digital)
                {
                    if (axisKey.ScaleYAxisToMaxValue || axisKey.AutoScale)
                    {
                        if (scale > 5 && !subAxisY.View.IsZoomed)
                        {
                            subAxisY.Minimum = double.NaN;
                            subAxisY.Maximum = double.NaN;
                        }
                    }
                }

                // Set logarithmic scale for Y-Axis
                if (axisKey.LogarithmicScale)
                {
                    // must not be zero or smaller
                    if (double.IsNaN(subAxisY.Minimum))
                    {
                        subAxisY.Minimum = 0.1;
                    }
                    else if (subAxisY.Minimum <= 0)
                    {
                        subAxisY.Minimum = 0.1;
                    }

                    // A logarithmic axis needs a positive minimum, so a NaN or non-positive
                    // minimum was set to 0.1 above.
                    subAxisY.Logarithmic = true;

                    // Adjust values to min. 0.1
                    var dataPointCollection = series.Points;

                    // Points at or below 0 are raised to 0.1 in place; the next ReloadDataPoints
                    // clears the series and loads the original values again.
                    foreach (var dataPoint in dataPointCollection)
                    {
                        if (dataPoint.YValues[0] <= 0)
                        {
                            dataPoint.YValues[0] = Math.Max(dataPoint.YValues[0], 0.1);
                        }
                    }
                }
                else
                {
                    subAxisY.Logarithmic = false;
                }

                // Automatic spacing, or a spacing of 0 or less, leaves the interval to the
                // control.
                if (axisKey.ScaleSpacingAutomaticGeneration || (axisKey.ScaleSpacing <= 0))
                {
                    subAxisY.Interval = double.NaN;
                }
                else
                {
                    subAxisY.Interval = axisKey.ScaleSpacing;
                }

                #region Help Line

                // Up to three help lines are added as zero-width strip lines on the sub-axis at
                // the configured values.
                if (axisKey.IsHelpLineAvailable)
                {
                    if (axisKey.IsHelpLineOneAvailable)
                    {
                        subAxisY.StripLines.Add(CreateHelpLine(series.Color, axisKey.MeasurementUnit, axisKey.HelpLineOne));
                    }

                    if (axisKey.IsHelpLineTwoAvailable)
                    {
                        subAxisY.StripLines.Add(CreateHelpLine(series.Color, axisKey.MeasurementUnit, axisKey.HelpLineTwo));
                    }

                    if (axisKey.IsHelpLineThreeAvailable)
                    {
                        subAxisY.StripLines.Add(CreateHelpLine(series.Color, axisKey.MeasurementUnit, axisKey.HelpLineThree));
                    }
                }
                #endregion  
            }

            // With two areas, Y grids of area 0, of the digital area and of all digital sub-axes
            // are switched off after the loop.
            if (_chart.ChartAreas.Count > 1)
            {
                // Overwrite stuff in digital area
                var chartArea = _chart.ChartAreas[0];
                chartArea.ReCalc();
                GraphGeneratorHelper.EnableAxisYMajorGrid(chartArea, false);

                var digitalArea = _chart.ChartAreas[1];
                GraphGeneratorHelper.EnableAxisYMajorGrid(digitalArea, false);

                foreach (var axisY in digitalArea.AxisY.SubAxes)
                {
                    axisY.MajorGrid.Enabled = false;
                    axisY.MinorGrid.Enabled = false;
                }

                foreach (var axisY in digitalArea.AxisY2.SubAxes)
                {
                    axisY.MajorGrid.Enabled = false;
                    axisY.MinorGrid.Enabled = false;
                }
            }

            // Sub-axes with no visible series are disabled last, after every series has its axis.
            DisableUselessSubAxesY();
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Does nothing until CreateChart has set a main period. After that it recomputes the fixed
        /// plot margins for the new width and, if requested, repeats the print legend layout.
        /// </summary>
        private void OnSizeChanged(object sender, EventArgs e)
        {
            if (_mainAreaPeriod == null)
            {
                return;
            }

            AdjustInnerPlotPositionWidth();

            if (_showLegendOnBottomForPrint)
            {
                ShowLegendOnBottomForPrinting();
            }
        }

        /// <summary>
        /// Runs after each chart element is painted; only chart areas are handled. Unit captions
        /// are drawn for the area being painted, while highlight lines and event markers are drawn
        /// across both areas on every area call. Any exception is discarded so that painting goes
        /// on.
        /// </summary>
        private void OnPostPaint(object sender, ChartPaintEventArgs e)
        {
            if (_chart.ChartAreas.Count == 0)
            {
                return;
            }

            try
            {
                if (sender is ChartArea)
                {
                    var mainArea = _chart.ChartAreas[0];
                    var digitalArea = _chart.ChartAreas[1];

                    if (sender == mainArea)
                    {
                        GraphGeneratorHelper.DrawYSubAxisUnitStrings(e.ChartGraphics, mainArea);
                        GraphGeneratorHelper.DrawY2SubAxisUnitStrings(e.ChartGraphics, mainArea);
                    }

                    // The digital area draws captions only for its left-side sub-axes.
                    if (sender == digitalArea)
                    {
                        GraphGeneratorHelper.DrawYSubAxisUnitStrings(e.ChartGraphics, digitalArea);                        
                    }

                    DrawStripLines(e.ChartGraphics, mainArea, digitalArea);
                    DrawEvents(e.ChartGraphics, mainArea, digitalArea);
                }
            }
            catch (Exception)
            {
                // Discard, it is only nice to have!
            }
        }

        /// <summary>
        /// Fills the value cursor legend from the mouse position. Returns unless the cursor is on,
        /// data exists and the mouse is inside area 0's plot. The X pixel becomes a time, is
        /// shifted into each group's own timeline, and the data manager returns the nearest value
        /// for each shown column. Finally the cursor line is moved to the mouse.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!ValueCursorEnabled)
            {
                return;
            }

            if (_chart.ChartAreas.Count == 0)
            {
                return;
            }

            if (m_dataManager2 == null)
            {
                return;
            }

            var chartArea = _chart.ChartAreas[0];
            var plottingAreaRectangle = GraphGeneratorHelper.GetPlottingAreaRectangle(chartArea);

            if ((e.X < plottingAreaRectangle.X) || (plottingAreaRectangle.Right < e.X))
            {
                return;
            }

            if ((e.Y < plottingAreaRectangle.Y) || (plottingAreaRectangle.Bottom < e.Y))
            {
                return;
            }

            // Pixel to OLE date on the X axis; NaN means the axis cannot map the position.
            var oaDate = chartArea.AxisX.PixelPositionToValue(e.X);

            if (double.IsNaN(oaDate))
            {
                return;
            }

            var timeStamp = DateTime.FromOADate(oaDate);

            // Increases by one per legend item; it relies on CreateChartSeries having added the
            // cursor legend items in this same channel and column order.
            var legendIndex = 0;
            for (var groupNo = 0; groupNo < _measurementGroups.Count; groupNo++)
            {
                var group = _measurementGroups[groupNo];
                var virtualChart = m_virtualChartAreas[groupNo];
                // A group starting 24 hours before the main period has shift +24 h, so its value
                // is looked up 24 hours before the cursor time.
                var targetTimeStamp = timeStamp - virtualChart.Shift;

                foreach (var combined in group.ChannelList)
                {
                    // Analog and digital channels have one series each and use the plain value
                    // column.
                    if ((combined.DataType == ChannelDataType.Analog) || (combined.DataType == ChannelDataType.Digital))
                    {
                        var legendValue = m_dataManager2.SearchNearestCellValue(combined, ColumnType.None, targetTimeStamp);
                        UpdateValueCursorLegendItem(legendIndex++, legendValue);
                        continue;
                    }

                    // Status and counter channels have one series per selected column, in the
                    // order min, max, average, counter.
                    if ((combined.DataType != ChannelDataType.Status) && (combined.DataType != ChannelDataType.Counter))
                    {
                        continue;
                    }

                    if (combined.IsMinSelected)
                    {
                        var legendValue = m_dataManager2.SearchNearestCellValue(combined, ColumnType.Min, targetTimeStamp);
                        UpdateValueCursorLegendItem(legendIndex++, legendValue);
                    }

                    if (combined.IsMaxSelected)
                    {
                        var legendValue = m_dataManager2.SearchNearestCellValue(combined, ColumnType.Max, targetTimeStamp);
                        UpdateValueCursorLegendItem(legendIndex++, legendValue);
                    }

                    if (combined.IsAverageSelected)
                    {
                        var legendValue = m_dataManager2.SearchNearestCellValue(combined, ColumnType.Average, targetTimeStamp);
                        UpdateValueCursorLegendItem(legendIndex++, legendValue);
                    }

                    if (combined.IsCounterSelected)
                    {
                        var legendValue = m_dataManager2.SearchNearestCellValue(combined, ColumnType.Counter, targetTimeStamp);
                        UpdateValueCursorLegendItem(legendIndex++, legendValue);
                    }
                }
            }

            // The cursor line is placed at the mouse pixel without selecting a range.
            _chart.ChartAreas[0].CursorX.SetCursorPixelPosition(e.Location, false);
            _chart.ChartAreas[0].ReCalc();
        }

        /// <summary>
        /// Scrolls the X view of area 0 with the arrow, page and home/end keys, only while its
        /// scroll bar is visible, then reloads the points for the new view.
        /// </summary>
        private void OnChartKeyDown(object sender, KeyEventArgs e)
        {
            if (_chart.ChartAreas.Count == 0)
            {
                return;
            }

            // only for scollbar and zoom configured
            if (!_chart.ChartAreas[0].AxisX.ScrollBar.IsVisible())
            {
                return;
            }

            // only for scollbar and zoom configured
            if (e.KeyCode == Keys.Right)
            {
                _chart.ChartAreas[0].AxisX.View.Scroll(ScrollType.SmallIncrement);
            }
            else if (e.KeyCode == Keys.Left)
            {
                _chart.ChartAreas[0].AxisX.View.Scroll(ScrollType.SmallDecrement);
            }
            else if (e.KeyCode == Keys.Next)
            {
                _chart.ChartAreas[0].AxisX.View.Scroll(ScrollType.LargeIncrement);
            }
            else if (e.KeyCode == Keys.Prior)
            {
                _chart.ChartAreas[0].AxisX.View.Scroll(ScrollType.LargeDecrement);
            }
            else if (e.KeyCode == Keys.Home)
            {
                _chart.ChartAreas[0].AxisX.View.Scroll(ScrollType.First);
            }
            else if (e.KeyCode == Keys.End)
            {
                _chart.ChartAreas[0].AxisX.View.Scroll(ScrollType.Last);
            }

            ReloadDataPoints();
        }

        /// <summary>
        /// Takes focus so that the chart receives the key presses handled by OnChartKeyDown.
        /// </summary>
        private void OnChartClick(object sender, EventArgs e)
        {
            _chart.Focus();
        }

        /// <summary>
        /// Remembers the latest valid X cursor position.
        /// </summary>
        private void OnChartCursorPositionChanging(object sender, CursorEventArgs e)
        {
            if (double.IsNaN(e.NewPosition))
            {
                return;
            }

            if (e.Axis.Type == AxisName.X)
            {
                m_valueCursorPosition = e.NewPosition;
            }
        }

        /// <summary>
        /// Reports the cursor time: the new position while the value cursor is on, otherwise the
        /// position stored during the change.
        /// </summary>
        private void OnChartCursorPositionChanged(object sender, CursorEventArgs e)
        {
            if (double.IsNaN(m_valueCursorPosition))
            {
                return;
            }

            if (e.Axis.Type == AxisName.X)
            {
                var position = ValueCursorEnabled ? e.NewPosition : m_valueCursorPosition;

                if (!double.IsNaN(position))
                {
                    var timestamp = DateTime.FromOADate(position);
                    RaiseValueCursorChangedEvent(timestamp);
                }
            }
        }

        /// <summary>
        /// Handles only the zoom-reset button of the axis named "X axis": resets the zoom, marks
        /// the click as handled and raises ChartAxisViewChanged with position 0.
        /// </summary>
        private void OnChartAxisScrollBarClicked(object sender, ScrollBarEventArgs e)
        {
            if ((e.Axis.Name == "X axis") && (e.ButtonType == ScrollBarButtonType.ZoomReset))
            {
                ResetZoom();
                e.Handled = true;

                if (ChartAxisViewChanged != null)
                {
                    ChartAxisViewChanged(sender, new ViewEventArgs(e.Axis, 0));
                }
            }
        }

        private void OnChartResize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Rebuilds the event map whenever the event manager adds a binding.
        /// </summary>
        private void OnEventsListChanged(object sender, DeviceEventBindingEventArgs args)
        {
            CreateSortedEventsList();
        }

        /// <summary>
        /// Clears the X sub-axes before a new X view takes effect, as ZoomChart also does.
        /// </summary>
        private void OnChartAxisViewChanging(object sender, ViewEventArgs e)
        {
            if (e.Axis.Type == AxisName.X)
            {
                e.Axis.SubAxes.Clear();
            }
        }

        /// <summary>
        /// Handles a valid X view change by reloading the points for the new range, enabling the
        /// scroll bar, setting X2 to the same range and passing the event on. A Y change with X and
        /// Y zoom becomes a new percent window that is applied again. A change without a valid
        /// position only marks the area as scrolled, for OnChartMouseUp.
        /// </summary>
        private void OnChartAxisViewChanged(object sender, ViewEventArgs e)
        {
            if (!double.IsNaN(e.NewSize) && !double.IsNaN(e.NewPosition))
            {
                if (e.Axis.Type == AxisName.X)
                {
                    // Main X-Axis was changed!

                    var start = DateTime.FromOADate(e.NewPosition);
                    var end = DateTime.FromOADate(e.NewPosition + e.NewSize);

                    e.Axis.ScrollBar.Enabled = true;

                    // Only the new range is loaded, at a resolution that matches the plot width.
                    ReloadDataPoints(new Period(start, end));

                    // Synchronize X2-Axis
                    if (_chart.ChartAreas.Count > 0)
                    {
                        var chartArea = _chart.ChartAreas[0];
                        chartArea.AxisX2.Minimum = e.NewPosition;
                        chartArea.AxisX2.Maximum = e.NewPosition + e.NewSize;
                    }

                    if (ChartAxisViewChanged != null)
                    {
                        ChartAxisViewChanged(sender, e);
                    }
                }

                if (_chartState.Zoom == ZoomDirectionType.XAxisAndYAxis)
                {
                    if ((e.Axis.Type == AxisName.Y) || (e.Axis.Type == AxisName.Y2))
                    {
                        // Translate the new Y view into zoom positions in percent of the full axis range
                        var range = e.Axis.Maximum - e.Axis.Minimum;
                        var onePercent = range / 100;
                        var zoomMinimum = e.Axis.Minimum + (onePercent * m_zoomPosition.LowerZoomPosition);
                        var zoomMaximum = e.Axis.Minimum + (onePercent * m_zoomPosition.UpperZoomPosition);
                        // Turns the new view into percent of the full axis. With axis 0..100 and
                        // window 0–100 the factor is 1, so a view at 20 of size 30 becomes window
                        // 20–50. With window 20–70 the factor is 2, so a view at 10 of size 20
                        // becomes 25–35.
                        var factor = range / (zoomMaximum - zoomMinimum);
                        var inverseFactor = 1 / factor;
                        var newMinimum = ((zoomMinimum * factor) - e.Axis.Minimum + e.NewPosition) * inverseFactor;
                        var newSize = e.NewSize * inverseFactor;
                        var percentFactor = 100 / range;
                        var lower = percentFactor * (newMinimum - e.Axis.Minimum);
                        var upper = (percentFactor * newSize) + lower;

                        // The new window is clamped to 0–100 before the zoom is applied again.
                        m_zoomPosition.LowerZoomPosition = Math.Max(lower, 0);
                        m_zoomPosition.UpperZoomPosition = Math.Min(upper, 100);

                        ZoomChart();
                        GraphGeneratorHelper.CreateXAxisLabels(_chart, _measurementGroups, _chartState);
                    }
                }
            }
            else
            {
                // Invalid view values mark the area as scrolled; the reload happens on mouse-up.
                m_areaWasScrolled = true;
            }
        }

        /// <summary>
        /// A scroll that ended without a valid view is reloaded once the left button is released.
        /// </summary>
        private void OnChartMouseUp(object sender, MouseEventArgs e)
        {
            // after moving the view the display has to be reloaded
            if (e.Button == MouseButtons.Left && m_areaWasScrolled) // Left mouse button
            {
                ReloadDataPoints();
                m_areaWasScrolled = false;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// In single-axis mode, gives each digital series a sub-axis (shared per scale) with its
        /// state texts as custom labels and the configured side, then switches off every Y grid in
        /// area 1. Non-digital series stay on the primary Y axis set by DisableMultiYAxes.
        /// </summary>
        private void CreateDigitalChannelAxis()
        {
            foreach (var series in _chart.Series)
            {
                var chartType = (ChannelDataType)Enum.Parse(typeof(ChannelDataType), series.GetAttribute("ChannelDataType"));

                if (chartType != ChannelDataType.Digital)
                {
                    continue;
                }

                var axisKey = m_channelSetUpState[series.Name].Scale;
                var channelFormatting = m_channelSetUpState[series.Name].Formatting;

                var chartArea = _chart.ChartAreas[series.ChartArea];

                // The series' current area receives the sub-axis, which after SetDisplayArea may
                // be the analog one.
                var subAxisY = CreateIfNewSubAxisY(chartArea, axisKey.MeasurementUnit, channelFormatting.Color, axisKey, channelFormatting.DataType);

                #region ExtraSection for digital channels

                var strHeightValue = chartType == ChannelDataType.Digital ? series.GetAttribute(DIGITAL_SERIES_HEIGHT_VALUE) : string.Empty;
                var strLowValue = chartType == ChannelDataType.Digital ? series.GetAttribute(DIGITAL_SERIES_LOW_VALUE) : string.Empty;

                var strHighText = chartType == ChannelDataType.Digital ? series.GetAttribute(DIGITAL_SERIES_HIGH_TEXT) : string.Empty;
                var strLowText = chartType == ChannelDataType.Digital ? series.GetAttribute(DIGITAL_SERIES_LOW_TEXT) : string.Empty;

                if (strHeightValue != null && strLowValue != null && strHighText != null && strLowText != null)
                {
                    var hasHighCustomLabel = false;
                    var hasLowCustomLabel = false;
                    foreach (var clabel in subAxisY.CustomLabels)
                    {
                        if (clabel.From == double.Parse(strHeightValue) && clabel.Text == strHighText)
                        {
                            hasHighCustomLabel = true;
                        }

                        if (clabel.From == double.Parse(strLowValue) && clabel.Text == strLowText)
                        {
                            hasLowCustomLabel = true;
                        }
                    }

                    if (!hasHighCustomLabel)
                    {
                        // Insert text instead of bool value
                        var idx = subAxisY.CustomLabels.Add(double.Parse(strHeightValue) - 1, double.Parse(strHeightValue) + 1, strHighText);
                        subAxisY.CustomLabels[idx].TextColor = series.Color;
                    }

                    if (!hasLowCustomLabel)
                    {
                        // Insert text instead of bool value
                        var idx = subAxisY.CustomLabels.Add(double.Parse(strLowValue) - 1, double.Parse(strLowValue) + 1, strLowText);
                        subAxisY.CustomLabels[idx].TextColor = series.Color;
                    }
                }
                #endregion

                // Non-left placements detach the sub-axis first; Yaxis2 adds it back under Y with
                // offset 1 when the old parent is now empty, RightSide under Y2 with offset 0.
                if (axisKey.YAxisType != YAxisType.LeftSide)
                {
                    subAxisY.ParentAxis.SubAxes.Remove(subAxisY);

                    if (axisKey.YAxisType == YAxisType.Yaxis2)
                    {
                        if (subAxisY.ParentAxis.SubAxes.Count == 0)
                        {
                            subAxisY.LocationOffset = 1;
                        }

                        chartArea.AxisY.SubAxes.Add(subAxisY);
                    }

                    if (axisKey.YAxisType == YAxisType.RightSide)
                    {
                        subAxisY.LocationOffset = 0;
                        chartArea.AxisY2.SubAxes.Add(subAxisY);
                    }
                }

                series.YSubAxisName = subAxisY.Name;
                series.YAxisType = subAxisY.Type == AxisName.Y ? AxisType.Primary : AxisType.Secondary;
            }

            // Y grids of area 1 and of all its sub-axes are switched off.
            GraphGeneratorHelper.EnableAxisYMajorGrid(_chart.ChartAreas[1], false);

            foreach (var axisY in _chart.ChartAreas[1].AxisY.SubAxes)
            {
                axisY.MajorGrid.Enabled = false;
                axisY.MinorGrid.Enabled = false;
            }

            foreach (var axisY in _chart.ChartAreas[1].AxisY2.SubAxes)
            {
                axisY.MajorGrid.Enabled = false;
                axisY.MinorGrid.Enabled = false;
            }
        }

        /// <summary>
        /// Computes limits for an auto-scaled sub-axis from the lowest and highest Y of this series
        /// and of every other series on the same sub-axis, widened to cover digital low and high
        /// values. Stacked bar and spline series get limits from 0 or 10 percent past the extreme.
        /// All others get a margin of a twelfth of the range, 0.00006 for ranges up to 0.0001, or
        /// 0.6 for a zero range. Values 10 to 22 give margin 1 and limits 9 to 23.
        /// </summary>
        private void AdjustAxisScalesForConstantValues(Series series, IChannelScale axisKey, SubAxis subAxisY)
        {
            var forMaxValue = series.Points.FindMaxValue();
            var forMinValue = series.Points.FindMinValue();

            // Returns when auto scale is off or the extreme points have no Y values.
            if (!axisKey.AutoScale || forMaxValue.YValues.Length == 0 || forMinValue.YValues.Length == 0)
            {
                return;
            }

            var initialMaxValue = forMaxValue.YValues[0];
            var initialMinValue = forMinValue.YValues[0];

            // A digital series' own low and high trace values always lie inside the computed
            // range.
            if (axisKey.ChannelDataType == ChannelDataType.Digital)
            {
                var heightValue = double.Parse(series.GetAttribute(DIGITAL_SERIES_HEIGHT_VALUE), CultureInfo.InvariantCulture);
                var lowValue = double.Parse(series.GetAttribute(DIGITAL_SERIES_LOW_VALUE), CultureInfo.InvariantCulture);

                if (initialMaxValue < heightValue)
                {
                    initialMaxValue = heightValue;
                }

                if (initialMinValue > lowValue)
                {
                    initialMinValue = lowValue;
                }
            }

            foreach (var otherSeries in _chart.Series)
            {
                // Only other series on the same sub-axis name count.
                if ((otherSeries == series) || (otherSeries.YSubAxisName != subAxisY.Name))
                {
                    continue;
                }

                var checkMaxValue = otherSeries.Points.FindMaxValue();

                if (checkMaxValue.YValues.Length > 0)
                {
                    if (initialMaxValue < checkMaxValue.YValues[0])
                    {
                        initialMaxValue = checkMaxValue.YValues[0];
                    }
                }

                var checkMinValue = otherSeries.Points.FindMinValue();

                if (checkMinValue.YValues.Length > 0)
                {
                    if (checkMinValue.YValues[0] < initialMinValue)
                    {
                        initialMinValue = checkMinValue.YValues[0];
                    }
                }

                var channelDataType = (ChannelDataType)Enum.Parse(typeof(ChannelDataType), otherSeries.GetAttribute("ChannelDataType"));
                if (channelDataType == ChannelDataType.Digital)
                {
                    var heightValue = double.Parse(otherSeries.GetAttribute(DIGITAL_SERIES_HEIGHT_VALUE), CultureInfo.InvariantCulture);
                    var lowValue = double.Parse(otherSeries.GetAttribute(DIGITAL_SERIES_LOW_VALUE), CultureInfo.InvariantCulture);

                    if (initialMaxValue < heightValue)
                    {
                        initialMaxValue = heightValue;
                    }

                    if (initialMinValue > lowValue)
                    {
                        initialMinValue = lowValue;
                    }
                }
            }

            // Common.WebChart.Calc()
            var range = initialMaxValue - initialMinValue;

            float minDistanceValue;
            if (range == 0)
            {
                minDistanceValue = .6f;
            }
            else if ((0 < range) && (range <= 0.0001))
            {
                minDistanceValue = 0.00006f;
            }
            else
            {
                minDistanceValue = (float)range / 12f;
            }

            float maxDistanceValue = minDistanceValue;

            // A negative range leaves the limits unchanged.
            if (range < 0)
            {
                return;
            }

            // Bars and splines include 0: values 0 to 0 give 0 and 0, then the maximum becomes 1;
            // values −5 to 20 give −5.5 to 22.
            if ((series.Type == SeriesChartType.StackedBar) || (series.Type == SeriesChartType.Spline))
            {
                subAxisY.Minimum = initialMinValue > 0 ? 0 : initialMinValue * 1.1;
                subAxisY.Maximum = initialMaxValue > 0 ? initialMaxValue * 1.1 : 0;

                if (subAxisY.Minimum == subAxisY.Maximum)
                {
                    subAxisY.Maximum = subAxisY.Minimum + 1;
                }
            }
            else
            {
                subAxisY.Minimum = initialMinValue - minDistanceValue;
                subAxisY.Maximum = initialMaxValue + maxDistanceValue;
            }
        }

        /// <summary>
        /// Makes the chart suppress its own exceptions, adds a placeholder area and two legends
        /// (series legend first, value cursor legend docked at the bottom), sets size, position and
        /// palette, and subscribes the cursor, key, mouse, click, scroll bar and view handlers. The
        /// legend order must match the LegendTypeEnum values used as indexes elsewhere.
        /// </summary>
        private void InitializeComponent()
        {
            _chart.SuppressExceptions = true;

            var area = new ChartArea();
            var defaultLegend = new Legend();
            var valueCursorLegend = new Legend();

            _chart.AlwaysRecreateHotregions = true;
            _chart.BackColor = Color.Empty;

            area.Name = "default";
            _chart.ChartAreas.Add(area);

            _chart.Cursor = Cursors.Default;
            _chart.Dock = DockStyle.Fill;

            defaultLegend.Name = "Default";
            
            valueCursorLegend.Docking = LegendDocking.Bottom;
            valueCursorLegend.DockInsideChartArea = false;
            valueCursorLegend.Name = "ValueCursor";
            
            _chart.Legends.Add(defaultLegend);
            _chart.Legends.Add(valueCursorLegend);

            _chart.Location = new Point(0, 0);
            _chart.Palette = ChartColorPalette.SemiTransparent;
            _chart.Size = new Size(800, 250);
            _chart.TabIndex = 0;
            _chart.Text = "chart1";

            _chart.CursorPositionChanging += OnChartCursorPositionChanging;
            _chart.CursorPositionChanged += OnChartCursorPositionChanged;
            _chart.KeyDown += OnChartKeyDown;
            _chart.MouseMove += OnMouseMove;
            _chart.Click += OnChartClick;

            // Zoom settings in visualization for analog channels does not work anymore
            _chart.AxisScrollBarClicked += OnChartAxisScrollBarClicked;

            _chart.AxisViewChanged += OnChartAxisViewChanged;
            _chart.AxisViewChanging += OnChartAxisViewChanging;

            _chart.MouseUp += OnChartMouseUp;
        }

        /// <summary>
        /// Moves each digital trace into the band for its index at the given step height: low =
        /// (index − 1) × step + index and high = index × step + index, so index 3 at step 2 gets 7
        /// and 9. Points equal to the old low or high are moved, the attributes updated, and every
        /// digital sub-axis and scale set to 0 up to max(25, highest high + 1).
        /// </summary>
        private void ChangeStepHeight(int stepHeight)
        {
            double maxValueDigitalAxis = 0;

            foreach (var iSeries in _chart.Series)
            {
                var chartType = (ChannelDataType)Enum.Parse(typeof(ChannelDataType), iSeries.GetAttribute("ChannelDataType"));

                if (chartType != ChannelDataType.Digital)
                {
                    continue;
                }

                // The index stored by CreateChartSeries counts digital traces from the bottom,
                // starting at 1.
                var yOffset = int.Parse(iSeries.GetAttribute(DIGITAL_SERIES_INDEX));

                var newLowValue = ((yOffset - 1) * (stepHeight * DIGITAL_SERIES_SCALE_FACTOR)) + yOffset;
                var newHeightValue = (yOffset * (stepHeight * DIGITAL_SERIES_SCALE_FACTOR)) + yOffset;

                var lowValue = double.Parse(iSeries.GetAttribute(DIGITAL_SERIES_LOW_VALUE), CultureInfo.InvariantCulture);
                var heightValue = double.Parse(iSeries.GetAttribute(DIGITAL_SERIES_HEIGHT_VALUE), CultureInfo.InvariantCulture);
                var pointsEnumerator = iSeries.Points.GetEnumerator();

                for (; pointsEnumerator.MoveNext(); )
                {
                    var point = (DataPoint)pointsEnumerator.Current;

                    // Points matching neither stored value, such as the transparent placeholder at
                    // 0, keep their Y.
                    if (point.YValues[0] == heightValue)
                    {
                        point.YValues[0] = newHeightValue;
                        continue;
                    }

                    if (point.YValues[0] == lowValue)
                    {
                        point.YValues[0] = newLowValue;
                    }
                }

                // New values are stored so the next call and the axis label code find the traces
                // at their new heights.
                iSeries.SetAttribute(DIGITAL_SERIES_HEIGHT_VALUE, newHeightValue.ToString(CultureInfo.InvariantCulture));
                iSeries.SetAttribute(DIGITAL_SERIES_LOW_VALUE, newLowValue.ToString(CultureInfo.InvariantCulture));

                if (newHeightValue > maxValueDigitalAxis)
                {
                    maxValueDigitalAxis = newHeightValue;
                }
            }

            // So that the step axis is completely shown independent of the zoom level.
            // Zoom is not used consequent enough!

            // scale the digital channels even if fewer digital channels are shown than exist in the device
            maxValueDigitalAxis = Math.Max(DIGITAL_CHANNEL_UPPER_VALUE, maxValueDigitalAxis + 1);

            foreach (var iSeries in _chart.Series)
            {
                var chartType = (ChannelDataType)Enum.Parse(typeof(ChannelDataType), iSeries.GetAttribute("ChannelDataType"));

                if (chartType != ChannelDataType.Digital)
                {
                    continue;
                }

                // The sub-axis whose scale's unique key equals the series' sub-axis name gets the
                // new limits.
                foreach (var subAxisY in _axes)
                {
                    if (subAxisY.Key.UniqueKey != iSeries.YSubAxisName)
                    {
                        continue;
                    }

                    subAxisY.Value.Minimum = 0;
                    subAxisY.Value.Maximum = maxValueDigitalAxis;
                    break;
                }

                // The scale limits are written as well, so a later rebuild of the sub-axes starts
                // from them.
                if (m_channelSetUpState.ContainsKey(iSeries.Name))
                {
                    var channelSetUpState = m_channelSetUpState[iSeries.Name];
                    channelSetUpState.Scale.Minimum = 0;
                    channelSetUpState.Scale.Maximum = maxValueDigitalAxis;
                }
            }
        }

        /// <summary>
        /// Moves stacked bar series behind all others and keeps the order within each kind, using
        /// adjacent swaps: [bar A, line B, bar C, line D] becomes [B, D, A, C]. The series
        /// collection is then cleared and filled again in that order.
        /// </summary>
        private void ResetSeriesOrder()
        {

            var arrayForBubbleSort = new Series[_chart.Series.Count];

            for (var i = 0; i < arrayForBubbleSort.Length; i++)
            {
                arrayForBubbleSort[i] = _chart.Series[i];
            }

            for (var i = 0; i < arrayForBubbleSort.Length - 1; i++)
            {
                for (var j = 0; j < (arrayForBubbleSort.Length - 1) - i; j++)
                {
                    if ((arrayForBubbleSort[j].Type == SeriesChartType.StackedBar) && (arrayForBubbleSort[j + 1].Type != SeriesChartType.StackedBar))
                    {
                        var swapArea = arrayForBubbleSort[j];
                        arrayForBubbleSort[j] = arrayForBubbleSort[j + 1];
                        arrayForBubbleSort[j + 1] = swapArea;
                    }
                }
            }

            _chart.Series.Clear();

            for (var i = 0; i < arrayForBubbleSort.Length; i++)
            {
                _chart.Series.Insert(i, arrayForBubbleSort[i]);
            }
        }

        /// <summary>
        /// Writes the value and time of the nearest sample into cells 2 and 3 of the cursor legend
        /// item at that position; a null value clears both. Floats and doubles are formatted with
        /// the entry's precision, other values with ToString. Items whose first cell is not a
        /// series symbol are left as they are.
        /// </summary>
        private void UpdateValueCursorLegendItem(int position, NearestCellValue legendValue)
        {
            var item = _chart.Legends[(int)LegendTypeEnum.ValueCursor].CustomItems[position];

            if (legendValue == null)
            {
                item.Cells[2].Text = string.Empty;
                item.Cells[3].Text = string.Empty;
                return;
            }

            var entry = legendValue.CellValue;
            var timestamp = legendValue.Timestamp;

            if (item.Cells[0].CellType == LegendCellType.SeriesSymbol)
            {
                string strValue;

                if (entry.Value is float)
                {
                    strValue = MeasurementFormatter.ConvertFloat((float)entry.Value, entry.Precision);
                }
                else if (entry.Value is double)
                {
                    strValue = MeasurementFormatter.ConvertDouble((double)entry.Value, entry.Precision);
                }
                else
                {
                    strValue = entry.Value != null ? entry.Value.ToString() : string.Empty;
                }

                item.Cells[2].Text = strValue;

                // Seconds are also set to the value under the value cursor if only the header position was hit
                // if millisecond is "0" don't show them
                var displayMilliseconds = !(timestamp.Millisecond == 0);
                item.Cells[3].Text = string.Format(CultureInfo.InvariantCulture, "({0})", DateTimeFormatter.DateTimeFullString(timestamp, displayMilliseconds));
            }
        }

        /// <summary>
        /// Builds a zero-width strip line at the value, drawn with the help-line style and width
        /// from the chart state and titled with value and unit. Its color follows the help-line
        /// color setting; any other setting value leaves the default color.
        /// </summary>
        private StripLine CreateHelpLine(Color color, string measurementUnit, double value)
        {
            var helpLineAxis = new StripLine
            {
                IntervalOffset = value,
                StripWidth = 0,
                BorderStyle = (ChartDashStyle)_chartState.HelpLineStyle,
                BorderWidth = _chartState.HelpLinePenWidth,
                Title = string.Format(
                    CultureInfo.InvariantCulture,
                    "{0} {1}",
                    value,
                    measurementUnit)
            };

            switch (_chartState.HelpLineColor)
            {
                case HelpLineColorType.SeriesColor:
                    helpLineAxis.BorderColor = color;
                    helpLineAxis.TitleColor = color;
                    break;
                case HelpLineColorType.Gray:
                    helpLineAxis.BorderColor = Color.Gray;
                    helpLineAxis.TitleColor = Color.Gray;
                    break;
                case HelpLineColorType.Black:
                    helpLineAxis.BorderColor = Color.Black;
                    helpLineAxis.TitleColor = Color.Black;
                    break;
            }

            return helpLineAxis;
        }

        /// <summary>
        /// Loads every series again for the given period, or for area 0's visible period, with a
        /// point count that matches the pixel width. For each non-empty group the window is moved
        /// onto the group's timeline by the shift, recorded in VisibleTimeRanges, adjusted by the
        /// data manager using the largest sample gap, and loaded into series found by rebuilding
        /// their names. Afterwards the zoom window is read back from the view and the X labels are
        /// redrawn.
        /// </summary>
        private void ReloadDataPoints(IPeriod period = null)
        {
            if (_measurementGroups.Count == 0)
            {
                return;
            }

            if (_chart.ChartAreas.Count == 0)
            {
                return;
            }

            var mainArea = _chart.ChartAreas[0];
            var digitalArea = _chart.ChartAreas[1];

            // Integrity and reduced-data flags are gathered anew by the loaders below.
            ResetDataState();
            var visibleArea = period ?? GraphGeneratorHelper.GetChartAreaVisiblePeriod(mainArea, _mainAreaPeriod);

            _visibleTimeRanges.Clear();

            for (var i = 0; i < _measurementGroups.Count; i++)
            {
                // Must advance exactly as the index in InsertMeasurementGroupIntoChartArea did,
                // including one step per selected status column, so that the rebuilt names match
                // the series names made there.
                var counter = 0;
                var group = _measurementGroups[i];
                // A group starting 24 hours before the main period has shift +24 h: its window is
                // the visible window minus 24 h, and its points are plotted 24 h later.
                var shift = _mainAreaPeriod.StartTime - group.Period.StartTime;

                // empty group has to be ignored
                if (group.ChannelList.Count == 0)
                {
                    continue;
                }

                var groupVisiblePeriod = new Period(visibleArea.StartTime - shift, visibleArea.StopTime - shift);

                _visibleTimeRanges.Add(groupVisiblePeriod);

                // The group's whole main period on its own timeline; the data manager gets it
                // together with the visible window.
                var completePeriod = new Period(_mainAreaPeriod.StartTime - shift, _mainAreaPeriod.StopTime - shift);

                for (var j = 0; j < group.ChannelList.Count; j++)
                {
                    var combined = group.ChannelList[j];

                    var areaPeriod = m_dataManager2.CalculateAdjustedPeriod(combined, groupVisiblePeriod, completePeriod, m_maxSampleRate);
                    // The adjusted period is moved back onto the main timeline to measure its
                    // width in pixels on area 0.
                    var widthInPixel = (int)CalculateWidthInPixels(mainArea, new Period(areaPeriod.StartTime + shift, areaPeriod.StopTime + shift));

                    switch (combined.DataType)
                    {
                        case ChannelDataType.Analog:
                        {
                            var analogSequenceName = string.Format(
                                CultureInfo.InvariantCulture,
                                "{0}_{1:00000}_{2}",
                                mainArea.Name,
                                counter++,
                                combined.Key);

                            var analogMeasurementsSequence = _chart.Series[analogSequenceName];
                            analogMeasurementsSequence.Points.Clear();
                            LoadAnalogMeasurementsSequence(analogMeasurementsSequence, shift, combined, areaPeriod, widthInPixel);

                            AdjustYAxisLabel(analogMeasurementsSequence);
                            break;
                        }

                        case ChannelDataType.Digital:
                        {
                            var digitalSequenceName = string.Format(
                                CultureInfo.InvariantCulture,
                                "{0}_{1:00000}_{2}",
                                digitalArea.Name,
                                counter++,
                                combined.Key);

                            // Looks up the name built with the digital area name first and, if
                            // that is missing, the same name with the analog area name.
                            var digitalMeasurementsSequence = _chart.Series.GetIndex(digitalSequenceName) != -1
                                                                  ? _chart.Series[digitalSequenceName]
                                                                  : _chart.Series[digitalSequenceName.Replace(digitalArea.Name, mainArea.Name)];

                            digitalMeasurementsSequence.Points.Clear();
                            LoadDigitalMeasurementsSequence(digitalMeasurementsSequence, shift, combined, areaPeriod, widthInPixel);
                            break;
                        }

                        case ChannelDataType.Status:
                        {
                            // Each selected column has its own series and takes the next counter
                            // value; deselected columns take none.
                            var minSequenceName = combined.IsMinSelected ? string.Format(
                                CultureInfo.InvariantCulture, "{0}_{1:00000}_{2}_MIN", mainArea.Name, counter++, combined.Key) : null;
                            Series minimumSequence = null;
                            if (combined.IsMinSelected)
                            {
                                minimumSequence = _chart.Series[minSequenceName];
                                minimumSequence.Points.Clear();
                            }

                            var maxSequenceName = combined.IsMaxSelected ? string.Format(
                                CultureInfo.InvariantCulture, "{0}_{1:00000}_{2}_MAX", mainArea.Name, counter++, combined.Key) : null;
                            Series maximumSequence = null;
                            if (combined.IsMaxSelected)
                            {
                                maximumSequence = _chart.Series[maxSequenceName];
                                maximumSequence.Points.Clear();
                            }

                            var averageSequenceName = combined.IsAverageSelected ? string.Format(
                                CultureInfo.InvariantCulture, "{0}_{1:00000}_{2}_AVERAGE", mainArea.Name, counter++, combined.Key) : null;
                            Series averageSequence = null;
                            if (combined.IsAverageSelected)
                            {
                                averageSequence = _chart.Series[averageSequenceName];
                                averageSequence.Points.Clear();
                            }

                            var counterSequenceName = combined.IsCounterSelected ? string.Format(
                                CultureInfo.InvariantCulture, "{0}_{1:00000}_{2}_COUNTER", mainArea.Name, counter++, combined.Key) : null;
                            Series counterSequence = null;
                            if (combined.IsCounterSelected)
                            {
                                counterSequence = _chart.Series[counterSequenceName];
                                counterSequence.Points.Clear();
                            }

                            // Note: it is possible that all types are deselected, no min and max, not counter!
                            LoadAnalogChannelReportSequence(minimumSequence, maximumSequence, averageSequence, counterSequence, shift, combined, areaPeriod, widthInPixel);

                            // Label formats are updated only for the series that exist; null
                            // series are skipped by AdjustYAxisLabel.
                            AdjustYAxisLabel(minimumSequence);
                            AdjustYAxisLabel(maximumSequence);
                            AdjustYAxisLabel(averageSequence);
                            AdjustYAxisLabel(counterSequence);
                            break;
                        }

                        case ChannelDataType.Counter:
                        {
                            var counterSequenceName = string.Format(
                                CultureInfo.InvariantCulture,
                                "{0}_{1:00000}_{2}_COUNTER",
                                mainArea.Name,
                                counter++,
                                combined.Key);

                            var counterSequence = _chart.Series[counterSequenceName];
                            counterSequence.Points.Clear();

                            LoadDigitalChannelReportSequence(counterSequence, shift, combined, areaPeriod, widthInPixel);

                            AdjustYAxisLabel(counterSequence);
                            break;
                        }
                    }
                }
            }

            // The zoom window is read back, because the reload may follow a scroll that changed
            // the view.
            UpdateZoomPosition();
            GraphGeneratorHelper.CreateXAxisLabels(_chart, _measurementGroups, _chartState); // Redraw labels
        }


        /// <summary>
        /// Adjusts the Y-axis label.
        /// </summary>
        /// <param name="currentSeries">The current series.</param>
        private void AdjustYAxisLabel(Series currentSeries)
        {
            if (currentSeries == null)
            {
                return;
            }

            // Gathers the overall minimum and maximum of all series on the same sub-axis name and
            // sets that sub-axis' label format from them. Equal values are spread by 0.04, so the
            // format sees a range that is not zero.
            var minValue = double.MaxValue;
            var maxValue = double.MinValue;
            var isSet = false;

            // Iterate over seris within the same SubAxisY (DataOffset!)
            foreach (var series in _chart.Series)
            {
                if (!string.Equals(currentSeries.YSubAxisName, series.YSubAxisName))
                {
                    continue;
                }

                var point = series.Points.FindMinValue();
                if ((point != null) && (point.YValues[0] < minValue))
                {
                    minValue = point.YValues[0];
                    isSet = true;
                }

                point = series.Points.FindMaxValue();
                if ((point != null) && (maxValue < point.YValues[0]))
                {
                    maxValue = point.YValues[0];
                    isSet = true;
                }
            }

            if (!isSet)
            {
                return;
            }

            if (Math.Abs(minValue - maxValue) < double.Epsilon)
            {
                maxValue = minValue + 0.04; // don't set only 0.000001 (double.Epsilon)
            }

            foreach (var keyValuePair in _axes)
            {
                var subAxisY = keyValuePair.Value;
                var axisKey = keyValuePair.Key;

                if (!string.Equals(subAxisY.Name, currentSeries.YSubAxisName))
                {
                    continue;
                }

                subAxisY.LabelStyle.Format = GraphGeneratorHelper.LabelStyleFormatString(minValue, maxValue, axisKey.IsExponentialYAxisLabelAllowed);
            }
        }

        /// <summary>
        /// Creates and loads the series of one group. The group's virtual area (its period and its
        /// shift onto the main period) is recorded before the empty-group check, which keeps
        /// m_virtualChartAreas indexed like _measurementGroups. Analog, status and counter series
        /// go into the analog area, digital series into the digital area, and the largest sample
        /// gap is kept in m_maxSampleRate.
        /// </summary>
        private void InsertMeasurementGroupIntoChartArea(MeasurementGroup group, int groupNo)
        {
            if (_chart.ChartAreas.Count < 2)
            {
                return;
            }

            var analogArea = _chart.ChartAreas[0];
            var digitalArea = _chart.ChartAreas[1];

            // Integrity flags start fresh for this group's loads.
            ResetDataState();

            // Shift that moves group times onto the main timeline.
            var timeSpan = _mainAreaPeriod.StartTime - group.Period.StartTime;

            var virtualArea = new VirtualChartArea(group.Period, timeSpan);
            m_virtualChartAreas.Add(virtualArea);

            var group_period = new Period(group.Period.StartTime, group.Period.StopTime);

            // Plot width of the group's period, moved onto the main timeline, in pixels on the
            // analog X axis.
            var widthInPixel = (int)CalculateWidthInPixels(analogArea, new Period(group_period.StartTime + timeSpan, group_period.StopTime + timeSpan));

            // Empty group should be ignored
            if (group.ChannelList.Count == 0)
            {
                return;
            }

            // Numbers the series within the group; written with five digits, it becomes part of
            // every series name.
            var index = 0;
            for (var i = 0; i < group.ChannelList.Count; i++)
            {
                var combined = group.ChannelList[i];

                switch (combined.DataType)
                {
                    case ChannelDataType.Analog:
                    {
                        var measurementUnit = combined.MeasurementUnit;
                        var precision = m_dataManager2.GetPrecision(combined);

                        var seraies = CreateChartSeries(
                            string.Format(CultureInfo.InvariantCulture, "{0:00000}_{1}", index++, combined.Key),
                            combined.ColumnTitleInSingleLine(WizardChannelTypes.ChannelData),
                            measurementUnit,
                            analogArea,
                            ChartSequenceType.Numeric,
                            combined.DataType,
                            combined.ChannelState,
                            precision,
                            groupNo);

                        var maxSampleRateForEntireTimeSpan = LoadAnalogMeasurementsSequence(seraies, timeSpan, combined, group_period, widthInPixel);

                        if (maxSampleRateForEntireTimeSpan > m_maxSampleRate)
                        {
                            m_maxSampleRate = maxSampleRateForEntireTimeSpan;
                        }

                        break;
                    }

                    case ChannelDataType.Digital:
                    {
                        // Digital series always use precision 1.
                        const Byte precision = 1;
                        var measurementUnit = combined.MeasurementUnit;

                        var series = CreateChartSeries(
                            string.Format(CultureInfo.InvariantCulture, "{0:00000}_{1}", index++, combined.Key),
                            combined.ColumnTitleInSingleLine(WizardChannelTypes.ChannelData),
                            measurementUnit,
                            digitalArea,
                            ChartSequenceType.Text,
                            combined.DataType,
                            combined.ChannelState,
                            precision,
                            groupNo);

                        var maxSampleRateForEntireTimeSpan = LoadDigitalMeasurementsSequence(series, timeSpan, combined, group_period, widthInPixel);

                        if (maxSampleRateForEntireTimeSpan > m_maxSampleRate)
                        {
                            m_maxSampleRate = maxSampleRateForEntireTimeSpan;
                        }

                        break;
                    }

                    case ChannelDataType.Status:
                    {
                        Series seriesMin = null;
                        Series seriesMax = null;
                        Series seriesAverage = null;
                        Series seriesCounter = null;

                        var precision = m_dataManager2.GetPrecision(combined);

                        // One series per selected column, each taking the next index; with no
                        // column selected the channel gets no series.
                        if (combined.IsMinSelected)
                        {
                            var key = string.Format(CultureInfo.InvariantCulture, "{0:00000}_{1}_MIN", index++, combined.Key);
                            var header = combined.ColumnTitleInSingleLine(WizardChannelTypes.Min);
                            seriesMin = CreateChartSeries(key, header, combined.MeasurementUnit, analogArea, ChartSequenceType.Text, combined.DataType, combined.MinChannelState, precision, groupNo);
                        }

                        if (combined.IsMaxSelected)
                        {
                            var key = string.Format(CultureInfo.InvariantCulture, "{0:00000}_{1}_MAX", index++, combined.Key);
                            var header = combined.ColumnTitleInSingleLine(WizardChannelTypes.Max);
                            seriesMax = CreateChartSeries(key, header, combined.MeasurementUnit, analogArea, ChartSequenceType.Text, combined.DataType, combined.MaxChannelState, precision, groupNo);
                        }

                        if (combined.IsAverageSelected)
                        {
                            var key = string.Format(CultureInfo.InvariantCulture, "{0:00000}_{1}_AVERAGE", index++, combined.Key);
                            var header = combined.ColumnTitleInSingleLine(WizardChannelTypes.Average);
                            seriesAverage = CreateChartSeries(key, header, combined.MeasurementUnit, analogArea, ChartSequenceType.Text, combined.DataType, combined.AverageChannelState, precision, groupNo);
                        }

                        if (combined.IsCounterSelected)
                        {
                            // The counter unit comes from the first channel of the combination,
                            // cast to an analog channel.
                            var channel = (IAnalogChannel)Enumerable.First(combined.Channels).Channel;

                            var counterMeasurementUnit = MeasurementFormatter.GetCounterMeasurementUnit(channel);

                            var key = string.Format(CultureInfo.InvariantCulture, "{0:00000}_{1}_COUNTER", index++, combined.Key);
                            var header = combined.ColumnTitleInSingleLine(WizardChannelTypes.Counter);
                            seriesCounter = CreateChartSeries(key, header, counterMeasurementUnit, analogArea, ChartSequenceType.Performance, combined.DataType, combined.CounterChannelState, precision, groupNo);
                        }

                        // Note: it is possible that all types are deselected, no min and max, not counter!
                        var maxSampleRateForEntireTimeSpan = LoadAnalogChannelReportSequence(seriesMin, seriesMax, seriesAverage, seriesCounter, timeSpan, combined, group_period, widthInPixel);

                        if (maxSampleRateForEntireTimeSpan > m_maxSampleRate)
                        {
                            m_maxSampleRate = maxSampleRateForEntireTimeSpan;
                        }

                        break;
                    }

                    case ChannelDataType.Counter:
                    {
                        // Counter channels take their unit from the first channel, cast to a
                        // digital channel, and always get one counter series with precision 1.
                        var channel = (IDigitalChannel)Enumerable.First(combined.Channels).Channel;

                        var counterMeasurementUnit = MeasurementFormatter.GetCounterMeasurementUnit(channel);

                        var key = string.Format(CultureInfo.InvariantCulture, "{0:00000}_{1}_COUNTER", index++, combined.Key);
                        var header = combined.ColumnTitleInSingleLine(WizardChannelTypes.Counter);
                        var counterSequence = CreateChartSeries(key, header, counterMeasurementUnit, analogArea, ChartSequenceType.Performance, combined.DataType, combined.CounterChannelState, 1, groupNo);

                        var maxSampleRateForEntireTimeSpan = LoadDigitalChannelReportSequence(counterSequence, timeSpan, combined, group_period, widthInPixel);

                        if (maxSampleRateForEntireTimeSpan > m_maxSampleRate)
                        {
                            m_maxSampleRate = maxSampleRateForEntireTimeSpan;
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the stored X window, and with X and Y zoom also the Y window, to area 0. The X
        /// view covers that percent of the full axis: axis 0..10 with window 25–75 gives 2.5 to
        /// 7.5. A full window resets the view and hides the scroll bar; any other window shows it.
        /// Nothing is done while the X limits are NaN.
        /// </summary>
        private void ZoomChart()
        {
            // Note: This method can be invoked without legend!!!
            if (_chart.ChartAreas.Count == 0)
            {
                return;
            }

            // Zoom reset by removing all axes!
            var chartArea = _chart.ChartAreas[0];
            chartArea.AxisX.SubAxes.Clear();

            var xMin = chartArea.AxisX.Minimum;
            var xMax = chartArea.AxisX.Maximum;

            if (double.IsNaN(xMin) || double.IsNaN(xMax))
            {
                return;
            }

            // horizontal markers behind the time axis hang or disappear when zooming in very far
            chartArea.AxisX2.Minimum = xMin;
            // X2 is given the same full range as X before zooming.
            chartArea.AxisX2.Maximum = xMax;

            var min = xMin + ((xMax - xMin) * m_zoomPosition.LeftZoomPosition / 100);
            var max = xMin + ((xMax - xMin) * m_zoomPosition.RightZoomPosition / 100);

            // The view is zoomed only when the window differs from the full range.
            if ((min != xMin) || (max != xMax))
            {
                chartArea.AxisX.View.Zoom(min, max);
            }

            if ((m_zoomPosition.LeftZoomPosition == 0) && (m_zoomPosition.RightZoomPosition == 100))
            {
                chartArea.AxisX.View.ZoomReset(0);
                chartArea.AxisX.ScrollBar.Enabled = false;
            }
            else
            {
                chartArea.AxisX.ScrollBar.Enabled = true;
            }

            if (_chartState.Zoom == ZoomDirectionType.XAxisAndYAxis)
            {
                foreach (SubAxis subAxisY in chartArea.AxisY.SubAxes)
                {
                    UpdateYAxisZoom(subAxisY);
                }

                foreach (var subAxisY in chartArea.AxisY2.SubAxes)
                {
                    UpdateYAxisZoom(subAxisY);
                }
            }

            chartArea.ReCalc();
        }

        /// <summary>
        /// Same percent mapping on a Y axis: limits 0 to 50 with window 20–60 give a view of 10 to
        /// 30.
        /// </summary>
        private void UpdateYAxisZoom(Axis axisY)
        {
            var yMin = axisY.Minimum;
            var yMax = axisY.Maximum;

            var min = yMin + ((yMax - yMin) * m_zoomPosition.LowerZoomPosition / 100);
            var max = yMin + ((yMax - yMin) * m_zoomPosition.UpperZoomPosition / 100);
            axisY.View.Zoom(min, max);
        }

        /// <summary>
        /// X zoom and X cursor selection are always allowed; Y zoom and selection, on every
        /// sub-axis too, follow the X and Y zoom setting.
        /// </summary>
        private void ApplyZoomSettingsToChartArea()
        {
            var zoomInYDirection = _chartState.Zoom == ZoomDirectionType.XAxisAndYAxis;

            foreach (var chartArea in _chart.ChartAreas)
            {
                ApplyZoomSettingsToChartArea(chartArea, zoomInYDirection);
            }
        }

        /// <summary>
        /// Applies the zoom settings to the chart area.
        /// </summary>
        /// <param name="chartArea">The chart area.</param>
        /// <param name="zoomInYDirection">set to <c>true</c> if zoom in Y-axis direction is activated, otherwise <c>false</c>.</param>
        private void ApplyZoomSettingsToChartArea(ChartArea chartArea, bool zoomInYDirection)
        {
            if (chartArea == null)
            {
                throw new ArgumentNullException("chartArea");
            }

            chartArea.AxisX.View.Zoomable = true;
            chartArea.AxisX2.View.Zoomable = true;
            chartArea.AxisY.View.Zoomable = zoomInYDirection; // Zoom must be active to show rendered area
            chartArea.CursorX.UserSelection = true;
            chartArea.CursorY.UserSelection = zoomInYDirection; // Zoom must be active to show rendered area

            chartArea.AxisX.View.Zoomable = true;
            chartArea.AxisY.View.Zoomable = zoomInYDirection; // Zoom must be active to show rendered area

            // Iterate all subaxies
            foreach (SubAxis subAxisY in chartArea.AxisY.SubAxes)
            {
                subAxisY.View.Zoomable = zoomInYDirection; // Zoom must be active to show rendered area
            }

            foreach (SubAxis subAxisY in chartArea.AxisY2.SubAxes)
            {
                subAxisY.View.Zoomable = zoomInYDirection; // Zoom must be active to show rendered area
            }
        }

        /// <summary>
        /// Rebuilds the sorted event map when events are shown. The chart state's device event
        /// filter is applied. Each event then goes to the first virtual area whose group period
        /// contains it, stored at its timestamp plus that area's shift. If that shifted time is
        /// already taken the next matching area is tried; if none is left the event is not added.
        /// </summary>
        private void CreateSortedEventsList()
        {
            _eventBindings.Clear();

            // With events hidden the map stays empty, so the painters draw nothing.
            if (!_chartState.ShowEvents)
            {
                return;
            }

            var filter = new EventFilter();
            filter.AddRange(_chartState.FilteredDeviceEvents);
            var eventBindings = _eventDataManager.ApplyFilter(filter);

            foreach (var eventBinding in eventBindings)
            {
                // Add to each chart area
                foreach (var area in m_virtualChartAreas)
                {
                    var start = area.Period.StartTime;
                    var end = area.Period.StopTime;
                    var targetTimeStamp = eventBinding.TimeStamp.TimeStamp + area.Shift;

                    if ((eventBinding.TimeStamp.TimeStamp < start) || (end < eventBinding.TimeStamp.TimeStamp))
                    {
                        continue;
                    }

                    if (_eventBindings.ContainsKey(targetTimeStamp))
                    {
                        continue;
                    }

                    _eventBindings.Add(targetTimeStamp, eventBinding);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the invalid-checksum message when the first known integrity, checked in the
        /// order configuration, loaded data, events, is Invalid; otherwise an empty string.
        /// </summary>
        public string GetInvalidCheckSumString()
        {
            var integrity = m_configurationIntegrity;
            if (integrity == VisualizationDataIntegrityType.Unknown && m_dataIntegrity != VisualizationDataIntegrityType.Unknown)
            {
                integrity = m_dataIntegrity;
            }
            if (integrity == VisualizationDataIntegrityType.Unknown && _eventDataManager.DataIntegrity != VisualizationDataIntegrityType.Unknown)
            {
                integrity = _eventDataManager.DataIntegrity;
            }

            if (integrity == VisualizationDataIntegrityType.Invalid)
            {
                return Resources.Visualization.Resources.Str_DataIntegrityInvalidChecksum;
            }

            return string.Empty;
        }

        /// <summary>
        /// Not empty only when the latest load reported a reduced data volume.
        /// </summary>
        public string GetReduceDataString()
        {
            if (m_isReducedData)
            {
                return Resources.Visualization.Resources.Str_ReducedData;
            }

            return string.Empty;
        }

        /// <summary>
        /// Called before each load or reload so the flags describe only that pass.
        /// </summary>
        private void ResetDataState()
        {
            m_dataIntegrity = VisualizationDataIntegrityType.Unknown;
            m_isReducedData = false;
        }

        /// <summary>
        /// The first known integrity since the last reset is kept; the reduced-data flag stays set
        /// once any load reports it.
        /// </summary>
        private void GetDataStateFromDataManager(IDataManager2 dataManager)
        {
            if (m_dataIntegrity == VisualizationDataIntegrityType.Unknown)
            {
                if (dataManager.DataIntegrity != VisualizationDataIntegrityType.Unknown)
                {
                    m_dataIntegrity = dataManager.DataIntegrity;
                }
            }

            if (dataManager.ReducedDataVolume)
            {
                m_isReducedData = true;
            }
        }

        /// <summary>
        /// Loads analog samples for the period at a resolution matching visiblePixels, skips
        /// entries flagged as additional hour and plots each at its time plus shift. Returns the
        /// largest gap between consecutive plotted samples: times 0, 10 and 40 seconds give 30
        /// seconds. If no value is a number, a transparent point at the period start keeps the
        /// series from being empty.
        /// </summary>
        private TimeSpan LoadAnalogMeasurementsSequence(
            Series series,
            TimeSpan shift,
            CombinedChannelInfo combinedChannelInfo,
            IPeriod areaPeriod,
            int visiblePixels)
        {
            var maximumSampleRate = TimeSpan.Zero;

            var values = m_dataManager2.GetValues(combinedChannelInfo, areaPeriod, visiblePixels);
            GetDataStateFromDataManager(m_dataManager2);

            bool hasOnlyOverflow = true;

            DateTime? lastTimestamp = null;
            foreach (var valueEntry in values)
            {
                var analogMeasurement = (IAnalogMeasurement)valueEntry.Entry;

                if (analogMeasurement.IsAdditionalHour)
                    continue;

                var value = GraphGeneratorHelper.GetAnalogValue(valueEntry.Precision, analogMeasurement.Value, analogMeasurement.State);

                // A value the helper turns into NaN does not count as data.
                if (!double.IsNaN(value))
                {
                    hasOnlyOverflow = false;
                }

                series.Points.AddXY(analogMeasurement.Timestamp + shift, value);

                // Calc maximum sample rate
                if (lastTimestamp == null)
                {
                    lastTimestamp = analogMeasurement.Timestamp + shift;
                    continue;
                }

                // Gap to the previous plotted sample, both taken on the shifted timeline.
                var timeSpan = (analogMeasurement.Timestamp + shift) - lastTimestamp.Value;

                if (timeSpan > maximumSampleRate)
                {
                    maximumSampleRate = timeSpan;
                }

                lastTimestamp = analogMeasurement.Timestamp + shift;
            }

            // Data was not configured!
            if (hasOnlyOverflow && (series != null))
            {
                var from = (areaPeriod.StartTime + shift).ToOADate();
                var dataPoint = new DataPoint(from, 0) { Color = Color.Transparent };
                series.Points.Add(dataPoint);
            }

            return maximumSampleRate;
        }

        /// <summary>
        /// Loads the digital measurements sequence.
        /// </summary>
        /// <returns>The maximum sample rate.</returns>
        private TimeSpan LoadDigitalMeasurementsSequence(
            Series series,
            TimeSpan shift,
            CombinedChannelInfo combinedChannelInfo,
            IPeriod areaPeriod,
            int visiblePixels)
        {
            // Plots each digital sample at the series' stored high value when true and low value
            // when false. The state texts are the distinct display texts of all channels in the
            // combination, joined with commas, and are stored on the series for the axis labels. A
            // transparent point at the period start is added only when no sample was plotted.
            var maximumSampleRate = TimeSpan.Zero;

            var values = m_dataManager2.GetValues(combinedChannelInfo, areaPeriod, visiblePixels);
            GetDataStateFromDataManager(m_dataManager2);

            var hasOnlyFalse = true;
            DateTime? lastTimestamp = null;

            // Generate new status name
            var distinctState0 = Enumerable.Distinct(Enumerable.Select<string, ChannelInfo>(combinedChannelInfo.Channels, c => MeasurementFormatter.GetDigitalChannelValue((IDigitalChannel)c.Channel, true)));
            var distinctState1 = Enumerable.Distinct(Enumerable.Select<string, ChannelInfo>(combinedChannelInfo.Channels, c => MeasurementFormatter.GetDigitalChannelValue((IDigitalChannel)c.Channel, false)));

            var state0 = string.Join(", ", Enumerable.ToArray(distinctState0));
            var state1 = string.Join(", ", Enumerable.ToArray(distinctState1));

            foreach (var valueEntry in values)
            {
                var digitalMeasurement = (IDigitalMeasurement)valueEntry.Entry;

                if (digitalMeasurement.IsAdditionalHour)
                    continue;

                // The high text comes from the texts for the true state and the low text from
                // those for the false state.
                series.SetAttribute(DIGITAL_SERIES_HIGH_TEXT, state0);
                series.SetAttribute(DIGITAL_SERIES_LOW_TEXT, state1);
                
                // The Y value is read from the attributes, so it follows the latest
                // ChangeStepHeight.
                var yValue = digitalMeasurement.Value ? double.Parse(series.GetAttribute(DIGITAL_SERIES_HEIGHT_VALUE), NumberStyles.Float, CultureInfo.InvariantCulture) : double.Parse(series.GetAttribute(DIGITAL_SERIES_LOW_VALUE), NumberStyles.Float, CultureInfo.InvariantCulture);
                var ts = digitalMeasurement.Timestamp + shift;
                var dataPoint = new DataPoint(ts.ToOADate(), yValue) {ToolTip = valueEntry.ToolTip};

                series.Points.Add(dataPoint);

                hasOnlyFalse = false;

                // Calc maximum sample rate
                if (lastTimestamp == null)
                {
                    lastTimestamp = ts;
                    continue;
                }

                var timeSpan = ts - lastTimestamp.Value;

                if (timeSpan > maximumSampleRate)
                {
                    maximumSampleRate = timeSpan;
                }

                lastTimestamp = ts;
            }

            // Data was not configured
            if (hasOnlyFalse && (series != null))
            {
                var from = (areaPeriod.StartTime + shift).ToOADate();
                var dataPoint = new DataPoint(from, 0) { Color = Color.Transparent };
                series.Points.Add(dataPoint);
            }

            return maximumSampleRate;
        }

        /// <summary>
        /// Loads the analog channel report sequence.
        /// </summary>
        /// <param name="minSeries">The min series.</param>
        /// <param name="maxSeries">The max series.</param>
        /// <param name="averageSeries">The average series.</param>
        /// <param name="counterSeries">The counter series.</param>
        /// <param name="shift">The shift.</param>
        /// <param name="combined">The combined channel.</param>
        /// <param name="areaPeriod">The area period.</param>
        /// <param name="visiblePixels">The visible pixels.</param>
        /// <returns>The maximum sample rate.</returns>
        private TimeSpan LoadAnalogChannelReportSequence(
            Series minSeries,
            Series maxSeries,
            Series averageSeries,
            Series counterSeries,
            TimeSpan shift,
            CombinedChannelInfo combined,
            IPeriod areaPeriod,
            int visiblePixels)
        {
            // Plots each report's min, max and average at its start time, repeats the last
            // report's values at its stop time so the final interval is drawn to its end, and
            // plots the counter at the middle of each report. The largest gap is taken over both
            // start-to-start and stop-to-stop distances. Series with no numeric value get
            // transparent points at both ends of the period.
            var maximumSampleRate = TimeSpan.Zero;

            var values = m_dataManager2.GetValues(combined, areaPeriod, visiblePixels);
            GetDataStateFromDataManager(m_dataManager2);

            var minHasOnlyOverflow = true;
            var maxHasOnlyOverflow = true;
            var averageHasOnlyOverflow = true;
            var counterHasNoData = true;

            DateTime? lastTimestamp = null;
            DateTime? lastTimestamp2 = null;

            for (var i = 0; i < values.Count; i++)
            {
                var report = (IAnalogChannelReport)values[i].Entry;
                var isLast = i == values.Count - 1;

                // Middle of the report: one from minute 0 to minute 30 puts its counter at minute
                // 15.
                var timestampForCounter = report.StartTime.AddSeconds((report.StopTime - report.StartTime).TotalSeconds / 2);

                if (minSeries != null)
                {
                    var valueMin = GraphGeneratorHelper.GetAnalogValue(report.Precision, report.Min, report.ValueState);
                    if (!double.IsNaN(valueMin))
                    {
                        minHasOnlyOverflow = false;
                    }

                    minSeries.Points.AddXY(report.StartTime + shift, valueMin);

                    if (isLast)
                    {
                        minSeries.Points.AddXY(report.StopTime + shift, valueMin);
                    }
                }

                if (maxSeries != null)
                {
                    var valueMax = GraphGeneratorHelper.GetAnalogValue(report.Precision, report.Max, report.ValueState);
                    if (!double.IsNaN(valueMax))
                    {
                        maxHasOnlyOverflow = false;
                    }

                    maxSeries.Points.AddXY(report.StartTime + shift, valueMax);

                    if (isLast)
                    {
                        maxSeries.Points.AddXY(report.StopTime + shift, valueMax);
                    }
                }

                if (averageSeries != null)
                {
                    var valueAverage = GraphGeneratorHelper.GetAnalogValue(report.Precision, report.Average, report.ValueState);
                    if (!double.IsNaN(valueAverage))
                    {
                        averageHasOnlyOverflow = false;
                    }

                    averageSeries.Points.AddXY(report.StartTime + shift, valueAverage);

                    if (isLast)
                    {
                        averageSeries.Points.AddXY(report.StopTime + shift, valueAverage);
                    }
                }

                if (counterSeries != null)
                {
                    // The counter needs no overflow check, so any report counts as data.
                    counterSeries.Points.AddXY(timestampForCounter + shift, report.Counter);
                    counterHasNoData = false;
                }

                // Calc maximum sample rate
                if (lastTimestamp == null)
                {
                    lastTimestamp = report.StartTime + shift;
                    lastTimestamp2 = report.StopTime + shift;
                    continue;
                }

                var timeSpanMin = (report.StartTime + shift) - lastTimestamp.Value;

                if (timeSpanMin > maximumSampleRate)
                {
                    maximumSampleRate = timeSpanMin;
                }

                var timeSpanMax = (report.StopTime + shift) - lastTimestamp2.Value;

                if (timeSpanMax > maximumSampleRate)
                {
                    maximumSampleRate = timeSpanMax;
                }

                lastTimestamp = report.StartTime + shift;
                lastTimestamp2 = report.StopTime + shift;
            }

            // Data was not configured!
            if (minHasOnlyOverflow && (minSeries != null))
            {
                var from = (areaPeriod.StartTime + shift).ToOADate();
                var dataPoint = new DataPoint(from, 0) { Color = Color.Transparent };
                minSeries.Points.Add(dataPoint);

                var to = (areaPeriod.StopTime + shift).ToOADate();
                dataPoint = new DataPoint(to, 0) { Color = Color.Transparent };
                minSeries.Points.Add(dataPoint);
            }

            // Data was not configured!
            if (maxHasOnlyOverflow && (maxSeries != null))
            {
                var from = (areaPeriod.StartTime + shift).ToOADate();
                var dataPoint = new DataPoint(from, 0) { Color = Color.Transparent };
                maxSeries.Points.Add(dataPoint);

                var to = (areaPeriod.StopTime + shift).ToOADate();
                dataPoint = new DataPoint(to, 0) { Color = Color.Transparent };
                maxSeries.Points.Add(dataPoint);
            }

            // Data was not configured!
            if (averageHasOnlyOverflow && (averageSeries != null))
            {
                var from = (areaPeriod.StartTime + shift).ToOADate();
                var dataPoint = new DataPoint(from, 0) { Color = Color.Transparent };
                averageSeries.Points.Add(dataPoint);

                var to = (areaPeriod.StopTime + shift).ToOADate();
                dataPoint = new DataPoint(to, 0) { Color = Color.Transparent };
                averageSeries.Points.Add(dataPoint);
            }

            // Data was not configured!
            if (counterHasNoData && (counterSeries != null))
            {
                var from = (areaPeriod.StartTime + shift).ToOADate();
                var dataPoint = new DataPoint(from, 0) { Color = Color.Transparent };
                counterSeries.Points.Add(dataPoint);

                var to = (areaPeriod.StopTime + shift).ToOADate();
                dataPoint = new DataPoint(to, 0) { Color = Color.Transparent };
                counterSeries.Points.Add(dataPoint);
            }

            return maximumSampleRate;
        }

        /// <summary>
        /// Loads the digital channel report sequence.
        /// </summary>
        /// <returns>The maximum sample rate.</returns>
        private TimeSpan LoadDigitalChannelReportSequence(
            Series counterSeries,
            TimeSpan shift,
            CombinedChannelInfo combinedChannelInfo,
            IPeriod areaPeriod,
            int visiblePixels)
        {
            // Plots each report's counter at the middle of its interval; with no reports, two
            // transparent points span the period. Gaps are measured as in the analog report
            // loader.
            var values = m_dataManager2.GetValues(combinedChannelInfo, areaPeriod, visiblePixels);

            var maxSampleRate = TimeSpan.Zero;

            GetDataStateFromDataManager(m_dataManager2);

            if (values.Count == 0)
            {
                if (counterSeries != null)
                {
                    // Only draw transparent points
                    var from = (areaPeriod.StartTime + shift).ToOADate();
                    var dataPoint = new DataPoint(from, 0) { Color = Color.Transparent };
                    counterSeries.Points.Add(dataPoint);

                    var to = (areaPeriod.StopTime + shift).ToOADate();
                    dataPoint = new DataPoint(to, 0) { Color = Color.Transparent };
                    counterSeries.Points.Add(dataPoint);
                }

                return maxSampleRate;
            }

            DateTime? lastTimestamp = null;
            DateTime? lastTimestamp2 = null;

            foreach (var valueEntry in values)
            {
                var report = (IDigitalChannelReport)valueEntry.Entry;

                var timestampForCounter = report.StartTime.AddSeconds((report.StopTime - report.StartTime).TotalSeconds / 2);

                // The series is fetched from the chart by name, so it must already have been added
                // there.
                _chart.Series[counterSeries.Name].Points.AddXY(timestampForCounter + shift, report.Counter);

                // Calc maximum sample rate
                if (lastTimestamp == null)
                {
                    lastTimestamp = report.StartTime + shift;
                    lastTimestamp2 = report.StopTime + shift;
                    continue;
                }

                var timeSpanMin = (report.StartTime + shift) - lastTimestamp.Value;

                if (timeSpanMin > maxSampleRate)
                {
                    maxSampleRate = timeSpanMin;
                }

                var timeSpanMax = (report.StopTime + shift) - lastTimestamp2.Value;

                if (timeSpanMax > maxSampleRate)
                {
                    maxSampleRate = timeSpanMax;
                }

                lastTimestamp = report.StartTime + shift;
                lastTimestamp2 = report.StopTime + shift;
            }

            return maxSampleRate;
        }

        /// <summary>
        /// Returns the analog plot rectangle in pixels, extended downward by the digital plot
        /// height when the digital area is visible. Where plot values are NaN, the area's position
        /// rectangle is used instead.
        /// </summary>
        private RectangleF GetDrawingAreaRectangle(ChartGraphics graphics, ChartArea analogArea, ChartArea digitalArea)
        {
            var plottingAreaRectangle = GraphGeneratorHelper.GetPlottingAreaRectangle(analogArea);

            // The height must be calculated if there is no legend
            if (float.IsNaN(plottingAreaRectangle.Y) && float.IsNaN(plottingAreaRectangle.Height))
            {
                var absolutePosition = GraphGeneratorHelper.GetPositionAreaRectangle(graphics, analogArea);
                plottingAreaRectangle.Y = absolutePosition.Y;
                plottingAreaRectangle.Height = absolutePosition.Height;
            }

            if (digitalArea.Visible)
            {
                var digitalPlottingAreaRectangle = GraphGeneratorHelper.GetPlottingAreaRectangle(digitalArea);
                if (float.IsNaN(digitalPlottingAreaRectangle.Y) && float.IsNaN(digitalPlottingAreaRectangle.Height))
                {
                    var absolutePosition = GraphGeneratorHelper.GetPositionAreaRectangle(graphics, digitalArea);
                    plottingAreaRectangle.Height += absolutePosition.Height;
                }
                else
                {
                    plottingAreaRectangle.Height += digitalPlottingAreaRectangle.Height;
                }
            }

            return plottingAreaRectangle;
        }

        /// <summary>
        /// <para>
        /// Draw the strip lines.
        /// </para>
        /// <para>
        /// The custom paint is called twice for each drawn point. It is not an deep error,
        /// only a perfomance issue.
        /// </para>
        /// </summary>
        /// <param name="graphics">The graphics canvas.</param>
        /// <param name="analogArea">The main chart area.</param>
        /// <param name="digitalArea">The digital chart area.</param>
        private void DrawStripLines(ChartGraphics graphics, ChartArea analogArea, ChartArea digitalArea)
        {
            // Prevents crashes if no data is selected to avoid an NaN during calculation.
            if (double.IsNaN(analogArea.AxisX.Maximum) || double.IsNaN(analogArea.AxisX.Minimum))
            {
                return;
            }

            // The boundaries must be updated, because digital area can change the height
            var visiblePeriod = GraphGeneratorHelper.GetChartAreaVisiblePeriod(analogArea, _mainAreaPeriod);
            var minimumTimeStamp = visiblePeriod.StartTime;
            var maximumTimeStamp = visiblePeriod.StopTime;

            // Paints a 5-pixel line for each highlight strip line inside the visible period, from
            // the top of the analog plot to the bottom of the combined rectangle, so one mark
            // spans both areas.
            using (var pen = new Pen(ColorStripline, 5))
            {
                var drawingArea = GetDrawingAreaRectangle(graphics, analogArea, digitalArea);

                foreach (var sLine in analogArea.AxisX.StripLines)
                {
                    var offset = DateTime.FromOADate(sLine.IntervalOffset);

                    if ((sLine.Title != DUMMY_STRIP_LINE_TITLE) || (offset < minimumTimeStamp) || (offset > maximumTimeStamp))
                    {
                        continue;
                    }

                    // OLE date to a relative position on the X axis, then to absolute pixels.
                    var drawingPositionX = (float)graphics.GetPositionFromAxis(analogArea.Name, AxisName.X, sLine.IntervalOffset);
                    drawingPositionX = graphics.GetAbsolutePoint(new PointF(drawingPositionX, 0)).X;

                    graphics.DrawLine(pen, new PointF(drawingPositionX, drawingArea.Y), new PointF(drawingPositionX, drawingArea.Bottom));
                }
            }
        }

        /// <summary>
        /// Draws the events.
        /// </summary>
        /// <param name="graphics">The graphics canvas.</param>
        /// <param name="analogArea">The main chart area.</param>
        /// <param name="digitalArea">The digital chart area.</param>
        private void DrawEvents(ChartGraphics graphics, ChartArea analogArea, ChartArea digitalArea)
        {
            // Draws each event in the visible period as a dashed line over both areas, with the
            // first line of its text turned 90 degrees at the top. Events closer than 11 pixels to
            // the plot's left edge or to the last drawn event are skipped, so their labels do not
            // overlap.
            if (!_chartState.ShowEvents || double.IsNaN(analogArea.AxisX.Maximum) || double.IsNaN(analogArea.AxisX.Minimum))
            {
                return;
            }

            graphics.SmoothingMode = SmoothingMode.Default;

            // here a cell can be written with an string length of 11 pixel (auto formated)
            // When the event are so near togeher they overwrite/concatenate the text
            float? lastDrawnPixelPosition = null;

            // the vertical start point was calculated wrong when the legend was hidden
            var visiblePeriod = GraphGeneratorHelper.GetChartAreaVisiblePeriod(analogArea, _mainAreaPeriod);
            var minimumTimeStamp = visiblePeriod.StartTime;
            var maximumTimeStamp = visiblePeriod.StopTime;
            var plottingAreaRectangle = GetDrawingAreaRectangle(graphics, analogArea, digitalArea);

            // Saved so the transform can be restored after each rotated label.
            var matrix = graphics.Transform; // saved offscreen matrix 

            using (var font = new Font(FontFamily.GenericSansSerif, 7, FontStyle.Regular))
            {
                using (var format = new StringFormat())
                {
                    format.Trimming = StringTrimming.EllipsisWord;
                    format.LineAlignment = StringAlignment.Near;

                    // Label box: as long as the plot is high, 11 pixels wide once rotated.
                    var size = new SizeF(plottingAreaRectangle.Height, 11); // 7 => 11

                    using (var pen = new Pen(Color.Black, 0.1f))
                    {
                        pen.DashStyle = DashStyle.Dash;

                        foreach (var pair in _eventBindings)
                        {
                            var key = pair.Key;

                            if (key < minimumTimeStamp)
                            {
                                continue;
                            }

                            // The map is sorted, so the first event at or past the view end ends
                            // the loop.
                            if (maximumTimeStamp <= key)
                            {
                                break;
                            }

                            var pixelPosition = (float)graphics.GetPositionFromAxis(analogArea.Name, AxisName.X, key.ToOADate());
                            pixelPosition = graphics.GetAbsolutePoint(new PointF(pixelPosition, 0)).X;

                            if (pixelPosition < plottingAreaRectangle.X + 11) // 7 to 11
                            {
                                continue;
                            }

                            if (lastDrawnPixelPosition != null && pixelPosition <= lastDrawnPixelPosition + 11) // 7 to 11
                            {
                                continue;
                            }

                            lastDrawnPixelPosition = pixelPosition;

                            // Draw the event line
                            graphics.DrawLine(pen, new PointF(pixelPosition, plottingAreaRectangle.Y), new PointF(pixelPosition, plottingAreaRectangle.Bottom));

                            var binding = pair.Value;
                            // Only the text up to the first line break is drawn.
                            var firstNewLine = binding.Text.IndexOf(Environment.NewLine, StringComparison.OrdinalIgnoreCase);
                            var txt = firstNewLine < 0 ? binding.Text : binding.Text.Substring(0, firstNewLine);

                            var point = new PointF(pixelPosition, plottingAreaRectangle.Y);

                            using (var transform = new Matrix())
                            {
                                // Rotates around the top of the event line so the text runs down
                                // along it.
                                transform.RotateAt(90, point);

                                graphics.Transform = transform;
                                var rect = new RectangleF(point, size);
                                graphics.DrawString(txt, font, Brushes.Black, rect, format);
                                graphics.Transform = matrix;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Single-area form of DrawEvents. When the plot position is NaN, the top comes from the
        /// area position and the height from the inner plot rectangle minus that top.
        /// </summary>
        private void DrawEvents(ChartGraphics graphics, ChartArea chartArea)
        {
            if (!_chartState.ShowEvents)
            {
                return;
            }

            // Prevents crashes if no data is selected to avoid an NaN during calculation.
            if (double.IsNaN(chartArea.AxisX.Maximum) || double.IsNaN(chartArea.AxisX.Minimum))
            {
                return;
            }

            graphics.SmoothingMode = SmoothingMode.Default;

            float? lastDrawnPixelPosition = null;

            var visiblePeriod = GraphGeneratorHelper.GetChartAreaVisiblePeriod(chartArea, _mainAreaPeriod);
            var minimumTimeStamp = visiblePeriod.StartTime;
            var maximumTimeStamp = visiblePeriod.StopTime;

            var plottingAreaRectangle = GraphGeneratorHelper.GetPlottingAreaRectangle(chartArea);

            // The height must be calculated if there is no legend
            if (float.IsNaN(plottingAreaRectangle.Y) && float.IsNaN(plottingAreaRectangle.Height))
            {
                var area = chartArea.Position;
                var absolutePosition = graphics.GetAbsoluteRectangle(new RectangleF(area.X, area.Y, area.Width, area.Height));
                plottingAreaRectangle.Y = absolutePosition.Y;

                var innerPlot = chartArea.InnerPlotPosition;
                plottingAreaRectangle.Height = graphics.GetAbsoluteRectangle(new RectangleF(innerPlot.X, innerPlot.Y, innerPlot.Width, innerPlot.Height)).Height - absolutePosition.Y;
            }

            var matrix = graphics.Transform; // saved offscreen matrix 

            using (var font = new Font(FontFamily.GenericSansSerif, 7, FontStyle.Regular))
            {
                using (var format = new StringFormat())
                {
                    format.Trimming = StringTrimming.EllipsisWord;
                    format.LineAlignment = StringAlignment.Near;

                    var size = new SizeF(plottingAreaRectangle.Height, 11); // 7 => 11

                    using (var pen = new Pen(Color.Black, 0.1f))
                    {
                        pen.DashStyle = DashStyle.Dash;

                        foreach (var pair in _eventBindings)
                        {
                            var key = pair.Key;

                            if (key < minimumTimeStamp)
                            {
                                continue;
                            }

                            if (maximumTimeStamp <= key)
                            {
                                break;
                            }

                            var pixelPosition = (float)graphics.GetPositionFromAxis(chartArea.Name, AxisName.X, key.ToOADate());
                            pixelPosition = graphics.GetAbsolutePoint(new PointF(pixelPosition, 0)).X;

                            if (pixelPosition < plottingAreaRectangle.X + 11) // 7 to 11
                            {
                                continue;
                            }

                            if (lastDrawnPixelPosition != null && pixelPosition <= lastDrawnPixelPosition + 11) // 7 to 11
                            {
                                continue;
                            }

                            lastDrawnPixelPosition = pixelPosition;

                            // Draw the event line
                            graphics.DrawLine(pen, new PointF(pixelPosition, plottingAreaRectangle.Y), new PointF(pixelPosition, plottingAreaRectangle.Bottom));

                            var binding = pair.Value;
                            var firstNewLine = binding.Text.IndexOf(Environment.NewLine, StringComparison.OrdinalIgnoreCase);
                            var txt = firstNewLine < 0 ? binding.Text : binding.Text.Substring(0, firstNewLine);

                            // Draw the string
                            var point = new PointF(pixelPosition, plottingAreaRectangle.Y);

                            using (var transform = new Matrix())
                            {
                                transform.RotateAt(90, point);

                                graphics.Transform = transform;
                                var rect = new RectangleF(point, size);
                                graphics.DrawString(txt, font, Brushes.Black, rect, format);
                                graphics.Transform = matrix;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the sub-axis check on every area.
        /// </summary>
        public void DisableUselessSubAxesY()
        {
            foreach (var chartArea in _chart.ChartAreas)
            {
                DisableUselessSubAxesY(chartArea);
            }
        }

        /// <summary>
        /// Determines whether subaxes Y are (not) needed, <b>false</b> otherwise the axis is disable..
        /// </summary>
        /// <param name="chartArea">The chart area.</param>
        private void DisableUselessSubAxesY(ChartArea chartArea)
        {
            if (chartArea == null)
            {
                throw new ArgumentNullException("chartArea");
            }

            // Left
            foreach (SubAxis axis in chartArea.AxisY.SubAxes)
            {
                // A sub-axis stays enabled only if the first enabled series using it has a Y axis
                // type other than None; otherwise the axis and its title are hidden.
                var enabled = false;

                foreach (var series in _chart.Series)
                {
                    if ((series.YSubAxisName != axis.Name) || !series.Enabled)
                    {
                        continue;
                    }

                    var axisKey = m_channelSetUpState[series.Name].Scale;
                    enabled = axisKey.YAxisType != YAxisType.None;
                    break;
                }

                axis.Enabled = enabled ? AxisEnabled.True : AxisEnabled.False;
                axis.TitleColor = enabled ? axis.LineColor : Color.Transparent;
            }

            // Right
            foreach (var axis in chartArea.AxisY2.SubAxes)
            {
                var enabled = false;

                foreach (var series in _chart.Series)
                {
                    if ((series.YSubAxisName != axis.Name) || !series.Enabled)
                    {
                        continue;
                    }

                    var axisKey = m_channelSetUpState[series.Name].Scale;
                    enabled = axisKey.YAxisType != YAxisType.None;
                    break;
                }

                axis.Enabled = enabled ? AxisEnabled.True : AxisEnabled.False;
                axis.TitleColor = enabled ? axis.LineColor : Color.Transparent;
            }
        }

        /// <summary>
        /// Create a chart series
        /// </summary>
        private Series CreateChartSeries(
            string key,
            string sequenceName,
            string measurementUnit,
            ChartArea chartArea,
            ChartSequenceType chartType,
            ChannelDataType dataType,
            IChannelSetUpState setUpState,
            byte precision,
            int groupNumber)
        {
            // Creates one series in the given area and registers it: sets the scale's unit and
            // data type, gives a color if none is set, names the series after area and key,
            // applies formatting, places digital traces, records the setup state under the series
            // name, attaches the sub-axis and adds the series and cursor legend items. Hidden
            // channels get the unchecked image and start disabled.
            setUpState.Scale.MeasurementUnit = measurementUnit;
            if (setUpState.Scale.ChannelDataType == ChannelDataType.Unknown)
            {
                setUpState.Scale.FixChannelDataType(dataType);
            }

            // First SequenceName without ColorName, then reuse IfNoColor
            if (setUpState.Formatting.Color == Color.Empty)
            {
                // Colors are given only to channels without one, so stored colors are kept.
                setUpState.Formatting.Color = _predefinedColors.GetNextColor();
            }

            var series = GraphGeneratorHelper.CreateSeries(chartType, dataType, precision);
            series.SetAttribute("SeriesGroup", groupNumber.ToString(CultureInfo.InvariantCulture));
            // The name starts with the area name; ReloadDataPoints and the label code rebuild or
            // match it.
            series.Name = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", chartArea.Name, key);
            series.ChartArea = chartArea.Name;

            #region ChannelState of setUpState modifies the appearance of the series (line type, color, scale, etc.)
            GraphGeneratorHelper.ApplyChannelFormatting(series, setUpState.Formatting);
            #endregion

            double smallHeightValue = 0;

            if (dataType == ChannelDataType.Digital)
            {
                const double HEIGHT_DIGITAL_TRACE = 1;

                // Low values run 1, 3, 5 and so on, and the trace is as high as the step height:
                // at step 1 the third digital series gets low 5, high 6 and index (5 − 1) / 2 + 1
                // = 3.
                smallHeightValue = m_digitalChannelLowValue + (_chartState.StepHeight * HEIGHT_DIGITAL_TRACE);

                // Calculate the index of the series
                // It is a index from bottom to top. Lowest axis has Index 1!
                // It is saved and used for recalculation after zooming
                var index = ((m_digitalChannelLowValue - 1) / 2) + 1;

                series.SetAttribute(DIGITAL_SERIES_HEIGHT_VALUE, smallHeightValue.ToString(CultureInfo.InvariantCulture));
                series.SetAttribute(DIGITAL_SERIES_LOW_VALUE, m_digitalChannelLowValue.ToString(CultureInfo.InvariantCulture));
                series.SetAttribute(DIGITAL_SERIES_INDEX, index.ToString(CultureInfo.InvariantCulture));

                // After low 23 the next value would be 25, and 25 + 1 ≥ 25 wraps it to 1, so 12
                // positions exist before traces reuse them.
                m_digitalChannelLowValue += 2;

                // In case of only few Digital Channels to show
                if ((m_digitalChannelLowValue + 1) >= DIGITAL_CHANNEL_UPPER_VALUE)
                {
                    m_digitalChannelLowValue = 1;
                }
            }

            setUpState.ChannelDisplayText = sequenceName;
            // Dictionary.Add throws if a series of this name is already registered.
            m_channelSetUpState.Add(series.Name, setUpState);

            var axisKeyNew = setUpState.Scale;
            var subAxisY = CreateIfNewSubAxisY(chartArea, measurementUnit, setUpState.Formatting.Color, axisKeyNew, dataType);

            #region ExtraSection for digital channels

            if (dataType == ChannelDataType.Digital)
            {
                // The digital axis is raised so the new trace fits: at least 25, or one above its
                // high value.
                subAxisY.Maximum = Math.Max(DIGITAL_CHANNEL_UPPER_VALUE, smallHeightValue + 1);
            }
            #endregion

            subAxisY.LabelStyle.Format = GraphGeneratorHelper.LabelStyleFormatString(subAxisY, setUpState.Scale.IsExponentialYAxisLabelAllowed);

            // The legend text is the sub-axis title; ApplySettingsToYAxis sorts series by it.
            series.LegendText = subAxisY.Title;

            _chart.Series.Add(series);

            var seriesLegendItem = CreateSeriesLegendItem(key, sequenceName, series);
            _chart.Legends[(int)LegendTypeEnum.Series].CustomItems.Add(seriesLegendItem);

            var valueCursorLegendItem = GraphGeneratorHelper.CreateValueCursorLegendItem(key, sequenceName, series);
            _chart.Legends[(int)LegendTypeEnum.ValueCursor].CustomItems.Add(valueCursorLegendItem);
            
            // A hidden channel keeps its series and legend items but starts disabled, with its
            // cursor item disabled too.
            if (!setUpState.Visible)
            {
                seriesLegendItem.Cells[0].Image = _imageUnchecked;
                series.Enabled = false;
                valueCursorLegendItem.Enabled = false;
            }

            return series;
        }

        /// <summary>
        /// Create new axis unless same axis is exist within the chart.
        /// </summary>
        private SubAxis CreateIfNewSubAxisY(ChartArea chartArea, string measurementUnit, Color color, IChannelScale axisKey, ChannelDataType channelType)
        {
            // Returns the existing sub-axis of an equal scale, recolored black when reused;
            // otherwise builds one with the scale's limits, grid style and interval, adds it to
            // the area and records it in _axes.
            foreach (var availableAxisKey in _axes.Keys)
            {
                // Here show all axis as separated
                if (!availableAxisKey.Equals(axisKey))
                {
                    continue;
                }

                var subAxisY = _axes[availableAxisKey];
                GraphGeneratorHelper.SetSubAxisColor(subAxisY, Color.Black);
                return subAxisY;
            }

            var subAxis = GraphGeneratorHelper.CreateSubAxisY(
                axisKey.UniqueKey, measurementUnit, color, channelType, UseLargeLabels);

            // A disabled grid uses NotSet as line style; a custom interval applies to both major
            // and minor grids, otherwise the control picks the interval.
            ChartDashStyle gridLayoutAsStyle = (ChartDashStyle)_chartState.GridLineStyle;
            if (axisKey.GridLayout == GridLayout.Disabled)
            {
                gridLayoutAsStyle = ChartDashStyle.NotSet;
            }

            if (axisKey.GridLayout == GridLayout.EnabledWithCustomInterval)
            {
                subAxis.MajorGrid.Interval = axisKey.CustomGridInterval;
                subAxis.MinorGrid.Interval = axisKey.CustomGridInterval;
            }
            else
            {
                // Let the control decide
                subAxis.MajorGrid.Interval = double.NaN;
                subAxis.MinorGrid.Interval = double.NaN;
            }

            // If no scaling is used the grid style is not applied!
            subAxis.MajorGrid.LineColor = Color.Black;
            subAxis.MajorGrid.LineStyle = gridLayoutAsStyle;
            subAxis.MajorGrid.LineWidth = _chartState.GridPenWidth;
            subAxis.MinorGrid.LineColor = Color.Black;
            subAxis.MinorGrid.LineStyle = gridLayoutAsStyle;
            subAxis.MinorGrid.LineWidth = _chartState.GridPenWidth;

            subAxis.Minimum = axisKey.Minimum;
            subAxis.Maximum = axisKey.Maximum;

            subAxis.LabelStyle.Format = GraphGeneratorHelper.LabelStyleFormatString(subAxis, axisKey.IsExponentialYAxisLabelAllowed);

            GraphGeneratorHelper.AddSubAxisYToChart(chartArea, subAxis);
            if (_axes.ContainsKey(axisKey))
            {
                _axes[axisKey] = subAxis;
            }
            else
            {
                _axes.Add(axisKey, subAxis);
            }

            return subAxis;
        }

        private LegendItem CreateSeriesLegendItem(string channelId, string legendTitle, DataPointAttributes series)
        {
            // Builds a series legend item with four cells in a fixed order, checkbox image, series
            // symbol, title and an empty value cell, which other methods address by index. The
            // series is kept in Tag.
            var legendItem = new LegendItem
            {
                Color = series.Color,
                Tag = series,
                Style = LegendImageStyle.Line,
                BorderWidth = 2,
                ShadowOffset = 0,
                Name = channelId
            };

            var textImage = new LegendCell
            {
                CellType = LegendCellType.Image,
                Image = _imageChecked,
                ImageTranspColor = Color.Red // Info: ImageTransparentColor not longer needed!
            };
            legendItem.Cells.Add(textImage);

            var colorMarker = new LegendCell
            {
                CellType = LegendCellType.SeriesSymbol
            };
            legendItem.Cells.Add(colorMarker);

            var titleCell = new LegendCell
            {
                Alignment = ContentAlignment.MiddleLeft,
                Text = legendTitle
            };
            legendItem.Cells.Add(titleCell);

            var valueCell = new LegendCell
            {
                Alignment = ContentAlignment.MiddleLeft
            };
            legendItem.Cells.Add(valueCell);

            return legendItem;
        }

        /// <summary>
        /// Updates the zoom position.
        /// </summary>
        private void UpdateZoomPosition()
        {
            // Reads the X zoom window back from the view: axis 0..200 with view 50..150 gives
            // factor 0.5 and window 25–75, clamped to 0–100.
            if (_chart.ChartAreas.Count == 0)
            {
                return;
            }

            var chartArea = _chart.ChartAreas[0];
            var xMin = chartArea.AxisX.Minimum;
            var xViewMin = chartArea.AxisX.View.GetViewMinimum();
            var xMax = chartArea.AxisX.Maximum;
            var xViewMax = chartArea.AxisX.View.GetViewMaximum();

            var scale = xMax - xMin;
            var factor = 100 / scale;

            m_zoomPosition.LeftZoomPosition = Math.Max((xViewMin - xMin) * factor, 0);
            m_zoomPosition.RightZoomPosition = Math.Min((xViewMax - xMin) * factor, 100);
        }

        /// <summary>
        /// Calculates the number of the needed data sets
        /// </summary>
        /// <param name="chartArea">The chart area.</param>
        /// <param name="period">The period.</param>
        /// <returns>The width in pixel.</returns>
        private float CalculateWidthInPixels(ChartArea chartArea, IPeriod period)
        {
            // Turns the period into a pixel width on the area's X axis, rounded down to a multiple
            // of 50 and at least 150: 437 pixels give 400, 120 give 150.
            var pixelStart = (float)chartArea.AxisX.ValueToPixelPosition(period.StartTime.ToOADate());
            var pixelEnd = (float)chartArea.AxisX.ValueToPixelPosition(period.StopTime.ToOADate());

            var widthInPixel = pixelEnd - pixelStart;

            // fast fix if the axis are not set yet!
            if (widthInPixel == 0.0f)
            {
                // A zero width, as when the axis is not laid out yet, becomes the chart width
                // minus 150, at least 150.
                widthInPixel = (float)Math.Max(_chart.Width - 150, 150);
            }

            var convert = (int)widthInPixel / 50;

            return Math.Max(convert * 50, 150);
        }

        /// <summary>
        /// Raised only when someone listens.
        /// </summary>
        private void RaiseValueCursorChangedEvent(DateTime timestamp)
        {
            if (ValueCursorChanged == null)
            {
                return;
            }

            ValueCursorChanged(this, new ValueCursorChangedEventArgs(timestamp));
        }

        /// <summary>
        /// Percent height of the analog area: the X label pixels become a percentage of the chart
        /// height and, with the top and bottom space, are taken from 100 before the ratio is
        /// applied. A 470 px chart with 47 px labels, top 3, bottom 12 and ratio 75 gives 56.25.
        /// </summary>
        private float GetAnalogAreaHeight(int chartHeightInPixel, float topHeight, float bottomHeight, int ratio, int xAxisHeightInPixel)
        {
            var textHeight = 100.0f * xAxisHeightInPixel / chartHeightInPixel;

            var height = ratio / 100.0f * (100 - (topHeight + bottomHeight) - textHeight);

            return height;
        }

        /// <summary>
        /// Moves the digital channels from one area to another.
        /// </summary>
        /// <param name="fromArea">From area.</param>
        /// <param name="toArea">To area.</param>
        private void MoveDigitalChannels(ChartArea fromArea, ChartArea toArea)
        {
            // Moves every digital series of fromArea, with its sub-axis, to toArea and fixes its Y
            // axis type. A series whose scale has no recorded sub-axis is skipped. If the sub-axis
            // cannot be found in toArea after the move, the state is logged and the series
            // disabled and marked invisible.
            if ((fromArea == null) || (toArea == null))
            {
                return;
            }

            foreach (var series in _chart.Series)
            {
                var chartType = (ChannelDataType)Enum.Parse(typeof(ChannelDataType), series.GetAttribute("ChannelDataType"));

                if (!((chartType == ChannelDataType.Digital) && (series.ChartArea == fromArea.Name)))
                {
                    continue;
                }

                var channelSetUpState = m_channelSetUpState[series.Name];
                var axisKey = channelSetUpState.Scale;
                SubAxis axis;
                if (!_axes.TryGetValue(axisKey, out axis))
                {
                    continue;
                }

                var axisName = axis.Name;

                // The sub-axis may be under Y or Y2, so both are searched.
                MoveSubAxis(axisName, fromArea.AxisY, toArea);
                MoveSubAxis(axisName, fromArea.AxisY2, toArea);

                // Fix chart area and yaxis type
                axis = FindSubAxisByName(axisName, toArea);
                // The series follows its sub-axis to the new area, primary or secondary by where
                // the axis ended up.
                if (axis != null)
                {
                    series.YAxisType = axis.Type == AxisName.Y ? AxisType.Primary : AxisType.Secondary;
                    series.ChartArea = toArea.Name;

                    continue;
                }

                LogState(fromArea, toArea, axisName, series);

                // No need for channel any longer!
                series.Enabled = false;
                // Marking the setup state invisible keeps the channel hidden in later layouts.
                channelSetUpState.Visible = false;
            }
        }

        /// <summary>
        /// Logs the missing axis and lists the series and sub-axes of both areas; errors while
        /// logging are logged as well and not thrown on.
        /// </summary>
        private void LogState(ChartArea fromArea, ChartArea toArea, string axisName, Series series)
        {
            try
            {
                _logger.Error("Cannot find the axis {0} for the series {1} in area {2}.", axisName, series.Name, toArea.Name);
                _logger.Error("Available series:");

                for (var i = 0; i < _chart.Series.Count; i++)
                {
                    var serie = _chart.Series[i];
                    _logger.Error("{0} ({1}): YSubAxisName: {2}", serie.Name, serie.Enabled ? "Enabled" : "Disabled", serie.YSubAxisName);
                }

                _logger.Error("Available axes (FromArea) Y1:");
                foreach (SubAxis subAxis in fromArea.AxisY.SubAxes)
                {
                    _logger.Error("{0} ({1})", subAxis.Name, subAxis.Enabled == AxisEnabled.True ? "Enabled" : "Disabled");
                }

                _logger.Error("Available axes (FromArea) Y2:");
                foreach (SubAxis subAxis in fromArea.AxisY2.SubAxes)
                {
                    _logger.Error("{0} ({1})", subAxis.Name, subAxis.Enabled == AxisEnabled.True ? "Enabled" : "Disabled");
                }

                _logger.Error("Available axes (ToArea) Y1:");
                foreach (SubAxis subAxis in toArea.AxisY.SubAxes)
                {
                    _logger.Error("{0} ({1})", subAxis.Name, subAxis.Enabled == AxisEnabled.True ? "Enabled" : "Disabled");
                }

                _logger.Error("Available axes (ToArea) Y2:");
                foreach (SubAxis subAxis in toArea.AxisY2.SubAxes)
                {
                    _logger.Error("{0} ({1})", subAxis.Name, subAxis.Enabled == AxisEnabled.True ? "Enabled" : "Disabled");
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }

        /// <summary>
        /// Searches the Y sub-axes first, then Y2; returns null if no name matches.
        /// </summary>
        private SubAxis FindSubAxisByName(string axisName, ChartArea chartArea)
        {
            if (chartArea == null)
            {
                throw new ArgumentNullException("chartArea");
            }

            foreach (SubAxis axis in chartArea.AxisY.SubAxes)
            {
                if (axis.Name == axisName)
                {
                    return axis;
                }
            }

            foreach (SubAxis axis in chartArea.AxisY2.SubAxes)
            {
                if (axis.Name == axisName)
                {
                    return axis;
                }
            }

            return null;
        }

        /// <summary>
        /// Moves the first sub-axis with that name from the given axis into the area through the
        /// helper and returns it, or null if it is not there.
        /// </summary>
        private SubAxis MoveSubAxis(string axisName, Axis axis, ChartArea chartArea)
        {
            for (var i = 0; i < axis.SubAxes.Count; i++)
            {
                var subAxis = axis.SubAxes[i];

                if (axisName != subAxis.Name)
                {
                    continue;
                }

                subAxis.ParentAxis.SubAxes.Remove(subAxis);
                GraphGeneratorHelper.AddSubAxisYToChart(chartArea, subAxis);
                return subAxis; // this could let the enabled axis index be 0 but its ok
            }

            return null;
        }

        /// <summary>
        /// Gets the selected channel types.
        /// </summary>
        /// <param name="measurementGroups">The measurement groups.</param>
        /// <returns>The selected channel type.</returns>
        private SelectedChannelTypes GetSelectedChannelTypes(IList<MeasurementGroup> measurementGroups)
        {
            // Like VisibleChannelTypes, but over the configured channels of all groups, shown or
            // not; null or empty input gives None.
            if (measurementGroups == null ||  measurementGroups.Count < 1)
            {
                return SelectedChannelTypes.None;
            }

            var selectedChannelTypes = SelectedChannelTypes.None;

            foreach (var group in measurementGroups)
            {
                foreach (var combined in group.ChannelList)
                {
                    switch (combined.DataType)
                    {
                        case ChannelDataType.Analog:
                        case ChannelDataType.Status:
                        case ChannelDataType.Counter:
                            selectedChannelTypes |= SelectedChannelTypes.Analogue;
                            break;

                        case ChannelDataType.Digital:
                            selectedChannelTypes |= SelectedChannelTypes.Digital;
                            break;
                    }

                    // Returns at once when both types are found.
                    if (selectedChannelTypes == (SelectedChannelTypes.Analogue | SelectedChannelTypes.Digital))
                    {
                        return selectedChannelTypes;
                    }
                }
            }

            return selectedChannelTypes;
        }

        /// <summary>
        /// A group's own period and the shift that moves its times onto the main period: plotted
        /// times are group times plus Shift, and chart times minus Shift are looked up in the
        /// group.
        /// </summary>
        private class VirtualChartArea
        {
            public VirtualChartArea(IPeriod period, TimeSpan shift)
            {
                Period = period;
                Shift = shift;
            }

            public IPeriod Period { get; private set; }

            public TimeSpan Shift { get; private set; }
        }

        /// <summary>
        /// Provides a mechanism for releasing unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // No finalizer work is left once the chart is disposed here.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Provides a mechanism for releasing unmanaged resources.
        /// </summary>
        /// <param name="disposing">Indication if called through Dispose() method.</param>
        private void Dispose(bool disposing)
        {
            // Does nothing if the chart is already disposed. Otherwise each area is taken from the
            // front, removed from the chart and disposed before the chart itself.
            if (disposing)
            {
                if (!_chart.IsDisposed)
                {
                    while (_chart.ChartAreas.Count > 0)
                    {
                        // Chart does not Dispose all ChartAreas
                        var area = _chart.ChartAreas[0];
                        _chart.ChartAreas.RemoveAt(0);
                        area.Dispose();

                        // don't dispose also AxisX, AxisX2 because the the crahs in ChartArea.Calc()
                    }

                    _chart.Dispose();
                }
            }
        }
        #endregion

        /// <summary>
        /// Provides the number type of active chart areas for common usage.
        /// </summary>
        [Flags]
        private enum SelectedChannelTypes
        {
            /// <summary>
            /// None is zero so flags combine with |; both bits set means both area types are
            /// needed.
            /// </summary>
            None,
            Analogue = 1 << 0,
            Digital = 1 << 1
        }
    }
}
