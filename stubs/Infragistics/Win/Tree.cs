// Stand-in for Infragistics NetAdvantage (Infragistics.Win.UltraWinTree): a WinForms tree view whose nodes hold
// cells under the tree's columns; it draws each node's cells in their columns, edits the first column's text and
// toggles bool cells on click. See README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.Layout;

namespace Infragistics.Win.UltraWinTree
{
    /// <summary>
    /// Imitates a WinForms tree with columns, built on TreeView: UltraTree wraps the base node
    /// collection in a TreeNodesCollection and holds a ColumnSettings whose root column set
    /// supplies the columns for the nodes it owner-draws. Each node creates a cell for a column the
    /// first time that column's cell is asked for. Setting a cell's value under the first column
    /// also rewrites the node's text and repaints the tree. Drawing lays the visible columns out
    /// left to right from the node's bounds, with bool cells drawn as check boxes; a left click on
    /// an editable bool cell flips its value. Editing goes through BeginCellEdit, which turns on
    /// LabelEdit, and OnAfterLabelEdit, which raises the cell events and decides whether the typed
    /// text becomes the cell's value.
    /// </summary>
    public enum ViewStyle { Default, Standard, OutlookExpress, FreeForm, Grid }
    public enum SelectType { Default, None, Single, SingleAutoDrag, Extended, ExtendedAutoDrag }
    public enum AllowCellEdit { Default, Disabled, ReadOnly, Full, SelectedAllowEdit = Full, EditOnEnter, AllowCheckBoxEdit, Checkbox = AllowCheckBoxEdit, TemplateCell = Full, False = Disabled }
    public enum CellClickAction { Default, ActivateCell, EditCell, SelectNodeOnly, EditAndSelectText }
    public enum NodeDoubleClickAction { Default, None, ToggleExpansion, ToggleExpansionWhenExpansionIndicatorVisible, CollapseOrExpand = ToggleExpansion }
    public enum Scrollbar { Default, None, Horizontal, Vertical, Both, ShowIfNeeded = Default }
    public enum ScrollBounds { ScrollToLastItem, ScrollToFill, None = ScrollToLastItem }
    public enum AutoFitColumns { None, ResizeAllColumns, ExtendLastColumn, ExpandToFit = ResizeAllColumns }
    public enum ColumnAutoSizeMode { Default, None, VisibleNodes, AllNodes, AllNodesWithDescendants }
    public enum LayoutSizing { Default, None, Free, Synchronized }
    public enum UltraTreeAction { None, ExpandNode, CollapseNode, ToggleExpansion, SelectNode, DeleteNode, EnterEditMode, ExitEditMode, ToggleCheckbox }

    public class Override
    {
        public Appearance NodeAppearance { get; set; } = new Appearance();
        public Appearance SelectedNodeAppearance { get; set; } = new Appearance();
        public Appearance ActiveNodeAppearance { get; set; } = new Appearance();
        public SelectType SelectionType { get; set; }
        public CellClickAction CellClickAction { get; set; }
        public NodeDoubleClickAction NodeDoubleClickAction { get; set; }
        public DefaultableBoolean ShowExpansionIndicator { get; set; }
        public DefaultableBoolean AllowDelete { get; set; }
        public DefaultableBoolean LabelEdit { get; set; }
        public int ItemHeight { get; set; }
    }

    /// <summary>Label and cell sizes of a column.</summary>
    public class ColumnLayoutInfo
    {
        public Size MinimumLabelSize { get; set; }
        public Size PreferredLabelSize { get; set; }
        public Size MinimumCellSize { get; set; }
        public Size PreferredCellSize { get; set; }
        public float WeightX { get; set; }
        public float WeightY { get; set; }
        public int OriginX { get; set; }
        public int OriginY { get; set; }
        public LayoutSizing AllowCellSizing { get; set; }
        public LayoutSizing AllowLabelSizing { get; set; }
    }

    /// <summary>A column of the tree: its key, header text, type and format.</summary>
    public class UltraTreeNodeColumn
    {
        private bool m_visible = true;

        public UltraTreeNodeColumn() { }
        public UltraTreeNodeColumn(string key) { Key = key; }

        public string Key { get; set; }
        public string Text { get; set; }
        public Type DataType { get; set; } = typeof(string);
        public string Format { get; set; }
        public IFormatProvider FormatProvider { get; set; }
        public GridBagLayoutAllowMoving AllowMoving { get; set; }
        public AllowCellEdit AllowCellEdit { get; set; }
        public IComparer SortComparer { get; set; }
        public DefaultableBoolean AllowSorting { get; set; }
        public ColumnAutoSizeMode AutoSizeMode { get; set; }
        public ColumnLayoutInfo LayoutInfo { get; } = new ColumnLayoutInfo();
        public Appearance CellAppearance { get; set; } = new Appearance();
        public Appearance HeaderAppearance { get; set; } = new Appearance();
        public object Tag { get; set; }
        internal UltraTreeColumnSet ColumnSet { get; set; }

        public bool Visible
        {
            get { return m_visible; }
            set { m_visible = value; ColumnSet?.Tree?.Invalidate(); }
        }

        public int Index
        {
            get { return ColumnSet == null ? -1 : ColumnSet.Columns.IndexOf(this); }
        }

        internal int Width
        {
            get
            {
                int width = Math.Max(LayoutInfo.PreferredLabelSize.Width, LayoutInfo.MinimumLabelSize.Width);
                width = Math.Max(width, Math.Max(LayoutInfo.PreferredCellSize.Width, LayoutInfo.MinimumCellSize.Width));
                return width > 0 ? width : (DataType == typeof(bool) ? 20 : 100);
            }
        }

        /// <summary>Widens the column to its longest cell text.</summary>
        public void PerformAutoResize(ColumnAutoSizeMode mode)
        {
            var tree = ColumnSet == null ? null : ColumnSet.Tree;
            if (tree == null)
                return;
            int width = TextRenderer.MeasureText(Text ?? string.Empty, tree.Font).Width;
            foreach (var node in tree.AllNodes())
            {
                UltraTreeNodeCell cell;
                if (node.Cells.TryGet(this, out cell))
                    width = Math.Max(width, TextRenderer.MeasureText(cell.Text, tree.Font).Width);
            }
            LayoutInfo.PreferredCellSize = new Size(width + 8, LayoutInfo.PreferredCellSize.Height);
            tree.Invalidate();
        }

        internal string FormatValue(object value)
        {
            if (value == null || value is DBNull)
                return string.Empty;
            var formattable = value as IFormattable;
            if (formattable != null && !string.IsNullOrEmpty(Format))
                return formattable.ToString(Format, FormatProvider ?? CultureInfo.CurrentCulture);
            return Convert.ToString(value, FormatProvider ?? CultureInfo.CurrentCulture);
        }
    }

    public class UltraTreeNodeColumnsCollection : IEnumerable<UltraTreeNodeColumn>
    {
        private readonly List<UltraTreeNodeColumn> m_columns = new List<UltraTreeNodeColumn>();
        private readonly UltraTreeColumnSet m_set;

        internal UltraTreeNodeColumnsCollection(UltraTreeColumnSet set)
        {
            m_set = set;
        }

        public int Count { get { return m_columns.Count; } }
        public UltraTreeNodeColumn this[int index] { get { return m_columns[index]; } }

        public UltraTreeNodeColumn this[string key]
        {
            get { return m_columns.FirstOrDefault(c => c.Key == key); }
        }

        public bool Exists(string key)
        {
            return this[key] != null;
        }

        public int IndexOf(UltraTreeNodeColumn column)
        {
            return m_columns.IndexOf(column);
        }

        public UltraTreeNodeColumn Add(string key)
        {
            var column = new UltraTreeNodeColumn(key) { Text = key };
            Add(column);
            return column;
        }

        public void Add(UltraTreeNodeColumn column)
        {
            m_columns.Add(column);
            column.ColumnSet = m_set;
            m_set.Tree?.Invalidate();
        }

        public void AddRange(UltraTreeNodeColumn[] columns)
        {
            foreach (var column in columns)
                Add(column);
        }

        public void Clear()
        {
            m_columns.Clear();
        }

        public IEnumerator<UltraTreeNodeColumn> GetEnumerator()
        {
            return m_columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>The columns the nodes sort by, each ascending or descending.</summary>
    public class SortedColumnsCollection
    {
        private readonly List<KeyValuePair<UltraTreeNodeColumn, bool>> m_sorted = new List<KeyValuePair<UltraTreeNodeColumn, bool>>();

        public int Count { get { return m_sorted.Count; } }

        public void Add(UltraTreeNodeColumn column, bool descending)
        {
            m_sorted.RemoveAll(p => p.Key == column);
            m_sorted.Add(new KeyValuePair<UltraTreeNodeColumn, bool>(column, descending));
        }

        public void Clear()
        {
            m_sorted.Clear();
        }

        internal IEnumerable<KeyValuePair<UltraTreeNodeColumn, bool>> Items { get { return m_sorted; } }
    }

    public class UltraTreeColumnSet
    {
        public UltraTreeColumnSet()
        {
            Columns = new UltraTreeNodeColumnsCollection(this);
        }

        public string Key { get; set; }
        public UltraTreeNodeColumnsCollection Columns { get; private set; }
        public SortedColumnsCollection SortedColumns { get; } = new SortedColumnsCollection();
        public DefaultableBoolean ShowSortIndicators { get; set; }
        public DefaultableBoolean AllowColMoving { get; set; }
        public LayoutSizing AllowCellSizing { get; set; }
        public LayoutSizing AllowLabelSizing { get; set; }
        public Appearance ColumnHeaderAppearance { get; set; } = new Appearance();
        internal UltraTree Tree { get; set; }
    }

    public class ColumnSettings
    {
        private UltraTreeColumnSet m_rootColumnSet;
        private readonly UltraTree m_tree;

        internal ColumnSettings(UltraTree tree)
        {
            m_tree = tree;
            RootColumnSet = new UltraTreeColumnSet();
        }

        public bool AutoGenerateColumnSets { get; set; } = true;
        public AutoFitColumns AutoFitColumns { get; set; }
        public ColumnAutoSizeMode ColumnAutoSizeMode { get; set; }
        public DefaultableBoolean AllowSorting { get; set; }
        public GridBagLayoutAllowMoving AllowColMoving { get; set; }
        public Appearance ActiveCellAppearance { get; set; } = new Appearance();
        public Appearance CellAppearance { get; set; } = new Appearance();
        public Appearance HeaderAppearance { get; set; } = new Appearance();
        public DefaultableBoolean ShowSortIndicators { get; set; }

        public UltraTreeColumnSet RootColumnSet
        {
            get { return m_rootColumnSet; }
            set
            {
                m_rootColumnSet = value ?? new UltraTreeColumnSet();
                m_rootColumnSet.Tree = m_tree;
                m_tree.Invalidate();
            }
        }
    }

    /// <summary>The value of one node under one column.</summary>
    public class UltraTreeNodeCell
    {
        private object m_value;

        internal UltraTreeNodeCell(UltraTreeNode node, UltraTreeNodeColumn column)
        {
            Node = node;
            Column = column;
        }

        public UltraTreeNode Node { get; private set; }
        public UltraTreeNodeColumn Column { get; private set; }
        public AllowCellEdit AllowEdit { get; set; }
        public Appearance Appearance { get; set; } = new Appearance();
        public object Tag { get; set; }

        public object Value
        {
            get { return m_value; }
            set
            {
                m_value = value;
                if (Column != null && Column.Index == 0)
                    Node.Text = Column.FormatValue(value);
                Node.TreeView?.Invalidate();
            }
        }

        public string Text
        {
            get { return Column == null ? Convert.ToString(m_value, CultureInfo.CurrentCulture) : Column.FormatValue(m_value); }
        }

        public bool IsInEditMode
        {
            get { return Node.IsEditing; }
        }

        /// <summary>The editor of the cell: its value is the cell's value (the node's text for the first column).</summary>
        public EmbeddableEditorBase EditorResolved
        {
            get { return new EmbeddableEditorBase(() => Value, v => Value = v, () => null); }
        }

        internal bool IsEditable
        {
            get
            {
                var allow = AllowEdit != AllowCellEdit.Default ? AllowEdit : Column == null ? AllowCellEdit.Default : Column.AllowCellEdit;
                return allow != AllowCellEdit.Disabled && allow != AllowCellEdit.ReadOnly;
            }
        }

        /// <summary>Starts editing the cell (the first column's text is edited in place).</summary>
        public bool BeginEdit()
        {
            var tree = Node.TreeView as UltraTree;
            if (tree == null || !IsEditable)
                return false;
            return tree.BeginCellEdit(this);
        }

        public void EndEdit(bool cancelEdit)
        {
            if (Node.IsEditing)
                Node.EndEdit(cancelEdit);
        }
    }

    public class UltraTreeNodeCellsCollection
    {
        private readonly Dictionary<UltraTreeNodeColumn, UltraTreeNodeCell> m_cells = new Dictionary<UltraTreeNodeColumn, UltraTreeNodeCell>();
        private readonly UltraTreeNode m_node;

        internal UltraTreeNodeCellsCollection(UltraTreeNode node)
        {
            m_node = node;
        }

        public UltraTreeNodeCell this[UltraTreeNodeColumn column]
        {
            get
            {
                UltraTreeNodeCell cell;
                if (!m_cells.TryGetValue(column, out cell))
                {
                    cell = new UltraTreeNodeCell(m_node, column);
                    m_cells[column] = cell;
                }
                return cell;
            }
        }

        public UltraTreeNodeCell this[string key]
        {
            get
            {
                var column = m_node.Columns[key];
                if (column == null)
                    throw new KeyNotFoundException("No column has the key '" + key + "'.");
                return this[column];
            }
        }

        public UltraTreeNodeCell this[int index]
        {
            get { return this[m_node.Columns[index]]; }
        }

        internal bool TryGet(UltraTreeNodeColumn column, out UltraTreeNodeCell cell)
        {
            return m_cells.TryGetValue(column, out cell);
        }
    }

    /// <summary>A node (a WinForms tree node) with a key, child nodes and a cell per column.</summary>
    public class UltraTreeNode : TreeNode
    {
        private readonly TreeNodesCollection m_nodes;
        private UltraTreeColumnSet m_columnSet;

        public UltraTreeNode() : this(null, null) { }
        public UltraTreeNode(string key) : this(key, key) { }

        public UltraTreeNode(string key, string text)
        {
            Name = key ?? string.Empty;
            Text = text ?? string.Empty;
            m_nodes = new TreeNodesCollection(base.Nodes, () => Control == null ? new UltraTreeColumnSet() : Control.ColumnSettings.RootColumnSet);
            Cells = new UltraTreeNodeCellsCollection(this);
        }

        public string Key
        {
            get { return Name; }
            set { Name = value; }
        }

        public new TreeNodesCollection Nodes { get { return m_nodes; } }
        public UltraTreeNodeCellsCollection Cells { get; private set; }
        public Override Override { get; } = new Override();
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public UltraTree Control { get { return TreeView as UltraTree; } }
        public bool HasNodes { get { return base.Nodes.Count > 0; } }
        public List<object> LeftImages { get; } = new List<object>();

        /// <summary>Draws the node again.</summary>
        public void Update()
        {
            TreeView?.Invalidate(Bounds);
        }

        public new UltraTreeNode Parent { get { return base.Parent as UltraTreeNode; } }

        public UltraTreeNode RootNode
        {
            get
            {
                var node = this;
                while (node.Parent != null)
                    node = node.Parent;
                return node;
            }
        }

        public bool Expanded
        {
            get { return IsExpanded; }
            set
            {
                if (value)
                    Expand();
                else
                    Collapse();
            }
        }

        public bool Selected
        {
            get { return Control != null ? Control.SelectedNodes.Contains(this) : IsSelected; }
            set { Control?.SetSelected(this, value); }
        }

        internal UltraTreeNodeColumnsCollection Columns
        {
            get
            {
                if (m_columnSet != null)
                    return m_columnSet.Columns;
                return Control == null ? new UltraTreeColumnSet().Columns : Control.ColumnSettings.RootColumnSet.Columns;
            }
        }

        public void SetCellValue(UltraTreeNodeColumn column, object value)
        {
            Cells[column].Value = value;
        }

        public object GetCellValue(UltraTreeNodeColumn column)
        {
            return Cells[column].Value;
        }

        /// <summary>
        /// The expandAllType argument is ignored and the WinForms ExpandAll call expands every
        /// descendant. In Infragistics, OnlyNodesWithChildren and Always are handled differently.
        /// </summary>
        public void ExpandAll(ExpandAllType expandAllType)
        {
            ExpandAll();
        }

        public void BringIntoView()
        {
            EnsureVisible();
        }
    }

    public enum ExpandAllType { Always, OnlyNodesWithChildren }

    /// <summary>Child nodes of a tree or node, kept in the WinForms collection underneath.</summary>
    public class TreeNodesCollection : IEnumerable<UltraTreeNode>
    {
        private readonly TreeNodeCollection m_nodes;
        private readonly Func<UltraTreeColumnSet> m_columnSet;

        internal TreeNodesCollection(TreeNodeCollection nodes, Func<UltraTreeColumnSet> columnSet)
        {
            m_nodes = nodes;
            m_columnSet = columnSet;
        }

        /// <summary>The columns the nodes of this collection show.</summary>
        public UltraTreeColumnSet ColumnSetResolved
        {
            get { return m_columnSet(); }
        }

        public int Count { get { return m_nodes.Count; } }
        public UltraTreeNode this[int index] { get { return (UltraTreeNode)m_nodes[index]; } }

        public UltraTreeNode this[string key]
        {
            get
            {
                var node = m_nodes.Cast<UltraTreeNode>().FirstOrDefault(n => n.Key == key);
                if (node == null)
                    throw new KeyNotFoundException("No node has the key '" + key + "'.");
                return node;
            }
        }

        public bool Exists(string key)
        {
            return m_nodes.Cast<UltraTreeNode>().Any(n => n.Key == key);
        }

        public UltraTreeNode Add()
        {
            return Add(new UltraTreeNode());
        }

        public UltraTreeNode Add(string key)
        {
            return Add(new UltraTreeNode(key));
        }

        public UltraTreeNode Add(string key, string text)
        {
            return Add(new UltraTreeNode(key, text));
        }

        public UltraTreeNode Add(UltraTreeNode node)
        {
            m_nodes.Add(node);
            return node;
        }

        public void AddRange(UltraTreeNode[] nodes)
        {
            m_nodes.AddRange(nodes);
        }

        public void Insert(int index, UltraTreeNode node)
        {
            m_nodes.Insert(index, node);
        }

        public void Remove(UltraTreeNode node)
        {
            m_nodes.Remove(node);
        }

        public void RemoveAt(int index)
        {
            m_nodes.RemoveAt(index);
        }

        public void Clear()
        {
            m_nodes.Clear();
        }

        public int IndexOf(UltraTreeNode node)
        {
            return m_nodes.IndexOf(node);
        }

        public IEnumerator<UltraTreeNode> GetEnumerator()
        {
            return m_nodes.Cast<UltraTreeNode>().ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class SelectedNodesCollection : IEnumerable
    {
        private readonly List<UltraTreeNode> m_nodes = new List<UltraTreeNode>();

        public int Count { get { return m_nodes.Count; } }
        public UltraTreeNode this[int index] { get { return m_nodes[index]; } }

        public bool Contains(UltraTreeNode node)
        {
            return m_nodes.Contains(node);
        }

        internal void Set(IEnumerable<UltraTreeNode> nodes)
        {
            m_nodes.Clear();
            m_nodes.AddRange(nodes);
        }

        internal void Add(UltraTreeNode node)
        {
            if (!m_nodes.Contains(node))
                m_nodes.Add(node);
        }

        internal void Remove(UltraTreeNode node)
        {
            m_nodes.Remove(node);
        }

        public UltraTreeNode[] All { get { return m_nodes.ToArray(); } }

        public IEnumerator GetEnumerator()
        {
            return m_nodes.ToList().GetEnumerator();
        }
    }

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(UltraTreeNode node)
        {
            TreeNode = node;
        }

        public UltraTreeNode TreeNode { get; private set; }
    }

    public class CancelableNodeEventArgs : CancelEventArgs
    {
        public CancelableNodeEventArgs(UltraTreeNode node)
        {
            TreeNode = node;
        }

        public UltraTreeNode TreeNode { get; private set; }
    }

    public class SelectEventArgs : EventArgs
    {
        public SelectEventArgs(SelectedNodesCollection newSelections)
        {
            NewSelections = newSelections;
        }

        public SelectedNodesCollection NewSelections { get; private set; }
    }

    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(UltraTreeNodeCell cell, object currentValue)
        {
            Cell = cell;
            CurrentValue = currentValue;
        }

        public UltraTreeNodeCell Cell { get; private set; }
        public UltraTreeNode Node { get { return Cell.Node; } }
        public UltraTreeNodeColumn Column { get { return Cell.Column; } }
        public object CurrentValue { get; private set; }
    }

    public class BeforeCellEnterEditModeEventArgs : CancelEventArgs
    {
        public BeforeCellEnterEditModeEventArgs(UltraTreeNodeCell cell)
        {
            Cell = cell;
        }

        public UltraTreeNodeCell Cell { get; private set; }
    }

    public class BeforeCellExitEditModeEventArgs : CancelEventArgs
    {
        public BeforeCellExitEditModeEventArgs(UltraTreeNodeCell cell, bool applyChanges)
        {
            Cell = cell;
            ApplyChanges = applyChanges;
        }

        public UltraTreeNodeCell Cell { get; private set; }
        public bool ApplyChanges { get; set; }
    }

    public class CellEventArgs : EventArgs
    {
        public CellEventArgs(UltraTreeNodeCell cell)
        {
            Cell = cell;
        }

        public UltraTreeNodeCell Cell { get; private set; }
    }

    public delegate void AfterNodeSelectEventHandler(object sender, SelectEventArgs e);
    public delegate void AfterNodeChangedEventHandler(object sender, NodeEventArgs e);
    public delegate void BeforeNodeChangedEventHandler(object sender, CancelableNodeEventArgs e);
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);
    public delegate void BeforeCellEnterEditModeEventHandler(object sender, BeforeCellEnterEditModeEventArgs e);
    public delegate void BeforeCellExitEditModeEventHandler(object sender, BeforeCellExitEditModeEventArgs e);
    public delegate void AfterCellExitEditModeEventHandler(object sender, CellEventArgs e);

    /// <summary>Maps a key to a tree action.</summary>
    public class TreeKeyActionMapping
    {
        /// <summary>
        /// The two state arguments and the two special-key arguments are dropped, so a mapping here
        /// keeps only a key and an action. In Infragistics those flags limit the control states and
        /// modifier keys under which the mapping applies.
        /// </summary>
        public TreeKeyActionMapping(Keys keyCode, UltraTreeAction actionCode, int stateDisallowed, int stateRequired, int specialKeysDisallowed, int specialKeysRequired)
        {
            KeyCode = keyCode;
            ActionCode = actionCode;
        }

        public Keys KeyCode { get; set; }
        public UltraTreeAction ActionCode { get; set; }
    }

    public class TreeKeyActionMappingsCollection : List<TreeKeyActionMapping>
    {
        /// <summary>
        /// UltraTree never reads these mappings, so pressing F2, Delete or Space does not carry out
        /// the listed actions. In Infragistics the tree performs the mapped action for the key.
        /// </summary>
        public TreeKeyActionMappingsCollection()
        {
            Add(new TreeKeyActionMapping(Keys.F2, UltraTreeAction.EnterEditMode, 0, 0, 0, 0));
            Add(new TreeKeyActionMapping(Keys.Delete, UltraTreeAction.DeleteNode, 0, 0, 0, 0));
            Add(new TreeKeyActionMapping(Keys.Space, UltraTreeAction.ToggleCheckbox, 0, 0, 0, 0));
        }
    }

    /// <summary>
    /// A tree view of <see cref="UltraTreeNode"/>s; with columns it draws each node's cells side by side, toggles bool
    /// cells when clicked and edits the first column's cell in place.
    /// </summary>
    public class UltraTree : TreeView, ISupportInitialize
    {
        private readonly TreeNodesCollection m_nodes;
        private readonly SelectedNodesCollection m_selectedNodes = new SelectedNodesCollection();
        private UltraTreeNodeCell m_editingCell;

        public UltraTree()
        {
            m_nodes = new TreeNodesCollection(base.Nodes, () => ColumnSettings.RootColumnSet);
            ColumnSettings = new ColumnSettings(this);
            DrawMode = TreeViewDrawMode.OwnerDrawText;
            HideSelection = false;
        }

        public new event AfterNodeSelectEventHandler AfterSelect;
        public new event AfterNodeChangedEventHandler AfterExpand;
        public new event AfterNodeChangedEventHandler AfterCollapse;
        public new event BeforeNodeChangedEventHandler BeforeExpand;
        public new event BeforeNodeChangedEventHandler BeforeCollapse;
        public event AfterNodeChangedEventHandler AfterActivate;
        public event CellValueChangedEventHandler CellValueChanged;
        public event BeforeCellEnterEditModeEventHandler BeforeCellEnterEditMode;
        public event BeforeCellExitEditModeEventHandler BeforeCellExitEditMode;
        public event AfterCellExitEditModeEventHandler AfterCellExitEditMode;
        public event EventHandler SelectionDragStart;

        public new TreeNodesCollection Nodes { get { return m_nodes; } }
        public SelectedNodesCollection SelectedNodes { get { return m_selectedNodes; } }
        public ColumnSettings ColumnSettings { get; private set; }
        public Override Override { get; set; } = new Override();
        public DefaultableBoolean DrawsFocusRect { get; set; }
        public bool AllowAutoDragScrolling { get; set; } = true;
        public ViewStyle ViewStyle { get; set; }
        public Scrollbar Scrollable { get; set; }
        public ScrollBounds ScrollBounds { get; set; }
        public AppearancesCollection Appearances { get; } = new AppearancesCollection();
        public TreeKeyActionMappingsCollection KeyActionMappings { get; } = new TreeKeyActionMappingsCollection();
        public bool UseAppStyling { get; set; }
        public UIElementBorderStyle DisplayStyle { get; set; }
        public Appearance Appearance { get; set; } = new Appearance();

        public UltraTreeNode ActiveNode
        {
            get { return base.SelectedNode as UltraTreeNode; }
            set { base.SelectedNode = value; }
        }

        public new UltraTreeNode TopNode
        {
            get { return base.TopNode as UltraTreeNode; }
            set { base.TopNode = value; }
        }

        public UltraTreeNode GetNodeFromPoint(Point point)
        {
            return GetNodeAt(point) as UltraTreeNode;
        }

        public UltraTreeNode GetNodeFromPoint(int x, int y)
        {
            return GetNodeFromPoint(new Point(x, y));
        }

        /// <summary>Finds a node by key anywhere in the tree.</summary>
        public UltraTreeNode GetNodeByKey(string key)
        {
            var found = base.Nodes.Find(key, true);
            return found.Length == 0 ? null : found[0] as UltraTreeNode;
        }

        internal IEnumerable<UltraTreeNode> AllNodes()
        {
            var stack = new Stack<UltraTreeNode>(m_nodes);
            while (stack.Count > 0)
            {
                var node = stack.Pop();
                yield return node;
                foreach (var child in node.Nodes)
                    stack.Push(child);
            }
        }

        internal void SetSelected(UltraTreeNode node, bool selected)
        {
            if (selected)
            {
                if (Override.SelectionType != SelectType.Extended && Override.SelectionType != SelectType.ExtendedAutoDrag)
                    m_selectedNodes.Set(new UltraTreeNode[0]);
                m_selectedNodes.Add(node);
                base.SelectedNode = node;
            }
            else
                m_selectedNodes.Remove(node);
            Invalidate();
            AfterSelect?.Invoke(this, new SelectEventArgs(m_selectedNodes));
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            var node = e.Node as UltraTreeNode;
            bool extend = (ModifierKeys & Keys.Control) == Keys.Control &&
                (Override.SelectionType == SelectType.Extended || Override.SelectionType == SelectType.ExtendedAutoDrag);
            if (!extend)
                m_selectedNodes.Set(node == null ? new UltraTreeNode[0] : new[] { node });
            else if (node != null)
                m_selectedNodes.Add(node);
            Invalidate();
            if (node != null)
                AfterActivate?.Invoke(this, new NodeEventArgs(node));
            AfterSelect?.Invoke(this, new SelectEventArgs(m_selectedNodes));
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            base.OnBeforeExpand(e);
            var args = new CancelableNodeEventArgs((UltraTreeNode)e.Node);
            BeforeExpand?.Invoke(this, args);
            e.Cancel = args.Cancel;
        }

        protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
        {
            base.OnBeforeCollapse(e);
            var args = new CancelableNodeEventArgs((UltraTreeNode)e.Node);
            BeforeCollapse?.Invoke(this, args);
            e.Cancel = args.Cancel;
        }

        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            base.OnAfterExpand(e);
            AfterExpand?.Invoke(this, new NodeEventArgs((UltraTreeNode)e.Node));
        }

        protected override void OnAfterCollapse(TreeViewEventArgs e)
        {
            base.OnAfterCollapse(e);
            AfterCollapse?.Invoke(this, new NodeEventArgs((UltraTreeNode)e.Node));
        }

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            base.OnItemDrag(e);
            SelectionDragStart?.Invoke(this, EventArgs.Empty);
        }

        private IEnumerable<KeyValuePair<UltraTreeNodeColumn, Rectangle>> CellBounds(UltraTreeNode node)
        {
            var columns = ColumnSettings.RootColumnSet.Columns.Cast<UltraTreeNodeColumn>().Where(c => c.Visible).ToList();
            var bounds = node.Bounds;
            int x = bounds.Left;
            for (int i = 0; i < columns.Count; i++)
            {
                int width = i == 0 ? Math.Max(columns[0].Width - bounds.Left, bounds.Width) : columns[i].Width;
                yield return new KeyValuePair<UltraTreeNodeColumn, Rectangle>(columns[i], new Rectangle(x, bounds.Top, width, bounds.Height));
                x += width + 4;
            }
        }

        /// <summary>Draws the node's cells, each in its column (a check box for bool cells).</summary>
        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            var node = e.Node as UltraTreeNode;
            if (node == null || ColumnSettings.RootColumnSet.Columns.Count == 0 || e.Bounds.IsEmpty)
            {
                e.DrawDefault = true;
                base.OnDrawNode(e);
                return;
            }
            bool selected = m_selectedNodes.Contains(node) || (e.State & TreeNodeStates.Selected) != 0;
            foreach (var pair in CellBounds(node))
            {
                var cell = node.Cells[pair.Key];
                var rect = pair.Value;
                if (selected)
                    e.Graphics.FillRectangle(SystemBrushes.Highlight, rect);
                if (pair.Key.DataType == typeof(bool) || cell.Value is bool)
                {
                    var box = new Rectangle(rect.Left + 2, rect.Top + (rect.Height - 13) / 2, 13, 13);
                    ControlPaint.DrawCheckBox(e.Graphics, box, true.Equals(cell.Value) ? ButtonState.Checked : ButtonState.Normal);
                    continue;
                }
                var color = selected ? SystemColors.HighlightText : node.Enabled ? (node.ForeColor.IsEmpty ? ForeColor : node.ForeColor) : SystemColors.GrayText;
                string text = pair.Key.Index == 0 && cell.Value == null ? node.Text : cell.Text;
                TextRenderer.DrawText(e.Graphics, text, Font, rect, color, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.Left);
            }
        }

        /// <summary>A click on a bool cell toggles it (CellValueChanged follows).</summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            var node = GetNodeFromPoint(e.Location);
            if (node != null && e.Button == MouseButtons.Left && node.Enabled)
            {
                foreach (var pair in CellBounds(node))
                {
                    if (!pair.Value.Contains(e.Location) || !(pair.Key.DataType == typeof(bool)))
                        continue;
                    var cell = node.Cells[pair.Key];
                    if (!cell.IsEditable)
                        break;
                    cell.Value = !true.Equals(cell.Value);
                    CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(cell, cell.Value));
                    break;
                }
            }
            base.OnMouseUp(e);
        }

        internal bool BeginCellEdit(UltraTreeNodeCell cell)
        {
            var args = new BeforeCellEnterEditModeEventArgs(cell);
            BeforeCellEnterEditMode?.Invoke(this, args);
            if (args.Cancel)
                return false;
            m_editingCell = cell;
            LabelEdit = true;
            cell.Node.BeginEdit();
            return true;
        }

        /// <summary>The end of an in-place edit: CellValueChanged with the typed text (the editor's value), then
        /// BeforeCellExitEditMode; the cell takes the text when the handlers leave ApplyChanges set.</summary>
        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            base.OnAfterLabelEdit(e);
            var cell = m_editingCell;
            m_editingCell = null;
            LabelEdit = false;
            if (cell == null)
                return;
            e.CancelEdit = true;
            if (e.Label != null)
                CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(cell, e.Label));
            var exit = new BeforeCellExitEditModeEventArgs(cell, e.Label != null);
            BeforeCellExitEditMode?.Invoke(this, exit);
            if (!exit.Cancel && exit.ApplyChanges && e.Label != null)
                cell.Value = e.Label;
            AfterCellExitEditMode?.Invoke(this, new CellEventArgs(cell));
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
