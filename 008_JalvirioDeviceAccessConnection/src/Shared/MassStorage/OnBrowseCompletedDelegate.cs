namespace Jalvirio.DeviceAccess.Connection.Shared.MassStorage
{
    /// <summary>
    /// Browsing compledted callback.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public delegate void OnBrowseCompletedDelegate(object sender, MassStorageBrowseEventArgs args);
}
