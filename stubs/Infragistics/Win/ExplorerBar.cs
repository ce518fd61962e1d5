// Stand-in for Infragistics NetAdvantage (Infragistics.Win.UltraWinExplorerBar): a panel that shows its groups of
// items (a header that expands and collapses each group, a button per item) and raises the item events. See README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinExplorerBar
{
    using Infragistics.Shared;

    public enum ItemStyle { Default, Button, StateButton, Label, Separator, SmallImagesWithText, LargeImagesWithText, Control }
    public enum GroupStyle { Default, SmallImagesWithText, LargeImagesWithText, Armada, ControlContainer, ListView }
    public enum ItemDragStyle { Default, None, WithinGroup, WithinAndAcrossGroups, Enabled }
    public enum UltraExplorerBarStyle { ExplorerBar, Listbar, OutlookNavigationPane, Toolbox, VisualStudio2005Toolbox, UltraToolbar }
    public enum UltraExplorerBarViewStyle { Default, Standard, XP, Office2003, VisualStudio2005, Office2007, WindowsVista }
    public enum UltraExplorerBarAction { None, ActivateNextItem, ActivatePreviousItem, ExpandGroup, CollapseGroup, ClickItem }

    public class ItemAppearances
    {
        private readonly Action m_changed;
        private Appearance m_appearance;

        public ItemAppearances() : this(null) { }

        /// <summary>An item's appearances: <paramref name="changed"/> runs when its appearance's alpha level changes.</summary>
        internal ItemAppearances(Action changed)
        {
            m_changed = changed;
            Appearance = new Appearance();
        }

        public Appearance Appearance
        {
            get { return m_appearance; }
            set
            {
                if (m_appearance != null)
                    m_appearance.AlphaLevelChanged -= OnAlphaLevelChanged;
                m_appearance = value ?? new Appearance();
                m_appearance.AlphaLevelChanged += OnAlphaLevelChanged;
                m_changed?.Invoke();
            }
        }

        public Appearance HotTrackAppearance { get; set; } = new Appearance();
        public Appearance CheckedAppearance { get; set; } = new Appearance();
        public Appearance ActiveAppearance { get; set; } = new Appearance();

        private void OnAlphaLevelChanged(object sender, EventArgs e)
        {
            m_changed?.Invoke();
        }
    }

    public class ItemSettings
    {
        private readonly Action m_changed;
        private DefaultableBoolean m_enabled;

        public ItemSettings() : this(null) { }

        /// <summary>An item's settings: <paramref name="changed"/> runs when what its button shows changes.</summary>
        internal ItemSettings(Action changed)
        {
            m_changed = changed;
            AppearancesSmall = new ItemAppearances(changed);
            AppearancesLarge = new ItemAppearances(changed);
        }

        public ItemStyle Style { get; set; }
        /// <summary>
        /// AllowEdit, the drag styles and ShowToolTips are only stored here. Items cannot be
        /// renamed or dragged, and a tooltip shows whenever ToolTipText is set. In the library,
        /// these settings control in-place editing, dragging and whether tooltips appear.
        /// </summary>
        public DefaultableBoolean AllowEdit { get; set; }
        public ItemDragStyle AllowDragCopy { get; set; }
        public ItemDragStyle AllowDragMove { get; set; }
        public DefaultableBoolean ShowToolTips { get; set; }
        public ItemAppearances AppearancesSmall { get; private set; }
        public ItemAppearances AppearancesLarge { get; private set; }

        public DefaultableBoolean Enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                    return;
                m_enabled = value;
                m_changed?.Invoke();
            }
        }
        public Appearance HotTrackAppearance { get; set; } = new Appearance();
    }

    public class GroupSettings
    {
        public GroupStyle Style { get; set; }
        public DefaultableBoolean AllowEdit { get; set; }
        public DefaultableBoolean AllowDrag { get; set; }
        public DefaultableBoolean AllowItemDrop { get; set; }
        public DefaultableBoolean HeaderVisible { get; set; }
        public DefaultableBoolean NavigationAllowHide { get; set; }
        public DefaultableBoolean Enabled { get; set; }
        public ItemAppearances AppearancesSmall { get; } = new ItemAppearances();
        public ItemAppearances AppearancesLarge { get; } = new ItemAppearances();
    }

    /// <summary>An entry of a group; clicking it makes it active and raises ItemClick.</summary>
    public class UltraExplorerBarItem : IDisposable
    {
        private string m_text;
        private bool m_visible = true;
        private bool m_checked;

        public UltraExplorerBarItem()
        {
            Settings = new ItemSettings(() => ExplorerBar?.Rebuild());
        }

        public UltraExplorerBarItem(string key) : this() { Key = key; }

        public string Key { get; set; }
        public object Tag { get; set; }
        public string ToolTipText { get; set; }
        public ItemSettings Settings { get; private set; }
        public UltraExplorerBarGroup Group { get; internal set; }
        public UltraExplorerBar ExplorerBar { get { return Group == null ? null : Group.ExplorerBar; } }
        public int Index { get { return Group == null ? -1 : Group.Items.IndexOf(this); } }

        public string Text
        {
            get { return m_text; }
            set { m_text = value; ExplorerBar?.Rebuild(); }
        }

        public bool Visible
        {
            get { return m_visible; }
            set { m_visible = value; ExplorerBar?.Rebuild(); }
        }

        public bool Checked
        {
            get { return m_checked; }
            set { m_checked = value; ExplorerBar?.Rebuild(); }
        }

        public bool Active
        {
            get { return ExplorerBar != null && ReferenceEquals(ExplorerBar.ActiveItem, this); }
            set
            {
                if (ExplorerBar != null)
                    ExplorerBar.ActiveItem = value ? this : (Active ? null : ExplorerBar.ActiveItem);
            }
        }

        public void Dispose()
        {
            Group?.Items.Remove(this);
        }

        /// <summary>Whether the item takes clicks: not where it is disabled, nor where it is drawn faded (021's task-pane
        /// commands fade a disabled command's item); a WinForms button can't be drawn half transparent, so both are greyed.</summary>
        internal bool IsEnabled
        {
            get { return Settings.Enabled != DefaultableBoolean.False && Settings.AppearancesSmall.Appearance.AlphaLevel == 0; }
        }
    }

    /// <summary>A group: a header and its items.</summary>
    public class UltraExplorerBarGroup
    {
        private string m_text;
        private bool m_expanded = true;
        private bool m_visible = true;

        public UltraExplorerBarGroup()
        {
            Items = new UltraExplorerBarItemsCollection(this);
        }

        public UltraExplorerBarGroup(string key) : this()
        {
            Key = key;
        }

        public string Key { get; set; }
        public object Tag { get; set; }
        public GroupSettings Settings { get; } = new GroupSettings();
        public UltraExplorerBarItemsCollection Items { get; private set; }
        public UltraExplorerBar ExplorerBar { get; internal set; }
        public int Index { get { return ExplorerBar == null ? -1 : ExplorerBar.Groups.IndexOf(this); } }
        public Control Container { get; set; }

        public string Text
        {
            get { return m_text; }
            set { m_text = value; ExplorerBar?.Rebuild(); }
        }

        public bool Visible
        {
            get { return m_visible; }
            set { m_visible = value; ExplorerBar?.Rebuild(); }
        }

        /// <summary>Whether the items show; changing it raises the bar's GroupExpanded or GroupCollapsed.</summary>
        public bool Expanded
        {
            get { return m_expanded; }
            set
            {
                if (m_expanded == value)
                    return;
                m_expanded = value;
                // Only GroupExpanded or GroupCollapsed is raised, after the change. The library
                // first raises the cancelable GroupExpanding or GroupCollapsing, which this stub
                // does not have.
                if (ExplorerBar != null)
                {
                    ExplorerBar.Rebuild();
                    ExplorerBar.OnGroupExpandedChanged(this);
                }
            }
        }
    }

    public class UltraExplorerBarItemsCollection : KeyedItemsCollectionBase<UltraExplorerBarItem>
    {
        private readonly UltraExplorerBarGroup m_group;

        internal UltraExplorerBarItemsCollection(UltraExplorerBarGroup group) : base(i => i.Key, "item")
        {
            m_group = group;
        }

        public UltraExplorerBarItem Add(UltraExplorerBarItem item)
        {
            return Insert(Count, item);
        }

        public UltraExplorerBarItem Add(string key)
        {
            return Add(new UltraExplorerBarItem(key));
        }

        public UltraExplorerBarItem Add(string key, string text)
        {
            var item = new UltraExplorerBarItem(key);
            item.Text = text;
            return Add(item);
        }

        public void AddRange(UltraExplorerBarItem[] items)
        {
            foreach (var item in items)
                Add(item);
        }

        public UltraExplorerBarItem Insert(int index, UltraExplorerBarItem item)
        {
            if (item.Key != null && Exists(item.Key))
                throw new ArgumentException("An item with the key '" + item.Key + "' exists already.");
            return InsertItem(index, item);
        }

        public UltraExplorerBarItem Insert(int index, string key, string text)
        {
            var item = new UltraExplorerBarItem(key);
            item.Text = text;
            return Insert(index, item);
        }

        protected override void OnInserted(UltraExplorerBarItem item)
        {
            item.Group = m_group;
            m_group.ExplorerBar?.Rebuild();
        }

        public void Remove(UltraExplorerBarItem item)
        {
            if (!RemoveItem(item))
                return;
            var bar = m_group.ExplorerBar;
            if (bar != null && ReferenceEquals(bar.ActiveItem, item))
                bar.ActiveItem = null;
            item.Group = null;
            bar?.Rebuild();
        }

        public void RemoveAt(int index)
        {
            Remove(this[index]);
        }

        public void Clear()
        {
            foreach (var item in this)
                Remove(item);
        }
    }

    public class UltraExplorerBarGroupsCollection : KeyedItemsCollectionBase<UltraExplorerBarGroup>
    {
        private readonly UltraExplorerBar m_bar;

        internal UltraExplorerBarGroupsCollection(UltraExplorerBar bar) : base(g => g.Key, "group")
        {
            m_bar = bar;
        }

        public UltraExplorerBarGroup Add(UltraExplorerBarGroup group)
        {
            return Insert(Count, group);
        }

        public UltraExplorerBarGroup Add(string key)
        {
            return Add(new UltraExplorerBarGroup(key));
        }

        public UltraExplorerBarGroup Add(string key, string text)
        {
            var group = new UltraExplorerBarGroup(key);
            group.Text = text;
            return Add(group);
        }

        public void AddRange(UltraExplorerBarGroup[] groups)
        {
            foreach (var group in groups)
                Add(group);
        }

        public UltraExplorerBarGroup Insert(int index, UltraExplorerBarGroup group)
        {
            if (group.Key != null && Exists(group.Key))
                throw new ArgumentException("A group with the key '" + group.Key + "' exists already.");
            return InsertItem(index, group);
        }

        protected override void OnInserted(UltraExplorerBarGroup group)
        {
            group.ExplorerBar = m_bar;
            m_bar.Rebuild();
        }

        public void Remove(UltraExplorerBarGroup group)
        {
            if (!RemoveItem(group))
                return;
            if (m_bar.ActiveItem != null && ReferenceEquals(m_bar.ActiveItem.Group, group))
                m_bar.ActiveItem = null;
            group.ExplorerBar = null;
            m_bar.Rebuild();
        }

        public void Clear()
        {
            foreach (var group in this)
                Remove(group);
        }
    }

    public class ItemEventArgs : EventArgs
    {
        public ItemEventArgs(UltraExplorerBarItem item)
        {
            Item = item;
        }

        public UltraExplorerBarItem Item { get; private set; }
    }

    public class CancelableItemEventArgs : CancelEventArgs
    {
        public CancelableItemEventArgs(UltraExplorerBarItem item)
        {
            Item = item;
        }

        public UltraExplorerBarItem Item { get; private set; }
    }

    public class GroupEventArgs : EventArgs
    {
        public GroupEventArgs(UltraExplorerBarGroup group)
        {
            Group = group;
        }

        public UltraExplorerBarGroup Group { get; private set; }
    }

    public class CancelableGroupEventArgs : CancelEventArgs
    {
        public CancelableGroupEventArgs(UltraExplorerBarGroup group)
        {
            Group = group;
        }

        public UltraExplorerBarGroup Group { get; private set; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemEventArgs e);
    public delegate void ActiveItemChangedEventHandler(object sender, ItemEventArgs e);
    public delegate void ActiveItemChangingEventHandler(object sender, CancelableItemEventArgs e);
    public delegate void ItemCheckStateChangedEventHandler(object sender, ItemEventArgs e);
    public delegate void GroupExpandedEventHandler(object sender, GroupEventArgs e);
    public delegate void GroupCollapsedEventHandler(object sender, GroupEventArgs e);
    public delegate void GroupClickEventHandler(object sender, GroupEventArgs e);

    /// <summary>Maps a key to an explorer-bar action.</summary>
    public class UltraExplorerBarKeyActionMapping
    {
        /// <summary>
        /// The stub keeps only the key and the action code and drops the state and special-key
        /// arguments, so a mapping is never limited by the control's state or by Shift, Ctrl or
        /// Alt, unlike the library's mapping, which stores and checks them.
        /// </summary>
        public UltraExplorerBarKeyActionMapping(Keys keyCode, UltraExplorerBarAction actionCode, int stateDisallowed, int stateRequired, int specialKeysDisallowed, int specialKeysRequired)
        {
            KeyCode = keyCode;
            ActionCode = actionCode;
        }

        public Keys KeyCode { get; set; }
        public UltraExplorerBarAction ActionCode { get; set; }
    }

    public class UltraExplorerBarKeyActionMappingsCollection : List<UltraExplorerBarKeyActionMapping>
    {
    }

    /// <summary>Shows its groups one under another: a header button per group and a button per visible item.</summary>
    public class UltraExplorerBar : Panel, ISupportInitialize
    {
        private UltraExplorerBarItem m_activeItem;
        private Appearance m_appearance = new Appearance();
        private int m_initializing;

        public UltraExplorerBar()
        {
            Groups = new UltraExplorerBarGroupsCollection(this);
            AutoScroll = true;
        }

        public event ItemClickEventHandler ItemClick;
        public event ActiveItemChangedEventHandler ActiveItemChanged;
        public event ActiveItemChangingEventHandler ActiveItemChanging;
        public event ItemCheckStateChangedEventHandler ItemCheckStateChanged;
        public event GroupExpandedEventHandler GroupExpanded;
        public event GroupCollapsedEventHandler GroupCollapsed;
        public event GroupClickEventHandler GroupClick;

        public UltraExplorerBarGroupsCollection Groups { get; private set; }
        public ItemSettings ItemSettings { get; } = new ItemSettings();
        public GroupSettings GroupSettings { get; } = new GroupSettings();
        /// <summary>
        /// Nothing in the stub reads these mappings and the bar handles no keys, so arrow keys,
        /// Enter and the other keys do not move, expand or click anything, unlike the library's
        /// control, which acts on them through this collection.
        /// </summary>
        public UltraExplorerBarKeyActionMappingsCollection KeyActionMappings { get; } = new UltraExplorerBarKeyActionMappingsCollection();
        /// <summary>
        /// Style, ViewStyle, NavigationAllowGroupReorder, ShowDefaultContextMenu, UseAppStyling and
        /// both image lists are only stored here. The bar always draws flat stacked buttons. The
        /// library's control changes its layout and look by these and takes item images from the
        /// image lists.
        /// </summary>
        public UltraExplorerBarStyle Style { get; set; }
        public UltraExplorerBarViewStyle ViewStyle { get; set; }
        public bool NavigationAllowGroupReorder { get; set; }
        public bool ShowDefaultContextMenu { get; set; }
        public bool UseAppStyling { get; set; }
        /// <summary>
        /// This property hides Panel.BorderStyle and only stores the value, so no border is drawn
        /// from it. In the library, this setting draws the control's border.
        /// </summary>
        public new UIElementBorderStyle BorderStyle { get; set; }
        public ImageList ImageListSmall { get; set; }
        public ImageList ImageListLarge { get; set; }

        public Appearance Appearance
        {
            get { return m_appearance; }
            set { m_appearance = value ?? new Appearance(); m_appearance.ApplyTo(this); }
        }

        /// <summary>The item last clicked; setting it raises ActiveItemChanging (which may cancel) and ActiveItemChanged.</summary>
        public UltraExplorerBarItem ActiveItem
        {
            get { return m_activeItem; }
            set
            {
                if (ReferenceEquals(m_activeItem, value))
                    return;
                if (value != null)
                {
                    var changing = new CancelableItemEventArgs(value);
                    ActiveItemChanging?.Invoke(this, changing);
                    if (changing.Cancel)
                        return;
                }
                m_activeItem = value;
                Rebuild();
                if (value != null)
                    ActiveItemChanged?.Invoke(this, new ItemEventArgs(value));
            }
        }

        /// <summary>What a click on an item does: make it active, toggle a state button, raise ItemClick.</summary>
        public void PerformClick(UltraExplorerBarItem item)
        {
            if (item == null || !item.IsEnabled)
                return;
            ActiveItem = item;
            if (!ReferenceEquals(m_activeItem, item))
                return;
            if (item.Settings.Style == ItemStyle.StateButton)
            {
                item.Checked = !item.Checked;
                ItemCheckStateChanged?.Invoke(this, new ItemEventArgs(item));
            }
            ItemClick?.Invoke(this, new ItemEventArgs(item));
        }

        internal void OnGroupExpandedChanged(UltraExplorerBarGroup group)
        {
            var args = new GroupEventArgs(group);
            if (group.Expanded)
                GroupExpanded?.Invoke(this, args);
            else
                GroupCollapsed?.Invoke(this, args);
        }

        /// <summary>Lays the groups and items out again as controls.</summary>
        internal void Rebuild()
        {
            if (m_initializing > 0 || IsDisposed)
                return;
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)Rebuild);
                return;
            }
            SuspendLayout();
            foreach (Control old in Controls.Cast<Control>().ToList())
            {
                Controls.Remove(old);
                if (!(old.Tag is UltraExplorerBarGroup && ((UltraExplorerBarGroup)old.Tag).Container == old))
                    old.Dispose();
            }
            var built = new List<Control>();
            foreach (UltraExplorerBarGroup group in Groups)
            {
                if (!group.Visible)
                    continue;
                // Header visibility is read only from the bar-wide GroupSettings, and the group's
                // own Settings.HeaderVisible is ignored. In the library, a group's own setting
                // overrides the bar's default.
                if (GroupSettings.HeaderVisible != DefaultableBoolean.False)
                {
                    var header = new Button
                    {
                        Text = (group.Expanded ? "\u25BC " : "\u25B6 ") + (group.Text ?? group.Key),
                        TextAlign = ContentAlignment.MiddleLeft,
                        Dock = DockStyle.Top,
                        Height = 26,
                        FlatStyle = FlatStyle.Flat,
                        Font = new Font(Font, FontStyle.Bold),
                        Tag = group
                    };
                    var headerGroup = group;
                    header.Click += (sender, e) => Later(() =>
                    {
                        GroupClick?.Invoke(this, new GroupEventArgs(headerGroup));
                        headerGroup.Expanded = !headerGroup.Expanded;
                    });
                    built.Add(header);
                }
                if (!group.Expanded)
                    continue;
                if (group.Container != null)
                {
                    group.Container.Dock = DockStyle.Top;
                    group.Container.Tag = group;
                    built.Add(group.Container);
                    continue;
                }
                foreach (UltraExplorerBarItem item in group.Items)
                {
                    if (!item.Visible)
                        continue;
                    var appearance = item.Settings.AppearancesSmall.Appearance;
                    bool marked = item.Checked || ReferenceEquals(item, m_activeItem);
                    // Every item is drawn as the same kind of button, whatever its Settings.Style
                    // and whatever the group's style. The image is the small appearance's image,
                    // falling back to the large one. In the library, a Label or Separator item is
                    // not drawn as a clickable button, and the group's style picks between small
                    // and large images.
                    var button = new Button
                    {
                        Text = item.Text ?? item.Key,
                        Image = appearance.ImageValue ?? item.Settings.AppearancesLarge.Appearance.ImageValue,
                        ImageAlign = ContentAlignment.MiddleLeft,
                        TextImageRelation = TextImageRelation.ImageBeforeText,
                        TextAlign = ContentAlignment.MiddleLeft,
                        FlatStyle = FlatStyle.Flat,
                        Dock = DockStyle.Top,
                        Height = 24,
                        Enabled = item.IsEnabled && group.Settings.Enabled != DefaultableBoolean.False,
                        BackColor = marked ? SystemColors.Highlight : BackColor,
                        ForeColor = marked ? SystemColors.HighlightText : ForeColor,
                        Name = item.Key,
                        Tag = item
                    };
                    button.FlatAppearance.BorderSize = 0;
                    if (!string.IsNullOrEmpty(item.ToolTipText))
                        new ToolTip().SetToolTip(button, item.ToolTipText);
                    var clicked = item;
                    button.Click += (sender, e) => Later(() => PerformClick(clicked));
                    built.Add(button);
                }
            }
            // docked to the top in reverse order, so that the first group is at the top
            for (int i = built.Count - 1; i >= 0; i--)
                Controls.Add(built[i]);
            ResumeLayout(true);
        }

        /// <summary>Runs a click's work after the click, as the work rebuilds the buttons.</summary>
        private void Later(MethodInvoker action)
        {
            if (IsHandleCreated)
                BeginInvoke(action);
            else
                action();
        }

        public void BeginInit()
        {
            m_initializing++;
        }

        public void EndInit()
        {
            m_initializing--;
            Rebuild();
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            m_appearance.ApplyTo(this);
        }
    }
}
