// Stand-in for Nevron Diagram (Nevron.Diagram shapes): each shape keeps its place, size, style and text and draws itself
// as a simple figure with GDI+.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Nevron.Dom;
using Nevron.GraphicsCore;

namespace Nevron.Diagram
{
    [Serializable]
    public abstract class NShape : NStyleableElement
    {
        private NPointF location;
        private float width = 100, height = 50;

        protected NShape()
        {
            Visible = true;
            Labels = new NNodeContainer(this);
        }

        public string Text { get; set; }
        public bool Visible { get; set; }
        public NAbilities Protection { get; set; }
        public NNodeContainer Labels { get; private set; }

        public virtual NPointF Location
        {
            get { return location; }
            set
            {
                location = value;
                OnTransformChanged();
            }
        }

        public virtual float Width
        {
            get { return width; }
            set
            {
                width = value;
                OnTransformChanged();
            }
        }

        public virtual float Height
        {
            get { return height; }
            set
            {
                height = value;
                OnTransformChanged();
            }
        }

        public RectangleF Bounds
        {
            get { return new RectangleF(Location.X, Location.Y, Width, Height); }
        }

        public RectangleF ModelBounds
        {
            get { return Bounds; }
        }

        /// <summary>The place of the shape among its layer's children.</summary>
        public int ZOrder
        {
            get
            {
                var container = ParentNode as NNodeContainer;
                return container == null ? 0 : container.IndexOf(this);
            }
            set
            {
                var container = ParentNode as NNodeContainer;
                if (container != null)
                    container.Move(this, value);
            }
        }

        public virtual NAbilities Abilities
        {
            get { return new NAbilities(AbilitiesMask.All); }
        }

        public void SetBounds(float x, float y, float w, float h)
        {
            location = new NPointF(x, y);
            width = w;
            height = h;
        }

        protected void OnTransformChanged()
        {
            var document = Document;
            if (document == null)
                return;
            document.IsModified = true;
            document.EventSinkService.OnNodeTransformChanged(new NNodeEventArgs(this));
            document.RefreshAllViews();
        }

        public virtual bool CanPaint(NPaintContext context)
        {
            return Visible;
        }

        public virtual void Paint(NPaintContext context)
        {
            var bounds = Bounds;
            var stroke = Style.StrokeStyle ?? new NStrokeStyle(Color.Black);
            using (var pen = new Pen(stroke.Color, Math.Max(1, stroke.Width.Value)))
            {
                var image = Style.FillStyle as NImageFillStyle;
                if (image != null && image.Image != null)
                    context.Graphics.DrawImage(image.Image, bounds);
                using (var brush = image == null && Style.FillStyle != null ? Style.FillStyle.CreateBrush(bounds) : null)
                    PaintFigure(context.Graphics, pen, brush, bounds);
            }
            if (!string.IsNullOrEmpty(Text))
                PaintText(context.Graphics, bounds);
        }

        protected virtual void PaintFigure(Graphics graphics, Pen pen, Brush brush, RectangleF bounds)
        {
        }

        protected void PaintText(Graphics graphics, RectangleF bounds)
        {
            var textStyle = Style.TextStyle ?? (Document != null ? Document.Style.TextStyle : null) ?? new NTextStyle();
            var fontStyle = textStyle.FontStyle;
            using (var font = new Font(fontStyle.Name, Math.Max(1, fontStyle.EmSize.Value), fontStyle.Style))
            using (var brush = (textStyle.FillStyle ?? new NColorFillStyle(Color.Black)).CreateBrush(bounds) ?? new SolidBrush(Color.Black))
            using (var format = new StringFormat())
            {
                format.Alignment = ToAlignment((int)textStyle.StringFormatStyle.HorzAlign);
                format.LineAlignment = ToAlignment((int)textStyle.StringFormatStyle.VertAlign);
                graphics.DrawString(Text, font, brush, bounds, format);
            }
        }

        private static StringAlignment ToAlignment(int align)
        {
            return align == 0 ? StringAlignment.Near : align == 1 ? StringAlignment.Center : StringAlignment.Far;
        }

        /// <summary>
        /// In this stub FlipX and FlipY do nothing, whereas in Nevron they mirror the shape.
        /// </summary>
        public virtual void FlipX(CoordinateSystem system, NPointF pin)
        {
        }

        public virtual void FlipY(CoordinateSystem system, NPointF pin)
        {
        }

        public virtual bool CanBringForward()
        {
            return true;
        }

        public virtual bool CanSendBackward()
        {
            return true;
        }

        public virtual bool CanConnectPoints(NConnectionPoint foreignPoint, NConnectionPoint ownPoint)
        {
            return true;
        }

        public virtual void UpdateShapeDependencies()
        {
        }

        public virtual void UpdateModelBounds()
        {
        }

        public void Invalidate()
        {
            var document = Document;
            if (document != null)
                document.RefreshAllViews();
        }

        public override object Clone()
        {
            var clone = (NShape)base.Clone();
            clone.Labels = new NNodeContainer(clone);
            return clone;
        }
    }

    [Serializable]
    public class NRectangleShape : NShape
    {
        public NRectangleShape()
        {
        }

        public NRectangleShape(float x, float y, float width, float height)
        {
            SetBounds(x, y, width, height);
        }

        protected override void PaintFigure(Graphics graphics, Pen pen, Brush brush, RectangleF bounds)
        {
            if (brush != null)
                graphics.FillRectangle(brush, bounds);
            graphics.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
        }
    }

    [Serializable]
    public class NEllipseShape : NShape
    {
        public NEllipseShape(float x, float y, float width, float height)
        {
            SetBounds(x, y, width, height);
        }

        protected override void PaintFigure(Graphics graphics, Pen pen, Brush brush, RectangleF bounds)
        {
            if (brush != null)
                graphics.FillEllipse(brush, bounds);
            graphics.DrawEllipse(pen, bounds);
        }
    }

    [Serializable]
    public class NEllipticalArcShape : NShape
    {
        public NEllipticalArcShape(float x, float y, float width, float height)
        {
            SetBounds(x, y, width, height);
        }

        protected override void PaintFigure(Graphics graphics, Pen pen, Brush brush, RectangleF bounds)
        {
            graphics.DrawArc(pen, bounds.X, bounds.Y - bounds.Height, bounds.Width * 2, bounds.Height * 2, 90, 90);
        }
    }

    [Serializable]
    public class NLineShape : NShape
    {
        public NLineShape(float x1, float y1, float x2, float y2)
        {
            SetBounds(x1, y1, x2 - x1, y2 - y1);
        }

        protected override void PaintFigure(Graphics graphics, Pen pen, Brush brush, RectangleF bounds)
        {
            graphics.DrawLine(pen, bounds.X, bounds.Y, bounds.X + bounds.Width, bounds.Y + bounds.Height);
        }
    }

    /// <summary>A closed figure through points given relative to the shape's bounds (0..1).</summary>
    [Serializable]
    public class NPolygonShape : NShape
    {
        public NPolygonShape(float x, float y, float width, float height)
        {
            SetBounds(x, y, width, height);
            RelativePoints = new[] { new PointF(0.5f, 0), new PointF(1, 1), new PointF(0, 1) };
        }

        public PointF[] RelativePoints { get; set; }

        protected PointF[] GetPoints(RectangleF bounds)
        {
            return Array.ConvertAll(RelativePoints, p => new PointF(bounds.X + p.X * bounds.Width, bounds.Y + p.Y * bounds.Height));
        }

        protected override void PaintFigure(Graphics graphics, Pen pen, Brush brush, RectangleF bounds)
        {
            var points = GetPoints(bounds);
            if (brush != null)
                graphics.FillPolygon(brush, points);
            graphics.DrawPolygon(pen, points);
        }
    }

    [Serializable]
    public class NPolylineShape : NPolygonShape
    {
        public NPolylineShape(float x, float y, float width, float height)
            : base(x, y, width, height)
        {
            RelativePoints = new[] { new PointF(0, 1), new PointF(0.5f, 0), new PointF(1, 1) };
        }

        protected override void PaintFigure(Graphics graphics, Pen pen, Brush brush, RectangleF bounds)
        {
            graphics.DrawLines(pen, GetPoints(bounds));
        }
    }

    [Serializable]
    public class NTextShape : NShape
    {
        public NTextShape()
            : this(string.Empty, 0, 0, 100, 30)
        {
        }

        public NTextShape(string text, float x, float y, float width, float height)
        {
            Text = text;
            SetBounds(x, y, width, height);
        }

        public NTextShape(string text, RectangleF bounds)
            : this(text, bounds.X, bounds.Y, bounds.Width, bounds.Height)
        {
        }
    }

    /// <summary>A primitive of a composite shape: a GDI+ path.</summary>
    [Serializable]
    public class NCustomPath : NStyleableElement
    {
        public NCustomPath(GraphicsPath path, PathType type)
        {
            Path = path;
            Type = type;
        }

        public GraphicsPath Path { get; private set; }
        public PathType Type { get; private set; }
    }

    /// <summary>A shape made of primitives; its size is that of their bounds, its location their top-left corner.</summary>
    [Serializable]
    public class NCompositeShape : NShape
    {
        public NCompositeShape()
        {
            Primitives = new NNodeContainer(this);
        }

        public NNodeContainer Primitives { get; private set; }

        private RectangleF PathBounds
        {
            get
            {
                var bounds = RectangleF.Empty;
                foreach (var node in Primitives.Children(null))
                {
                    var path = node as NCustomPath;
                    if (path != null)
                        bounds = bounds.IsEmpty ? path.Path.GetBounds() : RectangleF.Union(bounds, path.Path.GetBounds());
                }
                return bounds;
            }
        }

        public override void UpdateModelBounds()
        {
            var bounds = PathBounds;
            SetBounds(Location.X, Location.Y, bounds.Width, bounds.Height);
        }

        public override void Paint(NPaintContext context)
        {
            var origin = PathBounds.Location;
            var fill = Style.FillStyle ?? new NColorFillStyle(Color.Black);
            var stroke = Style.StrokeStyle;
            foreach (var node in Primitives.Children(null))
            {
                var primitive = node as NCustomPath;
                if (primitive == null)
                    continue;
                using (var path = (GraphicsPath)primitive.Path.Clone())
                using (var matrix = new Matrix())
                {
                    matrix.Translate(Location.X - origin.X, Location.Y - origin.Y);
                    path.Transform(matrix);
                    using (var brush = fill.CreateBrush(Bounds))
                        if (brush != null && primitive.Type == PathType.ClosedFigure)
                            context.Graphics.FillPath(brush, path);
                    if (stroke != null && stroke.Color != (fill as NColorFillStyle ?? new NColorFillStyle(Color.Empty)).Color)
                        using (var pen = new Pen(stroke.Color))
                            context.Graphics.DrawPath(pen, path);
                }
            }
        }

        public override object Clone()
        {
            var clone = (NCompositeShape)base.Clone();
            clone.Primitives = new NNodeContainer(clone);
            return clone;
        }
    }

    /// <summary>A group of shapes moved as one; its bounds enclose its shapes.</summary>
    [Serializable]
    public class NGroup : NShape
    {
        public NGroup()
        {
            Shapes = new NNodeContainer(this);
        }

        public NNodeContainer Shapes { get; private set; }

        public override void UpdateModelBounds()
        {
            var bounds = RectangleF.Empty;
            foreach (var node in Shapes.Children(null))
            {
                var shape = node as NShape;
                if (shape != null)
                    bounds = bounds.IsEmpty ? shape.Bounds : RectangleF.Union(bounds, shape.Bounds);
            }
            SetBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        }

        public override NPointF Location
        {
            get { return base.Location; }
            set
            {
                float dx = value.X - base.Location.X, dy = value.Y - base.Location.Y;
                foreach (var node in Shapes.Children(null))
                {
                    var shape = node as NShape;
                    if (shape != null)
                        shape.SetBounds(shape.Location.X + dx, shape.Location.Y + dy, shape.Width, shape.Height);
                }
                base.Location = value;
            }
        }

        public override void Paint(NPaintContext context)
        {
            foreach (var node in Shapes.Children(null))
            {
                var shape = node as NShape;
                if (shape != null && shape.CanPaint(context))
                    shape.Paint(context);
            }
        }
    }
}
