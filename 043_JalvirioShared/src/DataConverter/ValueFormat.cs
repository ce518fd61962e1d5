/*
 * Chooses between the two formats Hex and Dec for a value.
 */
namespace Jalvirio.Shared.DataConverter
{
    public enum ValueFormat
    {
        Hex,
        Dec
    }
}
