using System;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.TemplateView
{
	/// <summary>
	/// Contains all mode to operate with templates.
	/// </summary>
	[Flags]
	public enum TemplateViewOperationModes
	{
		/// <summary>
		/// Nothing is set.
		/// </summary>
		None = 0,

		/// <summary>
		/// Overview is in Search Template Mode.
		/// </summary>
		SelectTrendTemplates = 1,

		/// <summary>
		/// Overview is in selection Mode (Manually viewMode not allowed).
		/// </summary>
		Select = 1 << 1 | 1,

		/// <summary>
		/// Overview supports drag and drop.
		/// </summary>
		AllowDragDrop = 1 << 5,

		/// <summary>
		/// Overview mode is in Management Mode ( Toolbar Buttons visible and ManualViewMode enabled).
		/// </summary>
		Management = 1 << 3 | 1 << 2 | AllowDragDrop | Select,

		/// <summary>
		/// The Overview in the AutomaticConfigurationPage Mode.
		/// </summary>
		FullManagementWithoutToolbar = 1 << 4 | 1 << 3 | AllowDragDrop | Select,

		ShowToolbar = 1 << 2,

		Default = Select,

		AllowViewTemplates = 1 << 6,

		AllowViewFaceplates = 1 << 7,

		EditVisualizationTemplate = 1 << 8 | Select,

		DisplayDatabaseTree = 1 << 9,

		DisplayEditorPanel = 1 << 10
	}
}
