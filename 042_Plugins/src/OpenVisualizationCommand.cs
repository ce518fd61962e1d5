using System;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Resources.Visualization;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;
using Jalvirio.Fdm.Plugin.Visualization.Wizard;
using Infragistics.Win.UltraWinExplorerBar;

namespace Jalvirio.Fdm.Plugin.Visualization
{

    /// <summary>
    /// Command to open visualization in its own inner window. 
    /// </summary>
    internal class OpenVisualizationCommand : TaskPaneCommand, IDisposable
    {
        #region Public Members

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenVisualizationCommand"/> class.
        /// </summary>
        /// <param name="pluginHost">The plugin host.</param>
        /// <param name="taskPaneItem">The task pane item.</param>
        public OpenVisualizationCommand(IPluginHost pluginHost, UltraExplorerBarItem taskPaneItem)
            : base(taskPaneItem)
        {
            m_pluginHost = pluginHost;

            // Make sure the template structure is up to date. This is particularly important
            // during plugin load-up.
            m_pluginHost.Services.TemplateService.Refresh();
            m_pluginHost.Services.TemplateService.TopologyChanged += OnTemplateTopologyChanged;

            UpdateEnabledState();
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="OpenVisualizationCommand"/> class.
        /// </summary>
        ~OpenVisualizationCommand()
        {
            Dispose(false);
        }

        /// <summary>
        /// Executes this command if its state is enabled.
        /// </summary>
        public override void ExecuteIfEnabled()
        {
            VisualizationWindow visualizationWindow = new VisualizationWindow(m_pluginHost);
            visualizationWindow.Initialize();
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Updates the state of the command depending on the template structure.
        /// </summary>
        private void UpdateEnabledState()
        {
            IsEnabled = m_pluginHost.Services.TemplateService.IsTemplateAvailable;
        }

        /// <summary>
        /// Event handler for changes in the template topology.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnTemplateTopologyChanged(object sender, EventArgs e)
        {
            UpdateEnabledState();
        }

        /// <summary>
        /// The visualization window.
        /// </summary>
        private sealed class VisualizationWindow
        {
            #region Public Members

            /// <summary>
            /// Initializes a new instance of the <see cref="VisualizationWindow"/> class.
            /// </summary>
            /// <param name="pluginHost">The plugin host.</param>
            public VisualizationWindow(IPluginHost pluginHost)
            {
                m_pluginHost = pluginHost;
            }

            /// <summary>
            /// Initializes this visualization window.
            /// </summary>
            public void Initialize()
            {
                m_wizardEngine = new OpenTemplateWizardEngine(m_pluginHost.Services, m_pluginHost.WindowManager);
                m_wizardEngine.Progress += OnProgress;
                m_wizardHost = new WizardHost(m_wizardEngine);
                m_dockWindow =
                    m_pluginHost.WindowManager.AddDockWindow(
                        Resources.Str_Visualization,
                        m_wizardHost,
                        DockWindowStyles.AutoHide,
                        Properties.Resources.opengraph);
                m_wizardEngine.VisuWizardState.DockingWindow = m_dockWindow;

                m_wizardHost.RequestClose += OnCancelButtonPressed;
                m_dockWindow.DockWindowEventOccurred += OnBeforeDockWindowEvent;
                m_dockWindow.DockPaneClosed += OnDockWindowDockPaneClosed;
            }

            #endregion

            #region Private Methods

            /// <summary>
            /// Called when the cancel button has been pressed.
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
            private void OnCancelButtonPressed(object sender, System.EventArgs e)
            {
                if (m_wizardEngine.IsCloseAllowed(false))
                {
                    m_dockWindow.Destroy();
                }
            }

            /// <summary>
            /// Called when a dock window event is about to be executed.
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="args">The <see cref="DockWindowEventArgs"/> instance containing the event data.</param>
            private void OnBeforeDockWindowEvent(object sender, DockWindowEventArgs args)
            {
                if (args.DockWindowEvent == DockWindowEventTypes.BeforeClose)
                {
                    args.AllowEvent = m_wizardEngine.IsCloseAllowed(args.IsForced);
                }
            }

            /// <summary>
            /// Called when the dock pane has been closed.
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="args">The <see cref="DockPaneClosedEventArgs"/> instance containing the event data.</param>
            private void OnDockWindowDockPaneClosed(object sender, DockPaneClosedEventArgs args)
            {
                m_wizardHost.RequestClose -= OnCancelButtonPressed;
                m_dockWindow.DockWindowEventOccurred -= OnBeforeDockWindowEvent;
                m_dockWindow.DockPaneClosed -= OnDockWindowDockPaneClosed;
                m_dockWindow.Destroy();

                m_wizardEngine.Dispose();
                if (!m_wizardHost.IsDisposed)
                {
                    m_wizardHost.Dispose();
                }
                m_wizardEngine = null;
                m_wizardHost = null;
            }

            /// <summary>
            /// Called when a progress has occurred.
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="e">The <see cref="Jalvirio.Fdm.Common.Interfaces.Events.ProgressEventArgs"/> instance containing the event data.</param>
            private void OnProgress(object sender, ProgressEventArgs e)
            {
                m_pluginHost.WindowManager.SendProgress(e.Progress, e.Sender, e.InformationText);
            }

            #endregion

            #region Private Member

            /// <summary>
            /// The plugin host.
            /// </summary>
            private readonly IPluginHost m_pluginHost;

            /// <summary>
            /// Wizard engine of this window.
            /// </summary>
            private OpenTemplateWizardEngine m_wizardEngine;

            /// <summary>
            /// The docking window.
            /// </summary>
            private DockingWindow m_dockWindow;

            /// <summary>
            /// The wizard host.
            /// </summary>
            private WizardHost m_wizardHost;

            #endregion
        }

        /// <summary>
        /// Unsubscribes from the template service.
        /// </summary>
        /// <param name="disposing">true if called from <see cref="Dispose()"/>; false if called from the finalizer.</param>
        protected virtual void Dispose(bool disposing)
        {
            m_pluginHost.Services.TemplateService.TopologyChanged -= OnTemplateTopologyChanged;
        }

        /// <summary>
        /// Releases the resources held by this command.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// The plugin host.
        /// </summary>
        private readonly IPluginHost m_pluginHost;
    }
}
