namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
	using System.Collections.Generic;
	using Jalvirio.Fdm.Common.Interfaces.Enums;

	public interface ITemplateNode
	{
		/// <summary>
		/// Gets or sets the database unique identifier (id).
		/// </summary>
		/// <value>
		/// The unique identifier (id).
		/// </value>
		long DatabaseId { get; set; }

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>
		/// The name.
		/// </value>
		string Name { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [this node can be moved to another place].
		/// </summary>
		/// <value>
		///   <c>true</c> if [this node can be moved to another place]; otherwise, <c>false</c>.
		/// </value>
		bool CanMove { get; set; }

		/// <summary>
		/// Gets or sets the visualization TemplateReferenceId.
		/// </summary>
		/// <value>
		/// The visualization template reference.
		/// </value>
		long VisualizationTemplateRef { get; set; }

		/// <summary>
		/// Gets or sets the type of the node.
		/// </summary>
		/// <value>
		/// The type of the node.
		/// </value>
		TemplateNodeType NodeType { get; set; }

		/// <summary>
		/// Gets a list of children of the current node. 
		/// </summary>
		/// <value>
		/// The children.
		/// </value>
		IList<ITemplateNode> Children { get; }

		/// <summary>
		/// Gets or sets the parent.
		/// </summary>
		/// <value>
		/// The parent.
		/// </value>
		ITemplateNode Parent { get; set; }
	}
}
