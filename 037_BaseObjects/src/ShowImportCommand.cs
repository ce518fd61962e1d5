/*
 * Shows the import wizard in a single dock window and tears it down when the pane closes. Execute
 * brings an open window to the front. Otherwise it builds an ImportWizardEngine from the host
 * services, wraps it in a WizardHost, docks it and subscribes to the close-related events. Every
 * close path asks the engine's CloseRequested first. When the pane closes, the handlers are
 * detached and the window reference is cleared, so the next Execute builds a fresh wizard.
 */
using System;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Resources.Import;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;
using Jalvirio.Fdm.Plugin.Import.Wizard;

namespace Jalvirio.Fdm.Plugin.Import
{
    // ReSharper disable once InconsistentNaming
    internal class ShowImportCommand : SimpleCommand, IDisposable
    {
        private WizardHost m_wizardHost;
        private readonly IPluginHost m_pluginHost;
        private ImportWizardEngine m_wizardEngine;
        private DockingWindow m_dockWindow;

        public ShowImportCommand(IPluginHost pluginHost)
        {
            m_pluginHost = pluginHost;
        }

        public override void Execute()
        {
            // A non-null window means a wizard is already showing, so each command keeps at most
            // one.
            if (m_dockWindow != null)
            {
                m_dockWindow.BringToFront();
                return;
            }

            m_wizardEngine = new ImportWizardEngine(this.m_pluginHost.Services);
            m_wizardHost = new WizardHost(m_wizardEngine);
            m_dockWindow = m_pluginHost.WindowManager.AddDockWindow(Resources.Str_Import, m_wizardHost, DockWindowStyles.HideOnClose, Properties.Resources.Import);
            m_wizardHost.RequestClose += OnCancelButtonPressed;
            m_dockWindow.DockWindowEventOccurred += OnBeforeDockWindowEvent;
            m_dockWindow.DockPaneClosed += OnDockWindowDockPaneClosed;
        }

        private void OnCancelButtonPressed(object sender, EventArgs e)
        {
            // Passing false marks the close as not forced, so the engine may refuse it; the window
            // is destroyed only when it returns true.
            if (m_wizardEngine.CloseRequested(false))
            {
                m_dockWindow.Destroy();
            }
        }

        private void OnDockWindowDockPaneClosed(object sender, DockPaneClosedEventArgs e)
        {
            m_wizardHost.RequestClose -= OnCancelButtonPressed;
            m_dockWindow.DockWindowEventOccurred -= OnBeforeDockWindowEvent;
            m_dockWindow.DockPaneClosed -= OnDockWindowDockPaneClosed;
            m_dockWindow.Destroy();
            // Clearing the reference makes the next Execute create a new engine and host instead
            // of bringing a destroyed window to the front.
            m_dockWindow = null;
        }

        private void OnBeforeDockWindowEvent(object sender, DockWindowEventArgs args)
        {
            if (args.DockWindowEvent == DockWindowEventTypes.BeforeClose)
            {
                // IsForced is passed through; when CloseRequested returns false, AllowEvent is
                // false and the close is blocked.
                args.AllowEvent = m_wizardEngine.CloseRequested(args.IsForced);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the wizard host is disposed here, and the IsDisposed check prevents disposing
            // it twice.
            if (disposing && m_wizardHost != null && !m_wizardHost.IsDisposed)
            {
                m_wizardHost.Dispose();
            }
        }
    }
}
