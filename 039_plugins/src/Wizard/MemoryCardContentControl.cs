/*
 * Shows memory card folders and files as a checkable grid-style tree and reports which files the
 * user ticked. Initialize splits each folder name on the directory separator, reuses or creates
 * one folder node per level, then appends file nodes whose Tag holds the MemoryCardFile. Toggling
 * a checkbox pushes the new state down to every descendant, recomputes each ancestor as checked,
 * unchecked or indeterminate, and then raises SelectionChanged. SelectedFiles walks the whole tree
 * and collects the file behind every checked file node.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Plugin.ReadDataOnline.Properties;

using Infragistics.Win;
using Infragistics.Win.Layout;
using Infragistics.Win.UltraWinTree;

using DataManagement = Jalvirio.Fdm.Common.Resources.DataManagement.Resources;
using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;

namespace Jalvirio.Fdm.Plugin.ReadDataOnline.Wizard
{
  /// <summary>
  /// This control shows the contents of the MMC.
  /// </summary>
  public class MemoryCardContentControl : UserControl
  {
    /// <summary>
    /// Keys used both to create the columns and to address cells by key in AddFolderNode and
    /// AddFileNode, so the two uses must match.
    /// </summary>
    private const string ColumnSelection = "COL_SELECTION";
    private const string ColumnFileName = "COL_FILENAME";
    private const string ColumnDateTime = "COL_DATETIME";
    private const string ColumnFileSize = "COL_FILESIZE";
    private const string ColumnId = "COL_ID";

    /// <summary>
    /// Set by CreateColumns; every read and write of checkbox state in this control goes through
    /// this column.
    /// </summary>
    private UltraTreeNodeColumn _selectionColumn;

    private IContainer components;
    private GroupBox _groupBox;
    private UltraTree _memoryCardView;

    /// <summary>
    /// Shared by the file name cell of every folder node; it is registered with the tree's
    /// appearances and disposed by this control.
    /// </summary>
    private readonly Infragistics.Win.Appearance _folderNodeAppearance = new Infragistics.Win.Appearance();

    /// <summary>
    /// Creates the control.
    /// </summary>
    public MemoryCardContentControl()
    {
      InitializeComponent();
      // Must follow InitializeComponent, because the columns are added to the root column set that
      // InitializeComponent assigns.
      CreateColumns();

      _memoryCardView.Appearances.Add(_folderNodeAppearance);
      _folderNodeAppearance.Image = Resources.Folder;

      _groupBox.Text = SharedUserInterface.Str_MemoryCard;
    }

    /// <summary>
    /// Fires when the user changed the selection.
    /// </summary>
    public event EventHandler<EventArgs> SelectionChanged;

    /// <summary>
    /// The container and the shared folder appearance are released only when disposing is true.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
        if (_folderNodeAppearance != null)
        {
          _folderNodeAppearance.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Returns a list of files which were selected by the user.
    /// </summary>
    public IList<MemoryCardFile> SelectedFiles
    {
      // Rebuilt on each access, in depth-first order with a node before its children.
      get { return SelectedNodesRecursive(_memoryCardView.Nodes); }
    }

    /// <summary>
    /// Searches the tree recursively and returns a list of all selected nodes.
    /// </summary>
    private IList<MemoryCardFile> SelectedNodesRecursive(TreeNodesCollection treeNodes)
    {
      var resultList = new List<MemoryCardFile>();
      foreach (UltraTreeNode node in treeNodes)
      {
        object cellValue = node.GetCellValue(_selectionColumn);
        // Indeterminate folders hold DefaultableBoolean.Default rather than a bool, so they fail
        // this test; checked folders pass but have a string Tag, so the cast below drops them.
        if (cellValue is bool && (bool) cellValue)
        {
          var file = node.Tag as MemoryCardFile;
          if (file != null)
          {
            resultList.Add(file);
          }
        }

        // Children are searched whether or not this node is checked, so a checked file under an
        // unchecked folder is still returned.
        resultList.AddRange(SelectedNodesRecursive(node.Nodes));
      }
      return resultList;
    }

    /// <summary>
    /// Initializes the control with a list of MMC folders.
    /// </summary>
    public void Initialize(IList<MemoryCardFolder> memoryCardFolders)
    {
      // Clearing discards all earlier nodes and checkbox states; a null list leaves an empty tree,
      // and both exits pair BeginUpdate with EndUpdate.
      _memoryCardView.BeginUpdate();
      _memoryCardView.Nodes.Clear();
      if (memoryCardFolders == null)
      {
        _memoryCardView.EndUpdate();
        return;
      }

      foreach (MemoryCardFolder folder in memoryCardFolders)
      {
        // For example "A\B" and "A\C" on Windows split into ["A","B"] and ["A","C"], and both end
        // up under one shared node A.
        string[] folderPath = folder.FolderName.Split(Path.DirectorySeparatorChar);
        // Returns the deepest folder node of the path, which is where this folder's files are
        // added.
        UltraTreeNode firstLevelFolder = CreateFolderPathRecursively(folderPath);

        foreach (MemoryCardFile file in folder.Files)
        {
          AddFileNode(firstLevelFolder.Nodes, file);
        }
      }

      // Resizing runs after all nodes exist so that the widths fit every row, nested ones
      // included.
      foreach (UltraTreeNodeColumn column in _memoryCardView.Nodes.ColumnSetResolved.Columns)
      {
        column.PerformAutoResize(ColumnAutoSizeMode.AllNodesWithDescendants);
      }
      _memoryCardView.EndUpdate();
      _memoryCardView.ExpandAll();
    }

    private void OnMemoryCardViewCellValueChanged(object sender, CellValueChangedEventArgs e)
    {
      // The edit is closed before propagating, so the changed cell's own value is in place when
      // its siblings are examined for the parent state.
      e.Cell.EndEdit(false);
      UpdateSelection(e.Cell.Node, (bool) e.Cell.Value);

      EventHandler<EventArgs> handler = SelectionChanged;
      if (handler != null)
      {
        handler(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Updates the selection of the tree. When the originalNodes selection was changed all children will be selected
    /// as well as all parent will be set into the inderminate state.
    /// </summary>
    /// <param name="originalNode">the node which was changed.</param>
    /// <param name="isSelected">the new selection state.</param>
    private void UpdateSelection(UltraTreeNode originalNode, bool isSelected)
    {
      // Children take the new state first; ancestors are then recomputed from the changed node and
      // its siblings upward.
      UpdateChildSelectionRecursively(originalNode, isSelected);
      UpdateParentSelectionRecursively(originalNode);
    }

    /// <summary>
    /// Updates the selection state for all children nodes.
    /// <param name="originalNode">the node whos children might be changed.</param>
    /// <param name="isSelected">the new selection state for all children.</param>
    /// </summary>
    private void UpdateChildSelectionRecursively(UltraTreeNode originalNode, bool isSelected)
    {
      foreach (UltraTreeNode childNode in originalNode.Nodes)
      {
        // Every descendant receives the same value, so checking a folder checks every folder and
        // file beneath it.
        childNode.SetCellValue(_selectionColumn, isSelected);
        UpdateChildSelectionRecursively(childNode, isSelected);
      }
    }

    /// <summary>
    /// Updates the selection state for all parent in state indeterminate, when the children nodes might be selected or not selected.
    /// <param name="originalNode">the node whos parent might be changed.</param>
    /// </summary>
    private void UpdateParentSelectionRecursively(UltraTreeNode originalNode)
    {
      UltraTreeNode parentNode = originalNode.Parent;
      if (parentNode == null)
      {
        return;
      }
      // For example, siblings true and false give Default on the parent, all true gives true, and
      // all false gives false.
      bool isOneSelected = false;
      bool isOneNotSelected = false;
      foreach (UltraTreeNode childNode in parentNode.Nodes)
      {
        object cellValue = childNode.GetCellValue(_selectionColumn);
        if (cellValue is bool)
        {
          if ((bool) cellValue)
          {
            isOneSelected = true;
          }
          else
          {
            isOneNotSelected = true;
          }
        }
        // An indeterminate child sets both flags, so its parent also becomes indeterminate.
        if ((cellValue is DefaultableBoolean) && ((DefaultableBoolean) cellValue == DefaultableBoolean.Default))
        {
          isOneSelected = true;
          isOneNotSelected = true;
        }
      }

      // If no child holds a bool or Default, neither flag is set and the parent keeps its value,
      // but the walk upward still continues.
      if (isOneSelected && isOneNotSelected)
      {
        parentNode.SetCellValue(_selectionColumn, DefaultableBoolean.Default);
      }
      else if (isOneSelected)
      {
        parentNode.SetCellValue(_selectionColumn, true);
      }
      else if (isOneNotSelected)
      {
        parentNode.SetCellValue(_selectionColumn, false);
      }
      // Climbs one level per call and stops once a node without a parent is reached.
      UpdateParentSelectionRecursively(parentNode);
    }

    /// <summary>
    /// Creates a directory node at level 1 from the root.
    /// </summary>
    private UltraTreeNode CreateFolderPathRecursively(string[] path)
    {
      // Split always yields at least one element, so path[0] exists; for example ["A","B","C"]
      // leaves ["B","C"] for the next level.
      var subFolders = new string[path.Length - 1];
      Array.Copy(path, 1, subFolders, 0, path.Length - 1);

      foreach (UltraTreeNode node in _memoryCardView.Nodes)
      {
        var treeInfo = node.Tag as string;
        // Nodes are matched on their Tag ignoring case, so "data" and "DATA" merge into the first
        // node created, which keeps the first spelling; file nodes fail the string cast and are
        // never matched.
        if (treeInfo != null && String.Compare(treeInfo, path[0], StringComparison.OrdinalIgnoreCase) == 0)
        {
          return CreateFolderPathRecursively(node, subFolders);
        }
      }

      // With no matching top-level node, a new one is created and the rest of the path is built
      // beneath it.
      return CreateFolderPathRecursively(AddFolderNode(_memoryCardView.Nodes, path[0]), subFolders);
    }

    /// <summary>
    /// Creates a directory node at levelfrom the root.
    /// </summary>
    private UltraTreeNode CreateFolderPathRecursively(UltraTreeNode rootNode, string[] path)
    {
      // The recursion ends when no names remain and returns the deepest folder reached.
      if (path == null || path.Length == 0)
      {
        return rootNode;
      }
      var subFolders = new string[path.Length - 1];
      Array.Copy(path, 1, subFolders, 0, path.Length - 1);

      foreach (UltraTreeNode node in rootNode.Nodes)
      {
        var treeInfo = node.Tag as string;
        if (treeInfo != null && String.Compare(treeInfo, path[0], StringComparison.OrdinalIgnoreCase) == 0)
        {
          return CreateFolderPathRecursively(node, subFolders);
        }
      }
      return CreateFolderPathRecursively(AddFolderNode(rootNode.Nodes, path[0]), subFolders);
    }

    /// <summary>
    /// Adds a folder node to the given siblings.
    /// </summary>
    private UltraTreeNode AddFolderNode(TreeNodesCollection siblings, string directoryName)
    {
      // The Tag stores the raw directory name that CreateFolderPathRecursively compares against;
      // new folders start unchecked.
      UltraTreeNode node = siblings.Add();
      node.Tag = directoryName;

      node.Cells[ColumnSelection].Value = false;
      node.Cells[ColumnSelection].AllowEdit = AllowCellEdit.Full;
      node.Cells[ColumnFileName].Value = directoryName;
      node.Cells[ColumnFileName].Appearance = _folderNodeAppearance;
      node.Override.NodeDoubleClickAction = NodeDoubleClickAction.ToggleExpansion;
      return node;
    }

    /// <summary>
    /// Only the class constants are used, so this can be static; file nodes get no folder
    /// appearance.
    /// </summary>
    private static void AddFileNode(TreeNodesCollection siblings, MemoryCardFile memoryCardFile)
    {
      UltraTreeNode node = siblings.Add();
      node.Tag = memoryCardFile;

      node.Cells[ColumnSelection].Value = false;
      node.Cells[ColumnSelection].AllowEdit = AllowCellEdit.Full;
      node.Cells[ColumnDateTime].Value = memoryCardFile.FileTime;
      // Wrapped so the cell displays formatted text while FileSizeComparer still sorts on the
      // numeric byte count.
      node.Cells[ColumnFileSize].Value = new FileSizeHelper(memoryCardFile.FileSize);
      node.Cells[ColumnId].Value = memoryCardFile.FileId;
      node.Cells[ColumnFileName].Value = memoryCardFile.FileName;
      node.Override.NodeDoubleClickAction = NodeDoubleClickAction.ToggleExpansion;
    }

    /// <summary>
    /// Creates the controls columns.
    /// </summary>
    private void CreateColumns()
    {
      _selectionColumn = _memoryCardView.ColumnSettings.RootColumnSet.Columns.Add(ColumnSelection);
      // A single space gives the checkbox column an empty-looking header.
      _selectionColumn.Text = " ";
      // Although typed as bool, folder cells in this column may also hold
      // DefaultableBoolean.Default for the indeterminate state.
      _selectionColumn.DataType = typeof (bool);
      _selectionColumn.AllowCellEdit = AllowCellEdit.Full;
      _selectionColumn.AllowSorting = DefaultableBoolean.False;
      _selectionColumn.AllowMoving = GridBagLayoutAllowMoving.None;
      _selectionColumn.LayoutInfo.AllowCellSizing = LayoutSizing.None;

      UltraTreeNodeColumn fileNameColumn = _memoryCardView.ColumnSettings.RootColumnSet.Columns.Add(ColumnFileName);
      fileNameColumn.Text = DataManagement.Str_FileName;
      fileNameColumn.DataType = typeof (string);
      fileNameColumn.AllowMoving = GridBagLayoutAllowMoving.None;

      UltraTreeNodeColumn dateTimeColumn = _memoryCardView.ColumnSettings.RootColumnSet.Columns.Add(ColumnDateTime);
      dateTimeColumn.Text = DataManagement.Str_DateTime;
      dateTimeColumn.DataType = typeof (DateTime);
      dateTimeColumn.AllowMoving = GridBagLayoutAllowMoving.None;
      dateTimeColumn.Format = DateTimeFormatter.FullTimestampFormat;
      // The provider is built from the same format string that is set on the column.
      dateTimeColumn.FormatProvider = DateTimeFormatter.CreateFormatProvider(DateTimeFormatter.FullTimestampFormat);

      UltraTreeNodeColumn fileSizeColumn = _memoryCardView.ColumnSettings.RootColumnSet.Columns.Add(ColumnFileSize);
      fileSizeColumn.Text = DataManagement.Str_FileSize;
      fileSizeColumn.DataType = typeof (FileSizeHelper);
      fileSizeColumn.AllowMoving = GridBagLayoutAllowMoving.None;
      // FileSizeHelper has no ordering of its own, so the column needs this comparer to sort by
      // size.
      fileSizeColumn.SortComparer = new FileSizeComparer();

      UltraTreeNodeColumn idColumn = _memoryCardView.ColumnSettings.RootColumnSet.Columns.Add(ColumnId);
      idColumn.Text = DataManagement.Str_Id;
      idColumn.DataType = typeof (string);
      idColumn.AllowMoving = GridBagLayoutAllowMoving.None;
    }

    private void InitializeComponent()
    {
      var columnSet = new UltraTreeColumnSet();
      var treeOverride = new Override();
      _groupBox = new GroupBox();
      _memoryCardView = new UltraTree();
      _groupBox.SuspendLayout();
      ((ISupportInitialize) _memoryCardView).BeginInit();
      SuspendLayout();
      //
      // _groupBox
      //
      _groupBox.Controls.Add(_memoryCardView);
      _groupBox.Dock = DockStyle.Fill;
      _groupBox.Location = new Point(0, 0);
      _groupBox.Name = "_groupBox";
      _groupBox.Padding = new Padding(10);
      _groupBox.Size = new Size(300, 200);
      _groupBox.TabIndex = 0;
      _groupBox.TabStop = false;
      _groupBox.Text = "Memory Card";
      //
      // _memoryCardView
      //
      _memoryCardView.ColumnSettings.AutoFitColumns = AutoFitColumns.ResizeAllColumns;
      _memoryCardView.ColumnSettings.AutoGenerateColumnSets = false;
      _memoryCardView.ColumnSettings.ColumnAutoSizeMode = ColumnAutoSizeMode.AllNodesWithDescendants;
      columnSet.ShowSortIndicators = DefaultableBoolean.True;
      _memoryCardView.ColumnSettings.RootColumnSet = columnSet;
      _memoryCardView.Dock = DockStyle.Fill;
      _memoryCardView.Location = new Point(10, 23);
      _memoryCardView.Name = "_memoryCardView";
      treeOverride.CellClickAction = CellClickAction.EditCell;
      _memoryCardView.Override = treeOverride;
      _memoryCardView.Scrollable = Scrollbar.ShowIfNeeded;
      _memoryCardView.ScrollBounds = ScrollBounds.ScrollToFill;
      _memoryCardView.Size = new Size(280, 167);
      _memoryCardView.TabIndex = 0;
      _memoryCardView.ViewStyle = ViewStyle.Grid;
      _memoryCardView.CellValueChanged += OnMemoryCardViewCellValueChanged;
      //
      // MemoryCardContentControl
      //
      AutoScaleMode = AutoScaleMode.Inherit;
      AutoScroll = true;
      AutoScrollMinSize = new Size(300, 200);
      Controls.Add(_groupBox);
      Name = "MemoryCardContentControl";
      Size = new Size(300, 200);
      _groupBox.ResumeLayout(false);
      ((ISupportInitialize) _memoryCardView).EndInit();
      ResumeLayout(false);
    }

    /// <summary>
    /// Holds the raw byte count and formats it only when the cell asks for its text.
    /// </summary>
    private class FileSizeHelper
    {
      public FileSizeHelper(long fileSize)
      {
        FileSize = fileSize;
      }

      public long FileSize { get; private set; }

      public override string ToString()
      {
        return ColumnFormatter.ConvertSizeToString(FileSize);
      }
    }

    private class FileSizeComparer : IComparer
    {
      #region IComparer Members

      /// <summary>
      /// Both arguments are cast straight to tree cells; a cell whose value is not a FileSizeHelper
      /// sorts before any sized cell, two such cells compare equal, and otherwise 1024 against 2048
      /// gives a negative result.
      /// </summary>
      public int Compare(object x, object y)
      {
        var xCell = (UltraTreeNodeCell) x;
        var yCell = (UltraTreeNodeCell) y;
        var xFileSize = xCell.Value as FileSizeHelper;
        var yFileSize = yCell.Value as FileSizeHelper;
        if (xFileSize == null && yFileSize != null)
        {
          return -1;
        }
        if (yFileSize == null && xFileSize != null)
        {
          return 1;
        }
        if (xFileSize == null)
        {
          return 0;
        }
        return xFileSize.FileSize.CompareTo(yFileSize.FileSize);
      }

      #endregion
    }
  }
}
