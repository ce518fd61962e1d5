/*
 * Modem dialing modes; None is -1 so zero stays the Default mode.
 */
namespace Jalvirio.Fdm.Automatic.WindowsService.Database
{
    public enum DialModes
    {
        None = -1,
        Default = 0,
        Pulse = 1,
        Tone = 2
    }
}
