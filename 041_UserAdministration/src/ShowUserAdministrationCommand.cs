/*
 * Puts a user administration panel in a window that docks on the left, opened from a toolbar menu
 * button, and allows only one instance at a time. The constructor connects the button's click to
 * Execute. Execute builds a new panel from the plugin host's services and docks it. It disables
 * the button and sets _isVisible, which makes further calls return early. Closing goes through
 * HandleBeforeClose, which can cancel it, and then HandleRequestClose, which destroys the docked
 * window and enables the button again.
 */
using System;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.Events;
using UserAdministrationResources = Jalvirio.Fdm.Common.Resources.UserAdministration.Resources;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;
using Jalvirio.Fdm.Plugin.UserAdministration.Properties;
using Infragistics.Win.UltraWinToolbars;

namespace Jalvirio.Fdm.Plugin.UserAdministration
{
    internal class ShowUserAdministrationCommand : SimpleCommand, IDisposable
    {
        private DockingWindow _window;
        private UserAdministration _userAdministrationWindow;
        private readonly IPluginHost _pluginHost;
        private readonly ButtonTool _userAdministrationMenuButton;
        private readonly IWindowManager _windowManager;
        /// <summary>
        /// True from a successful Execute until HandleRequestClose runs.
        /// </summary>
        private bool _isVisible;

        public ShowUserAdministrationCommand(IPluginHost pluginHost, ButtonTool userAdministrationMenuButton)
        {
            _pluginHost = pluginHost;
            _windowManager = pluginHost.WindowManager;
            _userAdministrationMenuButton = userAdministrationMenuButton;

            userAdministrationMenuButton.ToolClick += HandleToolClick;
        }

        public override void Execute()
        {
            if (_isVisible)
            {
                return;
            }

            // A new panel is built on each open, so no state carries over from an earlier one.
            _userAdministrationWindow = new UserAdministration(_pluginHost.Services.DatabaseService,
                                                             _pluginHost.Services.TopologyService,
                                                             _pluginHost.Services.AuditTrailService,
                                                             _pluginHost.Services.AccessControlService,
                                                             _pluginHost.Services.AutoLogoffService,
                                                             _windowManager);

            _userAdministrationWindow.RequestClose += HandleRequestClose;

            _window = _pluginHost.WindowManager.AddDockWindow(UserAdministrationResources.Str_UserAdministration,
                                                              _userAdministrationWindow,
                                                              DockWindowStyles.DockedLeft,
                                                              Resources.userAdmin);

            // Both close paths lead to the same teardown: the pane being closed, and the panel's
            // own RequestClose.
            _window.DockWindowEventOccurred += HandleBeforeClose;
            _window.DockPaneClosed += HandleRequestClose;

            // The disabled button and the _isVisible guard both stop a second panel from opening.
            _userAdministrationMenuButton.SharedProps.Enabled = false;

            _isVisible = true;
        }

        protected virtual void Dispose(bool disposing)
        {
            // Disposes only the most recently created panel, and skips it if it is already
            // disposed.
            if (disposing && _userAdministrationWindow != null && !_userAdministrationWindow.IsDisposed)
            {
                _userAdministrationWindow.Dispose();
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        private void HandleBeforeClose(object sender, DockWindowEventArgs args)
        {
            // If the panel answers false, AllowEvent is set to false and the close is cancelled.
            bool close = _userAdministrationWindow.CloseRequested();

            if (!close)
            {
                args.AllowEvent = false;
            }
        }

        private void HandleRequestClose(object sender, EventArgs args)
        {
            // Removes the handler before Destroy so this window's DockPaneClosed cannot run the
            // teardown again.
            _window.DockPaneClosed -= HandleRequestClose;
            _window.Destroy();
            _userAdministrationMenuButton.SharedProps.Enabled = true;

            _isVisible = false;
        }

        private void HandleToolClick(object sender, ToolClickEventArgs e)
        {
            Execute();
        }
    }
}
