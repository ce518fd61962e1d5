using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml.Serialization;
using EH.Fdm.Common.Branding.Properties;
using Jalvirio.Fdm.Common.Interfaces.OptionService;

namespace Jalvirio.Fdm.Common.OptionService
{
    using Resources = EH.Fdm.Common.Branding.Properties.Resources;
    /// <summary>
    /// Class that stores the program settings
    /// </summary>
    [XmlRoot("Settings", IsNullable = false)]
    public class DefaultSettings
    {
        private readonly StringCollection _readOffLineFileHistory;
        private readonly StringCollection _importFileHistory;
        private readonly StringCollection _exportBinaryFileHistory;
        private readonly StringCollection _exportExcelFileHistory;
        private readonly StringCollection _exportCsvFileHistory;
        private readonly StringCollection _settingsFileHistory;
        private readonly List<TemplateReference> _templateReferences;
        private readonly List<UserOptions> _userOptions;
        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultSettings"/> class.
        /// </summary>
        public DefaultSettings()
        {
            ExcelExportOptions = new ExcelExportOptions();
            CsvExportOptions = new CsvExportOptions();

            // default culture
            if (CultureInfo.InstalledUICulture.TwoLetterISOLanguageName == "de")
                Culture = "de-DE";
            else if (CultureInfo.InstalledUICulture.TwoLetterISOLanguageName == "fr")
                Culture = "fr-FR";
            else if (CultureInfo.InstalledUICulture.TwoLetterISOLanguageName == "it")
                Culture = "it-IT";
            else if (CultureInfo.InstalledUICulture.TwoLetterISOLanguageName == "pl")
                Culture = "pl-PL";
            else if (CultureInfo.InstalledUICulture.TwoLetterISOLanguageName == "ru")
                Culture = "ru-RU";
            else if (CultureInfo.InstalledUICulture.TwoLetterISOLanguageName == "ja")
                Culture = "ja-JP";
            else
                Culture = "en-US";

            _readOffLineFileHistory = new StringCollection();
            _exportBinaryFileHistory = new StringCollection();
            _exportExcelFileHistory = new StringCollection();
            _exportCsvFileHistory = new StringCollection();
            _importFileHistory = new StringCollection();
            _settingsFileHistory = new StringCollection();
            MainWindowState = FormWindowState.Minimized;
            MainWindowLocation = new Point(30, 30);
            MainWindowSize = new Size(800, 600);
            StandardReadout = true;
            ShowFirmwareWarning = true;
            _templateReferences = new List<TemplateReference>();
            LeftMargin = 1.5;
            RightMargin = 1.5;
            TopMargin = 1.5;
            BottomMargin = 1.5;
            PdfExportLeftMargin = 1.5;
            PdfExportRightMargin = 1.5;
            PdfExportTopMargin = 1.5;
            PdfExportBottomMargin = 1.5;
            FirstLineComment = string.Empty;
            SecondLineComment = string.Empty;
            PdfExportFirstLineComment = string.Empty;
            PdfExportSecondLineComment = string.Empty;
            // set default pdf export directory to personal folder
            PdfExportDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            ShowEssentialLicenseInfo = true;
            EssentialLicenseInfoShownForVersion = "0.00.00.00";
            PdfGraphicSplitByValues = true;
            PdfGraphicSplitTimeRangePerPage = 14;
            PdfGraphicSplitValuesPerPage = 5000;
            GraphicSplitByValues = true;
            GraphicSplitTimeRangePerPage = 14;
            GraphicSplitValuesPerPage = 5000;
            DataServerHostName = String.Empty;
            DataServerPort = UInt16.Parse(Resources.LiveDataServerDefaultPort, CultureInfo.InvariantCulture);
            ExcelExportMaxRows = 60000;
            CsvExportMaxRows = 60000;
            PdfPageSize = 1;
            EnableCustomDeviceExport = false;
            AutomaticJobTemplateUpdate = TemplateUpdateBehavior.NoUpdate;
            AllowMultipleFdmInstances = false;
            _userOptions = new List<UserOptions>();
        }
        /// <summary>
        /// Gets or sets the language.
        /// </summary>
        /// <value>The language.</value>
        [XmlElement("Culture", IsNullable = false)]
        public string Culture { get; set; }
        /// <summary>
        /// Adds to read off line file history.
        /// </summary>
        /// <param name="directory">The directory.</param>
        public void AddToReadOffLineFileHistory(string directory)
        {
            AddToFileHistory(directory, _readOffLineFileHistory);
        }
        
        /// <summary>
        /// Adds to export file history.
        /// </summary>
        /// <param name="directory">The directory.</param>
        public void AddToBinaryExportFileHistory(string directory)
        {
            AddToFileHistory(directory, _exportBinaryFileHistory);
        }
        /// <summary>
        /// Adds to exportxls file history.
        /// </summary>
        /// <param name="directory">The directory.</param>
        public void AddToExcelExportFileHistory(string directory)
        {
            AddToFileHistory(directory, _exportExcelFileHistory);
        }
        /// <summary>
        /// Adds to exportcsv file history.
        /// </summary>
        /// <param name="directory">The directory.</param>
        public void AddToCsvExportFileHistory(string directory)
        {
            AddToFileHistory(directory, _exportCsvFileHistory);
        }
        /// <summary>
        /// Adds to import file history.
        /// </summary>
        /// <param name="directory">The directory.</param>
        public void AddToImportFileHistory(string directory)
        {
            AddToFileHistory(directory, _importFileHistory);
        }
        /// <summary>
        /// Gets the settings file history.
        /// </summary>
        /// <value>The settings file history.</value>
        [XmlElement("SettingsFileHistory", IsNullable = false)]
        public StringCollection SettingsFileHistory
        {
            get { return _settingsFileHistory; }
        }
        /// <summary>
        /// Adds to settings file history.
        /// </summary>
        /// <param name="fileName">The file.</param>
        public void AddToSettingsFileHistory(string fileName)
        {
            AddToFileHistory(fileName, _settingsFileHistory);
        }
        /// <summary>
        /// Gets the read off line file history.
        /// </summary>
        /// <value>The read off line file history.</value>
        [XmlElement("ReadOffLineFileHistory", IsNullable = false)]
        public StringCollection ReadOffLineFileHistory
        {
            get { return _readOffLineFileHistory; }
        }
        /// <summary>
        /// Gets the export file history.
        /// </summary>
        /// <value>The export file history.</value>
        [XmlElement("ExportBinaryFileHistory", IsNullable = false)]
        public StringCollection ExportBinaryFileHistory
        {
            get { return _exportBinaryFileHistory; }
        }
        /// <summary>
        /// Gets the exportxls file history.
        /// </summary>
        /// <value>The exportxls file history.</value>
        [XmlElement("ExportExcelFileHistory", IsNullable = false)]
        public StringCollection ExportExcelFileHistory
        {
            get { return _exportExcelFileHistory; }
        }
        /// <summary>
        /// Gets the exportcsv file history.
        /// </summary>
        /// <value>The exportcsv file history.</value>
        [XmlElement("ExportCsvFileHistory", IsNullable = false)]
        public StringCollection ExportCsvFileHistory
        {
            get { return _exportCsvFileHistory; }
        }
        /// <summary>
        /// Gets the import file history.
        /// </summary>
        /// <value>The import file history.</value>
        [XmlElement("ImportFileHistory", IsNullable = false)]
        public StringCollection ImportFileHistory
        {
            get { return _importFileHistory; }
        }
        /// <summary>
        /// Gets or sets the state of the main W.
        /// </summary>
        /// <value>The state of the main W.</value>
        [XmlElement("MainWindowState", IsNullable = false)]
        public FormWindowState MainWindowState { get; set; }
        /// <summary>
        /// Gets or sets the main window location.
        /// </summary>
        /// <value>The main window location.</value>
        [XmlElement("MainWindowLocation", IsNullable = false)]
        public Point MainWindowLocation { get; set; }
        /// <summary>
        /// Gets or sets the main window size.
        /// </summary>
        /// <value>The size of the main window.</value>
        [XmlElement("MainWindowSize", IsNullable = false)]
        public Size MainWindowSize { get; set; }
        
        /// <summary>
        /// Gets or sets the csv export options.
        /// </summary>
        /// <value>The csv export options.</value>
        [XmlElement("CsvExportOptions", IsNullable = false)]
        public CsvExportOptions CsvExportOptions { get; set; }
        /// <summary>
        /// Gets or sets the excel export options.
        /// </summary>
        /// <value>The excel export options.</value>
        [XmlElement("ExcelExportOptions", IsNullable = false)]
        public ExcelExportOptions ExcelExportOptions { get; set; }
        /// <summary>
        /// Gets the recent used templates.
        /// </summary>
        /// <value>The recent used templates.</value>
        [XmlArray("RecentUsedTemplates", IsNullable = true)]
        public List<TemplateReference> RecentUsedTemplates { get { return _templateReferences; } }
        /// <summary>
        /// Gets or sets the printer settings string.
        /// </summary>
        /// <value>The printer settings string.</value>
        [XmlElement("PrinterSettingsString", IsNullable = true)]
        public string PrinterSettingsString { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether to print chart.
        /// </summary>
        /// <value><c>true</c> if print chart; otherwise, <c>false</c>.</value>
        [XmlElement("PrintChart", IsNullable = false)]
        public bool PrintChart { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether to print data.
        /// </summary>
        /// <value><c>true</c> if print data; otherwise, <c>false</c>.</value>
        [XmlElement("PrintData", IsNullable = false)]
        public bool PrintData { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether to print events.
        /// </summary>
        /// <value><c>true</c> if print events; otherwise, <c>false</c>.</value>
        [XmlElement("PrintEvents", IsNullable = false)]
        public bool PrintEvents { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether to print reports.
        /// </summary>
        /// <value><c>true</c> if print reports; otherwise, <c>false</c>.</value>
        [XmlElement("PrintReports", IsNullable = false)]
        public bool PrintReports { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether to print log book.
        /// </summary>
        /// <value><c>true</c> if print log book; otherwise, <c>false</c>.</value>
        [XmlElement("PrintProgramLogbook", IsNullable = false)]
        public bool PrintProgramLogbook { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether to print complete time range.
        /// </summary>
        /// <value><c>true</c> if print complete time range; otherwise, <c>false</c>.</value>
        [XmlElement("PrintCompleteTimeRange", IsNullable = false)]
        public bool PrintCompleteTimeRange { get; set; }
        /// <summary>
        /// Gets or sets the printer number of copies.
        /// </summary>
        /// <value>The printer number of copies.</value>
        [XmlElement("PrinterNumberOfCopies", IsNullable = false)]
        public int PrinterNumberOfCopies { get; set; }
        /// <summary>
        /// Gets or sets the first line comment.
        /// </summary>
        /// <value>The first line comment.</value>
        [XmlElement("FirstLineComment", IsNullable = false)]
        public string FirstLineComment { get; set; }
        /// <summary>
        /// Gets or sets the second line comment.
        /// </summary>
        /// <value>The second line comment.</value>
        [XmlElement("SecondLineComment", IsNullable = false)]
        public string SecondLineComment { get; set; }
        /// <summary>
        /// Gets or sets the left margin.
        /// </summary>
        /// <value>The left margin.</value>
        [DefaultValue(1.5)]
        [XmlElement("LeftMargin", IsNullable = false)]
        public double LeftMargin { get; set; }
        /// <summary>
        /// Gets or sets the right margin.
        /// </summary>
        /// <value>The right margin.</value>
        [XmlElement("RightMargin", IsNullable = false)]
        public double RightMargin { get; set; }
        /// <summary>
        /// Gets or sets the top margin.
        /// </summary>
        /// <value>The top margin.</value>
        [XmlElement("TopMargin", IsNullable = false)]
        public double TopMargin { get; set; }
        /// <summary>
        /// Gets or sets the bottom margin.
        /// </summary>
        /// <value>The bottom margin.</value>
        [XmlElement("BottomMargin", IsNullable = false)]
        public double BottomMargin { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [chart land scape].
        /// </summary>
        /// <value><c>true</c> if [chart land scape]; otherwise, <c>false</c>.</value>
        [XmlElement("ChartLandScape", IsNullable = false)]
        public bool ChartLandScape { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [table land scape].
        /// </summary>
        /// <value><c>true</c> if [table land scape]; otherwise, <c>false</c>.</value>
        [XmlElement("TableLandScape", IsNullable = false)]
        public bool TableLandScape { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the printed graphics be split to pages.
        /// </summary>
        /// <value><c>true</c> if this instance is graphic split to pages; otherwise, <c>false</c>.</value>
        [XmlElement("IsGraphicSplitToPages", IsNullable = false)]
        public bool IsGraphicSplitToPages { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether to split by measurements.
        /// </summary>
        /// <value><c>true</c> if graphic split by values; otherwise, <c>false</c>.</value>
        [XmlElement("GraphicSplitByValues", IsNullable = false)]
        public bool GraphicSplitByValues { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether to split by time range.
        /// </summary>
        /// <value><c>true</c> if [graphic split by time range]; otherwise, <c>false</c>.</value>
        [XmlElement("GraphicSplitByTimeRange", IsNullable = false)]
        public bool GraphicSplitByTimeRange { get; set; }
        /// <summary>
        /// Gets or sets the graphic split values per page.
        /// </summary>
        /// <value>The graphic split values per page.</value>
        [XmlElement("GraphicSplitValuesPerPage", IsNullable = false)]
        public int GraphicSplitValuesPerPage { get; set; }
        /// <summary>
        /// Gets or sets the graphic split time range per page.
        /// </summary>
        /// <value>The graphic split time range per page.</value>
        [XmlElement("GraphicSplitTimeRangePerPage", IsNullable = false)]
        public int GraphicSplitTimeRangePerPage { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the custom logo should be printed on the printout.
        /// </summary>
        /// <value><c>true</c> if print custom logo; otherwise, <c>false</c>.</value>
        [XmlElement("PrintCustomLogo", IsNullable = false)]
        public bool PrintCustomLogo { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [standard readout].
        /// </summary>
        /// <value><c>true</c> if [standard readout]; otherwise, <c>false</c>.</value>
        [XmlElement("StandardReadout", IsNullable = false)]
        public bool StandardReadout { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether to show the FirmwareWarning dialog.
        /// </summary>
        /// <value><c>true</c> if [show firmware warning]; otherwise, <c>false</c>.</value>
        [XmlElement("ShowFirmwareWarning", IsNullable = false)]
        public bool ShowFirmwareWarning { get; set; }
        /// <summary>
        /// Gets or sets the custom logo.
        /// </summary>
        /// <value>The custom logo.</value>
        [XmlElement("CustomLogo", IsNullable = true)]
        public string CustomLogo { get; set; }
       
        /// <summary>
        /// Gets or sets the custom font.
        /// </summary>
        /// <value>The custom font.</value>
        [XmlElement("CustomFont", IsNullable = true)]
        public string CustomFont { get; set; }
        /// <summary>
        /// Gets or sets the pdf export settings string.
        /// </summary>
        /// <value>The pdf export settings string.</value>
        [XmlElement("PdfExportSettingsString", IsNullable = true)]
        public string PdfExportSettingsString { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [pdf export chart].
        /// </summary>
        /// <value><c>true</c> if [pdf export chart]; otherwise, <c>false</c>.</value>
        [XmlElement("PdfExportChart", IsNullable = false)]
        public bool PdfExportChart { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [pdf export data].
        /// </summary>
        /// <value><c>true</c> if [pdf export data]; otherwise, <c>false</c>.</value>
        [XmlElement("PdfExportData", IsNullable = false)]
        public bool PdfExportData { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [pdf export events].
        /// </summary>
        /// <value><c>true</c> if [pdf export events]; otherwise, <c>false</c>.</value>
        [XmlElement("PdfExportEvents", IsNullable = false)]
        public bool PdfExportEvents { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [pdf export reports].
        /// </summary>
        /// <value><c>true</c> if [pdf export reports]; otherwise, <c>false</c>.</value>
        [XmlElement("PdfExportReports", IsNullable = false)]
        public bool PdfExportReports { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [pdf export program logbook].
        /// </summary>
        /// <value><c>true</c> if [pdf export program logbook]; otherwise, <c>false</c>.</value>
        [XmlElement("PdfExportProgramLogbook", IsNullable = false)]
        public bool PdfExportProgramLogbook { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [pdf export complete time range].
        /// </summary>
        /// <value><c>true</c> if [pdf export complete time range]; otherwise, <c>false</c>.</value>
        [XmlElement("PdfExportCompleteTimeRange", IsNullable = false)]
        public bool PdfExportCompleteTimeRange { get; set; }
        /// <summary>
        /// Gets or sets the first line comment.
        /// </summary>
        /// <value>The first line comment.</value>
        [XmlElement("PdfExportFirstLineComment", IsNullable = false)]
        public string PdfExportFirstLineComment { get; set; }
        /// <summary>
        /// Gets or sets the second line comment.
        /// </summary>
        /// <value>The second line comment.</value>
        [XmlElement("PdfExportSecondLineComment", IsNullable = false)]
        public string PdfExportSecondLineComment { get; set; }
        /// <summary>
        /// Gets or sets the left margin.
        /// </summary>
        /// <value>The left margin.</value>
        [XmlElement("PdfExportLeftMargin", IsNullable = false)]
        public double PdfExportLeftMargin { get; set; }
        /// <summary>
        /// Gets or sets the right margin.
        /// </summary>
        /// <value>The right margin.</value>
        [XmlElement("PdfExportRightMargin", IsNullable = false)]
        public double PdfExportRightMargin { get; set; }
        /// <summary>
        /// Gets or sets the top margin.
        /// </summary>
        /// <value>The top margin.</value>
        [XmlElement("PdfExportTopMargin", IsNullable = false)]
        public double PdfExportTopMargin { get; set; }
        /// <summary>
        /// Gets or sets the bottom margin.
        /// </summary>
        /// <value>The bottom margin.</value>
        [XmlElement("PdfExportBottomMargin", IsNullable = false)]
        public double PdfExportBottomMargin { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [pdf export chart landscape].
        /// </summary>
        /// <value><c>true</c> if [pdf export chart landscape]; otherwise, <c>false</c>.</value>
        [XmlElement("PdfExportChartLandscape", IsNullable = false)]
        public bool PdfExportChartLandscape { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [pdf export table landscape].
        /// </summary>
        /// <value><c>true</c> if [pdf export table landscape]; otherwise, <c>false</c>.</value>
        [XmlElement("PdfExportTableLandscape", IsNullable = false)]
        public bool PdfExportTableLandscape { get; set; }
        /// <summary>
        /// Gets or sets the pdf export directory.
        /// </summary>
        /// <value>The pdf export directory.</value>
        [XmlElement("PdfExportDirectory", IsNullable = false)]
        public string PdfExportDirectory { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [is graphic split to pages].
        /// </summary>
        /// <value><c>true</c> if [is graphic split to pages]; otherwise, <c>false</c>.</value>
        [XmlElement("PdfIsGraphicSplitToPages", IsNullable = false)]
        public bool PdfIsGraphicSplitToPages { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [graphic split by values].
        /// </summary>
        /// <value><c>true</c> if [graphic split by values]; otherwise, <c>false</c>.</value>
        [XmlElement("PdfGraphicSplitByValues", IsNullable = false)]
        public bool PdfGraphicSplitByValues { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [pdf graphic split by time range].
        /// </summary>
        /// <value><c>true</c> if [pdf graphic split by time range]; otherwise, <c>false</c>.</value>
        [XmlElement("PdfGraphicSplitByTimeRange", IsNullable = false)]
        public bool PdfGraphicSplitByTimeRange { get; set; }
        /// <summary>
        /// Gets or sets the pdf graphic split values per page.
        /// </summary>
        /// <value>The pdf graphic split values per page.</value>
        [XmlElement("PdfGraphicSplitValuesPerPage", IsNullable = false)]
        public int PdfGraphicSplitValuesPerPage { get; set; }
        /// <summary>
        /// Gets or sets the pdf graphic split time range per page.
        /// </summary>
        /// <value>The pdf graphic split time range per page.</value>
        [XmlElement("PdfGraphicSplitTimeRangePerPage", IsNullable = false)]
        public int PdfGraphicSplitTimeRangePerPage { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [pdf print quality assurance fields].
        /// </summary>
        /// <value>
        /// <c>true</c> if [pdf print quality assurance fields]; otherwise, <c>false</c>.
        /// </value>
        [XmlElement("PrintQualityAssuranceFields", IsNullable = false)]
        public bool PrintQualityAssuranceFields { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [show essential license info].
        /// </summary>
        /// <value>
        /// <c>true</c> if [show essential license info]; otherwise, <c>false</c>.
        /// </value>
        [XmlElement("ShowEssentialLicenseInfo", IsNullable = false)]
        public bool ShowEssentialLicenseInfo { get; set; }
        /// <summary>
        /// Gets or sets the essential license info shown for version.
        /// </summary>
        /// <value>
        /// The essential license info shown for version.
        /// </value>
        [XmlElement("EssentialLicenseInfoShownForVersion", IsNullable = false)]
        public string EssentialLicenseInfoShownForVersion { get; set; }
        /// <summary>
        /// Gets or sets the IP address of the data server
        /// </summary>
        /// <value>
        /// The data server IP address.
        /// </value>
        [XmlElement("DataServerIpAddress", IsNullable = false)]
        public string DataServerHostName { get; set; }
        /// <summary>
        /// Gets or sets the data server port
        /// </summary>
        /// <value>
        /// The data server port.
        /// </value>
        [XmlElement("DataServerPort", IsNullable = false)]
        public UInt16 DataServerPort { get; set; }
        /// <summary>
        /// Gets or sets the date format string
        /// </summary>
        /// <value>
        /// The date format string.
        /// </value>
        [XmlElement("DateFormatString", IsNullable = true)]
        public string DateFormatString { get; set; }
        public Boolean ShouldSerializeDateFormatString()
        {
            return (!String.IsNullOrEmpty(DateFormatString));
        }
        /// <summary>
        /// Gets or sets the short date format string.
        /// </summary>
        /// <value>
        /// The short date format string.
        /// </value>
        [XmlElement("ShortDateFormatString", IsNullable = true)]
        public String ShortDateFormatString { get; set; }
        public Boolean ShouldSerializeShortDateFormatString()
        {
            return (!String.IsNullOrEmpty(ShortDateFormatString));
        }
        /// <summary>
        /// Gets or sets the time format string.
        /// </summary>
        /// <value>
        /// The time format string.
        /// </value>
        [XmlElement("TimeFormatString", IsNullable = true)]
        public String TimeFormatString { get; set; }
        public Boolean ShouldSerializeTimeFormatString()
        {
            return (!String.IsNullOrEmpty(TimeFormatString));
        }
        /// <summary>
        /// Gets or sets the short time format string.
        /// </summary>
        /// <value>
        /// The short time format string.
        /// </value>
        [XmlElement("ShortTimeFormatString", IsNullable = true)]
        public String ShortTimeFormatString { get; set; }
        public Boolean ShouldSerializeShortTimeFormatString()
        {
            return (!String.IsNullOrEmpty(ShortTimeFormatString));
        }
        /// <summary>
        /// Gets or sets a value indicating whether [format string upper case].
        /// </summary>
        /// <value>
        /// <c>true</c> if [format string upper case]; otherwise, <c>false</c>.
        /// </value>
        [XmlElement("FormatStringUpperCase", IsNullable = true)]
        public Boolean? FormatStringUpperCase { get; set; }
        public Boolean ShouldSerializeFormatStringUpperCase()
        {
            return FormatStringUpperCase != null;
        }
        /// <summary>
        /// Gets or sets the format string culture.
        /// </summary>
        /// <value>
        /// The format string culture.
        /// </value>
        [XmlElement("FormatStringCulture", IsNullable = true)]
        public String FormatStringCulture { get; set; }
        public Boolean ShouldSerializeFormatStringCulture()
        {
            return (!String.IsNullOrEmpty(FormatStringCulture));
        }
        /// <summary>
        /// Gets or sets the maximum number of rows to export to excel.
        /// </summary>
        [XmlElement("ExcelExportMaxRows")]
        public int ExcelExportMaxRows { get; set; }
        /// <summary>
        /// Gets or sets the maximum number of rows to export to csv.
        /// </summary>
        [XmlElement("CsvExportMaxRows")]
        public int CsvExportMaxRows { get; set; }
        /// <summary>
        /// Gets or sets a value indicating the paper size for pdf exports.
        /// </summary>
        [XmlElement("PdfPageSize")]
        public int PdfPageSize { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether setup options for custom IQ8/MDRO readout should be enabled.
        /// For Internal use only!
        /// </summary>
        [XmlElement("EnableCustomDeviceExport")]
        public bool EnableCustomDeviceExport { get; set; }
        /// <summary>
        /// Gets or sets a value indicating how to handle template updates during job creation
        /// </summary>
        [XmlElement("AutomaticJobTemplateUpdate", IsNullable = false)]
        public TemplateUpdateBehavior AutomaticJobTemplateUpdate { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether multiple instances of FDM can be started.
        /// </summary>
        [XmlElement("AllowMultipleFdmInstances")]
        public bool AllowMultipleFdmInstances { get; set; }
        /// <summary>
        /// Gets the user options.
        /// </summary>
        [XmlArray("Users", IsNullable = true)]
        public List<UserOptions> Users { get { return _userOptions; } }

        /// <summary>
        /// Adds a recent used template to the global settings if not already added or moves an already existing template up in the list.
        /// </summary>
        /// <param name="templateId">Id of the current template</param>
        /// <param name="menuEntry">MenuEntry of the current template</param>
        internal void AddRecentUsedTemplate(long templateId, string menuEntry)
        {
            for (int i = 0; i < _templateReferences.Count; i++)
            {
                TemplateReference tmplRef = _templateReferences[i];

                if ((tmplRef.TemplateId == templateId) && (tmplRef.MenuEntry == menuEntry))
                {
                    _templateReferences.RemoveAt(i);
                    _templateReferences.Insert(0, tmplRef);
                    return;
                }
            }

            // in old fdm version recent used templates were only identified by their Id. this leads to problems if
            // the menuentry was changed or the template was cloned. cloned templates get a new id, but are based on the same original templates.
            TemplateReference reference = new TemplateReference { TemplateId = templateId, MenuEntry = menuEntry ?? String.Empty };
            _templateReferences.Insert(0, reference);

            if (_templateReferences.Count > 4)
            {
                _templateReferences.RemoveAt(4);
            }
        }

        /// <summary>
        /// Deletes a recent used template from the global settings if not already deleted.
        /// </summary>
        /// <param name="templateId">Id of the current template</param>
        internal void RemoveRecentUsedTemplate(long templateId)
        {
            int index = _templateReferences.FindIndex(tmplRef => tmplRef.TemplateId == templateId);

            if (index != -1)
            {
                _templateReferences.RemoveAt(index);
            }
        }

        private static void AddToFileHistory(string directory, StringCollection collection)
        {
            if (collection == null || String.IsNullOrEmpty(directory))
                return;

            var index = collection.IndexOf(directory);
            if (index > -1)
                collection.RemoveAt(index);
            collection.Insert(0, directory);
            if (collection.Count > 10)
                collection.RemoveAt(10);
        }
    }
}
