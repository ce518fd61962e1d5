/*
 * Exposes shared ThemeRenderer instances for three status-bar parts, built from ClassID plus
 * offsets 1 to 3.
 */
namespace Skybound.Windows.Forms
{
    internal class ThemeStatus
    {
        const int ClassID = 4096;

        public static readonly ThemeRenderer Pane = new ThemeRenderer(ClassID + 1);
        public static readonly ThemeRenderer GripperPane = new ThemeRenderer(ClassID + 2);
        public static readonly ThemeRenderer Gripper = new ThemeRenderer(ClassID + 3);
    }
}
