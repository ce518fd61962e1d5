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
	}
}
