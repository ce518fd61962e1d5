/*
 * Exposes shared ThemeRenderer instances for progress-bar parts, each built once from ClassID plus
 * a part offset of 1 to 4.
 */
namespace Skybound.Windows.Forms
{
    internal class ThemeProgress
    {
        const int ClassID = 2816;

        public static readonly ThemeRenderer Bar = new ThemeRenderer(ClassID + 1);
        public static readonly ThemeRenderer BarVert = new ThemeRenderer(ClassID + 2);
        public static readonly ThemeRenderer Chunk = new ThemeRenderer(ClassID + 3);
        public static readonly ThemeRenderer ChunkVert = new ThemeRenderer(ClassID + 4);
    }
}
