using System;

namespace Jalvirio.Fdm.Common.Interfaces.Wizard
{
	/// <summary>
	/// Event argument that can be used for sending information about details on a ToolbarItem.
	/// </summary>
	public class ToolBarButtonChangedEventArgs : EventArgs
	{
	}
}
