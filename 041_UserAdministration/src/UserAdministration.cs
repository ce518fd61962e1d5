/*
 * Presents a user administration panel that keeps a user grid and a plant tree in step with a
 * shared UserModel, where edits, deletions, role changes and tree selections are collected until
 * Save. Grid selection events move data in both directions: before the selection switches, the
 * tree's checked rights are written back to the model for the old user, and afterwards the new
 * user's rights are loaded into the tree. Changes to the access control settings and LDAP
 * synchronization both rebuild the grid from the model. Closing asks whether to save pending
 * changes and blocks when no admin user would remain.
 */
using System;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.IAutoLogoffService;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings;
using Jalvirio.Fdm.Common.SharedUserInterfaces.UserManagement;
using Jalvirio.Fdm.Plugin.UserAdministration.Model;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Resources.UserAdministration;

namespace Jalvirio.Fdm.Plugin.UserAdministration
{
    public partial class UserAdministration : UserControl
    {
        private readonly IDatabaseService _databaseService;
        private readonly IAuditTrailService _auditTrailService;
        private readonly IAccessControlService _accessControlService;
        private readonly IWindowManager _windowManager;
        private readonly IAutoLogoffService _autoLogoffService;
        /// <summary>
        /// Last authentication mode applied to the model. AccessControlServiceOnSettingsChanged
        /// compares it with the new mode to decide whether a full reload is needed.
        /// </summary>
        private UserAuthenticationMode _currentMode;
        /// <summary>
        /// Single source for the users and rights shown in the grid and tree; both controls are
        /// refilled from it rather than read back as the source.
        /// </summary>
        private readonly UserModel _model;
		/// <summary>
		/// Cleared only while the SelectedUser setter runs. If CloseRequested runs during that
		/// window, it skips the save prompt and returns true.
		/// </summary>
		bool _allowSavingUserRights = true;

        public UserAdministration(IDatabaseService databaseService, 
                                  ITopologyService topology,
                                  IAuditTrailService auditTrailService, 
                                  IAccessControlService accessControlService, 
                                  IAutoLogoffService autoLogoffService,
                                  IWindowManager windowManager)
        {
            InitializeComponent();
            ultraPictureBox1.Image = EH.Fdm.Common.Branding.Properties.Resources.WizardLogo;

			_databaseService = databaseService;
            _windowManager = windowManager;
            _auditTrailService = auditTrailService;
            _accessControlService = accessControlService;
            _autoLogoffService = autoLogoffService;
            // The model gets the same services the panel holds plus the topology. The plant view
            // is initialised from that topology too, so tree node ids and model rights refer to
            // the same plant.
            _model = new UserModel(accessControlService, databaseService, topology, auditTrailService);

            // Sets the initial button enablement and name label; the grid itself is filled later,
            // in the Load handler.
            UpdateUserGrid();
			m_plantView.Init(topology);
           
            var settings = _accessControlService.UserAdministrationSettings;
            // With no settings, _currentMode keeps the enum's default value until a settings
            // change arrives.
            if( settings != null ) {
                _currentMode = settings.AuthenticationMode;
            }
            // Paired with the unsubscription in Dispose so the service stops calling into a
            // disposed control.
            _accessControlService.SettingsChanged += AccessControlServiceOnSettingsChanged;
        }

        public bool CloseRequested()
        {
            // Prompts only when the model reports unsaved changes. For example, with no pending
            // changes the method returns true at once and the control may close.
            if (_allowSavingUserRights && _model.IsSaveNecessary)
            {
                // The same guard as the save-rights button: with user administration enabled,
                // saving a model that has no admin user is refused and closing is blocked.
                if (_accessControlService.IsUserAdministrationEnabled && !_model.ContainsAdminUser)
                {
					MessageBox.Show(this, Resources.Str_NotAllowToDeleteAllAdminUsers, Resources.Str_DeleteUserMboxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // Yes saves then closes, No closes without saving, and Cancel keeps the panel
                // open.
                DialogResult result = MessageBox.Show(this, Resources.Str_SaveUserRightsComfirmation, Resources.Str_SaveUserRights, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    _model.Save();
                }
                if (result == DialogResult.Cancel)
                {
                    return false;
                }
            }
            return true;
        }

        public event EventHandler<EventArgs> RequestClose;

        private void AccessControlServiceOnSettingsChanged(object sender, EventArgs e)
        {
            // Used when the service has no settings, so a null settings object is treated as the
            // Windows user mode.
            var newMode = UserAuthenticationMode.WindowsUser;

            var settings = _accessControlService.UserAdministrationSettings;
            if( settings != null ) {
                newMode = settings.AuthenticationMode;
            }

            // Work happens only on a real mode change; for example, WindowsUser to WindowsLdap
            // reloads the model, runs an LDAP sync, and rebuilds the grid and tree.
            if( _currentMode != newMode ) {
                _model.Reload();
                if( newMode == UserAuthenticationMode.WindowsLdap ) {
                    var ldapSettings = _accessControlService.Ldap.Settings;
                    // Passing null credentials means the sync succeeds only when no interactive
                    // login is needed; any other result leaves the reloaded model unsynchronized.
                    var ldapResult = _accessControlService.Ldap.Synchronize(ldapSettings, null);
                    if( ldapResult.Result == LdapResultType.Success ) {
                        _model.Synchronize(ldapResult.Users);
                    }
                }
                InitAllUsers();
                UpdateUserGrid();
                UpdatePlantView();
                // Updated last, after the model and controls reflect the new mode.
                _currentMode = newMode;
            }
        }

        private void UserAdministrationOnLoad(object sender, EventArgs e)
        {           
            m_headerText.Text = Resources.UserAdministration_Header;
            _selectedUserLabel.Text = Resources.UserAdministration_SelectedUser;

            _saveButton.Text = Resources.UserAdministration_Save;
            m_closeButton.Text = Resources.UserAdministration_Close;
            _addUserButton.ToolTipText = Resources.UserAdministration_AddUserToolTip;
            _deleteUserButton.ToolTipText = Resources.UserAdministration_DeleteUserToolTip;
            _editUserButton.ToolTipText = Resources.UserAdministration_EditUserToolTip;
            m_helpButton.ToolTipText = Resources.UserAdministration_HelpToolTip;
			_saveUserRightsButton.ToolTipText =  Resources.UserAdministration_SaveUserRightsButtonToolTip;
            m_settingsButton.ToolTipText = Resources.UserAdministration_SettingsToolTip;
            _synchronizeUsersButton.ToolTipText = Resources.UserAdministration_SynchronizeUsers;

            // Fills the grid from the model; the constructor's earlier UpdateUserGrid ran before
            // any rows existed.
            InitAllUsers();

            // Selects the first row only when there is at least one user, so an empty grid is left
            // without a selection.
            if (_userGrid.UserCount > 0)
            {
                _userGrid.SelectedRow = 0;
            }
            UpdateSaveButton();
        }

        private void AddUserButtonOnClick(object sender, EventArgs e)
        {
            // Caps the user list at 250 entries; at 250 a warning is shown and no dialog opens.
            if (_userGrid.UserCount >= 250)
            {                
                MessageBox.Show(this, Resources.Str_ReachMaxUserNumberMbox, Resources.Str_ReachMaxUserNumberMboxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);    
                return;
            }
            // The new User is handed to the dialog with the add flag set; after OK the grid is
            // rebuilt from the model and this same instance is selected.
            var newUser = new User();
            DialogResult result;
            using (var editUserDialog = new EditUserDialog(_model, _databaseService, _accessControlService, true, newUser))
            {
                result = editUserDialog.ShowDialog(this);
            }
            if (result == DialogResult.OK)
            {
                InitAllUsers();
                SelectedUser = newUser;
                UpdateSaveButton();
            }
        }

        private void UserGridOnUserChanged(object sender, CancelableUserEventArgs e)
        {
            // Grid role edits arrive as event args; the change is applied to the model's copy of
            // the user, looked up by id, and is ignored if the model does not know the id.
            var user = _model.GetUserById(e.User.UserId);
            if (user != null)
            {
                user.AccessRole = e.User.AccessRole;
                _model.UpdateUser(user, false);
                
                // Reloads the tree from the model so it shows the rights the model holds after the
                // role update.
                var selectedIds = _model.GetAccessRights(user);
				m_plantView.SetAccessRights(selectedIds);
                
                UpdateSaveButton();
            }
        }

        private void EditUserButtonOnClick(object sender, EventArgs e)
        {
            EditUser();
        }

        private void DeleteUserButtonOnClick(object sender, EventArgs e)
        {
            // Nothing is deleted, not even after confirmation, when the database layer is
            // unavailable.
            if (!_databaseService.IsDatabaseLayerAvailable)
            {
                return;
            }

            if (_userGrid.SelectedUsers.Count > 0)
            {
                DialogResult result = MessageBox.Show(this, Resources.Str_DeleteUserConfirmation, Resources.Str_DeleteUserMboxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    if (_accessControlService.IsUserAdministrationEnabled)
                    {
                        // True when any selected row is the logged-in user; that blocks the whole
                        // batch, so no user is deleted.
                        var global = _userGrid.SelectedUsers.Any(a => a.UserId == _accessControlService.UserId);
                        if (global)
                        {
							MessageBox.Show(this, Resources.Str_NotAllowToDeleteCurrentUser, Resources.Str_DeleteUserMboxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }

                    foreach (var userToDelete in _userGrid.SelectedUsers)
                    {
                        _model.DeleteUser(userToDelete);
                    }

                    // Rebuilds the grid after deletion. An empty grid also clears the tree;
                    // otherwise the selection is reset through the setter, which suppresses the
                    // rights write-back.
                    InitAllUsers();
                    if (_userGrid.UserCount == 0)
                    {
                        m_plantView.ClearTreeNodes();
                    }
                    else
                    {
                        SelectedUser = null;
                    }

                }
            }
            // Runs whether or not anything was deleted, refreshing button states and the name
            // label.
            UpdateUserGrid();
            UpdateSaveButton();
        }

        /// <summary>
        /// Fires before the grid switches rows and saves the tree's current checks into the model
        /// for the user being left. Without it, UserGridOnSelectionChanged would overwrite the tree
        /// and lose those edits.
        /// </summary>
        private void UserGridOnSelectionChanging(object sender, EventArgs a)
        {
            if (SelectedUser != null)
            {
                var user = _model.GetUserById(SelectedUser.UserId);
                
                if (user != null)
                {
                    var selectedIds = m_plantView.GetAccessRights();
                    _model.SetAccessRights(user, selectedIds);

                    UpdateSaveButton();
                }
            }
        }

        /// <summary>
        /// Runs after the switch: refreshes buttons and label, then loads the newly selected user's
        /// rights into the tree.
        /// </summary>
        private void UserGridOnSelectionChanged(object sender, UserEventArgs e)
        {            
            UpdateUserGrid();
            UpdatePlantView();
        }

        private void UserGridOnSelectionDoubleClicked(object sender, UserEventArgs e)
        {
            EditUser();
        }

        private void UserGridOnDeleteRequested(object sender, EventArgs e)
        {
            DeleteUserButtonOnClick(this, EventArgs.Empty);
        }

        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            HelpButtonOnClick(sender, EventArgs.Empty);            
            // Marks the F1 request as handled so it goes no further than this control.
            hlpevent.Handled = true;
        }

        private void HelpButtonOnClick(object sender, EventArgs e)
        {
            OnlineHelp.OpenHelp(this, OnlineHelpKey.UserAdministration);    
        }

        private void CloseButtonClick(object sender, EventArgs e)
        {
            var needClose = CloseRequested();
            if (needClose)
            {
                // Copied to a local before the null check, so the handler cannot become null
                // between the check and the call.
                EventHandler<EventArgs> handler = RequestClose;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        private void SaveUserRightsButtonOnClick(object sender, EventArgs e)
        {
            // Guards the same rule as CloseRequested; after saving, the tree is reloaded from the
            // model and the save buttons are updated.
            if (_accessControlService.IsUserAdministrationEnabled && !_model.ContainsAdminUser)
            {
                MessageBox.Show(this, Resources.Str_NotAllowToDeleteAllAdminUsers, Resources.Str_DeleteUserMboxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            _model.Save();
            UpdatePlantView();
            UpdateSaveButton();
        }

        private void SettingsButtonOnClick(object sender, EventArgs e)
        {
            // The settings dialog opens only when the permission request returns true.
            var needPermission = _accessControlService.RequestFdaPermission(PermissionType.EditUserAdministration);
            if (!needPermission)
            {
                return;
            }

            using (var dialog = new ProgramSettingsDialog())
            {
                using (var settingsPage = new UserAdminSettingsPage(_accessControlService, _autoLogoffService, _windowManager, _auditTrailService, _databaseService))
                {
					dialog.AddPage(settingsPage, Properties.Resources.users);
                    dialog.ShowDialog();
                    // Read after the modal dialog closes; when the page asks for a restart, the
                    // main window is asked to close.
                    if (settingsPage.RestartRequired)
                    {
                        _windowManager.TryCloseMainWindow();
                    }
                }
            }
        }

        private void SynchronizeUsersButtonOnClick(object sender, EventArgs e)
        {
            var ldapSettings = _accessControlService.Ldap.Settings;            
            // The first attempt uses null credentials. A PendingUserCredentials result means a
            // login is needed, and the login dialog's validation logic then supplies the result.
            var ldapResult = _accessControlService.Ldap.Synchronize(ldapSettings, null);

            if (ldapResult.Result == LdapResultType.PendingUserCredentials)
            {
                // Show login dialog that adapts to synchronization 
                var validationLogic = new LdapSynchronizationLoginValidationLogic(_accessControlService);
                using (var loginDialog = new LoginDialog(validationLogic, _accessControlService))
                {
                    var dialogResult = loginDialog.ShowDialog(this);
                    if( dialogResult == DialogResult.OK ) {
                        // Only an OK from the login dialog replaces the result; on cancel it stays
                        // PendingUserCredentials and the error message below is shown.
                        ldapResult = validationLogic.Result;                    
                    }
                }
            }

            switch (ldapResult.Result)
            {
                case LdapResultType.PendingUserCredentials:
                    {
						MessageBox.Show(this, Resources.UserAdministration_SynchronizeSettingsError, Resources.UserAdministration_SynchronizeUsers, MessageBoxButtons.OK, MessageBoxIcon.Error);                   
                        break;
                    }
                case LdapResultType.Success:
                    {
                        break;
                    }
            }

            // The model is merged with the LDAP users only on success; in every case the grid is
            // rebuilt afterwards.
            if (ldapResult.Result == LdapResultType.Success)
            {
                _model.Synchronize(ldapResult.Users);
            }

            InitAllUsers();
            UpdateUserGrid();
        }

        /// <summary>
        /// Pushes every tree change into the model at once, so IsSaveNecessary and the save buttons
        /// track it.
        /// </summary>
        private void PlantViewOnSelectionModified(object sender, EventArgs e)
        {
            if (SelectedUser != null)
            {
                var user = _model.GetUserById(SelectedUser.UserId);
                if (user != null)
                {
					_model.SetAccessRights(user, m_plantView.GetAccessRights());
                }
            }
            UpdateSaveButton();
        }


        /// <summary>
        /// Reads and writes go straight to the grid's selected user, so the grid is the only holder
        /// of the selection.
        /// </summary>
        IUser SelectedUser
        {
            get
            {
                return _userGrid.SelectedUser;
            }
            set 
            {
                // Setting the grid selection can trigger selection handlers; the flag is false for
                // the duration of the assignment.
                _allowSavingUserRights = false; // protect the access rights of the current selected user when single selected user was changed
                _userGrid.SelectedUser = value;
                _allowSavingUserRights = true;
            }
        }

        private void EditUser()
        {
            IUser user = null;
            if (SelectedUser != null)
            {
                // The dialog edits the model's instance of the user, found by id, rather than the
                // grid's row object.
                user = _model.GetUserById(SelectedUser.UserId);
            }

            if (user != null)
            {
                DialogResult dialogResult;
                using (var editUserDialog = new EditUserDialog(_model, _databaseService, _accessControlService, false, user))
                {
                    dialogResult = editUserDialog.ShowDialog(this);
                }

                if (dialogResult != DialogResult.OK )
                {
                    return;
                }
                
                // After OK, the edited fields are copied onto the grid's selected entry and the
                // row is redrawn, so the grid shows the edits without a full rebuild.
                _userGrid.SelectedUser.RealName = user.RealName;
                _userGrid.SelectedUser.LoginTimeStamp = user.LoginTimeStamp;
                _userGrid.SelectedUser.AccessRole = user.AccessRole;
                _userGrid.SelectedUser.Enabled = user.Enabled;
                _userGrid.UpdateSelectedRow();

                // Reloads the tree from the model in case the edit changed the user's rights.
                var selectedIds = _model.GetAccessRights(user);
				m_plantView.SetAccessRights(selectedIds);
                
                UpdateSaveButton();
            }
        }
       
        private void InitAllUsers()
        {
            _userGrid.Initialize(_model.Users);
        }

        private void UpdateUserGrid()
        {
            // Edit needs a selection; delete needs both a selection and the delete permission; add
            // and sync depend only on their permissions.
            _editUserButton.Enabled = SelectedUser != null;
			_deleteUserButton.Enabled = _accessControlService.IsAllowed(PermissionType.UserAdministrationDeleteUser) && SelectedUser != null;
            _addUserButton.Enabled = _accessControlService.IsAllowed(PermissionType.UserAdministrationAddUser);
            _synchronizeUsersButton.Enabled = _accessControlService.IsAllowed(PermissionType.UserAdministrationSynchronizeUser);

            UpdateSaveButton();
            // Shows "-" when no user is selected.
            _userNameLabel.Text = SelectedUser == null ? "-" : SelectedUser.RealName;
        }

        private void UpdatePlantView()
        {                     
            // Called with whatever is selected, including no selection; the model decides which
            // ids to return in that case.
            var selectedIds = _model.GetAccessRights(SelectedUser);
            m_plantView.SetAccessRights(selectedIds);
               
        }

        private void UpdateSaveButton()
        {
            // Both save buttons follow the model's pending-change state together.
            if (_model.IsSaveNecessary)
            {
				_saveButton.Enabled = true;
				_saveUserRightsButton.Enabled = true;
            }
            else
            {
				_saveButton.Enabled = false;
                _saveUserRightsButton.Enabled = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Removed on every Dispose call so the service keeps no reference to this control's
            // handler.
            _accessControlService.SettingsChanged -= AccessControlServiceOnSettingsChanged;
            base.Dispose(disposing);
        }


    }
}
