/*
 * Exposes shared ThemeRenderer instances for toolbar buttons and separators, built from ClassID
 * plus offsets 1 to 6.
 */
namespace Skybound.Windows.Forms
{
    internal class ThemeToolBar
    {
        const int ClassID = 5120;

        /// <summary>
        /// Integers numbered 1 to 6 kept beside the renderers. This class does not use them.
        /// </summary>
        public const int Normal = 1;
        public const int Hot = 2;
        public const int Pressed = 3;
        public const int Disabled = 4;
        public const int Checked = 5;
        public const int HotChecked = 6;

        public static readonly ThemeRenderer Button = new ThemeRenderer(ClassID + 1);
        public static readonly ThemeRenderer DropDownButton = new ThemeRenderer(ClassID + 2);
        public static readonly ThemeRenderer SplitButton = new ThemeRenderer(ClassID + 3);
        public static readonly ThemeRenderer SplitButtonDropDown = new ThemeRenderer(ClassID + 4);
        public static readonly ThemeRenderer Separator = new ThemeRenderer(ClassID + 5);
        public static readonly ThemeRenderer SeparatorVert = new ThemeRenderer(ClassID + 6);
    }
}
