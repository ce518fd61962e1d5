/*
 * Shows a dashboard access exception in a docked reporting window titled with the shared error
 * string. The exception is stored at construction and rendered by passing it to LoadPage with no
 * URL. While the pane is open, repeated Execute calls only reload it and bring it to front.
 * Closing the pane clears the dock host, so the next Execute builds a new window around the same
 * stored exception.
 */
using System;
using Jalvirio.Fdm.Common.BpiDashboardAccessService;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Jalvirio.Fdm.Plugin.Reporting.Properties;
using ReportingResources = Jalvirio.Fdm.Common.Resources.Reporting.Resources;

namespace Jalvirio.Fdm.Plugin.Reporting
{
    internal class ShowErrorCommand : SimpleCommand, IDisposable
    {
        public static readonly string Uuid = typeof (ShowErrorCommand).FullName;

        private DockingWindow dockWindow;
        private ReportingWindow reportingWindow;

        public ShowErrorCommand(IPluginHost pluginHost, BpiDashboardAccessException ex)
        {
            PluginHost = pluginHost;
            Exception = ex;
        }

        ~ShowErrorCommand()
        {
            Dispose(false);
        }

        public override void Execute()
        {
            if (dockWindow != null)
            {
                // Unlike the other reporting commands, an open window here is only reloaded and
                // never pointed at a landing URL.
                reportingWindow.ReloadPage();
                dockWindow.BringToFront();
                return;
            }
            reportingWindow = new ReportingWindow(PluginHost, Uuid)
                                  {
                                      HelpKey = OnlineHelpKey.ReportingError,
                                      Text = ReportingResources.Str_Error
                                  };
            dockWindow = PluginHost.WindowManager.AddDockWindowAtFirstPosition(ReportingResources.Str_Error, reportingWindow, DockWindowStyles.Default & ~DockWindowStyles.HideOnClose, Resources.error_32_32);
            dockWindow.DockPaneClosed += new EventHandler<DockPaneClosedEventArgs>(HandleRequestClose);
            // The page is loaded only after the window has been docked, in the same order the
            // other commands use.
            reportingWindow.LoadPage(null, Exception);
        }

        private IPluginHost PluginHost
        {
            get;
            set;
        }

        private BpiDashboardAccessException Exception
        {
            get;
            set;
        }

        private void HandleRequestClose(object sender, EventArgs args)
        {
            // A second close event, or one arriving after cleanup, finds dockWindow null and
            // returns.
            if (dockWindow == null)
            {
                return;
            }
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
