using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Common.TemplateService
{
    /// <summary>
    /// Class defines the interface to the template node tree.
    /// </summary>
    internal interface ITemplateNodeTree
    {
        #region Rebuild

        /// <summary>
        /// This method reloads the whole tree including its nodes. If the database is currently used by another user or another type of local node connectivity is used, the tree will be maintained.
        /// </summary>
        /// <returns>True, if tree has been rebuilded; false otherwise.</returns>
        bool Rebuild();

        #endregion
        #region Properties

        /// <summary>
        /// This property contains the tree's root node.
        /// </summary>
        ITemplateNode RootNode { get; }

        #endregion
        #region MoveNode

        /// <summary>
        /// Checks if node can be moved to another position in the tree. 
        /// </summary>
        /// <remarks>
        /// The method checks the database layer and template visualization service.
        /// </remarks>
        /// <param name="movingNode">Node to move.</param>
        /// <param name="parentNode">The new parent's note.</param>
        /// <returns>A <see cref="ChangePermission"/>.</returns>
        ChangePermission CanMoveNode(ITemplateNode movingNode, ITemplateNode parentNode);

        /// <summary>
        /// Moves a node ("transfers" as user sees it) to another position in the tree.
        /// </summary>
        /// <remarks>
        /// The method checks the database layer and template visualization service.
        /// </remarks>
        /// <param name="movingNode">Node to move.</param>
        /// <param name="parentNode">The new parent's note.</param>
        /// <returns>True, if moved; false otherwise. Use CanMoveNode of more information relating to success of the method.</returns>
        bool MoveNode(ITemplateNode movingNode, ITemplateNode parentNode);

        #endregion
        #region RenameNode

        /// <summary>
        /// Checks if node name can be changed.
        /// </summary>
        /// <remarks>
        /// The method checks the database layer.
        /// </remarks>
        /// <param name="node">Node to rename.</param>
        /// <param name="newNodeName">The new name to set.</param>
        /// <returns>A <see cref="ChangePermission"/>.</returns>
        ChangePermission CanRenameNode(ITemplateNode node, string newNodeName);

        /// <summary>
        /// Renames a node.
        /// </summary>
        /// <remarks>
        /// The method checks the database layer.
        /// </remarks>
        /// <param name="node">Node to rename.</param>
        /// <param name="newNodeName">The new name to set.</param>
        /// <returns>True, if the node name has been changed. Use CanRenameTemplateNode() of more information relating to success of the method.</returns>
        bool RenameNode(ITemplateNode node, string newNodeName);

        #endregion
        #region CreateFolderNode

        /// <summary>
        /// Checks, if folder node can be created.
        /// </summary>
        /// <remarks>
        /// The methods checks the database layer and the validation service.
        /// </remarks>
        /// <param name="parentNode">The parent of the new folder. Can't be another node than TreeFolder.</param>
        /// <param name="folderName">Name for the new folder.</param>
        /// <returns>A <see cref="ChangePermission"/>.</returns>
        ChangePermission CanCreateFolderNode(ITemplateNode parentNode, string folderName);

        /// <summary>
        /// Creates a folder node under the given parent node.
        /// </summary>
        /// <remarks>
        /// The methods checks the database layer and the validation service.
        /// </remarks>
        /// <param name="parentNode">The parent of the new folder. Can't be another node than TreeFolder.</param>
        /// <param name="folderName">Name for the new folder.</param>
        /// <returns>The node, if it has been successfully created. Use CanCreateFolderNode() for more information relating to success of the method.</returns>
        ITemplateNode CreateFolderNode(ITemplateNode parentNode, string folderName);

        #endregion
        #region CreateTemplateNode

        /// <summary>
        /// Checks, if the template can be created under the given parent (check if node name already exists, node name validation, ...).
        /// </summary>
        /// <remarks>
        /// The methods checks the database layer and the validation service.
        /// </remarks>
        /// <param name="parentNode">The parent of the new folder. Can't be another node than TreeFolder.</param>
        /// <param name="nodeName">Name for the new template node.</param>
        /// <param name="template">Template to store.</param>
        /// <returns>A <see cref="ChangePermission"/>.</returns>
        ChangePermission CanCreateTemplateNode(ITemplateNode parentNode, string nodeName, ITemplate template);

        /// <summary>
        /// Creates a template node under the given parent node.
        /// </summary>
        /// <remarks>
        /// The methods checks the database layer and the validation service.
        /// </remarks>
        /// <param name="parentNode">The parent of the new folder. Can't be another node than TreeFolder.</param>
        /// <param name="nodeName">Name for the new template node.</param>
        /// <param name="template">Template to store.</param>
        /// <returns>The node, if it has been successfull created. Use CanCreateTemplateNode() for more informationrelating to success of the method.</returns>
        ITemplateNode CreateTemplateNode(ITemplateNode parentNode, string nodeName, ITemplate template);

        #endregion
        #region RemoveNode

        /// <summary>
        /// Checks if a node can be removed.
        /// </summary>
        /// <remarks>
        /// The methods checks the database layer.
        /// </remarks>
        /// <param name="node">Node to remove.</param>
        /// <returns>True, if the node can be removed; false if not (disconnected or no folder).</returns>
        bool CanRemove(ITemplateNode node);

        /// <summary>
        /// Removes a node.
        /// </summary>
        /// <remarks>
        /// The methods checks the database layer.
        /// </remarks>
        /// <param name="node">Node to remove.</param>
        /// <returns>True, if the node has been removed; false if not (disconnected or no folder).</returns>
        bool RemoveNode(ITemplateNode node);

        #endregion
        #region UpdateTemplate

        /// <summary>
        /// Fetches the visualization template of a given node. Gets the template id of passed node and uses database layer to retrieve the template.
        /// </summary>
        /// <remarks>
        /// The method checks the database layer and the TemplateVisualizationService.
        /// </remarks>
        /// <param name="node">Node to fetch the visualization template from.</param>
        /// <returns>Visualization template.</returns>
        ITemplate GetVisualizationTemplate(ITemplateNode node);

        /// <summary>
        /// Stores a visualization template to DLC.
        /// </summary>
        /// <remarks>
        /// The method checks the database layer and the TemplateVisualizationService.
        /// </remarks>
        /// <param name="visualizationTemplate">Visualization template to store.</param>
        /// <returns>True, if the template has been successfull updated; false otherwise.</returns>
        bool UpdateVisualizationTemplate(ITemplate visualizationTemplate);

        #endregion
        ITemplateNode GetNodeByNameAndType(string nodeName, TemplateNodeType nodeType);
    }
}
