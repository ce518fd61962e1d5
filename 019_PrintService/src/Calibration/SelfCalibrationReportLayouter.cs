/*
 * Lays out a self-calibration certificate for one SelfCalibrationEvent as a single section of an
 * Infragistics report. The constructor keeps the event and a page size, and AddToReport then
 * appends blocks to the section in reading order: header, titled blocks of label/value grids, the
 * calibration table with its footnotes, fixed texts and the page footer. Static fonts, brushes and
 * pens are shared by all helpers, so every block uses the same typography. AddTextFormat splits
 * resource format strings so literal text prints black and inserted values print in the highlight
 * colour.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Infragistics.Documents.Reports.Graphics;
using Infragistics.Documents.Reports.Report;
using Infragistics.Documents.Reports.Report.Grid;
using Infragistics.Documents.Reports.Report.QuickText;
using Infragistics.Documents.Reports.Report.Section;
using Infragistics.Documents.Reports.Report.Table;
using Infragistics.Documents.Reports.Report.Text;
using Infragistics.Documents.Reports.Utils;

namespace Jalvirio.Fdm.Common.PrintService.Calibration
{
    using BrandingResources = EH.Fdm.Common.Branding.Properties.Resources;
    using Resources = Jalvirio.Fdm.Common.Resources.PrintService.Resources;

    internal class SelfCalibrationReportLayouter
    {
        /// <summary>
        /// Font family and point sizes shared by every block; TEXT_FONT_SIZE also serves as the
        /// standard vertical gap between blocks.
        /// </summary>
        private const string FONT_NAME = "Arial";
        private const float TITLE_FONT_SIZE = 18f;
        private const float SUBTITLE_FONT_SIZE = 11f;
        private const float TEXT_FONT_SIZE = 10f;
        private const float FOOTER_FONT_SIZE = 6f;

        private static readonly Font TitleFont = new Font(FONT_NAME, TITLE_FONT_SIZE);
        private static readonly Font SubtitleFont = new Font(FONT_NAME, SUBTITLE_FONT_SIZE, FontStyle.Bold);
        private static readonly Font TextFont = new Font(FONT_NAME, TEXT_FONT_SIZE);
        private static readonly Font SmallFont = new Font(FONT_NAME, FOOTER_FONT_SIZE);
        /// <summary>
        /// Light fill used behind the header cells of the calibration table.
        /// </summary>
        private static readonly Color Background = new Color(230, 236, 240);
        /// <summary>
        /// Brush for data values, so measured and device data stand out from black labels.
        /// </summary>
        private static readonly Brush HighlightText = new SolidColorBrush(new Color(0, 124, 170));
        private static readonly Pen BorderPen = new Pen(Colors.Black, 1.3f);
        private const float TEXT_LINE_SPACING = 1f;

        /// <summary>
        /// The event whose CalibrationInfo and Timestamp supply every value printed on the
        /// certificate.
        /// </summary>
        private readonly SelfCalibrationEvent _selfCalibrationEvent;
        private readonly PageSize _pageSize;

        /// <summary>
        /// Only the event is checked for null; the page size is stored as given and applied when
        /// the section is created.
        /// </summary>
        public SelfCalibrationReportLayouter(SelfCalibrationEvent selfCalibrationEvent, PageSize pageSize)
        {
            if (selfCalibrationEvent == null)
            {
                throw new ArgumentNullException("selfCalibrationEvent");
            }
            _selfCalibrationEvent = selfCalibrationEvent;
            _pageSize = pageSize;
        }

        /// <summary>
        /// Each call adds one new section, and the layout engine stacks content in the order it is
        /// added. Reordering these calls reorders the printed certificate, and the fixed gaps (70
        /// after the header, 25 between blocks) set the vertical spacing.
        /// </summary>
        public void AddToReport(Report report)
        {
            ISection section = CreateSection(report);
            AddHeader(section);
            AddGap(section, 70);
            AddSubtitle(section, Resources.SelfCalibrationReport_GeneralInformation);
            AddGeneralInformation(section);
            AddGap(section, 25);
            AddSubtitle(section, Resources.SelfCalibrationReport_DeviceInformation);
            AddDeviceInformation(section);
            AddGap(section, 25);
            AddSubtitle(section, Resources.SelfCalibrationReport_Procedure);
            AddProcedure(section);
            AddGap(section, 25);
            AddSubtitle(section, Resources.SelfCalibrationReport_CalibrationMethod);
            AddCalibrationMethod(section);
            AddGap(section, 25);
            AddSubtitle(section, Resources.SelfCalibrationReport_Calibration);
            AddCalibration(section);
            AddGap(section, 20);
            AddCalibrationTexts(section);
            AddGap(section, TEXT_FONT_SIZE);
            AddFooter(section);
        }
        
        #region Layout
        /// <summary>
        /// Fixed portrait layout with 45-point margins on every side; AddFooter places the page
        /// number relative to these margins.
        /// </summary>
        private ISection CreateSection(Report report)
        {
            ISection section = report.AddSection();
            section.PageSize = _pageSize;
            section.PageAlignment.Horizontal = Alignment.Left;
            section.PageAlignment.Vertical = Alignment.Top;
            section.PageMargins = new Margins(45, 45, 45, 45);
            section.PageOrientation = PageOrientation.Portrait;
            return section;
        }

        /// <summary>
        /// Two equal-width columns: the certificate title on the left in the highlight colour, and
        /// the branding logo right-aligned on the right.
        /// </summary>
        private void AddHeader(ISection section)
        {
            IGrid header = section.AddGrid();
            IGridColumn left = header.AddColumn();
            left.Width = new RelativeWidth(50f);
            IGridColumn right = header.AddColumn();
            right.Width = new RelativeWidth(50f);

            IGridRow headerRow = header.AddRow();
            IGridCell leftHeaderCell = headerRow.AddCell();
            leftHeaderCell.Alignment = new ContentAlignment(Alignment.Left, Alignment.Middle);
            IQuickText headerText = leftHeaderCell.AddQuickText(Resources.SelfCalibrationReport_Certificate);
            headerText.Font = TitleFont;
            headerText.Brush = HighlightText;
            IGridCell headerCell = headerRow.AddCell();
            headerCell.Alignment = ContentAlignment.Right;
            // The logo is converted to RGB and stored with JPEG compression set to 100.
            Infragistics.Documents.Reports.Graphics.Image image = new Infragistics.Documents.Reports.Graphics.Image(BrandingResources.Logo);
            image.Preferences.Converter = ImageConverters.RGB;
            image.Preferences.Compressor = new JPEGCompressor(100);
            IImage img = headerCell.AddImage(image);
            // Only the width is fixed, at 35% of the page width, and KeepRatio derives the height
            // from it. For example, a page 595 points wide gives a logo about 208 points wide.
            img.Width = new FixedWidth(section.PageSize.Width * 0.35f);
            img.KeepRatio = true;
        }

        private void AddGap(ISection section, float height)
        {
            IGap gap = section.AddGap();
            gap.Height = new FixedHeight(height);
        }
        
        /// <summary>
        /// The subtitle is underlined by a bottom border using the 1.3-point BorderPen. It always
        /// ends with a text-size gap, so callers add no spacing between a subtitle and its content.
        /// </summary>
        private void AddSubtitle(ISection section, String subTitle)
        {
            IText subtitle = section.AddText();
            subtitle.Borders.Bottom = new Border(BorderPen);
            subtitle.Alignment = TextAlignment.Left;
            subtitle.Style.Font = SubtitleFont;
            subtitle.AddContent(subTitle);
            AddGap(section, TEXT_FONT_SIZE);
        }

        /// <summary>
        /// Order number and customer order number go through the fallback and print "---" when
        /// missing; the certificate number is printed as it is.
        /// </summary>
        private void AddGeneralInformation(ISection section)
        {
            IGrid grid = CreateGrid(section);

            IAdditionalCalibrationInfo info = _selfCalibrationEvent.CalibrationInfo;
            AddGridRow(grid, Resources.SelfCalibrationReport_CertificateNumber, info.CertificateNumber);
            // The date of issue is the event's timestamp, not the time of printing; the footer
            // shows the printing time instead.
            AddGridRow(grid, Resources.SelfCalibrationReport_DateOfIssue, DateTimeFormatter.DateTimeFullString(_selfCalibrationEvent.Timestamp));
            AddGridRow(grid, Resources.SelfCalibrationReport_OrderNumberAndPosition, GetTextWithFallback(info.EhOrderNumber));
            AddGridRow(grid, Resources.SelfCalibrationReport_CustomerOrderNumber, GetTextWithFallback(info.CustomerOrderNumber));
        }

        /// <summary>
        /// Device name, order code, serial number and tag are passed without fallback, so an empty
        /// value leaves an empty cell. Only the extended order code falls back to "---".
        /// </summary>
        private void AddDeviceInformation(ISection section)
        {
            IGrid grid = CreateGrid(section);

            IAdditionalCalibrationInfo info = _selfCalibrationEvent.CalibrationInfo;
            AddGridRow(grid, Resources.SelfCalibrationReport_DeviceName, info.DeviceName);
            AddGridRow(grid, Resources.SelfCalibrationReport_OrderCode, info.OrderCode);
            AddGridRow(grid, Resources.SelfCalibrationReport_SerialNumber, info.SerialNumber);
            AddGridRow(grid, Resources.SelfCalibrationReport_ExtendedOrderCode, GetTextWithFallback(info.ExtendedOrderCode));
            AddGridRow(grid, Resources.SelfCalibrationReport_Tagging, info.DeviceTag);
        }

        /// <summary>
        /// The procedure description is a fixed resource text; only the reference certificate
        /// number comes from the event.
        /// </summary>
        private void AddProcedure(ISection section)
        {
            IGrid grid = CreateGrid(section);
            AddGridRow(grid, Resources.SelfCalibrationReport_ProcedureDescription, Resources.SelfCalibrationReport_BuiltInCeramicReference);
            AddGridRow(grid, Resources.SelfCalibrationReport_CertificateNumber, GetTextWithFallback(_selfCalibrationEvent.CalibrationInfo.BuildInCeramicReference));
        }

        /// <summary>
        /// Reference temperature and uncertainty are formatted with info.Decimal decimal places and
        /// given the translated unit. They then fill placeholders 0 and 1 of the description text,
        /// where AddTextFormat highlights them.
        /// </summary>
        private void AddCalibrationMethod(ISection section)
        {
            IAdditionalCalibrationInfo info = _selfCalibrationEvent.CalibrationInfo;
            string referenceTemperature = MeasurementFormatter.ConvertFloat(info.ReferenceTemperatur, info.Decimal);
            string uncertainty = MeasurementFormatter.ConvertFloat(info.Uncertainty, info.Decimal);
            AddTextFormat(section.AddText(), Resources.SelfCalibrationReport_DescriptionText, 
                referenceTemperature + " " + TranslationHelper.GetCalibrationUnit(info.TemperatureUnit), 
                uncertainty + " " + TranslationHelper.GetCalibrationUnit(info.TemperatureUnit));
        }

        /// <summary>
        /// Writes the uncertainty message, then a nine-column table with a title row, a unit row
        /// and one value row, then two footnotes keyed "1)" and "2)" to the markers in the title
        /// row.
        /// </summary>
        private void AddCalibration(ISection section)
        {
            IText message = section.AddText();
            message.Style.Font = TextFont;
            message.AddContent(Resources.SelfCalibrationReport_MeasurementUncertaintyMessage);
            AddGap(section, TEXT_FONT_SIZE);

            IGrid grid = section.AddGrid();
            // The grid itself draws only the bottom and right edges. Each cell draws its own top
            // and left edges, so together they form a complete ruled table.
            grid.Borders = new Borders()
                            {
                                Bottom = new Border(Infragistics.Documents.Reports.Graphics.Pens.Black),
                                Right = new Border(Infragistics.Documents.Reports.Graphics.Pens.Black)
                            };
            // The relative widths add up to 100 (10+13+13+11+14+7.5+7.5+13+11), so each value is a
            // percentage of the table width. The two 7.5 columns hold the lower and upper
            // allowed-deviation limits.
            AddRelativeColumns(grid,
                new []
                    {
                        10, 13, 13, 11, 14, 7.5f, 7.5f, 13, 11
                    });

            IGridRow rowTitle = grid.AddRow();
            AddHeaderCell(rowTitle, Resources.SelfCalibrationReport_OperatingHours);
            AddHeaderCell(rowTitle, Resources.SelfCalibrationReport_ReferenceTemperature);
            AddHeaderCellWithFootNote(rowTitle, Resources.SelfCalibrationReport_MeasuredTemperature,"1)");
            AddHeaderCellWithFootNote(rowTitle, Resources.SelfCalibrationReport_Deviation,"2)");
            AddHeaderCell(rowTitle, Resources.SelfCalibrationReport_Uncertainty);
            // The title and unit rows each have eight cells, because the max-allowed-deviation
            // cell spans two columns. The value row has nine cells, one for each limit.
            IGridCell cell = AddHeaderCell(rowTitle, Resources.SelfCalibrationReport_MaxAllowedDeviation);
            cell.ColSpan = 2;
            AddHeaderCell(rowTitle, Resources.SelfCalibrationReport_Assessment);
            AddHeaderCell(rowTitle, Resources.SelfCalibrationReport_CalibrationId);

            IAdditionalCalibrationInfo info = _selfCalibrationEvent.CalibrationInfo;

            // One shared unit string, for example "(°C)" for Celsius, is used for every
            // temperature column.
            string unit = "(" + TranslationHelper.GetCalibrationUnit(info.TemperatureUnit) + ")";

            IGridRow rowUnits = grid.AddRow();
            AddHeaderCell(rowUnits, "(" + Resources.SelfCalibrationReport_HoursUnit + ")");
            AddHeaderCell(rowUnits, unit);
            AddHeaderCell(rowUnits, unit);
            AddHeaderCell(rowUnits, unit);
            AddHeaderCell(rowUnits, unit);
            cell = AddHeaderCell(rowUnits, unit);
            cell.ColSpan = 2;
            // Assessment and calibration id have no unit; empty cells keep the header shading and
            // borders across the row.
            AddHeaderCell(rowUnits, string.Empty);
            AddHeaderCell(rowUnits, string.Empty);

            IGridRow rowValues = grid.AddRow();
            // Operating hours and the calibration id use the invariant culture, so they never get
            // locale-specific digit grouping.
            AddTextCell(rowValues, info.OperationHour.ToString(CultureInfo.InvariantCulture));
            AddTextCell(rowValues, MeasurementFormatter.ConvertFloat(info.ReferenceTemperatur, info.Decimal));
            AddTextCell(rowValues, MeasurementFormatter.ConvertFloat(info.MeasuredTemperatur, info.Decimal));
            AddTextCell(rowValues, MeasurementFormatter.ConvertFloat(info.Deviation, info.Decimal));
            AddTextCell(rowValues, MeasurementFormatter.ConvertFloat(info.Uncertainty, info.Decimal));
            AddTextCell(rowValues, MeasurementFormatter.ConvertFloat(info.LowerAllowedDeviationLimit, info.Decimal));
            cell = AddTextCell(rowValues, MeasurementFormatter.ConvertFloat(info.UpperAllowedDeviationLimit, info.Decimal));
            // Replacing the borders keeps only the top edge and drops the left one that
            // AddTextCell set. The lower and upper limits therefore read as one box under the
            // spanned header.
            cell.Borders = new Borders()
                               {
                                   Top = new Border(Infragistics.Documents.Reports.Graphics.Pens.Black)
                               };
            AddTextCell(rowValues, TranslationHelper.GetCalibrationAssessment(info.Assessment));
            AddTextCell(rowValues, info.CalibrationId.ToString(CultureInfo.InvariantCulture));
            AddGap(section, TEXT_FONT_SIZE);

            // The adjustment value is formatted like the table values and inserted as the first
            // placeholder of footnote 1's format text.
            String adjustment = MeasurementFormatter.ConvertFloat(info.Adjustment, info.Decimal) + " " + TranslationHelper.GetCalibrationUnit(info.TemperatureUnit);
            AddFootNoteText(section, "1)", Resources.SelfCalibrationReport_AdjustmentText, adjustment);
            AddGap(section, TEXT_FONT_SIZE);
            AddFootNoteText(section, "2)", Resources.SelfCalibrationReport_DeviationHint);
        }

        /// <summary>
        /// Adds one relative-width column per entry, in array order. Their sum sets the
        /// proportions, as in the 100-total array used by the calibration table.
        /// </summary>
        private static void AddRelativeColumns(IGrid grid, float[] columnWidth)
        {
            foreach (double width in columnWidth)
            {
                float w = (float) width;
                IGridColumn column = grid.AddColumn();
                column.Width = new RelativeWidth(w);
            }
        }

        /// <summary>
        /// Header cells are shaded and draw only their top and left borders, so the grid's right
        /// and bottom borders close the table. The cell is returned so the caller can set ColSpan.
        /// </summary>
        private static IGridCell AddHeaderCell(IGridRow row, String text)
        {
            IGridCell cell = row.AddCell();
            cell.Borders = new Borders()
                               {
                                   Top = new Border(Infragistics.Documents.Reports.Graphics.Pens.Black),
                                   Left = new Border(Infragistics.Documents.Reports.Graphics.Pens.Black)
                               };
            cell.Background = new Background(Background);
            IQuickText quicktext = cell.AddQuickText(text);
            quicktext.Font = TextFont;
            quicktext.Margins = new Margins(3.5f, 2f, 2f, 2f);

            return cell;
        }

        /// <summary>
        /// Builds a small table inside the cell, with one row per whitespace-separated word of the
        /// header text. The last row gets an extra cell with the footnote marker in the small font.
        /// For example, a two-word title gives two rows, and the second row is followed by "1)".
        /// </summary>
        private static void AddHeaderCellWithFootNote(IGridRow row,String text, String footnote)
        {
            IGridCell cell = row.AddCell();
            cell.Borders = new Borders()
                               {
                                   Top = new Border(Infragistics.Documents.Reports.Graphics.Pens.Black),
                                   Left = new Border(Infragistics.Documents.Reports.Graphics.Pens.Black)
                               };
            cell.Background = new Background(Background);
            ITable table = cell.AddTable();
            table.Margins = new Margins(2);

            // Split() with no arguments splits on any whitespace, so consecutive spaces yield
            // empty words and therefore empty rows.
            String[] texts = text.Split();
            for (int i = 0; i < texts.Length; i++)
            {
                ITableRow rowTable = table.AddRow();
                ITableCell quToCell = rowTable.AddCell();
                quToCell.Alignment = new ContentAlignment(Alignment.Left, Alignment.Top);
                IText lt = quToCell.AddText();
                lt.AddContent(texts[i], new Style(TextFont, Infragistics.Documents.Reports.Graphics.Brushes.Black));
                // Each word cell is fixed to its measured width, so the marker cell sits right
                // after the last word instead of being pushed to the cell's far edge.
                float w = MeasureText(texts[i], TextFont);
                quToCell.Width = new FixedWidth(w);

                if (i == texts.Length - 1)
                {
                    ITableCell tq = rowTable.AddCell();
                    tq.Alignment = new ContentAlignment(Alignment.Left, Alignment.Top);
                    IText qt = tq.AddText();
                    qt.AddContent(footnote, new Style(SmallFont, Infragistics.Documents.Reports.Graphics.Brushes.Black));
                }
            }
        }

        /// <summary>
        /// Measures text in pixels with WinForms TextRenderer, using the native equivalent of the
        /// report font. It converts the result to points and subtracts a fixed 6.5 points.
        /// </summary>
        private static float MeasureText(string text, Infragistics.Documents.Reports.Graphics.Font font)
        {
            System.Drawing.Size size = TextRenderer.MeasureText(text, font.ToNative());
            float width = Converter.PixelsToPoints(size.Width) - 6.5f;
            return width;
        }

        /// <summary>
        /// Value cells use the highlight brush and a wider left margin (6 points) than header cells
        /// (3.5 points); like header cells, they draw only their top and left borders.
        /// </summary>
        private static IGridCell AddTextCell(IGridRow row, String text)
        {
            IGridCell cell = row.AddCell();
            cell.Borders = new Borders()
                               {
                                   Top = new Border(Infragistics.Documents.Reports.Graphics.Pens.Black),
                                   Left = new Border(Infragistics.Documents.Reports.Graphics.Pens.Black)
                               };
            IQuickText quicktext = cell.AddQuickText(text);
            quicktext.Font = TextFont;
            quicktext.Brush = HighlightText;
            quicktext.Margins = new Margins(6, 2, 2, 2);

            return cell;
        }

        private static void AddTextCellWithFootnote(IGridRow row, string text, string footnote)
        {
            IGridCell cell = row.AddCell();
            cell.Borders = new Borders()
                               {
                                   Top = new Border(Infragistics.Documents.Reports.Graphics.Pens.Black),
                                   Left = new Border(Infragistics.Documents.Reports.Graphics.Pens.Black)
                               };
            IGrid grid = cell.AddGrid();
            grid.Margins = new Margins(2);
            IGridColumn column1 = grid.AddColumn();
            IGridColumn column2 = grid.AddColumn();
            column1.Width = new FixedWidth(10);
            column2.Width = AutoWidth.Instance;

            IGridRow rowTable = grid.AddRow();
            IGridCell quToCell = rowTable.AddCell();
            quToCell.Alignment = new ContentAlignment(Alignment.Left, Alignment.Top);
            IText qt = quToCell.AddText();
            qt.AddContent(footnote, new Style(SmallFont, Infragistics.Documents.Reports.Graphics.Brushes.Black));
            IGridCell contentCell = rowTable.AddCell();
            contentCell.Alignment = new ContentAlignment(Alignment.Left, Alignment.Top);
            IText contenText = contentCell.AddText();
            contenText.AddContent(text, new Style(TextFont, HighlightText));
        }

        /// <summary>
        /// Lays out a footnote as a two-column grid: a 10-point column for the small marker and an
        /// auto-width column for the text. The text is filled through AddTextFormat, so args
        /// replace numbered placeholders and are highlighted.
        /// </summary>
        private void AddFootNoteText(ISection section, String footnoteNumber, String formatString, params String[] args)
        {
            IGrid grid = section.AddGrid();
            IGridColumn column1 = grid.AddColumn();
            IGridColumn column2 = grid.AddColumn();
            column1.Width = new FixedWidth(10);
            column2.Width = AutoWidth.Instance;

            IGridRow rowTable = grid.AddRow();
            IGridCell quToCell = rowTable.AddCell();
            quToCell.Alignment = new ContentAlignment(Alignment.Left, Alignment.Top);
            IText qt = quToCell.AddText();
            qt.AddContent(footnoteNumber, new Style(SmallFont, Infragistics.Documents.Reports.Graphics.Brushes.Black));
            IGridCell contentCell = rowTable.AddCell();
            contentCell.Alignment = new ContentAlignment(Alignment.Left, Alignment.Top);
            IText contenText = contentCell.AddText();
            AddTextFormat(contenText, formatString, args);
        }

        /// <summary>
        /// Compliance and electronic-generation statements in the body font, a 15-point gap, and
        /// then the branding contact data in the small font.
        /// </summary>
        private void AddCalibrationTexts(ISection section)
        {
            IQuickText text = section.AddQuickText(Resources.SelfCalibrationReport_Compliance);
            text.Font = TextFont;
            text = section.AddQuickText(Resources.SelfCalibrationReport_GeneratedElectronically);
            text.Font = TextFont;

            AddGap(section, TEXT_FONT_SIZE + 5); 

            IText devIscon = section.AddText();
            devIscon.Style.Font = SmallFont;
            devIscon.AddContent(BrandingResources.ContactData); 
        }

        /// <summary>
        /// Configures page numbering from the resource template and adds a footer with the print
        /// timestamp. Because it works on the section's page settings, it is called last, after the
        /// section has been created.
        /// </summary>
        private static void AddFooter(ISection section)
        {
            section.PageNumbering.Template = Resources.SelfCalibrationReport_PageXofY;
            // SkipFirst is false, so the page number also appears on the first page.
            section.PageNumbering.SkipFirst = false;
            section.PageNumbering.Alignment = new PageNumberAlignment(Alignment.Left, Alignment.Bottom);
            section.PageNumbering.Format = PageNumberFormat.Decimal;
            section.PageNumbering.Style.Font = TextFont;
            // With the 45-point margins, the number sits 25 points from the left edge, and OffsetY
            // of -45 moves it up by the bottom margin.
            section.PageNumbering.OffsetX = section.PageMargins.Left - 20;
            section.PageNumbering.OffsetY = -section.PageMargins.Bottom;

            ISectionFooter footer = section.AddFooter();
            IText text = footer.AddText(0, 0);
            text.Alignment = TextAlignment.Right;
            text.Style.Font = TextFont;
            // DateTime.Now is read when the layout is built, so the footer records when the
            // certificate was generated, not the calibration time.
            text.AddContent(DateTimeFormatter.DateTimeFullString(DateTime.Now)); 
            // The footer height is set to the measured height of its single text line, so it
            // reserves only that much space at the page bottom.
            footer.Height = text.Measure().Height; 
        }
        #endregion

        #region Common
        
        /// <summary>
        /// Two-column label/value grid: the relative widths 0.4 and 0.6 split the row 40% to 60%.
        /// </summary>
        private static IGrid CreateGrid(ISection section)
        {
            IGrid grid = section.AddGrid();
            IGridColumn leftColumn = grid.AddColumn();
            leftColumn.Width = new RelativeWidth(0.4f);
            IGridColumn rightColumn = grid.AddColumn();
            rightColumn.Width = new RelativeWidth(0.6f);
            return grid;
        }

        /// <summary>
        /// A null rightBrush falls back to the highlight colour, so by default labels print black
        /// and values print in the highlight colour. The 0/1 vertical margin adds a 1-point spacing
        /// between rows.
        /// </summary>
        private static void AddGridRow(IGrid grid, string left, string right, Brush rightBrush = null)
        {
            IGridRow row = grid.AddRow();
            row.Margins = new VerticalMargins(0, 1);
            IGridCell leftGridCell = row.AddCell();
            IQuickText text = leftGridCell.AddQuickText(left);
            text.Font = TextFont;
            IGridCell cell = row.AddCell();
            text = cell.AddQuickText(right);
            text.Font = TextFont;
            text.Brush = rightBrush ?? HighlightText;
        }
        #endregion

        /// <summary>
        /// Walks the format string once: characters collect in a buffer, '{' flushes collected
        /// literal text in black, and '}' parses the collected digits as an index into args and
        /// adds that argument in the highlight colour. For example, "Ref {0} ±{1}" gives "Ref "
        /// black, args[0] highlighted, " ±" black, args[1] highlighted.
        /// </summary>
        private void AddTextFormat(IText text, String format, params String[] args)
        {
            text.Alignment = TextAlignment.Justify;
            var buffer = new StringBuilder();
            for (int i = 0; i < format.Length; i++)
            {
                if ('}' == format[i])
                {
                    // Only plain integer placeholders work: a specifier such as {0:N} or an empty
                    // {} makes int.Parse throw, and an index at or past args.Length throws when
                    // args is read.
                    int index = int.Parse(buffer.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture);
                    text.AddContent(args[index], new Style(TextFont, HighlightText));
                    buffer = new StringBuilder();
                }
                else if ('{' == format[i])
                {
                    if (0 < buffer.Length)
                    {
                        text.AddContent(buffer.ToString(), new Style(TextFont, Infragistics.Documents.Reports.Graphics.Brushes.Black));
                        buffer = new StringBuilder();
                    }
                }
                else
                {
                    buffer.Append(format[i]);
                }
            }

            // Any literal text after the last placeholder, or the whole string if it has none, is
            // flushed here in black.
            if (0 < buffer.Length)
            {
                text.AddContent(buffer.ToString(), new Style(TextFont, Infragistics.Documents.Reports.Graphics.Brushes.Black));
            }
        }

        /// <summary>
        /// Null and empty strings both print as "---"; whitespace-only text is returned unchanged.
        /// </summary>
        private static String GetTextWithFallback(String text)
        {
            return String.IsNullOrEmpty(text) ? "---" : text;
        }
    }
}
