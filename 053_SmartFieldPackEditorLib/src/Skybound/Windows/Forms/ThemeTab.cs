/*
 * Exposes shared ThemeRenderer instances for tab-control parts. Each static readonly field is
 * created once, passing ClassID plus an offset from 1 to 10 in field order.
 */
namespace Skybound.Windows.Forms
{
    internal class ThemeTab
    {
         const int ClassID = 4352;

        /// <summary>
        /// Integers numbered 1 to 5 kept beside the renderers. No renderer in this class takes
        /// them.
        /// </summary>
        public const int ItemNormal = 1;
        public const int ItemHot = 2;
        public const int ItemSelected = 3;
        public const int ItemDisabled = 4;
        public const int ItemFocused = 5;

        /// <summary>
        /// The four Item variants and the four TopTabItem variants differ only by offset, so their
        /// order here sets the value each one receives.
        /// </summary>
        public static readonly ThemeRenderer Item = new ThemeRenderer(ClassID + 1);
        public static readonly ThemeRenderer ItemLeftEdge = new ThemeRenderer(ClassID + 2);
        public static readonly ThemeRenderer ItemRightEdge = new ThemeRenderer(ClassID + 3);
        public static readonly ThemeRenderer ItemBothEdge = new ThemeRenderer(ClassID + 4);
        public static readonly ThemeRenderer TopTabItem = new ThemeRenderer(ClassID + 5);
        public static readonly ThemeRenderer TopTabItemLeftEdge = new ThemeRenderer(ClassID + 6);
        public static readonly ThemeRenderer TopTabItemRightEdge = new ThemeRenderer(ClassID + 7);
        public static readonly ThemeRenderer TopTabItemBothEdge = new ThemeRenderer(ClassID + 8);
        public static readonly ThemeRenderer Pane = new ThemeRenderer(ClassID + 9);
        public static readonly ThemeRenderer Body = new ThemeRenderer(ClassID + 10);
    }
}
