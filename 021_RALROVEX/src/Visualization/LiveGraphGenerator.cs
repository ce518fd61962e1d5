/*
 * Drives a live data view that can show channel readings in three ways: as a time-based line chart
 * in one chart area, as bar controls, or as digital readout controls in a flow panel. CreateChart,
 * CreateBarChart or ShowDigitalGauge builds the view from a template and registers each channel's
 * setup under a "number:deviceId" key. DrawChart, DrawBarChart or UpdateDigitals then route each
 * incoming reading to the item with the matching key. The chart path keeps state across calls: the
 * sub axis table, the next digital baseline and the current chart setup. ApplyChartSetUp turns
 * that state into step heights, Y sub axes and X grid spacing, and mouse moves fill a value cursor
 * legend from the nearest data point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.LiveDataInterfaces;
using Jalvirio.Fdm.Common.Resources.BusinessEntities;
using AutoRanging;

/// <summary>
/// Live Graph Generator
/// </summary>
namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
    public class LiveGraphGenerator : IDisposable
    {
        /// <summary>
        /// Multiplier applied to the chart setup's step height when placing digital traces. At 1, a
        /// step height of 1 lifts a trace's high level one unit above its low level.
        /// </summary>
        private const double DigitalSeriesScaleFactor = 1;
        /// <summary>
        /// Digital traces sit on odd baselines from 1 up to this value, so 12 traces fit before the
        /// baselines wrap. Every digital sub axis is also kept at least this tall.
        /// </summary>
        private const int DigitalChannelUpperValue = 25;
        /// <summary>
        /// Names of custom series attributes that hold a digital trace's layout as
        /// invariant-culture strings: its slot index, the Y values drawn for off and on, and the
        /// texts shown for those two states. DrawChart, ChangeStepHeight, UpdateBottomLegend and
        /// ApplySettingsToYAxis read them back.
        /// </summary>
        private const string DigitalSeriesIndex = "Index";
        private const string DigitalSeriesLowValue = "LowValue";
        private const string DigitalSeriesHeightValue = "HeightValue";
        private const string DigitalSeriesLowText = "LowText";
        private const string DigitalSeriesHeightText = "HeightText";
        /// <summary>
        /// Threshold for axis or data maxima above which label formats switch from fixed-point to
        /// exponent or general notation.
        /// </summary>
        private const int MaximumAxisValue = 1000;

        #region private Fields

        /// <summary>
        /// Relative paths of the checkbox images shown in series legend items; the constructor
        /// turns them into absolute paths under the application base directory.
        /// </summary>
        private readonly string _imageChecked = @"Resources\chk_checked.png";
        private readonly string _imageUnchecked = @"Resources\chk_unchecked.png";
        private readonly FlowLayoutPanel m_LayoutPanel;
        private readonly PredefinedColors _predefinedColors = new PredefinedColors();
        /// <summary>
        /// Channel setups keyed by "number:deviceId", the same string used as the name of each
        /// series, bar and legend item. Every Create/Show method rebuilds it. Formatting, axis and
        /// bar updates look entries up by name and throw if a key is missing.
        /// </summary>
        private readonly IDictionary<string, IChannelSetUpState> m_channelSetUpState = new Dictionary<string, IChannelSetUpState>();
        /// <summary>
        /// Y sub axes created so far, keyed by channel scale so that channels with an equal scale
        /// share one axis. It is cleared whenever the chart is rebuilt or the sub axes are reset.
        /// </summary>
        private IDictionary<IChannelScale, Dundas.Charting.WinControl.SubAxis> m_axes = new Dictionary<IChannelScale, Dundas.Charting.WinControl.SubAxis>();
        private IChartSetUpState m_chartState;
        /// <summary>
        /// Selection list from the last template passed to CreateChart or CreateBarChart.
        /// MultipleDevices reads it to decide whether value cursor names include a device name.
        /// </summary>
        private IList<ILiveChannelSelection> m_selectedLiveChannels;
        private readonly Dundas.Charting.WinControl.Chart m_chart;
        /// <summary>
        /// Baseline Y value that the next digital series gets in CreateChartSeries. CreateChart
        /// resets it to 1, and each digital series advances it by 2.
        /// </summary>
        private int m_digitalChannelLowValue;

        #endregion private Fields

        #region Properties

        /// <summary>
        /// When true, CreateChartArea gives the chart area 66 percent of the chart height instead
        /// of 96.
        /// </summary>
        public bool UseSmallChartArea { get; set; }

        public Dundas.Charting.WinControl.Chart Chart
        {
            get { return m_chart; }
        }

        public FlowLayoutPanel LayoutPanel
        {
            get { return m_LayoutPanel; }
        }

        public IDictionary<string, IChannelSetUpState> ChannelSetUpStates
        {
            get { return m_channelSetUpState; }
        }

        /// <summary>
        /// Indexes Legends by the enum's integer value, so the enum values must match the order in
        /// which InitializeLineChart adds the default and value cursor legends.
        /// </summary>
        public bool ValueCursorEnabled
        {
            get { return m_chart.Legends[(int)LegendTypeEnum.ValueCursor].Enabled; }
            set { m_chart.Legends[(int)LegendTypeEnum.ValueCursor].Enabled = value; }
        }

        public IChartSetUpState ChartSetUpState
        {
            get { return m_chartState; }
        }

        /// <summary>
        /// Resolves device names for value cursor items and bar tooltips, and is handed to every
        /// digital control. CreateChartLegends calls it without a null check, so it must be set
        /// before CreateChart runs for channels that get a series.
        /// </summary>
        public ITopologyService TopologyService { get; set; }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// The chart and the panel are built once here; later Create/Show calls reuse them and only
        /// replace their content.
        /// </summary>
        public LiveGraphGenerator()
        {
            m_chart = InitializeLineChart();
            m_LayoutPanel = InitializeLayoutPanel();

            // Both image paths are readonly, so they can only be made absolute here in the
            // constructor.
            string startPath = AppDomain.CurrentDomain.BaseDirectory;
            _imageChecked = System.IO.Path.Combine(startPath, _imageChecked);
            _imageUnchecked = System.IO.Path.Combine(startPath, _imageUnchecked);
        }

        #endregion Constructor

        #region Layout Panel Handling

        /// <summary>
        /// Both handlers re-equalize row heights, so adding a control or resizing the panel keeps
        /// the digital controls of one visual row at the same height.
        /// </summary>
        private FlowLayoutPanel InitializeLayoutPanel()
        {
            var panel = new FlowLayoutPanel
            {
                AutoScroll = true,
                Name = "layoutPanel",
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.LeftToRight,
            };
            panel.SizeChanged += PanelOnSizeChanged;
            panel.ControlAdded += PanelOnControlAdded;
            return panel;
        }

        private void PanelOnControlAdded(object sender, ControlEventArgs e)
        {
            AdjustChildrenHeightInSameRow((FlowLayoutPanel)sender);
        }

        private void PanelOnSizeChanged(object sender, EventArgs e)
        {
            AdjustChildrenHeightInSameRow((FlowLayoutPanel)sender);
        }

        /// <summary>
        /// Walks the panel's controls in order and groups them into visual rows; a control whose
        /// Left is not to the right of the previous control's Left starts a new row. When a row
        /// closes, every DigitalControl in it takes the tallest OptimalSize.Height among that row's
        /// DigitalControls, and other controls keep their height. A row is processed only when the
        /// first control of the next row is reached. For example, lefts 0, 100, 200, 0 close the
        /// first row at the fourth control.
        /// </summary>
        private void AdjustChildrenHeightInSameRow(FlowLayoutPanel panel)
        {
            // adapt the controls in lines
            // 1234 |Height=32
            // 5    |Height=16
            Control previous = null;
            var rowControls = new List<Control>();
            foreach (Control control in panel.Controls)
            {
                // new row
                if (previous != null && previous.Left >= control.Left)
                {
                    // calculate max
                    int maxHeight = int.MinValue;
                    foreach (Control controlInRow in rowControls)
                    {
                        var digital = controlInRow as DigitalControl;
                        if (digital != null && digital.OptimalSize.Height > maxHeight)
                        {
                            maxHeight = digital.OptimalSize.Height;
                        }
                    }
                    // set max
                    foreach (Control controlInRow in rowControls)
                    {
                        // Only DigitalControls are resized, so a row without any of them never
                        // applies the int.MinValue start value.
                        if (controlInRow is DigitalControl)
                        {
                            controlInRow.Height = maxHeight;
                        }
                    }
                    rowControls.Clear();
                }
                rowControls.Add(control);
                previous = control;
            }
        }

        #endregion Layout Panel Handling
        #region Private Helper Functions

        /// <summary>
        /// Two live channels count as the same when both are present and share channel number and
        /// device database id. A null on either side gives false, which also covers a channel the
        /// template could not find.
        /// </summary>
        private static bool IsSameLiveChannel(ILiveChannel first, ILiveChannel second)
        {
            if (first == null || second == null) 
            { 
                return false;
            }
            if (first.Number != second.Number)
            {
                return false;
            }
            return first.Device.DatabaseId == second.Device.DatabaseId;
        }

        /// <summary>
        /// Initializes the graph component.
        /// </summary>
        private Dundas.Charting.WinControl.Chart InitializeLineChart()
        {
            // The fixed size and location are only starting values, since Dock Fill lets the
            // parent layout size the chart.
            var chart = new Dundas.Charting.WinControl.Chart
            {
                TabIndex = 0,
                Text = GraphGeneratorHelper.DefaultName,
                Dock = DockStyle.Fill,
                BackColor = Color.Empty,
                Cursor = Cursors.Default,
                Size = new Size(800, 250),
                Location = new Point(0, 0),
                AlwaysRecreateHotregions = true,
                Palette = Dundas.Charting.WinControl.ChartColorPalette.SemiTransparent,
                AntiAliasing = Dundas.Charting.WinControl.AntiAliasing.Graphics,
            };

            // MouseMove drives the value cursor, and PostPaint draws the sub axis unit strings
            // after each paint.
            chart.MouseMove += OnMouseMove;
            chart.PostPaint += OnPostPaint;

            // The default legend is added first and the value cursor legend second; index access
            // through LegendTypeEnum depends on this order.
            var defaultLegend = new Dundas.Charting.WinControl.Legend
            {
                Name = GraphGeneratorHelper.DefaultName,
                Enabled = false,
            };
            chart.Legends.Add(defaultLegend);

            var valueCursor = new Dundas.Charting.WinControl.Legend
            {
                Name = LegendTypeEnum.ValueCursor.ToString(),
                Enabled = false,
                Docking = Dundas.Charting.WinControl.LegendDocking.Bottom,
                BackColor = Color.Transparent,
                DockInsideChartArea = false,
                TableStyle = Dundas.Charting.WinControl.LegendTableStyle.Wide
            };
            valueCursor.Position.Auto = true;
            chart.Legends.Add(valueCursor);

            return chart;
        }

        /// <summary>
        /// Builds the one chart area that series and sub axes attach to by
        /// GraphGeneratorHelper.DefaultName. The X axis spans the period as OLE automation dates,
        /// the same unit DrawChart uses for point X values. Position values are percentages of the
        /// chart: the area starts 3 percent from the top, takes 99 percent of the width, and 96 or
        /// 66 percent of the height depending on UseSmallChartArea. Y axis labels are hidden here
        /// and grid lines switched on for the area's axes.
        /// </summary>
        private Dundas.Charting.WinControl.ChartArea CreateChartArea(IPeriod period)
        {
            if (period == null)
            {
                throw new ArgumentNullException("period");
            }

            // chart area
            var chartArea = new Dundas.Charting.WinControl.ChartArea
            {
                Name = GraphGeneratorHelper.DefaultName,
                ShadowOffset = 3,
                BorderWidth = 1,
                BorderStyle = Dundas.Charting.WinControl.ChartDashStyle.Solid
            };

            chartArea.AxisX.Margin = false;
            chartArea.AxisX.MajorGrid.LineColor = Color.Gray;
            chartArea.AxisY.MajorGrid.LineColor = Color.Gray;
            chartArea.AxisX.LabelsAutoFitStyle =  // Avoid overlapping X axis labels
                Dundas.Charting.WinControl.LabelsAutoFitStyle.WrapWords;

            // X axis
            chartArea.AxisX.LabelStyle.Format = DateTimeFormatter.LongTimeFormat;
            chartArea.AxisX.Minimum = period.StartTime.ToOADate();
            chartArea.AxisX.Maximum = period.StopTime.ToOADate();

            // redefine head
            chartArea.Position.Height = UseSmallChartArea ? 66 : 96;
            // redefine width
            chartArea.Position.Width = 99;
            // redefine the left side
            chartArea.Position.X = 0;
            // redefine the top side
            chartArea.Position.Y = 3;

            // hide the Y axis labels
            chartArea.AxisY.LabelStyle.Enabled = false;

            // show Y grid lines for all subaxes
            GraphGeneratorHelper.EnableAxisXMajorGrid(chartArea, true);
            GraphGeneratorHelper.EnableAxisYMajorGrid(chartArea, true);

            return chartArea;
        }

        /// <summary>
        /// Creates one series for a selected channel and registers its setup under
        /// "number:deviceId". Analog channels get a general series and digital channels a line
        /// series with on/off texts; any other type yields null, yet the setup is still registered
        /// and a series legend item still added. It needs m_chartState to be set and a chart area
        /// named DefaultName to exist, which CreateChart ensures. The setup dictionary uses Add, so
        /// selecting the same channel number on the same device twice throws.
        /// </summary>
        private Dundas.Charting.WinControl.Series CreateChartSeries(ILiveChannelSelection selectedChannel)
        {
            Dundas.Charting.WinControl.Series series = null;

            ILiveChannel channel = selectedChannel.LiveChannel;

            string name = String.Format(CultureInfo.InvariantCulture,
                "{0}:{1}",
                channel.Number,
                channel.Device.DatabaseId);

            IChannelSetUpState channelSetUp = selectedChannel.ChannelSetUp;
            // A channel without a color takes the next predefined color. The choice is written
            // back into its setup, so later formatting and legends use the same color.
            if (channelSetUp.Formatting.Color == Color.Empty)
            {
                // auto color
                channelSetUp.Formatting.Color = _predefinedColors.GetNextColor();
            }

            m_channelSetUpState.Add(name, channelSetUp);

            switch (channel.Type)
            {
                case ChannelTypes.Analog:
                    series = GraphGeneratorHelper.CreateSeries(ChartSequenceType.General, ChannelDataType.Analog,
                    channel.DecimalPlaces);
                    break;
                case ChannelTypes.Digital:
                    series = GraphGeneratorHelper.CreateSeries(ChartSequenceType.Line, ChannelDataType.Digital,
                        channel.DecimalPlaces);
                    series.SetAttribute(DigitalSeriesHeightText, Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.DigitalChannelDefaultValueForOn);
                    series.SetAttribute(DigitalSeriesLowText, Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.DigitalChannelDefaultValueForOff);
                    break;
            }

            if (series != null)
            {
                series.Name = name;
                series.ChartArea = GraphGeneratorHelper.DefaultName;
                series.Enabled = selectedChannel.ChannelSetUp.Visible;

                GraphGeneratorHelper.ApplyChannelFormatting(series, channelSetUp.Formatting);

                double maxValue = 0;

                // Digital layout example: the first digital series has baseline 1, slot index (1 -
                // 1) / 2 + 1 = 1 and, with step height 1, a high value of 2. The baseline then
                // moves to 3, giving index 2 and high 4 for the next series. After baseline 23
                // (index 12) it would move to 25; since 25 + 1 >= 25 it wraps to 1, so a 13th
                // digital channel shares the first slot.
                if (channel.Type == ChannelTypes.Digital)
                {
                    maxValue = m_digitalChannelLowValue + m_chartState.StepHeight * DigitalSeriesScaleFactor;

                    int index = (m_digitalChannelLowValue - 1) / 2 + 1;

                    series.SetAttribute(DigitalSeriesHeightValue,
                                        maxValue.ToString(CultureInfo.InvariantCulture));
                    series.SetAttribute(DigitalSeriesLowValue,
                                        m_digitalChannelLowValue.ToString(CultureInfo.InvariantCulture));
                    series.SetAttribute(DigitalSeriesIndex,
                                        index.ToString(CultureInfo.InvariantCulture));
                    // Consecutive digital series sit two units apart, so at step height 1 there is
                    // a one-unit gap between one trace's high level and the next trace's low
                    // level.
                    m_digitalChannelLowValue += 2;
                    // reset the start index for the next digital channel
                    if (m_digitalChannelLowValue + 1 >= DigitalChannelUpperValue)
                    {
                        m_digitalChannelLowValue = 1;
                    }
                }

                // The data type is passed to the sub axis; only analog and digital channels reach
                // this point, since only those produce a series. An existing sub axis whose scale
                // equals this channel's scale is reused; otherwise a new one is created with the
                // scale's minimum and maximum.
                ChannelDataType dataType = ChannelDataType.None;

                if (channel.Type == ChannelTypes.Analog)
                {
                    dataType = ChannelDataType.Analog;
                }
                else if (channel.Type == ChannelTypes.Digital)
                {
                    dataType = ChannelDataType.Digital;
                }

                // sub axis Y
                var subAxisY = CreateIfNewSubAxisY(m_chart.ChartAreas[GraphGeneratorHelper.DefaultName],
                    channel.Unit, channelSetUp.Formatting.Color, channelSetUp.Scale, dataType);

                // if there were a min and max in the channel,
                // we should apply them to the sub axis y


                if (channel.Type != ChannelTypes.Digital)
                {
                    // A channel zoom range is applied only when both bounds are numbers. Reversed
                    // bounds are swapped so Minimum never exceeds Maximum, e.g. zoom 100 to 0
                    // gives 0 to 100.
                    if (!float.IsNaN(channel.LowerZoom) && !float.IsNaN(channel.UpperZoom))
                    {
                        if (channel.LowerZoom <= channel.UpperZoom)
                        {
                            subAxisY.Minimum = channel.LowerZoom;
                            subAxisY.Maximum = channel.UpperZoom;
                        }
                        else
                        {
                            subAxisY.Minimum = channel.UpperZoom;
                            subAxisY.Maximum = channel.LowerZoom;
                        }
                    }
                }

                // A digital axis stays at least 25 units tall and always reaches one unit above
                // this series' high level; a high of 30 gives a maximum of 31.
                if (channel.Type == ChannelTypes.Digital)
                {
                    subAxisY.Maximum = Math.Max(DigitalChannelUpperValue, maxValue + DigitalSeriesScaleFactor);
                }

                // An axis topping out above 1000 gets exponent labels and others get whole
                // numbers; ApplySettingsToYAxis later replaces this format.
                subAxisY.LabelStyle.Format = subAxisY.Maximum > MaximumAxisValue ? "E0" : "F0";

                // The legend text becomes the sub axis title, which ApplySettingsToYAxis combines
                // with the series name as its sort key.
                series.LegendText = subAxisY.Title;
            }

            CreateChartLegends(name
                , series
                , channel);

            return series;
        }

        /// <summary>
        /// Adds a series legend entry for every channel type except None, and a value cursor entry
        /// only when a series exists. The value cursor entry stores the channel in its Tag, which
        /// UpdateBottomLegend casts back to read decimal places, and follows the series' enabled
        /// state. With channels from more than one device, the device name is appended in
        /// parentheses to tell equal channel names apart.
        /// </summary>
        private void CreateChartLegends(string legendName, Dundas.Charting.WinControl.Series series, ILiveChannel channel)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (channel.Type == ChannelTypes.None)
            {
                return;
            }

            Dundas.Charting.WinControl.LegendItem seriesLegendItem =
                CreateSeriesLegendItem(legendName, channel, series);

            m_chart.Legends[(int)LegendTypeEnum.Series].CustomItems.Add(seriesLegendItem);

            // Some channels are not expected value cursor.
            if (series != null)
            {
                string deviceName = TopologyService.GetDeviceName(channel.Device);

                string valueName =
                    MultipleDevices ? string.Format("{0} ({1})", channel.Name, deviceName) : channel.Name;

                Dundas.Charting.WinControl.LegendItem legendItem =
                    GraphGeneratorHelper.CreateValueCursorLegendItem(legendName, valueName, series);
                legendItem.Tag = channel;
                legendItem.Enabled = series.Enabled;
                legendItem.Cells[(int)ValueCursorColumnEnum.Unit].Text = channel.Unit;

                m_chart.Legends[(int)LegendTypeEnum.ValueCursor].CustomItems.Add(legendItem);
            }
        }

        /// <summary>
        /// Builds a four-cell legend row: a checked box image, the series symbol, the channel text
        /// and the unit. The text reads "Name: ----" followed by the unit; accumulated channels add
        /// their counter type in parentheses, and date-time accumulations leave out the unit.
        /// Accumulated channels are cast to LiveChannel to read the counter type, so they must be
        /// LiveChannel instances. When a series is given, it goes into Tag and lends its color.
        /// </summary>
        private Dundas.Charting.WinControl.LegendItem CreateSeriesLegendItem(
            string legendId, ILiveChannel channel, Dundas.Charting.WinControl.DataPointAttributes series)
        {
            var ret = new Dundas.Charting.WinControl.LegendItem
            {
                Name = legendId,
                Style = Dundas.Charting.WinControl.LegendImageStyle.Line,
                BorderWidth = 2,
                ShadowOffset = 0,
            };

            string legendText = channel.Name;
            if (channel.Type == ChannelTypes.Accumulated || channel.Type == ChannelTypes.AccumulatedDateTime)
            {
                legendText = string.Format("{0} ({1})", legendText,
                    TranslationHelper.GetCounterTypeText(((LiveChannel)channel).CounterType));
            }

            if (series != null)
            {
                ret.Tag = series;
                ret.Color = series.Color;
            }

            legendText += ": ----";
            if (channel.Type != ChannelTypes.AccumulatedDateTime)
            {
                legendText += " " + channel.Unit;
            }

            // Red pixels of the checkbox image are drawn as transparent.
            ret.Cells.Add(new Dundas.Charting.WinControl.LegendCell
            {
                CellType = Dundas.Charting.WinControl.LegendCellType.Image,
                Image = _imageChecked,
                ImageTranspColor = Color.Red
            });
            ret.Cells.Add(new Dundas.Charting.WinControl.LegendCell
            {
                CellType = Dundas.Charting.WinControl.LegendCellType.SeriesSymbol
            });
            ret.Cells.Add(new Dundas.Charting.WinControl.LegendCell
            {
                Alignment = ContentAlignment.MiddleLeft,
                Text = legendText
            });
            ret.Cells.Add(new Dundas.Charting.WinControl.LegendCell
            {
                Alignment = ContentAlignment.MiddleLeft,
                Text = channel.Unit
            });

            return ret;
        }

        /// <summary>
        /// Changes the step height for digital channels.
        /// </summary>
        /// <param name="stepHeight">100 = 100%, means: step height is 1
        /// 50 = 50%, means: step height is 1/2 = 0.5
        /// 25 = 25%, means: step height si 1/4 = 0.25</param>
        private void ChangeStepHeight(int stepHeight)
        {
            // Moves every digital series to the levels for the given step height. Each series'
            // slot index gives the new levels low = (index - 1) * stepHeight + index and high =
            // index * stepHeight + index; index 2 with step height 3 gives low 5 and high 8.
            // Points on the old low or high value move to the new one, and the attributes are
            // rewritten, so later calls start from the current levels.
            double maximum = 0;

            foreach (Dundas.Charting.WinControl.Series series in m_chart.Series)
            {
                // Enum.Parse throws if a series lacks a ChannelDataType attribute naming a member
                // of the enum.
                var dataType =
                    (ChannelDataType)Enum.Parse(typeof(ChannelDataType),
                                                series.GetAttribute("ChannelDataType"));

                if (dataType == ChannelDataType.Digital)
                {
                    int index = int.Parse(series.GetAttribute(DigitalSeriesIndex));
                    double newLowValue = (index - 1) * (stepHeight * DigitalSeriesScaleFactor) + index;
                    double newHeightValue = (index) * (stepHeight * DigitalSeriesScaleFactor) + index;
                    var currentLowValue = double.Parse(series.GetAttribute(DigitalSeriesLowValue),
                                                        CultureInfo.InvariantCulture);
                    var currentHeightValue = double.Parse(series.GetAttribute(DigitalSeriesHeightValue),
                                                            CultureInfo.InvariantCulture);

                    foreach (Dundas.Charting.WinControl.DataPoint point in series.Points)
                    {
                        // A point is matched against the stored levels within double.Epsilon,
                        // which is effectively exact equality; points with any other value stay
                        // where they are.
                        if (Math.Abs(point.YValues[0] - currentHeightValue) <= double.Epsilon)
                        {
                            point.YValues[0] = newHeightValue;
                        }
                        else if (Math.Abs(point.YValues[0] - currentLowValue) <= double.Epsilon)
                        {
                            point.YValues[0] = newLowValue;
                        }
                    }

                    series.SetAttribute(DigitalSeriesHeightValue,
                                        newHeightValue.ToString(CultureInfo.InvariantCulture));
                    series.SetAttribute(DigitalSeriesLowValue,
                                        newLowValue.ToString(CultureInfo.InvariantCulture));
                    if (newHeightValue > maximum)
                    {
                        maximum = newHeightValue;
                    }
                }
            }

            // The shared digital maximum is the highest new high level plus one unit, but never
            // below 25; a highest level of 30 gives 31.
            maximum = Math.Max(DigitalChannelUpperValue, maximum + DigitalSeriesScaleFactor);

            foreach (Dundas.Charting.WinControl.Series series in m_chart.Series)
            {
                var dataType =
                    (ChannelDataType)Enum.Parse(typeof(ChannelDataType),
                                                series.GetAttribute("ChannelDataType"));

                if (dataType == ChannelDataType.Digital)
                {
                    // Sub axes are matched to the series by comparing the scale's UniqueKey with
                    // the series' YSubAxisName. The stored scale is updated as well, so a later
                    // sub axis rebuild keeps the same 0-to-maximum range.
                    foreach (KeyValuePair<IChannelScale, Dundas.Charting.WinControl.SubAxis> axis in m_axes)
                    {
                        if (axis.Key.UniqueKey == series.YSubAxisName)
                        {
                            axis.Value.Minimum = 0;
                            axis.Value.Maximum = maximum;
                            break;
                        }
                    }

                    if (m_channelSetUpState.ContainsKey(series.Name))
                    {
                        IChannelSetUpState channelSetUp = m_channelSetUpState[series.Name];
                        channelSetUp.Scale.Minimum = 0;
                        channelSetUp.Scale.Maximum = maximum;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the X grid style from the chart setup and spaces grid lines in minutes, so that
        /// GridLineCount intervals fill the time range; a 10 minute range with 5 lines gives a 2
        /// minute interval. The interval is set before the offset because CalculateXAxisOffset
        /// reads it. Nothing happens when no chart area exists.
        /// </summary>
        private void ApplySettingsToXAxis()
        {
            if (m_chart.ChartAreas.Count > 0)
            {
                Dundas.Charting.WinControl.Axis xAxis = m_chart.ChartAreas[0].AxisX;
                xAxis.MajorGrid.LineStyle = (Dundas.Charting.WinControl.ChartDashStyle)m_chartState.GridLineStyle;
                xAxis.MajorGrid.LineWidth = m_chartState.GridPenWidth;
                xAxis.IntervalType = Dundas.Charting.WinControl.DateTimeIntervalType.Minutes;
                xAxis.Interval = DeviceUpdateRateTypeConverter.GetTimeRange(m_chartState.DeviceUpdateRate) /
                                 m_chartState.GridLineCount;
                xAxis.IntervalOffset = CalculateXAxisOffset();
                xAxis.IntervalOffsetType = Dundas.Charting.WinControl.DateTimeIntervalType.Minutes;
                m_chart.ChartAreas[0].ReCalc();
            }
        }

        /// <summary>
        /// Puts every series back on the primary Y axis and removes all sub axes from both sides,
        /// including the sub axis table, so ApplySettingsToYAxis can rebuild them from scratch. The
        /// primary axis label format is recomputed for each series in turn, so the last series
        /// decides it.
        /// </summary>
        private void DisableMultiYAxes()
        {
            if (m_chart.ChartAreas.Count == 0)
            {
                return;
            }

            Dundas.Charting.WinControl.ChartArea chartArea = m_chart.ChartAreas[0];

            foreach (Dundas.Charting.WinControl.Series series in m_chart.Series)
            {
                series.YSubAxisName = string.Empty;
                series.YAxisType = Dundas.Charting.WinControl.AxisType.Primary;
                chartArea.AxisY.LabelStyle.Format = GetAxisYLabelFormat(series, chartArea.AxisY);
            }
            chartArea.AxisY.SubAxes.Clear();
            chartArea.AxisY2.SubAxes.Clear();

            // clear the axes
            m_axes.Clear();

            // show the Y grid lines
            GraphGeneratorHelper.EnableAxisYMajorGrid(chartArea, true);
        }

        /// <summary>
        /// Picks the label format from the highest Y value among this series and any other series
        /// whose YSubAxisName equals the axis name. A value above 1000 gives "G4", anything else
        /// "F1", and a series without points also gives "F1". For example, a maximum of 250 here
        /// and 1500 on a sibling series gives "G4". The final line covers a point with no Y values
        /// by falling back to the axis maximum.
        /// </summary>
        private string GetAxisYLabelFormat(Dundas.Charting.WinControl.Series series, Dundas.Charting.WinControl.Axis axisY)
        {
            Dundas.Charting.WinControl.DataPoint dataPointMax = series.Points.FindMaxValue();
            if (dataPointMax == null)
            {
                return "F1";
            }
            if (dataPointMax.YValues.Length > 0)
            {
                double max = dataPointMax.YValues[0];
                foreach (Dundas.Charting.WinControl.Series series1 in m_chart.Series)
                {
                    if (series1 != series && series1.YSubAxisName == axisY.Name)
                    {
                        Dundas.Charting.WinControl.DataPoint dataPointMax1 = series1.Points.FindMaxValue();
                        if (dataPointMax1 != null
                            && dataPointMax1.YValues.Length > 0
                            && max < dataPointMax1.YValues[0])
                        {
                            max = dataPointMax1.YValues[0];
                        }
                    }
                }
                return max > MaximumAxisValue ? "G4" : "F1";
            }
            return axisY.Maximum > MaximumAxisValue ? "G4" : "F1";
        }

        /// <summary>
        /// For auto-scaled axes, sets the range from the lowest and highest Y of this series and
        /// every other series on the same sub axis, with padding. The pad is diff / 12, or 0.6 when
        /// all values are equal, or 0.00006 for a spread up to 0.0001. Values 10 to 22 give 9 to
        /// 23, and a constant 5 gives 4.4 to 5.6. Stacked bar and spline series instead include
        /// zero and stretch outward by 10 percent, so 4 to 20 gives 0 to 22. Without AutoScale or
        /// without points nothing changes.
        /// </summary>
        private void AdjustAxisScalesForConstantValues(Dundas.Charting.WinControl.Series series, IChannelScale axisKey,
            Dundas.Charting.WinControl.SubAxis subAxisY)
        {
            Dundas.Charting.WinControl.DataPoint dataPointMax = series.Points.FindMaxValue();
            Dundas.Charting.WinControl.DataPoint dataPointMin = series.Points.FindMinValue();

            if (axisKey.AutoScale && dataPointMax != null && dataPointMin != null
                && dataPointMax.YValues.Length > 0 && dataPointMin.YValues.Length > 0)
            {
                // subAxisY Title e.g. u = °F
                // subAxisY UniqueKey e.g. Temperature%AxisScale=True%LogarithmicScale=False%UpperLimit=1000%LowerLimit=0

                double max = dataPointMax.YValues[0];
                double min = dataPointMin.YValues[0];

                foreach (Dundas.Charting.WinControl.Series series1 in m_chart.Series)
                {
                    if (series1 != series && series1.YSubAxisName == subAxisY.Name)
                    {
                        Dundas.Charting.WinControl.DataPoint dataPointMax1 = series1.Points.FindMaxValue();

                        if (dataPointMax1 != null && dataPointMax1.YValues.Length > 0 && max < dataPointMax1.YValues[0])
                        {
                            max = dataPointMax1.YValues[0];
                        }

                        Dundas.Charting.WinControl.DataPoint dataPointMin1 = series1.Points.FindMinValue();

                        if (dataPointMin1 != null && dataPointMin1.YValues.Length > 0 && dataPointMin1.YValues[0] < min)
                        {
                            min = dataPointMin1.YValues[0];
                        }
                    }
                }

                double diff = max - min;
                float factor = diff == 0 ? 0.6f : (0 < diff && diff <= 0.0001) ? 0.000060f : (float)diff / 12.0f;

                float valueUp = factor;
                float valueDown = factor;

                if (diff >= 0)
                {
                    if (series.Type == Dundas.Charting.WinControl.SeriesChartType.StackedBar
                        || series.Type == Dundas.Charting.WinControl.SeriesChartType.Spline)
                    {
                        subAxisY.Minimum = min > 0 ? 0 : min * 1.1;
                        subAxisY.Maximum = max > 0 ? max * 1.1 : 0;
                        // When both ends are zero the range would be empty, so one unit is added
                        // on top.
                        if (subAxisY.Minimum == subAxisY.Maximum)
                        {
                            subAxisY.Maximum = subAxisY.Minimum + 1;
                        }
                    }
                    else
                    {
                        subAxisY.Minimum = min - valueDown;
                        subAxisY.Maximum = max + valueUp;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the sub axis registered for a scale equal to axisKey, or creates, styles and
        /// registers a new one. The search calls Equals on each key rather than using a dictionary
        /// lookup, so any scale that Equals a registered key reuses its axis. A reused axis serves
        /// several channels and is recolored black instead of keeping one channel's color. New axes
        /// take grid style and width from the chart setup and their range from the scale, so
        /// m_chartState must already be set.
        /// </summary>
        private Dundas.Charting.WinControl.SubAxis CreateIfNewSubAxisY(
            Dundas.Charting.WinControl.ChartArea chartArea,
            string measurementUnit, Color color, IChannelScale axisKey, ChannelDataType channelType)
        {
            // doesn't exist, yet create a item in table; so that this axis can be reused

            foreach (IChannelScale key in m_axes.Keys)
            {
                if (key.Equals(axisKey))
                {
                    Dundas.Charting.WinControl.SubAxis item = m_axes[key];
                    // Like described in spec, if axis has different line/title color, reset to black.
                    GraphGeneratorHelper.SetSubAxisColor(item, Color.Black);

                    return item;
                }
            }

            Dundas.Charting.WinControl.SubAxis subAxisY = GraphGeneratorHelper.CreateSubAxisY(axisKey.UniqueKey,
                measurementUnit, color, channelType, false);

            subAxisY.MajorGrid.LineColor = Color.Gray;
            subAxisY.MajorGrid.LineStyle = (Dundas.Charting.WinControl.ChartDashStyle)m_chartState.GridLineStyle;
            subAxisY.MajorGrid.LineWidth = m_chartState.GridPenWidth;
            subAxisY.MinorGrid.LineColor = Color.Gray;
            subAxisY.MinorGrid.LineStyle = (Dundas.Charting.WinControl.ChartDashStyle)m_chartState.GridLineStyle;
            subAxisY.MinorGrid.LineWidth = m_chartState.GridPenWidth;
            subAxisY.Minimum = axisKey.Minimum;
            subAxisY.Maximum = axisKey.Maximum;
            subAxisY.LabelStyle.Format = subAxisY.Maximum > MaximumAxisValue ? "P0" : "F0";

            GraphGeneratorHelper.AddSubAxisYToChart(chartArea, subAxisY);

            if (m_axes.ContainsKey(axisKey))
            {
                m_axes[axisKey] = subAxisY;
            }
            else
            {
                m_axes.Add(axisKey, subAxisY);
            }

            return subAxisY;
        }

        /// <summary>
        /// Shows values under the mouse only while the value cursor is on and the pointer is inside
        /// the inner plot rectangle. The X pixel is converted to an OLE date, the legend is filled
        /// for that time, and the cursor line moves to the pointer.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!ValueCursorEnabled)
            {
                return;
            }
            if (m_chart.ChartAreas.Count == 0)
            {
                return;
            }

            Dundas.Charting.WinControl.ChartArea chartArea = m_chart.ChartAreas[0];
            var rect = GraphGeneratorHelper.GetPlottingAreaRectangle(chartArea);

            // if mouse is outside of the inner plot area return
            if (e.X < rect.X || rect.Right < e.X)
            {
                return;
            }
            // if mouse is outside of the inner plot area return
            if (e.Y < rect.Y || rect.Bottom < e.Y)
            {
                return;
            }

            double lineX = chartArea.AxisX.PixelPositionToValue(e.X);

            // A NaN position carries no time, so neither the legend nor the cursor is updated.
            if (double.IsNaN(lineX))
            {
                return;
            }

            // fill in the legend's data
            UpdateBottomLegend(lineX);

            // move the cursor
            m_chart.ChartAreas[0].CursorX.SetCursorPixelPosition(e.Location, false);
            m_chart.ChartAreas[0].ReCalc();
        }

        /// <summary>
        /// For each series, finds the data point nearest in time to xTime by a linear scan; when
        /// two points are equally near, the earlier one is kept. The value is formatted with the
        /// channel's decimal places. For digital series, a value equal to the stored high or low
        /// level is shown as the on or off text instead. Only the value cursor item named like the
        /// series is updated.
        /// </summary>
        private void UpdateBottomLegend(double xTime)
        {
            foreach (Dundas.Charting.WinControl.Series s in m_chart.Series)
            {
                if (s.Points.Count < 1)
                {
                    continue;
                }

                // The first and last points are taken as the series' time span, so an xTime
                // outside them leaves that item's text unchanged.
                if (xTime < s.Points[0].XValue)
                {
                    continue;
                }

                if (xTime > s.Points[s.Points.Count - 1].XValue)
                {
                    continue;
                }

                Dundas.Charting.WinControl.DataPoint min = s.Points[0];
                double minDistance = Math.Abs(xTime - min.XValue);

                for (int i = 1; i < s.Points.Count; i++)
                {
                    Dundas.Charting.WinControl.DataPoint d = s.Points[i];

                    double distance = Math.Abs(d.XValue - xTime);

                    if (distance < minDistance)
                    {
                        min = d;
                        minDistance = distance;
                    }
                }

                if (min.YValues.Length < 1)
                {
                    continue;
                }

                double y = min.YValues[0];

                foreach (Dundas.Charting.WinControl.LegendItem customItem in
                    m_chart.Legends[(int)LegendTypeEnum.ValueCursor].CustomItems)
                {
                    if (customItem.Name != s.Name)
                    {
                        continue;
                    }

                    var channel = (ILiveChannel)customItem.Tag;

                    string valueText = UnitConverter.FormatAmountOfDigits(y, channel.DecimalPlaces);

                    var upperValue = s.GetAttribute(DigitalSeriesHeightValue);
                    var lowerValue = s.GetAttribute(DigitalSeriesLowValue);
                    var upperText = s.GetAttribute(DigitalSeriesHeightText);
                    var lowerText = s.GetAttribute(DigitalSeriesLowText);

                    if (upperValue != null && lowerValue != null
                        && upperText != null && lowerText != null)
                    {
                        if (Math.Abs(y - double.Parse(upperValue)) <= double.Epsilon)
                        {
                            valueText = upperText;
                        }
                        else if (Math.Abs(y - double.Parse(lowerValue)) <= double.Epsilon)
                        {
                            valueText = lowerText;
                        }
                    }

                    // Keeps the Value cell text up to and including its last ": " and replaces the
                    // rest, so "Temp: 21.5" becomes "Temp: 22.0". Text with no ": " after its
                    // first character becomes ": " followed by the value.
                    string result = customItem.Cells[(int)ValueCursorColumnEnum.Value].Text;
                    int index = result.LastIndexOf(": ", StringComparison.InvariantCultureIgnoreCase);
                    result = (index > 0 ? result.Substring(0, index + 2) : ": ".ToLowerInvariant()) + valueText;
                    customItem.Cells[(int)ValueCursorColumnEnum.Value].Text = result;

                    // A transparent unit cell is made black once a value has been written.
                    if (customItem.Cells[(int)ValueCursorColumnEnum.Unit].TextColor == Color.Transparent)
                    {
                        customItem.Cells[(int)ValueCursorColumnEnum.Unit].TextColor = Color.Black;
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Sizes the value cursor legend for its items, three per row at 2.5 percent of chart
        /// height per row, clamped to 10 to 65 percent. The chart area gets what is left after a 3
        /// percent top gap. Seven items need three rows, 7.5 percent raised to 10, leaving 87
        /// percent; thirty items need ten rows, 25 percent, leaving 72. With the legend hidden the
        /// area takes the full 100 percent.
        /// </summary>
        private void SetChartLegend1Position(bool isLegendVisible)
        {
            float height = 100F;

            if (isLegendVisible)
            {
                int count = m_chart.Legends[(int) LegendTypeEnum.ValueCursor].CustomItems.Count;
                int rows = count%3 == 0 ? count/3 : count/3 + 1;
                float maxSize = 2.5f*rows;

                // greater than minimum
                maxSize = Math.Max(maxSize, 10f);
                // is within maximum
                maxSize = Math.Min(maxSize, 65f);

                // distribute
                m_chart.Legends[(int)LegendTypeEnum.ValueCursor].MaxAutoSize = maxSize;
                height = 100 - m_chart.Legends[(int) LegendTypeEnum.ValueCursor].MaxAutoSize - 3f;
            }

            // change height
            Dundas.Charting.WinControl.ChartArea chartArea = m_chart.ChartAreas[0];
            chartArea.AlignType = Dundas.Charting.WinControl.AreaAlignType.None;
            chartArea.InnerPlotPosition.Auto = true;
            chartArea.Position.Auto = true;
            chartArea.Position.Height = height;
            chartArea.Position.Width = 99;
            // redefine the left side
            chartArea.Position.X = 0;
            // redefine the top side
            chartArea.Position.Y = 3;
        }

        /// <summary>
        /// True once the selection list holds channels from at least two different device ids, and
        /// the scan stops at the second id found. A null list gives false.
        /// </summary>
        private bool MultipleDevices
        {
            get
            {
                if (m_selectedLiveChannels == null)
                {
                    return false;
                }

                var deviceIds = new Collection<long>();
                foreach (ILiveChannelSelection selection in m_selectedLiveChannels)
                {
                    ILiveChannel channel = selection.LiveChannel;
                    if (deviceIds.Contains(channel.Device.DatabaseId))
                    {
                        continue;
                    }
                    deviceIds.Add(channel.Device.DatabaseId);
                    if (deviceIds.Count > 1)
                    {
                        return true; // quit here if we found more than one ID
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// The controls are copied to a separate list, the panel collection is cleared, and then
        /// each removed control is disposed unless it already is. This way disposal never runs
        /// while the panel's own collection is being enumerated.
        /// </summary>
        private void ClearControlsInLayoutPanel()
        {
            var tempControls = new List<Control>();
            foreach (Control control in m_LayoutPanel.Controls)
            {
                tempControls.Add(control);
            }
            m_LayoutPanel.Controls.Clear();
            foreach (Control control in tempControls)
            {
                if (!control.IsDisposed)
                {
                    control.Dispose();
                }
            }
        }

        #endregion

        #region maximum time range on MaintenanceDeviceUpdateRate

        /// <summary>
        /// Applies the time range of the device update rate to the X axis.
        /// </summary>
        public void ApplyDeviceUpdateRateToChart()
        {
            // Fits the X axis to the loaded data using the update rate's time range in minutes,
            // with a margin of one fifth of that range. With no points, or with a data span
            // shorter than the range minus the margin, the axis runs one range from its current
            // minimum. Otherwise the axis ends one margin after the last point and starts one
            // range before that. For a 10 minute range the margin is 2: a 7 minute span keeps the
            // current start, and a 9 minute span ending at 10:20 gives 10:12 to 10:22.
            if (m_chart.ChartAreas.Count < 1)
            {
                return;
            }

            Dundas.Charting.WinControl.ChartArea chartArea = m_chart.ChartAreas[0];
            double timeRange = DeviceUpdateRateTypeConverter.GetTimeRange(m_chartState.DeviceUpdateRate);
            double globalStart = double.MaxValue, globalEnd = double.MinValue;

            foreach (Dundas.Charting.WinControl.Series series in m_chart.Series)
            {
                Dundas.Charting.WinControl.DataPoint dataPointMinX = series.Points.FindMinValue("X");
                Dundas.Charting.WinControl.DataPoint dataPointMaxX = series.Points.FindMaxValue("X");

                if (dataPointMinX != null && dataPointMaxX != null)
                {
                    if (globalStart > dataPointMinX.XValue)
                    {
                        globalStart = dataPointMinX.XValue;
                    }
                    if (globalEnd < dataPointMaxX.XValue)
                    {
                        globalEnd = dataPointMaxX.XValue;
                    }
                }
            }

            // The sentinel values survive only when no series had any point.
            if (globalStart.CompareTo(double.MaxValue) == 0 || globalEnd.CompareTo(double.MinValue) == 0)
            {
                chartArea.AxisX.Maximum = DateTime.FromOADate(chartArea.AxisX.Minimum).AddMinutes(timeRange).ToOADate();
                return;
            }

            TimeSpan timeSpan = DateTime.FromOADate(globalEnd) - DateTime.FromOADate(globalStart);
            var range = timeSpan.Duration().TotalMinutes;
            var marginInMinutes = timeRange / 5;

            if (range < timeRange - marginInMinutes)
            {
                // data is shorter, fill till end
                chartArea.AxisX.Maximum =
                    DateTime.FromOADate(chartArea.AxisX.Minimum).AddMinutes(timeRange).ToOADate();
            }
            else
            {
                double maximum = DateTime.FromOADate(globalEnd).AddMinutes(marginInMinutes).ToOADate();
                chartArea.AxisX.Maximum = maximum;
                chartArea.AxisX.Minimum = DateTime.FromOADate(maximum).AddMinutes(-timeRange).ToOADate();
            }
        }

        #endregion

        #region public Methods

        /// <summary>
        /// Throws KeyNotFoundException for a key that the last Create/Show call did not register.
        /// </summary>
        public IChannelSetUpState GetChannelSetUpState(string key)
        {
            return m_channelSetUpState[key];
        }

        /// <summary>
        /// Rebuilds the panel with one Bar per analog, digital or accumulated channel, named
        /// "number:deviceId" so DrawBarChart can find it. Bars start at zero showing "----" and
        /// take the channel zoom bounds in ascending order as their range. Every setup is
        /// registered, including those of channel types that get no bar, and a duplicate channel
        /// throws from Add.
        /// </summary>
        public void CreateBarChart(ILiveViewTemplate liveViewTemplate)
        {
            if (liveViewTemplate == null)
            {
                throw new ArgumentNullException("liveViewTemplate");
            }

            m_selectedLiveChannels = liveViewTemplate.SelectedLiveChannels;
            m_chartState = liveViewTemplate.ChartSetUp;

            // Old controls are removed and disposed before the new bars are added.
            ClearControlsInLayoutPanel();

            m_channelSetUpState.Clear();

            foreach (ILiveChannelSelection selectedChannel in m_selectedLiveChannels)
            {
                ILiveChannel channel = selectedChannel.LiveChannel;
                IChannelSetUpState channelSetUp = selectedChannel.ChannelSetUp;

                if (channelSetUp.Formatting.Color.IsEmpty)
                {
                    channelSetUp.Formatting.Color = _predefinedColors.GetNextColor();
                }

                string name = String.Format(CultureInfo.InvariantCulture,
                    "{0}:{1}",
                    channel.Number,
                    channel.Device.DatabaseId);

                m_channelSetUpState.Add(name, selectedChannel.ChannelSetUp);

                string description = channel.Name;
                if (channel.Type == ChannelTypes.Accumulated || channel.Type == ChannelTypes.AccumulatedDateTime)
                {
                    description = string.Format("{0}-{1}", description,
                        TranslationHelper.GetCounterTypeText(((LiveChannel)channel).CounterType));
                }

                switch (channel.Type)
                {
                    case ChannelTypes.Analog: 
                    case ChannelTypes.Digital:
                    case ChannelTypes.Accumulated:
                    case ChannelTypes.AccumulatedDateTime:
                    {
                            var bar = new Bar
                            {
                                Name = name,
                                ChannelType = channel.Type,
                                BackColor = Color.Gainsboro,
                                BarBackColor = Color.White,
                                BarForeColor = channelSetUp.Formatting.Color,
                                Value = 0,
                                ValueText = "----",
                                MaxValue = channel.LowerZoom <= channel.UpperZoom
                                               ? channel.UpperZoom
                                               : channel.LowerZoom,
                                MinValue = channel.LowerZoom <= channel.UpperZoom
                                               ? channel.LowerZoom
                                               : channel.UpperZoom,
                                DecimalPlaces = channel.DecimalPlaces,
                                Description = description,
                            };

                            m_LayoutPanel.Controls.Add(bar);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Pushes each reading into the bar with the matching name, setting value, text, tooltip
        /// and color. The error label shows when the value state is not Ok or the value lies
        /// outside its limits, and readings without a bar are ignored. The loop casts every panel
        /// control to Bar, so the panel must hold only bars, as it does after CreateBarChart.
        /// </summary>
        public void DrawBarChart(ILiveViewTemplate liveViewTemplate,
            IList<ILiveChannelData> liveData)
        {
            bool multipleDevices = liveViewTemplate.SelectedLiveDevices.Count > 1;

            foreach (ILiveChannelData value in liveData)
            {
                string name = String.Format(CultureInfo.InvariantCulture,
                    "{0}:{1}",
                    value.ChannelNumber,
                    value.DeviceId);

                ILiveChannel channel = liveViewTemplate.GetLiveChannel(value.DeviceId, value.ChannelNumber);

                foreach (Bar control in m_LayoutPanel.Controls)
                {
                    if (control.Name != name)
                    {
                        continue;
                    }
                    control.Value = value.Value;
                    control.ValueText = ControlHelper.GetValueText(channel, value, true);
                    control.Tooltip = ControlHelper.GetTooltipText(TopologyService, channel, value, multipleDevices);
                    control.ShowErrorLabel = value.State != ValueStates.Ok || value.Limit != ValueLimits.Inside;
                    // The color is read from the registered setup, so a color changed in that
                    // setup object appears with the next reading.
                    control.BarForeColor = m_channelSetUpState[name].Formatting.Color;
                    control.Invalidate();
                    break;
                }
            }
        }

        /// <summary>
        /// For each bar whose name matches a selection, reapplies the color and, for auto-scaled
        /// channels only, the scale's minimum and maximum; bars of fixed-scale channels keep their
        /// range. Like DrawBarChart, it casts every panel control to Bar.
        /// </summary>
        public void ApplyBarGraphSetUp(
          IList<ILiveChannelSelection> selectedChannels)
        {
            foreach (Bar control in m_LayoutPanel.Controls)
            {
                foreach (ILiveChannelSelection selection in selectedChannels)
                {
                    ILiveChannel channel = selection.LiveChannel;
                    var name = string.Format(CultureInfo.InvariantCulture,
                        "{0}:{1}",
                        channel.Number,
                        channel.Device.DatabaseId);

                    if (control.Name != name)
                    {
                        continue;
                    }


                    control.BarForeColor = selection.ChannelSetUp.Formatting.Color;
                    if (selection.ChannelSetUp.Scale.AutoScale)
                    {
                        control.MinValue = selection.ChannelSetUp.Scale.Minimum;
                        control.MaxValue = selection.ChannelSetUp.Scale.Maximum;
                    }
                    control.Invalidate();
                }
            }
        }

        /// <summary>
        /// Creates a chart.
        /// </summary>
        public void CreateChart(ILiveViewTemplate liveViewTemplate, IPeriod period)
        {
            // Resets all chart state before rebuilding: sub axes, setups, the digital baseline,
            // both legends' items, series, chart areas and the color sequence, and the value
            // cursor is hidden. One series per selected channel is then added to the single chart
            // area. ApplyChartSetUp finally sets step heights, Y sub axes and X grid spacing.
            if (liveViewTemplate == null)
            {
                throw new ArgumentNullException("liveViewTemplate");
            }

            m_selectedLiveChannels = liveViewTemplate.SelectedLiveChannels;

            // clear the axes
            m_axes.Clear();

            m_channelSetUpState.Clear();
            // Resetting the baseline here puts the first digital series of every new chart in slot
            // 1.
            m_digitalChannelLowValue = 1;
            m_chartState = liveViewTemplate.ChartSetUp;

            m_chart.Legends[(int)LegendTypeEnum.Series].CustomItems.Clear();
            m_chart.Legends[(int)LegendTypeEnum.ValueCursor].CustomItems.Clear();
            m_chart.Legends[(int)LegendTypeEnum.ValueCursor].Enabled = false;

            m_chart.Series.Clear();

            m_chart.ChartAreas.Clear();

            // Restarting the color index gives channels without a color the same colors each time
            // the chart is rebuilt.
            _predefinedColors.ResetColorIndex();

            // this creates a blank chart, no need to initialize with the new ViewStart
            double timeRange = DeviceUpdateRateTypeConverter.GetTimeRange(m_chartState.DeviceUpdateRate);
            // Without a period the axis starts now and spans one time range; at 10:00 with a 10
            // minute range it runs from 10:00 to 10:10.
            if (period == null)
            {
                DateTime now = DateTime.Now;
                period = new Period(now, now.AddMinutes(timeRange));
            }

            Dundas.Charting.WinControl.ChartArea chartArea = CreateChartArea(period);
            chartArea.Name = GraphGeneratorHelper.DefaultName;
            m_chart.ChartAreas.Add(chartArea);

            foreach (ILiveChannelSelection selectedChannel in m_selectedLiveChannels)
            {
                Dundas.Charting.WinControl.Series series = CreateChartSeries(selectedChannel);

                if (series != null)
                {
                    m_chart.Series.Add(series);
                }
            }

            ApplyChartSetUp();

            m_chart.Invalidate();
        }

        /// <summary>
        /// Adds each reading as a point to the series named "number:deviceId", converting the
        /// timestamp ticks to an OLE date X value. Afterwards the X axis start follows the earliest
        /// point. When drawLive is set, the window scrolls forward so the latest point stays
        /// visible, and old points and stored data are trimmed. The template's period is finally
        /// set to the visible axis range.
        /// </summary>
        public void DrawChart(ILiveViewTemplate liveViewTemplate,
            IList<ILiveChannelData> liveData,
            bool drawLive)
        {
            // Readings that arrive after the chart was disposed are dropped.
            if (m_chart.IsDisposed)
            {
                return;
            }

            // Add the data to the Y Axis	
            foreach (ILiveChannelData value in liveData)
            {
                string name = String.Format(CultureInfo.InvariantCulture,
                    "{0}:{1}",
                    value.ChannelNumber,
                    value.DeviceId);

                ILiveChannel channel = liveViewTemplate.GetLiveChannel(value.DeviceId, value.ChannelNumber);

                foreach (Dundas.Charting.WinControl.Series s in m_chart.Series)
                {
                    // Correct series identified
                    if (s.Name == name)
                    {
                        double dataValue = value.Value;

                        string toolTip = UnitConverter.FormatAmountOfDigits(value.Value, channel.DecimalPlaces);

                        if (channel.Type == ChannelTypes.Digital)
                        {
                            // For digital channels, ControlHelper.IsDigitalStateOn picks the
                            // state, and the point is plotted at the stored high or low level with
                            // the on or off text as tooltip. Storing the level rather than the raw
                            // reading lets ChangeStepHeight find and move these points later.
                            dataValue = ControlHelper.IsDigitalStateOn(value.Value) 
                                ? double.Parse(s.GetAttribute(DigitalSeriesHeightValue), 
                                                                    NumberStyles.Float, CultureInfo.InvariantCulture) 
                                : double.Parse(s.GetAttribute(DigitalSeriesLowValue), 
                                                                    NumberStyles.Float, CultureInfo.InvariantCulture);
                                                                    
                            toolTip = ControlHelper.IsDigitalStateOn(value.Value)
                                ? s.GetAttribute(DigitalSeriesHeightText)
                                : s.GetAttribute(DigitalSeriesLowText);
                        }

                        // Timestamps are DateTime ticks, the same unit the trimming below compares
                        // against dateTimeMinimum.Ticks.
                        var timestamp = new DateTime(value.Timestamp);
                        var oadate = timestamp.ToOADate();

                        var dword = new Dundas.Charting.WinControl.DataPoint(oadate, dataValue);
                        dword.ToolTip = toolTip;
                        Dundas.Charting.WinControl.DataPoint point = dword;
                        s.Points.Add(point);
                        break;
                    }
                }
            }

            Dundas.Charting.WinControl.ChartArea chartArea = m_chart.ChartAreas[0];

            var dateTimeMinimum = DateTime.FromOADate(chartArea.AxisX.Minimum);
            var dateTimeMaximum = DateTime.FromOADate(chartArea.AxisX.Maximum);
            var earliestAvailableDataPoint = GetTimestampFromEarliestDataPoint();

            if (earliestAvailableDataPoint.HasValue)
            {
                // When the earliest point differs from the axis start, the window moves to begin
                // at that point and spans one time range; an earliest point at 10:03 with a 10
                // minute range gives 10:03 to 10:13.
                if (earliestAvailableDataPoint != dateTimeMinimum)
                {
                    dateTimeMinimum = earliestAvailableDataPoint.Value;
                    chartArea.AxisX.Minimum = dateTimeMinimum.ToOADate();
                    double timeRange = DeviceUpdateRateTypeConverter.GetTimeRange(m_chartState.DeviceUpdateRate);
                    dateTimeMaximum = dateTimeMinimum.AddMinutes(timeRange);
                    chartArea.AxisX.Maximum = dateTimeMaximum.ToOADate();
                }
            }

            DateTime? timestampFromLatestDataPoint = GetTimestampFromLatestDataPoint();

            if (drawLive && timestampFromLatestDataPoint.HasValue)
            {
                // Live readings are also stored in the template, where the trimming below drops
                // entries older than the window.
                liveViewTemplate.TemplateData.ChannelData.Add(liveData);

                // The window steps forward by one fifth of the time range until it reaches the
                // latest point. A 10 minute window from 10:00 to 10:10 with a latest point at
                // 10:13 moves by 2 minutes twice, to 10:04 to 10:14.
                double scrollValue = DeviceUpdateRateTypeConverter.GetTimeRange(
                    m_chartState.DeviceUpdateRate) / 5;
                bool shiftedXAxis = false;

                while (dateTimeMaximum < timestampFromLatestDataPoint.Value)
                {
                    dateTimeMinimum = dateTimeMinimum.AddMinutes(scrollValue);
                    dateTimeMaximum = dateTimeMaximum.AddMinutes(scrollValue);
                    shiftedXAxis = true;
                }

                if (shiftedXAxis)
                {
                    chartArea.AxisX.Minimum = dateTimeMinimum.ToOADate();
                    chartArea.AxisX.Maximum = dateTimeMaximum.ToOADate();

                    foreach (Dundas.Charting.WinControl.Series series in m_chart.Series)
                    {
                        // RemoveRange(0, j) deletes the points before the first point inside the
                        // new window; when j is 0 nothing is removed.
                        for (int j = 0; j < series.Points.Count; j++)
                        {
                            if (series.Points[j].XValue >= dateTimeMinimum.ToOADate())
                            {
                                series.Points.RemoveRange(0, j);
                                break;
                            }
                        }
                    }

                    // i and j advance only when nothing was removed at that position, so a removal
                    // never skips the next element. Stored readings are compared in ticks against
                    // the new start, and lists emptied this way are dropped from the template.
                    for (int i = 0; i < liveViewTemplate.TemplateData.ChannelData.Count; )
                    {
                        IList<ILiveChannelData> list = liveViewTemplate.TemplateData.ChannelData[i];
                        for (int j = 0; j < list.Count; )
                        {
                            if (list[j].Timestamp < dateTimeMinimum.Ticks)
                            {
                                list.RemoveAt(j);
                            }
                            else
                            {
                                j++;
                            }
                        }

                        if (list.Count == 0)
                        {
                            liveViewTemplate.TemplateData.ChannelData.RemoveAt(i);
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
            }

            liveViewTemplate.TemplateData.Period = new Period(DateTime.FromOADate(chartArea.AxisX.Minimum),
                                                              DateTime.FromOADate(chartArea.AxisX.Maximum));

            m_chart.Invalidate();
        }

        /// <summary>
        /// Earliest X value across all series as a DateTime, or null when the chart has no points.
        /// </summary>
        private DateTime? GetTimestampFromEarliestDataPoint()
        {
            DateTime? ret = null;
            foreach (Dundas.Charting.WinControl.Series series in m_chart.Series)
            {
                foreach (Dundas.Charting.WinControl.DataPoint point in series.Points)
                {
                    DateTime timestamp = DateTime.FromOADate(point.XValue);
                    if (ret == null || timestamp < ret.Value)
                    {
                        ret = timestamp;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Latest X value across all series as a DateTime, or null without points; DrawChart
        /// scrolls the window until its end reaches this time.
        /// </summary>
        private DateTime? GetTimestampFromLatestDataPoint()
        {
            DateTime? ret = null;
            foreach (Dundas.Charting.WinControl.Series series in m_chart.Series)
            {
                foreach (Dundas.Charting.WinControl.DataPoint point in series.Points)
                {
                    DateTime timestamp = DateTime.FromOADate(point.XValue);
                    if (ret == null || ret.Value < timestamp)
                    {
                        ret = timestamp;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Computes the grid offset in minutes from the axis start time and the interval in
        /// minutes. Example: interval 2 and start 10:03:20 give a rounded interval of 2 and 20 + (3
        /// % 2) * 60 = 80 seconds into the interval. The offset is then 2 - (120 - 80) / 60 = 1.33
        /// minutes. It reads the first chart area's current minimum and interval.
        /// </summary>
        private double CalculateXAxisOffset()
        {
            Dundas.Charting.WinControl.ChartArea chartArea = m_chart.ChartAreas[0];
            var date = DateTime.FromOADate(chartArea.AxisX.Minimum);

            // round the interval up
            double roundedInterval = Math.Ceiling(chartArea.AxisX.Interval);

            double intervalInSeconds = chartArea.AxisX.Interval*60;
            double secondsSinceInterval = date.Second + date.Minute%roundedInterval*60;

            // When the seconds counted exceed the interval length, one interval is taken off. For
            // example, an interval of 0.5 minutes at 10:03:45 counts 45 seconds, reduced to 15,
            // giving an offset of 1 - (30 - 15) / 60 = 0.75.
            if (intervalInSeconds < secondsSinceInterval)
            {
                secondsSinceInterval -= intervalInSeconds;
            }

            double offset = roundedInterval - (intervalInSeconds - secondsSinceInterval)/60;

            return offset;
        }

        /// <summary>
        /// Trims each series with more than two points down to its last point, then restarts the X
        /// axis at the earliest remaining single point and spans one time range. Series with one or
        /// two points keep them, and only series with exactly one point help find the start. When
        /// none is left with exactly one point, the axis and drawing stay unchanged.
        /// </summary>
        public void ResetChart()
        {
            DateTime? earliesDataPointTimestamp = null;
            Dundas.Charting.WinControl.ChartArea chartArea = m_chart.ChartAreas[0];
            foreach (Dundas.Charting.WinControl.Series series in m_chart.Series)
            {
                if (series.Points.Count > 2)
                {
                    series.Points.RemoveRange(0, series.Points.Count - 1);
                }
                if (series.Points.Count == 1)
                {
                    var timestamp = DateTime.FromOADate(series.Points[0].XValue);
                    if (earliesDataPointTimestamp == null || timestamp < earliesDataPointTimestamp)
                    {
                        earliesDataPointTimestamp = timestamp;
                    }
                }
            }
            if (earliesDataPointTimestamp != null)
            {
                DateTime maximum = earliesDataPointTimestamp.Value.AddMinutes(
                    DeviceUpdateRateTypeConverter.GetTimeRange(m_chartState.DeviceUpdateRate));
                chartArea.AxisX.Minimum = earliesDataPointTimestamp.Value.ToOADate();
                chartArea.AxisX.Maximum = maximum.ToOADate();

                m_chart.Invalidate();
            }
        }

        /// <summary>
        /// Applies particular chart configuration.
        /// </summary>
        /// <param name="selectedSeries">A series.</param>
        public void ApplyChannelFormatting(Dundas.Charting.WinControl.Series selectedSeries)
        {
            // Reapplies formatting to every series that shares the given series' formatting
            // object; the objects are compared by reference because both operands are
            // interface-typed. Every series name must be registered in m_channelSetUpState, or the
            // lookup throws.
            if (selectedSeries == null)
            {
                throw new ArgumentNullException("selectedSeries");
            }
            IChannelFormatting channelFormatting = m_channelSetUpState[selectedSeries.Name].Formatting;
            foreach (Dundas.Charting.WinControl.Series series in m_chart.Series)
            {
                if (m_channelSetUpState[series.Name].Formatting == channelFormatting)
                {
                    GraphGeneratorHelper.ApplyChannelFormatting(series, channelFormatting);
                }
            }
        }

        /// <summary>
        /// Reapplies each series' registered formatting; throws for a series whose name has no
        /// registered setup.
        /// </summary>
        public void ApplyChannelFormatting()
        {
            foreach (Dundas.Charting.WinControl.Series series in m_chart.Series)
            {
                IChannelFormatting channelFormatting = m_channelSetUpState[series.Name].Formatting;
                GraphGeneratorHelper.ApplyChannelFormatting(series, channelFormatting);
            }
        }

        /// <summary>
        /// The order matters. Step heights first set digital levels and write the digital scale
        /// ranges. The Y pass then rebuilds sub axes from those scales, and the X pass spaces grid
        /// lines from the chart setup's time range and line count.
        /// </summary>
        public void ApplyChartSetUp()
        {
            ChangeStepHeight(m_chartState.StepHeight);
            ApplySettingsToYAxis();
            ApplySettingsToXAxis();
        }

        /// <summary>
        /// Rebuilds all Y sub axes. After they are cleared, series are processed in order of legend
        /// text plus name, and each gets the sub axis for its scale, placed left or right as
        /// configured. Digital series add custom labels for their on and off levels. The range
        /// comes from auto scaling, from the fixed scale limits, or is left to the chart, followed
        /// by label format, logarithmic handling and tick interval. Finally the area is
        /// recalculated and sub axes without an enabled, visible series are switched off.
        /// </summary>
        public void ApplySettingsToYAxis()
        {
            // clear all subaxes
            DisableMultiYAxes();

            // sorted list
            var sorted = new SortedList<string, Dundas.Charting.WinControl.Series>();
            foreach (Dundas.Charting.WinControl.Series series in m_chart.Series)
            {
                // SortedList.Add throws on an equal key. Sorting by legend text first puts series
                // with the same axis title next to each other.
                sorted.Add(series.LegendText + series.Name, series);
            }

            foreach (Dundas.Charting.WinControl.Series series in sorted.Values)
            {
                IChannelScale axisKey = m_channelSetUpState[series.Name].Scale;
                IChannelFormatting axisColor = m_channelSetUpState[series.Name].Formatting;
                Dundas.Charting.WinControl.ChartArea chartArea = m_chart.ChartAreas[series.ChartArea];

                Dundas.Charting.WinControl.SubAxis subAxisY = CreateIfNewSubAxisY(
                        chartArea, axisKey.MeasurementUnit,
                        axisColor.Color, axisKey, axisColor.DataType);

                // add custom labels for the digital states
                string lngMinLow = series.GetAttribute("LowValue");
                string lngMinHeight = series.GetAttribute("HeightValue");
                string valueLowText = series.GetAttribute("LowText");
                string valueHeightText = series.GetAttribute("HeightText");

                // Each digital state gets a custom label spanning its level plus and minus one,
                // drawn in the series color; a high level of 4 is labelled over 3 to 5.
                if (lngMinLow != null && lngMinHeight != null && valueLowText != null && valueHeightText != null)
                {
                    bool checkLow = false;
                    bool checkHeight = false;
                    foreach (Dundas.Charting.WinControl.CustomLabel customLabel in subAxisY.CustomLabels)
                    {
                        if (customLabel.From == double.Parse(lngMinHeight) && customLabel.Text == valueHeightText)
                        {
                            checkHeight = true;
                        }
                        if (customLabel.From == double.Parse(lngMinLow) && customLabel.Text == valueLowText)
                        {
                            checkLow = true;
                        }
                    }

                    if (!checkHeight)
                    {
                        int heigthLabelIndex = subAxisY.CustomLabels.Add(
                            double.Parse(lngMinHeight) - 1, double.Parse(lngMinHeight) + 1, valueHeightText);
                        subAxisY.CustomLabels[heigthLabelIndex].TextColor = series.Color;
                    }

                    if (!checkLow)
                    {
                        int lowLabelIndex = subAxisY.CustomLabels.Add(
                            double.Parse(lngMinLow) - 1, double.Parse(lngMinLow) + 1, valueLowText);
                        subAxisY.CustomLabels[lowLabelIndex].TextColor = series.Color;
                    }
                }

                subAxisY.LabelStyle.Format = GetAxisYLabelFormat(series, subAxisY);

                // attach to specified axisY
                if (axisKey.YAxisType != Jalvirio.Fdm.Common.Interfaces.Enums.YAxisType.Default)
                {
                    // LeftSide and RightSide move the sub axis under AxisY or AxisY2; Default and
                    // any other value leave it where it was added.
                    if (axisKey.YAxisType == Jalvirio.Fdm.Common.Interfaces.Enums.YAxisType.LeftSide)
                    {
                        subAxisY.ParentAxis.SubAxes.Remove(subAxisY);
                        chartArea.AxisY.SubAxes.Add(subAxisY);
                    }

                    if (axisKey.YAxisType == Jalvirio.Fdm.Common.Interfaces.Enums.YAxisType.RightSide)
                    {
                        subAxisY.ParentAxis.SubAxes.Remove(subAxisY);
                        chartArea.AxisY2.SubAxes.Add(subAxisY);
                    }
                }
                series.YSubAxisName = subAxisY.Name;
                // A series on a sub axis of AxisY uses the primary axis type; any other series
                // uses the secondary type.
                series.YAxisType = subAxisY.Type == Dundas.Charting.WinControl.AxisName.Y ? Dundas.Charting.WinControl.AxisType.Primary : Dundas.Charting.WinControl.AxisType.Secondary;

                // Margin is turned off when the axis should end exactly at the maximum value.
                subAxisY.Reverse = axisKey.ScaleInverted;
                subAxisY.Margin = !axisKey.ScaleYAxisToMaxValue;

                // only set this when we are using custom min max
                if (axisKey.ScaleYAxisToMaxValue || axisKey.AutoScale)
                {
                    // Only auto-scaled axes are fitted to the data. Scale-to-max without auto
                    // scale keeps the range the axis already has. When neither is set, the fixed
                    // scale limits apply.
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

                // calculate range to see if we need exponential label display
                double range = subAxisY.Maximum - subAxisY.Minimum;
                // The range was taken from the limits just set, before the NaN reset below can
                // clear them.
                subAxisY.LabelStyle.Format =
                    GraphGeneratorHelper.LabelStyleFormatString(subAxisY, axisKey.IsExponentialYAxisLabelAllowed);

                if (series.Enabled)
                {
                    if (axisKey.ChannelDataType != ChannelDataType.Digital)
                    {
                        // For an enabled non-digital series on an auto or scale-to-max axis
                        // spanning more than 5 units and not zoomed, the limits are reset to NaN
                        // so the chart chooses them. Narrower ranges, such as 0 to 3, keep the
                        // fitted values.
                        if (axisKey.ScaleYAxisToMaxValue || axisKey.AutoScale)
                        {
                            // reasonable diff; check view:isZoomed if possibly fewest impact
                            if (range > 5 && !subAxisY.View.IsZoomed)
                            {
                                // do not scale Y-axis to content
                                // in this case user action overrides setting
                                subAxisY.Minimum = double.NaN;
                                subAxisY.Maximum = double.NaN;
                            }
                        }
                    }
                }

                // axis scale formating
                if (axisKey.LogarithmicScale)
                {
                    // A logarithmic axis cannot start at or below zero. The minimum therefore
                    // becomes 0.1 when unset or not positive, and point values at or below zero
                    // are raised to 0.1 in the series data itself.
                    if (double.IsNaN(subAxisY.Minimum))
                    {
                        subAxisY.Minimum = 0.1;
                    }
                    else if (subAxisY.Minimum <= 0.0)
                    {
                        subAxisY.Minimum = 0.1;
                    }
                    subAxisY.Logarithmic = true;

                    Dundas.Charting.WinControl.DataPointCollection datapoints = series.Points;
                    foreach (Dundas.Charting.WinControl.DataPoint point in datapoints)
                    {
                        if (point.YValues[0] <= 0.0)
                        {
                            point.YValues[0] = Math.Max(point.YValues[0], 0.1);
                        }
                    }
                }
                else
                {
                    subAxisY.Logarithmic = false;
                }

                // Formatting the Axis interval of the specified axis.
                if (axisKey.ScaleSpacingAutomaticGeneration || axisKey.ScaleSpacing <= 0.0)
                {
                    // Spacing is left to the chart when automatic generation is on or the
                    // configured spacing is not positive.
                    subAxisY.Interval = double.NaN;
                }
                else
                {
                    subAxisY.Interval = axisKey.ScaleSpacing;
                }
            }

            // The helper is called with false here, after DisableMultiYAxes called it with true,
            // once all sub axes are in place.
            if (m_chart.ChartAreas.Count > 0)
            {
                Dundas.Charting.WinControl.ChartArea chartArea = m_chart.ChartAreas[0];
                chartArea.ReCalc();
                GraphGeneratorHelper.EnableAxisYMajorGrid(chartArea, false);
            }

            // disable unused axis y subaxes
            DisableUselessSubAxesY();
        }

        /// <summary>
        /// Switches each sub axis on either side on or off depending on whether an enabled series
        /// using it is not configured as Invisible. When several enabled series use one axis, the
        /// last one in series order decides. A switched-off axis gets a transparent title, and an
        /// enabled one a title in its line color.
        /// </summary>
        public void DisableUselessSubAxesY()
        {
            if (m_chart.ChartAreas.Count == 0)
            {
                return;
            }

            Dundas.Charting.WinControl.ChartArea chartArea = m_chart.ChartAreas[0];

            foreach (Dundas.Charting.WinControl.SubAxis axis in chartArea.AxisY.SubAxes)
            {
                bool useAxis = false;
                foreach (Dundas.Charting.WinControl.Series series in m_chart.Series)
                {
                    if (series.YSubAxisName == axis.Name
                        && series.Enabled)
                    {
                        IChannelScale value = m_channelSetUpState[series.Name].Scale;
                        useAxis = (value.YAxisType != Jalvirio.Fdm.Common.Interfaces.Enums.YAxisType.Invisible);
                    }
                }
                axis.Enabled = useAxis ? Dundas.Charting.WinControl.AxisEnabled.True : Dundas.Charting.WinControl.AxisEnabled.False;
                axis.TitleColor = useAxis ? axis.LineColor : Color.Transparent;
            }

            foreach (Dundas.Charting.WinControl.SubAxis axis in chartArea.AxisY2.SubAxes)
            {
                bool useAxis = false;
                foreach (Dundas.Charting.WinControl.Series series in m_chart.Series)
                {
                    if (series.YSubAxisName == axis.Name
                        && series.Enabled)
                    {
                        IChannelScale value = m_channelSetUpState[series.Name].Scale;
                        useAxis = (value.YAxisType != Jalvirio.Fdm.Common.Interfaces.Enums.YAxisType.Invisible);
                    }
                }
                axis.Enabled = useAxis ? Dundas.Charting.WinControl.AxisEnabled.True : Dundas.Charting.WinControl.AxisEnabled.False;
                axis.TitleColor = useAxis ? axis.LineColor : Color.Transparent;
            }
        }

        /// <summary>
        /// Toggles the value cursor. The legend and chart area are resized first; then the cursor
        /// line is shown with one-second steps, or hidden with width 0. Turning the cursor off
        /// blanks the value and unit cells of every value cursor item.
        /// </summary>
        public void EnableValueCursor()
        {
            ValueCursorEnabled = !ValueCursorEnabled;

            SetChartLegend1Position(ValueCursorEnabled);
            if (m_chart.ChartAreas.Count == 0)
            {
                return;
            }

            m_chart.ChartAreas[0].CursorX.UserEnabled = ValueCursorEnabled;
            m_chart.ChartAreas[0].CursorX.IntervalType = Dundas.Charting.WinControl.DateTimeIntervalType.Seconds;
            m_chart.ChartAreas[0].CursorX.LineWidth = ValueCursorEnabled ? 1 : 0;
            m_chart.ChartAreas[0].ReCalc();
            if (!ValueCursorEnabled)
            {
                foreach (Dundas.Charting.WinControl.LegendItem customitem in m_chart.Legends[(int)LegendTypeEnum.ValueCursor].CustomItems)
                {
                    customitem.Cells[(int)ValueCursorColumnEnum.Value].Text = string.Empty;
                    customitem.Cells[(int)ValueCursorColumnEnum.Unit].Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Copies each series' enabled state into the Visible flag of the matching selection, so
        /// the template reflects which series are currently shown. Series without a matching
        /// selection are left alone.
        /// </summary>
        public void SetVisibleChannels(ILiveViewTemplate visualizationTemplate)
        {
            foreach (Dundas.Charting.WinControl.Series series in m_chart.Series)
            {
                foreach (ILiveChannelSelection channel in visualizationTemplate.SelectedLiveChannels)
                {
                    var name = String.Format(CultureInfo.InvariantCulture,
                        "{0}:{1}",
                        channel.LiveChannel.Number,
                        channel.LiveChannel.Device.DatabaseId);
                    if (series.Name == name)
                    {
                        channel.ChannelSetUp.Visible = series.Enabled;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the panel with one DigitalControl per selected channel, registering setups by
        /// "number:deviceId". Missing colors default to black rather than to the predefined
        /// sequence. Each added control raises ControlAdded, which re-equalizes row heights. The
        /// chart setup is stored because ApplyDigitalSetup later reads its font size.
        /// </summary>
        public void ShowDigitalGauge(
            IList<ILiveChannelSelection> selectedChannels,
            ILiveViewTemplate liveViewTemplate)
        {
            IChartSetUpState chartSetUpState = liveViewTemplate.ChartSetUp;
            bool multipleDevices = liveViewTemplate.SelectedLiveDevices.Count > 1;

            ClearControlsInLayoutPanel();

            m_channelSetUpState.Clear();
            m_chartState = chartSetUpState;

            foreach (ILiveChannelSelection selectedChannel in selectedChannels)
            {
                ILiveChannel channel = selectedChannel.LiveChannel;

                string name = String.Format(CultureInfo.InvariantCulture,
                    "{0}:{1}",
                    channel.Number,
                    channel.Device.DatabaseId);

                IChannelSetUpState channelSetUp = selectedChannel.ChannelSetUp;

                if (channelSetUp.Formatting.Color.IsEmpty)
                {
                    channelSetUp.Formatting.Color = Color.Black;
                }

                m_channelSetUpState.Add(name, channelSetUp);

                var digitalControl = new DigitalControl(TopologyService, channel, 
                    multipleDevices, chartSetUpState.DigitalFontSize, channelSetUp.Formatting.Color );
                m_LayoutPanel.Controls.Add(digitalControl);
            }
        }

        /// <summary>
        /// Each digital control receives the first reading whose channel, looked up in the
        /// template, has the same number and device. Readings for unknown channels match nothing,
        /// and non-digital controls in the panel are skipped.
        /// </summary>
        public void UpdateDigitals(ILiveViewTemplate template, List<ILiveChannelData> liveChannelDatas)
        {
            foreach (var control in m_LayoutPanel.Controls)
            {
                var digitalControl = control as DigitalControl;
                if (digitalControl != null)
                {
                    foreach (var data in liveChannelDatas)
                    {
                        var channel = template.GetLiveChannel(data.DeviceId, data.ChannelNumber);
                        if (IsSameLiveChannel(digitalControl.LiveChannel, channel))
                        {
                            digitalControl.UpdateValue(channel, data);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the current font size to every digital control, plus the color of its matching
        /// selection. Then it runs the row height pass again so each row matches its controls'
        /// current optimal heights.
        /// </summary>
        public void ApplyDigitalSetup(IList<ILiveChannelSelection> selectedChannels)
        {
            foreach (var control in m_LayoutPanel.Controls)
            {
                var digitalControl = control as DigitalControl;
                if (digitalControl != null)
                {
                    digitalControl.SetFontSize(m_chartState.DigitalFontSize);

                    foreach (ILiveChannelSelection selection in selectedChannels)
                    {
                        if (IsSameLiveChannel(selection.LiveChannel, digitalControl.LiveChannel))
                        {
                            digitalControl.SetFontColor(selection.ChannelSetUp.Formatting.Color);
                            break;
                        }
                    }
                }
            }
            AdjustChildrenHeightInSameRow(m_LayoutPanel);
        }
        #endregion public Methods

        #region Event Handling

        /// <summary>
        /// After each paint, the unit text of every Y and Y2 sub axis is drawn onto the chart
        /// graphics. Exceptions from this drawing are caught and ignored, so the handler returns
        /// normally.
        /// </summary>
        private void OnPostPaint(object sender, Dundas.Charting.WinControl.ChartPaintEventArgs e)
        {
            if (m_chart.ChartAreas.Count == 0)
            {
                return;
            }

            try
            {
                Dundas.Charting.WinControl.ChartArea chartArea = m_chart.ChartAreas[0];
                GraphGeneratorHelper.DrawYSubAxisUnitStrings(e.ChartGraphics, chartArea);
                GraphGeneratorHelper.DrawY2SubAxisUnitStrings(e.ChartGraphics, chartArea);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Disposes the chart and every control in the layout panel; the panel itself is not
        /// disposed here. Dispose(bool) is only called from this method, always with true.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!m_chart.IsDisposed)
                {
                    m_chart.Dispose();
                }

                ClearControlsInLayoutPanel();
            }
        }
        #endregion Event Handling
    }
}
