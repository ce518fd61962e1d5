/*
 * Shows the mass-storage read wizard in a single docked window and reopens it when it is closed.
 * Execute builds a wizard engine and its host, docks the host, and subscribes to close requests.
 * Both the cancel request and the window's before-close event ask the engine whether closing is
 * allowed. When the pane closes, the handlers are detached and the window reference is cleared, so
 * the next Execute builds everything afresh.
 */
using System;
using Jalvirio.Fdm.Application.Plugin.ReadDataOffline.Wizard;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Resources.DataManagement;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;

namespace Jalvirio.Fdm.Application.Plugin.ReadDataOffline
{
    internal class ShowReadFromMassStorageCommand : SimpleCommand, IDisposable
    {
        WizardHost _wizardHost;
        private readonly IPluginHost _pluginHost;
        ReadDataWizardEngine _wizardEngine;
        DockingWindow _dockWindow;

        public ShowReadFromMassStorageCommand(IPluginHost pluginHost)
        {
            _pluginHost = pluginHost;
        }

        ~ShowReadFromMassStorageCommand()
        {
            Dispose(false);
        }

        public override void Execute()
        {
            // only open when not oppened yet
            if (_dockWindow != null)
            {
                _dockWindow.BringToFront();
                return;
            }

            // The engine is created first because the host wraps it; both are replaced on each
            // fresh open.
            _wizardEngine = new ReadDataWizardEngine(_pluginHost.Services);
            _wizardHost = new WizardHost(_wizardEngine);

            _dockWindow = _pluginHost.WindowManager.AddDockWindow(Resources.Str_MassStorage, _wizardHost,
                                                                 DockWindowStyles.DropDownVisible,
                                                                 Properties.Resources.readdata);

            // Handlers are attached only after the window exists, since the close handlers use
            // _dockWindow.
            _wizardHost.RequestClose += OnCancelButtonPressed;
            _dockWindow.DockWindowEventOccurred += OnBeforeDockWindowEvent;
            _dockWindow.DockPaneClosed += OnDockWindowDockPaneClosed;
        }

        private void OnCancelButtonPressed(object sender, EventArgs e)
        {
            // A cancel press counts as a non-forced close, so the engine may refuse it and leave
            // the window open.
            if (!_wizardEngine.IsCloseAllowed(false))
            {
                return;
            }

            _dockWindow.Destroy();
        }

        private void OnBeforeDockWindowEvent(object sender, DockWindowEventArgs args)
        {
            if (args.DockWindowEvent == DockWindowEventTypes.BeforeClose)
            {
                // Setting AllowEvent to false vetoes the close; forced closes pass IsForced
                // through so the engine decides.
                args.AllowEvent = _wizardEngine.IsCloseAllowed(args.IsForced);
            }
        }

        private void OnDockWindowDockPaneClosed(object sender, DockPaneClosedEventArgs e)
        {
            _wizardHost.RequestClose -= OnCancelButtonPressed;
            _dockWindow.DockWindowEventOccurred -= OnBeforeDockWindowEvent;
            _dockWindow.DockPaneClosed -= OnDockWindowDockPaneClosed;
            _dockWindow.Destroy();
            // Clearing the reference lets Execute build a new window instead of bringing a
            // destroyed one to the front.
            _dockWindow = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the wizard host is disposed; the IsDisposed check prevents disposing it
                // twice.
                if (_wizardHost != null && !_wizardHost.IsDisposed) _wizardHost.Dispose();
            }
        }
    }
}
