/*
 * Exposes shared ThemeRenderer instances for spin-button arrows, built from ClassID plus offsets 1
 * to 4.
 */
namespace Skybound.Windows.Forms
{
    internal class ThemeSpin
    {
        const int ClassID = 3584;

        /// <summary>
        /// Integers 1 to 4 kept beside the renderers. This class does not use them itself.
        /// </summary>
        public const int Normal = 1;
        public const int Hot = 2;
        public const int Pressed = 3;
        public const int Disabled = 4;        
        
        public static readonly ThemeRenderer Up = new ThemeRenderer(ClassID + 1);
        public static readonly ThemeRenderer Down = new ThemeRenderer(ClassID + 2);
        public static readonly ThemeRenderer UpHorz = new ThemeRenderer(ClassID + 3);
        public static readonly ThemeRenderer DownHorz = new ThemeRenderer(ClassID + 4);
    }
}
