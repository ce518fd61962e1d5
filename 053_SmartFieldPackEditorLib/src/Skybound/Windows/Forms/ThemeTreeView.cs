/*
 * Exposes shared ThemeRenderer instances for tree-view items, glyphs and branches, built from
 * ClassID plus offsets 1 to 3.
 */
namespace Skybound.Windows.Forms
{
    internal class ThemeTreeView
    {
        const int ClassID = 6144;

        public const int GlyphClosed = 1;
        public const int GlyphOpened = 2;

        public static readonly ThemeRenderer Item = new ThemeRenderer(ClassID + 1);
        public static readonly ThemeRenderer Glyph = new ThemeRenderer(ClassID + 2);
        public static readonly ThemeRenderer Branch = new ThemeRenderer(ClassID + 3);
    }
}
