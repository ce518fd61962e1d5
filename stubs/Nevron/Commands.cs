// Stand-in for Nevron Diagram (Nevron.Diagram.WinForm.Commands, Nevron.UI.WinForm.Controls): the diagram commands with their
// standard ids, the commander that holds them, and the command bars manager that shows them as a menu and tool strips.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Nevron.Diagram;
using Nevron.Diagram.WinForm;
using Nevron.Dom;
using Nevron.GraphicsCore;
using Nevron.UI.WinForm.Controls;

namespace Nevron.UI.WinForm.Controls
{
    public enum ShowArrowStyle
    {
        Never,
        WhenChecked,
        Always
    }

    public enum DropDownBehavior
    {
        None,
        ResetCheckedProperty
    }

    public enum ColorScheme
    {
        Standard
    }

    public class NImageInfo
    {
        public Image Image { get; set; }
    }

    public class NCommandProperties
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
        public string TooltipText { get; set; }
        public Shortcut Shortcut { get; set; }
        public NImageInfo ImageInfo { get; } = new NImageInfo();
        public ShowArrowStyle ShowArrowStyle { get; set; }
        public DropDownBehavior DropDownBehavior { get; set; }
    }

    /// <summary>An entry of a menu or tool bar; a menu holds child commands.</summary>
    public class NCommand
    {
        public NCommandProperties Properties { get; } = new NCommandProperties();
        public NCommandCollection Commands { get; } = new NCommandCollection();
    }

    public class NCommandCollection : List<NCommand>
    {
        public NCommand GetCommandById(int id)
        {
            return Find(c => c.Properties.ID == id);
        }
    }

    public class NToolbar
    {
        public string Text { get; set; }
        public NCommandCollection Commands { get; } = new NCommandCollection();
    }

    public class NDockingToolbar : NToolbar
    {
        public int RowIndex { get; set; }
        public bool AllowHide { get; set; }
        public bool HasPendantCommand { get; set; }
        public bool AllowDrop { get; set; }
        public bool CanDock { get; set; }
        public bool CanFloat { get; set; }
        public bool Moveable { get; set; }
    }

    public class NPalette
    {
        public ColorScheme Scheme { get; set; }
    }
}

namespace Nevron.Diagram.WinForm.Commands
{
    public class NUndoCommandContext : NCommand
    {
        public int RangeID { get; set; }
        public string TooltipText { get; set; }
    }

    public class NRedoCommandContext : NUndoCommandContext
    {
    }

    /// <summary>The ranges the commands are grouped in.</summary>
    public enum DiagramCategory
    {
        File,
        Edit,
        View,
        ToolsCreation,
        Action,
        Format,
        Help
    }

    /// <summary>A command of the commander: text, id, state, and the work it does on the commander's view.</summary>
    public class NDiagramCommand
    {
        private string text;
        private string tooltipText;

        public NDiagramCommand()
            : this(0, -1, null, null)
        {
        }

        public NDiagramCommand(int rangeId, int id, string text, string tooltipText)
        {
            RangeId = rangeId;
            Id = id;
            this.text = text;
            this.tooltipText = tooltipText;
        }

        public int RangeId { get; protected set; }
        public int Id { get; protected set; }
        public Shortcut Shortcut { get; set; }
        public NDiagramCommander Commander { get; internal set; }

        public virtual string Text
        {
            get { return text ?? GetType().Name.Replace("Command", string.Empty).TrimStart('N'); }
            set { text = value; }
        }

        public virtual string TooltipText
        {
            get { return tooltipText ?? Text; }
            set { tooltipText = value; }
        }

        public virtual bool Enabled
        {
            get { return View != null && View.Document != null; }
        }

        public virtual bool Checked
        {
            get { return false; }
        }

        protected NDrawingView View
        {
            get { return Commander == null ? null : Commander.View; }
        }

        protected List<NShape> SelectedShapes
        {
            get { return View == null ? new List<NShape>() : View.Selection.Nodes.OfType<NShape>().ToList(); }
        }

        /// <summary>
        /// The base Execute does nothing, so every command that does not override it does nothing
        /// when run in this stub. That includes Open, Save, the exports, Map Import, Snap to Grid,
        /// About and the unsupported ids. In Nevron these commands carry out their action.
        /// </summary>
        public virtual void Execute()
        {
        }

        /// <summary>
        /// No command supplies an image here, so every menu and tool bar item built from the
        /// commander shows text only. Nevron's commands come with icons.
        /// </summary>
        public virtual bool GetImageInfo(out NCustomImageList images, out int imageIndex)
        {
            images = null;
            imageIndex = -1;
            return false;
        }

        public virtual object CreateUICommand()
        {
            var command = new NCommand();
            command.Properties.ID = Id;
            command.Properties.Text = Text;
            command.Properties.TooltipText = TooltipText;
            return command;
        }
    }

    public class NDiagramCheckButtonCommand : NDiagramCommand
    {
        public NDiagramCheckButtonCommand(int rangeId, int id)
            : base(rangeId, id, null, null)
        {
        }

        public NDiagramCheckButtonCommand(int rangeId, int id, string text, string tooltipText)
            : base(rangeId, id, text, tooltipText)
        {
        }
    }

    public class NNewDrawingCommand : NDiagramCommand
    {
        public NNewDrawingCommand() : base(0, 0, "New", null) { }

        public override void Execute()
        {
            View.ChangeDocument(new NDrawingDocument());
        }
    }

    public class NOpenDrawingCommand : NDiagramCommand
    {
        public NOpenDrawingCommand() : base(0, 1, "Open", null) { }
    }

    public class NSaveDrawingCommand : NDiagramCommand
    {
        public NSaveDrawingCommand() : base(0, 2, "Save", null) { }
    }

    public class NImageExportCommand : NDiagramCommand
    {
        public NImageExportCommand() : base(0, 6, "Export", null) { }
    }

    public class NFlashExportCommand : NDiagramCommand
    {
        public NFlashExportCommand() : base(0, 9, "Flash Export", null) { }
    }

    public class NSilverlightExportCommand : NDiagramCommand
    {
        public NSilverlightExportCommand() : base(0, 10, "Silverlight Export", null) { }
    }

    public class NMapImportCommand : NDiagramCommand
    {
        public NMapImportCommand() : base(0, 12, "Map Import", null) { }
    }

    public class NExitCommand : NDiagramCommand
    {
        public NExitCommand() : base(0, 14, "Exit", null) { }

        public override bool Enabled
        {
            get { return true; }
        }

        public override void Execute()
        {
            var form = View == null ? null : View.FindForm();
            if (form != null)
                form.Close();
        }
    }

    public class NSelectAllCommand : NDiagramCommand
    {
        public NSelectAllCommand() : base(1, 15, "Select All", null) { }

        public override void Execute()
        {
            View.Selection.DeselectAll();
            foreach (var node in View.Document.ActiveLayer.Children(null).OfType<NShape>())
                View.Selection.AddNode(node);
        }
    }

    public class NCopyCommand : NDiagramCommand
    {
        internal static List<NShape> Clipboard = new List<NShape>();

        public NCopyCommand() : base(1, 19, "Copy", null) { }

        public override bool Enabled
        {
            get { return base.Enabled && View.Selection.NodesCount > 0; }
        }

        public override void Execute()
        {
            Clipboard = SelectedShapes.Where(s => s.Abilities.Copy).Select(s => (NShape)s.Clone()).ToList();
        }
    }

    public class NPasteCommand : NDiagramCommand
    {
        public NPasteCommand() : base(1, 20, "Paste", null) { }

        public override bool Enabled
        {
            get { return base.Enabled && NCopyCommand.Clipboard.Count > 0; }
        }

        public override void Execute()
        {
            foreach (var shape in NCopyCommand.Clipboard)
            {
                var copy = (NShape)shape.Clone();
                copy.Location = new NPointF(shape.Location.X + 10, shape.Location.Y + 10);
                View.Document.ActiveLayer.AddChild(copy);
            }
        }
    }

    public class NDeleteCommand : NDiagramCommand
    {
        public NDeleteCommand() : base(1, 21, "Delete", null) { }

        public override bool Enabled
        {
            get { return base.Enabled && View.Selection.NodesCount > 0; }
        }

        public override void Execute()
        {
            var shapes = SelectedShapes;
            View.Selection.DeselectAll();
            shapes.ForEach(s => View.Document.ActiveLayer.RemoveChild(s));
        }
    }

    /// <summary>Undo and redo: the stand-in keeps no history, so they stay disabled.</summary>
    public class NUndoCommand : NDiagramCommand
    {
        public NUndoCommand() : base(1, 22, "Undo", null) { }

        public override bool Enabled
        {
            get { return false; }
        }
    }

    public class NRedoCommand : NDiagramCommand
    {
        public NRedoCommand() : base(1, 23, "Redo", null) { }

        public override bool Enabled
        {
            get { return false; }
        }
    }

    public class NToggleGridCommand : NDiagramCommand
    {
        public NToggleGridCommand() : base(2, 24, "Grid", null) { }

        public override bool Checked
        {
            get { return View != null && View.Grid.Visible; }
        }

        public override void Execute()
        {
            View.Grid.Visible = !View.Grid.Visible;
            View.Invalidate();
        }
    }

    public class NToggleSnapToGridCommand : NDiagramCommand
    {
        public NToggleSnapToGridCommand() : base(2, 34, "Snap to Grid", null) { }
    }

    public class NZoomInCommand : NDiagramCommand
    {
        public NZoomInCommand() : base(2, 51, "Zoom In", null) { }

        public override void Execute()
        {
            View.ScaleX *= 1.25f;
        }
    }

    public class NZoomOutCommand : NDiagramCommand
    {
        public NZoomOutCommand() : base(2, 52, "Zoom Out", null) { }

        public override void Execute()
        {
            View.ScaleX /= 1.25f;
        }
    }

    public class NZoomPercentCommand : NDiagramCommand
    {
        public NZoomPercentCommand() : base(2, 53, "Zoom", null) { }

        /// <summary>The zoom levels offered, such as "150%".</summary>
        public string[] Options { get; set; }
    }

    public class NEnableToolCommand : NDiagramCheckButtonCommand
    {
        private readonly string toolName;

        public NEnableToolCommand(int id, string toolName)
            : base(3, id, toolName, toolName)
        {
            this.toolName = toolName;
        }

        public override bool Checked
        {
            get { return View != null && View.Controller.Tools.IsToolEnabled(toolName); }
        }

        public override void Execute()
        {
            View.Controller.Tools.SingleEnableTool(toolName);
        }
    }

    public class NEnableCreateRectangleToolCommand : NEnableToolCommand
    {
        public NEnableCreateRectangleToolCommand() : base(78, NDWFR.ToolCreateRectangle) { }
    }

    public class NEnableCreateEllipseToolCommand : NEnableToolCommand
    {
        public NEnableCreateEllipseToolCommand() : base(79, NDWFR.ToolCreateEllipse) { }
    }

    public class NEnableCreateLineToolCommand : NEnableToolCommand
    {
        public NEnableCreateLineToolCommand() : base(80, NDWFR.ToolCreateLine) { }
    }

    public class NEnableCreateEllipticalArcToolCommand : NEnableToolCommand
    {
        public NEnableCreateEllipticalArcToolCommand() : base(81, NDWFR.ToolCreateEllipticalArc) { }
    }

    public class NEnableCreatePolylineToolCommand : NEnableToolCommand
    {
        public NEnableCreatePolylineToolCommand() : base(83, NDWFR.ToolCreatePolyline) { }
    }

    public class NEnableCreatePolygonToolCommand : NEnableToolCommand
    {
        public NEnableCreatePolygonToolCommand() : base(84, NDWFR.ToolCreatePolygon) { }
    }

    public class NEnableCreateTextToolCommand : NEnableToolCommand
    {
        public NEnableCreateTextToolCommand() : base(88, NDWFR.ToolCreateText) { }
    }

    /// <summary>Aligns the selected shapes to the first selected one.</summary>
    public abstract class NAlignCommand : NDiagramCommand
    {
        protected NAlignCommand(int id, string text) : base(4, id, text, null) { }

        public override bool Enabled
        {
            get { return base.Enabled && View.Selection.NodesCount > 1; }
        }

        protected abstract NPointF Align(NShape shape, NShape anchor);

        public override void Execute()
        {
            var shapes = SelectedShapes;
            if (shapes.Count < 2)
                return;
            foreach (var shape in shapes.Skip(1))
                shape.Location = Align(shape, shapes[0]);
        }
    }

    public class NAlignLeftsCommand : NAlignCommand
    {
        public NAlignLeftsCommand() : base(107, "Align Lefts") { }
        protected override NPointF Align(NShape s, NShape a) { return new NPointF(a.Location.X, s.Location.Y); }
    }

    public class NAlignCentersCommand : NAlignCommand
    {
        public NAlignCentersCommand() : base(108, "Align Centers") { }
        protected override NPointF Align(NShape s, NShape a) { return new NPointF(a.Location.X + (a.Width - s.Width) / 2, s.Location.Y); }
    }

    public class NAlignRightsCommand : NAlignCommand
    {
        public NAlignRightsCommand() : base(109, "Align Rights") { }
        protected override NPointF Align(NShape s, NShape a) { return new NPointF(a.Location.X + a.Width - s.Width, s.Location.Y); }
    }

    public class NAlignTopsCommand : NAlignCommand
    {
        public NAlignTopsCommand() : base(110, "Align Tops") { }
        protected override NPointF Align(NShape s, NShape a) { return new NPointF(s.Location.X, a.Location.Y); }
    }

    public class NAlignMiddlesCommand : NAlignCommand
    {
        public NAlignMiddlesCommand() : base(111, "Align Middles") { }
        protected override NPointF Align(NShape s, NShape a) { return new NPointF(s.Location.X, a.Location.Y + (a.Height - s.Height) / 2); }
    }

    public class NAlignBottomsCommand : NAlignCommand
    {
        public NAlignBottomsCommand() : base(112, "Align Bottoms") { }
        protected override NPointF Align(NShape s, NShape a) { return new NPointF(s.Location.X, a.Location.Y + a.Height - s.Height); }
    }

    /// <summary>Commands that change each selected shape.</summary>
    public class NShapeCommand : NDiagramCommand
    {
        private readonly Action<NShape> action;

        public NShapeCommand(int id, string text, Action<NShape> action)
            : base(5, id, text, null)
        {
            this.action = action;
        }

        public override bool Enabled
        {
            get { return base.Enabled && View.Selection.NodesCount > 0; }
        }

        public override void Execute()
        {
            SelectedShapes.ForEach(action);
            View.Invalidate();
        }
    }

    public class NFlipHorizontalCommand : NShapeCommand
    {
        public NFlipHorizontalCommand() : base(127, "Flip Horizontally", s => s.FlipX(CoordinateSystem.Scene, s.Location)) { }
    }

    public class NFlipVerticalCommand : NShapeCommand
    {
        public NFlipVerticalCommand() : base(128, "Flip Vertically", s => s.FlipY(CoordinateSystem.Scene, s.Location)) { }
    }

    /// <summary>Quarter turns: the stand-in's figures are axis-aligned, so a turn swaps width and height.</summary>
    public class NRotateLeftCommand : NShapeCommand
    {
        public NRotateLeftCommand() : base(129, "Rotate Left", Turn) { }

        internal static void Turn(NShape s)
        {
            if (!s.Abilities.Rotate)
                return;
            var width = s.Width;
            s.Width = s.Height;
            s.Height = width;
        }
    }

    public class NRotateRightCommand : NShapeCommand
    {
        public NRotateRightCommand() : base(130, "Rotate Right", NRotateLeftCommand.Turn) { }
    }

    public class NBringToFrontCommand : NShapeCommand
    {
        public NBringToFrontCommand() : base(131, "Bring to Front", s => s.BringToFront()) { }
    }

    public class NSendToBackCommand : NShapeCommand
    {
        public NSendToBackCommand() : base(132, "Send to Back", s => s.SendToBack()) { }
    }

    public class NBringForwardCommand : NShapeCommand
    {
        public NBringForwardCommand() : base(133, "Bring Forward", s => { if (s.CanBringForward()) s.ZOrder = s.ZOrder + 1; }) { }
    }

    public class NSendBackwardCommand : NShapeCommand
    {
        public NSendBackwardCommand() : base(134, "Send Backward", s => { if (s.CanSendBackward()) s.ZOrder = Math.Max(0, s.ZOrder - 1); }) { }
    }

    public class NGroupCommand : NDiagramCommand
    {
        public NGroupCommand() : base(5, 135, "Group", null) { }

        public override bool Enabled
        {
            get { return base.Enabled && View.Selection.NodesCount > 1; }
        }

        public override void Execute()
        {
            var shapes = SelectedShapes;
            View.Selection.DeselectAll();
            var group = new NGroup();
            foreach (var shape in shapes)
            {
                View.Document.ActiveLayer.RemoveChild(shape);
                group.Shapes.AddChild(shape);
            }
            group.UpdateModelBounds();
            View.Document.ActiveLayer.AddChild(group);
        }
    }

    public class NUngroupCommand : NDiagramCommand
    {
        public NUngroupCommand() : base(5, 136, "Ungroup", null) { }

        public override bool Enabled
        {
            get { return base.Enabled && SelectedShapes.OfType<NGroup>().Any(); }
        }

        public override void Execute()
        {
            var groups = SelectedShapes.OfType<NGroup>().ToList();
            View.Selection.DeselectAll();
            foreach (var group in groups)
            {
                View.Document.ActiveLayer.RemoveChild(group);
                foreach (var shape in group.Shapes.Children(null).ToList())
                {
                    group.Shapes.RemoveChild(shape);
                    View.Document.ActiveLayer.AddChild(shape);
                }
            }
        }
    }

    public class NNudgeCommand : NShapeCommand
    {
        public NNudgeCommand(int id, string text, float dx, float dy)
            : base(id, text, s => s.Location = new NPointF(s.Location.X + dx, s.Location.Y + dy))
        {
        }
    }

    public class NMakeSameSizeCommand : NDiagramCommand
    {
        private readonly bool width, height;

        public NMakeSameSizeCommand(int id, string text, bool width, bool height)
            : base(5, id, text, null)
        {
            this.width = width;
            this.height = height;
        }

        public override bool Enabled
        {
            get { return base.Enabled && View.Selection.NodesCount > 1; }
        }

        public override void Execute()
        {
            var shapes = SelectedShapes;
            foreach (var shape in shapes.Skip(1))
            {
                if (width) shape.Width = shapes[0].Width;
                if (height) shape.Height = shapes[0].Height;
            }
        }
    }

    public class NAboutCommand : NDiagramCommand
    {
        public NAboutCommand() : base(6, 161, "About", null) { }
    }

    public class NDiagramCommandCollection : List<NDiagramCommand>
    {
        private readonly NDiagramCommander commander;

        internal NDiagramCommandCollection(NDiagramCommander commander)
        {
            this.commander = commander;
        }

        public NDiagramCommand GetCommandFromId(int id)
        {
            return Find(c => c.Id == id);
        }

        public new void Add(NDiagramCommand command)
        {
            command.Commander = commander;
            base.Add(command);
        }

        public new void Insert(int index, NDiagramCommand command)
        {
            command.Commander = commander;
            base.Insert(index, command);
        }
    }

    /// <summary>Holds the commands and the view they work on.</summary>
    public class NDiagramCommander
    {
        public NDiagramCommander()
        {
            Commands = new NDiagramCommandCollection(this);
            foreach (var command in new NDiagramCommand[]
                     {
                         new NNewDrawingCommand(), new NOpenDrawingCommand(), new NSaveDrawingCommand(), new NImageExportCommand(),
                         new NFlashExportCommand(), new NSilverlightExportCommand(), new NMapImportCommand(), new NExitCommand(),
                         new NSelectAllCommand(), new NCopyCommand(), new NPasteCommand(), new NDeleteCommand(), new NUndoCommand(),
                         new NRedoCommand(), new NToggleGridCommand(), new NToggleSnapToGridCommand(), new NZoomInCommand(),
                         new NZoomOutCommand(), new NZoomPercentCommand(), new NEnableToolCommand(77, NDWFR.ToolPointer),
                         new NEnableCreateRectangleToolCommand(), new NEnableCreateEllipseToolCommand(), new NEnableCreateLineToolCommand(),
                         new NEnableCreateEllipticalArcToolCommand(), new NEnableCreatePolylineToolCommand(),
                         new NEnableCreatePolygonToolCommand(), new NEnableCreateTextToolCommand(), new NAlignLeftsCommand(),
                         new NAlignCentersCommand(), new NAlignRightsCommand(), new NAlignTopsCommand(), new NAlignMiddlesCommand(),
                         new NAlignBottomsCommand(), new NMakeSameSizeCommand(113, "Make Same Width", true, false),
                         new NMakeSameSizeCommand(114, "Make Same Height", false, true), new NMakeSameSizeCommand(115, "Make Same Size", true, true),
                         new NFlipHorizontalCommand(), new NFlipVerticalCommand(), new NRotateLeftCommand(), new NRotateRightCommand(),
                         new NBringToFrontCommand(), new NSendToBackCommand(), new NBringForwardCommand(), new NSendBackwardCommand(),
                         new NGroupCommand(), new NUngroupCommand(), new NNudgeCommand(139, "Nudge Left", -1, 0),
                         new NNudgeCommand(140, "Nudge Right", 1, 0), new NNudgeCommand(141, "Nudge Up", 0, -1),
                         new NNudgeCommand(142, "Nudge Down", 0, 1), new NAboutCommand()
                     })
                Commands.Add(command);
            // the standard commands the stand-in does not carry out (other exports, layouts, views): present, never enabled
            foreach (var id in new[] { 3, 4, 5, 7, 8, 11, 16, 17, 18, 25, 26, 27, 28, 29, 30, 31, 32, 33, 35, 36, 37, 38, 45, 54, 68, 71, 72, 73, 74, 75, 76, 82, 85, 86, 87, 89, 90, 103, 104, 105, 106, 116, 117, 118, 119, 120, 121, 122, 123, 124, 125, 126, 137, 138 })
                Commands.Add(new NUnsupportedCommand(id));
        }

        public NDrawingView View { get; set; }
        public NDiagramCommandCollection Commands { get; private set; }
    }

    public class NUnsupportedCommand : NDiagramCommand
    {
        public NUnsupportedCommand(int id) : base(9, id, "Command " + id, null) { }

        public override bool Enabled
        {
            get { return false; }
        }
    }

    /// <summary>Builds the menu bar and the tool bars from the commander's commands.</summary>
    [Serializable]
    public class NDiagramToolbarsBuilder
    {
        [NonSerialized]
        private NDiagramCommander commander;

        public NDiagramCommander Commander
        {
            get { return commander; }
            set { commander = value; }
        }

        protected NCommand CreateCommand(int id, bool beginGroup)
        {
            var command = Commander == null ? null : Commander.Commands.GetCommandFromId(id);
            var ui = command == null ? new NCommand() : (NCommand)command.CreateUICommand();
            ui.Properties.ID = id;
            return ui;
        }

        private NCommand Menu(string text, params int[] ids)
        {
            var menu = new NCommand();
            menu.Properties.ID = -1;
            menu.Properties.Text = text;
            foreach (var id in ids)
                menu.Commands.Add(CreateCommand(id, false));
            return menu;
        }

        /// <summary>
        /// The docking options that NDockingToolbar carries (RowIndex, CanDock, CanFloat, Moveable,
        /// AllowHide) are never read. Render turns every tool bar into a fixed ToolStrip stacked at
        /// the top, unlike Nevron's command bars, which can be docked, moved and floated.
        /// </summary>
        private NDockingToolbar Toolbar(string text, params int[] ids)
        {
            var toolbar = new NDockingToolbar { Text = text };
            foreach (var id in ids)
                toolbar.Commands.Add(CreateCommand(id, false));
            return toolbar;
        }

        public virtual NDockingToolbar[] BuildToolbars()
        {
            var menu = new NDockingToolbar { Text = "Menu" };
            menu.Commands.Add(Menu("View", 24, 34, 51, 52));
            menu.Commands.Add(Menu("File", 0, 1, 2, 6, 9, 10, 12, 14));
            menu.Commands.Add(Menu("Edit", 22, 23, 19, 20, 21, 15));
            menu.Commands.Add(Menu("Auto Reset Scope"));
            menu.Commands.Add(Menu("Palette"));
            menu.Commands.Add(Menu("Duplicate"));
            menu.Commands.Add(Menu("Select All"));
            menu.Commands.Add(Menu("Delete All"));
            menu.Commands.Add(Menu("Tools", 77, 88, 78, 79, 80, 81, 83, 84));
            menu.Commands.Add(Menu("Help", 161));
            return new[]
                   {
                       menu,
                       Toolbar("Standard", 0, 1, 2, 6, 9, 10, 12, 161, 19, 20, 21, 22, 23),
                       Toolbar("Tools", 77, 88, 78, 79, 80, 81, 83, 84),
                       Toolbar("Palette"),
                       Toolbar("Action", 107, 108, 109, 110, 111, 112, 113, 114, 115),
                       Toolbar("Format", 127, 128, 129, 130, 131, 132, 133, 134, 135, 136),
                       Toolbar("View", 51, 52, 53, 24, 34),
                       Toolbar("Layout")
                   };
        }
    }

    /// <summary>Shows the tool bars (the first one as the menu bar) in its parent control and runs the commands they name.</summary>
    public class NDiagramCommandBarsManager : Component, ISupportInitialize
    {
        private readonly Panel dock = new Panel { Dock = DockStyle.Top, AutoSize = true };
        private NDrawingView view;

        public NDiagramCommandBarsManager()
        {
            Commander = new NDiagramCommander();
            ToolbarsBuilder = new NDiagramToolbarsBuilder();
            Toolbars = new List<NDockingToolbar>();
            Palette = new NPalette();
        }

        public NDiagramCommander Commander { get; private set; }
        public NDiagramToolbarsBuilder ToolbarsBuilder { get; set; }
        public List<NDockingToolbar> Toolbars { get; private set; }
        /// <summary>
        /// ContextMenuBuilder, LibraryBrowser, PanAndZoomControl, PropertyBrowser and StatusBar are
        /// only stored in this stub. In Nevron, setting them connects the manager to those
        /// controls.
        /// </summary>
        public object ContextMenuBuilder { get; set; }
        public bool AllowCustomize { get; set; }
        /// <summary>
        /// AutoRefresh and RefreshInterval are ignored in this stub. Item states are refreshed only
        /// for the entries of a drop-down as it opens, and tool bar buttons never change state
        /// after they are built. Run still checks Enabled, so clicking a disabled command does
        /// nothing.
        /// </summary>
        public bool AutoRefresh { get; set; }
        public object LibraryBrowser { get; set; }
        public NPalette Palette { get; private set; }
        public object PanAndZoomControl { get; set; }
        public object PropertyBrowser { get; set; }
        public int RefreshInterval { get; set; }
        public object StatusBar { get; set; }

        public Control ParentControl { get; set; }

        public NDrawingView View
        {
            get { return view; }
            set
            {
                view = value;
                Commander.View = value;
            }
        }

        /// <summary>
        /// BeginInit does nothing here. EndInit builds the bars once, and only if Toolbars is still
        /// empty, so bars assigned before EndInit are rendered as given.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
            if (Toolbars.Count == 0)
                Recreate();
            Render();
        }

        public void Recreate()
        {
            ToolbarsBuilder.Commander = Commander;
            Toolbars = new List<NDockingToolbar>(ToolbarsBuilder.BuildToolbars());
        }

        public Control GetDock(DockStyle style)
        {
            Render();
            return dock;
        }

        /// <summary>
        /// Render rebuilds every strip from scratch on each call. GetDock calls it too, so asking
        /// for the dock discards the earlier strip items. The first tool bar becomes a MenuStrip
        /// and the rest become ToolStrips.
        /// </summary>
        private void Render()
        {
            if (ParentControl == null)
                return;
            dock.SuspendLayout();
            dock.Controls.Clear();
            // The strips are added in reverse order because each docks to the top. The last one
            // added ends up topmost, so the menu bar at index 0 shows above the tool bars.
            for (var i = Toolbars.Count - 1; i >= 0; i--)
            {
                var strip = i == 0 ? new MenuStrip() : new ToolStrip();
                strip.Dock = DockStyle.Top;
                foreach (var command in Toolbars[i].Commands)
                    strip.Items.Add(CreateItem(command, i == 0));
                dock.Controls.Add(strip);
            }
            if (!ParentControl.Controls.Contains(dock))
                ParentControl.Controls.Add(dock);
            dock.ResumeLayout();
            dock.Height = dock.Controls.Cast<Control>().Sum(c => c.PreferredSize.Height);
        }

        private ToolStripItem CreateItem(NCommand command, bool inMenu)
        {
            var text = command.Properties.Text ?? string.Empty;
            // Inside a menu, every command becomes a menu item. On a tool bar, a command becomes a
            // button unless it has children, in which case it becomes a menu item that drops down.
            var item = inMenu || command.Commands.Count > 0 ? (ToolStripItem)new ToolStripMenuItem(text) : new ToolStripButton(text);
            item.ToolTipText = command.Properties.TooltipText;
            var menu = item as ToolStripMenuItem;
            if (menu != null && command.Commands.Count > 0)
            {
                foreach (var child in command.Commands)
                    menu.DropDownItems.Add(CreateItem(child, true));
                menu.DropDownOpening += (s, e) =>
                {
                    foreach (ToolStripItem sub in menu.DropDownItems)
                        UpdateState(sub);
                };
            }
            else
            {
                // Only leaf items get the command id as their Tag. UpdateState skips any item
                // without an int Tag, so submenu headers are never enabled or disabled.
                item.Tag = command.Properties.ID;
                item.Click += (s, e) => Run(command.Properties.ID);
            }
            return item;
        }

        private void UpdateState(ToolStripItem item)
        {
            if (!(item.Tag is int))
                return;
            var command = Commander.Commands.GetCommandFromId((int)item.Tag);
            item.Enabled = command != null && command.Enabled;
            if (item is ToolStripMenuItem)
                ((ToolStripMenuItem)item).Checked = command != null && command.Checked;
        }

        private void Run(int id)
        {
            var command = Commander.Commands.GetCommandFromId(id);
            if (command != null && command.Enabled)
                command.Execute();
        }
    }
}
