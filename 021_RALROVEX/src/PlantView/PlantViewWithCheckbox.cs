using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.Interfaces;
using Infragistics.Win.UltraWinTree;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Resources.DataManagement;
using Jalvirio.Fdm.Common.Resources.SharedUserInterface;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView
{
    /// <summary>
    /// provides a view of a plant with an additional column where a node/device could be selected -->
    /// sample usage: selecting nodes for user/device right management
    /// </summary>
    public partial class PlantViewWithCheckbox : UserControl
    {
        private const string ColumnSelection = "SELECTION";

        private ITopologyService _topologyService;

        private readonly UltraTreeNodeColumn _nameColumn;
        private readonly UltraTreeNodeColumn _checkBoxColumn;
        private readonly UltraTreeNodeColumn _typeColumn;
        private readonly UltraTreeNodeColumn _serialNumberColumn;

        private readonly IList<IPlantNode> _selectedNodes = new List<IPlantNode>();
        private IList<int> _accessRights;

        #region Ctors

        public PlantViewWithCheckbox()
        {
            InitializeComponent();

            m_TreeView.Override.CellClickAction = CellClickAction.EditCell;
            m_TreeView.ViewStyle = ViewStyle.OutlookExpress;
            m_TreeView.ScrollBounds = ScrollBounds.ScrollToLastItem;
            m_TreeView.HideSelection = false;

            m_TreeView.ColumnSettings.AutoGenerateColumnSets = false;

            // always show header
            m_TreeView.ColumnSettings.RootColumnSet.ShowSortIndicators = Infragistics.Win.DefaultableBoolean.True;
            m_TreeView.ColumnSettings.AllowSorting = Infragistics.Win.DefaultableBoolean.False;

            _checkBoxColumn = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(ColumnSelection);
            _checkBoxColumn.Text = " ";
            _checkBoxColumn.AllowCellEdit = AllowCellEdit.AllowCheckBoxEdit;
            _checkBoxColumn.DataType = typeof(bool);

            _nameColumn = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(Resources.DataManagement.Resources.Str_Name);
            _nameColumn.DataType = typeof(string);

            _typeColumn = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(Resources.SharedUserInterface.Resources.Str_DeviceType);
            _typeColumn.DataType = typeof(string);

            _serialNumberColumn = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(Resources.DataManagement.Resources.Str_SerialNumber);
            _serialNumberColumn.DataType = typeof(string);

            m_TreeView.ColumnSettings.AutoFitColumns = AutoFitColumns.ExpandToFit;

            _checkBoxColumn.LayoutInfo.PreferredLabelSize = new System.Drawing.Size((int)(m_TreeView.Width * 0.1), 0);
            _nameColumn.LayoutInfo.PreferredLabelSize = new System.Drawing.Size((int)(m_TreeView.Width * 0.5), 0);
            _typeColumn.LayoutInfo.PreferredLabelSize = new System.Drawing.Size((int)(m_TreeView.Width * 0.2), 0);
            _serialNumberColumn.LayoutInfo.PreferredLabelSize = new System.Drawing.Size((int)(m_TreeView.Width * 0.2), 0);
        }

        #endregion

        #region Methods

        public void Init(ITopologyService topologyService)
        {
            _topologyService = topologyService;

            _topologyService.TopologyChanged += OnTopologyServiceTopologyChanged;
        }

        public event EventHandler<EventArgs> SelectionModified;

        public void SetAccessRights(IList<int> accessRights)
        {
            _accessRights = accessRights;
            RebuildTree();
            LoadUserTopology();
        }

        #endregion

        #region Properties

        public bool IsSelectionModified
        {
            get; 
            private set;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Called once we got the root node. We traverse our local representation
        /// of the tree and copy it to our treeview
        /// </summary>
        private void AddUltraTree(IPlantNode plantNode, TreeNodesCollection siblings)
        {
            if (plantNode == null)
            {
                return;
            }

            if (plantNode.PlantNodeType == PlantNodeType.PlantUnderConstruction)
            {
                return;
            }

            // add treenode
            UltraTreeNode treeNode = AddTreeNode(plantNode, siblings);
            // if there are any children add those too
            if (_topologyService.HasChildren(plantNode))
            {
                if (plantNode.PlantNodeType != PlantNodeType.Device)
                {
                    foreach (IPlantNode child in plantNode.Children)
                    {
                        AddUltraTree(child, treeNode.Nodes);
                    }
                }
                else
                {
                    foreach (IPlantNode child in plantNode.Children)
                    {
                        AddUltraTree(child, treeNode.Nodes);
                    }
                }
            }
        }

        private UltraTreeNode AddTreeNode(IPlantNode plantNode, TreeNodesCollection siblings)
        {
            UltraTreeNode treeNode = siblings.Add();

            Trace.Assert(treeNode.Nodes != null, "treeNode.Nodes != null");

            treeNode.Tag = plantNode;

            // set cell values
            treeNode.SetCellValue(_checkBoxColumn, false);
            treeNode.SetCellValue(_nameColumn, plantNode.Name);

            // add any information available
            if (plantNode.PlantNodeType == PlantNodeType.Device)
            {
                var device = _topologyService.GetDevice(plantNode);
                if (device != null)
                {
                    treeNode.SetCellValue(_typeColumn, TranslationHelper.GetDeviceTypeName(device.DeviceType, device.Subtype, device.HumanReadableDeviceName));
                    treeNode.SetCellValue(_serialNumberColumn, device.SerialNumber);
                }
            }

            // set icon
            treeNode.Cells[0].Appearance.Image = (int)(plantNode.PlantNodeType);

            return treeNode;
        }

        private void OnTopologyServiceTopologyChanged(object sender, EventArgs e)
        {
            // make sure we are called on the correct thread,
            // since we are using controls here
            if (InvokeRequired)
            {
                Invoke(new EventHandler(OnTopologyServiceTopologyChanged), sender, e);
                return;
            }

            RebuildTree();
            LoadUserTopology();
        }

        private void SelectNode(UltraTreeNode parentNode, IPlantNode plantNode)
        {
            if (parentNode == null || plantNode == null)
            {
                return;
            }

            if (((IPlantNode)(parentNode.Tag)).DatabaseId == plantNode.DatabaseId)
            {
                parentNode.Selected = true;
                m_TreeView.ActiveNode = parentNode;
            }
            else
            {
                foreach (UltraTreeNode childNode in parentNode.Nodes)
                {
                    SelectNode(childNode, plantNode);
                }
            }
        }

        private void OnCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            e.Cell.EndEdit(false);
            if (e.Column.Key == ColumnSelection)
            {
                // parent's and child's selection depend on each other
                SelectChildNodes(e.Node, (bool)e.Cell.Value, true);
                SelectParentNode(e.Node, (bool)e.Cell.Value);
            }

            IsSelectionModified = true;
            OnSelectionModified();
        }

        /// <summary>
        /// When a node is selected / de-selected we need to select / de-select all of its children
        /// </summary>
        /// <param name="node">the node to (de-)select the children</param>
        /// <param name="selected">pass true to select children, false otherwise</param>
        /// <param name="allowEdit">selection is editable?</param>
        private static void SelectChildNodes(UltraTreeNode node, bool selected, bool allowEdit)
        {
            node.Cells[ColumnSelection].Value = selected;
            node.Cells[ColumnSelection].AllowEdit = allowEdit ? Infragistics.Win.UltraWinTree.AllowCellEdit.Default : Infragistics.Win.UltraWinTree.AllowCellEdit.Disabled;

            foreach (var childNode in node.Nodes)
            {
                SelectChildNodes(childNode, selected, allowEdit);
            }
        }

        /// <summary>
        /// checks nodes based on a collection of user rights.
        /// </summary>
        /// <param name="node"> node containing children checked with user rights</param>
        /// <param name="userRights">user rights as a collection of database id's</param>
        private void SelectChildNodesWithUserRights(UltraTreeNode node, ICollection<int> userRights)
        {
            if (userRights == null)
            {
                throw new ArgumentNullException("userRights");
            }

            IPlantNode plantNode = (IPlantNode)node.Tag;
            node.Cells[ColumnSelection].AllowEdit = Infragistics.Win.UltraWinTree.AllowCellEdit.Default;
            bool selected = userRights.Contains(plantNode.DatabaseId);
            node.Cells[ColumnSelection].Value = selected;

            // make sure that we set all parents too
            SelectParentNode(node, selected);

            foreach (var childNode in node.Nodes)
            {
                SelectChildNodesWithUserRights(childNode, userRights);
            }
        }

        /// <summary>
        /// Set parent node cell to selected whenever all child nodes are equal.
        /// When child nodes are different parent nodes will be unselected.
        /// </summary>
        private void SelectParentNode(UltraTreeNode node, bool selected)
        {
            bool allChildSameSelection = false;
            if (node.Parent == null)
            {
                return;
            }

            foreach (UltraTreeNode child in node.Parent.Nodes)
            {
                // if cell contains non-bool value
                if ((child.Cells[ColumnSelection].Value is Infragistics.Win.DefaultableBoolean))
                {
                    allChildSameSelection = true;
                    break;
                }

                // this catches the initial selection of topology
                if ((bool)child.Cells[ColumnSelection].Value != selected)
                {
                    allChildSameSelection = true;
                    break;
                }
            }

            if (allChildSameSelection)
            {
                node.Parent.Cells[ColumnSelection].Value = Infragistics.Win.DefaultableBoolean.Default;
            }
            else
            {
                node.Parent.SetCellValue(_checkBoxColumn, selected);
            }

            // now check each parent if he needs to select or deselect hi parent too
            SelectParentNode(node.Parent, selected);
        }

        private void LoadUserTopology()
        {
            // select all nodes from topology if no user rights given
            if (_accessRights == null)
            {
                foreach (UltraTreeNode node in m_TreeView.Nodes)
                {
                    SelectChildNodes(node, true, false);
                }
            }
            else
            {
                foreach (UltraTreeNode root in m_TreeView.Nodes)
                {
                    SelectChildNodesWithUserRights(root, _accessRights);
                }
            }
        }

        public IList<int> GetAccessRights()
        {
            // traverse all nodes until we have found all checked nodes
            _selectedNodes.Clear();

            foreach (UltraTreeNode node in m_TreeView.Nodes)
            {
                GetSelectedNodes(node);
            }

            // return all ids of selected nodes
            return Enumerable.ToList(Enumerable.Select<int, IPlantNode>(_selectedNodes, node => node.DatabaseId));
        }

        private void GetSelectedNodes(UltraTreeNode node)
        {
            if (node.Cells[ColumnSelection].Value is bool && (bool)node.Cells[ColumnSelection].Value)
            {
                _selectedNodes.Add((IPlantNode)(node.Tag));
            }

            foreach (var childNode in node.Nodes)
            {
                GetSelectedNodes(childNode);
            }
        }

        protected virtual void OnSelectionModified()
        {
            EventHandler<EventArgs> handler = SelectionModified;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void ClearTreeNodes()
        {
            m_TreeView.BeginUpdate();
            m_TreeView.Nodes.Clear();
            m_TreeView.EndUpdate();
        }

        /// <summary>
        /// removes current tree nodes and builds the tree anew
        /// </summary>
        private void RebuildTree()
        {
            // make sure we are called on the correct thread,
            // since we are using controls here
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(RebuildTree));
                return;
            }

            IPlantNode selectedNode = m_TreeView.SelectedNodes.Count == 1
                                          ? (IPlantNode)m_TreeView.SelectedNodes[0].Tag
                                          : null;

            m_TreeView.BeginUpdate();

            // just recreate the tree
            m_TreeView.Nodes.Clear();

            if (_topologyService.RootNode != null)
            {
                AddUltraTree(_topologyService.RootNode, m_TreeView.Nodes);
            }
            m_TreeView.EndUpdate();
            m_TreeView.ExpandAll();
            IsSelectionModified = false;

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

        #endregion

        #region Overrides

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
                    _topologyService.TopologyChanged -= OnTopologyServiceTopologyChanged;
                }
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}
