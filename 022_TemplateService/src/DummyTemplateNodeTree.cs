/*
 * Builds an in-memory template tree with random content and implements the tree's query and change
 * operations on it. Rebuild creates a root node and fills it recursively with folders and
 * templates, numbering the nodes from m_maxId; later AddNode calls keep counting from the same
 * field, so ids stay unique within one tree. Each Can* method answers a permission check, and the
 * matching change method carries the change out without repeating those checks. Two fixed ids act
 * as switches: a node with CanOperationRejectedId fails the checks that consult CanDoIt, and a
 * node with OperationRejectedId makes the change methods return false or null.
 */
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Common.TemplateService {

    internal class DummyTemplateNodeTree : ITemplateNodeTree {

        /// <summary>
        /// Depth limit: the recursion stops at level 4, so the deepest generated nodes sit four
        /// levels below the root.
        /// </summary>
        private const int MaxLevel = 4;
        /// <summary>
        /// Random.Next gets MaxChilds + 1 as its exclusive upper bound, so a child-count draw
        /// ranges from 0 to 9.
        /// </summary>
        private const int MaxChilds = 9;

        private const long CanOperationRejectedId = 17;
        private const long OperationRejectedId = 25;

        /// <summary>
        /// Next id to hand out; it is shared by Rebuild and AddNode.
        /// </summary>
        private long m_maxId;

        private TemplateNode m_rootNode;

        #region ITemplateNodeTree Members

        bool ITemplateNodeTree.Rebuild() {

            // Resets the numbering, so ids from a previous tree are handed out again after a
            // rebuild.
            m_maxId = 1;

            // Seeded from the tick count, so separate rebuilds normally produce different trees.
            Random rnd = new Random(Environment.TickCount);

            m_rootNode = new DummyTemplateNode {
                DatabaseId = m_maxId,
                Name = Common.Resources.TemplateService.Resources.Str_RootNodeName,
                NodeType = TemplateNodeType.RootNode
            };

            ++m_maxId;
            // The counter is passed by ref so that ids handed out deep in the recursion carry on
            // here and in later AddNode calls; the root takes id 1, and its children start at 2.
            CreateChildsRecursive(m_rootNode, 0, ref m_maxId, rnd);

            return true;
        }

        ITemplateNode ITemplateNodeTree.RootNode {
            get { return m_rootNode; }
        }

        ChangePermission ITemplateNodeTree.CanMoveNode(ITemplateNode movingNode, ITemplateNode parentNode) {

            if (movingNode == null || parentNode == null) {
                return ChangePermission.Denied;
            }

            if (!movingNode.CanMove) {
                return ChangePermission.Denied;
            }

            if (parentNode.NodeType != TemplateNodeType.FolderNode
                && parentNode.NodeType != TemplateNodeType.RootNode) {

                return ChangePermission.Denied;
            }

            if (movingNode.NodeType == TemplateNodeType.RootNode) {
                return ChangePermission.Denied;
            }

            if (movingNode == parentNode) {
                return ChangePermission.Denied;
            }

            if (movingNode.Parent == parentNode) {
                return ChangePermission.Denied;
            }

            // Walks from the target parent up toward the root; meeting movingNode on the way means
            // the target lies inside the moving subtree. Example: in root → A → B, moving A under
            // B finds that B.Parent is A, so the move is denied.
            bool isChild = false;
            var nd = parentNode;
            while (nd.Parent != null) {
                if (nd.Parent == movingNode) {
                    isChild = true;
                    break;
                }

                nd = nd.Parent;
            }
            if (isChild) {
                return ChangePermission.Denied;
            }

            // A name clash counts only when the existing child has the same node type, so a folder
            // and a template may share a name.
            var sameNamedNode = GetChildByName(parentNode, movingNode.Name);
            if (sameNamedNode != null && sameNamedNode.NodeType == movingNode.NodeType) {
                return ChangePermission.ExistsWithSameName;
            }

            // Both the moving node and its new parent must pass CanDoIt.
            if (CanDoIt(movingNode) && CanDoIt(parentNode)) {

                return ChangePermission.Permitted;

            }

            return ChangePermission.Denied;
        }

        bool ITemplateNodeTree.MoveNode(ITemplateNode movingNode, ITemplateNode parentNode) {

            return MoveNode(movingNode, parentNode);
        }

        ChangePermission ITemplateNodeTree.CanRenameNode(ITemplateNode node, string newNodeName) {

            // Checked before GetChildByName because the root is created without a Parent, and that
            // method reads the parent's Children.
            if (node.NodeType == TemplateNodeType.RootNode) {

                return ChangePermission.Denied;
            }

            // Renaming a node to the name it already has is refused rather than treated as a
            // no-op.
            if (node.Name == newNodeName) {

                return ChangePermission.Denied;
            }

            var alreadyNamedSameNode = GetChildByName(node.Parent, newNodeName);
            if (alreadyNamedSameNode != null && alreadyNamedSameNode.NodeType == node.NodeType) {

                return ChangePermission.ExistsWithSameName;
            }

            if (CanDoIt(node)) {
                return ChangePermission.Permitted;
            }

            return ChangePermission.Denied;
        }

        bool ITemplateNodeTree.RenameNode(ITemplateNode node, string newNodeName) {

            return RenameNode(node, newNodeName);
        }

        ChangePermission ITemplateNodeTree.CanCreateFolderNode(ITemplateNode parentNode, string folderName) {

            if (!CanDoIt(parentNode)) {

                return ChangePermission.Denied;
            }

            var sameNamedNode = GetChildByName(parentNode, folderName);
            if (sameNamedNode != null && sameNamedNode.NodeType == TemplateNodeType.FolderNode) {

                return ChangePermission.ExistsWithSameName;
            }

            // Only root and folder nodes may hold new children; a template node or any other type
            // leaves the result Denied.
            var result = ChangePermission.Denied;

            switch (parentNode.NodeType) {
                case TemplateNodeType.RootNode:
                case TemplateNodeType.FolderNode:
                    result = ChangePermission.Permitted;
                    break;
            }

            return result;
        }

        ITemplateNode ITemplateNodeTree.CreateFolderNode(ITemplateNode parentNode, string folderName) {

            return AddNode(parentNode, TemplateNodeType.FolderNode, folderName);
        }

        ChangePermission ITemplateNodeTree.CanCreateTemplateNode(ITemplateNode parentNode,
            string nodeName, ITemplate template) {

            if (!CanDoIt(parentNode)) {

                return ChangePermission.Denied;
            }

            var sameNamedNode = GetChildByName(parentNode, nodeName);
            if (sameNamedNode != null && sameNamedNode.NodeType == TemplateNodeType.TemplateNode) {

                return ChangePermission.ExistsWithSameName;
            }

            var result = ChangePermission.Denied;

            switch (parentNode.NodeType) {
                case TemplateNodeType.RootNode:
                case TemplateNodeType.FolderNode:
                    result = ChangePermission.Permitted;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Compares names with case-sensitive ordinal string equality and returns the first match,
        /// or null when there is none.
        /// </summary>
        private static ITemplateNode GetChildByName(ITemplateNode parentNode, string nodeName) {

            foreach (ITemplateNode child in parentNode.Children) {
                if (child.Name == nodeName) {
                    return child;
                }
            }
            return null;
        }

        ITemplateNode ITemplateNodeTree.CreateTemplateNode(ITemplateNode parentNode,
            string nodeName, ITemplate template) {

            // AddNode returns null when the parent carries OperationRejectedId; in that case no
            // template is attached.
            var newInstance = AddNode(parentNode, TemplateNodeType.TemplateNode, nodeName);
            if (newInstance != null) {
                newInstance.VisualizationTemplate = template;
            }
            return newInstance;
        }

        bool ITemplateNodeTree.CanRemove(ITemplateNode node) {

            if (!CanDoIt(node)) {
                return false;
            }

            if (node.NodeType == TemplateNodeType.RootNode) {
                return false;
            }

            return true;
        }

        bool ITemplateNodeTree.RemoveNode(ITemplateNode node) {

            return DeleteNode(node);
        }

        ITemplate ITemplateNodeTree.GetVisualizationTemplate(ITemplateNode node) {

            // Only nodes created by this class carry a template; any other ITemplateNode
            // implementation gives null.
            var dummyNode = node as DummyTemplateNode;
            if (dummyNode != null) {

                return dummyNode.VisualizationTemplate;
            }
            return null;
        }

        bool ITemplateNodeTree.UpdateVisualizationTemplate(ITemplate visualizationTemplate) {
            return false;
        }

        public ITemplateNode GetNodeByNameAndType(string nodeName, TemplateNodeType nodeType) {
            return null;
        }

        private DummyTemplateNode AddNode(ITemplateNode parentNode, TemplateNodeType nodeType, string nodeName) {

            DummyTemplateNode result = null;
            // The rejection depends on the parent's id, not on the new node.
            if (parentNode.DatabaseId == OperationRejectedId) {

                return result;
            }

            // The given name gets the id appended: "Reports" with m_maxId 42 becomes "Reports_42".
            result = new DummyTemplateNode {
                DatabaseId = m_maxId,
                Name = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{1}_{0}", m_maxId, nodeName),
                NodeType = nodeType,
                Parent = parentNode
            };

            // Incremented after use so the next node gets a fresh id.
            ++m_maxId;
            var collection = parentNode.Children;
            collection.Add(result);

            return result;
        }

        private static bool DeleteNode(ITemplateNode nodeToDelete) {

            if (nodeToDelete.DatabaseId == OperationRejectedId) {

                return false;
            }

            // Only this node is detached from its parent; its own children stay under it and leave
            // the tree along with it.
            ITemplateNode parentNode = nodeToDelete.Parent;
            nodeToDelete.Parent = null;

            var collection = parentNode.Children;

            collection.Remove(nodeToDelete);

            return true;
        }

        private static bool MoveNode(ITemplateNode nodeToMove, ITemplateNode newParentNode) {

            if (nodeToMove.DatabaseId == OperationRejectedId) {

                return false;
            }

            // The node is removed from its old parent first and then inserted at index 0, so a
            // moved node appears first among its new siblings.
            var collection = nodeToMove.Parent.Children;
            collection.Remove(nodeToMove);
            nodeToMove.Parent = null;


            collection = newParentNode.Children;
            collection.Insert(0, nodeToMove);
            nodeToMove.Parent = newParentNode;

            return true;
        }

        private static bool RenameNode(ITemplateNode nodeToRename, string newName) {

            if (nodeToRename.DatabaseId == OperationRejectedId) {

                return false;
            }

            nodeToRename.Name = newName;

            return true;
        }

        private static bool CanDoIt(ITemplateNode node) {

            if (node.DatabaseId == CanOperationRejectedId) {

                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Extends TemplateNode only to keep the visualization template alongside the node.
        /// </summary>
        private class DummyTemplateNode : TemplateNode {

            internal ITemplate VisualizationTemplate { get; set; }
        }

        private static void CreateChildsRecursive(ITemplateNode parentNode, int level, ref long dbId, Random rnd) {

            var collection = parentNode.Children;
            if (level >= MaxLevel) {

                return;
            }


            // The bound rnd.Next(0, MaxChilds + 1) sits in the loop condition, so a new bound is
            // drawn before each pass.
            for (int i = 0; i < rnd.Next(0, MaxChilds + 1); ++i) {
                TemplateNodeType nodeType;
                if (level < MaxLevel) {

                    // Next(2, 4) yields 2 or 3, which is cast to a node type; a value that is
                    // neither FolderNode nor TemplateNode reaches the default branch and throws.
                    nodeType = (TemplateNodeType)(byte)rnd.Next(2, 4);
                }
                else {

                    nodeType = TemplateNodeType.TemplateNode;
                }


                TemplateNode newNode;

                switch (nodeType) {
                    case TemplateNodeType.FolderNode:
                        newNode = new DummyTemplateNode {
                            DatabaseId = dbId,
                            Name = String.Format(System.Globalization.CultureInfo.InvariantCulture, "DummyFolder_{0}", dbId),
                            NodeType = TemplateNodeType.FolderNode,
                            Parent = parentNode
                        };

                        ++dbId;

                        collection.Add(newNode);
                        // Only folders recurse, one level deeper; templates stay leaves.
                        CreateChildsRecursive(newNode, level + 1, ref dbId, rnd);
                        break;
                    case TemplateNodeType.TemplateNode:
                        newNode = new DummyTemplateNode {
                            DatabaseId = dbId,
                            Name = String.Format(System.Globalization.CultureInfo.InvariantCulture, "DummyTemplate_{0}", dbId),
                            NodeType = TemplateNodeType.TemplateNode,
                            Parent = parentNode,
                            VisualizationTemplate = new Common.BusinessEntities.Templates.VisualizationTemplate()
                        };

                        ++dbId;

                        collection.Add(newNode);
                        break;
                    default:
                        throw new ArgumentException("Not supported node type");
                }

            }

        }
    }
}
