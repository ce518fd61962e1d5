/*
 * Opens a docked reporting window for creating a new dashboard, tracks the dashboard's name and id
 * from callbacks raised by the page, and can hand that window off undocked. Execute builds the
 * window and dock pane on first use; later calls reuse the open pane. OnReportingCallback updates
 * the title, identifiers and loaded URL, and raises OnUpdateEventReceived after a create or
 * rename. HandleRequestClose and UndockReportingWindow clear the fields, so the next Execute
 * builds a fresh window.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using Jalvirio.Fdm.Common.BpiDashboardAccessService;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Jalvirio.Fdm.Plugin.Reporting.Properties;

namespace Jalvirio.Fdm.Plugin.Reporting
{
    internal class NewDashboardCommand : SimpleCommand, IDisposable
    {
        /// <summary>
        /// Evaluates to this class's full type name; it identifies the window passed to
        /// ReportingWindow and to CloseOpenWindow.
        /// </summary>
        public static readonly string Uuid = MethodBase.GetCurrentMethod().DeclaringType.FullName;

        public NewDashboardCommand(IPluginHost pluginHost, string dashboardName)
        {
            this.pluginHost = pluginHost;
            DashboardName = dashboardName;
            // DefaultName keeps the constructor's name as the title for every newly built pane,
            // while callbacks overwrite DashboardName.
            DefaultName = dashboardName;
        }

        #region Properties

        public string DashboardName { get; private set; }
        /// <summary>
        /// Stays null until a jsFdmDashboardCreated callback arrives, so URLs built before then
        /// receive a null id.
        /// </summary>
        public string DashboardId { get; private set; }

        #endregion Properties

        #region Fields

        private ReportingWindow reportingWindow;
        private Common.SharedUserInterfaces.DockingWindow dockWindow;
        private readonly IPluginHost pluginHost;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Locks on the instance, so callback handling cannot interleave with
        /// UndockReportingWindow.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnReportingCallback(object sender, ReportingCallbackEventArgs e)
        {
            // Function names that match no branch are ignored.
            if ("jsFdmDashboardCreateAborted".Equals(e.FunctionName))
            {
                pluginHost.WindowManager.CloseOpenWindow(Uuid);
            }
            else if ("jsFdmDashboardCreated".Equals(e.FunctionName))
            {
                // Expects the name in Arguments[0] and the id in Arguments[1]; a non-string value
                // fails the cast.
                DashboardName = (string)e.Arguments[0];
                dockWindow.ApplyTitle((string)e.Arguments[0]);
                dockWindow.ApplyIcon(Resources.show_dashboard_16_16);
                DashboardId = (string)e.Arguments[1];
                // Switches the window's identifier from the class-wide Uuid to the new dashboard's
                // id.
                reportingWindow.UUID = DashboardId;

                try
                {
                    reportingWindow.LoadPage(pluginHost.Services.DashboardService.GetDashboardLandingUrl(DashboardName, DashboardId), null);
                    // Reached only when building the landing URL threw no access exception, so no
                    // update is announced on failure.
                    FireOnNewUpdateEventReceived();
                }
                catch (BpiDashboardAccessException accessException)
                {
                    // On an access failure, LoadPage receives the exception in place of a URL.
                    reportingWindow.LoadPage(null, accessException);
                }
            }
            else if ("jsFdmDashboardChangeAborted".Equals(e.FunctionName))
            {
                try
                {
                    // An aborted change reloads the landing page under the unchanged name and id.
                    reportingWindow.LoadPage(pluginHost.Services.DashboardService.GetDashboardLandingUrl(DashboardName, DashboardId), null);
                }
                catch (BpiDashboardAccessException accessException)
                {
                    reportingWindow.LoadPage(null, accessException);
                }
            }
            else if ("jsFdmDashboardChanged".Equals(e.FunctionName))
            {
                try
                {
                    // The name is set before the URL is built, so the landing URL uses the new
                    // name.
                    DashboardName = (string)e.Arguments[0];
                    dockWindow.ApplyTitle((string)e.Arguments[0]);
                    reportingWindow.LoadPage((pluginHost.Services.DashboardService.GetDashboardLandingUrl(DashboardName, DashboardId)), null);
                    FireOnRenameUpdateEventReceived();
                }
                catch (BpiDashboardAccessException accessException)
                {
                    reportingWindow.LoadPage(null, accessException);
                }
            }
        }

        private string DefaultName { get; set; }

        private void FireOnNewUpdateEventReceived()
        {
            // After an undock, reportingWindow is null, so no further events are raised.
            if (OnUpdateEventReceived != null && reportingWindow != null)
            {
                OnUpdateEventReceived(this, new UpdateDashBoardEventArgs(UpdateDashboardKeys.New));
            }
        }

        private void FireOnRenameUpdateEventReceived()
        {
            if (OnUpdateEventReceived != null && reportingWindow != null)
            {
                OnUpdateEventReceived(this, new UpdateDashBoardEventArgs(UpdateDashboardKeys.Rename));
            }
        }

        private void HandleRequestClose(object sender, EventArgs args)
        {
            if (dockWindow == null)
            {
                return;
            }
            // Unsubscribes before Destroy so the handler is not re-entered; the null field tells
            // Execute to build a new pane.
            dockWindow.DockPaneClosed -= HandleRequestClose;
            dockWindow.Destroy();
            dockWindow = null;
        }

        ~NewDashboardCommand()
        {
            // Dispose(false) performs no work, since cleanup happens only when disposing is true.
            Dispose(false);
        }

        public override void Execute()
        {
            // A non-null dockWindow means the pane is still open, so it is reused rather than
            // rebuilt.
            if (dockWindow != null)
            {
                // An error page is retried with the new-dashboard URL; any other page is just
                // reloaded.
                if (reportingWindow.IsErrorPage())
                {
                    try
                    {
                        reportingWindow.LoadPage(pluginHost.Services.DashboardService.GetNewDashboardLandingUrl("defaultDashboardListener"), null);
                    }
                    catch (BpiDashboardAccessException accessException)
                    {
                        reportingWindow.LoadPage(null, accessException);
                    }
                }
                else
                {
                    reportingWindow.ReloadPage();
                }
                dockWindow.BringToFront();
            }
            else
            {
                reportingWindow = new ReportingWindow(pluginHost, Uuid)
                {
                    HelpKey = OnlineHelpKey.ReportingNew
                };

                reportingWindow.OnReportingCallback += OnReportingCallback;
                // The pane starts with DefaultName and the add-new icon; a creation callback later
                // replaces both.
                dockWindow = pluginHost.WindowManager.AddDockWindowAtFirstPosition(DefaultName, reportingWindow,
                                            DockWindowStyles.AllowDockingInCenterPane, Resources.add_new_dashboard_16_16);
                // Host and the close handler are wired before the first page load.
                reportingWindow.Host = dockWindow;
                dockWindow.DockPaneClosed += HandleRequestClose;

                try
                {
                    reportingWindow.LoadPage(pluginHost.Services.DashboardService.GetNewDashboardLandingUrl("defaultDashboardListener"), null);
                }
                catch (BpiDashboardAccessException accessException)
                {
                    reportingWindow.LoadPage(null, accessException);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public ReportingWindow UndockReportingWindow()
        {
            // Returns null when there is no window to hand off.
            if (reportingWindow == null)
            {
                return null;
            }

            reportingWindow.OnReportingCallback -= OnReportingCallback;
            if (dockWindow != null)
            {
                dockWindow.DockPaneClosed -= HandleRequestClose;
            }

            // Clearing both fields stops update events, makes Dispose skip this window and makes
            // the next Execute build anew; the caller then holds the returned window.
            ReportingWindow undockedWindow = reportingWindow;
            reportingWindow = null;
            dockWindow = null;

            try
            {
                // Uses the four-argument overload with both flags true, catching access failures
                // as elsewhere.
                undockedWindow.LoadPage(
                    pluginHost.Services.DashboardService.GetDashboardLandingUrl(DashboardName, DashboardId, true, true),
                        null);
            }
            catch (BpiDashboardAccessException accessException)
            {
                undockedWindow.LoadPage(null, accessException);
            }

            return undockedWindow;
        }

        #endregion Methods

        #region Event

        public event EventHandler<UpdateDashBoardEventArgs> OnUpdateEventReceived;
        #endregion Event

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only an explicit Dispose call releases the window, and only if it is still attached
            // and not already disposed.
            if (disposing && reportingWindow != null && !reportingWindow.IsDisposed)
            {
                reportingWindow.Dispose();
            }
        }

        #endregion IDisposable
    }
}
