/*
 * Serves as the validation logic of a login dialog whose credentials are used to run an LDAP
 * synchronisation with the service's stored LDAP settings instead of signing in. Login stores the
 * synchronisation result in Result and returns Allowed on success. On any other result it shows an
 * error box and returns NotAllowedClearPassword. Result keeps the outcome and the directory users
 * for reading once the dialog is done.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.SharedUserInterfaces.UserManagement;
using Jalvirio.Fdm.Common.Resources.UserAdministration;

namespace Jalvirio.Fdm.Plugin.UserAdministration
{
    /// <summary>
    /// Login logic of the LDAP synchronisation: the credentials entered are used to read the users from the directory.
    /// </summary>
    public class LdapSynchronizationLoginValidationLogic : ILoginDialogValidationLogic
    {
        private readonly IAccessControlService _accessControlService;

        public LdapSynchronizationLoginValidationLogic(IAccessControlService accessControlService)
        {
            _accessControlService = accessControlService;
            // Starts as PendingUserCredentials with an empty user list, so Result is never null
            // before the first Login.
            Result = new LdapResult(LdapResultType.PendingUserCredentials, new List<IUser>());
        }

        public LdapResult Result { get; private set; }

        public string Title
        {
            get { return Resources.UserAdministration_SynchronizeUsers; }
        }

        public LoginValidationLogicResult Login(IWin32Window owner, LoginData loginData)
        {
            // Result is overwritten on every attempt, failures included, so it always reflects the
            // last try.
            Result = _accessControlService.Ldap.Synchronize(_accessControlService.Ldap.Settings, loginData);
            if (Result.Result == LdapResultType.Success)
            {
                return LoginValidationLogicResult.Allowed;
            }

            MessageBox.Show(owner, Resources.UserAdministration_SynchronizeSettingsError, Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return LoginValidationLogicResult.NotAllowedClearPassword;
        }

        /// <summary>
        /// Closing the dialog is never blocked, whatever the last result was.
        /// </summary>
        public bool CanClose()
        {
            return true;
        }
    }
}
