namespace Jalvirio.Fdm.Automatic.TrayIconApplication
{
    /// <summary>
    /// Receives the clicks on the tray icon's context menu.
    /// </summary>
    public interface INotifyMenuItemCallback
    {
        void OnMenuActionReceived(object sender, MenuItemEventArgs eventArgs);
    }
}
