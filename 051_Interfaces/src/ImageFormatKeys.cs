/*
 * Image format choices, with None at zero as the default value.
 */
namespace Jalvirio.Diagramer.Interfaces
{
    public enum ImageFormatKeys
    {
        None                            = 0,
        EightDppIndexed                 = 1
    }
}
