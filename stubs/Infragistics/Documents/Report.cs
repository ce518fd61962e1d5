// Stand-in for Infragistics Documents (Infragistics.Documents.Reports.Report): the report model FDM builds (sections,
// headers, footers, grids, tables, texts, gaps, images) and its layout onto pages, which Publish hands on to PDFsharp
// and Generate gives as pages to print. See README.
using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Documents.Reports.Graphics;
using Infragistics.Documents.Reports.Report.Grid;
using Infragistics.Documents.Reports.Report.Projection;
using Infragistics.Documents.Reports.Report.QuickText;
using Infragistics.Documents.Reports.Report.Section;
using Infragistics.Documents.Reports.Report.Table;
using Infragistics.Documents.Reports.Report.Text;

namespace Infragistics.Documents.Reports.Report
{
    public enum FileFormat { PDF, XPS }
    public enum Alignment { Left, Center, Right, Top, Middle, Bottom, Justify }
    public enum PageOrientation { Portrait, Landscape }
    public enum PageNumberFormat { Decimal, Arabic = Decimal, Roman, LowerRoman }

    public abstract class Width { }

    /// <summary>A width in points.</summary>
    public class FixedWidth : Width
    {
        public FixedWidth(float value) { Value = value; }
        public float Value { get; private set; }
    }

    /// <summary>A share of the width left over by the fixed widths.</summary>
    public class RelativeWidth : Width
    {
        public RelativeWidth(float value) { Value = value; }
        public float Value { get; private set; }
    }

    /// <summary>An equal share of the width left over.</summary>
    public class AutoWidth : Width
    {
        public static readonly AutoWidth Instance = new AutoWidth();
    }

    public abstract class Height { }

    /// <summary>A height in points.</summary>
    public class FixedHeight : Height
    {
        public FixedHeight(float value) { Value = value; }
        public float Value { get; private set; }
    }

    /// <summary>Space around an element (points).</summary>
    public class Margins
    {
        public Margins(float all) : this(all, all, all, all) { }

        public Margins(float left, float top, float right, float bottom)
        {
            Left = left; Top = top; Right = right; Bottom = bottom;
        }

        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }
    }

    public class VerticalMargins : Margins
    {
        public VerticalMargins(float top, float bottom) : base(0, top, 0, bottom) { }
    }

    public class HorizontalMargins : Margins
    {
        public HorizontalMargins(float left, float right) : base(left, 0, right, 0) { }
    }

    public class Paddings : Margins
    {
        public Paddings(float all) : base(all) { }
        public Paddings(float left, float top, float right, float bottom) : base(left, top, right, bottom) { }
    }

    /// <summary>One side's line.</summary>
    public class Border
    {
        public Border(Pen pen)
        {
            Pen = pen;
        }

        public Pen Pen { get; private set; }
    }

    /// <summary>The lines around an element.</summary>
    public class Borders
    {
        public Borders() { }

        public Borders(Pen pen)
        {
            Left = Top = Right = Bottom = new Border(pen);
        }

        public Border Left { get; set; }
        public Border Top { get; set; }
        public Border Right { get; set; }
        public Border Bottom { get; set; }
    }

    public class Background
    {
        public Background(Color color)
        {
            Color = color;
        }

        public Background(Brush brush) : this(brush.Color) { }

        public Color Color { get; private set; }
    }

    /// <summary>Horizontal and vertical alignment of text.</summary>
    public class TextAlignment
    {
        public static readonly TextAlignment Left = new TextAlignment(Alignment.Left, Alignment.Top);
        public static readonly TextAlignment Center = new TextAlignment(Alignment.Center, Alignment.Top);
        public static readonly TextAlignment Right = new TextAlignment(Alignment.Right, Alignment.Top);
        public static readonly TextAlignment Justify = new TextAlignment(Alignment.Justify, Alignment.Top);

        public TextAlignment(Alignment horizontal, Alignment vertical)
        {
            Horizontal = horizontal;
            Vertical = vertical;
        }

        public Alignment Horizontal { get; private set; }
        public Alignment Vertical { get; private set; }
    }

    /// <summary>Horizontal and vertical alignment of a cell's content.</summary>
    public class ContentAlignment
    {
        public static readonly ContentAlignment Left = new ContentAlignment(Alignment.Left, Alignment.Top);
        public static readonly ContentAlignment Center = new ContentAlignment(Alignment.Center, Alignment.Top);
        public static readonly ContentAlignment Right = new ContentAlignment(Alignment.Right, Alignment.Top);

        public ContentAlignment(Alignment horizontal, Alignment vertical)
        {
            Horizontal = horizontal;
            Vertical = vertical;
        }

        public Alignment Horizontal { get; private set; }
        public Alignment Vertical { get; private set; }
    }

    public class PageNumberAlignment : ContentAlignment
    {
        public PageNumberAlignment(Alignment horizontal, Alignment vertical) : base(horizontal, vertical) { }
    }

    /// <summary>A page size in points.</summary>
    public class PageSize
    {
        public PageSize(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public float Width { get; private set; }
        public float Height { get; private set; }
    }

    public static class PageSizes
    {
        public static PageSize A4 { get { return new PageSize(595.3f, 841.9f); } }
        public static PageSize A3 { get { return new PageSize(841.9f, 1190.6f); } }
        public static PageSize Letter { get { return new PageSize(612f, 792f); } }
        public static PageSize Legal { get { return new PageSize(612f, 1008f); } }
    }

    /// <summary>Font and brush of text.</summary>
    public class Style
    {
        public Style(Font font, Brush brush)
        {
            Font = font;
            Brush = brush;
        }

        public Font Font { get; set; }
        public Brush Brush { get; set; }
    }

    /// <summary>Where and how the page numbers are written.</summary>
    public class PageNumbering
    {
        public string Template { get; set; }
        public bool SkipFirst { get; set; }
        public float OffsetX { get; set; }
        public float OffsetY { get; set; }
        public PageNumberFormat Format { get; set; }
        public PageNumberAlignment Alignment { get; set; }
        public Style Style { get; set; } = new Style(new Font("Arial", 8), Brushes.Black);

        /// <summary>The text for page <paramref name="page"/> of <paramref name="total"/> (none without a template).</summary>
        internal string Text(int page, int total)
        {
            if (string.IsNullOrEmpty(Template))
                return null;
            if (Template.Contains("[Page #]") || Template.Contains("[TotalPages]"))
                return Template.Replace("[Page #]", page.ToString()).Replace("[TotalPages]", total.ToString());
            return Template + " " + page;
        }
    }

    public class PageAlignment
    {
        public Alignment Horizontal { get; set; } = Alignment.Left;
        public Alignment Vertical { get; set; } = Alignment.Top;
    }

    public class ReportInfo
    {
        public string Title { get; set; }
        public string Author { get; set; }
        public string Creator { get; set; }
        public string Subject { get; set; }
        public string Keywords { get; set; }
    }

    public class ReportPreferences
    {
        public Preferences.PDF.PdfPreferences PDF { get; } = new Preferences.PDF.PdfPreferences();
    }

    /// <summary>A group of elements; KeepSolid keeps it on one page.</summary>
    public interface IGroup
    {
        bool KeepSolid { get; set; }
        IGrid AddGrid();
        IText AddText();
        IQuickText AddQuickText(string text);
        IGap AddGap();
    }

    /// <summary>Empty space.</summary>
    public interface IGap
    {
        Height Height { get; set; }
    }

    public interface IImage
    {
        Width Width { get; set; }
        Height Height { get; set; }
        bool KeepRatio { get; set; }
    }

    /// <summary>A report: its sections, laid out onto pages when published (PDF) or generated (for printing).</summary>
    public class Report
    {
        private readonly List<Layout.SectionModel> m_sections = new List<Layout.SectionModel>();

        public ReportInfo Info { get; } = new ReportInfo();
        public ReportPreferences Preferences { get; } = new ReportPreferences();

        public ISection AddSection()
        {
            var section = new Layout.SectionModel();
            m_sections.Add(section);
            return section;
        }

        /// <summary>Writes the report to <paramref name="fileName"/> (PDF, through PDFsharp).</summary>
        public void Publish(string fileName, FileFormat fileFormat)
        {
            // Only PDF is written in this stub, and XPS throws NotSupportedException; the
            // Infragistics Publish writes XPS as well.
            if (fileFormat != FileFormat.PDF)
                throw new NotSupportedException("Only PDF is written.");
            Layout.PdfWriter.Write(this, Layout.Paginator.Paginate(m_sections), fileName);
        }

        /// <summary>The report's pages, each able to draw itself on a printer page.</summary>
        public IProjectionPageCollection Generate()
        {
            return new Layout.ProjectionPages(Layout.Paginator.Paginate(m_sections));
        }
    }
}

namespace Infragistics.Documents.Reports.Report.Preferences.PDF
{
    public enum AuthorType { Ansi, Unicode }

    public class PdfInfo
    {
        public AuthorType AuthorType { get; set; }
        public bool ShowCreator { get; set; }
    }

    public class PdfPreferences
    {
        public PdfInfo Info { get; } = new PdfInfo();
    }
}

namespace Infragistics.Documents.Reports.Report.Section
{
    /// <summary>Text and images at fixed places at the top of each page.</summary>
    public interface ISectionHeader
    {
        float Height { get; set; }
        bool Repeat { get; set; }
        IText AddText(float x, float y);
        IImage AddImage(Graphics.Image image, float x, float y);
    }

    /// <summary>Text and images at fixed places at the bottom of each page.</summary>
    public interface ISectionFooter
    {
        float Height { get; set; }
        bool Repeat { get; set; }
        IText AddText(float x, float y);
        IImage AddImage(Graphics.Image image, float x, float y);
    }

    /// <summary>A run of pages with one page setup and its content.</summary>
    public interface ISection
    {
        PageSize PageSize { get; set; }
        PageOrientation PageOrientation { get; set; }
        Margins PageMargins { get; set; }
        PageNumbering PageNumbering { get; set; }
        PageAlignment PageAlignment { get; }
        ISectionHeader AddHeader();
        ISectionFooter AddFooter();
        IQuickText AddQuickText(string text);
        IText AddText();
        IGrid AddGrid();
        IGroup AddGroup();
        IGap AddGap();
        IImage AddImage(Graphics.Image image);
        ITable AddTable();
        void AddPageBreak();
    }
}

namespace Infragistics.Documents.Reports.Report.Grid
{
    public interface IGridColumn
    {
        Width Width { get; set; }
    }

    public interface IGridCell
    {
        int ColSpan { get; set; }
        ContentAlignment Alignment { get; set; }
        Background Background { get; set; }
        Borders Borders { get; set; }
        Paddings Paddings { get; set; }
        IQuickText AddQuickText(string text);
        IText AddText();
        IGrid AddGrid();
        IImage AddImage(Graphics.Image image);
        ITable AddTable();
    }

    public interface IGridRow
    {
        Margins Margins { get; set; }
        Background Background { get; set; }
        IGridCell AddCell();
    }

    /// <summary>Rows of cells under columns of fixed, relative or automatic width.</summary>
    public interface IGrid
    {
        bool KeepSolid { get; set; }
        Borders Borders { get; set; }
        Margins Margins { get; set; }
        Paddings Paddings { get; set; }
        IGridColumn AddColumn();
        IGridRow AddRow();
    }
}

namespace Infragistics.Documents.Reports.Report.Table
{
    public interface ITableCell
    {
        Width Width { get; set; }
        ContentAlignment Alignment { get; set; }
        Background Background { get; set; }
        Borders Borders { get; set; }
        IText AddText();
        IQuickText AddQuickText(string text);
    }

    public interface ITableRow
    {
        ITableCell AddCell();
    }

    /// <summary>Rows of cells, each row sharing its width among its cells.</summary>
    public interface ITable
    {
        Margins Margins { get; set; }
        Borders Borders { get; set; }
        ITableRow AddRow();
    }
}

namespace Infragistics.Documents.Reports.Report.Text
{
    /// <summary>The size text takes.</summary>
    public struct TextSize
    {
        public TextSize(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public float Width { get; private set; }
        public float Height { get; private set; }
    }

    /// <summary>Text made of runs, each with its own style, wrapped to the width it gets.</summary>
    public interface IText
    {
        Style Style { get; set; }
        TextAlignment Alignment { get; set; }
        Borders Borders { get; set; }
        Margins Margins { get; set; }
        Paddings Paddings { get; set; }
        Width Width { get; set; }
        void AddContent(string text);
        void AddContent(string text, Style style);
        void AddLineBreak();
        TextSize Measure();
    }
}

namespace Infragistics.Documents.Reports.Report.QuickText
{
    /// <summary>One line-wrapped string in one font and brush.</summary>
    public interface IQuickText
    {
        string Text { get; set; }
        Font Font { get; set; }
        Brush Brush { get; set; }
        Margins Margins { get; set; }
        TextAlignment Alignment { get; set; }
    }
}

namespace Infragistics.Documents.Reports.Report.Projection
{
    /// <summary>A laid-out page.</summary>
    public interface IProjectionPage
    {
        float Width { get; }
        float Height { get; }
        void Draw(Graphics.Graphics graphics);
    }

    public interface IProjectionPageCollection : IEnumerable<IProjectionPage>
    {
        int Count { get; }
        IProjectionPage this[int index] { get; }
    }
}
