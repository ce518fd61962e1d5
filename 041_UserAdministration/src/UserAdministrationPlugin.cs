/*
 * Plugin that shows a user-administration button in the host's toolbar and Extras menu only while
 * the current user holds the UserAdministration permission and the license is Demo or RT.
 * Initialize must run first: it stores the host, subscribes to the access control service's
 * UserChanged event and calls the handler once. Each handler run first moves itself onto the
 * window manager's UI thread, then removes the entry and re-adds it if allowed. One resource
 * string serves as both the tool key and its caption.
 */
using System;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.SharedUserInterfaces;

using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.Enums;

using Infragistics.Win.UltraWinToolbars;
using Jalvirio.Fdm.Plugin.UserAdministration.Properties;
using ResourceStrings = Jalvirio.Fdm.Common.Resources.UserAdministration.Resources;

namespace Jalvirio.Fdm.Plugin.UserAdministration
{
  public class UserAdministrationPlugin : IPlugin
  {
    private IPluginHost _host;
    private IAccessControlService _accessControlService;

    /// <summary>
    /// The key used to add, look up and remove the tool, so every one of those calls must use this
    /// same value.
    /// </summary>
    private readonly string _userManagementEntryKey = ResourceStrings.Str_UserAdministration;

    public string Identifier
    {
      get { return "Jalvirio.Fdm.Plugin.UserAdministration"; }
    }

    public string Name
    {
      get { return "User administration plugin"; }
    }

    public string Description
    {
      get { return "User administration"; }
    }

    public string Version
    {
      get { return "2.0"; }
    }

    public string Vendor
    {
      get { return "Example Instruments GmbH"; }
    }

    public void Initialize( IPluginHost host )
    {
      if( host == null ) {
        throw new ArgumentNullException( "host" );
      }

      _host = host;

      _accessControlService = _host.AccessControlService;
      _accessControlService.UserChanged += OnAccessControlServiceUserChanged;

      // Runs the handler once so the entry matches the user already logged in, before any
      // UserChanged event fires.
      OnAccessControlServiceUserChanged( this, EventArgs.Empty );
    }

    private void OnAccessControlServiceUserChanged( object sender, EventArgs e )
    {
      // The event may be raised off the UI thread; the handler re-invokes itself through the
      // invoke object and returns so toolbar changes happen only on that thread.
      if( _host.WindowManager.InvokeObject.InvokeRequired ) {
        _host.WindowManager.InvokeObject.Invoke( ( MethodInvoker )( () => OnAccessControlServiceUserChanged( sender, e ) ), null );

        return;

      }
      // Removing first means a user who lost the permission loses the entry, and a re-add starts
      // from an empty state.
      RemoveTaskpaneEntries();
      bool isAdmin = _accessControlService.IsAllowed( PermissionType.UserAdministration );

      if( isAdmin ) {
        AddMenuEntries();

      }

    }

    private void AddMenuEntries()
    {
      ILicensing licService = _accessControlService.Licensing;

      // Any other license gets no entry, even for an administrator.
      if( licService.CurrentLicense == LicenseType.Demo
          ||
          licService.CurrentLicense == LicenseType.RT ) {
        // Guards against adding a second tool under the same key.
        if( !_host.ToolbarsManager.Tools.Exists( _userManagementEntryKey ) ) {
          ButtonTool toolbarUserAdminButton = new ButtonTool( _userManagementEntryKey );
          toolbarUserAdminButton.SharedProps.Caption = _userManagementEntryKey;
          toolbarUserAdminButton.SharedProps.AppearancesSmall.Appearance.Image = Resources.userAdmin;

          _host.ToolbarsManager.Tools.Add( toolbarUserAdminButton );
          // The same ButtonTool instance is placed in both the tools collection and the Extras
          // menu.
          _host.ExtrasMenu.Tools.Add( toolbarUserAdminButton );
          // The command is built from the host and the button; this method keeps no reference to
          // it.
          ShowUserAdministrationCommand userAdminCommand = new ShowUserAdministrationCommand( _host, toolbarUserAdminButton );
        }
      }
    }

    private void RemoveTaskpaneEntries()
    {
      // Each collection is checked separately, so an entry missing from either is skipped instead
      // of indexed.
      if( _host.ToolbarsManager.Tools.Exists( _userManagementEntryKey ) ) {
        _host.ToolbarsManager.Tools.Remove( _host.ToolbarsManager.Tools[ _userManagementEntryKey ] );
      }
      if (_host.ExtrasMenu.Tools.Exists(_userManagementEntryKey))
      {
        _host.ExtrasMenu.Tools.Remove(_host.ExtrasMenu.Tools[_userManagementEntryKey]);
      }
    }
  }
}
