// Stand-in for Infragistics Documents (Infragistics.Documents.Reports.Graphics): colours, brushes, pens, fonts and
// images of the report model, and the printing surface of a projected page. See README.
using System;
using System.Collections.Generic;

namespace Infragistics.Documents.Reports.Graphics
{
    /// <summary>An RGB colour.</summary>
    public struct Color
    {
        public Color(int red, int green, int blue)
        {
            Red = (byte)red;
            Green = (byte)green;
            Blue = (byte)blue;
        }

        public byte Red { get; private set; }
        public byte Green { get; private set; }
        public byte Blue { get; private set; }

        internal System.Drawing.Color ToNative()
        {
            return System.Drawing.Color.FromArgb(Red, Green, Blue);
        }
    }

    public static class Colors
    {
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Gray { get { return new Color(128, 128, 128); } }
        public static Color LightGray { get { return new Color(211, 211, 211); } }
        public static Color DarkGray { get { return new Color(169, 169, 169); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color Green { get { return new Color(0, 128, 0); } }
        public static Color Blue { get { return new Color(0, 0, 255); } }
    }

    public abstract class Brush
    {
        internal abstract Color Color { get; }
    }

    public class SolidColorBrush : Brush
    {
        private readonly Color m_color;

        public SolidColorBrush(Color color)
        {
            m_color = color;
        }

        internal override Color Color { get { return m_color; } }
    }

    public static class Brushes
    {
        public static Brush Black { get { return new SolidColorBrush(Colors.Black); } }
        public static Brush White { get { return new SolidColorBrush(Colors.White); } }
        public static Brush Gray { get { return new SolidColorBrush(Colors.Gray); } }
        public static Brush LightGray { get { return new SolidColorBrush(Colors.LightGray); } }
    }

    /// <summary>A line's colour and width (points).</summary>
    public class Pen
    {
        public Pen(Color color) : this(color, 1f) { }

        public Pen(Color color, float width)
        {
            Color = color;
            Width = width;
        }

        public Color Color { get; set; }
        public float Width { get; set; }
    }

    public static class Pens
    {
        public static Pen Black { get { return new Pen(Colors.Black); } }
        public static Pen Gray { get { return new Pen(Colors.Gray); } }
        public static Pen LightGray { get { return new Pen(Colors.LightGray); } }
    }

    [Flags]
    public enum FontStyle { Regular = 0, Bold = 1, Italic = 2, Underline = 4, Strikeout = 8 }

    /// <summary>A font: family name, size in points and style.</summary>
    public class Font
    {
        public Font(string name, float size) : this(name, size, FontStyle.Regular) { }

        public Font(string name, float size, FontStyle style)
        {
            Name = string.IsNullOrEmpty(name) ? "Arial" : name;
            Size = size;
            Style = style;
        }

        public string Name { get; private set; }
        public float Size { get; private set; }
        public FontStyle Style { get; private set; }

        /// <summary>The same font as a System.Drawing font.</summary>
        public System.Drawing.Font ToNative()
        {
            return new System.Drawing.Font(Name, Size, (System.Drawing.FontStyle)(int)Style, System.Drawing.GraphicsUnit.Point);
        }
    }

    /// <summary>How an image is stored in the document.</summary>
    public class ImagePreferences
    {
        /// <summary>
        /// The stub only stores these two settings and never reads them: every image is written
        /// into the PDF as PNG by ImageOp, so neither the JPEG quality nor the colour converter
        /// changes the output, whereas Infragistics applies them when it writes the image.
        /// </summary>
        public Utils.JPEGCompressor Compressor { get; set; }
        public Utils.ImageConverters Converter { get; set; }
    }

    /// <summary>A bitmap placed in a report.</summary>
    public class Image
    {
        public Image(System.Drawing.Image image)
        {
            Native = image;
        }

        internal System.Drawing.Image Native { get; private set; }
        public int Width { get { return Native.Width; } }
        public int Height { get { return Native.Height; } }
        public ImagePreferences Preferences { get; } = new ImagePreferences();
    }

    /// <summary>The surface a projected page draws on (a System.Drawing graphics, e.g. a printer page).</summary>
    public class Graphics
    {
        private readonly Stack<System.Drawing.Drawing2D.GraphicsState> m_states = new Stack<System.Drawing.Drawing2D.GraphicsState>();

        public Graphics(System.Drawing.Graphics graphics)
        {
            Native = graphics;
        }

        internal System.Drawing.Graphics Native { get; private set; }

        public void SaveState()
        {
            m_states.Push(Native.Save());
        }

        public void RestoreState()
        {
            if (m_states.Count > 0)
                Native.Restore(m_states.Pop());
        }
    }
}

namespace Infragistics.Documents.Reports.Utils
{
    /// <summary>JPEG compression of an image, quality 0..100.</summary>
    public class JPEGCompressor
    {
        public JPEGCompressor(int quality)
        {
            Quality = quality;
        }

        public int Quality { get; private set; }
    }

    public enum ImageConverters { None, RGB, Gray, Monochrome }

    /// <summary>Unit conversion: screen pixels (96 per inch) to points (72 per inch).</summary>
    public static class Converter
    {
        public static float PixelsToPoints(int pixels)
        {
            return pixels * 72f / 96f;
        }
    }
}
