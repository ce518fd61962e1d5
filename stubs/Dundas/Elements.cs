// Part of the Dundas Chart stand-in (see Chart.cs): the chart's elements. They keep what is set on them; Chart
// draws from them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace Dundas.Charting.WinControl
{
    /// <summary>
    /// Chart settings that the Chart class lays out and draws from, with the range, zoom and pixel
    /// arithmetic done here. The named collections find items by a linear search on Name and give
    /// an unnamed item its type name plus its new count, so a third unnamed series becomes
    /// "Series3". An axis with Minimum or Maximum left at NaN takes that end of its range from the
    /// non-empty points of the series drawn against it. Each axis keeps a stack of earlier zoom
    /// views that ZoomReset pops. Pixel conversions use the plot rectangle that the chart's last
    /// layout stored on the area. Setting Minimum or Maximum, zooming or scrolling, or moving a
    /// cursor invalidates the chart through the area.
    /// </summary>
    public enum SeriesChartType { Point, FastPoint, Line, FastLine, Spline, StepLine, Area, Column, Bar, StackedBar, StackedColumn }
    public enum AxisName { X, Y, X2, Y2 }
    public enum AxisType { Primary, Secondary }
    public enum AxisEnabled { Auto, True, False }
    public enum DateTimeIntervalType { Auto, Number, Years, Months, Weeks, Days, Hours, Minutes, Seconds, Milliseconds, NotSet }
    public enum IntervalAutoMode { FixedCount, VariableCount }
    public enum ChartDashStyle { NotSet, Dash, DashDot, DashDotDot, Dot, Solid }
    public enum ChartColorPalette { None, Dundas, SemiTransparent }
    public enum LegendDocking { Top, Right, Bottom, Left }
    public enum LegendTableStyle { Auto, Wide, Tall }
    public enum LegendImageStyle { Rectangle, Line, Marker }
    public enum LegendCellType { Text, SeriesSymbol, Image }
    public enum MarkerStyle { None, Square, Circle, Diamond, Triangle, Cross, Star4, Star5, Star6, Star10 }
    public enum TickMarkStyle { None, Outside, Inside, Cross }
    public enum GradientType { None, LeftRight, TopBottom, Center, DiagonalLeft, DiagonalRight, HorizontalCenter, VerticalCenter }
    public enum ScrollType { SmallIncrement, SmallDecrement, LargeIncrement, LargeDecrement, First, Last }
    public enum ScrollBarButtonType { ThumbTracker, SmallDecrement, SmallIncrement, LargeDecrement, LargeIncrement, ZoomReset }
    public enum ChartElementType { Nothing, Title, PlottingArea, Axis, TickMarks, Gridlines, StripLines, AxisLabelImage, AxisLabels, AxisTitle, ScrollBarThumbTracker, ScrollBarSmallDecrement, ScrollBarSmallIncrement, ScrollBarLargeDecrement, ScrollBarLargeIncrement, ScrollBarZoomReset, DataPoint, DataPointLabel, LegendArea, LegendTitle, LegendHeader, LegendItem, Annotation }

    [Flags]
    public enum AntiAliasing { None = 0, Text = 1, Graphics = 2, All = 3 }

    public enum AreaAlignOrientation { Vertical, Horizontal, All }

    [Flags]
    public enum AreaAlignType { None = 0, Position = 1, PlotPosition = 2, Cursor = 4, AxesView = 8, All = 15 }

    [Flags]
    public enum LabelsAutoFitStyle { None = 0, IncreaseFont = 1, DecreaseFont = 2, OffsetLabels = 4, LabelsAngleStep30 = 8, LabelsAngleStep45 = 16, LabelsAngleStep90 = 32, WordWrap = 64, WrapWords = WordWrap }

    /// <summary>An element that a chart's collections find by name.</summary>
    public abstract class ChartNamedElement
    {
        public string Name { get; set; } = string.Empty;
    }

    /// <summary>A collection of named elements: by index or by name.</summary>
    public class ChartNamedElementCollection<T> : Collection<T> where T : ChartNamedElement
    {
        private readonly Func<string, T> create;

        internal ChartNamedElementCollection(Func<string, T> create)
        {
            this.create = create;
        }

        public T this[string name]
        {
            get
            {
                var index = GetIndex(name);
                if (index < 0) throw new ArgumentException("No element is called '" + name + "'.", nameof(name));
                return this[index];
            }
        }

        /// <summary>Adds a new element called name and returns it.</summary>
        public T Add(string name)
        {
            var element = create(name);
            Add(element);
            return element;
        }

        public int GetIndex(string name)
        {
            for (var i = 0; i < Count; i++)
            {
                if (this[i].Name == name) return i;
            }
            return -1;
        }

        internal T FindByName(string name)
        {
            var index = GetIndex(name);
            return index < 0 ? null : this[index];
        }

        protected override void InsertItem(int index, T item)
        {
            if (string.IsNullOrEmpty(item.Name)) item.Name = typeof(T).Name + (Count + 1).ToString(CultureInfo.InvariantCulture);
            base.InsertItem(index, item);
        }
    }

    public class ChartAreaCollection : ChartNamedElementCollection<ChartArea>
    {
        internal ChartAreaCollection() : base(name => new ChartArea(name)) { }
    }

    public class SeriesCollection : ChartNamedElementCollection<Series>
    {
        internal SeriesCollection() : base(name => new Series(name)) { }
    }

    public class LegendCollection : ChartNamedElementCollection<Legend>
    {
        internal LegendCollection() : base(name => new Legend(name)) { }
    }

    /// <summary>A position in percent of the chart (or of the chart area for an inner plot position).</summary>
    public class ElementPosition
    {
        private float x, y, width, height;

        public bool Auto { get; set; } = true;
        public float X { get { return x; } set { x = value; Auto = false; } }
        public float Y { get { return y; } set { y = value; Auto = false; } }
        public float Width { get { return width; } set { width = value; Auto = false; } }
        public float Height { get { return height; } set { height = value; Auto = false; } }
        public float Right { get { return x + width; } }
        public float Bottom { get { return y + height; } }

    }

    public class Grid
    {
        public bool Enabled { get; set; } = true;
        public Color LineColor { get; set; } = Color.Black;
        public int LineWidth { get; set; } = 1;
        public ChartDashStyle LineStyle { get; set; } = ChartDashStyle.Solid;
        public double Interval { get; set; }
        public double IntervalOffset { get; set; }
        public DateTimeIntervalType IntervalType { get; set; } = DateTimeIntervalType.Auto;
    }

    public class TickMark : Grid
    {
        public TickMarkStyle Style { get; set; } = TickMarkStyle.Outside;
        public float Size { get; set; } = 1;
    }

    public class LabelStyle
    {
        public bool Enabled { get; set; } = true;
        public string Format { get; set; } = string.Empty;
        public Font Font { get; set; } = new Font(FontFamily.GenericSansSerif, 8);
        public Color FontColor { get; set; } = Color.Black;
        public double Interval { get; set; }
        public double IntervalOffset { get; set; }
        public DateTimeIntervalType IntervalType { get; set; } = DateTimeIntervalType.Auto;
        public bool ShowEndLabels { get; set; } = true;
    }

    public class CustomLabel
    {
        public CustomLabel() { }

        public CustomLabel(double fromPosition, double toPosition, string text)
        {
            From = fromPosition;
            To = toPosition;
            Text = text;
        }

        public double From { get; set; }
        public double To { get; set; }
        public string Text { get; set; } = string.Empty;
        public string ToolTip { get; set; } = string.Empty;
        public Color TextColor { get; set; } = Color.Empty;
        public int RowIndex { get; set; }
        public LabelMark LabelMark { get; set; }
        public GridTick GridTick { get; set; }
    }

    public enum LabelMark { None, SideMark, LineSideMark, Box }
    public enum GridTick { None, TickMark, Gridline, All }

    public class CustomLabelsCollection : Collection<CustomLabel>
    {
        public int Add(double fromPosition, double toPosition, string text, int rowIndex, LabelMark labelMark)
        {
            Add(new CustomLabel(fromPosition, toPosition, text) { RowIndex = rowIndex, LabelMark = labelMark });
            return Count - 1;
        }

        /// <summary>Adds a label for the range from-to; returns its index.</summary>
        public int Add(double fromPosition, double toPosition, string text)
        {
            Add(new CustomLabel(fromPosition, toPosition, text));
            return Count - 1;
        }
    }

    public class StripLine
    {
        public double IntervalOffset { get; set; }
        public DateTimeIntervalType IntervalOffsetType { get; set; } = DateTimeIntervalType.Auto;
        public double Interval { get; set; }
        public double StripWidth { get; set; }
        public DateTimeIntervalType StripWidthType { get; set; } = DateTimeIntervalType.Auto;
        public Color BackColor { get; set; } = Color.Empty;
        public Color BorderColor { get; set; } = Color.Empty;
        public int BorderWidth { get; set; } = 1;
        public ChartDashStyle BorderStyle { get; set; } = ChartDashStyle.Solid;
        public string Title { get; set; } = string.Empty;
        public Color TitleColor { get; set; } = Color.Black;
        public string ToolTip { get; set; } = string.Empty;
    }

    /// <summary>The part of an axis' range that is shown (zooming and scrolling).</summary>
    public class AxisScaleView
    {
        private readonly Axis axis;
        private readonly Stack<Tuple<double, double>> zooms = new Stack<Tuple<double, double>>();

        internal AxisScaleView(Axis axis)
        {
            this.axis = axis;
        }

        public double Position { get; set; } = double.NaN;
        public double Size { get; set; } = double.NaN;
        public DateTimeIntervalType SizeType { get; set; } = DateTimeIntervalType.Auto;
        public bool Zoomable { get; set; } = true;
        public double SmallScrollMinSize { get; set; } = 1;
        public DateTimeIntervalType SmallScrollMinSizeType { get; set; } = DateTimeIntervalType.Auto;

        public bool IsZoomed { get { return !double.IsNaN(Size); } }

        public double GetViewMinimum()
        {
            return IsZoomed && !double.IsNaN(Position) ? Position : axis.ActualMinimum;
        }

        public double GetViewMaximum()
        {
            return IsZoomed && !double.IsNaN(Position) ? Position + Size : axis.ActualMaximum;
        }

        /// <summary>Shows viewStart to viewEnd; the view before can be gone back to with ZoomReset.</summary>
        public void Zoom(double viewStart, double viewEnd)
        {
            zooms.Push(Tuple.Create(Position, Size));
            Position = Math.Min(viewStart, viewEnd);
            Size = Math.Abs(viewEnd - viewStart);
            axis.Changed();
        }

        public void Zoom(double viewPosition, double viewSize, DateTimeIntervalType viewSizeType, bool saveState)
        {
            if (saveState) zooms.Push(Tuple.Create(Position, Size));
            Position = viewPosition;
            Size = viewSize * IntervalSize(viewSizeType);
            SizeType = DateTimeIntervalType.Number;
            axis.Changed();
        }

        /// <summary>Goes back numberOfViews zoom steps (0: back to the whole range).</summary>
        public void ZoomReset(int numberOfViews)
        {
            if (numberOfViews <= 0 || numberOfViews >= zooms.Count)
            {
                zooms.Clear();
                Position = double.NaN;
                Size = double.NaN;
            }
            else
            {
                Tuple<double, double> view = null;
                for (var i = 0; i < numberOfViews; i++) view = zooms.Pop();
                Position = view.Item1;
                Size = view.Item2;
            }
            axis.Changed();
        }

        public void ZoomReset()
        {
            ZoomReset(1);
        }

        public void Scroll(double newPosition)
        {
            Position = newPosition;
            axis.Changed();
        }

        public void Scroll(ScrollType scrollType)
        {
            if (!IsZoomed) return;
            var small = Math.Max(Size / 10, SmallScrollMinSize * IntervalSize(SmallScrollMinSizeType));
            switch (scrollType)
            {
                case ScrollType.SmallIncrement: Position += small; break;
                case ScrollType.SmallDecrement: Position -= small; break;
                case ScrollType.LargeIncrement: Position += Size; break;
                case ScrollType.LargeDecrement: Position -= Size; break;
                case ScrollType.First: Position = axis.ActualMinimum; break;
                case ScrollType.Last: Position = axis.ActualMaximum - Size; break;
            }
            Position = Math.Max(axis.ActualMinimum, Math.Min(Position, axis.ActualMaximum - Size));
            axis.Changed();
        }

        /// <summary>The length of one interval of the type, in axis values (dates are OLE automation days).</summary>
        internal static double IntervalSize(DateTimeIntervalType type)
        {
            switch (type)
            {
                case DateTimeIntervalType.Years: return 365;
                case DateTimeIntervalType.Months: return 30;
                case DateTimeIntervalType.Weeks: return 7;
                case DateTimeIntervalType.Days: return 1;
                case DateTimeIntervalType.Hours: return 1.0 / 24;
                case DateTimeIntervalType.Minutes: return 1.0 / 24 / 60;
                case DateTimeIntervalType.Seconds: return 1.0 / 24 / 3600;
                case DateTimeIntervalType.Milliseconds: return 1.0 / 24 / 3600 / 1000;
                default: return 1;
            }
        }
    }

    public class AxisScrollBar
    {
        private readonly Axis axis;

        internal AxisScrollBar(Axis axis)
        {
            this.axis = axis;
        }

        /// <summary>Shown: enabled, and the axis zoomed into part of its range.</summary>
        public bool IsVisible()
        {
            return Enabled && axis.View.IsZoomed;
        }

        public bool Enabled { get; set; } = true;
        public bool PositionInside { get; set; } = true;
        public double Size { get; set; } = 14;
        public Color BackColor { get; set; } = Color.Empty;
        public Color ButtonColor { get; set; } = Color.Empty;
    }

    /// <summary>An axis of a chart area: its range, labels, grid and scale view. Minimum and Maximum NaN: taken from the points.</summary>
    public class Axis : ChartNamedElement
    {
        private double minimum = double.NaN;
        private double maximum = double.NaN;

        public Axis()
        {
            View = new AxisScaleView(this);
            ScrollBar = new AxisScrollBar(this);
        }

        internal Axis(ChartArea area, AxisName axisName) : this()
        {
            ChartArea = area;
            Type = axisName;
            Name = axisName.ToString();
        }

        internal ChartArea ChartArea { get; set; }
        public AxisName Type { get; internal set; }

        public double Minimum { get { return minimum; } set { minimum = value; Changed(); } }
        public double Maximum { get { return maximum; } set { maximum = value; Changed(); } }
        public double Interval { get; set; }
        public double IntervalOffset { get; set; }
        public DateTimeIntervalType IntervalType { get; set; } = DateTimeIntervalType.Auto;
        public DateTimeIntervalType IntervalOffsetType { get; set; } = DateTimeIntervalType.Auto;
        public IntervalAutoMode IntervalAutoMode { get; set; } = IntervalAutoMode.FixedCount;
        public AxisEnabled Enabled { get; set; } = AxisEnabled.Auto;
        public bool Margin { get; set; } = true;
        public bool Logarithmic { get; set; }
        public bool Reverse { get; set; }
        public bool StartFromZero { get; set; } = true;
        public bool MarksNextToAxis { get; set; } = true;
        public bool LabelsAutoFit { get; set; } = true;
        public LabelsAutoFitStyle LabelsAutoFitStyle { get; set; } = LabelsAutoFitStyle.IncreaseFont | LabelsAutoFitStyle.DecreaseFont | LabelsAutoFitStyle.WordWrap;
        public string Title { get; set; } = string.Empty;
        public Color TitleColor { get; set; } = Color.Black;
        public Color LineColor { get; set; } = Color.Black;
        public int LineWidth { get; set; } = 1;
        public ChartDashStyle LineStyle { get; set; } = ChartDashStyle.Solid;
        public string ToolTip { get; set; } = string.Empty;
        public LabelStyle LabelStyle { get; set; } = new LabelStyle();
        public Grid MajorGrid { get; set; } = new Grid();
        public Grid MinorGrid { get; set; } = new Grid { Enabled = false };
        public TickMark MajorTickMark { get; set; } = new TickMark();
        public TickMark MinorTickMark { get; set; } = new TickMark { Enabled = false };
        public AxisScaleView View { get; }
        public AxisScrollBar ScrollBar { get; }
        public CustomLabelsCollection CustomLabels { get; } = new CustomLabelsCollection();
        public Collection<StripLine> StripLines { get; } = new Collection<StripLine>();
        public SubAxisCollection SubAxes { get { return subAxes ?? (subAxes = new SubAxisCollection(this)); } }
        private SubAxisCollection subAxes;

        /// <summary>The range drawn: Minimum/Maximum where set, else that of the points of the series on this axis.</summary>
        internal double ActualMinimum { get { return double.IsNaN(minimum) ? DataRange().Item1 : minimum; } }
        internal double ActualMaximum { get { return double.IsNaN(maximum) ? DataRange().Item2 : maximum; } }

        internal virtual Axis MainAxis { get { return this; } }

        /// <summary>The pixel (in the chart control) at which value lies on this axis.</summary>
        public double ValueToPixelPosition(double axisValue)
        {
            var plot = ChartArea == null ? RectangleF.Empty : ChartArea.PlotRectangle;
            var min = View.GetViewMinimum();
            var max = View.GetViewMaximum();
            var fraction = max > min ? (axisValue - min) / (max - min) : 0;
            if (Reverse) fraction = 1 - fraction;
            return IsHorizontal ? plot.Left + fraction * plot.Width : plot.Bottom - fraction * plot.Height;
        }

        /// <summary>The value at the pixel position (in the chart control) on this axis.</summary>
        public double PixelPositionToValue(double position)
        {
            var plot = ChartArea == null ? RectangleF.Empty : ChartArea.PlotRectangle;
            var min = View.GetViewMinimum();
            var max = View.GetViewMaximum();
            var length = IsHorizontal ? plot.Width : plot.Height;
            if (length <= 0) return min;
            var fraction = IsHorizontal ? (position - plot.Left) / length : (plot.Bottom - position) / length;
            if (Reverse) fraction = 1 - fraction;
            return min + fraction * (max - min);
        }

        /// <summary>Where the axis and its labels were last drawn (pixels), for HitTest.</summary>
        internal RectangleF HitRectangle { get; set; }

        /// <summary>The position (in percent of the chart) at which value lies on this axis.</summary>
        internal double GetPosition(double axisValue)
        {
            var chart = ChartArea?.Chart;
            var pixel = ValueToPixelPosition(axisValue);
            if (chart == null) return 0;
            return IsHorizontal ? pixel * 100 / Math.Max(1, chart.Width) : pixel * 100 / Math.Max(1, chart.Height);
        }

        internal bool IsHorizontal { get { var main = MainAxis.Type; return main == AxisName.X || main == AxisName.X2; } }

        internal void Changed()
        {
            ChartArea?.Chart?.Invalidate();
        }

        internal virtual IEnumerable<Series> SeriesOnAxis()
        {
            var chart = ChartArea?.Chart;
            if (chart == null) return Enumerable.Empty<Series>();
            return chart.Series.Where(s => s.ChartArea == ChartArea.Name && s.IsOnAxis(this));
        }

        private Tuple<double, double> DataRange()
        {
            var values = SeriesOnAxis().SelectMany(s => s.Points.Where(p => !p.Empty).SelectMany(p => IsHorizontal ? new[] { p.XValue } : p.YValues)).ToList();
            if (values.Count == 0) return Tuple.Create(0.0, 1.0);
            var min = values.Min();
            var max = values.Max();
            if (StartFromZero && !IsHorizontal)
            {
                min = Math.Min(min, 0);
                max = Math.Max(max, 0);
            }
            return min == max ? Tuple.Create(min - 1, max + 1) : Tuple.Create(min, max);
        }
    }

    /// <summary>A further axis beside a main axis (e.g. one Y axis per measurement unit); series name it in YSubAxisName.</summary>
    public class SubAxis : Axis
    {
        public SubAxis() { }

        public SubAxis(string name)
        {
            Name = name;
        }

        public Axis ParentAxis { get; internal set; }
        public double LocationOffset { get; set; }

        internal override Axis MainAxis { get { return ParentAxis ?? this; } }

        internal override IEnumerable<Series> SeriesOnAxis()
        {
            var chart = ParentAxis?.ChartArea?.Chart;
            if (chart == null) return Enumerable.Empty<Series>();
            return chart.Series.Where(s => s.ChartArea == ParentAxis.ChartArea.Name && s.YSubAxisName == Name && s.IsOnAxis(ParentAxis, true));
        }
    }

    public class SubAxisCollection : ChartNamedElementCollection<SubAxis>
    {
        private readonly Axis parent;

        internal SubAxisCollection(Axis parent) : base(name => new SubAxis(name))
        {
            this.parent = parent;
        }

        protected override void InsertItem(int index, SubAxis item)
        {
            item.ParentAxis = parent;
            item.ChartArea = parent.ChartArea;
            item.Type = parent.Type;
            base.InsertItem(index, item);
        }
    }

    /// <summary>A cursor (and selection) on an axis of a chart area.</summary>
    public class Cursor
    {
        public bool UserEnabled { get; set; }
        public bool UserSelection { get; set; }
        public bool AutoScroll { get; set; } = true;
        public int LineWidth { get; set; } = 1;
        public Color LineColor { get; set; } = Color.Red;
        public ChartDashStyle LineStyle { get; set; } = ChartDashStyle.Solid;
        public double Interval { get; set; } = 1;
        public DateTimeIntervalType IntervalType { get; set; } = DateTimeIntervalType.Auto;
        public AxisType AxisType { get; set; } = AxisType.Primary;
        public double Position { get; set; } = double.NaN;
        internal Axis Axis { get; set; }

        /// <summary>Puts the cursor at the value that lies at point (pixels in the chart control).</summary>
        public void SetCursorPixelPosition(PointF point, bool roundToBoundary)
        {
            if (Axis == null) return;
            Position = Axis.PixelPositionToValue(Axis.IsHorizontal ? point.X : point.Y);
            Axis.Changed();
        }

        internal void SetCursorPosition(double newPosition)
        {
            Position = newPosition;
            Axis?.Changed();
        }
    }

    /// <summary>A plotting area with its axes; Position is in percent of the chart, InnerPlotPosition in percent of the area.</summary>
    public class ChartArea : ChartNamedElement, IDisposable
    {
        public ChartArea()
        {
            AxisX = new Axis(this, AxisName.X);
            AxisY = new Axis(this, AxisName.Y);
            AxisX2 = new Axis(this, AxisName.X2) { Enabled = AxisEnabled.False };
            AxisY2 = new Axis(this, AxisName.Y2) { Enabled = AxisEnabled.False };
            CursorX = new Cursor { Axis = AxisX };
            CursorY = new Cursor { Axis = AxisY };
        }

        public ChartArea(string name) : this()
        {
            Name = name;
        }

        internal Chart Chart { get; set; }

        public Axis AxisX { get; }
        public Axis AxisY { get; }
        public Axis AxisX2 { get; }
        public Axis AxisY2 { get; }
        internal Axis[] Axes { get { return new[] { AxisX, AxisY, AxisX2, AxisY2 }; } }
        public Cursor CursorX { get; }
        public Cursor CursorY { get; }
        public ElementPosition Position { get; } = new ElementPosition();
        public ElementPosition InnerPlotPosition { get; } = new ElementPosition();
        public Color BackColor { get; set; } = Color.Empty;
        public Color BackGradientEndColor { get; set; } = Color.Empty;
        public GradientType BackGradientType { get; set; } = GradientType.None;
        public Color BorderColor { get; set; } = Color.Black;
        public int BorderWidth { get; set; } = 1;
        public ChartDashStyle BorderStyle { get; set; } = ChartDashStyle.NotSet;
        public string AlignWithChartArea { get; set; } = string.Empty;
        public AreaAlignType AlignType { get; set; } = AreaAlignType.All;
        public AreaAlignOrientation AlignOrientation { get; set; } = AreaAlignOrientation.Vertical;
        public int ShadowOffset { get; set; }
        public bool Visible { get; set; } = true;

        /// <summary>Lays the chart's areas out anew, so that pixel positions follow changed positions and ranges.</summary>
        public void ReCalc()
        {
            Chart?.LayoutChart();
        }

        /// <summary>Leaves the chart it was in.</summary>
        public void Dispose()
        {
            Chart = null;
        }

        /// <summary>The area's rectangle in pixels, as last laid out by the chart.</summary>
        internal RectangleF AreaRectangle { get; set; }

        /// <summary>The plotting rectangle in pixels, as last laid out by the chart.</summary>
        internal RectangleF PlotRectangle { get; set; }
    }

    /// <summary>What a point, or every point of a series, looks like.</summary>
    public class DataPointAttributes : ChartNamedElement
    {
        private readonly Dictionary<string, string> attributes = new Dictionary<string, string>();

        public Color Color { get; set; } = Color.Empty;
        public Color BorderColor { get; set; } = Color.Empty;
        public int BorderWidth { get; set; } = 1;
        public ChartDashStyle BorderStyle { get; set; } = ChartDashStyle.Solid;
        public MarkerStyle MarkerStyle { get; set; } = MarkerStyle.None;
        public int MarkerSize { get; set; } = 5;
        public string ToolTip { get; set; } = string.Empty;
        public string Label { get; set; } = string.Empty;
        public string LegendText { get; set; } = string.Empty;

        /// <summary>A custom attribute by name (null where none is set).</summary>
        public string GetAttribute(string name)
        {
            string value;
            return attributes.TryGetValue(name, out value) ? value : null;
        }

        public void SetAttribute(string name, string value)
        {
            attributes[name] = value;
        }

        public string this[string name]
        {
            get { return GetAttribute(name); }
            set { SetAttribute(name, value); }
        }
    }

    public class DataPoint : DataPointAttributes
    {
        public DataPoint()
        {
            YValues = new double[1];
        }

        public DataPoint(double xValue, double yValue)
        {
            XValue = xValue;
            YValues = new[] { yValue };
        }

        public DataPoint(double xValue, double[] yValues)
        {
            XValue = xValue;
            YValues = yValues;
        }

        public double XValue { get; set; }
        public double[] YValues { get; set; }
        public bool Empty { get; set; }
        public object Tag { get; set; }
    }

    /// <summary>The points of a series.</summary>
    public class DataPointCollection : Collection<DataPoint>
    {
        /// <summary>Adds a point at (xValue, yValue); returns its index.</summary>
        public int AddXY(double xValue, double yValue)
        {
            Add(new DataPoint(xValue, yValue));
            return Count - 1;
        }

        public int AddXY(DateTime xValue, double yValue)
        {
            return AddXY(xValue.ToOADate(), yValue);
        }

        public void RemoveRange(int index, int count)
        {
            for (var i = 0; i < count; i++) RemoveAt(index);
        }

        /// <summary>The point with the greatest first Y value (null where there are none).</summary>
        public DataPoint FindMaxValue()
        {
            return FindMaxValue("Y");
        }

        /// <summary>The point with the greatest value of "X", "Y" or "Y2", "Y3"... (null where there are none).</summary>
        public DataPoint FindMaxValue(string valueName)
        {
            return this.Where(p => !p.Empty).OrderByDescending(p => ValueOf(p, valueName)).FirstOrDefault();
        }

        public DataPoint FindMinValue()
        {
            return FindMinValue("Y");
        }

        public DataPoint FindMinValue(string valueName)
        {
            return this.Where(p => !p.Empty).OrderBy(p => ValueOf(p, valueName)).FirstOrDefault();
        }

        private static double ValueOf(DataPoint point, string valueName)
        {
            if (valueName == "X") return point.XValue;
            var index = valueName.Length > 1 ? int.Parse(valueName.Substring(1), CultureInfo.InvariantCulture) - 1 : 0;
            return point.YValues[index];
        }
    }

    /// <summary>A series of points, drawn in the chart area ChartArea against its X/Y (or sub-) axes.</summary>
    public class Series : DataPointAttributes
    {
        public Series() { }

        public Series(string name)
        {
            Name = name;
        }

        public string ChartArea { get; set; } = string.Empty;
        public SeriesChartType Type { get; set; } = SeriesChartType.Line;
        public DataPointCollection Points { get; } = new DataPointCollection();
        public AxisType XAxisType { get; set; } = AxisType.Primary;
        public AxisType YAxisType { get; set; } = AxisType.Primary;
        public string YSubAxisName { get; set; } = string.Empty;
        public ChartValueTypes XValueType { get; set; } = ChartValueTypes.Auto;
        public bool Enabled { get; set; } = true;
        public bool ShowInLegend { get; set; } = true;
        public string Legend { get; set; } = string.Empty;
        public int ShadowOffset { get; set; }
        public Color ShadowColor { get; set; } = Color.Black;
        public DataPointAttributes EmptyPointStyle { get; } = new DataPointAttributes();
        public object Tag { get; set; }

        /// <summary>Whether the series is drawn against axis (a main axis, or one of its sub-axes).</summary>
        internal bool IsOnAxis(Axis axis, bool viaSubAxis = false)
        {
            var isX = axis.Type == AxisName.X || axis.Type == AxisName.X2;
            if (!viaSubAxis && !isX && !string.IsNullOrEmpty(YSubAxisName) && axis.SubAxes.GetIndex(YSubAxisName) >= 0) return false;
            var type = isX ? XAxisType : YAxisType;
            return (axis.Type == AxisName.X || axis.Type == AxisName.Y) == (type == AxisType.Primary);
        }
    }

    public enum ChartValueTypes { Auto, Double, Single, Int32, Int64, UInt32, UInt64, String, Int, Long, DateTime, Date, Time }

    public class LegendCell
    {
        public LegendCell() { }

        public LegendCell(string text)
        {
            Text = text;
        }

        public LegendCell(LegendCellType cellType, string text, ContentAlignment alignment)
        {
            CellType = cellType;
            Text = text;
            Alignment = alignment;
        }

        public string Name { get; set; } = string.Empty;
        public LegendCellType CellType { get; set; } = LegendCellType.Text;
        public string Text { get; set; } = string.Empty;
        public Color TextColor { get; set; } = Color.Empty;
        public ContentAlignment Alignment { get; set; } = ContentAlignment.MiddleCenter;
        public string Image { get; set; } = string.Empty;
        public Color ImageTranspColor { get; set; } = Color.Empty;
        public int CellSpan { get; set; } = 1;
        public Color ForeColor { get; set; } = Color.Empty;
        public Color BackColor { get; set; } = Color.Empty;
        public Font Font { get; set; }
        public string ToolTip { get; set; } = string.Empty;
        public object Tag { get; set; }
    }

    public class LegendCellCollection : Collection<LegendCell>
    {
        public int Add(LegendCellType cellType, string text, ContentAlignment alignment)
        {
            Add(new LegendCell(cellType, text, alignment));
            return Count - 1;
        }
    }

    public class LegendItem : ChartNamedElement
    {
        public LegendItem() { }

        public LegendItem(string name, Color color, string image)
        {
            Name = name;
            Color = color;
            Image = image;
        }

        public LegendCellCollection Cells { get; } = new LegendCellCollection();
        public Color Color { get; set; } = Color.Empty;
        public Color BorderColor { get; set; } = Color.Black;
        public int BorderWidth { get; set; } = 1;
        public ChartDashStyle BorderStyle { get; set; } = ChartDashStyle.Solid;
        public LegendImageStyle Style { get; set; } = LegendImageStyle.Rectangle;
        public string Image { get; set; } = string.Empty;
        public string ToolTip { get; set; } = string.Empty;
        public int ShadowOffset { get; set; }
        public bool Enabled { get; set; } = true;
        public object Tag { get; set; }
    }

    public class LegendItemsCollection : Collection<LegendItem>
    {
        public int Add(Color color, string text)
        {
            var item = new LegendItem(text, color, string.Empty);
            item.Cells.Add(new LegendCell(LegendCellType.SeriesSymbol, string.Empty, ContentAlignment.MiddleCenter));
            item.Cells.Add(new LegendCell(text));
            Add(item);
            return Count - 1;
        }
    }

    public class Legend : ChartNamedElement
    {
        public Legend() { }

        public Legend(string name)
        {
            Name = name;
        }

        public bool Enabled { get; set; } = true;
        public LegendDocking Docking { get; set; } = LegendDocking.Right;
        public ElementPosition Position { get; } = new ElementPosition();
        public LegendItemsCollection CustomItems { get; } = new LegendItemsCollection();
        public LegendTableStyle TableStyle { get; set; } = LegendTableStyle.Auto;
        public bool DockInsideChartArea { get; set; } = true;
        public StringAlignment Alignment { get; set; } = StringAlignment.Near;
        public Font Font { get; set; } = new Font(FontFamily.GenericSansSerif, 8);
        public Color BackColor { get; set; } = Color.Empty;
        public Color BorderColor { get; set; } = Color.Empty;
        public string Title { get; set; } = string.Empty;
        public float MaxAutoSize { get; set; } = 50;
        public int TextWrapThreshold { get; set; } = 25;
    }
}
