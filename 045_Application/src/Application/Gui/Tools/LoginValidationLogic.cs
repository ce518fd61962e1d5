using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.SharedUserInterfaces.UserManagement;
using EH.Fdm.Common.Branding.Properties;

namespace Jalvirio.Fdm.Application.Gui.Tools
{
  /// <summary>
  /// The login of the application's user: the login dialog can only be closed once a user is logged in,
  /// else closing it closes the main window.
  /// </summary>
  internal class LoginValidationLogic : ILoginDialogValidationLogic
  {
    private readonly IAccessControlService m_accessControlService;

    public LoginValidationLogic(IAccessControlService accessControlService)
    {
      m_accessControlService = accessControlService;
    }

    public string Title
    {
      get { return Resources.ApplicationName; }
    }

    public LoginValidationLogicResult Login(IWin32Window owner, LoginData loginData)
    {
      var loginState = m_accessControlService.LogIn(loginData.UserId, loginData.Password);
      switch (loginState)
      {
        case LoginStateType.Valid:
        case LoginStateType.ValidDefaultAdministrator:
        case LoginStateType.ValidPasswordExpired:
        case LoginStateType.ValidPasswordMustBeChanged:
        case LoginStateType.Allowed:
        case LoginStateType.AllowedWithMasterPassword:
        case LoginStateType.AllowedNewPasswordRequired:
          return LoginValidationLogicResult.Allowed;
      }
      MessageBox.Show(owner, m_accessControlService.GetLoginFailureString(loginState), Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
      return LoginValidationLogicResult.NotAllowedClearPassword;
    }

    public bool CanClose()
    {
      return m_accessControlService.UserRole != UserRoleType.NoRole;
    }
  }
}
