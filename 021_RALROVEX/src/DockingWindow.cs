/*
 * Wraps a control in an Infragistics dock pane and pairs it with a generated button in the main
 * View menu that brings the pane to the front. Create sets up the pane, menu button and tags, and
 * the constructor subscribes to the dock manager and button; Destroy reverses all of this and
 * disposes the control. Close requests from the pane's Close button, or from IsCloseAllowed, are
 * put to DockWindowEventOccurred subscribers as cancelable BeforeClose events, and completed
 * closes are reported through DockPaneClosed. WindowInformation is attached to the pane's Tag so
 * code holding only the pane can find its DockingWindow.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinToolbars;
using Jalvirio.Fdm.Common.Interfaces.Events;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces
{
    public class DockingWindow
    {
        /// <summary>
        /// Menu entry owned by this window; it is removed from both the View menu and the toolbar
        /// manager in Destroy.
        /// </summary>
        private readonly ButtonTool _viewMenuButton;

        private readonly DockableControlPane _pane;
        private readonly UltraDockManager _dockManager;
        private readonly UltraToolbarsManager _toolbarComponent;
        /// <summary>
        /// Raised with the pane's control as sender, both after a user close and from Destroy.
        /// </summary>
        public event EventHandler<DockPaneClosedEventArgs> DockPaneClosed;
        public event EventHandler<DockWindowEventArgs> DockWindowEventOccurred;

        /// <summary>
        /// Private so instances come only from Create, which has already docked the pane and added
        /// the button.
        /// </summary>
        private DockingWindow(DockableControlPane pane, UltraDockManager dockManager,
                              UltraToolbarsManager toolbarComponent, ButtonTool viewMenuButton)
        {
            _pane = pane;
            _dockManager = dockManager;
            _toolbarComponent = toolbarComponent;
            _viewMenuButton = viewMenuButton;
            // The dock manager raises these for every pane it hosts, so the handlers filter on
            // _pane by reference.
            dockManager.AfterPaneButtonClick += OnAfterPaneButtonClick;
            dockManager.BeforePaneButtonClick += OnBeforePaneButtonClick;
            _viewMenuButton.ToolClick += ViewMenuButtonOnToolClick;
        }

        /// <summary>
        /// Docks the control, configures the pane, adds a View menu entry with the given title, and
        /// returns the window; the View menu must exist under the "MainMenu" toolbar or the cast
        /// and lookups fail.
        /// </summary>
        internal static DockingWindow Create(UltraDockManager dockManager,
                                                              UltraToolbarsManager toolbarComponent,
                                                              Control control,
                                                              string title,
                                                              DockWindowStyles initialStyle,
                                                              Image tabImage)
        {
            DockedLocation dockedLocation;
            // Flags are tested in fixed order, so a style with both DockedLeft and DockedTop docks
            // on the left; with no docking flag the pane floats.
            if ((initialStyle & DockWindowStyles.DockedBottom) == DockWindowStyles.DockedBottom)
            {
                dockedLocation = DockedLocation.DockedBottom;
            }
            else if ((initialStyle & DockWindowStyles.DockedLeft) == DockWindowStyles.DockedLeft)
            {
                dockedLocation = DockedLocation.DockedLeft;
            }
            else if ((initialStyle & DockWindowStyles.DockedRight) == DockWindowStyles.DockedRight)
            {
                dockedLocation = DockedLocation.DockedRight;
            }
            else if ((initialStyle & DockWindowStyles.DockedTop) == DockWindowStyles.DockedTop)
            {
                dockedLocation = DockedLocation.DockedTop;
            }
            else
            {
                dockedLocation = DockedLocation.Floating;
            }
            var paneArea = dockManager.DockControls(new[] { control }, dockedLocation,
                                                    ChildPaneStyle.TabGroup);
           ((DockablePaneBase)paneArea).Size = control.Size;
            var workingArea = Screen.FromControl(dockManager.HostControl).WorkingArea;
            // Centers the floating position on the host's screen: a working area starting at 0
            // with width 1920 and a 400 wide pane gives x = 0 + 960 - 200 = 760.
            paneArea.FloatingLocation = new Point(workingArea.Left + workingArea.Width / 2 - ((DockablePaneBase)paneArea).Size.Width / 2,
                    workingArea.Top + workingArea.Height / 2 - ((DockablePaneBase)paneArea).Size.Height / 2);
            var pane = (DockableControlPane)paneArea.Panes[0];
           ((DockablePaneBase)pane).Settings.AllowDockLeft = DefaultableBoolean.True;
           ((DockablePaneBase)pane).Settings.AllowDockRight = DefaultableBoolean.True;
           ((DockablePaneBase)pane).Settings.AllowDockBottom = DefaultableBoolean.True;
           ((DockablePaneBase)pane).Settings.AllowDockTop = DefaultableBoolean.True;
           ((DockablePaneBase)pane).Settings.AllowDragging = DefaultableBoolean.True;
           ((DockablePaneBase)pane).Settings.AllowFloating = DefaultableBoolean.True;
           ((DockablePaneBase)pane).Settings.AllowPin = DefaultableBoolean.False;
           ((DockablePaneBase)pane).Settings.ShowCaption = DefaultableBoolean.True;
           ((DockablePaneBase)pane).Settings.CanDisplayAsMdiChild = DefaultableBoolean.True;
           ((DockablePaneBase)pane).Settings.ActiveCaptionAppearance.BackColor = Color.White;
           ((DockablePaneBase)pane).Settings.ActiveTabAppearance.BackColor = Color.White;
           ((DockablePaneBase)pane).Settings.TabAppearance.Image = tabImage;
            var viewMenu = (PopupMenuTool)toolbarComponent.Toolbars["MainMenu"].Tools["View"];
            // A new GUID key keeps each window's tool key distinct even when titles repeat.
            var tool = new ButtonTool(Guid.NewGuid().ToString("D"))
                           {
                               SharedProps = { Caption = title }
                           };
            // The tool is registered with the toolbar manager before being placed in the menu
            // instance.
            toolbarComponent.Tools.Add(tool);
            var toolIndex = viewMenu.Tools.Add(tool);
            var window = new DockingWindow(pane, dockManager, toolbarComponent, tool);
            window.ApplyTitle(title);
            control.Tag = window;
            // A count of 2 means the menu had one item before this one, so the first added window
            // starts a new group below it; later windows join that group.
            if (viewMenu.Tools.Count == 2)
            {
                viewMenu.Tools[toolIndex].InstanceProps.IsFirstInGroup = true;
            }
            // Lets code that has the pane, such as layout handling, reach this window and record a
            // floating position.
            pane.Tag = new WindowInformation(window);
            // Without the Dockable flag the pane opens as an MDI child instead of as a docked or
            // floating pane.
            if ((initialStyle & DockWindowStyles.Dockable) == 0)
            {
                pane.IsMdiChild = true;
            }
            return window;
        }

        /// <summary>
        /// Removes the menu entry, closes the pane, notifies subscribers, detaches handlers and
        /// disposes the control and pane; the window cannot be used afterwards.
        /// </summary>
        public void Destroy()
        {
            var viewMenu = (PopupMenuTool)_toolbarComponent.Toolbars["MainMenu"].Tools["View"];
            viewMenu.Tools.Remove(_viewMenuButton);
            _toolbarComponent.Tools.Remove(_viewMenuButton);
            _pane.IsMdiChild = false;
            _pane.Close();
            // Subscribers are notified while the control still exists, before it is disposed
            // below.
            if (DockPaneClosed != null)
            {
                DockPaneClosed(_pane.Control, new DockPaneClosedEventArgs(this));
            }
            // Unsubscribing stops this disposed window from reacting to later dock manager and
            // button events.
            _viewMenuButton.ToolClick -= ViewMenuButtonOnToolClick;
            _dockManager.AfterPaneButtonClick -= OnAfterPaneButtonClick;
            _dockManager.BeforePaneButtonClick -= OnBeforePaneButtonClick;
            if (_pane.Control != null)
            {
                _pane.Control.Dispose();
                _pane.Control = null;
            }
            _pane.Dispose();
        }

        public void BringToFront()
        {
            _pane.Activate();
        }

        public void ApplyTitle(string title)
        {
           ((ToolBase)_viewMenuButton).SharedProps.Caption = title;
           ((DockablePaneBase)_pane).Text = title;
        }

        public void ApplyIcon(Image image)
        {
           ((DockablePaneBase)_pane).Settings.TabAppearance.Image = image;
        }

        public void ShowRefreshing(bool isRefreshing)
        {
            if (isRefreshing)
            {
               ((DockablePaneBase)_pane).Settings.Appearance.Cursor = Cursors.WaitCursor;
            }
            else
            {
               ((DockablePaneBase)_pane).Settings.Appearance.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Asks subscribers whether the window may close; with no subscribers closing is allowed,
        /// and isForced is only passed through to them.
        /// </summary>
        internal bool IsCloseAllowed(bool isForced)
        {
            if (DockWindowEventOccurred == null)
            {
                return true;
            }
            var eventArgs = new DockWindowEventArgs(DockWindowEventTypes.BeforeClose, isForced);
            DockWindowEventOccurred(this, eventArgs);
            return eventArgs.AllowEvent;
        }

        private void ViewMenuButtonOnToolClick(object sender, ToolClickEventArgs e)
        {
            BringToFront();
        }

        /// <summary>
        /// Cancelling here keeps the pane open when any subscriber clears AllowEvent on the
        /// BeforeClose event.
        /// </summary>
        private void OnBeforePaneButtonClick(object sender, CancelablePaneButtonEventArgs e)
        {
            if (ReferenceEquals(e.Pane, _pane))
            {
                if (DockWindowEventOccurred != null && e.Button == PaneButton.Close)
                {
                    var eventArgs = new DockWindowEventArgs(DockWindowEventTypes.BeforeClose, false);
                    DockWindowEventOccurred(this, eventArgs);
                    if (!eventArgs.AllowEvent)
                    {
                        e.Cancel = true;                        
                    }
                }
            }
        }

        /// <summary>
        /// Only reports the close; the menu button and handlers stay in place until Destroy is
        /// called.
        /// </summary>
        private void OnAfterPaneButtonClick(object sender, PaneButtonEventArgs args)
        {
            if (ReferenceEquals(args.Pane, _pane))
            {
                if (DockPaneClosed != null)
                {
                    if (args.Button == PaneButton.Close)
                    {
                        var eventArgs = new DockPaneClosedEventArgs(this);
                        DockPaneClosed(_pane.Control, eventArgs);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Per-pane data kept in the pane's Tag, linking the pane back to its DockingWindow.
    /// </summary>
    public class WindowInformation
    {
        public WindowInformation(DockingWindow dockingWindow)
        {
            DockingWindow = dockingWindow;
        }

        /// <summary>
        /// Null until a floating position is recorded.
        /// </summary>
        public Rectangle? FloatingPosition
        {
            get;
            set;
        }

        public DockingWindow DockingWindow { get; private set;}
    }

    public class DockPaneClosedEventArgs : EventArgs
    {
        public DockPaneClosedEventArgs(DockingWindow window)
        {
            Window = window;
        }

        public DockingWindow Window { get; private set;}
    }
}
