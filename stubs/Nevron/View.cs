// Stand-in for Nevron Diagram (Nevron.Diagram.WinForm): the drawing view (a WinForms control that draws the document,
// selects and drags shapes and hands mouse input to the active tool), the tools, the image exporter and the file store.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Nevron.Dom;
using Nevron.GraphicsCore;

namespace Nevron.GraphicsCore
{
    public enum RenderTechnology
    {
        GDIPlus
    }

    /// <summary>An image list made of one strip image cut into equal cells.</summary>
    public class NCustomImageList
    {
        public NCustomImageList(Image image, NSize size)
        {
            Image = image;
            Size = size;
        }

        public Image Image { get; private set; }
        public NSize Size { get; private set; }

        public Image GetImage(int index)
        {
            if (Image == null || Size.Width <= 0 || (index + 1) * Size.Width > Image.Width)
                return Image;
            var cell = new Bitmap(Size.Width, Size.Height);
            using (var graphics = Graphics.FromImage(cell))
                graphics.DrawImage(Image, new Rectangle(0, 0, Size.Width, Size.Height), new Rectangle(index * Size.Width, 0, Size.Width, Size.Height), GraphicsUnit.Pixel);
            return cell;
        }
    }
}

namespace Nevron.Diagram
{
    /// <summary>Design-time state the designer stored for a view or document (kept as given).</summary>
    [Serializable]
    [TypeConverter(typeof(NBinaryStateConverter))]
    public class NBinaryState
    {
        public string State { get; set; }
    }

    public class NBinaryStateConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            return value is string ? new NBinaryState { State = (string)value } : base.ConvertFrom(context, culture, value);
        }
    }

    public class NDocumentEventArgs : EventArgs
    {
        public NDocumentEventArgs(NDocument document)
        {
            Document = document;
        }

        public NDocument Document { get; private set; }
    }

    public class NDocumentCancelEventArgs : NDocumentEventArgs
    {
        public NDocumentCancelEventArgs(NDocument document)
            : base(document)
        {
        }

        public bool Cancel { get; set; }
    }

    public delegate void DocumentEventHandler(NDocumentEventArgs args);

    public delegate void DocumentCancelEventHandler(NDocumentCancelEventArgs args);

    /// <summary>Saves and loads drawings (binary serialization of the document and its shapes).</summary>
    public class NPersistencyManager
    {
        /// <summary>
        /// Whatever the file name, this stub writes .NET binary serialization and returns true once
        /// the write ends; Nevron's persistency manager can also store drawings as XML.
        /// </summary>
        public bool SaveDocumentToFile(NDocument document, string filePath)
        {
            using (var stream = File.Create(filePath))
                new BinaryFormatter().Serialize(stream, document);
            return true;
        }

        public NDocument LoadDrawingFromFile(string filePath)
        {
            using (var stream = File.OpenRead(filePath))
                return new BinaryFormatter().Deserialize(stream) as NDocument;
        }
    }
}

namespace Nevron.Diagram.WinForm
{
    using Nevron.Diagram;

    /// <summary>Names of the standard tools and cursors.</summary>
    public static class NDWFR
    {
        public const string ToolPointer = "Pointer Tool";
        public const string ToolCreateText = "Create Text Tool";
        public const string ToolCreateRectangle = "Create Rectangle Tool";
        public const string ToolCreateEllipse = "Create Ellipse Tool";
        public const string ToolCreateLine = "Create Line Tool";
        public const string ToolCreateEllipticalArc = "Create Elliptical Arc Tool";
        public const string ToolCreatePolyline = "Create Polyline Tool";
        public const string ToolCreatePolygon = "Create Polygon Tool";

        public static Cursor CursorMovePin
        {
            get { return Cursors.Cross; }
        }
    }

    public class NMouseInfo
    {
        public NPointF ScenePoint { get; internal set; }
    }

    [Serializable]
    public abstract class NTool
    {
        public virtual string Name
        {
            get { return GetType().Name; }
        }

        public virtual bool Enabled
        {
            get { return true; }
        }

        /// <summary>The tool is switched on (chosen by a command); the view hands it the mouse.</summary>
        public bool IsEnabled { get; internal set; }

        public bool IsActive
        {
            get { return IsEnabled; }
        }

        [NonSerialized]
        private NController controller;

        public NController Controller
        {
            get { return controller; }
            internal set { controller = value; }
        }

        public NDrawingView View
        {
            get { return controller == null ? null : controller.View; }
        }

        public virtual void Activate()
        {
        }

        public virtual void Deactivate()
        {
        }

        public virtual bool CanActivate()
        {
            return Enabled;
        }

        public virtual bool ProcessMouseDown(MouseEventArgs e)
        {
            return false;
        }

        public virtual bool ProcessMouseMove(MouseEventArgs e)
        {
            return false;
        }

        public virtual bool ProcessMouseUp(MouseEventArgs e)
        {
            return false;
        }

        public void RequestReadyToActivateCursor(Cursor cursor)
        {
            if (View != null)
                View.Cursor = cursor;
        }
    }

    /// <summary>The pointer: selects the shape under the mouse and drags it.</summary>
    [Serializable]
    public class NPointerTool : NTool
    {
        [NonSerialized]
        private NShape dragged;
        private NPointF offset;

        public override string Name
        {
            get { return NDWFR.ToolPointer; }
        }

        public override bool ProcessMouseDown(MouseEventArgs e)
        {
            var document = View.Document;
            if (document == null)
                return false;
            var point = Controller.MouseInfo.ScenePoint;
            dragged = document.HitTest(point);
            if (dragged == null)
            {
                View.Selection.DeselectAll();
                return true;
            }
            if ((Control.ModifierKeys & Keys.Control) != 0)
                View.Selection.AddNode(dragged);
            else if (!View.Selection.Nodes.Contains(dragged))
                View.Selection.SingleSelect(dragged);
            offset = new NPointF(point.X - dragged.Location.X, point.Y - dragged.Location.Y);
            return true;
        }

        public override bool ProcessMouseMove(MouseEventArgs e)
        {
            if (dragged == null || e.Button != MouseButtons.Left)
                return false;
            var point = Controller.MouseInfo.ScenePoint;
            dragged.Location = new NPointF(point.X - offset.X, point.Y - offset.Y);
            return true;
        }

        public override bool ProcessMouseUp(MouseEventArgs e)
        {
            dragged = null;
            return true;
        }
    }

    [Serializable]
    public class NDragTool : NTool
    {
    }

    /// <summary>Creates an element where the mouse is pressed and released, then hands back to the pointer.</summary>
    [Serializable]
    public abstract class NCreateElementTool : NTool
    {
        protected NPointF m_StartPoint;
        protected NPointF m_EndPoint;
        [NonSerialized]
        protected NShape m_Preview;

        protected RectangleF DragBounds
        {
            get
            {
                float x = Math.Min(m_StartPoint.X, m_EndPoint.X), y = Math.Min(m_StartPoint.Y, m_EndPoint.Y);
                float w = Math.Abs(m_EndPoint.X - m_StartPoint.X), h = Math.Abs(m_EndPoint.Y - m_StartPoint.Y);
                return new RectangleF(x, y, w < 5 ? 100 : w, h < 5 ? 50 : h);
            }
        }

        protected abstract INDiagramElement CreateElement(bool preview);

        public override bool ProcessMouseDown(MouseEventArgs e)
        {
            m_StartPoint = m_EndPoint = Controller.MouseInfo.ScenePoint;
            return true;
        }

        public override bool ProcessMouseUp(MouseEventArgs e)
        {
            m_EndPoint = Controller.MouseInfo.ScenePoint;
            m_Preview = CreateElement(true) as NShape;
            var element = CreateElement(false);
            var shape = element as NShape;
            if (shape != null)
            {
                // the created shape takes the place and size the mouse marked
                var bounds = DragBounds;
                shape.SetBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }
            if (element != null && View.Document != null)
                View.Document.ActiveLayer.AddChild(element);
            Controller.Tools.SingleEnableTool(NDWFR.ToolPointer);
            return true;
        }
    }

    [Serializable]
    public class NCreateRectangleTool : NCreateElementTool
    {
        public override string Name
        {
            get { return NDWFR.ToolCreateRectangle; }
        }

        protected override INDiagramElement CreateElement(bool preview)
        {
            var b = DragBounds;
            return new NRectangleShape(b.X, b.Y, b.Width, b.Height);
        }
    }

    [Serializable]
    public class NCreateTextTool : NCreateElementTool
    {
        public override string Name
        {
            get { return NDWFR.ToolCreateText; }
        }

        protected override INDiagramElement CreateElement(bool preview)
        {
            return new NTextShape(string.Empty, DragBounds);
        }
    }

    [Serializable]
    public class NCreateShapeTool : NCreateElementTool
    {
        private readonly string name;
        private readonly Func<RectangleF, NShape> create;

        public NCreateShapeTool(string name, Func<RectangleF, NShape> create)
        {
            this.name = name;
            this.create = create;
        }

        public override string Name
        {
            get { return name; }
        }

        protected override INDiagramElement CreateElement(bool preview)
        {
            return create(DragBounds);
        }
    }

    public class NToolCollection : List<NTool>
    {
        private readonly NController controller;

        internal NToolCollection(NController controller)
        {
            this.controller = controller;
        }

        public new void Add(NTool tool)
        {
            tool.Controller = controller;
            base.Add(tool);
        }

        public new void Insert(int index, NTool tool)
        {
            tool.Controller = controller;
            base.Insert(index, tool);
        }

        public NTool GetToolByName(string name)
        {
            return Find(t => t.Name == name);
        }

        public bool IsToolEnabled(string name)
        {
            var tool = GetToolByName(name);
            return tool != null && tool.IsEnabled;
        }

        public void DisableTools(string name)
        {
            var tool = GetToolByName(name);
            if (tool != null && tool.IsEnabled)
            {
                tool.Deactivate();
                tool.IsEnabled = false;
            }
        }

        public void SingleEnableTool(string name)
        {
            foreach (var tool in this)
            {
                var enable = tool.Name == name;
                if (tool.IsEnabled && !enable)
                    tool.Deactivate();
                tool.IsEnabled = enable;
            }
            controller.View.OnToolEnabled();
        }

        internal NTool ActiveTool
        {
            get { return Find(t => t.IsEnabled) ?? GetToolByName(NDWFR.ToolPointer); }
        }
    }

    public class NController
    {
        internal NController(NDrawingView view)
        {
            View = view;
            MouseInfo = new NMouseInfo();
            Tools = new NToolCollection(this);
            Tools.Add(new NPointerTool { IsEnabled = true });
            Tools.Add(new NCreateTextTool());
            Tools.Add(new NCreateRectangleTool());
            Tools.Add(new NCreateShapeTool(NDWFR.ToolCreateEllipse, b => new NEllipseShape(b.X, b.Y, b.Width, b.Height)));
            Tools.Add(new NCreateShapeTool(NDWFR.ToolCreateLine, b => new NLineShape(b.X, b.Y, b.Right, b.Bottom)));
            Tools.Add(new NCreateShapeTool(NDWFR.ToolCreateEllipticalArc, b => new NEllipticalArcShape(b.X, b.Y, b.Width, b.Height)));
            Tools.Add(new NCreateShapeTool(NDWFR.ToolCreatePolyline, b => new NPolylineShape(b.X, b.Y, b.Width, b.Height)));
            Tools.Add(new NCreateShapeTool(NDWFR.ToolCreatePolygon, b => new NPolygonShape(b.X, b.Y, b.Width, b.Height)));
        }

        public NDrawingView View { get; private set; }
        public NToolCollection Tools { get; private set; }
        public NMouseInfo MouseInfo { get; private set; }
    }

    /// <summary>The selected shapes of a view.</summary>
    public class NSelection
    {
        private readonly NDrawingView view;
        private readonly NNodeList nodes = new NNodeList();

        internal NSelection(NDrawingView view)
        {
            this.view = view;
        }

        public NNodeList Nodes
        {
            get { return new NNodeList(nodes); }
        }

        public int NodesCount
        {
            get { return nodes.Count; }
        }

        public void DeselectAll()
        {
            foreach (var node in nodes.ToArray())
            {
                nodes.Remove(node);
                view.OnNodeDeselected(node);
            }
            view.Invalidate();
        }

        public void SingleSelect(INElement node)
        {
            DeselectAll();
            AddNode(node as INNode);
        }

        public void AddNode(INNode node)
        {
            if (node == null || nodes.Contains(node))
                return;
            nodes.Add(node);
            view.OnNodeSelected(node);
            view.Invalidate();
        }
    }

    public class NGrid
    {
        public bool Visible { get; set; }
    }

    public class NSnapTo
    {
        public bool None { get; set; }
        public bool Grid { get; set; }
    }

    public class NSnapManager
    {
        public NSnapTo SnapTo { get; } = new NSnapTo { Grid = true };
    }

    public class NGlobalVisibility
    {
        public bool ShowPorts { get; set; }
    }

    /// <summary>Draws the document at the zoom factor, with grid and selection marks.</summary>
    public class NDrawingView : UserControl, ISupportInitialize
    {
        private NDrawingDocument document;
        private float scale = 1f;

        public NDrawingView()
        {
            DoubleBuffered = true;
            AutoScroll = true;
            BackColor = Color.Gray;
            Grid = new NGrid { Visible = true };
            GlobalVisibility = new NGlobalVisibility { ShowPorts = true };
            Controller = new NController(this);
            Selection = new NSelection(this);
        }

        public event DocumentCancelEventHandler DisplayedDocumentChanging;
        public event DocumentEventHandler DisplayedDocumentChanged;
        public event NodeEventHandler NodeSelected;
        public event NodeEventHandler NodeDeselected;
        public event EventHandler ToolEnabled;

        public NController Controller { get; private set; }
        public NSelection Selection { get; private set; }
        public NGrid Grid { get; private set; }
        public NGlobalVisibility GlobalVisibility { get; private set; }
        public NSnapManager SnapManager { get; } = new NSnapManager();

        public object ProvideDocumentHitTestContext()
        {
            return null;
        }
        public NBinaryState DesignTimeState { get; set; }
        public RenderTechnology RenderTechnology { get; set; }

        public NDrawingDocument Document
        {
            get { return document; }
            set
            {
                if (value == document)
                    return;
                if (document != null)
                    document.Detach(this);
                Selection.DeselectAll();
                document = value;
                if (document != null)
                    document.Attach(this);
                Invalidate();
            }
        }

        /// <summary>The view itself shows another document (a command of its own made it): the events tell the program.</summary>
        internal void ChangeDocument(NDrawingDocument value)
        {
            var args = new NDocumentCancelEventArgs(value);
            if (DisplayedDocumentChanging != null)
                DisplayedDocumentChanging(args);
            if (args.Cancel)
                return;
            Document = value;
            if (DisplayedDocumentChanged != null)
                DisplayedDocumentChanged(new NDocumentEventArgs(value));
        }

        /// <summary>Zoom factor (1 = 100%).</summary>
        public float ScaleX
        {
            get { return scale; }
            set
            {
                scale = Math.Max(0.1f, Math.Min(10f, value));
                Invalidate();
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Invalidate();
        }

        public void SmartRefresh()
        {
            Invalidate();
        }

        public virtual void ShowMessage(string message)
        {
        }

        internal void OnNodeSelected(INNode node)
        {
            if (NodeSelected != null) NodeSelected(new NNodeEventArgs(node));
        }

        internal void OnNodeDeselected(INNode node)
        {
            if (NodeDeselected != null) NodeDeselected(new NNodeEventArgs(node));
        }

        internal void OnToolEnabled()
        {
            if (ToolEnabled != null) ToolEnabled(this, EventArgs.Empty);
        }

        private const int Margin = 10;

        private NPointF ToScene(Point point)
        {
            return new NPointF((point.X - AutoScrollPosition.X - Margin) / scale, (point.Y - AutoScrollPosition.Y - Margin) / scale);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (document == null)
                return;
            AutoScrollMinSize = new Size((int)(document.Width * scale) + 2 * Margin, (int)(document.Height * scale) + 2 * Margin);
            var graphics = e.Graphics;
            graphics.TranslateTransform(AutoScrollPosition.X + Margin, AutoScrollPosition.Y + Margin);
            graphics.ScaleTransform(scale, scale);
            graphics.SetClip(new RectangleF(0, 0, document.Width, document.Height));
            document.Paint(graphics);
            if (Grid.Visible)
                using (var pen = new Pen(Color.FromArgb(40, Color.Black)))
                {
                    for (var x = 20; x < document.Width; x += 20)
                        graphics.DrawLine(pen, x, 0, x, document.Height);
                    for (var y = 20; y < document.Height; y += 20)
                        graphics.DrawLine(pen, 0, y, document.Width, y);
                }
            using (var pen = new Pen(Color.DodgerBlue) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
                foreach (var node in Selection.Nodes)
                {
                    var shape = node as NShape;
                    if (shape != null)
                        graphics.DrawRectangle(pen, shape.Location.X - 2, shape.Location.Y - 2, shape.Width + 4, shape.Height + 4);
                }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Controller.MouseInfo.ScenePoint = ToScene(e.Location);
            base.OnMouseDown(e);
            var tool = Controller.Tools.ActiveTool;
            if (tool != null && tool.CanActivate())
                tool.ProcessMouseDown(e);
            if (document != null)
                document.OnMouseDown(new NNodeMouseEventArgs(document, (INNode)document.HitTest(Controller.MouseInfo.ScenePoint) ?? document, e.Button, Controller.MouseInfo.ScenePoint));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            Controller.MouseInfo.ScenePoint = ToScene(e.Location);
            base.OnMouseMove(e);
            var tool = Controller.Tools.ActiveTool;
            if (tool != null)
                tool.ProcessMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            Controller.MouseInfo.ScenePoint = ToScene(e.Location);
            base.OnMouseUp(e);
            var tool = Controller.Tools.ActiveTool;
            if (tool != null)
                tool.ProcessMouseUp(e);
        }
    }

    /// <summary>Renders a document to a bitmap of the document's size.</summary>
    public class NImageExporter
    {
        private readonly NDrawingDocument document;

        public NImageExporter(NDrawingDocument document)
        {
            this.document = document;
        }

        public Bitmap RenderToBitmap()
        {
            var bitmap = new Bitmap((int)Math.Ceiling(document.Width), (int)Math.Ceiling(document.Height));
            using (var graphics = Graphics.FromImage(bitmap))
                document.Paint(graphics);
            return bitmap;
        }
    }
}
