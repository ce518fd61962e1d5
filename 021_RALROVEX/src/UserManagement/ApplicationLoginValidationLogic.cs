/*
 * Checks a user's login against the access control service and turns the resulting login state
 * into a dialog result. Login asks the service to log in and stores the returned state in
 * LoginState. It then writes one audit trail event, either success or failure, and shows a message
 * box when the password must change or the login fails. CanClose lets the dialog close when
 * cancelling is allowed or the service reports a role other than NoRole, so without cancel it
 * depends on an earlier successful Login.
 */
using System;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.UserManagement
{
    using Jalvirio.Fdm.Common.Resources.UserAdministration;

    /// <summary>
    /// The login of a user to an FDM program: logs the user in through the access control service,
    /// writes the login to the audit trail and refuses the login as the service says.
    /// </summary>
    public class ApplicationLoginValidationLogic : ILoginDialogValidationLogic
    {
        private readonly IAccessControlService _accessControlService;
        private readonly IAuditTrailService _auditTrailService;
        private readonly bool _isCancelAllowed;

        /// <param name="isCancelAllowed">true if the login dialog may be closed without a logged-in user.</param>
        public ApplicationLoginValidationLogic(IAccessControlService accessControlService, IAuditTrailService auditTrailService, bool isCancelAllowed)
        {
            // Both services are used on every successful call to Login, so a missing one is
            // rejected here instead of failing later during a login.
            if (accessControlService == null)
            {
                throw new ArgumentNullException("accessControlService");
            }

            if (auditTrailService == null)
            {
                throw new ArgumentNullException("auditTrailService");
            }

            _accessControlService = accessControlService;
            _auditTrailService = auditTrailService;
            _isCancelAllowed = isCancelAllowed;
        }

        /// <summary>
        /// Holds the state from the last Login call that reached the service; an early return for
        /// null login data leaves the previous value in place.
        /// </summary>
        public LoginStateType LoginState { get; private set; }

        public string Title { get { return EH.Fdm.Common.Branding.Properties.Resources.ApplicationName; } }

        public LoginValidationLogicResult Login(IWin32Window owner, LoginData loginData)
        {
            // Null login data returns without calling the service, so no audit event is written
            // and no message is shown.
            if (loginData == null)
            {
                return LoginValidationLogicResult.NotAllowed;
            }

            LoginState = _accessControlService.LogIn(loginData.UserId, loginData.Password);
            // Any state not listed in the cases below leaves the switch and goes to the failure
            // path after it.
            switch (LoginState)
            {
                case LoginStateType.Valid:
                case LoginStateType.ValidDefaultAdministrator:
                case LoginStateType.Allowed:
                    _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.LoginSucceed);
                    return LoginValidationLogicResult.Allowed;
                case LoginStateType.AllowedWithMasterPassword:
                    _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.LoginSucceedWithMasterPassword);
                    return LoginValidationLogicResult.Allowed;
                // These states still let the user in: the audit event and the warning only ask for
                // a new password and do not block the login.
                case LoginStateType.ValidPasswordExpired:
                case LoginStateType.ValidPasswordMustBeChanged:
                case LoginStateType.AllowedNewPasswordRequired:
                    _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.LoginSucceedNewPassword);
                    MessageBox.Show(owner, Resources.Str_ChangePasswordAlert, Resources.Str_ChangePasswordCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return LoginValidationLogicResult.Allowed;
            }

            // The failure event records the trimmed user id, or "-" when none was typed; for
            // example, " admin " is logged as "admin".
            string userId = string.IsNullOrEmpty(loginData.UserId) ? "-" : loginData.UserId.Trim();
            _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.LoginFailed, userId);
            // The error text comes from the service for the exact state returned, so each kind of
            // refusal gets its own message.
            MessageBox.Show(owner, _accessControlService.GetLoginFailureString(LoginState), Resources.Str_LoginFailed, MessageBoxButtons.OK, MessageBoxIcon.Error);
            // The dialog is told to refuse the login and to clear the password field.
            return LoginValidationLogicResult.NotAllowedClearPassword;
        }

        public bool CanClose()
        {
            // Closing is allowed when cancelling was permitted in the constructor or when the
            // service reports a role other than NoRole.
            return _isCancelAllowed || _accessControlService.UserRole != UserRoleType.NoRole;
        }
    }
}
