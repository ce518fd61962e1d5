/*
 * Exposes a task-pane command that opens a visualization wizard in a docked tool window. The
 * command is enabled only while the topology service reports data as available. It subscribes to
 * the topology service's change event on construction, re-reads availability on each change, and
 * unsubscribes when disposed or finalized. Each execution builds a fresh nested window object that
 * wires a wizard engine, a wizard host control and a dock window together. That object forwards
 * engine progress to the window manager and tears all three down when the dock pane closes.
 */
namespace Jalvirio.Fdm.Plugin.Visualization
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    using Jalvirio.Fdm.Common.Interfaces.Events;
    using Jalvirio.Fdm.Common.Resources.Visualization;
    using Jalvirio.Fdm.Common.SharedUserInterfaces;
    using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;
    using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;
    using Jalvirio.Fdm.Plugin.Visualization.Wizard;

    using Infragistics.Win.UltraWinExplorerBar;

    internal class ShowNewVisualisationCommand : TaskPaneCommand, IDisposable
    {
        private readonly IPluginHost m_pluginHost;

        public ShowNewVisualisationCommand(IPluginHost pluginHost, UltraExplorerBarItem taskPaneItem)
            : base(taskPaneItem)
        {
            m_pluginHost = pluginHost;
            // Subscribing makes the service hold a reference to this command; Dispose(bool)
            // removes the handler again.
            m_pluginHost.Services.TopologyService.TopologyChanged += TopologyTopologyChanged;
            // Sets the initial state from current availability, so the command is correct before
            // any change event arrives.
            UpdateEnabledState();
        }

        [SuppressMessage("Microsoft.Design", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "m_wizardEngine",
            Justification = "Object will be disposed when the window is closed."),
        SuppressMessage("Microsoft.Design", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "m_dockWindow",
                Justification = "Object disposed in private method, due to wizard interface.")]
        ~ShowNewVisualisationCommand()
        {
            // The finalizer path passes false, but Dispose(bool) removes the handler in both
            // paths.
            Dispose(false);
        }

        #region Overrides of TaskPaneCommand
        public override void ExecuteIfEnabled()
        {
            // A new window object is created on every execution, so repeated clicks open separate
            // wizard windows. No field of the command keeps it; the handlers it attaches to the
            // engine, host and dock window do.
            NewVisualizationWindow newVisualizationWindow = new NewVisualizationWindow(m_pluginHost);
            newVisualizationWindow.Initialize();
        }
        #endregion


        private void TopologyTopologyChanged(object sender, EventArgs e)
        {
            UpdateEnabledState();
        }

        private void UpdateEnabledState()
        {
            // Enabled state mirrors the service flag on every call, whether it was triggered by
            // the constructor or by a topology change.
            IsEnabled = m_pluginHost.Services.TopologyService.IsDataAvailable;
        }

        protected virtual void Dispose(bool disposing)
        {
            m_pluginHost.Services.TopologyService.TopologyChanged -= TopologyTopologyChanged;
        }

        public void Dispose()
        {
            Dispose(true);
            // After an explicit dispose the finalizer is suppressed, so the handler removal does
            // not run a second time.
            GC.SuppressFinalize(this);
        }

        private sealed class NewVisualizationWindow
        {
            private readonly IPluginHost m_pluginHost;
            /// <summary>
            /// Engine, dock window and host are assigned in Initialize; the engine and host are
            /// cleared again when the pane closes.
            /// </summary>
            private VisuWizardEngine m_wizardEngine;
            private DockingWindow m_dockWindow;
            private WizardHost m_wizardHost;

            public NewVisualizationWindow(IPluginHost pluginHost)
            {
                m_pluginHost = pluginHost;
            }

            public void Initialize()
            {
                // The order matters: the host wraps the engine, and the dock window is built
                // around the host. The dock window is then stored back into the engine's state so
                // the wizard can reach its own window.
                m_wizardEngine = new VisuWizardEngine(m_pluginHost.Services, m_pluginHost.WindowManager);
                m_wizardEngine.Progress += OnProgress;
                m_wizardHost = new WizardHost(m_wizardEngine);
                m_dockWindow = m_pluginHost.WindowManager.AddDockWindow(Resources.Str_Visualization, m_wizardHost, DockWindowStyles.ToolWindow,
                                                                          Properties.Resources.showgraph);
                m_wizardEngine.VisuWizardState.DockingWindow = m_dockWindow;
                m_wizardHost.RequestClose += OnCancelButtonPressed;

                m_dockWindow.DockWindowEventOccurred += OnBeforeDockWindowEvent;
                m_dockWindow.DockPaneClosed += OnDockWindowDockPaneClosed;
            }

            private void OnCancelButtonPressed(object sender, EventArgs e)
            {
                // A cancel request is a non-forced close, so the window is destroyed only if the
                // engine agrees.
                if (m_wizardEngine.IsCloseAllowed(false))
                {
                    m_dockWindow.Destroy();
                }
            }

            private void OnBeforeDockWindowEvent(object sender, DockWindowEventArgs args)
            {
                // Check closing event
                if (args.DockWindowEvent == DockWindowEventTypes.BeforeClose)
                {
                    // The engine can veto the close; the forced flag is passed through. Other dock
                    // events are left untouched.
                    args.AllowEvent = m_wizardEngine.IsCloseAllowed(args.IsForced);
                }
            }

            private void OnDockWindowDockPaneClosed(object sender, DockPaneClosedEventArgs args)
            {
                // Handlers are detached before the window is destroyed and the engine disposed, so
                // none of them run against objects being released.
                m_wizardHost.RequestClose -= OnCancelButtonPressed;
                m_dockWindow.DockWindowEventOccurred -= OnBeforeDockWindowEvent;
                m_dockWindow.DockPaneClosed -= OnDockWindowDockPaneClosed;
                m_dockWindow.Destroy();
                m_wizardEngine.Progress -= OnProgress;
                m_wizardEngine.Dispose();
                // The guard avoids disposing the host a second time if it is already disposed.
                if (!m_wizardHost.IsDisposed)
                {
                    m_wizardHost.Dispose();
                }
                m_wizardEngine = null;
                m_wizardHost = null;
            }

            private void OnProgress(object sender, ProgressEventArgs e)
            {
                // Progress from the wizard engine is relayed unchanged to the host window manager.
                m_pluginHost.WindowManager.SendProgress(e.Progress, e.Sender, e.InformationText);
            }
        }
    }
}
