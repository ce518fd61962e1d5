/*
 * Tests image loading and colour reduction to recorder palettes. TargetImageLoader.LoadImage
 * reports its outcome through events, so each such test waits up to 30 s on a ManualResetEvent.
 * The error handler sets the event as well, so a failure ends the wait at once and shows up as a
 * null result. Other tests call the dithering, the quantizer and CopyTo8DppIndexedBitmap directly
 * on solid-colour bitmaps made by Filled. Every 8-bit result is read back as palette indexes by
 * Indexes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using ImageQuantizer;
using Xunit;

namespace Fdm.Tests.ImageQuantizer
{
    public class QuantizerTests
    {
        /// <summary>
        /// Index 0 is black and index 1 is white; the tests count index 1 as white.
        /// </summary>
        private static readonly List<Color> BlackAndWhite = new List<Color> { Color.Black, Color.White };

        private static Bitmap Filled(Color color, int width, int height)
        {
            // 24 bpp, so the filled colour has no transparency.
            var bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            using (var graphics = Graphics.FromImage(bitmap))
            using (var brush = new SolidBrush(color))
                graphics.FillRectangle(brush, 0, 0, width, height);
            return bitmap;
        }

        /// <summary>
        /// Asserts the 8-bit indexed format first, then copies Width bytes from each Stride-long
        /// row into a packed Width × Height array.
        /// </summary>
        private static byte[] Indexes(Bitmap image)
        {
            Assert.Equal(PixelFormat.Format8bppIndexed, image.PixelFormat);
            var data = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);
            var indexes = new byte[image.Width * image.Height];
            for (var y = 0; y < image.Height; y++)
                Marshal.Copy(data.Scan0 + y * data.Stride, indexes, y * image.Width, image.Width);
            image.UnlockBits(data);
            return indexes;
        }

        [Fact]
        public void LoadImageScalesAndReducesAFileToThePaletteAs8bppIndexed()
        {
            var path = Path.Combine(Path.GetTempPath(), "quantizer-" + Guid.NewGuid().ToString("N") + ".png");
            using (var source = new Bitmap(200, 100, PixelFormat.Format24bppRgb))
            {
                for (var x = 0; x < 200; x++)
                    for (var y = 0; y < 100; y++)
                        source.SetPixel(x, y, Color.FromArgb(x, y * 2, 255 - x));
                source.Save(path, ImageFormat.Png);
            }
            // the recorders' palettes are made of plain ARGB colours (Color.Equals tells them from named ones)
            var palette = new[] { Color.Black, Color.White, Color.Red, Color.Blue, Color.Lime }.Select(c => Color.FromArgb(c.ToArgb())).ToList();
            var loader = new TargetImageLoader();
            Bitmap result = null;
            var finished = new ManualResetEvent(false);
            loader.OnImageLoadFinishedEvent += (s, e) => { result = e.Image; finished.Set(); };
            loader.OnErrorEventOccurred += (s, e) => finished.Set();

            // The 200 × 100 image has to fit within 100 × 100; halving both sides gives the 100 ×
            // 50 checked below.
            loader.LoadImage(path, ColorReductionAlgorithmKeys.FloydSteinberg, palette, 100, 100, PixelReductionKeys.EightDpp, true);

            Assert.True(finished.WaitOne(TimeSpan.FromSeconds(30)));
            Assert.NotNull(result);
            Assert.Equal(new Size(100, 50), result.Size);
            Assert.Equal(palette.Select(c => c.ToArgb()), result.Palette.Entries.Take(palette.Count).Select(c => c.ToArgb()));
            // Every index below 5 means only the given palette's colours were used.
            Assert.All(Indexes(result), index => Assert.True(index < palette.Count));
            Assert.True(loader.IsImageAlreadyConverted(result, palette, PixelFormat.Format8bppIndexed));
            // The same bitmap no longer counts as converted against a palette missing its last
            // colour.
            Assert.False(loader.IsImageAlreadyConverted(result, palette.Take(4).ToList(), PixelFormat.Format8bppIndexed));
        }

        [Fact]
        public void LoadImageOfAnEmptyFileReportsItsLengthAsTheError()
        {
            // GetTempFileName creates an empty file, so the loader meets a zero-length file.
            var path = Path.GetTempFileName();
            var loader = new TargetImageLoader();
            ErrorKeys? error = null;
            var finished = new ManualResetEvent(false);
            loader.OnErrorEventOccurred += (s, e) => { error = e.Key; finished.Set(); };

            loader.LoadImage(path, ColorReductionAlgorithmKeys.FloydSteinberg, BlackAndWhite, 10, 10, PixelReductionKeys.EightDpp, false);

            Assert.True(finished.WaitOne(TimeSpan.FromSeconds(30)));
            Assert.Equal(ErrorKeys.FileLengthZero, error);
        }

        [Fact]
        public void LoadImageWithoutReductionKeepsTheFilesSizeAndPixels()
        {
            var path = Path.Combine(Path.GetTempPath(), "quantizer-" + Guid.NewGuid().ToString("N") + ".png");
            using (var source = Filled(Color.Red, 30, 20))
            {
                source.SetPixel(29, 19, Color.Blue);
                source.Save(path, ImageFormat.Png);
            }
            var loader = new TargetImageLoader();
            Bitmap result = null;
            var finished = new ManualResetEvent(false);
            loader.OnImageLoadFinishedEvent += (s, e) => { result = e.Image; finished.Set(); };
            loader.OnErrorEventOccurred += (s, e) => finished.Set();

            // The overload without palette or bounds; the 30 × 20 size and both colours must come
            // through unchanged.
            loader.LoadImage(path, true);

            Assert.True(finished.WaitOne(TimeSpan.FromSeconds(30)));
            Assert.NotNull(result);
            Assert.Equal(new Size(30, 20), result.Size);
            Assert.Equal(Color.Red.ToArgb(), result.GetPixel(15, 10).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), result.GetPixel(29, 19).ToArgb());
        }

        [Fact]
        public void ErrorDiffusionSpreadsAMidGrayOverBlackAndWhite()
        {
            // Gray 128 of 255 lies about halfway between black and white.
            using (var gray = Filled(Color.FromArgb(128, 128, 128), 40, 40))
            {
                var dithering = new FloydSteinbergColorDithering { ColorTable = BlackAndWhite.ToArray() };
                var white = Indexes(dithering.Apply(gray)).Count(i => i == 1);

                // Error diffusion should turn roughly half the pixels white: between 640 and 960
                // of the 1600.
                Assert.InRange(white, 40 * 40 * 4 / 10, 40 * 40 * 6 / 10);
            }
        }

        [Fact]
        public void ReductionWithoutDitheringTakesTheNearestColour()
        {
            using (var orange = Filled(Color.FromArgb(250, 120, 10), 8, 8))
            {
                var quantizer = new ColorImageQuantizer(new MedianCutQuantizer());
                // Orange (250, 120, 10) has a squared RGB distance of 14525 to red, 18350 to
                // yellow and 136925 to blue, so every pixel takes red at index 1.
                var result = quantizer.ReduceColors(orange, new[] { Color.Blue, Color.Red, Color.Yellow });

                Assert.All(Indexes(result), index => Assert.Equal(1, index));
            }
        }

        [Fact]
        public void CopyTo8DppIndexedBitmapWithRgbEuclideanUsesThePalette()
        {
            using (var red = Filled(Color.Red, 16, 16))
            {
                var palette = new List<Color> { Color.Black, Color.White, Color.Red };
                // Pure red matches the palette's third entry exactly, so every index is 2.
                var result = new TargetImageLoader().CopyTo8DppIndexedBitmap(red, palette, ColorReductionAlgorithmKeys.RgbEuclidean);

                Assert.All(Indexes(result), index => Assert.Equal(2, index));
            }
        }

        [Fact]
        public void CopyTo8DppIndexedBitmapWithoutDitheringTakesTheNearestColour()
        {
            using (var orange = Filled(Color.FromArgb(250, 120, 10), 8, 8))
            {
                var result = new TargetImageLoader().CopyTo8DppIndexedBitmap(orange, new List<Color> { Color.Blue, Color.Red, Color.Yellow }, ColorReductionAlgorithmKeys.WithoutDithering);

                Assert.All(Indexes(result), index => Assert.Equal(1, index));
            }
        }
    }
}
