/*
 * Edits one IUser, either a new one or an existing one, in a form whose fields are enabled
 * according to the access control service's permissions. Initialize must be called before
 * SaveUser: it stores the services, model and user, loads the user into the fields and only then
 * marks the user as loaded. SaveUser runs VerifyUserInput, copies only the permitted fields back
 * into the same IUser object and passes it to the model's AddUser or UpdateUser. The password
 * boxes are never filled from the stored password; a fixed mask text is shown instead, and leaving
 * it unchanged writes the earlier Password value back. Text changes are relayed through
 * UserInputTextChanged so a host can query AllowSaving again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Plugin.UserAdministration.Model;

namespace Jalvirio.Fdm.Plugin.UserAdministration
{
    using System.Globalization;
    using Jalvirio.Fdm.Common.BusinessEntities.Helper;
    using Jalvirio.Fdm.Common.Resources.UserAdministration;
    using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;
    using Jalvirio.Fdm.Common.Interfaces.Enums;

    public partial class EditUser : UserControl
    {
        /// <summary>
        /// Mask text shown in both password boxes when an existing user is edited. SaveUser treats
        /// a trimmed password equal to this text as unchanged, so a typed password identical to it
        /// is handled the same way.
        /// </summary>
        private const string DUMMY_PASSWORD = "**********";
        private IAccessControlService _accessControlService = null;
        private ICheckPasswordSettings _checkPasswordSettings = null;
        /// <summary>
        /// Set once in Initialize; selects AddUser versus UpdateUser and whether the password is
        /// always taken from the box.
        /// </summary>
        private bool _isAddUser;
        /// <summary>
        /// True only for an existing user when user administration is disabled or the edited user's
        /// id differs from the signed-in user's id. OnPasswordTextEditorChanged copies it into the
        /// change-password checkbox.
        /// </summary>
        private bool _isEditOtherUser;
        /// <summary>
        /// Stays false while LoadUser writes the mask text, so that write does not reset the
        /// change-password checkbox.
        /// </summary>
        private bool _isUserLoaded;
        /// <summary>
        /// Captured by LoadUser only when editing an existing user with password permission;
        /// SaveUser writes it back when the mask text was left untouched.
        /// </summary>
        private string _encryptedPassword;

        private IUser _user = null;
        private UserModel _model = null;

        /// <summary>
        /// Raised by the id, real name, password and confirm boxes with the editor as sender; the
        /// role combo and the checkboxes do not raise it.
        /// </summary>
        public event EventHandler UserInputTextChanged;

        public EditUser()
        {
            InitializeComponent();

            // Register events
            _userIdTextEditor.TextChanged += OnTextChanged;
            _realNameTextEditor.TextChanged += OnTextChanged;
            _passwordTextEditor.TextChanged += OnTextChanged;
            // Multicast handlers run in subscription order, so OnTextChanged is raised before the
            // checkbox update.
            _passwordTextEditor.TextChanged += OnPasswordTextEditorChanged;
            _confirmPasswordTextEditor.TextChanged += OnTextChanged;

            // Fills the role list before any user is loaded, so LoadUser can select the user's
            // role among the items.
            InitAccessRoles(m_accessRole);

            // Translate ui strings
            _userIdLabel.Text = SharedUserInterface.EditUser_UserId;
            _userNameLabel.Text = SharedUserInterface.EditUser_UserName;
            _passwordLabel.Text = SharedUserInterface.EditUser_Password;
            _confirmPasswordLabel.Text = SharedUserInterface.EditUser_ConfirmPassword;
            _accessRoleLabel.Text = SharedUserInterface.EditUser_AccessRole;
            _changePasswordCheckEditor.Text = SharedUserInterface.EditUser_ChangePassword;
            _deactiveUser.Text = SharedUserInterface.EditUser_DeactivateUser;
        }

        /// <summary>
        /// checkPasswordSettings must be non-null whenever password editing is allowed, because
        /// SaveUser calls CheckPassword on it after a password is entered.
        /// </summary>
        public void Initialize(IAccessControlService accessControlService, UserModel model, ICheckPasswordSettings checkPasswordSettings, bool isAddUser, IUser user)
        {
            if (accessControlService == null)
            {
                throw new ArgumentNullException("accessControlService");
            }

            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            _model = model;
            _accessControlService = accessControlService;
            this._checkPasswordSettings = checkPasswordSettings;

            // With password permission the maximum length comes from the service, and the
            // change-password checkbox can only be edited when adding. Without it, every password
            // input is disabled.
            if (accessControlService.IsAllowed(PermissionType.BasicUserEditUserPassword))
            {
                _passwordTextEditor.MaxLength = _accessControlService.MaxPasswordLength;
                _confirmPasswordTextEditor.MaxLength = _accessControlService.MaxPasswordLength;
                _changePasswordCheckEditor.Enabled = isAddUser;
            }
            else
            {
                _passwordLabel.Enabled = false;
                _passwordTextEditor.Enabled = false;
                _confirmPasswordLabel.Enabled = false;
                _confirmPasswordTextEditor.Enabled = false;
                _changePasswordCheckEditor.Enabled = false;
            }

            _isAddUser = isAddUser;
            // Example: the signed-in user "A" edits user "B" gives true; "A" editing its own
            // record with administration enabled gives false; adding always gives false.
            _isEditOtherUser = _isAddUser == false &&
                              (_accessControlService.IsUserAdministrationEnabled == false ||
                                accessControlService.UserId != user.UserId);
            _user = user;

            // User Id
            if (_isAddUser && _accessControlService.IsAllowed(PermissionType.BasicUserEditUserId))
            {
                _userIdTextEditor.Enabled = true;
            }
            else
            {
                _userIdTextEditor.Enabled = false;
            }

            // Real Name
            _realNameTextEditor.Enabled = _accessControlService.IsAllowed(PermissionType.BasicUserEditRealName);

            // LoadUser runs before _isUserLoaded is set, so the password TextChanged caused by the
            // mask leaves the checkbox as loaded.
            LoadUser(_user);
            _isUserLoaded = true;
        }

        /// <summary>
        /// Returns false and changes nothing when validation fails. Fields are copied into _user
        /// before the password check, so if that check later returns false they remain modified in
        /// _user, but the model is not called.
        /// </summary>
        public bool SaveUser()
        {
            bool passwordChanged = false;

            if (VerifyUserInput() == false)
            {
                return false;
            }

            // The combo stores each role as a byte DataValue; it is converted back to the enum
            // here. A selection exists because InitAccessRoles selects the first item and the list
            // style allows only list items.
            UserRoleType newAccessRole = (UserRoleType)Enum.ToObject(typeof(UserRoleType), Convert.ToByte(m_accessRole.SelectedItem.DataValue, CultureInfo.InvariantCulture));
            UserRoleType oldRole = _user.AccessRole;

            if (_accessControlService.IsAllowed(PermissionType.BasicUserEditUserId))
            {
                _user.UserId = _userIdTextEditor.Text.Trim();
            }
            if (_accessControlService.IsAllowed(PermissionType.BasicUserEditRealName))
            {
                _user.RealName = _realNameTextEditor.Text.Trim();
            }
            if (_accessControlService.IsAllowed(PermissionType.BasicUserEditUserPassword))
            {
                _user.ChangePasswordAfterFirstLogin = _changePasswordCheckEditor.Checked;
            }
            _user.AccessRole = newAccessRole;
            _user.Enabled = !_deactiveUser.Checked;

            if (_accessControlService.IsAllowed(PermissionType.BasicUserEditUserPassword))
            {
                // When adding, the typed password is always used; when editing, only if it differs
                // from the mask. The text is trimmed, so " abc " is stored as "abc".
                if (_isAddUser || _passwordTextEditor.Text.Trim() != DUMMY_PASSWORD)
                {
                    // password input changed, must be changed (encrypted) in IUser object
                    _user.Password = _passwordTextEditor.Text.Trim();
                    passwordChanged = true;
                    _user.PasswordTimestamp = DateTime.Now;

                    // Any nonzero PasswordFailureType counts as a failure; the message text comes
                    // from GetLoginFailureString, which is told whether the user is an
                    // Administrator.
                    PasswordFailureType validatePasswordResult = _checkPasswordSettings.CheckPassword(_user, _user.Password, false);

                    if (validatePasswordResult != 0)
                    {
                        IUserAdminSettings userAdminSettings = _accessControlService.UserAdministrationSettings;
                        if (userAdminSettings == null)
                        {
                            // Without administration settings no message can be built, so saving
                            // stops silently.
                            return false;
                        }
                        string errorText = this._checkPasswordSettings.GetLoginFailureString(validatePasswordResult, userAdminSettings, _user.AccessRole == UserRoleType.Administrator);
                        MessageBox.Show(this, errorText, Resources.Str_PasswordErrorMboxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
                else
                {
                    // password input not changed: reset encrypted password
                    _user.Password = _encryptedPassword;

                    // In this case the user should not be able to reset the ChangePasswordAftewFirstLogin property
                    if (newAccessRole == UserRoleType.Administrator
                        && oldRole != UserRoleType.Administrator)
                    {
                        // Promoting a user to Administrator without a new password forces a
                        // password change on next login, overriding the checkbox value copied
                        // earlier.
                        _user.ChangePasswordAfterFirstLogin = true;
                    }
                }
            }

            if (_isAddUser)
            {
                // A new user's login timestamp starts equal to its password timestamp, which is
                // set above only when password permission exists.
                _user.LoginTimeStamp = _user.PasswordTimestamp;
                _model.AddUser(_user);
            }
            else
            {
                // passwordChanged tells the model whether Password holds newly typed text or the
                // value loaded earlier.
                _model.UpdateUser(_user, passwordChanged);
            }

            return true;
        }

        /// <summary>
        /// Decides whether saving is allowed. When adding, all four boxes must be non-empty by
        /// untrimmed length, so a box holding only spaces passes here but fails VerifyUserInput.
        /// Editing always allows saving.
        /// </summary>
        public bool AllowSaving()
        {
            if (this._isAddUser)
            {
                if ((this._userIdTextEditor.Text.Length > 0) && (this._realNameTextEditor.Text.Length > 0) && (this._passwordTextEditor.Text.Length > 0) && (this._confirmPasswordTextEditor.Text.Length > 0))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        private void OnTextChanged(Object sender, EventArgs e)
        {
            if (UserInputTextChanged != null)
            {
                UserInputTextChanged(sender, e);
            }
        }

        /// <summary>
        /// After load, any password edit sets the change-password checkbox to _isEditOtherUser.
        /// Editing another user checks it, while adding or editing one's own record clears it.
        /// </summary>
        private void OnPasswordTextEditorChanged(Object sender, EventArgs e)
        {
            if (_isUserLoaded)
            {
                this._changePasswordCheckEditor.Checked = this._isEditOtherUser;
            }
        }

        private void LoadUser(IUser user)
        {
            // The mask and the captured password are set only for existing users with password
            // permission; in add mode the boxes stay empty.
            if (!_isAddUser &&
                _accessControlService.IsAllowed(PermissionType.BasicUserEditUserPassword))
            {
                // set password to fixed password as password should not be shown
                _passwordTextEditor.Text = DUMMY_PASSWORD;
                _confirmPasswordTextEditor.Text = DUMMY_PASSWORD;

                // save encrypted password if password is not altered
                _encryptedPassword = user.Password;
            }
            _userIdTextEditor.Text = user.UserId;
            _realNameTextEditor.Text = user.RealName;
            // Matches the role's byte value as an invariant string against each item's DataValue
            // string, e.g. byte 2 gives "2". If nothing matches, the previous selection stays.
            SelectComboBoxItem(m_accessRole, ((byte)user.AccessRole).ToString(CultureInfo.InvariantCulture));
            _changePasswordCheckEditor.Checked = user.ChangePasswordAfterFirstLogin;


            _deactiveUser.Checked = !user.Enabled;
        }

        private static void InitAccessRoles(Infragistics.Win.UltraWinEditors.UltraComboEditor comboBox)
        {
            comboBox.Items.Clear();
            // DataValue is stored as a byte so SaveUser and VerifyUserInput can read it back with
            // Convert.ToByte.
            comboBox.Items.Add(new Infragistics.Win.ValueListItem { DataValue = (byte)UserRoleType.Administrator, DisplayText = TranslationHelper.GetUserRoleName(UserRoleType.Administrator) });
            comboBox.Items.Add(new Infragistics.Win.ValueListItem { DataValue = (byte)UserRoleType.ServiceTechnician, DisplayText = TranslationHelper.GetUserRoleName(UserRoleType.ServiceTechnician) });
            comboBox.Items.Add(new Infragistics.Win.ValueListItem { DataValue = (byte)UserRoleType.Service, DisplayText = TranslationHelper.GetUserRoleName(UserRoleType.Service) });
            comboBox.Items.Add(new Infragistics.Win.ValueListItem { DataValue = (byte)UserRoleType.ServiceAdministrator, DisplayText = TranslationHelper.GetUserRoleName(UserRoleType.ServiceAdministrator) });
            comboBox.Items.Add(new Infragistics.Win.ValueListItem { DataValue = (byte)UserRoleType.GlobalServiceAdministrator, DisplayText = TranslationHelper.GetUserRoleName(UserRoleType.GlobalServiceAdministrator) });
            comboBox.Items.Add(new Infragistics.Win.ValueListItem { DataValue = (byte)UserRoleType.SCRespWithCommercialInformation, DisplayText = TranslationHelper.GetUserRoleName(UserRoleType.SCRespWithCommercialInformation) });
            // Six items are always added here, so the first one, Administrator, becomes the
            // default selection.
            if (comboBox.Items.Count > 0)
            {
                comboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Empty required fields fail without a message. Mismatched passwords, a duplicate id or a
        /// removed last administrator show a message before returning false.
        /// </summary>
        private bool VerifyUserInput()
        {
            if (this._accessControlService.IsAllowed(PermissionType.BasicUserEditUserId) &&
                string.IsNullOrEmpty(this._userIdTextEditor.Text.Trim()))
            {
                return false;
            }

            if (this._accessControlService.IsAllowed(PermissionType.BasicUserEditRealName) &&
                string.IsNullOrEmpty(this._realNameTextEditor.Text.Trim()))
            {
                return false;
            }

            if (this._accessControlService.IsAllowed(PermissionType.BasicUserEditUserPassword))
            {
                if (string.IsNullOrEmpty(_passwordTextEditor.Text.Trim()))
                {
                    return false;
                }

                // The comparison is untrimmed although SaveUser trims, so " abc" and "abc" are
                // reported as different.
                if (_passwordTextEditor.Text != _confirmPasswordTextEditor.Text)
                {
                    MessageBox.Show(this, Resources.Str_PasswordDoNotCorrespond, Resources.Str_PasswordErrorMboxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            if (_isAddUser)
            {
                // check if user Id is unique (user Id should be unique in database)
                foreach (IUser user in _model.Users)
                {
                    // Exact, case-sensitive comparison against the trimmed id: "Bob" and "bob"
                    // count as different users.
                    if (user.UserId == this._userIdTextEditor.Text.Trim())
                    {
                        MessageBox.Show(this, Resources.Str_UserIsUsedMbox, Resources.Str_UserIsUsedMboxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }
            }
            else
            {
                UserRoleType newAccessRole = (UserRoleType)Enum.ToObject(typeof(UserRoleType), Convert.ToByte(this.m_accessRole.SelectedItem.DataValue, CultureInfo.InvariantCulture));
                IUserAdminSettings userAdminSettings = this._accessControlService.UserAdministrationSettings;
                if (userAdminSettings == null)
                {
                    return false;
                }

                if (userAdminSettings.Enabled)
                {
                    // When the new role is not Administrator, another user with a different
                    // DatabaseId must hold the Administrator role, whether or not the edited user
                    // was one. Example: admins with ids 1 and 2; demoting id 1 passes because of
                    // id 2.
                    if (newAccessRole != UserRoleType.Administrator)
                    {
                        // check if one administrator (besides editing one) still exists
                        IList<IUser> userList = _model.Users;
                        bool otherAdminExists = false;
                        foreach (IUser tempUser in userList)
                        {
                            if (tempUser.DatabaseId != _user.DatabaseId &&
                                tempUser.AccessRole == UserRoleType.Administrator)
                            {
                                otherAdminExists = true;
                            }
                        }

                        if (otherAdminExists == false)
                        {
                            MessageBox.Show(this, Resources.Str_OneAdminUserShouldExistMbox, Resources.Str_OneAdminUserShouldExistMboxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Choosing Administrator clears and locks the deactivate checkbox; other roles unlock it
        /// but keep its current state.
        /// </summary>
        private void OnAccessRoleChanged(object sender, EventArgs e)
        {
            UserRoleType accessRole = (UserRoleType)Enum.ToObject(typeof(UserRoleType), Convert.ToByte(this.m_accessRole.SelectedItem.DataValue, CultureInfo.InvariantCulture));
            if (accessRole == UserRoleType.Administrator)
            {
                this._deactiveUser.Checked = false;
                this._deactiveUser.Enabled = false;
            }
            else
            {
                this._deactiveUser.Enabled = true;
            }
        }

        /// <summary>
        /// Selects the first item whose DataValue string equals itemValue and reports whether one
        /// was found.
        /// </summary>
        private static bool SelectComboBoxItem(Infragistics.Win.UltraWinEditors.UltraComboEditor comboBox, string itemValue)
        {
            foreach (Infragistics.Win.ValueListItem item in comboBox.Items)
            {
                if (item.DataValue.ToString() == itemValue)
                {
                    comboBox.SelectedItem = item;
                    return true;
                }
            }
            return false;
        }
    }
}
