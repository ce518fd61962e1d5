/*
 * Searches a menu item collection and all nested submenus, depth first, for the first item whose
 * Tag's string form equals the given tag. A null tag returns null.
 */
using System.Windows.Forms;

namespace Jalvirio.Fdm.Automatic.TrayIconApplication
{
	internal static class FdmTrayIconExtensions
	{
		internal static MenuItem GetByTag(this Menu.MenuItemCollection menuItems, string tag)
		{
			if (tag == null)
			{
				return null;
			}
			System.Collections.IEnumerator itemEnumerator = menuItems.GetEnumerator();
			while (itemEnumerator.MoveNext())
			{
				MenuItem itm = (MenuItem)itemEnumerator.Current;
				if (itm.Tag != null && tag.Equals(itm.Tag.ToString()))
				{
					return itm;
				}
				if (itm.MenuItems.Count > 0)
				{
					// A nested match replaces itm and is returned just below. A null result moves
					// on to the next sibling.
					itm = GetByTag(((MenuItem)itemEnumerator.Current).MenuItems, tag);
				}
				if (itm != null && itm.Tag != null && tag.Equals(itm.Tag.ToString()))
				{
					return itm;
				}
			}
			return null;
		}
	}
}
