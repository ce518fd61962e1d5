using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Resources;
using Jalvirio.Shared.Logging;


namespace Jalvirio.Fdm.Common.TemplateService
{
    /// <summary>
    /// Implementation of ITemplateNodeTree which integrates seamlessly with
    /// the FdmDatabaseService implementation.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Became a warning with the removal of CA1806.")]
    internal class DatabaseTemplateNodeTree : ITemplateNodeTree
    {
        /// <summary>
        /// The root node is always of type ALL.
        /// </summary>
        private ITemplateNode rootNode;

        /// <summary>
        /// Db service filling this service.
        /// </summary>
        private readonly IDatabaseService databaseService;

        /// <summary>
        /// Acs service handling the current user session.
        /// </summary>
        private readonly IAccessControlService accessControlService;

        /// <summary>
        /// The logger for this service.
        /// </summary>
        private readonly EventLogger logger = EventLogger.Instance;

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseTemplateNodeTree"/> class.
        /// </summary>
        /// <param name="databaseService">Remote db service.</param>
        /// <param name="accessControlService">Local acs service.</param>
        internal DatabaseTemplateNodeTree(IDatabaseService databaseService, IAccessControlService accessControlService)
        {
            this.databaseService = databaseService;
            this.accessControlService = accessControlService;
        }

        /// <summary>
        /// Descends the database to create a new directory structure based on the visualization templates stored there.
        /// </summary>
        /// <returns>True - when rebuild was possible, False otherwise.</returns>
        bool ITemplateNodeTree.Rebuild()
        {
            bool success = false;
            try
            {
                if (!this.databaseService.IsDatabaseLayerAvailable)
                {
                    return false;
                }

                DataTable rawTemplateTable = this.databaseService.StructuralDatabaseLayer.RawTemplateView;
                foreach (DataRow row in rawTemplateTable.Rows)
                {
                    TemplateNodeType nodeType = (TemplateNodeType)Enum.ToObject(typeof(TemplateNodeType), Convert.ToByte(row["nodeType"], CultureInfo.InvariantCulture));
                    if (nodeType == TemplateNodeType.ALL)
                    {
                        this.rootNode = CreateNode(row);
                        break;
                    }
                }

                if (this.rootNode != null)
                {
                    ICollection<long> userAccessRights = this.accessControlService.GetUserConfigurationAccessRights();
                    this.AppendChildrenRecursive(this.rootNode, rawTemplateTable, userAccessRights);
                    success = true;
                }
            }
            catch (DatabaseException e)
            {
                success = false;
                this.logger.Fatal(e);
                this.rootNode = null;
            }

            return success;
        }

        /// <summary>
        /// Hands out the root node (=collection of all templates).
        /// </summary>
        ITemplateNode ITemplateNodeTree.RootNode
        {
            get { return this.rootNode; }
        }

        /// <summary>
        /// Indicates whether a given node can move to a given target folder node.
        /// </summary>
        /// <param name="movingNode">The node to move.</param>
        /// <param name="parentNode">The destination folder node.</param>
        /// <returns>The rationale for allowing or denying this action.</returns>
        ChangePermission ITemplateNodeTree.CanMoveNode(ITemplateNode movingNode, ITemplateNode parentNode)
        {
            if ((movingNode == null) || (parentNode == null))
            {
                return ChangePermission.NotAllowed;
            }

            // Fail if node cannot be moved.
            if (!movingNode.CanMove)
            {
                return ChangePermission.NotAllowed;
            }

            // Fail if target is not a Folder or a All node.
            if ((parentNode.NodeType != TemplateNodeType.FolderNode) && (parentNode.NodeType != TemplateNodeType.ALL))
            {
                return ChangePermission.NotAllowed;
            }

            // Fail if movingNode *is* the all node.
            if (movingNode.NodeType == TemplateNodeType.ALL)
            {
                return ChangePermission.NotAllowed;
            }

            // Fail if movingNode equals super node.
            if (movingNode == parentNode)
            {
                return ChangePermission.NotAllowed;
            }

            // Fail if parent is already the parent node
            if (movingNode.Parent == parentNode)
            {
                return ChangePermission.NotAllowed;
            }

            // Fail if movingNode is a ancestor of parentNode.
            bool isAncestor = false;
            for (ITemplateNode ancestor = parentNode; ancestor.Parent != null; ancestor = ancestor.Parent)
            {
                if (ancestor.Parent == movingNode)
                {
                    isAncestor = true;
                    break;
                }
            }

            if (isAncestor)
            {
                return ChangePermission.NotAllowed;
            }

            // Ask for a "confirm override" when Node name already exists.
            ITemplateNode nodeWithSameName = GetChildByName(parentNode, movingNode.Name);
            if ((nodeWithSameName != null) && (nodeWithSameName.NodeType == movingNode.NodeType))
            {
                return ChangePermission.AllowedWithConfirmOverride;
            }

            return ChangePermission.Allowed;
        }

        /// <summary>
        /// Moves one node to a given destination folder.
        /// </summary>
        /// <param name="movingNode">The node to move.</param>
        /// <param name="parentNode">The destination folder node.</param>
        /// <returns>True - when moving was successful, False otherwise.</returns>
        bool ITemplateNodeTree.MoveNode(ITemplateNode movingNode, ITemplateNode parentNode)
        {
            bool success = false;
            ITemplateNode oldParent = null;
            try
            {
                if (!this.databaseService.IsDatabaseLayerAvailable)
                {
                    return false;
                }

                if (((ITemplateNodeTree)this).CanMoveNode(movingNode, parentNode) != ChangePermission.Allowed)
                {
                    return false;
                }

                // Save old parent for restoring when updating the db fails.
                oldParent = movingNode.Parent;

                // Move and update visualization template database entry.
                movingNode.Parent = parentNode;
                this.databaseService.StructuralDatabaseLayer.UpdateTemplateNodeNameAndParent(movingNode);

                // Update node tree.
                oldParent.Children.Remove(movingNode);
                parentNode.Children.Insert(0, movingNode);
                success = true;
            }
            catch (DatabaseException e)
            {
                // Restore old parent.
                if (oldParent != null)
                {
                    movingNode.Parent = oldParent;
                }

                this.logger.Fatal(e);
            }

            return success;
        }

        /// <summary>
        /// Indicates whether a given node can be renamed.
        /// </summary>
        /// <param name="node">The to renamed node.</param>
        /// <param name="newNodeName">The new node name.</param>
        /// <returns>The rationale for allowing or denying this action.</returns>
        ChangePermission ITemplateNodeTree.CanRenameNode(ITemplateNode node, string newNodeName)
        {
            if ((node == null) || (string.IsNullOrEmpty(newNodeName)))
            {
                return ChangePermission.NotAllowed;
            }

            // Fail if node is the all node.
            if (node.NodeType == TemplateNodeType.ALL)
            {
                return ChangePermission.NotAllowed;
            }

            // Fail if no rename has happened.
            if (node.Name == newNodeName)
            {
                return ChangePermission.NotAllowed;
            }

            try
            {
                // Folders and templates both have a unique name.
                if (node.NodeType == TemplateNodeType.FolderNode || node.NodeType == TemplateNodeType.TemplateNode)
                {
                    if (this.databaseService.IsDatabaseLayerAvailable)
                    {
                        // Do not allow two folders or templates with the same new name on the same level. Or the LD-style semantic is broken.
                        ITemplateNode testNode = this.databaseService.StructuralDatabaseLayer.GetNodeByNameAndType(newNodeName, node.NodeType);
                        if (testNode != null)
                        {
                            return ChangePermission.AllowedWithConfirmOverride;
                        }
                    }
                    else
                    {
                        return ChangePermission.NotAllowed;
                    }
                }
                else
                {
                    return ChangePermission.NotAllowed;
                }
            }
            catch (DatabaseException e)
            {
                this.logger.Error(e, "DatabaseTemplateNodeTree.CanRenameNode");
            }

            return ChangePermission.Allowed;
        }

        /// <summary>
        /// Renames a given node with a new name.
        /// </summary>
        /// <param name="node">The to be renamed node.</param>
        /// <param name="newNodeName">The new node name.</param>
        /// <returns>True - when renaming was successful, False otherwise.</returns>
        bool ITemplateNodeTree.RenameNode(ITemplateNode node, string newNodeName)
        {
            bool success = false;
            string backupNodeName = null;
            bool nodeRowUpdated = false;
            try
            {
                if (!this.databaseService.IsDatabaseLayerAvailable)
                {
                    return false;
                }

                if (((ITemplateNodeTree)this).CanRenameNode(node, newNodeName) != ChangePermission.Allowed)
                {
                    return false;
                }

                // Save name for restoring when updating the db might fail.
                backupNodeName = node.Name;

                node.Name = newNodeName;
                this.databaseService.StructuralDatabaseLayer.UpdateTemplateNodeNameAndParent(node);
                nodeRowUpdated = true;

                // Update visualization template database entry, if necessary.
                if (node.NodeType == TemplateNodeType.TemplateNode
                    || node.NodeType == TemplateNodeType.AUTOGENARETED_FOLDER)
                {
                    ITemplate curTemplate = this.databaseService.StructuralDatabaseLayer.GetVisualizationTemplate(node);
                    if (curTemplate == null)
                    {
                        node.Name = backupNodeName;
                        this.RevertNodeRow(node);
                        return false;
                    }

                    curTemplate.Name = newNodeName;
                    this.databaseService.StructuralDatabaseLayer.UpdateVisualizationTemplate(curTemplate);
                }

                success = true;
            }
            catch (DatabaseException e)
            {
                // Restore old name.
                if (!string.IsNullOrEmpty(backupNodeName))
                {
                    node.Name = backupNodeName;
                    if (nodeRowUpdated)
                    {
                        this.RevertNodeRow(node);
                    }
                }

                this.logger.Fatal(e);
            }

            return success;
        }

        /// <summary>
        /// Writes the current name and parent of the node back to the database.
        /// </summary>
        /// <param name="node">The node to write back.</param>
        private void RevertNodeRow(ITemplateNode node)
        {
            try
            {
                this.databaseService.StructuralDatabaseLayer.UpdateTemplateNodeNameAndParent(node);
            }
            catch (DatabaseException revertException)
            {
                this.logger.Fatal(revertException);
            }
        }

        /// <summary>
        /// Determines whether it is possible to create a folder node with the given name in the given node.
        /// </summary>
        /// <param name="parentNode">The node the folder node is about to be created in.</param>
        /// <param name="folderName">The name of the folder node to be created.</param>
        /// <returns>The rationale for allowing or denying this action.</returns>
        public ChangePermission CanCreateFolderNode(ITemplateNode parentNode, string folderName)
        {
            ChangePermission result = ChangePermission.NotAllowed;

            if ((parentNode == null) || (string.IsNullOrEmpty(folderName)))
            {
                return ChangePermission.NotAllowed;
            }

            ITemplateNode testNode = this.GetNodeByNameAndType(folderName, TemplateNodeType.FolderNode);
            if (testNode != null)
            {
                return ChangePermission.AllowedWithConfirmOverride;
            }
            else
            {
                switch (parentNode.NodeType)
                {
                    case TemplateNodeType.FolderNode:
                    case TemplateNodeType.ALL:
                        result = ChangePermission.Allowed;
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Creates a new folder node in the tree.
        /// </summary>
        /// <param name="parentNode">The parent folder of the new node.</param>
        /// <param name="folderName">The new folder name.</param>
        /// <returns>A new instance of FolderNode - or null if faulty.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "CanCreateFolderNode properly checks for null.")]
        ITemplateNode ITemplateNodeTree.CreateFolderNode(ITemplateNode parentNode, string folderName)
        {
            ITemplateNode result;
            try
            {
                if (!this.databaseService.IsDatabaseLayerAvailable)
                {
                    return null;
                }

                if (((ITemplateNodeTree)this).CanCreateFolderNode(parentNode, folderName) != ChangePermission.Allowed)
                {
                    return null;
                }

                result = this.databaseService.StructuralDatabaseLayer.CreateTemplateFolderNode(parentNode, folderName);
                parentNode.Children.Add(result);
                result.Parent = parentNode;
            }
            catch (DatabaseException e)
            {
                result = null;

                this.logger.Fatal(e);
            }

            return result;
        }

        /// <summary>
        /// Determines whether it is possible to create a template node with the given name in the given node.
        /// </summary>
        /// <param name="parentNode">The node the template node is about to be created in.</param>
        /// <param name="nodeName">Name of the to be created template node.</param>
        /// <param name="template">The template to be contained in the node. Can be null if nodeName denotes a folder node.</param>
        /// <returns>The rationale for allowing or denying this action.</returns>
        public ChangePermission CanCreateTemplateNode(ITemplateNode parentNode, string nodeName, ITemplate template)
        {
            ChangePermission result = ChangePermission.NotAllowed;

            if ((parentNode == null) || (string.IsNullOrEmpty(nodeName)))
            {
                return ChangePermission.NotAllowed;
            }

            ITemplateNode testNode = this.GetNodeByNameAndType(nodeName, TemplateNodeType.TemplateNode);
            if (testNode != null)
            {
                return ChangePermission.AllowedWithConfirmOverride;
            }
            else
            {
                switch (parentNode.NodeType)
                {
                    case TemplateNodeType.FolderNode:
                    case TemplateNodeType.ALL:
                        result = ChangePermission.Allowed;
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Creates a new template node in the tree.
        /// </summary>
        /// <param name="parentNode">The parent folder of the new node.</param>
        /// <param name="nodeName">Name of the new to be created template node.</param>
        /// <param name="template">The template to be contained in the node.</param>
        /// <returns>A new instance of TemplateNode - or null if faulty.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "CanCreateTemplateNode properly checks for null.")]
        ITemplateNode ITemplateNodeTree.CreateTemplateNode(ITemplateNode parentNode, string nodeName, ITemplate template)
        {
            ITemplateNode result;
            try
            {
                if (!this.databaseService.IsDatabaseLayerAvailable)
                {
                    return null;
                }

                if (((ITemplateNodeTree)this).CanCreateTemplateNode(parentNode, nodeName, template) != ChangePermission.Allowed)
                {
                    return null;
                }

                if (template == null)
                {
                    return null;
                }

                result = this.databaseService.StructuralDatabaseLayer.CreateTemplateNode(parentNode, nodeName, template);
                parentNode.Children.Add(result);
                result.Parent = parentNode;
            }
            catch (DatabaseException e)
            {
                result = null;
                this.logger.Fatal(e);
            }

            return result;
        }

        /// <summary>
        /// Indicates whether a given node can be removed from the tree.
        /// </summary>
        /// <param name="node">Node to check.</param>
        /// <returns>True - when node can be removed, False otherwise.</returns>
        bool ITemplateNodeTree.CanRemove(ITemplateNode node)
        {
            if (node == null)
            {
                return false;
            }

            // Do not allow removing of root node.
            if (node.NodeType == TemplateNodeType.ALL)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes a given node from tree and database.
        /// </summary>
        /// <param name="node">Node to remove.</param>
        /// <returns>True - when removing was successful, False otherwise.</returns>
        bool ITemplateNodeTree.RemoveNode(ITemplateNode node)
        {
            bool success = false;
            try
            {
                if (!this.databaseService.IsDatabaseLayerAvailable)
                {
                    return false;
                }

                if (((ITemplateNodeTree)this).CanRemove(node) == false)
                {
                    return false;
                }

                this.RemoveRecursive(node);

                success = true;
            }
            catch (DatabaseException e)
            {
                this.logger.Fatal(e);
            }

            return success;
        }

        /// <summary>
        /// The method GetVisualizationTemplate retrives a visualization template from the database.
        /// </summary>
        /// <param name="node">node to fetch the visualization for</param>
        /// <returns>the visualization template, or null if it cannot be retrieved</returns>
        ITemplate ITemplateNodeTree.GetVisualizationTemplate(ITemplateNode node)
        {
            ITemplate result = null;
            try
            {
                if (!this.databaseService.IsDatabaseLayerAvailable)
                {
                    return null;
                }

                result = this.databaseService.StructuralDatabaseLayer.GetVisualizationTemplate(node);
            }
            catch (DatabaseException e)
            {
                this.logger.Fatal(e);
            }

            return result;
        }

        /// <summary>
        /// The method UpdateVisualizationTemplate updates an existing an updated visualization template in the database.
        /// </summary>
        /// <param name="visualizationTemplate">new template</param>
        /// <returns>true if commit works fine and false if the commit fails.</returns>
        bool ITemplateNodeTree.UpdateVisualizationTemplate(ITemplate visualizationTemplate)
        {
            bool result = false;
            try
            {
                if (!this.databaseService.IsDatabaseLayerAvailable)
                {
                    return false;
                }

                this.databaseService.StructuralDatabaseLayer.UpdateVisualizationTemplate(visualizationTemplate);
                result = true;
            }
            catch (DatabaseException e)
            {
                this.logger.Fatal(e);
            }

            return result;
        }

        /// <summary>
        /// Consult the structural db layer to retrieve a node of type @nodeType and the give name.
        /// </summary>
        /// <param name="nodeName">Name of the node to find.</param>
        /// <param name="nodeType">Type of the node to find.</param>
        /// <returns>The specified node if found; null otherwise.</returns>
        public ITemplateNode GetNodeByNameAndType(string nodeName, TemplateNodeType nodeType)
        {
            if (!this.databaseService.IsDatabaseLayerAvailable)
            {
                return null;
            }

            try
            {
                return this.databaseService.StructuralDatabaseLayer.GetNodeByNameAndType(nodeName, nodeType);
            }
            catch (DatabaseException e)
            {
                this.logger.Fatal(e);
            }

            return null;
        }

        /// <summary>
        /// Retrives the given parent's child with the name nodeName.
        /// </summary>
        /// <param name="parentNode">The parent node to look in.</param>
        /// <param name="nodeName">The child name to entitle the queried node.</param>
        /// <returns>The queried node.</returns>
        private static ITemplateNode GetChildByName(ITemplateNode parentNode, string nodeName)
        {
            foreach (ITemplateNode childNode in parentNode.Children)
            {
                if (childNode.Name == nodeName)
                {
                    return childNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Appends all children of @param parentNode recursively. @param rawTemplateTable is an pre-fetched table,
        /// holding all the necessary data.
        /// </summary>
        /// <param name="parentNode">Parent node.</param>
        /// <param name="rawTemplateTable">Pre-fetched content table.</param>
        /// <param name="userAccessRights">The list of configuration user access rights.</param>
        private void AppendChildrenRecursive(ITemplateNode parentNode, DataTable rawTemplateTable, ICollection<long> userAccessRights)
        {
            // Bail out if input arguments are invalid.
            if ((parentNode == null) || (rawTemplateTable == null))
            {
                return;
            }

            foreach (DataRow row in rawTemplateTable.Rows)
            {
                if (row.IsNull("parentRef"))
                {
                    continue;
                }

                long parentRef = Convert.ToInt32(row["parentRef"], CultureInfo.InvariantCulture);
                if (parentRef == parentNode.DatabaseId)
                {
                    ITemplateNode childNode = CreateNode(row);
                    if (childNode.NodeType == TemplateNodeType.TemplateNode && this.CheckUserRight(childNode, userAccessRights) == false)
                    {
                        // User has no access to this configuration hide whole branch
                        for (ITemplateNode ancestor = parentNode; ancestor != null; ancestor = ancestor.Parent)
                        {
                            ancestor.CanMove = false;
                        }
                    }
                    else
                    {
                        // Add to tree.
                        parentNode.Children.Add(childNode);
                        childNode.Parent = parentNode;

                        // Dig deeper.
                        this.AppendChildrenRecursive(childNode, rawTemplateTable, userAccessRights);
                    }
                }
            }
        }

        /// <summary>
        /// Check whether the current user is allowed to read the visualization template data belonging to the templateNode.
        /// </summary>
        /// <param name="templateNode">The template node which should be checked for access rights.</param>
        /// <param name="userAccessRights">The list of configuration user access rights.</param>
        /// <returns>True if User has access rights to the template node. False otherwise.</returns>
        private bool CheckUserRight(ITemplateNode templateNode, ICollection<long> userAccessRights)
        {
            if (this.accessControlService.IsUserAdministrationEnabled && this.accessControlService.UserRole != UserRoleType.Administrator)
            {
                // If the user has admin rights or we are not using the user admin serivce, the user has access to all templates.
                if (userAccessRights == null)
                {
                    return true;
                }

                try
                {
                    //// If the user has proper access by some of the data of this query, then give him access to the whole query.
                    var visualizationTemplate = this.databaseService.StructuralDatabaseLayer.GetVisualizationTemplate(templateNode) as IVisualizationTemplate;
                    if (visualizationTemplate == null)
                    {
                        return true;
                    }

                    foreach (ITemplateData templateData in visualizationTemplate.TemplateData)
                    {
                        if (!userAccessRights.Contains(templateData.ConfigurationDatabaseId))
                        {
                            // Check if the configuration still exists in the database and wasn't deleted.
                            var databaseResult = this.databaseService.StructuralDatabaseLayer.GetConfiguration(templateData.ConfigurationDatabaseId);
                            if (databaseResult.Result != null)
                            {
                                // One block is secured and we will write the message that the user has no access to view this query.
                                return false;
                            }
                        }
                    }
                }
                catch (DatabaseException e)
                {
                    this.logger.Error(e);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Removes a node recursively.
        /// </summary>
        /// <param name="node">Node to remove.</param>
        private void RemoveRecursive(ITemplateNode node)
        {
            try
            {
                // Recursive calls are made on a copy.
                ITemplateNode[] children = new ITemplateNode[node.Children.Count];
                node.Children.CopyTo(children, 0);

                foreach (ITemplateNode child in children)
                {
                    this.RemoveRecursive(child);
                }

                // Remove from db.
                this.databaseService.StructuralDatabaseLayer.RemoveTemplateNode(node);

                // Remove from parent node.
                if (node.Parent != null)
                {
                    node.Parent.Children.Remove(node);
                    node.Parent = null;
                }
            }
            catch (DatabaseException e)
            {
                this.logger.Fatal(e);
                throw;
            }
        }

        /// <summary>
        /// Creates a template node given a database row.
        /// The row must hold the id, name, parentRef, visualizationTemplateRef and nodeType.
        /// </summary>
        /// <param name="row">Database row containing data.</param>
        /// <returns>A newly created node.</returns>
        private static ITemplateNode CreateNode(DataRow row)
        {
            TemplateNode result = new TemplateNode();
            result.DatabaseId = Convert.ToInt32(row["id"], CultureInfo.InvariantCulture);
            result.Name = row.IsNull("name") ? string.Empty : (string)row["name"];
            result.NodeType = (TemplateNodeType)Enum.ToObject(typeof(TemplateNodeType), Convert.ToByte(row["nodeType"], CultureInfo.InvariantCulture));
            if (!row.IsNull("visualizationTemplateRef"))
            {
                result.VisualizationTemplateRef = Convert.ToInt32(row["visualizationTemplateRef"], CultureInfo.InvariantCulture);
            }

            return result;
        }
    }
}
