/*
 * Exposes shared ThemeRenderer instances for track-bar tracks, thumbs and tics, built from ClassID
 * plus offsets 1 to 10 in field order.
 */
namespace Skybound.Windows.Forms
{
    internal class ThemeTrackBar
    {
        const int ClassID = 5632;

        /// <summary>
        /// Several groups of integer constants start at 1, so TrackBarNormal, TrackNormal,
        /// ThumbNormal, TicsNormal and TicsVertNormal all equal 1.
        /// </summary>
        public const int TrackBarNormal = 1;

        public const int TrackNormal = 1;

        /// <summary>
        /// Thumb constants run from 1 to 5. None of these constants is passed to a renderer in this
        /// class.
        /// </summary>
        public const int ThumbNormal = 1;
        public const int ThumbHot = 2;
        public const int ThumbPressed = 3;
        public const int ThumbFocused = 4;
        public const int ThumbDisabled = 5;

        public const int TicsNormal = 1;

        public const int TicsVertNormal = 1;

        /// <summary>
        /// Each thumb orientation gets its own renderer, so the offset order from Thumb to
        /// ThumbRight fixes the value each one receives.
        /// </summary>
        public static readonly ThemeRenderer Track = new ThemeRenderer(ClassID + 1);
        public static readonly ThemeRenderer TrackVert = new ThemeRenderer(ClassID + 2);
        public static readonly ThemeRenderer Thumb = new ThemeRenderer(ClassID + 3);
        public static readonly ThemeRenderer ThumbBottom = new ThemeRenderer(ClassID + 4);
        public static readonly ThemeRenderer ThumbTop = new ThemeRenderer(ClassID + 5);
        public static readonly ThemeRenderer ThumbVert = new ThemeRenderer(ClassID + 6);
        public static readonly ThemeRenderer ThumbLeft = new ThemeRenderer(ClassID + 7);
        public static readonly ThemeRenderer ThumbRight = new ThemeRenderer(ClassID + 8);
        public static readonly ThemeRenderer Tics = new ThemeRenderer(ClassID + 9);
        public static readonly ThemeRenderer TicsVert = new ThemeRenderer(ClassID + 10);
    }
}
