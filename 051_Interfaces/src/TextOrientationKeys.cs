/*
 * Text orientation choices, with Left at zero as the default value.
 */
namespace Jalvirio.Diagramer.Interfaces
{
    public enum TextOrientationKeys
    {
        Left = 0,
        Right
    }
}
