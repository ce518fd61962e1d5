/*
 * Exposes shared ThemeRenderer instances for taskbar backgrounds and sizing bars on each edge,
 * built from ClassID plus offsets 1 to 8.
 */
namespace Skybound.Windows.Forms
{
    internal class ThemeTaskBar
    {
        const int ClassID = 4864;

        public static readonly ThemeRenderer BackgroundBottom = new ThemeRenderer(ClassID + 1);
        public static readonly ThemeRenderer BackgroundRight = new ThemeRenderer(ClassID + 2);
        public static readonly ThemeRenderer BackgroundTop = new ThemeRenderer(ClassID + 3);
        public static readonly ThemeRenderer BackgroundLeft = new ThemeRenderer(ClassID + 4);
        public static readonly ThemeRenderer SizingBarBottom = new ThemeRenderer(ClassID + 5);
        public static readonly ThemeRenderer SizingBarRight = new ThemeRenderer(ClassID + 6);
        public static readonly ThemeRenderer SizingBarTop = new ThemeRenderer(ClassID + 7);
        public static readonly ThemeRenderer SizingBarLeft = new ThemeRenderer(ClassID + 8);
        /// <summary>
        /// Built with ClassID + 1, the same argument BackgroundBottom receives, but as a separate
        /// instance.
        /// </summary>
        public static readonly ThemeRenderer Empty = new ThemeRenderer(ClassID + 1);
    }
}
