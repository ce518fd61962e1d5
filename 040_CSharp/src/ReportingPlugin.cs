/*
 * Runs a plugin that fills the host's Reporting task-pane group with one item per dashboard from
 * the dashboard service, plus fixed items for new dashboards, assigning dashboards and report
 * projects. Each user change clears the group on the UI thread. If the user's role and permission
 * allow it, the group is rebuilt and a background thread is started. That thread waits 10 seconds,
 * then repeatedly marshals a refresh onto the task pane's thread that adds, removes and reinserts
 * dashboard items to match the service's name-sorted list. The handler, the refresh and the thread
 * control share the abort flag and an AutoResetEvent, and several methods are Synchronized, which
 * locks on the instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BpiDashboardAccessService;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.DashboardAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Infragistics.Win.UltraWinExplorerBar;
using ReportingTexts = Jalvirio.Fdm.Common.Resources.Reporting.Resources;
using Resources = Jalvirio.Fdm.Plugin.Reporting.Properties.Resources;

namespace Jalvirio.Fdm.Plugin.Reporting
{
    /// <summary>
    /// Exposes constant identity strings to the host, receives the host in Initialize, and stops
    /// the update thread on Dispose.
    /// </summary>
    public class ReportingPlugin : IPlugin, IDisposable
    {
        #region IPlugin Member
        public string Identifier
        {
            get
            {
                return "Jalvirio.Fdm.Plugin.ReportingPlugin";
            }
        }

        public string Name
        {
            get
            {
                return "Reporting New Item";
            }
        }

        public string Description
        {
            get
            {
                return "Access to create new reports";
            }
        }

        public string Version
        {
            get
            {
                return "0.1.0.0";
            }
        }

        public string Vendor
        {
            get
            {
                return "Brightfield Instruments";
            }
        }

        /// <summary>
        /// A null host throws before any state is stored.
        /// </summary>
        public void Initialize(IPluginHost pluginHost)
        {
            if (pluginHost == null)
                throw new ArgumentNullException("pluginHost");

            //activate accesscontrolevents
            this.host = pluginHost;
            this.host.AccessControlService.UserChanged += new EventHandler<EventArgs>(this.OnAccessControlServiceUserChanged);
            // Runs the handler once right away so the items match the user already logged in; the
            // handler itself moves to the UI thread when needed.
            OnAccessControlServiceUserChanged(this, EventArgs.Empty);
        }
        #endregion

        // Creates the thread, which checks every 10 seconds for new dashboards.
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void StartUpdateThread()
        {
            // Returns while a thread exists and no stop was requested, so repeated user changes
            // start no extra thread; after StopUpdateThread the flag is true and a fresh thread is
            // created.
            if (updateTaskPaneThread != null && !abortUpdateThread)
                return;
            //start thread only one time per session
            updateTaskPaneThread = new Thread(this.UpdateReportingTaskPaneGroup);
            // A background thread does not keep the process alive at exit.
            updateTaskPaneThread.IsBackground = true;
            updateTaskPaneThread.Name = "UpdateReportingTaskPaneGroupThread";
            // Gives the thread the host's option culture instead of the default culture.
            updateTaskPaneThread.CurrentCulture = host.Services.OptionService.Culture;
            updateTaskPaneThread.CurrentUICulture = host.Services.OptionService.Culture;
            // Cleared before Start so the new thread's loop does not exit on its first check.
            this.abortUpdateThread = false;
            this.updateTaskPaneThread.Start();
        }

        // Stops the thread. May be restarted afterwards.
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void StopUpdateThread()
        {
            // Nothing to stop if no thread was ever started.
            if (this.updateTaskPaneThread == null)
                return;
            // The thread is not joined; it leaves its loop at its next check of this flag.
            this.abortUpdateThread = true;
            // Without this signal the loop could sit in WaitOne for up to 10 seconds before seeing
            // the flag.
            this.updateEventHandle.Set();
        }

        // Updates the taskpane.
        private void UpdateReportingTaskPaneGroup()
        {
            // Any exception ends the thread silently; only a later StartUpdateThread creates a new
            // one.
            try
            {
                // The initial delay is a plain Sleep, so the event cannot cut it short.
                Thread.Sleep(10000);
                while (!this.abortUpdateThread)
                {
                    // Skips the pass when there is no task pane yet, but keeps looping.
                    if (IsTaskPaneAccessable())
                    {
                        // Item collections belong to UI controls, so from this thread the refresh
                        // goes through Invoke, which blocks until the UI thread has run it.
                        if (this.host.WindowManager.TaskPane.InvokeRequired)
                        {
                            this.host.WindowManager.TaskPane.Invoke(new MethodInvoker(this.UpdateReportingTaskPaneGroupSafely));
                        }
                        else
                        {
                            this.UpdateReportingTaskPaneGroupSafely();
                        }
                    }
                    // Returns after 10 seconds or as soon as StopUpdateThread or
                    // OnUpdateEventReceived sets the event; auto-reset clears it again, so several
                    // Sets before one wait give a single early pass.
                    this.updateEventHandle.WaitOne(10000);
                }
            }
            catch (Exception)
            {
            }
        }

        // returns true if something can be drawn on the taskpane
        private bool IsTaskPaneAccessable()
        {
            // Each member is read only after the one before it was found non-null.
            return host != null && host.WindowManager != null && host.WindowManager.TaskPane != null;
        }

        // Updates the taskpane - Uses invoke if the items have been changed by different threads.
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void UpdateReportingTaskPaneGroupSafely()
        {
            // Exceptions abandon the pass where it stopped; the next pass compares again from the
            // current state.
            try
            {
                // Checked again because a stop may arrive while the Invoke call is queued.
                if (this.abortUpdateThread)
                    return;
                
                // With the server unreachable, the existing items stay unchanged.
                if (!this.host.Services.DashboardService.CanConnect())
                    return;

                List<IDashboard> dashboardList = this.host.Services.DashboardService.GetDashboardList();
                // Name order matches AddAvailableDashboardTaskPaneItems, so index z is the slot a
                // new item should take among the dashboard items placed before the static items.
                dashboardList.Sort((IDashboard d1, IDashboard d2) => { return d1.Name.CompareTo(d2.Name); });
                UltraExplorerBarGroup reportingGroup = this.host.WindowManager.GetTaskPaneGroup(TaskPaneGroup.Reporting);

                // Remove error task pane item, if any error do no longer exist.
                if (reportingGroup.Items.Count == 1 && reportingGroup.Items[0].Key.Equals(ShowErrorCommand.Uuid))
                {
                    // Reached when the error item is the sole entry, as left by a failed load;
                    // CloseOpenDashboardWindow closes its window without a message, and removal
                    // lets the loops below fill the group.
                    this.CloseOpenDashboardWindow(reportingGroup.Items[0]);
                    reportingGroup.Items.RemoveAt(0);
                }

                //check for new items and update ui
                for (int z = 0; z < dashboardList.Count; z++)
                {
                    // Hidden private dashboards and Ids already present are skipped. For example,
                    // with sorted [A,B,C] and items [A,C,...], B gets index 1 and lands between A
                    // and C.
                    if (this.IsDashboardVisibleInTaskPane(dashboardList[z]) && !reportingGroup.Items.Exists(dashboardList[z].Id))
                    {
                        //already opened windowobject with type newform
                        ReportingWindow undockForm = this.GetExistingReportWindow(dashboardList[z]);
                        // If a "new dashboard" item already holds a window for this dashboard Id,
                        // that window is handed to the new item's command.
                        this.InsertDashboardTaskPaneItem(dashboardList[z], z, undockForm);
                    }
                }

                // Remove dashboard taskpane items, if dashboard does no longer exist.
                for (int r = reportingGroup.Items.Count - 1; r >= 0; r--)
                {
                    // Walking backwards keeps RemoveAt from shifting items not yet visited.
                    UltraExplorerBarItem item = reportingGroup.Items[r];
                    // Only dashboard items carry an OpenDashboardCommand; static and error items
                    // are left alone.
                    if (item.Tag is OpenDashboardCommand)
                    {
                        // Dashboard item keys are dashboard Ids, as set in
                        // AddNewDashboardTaskPaneItem.
                        IDashboard foundDashboard = dashboardList.Find((IDashboard d) => { return d.Id.Equals(item.Key); });

                        if (foundDashboard == null)
                        {
                            // Closes and announces any window still open for the vanished
                            // dashboard before its item goes.
                            this.CloseOpenDashboardWindow(item);
                            reportingGroup.Items.RemoveAt(item.Index);
                        }
                    }
                }

                //check for new content
                for (int n = reportingGroup.Items.Count - 1; n >= 0; n--)
                {
                    // Backwards again, because matching items are removed and reinserted during
                    // the loop.
                    UltraExplorerBarItem item = reportingGroup.Items[n];
                    IDashboard foundDashboard = dashboardList.Find((IDashboard d) => { return d.Id.Equals(item.Key); });
                    //dashboard found and dashboard changed
                    if (item.Tag is OpenDashboardCommand && foundDashboard != null && !foundDashboard.Equals(((OpenDashboardCommand)item.Tag).Dashboard))
                    {
                        ((OpenDashboardCommand)item.Tag).Update(foundDashboard);
                        // Remove-then-insert at the dashboard's index in the sorted list moves a
                        // renamed dashboard to its new alphabetical place.
                        reportingGroup.Items.RemoveAt(item.Index);
                        // No window is passed; when the item cannot be added (hidden, no
                        // permission, key still present) newItem is null.
                        UltraExplorerBarItem newItem = this.InsertDashboardTaskPaneItem(foundDashboard, dashboardList.FindIndex((IDashboard d) => { return d.Id.Equals(item.Key); }), null);
                        if (newItem != null)
                        {
                            // Replaces the freshly built command with the existing one, which was
                            // just updated, so the item keeps the same command object.
                            newItem.Tag = item.Tag;
                        }
                    }
                }

                // Adds any static item that is missing, for example after the error item was
                // removed; present ones are kept.
                this.AddStaticTaskPaneItems(reportingGroup);
            }
            catch (Exception)
            {
            }
        }

        // Checks if there is a "NewDashboardCommand" with the same dashboard id registered as tag.
        private ReportingWindow GetExistingReportWindow(IDashboard dashboard)
        {
            // A null dashboard gives no window.
            if (dashboard == null)
                return null;

            UltraExplorerBarGroup group = this.host.WindowManager.GetTaskPaneGroup(TaskPaneGroup.Reporting);
            foreach (UltraExplorerBarItem item in group.Items)
            {
                if (item.Tag is NewDashboardCommand)
                {
                    // The first NewDashboardCommand whose DashboardId equals this dashboard's Id
                    // supplies the window, undocked from that command.
                    if (((NewDashboardCommand)item.Tag).DashboardId == dashboard.Id)
                    {
                        NewDashboardCommand newForm = ((NewDashboardCommand)item.Tag);
                        ReportingWindow undockForm = newForm.UndockReportingWindow();
                        return undockForm;
                    }
                }
            }
            // No matching "new dashboard" item found.
            return null;
        }

        /// <summary>
        /// Closes the host window keyed like the item if one is open: first brings it to front,
        /// then shows a message chosen by key, then closes it.
        /// </summary>
        private void CloseOpenDashboardWindow(UltraExplorerBarItem item)
        {
            if (item == null) return;
            // With no open window for this key, the method does nothing.
            if (host.WindowManager.IsWindowOpen(item.Key))
            {
                //activate the window to show it to the user
                host.WindowManager.BringWindowToFront(item.Key);

                // Static commands have their own texts; an ordinary dashboard item uses its item
                // text in the message, and the error item gets no message.
                if (item.Key.Equals(AssignDashboardCommand.Uuid))
                {
                    MessageBox.Show(ReportingTexts.Str_AssignDashboardAutoCloseMessage, ReportingTexts.Str_DashboardAutoCloseTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else if (item.Key.Equals(NewDashboardCommand.Uuid))
                {
                    MessageBox.Show(ReportingTexts.Str_NewDashboardAutoCloseMessage, ReportingTexts.Str_DashboardAutoCloseTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else if (item.Key.Equals(ReportProjectCommand.Uuid))
                {
                    MessageBox.Show(ReportingTexts.Str_ReportProjectDashboardAutoCloseMessage, ReportingTexts.Str_DashboardAutoCloseTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else if(!item.Key.Equals(ShowErrorCommand.Uuid))
                {
                    MessageBox.Show(String.Format(ReportingTexts.Str_OpenDashboardAutoCloseMessage,item.Text), ReportingTexts.Str_DashboardAutoCloseTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                // Closes only after the modal message box is dismissed, so the user sees which
                // window is going.
                host.WindowManager.CloseOpenWindow(item.Key);
            }
        }

        // inserts a new taskpane item at given index (which represents the index of another item in the dashboard list)
        private UltraExplorerBarItem InsertDashboardTaskPaneItem(IDashboard dashboard, int index, ReportingWindow reportWindow)
        {
            // Inserts without Items.Insert. Items at or after index are removed and kept, the new
            // item is appended, and the kept items are appended again in their old order.
            UltraExplorerBarGroup reportingGroup = this.host.WindowManager.GetTaskPaneGroup(TaskPaneGroup.Reporting);

            //remove all items which index is greater or equal than dashboard index
            List<UltraExplorerBarItem> removedItems = new List<UltraExplorerBarItem>();
            // Example: items [A,C,New,Proj] and index 1 store Proj,New,C; after Reverse and
            // re-adding around B, the result is [A,B,C,New,Proj].
            for (int m = reportingGroup.Items.Count - 1; m >= 0; m--)
            {
                // An index at or beyond Count removes nothing, so the new item is simply appended.
                if (m >= index)
                {
                    removedItems.Add(reportingGroup.Items[m]);
                    reportingGroup.Items.RemoveAt(m);
                }
            }

            //insert new dashboard item
            UltraExplorerBarItem newItem = this.AddNewDashboardTaskPaneItem(dashboard, -1, reportWindow);

            //insert removed dashboard items
            removedItems.Reverse();
            foreach (UltraExplorerBarItem remItem in removedItems)
            {
                // The re-added items are new objects that copy only key, text, small image, tag
                // and tooltip; the same tag objects stay in use. They are re-added even if newItem
                // is null.
                UltraExplorerBarItem tmpItem = reportingGroup.Items.Add(remItem.Key, remItem.Text);
                tmpItem.Settings.AppearancesSmall.Appearance.Image = remItem.Settings.AppearancesSmall.Appearance.Image;
                tmpItem.Settings.AllowDragCopy = ItemDragStyle.None;
                tmpItem.Settings.AllowDragMove = ItemDragStyle.None;
                tmpItem.Tag = remItem.Tag;
                tmpItem.ToolTipText = remItem.ToolTipText;
            }
            return newItem;
        }

        // Adds a new dashboard item if dashboard should be visible
        private UltraExplorerBarItem AddNewDashboardTaskPaneItem(IDashboard dashBoard, int index, ReportingWindow reportWindow)
        {
            //only show public and private(owner) if not administrator
            if (!IsDashboardVisibleInTaskPane(dashBoard))
            {
                // Private dashboards the user may not see get no item.
                return null;
            }

            // With user administration on, viewing dashboards also needs its permission; with it
            // off, every visible dashboard passes.
            if (host.AccessControlService.IsUserAdministrationEnabled && !host.Services.AccessControlService.IsAllowed(PermissionType.ReportingViewDashboards))
            {
                return null; 
            }

            UltraExplorerBarGroup reportingGroup = this.host.WindowManager.GetTaskPaneGroup(TaskPaneGroup.Reporting);
            // Owned (private) dashboards get a separate icon.
            Bitmap icon = (dashBoard.HasOwner) ? Resources.show_private_dashboard_48_48 : Resources.show_dashboard_48_48;

            // An Id already in the group is not added twice; the caller gets null.
            if (!reportingGroup.Items.Exists(dashBoard.Id))
            {
                // Every caller in this class passes -1, so the item is appended; positioning is
                // done by InsertDashboardTaskPaneItem.
                String name = dashBoard.Name;

                // add new ponit to the end (index <0) of the point list or insert to position
                UltraExplorerBarItem item = (index < 0) ? reportingGroup.Items.Add(dashBoard.Id, name) : reportingGroup.Items.Insert(index, dashBoard.Id, name);

                item.Settings.AppearancesSmall.Appearance.Image = icon;
                item.Settings.AllowDragCopy = ItemDragStyle.None;
                item.Settings.AllowDragMove = ItemDragStyle.None;
                // When a window is passed, the command is built around it.
                item.Tag = (reportWindow == null) ? new OpenDashboardCommand(host, dashBoard) : new OpenDashboardCommand(host, dashBoard, reportWindow);
                item.ToolTipText = dashBoard.Name;
                ((OpenDashboardCommand)item.Tag).OnUpdateEventReceived += new EventHandler<UpdateDashBoardEventArgs>(this.OnUpdateEventReceived);
                // The subscription made just above lets the command wake the update thread through
                // OnUpdateEventReceived.
                return item;
            }
            return null;
        }

        // Checks if dashboard should be visible; private dashboards only if owner is admin or owner.
        private bool IsDashboardVisibleInTaskPane(IDashboard dashboard)
        {
            // Unowned dashboards are shown to everyone. Owned ones need user administration
            // enabled and an Administrator role or a user name equal to the owner; for example,
            // another user's dashboard is hidden from an operator.
            if (dashboard.HasOwner)
            {
                if (!host.AccessControlService.IsUserAdministrationEnabled)
                    return false;

                if (host.AccessControlService.UserRole != UserRoleType.Administrator && !host.AccessControlService.UserName.Equals(dashboard.Owner))
                    return false;
            }
            return true;
        }

        // Loads all referenced assemblies explicitly
        // These are used by BpiExplorerBar, which might be available at runtime
        private void LoadAllAssemblies()
        {
            // The plugin's own assembly, whose references are walked below.
            Assembly currentAssembly = Assembly.GetExecutingAssembly();

            // process all referenced assemblies
            foreach (AssemblyName assemblyName in currentAssembly.GetReferencedAssemblies())
            {
                // Each failure is swallowed, so one unloadable reference does not stop the rest
                // from loading.
                try
                {
                    // Try to load this assembly in the current workdir
                    Assembly.Load(assemblyName.FullName);
                }
                catch (Exception)
                {
                    // probably not relevant in the current execution environment
                }
            }
        }

        #region AccessControlService
        // If user changed we need to check for users permission and thus show taskpane items or not.
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnAccessControlServiceUserChanged(object sender, EventArgs e)
        {
            // UserChanged may be raised on any thread. BeginInvoke queues this same handler on the
            // UI thread and returns at once, so this lock is released before the queued call runs.
            if (this.host.WindowManager.InvokeObject.InvokeRequired)
            {
                this.host.WindowManager.InvokeObject.BeginInvoke(new MethodInvoker(delegate { OnAccessControlServiceUserChanged(sender, e); }), null);
                return;
            }
            // Clears first, so items from the previous user vanish even when the steps below add
            // nothing.
            RemoveTaskpaneEntries();

            // Without reporting the group stays empty; the update thread is not stopped here.
            if (!host.Services.DashboardService.IsReportingAvailable())
            {
                return;
            }

            IAccessControlService service = this.host.AccessControlService;
            if (service.IsUserAdministrationEnabled)
            {
                // Anonymous and operator users get no items, and the update thread is stopped.
                if (service.UserRole == UserRoleType.Anonymous || service.UserRole == UserRoleType.Operator)
                {
                    this.StopUpdateThread();
                    return;
                }
            }
            // When user administration is off, every user reaches this point and only this
            // permission decides. If it is denied, nothing is added and the thread is left as it
            // was.
            bool isAllowed = this.host.AccessControlService.IsAllowed(PermissionType.PermBpiReporting);
            if (isAllowed)
            {
                // Entries come first, so the thread's first refresh, 10 seconds later, finds them
                // in place.
                this.AddTaskPaneEntries();
                this.StartUpdateThread();
            }
        }

        private void AddTaskPaneEntries()
        {
            // Fetched after RemoveTaskpaneEntries has removed the group.
            UltraExplorerBarGroup reportingGroup = this.host.WindowManager.GetTaskPaneGroup(TaskPaneGroup.Reporting);

            // can not access web application
            if (!host.Services.DashboardService.CanConnect())
            {
                // Only the error item is shown, with no static items. Later refreshes return early
                // while CanConnect is false, and once it succeeds they remove the lone error item
                // and fill the group.
                AddErrorTaskPaneItem(reportingGroup,
                    BpiDashboardInfoKeys.ErrorConnectionFailed);
                return;
            }

            //can not get list from web application; show error message
            if (!AddAvailableDashboardTaskPaneItems(reportingGroup))
            {
                // On a failed list the error item stays the only entry, and static items wait for
                // a later refresh.
                return;
            }
            this.AddStaticTaskPaneItems(reportingGroup);
        }

        // Adds all available dashboards. Adds an error taskpaneentry if something went wrong.
        private bool AddAvailableDashboardTaskPaneItems(UltraExplorerBarGroup reportingGroup)
        {
            List<IDashboard> dashboardList = new List<IDashboard>();
            try
            {
                // Only a BpiDashboardAccessException is caught below; any other exception leaves
                // this method.
                dashboardList = this.host.Services.DashboardService.GetDashboardList();
            }
            catch (BpiDashboardAccessException ex)
            {
                // The user-facing text is set on the exception before ShowErrorCommand receives
                // it.
                ex.UserText = ReportingTexts.Str_GetAllDashboardsError;
                // can not receive dashboard information
                UltraExplorerBarItem newItem = reportingGroup.Items.Add(ShowErrorCommand.Uuid, ReportingTexts.Str_Error);
                newItem.Settings.AppearancesSmall.Appearance.Image = Resources.error_48_48;
                newItem.Settings.AllowDragCopy = ItemDragStyle.None;
                newItem.Settings.AllowDragMove = ItemDragStyle.None;

                newItem.Tag = new ShowErrorCommand(host, ex);
                newItem.ToolTipText = ReportingTexts.Str_Error;
                return false;
            }

            // Same name order as the refresh, so its insert indexes line up with these appended
            // items.
            dashboardList.Sort((IDashboard d1, IDashboard d2) => { return d1.Name.CompareTo(d2.Name); });

            //add new one
            for (int i = 0; i < dashboardList.Count; i++)
            {
                // Appended in sorted order; hidden or refused dashboards return null and are
                // skipped.
                this.AddNewDashboardTaskPaneItem(dashboardList[i], -1, null);
            }
            return true;
        }

        // Adds static taskpane items.
        private void AddStaticTaskPaneItems(UltraExplorerBarGroup reportingGroup)
        {
            // Add static tiems
            if (!reportingGroup.Items.Exists(NewDashboardCommand.Uuid))
            {
                // Each static item is added only when its key is missing, so the refresh can call
                // this every pass without duplicates. Only this item subscribes to update events.
                UltraExplorerBarItem item = reportingGroup.Items.Add(NewDashboardCommand.Uuid, ReportingTexts.Str_TaskpaneItemNewName);
                item.Settings.AppearancesSmall.Appearance.Image = Resources.add_new_dashboard_48_48;
                item.Settings.AllowDragCopy = ItemDragStyle.None;
                item.Settings.AllowDragMove = ItemDragStyle.None;
                item.Tag = new NewDashboardCommand(host, ReportingTexts.Str_TaskpaneItemNewName);
                item.ToolTipText = ReportingTexts.Str_TaskpaneItemNewName;
                ((NewDashboardCommand)item.Tag).OnUpdateEventReceived += new EventHandler<UpdateDashBoardEventArgs>(this.OnUpdateEventReceived);
            }

            // assign dashboard
            if (host.AccessControlService.IsUserAdministrationEnabled && host.AccessControlService.IsAllowed(PermissionType.ReportingAssignDashboards) && !reportingGroup.Items.Exists(AssignDashboardCommand.Uuid))
            {
                // Shown only when user administration is on and the assign permission is held.
                UltraExplorerBarItem item = reportingGroup.Items.Add(AssignDashboardCommand.Uuid, ReportingTexts.Str_TaskpaneItemAssignDashboardName);
                item.Settings.AppearancesSmall.Appearance.Image = Resources.assign_dashboards_48_48;
                item.Settings.AllowDragCopy = ItemDragStyle.None;
                item.Settings.AllowDragMove = ItemDragStyle.None;
                item.Tag = new AssignDashboardCommand(host, ReportingTexts.Str_TaskpaneItemAssignDashboardName);
                item.ToolTipText = ReportingTexts.Str_TaskpaneItemAssignDashboardName;
            }

            // report project
            if (!host.AccessControlService.IsUserAdministrationEnabled || host.AccessControlService.IsAllowed(PermissionType.PermBpiDashboardNewReport))
            {
                // Shown when user administration is off, or on with the new-report permission.
                if (!reportingGroup.Items.Exists(ReportProjectCommand.Uuid))
                {
                    UltraExplorerBarItem item = reportingGroup.Items.Add(ReportProjectCommand.Uuid, ReportingTexts.Str_TaskpaneItemProjectsName);
                    item.Settings.AppearancesSmall.Appearance.Image = Resources.show_report_projects_48_48;
                    item.Settings.AllowDragCopy = ItemDragStyle.None;
                    item.Settings.AllowDragMove = ItemDragStyle.None;
                    item.Tag = new ReportProjectCommand(host, ReportingTexts.Str_TaskpaneItemProjectsName);
                    item.ToolTipText = ReportingTexts.Str_TaskpaneItemProjectsName;
                }
            }
        }

        // Adds an error taskpane item.
        private void AddErrorTaskPaneItem(UltraExplorerBarGroup reportingGroup, BpiDashboardInfoKeys key)
        {
            // The local string shadows the host field and holds "address:port" of the dashboard
            // server for the exception.
            string host = String.Format("{0}:{1}", this.host.Services.DashboardService.ServerAddress, this.host.Services.DashboardService.ServerPort);
            AddErrorTaskPaneItem(reportingGroup, new BpiDashboardAccessException(key, host, null));
        }

        // Adds an error taskpane item.
        private void AddErrorTaskPaneItem(UltraExplorerBarGroup reportingGroup, BpiDashboardAccessException ex)
        {
            // This key is what the refresh looks for to remove the error item later.
            UltraExplorerBarItem item = reportingGroup.Items.Add(ShowErrorCommand.Uuid, ReportingTexts.Str_Error);
            item.Settings.AppearancesSmall.Appearance.Image = Resources.error_48_48;
            item.Settings.AllowDragCopy = ItemDragStyle.None;
            item.Settings.AllowDragMove = ItemDragStyle.None;
            item.Tag = new ShowErrorCommand(host, ex);
            item.ToolTipText = ReportingTexts.Str_Error;
        }

        // Removes all reporting items
        private void RemoveTaskpaneEntries()
        {
            //fix dispose of the items on logout and login before
            if (!host.WindowManager.ExistsTaskPaneGroup(TaskPaneGroup.Reporting))
            {
                // Without a Reporting group there is nothing to remove or dispose.
                return;
            }

            // Dispose all taskpane items
            UltraExplorerBarGroup reportingGroup = this.host.WindowManager.GetTaskPaneGroup(TaskPaneGroup.Reporting);
            // Backwards, so removals do not shift items not yet visited.
            for (int i = reportingGroup.Items.Count - 1; i >= 0; i--)
            {
                // Each item leaves the group before its tag command is disposed.
                UltraExplorerBarItem item = reportingGroup.Items[i]; reportingGroup.Items.Remove(reportingGroup.Items[i]);
                ((IDisposable)item.Tag).Dispose();
            }
            // Dropping the group means the next AddTaskPaneEntries starts from an empty group.
            host.WindowManager.RemoveTaskPaneGroup(TaskPaneGroup.Reporting);
        }
        #endregion AccessControlService

        // Reacts upon update events received
        private void OnUpdateEventReceived(object sender, UpdateDashBoardEventArgs e)
        {
            // Edited, Deleted, New and Rename wake the update thread for an immediate pass; other
            // keys are ignored. Runs on whichever thread raised the command's event.
            switch (e.Key)
            {
                case UpdateDashboardKeys.Edited:
                case UpdateDashboardKeys.Deleted:
                case UpdateDashboardKeys.New:
                case UpdateDashboardKeys.Rename:           
                    updateEventHandle.Set();
                    break;
            }
        }

        #region IDisposable members
        public void Dispose()
        {
            this.Dispose(true);
            // Finalizing is not needed once Dispose has run.
            GC.SuppressFinalize(this);
        }

        void Dispose(bool disposing)
        {
            // Only an explicit Dispose stops the thread; the finalizer path does nothing.
            if (disposing)
            {
                this.StopUpdateThread();
            }
        }
        #endregion IDisposable members

        /// <summary>
        /// Calls Dispose(false), which takes no action.
        /// </summary>
        ~ReportingPlugin() { Dispose(false); }
        
        /// <summary>
        /// Shared by StopUpdateThread, OnUpdateEventReceived and the thread's WaitOne; starts
        /// unsignaled.
        /// </summary>
        private AutoResetEvent updateEventHandle = new AutoResetEvent(false);
        /// <summary>
        /// Set in Initialize and used by every other method.
        /// </summary>
        private IPluginHost host;
        /// <summary>
        /// Stays set after a stop; StartUpdateThread also looks at abortUpdateThread to decide on a
        /// new thread.
        /// </summary>
        private Thread updateTaskPaneThread = null;
        /// <summary>
        /// Written under the Synchronized lock but read by the update thread outside any lock.
        /// </summary>
        private bool abortUpdateThread = false;

        /// <summary>
        /// Queues LoadAllAssemblies on the thread pool so construction does not wait for the loads.
        /// </summary>
        public ReportingPlugin()
        {
            // Load all refrenced assemblies now and not later implicitly,
            // because they are needed by calls to BpiExplorerBar.
            ThreadPool.QueueUserWorkItem((object s) =>
               { LoadAllAssemblies(); }
            );
        }
    }
}
