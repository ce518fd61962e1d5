/*
 * Wizard pages for the export flow, all of which read and write one shared ExportWizardState. The
 * multi-slot page can rebuild the configuration and channel selections from a saved visualization
 * template before it hands them to an embedded time-slot control. The closing page runs the export
 * activity and asks before cancelling it. The binary page offers one period spanning the combined
 * data range of the selected devices. The host drives each page through Activate and IsValid, and
 * a page reports whether Next may be enabled by raising PageStateChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Jalvirio.Fdm.Common;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.Export;
using Jalvirio.Fdm.Common.Resources.SharedUserInterface;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using Jalvirio.Fdm.Common.SharedUserInterfaces.PeriodSelector;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Plugin.Export.Wizard
{
    /// <summary>
    /// Page for defining the time slot.
    /// </summary>
    [ToolboxItem(false)]
    public class SelectTimeSlotsPage : UserControl, IWizardPage
    {
        /// <summary>
        /// Shared logger instance; it is used only while rebuilding selections from a template.
        /// </summary>
        private readonly EventLogger _logger = EventLogger.Instance;

        #region Member variables

        /// <summary>
        /// User control for selecting time slots
        /// </summary>
        private SelectTimeSlots m_selectTimeSlotPage;

        /// <summary>
        /// Container for all controls of this control element.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The wizard state.
        /// </summary>
        private readonly ExportWizardState _wizardState;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectTimeSlotsPage"/> class.
        /// </summary>
        /// <param name="wizardState">
        /// The wizard state. 
        /// </param>
        public SelectTimeSlotsPage(ExportWizardState wizardState)
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Kept for Activate, IsValid and template loading, which read and write its
            // selections, report type, file choices and time slots.
            _wizardState = wizardState;

            // Matches the embedded control to the page's designer size of 600x300; after that,
            // Dock Fill keeps the two sizes in step.
            m_selectTimeSlotPage.Size = Size;
        }

        #endregion

        #region IWizardPage implementation

        /// <summary>
        /// NonSerialized on the backing field keeps subscribers out of any serialization of the
        /// page. The host listens to this event to enable or disable Next.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

        /// <summary>
        /// Gets the tool bar items.
        /// </summary>
        /// <value>The tool bar items.</value>
        public IToolBarItemCollection ToolBarItems
        {
            // Returns a new, empty collection on every read, so this page contributes no toolbar
            // items.
            get { return new ToolBarItemCollection(); }
        }

        /// <summary>
        /// Activates the page.
        /// </summary>
        /// <param name="defaultButtons">The default buttons.</param>
        /// <param name="forward">
        /// If <c>true</c> the page is activated from the page before. If <c>false</c> the page is activated from
        /// the page after.
        /// </param>
        /// <exception cref="ArgumentNullException">>The <i>defaultButtons</i> must not be <c>null</c>.</exception>
        public void Activate(System.Collections.Generic.ICollection<IDefaultButton> defaultButtons, bool forward)
        {
            if (defaultButtons == null)
            {
                throw new ArgumentNullException("defaultButtons");
            }

            // Enables the first Next button found and stops there; other buttons keep the state
            // the host gave them.
            foreach (IDefaultButton defaultButton in defaultButtons)
            {
                if (defaultButton.ButtonType == DefaultButtonType.Next)
                {
                    defaultButton.Enabled = true;
                    break;
                }
            }

            // On forward entry with an opened template, the selections are rebuilt from the
            // template first so that Init receives them. Otherwise the selections from earlier
            // pages are passed unchanged.
            if (forward)
            {
                if (_wizardState.TemplateAction == TemplateAction.Open)
                {
                    LoadConfigurationsFromTemplate();
                }
                // The stored time slots are passed as well, so slots committed by an earlier
                // IsValid read reappear when the page is shown again.
                m_selectTimeSlotPage.Init(_wizardState.DatabaseService, _wizardState.SelectedConfigurations, _wizardState.TimeSlots, _wizardState.SelectedReportType, false);
            }
            else
            {
                // Backward entry means the user left a later page, so the file, repeat and delete
                // choices recorded there are cleared and must be made again.
                _wizardState.FileName = null;
                _wizardState.FilePath = null;
                _wizardState.IsExportRepeated = false;
                _wizardState.DeleteDataAfterExport = false;
            }
        }

        /// <summary>
        /// Deactivates the page.
        /// </summary>
        public void Deactivate()
        {
        }

        /// <summary>
        /// Strings to display as header.
        /// </summary>
        public string HeaderString
        {
            // Fills the shared step-title format with 5 and 8, then appends this page's own title.
            get { return string.Format(System.Globalization.CultureInfo.InvariantCulture, Jalvirio.Fdm.Common.Resources.Export.Resources.Str_Title_CommonSteps, 5, 8) + Jalvirio.Fdm.Common.Resources.Export.Resources.Str_Title_SelectTimeSlots; }
        }

        /// <summary>
        /// User interface control of this page.
        /// </summary>
        public UserControl Page
        {
            get { return this; }
        }

        /// <summary>
        /// Gets whether the page is valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // Tests every period in the control against stored data for the selected
                // configurations and report type. The first period without data shows an error
                // box, fails validation and leaves the state's time slots untouched.
                var tester =
                    new AvailableDataTester(
                        _wizardState.DatabaseService, _wizardState.SelectedConfigurations, _wizardState.SelectedReportType);

                foreach (IPeriod period in m_selectTimeSlotPage.TimeScales)
                {
                    if (!tester.IsDataAvailable(period))
                    {
                        string message = string.Format(
                            System.Globalization.CultureInfo.CurrentCulture,
                            Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.NoDataAvailableMBox,
                            period.StartTime,
                            period.StopTime);

                        MessageBox.Show(
                            this,
                            message,
                            Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.NoDataAvailableMBoxTitle,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);

                        return false;
                    }
                }

                // The stored slots are replaced only after all periods pass. Reading IsValid
                // therefore commits the control's periods into the wizard state as a side effect.
                _wizardState.TimeSlots.Clear();
                foreach (IPeriod period in m_selectTimeSlotPage.TimeScales)
                {
                    _wizardState.TimeSlots.Add(period);
                }

                return true;
            }
        }

        #endregion

        #region Load configurations from template

        /// <summary>
        /// Rebuilds SelectedConfigurations from the template node held in the state. It exits early
        /// with PageStateChanged(false), keeping Next disabled, when the database layer is
        /// unavailable, when the node is absent or not a visualization template, or when reading
        /// the template throws a DatabaseException.
        /// </summary>
        private void LoadConfigurationsFromTemplate()
        {
            // Cleared first, so after any early return the state holds no configurations.
            _wizardState.SelectedConfigurations.Clear();

            if (!_wizardState.DatabaseService.IsDatabaseLayerAvailable)
            {
                FirePageStateChanged(false);
                return;
            }

            if (_wizardState.TemplateNode == null || _wizardState.TemplateNode.NodeType != TemplateNodeType.VisualizationTemplate)
            {
                FirePageStateChanged(false);
                return;
            }

            IStructuralDatabaseLayer service = _wizardState.DatabaseService.StructuralDatabaseLayer;

            IVisualizationTemplate visualizationTemplate;

            try
            {
                visualizationTemplate = service.GetVisualizationTemplate(_wizardState.TemplateNode) as IVisualizationTemplate;
            }
            catch (DatabaseException e)
            {
                _logger.Fatal(e, "SelectTimeSlotPage::LoadConfigurationsFromTemplate");
                FirePageStateChanged(false);
                ShowInfoMessageBox(Jalvirio.Fdm.Common.Resources.Export.Resources.Str_VisualizationTemplateMissingMBox, Jalvirio.Fdm.Common.Resources.Export.Resources.Str_VisualizationTemplateMissingMBoxTitle);
                return;
            }

            // Set when at least one template entry is skipped, either because its device could not
            // be read or because its configuration id is not on that device.
            bool deviceMissing = false;

            foreach (ITemplateData templateData in visualizationTemplate.TemplateData)
            {
                IDevice device;
                try
                {
                    // A DatabaseException here is logged and the entry is skipped, which counts as
                    // a missing device.
                    DatabaseResult<IDevice> deviceResult = service.GetDevice(templateData.DeviceDatabaseId);
                    device = deviceResult.Result;
                }
                catch (DatabaseException e)
                {
                    _logger.Fatal(e);
                    deviceMissing = true;
                    continue;
                }

                IConfiguration configuration = null;
                // Searches the device's configurations for the id saved in the template; the first
                // match is used.
                foreach (IConfiguration config in device.Configurations)
                {
                    if (config.DatabaseId == templateData.ConfigurationDatabaseId)
                    {
                        configuration = config;
                        break;
                    }
                }

                if (configuration == null)
                {
                    // A configuration id that is no longer on the device only produces a warning,
                    // and the entry is skipped.
                    _logger.Warn(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Configuration {0} not found!", templateData.ConfigurationDatabaseId));
                    deviceMissing = true;
                    continue;
                }

                // The name saved in the template is the fallback. When the topology has a node for
                // the configuration, that node's current device name replaces it.
                string name = templateData.Name;

                ITopologyService topologyService = _wizardState.TopologyService;
                IPlantNode configurationNode = topologyService.GetConfigurationNode(configuration);
                if (configurationNode != null)
                {
                    name = topologyService.GetDeviceNodeName(configurationNode);
                }

                // The device-type label is built from the type, subtype and readable name. The
                // selection also carries the template's analysis type and the database service.
                var configurationSelection = new ConfigurationSelection(name, Jalvirio.Fdm.Common.BusinessEntities.Helper.TranslationHelper.GetDeviceTypeName(device.DeviceType, device.Subtype, device.HumanReadableDeviceName), configuration, device, templateData.AnalysisType, _wizardState.DatabaseService);
                // Each rebuilt selection takes its report flag from the template.
                configurationSelection.IsReport = visualizationTemplate.IsReportTemplate;

                foreach (ITemplateChannelData templateChannel in templateData.ChannelData)
                {
                    var channelSelection = new ChildSelection(templateChannel.Channel);

                    // Instantaneous values are always selected. Min, max, average, counter and
                    // total counter follow the flags saved for each channel.
                    channelSelection.IsInstantaneousSelected = true;

                    channelSelection.IsMinSelected = templateChannel.IsMin;
                    channelSelection.IsMaxSelected = templateChannel.IsMax;
                    channelSelection.IsAverageSelected = templateChannel.IsAverage;
                    channelSelection.IsCounterSelected = templateChannel.IsCounter;
                    channelSelection.IsTotalCounterSelected = templateChannel.IsTotalCounter;

                    configurationSelection.SelectedChildren.Add(channelSelection);
                }
                _wizardState.SelectedConfigurations.Add(configurationSelection);
            }

            // The report type is taken from the template even when some entries were skipped.
            _wizardState.SelectedReportType = visualizationTemplate.TemplateType;

            // Example: if all three entries of a template fail, no configurations remain, so Next
            // is disabled and the all-missing message appears. If only one of the three fails, two
            // selections remain, Next is not disabled here, and only the partial-missing message
            // appears.
            if (deviceMissing && _wizardState.SelectedConfigurations.Count == 0)
            {
                FirePageStateChanged(false);
                ShowInfoMessageBox(Jalvirio.Fdm.Common.Resources.Export.Resources.Str_VisualizationTemplateAllDevicesMissingMBox, Jalvirio.Fdm.Common.Resources.Export.Resources.Str_VisualizationTemplateAllDevicesMissingMBoxTitle);
                return;
            }

            if (deviceMissing)
            {
                ShowInfoMessageBox(Jalvirio.Fdm.Common.Resources.Export.Resources.Str_VisualizationTemplateMissingDeviceMBox, Jalvirio.Fdm.Common.Resources.Export.Resources.Str_VisualizationTemplateMissingDeviceMBoxTitle);
            }
        }

        /// <summary>
        /// Raises the event with the given flag when there is a subscriber; with none, the call
        /// does nothing.
        /// </summary>
        private void FirePageStateChanged(bool allowNext)
        {
            if (PageStateChanged != null)
            {
                PageStateChanged(this, new PageStateChangedEventArgs(allowNext));
            }
        }

        private void ShowInfoMessageBox(string text, string title)
        {
            MessageBox.Show(this, text, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        #endregion

        #region Events


        /// <summary>
        /// Forwards the embedded control's validity, so Next follows the user's edits to the slots.
        /// </summary>
        private void SelectTimeSlotPageOnIsValidChanged(object sender, EventArgs e)
        {
            FirePageStateChanged(m_selectTimeSlotPage.IsValid);
        }

        #endregion

        #region UserControl implementation

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// True if managed resources should be disposed; otherwise, false. 
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container when one exists, then lets the base class release
            // the child controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_selectTimeSlotPage = new Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections.SelectTimeSlots();
            this.SuspendLayout();
            // 
            // m_selectTimeSlotPage
            // 
            this.m_selectTimeSlotPage.AutoScroll = true;
            this.m_selectTimeSlotPage.AutoScrollMinSize = new System.Drawing.Size(600, 300);
            this.m_selectTimeSlotPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_selectTimeSlotPage.Location = new System.Drawing.Point(0, 0);
            this.m_selectTimeSlotPage.Name = "m_selectTimeSlotPage";
            this.m_selectTimeSlotPage.Size = new System.Drawing.Size(600, 300);
            this.m_selectTimeSlotPage.TabIndex = 0;
            this.m_selectTimeSlotPage.IsValidChanged += SelectTimeSlotPageOnIsValidChanged;
            // 
            // SelectTimeSlotsPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_selectTimeSlotPage);
            this.Name = "SelectTimeSlotsPage";
            this.Size = new System.Drawing.Size(600, 300);
            this.ResumeLayout(false);
        }
        #endregion
    }

    /// <summary>
    /// Last page of the export wizard.
    /// </summary>
    [ToolboxItem(false)]
    public class ExportingDataPage : WorkingPageBase
    {
        #region Member variables

        /// <summary>
        /// The wizard state.
        /// </summary>
        private readonly ExportWizardState m_wizardState;

        /// <summary>
        /// Container for all controls of this control element.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportingDataPage"/> class.
        /// </summary>
        public ExportingDataPage(IActivity activity, ExportWizardState wizardState)
            :base(activity)
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Kept so that CloseRequested can cancel the running export; the base constructor also
            // receives the activity.
            Activity = activity;
            m_wizardState = wizardState;
         }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the activity.
        /// </summary>
        /// <value>The activity.</value>
        public IActivity Activity { get; private set; }

       
        /// <summary>
        /// Closing the window has been requested.
        /// </summary>
        /// <param name="isForced">If <c>true</c> the action is forced and maybe confirmation is required.</param>
        /// <returns><c>True</c> if close is accepted, otherwise <c>false</c>.</returns>
        public override bool CloseRequested(bool isForced)
        {
            
            // While IsValid is false, closing requires cancelling the activity. A forced close
            // cancels without asking; otherwise a Yes/No warning, with No as the default, decides.
            if (!IsValid)
            {
                if (isForced)
                {
                    Activity.Cancel();
                }
                else
                {
                    DialogResult result = MessageBox.Show(this, Jalvirio.Fdm.Common.Resources.Export.Resources.Str_ExportInProgress, Jalvirio.Fdm.Common.Resources.Export.Resources.Str_Export, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                    // No keeps the page open, and Yes cancels the activity before the close is
                    // accepted. When IsValid is true, the close is accepted without touching the
                    // activity.
                    if (result == DialogResult.No)
                    {
                        return false;
                    }
                    if (result == DialogResult.Yes)
                    {
                        Activity.Cancel();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Binary exports fill the step-title format with 6 and 6; every other file type uses 8 and
        /// 8.
        /// </summary>
        protected override string GetHeaderString()
        {
            if (m_wizardState.FileType == FileFormatType.Binary)
            {
               return string.Format(System.Globalization.CultureInfo.InvariantCulture, Jalvirio.Fdm.Common.Resources.Export.Resources.Str_Title_CommonSteps, 6, 6) + Jalvirio.Fdm.Common.Resources.Export.Resources.Str_Title_ExportingData;
            }
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, Jalvirio.Fdm.Common.Resources.Export.Resources.Str_Title_CommonSteps, 8, 8) + Jalvirio.Fdm.Common.Resources.Export.Resources.Str_Title_ExportingData;
        }
       
        #endregion

        #region UserControl implementation

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// True if managed resources should be disposed; otherwise, false. 
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
    }

    /// <summary>
    /// Single-period page used for binary exports. Instead of several slots, it offers one period
    /// bounded by the union of the selected devices' data ranges.
    /// </summary>
    internal class BinarySelectTimeSlotPage : UserControl, IWizardPage
    {
        #region Member variables

        /// <summary>
        /// The wizard state.
        /// </summary>
        private readonly ExportWizardState m_wizardState;

        /// <summary>
        /// The toolbar items.
        /// </summary>
        private readonly IToolBarItemCollection m_toolbarItems = new ToolBarItemCollection();

        /// <summary>
        /// Union of the device ranges found on the last forward activation; it is null when no
        /// device returned a range.
        /// </summary>
        private IPeriod m_maximumPeriod;

        /// <summary>
        /// Container for all controls of this control element.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private Jalvirio.Fdm.Common.SharedUserInterfaces.PeriodSelector.PeriodSelector m_PeriodSelector;

        private System.Windows.Forms.TableLayoutPanel m_table;

        #endregion

        public BinarySelectTimeSlotPage(ExportWizardState exportWizardState)
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            m_wizardState = exportWizardState;

            // Sets the scroll minimum to the designer size of 750x70, so the table scrolls rather
            // than shrinking below that size.
            m_table.AutoScrollMinSize = Size;

            // Range changes drive PageStateChanged and snap a Maximum choice to the computed
            // union.
            m_PeriodSelector.RangeChanged += OnPeriodSelectorRangeChanged;
        }

        #region IWizardPage implementation

        /// <summary>
        /// Gets the tool bar items.
        /// </summary>
        /// <value>The tool bar items.</value>
        public IToolBarItemCollection ToolBarItems
        {
            get { return m_toolbarItems; }
        }

        /// <summary>
        /// Activates the page.
        /// </summary>
        public void Activate(System.Collections.Generic.ICollection<IDefaultButton> defaultButtons, bool goForward)
        {
            if (goForward)
            {
                // The bounds are cleared before recomputing, so limits from an earlier device
                // selection cannot constrain the new period. They stay cleared if no range is
                // found.
                m_PeriodSelector.MinStartTime = null;
                m_PeriodSelector.MaxStopTime = null;

                DetermineMaximumPeriod();
                if (m_maximumPeriod != null)
                {
                    // The period and both bounds come from the same union, so the selector starts
                    // at the full available range.
                    m_PeriodSelector.Period = m_maximumPeriod;
                    m_PeriodSelector.MinStartTime = m_maximumPeriod.StartTime;
                    m_PeriodSelector.MaxStopTime = m_maximumPeriod.StopTime;
                }
            }
            else
            {
                // Going back clears the choices made on later pages. Unlike the multi-slot page,
                // this page also resets the maximum file size to Unlimited.
                m_wizardState.FileName = null;
                m_wizardState.FilePath = null;
                m_wizardState.FileMaxSize = MaxFileSizeTypes.Unlimited;
                m_wizardState.IsExportRepeated = false;
                m_wizardState.DeleteDataAfterExport = false;
            }

            // Next is enabled on every activation, in either direction.
            FirePageStateChanged(true);
        }

        /// <summary>
        /// Deactivates the page.
        /// </summary>
        public void Deactivate()
        {
        }

        /// <summary>
        /// Strings to display as header.
        /// </summary>
        public string HeaderString
        {
            // Fills the shared step-title format with 3 and 6, then appends this page's title.
            get { return string.Format(System.Globalization.CultureInfo.InvariantCulture, Jalvirio.Fdm.Common.Resources.Export.Resources.Str_Title_CommonSteps, 3, 6) + Jalvirio.Fdm.Common.Resources.Export.Resources.Str_Title_SelectTimeSlot; }
        }

        /// <summary>
        /// User interface control of this page.
        /// </summary>
        public UserControl Page
        {
            get { return this; }
        }

        /// <summary>
        /// Gets whether the page is valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // Always succeeds. Reading it replaces the stored time slots with exactly the
                // selector's single period.
                m_wizardState.TimeSlots.Clear();
                m_wizardState.TimeSlots.Add(m_PeriodSelector.Period);

                return true;
            }
        }

        /// <summary>
        /// Fires the <see cref="PageStateChanged"/> event.
        /// </summary>
        /// <param name="allowNext">if set to <c>true</c> the next page is available.</param>
        private void FirePageStateChanged(bool allowNext)
        {
            if (PageStateChanged != null)
            {
                PageStateChanged(this, new PageStateChangedEventArgs(allowNext));
            }
        }

        [field: NonSerialized]
        public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

        #endregion


        /// <summary>
        /// Determines the maximum period available for all selected devices.
        /// </summary>
        private void DetermineMaximumPeriod()
        {
            IStructuralDatabaseLayer structuralLayer = this.m_wizardState.DatabaseService.StructuralDatabaseLayer;
            // Without a structural layer nothing is computed, and m_maximumPeriod keeps its
            // previous value.
            if (structuralLayer == null)
            {
                return;
            }
                
            // Reset so that the union is built only from the current device selection.
            this.m_maximumPeriod = null;
            try
            {
                foreach (IDevice device in this.m_wizardState.SelectedDevices)
                {
                    IPeriod period = structuralLayer.GetDeviceRange(device);
                    if (period != null)
                    {
                        // For UTC-capable devices, both ends are converted from UTC to device time
                        // before merging, so all ranges are compared in device time.
                        if (UtcConverter.DeviceSupportsUtc(device.DeviceType))
                        {
                            UtcConverter converter = new UtcConverter(device);
                            period.StartTime = converter.UtcToDeviceTime(period.StartTime);
                            period.StopTime = converter.UtcToDeviceTime(period.StopTime);
                        }

                        // The first range found becomes the union object itself, and later ranges
                        // widen it in place. Example: ranges of 08:00–12:00 and 14:00–15:00 give a
                        // union of 08:00–15:00, so the gap between them is included.
                        if (this.m_maximumPeriod == null)
                        {
                            this.m_maximumPeriod = period;
                        }
                        else
                        {
                            if (period.StartTime < this.m_maximumPeriod.StartTime)
                            {
                                this.m_maximumPeriod.StartTime = period.StartTime;
                            }
                            if (this.m_maximumPeriod.StopTime < period.StopTime)
                            {
                                this.m_maximumPeriod.StopTime = period.StopTime;
                            }
                        }
                    }
                }
            }
            catch (DatabaseException e)
            {
                // Shows the exception dialog; the union built from the devices read before the
                // error stays in m_maximumPeriod.
                ExceptionDialog.Show(this, e);
            }
        }



        #region Events

        /// <summary>
        /// Called when the period selectors range changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Details about the event.</param>
        private void OnPeriodSelectorRangeChanged(object sender, RangeChangedEventArgs e)
        {
            // Next follows the selector's own validity flag.
            FirePageStateChanged(e.IsValid);

            // Adjust the period in case the range is changed to the maximum range and the current period doesn't match
            if (m_PeriodSelector.Period.Range == PeriodRange.Maximum && m_maximumPeriod != null)
            {
                // Assigns a new Period that copies both ends of the union and is marked Maximum,
                // so choosing Maximum shows the full available range.
                IPeriod period = new Period(m_maximumPeriod.StartTime, m_maximumPeriod.StopTime);
                period.Range = PeriodRange.Maximum;

                m_PeriodSelector.Period = period;
            }
        }

        #endregion

        #region UserControl implementation

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// True if managed resources should be disposed; otherwise, false. 
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container when one exists, then lets the base class release
            // the table and the selector.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            m_PeriodSelector = new Jalvirio.Fdm.Common.SharedUserInterfaces.PeriodSelector.PeriodSelector();
            m_table = new System.Windows.Forms.TableLayoutPanel();
            m_table.SuspendLayout();
            SuspendLayout();
            // 
            // m_PeriodSelector
            // 
            this.m_PeriodSelector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_PeriodSelector.Location = new System.Drawing.Point(3, 3);
            this.m_PeriodSelector.MaxStopTime = null;
            this.m_PeriodSelector.MinRange = null;
            this.m_PeriodSelector.MinStartTime = null;
            this.m_PeriodSelector.Name = "m_PeriodSelector";
            this.m_PeriodSelector.Size = new System.Drawing.Size(744, 55);
            this.m_PeriodSelector.TabIndex = 2;
            // 
            // m_table
            // 
            this.m_table.AutoScroll = true;
            this.m_table.ColumnCount = 1;
            this.m_table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.m_table.Controls.Add(this.m_PeriodSelector, 0, 0);
            this.m_table.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_table.Location = new System.Drawing.Point(0, 0);
            this.m_table.Name = "m_table";
            this.m_table.RowCount = 1;
            this.m_table.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.m_table.Size = new System.Drawing.Size(750, 70);
            this.m_table.TabIndex = 3;
            // 
            // BinarySelectTimeSlotPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_table);
            this.Name = "BinarySelectTimeSlotPage";
            this.Size = new System.Drawing.Size(750, 70);
            m_table.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
