/*
 * Configures charting-library objects for time-based measurement charts and draws extra text on
 * them: it builds chart areas, Y sub axes, series and legend items, maps channel formatting onto
 * series, and picks numeric and time label formats from value ranges and visible durations. The
 * X-axis labelling path starts at the public CreateXAxisLabels. For each affected chart area it
 * reads the visible period with GetChartAreaVisiblePeriod and rebuilds date custom labels with
 * CreateDayLabelsForAxisX. It then sets intervals, formats, scroll sizes and cursor steps, either
 * automatically or from the user's grid settings in IChartSetUpState, and adds one X sub axis per
 * extra measurement group. The sub-axis title painters take a ChartGraphics, convert relative
 * chart positions to pixels and draw each enabled sub axis's ToolTip text rotated upright beside
 * its axis, while X-axis times are handled as OLE Automation dates throughout.
 */
namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;

    using Jalvirio.Fdm.Common.BusinessEntities.Helper;
    using Jalvirio.Fdm.Common.BusinessEntities.Linq;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Interfaces.TemplateService;

    using Dundas.Charting.WinControl;

    using AxisEnabled = Dundas.Charting.WinControl.AxisEnabled;
    using ChartArea = Dundas.Charting.WinControl.ChartArea;
    using ChartDashStyle = Dundas.Charting.WinControl.ChartDashStyle;
    using Cursor = Dundas.Charting.WinControl.Cursor;
    using DateTimeIntervalType = Dundas.Charting.WinControl.DateTimeIntervalType;
    using IntervalAutoMode = Dundas.Charting.WinControl.IntervalAutoMode;
    using LabelsAutoFitStyle = Dundas.Charting.WinControl.LabelsAutoFitStyle;
    using Series = Dundas.Charting.WinControl.Series;
    using SeriesChartType = Dundas.Charting.WinControl.SeriesChartType;
    using TickMarkStyle = Dundas.Charting.WinControl.TickMarkStyle;

    /// <summary>
    /// Keeps no static state of its own; every method reads and changes only the chart objects and
    /// values passed in, so the same chart area can be reconfigured by calling the methods again.
    /// </summary>
    internal static class GraphGeneratorHelper
    {
        internal const string DefaultName = "Default";
        /// <summary>
        /// Attribute key under which CreateSeries stores the channel data type on each series, as
        /// the name of the enum member produced by ToString.
        /// </summary>
        internal const string SeriesChannelDateType = "ChannelDataType";
        /// <summary>
        /// Used with two meanings below: as the cursor step of 100 milliseconds when the visible
        /// period is five seconds or less, and as the plain numeric range bound 100 that separates
        /// the F1 and F0 axis label formats.
        /// </summary>
        internal const double MinimalTimeDurationInMs = 100.0d;
        /// <summary>
        /// Together with MinimumChartValue, bounds the values GetAnalogValue passes through;
        /// anything beyond plus or minus 2.0E28 becomes NaN.
        /// </summary>
        internal const float MaximumChartValue = 2.0E28f;
        internal const float MinimumChartValue = -2.0E28f;
        /// <summary>
        /// Font size for large-font mode; the Font constructor used with it takes the size in
        /// points.
        /// </summary>
        internal const int LARGE_FONT_SIZE = 12;

        /// <summary>
        /// Builds a chart area with a time-based X axis: a scrollable X axis, user-enabled X and Y
        /// cursors, word-wrapped long-time labels without end labels, and optionally 12-point
        /// sans-serif X labels. The area is returned unattached; adding it to a chart is left to
        /// the caller.
        /// </summary>
        internal static ChartArea CreateChartArea(bool useLargeFont)
        {
            var chartArea = new ChartArea();
            chartArea.BackColor = Color.Empty;
            chartArea.ShadowOffset = 3;
            chartArea.BorderWidth = 1;
            chartArea.BorderStyle = ChartDashStyle.Solid;
            chartArea.BackGradientType = GradientType.TopBottom;
            chartArea.AxisX.LabelStyle.FontColor = Color.Black;

            // Margin off lets the plotted range start and end at the axis edges; the scroll bar is
            // placed inside the plot area, 15 units high, in light grey.
            chartArea.AxisX.Margin = false;
            chartArea.AxisX.ScrollBar.Enabled = true;
            chartArea.AxisX.ScrollBar.PositionInside = true;
            chartArea.AxisX.ScrollBar.BackColor = Color.FromArgb(240, 240, 240);
            chartArea.AxisX.ScrollBar.ButtonColor = Color.FromArgb(224, 224, 224);
            chartArea.AxisX.ScrollBar.Size = 15d;

            // Both cursors are user-enabled with AutoScroll on and a zero line width. The X
            // cursor's seconds interval is only a starting value: the automatic and manual label
            // builders below overwrite the interval and type of the cursor they are given.
            chartArea.CursorX.LineWidth = 0;
            chartArea.CursorX.UserEnabled = true;
            chartArea.CursorX.AutoScroll = true;
            chartArea.CursorX.IntervalType = DateTimeIntervalType.Seconds;
            chartArea.CursorY.LineWidth = 0;
            chartArea.CursorY.UserEnabled = true;
            chartArea.CursorY.AutoScroll = true;
            chartArea.CursorY.IntervalType = DateTimeIntervalType.Auto;

            chartArea.AxisX.LabelsAutoFit = true;
            // Initial label format only; the label builders below replace it or disable the labels
            // to suit the visible period.
            chartArea.AxisX.LabelStyle.Format = DateTimeFormatter.LongTimeFormat;
            chartArea.AxisX.LabelStyle.ShowEndLabels = false;
            chartArea.AxisX.LabelsAutoFitStyle = LabelsAutoFitStyle.WordWrap;
            chartArea.AxisX.IntervalType = DateTimeIntervalType.Auto;
            // In large-font mode only the X-axis label font changes here; Y sub axes get their own
            // large font in CreateSubAxisY.
            if (useLargeFont)
            {
                chartArea.AxisX.LabelStyle.Font = new Font(FontFamily.GenericSansSerif, LARGE_FONT_SIZE);
            }

            return chartArea;
        }
        
        /// <summary>
        /// Gets an Y axis sub axis position relatively to the chart area inner plot.
        /// </summary>
        /// <param name="axis">The chart chart area axis.</param>
        /// <returns />
        internal static double GetYSubAxisRelativePosition(SubAxis axis)
        {
            // Reads a value the sub axis keeps in a non-public instance field: it lists the
            // non-public instance fields of the axis's runtime type and takes the first whose type
            // is double. The title painters treat the value as a relative chart-coordinate offset
            // of the sub axis from the inner plot edge.
            var fields = axis.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
            // The explicit Enumerable calls come from the imported project Linq namespace; the
            // list is searched in the order GetFields returned it.
            var firtsFieldWithDoubleType =
                Enumerable.First(
                    Enumerable.ToList(fields),
                    f => f.FieldType == typeof(double));
            return (double)firtsFieldWithDoubleType.GetValue(axis);
        }
        
        /// <summary>
        /// Draws Y sub axis unit (Channel name ToolTip property) strings
        /// </summary>
        /// <param name="graphics">The Chart Graphics object.</param>
        /// <param name="chartArea">The chart area.</param>
        internal static void DrawYSubAxisUnitStrings(ChartGraphics graphics, ChartArea chartArea)
        {
            // Nothing is drawn for a missing or hidden chart area, so callers may pass any area of
            // the chart.
            if (chartArea == null || !chartArea.Visible)
            {
                return;
            }

            // Top edge of the whole chart area in pixels; each title is placed 6 pixels below it,
            // so all titles on this side start at the same height.
            var yAxisMaxPosition = GetYAxisMaxPosition(graphics, chartArea);
            ////chartArea.InnerPlotPosition.X - сommon position for all channels of the group; 
            ////subAxis.Gap - sub axis gap from the axis

            //// dYSubAxisPosition - это и есть Gap, но в единицах измерения диаграммы, а не графики,
            //// поэтому надо его вычислить. В этом и проблема. В результате 15 пикселов 
            //// не совпадают с подписью к оси. 
            //// см. Dundas.Charting.WinControl.AxisWithGap.Gap

            foreach (SubAxis subAxis in chartArea.AxisY.SubAxes)
            {
                // Disabled sub axes get no title, so hiding an axis also hides its text.
                if (subAxis.Enabled != AxisEnabled.True)
                {
                    continue;
                }

                // Offset of this sub axis from the inner plot's left edge, in relative chart
                // units, read by reflection.
                var dYSubAxisPosition = GetYSubAxisRelativePosition(subAxis);
                ////Get an Gap position for the first point in chart area's inner.
                var relativePoint =
                    graphics.GetAbsolutePoint(
                        new PointF(chartArea.InnerPlotPosition.X - (float)dYSubAxisPosition, 0.0f));

                ////Then normalize x position.
                var axisTitleLocation = new PointF(relativePoint.X - 15.0f, yAxisMaxPosition + 6.0f);

                ////subAxis.SubAxisName is Channel ID.
                ////subAxis.ToolTip is Channel Name.
                DrawVerticalString(
                    subAxis.ToolTip,
                    subAxis.LabelStyle.Font, 
                    subAxis.TitleColor, 
                    graphics.Graphics, 
                    axisTitleLocation);
            }
        }

        /// <summary>
        /// Draws Y2 sub axis unit (Channel name ToolTip property) strings.
        /// </summary>
        /// <param name="graphics">The Chart Graphics object.</param>
        /// <param name="chartArea">The chart area.</param>
        internal static void DrawY2SubAxisUnitStrings(ChartGraphics graphics, ChartArea chartArea)
        {
            // Same guard as the Y version: a missing or hidden area draws nothing.
            if (chartArea == null || !chartArea.Visible)
            {
                return;
            }

            // Uses the same top-of-chart-area height as the Y side, so titles on both sides line
            // up vertically.
            var yAxis2MaxPosition = GetYAxisMaxPosition(graphics, chartArea);

            ////chartArea.InnerPlotPosition.X - сommon position for all channels of the group; 
            ////subAxis.Gap - sub axis gap from the axis

            foreach (SubAxis subAxis in chartArea.AxisY2.SubAxes)
            {
                if (subAxis.Enabled != AxisEnabled.True)
                {
                    continue;
                }

                ////dSubAxisGap - Gap, convert chart position to absolute (in pixels, not chart position units).
                var dYSubAxisGap = GetYSubAxisRelativePosition(subAxis);
                
                ////Get an Gap position for the first point in chart area's inner.
                var relativePoint =
                    graphics.GetAbsolutePoint(
                        new PointF(
                            chartArea.InnerPlotPosition.X + chartArea.InnerPlotPosition.Width - 1.0f + (float)dYSubAxisGap, 
                            0.0f));

                ////Then normalize x position.
                var axisTitleLocation = new PointF(relativePoint.X + 6.0f, yAxis2MaxPosition + 6.0f);
                
                ////subAxis.SubAxisName is Channel ID.
                ////subAxis.ToolTip is Channel Name.
                DrawVerticalString(subAxis.ToolTip,
                    subAxis.LabelStyle.Font,
                    subAxis.TitleColor,
                    graphics.Graphics,
                    axisTitleLocation);
            }
        }

        /// <summary>
        /// Adds a Y Axis to a chart adjusting its LocationOffset.
        /// </summary>
        /// <param name="chartArea">The chart area.</param>
        /// <param name="subAxis">The sub axis to be added.</param>
        internal static void AddSubAxisYToChart(ChartArea chartArea, SubAxis subAxis)
        {
            // Balances sub axes between the left (AxisY) and right (AxisY2) sides: the new axis
            // goes left while the left side has no more than the right. Starting from none, the
            // first axis goes left, the second right, the third left again.
            if (chartArea.AxisY.SubAxes.Count <= chartArea.AxisY2.SubAxes.Count)
            {
                if (chartArea.AxisY.SubAxes.Count == 0)
                {
                    // Only the very first left sub axis gets offset 1.0; later left sub axes keep
                    // whatever LocationOffset they already had.
                    subAxis.LocationOffset = 1.0d;
                }

                chartArea.AxisY.SubAxes.Add(subAxis);
            }
            else
            {
                // Every right-side sub axis is reset to offset 0.
                subAxis.LocationOffset = 0.0d;
                chartArea.AxisY2.SubAxes.Add(subAxis);
            }
        }

        /// <summary>
        /// Creates Y Sub Axis.
        /// </summary>
        /// <param name="axisKey">The axis key is series chart area axis X.</param>
        /// <param name="title">The title.</param>
        /// <param name="color">The color.</param>
        /// <param name="axisType">The axis type.</param>
        /// <param name="useLargeFont">If true font is 12. </param>
        /// <returns>The <see cref="SubAxis"/>.</returns>
        internal static SubAxis CreateSubAxisY(
            string axisKey, string title, Color color, ChannelDataType axisType, bool useLargeFont)
        {
            // Builds a Y sub axis for one channel: the trimmed title is kept in ToolTip, the text
            // the sub-axis title painters draw; numeric intervals come in a fixed count, major
            // ticks point inward, and lines and labels take the given colour. title must not be
            // null because Trim is called on it.
            var subAxisY = new SubAxis(axisKey);
            subAxisY.ToolTip = title.Trim();
            subAxisY.MarksNextToAxis = true;
            subAxisY.LabelsAutoFit = true;
            subAxisY.IntervalType = DateTimeIntervalType.Number;
            // FixedCount keeps the number of numeric intervals constant as the value range
            // changes.
            subAxisY.IntervalAutoMode = IntervalAutoMode.FixedCount;
            subAxisY.IntervalOffsetType = DateTimeIntervalType.Number;
            subAxisY.Enabled = AxisEnabled.True;
            subAxisY.ScrollBar.Enabled = true;
            subAxisY.LineWidth = 1;

            subAxisY.MajorTickMark.LineWidth = 1;
            subAxisY.MajorTickMark.Style = TickMarkStyle.Inside;
            subAxisY.MajorTickMark.Size = 0.5f;

            subAxisY.LabelsAutoFitStyle = LabelsAutoFitStyle.None;
            subAxisY.LabelStyle.ShowEndLabels = true;

            if (useLargeFont)
            {
                subAxisY.LabelStyle.Font = new Font(FontFamily.GenericSansSerif, LARGE_FONT_SIZE);
            }

            SetSubAxisColor(subAxisY, color);

            // Bit channels show no major tick marks, only the axis line and labels.
            if (axisType == ChannelDataType.BitValue)
            {
                subAxisY.MajorTickMark.Enabled = false;
            }

            // Register channels are not forced to include zero, so the axis scales to the data
            // range; other types keep the axis default.
            if (axisType == ChannelDataType.RegisterValue)
            {
                subAxisY.StartFromZero = false;
            }

            return subAxisY;
        }

        /// <summary>
        /// Create new <see cref="Series"/>.
        /// </summary>
        /// <param name="chartSequenceType">The chart sequence type.</param>
        /// <param name="dataType">The data type.</param>
        /// <param name="precision">The precision.</param>
        /// <returns>The <see cref="Series"/>.</returns>
        internal static Series CreateSeries(ChartSequenceType chartSequenceType, ChannelDataType dataType, byte precision)
        {
            // Creates a date-time series whose point tooltips show the value with precision
            // decimals, e.g. precision 3 gives the keyword #VAL{F3}. Empty points get no border
            // and no marker. Sequence types not listed in the switch keep the series' default
            // chart type.
            var series = new Series
                             {
                                 XValueType = ChartValueTypes.DateTime, 
                                 ShadowOffset = 0,
                                 ShowInLegend = false,
                                 ToolTip = "#VAL{F" + precision + "}",
                                 EmptyPointStyle = { BorderWidth = 0, MarkerStyle = MarkerStyle.None }
                             };

            // Records the channel data type on the series under the ChannelDataType attribute key,
            // as the enum member's name.
            series.SetAttribute(SeriesChannelDateType, dataType.ToString());

            // AnalogStepLinear is drawn as bars with a border width of 1; ApplyChannelFormatting
            // can later turn the same kind of channel into a step line when its formatting has
            // IsLine set.
            switch (chartSequenceType)
            {
                case ChartSequenceType.AnalogLinear:
                    series.Type = SeriesChartType.FastLine;
                    break;
                case ChartSequenceType.DigitalStepLinear:
                    series.Type = SeriesChartType.StepLine;
                    break;
                case ChartSequenceType.AnalogStepLinear:
                    series.Type = SeriesChartType.Bar;
                    series.BorderWidth = 1;
                    break;
            }

            return series;
        }

        /// <summary>
        /// Creates a legend title.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <returns>The <see cref="LegendItem"/>.</returns>
        internal static LegendItem CreateSeriesLegendTitle(string title)
        {
            // Builds a header row for a group of series: one text cell spanning three columns,
            // followed by two empty cells.
            var legendItem = new LegendItem();

            // CellSpan 3 lets the title run across the two empty cells added after it.
            LegendCell cell1 = new LegendCell(title)
                                      {
                                          CellType = LegendCellType.Text,
                                          CellSpan = 3,
                                          Alignment = ContentAlignment.MiddleLeft
                                      };
            LegendCell cell2 = new LegendCell();
            LegendCell cell3 = new LegendCell();
            legendItem.Cells.Add(cell1);
            legendItem.Cells.Add(cell2);
            legendItem.Cells.Add(cell3);

            return legendItem;
        }

        /// <summary>
        /// Creates new legend item for value cursor.
        /// </summary>
        /// <param name="channelId">The channel id.</param>
        /// <param name="legendTitle">The legend title.</param>
        /// <param name="series">The series.</param>
        /// <returns>The <see cref="LegendItem"/>.</returns>
        internal static LegendItem CreateValueCursorLegendItem(string channelId, string legendTitle, DataPointAttributes series)
        {
            // Builds one legend row for the value cursor: series symbol, title, then empty value
            // and unit cells. Colour comes from the given series attributes, Tag holds that same
            // object, and Name is the channel id.
            var item = new LegendItem
                           {
                               Color = series.Color, 
                               Tag = series, 
                               Style = LegendImageStyle.Rectangle, 
                               BorderWidth = 0, 
                               ShadowOffset = 0, 
                               Name = channelId
                           };

            LegendCell color = new LegendCell { CellType = LegendCellType.SeriesSymbol };
            item.Cells.Add(color);
            LegendCell text = new LegendCell { Alignment = ContentAlignment.MiddleLeft, Text = legendTitle };
            item.Cells.Add(text);
            // The value and unit cells get alignment only and no text; this method does not fill
            // them.
            LegendCell analogValueCell = new LegendCell { Alignment = ContentAlignment.MiddleLeft };
            item.Cells.Add(analogValueCell);
            LegendCell unitCell = new LegendCell { Alignment = ContentAlignment.MiddleLeft };
            item.Cells.Add(unitCell);
            
            return item;
        }

        /// <summary>
        /// Creates labels along axis X.
        /// </summary>
        /// <param name="chart">The chart.</param>
        /// <param name="groups">The a collection of measurements gropus.</param>
        /// <param name="chartSetUpState">The current chart view set up state.</param>
        internal static void CreateXAxisLabels(
            Chart chart, 
            IList<MeasurementGroup> groups, 
            IChartSetUpState chartSetUpState)
        {
            // Synchronized mode means a second chart area exists and is visible. The main area
            // builds X sub axes for the extra groups only outside that mode; in it, the second
            // area builds them instead, while the main area still gets its own labels.
            bool isSynchronizedMode = chart.ChartAreas.Count > 1 && chart.ChartAreas[1].Visible;
            ChartArea mainChartArea = chart.ChartAreas[0];
            CreateXAxisLabels(mainChartArea, groups, !isSynchronizedMode, chartSetUpState);

            ////If synchronized  mode - store time for labels in subaxes
            if (isSynchronizedMode)
            {
                // Index 1 is read only after the count and visibility check above has passed.
                ChartArea synchronizedChartArea = chart.ChartAreas[1];
                CreateXAxisLabels(synchronizedChartArea, groups, true, chartSetUpState);
            }
        }

        /// <summary>
        /// Turns the major grid and major tick marks on or off together for both Y and Y2.
        /// </summary>
        internal static void EnableAxisYMajorGrid(ChartArea chartArea, bool isEnable)
        {
            chartArea.AxisY.MajorGrid.Enabled = isEnable;
            chartArea.AxisY.MajorTickMark.Enabled = isEnable;
            chartArea.AxisY2.MajorGrid.Enabled = isEnable;
            chartArea.AxisY2.MajorTickMark.Enabled = isEnable;
        }

        /// <summary>
        /// Same as the Y version, for the X and X2 axes.
        /// </summary>
        internal static void EnableAxisXMajorGrid(ChartArea chartArea, bool isEnable)
        {
            chartArea.AxisX.MajorGrid.Enabled = isEnable;
            chartArea.AxisX.MajorTickMark.Enabled = isEnable;
            chartArea.AxisX2.MajorGrid.Enabled = isEnable;
            chartArea.AxisX2.MajorTickMark.Enabled = isEnable;
        }

        /// <summary>
        /// Only the sub axes' major grids change; their tick marks are left as they were, unlike
        /// the two methods above.
        /// </summary>
        internal static void EnableSubAxisMajorGrid(Axis axis, bool isEnable)
        {
            foreach (SubAxis subAxis in axis.SubAxes)
            {
                subAxis.MajorGrid.Enabled = isEnable;
            }
        }

        /// <summary>
        /// Gets the position area rectangle in absolute coordinates.
        /// </summary>
        /// <param name="graphics">The chart graphics.</param>
        /// <param name="chartArea">The chart area.</param>
        /// <returns>The <see cref="RectangleF"/>.</returns>
        internal static RectangleF GetPositionAreaRectangle(ChartGraphics graphics, ChartArea chartArea)
        {
            // Chart area Position is in relative chart coordinates; copying it into a RectangleF
            // lets GetAbsoluteRectangle convert it to pixels for the given graphics.
            var position = chartArea.Position;
            return graphics.GetAbsoluteRectangle(new RectangleF(position.X, position.Y, position.Width, position.Height));
        }

        /// <summary>
        /// Gets the plotting area rectangle in absolute coordinates.
        /// </summary>
        /// <param name="chartArea">The chart area.</param>
        /// <returns>The <see cref="RectangleF"/>.</returns>
        internal static RectangleF GetPlottingAreaRectangle(ChartArea chartArea)
        {
            // Pixel rectangle of the data range shown: the whole axis range when not zoomed, the
            // zoomed view range otherwise, decided separately for X and Y.
            var rectangle = new RectangleF();

            if (!chartArea.AxisX.View.IsZoomed)
            {
                rectangle.X = (float)chartArea.AxisX.ValueToPixelPosition(chartArea.AxisX.Minimum);
                rectangle.Width = (float)chartArea.AxisX.ValueToPixelPosition(chartArea.AxisX.Maximum) - rectangle.X;
            }
            else
            {
                rectangle.X = (float)chartArea.AxisX.ValueToPixelPosition(chartArea.AxisX.View.GetViewMinimum());
                rectangle.Width = (float)chartArea.AxisX.ValueToPixelPosition(chartArea.AxisX.View.GetViewMaximum()) - rectangle.X;
            }

            if (!chartArea.AxisY.View.IsZoomed)
            {
                // Y starts at the pixel of Maximum because larger values are drawn higher, at
                // smaller pixel Y; Height is the pixel of Minimum minus that top.
                rectangle.Y = (float)chartArea.AxisY.ValueToPixelPosition(chartArea.AxisY.Maximum);
                rectangle.Height = (float)chartArea.AxisY.ValueToPixelPosition(chartArea.AxisY.Minimum) - rectangle.Y;
            }
            else
            {
                rectangle.Y = (float)chartArea.AxisY.ValueToPixelPosition(chartArea.AxisY.View.GetViewMaximum());
                rectangle.Height = (float)chartArea.AxisY.ValueToPixelPosition(chartArea.AxisY.View.GetViewMinimum()) - rectangle.Y;
            }

            return rectangle;
        }

        /// <summary>
        /// Same as the two-argument overload, with no outer period to clamp to.
        /// </summary>
        internal static IPeriod GetChartAreaVisiblePeriod(ChartArea chartArea)
        {
            return GetChartAreaVisiblePeriod(chartArea, null);
        }

        /// <summary>
        /// Returns the visible X range as a Period. When zoomed, the view range is clamped into the
        /// axis Minimum and Maximum, so a view reaching past the axis bounds never widens the
        /// result; the axis values are OLE Automation dates.
        /// </summary>
        internal static IPeriod GetChartAreaVisiblePeriod(ChartArea chartArea, IPeriod maximumPeriod)
        {
            double minimum, maximum;

            var axisDataView = chartArea.AxisX.View;
            if (!axisDataView.IsZoomed)
            {
                minimum = chartArea.AxisX.Minimum;
                maximum = chartArea.AxisX.Maximum;
            }
            else
            {
                minimum = chartArea.AxisX.View.GetViewMinimum();
                maximum = chartArea.AxisX.View.GetViewMaximum();

                if (minimum < chartArea.AxisX.Minimum)
                {
                    minimum = chartArea.AxisX.Minimum;
                }

                if (maximum > chartArea.AxisX.Maximum)
                {
                    maximum = chartArea.AxisX.Maximum;
                }
            }

            // After conversion the range is clamped again to maximumPeriod when one is given.
            // Example: view 09:55 to 10:20 with maximumPeriod 10:00 to 11:00 gives 10:00 to 10:20.
            var min = System.DateTime.FromOADate(minimum);
            var max = System.DateTime.FromOADate(maximum);
            if (maximumPeriod != null)
            {
                if (min < maximumPeriod.StartTime)
                {
                    min = maximumPeriod.StartTime;
                }

                if (max > maximumPeriod.StopTime)
                {
                    max = maximumPeriod.StopTime;
                }
            }

            return new Period(min, max);
        }

        /// <summary>
        /// Converts a raw channel sample to the plotted value. NaN is returned for infinities, for
        /// values beyond plus or minus 2.0E28 and for any sample in the Calibrate state; otherwise
        /// the float is widened to double and rounded to precision decimals, e.g. 3.14159 with
        /// precision 2 gives 3.14.
        /// </summary>
        internal static double GetAnalogValue(byte precision, float analogValue, StateType state)
        {
            if (float.IsInfinity(analogValue))
            {
                return double.NaN;
            }

            if (analogValue > MaximumChartValue || analogValue < MinimumChartValue)
            {
                return double.NaN;
            }

            if (state == StateType.Calibrate)
            {
                return double.NaN;
            }

            // A NaN sample passes every check above and stays NaN after rounding. Math.Round
            // accepts at most 15 decimals and throws for a larger precision; ties round to even by
            // default.
            return System.Math.Round(analogValue, precision);
        }

        /// <summary>
        /// Colours the title, labels, major and minor tick marks and line of one axis; the grid
        /// colour is left unchanged.
        /// </summary>
        internal static void SetSubAxisColor(Axis subAxis, Color color)
        {
            subAxis.TitleColor = color;
            subAxis.LabelStyle.FontColor = color;
            subAxis.MajorTickMark.LineColor = color;
            subAxis.MinorTickMark.LineColor = color;
            subAxis.LineColor = color;
        }

        /// <summary>
        /// Applies a channel's formatting to an existing series: colour via ChartColors with a
        /// matching shadow colour and zero shadow offset, pen width and dash style, markers, and a
        /// chart type chosen from the channel's data type.
        /// </summary>
        internal static void ApplyChannelFormatting(Series selectedSeries, IChannelFormatting formatting)
        {
            selectedSeries.Color = ChartColors.CalculateSeriesColor(selectedSeries, formatting.Color);
            selectedSeries.ShadowOffset = 0;
            selectedSeries.ShadowColor = selectedSeries.Color;

            selectedSeries.BorderWidth = formatting.LinePenWidth;
            // LineStyle and, below, MarkerStyle are cast directly to the chart enums, so their
            // numeric values must match the chart's enum members.
            selectedSeries.BorderStyle = (ChartDashStyle)formatting.LineStyle;
            // MarkerSize is written only when marks are shown; with marks off the earlier size
            // stays on the series, but MarkerStyle None hides the markers.
            if (formatting.DisplayValueMarks)
            {
                selectedSeries.MarkerStyle = (MarkerStyle)formatting.MarkerStyle;
                selectedSeries.MarkerSize = formatting.MarksSize;
            }
            else
            {
                selectedSeries.MarkerStyle = MarkerStyle.None;    
            }

            // BitValue is always a step line; DigitalStepLinear and step-linear analog channels
            // use a step line when IsLine is set and bars otherwise; RegisterValue uses a fast
            // line or bars; other analog channels and any other type use a fast line.
            switch (formatting.DataType)
            {
                case ChannelDataType.BitValue:
                    selectedSeries.Type = SeriesChartType.StepLine;
                    break;
                case ChannelDataType.DigitalStepLinear:
                    selectedSeries.Type = formatting.IsLine ? SeriesChartType.StepLine : SeriesChartType.Bar;
                    break;
                case ChannelDataType.AnalogLinear:
                {
                    if (formatting.SequenceType == ChartSequenceType.AnalogStepLinear)
                    {
                        selectedSeries.Type = formatting.IsLine ? SeriesChartType.StepLine : SeriesChartType.Bar;
                    }
                    else
                    {
                        selectedSeries.Type = SeriesChartType.FastLine;
                    }

                    break;
                }
                case ChannelDataType.RegisterValue:
                    selectedSeries.Type = formatting.IsLine ? SeriesChartType.FastLine : SeriesChartType.Bar;
                    break;
                default:
                    selectedSeries.Type = SeriesChartType.FastLine;
                    break;
            }
        }

        /// <summary>
        /// Format string for a Y sub axis's labels; when either bound is NaN, F0 is returned
        /// without looking at the range.
        /// </summary>
        internal static string LabelStyleFormatString(SubAxis subAxisY, bool allowExponentialAxisLabels)
        {
            if (double.IsNaN(subAxisY.Maximum) || double.IsNaN(subAxisY.Minimum))
            {
                return "F0";
            }

            return LabelStyleFormatString(subAxisY.Minimum, subAxisY.Maximum, allowExponentialAxisLabels);
        }

        /// <summary>
        /// Chooses the label format from the width of the range, maximum minus minimum: narrower
        /// ranges get more decimals. Examples: range 0.0003 gives F5, 0.02 gives F3, exactly 1
        /// gives F2, 50 gives F1, 250 gives F0. A zero or negative range, with maximum at or below
        /// minimum, falls into the first test and gives F9.
        /// </summary>
        internal static string LabelStyleFormatString(double minimum, double maximum, bool allowExponentialAxisLabels)
        {
            var labelStyleFormatString = maximum - minimum;
            if (labelStyleFormatString < 5E-8)
            {
                return "F9";
            }

            if (labelStyleFormatString < 5E-7)
            {
                return "F8";
            }

            if (labelStyleFormatString < 5E-6)
            {
                return "F7";
            }

            if (labelStyleFormatString < 5E-5)
            {
                return "F6";
            }

            if (labelStyleFormatString < 0.0005d)
            {
                return "F5";
            }

            // From 0.0005 up to 0.005 the exponent format 0E-0 is used when allowed, otherwise
            // four fixed decimals; e.g. range 0.003 gives 0E-0 or F4.
            if (labelStyleFormatString < 0.005d)
            {
                if (!allowExponentialAxisLabels)
                {
                    return "F4";
                }

                return "0E-0";
            }

            if (labelStyleFormatString >= 0.005d && labelStyleFormatString < 0.05d)
            {
                return "F3";
            }

            if (labelStyleFormatString >= 0.05d && labelStyleFormatString <= 1)
            {
                return "F2";
            }

            // The bound 100 comes from MinimalTimeDurationInMs, used here as a plain number rather
            // than a time.
            if (labelStyleFormatString > 1 && labelStyleFormatString < GraphGeneratorHelper.MinimalTimeDurationInMs)
            {
                return "F1";
            }

            if (labelStyleFormatString >= GraphGeneratorHelper.MinimalTimeDurationInMs
                && labelStyleFormatString < 10000)
            {
                return "F0";
            }

            // Ranges of 10000 or more get F0 unless exponent labels are allowed, in which case
            // 0.###E+0 shows up to three mantissa decimals; e.g. range 20000 gives F0 or 0.###E+0.
            if (!allowExponentialAxisLabels)
            {
                return "F0";
            }

            return "0.###E+0";
        }

        /// <summary>
        /// New DateTime built from year and month only, so the time of day is dropped and Kind is
        /// Unspecified.
        /// </summary>
        private static System.DateTime GetFirstDayOfMonth(System.DateTime dateTime)
        {
            return new System.DateTime(dateTime.Year, dateTime.Month, 1);
        }

        /// <summary>
        /// Create labels in axis x. Creates a lables on axis x for <paramref name="area"/>. If <paramref name="createSubAxes"/> creates subaxies for <paramref name="groups"/>.
        /// </summary>
        /// <param name="area">The area.</param>
        /// <param name="groups">The measurments grups.</param>
        /// <param name="createSubAxes">Flag indicates create axes for groups.</param>
        /// <param name="chartSetUpState">The current chart view set up state.</param>
        private static void CreateXAxisLabels(ChartArea area, IList<MeasurementGroup> groups, bool createSubAxes, IChartSetUpState chartSetUpState)
        {
            // Both axis bounds must already be set; otherwise no labels are built and any existing
            // X sub axes are kept.
            if (double.IsNaN(area.AxisX.Minimum) || double.IsNaN(area.AxisX.Maximum))
            {
                return;
            }

            // The visible period is clamped to the axis bounds only, with no outer period.
            var visiblePreiod = GetChartAreaVisiblePeriod(area);
            // groups must hold at least one group; the first group's period is the reference range
            // the visible period is measured against.
            var totalPeriod = groups[0].Period;

            // X sub axes are rebuilt from scratch on each call, so repeated calls do not stack
            // copies.
            area.AxisX.SubAxes.Clear();
            CreateLabelsForAxisX(area.AxisX, area.CursorX, visiblePreiod, totalPeriod, chartSetUpState);

            //// Back compatibility: applyed only for 1 channel in group.
            if (groups.Count > 1)
            {
                // With several groups the main axis stops auto-fitting its labels.
                area.AxisX.LabelsAutoFit = false;
            }


            if (createSubAxes)
            {
                // Group 0 is shown by the main X axis itself; each further group gets its own sub
                // axis, named with a new GUID in N format, so names differ on every rebuild.
                for (var i = 1; i < groups.Count; i++)
                {
                    var axisOtherMeasurementGroup = groups[i];
                    var subAxisX = new SubAxis(System.Guid.NewGuid().ToString("N"));
                    ////As long as we set Minimum and Maximum values this LabelsAutoFit is redundant!
                    subAxisX.LabelsAutoFit = false;
                    // Sub-axis labels use the same font as the main axis, which may be the large
                    // font set by CreateChartArea.
                    subAxisX.LabelStyle.Font = area.AxisX.LabelStyle.Font;
                    subAxisX.Enabled = AxisEnabled.True;
                    subAxisX.View.Zoomable = true;
                    
                    // The distance from the reference start to the visible start, and from the
                    // visible end to the reference end, is applied to this group's own period, so
                    // its sub axis shows the matching window of that group. Example: reference
                    // 10:00 to 11:00, visible 10:15 to 10:45, group period 14:00 to 15:00 gives
                    // 14:15 to 14:45.
                    var spaceAroundPeriod = visiblePreiod.StartTime - totalPeriod.StartTime;
                    var spaceAroundPeridoEnd = totalPeriod.StopTime - visiblePreiod.StopTime;
                    var correspondingPeriod = new Period(axisOtherMeasurementGroup.Period.StartTime + spaceAroundPeriod, axisOtherMeasurementGroup.Period.StopTime - spaceAroundPeridoEnd);
                    // The bounds are set in OLE Automation date form, the same form as the main X
                    // axis values.
                    subAxisX.Minimum = correspondingPeriod.StartTime.ToOADate();
                    subAxisX.Maximum = correspondingPeriod.StopTime.ToOADate();

                    // A new Cursor is passed because sub axes have no cursor of their own; the
                    // interval the builders write to it is not kept.
                    CreateLabelsForAxisX(subAxisX, new Cursor(), correspondingPeriod, axisOtherMeasurementGroup.Period, chartSetUpState);
                    area.AxisX.SubAxes.Add(subAxisX);
                }
            }
        }

        /// <summary>
        /// Creates a labels on axis x for the specified axis.
        /// </summary>
        /// <param name="axis">The axis.</param>
        /// <param name="cursor">The cursor. Spot where the Measure line on the graph cross-hairs</param>
        /// <param name="visiblePeriod">The chart area visible period.</param>
        /// <param name="totalPeriod">The total measurement group period.</param>
        /// <param name="chartSetUpState">The current chart view set up state.</param>
        private static void CreateLabelsForAxisX(Axis axis, Cursor cursor, IPeriod visiblePeriod, IPeriod totalPeriod, IChartSetUpState chartSetUpState)
        {
            // GridIntervalType Auto picks interval, label format and cursor step from the visible
            // duration; any other value takes the interval from chartSetUpState.
            if (chartSetUpState.GridIntervalType == GridIntervalType.Auto)
            {
                CreateAutomaticLabelsForAxisX(axis, cursor, visiblePeriod, totalPeriod);
            }
            else
            {
                CreateManualLabelsForAxisX(axis, cursor, visiblePeriod, totalPeriod, chartSetUpState);
            }
        }

        /// <summary>
        /// Create labels in axis x automatically. Grid intervalues depend on the visible period.
        /// </summary>
        /// <param name="axis">The axis.</param>
        /// <param name="cursor">The cursor.</param>
        /// <param name="visiblePeriod">The chart area visible period.</param>
        /// <param name="totalPeriod">The total measurement group period.</param>
        private static void CreateAutomaticLabelsForAxisX(Axis axis, Cursor cursor, IPeriod visiblePeriod, IPeriod totalPeriod)
        {
            // Interval 0 with Auto type clears any manual interval left by an earlier manual
            // setup.
            axis.Interval = 0.0d;
            axis.IntervalType = DateTimeIntervalType.Auto;
            
            axis.LabelStyle.Enabled = true;
            // Custom day, month or year labels are rebuilt before the time labels are set.
            CreateDayLabelsForAxisX(axis, visiblePeriod);

            var period = visiblePeriod.Duration;
            var periodSpace = totalPeriod.Duration;

            // The minimal small-scroll size is half the visible duration, in minutes when the
            // whole reference period is up to one hour, in hours up to one day, and in days
            // beyond; e.g. a 40-minute recording viewed 20 minutes wide gives 10 minutes.
            if (periodSpace <= System.TimeSpan.FromMinutes(10.0d))
            {
                axis.View.SmallScrollMinSizeType = DateTimeIntervalType.Minutes;
                axis.View.SmallScrollMinSize = period.TotalMinutes / 2.0d;
            }
            else if (periodSpace <= System.TimeSpan.FromHours(1.0d))
            {
                axis.View.SmallScrollMinSizeType = DateTimeIntervalType.Minutes;
                axis.View.SmallScrollMinSize = period.TotalMinutes / 2.0d;
            }
            else if (periodSpace <= System.TimeSpan.FromDays(1))
            {
                // For a reference period between one hour and one day the axis steps in hours and
                // the cursor in minutes; both may be overwritten below by the visible-duration
                // checks.
                axis.IntervalType = DateTimeIntervalType.Hours;
                cursor.IntervalType = DateTimeIntervalType.Minutes;

                axis.View.SmallScrollMinSizeType = DateTimeIntervalType.Hours;
                axis.View.SmallScrollMinSize = period.TotalHours / 2.0d;
            }
            else if (periodSpace <= System.TimeSpan.FromDays(31))
            {
                axis.View.SmallScrollMinSizeType = DateTimeIntervalType.Days;
                axis.View.SmallScrollMinSize = period.TotalDays / 2.0d;
            }
            else
            {
                axis.View.SmallScrollMinSizeType = DateTimeIntervalType.Days;
                axis.View.SmallScrollMinSize = period.TotalDays / 2.0d;
            }

            // VariableCount lets the chart vary the number of intervals with the axis length.
            axis.IntervalAutoMode = IntervalAutoMode.VariableCount;

            // Interval type, label format and cursor step follow the visible duration, tested from
            // the smallest bucket upward with <=, so an exact boundary falls into the smaller
            // bucket; e.g. exactly one hour gives minute intervals and second cursor steps. Five
            // seconds or less shows milliseconds and moves the cursor in 100 ms steps.
            if (period <= System.TimeSpan.FromSeconds(5.0d))
            {
                axis.IntervalType = DateTimeIntervalType.Seconds;
                axis.LabelStyle.Format = DateTimeFormatter.LongTimeFormatWithMilliseconds;

                cursor.Interval = MinimalTimeDurationInMs;
                cursor.IntervalType = DateTimeIntervalType.Milliseconds;
            }
            else if (period <= System.TimeSpan.FromMinutes(10.0d))
            {
                axis.IntervalType = DateTimeIntervalType.Seconds;
                // The format is looked up from the label style's own IntervalType, a separate
                // property from the axis IntervalType assigned on the line before.
                axis.LabelStyle.Format = GetAxisXLabelFormat(axis.LabelStyle.IntervalType);
                cursor.Interval = 1.0d;
                cursor.IntervalType = DateTimeIntervalType.Milliseconds;
            }
            else if (period <= System.TimeSpan.FromHours(1.0d))
            {
                axis.IntervalType = DateTimeIntervalType.Minutes;
                axis.LabelStyle.Format = GetAxisXLabelFormat(axis.LabelStyle.IntervalType);
                cursor.Interval = 1.0d;
                cursor.IntervalType = DateTimeIntervalType.Seconds;
            }
            else if (period <= System.TimeSpan.FromDays(1))
            {
                axis.IntervalType = DateTimeIntervalType.Hours;
                axis.LabelStyle.Format = GetAxisXLabelFormat(axis.LabelStyle.IntervalType);
                cursor.Interval = 1.0d;
                cursor.IntervalType = DateTimeIntervalType.Minutes;
            }
            else if (period <= System.TimeSpan.FromDays(10))
            {
                axis.IntervalType = DateTimeIntervalType.Hours;
                // Between one and ten days, the labels use the short time format directly; the
                // date itself comes from the custom day labels.
                axis.LabelStyle.Format = DateTimeFormatter.ShortTimeFormat;
                cursor.Interval = 1.0d;
                cursor.IntervalType = DateTimeIntervalType.Minutes;
            }
            else if (period <= System.TimeSpan.FromDays(31))
            {
                axis.IntervalType = DateTimeIntervalType.Days;
                axis.LabelStyle.Format = GetAxisXLabelFormat(axis.LabelStyle.IntervalType);
                cursor.Interval = 1.0d;
                cursor.IntervalType = DateTimeIntervalType.Hours;
            }
            else if (period <= System.TimeSpan.FromDays(183))
            {
                axis.IntervalType = DateTimeIntervalType.Months;
                axis.LabelStyle.Format = GetAxisXLabelFormat(axis.LabelStyle.IntervalType);
                cursor.Interval = 1.0d;
                cursor.IntervalType = DateTimeIntervalType.Days;
            }
            else
            {
                axis.IntervalType = DateTimeIntervalType.Months;
                axis.LabelStyle.Format = DateTimeFormatter.MonthYearTimeFormat;
                cursor.Interval = 1.0d;
                cursor.IntervalType = DateTimeIntervalType.Days;
            }
        }

        /// <summary>
        /// Create labels in axis x manually. Grid intervalues depend on user input.
        /// </summary>
        /// <param name="axis">The axis.</param>
        /// <param name="cursor">The cursor.</param>
        /// <param name="visiblePeriod">The chart area visible period.</param>
        /// <param name="totalPeriod">The total measurement group period.</param>
        /// <param name="chartSetUpState">The chart set up state.</param>
        private static void CreateManualLabelsForAxisX(Axis axis, Cursor cursor, IPeriod visiblePeriod, IPeriod totalPeriod, IChartSetUpState chartSetUpState)
        {
            // Axis interval and type come straight from the setup; Convert maps the setup enum
            // onto the chart's interval enum.
            axis.Interval = chartSetUpState.GridInterval;
            axis.IntervalType = Convert(chartSetUpState.GridIntervalType);

            // An empty format, returned for a non-positive interval or for too many intervals in
            // the visible period, hides the axis labels.
            var formatString = GetAxisXLabelFormat(chartSetUpState, visiblePeriod);
            if (string.IsNullOrEmpty(formatString))
            {
                axis.LabelStyle.Enabled = false;
            }
            else
            {
                axis.LabelStyle.Enabled = true;
                axis.LabelStyle.Format = formatString;
            }

            // Custom date labels are rebuilt even when the regular labels are hidden.
            CreateDayLabelsForAxisX(axis, visiblePeriod);

            var period = visiblePeriod.Duration;
            var periodSpace = totalPeriod.Duration;

            // Same scroll sizing as the automatic builder; unlike it, the axis IntervalType is
            // never overridden here.
            if (periodSpace <= System.TimeSpan.FromMinutes(10.0d))
            {
                axis.View.SmallScrollMinSizeType = DateTimeIntervalType.Minutes;
                axis.View.SmallScrollMinSize = period.TotalMinutes / 2.0d;
            }
            else if (periodSpace <= System.TimeSpan.FromHours(1.0d))
            {
                axis.View.SmallScrollMinSizeType = DateTimeIntervalType.Minutes;
                axis.View.SmallScrollMinSize = period.TotalMinutes / 2.0d;
            }
            else if (periodSpace <= System.TimeSpan.FromDays(1))
            {
                axis.View.SmallScrollMinSizeType = DateTimeIntervalType.Hours;
                axis.View.SmallScrollMinSize = period.TotalHours / 2.0d;
            }
            else if (periodSpace <= System.TimeSpan.FromDays(31))
            {
                axis.View.SmallScrollMinSizeType = DateTimeIntervalType.Days;
                axis.View.SmallScrollMinSize = period.TotalDays / 2.0d;
            }
            else
            {
                axis.View.SmallScrollMinSizeType = DateTimeIntervalType.Days;
                axis.View.SmallScrollMinSize = period.TotalDays / 2.0d;
            }

            axis.IntervalAutoMode = IntervalAutoMode.VariableCount;

            // Only the cursor step follows the visible duration; its thresholds and steps match
            // the automatic builder.
            if (period <= System.TimeSpan.FromSeconds(5.0d))
            {
                cursor.Interval = MinimalTimeDurationInMs;
                cursor.IntervalType = DateTimeIntervalType.Milliseconds;
            }
            else if (period <= System.TimeSpan.FromMinutes(10.0d))
            {
                cursor.Interval = 1.0d;
                cursor.IntervalType = DateTimeIntervalType.Milliseconds;
            }
            else if (period <= System.TimeSpan.FromHours(1.0d))
            {
                cursor.Interval = 1.0d;
                cursor.IntervalType = DateTimeIntervalType.Seconds;
            }
            else if (period <= System.TimeSpan.FromDays(1))
            {
                cursor.Interval = 1.0d;
                cursor.IntervalType = DateTimeIntervalType.Minutes;
            }
            else if (period <= System.TimeSpan.FromDays(10))
            {
                cursor.Interval = 1.0d;
                cursor.IntervalType = DateTimeIntervalType.Minutes;
            }
            else if (period <= System.TimeSpan.FromDays(31))
            {
                cursor.Interval = 1.0d;
                cursor.IntervalType = DateTimeIntervalType.Hours;
            }
            else if (period <= System.TimeSpan.FromDays(183))
            {
                cursor.Interval = 1.0d;
                cursor.IntervalType = DateTimeIntervalType.Days;
            }
            else
            {
                cursor.Interval = 1.0d;
                cursor.IntervalType = DateTimeIntervalType.Days;
            }
        }

        /// <summary>
        /// Maps each setup interval type to the chart's equivalent; any other value, including
        /// Auto, maps to Auto.
        /// </summary>
        private static DateTimeIntervalType Convert(GridIntervalType gridIntervalType)
        {
            switch (gridIntervalType)
            {
                case GridIntervalType.Milliseconds:
                    return DateTimeIntervalType.Milliseconds;
                case GridIntervalType.Seconds:
                    return DateTimeIntervalType.Seconds;
                case GridIntervalType.Minutes:
                    return DateTimeIntervalType.Minutes;
                case GridIntervalType.Hours:
                    return DateTimeIntervalType.Hours;
                case GridIntervalType.Days:
                    return DateTimeIntervalType.Days;
                case GridIntervalType.Weeks:
                    return DateTimeIntervalType.Weeks;
                case GridIntervalType.Months:
                    return DateTimeIntervalType.Months;
                case GridIntervalType.Years:
                    return DateTimeIntervalType.Years;
                default:
                    return DateTimeIntervalType.Auto;
            }
        }

        /// <summary>
        /// Replaces all custom labels with one row of date labels covering the visible period: one
        /// per calendar day up to 10 days visible, one per month up to 183 days, one per year
        /// beyond. Each label spans from the current position to the next boundary, clipped to the
        /// period end.
        /// </summary>
        private static void CreateDayLabelsForAxisX(Axis axis, IPeriod visiblePeriod)
        {
            // Clearing first removes every custom label on the axis, not only those made here.
            axis.CustomLabels.Clear();

            var durartion = visiblePeriod.Duration;

            if (durartion <= System.TimeSpan.FromDays(10.0d))
            {
                // The loop ends because each step moves dateTime to a boundary strictly after it,
                // the next midnight or the period end; the first and last labels can cover part of
                // a day.
                for (var dateTime = visiblePeriod.StartTime; dateTime < visiblePeriod.StopTime; )
                {
                    var date = dateTime.Date;
                    var dayAfter = date.AddDays(1);

                    if (dayAfter > visiblePeriod.StopTime)
                    {
                        dayAfter = visiblePeriod.StopTime;
                    }

                    var dateString = DateTimeFormatter.DateTimeToShortDateString(date);
                    var duration = dayAfter - dateTime;
                    // Pieces shorter than 0.1111111111111111 of the visible duration keep their
                    // range but lose their text. Example: 2 visible days are 48 hours, so a piece
                    // under about 5.3 hours, such as 22:00 to midnight, gets no date.
                    if (duration.TotalHours / visiblePeriod.Duration.TotalHours < 0.1111111111111111d)
                    {
                        dateString = string.Empty;
                    }

                    // Row index 1 keeps these labels apart from the regular time labels in row 0,
                    // with LineSideMark marks showing each label's span.
                    var labelOffsetIndex = axis.CustomLabels.Add(
                        dateTime.ToOADate(), 
                        dayAfter.ToOADate(), 
                        dateString, 
                        1, 
                        LabelMark.LineSideMark);
                    // GridTick None stops these labels from adding grid lines or tick marks.
                    axis.CustomLabels[labelOffsetIndex].GridTick = GridTick.None;

                    dateTime = dayAfter;
                }
            }
            else if (durartion <= System.TimeSpan.FromDays(183.0d))
            {
                for (var dateTime = visiblePeriod.StartTime; dateTime < visiblePeriod.StopTime; )
                {
                    // Month pieces start from the first of dateTime's month, so the next boundary
                    // is the first of the following month. Example: a range from the 15th of one
                    // month to the 20th two months later yields three labels: to the 1st, the
                    // whole next month, then the 1st to the 20th. Month labels are never blanked.
                    var date = GetFirstDayOfMonth(dateTime);
                    var dayAfter = date.AddMonths(1);

                    if (dayAfter > visiblePeriod.StopTime)
                    {
                        dayAfter = visiblePeriod.StopTime;
                    }

                    var labelOffsetIndex = axis.CustomLabels.Add(
                        dateTime.ToOADate(), 
                        dayAfter.ToOADate(), 
                        dateTime.Date.ToString(DateTimeFormatter.MonthYearTimeFormat, System.Globalization.CultureInfo.CurrentCulture), 
                        1,
                        LabelMark.LineSideMark);
                    axis.CustomLabels[labelOffsetIndex].GridTick = GridTick.None;

                    dateTime = dayAfter;
                }
            }
            else
            {
                for (var dateTime = visiblePeriod.StartTime; dateTime < visiblePeriod.StopTime; )
                {
                    // The year boundary is midnight on January 1st of the next year; the text is
                    // the four-digit year of the piece's start.
                    var date = new System.DateTime(dateTime.Year + 1, 1, 1);

                    if (date > visiblePeriod.StopTime)
                    {
                        date = visiblePeriod.StopTime;
                    }

                    var labelOffsetIndex2 = axis.CustomLabels.Add(
                        dateTime.ToOADate(), 
                        date.ToOADate(), 
                        dateTime.Date.ToString("yyyy", System.Globalization.CultureInfo.CurrentCulture), 
                        1, 
                        LabelMark.LineSideMark);

                    axis.CustomLabels[labelOffsetIndex2].GridTick = GridTick.None;
                    dateTime = date;
                }
            }
        }

        /// <summary>
        /// Gets the numeric axis X labels format string.
        /// </summary>
        /// <param name="setupState">The current chart set up state.</param>
        /// <param name="visiblePeriod">The visible chart period.</param>
        /// <returns>The <see cref="string"/>.</returns>
        private static string GetAxisXLabelFormat(IChartSetUpState setupState, IPeriod visiblePeriod)
        {
            // Picks a label format for a user-set grid from how many intervals fit in the visible
            // period: visible milliseconds divided by the interval length in milliseconds, the
            // count held in sizeInMs. Under 20 intervals gets a fuller format, under 40 a shorter
            // one where a second choice exists, and more gets an empty string.
            var periodInMs = visiblePeriod.Duration.TotalMilliseconds;

            var intervalType = setupState.GridIntervalType;
            var interval = setupState.GridInterval;

            // A zero or negative interval yields an empty format, which hides the labels.
            if (interval > 0)
            {
                double sizeInMs;
                switch (intervalType)
                {
                    case GridIntervalType.Milliseconds:
                        // Example: 10 visible seconds with a 500 ms grid is 10000 / 500 = 20
                        // intervals, not under 20 but under 40, so SecondsAndMilliseconds is
                        // returned.
                        sizeInMs = periodInMs / interval;
                        if (sizeInMs < 20)
                        {
                            return DateTimeFormatter.LongTimeFormatWithMilliseconds;
                        }
                        if (sizeInMs < 40)
                        {
                            return DateTimeFormatter.SecondsAndMilliseconds;
                        }

                        break;
                    case GridIntervalType.Seconds:
                        sizeInMs = periodInMs / (interval * 1000d);
                        if (sizeInMs < 20)
                        {
                            return DateTimeFormatter.LongTimeFormat;
                        }
                        if (sizeInMs < 40)
                        {
                            return DateTimeFormatter.MinutesAndSeconds;
                        }

                        break;

                    case GridIntervalType.Minutes:
                        sizeInMs = periodInMs / (interval * 1000d * 60d);
                        if (sizeInMs < 20)
                        {
                            return DateTimeFormatter.LongTimeFormat;
                        }
                        if (sizeInMs < 40)
                        {
                            return DateTimeFormatter.MinutesAndSeconds;
                        }

                        break;
                    case GridIntervalType.Hours:
                        // Hours have one threshold: under 40 intervals use the short time format,
                        // otherwise an empty string is returned.
                        sizeInMs = periodInMs / (interval * 1000d * 60d * 60d);
                        if (sizeInMs < 40)
                        {
                            return DateTimeFormatter.ShortTimeFormat;
                        }

                        break;
                    case GridIntervalType.Days:
                        sizeInMs = periodInMs / (interval * 1000d * 60d * 60d * 24d);
                        if (sizeInMs < 20)
                        {
                            return DateTimeFormatter.MinuteTimestampFormat;
                        }
                        if (sizeInMs < 40)
                        {
                            return DateTimeFormatter.DayPartTimestampFormat;
                        }

                        break;
                    case GridIntervalType.Weeks:
                        sizeInMs = periodInMs / (interval * 1000d * 60d * 60d * 24d * 7d);
                        if (sizeInMs < 40)
                        {
                            return DateTimeFormatter.DayPartTimestampFormat;
                        }

                        break;
                    case GridIntervalType.Months:
                        // A month is counted as 31 days here and a year below as 365 days.
                        sizeInMs = periodInMs / (interval * 1000d * 60d * 60d * 24d * 31d);
                        if (sizeInMs < 40)
                        {
                            return DateTimeFormatter.DayPartTimestampFormat;
                        }

                        break;
                    case GridIntervalType.Years:
                        sizeInMs = periodInMs / (interval * 1000d * 60d * 60d * 24d * 365d);
                        if (sizeInMs < 20)
                        {
                            return DateTimeFormatter.MonthYearTimeFormat;
                        }

                        break;
                }
            }

            // Reached for an unlisted interval type, a non-positive interval, or too many
            // intervals.
            return string.Empty;
        }

        /// <summary>
        /// Gets chart axis X label format string.
        /// </summary>
        /// <param name="intervalType">The chart area dynamic interval type.</param>
        /// <returns>The <see cref="string"/>.</returns>
        private static string GetAxisXLabelFormat(DateTimeIntervalType intervalType)
        {
            // Maps an interval type to a fixed label format; weeks and any other unlisted type use
            // the long time format.
            switch (intervalType)
            {
                case DateTimeIntervalType.Milliseconds:
                    return DateTimeFormatter.LongTimeFormatWithMilliseconds;
                case DateTimeIntervalType.Seconds:
                    return DateTimeFormatter.LongTimeFormat;
                case DateTimeIntervalType.Minutes:
                    return DateTimeFormatter.LongTimeFormat;
                case DateTimeIntervalType.Hours:
                    return DateTimeFormatter.ShortTimeFormat;
                case DateTimeIntervalType.Days:
                    return DateTimeFormatter.MinuteTimestampFormat;
                case DateTimeIntervalType.Months:
                    return DateTimeFormatter.DayPartTimestampFormat;
                case DateTimeIntervalType.Years:
                    return DateTimeFormatter.MonthYearTimeFormat;
                default:
                    return DateTimeFormatter.LongTimeFormat;
            }
        }

        /// <summary>
        /// Draws the vertical string.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="font">The font.</param>
        /// <param name="textColor">The color.</param>
        /// <param name="graphics">The graphics.</param>
        /// <param name="p">The point.</param>
        private static void DrawVerticalString(string text, Font font, Color textColor, Graphics graphics, PointF p)
        {
            // Draws text rotated to read bottom to top over a white box. The rotated text runs
            // upward from p.Y plus its measured width to p.Y and spreads right from p.X by its
            // measured height.
            using (var brush = new SolidBrush(textColor))
            {
                // TextRenderer measures in whole pixels; the measured size sets both the drawing
                // rectangle and the white background.
                Size size = TextRenderer.MeasureText(text, font);
                RectangleF rectangle = new RectangleF(new PointF(0.0f, 0.0f), new SizeF(size.Width, size.Height));
                using (StringFormat format = new StringFormat())
                {
                    format.Alignment = StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Near;
                    // Translating, then rotating by 270 degrees, turns the local X axis to point
                    // up and the local Y axis to point right, so text drawn at the origin starts
                    // at the bottom.
                    graphics.TranslateTransform(p.X, size.Width + p.Y);
                    graphics.RotateTransform(270.0f);
                    using (var background = new SolidBrush(Color.White))
                    {
                        // The background is 4 pixels narrower and shorter than the measured text
                        // and is filled first so it lies under the text.
                        graphics.FillRectangle(
                            background, new RectangleF(new PointF(0, 0), new SizeF(size.Width - 4, size.Height - 4)));
                        graphics.DrawString(text, font, brush, rectangle, format);
                        // Leaves the Graphics with the identity transform after drawing.
                        graphics.ResetTransform();
                    }
                }
            }
        }

        /// <summary>
        /// Gets an Y axis position in absolute coordinates.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        /// <param name="chartArea">The chart area.</param>
        /// <returns>The <see cref="float"/>.</returns>
        private static float GetYAxisMaxPosition(ChartGraphics graphics, ChartArea chartArea)
        {
            // Top of the chart area in pixels, the same value as the Y of
            // GetPositionAreaRectangle.
            var position = chartArea.Position;
            var absolutePosition =
                graphics.GetAbsoluteRectangle(new RectangleF(position.X, position.Y, position.Width, position.Height));
            return absolutePosition.Y;
        }
    }
}
