/*
 * Defines combinable docking window styles. Every member except None and Default is its own bit,
 * from 1 up to 1 << 15, so styles can be joined with bitwise OR.
 */
#region Using Directives

using System;

#endregion Using Directives

namespace Jalvirio.Fdm.Common.SharedUserInterfaces
{
	/// <summary>
	/// Styles of a docking window.
	/// </summary>
	[Flags]
	public enum DockWindowStyles
	{
		None = 0,

		Dockable = 1,

		DockedRight = 1 << 1,

		DockedLeft = 1 << 2,

		DockedTop = 1 << 3,

		DockedBottom = 1 << 4,

		Floating = 1 << 5,

		Grouped = 1 << 6,

		HideOnClose = 1 << 7,

		FillDockWindow = 1 << 8,

		AllowScrollableControls = 1 << 9,

		AllowDockingInCenterPane = 1 << 10,

		AutoHide = 1 << 11,

		Closeable = 1 << 12,

		DropDownVisible = 1 << 13,

		ToolWindow = 1 << 14,

		WideSize = 1 << 15,

		/// <summary>
		/// Default adds no bit of its own; it is HideOnClose alone.
		/// </summary>
		Default = HideOnClose,
	}
}
