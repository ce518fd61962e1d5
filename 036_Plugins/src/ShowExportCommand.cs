/*
 * Backs the export task-pane item and opens the export wizard in a dock window. The enabled state
 * follows the topology service's IsDataAvailable and is recomputed at construction and on every
 * TopologyChanged event. Executing either brings the existing window to front or builds a new
 * ExportWizardEngine, WizardHost and dock window. Both the wizard's cancel request and the dock
 * window's BeforeClose event are decided by the engine's CloseRequested. When the pane closes,
 * handlers are detached and the window reference is cleared, so the next execution starts a fresh
 * wizard.
 */
using System;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;
using Jalvirio.Fdm.Plugin.Export.Properties;
using Jalvirio.Fdm.Plugin.Export.Wizard;
using Infragistics.Win.UltraWinExplorerBar;
using Str = Jalvirio.Fdm.Common.Resources.Export.Resources;

namespace Jalvirio.Fdm.Plugin.Export
{
    internal class ShowExportCommand : TaskPaneCommand, IDisposable
    {
        #region Member

        private ExportWizardEngine m_wizardEngine;
        private readonly IPluginHost m_pluginHost;
        private DockingWindow m_dockWindow;
        private WizardHost m_wizardHost;

        #endregion

        #region Constructors
        public ShowExportCommand(IPluginHost pluginHost, UltraExplorerBarItem taskpaneItem)
            : base(taskpaneItem)
        {
            m_pluginHost = pluginHost;
            m_pluginHost.Services.TopologyService.TopologyChanged+=TopologyTopologyChanged;
            // Computed here so the command has the right enabled state before any topology change
            // occurs.
            UpdateEnabledState();
        }

        ~ShowExportCommand()
        {
            Dispose(false);
        }
        #endregion

        #region ICommand Member

        public override void ExecuteIfEnabled()
        {
            // A non-null window means a wizard is already open, so it is reused rather than
            // opening a second one.
            if (m_dockWindow != null)
            {
                m_dockWindow.BringToFront();
                return;
            }

            m_wizardEngine = new ExportWizardEngine(m_pluginHost.Services);
            m_wizardHost = new WizardHost(m_wizardEngine);
            m_dockWindow = m_pluginHost.WindowManager.AddDockWindow(
                Str.Str_Export,
                m_wizardHost,
                DockWindowStyles.Default, Resources.export);
            // Set after AddDockWindow returns, because the wizard state needs the created window.
            m_wizardEngine.ExportWizardState.DockingWindow = m_dockWindow;

            // These three subscriptions are undone in OnDockWindowDockPaneClosed.
            m_wizardHost.RequestClose += OnCancelButtonPressed;
            m_dockWindow.DockWindowEventOccurred += OnBeforeDockWindowEvent;
            m_dockWindow.DockPaneClosed += OnDockWindowDockPaneClosed;
        }

        #endregion

        private void TopologyTopologyChanged(object sender, EventArgs e)
        {
            UpdateEnabledState();
        }

        private void UpdateEnabledState()
        {
            IsEnabled = m_pluginHost.Services.TopologyService.IsDataAvailable;
        }

        private void OnCancelButtonPressed(object sender, EventArgs e)
        {
            // A non-forced request; the window is destroyed only if the engine agrees to close.
            if (m_wizardEngine.CloseRequested(false))
            {
                m_dockWindow.Destroy();
            }
        }

        /// <summary>
        /// Deregisters the event references when the dock pane is closed.
        /// </summary>
        private void OnDockWindowDockPaneClosed(object sender, DockPaneClosedEventArgs e)
        {
            m_wizardHost.RequestClose -= OnCancelButtonPressed;
            m_dockWindow.DockWindowEventOccurred -= OnBeforeDockWindowEvent;
            m_dockWindow.DockPaneClosed -= OnDockWindowDockPaneClosed;
            m_dockWindow.Destroy();
            // Cleared so the next ExecuteIfEnabled builds a new engine, host and window instead of
            // bringing this one forward.
            m_dockWindow = null;
        }

        ///<summary>
        /// This fires when somebody is about to close, dock, maximise or minimize the window.
        ///</summary>
        private void OnBeforeDockWindowEvent(object sender, DockWindowEventArgs args)
        {
            if (args.DockWindowEvent == DockWindowEventTypes.BeforeClose)
            {
                // The engine's answer, given whether the close is forced, decides whether the
                // close proceeds.
                args.AllowEvent = m_wizardEngine.CloseRequested(args.IsForced);
            }
        }

        #region Dispose
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Free up unmanaged and managed resources held by the control.
        /// </summary>
        /// <param name="disposing">A value indicating if all member resources should be disposed.</param>
        protected virtual void Dispose(bool disposing)
        {
            // On the finalizer path (disposing false) no other objects are touched. Only an
            // explicit Dispose unsubscribes from topology changes and disposes the wizard host.
            if (disposing)
            {
                m_pluginHost.Services.TopologyService.TopologyChanged -= TopologyTopologyChanged;
                // The host is null if the command was never executed, and it may already be
                // disposed together with its window.
                if (m_wizardHost != null && !m_wizardHost.IsDisposed)
                {
                    m_wizardHost.Dispose();
                }
            }
        }
        #endregion
    }
}
