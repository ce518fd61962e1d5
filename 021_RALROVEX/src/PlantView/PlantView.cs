using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using OnlineHelp = Jalvirio.Fdm.Common.SharedUserInterfaces.Help.OnlineHelp;

// ReSharper disable once CheckNamespace


namespace Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView
{
    using DataManagement = Jalvirio.Fdm.Common.Resources.DataManagement;
    using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface;
    using Resources = Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources;

    /// <summary>
    /// User control for displaying and editing the topology of a plant network.
    /// </summary>
    public class PlantView : UserControl
    {
        #region Constants
        private const int DefaultAlphaLevel = 0;
        private const int MovingAlphaLevel = 110;
        #endregion

        #region Fields

        private readonly Infragistics.Win.Appearance _disabledAppearance = new Infragistics.Win.Appearance { ForeColor = Color.Gray };

        private ITopologyService _topologyService;

        /// <summary>
        /// Access control service.
        /// </summary>
        private IAccessControlService m_accessControlService;

        private bool m_isEditable;
        private bool m_showConfigurationNodes;
        private bool m_showConfigurationNodeAsChild;
        private DeviceType m_deviceType;
        private bool m_initialized;
        
        /// <summary>
        /// Column with device or configuration name.
        /// </summary>
        private readonly UltraTreeNodeColumn _nameColumn;

        /// <summary>
        /// Column with device type.
        /// </summary>
        private readonly UltraTreeNodeColumn _typeColumn;

        /// <summary>
        /// Column with device serial number.
        /// </summary>
        private readonly UltraTreeNodeColumn _serialNumberColumn;

        /// <summary>
        /// Column with the begin date of the time range.
        /// </summary>
        private readonly UltraTreeNodeColumn _beginColumn;

        /// <summary>
        /// Column with the end date of the time range.
        /// </summary>
        private readonly UltraTreeNodeColumn _endColumn;

        /// <summary>
        /// Column with the communication settings of the device.
        /// </summary>
        private readonly UltraTreeNodeColumn _onlineSettingColumn;

        /// <summary>
        /// True iff the tree should not be updated due to changes of the topology.
        /// This is sometime necessary because the the Topology Service raises updates
        /// and the refresh of the tree should only take place when the this control finishes
        /// its changes on the tree.
        /// For example the rename table cell event.
        /// </summary>
        private bool m_disableTreeUpdate;

        private UltraTreeNode m_movedNode;
        private UltraTreeNode m_lastClickedNode;
        private string m_userGivenName;
        private bool m_isInEditMode;

        /// <summary>
        /// Database service. Needed for device settings dialog.
        /// </summary>
        private IDatabaseService m_databaseService;

        /// <summary>
        /// Audit trail service. Needed for device settings dialog.
        /// </summary>
        private IAuditTrailService m_auditTrailService;

        /// <summary>
        /// Option service. Needed for device settings dialog.
        /// </summary>
        private IOptionService m_optionService;

        /// <summary>
        /// Device access service. Needed for device settings dialog.
        /// </summary>
        private IDeviceAccessService m_deviceAccessService;

        /// <summary>
        /// Saves the in its own instance saved cursor.
        /// This is necessary if the <see cref="PlantView"/> used in multiple instances in an application.
        /// </summary>
        private Cursor _cursorStateBeforeDelete;

        // for handling service events...
        private bool _eventsAreSubscribed; 

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs the PlantView UserControl.
        /// </summary>
        public PlantView()
        {
            InitializeComponent();

            ultraPictureBox1.Image = EH.Fdm.Common.Branding.Properties.Resources.WizardLogo;
            m_TreeView.Appearances.Add(_disabledAppearance);

            m_ImageList.Images.Add(Resources.enterprise);
            m_ImageList.Images.Add(Resources.site);
            m_ImageList.Images.Add(Resources.area);
            m_ImageList.Images.Add(Resources.processCell);
            m_ImageList.Images.Add(Resources.device2);
            m_ImageList.Images.Add(Resources.configuration);
            m_ImageList.Images.Add(Resources.device);
            m_ImageList.Images.Add(Resources.unit);
            m_TreeView.ImageList = m_ImageList;
            AreOfflineDevicesEnabled = true;

            m_TreeView.ViewStyle = ViewStyle.OutlookExpress;
            m_TreeView.Scrollable = Scrollbar.Vertical;
            m_TreeView.ScrollBounds = ScrollBounds.ScrollToFill;

            // http://forums.infragistics.com/forums/p/33096/140591.aspx#140591
            // Here we allow the selected node to still be selected even though the tree loses focus.
            // This makes it easier for users to see the selected node while using buttons on the PlantView.
            m_TreeView.HideSelection = false;

            m_TreeView.ColumnSettings.AutoGenerateColumnSets = false;

            m_TreeView.ColumnSettings.RootColumnSet.ShowSortIndicators = DefaultableBoolean.True;

            _nameColumn = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(DataManagement.Resources.Str_Name);
            _nameColumn.DataType = typeof(string);
            _nameColumn.AllowMoving = Infragistics.Win.Layout.GridBagLayoutAllowMoving.OnlyWithinSameGroup;
            _nameColumn.SortComparer = new NameColumnComparer();
            _nameColumn.LayoutInfo.MinimumLabelSize = new Size(150, 0);
            _nameColumn.LayoutInfo.PreferredLabelSize = new Size(250, 0);
            _nameColumn.LayoutInfo.WeightX = 0.7f;

            _typeColumn = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(SharedUserInterface.Resources.Str_DeviceType);
            _typeColumn.DataType = typeof(string);
            _typeColumn.AllowMoving = Infragistics.Win.Layout.GridBagLayoutAllowMoving.OnlyWithinSameGroup;
            _typeColumn.LayoutInfo.MinimumLabelSize = new Size(100, 0);
            _typeColumn.LayoutInfo.PreferredLabelSize = new Size(130, 0);

            _beginColumn = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(DataManagement.Resources.Str_BeginTime);
            _beginColumn.DataType = typeof(DateTime);
            _beginColumn.Format = BusinessEntities.Helper.DateTimeFormatter.FullTimestampFormat;
            _beginColumn.FormatProvider = BusinessEntities.Helper.DateTimeFormatter.CreateFormatProvider(
                BusinessEntities.Helper.DateTimeFormatter.FullTimestampFormat);
            _beginColumn.AllowMoving = Infragistics.Win.Layout.GridBagLayoutAllowMoving.OnlyWithinSameGroup;
            _beginColumn.LayoutInfo.MinimumLabelSize = new Size(160, 0);

            _endColumn = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(DataManagement.Resources.Str_EndTime);
            _endColumn.DataType = typeof(DateTime);
            _endColumn.Format = BusinessEntities.Helper.DateTimeFormatter.FullTimestampFormat;
            _endColumn.FormatProvider = BusinessEntities.Helper.DateTimeFormatter.CreateFormatProvider(
                BusinessEntities.Helper.DateTimeFormatter.FullTimestampFormat);
            _endColumn.AllowMoving = Infragistics.Win.Layout.GridBagLayoutAllowMoving.OnlyWithinSameGroup;
            _endColumn.LayoutInfo.MinimumLabelSize = new Size(160, 0);

            _serialNumberColumn = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(DataManagement.Resources.Str_SerialNumber);
            _serialNumberColumn.DataType = typeof(string);
            _serialNumberColumn.AllowMoving = Infragistics.Win.Layout.GridBagLayoutAllowMoving.OnlyWithinSameGroup;
            _serialNumberColumn.LayoutInfo.MinimumLabelSize = new Size(100, 0);

            // online settings
            _onlineSettingColumn = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(DataManagement.Resources.Str_CommunicationSettings);
            _onlineSettingColumn.DataType = typeof(string);
            _onlineSettingColumn.AllowMoving = Infragistics.Win.Layout.GridBagLayoutAllowMoving.OnlyWithinSameGroup;
            _onlineSettingColumn.Visible = false;
            _onlineSettingColumn.LayoutInfo.MinimumLabelSize = new Size(200, 0);

            m_TreeView.ColumnSettings.AutoFitColumns = AutoFitColumns.ResizeAllColumns;

            // sort tree initially by name
            m_TreeView.ColumnSettings.RootColumnSet.SortedColumns.Add(_nameColumn, true);

            // end time should be descend in default
            m_TreeView.ColumnSettings.RootColumnSet.SortedColumns.Add(_endColumn, false);

            // Disable until selection by user
            m_CutButton.Enabled = false;    // Allow cutting only when a node is selectable
            m_PasteButton.Enabled = false;  // Allow pasting only when a paste-from node is selectable

        }

        #endregion
        
        #region Events
        /// <summary>
        /// Event handler for changes of the selected node.
        /// </summary>
        public event EventHandler<PlantNodeEventArgs> SelectedNodeChanged;

        /// <summary>
        /// Event handler for Configuration selected and wish to move the selected config.
        /// </summary>
        public event EventHandler<EventArgs> MoveSelectedConfiguration;

        /// <summary>
        /// Event handler for right clicked at config and add a config.
        /// </summary>
        public event EventHandler<EventArgs> AddConfigurationHandler;

        /// <summary>
        /// Fired before the move context menu will be opened.
        /// By setting the <see cref="CancelableEventArgs.Allow"/> property, the host can control
        /// if the menu wil be opened.
        /// </summary>
        public event EventHandler<CancelableEventArgs> MoveContextMenuOpening;

        /// <summary>
        /// Event handler for readout of an online device.
        /// </summary>
        public event EventHandler<ReadOutDataEventArgs> ReadOutDataHandler;
        
        /// <summary>
        /// Event handler for merge hardware stacks with the windows merge devices button.
        /// </summary>
        public event EventHandler<EventArgs> MergeDevicesHandler;

        /// <summary>
        /// Event handler to start the manual merging of config stacks.
        /// </summary>
        public event EventHandler<EventArgs> MergeConfigurationsHandler;

        /// <summary>
        /// External event handler for progress of plant view changes.
        /// </summary>
        public event EventHandler<ProgressEventArgs> Progress;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the selected node. <value>null</value> if no node is selected.
        /// </summary>
        public IPlantNode SelectedNode { get; private set; }

	    /// <summary>
	    ///  Disables the devicetype selection in the PlantView with includes all devicetypes.
	    /// </summary>
	    public List<DeviceType> DisableFilter { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether are offline devices enabled.
        /// </summary>
        public bool AreOfflineDevicesEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether online collection configurations will only be shown.
        /// </summary>
        public bool SupportLiveView { get; set; }
        #endregion

        #region Public Operations

        /// <summary>
        /// Initializes the PlantView.
        /// </summary>
        /// <param name="databaseService">Database service. Needed for device settings dialog</param>
        /// <param name="topologyService">The topology service.</param>
        /// <param name="accessControlService">The Access Control Service.</param>
        /// <param name="auditTrailService">Audit trail service. Needed for device settings dialog.</param>
        /// <param name="optionService">Option service. Needed for device settings dialog.</param>
        /// <param name="deviceAccessService">Device access service. Needed for device settings dialog</param>
        /// <param name="deviceType">Type of the device that should be displayed in the PlantView. Pass <see cref="DeviceType.Invalid"/> to show all devices.</param>
        /// <param name="isEditable">Determines, if the user has edit rights for the PlantView.</param>
        /// <param name="showConfigurations">Determines if configurations will be shown.</param>
        /// <param name="showConfigurationAsChild">Determines if the configurations will be shown under powerpacks.</param>
        public void Init(
            IDatabaseService databaseService, 
            ITopologyService topologyService, 
            IAccessControlService accessControlService,
            IAuditTrailService auditTrailService,
            IOptionService optionService,
            IDeviceAccessService deviceAccessService,
            DeviceType deviceType,
            bool isEditable, 
            bool showConfigurations, 
            bool showConfigurationAsChild)
        {
            if (topologyService == null)
                throw new ArgumentNullException("topologyService");           

            m_deviceType = deviceType;
            m_isEditable = isEditable;
            m_showConfigurationNodes = showConfigurations;
            m_showConfigurationNodeAsChild = showConfigurationAsChild;

            if (!_eventsAreSubscribed)
            {
                m_TreeView.AfterSelect += OnPlantViewUpdateSelectedNode;
                m_TreeView.MouseDoubleClick += OnPlantViewMoveSelectedConfiguration;
                m_AddConfiguration.Click += OnContextMenuAddConfiguration;
            }

            if (m_isEditable)
            {
                if (!_eventsAreSubscribed)
                {
                    m_TreeView.AfterSelect += OnPlantViewUpdateEnabledState;
                }
                m_ImportButton.Enabled = true;
                m_ExportButton.Enabled = false;
                m_ExportButton.Visible = false;

                m_ImportContextItem.Enabled = m_ImportButton.Enabled;
                m_ExportContextItem.Enabled = m_ExportButton.Enabled;

                if (!_eventsAreSubscribed)
                {
                    m_TreeView.SelectionDragStart += OnPlantViewDragWithin;
                    m_TreeView.DragOver += OnPlantViewDragOver;
                    m_TreeView.DragDrop += OnPlantViewDragDrop;
                    m_TreeView.KeyDown += OnPlantViewKeyboardMove;
                }

                _nameColumn.AllowCellEdit = AllowCellEdit.EditOnEnter;
                _nameColumn.CellAppearance.Cursor = Cursors.Default;
                if (!_eventsAreSubscribed)
                {
                    m_TreeView.MouseUp += OnPlantViewMouseRename;
                    m_TreeView.KeyDown += OnPlantViewKeyboardRename;
                    m_TreeView.KeyDown += OnFinishEditMode;
                    m_TreeView.BeforeCellEnterEditMode += OnPlantViewBeforeCellEnterEditMode;
                    m_TreeView.CellValueChanged += OnPlantViewCellValueChanged;
                    m_TreeView.BeforeCellExitEditMode += OnPlantViewExitEditMode;
                }

                var mappingsToRemove = new List<TreeKeyActionMapping>();

                // F2 is handled by the rename handler
                foreach (var mapping in m_TreeView.KeyActionMappings)
                {
                    if (mapping.KeyCode == Keys.F2)
                    {
                        mappingsToRemove.Add(mapping);
                    }
                }

                foreach (var mapping in mappingsToRemove)
                {
                    m_TreeView.KeyActionMappings.Remove(mapping);
                }

                if (!_eventsAreSubscribed)
                {
                    m_TreeView.KeyDown += OnPlantViewKeyboardDelete;
                    m_TreeView.MouseUp += OnPlantViewShowContextMenu;
                }
            }
            else
            {
                if (!_eventsAreSubscribed)
                {
                    m_TreeView.SelectionDragStart += OnPlantViewDragOut;
                    m_TreeView.DragOver += OnPlantViewDragIn;
                    m_TreeView.MouseUp += OnPlantViewShowMoveContextMenu;
                    if (ReadOutDataHandler != null)
                    {
                        m_TreeView.MouseUp += OnPlantViewShowReadOnLineDataContextMenu;
                    }
                }
                m_Toolbar.Hide();
            }

            m_databaseService = databaseService;
            _topologyService = topologyService;


            if (!_eventsAreSubscribed)
            {
                _topologyService.TopologyChanged += OnTopologyServiceTopologyChanged;
                _topologyService.DeletingNode += OnTopologyServiceDeletingNode;
                _topologyService.NodeDeleted += OnTopologyServiceNodeDeleted;
                _topologyService.NodeExpandStatusChanged += OnNodeExpandStatusChanged;
                _topologyService.NodeChanged += TopologyServiceOnNodeChanged;
            }
            m_accessControlService = accessControlService;
            m_auditTrailService = auditTrailService;
            m_optionService = optionService;
            m_deviceAccessService = deviceAccessService;

            m_initialized = true;

            _eventsAreSubscribed = true;
            RebuildTree();
        }

        /// <summary>
        /// Shows the title in the PlantView.
        /// </summary>
        /// <param name="image">Image that is shown as title.</param>
        /// <param name="titleText">Text that is shown as title.</param>
        public void ShowTitle(Image image, string titleText)
        {
            m_HeaderPanel.Visible = true;
            m_HeaderPanel.Dock = DockStyle.Top;
            m_TreeView.Dock = DockStyle.Bottom;
            m_TreeView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            m_TitleImage.Image = image;
            m_Title.Text = titleText;
        }

        /// <summary>
        /// Gets or sets a value indicating whether both of the time columns should be visible.
        /// </summary>
        public bool TimeColumnsVisible
        {
            get
            {
                return _beginColumn.Visible || _endColumn.Visible;
            }
            set
            {
                _beginColumn.Visible = value;
                _endColumn.Visible = value;
            }
        }

        public CustomDeviceExportSettings CustomExportSettings { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to show the online setting column.
        /// </summary>
        public bool IsOnlineSettingColumnVisible
        {
            get
            {
                return _onlineSettingColumn.Visible;
            }

            set
            {
                _onlineSettingColumn.Visible = value;
            }
        }

        /// <summary>
        /// Refreshes the tree node for the given plant node.
        /// </summary>
        /// <param name="plantNode">Plant node whose tree node should be refreshed</param>
        public void RefreshNode(IPlantNode plantNode)
        {
            if (plantNode.PlantNodeType != PlantNodeType.Device)
                return;

            UltraTreeNode node = FindNode(plantNode);

            if (node == null)
                return;

            UpdateDeviceNode(node, plantNode);
        }

        #endregion

        #region Private Operations

        /// <summary>
        /// Rebuild the tree of plant node, without loosing the selection state.
        /// </summary>
        private void RebuildTree()
        {
            if (Parent == null) // Return if we aren't instantiated yet (or are being disposed)
                return;

            if (m_TreeView.InvokeRequired)
            {
                m_TreeView.Invoke(new MethodInvoker(RebuildTree));
                return;
            }

            m_TreeView.AfterExpand -= AfterTreeNodeExpand;
            m_TreeView.AfterCollapse -= AfterTreeNodeCollapse;

            var selectedNode = (m_TreeView.SelectedNodes.Count == 1) ? (IPlantNode)m_TreeView.SelectedNodes[0].Tag : null;
            m_TreeView.BeginUpdate();
            m_TreeView.Nodes.Clear();

            ResetSelectionState();

            if (_topologyService.RootNode != null)
            {
                AddUltraTree(_topologyService.RootNode, m_TreeView.Nodes);
            }
            m_TreeView.EndUpdate();

            // Subscribe to tree expansion events.
            m_TreeView.AfterExpand += AfterTreeNodeExpand;
            m_TreeView.AfterCollapse += AfterTreeNodeCollapse;

            // select previously selected node if possible
            if (selectedNode != null && m_TreeView.TopNode != null)
            {
                SelectNode(m_TreeView.TopNode, selectedNode);
            }
            else if (m_TreeView.TopNode != null)
            {
                m_TreeView.TopNode.Selected = true;
                m_TreeView.ActiveNode = m_TreeView.TopNode;
            }
        }

        /// <summary>
        /// Reset the selection state (i.e. don't let the user cut a removed node).
        /// </summary>
        private void ResetSelectionState()
        {
            // Undo the move process
            if (m_movedNode != null)
            {
                DoUncut();
                m_movedNode = null;
            }

            m_lastClickedNode = null;

            //reset selected node
            if (m_TreeView.SelectedNodes != null && m_TreeView.SelectedNodes.Count > 0)
            {
                SelectedNode = (IPlantNode)GetOnlySelectedNode().Tag;
            }
            else
            {
                SelectedNode = null;
            }
            RaiseSelectedNodeChangedEvent();

            //enable/disable buttons and commands
            EnableOrDisableButtons();
        }

        /// <summary>
        /// Recursively add the given node and all sub children to the given tree.
        /// </summary>
        /// <param name="plantNode">Current node</param>
        /// <param name="siblings">Siblings from which this node should be an element.</param>
        private void AddUltraTree(IPlantNode plantNode, TreeNodesCollection siblings)
        {
            if (plantNode == null) 
                return;

            // only nodes with at least LimitedAccess should show up
            if (!plantNode.CanSee)
                return;

            // show node if device type should be ignored or if type is correct
            IDevice device = null;
            bool enabled = true;

            if (plantNode.PlantNodeType == PlantNodeType.Device)
            {
                device = _topologyService.GetDevice(plantNode);
                if (m_deviceType != DeviceType.Invalid)
                {
                    if (device == null)
                        return;
                    if (device.DeviceType != m_deviceType)
                        return;
                }
                else if (device != null && (DisableFilter != null && DisableFilter.Count > 0 && DisableFilter.Contains(device.DeviceType)
                    || !AreOfflineDevicesEnabled && device.CommunicationSetting != null && device.CommunicationSetting.CommunicationType == OnlineCommunicationType.Offline))
                {
                    enabled = false;
                }
                else if (SupportLiveView && device != null && !device.SupportLiveView())
                {
                    enabled = false;
                }
            }
   
            if (plantNode.PlantNodeType == PlantNodeType.Device && m_showConfigurationNodes && !m_showConfigurationNodeAsChild)  // show configuration nodes and there should be each single configuration node shown as top node together with its powerpack
            {
                int count = plantNode.Children.Count;
                if (count > 1)
                {
                    foreach (var configNode in plantNode.Children)
                    {
                        string displayName = string.Format(CultureInfo.InvariantCulture, "{0} ({1})", plantNode.Name, configNode.Name);
                        AddConfigurationTreeNode(configNode, displayName, plantNode, siblings, enabled);
                    }
                    return;
                }

                if (count == 1)
                    AddConfigurationTreeNode(plantNode.Children[0], plantNode.Name, plantNode, siblings, enabled);
                return;
            }

            UltraTreeNode treeNode = AddTreeNode(plantNode, siblings);
            UpdateTreeNodeExpandStatus(treeNode);
            treeNode.Enabled = enabled;

            if (!_topologyService.HasChildren(plantNode)) 
                return;

            if (plantNode.PlantNodeType != PlantNodeType.Device)
            {
                foreach (var child in plantNode.Children)
                {
                    AddUltraTree(child, treeNode.Nodes);
                }
                return;
            }

            // process device children

            if (device != null && device.DeviceType == DeviceType.PowerCube)
            {
                treeNode.Cells[0].Appearance.Image = Resources.device;
            }

            if (!m_showConfigurationNodes || m_showConfigurationNodes && !m_showConfigurationNodeAsChild) 
                return;

            foreach (var config in plantNode.Children)
            {
                AddUltraTree(config, treeNode.Nodes);
            }
        }

        private void UpdateTreeNodeExpandStatus(UltraTreeNode treeNode)
        {
            if (treeNode == null)
                return;

            var node = treeNode.Tag as IPlantNode;
            if (node == null)
                return;

            treeNode.Expanded = _topologyService.GetNodeExpandedStatus(node);
        }

        /// <summary>
        /// Adds a device configuration as tree node.
        /// </summary>
        /// <param name="configurationNode"><see cref="IPlantNode"/> of type <see cref="PlantNodeType.Configuration"/></param>
        /// <param name="configurationName">Name of the configuration node.</param>
        /// <param name="deviceNode"><see cref="IPlantNode"/> of type <see cref="PlantNodeType.Device"/></param>
        /// <param name="siblings">Siblings to add the node too.</param>
        /// <param name="enabled">true iff node is enabled(clickable)</param>
        private void AddConfigurationTreeNode(IPlantNode configurationNode, string configurationName, IPlantNode deviceNode, TreeNodesCollection siblings, bool enabled)
        {
            if (!configurationNode.CanSee)
                return;

            UltraTreeNode treeNode = siblings.Add();

            treeNode.Enabled = enabled;
            treeNode.Tag = configurationNode;
            treeNode.SetCellValue(_nameColumn, configurationName);

            if (deviceNode.Access == AccessLevel.LimitedAccess)
            {
                treeNode.Override.NodeAppearance = _disabledAppearance;
            }

            var period = configurationNode.Range;
            if(period != null)           
            {
                treeNode.SetCellValue(_beginColumn, period.StartTime);
                treeNode.SetCellValue(_endColumn, period.StopTime);
            }

            UpdateDeviceNode(treeNode, deviceNode);
            treeNode.Cells[0].Appearance.Image = (int)PlantNodeType.Device;
        }

        private void UpdateDeviceNode(UltraTreeNode treeNode, IPlantNode deviceNode)
        {
            IDevice device = _topologyService.GetDevice(deviceNode);
            if (device != null)
            {
                string serialNumber = device.SerialNumber;
                string onlineSetting = device.CommunicationSetting != null ? device.CommunicationSetting.HumanReadableSettings : null;
                string name = deviceNode.Name;

                if (CustomExportSettings != null && CustomExportSettings.ExistSetting(device))
                {
                    DeviceExportSetting setting = CustomExportSettings.GetSetting(device);

                    serialNumber = setting.SerialNumber;
                    onlineSetting = setting.OnlineSetting.HumanReadableSettings;

                    if (!string.IsNullOrEmpty(setting.Name))
                    {
                        name = setting.Name;
                    }
                }

                treeNode.SetCellValue(_nameColumn, name);
                treeNode.SetCellValue(_typeColumn, BusinessEntities.Helper.TranslationHelper.GetDeviceTypeName(device.DeviceType, device.Subtype, device.HumanReadableDeviceName));
                treeNode.SetCellValue(_serialNumberColumn, serialNumber);
                treeNode.SetCellValue(_onlineSettingColumn, onlineSetting);
            }
        }

        /// <summary>
        /// Adds an <see cref="IPlantNode"/> as tree node.
        /// </summary>
        /// <param name="plantNode"><see cref="IPlantNode"/> to add.</param>
        /// <param name="siblings">Siblings to add the node too.</param>
        /// <returns>Device node.</returns>
        private UltraTreeNode AddTreeNode(IPlantNode plantNode, TreeNodesCollection siblings)
        {
            UltraTreeNode treeNode = siblings.Add();
            Trace.Assert(treeNode.Nodes != null, "treeNode.Nodes != null");

            treeNode.Tag = plantNode;
            treeNode.SetCellValue(_nameColumn, plantNode.Name);

            if (plantNode.Access == AccessLevel.LimitedAccess)
            {
                treeNode.Override.NodeAppearance = _disabledAppearance;
            }

            if (plantNode.PlantNodeType == PlantNodeType.Device)
            {
                UpdateDeviceNode(treeNode, plantNode);
            }

            var period = plantNode.Range;
            if (period != null)
            {
                if (plantNode.PlantNodeType == PlantNodeType.Device)
                {
                    // show timeranges only if configuration nodes are not shown (otherwise they would appear twice)
                    if (!m_showConfigurationNodes)
                    {
                        treeNode.SetCellValue(_beginColumn, period.StartTime);
                        treeNode.SetCellValue(_endColumn, period.StopTime);
                    }
                }
                else
                {
                    treeNode.SetCellValue(_beginColumn, period.StartTime);
                    treeNode.SetCellValue(_endColumn, period.StopTime);
                }
            }

            treeNode.Cells[0].Appearance.Image = (int) plantNode.PlantNodeType;
            
            return treeNode;
        }

        /// <summary>
        /// Propagates the progress event.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="args">event args</param>
        private void OnProgress(object sender, ProgressEventArgs args)
        {
            var dele = Progress;
            if (dele == null)
                return;

            dele(sender, args);
        }

        /// <summary>
        /// TopologyChanged event handler.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        private void OnTopologyServiceTopologyChanged(object sender, EventArgs e)
        {
            if(InvokeRequired)
            {
                Invoke(new MethodInvoker(() => OnTopologyServiceTopologyChanged(sender, e)));
                return;
            }

            if (!m_disableTreeUpdate)
                RebuildTree();
        }

        private void TopologyServiceOnNodeChanged(object sender, PlantNodeEventArgs e)
        {
            if(InvokeRequired)
            {
                Invoke(new MethodInvoker(() => TopologyServiceOnNodeChanged(sender, e)));
                return;
            }

            if (Parent != null)
            {
                var nodeSerachedByDbId = FindTreeNode(e.Node, m_TreeView.Nodes);
                if (nodeSerachedByDbId != null)
                {
                    nodeSerachedByDbId.SetCellValue(_nameColumn, e.Node.Name);
                    if (e.Node.Range != null)
                    {
                        if (e.Node.PlantNodeType == PlantNodeType.Device)
                        {
                            // show timeranges only if configuration nodes are not shown (otherwise they would appear twice)
                            if (!m_showConfigurationNodes)
                            {
                                nodeSerachedByDbId.SetCellValue(_beginColumn, e.Node.Range.StartTime);
                                nodeSerachedByDbId.SetCellValue(_endColumn, e.Node.Range.StopTime);
                            }
                        }
                        else
                        {
                            nodeSerachedByDbId.SetCellValue(_beginColumn, e.Node.Range.StartTime);
                            nodeSerachedByDbId.SetCellValue(_endColumn, e.Node.Range.StopTime);    
                        }
                    }
                    else
                    {
                        nodeSerachedByDbId.SetCellValue(_beginColumn, null);
                        nodeSerachedByDbId.SetCellValue(_endColumn, null);    
                    }
                }
            }
        }

        /// <summary>
        /// DeletingNode event handler.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="args">Event arguments</param>
        /// <remarks>
        /// Here we need again to propagate the event for updating the PlantView manager.
        /// </remarks>
        private void OnTopologyServiceDeletingNode(object sender, ProgressEventArgs args)
        {
            var dele = Progress;
            if (dele == null)
                return;

            dele(sender, args);
        }

        /// <summary>
        /// NodeDeleted event handler.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="args">Event arguments</param>
        private void OnTopologyServiceNodeDeleted(object sender, PlantNodeDeletedEventArgs args)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => OnTopologyServiceNodeDeleted(sender, args)));
                return;
            }

            // restore the cursor
            Cursor.Current = _cursorStateBeforeDelete;

            // re-enable the toolbar
            m_Toolbar.Enabled = true;

            // re-enable the tree view
            m_TreeView.Enabled = true;

            if (args.Status != PlantNodeDeletedStatus.Successful)
            {
                MessageBox.Show(this,
                                DataManagement.Resources.Str_ErrorDeletePlantNodeNodeMbox,
                                DataManagement.Resources.Str_ErrorDeletePlantNodeMboxTitle,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return;
            }
            RebuildTree();
        }

        /// <summary>
        /// Event handler for the selection change event of the PlantView tree.
        /// </summary>
        /// <param name="sender">sender(ignored)</param>
        /// <param name="evt">Event Arguments(ignored)</param>
        private void OnPlantViewUpdateSelectedNode(object sender, SelectEventArgs evt)
        {
            CheckInitialized();

            SelectedNode = null;

            if (m_TreeView.SelectedNodes != null && m_TreeView.SelectedNodes.Count > 0)
            {
                SelectedNode = (IPlantNode)GetOnlySelectedNode().Tag;
            }

            RaiseSelectedNodeChangedEvent();
        }

        /// <summary>
        /// Refresh button onClick operation: Refreshes the topology.
        /// </summary>
        /// <param name="sender">button - ignored</param>
        /// <param name="e">arguments - ignored</param>
        private void OnPlantViewRefresh(object sender, EventArgs e)
        {
            m_disableTreeUpdate = true;
            Cursor selectedCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            bool refreshed = _topologyService.Refresh();
            Cursor.Current = selectedCursor;

            if (refreshed == false)
            {
                MessageBox.Show(this,
                                DataManagement.Resources.Str_ErrorRefreshPlantViewMbox,
                                DataManagement.Resources.Str_ErrorRefreshPlantViewMboxTitle,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
            RebuildTree();
            m_disableTreeUpdate = false;
        }

        /// <summary>
        /// Shows the context menu.
        /// </summary>
        /// <param name="sender">ignored</param>
        /// <param name="e">event arguments.</param>
        private void OnPlantViewShowContextMenu(object sender, MouseEventArgs e)
        {
            CheckInitialized();

            if (e.Button != MouseButtons.Right)
                return;

            var screenPoint = new Point(e.X, e.Y);
            var hitNode = m_TreeView.GetNodeFromPoint(screenPoint);
            if (hitNode != null)
            {
                hitNode.Selected = true;
                EnableOrDisableButtons();
                var position = m_TreeView.PointToScreen(screenPoint);
                m_EditingContextMenu.Show(position.X, position.Y);
            }
        }

        /// <summary>
        /// Shows the move context menu, if not editable.
        /// </summary>
        /// <param name="sender">ignored</param>
        /// <param name="e">event arguments.</param>
        private void OnPlantViewShowMoveContextMenu(object sender, MouseEventArgs e)
        {
            if (SelectedNode == null 
                || MoveSelectedConfiguration == null) return;

            CheckInitialized();

            if (e.Button != MouseButtons.Right) return;

            var screenPoint = new Point(e.X, e.Y);
            var hitNode = m_TreeView.GetNodeFromPoint(screenPoint);

            if (hitNode == null) return;

            if (SelectedNode.PlantNodeType == PlantNodeType.Configuration || SelectedNode.PlantNodeType == PlantNodeType.Device)
            {
                hitNode.Selected = true;
                var allowMove = true;
                var dele = MoveContextMenuOpening;
                if (dele != null)
                {
                    var args = new CancelableEventArgs();
                    dele(this, args);
                    allowMove = args.Allow;
                }

                if (allowMove)
                {
                    var position = m_TreeView.PointToScreen(screenPoint);
                    m_SelectorContextMenu.Show(position.X, position.Y);
                }
            }
        }

        /// <summary>
        /// Shows the readonline context menu, if not editable.
        /// </summary>
        /// <param name="sender">ignored</param>
        /// <param name="e">event arguments.</param>
        private void OnPlantViewShowReadOnLineDataContextMenu(object sender, MouseEventArgs e)
        {
            CheckInitialized();

            if (e.Button != MouseButtons.Right) 
                return;

            var screenPoint = new Point(e.X, e.Y);
            var hitNode = m_TreeView.GetNodeFromPoint(screenPoint);
            if (hitNode == null) 
                return;

            hitNode.Selected = true;

            var isDevice = SelectedNode.PlantNodeType == PlantNodeType.Device;

            // Reading devices and config into database
            if (isDevice)
            {
                _continue.Text = SharedUserInterface.Resources.Str_DeviceMemory;
                var device = _topologyService.GetDevice(SelectedNode);
                _memoryCard.Enabled = device != null && BusinessEntities.Devices.DeviceCommunicationInfo.SupportsMemoryCardReadout(device.DeviceType);
                _memoryCard.Visible = _memoryCard.Enabled;
            }
            else
            {
                _memoryCard.Enabled = false;
                _memoryCard.Visible = false;
                _continue.Text = SharedUserInterface.Resources.Str_NewDevice;
            }

            _configInterface.Enabled = isDevice;
            _configInterface.Visible = isDevice;

            var position = m_TreeView.PointToScreen(screenPoint);
            m_ReadOnLineContextMenu.Show(position.X, position.Y);
        }

        private void OnHelpButtonClick(object sender, EventArgs e)
        {
            OnlineHelp.OpenHelp(this, OnlineHelpKey.DataManagementWindow);
        }

        /// <summary>
        /// Within tree drag start operation.
        /// </summary>
        private void OnPlantViewDragWithin(object sender, EventArgs e)
        {
            CheckInitialized();

            DoCut();
            var result = m_TreeView.DoDragDrop(1, DragDropEffects.Move);
            if (result == DragDropEffects.None)
            {
                DoUncut();
            }
        }

        /// <summary>
        /// Drag over operation(for move or drag and drop).
        /// </summary>
        private void OnPlantViewDragOver(object sender, DragEventArgs e)
        {
            CheckInitialized();

            if (m_movedNode == null)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            var movedNode = m_movedNode.Tag as IPlantNode;

            IPlantNode selectedNode = null;
            var selectedTreeNode = GetTreeNode(new Point(e.X, e.Y));
            if (selectedTreeNode != null)
            {
                selectedNode = selectedTreeNode.Tag as IPlantNode;
            }

            e.Effect = _topologyService.CanMoveNode(movedNode, selectedNode)
                           ? DragDropEffects.Move
                           : DragDropEffects.None;
        }

        /// <summary>
        /// Drag and drop operation.
        /// </summary>
        private void OnPlantViewDragDrop(object sender, DragEventArgs e)
        {
            CheckInitialized();

            var targetNode = GetTreeNode(new Point(e.X, e.Y));
            if (targetNode != null)
            {
                targetNode.Selected = true;
            }
            DoPaste();
        }

        /// <summary>
        /// Moves the selected configuration, if the mouse button was double clicked on a selected configuration element.
        /// </summary>
        /// <param name="sender">ignored</param>
        /// <param name="e">click event arguments.</param>
        private void OnPlantViewMoveSelectedConfiguration(object sender, MouseEventArgs e)
        {
            if (SelectedNode == null || MoveSelectedConfiguration == null) return;

            var node = m_TreeView.GetNodeFromPoint(e.Location);
            if (node != null && SelectedNode == node.Tag)
            {
                MoveSelectedConfiguration(sender, e);
            }
        }

        /// <summary>
        /// Handles copying a plant node to the global cut layer.
        /// </summary>
        /// <param name="sender">ignored</param>
        /// <param name="e">arguments - ignored</param>
        private void HandleCutEvent(object sender, EventArgs e)
        {
            DoCut();
        }

        /// <summary>
        /// Handles copying a plant node from the global cut layer.
        /// </summary>
        /// <param name="sender">ignored</param>
        /// <param name="e">arguments - ignored</param>
        private void HandlePasteEvent(object sender, EventArgs e)
        {
            DoPaste();
        }

        /// <summary>
        /// Event handler for updating enabled state.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event args</param>
        private void OnPlantViewUpdateEnabledState(object sender, SelectEventArgs e)
        {
            EnableOrDisableButtons();
        }


        /// <summary>
        /// Event handler for cut and paste with keyboard.
        /// </summary>
        /// <param name="sender">sender - unused</param>
        /// <param name="e">event arguments</param>
        private void OnPlantViewKeyboardMove(object sender, KeyEventArgs e)
        {
            if (!e.Control) 
                return;

            if ((e.KeyValue == 88) && (m_CutButton.Enabled)) // Ctrl + X
            {
                DoCut();
                return;
            }

            // Ctrl + V
            if ((e.KeyValue == 86) && (m_PasteButton.Enabled)) 
                DoPaste();
        }

        /// <summary>
        /// Event that is called after a node in the UltraTree has been expanded.
        /// </summary>       
        /// <param name="sender">Not used</param>
        /// <param name="e">The arguments of the event.</param>
        private void AfterTreeNodeExpand(object sender, NodeEventArgs e)
        {
            var node = e.TreeNode.Tag as IPlantNode;
            if (node != null)
            {
                node.IsExpanded = e.TreeNode.Expanded;
            }

            _topologyService.SaveNodeExpandedStatus(node);
        }


        /// <summary>
        /// Event that is called after a node in the UltraTree has been collapsed.
        /// </summary>       
        /// <param name="sender">Not used</param>
        /// <param name="e">The arguments of the event.</param>
        private void AfterTreeNodeCollapse(object sender, NodeEventArgs e)
        {
            var node = e.TreeNode.Tag as IPlantNode;
            if (node != null)
            {
                node.IsExpanded = e.TreeNode.Expanded;
            }

            _topologyService.SaveNodeExpandedStatus(node);
        }   

        /// <summary>
        /// Finds a tree-node in the root of the tree by searching in every Tag property for a specific plant node.
        /// </summary>
        /// <param name="plantNode">A plant node for searching the tree-node in the UltraTree.</param>
        /// <param name="treeNodes">The root tree-nodes.</param>
        /// <returns>If the tree is empty or no matching tree-node is found, then null, otherwise the matching tree-node.</returns>
        private UltraTreeNode FindTreeNode(IPlantNode plantNode, TreeNodesCollection treeNodes)
        {
            if( (plantNode == null) || (treeNodes == null) )
            {
                return null;
            }

            foreach(UltraTreeNode treeNode in treeNodes)
            {
                var node = treeNode.Tag as IPlantNode;                
                
                if( (node != null) && (node.DatabaseId == plantNode.DatabaseId) )
                {
                    return treeNode;
                }

                UltraTreeNode resultTreeNode = FindTreeNode(plantNode, treeNode.Nodes);

                if(resultTreeNode != null)
                {
                    return resultTreeNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Event handler for the NodeExpandStatusChanged event, if the topology service refreshs.
        /// Updates the expansion state of the matching tree node.
        /// </summary>
        /// <param name="sender">ignored</param>
        /// <param name="e">event arguments</param>
        private void OnNodeExpandStatusChanged(object sender, PlantNodeEventArgs e)
        {
            if(Parent != null)
            {
                UltraTreeNode foundTreeNode = FindTreeNode(e.Node, m_TreeView.Nodes);

                if( (foundTreeNode != null) && (e.Node != null) )
                {
                    foundTreeNode.Expanded = e.Node.IsExpanded;                       
                }
            } 
        }

        /// <summary>
        /// Event handler: Open up the drag and drop operation
        /// </summary>
        /// <param name="sender">ignored</param>
        /// <param name="e">ignored</param>
        private void OnPlantViewDragOut(object sender, EventArgs e)
        {
            CheckInitialized();

            if (SelectedNode == null)
            {
                return;
            }

            m_TreeView.DoDragDrop(SelectedNode, DragDropEffects.Copy);
        }

        /// <summary>
        /// Event handler: Signal the current drag drop state.
        /// </summary>
        /// <param name="sender">ignored(ignored)</param>
        /// <param name="e">ignored</param>
        private static void OnPlantViewDragIn(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }

        /// <summary>
        /// Event handler: Save the current node text into user-defined name
        /// </summary>
        /// <param name="sender">ignored</param>
        /// <param name="e">arguments</param>
        private void OnPlantViewBeforeCellEnterEditMode(object sender, BeforeCellEnterEditModeEventArgs e)
        {
            m_userGivenName = e.Cell.Text;
            m_isInEditMode = true;
        }

        /// <summary>
        /// Event handler: Save the current node text into user-defined name
        /// </summary>
        /// <param name="sender">ignored</param>
        /// <param name="e">arguments</param>
        private void OnPlantViewCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            m_userGivenName = e.CurrentValue as string;
        }

        /// <summary>
        /// Event handler: Apply new node text into selected device.
        /// </summary>
        /// <param name="sender">ignored (must be a tree node)</param>
        /// <param name="args">Arguments that contains the user-entered device name.</param>
        private void OnPlantViewExitEditMode(object sender, BeforeCellExitEditModeEventArgs args)
        {
            //no concurrent updates by selecting a node after edit mode
            m_disableTreeUpdate = true;

            var tree = (UltraTree)sender;
            UltraTreeNode node = tree.ActiveNode;
            var plantNode = (IPlantNode)node.Tag;

            bool cancel = !args.ApplyChanges;
            //no changes -> no updates
            if (plantNode.Name == m_userGivenName)
            {
                cancel = true;
            }

            //check permission only if there are changes
            bool allowed;
            if (!cancel)
            {
                allowed = m_accessControlService.RequestFdaPermission(PermissionType.PlantViewRenameNode);
                if (!allowed)
                {
                    cancel = true;
                }

            }

            if (cancel)
            {
                args.ApplyChanges = false;
                ResetSelectionState();
                m_isInEditMode = false;
                m_disableTreeUpdate = false;
                return;    
            }

            Cursor selectedCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            bool renamed = _topologyService.RenameNode(plantNode, m_userGivenName);
            Cursor.Current = selectedCursor;

            args.ApplyChanges = renamed;

            // restore the name in the tree node
            args.Cell.EditorResolved.Value = plantNode.Name;

            if (!renamed)
            {
                MessageBox.Show(this,
                                DataManagement.Resources.Str_ErrorRenameNodeFailedMbox,
                                DataManagement.Resources.Str_ErrorRenameNodeFailedMboxTitle,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }

            ResetSelectionState();
            m_isInEditMode = false;
            m_disableTreeUpdate = false;
        }

        /// <summary>
        /// Starts editing when an already clicked tree node is clicked again.
        /// </summary>
        private void OnPlantViewMouseRename(object sender, MouseEventArgs e)
        {
            CheckInitialized();

            if (e.Button != MouseButtons.Left)
                return;

            var node = m_TreeView.GetNodeFromPoint(new Point(e.X, e.Y));
            if (node != null && node.Equals(m_lastClickedNode))
            {
                node.Cells[0].BeginEdit();
            }
            m_lastClickedNode = node;
        }

        /// <summary>
        /// Check for device is selected and F2 is pressed -> forward to mouse behavior
        /// </summary>
        private void OnPlantViewKeyboardRename(object sender, KeyEventArgs e)
        {
            if (m_RenameButton.Enabled && e.KeyValue == Keys.F2.GetHashCode())
            {
                DoRename();
            }
        }

        private void OnFinishEditMode(object sender, KeyEventArgs e)
        {
            if (e.KeyValue == Keys.Enter.GetHashCode() && m_TreeView.SelectedNodes != null && m_TreeView.SelectedNodes.Count > 0)
            {
                UltraTreeNode focusedNode = GetOnlySelectedNode();
                focusedNode.Cells[0].EndEdit(false);
            }
        }

        /// <summary>
        /// Renames the selected object.
        /// </summary>
        /// <param name="sender">ignored.</param>
        /// <param name="e">event arguments - ignored</param>
        private void OnContextMenuRename(object sender, EventArgs e)
        {
            DoRename();
        }

        /// <summary>
        /// Handler executed when the user clicks on the merge icon.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnMergeClick(object sender, EventArgs e)
        {
            IPlantNode selectedNode = SelectedNode;
            if(selectedNode == null)
                return;

            if(selectedNode.Access == AccessLevel.LimitedAccess)
            {
                MessageBox.Show(this,
                                DataManagement.Resources.Str_DeviceOnlySupportedInProfessionalVersionMBox,
                                DataManagement.Resources.Str_DeviceOnlySupportedInProfessionalVersionMBoxTitle,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return;
            }

            if( (selectedNode.PlantNodeType == PlantNodeType.Device) && (MergeDevicesHandler != null) )
            {
                MergeDevicesHandler(this, EventArgs.Empty);
            }
            else if( (selectedNode.PlantNodeType == PlantNodeType.Configuration) && (MergeConfigurationsHandler != null) )
            {
                MergeConfigurationsHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Handler executed when the user selects the merge devices item in the context menu.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnMergeDevices(object sender, EventArgs e)
        {
            IPlantNode selectedNode = SelectedNode;

            if( (selectedNode != null) && (MergeDevicesHandler != null) )
            {
                if(selectedNode.Access == AccessLevel.LimitedAccess)
                {
                    MessageBox.Show(this,
                                    DataManagement.Resources.Str_DeviceOnlySupportedInProfessionalVersionMBox,
                                    DataManagement.Resources.Str_DeviceOnlySupportedInProfessionalVersionMBoxTitle,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    return;
                }
                MergeDevicesHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Handler executed when the user selects the merge configurations item in the context menu.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnMergeConfigurations(object sender, EventArgs e)
        {
            IPlantNode selectedNode = SelectedNode;

            if( (selectedNode != null) && (MergeConfigurationsHandler != null) )
            {
                if(selectedNode.Access == AccessLevel.LimitedAccess)
                {
                    MessageBox.Show(this,
                                    DataManagement.Resources.Str_DeviceOnlySupportedInProfessionalVersionMBox,
                                    DataManagement.Resources.Str_DeviceOnlySupportedInProfessionalVersionMBoxTitle,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    return;
                }
                MergeConfigurationsHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Loads the configuration view to enable adding of a configuration in extra dll
        /// </summary>
        /// <param name="sender">ignored</param>
        /// <param name="e">event arguments - ignored</param>
        private void OnContextMenuAddConfiguration(object sender, EventArgs e)
        {
            if (AddConfigurationHandler != null)
            {
                AddConfigurationHandler(sender, e);
            }
        }

        /// <summary>
        /// Creates a new site below the selected node.
        /// </summary>
        /// <param name="sender">ignored.</param>
        /// <param name="e">event arguments.</param>
        private void OnContextMenuAddSite(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;

            OnToolbarAddSite(null, null);
        }

        /// <summary>
        /// Creates a new area below the selected node.
        /// </summary>
        /// <param name="sender">ignored.</param>
        /// <param name="e">event arguments.</param>
        private void OnContextMenuAddArea(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;

            OnToolbarAddArea(null, null);
        }

        /// <summary>
        /// Creates a new process cell below the selected node.
        /// </summary>
        /// <param name="sender">ignored.</param>
        /// <param name="e">event arguments.</param>
        private void OnContextMenuAddProcessCell(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;

            OnToolbarAddProcessCell(null, null);
        }

        /// <summary>
        /// Creates a new unit below the selected node.
        /// </summary>
        /// <param name="sender">ignored.</param>
        /// <param name="e">event arguments.</param>
        private void OnContextMenuAddUnit(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;

            OnToolbarAddUnit(null, null);
        }

        /// <summary>
        /// Creates a new site below the selected node.
        /// </summary>
        /// <param name="sender">ignored.</param>
        /// <param name="e">event arguments.</param>
        private void OnToolbarAddSite(object sender, EventArgs e)
        {
            DoAdd(PlantNodeType.Site);
        }

        /// <summary>
        /// Creates a new area below the selected node.
        /// </summary>
        /// <param name="sender">ignored.</param>
        /// <param name="e">event arguments.</param>
        private void OnToolbarAddArea(object sender, EventArgs e)
        {
            DoAdd(PlantNodeType.Area);
        }

        /// <summary>
        /// Creates a new process cell below the selected node.
        /// </summary>
        /// <param name="sender">ignored.</param>
        /// <param name="e">event arguments.</param>
        private void OnToolbarAddProcessCell(object sender, EventArgs e)
        {
            DoAdd(PlantNodeType.ProcessCell);
        }

        /// <summary>
        /// Creates a new unit below the selected node.
        /// </summary>
        /// <param name="sender">ignored.</param>
        /// <param name="e">event arguments.</param>
        private void OnToolbarAddUnit(object sender, EventArgs e)
        {
            DoAdd(PlantNodeType.Unit);
        }


        /// <summary>
        /// Deletes the current context menu selected object.
        /// </summary>
        /// <param name="sender">ignored.</param>
        /// <param name="e">event handler</param>
        private void OnContextMenuDelete(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            DoDelete();
        }

        /// <summary>
        /// Deletes the current toolbar selected object.
        /// </summary>
        /// <param name="sender">ignored.</param>
        /// <param name="e">event arguments.</param>
        private void OnToolbarDelete(object sender, EventArgs e)
        {
            DoDelete();
        }

        /// <summary>
        /// Event handler: Keyboard delete operation
        /// </summary>
        private void OnPlantViewKeyboardDelete(object sender, KeyEventArgs e)
        {
            if (m_DeleteButton.Visible && m_DeleteButton.Enabled && e.KeyValue == Keys.Delete.GetHashCode() && !m_isInEditMode)
            {
                DoDelete();
                e.Handled = true;
            } 
        }

        /// <summary>
        /// Adds all kind of plant nodes and devices from a xml-file to below the selected node.
        /// </summary>
        /// <param name="sender">ignored.</param>
        /// <param name="e">event arguments.</param>
        private void OnContextMenuImport(object sender, EventArgs e)
        {
            m_disableTreeUpdate = true;
            CheckInitialized();

            DialogResult dlgResult = m_OpenFileDialog.ShowDialog(this);
            bool forwardImport = (dlgResult == DialogResult.OK);

            if (forwardImport)
            {
                forwardImport = m_accessControlService.RequestFdaPermission(PermissionType.PlantViewImportTopology);
            }

            if (forwardImport)
            {
                Cursor selectedCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;

                var importMessenger = _topologyService.AddImportedTopology(m_OpenFileDialog.FileName);                

                bool exceptionAlreadyHandled = false;
                if (importMessenger.DatabaseExceptionOccured)
                {
                    MessageBox.Show(this,
                                    SharedUserInterface.Resources.Str_ErrorDatabaseAccessMbox,
                                    DataManagement.Resources.Str_ErrorImportTopologyMboxTitle,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    exceptionAlreadyHandled = true;
                }

                if (!exceptionAlreadyHandled && importMessenger.FileExceptionOccured)
                {
                    string errorMsg = string.Format(CultureInfo.InvariantCulture,
                        DataManagement.Resources.Str_ErrorOpenFileMbox, m_OpenFileDialog.FileName ?? string.Empty);

                    MessageBox.Show(this,
                                    errorMsg,
                                    DataManagement.Resources.Str_ErrorImportTopologyMboxTitle,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    exceptionAlreadyHandled = true;
                }

                if (!exceptionAlreadyHandled && importMessenger.FailAmount > 0)
                {
                    string errorMsg = string.Format(CultureInfo.InvariantCulture,
                        DataManagement.Resources.Str_ErrorImportTopologyMbox, importMessenger.FailAmount, importMessenger.TotalAmount);
                    
                    MessageBox.Show(this,
                                    errorMsg,
                                    DataManagement.Resources.Str_ErrorImportTopologyMboxTitle,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                }
                Cursor.Current = selectedCursor;
                RebuildTree();
            }

            m_disableTreeUpdate = false;
        }

        /// <summary>
        /// Handler of the export items. Exporting is not supported here.
        /// </summary>
        /// <param name="sender">ignored.</param>
        /// <param name="e">event arguments.</param>
        private void OnContextMenuExport(object sender, EventArgs e)
        {
            CheckInitialized();
        }

        /// <summary>
        /// Event handler for context and toolbar menu device settings item.
        /// </summary>
        /// <param name="sender">ignored</param>
        /// <param name="e">event arguments(ignored).</param>
        private void OnToolbarShowDeviceSettings(object sender, EventArgs e)
        {
            OpenDeviceSettingsDialog();
        }

        /// <summary>
        /// Event handler for context and toolbar menu device settings item.
        /// </summary>
        /// <param name="sender">ignored</param>
        /// <param name="e">event arguments(ignored).</param>
        private void OnContextMenuShowDeviceSettings(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;

            OpenDeviceSettingsDialog();
        }

        /// <summary>
        /// Event handler for read data from online instruments.
        /// </summary>
        /// <param name="sender">Sender is the context menu item.</param>
        /// <param name="e">event arguments(ignored).</param>
        private void OnContextMenuReadDataClicked(object sender, EventArgs e)
        {
            var args = new ReadOutDataEventArgs();

            if (sender == _memoryCard)
            {
                args.MenuEntry = ReadOutDataEntry.MemoryCard;
            }
            else if (sender == _continue)
            {
                args.MenuEntry = ReadOutDataEntry.DeviceMemory;
            }

            var eventHandler = ReadOutDataHandler;
            if (eventHandler != null)
            {
                eventHandler(sender, args);
            }
        }

        /// <summary>
        /// Finds a tree node for plant node, BEGINNING at the root.
        /// </summary>
        /// <param name="plantNode">Plant node.</param>
        /// <returns>tree node for plant node</returns>
        private UltraTreeNode FindNode(IPlantNode plantNode)
        {
            foreach (UltraTreeNode node in m_TreeView.Nodes)
            {
                UltraTreeNode resultNode = FindNode(node, plantNode);

                if (resultNode != null)
                    return resultNode;
            }
            return null;
        }

        /// <summary>
        /// Finds a tree node for plant node, BEGINNING at the given node.
        /// </summary>
        /// <param name="parent">parent node to look at.</param>
        /// <param name="node">plant node.</param>
        /// <returns>tree node for plant node</returns>
        private UltraTreeNode FindNode(UltraTreeNode parent, IPlantNode node)
        {
            var plantNode = parent.Tag as IPlantNode;
            if(plantNode != null && plantNode.DatabaseId == node.DatabaseId)
                return parent;

            foreach (UltraTreeNode child in parent.Nodes)
            {
                UltraTreeNode resultNode = FindNode(child, node);
                if (resultNode != null)
                    return resultNode;
            }
            return null;
        }

        /// <summary>
        /// Determines and sets the enabled property for all buttons.
        /// </summary>
        private void EnableOrDisableButtons()
        {
            var selectedNode = SelectedNode;
            if (selectedNode != null)
            {
                if (m_movedNode != null && _topologyService.CanMoveNode(m_movedNode.Tag as IPlantNode, SelectedNode))
                {
                    m_PasteButton.Enabled = true;
                }
                else
                {
                    m_PasteButton.Enabled = false;
                }

                switch (selectedNode.PlantNodeType)
                {
                    case PlantNodeType.Enterprise:

                        m_ImportContextItem.Visible = true;
                        m_ExportContextItem.Visible = false;
                        m_ExportSeparatorContextItem.Visible = true;

                        m_CutButton.Enabled = false; // not cutable
                        m_DeleteButton.Enabled = false; // not deletable
                        m_deviceSettingsButton.Enabled = false; // no device setting available

                        m_AddContextItem.Visible = true;
                        m_AddButton.Enabled = true;

                        m_MergeButton.Enabled = false;
                        m_MergeButton.ToolTipText = DataManagement.Resources.Str_Merging;

                        m_RenameSeparatorContextItem.Visible = false;
                        m_MergeDevicesContextItem.Visible = false;
                        m_MergeConfigurationsContextItem.Visible = false;
                        break;

                    case PlantNodeType.Device:

                        m_ImportContextItem.Visible = false;
                        m_ExportContextItem.Visible = false;
                        m_ExportSeparatorContextItem.Visible = false;

                        m_CutButton.Enabled = true;
                        m_DeleteButton.Enabled = IsDeletePossible;
                        m_deviceSettingsButton.Enabled = true;

                        m_AddContextItem.Visible = false;
                        m_AddButton.Enabled = false;

                        m_MergeButton.Enabled = true;
                        m_MergeButton.ToolTipText = DataManagement.Resources.Str_MergeDevicesTooltipText;

                        m_RenameSeparatorContextItem.Visible = true;
                        m_MergeDevicesContextItem.Visible = true;
                        m_MergeConfigurationsContextItem.Visible = false;
                        break;

                    case PlantNodeType.Unit:

                        m_ImportContextItem.Visible = false;
                        m_ExportContextItem.Visible = false;
                        m_ExportSeparatorContextItem.Visible = false;

                        m_CutButton.Enabled = true;
                        m_DeleteButton.Enabled = IsDeletePossible;
                        m_deviceSettingsButton.Enabled = false;

                        m_AddContextItem.Visible = false;
                        m_AddButton.Enabled = false;

                        m_MergeButton.Enabled = false;
                        m_MergeButton.ToolTipText = DataManagement.Resources.Str_Merging;

                        m_RenameSeparatorContextItem.Visible = false;
                        m_MergeDevicesContextItem.Visible = false;
                        m_MergeConfigurationsContextItem.Visible = false;
                        break;

                    case PlantNodeType.Configuration:

                        m_ImportContextItem.Visible = false;
                        m_ExportContextItem.Visible = false;
                        m_ExportSeparatorContextItem.Visible = false;

                        m_CutButton.Enabled = false; // not cutable
                        m_DeleteButton.Enabled = IsDeletePossible;
                        m_deviceSettingsButton.Enabled = false;

                        m_AddContextItem.Visible = false;
                        m_AddButton.Enabled = false; // not for devices or leafs

                        m_MergeButton.Enabled = true;
                        m_MergeButton.ToolTipText = DataManagement.Resources.Str_MergeConfigurationsTooltipText;
                        
                        m_RenameSeparatorContextItem.Visible = true;
                        m_MergeDevicesContextItem.Visible = false;
                        m_MergeConfigurationsContextItem.Visible = true;

                        break;

                    default:
                        m_ImportContextItem.Visible = false;
                        m_ExportContextItem.Visible = false;
                        m_ExportSeparatorContextItem.Visible = false;

                        m_CutButton.Enabled = true;
                        m_DeleteButton.Enabled = IsDeletePossible;
                        m_deviceSettingsButton.Enabled = false;

                        m_AddContextItem.Visible = true;
                        m_AddButton.Enabled = true; // not for leafs

                        m_MergeButton.Enabled = false;
                        m_MergeButton.ToolTipText = DataManagement.Resources.Str_Merging;

                        m_RenameSeparatorContextItem.Visible = false;
                        m_MergeDevicesContextItem.Visible = false;
                        m_MergeConfigurationsContextItem.Visible = false;
                        break;
                }

                // Enable all Add Nodes that are allowed to add
                PlantNodeType type = selectedNode.PlantNodeType;
                m_AddEnterpriseButton.Enabled = _topologyService.IsChildTypeAllowed(PlantNodeType.Enterprise, type);
                m_AddSiteButton.Enabled = _topologyService.IsChildTypeAllowed(PlantNodeType.Site, type);
                m_AddAreaButton.Enabled = _topologyService.IsChildTypeAllowed(PlantNodeType.Area, type);
                m_AddProcessCellButton.Enabled = _topologyService.IsChildTypeAllowed(PlantNodeType.ProcessCell, type);
                m_AddUnitButton.Enabled = _topologyService.IsChildTypeAllowed(PlantNodeType.Unit, type);
                m_RenameButton.Enabled = true;
            }
            else // selected node == null
            {
                m_ImportContextItem.Visible = false;
                m_ExportContextItem.Visible = false;
                m_ExportSeparatorContextItem.Visible = false;

                m_AddEnterpriseButton.Enabled = false;
                m_AddSiteButton.Enabled = false;
                m_AddAreaButton.Enabled = false;
                m_AddProcessCellButton.Enabled = false;
                m_AddUnitButton.Enabled = false;
                m_DeleteButton.Enabled = false;
                m_CutButton.Enabled = false;
                m_PasteButton.Enabled = false;
                m_RenameButton.Enabled = false;
                m_deviceSettingsButton.Enabled = false;

                m_MergeButton.Enabled = false;
                m_MergeButton.ToolTipText = DataManagement.Resources.Str_Merging;

                m_RenameSeparatorContextItem.Visible = false;
                m_MergeDevicesContextItem.Visible = false;
                m_MergeConfigurationsContextItem.Visible = false;
            }

            // Update the context menu
            m_AddEnterpriseContextItem.Enabled = m_AddEnterpriseButton.Enabled;
            m_AddSiteContextItem.Enabled = m_AddSiteButton.Enabled;
            m_AddAreaContextItem.Enabled = m_AddAreaButton.Enabled;
            m_AddProcessCellContextItem.Enabled = m_AddProcessCellButton.Enabled;
            m_AddUnitContextItem.Enabled = m_AddUnitButton.Enabled;
            m_DeleteContextItem.Enabled = m_DeleteButton.Enabled;
            m_CutContextItem.Enabled = m_CutButton.Enabled;
            m_PasteContextItem.Enabled = m_PasteButton.Enabled;
            m_RenameContextItem.Enabled = m_RenameButton.Enabled;
            m_deviceSettingsContextItem.Enabled = m_deviceSettingsButton.Enabled;

            ShowButtonsWithPermission();
        }

        
        /// <summary>
        /// Stores the current node in a operation layer for beeing copied/moved and colors it.
        /// </summary>
        private void DoCut()
        {
            CheckInitialized();

            //remove move appearance
            if (m_movedNode != null)
            {
                DoUncut();
            }

            //set move appearance
            if (SelectedNode != null)
            {
                m_movedNode = GetOnlySelectedNode();
                m_movedNode.Override.NodeAppearance.AlphaLevel = MovingAlphaLevel;
            }
        }

        /// <summary>
        /// Clear the operation layer and restore the node appearance.
        /// </summary>
        private void DoUncut()
        {
            CheckInitialized();

            if (m_movedNode != null)
            {
                m_movedNode.Override.NodeAppearance.AlphaLevel = DefaultAlphaLevel;
                m_movedNode = null;
            }
            m_PasteButton.Enabled = false;
        }

        /// <summary>
        /// Returns the selected tree node.
        /// </summary>
        /// <param name="screenPoint">The screen coordinates</param>
        /// <returns>The selected tree node, otherwise null.</returns>
        private UltraTreeNode GetTreeNode(Point screenPoint)
        {
            CheckInitialized();

            var treePoint = m_TreeView.PointToClient(screenPoint);
            var node = m_TreeView.GetNodeFromPoint(treePoint);
            return node;
        }

        /// <summary>
        /// Adds the node in the operation layer to the selected node. Clip operation is completed when done.
        /// </summary>
        private void DoPaste()
        {
            if (m_movedNode == null)
                return;

            m_disableTreeUpdate = true;
            CheckInitialized();

            var targetNode = SelectedNode;
            var sourceNode = m_movedNode.Tag as IPlantNode;

            bool guiConfirmed = targetNode != null && sourceNode != null;

            if (guiConfirmed && !MoveNodeAllowedByLicense(sourceNode))
            {
                MessageBox.Show(this,
                                DataManagement.Resources.Str_MoveNodeNotAllowedByLicenseMBox,
                                DataManagement.Resources.Str_MoveNodeNotAllowedByLicenseMBoxTitle,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                guiConfirmed = false;
            }

            // get the confirmation from the gui
            if (guiConfirmed && DialogResult.Yes != ConfirmPlantNodeMoving())
			{
				guiConfirmed = false;
			}

            if (guiConfirmed)
            {
                guiConfirmed = m_accessControlService.RequestFdaPermission(PermissionType.PlantViewMoveNode);
            }

            if (guiConfirmed)
            {
                Cursor selectedCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                bool moved = _topologyService.MoveNode(sourceNode, targetNode);
                Cursor.Current = selectedCursor;

                if (!moved)
                {
                    MessageBox.Show(this,
                                    DataManagement.Resources.Str_ErrorMoveNodeFailedMbox,
                                    DataManagement.Resources.Str_ErrorRenameNodeFailedMboxTitle,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                }
            }

            //rebuild tree
            RebuildTree();
            m_disableTreeUpdate = false;
        }

        /// <summary>
        /// Opens a confirmation messageBox for the user to confirm the cut and paste action.
        /// </summary>
        /// <returns>
        /// result of messageBox confirmation for move.
        /// </returns>
        private DialogResult ConfirmPlantNodeMoving()
        {
            // creates and initialize a message box
            return MessageBox.Show(this,
                DataManagement.Resources.Str_ConfirmMoveNodeMbox,
                DataManagement.Resources.Str_ConfirmMoveNodeMboxTitle,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button1,
                0);
        }

        /// <summary>
        /// Renames the selected tree node.
        /// </summary>
        private void DoRename()
        {
            CheckInitialized();

            if (SelectedNode != null)
            {
                UltraTreeNode focusedNode = GetOnlySelectedNode();
                focusedNode.Cells[0].BeginEdit();
            }
        }

        /// <summary>General add command.
        /// Adds a node to the selected node.
        /// </summary>
        /// <param name="type">Plant node type to be added.</param>
        private void DoAdd(PlantNodeType type)
        {
            m_disableTreeUpdate = true;
            CheckInitialized();

            if (SelectedNode != null)
            {
                m_EditingContextMenu.Close();

                bool guiConfirmed = true;

                switch (type)
                {
                    case PlantNodeType.Site:
                        guiConfirmed = m_accessControlService.RequestFdaPermission(PermissionType.AddSite);
                        break;

                    case PlantNodeType.Area:
                    case PlantNodeType.ProcessCell:
                    case PlantNodeType.Unit:
                        guiConfirmed = m_accessControlService.RequestFdaPermission(PermissionType.AddAreaOrProcessCell);
                        break;
                }

                if (!guiConfirmed)
                {
                    m_disableTreeUpdate = false;
                    return;
                }

                Cursor selectedCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                IPlantNode createdNode = _topologyService.CreateNodeAddTo(SelectedNode, type, -1);
                Cursor.Current = selectedCursor;

                if (createdNode == null)
                {
                    MessageBox.Show(this,
                                    DataManagement.Resources.Str_ErrorCreateNodeFailedMbox,
                                    DataManagement.Resources.Str_ErrorCreateNodeFailedMboxTitle,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                }

                //rebuild tree
                RebuildTree();
            }

            m_disableTreeUpdate = false;
        }

        /// <summary>
        /// Deletes the selected plant node, that is updating the database.
        /// </summary>
        private void DoDelete()
        {
            // no concurrent updates by the selecting a new node after deleting
            m_disableTreeUpdate = true;

            try
            {
                CheckInitialized();
                IPlantNode selectedNode = SelectedNode;

                if (selectedNode != null)
                {
                    m_EditingContextMenu.Hide();

                    string reason;
                    IPeriod selectedTimeRange;

                    bool confirmed = ShowDeleteNodeMessages(selectedNode, out selectedTimeRange, out reason);

                    if (confirmed)
                    {
                        _cursorStateBeforeDelete = Cursor.Current;
                        Cursor.Current = Cursors.WaitCursor;
                        m_TreeView.Enabled = false;
                        m_Toolbar.Enabled = false;

                        //delete the node
                        bool deleted = _topologyService.RemoveNode(selectedNode, selectedTimeRange, reason);

                        if (!deleted)
                        {
                            MessageBox.Show(this,
                                            DataManagement.Resources.Str_ErrorDeletePlantNodeNodeMbox,
                                            DataManagement.Resources.Str_ErrorDeletePlantNodeMboxTitle,
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Error);
                        }
                    }
                }
            }
            finally
            {
                m_disableTreeUpdate = false;
            }
        }

        /// <summary>
        /// 	<para>Shows the delete node messages.</para>
        /// 	<para>If the selected node is a device or configuration with a time range, the time range dialog is shown:</para>
        /// 	<para>if time range == whole show the message as if the node will be deleted permanently,</para>
        /// 	<para>otherwise show the message as if the node range will be deleted.</para>
        /// 	<para>If the selected node is not a device, then show the message as if the node will be deleted permanently.</para>
        /// </summary>
        /// <param name="selectedNode">The selected node.</param>
        /// <param name="selectedTimeRange">The selected time range.</param>
        /// <param name="reason">The deletion reason, if the selected node will be deleted permanently.</param>
        /// <returns>True, if the user confirmed the deletion, otherwise false.</returns>
        private bool ShowDeleteNodeMessages(IPlantNode selectedNode, out IPeriod selectedTimeRange, out string reason)
        {
            reason = string.Empty;
            selectedTimeRange = null;

            if ((selectedNode.PlantNodeType == PlantNodeType.Device)
                || (selectedNode.PlantNodeType == PlantNodeType.Configuration))
            {
                if (selectedNode.Range != null)
                {
                    using (var timeRangeDialog = new DeleteTimeRangeDialog())
                    {
                        timeRangeDialog.Initialize(selectedNode);
                        DialogResult timeRangeResult = timeRangeDialog.ShowDialog(this);

                        if (timeRangeResult == DialogResult.Cancel)
                        {
                            return false;
                        }

                        selectedTimeRange = timeRangeDialog.SelectedTimeRange;
                    }
                }
            }

            //Preconfigure the message box
            string deleteNodeMessage;
            string deleteNodeMessageTitle;

            switch (selectedNode.PlantNodeType)
            {
                case PlantNodeType.Device:
                    deleteNodeMessage = DataManagement.Resources.Str_ConfirmDeleteDeviceMbox;
                    deleteNodeMessageTitle = DataManagement.Resources.Str_ConfirmDeleteDeviceMboxTitle;
                    break;

                case PlantNodeType.Configuration:
                    deleteNodeMessage = DataManagement.Resources.Str_ConfirmDeleteConfigurationMbox;
                    deleteNodeMessageTitle = DataManagement.Resources.Str_ConfirmDeleteConfigurationMboxTitle;
                    break;

                default:
                    deleteNodeMessage = DataManagement.Resources.Str_ConfirmDeleteNodeMbox;
                    deleteNodeMessageTitle = DataManagement.Resources.Str_ConfirmDeleteNodeMboxTitle;
                    break;
            }


            if ((selectedTimeRange != null) && (selectedTimeRange.Range != PeriodRange.Whole))
            {
                switch (SelectedNode.PlantNodeType)
                {
                    case PlantNodeType.Device:
                        deleteNodeMessage =
                            string.Format(CultureInfo.InvariantCulture,
                            DataManagement.Resources.Str_ConfirmDeleteDeviceRangeMbox,
                            BusinessEntities.Helper.DateTimeFormatter.DateTimeFullString(selectedTimeRange.StartTime),
                            BusinessEntities.Helper.DateTimeFormatter.DateTimeFullString(selectedTimeRange.StopTime));
                        break;

                    case PlantNodeType.Configuration:
                        deleteNodeMessage =
                            string.Format(CultureInfo.InvariantCulture,
                            DataManagement.Resources.Str_ConfirmDeleteConfigurationRangeMbox,
                            BusinessEntities.Helper.DateTimeFormatter.DateTimeFullString(selectedTimeRange.StartTime),
                            BusinessEntities.Helper.DateTimeFormatter.DateTimeFullString(selectedTimeRange.StopTime));
                        break;
                }
            }
            
            //Propose the deletion to the user
            DialogResult messageResult = 
                MessageBox.Show(this,
                deleteNodeMessage,
                deleteNodeMessageTitle,
				MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
				MessageBoxDefaultButton.Button1,
				0);
            var reallyDelete = (messageResult == DialogResult.Yes);

            if (reallyDelete)
            {
                switch (SelectedNode.PlantNodeType)
                {
                    case PlantNodeType.Site:
                    case PlantNodeType.Area:
                    case PlantNodeType.ProcessCell:
                    case PlantNodeType.Device:
                    case PlantNodeType.Configuration:
                    case PlantNodeType.Unit:
                        reallyDelete = m_accessControlService.RequestFdaPermission(PermissionType.DeleteNode, out reason);
                        break;
                }
            }

            return reallyDelete;
        }

        /// <summary>
        /// Gets the only selected node.
        /// </summary>
        /// <returns></returns>
        private UltraTreeNode GetOnlySelectedNode()
        {
            CheckInitialized();
            return m_TreeView.SelectedNodes[0];
         }

        /// <summary>
        /// Consistency check.
        /// </summary>
        private void CheckInitialized()
        {
            Trace.Assert(m_initialized, "m_initialized");
        }

        private bool IsDeletePossible
        {
            get
            {
                if (SelectedNode == null || SelectedNode.Parent == null)
                {
                    return false;
                }

                return true;
            }
        }

        private void RaiseSelectedNodeChangedEvent()
        {
            if (InvokeRequired)
            {
               Invoke(new MethodInvoker(RaiseSelectedNodeChangedEvent));
                return;
            }

            var dele = SelectedNodeChanged;
            if (dele != null)
            {
                dele(this, new PlantNodeEventArgs(SelectedNode));
            }
        }

        /// <summary>
        /// Selects the node.
        /// Recursively travels the "parentNode" for fiding the "plantNode" and selects it.
        /// </summary>
        /// <param name="parentNode">Parent node to look at.</param>
        /// <param name="plantNode">Plant node to find.</param>
        private void SelectNode(UltraTreeNode parentNode, IPlantNode plantNode)
        {
            if (parentNode == null || plantNode == null)
                return;

            var node = (IPlantNode) parentNode.Tag;
            if (node.DatabaseId == plantNode.DatabaseId)
            {
                parentNode.Selected = true;
                m_TreeView.ActiveNode = parentNode;
                return;
            }

            foreach (UltraTreeNode child in parentNode.Nodes)
            {
                SelectNode(child, plantNode);
            }
        }

        /// <summary>
        /// Opens the device settings dialog.
        /// </summary>
        private void OpenDeviceSettingsDialog()
        {
            var node = SelectedNode;
            if(node == null || node.PlantNodeType != PlantNodeType.Device)
                return;

            var device = _topologyService.GetDevice(node);

            if (device == null)
                return;

            string deviceName = node.Name;

            using (var dlg = new DeviceInfoDialog(
                deviceName,
                device, 
                _topologyService, 
                m_databaseService, 
                m_accessControlService, 
                m_auditTrailService, 
                m_optionService,
                m_deviceAccessService))
            {
                dlg.Progress += OnProgress;
                dlg.ShowDialog(this);
                dlg.Progress -= OnProgress;
            }
        }

        /// <summary>
        /// sets context and toolbar menu button visibility to false in case
        /// of missing permission
        /// </summary>
        private void ShowButtonsWithPermission()
        {
            if (m_accessControlService.IsAllowed(PermissionType.PlantViewImportTopology) == false)
            {
                m_ImportButton.Visible = false;
                m_ImportContextItem.Visible = false;
                m_ExportSeparatorContextItem.Visible = false;
            }

            if (m_accessControlService.IsAllowed(PermissionType.AddSite) == false)
            {
                m_AddSiteButton.Visible = false;
                m_AddSiteContextItem.Visible = false;
            }

            if (m_accessControlService.IsAllowed(PermissionType.AddAreaOrProcessCell) == false)
            {
                m_AddAreaButton.Visible = false;
                m_AddAreaContextItem.Visible = false;

                m_AddProcessCellButton.Visible = false;
                m_AddProcessCellContextItem.Visible = false;
            }

            if (m_accessControlService.IsAllowed(PermissionType.AddSite) == false &&
                m_accessControlService.IsAllowed(PermissionType.AddAreaOrProcessCell) == false)
            {
                m_AddButton.Visible = false;
                m_AddContextItem.Visible = false;
            }

            if (SelectedNode != null && SelectedNode.PlantNodeType == PlantNodeType.Site)
            {
                bool allowed = m_accessControlService.IsAllowed(PermissionType.DeleteNode);

                m_DeleteButton.Visible = allowed;
                m_DeleteContextItem.Visible = allowed;
            }

            if (SelectedNode != null)
            {
                if (SelectedNode.PlantNodeType == PlantNodeType.Area ||
                    SelectedNode.PlantNodeType == PlantNodeType.ProcessCell ||
                    SelectedNode.PlantNodeType == PlantNodeType.Unit)
                {
                    bool allowed = m_accessControlService.IsAllowed(PermissionType.DeleteNode);

                    m_DeleteButton.Visible = allowed;
                    m_DeleteContextItem.Visible = allowed;
                }
            }

            if (SelectedNode != null && SelectedNode.PlantNodeType == PlantNodeType.Device)
            {
                bool allowed = m_accessControlService.IsAllowed(PermissionType.DeleteNode);

                m_DeleteButton.Visible = allowed;
                m_DeleteContextItem.Visible = allowed;
            }
            m_DeleteSeparatorContextItem.Visible = m_DeleteButton.Visible;

            if (m_accessControlService.IsAllowed(PermissionType.PlantViewRenameNode) == false)
            {
                m_RenameButton.Visible = false;
                m_RenameContextItem.Visible = false;
            }

            if (m_accessControlService.IsAllowed(PermissionType.PlantViewMoveNode) == false)
            {
                m_CutButton.Visible = false;
                m_CutContextItem.Visible = false;

                m_PasteButton.Visible = false;
                m_PasteContextItem.Visible = false;

                m_CutPasteSeparatorContextItem.Visible = false;
            }
        }

        /// <summary>
        /// Checks the plant node for access rights and the corresponding license record.
        /// </summary>
        /// <param name="startNode">The plant node with its children</param>
        /// <returns>False if the node or one of its children has only limited access, otherwise true.</returns>
        private bool MoveNodeAllowedByLicense(IPlantNode startNode)
        {
            if(startNode == null)
                return true;

            if(startNode.Access == AccessLevel.LimitedAccess)
                return false;

            foreach (var childNode in startNode.Children)
            {
                if (!MoveNodeAllowedByLicense(childNode))
                    return false;
            }

            return true;
        }

        #endregion

        #region Wizard Code

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (_topologyService != null)
                {
                    _topologyService.DeletingNode -= OnTopologyServiceDeletingNode;

                    _topologyService.TopologyChanged -= OnTopologyServiceTopologyChanged;
                    _topologyService.NodeDeleted -= OnTopologyServiceNodeDeleted;
                    _topologyService.NodeExpandStatusChanged -= OnNodeExpandStatusChanged;
                    _topologyService.NodeChanged -= TopologyServiceOnNodeChanged;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCode("Visual Studio Designer", "2008")]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlantView));
            Infragistics.Win.UltraWinTree.Override _Override = new Infragistics.Win.UltraWinTree.Override();
            this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.m_EditingContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_ImportContextItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ExportContextItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ExportSeparatorContextItem = new System.Windows.Forms.ToolStripSeparator();
            this.m_AddContextItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_AddSiteContextItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_AddAreaContextItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_AddProcessCellContextItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_AddUnitContextItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_DeleteContextItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_DeleteSeparatorContextItem = new System.Windows.Forms.ToolStripSeparator();
            this.m_CutContextItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_PasteContextItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CutPasteSeparatorContextItem = new System.Windows.Forms.ToolStripSeparator();
            this.m_RenameContextItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_deviceSettingsContextItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_RenameSeparatorContextItem = new System.Windows.Forms.ToolStripSeparator();
            this.m_MergeDevicesContextItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_MergeConfigurationsContextItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_Toolbar = new System.Windows.Forms.ToolStrip();
            this.m_AddButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.m_AddSiteButton = new System.Windows.Forms.ToolStripMenuItem();
            this.m_AddAreaButton = new System.Windows.Forms.ToolStripMenuItem();
            this.m_AddProcessCellButton = new System.Windows.Forms.ToolStripMenuItem();
            this.m_AddUnitButton = new System.Windows.Forms.ToolStripMenuItem();
            this.m_DeleteButton = new System.Windows.Forms.ToolStripButton();
            this.m_CutButton = new System.Windows.Forms.ToolStripButton();
            this.m_PasteButton = new System.Windows.Forms.ToolStripButton();
            this.m_RenameButton = new System.Windows.Forms.ToolStripButton();
            this.m_MergeButton = new System.Windows.Forms.ToolStripButton();
            this.m_ImportButton = new System.Windows.Forms.ToolStripButton();
            this.m_ExportButton = new System.Windows.Forms.ToolStripButton();
            this.m_deviceSettingsButton = new System.Windows.Forms.ToolStripButton();
            this.m_RefreshButton = new System.Windows.Forms.ToolStripButton();
            this.m_helpButton = new System.Windows.Forms.ToolStripButton();
            this.m_TreeView = new Infragistics.Win.UltraWinTree.UltraTree();
            this.m_HeaderPanel = new System.Windows.Forms.Panel();
            this.ultraPictureBox1 = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.m_TitleImage = new System.Windows.Forms.PictureBox();
            this.m_Title = new System.Windows.Forms.Label();
            this.m_TablePanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_SelectorContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_AddConfiguration = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ReadOnLineContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._continue = new System.Windows.Forms.ToolStripMenuItem();
            this._configInterface = new System.Windows.Forms.ToolStripMenuItem();
            this._memoryCard = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.m_AddEnterpriseContextItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_AddEnterpriseButton = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ImportAmountLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_EditingContextMenu.SuspendLayout();
            this.m_Toolbar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_TreeView)).BeginInit();
            this.m_HeaderPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_TitleImage)).BeginInit();
            this.m_TablePanel.SuspendLayout();
            this.m_SelectorContextMenu.SuspendLayout();
            this.m_ReadOnLineContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ToolTip
            // 
            this.m_ToolTip.ShowAlways = true;
            // 
            // m_EditingContextMenu
            // 
            resources.ApplyResources(this.m_EditingContextMenu, "m_EditingContextMenu");
            this.m_EditingContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_ImportContextItem,
            this.m_ExportContextItem,
            this.m_ExportSeparatorContextItem,
            this.m_AddContextItem,
            this.m_DeleteContextItem,
            this.m_DeleteSeparatorContextItem,
            this.m_CutContextItem,
            this.m_PasteContextItem,
            this.m_CutPasteSeparatorContextItem,
            this.m_RenameContextItem,
            this.m_deviceSettingsContextItem,
            this.m_RenameSeparatorContextItem,
            this.m_MergeDevicesContextItem,
            this.m_MergeConfigurationsContextItem});
            this.m_EditingContextMenu.Name = "contextMenuStrip1";
            this.m_ToolTip.SetToolTip(this.m_EditingContextMenu, resources.GetString("m_EditingContextMenu.ToolTip"));
            // 
            // m_ImportContextItem
            // 
            resources.ApplyResources(this.m_ImportContextItem, "m_ImportContextItem");
            this.m_ImportContextItem.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.import;
            this.m_ImportContextItem.Name = "m_ImportContextItem";
            this.m_ImportContextItem.Click += new System.EventHandler(this.OnContextMenuImport);
            // 
            // m_ExportContextItem
            // 
            resources.ApplyResources(this.m_ExportContextItem, "m_ExportContextItem");
            this.m_ExportContextItem.Name = "m_ExportContextItem";
            this.m_ExportContextItem.Click += new System.EventHandler(this.OnContextMenuExport);
            // 
            // m_ExportSeparatorContextItem
            // 
            resources.ApplyResources(this.m_ExportSeparatorContextItem, "m_ExportSeparatorContextItem");
            this.m_ExportSeparatorContextItem.Name = "m_ExportSeparatorContextItem";
            // 
            // m_AddContextItem
            // 
            resources.ApplyResources(this.m_AddContextItem, "m_AddContextItem");
            this.m_AddContextItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_AddSiteContextItem,
            this.m_AddAreaContextItem,
            this.m_AddProcessCellContextItem,
            this.m_AddUnitContextItem});
            this.m_AddContextItem.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.add;
            this.m_AddContextItem.Name = "m_AddContextItem";
            // 
            // m_AddSiteContextItem
            // 
            resources.ApplyResources(this.m_AddSiteContextItem, "m_AddSiteContextItem");
            this.m_AddSiteContextItem.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.site;
            this.m_AddSiteContextItem.Name = "m_AddSiteContextItem";
            this.m_AddSiteContextItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnContextMenuAddSite);
            // 
            // m_AddAreaContextItem
            // 
            resources.ApplyResources(this.m_AddAreaContextItem, "m_AddAreaContextItem");
            this.m_AddAreaContextItem.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.area;
            this.m_AddAreaContextItem.Name = "m_AddAreaContextItem";
            this.m_AddAreaContextItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnContextMenuAddArea);
            // 
            // m_AddProcessCellContextItem
            // 
            resources.ApplyResources(this.m_AddProcessCellContextItem, "m_AddProcessCellContextItem");
            this.m_AddProcessCellContextItem.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.processCell;
            this.m_AddProcessCellContextItem.Name = "m_AddProcessCellContextItem";
            this.m_AddProcessCellContextItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnContextMenuAddProcessCell);
            // 
            // m_AddUnitContextItem
            // 
            resources.ApplyResources(this.m_AddUnitContextItem, "m_AddUnitContextItem");
            this.m_AddUnitContextItem.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.unit;
            this.m_AddUnitContextItem.Name = "m_AddUnitContextItem";
            this.m_AddUnitContextItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnContextMenuAddUnit);
            // 
            // m_DeleteContextItem
            // 
            resources.ApplyResources(this.m_DeleteContextItem, "m_DeleteContextItem");
            this.m_DeleteContextItem.Name = "m_DeleteContextItem";
            this.m_DeleteContextItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnContextMenuDelete);
            // 
            // m_DeleteSeparatorContextItem
            // 
            resources.ApplyResources(this.m_DeleteSeparatorContextItem, "m_DeleteSeparatorContextItem");
            this.m_DeleteSeparatorContextItem.Name = "m_DeleteSeparatorContextItem";
            // 
            // m_CutContextItem
            // 
            resources.ApplyResources(this.m_CutContextItem, "m_CutContextItem");
            this.m_CutContextItem.Name = "m_CutContextItem";
            this.m_CutContextItem.Click += new System.EventHandler(this.HandleCutEvent);
            // 
            // m_PasteContextItem
            // 
            resources.ApplyResources(this.m_PasteContextItem, "m_PasteContextItem");
            this.m_PasteContextItem.Name = "m_PasteContextItem";
            this.m_PasteContextItem.Click += new System.EventHandler(this.HandlePasteEvent);
            // 
            // m_CutPasteSeparatorContextItem
            // 
            resources.ApplyResources(this.m_CutPasteSeparatorContextItem, "m_CutPasteSeparatorContextItem");
            this.m_CutPasteSeparatorContextItem.Name = "m_CutPasteSeparatorContextItem";
            // 
            // m_RenameContextItem
            // 
            resources.ApplyResources(this.m_RenameContextItem, "m_RenameContextItem");
            this.m_RenameContextItem.Name = "m_RenameContextItem";
            this.m_RenameContextItem.Click += new System.EventHandler(this.OnContextMenuRename);
            // 
            // m_deviceSettingsContextItem
            // 
            resources.ApplyResources(this.m_deviceSettingsContextItem, "m_deviceSettingsContextItem");
            this.m_deviceSettingsContextItem.Name = "m_deviceSettingsContextItem";
            this.m_deviceSettingsContextItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnContextMenuShowDeviceSettings);
            // 
            // m_RenameSeparatorContextItem
            // 
            resources.ApplyResources(this.m_RenameSeparatorContextItem, "m_RenameSeparatorContextItem");
            this.m_RenameSeparatorContextItem.Name = "m_RenameSeparatorContextItem";
            // 
            // m_MergeDevicesContextItem
            // 
            resources.ApplyResources(this.m_MergeDevicesContextItem, "m_MergeDevicesContextItem");
            this.m_MergeDevicesContextItem.Name = "m_MergeDevicesContextItem";
            this.m_MergeDevicesContextItem.Click += new System.EventHandler(this.OnMergeDevices);
            // 
            // m_MergeConfigurationsContextItem
            // 
            resources.ApplyResources(this.m_MergeConfigurationsContextItem, "m_MergeConfigurationsContextItem");
            this.m_MergeConfigurationsContextItem.Name = "m_MergeConfigurationsContextItem";
            this.m_MergeConfigurationsContextItem.Click += new System.EventHandler(this.OnMergeConfigurations);
            // 
            // m_Toolbar
            // 
            resources.ApplyResources(this.m_Toolbar, "m_Toolbar");
            this.m_Toolbar.BackColor = System.Drawing.Color.White;
            this.m_Toolbar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_Toolbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_AddButton,
            this.m_DeleteButton,
            this.m_CutButton,
            this.m_PasteButton,
            this.m_RenameButton,
            this.m_MergeButton,
            this.m_ImportButton,
            this.m_ExportButton,
            this.m_deviceSettingsButton,
            this.m_RefreshButton,
            this.m_helpButton});
            this.m_Toolbar.Name = "m_Toolbar";
            this.m_Toolbar.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.m_Toolbar.TabStop = true;
            this.m_ToolTip.SetToolTip(this.m_Toolbar, resources.GetString("m_Toolbar.ToolTip"));
            // 
            // m_AddButton
            // 
            resources.ApplyResources(this.m_AddButton, "m_AddButton");
            this.m_AddButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_AddButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_AddSiteButton,
            this.m_AddAreaButton,
            this.m_AddProcessCellButton,
            this.m_AddUnitButton});
            this.m_AddButton.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.add;
            this.m_AddButton.Name = "m_AddButton";
            // 
            // m_AddSiteButton
            // 
            resources.ApplyResources(this.m_AddSiteButton, "m_AddSiteButton");
            this.m_AddSiteButton.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.site;
            this.m_AddSiteButton.Name = "m_AddSiteButton";
            this.m_AddSiteButton.Click += new System.EventHandler(this.OnToolbarAddSite);
            // 
            // m_AddAreaButton
            // 
            resources.ApplyResources(this.m_AddAreaButton, "m_AddAreaButton");
            this.m_AddAreaButton.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.area;
            this.m_AddAreaButton.Name = "m_AddAreaButton";
            this.m_AddAreaButton.Click += new System.EventHandler(this.OnToolbarAddArea);
            // 
            // m_AddProcessCellButton
            // 
            resources.ApplyResources(this.m_AddProcessCellButton, "m_AddProcessCellButton");
            this.m_AddProcessCellButton.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.processCell;
            this.m_AddProcessCellButton.Name = "m_AddProcessCellButton";
            this.m_AddProcessCellButton.Click += new System.EventHandler(this.OnToolbarAddProcessCell);
            // 
            // m_AddUnitButton
            // 
            resources.ApplyResources(this.m_AddUnitButton, "m_AddUnitButton");
            this.m_AddUnitButton.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.unit;
            this.m_AddUnitButton.Name = "m_AddUnitButton";
            this.m_AddUnitButton.Click += new System.EventHandler(this.OnToolbarAddUnit);
            // 
            // m_DeleteButton
            // 
            resources.ApplyResources(this.m_DeleteButton, "m_DeleteButton");
            this.m_DeleteButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_DeleteButton.Name = "m_DeleteButton";
            this.m_DeleteButton.Click += new System.EventHandler(this.OnToolbarDelete);
            // 
            // m_CutButton
            // 
            resources.ApplyResources(this.m_CutButton, "m_CutButton");
            this.m_CutButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_CutButton.Name = "m_CutButton";
            this.m_CutButton.Click += new System.EventHandler(this.HandleCutEvent);
            // 
            // m_PasteButton
            // 
            resources.ApplyResources(this.m_PasteButton, "m_PasteButton");
            this.m_PasteButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_PasteButton.Name = "m_PasteButton";
            this.m_PasteButton.Click += new System.EventHandler(this.HandlePasteEvent);
            // 
            // m_RenameButton
            // 
            resources.ApplyResources(this.m_RenameButton, "m_RenameButton");
            this.m_RenameButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_RenameButton.Name = "m_RenameButton";
            this.m_RenameButton.Click += new System.EventHandler(this.OnContextMenuRename);
            // 
            // m_MergeButton
            // 
            resources.ApplyResources(this.m_MergeButton, "m_MergeButton");
            this.m_MergeButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_MergeButton.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.mergeDevices;
            this.m_MergeButton.Name = "m_MergeButton";
            this.m_MergeButton.Click += new System.EventHandler(this.OnMergeClick);
            // 
            // m_ImportButton
            // 
            resources.ApplyResources(this.m_ImportButton, "m_ImportButton");
            this.m_ImportButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_ImportButton.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.import;
            this.m_ImportButton.Name = "m_ImportButton";
            this.m_ImportButton.Click += new System.EventHandler(this.OnContextMenuImport);
            // 
            // m_ExportButton
            // 
            resources.ApplyResources(this.m_ExportButton, "m_ExportButton");
            this.m_ExportButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_ExportButton.Name = "m_ExportButton";
            this.m_ExportButton.Click += new System.EventHandler(this.OnContextMenuExport);
            // 
            // m_deviceSettingsButton
            // 
            resources.ApplyResources(this.m_deviceSettingsButton, "m_deviceSettingsButton");
            this.m_deviceSettingsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_deviceSettingsButton.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.Setting;
            this.m_deviceSettingsButton.Name = "m_deviceSettingsButton";
            this.m_deviceSettingsButton.Click += new System.EventHandler(this.OnToolbarShowDeviceSettings);
            // 
            // m_RefreshButton
            // 
            resources.ApplyResources(this.m_RefreshButton, "m_RefreshButton");
            this.m_RefreshButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_RefreshButton.Name = "m_RefreshButton";
            this.m_RefreshButton.Click += new System.EventHandler(this.OnPlantViewRefresh);
            // 
            // m_helpButton
            // 
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
            this.m_helpButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_helpButton.Name = "m_helpButton";
            this.m_helpButton.Click += new System.EventHandler(this.OnHelpButtonClick);
            // 
            // m_TreeView
            // 
            resources.ApplyResources(this.m_TreeView, "m_TreeView");
            this.m_TreeView.AllowDrop = true;
            this.m_TreeView.Name = "m_TreeView";
            _Override.SelectionType = Infragistics.Win.UltraWinTree.SelectType.Extended;
            this.m_TreeView.Override = _Override;
            this.m_ToolTip.SetToolTip(this.m_TreeView, resources.GetString("m_TreeView.ToolTip"));
            // 
            // m_HeaderPanel
            // 
            resources.ApplyResources(this.m_HeaderPanel, "m_HeaderPanel");
            this.m_HeaderPanel.BackColor = System.Drawing.SystemColors.Window;
            this.m_HeaderPanel.Controls.Add(this.ultraPictureBox1);
            this.m_HeaderPanel.Controls.Add(this.m_TitleImage);
            this.m_HeaderPanel.Controls.Add(this.m_Title);
            this.m_HeaderPanel.Name = "m_HeaderPanel";
            this.m_ToolTip.SetToolTip(this.m_HeaderPanel, resources.GetString("m_HeaderPanel.ToolTip"));
            // 
            // ultraPictureBox1
            // 
            resources.ApplyResources(this.ultraPictureBox1, "ultraPictureBox1");
            this.ultraPictureBox1.BorderShadowColor = Color.Empty;
            this.ultraPictureBox1.Name = "ultraPictureBox1";
            this.m_ToolTip.SetToolTip(this.ultraPictureBox1, resources.GetString("ultraPictureBox1.ToolTip"));
            // 
            // m_TitleImage
            // 
            resources.ApplyResources(this.m_TitleImage, "m_TitleImage");
            this.m_TitleImage.Name = "m_TitleImage";
            this.m_TitleImage.TabStop = false;
            this.m_ToolTip.SetToolTip(this.m_TitleImage, resources.GetString("m_TitleImage.ToolTip"));
            // 
            // m_Title
            // 
            resources.ApplyResources(this.m_Title, "m_Title");
            this.m_Title.Name = "m_Title";
            this.m_ToolTip.SetToolTip(this.m_Title, resources.GetString("m_Title.ToolTip"));
            // 
            // m_TablePanel
            // 
            resources.ApplyResources(this.m_TablePanel, "m_TablePanel");
            this.m_TablePanel.Controls.Add(this.m_TreeView, 0, 1);
            this.m_TablePanel.Controls.Add(this.m_HeaderPanel, 0, 0);
            this.m_TablePanel.Name = "m_TablePanel";
            this.m_ToolTip.SetToolTip(this.m_TablePanel, resources.GetString("m_TablePanel.ToolTip"));
            // 
            // m_SelectorContextMenu
            // 
            resources.ApplyResources(this.m_SelectorContextMenu, "m_SelectorContextMenu");
            this.m_SelectorContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_AddConfiguration});
            this.m_SelectorContextMenu.Name = "contextMenuStrip1";
            this.m_ToolTip.SetToolTip(this.m_SelectorContextMenu, resources.GetString("m_SelectorContextMenu.ToolTip"));
            // 
            // m_AddConfiguration
            // 
            resources.ApplyResources(this.m_AddConfiguration, "m_AddConfiguration");
            this.m_AddConfiguration.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.add;
            this.m_AddConfiguration.Name = "m_AddConfiguration";
            // 
            // m_ReadOnLineContextMenu
            // 
            resources.ApplyResources(this.m_ReadOnLineContextMenu, "m_ReadOnLineContextMenu");
            this.m_ReadOnLineContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._continue,
            this._memoryCard,
            this._configInterface});
            this.m_ReadOnLineContextMenu.Name = "contextMenuStrip1";
            this.m_ToolTip.SetToolTip(this.m_ReadOnLineContextMenu, resources.GetString("m_ReadOnLineContextMenu.ToolTip"));
            // 
            // _continue
            // 
            resources.ApplyResources(this._continue, "_continue");
            this._continue.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.next;
            this._continue.Name = "_continue";
            this._continue.Click += new System.EventHandler(this.OnContextMenuReadDataClicked);
            // 
            // _configInterface
            // 
            resources.ApplyResources(this._configInterface, "_configInterface");
            this._configInterface.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.Setting;
            this._configInterface.Name = "_configInterface";
            this._configInterface.Click += new System.EventHandler(this.OnToolbarShowDeviceSettings);
            // 
            // _memoryCard
            // 
            resources.ApplyResources(this._memoryCard, "_memoryCard");
            this._memoryCard.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.Speicherkarte_32;
            this._memoryCard.Name = "_memoryCard";
            this._memoryCard.Click += new System.EventHandler(this.OnContextMenuReadDataClicked);
            // 
            // m_ImageList
            // 
            this.m_ImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            resources.ApplyResources(this.m_ImageList, "m_ImageList");
            this.m_ImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // m_OpenFileDialog
            // 
            resources.ApplyResources(this.m_OpenFileDialog, "m_OpenFileDialog");
            // 
            // m_AddEnterpriseContextItem
            // 
            resources.ApplyResources(this.m_AddEnterpriseContextItem, "m_AddEnterpriseContextItem");
            this.m_AddEnterpriseContextItem.Name = "m_AddEnterpriseContextItem";
            // 
            // m_AddEnterpriseButton
            // 
            resources.ApplyResources(this.m_AddEnterpriseButton, "m_AddEnterpriseButton");
            this.m_AddEnterpriseButton.Name = "m_AddEnterpriseButton";
            // 
            // m_ImportAmountLabel
            // 
            resources.ApplyResources(this.m_ImportAmountLabel, "m_ImportAmountLabel");
            this.m_ImportAmountLabel.Name = "m_ImportAmountLabel";
            // 
            // PlantView
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.m_TablePanel);
            this.Controls.Add(this.m_Toolbar);
            this.Name = "PlantView";
            this.m_ToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.m_EditingContextMenu.ResumeLayout(false);
            this.m_Toolbar.ResumeLayout(false);
            this.m_Toolbar.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_TreeView)).EndInit();
            this.m_HeaderPanel.ResumeLayout(false);
            this.m_HeaderPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_TitleImage)).EndInit();
            this.m_TablePanel.ResumeLayout(false);
            this.m_SelectorContextMenu.ResumeLayout(false);
            this.m_ReadOnLineContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Designer Fields

        private System.ComponentModel.IContainer components;
        private Infragistics.Win.UltraWinTree.UltraTree m_TreeView;
        private System.Windows.Forms.ToolTip m_ToolTip;
        private System.Windows.Forms.ImageList m_ImageList;
        private System.Windows.Forms.OpenFileDialog m_OpenFileDialog;
        private System.Windows.Forms.ContextMenuStrip m_EditingContextMenu;
        private System.Windows.Forms.ToolStripMenuItem m_AddContextItem;
        private System.Windows.Forms.ToolStripMenuItem m_AddEnterpriseContextItem;
        private System.Windows.Forms.ToolStripMenuItem m_AddSiteContextItem;
        private System.Windows.Forms.ToolStripMenuItem m_AddAreaContextItem;
        private System.Windows.Forms.ToolStripMenuItem m_ImportContextItem;
        private System.Windows.Forms.ToolStripMenuItem m_ExportContextItem;
        private System.Windows.Forms.ToolStripSeparator m_ExportSeparatorContextItem;
        private System.Windows.Forms.ToolStripMenuItem m_RenameContextItem;
        private System.Windows.Forms.ToolStripMenuItem m_CutContextItem;
        private System.Windows.Forms.ToolStripMenuItem m_PasteContextItem;
        private System.Windows.Forms.ToolStripMenuItem m_AddProcessCellContextItem;
        private System.Windows.Forms.ToolStripMenuItem m_DeleteContextItem;
        private System.Windows.Forms.ToolStripSeparator m_DeleteSeparatorContextItem;
        private System.Windows.Forms.ToolStrip m_Toolbar;
        private System.Windows.Forms.ToolStripButton m_DeleteButton;
        private System.Windows.Forms.ToolStripButton m_CutButton;
        private System.Windows.Forms.ToolStripButton m_PasteButton;
        private System.Windows.Forms.ToolStripButton m_RenameButton;
        private System.Windows.Forms.ToolStripDropDownButton m_AddButton;
        private System.Windows.Forms.ToolStripMenuItem m_AddEnterpriseButton;
        private System.Windows.Forms.ToolStripMenuItem m_AddSiteButton;
        private System.Windows.Forms.ToolStripMenuItem m_AddAreaButton;
        private System.Windows.Forms.ToolStripMenuItem m_AddProcessCellButton;
        private System.Windows.Forms.ToolStripSeparator m_CutPasteSeparatorContextItem;
        private System.Windows.Forms.ToolStripButton m_ImportButton;
        private System.Windows.Forms.ToolStripButton m_ExportButton;
        private System.Windows.Forms.ToolStripStatusLabel m_ImportAmountLabel;
        private System.Windows.Forms.ToolStripButton m_RefreshButton;
        private System.Windows.Forms.Panel m_HeaderPanel;
        private System.Windows.Forms.PictureBox m_TitleImage;
        private System.Windows.Forms.Label m_Title;
        private System.Windows.Forms.TableLayoutPanel m_TablePanel;
        private System.Windows.Forms.ToolStripMenuItem m_deviceSettingsContextItem;
        private System.Windows.Forms.ToolStripButton m_deviceSettingsButton;
        private System.Windows.Forms.ContextMenuStrip m_SelectorContextMenu;
        private System.Windows.Forms.ToolStripMenuItem m_AddConfiguration;
        private System.Windows.Forms.ToolStripButton m_MergeButton;
        private System.Windows.Forms.ToolStripMenuItem m_MergeDevicesContextItem;
        private System.Windows.Forms.ToolStripSeparator m_RenameSeparatorContextItem;
        private System.Windows.Forms.ToolStripMenuItem m_MergeConfigurationsContextItem;
        private System.Windows.Forms.ContextMenuStrip m_ReadOnLineContextMenu;
        private System.Windows.Forms.ToolStripMenuItem _continue;
        private System.Windows.Forms.ToolStripMenuItem _configInterface;
        private System.Windows.Forms.ToolStripButton m_helpButton;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox ultraPictureBox1;
        private System.Windows.Forms.ToolStripMenuItem m_AddUnitButton;
        private System.Windows.Forms.ToolStripMenuItem m_AddUnitContextItem;
        private System.Windows.Forms.ToolStripMenuItem _memoryCard;

        #endregion

        /// <summary>
        /// Comparison of the names of the plant nodes, used only if at least one of the nodes is a device.
        /// </summary>
        private class NameColumnComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                UltraTreeNodeCell firstCell = x as UltraTreeNodeCell;
                UltraTreeNodeCell secondCell = y as UltraTreeNodeCell;

                if( (firstCell == null) || (secondCell == null) )
                {
                    return 0;
                }

                IPlantNode firstNode = firstCell.Node.Tag as IPlantNode;
                IPlantNode secondNode = secondCell.Node.Tag as IPlantNode;

                if( (firstNode == null) || (secondNode == null) )
                {
                    return 0;
                }

                if( (firstNode.PlantNodeType != PlantNodeType.Device) && (secondNode.PlantNodeType != PlantNodeType.Device) )
                {
                    return 0;
                }
               
                return string.Compare(firstNode.Name, secondNode.Name, StringComparison.Ordinal);
            }
        }
    }
}
