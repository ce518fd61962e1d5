/*
 * Checks a login that must be made by an administrator account. Credentials go to the access
 * control service, and the outcome is kept in LoginState. If the password must be changed, the
 * user picks an administrator and the same password is retried for that account. Valid,
 * default-administrator and expired-password states are accepted only when the reported role is
 * Administrator, and each records an audit event. Every other state shows the service's failure
 * text, records LoginFailed and returns NotAllowedClearPassword.
 */
using System;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.UserManagement
{
    using Jalvirio.Fdm.Common.Resources.UserAdministration;

    public class ConfirmByAdministratorLoginValidationLogic : ILoginDialogValidationLogic
    {
        private readonly IAccessControlService _accessControlService;
        private readonly IAuditTrailService _auditTrailService;

        /// <summary>
        /// Both services are required; a null either way fails at construction rather than later
        /// during Login.
        /// </summary>
        public ConfirmByAdministratorLoginValidationLogic(IAccessControlService accessControlService, IAuditTrailService auditTrailService)
        {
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
        }

        /// <summary>
        /// Holds the state of the most recent attempt for the caller to read; a null loginData
        /// leaves it unchanged.
        /// </summary>
        public LoginStateType LoginState { get; private set; }

        public string Title { get { return Resources.Str_LoginAsAdministrator; } }

        public LoginValidationLogicResult Login(IWin32Window owner, LoginData loginData)
        {
            // Returns with no message and no audit entry.
            if (loginData == null)
            {
                return LoginValidationLogicResult.NotAllowed;
            }

            LoginState = _accessControlService.LogIn(loginData.UserId, loginData.Password);

            LoginValidationLogicResult result;
            if (LoginState == LoginStateType.ValidPasswordMustBeChanged)
            {
                // The retry reuses the entered password with the chosen administrator's UserId.
                using (SelectAdministratorDialog selectAdministratorDialog = new SelectAdministratorDialog(_accessControlService))
                {
                    DialogResult selectUserResult = selectAdministratorDialog.ShowDialog(owner);
                    if (selectUserResult == DialogResult.OK)
                    {
                        LoginState = _accessControlService.LogIn(
                                selectAdministratorDialog.SelectedAdministrator.UserId,
                                loginData.Password);
                    }
                    else
                    {
                        // Cancelling the selection is mapped to a failure state, so the failure
                        // branch below shows its message and records LoginFailed.
                        LoginState = LoginStateType.AccountLockoutByOtherUser;
                    }
                }
            }

            if (LoginState == LoginStateType.ValidDefaultAdministrator || LoginState == LoginStateType.Valid)
            {
                // Uses the role the service reports after the login. A non-administrator gets an
                // error box and NotAllowed, with no audit event written.
                if (_accessControlService.UserRole != UserRoleType.Administrator)
                {
                    MessageBox.Show(
                            owner,
                            Resources.Str_AdministratorRequiredMbox,
                            Resources.Str_AdministratorRequiredMboxTitle,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                    return LoginValidationLogicResult.NotAllowed;
                }

                // The two states are exclusive, so exactly one audit event is written for an
                // accepted login.
                if (LoginState == LoginStateType.ValidDefaultAdministrator)
                {
                    _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.ChangeDefaultAdministratorRight);
                }

                if (LoginState == LoginStateType.Valid)
                {
                    _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.LoginSucceed);
                }

                result = LoginValidationLogicResult.Allowed;
            }
            else if (LoginState == LoginStateType.ValidPasswordExpired)
            {
                if (_accessControlService.UserRole != UserRoleType.Administrator)
                {
                    MessageBox.Show(
                                owner,
                                Resources.Str_AdministratorRequiredMbox,
                                Resources.Str_AdministratorRequiredMboxTitle,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                    return LoginValidationLogicResult.NotAllowed;
                }

                // An expired password still allows the login; the warning to change it is shown
                // only after the audit entry is written.
                _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.LoginSucceedNewPassword);

                result = LoginValidationLogicResult.Allowed;
                MessageBox.Show(owner, Resources.Str_ChangePasswordAlert, Resources.Str_ChangePasswordCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                // The service turns the failure state into the message text.
                string message = _accessControlService.GetLoginFailureString(LoginState);

                MessageBox.Show(owner, message, Resources.Str_LoginFailed, MessageBoxButtons.OK, MessageBoxIcon.Error);

                // An empty or null UserId is recorded as "-".
                string foundUserId = string.IsNullOrEmpty(loginData.UserId) ? "-" : loginData.UserId;

                // These two states record the UserId as entered, untrimmed and possibly empty.
                // Every other failure records the trimmed value or "-".
                if (LoginState == LoginStateType.InvalidPassword
                    || LoginState == LoginStateType.ExceededNumberOfLoginAttempts)
                {
                    _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.LoginFailed, loginData.UserId);
                }
                else
                {
                    _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.LoginFailed, foundUserId.Trim());
                }

                // Distinct from the NotAllowed returned for null data or a missing administrator
                // role.
                result = LoginValidationLogicResult.NotAllowedClearPassword;
            }

            return result;
        }

        public bool CanClose()
        {
            // Never blocks the dialog from closing.
            return true;
        }
    }
}
