namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
    /// <summary>
    /// CDI blocks of the recorders.
    /// </summary>
    public enum CDIBlockID : ushort
    {
        Settings = 0x0000,
        Clock = 0x000C,
        Cmds = 0x0064
    }

    /// <summary>
    /// CDI parameters of the recorders (see <see cref="CDIBlockID"/> for their blocks).
    /// </summary>
    public enum CDIParameterIds : ushort
    {
        SessionCmd = 0x0001,
        DateFormat = 0x0003,
        TimeFormat = 0x0004,
        DateTime = 0x2328,
        TimeZone = 0x2329
    }
}
