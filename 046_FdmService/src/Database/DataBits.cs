/*
 * Serial data-bit counts, each value equal to its count, stored in a byte.
 */
namespace Jalvirio.Fdm.Automatic.WindowsService.Database
{
    public enum DataBits : byte
    {
        None = 0,
        DB5 = 5,
        DB6 = 6,
        DB7 = 7,
        DB8 = 8
    }
}
