using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Resources.Visualization;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;
using Jalvirio.Fdm.Plugin.Visualization.Wizard;
using Infragistics.Win.UltraWinToolbars;

namespace Jalvirio.Fdm.Plugin.Visualization
{
    /// <summary>
    /// Opens a template
    /// </summary>
    internal class OpenTemplateCommand : SimpleCommand
    {
        #region Private Fields

        /// <summary>
        /// The plugin host to interact with.
        /// </summary>
        private readonly IPluginHost _pluginHost;

        /// <summary>
        /// The database ID of the template to open.
        /// </summary>
        private long _templateDatabaseId;

        #endregion

        #region Public Members

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenTemplateCommand"/> class.
        /// </summary>
        /// <param name="pluginHost">The plugin host.</param>
        public OpenTemplateCommand(IPluginHost pluginHost)
        {
            _pluginHost = pluginHost;
        }

        /// <summary>
        /// Initializes the command with the specified template node and menu button.
        /// </summary>
        /// <param name="databaseId">The database ID of the template to open.</param>
        /// <param name="menuButton">The menu button that was pressed.</param>
        public void Initialize(long databaseId, ButtonTool menuButton)
        {
            _templateDatabaseId = databaseId;
            menuButton.ToolClick += OnMenuButtonToolClick;
        }

        /// <summary>
        /// Executes this command.
        /// </summary>
        public override void Execute()
        {
            var visualizationWindow = new TemplateWindow(_pluginHost, _templateDatabaseId);
            visualizationWindow.ShowWindow();
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Called when a tool was clicked in the menu.
        /// </summary>
        /// <param name="sender">The ultra tool bars manager.</param>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinToolbars.ToolClickEventArgs"/> instance containing the event data.</param>
        private void OnMenuButtonToolClick(object sender, ToolClickEventArgs e)
        {
            Execute();
        }

        /// <summary>
        /// Represents the visualization window.
        /// </summary>
        private class TemplateWindow
        {
            #region Private Fields

            /// <summary>
            /// The plugin host.
            /// </summary>
            private readonly IPluginHost _pluginHost;

            /// <summary>
            /// The database ID of the template to open.
            /// </summary>
            private readonly long _templateDatabaseId;

            /// <summary>
            /// The wizard engine for this window.
            /// </summary>
            private OpenTemplateWizardEngine _wizardEngine;

            /// <summary>
            /// The wizard host of this window.
            /// </summary>
            private WizardHost _wizardHost;

            /// <summary>
            /// The window manager docking window.
            /// </summary>
            private DockingWindow _dockWindow;

            #endregion

            #region Public Members

            /// <summary>
            /// Initializes a new instance of the <see cref="TemplateWindow"/> class.
            /// </summary>
            /// <param name="pluginHost">The plugin host.</param>
            /// <param name="templateDatabaseId">The database ID of the template to open.</param>
            public TemplateWindow(IPluginHost pluginHost, long templateDatabaseId)
            {
                _pluginHost = pluginHost;
                _templateDatabaseId = templateDatabaseId;
            }

            /// <summary>
            /// Shows this window.
            /// </summary>
            public void ShowWindow()
            {
                _wizardEngine = new OpenTemplateWizardEngine(_pluginHost.Services, _pluginHost.WindowManager, _templateDatabaseId); 
                _wizardEngine.Progress += OnProgress;
                _wizardHost = new WizardHost(_wizardEngine);
                _dockWindow = _pluginHost.WindowManager.AddDockWindow(
                    Resources.Str_Visualization,
                    _wizardHost,
                    DockWindowStyles.AutoHide,
                    Properties.Resources.opengraph);
                _wizardEngine.VisuWizardState.DockingWindow = _dockWindow;
                _wizardEngine.VisuWizardState.TemplateNotSavedYet = false; // No need to save the template in this case. Don't warn if closing wizard.

                _wizardHost.RequestClose += OnCancelButtonPressed;
                _dockWindow.DockWindowEventOccurred += OnBeforeDockWindowEvent;
                _dockWindow.DockPaneClosed += OnDockWindowDockPaneClosed;
            }

            #endregion

            #region Private Members

            /// <summary>
            /// Called when the progress of the opened template has changed.
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="e">The <see cref="Jalvirio.Fdm.Common.Interfaces.Events.ProgressEventArgs"/> instance containing the event data.</param>
            private void OnProgress(object sender, ProgressEventArgs e)
            {
                _pluginHost.WindowManager.SendProgress(e.Progress, e.Sender, e.InformationText);
            }

            /// <summary>
            /// Called when the cancel button was pressed in the visualization window.
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
            private void OnCancelButtonPressed(object sender, System.EventArgs e)
            {
                if (_wizardEngine.IsCloseAllowed(false))
                {
                    _dockWindow.Destroy();
                }
            }

            /// <summary>
            /// Called in order to allow closing the window.
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="args">The <see cref="DockWindowEventArgs"/> instance containing the event data.</param>
            private void OnBeforeDockWindowEvent(object sender, DockWindowEventArgs args)
            {
                if (args.DockWindowEvent == DockWindowEventTypes.BeforeClose)
                {
                    args.AllowEvent = _wizardEngine.IsCloseAllowed(args.IsForced);
                }
            }

            /// <summary>
            /// Called when the dock window has been closed.
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="e">The <see cref="Jalvirio.Fdm.Common.SharedUserInterfaces.DockPaneClosedEventArgs"/> instance containing the event data.</param>
            private void OnDockWindowDockPaneClosed(object sender, DockPaneClosedEventArgs e)
            {
                // Make sure that this object and the window are not touched anymore after the window has been closed.
                WizardHost wizardHost = sender as WizardHost;
                if (wizardHost != null)
                {
                    DockingWindow dockingWindow = (DockingWindow)wizardHost.Tag;
                    wizardHost.RequestClose -= OnCancelButtonPressed;
                    dockingWindow.DockWindowEventOccurred -= OnBeforeDockWindowEvent;
                    dockingWindow.DockPaneClosed -= OnDockWindowDockPaneClosed;
                    dockingWindow.Destroy();

                    // Clean up the references so that we get the memory garbage collected if
                    // anyone still holds a reference to this object.
                    _wizardEngine.Dispose();
                    if (!_wizardHost.IsDisposed)
                    {
                        _wizardHost.Dispose();
                    }
                    _wizardEngine = null;
                    _wizardHost = null;
                }
            }

            #endregion
        }

        #endregion
    }
}
