/*
 * Shows the template service's folders and templates as a tree, ties each tree node to its
 * template node through the Tag, and offers edit actions whose enabled state the caller can query
 * first. The action methods use the service stored by Initialize, so call them only between
 * Initialize and Terminate; the button-state properties report false while no service is set.
 * Every change goes to the service first, and only when it succeeds is the whole tree rebuilt by
 * LoadTree, which selects the affected node again by reference or by type and database id. Cut
 * only remembers a node; the move happens on paste.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using IAccessControlService = Jalvirio.Fdm.Common.Interfaces.AccessControlService.IAccessControlService;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.TemplateView
{
    /// <summary>
    /// The tree of the template folders and templates of the template service. Depending on the
    /// <see cref="TemplateViewOperationModes"/> a node can be dragged (as <see cref="UltraTreeNode"/> in
    /// <see cref="DataFormats.Serializable"/>) and the tree edited: add folder, cut and paste, delete, rename, refresh.
    /// </summary>
    public class TemplateView : UserControl
    {
        /// <summary>
        /// Base name for a new folder; UniqueFolderName appends a number when a sibling already
        /// uses it.
        /// </summary>
        private const string NewFolderName = "New folder";

        private readonly UltraTree _tree = new UltraTree { Dock = DockStyle.Fill, HideSelection = false };
        private readonly Button _helpButton = new Button { Text = "?", Dock = DockStyle.Top };
        /// <summary>
        /// Flags set by Initialize; IsEditable and the drag start each test single bits of it.
        /// </summary>
        private TemplateViewOperationModes _operationModes;
        private ITemplateService _templateService;
        /// <summary>
        /// Node remembered by CutClick until a successful paste or Terminate; holding it changes
        /// nothing in the tree.
        /// </summary>
        private ITemplateNode _cutNode;

        public TemplateView()
        {
            Controls.Add(_tree);
            Controls.Add(_helpButton);
            _helpButton.Click += (sender, e) => OnlineHelp.OpenHelp(this, OnlineHelpKey.TemplateManagement);
            _tree.AfterSelect += (sender, e) => SelectedTemplateNodeChanged?.Invoke(this, EventArgs.Empty);
            _tree.NodeMouseDoubleClick += OnTreeNodeDoubleClick;
            _tree.SelectionDragStart += OnTreeSelectionDragStart;
            _tree.AfterLabelEdit += OnTreeAfterLabelEdit;
        }

        public event EventHandler<EventArgs> SelectedTemplateNodeChanged;

        public event EventHandler<TemplateNodeEventArgs> NodeDoubleClicked;

        public bool IsHelpButtonVisible
        {
            get { return _helpButton.Visible; }
            set { _helpButton.Visible = value; }
        }

        public ITemplateNode SelectedTemplateNode
        {
            get { return SelectedTreeNode != null ? SelectedTreeNode.Tag as ITemplateNode : null; }
            // Setting does more than select: it rebuilds the whole tree from the service and
            // selects the matching node, or nothing when the value is null or not found.
            set { LoadTree(value); }
        }

        /// <summary>
        /// The folders and the name of the selected node, separated by backslashes.
        /// </summary>
        public string SelectedTemplateNodeFullPath
        {
            // Walks from the selected node up through its parents, inserting each text at the
            // front, so template A in folder F under root R gives R\F\A; with no selection the
            // result is null, not an empty string.
            get
            {
                var names = new List<string>();
                for (var node = SelectedTreeNode; node != null; node = node.Parent)
                {
                    names.Insert(0, node.Text);
                }

                return names.Count > 0 ? string.Join("\\", names.ToArray()) : null;
            }
        }

        public bool IsAddFolderButtonEnabled
        {
            // Asks the service with the same name AddFolderNodeClick would use, so the answer fits
            // the real create call.
            get { return IsEditable && IsAllowed(_templateService.CanCreateFolderNode(TargetFolder, UniqueFolderName(TargetFolder))); }
        }

        public bool IsDeleteButtonEnabled
        {
            get { return IsEditable && SelectedTemplateNode != null && _templateService.CanRemove(SelectedTemplateNode); }
        }

        public bool IsCutButtonEnabled
        {
            get { return IsEditable && SelectedTemplateNode != null && SelectedTemplateNode.CanMove; }
        }

        public bool IsPasteButtonEnabled
        {
            // Paste is offered only while a cut node is held and the service would allow moving it
            // into the current target folder.
            get { return IsEditable && _cutNode != null && IsAllowed(_templateService.CanMoveNode(_cutNode, TargetFolder)); }
        }

        public bool IsRenameButtonEnabled
        {
            get { return IsEditable && SelectedTemplateNode != null; }
        }

        public bool IsRefreshButtonEnabled
        {
            get { return _templateService != null; }
        }

        private UltraTreeNode SelectedTreeNode
        {
            get { return _tree.SelectedNodes.Count > 0 ? _tree.SelectedNodes[0] : null; }
        }

        private bool IsEditable
        {
            get
            {
                // Any one of three mode flags makes the tree editable; AllowDragDrop alone does
                // not.
                return _templateService != null
                    && ((_operationModes & TemplateViewOperationModes.EditVisualizationTemplate) == TemplateViewOperationModes.EditVisualizationTemplate
                        || (_operationModes & TemplateViewOperationModes.Management) == TemplateViewOperationModes.Management
                        || (_operationModes & TemplateViewOperationModes.FullManagementWithoutToolbar) == TemplateViewOperationModes.FullManagementWithoutToolbar);
            }
        }

        /// <summary>
        /// The folder a new folder or a pasted node goes to: the selected folder, else the folder of the selected template.
        /// </summary>
        private ITemplateNode TargetFolder
        {
            get
            {
                var node = SelectedTemplateNode;
                if (node == null)
                {
                    return _templateService.RootNode;
                }

                // A selected folder or root is itself the target; a selected template gives its
                // parent, or the root if it has none.
                return node.NodeType == TemplateNodeType.FolderNode || node.NodeType == TemplateNodeType.RootNode ? node : (node.Parent ?? _templateService.RootNode);
            }
        }

        public void Initialize(TemplateViewOperationModes operationModes, ITemplateService templateService, IDatabaseService databaseService, IAccessControlService accessControlService)
        {
            _operationModes = operationModes;
            _templateService = templateService;
            // Starts with nothing selected.
            LoadTree(null);
        }

        /// <summary>
        /// Lets go of the template service and empties the tree.
        /// </summary>
        public void Terminate()
        {
            _tree.Nodes.Clear();
            // Dropping the cut node makes paste unavailable until something is cut again.
            _cutNode = null;
            _templateService = null;
        }

        public void AddFolderNodeClick()
        {
            var parent = TargetFolder;
            var folder = _templateService.CreateFolderNode(parent, UniqueFolderName(parent));
            // A null result means nothing was created, and the tree stays as it is.
            if (folder != null)
            {
                // The tree is rebuilt with the new folder selected before editing starts, because
                // RenameNodeClick edits whichever tree node is selected.
                LoadTree(folder);
                RenameNodeClick();
            }
        }

        public void CutClick()
        {
            // With no selection this clears an earlier cut.
            _cutNode = SelectedTemplateNode;
        }

        public void PasteClick()
        {
            var node = _cutNode;
            if (node != null && _templateService.MoveNode(node, TargetFolder))
            {
                // A cut is used once; the moved node is selected after the rebuild.
                _cutNode = null;
                LoadTree(node);
            }
        }

        public void DeleteNodeClick()
        {
            var node = SelectedTemplateNode;
            // The confirmation box shows only the node's name; removal runs only after OK, and the
            // tree is rebuilt at the former parent only if the service reports success.
            if (node != null
                && MessageBox.Show(this, node.Name, Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK
                && _templateService.RemoveNode(node))
            {
                LoadTree(node.Parent);
            }
        }

        public void RenameNodeClick()
        {
            var treeNode = SelectedTreeNode;
            if (treeNode != null)
            {
                // Label editing is switched on just for this edit and off again in
                // OnTreeAfterLabelEdit.
                _tree.LabelEdit = true;
                treeNode.BeginEdit();
            }
        }

        public void RefreshTreeClick()
        {
            var selected = SelectedTemplateNode;
            // The service is refreshed before the rebuild; CreateNode also matches the old
            // selection by type and database id, not only by reference.
            _templateService.Refresh();
            LoadTree(selected);
        }

        private static bool IsAllowed(ChangePermission permission)
        {
            // Four permission values count as allowed; every other value blocks the action.
            return permission == ChangePermission.Yes || permission == ChangePermission.Allowed
                || permission == ChangePermission.Permitted || permission == ChangePermission.AllowedWithConfirmOverride;
        }

        private string UniqueFolderName(ITemplateNode parent)
        {
            var name = NewFolderName;
            // If the parent holds New folder and new folder (2), the loop tries New folder (2),
            // finds it with case ignored, and returns New folder (3); a null parent keeps the base
            // name.
            for (int i = 2; parent != null && parent.Children.Any(child => string.Equals(child.Name, name, StringComparison.CurrentCultureIgnoreCase)); i++)
            {
                name = string.Format(CultureInfo.CurrentCulture, "{0} ({1})", NewFolderName, i);
            }

            return name;
        }

        private void LoadTree(ITemplateNode selected)
        {
            // The loop runs over a copy because clearing Selected changes the selection it walks;
            // selections are cleared before the nodes are removed.
            foreach (var node in _tree.SelectedNodes.Cast<UltraTreeNode>().ToList())
            {
                node.Selected = false;
            }

            _tree.Nodes.Clear();
            // Without a service or a root node the tree stays empty.
            if (_templateService == null || _templateService.RootNode == null)
            {
                return;
            }

            // the root is the top folder, so that a first template can be saved into it
            UltraTreeNode toSelect = null;
            var root = CreateNode(_templateService.RootNode, selected, ref toSelect);
            _tree.Nodes.Add(root);
            // Only the root is expanded here.
            root.Expanded = true;

            if (toSelect != null)
            {
                toSelect.Selected = true;
            }
        }

        private static UltraTreeNode CreateNode(ITemplateNode templateNode, ITemplateNode selected, ref UltraTreeNode toSelect)
        {
            // Key joins node type and database id, so a folder with id 7 gives FolderNode:7.
            var key = string.Format(CultureInfo.InvariantCulture, "{0}:{1}", templateNode.NodeType, templateNode.DatabaseId);
            var node = new UltraTreeNode(key, templateNode.Name) { Tag = templateNode };
            foreach (var child in templateNode.Children)
            {
                node.Nodes.Add(CreateNode(child, selected, ref toSelect));
            }

            // Matches by reference or by equal type and database id; when several match, the last
            // one checked wins, and children are checked before their parent.
            if (ReferenceEquals(templateNode, selected) || (selected != null && templateNode.DatabaseId == selected.DatabaseId && templateNode.NodeType == selected.NodeType))
            {
                toSelect = node;
            }

            return node;
        }

        private void OnTreeAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // Editing is turned off first so that every exit below leaves it off.
            _tree.LabelEdit = false;
            var templateNode = e.Node.Tag as ITemplateNode;
            // A node without a template, or an empty label, cancels the edit and keeps the old
            // text.
            if (templateNode == null || string.IsNullOrEmpty(e.Label))
            {
                e.CancelEdit = true;
                return;
            }

            var name = e.Label.Trim();
            // The trimmed name goes to both the permission check and the rename; a refusal from
            // either cancels the edit so the tree keeps the old label.
            if (!IsAllowed(_templateService.CanRenameNode(templateNode, name)) || !_templateService.RenameNode(templateNode, name))
            {
                e.CancelEdit = true;
            }
        }

        private void OnTreeNodeDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            var templateNode = e.Node.Tag as ITemplateNode;
            // Only nodes that carry a template node raise NodeDoubleClicked.
            if (templateNode != null)
            {
                NodeDoubleClicked?.Invoke(this, new TemplateNodeEventArgs(templateNode));
            }
        }

        private void OnTreeSelectionDragStart(object sender, EventArgs e)
        {
            if ((_operationModes & TemplateViewOperationModes.AllowDragDrop) == TemplateViewOperationModes.AllowDragDrop && SelectedTreeNode != null)
            {
                // Dragging needs the AllowDragDrop flag; the data is the tree node itself in
                // Serializable format, so a drop target reads the template node from its Tag.
                _tree.DoDragDrop(new DataObject(DataFormats.Serializable, SelectedTreeNode), DragDropEffects.Copy | DragDropEffects.Move);
            }
        }
    }

    /// <summary>
    /// The template node an event of the <see cref="TemplateView"/> is about.
    /// </summary>
    public class TemplateNodeEventArgs : EventArgs
    {
        public TemplateNodeEventArgs(ITemplateNode templateNode)
        {
            TemplateNode = templateNode;
        }

        public ITemplateNode TemplateNode { get; private set; }
    }
}
