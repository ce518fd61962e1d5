namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
    /// <summary>
    /// Return codes of the PCW file commands (FileOpen, FileRead, FileClose, FileLock, FileName, FileVersion).
    /// </summary>
    public enum BinaryFileCommandValue
    {
        FileOk = 0,
        ParamCount = 1,
        SDCardNotAvailable = 2,
        SDCardIsLocked = 3,
        FileNotExist = 4,
        FileNotReadable = 5,
        FileAlreadyOpen = 6
    }
}
