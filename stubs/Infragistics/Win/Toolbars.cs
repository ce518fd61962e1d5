// Stand-in for Infragistics NetAdvantage (Infragistics.Win.UltraWinToolbars): the toolbars manager builds a real
// menu bar (MenuStrip), toolbars (ToolStrip) and task pane from its tools and raises ToolClick. See README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
    using Infragistics.Shared;

    /// <summary>
    /// Builds real WinForms menus, toolbars and task panes from a keyed model of tools and
    /// toolbars, and rebuilds them whenever that model changes. Each key has one root tool in the
    /// manager's Tools, and it holds the shared caption, checked state and hosted control. Copies
    /// of a tool on a toolbar or popup menu find that root by key through the collection they were
    /// added to and its owner, so they only show its state. A change to a tool, toolbar, dock area
    /// or the container calls RefreshUi. RefreshUi removes the controls it built before and creates
    /// new ones, unless it is between BeginInit and EndInit. A click raises ToolClick on the copy,
    /// on the root and then on the manager. Any refresh asked for during those handlers waits until
    /// all of them return.
    /// </summary>
    public enum DockedPosition { Top, Left, Right, Bottom, Floating }
    public enum ToolbarStyle { Default, Office2000, OfficeXP, Office2003, VisualStudio2005, Office2007, WindowsVista }
    public enum RuntimeCustomizationOptions { None = 0, AllowCustomizeDialog = 1, AllowAltClickToolDragging = 2, AllowToolbarsListMenuItem = 4, AllowAddCustomToolbars = 8, All = 15 }
    public enum GrabHandleStyle { Default, None, Standard, Office2000, VisualStudio2005, Office2007 }
    public enum StateButtonMenuDisplayStyle { Default, DisplayCheckmark, DisplayToolImage, OnMenuItemAreaColor }
    public enum ToolbarChangeType { Action, DockedPosition, Visible, Added, Removed }
    public enum ToolDisplayStyle { Default, ImageOnlyOnToolbars, TextOnlyAlways, TextOnlyInMenus, ImageAndText }

    /// <summary>Images and appearances of a tool's small and large icons.</summary>
    public class AppearancesSmall
    {
        public Appearance Appearance { get; set; } = new Appearance();
    }

    public class AppearancesLarge
    {
        public Appearance Appearance { get; set; } = new Appearance();
    }

    /// <summary>What all instances of one tool (one key) share: caption, visibility, enabled state, images.</summary>
    public class SharedProps
    {
        private string m_caption;
        private bool m_visible = true;
        private bool m_enabled = true;

        internal event EventHandler Changed;

        public string Caption
        {
            get { return m_caption; }
            set { m_caption = value; OnChanged(); }
        }

        public bool Visible
        {
            get { return m_visible; }
            set { m_visible = value; OnChanged(); }
        }

        public bool Enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; OnChanged(); }
        }

        public string ToolTipText { get; set; }
        public string StatusText { get; set; }
        public string Category { get; set; }
        public Shortcut Shortcut { get; set; }
        public ToolDisplayStyle DisplayStyle { get; set; }
        public AppearancesSmall AppearancesSmall { get; } = new AppearancesSmall();
        public AppearancesLarge AppearancesLarge { get; } = new AppearancesLarge();

        private void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>What one instance of a tool on a toolbar or menu has of its own.</summary>
    public class InstanceProps
    {
        public bool IsFirstInGroup { get; set; }
        public string Caption { get; set; }
        public bool Visible { get; set; } = true;
    }

    public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);

    public class ToolClickEventArgs : EventArgs
    {
        public ToolClickEventArgs(ToolBase tool)
        {
            Tool = tool;
        }

        public ToolBase Tool { get; private set; }
    }

    /// <summary>A tool: a root tool in the manager's Tools, or an instance (same key) on a toolbar or menu.</summary>
    public abstract class ToolBase
    {
        private readonly SharedProps m_sharedProps = new SharedProps();
        private readonly InstanceProps m_instanceProps = new InstanceProps();

        protected ToolBase(string key)
        {
            Key = key;
            m_sharedProps.Changed += (sender, e) => Manager?.RefreshUi();
        }

        public string Key { get; private set; }
        public object Tag { get; set; }
        public string ForceApplyResources { get; set; }

        public event ToolClickEventHandler ToolClick;

        /// <summary>The collection the tool was last added to; the manager is found through it.</summary>
        internal ToolsCollection Collection { get; set; }

        public UltraToolbarsManager Manager
        {
            get { return Collection == null ? null : Collection.Manager; }
        }

        /// <summary>The root tool of this key (the tool itself where it is the root or has none).</summary>
        internal ToolBase Root
        {
            get
            {
                var manager = Manager;
                if (manager == null)
                    return this;
                var root = manager.Tools.FindByKey(Key);
                return root ?? this;
            }
        }

        public SharedProps SharedProps
        {
            get { return ReferenceEquals(Root, this) ? m_sharedProps : Root.SharedProps; }
        }

        public SharedProps SharedPropsInternal
        {
            get { return SharedProps; }
        }

        public InstanceProps InstanceProps
        {
            get { return m_instanceProps; }
        }

        private Control m_control;

        /// <summary>The control the tool shows (a task pane's content); shared by the tool's instances.</summary>
        public Control Control
        {
            get { return ReferenceEquals(Root, this) ? m_control : Root.Control; }
            set
            {
                if (!ReferenceEquals(Root, this))
                    Root.Control = value;
                else
                {
                    m_control = value;
                    Manager?.RefreshUi();
                }
            }
        }

        public bool IsRootTool
        {
            get { return Manager != null && ReferenceEquals(Manager.Tools.FindByKey(Key), this); }
        }

        /// <summary>Raises ToolClick on this instance, on its root tool and on the manager.</summary>
        internal virtual void OnToolClick()
        {
            var args = new ToolClickEventArgs(this);
            var manager = Manager;
            if (manager == null)
            {
                RaiseToolClick(args);
                return;
            }
            manager.OnToolClick(args);
        }

        /// <summary>ToolClick of this instance and of its root tool.</summary>
        internal void RaiseToolClick(ToolClickEventArgs args)
        {
            ToolClick?.Invoke(this, args);
            var root = Root;
            if (!ReferenceEquals(root, this))
                root.ToolClick?.Invoke(root, args);
        }

        /// <summary>Makes the WinForms menu item for this tool.</summary>
        internal virtual ToolStripItem CreateMenuItem()
        {
            var item = new ToolStripMenuItem();
            FillItem(item);
            item.Click += (sender, e) => OnToolClick();
            return item;
        }

        internal void FillItem(ToolStripItem item)
        {
            var shared = SharedProps;
            item.Name = Key;
            item.Text = m_instanceProps.Caption ?? shared.Caption ?? Key;
            item.Visible = shared.Visible && m_instanceProps.Visible;
            item.Available = shared.Visible && m_instanceProps.Visible;
            item.Enabled = shared.Enabled;
            item.ToolTipText = shared.ToolTipText;
            item.Image = shared.AppearancesSmall.Appearance.ImageValue;
            var menuItem = item as ToolStripMenuItem;
            if (menuItem != null && shared.Shortcut != Shortcut.None)
                menuItem.ShortcutKeys = (Keys)shared.Shortcut;
        }
    }

    /// <summary>A button that raises ToolClick.</summary>
    public class ButtonTool : ToolBase
    {
        public ButtonTool(string key) : base(key) { }
    }

    /// <summary>A button that keeps a checked state and toggles it when clicked.</summary>
    public class StateButtonTool : ToolBase
    {
        private bool m_checked;

        public StateButtonTool(string key) : base(key) { }
        public StateButtonTool(string key, string optionSetKey) : base(key) { OptionSetKey = optionSetKey; }

        public string OptionSetKey { get; private set; }
        public StateButtonMenuDisplayStyle MenuDisplayStyle { get; set; }

        public bool Checked
        {
            get { return ReferenceEquals(Root, this) ? m_checked : ((StateButtonTool)Root).Checked; }
            set
            {
                var root = Root as StateButtonTool;
                if (root != null && !ReferenceEquals(root, this))
                    root.Checked = value;
                else
                {
                    m_checked = value;
                    Manager?.RefreshUi();
                }
            }
        }

        internal override void OnToolClick()
        {
            Checked = !Checked;
            base.OnToolClick();
        }

        internal override ToolStripItem CreateMenuItem()
        {
            var item = (ToolStripMenuItem)base.CreateMenuItem();
            item.Checked = Checked;
            return item;
        }
    }

    /// <summary>A drop-down menu; its Tools are shared by all its instances.</summary>
    public class PopupMenuTool : ToolBase
    {
        private readonly ToolsCollection m_tools;

        public PopupMenuTool(string key) : base(key)
        {
            m_tools = new ToolsCollection(this);
        }

        public ToolsCollection Tools
        {
            get
            {
                var root = Root as PopupMenuTool;
                return root == null || ReferenceEquals(root, this) ? m_tools : root.Tools;
            }
        }

        public bool AllowTearaway { get; set; }

        internal override ToolStripItem CreateMenuItem()
        {
            var item = new ToolStripMenuItem();
            FillItem(item);
            AddMenuItems(item.DropDownItems, Tools);
            return item;
        }

        internal static void AddMenuItems(ToolStripItemCollection items, ToolsCollection tools)
        {
            foreach (ToolBase tool in tools)
            {
                if (tool.InstanceProps.IsFirstInGroup && items.Count > 0)
                    items.Add(new ToolStripSeparator());
                items.Add(tool.CreateMenuItem());
            }
        }
    }

    /// <summary>A tool that shows a control (on a task pane toolbar).</summary>
    public class TaskPaneTool : ToolBase
    {
        public TaskPaneTool(string key) : base(key) { }
    }

    /// <summary>An ordered, keyed list of tools owned by the manager, a toolbar or a popup menu.</summary>
    public class ToolsCollection : IEnumerable
    {
        private readonly List<ToolBase> m_tools = new List<ToolBase>();
        private readonly object m_owner;

        internal ToolsCollection(object owner)
        {
            m_owner = owner;
        }

        internal UltraToolbarsManager Manager
        {
            get
            {
                var manager = m_owner as UltraToolbarsManager;
                if (manager != null)
                    return manager;
                var toolbar = m_owner as UltraToolbar;
                if (toolbar != null)
                    return toolbar.ToolbarsManager;
                var tool = m_owner as ToolBase;
                return tool == null ? null : tool.Manager;
            }
        }

        public int Count { get { return m_tools.Count; } }

        public ToolBase this[int index] { get { return m_tools[index]; } }

        public ToolBase this[string key]
        {
            get
            {
                var tool = FindByKey(key);
                if (tool == null)
                    throw new KeyNotFoundException("No tool has the key '" + key + "'.");
                return tool;
            }
        }

        internal ToolBase FindByKey(string key)
        {
            return m_tools.FirstOrDefault(t => t.Key == key);
        }

        public bool Exists(string key)
        {
            return FindByKey(key) != null;
        }

        public int IndexOf(ToolBase tool)
        {
            return m_tools.IndexOf(tool);
        }

        public int Add(ToolBase tool)
        {
            Insert(m_tools.Count, tool);
            return m_tools.Count - 1;
        }

        public void AddRange(ToolBase[] tools)
        {
            foreach (var tool in tools)
                Add(tool);
        }

        public ToolBase AddTool(string key)
        {
            var root = Manager == null ? null : Manager.Tools.FindByKey(key);
            if (root == null)
                throw new KeyNotFoundException("No root tool has the key '" + key + "'.");
            var instance = (ToolBase)Activator.CreateInstance(root.GetType(), key);
            Add(instance);
            return instance;
        }

        public void Insert(int index, ToolBase tool)
        {
            if (this is RootToolsCollection && Exists(tool.Key))
                throw new ArgumentException("A tool with the key '" + tool.Key + "' exists already.");
            m_tools.Insert(Math.Min(index, m_tools.Count), tool);
            tool.Collection = this;
            Manager?.RefreshUi();
        }

        public void Remove(ToolBase tool)
        {
            if (m_tools.Remove(tool))
                Manager?.RefreshUi();
        }

        public void RemoveAt(int index)
        {
            m_tools.RemoveAt(index);
            Manager?.RefreshUi();
        }

        public void Clear()
        {
            m_tools.Clear();
            Manager?.RefreshUi();
        }

        public IEnumerator GetEnumerator()
        {
            return m_tools.ToList().GetEnumerator();
        }
    }

    /// <summary>The manager's own tools: the root tool of each key.</summary>
    public class RootToolsCollection : ToolsCollection
    {
        internal RootToolsCollection(UltraToolbarsManager manager) : base(manager) { }
    }

    /// <summary>How a toolbar may be moved and shown.</summary>
    public class ToolbarSettings
    {
        public DefaultableBoolean AllowCustomize { get; set; }
        public DefaultableBoolean AllowDockBottom { get; set; }
        public DefaultableBoolean AllowDockLeft { get; set; }
        public DefaultableBoolean AllowDockRight { get; set; }
        public DefaultableBoolean AllowDockTop { get; set; }
        public DefaultableBoolean AllowFloating { get; set; }
        public DefaultableBoolean AllowHiding { get; set; }
        public GrabHandleStyle GrabHandleStyle { get; set; }
        public int PaddingBottom { get; set; }
        public int PaddingTop { get; set; }
        public int PaddingLeft { get; set; }
        public int PaddingRight { get; set; }
        public Appearance Appearance { get; set; } = new Appearance();
    }

    /// <summary>A toolbar (or, with IsMainMenuBar, the menu bar) showing its tools.</summary>
    public class UltraToolbar
    {
        private readonly ToolsCollection m_tools;
        private bool m_visible = true;
        private DockedPosition m_dockedPosition;

        public UltraToolbar(string key)
        {
            Key = key;
            m_tools = new ToolsCollection(this);
        }

        public string Key { get; private set; }
        public string Text { get; set; }
        public bool IsMainMenuBar { get; set; }
        public int DockedColumn { get; set; }
        public int DockedRow { get; set; }
        public Size FloatingSize { get; set; }
        public bool ShowInToolbarList { get; set; } = true;
        public ToolbarSettings Settings { get; } = new ToolbarSettings();
        public ToolsCollection Tools { get { return m_tools; } }
        public ToolsCollection NonInheritedTools { get { return m_tools; } }
        public UltraToolbarsManager ToolbarsManager { get; internal set; }
        public object Tag { get; set; }

        public DockedPosition DockedPosition
        {
            get { return m_dockedPosition; }
            set
            {
                if (m_dockedPosition == value)
                    return;
                m_dockedPosition = value;
                ToolbarsManager?.OnToolbarChanged(this, ToolbarChangeType.DockedPosition);
            }
        }

        public bool Visible
        {
            get { return m_visible; }
            set
            {
                if (m_visible == value)
                    return;
                m_visible = value;
                ToolbarsManager?.OnToolbarChanged(this, ToolbarChangeType.Action);
            }
        }

        /// <summary>Docks the toolbar at the given place; a position its settings don't allow leaves it where it is.</summary>
        public void Reposition(DockedPosition dockedPosition, int dockedColumn, int dockedRow)
        {
            DefaultableBoolean allowed = dockedPosition == DockedPosition.Top ? Settings.AllowDockTop
                : dockedPosition == DockedPosition.Bottom ? Settings.AllowDockBottom
                : dockedPosition == DockedPosition.Left ? Settings.AllowDockLeft
                : dockedPosition == DockedPosition.Right ? Settings.AllowDockRight : Settings.AllowFloating;
            if (allowed == DefaultableBoolean.False)
                return;
            DockedColumn = dockedColumn;
            DockedRow = dockedRow;
            DockedPosition = dockedPosition;
        }

        /// <summary>Makes the WinForms control that shows this toolbar.</summary>
        internal virtual Control CreateControl()
        {
            ToolStrip strip = IsMainMenuBar ? new MenuStrip() : new ToolStrip();
            strip.Name = Key;
            strip.Text = Text ?? Key;
            strip.Dock = DockStyle.Top;
            foreach (ToolBase tool in m_tools)
            {
                if (tool.InstanceProps.IsFirstInGroup && strip.Items.Count > 0)
                    strip.Items.Add(new ToolStripSeparator());
                ToolStripItem item;
                if (IsMainMenuBar || tool is PopupMenuTool)
                    item = tool.CreateMenuItem();
                else
                {
                    var button = new ToolStripButton { DisplayStyle = ToolStripItemDisplayStyle.ImageAndText };
                    tool.FillItem(button);
                    var stateTool = tool as StateButtonTool;
                    if (stateTool != null)
                        button.Checked = stateTool.Checked;
                    button.Click += (sender, e) => tool.OnToolClick();
                    item = button;
                }
                strip.Items.Add(item);
            }
            return strip;
        }
    }

    /// <summary>A toolbar that shows the control of its selected <see cref="TaskPaneTool"/> under a caption.</summary>
    public class UltraTaskPaneToolbar : UltraToolbar
    {
        public UltraTaskPaneToolbar(string key) : base(key) { }

        public Appearance ActiveCaptionAppearance { get; set; } = new Appearance();
        public int DockedContentExtent { get; set; } = 200;
        public string HomeTaskPaneToolKey { get; set; }
        public string SelectedTaskPaneToolKey { get; set; }

        internal override Control CreateControl()
        {
            var panel = new Panel { Name = Key, Width = DockedContentExtent, Height = DockedContentExtent };
            var tool = (TaskPaneTool)Tools.FindByKey(SelectedTaskPaneToolKey ?? string.Empty) ?? Tools.OfType<TaskPaneTool>().FirstOrDefault();
            var control = tool == null ? null : tool.Control;
            if (control != null)
            {
                control.Dock = DockStyle.Fill;
                panel.Controls.Add(control);
            }
            var caption = new Label
            {
                Text = tool == null ? Text : tool.SharedProps.Caption ?? Text ?? Key,
                Dock = DockStyle.Top,
                Height = 22,
                TextAlign = ContentAlignment.MiddleLeft
            };
            ActiveCaptionAppearance.ApplyTo(caption);
            panel.Controls.Add(caption);
            return panel;
        }
    }

    public class ToolbarsCollection : KeyedItemsCollectionBase<UltraToolbar>
    {
        private readonly UltraToolbarsManager m_manager;

        internal ToolbarsCollection(UltraToolbarsManager manager) : base(t => t.Key, "toolbar")
        {
            m_manager = manager;
        }

        public int Add(UltraToolbar toolbar)
        {
            InsertItem(Count, toolbar);
            return Count - 1;
        }

        public void AddRange(UltraToolbar[] toolbars)
        {
            foreach (var toolbar in toolbars)
                Add(toolbar);
        }

        public void Remove(UltraToolbar toolbar)
        {
            RemoveItem(toolbar);
            m_manager.RefreshUi();
        }

        protected override void OnInserted(UltraToolbar toolbar)
        {
            toolbar.ToolbarsManager = m_manager;
            m_manager.RefreshUi();
        }
    }

    public delegate void ToolbarModifiedEventHandler(object sender, ToolbarModifiedEventArgs e);

    public class ToolbarModifiedEventArgs : EventArgs
    {
        public ToolbarModifiedEventArgs(UltraToolbar toolbar, ToolbarChangeType toolbarChangeType)
        {
            Toolbar = toolbar;
            ToolbarChangeType = toolbarChangeType;
        }

        public UltraToolbar Toolbar { get; private set; }
        public ToolbarChangeType ToolbarChangeType { get; private set; }
    }

    /// <summary>
    /// Keeps the tools and toolbars of a form and shows them: the main menu bar as a MenuStrip, other toolbars as
    /// ToolStrips and task pane toolbars as a side panel, each in the dock area of its DockedPosition.
    /// </summary>
    public class UltraToolbarsManager : Component, ISupportInitialize
    {
        private readonly RootToolsCollection m_tools;
        private readonly ToolbarsCollection m_toolbars;
        private readonly List<UltraToolbarsDockArea> m_dockAreas = new List<UltraToolbarsDockArea>();
        private Control m_dockWithinContainer;
        private bool m_initializing;
        private int m_clicking;
        private bool m_refreshPending;

        public UltraToolbarsManager()
        {
            m_tools = new RootToolsCollection(this);
            m_toolbars = new ToolbarsCollection(this);
        }

        public UltraToolbarsManager(IContainer container) : this()
        {
            container?.Add(this);
        }

        public event ToolClickEventHandler ToolClick;
        public event ToolbarModifiedEventHandler ToolbarModified;

        public RootToolsCollection Tools { get { return m_tools; } }
        public ToolbarsCollection Toolbars { get { return m_toolbars; } }
        public int DesignerFlags { get; set; }
        public Type DockWithinContainerBaseType { get; set; }
        public RuntimeCustomizationOptions RuntimeCustomizationOptions { get; set; }
        public int ShowFullMenusDelay { get; set; }
        /// <summary>
        /// The style is stored but never read here, so every toolbar is drawn as a plain WinForms
        /// strip whatever its value. In the library it chooses how the toolbars are drawn.
        /// </summary>
        public ToolbarStyle Style { get; set; }
        public bool ShowQuickCustomizeButton { get; set; }
        public bool MenuAnimationStyle { get; set; }
        /// <summary>
        /// Neither image list is read here. A tool's image comes only from its small appearance's
        /// ImageValue, whereas the library can also take tool images from these lists.
        /// </summary>
        public ImageList ImageListSmall { get; set; }
        public ImageList ImageListLarge { get; set; }

        public Control DockWithinContainer
        {
            get { return m_dockWithinContainer; }
            set { m_dockWithinContainer = value; RefreshUi(); }
        }

        internal void RegisterDockArea(UltraToolbarsDockArea area)
        {
            if (!m_dockAreas.Contains(area))
                m_dockAreas.Add(area);
            RefreshUi();
        }

        /// <summary>Raises ToolClick; the menus are built anew after the click, not under it.</summary>
        internal void OnToolClick(ToolClickEventArgs e)
        {
            m_clicking++;
            try
            {
                e.Tool.RaiseToolClick(e);
                ToolClick?.Invoke(this, e);
            }
            finally
            {
                m_clicking--;
            }
            if (m_clicking > 0 || !m_refreshPending)
                return;
            m_refreshPending = false;
            if (m_dockWithinContainer != null && m_dockWithinContainer.IsHandleCreated)
                m_dockWithinContainer.BeginInvoke((MethodInvoker)RefreshUi);
            else
                RefreshUi();
        }

        internal void OnToolbarChanged(UltraToolbar toolbar, ToolbarChangeType changeType)
        {
            RefreshUi();
            ToolbarModified?.Invoke(this, new ToolbarModifiedEventArgs(toolbar, changeType));
        }

        /// <summary>Builds the menu bar, toolbars and task panes anew from the tools; not on a form that is closed
        /// and disposed (a click on Exit leaves its refresh pending).</summary>
        internal void RefreshUi()
        {
            if (m_clicking > 0)
            {
                m_refreshPending = true;
                return;
            }
            if (m_initializing || m_dockWithinContainer == null || m_dockWithinContainer.IsDisposed || m_dockWithinContainer.Disposing)
                return;
            var container = m_dockWithinContainer;
            if (container.InvokeRequired)
            {
                container.BeginInvoke((MethodInvoker)RefreshUi);
                return;
            }
            container.SuspendLayout();
            try
            {
                foreach (var area in AllAreas())
                {
                    foreach (Control old in area.Controls.Cast<Control>().Where(c => c.Tag == this).ToList())
                    {
                        area.Controls.Remove(old);
                        foreach (Control child in old.Controls.Cast<Control>().ToList())
                            old.Controls.Remove(child); // keep hosted controls (task panes) alive
                        old.Dispose();
                    }
                }
                foreach (UltraToolbar toolbar in m_toolbars)
                {
                    if (!toolbar.Visible)
                        continue;
                    var control = toolbar.CreateControl();
                    control.Tag = this;
                    var area = AreaFor(toolbar.IsMainMenuBar ? DockedPosition.Top : toolbar.DockedPosition);
                    var form = container as Form;
                    if (area == container && !(toolbar is UltraTaskPaneToolbar))
                        control.Dock = DockStyle.Top;
                    else if (area == container)
                    {
                        control.Dock = DockStyle.Left;
                        control.Width = ((UltraTaskPaneToolbar)toolbar).DockedContentExtent;
                    }
                    area.Controls.Add(control);
                    if (toolbar.IsMainMenuBar && form != null)
                        form.MainMenuStrip = (MenuStrip)control;
                    if (toolbar.IsMainMenuBar)
                        control.BringToFront();
                }
                foreach (var area in m_dockAreas)
                    area.UpdateSize();
            }
            finally
            {
                container.ResumeLayout(true);
            }
        }

        private IEnumerable<Control> AllAreas()
        {
            yield return m_dockWithinContainer;
            foreach (var area in m_dockAreas)
                yield return area;
        }

        private Control AreaFor(DockedPosition position)
        {
            return (Control)m_dockAreas.FirstOrDefault(a => a.DockedPosition == position) ?? m_dockWithinContainer;
        }

        public void BeginInit()
        {
            m_initializing = true;
        }

        public void EndInit()
        {
            m_initializing = false;
            RefreshUi();
        }
    }

    /// <summary>The strip along one side of the form that holds the toolbars docked there.</summary>
    public class UltraToolbarsDockArea : Panel, ISupportInitialize
    {
        public void BeginInit() { }

        public void EndInit() { }

        private UltraToolbarsManager m_toolbarsManager;
        private DockedPosition m_dockedPosition;

        public DockedPosition DockedPosition
        {
            get { return m_dockedPosition; }
            set
            {
                m_dockedPosition = value;
                Dock = value == DockedPosition.Left ? DockStyle.Left : value == DockedPosition.Right ? DockStyle.Right :
                    value == DockedPosition.Bottom ? DockStyle.Bottom : DockStyle.Top;
                UpdateSize();
            }
        }

        public UltraToolbarsManager ToolbarsManager
        {
            get { return m_toolbarsManager; }
            set
            {
                m_toolbarsManager = value;
                value?.RegisterDockArea(this);
            }
        }

        /// <summary>Fits the area to the toolbars in it (none: no space).</summary>
        internal void UpdateSize()
        {
            if (m_dockedPosition == DockedPosition.Left || m_dockedPosition == DockedPosition.Right)
            {
                int width = 0;
                foreach (Control control in Controls)
                {
                    width = Math.Max(width, control.Width);
                    if (control.Dock == DockStyle.Top || control.Dock == DockStyle.None)
                        control.Dock = DockStyle.Fill;
                }
                Width = width;
            }
            else
            {
                int height = 0;
                foreach (Control control in Controls)
                {
                    control.Dock = DockStyle.Top;
                    height += control is ToolStrip ? ((ToolStrip)control).GetPreferredSize(Size.Empty).Height : Math.Max(control.Height, 150);
                }
                Height = height;
            }
        }
    }
}
