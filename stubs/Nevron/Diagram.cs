// Stand-in for Nevron Diagram (Nevron.Diagram): the drawing document, its layer, and the shapes it keeps;
// each shape draws itself as a simple figure (rectangle, ellipse, line, polygon, text, path) with its fill and stroke.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Nevron.Dom;
using Nevron.GraphicsCore;

namespace Nevron.Diagram
{
    public interface INDiagramElement : INNode
    {
    }

    [Flags]
    public enum AbilitiesMask
    {
        None = 0,
        Select = 1,
        Move = 2,
        Resize = 4,
        Rotate = 8,
        Delete = 16,
        Copy = 32,
        TrackersEdit = 64,
        InplaceEdit = 128,
        All = Select | Move | Resize | Rotate | Delete | Copy | TrackersEdit | InplaceEdit
    }

    [Serializable]
    public class NAbilities
    {
        public NAbilities(AbilitiesMask mask)
        {
            Mask = mask;
        }

        public AbilitiesMask Mask { get; private set; }

        public bool Select { get { return Has(AbilitiesMask.Select); } set { Set(AbilitiesMask.Select, value); } }
        public bool Rotate { get { return Has(AbilitiesMask.Rotate); } set { Set(AbilitiesMask.Rotate, value); } }
        public bool TrackersEdit { get { return Has(AbilitiesMask.TrackersEdit); } set { Set(AbilitiesMask.TrackersEdit, value); } }
        public bool Copy { get { return Has(AbilitiesMask.Copy); } set { Set(AbilitiesMask.Copy, value); } }
        public bool InplaceEdit { get { return Has(AbilitiesMask.InplaceEdit); } set { Set(AbilitiesMask.InplaceEdit, value); } }

        private bool Has(AbilitiesMask flag)
        {
            return (Mask & flag) == flag;
        }

        private void Set(AbilitiesMask flag, bool value)
        {
            Mask = value ? Mask | flag : Mask & ~flag;
        }
    }

    public enum CoordinateSystem
    {
        Scene,
        Model
    }

    public enum PathType
    {
        OpenFigure,
        ClosedFigure
    }

    [Serializable]
    public class NConnectionPoint
    {
    }

    public class NPaintContext
    {
        public NPaintContext(Graphics graphics)
        {
            Graphics = graphics;
        }

        public Graphics Graphics { get; private set; }
    }

    [Serializable]
    public class NStyle
    {
        public NFillStyle FillStyle { get; set; }
        public NStrokeStyle StrokeStyle { get; set; }
        public NTextStyle TextStyle { get; set; }
        public NInteractivityStyle InteractivityStyle { get; set; }

        public static void SetInteractivityStyle(NStyleableElement element, NInteractivityStyle style)
        {
            element.Style.InteractivityStyle = style;
        }
    }

    /// <summary>Base of everything a document holds: name, tag, id and parent.</summary>
    [Serializable]
    public abstract class NDiagramElement : INDiagramElement, ICloneable
    {
        public string Name { get; set; }
        public object Tag { get; set; }
        public Guid UniqueId { get; set; } = Guid.NewGuid();
        public INNode ParentNode { get; internal set; }

        public virtual object Clone()
        {
            var clone = (NDiagramElement)MemberwiseClone();
            clone.UniqueId = Guid.NewGuid();
            clone.ParentNode = null;
            return clone;
        }

        /// <summary>The document the element is in, found through its parents.</summary>
        public NDrawingDocument Document
        {
            get
            {
                INNode node = this;
                while (node != null && !(node is NLayer))
                    node = node.ParentNode;
                return node == null ? null : ((NLayer)node).Document;
            }
        }
    }

    [Serializable]
    public abstract class NDiagramNode : NDiagramElement
    {
        public void BringToFront()
        {
            var layer = ParentNode as NLayer;
            if (layer != null)
                layer.Move(this, int.MaxValue);
        }

        public void SendToBack()
        {
            var layer = ParentNode as NLayer;
            if (layer != null)
                layer.Move(this, 0);
        }
    }

    [Serializable]
    public abstract class NStyleableElement : NDiagramNode
    {
        private NStyle style = new NStyle();

        public NStyle Style
        {
            get { return style; }
            set { style = value ?? new NStyle(); }
        }

        public override object Clone()
        {
            var clone = (NStyleableElement)base.Clone();
            clone.style = new NStyle
            {
                FillStyle = style.FillStyle,
                StrokeStyle = style.StrokeStyle == null ? null : new NStrokeStyle(style.StrokeStyle.Color) { Width = style.StrokeStyle.Width },
                TextStyle = style.TextStyle,
                InteractivityStyle = style.InteractivityStyle
            };
            return clone;
        }
    }

    /// <summary>A child list (layer, primitives of a composite shape).</summary>
    [Serializable]
    public class NNodeContainer : INNode
    {
        private readonly List<INNode> children = new List<INNode>();

        public NNodeContainer(INNode owner)
        {
            ParentNode = owner;
        }

        public string Name { get; set; }
        public INNode ParentNode { get; private set; }

        /// <summary>
        /// In this stub the filter argument is ignored and every child is returned in order,
        /// whereas in Nevron Children returns only the children that pass the filter.
        /// </summary>
        public NNodeList Children(object filter)
        {
            return new NNodeList(children);
        }

        public virtual void AddChild(INNode child)
        {
            children.Add(child);
            var element = child as NDiagramElement;
            if (element != null)
                element.ParentNode = this;
        }

        public INElement GetChildFromUniqueId(Guid uniqueId)
        {
            return children.OfType<NDiagramElement>().FirstOrDefault(c => c.UniqueId == uniqueId);
        }

        public virtual void RemoveChild(INElement element)
        {
            var child = element as INNode;
            if (child != null && children.Remove(child))
            {
                var removed = child as NDiagramElement;
                if (removed != null)
                    removed.ParentNode = null;
            }
        }

        public void RemoveAllChildren()
        {
            foreach (var child in children.ToArray())
                RemoveChild(child);
        }

        internal void Move(INNode child, int index)
        {
            if (!children.Remove(child))
                return;
            children.Insert(Math.Min(index, children.Count), child);
        }

        internal int IndexOf(INNode child)
        {
            return children.IndexOf(child);
        }
    }

    /// <summary>The layer of a document: adding and removing a child raises the document's events.</summary>
    [Serializable]
    public class NLayer : NNodeContainer
    {
        public NLayer(NDrawingDocument document)
            : base(null)
        {
            Document = document;
        }

        public NDrawingDocument Document { get; private set; }

        public override void AddChild(INNode child)
        {
            base.AddChild(child);
            Document.IsModified = true;
            Document.EventSinkService.OnNodeInserted(new NChildNodeEventArgs(this, child));
            Document.RefreshAllViews();
        }

        public override void RemoveChild(INElement child)
        {
            base.RemoveChild(child);
            Document.IsModified = true;
            Document.EventSinkService.OnNodeRemoved(new NChildNodeEventArgs(this, child as INNode));
            Document.RefreshAllViews();
        }
    }

    [Serializable]
    public class NEventSinkService
    {
        [field: NonSerialized]
        public event ChildNodeEventHandler NodeInserted;
        [field: NonSerialized]
        public event ChildNodeEventHandler NodeRemoved;
        [field: NonSerialized]
        public event NodeEventHandler NodeTransformChanged;

        internal void OnNodeInserted(NChildNodeEventArgs args)
        {
            if (NodeInserted != null) NodeInserted(args);
        }

        internal void OnNodeRemoved(NChildNodeEventArgs args)
        {
            if (NodeRemoved != null) NodeRemoved(args);
        }

        internal void OnNodeTransformChanged(NNodeEventArgs args)
        {
            if (NodeTransformChanged != null) NodeTransformChanged(args);
        }
    }

    [Serializable]
    public class NDocumentInfo
    {
        public string Author { get; set; }
    }

    public class NNodeMouseEventArgs : EventArgs
    {
        public NNodeMouseEventArgs(INNode node, INNode hitNode, MouseButtons button, NPointF point)
        {
            Node = node;
            HitNode = hitNode;
            Button = button;
            Point = point;
        }

        /// <summary>The node whose event it is (the document).</summary>
        public INNode Node { get; private set; }

        /// <summary>The topmost shape at the point, else the document.</summary>
        public INNode HitNode { get; private set; }
        public MouseButtons Button { get; private set; }
        public NPointF Point { get; private set; }
    }

    public delegate void NodeMouseEventHandler(NNodeMouseEventArgs args);

    [Serializable]
    public abstract class NDocument : INNode
    {
        [NonSerialized]
        private List<Control> views = new List<Control>();

        public object Tag { get; set; }
        public string Name { get; set; }
        public NDocumentInfo Info { get; set; }
        public bool IsModified { get; set; }
        public NBinaryState DesignTimeState { get; set; }

        public INNode ParentNode
        {
            get { return null; }
        }
        public NStyle Style { get; set; } = new NStyle();
        public NEventSinkService EventSinkService { get; private set; } = new NEventSinkService();

        [field: NonSerialized]
        public event NodeMouseEventHandler MouseDown;

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        internal void Attach(Control view)
        {
            if (views == null) views = new List<Control>();
            if (!views.Contains(view)) views.Add(view);
        }

        internal void Detach(Control view)
        {
            if (views != null) views.Remove(view);
        }

        internal void OnMouseDown(NNodeMouseEventArgs args)
        {
            if (MouseDown != null) MouseDown(args);
        }

        public void RefreshAllViews()
        {
            if (views != null)
                views.ForEach(v => v.Invalidate());
        }

        public void UpdateAllViews()
        {
            RefreshAllViews();
        }
    }

    /// <summary>A drawing: a size, a background and one layer of shapes.</summary>
    [Serializable]
    public class NDrawingDocument : NDocument, ISerializable
    {
        public NDrawingDocument()
        {
            Width = 320;
            Height = 240;
            BackgroundStyle = new NBackgroundStyle();
            ActiveLayer = new NLayer(this);
        }

        protected NDrawingDocument(SerializationInfo info, StreamingContext context)
            : this()
        {
            Width = info.GetSingle("Width");
            Height = info.GetSingle("Height");
            Name = info.GetString("Name");
            Tag = info.GetValue("Tag", typeof(object));
            var background = (Color?)info.GetValue("BackgroundColor", typeof(Color?));
            if (background.HasValue)
                BackgroundStyle.FillStyle = new NColorFillStyle(background.Value);
            var image = (Image)info.GetValue("BackgroundImage", typeof(Image));
            if (image != null)
                BackgroundStyle.FillStyle = new NImageFillStyle(image);
            foreach (var node in (INNode[])info.GetValue("Nodes", typeof(INNode[])))
                ActiveLayer.AddChild(node);
            IsModified = false;
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Width", Width);
            info.AddValue("Height", Height);
            info.AddValue("Name", Name);
            info.AddValue("Tag", Tag);
            var color = BackgroundStyle.FillStyle as NColorFillStyle;
            info.AddValue("BackgroundColor", color == null ? (Color?)null : color.Color, typeof(Color?));
            var image = BackgroundStyle.FillStyle as NImageFillStyle;
            info.AddValue("BackgroundImage", image == null ? null : image.Image, typeof(Image));
            info.AddValue("Nodes", ActiveLayer.Children(null).ToArray(), typeof(INNode[]));
        }

        public float Width { get; set; }
        public float Height { get; set; }
        public NSizeF AutoBoundsMinSize { get; set; }
        public NBackgroundStyle BackgroundStyle { get; set; }
        public NLayer ActiveLayer { get; private set; }

        public NLayer[] Layers
        {
            // In this stub Layers always holds just the one active layer, whereas a Nevron drawing
            // document can hold several layers.
            get { return new[] { ActiveLayer }; }
        }

        /// <summary>The topmost visible shape at a point of the drawing.</summary>
        public NNodeList HitTest(NPointF point, int depth, Filters.NFilter filter, object context)
        {
            // In this stub depth, filter and context are ignored, and the list holds at most one
            // node: the topmost visible shape whose bounds contain the point. Nevron instead uses
            // the filter to choose the nodes it returns.
            var shape = HitTest(point);
            return shape == null ? new NNodeList() : new NNodeList { shape };
        }

        public NShape HitTest(NPointF point)
        {
            var nodes = ActiveLayer.Children(null);
            for (var i = nodes.Count - 1; i >= 0; i--)
            {
                var shape = nodes[i] as NShape;
                if (shape != null && shape.Visible && shape.Bounds.Contains(point.X, point.Y))
                    return shape;
            }
            return null;
        }

        /// <summary>Draws the background, the frame and the visible shapes.</summary>
        public void Paint(Graphics graphics)
        {
            var bounds = new RectangleF(0, 0, Width, Height);
            var image = BackgroundStyle.FillStyle as NImageFillStyle;
            if (image != null && image.Image != null)
                graphics.DrawImage(image.Image, 0, 0, image.Image.Width, image.Image.Height);
            else if (BackgroundStyle.FillStyle != null)
                using (var brush = BackgroundStyle.FillStyle.CreateBrush(bounds))
                    graphics.FillRectangle(brush, bounds);

            var frame = BackgroundStyle.FrameStyle as NStandardFrameStyle;
            if (frame != null && frame.InnerBorderWidth.Value > 0)
                using (var pen = new Pen(frame.InnerBorderColor, frame.InnerBorderWidth.Value))
                    graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);

            var context = new NPaintContext(graphics);
            foreach (var node in ActiveLayer.Children(null))
            {
                var element = node as NStyleableElement;
                if (element is NShape && ((NShape)element).CanPaint(context))
                    ((NShape)element).Paint(context);
                else if (element is NGuideline && ((NGuideline)element).Visible)
                    ((NGuideline)element).Paint(context, Width);
            }
        }
    }

    [Serializable]
    public class NGuideline : NStyleableElement
    {
        public NGuideline(float location)
        {
            Location = location;
            Visible = true;
        }

        public float Location { get; set; }
        public bool Visible { get; set; }
        public NAbilities Protection { get; set; }

        internal void Paint(NPaintContext context, float width)
        {
            var stroke = Style.StrokeStyle ?? new NStrokeStyle(Color.Blue);
            using (var pen = new Pen(stroke.Color, Math.Max(1, stroke.Width.Value)))
                context.Graphics.DrawLine(pen, 0, Location, width, Location);
        }
    }

    [Serializable]
    public class NHorizontalGuideline : NGuideline
    {
        public NHorizontalGuideline(float location)
            : base(location)
        {
        }
    }
}

namespace Nevron.Diagram.Filters
{
    /// <summary>A condition on the nodes a hit test returns.</summary>
    public class NFilter
    {
    }

    public static class NFilters
    {
        public static readonly NFilter Shape2D = new NFilter();
    }
}
