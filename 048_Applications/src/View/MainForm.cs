using Jalvirio.Diagramer.Application.Diagram;
using Jalvirio.Diagramer.Application.Diagram.Commands;
using Jalvirio.Diagramer.Application.Diagram.Tools;
using Jalvirio.Diagramer.Application.Nodes;
using Jalvirio.Diagramer.Application.View.Targets;
using Jalvirio.Diagramer.Common;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Resources;
using Nevron.Diagram;
using Nevron.Diagram.WinForm;
using Nevron.Diagram.WinForm.Commands;
using Nevron.Dom;
using Nevron.UI.WinForm.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using IController = Jalvirio.Diagramer.Interfaces.IController;

namespace Jalvirio.Diagramer.Application.View {
    /// <summary>
    /// Implements IView as the application's one window. The designer-built nDrawingDocument is
    /// only a starting document; whichever document is currently shown is tracked separately in
    /// activeDocument.
    /// </summary>
    public class MainForm : Form, IView {
        /// <summary>
        /// Signature used with BeginInvoke in OnNodePropertyChanged to run a model property change
        /// again on the UI thread.
        /// </summary>
        private delegate void OnNodePropertyChangedSafelyDelegate(object sender, NodePropertyChangeArgs e);
        /// <summary>
        /// The document currently shown and wired to this form's handlers. It is null until
        /// InitializeDocumentUI accepts a document, and the grid, tool and command updates all read
        /// it.
        /// </summary>
        private DrawingDocument activeDocument;
        /// <summary>
        /// Menu that OnViewMouseDown attaches for right-clicks on empty drawing space;
        /// InitializeDocumentContextMenuUI builds a new one each time a document is initialized.
        /// </summary>
        private ContextMenu documentContextMenu;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel topPanel;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.PropertyGrid propertyGrid;
        private NodeTreeView nodeTreeView;
        private Nevron.Diagram.WinForm.Commands.NDiagramCommandBarsManager nDiagramCommandBarsManager;
        /// <summary>
        /// Document created by the designer and first shown by the view. InitializeDiagramUI falls
        /// back to it when the last saved document is not opened, and TargetNodeTool is constructed
        /// with it before any other document exists.
        /// </summary>
        private DrawingDocument nDrawingDocument;
        private DrawingView nDrawingView;

        /// <summary>
        /// Each replacement command built in InitializeToolbarUI is constructed with this view.
        /// </summary>
        public DrawingView View => nDrawingView;

        /// <summary>
        /// The license is registered before InitializeComponent constructs the Nevron view,
        /// document and command bar manager. Nothing here reads Controller; the code that does runs
        /// from the Load handler, so Controller can be assigned after construction.
        /// </summary>
        public MainForm() {
            ActivateLicense();
            InitializeComponent();
        }

        /// <summary>
        /// Static, so it touches only the shared license manager instance and no form state;
        /// LockLicense is set right after the license is registered.
        /// </summary>
        private static void ActivateLicense(){
            NLicense license = new NLicense("YOUR-NEVRON-LICENSE-KEY");
            NLicenseManager.Instance.SetLicense(license);
            NLicenseManager.Instance.LockLicense = true;
        }
        /// <summary>
        /// Restores the saved window bounds only when both the stored position and the stored size
        /// pass their checks; otherwise the window is placed and sized from the primary screen's
        /// working area. The local flag records which branch ran and is passed to
        /// InitializeSplitterUI, so rejected window bounds also discard the stored splitter
        /// distances. The diagram UI is built before the tree view handlers and the splitters.
        /// </summary>
        private void InitializeUIControls() {
            bool autoLoadLastDocument = true;
            if (IsStartPositionValid(this.Model.FormLocation.X, this.Model.FormLocation.Y) && IsStartSizeValid()) {
                this.Location = this.Model.FormLocation;
                this.Size = this.Model.FormSize;
            }
            else {
                Point startPoint = GetDefaultStartPosition();
                this.Top = startPoint.Y;
                this.Left = startPoint.X;
                this.Size = GetDefaultStartSize();
                autoLoadLastDocument = false;
            }
            this.Icon = Branding.Brandix.AppIcon;
            InitializeDiagramUI();
            InitializeTreeView();
            InitializeSplitterUI(autoLoadLastDocument);
        }
        /// <summary>
        /// Runs after InitializeUIControls in the Load handler and replaces the Text that
        /// InitializeComponent set.
        /// </summary>
        private void InitializeUITexts() {
            this.Text = Branding.Brandix.ApplicationLongName;
        }
        /// <summary>
        /// Sets both splitters, each inside BeginInit/EndInit. A stored distance is used only when
        /// it is non-negative and useModelPosition is true; otherwise it is recomputed from the
        /// form's size and written back, so the model always holds the distance in use.
        /// </summary>
        private void InitializeSplitterUI(bool useModelPosition) {
            this.splitContainer1.BeginInit();
            // Vertical splitter at 70% of the form width: a 1536 px wide form gives (int)(1536 *
            // 0.7) = 1075.
            if (this.Model.SplitterDistance<0 || !useModelPosition) {
                this.Model.SplitterDistance = (int)(this.Width*0.7);
            }
            this.splitContainer1.SplitterDistance = this.Model.SplitterDistance;
            // Handlers are attached only after the initial distance is set, and from then on they
            // copy user drags back into the model.
            this.splitContainer1.SplitterMoving += OnSplitContainerSplitterMoving;
            this.splitContainer1.SplitterMoved += OnSplitContainerSplitterMoved;
            this.splitContainer1.EndInit();

            this.splitContainer2.BeginInit();
            if (this.Model.SplitterDistance2 < 0 || !useModelPosition) {
                // Horizontal splitter at 40% of the form height: 832 px gives (int)(832 * 0.4) =
                // 332.
                this.Model.SplitterDistance2 = (int)(this.Height * 0.4);
            }
            this.splitContainer2.SplitterDistance = this.Model.SplitterDistance2;
            this.splitContainer2.SplitterMoving += this.OnSplitContainerSplitterMoving;
            this.splitContainer2.SplitterMoved += this.OnSplitContainerSplitterMoved;
            this.splitContainer2.EndInit();
        }
        /// <summary>
        /// Order matters. The view's tools and the toolbar commands must exist before a document is
        /// initialized, because InitializeDocumentUI hands the new document to TargetNodeTool and
        /// to commands it finds by id. The property grid is set up last, once activeDocument has
        /// been decided.
        /// </summary>
        private void InitializeDiagramUI() {
            InitializeViewUI();
            InitializeToolbarUI();
            // LoadDocument returns null on any failure. InitializeDocumentUI ignores null, so
            // activeDocument then stays null and InitializePropertyGrid disables the grid.
            if (this.Model.IsAutoOpenLastDocument && ExistsLastDocument()) {
                var document = LoadDocument(this.Model.LastDocumentPath);
                InitializeDocumentUI(document);
            }
            else {
                // Clears the remembered path only when the file no longer exists, so a path that
                // exists but was not auto-opened is kept.
                this.Model.LastDocumentPath= (!ExistsLastDocument())? string.Empty: this.Model.LastDocumentPath;
                this.InitializeDocumentUI(this.nDrawingDocument);
            }
            InitializePropertyGrid();
        }
        /// <summary>
        /// The grid is disabled while there is no active document and also while Controller.Target
        /// is null. Form1_Shown calls this again after a target has been chosen, so the grid
        /// becomes editable.
        /// </summary>
        private void InitializePropertyGrid() {
            if (activeDocument == null) {
                this.propertyGrid.Enabled = false;
                return;
            }
            this.propertyGrid.Enabled = true;
            this.propertyGrid.PropertySort = PropertySort.Categorized;
            // The grid edits the document's model object held in Tag, not the drawing document
            // itself.
            this.propertyGrid.SelectedObject = activeDocument.Tag;
            this.propertyGrid.Refresh();
            this.propertyGrid.Enabled = Controller.Target != null;
        }
        /// <summary>
        /// Clears every node from the tree before another document is loaded or created;
        /// OnNodeInserted fills it again as the new document's shapes are processed.
        /// </summary>
        private void InitializeNodeTreeView() {
            this.nodeTreeView.RemoveAll(false);
        }
        /// <summary>
        /// Rebuilds the command set between BeginInit and EndInit. Most stock commands are replaced
        /// with one pattern: fetch by id, remember the index, remove it, and insert the
        /// application's command at that index, so menus and toolbars keep the stock order. Each
        /// replacement assumes its id is present, since a missing one leaves IndexOf returning -1
        /// for RemoveAt. After that, the manager is recreated and its toolbars are relabelled,
        /// regrouped, trimmed and locked.
        /// </summary>
        private void InitializeToolbarUI() {
            this.nDiagramCommandBarsManager.BeginInit();
            //Add new commands for the application to the command manager
            NDiagramCommander commander = this.nDiagramCommandBarsManager.Commander;
            //Remove deleted commands
            NDiagramCommand command = commander.Commands.GetCommandFromId(4);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(5);
            commander.Commands.Remove(command);

            command = commander.Commands.GetCommandFromId(7);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(8);
            commander.Commands.Remove(command);
            //Insert new commands
            NAboutCommand commandAbout = (NAboutCommand)commander.Commands.GetCommandFromId(161);
            int commandAboutIndex = commander.Commands.IndexOf(commandAbout);
            commander.Commands.RemoveAt(commandAboutIndex);
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandAboutIndex, new AboutCommand());

            NAlignBottomsCommand commandBottom = (NAlignBottomsCommand)commander.Commands.GetCommandFromId(112);
            int commandBottomIndex = commander.Commands.IndexOf(commandBottom);
            commander.Commands.RemoveAt(commandBottomIndex);
            // All six align replacements subscribe the same OnBeforeAlignCommandsEvent handler,
            // which flags the selected target shapes before they align.
            var alignBottomCommand = new AlignBottomCommand(this.View);
            alignBottomCommand.OnBeforeAlignCommandEvent += this.OnBeforeAlignCommandsEvent;
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandBottomIndex, alignBottomCommand);
            NAlignCentersCommand commandCenter = (NAlignCentersCommand)commander.Commands.GetCommandFromId(108);
            int commandCenterIndex = commander.Commands.IndexOf(commandCenter);
            commander.Commands.RemoveAt(commandCenterIndex);
            var alignCenterCommand = new AlignCenterCommand(this.View);
            alignCenterCommand.OnBeforeAlignCommandEvent += this.OnBeforeAlignCommandsEvent;
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandCenterIndex, alignCenterCommand);
            NAlignLeftsCommand commandLeft = (NAlignLeftsCommand)commander.Commands.GetCommandFromId(107);
            int commandLeftIndex = commander.Commands.IndexOf(commandLeft);
            commander.Commands.RemoveAt(commandLeftIndex);
            var alignLeftCommand = new AlignLeftCommand(this.View);
            alignLeftCommand.OnBeforeAlignCommandEvent += this.OnBeforeAlignCommandsEvent;
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandLeftIndex, alignLeftCommand);
            NAlignMiddlesCommand commandMiddle = (NAlignMiddlesCommand)commander.Commands.GetCommandFromId(111);
            int commandMiddleIndex = commander.Commands.IndexOf(commandMiddle);
            commander.Commands.RemoveAt(commandMiddleIndex);
            var alignMiddleCommand = new AlignMiddleCommand(this.View);
            alignMiddleCommand.OnBeforeAlignCommandEvent += this.OnBeforeAlignCommandsEvent;
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandMiddleIndex, alignMiddleCommand);
            NAlignRightsCommand commandRight = (NAlignRightsCommand)commander.Commands.GetCommandFromId(109);
            int commandRightIndex = commander.Commands.IndexOf(commandRight);
            commander.Commands.RemoveAt(commandRightIndex);
            var alignRightCommand = new AlignRightCommand(this.View);
            alignRightCommand.OnBeforeAlignCommandEvent += this.OnBeforeAlignCommandsEvent;
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandRightIndex, alignRightCommand);
            NAlignTopsCommand commandTop = (NAlignTopsCommand)commander.Commands.GetCommandFromId(110);
            int commandTopIndex = commander.Commands.IndexOf(commandTop);
            commander.Commands.RemoveAt(commandTopIndex);
            var alignTopCommand = new AlignTopCommand(this.View);
            alignTopCommand.OnBeforeAlignCommandEvent += this.OnBeforeAlignCommandsEvent;
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandTopIndex, alignTopCommand);
            NGroupCommand commandGroup = (NGroupCommand)commander.Commands.GetCommandFromId(135);
            int commandGroupIndex = commander.Commands.IndexOf(commandGroup);
            commander.Commands.RemoveAt(commandGroupIndex);
            var groupCommand = new GroupCommand(this.View);
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandGroupIndex, groupCommand);
            NUngroupCommand commandUngroup = (NUngroupCommand)commander.Commands.GetCommandFromId(136);
            int commandUngroupIndex = commander.Commands.IndexOf(commandUngroup);
            commander.Commands.RemoveAt(commandUngroupIndex);
            var ungroupCommand = new UnGroupCommand(this.View);
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandUngroupIndex, ungroupCommand);
            NFlipVerticalCommand commandFlipVertical = (NFlipVerticalCommand)commander.Commands.GetCommandFromId(128);
            int commandFlipVerticalIndex = commander.Commands.IndexOf(commandFlipVertical);
            commander.Commands.RemoveAt(commandFlipVerticalIndex);
            var flipVerticalCommand = new FlipVerticalCommand(this.View);
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandFlipVerticalIndex, flipVerticalCommand);
            NFlipHorizontalCommand commandFlipHorizontal = (NFlipHorizontalCommand)commander.Commands.GetCommandFromId(127);
            int commandFlipHorizontalIndex = commander.Commands.IndexOf(commandFlipHorizontal);
            commander.Commands.RemoveAt(commandFlipHorizontalIndex);
            var flipHorizontalCommand = new FlipHorizontalCommand(this.View);
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandFlipHorizontalIndex, flipHorizontalCommand);
            NRotateLeftCommand commandRotateLeft = (NRotateLeftCommand)commander.Commands.GetCommandFromId(129);
            int commandRotateLeftIndex = commander.Commands.IndexOf(commandRotateLeft);
            commander.Commands.RemoveAt(commandRotateLeftIndex);
            var rotateLeftCommand = new RotateLeftCommand(this.View);
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandRotateLeftIndex, rotateLeftCommand);
            NRotateRightCommand commandRotateRight = (NRotateRightCommand)commander.Commands.GetCommandFromId(130);
            int commandRotateRightIndex = commander.Commands.IndexOf(commandRotateRight);
            commander.Commands.RemoveAt(commandRotateRightIndex);
            var rotateRightCommand = new RotateRightCommand(this.View);
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandRotateRightIndex, rotateRightCommand);
            NBringForwardCommand commandBringForward = (NBringForwardCommand)commander.Commands.GetCommandFromId(133);
            int commandBringForwardIndex = commander.Commands.IndexOf(commandBringForward);
            commander.Commands.RemoveAt(commandBringForwardIndex);
            var bringForwardCommand = new BringForwardCommand(this.View);
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandBringForwardIndex, bringForwardCommand);
            NBringToFrontCommand commandBringFront = (NBringToFrontCommand)commander.Commands.GetCommandFromId(131);
            int commandBringFrontIndex = commander.Commands.IndexOf(commandBringFront);
            commander.Commands.RemoveAt(commandBringFrontIndex);
            var bringToFrontCommand = new BringToFrontCommand(this.View);
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandBringFrontIndex, bringToFrontCommand);
            NSendBackwardCommand commandSendBackward = (NSendBackwardCommand)commander.Commands.GetCommandFromId(134);
            int commandSendBackwardIndex = commander.Commands.IndexOf(commandSendBackward);
            commander.Commands.RemoveAt(commandSendBackwardIndex);
            var sendBackwardCommand = new SendBackwardCommand(this.View);
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandSendBackwardIndex, sendBackwardCommand);
            NSendToBackCommand commandSendBack = (NSendToBackCommand)commander.Commands.GetCommandFromId(132);
            int commandSendBackIndex = commander.Commands.IndexOf(commandSendBack);
            commander.Commands.RemoveAt(commandSendBackIndex);
            var sendToBackCommand = new SendToBackCommand(this.View);
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandSendBackIndex, sendToBackCommand);
            NEnableCreateRectangleToolCommand commandRect = (NEnableCreateRectangleToolCommand)commander.Commands.GetCommandFromId(78);
            int commandRectIndex = commander.Commands.IndexOf(commandRect);
            commander.Commands.RemoveAt(commandRectIndex);
            var rectToolCommand = new EnableCreateRectangleToolCommand(this.View);
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandRectIndex, rectToolCommand);
            NEnableCreateEllipseToolCommand commandEllipse = (NEnableCreateEllipseToolCommand)commander.Commands.GetCommandFromId(79);
            int commandEllipseIndex = commander.Commands.IndexOf(commandEllipse);
            commander.Commands.RemoveAt(commandEllipseIndex);
            var ellipseToolCommand = new EnableCreateEllipseToolCommand(this.View);
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandEllipseIndex, ellipseToolCommand);
            NEnableCreateLineToolCommand commandLine = (NEnableCreateLineToolCommand)commander.Commands.GetCommandFromId(80);
            int commandLineIndex = commander.Commands.IndexOf(commandLine);
            commander.Commands.RemoveAt(commandLineIndex);
            var lineToolCommand = new EnableCreateLineToolCommand(this.View);
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandLineIndex, lineToolCommand);
            NEnableCreateEllipticalArcToolCommand commandArc = (NEnableCreateEllipticalArcToolCommand)commander.Commands.GetCommandFromId(81);
            int commandArcIndex = commander.Commands.IndexOf(commandArc);
            commander.Commands.RemoveAt(commandArcIndex);
            var arcToolCommand = new EnableCreateEllipticalArcToolCommand(this.View);
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandArcIndex, arcToolCommand);
            NEnableCreatePolylineToolCommand commandPolyline = (NEnableCreatePolylineToolCommand)commander.Commands.GetCommandFromId(83);
            int commandPolylineIndex = commander.Commands.IndexOf(commandPolyline);
            commander.Commands.RemoveAt(commandPolylineIndex);
            var polylineToolCommand = new EnableCreatePolylineToolCommand(this.View);
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandPolylineIndex, polylineToolCommand);
            NEnableCreatePolygonToolCommand commandPolygon = (NEnableCreatePolygonToolCommand)commander.Commands.GetCommandFromId(84);
            int commandPolygonIndex = commander.Commands.IndexOf(commandPolygon);
            commander.Commands.RemoveAt(commandPolygonIndex);
            var createPolygonCommand = new EnableCreatePolygonToolCommand(this.View);
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandPolygonIndex, createPolygonCommand);
            NEnableCreateTextToolCommand commandText = (NEnableCreateTextToolCommand)commander.Commands.GetCommandFromId(88);
            int commandTextIndex = commander.Commands.IndexOf(commandText);
            commander.Commands.RemoveAt(commandTextIndex);
            var createTextCommand = new EnableCreateTextToolCommand(this.View);
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandTextIndex, createTextCommand);
            NZoomInCommand commandZoomIn = (NZoomInCommand)commander.Commands.GetCommandFromId(51);
            int commandZoomInIndex = commander.Commands.IndexOf(commandZoomIn);
            commander.Commands.RemoveAt(commandZoomInIndex);
            var zoomInCommand = new ZoomInCommand(this.View);
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandZoomInIndex, zoomInCommand);
            NZoomOutCommand commandZoomOut = (NZoomOutCommand)commander.Commands.GetCommandFromId(52);
            int commandZoomOutIndex = commander.Commands.IndexOf(commandZoomOut);
            commander.Commands.RemoveAt(commandZoomOutIndex);
            var zoomOutCommand = new ZoomOutCommand(this.View);
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandZoomOutIndex, zoomOutCommand);
            NZoomPercentCommand comandZoomPercent = (NZoomPercentCommand)commander.Commands.GetCommandFromId(53);
            int comandZoomPercentIndex = commander.Commands.IndexOf(comandZoomPercent);
            commander.Commands.RemoveAt(comandZoomPercentIndex);
            var zoomPercentCommand = new ZoomPercentCommand(this.View);
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(comandZoomPercentIndex, zoomPercentCommand);
            NToggleGridCommand commandShowGrid = (NToggleGridCommand)commander.Commands.GetCommandFromId(24);
            int commandShowGridIndex = commander.Commands.IndexOf(commandShowGrid);
            commander.Commands.RemoveAt(commandShowGridIndex);
            var toggleGridCommand = new ToggleGridCommand(this.View);
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandShowGridIndex, toggleGridCommand);
            NToggleSnapToGridCommand commandSnapDrawing = (NToggleSnapToGridCommand)commander.Commands.GetCommandFromId(34);
            int commandSnapDrawingIndex = commander.Commands.IndexOf(commandSnapDrawing);
            commander.Commands.RemoveAt(commandSnapDrawingIndex);
            var toggleSnapToGridCommand = new ToggleSnapToGridCommand(this.View);
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandSnapDrawingIndex, toggleSnapToGridCommand);
            NPasteCommand commandPaste = (NPasteCommand)commander.Commands.GetCommandFromId(20);
            int commandPasteIndex = commander.Commands.IndexOf(commandPaste);
            commander.Commands.RemoveAt(commandPasteIndex);
            var pasteCommand = new PasteCommand(this.View);
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandPasteIndex, pasteCommand);
            NUndoCommand commandUndo = (NUndoCommand)commander.Commands.GetCommandFromId(22);
            int commandUndoIndex = commander.Commands.IndexOf(commandUndo);
            commander.Commands.RemoveAt(commandUndoIndex);
            // Undo and redo replacements are built without the view, unlike the editing, tool and
            // zoom commands.
            var undoCommand = new UndoCommand();
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandUndoIndex, undoCommand);
            NRedoCommand commandRedo = (NRedoCommand)commander.Commands.GetCommandFromId(23);
            int commandRedoIndex = commander.Commands.IndexOf(commandRedo);
            commander.Commands.RemoveAt(commandRedoIndex);
            var redoCommand = new RedoCommand();
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandRedoIndex, redoCommand);
            // The stock export slots with ids 6, 9 and 10 and the map-import slot with id 12 are
            // reused for the target-settings export, import, validation and settings commands.
            // They receive activeDocument, which is still null here because InitializeDiagramUI
            // calls this method before any document is initialized. InitializeDocumentUI later
            // passes the real document to those that implement IUpdateDocumentCommand.
            NImageExportCommand commandImageExport = (NImageExportCommand)commander.Commands.GetCommandFromId(6);
            int commandImageExportIndex = commander.Commands.IndexOf(commandImageExport);
            commander.Commands.RemoveAt(commandImageExportIndex);
            var targetSettingsExportCommand = new ExportTargetSettingsCommand(this.Controller, this.activeDocument, this.View);
            // Only the export command reports completion back to this form, through
            // OnTargetSettingsExportFinishedEvent.
            targetSettingsExportCommand.OnTargetSettingsExportFinishedEvent += OnTargetSettingsExportFinishedEvent;
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandImageExportIndex, targetSettingsExportCommand);
            NFlashExportCommand commandFlashExport = (NFlashExportCommand)commander.Commands.GetCommandFromId(9);
            int commandFlashExportIndex = commander.Commands.IndexOf(commandFlashExport);
            commander.Commands.RemoveAt(commandFlashExportIndex);
            var targetSettingsImportCommand = new ImportTargetSettingsCommand(this.Controller, this.activeDocument);
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandFlashExportIndex, targetSettingsImportCommand);
            NSilverlightExportCommand commandSilverlightExport = (NSilverlightExportCommand)commander.Commands.GetCommandFromId(10);
            int commandSilverlightExportIndex = commander.Commands.IndexOf(commandSilverlightExport);
            commander.Commands.RemoveAt(commandSilverlightExportIndex);
            var targetSettingsValidationCommand = new ValidateTargetSettingsCommand(this.Controller, this.activeDocument);
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandSilverlightExportIndex, targetSettingsValidationCommand);
            NMapImportCommand commandMapImport = (NMapImportCommand)commander.Commands.GetCommandFromId(12);
            int commandMapImportIndex = commander.Commands.IndexOf(commandMapImport);
            commander.Commands.RemoveAt(commandMapImportIndex);
            var settingsCommand = new SettingsCommand(this.Controller);
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandMapImportIndex, settingsCommand);
            //Remove not wanted commands from the commander
            command = commander.Commands.GetCommandFromId(87);
            // The ids from here down are removed with no replacement, so Recreate has no command
            // for them.
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(11);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(3);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(25);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(35);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(36);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(26);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(27);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(31);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(33);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(32);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(30);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(28);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(29);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(45);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(124);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(125);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(73);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(72);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(76);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(74);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(75);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(71);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(68);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(37);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(54);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(38);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(137);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(138);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(118);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(122);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(117);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(121);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(90);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(16);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(17);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(126);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(105);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(106);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(116);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(120);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(119);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(123);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(89);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(18);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(82);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(86);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(85);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(103);
            commander.Commands.Remove(command);
            command = commander.Commands.GetCommandFromId(104);
            commander.Commands.Remove(command);

            //Customize existing commands
            NNewDrawingCommand commandNewDrawing = (NNewDrawingCommand)commander.Commands.GetCommandFromId(0);
            // New, open and save are replaced by commands that report back to this form. The form
            // itself switches documents and writes files, in the matching finished-event handlers.
            int commandNewDrawingIndex = commander.Commands.IndexOf(commandNewDrawing);
            commander.Commands.RemoveAt(commandNewDrawingIndex);
            var newDocumentCommand = new NewDocumentCommand(this.Controller);
            newDocumentCommand.OnNewDocumentFinishedEvent += OnNewDocumentFinishedEvent;
            commander.Commands.Insert(commandNewDrawingIndex, newDocumentCommand);
            NOpenDrawingCommand commandOpenDrawing = (NOpenDrawingCommand)commander.Commands.GetCommandFromId(1);
            int commandOpenDrawingIndex = commander.Commands.IndexOf(commandOpenDrawing);
            commander.Commands.RemoveAt(commandOpenDrawingIndex);
            var openDocumentCommand = new OpenDocumentCommand(this.Controller);
            openDocumentCommand.OnOpenDocumentFinishedEvent += OnOpenDocumentFinishedEvent;
            commander.Commands.Insert(commandOpenDrawingIndex, openDocumentCommand);
            NSaveDrawingCommand commandSaveDrawing = (NSaveDrawingCommand)commander.Commands.GetCommandFromId(2);
            int commandSaveDrawingIndex = commander.Commands.IndexOf(commandSaveDrawing);
            commander.Commands.RemoveAt(commandSaveDrawingIndex);
            var saveDocumentCommand = new SaveDocumentCommand(Controller);
            saveDocumentCommand.OnSaveDocumentFinishedEvent += OnSaveDocumentFinishedEvent;
            commander.Commands.Insert(commandSaveDrawingIndex, saveDocumentCommand);
            NExitCommand commandExit = (NExitCommand)commander.Commands.GetCommandFromId(14);
            int commandExitIndex = commander.Commands.IndexOf(commandExit);
            commander.Commands.RemoveAt(commandExitIndex);
            // InitializeDocumentUI later looks up id 14 to pass this exit command the active
            // document when it implements IUpdateDocumentCommand.
            var appExitCommand= new ExitCommand();
            this.nDiagramCommandBarsManager.Commander.Commands.Insert(commandExitIndex,appExitCommand);

            //Change the text and ToolTip text of some commands
            NDiagramCommand pointerCommand = commander.Commands.GetCommandFromId(77);
            // The commands from here on stay, but get localized labels, with the text and the
            // tooltip set to the same string.
            pointerCommand.Text = Strings.MenuPointerToolText;
            pointerCommand.TooltipText = Strings.MenuPointerToolText;
            NDiagramCommand copyCommand = commander.Commands.GetCommandFromId(19);
            copyCommand.Text = Strings.MenuCopyText;
            copyCommand.TooltipText = Strings.MenuCopyText;
            NDiagramCommand deleteCommand = commander.Commands.GetCommandFromId(21);
            deleteCommand.Text = Strings.MenuDeleteText;
            deleteCommand.TooltipText = Strings.MenuDeleteText;
            NDiagramCommand selectAllCommand = commander.Commands.GetCommandFromId(15);
            selectAllCommand.Text = Strings.MenuSelectAllText;
            selectAllCommand.TooltipText = Strings.MenuSelectAllText;
            // Sets the zoom percent command's options to six fixed values, from 400% down to 50%.
            NZoomPercentCommand zoomPercentOptionsCommand = (NZoomPercentCommand)commander.Commands.GetCommandFromId(53);
            zoomPercentOptionsCommand.Options = new string[] { "400%", "200%", "150%", "100%", "75%", "50%", };
            NDiagramCommand leftNudgeCommand = commander.Commands.GetCommandFromId(139);
            leftNudgeCommand.Text = Strings.MenuNudgeLeft;
            leftNudgeCommand.TooltipText = Strings.MenuNudgeLeft;
            NDiagramCommand rightNudgeCommand = commander.Commands.GetCommandFromId(140);
            rightNudgeCommand.Text = Strings.MenuNudgeRight;
            rightNudgeCommand.TooltipText = Strings.MenuNudgeRight;
            NDiagramCommand topNudgeCommand = commander.Commands.GetCommandFromId(141);
            topNudgeCommand.Text = Strings.MenuNudgeTop;
            topNudgeCommand.TooltipText = Strings.MenuNudgeTop;
            NDiagramCommand bottomNudgeCommand = commander.Commands.GetCommandFromId(142);
            bottomNudgeCommand.Text = Strings.MenuNudgeBottom;
            bottomNudgeCommand.TooltipText = Strings.MenuNudgeBottom;
            NDiagramCommand makeSameHeightCommand = commander.Commands.GetCommandFromId(114);
            makeSameHeightCommand.Text = Strings.MenuMakeSameHeight;
            makeSameHeightCommand.TooltipText = Strings.MenuMakeSameHeight;
            NDiagramCommand makeSameWidthCommand = commander.Commands.GetCommandFromId(113);
            makeSameWidthCommand.Text = Strings.MenuMakeSameWidth;
            makeSameWidthCommand.TooltipText = Strings.MenuMakeSameWidth;
            NDiagramCommand makeSameSizeCommand = commander.Commands.GetCommandFromId(115);
            makeSameSizeCommand.Text = Strings.MenuMakeSameSize;
            makeSameSizeCommand.TooltipText = Strings.MenuMakeSameSize;

            //Init toolbar custom commands
            InitializeCustomToolbar();
            //Recreate the toolbar
            this.nDiagramCommandBarsManager.Recreate();
            // Toolbar and command indices from here on refer to the layout that Recreate produced;
            // before it, InitializeCustomToolbar installed the builder and TargetNodeCommand so
            // the rebuild includes them. Items 1, 2, 8 and 9 of the first toolbar get the File,
            // Edit, Tools and Help labels, and the RowIndex lines put toolbars 2 and 4 on row 1
            // and toolbars 5 and 6 on row 2, using indices from before any toolbar is removed.
            NDockingToolbar firstStandardToolbar = this.nDiagramCommandBarsManager.Toolbars[0];
            firstStandardToolbar.Commands[1].Properties.Text = Strings.MenuFileText;
            firstStandardToolbar.Commands[1].Properties.TooltipText = Strings.MenuFileText;
            firstStandardToolbar.Commands[2].Properties.Text = Strings.MenuEditText;
            firstStandardToolbar.Commands[2].Properties.TooltipText = Strings.MenuEditText;
            firstStandardToolbar.Commands[8].Properties.Text = Strings.MenuToolsText;
            firstStandardToolbar.Commands[8].Properties.TooltipText = Strings.MenuToolsText;
            firstStandardToolbar.Commands[9].Properties.Text = Strings.MenuHelpText;
            firstStandardToolbar.Commands[9].Properties.TooltipText = Strings.MenuHelpText;
            //Change RowIndex of some ribbon items so they appear on same toolbar rows
            this.nDiagramCommandBarsManager.Toolbars[4].RowIndex = 1;
            this.nDiagramCommandBarsManager.Toolbars[2].RowIndex = 1;
            this.nDiagramCommandBarsManager.Toolbars[6].RowIndex = 2;
            this.nDiagramCommandBarsManager.Toolbars[5].RowIndex = 2;
            //Remove the tools toolbar
            NDockingToolbar toolsToolbar = this.nDiagramCommandBarsManager.Toolbars[7];
            this.nDiagramCommandBarsManager.Toolbars.Remove(toolsToolbar);
            //Remove unwanted commands from toolbars

            NCommand aboutCommand = this.nDiagramCommandBarsManager.Toolbars[1].Commands.GetCommandById(161);
            // Items on toolbar 1 are looked up by the ids of the stock slots that were given
            // AboutCommand (161), SettingsCommand (12) and ValidateTargetSettingsCommand (10).
            // Each removal is skipped when the lookup returns null.
            if (aboutCommand != null)
            {
                this.nDiagramCommandBarsManager.Toolbars[1].Commands.Remove(aboutCommand);
            }
            NCommand settingsToolbarCommand = this.nDiagramCommandBarsManager.Toolbars[1].Commands.GetCommandById(12);
            if (settingsToolbarCommand != null)
            {
                this.nDiagramCommandBarsManager.Toolbars[1].Commands.Remove(settingsToolbarCommand);
            }
            NCommand validateToolbarCommand = this.nDiagramCommandBarsManager.Toolbars[1].Commands.GetCommandById(10);
            if (validateToolbarCommand != null)
            {
                this.nDiagramCommandBarsManager.Toolbars[1].Commands.Remove(validateToolbarCommand);
            }
            //Remove the palette toolbar
            NDockingToolbar diagramToolbar = this.nDiagramCommandBarsManager.Toolbars[3];
            this.nDiagramCommandBarsManager.Toolbars.Remove(diagramToolbar);
            //Remove delete all and select all standard commands


            NCommand deleteAllCommand = this.nDiagramCommandBarsManager.Toolbars[0].Commands[7];
            // Items 7, 6, 5, 4 and 3 of toolbar 0 are removed from the highest index down, so each
            // index still names the item it had after Recreate. In ascending order, each removal
            // would shift the items after it one place left.
            this.nDiagramCommandBarsManager.Toolbars[0].Commands.Remove(deleteAllCommand);
            NCommand selectAllCmd = this.nDiagramCommandBarsManager.Toolbars[0].Commands[6];
            this.nDiagramCommandBarsManager.Toolbars[0].Commands.Remove(selectAllCmd);
            NCommand dulicateCmd = this.nDiagramCommandBarsManager.Toolbars[0].Commands[5];
            this.nDiagramCommandBarsManager.Toolbars[0].Commands.Remove(dulicateCmd);
            NCommand paletteCommand = this.nDiagramCommandBarsManager.Toolbars[0].Commands[4];
            this.nDiagramCommandBarsManager.Toolbars[0].Commands.Remove(paletteCommand);
            NCommand autoRestScopeCommand = this.nDiagramCommandBarsManager.Toolbars[0].Commands[3];
            this.nDiagramCommandBarsManager.Toolbars[0].Commands.Remove(autoRestScopeCommand);

            // Each remaining toolbar is fixed in place: it cannot be hidden, moved, docked
            // elsewhere, floated or used as a drop target, and its pendant command is turned off.
            foreach(NDockingToolbar tool in this.nDiagramCommandBarsManager.Toolbars)
            {
                tool.AllowHide = false;
                tool.HasPendantCommand = false;
                tool.AllowDrop = false;
                tool.CanDock = false;
                tool.CanFloat = false;
                tool.Moveable = false;
                
            }
            // Customization is turned off, and the top panel is sized to the top dock's height
            // plus one pixel, so the panel that hosts the command bars fits the toolbars left
            // after trimming.
            this.nDiagramCommandBarsManager.AllowCustomize = false;
            this.topPanel.Height = this.nDiagramCommandBarsManager.GetDock(DockStyle.Top).Height + 1;
            this.nDiagramCommandBarsManager.EndInit();
        }
        /// <summary>
        /// Makes a document the active one. Input that is not a DrawingDocument, null included, is
        /// ignored and leaves the previous document active. The document is sized from settings,
        /// subscribed to, given a model in Tag if it has none and initialized. Only after that is
        /// the old document detached and the view switched. The new document is then pushed to
        /// TargetNodeTool and to the commands that keep one, and each existing node is replayed
        /// through OnNodeInserted.
        /// </summary>
        private void InitializeDocumentUI(NDocument document) {
            if(!(document is DrawingDocument)) {
                return;
            }
            this.nDrawingView.BeginInit();
            document.BeginInit();
            var drawingDocument = (DrawingDocument)document;
            //We can set what size we want the new document to have
            drawingDocument.Height = (float)Properties.Settings.Default.DiagramDefaultHeight;
            drawingDocument.Width = (float)Properties.Settings.Default.DiagramDefaultWidth;
            drawingDocument.AutoBoundsMinSize = new Nevron.GraphicsCore.NSizeF(drawingDocument.Width, drawingDocument.Height);
            //Add our event sink
            drawingDocument.EventSinkService.NodeInserted += OnNodeInserted;
            drawingDocument.EventSinkService.NodeRemoved += OnNodeRemoved;
            drawingDocument.EventSinkService.NodeTransformChanged += OnNodeTransformChanged;

            // Name, default text style and author are set on every initialization, including for
            // documents read from a file.
            drawingDocument.Name = Strings.DiagramDefaultName;
            drawingDocument.Style.TextStyle = new Nevron.GraphicsCore.NTextStyle(new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Regular));
            drawingDocument.Info = new NDocumentInfo() { Author = Branding.Brandix.ApplicationAuthor };
            
            InitializeDocumentContextMenuUI();
            // A loaded document keeps the model it was saved with; a new one gets a fresh Document
            // built from the current target and the application model.
            drawingDocument.Tag = drawingDocument.Tag ?? new Document(this.Controller.Target, this.Controller.Model);
            var documentModel = (Document)drawingDocument.Tag;
            documentModel.OnDocumentPropertyChangeEvent += this.OnDocumentPropertyChangeEvent;
            
            drawingDocument.MouseDown += this.OnDrawingDocumentMouseDown;
            drawingDocument.Initialize();
            // The previous document is detached only after the new one is fully set up and before
            // the view is switched, so none of this form's handlers stay on the document that
            // leaves.
            DeInitializeDocument(this.activeDocument);
            this.activeDocument = drawingDocument;
            this.nDrawingView.Document = this.activeDocument;

            // TargetNodeTool was created in InitializeViewUI with the designer document, so it is
            // given each new document here.
            var targetNodetool = this.nDrawingView.Controller.Tools.GetToolByName(TargetNodeTool.ToolName) as TargetNodeTool;
            if(targetNodetool != null) {
                targetNodetool.UpdateDocument(this.activeDocument);
            }
            // Id 6 is the export slot filled in InitializeToolbarUI. The 'as' cast skips the
            // update when the command found there does not implement IUpdateDocumentCommand. Ids
            // 14, 9 and 10 below are the exit, import and validation slots, handled the same way.
            IUpdateDocumentCommand exportTargetSettingsCommand = this.nDiagramCommandBarsManager.Commander.Commands.GetCommandFromId(6) as IUpdateDocumentCommand;
            if(exportTargetSettingsCommand != null) {
                exportTargetSettingsCommand.UpdateDocument(this.activeDocument);
            }
            IUpdateDocumentCommand exitUpdateCommand = this.nDiagramCommandBarsManager.Commander.Commands.GetCommandFromId(14) as IUpdateDocumentCommand;
            if(exitUpdateCommand != null) {
                exitUpdateCommand.UpdateDocument(this.activeDocument);
            }
            IUpdateDocumentCommand iImportTargetSettingsCommand = this.nDiagramCommandBarsManager.Commander.Commands.GetCommandFromId(9) as IUpdateDocumentCommand;
            if(iImportTargetSettingsCommand != null) {
                iImportTargetSettingsCommand.UpdateDocument(this.activeDocument);
            }
            IUpdateDocumentCommand iValidateTargetSettingsCommand = this.nDiagramCommandBarsManager.Commander.Commands.GetCommandFromId(10) as IUpdateDocumentCommand;
            if(iValidateTargetSettingsCommand != null) {
                iValidateTargetSettingsCommand.UpdateDocument(this.activeDocument);
            }

            // Existing nodes are replayed as if just inserted: each one gets a fresh model node, a
            // new Tag and UniqueId, a property-change subscription and a tree entry.
            foreach (object node in drawingDocument.AllNodes)
            {
                INNode nNode = node as INNode;
                if(nNode != null)
                {
                    OnNodeInserted(new NChildNodeEventArgs(nNode,nNode));
                }
            }
            // Cleared after all setup and the replay, so the document starts out unmodified as far
            // as the save prompt in MainForm_FormClosing is concerned.
            activeDocument.IsModified = false;
            document.EndInit();
            this.nDrawingView.EndInit();
        }
        /// <summary>
        /// Initializes the view with Controller, adds TargetNodeTool, and swaps the stock
        /// create-text tool for TextNodeTool at the same index so the tool order is kept. The
        /// right-click handler for the document context menu is attached here too.
        /// </summary>
        private void InitializeViewUI() {
            nDrawingView.Initialze(Controller);
            nDrawingView.Controller.Tools.Add(new TargetNodeTool(this.nDrawingDocument,this.nDrawingView,this.Controller));
            NTool createTextTool = this.nDrawingView.Controller.Tools.GetToolByName(NDWFR.ToolCreateText);
            int index = this.nDrawingView.Controller.Tools.IndexOf(createTextTool);
            this.nDrawingView.Controller.Tools.RemoveAt(index);
            this.nDrawingView.Controller.Tools.Insert(index, new TextNodeTool());
            nDrawingView.MouseDown += this.OnViewMouseDown;
        }
        /// <summary>
        /// Checks the stored top-left corner. X is valid from the leftmost working-area edge, which
        /// starts at 0 and can only go lower, across the summed widths of all screens. For example,
        /// a 1920 px screen at -1920 beside a 1920 px primary allows -1920 &lt;= x &lt; 1920. Y is
        /// checked against the primary screen's working area only.
        /// </summary>
        private bool IsStartPositionValid(int x, int y){
            int allScreensWidth = 0;
            int minScreenX = 0;
            foreach (Screen s in Screen.AllScreens){
                allScreensWidth += s.WorkingArea.Width;
                minScreenX = Math.Min(minScreenX, s.WorkingArea.Left);
            }
            if (x < minScreenX || x >= minScreenX + allScreensWidth){
                return false;
            }
            if(y < Screen.PrimaryScreen.WorkingArea.Top || y >= Screen.PrimaryScreen.WorkingArea.Height){
                return false;
            }
            return true;
        }
        /// <summary>
        /// Places the window at 10% of the primary working area's width and height, for example
        /// (192, 104) for a 1920 x 1040 area; it is used together with GetDefaultStartSize.
        /// </summary>
        private Point GetDefaultStartPosition(){
            Rectangle srect = Screen.PrimaryScreen.WorkingArea;
            int x = (int)(srect.Width * 0.1);
            int y = (int)(Screen.PrimaryScreen.WorkingArea.Height * 0.1);
            return new Point(x, y);
        }
        /// <summary>
        /// A stored size counts only when both sides exceed 250 px; a 0 x 0 size fails, which
        /// triggers the default placement.
        /// </summary>
        private bool IsStartSizeValid()
        {
            Size wsize =  this.Model.FormSize;
            return wsize.Width > 250 && this.Model.FormSize.Height > 250;
        }
        /// <summary>
        /// 80% of the primary working area, for example 1536 x 832 for 1920 x 1040. With the 10%
        /// offset this leaves a 192 px margin on the left and right.
        /// </summary>
        private Size GetDefaultStartSize()
        {
            Rectangle srect = Screen.PrimaryScreen.WorkingArea;
            int width = (int)(srect.Width * 0.8);
            int height = (int)(Screen.PrimaryScreen.WorkingArea.Height * 0.8);
            return new Size(width, height);
        }

        /// <summary>
        /// Called from InitializeToolbarUI just before Recreate, so the builder and the added
        /// TargetNodeCommand are part of the rebuilt toolbars.
        /// </summary>
        private void InitializeCustomToolbar()
        {
            this.nDiagramCommandBarsManager.ToolbarsBuilder = new DocumentToolbarBuilder();
            this.nDiagramCommandBarsManager.Commander.Commands.Add(new TargetNodeCommand());
        }
        /// <summary>
        /// Connects the tree's selection and delete requests; both handlers marshal to the UI
        /// thread before touching the view.
        /// </summary>
        private void InitializeTreeView()
        {
            this.nodeTreeView.OnBeforeSelectionChangeEvent += this.OnBeforeSelectionChangeEvent;
            this.nodeTreeView.OnNodeDeleteEvent += this.OnNodeDeleteEvent;
        }
        /// <summary>
        /// Clears the manager's context menu builder and builds the single-item background image
        /// menu. OnViewMouseDown decides on each right-click whether this menu is attached to the
        /// view.
        /// </summary>
        private void InitializeDocumentContextMenuUI(){
            this.nDiagramCommandBarsManager.ContextMenuBuilder = null;
            var backgroundMnu = new MenuItem(Strings.NodeBackgroundImagePathName);
            backgroundMnu.Click += OnDocumentContextMenuBackgroundImageMenuClick;
            this.documentContextMenu = new ContextMenu(new MenuItem[] { backgroundMnu });
        }
        /// <summary>
        /// Reverses InitializeDocumentUI for a document that leaves the view. It unsubscribes from
        /// each shape's model node, from the three event sink events, from the document model and
        /// from mouse-down. Null is ignored, which covers the first call, when no document has been
        /// active yet.
        /// </summary>
        private void DeInitializeDocument(DrawingDocument document) {
            if (document == null) {
                return;
            }
            // Only NShape nodes whose Tag is an INode were subscribed by OnNodeInserted, so all
            // other nodes are skipped.
            foreach (INNode current in document.AllNodes) {
                NShape shape = current as NShape;
                if (shape == null) {
                    continue;
                }
                if(!(shape.Tag is INode)) {
                    continue;
                }
                ((INode)shape.Tag).OnPropertyChanged -= this.OnNodePropertyChanged;
            }
            document.EventSinkService.NodeInserted -= OnNodeInserted;
            document.EventSinkService.NodeRemoved -= OnNodeRemoved;
            document.EventSinkService.NodeTransformChanged -= OnNodeTransformChanged;
            var documentModel = document.Tag as IDocument;
            if(documentModel != null) {
                documentModel.OnDocumentPropertyChangeEvent -=OnDocumentPropertyChangeEvent;
            }
            document.MouseDown -= OnDrawingDocumentMouseDown;
        }
        /// <summary>
        /// Finds a shape by the UniqueId that OnNodeInserted copied from its model's Uuid. The
        /// active layer is tried first, then each layer in turn. Null means no layer has the shape,
        /// and callers then drop the event.
        /// </summary>
        private INElement GetElementByUuid(System.Guid uuid)
        {
            INElement ele = nDrawingView.Document.ActiveLayer.GetChildFromUniqueId(uuid);
            if (ele != null)
            {
                return ele;
            }
            foreach (NLayer nLayer in nDrawingView.Document.Layers)
            {
                ele = nLayer.GetChildFromUniqueId(uuid);
                if (ele != null)
                {
                    return ele;
                }
            }
            return null;
        }
        /// <summary>
        /// Target shapes format the text through their own UpdateText; other shapes take the text
        /// as it is.
        /// </summary>
        private void UpdateText(NShape child, string text)
        {
            if(child is TargetShape)
            {
                ((TargetShape)child).UpdateText(text);
            }
            else
            {
                child.Text = text;
            }
        }
        /// <summary>
        /// For target shapes, the font is changed through the shape, and the unchanged location is
        /// then assigned again with IsLocationDirty set, so the location setter runs once more.
        /// Text shapes get a new text style with the same font name and style. Sizes above 255 are
        /// not applied to the shape; instead, 255 is written to the model's TextSize, the largest
        /// value of the byte that CopyCommonProperties stores there.
        /// </summary>
        private void UpdateFontSize(NShape child, int fontSize)
        {
            if (child is TargetShape)
            {
                ((TargetShape)child).UpdateFontSize(fontSize);
                ((TargetShape)child).IsLocationDirty = true;
                child.Location = new Nevron.GraphicsCore.NPointF(child.Location.X, child.Location.Y);
            }
            else if(child is Nevron.Diagram.NTextShape)
            {
                if (fontSize > 255)
                {
                    ((TextNode)(((NDiagramElement)child).Tag)).TextSize = 255;
                }
                else
                {
                    ((Nevron.Diagram.NStyleableElement)child).Style.TextStyle = new Nevron.GraphicsCore.NTextStyle(new Nevron.GraphicsCore.NFontStyle(((Nevron.Diagram.NStyleableElement)child).Style.TextStyle.FontStyle.Name, fontSize, ((Nevron.Diagram.NStyleableElement)child).Style.TextStyle.FontStyle.Style));
                } 
            }
        }
        /// <summary>
        /// A width beyond the target's width is not applied. The target's width is written to the
        /// model instead, and the shape keeps its current width on this call. For example, with a
        /// target width of 128, a requested 200 sets the model's Width to 128. Widths within range
        /// resize the shape directly.
        /// </summary>
        private void UpdateWidth(NShape shape, float width)
        {
            if (width > this.Controller.Target.Width)
            {
                ((INode)shape.Tag).Width = this.Controller.Target.Width;
            }
            else
            {
                shape.Width = width;
            }
        }
        /// <summary>
        /// Same rule for height against the target's height: values out of range go to the model as
        /// the target height, and values in range resize the shape.
        /// </summary>
        private void UpdateHeight(NShape shape, float height)
        {
            if (height > this.Controller.Target.Height)
            {
                ((INode)shape.Tag).Height = this.Controller.Target.Height;
            }
            else
            {
                shape.Height = height;
            }
        }
        /// <summary>
        /// Negative orders are made positive and then limited to the last valid position. With 5
        /// nodes, -7 becomes 7, which is at least 5, so 4 is written to the model and the shape is
        /// left as it is; -2 becomes 2 and is applied to the shape.
        /// </summary>
        private void UpdateZOrder(NShape shape, int zorder)
        {
            int localZOrder = Math.Abs(zorder);
            if (localZOrder >= activeDocument.GetNodeCount())
            {
                localZOrder = activeDocument.GetNodeCount() - 1;
                ((INode)shape.Tag).ZOrder = localZOrder;
            }
            else
            {
                shape.ZOrder = localZOrder;
            }
        }
        /// <summary>
        /// Applies to text shapes only. The int is cast to FontStyleKeys; Normal, Bold and Italic
        /// rebuild the text style with the same font name and size, and any other value changes
        /// nothing.
        /// </summary>
        private void UpdateFontStyle(NShape child, int fontStyle)
        {
            if (child is Nevron.Diagram.NTextShape)
            {
                FontStyleKeys fKey = (FontStyleKeys)fontStyle;
                switch (fKey)
                {
                    case FontStyleKeys.Normal:
                        ((Nevron.Diagram.NStyleableElement)child).Style.TextStyle = new Nevron.GraphicsCore.NTextStyle(new Nevron.GraphicsCore.NFontStyle(((Nevron.Diagram.NStyleableElement)child).Style.TextStyle.FontStyle.Name, ((Nevron.Diagram.NStyleableElement)child).Style.TextStyle.FontStyle.EmSize, FontStyle.Regular));
                        break;
                    case FontStyleKeys.Bold:
                        ((Nevron.Diagram.NStyleableElement)child).Style.TextStyle = new Nevron.GraphicsCore.NTextStyle(new Nevron.GraphicsCore.NFontStyle(((Nevron.Diagram.NStyleableElement)child).Style.TextStyle.FontStyle.Name, ((Nevron.Diagram.NStyleableElement)child).Style.TextStyle.FontStyle.EmSize, FontStyle.Bold));
                        break;
                    case FontStyleKeys.Italic:
                        ((Nevron.Diagram.NStyleableElement)child).Style.TextStyle = new Nevron.GraphicsCore.NTextStyle(new Nevron.GraphicsCore.NFontStyle(((Nevron.Diagram.NStyleableElement)child).Style.TextStyle.FontStyle.Name, ((Nevron.Diagram.NStyleableElement)child).Style.TextStyle.FontStyle.EmSize, FontStyle.Italic));
                        break;
                }
            }
        }
        /// <summary>
        /// Text shapes only. The int is read as FontFamilyKeys, and the matching family name
        /// replaces the font while size and style are kept; unknown values are ignored. The three
        /// names are the ones that CopyCommonProperties maps back into TextNode.Font.
        /// </summary>
        private void UpdateFontFamily(NShape child, int fontStyle)
        {
            if (child is Nevron.Diagram.NTextShape)
            {
                FontFamilyKeys fKey = (FontFamilyKeys)fontStyle;
                switch (fKey)
                {
                    case FontFamilyKeys.Arial :
                        ((Nevron.Diagram.NStyleableElement)child).Style.TextStyle = new Nevron.GraphicsCore.NTextStyle(new Nevron.GraphicsCore.NFontStyle("Arial", ((Nevron.Diagram.NStyleableElement)child).Style.TextStyle.FontStyle.EmSize, ((Nevron.Diagram.NStyleableElement)child).Style.TextStyle.FontStyle.Style));
                        break;
                    case FontFamilyKeys.TimesNewRoman:
                        ((Nevron.Diagram.NStyleableElement)child).Style.TextStyle = new Nevron.GraphicsCore.NTextStyle(new Nevron.GraphicsCore.NFontStyle("Times New Roman", ((Nevron.Diagram.NStyleableElement)child).Style.TextStyle.FontStyle.EmSize, ((Nevron.Diagram.NStyleableElement)child).Style.TextStyle.FontStyle.Style));
                        break;
                    case FontFamilyKeys.Verdana:
                        ((Nevron.Diagram.NStyleableElement)child).Style.TextStyle = new Nevron.GraphicsCore.NTextStyle(new Nevron.GraphicsCore.NFontStyle("Verdana", ((Nevron.Diagram.NStyleableElement)child).Style.TextStyle.FontStyle.EmSize, ((Nevron.Diagram.NStyleableElement)child).Style.TextStyle.FontStyle.Style));
                        break;
                }
            }
        }
        /// <summary>
        /// On target shapes the dirty flag is set before the range check, so it is set in every
        /// branch. A Y above the target's height or below 0 is not applied to the shape; the
        /// clamped value goes to the model instead, so -5 becomes 0. Values in range move the shape
        /// and keep its X.
        /// </summary>
        private void UpdateLocationY(NShape child, int y) {
            if (child is TargetShape) {
                ((TargetShape)child).IsLocationYDirty = true;
            }
            if (y > this.Controller.Target.Height) {
                ((INode)child.Tag).Y = this.Controller.Target.Height;
            }
            else if (y < 0) {
                ((INode)child.Tag).Y = 0;
            }
            else {
                child.Location = new Nevron.GraphicsCore.NPointF(child.Location.X, y);
            }
        }
        /// <summary>
        /// Same as UpdateLocationY, but for X and bounded by the target's width.
        /// </summary>
        private void UpdateLocationX(NShape child, int x)
        {
            if (child is TargetShape)
            {
                ((TargetShape)child).IsLocationXDirty = true;
            }
            if (x > this.Controller.Target.Width)
            {
                ((INode)child.Tag).X = this.Controller.Target.Width;
            }
            else if(x < 0)
            {
                ((INode)child.Tag).X = 0;
            }
            else {
                child.Location = new Nevron.GraphicsCore.NPointF(x, child.Location.Y);
            }
        }
        /// <summary>
        /// The int is cast to TargetShape.TextAlignKeys; only target shapes take an alignment here.
        /// </summary>
        private void UpdateTextAlign(NShape child, int align)
        {
            if (child is TargetShape)
            {
                ((TargetShape)child).UpdateTextAlign((TargetShape.TextAlignKeys)align);
            }
        }
        /// <summary>
        /// Units exist only on target shapes, so other shapes ignore this key.
        /// </summary>
        private void UpdateUnit(NShape child, string unit)
        {
            if (child is TargetShape)
            {
                ((TargetShape)child).UpdateUnit(unit);
            }
        }
        /// <summary>
        /// After the shape shows or hides its channel name, the same location is assigned again
        /// with IsLocationDirty set, as in UpdateFontSize.
        /// </summary>
        private void UpdateIsChannelNameShown(NShape child, bool isChannelNameShown)
        {
            if (child is TargetShape)
            {
                ((TargetShape)child).UpdateChannelShown(isChannelNameShown);
                ((TargetShape)child).IsLocationDirty = true;
                child.Location = new Nevron.GraphicsCore.NPointF(child.Location.X, child.Location.Y);   
            }
        }
        private void UpdateChannelName(NShape child, string channelName)
        {
            if (child is TargetShape)
            {
                ((TargetShape)child).UpdateChannelName(channelName);
            }
        }
        /// <summary>
        /// Only corrects numbers out of range, by writing a valid number back to the model; a
        /// number in range causes no change here. With MaxNodeCount 16, 20 becomes 16, 0 or -3
        /// becomes 1, and 5 is left alone.
        /// </summary>
        private void UpdateChannelNumber(NShape child, int channelNumber)
        {
            if (child is TargetShape)
            {
                if (channelNumber > this.Controller.Target.MaxNodeCount)
                {
                    ((TargetNode)child.Tag).ChannelNumber = this.Controller.Target.MaxNodeCount;
                }
                else if (channelNumber <= 0)
                {
                    ((TargetNode)child.Tag).ChannelNumber = 1;
                }
            }
        }
        /// <summary>
        /// Target shapes keep their own colours. Text shapes also take the fill colour as their
        /// text colour, with the font kept, and every non-target shape then gets a solid fill in
        /// that colour.
        /// </summary>
        private void UpdateFillColor(NShape child, Color fillColor)
        {
            if (child is TargetShape)
            {
                return;
            }
            if (child is Nevron.Diagram.NTextShape)
            {
                ((Nevron.Diagram.NStyleableElement)child).Style.TextStyle = new Nevron.GraphicsCore.NTextStyle(((Nevron.Diagram.NStyleableElement)child).Style.TextStyle.FontStyle, fillColor);
            }
            ((Nevron.Diagram.NStyleableElement)child).Style.FillStyle = new Nevron.GraphicsCore.NColorFillStyle(fillColor);
        }
        /// <summary>
        /// Target shapes and shapes without a style are skipped. A missing stroke style is created;
        /// an existing one only has its colour changed.
        /// </summary>
        private void UpdateBorderColor(NShape child, Color borderColor)
        {
            if (child is TargetShape)
            {
                return;
            }
            if (((Nevron.Diagram.NStyleableElement)child).Style != null)
            {
                if (((Nevron.Diagram.NStyleableElement)child).Style.StrokeStyle == null)
                {
                    ((Nevron.Diagram.NStyleableElement)child).Style.StrokeStyle = new Nevron.GraphicsCore.NStrokeStyle(borderColor);
                }
                else
                {
                    ((Nevron.Diagram.NStyleableElement)child).Style.StrokeStyle.Color = borderColor;
                }
            }
        }
        /// <summary>
        /// Runs only for changes raised by an INode, since the node's Background is needed. An
        /// empty path restores a solid fill in that Background. Any other path goes to
        /// ImageQuantizerDialog together with the shape's size, truncated to int, and the current
        /// target.
        /// </summary>
        private void UpdateBackgroundImage(object sender, NShape child, string imagePath)
        {
            if (!(sender is INode))
            {
                return;
            }
            if (string.IsNullOrEmpty(imagePath))
            {
                ((Nevron.Diagram.NStyleableElement)child).Style.FillStyle = new Nevron.GraphicsCore.NColorFillStyle(((INode)sender).Background);
            }
            else
            {
                var dialog = new ImageQuantizerDialog(imagePath, (int)child.Width, (int)child.Height, this.Controller.Target);
                // A file that the dialog reports as already converted is loaded without showing
                // any UI; otherwise the dialog is shown. In each branch where no image comes back,
                // including a cancelled dialog, the method returns before FillStyle is touched.
                if (dialog.IsImageAlreadyConverted())
                {
                    System.Drawing.Bitmap newImage = dialog.LoadImageAsIs();
                    if (newImage == null)
                    {
                        //left default fill color
                        ((Nevron.Diagram.NStyleableElement)child).Style.StrokeStyle = new Nevron.GraphicsCore.NStrokeStyle(this.Controller.Target.DefaultFillColor);
                        return;
                    }
                    ((Nevron.Diagram.NStyleableElement)child).Style.FillStyle = new Nevron.GraphicsCore.NImageFillStyle(newImage);
                }
                else
                {
                    //Show quantizer dialog
                    if (System.Windows.Forms.DialogResult.OK == dialog.ShowDialog())
                    {
                        if (dialog.Image == null)
                        {
                            //left default fill color
                            ((Nevron.Diagram.NStyleableElement)child).Style.StrokeStyle = new Nevron.GraphicsCore.NStrokeStyle(this.Controller.Target.DefaultFillColor);
                            return;
                        }
                        ((Nevron.Diagram.NStyleableElement)child).Style.FillStyle = new Nevron.GraphicsCore.NImageFillStyle(dialog.Image);
                    }
                    else
                    {
                        //left default fill color
                        ((Nevron.Diagram.NStyleableElement)child).Style.StrokeStyle = new Nevron.GraphicsCore.NStrokeStyle(this.Controller.Target.DefaultFillColor);
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Returns the smallest channel number from 1 to MaxNodeCount that no TargetShape's
        /// TargetNode uses. With channels 1, 2 and 4 in use and MaxNodeCount 8, the scan stops at
        /// 3. When all numbers are taken it returns MaxNodeCount, and when MaxNodeCount is 0 or
        /// less the loop never runs and 1 is returned.
        /// </summary>
        private int GetNextChannelNumber()
        {
            int number = 0;
            NNodeList nodes = activeDocument.AllNodes;
            for (int i = 0; i < this.Controller.Target.MaxNodeCount; i++)
            {
                number++;
                bool reapet= false;
                for (int j = 0; j < nodes.Count; j++)
                {
                    // Only TargetShape nodes with a non-null Tag are compared; shapes without a
                    // Tag never block a number.
                    if((nodes[j] is TargetShape) && ((Nevron.Diagram.NShape)nodes[j]).Tag != null && ((TargetNode)((Nevron.Diagram.NShape)nodes[j]).Tag).ChannelNumber == number)
                    {
                        reapet = true;
                        break;
                    }
                }
                if (reapet == false)
                {
                    return number;
                }
            }
            if (number != 0)
            {
                return number;
            }
            return 1;
        }
        /// <summary>
        /// Computes an Id for a new model node. Shapes of exactly this runtime type are scanned
        /// MaxNodeCount times, and each time one holds the current candidate, the candidate goes up
        /// by one. Repeating the scan lets the result step past Ids in any list order: Ids 2 then 1
        /// give 2 after the first pass and 3 after the second. Subclasses do not match, and the
        /// Synchronized attribute makes concurrent calls on this form run one at a time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private int GetNextNodeNumber(Type type){
            int number = 1;
            NNodeList nodes = activeDocument.AllNodes;
			for (int i = 0; i < this.Controller.Target.MaxNodeCount; i++){												
				for(int j = 0; j < nodes.Count; j++) {
					if(nodes[j].GetType() == type && ((Nevron.Diagram.NShape)nodes[j]).Tag != null && ((INode)((Nevron.Diagram.NShape)nodes[j]).Tag).Id == number) {
                        number++;
					}
				}
			}
            return number;
        }
        /// <summary>
        /// True only for a non-empty path that names an existing file.
        /// </summary>
        private bool ExistsLastDocument()
        {
            return !string.IsNullOrEmpty(this.Model.LastDocumentPath) && File.Exists(this.Model.LastDocumentPath);
        }
        /// <summary>
        /// Reads a drawing and returns null for anything that is not a DrawingDocument carrying a
        /// Document model in Tag. On success, the loaded model's target becomes Controller.Target
        /// before the caller shows the document, so later clamping uses the target the file was
        /// saved with. Exceptions are published as an open error and also give null.
        /// </summary>
        private DrawingDocument LoadDocument(string path)
        {
            try
            {
                var pm = new NPersistencyManager();
                DrawingDocument lDocument = pm.LoadDrawingFromFile(path) as DrawingDocument;
                if (lDocument == null || !(lDocument.Tag is Document))
                {
                    return null;
                }
                var lDocumentModel = (Document)lDocument.Tag;
                this.Controller.Target = lDocumentModel.Target;
                //Restore location after deserialization
                var lAllTargets = lDocument.GetAllTargetShapes();
                // Each target shape first recomputes its bounds. Both dirty flags are then set
                // before the serialized X and Y are assigned, so the location setter treats both
                // coordinates as changed.
                foreach(var element in lAllTargets) {
                    element.UpdateModelBounds();
                    element.IsLocationXDirty = true;
                    element.IsLocationYDirty = true;
                    element.Location = new Nevron.GraphicsCore.NPointF(element.SerializedLocationX, element.SerializedLocationY); 
                }
                return lDocument;
            }
            catch(Exception ex)
            {
                this.Publisher.Publish(this, ex, Resources.Strings.ApplicationOpenDocumentError, ErrorCodes.ApplicationError, this.Model.LastDocumentPath);
            }
            return null;
        }
        /// <summary>
        /// Writes the active document. An empty path returns false without writing, and an
        /// exception is published and also gives false; the caller records the path in the model
        /// only on true.
        /// </summary>
        private bool SaveCurrentDocument(string filePath)
        {
            try
            {
                if (string.IsNullOrEmpty(filePath))
                {
                    return false;
                }
                var pm = new NPersistencyManager();
                return pm.SaveDocumentToFile(this.activeDocument, filePath);
            }
            catch (Exception ex)
            {
                this.Publisher.Publish(this, ex, Resources.Strings.ApplicationSaveDocumentError, ErrorCodes.ApplicationError, filePath);
            }
            return false;
        }
        /// <summary>
        /// Copies geometry and style from a shape into its model node between BeginUpdate and
        /// EndUpdate, ending the update in finally even if a copy throws. A new Id is assigned only
        /// when dest is not the shape's current Tag. OnNodeInserted sets Tag after this call, so
        /// fresh nodes get an Id, while OnNodeTransformChanged passes the existing Tag and keeps
        /// its Id. A null dest or src returns dest unchanged.
        /// </summary>
        private INode CopyCommonProperties(INode dest,NShape src, bool copyText)
        {
            if (dest == null || src == null)
            {
                return dest;
            }
            dest.BeginUpdate();
            try
            {
                if (src.Tag != dest)
                {
                    int nextNodeNumber = GetNextNodeNumber(src.GetType());
                    if (nextNodeNumber <= 0)
                    {
                        nextNodeNumber = 1;
                    }
                    dest.Id = nextNodeNumber;
                }
                dest.Height = src.Height;
                dest.Width = src.Width;
                // Target shapes are copied from TargetLocation rather than from Location.
                if (!(src is TargetShape))
                {
                    dest.X = src.Location.X;
                    dest.Y = src.Location.Y;
                }
                else
                {
                    dest.X = (float)((TargetShape)src).TargetLocation.X;
                    dest.Y = (float)((TargetShape)src).TargetLocation.Y;
                }
                dest.ZOrder = src.ZOrder;
                // Only a solid colour fill is copied to Background; image fills and other fill
                // kinds leave Background unchanged.
                if (((Nevron.Diagram.NStyleableElement)src).Style != null && ((Nevron.Diagram.NStyleableElement)src).Style.FillStyle != null)
                {
                    if (((Nevron.Diagram.NStyleableElement)src).Style.FillStyle is Nevron.GraphicsCore.NColorFillStyle)
                    {
                        dest.Background = ((Nevron.GraphicsCore.NColorFillStyle)((Nevron.Diagram.NStyleableElement)src).Style.FillStyle).Color;
                    }
                }
                if (((Nevron.Diagram.NStyleableElement)src).Style != null && ((Nevron.Diagram.NStyleableElement)src).Style.StrokeStyle != null)
                {
                    dest.Border = ((Nevron.Diagram.NStyleableElement)src).Style.StrokeStyle.Color;
                }
                // Text settings are copied only into TextNode models, with EmSize cast to byte, so
                // 10 gives 10. Only the Verdana, Arial and Times New Roman names and the plain
                // Regular, Bold and Italic styles are mapped. Any other name, or a combined style
                // such as bold italic, leaves the previous value.
                if (((Nevron.Diagram.NStyleableElement)src).Style != null && ((Nevron.Diagram.NStyleableElement)src).Style.TextStyle != null && dest is TextNode)
                {
                    ((TextNode)dest).TextSize = (byte)((Nevron.Diagram.NStyleableElement)src).Style.TextStyle.FontStyle.EmSize.Value;
                    switch (((Nevron.Diagram.NStyleableElement)src).Style.TextStyle.FontStyle.Name)
                    {
                        case "Verdana":
                            ((TextNode)dest).Font = FontFamilyKeys.Verdana;
                            break;
                        case "Arial":
                            ((TextNode)dest).Font = FontFamilyKeys.Arial;
                            break;
                        case "Times New Roman":
                            ((TextNode)dest).Font = FontFamilyKeys.TimesNewRoman;
                            break;
                    }
                    switch (((Nevron.Diagram.NStyleableElement)src).Style.TextStyle.FontStyle.Style)
                    {
                        case FontStyle.Regular:
                            ((TextNode)dest).TextStyle = FontStyleKeys.Normal;
                            break;
                        case FontStyle.Bold:
                            ((TextNode)dest).TextStyle = FontStyleKeys.Bold;
                            break;
                        case FontStyle.Italic:
                            ((TextNode)dest).TextStyle = FontStyleKeys.Italic;
                            break;
                    }
                }
                // Target shapes pass false, since their text lives in the TargetNode fields that
                // OnNodeInserted sets.
                if (copyText)
                {
                    dest.Text = src.Text;
                }
            }
            finally
            {
                dest.EndUpdate();
            }
            return dest;
        }
        /// <summary>
        /// Fills in only the style parts that are missing, so styles already on a shape are kept;
        /// target shapes and shapes without a style are left alone. A missing fill or stroke takes
        /// the target's default fill or border colour. A text shape without a text style gets Arial
        /// at size 10 in the default fill colour.
        /// </summary>
        private void SetDefaultShapeStyles(NShape shape)
        {
            if (shape == null || ((Nevron.Diagram.NStyleableElement)shape).Style == null ||
                (shape is TargetShape))
            {
                return;
            }
            if (((Nevron.Diagram.NStyleableElement)shape).Style.FillStyle == null)
            {
                ((Nevron.Diagram.NStyleableElement)shape).Style.FillStyle = new Nevron.GraphicsCore.NColorFillStyle(this.Controller.Target.DefaultFillColor);
            }
            if (((Nevron.Diagram.NStyleableElement)shape).Style.StrokeStyle == null)
            {
                ((Nevron.Diagram.NStyleableElement)shape).Style.StrokeStyle = new Nevron.GraphicsCore.NStrokeStyle(this.Controller.Target.DefaultBorderColor);
            }

            if (shape is Nevron.Diagram.NTextShape)
            {
                if (((Nevron.Diagram.NStyleableElement)shape).Style.TextStyle == null)
                {
                    ((Nevron.Diagram.NStyleableElement)shape).Style.TextStyle = new Nevron.GraphicsCore.NTextStyle(new Nevron.GraphicsCore.NFontStyle(FontFamilyKeys.Arial.ToString(), 10f, FontStyle.Regular), this.Controller.Target.DefaultFillColor);
                }
            }
        }
        /// <summary>
        /// Passes the path as the argument to explorer through the shell, which opens a file with
        /// its associated program or shows a folder. An empty path does nothing, and a start
        /// failure is published as an error naming the path.
        /// </summary>
        private void OpenFilePathDefaultEditor(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }
            try
            {
                ProcessStartInfo info = new ProcessStartInfo();
                info.FileName = "explorer";
                info.Arguments = filePath;
                info.UseShellExecute = true;
                Process process = new Process();
                process.StartInfo = info;
                process.Start();
            }
            catch (Exception)
            {
                this.Publisher.Publish(this, string.Format(Resources.Strings.TargetSettingsExportOpnFileError, filePath), PublishLevels.Error);
            }
        }

        /// <summary>
        /// Must be assigned before the form loads, because the Load handler, Model and most
        /// handlers read through it.
        /// </summary>
        public Interfaces.IController Controller { get; set; }

        /// <summary>
        /// Reads through Controller on every access, so it throws while Controller is null.
        /// </summary>
        public Interfaces.IModel Model => this.Controller.Model;

        /// <summary>
        /// Asks the user to restart after the storage settings change; OK restarts the whole
        /// application.
        /// </summary>
        public void OnStorageSettingsChangedEvent() {
            if(DialogResult.OK == MessageBox.Show(Strings.ModelHasChangedNewStart, Strings.ApplicationAllowRestartCation, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)) {
                System.Windows.Forms.Application.Restart();
            }
        }
        /// <summary>
        /// Restarts at once when the model allows automatic restarts. Otherwise it asks, naming the
        /// new language, and restarts only on OK.
        /// </summary>
        private void OnLanguageChangeEvent(object sender, ModelEventArgs args) {
            if(this.Model.IsAutoRestartAfterLanguageChange) {
                System.Windows.Forms.Application.Restart();
                return;
            }
            var langName = this.Model.Language.DisplayName;
            var text = String.Format(Resources.Strings.ViewLanguageChangeRestartText, langName);
            var caption = Resources.Strings.ViewLanguageChangeRestartTitle;
            if(DialogResult.OK == MessageBox.Show(text, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)) {
                System.Windows.Forms.Application.Restart();
            }
        }

        /// <summary>
        /// Only a language change is acted on; every other settings key is ignored here.
        /// </summary>
        public void OnSettingsChangedEvent(object sender, ModelEventArgs args) {
            var property = args.Key;
            if(property != ModelPropertyKeys.ChangeLanguage) {
                return;
            }
            OnLanguageChangeEvent(sender, args);
        }

        #region Events

        /// <summary>
        /// Raised by FireOnViewChangedEvent with null event data, so handlers must not rely on the
        /// arguments.
        /// </summary>
        public event EventHandler<ViewEventArgs> OnViewChangedEvent;

        private void FireOnViewChangedEvent() {
            if(OnViewChangedEvent != null) {
                OnViewChangedEvent(this, null);
            }
        }
        /// <summary>
        /// Applies the model's language, or en-US when there is no model, to both the formatting
        /// culture and the UI culture of the current thread.
        /// </summary>
        private void SetCultureInfo() {
            var cultureInfo = this.Model != null ? this.Model.Language : new System.Globalization.CultureInfo("en-US");
            System.Threading.Thread.CurrentThread.CurrentCulture = cultureInfo;
            System.Threading.Thread.CurrentThread.CurrentUICulture = cultureInfo;
        }
        /// <summary>
        /// From another thread, the culture is applied asynchronously on the UI thread through
        /// BeginInvoke, so the culture that changes is the UI thread's, not the caller's.
        /// </summary>
        private void SetCultureInfoSafely() {
            if(this.InvokeRequired) {
                this.BeginInvoke(new MethodInvoker(SetCultureInfo));
                return;
            }
            SetCultureInfo();
        }
        /// <summary>
        /// Assigned in the Load handler before anything that can publish; LoadDocument,
        /// SaveCurrentDocument, the close handlers and the export file opener use it.
        /// </summary>
        private Common.EventHandler Publisher { get; set; }
        #endregion
        /// <summary>
        /// Runs once the window is visible. Without a target, the global settings dialog is shown.
        /// On OK, the chosen target goes to the controller and to the active document's model, the
        /// background image is applied, the document is initialized again and
        /// InitializePropertyGrid enables the grid. Cancelling leaves Target null and the grid
        /// disabled.
        /// </summary>
        private void Form1_Shown(object sender, EventArgs e)
        {
           if(this.Controller.Target==null)
            {
                var dialog = new TargetGlobalSettingsDialog(this.Controller.Target, this.Controller.Model, true);
                if (DialogResult.OK == dialog.ShowDialog()){
                    this.Controller.Target = dialog.Target;

                    var documentModel = this.activeDocument.Tag as IDocument;
                    if (documentModel != null) {
                        documentModel.Target = this.Controller.Target;
                    }
                    this.activeDocument.SetBackgroundImage(dialog.Target.ImageFilePath, this);
                    this.activeDocument.Initialize();
                    InitializePropertyGrid();
                }
            }
        }
        /// <summary>
        /// Publisher is assigned first because the UI setup can load a document, and load errors
        /// are published through it.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e){
            Publisher = Common.EventHandler.Instance;
            InitializeUIControls();
            InitializeUITexts();
            Publisher.Publish(this, Strings.ApplicationStarted, PublishLevels.Info, ErrorCodes.Void);
            Publisher.OnEventReceived += this.OnPublisherEventReceived;
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// The tree is cleared, then whatever LoadDocument returns goes to InitializeDocumentUI;
        /// null leaves the previous document active.
        /// </summary>
        private void OnOpenDocumentFinishedEvent(object sender, OpenDocumentEventArgs args)
        {
            if (args == null) { return; }
            InitializeNodeTreeView();
            var document = LoadDocument(args.DocumentPath);
            InitializeDocumentUI(document);
            InitializePropertyGrid();
        }
        /// <summary>
        /// Saving happens here, not in the command. On success the path becomes the last document,
        /// and the file name without its extension is added to the history unless it is already
        /// listed or equals the default project name; a file named plan with any extension adds
        /// plan.
        /// </summary>
        private void OnSaveDocumentFinishedEvent(object sender, SaveDocumentEventArgs e)
        {
            if (e.Cancel)
            {
                return;
            }

            if (SaveCurrentDocument(e.FilePath))
            {
                this.Model.LastDocumentPath = e.FilePath;
                var projectName = Path.GetFileNameWithoutExtension(e.FilePath);
                const int MaxHistoryCount = 10;
                if (!this.Model.DocumentHistory.Exists(d => d.Equals(projectName)) && !Strings.ProjectNameDefault.Equals(projectName))
                {
                    this.Model.DocumentHistory.Add(projectName);
                }
                // Trimming starts at index 1, so the first history entry is always kept.
                if (this.Model.DocumentHistory.Count > MaxHistoryCount)
                {
                    this.Model.DocumentHistory.RemoveRange(1, this.Model.DocumentHistory.Count - MaxHistoryCount - 1);
                }
            }
        }

        /// <summary>
        /// Same steps as opening, using the document the command created.
        /// </summary>
        private void OnNewDocumentFinishedEvent(object sender, NewDocumentEventArgs args)
        {
            if (args == null) { return; }
            InitializeNodeTreeView();
            InitializeDocumentUI(args.Document);
            InitializePropertyGrid();
        }
        private void OnPublisherEventReceived(object sender, MessageHandlerEventArgs e)
        {
        }
        /// <summary>
        /// Publishes the close message after the form has closed.
        /// </summary>
        private void MainForm_FormClosed(object sender, FormClosedEventArgs e) {
            Publisher.Publish(this, Strings.ApplicationClosed, PublishLevels.Info);
        }

        /// <summary>
        /// A modified document prompts for saving first and runs the command at id 2, which
        /// InitializeToolbarUI filled with SaveDocumentCommand; the cast throws if some other
        /// command sits there. The exit confirmation comes afterwards, so a document can be saved
        /// and the close still cancelled. Window bounds are stored only when the close goes ahead.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e) {
            if(activeDocument != null && activeDocument.IsModified) {
                if (DialogResult.Yes == MessageBox.Show(Strings.ApplicationSaveChangesBeforeExitDialogText, Strings.ApplicationSaveChangesBeforeExitDialogTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)) {
                    NDiagramCommander commander = this.nDiagramCommandBarsManager.Commander;
                    var saveCommand = (Diagram.Commands.SaveDocumentCommand)commander.Commands.GetCommandFromId(2);
                    saveCommand.Execute();
                }
            }
            if (this.Model.ShowExitDialog && DialogResult.OK != MessageBox.Show(Strings.CancelAppExitText, Strings.CancelAppExitCaptionText, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)){
                Publisher.Publish(this, Strings.ApplicationCloseCancel, PublishLevels.Info);
                e.Cancel = true;
                return;
            }
            this.Model.FormLocation = this.Location;
            this.Model.FormSize = this.Size;
        }
        /// <summary>
        /// A left click whose hit node is the document itself, meaning empty drawing space, shows
        /// the document model in the property grid.
        /// </summary>
        private void OnDrawingDocumentMouseDown(NNodeMouseEventArgs args)
        {
            MouseButtons lButton = args.Button;
            var lDocument = (Diagram.DrawingDocument)args.Node;
            if (lButton == MouseButtons.Left)
            {
                if (args.HitNode == args.Node)
                {
                    this.propertyGrid.SelectedObject = lDocument.Tag;
                    this.propertyGrid.Refresh();
                    return;
                }
            }
        }
        /// <summary>
        /// Starts the file dialog in the last import folder and remembers the folder of the chosen
        /// file. Only when a file was picked and the document's Tag is a Document is the path
        /// stored on the model and the grid refreshed.
        /// </summary>
        private void OnDocumentContextMenuBackgroundImageMenuClick(object sender, EventArgs e)
        {
            var path = string.Empty;
            using (var file = new OpenFileDialog())
            {
                if (!string.IsNullOrEmpty(Model.ImportFilePath))
                {
                    file.InitialDirectory = Model.ImportFilePath;
                }
                file.Filter = Resources.Strings.ProjectImagePathDialogFilter;
                if (file.ShowDialog() == DialogResult.OK)
                {
                    this.Model.ImportFilePath = Path.GetDirectoryName(file.FileName);
                    path = file.FileName;
                }
            }
            if (!string.IsNullOrEmpty(path))
            {
                var document =this.activeDocument.Tag as Document;
                if(document != null) {
                    document.BackgroundImagePath = path;
                    this.propertyGrid.Update();
                    this.propertyGrid.Refresh();
                }
            }
        }
        /// <summary>
        /// Builds a model node for a newly inserted shape. The type checks run in order and the
        /// first match wins, so TargetShape is tested before the stock shape types, and unknown
        /// kinds get no model. A matched shape gets its missing default styles, its geometry copied
        /// into the model, a property-change subscription, the model as Tag and the model's
        /// tooltip. Target shapes are then brought to the front, and the model is added to the
        /// tree.
        /// </summary>
        private void OnNodeInserted(NChildNodeEventArgs args)
        {
            INode currentModel = null;
            NShape currentShape = null;
            bool copyText = true;
            if (args.Child is TargetShape) {
                currentShape = (TargetShape)args.Child;
				// Target models take the first free channel number and copy channel, unit, value,
				// alignment and font size from the shape inside one update block. Text is not
				// copied again later because copyText is set to false.
				currentModel = new TargetNode(this.Controller.Target){
					ChannelNumber = GetNextChannelNumber()
				};
                currentModel.BeginUpdate();
                copyText = false;
                ((TargetNode)currentModel).ChannelName = ((TargetShape)currentShape).ChannelName;
                // The model first takes the shape's channel name; when that name is empty, the
                // shape is given the model's name instead.
                if (string.IsNullOrEmpty(((TargetShape)currentShape).ChannelName))
                {
                    ((TargetShape)currentShape).ChannelName = ((TargetNode)currentModel).ChannelName;
                }
                ((TargetNode)currentModel).IsChannelNameShown = ((TargetShape)currentShape).IsChannelNameShown;
                ((TargetNode)currentModel).ChannelUnit = ((TargetShape)currentShape).Unit;
                ((TargetNode)currentModel).Text = ((TargetShape)currentShape).Value;
                ((TargetNode)currentModel).TextOrientation = (TextOrientationKeys)((TargetShape)currentShape).TextAlign;
                ((TargetNode)currentModel).FontSize = (FontSizeKeys)((TargetShape)currentShape).FontSize;
                currentModel.EndUpdate();
            }
            else if (args.Child is Nevron.Diagram.NRectangleShape) {
                currentShape = (Nevron.Diagram.NRectangleShape)args.Child;
                currentModel = new RectangleNode(this.Controller.Target);
            }
            else if (args.Child is Nevron.Diagram.NEllipseShape) {
                currentShape = (Nevron.Diagram.NEllipseShape)args.Child;
                currentModel = new EllipseNode(this.Controller.Target);
            }
            else if (args.Child is Nevron.Diagram.NEllipticalArcShape) {
                currentShape = (Nevron.Diagram.NEllipticalArcShape)args.Child;
                currentModel = new EllipticalArcNode(this.Controller.Target);
            }
            else if (args.Child is Nevron.Diagram.NLineShape) {
                currentShape = (Nevron.Diagram.NLineShape)args.Child;
                currentModel = new LineNode(this.Controller.Target);
            }
            else if (args.Child is Nevron.Diagram.NPolygonShape) {
                currentShape = (Nevron.Diagram.NPolygonShape)args.Child;
                currentModel = new PolygonNode(this.Controller.Target);
            }
            else if (args.Child is Nevron.Diagram.NPolylineShape) {
                currentShape = (Nevron.Diagram.NPolylineShape)args.Child;
                currentModel = new PolylineNode(this.Controller.Target);
            }
            else if (args.Child is Nevron.Diagram.NTextShape) {
                currentShape = (Nevron.Diagram.NTextShape)args.Child;
                currentModel = new TextNode(this.Controller.Target);
            }
            else if (args.Child is Nevron.Diagram.NGroup) {
                // Group bounds are refreshed before CopyCommonProperties reads the group's size
                // and position.
                currentShape = (Nevron.Diagram.NGroup)args.Child;
                ((Nevron.Diagram.NGroup)currentShape).UpdateModelBounds();
                currentModel = new GroupNode(this.Controller.Target);
            }
            if (currentModel == null || currentShape == null){
                return;
            }
            SetDefaultShapeStyles(currentShape);
            CopyCommonProperties(currentModel,currentShape, copyText);
            currentModel.OnPropertyChanged += this.OnNodePropertyChanged;
            //Set unique guid to the node
            currentShape.UniqueId = currentModel.Uuid;
            // UniqueId, set just above, must equal the model's Uuid: GetElementByUuid relies on it
            // to find the shape for every model property change, tree selection and tree delete.
            currentShape.Tag = currentModel;
            Nevron.Diagram.NStyle.SetInteractivityStyle(currentShape, new Nevron.GraphicsCore.NInteractivityStyle(currentModel.Tooltip));
            // Called on every insert, including the insert of a shape that is not a target shape.
            activeDocument.BringNodesToFront(typeof(TargetShape));
            this.nodeTreeView.AddNode(currentModel);
        }
        /// <summary>
        /// Applies document model changes to the active document: the background image path, border
        /// visibility and horizontal guideline visibility. Other keys are ignored.
        /// </summary>
        private void OnDocumentPropertyChangeEvent(object sender, DocumentPropertyChangeArgs e) {
            switch(e.Key) {
            case DocumentPropertyChangeKeys.BackgroundImage:
                this.activeDocument.SetBackgroundImage(e.String, this);
                break;
            case DocumentPropertyChangeKeys.BorderVisibility:
                this.activeDocument.SetBorderStyleVisible(e.Boolean, this);
                break;
            case DocumentPropertyChangeKeys.GuidelineVisibility:
                this.activeDocument.SetHorizontalGuidelinesVisible(e.Boolean, this);
                break;
            }
        }
        /// <summary>
        /// After a shape's transform changes, its geometry and styles are copied back into the
        /// model already in Tag, which keeps that model's Id. A shape with no INode Tag gives a
        /// null dest, and nothing is copied.
        /// </summary>
        private void OnNodeTransformChanged(NNodeEventArgs args)
        {
            var child = args.Node as NShape;
            if (child != null)
            {
                var copyText = !(child is TargetShape);
                CopyCommonProperties(child.Tag as INode,(NShape)args.Node, copyText);
            }
        }
        /// <summary>
        /// Unsubscribes the shape's model and removes its tree entry; a shape with no model is
        /// removed from the tree by its UniqueId instead.
        /// </summary>
        private void OnNodeRemoved(NChildNodeEventArgs args)
        {
            var child = args.Child as NShape;
            if (child != null)
            {
                if (child.Tag is INode)
                {
                    var currentModel = (INode)child.Tag;
                    currentModel.OnPropertyChanged -= this.OnNodePropertyChanged;
                    this.nodeTreeView.RemoveNode(currentModel);
                }
                else {
                    nodeTreeView.RemoveNode(child.UniqueId);
                }
            }
        }
        /// <summary>
        /// When the view is about to show another document, that document is made active and the
        /// grid is updated; null arguments are ignored.
        /// </summary>
        private void OnDrawingViewDisplayedDocumentChanging(NDocumentCancelEventArgs args){
            if (args == null) { return; }
            InitializeDocumentUI(args.Document);
            InitializePropertyGrid();
        }
        private void OnDrawingViewDisplayedDocumentChanged(NDocumentEventArgs args){
        }
        /// <summary>
        /// Keeps the model in step while dragging. splitContainer1 splits left and right, so SplitX
        /// is its distance; splitContainer2 is horizontal, so SplitY is its distance.
        /// </summary>
        private void OnSplitContainerSplitterMoving(object sender, SplitterCancelEventArgs e){
            if (sender.Equals(this.splitContainer1)) {
                this.Model.SplitterDistance = e.SplitX;
            }
            else if (sender.Equals(this.splitContainer2))
            {
                this.Model.SplitterDistance2 = e.SplitY;
            }
        }
        /// <summary>
        /// Records the final distance once the drag ends, using the same mapping as while moving.
        /// </summary>
        private void OnSplitContainerSplitterMoved(object sender, SplitterEventArgs e){
            if (sender.Equals(this.splitContainer1)){
                this.Model.SplitterDistance = e.SplitX;
            }
            else if (sender.Equals(this.splitContainer2)){
                this.Model.SplitterDistance2 = e.SplitY;
            }
        }
        /// <summary>
        /// Model nodes may raise changes off the UI thread. BeginInvoke queues the work and returns
        /// at once, so the shape is updated later on the UI thread from the values carried in the
        /// arguments.
        /// </summary>
        private void OnNodePropertyChanged(object sender, NodePropertyChangeArgs e)
        {
            if (this.InvokeRequired) {
                this.BeginInvoke(new OnNodePropertyChangedSafelyDelegate(OnNodePropertyChangedSafely), sender, e);
                return;
            }
          
            OnNodePropertyChangedSafely(sender, e);
        }
        private delegate void OnBeforeSelectionChangeEventSafelyDelegate(object sender, BeforeSelectionChangeEventArgs e);
        /// <summary>
        /// Selects the shape of the node the tree is switching to, then refreshes and focuses the
        /// view. With no next node or no matching shape, the selection is cleared and the grid
        /// falls back to the document's model.
        /// </summary>
        private void OnBeforeSelectionChangeEventSafely(object sender, BeforeSelectionChangeEventArgs e)
        {
            if (e.NextNode != null)
            {
                INElement ele = GetElementByUuid(e.NextNode.Uuid);
                if (ele != null)
                {
                    this.View.Selection.SingleSelect(ele);
                    this.View.Refresh();
                    this.View.Focus();
                    return;
                }
            }
            this.View.Selection.DeselectAll();
            this.View.SmartRefresh();
            this.propertyGrid.SelectedObject = activeDocument.Tag;
            this.propertyGrid.Refresh();
        }
        private delegate void OnDeleteSetectedNodeEventSafelyDelegate(object sender, NodeDeleteEventArgs e);
        /// <summary>
        /// Removes the shape of the deleted tree node from the active layer. When no node or shape
        /// is found, the view deselects everything and the grid shows the document model instead.
        /// </summary>
        private void OnDeleteSetectedNodeEventSafely(object sender, NodeDeleteEventArgs e)
        {
            if (e.DeleteNode != null)
            {
                INElement ele = GetElementByUuid(e.DeleteNode.Uuid);
                if (ele != null)
                {
                    this.activeDocument.ActiveLayer.RemoveChild(ele);
                    return;
                }
            }
            this.View.Selection.DeselectAll();
            this.View.SmartRefresh();
            this.propertyGrid.SelectedObject = activeDocument.Tag;
            this.propertyGrid.Refresh();
        }
        /// <summary>
        /// Maps a model change to the shape with the same UniqueId; if there is none, nothing
        /// happens. Applied keys reach a single refresh of all views at the end, while Id,
        /// ChangeType and unlisted keys return before it. Several Update methods clamp values out
        /// of range by writing them back to the model rather than changing the shape.
        /// </summary>
        private void OnNodePropertyChangedSafely(object sender, NodePropertyChangeArgs e)
        {
            var child = this.GetElementByUuid(e.Uuid) as NShape;
            if (child == null)
            {
                return;
            }
            switch (e.Key)
            {
                default:
                    return;
                case NodePropertyChangeKeys.X:
                    this.UpdateLocationX(child, e.Integer);
                    break;
                case NodePropertyChangeKeys.Y:
                    this.UpdateLocationY(child, e.Integer);
                    break;
                case NodePropertyChangeKeys.Id:
                    return;
                case NodePropertyChangeKeys.Text:
                    this.UpdateText(child, e.String);
                    break;
                case NodePropertyChangeKeys.Name:
                    // Names need no clamping, so they are set on the shape directly.
                    child.Name = e.String;
                    break;
                case NodePropertyChangeKeys.Height:
                    this.UpdateHeight(child, e.Float);
                    break;
                case NodePropertyChangeKeys.Width:
                    this.UpdateWidth(child, e.Float);
                    break;
                case NodePropertyChangeKeys.ZOrder:
                    this.UpdateZOrder(child, e.Integer);
                    break;
                case NodePropertyChangeKeys.FontSize:
                    this.UpdateFontSize(child, e.Integer);
                    break;
                case NodePropertyChangeKeys.FontStyle:
                    UpdateFontStyle(child, e.Integer);
                    break;
                case NodePropertyChangeKeys.FontFamily:
                    UpdateFontFamily(child, e.Integer);
                    break;
                case NodePropertyChangeKeys.TextAlign:
                    this.UpdateTextAlign(child, e.Integer);
                    break;
                case NodePropertyChangeKeys.UnitText:
                    this.UpdateUnit(child, e.String);
                    break;
                case NodePropertyChangeKeys.ChannelNameShown:
                    this.UpdateIsChannelNameShown(child, e.Bool);
                    break;
                case NodePropertyChangeKeys.ChannelNumber:
                    this.UpdateChannelNumber(child, e.Integer);
                    break;
                case NodePropertyChangeKeys.ChannelName:
                    this.UpdateChannelName(child, e.String);
                    break;
                case NodePropertyChangeKeys.ChangeType:
                    return;
                case NodePropertyChangeKeys.Background:
                    this.UpdateFillColor(child, e.Color);
                    break;
                case NodePropertyChangeKeys.Border:
                    this.UpdateBorderColor(child, e.Color);
                    break;
                case NodePropertyChangeKeys.BackgroundImage:
                    this.UpdateBackgroundImage(sender, child, e.String);
                    break;
            }
            this.nDrawingView.Document.UpdateAllViews();
        }
        /// <summary>
        /// Clears the tree selection on every deselect. The grid is left as it is when it shows the
        /// document model or when the deselected node is an NCustomPath.
        /// </summary>
        private void OnDrawingViewNodeDeselected(NNodeEventArgs args){
            this.nodeTreeView.SelectNode(null);
            if (this.propertyGrid.SelectedObject is IDocument){
                return;
            }
            if (args.Node is Nevron.Diagram.NCustomPath){
                return;
            }
            this.propertyGrid.SelectedObject = null;
            this.propertyGrid.Refresh();
        }
        /// <summary>
        /// Nodes that are not an NDiagramElement empty the grid; others are selected in the tree,
        /// and their Tag model goes to the grid.
        /// </summary>
        private void OnDrawingViewNodeSelected(NNodeEventArgs args){
            var nshape = args.Node as NDiagramElement;
            if (nshape == null){
                this.propertyGrid.SelectedObject = null;
                this.propertyGrid.Refresh();
                return;
            }
            this.nodeTreeView.SelectNode(((NShape)args.Node).Tag as INode);
            this.propertyGrid.SelectedObject = nshape.Tag;
            this.propertyGrid.Refresh();
        }
        /// <summary>
        /// Keeps TargetNodeTool exclusive of the other tools. When it is the tool being enabled,
        /// every other enabled tool is disabled and the target tool is activated. When another tool
        /// is enabled, an active target tool is deactivated. Nothing happens if the view has no
        /// TargetNodeTool.
        /// </summary>
        private void nDrawingView_ToolEnabled(object sender, EventArgs e) {
            var tool = this.nDrawingView.Controller.Tools.GetToolByName(TargetNodeTool.ToolName);
            if(tool == null) {
                return;
            }
            if(tool == sender) {
                foreach(NTool cTool in this.nDrawingView.Controller.Tools) {
                    if(!cTool.Enabled || cTool == sender) {
                        continue;
                    }
                    this.nDrawingView.Controller.Tools.DisableTools(cTool.Name);
                    tool.Activate();
                }
            }
            else {
                if(tool != sender && tool.IsActive) {
                    tool.Deactivate();
                }
            }
        }
        /// <summary>
        /// Nothing is shown for a failed export. Otherwise, each file or folder that the model asks
        /// to open is opened, and a summary naming the export path is shown; the extra hint text is
        /// added only when none of the three open options is on.
        /// </summary>
        private void OnTargetSettingsExportFinishedEvent(object sender, TargetSettingsExportEventArgs e) {
            if(!e.HasSuccessfullyExported) {
                return;
            }
            if(this.Model.OpenIniFileAfterExport) {
                this.OpenFilePathDefaultEditor(e.SettingsPath);
            }
            if(this.Model.OpenImageFileAfterExport) {
                this.OpenFilePathDefaultEditor(e.ImagePath);
            }
            if(this.Model.OpenPathAfterExport) {
                this.OpenFilePathDefaultEditor(e.ExportPath);
            }
            string exportPath = e.ExportPath;
            bool someOpenFilePath = this.Model.OpenImageFileAfterExport || this.Model.OpenIniFileAfterExport || this.Model.OpenPathAfterExport;
            var msg = string.Format(Resources.Strings.TargetExportSuccessInfoText, e.HasSuccessfullyExported ? Resources.Strings.TargetExportSuccessSuccessStateText : Resources.Strings.TargetExportSuccessUnSuccessStateText, exportPath, someOpenFilePath ? string.Empty : Resources.Strings.TargetExportSuccessInfoText1);
            MessageBox.Show(msg, Resources.Strings.TargetExportSuccessInfoTitle, MessageBoxButtons.OK);
        }
        /// <summary>
        /// Tree selection changes may arrive off the UI thread and are queued onto it with
        /// BeginInvoke.
        /// </summary>
        private void OnBeforeSelectionChangeEvent(object sender, BeforeSelectionChangeEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new OnBeforeSelectionChangeEventSafelyDelegate(OnBeforeSelectionChangeEventSafely), sender, e);
                return;
            }
            OnBeforeSelectionChangeEventSafely(sender, e);
        }
        /// <summary>
        /// Tree delete requests are marshalled the same way before the shape is removed.
        /// </summary>
        private void OnNodeDeleteEvent(object sender, NodeDeleteEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new OnDeleteSetectedNodeEventSafelyDelegate(OnDeleteSetectedNodeEventSafely), sender, e);
                return;
            }
            OnDeleteSetectedNodeEventSafely(sender, e);
        }
       
        /// <summary>
        /// Right-clicks hit-test 2D shapes at the mouse position. Over a shape the view gets no
        /// context menu; over empty space it gets the document menu. Any other button clears the
        /// menu.
        /// </summary>
        private void OnViewMouseDown(object sender, MouseEventArgs e)
        {
            //show document context menu when the user has clicks somewhere to the document outside of
            //any node shape.
            if (e.Button == MouseButtons.Right)
            {
                var nodes = this.View.Document.HitTest(new Nevron.GraphicsCore.NPointF(e.Location),-1,Nevron.Diagram.Filters.NFilters.Shape2D,this.View.ProvideDocumentHitTestContext());
                //The shape has been clicked. The context menu can't be shown.
                if (nodes.Count > 0)
                {
                    this.View.ContextMenu = null;
                    return;
                }
                //Show document context menu.
                this.View.ContextMenu = this.documentContextMenu;
            }
            else
            {
                this.View.ContextMenu = null;
            }
        }

        /// <summary>
        /// Runs before each replacement align command and sets UseOriginalLocation on every target
        /// shape in the current selection.
        /// </summary>
        private void OnBeforeAlignCommandsEvent(object sender, AlignCommandEventArgs e)
        {
            foreach (var node in this.View.Selection.Nodes)
            {
                if(node is TargetShape)
                {
                    ((TargetShape)node).UseOriginalLocation = true;
                }
            }
        }

        /// <summary>
        /// Disposes the designer's component container only when disposing, then lets the base form
        /// dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The top panel hosts the command bars, and splitContainer1 puts the
        /// drawing view on the left and splitContainer2 on the right, with the property grid above
        /// the node tree. It also wires the view's document, selection and tool events and the
        /// form's load, shown, closing and closed events. InitializeUIControls and
        /// InitializeSplitterUI replace the designer sizes and splitter distances at load.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.topPanel = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.nDrawingView = new DrawingView();
            this.nDrawingDocument = new DrawingDocument();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.panel2 = new System.Windows.Forms.Panel();
            this.nodeTreeView = new NodeTreeView();
            this.nDiagramCommandBarsManager = new Nevron.Diagram.WinForm.Commands.NDiagramCommandBarsManager();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nDiagramCommandBarsManager)).BeginInit();
            this.SuspendLayout();
            // 
            // topPanel
            // 
            this.topPanel.BackColor = System.Drawing.Color.FromArgb(160, 160, 160);
            this.topPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.topPanel.Location = new System.Drawing.Point(0, 0);
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new System.Drawing.Size(1422, 81);
            this.topPanel.TabIndex = 0;
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.Color.FromArgb(249, 250, 253);
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 81);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.nDrawingView);
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new System.Drawing.Size(1422, 749);
            this.splitContainer1.SplitterDistance = 959;
            this.splitContainer1.TabIndex = 1;
            // 
            // nDrawingView
            // 
            this.nDrawingView.AllowDrop = true;
            this.nDrawingView.DesignTimeState = ((Nevron.Diagram.NBinaryState)(resources.GetObject("nDrawingView.DesignTimeState")));
            this.nDrawingView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nDrawingView.Document = this.nDrawingDocument;
            this.nDrawingView.Location = new System.Drawing.Point(0, 0);
            this.nDrawingView.Name = "nDrawingView";
            this.nDrawingView.RenderTechnology = Nevron.GraphicsCore.RenderTechnology.GDIPlus;
            this.nDrawingView.Size = new System.Drawing.Size(959, 749);
            this.nDrawingView.TabIndex = 0;
            this.nDrawingView.DisplayedDocumentChanging += new Nevron.Diagram.DocumentCancelEventHandler(this.OnDrawingViewDisplayedDocumentChanging);
            this.nDrawingView.DisplayedDocumentChanged += new Nevron.Diagram.DocumentEventHandler(this.OnDrawingViewDisplayedDocumentChanged);
            this.nDrawingView.NodeSelected += new Nevron.Dom.NodeEventHandler(this.OnDrawingViewNodeSelected);
            this.nDrawingView.NodeDeselected += new Nevron.Dom.NodeEventHandler(this.OnDrawingViewNodeDeselected);
            this.nDrawingView.ToolEnabled += new System.EventHandler(this.nDrawingView_ToolEnabled);
            // 
            // nDrawingDocument
            // 
            this.nDrawingDocument.DesignTimeState = ((Nevron.Diagram.NBinaryState)(resources.GetObject("nDrawingDocument.DesignTimeState")));
            // 
            // splitContainer2
            // 
            this.splitContainer2.BackColor = System.Drawing.Color.FromArgb(249, 250, 253);
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer2.Panel1.Controls.Add(this.panel1);
            this.splitContainer2.Panel2.Controls.Add(this.panel2);
            this.splitContainer2.Size = new System.Drawing.Size(459, 749);
            this.splitContainer2.SplitterDistance = 344;
            this.splitContainer2.SplitterWidth = 10;
            this.splitContainer2.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.propertyGrid);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(459, 344);
            this.panel1.TabIndex = 0;
            // 
            // propertyGrid
            // 
            this.propertyGrid.BackColor = System.Drawing.Color.FromArgb(249, 250, 253);
            this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid.HelpBackColor = System.Drawing.Color.FromArgb(249, 250, 253);
            this.propertyGrid.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.Size = new System.Drawing.Size(459, 344);
            this.propertyGrid.TabIndex = 1;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.nodeTreeView);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(459, 395);
            this.panel2.TabIndex = 0;
            // 
            // nodeTreeView
            // 
            this.nodeTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nodeTreeView.Location = new System.Drawing.Point(0, 0);
            this.nodeTreeView.Name = "nodeTreeView";
            this.nodeTreeView.Size = new System.Drawing.Size(459, 395);
            this.nodeTreeView.TabIndex = 1;
            // 
            // nDiagramCommandBarsManager
            // 
            this.nDiagramCommandBarsManager.AutoRefresh = true;
            this.nDiagramCommandBarsManager.LibraryBrowser = null;
            this.nDiagramCommandBarsManager.Palette.Scheme = (Nevron.UI.WinForm.Controls.ColorScheme)28;
            this.nDiagramCommandBarsManager.PanAndZoomControl = null;
            this.nDiagramCommandBarsManager.ParentControl = this.topPanel;
            this.nDiagramCommandBarsManager.PropertyBrowser = null;
            this.nDiagramCommandBarsManager.RefreshInterval = 300;
            this.nDiagramCommandBarsManager.StatusBar = null;
            this.nDiagramCommandBarsManager.View = this.nDrawingView;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1422, 830);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.topPanel);
            this.Name = "MainForm";
            this.Text = "Form1";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.Shown += new System.EventHandler(this.Form1_Shown);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nDiagramCommandBarsManager)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
