/*
 * Provides a save-file dialog for PDF export with extra General, Layout and Comments tabs that
 * edit one IPrinterSettings object. A constructor picks which output options are available from
 * the template kind, then InitializeComponent builds the controls, InitializeControls fills the
 * combo lists and sets visibility and enabled states, and InitPdfSettings copies the settings into
 * the controls. Reading PdfSettings or calling SaveCurrentSettings copies the control values back
 * through UpdatePdfSettingsFromUserInput. The print flags go through a fresh FdaPrinterSettings
 * wrapper each time, while margins, orientation, comments, layout and page splitting are written
 * straight onto the settings object.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.SharedUserInterfaces.PeriodSelector;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.FileDialog
{
    using System.Globalization;

    /// <summary>
    /// Pdf Save File Dialog Box
    /// </summary>
    public class SavePdfDialog : FileDialogControlBase
    {
        private readonly IOptionService _optionService;
        private readonly IAccessControlService _accessControlService;
        private readonly IAuditTrailService _auditTrailService;
        private readonly IDatabaseService _databaseService;
        /// <summary>
        /// When true, the reports checkbox is relabelled and bound to the program logbook flag
        /// instead of the reports flag, and the report layout controls are hidden.
        /// </summary>
        private readonly bool _isProgramLogbookPrintingEnabled;
        /// <summary>
        /// Gates whether the values checkbox is enabled and shown as checked. In logbook mode a
        /// false value also hides the chart orientation controls.
        /// </summary>
        private readonly bool _isValuesEnabled;
        private readonly bool _isReportsEnabled;
        /// <summary>
        /// Set to true only by the constructor that takes just the option service; it makes
        /// InitializeControls remove the General tab page.
        /// </summary>
        private readonly bool _hideGeneralSettings;
        /// <summary>
        /// The settings being edited. UpdatePdfSettingsFromUserInput writes into it, and the
        /// PdfSettings setter replaces it and reloads the controls.
        /// </summary>
        private IPrinterSettings _pdfSettings;
        private IContainer components;
        private Infragistics.Win.UltraWinTabControl.UltraTabControl m_ultraTabControl;
        private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage m_ultraTabSharedControlsPage;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl m_ultraTabPageControlGeneral;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl m_ultraTabPageControlLayout;
        private GroupBox m_groupBoxOutput;
        private Infragistics.Win.UltraWinEditors.UltraOptionSet m_printTimeRange;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor m_reportsCheckbox;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor m_eventsCheckbox;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor m_valuesCheckbox;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor m_chartCheckbox;
        private GroupBox m_groupBoxMargins;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor m_leftMargin;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor m_rightMargin;
        private Label m_labelCentimeter2;
        private Label m_labelCentimeter1;
        private Label m_labelMarginRight;
        private Label m_labelMarginLeft;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor m_bottomMargin;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor m_topMargin;
        private Label m_labelCentimeter4;
        private Label m_labelCentimeter3;
        private Label m_labelMarginBottom;
        private Label m_labelMarginTop;
        private GroupBox m_groupBoxChart;
        private GroupBox _reportLayoutGroupBox;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor m_chartOrientation;
        private Label m_labelOrientationChart;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor m_tableOrientation;
        private Label m_labelOrientationTables;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl m_ultraTabPageControlComments;
        private GroupBox m_groupBoxComments;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor m_secondLineComment;
        private Label m_labelCommentSecondLine;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor m_firstLineComment;
        private Label m_labelCommentFirstLine;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor _reportLayoutComboBox;
        private Label _reportLayoutLabel;
        private CheckBox m_IsSplitCheckbox;
        private Panel m_GraphicSplitSetting;
        private ComboBox m_TimeRangePerPage;
        private NumericUpDown m_ValuesPerPage;
        private RadioButton m_TimeRangePerPageRadioButton;
        private RadioButton m_ValuesPerPageRadioButton;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _auditTrailCheckbox;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;

        /// <summary>
        /// Initializes a new instance of the <see cref="SavePdfDialog"/> class.
        /// </summary>
        /// <param name="optionService">The option service.</param>
        /// <param name="visualizationTemplate">The Visualization template.</param>
        public SavePdfDialog(IOptionService optionService, IVisualizationTemplate visualizationTemplate)
            : this(optionService, null, null, null, visualizationTemplate, false)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SavePdfDialog"/> class.
        /// </summary>
        /// <param name="optionService">The option service.</param>
        /// <param name="accessControlService">The access control service.</param>
        /// <param name="auditTrailService">The audit trail service.</param>
        /// <param name="databaseService">The database service.</param>
        /// <param name="visualizationTemplate">The Visualization template.</param>
        /// <param name="isProgramLogbookPrintingEnabled">true if the program logbook setting should replace the report setting.</param>
        public SavePdfDialog(IOptionService optionService, IAccessControlService accessControlService, IAuditTrailService auditTrailService, IDatabaseService databaseService, IVisualizationTemplate visualizationTemplate, bool isProgramLogbookPrintingEnabled)
        {
            // Only the option service and the template are required. The access control, audit
            // trail and database services may be null: they are handed to FdaPrinterSettings, and
            // access control is null-checked before the audit trail option is shown.
            if (optionService == null)
            {
                throw new ArgumentNullException("optionService");
            }
            if (visualizationTemplate == null)
            {
                throw new ArgumentNullException("visualizationTemplate");
            }

            _optionService = optionService;
            _auditTrailService = auditTrailService;
            _databaseService = databaseService;
            // The template's own PDF setting wins; the option service's global export settings are
            // used only when the template has none.
            _pdfSettings = visualizationTemplate.PdfSetting ?? optionService.PdfExportSettings;

            _accessControlService = accessControlService;

            // The template kind decides which output types apply. A batch template enables
            // reports, and enables values only when its type is RawData. A report template enables
            // reports only. Any other template enables values only.
            if (visualizationTemplate.ContainsBatchSetting)
            {
                _isValuesEnabled = (visualizationTemplate.TemplateType == AnalysisType.RawData);
                _isReportsEnabled = true;
            }
            else if (visualizationTemplate.IsReportTemplate)
            {
                _isValuesEnabled = false;
                _isReportsEnabled = true;
            }
            else
            {
                _isValuesEnabled = true;
                _isReportsEnabled = false;
            }

            _isProgramLogbookPrintingEnabled = isProgramLogbookPrintingEnabled;

            _hideGeneralSettings = false;

            // The order matters: the controls must exist before InitializeControls fills and hides
            // them, and InitializeDirectory then takes the start folder from the option service.
            InitializeComponent();
            InitializeControls();
            InitializeDirectory();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SavePdfDialog"/> class.
        /// </summary>
        /// <param name="optionService">The option service.</param>
        public SavePdfDialog(IOptionService optionService)
        {
            if (optionService == null)
            {
                throw new ArgumentNullException("optionService");
            }

            _optionService = optionService;

            // This form always edits the global export settings. Values and reports are off, but
            // logbook mode is on, so the reports checkbox becomes an enabled program logbook
            // checkbox and the General tab is removed.
            _pdfSettings = _optionService.PdfExportSettings;

            _isValuesEnabled = false;
            _isReportsEnabled = false;
            _isProgramLogbookPrintingEnabled = true;

            _hideGeneralSettings = true;

            InitializeComponent();
            InitializeControls();
            InitializeDirectory();
        }

        /// <summary>
        /// Gets or sets the PDF settings.
        /// </summary>
        /// <value>The PDF settings.</value>
        public IPrinterSettings PdfSettings { get { UpdatePdfSettingsFromUserInput(); return _pdfSettings; } set { if (value == null) { throw new ArgumentNullException("value"); } _pdfSettings = value; InitPdfSettings(); } }

        #region methods

        /// <summary>
        /// Saves the current settings.
        /// </summary>
        public void SaveCurrentSettings()
        {
            // Pulls the control values in first, so the stored settings include the user's edits
            // rather than the state when the dialog was loaded.
            UpdatePdfSettingsFromUserInput();
            _optionService.PdfExportSettings = _pdfSettings;
            // The folder of the chosen file becomes the start folder for the next dialog, because
            // InitializeDirectory reads this value.
            _optionService.PdfExportDirectory = Path.GetDirectoryName(MicrosoftDialog.FileName);
            _optionService.Save();
        }

        private void InitializeControls()
        {
            // Removing the page only detaches it from the tab control. Its controls still exist
            // and are still read and written by InitPdfSettings and
            // UpdatePdfSettingsFromUserInput.
            if (_hideGeneralSettings)
            {
                m_ultraTabControl.Controls.Remove(m_ultraTabPageControlGeneral);
            }

            // Each item's data value is a bool meaning landscape. UpdatePdfSettingsFromUserInput
            // casts SelectedItem.DataValue back to bool, so the item values must stay bool.
            m_chartOrientation.Items.Clear();
            m_chartOrientation.Items.Add(true, Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_PrintOrientation_Landscape);
            m_chartOrientation.Items.Add(false, Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_PrintOrientation_Portrait);
            m_tableOrientation.Items.Clear();
            m_tableOrientation.Items.Add(true, Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_PrintOrientation_Landscape);
            m_tableOrientation.Items.Add(false, Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_PrintOrientation_Portrait);

            // Items are added as Table and then Sections. InitPdfSettings selects them by index 0
            // and 1, and UpdatePdfSettingsFromUserInput casts the data value to ReportLayout, so
            // both depend on this order and these types.
            _reportLayoutComboBox.Items.Clear();
            _reportLayoutComboBox.Items.Add(ReportLayout.Table, Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_ReportLayoutTable);
            _reportLayoutComboBox.Items.Add(ReportLayout.Sections, Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_ReportLayoutSections);

            if (_isReportsEnabled)
            {
                _reportLayoutGroupBox.Visible = true;
                _reportLayoutLabel.Visible = true;
                _reportLayoutComboBox.Visible = true;
            }
            else
            {
                _reportLayoutGroupBox.Visible = false;
                _reportLayoutLabel.Visible = false;
                _reportLayoutComboBox.Visible = false;
            }

            // The enabled state also acts as a gate later: UpdatePdfSettingsFromUserInput skips
            // disabled checkboxes, so their stored flags are kept unchanged.
            m_valuesCheckbox.Enabled = _isValuesEnabled;
            m_reportsCheckbox.Enabled = _isReportsEnabled;

            // Logbook mode overrides the earlier states. The reports checkbox is always enabled
            // here, and the report layout controls are hidden even when reports are enabled.
            if (_isProgramLogbookPrintingEnabled)
            {
                m_reportsCheckbox.Enabled = true;
                m_reportsCheckbox.Text = Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_GraphShowTitle_ProgramLogbook;

                if (!_isValuesEnabled)
                {
                    m_labelOrientationChart.Visible = false;
                    m_chartOrientation.Visible = false;
                }

                _reportLayoutGroupBox.Visible = false;
                _reportLayoutComboBox.Visible = false;
                _reportLayoutLabel.Visible = false;
            }

            // InitSplitGraphicSettings fills the time range list and resets the split controls. It
            // must run first, because InitPdfSettings then overwrites those defaults with the
            // stored values.
            InitSplitGraphicSettings();
            InitPdfSettings();
        }

        /// <summary>
        /// Runs when focus leaves any margin box and re-checks all four boxes. Text that does not
        /// parse or lies outside 0 to 5 is replaced by the margin currently in _pdfSettings, not by
        /// the box's earlier text. For example, typing 7 into the top box resets it to TopMargin.
        /// </summary>
        private void MarginTextBoxLeave(object sender, EventArgs e)
        {
            m_topMargin.Text = GetValidMargin(m_topMargin.Text, _pdfSettings.TopMargin);
            m_bottomMargin.Text = GetValidMargin(m_bottomMargin.Text, _pdfSettings.BottomMargin);
            m_rightMargin.Text = GetValidMargin(m_rightMargin.Text, _pdfSettings.RightMargin);
            m_leftMargin.Text = GetValidMargin(m_leftMargin.Text, _pdfSettings.LeftMargin);
        }

        private void InitPdfSettings()
        {
            // A new wrapper is built on each load, so the flags are always read from the current
            // _pdfSettings.
            var fdaPdfSettings = new FdaPrinterSettings(FdaPrinterSettingsType.PdfExport, _pdfSettings, _accessControlService, _auditTrailService, _databaseService);

            m_chartCheckbox.Checked = fdaPdfSettings.PrintChart;
            // Values and reports appear checked only when the option is enabled and the stored
            // flag is true. A disabled option therefore always shows unchecked.
            m_valuesCheckbox.Checked = _isValuesEnabled && fdaPdfSettings.PrintValues;
            m_eventsCheckbox.Checked = fdaPdfSettings.PrintEvents;
            m_reportsCheckbox.Checked = _isReportsEnabled && fdaPdfSettings.PrintReports;

            // In logbook mode the reports checkbox shows the program logbook flag, replacing the
            // reports value set just above.
            if (_isProgramLogbookPrintingEnabled)
            {
                m_reportsCheckbox.Checked = fdaPdfSettings.PrintProgramLogbook;
            }

            // The audit trail option is shown only when access control exists, its user
            // administration settings exist, and both Enabled and Fda21Enabled are true. Otherwise
            // the checkbox, which is checked by default in InitializeComponent, is cleared here,
            // so PrintAuditTrail is written back as false.
            if (_accessControlService != null && _accessControlService.UserAdministrationSettings != null && _accessControlService.UserAdministrationSettings.Enabled && _accessControlService.UserAdministrationSettings.Fda21Enabled)
            {
                _auditTrailCheckbox.Visible = true;
                _auditTrailCheckbox.Enabled = true;
                _auditTrailCheckbox.Checked = fdaPdfSettings.PrintAuditTrail;
            }
            else
            {
                _auditTrailCheckbox.Checked = false;
            }

            m_printTimeRange.CheckedIndex = _pdfSettings.PrintCompleteTimeRange ? 0 : 1;

            m_firstLineComment.Text = _pdfSettings.FirstLineComment;
            m_secondLineComment.Text = _pdfSettings.SecondLineComment;

            // Margins are loaded through Value but read back by parsing Text in the current
            // culture, both in UpdatePdfSettingsFromUserInput and in MarginTextBoxLeave.
            m_topMargin.Value = _pdfSettings.TopMargin;
            m_leftMargin.Value = _pdfSettings.LeftMargin;
            m_rightMargin.Value = _pdfSettings.RightMargin;
            m_bottomMargin.Value = _pdfSettings.BottomMargin;

            m_chartOrientation.Value = _pdfSettings.ChartLandScape;
            m_tableOrientation.Value = _pdfSettings.TableLandScape;

            // The index mapping matches the order in which InitializeControls adds Table and
            // Sections to the combo box.
            switch (_pdfSettings.ReportLayout)
            {
                case ReportLayout.Table:
                    _reportLayoutComboBox.SelectedIndex = 0;
                    break;
                case ReportLayout.Sections:
                    _reportLayoutComboBox.SelectedIndex = 1;
                    break;
            }

            m_IsSplitCheckbox.Checked = _pdfSettings.IsGraphicSplittedToPages;
            // Values per page is written as text in the invariant culture.
            m_ValuesPerPage.Text = _pdfSettings.ValuesPerPage.ToString(CultureInfo.InvariantCulture);
            // Both radio buttons share the same parent panel, so checking one unchecks the other.
            if (_pdfSettings.IsSplitByTimeRange)
            {
                m_TimeRangePerPageRadioButton.Checked = true;
            }
            else
            {
                m_ValuesPerPageRadioButton.Checked = true;
            }

            // Selects the list entry whose PeriodRange matches the stored one. If none matches,
            // the first entry, selected by InitSplitGraphicSettings, stays selected.
            foreach (var item in m_TimeRangePerPage.Items)
            {
                var range = item as TimeRange;
                if (range != null)
                {
                    if (range.Range == _pdfSettings.TimeRangePerPage)
                    {
                        m_TimeRangePerPage.SelectedItem = item;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the controls back into _pdfSettings. Print flags go through the
        /// FdaPrinterSettings wrapper, and the remaining values are assigned directly. The number
        /// of copies is always forced to 1.
        /// </summary>
        private void UpdatePdfSettingsFromUserInput()
        {
            var fdaPdfSettings = new FdaPrinterSettings(FdaPrinterSettingsType.PdfExport, _pdfSettings, _accessControlService, _auditTrailService, _databaseService);
            fdaPdfSettings.PrintAuditTrail = _auditTrailCheckbox.Checked;

            fdaPdfSettings.PrintChart = m_chartCheckbox.Checked;

            // A disabled checkbox leaves the stored flag as it was instead of writing its
            // unchecked state.
            if (m_valuesCheckbox.Enabled)
            {
                fdaPdfSettings.PrintValues = m_valuesCheckbox.Checked;
            }

            fdaPdfSettings.PrintEvents = m_eventsCheckbox.Checked;

            _pdfSettings.NumberOfCopies = 1;

            // The same checkbox feeds either the program logbook flag or the reports flag,
            // depending on the mode chosen in the constructor.
            if (m_reportsCheckbox.Enabled)
            {
                if (_isProgramLogbookPrintingEnabled)
                {
                    fdaPdfSettings.PrintProgramLogbook = m_reportsCheckbox.Checked;
                }
                else
                {
                    fdaPdfSettings.PrintReports = m_reportsCheckbox.Checked;
                }
            }

            _pdfSettings.PrintCompleteTimeRange = m_printTimeRange.CheckedIndex == 0;

            _pdfSettings.FirstLineComment = m_firstLineComment.Text;
            _pdfSettings.SecondLineComment = m_secondLineComment.Text;

            // Each margin is parsed in the current culture. A failed parse falls back to the
            // option service's global margin, not the template's, so "abc" in the top box yields
            // the global TopMargin. No 0 to 5 range check is applied here; that rule is enforced
            // only by MarginTextBoxLeave.
            double marginValue;
            if (double.TryParse(m_topMargin.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out marginValue))
            {
                _pdfSettings.TopMargin = marginValue;
            }
            else
            {
                _pdfSettings.TopMargin = _optionService.PdfExportSettings.TopMargin;
            }

            if (double.TryParse(m_leftMargin.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out marginValue))
            {
                _pdfSettings.LeftMargin = marginValue;
            }
            else
            {
                _pdfSettings.LeftMargin = _optionService.PdfExportSettings.LeftMargin;
            }

            if (double.TryParse(m_rightMargin.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out marginValue))
            {
                _pdfSettings.RightMargin = marginValue;
            }
            else
            {
                _pdfSettings.RightMargin = _optionService.PdfExportSettings.RightMargin;
            }

            if (double.TryParse(m_bottomMargin.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out marginValue))
            {
                _pdfSettings.BottomMargin = marginValue;
            }
            else
            {
                _pdfSettings.BottomMargin = _optionService.PdfExportSettings.BottomMargin;
            }

            // These casts rely on the bool and ReportLayout data values added in
            // InitializeControls.
            _pdfSettings.ChartLandScape = (bool)m_chartOrientation.SelectedItem.DataValue;
            _pdfSettings.TableLandScape = (bool)m_tableOrientation.SelectedItem.DataValue;
            _pdfSettings.ReportLayout = (ReportLayout)_reportLayoutComboBox.SelectedItem.DataValue;
            _pdfSettings.IsGraphicSplittedToPages = m_IsSplitCheckbox.Checked;
            // The split mode and its parameters are written only when splitting is on. When it is
            // off, IsSplitByValues, IsSplitByTimeRange, ValuesPerPage and TimeRangePerPage keep
            // their earlier values.
            if (m_IsSplitCheckbox.Checked)
            {
                if (m_ValuesPerPageRadioButton.Checked)
                {
                    _pdfSettings.IsSplitByValues = true;
                    _pdfSettings.IsSplitByTimeRange = false;
                    // The text comes from the NumericUpDown, whose maximum is set to 100000 in
                    // InitializeComponent.
                    _pdfSettings.ValuesPerPage = int.Parse(m_ValuesPerPage.Text);
                }
                // The two radio checks are independent, but only one button can be checked because
                // both sit in the same parent panel.
                if (m_TimeRangePerPageRadioButton.Checked)
                {
                    _pdfSettings.IsSplitByTimeRange = true;
                    _pdfSettings.IsSplitByValues = false;
                    var selectedTimeRange = m_TimeRangePerPage.SelectedItem as TimeRange;
                    if (selectedTimeRange != null)
                    {
                        _pdfSettings.TimeRangePerPage = selectedTimeRange.Range;
                    }
                }
            }
        }

        /// <summary>
        /// Parses with the default number style in the current culture and accepts values from 0 to
        /// 5 inclusive. The result is reformatted in the current culture. For example, with a comma
        /// decimal separator "2,5" becomes 2.5 and is shown as "2,5", while "5,1" or "x" returns
        /// defaultValue.
        /// </summary>
        private static string GetValidMargin(string margin, double defaultValue)
        {
            double result;
            if (double.TryParse(margin, out result))
            {
                if ((result < 0) || (result > 5))
                {
                    return defaultValue.ToString(CultureInfo.CurrentCulture);
                }
                return result.ToString(CultureInfo.CurrentCulture);
            }
            return defaultValue.ToString(CultureInfo.CurrentCulture);
        }

        private void InitializeDirectory()
        {
            // The start folder is whatever SaveCurrentSettings last stored in the option service.
            FileDlgInitialDirectory = _optionService.PdfExportDirectory;
        }

        private void OnSplitCheckboxCheckedChanged(object sender, EventArgs e)
        {
            // The split options panel is enabled only while the split checkbox is checked.
            var checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                m_GraphicSplitSetting.Enabled = checkBox.Checked;
            }
        }

        private void InitSplitGraphicSettings()
        {
            // Resets the split controls to defaults: splitting off, split by time range, and the
            // options panel disabled.
            m_IsSplitCheckbox.Checked = false;
            m_TimeRangePerPageRadioButton.Checked = true;
            m_GraphicSplitSetting.Enabled = false;
            m_TimeRangePerPage.Items.Clear();
            // Distinct keeps one entry when several enum names share the same value. Unknown and
            // SinceStart are left out, so they can never be chosen as a per-page range.
            foreach (PeriodRange range in System.Linq.Enumerable.Distinct((PeriodRange[])Enum.GetValues(typeof(PeriodRange))))
            {
                if (range != PeriodRange.Unknown && range != PeriodRange.SinceStart)
                {
                    m_TimeRangePerPage.Items.Add(new TimeRange(range));
                }
            }
            m_TimeRangePerPage.SelectedIndex = 0;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the three tab pages and their controls, applies localized resources, and wires
        /// the margin Leave handlers and the split CheckedChanged handler. It also sets the base
        /// dialog to save mode with a default "pdf" extension and no check that the file exists.
        /// The data values of the time range option set are never read; only its checked index is
        /// used.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SavePdfDialog));
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab2 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab3 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            m_ultraTabPageControlGeneral = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            m_groupBoxOutput = new GroupBox();
            _auditTrailCheckbox = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            m_GraphicSplitSetting = new Panel();
            m_TimeRangePerPage = new ComboBox();
            m_ValuesPerPage = new NumericUpDown();
            m_TimeRangePerPageRadioButton = new RadioButton();
            m_ValuesPerPageRadioButton = new RadioButton();
            m_IsSplitCheckbox = new CheckBox();
            m_reportsCheckbox = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            m_eventsCheckbox = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            m_valuesCheckbox = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            m_chartCheckbox = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            m_printTimeRange = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            m_ultraTabPageControlLayout = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            m_tableOrientation = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            _reportLayoutGroupBox = new GroupBox();
            _reportLayoutComboBox = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            _reportLayoutLabel = new Label();
            m_groupBoxChart = new GroupBox();
            m_labelOrientationTables = new Label();
            m_chartOrientation = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            m_labelOrientationChart = new Label();
            m_groupBoxMargins = new GroupBox();
            m_bottomMargin = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            m_topMargin = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            m_labelCentimeter4 = new Label();
            m_labelCentimeter3 = new Label();
            m_labelMarginBottom = new Label();
            m_labelMarginTop = new Label();
            m_leftMargin = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            m_rightMargin = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            m_labelCentimeter2 = new Label();
            m_labelCentimeter1 = new Label();
            m_labelMarginRight = new Label();
            m_labelMarginLeft = new Label();
            m_ultraTabPageControlComments = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            m_groupBoxComments = new GroupBox();
            m_secondLineComment = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            m_labelCommentSecondLine = new Label();
            m_firstLineComment = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            m_labelCommentFirstLine = new Label();
            m_ultraTabControl = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            m_ultraTabSharedControlsPage = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            tableLayoutPanel1 = new TableLayoutPanel();
            tableLayoutPanel2 = new TableLayoutPanel();
            m_ultraTabPageControlGeneral.SuspendLayout();
            m_groupBoxOutput.SuspendLayout();
            ((ISupportInitialize)_auditTrailCheckbox).BeginInit();
            m_GraphicSplitSetting.SuspendLayout();
            ((ISupportInitialize)m_ValuesPerPage).BeginInit();
            ((ISupportInitialize)m_reportsCheckbox).BeginInit();
            ((ISupportInitialize)m_eventsCheckbox).BeginInit();
            ((ISupportInitialize)m_valuesCheckbox).BeginInit();
            ((ISupportInitialize)m_chartCheckbox).BeginInit();
            ((ISupportInitialize)m_printTimeRange).BeginInit();
            m_ultraTabPageControlLayout.SuspendLayout();
            ((ISupportInitialize)m_tableOrientation).BeginInit();
            _reportLayoutGroupBox.SuspendLayout();
            ((ISupportInitialize)_reportLayoutComboBox).BeginInit();
            m_groupBoxChart.SuspendLayout();
            ((ISupportInitialize)m_chartOrientation).BeginInit();
            m_groupBoxMargins.SuspendLayout();
            ((ISupportInitialize)m_bottomMargin).BeginInit();
            ((ISupportInitialize)m_topMargin).BeginInit();
            ((ISupportInitialize)m_leftMargin).BeginInit();
            ((ISupportInitialize)m_rightMargin).BeginInit();
            m_ultraTabPageControlComments.SuspendLayout();
            m_groupBoxComments.SuspendLayout();
            ((ISupportInitialize)m_secondLineComment).BeginInit();
            ((ISupportInitialize)m_firstLineComment).BeginInit();
            ((ISupportInitialize)m_ultraTabControl).BeginInit();
            m_ultraTabControl.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            SuspendLayout();
            // 
            // m_ultraTabPageControlGeneral
            // 
            m_ultraTabPageControlGeneral.Controls.Add(m_groupBoxOutput);
            resources.ApplyResources(m_ultraTabPageControlGeneral, "m_ultraTabPageControlGeneral");
            m_ultraTabPageControlGeneral.Name = "m_ultraTabPageControlGeneral";
            // 
            // m_groupBoxOutput
            // 
            resources.ApplyResources(m_groupBoxOutput, "m_groupBoxOutput");
            m_groupBoxOutput.Controls.Add(_auditTrailCheckbox);
            m_groupBoxOutput.Controls.Add(m_GraphicSplitSetting);
            m_groupBoxOutput.Controls.Add(m_IsSplitCheckbox);
            m_groupBoxOutput.Controls.Add(m_reportsCheckbox);
            m_groupBoxOutput.Controls.Add(m_eventsCheckbox);
            m_groupBoxOutput.Controls.Add(m_valuesCheckbox);
            m_groupBoxOutput.Controls.Add(m_chartCheckbox);
            m_groupBoxOutput.Controls.Add(m_printTimeRange);
            m_groupBoxOutput.Name = "m_groupBoxOutput";
            m_groupBoxOutput.TabStop = false;
            // 
            // _auditTrailCheckbox
            // 
            _auditTrailCheckbox.Checked = true;
            _auditTrailCheckbox.CheckState = CheckState.Checked;
            resources.ApplyResources(_auditTrailCheckbox, "_auditTrailCheckbox");
            _auditTrailCheckbox.Name = "_auditTrailCheckbox";
            // 
            // m_GraphicSplitSetting
            // 
            m_GraphicSplitSetting.Controls.Add(tableLayoutPanel1);
            resources.ApplyResources(m_GraphicSplitSetting, "m_GraphicSplitSetting");
            m_GraphicSplitSetting.Name = "m_GraphicSplitSetting";
            // 
            // m_TimeRangePerPage
            // 
            m_TimeRangePerPage.DropDownStyle = ComboBoxStyle.DropDownList;
            m_TimeRangePerPage.FormattingEnabled = true;
            resources.ApplyResources(m_TimeRangePerPage, "m_TimeRangePerPage");
            m_TimeRangePerPage.Name = "m_TimeRangePerPage";
            // 
            // m_ValuesPerPage
            // 
            resources.ApplyResources(m_ValuesPerPage, "m_ValuesPerPage");
            m_ValuesPerPage.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            m_ValuesPerPage.Name = "m_ValuesPerPage";
            // 
            // m_TimeRangePerPageRadioButton
            // 
            resources.ApplyResources(m_TimeRangePerPageRadioButton, "m_TimeRangePerPageRadioButton");
            m_TimeRangePerPageRadioButton.Name = "m_TimeRangePerPageRadioButton";
            m_TimeRangePerPageRadioButton.TabStop = true;
            m_TimeRangePerPageRadioButton.UseVisualStyleBackColor = true;
            // 
            // m_ValuesPerPageRadioButton
            // 
            resources.ApplyResources(m_ValuesPerPageRadioButton, "m_ValuesPerPageRadioButton");
            m_ValuesPerPageRadioButton.Name = "m_ValuesPerPageRadioButton";
            m_ValuesPerPageRadioButton.TabStop = true;
            m_ValuesPerPageRadioButton.UseVisualStyleBackColor = true;
            // 
            // m_IsSplitCheckbox
            // 
            resources.ApplyResources(m_IsSplitCheckbox, "m_IsSplitCheckbox");
            m_IsSplitCheckbox.Name = "m_IsSplitCheckbox";
            m_IsSplitCheckbox.UseVisualStyleBackColor = true;
            m_IsSplitCheckbox.CheckedChanged += new EventHandler(OnSplitCheckboxCheckedChanged);
            // 
            // m_reportsCheckbox
            // 
            resources.ApplyResources(m_reportsCheckbox, "m_reportsCheckbox");
            m_reportsCheckbox.Name = "m_reportsCheckbox";
            // 
            // m_eventsCheckbox
            // 
            resources.ApplyResources(m_eventsCheckbox, "m_eventsCheckbox");
            m_eventsCheckbox.Name = "m_eventsCheckbox";
            // 
            // m_valuesCheckbox
            // 
            resources.ApplyResources(m_valuesCheckbox, "m_valuesCheckbox");
            m_valuesCheckbox.Name = "m_valuesCheckbox";
            // 
            // m_chartCheckbox
            // 
            resources.ApplyResources(m_chartCheckbox, "m_chartCheckbox");
            m_chartCheckbox.Name = "m_chartCheckbox";
            // 
            // m_printTimeRange
            // 
            appearance6.BackColorDisabled = System.Drawing.Color.Transparent;
            resources.ApplyResources(appearance6.FontData, "appearance6.FontData");
            resources.ApplyResources(appearance6, "appearance6");
            appearance6.ForceApplyResources = "FontData|";
            m_printTimeRange.Appearance = appearance6;
            m_printTimeRange.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            valueListItem3.DataValue = "Decimal point";
            resources.ApplyResources(valueListItem3, "valueListItem3");
            valueListItem3.ForceApplyResources = "";
            valueListItem4.DataValue = "Decimal comma";
            resources.ApplyResources(valueListItem4, "valueListItem4");
            valueListItem4.ForceApplyResources = "";
            m_printTimeRange.Items.AddRange(new Infragistics.Win.ValueListItem[] { valueListItem3, valueListItem4 });
            m_printTimeRange.ItemSpacingHorizontal = 105;
            m_printTimeRange.ItemSpacingVertical = 5;
            resources.ApplyResources(m_printTimeRange, "m_printTimeRange");
            m_printTimeRange.Name = "m_printTimeRange";
            // 
            // m_ultraTabPageControlLayout
            // 
            m_ultraTabPageControlLayout.Controls.Add(m_tableOrientation);
            m_ultraTabPageControlLayout.Controls.Add(_reportLayoutGroupBox);
            m_ultraTabPageControlLayout.Controls.Add(m_groupBoxChart);
            m_ultraTabPageControlLayout.Controls.Add(m_groupBoxMargins);
            resources.ApplyResources(m_ultraTabPageControlLayout, "m_ultraTabPageControlLayout");
            m_ultraTabPageControlLayout.Name = "m_ultraTabPageControlLayout";
            // 
            // m_tableOrientation
            // 
            m_tableOrientation.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            resources.ApplyResources(m_tableOrientation, "m_tableOrientation");
            m_tableOrientation.Name = "m_tableOrientation";
            // 
            // _reportLayoutGroupBox
            // 
            resources.ApplyResources(_reportLayoutGroupBox, "_reportLayoutGroupBox");
            _reportLayoutGroupBox.Controls.Add(_reportLayoutComboBox);
            _reportLayoutGroupBox.Controls.Add(_reportLayoutLabel);
            _reportLayoutGroupBox.Name = "_reportLayoutGroupBox";
            _reportLayoutGroupBox.TabStop = false;
            // 
            // _reportLayoutComboBox
            // 
            _reportLayoutComboBox.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            resources.ApplyResources(_reportLayoutComboBox, "_reportLayoutComboBox");
            _reportLayoutComboBox.Name = "_reportLayoutComboBox";
            // 
            // _reportLayoutLabel
            // 
            resources.ApplyResources(_reportLayoutLabel, "_reportLayoutLabel");
            _reportLayoutLabel.Name = "_reportLayoutLabel";
            // 
            // m_groupBoxChart
            // 
            resources.ApplyResources(m_groupBoxChart, "m_groupBoxChart");
            m_groupBoxChart.Controls.Add(m_labelOrientationTables);
            m_groupBoxChart.Controls.Add(m_chartOrientation);
            m_groupBoxChart.Controls.Add(m_labelOrientationChart);
            m_groupBoxChart.Name = "m_groupBoxChart";
            m_groupBoxChart.TabStop = false;
            // 
            // m_labelOrientationTables
            // 
            resources.ApplyResources(m_labelOrientationTables, "m_labelOrientationTables");
            m_labelOrientationTables.Name = "m_labelOrientationTables";
            // 
            // m_chartOrientation
            // 
            m_chartOrientation.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            resources.ApplyResources(m_chartOrientation, "m_chartOrientation");
            m_chartOrientation.Name = "m_chartOrientation";
            // 
            // m_labelOrientationChart
            // 
            resources.ApplyResources(m_labelOrientationChart, "m_labelOrientationChart");
            m_labelOrientationChart.Name = "m_labelOrientationChart";
            // 
            // m_groupBoxMargins
            // 
            resources.ApplyResources(m_groupBoxMargins, "m_groupBoxMargins");
            m_groupBoxMargins.Controls.Add(m_bottomMargin);
            m_groupBoxMargins.Controls.Add(m_topMargin);
            m_groupBoxMargins.Controls.Add(m_labelCentimeter4);
            m_groupBoxMargins.Controls.Add(m_labelCentimeter3);
            m_groupBoxMargins.Controls.Add(m_labelMarginBottom);
            m_groupBoxMargins.Controls.Add(m_labelMarginTop);
            m_groupBoxMargins.Controls.Add(m_leftMargin);
            m_groupBoxMargins.Controls.Add(m_rightMargin);
            m_groupBoxMargins.Controls.Add(m_labelCentimeter2);
            m_groupBoxMargins.Controls.Add(m_labelCentimeter1);
            m_groupBoxMargins.Controls.Add(m_labelMarginRight);
            m_groupBoxMargins.Controls.Add(m_labelMarginLeft);
            m_groupBoxMargins.Name = "m_groupBoxMargins";
            m_groupBoxMargins.TabStop = false;
            // 
            // m_bottomMargin
            // 
            resources.ApplyResources(m_bottomMargin, "m_bottomMargin");
            m_bottomMargin.Name = "m_bottomMargin";
            m_bottomMargin.Leave += new EventHandler(MarginTextBoxLeave);
            // 
            // m_topMargin
            // 
            resources.ApplyResources(m_topMargin, "m_topMargin");
            m_topMargin.Name = "m_topMargin";
            m_topMargin.Leave += new EventHandler(MarginTextBoxLeave);
            // 
            // m_labelCentimeter4
            // 
            resources.ApplyResources(m_labelCentimeter4, "m_labelCentimeter4");
            m_labelCentimeter4.Name = "m_labelCentimeter4";
            // 
            // m_labelCentimeter3
            // 
            resources.ApplyResources(m_labelCentimeter3, "m_labelCentimeter3");
            m_labelCentimeter3.Name = "m_labelCentimeter3";
            // 
            // m_labelMarginBottom
            // 
            resources.ApplyResources(m_labelMarginBottom, "m_labelMarginBottom");
            m_labelMarginBottom.Name = "m_labelMarginBottom";
            // 
            // m_labelMarginTop
            // 
            resources.ApplyResources(m_labelMarginTop, "m_labelMarginTop");
            m_labelMarginTop.Name = "m_labelMarginTop";
            // 
            // m_leftMargin
            // 
            resources.ApplyResources(m_leftMargin, "m_leftMargin");
            m_leftMargin.Name = "m_leftMargin";
            m_leftMargin.Leave += new EventHandler(MarginTextBoxLeave);
            // 
            // m_rightMargin
            // 
            resources.ApplyResources(m_rightMargin, "m_rightMargin");
            m_rightMargin.Name = "m_rightMargin";
            m_rightMargin.Leave += new EventHandler(MarginTextBoxLeave);
            // 
            // m_labelCentimeter2
            // 
            resources.ApplyResources(m_labelCentimeter2, "m_labelCentimeter2");
            m_labelCentimeter2.Name = "m_labelCentimeter2";
            // 
            // m_labelCentimeter1
            // 
            resources.ApplyResources(m_labelCentimeter1, "m_labelCentimeter1");
            m_labelCentimeter1.Name = "m_labelCentimeter1";
            // 
            // m_labelMarginRight
            // 
            resources.ApplyResources(m_labelMarginRight, "m_labelMarginRight");
            m_labelMarginRight.Name = "m_labelMarginRight";
            // 
            // m_labelMarginLeft
            // 
            resources.ApplyResources(m_labelMarginLeft, "m_labelMarginLeft");
            m_labelMarginLeft.Name = "m_labelMarginLeft";
            // 
            // m_ultraTabPageControlComments
            // 
            m_ultraTabPageControlComments.Controls.Add(m_groupBoxComments);
            resources.ApplyResources(m_ultraTabPageControlComments, "m_ultraTabPageControlComments");
            m_ultraTabPageControlComments.Name = "m_ultraTabPageControlComments";
            // 
            // m_groupBoxComments
            // 
            resources.ApplyResources(m_groupBoxComments, "m_groupBoxComments");
            m_groupBoxComments.Controls.Add(tableLayoutPanel2);
            m_groupBoxComments.Name = "m_groupBoxComments";
            m_groupBoxComments.TabStop = false;
            // 
            // m_secondLineComment
            // 
            resources.ApplyResources(m_secondLineComment, "m_secondLineComment");
            m_secondLineComment.MaxLength = 100;
            m_secondLineComment.Name = "m_secondLineComment";
            // 
            // m_labelCommentSecondLine
            // 
            resources.ApplyResources(m_labelCommentSecondLine, "m_labelCommentSecondLine");
            m_labelCommentSecondLine.Name = "m_labelCommentSecondLine";
            // 
            // m_firstLineComment
            // 
            resources.ApplyResources(m_firstLineComment, "m_firstLineComment");
            m_firstLineComment.MaxLength = 100;
            m_firstLineComment.Name = "m_firstLineComment";
            // 
            // m_labelCommentFirstLine
            // 
            resources.ApplyResources(m_labelCommentFirstLine, "m_labelCommentFirstLine");
            m_labelCommentFirstLine.Name = "m_labelCommentFirstLine";
            // 
            // m_ultraTabControl
            // 
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(appearance1.FontData, "appearance1.FontData");
            resources.ApplyResources(appearance1, "appearance1");
            appearance1.ForceApplyResources = "FontData|";
            m_ultraTabControl.ClientAreaAppearance = appearance1;
            m_ultraTabControl.Controls.Add(m_ultraTabSharedControlsPage);
            m_ultraTabControl.Controls.Add(m_ultraTabPageControlGeneral);
            m_ultraTabControl.Controls.Add(m_ultraTabPageControlLayout);
            m_ultraTabControl.Controls.Add(m_ultraTabPageControlComments);
            resources.ApplyResources(m_ultraTabControl, "m_ultraTabControl");
            m_ultraTabControl.Name = "m_ultraTabControl";
            m_ultraTabControl.SharedControlsPage = m_ultraTabSharedControlsPage;
            ultraTab1.TabPage = m_ultraTabPageControlGeneral;
            resources.ApplyResources(ultraTab1, "ultraTab1");
            ultraTab1.ForceApplyResources = "";
            ultraTab2.TabPage = m_ultraTabPageControlLayout;
            resources.ApplyResources(ultraTab2, "ultraTab2");
            ultraTab2.ForceApplyResources = "";
            ultraTab3.TabPage = m_ultraTabPageControlComments;
            resources.ApplyResources(ultraTab3, "ultraTab3");
            ultraTab3.ForceApplyResources = "";
            m_ultraTabControl.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] { ultraTab1, ultraTab2, ultraTab3 });
            m_ultraTabControl.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            // 
            // m_ultraTabSharedControlsPage
            // 
            resources.ApplyResources(m_ultraTabSharedControlsPage, "m_ultraTabSharedControlsPage");
            m_ultraTabSharedControlsPage.Name = "m_ultraTabSharedControlsPage";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(m_TimeRangePerPage, 1, 1);
            tableLayoutPanel1.Controls.Add(m_ValuesPerPageRadioButton, 0, 0);
            tableLayoutPanel1.Controls.Add(m_ValuesPerPage, 1, 0);
            tableLayoutPanel1.Controls.Add(m_TimeRangePerPageRadioButton, 0, 1);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(tableLayoutPanel2, "tableLayoutPanel2");
            tableLayoutPanel2.Controls.Add(m_labelCommentFirstLine, 0, 0);
            tableLayoutPanel2.Controls.Add(m_secondLineComment, 1, 1);
            tableLayoutPanel2.Controls.Add(m_firstLineComment, 1, 0);
            tableLayoutPanel2.Controls.Add(m_labelCommentSecondLine, 0, 1);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // SavePdfDialog
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(m_ultraTabControl);
            FileDlgCheckFileExists = false;
            FileDlgDefaultExt = "pdf";
            FileDlgOkCaption = "&Save";
            FileDlgType = FileDialogType.SaveFileDlg;
            Name = "SavePdfDialog";
            m_ultraTabPageControlGeneral.ResumeLayout(false);
            m_groupBoxOutput.ResumeLayout(false);
            m_groupBoxOutput.PerformLayout();
            ((ISupportInitialize)_auditTrailCheckbox).EndInit();
            m_GraphicSplitSetting.ResumeLayout(false);
            ((ISupportInitialize)m_ValuesPerPage).EndInit();
            ((ISupportInitialize)m_reportsCheckbox).EndInit();
            ((ISupportInitialize)m_eventsCheckbox).EndInit();
            ((ISupportInitialize)m_valuesCheckbox).EndInit();
            ((ISupportInitialize)m_chartCheckbox).EndInit();
            ((ISupportInitialize)m_printTimeRange).EndInit();
            m_ultraTabPageControlLayout.ResumeLayout(false);
            m_ultraTabPageControlLayout.PerformLayout();
            ((ISupportInitialize)m_tableOrientation).EndInit();
            _reportLayoutGroupBox.ResumeLayout(false);
            _reportLayoutGroupBox.PerformLayout();
            ((ISupportInitialize)_reportLayoutComboBox).EndInit();
            m_groupBoxChart.ResumeLayout(false);
            m_groupBoxChart.PerformLayout();
            ((ISupportInitialize)m_chartOrientation).EndInit();
            m_groupBoxMargins.ResumeLayout(false);
            m_groupBoxMargins.PerformLayout();
            ((ISupportInitialize)m_bottomMargin).EndInit();
            ((ISupportInitialize)m_topMargin).EndInit();
            ((ISupportInitialize)m_leftMargin).EndInit();
            ((ISupportInitialize)m_rightMargin).EndInit();
            m_ultraTabPageControlComments.ResumeLayout(false);
            m_groupBoxComments.ResumeLayout(false);
            ((ISupportInitialize)m_secondLineComment).EndInit();
            ((ISupportInitialize)m_firstLineComment).EndInit();
            ((ISupportInitialize)m_ultraTabControl).EndInit();
            m_ultraTabControl.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// Wraps a PeriodRange so the time range combo box can show a readable description while
        /// UpdatePdfSettingsFromUserInput recovers the enum value from the selected item.
        /// </summary>
        internal class TimeRange
        {
            public TimeRange(PeriodRange range)
            {
                Range = range;
            }

            public PeriodRange Range { get; set; }

            public override string ToString()
            {
                // The combo box shows items through ToString, so this text is what the user sees
                // for each per-page range.
                return PeriodDescription.GetPeriodDescription(Range);
            }
        }


        #endregion
    }
}
