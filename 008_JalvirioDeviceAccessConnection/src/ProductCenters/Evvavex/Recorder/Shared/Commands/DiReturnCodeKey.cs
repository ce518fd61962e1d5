namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
    /// <summary>
    /// Return codes of the DI command (0: no error).
    /// </summary>
    public enum DiReturnCodeKey
    {
        ValuesExist = 1,
        NoValuesExist = 2
    }

    /// <summary>
    /// Return codes of the DK command (0: no error, 7: PC id in use, 8: block does not exist).
    /// </summary>
    public enum DkReturnCodeKeys
    {
        MoreValuesExist = 1
    }
}
