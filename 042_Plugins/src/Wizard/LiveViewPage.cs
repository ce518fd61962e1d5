/*
 * Shows live channel data as a line chart, bar graph or digital gauge inside a wizard page, and
 * wires the toolbar, the live data client and template saving around that view. Activate takes the
 * template from the wizard state or creates one, trims the selected channels to a limit for each
 * view type, builds the view through LiveGraphGenerator, pushes the update rate to the devices,
 * then subscribes to data and connection events before starting the channel subscription.
 * Deactivate and Dispose undo those subscriptions. Data updates are routed by view type, and line
 * chart drawing is posted to the UI thread with BeginInvoke. Connection errors appear as red
 * labels above the view. m_templateIsDirty records unsaved changes and drives the save prompt in
 * IsCloseAllowed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Dundas.Charting.WinControl;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.FileDialog;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization;
using Jalvirio.Fdm.LiveDataInterfaces;
using Jalvirio.Fdm.Plugin.Visualization.Wizard.ChannelSetUp;
using Jalvirio.Fdm.Plugin.Visualization.Wizard.ChartLegend;
using Jalvirio.Shared.Logging;
using AuditTrail = Jalvirio.Fdm.Common.Resources.AuditTrail.Resources;
using ChartColors = Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization.ChartColors;
using DataManagement = Jalvirio.Fdm.Common.Resources.DataManagement.Resources;
using PrintServiceResources = Jalvirio.Fdm.Common.Resources.PrintService.Resources;
using Resources = Jalvirio.Fdm.Common.Resources.Visualization.Resources;
using TemplateServiceResources = Jalvirio.Fdm.Common.Resources.TemplateService.Resources;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
    /// <summary>
    /// Controller for live acquired visualizations
    /// </summary>
    public class LiveViewPage : UserControl, IWizardPage, IWizardPageExtendedInfo
    {
        #region Constants

        /// <summary>
        /// The maximum number of error messages to be displayed
        /// </summary>
        private const int MAX_DIFFERENT_ERROR_MESSAGES = 10;

        #endregion

        #region Fields

        /// <summary>
        /// The print service
        /// </summary>
        private readonly IPrintService _printService;

        /// <summary>
        /// Relative image paths set on the first cell of a legend item by SelectLegendItem, one for
        /// a checked series and one for an unchecked series.
        /// </summary>
        private readonly string m_imageChecked = @"Resources\chk_checked.png";
        private readonly string m_imageUnchecked = @"Resources\chk_unchecked.png";

        /// <summary>
        /// The logger
        /// </summary>
        private readonly EventLogger _logger = EventLogger.Instance;

        /// <summary>
        /// Shared wizard state that supplies the services, the selected channels and devices, and
        /// the view type. The save methods write VisualizationTemplate and TemplateNotSavedYet back
        /// to it.
        /// </summary>
        private readonly VisuWizardState m_visuWizardState;
        private readonly IAuditTrailService m_auditTrailService;
        /// <summary>
        /// Collects every button wired in InitializeToolBarItems so that DisableButtons can disable
        /// all of them in one loop.
        /// </summary>
        private readonly Collection<IToolBarButtonInfo> m_toolBarItems = new Collection<IToolBarButtonInfo>();
        private ToolBarButtonInfo m_saveToolBarButton;
        private ToolBarButtonInfo m_saveasToolBarButton;
        private ToolBarButtonInfo m_exportToolBarButton;
        private ToolBarButtonInfo m_printToolBarButton;
        private ToolBarButtonInfo m_printPreviewToolBarButton;
        private ToolBarButtonInfo m_pdfExportToolBarButton;
        private ToolBarButtonInfo m_configurationToolBarButton;
        private ToolBarButtonInfo m_clearToolBarButton;
        private ToolBarButtonInfo m_valueCursorToolBarButton;
        private ToolBarButtonInfo m_addCommentToolBarButton;
        private ToolBarButtonInfo m_maximizeMinimizeToolBarButton;
        /// <summary>
        /// True while the maximize button has hidden the task pane and status bar. Deactivate
        /// checks it so it can restore the window before the page is left.
        /// </summary>
        private bool m_isMaximized;
        /// <summary>
        /// Task pane visibility captured just before maximizing, so that minimizing returns the
        /// pane to that state instead of always showing it.
        /// </summary>
        private bool m_taskbarVisibleStatus;
        /// <summary>
        /// Set by CreateTemplate, a confirmed configuration dialog, a PDF export and a confirmed
        /// channel setup. Cleared by a successful save and by Deactivate. IsCloseAllowed reads it
        /// to decide whether to ask the user about saving.
        /// </summary>
        private bool m_templateIsDirty;

        private readonly IWindowManager m_windowManager;

        /// <summary>
        /// Errors currently shown, kept in step with the labels in _errorTextLayoutPanel.
        /// AddErrorMessage uses it to allow only one entry per device id and at most
        /// MAX_DIFFERENT_ERROR_MESSAGES entries.
        /// </summary>
        private readonly List<ErrorInformation> _shownErrorMessages = new List<ErrorInformation>();

        /// <summary>
        /// Template that drives the current view. It is assigned in Activate, so the members that
        /// read it, such as ExtendedTitle, depend on Activate having run first.
        /// </summary>
        private ILiveViewTemplate m_liveViewTemplate;

        /// <summary>
        /// The chart.
        /// </summary>
        private LiveGraphGenerator m_Graph;

        /// <summary>
        /// Legend docked beside the line chart. It is created only in ShowLiveChart, so the code
        /// that uses it runs only for the line chart view type.
        /// </summary>
        private ChartLegendGroup m_legendGroup;

        /// <summary>
        /// True between Activate and Deactivate. Dispose uses it to write the VisualizationEnded
        /// audit event only when Deactivate has not already written it.
        /// </summary>
        private bool _isActivated;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The designer layout is a one-column table: the error label flow panel sits in an
        /// auto-sized top row and the view panel fills the remaining height.
        /// </summary>
        private TableLayoutPanel _mainTableLayoutPanel;
        private FlowLayoutPanel _errorTextLayoutPanel;
        private Panel _mainPanel;

        #endregion

        #region Constructor

        /// <summary>
        /// Controller for live acquired visualizations
        /// </summary>
        public LiveViewPage(VisuWizardState visuWizardState, IToolBarItemCollection toolbar)
        {
            // Services are taken once from the wizard state and reused for the whole life of the
            // page.
            m_visuWizardState = visuWizardState;
            m_windowManager = visuWizardState.WindowManager;
            m_auditTrailService = m_visuWizardState.AuditTrailService;
            _printService = visuWizardState.PrintService;
            ToolBarItems = toolbar;

            // The designer controls must exist before Activate clears and fills _mainPanel and
            // _errorTextLayoutPanel.
            InitializeComponent();

            // One graph generator is created for the page and reused on each activation. Activate
            // adds its Chart or LayoutPanel to _mainPanel, depending on the view type.
            m_Graph = new LiveGraphGenerator
            {
                TopologyService = m_visuWizardState.TopologyService,
            };
        }

        #endregion Constructor

        #region IWizardPageExtendedInfo

#pragma warning disable 67
        public event EventHandler<EventArgs> ExtendedHeaderChanged
        {
            add { }
            remove { }
        }
#pragma warning restore 67

        /// <summary>
        /// This page never asks the host for a horizontal scrollbar.
        /// </summary>
        public bool ShowHorizontalScrollbar
        {
            get { return false; }
        }

        public string ExtendedTitle
        {
            get
            {
                var result = string.Empty;

                // Chooses the localized title from the template's own view type. Any type not
                // listed here leaves the title as an empty string.
                switch (m_liveViewTemplate.LiveViewType)
                {
                    case LiveViewType.LineChart:
                        result = Resources.Str_LiveViewTitle_Curves;
                        break;
                    case LiveViewType.Bargraph:
                        result = Resources.Str_LiveViewTitle_Bargraph;
                        break;
                    case LiveViewType.DigitalGauge:
                        result = Resources.Str_LiveViewTitle_Digital;
                        break;
                }
                return result;
            }
        }

        public string ExtendedText
        {
            get
            {
                // The dictionary is keyed by device Uuid, so each device is named once however
                // many of its channels are selected. For example, three channels from two devices
                // produce two names joined with ", ".
                var devices = new Dictionary<string, string>();

                foreach (var channel in m_visuWizardState.SelectedLiveChannels)
                {
                    var device = channel.LiveChannel.Device;
                    if (!devices.ContainsKey(device.Uuid))
                    {
                        var deviceName = m_visuWizardState.TopologyService.GetDeviceName(device);
                        devices.Add(device.Uuid, deviceName);
                    }
                }

                // The joined device names fill the placeholder of the localized extended header
                // format.
                return string.Format(CultureInfo.InvariantCulture, Resources.Str_LiveViewExtendedHeader,
                    string.Join(", ", new List<string>(devices.Values).ToArray()));
            }
        }

        #endregion

        #region IWizardPage

        public void Activate(ICollection<IDefaultButton> defaultButtons, bool forward)
        {
            // Marks the page as active so Dispose knows an end-of-visualization audit event is
            // still due.
            _isActivated = true;

            // Writes the start audit event first, then looks up and wires the toolbar buttons,
            // because later steps and the event handlers use those button fields.
            m_auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.VisualizationStarted);
            InitializeToolBarItems();

            // Reuses the wizard's template when it is a live view template. Otherwise
            // CreateTemplate builds one from the current selection and option defaults.
            m_liveViewTemplate = (m_visuWizardState.VisualizationTemplate as ILiveViewTemplate) ?? CreateTemplate();

            // This overwrites the dirty flag that CreateTemplate may have set. A page therefore
            // starts dirty only when the wizard reports that the template has not been saved yet.
            m_templateIsDirty = m_visuWizardState.TemplateNotSavedYet;

            // Removes the previous view and its error labels and their records, so reactivating
            // the page starts from an empty panel.
            _mainPanel.Controls.Clear();
            _errorTextLayoutPanel.Controls.Clear();
            _shownErrorMessages.Clear();

            // Trimming removes entries from the end of the list returned by SelectedLiveChannels,
            // so the channels that were selected first are kept.
            IList<ILiveChannelSelection> liveChannels = m_visuWizardState.SelectedLiveChannels;
            // Line charts keep at most 40 channels. For example, with 45 selected channels the
            // loop runs i from 44 down to 40, removes five entries and leaves indices 0 to 39.
            if (m_visuWizardState.LiveViewType == LiveViewType.LineChart && m_visuWizardState.SelectedLiveChannels.Count > 40)
            {
                ShowMessagBox(string.Format(Resources.Str_LiveViewMaxChannels, 40, CultureInfo.InvariantCulture),
                    Resources.Str_ChannelSetting, MessageBoxIcon.Information);
                for (var i = liveChannels.Count - 1; i > 39; i--)
                {
                    liveChannels.RemoveAt(i);
                }
            }
            else if (m_visuWizardState.LiveViewType == LiveViewType.Bargraph ||
                     m_visuWizardState.LiveViewType == LiveViewType.DigitalGauge)
            {
                // Bar graphs and digital gauges keep at most 100 channels. For example, 120
                // selected channels lose indices 119 down to 100, which is 20 entries.
                if (m_visuWizardState.SelectedLiveChannels.Count > 100)
                {
                    ShowMessagBox(string.Format(Resources.Str_LiveViewMaxChannels, 100, CultureInfo.InvariantCulture),
                        Resources.Str_ChannelSetting, MessageBoxIcon.Information);
                    for (var i = liveChannels.Count - 1; i > 99; i--)
                    {
                        liveChannels.RemoveAt(i);
                    }
                }
            }

            // Builds the view that matches the wizard's view type. Each Show method adds its
            // control to _mainPanel before drawing into it.
            switch (m_visuWizardState.LiveViewType)
            {
                case LiveViewType.DigitalGauge:
                    ShowDigitalGauge();
                    break;
                case LiveViewType.LineChart:
                    ShowLiveChart();
                    break;
                case LiveViewType.Bargraph:
                    ShowBarGraph();
                    break;
            }

            // Pushes the configured update rate to each selected device after the view is built
            // and before the subscription starts.
            ApplyDeviceUpdateRateToDevices();

            // Handlers are attached before the subscription begins, so data and connection changes
            // that arrive right after it starts reach this page.
            m_visuWizardState.LiveDataClient.OnLiveDeviceDataUpdateEvent += OnLiveDataUpdateEvent;
            m_visuWizardState.LiveDataClient.OnLiveDeviceConnectionChangedEvent += LiveDataClientOnLiveDeviceConnectionChangedEvent;
            m_visuWizardState.LiveDataClient.OnLiveServerConnectionChangedEvent += LiveDataClientOnLiveServerConnectionChangedEvent;

            m_visuWizardState.BeginSubscribeToLiveChannels();
        }

        public void Deactivate()
        {
            // Detaches the same three handlers that Activate attached, so a deactivated page no
            // longer draws data or shows errors.
            _isActivated = false;
            m_visuWizardState.LiveDataClient.OnLiveDeviceDataUpdateEvent -= OnLiveDataUpdateEvent;
            m_visuWizardState.LiveDataClient.OnLiveDeviceConnectionChangedEvent -= LiveDataClientOnLiveDeviceConnectionChangedEvent;
            m_visuWizardState.LiveDataClient.OnLiveServerConnectionChangedEvent -= LiveDataClientOnLiveServerConnectionChangedEvent;

            // Ends the channel subscription that Activate started.
            m_visuWizardState.BeginUnSubscribeFromLiveChannels();

            m_auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.VisualizationEnded);

            // Triggers the maximize button's own click so that its handler restores the task pane
            // and status bar and resets m_isMaximized.
            if (m_isMaximized)
            {
                m_maximizeMinimizeToolBarButton.OnButtonClick();
            }

            // Any unsaved changes are dropped without a prompt at this point. DisableButtons then
            // detaches the toolbar handlers, so a later Activate wires them again from a clean
            // state.
            m_templateIsDirty = false;
            DisableButtons();
        }

        public IToolBarItemCollection ToolBarItems { get; set; }
        public string HeaderString { get { return Resources.str_LiveViewStep4; } }

        public UserControl Page { get { return this; } }
        public bool IsValid { get { return true; } }
        public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

        /// <summary>
        /// A forced close or a clean template closes at once. Otherwise Cancel returns false, Yes
        /// saves and returns false only when the user cancels the save dialog, and No closes
        /// without saving. A save that ends in Error still allows the close.
        /// </summary>
        public bool IsCloseAllowed(bool isForced)
        {
            if (m_templateIsDirty && !isForced)
            {
                var result = MessageBox.Show(this, Resources.Str_SaveTemplateMBox,
                    Resources.Str_SaveTemplateMBoxTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                if (result == DialogResult.Cancel)
                {
                    return false;
                }
                if (result == DialogResult.Yes)
                {
                    var saveState = SaveTemplate();
                    if (saveState == TemplateSaveState.CanceledByUser)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the ButtonClick event of the m_maximizeMinimizeToolBarButton control.
        /// </summary>
        private void OnMaximizeMinimizeToolBarButtonButtonClick(object sender, EventArgs e)
        {
            // Toggles between the two window states. MaximizeVisualization changes the button and
            // window first, then the flag is updated.
            if (m_isMaximized)
            {
                MaximizeVisualization(false);
                m_isMaximized = false;
            }
            else
            {
                MaximizeVisualization(true);
                m_isMaximized = true;
            }
        }

        /// <summary>
        /// Handles the ButtonClick event of the m_addCommentToolBarButton control.
        /// </summary>
        private void OnAddCommentToolBarButtonClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handles the ButtonClick event of the m_valueCursorToolBarButton control.
        /// </summary>
        private void OnValueCursorToolBarButtonClick(object sender, EventArgs e)
        {
            // Hands the value cursor button click to the graph generator.
            m_Graph.EnableValueCursor();
        }

        /// <summary>
        /// Handles the ButtonClick event of the m_configurationToolBarButton control.
        /// </summary>
        private void OnConfigurationToolBarButtonClick(object sender, EventArgs e)
        {
            DialogResult result;
            // The setup dialog edits the template's chart setup and the graph's channel setup
            // states directly. The dialog is disposed before its result is acted on.
            using (var setUp = new SetUpHost(m_liveViewTemplate.ChartSetUp, m_visuWizardState, m_Graph.ChannelSetUpStates, m_visuWizardState.LiveViewType))
            {
                setUp.ShowInTaskbar = false;
                result = setUp.ShowDialog(this);
            }

            // Only an OK result applies the settings to the view and marks the template as
            // changed. Any other result leaves the view as it was.
            if (result == DialogResult.OK)
            {
                ApplyConfigurationSettings();
                m_templateIsDirty = true;
            }

        }

        /// <summary>
        /// Handles the ButtonClick event of the m_clearToolBarButton control.
        /// </summary>
        private void OnClearToolBarButtonClick(object sender, EventArgs e)
        {
            // Clears the plotted line chart data through the graph generator.
            m_Graph.ResetChart();
        }

        /// <summary>
        /// Handles the ButtonClick event of the m_pdfExportToolBarButton control.
        /// </summary>
        private void OnPdfExportToolBarButtonClick(object sender, EventArgs e)
        {
            // The PDF dialog carries the option service and the template, so it can show and
            // return the PDF settings the export will use.
            using (var saveDialog = new PdfLiveChartDialog(m_visuWizardState.OptionService, m_liveViewTemplate)
            {
                FileDlgAddExtension = true,
                FileDlgCheckFileExists = false,
                FileDlgFilter = AuditTrail.Str_PdfFileFilter,
                FileDlgCaption = AuditTrail.Str_ExportPdf,
            })
            {
                var fileName = string.Empty;
                // A missing or empty template name leaves fileName empty, so the dialog gets no
                // suggested name.
                if (!string.IsNullOrEmpty(m_liveViewTemplate.Name))
                {
                    fileName = m_liveViewTemplate.Name;
                }
                // Each invalid file name character splits the name and the pieces are joined with
                // "_". For example, "Run 1/2" becomes "Run 1_2" on a platform where "/" is
                // invalid.
                fileName = string.Join("_", fileName.Split(System.IO.Path.GetInvalidFileNameChars()));
                if (!string.IsNullOrEmpty(fileName))
                {
                    saveDialog.FileDlgFileName = fileName;
                }
                var result = saveDialog.ShowDialog(this);
                if (result == DialogResult.OK)
                {
                    // Reads the chosen path from the wrapped system dialog. The dialog's current
                    // settings are then saved for next time.
                    var fullFileName = saveDialog.MicrosoftDialog.FileName;
                    saveDialog.SaveCurrentSettings();

                    // The chosen PDF settings become part of the template, which is marked dirty.
                    // SetVisibleChannels records the graph's visible channels on the template
                    // before it is cloned.
                    m_templateIsDirty = true;
                    m_liveViewTemplate.PdfSetting = saveDialog.PdfSettings;
                    m_Graph.SetVisibleChannels(m_liveViewTemplate);

                    // Default output parameters are created on the UI thread and captured by the
                    // worker thread.
                    var outputParameters = new OutputSettings();

                    // close thread as over a copy of template
                    ILiveViewTemplate liveTemplate = (ILiveViewTemplate)m_liveViewTemplate.Clone();
                    // The worker subscribes the progress and failure handlers only for the length
                    // of its own export. The finally block detaches them even when PrintToPdf
                    // throws.
                    new Thread(delegate()
                    {
                        _printService.Progress += OnSendProgress;
                        _printService.ActionFailed += OnActionFailed;
                        try
                        {
                            _printService.PrintToPdf(liveTemplate, fullFileName, outputParameters);
                        }
                        finally
                        {
                            _printService.Progress -= OnSendProgress;
                            _printService.ActionFailed -= OnActionFailed;
                        }
                    })
                    {
                        // The worker copies the UI thread's cultures, so text and number
                        // formatting in the PDF match the user interface.
                        Name = "Pdf Export Worker Thread",
                        CurrentCulture = Thread.CurrentThread.CurrentCulture,
                        CurrentUICulture = Thread.CurrentThread.CurrentUICulture
                    }.Start();
                }
            }
        }

        /// <summary>
        /// Handles the ButtonClick event of the m_printPreviewToolBarButton control.
        /// </summary>
        private void OnPrintPreviewToolBarButtonClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handles the ButtonClick event of the m_printToolBarButton control.
        /// </summary>
        private void OnPrintToolBarButtonClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handles the ButtonClick event of the m_exportToolBarButton control.
        /// </summary>
        private void OnExportToolBarButtonClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handles the ButtonClick event of the m_saveAsToolBarButton control.
        /// </summary>
        private void OnSaveAsToolBarButtonClick(object sender, EventArgs e)
        {
            // The Save As toolbar button always asks for a name and location.
            SaveTemplateUnderNewName();
        }

        /// <summary>
        /// Handles the ButtonClick event of the m_saveToolBarButton control.
        /// </summary>
        private void OnSaveToolBarButtonClick(object sender, EventArgs e)
        {
            // Save either updates the existing template or falls back to Save As.
            SaveTemplate();
        }
        
        #endregion Event Handlers

        #region Save template

        /// <summary>
        /// Saves the template under a name chosen by the user.
        /// </summary>
        private TemplateSaveState SaveTemplateUnderNewName()
        {
            // Checks the license before showing the dialog. When more configurations are selected
            // than the license allows per template, the method returns Error and nothing is saved.
            var configurationCount = m_visuWizardState.SelectedConfigurations.Count;
            var currentLicense = m_visuWizardState.AccessControlService.Licensing.CurrentLicense;
            if (configurationCount > TemplateLicenseInfo.MaxAllowedDevicesPerTemplate(currentLicense))
            {
                MessageBox.Show(this, TemplateServiceResources.Str_TemplateSavingNotPossibleMultipleDevicesMbox,
                    TemplateServiceResources.Str_TemplateSavingNotPossibleMultipleDevicesMboxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return TemplateSaveState.Error;
            }

            // Makes sure there is a template to name and store, creating one from the current
            // selection if needed.
            if (m_liveViewTemplate == null)
            {
                m_liveViewTemplate = CreateTemplate();
            }

            using (var saveDialog = new SaveTemplateDialog(m_visuWizardState.DatabaseService, m_visuWizardState.TemplateService, m_visuWizardState.AccessControlService))
            {
                saveDialog.StartPosition = FormStartPosition.CenterParent;
                var result = saveDialog.ShowDialog(this);
                // On OK the chosen name is written to the template before the permission check, so
                // the template keeps the name even if saving is then refused.
                if (result == DialogResult.OK)
                {
                    var templateName = saveDialog.TemplateName;
                    var parentNode = saveDialog.SelectedTemplateNode;
                    m_liveViewTemplate.Name = saveDialog.TemplateName;

                    // The save permission is requested only after the user has picked a name. A
                    // refusal shows a message and returns Error.
                    if (!m_visuWizardState.AccessControlService.RequestFdaPermission(PermissionType.SaveTemplate))
                    {
                        MessageBox.Show(this, DataManagement.Str_ErrorTemplateNotSavedMbox,
                            DataManagement.Str_ErrorTemplateNotSavedMboxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return TemplateSaveState.Error;
                    }

                    // A null node means the service did not store the template. On success this
                    // template becomes the wizard's template and both unsaved flags are cleared.
                    var templateNode = m_visuWizardState.TemplateService.CreateTemplateNode(parentNode, templateName, m_liveViewTemplate);
                    if (templateNode != null)
                    {
                        m_visuWizardState.VisualizationTemplate = m_liveViewTemplate;
                        m_visuWizardState.TemplateNotSavedYet = false;
                        m_templateIsDirty = false;
                        return TemplateSaveState.TemplateSaved;
                    }

                    ShowMessagBox(Resources.Str_ErrorSavingTemplateMbox, Resources.Str_ErrorSavingTemplateMboxTitle, MessageBoxIcon.Error);
                    return TemplateSaveState.Error;
                }
            }

            // Any dialog result other than OK ends here as CanceledByUser, which IsCloseAllowed
            // treats as a reason to keep the page open.
            return TemplateSaveState.CanceledByUser;
        }

        /// <summary>
        /// Saves the template.
        /// </summary>
        private TemplateSaveState SaveTemplate()
        {
            // An Id above zero means the template was stored before. If that stored copy has since
            // been removed, the save falls back to Save As. Ids of zero or less skip the existence
            // check.
            var templateNoLongerExists = m_liveViewTemplate.Id > 0 && !m_visuWizardState.TemplateService.ExistsTemplate(m_liveViewTemplate.Id);
            if (m_visuWizardState.TemplateNotSavedYet || templateNoLongerExists)
            {
                return SaveTemplateUnderNewName();
            }

            // A clean template that already exists needs no write and is reported as saved.
            if (m_templateIsDirty)
            {
                if (!m_visuWizardState.AccessControlService.RequestFdaPermission(PermissionType.SaveTemplate))
                {
                    MessageBox.Show(this, DataManagement.Str_ErrorTemplateNotSavedMbox,
                        DataManagement.Str_ErrorTemplateNotSavedMboxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return TemplateSaveState.Error;
                }

                // Updates the stored template in place. A false result shows an error and returns
                // Error, and the dirty flag stays set.
                var updated = m_visuWizardState.TemplateService.UpdateVisualizationTemplate(m_liveViewTemplate);
                if (updated)
                {
                    m_visuWizardState.TemplateNotSavedYet = false;
                    m_templateIsDirty = false;
                    return TemplateSaveState.TemplateSaved;
                }

                ShowMessagBox(Resources.Str_ErrorSavingTemplateMbox, Resources.Str_ErrorSavingTemplateMboxTitle, MessageBoxIcon.Error);
                return TemplateSaveState.Error;
            }

            return TemplateSaveState.TemplateSaved;
        }

        /// <summary>
        /// Sets the UI culture on the calling thread so that the translated error text uses the
        /// configured language. A restored connection clears server errors, restart and reconnect
        /// notices are ignored, and every other key adds a server error.
        /// </summary>
        private void LiveDataClientOnLiveServerConnectionChangedEvent(object sender, LiveConnectEventArgs args)
        {
            Thread.CurrentThread.CurrentUICulture = m_visuWizardState.OptionService.Culture;
            switch (args.Data.InfoKey)
            {
                case ConnectInfoKeys.Connected:
                    {
                        if (args.Data.IsConnected)
                        {
                            // A null device id matches only errors built with the one-argument
                            // constructor, which are the server errors.
                            RemoveErrorMessage(null);                            
                        }

                        break;
                    }
                case ConnectInfoKeys.ServerRestart:
                case ConnectInfoKeys.Reconnecting:
                    break;
                default:
                    {
                        var errorText = VisualizationTranslationHelper.GetServerErrorText(args.Data.InfoKey);
                        var errorInformation = new ErrorInformation(errorText);
                        AddErrorMessage(errorInformation);
                        break;
                    }
            }
        }

        /// <summary>
        /// Works like the server handler but tags each error with the reporting device id, so a
        /// reconnect of one device clears only that device's error.
        /// </summary>
        private void LiveDataClientOnLiveDeviceConnectionChangedEvent(object sender, LiveDeviceConnectionEventArgs args)
        {
            Thread.CurrentThread.CurrentUICulture = m_visuWizardState.OptionService.Culture;
            switch (args.Data.InfoKey)
            {
                case ConnectInfoKeys.Connected:
                    {
                        if (args.Data.IsConnected)
                        {
                            RemoveErrorMessage(args.Data.DeviceId);
                        }

                        break;
                    }
                case ConnectInfoKeys.ServerRestart:
                case ConnectInfoKeys.Reconnecting:
                    break;
                default:
                    {
                        IDevice device = null;
                        IPlantNode plantNodeDevice = null;
                        // Finds the selected plant node whose id matches the reporting device. If
                        // several nodes match, the last one wins.
                        foreach (var plantNode in m_visuWizardState.SelectedDevices)
                        {
                            if (plantNode.DeviceOrConfigurationId == args.Data.DeviceId)
                            {
                                plantNodeDevice = plantNode;
                                device = m_visuWizardState.TopologyService.GetDevice(plantNode);
                            }
                        }

                        var errorText = VisualizationTranslationHelper.GetDeviceErrorText(args.Data.InfoKey);
                        // When the device is known, the text becomes "{node name} ({serial label}
                        // {serial number}): {error}". Otherwise only the translated error text is
                        // shown.
                        if (device != null)
                        {
                            errorText = string.Format(CultureInfo.InvariantCulture, "{0} ({1} {2}): {3}", plantNodeDevice.Name, PrintServiceResources.Str_SerialNumber, device.SerialNumber, errorText);
                        }
                        var errorInformation = new ErrorInformation(errorText, args.Data.DeviceId);
                        AddErrorMessage(errorInformation);
                        break;
                    }
            }
        }

        /// <summary>
        /// Invoke marshals the call to the UI thread and waits for it to finish. Labels are
        /// collected first and removed afterwards, so the Controls collection is not changed while
        /// it is being enumerated.
        /// </summary>
        private void RemoveErrorMessage(long? deviceId)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(delegate() { RemoveErrorMessage(deviceId); }));
                return;
            }

            // find and remove error message
            var controlsToRemove = new List<Label>();
            foreach (var control in _errorTextLayoutPanel.Controls)
            {
                var errorLabel = control as Label;
                if (errorLabel != null)
                {
                    var errorInformation = (ErrorInformation)errorLabel.Tag;
                    // Equals on long? values treats two nulls as equal and otherwise compares the
                    // numbers, so null removes server errors and a value removes that device's
                    // errors.
                    if (Equals(errorInformation.DeviceId, deviceId))
                    {
                        controlsToRemove.Add(errorLabel);
                    }
                }
            }
            foreach (var controlToRemove in controlsToRemove)
            {
                _errorTextLayoutPanel.Controls.Remove(controlToRemove);
            }
            // Decrementing i after RemoveAt keeps the index on the element that moved into the
            // freed slot, so adjacent matches are not skipped.
            for (var i = 0; i < _shownErrorMessages.Count; i++)
            {
                if (Equals(_shownErrorMessages[i].DeviceId, deviceId))
                {
                    _shownErrorMessages.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread through Invoke. Only the first error for each device id is kept,
        /// and a second server error is dropped as well until RemoveErrorMessage clears the earlier
        /// one.
        /// </summary>
        private void AddErrorMessage(ErrorInformation errorInformation)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(delegate() { AddErrorMessage(errorInformation); }));
                return;
            }

            // New errors are also dropped once ten are shown. For example, with a server error
            // already listed, a different server error text is ignored.
            if (_shownErrorMessages.Any(m => Equals(m.DeviceId, errorInformation.DeviceId)) || (_shownErrorMessages.Count == MAX_DIFFERENT_ERROR_MESSAGES))
            {
                return;
            }

            // The label's Tag holds the ErrorInformation so that RemoveErrorMessage can match the
            // label by device id.
            var errorLabel = new Label
            {
                AutoSize = true,
                Text = errorInformation.ErrorText,
                ForeColor = Color.Red,
                Padding = new Padding(3, 5, 3, 5),
                Tag = errorInformation,
            };
            _errorTextLayoutPanel.Controls.Add(errorLabel);
            _shownErrorMessages.Add(errorInformation);
        }

        /// <summary>
        /// Sends the progress of print/export.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Jalvirio.Fdm.Common.Interfaces.Events.ProgressEventArgs"/> instance containing the event data.</param>
        private void OnSendProgress(object sender, ProgressEventArgs e)
        {
            // Forwards print service progress to the wizard state. This is called from the export
            // worker thread.
            m_visuWizardState.SendProgress(e);
        }

        /// <summary>
        /// Actions failed print/export.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Jalvirio.Fdm.Common.Interfaces.Events.PrintServiceEventArgs"/> instance containing the event data.</param>
        private void OnActionFailed(object sender, PrintServiceEventArgs e)
        {
            // Only the maximum page count and no-data statuses produce a message. Every other
            // status returns before any marshalling takes place.
            string text;
            string caption;
            switch (e.Status)
            {
                case PrintServiceStatus.MaximumPageCount:
                    text = PrintServiceResources.ExceedMaximumPagesMBox;
                    caption = PrintServiceResources.ExceedMaximumPagesMBoxTitle;
                    break;
                case PrintServiceStatus.NoData:
                    text = PrintServiceResources.NoDataAvailableMBox;
                    caption = PrintServiceResources.NoDataAvailableMBoxTitle;
                    break;
                default:
                    return;
            }

            // When called from the worker thread, the handler re-enters itself on the UI thread,
            // works out the same text again, and shows the message box with this page as its
            // owner.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(delegate()
                {
                    OnActionFailed(sender, e);
                }));
                return;
            }

            MessageBox.Show(this, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Event handler method for updating the received liveData.
        /// Will be called from polling thread
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="liveDataEventArgs">The <see cref="Jalvirio.Fdm.LiveDataInterfaces.LiveDataEventArgs"/> instance containing the event data.</param>
        private void OnLiveDataUpdateEvent(object sender, LiveDataEventArgs liveDataEventArgs)
        {
            // Sets the UI culture on the calling thread before any text is produced for the
            // update.
            Thread.CurrentThread.CurrentUICulture = m_visuWizardState.OptionService.Culture;
            // Copies the enumerable of new samples into a list, which is the type the graph and
            // legend methods take.
            var liveData = new List<ILiveChannelData>(liveDataEventArgs.Data.Next);
            switch (m_visuWizardState.LiveViewType)
            {
                // Digital gauge and bar graph updates are passed to the graph generator on the
                // calling thread, without BeginInvoke.
                case LiveViewType.DigitalGauge:
                    m_Graph.UpdateDigitals(m_liveViewTemplate, liveData);
                    break;
                case LiveViewType.Bargraph:
                    m_Graph.DrawBarChart(m_liveViewTemplate, liveData);
                    break;

                case LiveViewType.LineChart:
                    // BeginInvoke posts the line chart drawing to the UI thread without waiting.
                    // The chart draw passes true for isLive, and the legend draw gets the same
                    // data list.
                    DrawChartDelegate drawChart = m_Graph.DrawChart;
                    BeginInvoke(drawChart, m_liveViewTemplate, liveData, true);

                    // m_legendGroup is set only by ShowLiveChart, which matches this line chart
                    // branch.
                    DrawLegendDelegate drawLegend = m_legendGroup.DrawLiveLegend;
                    BeginInvoke(drawLegend, m_liveViewTemplate, liveData);
                    break;

            }
        }
        #endregion

        #region Set up

        /// <summary>
        /// The digital gauge view and the bar graph view both reuse the generator's LayoutPanel.
        /// </summary>
        private void ShowDigitalGauge()
        {
            _mainPanel.Controls.Add(m_Graph.LayoutPanel);
            m_Graph.ShowDigitalGauge(m_liveViewTemplate.SelectedLiveChannels, m_liveViewTemplate);
        }

        private void ShowBarGraph()
        {
            _mainPanel.Controls.Add(m_Graph.LayoutPanel);
            m_Graph.CreateBarChart(m_liveViewTemplate);
        }

        /// <summary>
        /// Creates the chart first, because the legend takes the chart's height and is filled from
        /// the chart's first legend.
        /// </summary>
        private void ShowLiveChart()
        {
            _mainPanel.Controls.Add(m_Graph.Chart);
            m_Graph.CreateChart(m_liveViewTemplate, null);
            m_legendGroup = new ChartLegendGroup
            {
                TopologyService = m_visuWizardState.TopologyService,
            };
            m_legendGroup.SetHeight(m_Graph.Chart.Height);
            m_legendGroup.CheckChanged += OnLegendItemCheckChangedEventHandler;
            m_legendGroup.LegendItemClick += OnLegendItemClickEventHandler;

            //put the different devices in different groups
            var customDevices = new Dictionary<string, CustomLegendItem>();
            // Each legend item name carries a device id after its first ":". For example, "x:17"
            // gives "17". A name without ":" gives IndexOf -1, so the whole name is used as the
            // key.
            foreach (LegendItem item in m_Graph.Chart.Legends[0].CustomItems)
            {
                var deviceId = item.Name.Substring(item.Name.IndexOf(":", StringComparison.InvariantCultureIgnoreCase) + 1);
                if (customDevices.ContainsKey(deviceId))
                {
                    customDevices[deviceId].LegendItems.Add(item);
                }
                else
                {
                    // The first item for a device creates its group with a name from
                    // GetDeviceName. Later items for that device join the same group.
                    var customLegendItem = new CustomLegendItem(GetDeviceName(deviceId));
                    customLegendItem.LegendItems.Add(item);
                    customDevices.Add(deviceId, customLegendItem);
                }
            }

            foreach (var deviceItem in customDevices)
            {
                // Adds one legend section for each device, holding that device's items.
                m_legendGroup.AddLegendItems(deviceItem.Value.DeviceName, false, string.Empty, deviceItem.Value.LegendItems);
            }
            // The group is padded to fill its height, docked to the right and added next to the
            // chart.
            m_legendGroup.FillUpBlankHeight();
            m_legendGroup.Dock = DockStyle.Right;
            _mainPanel.Controls.Add(m_legendGroup);
            m_legendGroup.Visible = true;
        }

        /// <summary>
        /// Compares each selected channel's device DatabaseId, formatted with the invariant
        /// culture, with the id taken from the legend. It returns the first match and an empty
        /// string when no channel matches.
        /// </summary>
        private string GetDeviceName(string deviceId)
        {
            foreach ( var channel in m_visuWizardState.SelectedLiveChannels)
            {
                if (channel.LiveChannel.Device.DatabaseId.ToString(CultureInfo.InvariantCulture) == deviceId)
                {
                    return m_visuWizardState.TopologyService.GetDeviceName(channel.LiveChannel.Device);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Pairs a device's display name with its legend items while ShowLiveChart groups the chart
        /// legend by device.
        /// </summary>
        private class CustomLegendItem
        {
            public CustomLegendItem( string deviceName)
            {
                DeviceName = deviceName;
                LegendItems = new LegendItemsCollection();
            }

            public string DeviceName { get; private set; }

            public LegendItemsCollection LegendItems { get; private set; }
        }
        #endregion set up

        #region Private methods

        /// <summary>
        /// Initializes the tool bar items.
        /// </summary>
        private void InitializeToolBarItems()
        {
            // Each button is looked up by its localized resource text and cast to
            // ToolBarButtonInfo. Its click is wired to a handler on this page and the button is
            // recorded for DisableButtons.
            m_saveToolBarButton = (ToolBarButtonInfo)ToolBarItems.GetItemByName(Resources.Str_Save);
            m_saveToolBarButton.ButtonClick += OnSaveToolBarButtonClick;
            m_toolBarItems.Add(m_saveToolBarButton);

            m_saveasToolBarButton = (ToolBarButtonInfo)ToolBarItems.GetItemByName(Resources.Str_SaveAs);
            m_saveasToolBarButton.ButtonClick += OnSaveAsToolBarButtonClick;
            m_toolBarItems.Add(m_saveasToolBarButton);
			
            m_exportToolBarButton = (ToolBarButtonInfo)ToolBarItems.GetItemByName(Resources.Str_Export);
            m_exportToolBarButton.ButtonClick += OnExportToolBarButtonClick;
            m_toolBarItems.Add(m_exportToolBarButton);
			
            m_printToolBarButton = (ToolBarButtonInfo)ToolBarItems.GetItemByName(Resources.Str_Print);
            m_printToolBarButton.ButtonClick += OnPrintToolBarButtonClick;
            m_toolBarItems.Add(m_printToolBarButton);
			
            m_printPreviewToolBarButton = (ToolBarButtonInfo)ToolBarItems.GetItemByName(Resources.Str_Preview);
            m_printPreviewToolBarButton.ButtonClick += OnPrintPreviewToolBarButtonClick;
            m_toolBarItems.Add(m_printPreviewToolBarButton);

            m_pdfExportToolBarButton = (ToolBarButtonInfo)ToolBarItems.GetItemByName(AuditTrail.Str_ExportPdf);
            m_pdfExportToolBarButton.ButtonClick += OnPdfExportToolBarButtonClick;
            m_toolBarItems.Add(m_pdfExportToolBarButton);
			
            m_configurationToolBarButton = (ToolBarButtonInfo)ToolBarItems.GetItemByName(Resources.Str_ChartConfig);
            m_configurationToolBarButton.ButtonClick += OnConfigurationToolBarButtonClick;
            m_toolBarItems.Add(m_configurationToolBarButton);
			
            m_clearToolBarButton = (ToolBarButtonInfo)ToolBarItems.GetItemByName(Resources.Str_ResetLineChart);
            m_clearToolBarButton.ButtonClick += OnClearToolBarButtonClick;
            m_toolBarItems.Add(m_clearToolBarButton);
			
            m_valueCursorToolBarButton = (ToolBarButtonInfo)ToolBarItems.GetItemByName(Resources.Str_EnableDisableValueCursor);
            m_valueCursorToolBarButton.ButtonClick += OnValueCursorToolBarButtonClick;
            m_toolBarItems.Add(m_valueCursorToolBarButton);
			
            m_addCommentToolBarButton = (ToolBarButtonInfo)ToolBarItems.GetItemByName(Resources.Str_AddComment);
            m_addCommentToolBarButton.ButtonClick += OnAddCommentToolBarButtonClick;
            m_toolBarItems.Add(m_addCommentToolBarButton);
			
            m_maximizeMinimizeToolBarButton = (ToolBarButtonInfo)ToolBarItems.GetItemByName(Resources.Str_Maximize);
            m_maximizeMinimizeToolBarButton.ButtonClick += OnMaximizeMinimizeToolBarButtonButtonClick;
            m_toolBarItems.Add(m_maximizeMinimizeToolBarButton);

            // Save, Save As and configuration are always enabled. PDF export, reset, value cursor
            // and maximize are enabled only for the line chart. Export, print, preview and comment
            // stay disabled.
            m_saveToolBarButton.Enabled = true;
            m_saveasToolBarButton.Enabled = true;
            m_exportToolBarButton.Enabled = false;
            m_printToolBarButton.Enabled = false;
            m_printPreviewToolBarButton.Enabled = false;
            m_pdfExportToolBarButton.Enabled = (m_visuWizardState.LiveViewType == LiveViewType.LineChart);
            m_configurationToolBarButton.Enabled = true;
            m_clearToolBarButton.Enabled = m_visuWizardState.LiveViewType == LiveViewType.LineChart;
            m_valueCursorToolBarButton.Enabled = m_visuWizardState.LiveViewType == LiveViewType.LineChart;
            m_addCommentToolBarButton.Enabled = false;
            m_maximizeMinimizeToolBarButton.Enabled = m_visuWizardState.LiveViewType == LiveViewType.LineChart;
        }

        /// <summary>
        /// Detaches every handler that InitializeToolBarItems attached and resets the value
        /// cursor's check state. It then disables every button collected in m_toolBarItems.
        /// </summary>
        private void DisableButtons()
        {
            m_saveToolBarButton.ButtonClick -= OnSaveToolBarButtonClick;
            m_saveasToolBarButton.ButtonClick -= OnSaveAsToolBarButtonClick;
            m_exportToolBarButton.ButtonClick -= OnExportToolBarButtonClick;
            m_printToolBarButton.ButtonClick -= OnPrintToolBarButtonClick;
            m_printPreviewToolBarButton.ButtonClick -= OnPrintPreviewToolBarButtonClick;
            m_pdfExportToolBarButton.ButtonClick -= OnPdfExportToolBarButtonClick;
            m_configurationToolBarButton.ButtonClick -= OnConfigurationToolBarButtonClick;
            m_clearToolBarButton.ButtonClick -= OnClearToolBarButtonClick;
            m_valueCursorToolBarButton.ButtonClick -= OnValueCursorToolBarButtonClick;
            m_addCommentToolBarButton.ButtonClick -= OnAddCommentToolBarButtonClick;
            m_maximizeMinimizeToolBarButton.ButtonClick -= OnMaximizeMinimizeToolBarButtonButtonClick;

            m_valueCursorToolBarButton.ResetCheckStateButton();

            foreach (var button in m_toolBarItems)
            {
                button.Enabled = false;
            }
        }

        /// <summary>
        /// Swaps the button's tooltip and image to the opposite action and hides or restores the
        /// task pane and status bar.
        /// </summary>
        private void MaximizeVisualization(bool maximize)
        {
            if (maximize)
            {
                m_maximizeMinimizeToolBarButton.TooltipText = Resources.Str_Minimize;
                m_maximizeMinimizeToolBarButton.Image = Properties.Resources.Minimize;
                // The current task pane visibility is saved before it is hidden, so restoring
                // returns the earlier state.
                m_taskbarVisibleStatus = m_windowManager.TaskPaneVisible;
                m_windowManager.TaskPaneVisible = false;
                m_windowManager.StatusbarVisible = false;
            }
            else
            {
                m_maximizeMinimizeToolBarButton.TooltipText = Resources.Str_Maximize;
                m_maximizeMinimizeToolBarButton.Image = Properties.Resources.Maximize;
                m_windowManager.TaskPaneVisible = m_taskbarVisibleStatus;
                // The status bar is always shown again, while the task pane returns to its saved
                // visibility.
                m_windowManager.StatusbarVisible = true;
            }
        }

        /// <summary>
        /// Creates the template.
        /// </summary>
        /// <returns></returns>
        private ILiveViewTemplate CreateTemplate()
        {
            // A new template counts as unsaved. Its font, logo, print and PDF settings come from
            // the option service, and its channels and view type come from the wizard state.
            m_templateIsDirty = true;

            LiveViewTemplate template = new LiveViewTemplate
            {
                CustomFont = m_visuWizardState.OptionService.CustomFont,
                CustomLogo = m_visuWizardState.OptionService.CustomLogo,
                LiveViewType = m_visuWizardState.LiveViewType,
                PrintCustomLogo = m_visuWizardState.OptionService.PrintCustomLogo,
                PrintQualityAssuranceFields = m_visuWizardState.OptionService.PrintQualityAssuranceFields,
                PrinterSetting = m_visuWizardState.OptionService.PrinterSetting,
                PdfSetting = m_visuWizardState.OptionService.PdfExportSettings,
                Name = string.Empty,
                SelectedLiveChannels = m_visuWizardState.SelectedLiveChannels,
                ChartSetUp = new ChartSetUpState(),
            };

            // Records the id of each selected device. ApplyDeviceUpdateRateToDevices later uses
            // these ids to find the devices.
            foreach (var node in m_visuWizardState.SelectedDevices)
            {
                template.SelectedLiveDevices.Add(node.DeviceOrConfigurationId);
            }

            return template;
        }

        /// <summary>
        /// Shows the messag box.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="title">The title.</param>
        /// <param name="icon">The icon.</param>
        private void ShowMessagBox(string text, string title, MessageBoxIcon icon)
        {
            MessageBox.Show(this, text, title, MessageBoxButtons.OK, icon);
        }

        /// <summary>
        /// Applies the channel set up.
        /// </summary>
        private void ApplyChannelsSetUp()
        {
            // Applies channel formatting and the Y axis settings, then recolours the legends to
            // match the new formatting.
            m_Graph.ApplyChannelFormatting();
            m_Graph.ApplySettingsToYAxis();

            RefreshLegendColor();
        }

        /// <summary>
        /// Applies the device update rate to devices.
        /// </summary>
        private void ApplyDeviceUpdateRateToDevices()
        {
            // For each selected device id, the first channel of that device supplies the IDevice,
            // and break stops further update calls for the same device. A device with no selected
            // channel gets no update call.
            foreach (var deviceId in m_liveViewTemplate.SelectedLiveDevices)
            {
                foreach (var selection in m_liveViewTemplate.SelectedLiveChannels)
                {
                    var device = selection.LiveChannel.Device;
                    if (device.DatabaseId == deviceId)
                    {
                        // The rate is sent in milliseconds. For example, a setting that converts
                        // to 2 seconds sends 2000.
                        m_visuWizardState.LiveDataClient.ChangeUpdateRate(device,
                            DeviceUpdateRateTypeConverter.ConvertToSeconds(m_Graph.ChartSetUpState.DeviceUpdateRate) * 1000);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the configuration settings.
        /// </summary>
        private void ApplyConfigurationSettings()
        {
            // Applies the setup that was edited in the configuration dialog, in the way each view
            // type needs.
            switch (m_liveViewTemplate.LiveViewType)
            {
                case LiveViewType.LineChart:
                    m_Graph.ApplyDeviceUpdateRateToChart();
                    ApplyChannelsSetUp();
                    m_Graph.ApplyChartSetUp();
                    break;
                case LiveViewType.Bargraph:
                    m_Graph.ApplyBarGraphSetUp(m_liveViewTemplate.SelectedLiveChannels);
                    break;
                case LiveViewType.DigitalGauge:
                    m_Graph.ApplyDigitalSetup(m_liveViewTemplate.SelectedLiveChannels);
                    // The digital gauge case returns here, so the device update rate is not pushed
                    // again for that view type.
                    return;
            }
            ApplyDeviceUpdateRateToDevices();
        }

        /// <summary>
        /// Both chart legends are recoloured from each series and its channel formatting colour.
        /// Items whose Tag is not a Series are skipped, and the legend group is refreshed
        /// afterwards.
        /// </summary>
        private void RefreshLegendColor()
        {
            foreach (LegendItem item in m_Graph.Chart.Legends[0].CustomItems)
            {
                var series = item.Tag as Series;
                if (series != null)
                {
                    item.Color = ChartColors.CalculateSeriesColor(series, m_Graph.GetChannelSetUpState(series.Name).Formatting.Color);
                }
            }
            foreach (LegendItem item in m_Graph.Chart.Legends[1].CustomItems)
            {
                var series = item.Tag as Series;
                if (series != null)
                {
                    item.Color = ChartColors.CalculateSeriesColor(series, m_Graph.GetChannelSetUpState(series.Name).Formatting.Color);
                }
            }
            m_legendGroup.RefreshLegendItemColor();
        }

        #region event handler legend (de)activate and change channel settings
        /// <summary>
        /// Opens the channel setup dialog for a clicked legend item, using the text of the item's
        /// third cell as the label. On OK the formatting, Y axis and legend colours are applied and
        /// the template is marked dirty.
        /// </summary>
        private void ChangeChannelSettings(ChartLegendItem chartLegendItem)
        {
            var series = chartLegendItem.LegendItem.Tag as Series;
            if (series == null)
            {
                return;
            }

            var channelSetUpState = m_Graph.ChannelSetUpStates[series.Name];
            DialogResult result;
            using (var channelSetUp = new ChannelSetUpHostPage(channelSetUpState, chartLegendItem.LegendItem.Cells[2].Text, m_visuWizardState.LiveViewType))
            {
                channelSetUp.ShowInTaskbar = false;
                result = channelSetUp.ShowDialog(m_Graph.Chart);
            }

            if (result == DialogResult.OK)
            {
                chartLegendItem.LegendColor = ChartColors.CalculateSeriesColor(series, channelSetUpState.Formatting.Color);
                m_Graph.ApplyChannelFormatting(series);
                m_Graph.ApplySettingsToYAxis();
                RefreshLegendColor();
                m_templateIsDirty = true;
            }
            else
            {
                // When the dialog is cancelled and the channel uses auto scale, its minimum and
                // maximum are set to NaN.
                if (channelSetUpState.Scale.AutoScale)
                {
                    channelSetUpState.Scale.Minimum = double.NaN;
                    channelSetUpState.Scale.Maximum = double.NaN;
                }
            }
        }

        private void OnLegendItemClickEventHandler(object sender, LegendItemCheckEventArgs args)
        {
            ChangeChannelSettings(args.ChartLegendItem);
        }

        /// <summary>
        /// After the series is shown or hidden, the chart area is recalculated so the axes match
        /// the enabled series.
        /// </summary>
        private void OnLegendItemCheckChangedEventHandler(object sender, LegendItemCheckEventArgs args)
        {
            SelectLegendItem(args.ChartLegendItem);

            var chartArea = m_Graph.Chart.ChartAreas[0];
            chartArea.ReCalc();
        }

        /// <summary>
        /// Keeps a series, its checkbox image and its channel setup visibility in step with the
        /// legend checkbox. The matching item in the second legend is enabled or disabled the same
        /// way, and sub Y axes are then updated.
        /// </summary>
        private void SelectLegendItem(ChartLegendItem chartLegendItem)
        {
            var legendItem = chartLegendItem.LegendItem;
            var series = legendItem.Tag as Series;
            if (series == null)
            {
                return;
            }

            var channelSetUp = m_Graph.GetChannelSetUpState(series.Name);
            if (chartLegendItem.IsChecked)
            {
                series.Enabled = true;
                legendItem.Cells[0].Image = m_imageChecked;
                legendItem.Cells[0].ImageTranspColor = Color.Red;
                channelSetUp.Visible = true;
            }
            else
            {                
                series.Enabled = false;
                legendItem.Cells[0].Image = m_imageUnchecked;
                legendItem.Cells[0].ImageTranspColor = Color.Red;
                channelSetUp.Visible = false;
            }

            foreach (LegendItem item in m_Graph.Chart.Legends[1].CustomItems)
            {
                if (item.Name == legendItem.Name)
                {
                    item.Enabled = series.Enabled;
                }
            }

            m_Graph.DisableUselessSubAxesY();
        }
        #endregion

        #endregion

        #region Cleanup code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Detaches the live data handlers as Deactivate does. An exception while unsubscribing
            // is logged instead of being thrown, so the rest of the cleanup still runs.
            if (disposing)
            {
                if (components != null)
                   components.Dispose();

                m_visuWizardState.LiveDataClient.OnLiveDeviceDataUpdateEvent -= OnLiveDataUpdateEvent;
                m_visuWizardState.LiveDataClient.OnLiveDeviceConnectionChangedEvent -= LiveDataClientOnLiveDeviceConnectionChangedEvent;
                m_visuWizardState.LiveDataClient.OnLiveServerConnectionChangedEvent -= LiveDataClientOnLiveServerConnectionChangedEvent;

                try
                {
                    m_visuWizardState.BeginUnSubscribeFromLiveChannels();
                }
                catch (Exception exception)
                {
                    _logger.Exception("Exception during dispose", exception);
                }

                // Writes the end audit event only when the page is still active, because
                // Deactivate has already written it otherwise.
                if (_isActivated)
                {
                    m_auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.VisualizationEnded);
                }

                if (m_Graph != null)
                {
                    m_Graph.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this._mainTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._errorTextLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._mainPanel = new System.Windows.Forms.Panel();
            this._mainTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _mainTableLayoutPanel
            // 
            this._mainTableLayoutPanel.AutoSize = true;
            this._mainTableLayoutPanel.ColumnCount = 1;
            this._mainTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._mainTableLayoutPanel.Controls.Add(this._errorTextLayoutPanel, 0, 0);
            this._mainTableLayoutPanel.Controls.Add(this._mainPanel, 0, 1);
            this._mainTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._mainTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._mainTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this._mainTableLayoutPanel.Name = "_mainTableLayoutPanel";
            this._mainTableLayoutPanel.RowCount = 2;
            this._mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._mainTableLayoutPanel.Size = new System.Drawing.Size(150, 150);
            this._mainTableLayoutPanel.TabIndex = 0;
            // 
            // _errorTextLayoutPanel
            // 
            this._errorTextLayoutPanel.AutoSize = true;
            this._errorTextLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._errorTextLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this._errorTextLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._errorTextLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this._errorTextLayoutPanel.Name = "_errorTextLayoutPanel";
            this._errorTextLayoutPanel.Size = new System.Drawing.Size(150, 1);
            this._errorTextLayoutPanel.TabIndex = 0;
            // 
            // _mainPanel
            // 
            this._mainPanel.AutoSize = true;
            this._mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._mainPanel.Location = new System.Drawing.Point(0, 0);
            this._mainPanel.Margin = new System.Windows.Forms.Padding(0);
            this._mainPanel.Name = "_mainPanel";
            this._mainPanel.Size = new System.Drawing.Size(150, 150);
            this._mainPanel.TabIndex = 1;
            // 
            // LiveViewPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._mainTableLayoutPanel);
            this.Name = "LiveViewPage";
            this._mainTableLayoutPanel.ResumeLayout(false);
            this._mainTableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Enums

        /// <summary>
        /// Status values for the savingtemplate
        /// </summary>
        private enum TemplateSaveState
        {
            /// <summary>
            /// Result of a save attempt. IsCloseAllowed treats CanceledByUser as a reason to keep
            /// the page open.
            /// </summary>
            TemplateSaved, CanceledByUser, Error 
        }

        #endregion

        #region Nested type: ErrorInformation

        /// <summary>
        /// Class to store error information
        /// </summary>
        private class ErrorInformation
        {
            /// <summary>
            /// Builds a server-level error, whose DeviceId stays null.
            /// </summary>
            public ErrorInformation(string errorText)
            {
                ErrorText = errorText;
            }

            /// <summary>
            /// Builds an error for one device. RemoveErrorMessage and AddErrorMessage match on the
            /// device id.
            /// </summary>
            public ErrorInformation(string errorText, long deviceId)
            {
                ErrorText = errorText;
                DeviceId = deviceId;
            }

            public string ErrorText { get; private set; }
            /// <summary>
            /// A null value marks a server error. A value identifies the device the error came
            /// from.
            /// </summary>
            public long? DeviceId { get; private set; }
        }

        #endregion

        #region delegates

        /// <summary>
        /// Typed delegates that BeginInvoke needs to post the line chart and legend drawing with
        /// their arguments.
        /// </summary>
        delegate void DrawChartDelegate(ILiveViewTemplate liveViewTemplate, List<ILiveChannelData> liveData, bool isLive);
        delegate void DrawLegendDelegate(ILiveViewTemplate liveViewTemplate, List<ILiveChannelData> liveData);
        #endregion 
    }
}
