/*
 * Checks a user's credentials with the access control service and turns the returned login state
 * into a dialog result. Seven states count as allowed; any other state shows the service's failure
 * text in an error box owned by the dialog and asks for the password to be cleared. Result keeps
 * the outcome of the last Login call.
 */
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.SharedUserInterfaces.UserManagement;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings
{
    /// <summary>
    /// Login logic used to check that a user can log in once LDAP user management is switched on.
    /// </summary>
    public class LdapLoginValidationLogic : ILoginDialogValidationLogic
    {
        private readonly IAccessControlService _accessControlService;

        public LoginValidationLogicResult Result { get; private set; }

        public LdapLoginValidationLogic(IAccessControlService accessControlService)
        {
            _accessControlService = accessControlService;
            // Until Login runs, Result reports NotAllowed, so a caller that reads it before any
            // attempt sees a refusal.
            Result = LoginValidationLogicResult.NotAllowed;
        }

        public string Title => Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.LdapLoginValidationLogic_Title;

        public LoginValidationLogicResult Login(IWin32Window owner, LoginData loginData)
        {
            var loginState = _accessControlService.LogIn(loginData.UserId, loginData.Password);
            // Expired and must-change password states count as allowed too; this method does not
            // act on them, it only reports Allowed.
            if (loginState == LoginStateType.Valid || loginState == LoginStateType.ValidDefaultAdministrator
                || loginState == LoginStateType.ValidPasswordExpired || loginState == LoginStateType.ValidPasswordMustBeChanged
                || loginState == LoginStateType.Allowed || loginState == LoginStateType.AllowedWithMasterPassword
                || loginState == LoginStateType.AllowedNewPasswordRequired)
            {
                Result = LoginValidationLogicResult.Allowed;
            }
            else
            {
                MessageBox.Show(owner, _accessControlService.GetLoginFailureString(loginState), Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // A failure returns NotAllowedClearPassword rather than NotAllowed, and every call
                // overwrites Result, so an allowed login after a failure replaces it.
                Result = LoginValidationLogicResult.NotAllowedClearPassword;
            }

            return Result;
        }

        public bool CanClose()
        {
            // This logic never blocks closing, whatever Result holds.
            return true;
        }
    }
}
