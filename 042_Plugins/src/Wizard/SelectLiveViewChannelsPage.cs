/*
 * Wizard page that shows the live channels held in the wizard state as a three-level tree:
 * devices, then one channel-group node per device, then that device's channels, with a checkbox in
 * the first column. Activate rebuilds the tree when moving forward. Checking a group copies its
 * value to all of its channels, and checking a channel recomputes its group. Each change raises
 * PageStateChanged with a flag that is true when any group is checked or mixed. Reading IsValid
 * writes the checked channels and the chosen view type into the shared state.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization;
using Jalvirio.Fdm.LiveDataInterfaces;
using Infragistics.Win;
using Infragistics.Win.Layout;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTree;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
  public partial class SelectLiveViewChannelsPage : UserControl, IWizardPage
  {
    /// <summary>
    /// Column keys are used both to create the columns and to read cells back. ColumnType and
    /// ColumnId are hidden columns that let the code recognise what kind of row a node is and which
    /// device it belongs to.
    /// </summary>
    private const string ColumnSelection = "ColumnSelection";
    private const string ColumnType = "COLUMN_TYPE";
    private const string ColumnId = "COLUMN_ID";
    private const string ColumnTag = "COLUMN_TAG";
    private const string ColumnDevicetype = "COLUMN_DEVICETYPE";
    private const string ColumnChannelType = "COLUMN_ChannelType";

    private readonly IToolBarItemCollection m_toolBarItems = new ToolBarItemCollection();
    /// <summary>
    /// Shared wizard state that supplies LiveChannels and TopologyService and receives
    /// SelectedLiveChannels, LiveViewType and TemplateNotSavedYet.
    /// </summary>
    private readonly VisuWizardState m_visuWizardState;

    public SelectLiveViewChannelsPage(VisuWizardState visuWizardState)
    {
      m_visuWizardState = visuWizardState;

      InitializeComponent();
      SetTreeProperties();
      CreateTreeColumns();

      // Runs after CreateTreeColumns, so each root column, hidden ones included, gets a 20 pixel
      // minimum. Because SetTreeProperties turns AutoFitColumns off, these minimums are honoured.
      foreach (UltraTreeNodeColumn treeNodeColumn in m_TreeView.ColumnSettings.RootColumnSet.Columns)
      {
        treeNodeColumn.LayoutInfo.MinimumCellSize = new Size(20, 0);
        treeNodeColumn.LayoutInfo.MinimumLabelSize = new Size(20, 0);
      }

      // Uses the size at construction as the scroll minimum, so scrollbars appear when the page is
      // shrunk below that size.
      AutoScrollMinSize = Size;
    }

    public void Activate(ICollection<IDefaultButton> defaultButtons, bool forward)
    {
      // Moving forward rebuilds the tree from the state and throws away any earlier checks.
      // Otherwise the current tree and its checks are kept and the template is flagged as not
      // saved yet.
      if (forward)
      {
        RebuildTree();
      }
      else
      {
        m_visuWizardState.TemplateNotSavedYet = true;
      }

      FirePageStateChanged();
    }

    public void Deactivate()
    {
    }

    public IToolBarItemCollection ToolBarItems
    {
      get { return m_toolBarItems; }
    }

    public string HeaderString
    {
      get { return Jalvirio.Fdm.Common.Resources.Visualization.Resources.str_LiveViewStep3; }
    }

    public UserControl Page
    {
      get { return this; }
    }

    public bool IsValid
    {
      get
      {
        // This getter has side effects: each read rebuilds SelectedLiveChannels and casts the
        // checked option index of m_ViewType straight to LiveViewType, so option order must match
        // the enum values. It never blocks navigation.
        SetSelectedChannels();
        m_visuWizardState.LiveViewType = (LiveViewType) m_ViewType.CheckedIndex;
        return true;
      }
    }

    public event System.EventHandler<PageStateChangedEventArgs> PageStateChanged;

    /// <summary>
    /// sets the properties of the ultratree from infragistics
    /// </summary>
    private void SetTreeProperties()
    {
      m_TreeView.ViewStyle = ViewStyle.OutlookExpress;
      m_TreeView.ColumnSettings.AutoGenerateColumnSets = false; //programm decides how many colums are shown
      m_TreeView.ColumnSettings.RootColumnSet.ShowSortIndicators = DefaultableBoolean.True; //it is possible to sort the columns
      m_TreeView.Override.CellClickAction = CellClickAction.EditAndSelectText; //when clicking on a cell it changes to edit mode
      m_TreeView.ColumnSettings.AutoFitColumns = AutoFitColumns.None; // So MinimumLabelSize is taken into account
      m_TreeView.ColumnSettings.ColumnAutoSizeMode = ColumnAutoSizeMode.AllNodesWithDescendants; //the right space is used for the columns to make it as large as possible
      m_TreeView.ColumnSettings.AllowColMoving = GridBagLayoutAllowMoving.AllowAll; //you can move the columns to change the layout
      m_TreeView.ColumnSettings.ActiveCellAppearance.BackColor = SystemColors.Highlight;
      m_TreeView.ColumnSettings.ActiveCellAppearance.ForeColor = SystemColors.HighlightText;
      m_TreeView.ColumnSettings.AllowSorting = DefaultableBoolean.False; //use didn't want to have this feature
      m_TreeView.DrawsFocusRect = DefaultableBoolean.False; //customer wanted that no square is drawn around the selected text
      m_TreeView.HideSelection = false; //the highlight when it was selected is still shown when the treeview is not active
      m_TreeView.FullRowSelect = true;
      m_TreeView.ScrollBounds = ScrollBounds.ScrollToFill;
    }
    /// <summary>
    /// creates the columns for the treeview
    /// </summary>
    private void CreateTreeColumns()
    {
      // Selection is added first, so it is column 0, which AddUltraTree addresses as Cells[0]. Its
      // header text is a single space.
      UltraTreeNodeColumn newTreeColumn = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(ColumnSelection);
      newTreeColumn.Text = " ";
      newTreeColumn.AllowCellEdit = AllowCellEdit.Checkbox;
      newTreeColumn.DataType = typeof(bool);
      //programm needs a column with the type as not all childrens must be devices -> needs to be hidden
      newTreeColumn = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(ColumnType);
      newTreeColumn.Text = "Type";
      newTreeColumn.DataType = typeof(string);
      newTreeColumn.CellAppearance.TextHAlign = HAlign.Center;
      newTreeColumn.Visible = false;
      //there is also the need for a column with the ids but will also be hidden 
      newTreeColumn = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(ColumnId);
      newTreeColumn.Text = "ID";
      newTreeColumn.DataType = typeof(string);
      newTreeColumn.Visible = false;
      //normal column with the tag
      newTreeColumn = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(ColumnTag);
      newTreeColumn.Text = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_Tag;
      newTreeColumn.DataType = typeof(string);
      //column with the type of device
      newTreeColumn = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(ColumnDevicetype);
      newTreeColumn.Text = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_DeviceType;
      newTreeColumn.DataType = typeof(string);
      newTreeColumn.CellAppearance.TextHAlign = HAlign.Center;
      //column with the type of channels
      newTreeColumn = m_TreeView.ColumnSettings.RootColumnSet.Columns.Add(ColumnChannelType);
      newTreeColumn.Text = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_ChannelType;
      newTreeColumn.DataType = typeof(string);
      newTreeColumn.CellAppearance.TextHAlign = HAlign.Center;
    }

    /// <summary>
    /// updates the treeview with the actual tree structure
    /// </summary>
    private void RebuildTree()
    {
      m_TreeView.BeginUpdate();
      m_TreeView.Nodes.Clear();
      // Channels are placed in list order, and a device node is created the first time one of its
      // channels appears. Later channels of the same device join the existing group.
      IList<ILiveChannel> liveChannels = m_visuWizardState.LiveChannels;
      foreach (ILiveChannel liveChannel in liveChannels)
      {
        UltraTreeNode deviceNode = FindOrCreateDeviceNode(liveChannel.Device);
        UltraTreeNode newChannel = AddUltraTree(deviceNode.Nodes, DisplayDeviceTypes.AnalogChannel, liveChannel.Name, liveChannel.Name, string.Empty, TranslationHelper.GetChannelTypesText(liveChannel));
        // The channel object is kept on the node so SetSelectedChannels can read it back without a
        // lookup.
        newChannel.Tag = liveChannel;
      }
      m_TreeView.EndUpdate();
      m_TreeView.ExpandAll();
    }

    private UltraTreeNode FindOrCreateDeviceNode(ILiveDevice device)
    {
      // Only top-level device rows are searched, matching the hidden ID cell against the device
      // Uuid. The return value is the device's first child, which is its channel group.
      foreach (UltraTreeNode node in m_TreeView.Nodes)
      {
        if (Equals(node.Cells[ColumnId].Value, device.Uuid))
        {
          return node.Nodes[0];
        }
      }

      // For a new device the ID cell holds the Uuid, and the device row's checkbox is locked.
      // Exactly one group child is added with an empty ID. The rest of the page reads
      // node.Nodes[0] as that group.
      string displayNameText = m_visuWizardState.TopologyService.GetDeviceName(device);
      UltraTreeNode tmpNewDeviceNode = AddUltraTree(m_TreeView.Nodes, DisplayDeviceTypes.Device, device.Uuid, displayNameText, VisualizationTranslationHelper.GetDeviceTypesText(device.Type), string.Empty);
      tmpNewDeviceNode.Cells[ColumnSelection].AllowEdit = AllowCellEdit.False;
      return AddUltraTree(tmpNewDeviceNode.Nodes, DisplayDeviceTypes.ChannelGroupNode, string.Empty, Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_ChannelGroup, string.Empty, string.Empty);
    }

    private static UltraTreeNode AddUltraTree(TreeNodesCollection siblings, DisplayDeviceTypes nodeType, string lineId, string name, string deviceType, string channelType)
    {
      UltraTreeNode newNode = siblings.Add();
      // Every node starts unchecked. Channel rows store their name as the ID.
      newNode.Cells[ColumnSelection].Value = false;
      newNode.Cells[ColumnId].Value = lineId;
      newNode.Cells[ColumnTag].Value = name;
      newNode.Cells[ColumnDevicetype].Value = deviceType;
      newNode.Cells[ColumnChannelType].Value = channelType;
      // The enum value is stored in the hidden type cell, and GetNodeDeviceType parses its text
      // back.
      newNode.Cells[ColumnType].Value = nodeType;

      newNode.Cells[0].Appearance.Image = 0;
      newNode.Override.NodeDoubleClickAction = NodeDoubleClickAction.ToggleExpansion; //here it is defined what happens when doublicking on a node

      return newNode;
    }

    private void OnCellValueChanged(object sender, CellValueChangedEventArgs e)
    {
      // Only checkbox edits drive selection logic.
      if (e.Column.Key != ColumnSelection) // for other columns than ColumnSelection is no function needed
      {
        return;
      }

      // Commits the edit first, so the Value read below already holds the new check state.
      e.Cell.EndEdit(false);
      DisplayDeviceTypes nodeDeviceType = GetNodeDeviceType(e.Node);

      // A group row pushes its value down to every channel. Any other row, in practice a channel
      // because device checkboxes are locked, recomputes its parent group. For example, with three
      // checked channels, unchecking one sets the group to mixed.
      switch (nodeDeviceType)
      {
        case DisplayDeviceTypes.ChannelGroupNode: foreach (UltraTreeNode childNode in e.Node.Nodes)
            SetSelection(childNode, (bool)e.Node.Cells[ColumnSelection].Value);
          break;
        default: SetChannelGroupSelection(e.Node.Parent);
          break;
      }

      FirePageStateChanged();
    }

    /// <summary>
    /// Reads from the treeview which type the node has
    /// </summary>
    /// <param name="treeNode"></param>
    /// <returns>type of the node</returns>
    private static DisplayDeviceTypes GetNodeDeviceType(UltraTreeNode treeNode)
    {
      // The cell text is the enum member name written by AddUltraTree, so the parse round-trips.
      // Enum.Parse throws if the text is not a member name.
      return (DisplayDeviceTypes)System.Enum.Parse(typeof(DisplayDeviceTypes), treeNode.Cells[ColumnType].Text);
    }

    private static void SetSelection(UltraTreeNode node, bool? isSelect)
    {
      if (!isSelect.HasValue)
      {
        // Null is stored as DefaultableBoolean.Default, the mixed state. Readers use "as bool?",
        // so they see this value as null.
        node.Cells[ColumnSelection].Value = DefaultableBoolean.Default;
      }
      else
      {
        node.Cells[ColumnSelection].Value = isSelect.Value;
      }

      // Commits the programmatic value in the same way as a user edit.
      node.Cells[ColumnSelection].EndEdit(false);
    }

    private static void SetChannelGroupSelection(UltraTreeNode node)
    {
      // Starts from the first channel's value and falls to null as soon as any channel differs.
      // For example, true,true gives true, and true,false gives null. The group needs at least one
      // child, which holds because groups are only created together with a channel.
      bool? isSelectInitial = node.Nodes[0].Cells[ColumnSelection].Value as bool?;
      foreach (UltraTreeNode childNode in node.Nodes)
      {
        if ((bool)childNode.Cells[ColumnSelection].Value != isSelectInitial || !isSelectInitial.HasValue)
        {
          isSelectInitial = null;
          break;
        }
      }
      SetSelection(node, isSelectInitial);
    }

    private void FirePageStateChanged()
    {
      // With no subscribers, nothing is computed.
      if (PageStateChanged == null)
      {
        return;
      }

      // Stops at the first device whose group is checked or mixed, so the flag means at least one
      // channel is checked. For example, two devices with groups false and mixed give true, while
      // false and false give false.
      bool unknownSelectionFound = false;
      foreach (UltraTreeNode deviceNode in m_TreeView.Nodes)
      {
        bool? isSelect = deviceNode.Nodes[0].Cells[ColumnSelection].Value as bool?;
        if (!isSelect.HasValue || isSelect.Value)
        {
          unknownSelectionFound = true;
          break;
        }
      }

      PageStateChanged(this, new PageStateChangedEventArgs(unknownSelectionFound));
    }

    private void SetSelectedChannels()
    {
      // Rebuilt from scratch on every IsValid read, so repeated reads do not add duplicates.
      m_visuWizardState.SelectedLiveChannels.Clear();
      foreach(UltraTreeNode deviceNode in m_TreeView.Nodes)
      {
        UltraTreeNode channelGroup = deviceNode.Nodes[0];
        bool? isChannelGroupSelected = channelGroup.Cells[ColumnSelection].Value as bool?;
        // Only an explicit false group is skipped. Mixed and true groups go on to per-channel
        // checks, which decide the result.
        if (isChannelGroupSelected.HasValue && isChannelGroupSelected == false)
        {  //does nothing if channelgroup is false
          continue;
        }

        foreach (UltraTreeNode channel in channelGroup.Nodes)
        {
          if ((bool)channel.Cells[ColumnSelection].Value == false)
          {
            continue;
          }

          var ilc = (ILiveChannel)channel.Tag;
          var temp = new LiveChannelSelection(ilc);
          // Auto scaling is switched off, and the fixed range comes from the channel's zoom bounds
          // in ascending order. For example, LowerZoom 100 and UpperZoom 0 give Minimum 0 and
          // Maximum 100.
          temp.ChannelSetUp.Scale.AutoScale = false;
          if (ilc.LowerZoom <= ilc.UpperZoom)
          {
            temp.ChannelSetUp.Scale.Minimum = ilc.LowerZoom;
            temp.ChannelSetUp.Scale.Maximum = ilc.UpperZoom;
          }
          else
          {
            temp.ChannelSetUp.Scale.Minimum = ilc.UpperZoom;
            temp.ChannelSetUp.Scale.Maximum = ilc.LowerZoom;
          }
          m_visuWizardState.SelectedLiveChannels.Add(temp);
        }
      }
    }
  }
}
