/*
 * Marks a log entry as a success (0) or an error (1).
 */
namespace Jalvirio.Fdm.Automatic.WindowsService
{
    public enum LogEntryType
    {
        Successful = 0,
        Error = 1
    }
}
