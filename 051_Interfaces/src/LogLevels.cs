/*
 * Log severities: None is -1, below Info, and the numbers rise from Info through Debug.
 */
namespace Jalvirio.Diagramer.Interfaces
{
    public enum LogLevels
    {
        None                            = -1,
        Info                            = 0,
        Warning                         = 1,
        Error                           = 2,
        Debug                           = 3
    }
}
