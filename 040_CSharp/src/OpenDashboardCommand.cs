/*
 * Shows one dashboard in a docked reporting window and passes the page's script callbacks on to
 * listeners. The window is either created by Execute or taken over by the second constructor from
 * an existing ReportingWindow and its Host. Either way the command listens to the window's
 * callback and loading events and to the pane closing. A change callback raises
 * OnUpdateEventReceived with Edited, and a deletion closes the window by dashboard Id and raises
 * Deleted. Update swaps in new dashboard data, retitles the pane and reloads the page if the
 * window is still open. Closing the pane disposes the reporting window and destroys the dock host.
 */
using System;
using System.Runtime.CompilerServices;
using Jalvirio.Fdm.Common.BpiDashboardAccessService;
using Jalvirio.Fdm.Common.Interfaces.DashboardAccessService;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Jalvirio.Fdm.Plugin.Reporting.Properties;

namespace Jalvirio.Fdm.Plugin.Reporting
{
    internal class OpenDashboardCommand : SimpleCommand, IDisposable
    {
        private readonly IPluginHost pluginHost;
        private DockingWindow dockWindow;
        private ReportingWindow reportingWindow;
        /// <summary>
        /// Raised with UpdateDashboardKeys.Edited or Deleted from OnReportingCallback,
        /// synchronously on the thread that runs that handler.
        /// </summary>
        public event EventHandler<UpdateDashBoardEventArgs> OnUpdateEventReceived;

        public OpenDashboardCommand(IPluginHost pluginHost, IDashboard dashboard)
        {
            this.pluginHost = pluginHost;
            Dashboard = dashboard;
        }

        /// <summary>
        /// Takes over a window built elsewhere, so Execute goes straight to the reload path;
        /// reportWindow.Host must be non-null because the close handler is attached to it at once.
        /// </summary>
        public OpenDashboardCommand(IPluginHost pluginHost, IDashboard dashboard, ReportingWindow reportWindow) : this(pluginHost, dashboard)
        {
            dockWindow = reportWindow.Host;
            reportingWindow = reportWindow;
            reportingWindow.OnReportingCallback += OnReportingCallback;
            reportingWindow.OnLoadingEvents += OnReportingLoadingEvents;
            dockWindow.DockPaneClosed += new EventHandler<DockPaneClosedEventArgs>(HandleRequestClose);
        }

        ~OpenDashboardCommand()
        {
            Dispose(false);
        }

        public override void Execute()
        {
            if (dockWindow != null)
            {
                if (reportingWindow.IsErrorPage())
                {
                    try
                    {
                        // The same Name, Id and two true flags are passed here and on first open,
                        // so both paths request the same landing URL.
                        reportingWindow.LoadPage(pluginHost.Services.DashboardService.GetDashboardLandingUrl(Dashboard.Name, Dashboard.Id, true, true), null);
                    }
                    catch (BpiDashboardAccessException ex)
                    {
                        reportingWindow.LoadPage(null, ex);
                    }
                }
                else
                {
                    reportingWindow.ReloadPage();
                }
                dockWindow.BringToFront();
                return;
            }

            // Dashboard.Id serves as the window identifier, the key Update and the delete callback
            // later use to check for or close the window.
            reportingWindow = new ReportingWindow(pluginHost, Dashboard.Id)
                              {
                                  HelpKey = OnlineHelpKey.ReportingOpen,
                                  Text = Dashboard.Name
                              };
            reportingWindow.OnReportingCallback += OnReportingCallback;
            reportingWindow.OnLoadingEvents += OnReportingLoadingEvents;
            dockWindow = pluginHost.WindowManager.AddDockWindowAtFirstPosition(Dashboard.Name, reportingWindow,
                DockWindowStyles.Default & ~DockWindowStyles.HideOnClose, Resources.show_dashboard_16_16);
            dockWindow.DockPaneClosed += new EventHandler<DockPaneClosedEventArgs>(HandleRequestClose);
            try
            {
                reportingWindow.LoadPage(pluginHost.Services.DashboardService.GetDashboardLandingUrl(Dashboard.Name, Dashboard.Id, true, true), null);
            }
            catch (BpiDashboardAccessException ex)
            {
                reportingWindow.LoadPage(null, ex);
            }
        }

        
        /// <summary>
        /// Synchronized locks on this instance, so for one command this handler,
        /// OnReportingCallback and Update never run at the same time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnReportingLoadingEvents(object sender, ReportingLoadingEventArgs e)
        {
            // Passes the page's loading state to the dock host's refreshing indicator.
            dockWindow.ShowRefreshing(e.IsLoading);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnReportingCallback(object sender, ReportingCallbackEventArgs e)
        {
            // Names are matched exactly and case-sensitively. The two aborted names return at
            // once, and any name not listed falls through without effect.
            if ("jsFdmDashboardChangeAborted".Equals(e.FunctionName))
            {
                return;
            }
            if ("jsFdmDashboardChanged".Equals(e.FunctionName))
            {
                FireOnEditUpdateEventReceived();
                return;
            }
            if ("jsFdmDashboardDeleteAborted".Equals(e.FunctionName))
            {
                return;
            }
            if ("jsFdmDashboardDeleted".Equals(e.FunctionName))
            {
                // Closes the window by Dashboard.Id before listeners learn the dashboard was
                // deleted.
                pluginHost.WindowManager.CloseOpenWindow(Dashboard.Id);
                FireOnDeleteUpdateEventReceived();
            }
        }

        public IDashboard Dashboard
        {
            get;
            private set;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Update(IDashboard dashboard)
        {
            // A null argument is ignored and the current dashboard is kept.
            if (dashboard == null)
                return;
            var oldName = Dashboard.Name;
            Dashboard = dashboard;
            // With no dock host only the stored data changes; the next Execute then opens with the
            // new Name and Id.
            if (dockWindow == null)
                return;
            dockWindow.ApplyTitle(Dashboard.Name);
            // Reloads only if the window manager still lists a window under the new dashboard's
            // Id; if only the name changed, the title is updated and the page reloads.
            if (reportingWindow != null && pluginHost.WindowManager.IsWindowOpen(Dashboard.Id))
            {
                reportingWindow.ReloadPage();
            }
        }

        private void FireOnEditUpdateEventReceived()
        {
            // The null check skips raising the event when no listener is attached.
            if (OnUpdateEventReceived != null)
                OnUpdateEventReceived(this, new UpdateDashBoardEventArgs(UpdateDashboardKeys.Edited));
        }

        private void FireOnDeleteUpdateEventReceived()
        {
            if (OnUpdateEventReceived != null)
                OnUpdateEventReceived(this, new UpdateDashBoardEventArgs(UpdateDashboardKeys.Deleted));
        }

        private void HandleRequestClose(object sender, EventArgs args)
        {
            // This close handler also disposes and clears the reporting window, so a later Dispose
            // finds nothing left to release.
            if (reportingWindow != null)
            {
                reportingWindow.Dispose();
                reportingWindow = null;
            }
            if (dockWindow == null)
                return;
            dockWindow.DockPaneClosed -= new EventHandler<DockPaneClosedEventArgs>(HandleRequestClose);
            dockWindow.Destroy();
            dockWindow = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposing flag is false only from the finalizer, and then nothing is released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && (reportingWindow != null && !reportingWindow.IsDisposed))
                reportingWindow.Dispose();
        }
    }
}
