/*
 * Opens an automatic wizard in a closeable docking window of the plugin host, or brings that
 * window to the front if it is already open. Each run that finds no open window creates a new
 * wizard engine and host control, gives the window to the wizard state, and subscribes to close
 * requests from both the host control and the window. Closing goes through the engine's
 * CloseRequested, whose result decides whether the close may proceed. When the pane closes, the
 * handlers are removed and the window reference is cleared, so the next run builds a fresh wizard.
 * The topology subscription lasts until Dispose.
 */
using System;

using System.Windows.Forms;

using Action = System.Action;

using Jalvirio.Fdm.Common.Resources.Automatic;

using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;

using Jalvirio.Fdm.Common.Interfaces.Events;

namespace Jalvirio.Fdm.Plugin.AutomaticPlugin
{
    internal class ShowAutomaticCommand : TaskPaneCommand, IDisposable
    {
        #region Private Members

        private WizardHost m_wizardHost;
        private readonly IPluginHost m_pluginHost;
        private Wizard.AutomaticWizardEngine m_wizardEngine;
        /// <summary>
        /// Non-null only while a wizard window is open; ExecuteIfEnabled checks it and
        /// OnDockWindowDockPaneClosed resets it.
        /// </summary>
        private DockingWindow m_dockWindow;

        #endregion

        #region Constructor

        public ShowAutomaticCommand(IPluginHost pluginHost, Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem taskpaneItem)
            : base(taskpaneItem)
        {
            m_pluginHost = pluginHost;
            // Removed again only in Dispose(true), so the topology service holds a reference to
            // this command until then.
            m_pluginHost.Services.TopologyService.TopologyChanged += TopologyTopologyChanged;
            UpdateEnabledState();
        }
        #endregion

        #region Destructor

        ~ShowAutomaticCommand()
        {
            Dispose(false);
        }
        #endregion

        #region TaskPaneCommand Members

        public override void ExecuteIfEnabled()
        {
            // bring to front if already/still open
            if (m_dockWindow != null)
            {
                m_dockWindow.BringToFront();
                return;
            }

            // create new wizard engine
            m_wizardEngine = new Wizard.AutomaticWizardEngine(m_pluginHost.Services);

            // create the main wizard control
            m_wizardHost = new WizardHost(m_wizardEngine);

            // place wizard control in a docking window
            m_dockWindow = m_pluginHost.WindowManager.AddDockWindow(Resources.StrAutomatic, m_wizardHost,
                DockWindowStyles.Closeable, Properties.Resources.gear16x16);
            m_wizardEngine.WizardState.DockingWindow = m_dockWindow;

            // register events
            m_wizardHost.RequestClose += OnCancelButtonPressed;
            m_dockWindow.DockWindowEventOccurred += OnBeforeDockWindowEvent;
            m_dockWindow.DockPaneClosed += OnDockWindowDockPaneClosed;
        }

        private void TopologyTopologyChanged(object sender, EventArgs e)
        {
            UpdateEnabledState();
        }

        private void UpdateEnabledState()
        {
        }
        #endregion

        #region Event Delegates

        /// <summary>
        /// A cancel from the wizard host destroys the window only when the engine returns true;
        /// otherwise the wizard stays open.
        /// </summary>
        private void OnCancelButtonPressed(object sender, EventArgs e)
        {
            // ask wizard for permission
            if (m_wizardEngine.CloseRequested(false))
                m_dockWindow.Destroy();
        }

        /// <summary>
        /// Runs on any pane close, so handlers are detached here to keep a closed window from
        /// firing into the next wizard instance.
        /// </summary>
        private void OnDockWindowDockPaneClosed(object sender, DockPaneClosedEventArgs e)
        {
            // deregister events
            m_wizardHost.RequestClose -= OnCancelButtonPressed;
            m_dockWindow.DockWindowEventOccurred -= OnBeforeDockWindowEvent;
            m_dockWindow.DockPaneClosed -= OnDockWindowDockPaneClosed;

            // notify wizard engine if not already done
            m_wizardEngine.CloseRequested(false);

            // remove dock window
            m_dockWindow.Destroy();

            // Clearing this makes the next ExecuteIfEnabled build a new engine and host rather
            // than bring a destroyed window to the front.
            m_dockWindow = null;
        }

        /// <summary>
        /// Only OnClose is filtered; for every other event AllowEvent keeps the value it arrived
        /// with, and IsForced is passed to the engine.
        /// </summary>
        private void OnBeforeDockWindowEvent(object sender, DockWindowEventArgs args)
        {
            // ask wizard if close is allowed
            if (args.DockWindowEvent == DockWindowEventTypes.OnClose)
                args.AllowEvent = m_wizardEngine.CloseRequested(args.IsForced);
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_pluginHost.Services.TopologyService.TopologyChanged -= TopologyTopologyChanged;

                // The wizard host is null until the first execution and may already be disposed,
                // hence both checks.
                if (m_wizardHost != null && !m_wizardHost.IsDisposed)
                {
                    m_wizardHost.Dispose();
                }
            }
        }
        #endregion
    }
}
