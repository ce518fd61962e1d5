/*
 * Loads an image file on a separate thread, optionally scales it to fit a box, and reduces its
 * colors to a given palette with one of several quantizers. It then copies the pixels into a
 * bitmap of the requested pixel format and size, and reports the outcome through events. The load
 * methods store their arguments in properties and start a worker thread running
 * LoadAndManipulateImage, which reads those properties back; LoadImage waits for the worker, while
 * BeginLoadImage returns at once. Results and errors are raised asynchronously to each subscriber,
 * and after every load the quantizers are reset and a cancel flag is recorded. Public helpers also
 * check formats and convert bitmaps directly, without files or events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;

namespace ImageQuantizer
{
    public class TargetImageLoader
    {
        /// <summary>
        /// Raised with a key, plus the exception text when the cause is an exception. Handlers run
        /// on thread-pool threads through BeginInvokeEach, not on the caller's thread.
        /// </summary>
        public event EventHandler<ErrorOccurredEventArgs> OnErrorEventOccurred;
        /// <summary>
        /// Raised once per successful load with the file path and the finished bitmap, also
        /// asynchronously, so a handler may run after LoadImage has already returned.
        /// </summary>
        public event EventHandler<ImageLoadFinishedEvent> OnImageLoadFinishedEvent;
        /// <summary>
        /// Keeps no handler list of its own: adding or removing a handler passes it on to the
        /// progress event of each of the four quantizers, so progress from whichever algorithm runs
        /// reaches the subscriber.
        /// </summary>
        public event EventHandler<ProgressEventArgs> OnProgressChangedEvent
        {
            add { ditherings.Values.ToList().ForEach(d => d.OnProgressChangedEvent += value); }
            remove { ditherings.Values.ToList().ForEach(d => d.OnProgressChangedEvent -= value); }
        }

        /// <summary>
        /// One quantizer instance per algorithm key, created once and reused by every load and
        /// conversion. The helper methods cast each entry back to its concrete type, so the
        /// key-to-type pairing set up in the constructor must stay as it is.
        /// </summary>
        private readonly Dictionary<ColorReductionAlgorithmKeys, IQuantizer> ditherings;

        public TargetImageLoader()
        {
            ditherings = new Dictionary<ColorReductionAlgorithmKeys, IQuantizer>
                             {
                                 {ColorReductionAlgorithmKeys.WithoutDithering, new ColorImageQuantizer(new MedianCutQuantizer())},
                                 {ColorReductionAlgorithmKeys.FloydSteinberg, new FloydSteinbergColorDithering()},
                                 {ColorReductionAlgorithmKeys.Jarvis, new JarvisJudiceNinkeColorDithering()},
                                 {ColorReductionAlgorithmKeys.Stucki, new StuckiColorDithering()}
                             };
        }

        private void FireOnErrorEventOccurred(ErrorKeys key)
        {
            // Passes an empty string rather than null, so handlers get a non-null Text for every
            // error raised through this overload.
            FireOnErrorEventOccurred(key, string.Empty);
        }

        private void FireOnErrorEventOccurred(ErrorKeys key, string text)
        {
            BeginInvokeEach(OnErrorEventOccurred, new ErrorOccurredEventArgs(key, text));
        }

        private void FireOnImageLoadFinishedEvent(string filePath, Bitmap image)
        {
            BeginInvokeEach(OnImageLoadFinishedEvent, new ImageLoadFinishedEvent(filePath, image));
        }

        // BeginInvoke takes a delegate with one target only, so each handler is started on its own.
        private static void BeginInvokeEach<T>(EventHandler<T> handlers, T args) where T : EventArgs
        {
            if (handlers != null)
                foreach (EventHandler<T> handler in handlers.GetInvocationList())
                    handler.BeginInvoke(null, args, null, null);
        }

        /// <summary>
        /// Worker-thread body that reads its inputs from the properties set by LoadImage or
        /// BeginLoadImage, so these must not change until it finishes. Each failure path raises one
        /// error event and returns, and success raises one finished event.
        /// </summary>
        private void LoadAndManipulateImage()
        {

            try
            {
                // An empty path is reported as FileNotFound. A path to a missing file instead
                // makes FileInfo.Length throw, which the catch below reports under
                // ErrorKeys.Exception with the exception text.
                if (string.IsNullOrEmpty(FilePath))
                {
                    FireOnErrorEventOccurred(ErrorKeys.FileNotFound);
                    return;
                }

                var fileInfo = new FileInfo(FilePath);
                if (fileInfo.Length == 0)
                {
                    FireOnErrorEventOccurred(ErrorKeys.FileLengthZero);
                    return;
                }

                using (var fileStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
                {
                    if (!fileStream.CanRead)
                    {
                        FireOnErrorEventOccurred(ErrorKeys.CanNotReadFile);
                        return;
                    }

                    if (fileStream.Length == 0)
                    {
                        FireOnErrorEventOccurred(ErrorKeys.FileLengthZero);
                        return;
                    }

                    // The source image is disposed when this block ends. The finished bitmap
                    // survives because CopyToPixelFormatedAndSizedBitmap writes into a new bitmap,
                    // even when no reduction ran and ChangetColorPalette handed back the source
                    // itself.
                    using (var originalImage = Image.FromStream(fileStream))
                    if (UseAutoScaling && MaxWidth > 0 && MaxHeight > 0)
                    {
                        // Reached only when scaling is on and both limits are positive.
                        // LoadImage(filePath, useAutoScaling) passes -1 for both, so that overload
                        // never scales, even with useAutoScaling set.
                        using (var scaledImage = ScaleImage(originalImage, MaxWidth, MaxHeight))
                        {
                            var changedColorPalette = ChangetColorPalette(scaledImage, ColorPalette,
                                                                          ReduceAlgorithm);
                            // The scaled image already fits inside the limits, so the width and
                            // height clamp in the copy keeps the scaled size.
                            var finishedImage = CopyToPixelFormatedAndSizedBitmap(changedColorPalette, MaxWidth,
                                                                                  MaxHeight, PixelReduction);

                            FireOnImageLoadFinishedEvent(FilePath, finishedImage);
                        }
                    }
                    else
                    {
                        var changedColorPalette = ChangetColorPalette(originalImage, ColorPalette, ReduceAlgorithm);
                        // Without scaling, an image larger than MaxWidth or MaxHeight is cropped
                        // to its top-left part by the copy, not shrunk.
                        var finishedImage = CopyToPixelFormatedAndSizedBitmap(changedColorPalette, MaxWidth,
                                                                              MaxHeight, PixelReduction);

                        FireOnImageLoadFinishedEvent(FilePath, finishedImage);
                    }
                }
            }
            catch (Exception ex)
            {
                FireOnErrorEventOccurred(ErrorKeys.Exception, ex.ToString());
            }
            finally
            {
                // Runs after every attempt, including early returns and exceptions, so the
                // quantizers are reset before the next load.
                ResetActiveState();
            }
        }

        /// <summary>
        /// Fits the image inside maxWidth by maxHeight while keeping its aspect ratio, by using the
        /// smaller of the two scale factors. Example: 400x200 into 100x100 gives ratios 0.25 and
        /// 0.5, so 0.25 and a 100x50 result. A 50x50 image in the same box is enlarged to 100x100.
        /// Sizes are truncated toward zero.
        /// </summary>
        private Image ScaleImage(Image image, int maxWidth, int maxHeight)
        {
            var ratioX = (double)maxWidth/image.Width;
            var ratioY = (double)maxHeight/image.Height;
            var ratio = Math.Min(ratioX, ratioY);

            var newWidth = (int)(image.Width * ratio);
            var newHeight = (int)(image.Height * ratio);

            var newImage = new Bitmap(newWidth, newHeight);
            Graphics.FromImage(newImage).DrawImage(image, 0, 0, newWidth, newHeight);

            return newImage;
        }

        private bool IsPixelFormatSupported(Image image)
        {
            return PixelReduction != PixelReductionKeys.None || image.PixelFormat != PixelFormat.Format8bppIndexed;
        }

        /// <summary>
        /// Picks the reduction by key. Any other key, such as None, returns the image unchanged.
        /// The listed branches cast the image to Bitmap, so a non-Bitmap image throws
        /// InvalidCastException, which the catch in LoadAndManipulateImage reports.
        /// </summary>
        private Bitmap ChangetColorPalette(Image image, List<Color> colorPalette, ColorReductionAlgorithmKeys key)
        {
            switch (key)
            {
                case ColorReductionAlgorithmKeys.WithoutDithering:
                    return NoDitheringReduction((Bitmap)image, colorPalette);
                case ColorReductionAlgorithmKeys.FloydSteinberg:
                    return FloydSteinbergDithering((Bitmap)image, colorPalette);
                case ColorReductionAlgorithmKeys.Jarvis:
                    return JarvisDithering((Bitmap)image, colorPalette);
                case ColorReductionAlgorithmKeys.Stucki:
                    return StuckiDithering((Bitmap)image, colorPalette);
                default:
                    return NoReduction(image);
            }
        }

        /// <summary>
        /// For each quantizer, records a cancel if it was both active and canceled, then resets its
        /// state. The only assignment sets isCanceled to true, so once a load is canceled,
        /// IsCanceled stays true for this loader.
        /// </summary>
        private void ResetActiveState()
        {
            foreach (var ditherKey in ditherings)
            {
                if (ditherKey.Value.IsActive && ditherKey.Value.IsCanceled)
                    isCanceled = true;

                ditherKey.Value.ResetState();
            }
        }

        private Bitmap NoReduction(Image image)
        {
            return (Bitmap) image;
        }

        private bool isCanceled;
        public bool IsCanceled { get { return isCanceled; } }

        /// <summary>
        /// The three dithering helpers set the shared instance's ColorTable from the palette before
        /// Apply. NoDitheringReduction instead passes the palette to ReduceColors as an argument.
        /// </summary>
        private Bitmap StuckiDithering(Bitmap image, List<Color> colorPalette)
        {
            var ditherReduction = (StuckiColorDithering) ditherings[ColorReductionAlgorithmKeys.Stucki];
            ditherReduction.ColorTable = colorPalette.ToArray();
            return ditherReduction.Apply(image);
        }

        private Bitmap JarvisDithering(Bitmap image, List<Color> colorPalette)
        {
            var ditherReduction = (JarvisJudiceNinkeColorDithering)ditherings[ColorReductionAlgorithmKeys.Jarvis];
            ditherReduction.ColorTable = colorPalette.ToArray();
            return ditherReduction.Apply(image);
        }

        private Bitmap FloydSteinbergDithering(Bitmap image, List<Color> colorPalette)
        {
            var ditherReduction = (FloydSteinbergColorDithering)ditherings[ColorReductionAlgorithmKeys.FloydSteinberg];
            ditherReduction.ColorTable = colorPalette.ToArray();
            return ditherReduction.Apply(image);
        }

        private Bitmap NoDitheringReduction(Bitmap image, List<Color> colorPalette)
        {
            var ditherReduction = (ColorImageQuantizer)ditherings[ColorReductionAlgorithmKeys.WithoutDithering];
            return ditherReduction.ReduceColors(image, colorPalette.ToArray());
        }

        /// <summary>
        /// Copies raw bytes from the top-left width-by-height region of source into a new bitmap of
        /// the target format. Width and height are the source size clamped to the limits, with a
        /// negative limit meaning no limit: a source 120 wide gives 100 with maxWidth 100 and 120
        /// with -1.
        /// </summary>
        unsafe private static Bitmap CopyToPixelFormatedAndSizedBitmap(Bitmap source, int maxWidth, int maxHeight, PixelReductionKeys pixelReductionFormat)
        {
            if (source == null)
                return null;

            var width = maxWidth < 0 || source.Width < maxWidth ? source.Width : maxWidth;
            var height = maxHeight < 0 || source.Height < maxHeight ? source.Height : maxHeight;

            var originalData = source.LockBits(new Rectangle(0, 0, width, height),
                                        ImageLockMode.ReadOnly,
                                        source.PixelFormat);

            var originalPointer = (byte*)originalData.Scan0.ToPointer();

            // Only EightDpp changes the format; any other key keeps the source format.
            var changedFormat = source.PixelFormat;
            switch (pixelReductionFormat)
            {
                case PixelReductionKeys.EightDpp:
                    changedFormat = PixelFormat.Format8bppIndexed;
                    break;
            }

            var target = new Bitmap(width, height, changedFormat);
            // The source palette is copied only when it has entries, so a non-indexed source
            // leaves the target with its default palette.
            if (source.Palette.Entries.Length > 0)
                target.Palette = source.Palette;

            var imageData = target.LockBits(new Rectangle(0, 0, width, height),
                                  ImageLockMode.ReadWrite,
                                  target.PixelFormat);
            var pixelPointer = (byte*)imageData.Scan0.ToPointer();

            // Each row copies the bytes needed for the narrower of the two formats, rounded up to
            // whole bytes. Example: a 32bpp source to an 8bpp target at width 100 gives
            // min(32,8)*100 = 800 bits, and (800+7)/8 = 100 bytes. So the first 100 bytes of each
            // source row are copied as they are, with no per-pixel conversion.
            var rowBytes = (Math.Min(Image.GetPixelFormatSize(source.PixelFormat), Image.GetPixelFormatSize(changedFormat)) * width + 7) / 8;

            for (var h = 0; h < height; h++)
            {
                for (var i = 0; i < rowBytes; i++)
                {
                    *pixelPointer = *originalPointer;
                    originalPointer++;
                    pixelPointer++;
                }

                // Skips the rest of each row, including stride padding, so both pointers start the
                // next row at its first byte; the two strides may differ.
                originalPointer += originalData.Stride - rowBytes;
                pixelPointer += imageData.Stride - rowBytes;
            }

            source.UnlockBits(originalData);
            target.UnlockBits(imageData);

            return target;
        }

        #region Manipulate Image
        
        /// <summary>
        /// Rejects null, and indexed images whose palette has fewer than 2 or more than 256
        /// entries. Otherwise it accepts only 24bpp RGB and the three 32bpp RGB formats.
        /// </summary>
        public bool IsImagePixelFormatSupported(Bitmap image)
        {
            if (image == null)
                return false;

            var currentColorPalette = image.Palette;
            if ((image.PixelFormat & PixelFormat.Indexed) != 0 && (currentColorPalette.Entries.Length < 2 || currentColorPalette.Entries.Length > 256))
                return false;
                
            return image.PixelFormat == PixelFormat.Format24bppRgb ||
                   image.PixelFormat == PixelFormat.Format32bppRgb ||
                   image.PixelFormat == PixelFormat.Format32bppArgb ||
                   image.PixelFormat == PixelFormat.Format32bppPArgb;
        }

        /// <summary>
        /// True only when the image has the given pixel format and every entry of its palette
        /// occurs in colorpalette. Entries are compared with Color.Equals, so a named color does
        /// not match the same ARGB value made with FromArgb. An image in the right format with an
        /// empty palette counts as converted. Null or empty inputs, or an Undefined format, give
        /// false.
        /// </summary>
        public bool IsImageAlreadyConverted(Bitmap image, List<Color> colorpalette, PixelFormat supportedFormat)
        {
            if (image == null || colorpalette == null || colorpalette.Count <= 0 || supportedFormat == PixelFormat.Undefined)
                return false;

            if (image.PixelFormat == supportedFormat && image.Palette.Entries.Length >= 0)
            {
                for (var i = 0; i < image.Palette.Entries.Length; i++)
                {
                    if (!colorpalette.Exists(c => c.Equals(image.Palette.Entries[i])))
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Converts a bitmap directly, without files, threads or events. Unlike the load path, the
        /// dithering branches also add the palette to the quantizer's cache. Null inputs, None and
        /// any other unlisted key return null.
        /// </summary>
        public Bitmap CopyTo8DppIndexedBitmap(Bitmap bitmap, List<Color> colorPalette, ColorReductionAlgorithmKeys algorithmKeys)
        {
            if (bitmap == null || colorPalette == null)
                return null;

            switch (algorithmKeys)
            {
                case ColorReductionAlgorithmKeys.WithoutDithering:
                    return NoDitheringReduction(bitmap, colorPalette);
                case ColorReductionAlgorithmKeys.FloydSteinberg:
                    return CopyTo8dppIndexedWithSteinberg(bitmap, colorPalette, algorithmKeys);
                case ColorReductionAlgorithmKeys.Jarvis:
                    return CopyTo8dppIndexedWithJarvis(bitmap, colorPalette, algorithmKeys);
                case ColorReductionAlgorithmKeys.Stucki:
                    return CopyTo8dppIndexedWithStucki(bitmap, colorPalette, algorithmKeys);
            }

            return null;
        }

        private Bitmap CopyTo8dppIndexedWithSteinberg(Bitmap bitmap, List<Color> colorPalette, ColorReductionAlgorithmKeys algorithmKeys)
        {
            var ditherReduction = (FloydSteinbergColorDithering)ditherings[algorithmKeys];
            ditherReduction.ColorTable = colorPalette.ToArray();
            ditherReduction.AddColorPaletteToCache(colorPalette);
            return ditherReduction.Apply(bitmap);
        }

        private Bitmap CopyTo8dppIndexedWithJarvis(Bitmap bitmap, List<Color> colorPalette, ColorReductionAlgorithmKeys algorithmKeys)
        {
            var ditherReduction = (JarvisJudiceNinkeColorDithering)ditherings[algorithmKeys];
            ditherReduction.ColorTable = colorPalette.ToArray();
            ditherReduction.AddColorPaletteToCache(colorPalette);
            return ditherReduction.Apply(bitmap);
        }

        private Bitmap CopyTo8dppIndexedWithStucki(Bitmap bitmap, List<Color> colorPalette, ColorReductionAlgorithmKeys algorithmKeys)
        {
            var ditherReduction = (StuckiColorDithering)ditherings[algorithmKeys];
            ditherReduction.ColorTable = colorPalette.ToArray();
            ditherReduction.AddColorPaletteToCache(colorPalette);
            return ditherReduction.Apply(bitmap);
        }

        #endregion
        #region Attributes

        /// <summary>
        /// These hold the arguments of the latest load call and are what the worker thread reads;
        /// only the load methods set them.
        /// </summary>
        public ColorReductionAlgorithmKeys ReduceAlgorithm { get; private set; }
        public List<Color> ColorPalette { get; private set; }
        public string FilePath { get; private set; }
        public int MaxHeight { get; private set; }
        public int MaxWidth { get; private set; }
        public bool UseAutoScaling { get; private set; }
        public PixelReductionKeys PixelReduction { get; private set; }

        #endregion
        #region Load Image

        /// <summary>
        /// Convenience overload that fixes the algorithm to WithoutDithering.
        /// </summary>
        public void LoadImageWithoutDithering(string filePath, List<Color> colorPalette, int maxWidth, int maxHeight, PixelReductionKeys pixelReduction, bool useAutoScaling)
        {
            LoadImage(filePath, ColorReductionAlgorithmKeys.WithoutDithering, colorPalette, maxWidth, maxHeight,
                      pixelReduction, useAutoScaling);
        }

        /// <summary>
        /// Loads with no color reduction, no pixel format change and both limits at -1, so the
        /// image keeps its full size and format.
        /// </summary>
        public void LoadImage(string filePath, bool useAutoScaling)
        {
            LoadImage(filePath, ColorReductionAlgorithmKeys.None, null, -1, -1, PixelReductionKeys.None, useAutoScaling);
        }

        /// <summary>
        /// Runs the load on a new thread and blocks until that thread ends, so the caller waits for
        /// the whole load. The finished or error event may still reach handlers later, because they
        /// are invoked asynchronously.
        /// </summary>
        public void LoadImage(string filePath, ColorReductionAlgorithmKeys key, List<Color> colorPalette, int maxWidth, int maxHeight, PixelReductionKeys pixelReduction, bool useAutoScaling)
        {
            FilePath = filePath;
            ReduceAlgorithm = key;
            ColorPalette = colorPalette;
            PixelReduction = pixelReduction;
            MaxHeight = maxHeight;
            MaxWidth = maxWidth;
            UseAutoScaling = useAutoScaling;

            var thread = new Thread(LoadAndManipulateImage);
            thread.Start();
            thread.Join();
        }

        /// <summary>
        /// Same as LoadImage but returns right after starting the thread, and completion is
        /// reported only through the events. The properties the worker reads must stay unchanged
        /// until then, so a new load should wait for the finished or error event.
        /// </summary>
        public void BeginLoadImage(string filePath, ColorReductionAlgorithmKeys key, List<Color> colorPalette, int maxWidth, int maxHeight, PixelReductionKeys pixelReduction, bool useAutoScaling)
        {
            FilePath = filePath;
            ReduceAlgorithm = key;
            ColorPalette = colorPalette;
            PixelReduction = pixelReduction;
            MaxHeight = maxHeight;
            MaxWidth = maxWidth;
            UseAutoScaling = useAutoScaling;

            var thread = new Thread(LoadAndManipulateImage);
            thread.Start();
        }

        #endregion
    }

    /// <summary>
    /// Carries the path of the loaded file and the finished bitmap to OnImageLoadFinishedEvent
    /// handlers.
    /// </summary>
    public class ImageLoadFinishedEvent : EventArgs
    {
        public Bitmap Image { get; private set; }
        public string FilePath { get; private set; }

        public ImageLoadFinishedEvent(string filePath, Bitmap bitmap) 
        {
            FilePath = filePath;
            Image = bitmap;
        }
    }

    public class ErrorOccurredEventArgs : EventArgs
    {
        public ErrorKeys Key { get; private set; }
        public string Text { get; private set; }

        /// <summary>
        /// Leaves Text null; the loader itself only uses the two-argument constructor.
        /// </summary>
        public ErrorOccurredEventArgs(ErrorKeys key)
        {
            Key = key;
        }

        public ErrorOccurredEventArgs(ErrorKeys key, string text)
        {
            Key = key;
            Text = text;
        }
    }
}
