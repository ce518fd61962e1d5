// Stand-in for Dundas Chart for Windows Forms (namespace Dundas.Charting.WinControl), used by 021's graph
// generators and 042's visualization pages. A plain chart control: it keeps its chart areas, axes (with sub-axes),
// series, points and legends and draws the series as lines, steps, bars or points on axes scaled to the data or to
// the set minimum/maximum, with a scale view for zooming and scrolling, cursors and a legend. No 3D, annotations,
// financial formulas or image export.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Dundas.Charting.WinControl
{
    /// <summary>
    /// Imitates the Dundas Windows Forms chart with plain GDI+ drawing. Each paint lays out the
    /// first enabled legend and then the visible chart areas. It draws each area's axes, X-axis
    /// strip lines, series and cursors clipped to the area's plot rectangle, then the legend, and
    /// last raises PostPaint with a ChartGraphics over the same Graphics. HitTest and the mouse
    /// handlers rely on the plot and axis hit rectangles stored by the most recent paint. Zoom and
    /// cursor changes raise a Changing event first, and its handler may alter the new position or
    /// size before they are applied.
    /// </summary>
    public class ChartPaintEventArgs : EventArgs
    {
        internal ChartPaintEventArgs(Chart chart, ChartGraphics chartGraphics)
        {
            Chart = chart;
            ChartGraphics = chartGraphics;
        }

        public Chart Chart { get; }
        public ChartGraphics ChartGraphics { get; }
    }

    public class ViewEventArgs : EventArgs
    {
        public ViewEventArgs(Axis axis, double newPosition)
        {
            Axis = axis;
            NewPosition = newPosition;
        }

        public Axis Axis { get; }
        public ChartArea ChartArea { get { return Axis?.ChartArea; } }
        public double NewPosition { get; set; }
        public double NewSize { get; set; } = double.NaN;
    }

    public class CursorEventArgs : EventArgs
    {
        public CursorEventArgs(ChartArea chartArea, Axis axis, double newPosition)
        {
            ChartArea = chartArea;
            Axis = axis;
            NewPosition = newPosition;
        }

        public ChartArea ChartArea { get; }
        public Axis Axis { get; }
        public double NewPosition { get; set; }
    }

    public class ScrollBarEventArgs : EventArgs
    {
        public ScrollBarEventArgs(Axis axis, ScrollBarButtonType buttonType)
        {
            Axis = axis;
            ButtonType = buttonType;
        }

        public Axis Axis { get; }
        public ChartArea ChartArea { get { return Axis?.ChartArea; } }
        public ScrollBarButtonType ButtonType { get; }
        public bool Handled { get; set; }
    }

    public class HitTestResult
    {
        public ChartElementType ChartElementType { get; internal set; } = ChartElementType.Nothing;
        public ChartArea ChartArea { get; internal set; }
        public Axis Axis { get; internal set; }
        public Series Series { get; internal set; }
        public int PointIndex { get; internal set; } = -1;
        /// <summary>The element hit: a DataPoint, an Axis (or SubAxis) or a ChartArea.</summary>
        public object Object { get; internal set; }
    }

    /// <summary>The drawing surface a PostPaint handler is given: the Graphics and the conversions from chart positions (percent) and axis values to pixels.</summary>
    public class ChartGraphics
    {
        private readonly Chart chart;

        internal ChartGraphics(Chart chart, Graphics graphics)
        {
            this.chart = chart;
            Graphics = graphics;
        }

        public Graphics Graphics { get; }

        public SmoothingMode SmoothingMode
        {
            get { return Graphics.SmoothingMode; }
            set { Graphics.SmoothingMode = value; }
        }

        public Matrix Transform
        {
            get { return Graphics.Transform; }
            set { Graphics.Transform = value; }
        }

        /// <summary>The pixel point of a point given in percent of the chart.</summary>
        public PointF GetAbsolutePoint(PointF point)
        {
            return new PointF(point.X * chart.Width / 100f, point.Y * chart.Height / 100f);
        }

        /// <summary>The pixel rectangle of a rectangle given in percent of the chart.</summary>
        public RectangleF GetAbsoluteRectangle(RectangleF rectangle)
        {
            return new RectangleF(rectangle.X * chart.Width / 100f, rectangle.Y * chart.Height / 100f,
                rectangle.Width * chart.Width / 100f, rectangle.Height * chart.Height / 100f);
        }

        /// <summary>The position (percent of the chart) of axisValue on the axis of the chart area.</summary>
        public double GetPositionFromAxis(string chartAreaName, AxisName axis, double axisValue)
        {
            var area = chart.ChartAreas[chartAreaName];
            return area.Axes[(int)axis].GetPosition(axisValue);
        }

        public void DrawLine(Pen pen, PointF start, PointF end)
        {
            Graphics.DrawLine(pen, start, end);
        }

        public void DrawString(string text, Font font, Brush brush, PointF point)
        {
            Graphics.DrawString(text, font, brush, point);
        }

        public void DrawString(string text, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format)
        {
            Graphics.DrawString(text, font, brush, layoutRectangle, format);
        }
    }

    /// <summary>The chart control.</summary>
    public class Chart : Control
    {
        private static readonly Color[] PaletteColors =
        {
            Color.FromArgb(65, 140, 240), Color.FromArgb(252, 180, 65), Color.FromArgb(224, 64, 10), Color.FromArgb(5, 100, 146),
            Color.FromArgb(191, 191, 191), Color.FromArgb(26, 59, 105), Color.FromArgb(255, 227, 130), Color.FromArgb(18, 156, 221),
            Color.FromArgb(202, 107, 75), Color.FromArgb(0, 92, 219), Color.FromArgb(243, 210, 136), Color.FromArgb(80, 99, 129)
        };

        private Point? selectionStart;
        private ChartArea selectionArea;

        public Chart()
        {
            ChartAreas = new ChartAreaCollectionOf(this);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BackColor = Color.White;
        }

        public event EventHandler<ChartPaintEventArgs> PostPaint;
        public event EventHandler<CursorEventArgs> CursorPositionChanging;
        public event EventHandler<CursorEventArgs> CursorPositionChanged;
        public event EventHandler<ViewEventArgs> AxisViewChanging;
        public event EventHandler<ViewEventArgs> AxisViewChanged;
        public event EventHandler<ScrollBarEventArgs> AxisScrollBarClicked;

        public ChartAreaCollection ChartAreas { get; }
        public SeriesCollection Series { get; } = new SeriesCollection();
        public LegendCollection Legends { get; } = new LegendCollection();
        public ChartColorPalette Palette { get; set; } = ChartColorPalette.Dundas;
        public AntiAliasing AntiAliasing { get; set; } = AntiAliasing.All;
        public bool SuppressExceptions { get; set; }
        public bool AlwaysRecreateHotregions { get; set; }

        /// <summary>What lies at the pixel (x, y): a data point (within 5 pixels), a plotting area, or nothing.</summary>
        public HitTestResult HitTest(int x, int y)
        {
            // Unlike Dundas, which tests the drawn shape of every element including legend items
            // and gridlines, this stub reports only three things: an axis hit rectangle, a point
            // whose first Y value lies within 5 pixels on both axes, or the plotting area. The
            // search stops at the first visible area whose axis or plot rectangle contains the
            // pixel.
            var result = new HitTestResult();
            foreach (var area in ChartAreas.Where(a => a.Visible))
            {
                var axis = area.Axes.Concat(area.Axes.SelectMany(a => a.SubAxes)).FirstOrDefault(a => a.HitRectangle.Contains(x, y));
                if (axis != null)
                {
                    result.ChartElementType = ChartElementType.Axis;
                    result.ChartArea = area;
                    result.Axis = axis;
                    result.Object = axis;
                    return result;
                }
                if (!area.PlotRectangle.Contains(x, y)) continue;
                result.ChartElementType = ChartElementType.PlottingArea;
                result.ChartArea = area;
                result.Object = area;
                foreach (var series in Series.Where(s => s.Enabled && s.ChartArea == area.Name))
                {
                    var xAxis = XAxisOf(area, series);
                    var yAxis = YAxisOf(area, series);
                    for (var i = 0; i < series.Points.Count; i++)
                    {
                        var point = series.Points[i];
                        var px = xAxis.ValueToPixelPosition(point.XValue);
                        var py = yAxis.ValueToPixelPosition(point.YValues[0]);
                        if (Math.Abs(px - x) <= 5 && Math.Abs(py - y) <= 5)
                        {
                            result.ChartElementType = ChartElementType.DataPoint;
                            result.Series = series;
                            result.PointIndex = i;
                            result.Object = point;
                            return result;
                        }
                    }
                }
                return result;
            }
            return result;
        }

        internal static Axis XAxisOf(ChartArea area, Series series)
        {
            return series.XAxisType == AxisType.Primary ? area.AxisX : area.AxisX2;
        }

        internal static Axis YAxisOf(ChartArea area, Series series)
        {
            var main = series.YAxisType == AxisType.Primary ? area.AxisY : area.AxisY2;
            return string.IsNullOrEmpty(series.YSubAxisName) ? main : (Axis)main.SubAxes.FindByName(series.YSubAxisName) ?? main;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            // Only the Graphics flag of AntiAliasing is read here, and the Text flag changes
            // nothing, unlike Dundas, which also smooths text for it.
            g.SmoothingMode = (AntiAliasing & AntiAliasing.Graphics) != 0 ? SmoothingMode.AntiAlias : SmoothingMode.None;
            var legendRectangle = LayoutChart();
            foreach (var area in ChartAreas.Where(a => a.Visible)) DrawArea(g, area);
            DrawLegends(g, legendRectangle);
            PostPaint?.Invoke(this, new ChartPaintEventArgs(this, new ChartGraphics(this, g)));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            selectionArea = ChartAreas.FirstOrDefault(a => a.Visible && a.PlotRectangle.Contains(e.Location));
            selectionStart = selectionArea == null ? (Point?)null : e.Location;
        }

        /// <summary>A click puts the X cursor (where the user may set it); a drag zooms the X axis (where the user may select).</summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (selectionStart == null || selectionArea == null) return;
            var area = selectionArea;
            var start = selectionStart.Value;
            selectionStart = null;
            var axis = area.AxisX;
            // Only the X axis reacts to the mouse: a drag of more than 3 pixels zooms it and a
            // click sets CursorX. Dundas also lets the user select on the Y axis and move CursorY,
            // which this stub never does.
            if (Math.Abs(e.X - start.X) > 3 && area.CursorX.UserSelection && axis.View.Zoomable)
            {
                var from = axis.PixelPositionToValue(Math.Min(start.X, e.X));
                var to = axis.PixelPositionToValue(Math.Max(start.X, e.X));
                var args = new ViewEventArgs(axis, from) { NewSize = to - from };
                AxisViewChanging?.Invoke(this, args);
                axis.View.Zoom(args.NewPosition, args.NewPosition + args.NewSize);
                AxisViewChanged?.Invoke(this, args);
            }
            else if (area.CursorX.UserEnabled)
            {
                var args = new CursorEventArgs(area, axis, axis.PixelPositionToValue(e.X));
                CursorPositionChanging?.Invoke(this, args);
                area.CursorX.SetCursorPosition(args.NewPosition);
                CursorPositionChanged?.Invoke(this, args);
            }
        }

        /// <summary>Scrolling the wheel scrolls a zoomed X axis by its small scroll size.</summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            var area = ChartAreas.FirstOrDefault(a => a.Visible && a.PlotRectangle.Contains(e.Location));
            if (area == null || !area.AxisX.View.IsZoomed) return;
            var button = e.Delta > 0 ? ScrollBarButtonType.SmallDecrement : ScrollBarButtonType.SmallIncrement;
            var args = new ScrollBarEventArgs(area.AxisX, button);
            AxisScrollBarClicked?.Invoke(this, args);
            if (args.Handled) return;
            area.AxisX.View.Scroll(e.Delta > 0 ? ScrollType.SmallDecrement : ScrollType.SmallIncrement);
            AxisViewChanged?.Invoke(this, new ViewEventArgs(area.AxisX, area.AxisX.View.Position));
        }

        /// <summary>Lays the legend and the chart areas out in the control; returns the legend's rectangle.</summary>
        internal RectangleF LayoutChart()
        {
            var client = ClientRectangle;
            var legendRectangle = LayoutLegends(ref client);
            LayoutAreas(client);
            return legendRectangle;
        }

        private RectangleF LayoutLegends(ref Rectangle client)
        {
            // Only the first enabled legend is laid out and drawn, while Dundas draws every
            // enabled legend. An auto legend docked left or right takes a quarter of the width.
            // Docked at the top or bottom, it takes its rows' height, capped at a third of the
            // client height.
            var legend = Legends.FirstOrDefault(l => l.Enabled);
            if (legend == null || LegendEntries().Count == 0) return RectangleF.Empty;
            if (!legend.Position.Auto)
            {
                return new RectangleF(legend.Position.X * client.Width / 100f, legend.Position.Y * client.Height / 100f,
                    legend.Position.Width * client.Width / 100f, legend.Position.Height * client.Height / 100f);
            }
            var rows = LegendEntries().Count;
            var lineHeight = legend.Font.Height + 4;
            switch (legend.Docking)
            {
                case LegendDocking.Bottom:
                    {
                        var height = Math.Min(client.Height / 3, rows * lineHeight + 4);
                        var rectangle = new RectangleF(client.Left, client.Bottom - height, client.Width, height);
                        client.Height -= height;
                        return rectangle;
                    }
                case LegendDocking.Top:
                    {
                        var height = Math.Min(client.Height / 3, rows * lineHeight + 4);
                        var rectangle = new RectangleF(client.Left, client.Top, client.Width, height);
                        client.Y += height;
                        client.Height -= height;
                        return rectangle;
                    }
                default:
                    {
                        var width = client.Width / 4;
                        var rectangle = new RectangleF(legend.Docking == LegendDocking.Left ? client.Left : client.Right - width, client.Top, width, client.Height);
                        if (legend.Docking == LegendDocking.Left) client.X += width;
                        client.Width -= width;
                        return rectangle;
                    }
            }
        }

        private List<Tuple<Color, string>> LegendEntries()
        {
            var entries = new List<Tuple<Color, string>>();
            var legend = Legends.FirstOrDefault(l => l.Enabled);
            if (legend == null) return entries;
            var index = 0;
            foreach (var series in Series)
            {
                var color = ColorOf(series, index++);
                if (series.ShowInLegend && series.Enabled) entries.Add(Tuple.Create(color, string.IsNullOrEmpty(series.LegendText) ? series.Name : series.LegendText));
            }
            foreach (var item in legend.CustomItems.Where(i => i.Enabled))
            {
                var text = string.Join(" ", item.Cells.Where(c => c.CellType == LegendCellType.Text && !string.IsNullOrEmpty(c.Text)).Select(c => c.Text));
                entries.Add(Tuple.Create(item.Color, string.IsNullOrEmpty(text) ? item.Name : text));
            }
            return entries;
        }

        private void DrawLegends(Graphics g, RectangleF rectangle)
        {
            if (rectangle.IsEmpty) return;
            var legend = Legends.First(l => l.Enabled);
            var lineHeight = legend.Font.Height + 4;
            var y = rectangle.Top + 2;
            foreach (var entry in LegendEntries())
            {
                if (y + lineHeight > rectangle.Bottom + 1) break;
                using (var brush = new SolidBrush(entry.Item1))
                {
                    g.FillRectangle(brush, rectangle.Left + 4, y + 3, 16, lineHeight - 8);
                }
                g.DrawString(entry.Item2, legend.Font, Brushes.Black, rectangle.Left + 24, y);
                y += lineHeight;
            }
        }

        private void LayoutAreas(Rectangle client)
        {
            var areas = ChartAreas.Where(a => a.Visible).ToList();
            var autoAreas = areas.Where(a => a.Position.Auto).ToList();
            for (var i = 0; i < areas.Count; i++)
            {
                var area = areas[i];
                RectangleF rectangle;
                if (area.Position.Auto)
                {
                    var height = client.Height / (float)Math.Max(1, autoAreas.Count);
                    rectangle = new RectangleF(client.Left, client.Top + autoAreas.IndexOf(area) * height, client.Width, height);
                }
                else
                {
                    rectangle = new RectangleF(client.Left + area.Position.X * client.Width / 100f, client.Top + area.Position.Y * client.Height / 100f,
                        area.Position.Width * client.Width / 100f, area.Position.Height * client.Height / 100f);
                }
                area.AreaRectangle = rectangle;
                if (area.InnerPlotPosition.Auto)
                {
                    var left = 50 + 40 * (area.AxisY.SubAxes.Count);
                    var right = 10 + (area.AxisY2.Enabled == AxisEnabled.True ? 50 + 40 * area.AxisY2.SubAxes.Count : 0);
                    area.PlotRectangle = new RectangleF(rectangle.Left + left, rectangle.Top + 10,
                        Math.Max(1, rectangle.Width - left - right), Math.Max(1, rectangle.Height - 40));
                }
                else
                {
                    area.PlotRectangle = new RectangleF(rectangle.Left + area.InnerPlotPosition.X * rectangle.Width / 100f,
                        rectangle.Top + area.InnerPlotPosition.Y * rectangle.Height / 100f,
                        area.InnerPlotPosition.Width * rectangle.Width / 100f, area.InnerPlotPosition.Height * rectangle.Height / 100f);
                }
            }
        }

        private void DrawArea(Graphics g, ChartArea area)
        {
            var plot = area.PlotRectangle;
            if (!area.BackColor.IsEmpty)
            {
                using (var brush = new SolidBrush(area.BackColor)) g.FillRectangle(brush, plot);
            }
            var state = g.Save();
            foreach (var axis in area.Axes.Concat(area.Axes.SelectMany(a => a.SubAxes))) axis.HitRectangle = RectangleF.Empty;
            foreach (var axis in area.Axes.Where(a => a.Enabled != AxisEnabled.False && (a.Enabled == AxisEnabled.True || a.Type == AxisName.X || a.Type == AxisName.Y)))
            {
                DrawAxis(g, axis, plot, 0);
                var offset = 0;
                foreach (var subAxis in axis.SubAxes.Where(s => s.Enabled != AxisEnabled.False)) DrawAxis(g, subAxis, plot, offset += 40);
            }
            g.SetClip(plot);
            // Strip lines are drawn only for the X axis, and each only once, from IntervalOffset
            // to IntervalOffset plus StripWidth. Dundas draws the strip lines of every axis and
            // repeats a strip at each Interval when one is set.
            foreach (var stripLine in area.AxisX.StripLines) DrawStripLine(g, area.AxisX, stripLine, plot);
            var index = 0;
            foreach (var series in Series)
            {
                var color = ColorOf(series, index++);
                if (series.Enabled && series.ChartArea == area.Name) DrawSeries(g, area, series, color);
            }
            DrawCursor(g, area.CursorX, area.AxisX, plot);
            DrawCursor(g, area.CursorY, area.AxisY, plot);
            g.Restore(state);
            if (area.BorderStyle != ChartDashStyle.NotSet)
            {
                using (var pen = PenOf(area.BorderColor, area.BorderWidth, area.BorderStyle)) g.DrawRectangle(pen, plot.X, plot.Y, plot.Width, plot.Height);
            }
        }

        private void DrawAxis(Graphics g, Axis axis, RectangleF plot, int offset)
        {
            var min = axis.View.GetViewMinimum();
            var max = axis.View.GetViewMaximum();
            var horizontal = axis.IsHorizontal;
            var secondary = axis.MainAxis.Type == AxisName.X2 || axis.MainAxis.Type == AxisName.Y2;
            var lineStart = horizontal ? new PointF(plot.Left, secondary ? plot.Top : plot.Bottom) : new PointF(secondary ? plot.Right + offset : plot.Left - offset, plot.Top);
            var lineEnd = horizontal ? new PointF(plot.Right, lineStart.Y) : new PointF(lineStart.X, plot.Bottom);
            using (var pen = PenOf(axis.LineColor, axis.LineWidth, axis.LineStyle)) g.DrawLine(pen, lineStart, lineEnd);
            axis.HitRectangle = horizontal
                ? new RectangleF(plot.Left, secondary ? lineStart.Y - 20 : lineStart.Y, plot.Width, 20)
                : new RectangleF(secondary ? lineStart.X : lineStart.X - 40, plot.Top, 40, plot.Height);

            var labels = axis.CustomLabels.Count > 0
                ? axis.CustomLabels.Select(l => Tuple.Create((l.From + l.To) / 2, l.Text)).ToList()
                : Ticks(min, max).Select(v => Tuple.Create(v, FormatLabel(axis, v))).ToList();
            foreach (var label in labels)
            {
                if (label.Item1 < min || label.Item1 > max) continue;
                var pixel = (float)axis.ValueToPixelPosition(label.Item1);
                if (axis.MajorGrid.Enabled)
                {
                    using (var pen = PenOf(axis.MajorGrid.LineColor.IsEmpty ? Color.LightGray : axis.MajorGrid.LineColor, axis.MajorGrid.LineWidth, axis.MajorGrid.LineStyle))
                    {
                        if (horizontal) g.DrawLine(pen, pixel, plot.Top, pixel, plot.Bottom);
                        else g.DrawLine(pen, plot.Left, pixel, plot.Right, pixel);
                    }
                }
                if (!axis.LabelStyle.Enabled) continue;
                using (var brush = new SolidBrush(axis.LabelStyle.FontColor))
                {
                    var size = g.MeasureString(label.Item2, axis.LabelStyle.Font);
                    var at = horizontal
                        ? new PointF(pixel - size.Width / 2, secondary ? lineStart.Y - size.Height - 2 : lineStart.Y + 2)
                        : new PointF(secondary ? lineStart.X + 2 : lineStart.X - size.Width - 2, pixel - size.Height / 2);
                    g.DrawString(label.Item2, axis.LabelStyle.Font, brush, at);
                }
            }
        }

        private static IEnumerable<double> Ticks(double min, double max)
        {
            // Dundas picks rounded label intervals or uses the axis interval. This stub always
            // labels six evenly spaced values from the view minimum to the maximum: for example,
            // min 0 and max 10 give 0, 2, 4, 6, 8 and 10, while min 0 and max 1 give steps of 0.2.
            // When the maximum is not above the minimum, there are no labels.
            if (!(max > min)) yield break;
            for (var i = 0; i <= 5; i++) yield return min + (max - min) * i / 5;
        }

        private string FormatLabel(Axis axis, double value)
        {
            var format = axis.LabelStyle.Format;
            var dates = axis.IsHorizontal && Series.Any(s => s.XValueType == ChartValueTypes.DateTime || s.XValueType == ChartValueTypes.Date || s.XValueType == ChartValueTypes.Time);
            if (dates && value > -657435 && value < 2958466)
            {
                return DateTime.FromOADate(value).ToString(string.IsNullOrEmpty(format) ? "g" : format, CultureInfo.CurrentCulture);
            }
            try
            {
                return value.ToString(string.IsNullOrEmpty(format) ? "G4" : format, CultureInfo.CurrentCulture);
            }
            catch (FormatException)
            {
                return value.ToString("G4", CultureInfo.CurrentCulture);
            }
        }

        private void DrawStripLine(Graphics g, Axis axis, StripLine stripLine, RectangleF plot)
        {
            var from = (float)axis.ValueToPixelPosition(stripLine.IntervalOffset);
            var to = (float)axis.ValueToPixelPosition(stripLine.IntervalOffset + stripLine.StripWidth);
            if (!stripLine.BackColor.IsEmpty && to > from)
            {
                using (var brush = new SolidBrush(stripLine.BackColor)) g.FillRectangle(brush, from, plot.Top, to - from, plot.Height);
            }
            if (!stripLine.BorderColor.IsEmpty)
            {
                using (var pen = PenOf(stripLine.BorderColor, stripLine.BorderWidth, stripLine.BorderStyle)) g.DrawLine(pen, from, plot.Top, from, plot.Bottom);
            }
        }

        private static void DrawCursor(Graphics g, Cursor cursor, Axis axis, RectangleF plot)
        {
            if (double.IsNaN(cursor.Position)) return;
            var pixel = (float)axis.ValueToPixelPosition(cursor.Position);
            using (var pen = PenOf(cursor.LineColor, cursor.LineWidth, cursor.LineStyle))
            {
                if (axis.IsHorizontal) g.DrawLine(pen, pixel, plot.Top, pixel, plot.Bottom);
                else g.DrawLine(pen, plot.Left, pixel, plot.Right, pixel);
            }
        }

        private void DrawSeries(Graphics g, ChartArea area, Series series, Color color)
        {
            var xAxis = XAxisOf(area, series);
            var yAxis = YAxisOf(area, series);
            var points = series.Points.Where(p => !p.Empty).Select(p => new PointF((float)xAxis.ValueToPixelPosition(p.XValue), (float)yAxis.ValueToPixelPosition(p.YValues[0]))).ToList();
            if (points.Count == 0) return;
            using (var pen = PenOf(color, series.BorderWidth, series.BorderStyle))
            using (var brush = new SolidBrush(color))
            {
                // Unlike Dundas, which fills areas, draws bars horizontally and stacks stacked
                // types, this stub draws Area as an unfilled line. Bar and StackedBar become
                // vertical columns like Column, and nothing is stacked. Any other chart type draws
                // only markers, and only when a marker style is set.
                switch (series.Type)
                {
                    case SeriesChartType.Line:
                    case SeriesChartType.FastLine:
                    case SeriesChartType.Area:
                        if (points.Count > 1) g.DrawLines(pen, points.ToArray());
                        break;
                    case SeriesChartType.Spline:
                        if (points.Count > 1) g.DrawCurve(pen, points.ToArray());
                        break;
                    case SeriesChartType.StepLine:
                        var steps = new List<PointF> { points[0] };
                        for (var i = 1; i < points.Count; i++)
                        {
                            steps.Add(new PointF(points[i].X, points[i - 1].Y));
                            steps.Add(points[i]);
                        }
                        if (steps.Count > 1) g.DrawLines(pen, steps.ToArray());
                        break;
                    case SeriesChartType.Bar:
                    case SeriesChartType.StackedBar:
                    case SeriesChartType.Column:
                    case SeriesChartType.StackedColumn:
                        var zero = (float)yAxis.ValueToPixelPosition(Math.Max(yAxis.View.GetViewMinimum(), Math.Min(0, yAxis.View.GetViewMaximum())));
                        var width = Math.Max(2f, area.PlotRectangle.Width / Math.Max(1, points.Count) * 0.6f);
                        foreach (var point in points)
                        {
                            g.FillRectangle(brush, point.X - width / 2, Math.Min(point.Y, zero), width, Math.Abs(zero - point.Y));
                        }
                        break;
                }
                if (series.MarkerStyle != MarkerStyle.None || series.Type == SeriesChartType.Point || series.Type == SeriesChartType.FastPoint)
                {
                    var size = series.MarkerSize;
                    foreach (var point in points) g.FillEllipse(brush, point.X - size / 2f, point.Y - size / 2f, size, size);
                }
            }
        }

        private Color ColorOf(Series series, int index)
        {
            if (!series.Color.IsEmpty) return series.Color;
            // Every palette except SemiTransparent gives these same twelve colours, and
            // SemiTransparent only sets alpha to 150. In Dundas, each palette has its own colours.
            var color = PaletteColors[index % PaletteColors.Length];
            return Palette == ChartColorPalette.SemiTransparent ? Color.FromArgb(150, color) : color;
        }

        private static Pen PenOf(Color color, int width, ChartDashStyle style)
        {
            var pen = new Pen(color, Math.Max(1, width));
            switch (style)
            {
                case ChartDashStyle.Dash: pen.DashStyle = DashStyle.Dash; break;
                case ChartDashStyle.DashDot: pen.DashStyle = DashStyle.DashDot; break;
                case ChartDashStyle.DashDotDot: pen.DashStyle = DashStyle.DashDotDot; break;
                case ChartDashStyle.Dot: pen.DashStyle = DashStyle.Dot; break;
            }
            return pen;
        }

        /// <summary>The chart's areas; an area added is drawn by this chart.</summary>
        private sealed class ChartAreaCollectionOf : ChartAreaCollection
        {
            private readonly Chart chart;

            internal ChartAreaCollectionOf(Chart chart)
            {
                this.chart = chart;
            }

            protected override void InsertItem(int index, ChartArea item)
            {
                item.Chart = chart;
                base.InsertItem(index, item);
            }
        }
    }
}
