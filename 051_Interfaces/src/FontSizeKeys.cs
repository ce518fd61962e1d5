/*
 * Four font sizes whose integer values are set explicitly and do not run in sequence.
 */
namespace Jalvirio.Diagramer.Interfaces
{
    public enum FontSizeKeys
    {
        Small                 = 16, // 0x10
        Medium                = 24, // 0x18
        Large                 = 38,
        ExtraLarge            = 78, // 0x4E
    }
}
