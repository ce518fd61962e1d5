/*
 * Lets the login dialog run an LDAP settings test. The entered credentials are passed with the
 * settings to the access control service, and its outcome is kept in Result, while the login
 * itself is always reported as allowed.
 */
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.SharedUserInterfaces.UserManagement;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings
{
    public class LdapTestValidationLogic : ILoginDialogValidationLogic
    {
        private readonly ILdapSettings _settings;
        private readonly IAccessControlService _accessControlService;
        public LdapResult Result { get; private set; }

        public LdapTestValidationLogic(ILdapSettings settings, IAccessControlService accessControlService)
        {
            _settings = settings;
            _accessControlService = accessControlService;
        }

        public string Title => Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.LdapTestValidationLogic_Title;

        public LoginValidationLogicResult Login(IWin32Window owner, LoginData loginData)
        {
            // Result is overwritten on each attempt, so it holds only the latest test.
            Result = _accessControlService.Ldap.TestSettings(_settings, loginData);
            return LoginValidationLogicResult.Allowed;
        }

        public bool CanClose()
        {
            return true;
        }
    }
}
