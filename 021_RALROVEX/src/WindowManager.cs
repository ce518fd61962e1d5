/*
 * Builds the main window's shell on the Infragistics toolbar, dock and tabbed MDI managers, the
 * status bar and the main form. The constructor checks the three managers, writes localized
 * strings into the library's shared resource customizers and hooks toolbar and dock events.
 * Initialize must run before any member that touches the task pane, because it creates the
 * TaskPaneView and loads the TaskPaneSettings that hold each group's expanded state. Task pane
 * groups are created on demand in a fixed order, and docked windows are found through their pane's
 * WindowInformation tag or their IClosingWindow UUID. Progress reports from any caller are passed
 * on through the Progress event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Resources;
using global::Infragistics.Shared;
using global::Infragistics.Win;
using global::Infragistics.Win.Misc;
using global::Infragistics.Win.UltraWinDock;
using global::Infragistics.Win.UltraWinExplorerBar;
using global::Infragistics.Win.UltraWinStatusBar;
using global::Infragistics.Win.UltraWinTabbedMdi;
using global::Infragistics.Win.UltraWinTabs;
using global::Infragistics.Win.UltraWinToolbars;
using Res_NotificationSettings = global::Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces
{
    public class WindowManager : IWindowManager, IDisposable
    {
        /// <summary>
        /// Group keys are both the lookup keys in the task pane's group collection and the keys
        /// under which TaskPaneSettings stores each group's expanded state.
        /// </summary>
        private const string TASK_PANE_GROUP_KEY_READ_OUT_DATA = "ReadOutData";
        private const string TASK_PANE_GROUP_KEY_VISUALIZATION = "Visualization";
        private const string TASK_PANE_GROUP_KEY_DATA_MANAGEMENT = "DataManagement";
        private const string TASK_PANE_GROUP_KEY_REPORTING = "Reporting";
        private TaskPaneSettings m_taskPaneSettings;
        private readonly UltraToolbarsManager m_toolbarComponent;
        private readonly UltraDockManager m_dockManager;
        private readonly UltraTabbedMdiManager m_tabbedMdiManager;
        private readonly UltraStatusBar m_statusBar;
        private readonly Form m_mainForm;
        private TaskPaneView m_taskPane;

        public WindowManager(UltraToolbarsManager toolbarComponent, UltraDockManager dockComponent, UltraTabbedMdiManager tabbedMdiManager, UltraStatusBar statusBar, Form mainForm)
        {
            if (toolbarComponent == null)
            {
                throw new ArgumentNullException("toolbarComponent");
            }

            if (dockComponent == null)
            {
                throw new ArgumentNullException("dockComponent");
            }

            if (tabbedMdiManager == null)
            {
                throw new ArgumentNullException("tabbedMdiManager");
            }

            // The customizers are static library objects, so these strings apply to every dock,
            // tabbed MDI and validator component in the process, not only to the ones passed in
            // here.
            LocalizeContextMenu();

            LocalizeValidators();

            m_toolbarComponent = toolbarComponent;
            // Lets HandleToolbarModified report changes to the TaskPane toolbar through
            // TaskPaneVisibleChanged.
            m_toolbarComponent.ToolbarModified += HandleToolbarModified;

            m_dockManager = dockComponent;
            // Lets OnDockManagerBeforeToggleDockState cancel a floating pane's toggle to docked.
            m_dockManager.BeforeToggleDockState += OnDockManagerBeforeToggleDockState;

            m_tabbedMdiManager = tabbedMdiManager;
            // Shows a close button on each MDI tab.
            m_tabbedMdiManager.TabGroupSettings.CloseButtonLocation = TabCloseButtonLocation.Tab;

            m_statusBar = statusBar;

            m_mainForm = mainForm;
        }

        public void Initialize()
        {
            m_taskPane = new TaskPaneView
                             {
                                 BackColor = Color.White
                             };


            // The task pane is hosted as the control of the first tool on the toolbar keyed
            // "TaskPane".
            TaskPaneToolbar.Tools[0].Control = m_taskPane;
            m_taskPaneSettings = new TaskPaneSettings();
            // Settings are loaded before any group exists, so GetTaskPaneGroup can restore each
            // group's expanded state when it creates it.
            m_taskPaneSettings.Load();

            // Both handlers write the group's new state back to the settings.
            m_taskPane.GroupCollapsed += OnGroupCollapsed;
            m_taskPane.GroupExpanded += OnGroupExanded;
        }

        /// <summary>
        /// Looked up by key on each access rather than cached.
        /// </summary>
        private UltraToolbar TaskPaneToolbar
        {
            get
            {
                return m_toolbarComponent.Toolbars["TaskPane"];
            }
        }

        private UltraToolbar MainMenubar
        {
            get
            {
                return m_toolbarComponent.Toolbars["MainMenu"];
            }
        }

        public Control OwnerControl
        {
            get
            {
                return m_mainForm;
            }
        }

        /// <summary>
        /// Occurs if the visible state of the task pane changes.
        /// </summary>
        public event EventHandler<EventArgs> TaskPaneVisibleChanged;

        public event EventHandler<EventArgs> OpenDataManagementRequest;

        /// <summary>
        /// Closes the form's dialog-type child windows through CloseChildWindowsHelper, using the
        /// form's handle. When called from another thread the same work is marshalled onto the
        /// form's thread with a blocking Invoke, so both branches do the same thing.
        /// </summary>
        private void CloseChildren(Form parent)
        {
            if (parent.InvokeRequired)
            {
                parent.Invoke((MethodInvoker) (() =>
                    {
                        var closeHelper = new CloseChildWindowsHelper(parent.Handle);
                        closeHelper.CloseChildWindows(ChildWindowType.WindowsDialog);

                    }));
            }
            else
            {
                var closeHelper = new CloseChildWindowsHelper(parent.Handle);
                closeHelper.CloseChildWindows(ChildWindowType.WindowsDialog);
            }
        }

        /// <summary>
        /// DockingWindow.Create does all the work and gets both the dock manager and the toolbar
        /// manager.
        /// </summary>
        public DockingWindow AddDockWindow(string title, Control control, DockWindowStyles initialStyle, Image tabImage)
        {
            DockingWindow dw = DockingWindow.Create(m_dockManager, m_toolbarComponent, control, title, initialStyle, tabImage);

            return dw;
        }

        /// <summary>
        /// Adds the window as AddDockWindow does, then, if the new control is the active control of
        /// the active MDI tab's form, stops that tab from being dragged and moves it before the
        /// first displayed tab of the first tab group. With no active tab, or another control
        /// active, the window is returned as added.
        /// </summary>
        public DockingWindow AddDockWindowAtFirstPosition(string title, Control control, DockWindowStyles initialStyle, Image tabImage)
        {
            DockingWindow dw = AddDockWindow(title, control
                                     , initialStyle, tabImage);

            MdiTab activeTab = m_tabbedMdiManager.ActiveTab;

            if (activeTab == null)
            {
                return dw;
            }

            if (activeTab.Form.ActiveControl == control)
            {
                activeTab.Settings.AllowDrag = MdiTabDragStyle.None;

                if (m_tabbedMdiManager.TabGroups.Count > 0)
                {
                    MdiTabGroup mdiTabGroup = m_tabbedMdiManager.TabGroups[0];
                    MdiTab mdiTab = mdiTabGroup.FirstDisplayedTab;

                    if (mdiTab != null)
                    {
                        activeTab.Reposition(mdiTab, MdiTabPosition.First);
                    }
                }
            }
            return dw;
        }

        public Form MainWindow
        {
            get
            {
                return m_mainForm;
            }
        }

        public TaskPaneView TaskPane
        {
            get
            {
                return m_taskPane;
            }
        }

        public ISynchronizeInvoke InvokeObject
        {
            get
            {
                return m_taskPane;
            }
        }

        /// <summary>
        /// Visibility is the TaskPane toolbar's own Visible flag. The setter does nothing when the
        /// value is unchanged; otherwise it first docks the toolbar at the top, row 0 and column 0,
        /// so a pane shown again always appears in that place.
        /// </summary>
        public bool TaskPaneVisible
        {
            get
            {
                return TaskPaneToolbar.Visible;
            }
            set
            {
                if (TaskPaneVisible != value)
                {
                    TaskPaneToolbar.Reposition(DockedPosition.Top, 0, 0);
                    TaskPaneToolbar.Visible = value;
                }
            }
        }

        /// <summary>
        /// Returns the group for a known enum value, or null for any other value. An existing group
        /// is returned unchanged, so repeated calls are harmless and its caption is not refreshed.
        /// A new group is locked against editing, dragging and item drops, inserted at a position
        /// that depends on the groups already present, and given the expanded state saved for its
        /// key.
        /// </summary>
        public UltraExplorerBarGroup GetTaskPaneGroup(TaskPaneGroup taskPaneGroup)
        {
            // Filters out enum values that have no key, so the key switch below only ever sees the
            // four known groups.
            switch (taskPaneGroup)
            {
                case TaskPaneGroup.ReadOut:
                case TaskPaneGroup.Visualization:
                case TaskPaneGroup.DataManagement:
                case TaskPaneGroup.Reporting:
                    {
                        break;
                    }

                default:
                    return null;
            }

            string key = string.Empty;
            string text = string.Empty;

            switch (taskPaneGroup)
            {
                case TaskPaneGroup.ReadOut:
                    key = TASK_PANE_GROUP_KEY_READ_OUT_DATA;
                    text = Jalvirio.Fdm.Common.Resources.DataManagement.Resources.Str_ReadOutData;
                    break;
                case TaskPaneGroup.Visualization:
                    key = TASK_PANE_GROUP_KEY_VISUALIZATION;
                    text = Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_Visualization;
                    break;
                case TaskPaneGroup.DataManagement:
                    key = TASK_PANE_GROUP_KEY_DATA_MANAGEMENT;
                    text = Jalvirio.Fdm.Common.Resources.DataManagement.Resources.Str_DataManagement;
                    break;
                case TaskPaneGroup.Reporting:
                    key = TASK_PANE_GROUP_KEY_REPORTING;
                    text = Jalvirio.Fdm.Common.Resources.Reporting.Resources.Str_Reporting;
                    break;
            }

            // Finding the group by key here keeps duplicates out of the collection.
            if (m_taskPane.Groups.Exists(key))
            {
                return m_taskPane.Groups[key];
            }
            
            UltraExplorerBarGroup uultraExplorerBarGroup = new UltraExplorerBarGroup(key);
            uultraExplorerBarGroup.Settings.AllowEdit = DefaultableBoolean.False;
            uultraExplorerBarGroup.Text = text;
            uultraExplorerBarGroup.Settings.AllowDrag = DefaultableBoolean.False;
            uultraExplorerBarGroup.Settings.AllowItemDrop = DefaultableBoolean.False;

             // ReadOut always goes first. Visualization goes second when ReadOut is first, else
             // first. Reporting goes at index 2 when there are two or more groups, else at the
             // end. DataManagement goes at the end. For example, with ReadOut, Visualization and
             // DataManagement present, Reporting lands between Visualization and DataManagement;
             // but with only Visualization and DataManagement present, Count is 2, so Reporting is
             // inserted at index 2, which is the end. The final order depends on the order of
             // creation.
             switch (taskPaneGroup)
             {
                case TaskPaneGroup.ReadOut:
                     if (m_taskPane.Groups.Count > 0)
                     {
                         m_taskPane.Groups.Insert(0, uultraExplorerBarGroup);
                     }
                     else
                     {
                         m_taskPane.Groups.Add(uultraExplorerBarGroup);
                     }
                     break;
                 case TaskPaneGroup.Visualization:
                    if (m_taskPane.Groups.Count == 0)
                    {
                        m_taskPane.Groups.Add(uultraExplorerBarGroup);
                    }
                    else
                    {
                        string firstItemKey = m_taskPane.Groups[0].Key;
                        if (firstItemKey == TASK_PANE_GROUP_KEY_READ_OUT_DATA)
                        {
                            m_taskPane.Groups.Insert(1, uultraExplorerBarGroup);
                        }
                        else
                        {
                            m_taskPane.Groups.Insert(0, uultraExplorerBarGroup);
                        }
                    }
                    break;
                case TaskPaneGroup.Reporting:
                    if (m_taskPane.Groups.Count < 2)
                    {
                        m_taskPane.Groups.Add(uultraExplorerBarGroup);
                    }
                    else
                    {
                        m_taskPane.Groups.Insert(2, uultraExplorerBarGroup);
                    }
                    break;
                 case TaskPaneGroup.DataManagement:
                     m_taskPane.Groups.Add(uultraExplorerBarGroup);
                     break;
             }
          
             // Restores the saved state, then writes it back so the settings hold an entry for the
             // key even when the group is created for the first time.
             uultraExplorerBarGroup.Expanded = m_taskPaneSettings.IsPaneGroupExpanded(key);
             m_taskPaneSettings.UpdatePaneGroup(key, uultraExplorerBarGroup.Expanded);
            return uultraExplorerBarGroup;
        }

        /// <summary>
        /// Removes a group only when it has no items; a group that still has items, an unknown enum
        /// value or a group that does not exist is left alone. The group's settings entry is
        /// removed together with the group, so a group created again later gets the state
        /// IsPaneGroupExpanded returns for a key without an entry.
        /// </summary>
        public void RemoveTaskPaneGroup(TaskPaneGroup taskPaneGroup)
        {
            switch (taskPaneGroup)
            {
                case TaskPaneGroup.ReadOut:
                case TaskPaneGroup.Visualization:
                case TaskPaneGroup.DataManagement:
                case TaskPaneGroup.Reporting:
                {
                    break;
                }

                default:
                    return;
            }

            string key = string.Empty;

            switch (taskPaneGroup)
            {
                case TaskPaneGroup.ReadOut:
                    key = TASK_PANE_GROUP_KEY_READ_OUT_DATA;
                    break;
                case TaskPaneGroup.Visualization:
                    key = TASK_PANE_GROUP_KEY_VISUALIZATION;
                    break;
                case TaskPaneGroup.DataManagement:
                    key = TASK_PANE_GROUP_KEY_DATA_MANAGEMENT;
                    break;
                case TaskPaneGroup.Reporting:
                    key = TASK_PANE_GROUP_KEY_REPORTING;
                    break;
            }

            if (!m_taskPane.Groups.Exists(key))
            {
                return;
            }

            UltraExplorerBarGroup uuExplorerBarGroup = m_taskPane.Groups[key];

            if (uuExplorerBarGroup.Items.Count == 0)
            {
                m_taskPane.Groups.Remove(uuExplorerBarGroup);
                m_taskPaneSettings.RemovePaneGroup(key);
            }
        }

        /// <summary>
        /// Uses the same key mapping as GetTaskPaneGroup but never creates a group; unknown enum
        /// values give false.
        /// </summary>
        public bool ExistsTaskPaneGroup(TaskPaneGroup taskPaneGroup)
        {
            switch (taskPaneGroup)
            {
                case TaskPaneGroup.ReadOut:
                case TaskPaneGroup.Visualization:
                case TaskPaneGroup.DataManagement:
                case TaskPaneGroup.Reporting:
                    {
                        break;
                    }

                default:
                    return false;
            }
            string key = string.Empty;

            switch (taskPaneGroup)
            {
                case TaskPaneGroup.ReadOut:
                    key = TASK_PANE_GROUP_KEY_READ_OUT_DATA;
                    break;
                case TaskPaneGroup.Visualization:
                    key = TASK_PANE_GROUP_KEY_VISUALIZATION;
                    break;
                case TaskPaneGroup.DataManagement:
                    key = TASK_PANE_GROUP_KEY_DATA_MANAGEMENT;
                    break;
                case TaskPaneGroup.Reporting:
                    key = TASK_PANE_GROUP_KEY_REPORTING;
                    break;
            }

            if (m_taskPane.Groups.Exists(key))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The setter only writes Visible when the value changes.
        /// </summary>
        public bool StatusbarVisible
        {
            get { return m_statusBar.Visible; }
            set
            {
                if (StatusbarVisible != value)
                {
                    m_statusBar.Visible = value;
                }
            }
        }

        /// <summary>
        /// forces the a request to open the data management view
        /// </summary>
        public void OpenDataManagementViewRequest()
        {
            // Raised only when someone has subscribed.
            if (OpenDataManagementRequest != null)
            {
                OpenDataManagementRequest(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Tries to close all open windows (excluding main windows)
        /// </summary>
        public bool CloseAllOpenWindows()
        {
            // Not forced, so any window may refuse; panes handled before the refusal are already
            // destroyed.
            return CloseAllOpenDockableControlPanes(false);
        }

        /// <summary>
        /// Forces the closing of any window
        /// </summary>
        public void ForceClosingOfAnyWindow()
        {
            // Re-enters itself on the task pane's thread so all closing happens on the UI thread.
            if (m_taskPane.InvokeRequired)
            {
                m_taskPane.Invoke(new MethodInvoker(ForceClosingOfAnyWindow));
                return;
            }
            // Forced close of all docked panes; the result is ignored because nothing here can
            // stop a forced close.
            CloseAllOpenDockableControlPanes(true);

            // Application.OpenForms changes as forms close, so it is copied to a list before the
            // loop.
            var openForms = new List<Form>();
            foreach (var openForm in Application.OpenForms)
            {
                openForms.Add((Form) openForm);
            }

            foreach (var formsForClose in openForms)
            {
                // Dialog children are closed for every form, the main form included, but the main
                // form itself stays open.
                CloseChildren(formsForClose);

                if (formsForClose != m_mainForm)
                {
                    Form formLocal = formsForClose;
                    if (formsForClose.InvokeRequired)
                        formsForClose.Invoke((MethodInvoker) (() => formLocal.Close()));
                    else
                        formsForClose.Close();
                }
            }
        }

        /// <summary>
        /// True only if a pane whose control implements IClosingWindow with this UUID
        /// (case-sensitive string.Equals) is visible; a matching hidden pane does not end the
        /// search, so another visible pane with the same UUID still counts. Null or empty UUIDs
        /// give false.
        /// </summary>
        public bool IsWindowOpen(string uuid)
        {
            if (string.IsNullOrEmpty(uuid))
            {
                return false;
            }

            foreach (DockableControlPane cpane in m_dockManager.ControlPanes)
            {
                var uuidWindow = cpane.Control as IClosingWindow;
                if (uuidWindow != null && uuid.Equals(uuidWindow.UUID))
                {
                    if (cpane.Control.Visible)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public void CloseOpenWindow(string uuid)
        {
            if (string.IsNullOrEmpty(uuid))
            {
                return;
            }

            // The panes are copied with ToList because Destroy removes panes from the collection
            // during the loop.
            foreach (DockableControlPane cpane in m_dockManager.ControlPanes.Cast<DockableControlPane>().ToList())
            {
                var uuidWindow = cpane.Control as IClosingWindow;
                // Every pane with the UUID is handled, not only the first one. Panes without a
                // WindowInformation tag are skipped, and each window may refuse the non-forced
                // close.
                if (uuidWindow != null && uuid.Equals(uuidWindow.UUID))
                {
                    var windowInformation = cpane.Tag as WindowInformation;
                    if (windowInformation != null)
                    {
                        cpane.Activate();

                        DockingWindow dockingWindow = windowInformation.DockingWindow;
                        if (dockingWindow.IsCloseAllowed(false))
                        {
                            dockingWindow.Destroy();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the first matching pane that carries a WindowInformation tag is brought to the
        /// front; a match without the tag is passed over and the search goes on.
        /// </summary>
        public void BringWindowToFront(string uuid)
        {
            if (string.IsNullOrEmpty(uuid))
            {
                return;
            }

            foreach (DockableControlPane cpane in m_dockManager.ControlPanes)
            {
                var uuidWindow = cpane.Control as IClosingWindow;
                if (uuidWindow != null && uuid.Equals(uuidWindow.UUID))
                {
                    var windowInformation = cpane.Tag as WindowInformation;
                    if (windowInformation != null)
                    {
                        windowInformation.DockingWindow.BringToFront();
                        return;
                    }
                }
            }
        }

        public void TryCloseMainWindow()
        {
            // Form.Close raises FormClosing, whose handlers can cancel it, so the main window may
            // stay open.
            m_mainForm.Close();
        }

        /// <summary>
        /// Shows or hides the tools keyed "Logoff" and "ChangePassword" through SharedProps, which
        /// affects every instance of each tool. The result is always true.
        /// </summary>
        public bool DisplayMenuEntries(bool isDisplayed)
        {
            //main menu: <<Menu Name>> Logoff
            m_toolbarComponent.Tools["Logoff"].SharedProps.Visible = isDisplayed;
            //main menu: <<Menu Name>> Change password
            m_toolbarComponent.Tools["ChangePassword"].SharedProps.Visible = isDisplayed;
            return true;
        }

        public void SendProgress(int progress, Guid sender)
        {
            // The handler is copied to a local so a subscriber leaving between the null check and
            // the call cannot cause a null call.
            var ev = Progress;
            if (ev == null)
            {
                return;
            }
            var args = new ProgressEventArgs(progress, sender);
            ev(this, args);
        }

        public void SendProgress(int progress, Guid sender, string text)
        {
            var ev = Progress;
            if(ev==null)
            {
                return;
            }
            // Same as the overload above, plus the information text carried in the event
            // arguments.
            var args = new ProgressEventArgs(progress, sender);
            args.InformationText = text;
            ev(this, args);
        }

        /// <summary>
        /// Passes on the caller's arguments unchanged.
        /// </summary>
        public void SendProgress(ProgressEventArgs args)
        {
            var ev = Progress;
            if (ev == null)
            {
                return;
            }           
            ev(this, args);
        }

        public event EventHandler<ProgressEventArgs> Progress;

        /// <summary>
        /// Only the task pane is disposed here; the managers, status bar and form passed to the
        /// constructor are left to their owner. The IsDisposed check makes a second Dispose call do
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !m_taskPane.IsDisposed)
            {
                m_taskPane.Dispose();
            }
        }

        /// <summary>
        /// Disposes the task pane.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Goes through a snapshot of the dock manager's control panes. Panes tagged with
        /// WindowInformation are activated, then their window is asked whether it may close; forced
        /// requests pass force through to IsCloseAllowed. A refusal stops the loop at once and
        /// returns false, leaving earlier panes destroyed and later ones untouched. Panes without
        /// the tag are closed directly without asking. Returns true when no window refused.
        /// </summary>
        private bool CloseAllOpenDockableControlPanes(bool force)
        {
            //creating the array is needed because in the close operation items are deleted from the enumerator
            //and table can not reset
            var arrayList = new List<DockableControlPane>();
            foreach (DockableControlPane cpane in m_dockManager.ControlPanes)
            {
                arrayList.Add(cpane);
            }

            foreach (DockableControlPane cpane in arrayList)
            {
                var windowInformation = cpane.Tag as WindowInformation;
                if (windowInformation != null)
                {
                    cpane.Activate();
                    DockingWindow dockingWindow = windowInformation.DockingWindow;
                    if (dockingWindow.IsCloseAllowed(force))
                    {
                        dockingWindow.Destroy();
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    cpane.Close();
                }
            }

            return true;
        }

        /// <summary>
        /// Localize context menu entries for DockingWindows.
        /// </summary>
        private static void LocalizeContextMenu()
        {
            // dock manager button resources
            ResourceCustomizer rcDockManager = Infragistics.Win.UltraWinDock.Resources.Customizer;
            // The first argument of each call is the library's resource name; the second is the
            // localized text used in its place.
            rcDockManager.SetCustomizedString("ContextMenuDockable", Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.ContextMenuDockable);
            rcDockManager.SetCustomizedString("ContextMenuFloating", Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.ContextMenuFloating);
            rcDockManager.SetCustomizedString("ContextMenuHide", Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.ContextMenuHide);
            rcDockManager.SetCustomizedString("PaneButtonToolTipClose", Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.PaneButtonToolTipClose);

            // the tabbed mdi manager context menu entry
            ResourceCustomizer rcTabManager = Infragistics.Win.UltraWinTabbedMdi.Resources.Customizer;
            rcTabManager.SetCustomizedString("MenuItemClose", Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.MenuItemClose);
        }

        /// <summary>
        /// Localize text strings for the UltraValidator's built-in validators.
        /// </summary>
        private static void LocalizeValidators()
        {
            // validators
            ResourceCustomizer rcValidator = Infragistics.Win.Misc.Resources.Customizer;
            // Res_NotificationSettings is an alias for the SharedUserInterface resources.
            rcValidator.SetCustomizedString("NotificationSettings_DefaultText_RequiredValueMissing",
                                            Res_NotificationSettings.NotificationSettings_DefaultText_RequiredValueMissing);
            rcValidator.SetCustomizedString("NotificationSettings_DefaultCaption",
                                            Res_NotificationSettings.NotificationSettings_DefaultCaption);
            rcValidator.SetCustomizedString("NotificationSettings_DefaultText",
                                            Res_NotificationSettings.NotificationSettings_DefaultText);
        }

        /// <summary>
        /// Only Action and DockedPosition changes on the TaskPane toolbar are reported; other
        /// toolbars and other change types are ignored.
        /// </summary>
        private void HandleToolbarModified(object sender, ToolbarModifiedEventArgs e)
        {
            if ((e.ToolbarChangeType == ToolbarChangeType.Action) || (e.ToolbarChangeType == ToolbarChangeType.DockedPosition))
            {
                if (e.Toolbar.Key == TaskPaneToolbar.Key)
                {
                    OnTaskPaneVisibleChanged();
                }
            }
        }

        private void OnTaskPaneVisibleChanged()
        {
            if (TaskPaneVisibleChanged != null)
            {
                TaskPaneVisibleChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Runs before a pane switches between floating and docked. Toggles of panes that are not
        /// floating go ahead. For a floating pane, the first active control pane (which need not be
        /// the pane being toggled) is made an MDI child and the toggle is cancelled. When no pane
        /// is active, the toggle proceeds.
        /// </summary>
        private void OnDockManagerBeforeToggleDockState(object sender, CancelablePaneEventArgs e)
        {
            if (e.Pane.DockedState != DockedState.Floating)
            {
                //don't change dock state when pane not floating
                return;
            }

            foreach (DockableControlPane controlPane in m_dockManager.ControlPanes)
            {
                if (controlPane.IsActive)
                {
                    // don't undock un-docked windows when they get moved around;
                    // otherwise switching between open windows will result in
                    // switching between window states (floating vs docked) which
                    // is unwanted behavior.
                    controlPane.IsMdiChild = true;
                    // don't change state as we just prevented docking it..
                    e.Cancel = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Saves the group's current expanded flag under its key; null arguments or groups are
        /// ignored.
        /// </summary>
        private void OnGroupCollapsed(object sender, GroupEventArgs e)
        {
            if (e != null && e.Group != null)
            {
                m_taskPaneSettings.UpdatePaneGroup(e.Group.Key, e.Group.Expanded);
            }
        }

        /// <summary>
        /// Same bookkeeping as OnGroupCollapsed, so both directions keep the settings in step with
        /// the pane.
        /// </summary>
        private void OnGroupExanded(object sender, GroupEventArgs e)
        {
            if (e != null && e.Group != null)
            {
                m_taskPaneSettings.UpdatePaneGroup(e.Group.Key, e.Group.Expanded);
            }
        }
    }
}
