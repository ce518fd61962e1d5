/*
 * Opens or re-shows one docked reporting window whose page comes from the dashboard service's
 * assign-dashboard landing URL. The first Execute builds the window and its dock host. Later
 * calls, while the dock host exists, reload the page, or request the landing URL again if an error
 * page is showing, and then bring the window to front. Closing the pane clears the dock host, so
 * the next Execute builds a new window. A failure to get the URL is shown inside the window by
 * passing the exception to LoadPage in place of a URL.
 */
using System;
using Jalvirio.Fdm.Common.BpiDashboardAccessService;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Jalvirio.Fdm.Plugin.Reporting.Properties;

namespace Jalvirio.Fdm.Plugin.Reporting
{
    internal class AssignDashboardCommand : SimpleCommand, IDisposable
    {
        /// <summary>
        /// Fixed identifier, the class's full name, given to every ReportingWindow this command
        /// creates.
        /// </summary>
        public static readonly string Uuid = typeof(AssignDashboardCommand).FullName;
        private readonly IPluginHost pluginHost;
        private DockingWindow dockWindow;
        private ReportingWindow reportingWindow;

        public AssignDashboardCommand(IPluginHost pluginHost, string dashboardName)
        {
            this.pluginHost = pluginHost;
            DashboardName = dashboardName;
        }

        ~AssignDashboardCommand()
        {
            Dispose(false);
        }

        public override void Execute()
        {
            // A non-null dock host means the pane is still open; reportingWindow is set with it,
            // since both are assigned together below.
            if (dockWindow != null) 
            {
                if (reportingWindow.IsErrorPage())
                {
                    try
                    {
                        reportingWindow.LoadPage(pluginHost.Services.DashboardService.GetAssignDashboardLandingUlr(), null);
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
            reportingWindow = new ReportingWindow(pluginHost, Uuid)
            {
                HelpKey = OnlineHelpKey.ReportingProject,
                Text = DashboardName
            };
            dockWindow = pluginHost.WindowManager.AddDockWindowAtFirstPosition(DashboardName, reportingWindow, DockWindowStyles.Default & ~DockWindowStyles.HideOnClose, Resources.assign_dashboard_16_16);
            // This subscription lets a closed pane reset dockWindow, which sends the next Execute
            // down the create path.
            dockWindow.DockPaneClosed += new EventHandler<DockPaneClosedEventArgs>(HandleRequestClose);
            try
            {
                reportingWindow.LoadPage(pluginHost.Services.DashboardService.GetAssignDashboardLandingUlr(), null);
            }
            catch (BpiDashboardAccessException ex)
            {
                reportingWindow.LoadPage(null, ex);
            }
        }

        private string DashboardName
        {
            get;
            set;
        }

        private void HandleRequestClose(object sender, EventArgs args)
        {
            if (dockWindow == null)
                return;
            // Removing a new delegate for the same method and target detaches the handler added in
            // Execute.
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
