/*
 * Font style choices, with Normal at zero and Bold and Italic numbered explicitly.
 */
namespace Jalvirio.Diagramer.Interfaces
{
    public enum FontStyleKeys
    {
        Normal            = 0,
        Bold              = 1,
        Italic            = 2,
    }
}
