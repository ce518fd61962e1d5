/*
 * Builds reports from visualization templates, the audit trail, program logbooks and live-view
 * templates, then either publishes them as PDF files or renders their pages to a printer. Most
 * entry points follow one path: choose printer or PDF settings, build a PrintJobContext that fixes
 * font, logo, quality-assurance footer and progress reporting, and fill an empty report with one
 * section per column group or logbook. The finished report is then handed to Publish or
 * SendToPrinter. Failures in the report builders, in Publish and in SendToPrinter are logged and
 * raised through ActionFailed rather than thrown, and a builder that fails returns null so the
 * output step is skipped. Self-calibration export is handed to a workflow kept in a field, so that
 * it can be cancelled later.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Infragistics.Documents.Reports.Graphics;
using Infragistics.Documents.Reports.Report;
using Infragistics.Documents.Reports.Report.Grid;
using Infragistics.Documents.Reports.Report.Section;
using Infragistics.Documents.Reports.Report.Text;
using Infragistics.Win.Printing;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.PrintService.Calibration;
using Jalvirio.Fdm.Common.PrintService.ProgramLogbook;
using Jalvirio.Fdm.Common.PrintService.TableAdapter;
using Jalvirio.Shared.Logging;
using Font = Infragistics.Documents.Reports.Graphics.Font;
using Margins = Infragistics.Documents.Reports.Report.Margins;
using PrintDocument = Jalvirio.Fdm.Common.BusinessEntities.PrintDocument;

namespace Jalvirio.Fdm.Common.PrintService
{
    using Resources = Jalvirio.Fdm.Common.Resources.PrintService.Resources;

    /// <summary>
    /// Prints visualization templates, the audit trail and program logbooks to a printer or to PDF files:
    /// the table generator and the table adapters load the data, the layout goes into a report that is
    /// published as PDF or whose pages are sent to the printer.
    /// </summary>
    public class PrintService : IPrintService
    {
        /// <summary>
        /// Point size of every printed text; a custom font only supplies the font name.
        /// </summary>
        private const float FontSize = 8.15f;
        /// <summary>
        /// Font name used when the job has no custom font.
        /// </summary>
        private const string DefaultFontName = "Arial";

        private readonly IDatabaseService _databaseService;
        private readonly IOptionService _optionService;
        private readonly IAccessControlService _accessControlService;
        private readonly IAuditTrailService _auditTrailService;
        private readonly ITopologyService _topologyService;
        private readonly EventLogger _logger = EventLogger.Instance;
        /// <summary>
        /// Holds the most recent self-calibration export so that CancelPrintSelfCalibrationToPdf
        /// can reach it; each new export replaces it.
        /// </summary>
        private SelfCalibrationPrintWorkflow _selfCalibrationWorkflow;

        public PrintService(IDatabaseService databaseService, IOptionService optionService, IAccessControlService accessControlService,
            IAuditTrailService auditTrailService, ITopologyService topologyService)
        {
            _databaseService = databaseService;
            _optionService = optionService;
            _accessControlService = accessControlService;
            _auditTrailService = auditTrailService;
            _topologyService = topologyService;
        }

        /// <summary>
        /// Raised instead of an exception when a report can't be built, published or printed; the
        /// status tells which step failed.
        /// </summary>
        public event EventHandler<PrintServiceEventArgs> ActionFailed;

        public event EventHandler<ProgressEventArgs> Progress;

        /// <summary>
        /// Handed to every TableGenerator; it stays null until someone sets it.
        /// </summary>
        public IMessageService MessageService { get; set; }

        public void Print(IVisualizationTemplate visualizationTemplate, DateTime beginTimestamp, DateTime endTimestamp, OutputSettings outputSettings)
        {
            // A single interval becomes a time slot list with one element.
            Print(visualizationTemplate, new List<IPeriod> { new Period(beginTimestamp, endTimestamp) }, outputSettings);
        }

        public void Print(IVisualizationTemplate visualizationTemplate, IList<IPeriod> timeslots, OutputSettings outputSettings)
        {
            // The template's own printer setting takes precedence over the global one.
            IPrinterSettings settings = visualizationTemplate.PrinterSetting ?? _optionService.PrinterSetting;
            Report report = CreateReport(new[] { visualizationTemplate }, timeslots, outputSettings, settings);
            if (report != null)
            {
                // With ShowPreviewDialog set, the report is only previewed and not printed
                // directly; this path never shows the print dialog.
                SendToPrinter(report, settings, outputSettings.ShowPreviewDialog, false);
            }
        }

        public void PrintToPdf(IEnumerable<IVisualizationTemplate> visualizationTemplates, IEnumerable<IPeriod> timeslots, string fullFileName, OutputSettings outputSettings)
        {
            // The templates are copied into a list so the first one can be indexed. The time slots
            // are copied as well because every template walks them again.
            var templates = new List<IVisualizationTemplate>(visualizationTemplates);
            // Only the first template's PDF setting is used, and it applies to all templates. An
            // empty sequence, or a first template without a PDF setting, falls back to the global
            // PDF settings.
            IPrinterSettings settings = templates.Count > 0 && templates[0].PdfSetting != null ? templates[0].PdfSetting : _optionService.PdfExportSettings;
            Report report = CreateReport(templates, new List<IPeriod>(timeslots), outputSettings, settings);
            if (report != null)
            {
                Publish(report, fullFileName);
            }
        }

        public void PrintToPdf(ILiveViewTemplate visualizationTemplate, string fullFileName, OutputSettings outputSettings)
        {
            // Preview is passed as true. The report holds only the live-data header on a portrait
            // page, with an empty text as its body, and it is always published.
            var context = CreateContext(visualizationTemplate, visualizationTemplate.PdfSetting ?? _optionService.PdfExportSettings, true);
            Report report = new ReportFactory(_accessControlService).CreateEmptyReport();
            var header = new LiveDataDocumentHeader(_topologyService, visualizationTemplate);
            ISection section = CreateSection(report, context, false, header);
            section.AddQuickText(string.Empty).Font = CreateFont(context);
            Publish(report, fullFileName);
        }

        public void PrintAuditTrail(IAuditTrailEventFilter auditTrailEventFilter, IPrinterSettings printerSettings, bool showPrintDialogs)
        {
            // The audit trail is never previewed; the print dialog appears only when
            // showPrintDialogs is set.
            Report report = CreateAuditTrailReport(auditTrailEventFilter, printerSettings);
            if (report != null)
            {
                SendToPrinter(report, printerSettings, false, showPrintDialogs);
            }
        }

        public void PrintAuditTrailToPdf(IAuditTrailEventFilter auditTrailEventFilter, string dirName, string fileName)
        {
            // PDF export of the audit trail always uses the global PDF settings.
            Report report = CreateAuditTrailReport(auditTrailEventFilter, _optionService.PdfExportSettings);
            if (report != null)
            {
                Publish(report, Path.Combine(dirName, fileName));
            }
        }

        public void PrintProgramLogbook(IConfiguration configuration, string deviceName, IPeriod period, IPrinterSettings printerSettings, string programName)
        {
            // A programName narrows the logbook to that program, while null or empty prints every
            // program.
            Report report = CreateProgramLogbookReport(configuration, deviceName, period, printerSettings, programName);
            if (report != null)
            {
                SendToPrinter(report, printerSettings, false, false);
            }
        }

        public void PrintProgramLogbookToPdf(IConfiguration configuration, string deviceName, IPeriod period, IPrinterSettings printerSettings, string dirName, string fileName)
        {
            // No program filter is passed here, so every program in the period is exported.
            Report report = CreateProgramLogbookReport(configuration, deviceName, period, printerSettings, null);
            if (report != null)
            {
                Publish(report, Path.Combine(dirName, fileName));
            }
        }

        public IPrintDocument GenerateProgramLogbook(IConfiguration configuration, string deviceName, IPeriod period, IPrinterSettings printerSettings, string programName)
        {
            Report report = CreateProgramLogbookReport(configuration, deviceName, period, printerSettings, programName);
            // Null means the report could not be built, and ActionFailed has already been raised.
            if (report == null)
            {
                return null;
            }

            // The pages are generated now and returned with the document, whose PrintPage handler
            // serves them from this collection.
            var pages = new PageCollection(report.Generate());
            UltraPrintDocument document = CreatePrintDocument(printerSettings, pages);
            return new PrintDocument(document, pages);
        }

        public void PrintSelfCalibrationToPdfAsync(IEnumerable<SelfCalibrationEvent> events, SelfCalibrationExportOptions exportOptions, ISelfCalibrationExportProgressReporter progress)
        {
            // Each call builds a new workflow with A4 pages. Only the newest workflow can be
            // cancelled afterwards.
            _selfCalibrationWorkflow = new SelfCalibrationPrintWorkflow(_accessControlService, _auditTrailService,
                new ReportFactory(_accessControlService), progress, PageSizes.A4);
            _selfCalibrationWorkflow.StartExportToPdf(events, exportOptions);
        }

        public void CancelPrintSelfCalibrationToPdf()
        {
            // Does nothing before the first export has started.
            if (_selfCalibrationWorkflow != null)
            {
                _selfCalibrationWorkflow.Cancel();
            }
        }

        /// <summary>
        /// Raises the progress event of a print job.
        /// </summary>
        internal void RaiseProgress(Guid guid, int progress)
        {
            // Progress reports are dropped when there are no subscribers.
            if (Progress != null)
            {
                Progress(this, new ProgressEventArgs(progress, guid));
            }
        }

        private void RaiseActionFailed(PrintServiceStatus status, string message)
        {
            if (ActionFailed != null)
            {
                ActionFailed(this, new PrintServiceEventArgs(message, status));
            }
        }

        /// <summary>
        /// Lays out the tables the printer settings ask for, of each template and time slot, one after the other.
        /// </summary>
        private Report CreateReport(IList<IVisualizationTemplate> templates, IList<IPeriod> timeslots, OutputSettings outputSettings, IPrinterSettings settings)
        {
            try
            {
                // One report collects the output of all templates in order: values, reports,
                // events, batch channel values, then logbooks for each template.
                Report report = new ReportFactory(_accessControlService).CreateEmptyReport();
                // Set as soon as any template adds content, so one template with data is enough
                // for the whole report.
                bool hasContent = false;
                foreach (IVisualizationTemplate template in templates)
                {
                    // Each template gets its own context, so font, logo and footer follow that
                    // template.
                    PrintJobContext context = CreateContext(template, settings, outputSettings.ShowPreviewDialog);
                    context.StartProgress();

                    var generator = new TableGenerator(_databaseService, _topologyService, template, timeslots, MessageService, outputSettings);
                    // The batch table is built first because the header and the context need the
                    // batch tables and who started and stopped the batches.
                    generator.CreateBatchTable();
                    context.BatchesAvailable = generator.BatchesAvailable;
                    context.BatchStartedBy = generator.BatchStartedBy;
                    context.BatchStoppedBy = generator.BatchStoppedBy;
                    var header = new DataDocumentHeader(template, generator.BatchTables, timeslots, template.CustomFont, _topologyService);

                    // as the SavePdfDialog offers them: a batch template has values where it is one of measured
                    // values, and reports; a report template reports only; any other template values only
                    bool valuesOffered = template.ContainsBatchSetting ? template.TemplateType == Interfaces.Enums.AnalysisType.RawData : !template.IsReportTemplate;
                    bool reportsOffered = template.ContainsBatchSetting || template.IsReportTemplate;

                    // Values print only when the setting asks for them and the template offers
                    // them.
                    if (settings.PrintValues && valuesOffered)
                    {
                        generator.CreateValuesTable();
                        hasContent |= AddTable(report, generator.ValueTable, header, context, settings.TableLandScape);
                    }

                    if (settings.PrintReports && reportsOffered)
                    {
                        // The section layout writes straight into the report and counts as content
                        // without checking for rows.
                        if (settings.ReportLayout == ReportLayout.Sections)
                        {
                            var layouter = new SectionReportLayouter(_databaseService, _topologyService, template, settings, timeslots, outputSettings, DateTime.Now);
                            layouter.GenerateReportLayout(report);
                            hasContent = true;
                        }
                        else
                        {
                            // The report rows are read from ValueTable, just as the values are.
                            generator.CreateReportsTable();
                            hasContent |= AddTable(report, generator.ValueTable, header, context, settings.TableLandScape);
                        }
                    }

                    // Events print whenever the setting asks for them, whatever the template type.
                    if (settings.PrintEvents)
                    {
                        generator.CreateEventsTable();
                        hasContent |= AddTable(report, generator.EventTable, header, context, settings.TableLandScape);
                    }

                    // Channel values are added for every batch table, independent of the print
                    // settings.
                    foreach (BatchTable batchTable in generator.BatchTables)
                    {
                        hasContent |= AddTable(report, batchTable.ChannelValues, header, context, settings.TableLandScape);
                    }

                    if (settings.PrintProgramLogbook)
                    {
                        var logbookGenerator = new ProgramLogbookReportGenerator(_databaseService);
                        logbookGenerator.CreateReports(template, timeslots);
                        // Each logbook report found for the template and the time slots adds its
                        // own section.
                        foreach (ProgramLogbookReport logbookReport in logbookGenerator.ProgramReports)
                        {
                            AddProgramLogbook(report, logbookReport, context);
                            hasContent = true;
                        }
                    }

                    // Progress is completed before the error check, so it finishes even when the
                    // job fails.
                    context.CompleteProgress();

                    // A database error in any template discards the whole report, including
                    // content that earlier templates added.
                    if (generator.ErrorOccurred)
                    {
                        RaiseActionFailed(PrintServiceStatus.DatabaseError, string.Empty);
                        return null;
                    }
                }

                // When no table had rows and no layout or logbook was added, the caller gets
                // NoDataAvailable.
                if (!hasContent)
                {
                    RaiseActionFailed(PrintServiceStatus.NoDataAvailable, string.Empty);
                    return null;
                }

                return report;
            }
            catch (DatabaseException ex)
            {
                // Database failures and other failures are raised with different statuses, and
                // both end in a null report.
                _logger.Error(ex, "PrintService::CreateReport");
                RaiseActionFailed(PrintServiceStatus.DatabaseError, ex.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "PrintService::CreateReport");
                RaiseActionFailed(PrintServiceStatus.Error, ex.Message);
            }

            return null;
        }

        private Report CreateAuditTrailReport(IAuditTrailEventFilter auditTrailEventFilter, IPrinterSettings settings)
        {
            return CreateFilledReport(settings, "PrintService::CreateAuditTrailReport", (report, context) =>
            {
                var table = new AuditTrailTableAdapter(_auditTrailService, auditTrailEventFilter);
                // The audit trail table is printed in landscape only when settings exist and ask
                // for it.
                return AddTable(report, table, new SimpleDocumentHeader(Jalvirio.Fdm.Common.Resources.AuditTrail.Resources.Str_AuditTrail), context, settings != null && settings.TableLandScape);
            });
        }

        private Report CreateProgramLogbookReport(IConfiguration configuration, string deviceName, IPeriod period, IPrinterSettings settings, string programName)
        {
            return CreateFilledReport(settings, "PrintService::CreateProgramLogbookReport", (report, context) =>
            {
                var generator = new ProgramLogbookReportGenerator(_databaseService);
                generator.CreateReport(configuration, deviceName, period);
                bool hasContent = false;
                foreach (ProgramLogbookReport logbookReport in generator.ProgramReports)
                {
                    // An empty filter keeps every program.
                    if (string.IsNullOrEmpty(programName) || logbookReport.ProgramName == programName)
                    {
                        AddProgramLogbook(report, logbookReport, context);
                        hasContent = true;
                    }
                }

                return hasContent;
            });
        }

        /// <summary>
        /// Makes a report that <paramref name="addContent"/> fills and tells whether it added anything: raises
        /// NoDataAvailable when it added nothing and Error when it failed.
        /// </summary>
        private Report CreateFilledReport(IPrinterSettings settings, string caller, Func<Report, PrintJobContext, bool> addContent)
        {
            try
            {
                // There is no template here, so font, logo and footer come from the global
                // options.
                PrintJobContext context = CreateContext(null, settings, false);
                context.StartProgress();
                Report report = new ReportFactory(_accessControlService).CreateEmptyReport();
                // The delegate both fills the report and tells whether it added anything.
                bool hasContent = addContent(report, context);
                context.CompleteProgress();
                if (!hasContent)
                {
                    RaiseActionFailed(PrintServiceStatus.NoDataAvailable, string.Empty);
                    return null;
                }

                return report;
            }
            catch (Exception ex)
            {
                // The caller name tags the log entry, so each report kind can be told apart in the
                // log.
                _logger.Error(ex, caller);
                RaiseActionFailed(PrintServiceStatus.Error, ex.Message);
                return null;
            }
        }

        private PrintJobContext CreateContext(ITemplate template, IPrinterSettings settings, bool isPreview)
        {
            // A template overrides the options for font, logo and the logo flag. It overrides the
            // quality-assurance footer only when its nullable setting has a value.
            System.Drawing.Font customFont = template != null ? template.CustomFont : _optionService.CustomFont;
            System.Drawing.Image customLogo = template != null ? template.CustomLogo : _optionService.CustomLogo;
            bool printCustomLogo = template != null ? template.PrintCustomLogo : _optionService.PrintCustomLogo;
            bool printQualityAssuranceFields = template != null && template.PrintQualityAssuranceFields.HasValue
                ? template.PrintQualityAssuranceFields.Value
                : _optionService.PrintQualityAssuranceFields;
            // Missing settings force preview mode as well.
            return new PrintJobContext(this, isPreview || settings == null, customFont, customLogo, printCustomLogo, printQualityAssuranceFields)
            {
                PrinterSettings = settings
            };
        }

        private static Font CreateFont(PrintJobContext context)
        {
            // Only the typeface is taken over: a custom font of 12 points still prints at 8.15
            // points.
            return new Font(context.CustomFont != null ? context.CustomFont.Name : DefaultFontName, FontSize);
        }

        /// <summary>
        /// Adds a section with the page setup of the job, the document header on each page and the page number.
        /// </summary>
        private static ISection CreateSection(Report report, PrintJobContext context, bool landscape, IDocumentHeader documentHeader)
        {
            // Every section is A4, and only the orientation varies.
            ISection section = report.AddSection();
            section.PageSize = PageSizes.A4;
            section.PageOrientation = landscape ? PageOrientation.Landscape : PageOrientation.Portrait;
            section.PageMargins = context.PageMargins;

            Font font = CreateFont(context);
            var style = new Style(font, Brushes.Black);
            section.PageNumbering.Template = Resources.PrintService_PageXofY;
            section.PageNumbering.Alignment = new PageNumberAlignment(Alignment.Right, Alignment.Bottom);
            section.PageNumbering.Style = style;

            ISectionHeader header = section.AddHeader();
            // Repeat places the logo and the header lines on every page of the section.
            header.Repeat = true;
            float y = 0;
            if (context.PrintCustomLogo && context.CustomLogo != null)
            {
                header.AddImage(new Image(context.CustomLogo), 0, 0);
                // The logo's pixel height is converted to points: 96 pixels at 96 dpi give 72
                // points. A resolution below 1 is treated as 1 so there is no division by zero.
                y = context.CustomLogo.Height * 72f / Math.Max(1f, context.CustomLogo.VerticalResolution);
            }

            // Both CRLF and a bare LF end a header line. Each line moves down by 1.5 font sizes,
            // which is 12.225 points.
            foreach (string line in documentHeader.HeaderText.Split(new[] { Environment.NewLine, "\n" }, StringSplitOptions.None))
            {
                IText text = header.AddText(0, y);
                text.Style = style;
                text.AddContent(line);
                y += font.Size * 1.5f;
            }

            // One more font size separates the header from the body. Two lines without a logo give
            // 24.45 + 8.15 = 32.6 points, a value that is also stored in the context.
            context.HeaderHeight = y + font.Size;
            header.Height = context.HeaderHeight;

            // The footer is three font sizes high (24.45 points) and holds underscored blanks for
            // date and time, operator and QA responsible.
            if (context.PrintQualityAssuranceFields)
            {
                ISectionFooter footer = section.AddFooter();
                footer.Repeat = true;
                footer.Height = font.Size * 3;
                IText text = footer.AddText(0, 0);
                text.Style = style;
                text.AddContent(string.Format(CultureInfo.CurrentCulture, "{0}: ______   {1}: ______   {2}: ______",
                    Resources.Printout_Information_DateAndTime, Resources.Printout_Information_Operator, Resources.Printout_Information_QAResponsiable));
            }

            return section;
        }

        /// <summary>
        /// Lays out a table, one section for each set of columns that fits on a page, with the header row
        /// repeated before the rows. Returns false when the table has no rows.
        /// </summary>
        private static bool AddTable(Report report, IDataTable table, IDocumentHeader documentHeader, PrintJobContext context, bool landscape)
        {
            var pageInformation = table as IPageInformation;
            // Only tables that can also describe their page split are printed. A table without
            // rows adds nothing and returns false, which leaves the caller's hasContent unchanged.
            if (pageInformation == null || table.RowCount == 0)
            {
                return false;
            }

            PageSize pageSize = PageSizes.A4;
            Margins margins = context.PageMargins;
            // The usable width is the A4 side across the page minus the left and right margins,
            // and landscape uses the page height. It is stored in the context before the column
            // split reads it.
            context.PageWidth = (landscape ? pageSize.Height : pageSize.Width) - margins.Left - margins.Right;
            Font font = CreateFont(context);
            Font boldFont = new Font(font.Name, font.Size, FontStyle.Bold);

            // Each column group becomes its own section holding every row, so a wide table prints
            // all its rows once per group. Progress advances once per group.
            foreach (ColumnsPerPage columnsPerPage in pageInformation.GetColumnsPerPages(context.PageWidth))
            {
                ISection section = CreateSection(report, context, landscape, documentHeader);
                IGrid grid = section.AddGrid();
                grid.Borders = new Borders(new Pen(Colors.Black));
                foreach (ColumnInfo columnInfo in columnsPerPage.ColumnInfo)
                {
                    grid.AddColumn().Width = columnInfo.Width;
                }

                IGridRow headerRow = grid.AddRow();
                foreach (ColumnInfo columnInfo in columnsPerPage.ColumnInfo)
                {
                    IGridCell cell = headerRow.AddCell();
                    cell.Borders = new Borders(new Pen(Colors.Black));
                    // Header captions are found through each column's HeaderIndex, so a group can
                    // hold any subset of the columns.
                    cell.AddQuickText(table.HeaderRow[columnInfo.HeaderIndex]).Font = boldFont;
                }

                for (int rowIndex = 0; rowIndex < table.RowCount; rowIndex++)
                {
                    object[] dataRow = table.GetDataRow(rowIndex);
                    IGridRow row = grid.AddRow();
                    foreach (ColumnInfo columnInfo in columnsPerPage.ColumnInfo)
                    {
                        IGridCell cell = row.AddCell();
                        cell.Borders = new Borders(new Pen(Colors.Black));
                        // Rows shorter than the header get empty cells instead of an index error.
                        object value = columnInfo.HeaderIndex < dataRow.Length ? dataRow[columnInfo.HeaderIndex] : null;
                        var formatedValue = value as FormatedCellValue;
                        if (formatedValue != null)
                        {
                            // A default color value means the cell keeps no background.
                            if (!formatedValue.BackgroundColor.Equals(default(Color)))
                            {
                                cell.Background = new Background(formatedValue.BackgroundColor);
                            }

                            if (formatedValue.Alignment == CellValueAlignment.Right)
                            {
                                cell.Alignment = ContentAlignment.Right;
                            }

                            // The wrapped value is then formatted like any other value.
                            value = formatedValue.Value;
                        }

                        cell.AddQuickText(FormatValue(value)).Font = font;
                    }
                }

                context.IncreaseProgress();
            }

            return true;
        }

        private static string FormatValue(object value)
        {
            // Null prints as empty text and a DateTime uses the shared full date-time format. Any
            // other value uses the current culture, so 1.5 prints as 1,5 where the comma is the
            // decimal separator.
            if (value == null)
            {
                return string.Empty;
            }

            if (value is DateTime)
            {
                return DateTimeFormatter.DateTimeFullString((DateTime)value);
            }

            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Lays out a program logbook report: its text blocks and sample event tables, in order.
        /// </summary>
        private static void AddProgramLogbook(Report report, ProgramLogbookReport logbookReport, PrintJobContext context)
        {
            // The header text joins the generator's header lines for the report's tag with new
            // lines, and CreateSection splits them again.
            var header = new SimpleDocumentHeader(string.Join(Environment.NewLine,
                ProgramLogbookReportGenerator.GetProgramLogbookReportHeader(logbookReport.Tag)));
            // Logbooks are always printed in portrait, in one section per logbook report.
            ISection section = CreateSection(report, context, false, header);
            Font font = CreateFont(context);
            foreach (ProgramLogbookReportItem item in logbookReport.ReportItems)
            {
                if (item.TextBlock != null)
                {
                    foreach (string line in item.TextBlock)
                    {
                        section.AddQuickText(line).Font = font;
                    }
                }

                if (item.SampleEvent != null)
                {
                    IGrid grid = section.AddGrid();
                    for (int column = 0; column < item.SampleEvent.ColumnCount; column++)
                    {
                        // Every column gets the same relative width, and these grids carry no
                        // borders.
                        grid.AddColumn().Width = new RelativeWidth(1);
                    }

                    IGridRow headerRow = grid.AddRow();
                    foreach (string caption in item.SampleEvent.HeaderRow)
                    {
                        headerRow.AddCell().AddQuickText(caption).Font = font;
                    }

                    for (int rowIndex = 0; rowIndex < item.SampleEvent.RowCount; rowIndex++)
                    {
                        IGridRow row = grid.AddRow();
                        foreach (object value in item.SampleEvent.GetDataRow(rowIndex))
                        {
                            row.AddCell().AddQuickText(FormatValue(value)).Font = font;
                        }
                    }
                }

                // A gap of one font size follows each item.
                section.AddGap().Height = new FixedHeight(font.Size);
            }

            // Progress advances once per logbook report.
            context.IncreaseProgress();
        }

        private void Publish(Report report, string fullFileName)
        {
            try
            {
                // Any failure while publishing is logged and raised with the too-much-data status.
                report.Publish(fullFileName, FileFormat.PDF);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "PrintService::Publish");
                RaiseActionFailed(PrintServiceStatus.FailToBuildPdfDocumentTooMuchdata, ex.Message);
            }
        }

        private static UltraPrintDocument CreatePrintDocument(IPrinterSettings settings, PageCollection pages)
        {
            var document = new UltraPrintDocument();
            // The settings' own printer settings replace the document's defaults only when they
            // are present.
            if (settings != null && settings.Settings != null)
            {
                document.PrinterSettings = settings.Settings;
            }

            // The copy count is set only when it is positive, and it is narrowed to short.
            if (settings != null && settings.NumberOfCopies > 0)
            {
                document.PrinterSettings.Copies = (short)settings.NumberOfCopies;
            }

            // Each PrintPage event takes its page from the collection generated beforehand.
            document.PrintPage += pages.OnPrintPage;
            return document;
        }

        /// <summary>
        /// Sends the pages of the report to the printer, after the preview or the print dialog when asked for.
        /// </summary>
        private void SendToPrinter(Report report, IPrinterSettings settings, bool showPreview, bool showPrintDialog)
        {
            try
            {
                // All pages are generated before any dialog opens.
                var pages = new PageCollection(report.Generate());
                using (UltraPrintDocument document = CreatePrintDocument(settings, pages))
                {
                    // Preview takes precedence and ends the method, so the document is not printed
                    // from here after the preview closes.
                    if (showPreview)
                    {
                        ResourceCustomizer.Customize();
                        using (var preview = new PrintPreviewDialog { Document = document, Text = Resources.PrintPreview_DialogCaption })
                        {
                            preview.ShowDialog();
                        }

                        return;
                    }

                    if (showPrintDialog)
                    {
                        using (var dialog = new PrintDialog { Document = document, UseEXDialog = true })
                        {
                            // Cancelling the print dialog skips printing quietly and raises no
                            // ActionFailed.
                            if (dialog.ShowDialog() != DialogResult.OK)
                            {
                                return;
                            }
                        }
                    }

                    // The using block disposes the document after Print returns.
                    document.Print();
                }
            }
            catch (InvalidPrinterException ex)
            {
                // An invalid printer and any other error both raise PrintError with the exception
                // message.
                _logger.Error(ex, "PrintService::SendToPrinter");
                RaiseActionFailed(PrintServiceStatus.PrintError, ex.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "PrintService::SendToPrinter");
                RaiseActionFailed(PrintServiceStatus.PrintError, ex.Message);
            }
        }
    }
}
