/*
 * Integer keys for selectable font families; the default key equals Arial.
 */
namespace Jalvirio.Diagramer.Interfaces
{
    public enum FontFamilyKeys
    {
        Arial                 = 0,
        TimesNewRoman         = 1,
        Verdana               = 2,
        DefaultFontFamilyKey  = Arial,
    }
}
