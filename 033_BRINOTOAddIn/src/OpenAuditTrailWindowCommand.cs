/*
 * Opens the audit trail viewer as a floating dock window, allowing only one at a time. The
 * constructor routes clicks on the menu button to Execute, which builds and initializes the window
 * from the host's audit trail, print and option services, docks it, disables the button and sets
 * the visible flag. Closing through either the window's RequestClose or the pane's DockPaneClosed
 * runs HandleRequestClose, which destroys the dock window, re-enables the button and clears the
 * flag so the next click opens a fresh window.
 */
using System;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;
using Jalvirio.Fdm.Common.Resources.AuditTrail;
using Infragistics.Win.UltraWinToolbars;

namespace Jalvirio.Fdm.Plugin.AuditTrail
{
    internal class OpenAuditTrailWindowCommand : SimpleCommand, IDisposable
    {
        private DockingWindow m_window;
        private AuditTrailWindow m_auditTrailWindow;
        private readonly IPluginHost m_pluginHost;
        private readonly ButtonTool m_auditTrailMenuButton;
        /// <summary>
        /// True from a completed Execute until a close handler runs.
        /// </summary>
        private bool m_isVisible;

        /// <summary>
        /// Constructor. Accepts an instance of plugin host and audit trail menu button reference.
        /// </summary>
        /// <param name="pluginHost">Plugin host instance.</param>
        /// <param name="auditTrailMenuButton">Button tool that opens audit trail window.</param>
        public OpenAuditTrailWindowCommand(IPluginHost pluginHost, ButtonTool auditTrailMenuButton)
        {
            m_pluginHost = pluginHost;
            m_auditTrailMenuButton = auditTrailMenuButton;

            m_auditTrailMenuButton.ToolClick += HandleToolClick;
            
        }

        /// <summary>
        /// Executes commmand. Inherited from <see cref="SimpleCommand"/>
        /// </summary>
        public override void Execute()
        {
            // Execute is public, so this guard keeps a direct call from opening a second window
            // while the button is disabled.
            if(m_isVisible)
            {
                return;
            }

            m_auditTrailWindow = new AuditTrailWindow();
            m_auditTrailWindow.Initialize(m_pluginHost.Services.AuditTrailService, 
                                        m_pluginHost.Services.PrintService,
                                        m_pluginHost.Services.OptionService);
            m_auditTrailWindow.RequestClose += HandleRequestClose;
            m_window = m_pluginHost.WindowManager.AddDockWindow(Resources.Str_AuditTrail,
                                                               m_auditTrailWindow,
                                                               DockWindowStyles.Floating,
                                                               Jalvirio.Fdm.Plugin.AuditTrail.Properties.Resources.history2small);
            m_window.DockPaneClosed += HandleRequestClose;
            m_auditTrailMenuButton.SharedProps.Enabled = false;
            m_isVisible = true;
        }

        /// <summary>
        /// Releases the audit trail window.
        /// </summary>
        /// <param name="disposing">True when called from <see cref="Dispose()"/>.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the most recently created window is held, so only that one is disposed; nothing
            // happens if none was created or it is already disposed.
            if (disposing && m_auditTrailWindow != null && !m_auditTrailWindow.IsDisposed)
            {
                m_auditTrailWindow.Dispose();
            }
        }

        /// <summary>
        /// Dispose instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void HandleRequestClose(object sender, EventArgs args)
        {
            // Detaches before Destroy so a DockPaneClosed raised while destroying does not run
            // this handler a second time for the same window.
            m_window.DockPaneClosed -= HandleRequestClose;
            m_window.Destroy();
            m_auditTrailMenuButton.SharedProps.Enabled = true;
            m_isVisible = false;
	    }

        private void HandleToolClick(object sender, ToolClickEventArgs e)
        {
            Execute();
        }

    }
}
