using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Resources.AuditTrail;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Jalvirio.Shared.Logging;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolTip;
using RenbeTra.SmartFieldPackEditor;

namespace Jalvirio.Fdm.Plugin.AuditTrail
{
    /// <summary>
    /// Represents the audit trail window.
    /// </summary>
    internal class AuditTrailWindow : UserControl
    {
        private const string ColumnEventTimestampKey = "TimeStamp";
        private const string ColumnEventUsernameKey = "UserName";
        private const string ColumnEventCatagoryKey = "Category";
        private const string ColumnEventTextKey = "Text";
        
        private readonly DateTime _minDateTime = new DateTime(1900, 1, 1);
        private readonly EventLogger _logger = EventLogger.Instance;
        private IPrintService _printService;
        private IAuditTrailService _auditTrailService;
        private IAuditTrailEventFilter _auditTrailEventFilter;
        private IOptionService _optionService;
        private int _maxEvents = 0;

        private IContainer components;
        private UltraGroupBox ultraGroupBoxFilter;
        private UltraLabel ultraLabelUser;
        private UltraLabel ultraLabelDateFromFilter;
        private UltraGroupBox ultraGroupBoxEvents;
        private UltraLabel ultraLabelCategoryFilter;
        private UltraLabel ultraLabelDateToFilter;
        private UltraLabel ultraLabelEventFilter;
        private UltraTextEditor m_textFilter;
        private UltraComboEditor m_userNameFilter;
        private RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker m_dateFromFilter;
        private UltraComboEditor m_categoryFilter;
        private RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker m_dateToFilter;
        private UltraGrid m_eventGrid;
        private ToolStrip m_printviewButton;
        private ToolStripButton m_printButton;
        private ToolStripButton m_buttonHelp;
        private Panel m_headerPanel;
        private UltraLabel m_headerText;
        private UltraPictureBox m_headerImage;
        private UltraButton m_applyButton;
        private ToolStripButton m_buttonPdf;
        private TableLayoutPanel m_tableLayoutPanel;
        private UltraButton m_closeButton;
        private UltraPictureBox ultraPictureBox1;
        private ToolStripButton m_printPreviewButton;
        private UltraLabel _warningLabel;
        private UltraToolTipManager _tooltipManager;

        /// <summary>
        /// Occurs when the user requests the window to be closed.
        /// </summary>
        public event EventHandler<EventArgs> RequestClose;

        /// <summary>
        /// Initializes a new instance of the <see cref="AuditTrailWindow"/> class.
        /// </summary>
        public AuditTrailWindow()
        {
            InitializeComponent();
            ultraPictureBox1.Image = EH.Fdm.Common.Branding.Properties.Resources.WizardLogo;
            m_applyButton.Text = Resources.Str_ApplyButton;
            ultraLabelCategoryFilter.Text = Resources.Str_CategoryLabel;
            m_closeButton.Text = Resources.Str_CloseButton;
            ultraLabelDateFromFilter.Text = Resources.Str_DateFromFilterLabel;
            ultraLabelDateToFilter.Text = Resources.Str_DateToFilterLabel;
            ultraGroupBoxEvents.Text = Resources.Str_EventsGroupBox;
            m_buttonPdf.ToolTipText = Resources.Str_ExportToPdfButton;
            ultraGroupBoxFilter.Text = Resources.Str_Filter;
            m_headerText.Text = Resources.Str_Header;
            m_buttonHelp.ToolTipText = Resources.Str_HelpButton;
            m_printPreviewButton.ToolTipText = Resources.Str_PreviewButtonToolTip;
            m_printButton.ToolTipText = Resources.Str_PrintButtonToolTip;
            ultraLabelEventFilter.Text = Resources.Str_Text;
            ultraLabelUser.Text = Resources.Str_UserLabel;
            // Set the current day as default filter
            DateTime currentTimeStamp = DateTime.Now;
            m_dateFromFilter.Value = currentTimeStamp;
            m_dateToFilter.Value = currentTimeStamp;

            // Use appropriate cultureinfo of the os
            m_dateFromFilter.CultureInfo = DateTimeFormatter.RunningCulture;
            m_dateToFilter.CultureInfo = DateTimeFormatter.RunningCulture;
            m_dateFromFilter.CustomFormat = DateTimeFormatter.FullTimestampFormat;
            m_dateToFilter.CustomFormat = DateTimeFormatter.FullTimestampFormat;

            // Hook in onlinehelp-functionality for the main UserControl
            this.HelpRequested += OnHelpRequested;
        }

        /// <summary>
        /// Initializes the specified audit trail service.
        /// </summary>
        /// <param name="auditTrailService">
        /// The audit trail service.
        /// </param>
        /// <param name="printService">
        /// The print service.
        /// </param>
        /// <param name="optionService">
        /// The option service.
        /// </param>
        public void Initialize(IAuditTrailService auditTrailService, IPrintService printService, IOptionService optionService)
        {
            _auditTrailService = auditTrailService;
            _printService = printService;
            _optionService = optionService;
            _auditTrailEventFilter = auditTrailService.CreateFilter();
            m_dateToFilter.Value = _auditTrailEventFilter.Periods[0].StopTime;
            m_dateFromFilter.Value = _auditTrailEventFilter.Periods[0].StartTime;
            m_userNameFilter.Text = _auditTrailEventFilter.UserNameExpression;
            m_textFilter.Text = _auditTrailEventFilter.TextExpression;
            RefreshEventGrid();
        }

        /// <summary>
        /// Refreshes the event grid.
        /// </summary>
        private void RefreshEventGrid()
        {
            _warningLabel.Text = string.Empty;
            _tooltipManager.ResetUltraToolTip(_warningLabel);
            IFilteredAuditTrailEvents filteredAuditTrailEvents = _auditTrailService.GetFilteredAuditTrailEvents(_auditTrailEventFilter);
            IList<IAuditTrailEvent> auditTrailEvents = filteredAuditTrailEvents.AuditTrailEvents;
            _maxEvents = filteredAuditTrailEvents.MaxEvents;
            BindingList<EventBinding> eventBindings = new BindingList<EventBinding>();
            foreach (IAuditTrailEvent auditTrailEvent in auditTrailEvents)
            {
                EventBinding eventBinding = new EventBinding(auditTrailEvent);
                eventBindings.Add(eventBinding);
            }

            m_eventGrid.DataSource = eventBindings;
            InitializeGridColumns();
            InitializeFilterProposals();
            m_printButton.Enabled = m_eventGrid.Rows.Count > 0;
            m_buttonPdf.Enabled = m_eventGrid.Rows.Count > 0;

            if (filteredAuditTrailEvents.MoreEventsAvailable)
            {
                _warningLabel.Text = string.Format(CultureInfo.InvariantCulture, Resources.Str_MaxEntriesReachedMsgBox, _maxEvents);
                var toolTip = new UltraToolTipInfo();
                toolTip.ToolTipText = _warningLabel.Text;
                _tooltipManager.SetUltraToolTip(_warningLabel, toolTip);
            }
        }

        /// <summary>
        /// Initializes the filter proposals.
        /// </summary>
        private void InitializeFilterProposals()
        {
            m_categoryFilter.Items.Clear();
            int categoryIndex = 0;
            int preselectedCategoryIndex = 0;
            foreach (string category in _auditTrailEventFilter.FoundCategories)
            {
                m_categoryFilter.Items.Add(category);
                if (category.Equals(_auditTrailEventFilter.CategoryExpression))
                {
                    preselectedCategoryIndex = categoryIndex;
                }

                categoryIndex++;
            }

            m_categoryFilter.SelectedIndex = preselectedCategoryIndex;
            m_userNameFilter.Items.Clear();
            foreach (string userName in _auditTrailEventFilter.FoundUserNames)
            {
                m_userNameFilter.Items.Add(userName);
            }
        }

        /// <summary>
        /// Called when the print button is clicked.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void OnPrintButtonClick(object sender, EventArgs e)
        {
            using (var printDialog = new PrintDialog())
            {
                printDialog.UseEXDialog = false;
                DialogResult dialogResult = printDialog.ShowDialog(this);
                if (dialogResult == DialogResult.OK)
                {
                    System.Drawing.Printing.PrinterSettings printerSettings = printDialog.PrinterSettings;
                    IPrinterSettings selectedPrinter = new Jalvirio.Fdm.Common.BusinessEntities.PrinterSettings
                        {
                            Settings = printerSettings, 
                            Name = string.Empty
                        };

                    _printService.PrintAuditTrail(_auditTrailEventFilter, selectedPrinter, true);
                }
            }
        }

        /// <summary>
        /// Called when the print preview button is clicked.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void OnPrintPreviewButtonClick(object sender, EventArgs e)
        {
            using (var printDialog = new PrintDialog())
            {
                IPrinterSettings selectedPrinter = new Jalvirio.Fdm.Common.BusinessEntities.PrinterSettings
                {
                    Settings = printDialog.PrinterSettings,
                    Name = string.Empty
                };

                _printService.PrintAuditTrail(_auditTrailEventFilter, selectedPrinter, true);
            }
        }

        /// <summary>
        /// Called when the PDF export button is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnPdfExportButtonClick(object sender, EventArgs e)
        {
            using (var saveDialog = new SaveFileDialog())
            {
                saveDialog.InitialDirectory = _optionService.PdfExportDirectory;
                saveDialog.AddExtension = true;
                saveDialog.CheckPathExists = true;
                saveDialog.CheckFileExists = false;
                saveDialog.ValidateNames = true;
                saveDialog.Title = Resources.Str_ExportPdf;
                saveDialog.Filter = Resources.Str_PdfFileFilter;
                DialogResult dialogResult = saveDialog.ShowDialog(this);
                if (dialogResult == DialogResult.OK)
                {
                    string fileName = Path.GetFileName(saveDialog.FileName);
                    string fileDirectory = Path.GetDirectoryName(saveDialog.FileName);
                    _printService.PrintAuditTrailToPdf(_auditTrailEventFilter, fileDirectory, fileName);
                    _optionService.PdfExportDirectory = fileDirectory;
                }
            }
        }

        /// <summary>
        /// Called when the help button is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnHelpButtonClick(object sender, EventArgs e)
        {
            // Simply instantiate the helper for our callsign
            OnlineHelp.OpenHelp(this, OnlineHelpKey.AuditTrailWindow);
        }

        /// <summary>
        /// Called when the value of the "to date" filter is changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnDateToFilterValueChanged(object sender, EventArgs e)
        {
            if (m_dateFromFilter.Value == null || m_dateToFilter.Value == null)
            {
                return;
            }

            try
            {
                var startDate = (DateTime)m_dateFromFilter.Value;
                var stopDate = (DateTime)m_dateToFilter.Value;

                if (stopDate < _minDateTime)
                {
                    m_dateToFilter.Value = _minDateTime;
                }

                if (startDate > stopDate)
                {
                    m_dateFromFilter.Value = stopDate;
                }
            }
            catch (Exception caughtException)
            {
                _logger.Fatal(caughtException);
                ExceptionDialog.Show(this, caughtException);
            }
        }

        /// <summary>
        /// Called when the value of the "from date" filter is changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnDateFromFilterValueChanged(object sender, EventArgs e)
        {
            if (m_dateFromFilter.Value == null || m_dateToFilter.Value == null)
            {
                return;
            }

            try
            {
                var startDate = (DateTime)m_dateFromFilter.Value;
                var stopDate = (DateTime)m_dateToFilter.Value;

                if (startDate < _minDateTime)
                {
                    m_dateFromFilter.Value = _minDateTime;
                }

                if (startDate > stopDate)
                {
                    m_dateToFilter.Value = startDate;
                }
            }
            catch (Exception caughtException)
            {
                _logger.Fatal(caughtException);
                ExceptionDialog.Show(this, caughtException);
            }
        }

        /// <summary>
        /// Called when the apply button is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnApplyButtonClick(object sender, EventArgs e)
        {
            try
            {
                var startDate = (DateTime)m_dateFromFilter.Value;
                var stopDate = (DateTime)m_dateToFilter.Value;
                _auditTrailEventFilter.Periods.Clear();
                _auditTrailEventFilter.Periods.Add(new Period(startDate, stopDate.Add(new TimeSpan(0, 0, 0, 0, 999))));
                _auditTrailEventFilter.UserNameExpression = m_userNameFilter.Text;
                _auditTrailEventFilter.CategoryExpression = m_categoryFilter.Text;
                _auditTrailEventFilter.TextExpression = m_textFilter.Text;
                RefreshEventGrid();
            }
            catch (Exception caughtException)
            {
                _logger.Fatal(caughtException);
                ExceptionDialog.Show(this, caughtException);
            }
        }

        /// <summary>
        /// This method is called when the help event is triggered.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="hlpevent">
        /// The <see cref="HelpEventArgs"/> instance containing the event data.
        /// </param>
        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            OnHelpButtonClick(sender, EventArgs.Empty);
            hlpevent.Handled = true;
        }

        /// <summary>
        /// Initializes the grid columns.
        /// </summary>
        private void InitializeGridColumns()
        {
            UltraGridColumn column = m_eventGrid.DisplayLayout.Bands[0].Columns[ColumnEventTimestampKey];
            column.Header.Caption = Resources.Str_ColumnCaptionEventTimestamp;
            column.Header.VisiblePosition = 0;
            column.CellClickAction = CellClickAction.RowSelect;
            column.Format = DateTimeFormatter.FullTimestampFormat;
            column.FormatInfo = DateTimeFormatter.CreateFormatProvider(DateTimeFormatter.FullTimestampFormat);
            column.CellActivation = Activation.NoEdit;
            column.SortComparer = new DateTimeSortComparer();
            column = m_eventGrid.DisplayLayout.Bands[0].Columns[ColumnEventUsernameKey];
            column.Header.Caption = Resources.Str_ColumnCaptionEventUser;
            column.Header.VisiblePosition = 1;
            column.CellClickAction = CellClickAction.RowSelect;

            column = m_eventGrid.DisplayLayout.Bands[0].Columns[ColumnEventCatagoryKey];
            column.Header.Caption = Resources.Str_ColumnCaptionEventCategory;
            column.Header.VisiblePosition = 2;
            column.CellClickAction = CellClickAction.RowSelect;

            column = m_eventGrid.DisplayLayout.Bands[0].Columns[ColumnEventTextKey];
            column.Header.VisiblePosition = 3;
            column.Header.Caption = Resources.Str_ColumnCaptionEventText;
            column.CellClickAction = CellClickAction.RowSelect;

            m_eventGrid.DisplayLayout.Bands[0].PerformAutoResizeColumns(false, PerformAutoSizeType.VisibleRows);
            m_eventGrid.DisplayLayout.Bands[0].SortedColumns.Add(ColumnEventTimestampKey, true);
        }

        /// <summary>
        /// This method is called by the grid, when the values of two cells in the date-sorted column are compared.
        /// </summary>
        private class DateTimeSortComparer : IComparer
        {
            /// <summary>
            /// Compares the values of two cells.
            /// </summary>
            /// <param name="x">The uGridCell of the first date.</param>
            /// <param name="y">The uGridCell of the second date.</param>
            int IComparer.Compare(object x, object y)
            {
                UltraGridCell cell1 = (UltraGridCell)x;
                UltraGridCell cell2 = (UltraGridCell)y;
                if (cell1.Value is DateTime && cell2.Value is DateTime)
                {
                    DateTime dateTime1 = (DateTime)cell1.Value;
                    DateTime dateTime2 = (DateTime)cell2.Value;
                    return DateTime.Compare(dateTime1, dateTime2);
                }

                return 0;
            }
        }

        private void CloseButtonClick(object sender, EventArgs e)
        {
            RequestClose(this, EventArgs.Empty);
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

        [System.CodeDom.Compiler.GeneratedCode("Visual Studio Designer", "2008")]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance warningLabelAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance gridAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance groupByBoxAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance bandLabelAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance promptAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance activeCellAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance activeRowAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance cardAreaAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance cellAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance groupByRowAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance headerAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance rowAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance templateAddRowAppearance = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AuditTrailWindow));
            Infragistics.Win.Appearance closeButtonAppearance = new Infragistics.Win.Appearance();
            this.ultraGroupBoxFilter = new Infragistics.Win.Misc.UltraGroupBox();
            this._warningLabel = new Infragistics.Win.Misc.UltraLabel();
            this.m_tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_dateFromFilter = new RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker();
            this.m_categoryFilter = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.m_dateToFilter = new RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker();
            this.ultraLabelCategoryFilter = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabelUser = new Infragistics.Win.Misc.UltraLabel();
            this.m_userNameFilter = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.ultraLabelDateToFilter = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabelDateFromFilter = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabelEventFilter = new Infragistics.Win.Misc.UltraLabel();
            this.m_textFilter = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.m_applyButton = new Infragistics.Win.Misc.UltraButton();
            this.ultraGroupBoxEvents = new Infragistics.Win.Misc.UltraGroupBox();
            this.m_eventGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.m_printviewButton = new System.Windows.Forms.ToolStrip();
            this.m_printButton = new System.Windows.Forms.ToolStripButton();
            this.m_printPreviewButton = new System.Windows.Forms.ToolStripButton();
            this.m_buttonPdf = new System.Windows.Forms.ToolStripButton();
            this.m_buttonHelp = new System.Windows.Forms.ToolStripButton();
            this.m_headerPanel = new System.Windows.Forms.Panel();
            this.ultraPictureBox1 = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.m_headerImage = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.m_headerText = new Infragistics.Win.Misc.UltraLabel();
            this.m_closeButton = new Infragistics.Win.Misc.UltraButton();
            this._tooltipManager = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBoxFilter)).BeginInit();
            this.ultraGroupBoxFilter.SuspendLayout();
            this.m_tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_dateFromFilter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_categoryFilter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_dateToFilter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_userNameFilter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_textFilter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBoxEvents)).BeginInit();
            this.ultraGroupBoxEvents.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_eventGrid)).BeginInit();
            this.m_printviewButton.SuspendLayout();
            this.m_headerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraGroupBoxFilter
            // 
            this.ultraGroupBoxFilter.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.ultraGroupBoxFilter.Controls.Add(this._warningLabel);
            this.ultraGroupBoxFilter.Controls.Add(this.m_tableLayoutPanel);
            this.ultraGroupBoxFilter.Location = new System.Drawing.Point(3, 80);
            this.ultraGroupBoxFilter.Name = "ultraGroupBoxFilter";
            this.ultraGroupBoxFilter.Size = new System.Drawing.Size(444, 122);
            this.ultraGroupBoxFilter.TabIndex = 0;
            this.ultraGroupBoxFilter.Text = "Filter";
            // 
            // _warningLabel
            // 
            this._warningLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            warningLabelAppearance.ForeColor = System.Drawing.Color.Red;
            warningLabelAppearance.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this._warningLabel.Appearance = warningLabelAppearance;
            this._warningLabel.Location = new System.Drawing.Point(6, 102);
            this._warningLabel.Name = "_warningLabel";
            this._warningLabel.Size = new System.Drawing.Size(431, 15);
            this._warningLabel.TabIndex = 12;
            // 
            // m_tableLayoutPanel
            // 
            this.m_tableLayoutPanel.ColumnCount = 4;
            this.m_tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.m_tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.m_tableLayoutPanel.Controls.Add(this.m_dateFromFilter, 1, 0);
            this.m_tableLayoutPanel.Controls.Add(this.m_categoryFilter, 3, 1);
            this.m_tableLayoutPanel.Controls.Add(this.m_dateToFilter, 3, 0);
            this.m_tableLayoutPanel.Controls.Add(this.ultraLabelCategoryFilter, 2, 1);
            this.m_tableLayoutPanel.Controls.Add(this.ultraLabelUser, 0, 1);
            this.m_tableLayoutPanel.Controls.Add(this.m_userNameFilter, 1, 1);
            this.m_tableLayoutPanel.Controls.Add(this.ultraLabelDateToFilter, 2, 0);
            this.m_tableLayoutPanel.Controls.Add(this.ultraLabelDateFromFilter, 0, 0);
            this.m_tableLayoutPanel.Controls.Add(this.ultraLabelEventFilter, 0, 2);
            this.m_tableLayoutPanel.Controls.Add(this.m_textFilter, 1, 2);
            this.m_tableLayoutPanel.Controls.Add(this.m_applyButton, 3, 2);
            this.m_tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_tableLayoutPanel.Location = new System.Drawing.Point(3, 16);
            this.m_tableLayoutPanel.Name = "m_tableLayoutPanel";
            this.m_tableLayoutPanel.RowCount = 3;
            this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_tableLayoutPanel.Size = new System.Drawing.Size(438, 82);
            this.m_tableLayoutPanel.TabIndex = 11;
            // 
            // m_dateFromFilter
            // 
            this.m_dateFromFilter.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.m_dateFromFilter.CustomFormat = "G";
            this.m_dateFromFilter.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.m_dateFromFilter.JumpToNextFieldOnEdition = true;
            this.m_dateFromFilter.Location = new System.Drawing.Point(55, 3);
            this.m_dateFromFilter.Name = "m_dateFromFilter";
            this.m_dateFromFilter.Size = new System.Drawing.Size(157, 21);
            this.m_dateFromFilter.TabIndex = 1;
            this.m_dateFromFilter.Value = null;
            this.m_dateFromFilter.ValueChanged += new System.EventHandler(this.OnDateFromFilterValueChanged);
            // 
            // m_categoryFilter
            // 
            this.m_categoryFilter.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.m_categoryFilter.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            this.m_categoryFilter.Location = new System.Drawing.Point(277, 30);
            this.m_categoryFilter.Name = "m_categoryFilter";
            this.m_categoryFilter.Size = new System.Drawing.Size(158, 21);
            this.m_categoryFilter.TabIndex = 7;
            // 
            // m_dateToFilter
            // 
            this.m_dateToFilter.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.m_dateToFilter.CustomFormat = "G";
            this.m_dateToFilter.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.m_dateToFilter.JumpToNextFieldOnEdition = true;
            this.m_dateToFilter.Location = new System.Drawing.Point(277, 3);
            this.m_dateToFilter.Name = "m_dateToFilter";
            this.m_dateToFilter.Size = new System.Drawing.Size(158, 21);
            this.m_dateToFilter.TabIndex = 3;
            this.m_dateToFilter.Value = null;
            this.m_dateToFilter.ValueChanged += new System.EventHandler(this.OnDateToFilterValueChanged);
            // 
            // ultraLabelCategoryFilter
            // 
            this.ultraLabelCategoryFilter.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ultraLabelCategoryFilter.AutoSize = true;
            this.ultraLabelCategoryFilter.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ultraLabelCategoryFilter.Location = new System.Drawing.Point(218, 33);
            this.ultraLabelCategoryFilter.Name = "ultraLabelCategoryFilter";
            this.ultraLabelCategoryFilter.Size = new System.Drawing.Size(53, 14);
            this.ultraLabelCategoryFilter.TabIndex = 6;
            this.ultraLabelCategoryFilter.Text = "Category:";
            // 
            // ultraLabelUser
            // 
            this.ultraLabelUser.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ultraLabelUser.AutoSize = true;
            this.ultraLabelUser.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ultraLabelUser.Location = new System.Drawing.Point(3, 33);
            this.ultraLabelUser.Name = "ultraLabelUser";
            this.ultraLabelUser.Size = new System.Drawing.Size(46, 14);
            this.ultraLabelUser.TabIndex = 4;
            this.ultraLabelUser.Text = "User ID:";
            // 
            // m_userNameFilter
            // 
            this.m_userNameFilter.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.m_userNameFilter.Location = new System.Drawing.Point(55, 30);
            this.m_userNameFilter.Name = "m_userNameFilter";
            this.m_userNameFilter.Size = new System.Drawing.Size(157, 21);
            this.m_userNameFilter.TabIndex = 5;
            // 
            // ultraLabelDateToFilter
            // 
            this.ultraLabelDateToFilter.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ultraLabelDateToFilter.AutoSize = true;
            this.ultraLabelDateToFilter.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ultraLabelDateToFilter.Location = new System.Drawing.Point(218, 6);
            this.ultraLabelDateToFilter.Name = "ultraLabelDateToFilter";
            this.ultraLabelDateToFilter.Size = new System.Drawing.Size(21, 14);
            this.ultraLabelDateToFilter.TabIndex = 2;
            this.ultraLabelDateToFilter.Text = "To:";
            // 
            // ultraLabelDateFromFilter
            // 
            this.ultraLabelDateFromFilter.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ultraLabelDateFromFilter.AutoSize = true;
            this.ultraLabelDateFromFilter.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ultraLabelDateFromFilter.Location = new System.Drawing.Point(3, 6);
            this.ultraLabelDateFromFilter.Name = "ultraLabelDateFromFilter";
            this.ultraLabelDateFromFilter.Size = new System.Drawing.Size(34, 14);
            this.ultraLabelDateFromFilter.TabIndex = 0;
            this.ultraLabelDateFromFilter.Text = "From:";
            // 
            // ultraLabelEventFilter
            // 
            this.ultraLabelEventFilter.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ultraLabelEventFilter.AutoSize = true;
            this.ultraLabelEventFilter.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ultraLabelEventFilter.Location = new System.Drawing.Point(3, 61);
            this.ultraLabelEventFilter.Name = "ultraLabelEventFilter";
            this.ultraLabelEventFilter.Size = new System.Drawing.Size(29, 14);
            this.ultraLabelEventFilter.TabIndex = 8;
            this.ultraLabelEventFilter.Text = "Text:";
            // 
            // m_textFilter
            // 
            this.m_textFilter.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.m_textFilter.Location = new System.Drawing.Point(55, 57);
            this.m_textFilter.Name = "m_textFilter";
            this.m_textFilter.Size = new System.Drawing.Size(157, 21);
            this.m_textFilter.TabIndex = 9;
            // 
            // m_applyButton
            // 
            this.m_applyButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.m_applyButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_applyButton.Location = new System.Drawing.Point(340, 57);
            this.m_applyButton.Name = "m_applyButton";
            this.m_applyButton.Size = new System.Drawing.Size(95, 23);
            this.m_applyButton.TabIndex = 10;
            this.m_applyButton.Text = "Apply";
            this.m_applyButton.Click += new System.EventHandler(this.OnApplyButtonClick);
            // 
            // ultraGroupBoxEvents
            // 
            this.ultraGroupBoxEvents.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.ultraGroupBoxEvents.Controls.Add(this.m_eventGrid);
            this.ultraGroupBoxEvents.Location = new System.Drawing.Point(3, 208);
            this.ultraGroupBoxEvents.Name = "ultraGroupBoxEvents";
            this.ultraGroupBoxEvents.Size = new System.Drawing.Size(444, 156);
            this.ultraGroupBoxEvents.TabIndex = 1;
            this.ultraGroupBoxEvents.Text = "Events";
            // 
            // m_eventGrid
            // 
            this.m_eventGrid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            gridAppearance.BackColor = System.Drawing.SystemColors.Window;
            gridAppearance.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.m_eventGrid.DisplayLayout.Appearance = gridAppearance;
            this.m_eventGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ExtendLastColumn;
            this.m_eventGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.m_eventGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            groupByBoxAppearance.BackColor = System.Drawing.SystemColors.ActiveBorder;
            groupByBoxAppearance.BackColor2 = System.Drawing.SystemColors.ControlDark;
            groupByBoxAppearance.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            groupByBoxAppearance.BorderColor = System.Drawing.SystemColors.Window;
            this.m_eventGrid.DisplayLayout.GroupByBox.Appearance = groupByBoxAppearance;
            bandLabelAppearance.ForeColor = System.Drawing.SystemColors.GrayText;
            this.m_eventGrid.DisplayLayout.GroupByBox.BandLabelAppearance = bandLabelAppearance;
            this.m_eventGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            promptAppearance.BackColor = System.Drawing.SystemColors.ControlLightLight;
            promptAppearance.BackColor2 = System.Drawing.SystemColors.Control;
            promptAppearance.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            promptAppearance.ForeColor = System.Drawing.SystemColors.GrayText;
            this.m_eventGrid.DisplayLayout.GroupByBox.PromptAppearance = promptAppearance;
            this.m_eventGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.m_eventGrid.DisplayLayout.MaxRowScrollRegions = 1;
            activeCellAppearance.BackColor = System.Drawing.SystemColors.Window;
            activeCellAppearance.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_eventGrid.DisplayLayout.Override.ActiveCellAppearance = activeCellAppearance;
            activeRowAppearance.BackColor = System.Drawing.SystemColors.Highlight;
            activeRowAppearance.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.m_eventGrid.DisplayLayout.Override.ActiveRowAppearance = activeRowAppearance;
            this.m_eventGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.m_eventGrid.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
            this.m_eventGrid.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.m_eventGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.m_eventGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.m_eventGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            cardAreaAppearance.BackColor = System.Drawing.SystemColors.Window;
            this.m_eventGrid.DisplayLayout.Override.CardAreaAppearance = cardAreaAppearance;
            cellAppearance.BorderColor = System.Drawing.Color.Silver;
            cellAppearance.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.m_eventGrid.DisplayLayout.Override.CellAppearance = cellAppearance;
            this.m_eventGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.m_eventGrid.DisplayLayout.Override.CellPadding = 0;
            groupByRowAppearance.BackColor = System.Drawing.SystemColors.Control;
            groupByRowAppearance.BackColor2 = System.Drawing.SystemColors.ControlDark;
            groupByRowAppearance.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            groupByRowAppearance.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            groupByRowAppearance.BorderColor = System.Drawing.SystemColors.Window;
            this.m_eventGrid.DisplayLayout.Override.GroupByRowAppearance = groupByRowAppearance;
            headerAppearance.TextHAlignAsString = "Left";
            this.m_eventGrid.DisplayLayout.Override.HeaderAppearance = headerAppearance;
            this.m_eventGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.m_eventGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            rowAppearance.BackColor = System.Drawing.SystemColors.Window;
            rowAppearance.BorderColor = System.Drawing.Color.Silver;
            this.m_eventGrid.DisplayLayout.Override.RowAppearance = rowAppearance;
            this.m_eventGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            templateAddRowAppearance.BackColor = System.Drawing.SystemColors.ControlLight;
            this.m_eventGrid.DisplayLayout.Override.TemplateAddRowAppearance = templateAddRowAppearance;
            this.m_eventGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.m_eventGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.m_eventGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this.m_eventGrid.Location = new System.Drawing.Point(6, 19);
            this.m_eventGrid.Name = "m_eventGrid";
            this.m_eventGrid.Size = new System.Drawing.Size(432, 130);
            this.m_eventGrid.TabIndex = 0;
            this.m_eventGrid.TabStop = false;
            // 
            // m_printviewButton
            // 
            this.m_printviewButton.BackColor = System.Drawing.Color.White;
            this.m_printviewButton.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_printviewButton.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_printButton,
            this.m_printPreviewButton,
            this.m_buttonPdf,
            this.m_buttonHelp});
            this.m_printviewButton.Location = new System.Drawing.Point(0, 0);
            this.m_printviewButton.Name = "m_printviewButton";
            this.m_printviewButton.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.m_printviewButton.Size = new System.Drawing.Size(450, 25);
            this.m_printviewButton.TabIndex = 2;
            this.m_printviewButton.TabStop = true;
            this.m_printviewButton.Text = "toolStrip1";
            // 
            // m_printButton
            // 
            this.m_printButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_printButton.Image = ((System.Drawing.Image)(resources.GetObject("m_printButton.Image")));
            this.m_printButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_printButton.Name = "m_printButton";
            this.m_printButton.Size = new System.Drawing.Size(23, 22);
            this.m_printButton.Text = "toolStripButton1";
            this.m_printButton.ToolTipText = "Print";
            this.m_printButton.Click += new System.EventHandler(this.OnPrintButtonClick);
            // 
            // m_printPreviewButton
            // 
            this.m_printPreviewButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_printPreviewButton.Image = Properties.Resources.printpreview;
            this.m_printPreviewButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_printPreviewButton.Name = "m_printPreviewButton";
            this.m_printPreviewButton.Size = new System.Drawing.Size(23, 22);
            this.m_printPreviewButton.Text = "toolStripButton1";
            this.m_printPreviewButton.ToolTipText = "Print preview";
            this.m_printPreviewButton.Click += new System.EventHandler(this.OnPrintPreviewButtonClick);
            // 
            // m_buttonPdf
            // 
            this.m_buttonPdf.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_buttonPdf.Image = Properties.Resources.PdfExport;
            this.m_buttonPdf.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_buttonPdf.Name = "m_buttonPdf";
            this.m_buttonPdf.Size = new System.Drawing.Size(23, 22);
            this.m_buttonPdf.Text = "toolStripButton1";
            this.m_buttonPdf.ToolTipText = "Export as PDF";
            this.m_buttonPdf.Click += new System.EventHandler(this.OnPdfExportButtonClick);
            // 
            // m_buttonHelp
            // 
            this.m_buttonHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_buttonHelp.Image = ((System.Drawing.Image)(resources.GetObject("m_buttonHelp.Image")));
            this.m_buttonHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_buttonHelp.Name = "m_buttonHelp";
            this.m_buttonHelp.Size = new System.Drawing.Size(23, 22);
            this.m_buttonHelp.Text = "toolStripButton1";
            this.m_buttonHelp.ToolTipText = "Help";
            this.m_buttonHelp.Click += new System.EventHandler(this.OnHelpButtonClick);
            // 
            // m_headerPanel
            // 
            this.m_headerPanel.BackColor = System.Drawing.SystemColors.Window;
            this.m_headerPanel.Controls.Add(this.ultraPictureBox1);
            this.m_headerPanel.Controls.Add(this.m_headerImage);
            this.m_headerPanel.Controls.Add(this.m_headerText);
            this.m_headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_headerPanel.Location = new System.Drawing.Point(0, 25);
            this.m_headerPanel.Name = "m_headerPanel";
            this.m_headerPanel.Size = new System.Drawing.Size(450, 44);
            this.m_headerPanel.TabIndex = 3;
            // 
            // ultraPictureBox1
            // 
            this.ultraPictureBox1.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.ultraPictureBox1.BorderShadowColor = System.Drawing.Color.Empty;
            this.ultraPictureBox1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ultraPictureBox1.Location = new System.Drawing.Point(264, 6);
            this.ultraPictureBox1.Name = "ultraPictureBox1";
            this.ultraPictureBox1.Size = new System.Drawing.Size(185, 31);
            this.ultraPictureBox1.TabIndex = 17;
            // 
            // m_headerImage
            // 
            this.m_headerImage.BorderShadowColor = System.Drawing.Color.Empty;
            this.m_headerImage.Image = resources.GetObject("m_headerImage.Image");
            this.m_headerImage.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_headerImage.Location = new System.Drawing.Point(16, 7);
            this.m_headerImage.Name = "m_headerImage";
            this.m_headerImage.Size = new System.Drawing.Size(32, 32);
            this.m_headerImage.TabIndex = 0;
            // 
            // m_headerText
            // 
            this.m_headerText.AutoSize = true;
            this.m_headerText.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_headerText.Location = new System.Drawing.Point(57, 14);
            this.m_headerText.Name = "m_headerText";
            this.m_headerText.Size = new System.Drawing.Size(55, 14);
            this.m_headerText.TabIndex = 1;
            this.m_headerText.Text = "Audit Trail";
            // 
            // m_closeButton
            // 
            this.m_closeButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            closeButtonAppearance.Image = resources.GetObject("appearance3.Image");
            this.m_closeButton.Appearance = closeButtonAppearance;
            this.m_closeButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_closeButton.Location = new System.Drawing.Point(339, 368);
            this.m_closeButton.Name = "m_closeButton";
            this.m_closeButton.Size = new System.Drawing.Size(105, 25);
            this.m_closeButton.TabIndex = 16;
            this.m_closeButton.Text = "Close";
            this.m_closeButton.Click += new System.EventHandler(this.CloseButtonClick);
            // 
            // _tooltipManager
            // 
            this._tooltipManager.ContainingControl = this;
            // 
            // AuditTrailWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(450, 400);
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.m_closeButton);
            this.Controls.Add(this.m_headerPanel);
            this.Controls.Add(this.m_printviewButton);
            this.Controls.Add(this.ultraGroupBoxEvents);
            this.Controls.Add(this.ultraGroupBoxFilter);
            this.Name = "AuditTrailWindow";
            this.Size = new System.Drawing.Size(450, 400);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBoxFilter)).EndInit();
            this.ultraGroupBoxFilter.ResumeLayout(false);
            this.m_tableLayoutPanel.ResumeLayout(false);
            this.m_tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_dateFromFilter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_categoryFilter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_dateToFilter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_userNameFilter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_textFilter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBoxEvents)).EndInit();
            this.ultraGroupBoxEvents.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_eventGrid)).EndInit();
            this.m_printviewButton.ResumeLayout(false);
            this.m_printviewButton.PerformLayout();
            this.m_headerPanel.ResumeLayout(false);
            this.m_headerPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
