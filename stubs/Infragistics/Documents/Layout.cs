// Stand-in for Infragistics Documents: the layout of the report model onto pages (text wrapped in its width, grid
// rows kept whole, a page break where the next piece doesn't fit), written to PDF through PDFsharp or drawn with
// System.Drawing for printing. See README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Infragistics.Documents.Reports.Graphics;
using Infragistics.Documents.Reports.Report.Grid;
using Infragistics.Documents.Reports.Report.Projection;
using Infragistics.Documents.Reports.Report.QuickText;
using Infragistics.Documents.Reports.Report.Section;
using Infragistics.Documents.Reports.Report.Table;
using Infragistics.Documents.Reports.Report.Text;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace Infragistics.Documents.Reports.Report.Layout
{
    /// <summary>One drawing step of a page: text, a line, a filled rectangle or an image.</summary>
    internal abstract class DrawOp
    {
        public abstract void Draw(XGraphics g);
        public abstract void Draw(System.Drawing.Graphics g);
    }

    internal class TextOp : DrawOp
    {
        public string Text;
        public Font Font;
        public Color Color;
        public float X, Y;

        public override void Draw(XGraphics g)
        {
            var font = Measurer.XFontOf(Font);
            g.DrawString(Text, font, new XSolidBrush(XColor.FromArgb(Color.Red, Color.Green, Color.Blue)), X, Y + (float)font.GetHeight() * 0.8f);
        }

        /// <summary>Draws in world units that are points (see <see cref="PageModel.Draw"/>).</summary>
        public override void Draw(System.Drawing.Graphics g)
        {
            using (var font = new System.Drawing.Font(Font.Name, Font.Size, (System.Drawing.FontStyle)(int)Font.Style, System.Drawing.GraphicsUnit.Pixel))
            using (var brush = new System.Drawing.SolidBrush(Color.ToNative()))
                g.DrawString(Text, font, brush, X, Y, System.Drawing.StringFormat.GenericTypographic);
        }
    }

    internal class LineOp : DrawOp
    {
        public Pen Pen;
        public float X1, Y1, X2, Y2;

        public override void Draw(XGraphics g)
        {
            g.DrawLine(new XPen(XColor.FromArgb(Pen.Color.Red, Pen.Color.Green, Pen.Color.Blue), Pen.Width), X1, Y1, X2, Y2);
        }

        public override void Draw(System.Drawing.Graphics g)
        {
            using (var pen = new System.Drawing.Pen(Pen.Color.ToNative(), Pen.Width))
                g.DrawLine(pen, X1, Y1, X2, Y2);
        }
    }

    internal class FillOp : DrawOp
    {
        public Color Color;
        public float X, Y, Width, Height;

        public override void Draw(XGraphics g)
        {
            g.DrawRectangle(new XSolidBrush(XColor.FromArgb(Color.Red, Color.Green, Color.Blue)), X, Y, Width, Height);
        }

        public override void Draw(System.Drawing.Graphics g)
        {
            using (var brush = new System.Drawing.SolidBrush(Color.ToNative()))
                g.FillRectangle(brush, X, Y, Width, Height);
        }
    }

    internal class ImageOp : DrawOp
    {
        public System.Drawing.Image Image;
        public float X, Y, Width, Height;

        public override void Draw(XGraphics g)
        {
            using (var stream = new MemoryStream())
            {
                Image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;
                using (var image = XImage.FromStream(stream))
                    g.DrawImage(image, X, Y, Width, Height);
            }
        }

        public override void Draw(System.Drawing.Graphics g)
        {
            g.DrawImage(Image, X, Y, Width, Height);
        }
    }

    /// <summary>A laid-out page: its size (points) and drawing steps.</summary>
    internal class PageModel : IProjectionPage
    {
        public readonly List<DrawOp> Ops = new List<DrawOp>();

        public PageModel(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public float Width { get; private set; }
        public float Height { get; private set; }

        /// <summary>Draws the page on a System.Drawing surface (a printer page), one world unit a point.</summary>
        public void Draw(Graphics.Graphics graphics)
        {
            var g = graphics.Native;
            g.PageUnit = System.Drawing.GraphicsUnit.Pixel;
            g.ScaleTransform(g.DpiX / 72f, g.DpiY / 72f);
            foreach (var op in Ops)
                op.Draw(g);
        }
    }

    internal class ProjectionPages : IProjectionPageCollection
    {
        private readonly List<PageModel> m_pages;

        public ProjectionPages(List<PageModel> pages)
        {
            m_pages = pages;
        }

        public int Count { get { return m_pages.Count; } }
        public IProjectionPage this[int index] { get { return m_pages[index]; } }
        public IEnumerator<IProjectionPage> GetEnumerator() { return m_pages.Cast<IProjectionPage>().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>Measures text with PDFsharp's fonts (its built-in fonts stand for every family).</summary>
    internal static class Measurer
    {
        private static readonly XGraphics s_context;
        private static readonly Dictionary<string, XFont> s_fonts = new Dictionary<string, XFont>();

        static Measurer()
        {
            if (GlobalFontSettings.FontResolver == null)
                GlobalFontSettings.FontResolver = new PdfSharp.Snippets.Font.FailsafeFontResolver();
            s_context = XGraphics.CreateMeasureContext(new XSize(2000, 2000), XGraphicsUnit.Point, XPageDirection.Downwards);
        }

        public static XFont XFontOf(Font font)
        {
            var key = font.Name + "|" + font.Size + "|" + font.Style;
            lock (s_fonts)
            {
                XFont xfont;
                if (!s_fonts.TryGetValue(key, out xfont))
                {
                    xfont = new XFont(font.Name, font.Size <= 0 ? 8 : font.Size, (XFontStyleEx)(int)font.Style);
                    s_fonts[key] = xfont;
                }
                return xfont;
            }
        }

        public static float TextWidth(string text, Font font)
        {
            lock (s_fonts)
                return (float)s_context.MeasureString(text, XFontOf(font)).Width;
        }

        public static float LineHeight(Font font)
        {
            return (float)XFontOf(font).GetHeight();
        }
    }

    /// <summary>A piece of content that a page takes whole: its height and how it draws itself.</summary>
    internal class Piece
    {
        public float Height;
        public Action<List<DrawOp>, float, float> Draw;
        public bool PageBreak;
    }

    /// <summary>Something in a section, a cell or a group.</summary>
    internal abstract class Block
    {
        public Margins Margins { get; set; }

        /// <summary>The pieces the block breaks into at <paramref name="width"/>; a page breaks only between them.</summary>
        public abstract IEnumerable<Piece> Pieces(float width);

        /// <summary>The block as one piece.</summary>
        public Piece Whole(float width)
        {
            return Whole(Pieces(width));
        }

        protected static Piece Whole(IEnumerable<Piece> source)
        {
            var pieces = source.ToList();
            return new Piece
            {
                Height = pieces.Sum(p => p.Height),
                Draw = (ops, x, y) =>
                {
                    foreach (var piece in pieces)
                    {
                        piece.Draw?.Invoke(ops, x, y);
                        y += piece.Height;
                    }
                }
            };
        }

        protected IEnumerable<Piece> WithMargins(float width, Func<float, IEnumerable<Piece>> inner)
        {
            var m = Margins ?? new Margins(0);
            var pieces = inner(Math.Max(1, width - m.Left - m.Right)).ToList();
            if (m.Top > 0)
                yield return new Piece { Height = m.Top };
            foreach (var piece in pieces)
            {
                var p = piece;
                yield return new Piece { Height = p.Height, PageBreak = p.PageBreak, Draw = p.Draw == null ? null : (Action<List<DrawOp>, float, float>)((ops, x, y) => p.Draw(ops, x + m.Left, y)) };
            }
            if (m.Bottom > 0)
                yield return new Piece { Height = m.Bottom };
        }
    }

    /// <summary>Words with their styles, wrapped into lines.</summary>
    internal class TextBlock : Block, IText, IQuickText
    {
        private readonly List<KeyValuePair<string, Style>> m_runs = new List<KeyValuePair<string, Style>>();

        public Style Style { get; set; } = new Style(new Font("Arial", 8), Brushes.Black);
        public TextAlignment Alignment { get; set; } = TextAlignment.Left;
        public Borders Borders { get; set; }
        public Paddings Paddings { get; set; }
        public Width Width { get; set; }

        public string Text
        {
            get { return string.Concat(m_runs.Select(r => r.Key)); }
            set { m_runs.Clear(); m_runs.Add(new KeyValuePair<string, Style>(value ?? string.Empty, null)); }
        }

        public Font Font
        {
            get { return Style.Font; }
            set { Style = new Style(value, Style.Brush); }
        }

        public Brush Brush
        {
            get { return Style.Brush; }
            set { Style = new Style(Style.Font, value); }
        }

        public void AddContent(string text)
        {
            AddContent(text, null);
        }

        public void AddContent(string text, Style style)
        {
            m_runs.Add(new KeyValuePair<string, Style>(text ?? string.Empty, style));
        }

        public void AddLineBreak()
        {
            m_runs.Add(new KeyValuePair<string, Style>("\n", null));
        }

        public TextSize Measure()
        {
            var lines = Wrap(10000);
            return new TextSize(lines.Count == 0 ? 0 : lines.Max(l => l.Width), lines.Sum(l => l.Height));
        }

        private class Word
        {
            public string Text;
            public Style Style;
            public float Width;
            public float X;
        }

        private class Line
        {
            public readonly List<Word> Words = new List<Word>();
            public float Width;
            public float Height;
        }

        /// <summary>Breaks the runs into lines no wider than <paramref name="width"/> (a longer word stands alone).</summary>
        private List<Line> Wrap(float width)
        {
            var lines = new List<Line>();
            var line = new Line();
            float space = 0;
            foreach (var run in m_runs)
            {
                var style = run.Value ?? Style;
                var parts = run.Key.Replace("\r\n", "\n").Split('\n');
                for (int p = 0; p < parts.Length; p++)
                {
                    if (p > 0)
                    {
                        line.Height = Math.Max(line.Height, Measurer.LineHeight(style.Font));
                        lines.Add(line);
                        line = new Line();
                    }
                    foreach (var text in parts[p].Split(' '))
                    {
                        if (text.Length == 0)
                            continue;
                        space = Measurer.TextWidth(" ", style.Font);
                        var word = new Word { Text = text, Style = style, Width = Measurer.TextWidth(text, style.Font) };
                        float x = line.Words.Count == 0 ? 0 : line.Width + space;
                        if (line.Words.Count > 0 && x + word.Width > width)
                        {
                            lines.Add(line);
                            line = new Line();
                            x = 0;
                        }
                        word.X = x;
                        line.Words.Add(word);
                        line.Width = x + word.Width;
                        line.Height = Math.Max(line.Height, Measurer.LineHeight(style.Font));
                    }
                    line.Height = Math.Max(line.Height, Measurer.LineHeight(style.Font));
                }
            }
            if (line.Words.Count > 0)
                lines.Add(line);
            return lines;
        }

        public override IEnumerable<Piece> Pieces(float width)
        {
            var fixedWidth = Width as FixedWidth;
            if (fixedWidth != null)
                width = Math.Min(width, fixedWidth.Value);
            return WithMargins(width, w => LinePieces(w));
        }

        private IEnumerable<Piece> LinePieces(float width)
        {
            var pad = Paddings ?? new Paddings(0);
            float inner = Math.Max(1, width - pad.Left - pad.Right);
            var lines = Wrap(inner);
            var horizontal = Alignment == null ? Infragistics.Documents.Reports.Report.Alignment.Left : Alignment.Horizontal;
            var pieces = new List<Piece>();
            for (int i = 0; i < lines.Count; i++)
            {
                var line = lines[i];
                float offset = horizontal == Infragistics.Documents.Reports.Report.Alignment.Right ? inner - line.Width : horizontal == Infragistics.Documents.Reports.Report.Alignment.Center ? (inner - line.Width) / 2 : 0;
                float top = i == 0 ? pad.Top : 0;
                float bottom = i == lines.Count - 1 ? pad.Bottom : 0;
                pieces.Add(new Piece
                {
                    Height = top + line.Height + bottom,
                    Draw = (ops, x, y) =>
                    {
                        TextOp op = null;
                        foreach (var word in line.Words)
                        {
                            if (op != null && ReferenceEquals(op.Font, word.Style.Font) && op.Color.Equals(word.Style.Brush.Color))
                            {
                                op.Text += " " + word.Text;
                                continue;
                            }
                            op = new TextOp { Text = word.Text, Font = word.Style.Font, Color = word.Style.Brush.Color, X = x + pad.Left + offset + word.X, Y = y + top };
                            ops.Add(op);
                        }
                    }
                });
            }
            if (pieces.Count == 0 && (pad.Top + pad.Bottom) > 0)
                pieces.Add(new Piece { Height = pad.Top + pad.Bottom });
            if (Borders != null && pieces.Count > 0)
            {
                var whole = new Piece { Height = pieces.Sum(p => p.Height) };
                whole.Draw = (ops, x, y) =>
                {
                    float top = y;
                    foreach (var piece in pieces)
                    {
                        piece.Draw(ops, x, top);
                        top += piece.Height;
                    }
                    BorderPainter.Paint(ops, Borders, x, y, width, whole.Height);
                };
                return new[] { whole };
            }
            return pieces;
        }
    }

    internal static class BorderPainter
    {
        public static void Paint(List<DrawOp> ops, Borders borders, float x, float y, float width, float height)
        {
            if (borders == null)
                return;
            if (borders.Top != null)
                ops.Add(new LineOp { Pen = borders.Top.Pen, X1 = x, Y1 = y, X2 = x + width, Y2 = y });
            if (borders.Bottom != null)
                ops.Add(new LineOp { Pen = borders.Bottom.Pen, X1 = x, Y1 = y + height, X2 = x + width, Y2 = y + height });
            if (borders.Left != null)
                ops.Add(new LineOp { Pen = borders.Left.Pen, X1 = x, Y1 = y, X2 = x, Y2 = y + height });
            if (borders.Right != null)
                ops.Add(new LineOp { Pen = borders.Right.Pen, X1 = x + width, Y1 = y, X2 = x + width, Y2 = y + height });
        }
    }

    internal class GapBlock : Block, IGap
    {
        public Height Height { get; set; } = new FixedHeight(0);

        public override IEnumerable<Piece> Pieces(float width)
        {
            var height = Height as FixedHeight;
            yield return new Piece { Height = height == null ? 0 : height.Value };
        }
    }

    internal class PageBreakBlock : Block
    {
        public override IEnumerable<Piece> Pieces(float width)
        {
            yield return new Piece { PageBreak = true };
        }
    }

    internal class ImageBlock : Block, IImage
    {
        private readonly Graphics.Image m_image;

        public ImageBlock(Graphics.Image image)
        {
            m_image = image;
        }

        public Width Width { get; set; }
        public Height Height { get; set; }
        public bool KeepRatio { get; set; }
        public float X { get; set; }
        public float Y { get; set; }

        /// <summary>The image's size: as set, else its pixel size (scaled down to the width), keeping the ratio where asked.</summary>
        public System.Drawing.SizeF Size(float available)
        {
            float w = Width is FixedWidth ? ((FixedWidth)Width).Value : m_image.Width;
            float h = Height is FixedHeight ? ((FixedHeight)Height).Value : m_image.Height;
            if (KeepRatio && m_image.Width > 0 && m_image.Height > 0)
            {
                float scale = Math.Min(w / m_image.Width, h / m_image.Height);
                w = m_image.Width * scale;
                h = m_image.Height * scale;
            }
            if (w > available && w > 0)
            {
                h = h * available / w;
                w = available;
            }
            return new System.Drawing.SizeF(w, h);
        }

        public void Draw(List<DrawOp> ops, float x, float y, float available)
        {
            var size = Size(available);
            ops.Add(new ImageOp { Image = m_image.Native, X = x, Y = y, Width = size.Width, Height = size.Height });
        }

        public override IEnumerable<Piece> Pieces(float width)
        {
            var size = Size(width);
            yield return new Piece { Height = size.Height, Draw = (ops, x, y) => Draw(ops, x, y, width) };
        }
    }

    /// <summary>What cells, groups and sections hold: a list of blocks.</summary>
    internal class Container
    {
        public readonly List<Block> Blocks = new List<Block>();

        public T Add<T>(T block) where T : Block
        {
            Blocks.Add(block);
            return block;
        }

        public IEnumerable<Piece> Pieces(float width)
        {
            return Blocks.SelectMany(b => b.Pieces(width));
        }

        public float Height(float width)
        {
            return Pieces(width).Sum(p => p.Height);
        }

        public void Draw(List<DrawOp> ops, float x, float y, float width)
        {
            foreach (var piece in Pieces(width))
            {
                piece.Draw?.Invoke(ops, x, y);
                y += piece.Height;
            }
        }
    }

    internal class GridColumn : IGridColumn
    {
        public Width Width { get; set; } = AutoWidth.Instance;
    }

    internal class GridCell : IGridCell, ITableCell
    {
        public readonly Container Content = new Container();

        public int ColSpan { get; set; } = 1;
        public ContentAlignment Alignment { get; set; }
        public Background Background { get; set; }
        public Borders Borders { get; set; }
        public Paddings Paddings { get; set; }
        public Width Width { get; set; }

        public IQuickText AddQuickText(string text)
        {
            var block = Content.Add(new TextBlock { Text = text });
            if (Alignment != null)
                block.Alignment = new TextAlignment(Alignment.Horizontal, Alignment.Vertical);
            return block;
        }

        public IText AddText()
        {
            var block = Content.Add(new TextBlock());
            if (Alignment != null)
                block.Alignment = new TextAlignment(Alignment.Horizontal, Alignment.Vertical);
            return block;
        }

        public IGrid AddGrid() { return Content.Add(new GridBlock()); }
        public IImage AddImage(Graphics.Image image) { return Content.Add(new ImageBlock(image)); }
        public ITable AddTable() { return Content.Add(new TableBlock()); }

        private Paddings Pad { get { return Paddings ?? new Paddings(1); } }

        public float Height(float width)
        {
            return Content.Height(Math.Max(1, width - Pad.Left - Pad.Right)) + Pad.Top + Pad.Bottom;
        }

        /// <summary>Draws the background, the content (aligned in the cell) and the borders.</summary>
        public void Draw(List<DrawOp> ops, float x, float y, float width, float height)
        {
            if (Background != null)
                ops.Add(new FillOp { Color = Background.Color, X = x, Y = y, Width = width, Height = height });
            float inner = Math.Max(1, width - Pad.Left - Pad.Right);
            float contentHeight = Content.Height(inner);
            float top = y + Pad.Top;
            if (Alignment != null && Alignment.Vertical == Infragistics.Documents.Reports.Report.Alignment.Middle)
                top += (height - Pad.Top - Pad.Bottom - contentHeight) / 2;
            else if (Alignment != null && Alignment.Vertical == Infragistics.Documents.Reports.Report.Alignment.Bottom)
                top += height - Pad.Top - Pad.Bottom - contentHeight;
            foreach (var block in Content.Blocks)
            {
                var text = block as TextBlock;
                if (text != null && Alignment != null && text.Alignment == TextAlignment.Left)
                    text.Alignment = new TextAlignment(Alignment.Horizontal, Alignment.Vertical);
            }
            Content.Draw(ops, x + Pad.Left, top, inner);
            BorderPainter.Paint(ops, Borders, x, y, width, height);
        }
    }

    internal class GridRow : IGridRow, ITableRow
    {
        public readonly List<GridCell> Cells = new List<GridCell>();

        public Margins Margins { get; set; }
        public Background Background { get; set; }

        public IGridCell AddCell()
        {
            var cell = new GridCell();
            Cells.Add(cell);
            return cell;
        }

        ITableCell ITableRow.AddCell()
        {
            return (ITableCell)AddCell();
        }
    }

    /// <summary>Column widths: fixed ones first, then the rest shared by relative weight (auto: weight 1).</summary>
    internal class GridBlock : Block, IGrid
    {
        private readonly List<GridColumn> m_columns = new List<GridColumn>();
        protected readonly List<GridRow> Rows = new List<GridRow>();

        public Borders Borders { get; set; }
        public Paddings Paddings { get; set; }
        public bool KeepSolid { get; set; }

        public IGridColumn AddColumn()
        {
            var column = new GridColumn();
            m_columns.Add(column);
            return column;
        }

        public IGridRow AddRow()
        {
            var row = new GridRow();
            Rows.Add(row);
            return row;
        }

        private float[] ColumnWidths(float width, int count)
        {
            var columns = m_columns.ToList();
            while (columns.Count < count)
                columns.Add(new GridColumn());
            float fixedTotal = columns.Sum(c => c.Width is FixedWidth ? ((FixedWidth)c.Width).Value : 0);
            // An auto column counts here as weight 1, so it takes an equal share of the width left
            // after the fixed columns, whatever its cells hold; in Infragistics an auto width
            // follows the content of the column.
            float weights = columns.Sum(c => c.Width is RelativeWidth ? ((RelativeWidth)c.Width).Value : c.Width is FixedWidth ? 0 : 1);
            float rest = Math.Max(0, width - fixedTotal);
            return columns.Select(c => c.Width is FixedWidth ? ((FixedWidth)c.Width).Value
                : (weights <= 0 ? 0 : rest * (c.Width is RelativeWidth ? ((RelativeWidth)c.Width).Value : 1) / weights)).ToArray();
        }

        protected virtual float[] CellWidths(GridRow row, float width)
        {
            var widths = ColumnWidths(width, row.Cells.Sum(c => Math.Max(1, c.ColSpan)));
            var result = new float[row.Cells.Count];
            int column = 0;
            for (int i = 0; i < row.Cells.Count; i++)
            {
                int span = Math.Max(1, row.Cells[i].ColSpan);
                result[i] = widths.Skip(column).Take(span).Sum();
                column += span;
            }
            return result;
        }

        /// <summary>A piece per row: its cells side by side, as high as the highest.</summary>
        public override IEnumerable<Piece> Pieces(float width)
        {
            var pieces = WithMargins(width, RowPieces);
            return KeepSolid ? new[] { Whole(pieces) } : pieces;
        }

        private IEnumerable<Piece> RowPieces(float width)
        {
            var pieces = new List<Piece>();
            for (int r = 0; r < Rows.Count; r++)
            {
                var row = Rows[r];
                var widths = CellWidths(row, width);
                float height = row.Cells.Count == 0 ? 0 : row.Cells.Select((c, i) => c.Height(widths[i])).Max();
                var m = row.Margins ?? new Margins(0);
                bool first = r == 0, last = r == Rows.Count - 1;
                pieces.Add(new Piece
                {
                    Height = height + m.Top + m.Bottom,
                    Draw = (ops, x, y) =>
                    {
                        if (row.Background != null)
                            ops.Add(new FillOp { Color = row.Background.Color, X = x, Y = y + m.Top, Width = width, Height = height });
                        float cx = x;
                        for (int i = 0; i < row.Cells.Count; i++)
                        {
                            row.Cells[i].Draw(ops, cx, y + m.Top, widths[i], height);
                            cx += widths[i];
                        }
                        if (Borders != null)
                        {
                            var sides = new Borders { Left = Borders.Left, Right = Borders.Right, Top = first ? Borders.Top : null, Bottom = last ? Borders.Bottom : null };
                            BorderPainter.Paint(ops, sides, x, y + m.Top, width, height);
                        }
                    }
                });
            }
            return pieces;
        }
    }

    /// <summary>A table: each row shares the width among its cells (a cell's fixed width first).</summary>
    internal class TableBlock : GridBlock, ITable
    {
        public new ITableRow AddRow()
        {
            var row = new GridRow();
            Rows.Add(row);
            return row;
        }

        protected override float[] CellWidths(GridRow row, float width)
        {
            float fixedTotal = row.Cells.Sum(c => c.Width is FixedWidth ? ((FixedWidth)c.Width).Value : 0);
            int others = row.Cells.Count(c => !(c.Width is FixedWidth));
            float share = others == 0 ? 0 : Math.Max(0, width - fixedTotal) / others;
            return row.Cells.Select(c => c.Width is FixedWidth ? ((FixedWidth)c.Width).Value : share).ToArray();
        }
    }

    internal class GroupBlock : Block, IGroup
    {
        private readonly Container m_content = new Container();

        public bool KeepSolid { get; set; }

        public IGrid AddGrid() { return m_content.Add(new GridBlock()); }
        public IText AddText() { return m_content.Add(new TextBlock()); }
        public IQuickText AddQuickText(string text) { return m_content.Add(new TextBlock { Text = text }); }
        public IGap AddGap() { return m_content.Add(new GapBlock()); }

        public override IEnumerable<Piece> Pieces(float width)
        {
            if (!KeepSolid)
                return m_content.Pieces(width);
            return new[] { Whole(m_content.Pieces(width)) };
        }
    }

    /// <summary>Texts and images at fixed places in the header or footer band.</summary>
    internal class BandModel : ISectionHeader, ISectionFooter
    {
        public readonly List<KeyValuePair<System.Drawing.PointF, Block>> Items = new List<KeyValuePair<System.Drawing.PointF, Block>>();

        public float Height { get; set; }
        public bool Repeat { get; set; } = true;

        public IText AddText(float x, float y)
        {
            var text = new TextBlock();
            Items.Add(new KeyValuePair<System.Drawing.PointF, Block>(new System.Drawing.PointF(x, y), text));
            return text;
        }

        public IImage AddImage(Graphics.Image image, float x, float y)
        {
            var block = new ImageBlock(image);
            Items.Add(new KeyValuePair<System.Drawing.PointF, Block>(new System.Drawing.PointF(x, y), block));
            return block;
        }

        /// <summary>The band's height: as set, else down to its lowest item.</summary>
        public float Extent(float width)
        {
            if (Height > 0)
                return Height;
            return Items.Count == 0 ? 0 : Items.Max(i => i.Key.Y + i.Value.Whole(Math.Max(1, width - i.Key.X)).Height);
        }

        public void Draw(List<DrawOp> ops, float x, float y, float width)
        {
            foreach (var item in Items)
            {
                float available = Math.Max(1, width - item.Key.X);
                item.Value.Whole(available).Draw?.Invoke(ops, x + item.Key.X, y + item.Key.Y);
            }
        }
    }

    internal class SectionModel : ISection
    {
        public readonly Container Content = new Container();
        public BandModel Header;
        public BandModel Footer;

        public PageSize PageSize { get; set; } = PageSizes.A4;
        public PageOrientation PageOrientation { get; set; }
        public Margins PageMargins { get; set; } = new Margins(36);
        public PageNumbering PageNumbering { get; set; } = new PageNumbering();
        public PageAlignment PageAlignment { get; } = new PageAlignment();

        public ISectionHeader AddHeader() { return Header = new BandModel(); }
        public ISectionFooter AddFooter() { return Footer = new BandModel(); }
        public IQuickText AddQuickText(string text) { return Content.Add(new TextBlock { Text = text }); }
        public IText AddText() { return Content.Add(new TextBlock()); }
        public IGrid AddGrid() { return Content.Add(new GridBlock()); }
        public IGroup AddGroup() { return Content.Add(new GroupBlock()); }
        public IGap AddGap() { return Content.Add(new GapBlock()); }
        public IImage AddImage(Graphics.Image image) { return Content.Add(new ImageBlock(image)); }
        public ITable AddTable() { return Content.Add(new TableBlock()); }
        public void AddPageBreak() { Content.Add(new PageBreakBlock()); }
    }

    /// <summary>Puts each section's pieces onto pages under the header and above the footer, then numbers the pages.</summary>
    internal static class Paginator
    {
        public static List<PageModel> Paginate(IEnumerable<SectionModel> sections)
        {
            var pages = new List<PageModel>();
            foreach (var section in sections)
            {
                float pageWidth = section.PageSize.Width, pageHeight = section.PageSize.Height;
                if ((section.PageOrientation == PageOrientation.Landscape) != (pageWidth > pageHeight))
                {
                    var swap = pageWidth;
                    pageWidth = pageHeight;
                    pageHeight = swap;
                }
                var m = section.PageMargins ?? new Margins(0);
                float width = Math.Max(1, pageWidth - m.Left - m.Right);
                float headerHeight = section.Header == null ? 0 : section.Header.Extent(width);
                float footerHeight = section.Footer == null ? 0 : section.Footer.Extent(width);
                float top = m.Top + headerHeight, bottom = pageHeight - m.Bottom - footerHeight;
                var sectionPages = new List<PageModel>();
                PageModel page = null;
                float y = 0;
                Action newPage = () =>
                {
                    page = new PageModel(pageWidth, pageHeight);
                    sectionPages.Add(page);
                    y = top;
                };
                newPage();
                foreach (var piece in section.Content.Pieces(width))
                {
                    if (piece.PageBreak)
                    {
                        newPage();
                        continue;
                    }
                    if (y + piece.Height > bottom && y > top)
                        newPage();
                    piece.Draw?.Invoke(page.Ops, m.Left, y);
                    y += piece.Height;
                }
                for (int i = 0; i < sectionPages.Count; i++)
                {
                    var ops = sectionPages[i].Ops;
                    section.Header?.Draw(ops, m.Left, m.Top, width);
                    section.Footer?.Draw(ops, m.Left, pageHeight - m.Bottom - footerHeight, width);
                    var numbering = section.PageNumbering;
                    var number = numbering == null || (numbering.SkipFirst && i == 0) ? null : numbering.Text(i + 1, sectionPages.Count);
                    if (number == null)
                        continue;
                    var text = new TextBlock { Text = number, Style = numbering.Style };
                    var alignment = numbering.Alignment ?? new PageNumberAlignment(Alignment.Right, Alignment.Bottom);
                    text.Alignment = new TextAlignment(alignment.Horizontal, Alignment.Top);
                    var piece = text.Whole(width);
                    float ny = alignment.Vertical == Alignment.Top ? m.Top : pageHeight - m.Bottom - piece.Height;
                    piece.Draw?.Invoke(ops, m.Left + numbering.OffsetX, ny + numbering.OffsetY);
                }
                pages.AddRange(sectionPages);
            }
            return pages;
        }
    }

    /// <summary>Writes laid-out pages to a PDF file with PDFsharp.</summary>
    internal static class PdfWriter
    {
        public static void Write(Report report, List<PageModel> pages, string fileName)
        {
            using (var document = new PdfDocument())
            {
                document.Info.Title = report.Info.Title ?? string.Empty;
                document.Info.Author = report.Info.Author ?? string.Empty;
                document.Info.Creator = report.Info.Creator ?? string.Empty;
                document.Info.Subject = report.Info.Subject ?? string.Empty;
                if (pages.Count == 0)
                    pages.Add(new PageModel(PageSizes.A4.Width, PageSizes.A4.Height));
                foreach (var model in pages)
                {
                    var page = document.AddPage();
                    page.Width = XUnit.FromPoint(model.Width);
                    page.Height = XUnit.FromPoint(model.Height);
                    using (var graphics = XGraphics.FromPdfPage(page))
                    {
                        foreach (var op in model.Ops)
                            op.Draw(graphics);
                    }
                }
                document.Save(fileName);
            }
        }
    }
}
