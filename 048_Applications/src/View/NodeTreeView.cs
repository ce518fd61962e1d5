/*
 * Shows diagram nodes as a flat, sorted list of children under one root tree node and reports user
 * selection and Delete-key presses through two events. Each child carries its INode in Tag, and
 * every lookup, removal and selection matches children by the node's Uuid. GetRootNode creates the
 * root the first time it is needed, so callers never see an empty tree. IsUpdateEventAllowed is
 * turned off during programmatic selection and optionally during RemoveAll, so only user-driven
 * selection changes reach OnBeforeSelectionChangeEvent.
 */
using System;
using System.Windows.Forms;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Resources;

namespace Jalvirio.Diagramer.Application.View
{
    public partial class NodeTreeView : UserControl
    {
        public NodeTreeView()
        {
            InitializeComponent();
            InitializeUI();
        }

        #region UI initialization

        /// <summary>
        /// Only gates FireBeforeSelectionChangeEvent; the delete event ignores it.
        /// </summary>
        private bool IsUpdateEventAllowed { get; set; }

        /// <summary>
        /// Root is created lazily, so index 0 always exists after the check.
        /// </summary>
        private TreeNode GetRootNode()
        {
            if (!ExistsRootNode())
            {
                AddRootNode();
            }

            return nodeNTreeView.Nodes[0];
        }

        private bool ExistsRootNode()
        {
            return nodeNTreeView.Nodes.Count > 0;
        }

        private void AddRootNode()
        {
            nodeNTreeView.Nodes.Add(new TreeNode(Strings.DefaultDocumentFileSaveName));
        }

        private void InitializeUI()
        {
            // Events start enabled; SelectNode and RemoveAll restore this value in their finally
            // blocks.
            IsUpdateEventAllowed = true;
            titleLabel.Text = Strings.NodeTreeViewTitleText;
        }

        #endregion

        #region Event handling

        public event EventHandler<BeforeSelectionChangeEventArgs> OnBeforeSelectionChangeEvent;

        public event EventHandler<NodeDeleteEventArgs> OnNodeDeleteEvent;

        private void FireBeforeSelectionChangeEvent(INode nextNode)
        {
            if (OnBeforeSelectionChangeEvent != null && IsUpdateEventAllowed)
            {
                OnBeforeSelectionChangeEvent(
                    this, new BeforeSelectionChangeEventArgs(nextNode));
            }
        }

        private void FireNodeDeleteEvent(INode node)
        {
            if (OnNodeDeleteEvent != null)
            {
                OnNodeDeleteEvent(this, new NodeDeleteEventArgs(node));
            }
        }

        #endregion

        #region API methods

        /// <summary>
        /// Skips a node whose Uuid is already listed. Sorting after each add means child indices
        /// can shift, so callers should look indices up again with FindNode rather than keep them.
        /// </summary>
        public void AddNode(INode node)
        {
            int index = FindNode(node);
            if (index >= 0)
            {
                return;
            }

            TreeNode treeNode = new TreeNode(node.Name)
            {
                Tag = node
            };
            GetRootNode().Nodes.Add(treeNode);

            nodeNTreeView.Sort();
            nodeNTreeView.ExpandAll();
        }

        /// <summary>
        /// The index comes from FindNode, which counts root children, so RemoveAt works on that
        /// same collection.
        /// </summary>
        public void RemoveNode(INode node)
        {
            int index = FindNode(node);
            if (index < 0)
            {
                return;
            }

            GetRootNode().Nodes.RemoveAt(index);
        }

        public void RemoveNode(Guid uuid)
        {
            int index = FindNode(uuid);
            if (index < 0)
            {
                return;
            }

            GetRootNode().Nodes.RemoveAt(index);
        }

        /// <summary>
        /// Returns -1 for a null node, for Guid.Empty, or when no child matches.
        /// </summary>
        public int FindNode(INode node)
        {
            if (node == null)
            {
                return -1;
            }
            return FindNode(node.Uuid);
        }

        public int FindNode(Guid uuid)
        {
            if (uuid.Equals(Guid.Empty))
            {
                return -1;
            }

            // Linear scan of the root's direct children only; children with no Tag, such as none
            // added by AddNode, are skipped.
            for (int i = 0; i < GetRootNode().Nodes.Count; ++i)
            {
                TreeNode treeNode = GetRootNode().Nodes[i];
                if (treeNode.Tag != null)
                {
                    if (((INode) treeNode.Tag).Uuid.Equals(uuid))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// A null node clears the selection without disabling events. If no child matches, the
        /// selection is left unchanged.
        /// </summary>
        public void SelectNode(INode node)
        {
            if (node == null)
            {
                nodeNTreeView.SelectedNode = null;
                nodeNTreeView.Update();
                return;
            }

            // Prevents the BeforeSelect handler from reporting a selection that the code made
            // itself. The finally block re-enables events even on the early return.
            IsUpdateEventAllowed = false;
            try
            {
                for (int i = 0; i < GetRootNode().Nodes.Count; ++i)
                {
                    TreeNode treeNode = GetRootNode().Nodes[i];
                    if (treeNode.Tag != null)
                    {
                        if (((INode)treeNode.Tag).Uuid.Equals(node.Uuid))
                        {
                            nodeNTreeView.SelectedNode = treeNode;
                            return;
                        }
                    }
                }
            }
            finally
            {
                IsUpdateEventAllowed = true;
            }
        }

        /// <summary>
        /// Passing false suppresses before-selection notifications raised while the children are
        /// cleared; the root node itself stays.
        /// </summary>
        public void RemoveAll(bool fireRemoveEvents)
        {
            IsUpdateEventAllowed = fireRemoveEvents;
            try
            {
                GetRootNode().Nodes.Clear();
            }
            finally
            {
                IsUpdateEventAllowed = true;
            }
        }

        #endregion

        #region UI events handling

        /// <summary>
        /// Selecting the root yields a null NextNode, because the root has no Tag.
        /// </summary>
        private void nodeNTreeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            FireBeforeSelectionChangeEvent(e.Node.Tag as INode);
        }

        private void nodeNTreeView_KeyUp(object sender, KeyEventArgs e)
        {
            TreeNode node = nodeNTreeView.SelectedNode;
            if (node != null && e.KeyCode == Keys.Delete)
            {
                // If the root is selected, its Tag is null, so listeners receive a null
                // DeleteNode.
                FireNodeDeleteEvent((INode) node.Tag);
            }
        }

        private void nodeNTreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Clicking the already selected node raises no BeforeSelect, so the event is fired
            // here to let listeners react to a repeated click.
            if (e.Node == nodeNTreeView.SelectedNode)
            {
                FireBeforeSelectionChangeEvent(e.Node.Tag as INode);
            }
        }

        #endregion
    }

    #region Event Types

    /// <summary>
    /// NextNode may be null when the root is selected or when a click lands on it.
    /// </summary>
    public class BeforeSelectionChangeEventArgs
        : EventArgs
    {
        public BeforeSelectionChangeEventArgs(INode node)
        {
            NextNode = node;
        }

        public INode NextNode { get; private set; }
    }

    /// <summary>
    /// DeleteNode is set only in the constructor and may be null.
    /// </summary>
    public class NodeDeleteEventArgs
        : EventArgs
    {
        public NodeDeleteEventArgs(INode node)
        {
            DeleteNode = node;
        }

        public INode DeleteNode { get; private set; }
    }

    #endregion

}
