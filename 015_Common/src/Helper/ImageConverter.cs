/*
 * Turns an image into Base64 text of its PNG bytes and back, with null standing for no image in
 * both directions.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.Helper
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;

    /// <summary>
    /// Converts an image to Base64 text (PNG) and back (stored in templates and option files).
    /// </summary>
    public class ImageConverter
    {
        public string ConvertImageToString(Image image)
        {
            if (image == null)
            {
                return null;
            }

            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        public Image ConvertStringToImage(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            using (var stream = new MemoryStream(Convert.FromBase64String(text)))
            {
                // Image.FromStream needs its stream for the life of the image, so the result is
                // copied into a new Bitmap that stays usable after the stream is disposed.
                return new Bitmap(Image.FromStream(stream));
            }
        }
    }
}
