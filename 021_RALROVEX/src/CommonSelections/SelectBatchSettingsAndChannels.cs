/*
 * A wizard page control lets the user pick, per device configuration, batch settings and channels
 * and which value kinds (min, max, average, counter, status or instantaneous) to use, shown in a
 * multi-column Infragistics tree. Init builds the tree from the ConfigurationSelection list,
 * chooses between instantaneous mode and report mode, enables only the rows and cells allowed in
 * that mode, and then restores earlier selections from each configuration's SelectedChildren. User
 * clicks flow through OnCellValueChanged into ChangeChannelSelection, which spreads checks between
 * batch settings, their channels and the tri-state group nodes, and raises PageStateChanged so the
 * host can enable its next step. SaveSelectedChildren writes the tree's state back into the same
 * ConfigurationSelection objects. The methods share the tree, the mode flag m_isReportSelected and
 * the min-to-max envelope curve map, so Init must run before other members are used.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.BusinessEntities;
using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinEditors;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections
{
    using Visualization = Jalvirio.Fdm.Common.Resources.Visualization.Resources;
    public partial class SelectBatchSettingsAndChannels : UserControl
    {
        /// <summary>
        /// Raised with the result of IsSelectionAvailable, which tells the host whether the current
        /// selection is enough to continue.
        /// </summary>
        public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

        /// <summary>
        /// Column keys of the tree; every row gets a cell in each column. COLUMN_SELECTION is the
        /// row checkbox, ColumnId and ColumnType are hidden and read back by GetNodeId and
        /// GetNodeDeviceType, and the last five are value-kind checkboxes.
        /// </summary>
        private const string COLUMN_SELECTION = "ColumnSelection";
        private const string ColumnId = "COLUMN_ID";
        private const string ColumnTag = "COLUMN_TAG";
        private const string ColumnType = "COLUMN_TYPE";
        private const string ColumnDevicetypename = "COLUMN_DEVICETYPENAME";
        private const string ColumnMin = "COLUMN_MIN";
        private const string ColumnMax = "COLUMN_MAX";
        private const string ColumnAverage = "COLUMN_AVERAGE";
        /// <summary>
        /// Dual-purpose column: Counter in report mode and Status in instantaneous mode.
        /// UpdateTableColumns relabels it and GetSelectedChannelTypes maps it to the flag for the
        /// current mode.
        /// </summary>
        private const string ColumnStatusOrCounter = "COLUMN_STATUS";
        /// <summary>
        /// Dual-purpose column: Total counter in report mode and Instantaneous in instantaneous
        /// mode, relabeled and mapped the same way as the status/counter column.
        /// </summary>
        private const string ColumnInstantOrTotalCounter = "COLUMN_COUNTER";
        /// <summary>
        /// Suffixes for a configuration's two group node keys, built as "&lt;configuration
        /// key&gt;_&lt;suffix&gt;"; a configuration with DatabaseId 42 gets the channel group key
        /// "42_CHANNELGROUP". Lookups by these keys must format them the same way, with invariant
        /// culture.
        /// </summary>
        private const string CHANNELGROUP_KEY = "CHANNELGROUP";
        private const string BATCHGROUP_KEY = "BATCHGROUP";
        /// <summary>
        /// Created in Init; supplies the report option items and maps an option index to an
        /// analysis type for each configuration.
        /// </summary>
        private ReportTypesModel m_reportTypesModel;
        /// <summary>
        /// Index of the last valid, non-gray report option; -1 means none yet, which lets
        /// OnReportTypeChanged fall back to the instantaneous button when a gray option is clicked.
        /// </summary>
        private int m_optionSetOldIndex = -1;
        /// <summary>
        /// Mode flag: true while a report option is checked, false while the instantaneous button
        /// is. It decides column captions, which cells may be enabled, and how the two dual-purpose
        /// columns map to channel types.
        /// </summary>
        private bool m_isReportSelected;
        /// <summary>
        /// The collection passed to Init; SaveSelectedChildren writes into its elements and the
        /// tree's configuration rows carry them in Tag.
        /// </summary>
        private ICollection<ConfigurationSelection> m_configurations;
        /// <summary>
        /// Reentrancy guard for the two mode handlers: they set CheckedIndex on the option
        /// controls, which can raise change events again, and while the flag is set those nested
        /// calls return at once.
        /// </summary>
        private bool m_ignoreValueChanged;
        /// <summary>
        /// Passed to each ChannelSelectionModel created for the report and trend selectability
        /// checks.
        /// </summary>
        private IDatabaseService _databaseService;

        /// <summary>
        /// Maps each min envelope curve channel to its max partner. Max curves get no row of their
        /// own, so the min row stands for the pair, and this map supplies the max channel when
        /// enabling cells and when saving.
        /// </summary>
        private IDictionary<IAnalogChannel, IAnalogChannel> m_curvePair;
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectBatchSettingsAndChannels"/> class.
        /// </summary>
        public SelectBatchSettingsAndChannels()
        {
            InitializeComponent();
            // SetTreeProperties switches off automatic column sets before CreateTreeColumns adds
            // the fixed columns, so the tree shows only those.
            SetTreeProperties();
            CreateTreeColumns();
            // Keeps each column at least 20 pixels wide for cells and labels while auto-fit
            // resizes all columns.
            foreach (var column in m_TreeView.ColumnSettings.RootColumnSet.Columns)
            {
                column.LayoutInfo.MinimumCellSize = new System.Drawing.Size(20, 0);
                column.LayoutInfo.MinimumLabelSize = new System.Drawing.Size(20, 0);
            }

            // Using the designer size as the scroll minimum makes the control scroll rather than
            // shrink its content when the host is smaller.
            AutoScrollMinSize = Size;
        }

        /// <summary>
        /// helper method to initialize the selectable batch settings and channels
        /// </summary>
        /// <param name="configurations">list of ConfigurationSelection</param>
        /// <param name="databaseService">the database service object</param>
        public void Init(ICollection<ConfigurationSelection> configurations, IDatabaseService databaseService)
        {
            // Order matters: the curve map must exist before RebuildTree fills it, and the report
            // model must exist before InitializeReportTypeSelection reads its items and
            // instantaneous flag.
            _databaseService = databaseService;
            m_curvePair = new Dictionary<IAnalogChannel, IAnalogChannel>();
            m_configurations = configurations;
            m_reportTypesModel = new ReportTypesModel(databaseService, m_configurations);
            // The instantaneous button is only usable when the model reports instantaneous values
            // as available.
            m_instantaneousButton.Enabled = m_reportTypesModel.IsInstantaneousEnabled;

            // Sets m_isReportSelected and the checked option from the configurations' saved
            // analysis types before the tree is built.
            InitializeReportTypeSelection(configurations);
            RebuildTree();
            ResizeColumnWidth();

            // Running the handler for the chosen mode relabels the columns and enables the rows
            // allowed in that mode; the guard flag is still false here, so the handler runs in
            // full.
            if (m_isReportSelected)
            {
                OnReportTypeChanged(this, EventArgs.Empty);
            }
            else
            {
                OnMeasurementValuesSelected(this, EventArgs.Empty);
            }

            // Saved selections are restored only after the grid is enabled for the mode, because
            // SelectCell leaves disabled value cells unchecked. A List copy is passed because
            // LoadGridStates looks configurations up with List.Find.
            LoadGridStates(new List<ConfigurationSelection>(configurations));
            // Runs last so the final column layout reflects whether every configuration belongs to
            // a Probenehmer device.
            HideColumnsForProbenehmerDevices();
        }

        /// <summary>
        /// Gets the selected report type.
        /// </summary>
        public AnalysisType SelectedReportType
        {
            get
            {
                // In report mode this is the main report type of the checked option; otherwise
                // Instantaneous. The report row helpers pass it to the channel model to learn
                // which columns a channel allows.
                if (m_isReportSelected)
                {
                    return m_reportTypesModel.GetMainReportType(m_optionSet.CheckedIndex);
                }

                return AnalysisType.Instantaneous;
            }
        }

        /// <summary>
        /// Saves the selected channels and batch settings into the configuration selections
        /// </summary>
        public void SaveSelectedChildren()
        {
            // First pass resets every configuration: its selected children are cleared and its
            // analysis type is set from the checked option, per configuration, since one option
            // index can map to different types for different configurations.
            foreach (ConfigurationSelection confSelection in m_configurations)
            {
                confSelection.SelectedChildren.Clear();
                if (m_isReportSelected)
                {
                    confSelection.AnalysisType = m_reportTypesModel.GetSelectedAnalysisType(confSelection.Configuration, m_optionSet.CheckedIndex);
                }
                else
                {
                    confSelection.AnalysisType = AnalysisType.Instantaneous;
                }
            }

            // Second pass walks the tree three levels deep: configuration rows, their group nodes
            // (batch group and channel group), then the leaf rows under each group.
            foreach (var configurationNode in m_TreeView.Nodes)
            {

                var configSelection = GetConfigurationSelection(((ConfigurationSelection)configurationNode.Tag).Configuration.DatabaseId);

                // The configuration row's own checkbox is stored only for Probenehmer
                // configurations; for others IsConfigurationSelected becomes null.
                if (IsConfigSelectionAvailable(configurationNode))
                {
                   configSelection.IsConfigurationSelected = (bool)configurationNode.Cells[COLUMN_SELECTION].Value;
                }
                else
                {
                    configSelection.IsConfigurationSelected = null;
                }

                foreach (var node in configurationNode.Nodes)
                {
                    foreach (UltraTreeNode treeNode in node.Nodes)
                    {
                        // Only leaf rows whose selection box is checked are saved.
                        if ((bool)treeNode.Cells[COLUMN_SELECTION].Value)
                        {
                            var childTag = (ChildSelection)treeNode.Tag;
                            if (m_isReportSelected)
                            {
                                // In report mode a batch setting allowed for this configuration's
                                // analysis type is saved as it is, without value kinds, and the
                                // row is done.
                                if (childTag.DeviceType == DisplayDeviceTypes.BatchSettings)
                                {
                                    var batchSettings = childTag.BatchSettings;
                                    var analysisType = configSelection.AnalysisType;
                                    if (ChannelSelectionModel.CanSelectBatchSetting(batchSettings, analysisType))
                                    {
                                        configSelection.SelectedChildren.Add(childTag);
                                        continue;
                                    }
                                }

                                // Other rows in report mode are saved only when at least one value
                                // column is checked, carrying the flags built by
                                // GetSelectedChannelTypes.
                                if ((bool)treeNode.Cells[ColumnMin].Value || (bool)treeNode.Cells[ColumnMax].Value ||
                                    (bool)treeNode.Cells[ColumnAverage].Value || (bool)treeNode.Cells[ColumnInstantOrTotalCounter].Value ||
                                    (bool)treeNode.Cells[ColumnStatusOrCounter].Value)
                                {
                                    childTag.SelectedChannelTypes = GetSelectedChannelTypes(treeNode);
                                    configSelection.SelectedChildren.Add(childTag);
                                }
                            }
                            else
                            {
                                // In instantaneous mode every checked row is saved, even when none
                                // of its value columns is checked.
                                childTag.SelectedChannelTypes = GetSelectedChannelTypes(treeNode);
                                if (childTag.DeviceType == DisplayDeviceTypes.AnalogChannel)
                                {
                                    var analogChannel = (IAnalogChannel)childTag.Channel;
                                    // A min envelope row stands for two channels. When Max is
                                    // checked, a separate selection for the paired max channel
                                    // carrying only Max is added, and if Min is checked too the
                                    // min row keeps only Min. For example, Min|Max on the row
                                    // becomes Min on the min channel plus Max on the max channel.
                                    if (EnvelopeCurveHelper.IsCurveMin(analogChannel))
                                    {
                                        if ((childTag.SelectedChannelTypes & WizardChannelTypes.Max) == WizardChannelTypes.Max)
                                        {
                                            var curve = new ChildSelection(m_curvePair[analogChannel])
                                            {
                                                SelectedChannelTypes = WizardChannelTypes.Max
                                            };

                                            configSelection.SelectedChildren.Add(curve);
                                            if ((childTag.SelectedChannelTypes & WizardChannelTypes.Min) == WizardChannelTypes.Min)
                                            {
                                                childTag.SelectedChannelTypes = WizardChannelTypes.Min;
                                            }
                                        }
                                    }
                                }
                                // This is the same object as childTag, now carrying its computed
                                // channel types.
                                configSelection.SelectedChildren.Add((ChildSelection)treeNode.Tag);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fires the PageStateChanged event.
        /// </summary>
        public void FirePageStateChanged()
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot lead to invoking null.
            EventHandler<PageStateChangedEventArgs> eventHandler = PageStateChanged;
            if (eventHandler != null)
            {
                eventHandler(this, new PageStateChangedEventArgs(IsSelectionAvailable()));
            }
        }

        /// <summary>
        /// Sets the tree properties.
        /// </summary>
        private void SetTreeProperties()
        {
            m_TreeView.ViewStyle = ViewStyle.OutlookExpress;
            m_TreeView.ColumnSettings.AutoGenerateColumnSets = false;
            m_TreeView.ColumnSettings.RootColumnSet.ShowSortIndicators = DefaultableBoolean.True;
            m_TreeView.Override.CellClickAction = CellClickAction.EditAndSelectText;
            m_TreeView.ColumnSettings.AutoFitColumns = AutoFitColumns.ResizeAllColumns;
            m_TreeView.ColumnSettings.ColumnAutoSizeMode = ColumnAutoSizeMode.AllNodes;
            m_TreeView.ColumnSettings.AllowColMoving = Infragistics.Win.Layout.GridBagLayoutAllowMoving.None;
            m_TreeView.ColumnSettings.ActiveCellAppearance.BackColor = System.Drawing.SystemColors.Highlight;
            m_TreeView.ColumnSettings.ActiveCellAppearance.ForeColor = System.Drawing.SystemColors.HighlightText;
            m_TreeView.ColumnSettings.AllowSorting = DefaultableBoolean.False;
            m_TreeView.DrawsFocusRect = DefaultableBoolean.False;
            m_TreeView.HideSelection = false;
            m_TreeView.FullRowSelect = true;
            m_TreeView.ScrollBounds = ScrollBounds.None;
        }

        /// <summary>
        /// determines if the control has a valid selection to press the next button
        /// </summary>
        /// <returns>true, if a device or at least one channel is selected</returns>
        private bool IsSelectionAvailable()
        {
            // True when a checked Device row exists (its box is enabled only by
            // InitializeTrendSelection for Probenehmer configurations) or when an enabled channel
            // group holds a checked channel. In report mode a checked channel also needs at least
            // one checked value column. Batch rows do not count themselves; the channels they
            // check do.
            bool isSelectionAvailable = false;
            foreach (var confLine in m_TreeView.Nodes)
            {
                DisplayDeviceTypes type = GetNodeDeviceType(confLine);
                if (type == DisplayDeviceTypes.Device &&
                    ((Boolean)confLine.Cells[COLUMN_SELECTION].Value))
                {
                    isSelectionAvailable = true;
                }

                string channelGroupNodeKey = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_{1}", confLine.Key, CHANNELGROUP_KEY);
                // RebuildTree adds a channel group to every configuration row, so this lookup
                // expects the key to exist.
                var channelGroupNode = confLine.Nodes[channelGroupNodeKey];
                // A disabled channel group means InitializeGrid found no channel of this
                // configuration to enable in the current mode, so its channels are skipped.
                if (channelGroupNode.Cells[COLUMN_SELECTION].AllowEdit != AllowCellEdit.Disabled)
                {
                    foreach (var channelNode in channelGroupNode.Nodes)
                    {
                        if ((Boolean)channelNode.Cells[COLUMN_SELECTION].Value)
                        {
                            if (!m_isReportSelected)
                            {
                                isSelectionAvailable = true;
                            }
                            else if ((bool)channelNode.Cells[ColumnMin].Value || (bool)channelNode.Cells[ColumnMax].Value ||
                                     (bool)channelNode.Cells[ColumnAverage].Value ||
                                     (bool)channelNode.Cells[ColumnInstantOrTotalCounter].Value ||
                                     (bool)channelNode.Cells[ColumnStatusOrCounter].Value)
                            {
                                isSelectionAvailable = true;
                            }
                        }
                    }
                }
            }

            return isSelectionAvailable;
        }

        /// <summary>
        /// tells, if the configuration node is selectable or not
        /// </summary>
        /// <param name="configNode">the configuration node</param>
        /// <returns><c>true</c> if configuration node is selectable, otherwise <c>false</c></returns>
        private bool IsConfigSelectionAvailable(UltraTreeNode configNode)
        {
            // True only when a matching ConfigurationSelection exists and its parent device is a
            // Probenehmer; SaveSelectedChildren and InitializeTrendSelection use this to decide
            // whether the configuration row's own checkbox counts.
            var configSelection = GetConfigurationSelection(((ConfigurationSelection)configNode.Tag).Configuration.DatabaseId);

            if (configSelection == null)
            {
                return false;
            }

            if (configSelection.ParentDevice.DeviceType == DeviceType.Probenehmer)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Creates the columns for the TreeControl
        /// </summary>
        private void CreateTreeColumns()
        {
            // Column for the selection checkbox
            var column = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(COLUMN_SELECTION);
            // The caption is blank because the column only holds the row checkbox; checkbox
            // columns are editable on selected rows.
            column.Text = " ";
            column.AllowCellEdit = AllowCellEdit.SelectedAllowEdit;
            column.DataType = typeof(Boolean);

            // Column for the id, hidden by default
            column = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(ColumnId);
            column.Text = "ID";
            // GetNodeId reads this cell back; for leaf rows it holds the ChildNumber that
            // SelectChannelsOfBatch matches against batch channel numbers.
            column.DataType = typeof(Int32);
            column.Visible = false;

            // Column for name and tags
            column = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(ColumnTag);
            column.Text = SharedUserInterface.Str_Tag;
            column.DataType = typeof(String);

            // Column for the type, hidden by default
            column = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(ColumnType);
            // Stores a DisplayDeviceTypes value; GetNodeDeviceType parses the cell text back into
            // the enum, so the stored value must round-trip through its text.
            column.Text = "Type";
            column.DataType = typeof(String);
            column.CellAppearance.TextHAlign = HAlign.Center;
            column.Visible = false;

            // Column for the type name
            column = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(ColumnDevicetypename);
            column.Text = SharedUserInterface.Str_DeviceType;
            column.DataType = typeof(String);
            column.CellAppearance.TextHAlign = HAlign.Center;

            // Column for measurement value min
            column = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(ColumnMin);
            column.Text = SharedUserInterface.Str_Min;
            column.AllowCellEdit = AllowCellEdit.SelectedAllowEdit;
            column.DataType = typeof(Boolean);

            // Column for measurement value max
            column = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(ColumnMax);
            column.Text = SharedUserInterface.Str_Max;
            column.AllowCellEdit = AllowCellEdit.SelectedAllowEdit;
            column.DataType = typeof(Boolean);

            // Column for measurement value average
            column = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(ColumnAverage);
            column.Text = SharedUserInterface.Str_Average;
            column.AllowCellEdit = AllowCellEdit.SelectedAllowEdit;
            column.DataType = typeof(Boolean);

            // Column for measurement value status
            column = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(ColumnStatusOrCounter);
            column.Text = SharedUserInterface.Str_Status;
            column.AllowCellEdit = AllowCellEdit.SelectedAllowEdit;
            column.DataType = typeof(Boolean);

            // Column for measurement value counter
            column = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(ColumnInstantOrTotalCounter);
            column.Text = SharedUserInterface.Str_Counter;
            column.AllowCellEdit = AllowCellEdit.SelectedAllowEdit;
            column.DataType = typeof(Boolean);
        }

        /// <summary>
        /// When every configuration belongs to a Probenehmer device, the min, max, average and
        /// status/counter columns are hidden, otherwise shown; the instant/total counter column
        /// stays visible either way. Columns are then resized for the new layout.
        /// </summary>
        private void HideColumnsForProbenehmerDevices()
        {
            var hideColumns = AllProbenehmerDevices();
            m_TreeView.ColumnSettings.RootColumnSet.Columns[ColumnMin].Visible = !hideColumns;
            m_TreeView.ColumnSettings.RootColumnSet.Columns[ColumnMax].Visible = !hideColumns;
            m_TreeView.ColumnSettings.RootColumnSet.Columns[ColumnAverage].Visible = !hideColumns;
            m_TreeView.ColumnSettings.RootColumnSet.Columns[ColumnStatusOrCounter].Visible = !hideColumns;

            ResizeColumnWidth();
        }

        /// <summary>
        /// Returns true for an empty collection, because no element fails the check.
        /// </summary>
        private bool AllProbenehmerDevices()
        {
            foreach (var config in m_configurations)
            {
                if (config.ParentDevice.DeviceType != DeviceType.Probenehmer)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the selected channel types, based on the selected cells.
        /// </summary>
        /// <param name="treeNode">UltraTreeNode</param>
        /// <returns>The selected channel types</returns>
        private WizardChannelTypes GetSelectedChannelTypes(UltraTreeNode treeNode)
        {
            // Builds a flag set from the five value cells, mapping the dual-purpose columns by
            // mode. For example, Min and the instant/total counter column checked give
            // Min|TotalCounter in report mode and Min|Instantaneous in instantaneous mode. Using
            // Equals(true) means a cell holding a non-bool value counts as unchecked.
            WizardChannelTypes returnValue = WizardChannelTypes.None;
            if (treeNode.Cells[ColumnMin].Value.Equals(true))
            {
                returnValue |= WizardChannelTypes.Min;
            }

            if (treeNode.Cells[ColumnMax].Value.Equals(true))
            {
                returnValue |= WizardChannelTypes.Max;
            }

            if (treeNode.Cells[ColumnAverage].Value.Equals(true))
            {
                returnValue |= WizardChannelTypes.Average;
            }

            if (treeNode.Cells[ColumnInstantOrTotalCounter].Value.Equals(true))
            {
                if (m_isReportSelected)
                {
                    returnValue |= WizardChannelTypes.TotalCounter;
                }
                else
                {
                    returnValue |= WizardChannelTypes.Instantaneous;
                }
            }

            if (treeNode.Cells[ColumnStatusOrCounter].Value.Equals(true))
            {
                if (m_isReportSelected)
                {
                    returnValue |= WizardChannelTypes.Counter;
                }
                else
                {
                    returnValue |= WizardChannelTypes.Status;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// helper method to get the matching configuration selection
        /// </summary>
        /// <param name="configId">the configuration db id</param>
        /// <returns>the last configuration in the list of configurations with the given id. If no configuration is found with the given id, null is returned</returns>
        private ConfigurationSelection GetConfigurationSelection(long configId)
        {
            // Linear search that keeps overwriting the result, so with duplicate ids the last
            // match wins; null comes back when none match.
            ConfigurationSelection returnValue = null;
            foreach (var config in m_configurations)
            {
                if (configId == config.Configuration.DatabaseId)
                {
                    returnValue = config;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// helper method to initialize the report types
        /// </summary>
        /// <param name="configurations">all used configurations</param>
        private void InitializeReportTypeSelection(ICollection<ConfigurationSelection> configurations)
        {
            // at first clear the options and get the new available options
            m_optionSetOldIndex = -1;
            // Rebuilds the option list from the model; throughout the control, items drawn in gray
            // are treated as unavailable options.
            m_optionSet.Items.Clear();
            m_optionSet.BeginUpdate();
            var reportItems = m_reportTypesModel.ReportItems;
            foreach (var item in reportItems)
            {
                m_optionSet.Items.Add(item);
            }

            m_optionSet.EndUpdate();

            // is there a selected analysis type in the selected configurations?
            foreach (var conf in configurations)
            {
                // The first configuration whose saved type can be shown decides: Instantaneous
                // picks the instantaneous button when it is enabled, and any other type checks the
                // first non-gray option whose type for that configuration matches. Configurations
                // with General or with no matching option are passed over.
                var analysisType = conf.AnalysisType;
                if (analysisType == AnalysisType.General)
                {
                    continue;
                }

                if (analysisType == AnalysisType.Instantaneous && m_reportTypesModel.IsInstantaneousEnabled)
                {
                    m_isReportSelected = false;
                    m_instantaneousButton.CheckedIndex = 0;
                    // Unchecking the option set keeps only one of the two mode controls checked.
                    m_optionSet.CheckedIndex = -1;
                    return;
                }

                for (int i = 0; i < m_optionSet.Items.Count; i++)
                {
                    var item = m_optionSet.Items[i];
                    var itemType = m_reportTypesModel.GetSelectedAnalysisType(conf.Configuration, i);
                    if (item.Appearance.ForeColor != System.Drawing.Color.Gray && analysisType == itemType)
                    {
                        m_isReportSelected = true;
                        m_optionSetOldIndex = i;
                        m_optionSet.CheckedIndex = i;
                        return;
                    }
                }
            }

            // there is no selected analysis type at all, select the first option (instantaneous or missing values). If
            // there is a ra33 in the set of configurations, select the first option of external trigger
            if (m_reportTypesModel.IsInstantaneousEnabled)
            {
                m_isReportSelected = false;
                m_instantaneousButton.CheckedIndex = 0;
                m_optionSet.CheckedIndex = -1;
                return;
            }

            // From here on the control is in report mode; if every option is gray, none of the
            // loops below checks an option.
            m_isReportSelected = true;
            if (ConfigurationContainsRa33Device(configurations))
            {
                // Options whose main report type is external are preferred when a Ra33 modular
                // sensor is among the configurations.
                for (int i = 0; i < m_optionSet.Items.Count; i++)
                {
                    var item = m_optionSet.Items[i];
                    if (item.Appearance.ForeColor != System.Drawing.Color.Gray &&
                        m_reportTypesModel.GetMainReportType(i).IsExternal())
                    {
                        m_optionSetOldIndex = i;
                        m_optionSet.CheckedIndex = i;
                        return;
                    }
                }
            }

            for (int i = 0; i < m_optionSet.Items.Count; i++)
            {
                var item = m_optionSet.Items[i];
                if (item.Appearance.ForeColor != System.Drawing.Color.Gray)
                {
                    m_optionSetOldIndex = i;
                    m_optionSet.CheckedIndex = i;
                    return;
                }
            }
        }

        /// <summary>
        /// helper method, to check if in the set of configurations there is a ra33 device
        /// </summary>
        /// <param name="configurations">the set of configurations</param>
        /// <returns>true, if the set contains a device ra33, otherwise false</returns>
        private static bool ConfigurationContainsRa33Device(IEnumerable<ConfigurationSelection> configurations)
        {
            // True when any configuration's parent device is a ModularSensor with subtype Ra33;
            // false for an empty set.
            foreach (var conf in configurations)
            {
                if (conf.ParentDevice.DeviceType == DeviceType.ModularSensor)
                {
                    if (conf.ParentDevice.SubtypeInfo == SubDeviceType.Ra33)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// rebuilds the selectable tree
        /// </summary>
        private void RebuildTree()
        {
            // Produces, per configuration, a row keyed by its DatabaseId with an optional batch
            // group node and a channel group node beneath, and leaf rows under those. BeginUpdate
            // and EndUpdate suspend redrawing while the nodes are added.
            m_TreeView.BeginUpdate();
            m_TreeView.Nodes.Clear();
            foreach (var config in m_configurations)
            {
                var confLine = AddUltraTree(m_TreeView.Nodes, config.Configuration.DatabaseId, config.Name, DisplayDeviceTypes.Device, config.DeviceName);
                confLine.Tag = config;
                // This key is the prefix of the group node keys that later lookups rebuild with
                // string.Format, so it uses the same invariant-culture formatting.
                confLine.Key = (config.Configuration.DatabaseId).ToString(System.Globalization.CultureInfo.InvariantCulture);
                //group groupedBatchSettings with a node
                UltraTreeNode batchSettingsGroupNode = null;
                bool containsGroupedBatchSettings = false;
                // The batch group node is added only when this loop finds a batch setting with
                // IsGroupSetting false; the loop stops at the first such setting.
                foreach (IBatchSetting batchSetting in config.Configuration.BatchSettings)
                {
                    if (!batchSetting.IsGroupSetting)
                    {
                        containsGroupedBatchSettings = true;
                        break;
                    }
                }

                if (containsGroupedBatchSettings)
                {
                    var batchSettingsGroupNodeKey = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_{1}", confLine.Key, BATCHGROUP_KEY);
                    batchSettingsGroupNode = AddUltraTree(confLine.Nodes, 0, SharedUserInterface.Str_BatchGroup, DisplayDeviceTypes.BatchSettingsGroupNode, string.Empty);
                    batchSettingsGroupNode.Key = batchSettingsGroupNodeKey;
                    SetCellEnabled(batchSettingsGroupNode.Cells[COLUMN_SELECTION], true);
                }

                var channelGroupNodeKey = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_{1}", confLine.Key, CHANNELGROUP_KEY);
                var channelGroupNode = AddUltraTree(confLine.Nodes, 0, SharedUserInterface.Str_ChannelGroup, DisplayDeviceTypes.ChannelGroupNode, string.Empty);
                channelGroupNode.Key = channelGroupNodeKey;
                // The configuration row's own box starts disabled and both group boxes start
                // enabled; InitializeGrid later sets the real state for the current mode.
                SetCellEnabled(confLine.Cells[COLUMN_SELECTION], false);
                SetCellEnabled(channelGroupNode.Cells[COLUMN_SELECTION], true);

                foreach (var childSelection in config.AvailableChildren)
                {
                    UltraTreeNode curChild;
                    if (childSelection.DeviceType == DisplayDeviceTypes.BatchSettings)
                    {
                        // Batch setting rows go under the batch group node, so this relies on that
                        // node having been created for the configuration.
                        curChild = AddUltraTree(batchSettingsGroupNode.Nodes, childSelection.ChildNumber, childSelection.ChildName, childSelection.DeviceType, string.Empty);
                    }
                    else
                    {
                        if (childSelection.DeviceType == DisplayDeviceTypes.AnalogChannel)
                        {
                            var analogChannel = (IAnalogChannel)childSelection.Channel;
                            // Max envelope curves get no row; their min partner's row represents
                            // both. Dictionary.Add throws on a repeated key, so each min curve
                            // channel may appear only once per Init.
                            if (EnvelopeCurveHelper.IsCurveMax(analogChannel))
                            {
                                continue;
                            }
                            else if (EnvelopeCurveHelper.IsCurveMin(analogChannel))
                            {
                                var envelope = EnvelopeCurveHelper.GetCorrespondingEnvelopeCurve(config.AvailableChildren, analogChannel);
                                var channel = (IAnalogChannel)envelope.Channel;
                                m_curvePair.Add(analogChannel, channel);
                            }
                        }
                        curChild = AddUltraTree(channelGroupNode.Nodes, childSelection.ChildNumber, childSelection.ChildName, childSelection.DeviceType, string.Empty);
                    }

                    // The ChildSelection kept in Tag is the object SaveSelectedChildren and
                    // UpdateSelections later read back.
                    curChild.Tag = childSelection;
                }
            }

            m_TreeView.EndUpdate();
            // Expanding after EndUpdate shows every leaf row at once.
            m_TreeView.ExpandAll();
        }

        /// <summary>
        /// helper method to add new ultra tree to a tree node collection
        /// </summary>
        /// <param name="siblings">the tree nodes collection</param>
        /// <param name="lineId">the line id</param>
        /// <param name="tag">the device tag</param>
        /// <param name="type">the device type</param>
        /// <param name="deviceTypeName">the device type name</param>
        /// <returns>a new ultra tree</returns>
        private static UltraTreeNode AddUltraTree(TreeNodesCollection siblings, long lineId, string tag, DisplayDeviceTypes type, string deviceTypeName)
        {
            // Each new row starts with every checkbox false and all five value cells disabled; the
            // selection cell keeps the column's editable setting. The type cell stores the enum
            // value GetNodeDeviceType parses back, and double click expands or collapses the row.
            var returnValue = siblings.Add();
            returnValue.Cells[COLUMN_SELECTION].Value = false;
            returnValue.Cells[ColumnId].Value = lineId;
            returnValue.Cells[ColumnTag].Value = tag;
            returnValue.Cells[ColumnType].Value = type;
            returnValue.Cells[ColumnDevicetypename].Value = deviceTypeName;
            returnValue.Cells[ColumnMin].Value = false;
            returnValue.Cells[ColumnMax].Value = false;
            returnValue.Cells[ColumnAverage].Value = false;
            returnValue.Cells[ColumnInstantOrTotalCounter].Value = false;
            returnValue.Cells[ColumnStatusOrCounter].Value = false;

            returnValue.Cells[ColumnMin].AllowEdit = AllowCellEdit.Disabled;
            returnValue.Cells[ColumnMax].AllowEdit = AllowCellEdit.Disabled;
            returnValue.Cells[ColumnAverage].AllowEdit = AllowCellEdit.Disabled;
            returnValue.Cells[ColumnInstantOrTotalCounter].AllowEdit = AllowCellEdit.Disabled;
            returnValue.Cells[ColumnStatusOrCounter].AllowEdit = AllowCellEdit.Disabled;
            returnValue.Cells[0].Appearance.Image = 0;
            returnValue.Override.NodeDoubleClickAction = NodeDoubleClickAction.CollapseOrExpand;
            return returnValue;
        }

        /// <summary>
        /// sets the row enabled or disabled
        /// </summary>
        /// <param name="treeNode">the rows ultra tree node</param>
        /// <param name="isActivity">the rows activity</param>
        private void SetRowEnabled(UltraTreeNode treeNode, bool isActivity)
        {
            // Only the value cells the channel allows are affected, through SetRowProperty.
            SetRowProperty(treeNode, GridCellStateType.Enabled, isActivity);
        }

        /// <summary>
        /// Sets the property row property.
        /// </summary>
        /// <param name="treeNode">The tree node.</param>
        /// <param name="propertyType">Type of the property.</param>
        /// <param name="isTrue">if set to <c>true</c> [is true].</param>
        private void SetRowProperty(UltraTreeNode treeNode, GridCellStateType propertyType, bool isTrue)
        {
            // In report mode the allowed cells come from the channel model for the selected report
            // type, split by analog or digital row; other row types are left alone. In
            // instantaneous mode they come from the channel's AvailableChannelTypes, and a min
            // envelope row also gets its max partner's types applied, so it shows the union, e.g.
            // Min from the min curve plus Max from the max curve.
            if (m_isReportSelected)
            {
                if (DisplayDeviceTypes.AnalogChannel == GetNodeDeviceType(treeNode))
                {
                    SetAnalogReportRowProperty(treeNode, propertyType, isTrue);
                }
                if (DisplayDeviceTypes.DigitalChannel == GetNodeDeviceType(treeNode))
                {
                    SetDigitalReportRowProperty(treeNode, propertyType, isTrue);
                }
            }
            else
            {
                var child = treeNode.Tag as ChildSelection;
                if (child != null)
                {
                    var channel = child.Channel;
                    SetMeasurementValuesRowProperty(treeNode, channel, propertyType, isTrue);

                    if (channel.IsAnalog)
                    {
                        var analogChannel = (IAnalogChannel)channel;
                        if (EnvelopeCurveHelper.IsCurveMin(analogChannel))
                        {
                            SetMeasurementValuesRowProperty(treeNode, m_curvePair[analogChannel], propertyType, isTrue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method is used to gray out the measurement values columns in the wizard
        /// </summary>
        /// <param name="treeNode">The row which should be rechecked</param>
        /// <param name="channel">The channel of the row</param>
        /// <param name="propertyType">The cell state of the columns</param>
        /// <param name="isTrue">If the values can be changed</param>
        private void SetMeasurementValuesRowProperty(UltraTreeNode treeNode, IChannel channel, GridCellStateType propertyType, bool isTrue)
        {
            // Searches all configurations for available children of the same row type and the same
            // channel reference, and applies the state to each value cell whose flag that child
            // offers; cells for flags it lacks are left as they are. Instantaneous maps to the
            // instant/total counter column and Status to the status/counter column.
            foreach (ConfigurationSelection confSelection in m_configurations)
            {
                foreach (ChildSelection availableChannel in confSelection.AvailableChildren)
                {
                    if ((availableChannel.DeviceType == GetNodeDeviceType(treeNode)) &&
                        (availableChannel.Channel == channel))
                    {
                        if ((availableChannel.AvailableChannelTypes & WizardChannelTypes.Min) == WizardChannelTypes.Min)
                        {
                            SetCellProperty(treeNode, propertyType, ColumnMin, isTrue);
                        }

                        if ((availableChannel.AvailableChannelTypes & WizardChannelTypes.Max) == WizardChannelTypes.Max)
                        {
                            SetCellProperty(treeNode, propertyType, ColumnMax, isTrue);
                        }

                        if ((availableChannel.AvailableChannelTypes & WizardChannelTypes.Average) == WizardChannelTypes.Average)
                        {
                            SetCellProperty(treeNode, propertyType, ColumnAverage, isTrue);
                        }

                        if ((availableChannel.AvailableChannelTypes & WizardChannelTypes.Instantaneous) == WizardChannelTypes.Instantaneous)
                        {
                            SetCellProperty(treeNode, propertyType, ColumnInstantOrTotalCounter, isTrue);
                        }

                        if ((availableChannel.AvailableChannelTypes & WizardChannelTypes.Status) == WizardChannelTypes.Status)
                        {
                            SetCellProperty(treeNode, propertyType, ColumnStatusOrCounter, isTrue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the analog report row property.
        /// </summary>
        /// <param name="treeNode">The tree node.</param>
        /// <param name="propertyType">Type of the property.</param>
        /// <param name="isTrue">if set to <c>true</c> [is true].</param>
        private void SetAnalogReportRowProperty(UltraTreeNode treeNode, GridCellStateType propertyType, bool isTrue)
        {
            var child = treeNode.Tag as ChildSelection;
            if (child != null)
            {
                var reportType = SelectedReportType;
                // A channel row sits under a group node under its configuration row, so two Parent
                // steps reach the ConfigurationSelection that holds the device.
                var configSelection = (ConfigurationSelection)treeNode.Parent.Parent.Tag;
                var device = configSelection.ParentDevice;

                var channelModel = new ChannelSelectionModel(_databaseService);
                // Returns a SelectableColumns flag set for this channel, device and report type;
                // only the flagged columns get the state.
                var selColNeeded = channelModel.GetSelectableColumnsForReport(child.Channel, device, reportType);

                if ((selColNeeded & SelectableColumns.ColumnMin) == SelectableColumns.ColumnMin)
                {
                    SetCellProperty(treeNode, propertyType, ColumnMin, isTrue);
                }

                if ((selColNeeded & SelectableColumns.ColumnMax) == SelectableColumns.ColumnMax)
                {
                    SetCellProperty(treeNode, propertyType, ColumnMax, isTrue);
                }

                if ((selColNeeded & SelectableColumns.ColumnAverage) == SelectableColumns.ColumnAverage)
                {
                    SetCellProperty(treeNode, propertyType, ColumnAverage, isTrue);
                }

                if ((selColNeeded & SelectableColumns.ColumnInstantOrTotalCounter) == SelectableColumns.ColumnInstantOrTotalCounter)
                {
                    SetCellProperty(treeNode, propertyType, ColumnInstantOrTotalCounter, isTrue);
                }

                if ((selColNeeded & SelectableColumns.ColumnStatusOrCounter) == SelectableColumns.ColumnStatusOrCounter)
                {
                    SetCellProperty(treeNode, propertyType, ColumnStatusOrCounter, isTrue);
                }
            }
            else
            {
                // Without a ChildSelection tag the state goes to all five value cells.
                SetCellProperty(treeNode, propertyType, ColumnMin, isTrue);
                SetCellProperty(treeNode, propertyType, ColumnMax, isTrue);
                SetCellProperty(treeNode, propertyType, ColumnAverage, isTrue);
                SetCellProperty(treeNode, propertyType, ColumnInstantOrTotalCounter, isTrue);
                SetCellProperty(treeNode, propertyType, ColumnStatusOrCounter, isTrue);
            }
        }

        /// <summary>
        /// Sets the digital report row property.
        /// </summary>
        /// <param name="treeNode">The tree node.</param>
        /// <param name="propertyType">Type of the property.</param>
        /// <param name="isTrue">if set to <c>true</c> [is true].</param>
        private void SetDigitalReportRowProperty(UltraTreeNode treeNode, GridCellStateType propertyType, bool isTrue)
        {
            var child = treeNode.Tag as ChildSelection;
            if (child != null)
            {
                var reportType = SelectedReportType;
                var configSelection = (ConfigurationSelection)treeNode.Parent.Parent.Tag;
                var device = configSelection.ParentDevice;

                var channelModel = new ChannelSelectionModel(_databaseService);
                var selColNeeded = channelModel.GetSelectableColumnsForReport(child.Channel, device, reportType);
                // When the model allows no column, the two counter cells get false instead of the
                // requested value, so enabling such a row leaves them disabled. Digital report
                // rows only ever touch these two columns, and rows without a ChildSelection tag
                // are left unchanged.
                if (selColNeeded == SelectableColumns.None)
                {
                    SetCellProperty(treeNode, propertyType, ColumnInstantOrTotalCounter, false);
                    SetCellProperty(treeNode, propertyType, ColumnStatusOrCounter, false);
                    return;
                }

                if ((selColNeeded & SelectableColumns.ColumnInstantOrTotalCounter) == SelectableColumns.ColumnInstantOrTotalCounter)
                {
                    SetCellProperty(treeNode, propertyType, ColumnInstantOrTotalCounter, isTrue);
                }

                if ((selColNeeded & SelectableColumns.ColumnStatusOrCounter) == SelectableColumns.ColumnStatusOrCounter)
                {
                    SetCellProperty(treeNode, propertyType, ColumnStatusOrCounter, isTrue);
                }
            }
        }

        /// <summary>
        /// Sets the cell property.
        /// </summary>
        /// <param name="treeNode">The tree node.</param>
        /// <param name="cellState">State of the cell.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="isTree">if set to <c>true</c> [is tree].</param>
        private static void SetCellProperty(UltraTreeNode treeNode, GridCellStateType cellState, string columnName, bool isTree)
        {
            // Applies one of three kinds of change to the named cell; any other state value does
            // nothing.
            if (cellState == GridCellStateType.ReadOnly)
            {
                SetCellReadOnly(treeNode.Cells[columnName], isTree);
            }

            if (cellState == GridCellStateType.Selection)
            {
                SetCellSelection(treeNode.Cells[columnName], isTree);
            }

            if (cellState == GridCellStateType.Enabled)
            {
                SetCellEnabled(treeNode.Cells[columnName], isTree);
            }
        }

        /// <summary>
        /// helper method to get the device type of a tree node
        /// </summary>
        /// <param name="treeNode">the ultra tree node</param>
        /// <returns>the device type of the tree node</returns>
        private static DisplayDeviceTypes GetNodeDeviceType(UltraTreeNode treeNode)
        {
            // Parses the hidden type cell's text back into the enum; Enum.Parse throws when the
            // text is not a member name.
            return (DisplayDeviceTypes)Enum.Parse(typeof(DisplayDeviceTypes), treeNode.Cells[ColumnType].Text);
        }

        /// <summary>
        /// helper method to get the id of a tree node
        /// </summary>
        /// <param name="treeNode">the ultra tree node</param>
        /// <returns>the device id of the tree node</returns>
        private static int GetNodeId(UltraTreeNode treeNode)
        {
            // Parses the hidden id cell as Int32 with invariant culture.
            return Int32.Parse(treeNode.Cells[ColumnId].Text, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// sets the cell to be enabled or disabled
        /// </summary>
        /// <param name="cell">the ultra tree node cell</param>
        /// <param name="isActive">true if the cell should be enabled</param>
        private static void SetCellEnabled(UltraTreeNodeCell cell, bool isActive)
        {
            // Besides changing editability this always clears the value, so enabling a cell also
            // unchecks it. Callers that want a checked cell must set the selection after enabling,
            // as SelectChannel does in report mode.
            cell.Node.Update();
            cell.Value = false;
            cell.AllowEdit = isActive ? AllowCellEdit.SelectedAllowEdit : AllowCellEdit.Disabled;
            cell.EndEdit(false);
        }

        /// <summary>
        /// sets the cell to be read only or not
        /// </summary>
        /// <param name="cell">the ultra tree node cell</param>
        /// <param name="isReadOnly">true if the cell should be read only</param>
        private static void SetCellReadOnly(UltraTreeNodeCell cell, bool isReadOnly)
        {
            // Read-only keeps the value but blocks editing; passing false restores normal editing
            // even on a cell that was disabled.
            cell.Node.Update();
            cell.AllowEdit = isReadOnly ? AllowCellEdit.ReadOnly : AllowCellEdit.SelectedAllowEdit;
            cell.EndEdit(false);
        }

        /// <summary>
        /// sets the cell to be selected or unselected
        /// </summary>
        /// <param name="cell">the ultra tree node cell</param>
        /// <param name="isSelect">true if the cell should be selected</param>
        private static void SetCellSelection(UltraTreeNodeCell cell, bool isSelect)
        {
            // Changes only the value; editability stays as it is, so a disabled cell can still be
            // checked this way.
            cell.Node.Update();
            cell.Value = isSelect;
            cell.EndEdit(false);
        }

        /// <summary>
        /// helper method to enable or disable the selection of batch setting groups and batch settings
        /// </summary>
        /// <param name="configNode">the configuration tree node</param>
        /// <param name="analysisType">the report type</param>
        private void EnableOrDisableBatchSelection(UltraTreeNode configNode, AnalysisType analysisType)
        {
            // Does nothing for configurations without a batch group. Each batch row is unchecked
            // and enabled only when CanSelectBatchSetting allows it for the analysis type; a batch
            // that cannot be selected also has its channels deselected. The group box is enabled
            // when at least one batch is selectable, and SetCellEnabled leaves it unchecked.
            var groupNodeKey = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_{1}", configNode.Key, BATCHGROUP_KEY);
            if (configNode.Nodes.Exists(groupNodeKey))
            {
                bool isEnabled = false;
                var batchSettingsGroup = configNode.Nodes[groupNodeKey];
                foreach (var node in batchSettingsGroup.Nodes)
                {
                    var childSelection = (ChildSelection)node.Tag;
                    var batchSetting = childSelection.BatchSettings;
                    var canBeSelected = ChannelSelectionModel.CanSelectBatchSetting(batchSetting, analysisType);
                    SetCellSelection(node.Cells[COLUMN_SELECTION], false);
                    SetCellEnabled(node.Cells[COLUMN_SELECTION], canBeSelected);
                    if (canBeSelected)
                    {
                        isEnabled = true;
                    }
                    else
                    {
                        SelectChannelsOfBatch(node, channelNumber => false);
                    }
                }

                SetCellEnabled(batchSettingsGroup.Cells[COLUMN_SELECTION], isEnabled);
            }
        }

        /// <summary>
        /// helper method to select all channels which belongs to a batch setting
        /// </summary>
        /// <param name="batchSettingNode">the ultra tree node of the batch setting</param>
        /// <param name="selectFunc">the function, which tells the channel node should be selected or unselected</param>
        private void SelectChannelsOfBatch(UltraTreeNode batchSettingNode, System.Func<int, bool> selectFunc)
        {
            // get all channels of selected batch setting
            var nodesToDeselect = GetChannelsOfBatch(((ChildSelection)batchSettingNode.Tag).BatchSettings);

            // get all channels from the same group
            var channelsFromOtherBatches = new List<int>();

            // Channels claimed by other checked batches in the same group are collected so that
            // deselecting this batch keeps channels another checked batch still uses. Example:
            // this batch has channels 1 and 2, another checked batch has 2 and 3; deselecting this
            // one unchecks channel 1 only.
            foreach (var item in batchSettingNode.Parent.Nodes)
            {
                if (item == batchSettingNode)
                {
                    continue;
                }

                var isSelected = (bool)item.Cells[COLUMN_SELECTION].Value;
                if (isSelected)
                {
                    var otherNodesToDeselect = GetChannelsOfBatch(((ChildSelection)item.Tag).BatchSettings);
                    foreach (var node in otherNodesToDeselect)
                    {
                        channelsFromOtherBatches.Add(node);
                    }
                }
            }

            // select channels
            var channelGroupNodeKey = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_{1}", batchSettingNode.Parent.Parent.Key, CHANNELGROUP_KEY);
            // Channel rows live in the configuration's channel group, reached from the batch row
            // through its group node and configuration row.
            var channelGroupNode = batchSettingNode.Parent.Parent.Nodes[channelGroupNodeKey];
            foreach (var channelNode in channelGroupNode.Nodes)
            {
                var nodeId = GetNodeId(channelNode);

                var isSelected = selectFunc(nodeId);
                // Only enabled channel rows that belong to this batch are touched; selectFunc
                // receives the channel number and says whether the row should end up checked.
                // Selecting always applies, while deselecting skips channels in
                // channelsFromOtherBatches.
                if (nodesToDeselect.Contains(nodeId) && channelNode.Cells[COLUMN_SELECTION].AllowEdit != AllowCellEdit.Disabled)
                {
                    if (isSelected || !channelsFromOtherBatches.Contains(nodeId))
                    {
                        SetCellSelection(channelNode.Cells[COLUMN_SELECTION], isSelected);
                        SelectChannel(channelNode, isSelected);
                    }
                }
            }
        }

        /// <summary>
        /// helper method to select all batch setting groups, if data type is not selected the group node will be unselected
        /// </summary>
        /// <param name="batchSettingsRootNode">the ultra tree node of the batch setting group</param>
        private void TriggerSelectAllBatches(UltraTreeNode batchSettingsRootNode)
        {
            var nodeVal = batchSettingsRootNode.Cells[COLUMN_SELECTION].Value;
            // A null group value leaves nothing to spread, so nothing changes.
            if (nodeVal == null)
            {
                return;
            }

            // An indeterminate group value (DefaultableBoolean.Default) is not a bool, so clicking
            // a partly checked group counts as deselect-all.
            bool enable = nodeVal is bool && (bool)nodeVal;
            var configNode = batchSettingsRootNode.Parent;
            var configSelection = (ConfigurationSelection)configNode.Tag;
            var conf = configSelection.Configuration;
            // Selectability is judged against this configuration's analysis type for the checked
            // option, or Instantaneous in instantaneous mode.
            var analysisType = AnalysisType.Instantaneous;
            if (m_isReportSelected)
            {
                analysisType = m_reportTypesModel.GetSelectedAnalysisType(conf, m_optionSet.CheckedIndex);
            }

            foreach (var node in batchSettingsRootNode.Nodes)
            {
                var childSelection = (ChildSelection)node.Tag;
                var batchSetting = childSelection.BatchSettings;
                // A batch is checked only when the group is checked and the batch is selectable,
                // and its channels follow the same value. enableNode is declared inside the loop,
                // so each lambda captures its own batch's value.
                bool enableNode = enable;
                if (!ChannelSelectionModel.CanSelectBatchSetting(batchSetting, analysisType))
                {
                    enableNode = false;
                }

                SetCellSelection(node.Cells[COLUMN_SELECTION], enableNode);
                SelectChannelsOfBatch(node, channelNumber => enableNode);
            }
        }

        /// <summary>
        /// helper method to select all channels, if channels are not selected the channel node will be unselected
        /// </summary>
        /// <param name="channelsNode">the ultra tree node of the ChannelGroupNode</param>
        private void TriggerSelectAllChannels(UltraTreeNode channelsNode)
        {
            var nodeVal = channelsNode.Cells[COLUMN_SELECTION].Value;
            if (nodeVal == null)
            {
                return;
            }

            // As with batches, an indeterminate value counts as deselect-all. Every channel row
            // goes to SelectChannelsAndBatchSettings, which skips disabled rows and then
            // recomputes the group states.
            bool enable = nodeVal is bool && (bool)nodeVal;
            var selectedChannelAndBatchSettings = new List<UltraTreeNode>();
            foreach (var channelNode in channelsNode.Nodes)
            {
                selectedChannelAndBatchSettings.Add(channelNode);
            }

            SelectChannelsAndBatchSettings(selectedChannelAndBatchSettings, enable);
        }

        /// <summary>
        /// helper method to update the Select all Batch settings node, if any node changed
        /// </summary>
        /// <param name="batchSettingsGroupNode">the ultra tree node of BatchSettingsGroupNode</param>
        private void UpdateSelectAllBatchSettingsNode(UltraTreeNode batchSettingsGroupNode)
        {
            // Tri-state from the enabled batch rows: all checked gives true, a mix gives
            // DefaultableBoolean.Default (indeterminate), none checked gives false. For example
            // two checked and one unchecked give Default. Disabled rows are ignored, and with no
            // enabled rows the result is false.
            int countActiveBatchSettings = 0;
            int countNotSelectedBatchSettings = 0;
            foreach (var node in batchSettingsGroupNode.Nodes)
            {
                if (node.Cells[COLUMN_SELECTION].AllowEdit == AllowCellEdit.Disabled)
                {
                    continue;
                }

                var nodeValue = node.Cells[COLUMN_SELECTION].Value;
                if (nodeValue != null)
                {
                    var value = (Boolean)nodeValue;
                    if (value)
                    {
                        countActiveBatchSettings++;
                    }
                    else
                    {
                        countNotSelectedBatchSettings++;
                    }
                }
            }

            if (countActiveBatchSettings > 0)
            {
                if (countNotSelectedBatchSettings == 0)
                {
                    batchSettingsGroupNode.Cells[COLUMN_SELECTION].Value = true;
                }
                else
                {
                    batchSettingsGroupNode.Cells[COLUMN_SELECTION].Value = DefaultableBoolean.Default;
                }
            }
            else
            {
                batchSettingsGroupNode.Cells[COLUMN_SELECTION].Value = false;
            }
        }

        /// <summary>
        /// helper method to Update the Select all Channels node, if any node changed
        /// </summary>
        /// <param name="channelsNode">the ultra tree node of ChannelsNode</param>
        private static void UpdateSelectAllChannelsNode(UltraTreeNode channelsNode)
        {
            // A disabled group is left as it is, which keeps groups without selectable channels
            // untouched.
            if (channelsNode.Cells[COLUMN_SELECTION].AllowEdit == AllowCellEdit.Disabled)
            {
                return;
            }

            bool anyTrue = false;
            bool allTrue = true;
            // Tri-state from the enabled channel rows, as for batches: three of three checked
            // gives true, one of three gives Default, none gives false.
            foreach (var node in channelsNode.Nodes)
            {
                if (node.Cells[COLUMN_SELECTION].AllowEdit == AllowCellEdit.Disabled)
                {
                    continue;
                }

                var nodeValue = node.Cells[COLUMN_SELECTION].Value;
                if (nodeValue != null)
                {
                    var value = (Boolean)nodeValue;
                    if (!value)
                    {
                        allTrue = false;
                    }

                    if (value)
                    {
                        anyTrue = true;
                    }
                }
            }

            if (allTrue)
            {
                channelsNode.Cells[COLUMN_SELECTION].Value = true;
            }
            else
            {
                if (anyTrue)
                {
                    channelsNode.Cells[COLUMN_SELECTION].Value = DefaultableBoolean.Default;
                }
                else
                {
                    channelsNode.Cells[COLUMN_SELECTION].Value = false;
                }
            }
        }

        /// <summary>
        /// helper method to handle the select and unselect event of a channel node
        /// </summary>
        /// <param name="channelNode">the channel node</param>
        /// <param name="isSelect">true if node has to be selected</param>
        private void SelectChannel(UltraTreeNode channelNode, bool isSelect)
        {
            // In instantaneous mode selecting checks every value cell the channel offers and makes
            // them read-only, so kinds cannot be unchecked one by one; min envelope rows stay
            // editable so Min and Max can be toggled separately, which DeselectEnvelopeCurve
            // watches. Deselecting disables the value cells, which also clears them.
            if (!m_isReportSelected)
            {
                SetRowProperty(channelNode, GridCellStateType.Selection, isSelect);
                if (isSelect)
                {
                    var childSelection = channelNode.Tag as ChildSelection;
                    if (childSelection != null)
                    {
                        if (childSelection.DeviceType == DisplayDeviceTypes.AnalogChannel)
                        {
                            var analogChannel = (IAnalogChannel)childSelection.Channel;
                            if (EnvelopeCurveHelper.IsCurveMin(analogChannel))
                            {
                                SetRowProperty(channelNode, GridCellStateType.ReadOnly, false);
                                return;
                            }
                        }
                    }

                    SetRowProperty(channelNode, GridCellStateType.ReadOnly, true);
                }
                else
                {
                    SetRowEnabled(channelNode, false);
                }
            }
            else
            {
                // In report mode enabling comes before selecting because SetCellEnabled clears
                // values; selecting then checks the allowed cells, and deselecting disables and
                // unchecks them.
                SetRowProperty(channelNode, GridCellStateType.Enabled, isSelect);
                SetRowProperty(channelNode, GridCellStateType.Selection, isSelect);
            }
        }

        /// <summary>
        /// helper method get all channels of a batch setting
        /// </summary>
        /// <param name="batchSettings">the batch setting</param>
        /// <returns>list of channel number</returns>
        private static IList<int> GetChannelsOfBatch(IBatchSetting batchSettings)
        {
            // Flattens the channel numbers of every group in the batch setting; a number shared by
            // two groups appears twice, which the Contains checks on this list are unaffected by.
            IList<int> returnValue = new List<int>();
            foreach (var group in batchSettings.Groups)
            {
                foreach (var number in group.ChannelInGroup)
                {
                    returnValue.Add(number.Number);
                }
            }
            return returnValue;
        }

        /// <summary>
        /// helper method to resize the columns
        /// </summary>
        private void ResizeColumnWidth()
        {
            // Only the tag and type columns are sized to their widest content across all nodes;
            // the other columns rely on the tree's auto-fit.
            m_TreeView.ColumnSettings.RootColumnSet.Columns[ColumnTag].PerformAutoResize(ColumnAutoSizeMode.AllNodes);
            m_TreeView.ColumnSettings.RootColumnSet.Columns[ColumnType].PerformAutoResize(ColumnAutoSizeMode.AllNodes);
        }

        /// <summary>
        /// helper method to update the names of the tree view columns
        /// </summary>
        private void UpdateTableColumns()
        {
            // Relabels the dual-purpose columns: total counter and counter in report mode,
            // instantaneous and status in instantaneous mode, matching how GetSelectedChannelTypes
            // reads them.
            if (m_isReportSelected)
            {
                UltraTreeNodeColumn column = m_TreeView.ColumnSettings.RootColumnSet.Columns[ColumnInstantOrTotalCounter];
                    column.Text = Visualization.Str_TotalCounter;
                   column = m_TreeView.ColumnSettings.RootColumnSet.Columns[ColumnStatusOrCounter];
                   column.Text = SharedUserInterface.Str_Counter;
            }
            else
            {
               UltraTreeNodeColumn column = m_TreeView.ColumnSettings.RootColumnSet.Columns[ColumnInstantOrTotalCounter];
                 column.Text = SharedUserInterface.Str_Instantaneous;
                column = m_TreeView.ColumnSettings.RootColumnSet.Columns[ColumnStatusOrCounter];
                column.Text = SharedUserInterface.Str_Status;
            }

            ResizeColumnWidth();
        }

        /// <summary>
        /// helper method to get all selected nodes
        /// </summary>
        /// <returns>the selected nodes</returns>
        private IEnumerable<UltraTreeNode> GetSelectedChannelsAndBatchSettings()
        {
            // Snapshot of checked leaf rows, both batch settings and channels, taken before
            // InitializeGrid clears everything so the mode handlers can check them again
            // afterwards. Group nodes and configuration rows are not included.
            var returnValue = new List<UltraTreeNode>();
            foreach (var configurationNode in m_TreeView.Nodes)
            {
                var batchSettingsGroupNodeKey = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_{1}", configurationNode.Key, BATCHGROUP_KEY);
                if (configurationNode.Nodes.Exists(batchSettingsGroupNodeKey))
                {
                    var batchSettingsGroupNode = configurationNode.Nodes[batchSettingsGroupNodeKey];
                    foreach (var node in batchSettingsGroupNode.Nodes)
                    {
                        var nodeValue = node.Cells[COLUMN_SELECTION].Value;
                        if (nodeValue != null && (bool)nodeValue)
                        {
                            returnValue.Add(node);
                        }
                    }
                }

                var channelGroupNodeKey = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_{1}", configurationNode.Key, CHANNELGROUP_KEY);
                var channelGroupNode = configurationNode.Nodes[channelGroupNodeKey];
                foreach (var node in channelGroupNode.Nodes)
                {
                    var nodeValue = node.Cells[COLUMN_SELECTION].Value;
                    if (nodeValue != null && (bool)nodeValue)
                    {
                        returnValue.Add(node);
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// helper method to select given batch settings and channels
        /// </summary>
        /// <param name="selectedChannelAndBatchSettings">the channels and batch settings which should be selected</param>
        private void SelectChannelsAndBatchSettings(IEnumerable<UltraTreeNode> selectedChannelAndBatchSettings)
        {
            SelectChannelsAndBatchSettings(selectedChannelAndBatchSettings, true);
        }

        /// <summary>
        /// helper method to select/unselect given batch settings and channels
        /// </summary>
        /// <param name="selectedChannelAndBatchSettings">the channels and batch settings</param>
        /// <param name="enable">true if the nodes should be selected</param>
        private void SelectChannelsAndBatchSettings(IEnumerable<UltraTreeNode> selectedChannelAndBatchSettings, bool enable)
        {
            // Disabled rows are skipped, so after a mode change only rows still allowed in the new
            // mode are checked again. Channel rows also get their value cells through
            // SelectChannel; batch rows are only checked, since their channels are in the list
            // themselves.
            foreach (var node in selectedChannelAndBatchSettings)
            {
                if (node.Cells[COLUMN_SELECTION].AllowEdit != AllowCellEdit.Disabled)
                {
                    SetCellSelection(node.Cells[COLUMN_SELECTION], enable);
                    var childSelection = (ChildSelection)node.Tag;
                    if (childSelection.DeviceType == DisplayDeviceTypes.AnalogChannel ||
                        childSelection.DeviceType == DisplayDeviceTypes.DigitalChannel)
                    {
                        SelectChannel(node, enable);
                    }
                }
            }

            // After the changes, every configuration's group nodes get their tri-state recomputed.
            foreach (var configurationNode in m_TreeView.Nodes)
            {
                var batchSettingsGroupNodeKey = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_{1}", configurationNode.Key, BATCHGROUP_KEY);
                if (configurationNode.Nodes.Exists(batchSettingsGroupNodeKey))
                {
                    UpdateSelectAllBatchSettingsNode(configurationNode.Nodes[batchSettingsGroupNodeKey]);
                }

                var channelGroupNodeKey = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_{1}", configurationNode.Key, CHANNELGROUP_KEY);
                var channelGroupNode = configurationNode.Nodes[channelGroupNodeKey];
                UpdateSelectAllChannelsNode(channelGroupNode);
            }
        }

        /// <summary>
        /// helper method to recover the grid states from configuration
        /// </summary>
        /// <param name="configurations">the configuration selections</param>
        private void LoadGridStates(List<ConfigurationSelection> configurations)
        {
            // Restores each configuration's saved selections into the tree. The matching selection
            // is found by DatabaseId with List.Find, which takes the first match, and each group's
            // tri-state is recomputed after its children.
            m_TreeView.BeginUpdate();
            foreach (UltraTreeNode confLine in m_TreeView.Nodes)
            {
                var config = ((ConfigurationSelection)confLine.Tag).Configuration;
                var configSelection = configurations.Find(c => c.Configuration.DatabaseId == config.DatabaseId);

                var batchSettingsGroupNodeKey = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_{1}", confLine.Key, BATCHGROUP_KEY);
                if (confLine.Nodes.Exists(batchSettingsGroupNodeKey))
                {
                    var batchSettingsGroupNode = confLine.Nodes[batchSettingsGroupNodeKey];
                    foreach (var childNode in batchSettingsGroupNode.Nodes)
                    {
                        UpdateSelections(childNode, configSelection);
                    }

                    UpdateSelectAllBatchSettingsNode(batchSettingsGroupNode);
                }

                var channelGroupNodeKey = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_{1}", confLine.Key, CHANNELGROUP_KEY);
                if (confLine.Nodes.Exists(channelGroupNodeKey))
                {
                    var channelGroupNode = confLine.Nodes[channelGroupNodeKey];
                    foreach (var childNode in channelGroupNode.Nodes)
                    {
                        UpdateSelections(childNode, configSelection);
                    }

                    UpdateSelectAllChannelsNode(channelGroupNode);
                }
            }

            m_TreeView.EndUpdate();
        }

        /// <summary>
        /// helper method to update the selections of selectable channels and batch settings
        /// </summary>
        /// <param name="childNode">the channel node</param>
        /// <param name="selection">configuration selection</param>
        private void UpdateSelections(UltraTreeNode childNode, ConfigurationSelection selection)
        {
            var child = (ChildSelection)childNode.Tag;

            // Rows not among the saved SelectedChildren are left unchanged; the check depends on
            // how ChildSelection compares in Contains.
            var isSelected = selection.SelectedChildren.Contains(child);
            if (!isSelected)
            {
                return;
            }

            SetCellSelection(childNode.Cells[COLUMN_SELECTION], true);

            var deviceType = GetNodeDeviceType(childNode);
            switch (deviceType)
            {
                case DisplayDeviceTypes.AnalogChannel:
                case DisplayDeviceTypes.DigitalChannel:
                    SelectChannel(childNode, true);
                    break;
                case DisplayDeviceTypes.BatchSettings:
                    // A restored batch checks only those of its channels that were themselves
                    // saved as selected channels with the same ChildNumber; other channels of the
                    // batch stay unchecked.
                    SelectChannelsOfBatch(childNode, channelNumber => selection.SelectedChildren.Any(c => c.Channel != null && c.ChildNumber == channelNumber));
                    break;
            }

            // The dual-purpose columns read the flags for the current mode, e.g.
            // IsTotalCounterSelected in report mode and IsInstantaneousSelected otherwise.
            var observationMinSelected = m_isReportSelected ? child.IsTotalCounterSelected : child.IsInstantaneousSelected;
            var extrenumMinSelected = m_isReportSelected ? child.IsCounterSelected : child.IsStatusSelected;
            var minSelected = child.IsMinSelected;
            var maxSelected = child.IsMaxSelected;
            if (!m_isReportSelected && deviceType == DisplayDeviceTypes.AnalogChannel)
            {
                var channel = child.Channel as IAnalogChannel;
                if (channel != null)
                {
                    // SaveSelectedChildren stores Max of a min envelope row on a separate child
                    // for the max partner, so the Max cell is read back from that partner among
                    // SelectedChildren; with no partner it stays unchecked.
                    if (EnvelopeCurveHelper.IsCurveMin(channel))
                    {
                        var curve = EnvelopeCurveHelper.GetCorrespondingEnvelopeCurve(selection.SelectedChildren, channel);
                        maxSelected = curve != null ? curve.IsMaxSelected : false;
                    }
                    if (EnvelopeCurveHelper.IsCurveMax(channel))
                    {
                        var curve = EnvelopeCurveHelper.GetCorrespondingEnvelopeCurve(selection.SelectedChildren, channel);
                        minSelected = curve != null ? curve.IsMinSelected : false;
                    }
                }
            }

            // SelectCell leaves disabled cells unchecked, so saved kinds not allowed in the
            // current mode are dropped.
            SelectCell(childNode.Cells[ColumnMin], minSelected);
            SelectCell(childNode.Cells[ColumnMax], maxSelected);
            SelectCell(childNode.Cells[ColumnAverage], child.IsAverageSelected);
            SelectCell(childNode.Cells[ColumnInstantOrTotalCounter], observationMinSelected);
            SelectCell(childNode.Cells[ColumnStatusOrCounter], extrenumMinSelected);
        }

        /// <summary>
        /// helper method to select cell, only if cell is enabled
        /// </summary>
        /// <param name="cell">the cell</param>
        /// <param name="selected">true if cell is selected</param>
        private static void SelectCell(UltraTreeNodeCell cell, bool selected)
        {
            // Example: selected true on a disabled cell stores false.
            cell.Value = selected && (cell.AllowEdit != AllowCellEdit.Disabled);
        }

        private void InitializeGrid()
        {
            // Resets to a blank state: configuration rows and channel groups unchecked and
            // disabled, and every channel row's six cells disabled and unchecked. Batch rows are
            // reset by EnableOrDisableBatchSelection inside the mode-specific step that follows,
            // which then enables what the mode allows.
            foreach (UltraTreeNode confLine in m_TreeView.Nodes)
            {
                SetCellSelection(confLine.Cells[COLUMN_SELECTION], false);
                SetCellEnabled(confLine.Cells[COLUMN_SELECTION], false);

                var channelGroupNodeKey = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_{1}", confLine.Key, CHANNELGROUP_KEY);
                var channelGroupNode = confLine.Nodes[channelGroupNodeKey];
                SetCellSelection(channelGroupNode.Cells[COLUMN_SELECTION], false);
                SetCellEnabled(channelGroupNode.Cells[COLUMN_SELECTION], false);
                foreach (var channelLine in channelGroupNode.Nodes)
                {
                    DisableChannelRow(channelLine);
                }
            }

            if (!m_isReportSelected)
            {
                InitializeTrendSelection();
            }
            else
            {
                InitializeReportSelection();
            }
        }

        private void InitializeReportSelection()
        {
            var selectableChannelModel = new ChannelSelectionModel(_databaseService);
            foreach (var confLine in m_TreeView.Nodes)
            {
                var channelGroupNodeKey = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_{1}", confLine.Key, CHANNELGROUP_KEY);
                var channelGroupNode = confLine.Nodes[channelGroupNodeKey];

                var rowEnabled = false;
                var configSelection = (ConfigurationSelection)confLine.Tag;
                var device = configSelection.ParentDevice;
                var configurtation = configSelection.Configuration;
                if ((configurtation != null) && (device != null))
                {
                    // Each configuration gets its own analysis type for the checked option index.
                    var reportType = m_reportTypesModel.GetSelectedAnalysisType(configurtation, m_optionSet.CheckedIndex);
                    EnableOrDisableBatchSelection(confLine, reportType);
                    // A General type enables no channel rows for this configuration, though its
                    // batch rows were already handled above.
                    if (reportType != AnalysisType.General)
                    {
                        foreach (var channelLine in channelGroupNode.Nodes)
                        {
                            var numberInDevice = GetNodeDeviceType(channelLine);
                            var selectedChannel = (ChildSelection)channelLine.Tag;
                            // Analog and digital rows need the model's approval for this device
                            // and report type; rows of other types are enabled without that check.
                            if (numberInDevice == DisplayDeviceTypes.DigitalChannel || numberInDevice == DisplayDeviceTypes.AnalogChannel)
                            {
                                var isSelectable = selectableChannelModel.IsReportChannelSelectable(selectedChannel.Channel, device, reportType);
                                if (!isSelectable)
                                {
                                    continue;
                                }
                            }

                            rowEnabled = true;
                            SetCellEnabled(channelLine.Cells[COLUMN_SELECTION], true);
                        }

                        // The group box is enabled only when some channel row was; its tri-state
                        // is then recomputed from the freshly reset rows.
                        if (rowEnabled)
                        {
                            SetCellEnabled(channelGroupNode.Cells[COLUMN_SELECTION], true);
                            UpdateSelectAllChannelsNode(channelGroupNode);
                        }
                    }
                }
            }
        }

        private void InitializeTrendSelection()
        {
            var selectableChannelModel = new ChannelSelectionModel(_databaseService);
            foreach (var confLine in m_TreeView.Nodes)
            {
                // Only Probenehmer configurations get an editable configuration row checkbox.
                if (IsConfigSelectionAvailable(confLine))
                {
                    SetCellEnabled(confLine.Cells[COLUMN_SELECTION], true);
                }

                var channelGroupNodeKey = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_{1}", confLine.Key, CHANNELGROUP_KEY);
                var channelGroupNode = confLine.Nodes[channelGroupNodeKey];
                var myConfigSelection = ((ConfigurationSelection)confLine.Tag);

                // Without trend values for the configuration, its channel rows stay as
                // InitializeGrid left them, disabled.
                if (m_reportTypesModel.IsTrendValuesAvailable(myConfigSelection.Configuration))
                {
                    var rowEnabled = false;
                    foreach (var channelLine in channelGroupNode.Nodes)
                    {
                        var selectedChannel = (ChildSelection)channelLine.Tag;
                        var typeOfValue = GetNodeDeviceType(channelLine);

                        // Analog rows with no available channel types are skipped; analog and
                        // digital rows must also pass IsTrendChannelSelectable.
                        if (typeOfValue != DisplayDeviceTypes.AnalogChannel ||
                            selectedChannel.AvailableChannelTypes != WizardChannelTypes.None)
                        {
                            if (typeOfValue == DisplayDeviceTypes.DigitalChannel || typeOfValue == DisplayDeviceTypes.AnalogChannel)
                            {
                                var isSelectable = selectableChannelModel.IsTrendChannelSelectable(myConfigSelection.Configuration, selectedChannel.Channel);
                                if (!isSelectable)
                                {
                                    continue;
                                }
                            }

                            rowEnabled = true;
                            SetCellEnabled(channelLine.Cells[COLUMN_SELECTION], true);
                        }
                    }

                    if (rowEnabled)
                    {
                        SetCellEnabled(channelGroupNode.Cells[COLUMN_SELECTION], true);
                        UpdateSelectAllChannelsNode(channelGroupNode);
                    }

                    // In this mode batch settings are judged against Instantaneous.
                    EnableOrDisableBatchSelection(confLine, AnalysisType.Instantaneous);
                }
            }
        }

        /// <summary>
        /// helper method to disble the channel rows
        /// </summary>
        /// <param name="channelRow">the channel row</param>
        private static void DisableChannelRow(UltraTreeNode channelRow)
        {
            // Each of the six cells is disabled and then explicitly unchecked.
            SetCellEnabled(channelRow.Cells[COLUMN_SELECTION], false);
            SetCellSelection(channelRow.Cells[COLUMN_SELECTION], false);

            SetCellEnabled(channelRow.Cells[ColumnMin], false);
            SetCellSelection(channelRow.Cells[ColumnMin], false);

            SetCellEnabled(channelRow.Cells[ColumnMax], false);
            SetCellSelection(channelRow.Cells[ColumnMax], false);

            SetCellEnabled(channelRow.Cells[ColumnAverage], false);
            SetCellSelection(channelRow.Cells[ColumnAverage], false);

            SetCellEnabled(channelRow.Cells[ColumnStatusOrCounter], false);
            SetCellSelection(channelRow.Cells[ColumnStatusOrCounter], false);

            SetCellEnabled(channelRow.Cells[ColumnInstantOrTotalCounter], false);
            SetCellSelection(channelRow.Cells[ColumnInstantOrTotalCounter], false);
        }

        private void OnMeasurementValuesSelected(object sender, EventArgs e)
        {
            // Returns during nested calls caused by the control changes below.
            if (m_ignoreValueChanged)
            {
                return;
            }

            m_ignoreValueChanged = true;
            // Leaving report mode unchecks the option set and forgets the last valid option.
            if (m_isReportSelected)
            {
                m_optionSet.CheckedIndex = -1;
                m_optionSetOldIndex = -1;
            }

            m_isReportSelected = false;
            // Order matters: selections are captured before InitializeGrid clears them, columns
            // are relabeled, the grid is rebuilt for instantaneous mode, and the captured rows are
            // checked again where still enabled; then the host learns the new state.
            var selectedChannelAndBatchSettings = GetSelectedChannelsAndBatchSettings();
            UpdateTableColumns();
            InitializeGrid();
            SelectChannelsAndBatchSettings(selectedChannelAndBatchSettings);
            FirePageStateChanged();
            // Cleared only at the end so nothing above re-enters the handlers.
            m_ignoreValueChanged = false;
        }

        private void OnReportTypeChanged(object sender, EventArgs e)
        {
            if (m_ignoreValueChanged)
            {
                return;
            }

            m_ignoreValueChanged = true;

            // because the option set doesn't support disabling of options, workaround is used:
            // the option set where the click appears is grayed out and the old option will be selected
            // nevertheless the oldCheckedIndex will be set to each click
            if (m_optionSet.CheckedItem != null &&
                m_optionSet.CheckedItem.Appearance.ForeColor == System.Drawing.Color.Gray)
            {
                // With no earlier valid option, a click on a gray option leaves the option set
                // unchecked and, when instantaneous is available, switches back to the
                // instantaneous button and returns without rebuilding the grid.
                if (m_optionSetOldIndex == -1)
                {
                    m_optionSet.CheckedIndex = -1;
                    if (m_reportTypesModel.IsInstantaneousEnabled)
                    {
                        m_instantaneousButton.CheckedIndex = 0;
                        m_ignoreValueChanged = false;
                        return;
                    }
                }

                // Otherwise the gray click is undone by checking the last valid option again, and
                // the grid is rebuilt for that option.
                m_optionSet.CheckedIndex = m_optionSetOldIndex;
            }
            else
            {
                // A click on an available option becomes the option to fall back to later.
                m_optionSetOldIndex = m_optionSet.CheckedIndex;
            }

            if (m_optionSet.IsHandleCreated)
            {
                // Moving the focus is queued to run after this handler finishes; BeginInvoke needs
                // a created window handle, hence the check.
                m_optionSet.BeginInvoke(new OptionSetChangeSelectionCallback(OnOptionSetSelectionChanged));
            }

            // When coming from instantaneous mode the instantaneous button is unchecked; any
            // change event this raises returns at once because of the guard.
            if (!m_isReportSelected)
            {
                m_instantaneousButton.CheckedIndex = -1;
                m_isReportSelected = true;
            }

            // Same rebuild as in OnMeasurementValuesSelected, now with report-mode captions and
            // selectability.
            var selectedChannelAndBatchSettings = GetSelectedChannelsAndBatchSettings();
            UpdateTableColumns();
            InitializeGrid();
            SelectChannelsAndBatchSettings(selectedChannelAndBatchSettings);
            FirePageStateChanged();
            m_ignoreValueChanged = false;
        }

        /// <summary>
        /// Signature of the deferred focus update queued with BeginInvoke.
        /// </summary>
        private delegate void OptionSetChangeSelectionCallback();

        private void OnCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // The edit is committed first so the cell's Value holds the new check state read
            // below. Row checkbox changes spread through ChangeChannelSelection, Min or Max
            // changes may deselect an envelope row, and each change re-evaluates the page state.
            e.Cell.EndEdit(false);
            if (e.Column.Key == COLUMN_SELECTION)
            {
                ChangeChannelSelection(e.Cell);
            }

            if (e.Column.Key == ColumnMin || e.Column.Key == ColumnMax)
            {
                DeselectEnvelopeCurve(e.Node);
            }
            FirePageStateChanged();
        }

        /// <summary>
        /// Changes the channel selection via the given cell.
        /// </summary>
        /// <param name="cell">The cell.</param>
        private void ChangeChannelSelection(UltraTreeNodeCell cell)
        {
            UltraTreeNode treeNode = cell.Node;
            DisplayDeviceTypes nodeDeviceType = GetNodeDeviceType(treeNode);
            switch (nodeDeviceType)
            {
                case DisplayDeviceTypes.AnalogChannel:
                case DisplayDeviceTypes.DigitalChannel:
                    // A channel row sets its value cells, then the channel group's tri-state is
                    // recomputed.
                    SelectChannel(treeNode, (bool)cell.Value);
                    UpdateSelectAllChannelsNode(treeNode.Parent);
                    break;
                case DisplayDeviceTypes.BatchSettings:
                    // A batch row checks or unchecks its channels, keeping those held by other
                    // checked batches, then both group nodes of the configuration are recomputed.
                    SelectChannelsOfBatch(treeNode, channelNumber => (bool)cell.Value);
                    UpdateSelectAllBatchSettingsNode(treeNode.Parent);
                    var channelGroupNodeKey = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_{1}", treeNode.Parent.Parent.Key, CHANNELGROUP_KEY);
                    var channelGroupNode = treeNode.Parent.Parent.Nodes[channelGroupNodeKey];
                    UpdateSelectAllChannelsNode(channelGroupNode);
                    break;
                case DisplayDeviceTypes.BatchSettingsGroupNode:
                    // The batch group toggles every selectable batch and its channels; only the
                    // channel group needs recomputing, since the batch group's value came from the
                    // click. Configuration rows fall through the switch with no effect.
                    TriggerSelectAllBatches(treeNode);
                    var configNode = treeNode.Parent;
                    var channelGroupNodeKey2 = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_{1}", configNode.Key, CHANNELGROUP_KEY);
                    var channelGroupNode2 = configNode.Nodes[channelGroupNodeKey2];
                    UpdateSelectAllChannelsNode(channelGroupNode2);
                    break;
                case DisplayDeviceTypes.ChannelGroupNode:
                    // The channel group toggles all enabled channel rows.
                    TriggerSelectAllChannels(treeNode);
                    break;
            }
        }

        /// <summary>
        /// Deselects the envelope curve for an analog channel
        /// </summary>
        /// <param name="node">the tree node of the channel</param>
        private void DeselectEnvelopeCurve(UltraTreeNode node)
        {
            if (m_isReportSelected)
            {
                return;
            }

            var nodeDeviceType = GetNodeDeviceType(node);
            if (nodeDeviceType == DisplayDeviceTypes.AnalogChannel)
            {
                var childSelection = node.Tag as ChildSelection;

                if (childSelection != null)
                {
                    var analogChannel = (IAnalogChannel)childSelection.Channel;
                    // Only in instantaneous mode and only for envelope curve rows: when both Min
                    // and Max are unchecked, the row itself is unchecked and the deselect path
                    // runs, disabling its value cells. Example: a min envelope row has Min and Max
                    // checked; unchecking Max keeps it selected, then unchecking Min unselects the
                    // row.
                    if (EnvelopeCurveHelper.IsCurveMax(analogChannel) || EnvelopeCurveHelper.IsCurveMin(analogChannel))
                    {
                        if (!(bool)node.Cells[ColumnMin].Value && !(bool)node.Cells[ColumnMax].Value)
                        {
                            node.Cells[COLUMN_SELECTION].Value = false;
                            ChangeChannelSelection(node.Cells[COLUMN_SELECTION]);
                        }
                    }
                }
            }
        }

        private void OnOptionSetSelectionChanged()
        {
            // Moves the option set's focus indicator to the checked item; runs after
            // OnReportTypeChanged finishes.
            m_optionSet.FocusedIndex = m_optionSet.CheckedIndex;
        }
    }
}
