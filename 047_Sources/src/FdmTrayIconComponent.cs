using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.DatabaseService;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Automatic.TrayIconApplication
{
    /// <summary>
    /// This class implements the wrapper class for the Windows
    /// NotifyIcon control.
    /// </summary>
    public class FdmTrayIconComponent : IDisposable
    {
        private readonly EventLogger logger = EventLogger.Instance;
        private readonly NotifyIconMenu iconMenu = new NotifyIconMenu();
        private readonly NotifyIcon notifyIcon = new NotifyIcon();

        /// <summary>
        /// Initializes a new instance of the <see cref="FdmTrayIconComponent"/> class.
        /// </summary>
        public FdmTrayIconComponent()
        {
            Initialize();
        }

        /// <summary>
        /// Initializes the controls.
        /// </summary>
        private void Initialize()
        {
            notifyIcon.Icon = EH.Fdm.Common.Branding.Properties.Resources.ApplicationIcon16x16; 
            notifyIcon.Text = string.Format("{0} {1}", 
                EH.Fdm.Common.Branding.Properties.Resources.ApplicationName, Application.ProductVersion);
            notifyIcon.MouseDown += MouseDown;
            notifyIcon.Visible = true;
        }

        /// <summary>
        /// Handles the MouseDown event of the notify icon control.
        /// </summary>
        private void MouseDown(object sender, MouseEventArgs e)
        {
            notifyIcon.ContextMenu = null; // HOOK: Otherwise it could not be detected.
            MenuControl.BeforePopup();
            notifyIcon.ContextMenu = MenuControl.IsPopupAllowed ? iconMenu : null;
        }

        /// <summary>
        /// Gets the icon control.
        /// </summary>
        public NotifyIcon IconControl
        {
            get { return notifyIcon; }
        }

        /// <summary>
        /// Gets the menu control.
        /// </summary>
        public NotifyIconMenu MenuControl
        {
            get { return iconMenu; }
        }

        /// <summary>
        /// Adds the menu item action listener.
        /// </summary>
        /// <param name="listener">The listener.</param>
        public void AddMenuItemActionListener(INotifyMenuItemCallback listener)
        {
            iconMenu.AddItemActionListener(listener);
        }

        /// <summary>
        /// Clean up all underlying resources.
        /// </summary>
        public void Dispose()
        {
            if (notifyIcon != null)
            {
                notifyIcon.Icon = null;
            }
        }
    }

    /// <summary>
    ///	This class implements the Windows notification area application
    ///	NotifyIcon context menu controller.
    /// </summary>
    public class NotifyIconMenu : ContextMenu
    {
        private readonly AutomaticAccessControlService accessControl =
            new AutomaticAccessControlService(new DatabaseService(), false);

        private readonly List<INotifyMenuItemCallback> actionListeners = new List<INotifyMenuItemCallback>();

        /// <summary>
        /// This enum defines the type of notifier event.
        /// </summary>
        [Flags]
        public enum NotifyMenuItemKeys
        {
            /// <summary>
            /// Unknown.
            /// </summary>
            None = 0,

            /// <summary>
            /// Start FDM startup application.
            /// </summary>
            StartFdmApplication = 1,

            /// <summary>
            /// Stop FDM startup application.
            /// </summary>
            StopFdmApplication = 2,

            /// <summary>
            /// Start FDM service application.
            /// </summary>
            StartFdmService = 3,

            /// <summary>
            /// Stop FDM Service application.
            /// </summary>
            StopFdmService = 4,

            /// <summary>
            /// Stop the FDM tray icon itself.
            /// </summary>
            StopTrayIconApplication = 5,

            /// <summary>
            /// Start automatic read out process.
            /// </summary>
            StartAutoReadValues = 6,

            /// <summary>
            /// Stop automatic read out process.
            /// </summary>
            StopAutoReadValues = 7,

            /// <summary>
            /// Start of excel export.
            /// </summary>
            StartAutoExcelExport = 8,

            /// <summary>
            /// Stop excel export.
            /// </summary>
            StopAutoExcelExport = 9,

            /// <summary>
            /// Start binary value export.
            /// </summary>
            StartAutoBinaryExport = 10,

            /// <summary>
            /// Stop binary vlue export.
            /// </summary>
            StopAutoBinaryExport = 11,

            /// <summary>
            /// Start automatic print out.
            /// </summary>
            StartAutoPrintTemplate = 12,

            /// <summary>
            /// Stop automatic print out.
            /// </summary>
            StopAutoPrintTemplate = 13,

            /// <summary>
            /// Start automatic stored value deletion.
            /// </summary>
            StartAutoDeleteValues = 14,

            /// <summary>
            /// Stop automatic stored value deletion.
            /// </summary>
            StopAutoDeleteValues = 15,

            /// <summary>
            /// Start of automatic FDM Box time synchronization process.
            /// </summary>
            StartAutoTimeSynchronize = 16,

            /// <summary>
            /// Stop automatic FDM Box time synchronization.
            /// </summary>
            StopAutoTimeSynchronize = 17,

            /// <summary>
            /// Start FDM Event Log viewer (to be defined).
            /// </summary>
            EventLog = 18,

            /// <summary>
            /// A notification before menu is going to be displayed
            /// </summary>
            BeforePopupShown = 19,

            /// <summary>
            /// Get or set FDM service states
            /// </summary>
            ServiceState = 20,

            /// <summary>
            /// Start of automatic PDF export.
            /// </summary>
            StartAutoPdfExport = 21,

            /// <summary>
            /// Stop automatic PDF export.
            /// </summary>
            StopAutoPdfExport = 22,

            /// <summary>
            /// Enable/Disable automatic web export.
            /// </summary>
            StartAutoWebExport = 23,

            /// <summary>
            /// Disable only automatic web export.
            /// </summary>
            StopAutoWebExport = 24,

            /// <summary>
            /// Start automatic format 2 export
            /// </summary>
            StartAutoCertificationExport = 25,

            /// <summary>
            /// Stop automatic format 2 export
            /// </summary>
            StopAutoCertificationExport = 26,

            /// <summary>
            /// Log current user off
            /// </summary>
            LogOff = 27
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotifyIconMenu"/> class.
        /// </summary>
        public NotifyIconMenu()
        {
            Initialize();
        }

        /// <summary>
        /// Initializes the notifier menu.
        /// </summary>
        private void Initialize()
        {
            string hostApplicationShortcutName = EH.Fdm.Common.Branding.Properties.Resources.ApplicationShortName;
            MenuItem hostAppMenu = new MenuItem(hostApplicationShortcutName);

            string txtViewLog = Resources.Text.TxtKeyLogView;
            MenuItem viewEventLog = new MenuItem(txtViewLog, MenuItemClicked) { Tag = NotifyMenuItemKeys.EventLog };

            string txtKeyClose = Resources.Text.TxtKeyClose;
            MenuItem txtStopFdmApplication = new MenuItem(txtKeyClose, MenuItemClicked) { Tag = NotifyMenuItemKeys.StopFdmApplication, Visible = false };
            hostAppMenu.MenuItems.Add(txtStopFdmApplication);

            string txtKeyOpen = Resources.Text.TxtKeyOpen;
            MenuItem txtStartFdmApplication = new MenuItem(txtKeyOpen, MenuItemClicked) { Tag = NotifyMenuItemKeys.StartFdmApplication };
            hostAppMenu.MenuItems.Add(txtStartFdmApplication);

            string txtKeyAutomaticService = Resources.Text.TxtKeyAutomaticService;
            MenuItem hostServiceMenu = new MenuItem(txtKeyAutomaticService) { Tag = NotifyMenuItemKeys.ServiceState, Enabled = true };

            string txtKeyFdm_Deactivate = Resources.Text.TxtKeyInActivate;
            MenuItem txtStopFdmService = new MenuItem(txtKeyFdm_Deactivate, MenuItemClicked) { Tag = NotifyMenuItemKeys.StopFdmService };
            hostServiceMenu.MenuItems.Add(txtStopFdmService);

            string txtKeyFdm_Activate = Resources.Text.TxtKeyActivate;
            MenuItem txtStartFdmService = new MenuItem(txtKeyFdm_Activate, MenuItemClicked) { Tag = NotifyMenuItemKeys.StartFdmService, Visible = false };
            hostServiceMenu.MenuItems.Add(txtStartFdmService);

            hostServiceMenu.MenuItems.Add(new MenuItem("-"));

            string txtReadOut = Resources.Text.TxtKeyReadOut;
            MenuItem txtAutoReadValues = new MenuItem(txtReadOut, MenuItemSelected) { Tag = NotifyMenuItemKeys.StartAutoReadValues, Checked = true, Visible = IsLicensed(NotifyMenuItemKeys.StartAutoReadValues) };
            hostServiceMenu.MenuItems.Add(txtAutoReadValues);

            string txtKeyExcelExport = Resources.Text.TxtKeyExcelExport;
            MenuItem txtAutoExcelExport = new MenuItem(txtKeyExcelExport, MenuItemSelected) { Tag = NotifyMenuItemKeys.StartAutoExcelExport, Checked = true, Visible = IsLicensed(NotifyMenuItemKeys.StartAutoExcelExport) };
            hostServiceMenu.MenuItems.Add(txtAutoExcelExport);

            string txtKeyPdfExport = Resources.Text.TxtKeyPdfExport;
            MenuItem txtAutoPdfExport = new MenuItem(txtKeyPdfExport, MenuItemSelected) { Tag = NotifyMenuItemKeys.StartAutoPdfExport, Checked = true, Visible = IsLicensed(NotifyMenuItemKeys.StartAutoPdfExport) };
            hostServiceMenu.MenuItems.Add(txtAutoPdfExport);

            string txtKeyBinaryExport = Resources.Text.TxtKeyBinaryExport;
            MenuItem txtAutoBinaryExport = new MenuItem(txtKeyBinaryExport, MenuItemSelected) { Tag = NotifyMenuItemKeys.StartAutoBinaryExport, Checked = true, Visible = IsLicensed(NotifyMenuItemKeys.StartAutoBinaryExport) };
            hostServiceMenu.MenuItems.Add(txtAutoBinaryExport);

            string txtKeyDeleteValues = Resources.Text.TxtKeyDeleteValues;
            MenuItem txtAutoDeleteValues = new MenuItem(txtKeyDeleteValues, MenuItemSelected) { Tag = NotifyMenuItemKeys.StartAutoDeleteValues, Checked = true, Visible = IsLicensed(NotifyMenuItemKeys.StartAutoDeleteValues) };
            hostServiceMenu.MenuItems.Add(txtAutoDeleteValues);

            string txtKeyPrintOut = Resources.Text.TxtKeyPrintOut;
            MenuItem txtAutoPrintTemplate = new MenuItem(txtKeyPrintOut, MenuItemSelected) { Tag = NotifyMenuItemKeys.StartAutoPrintTemplate, Checked = true, Visible = IsLicensed(NotifyMenuItemKeys.StartAutoPrintTemplate) };
            hostServiceMenu.MenuItems.Add(txtAutoPrintTemplate);

            string txtKeyTimeSynchronize = Resources.Text.TxtKeyTimeSynchronize;
            MenuItem txtAutoTimeSynchronize = new MenuItem(txtKeyTimeSynchronize, MenuItemSelected) { Tag = NotifyMenuItemKeys.StartAutoTimeSynchronize, Checked = true, Visible = IsLicensed(NotifyMenuItemKeys.StartAutoTimeSynchronize) };
            hostServiceMenu.MenuItems.Add(txtAutoTimeSynchronize);

            string txtKeyWebExport = Resources.Text.TxtKeyWebExport;
            MenuItem txtAutoWebExport = new MenuItem(txtKeyWebExport, MenuItemSelected) { Tag = NotifyMenuItemKeys.StartAutoWebExport, Checked = true, Visible = IsLicensed(NotifyMenuItemKeys.StartAutoWebExport) };
            hostServiceMenu.MenuItems.Add(txtAutoWebExport);

            string txtKeyCertificationExport = Resources.Text.TxtKeyCertificationExport;
            MenuItem txtAutoCertificationExport = new MenuItem(txtKeyCertificationExport, MenuItemSelected) { Tag = NotifyMenuItemKeys.StartAutoCertificationExport, Checked = true, Visible = IsLicensed(NotifyMenuItemKeys.StartAutoCertificationExport) };
            hostServiceMenu.MenuItems.Add(txtAutoCertificationExport);

            string txtKeyExit = Resources.Text.TxtKeyExit;
            MenuItem txtStopTrayIconApplication = new MenuItem(txtKeyExit, MenuItemClicked) { Tag = NotifyMenuItemKeys.StopTrayIconApplication };

            string txtKeyLogOff = Resources.Text.TxtKeyLogOff;
            MenuItem txtLogOff = new MenuItem(txtKeyLogOff, MenuItemClicked) { Tag =NotifyMenuItemKeys.LogOff, Visible = true, Enabled = false };

            MenuItems.Add(hostAppMenu);
            MenuItems.Add(hostServiceMenu);
            MenuItems.Add(new MenuItem("-"));
            MenuItems.Add(viewEventLog);
            MenuItems.Add(new MenuItem("-"));
            MenuItems.Add(txtLogOff);
            MenuItems.Add(new MenuItem("-"));
            MenuItems.Add(txtStopTrayIconApplication);
        }

        /// <summary>
        /// Determines whether the specified key is licensed
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>
        /// 	<c>true</c> if the specified key is licensed; otherwise, <c>false</c>.
        /// </returns>
        private bool IsLicensed(NotifyMenuItemKeys key)
        {
            if (accessControl == null || accessControl.Licensing == null)
            {
                return true;
            }

            switch (accessControl.Licensing.CurrentLicense)
            {
                case Jalvirio.Fdm.Common.Interfaces.AccessControlService.LicenseType.EvaluationLight:
                    return false;
                case Jalvirio.Fdm.Common.Interfaces.AccessControlService.LicenseType.SmartLight:
                case Jalvirio.Fdm.Common.Interfaces.AccessControlService.LicenseType.SmartComfort:
                    switch (key)
                    {
                        case NotifyMenuItemKeys.StartAutoPdfExport:
                        case NotifyMenuItemKeys.StopAutoPdfExport:
                        case NotifyMenuItemKeys.StartAutoExcelExport:
                        case NotifyMenuItemKeys.StopAutoExcelExport:
                        case NotifyMenuItemKeys.StartAutoPrintTemplate:
                        case NotifyMenuItemKeys.StopAutoPrintTemplate:
                        case NotifyMenuItemKeys.StartAutoWebExport:
                        case NotifyMenuItemKeys.StopAutoWebExport:
                        case NotifyMenuItemKeys.StartAutoCertificationExport:
                        case NotifyMenuItemKeys.StopAutoCertificationExport:
                            return false;
                    }
                    break;
                case Jalvirio.Fdm.Common.Interfaces.AccessControlService.LicenseType.SmartProfessional:
                    break;
            }

            return true;
        }

        /// <summary>
        /// Adds the item action listener.
        /// </summary>
        public void AddItemActionListener(INotifyMenuItemCallback listener)
        {
            if (listener == null || actionListeners.Contains(listener))
            {
                return;
            }
            actionListeners.Add(listener);
        }

        /// <summary>
        /// Sets the item checked state.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="checkState">if set to <c>true</c> [check state].</param>
        public bool SetItemChecked(NotifyMenuItemKeys key, bool checkState)
        {
            MenuItem mi = MenuItems.GetByTag(key.ToString());
            if (mi == null)
            {
                return false;
            }
            mi.Checked = checkState;
            return true;
        }

        /// <summary>
        /// Sets the item visibility.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="visible">if set to <c>true</c> [visible].</param>
        public bool SetItemVisible(NotifyMenuItemKeys key, bool visible)
        {
            MenuItem mi = MenuItems.GetByTag(key.ToString());
            if (mi == null)
            {
                return false;
            }
            mi.Visible = visible;
            return true;
        }

        /// <summary>
        /// Sets the item enable.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="enable">if set to <c>true</c> [enable].</param>
        public bool SetItemEnable(NotifyMenuItemKeys key, bool enable)
        {
            MenuItem mi = MenuItems.GetByTag(key.ToString());
            if (mi == null)
            {
                return false;
            }
            mi.Enabled = enable;
            return true;
        }

        /// <summary>
        /// Shows whether a popup context menu has been opened.
        /// It works only because this menu is not normal. Otherwise an API hook is strictly required.
        /// </summary>
        public bool IsPopupAllowed { get; set; }

        /// <summary>
        /// Befores the popup.
        /// </summary>
        public void BeforePopup()
        {
            if (actionListeners == null)
            {
                return;
            }

            IsPopupAllowed = true;
            actionListeners.ForEach(callback => callback.OnMenuActionReceived(this, new MenuItemEventArgs(NotifyMenuItemKeys.BeforePopupShown)));
        }

        /// <summary>
        /// Menu Item selected callback method.
        /// </summary>
        private void MenuItemSelected(object sender, EventArgs e)
        {
            if (sender as MenuItem == null)
            {
                return;
            }
            ((MenuItem)sender).Checked = !((MenuItem)sender).Checked;
            actionListeners.ForEach(callback => callback.OnMenuActionReceived(this, new MenuItemEventArgs((NotifyMenuItemKeys)((MenuItem)sender).Tag, MenuItemEventArgs.MenuItemAction.Checked, ((MenuItem)sender).Checked)));
        }

        /// <summary>
        /// Menu Item selected callback method.
        /// </summary>
        private void MenuItemClicked(object sender, EventArgs e)
        {
            if (sender as MenuItem == null)
            {
                return;
            }

            bool clicked = !((MenuItem)sender).Checked;
            actionListeners.ForEach(callback => callback.OnMenuActionReceived(this, new MenuItemEventArgs((NotifyMenuItemKeys)((MenuItem)sender).Tag, MenuItemEventArgs.MenuItemAction.Selected, clicked)));
        }

        /// <summary>
        /// When overridden in a derived class, releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Menu"></see> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (accessControl != null)
            {
                accessControl.Dispose();
            }
        }
    }
}
