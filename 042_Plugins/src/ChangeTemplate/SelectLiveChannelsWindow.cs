/*
 * Wizard page that shows the active live channels from the shared wizard state as a three-level
 * tree: device, one channel group, then channels, each row with a check cell. The user picks
 * channels and a view type for a live view template. Activate loads the template from the wizard
 * state and rebuilds the tree, ticking channels already in the template. Cell edits keep group and
 * channel ticks in step and raise PageStateChanged. IsValid writes the ticked channels and the
 * view type back into the template, after a confirmation when an existing template is updated. The
 * Save As button runs a save dialog and, on success, switches the wizard state to saving under a
 * new name and clicks Next.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization;
using Jalvirio.Fdm.LiveDataInterfaces;
using Jalvirio.Fdm.Plugin.Visualization.Wizard;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using DataManagement = Jalvirio.Fdm.Common.Resources.DataManagement.Resources;
using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;
using VisualizationResources = Jalvirio.Fdm.Common.Resources.Visualization.Resources;

#endregion

namespace Jalvirio.Fdm.Plugin.Visualization.ChangeTemplate
{
    /// <summary>
    /// Lets the user change the live channels and the view type of the selected template
    /// </summary>
    public class SelectLiveChannelsWindow : UserControl, IWizardPage
    {
        /// <summary>
        /// Shared with the other wizard pages. It supplies the template, the live channels,
        /// services and the chosen template action, and receives the new name and parent node from
        /// the save dialog.
        /// </summary>
        private readonly ChangeTemplateWizardState _wizardState;
        /// <summary>
        /// Set only on forward activation; IsValid and GetSelectedLiveChannels read and write its
        /// channel list.
        /// </summary>
        private ILiveViewTemplate _liveViewTemplate;
        /// <summary>
        /// Both buttons are captured and relabelled in Activate and restored in Deactivate, so
        /// Deactivate depends on Activate having found a Next and a SaveAs button.
        /// </summary>
        private IDefaultButton _nextButton;
        private DefaultButton _createNewButton;

        /// <summary>
        /// Cell keys for the tree's single root column set. The Type and ID columns are hidden and
        /// carry the node kind and the identity used for matching; the others are shown.
        /// </summary>
        private const string COLUMN_SELECTION = "ColumnSelection";
        private const string COLUMN_TYPE = "COLUMN_TYPE";
        private const string COLUMN_ID = "COLUMN_ID";
        private const string COLUMN_TAG = "COLUMN_TAG";
        private const string COLUMN_DEVICETYPE = "COLUMN_DEVICETYPE";
        private const string COLUMN_CHANNEL_TYPE = "COLUMN_ChannelType";
        private GroupBox groupBox2;
        private UltraTree m_TreeView;
        private GroupBox groupBox3;
        private Infragistics.Win.UltraWinEditors.UltraOptionSet m_ViewType;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="visuWizardState"></param>
        internal SelectLiveChannelsWindow(ChangeTemplateWizardState visuWizardState)
        {
            _wizardState = visuWizardState;
            InitializeComponent();

            // Designer texts are replaced by localized ones. The item order 0, 1, 2 must match the
            // numeric values of LiveViewType, because CheckedIndex is cast to and from that enum.
            m_ViewType.Items[0].DisplayText = VisualizationResources.SelectLiveChannelsPageCurves;
            m_ViewType.Items[1].DisplayText = VisualizationResources.SelectLiveChannelsPageBargraph;
            m_ViewType.Items[2].DisplayText = VisualizationResources.SelectLiveChannelsPageDigitalValues;
            m_ViewType.Text = VisualizationResources.SelectLiveChannelsPageCurves;
            groupBox2.Text = VisualizationResources.SelectLiveChannelsPageChannels;

            // Properties come first: AutoGenerateColumnSets is turned off, so only the columns
            // added next appear.
            SetTreeProperties();
            CreateTreeColumns();

            // A 20 pixel minimum width keeps auto-fitted columns, including the narrow check
            // column, from collapsing.
            foreach (UltraTreeNodeColumn column in m_TreeView.ColumnSettings.RootColumnSet.Columns)
            {
                column.LayoutInfo.MinimumCellSize = new Size(20, 0);
                column.LayoutInfo.MinimumLabelSize = new Size(20, 0);
            }

            // Scrollbars appear once the page is shrunk below its designed size of 806 by 482.
            AutoScrollMinSize = Size;
        }

        #region IWizardPage implementation

        /// <summary>
        /// Activate the page
        /// </summary>
        /// <param name="defaultButtons"></param>
        /// <param name="forward"></param>
        public void Activate(ICollection<IDefaultButton> defaultButtons, bool forward)
        {
            // Only moving forward reloads the template and rebuilds the tree; coming back from a
            // later page keeps the user's ticks as they were.
            if (forward)
            {
                _liveViewTemplate = _wizardState.VisualizationTemplate as ILiveViewTemplate;
                if ( _liveViewTemplate != null)
                {
                    // Selects the option whose index equals the enum's number, e.g. a value of 1
                    // checks the second item.
                    m_ViewType.CheckedIndex = (int)_liveViewTemplate.LiveViewType;
                }

                RebuildTree();
            }

            // Next is relabelled as Update, and Save As is made visible and wired to the dialog
            // handler, so each activation attaches the handler once.
            foreach (IDefaultButton defaultButton in defaultButtons)
            {
                if (defaultButton.ButtonType == DefaultButtonType.Next)
                {
                    _nextButton = defaultButton;
                    _nextButton.Text = VisualizationResources.Str_Update;
                }
                if (defaultButton.ButtonType == DefaultButtonType.SaveAs)
                {
                    _createNewButton = (DefaultButton)defaultButton;
                    _createNewButton.Visible = true;
                    _createNewButton.Text = VisualizationResources.Str_SaveAs;
                    _createNewButton.ButtonClick += CreateNewButtonOnButtonClick;
                }
            }

            // Reports the initial validity to the wizard, computed from the freshly built or
            // retained tree.
            FirePageStateChanged();
        }

        /// <summary>
        /// Deactivate the page
        /// </summary>
        public void Deactivate()
        {
            // Detaching here pairs with the attach in Activate; without it, a later activation
            // would run the save dialog twice per click.
            _createNewButton.ButtonClick -= CreateNewButtonOnButtonClick;
            _createNewButton.Visible = false;
            _nextButton.Text = SharedUserInterface.Str_Next;
        }

        /// <summary>
        /// Returns additional toolbuttons to be used in the toolbar 
        /// </summary>
        public IToolBarItemCollection ToolBarItems
        {
            get { return new ToolBarItemCollection(); }
        }

        /// <summary>
        /// Returns the header
        /// </summary>
        public string HeaderString
        {
            get { return VisualizationResources.Str_EditLiveViewTemplateStep4; }
        }

        /// <summary>
        /// Returns the UI
        /// </summary>
        public UserControl Page
        {
            get { return this; }
        }

        /// <summary>
        /// Returns the validation state
        /// </summary>
        public bool IsValid
        {
            get
            {
                // IsValid is not a pure check: on success it replaces the template's channel list
                // and view type, so it changes state each time it returns true.
                var selectedChannels = GetSelectedLiveChannels();
                if (selectedChannels.Count == 0)
                {
                    return false;
                }

                // Only updates of an existing template ask for confirmation; after Save As the
                // action is SaveTemplateUnderNewName and the question is skipped. Declining leaves
                // the template untouched.
                if (_wizardState.TemplateAction == ChangeTemplateAction.UpdateExistingTemplate)
                {
                    DialogResult result = MessageBox.Show(this,
                        VisualizationResources.Str_UpdateTemplateConfirmMbox,
                        VisualizationResources.Str_UpdateTemplateConfirmMboxTitle, MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button1, 0);
                    if (result != DialogResult.Yes)
                    {
                        return false;
                    }
                }

                // Clearing and re-adding keeps the same list instance. The items are the reused or
                // new selections from GetSelectedLiveChannels, in tree order.
                _liveViewTemplate.SelectedLiveChannels.Clear();
                foreach (var channel in selectedChannels)
                {
                    _liveViewTemplate.SelectedLiveChannels.Add(channel);
                }
                _liveViewTemplate.LiveViewType = (LiveViewType)m_ViewType.CheckedIndex;

                return true;
            }
        }

        /// <summary>
        /// When the page notifies the state has been changed
        /// </summary>
        public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

        #endregion

        private void SetTreeProperties()
        {
            m_TreeView.ViewStyle = ViewStyle.OutlookExpress;

            m_TreeView.ColumnSettings.AutoGenerateColumnSets = false;
            m_TreeView.ColumnSettings.RootColumnSet.ShowSortIndicators = DefaultableBoolean.True;
            m_TreeView.Override.CellClickAction = CellClickAction.SelectNodeOnly;
            m_TreeView.ColumnSettings.AutoFitColumns = AutoFitColumns.ResizeAllColumns;
            m_TreeView.ColumnSettings.ColumnAutoSizeMode = ColumnAutoSizeMode.AllNodesWithDescendants;
            m_TreeView.ColumnSettings.AllowColMoving = Infragistics.Win.Layout.GridBagLayoutAllowMoving.None;
            m_TreeView.ColumnSettings.ActiveCellAppearance.BackColor = SystemColors.Highlight;
            m_TreeView.ColumnSettings.ActiveCellAppearance.ForeColor = SystemColors.HighlightText;
            // Sorting is off so nodes stay in the order RebuildTree adds them.
            m_TreeView.ColumnSettings.AllowSorting = DefaultableBoolean.False;
            m_TreeView.DrawsFocusRect = DefaultableBoolean.False;
            m_TreeView.HideSelection = false;
            m_TreeView.FullRowSelect = true;
            m_TreeView.ScrollBounds = ScrollBounds.ScrollToFill; // Has to be ScrollToFill, otherwise the scrolling is FUBAR
        }

        private void CreateTreeColumns()
        {
            // Added first, so it is cell 0, which AddUltraTree gives an image. It holds a bool for
            // channels; on a channel group node it may instead hold DefaultableBoolean.Default to
            // show a mixed state.
            var selectionColumn = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(COLUMN_SELECTION);
            selectionColumn.Text = " ";
            selectionColumn.AllowCellEdit = AllowCellEdit.TemplateCell;
            selectionColumn.DataType = typeof(bool);

            // Hidden; holds the DisplayDeviceTypes value that GetNodeDeviceType parses back from
            // its text.
            var typeColumn = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(COLUMN_TYPE);
            typeColumn.Text = "Type";
            typeColumn.DataType = typeof(string);
            typeColumn.CellAppearance.TextHAlign = HAlign.Center;
            typeColumn.Visible = false;

            // Hidden. Device nodes keep the device Uuid here, channel nodes the id from
            // GetChannelId, and group nodes an empty string.
            var idColumn = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(COLUMN_ID);
            idColumn.Text = "ID";
            idColumn.DataType = typeof(string);
            idColumn.Visible = false;

            var tagColumn = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(COLUMN_TAG);
            tagColumn.Text = SharedUserInterface.Str_Tag;
            tagColumn.DataType = typeof(string);

            var deviceTypeColumn = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(COLUMN_DEVICETYPE);
            deviceTypeColumn.Text = SharedUserInterface.Str_DeviceType;
            deviceTypeColumn.DataType = typeof(string);
            deviceTypeColumn.CellAppearance.TextHAlign = HAlign.Center;

            var channelTypeColumn = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(COLUMN_CHANNEL_TYPE);
            channelTypeColumn.Text = SharedUserInterface.Str_ChannelType;
            channelTypeColumn.DataType = typeof(string);
            channelTypeColumn.CellAppearance.TextHAlign = HAlign.Center;
        }

        private void RebuildTree()
        {
            // Ids of channels already in the template, so their nodes start ticked.
            Collection<string> selectedChannelIds = new Collection<string>();
            foreach (ILiveChannelSelection projectChannel in _liveViewTemplate.SelectedLiveChannels)
            {
                selectedChannelIds.Add(GetChannelId(projectChannel.LiveChannel));
            }

            // BeginUpdate and EndUpdate bracket the rebuild so the tree is not redrawn for each
            // added node.
            m_TreeView.BeginUpdate();
            m_TreeView.Nodes.Clear();

            var channels = _wizardState.LiveChannels;
            foreach (LiveDataInterfaces.ILiveChannel channel in channels)
            {
                // Inactive channels get no node, so they drop out of the template the next time
                // IsValid writes the selection.
                if (channel.IsActive)
                {
                    // Returns the channel group node under the device, creating the device and
                    // group nodes on the first channel of that device.
                    UltraTreeNode deviceNode = FindOrCreateDeviceNode(channel.Device);
                    string channelId = GetChannelId(channel);
                    UltraTreeNode channelNode = AddUltraTree(deviceNode.Nodes, DisplayDeviceTypes.AnalogChannel, channelId,
                        channel.Name, "", TranslationHelper.GetChannelTypesText(channel));

                    // The channel object is kept on the node so GetSelectedLiveChannels can build
                    // a new selection for it.
                    channelNode.Tag = channel;

                    if (selectedChannelIds.Contains(channelId))
                    {
                        channelNode.Cells[COLUMN_SELECTION].Value = true;
                    }
                    // Recomputed after every added channel, so when the loop ends each group
                    // reflects all of its children: true, false, or mixed.
                    SetChannelGroupSelection(channelNode.Parent);
                }
            }

            m_TreeView.EndUpdate();
            // Expanded after EndUpdate so every channel is visible at once.
            m_TreeView.ExpandAll();
        }

        private UltraTreeNode FindOrCreateDeviceNode(LiveDataInterfaces.ILiveDevice device)
        {
            // Linear search over root nodes by the Uuid stored in the ID cell. A device node has
            // its group node as its first and only child.
            foreach (UltraTreeNode deviceNode in m_TreeView.Nodes)
            {
                if (Equals(deviceNode.Cells[COLUMN_ID].Value, device.Uuid))
                {
                    return deviceNode.Nodes[0];
                }
            }

            string deviceName = _wizardState.TopologyService.GetDeviceName(device);

            UltraTreeNode newDeviceNode = AddUltraTree(m_TreeView.Nodes, DisplayDeviceTypes.Device, device.Uuid, deviceName,
                VisualizationTranslationHelper.GetDeviceTypesText(device.Type), "");
            // Device rows are read-only in the check column; only group and channel rows can be
            // ticked.
            newDeviceNode.Cells[COLUMN_SELECTION].AllowEdit = AllowCellEdit.ReadOnly;

            // The returned node is the group, not the device, so channels are added one level
            // below the device.
            return AddUltraTree(newDeviceNode.Nodes, DisplayDeviceTypes.ChannelGroupNode, "",
                SharedUserInterface.Str_ChannelGroup, "", "");
        }

        /// <summary>
        /// Creates a child in the given collection with all cells filled and the check cell false.
        /// The type cell stores the enum value, whose text is the enum name read back by
        /// GetNodeDeviceType.
        /// </summary>
        private static UltraTreeNode AddUltraTree(TreeNodesCollection siblings, DisplayDeviceTypes nodeType, string lineId, string tag, string deviceType, string channelType)
        {
            UltraTreeNode node = siblings.Add();
            node.Cells[COLUMN_SELECTION].Value = false;

            node.Cells[COLUMN_ID].Value = lineId;

            node.Cells[COLUMN_TAG].Value = tag;
            node.Cells[COLUMN_DEVICETYPE].Value = deviceType;
            node.Cells[COLUMN_CHANNEL_TYPE].Value = channelType;
            node.Cells[COLUMN_TYPE].Value = nodeType;
            node.Cells[0].Appearance.Image = 0;
            node.Override.NodeDoubleClickAction = NodeDoubleClickAction.ToggleExpansionWhenExpansionIndicatorVisible;

            return node;
        }

        /// <summary>
        /// Handles check edits only.
        /// </summary>
        private void OnCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.Column.Key != COLUMN_SELECTION)
            {
                return;
            }

            // Commits the pending edit so the value read below, and by SetChannelGroupSelection,
            // is the new one.
            e.Cell.EndEdit(false);
            DisplayDeviceTypes nodeType = GetNodeDeviceType(e.Node);
            switch (nodeType)
            {
                // Ticking or clearing a group pushes its value to every channel below it.
                case DisplayDeviceTypes.ChannelGroupNode:
                    foreach (UltraTreeNode node in e.Node.Nodes)
                    {
                        SetSelection(node, (bool?)e.Node.Cells[COLUMN_SELECTION].Value);
                    }
                    break;

                // A channel edit recomputes its group; e.g. unticking one of three ticked channels
                // turns the group to mixed.
                default:
                    SetChannelGroupSelection(e.Node.Parent);
                    break;
            }

            FirePageStateChanged();
        }

        /// <summary>
        /// Throws if the type text is not a DisplayDeviceTypes name; each node built by
        /// AddUltraTree has one.
        /// </summary>
        private static DisplayDeviceTypes GetNodeDeviceType(UltraTreeNode treeNode)
        {
            return (DisplayDeviceTypes)Enum.Parse(typeof(DisplayDeviceTypes), treeNode.Cells[COLUMN_TYPE].Text);
        }

        /// <summary>
        /// A null value is stored as DefaultableBoolean.Default, which reads back as null through
        /// 'as bool?'; that is how the mixed group state is kept. EndEdit commits the programmatic
        /// value.
        /// </summary>
        private static void SetSelection(UltraTreeNode node, bool? isSelect)
        {
            if (isSelect == null)
            {
                node.Cells[COLUMN_SELECTION].Value = DefaultableBoolean.Default;
            }
            else
            {
                node.Cells[COLUMN_SELECTION].Value = isSelect.Value;
            }
            node.Cells[COLUMN_SELECTION].EndEdit(false);
        }

        /// <summary>
        /// Starts from the first child's value and falls to null on the first child that differs:
        /// children true, true give true; true, false give null. It needs at least one child, which
        /// every group created by RebuildTree has.
        /// </summary>
        private static void SetChannelGroupSelection(UltraTreeNode node)
        {
            bool? selected = node.Nodes[0].Cells[COLUMN_SELECTION].Value as bool?;

            foreach (UltraTreeNode childNode in node.Nodes)
            {
                if ((bool)childNode.Cells[COLUMN_SELECTION].Value != selected)
                {
                    selected = null;
                    break;
                }
            }

            SetSelection(node, selected);
        }

        /// <summary>
        /// With no subscribers there is nothing to compute.
        /// </summary>
        private void FirePageStateChanged()
        {
            if (PageStateChanged == null)
            {
                return;
            }

            // The page counts as having a selection when any group is ticked or mixed, that is,
            // any group value other than false.
            bool hasSelectedValues = false;
            foreach (UltraTreeNode deviceNode in m_TreeView.Nodes)
            {
                var selected = deviceNode.Nodes[0].Cells[COLUMN_SELECTION].Value as bool?;
                if (selected != false)
                {
                    hasSelectedValues = true;
                    break;
                }
            }

            PageStateChanged(this, new PageStateChangedEventArgs(hasSelectedValues));
        }

        /// <summary>
        /// Builds the new channel list from the tree. Groups whose value is false are skipped
        /// whole, and within the rest only ticked channels count.
        /// </summary>
        private IList<ILiveChannelSelection> GetSelectedLiveChannels()
        {
            // A snapshot of the template's current selections, used to find the existing object
            // for a channel.
            Collection<ILiveChannelSelection> previousProjectLiveChannels = new Collection<ILiveChannelSelection>();
            foreach (ILiveChannelSelection channelSelection in _liveViewTemplate.SelectedLiveChannels)
            {
                previousProjectLiveChannels.Add(channelSelection);
            }

            List<ILiveChannelSelection> newProjectLiveChannels = new List<ILiveChannelSelection>();
            foreach (UltraTreeNode deviceNode in m_TreeView.Nodes)
            {
                UltraTreeNode channelGroupNode = deviceNode.Nodes[0];
                var selected = channelGroupNode.Cells[COLUMN_SELECTION].Value as bool?;
                if (selected == false)
                {
                    continue;
                }

                foreach (UltraTreeNode channelNode in channelGroupNode.Nodes)
                {
                    if ((bool)channelNode.Cells[COLUMN_SELECTION].Value == false)
                    {
                        continue;
                    }

                    // An existing selection with the same id is reused, keeping the object already
                    // in the template; otherwise a new one is made from the channel on the node's
                    // Tag.
                    ILiveChannelSelection channelSelection = null;
                    foreach (ILiveChannelSelection previousChannel in previousProjectLiveChannels)
                    {
                        if (GetChannelId(previousChannel.LiveChannel) == channelNode.Cells[COLUMN_ID].Value as string)
                        {
                            channelSelection = previousChannel;
                            break;
                        }
                    }
                    if (channelSelection == null)
                    {
                        // New channel to add
                        channelSelection = new LiveChannelSelection(channelNode.Tag as LiveDataInterfaces.ILiveChannel);
                    }

                    newProjectLiveChannels.Add(channelSelection);
                }
            }

            return newProjectLiveChannels;
        }

        /// <summary>
        /// Identity used across the tree and the template: device DatabaseId, a dash, then the
        /// channel number, e.g. DatabaseId 12 and number 3 give "12-3".
        /// </summary>
        private string GetChannelId(ILiveChannel channel)
        {
            return String.Concat(channel.Device.DatabaseId, "-", channel.Number);
        }

        private void CreateNewButtonOnButtonClick(object sender, EventArgs e)
        {
            // True only when the dialog is confirmed and the user holds the create-template
            // permission.
            bool result = ShowSaveTemplateDialog();
            if (result)
            {
                // With the action set to save under a new name, the following Next click proceeds
                // without the update confirmation in IsValid.
                _wizardState.TemplateAction = ChangeTemplateAction.SaveTemplateUnderNewName;

                //If user wants to save the template under another name we are complettin the wizard
                _nextButton.OnButtonClick();
            }
            else
            {
                // Any cancel or refusal falls back to updating the existing template.
                _wizardState.TemplateAction = ChangeTemplateAction.UpdateExistingTemplate;
            }
        }

        private bool ShowSaveTemplateDialog()
        {
            // The dialog is disposed on leaving the using block; its name and chosen parent node
            // are copied into the wizard state first.
            using (var saveTemplateDialog = new SaveTemplateDialog(_wizardState.DatabaseService, _wizardState.TemplateService, _wizardState.AccessControlService))
            {
                saveTemplateDialog.StartPosition = FormStartPosition.CenterParent;
                DialogResult result = saveTemplateDialog.ShowDialog(this);

                if (result == DialogResult.OK)
                {
                    // Stored before the permission check, so they stay in the wizard state even
                    // when the check fails.
                    _wizardState.NewTemplateName = saveTemplateDialog.TemplateName;
                    _wizardState.NewParentNode = saveTemplateDialog.SelectedTemplateNode;

                    //Check if user has the Create New Template right
                    if (_wizardState.AccessControlService.RequestFdaPermission(PermissionType.CreateNewVisualizationTemplate))
                    {
                        return true;
                    }
                    // Refused permission is reported and treated like a cancel.
                    MessageBox.Show(this,
                        DataManagement.Str_ErrorTemplateNotSavedMbox,
                        DataManagement.Str_ErrorTemplateNotSavedMboxTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Error,
                        MessageBoxDefaultButton.Button1, 0);

                    return false;
                }
                return false;
            }
        }

        #region Designer code

        private IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Standard designer disposal of the component container, then the base control.
            if ( disposing && ( components != null ) )
                components.Dispose();
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTree.Override _override1 = new Infragistics.Win.UltraWinTree.Override();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_TreeView = new Infragistics.Win.UltraWinTree.UltraTree();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.m_ViewType = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_TreeView)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_ViewType)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.m_TreeView);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox2.Location = new System.Drawing.Point(0, 55);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(806, 427);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Channels";
            // 
            // m_TreeView
            // 
            this.m_TreeView.AllowAutoDragScrolling = false;
            this.m_TreeView.AllowDrop = true;
            this.m_TreeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.m_TreeView.Appearance = appearance1;
            this.m_TreeView.Location = new System.Drawing.Point(15, 30);
            this.m_TreeView.Name = "m_TreeView";
            _override1.SelectionType = Infragistics.Win.UltraWinTree.SelectType.Extended;
            this.m_TreeView.Override = _override1;
            this.m_TreeView.Size = new System.Drawing.Size(776, 381);
            this.m_TreeView.TabIndex = 0;
            this.m_TreeView.ViewStyle = Infragistics.Win.UltraWinTree.ViewStyle.OutlookExpress;
            this.m_TreeView.CellValueChanged += new Infragistics.Win.UltraWinTree.CellValueChangedEventHandler(this.OnCellValueChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.m_ViewType);
            this.groupBox3.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox3.Location = new System.Drawing.Point(0, 0);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(806, 55);
            this.groupBox3.TabIndex = 3;
            this.groupBox3.TabStop = false;
            // 
            // m_ViewType
            // 
            appearance2.BackColorDisabled = System.Drawing.Color.Transparent;
            this.m_ViewType.Appearance = appearance2;
            this.m_ViewType.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.m_ViewType.CheckedIndex = 0;
            valueListItem1.DataValue = 0;
            valueListItem1.DisplayText = "Line chart";
            valueListItem2.DataValue = 1;
            valueListItem2.DisplayText = "Bargraph";
            valueListItem3.DataValue = 2;
            valueListItem3.DisplayText = "Digital gauge";
            this.m_ViewType.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2,
            valueListItem3});
            this.m_ViewType.ItemSpacingHorizontal = 10;
            this.m_ViewType.ItemSpacingVertical = 5;
            this.m_ViewType.Location = new System.Drawing.Point(15, 19);
            this.m_ViewType.Name = "m_ViewType";
            this.m_ViewType.Size = new System.Drawing.Size(495, 25);
            this.m_ViewType.TabIndex = 3;
            this.m_ViewType.Text = "Line chart";
            // 
            // SelectLiveChannelsWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox3);
            this.Name = "SelectLiveChannelsWindow";
            this.Size = new System.Drawing.Size(806, 482);
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_TreeView)).EndInit();
            this.groupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_ViewType)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
