/*
 * Carries which tray menu item raised an event, what kind of action it was and whether the item is
 * enabled; the values are set at construction and cannot be changed from outside.
 */
using System;

namespace Jalvirio.Fdm.Automatic.TrayIconApplication
{
	public class MenuItemEventArgs : EventArgs
	{
		#region constructors

		/// <summary>
		/// Shortcut for an enabled, checked item: it passes Checked and true to the full
		/// constructor.
		/// </summary>
		public MenuItemEventArgs(NotifyIconMenu.NotifyMenuItemKeys menuItemKey)
			: this (menuItemKey, MenuItemAction.Checked, true)
		{
		}

		public MenuItemEventArgs(NotifyIconMenu.NotifyMenuItemKeys menuItemKey, MenuItemAction menuItemAction,
								 bool menuItemEnabled)
		{
			Action = menuItemAction;
			Key = menuItemKey;
			IsEnabled = menuItemEnabled;
		}

		#endregion


		public enum MenuItemAction
		{
			Checked,
			Selected,
			None
		}


		public MenuItemAction Action { get; private set; }
		public NotifyIconMenu.NotifyMenuItemKeys Key { get; private set; }
		public bool IsEnabled { get; private set; }
	}
}
