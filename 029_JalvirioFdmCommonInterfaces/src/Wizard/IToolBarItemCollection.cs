/*
 * List of toolbar items with bulk add and array copy; lookup by name returns button info, not an
 * item.
 */
namespace Jalvirio.Fdm.Common.Interfaces.Wizard
{
	using System.Collections.Generic;

	public interface IToolBarItemCollection : IList<IToolbarItem>
	{
		#region Operations
		void AddRange(IToolbarItem[] collection);

		IToolbarItem[] ToArray();

		ToolBarButtonInfo GetItemByName(string name);
		#endregion Operations
	}
}
