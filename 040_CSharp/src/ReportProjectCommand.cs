/*
 * Opens a docked reporting window on the maintain-reports landing URL and, once that pane is
 * closed, asks the dashboard service to update its connection. The first Execute builds the
 * window. While the pane stays open, later calls reload it, or request the URL again after an
 * error page, and then bring it to front. On close, any service error is shown in a message box,
 * and then the dock host is destroyed so the next Execute builds a new window. A failure to get
 * the URL is rendered inside the window through LoadPage.
 */
using System;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BpiDashboardAccessService;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Jalvirio.Fdm.Plugin.Reporting.Properties;
using ReportingResources = Jalvirio.Fdm.Common.Resources.Reporting.Resources;

namespace Jalvirio.Fdm.Plugin.Reporting
{
    internal class ReportProjectCommand : SimpleCommand, IDisposable
    {
        public static readonly string Uuid = typeof(ReportProjectCommand).FullName;
        private readonly IPluginHost pluginHost;
        private DockingWindow dockWindow;
        private ReportingWindow reportingWindow;

        public ReportProjectCommand(IPluginHost pluginHost, string dashboardName)
        {
            this.pluginHost = pluginHost;
            DashboardName = dashboardName;
        }

        ~ReportProjectCommand()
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
                        // The same fixed listener name is passed here and on first open, so both
                        // paths request the same page.
                        reportingWindow.LoadPage(pluginHost.Services.DashboardService.GetMaintainReportsLandingUlr("defaultDashboardListener"), null);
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
            reportingWindow.OnReportingCallback += OnReportingCallback;
            dockWindow = pluginHost.WindowManager.AddDockWindowAtFirstPosition(DashboardName, 
                                reportingWindow, DockWindowStyles.Default & ~DockWindowStyles.HideOnClose, Resources.show_report_projects_24_24);
            // This subscription lets closing the pane run the connection update and reset
            // dockWindow for the next Execute.
            dockWindow.DockPaneClosed += new EventHandler<DockPaneClosedEventArgs>(HandleRequestClose);
            try
            {
                reportingWindow.LoadPage(pluginHost.Services.DashboardService.GetMaintainReportsLandingUlr("defaultDashboardListener"), null);
            }
            catch (BpiDashboardAccessException ex)
            {
                reportingWindow.LoadPage(null, ex);
            }
        }

        private void OnReportingCallback(object sender, ReportingCallbackEventArgs e)
        {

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
            // Runs before the dock host is torn down and only while dockWindow is set, so a
            // repeated close event does not update again.
            UpdateConnections();
            dockWindow.DockPaneClosed -= new EventHandler<DockPaneClosedEventArgs>(HandleRequestClose);
            dockWindow.Destroy();
            dockWindow = null;
        }

        private void UpdateConnections()
        {
            // With no dashboard service there is nothing to update, and the method returns without
            // a message.
            if (pluginHost.Services.DashboardService == null)
                return;
            try
            {
                pluginHost.Services.DashboardService.UpdateConnection(null, null);
            }
            catch (BpiDashboardAccessException ex)
            {
                // A failed update is shown to the user with the exception text and the shared
                // error title rather than thrown out of the close handler.
                MessageBox.Show(ex.Text, ReportingResources.Str_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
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
