namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
	using System;

	public interface ITemplateService : IServiceBase, System.IDisposable
	{
		#region Events
		event EventHandler<TopologyChangedEventArgs> TopologyChanged;
		event EventHandler<TemplateInfoEventArgs> TemplateSaved;
		#endregion Events

		#region Operations
		ITemplateNode RootNode { get; }

		/// <summary>
		/// Tests if a template service has loaded without an error.
		/// </summary>
		bool IsTemplateAvailable { get; }

		int MaxTemplateNameLength { get; }

		bool ExistsTemplate(long templateDatabaseId);

		bool Refresh();

		/// <summary>
		/// Test could the moving node operation be successful.
		/// </summary>
		/// <param name="movingNode">The moving node.</param>
		/// <param name="parentNode">The parent node.</param>
		ChangePermission CanMoveNode(ITemplateNode movingNode, ITemplateNode parentNode);

		/// <summary>
		/// Moves the node.
		/// </summary>
		/// <param name="movingNode">The moving node.</param>
		/// <param name="parentNode">The parent node.</param>
		bool MoveNode(ITemplateNode movingNode, ITemplateNode parentNode);

		/// <summary>
		/// Test could the rename node operation be successful.
		/// </summary>
		/// <param name="node">The node to check.</param>
		/// <param name="newNodeName">New name of the renamed node.</param>
		ChangePermission CanRenameNode(ITemplateNode node, string newNodeName);

		/// <summary>
		/// Renames the node.
		/// </summary>
		/// <param name="node">The node to rename.</param>
		/// <param name="newNodeName">New name of the renamed node.</param>
		bool RenameNode(ITemplateNode node, string newNodeName);

		/// <summary>
		/// Test could the create-folder operation be successful.
		/// </summary>
		/// <param name="parentNode">The parent node.</param>
		/// <param name="folderName">Name of the folder that should be created.</param>
		ChangePermission CanCreateFolderNode(ITemplateNode parentNode, string folderName);

		/// <summary>
		/// Creates the folder node.
		/// </summary>
		/// <param name="parentNode">The parent node.</param>
		/// <param name="folderName">Name of the folder.</param>
		ITemplateNode CreateFolderNode(ITemplateNode parentNode, string folderName);

		/// <summary>
		/// Test could the create-template-node operation be successful.
		/// </summary>
		/// <param name="parentNode">The parent node.</param>
		/// <param name="nodeName">Name of the new template-node.</param>
		/// <param name="template">The template.</param>
		ChangePermission CanCreateTemplateNode(ITemplateNode parentNode, string nodeName,
		                                                IVisualizationTemplate template);

		/// <summary>
		/// Creates the template node.
		/// </summary>
		/// <param name="parentNode">The parent node.</param>
		/// <param name="nodeName">Name of the node.</param>
		/// <param name="template">The template.</param>
		ITemplateNode CreateTemplateNode(ITemplateNode parentNode, string nodeName, ITemplate template);

		/// <summary>
		/// Determines whether this instance [can remove] the specified node.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <returns>
		/// 	<c>true</c> if this instance [can remove] the specified node; otherwise, <c>false</c>.
		/// </returns>
		bool CanRemove(ITemplateNode node);

		/// <summary>
		/// Removes the node.
		/// </summary>
		/// <param name="node">The node.</param>
		bool RemoveNode(ITemplateNode node);

		/// <summary>
		/// Gets the visualization template.
		/// </summary>
		/// <param name="node">The node.</param>
		ITemplate GetVisualizationTemplate(ITemplateNode node);

		/// <summary>
		/// Updates the visualization template to database.
		/// </summary>
		/// <param name="visualizationTemplate">The visualization template.</param>
		bool UpdateVisualizationTemplate(ITemplate visualizationTemplate);

		/// <summary>
		/// Gets the template node with specified name. Be aware that this routine tries to find the first template node that matches to
		/// the name. If you need to find any node that is not the root node, please do not use this function. 
		/// </summary>
		/// <param name="nodeName">The fully qualified node name.</param>
		/// <returns>
		/// If found, the node that has the specified name, otherwise <value>null</value>
		/// </returns>
		ITemplateNode GetTemplateNodeByName(string nodeName);
		#endregion Operations
	}
}
