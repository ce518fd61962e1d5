/*
 * Exposes shared ThemeRenderer instances for rebar parts, built from ClassID plus offsets 1 to 5.
 */
namespace Skybound.Windows.Forms
{
    internal class ThemeRebar
    {
        const int ClassID = 3072;

        /// <summary>
        /// Plain integers numbered 1 to 3. Nothing in this class passes them to the renderers.
        /// </summary>
        public const int ChevronNormal = 1;
        public const int ChevronHot = 2;
        public const int ChevronPressed = 3;

        public static readonly ThemeRenderer Gripper = new ThemeRenderer(ClassID + 1);
        public static readonly ThemeRenderer GripperVert = new ThemeRenderer(ClassID + 2);
        public static readonly ThemeRenderer Band = new ThemeRenderer(ClassID + 3);
        public static readonly ThemeRenderer Chevron = new ThemeRenderer(ClassID + 4);
        public static readonly ThemeRenderer ChevronVert = new ThemeRenderer(ClassID + 5);
    }
}
