/*
 * Runs the wizard step that displays the loaded measurement, report, batch, logbook and event
 * data, and connects a shared toolbar to saving, exporting, printing and automatic-job setup. The
 * constructor creates the chart, table, event, batch and program-logbook views once. Each Activate
 * builds a new splitter host whose layout depends on the report type and on whether batches or a
 * program logbook are present, then fills the views from the wizard state's data managers. Toolbar
 * handlers are attached in Activate and detached in Deactivate, so the two calls must alternate. A
 * working template, a template dirty flag and three automatic-job dirty flags are shared by the
 * handlers and decide what closing and saving write back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Batch;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using Jalvirio.Fdm.Common.SharedUserInterfaces.FileDialog;
using Jalvirio.Fdm.Common.SharedUserInterfaces.GenericSplitter;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;
using Jalvirio.Shared.Logging;
using Jalvirio.Shared.Service;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
    using Jalvirio.Fdm.Plugin.Visualization.Properties;
    using Jalvirio.Fdm.Plugin.Visualization.Wizard.Calibration;
    using BusinessEntities = Jalvirio.Fdm.Common.BusinessEntities;

    /// <summary>
    /// Wizard page control that also supplies the extended header title and text.
    /// ToolboxItem(false) keeps it out of the designer toolbox, because it can only be built from a
    /// wizard state and a toolbar collection.
    /// </summary>
    [ToolboxItem(false)]
    public class ShowGraphPage : UserControl, IWizardPage, IWizardPageExtendedInfo
    {
        #region Private Field

        private readonly EventLogger _logger = EventLogger.Instance;

        /// <summary>
        /// The same object as the WizardState property, held in a readonly field so the handlers
        /// can reach it directly.
        /// </summary>
        private readonly VisuWizardState _visuWizardState;
        /// <summary>
        /// The content views are created once in the constructor and kept across activations. Each
        /// new splitter host only re-parents them, and Dispose releases them even when the current
        /// layout does not show them.
        /// </summary>
        private readonly GraphShowChart _graphShowChart;
        private readonly GraphShowTable _graphShowTable;
        private readonly GraphShowEvent _graphShowEvent;
        private readonly BatchesList _graphShowBatches;
        private readonly GraphShowProgramLogbook _graphShowProgramLogbook;

        /// <summary>
        /// Services copied from the wizard state in the constructor, so every handler uses the
        /// instances that were current when the page was built.
        /// </summary>
        private readonly IPrintService _printService;
        private readonly IDatabaseService _databaseService;
        private readonly IAuditTrailService _auditTrailService;
        private readonly ITemplateService _templateService;
        private readonly IOptionService _optionService;
        private readonly IWindowManager _windowManager;

        #region Tool bar button

        /// <summary>
        /// Button references are fetched again from the shared toolbar on every activation, and
        /// their click handlers are attached at that point.
        /// </summary>
        private ToolBarButtonInfo _saveToolBarButton;
        private ToolBarButtonInfo _saveAsToolBarButton;
        private ToolBarButtonInfo _exportToolBarButton;
        private ToolBarButtonInfo _printToolBarButton;
        private ToolBarButtonInfo _printPreviewToolBarButton;
        private ToolBarButtonInfo _pdfExportToolBarButton;
        private ToolBarButtonInfo _configurationToolBarButton;
        private ToolBarButtonInfo _valueCursorToolBarButton;
        private ToolBarButtonInfo _addCommentToolBarButton;
        private ToolBarButtonInfo _zoomInToolBarButton;
        private ToolBarButtonInfo _zoomOutToolBarButton;
        private ToolBarButtonInfo _resetZoomToolBarButton;
        private ToolBarButtonInfo _maximizeMinimizeToolBarButton;
        private ToolBarButtonInfo _pdfCertificateExportToolBarButton;
        private ToolBarButtonInfo _refreshToolBarButton;
        private ToolBarButtonInfo _configAutomaticPrintBarButton;
        private ToolBarButtonInfo _configAutomaticExcelExportBarButton;
        private ToolBarButtonInfo _configAutomaticPdfExportButton;

        /// <summary>
        /// Holds the buttons bound during the current activation, so DisableToolBarItems can turn
        /// all of them off in a single loop.
        /// </summary>
        private readonly Collection<ToolBarButtonInfo> _toolBarItems = new Collection<ToolBarButtonInfo>();

        #endregion

        #region Other Private Member

        /// <summary>
        /// The working template that saving, printing, PDF export and the automatic-job dialogs
        /// read and update. Activate replaces it with a freshly built one when the wizard template
        /// is unsaved or missing.
        /// </summary>
        private IVisualizationTemplate _visualizationTemplate;
        /// <summary>
        /// Set whenever chart, printer, PDF or channel settings change. IsCloseAllowed reads it to
        /// decide whether to offer saving.
        /// </summary>
        private bool _templateIsDirty;

        /// <summary>
        /// Each flag is set when the matching automatic-job dialog is confirmed with changes, and
        /// cleared once that job is stored.
        /// </summary>
        private bool _isExcelAutomaticDirty;
        private bool _isPrintAutomaticDirty;
        private bool _isPdfAutomaticDirty;

        /// <summary>
        /// Each dialog instance is kept between showing and saving, so the edits made in it are
        /// still available when the template is saved later.
        /// </summary>
        private AutomaticExcelExportJobDialog _excelJobDialog;
        private AutomaticPrintJobDialog _printJobDialog;
        private AutomaticPdfJobDialog _pdfJobDialog;

        private readonly IAccessControlService _accessControlService;

        /// <summary>
        /// Only the most recently started export is tracked. IsCloseAllowed checks whether it is
        /// still running, and Dispose releases it.
        /// </summary>
        private Export _exportJob;

        #endregion

        /// <summary>
        /// True while the chart fills the page. Deactivate, OnLeaveFocus and IsCloseAllowed read it
        /// to restore the normal layout.
        /// </summary>
        private bool _isMaximized;

        /// <summary>
        /// Rebuilt on every activation. Its PanelCount (3 or 4) tells the panel-index code which
        /// layout is active.
        /// </summary>
        private GenericSplitterHost _host;
        private ValuesSplitterPanel _valuesSplitterPanel;
        /// <summary>
        /// Created by CreateControlHost on every activation, with one entry per distinct device.
        /// </summary>
        private EventsSplitterPanel _eventsSplitterPanel;
        /// <summary>
        /// Assigned only by the program-logbook layout. Print and PDF export treat a non-null value
        /// as "logbooks are present".
        /// </summary>
        private LogbooksSplitterPanel _logbookSplitterPanel;

        /// <summary>
        /// Saved by MaximizeVisualization before it collapses the side panels. The three panel
        /// flags store IsCollapsed results and are written back on restore.
        /// </summary>
        private bool _taskbarVisibleStatus;
        private bool _valuesVisibleStatus;
        private bool _eventsVisibleStatus;
        private bool _batchesVisibleStatus;

        /// <summary>
        /// The wizard's Cancel button. Its text is switched to Close while this page is active and
        /// set back in Deactivate.
        /// </summary>
        private IDefaultButton _cancelButton;

        /// <summary>
        /// The latest table selection. It supplies the default timestamp when a user comment is
        /// added.
        /// </summary>
        private MeasurementSelectionChangedEventArgs _lastTableSelection;

        private IContainer components;

        #endregion

        #region Constructors

        /// <summary>
        /// Pulls all services from the wizard state, builds the content views and subscribes to
        /// their events. Dispose removes exactly these subscriptions.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1813:AvoidUnsealedAttributes", Justification = "Base Class must be unsealed cause of its extentions.")]
        public ShowGraphPage(VisuWizardState visuWizardState, IToolBarItemCollection toolbar)
        {
            // The wizard state is required, because every service and data manager below is read
            // from it.
            if (visuWizardState == null)
            {
                throw new ArgumentNullException("visuWizardState");
            }
            this.WizardState = visuWizardState;
            this.ToolBarItems = toolbar;

            // The services are cached before InitializeComponent runs, so none of the later setup
            // depends on the wizard state being read again.
            this._printService = visuWizardState.PrintService;
            this._databaseService = visuWizardState.DatabaseService;
            this._templateService = visuWizardState.TemplateService;
            this._accessControlService = visuWizardState.AccessControlService;
            this._windowManager = visuWizardState.WindowManager;
            this._optionService = visuWizardState.OptionService;
            this._auditTrailService = visuWizardState.AuditTrailService;

            // Sets size, scrolling and the Leave handler before any child view exists.
            this.InitializeComponent();

            this._graphShowChart = new GraphShowChart(visuWizardState);
            this._graphShowTable = new GraphShowTable(visuWizardState);
            this._graphShowEvent = new GraphShowEvent(visuWizardState);
            this._graphShowBatches = new BatchesList();

            // The program logbook view prints with the template's own printer setting when the
            // template has one, and otherwise with the globally saved setting.
            var forPrinting = this._optionService.PrinterSetting;
            if (this.WizardState.VisualizationTemplate != null && this.WizardState.VisualizationTemplate.PrinterSetting != null)
            {
                forPrinting = this.WizardState.VisualizationTemplate.PrinterSetting;
            }
            this._graphShowProgramLogbook = new GraphShowProgramLogbook(this._printService, this._optionService, forPrinting);

            // Table and event selections highlight the chart, value-cursor moves search the table
            // and events, and channel changes mark the template dirty.
            this._graphShowTable.SelectionChanged += this.OnSelectionChanged;
            this._graphShowChart.ValueCursorChanged += this.OnValueCursorChanged;
            this._graphShowChart.ChannelSetupChanged += this.OnChartChannelSetupChanged;
            this._graphShowChart.ChartButtonsSetupChanged += this.OnChartButtonsSetupChanged;
            this._graphShowChart.OnStartSpecialExport += this.OnStartSpecialExport;
            this._graphShowEvent.SelectionChanged += this.OnEventsSelectionChanged;
            this._graphShowEvent.ExportEvent += this.OnExportEvent;

            this._visuWizardState = visuWizardState;
        }
        #endregion

        #region IWizardPage Members

        /// <summary>
        /// Wizard entry point. It runs the private Activate and then relabels the Cancel button as
        /// Close. The forward flag is not used.
        /// </summary>
        public void Activate(ICollection<IDefaultButton> defaultButtons, bool forward)
        {
            this.Activate();

            // Takes the first button of type Cancel. If there is none, nothing is relabelled and
            // Deactivate skips the restore.
            this._cancelButton = GetCancelButton(defaultButtons);
            if (this._cancelButton != null)
            {
                this._cancelButton.Text = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_Close;
            }
        }

        /// <summary>
        /// The order matters. Toolbar handlers are bound first, then the host and its panels are
        /// built, because the later steps write into those panels. CreateTemplate runs only after
        /// the chart is activated, because it reads the chart state and zoom position.
        /// </summary>
        private void Activate()
        {
            // Each call adds click handlers again, so every Activate must be matched by a
            // Deactivate before the next one. Refresh follows this order.
            this.InitializeToolBarItems();

            // Removes the previous host from the page and adds a new one. CreateControlHost also
            // assigns the splitter-panel fields that the steps below use.
            this.Controls.Clear();
            this._host = this.CreateControlHost();
            this.Controls.Add(this._host);

            // Without a stored visualization template the chart starts from a default setup. Both
            // branches start from a fresh zoom position.
            var vTemplate = this._visuWizardState.VisualizationTemplate as IVisualizationTemplate;
            if (vTemplate == null)
            {
                this._graphShowChart.Activate(this._visuWizardState.EventDataManager, this._visuWizardState.DataManager2, new ChartSetUpState(), new VisualizationZoomPosition());
            }
            else
            {
                this._graphShowChart.Activate(this._visuWizardState.EventDataManager, this._visuWizardState.DataManager2, vTemplate.ChartSetUp, new VisualizationZoomPosition());
            }

            this._graphShowTable.Activate(this._visuWizardState.DataManager2);

            // The search panel starts at the first row's time, or at the current time when no rows
            // are loaded.
            if (this._valuesSplitterPanel != null)
            {
                this._valuesSplitterPanel.InitialDateTime = GetFirstDateTime(this._visuWizardState.DataManager2);
            }

            this._graphShowEvent.Activate();

            // Batch data is loaded only when a selected configuration carries batch settings,
            // which is also when CreateControlHost picks the batch layout.
            if (VisualizationTools.IsBatchSettingsSelected(this._visuWizardState.SelectedConfigurations))
            {
                var selectedBatches = this.GetSelectedBatches();
                
                var batchesDataManager = new BatchBindingDataManager(selectedBatches, this._databaseService);
                this._graphShowBatches.LoadBatches(selectedBatches, batchesDataManager, true);
            }

            // The event filter lists categories only for the event and logbook kinds that the
            // selected devices support.
            if (this._eventsSplitterPanel != null)
            {
                this._eventsSplitterPanel.PopulateCatagories(this._visuWizardState.DevicesSupportEvents, this._visuWizardState.DevicesSupportLogbooks, this._visuWizardState.DevicesSupportProgramLogbook, this._visuWizardState.DevicesSupportAnalyzerLogbooks);
                this._eventsSplitterPanel.PopulateDevices();
            }

            // An unsaved wizard template counts as dirty from the start, so closing offers to save
            // it.
            this._templateIsDirty = this._visuWizardState.TemplateNotSavedYet;
            var newTemplate = this._templateIsDirty || vTemplate == null;
            // Example: TemplateNotSavedYet true → dirty and a new template built from the current
            // selection. A stored template with no pending changes is reused as it is.
            this._visualizationTemplate = newTemplate ? this.CreateTemplate() : vTemplate;

            // Enables or disables the three automatic-job buttons after the template is in place,
            // because their dialogs are built around it.
            SetAutomaticEnabled();

            // Only a WizardHost has a header that can be minimized. Other hosts are left
            // unchanged.
            WizardHost host = this.WizardState.WizardHost as WizardHost;
            if (host != null)
            {
                ((WizardHost)this.WizardState.WizardHost).IsHeaderSpaceMinimized = true;
            }

            // Needs _host, so it has to run after the host is built.
            this.UpdatePanelCollapsedState();
        }

        /// <summary>
        /// Reverses Activate: restores the header, the layout and the Cancel text, and detaches all
        /// toolbar handlers.
        /// </summary>
        public void Deactivate()
        {
            WizardHost host = this.WizardState.WizardHost as WizardHost;
            if (host != null)
            {
                ((WizardHost)this.WizardState.WizardHost).IsHeaderSpaceMinimized = false;
            }

            this._templateIsDirty = false;

            // The maximized layout is undone through the button's own click while its handler is
            // still attached. After DisableToolBarItems this click would do nothing.
            if (this._isMaximized)
            {
                this._maximizeMinimizeToolBarButton.OnButtonClick();
            }

            // Removes the click handlers added in InitializeToolBarItems, so the next activation
            // does not attach them twice.
            this.DisableToolBarItems();

            // Pending print and Excel job edits are discarded when the page is left. The dialogs
            // themselves stay cached.
            this._isPrintAutomaticDirty = false;
            this._isExcelAutomaticDirty = false;

            if (this._cancelButton != null)
            {
                this._cancelButton.Text = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_Cancel;
            }
        }

        /// <summary>
        /// The shared toolbar given to the constructor. Buttons are looked up in it by their
        /// localized caption.
        /// </summary>
        public IToolBarItemCollection ToolBarItems
        {
            get;
            set;
        }

        /// <summary>
        /// Header shown by the wizard for this step.
        /// </summary>
        public string HeaderString
        {
            get { return Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_ChartStep4; }
        }

        public UserControl Page
        {
            get { return this; }
        }

        /// <summary>
        /// The page never blocks wizard navigation.
        /// </summary>
        public bool IsValid
        {
            get { return true; }
        }

        /// <summary>
        /// Raised only through OnPageStateChanged.
        /// </summary>
        public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

        #endregion

        #region IWizardPageExtendedInfo Members

        /// <summary>
        /// Raised after a refresh so the host reads ExtendedTitle and ExtendedText again.
        /// </summary>
        public event EventHandler<EventArgs> ExtendedHeaderChanged;

        public bool ShowHorizontalScrollbar
        {
            get { return true; }
        }

        /// <summary>
        /// Returns the batch title as soon as any configuration has batches. Otherwise it builds a
        /// report name from the analysis types of all configurations.
        /// </summary>
        public string ExtendedTitle
        {
            get
            {
                ICollection<ConfigurationSelection> configurations = this._visuWizardState.SelectedConfigurations;
                List<AnalysisType> selectedAnalysisTypes = new List<AnalysisType>();

                foreach (ConfigurationSelection confSelection in configurations)
                {
                    IList<SelectedBatch> batches = confSelection.SelectedBatches;
                    if (batches != null && batches.Count > 0)
                    {
                        return Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_Batch;
                    }

                    AnalysisType analysisType = confSelection.AnalysisType;
                    // Unknown analysis types are reported as user defined. Example: types
                    // {Unknown, Instantaneous} → name built from {UserDefined, Instantaneous}.
                    if (analysisType == AnalysisType.Unknown)
                    {
                        analysisType = AnalysisType.UserDefined;
                    }
                    selectedAnalysisTypes.Add(analysisType);
                }
                return TranslationHelper.GetReportName(selectedAnalysisTypes);
            }
        }

        /// <summary>
        /// Builds the header text. With no batches it lists the configuration names plus the
        /// selected periods. With batches it returns one line per batch, joined into a single line
        /// when there are more than two.
        /// </summary>
        public string ExtendedText
        {
            get
            {
                var numberOfBatches = 0;

                var sbOneLiner = new StringBuilder();
                var sbLines = new StringBuilder();
                var drNamesAdded = new List<string>();
                ICollection<ConfigurationSelection> configurations = this._visuWizardState.SelectedConfigurations;
                foreach (ConfigurationSelection configuration in configurations)
                {
                    // Each configuration name appears once. Example: configurations "A", "A", "B"
                    // → "'A', 'B'".
                    if (!drNamesAdded.Contains(configuration.Name))
                    {
                        if (sbLines.Length > 0)
                        {
                            sbLines.Append(", ");
                        }
                        sbLines.AppendFormat(CultureInfo.InvariantCulture, "'{0}'", configuration.Name);
                        drNamesAdded.Add(configuration.Name);
                    }

                    // Each batch adds one formatted line and increments the counter that picks the
                    // output form below.
                    var assignedBatches = configuration.SelectedBatches;
                    foreach (var assignedBatch in assignedBatches)
                    {
                        var batch = assignedBatch.Batch;
                        sbOneLiner.AppendFormat(CultureInfo.InvariantCulture, Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_BatchHeaderFormatStringShort, batch.Description,
                                                batch.Name, batch.BatchNumber);
                        sbOneLiner.AppendLine();
                        numberOfBatches++;
                    }
                }

                // measurement
                if (numberOfBatches == 0)
                {
                    // Without batches the header shows every time slot, separated by " / ".
                    var selectedPeriods = this._visuWizardState.TimeSlots;
                    var periodText = new StringBuilder();
                    foreach (var selectedPeriod in selectedPeriods)
                    {
                        // The slot is cloned, so filling in the total period below does not change
                        // the wizard's own time slot.
                        var clonedPeriod = (IPeriod)selectedPeriod.Clone();
                        var totalPeriod = this._visuWizardState.DataManager2.TotalPeriod;
                        // A one-time range has no fixed bounds of its own, so the data manager's
                        // total loaded period is shown in its place, when one is available.
                        if (clonedPeriod.Range == PeriodRange.OneTime && totalPeriod != null)
                        {

                            clonedPeriod.StartTime = totalPeriod.StartTime;
                            clonedPeriod.StopTime = totalPeriod.StopTime;
                            clonedPeriod.Range = PeriodRange.FreeDateTimes;
                        }

                        if (periodText.Length > 0)
                        {
                            periodText.Append(" / ");
                        }
                        var start = DateTimeFormatter.DateTimeFullString(clonedPeriod.StartTime);
                        var stop = DateTimeFormatter.DateTimeFullString(clonedPeriod.StopTime);
                        periodText.AppendFormat(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_XtoYWithoutLinebreak, start, stop);
                    }

                    // Combines the quoted configuration names with the period list.
                    return string.Format(CultureInfo.InvariantCulture, Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_HeaderInfoFormatString, sbLines, periodText);
                }

                // batches
                if (numberOfBatches <= 2)
                {
                    // One or two batches stay on separate lines.
                    return sbOneLiner.ToString();
                }

                // Three or more batches are joined by replacing each line break with " / ".
                var formattedOneLiner = sbOneLiner.Replace(Environment.NewLine, " / ");
                // The last two characters are cut from the joined text, when it is longer than two
                // characters.
                if (formattedOneLiner.Length > 2)
                {
                    return formattedOneLiner.ToString(0, formattedOneLiner.Length - 2);
                }
                return formattedOneLiner.ToString();
            }
        }

        /// <summary>
        /// Decides whether the page may close. It cancels a running export, may offer to save the
        /// template and the automatic jobs, and restores the maximized layout. Returns false only
        /// when the user declines.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Stop export thread exception are catched by top level Thread function. But after closing of form some exception are thrown only in debug version CA1031")]
        public bool IsCloseAllowed(bool isForced)
        {
            // A running export is cancelled once closing is confirmed. A forced close cancels it
            // without asking.
            if (this._exportJob != null && this._exportJob.ExportInProgress)
            {
                var result = DialogResult.Yes;
                if (!isForced)
                {
                    result = MessageBox.Show(
                        this,
                        Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_ExportInProgressMessageBox,
                        Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_Export,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button2);
                }
                // Answering No keeps the page open and leaves the export running.
                if (result == DialogResult.No)
                {
                    return false;
                }

                this._exportJob.CancelExport();
            }

            // With nothing to save, closing is allowed right away after restoring the layout.
            if (!this._templateIsDirty && !this.ExistsAutomaticChanges)
            {
                if (this._isMaximized)
                {
                    this.MaximizeVisualization(false);
                    this._isMaximized = false;
                }

                return true;
            }

            // Compares the number of selected configurations with the license's per-template
            // limit. Example: a limit of 1 with two selected configurations → not allowed.
            int deviceCountOfSelectedConfigurationsInTemplate = this._visuWizardState.SelectedConfigurations.Count;
            LicenseType license = this._accessControlService.Licensing.CurrentLicense;
            bool isAllowedDeviceCountInTemplate = deviceCountOfSelectedConfigurationsInTemplate <= TemplateLicenseInfo.MaxAllowedDevicesPerTemplate(license);

            // Over the limit, the automatic changes cannot be stored. The user is told, then the
            // save prompt below is skipped and closing goes ahead.
            if (!isAllowedDeviceCountInTemplate && this.ExistsAutomaticChanges && !isForced)
            {
                MessageBox.Show(
                    this,
                    Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_AutomaticCantSavedEssentialLicense,
                    Jalvirio.Fdm.Common.Resources.Automatic.Resources.StrAutomatic,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information,
                    MessageBoxDefaultButton.Button1);
            }

            // Without DataVisualization permission, nothing is offered for saving and closing goes
            // ahead.
            if (this._accessControlService.IsAllowed(PermissionType.DataVisualization))
            {
                // A forced close never asks and never saves.
                if (isAllowedDeviceCountInTemplate && !isForced)
                {
                    string question = Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_SaveTemplateMBox;
                    // The question text depends on what is pending: template only, template plus
                    // jobs, or jobs only.
                    if (this._templateIsDirty && this.ExistsAutomaticChanges)
                    {
                        question = Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_SaveTemplateAnJobs;
                    }
                    else if (!this._templateIsDirty && this.ExistsAutomaticChanges)
                    {
                        question = Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_SaveVisuJobsSettings;
                    }

                    DialogResult result = MessageBox.Show(
                        this,
                        question,
                        Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_SaveTemplateMBoxTitle,
                        MessageBoxButtons.YesNoCancel,
                        MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button1);
                    // Cancel keeps the page open. No discards the changes and closes.
                    if (result == DialogResult.Cancel)
                    {
                        return false;
                    }
                    if (result == DialogResult.Yes)
                    {
                        // SaveTemplate may already store the automatic changes. When it succeeds
                        // the flags are cleared, so the second call returns at once.
                        TemplateSaveState saveState = this.SaveTemplate();
                        this.SaveAutomaticChanges();

                        // Only a cancelled Save As dialog stops the close. A save error still lets
                        // the page close.
                        if (saveState == TemplateSaveState.CanceledByUser)
                        {
                            return false;
                        }
                    }
                }
            }

            if (this._isMaximized)
            {
                this.MaximizeVisualization(false);
                this._isMaximized = false;
            }
            
            return true;
        }
        #endregion

        #region Private Member

        #region OnlyNonDataLogbooksSelected

        /// <summary>
        /// True when every selected configuration is a logbook device with no channels and with a
        /// configuration state that is not set to anything other than true. An empty selection also
        /// gives true. Example: one logbook configuration, no channels, state null → true.
        /// </summary>
        private bool OnlyNonDataLogbooksSelected
        {
            get
            {
                // logbooks and other plugins are not part of this -> no automatic
                ICollection<ConfigurationSelection> configs = this._visuWizardState.SelectedConfigurations;
                foreach (ConfigurationSelection c in configs)
                {
                    if (c.ParentDevice.DeviceType != DeviceType.Logbook)
                    {
                        return false;
                    }
                    if (c.SelectedChannels.Count > 0)
                    {
                        return false;
                    }

                    // A null state passes. Only an explicit false fails.
                    bool? state = c.IsConfigurationSelected;
                    if (state != null)
                    {
                        if (c.IsConfigurationSelected != true)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }
        #endregion

        #region WizardState

        private VisuWizardState WizardState
        {
            get;
            set;
        }
        #endregion

        #region UpdatePanelCollapsedState()

        /// <summary>
        /// For logbook-only selections, collapses the chart and the values table so the remaining
        /// panels get the space.
        /// </summary>
        private void UpdatePanelCollapsedState()
        {
            // if only non data logbooks are selected show only table and event panels
            if (!this.OnlyNonDataLogbooksSelected)
            {
                return;
            }

            // Index 0 is always the chart. The values table sits at index 1 in three-panel layouts
            // and at index 2 in four-panel layouts.
            this._host.CollapsePanel(0, true);
            if (this._host.PanelCount == 3)
            {
                this._host.CollapsePanel(1, true);
            }
            else
            {
                this._host.CollapsePanel(2, true);
            }
        }
        #endregion

        #region InitializeToolBarItems()

        /// <summary>
        /// Looks up each button by its localized caption, attaches its handler, records it for
        /// later disabling and sets its enabled state.
        /// </summary>
        private void InitializeToolBarItems()
        {
            // Cleared first so the list holds only the buttons of this activation.
            this._toolBarItems.Clear();

            this._saveToolBarButton = this.ToolBarItems.GetItemByName(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_Save);
            this._saveToolBarButton.ButtonClick += this.OnSaveToolBarButtonClick;
            this._toolBarItems.Add(this._saveToolBarButton);

            this._saveAsToolBarButton = this.ToolBarItems.GetItemByName(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_SaveAs);
            this._saveAsToolBarButton.ButtonClick += this.OnSaveAsToolBarButtonClick;
            this._toolBarItems.Add(this._saveAsToolBarButton);

            this._exportToolBarButton = this.ToolBarItems.GetItemByName(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_Export);
            this._exportToolBarButton.ButtonClick += this.OnExportToolBarButtonClick;
            this._toolBarItems.Add(this._exportToolBarButton);

            this._printToolBarButton = this.ToolBarItems.GetItemByName(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_Print);
            this._printToolBarButton.ButtonClick += this.OnPrintToolBarButtonClick;
            this._toolBarItems.Add(this._printToolBarButton);

            this._printPreviewToolBarButton = this.ToolBarItems.GetItemByName(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_Preview);
            this._printPreviewToolBarButton.ButtonClick += this.OnPrintPreviewToolBarButtonClick;
            this._toolBarItems.Add(this._printPreviewToolBarButton);

            this._pdfExportToolBarButton = this.ToolBarItems.GetItemByName(Jalvirio.Fdm.Common.Resources.AuditTrail.Resources.Str_ExportPdf);
            this._pdfExportToolBarButton.ButtonClick += this.OnPdfExportToolBarButtonClick;
            this._toolBarItems.Add(this._pdfExportToolBarButton);

            this._configurationToolBarButton = this.ToolBarItems.GetItemByName(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_ChartConfig);
            this._configurationToolBarButton.ButtonClick += this.OnConfigurationToolBarButtonClick;
            this._toolBarItems.Add(this._configurationToolBarButton);

            this._valueCursorToolBarButton = this.ToolBarItems.GetItemByName(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_EnableDisableValueCursor);
            this._valueCursorToolBarButton.ButtonClick += this.OnValueCursorToolBarButtonClick;
            this._toolBarItems.Add(this._valueCursorToolBarButton);

            this._addCommentToolBarButton = this.ToolBarItems.GetItemByName(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_AddComment);
            this._addCommentToolBarButton.ButtonClick += this.OnAddCommentToolBarButtonClick;
            this._toolBarItems.Add(this._addCommentToolBarButton);

            this._refreshToolBarButton = this.ToolBarItems.GetItemByName(Jalvirio.Fdm.Common.Resources.Visualization.Resources.RefreshButtonToolTip);
            this._refreshToolBarButton.ButtonClick += this.OnRefreshToolBarButtonClick;
            this._toolBarItems.Add(this._refreshToolBarButton);

            this._zoomInToolBarButton = this.ToolBarItems.GetItemByName(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_ZoomIn);
            this._zoomInToolBarButton.ButtonClick += this.OnZoomInToolBarButtonClick;
            this._toolBarItems.Add(this._zoomInToolBarButton);

            this._zoomOutToolBarButton = this.ToolBarItems.GetItemByName(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_ZoomOut);
            this._zoomOutToolBarButton.ButtonClick += this.OnZoomOutToolBarButtonClick;
            this._toolBarItems.Add(this._zoomOutToolBarButton);

            this._resetZoomToolBarButton = this.ToolBarItems.GetItemByName(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_ResetZoom);
            this._resetZoomToolBarButton.ButtonClick += this.OnResetZoomToolBarButtonClick;
            this._toolBarItems.Add(this._resetZoomToolBarButton);

            this._configAutomaticPrintBarButton = this.ToolBarItems.GetItemByName(Jalvirio.Fdm.Common.Resources.Automatic.Resources.Str_AutomaticPrint);
            this._configAutomaticPrintBarButton.ButtonClick += AutomaticPrintBarButtonClicked;
            this._toolBarItems.Add(this._configAutomaticPrintBarButton);

            this._configAutomaticExcelExportBarButton = this.ToolBarItems.GetItemByName(Jalvirio.Fdm.Common.Resources.Automatic.Resources.Str_AutomaticXlsExport);
            this._configAutomaticExcelExportBarButton.ButtonClick += AutomaticExcelExportBarButtonClicked;
            this._toolBarItems.Add(this._configAutomaticExcelExportBarButton);

            this._configAutomaticPdfExportButton = this.ToolBarItems.GetItemByName(Jalvirio.Fdm.Common.Resources.Automatic.Resources.Str_AutomaticPdf);
            this._configAutomaticPdfExportButton.ButtonClick += AutomaticPdfExportButtonButtonClicked;
            this._toolBarItems.Add(this._configAutomaticPdfExportButton);

            this._pdfCertificateExportToolBarButton = this.ToolBarItems.GetItemByName(Jalvirio.Fdm.Common.Resources.Visualization.Resources.SaveSelfCalibrationCertificatesTooltip);
            this._pdfCertificateExportToolBarButton.ButtonClick += OnPdfCertificateExportToolBarButtonClick;
            this._toolBarItems.Add(this._pdfCertificateExportToolBarButton);

            this._maximizeMinimizeToolBarButton = this.ToolBarItems.GetItemByName(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_Maximize);
            this._maximizeMinimizeToolBarButton.ButtonClick += this.OnMaximizeMinimizeToolBarButtonButtonClick;
            this._toolBarItems.Add(this._maximizeMinimizeToolBarButton);

            // Save and Save As need DataVisualization permission. The other general buttons are
            // always enabled. The automatic-job buttons are set later by SetAutomaticEnabled.
            this._saveToolBarButton.Enabled = this._visuWizardState.AccessControlService.IsAllowed(PermissionType.DataVisualization);
            this._saveAsToolBarButton.Enabled = this._visuWizardState.AccessControlService.IsAllowed(PermissionType.DataVisualization);
            this._exportToolBarButton.Enabled = true;
            this._printToolBarButton.Enabled = true;
            this._printPreviewToolBarButton.Enabled = true;
            this._pdfExportToolBarButton.Enabled = true;
            this._configurationToolBarButton.Enabled = true;
            this._valueCursorToolBarButton.Enabled = true;
            this._addCommentToolBarButton.Enabled = true;
            this._zoomInToolBarButton.Enabled = true;
            this._zoomOutToolBarButton.Enabled = true;
            this._resetZoomToolBarButton.Enabled = true;
            this._maximizeMinimizeToolBarButton.Enabled = true;
            this._refreshToolBarButton.Enabled = true;

            // The certificate export is shown and enabled only when the loaded events contain
            // self-calibration events.
            var calibrationEventsAreShown = this._visuWizardState.EventDataManager.ContainsSelfCalibrationEvents;
            this._pdfCertificateExportToolBarButton.Enabled = calibrationEventsAreShown;
            this._pdfCertificateExportToolBarButton.Visible = calibrationEventsAreShown;
        }

        #endregion

        #region DisableToolBarItems()

        /// <summary>
        /// Detaches every handler attached in InitializeToolBarItems and leaves all buttons
        /// disabled, with the two toggle buttons unchecked.
        /// </summary>
        private void DisableToolBarItems()
        {
            this._saveToolBarButton.ButtonClick -= this.OnSaveToolBarButtonClick;
            this._saveAsToolBarButton.ButtonClick -= this.OnSaveAsToolBarButtonClick;
            this._exportToolBarButton.ButtonClick -= this.OnExportToolBarButtonClick;
            this._printToolBarButton.ButtonClick -= this.OnPrintToolBarButtonClick;
            this._printPreviewToolBarButton.ButtonClick -= this.OnPrintPreviewToolBarButtonClick;
            this._pdfExportToolBarButton.ButtonClick -= this.OnPdfExportToolBarButtonClick;
            this._configurationToolBarButton.ButtonClick -= this.OnConfigurationToolBarButtonClick;
            this._valueCursorToolBarButton.ButtonClick -= this.OnValueCursorToolBarButtonClick;
            this._addCommentToolBarButton.ButtonClick -= this.OnAddCommentToolBarButtonClick;
            this._zoomInToolBarButton.ButtonClick -= this.OnZoomInToolBarButtonClick;
            this._zoomOutToolBarButton.ButtonClick -= this.OnZoomOutToolBarButtonClick;
            this._resetZoomToolBarButton.ButtonClick -= this.OnResetZoomToolBarButtonClick;
            this._configAutomaticPrintBarButton.ButtonClick -= AutomaticPrintBarButtonClicked;
            this._configAutomaticExcelExportBarButton.ButtonClick -= AutomaticExcelExportBarButtonClicked;
            this._configAutomaticPdfExportButton.ButtonClick -= AutomaticPdfExportButtonButtonClicked;
            this._maximizeMinimizeToolBarButton.ButtonClick -= this.OnMaximizeMinimizeToolBarButtonButtonClick;
            this._pdfCertificateExportToolBarButton.ButtonClick -= OnPdfCertificateExportToolBarButtonClick;
            this._refreshToolBarButton.ButtonClick -= this.OnRefreshToolBarButtonClick;

            // Disables the buttons of this activation, including the automatic-job buttons that
            // SetAutomaticEnabled may have enabled.
            foreach (ToolBarButtonInfo button in this._toolBarItems)
            {
                button.Enabled = false;
            }
            this._pdfCertificateExportToolBarButton.Visible = false;

            // Clears the checked look of the toggle buttons so the next activation starts
            // unchecked.
            this._valueCursorToolBarButton.ResetCheckStateButton();
            this._maximizeMinimizeToolBarButton.ResetCheckStateButton();
        }
        #endregion

        #region Save

        private void OnSaveToolBarButtonClick(object sender, EventArgs e)
        {
            this.SaveTemplate();
        }

        /// <summary>
        /// Saves under a new name when the template was never saved or when its stored id no longer
        /// exists. Otherwise it updates the stored template if it is dirty. The pending
        /// automatic-job changes are stored on the success paths.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long", Justification = "long is hungarian notation. It is the type of the Id property! No nameing conventions violation exists.")]
        private TemplateSaveState SaveTemplate()
        {
            // An id above zero means the template was stored before. If the service no longer
            // finds it, it is saved as a new template.
            var visualizationTemplateDosentExists = ((IVisualizationTemplate)this._visualizationTemplate).Id > 0 &&
                                                    !this._templateService.ExistsTemplate(((IVisualizationTemplate)this._visualizationTemplate).Id);
            if (this._visuWizardState.TemplateNotSavedYet || visualizationTemplateDosentExists)
            {
                return this.SaveTemplateUnderNewName();
            }
            // An unchanged template is not rewritten. Only the automatic-job changes are stored.
            if (this._templateIsDirty)
            {
                // The write happens only after the permission request succeeds. A refusal is
                // reported and leaves the dirty state as it was.
                if (!this._visuWizardState.AccessControlService.RequestFdaPermission(PermissionType.DataVisualization))
                {
                    MessageBox.Show(
                        this,
                        Jalvirio.Fdm.Common.Resources.DataManagement.Resources.Str_ErrorTemplateNotSavedMbox,
                        Jalvirio.Fdm.Common.Resources.DataManagement.Resources.Str_ErrorTemplateNotSavedMboxTitle,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error,
                        MessageBoxDefaultButton.Button1);
                    return TemplateSaveState.Error;
                }

                // On success both dirty markers are cleared before the job changes are stored,
                // because those need the stored template.
                bool saveState = this._templateService.UpdateVisualizationTemplate(this._visualizationTemplate);
                if (saveState)
                {
                    this._visuWizardState.TemplateNotSavedYet = false;
                    this._templateIsDirty = false;
                    this.SaveAutomaticChanges();
                    return TemplateSaveState.TemplateSaved;
                }

                MessageBoxError(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_ErrorSavingTemplateMbox, Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_ErrorSavingTemplateMboxTitle);
                return TemplateSaveState.Error;
            }

            // Nothing to write for the template itself. Pending job changes are still stored.
            this.SaveAutomaticChanges();
            return TemplateSaveState.TemplateSaved;
        }

        #endregion

        #region SaveAs
        private void OnSaveAsToolBarButtonClick(object sender, EventArgs e)
        {
            this.SaveTemplateUnderNewName();
        }

        /// <summary>
        /// Checks the configuration count against the license, asks for a name and folder, requests
        /// permission and creates a new template node. Returns CanceledByUser only when the dialog
        /// is not confirmed.
        /// </summary>
        private TemplateSaveState SaveTemplateUnderNewName()
        {
            int deviceCountOfSelectedConfigurationsInTemplate = this._visuWizardState.SelectedConfigurations.Count;
            LicenseType license = this._accessControlService.Licensing.CurrentLicense;
            // Over the license limit nothing is saved and the dialog is not shown.
            if (deviceCountOfSelectedConfigurationsInTemplate > TemplateLicenseInfo.MaxAllowedDevicesPerTemplate(license))
            {
                MessageBox.Show(
                    this,
                    Jalvirio.Fdm.Common.Resources.TemplateService.Resources.Str_TemplateSavingNotPossibleMultipleDevicesMbox,
                    Jalvirio.Fdm.Common.Resources.TemplateService.Resources.Str_TemplateSavingNotPossibleMultipleDevicesMboxTitle,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error,
                    MessageBoxDefaultButton.Button1);
                return TemplateSaveState.Error;
            }

            // Save As can run before any template exists, so one is built from the current
            // selection.
            if (this._visualizationTemplate == null)
            {
                this._visualizationTemplate = this.CreateTemplate();
            }

            using (SaveTemplateDialog dlg = new SaveTemplateDialog(this._databaseService, this._templateService, this._visuWizardState.AccessControlService))
            {
                dlg.StartPosition = FormStartPosition.CenterParent;
                var result = dlg.ShowDialog(this);
                if (result == DialogResult.OK)
                {
                    string name = dlg.TemplateName;
                    var parentNode = dlg.SelectedTemplateNode;

                    // The name is set on the template before the permission check, so a refused
                    // save still leaves the new name on the working template.
                    this._visualizationTemplate.Name = dlg.TemplateName;

                    if (!this._visuWizardState.AccessControlService.RequestFdaPermission(PermissionType.DataVisualization))
                    {
                        MessageBox.Show(
                            this,
                            Jalvirio.Fdm.Common.Resources.DataManagement.Resources.Str_ErrorTemplateNotSavedMbox,
                            Jalvirio.Fdm.Common.Resources.DataManagement.Resources.Str_ErrorTemplateNotSavedMboxTitle,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error,
                            MessageBoxDefaultButton.Button1);
                        return TemplateSaveState.Error;
                    }
                    // A null node means the service did not store the template.
                    var newNode = this._templateService.CreateTemplateNode(parentNode, name, this._visualizationTemplate);
                    if (newNode != null)
                    {
                        // The wizard now points at the stored template, so later saves update it
                        // instead of asking for a name again.
                        this._visuWizardState.VisualizationTemplate = this._visualizationTemplate;
                        this._visuWizardState.TemplateNotSavedYet = false;
                        this._templateIsDirty = false;
                        this.SaveAutomaticChanges();
                        return TemplateSaveState.TemplateSaved;
                    }

                    MessageBoxError(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_ErrorSavingTemplateMbox, Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_ErrorSavingTemplateMboxTitle);
                    return TemplateSaveState.Error;
                }
            }

            return TemplateSaveState.CanceledByUser;
        }
        #endregion

        #region Export
        /// <summary>
        /// Starts an archive export covering the selected time slots plus the time range of every
        /// selected batch.
        /// </summary>
        private void OnExportToolBarButtonClick(object sender, EventArgs e)
        {
            var archivService = this._visuWizardState.ArchivService;
            // Without an archive service the click only logs and does nothing.
            if (archivService == null)
            {
                this._logger.Fatal("OnExportToolBarButtonClick::ArchivService not available");
                return;
            }
            
            IList<IPeriod> timespans = new List<IPeriod>();

            foreach (IPeriod selectedTimeSlot in this._visuWizardState.TimeSlots)
            {
                timespans.Add(selectedTimeSlot);
            }

            // Each selected batch adds its own start-to-stop period, next to the plain time slots.
            foreach (ConfigurationSelection conf in this._visuWizardState.SelectedConfigurations)
            {
                foreach (SelectedBatch batch in conf.SelectedBatches)
                {
                    var batchBase = batch.Batch;
                    IPeriod period = new Period(batchBase.StartTime, batchBase.StopTime);
                    timespans.Add(period);
                }
            }

            // A new export replaces the tracked one. The template is built fresh so it reflects
            // the current chart setup and zoom.
            this._exportJob = new Export(this, archivService, this._visuWizardState);
            var template = this.CreateTemplate();
            this._exportJob.StartExport(template, timespans);
        }

        #endregion

        #region Print
        /// <summary>
        /// Opens the printer settings dialog. Whatever settings it holds afterwards are saved to
        /// the options and copied into the working template, together with the font, logo and QA
        /// options.
        /// </summary>
        private void OnPrintToolBarButtonClick(object sender, EventArgs e)
        {
            // get template
            if (this._visualizationTemplate == null)
            {
                // Falls back to the wizard template and then to a freshly built one. The null
                // check below only logs.
                this._visualizationTemplate = this._visuWizardState.VisualizationTemplate as IVisualizationTemplate ?? this.CreateTemplate();
            }
            if (this._visualizationTemplate == null)
            {
                this._logger.Fatal("OnPrintToolBarButtonClick: No template available.");
                return;
            }

            // The dialog is given the chart's visible ranges, or all selected timespans when the
            // chart reports none.
            IList<IPeriod> visibleTimeRanges = this._graphShowChart.VisibleTimeRanges;
            if (visibleTimeRanges.Count == 0)
            {
                visibleTimeRanges = this._visuWizardState.SelectedTimespans;
            }

            // if logbooks presents -> dontAllowMaxSamleCountcheck
            bool logbooksIsPresent = this._logbookSplitterPanel != null;

            // When the logbook panel exists, the dialog is told that logbooks are present.
            IList<IBatch> selectedBatches = this._visuWizardState.SelectedBatches;
            IPrinterSettings printerSettings;
            using (PrinterSettingsDialog settings = new PrinterSettingsDialog(this._windowManager, this._printService, this._optionService, this._accessControlService, this._auditTrailService, this._databaseService, this._visualizationTemplate, this._visuWizardState.SelectedTimespans, visibleTimeRanges, selectedBatches, logbooksIsPresent))
            {
                settings.ShowDialog(this);
                printerSettings = settings.PrinterSettings;
            }

            // The chosen settings become the global default immediately, independent of whether
            // the template is saved.
            this._optionService.PrinterSetting = printerSettings;
            this._optionService.Save();

            this._visualizationTemplate.PrinterSetting = printerSettings;
            this._visualizationTemplate.CustomFont = this._optionService.CustomFont;
            this._visualizationTemplate.CustomLogo = this._optionService.CustomLogo;
            this._visualizationTemplate.PrintCustomLogo = this._optionService.PrintCustomLogo;
            this._visualizationTemplate.PrintQualityAssuranceFields = this._optionService.PrintQualityAssuranceFields;
            // The template now carries new printer settings, so closing offers to save it.
            this._templateIsDirty = true;

            // The program logbook view prints with the same settings from now on.
            if (this._graphShowProgramLogbook != null)
            {
                this._graphShowProgramLogbook.PrinterSettings = printerSettings;
            }
        }

        /// <summary>
        /// Runs the print service with its preview dialog on a separate STA thread, over either the
        /// full selected range or the chart's visible range, depending on the saved printer
        /// setting.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void OnPrintPreviewToolBarButtonClick(object sender, EventArgs e)
        {
            var displayedTimeRange = this._graphShowChart.VisibleTimeRanges;
            if (displayedTimeRange.Count == 0)
            {
                displayedTimeRange = this._visuWizardState.SelectedTimespans;
            }

            // PrintCompleteTimeRange picks all selected timespans. Otherwise the visible chart
            // range is printed, falling back to the selection when nothing is visible.
            var timeRangeToPrint = this._optionService.PrinterSetting.PrintCompleteTimeRange ? this._visuWizardState.SelectedTimespans : displayedTimeRange;

            // Outputs carry the selected batches. The preview is shown and the automatic-print
            // message is turned off.
            var outputParamters = new OutputSettings(this._visuWizardState.SelectedBatches)
                {
                    ShowPreviewDialog = true,
                    PrintAutomaticMessage = false
                };

            // Progress and failure handlers are attached for this run only and removed in finally,
            // even if Print throws.
            Thread printThread = new Thread(() =>
                {
                 this._printService.Progress += this.OnSendProgress;
                 this._printService.ActionFailed += this.OnActionFailed;
                 try
                 {
                     this._printService.Print(this._visualizationTemplate, timeRangeToPrint, outputParamters);
                 }
                 finally
                 {
                    this._printService.Progress -= this.OnSendProgress;
                    this._printService.ActionFailed -= this.OnActionFailed;
                 }
            });

            // The preview opens Windows Forms windows on this thread, which needs a
            // single-threaded apartment.
            printThread.SetApartmentState(ApartmentState.STA);
            printThread.Name = "Print Preview Worker Thread";
            // Copies the UI thread's cultures so dates, numbers and texts in the output match the
            // application.
            printThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            printThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            printThread.Start();
        }
        #endregion

        #region Pdf Export

        /// <summary>
        /// Asks for a PDF file name and PDF settings, saves those settings into the template, then
        /// writes the PDF on a worker thread.
        /// </summary>
        private void OnPdfExportToolBarButtonClick(object sender, EventArgs e)
        {
            // get template
            if (this._visualizationTemplate == null)
            {
                this._visualizationTemplate = this._visuWizardState.VisualizationTemplate as IVisualizationTemplate ?? this.CreateTemplate();
            }
            if (this._visualizationTemplate == null)
            {
                this._logger.Fatal("OnPdfExportToolBarButtonClick: No template available.");
                return;
            }

            // if logbooks presents -> dontAllowMaxSamleCountcheck
            bool logbooksIsPresent = this._logbookSplitterPanel != null;


            using (var dlg = new SavePdfDialog(this._optionService, this._accessControlService, this._auditTrailService, this._databaseService, this._visualizationTemplate, logbooksIsPresent))
            { 
                dlg.FileDlgAddExtension = true;
                dlg.FileDlgCheckFileExists = false;
                dlg.FileDlgFilter = Jalvirio.Fdm.Common.Resources.AuditTrail.Resources.Str_PdfFileFilter;
                dlg.FileDlgCaption = Jalvirio.Fdm.Common.Resources.AuditTrail.Resources.Str_ExportPdf;
                
                // The suggested file name is the template name, or else the first configuration's
                // name.
                var templateName = string.Empty;
                if (!string.IsNullOrEmpty(this._visualizationTemplate.Name))
                {
                    templateName = this._visualizationTemplate.Name;
                }
                else if (this._visuWizardState.SelectedConfigurations.Count > 0)
                {
                    templateName = this._visuWizardState.SelectedConfigurations[0].Name;
                }
                templateName = string.Join("_", templateName.Split(Path.GetInvalidFileNameChars()));
                if (!string.IsNullOrEmpty(templateName))
                {
                    dlg.FileDlgFileName = templateName;
                }
                
                DialogResult result = dlg.ShowDialog(this);
                if (result == DialogResult.OK)
                {
                    string fullFileName = dlg.MicrosoftDialog.FileName;

                    IList<IPeriod> displayedTimeRange = this._graphShowChart.VisibleTimeRanges;
                    if (displayedTimeRange.Count == 0)
                    {
                        displayedTimeRange = this._visuWizardState.SelectedTimespans;
                    }
                    // Same range choice as printing, but controlled by the dialog's PDF settings.
                    var timespans = dlg.PdfSettings.PrintCompleteTimeRange ? this._visuWizardState.SelectedTimespans : displayedTimeRange;

                    // With no time range nothing is written and the template stays unchanged.
                    if (timespans.Count > 0)
                    {
                        // The chosen settings are kept as defaults and copied into the template,
                        // which is then marked dirty.
                        dlg.SaveCurrentSettings();
                        this._visualizationTemplate.PdfSetting = dlg.PdfSettings;
                        this._visualizationTemplate.CustomFont = this._optionService.CustomFont;
                        this._visualizationTemplate.CustomLogo = this._optionService.CustomLogo;
                        this._visualizationTemplate.PrintCustomLogo = this._optionService.PrintCustomLogo;
                        this._visualizationTemplate.PrintQualityAssuranceFields = this._optionService.PrintQualityAssuranceFields;
                        this._templateIsDirty = true;

                        OutputSettings outputParamters = new OutputSettings(this._visuWizardState.SelectedBatches)
                        {
                            PrintAutomaticMessage = false
                        };

                        // Unlike the preview thread, this thread gets no STA apartment. Handlers
                        // are attached for this run and removed in finally.
                        new Thread(() =>
                            {
                                this._printService.Progress += this.OnSendProgress;
                                this._printService.ActionFailed += this.OnActionFailed;
                                try
                                {
                                    this._printService.PrintToPdf(new List<IVisualizationTemplate> { this._visualizationTemplate }, timespans, fullFileName, outputParamters);
                                }
                                finally
                                {
                                    this._printService.Progress -= this.OnSendProgress;
                                    this._printService.ActionFailed -= this.OnActionFailed;
                                }
                            })
                            {
                                Name = "Pdf Export Worker Thread",
                                CurrentCulture = Thread.CurrentThread.CurrentCulture,
                                CurrentUICulture = Thread.CurrentThread.CurrentUICulture
                            }.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Exports certificates for all self-calibration events held by the event data manager.
        /// </summary>
        private void OnPdfCertificateExportToolBarButtonClick(object sender, EventArgs e)
        {
            var reporter = new ExportSelfCalibrationProgressReporter(this, this._visuWizardState);
            var exportWorkflow = new ExportSelfCalibrationEventsWorkflow(this._visuWizardState.OptionService, this._visuWizardState.PrintService, reporter);

            exportWorkflow.Start(this, this._visuWizardState.EventDataManager);
        }

        /// <summary>
        /// Exports the certificate of the single calibration event chosen in the event view.
        /// </summary>
        private void OnExportEvent(object sender, SelfCalibrationEventArgs e)
        {
            var reporter = new ExportSelfCalibrationProgressReporter(this, this._visuWizardState);
            var exportWorkflow = new ExportSelfCalibrationEventsWorkflow(this._visuWizardState.OptionService, this._visuWizardState.PrintService, reporter);

            exportWorkflow.Start(this, e.CalibrationEvent);
        }

        /// <summary>
        /// Shows a warning for print-service failures. It can be called from the print worker
        /// threads, so it calls itself again on the UI thread before showing the box.
        /// </summary>
        private void OnActionFailed(object sender, PrintServiceEventArgs e)
        {
            string body;
            string header;

            switch (e.Status)
            {
                case PrintServiceStatus.Error:
                case PrintServiceStatus.UnexpectedError:
                    body = Jalvirio.Fdm.Common.Resources.PrintService.Resources.PrintErrorMBox;
                    header = Jalvirio.Fdm.Common.Resources.PrintService.Resources.PrintErrorMBoxTitle;
                    break;
                case PrintServiceStatus.ExceedMaximumPages:
                    body = Jalvirio.Fdm.Common.Resources.PrintService.Resources.ExceedMaximumPagesMBox;
                    header = Jalvirio.Fdm.Common.Resources.PrintService.Resources.ExceedMaximumPagesMBoxTitle;
                    break;
                case PrintServiceStatus.NoDataAvailable:
                    body = Jalvirio.Fdm.Common.Resources.PrintService.Resources.NoDataAvailableMBox;
                    header = Jalvirio.Fdm.Common.Resources.PrintService.Resources.NoDataAvailableMBoxTitle;
                    break;
                // Other statuses are ignored.
                default:
                    return;
            }

            // When called from a worker, it calls itself synchronously on the UI thread. The
            // message is then chosen again there and the box is owned by this control.
            if (this.InvokeRequired)
            {
                MethodInvoker action = () => this.OnActionFailed(sender, e);
                this.Invoke(action);
                return;
            }

            var dialogResult = MessageBox.Show(this, body, header, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
        }
        #endregion

        #region Configuration
        /// <summary>
        /// Opens chart and channel setup for the current chart state. Only OK applies the changes
        /// and marks the template dirty.
        /// </summary>
        private void OnConfigurationToolBarButtonClick(object sender, EventArgs e)
        {
            DialogResult result;
            using (SetUpHost dlg = new SetUpHost(this._graphShowChart.ChartState, this._visuWizardState, this._graphShowChart.ChannelSetUpStates, null))
            {
                dlg.ShowInTaskbar = false;
                result = dlg.ShowDialog(this);
            }

            if (result == DialogResult.OK)
            {
                // Channel setup is applied before chart setup.
                this._graphShowChart.ApplyChannelsSetUp();
                this._graphShowChart.ApplyChartSetUp();
                this._templateIsDirty = true;
            }
        }
        #endregion

        #region ValueCursor
        /// <summary>
        /// Toggles the chart's value cursor. Its moves arrive later in OnValueCursorChanged.
        /// </summary>
        private void OnValueCursorToolBarButtonClick(object sender, EventArgs e)
        {
            this._graphShowChart.EnableValueCursor();
        }
        #endregion

        #region Add Comment
        /// <summary>
        /// Opens the user-comment editor at a suggested timestamp. On OK it re-runs the event
        /// filter with the panel's current device and category, so the event list is rebuilt.
        /// </summary>
        private void OnAddCommentToolBarButtonClick(object sender, EventArgs e)
        {
            DialogResult result;
            using (SetUpHost dlg = new SetUpHost(new UserCommentState(this._visuWizardState, this.GetTimestampForComment())))
            {
                result = dlg.ShowDialog(this);
            }
            if (result == DialogResult.OK)
            {
                this._graphShowEvent.FilterEvents(new DeviceEventsFilterEventArgs(this._eventsSplitterPanel.SelectedDeviceName, this._eventsSplitterPanel.SelectedCategory));
            }
        }

        /// <summary>
        /// Chooses the comment time in this order: first selected table time, first selected table
        /// period start, start of the first visible chart range, first loaded row, current time.
        /// </summary>
        private DateTime GetTimestampForComment()
        {
            if (this._lastTableSelection != null)
            {
                if (this._lastTableSelection.SelectedTimes != null && this._lastTableSelection.SelectedTimes.Count > 0)
                {
                    return this._lastTableSelection.SelectedTimes[0];
                }

                if (this._lastTableSelection.SelectedPeriods != null && this._lastTableSelection.SelectedPeriods.Count > 0)
                {
                    return this._lastTableSelection.SelectedPeriods[0].StartTime;
                }
            }

            if (this._graphShowChart.VisibleTimeRanges != null && this._graphShowChart.VisibleTimeRanges.Count > 0)
            {
                return this._graphShowChart.VisibleTimeRanges[0].StartTime;
            }

            var dataManager = this._visuWizardState.DataManager2;
            if (dataManager.RowCount > 0)
            {
                return dataManager.TimestampOfRowIndex(0);
            }

            return DateTime.Now;
        }
        #endregion

        #region Refresh

        /// <summary>
        /// Moves every time slot so that it ends at the latest stop time found in the database,
        /// reloads the data if needed and rebuilds the page.
        /// </summary>
        private void OnRefreshToolBarButtonClick(object sender, EventArgs e)
        {
            // No stop time, for example after a database error, means no refresh.
            var stopTime = this.GetLatestStopTime();
            if (!stopTime.HasValue)
            {
                return;
            }

            var refreshData = false;
            var newTimespans = new List<IPeriod>();
            foreach (IPeriod timespan in this.WizardState.TimeSlots)
            {
                // Start and stop are shifted by the same amount, so the slot length is kept.
                // Example: 08:00–10:00 with latest stop 10:30 → 08:30–10:30. A negative difference
                // moves the slot back.
                var diff = stopTime.Value - timespan.StopTime;
                var newTimeSlot = new Period(timespan.StartTime + diff, timespan.StartTimeOffset, timespan.StopTime + diff, timespan.StopTimeOffset);
                newTimespans.Add(newTimeSlot);
                if (diff != TimeSpan.Zero)
                {
                    refreshData = true;
                }
            }

            // If every slot already ends at the latest stop time, nothing is reloaded.
            if (!refreshData)
            {
                return;
            }

            // The wizard's slot list is refilled in place, because the data managers are rebuilt
            // from it.
            this.WizardState.TimeSlots.Clear();
            foreach (IPeriod newTimespan in newTimespans)
            {
                this.WizardState.TimeSlots.Add(newTimespan);
            }
            // Progress handlers are attached only around the loading calls, so the loads report
            // through the wizard state.
            this._visuWizardState.InitializeDataManager();
            if (this._visuWizardState.DataManager2.IsLoadingNecessary)
            {
                this._visuWizardState.DataManager2.Progress += DataManagerOnProgress;
                this._visuWizardState.DataManager2.LoadValues();
                this._visuWizardState.DataManager2.Progress -= DataManagerOnProgress;
            }
            if (this._visuWizardState.EventDataManager.IsLoadingNecessary)
            {
                this._visuWizardState.EventDataManager.Progress += DataManagerOnProgress;
                this._visuWizardState.EventDataManager.LoadEvents();
                this._visuWizardState.EventDataManager.Progress -= DataManagerOnProgress;
            }
            

            // Deactivate before Activate detaches the old toolbar handlers before new ones are
            // attached. The header then updates to the new periods.
            this.Deactivate();
            this.Activate();
            this.OnExtendedHeaderChanged();
        }

        /// <summary>
        /// Asks the database for the longest available period, measurement or report depending on
        /// the analysis type, and returns its stop time.
        /// </summary>
        private DateTime? GetLatestStopTime()
        {
            IPeriod longestPeriod = null;
            try
            {
                var availableDataTester = new AvailableDataTester(this._databaseService, this._visuWizardState.SelectedConfigurations, this._visuWizardState.SelectedReportType);
                if (this._visuWizardState.SelectedReportType == AnalysisType.Instantaneous)
                {
                    longestPeriod = availableDataTester.LongestMeasurementPeriod;
                }
                else
                {
                    longestPeriod = availableDataTester.LongestReportPeriod;
                }
            }
            catch (Common.Interfaces.Exceptions.DatabaseException x)
            {
                // Database errors are logged and result in null, which stops the refresh.
                this._logger.Error(x);
            }
            return longestPeriod != null ? (DateTime?)longestPeriod.StopTime : null;
        }

        /// <summary>
        /// Forwards data-loading progress to the wizard state during a refresh.
        /// </summary>
        private void DataManagerOnProgress(object sender, ProgressEventArgs e)
        {
            this._visuWizardState.SendProgress(e);
        }

        #endregion

        #region Zoom
        /// <summary>
        /// Zoom actions only act on the chart.
        /// </summary>
        private void OnZoomInToolBarButtonClick(object sender, EventArgs e)
        {
            this._graphShowChart.ZoomIn();
        }

        private void OnZoomOutToolBarButtonClick(object sender, EventArgs e)
        {
            this._graphShowChart.ZoomOut();
        }

        private void OnResetZoomToolBarButtonClick(object sender, EventArgs e)
        {
            this._graphShowChart.ResetZoom();
        }
        #endregion

        #region Maximize/minimize
        /// <summary>
        /// Toggles between normal and maximized layout. The chart is told before and after the
        /// change so it can handle the resize.
        /// </summary>
        private void OnMaximizeMinimizeToolBarButtonButtonClick(object sender, EventArgs e)
        {
            this._graphShowChart.StartMaxMinResize();

            if (this._isMaximized)
            {
                this.MaximizeVisualization(false);
                this._isMaximized = false;
            }
            else
            {
                this.MaximizeVisualization(true);
                this._isMaximized = true;
            }

            this._graphShowChart.StopMaxMinResize();
        }
        #endregion

        #region MaximizeVisualization()

        /// <summary>
        /// Maximizing saves the collapsed state of each side panel and the task pane visibility,
        /// shows only the chart, and hides the task pane and status bar. Restoring writes the saved
        /// panel states back. Only three- and four-panel layouts are supported.
        /// </summary>
        private void MaximizeVisualization(bool maximize)
        {
            if (maximize)
            {
                this._maximizeMinimizeToolBarButton.TooltipText = Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_Minimize;
                this._maximizeMinimizeToolBarButton.Image = Resources.Minimize;

                // Stored so that restoring returns the task pane to its earlier visibility. The
                // status bar, in contrast, is always shown again.
                this._taskbarVisibleStatus = this._windowManager.TaskPaneVisible;

                // In three-panel layouts, panels 1 and 2 are values and events. In four-panel
                // layouts, panel 1 is the batches or program logbook view.
                if (this._host.PanelCount == 3)
                {
                    this._valuesVisibleStatus = this._host.IsCollapsed(1);
                    this._eventsVisibleStatus = this._host.IsCollapsed(2);

                    this._host.CollapsePanel(0, false);
                    this._host.CollapsePanel(1, true);
                    this._host.CollapsePanel(2, true);
                }
                else if (this._host.PanelCount == 4)
                {
                    this._batchesVisibleStatus = this._host.IsCollapsed(1);
                    this._valuesVisibleStatus = this._host.IsCollapsed(2);
                    this._eventsVisibleStatus = this._host.IsCollapsed(3);

                    this._host.CollapsePanel(0, false);
                    this._host.CollapsePanel(1, true);
                    this._host.CollapsePanel(2, true);
                    this._host.CollapsePanel(3, true);
                }
                else
                {
                    // Any other panel count has no known layout and throws.
                    throw new InvalidOperationException();    
                }

                this._windowManager.TaskPaneVisible = false;
                this._windowManager.StatusbarVisible = false;
            }
            else
            {
                this._maximizeMinimizeToolBarButton.TooltipText = Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_Maximize;
                this._maximizeMinimizeToolBarButton.Image = Resources.Maximize;

                this._windowManager.TaskPaneVisible = this._taskbarVisibleStatus;
                this._windowManager.StatusbarVisible = true;

                if (this._host.PanelCount == 3)
                {
                    this._host.CollapsePanel(1, this._valuesVisibleStatus);
                    this._host.CollapsePanel(2, this._eventsVisibleStatus);
                }
                else if (this._host.PanelCount == 4)
                {
                    this._host.CollapsePanel(1, this._batchesVisibleStatus);
                    this._host.CollapsePanel(2, this._valuesVisibleStatus);
                    this._host.CollapsePanel(3, this._eventsVisibleStatus);
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }
        #endregion

        #region Private Helper - GetSelectedBatches()

        /// <summary>
        /// Wraps every batch of every selected configuration in a binding that also keeps its batch
        /// setting and its configuration.
        /// </summary>
        private BindingList<BatchBinding> GetSelectedBatches()
        {
            BindingList<BatchBinding> selectedBatches = new BindingList<BatchBinding>();

            foreach (ConfigurationSelection conf in this._visuWizardState.SelectedConfigurations)
            {
                foreach (SelectedBatch batch in conf.SelectedBatches)
                {
                    selectedBatches.Add(new BatchBinding(batch.BatchSetting, batch.Batch, conf)); 
                }
            }

            return selectedBatches;
        }
        #endregion

        #region Splitters
        /// <summary>
        /// Sets minimum sizes, builds the event filter panel and picks one of four layouts. Then it
        /// links the values search, and the logbook printing when the logbook panel exists.
        /// </summary>
        private GenericSplitterHost CreateControlHost()
        {
            // A 50×50 minimum size keeps each view visible when the splitters are dragged.
            this._graphShowChart.MinimumSize = new Size(50, 50);
            this._graphShowTable.MinimumSize = new Size(50, 50);
            this._graphShowEvent.MinimumSize = new Size(50, 50);
            this._graphShowBatches.MinimumSize = new Size(50, 50);

            var hasBatches = VisualizationTools.IsBatchSettingsSelected(this._visuWizardState.SelectedConfigurations);

            // One entry per device id, sorted by id, keeping the first configuration name seen.
            // Example: configurations "A" and "B" on device 7 → only "A".
            var uniqueDeviceList = new SortedDictionary<long, string>();
            foreach (var configuration in this._visuWizardState.SelectedConfigurations)
            {
                if (!uniqueDeviceList.ContainsKey(configuration.ParentDevice.DatabaseId))
                {
                    uniqueDeviceList.Add(configuration.ParentDevice.DatabaseId, configuration.Name);
                }
            }

            this._eventsSplitterPanel = new EventsSplitterPanel(uniqueDeviceList.Values);
            this._eventsSplitterPanel.DeviceEventsFilterHandler += this.FilterEvents;

            GenericSplitterHost host;
            // Non-instantaneous analyses always get the reports layout. Instantaneous ones use the
            // batch layout when batches are selected, then the program logbook layout when devices
            // support it, and otherwise the plain layout.
            if (this._visuWizardState.SelectedReportType == AnalysisType.Instantaneous)
            {
                if (hasBatches)
                {
                    host = this.CreateInstantaneousBatchWindowHost();
                }
                else if (this._visuWizardState.DevicesSupportProgramLogbook)
                {
                    host = this.CreateInstantaneousProgramLogbookHost();
                }
                else
                {
                    host = this.CreateInstantaneousHost();
                }
            }
            else
            {
                host = this.CreateReportsHost();
            }

            // Every layout assigns _valuesSplitterPanel, so it is set by the time this line runs.
            this._valuesSplitterPanel.SearchClickHandler += this._graphShowTable.OnSearchClick;

            // The logbook panel's print request prints the program logbook, and logbook row
            // selections are passed back to the panel.
            if (this._logbookSplitterPanel != null)
            {
                this._logbookSplitterPanel.ReportPrintHandler += this.OnPrint;
                this._graphShowProgramLogbook.RowSelectionChanged += this._logbookSplitterPanel.OnRowSelectionChanged;
            }

            return host;
        }

        /// <summary>
        /// Three-panel layout with chart, reports table and events, sized 60/20/20 percent. The
        /// values panel gets the analog-batch option when any selected device supports analog
        /// channel report batches.
        /// </summary>
        private GenericSplitterHost CreateReportsHost()
        {
            var reportHasAnalogChannelBatches = false;
            // Stops at the first configuration whose device supports analog channel report batches
            // for this analysis type.
            foreach (var configurationSelection in this._visuWizardState.SelectedConfigurations)
            {
                reportHasAnalogChannelBatches = DeviceInformation.SupportsAnalogChannelReportBatches(configurationSelection.ParentDevice, this._visuWizardState.SelectedReportType);
                if (reportHasAnalogChannelBatches)
                {
                    break;
                }
            }

            GenericSplitterPanel batchTreeSplitterPanel = null;
            GenericSplitterHost host = null;
            try
            {
                this._valuesSplitterPanel = new ValuesSplitterPanel(reportHasAnalogChannelBatches);

                batchTreeSplitterPanel = new GenericSplitterPanel();

                // Panel order fixes the indices used by SetControl and by the collapse and
                // maximize code: 0 chart, 1 table, 2 events.
                List<GenericSplitterPanel> panels = new List<GenericSplitterPanel>()
                    {
                        batchTreeSplitterPanel, this._valuesSplitterPanel, this._eventsSplitterPanel
                    };

                host = new GenericSplitterHost(panels)
                    {
                        Dock = DockStyle.Fill
                    };

                host.SetControl(0, this._graphShowChart);
                host.SetControl(1, this._graphShowTable);
                host.SetControl(2, this._graphShowEvent);

                host.SetTitle(0, Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_GraphShowTitle_Graph);
                host.SetTitle(1, Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_GraphShowTitle_Reports);
                host.SetTitle(2, Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_GraphShowTitle_Events);

                host.SetPercentage(0, 0.6);
                host.SetPercentage(1, 0.2);
                host.SetPercentage(2, 0.2);

                return host;    
            }
            catch
            {
                // If building fails, the objects created here are disposed and the exception is
                // passed on.
                if (batchTreeSplitterPanel != null)
                {
                    batchTreeSplitterPanel.Dispose();
                }

                if (host != null)
                {
                    host.Dispose();
                }

                throw;
            }
        }
        /// <summary>
        /// Same three-panel layout as the reports host, with a plain values panel and the Values
        /// title for the table.
        /// </summary>
        private GenericSplitterHost CreateInstantaneousHost()
        {
            GenericSplitterPanel batchTreeSplitterPanel = null;
            GenericSplitterHost host = null;
            try
            {
                this._valuesSplitterPanel = new ValuesSplitterPanel();

                batchTreeSplitterPanel = new GenericSplitterPanel();

                List<GenericSplitterPanel> panels = new List<GenericSplitterPanel>()
                    {
                        batchTreeSplitterPanel, this._valuesSplitterPanel, this._eventsSplitterPanel
                    };

                host = new GenericSplitterHost(panels)
                    {
                        Dock = DockStyle.Fill
                    };

                host.SetControl(0, this._graphShowChart);
                host.SetControl(1, this._graphShowTable);
                host.SetControl(2, this._graphShowEvent);

                host.SetTitle(0, Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_GraphShowTitle_Graph);
                host.SetTitle(1, Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_GraphShowTitle_Values);
                host.SetTitle(2, Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_GraphShowTitle_Events);

                host.SetPercentage(0, 0.6);
                host.SetPercentage(1, 0.2);
                host.SetPercentage(2, 0.2);

                return host;        
            }
            catch
            {
                if (batchTreeSplitterPanel != null)
                {
                    batchTreeSplitterPanel.Dispose();
                }

                if (host != null)
                {
                    host.Dispose();
                }

                throw;
            }
        }
        /// <summary>
        /// Four-panel layout: chart, program logbook, values table, events, sized 40/20/20/20. It
        /// is the only layout that creates the logbook panel.
        /// </summary>
        private GenericSplitterHost CreateInstantaneousProgramLogbookHost()
        {
            GenericSplitterPanel batchTreeSplitterPanel = null;
            GenericSplitterHost host = null;
            try
            {
                this._valuesSplitterPanel = new ValuesSplitterPanel();
                this._logbookSplitterPanel = new LogbooksSplitterPanel();

                batchTreeSplitterPanel = new GenericSplitterPanel();
                var panels = new List<GenericSplitterPanel>
                    {
                        batchTreeSplitterPanel, this._logbookSplitterPanel, this._valuesSplitterPanel, this._eventsSplitterPanel
                    };

                host = new GenericSplitterHost(panels)
                    {
                        Dock = DockStyle.Fill
                    };

                // The logbook view is filled from the wizard's program logbook manager before it
                // is placed.
                this._graphShowProgramLogbook.Activate(this._visuWizardState.ProgLogbookManager.BindingProgramLogbooks);

                host.SetControl(0, this._graphShowChart);
                host.SetControl(1, this._graphShowProgramLogbook);
                host.SetControl(2, this._graphShowTable);
                host.SetControl(3, this._graphShowEvent);

                host.SetTitle(0, Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_GraphShowTitle_Graph);
                host.SetTitle(1, Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_GraphShowTitle_ProgramLogbook);
                host.SetTitle(2, Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_GraphShowTitle_Values);
                host.SetTitle(3, Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_GraphShowTitle_Events);

                host.SetPercentage(0, 0.4);
                host.SetPercentage(1, 0.2);
                host.SetPercentage(2, 0.2);
                host.SetPercentage(3, 0.2);

                return host;
            }
            catch
            {
                if (batchTreeSplitterPanel != null)
                {
                    batchTreeSplitterPanel.Dispose();
                }

                if (host != null)
                {
                    host.Dispose();
                }

                throw;
            }
        }

        /// <summary>
        /// Four-panel layout: chart, batch list, values table, events, sized 50/10/20/20.
        /// </summary>
        private GenericSplitterHost CreateInstantaneousBatchWindowHost()
        {
            GenericSplitterHost host = null;
            try
            {
                this._valuesSplitterPanel = new ValuesSplitterPanel();

                // The first two panels are plain panels that take the chart and the batch list.
                List<GenericSplitterPanel> panels = new List<GenericSplitterPanel>
                    {
                        new GenericSplitterPanel(), new GenericSplitterPanel(), this._valuesSplitterPanel, this._eventsSplitterPanel
                    };

                host = new GenericSplitterHost(panels)
                    {
                        Dock = DockStyle.Fill
                    };

                host.SetControl(0, this._graphShowChart);
                host.SetControl(1, this._graphShowBatches);
                host.SetControl(2, this._graphShowTable);
                host.SetControl(3, this._graphShowEvent);

                host.SetTitle(0, Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_GraphShowTitle_Graph);
                host.SetTitle(1, Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_GraphShowTitle_Reports);
                host.SetTitle(2, Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_GraphShowTitle_Values);
                host.SetTitle(3, Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_GraphShowTitle_Events);

                host.SetPercentage(0, 0.5);
                host.SetPercentage(1, 0.1);
                host.SetPercentage(2, 0.2);
                host.SetPercentage(3, 0.2);
                return host;
            }
            catch
            {
                if (host != null)
                {
                    host.Dispose();
                }

                throw;
            }
        }
        #endregion

        #region OnPrint

        /// <summary>
        /// Prints the program logbook when the logbook panel asks for it.
        /// </summary>
        private void OnPrint(object sender, EventArgs e)
        {
            if (this._graphShowProgramLogbook == null)
            {
                return;
            }
            this._graphShowProgramLogbook.Print();
        }
        #endregion

        #region Events filtering

        /// <summary>
        /// Passes the event panel's device and category choice on to the event view.
        /// </summary>
        private void FilterEvents(object sender, DeviceEventsFilterEventArgs args)
        {
            if (this._graphShowEvent == null)
            {
                return;
            }
            this._graphShowEvent.FilterEvents(args);
        }
        #endregion

        #region Reaction messages
        /// <summary>
        /// Remembers the table selection for comment timestamps and highlights the selected times
        /// and periods on the chart.
        /// </summary>
        private void OnSelectionChanged(object sender, MeasurementSelectionChangedEventArgs args)
        {
            // Selections can still arrive after the chart has been disposed, in which case they
            // are ignored.
            if (this._graphShowChart.IsDisposed)
            {
                return;
            }

            this._lastTableSelection = args;

            this._graphShowChart.Highlight(args.SelectedTimes, args.SelectedPeriods);
        }

        private void OnEventsSelectionChanged(object sender, EventsSelectionChangedEventArgs args)
        {
            if (this._graphShowChart.IsDisposed)
            {
                return;
            }

            this._graphShowChart.Highlight(args.SelectedTimes, args.SelectedPeriods);
        }

        /// <summary>
        /// Any channel change in the chart makes the template worth saving.
        /// </summary>
        private void OnChartChannelSetupChanged(object sender, EventArgs e)
        {
            this._templateIsDirty = true;
        }

        /// <summary>
        /// Passes the chart's bottom-button visibility on to the wizard host. Exclusive access is
        /// dropped before the write and set again only when the buttons are hidden, so it ends up
        /// true exactly when the chart hid them.
        /// </summary>
        private void OnChartButtonsSetupChanged(object sender, ShowChartButtonsChangedEventArgs e)
        {
            WizardHost host = WizardState.WizardHost as WizardHost;
            if (host == null)
            {
                this._logger.Fatal("ShowGraphPage.OnChartButtonsSetupChanged != WizardHost Error.");
                return;
            }

            // visibility must false only if the value is set explicit. after that its must been defined only by page or wizard!
            ((WizardHost)WizardState.WizardHost).HasBottomButtonsExclusiveVisibleStateAccess = false;
            
            ((WizardHost)WizardState.WizardHost).BottomButtonsVisible = e.AreButtonsVisible;

            ((WizardHost)WizardState.WizardHost).HasBottomButtonsExclusiveVisibleStateAccess = !e.AreButtonsVisible;
        }

        /// <summary>
        /// Moves the table and event list to the cursor time, truncated to whole seconds. Example:
        /// 10:15:42.738 → 10:15:42.
        /// </summary>
        private void OnValueCursorChanged(object sender, ValueCursorChangedEventArgs args)
        {
            if (this._graphShowTable.IsDisposed)
            {
                return;
            }

            DateTime time = args.TimeStamp;
            var searchTime = new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second);
            this._graphShowTable.SearchRecord(searchTime, false);
            this._graphShowEvent.SearchEvent(searchTime, false);
        }

        #endregion

        #region OnLeaveFocus()

        /// <summary>
        /// Leaving the page while maximized restores the normal layout through the toolbar button.
        /// </summary>
        private void OnLeaveFocus(object sender, EventArgs e)
        {
            if (this._isMaximized)
            {
                this._maximizeMinimizeToolBarButton.OnButtonClick();
            }
        }

        #endregion
        #region OnSendProgress()

        // don't use ReportProgress cause this is the all progress event with only a string
        private void OnSendProgress(object sender, ProgressEventArgs e)
        {
            this._visuWizardState.SendProgress(e);
        }
        #endregion

        /// <summary>
        /// Shows an error box owned by this page.
        /// </summary>
        private void MessageBoxError(string text, string title)
        {
            DialogResult dialogResult = MessageBox.Show(
                this,
                text,
                title,
                MessageBoxButtons.OK,
                MessageBoxIcon.Error,
                MessageBoxDefaultButton.Button1);
        }

        #region GetFirstDateTime()

        /// <summary>
        /// Returns the first row's time: the row timestamp for instantaneous data, and the period
        /// start for reports. With no rows it returns the current time.
        /// </summary>
        private DateTime GetFirstDateTime(IDataManager2 dataManager)
        {
            if (dataManager.RowCount == 0)
            {
                return DateTime.Now;
            }

            DateTime firstDateTime;
            if (this._visuWizardState.SelectedReportType == AnalysisType.Instantaneous)
            {
                firstDateTime = dataManager.TimestampOfRowIndex(0);
            }
            else
            {
                var period = dataManager.PeriodOfRowIndex(0);
                firstDateTime = period.StartTime;
            }
            
            return firstDateTime;
        }
        #endregion

        #region CreateTemplate()

        /// <summary>
        /// Builds an unnamed template from the current selection, analysis type and chart state,
        /// and fills its print, PDF, font, logo and QA options from the global options.
        /// </summary>
        private IVisualizationTemplate CreateTemplate()
        {
            var result = ConfigurationSelection.CreateVisualizationTemplate(string.Empty, this._visuWizardState.SelectedConfigurations, this._visuWizardState.SelectedReportType, this._graphShowChart.ChartState, this._graphShowChart.ZoomPosition);
            result.CustomFont = this._optionService.CustomFont;
            result.CustomLogo = this._optionService.CustomLogo;
            result.PrintCustomLogo = this._optionService.PrintCustomLogo;
            result.PrintQualityAssuranceFields = this._optionService.PrintQualityAssuranceFields;
            result.PrinterSetting = this._optionService.PrinterSetting;
            result.PdfSetting = this._optionService.PdfExportSettings;
            return result;
        }
        #endregion

        #region GetCancelButton()

        /// <summary>
        /// Returns the first button of type Cancel, or null when there is none.
        /// </summary>
        private static IDefaultButton GetCancelButton(IEnumerable<IDefaultButton> defaultButtons)
        {
            foreach (IDefaultButton defaultButton in defaultButtons)
            {
                if (defaultButton.ButtonType == DefaultButtonType.Cancel)
                {
                    return defaultButton;
                }
            }
            return null;
        }
        #endregion

        #region Events

        #region OnPageStateChanged()

        /// <summary>
        /// Raises PageStateChanged when it has subscribers.
        /// </summary>
        protected virtual void OnPageStateChanged(PageStateChangedEventArgs args)
        {
            if (this.PageStateChanged != null)
            {
                this.PageStateChanged(this, args);
            }
        }
        #endregion

        #region OnExtendedHeaderChanged()

        /// <summary>
        /// Raises ExtendedHeaderChanged when it has subscribers. Refresh calls it after the time
        /// slots change.
        /// </summary>
        protected virtual void OnExtendedHeaderChanged()
        {
            if (this.ExtendedHeaderChanged != null)
            {
                this.ExtendedHeaderChanged(this, EventArgs.Empty);
            }
        }
        #endregion
        #endregion

        #region Dispose()

        /// <summary>
        /// Removes the constructor's subscriptions and disposes every view, including the ones not
        /// shown in the current layout, plus the export job and the splitter panels.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this._graphShowTable.SelectionChanged -= this.OnSelectionChanged;
                this._graphShowChart.ValueCursorChanged -= this.OnValueCursorChanged;
                this._graphShowChart.ChannelSetupChanged -= this.OnChartChannelSetupChanged;
                this._graphShowChart.ChartButtonsSetupChanged -= this.OnChartButtonsSetupChanged;
                this._graphShowChart.OnStartSpecialExport -= this.OnStartSpecialExport;
                this._graphShowEvent.SelectionChanged -= this.OnEventsSelectionChanged;
                this._graphShowEvent.ExportEvent -= this.OnExportEvent;

                // The batch and program-logbook views are only placed in some layouts, so they are
                // disposed here directly.
                this._graphShowBatches.Dispose();
                this._graphShowChart.Dispose();
                this._graphShowEvent.Dispose();
                this._graphShowTable.Dispose();
                this._graphShowProgramLogbook.Dispose();

                if (this._exportJob != null)
                {
                    this._exportJob.Dispose();
                }

                if (this.components != null)
                {
                    this.components.Dispose();
                }

                if (this._eventsSplitterPanel != null)
                {
                    this._eventsSplitterPanel.DeviceEventsFilterHandler -= this.FilterEvents;
                    this._eventsSplitterPanel.Dispose();
                }

                if (this._valuesSplitterPanel != null)
                {
                    this._valuesSplitterPanel.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region --- Automatic ---

        /// <summary>
        /// The automatic-job buttons are enabled only when the automatic service is installed, no
        /// selected device is a logbook and the user has Automatic permission.
        /// </summary>
        private void SetAutomaticEnabled()
        {
            // Checks whether the Windows service named in the branding resources is installed.
            if (!WindowsServiceController.Instance.Exists(EH.Fdm.Common.Branding.Properties.Resources.AutomaticServiceName))
            {
                this._configAutomaticPrintBarButton.Enabled = false;
                this._configAutomaticExcelExportBarButton.Enabled = false;
                this._configAutomaticPdfExportButton.Enabled = false;
                return;
            }

            if (!this.AreTemplateDevicesSupported())
            {
                this._configAutomaticPrintBarButton.Enabled = false;
                this._configAutomaticExcelExportBarButton.Enabled = false;
                this._configAutomaticPdfExportButton.Enabled = false;
                return;
            }

            // automatic can not checked because of gui db load problems -->
            this._isExcelAutomaticDirty = false;
            this._isPrintAutomaticDirty = false;

            // Each of the three buttons follows the same permission.
            this._configAutomaticPrintBarButton.Enabled = this._visuWizardState.AccessControlService.IsAllowed(PermissionType.Automatic);
            this._configAutomaticExcelExportBarButton.Enabled = this._visuWizardState.AccessControlService.IsAllowed(PermissionType.Automatic);
            this._configAutomaticPdfExportButton.Enabled = this._visuWizardState.AccessControlService.IsAllowed(PermissionType.Automatic);
        }

        /// <summary>
        /// Looks up each selected configuration's device in the database and returns false if any
        /// is a logbook device or if a lookup fails.
        /// </summary>
        private bool AreTemplateDevicesSupported()
        {
            try
            {
                foreach (var selectedConfigurations in this._visuWizardState.SelectedConfigurations)
                {
                    var devResult = this._visuWizardState.DatabaseService.StructuralDatabaseLayer.GetDevice(selectedConfigurations.ParentDevice.DatabaseId);
                    if (devResult.Result.DeviceType == DeviceType.Logbook)
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Common.Interfaces.Exceptions.DatabaseException x)
            {
                // A device that cannot be read makes the automatic jobs unavailable and is logged.
                this._logger.Error(x, "ShowGraphPage.AreTemplateDevicesSupported DatabaseException. Device not found!");
                return false;
            }
        }

        /// <summary>
        /// Shows the automatic PDF job dialog. The flag for PDF changes is set only on OK.
        /// Synchronized serializes these dialog and save methods on this page instance.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void ShowAutomaticPdfExport()
        {
            // The cached dialog is reused when present, so earlier unsaved edits survive. Modify
            // and start/stop rights need both the permission and a license for this job type.
            this._pdfJobDialog = this._pdfJobDialog ?? 
                new AutomaticPdfJobDialog(
                    this._visuWizardState.AuditTrailService, 
                    this._visuWizardState.DatabaseService, 
                    this._visualizationTemplate, 
                    this._visuWizardState.OptionService, 
                    this.IsAutomaticModifyAllow && this.IsAccessLicensed(typeof(BusinessEntities.Automatic.AutomaticPdfExportJob)),
                    this.IsAutomaticStartStopAllow && this.IsAccessLicensed(typeof(BusinessEntities.Automatic.AutomaticPdfExportJob)));

            this._pdfJobDialog.Initialize();
            // Unlicensed job types show a notice before the dialog opens.
            this.ShowUnsupportedIfTrue(typeof(BusinessEntities.Automatic.AutomaticPdfExportJob));
            if (DialogResult.OK != this._pdfJobDialog.ShowDialog())
            {
                return;
            }

            this._isPdfAutomaticDirty = this._pdfJobDialog.IsDirty;
        }

        /// <summary>
        /// Stores the PDF job against the working template. On failure the dialog and flag are kept
        /// for another attempt. On success the dialog is released and the flag cleared.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void SaveAutomaticPdfChanges()
        {
            if (!this._isPdfAutomaticDirty)
            {
                return;
            }

            if (this._pdfJobDialog != null && !this._pdfJobDialog.Save(this._visualizationTemplate))
            {
                MessageBox.Show(
                    this,
                    Jalvirio.Fdm.Common.Resources.Automatic.Resources.StrErrorDuringSaving,
                    Jalvirio.Fdm.Common.Resources.Automatic.Resources.StrError,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error,
                    MessageBoxDefaultButton.Button1);
                return;
            }

            if (this._pdfJobDialog != null)
            {
                this._pdfJobDialog.Release();
            }

            this._pdfJobDialog = null;
            this._isPdfAutomaticDirty = false;
        }

        /// <summary>
        /// Print job counterpart of ShowAutomaticPdfExport, with the print service passed to the
        /// dialog.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void ShowAutomaticPrintDialog()
        {
            this._printJobDialog = this._printJobDialog ?? 
                new AutomaticPrintJobDialog(
                    this._visuWizardState.AuditTrailService, 
                    this._visuWizardState.DatabaseService, 
                    this._visualizationTemplate, 
                    this._visuWizardState.OptionService, 
                    this._visuWizardState.PrintService, 
                    null, 
                    this.IsAutomaticModifyAllow && this.IsAccessLicensed(typeof(BusinessEntities.Automatic.AutomaticPrintJob)),
                    this.IsAutomaticStartStopAllow && this.IsAccessLicensed(typeof(BusinessEntities.Automatic.AutomaticPrintJob)));
           
            this._printJobDialog.Initialize();
            this.ShowUnsupportedIfTrue(typeof(BusinessEntities.Automatic.AutomaticPrintJob));
            if (DialogResult.OK != this._printJobDialog.ShowDialog())
            {
                return;
            }

            this._isPrintAutomaticDirty = this._printJobDialog.IsDirty;
        }

        /// <summary>
        /// Print job counterpart of SaveAutomaticPdfChanges.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void SavePrintAutomaticChanges()
        {
            if (!this._isPrintAutomaticDirty)
            {
                return;
            }
            
            if (this._printJobDialog != null && !this._printJobDialog.Save(this._visualizationTemplate))
            {
                MessageBox.Show(
                    this,
                    Jalvirio.Fdm.Common.Resources.Automatic.Resources.StrErrorDuringSaving,
                    Jalvirio.Fdm.Common.Resources.Automatic.Resources.StrError,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error,
                    MessageBoxDefaultButton.Button1);
                return;
            }

            if (this._printJobDialog != null)
            {
                this._printJobDialog.Release();
            }

            this._printJobDialog = null;
            this._isPrintAutomaticDirty = false;
        }

        /// <summary>
        /// Excel job counterpart of the other job dialogs. This dialog also receives the page and
        /// the access control service and is shown with the page as owner.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void ShowAutomaticExcelExportDialog()
        {
            this._excelJobDialog = this._excelJobDialog ?? 
                new AutomaticExcelExportJobDialog(
                    this, 
                    this._visuWizardState.AuditTrailService, 
                    this._visuWizardState.DatabaseService, 
                    this._visualizationTemplate, 
                    this._visuWizardState.OptionService, 
                    this.WizardState.AccessControlService, 
                    this.IsAutomaticModifyAllow && this.IsAccessLicensed(typeof(BusinessEntities.Automatic.AutomaticExcelExportJob)),
                    this.IsAutomaticStartStopAllow && this.IsAccessLicensed(typeof(BusinessEntities.Automatic.AutomaticExcelExportJob)));
            
            this._excelJobDialog.Initialize();
            this.ShowUnsupportedIfTrue(typeof(BusinessEntities.Automatic.AutomaticExcelExportJob));
            if (DialogResult.OK != this._excelJobDialog.ShowDialog(this))
            {
                return;
            }

            this._isExcelAutomaticDirty = this._excelJobDialog.IsDirty;
        }

        /// <summary>
        /// Excel job counterpart of SaveAutomaticPdfChanges.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void SaveExcelAutomaticChanges()
        {
            if (!this._isExcelAutomaticDirty)
            {
                return;
            }

            if (this._excelJobDialog != null && !this._excelJobDialog.Save(this._visualizationTemplate))
            {
                MessageBox.Show(
                    this,
                    Jalvirio.Fdm.Common.Resources.Automatic.Resources.StrErrorDuringSaving,
                    Jalvirio.Fdm.Common.Resources.Automatic.Resources.StrError,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error,
                    MessageBoxDefaultButton.Button1);
                return;
            }

            if (this._excelJobDialog != null)
            {
                this._excelJobDialog.Release();
            }

            this._excelJobDialog = null;
            this._isExcelAutomaticDirty = false;
        }

        /// <summary>
        /// Stores all pending job changes, but only when the working template is already stored (id
        /// above zero). Otherwise the user is told to save a template first. Example: a newly built
        /// template with id 0 → message.
        /// </summary>
        private void SaveAutomaticChanges()
        {
            if (!this.ExistsAutomaticChanges)
            {
                return;
            }

            // Excel, print and PDF jobs are saved in that order. A failure in one does not stop
            // the others.
            if (this._visualizationTemplate != null && ((IVisualizationTemplate)this._visualizationTemplate).Id > 0)
            {
                this.SaveExcelAutomaticChanges();
                this.SavePrintAutomaticChanges();
                this.SaveAutomaticPdfChanges();
            }
            else
            {
                MessageBox.Show(
                    this,
                    Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_AutomaticCantSavedWithoutTemplate,
                    Jalvirio.Fdm.Common.Resources.Automatic.Resources.StrError,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error,
                    MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// True when any of the three job dialogs was confirmed with changes that are not yet
        /// saved.
        /// </summary>
        private bool ExistsAutomaticChanges
        {
            get
            {
                return
                    this._isExcelAutomaticDirty ||
                    this._isPrintAutomaticDirty ||
                    this._isPdfAutomaticDirty;
            }
        }

        private bool IsAutomaticModifyAllow
        {
            get
            {
                return this._accessControlService.IsAllowed(PermissionType.Automatic);
            }
        }

        private bool IsAutomaticStartStopAllow
        {
            get
            {
                return this._accessControlService.IsAllowed(PermissionType.AutomaticStartStopActions);
            }
        }

        /// <summary>
        /// Checks the license for a job type with no specific device type.
        /// </summary>
        private bool IsAccessLicensed(Type jobType)
        {
            var currentLicense = this._accessControlService.Licensing.CurrentLicense;
            return AutomaticEntityHelper.Instance.IsAccessLicensed(jobType, DeviceType.Unknown, currentLicense);
        }

        private void ShowUnsupportedIfTrue(Type jobType)
        {
            if (!this.IsAccessLicensed(jobType))
            {
                AutomaticEntityHelper.Instance.ShowNotLicensedDialog(this);
            }
        }
        private void AutomaticPrintBarButtonClicked(object sender, EventArgs e)
        {
            this.ShowAutomaticPrintDialog();
        }

        private void AutomaticExcelExportBarButtonClicked(object sender, EventArgs e)
        {
            this.ShowAutomaticExcelExportDialog();
        }

        private void AutomaticPdfExportButtonButtonClicked(object sender, EventArgs e)
        {
            this.ShowAutomaticPdfExport();
        }

        /// <summary>
        /// Exports just the range the user picked in the chart's context menu, using a freshly
        /// built template.
        /// </summary>
        private void OnStartSpecialExport(object sender, ChartContextMenuExportEventArgs e)
        {
            var archivService = this._visuWizardState.ArchivService;
            if (archivService == null)
            {
                this._logger.Fatal("OnStartSpecialExport archiv service not available");
                return;
            }

            // The context-menu minimum and maximum become the single export period.
            List<IPeriod> timespans = new List<IPeriod>
                {
                    new Period(e.Minimum, e.Maximum)
                };

            this._exportJob = new Export(this, archivService, this._visuWizardState);

            IVisualizationTemplate template = this.CreateTemplate();
            this._exportJob.StartExport(template, timespans);
        }

        #endregion

        #region InitializeComponent()

        /// <summary>
        /// Basic control setup. Scrollbars appear below 600×600, and Leave is routed to
        /// OnLeaveFocus.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new Size(600, 600);
            this.Name = "ShowGraphPage";
            this.Size = new Size(600, 600);
            this.Leave += new EventHandler(this.OnLeaveFocus);
            this.ResumeLayout(false);
        }
        #endregion

        #endregion

        /// <summary>
        /// Result of the save paths. IsCloseAllowed stops closing only on CanceledByUser.
        /// </summary>
        private enum TemplateSaveState
        {
            TemplateSaved,
            CanceledByUser,
            Error
        }
    }
}
