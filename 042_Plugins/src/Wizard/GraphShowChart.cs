/*
 * Hosts a chart built by GraphGenerator inside a user control and places a grouped, checkable
 * legend panel beside it. Activate must run first: it picks the data integrity mode, builds the
 * chart, groups the chart's legend entries by device, optional configuration name and period, and
 * creates the legend panel. The zoom, resize and setup methods later update that panel. Clicks and
 * check changes in the panel flow back into the chart series and their channel setup states, after
 * which legend colors are recomputed and ChannelSetupChanged is raised. Several generator events
 * are relayed to this control's own subscribers with this control as sender.
 */
namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
    #region NameSpaces

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Jalvirio.Fdm.Common.BusinessEntities.Tables;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Interfaces.Events;
    using Jalvirio.Fdm.Common.Interfaces.TemplateService;
    using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
    using Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization;
    using Jalvirio.Fdm.Plugin.Visualization.Wizard.ChannelSetUp;
    using Jalvirio.Fdm.Plugin.Visualization.Wizard.ChartLegend;
    using Dundas.Charting.WinControl;
    using CommonSelections = Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
    using CommonVisualization = Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization;
    using System.Security.Permissions;
    using System.Drawing;
    using System.IO;
    using Infragistics.Win.Printing;
    using System.ComponentModel;

    #endregion

    /// <summary>
    /// Wraps one GraphGenerator. Most properties and actions delegate straight to it, while this
    /// class owns the legend panel and keeps it in step with the chart's series.
    /// </summary>
    public class GraphShowChart : UserControl
    {
        #region Fields

        /// <summary>
        /// Created once in the constructor and never replaced; it supplies the chart control that
        /// Activate adds to Controls, and it is disposed together with this control.
        /// </summary>
        private readonly GraphGenerator _graph;

        /// <summary>
        /// Supplies the fallback data integrity settings, the selected configurations used for name
        /// prefixing, and the sink for progress reports.
        /// </summary>
        private readonly VisuWizardState _visuWizardState;

        /// <summary>
        /// Null until Activate runs. ZoomIn, ZoomOut, ResetZoom, the resize methods, legend color
        /// refresh and the axis view handler all use it without a null check, so they require
        /// Activate first; only the legend visibility handler tolerates null.
        /// </summary>
        private ChartLegendGroup _legendGroup;

        private IContainer components;

        private ImageList m_ImageList;

        #endregion

        #region Events

        /// <summary>
        /// Raised with this control as sender whenever the generator reports a value cursor change.
        /// </summary>
        public event EventHandler<ValueCursorChangedEventArgs> ValueCursorChanged;

        /// <summary>
        /// Raised after channel formatting or enabled state changes: from ApplyChannelsSetUp, from
        /// a channel dialog closed with OK, and after every legend check change.
        /// </summary>
        public event EventHandler<EventArgs> ChannelSetupChanged;

        public event EventHandler<ShowChartButtonsChangedEventArgs> ChartButtonsSetupChanged;

        #endregion

        #region Properties

        public bool IsMultiAxisYEnabled { get; set; }

        /// <summary>
        /// This and the following properties read straight through to the generator, so they
        /// reflect whatever chart it currently holds.
        /// </summary>
        public bool IsSeriesLegendEnabled
        {
            get
            {
                return _graph.IsSeriesLegendEnabled;
            }
        }

        public bool ValueCursorEnabled
        {
            get
            {
                return _graph.ValueCursorEnabled;
            }
            set
            {
                _graph.ValueCursorEnabled = value;
            }
        }

        public IChartSetUpState ChartState
        {
            get
            {
                return _graph.ChartState;
            }
        }

        public IVisualizationZoomPosition ZoomPosition
        {
            get
            {
                return _graph.ZoomPosition;
            }
        }

        public IDictionary<string, IChannelSetUpState> ChannelSetUpStates
        {
            get
            {
                return _graph.ChannelSetUpStates;
            }
        }

        public IList<IPeriod> VisibleTimeRanges
        {
            get
            {
                return _graph.VisibleTimeRanges;
            }
        }

        #endregion

        #region Constructor and Destructor

        /// <summary>
        /// The initializers hold relative paths; the constructor replaces both with absolute paths
        /// under the application base directory, so the check images do not depend on the current
        /// working directory.
        /// </summary>
        readonly string _imageChecked = "Resources\\chk_checked.png";

        readonly string _imageUnchecked = "Resources\\chk_unchecked.png";

        public GraphShowChart(VisuWizardState visuWizardState)
        {
            string path = AppDomain.CurrentDomain.BaseDirectory;

            _imageChecked = Path.Combine(path, @"Resources\chk_checked.png");
            _imageUnchecked = Path.Combine(path, @"Resources\chk_unchecked.png");

            InitializeComponent();

            _visuWizardState = visuWizardState;

            // Generator events are subscribed before any chart is built, so progress raised during
            // Activate's CreateChart call already reaches the wizard state.
            _graph = new GraphGenerator();
            _graph.Chart.MouseDown += OnChartMouseDown;
            _graph.ValueCursorChanged += OnGraphValueCursorChanged;
            _graph.Progress += OnProgress;
            _graph.ShowChartLegendChanged += OnShowChartLegendChanged;
            _graph.ChartButtonsChanged += OnChartButtonsChanged;
            _graph.ChartAxisViewChanged += OnChartAxisViewChangedHandler;
            _graph.OnSpecialExportClicked += OnSpecialExportClicked;
        }

        /// <summary>
        /// Disposes the generator and the designer container only on an explicit dispose, then lets
        /// the base class release the control itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_graph != null)
                {
                    _graph.Dispose();
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Builds the chart and the legend panel from scratch. eventManager, dataManager2 and
        /// setupState must be non-null, while zoomPosition is passed on without a check.
        /// </summary>
        public void Activate(EventDataManager2 eventManager, IDataManager2 dataManager2, IChartSetUpState setupState,
            IVisualizationZoomPosition zoomPosition)
        {
            if (eventManager == null)
            {
                throw new ArgumentNullException("eventManager");
            }

            if (dataManager2 == null)
            {
                throw new ArgumentNullException("dataManager2");
            }

            if (setupState == null)
            {
                throw new ArgumentNullException("setupState");
            }

            //
            // Setup DataIntegrityType for chart calculations.
            // Priority:
            // ---------
            //  dataManager2
            //  eventManager
            //  visuWizardState.DataIntegrityConfigurations
            //  visuWizardState.DataIntegrityBatches
            var dataIntegrityType = dataManager2.DataIntegrity;
            // The first value other than NoCheck in the order dataManager2, eventManager,
            // configurations, batches wins. For example, if both managers report NoCheck but the
            // configurations setting does not, that setting is used and the batches setting is
            // never consulted.
            if (dataIntegrityType == VisualizationDataIntegrityType.NoCheck &&
                eventManager.DataIntegrity != VisualizationDataIntegrityType.NoCheck)
            {
                dataIntegrityType = eventManager.DataIntegrity;
            }
            if (dataIntegrityType == VisualizationDataIntegrityType.NoCheck &&
                _visuWizardState.DataIntegrityConfigurations != VisualizationDataIntegrityType.NoCheck)
            {
                dataIntegrityType = _visuWizardState.DataIntegrityConfigurations;
            }
            if (dataIntegrityType == VisualizationDataIntegrityType.NoCheck &&
                _visuWizardState.DataIntegrityBatches != VisualizationDataIntegrityType.NoCheck)
            {
                dataIntegrityType = _visuWizardState.DataIntegrityBatches;
            }

            _graph.CreateChart(eventManager, dataManager2, zoomPosition, setupState, dataIntegrityType);
            _graph.Chart.Dock = DockStyle.Fill;
            // The chart's first legend is hidden, but its custom items are still read below and
            // shown in the legend panel instead.
            _graph.Chart.Legends[0].Enabled = false;

            // Reset Controls.
            Controls.Clear();
            // Controls was cleared just above, so the chart and the new legend panel appear once,
            // even when Activate runs again.
            Controls.Add(_graph.Chart);

            // Holds the text of the latest header row while walking the legend items; each series
            // row that opens a new group takes this text as its time range.
            var sameIdentifier = string.Empty;
            var legendItem = new List<CustomLegendItem>();
            var chartLegendDictionary = new Dictionary<string, CustomGroupItem>();
            // chartLegendDictionary maps a channel key to its canonical group item;
            // legendGroupDictionary maps that group item to the panel entry collecting its legend
            // rows.
            var legendGroupDictionary = new Dictionary<CustomGroupItem, CustomLegendItem>();
            var customGroupItemCollection = new CustomGroupItemCollection();

            CustomGroupItem groupItem;
            int position;

            // Each channel is mapped to a shared group item: channels with the same device, the
            // same period and, when configuration names are appended, the same configuration name
            // share one instance. Dictionary.Add throws if a channel key occurs in more than one
            // measurement group.
            foreach (var measurementGroup in dataManager2.MeasurementGroups)
            {
                foreach (var chanel in measurementGroup.ChannelList)
                {
                    groupItem = new CustomGroupItem(chanel, measurementGroup.Period);
                    position = customGroupItemCollection.IndexOf(groupItem);

                    if (position == -1)
                    {
                        customGroupItemCollection.Add(groupItem);
                    }
                    else
                    {
                        // The stored instance is reused because CustomGroupItem does not override
                        // Equals or GetHashCode, so legendGroupDictionary below matches group
                        // items by reference only.
                        groupItem = customGroupItemCollection[position];
                    }

                    chartLegendDictionary.Add(chanel.Key, groupItem);
                }
            }

            var prependConfigurationName = AppendConfigurationNameHelper.AppendNecessary(
                _visuWizardState.SelectedConfigurations);

            // Walks the hidden legend's custom items in order. Rows whose first cell is text act
            // as headers; all other rows are series rows tagged with their Series.
            foreach (LegendItem legendItem1 in _graph.Chart.Legends[0].CustomItems)
            {
                if (legendItem1.Cells[0].CellType == LegendCellType.Text)
                {
                    sameIdentifier = legendItem1.Cells[0].Text;

                    continue;
                }

                var configurationName = string.Empty;
                // With prefixing on, a third cell reading "CfgA: Speed" yields the configuration
                // name "CfgA"; text without ": " leaves the name empty.
                if (prependConfigurationName &&
                    legendItem1.Cells[2].Text.Contains(": "))
                {
                    configurationName = legendItem1.Cells[2].Text.Substring(0,
                        legendItem1.Cells[2].Text.IndexOf(": ", StringComparison.OrdinalIgnoreCase));
                }

                // Get the channel key from the series name
                var separatedName = ((Series)legendItem1.Tag).Name.Split('_');
                // The series name must split on underscores into at least three parts, the third
                // being a key of chartLegendDictionary; for "x_y_17" the key is "17". Fewer parts
                // throw IndexOutOfRangeException, and an unknown key throws KeyNotFoundException.
                var databaseId = separatedName[2];
                var customGroupItem = chartLegendDictionary[databaseId];

                // The first series row of a group creates its entry with the current configuration
                // name and header text. Later rows of the same group are appended to that entry
                // even if a different header came before them.
                if (legendGroupDictionary.ContainsKey(customGroupItem))
                {
                    legendGroupDictionary[customGroupItem].LegendItems.Add(legendItem1);
                }
                else
                {
                    var customLegendItem = new CustomLegendItem(configurationName, sameIdentifier);
                    customLegendItem.LegendItems.Add(legendItem1);
                    legendItem.Add(customLegendItem);
                    legendGroupDictionary.Add(customGroupItem, customLegendItem);
                }
            }
            // A new panel is created on every Activate; it takes its height, checksum text and
            // reduce-data text from the freshly built chart.
            _legendGroup = new ChartLegendGroup();

            // Setup Chart ChartLegendGroup height | InvalidCheckSum | ReduceData
            _legendGroup.SetHeight(_graph.Chart.Height);
            _legendGroup.SetInvalidCheckSum(_graph.GetInvalidCheckSumString());
            _legendGroup.SetReduceData(_graph.GetReduceDataString());

            _legendGroup.CheckChanged += OnLegendItemCheckChangedEventHandler;
            _legendGroup.LegendItemClick += OnLegendItemClickEventHandler;


            // Entries are added in the order their first series row appeared. The time-range flag
            // is set only when a header text was seen before that row.
            foreach (var chartLegendGroupItem in legendItem)
            {
                _legendGroup.AddLegendItems(chartLegendGroupItem.DeviceName,
                    !string.IsNullOrEmpty(chartLegendGroupItem.TimeRange), chartLegendGroupItem.TimeRange,
                    chartLegendGroupItem.LegendItems);
            }

            _legendGroup.FillUpBlankHeight();
            _legendGroup.Dock = DockStyle.Right;

            Controls.Add(_legendGroup);
            // Initial visibility comes from the setup state; later changes arrive through
            // OnShowChartLegendChanged.
            _legendGroup.Visible = setupState.ShowLegend;

            _graph.SetDisplayArea();
        }

        public void Highlight(IList<DateTime> timeStamps, IList<IPeriod> periods)
        {
            _graph.Highlight(timeStamps, periods);
        }

        public void ZoomIn()
        {
            _graph.ZoomIn();
            // The reduce-data text is read again from the generator after each zoom step so the
            // panel matches the new view; ZoomOut and ResetZoom do the same.
            _legendGroup.SetReduceData(_graph.GetReduceDataString());
        }

        public void ZoomOut()
        {
            _graph.ZoomOut();
            _legendGroup.SetReduceData(_graph.GetReduceDataString());
        }

        public void ResetZoom()
        {
            _graph.ResetZoom();
            _legendGroup.SetReduceData(_graph.GetReduceDataString());
        }

        public void EnableValueCursor()
        {
            _graph.EnableValueCursor();
        }

        public void ApplyChartSetUp()
        {
            _graph.ApplyChartSetUp();
        }

        /// <summary>
        /// Applies formatting to all channels, then the Y axis settings, then recomputes legend
        /// colors from the new formatting before notifying listeners, so subscribers see the final
        /// state.
        /// </summary>
        public void ApplyChannelsSetUp()
        {
            _graph.ApplyChannelFormatting();
            _graph.ApplySettingsToYAxis();

            RefreshLegendColor();

            RaiseChannelSetupChanged();
        }

        /// <summary>
        /// Stops the panel from filling its blank height while the host resizes; StopMaxMinResize
        /// turns it back on. Both require Activate to have run.
        /// </summary>
        public void StartMaxMinResize()
        {
            _legendGroup.AllowFillUpBlankHeight = false;
        }

        public void StopMaxMinResize()
        {
            _legendGroup.AllowFillUpBlankHeight = true;
        }

        #endregion

        #region Methods

        [UIPermissionAttribute(SecurityAction.LinkDemand, Window = UIPermissionWindow.AllWindows)]
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Returning false leaves Left and Right unhandled as dialog keys, so they are not used
            // for focus navigation and reach the chart's normal key processing instead.
            if (keyData == Keys.Left || keyData == Keys.Right)
            {
                return false;
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Forwards generator progress to the wizard state unchanged.
        /// </summary>
        private void OnProgress(object sender, ProgressEventArgs e)
        {
            _visuWizardState.SendProgress(e.Progress, e.Sender, e.InformationText);
        }

        private void OnShowChartLegendChanged(object sender, ShowChartLegendChangedEventArgs e)
        {
            if (_legendGroup != null)
            {
                _legendGroup.Visible = e.ShowLegend;
            }
        }

        /// <summary>
        /// Relays the generator's button setup change with this control as sender.
        /// </summary>
        private void OnChartButtonsChanged(object sender, ShowChartButtonsChangedEventArgs e)
        {
            if (ChartButtonsSetupChanged != null)
            {
                ChartButtonsSetupChanged(this, e);
            }
        }

        private void OnGraphValueCursorChanged(object sender, ValueCursorChangedEventArgs e)
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            var valueCursorChanged = ValueCursorChanged;
            if (valueCursorChanged == null)
            {
                return;
            }

            valueCursorChanged(this, e);
        }

        private void OnLegendItemCheckChangedEventHandler(object sender, LegendItemCheckEventArgs args)
        {
            SelectLegendItem(args.ChartLegendItem);
        }

        private void OnLegendItemClickEventHandler(object sender, LegendItemCheckEventArgs args)
        {
            ChangeChannelSettings(args.ChartLegendItem);
        }

        /// <summary>
        /// Axis view changes such as scrolling alter which data is reduced, so the panel text is
        /// refreshed; this needs Activate to have run.
        /// </summary>
        private void OnChartAxisViewChangedHandler(object sender, ViewEventArgs args)
        {
            _legendGroup.SetReduceData(_graph.GetReduceDataString());
        }

        private void OnChartMouseDown(object sender, MouseEventArgs e)
        {
            HitTestResult result = _graph.Chart.HitTest(e.X, e.Y);

            // Only clicks that hit a Y sub axis matter; other hits and empty space are ignored.
            if (result == null || result.Object == null || !(result.Object is SubAxis))
            {
                return;
            }

            // Turns off the major grid of every sub axis on both Y axes in every chart area, then
            // enables it for the clicked one, so exactly one sub axis grid shows afterward.
            foreach (ChartArea chartArea in _graph.Chart.ChartAreas)
            {
                foreach (SubAxis subAxis in chartArea.AxisY.SubAxes)
                {
                    subAxis.MajorGrid.Enabled = false;
                }

                foreach (SubAxis subAxis in chartArea.AxisY2.SubAxes)
                {
                    subAxis.MajorGrid.Enabled = false;
                }
            }
            ((SubAxis)result.Object).MajorGrid.Enabled = true;
        }

        /// <summary>
        /// Opens the channel setup dialog for the clicked legend row's series and applies the
        /// edited setup state on OK.
        /// </summary>
        private void ChangeChannelSettings(ChartLegendItem chartLegendItem)
        {
            var series = (Series)chartLegendItem.LegendItem.Tag;
            var channelSetUp = _graph.GetChannelSetUpState(series.Name);
            bool scanChanged;
            DialogResult dialogResult;
            // ScanChanged is read before the using block disposes the dialog.
            using (var channelSetUpHostPage =
                new ChannelSetUpHostPage(channelSetUp, chartLegendItem.LegendItem.Cells[2].Text, null))
            {
                channelSetUpHostPage.ShowInTaskbar = false;

                dialogResult = channelSetUpHostPage.ShowDialog(_graph.Chart);
                scanChanged = channelSetUpHostPage.ScanChanged;
            }
         
            if (dialogResult == DialogResult.OK)
            {
                // The legend row color is recomputed from the series and the newly chosen channel
                // color.
                chartLegendItem.LegendColor =
                    ChartColors.CalculateSeriesColor(series, channelSetUp.Formatting.Color);

                _graph.ApplyChannelFormatting(series);
                // Y axis settings are reapplied only when the dialog reports a scan change;
                // otherwise only this series' formatting is redone.
                if (scanChanged)
                {
                    _graph.ApplySettingsToYAxis();
                }

                RefreshLegendColor();

                RaiseChannelSetupChanged();
            }
            else
            {
                // On any result other than OK, an autoscaled channel gets its Minimum and Maximum
                // cleared to NaN.
                if (channelSetUp.Scale.AutoScale)
                {
                    channelSetUp.Scale.Minimum = double.NaN;
                    channelSetUp.Scale.Maximum = double.NaN;
                }
            }
        }

        /// <summary>
        /// Applies a legend check change to its series, refreshes sub axes, background and display
        /// area, then reconciles the check box with the series state.
        /// </summary>
        private void SelectLegendItem(ChartLegendItem chartLegendItem)
        {
            var legendItem = chartLegendItem.LegendItem;
            var series = (Series)legendItem.Tag;

            // Enable or disable corresponding channel.
            UpdateChannelEnabledState(legendItem, chartLegendItem.IsChecked);

            // Disable sub axes, when there are no channels associated.
            _graph.DisableUselessSubAxesY();
            // Sub axes are refreshed before the display area is recomputed, so the layout uses the
            // final set of visible axes.
            _graph.ActiveBackground();

            _graph.SetDisplayArea();

            // Force update in case channel is rejected to be checked.
            if (chartLegendItem.IsChecked != series.Enabled)
            {
                // If the series did not take the requested state, the check box is reset to match
                // it. Detaching the handler while IsChecked is set keeps any CheckChanged raised
                // by that assignment from re-entering this method.
                _legendGroup.CheckChanged -= OnLegendItemCheckChangedEventHandler;
                chartLegendItem.IsChecked = series.Enabled;
                _legendGroup.CheckChanged += OnLegendItemCheckChangedEventHandler;
                UpdateChannelEnabledState(legendItem, series.Enabled);
            }

            RaiseChannelSetupChanged();
        }

        /// <summary>
        /// Keeps Series.Enabled, the check image in the row's first cell and the channel setup's
        /// Visible flag in step for one series, then mirrors the state to the matching item in the
        /// second legend.
        /// </summary>
        private void UpdateChannelEnabledState(LegendItem legendItem, bool enable)
        {
            var series = (Series)legendItem.Tag;
            var channelSetUp = _graph.GetChannelSetUpState(series.Name);
            if (enable)
            {
                // Channel is now enabled.
                series.Enabled = true;

                legendItem.Cells[0].Image = _imageChecked;
                legendItem.Cells[0].ImageTranspColor = Color.Red;
                channelSetUp.Visible = true;
            }
            else
            {
                // Channel is now disabled.
                series.Enabled = false;

                legendItem.Cells[0].Image = _imageUnchecked;
                legendItem.Cells[0].ImageTranspColor = Color.Red;
                channelSetUp.Visible = false;
            }

            // Update only channel legend with the same name.
            foreach (LegendItem legendItemCustom in _graph.Chart.Legends[1].CustomItems)
            {
                // Only the first item in the second legend whose Name equals the row's Name is
                // updated.
                if (legendItemCustom.Name == legendItem.Name)
                {
                    legendItemCustom.Enabled = series.Enabled;
                    break;
                }
            }
        }

        /// <summary>
        /// Recomputes colors for the custom items of both chart legends from each series and its
        /// configured channel color, skipping items without a Series tag, then lets the panel
        /// repaint its own entries.
        /// </summary>
        private void RefreshLegendColor()
        {
            Series series;
            foreach (LegendItem legendItem in _graph.Chart.Legends[0].CustomItems)
            {
                series = legendItem.Tag as Series;
                if (series != null)
                {
                    legendItem.Color = ChartColors.CalculateSeriesColor(series,
                        _graph.GetChannelSetUpState(series.Name).Formatting.Color);
                }
            }

            Series barSeries;
            foreach (LegendItem legendItem in _graph.Chart.Legends[1].CustomItems)
            {
                barSeries = legendItem.Tag as Series;
                if (barSeries != null)
                {
                    legendItem.Color = ChartColors.CalculateSeriesColor(barSeries,
                        _graph.GetChannelSetUpState(barSeries.Name).Formatting.Color);
                }
            }

            _legendGroup.RefreshLegendItemColor();
        }

        /// <summary>
        /// Uses the same local-copy pattern as the value cursor relay and passes EventArgs.Empty.
        /// </summary>
        private void RaiseChannelSetupChanged()
        {
            var channelSetupChanged = ChannelSetupChanged;
            if (channelSetupChanged == null)
            {
                return;
            }

            channelSetupChanged(this, EventArgs.Empty);
        }

        #endregion

        #region Special Export-Event

        public event EventHandler<ChartContextMenuExportEventArgs> OnStartSpecialExport;
        /// <summary>
        /// Relays the generator's special export request, with its arguments unchanged and this
        /// control as sender.
        /// </summary>
        private void OnSpecialExportClicked(object sender, ChartContextMenuExportEventArgs args)
        {
            if (OnStartSpecialExport != null)
            {
                OnStartSpecialExport(this, args);
            }
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Layout for the control itself: a default size of 800 by 250 with font-based scaling.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.m_ImageList = new ImageList(this.components);
            this.SuspendLayout();
            // 
            // m_ImageList
            // 
            this.m_ImageList.ColorDepth = ColorDepth.Depth8Bit;
            this.m_ImageList.ImageSize = new Size(16, 16);
            this.m_ImageList.TransparentColor = Color.Transparent;
            // 
            // GraphShowChart
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "GraphShowChart";
            this.Size = new Size(800, 250);
            this.ResumeLayout(false);
        }

        #endregion

        #region private

        /// <summary>
        /// One entry of the legend panel. Activate fills DeviceName with the configuration name,
        /// possibly empty, and TimeRange with the latest header text.
        /// </summary>
        private class CustomLegendItem
        {
            #region Constructors

            public CustomLegendItem(string deviceName, string timeRange)
            {
                this.DeviceName = deviceName;
                this.TimeRange = timeRange;
                this.LegendItems = new LegendItemsCollection();
            }

            #endregion Constructors

            #region Public Properties

            public string DeviceName { get; private set; }

            /// <summary>
            /// Collection for all LegendItems with the same device name and time range.
            /// </summary>
            public LegendItemsCollection LegendItems { get; private set; }

            public string TimeRange { get; private set; }

            #endregion Public Properties
        }

        /// <summary>
        /// Identifies a legend group. CompareTo returning zero is the only equality the collection
        /// below uses.
        /// </summary>
        private class CustomGroupItem : IComparable<CustomGroupItem>
        {
            #region Fields

            private readonly CombinedChannelInfo _channelInfo;

            private readonly IPeriod _period;

            #endregion Fields

            #region Constructors

            public CustomGroupItem(CombinedChannelInfo channelInfo, IPeriod period)
            {
                this._channelInfo = channelInfo;
                this._period = period;
            }

            #endregion Constructors

            #region Public Methods and Operators

            /// <summary>
            /// Compares device, configuration name and period.
            /// </summary>
            /// <param name="other">
            /// The other.
            /// </param>
            /// <returns>
            /// The comparison value.
            /// </returns>
            public int CompareTo(CustomGroupItem other)
            {
                // Compare device
                var comparer = this._channelInfo.Device.DatabaseId.CompareTo(other._channelInfo.Device.DatabaseId);
                if (comparer != 0)
                {
                    return comparer;
                }

                // Configuration names are compared only when this item's channel appends them,
                // using an ordinal, case-sensitive comparison.
                if (this._channelInfo.AppendConfigName)
                {
                    // Compare configuration name
                    var secondComparer = string.Compare(this._channelInfo.ConfigName, other._channelInfo.ConfigName, StringComparison.Ordinal);
                    if (secondComparer != 0)
                    {
                        return secondComparer;
                    }
                }

                // Compare period
                var periodComparer = new PeriodComparer();
                // When device and configuration name tie, the period ordering decides, and zero
                // means same period.
                return periodComparer.Compare(this._period, other._period);
            }

            #endregion Public Methods and Operators
        }

        /// <summary>
        /// A list that treats CompareTo returning zero as equality. Lookups scan linearly, Add
        /// skips an item equal to one already stored, and Insert, the indexer setter and CopyTo
        /// throw NotSupportedException.
        /// </summary>
        private class CustomGroupItemCollection : IList<CustomGroupItem>
        {
            #region Fields

            private readonly List<CustomGroupItem> _innerList = new List<CustomGroupItem>();

            #endregion Fields

            #region Public Methods and Operators

            /// <summary>
            /// Returns the first index whose item compares equal, or -1. Each call is linear, so
            /// grouping n channels can take on the order of n squared comparisons.
            /// </summary>
            public int IndexOf(CustomGroupItem item)
            {
                for (var i = 0; i < this._innerList.Count; i++)
                {
                    var currentItem = this._innerList[i];
                    if (currentItem.CompareTo(item) == 0)
                    {
                        return i;
                    }
                }

                return -1;
            }

            public void Insert(int index, CustomGroupItem item)
            {
                throw new NotSupportedException();
            }

            public void RemoveAt(int index)
            {
                this._innerList.RemoveAt(index);
            }

            public CustomGroupItem this[int index]
            {
                get
                {
                    return this._innerList[index];
                }
                set
                {
                    throw new NotSupportedException();
                }
            }

            /// <summary>
            /// An item equal to a stored one is dropped silently, so Count never grows for
            /// duplicates.
            /// </summary>
            public void Add(CustomGroupItem item)
            {
                if (this.IndexOf(item) == -1)
                {
                    this._innerList.Add(item);
                }
            }

            public void Clear()
            {
                this._innerList.Clear();
            }

            public bool Contains(CustomGroupItem item)
            {
                if (this.IndexOf(item) == -1)
                {
                    return false;
                }

                return true;
            }

            public void CopyTo(CustomGroupItem[] array, int arrayIndex)
            {
                throw new NotSupportedException();
            }

            public int Count
            {
                get
                {
                    return this._innerList.Count;
                }
            }

            public bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            /// <summary>
            /// Removes the stored instance that compares equal, which may differ from the passed
            /// object; List.Remove then finds it by reference.
            /// </summary>
            public bool Remove(CustomGroupItem item)
            {
                var index = this.IndexOf(item);
                if (index != -1)
                {
                    item = this._innerList[index];
                    return this._innerList.Remove(item);
                }

                return false;
            }

            public IEnumerator<CustomGroupItem> GetEnumerator()
            {
                return this._innerList.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return this._innerList.GetEnumerator();
            }

            #endregion Public Methods and Operators
        }

        #endregion
    }
}
