namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
    /// <summary>
    /// CDI blocks of the recorders (0: device settings, 98: commands, as ETResultParam and the "98-5040" command show).
    /// </summary>
    public enum CDIBlockID : ushort
    {
        Settings = 0x0000,
        Clock = 0x000C,
        Cmds = 0x0062
    }

    /// <summary>
    /// CDI parameters of the recorders (see <see cref="CDIBlockID"/> for their blocks).
    /// </summary>
    public enum CDIParameterIds : ushort
    {
        SessionCmd = 0x13B0,
        DateFormat = 0x0003,
        TimeFormat = 0x0004,
        DateTime = 0x2328,
        TimeZone = 0x2329
    }
}
