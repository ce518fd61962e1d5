/*
 * A Windows Forms user control that lets the user pick device or configuration nodes from a plant
 * tree on the left and collect them in a grid on the right. Initialize must run before Init,
 * because Init clears the binding list and reads the selection info that Initialize creates. Every
 * way of adding a node goes through AddSelectedNodes, which first runs CheckSelectedNode against
 * the type, count, parent, duplicate, device-merge and exclusion rules in PlantViewSelectorInfo.
 * ChangePageState then refreshes the two buttons and raises NodeSelectionChanged, saying whether
 * the list meets the minimum count. Topology service events rebuild or replace list entries on the
 * UI thread.
 */
namespace Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Jalvirio.Fdm.Common.Interfaces;
    using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
    using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
    using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Interfaces.Events;
    using Jalvirio.Fdm.Common.Interfaces.Exceptions;
    using Jalvirio.Fdm.Common.Interfaces.OptionService;
    using Jalvirio.Fdm.Common.Interfaces.Wizard;
    using Jalvirio.Fdm.Common.Resources.DataManagement;
    using Jalvirio.Fdm.Common.Resources.SharedUserInterface;
    using Jalvirio.Fdm.Common.SharedUserInterfaces.Properties;
    using Jalvirio.Shared.Logging;
    using Infragistics.Win.UltraWinGrid;

    public class PlantViewSelector : UserControl
    {

        /// <summary>
        /// Shared logger, used only to record database failures while a node is being added.
        /// </summary>
        private readonly EventLogger m_logger = EventLogger.Instance;

        /// <summary>
        /// Created in Initialize and bound to the grid, so adding or removing entries updates the
        /// grid directly. Stays null until Initialize runs, and CheckSelectedNode rejects every
        /// node while it is null.
        /// </summary>
        private BindingList<ISelectedNodeBinding> m_selectedNodesBindingList;
        private IDatabaseService m_databaseService;
        private IOptionService m_optionService;
        /// <summary>
        /// Set only on the first Init call, which is also when its events are subscribed; later
        /// Init calls keep this service. Dispose unsubscribes the handlers.
        /// </summary>
        private ITopologyService m_topologyService;
        /// <summary>
        /// Holds the rules (node type, minimum and maximum count, auto replace, exclusions) that
        /// CheckSelectedNode and ChangePageState enforce.
        /// </summary>
        private PlantViewSelectorInfo m_selectionInfo;
        private IDeviceAccessService m_deviceAccessService;
        private System.ComponentModel.IContainer components;
        private SplitContainer splitContainer1;
        private GroupBox groupBox2;
        private PlantView m_PlantView;
        private TableLayoutPanel tableLayoutPanel1;
        private GroupBox m_Title;
        private UltraGrid m_SelectedNodes;
        private Infragistics.Win.Misc.UltraButton m_AddButton;
        private Infragistics.Win.Misc.UltraButton m_RemoveButton;
        private ContextMenuStrip m_ContextMenu;
        private ToolStripMenuItem m_RemoveContextItem;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlantViewSelector" /> class.
        /// </summary>
        public PlantViewSelector()
        {
            // The flag starts true. Any fetched device or configuration with an invalid checksum
            // sets it false, and it returns to true only when RemoveSelectedNodes empties the
            // list.
            this.IsChecksumValid = true;
            this.InitializeComponent();
        }

        /// <summary>
        /// Initialize this instance with the selection info.
        /// </summary>
        /// <param name="info">The info.</param>
        public void Initialize(PlantViewSelectorInfo info)
        {
            // The rest of the control dereferences the info with no further null checks, so a null
            // info is rejected here.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            this.m_selectionInfo = info;
            // Both buttons stay disabled until ChangePageState or a plant view selection change
            // re-evaluates them.
            this.m_AddButton.Enabled = false;
            this.m_RemoveButton.Enabled = false;

            // Each call makes a new list, so an earlier selection is dropped and the grid is
            // rebound to the empty list.
            this.m_selectedNodesBindingList = new BindingList<ISelectedNodeBinding>();
            this.m_SelectedNodes.DataSource = this.m_selectedNodesBindingList;

            this.m_Title.Text = this.m_selectionInfo.SelectedNodeTitle;

            // The handlers are attached again on every call, so a second call to Initialize makes
            // each event run its handler twice.
            this.RegisterEventHandler();
            this.m_PlantView.TimeColumnsVisible = info.ShowTimeRanges;
            // Must come after the DataSource assignment above, because the grid columns that
            // SetRowHead indexes exist only once the grid is bound.
            this.SetRowHead(info.ShowSerialNumber, info.ShowTimeRanges);
        }

        /// <summary>
        /// Initialize this instance with database, topology and access control service object.
        /// </summary>
        /// <param name="topologyService">The topology service.</param>
        /// <param name="databaseService">The database service.</param>
        /// <param name="accessControlService">The access control service.</param>
        /// <param name="auditTrailService">The audit trail service.</param>
        /// <param name="optionService">The option service.</param>
        /// <param name="deviceAccessService">The device access service.</param>
        public void Init(ITopologyService topologyService, IDatabaseService databaseService, IAccessControlService accessControlService, IAuditTrailService auditTrailService, IOptionService optionService, IDeviceAccessService deviceAccessService)
        {
            // These services must be stored before the initial nodes are added below, because
            // AddSelectedNodes and CheckSelectedNode read the database service.
            this.m_databaseService = databaseService;
            this.m_optionService = optionService;
            this.m_deviceAccessService = deviceAccessService;
            // Subscribes only once. A later Init call with a different topology service still uses
            // the first one.
            if (this.m_topologyService == null)
            {
                this.m_topologyService = topologyService;
                this.m_topologyService.TopologyChanged += this.OnTopologyServiceTopologyChanged;
                this.m_topologyService.NodeChanged += this.TopologyServiceOnNodeChanged;
            }

            // Initial nodes pass through the normal add rules. A node that fails
            // CheckSelectedNode, or whose configuration is missing, is dropped without a message.
            this.m_selectedNodesBindingList.Clear();
            if (this.m_selectionInfo.InitialNodes != null)
            {
                foreach (IPlantNode plantNode in this.m_selectionInfo.InitialNodes)
                {
                    this.AddSelectedNodes(plantNode);
                }
            }

            this.m_PlantView.SupportLiveView = this.m_selectionInfo.SupportLiveView;
            // The two calls differ only in the ninth argument, which is true only when
            // configurations are the type being selected.
            if (this.m_selectionInfo.SelectedNodeType == PlantNodeType.Configuration)
            {
                this.m_PlantView.Init(this.m_databaseService, this.m_topologyService, accessControlService, auditTrailService, this.m_optionService, this.m_deviceAccessService, DeviceType.Invalid, false, true, this.m_selectionInfo.ShowConfigurationAsChild);
            }
            else
            {
                this.m_PlantView.Init(this.m_databaseService, this.m_topologyService, accessControlService, auditTrailService, this.m_optionService, this.m_deviceAccessService, DeviceType.Invalid, false, false, this.m_selectionInfo.ShowConfigurationAsChild);
            }
        }

        /// <summary>
        /// Changes the state of the page.
        /// </summary>
        public void ChangePageState()
        {
            // An empty list blocks the next step whatever MinimumAmount is set to.
            if (this.SelectedNodes.Count == 0)
            {
                this.FireNodeSelectionChanged(false);
                this.m_RemoveButton.Enabled = false;
            }
            else
            {
                // For example, with MinimumAmount 2, one entry fires false and two entries fire
                // true. When MinimumAmount is null, any non-empty list is accepted.
                if (this.m_selectionInfo.MinimumAmount != null)
                {
                    if (this.SelectedNodes.Count < this.m_selectionInfo.MinimumAmount.Value)
                    {
                        this.FireNodeSelectionChanged(false);
                    }
                    else
                    {
                        this.FireNodeSelectionChanged(true);
                    }
                }
                else
                {
                    this.FireNodeSelectionChanged(true);
                }

                // Remove is enabled only while a grid row is selected.
                this.m_RemoveButton.Enabled = this.m_SelectedNodes.Selected.Rows.Count != 0;
            }

            // Re-checks the plant view's current node against the updated list. For example,
            // reaching MaximumAmount without AutoReplaceNode disables Add.
            this.m_AddButton.Enabled = this.CheckSelectedNode(this.m_PlantView.SelectedNode);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the checksum is valid.
        /// </summary>
        public bool IsChecksumValid { get; set; }

        /// <summary>
        /// Occurs when [node selection changed].
        /// </summary>
        public event EventHandler<PageStateChangedEventArgs> NodeSelectionChanged;

        /// <summary>
        /// Gets the selected nodes.
        /// </summary>
        public BindingList<ISelectedNodeBinding> SelectedNodes
        {
            // Returns the live list rather than a copy. Changes made through it skip
            // CheckSelectedNode and do not refresh the buttons.
            get
            {
                return this.m_selectedNodesBindingList;
            }
        }

        /// <summary>
        /// Called when [topology service topology changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnTopologyServiceTopologyChanged(object sender, EventArgs e)
        {
            // Topology events may arrive on another thread. The handler re-runs itself
            // synchronously on the UI thread and returns, so its body runs only there.
            if (this.InvokeRequired)
            {
                this.Invoke(
                    new MethodInvoker(() => this.OnTopologyServiceTopologyChanged(sender, e)));
                return;
            }

            // Finds each selected node again by DatabaseId in the new tree. Entries whose node no
            // longer exists are dropped.
            var savedNodes = new List<IPlantNode>();
            foreach (SelectedNodeBinding node in this.m_selectedNodesBindingList)
            {
                var savedNode = GetPlantNode(this.m_topologyService.RootNode, node.Node.DatabaseId);
                if (savedNode != null)
                {
                    savedNodes.Add(savedNode);
                }
            }

            // Clearing first lets the count, same-parent and duplicate checks in CheckSelectedNode
            // start from an empty list. AddSelectedNodes then reloads each device or configuration
            // from the database.
            this.m_selectedNodesBindingList.Clear();

            foreach (IPlantNode savedNode in savedNodes)
            {
                this.AddSelectedNodes(savedNode);
            }
        }

        /// <summary>
        /// Handles the NodeChanged event of the TopologyServiceOnNodeChanged control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Jalvirio.Fdm.Common.Interfaces.Events.PlantNodeEventArgs"/> instance containing the event data.</param>
        private void TopologyServiceOnNodeChanged(object sender, PlantNodeEventArgs e)
        {
            // Same UI-thread marshalling as the topology-changed handler.
            if (this.InvokeRequired)
            {
                this.Invoke(
                    new MethodInvoker(() => this.TopologyServiceOnNodeChanged(sender, e)));
                return;
            }

            // Replaces at most one entry: the first one whose stored configuration or device id
            // equals the changed node's id. The new entry is appended at the end, not put back at
            // its old index. If AddSelectedNodes rejects it, the entry is simply removed.
            for (int i = 0; i < this.m_selectedNodesBindingList.Count; i++)
            {
                var node = (SelectedNodeBinding)this.m_selectedNodesBindingList[i];
                // A configuration node is matched against the entry's configuration, and a device
                // node against the entry's device. Entries with no configuration are skipped by
                // the first test.
                if (e.Node.PlantNodeType == PlantNodeType.Configuration && node.Configuration != null && node.Configuration.DatabaseId == e.Node.DeviceOrConfigurationId)
                {
                    this.m_selectedNodesBindingList.RemoveAt(i);
                    this.AddSelectedNodes(e.Node);
                    return;
                }

                if (e.Node.PlantNodeType == PlantNodeType.Device && node.Device != null && node.Device.DatabaseId == e.Node.DeviceOrConfigurationId)
                {
                    this.m_selectedNodesBindingList.RemoveAt(i);
                    this.AddSelectedNodes(e.Node);
                    return;
                }
            }
        }

        /// <summary>
        /// Gets the plant node.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="databaseId">The database id.</param>
        /// <returns>The plant node object found</returns>
        private static IPlantNode GetPlantNode(IPlantNode parentNode, int databaseId)
        {
            // Searches depth first, testing each child before going into its subtree, and returns
            // the first match; the starting node itself is never tested. For example, with
            // root→A→A1 and root→B, a search for B's id visits A, then A1, then B. Returns null
            // when nothing matches.
            foreach (IPlantNode node in parentNode.Children)
            {
                if (node.DatabaseId == databaseId)
                {
                    return node;
                }

                var childNode = GetPlantNode(node, databaseId);
                if (childNode != null)
                {
                    return childNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Called when [selected nodes table drag over].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="evt">The <see cref="System.Windows.Forms.DragEventArgs"/> instance containing the event data.</param>
        private void OnSelectedNodesTableDragOver(object sender, DragEventArgs evt)
        {
            // Offers Copy only for a plant node of the configured type. For any other data the
            // effect is left unchanged, so the grid does not signal that a drop is possible.
            var dragValue = evt.Data.GetData(DataFormats.Serializable) as IPlantNode;
            if (dragValue != null && dragValue.PlantNodeType == this.m_selectionInfo.SelectedNodeType)
            {
                evt.Effect = DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// Called when [selected nodes table drag drop].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="evt">The <see cref="System.Windows.Forms.DragEventArgs"/> instance containing the event data.</param>
        private void OnSelectedNodesTableDragDrop(object sender, DragEventArgs evt)
        {
            // AddSelectedNodes runs CheckSelectedNode again, so a dropped node of the right type
            // can still be rejected, for example as a duplicate or when the list is full.
            var dragNode = (IPlantNode)evt.Data.GetData(DataFormats.Serializable);
            this.AddSelectedNodes(dragNode);

            this.ChangePageState();
        }

        /// <summary>
        /// Called when [selected nodes table mouse down].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void OnSelectedNodesTableMouseDown(object sender, MouseEventArgs e)
        {
            // A left double-click on a row that is already selected removes it through the Remove
            // handler. A double-click on an unselected row does nothing.
            if (e.Clicks == 2)
            {
                if (e.Button == MouseButtons.Left)
                {
                    var uiElem = this.m_SelectedNodes.DisplayLayout.UIElement.ElementFromPoint(e.Location);
                    UltraGridRow gridRow = (UltraGridRow)uiElem.GetContext(typeof(UltraGridRow));
                    if (gridRow != null && gridRow.Selected)
                    {
                        this.OnRemoveButtonClick(sender, e);
                        return;
                    }
                }
            }
            else
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Clicks on the column header area do not start a drag. For example, with a
                    // header 20 pixels high, a press at Y = 12 is ignored.
                    if (e.Location.Y > this.m_SelectedNodes.DisplayLayout.Bands[0].Header.Height)
                    {
                        //// else start drag event 
                        DragDropEffects dropEffect = this.m_SelectedNodes.DoDragDrop(1, DragDropEffects.Move);

                        if (dropEffect == DragDropEffects.Move)
                        {
                            this.RemoveSelectedNodes();
                        }

                        this.ChangePageState();
                    }
                }
            }
        }

        /// <summary>
        /// Called when handle keyboard from the selected nodes table.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="evt">The <see cref="System.Windows.Forms.KeyEventArgs"/> instance containing the event data.</param>
        private void OnSelectedNodesTableHandleKeyboard(object sender, KeyEventArgs evt)
        {
            // Any key press in the grid re-evaluates the buttons and the page state.
            this.ChangePageState();
        }

        /// <summary>
        /// Called when [add button click].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnAddButtonClick(object sender, EventArgs e)
        {
            // Shared by the Add button and the plant view's MoveSelectedConfiguration and
            // AddConfigurationHandler events. Each of them adds the plant view's current node.
            var node = this.m_PlantView.SelectedNode;
            this.AddSelectedNodes(node);
            this.ChangePageState();
        }

        /// <summary>
        /// Called when [plant view move context menu opening].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="Jalvirio.Fdm.Common.Interfaces.Events.CancelableEventArgs"/> instance containing the event data.</param>
        private void OnPlantViewMoveContextMenuOpening(object sender, CancelableEventArgs args)
        {
            // The plant view's move menu is allowed under the same rules that enable the Add
            // button.
            args.Allow = this.CheckSelectedNode(this.m_PlantView.SelectedNode);
        }

        /// <summary>
        /// Called when [remove button click].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnRemoveButtonClick(object sender, EventArgs e)
        {
            this.RemoveSelectedNodes();
            this.ChangePageState();
        }

        /// <summary>
        /// Called when [remove context menu MouseUp].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void OnSelectedRowMouseUp(object sender, MouseEventArgs e)
        {
            // A right-click first selects the row under the cursor, so the Remove item acts on
            // that row. The grid allows only single-row selection. No menu appears over empty
            // space.
            if (e.Button == MouseButtons.Right)
            {
                var uiElem = this.m_SelectedNodes.DisplayLayout.UIElement.ElementFromPoint(e.Location);
                if (uiElem != null)
                {
                    UltraGridRow gridRow = (UltraGridRow)uiElem.GetContext(typeof(UltraGridRow));
                    if (gridRow != null)
                    {
                        gridRow.Selected = true;
                        // Converts the grid-relative mouse position to screen coordinates, which
                        // ContextMenuStrip.Show expects.
                        this.m_ContextMenu.Show(this.m_SelectedNodes.PointToScreen(e.Location));
                    }
                }
            }
        }

        /// <summary>
        /// Event process to control the enable of Add button.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnPlantViewSelectedNodeChanged(object sender, EventArgs e)
        {
            // Updates only the Add button. NodeSelectionChanged is not raised because the list has
            // not changed.
            this.m_AddButton.Enabled = this.CheckSelectedNode(this.m_PlantView.SelectedNode);
        }

        /// <summary>
        /// Event process to change the page state is the selection changed
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="Infragistics.Win.UltraWinGrid.AfterSelectChangeEventArgs"/> instance containing the event data.</param>
        private void OnNodesSelectChange(object sender, AfterSelectChangeEventArgs args)
        {
            this.ChangePageState();
        }

        /// <summary>
        /// Registers the event handler for specified events.
        /// </summary>
        private void RegisterEventHandler()
        {
            //// to selected nodes table
            this.m_SelectedNodes.MouseDown += this.OnSelectedNodesTableMouseDown;
            // Called once from Initialize. These handlers are never detached and live as long as
            // the child controls.
            this.m_SelectedNodes.KeyDown += this.OnSelectedNodesTableHandleKeyboard;
            this.m_SelectedNodes.DragDrop += this.OnSelectedNodesTableDragDrop;
            this.m_SelectedNodes.DragOver += this.OnSelectedNodesTableDragOver;
            this.m_SelectedNodes.MouseUp += this.OnSelectedRowMouseUp;
            this.m_SelectedNodes.AfterSelectChange += new AfterSelectChangeEventHandler(OnNodesSelectChange);

            //// to move button
            this.m_AddButton.Click += this.OnAddButtonClick;

            //// to plant view
            this.m_PlantView.MoveSelectedConfiguration += this.OnAddButtonClick;
            // Three plant view events route to OnAddButtonClick (MoveSelectedConfiguration,
            // AddConfigurationHandler and the Add button's Click). Only SelectedNodeChanged goes
            // elsewhere.
            this.m_PlantView.SelectedNodeChanged += this.OnPlantViewSelectedNodeChanged;
            this.m_PlantView.AddConfigurationHandler += this.OnAddButtonClick;
            this.m_PlantView.MoveContextMenuOpening += this.OnPlantViewMoveContextMenuOpening;

            // The context item uses MouseDown rather than Click, so removal happens on press.
            this.m_RemoveContextItem.MouseDown += this.OnRemoveButtonClick;
            this.m_RemoveButton.Click += this.OnRemoveButtonClick;
        }

        /// <summary>
        /// Sets the row head of selected node table.
        /// </summary>
        /// <param name="showDeviceSerialnumber">if set to <c>true</c> [show device serialnumber].</param>
        /// <param name="showTimeRanges">if set to <c>true</c> [show time ranges].</param>
        private void SetRowHead(bool showDeviceSerialnumber, bool showTimeRanges)
        {
            // Assumes band 0 has at least five columns in this order: name, device type, begin
            // time, end time, serial number. The grid uses the ResizeAllColumns auto-fit style set
            // in InitializeComponent, so these widths mostly act as relative sizes.
            this.m_SelectedNodes.DisplayLayout.Bands[0].Columns[0].Header.Caption = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_Name;
            this.m_SelectedNodes.DisplayLayout.Bands[0].Columns[0].Width = 25;
            this.m_SelectedNodes.DisplayLayout.Bands[0].Columns[1].Header.Caption = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_DeviceType;
            this.m_SelectedNodes.DisplayLayout.Bands[0].Columns[1].Width = 15;
            this.m_SelectedNodes.DisplayLayout.Bands[0].Columns[2].Header.Caption = Jalvirio.Fdm.Common.Resources.DataManagement.Resources.Str_BeginTime;
            this.m_SelectedNodes.DisplayLayout.Bands[0].Columns[2].Width = 30;
            this.m_SelectedNodes.DisplayLayout.Bands[0].Columns[3].Header.Caption = Jalvirio.Fdm.Common.Resources.DataManagement.Resources.Str_EndTime;
            this.m_SelectedNodes.DisplayLayout.Bands[0].Columns[3].Width = 30;
            this.m_SelectedNodes.DisplayLayout.Bands[0].Columns[4].Header.Caption = Jalvirio.Fdm.Common.Resources.DataManagement.Resources.Str_SerialNumber;
            this.m_SelectedNodes.DisplayLayout.Bands[0].Columns[4].Width = 20;

            // The serial column has its own flag, while the begin and end columns are hidden or
            // shown together by showTimeRanges.
            this.m_SelectedNodes.DisplayLayout.Bands[0].Columns[4].Hidden = !showDeviceSerialnumber;
            this.m_SelectedNodes.DisplayLayout.Bands[0].Columns[2].Hidden = !showTimeRanges;
            this.m_SelectedNodes.DisplayLayout.Bands[0].Columns[3].Hidden = !showTimeRanges;
        }

        /// <summary>
        /// Adds the selected nodes.
        /// </summary>
        /// <param name="node">The node.</param>
        private void AddSelectedNodes(IPlantNode node)
        {
            // Every add path starts here, so a rejected node returns without any message.
            if (!this.CheckSelectedNode(node))
            {
                return;
            }

            // Nodes with Measurements access are refused with an error box instead of being added.
            if (node.Access == AccessLevel.Measurements)
            {
                MessageBox.Show(this,
                    Jalvirio.Fdm.Common.Resources.DataManagement.Resources.Str_DeviceOnlySupportedInProfessionalVersionMBox, Jalvirio.Fdm.Common.Resources.DataManagement.Resources.Str_DeviceOnlySupportedInProfessionalVersionMBoxTitle,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error,
                    MessageBoxDefaultButton.Button1,
                    0);
                return;
            }

            // For device selection, the node's DeviceOrConfigurationId is looked up as a device
            // id.
            if (this.m_selectionInfo.SelectedNodeType == PlantNodeType.Device)
            {
                DatabaseResult<IDevice> deviceResult;
                IDevice device;

                try
                {
                    deviceResult = this.m_databaseService.StructuralDatabaseLayer.GetDevice(node.DeviceOrConfigurationId);
                    device = deviceResult.Result;

                    // The checksum flag is only ever lowered here, never raised, so one invalid
                    // entity keeps it false for the rest of the selection.
                    if (deviceResult.IsChecksumValid == false)
                    {
                        this.IsChecksumValid = false;
                    }
                }
                catch (DatabaseException e)
                {
                    // A DatabaseException is logged and shown, and the node is not added. Other
                    // exception types are not caught here.
                    this.m_logger.Fatal(e);
                    ExceptionDialog.Show(this, e);
                    return;
                }

                // When auto replace is on and the list is full, the last entry is evicted. For
                // example, with MaximumAmount 1 and A already listed, adding B removes A and
                // leaves only B. CheckSelectedNode lets a full list through in this mode for that
                // reason.
                if (this.m_selectionInfo.AutoReplaceNode)
                {
                    if (this.m_selectionInfo.MaximumAmount != null)
                    {
                        if (this.m_selectionInfo.MaximumAmount == this.m_selectedNodesBindingList.Count)
                        {
                            this.m_selectedNodesBindingList.RemoveAt(
                                this.m_selectedNodesBindingList.Count - 1);
                        }
                    }
                }

                this.m_selectedNodesBindingList.Add(new SelectedNodeBinding(node.Name, node, device));
            }
            else
            {
                // Covers every non-device selection type. Here the node id is looked up as a
                // configuration id.
                DatabaseResult<IConfiguration> configurationResult;
                IConfiguration configuration;
                DatabaseResult<IDevice> deviceResult;
                IDevice device;

                //// PlantNodeType.Log

                try
                {
                    configurationResult = this.m_databaseService.StructuralDatabaseLayer.GetConfiguration(node.DeviceOrConfigurationId);
                    configuration = configurationResult.Result;
                    // A missing configuration ends the add without a message and without looking
                    // up a device.
                    if (configuration == null)
                    {
                        return;
                    }

                    if (configurationResult.IsChecksumValid == false)
                    {
                        this.IsChecksumValid = false;
                    }

                    // The device is resolved from the configuration record, not from the node.
                    deviceResult = this.m_databaseService.StructuralDatabaseLayer.GetDevice(configuration);
                    device = deviceResult.Result;

                    if (deviceResult.IsChecksumValid == false)
                    {
                        this.IsChecksumValid = false;
                    }
                }
                catch (DatabaseException e)
                {
                    this.m_logger.Fatal(e);
                    ExceptionDialog.Show(this, e);
                    return;
                }

                // Unlike the device branch, which uses node.Name, the display name comes from the
                // topology service.
                string name = this.m_topologyService.GetDeviceNodeName(node);

                if (this.m_selectionInfo.AutoReplaceNode)
                {
                    if (this.m_selectionInfo.MaximumAmount != null)
                    {
                        if (this.m_selectionInfo.MaximumAmount.Value == this.m_selectedNodesBindingList.Count)
                        {
                            this.m_selectedNodesBindingList.RemoveAt(
                                this.m_selectedNodesBindingList.Count - 1);
                        }
                    }
                }

                // Storing the configuration is what lets TopologyServiceOnNodeChanged match this
                // entry by configuration id later.
                this.m_selectedNodesBindingList.Add(new SelectedNodeBinding(name, node, device, configuration));
            }
        }

        /// <summary>
        /// Checks the selected node.
        /// </summary>
        /// <param name="node">The node to check</param>
        /// <returns>True is the node selected is valid</returns>
        private bool CheckSelectedNode(IPlantNode node)
        {
            // A node id of -1, or an unavailable database layer, rejects every node. This keeps
            // Add disabled while the database is offline.
            if (node == null || node.DeviceOrConfigurationId == -1
                || this.m_databaseService.IsDatabaseLayerAvailable == false)
            {
                return false;
            }

            // Only nodes of the configured type can be selected.
            if (node.PlantNodeType != this.m_selectionInfo.SelectedNodeType)
            {
                return false;
            }

            if (this.m_selectionInfo == null)
            {
                return false;
            }

            if (this.m_selectedNodesBindingList == null)
            {
                return false;
            }

            // Without auto replace, a full list rejects new nodes. For example, with MaximumAmount
            // 3 and three entries, the result is false. With auto replace on, AddSelectedNodes
            // evicts the last entry instead.
            if (this.m_selectionInfo.AutoReplaceNode == false)
            {
                if (this.m_selectionInfo.MaximumAmount != null)
                {
                    if (this.m_selectionInfo.MaximumAmount.Value == this.m_selectedNodesBindingList.Count)
                    {
                        return false;
                    }
                }
            }

            // Parents are compared by reference against every listed entry. With an empty list,
            // any node passes.
            if (this.m_selectionInfo.BelongToSameParent)
            {
                foreach (SelectedNodeBinding savedNode in this.m_selectedNodesBindingList)
                {
                    if (savedNode.Node.Parent != node.Parent)
                    {
                        return false;
                    }
                }
            }

            // Duplicates are found by reference equality, since == on an interface type compares
            // references.
            foreach (SelectedNodeBinding savedNode in this.m_selectedNodesBindingList)
            {
                if (savedNode.Node == node)
                {
                    return false;
                }
            }

            // The candidate needs a device that can merge with the device of every listed entry. A
            // missing device on either side rejects the node. With an empty list, only the
            // candidate's device has to exist.
            if (this.m_selectionInfo.SameDeviceType)
            {
                var device = this.m_topologyService.GetDevice(node);

                if (device == null)
                {
                    return false;
                }

                foreach (SelectedNodeBinding nodeBinding in this.m_selectedNodesBindingList)
                {
                    var targetDevice = this.m_topologyService.GetDevice(nodeBinding.Node);
                    if (targetDevice == null)
                    {
                        return false;
                    }

                    if (device.TargetDeviceCanBeMerged(targetDevice) == false)
                    {
                        return false;
                    }
                }
            }

            // The candidate must not be any listed excluded node. When
            // SameTypeWithCannotSelectNodeTypes is set, its device type and subtype must also
            // equal those of every excluded node's device. For example, if the excluded device has
            // type T and subtype 1, a candidate with type T and subtype 1 passes, and one with
            // subtype 2 is rejected.
            if (this.m_selectionInfo.CannotSelectNodes != null)
            {
                foreach (IPlantNode cannotSelectNode in this.m_selectionInfo.CannotSelectNodes)
                {
                    if (node == cannotSelectNode)
                    {
                        return false;
                    }

                    if (this.m_selectionInfo.SameTypeWithCannotSelectNodeTypes)
                    {
                        IDevice device = this.m_topologyService.GetDevice(node);
                        IDevice cannotSelectDevice = this.m_topologyService.GetDevice(cannotSelectNode);

                        if (device == null || cannotSelectDevice == null)
                        {
                            return false;
                        }

                        if (device.DeviceType != cannotSelectDevice.DeviceType || device.Subtype != cannotSelectDevice.Subtype)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Removes the selected nodes.
        /// </summary>
        private void RemoveSelectedNodes()
        {
            // Each selected grid row maps back to its binding through ListObject. Removing that
            // binding from the bound list also removes the row from the grid.
            var selectedRows = this.m_SelectedNodes.Selected.Rows;

            foreach (UltraGridRow selectedRow in selectedRows)
            {
                var selectedNodeBinding = selectedRow.ListObject as ISelectedNodeBinding;
                this.m_selectedNodesBindingList.Remove(selectedNodeBinding);
            }

            // An empty list can hold no entity with a bad checksum, so the flag is reset.
            // ChangePageState, called after this by the handlers, recomputes the Remove state from
            // the row selection.
            if (this.m_selectedNodesBindingList.Count == 0)
            {
                this.IsChecksumValid = true;
                this.m_RemoveButton.Enabled = false;
            }
            else
            {
                this.m_RemoveButton.Enabled = true;
            }
        }

        /// <summary>
        /// Fires the NodeSelectionChanged event.
        /// </summary>
        /// <param name="allowNext">true , if the next step of the procedure is allowed.</param>
        private void FireNodeSelectionChanged(bool allowNext)
        {
            // Does nothing when there are no subscribers. Otherwise it is raised on every
            // ChangePageState, even when the allowed state has not changed.
            if (this.NodeSelectionChanged != null)
            {
                this.NodeSelectionChanged(this, new PageStateChangedEventArgs(allowNext));
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// Unregisters event handler.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }

                if (this.m_topologyService != null)
                {
                    // Detaching these handlers stops the topology service from calling into this
                    // control, or keeping a reference to it, after disposal.
                    this.m_topologyService.TopologyChanged -= this.OnTopologyServiceTopologyChanged;
                    this.m_topologyService.NodeChanged -= this.TopologyServiceOnNodeChanged;
                }
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlantViewSelector));
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_PlantView = new Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView.PlantView();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.m_Title = new System.Windows.Forms.GroupBox();
            this.m_SelectedNodes = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.m_AddButton = new Infragistics.Win.Misc.UltraButton();
            this.m_RemoveButton = new Infragistics.Win.Misc.UltraButton();
            this.m_ContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_RemoveContextItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.m_Title.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_SelectedNodes)).BeginInit();
            this.m_ContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.groupBox2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.tableLayoutPanel1);
            this.splitContainer1.TabStop = false;
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.m_PlantView);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // m_PlantView
            // 
            resources.ApplyResources(this.m_PlantView, "m_PlantView");
            this.m_PlantView.AreOfflineDevicesEnabled = true;
            this.m_PlantView.BackColor = System.Drawing.SystemColors.Window;
            this.m_PlantView.DisableFilter = null;
            this.m_PlantView.Name = "m_PlantView";
            this.m_PlantView.SupportLiveView = false;
            this.m_PlantView.TimeColumnsVisible = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.m_Title, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_AddButton, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.m_RemoveButton, 0, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // m_Title
            // 
            resources.ApplyResources(this.m_Title, "m_Title");
            this.m_Title.Controls.Add(this.m_SelectedNodes);
            this.m_Title.Name = "m_Title";
            this.tableLayoutPanel1.SetRowSpan(this.m_Title, 4);
            this.m_Title.TabStop = false;
            // 
            // m_SelectedNodes
            // 
            this.m_SelectedNodes.AllowDrop = true;
            resources.ApplyResources(this.m_SelectedNodes, "m_SelectedNodes");
            appearance13.BackColor = System.Drawing.SystemColors.Window;
            appearance13.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            resources.ApplyResources(appearance13.FontData, "appearance13.FontData");
            resources.ApplyResources(appearance13, "appearance13");
            appearance13.ForceApplyResources = "FontData|";
            this.m_SelectedNodes.DisplayLayout.Appearance = appearance13;
            this.m_SelectedNodes.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            this.m_SelectedNodes.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.m_SelectedNodes.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance14.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance14.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance14.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance14.BorderColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance14.FontData, "appearance14.FontData");
            resources.ApplyResources(appearance14, "appearance14");
            appearance14.ForceApplyResources = "FontData|";
            this.m_SelectedNodes.DisplayLayout.GroupByBox.Appearance = appearance14;
            appearance15.ForeColor = System.Drawing.SystemColors.GrayText;
            resources.ApplyResources(appearance15.FontData, "appearance15.FontData");
            resources.ApplyResources(appearance15, "appearance15");
            appearance15.ForceApplyResources = "FontData|";
            this.m_SelectedNodes.DisplayLayout.GroupByBox.BandLabelAppearance = appearance15;
            this.m_SelectedNodes.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance16.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance16.BackColor2 = System.Drawing.SystemColors.Control;
            appearance16.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance16.ForeColor = System.Drawing.SystemColors.GrayText;
            resources.ApplyResources(appearance16.FontData, "appearance16.FontData");
            resources.ApplyResources(appearance16, "appearance16");
            appearance16.ForceApplyResources = "FontData|";
            this.m_SelectedNodes.DisplayLayout.GroupByBox.PromptAppearance = appearance16;
            appearance17.BackColor = System.Drawing.SystemColors.Window;
            appearance17.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(appearance17.FontData, "appearance17.FontData");
            resources.ApplyResources(appearance17, "appearance17");
            appearance17.ForceApplyResources = "FontData|";
            this.m_SelectedNodes.DisplayLayout.Override.ActiveCellAppearance = appearance17;
            this.m_SelectedNodes.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.Yes;
            this.m_SelectedNodes.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
            this.m_SelectedNodes.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.m_SelectedNodes.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.m_SelectedNodes.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.m_SelectedNodes.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.m_SelectedNodes.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance19.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance19.FontData, "appearance19.FontData");
            resources.ApplyResources(appearance19, "appearance19");
            appearance19.ForceApplyResources = "FontData|";
            this.m_SelectedNodes.DisplayLayout.Override.CardAreaAppearance = appearance19;
            appearance20.BorderColor = System.Drawing.Color.Silver;
            appearance20.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            resources.ApplyResources(appearance20.FontData, "appearance20.FontData");
            resources.ApplyResources(appearance20, "appearance20");
            appearance20.ForceApplyResources = "FontData|";
            this.m_SelectedNodes.DisplayLayout.Override.CellAppearance = appearance20;
            this.m_SelectedNodes.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.m_SelectedNodes.DisplayLayout.Override.CellPadding = 0;
            appearance21.BackColor = System.Drawing.SystemColors.Control;
            appearance21.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance21.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance21.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance21.BorderColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance21.FontData, "appearance21.FontData");
            resources.ApplyResources(appearance21, "appearance21");
            appearance21.ForceApplyResources = "FontData|";
            this.m_SelectedNodes.DisplayLayout.Override.GroupByRowAppearance = appearance21;
            resources.ApplyResources(appearance22, "appearance22");
            resources.ApplyResources(appearance22.FontData, "appearance22.FontData");
            appearance22.ForceApplyResources = "FontData|";
            this.m_SelectedNodes.DisplayLayout.Override.HeaderAppearance = appearance22;
            this.m_SelectedNodes.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.Select;
            this.m_SelectedNodes.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance23.BackColor = System.Drawing.SystemColors.Window;
            appearance23.BorderColor = System.Drawing.Color.Silver;
            resources.ApplyResources(appearance23.FontData, "appearance23.FontData");
            resources.ApplyResources(appearance23, "appearance23");
            appearance23.ForceApplyResources = "FontData|";
            this.m_SelectedNodes.DisplayLayout.Override.RowAppearance = appearance23;
            this.m_SelectedNodes.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.m_SelectedNodes.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            this.m_SelectedNodes.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.m_SelectedNodes.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.m_SelectedNodes.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            appearance24.BackColor = System.Drawing.SystemColors.ControlLight;
            resources.ApplyResources(appearance24.FontData, "appearance24.FontData");
            resources.ApplyResources(appearance24, "appearance24");
            appearance24.ForceApplyResources = "FontData|";
            this.m_SelectedNodes.DisplayLayout.Override.TemplateAddRowAppearance = appearance24;
            this.m_SelectedNodes.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.m_SelectedNodes.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.m_SelectedNodes.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this.m_SelectedNodes.Name = "m_SelectedNodes";
            // 
            // m_AddButton
            // 
            appearance1.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.arrow_right_blue;
            appearance1.ImageHAlign = Infragistics.Win.HAlign.Center;
            appearance1.ImageVAlign = Infragistics.Win.VAlign.Middle;
            resources.ApplyResources(appearance1.FontData, "appearance1.FontData");
            resources.ApplyResources(appearance1, "appearance1");
            appearance1.ForceApplyResources = "FontData|";
            this.m_AddButton.Appearance = appearance1;
            resources.ApplyResources(this.m_AddButton, "m_AddButton");
            this.m_AddButton.Name = "m_AddButton";
            // 
            // m_RemoveButton
            // 
            appearance2.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.arrow_left_blue;
            appearance2.ImageHAlign = Infragistics.Win.HAlign.Center;
            appearance2.ImageVAlign = Infragistics.Win.VAlign.Middle;
            resources.ApplyResources(appearance2.FontData, "appearance2.FontData");
            resources.ApplyResources(appearance2, "appearance2");
            appearance2.ForceApplyResources = "FontData|";
            this.m_RemoveButton.Appearance = appearance2;
            resources.ApplyResources(this.m_RemoveButton, "m_RemoveButton");
            this.m_RemoveButton.Name = "m_RemoveButton";
            // 
            // m_ContextMenu
            // 
            this.m_ContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_RemoveContextItem});
            this.m_ContextMenu.Name = "contextMenuStrip1";
            resources.ApplyResources(this.m_ContextMenu, "m_ContextMenu");
            // 
            // m_RemoveContextItem
            // 
            this.m_RemoveContextItem.Name = "m_RemoveContextItem";
            resources.ApplyResources(this.m_RemoveContextItem, "m_RemoveContextItem");
            // 
            // PlantViewSelector
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "PlantViewSelector";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.m_Title.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_SelectedNodes)).EndInit();
            this.m_ContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
