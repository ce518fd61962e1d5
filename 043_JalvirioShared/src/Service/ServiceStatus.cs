namespace Jalvirio.Shared.Service
{
    /// <summary>
    /// State of a Windows service, as <see cref="WindowsServiceController.GetStatus"/> returns it.
    /// </summary>
    public enum ServiceStatus
    {
        Unknown,
        NotInstalled,
        Stopped,
        Starting,
        Stopping,
        Running,
        Continuing,
        Pausing,
        Paused
    }
}
