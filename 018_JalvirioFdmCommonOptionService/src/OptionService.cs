namespace Jalvirio.Fdm.Common.OptionService
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Security;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Serialization;
    using BusinessEntities;
    using BusinessEntities.Helper;
    using BusinessEntities.Linq;
    using Interfaces;
    using Interfaces.Enums;
    using Interfaces.OptionService;
    using Interfaces.PrintService;
    using Shared.Logging;
    using BrandingResources = EH.Fdm.Common.Branding.Properties.Resources;

    /// <summary>
    /// Dient zum setzen der benutzerabhängigen Optionen, die beim Programmende gesichert und beim
    /// Programmstart geladen werden.
    /// </summary>
    public class OptionService : IOptionService
    {
        /// <summary>
        /// Dient zum Protokollieren.
        /// </summary>
        private readonly EventLogger _logger = EventLogger.Instance;

        private DefaultSettings _defaultSettings = new DefaultSettings();
        private readonly BusinessEntities.Helper.FontConverter _fontConverter = new BusinessEntities.Helper.FontConverter();
        private readonly BusinessEntities.Helper.ImageConverter _imageConverter = new BusinessEntities.Helper.ImageConverter();

        /// <summary>
        /// Konstruktor: Lädt die gespeicherten Einstellungen.
        /// </summary>
        public OptionService()
        {
            Reload();
        }

        #region IOptionService Members

        /// <summary>
        /// Namen des Services abfragen.
        /// </summary>
        /// <value>Der Name des Services.</value>
        public string Name
        {
            get { return "Jalvirio.Fdm.Common.OptionService"; }
        }

        /// <summary>
        /// Landeseinstellung der Anwendung (Format der Anzeige von Zahlen, Datum/Zeit von Messwerten).
        /// </summary>
        public CultureInfo Culture
        {
            get
            {
                try
                {
                    if (AllowMultipleFdmInstances)
                        return CultureInfo.CreateSpecificCulture(GetUserOption(u => u.Culture));
                    return CultureInfo.CreateSpecificCulture(_defaultSettings.Culture);
                }
                catch (ArgumentException) {}
                catch (NullReferenceException) {}
                return CultureInfo.CreateSpecificCulture("en-US");
            }
            set
            {
                if (value == null)
                    return;

                _defaultSettings.Culture = value.Name;

                SetUserOption(o => o.Culture = value.Name);
            }
        }

        /// <summary>
        /// Liste mit allen in letzter Zeit benutzten Verzeichnisse für Offline Read.
        /// </summary>
        public StringCollection ReadOffLineFileHistory => _defaultSettings.ReadOffLineFileHistory;

        /// <summary>
        /// Liste mit allen in letzter Zeit benutzten Verzeichnissen für Binaeren Export.
        /// </summary>
        public StringCollection ExportBinaryFileHistory => _defaultSettings.ExportBinaryFileHistory;

        /// <summary>
        /// Liste mit allen in letzter Zeit benutzten Verzeichnissen für Excel Export.
        /// </summary>
        public StringCollection ExportExcelFileHistory => _defaultSettings.ExportExcelFileHistory;

        /// <summary>
        /// Liste mit allen in letzter Zeit benutzten Verzeichnissen für Csv Export.
        /// </summary>
        public StringCollection ExportCsvFileHistory => _defaultSettings.ExportCsvFileHistory;

        /// <summary>
        /// Liste mit allen in letzter Zeit benutzten Einstellungsdateien.
        /// </summary>
        public StringCollection ExportSettingsFileHistory => _defaultSettings.SettingsFileHistory;

        /// <summary>
        /// Liste mit allen in letzter Zeit benutzten Verzeichnissen für Import.
        /// </summary>
        public StringCollection ImportFileHistory => _defaultSettings.ImportFileHistory;

        /// <summary>
        /// Fügt einen Pfad der ReadOffLineFileHistory hinzu.
        /// </summary>
        /// <param name="directory"></param>
        public void AddToReadOffLineFileHistory(string directory)
        {
            _defaultSettings.AddToReadOffLineFileHistory(directory);
        }

        /// <summary>
        /// Fügt einen Pfad der ExportBinaryFileHistory hinzu.
        /// </summary>
        /// <param name="directory"></param>
        public void AddToBinaryExportFileHistory(string directory)
        {
            _defaultSettings.AddToBinaryExportFileHistory(directory);
        }

        /// <summary>
        /// Fügt einen Pfad der ExportExcelFileHistory hinzu.
        /// </summary>
        /// <param name="directory"></param>
        public void AddToExcelExportFileHistory(string directory)
        {
            _defaultSettings.AddToExcelExportFileHistory(directory);
        }

        /// <summary>
        /// Fügt einen Pfad der ExportCsvFileHistory hinzu.
        /// </summary>
        /// <param name="directory"></param>
        public void AddToCsvExportFileHistory(string directory)
        {
            _defaultSettings.AddToCsvExportFileHistory(directory);
        }
        public void AddToImportFileHistory(string directory)
        {
            _defaultSettings.AddToImportFileHistory(directory);
        }
        /// <summary>
        /// Fügt einen Dateinamen der ExportSettingsFileHistory hinzu.
        /// </summary>
        /// <param name="fileName"></param>
        public void AddToSettingsFileHistory(string fileName)
        {
            _defaultSettings.AddToSettingsFileHistory(fileName);
        }

        /// <summary>
        /// FormWindowState des Hauptfensters abfragen/setzen.
        /// </summary>
        public FormWindowState MainWindowState
        {
            get
            {
                if (AllowMultipleFdmInstances)
                    return GetUserOption(u => u.MainWindowState);
                return _defaultSettings.MainWindowState;
            }
            set
            {
                if (AllowMultipleFdmInstances)
                    SetUserOption(u => u.MainWindowState = value);
                else
                    _defaultSettings.MainWindowState = value;
            }
        }

        /// <summary>
        /// Location des Hauptfensters abfragen/setzen.
        /// </summary>
        public Point MainWindowLocation
        {
            get
            {
                if (AllowMultipleFdmInstances)
                    return GetUserOption(u => u.MainWindowLocation);
                return _defaultSettings.MainWindowLocation;
            }
            set
            {
                if (AllowMultipleFdmInstances)
                    SetUserOption(u => u.MainWindowLocation = value);
                else
                    _defaultSettings.MainWindowLocation = value;
            }
        }

        /// <summary>
        /// Size des Hauptfensters abfragen/setzen.
        /// </summary>
        public Size MainWindowSize
        {
            get
            {
                if (AllowMultipleFdmInstances)
                    return GetUserOption(u => u.MainWindowSize);
                return _defaultSettings.MainWindowSize;
            }
            set
            {
                if (AllowMultipleFdmInstances)
                    SetUserOption(u => u.MainWindowSize = value);
                else
                    _defaultSettings.MainWindowSize = value;
            }
        }

        /// <summary>
        /// Eine Instanz von einem Objekt, das die Eigenschaften des Csv Exports beinhaltet.
        /// </summary>
        public ICsvExportOptions CsvExportOptions => _defaultSettings.CsvExportOptions;

        /// <summary>
        /// Eine Instanz von einem Objekt, das die Eigenschaften des Excel Exports beinhaltet.
        /// </summary>
        public IExcelExportOptions ExcelExportOptions => _defaultSettings.ExcelExportOptions;

        /// <summary>
        /// Fügt einen TemplateReference einer Liste hinzu, welche die zuletzt genutzten Vorlagen enthält.
        /// </summary>
        /// <param name="templateId"> </param>
        /// <param name="menuEntry"> </param>
        public void AddToRecentUsedTemplates(long templateId, string menuEntry)
        {
            _defaultSettings.AddRecentUsedTemplate(templateId, menuEntry);
        }

        /// <summary>
        /// Entfernt einen Eintrag aus der Liste der zuletzt verwendeten Vorlagen anhand der Vorlagen ID.
        /// </summary>
        /// <param name="templateId"> </param>
        public void RemoveFromRecentUsedTemplates(long templateId)
        {
            _defaultSettings.RemoveRecentUsedTemplate(templateId);
        }

        /// <summary>
        /// Liste mit allen in letzter Zeit benutzten Vorlagen.
        /// </summary>
        public IList<ITemplateReference> RecentUsedTemplates
        {
            get
            {
                var references = new List<ITemplateReference>(_defaultSettings.RecentUsedTemplates.Count);
                foreach (TemplateReference templateRef in _defaultSettings.RecentUsedTemplates)
                {
                    references.Add(templateRef);
                }
                return references;
            }
        }

        /// <summary>
        /// Einstellungen für den Drucker abfragen/setzen.
        /// </summary>
        public IPrinterSettings PrinterSetting
        {
            get
            {
                var settings = new BusinessEntities.PrinterSettings();
                if (!string.IsNullOrEmpty(_defaultSettings.PrinterSettingsString))
                {
                    settings.SettingsString = _defaultSettings.PrinterSettingsString;
                    settings.NumberOfCopies = _defaultSettings.PrinterNumberOfCopies;
                    settings.PrintChart = _defaultSettings.PrintChart;
                    settings.PrintEvents = _defaultSettings.PrintEvents;
                    settings.PrintValues = _defaultSettings.PrintData;
                    settings.PrintReports = _defaultSettings.PrintReports;
                    settings.PrintProgramLogbook = _defaultSettings.PrintProgramLogbook;
                    settings.PrintCompleteTimeRange = _defaultSettings.PrintCompleteTimeRange;
                    settings.FirstLineComment = _defaultSettings.FirstLineComment;
                    settings.SecondLineComment = _defaultSettings.SecondLineComment;
                    settings.LeftMargin = _defaultSettings.LeftMargin;
                    settings.RightMargin = _defaultSettings.RightMargin;
                    settings.TopMargin = _defaultSettings.TopMargin;
                    settings.BottomMargin = _defaultSettings.BottomMargin;
                    settings.ChartLandScape = _defaultSettings.ChartLandScape;
                    settings.TableLandScape = _defaultSettings.TableLandScape;
                    settings.IsGraphicSplittedToPages = _defaultSettings.IsGraphicSplitToPages;
                    settings.IsSplitByValues = _defaultSettings.GraphicSplitByValues;
                    settings.IsSplitByTimeRange = _defaultSettings.GraphicSplitByTimeRange;
                    settings.TimeRangePerPage = (PeriodRange)_defaultSettings.GraphicSplitTimeRangePerPage;
                    settings.ValuesPerPage = _defaultSettings.GraphicSplitValuesPerPage;
                }
                else
                {
                    settings.Settings = new System.Drawing.Printing.PrinterSettings();
                }
                return settings;
            }
            set
            {
                if (value == null)
                    return;
                _defaultSettings.PrinterSettingsString = value.SettingsString;
                _defaultSettings.PrinterNumberOfCopies = value.NumberOfCopies;
                _defaultSettings.PrintChart = value.PrintChart;
                _defaultSettings.PrintEvents = value.PrintEvents;
                _defaultSettings.PrintData = value.PrintValues;
                _defaultSettings.PrintReports = value.PrintReports;
                _defaultSettings.PrintProgramLogbook = value.PrintProgramLogbook;
                _defaultSettings.PrintCompleteTimeRange = value.PrintCompleteTimeRange;
                _defaultSettings.FirstLineComment = value.FirstLineComment;
                _defaultSettings.SecondLineComment = value.SecondLineComment;
                _defaultSettings.LeftMargin = value.LeftMargin;
                _defaultSettings.RightMargin = value.RightMargin;
                _defaultSettings.TopMargin = value.TopMargin;
                _defaultSettings.BottomMargin = value.BottomMargin;
                _defaultSettings.ChartLandScape = value.ChartLandScape;
                _defaultSettings.TableLandScape = value.TableLandScape;
                _defaultSettings.IsGraphicSplitToPages = value.IsGraphicSplittedToPages;
                _defaultSettings.GraphicSplitByValues = value.IsSplitByValues;
                _defaultSettings.GraphicSplitByTimeRange = value.IsSplitByTimeRange;
                _defaultSettings.GraphicSplitTimeRangePerPage = (int)value.TimeRangePerPage;
                _defaultSettings.GraphicSplitValuesPerPage = value.ValuesPerPage;
            }
        }

        /// <summary>
        /// Gets or sets the PDF export settings.
        /// </summary>
        /// <value>The PDF export settings.</value>
        public IPrinterSettings PdfExportSettings
        {
            get
            {
                var settings = new BusinessEntities.PrinterSettings();
                if (!string.IsNullOrEmpty(_defaultSettings.PdfExportSettingsString))
                {
                    settings.SettingsString = _defaultSettings.PdfExportSettingsString;
                    settings.NumberOfCopies = 1;
                    settings.PrintChart = _defaultSettings.PdfExportChart;
                    settings.PrintEvents = _defaultSettings.PdfExportEvents;
                    settings.PrintValues = _defaultSettings.PdfExportData;
                    settings.PrintReports = _defaultSettings.PdfExportReports;
                    settings.PrintProgramLogbook = _defaultSettings.PdfExportProgramLogbook;
                    settings.PrintCompleteTimeRange = _defaultSettings.PdfExportCompleteTimeRange;
                    settings.FirstLineComment = _defaultSettings.PdfExportFirstLineComment;
                    settings.SecondLineComment = _defaultSettings.PdfExportSecondLineComment;
                    settings.LeftMargin = _defaultSettings.PdfExportLeftMargin;
                    settings.RightMargin = _defaultSettings.PdfExportRightMargin;
                    settings.TopMargin = _defaultSettings.PdfExportTopMargin;
                    settings.BottomMargin = _defaultSettings.PdfExportBottomMargin;
                    settings.ChartLandScape = _defaultSettings.PdfExportChartLandscape;
                    settings.TableLandScape = _defaultSettings.PdfExportTableLandscape;
                    settings.IsGraphicSplittedToPages = _defaultSettings.PdfIsGraphicSplitToPages;
                    settings.IsSplitByValues = _defaultSettings.PdfGraphicSplitByValues;
                    settings.IsSplitByTimeRange = _defaultSettings.PdfGraphicSplitByTimeRange;
                    settings.TimeRangePerPage = (PeriodRange)_defaultSettings.PdfGraphicSplitTimeRangePerPage;
                    settings.ValuesPerPage = _defaultSettings.PdfGraphicSplitValuesPerPage;
                }
                else
                {
                    settings.Settings = new System.Drawing.Printing.PrinterSettings();
                }
                return settings;
            }
            set
            {
                if (value == null)
                    return;
                _defaultSettings.PdfExportSettingsString = value.SettingsString;
                _defaultSettings.PdfExportChart = value.PrintChart;
                _defaultSettings.PdfExportEvents = value.PrintEvents;
                _defaultSettings.PdfExportData = value.PrintValues;
                _defaultSettings.PdfExportReports = value.PrintReports;
                _defaultSettings.PdfExportProgramLogbook = value.PrintProgramLogbook;
                _defaultSettings.PdfExportCompleteTimeRange = value.PrintCompleteTimeRange;
                _defaultSettings.PdfExportFirstLineComment = value.FirstLineComment;
                _defaultSettings.PdfExportSecondLineComment = value.SecondLineComment;
                _defaultSettings.PdfExportLeftMargin = value.LeftMargin;
                _defaultSettings.PdfExportRightMargin = value.RightMargin;
                _defaultSettings.PdfExportTopMargin = value.TopMargin;
                _defaultSettings.PdfExportBottomMargin = value.BottomMargin;
                _defaultSettings.PdfExportChartLandscape = value.ChartLandScape;
                _defaultSettings.PdfExportTableLandscape = value.TableLandScape;
                _defaultSettings.PdfIsGraphicSplitToPages = value.IsGraphicSplittedToPages;
                _defaultSettings.PdfGraphicSplitByValues = value.IsSplitByValues;
                _defaultSettings.PdfGraphicSplitByTimeRange = value.IsSplitByTimeRange;
                _defaultSettings.PdfGraphicSplitTimeRangePerPage = (int)value.TimeRangePerPage;
                _defaultSettings.PdfGraphicSplitValuesPerPage = value.ValuesPerPage;
            }
        }

        /// <summary>
        /// Indicate the usage of a custom logo.
        /// </summary>
        public bool PrintCustomLogo
        {
            get { return _defaultSettings.PrintCustomLogo; }
            set { _defaultSettings.PrintCustomLogo = value; }
        }

        /// <summary>
        /// Indicate the usage of a standard readout.
        /// </summary>
        public bool StandardReadout
        {
            get { return _defaultSettings.StandardReadout; }
            set { _defaultSettings.StandardReadout = value; }
        }

        /// <summary>
        /// Indicate whether the firmware warning is shown.
        /// </summary>
        public bool ShowFirmwareWarning
        {
            get { return _defaultSettings.ShowFirmwareWarning; }
            set { _defaultSettings.ShowFirmwareWarning = value; }
        }

        /// <summary>
        /// Gets or sets the custom logo.
        /// </summary>
        /// <value>The custom logo.</value>
        public Image CustomLogo
        {
            get { return _imageConverter.ConvertStringToImage(_defaultSettings.CustomLogo); }
            set { _defaultSettings.CustomLogo = _imageConverter.ConvertImageToString(value); }
        }

        /// <summary>
        /// Gets or sets the custom font.
        /// </summary>
        /// <value>The custom font.</value>
        public Font CustomFont
        {
            get { return _fontConverter.ConvertStringToFont(_defaultSettings.CustomFont); }
            set { _defaultSettings.CustomFont = _fontConverter.ConvertFontToString(value); }
        }

        /// <summary>
        /// Gets or sets the PDF export directory.
        /// </summary>
        /// <value>The PDF export directory.</value>
        public string PdfExportDirectory
        {
            get
            {
                var directoryPath = _defaultSettings.PdfExportDirectory;
                try
                {
                    if (!string.IsNullOrEmpty(directoryPath))
                    {
                        var dir = new DirectoryInfo(directoryPath);
                        if (dir.Exists)
                            return directoryPath;
                    }
                }
                catch (ArgumentException) {}
                catch (System.Security.SecurityException) {}
                catch (PathTooLongException) {}
                return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            set { _defaultSettings.PdfExportDirectory = value; }
        }

        /// <summary>
        /// Printing of the quality assurance fields.
        /// </summary>
        public bool PrintQualityAssuranceFields
        {
            get { return _defaultSettings.PrintQualityAssuranceFields; }
            set { _defaultSettings.PrintQualityAssuranceFields = value; }
        }

        /// <summary>
        /// Shows the essential license info.
        /// </summary>
        public bool ShowEssentialLicenseInfo
        {
            get
            {
                var currentVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                var showInVersion = _defaultSettings.EssentialLicenseInfoShownForVersion;
                if (string.Compare(currentVersion, showInVersion, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    _defaultSettings.EssentialLicenseInfoShownForVersion = currentVersion;
                    _defaultSettings.ShowEssentialLicenseInfo = true;
                }

                return _defaultSettings.ShowEssentialLicenseInfo;
            }
            set
            {
                var currentVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                _defaultSettings.EssentialLicenseInfoShownForVersion = currentVersion;
                _defaultSettings.ShowEssentialLicenseInfo = value;
            }
        }

        /// <summary>
        /// Gets or sets the Hostname or Address address for the DataServer.
        /// </summary>
        /// <value>The data service host name.</value>
        public string DataServerHostName
        {
            get { return _defaultSettings.DataServerHostName; }
            set { _defaultSettings.DataServerHostName = value; }
        }

        /// <summary>
        /// Gets or sets the port for the DataServer.
        /// </summary>
        /// <value>The data service port.</value>
        public ushort DataServerPort
        {
            get { return _defaultSettings.DataServerPort; }
            set { _defaultSettings.DataServerPort = value; }
        }

        /// <summary>
        /// Gets or sets the Max Rows for Excel Export.
        /// </summary>
        public int ExcelExportMaxRows
        {
            get { return _defaultSettings.ExcelExportMaxRows; }
            set { _defaultSettings.ExcelExportMaxRows = value; }
        }

        /// <summary>
        /// Gets or sets the Max Rows for Csv Export.
        /// </summary>
        public int CsvExportMaxRows
        {
            get { return _defaultSettings.CsvExportMaxRows; }
            set { _defaultSettings.CsvExportMaxRows = value; }
        }

        /// <summary>
        /// Get or sets the current pdf pagesize.
        /// </summary>
        public PdfPageSize PdfPageSize
        {
            get { return (PdfPageSize)_defaultSettings.PdfPageSize; }
            set { _defaultSettings.PdfPageSize = (int)value; }
        }

        /// <summary>
        /// Get or sets the current option for exporting data from custom devices.
        /// </summary>
        public bool EnableCustomDeviceExport
        {
            get { return _defaultSettings.EnableCustomDeviceExport; }
            set { _defaultSettings.EnableCustomDeviceExport = value; }
        }

        /// <summary>
        /// Get or sets the option to allow multiple instances of FDM.
        /// </summary>
        public bool AllowMultipleFdmInstances
        {
            get => _defaultSettings.AllowMultipleFdmInstances;
            set => _defaultSettings.AllowMultipleFdmInstances = value;
        }

        /// <summary>
        /// Determines if the specified file is a valid option file.
        /// </summary>
        /// <param name="optionFile">File to validate</param>
        /// <returns>Returns true if the file is a valid option file, otherwise false.</returns>
        public bool ValidateFile(Stream optionFile)
        {
            try
            {
                var serializer = new XmlSerializer(typeof(DefaultSettings));
                var settings = (DefaultSettings)serializer.Deserialize(optionFile);
                return (settings != null);
            }
            catch(Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the AutomaticJobTemplateUpdate option of FDM.
        /// </summary>
        public TemplateUpdateBehavior AutomaticJobTemplateUpdate
        {
            get { return _defaultSettings.AutomaticJobTemplateUpdate; }
            set { _defaultSettings.AutomaticJobTemplateUpdate = value; }
        }

        /// <summary>
        /// Lädt die Einstellungen aus einer Datei.
        /// </summary>
        public void Reload()
        {
            var copyFile = false;
            try
            {
                var settingsPath = PathUtilities.GetLoadFile(BrandingResources.SettingsPath, BrandingResources.SettingsFileName);
                if(!File.Exists(settingsPath))
                {
                    var localApplicationDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    var tempPath = Path.Combine(localApplicationDataPath, BrandingResources.SettingsPath);
                    settingsPath = Path.Combine(tempPath, BrandingResources.SettingsFileName);
                    copyFile = true;
                }
                if (File.Exists(settingsPath))
                {
                    var xmlSer = new XmlSerializer(typeof(DefaultSettings));
                    using (var fs = new FileStream(settingsPath, FileMode.Open, FileAccess.Read))
                    {
                        _defaultSettings = (DefaultSettings)xmlSer.Deserialize(fs);
                    }
                    if(copyFile)
                    {
                        Save();
                    }
                }
                else
                {
                    Save();
                }
            }
            catch (IOException ex)
            {
                _logger.Error(ex);
            }
            catch (SecurityException ex)
            {
                _logger.Error(ex);
            }
            catch (NotSupportedException ex)
            {
                _logger.Error(ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                _logger.Error(ex);
            }
            catch (InvalidOperationException ex)
            {
                _logger.Error(ex);
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }

        /// <summary>
        /// Sichert die Einstellungen vor dem Programmende in eine Datei.
        /// </summary>
        public void Save()
        {
            var settingsDirectoryPath = PathUtilities.GetSavePath(BrandingResources.SettingsPath);

            try
            {
                if (!Directory.Exists(settingsDirectoryPath))
                    Directory.CreateDirectory(settingsDirectoryPath);

                var settingsPath = Path.Combine(settingsDirectoryPath, BrandingResources.SettingsFileName);
                var xmlSer = new XmlSerializer(typeof(DefaultSettings));
                using (var settingsFile = XmlWriter.Create(settingsPath))
                {
                    xmlSer.Serialize(settingsFile, _defaultSettings);
                }
            }
            catch (IOException ex)
            {
                _logger.Error(ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                _logger.Error(ex);
            }
            catch (NotSupportedException ex)
            {
                _logger.Error(ex);
            }
            catch (SecurityException ex)
            {
                _logger.Error(ex);
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }

        #endregion

        /// <summary>
        /// Gets the user options for the current user of fdm.
        /// If no entry for the current user is found, though a new UserOptions instance is created
        /// and the items are filled with the standard defaults for the software.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="selector"></param>
        /// <returns></returns>
        private T GetUserOption<T>(BusinessEntities.Helper.Func<UserOptions, T> selector)
        {
            var item = GetUserOptions();
            return selector(item);
        }

        /// <summary>
        /// Gets the user options for the current user of fdm.
        /// If no entry for the current user is found, though a new UserOptions instance is created
        /// and the items are filled with the standard defaults for the software.
        /// </summary>
        /// <returns></returns>
        private UserOptions GetUserOptions()
        {
            var userName = Environment.UserName;
            var user = _defaultSettings.Users.FirstOrDefault(u => string.Equals(userName, u.UserName, StringComparison.OrdinalIgnoreCase));
            if (user == null)
            {
                user = new UserOptions
                {
                    UserName = userName,
                    Culture = _defaultSettings.Culture,
                    MainWindowLocation = _defaultSettings.MainWindowLocation,
                    MainWindowSize = _defaultSettings.MainWindowSize,
                    MainWindowState = _defaultSettings.MainWindowState
                };
            }
            return user;
        }

        /// <summary>
        /// Updates the settings for the current user. When no user options are found for
        /// the current user yet, a new UserOptions instance for this user is created.
        /// </summary>
        /// <param name="change"></param>
        private void SetUserOption(Action<UserOptions> change)
        {
            // Check if user options for the current user already exist
            var userName = Environment.UserName;
            var user = _defaultSettings.Users.FirstOrDefault(u => string.Equals(userName, u.UserName, StringComparison.OrdinalIgnoreCase));

            if (user != null)
            {
                change(user);
                return;
            }

            // make a new entry for the current user but fill it with the defaults
            var userOptions = GetUserOptions();
            change(userOptions);
            _defaultSettings.Users.Add(userOptions);
        }
    }
}
