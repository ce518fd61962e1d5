/*
 * Reduces a bitmap to at most 256 colours and returns an 8bpp indexed bitmap.
 * ErrorDiffusionColorDithering does the work: Apply reads the pixels as RGB ints, maps each one to
 * the nearest ColorTable entry through a cache, and pushes the remaining error onto later pixels
 * by its weight matrix; the three dithering subclasses only supply matrices. ColorImageQuantizer
 * uses an empty matrix, so nothing is diffused, and it fills the table from MedianCutQuantizer
 * when no palette is given. Callers set ColorTable before Apply and call ResetState between runs,
 * because Apply leaves IsActive and IsCanceled set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace ImageQuantizer
{
    /// <summary>
    /// RgbEuclidean shares FloydSteinberg's value, so the two compare equal and Enum.ToString may
    /// give either name.
    /// </summary>
    public enum ColorReductionAlgorithmKeys
    {
        None = 0,
        WithoutDithering,
        FloydSteinberg,
        Jarvis,
        Stucki,
        /// <summary>Nearest colour by RGB euclidean distance, errors spread as Floyd-Steinberg does.</summary>
        RgbEuclidean = FloydSteinberg
    }

    public enum PixelReductionKeys
    {
        None = 0,
        EightDpp
    }

    public enum ErrorKeys
    {
        FileNotFound,
        FileLengthZero,
        CanNotReadFile,
        Exception
    }

    public class ProgressEventArgs : EventArgs
    {
        public int Percent { get; private set; }

        public ProgressEventArgs(int percent)
        {
            Percent = percent;
        }
    }

    public interface IQuantizer
    {
        event EventHandler<ProgressEventArgs> OnProgressChangedEvent;
        bool IsActive { get; }
        bool IsCanceled { get; }
        void Cancel();
        void ResetState();
    }

    /// <summary>
    /// Maps each pixel to the nearest colour of <see cref="ColorTable"/> and spreads the error
    /// to the neighbours by the weights of the matrix (rows from the current one down, columns -2..+2).
    /// The result is an 8bpp indexed bitmap whose palette is the colour table.
    /// </summary>
    public abstract class ErrorDiffusionColorDithering : IQuantizer
    {
        /// <summary>
        /// Each row must hold five weights, for columns x-2 to x+2; row 0 is the current pixel row.
        /// </summary>
        private readonly int[][] matrix;
        private readonly int divisor;
        /// <summary>
        /// Maps a packed RGB value to a table index; it is cleared whenever the table changes,
        /// since the indexes refer to that table.
        /// </summary>
        private readonly Dictionary<int, byte> cache = new Dictionary<int, byte>();
        /// <summary>
        /// Empty until ColorTable is set; Apply needs a table, or colorTable[index] has no entry to
        /// read.
        /// </summary>
        private Color[] colorTable = new Color[0];

        public event EventHandler<ProgressEventArgs> OnProgressChangedEvent;

        protected ErrorDiffusionColorDithering(int[][] matrix, int divisor)
        {
            this.matrix = matrix;
            this.divisor = divisor;
        }

        public bool IsActive { get; private set; }
        public bool IsCanceled { get; private set; }

        public Color[] ColorTable
        {
            get { return colorTable; }
            set
            {
                // Indexes are stored as bytes and the 8bpp palette has 256 entries, hence the
                // upper bound.
                if (value == null || value.Length < 2 || value.Length > 256)
                    throw new ArgumentException("The color table must hold 2 to 256 colors.");
                colorTable = value;
                cache.Clear();
            }
        }

        public void Cancel()
        {
            // A call while idle is ignored; once set, the flag stays until ResetState.
            if (IsActive)
                IsCanceled = true;
        }

        public void ResetState()
        {
            IsActive = false;
            IsCanceled = false;
        }

        /// <summary>
        /// Fills the cache with the palette colours ahead of time; call it after setting
        /// ColorTable, whose setter clears the cache.
        /// </summary>
        public void AddColorPaletteToCache(List<Color> colorPalette)
        {
            foreach (var color in colorPalette)
                GetColorIndex(color.R, color.G, color.B);
        }

        public Bitmap Apply(Bitmap image)
        {
            IsActive = true;
            int width = image.Width, height = image.Height;
            var rgb = ReadRgb(image);
            var indexes = new byte[width * height];

            // Cancellation is checked once for each row, so a row that has started always
            // finishes.
            for (var y = 0; y < height && !IsCanceled; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    // Three ints per pixel: for width 10, x 3 and y 2 the red value sits at
                    // (2*10+3)*3 = 69.
                    var p = (y * width + x) * 3;
                    // Diffused error can push values outside 0..255, so they are clamped before
                    // matching; the error passed on is taken from the clamped value.
                    int r = Clamp(rgb[p]), g = Clamp(rgb[p + 1]), b = Clamp(rgb[p + 2]);
                    var index = GetColorIndex(r, g, b);
                    indexes[y * width + x] = index;
                    var found = colorTable[index];
                    Diffuse(rgb, width, height, x, y, r - found.R, g - found.G, b - found.B);
                }
                // For height 480, finishing row y 239 reports 240*100/480 = 50 percent.
                FireProgress((y + 1) * 100 / height);
            }
            // A canceled run returns null; IsActive stays true until ResetState.
            return IsCanceled ? null : CreateIndexedBitmap(indexes, width, height);
        }

        private void Diffuse(int[] rgb, int width, int height, int x, int y, int errorR, int errorG, int errorB)
        {
            // An empty matrix, as ColorImageQuantizer uses, turns the run into plain
            // nearest-colour mapping.
            if (matrix.Length == 0 || (errorR == 0 && errorG == 0 && errorB == 0))
                return;
            for (var row = 0; row < matrix.Length; row++)
            {
                var ny = y + row;
                if (ny >= height)
                    break;
                for (var column = 0; column < 5; column++)
                {
                    var weight = matrix[row][column];
                    var nx = x + column - 2;
                    // On the current row only pixels to the right of x get error, because the
                    // pixels to its left are already mapped.
                    if (weight == 0 || nx < 0 || nx >= width || (row == 0 && nx <= x))
                        continue;
                    var p = (ny * width + nx) * 3;
                    // Integer division truncates: an error of 10 with weight 7 over 16 adds 70/16
                    // = 4.
                    rgb[p] += errorR * weight / divisor;
                    rgb[p + 1] += errorG * weight / divisor;
                    rgb[p + 2] += errorB * weight / divisor;
                }
            }
        }

        private byte GetColorIndex(int r, int g, int b)
        {
            // Clamped channels fit in 8 bits each, so every colour gets its own key, e.g. (1, 2,
            // 3) gives 0x010203.
            var key = (r << 16) | (g << 8) | b;
            byte index;
            if (cache.TryGetValue(key, out index))
                return index;

            var minDistance = int.MaxValue;
            for (var i = 0; i < colorTable.Length; i++)
            {
                int dr = r - colorTable[i].R, dg = g - colorTable[i].G, db = b - colorTable[i].B;
                var distance = dr * dr + dg * dg + db * db;
                // Strict less-than keeps the lower index when two table colours are equally near.
                if (distance < minDistance)
                {
                    minDistance = distance;
                    index = (byte)i;
                }
            }
            cache[key] = index;
            return index;
        }

        private void FireProgress(int percent)
        {
            var handler = OnProgressChangedEvent;
            if (handler != null)
                handler(this, new ProgressEventArgs(percent));
        }

        private static int Clamp(int value)
        {
            return value < 0 ? 0 : value > 255 ? 255 : value;
        }

        private static int[] ReadRgb(Bitmap image)
        {
            int width = image.Width, height = image.Height;
            // Drawing onto a 32bpp ARGB copy brings any source format, indexed ones too, into one
            // layout; the alpha channel is dropped below.
            using (var argb = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            {
                using (var graphics = Graphics.FromImage(argb))
                    graphics.DrawImage(image, 0, 0, width, height);
                var data = argb.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                var pixels = new int[width * height];
                for (var y = 0; y < height; y++)
                    Marshal.Copy(data.Scan0 + y * data.Stride, pixels, y * width, width);
                argb.UnlockBits(data);

                var rgb = new int[width * height * 3];
                for (var i = 0; i < pixels.Length; i++)
                {
                    // Format32bppArgb pixels read as ints are 0xAARRGGBB, so shifts of 16, 8 and 0
                    // give red, green and blue.
                    rgb[i * 3] = (pixels[i] >> 16) & 0xFF;
                    rgb[i * 3 + 1] = (pixels[i] >> 8) & 0xFF;
                    rgb[i * 3 + 2] = pixels[i] & 0xFF;
                }
                return rgb;
            }
        }

        private Bitmap CreateIndexedBitmap(byte[] indexes, int width, int height)
        {
            var result = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
            var palette = result.Palette;
            // An 8bpp bitmap has 256 palette entries; entries past the colour table are filled
            // with black.
            for (var i = 0; i < palette.Entries.Length; i++)
                palette.Entries[i] = i < colorTable.Length ? colorTable[i] : Color.Black;
            // Palette returns a copy, so the edits take effect only once the copy is assigned
            // back.
            result.Palette = palette;

            var data = result.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
            // 8bpp rows are padded to the stride, so each row of indexes is copied to its own
            // Stride offset.
            for (var y = 0; y < height; y++)
                Marshal.Copy(indexes, y * width, data.Scan0 + y * data.Stride, width);
            result.UnlockBits(data);
            return result;
        }
    }

    public class FloydSteinbergColorDithering : ErrorDiffusionColorDithering
    {
        /// <summary>
        /// Weight 7 to the right, then 3, 5 and 1 on the row below; they add up to 16, the divisor,
        /// so the whole error is passed on.
        /// </summary>
        public FloydSteinbergColorDithering()
            : base(new[] { new[] { 0, 0, 0, 7, 0 }, new[] { 0, 3, 5, 1, 0 } }, 16)
        {
        }
    }

    public class JarvisJudiceNinkeColorDithering : ErrorDiffusionColorDithering
    {
        /// <summary>
        /// Twelve weights over three rows that add up to 48, the divisor.
        /// </summary>
        public JarvisJudiceNinkeColorDithering()
            : base(new[] { new[] { 0, 0, 0, 7, 5 }, new[] { 3, 5, 7, 5, 3 }, new[] { 1, 3, 5, 3, 1 } }, 48)
        {
        }
    }

    public class StuckiColorDithering : ErrorDiffusionColorDithering
    {
        /// <summary>
        /// Twelve weights over three rows that add up to 42, the divisor.
        /// </summary>
        public StuckiColorDithering()
            : base(new[] { new[] { 0, 0, 0, 8, 4 }, new[] { 2, 4, 8, 4, 2 }, new[] { 1, 2, 4, 2, 1 } }, 42)
        {
        }
    }

    /// <summary>
    /// Reduces an image to a given palette by the nearest colour, without dithering.
    /// </summary>
    public class ColorImageQuantizer : ErrorDiffusionColorDithering
    {
        public ColorImageQuantizer(MedianCutQuantizer quantizer)
            : base(new int[0][], 1)
        {
            Quantizer = quantizer;
        }

        /// <summary>Builds a palette where none is given.</summary>
        public MedianCutQuantizer Quantizer { get; private set; }

        public Bitmap ReduceColors(Bitmap image, Color[] palette)
        {
            // Without a palette, median cut builds up to 256 colours; a one-pixel image gives a
            // one-colour table, which the ColorTable setter rejects.
            ColorTable = palette ?? Quantizer.CalculatePalette(image, 256);
            return Apply(image);
        }
    }

    /// <summary>
    /// Median cut: splits the colour cube of the image's pixels at the median of its widest channel
    /// until there are as many boxes as colours asked for; each box gives its mean colour.
    /// </summary>
    public class MedianCutQuantizer
    {
        public Color[] CalculatePalette(Bitmap image, int colorCount)
        {
            var colors = new List<int>();
            for (var y = 0; y < image.Height; y++)
                for (var x = 0; x < image.Width; x++)
                    colors.Add(image.GetPixel(x, y).ToArgb() & 0xFFFFFF);

            var boxes = new List<List<int>> { colors };
            // Stops at colorCount boxes, or when no box has two entries left to split.
            while (boxes.Count < colorCount)
            {
                // The first splittable box is taken, not the biggest, and its halves go to the
                // end: for 4 colours from 10 pixels the boxes go 10, then 5+5, then 5+2+3, then
                // 2+3+2+3.
                var box = boxes.Find(b => b.Count > 1);
                if (box == null)
                    break;
                var shift = WidestChannelShift(box);
                box.Sort((a, b) => ((a >> shift) & 0xFF).CompareTo((b >> shift) & 0xFF));
                boxes.Remove(box);
                boxes.Add(box.GetRange(0, box.Count / 2));
                boxes.Add(box.GetRange(box.Count / 2, box.Count - box.Count / 2));
            }
            return boxes.ConvertAll(Mean).ToArray();
        }

        private static int WidestChannelShift(List<int> box)
        {
            // bestRange starts at -1, so red is always taken first; ties keep the earlier channel,
            // red before green before blue.
            int bestShift = 0, bestRange = -1;
            foreach (var shift in new[] { 16, 8, 0 })
            {
                int min = 255, max = 0;
                foreach (var c in box)
                {
                    var v = (c >> shift) & 0xFF;
                    min = Math.Min(min, v);
                    max = Math.Max(max, v);
                }
                if (max - min > bestRange)
                {
                    bestRange = max - min;
                    bestShift = shift;
                }
            }
            return bestShift;
        }

        private static Color Mean(List<int> box)
        {
            long r = 0, g = 0, b = 0;
            foreach (var c in box)
            {
                r += (c >> 16) & 0xFF;
                g += (c >> 8) & 0xFF;
                b += c & 0xFF;
            }
            // Channel means are truncated; a box is never empty, because only boxes of two or more
            // entries are split.
            return Color.FromArgb((int)(r / box.Count), (int)(g / box.Count), (int)(b / box.Count));
        }
    }
}
