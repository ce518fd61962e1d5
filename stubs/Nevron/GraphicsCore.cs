// Stand-in for Nevron Diagram (Nevron.GraphicsCore): points, sizes, lengths and the fill, stroke, text and frame styles the Diagramer uses.
using System;
using System.Drawing;

namespace Nevron.GraphicsCore
{
    [Serializable]
    public struct NPointF
    {
        public float X;
        public float Y;

        public NPointF(float x, float y)
        {
            X = x;
            Y = y;
        }

        public NPointF(Point point)
            : this(point.X, point.Y)
        {
        }
    }

    [Serializable]
    public struct NPointL
    {
        public int X;
        public int Y;

        public NPointL(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    [Serializable]
    public struct NSizeF
    {
        public float Width;
        public float Height;

        public NSizeF(float width, float height)
        {
            Width = width;
            Height = height;
        }
    }

    [Serializable]
    public struct NSize
    {
        public int Width;
        public int Height;

        public NSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    [Serializable]
    public struct NLength
    {
        public float Value;

        public NLength(float value)
        {
            Value = value;
        }
    }

    [Serializable]
    public abstract class NFillStyle
    {
        public abstract Brush CreateBrush(RectangleF bounds);
    }

    [Serializable]
    public class NColorFillStyle : NFillStyle
    {
        public NColorFillStyle(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }

        public override Brush CreateBrush(RectangleF bounds)
        {
            return new SolidBrush(Color);
        }
    }

    [Serializable]
    public class NImageFillStyle : NFillStyle
    {
        public NImageFillStyle(Image image)
        {
            Image = image;
        }

        public Image Image { get; set; }

        public override Brush CreateBrush(RectangleF bounds)
        {
            return null;
        }
    }

    [Serializable]
    public class NStrokeStyle
    {
        public NStrokeStyle()
            : this(Color.Black)
        {
        }

        public NStrokeStyle(Color color)
        {
            Color = color;
            Width = new NLength(1);
        }

        public Color Color { get; set; }
        public NLength Width { get; set; }
    }

    [Serializable]
    public class NFontStyle
    {
        public NFontStyle(string name, float emSize, FontStyle style)
        {
            Name = name;
            EmSize = new NLength(emSize);
            Style = style;
        }

        public NFontStyle(string name, NLength emSize, FontStyle style)
            : this(name, emSize.Value, style)
        {
        }

        public string Name { get; set; }
        public NLength EmSize { get; set; }
        public FontStyle Style { get; set; }
    }

    public enum HorzAlign
    {
        Left,
        Center,
        Right
    }

    public enum VertAlign
    {
        Top,
        Center,
        Bottom
    }

    public enum StringFormatType
    {
        GenericDefault,
        GenericTypographic
    }

    [Serializable]
    public class NStringFormatStyle
    {
        public HorzAlign HorzAlign { get; set; }
        public VertAlign VertAlign { get; set; }
        public StringFormatType StringFormatType { get; set; }
    }

    [Serializable]
    public class NTextStyle
    {
        public NTextStyle()
        {
            StringFormatStyle = new NStringFormatStyle { HorzAlign = HorzAlign.Center, VertAlign = VertAlign.Center };
            FontStyle = new NFontStyle("Arial", 10, System.Drawing.FontStyle.Regular);
            FillStyle = new NColorFillStyle(Color.Black);
        }

        public NTextStyle(Font font)
            : this()
        {
            FontStyle = new NFontStyle(font.Name, font.Size, font.Style);
        }

        public NTextStyle(NFontStyle fontStyle)
            : this()
        {
            FontStyle = fontStyle;
        }

        public NTextStyle(NFontStyle fontStyle, Color color)
            : this(fontStyle)
        {
            FillStyle = new NColorFillStyle(color);
        }

        public NPointL Offset { get; set; }
        public NStringFormatStyle StringFormatStyle { get; set; }
        public NFontStyle FontStyle { get; set; }
        public NFillStyle FillStyle { get; set; }
    }

    [Serializable]
    public abstract class NFrameStyle
    {
    }

    [Serializable]
    public class NStandardFrameStyle : NFrameStyle
    {
        public NStandardFrameStyle()
        {
            InnerBorderWidth = new NLength(1);
            InnerBorderColor = Color.Black;
        }

        public NLength InnerBorderWidth { get; set; }
        public Color InnerBorderColor { get; set; }
    }

    [Serializable]
    public class NBackgroundStyle
    {
        public NBackgroundStyle()
        {
            FillStyle = new NColorFillStyle(Color.White);
            FrameStyle = new NStandardFrameStyle();
        }

        public NFillStyle FillStyle { get; set; }
        public NFrameStyle FrameStyle { get; set; }
    }

    [Serializable]
    public class NInteractivityStyle
    {
        public NInteractivityStyle(string tooltip)
        {
            Tooltip = tooltip;
        }

        public string Tooltip { get; set; }
    }
}
