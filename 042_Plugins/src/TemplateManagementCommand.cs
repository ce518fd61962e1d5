/*
 * Exposes a task-pane command that opens a template-editing wizard in a docked tool window,
 * enabled only while the template service reports a template as available. The constructor
 * refreshes the template service, then subscribes a stored delegate to its change event so the
 * same instance can be removed on dispose. Only one window object is tracked: executing again
 * brings its dock window to the front while that window exists, and builds a new window object
 * once the previous pane has closed and cleared its dock window.
 */
namespace Jalvirio.Fdm.Plugin.Visualization
{
    using System;

    using Jalvirio.Fdm.Common.Interfaces.Events;
    using Jalvirio.Fdm.Common.Interfaces.TemplateService;
    using Jalvirio.Fdm.Common.Resources.Visualization;
    using Jalvirio.Fdm.Common.SharedUserInterfaces;
    using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;
    using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;
    using Jalvirio.Fdm.Plugin.Visualization.ChangeTemplate;

    using Infragistics.Win.UltraWinExplorerBar;
    
    internal class TemplateManagementCommand : TaskPaneCommand, IDisposable
    {
        private readonly IPluginHost _pluginHost;
        
        private TemplateManagementWindow _templateManagementWindow;

        /// <summary>
        /// Holding the lambda lets Dispose pass the identical delegate to the unsubscribe. A newly
        /// written lambda would be a different instance and would not match.
        /// </summary>
        private readonly EventHandler<TopologyChangedEventArgs> _eventHandler; 

        public TemplateManagementCommand(IPluginHost pluginHost, UltraExplorerBarItem taskPaneItem) : base(taskPaneItem)
        {
            _pluginHost = pluginHost;
            // Refresh runs before the enabled state is first read below.
            _pluginHost.Services.TemplateService.Refresh();
            // keep reference to prevent method invocation target exception
            _eventHandler = (sender, args) => UpdateEnabledState();
            _pluginHost.Services.TemplateService.TopologyChanged += _eventHandler;
            UpdateEnabledState();
        }

        ~TemplateManagementCommand()
        {
            Dispose(false);
        }

        public override void ExecuteIfEnabled()
        {
            // DockWindow is set to null when the pane closes. After that, a fresh window is built
            // instead of reusing the spent object.
            if (_templateManagementWindow != null && _templateManagementWindow.DockWindow != null)
            {
                _templateManagementWindow.DockWindow.BringToFront();
            }
            else
            {
                _templateManagementWindow = new TemplateManagementWindow(_pluginHost);
                _templateManagementWindow.Initialize();
            }
        }

        private void UpdateEnabledState()
        {
            // Enabled state follows the service's template flag each time the change event fires.
            IsEnabled = _pluginHost.Services.TemplateService.IsTemplateAvailable;
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only explicit disposal removes the handler; the finalizer path does nothing.
            if (disposing)
            {
                _pluginHost.Services.TemplateService.TopologyChanged -= _eventHandler;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private class TemplateManagementWindow
        {
            private readonly IPluginHost _pluginHost;
            private ChangeTemplateWizardEngine _templateWizardEngine;
            private WizardHost _wizardHost;
            private DockingWindow _dockWindow;

            public TemplateManagementWindow(IPluginHost pluginHost)
            {
                _pluginHost = pluginHost;
            }

            /// <summary>
            /// Null before Initialize and again after the pane closes; the outer command tests it
            /// to decide between reuse and creating a new window.
            /// </summary>
            public DockingWindow DockWindow
            {
                get { return _dockWindow; }
            }

            public void Initialize()
            {
                // The engine is built first so the host can wrap it. The dock window created
                // around the host is then stored in the engine's wizard state.
                _templateWizardEngine = new ChangeTemplateWizardEngine(_pluginHost.Services);
                _wizardHost = new WizardHost(_templateWizardEngine);
                _dockWindow = _pluginHost.WindowManager.AddDockWindow(Resources.Str_EditTemplateTabHeader, _wizardHost,
                                                                      DockWindowStyles.ToolWindow, Properties.Resources.EditTemplate);
                _templateWizardEngine.WizardState.DockingWindow = _dockWindow;
                _wizardHost.RequestClose += OnCancelButtonPressed;

                _dockWindow.DockWindowEventOccurred += OnBeforeDockWindowEvent;
                _dockWindow.DockPaneClosed += OnDockWindowDockPaneClosed;
            }

            private void OnCancelButtonPressed(object sender, EventArgs e)
            {
                // Unlike a veto-based close, cancel destroys the window immediately with no
                // confirmation from the engine.
                _dockWindow.Destroy();
            }

            private static void OnBeforeDockWindowEvent(object sender, DockWindowEventArgs args)
            {
                if (args.DockWindowEvent == DockWindowEventTypes.BeforeClose)
                {
                    // Every BeforeClose is allowed, forced or not; other dock events are left
                    // unchanged.
                    args.AllowEvent = true;
                }
            }

            private void OnDockWindowDockPaneClosed(object sender, DockPaneClosedEventArgs args)
            {
                // Handlers are detached before the window is destroyed and the engine disposed, so
                // none fire on released objects.
                _wizardHost.RequestClose -= OnCancelButtonPressed;
                _dockWindow.DockWindowEventOccurred -= OnBeforeDockWindowEvent;
                _dockWindow.DockPaneClosed -= OnDockWindowDockPaneClosed;
                _dockWindow.Destroy();
                // Clearing this makes DockWindow null, which lets the command's next execution
                // create a new window.
                _dockWindow = null;
                _templateWizardEngine.Dispose();
                // The guard skips disposing the host if it is already disposed.
                if (!_wizardHost.IsDisposed)
                {
                    _wizardHost.Dispose();
                }
                _templateWizardEngine = null;
                _wizardHost = null;
            }
        }
    }
}
