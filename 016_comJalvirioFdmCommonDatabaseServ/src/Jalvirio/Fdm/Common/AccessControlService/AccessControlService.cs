/*
 * Decides who is logged in and what they may do, and stores users and passwords through the
 * structural database layer. LogIn checks the account, its lock and its password, writes the
 * failure counter back, then sets the current user and raises UserChanged and LoggedIn. LogOut
 * clears the user between LoggingOut and LoggedOut. IsAllowed and the access-right queries read
 * the current user and the cached user administration settings, which are dropped when the
 * connection setting changes. Passwords are hashed by HashPassword on create or change and checked
 * by VerifyPassword, and the licensing and LDAP objects are created on first use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using UserAdministrationResources = Jalvirio.Fdm.Common.Resources.UserAdministration.Resources;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.AccessControlService
{
    /// <summary>
    /// Access control of FDM: the logged-in user, the rights of the user roles, the users and their passwords
    /// (through the structural database layer) and the licence (through <see cref="LicensingFactory"/>).
    /// Without an enabled user administration there is no login and every right is granted; the licence checks
    /// of the callers apply either way.
    /// </summary>
    public class AccessControlService : IAccessControlService, IDatabaseServiceProvider
    {
        /// <summary>Minutes an account stays locked once the allowed number of failed logins is reached.</summary>
        private const int LockMinutes = 10;

        /// <summary>Bytes of the random salt and of the key that make up a stored password, and the PBKDF2 rounds.</summary>
        private const int SaltLength = 16, KeyLength = 32, HashIterations = 100000;

        private static readonly EventLogger logger = EventLogger.Instance;

        /// <summary>Rights only the administrator has.</summary>
        private static readonly HashSet<PermissionType> AdministratorPermissions = new HashSet<PermissionType>
        {
            PermissionType.SettingsShowUserAdminSettingsPage, PermissionType.SettingsShowDatabaseConfigPage,
            PermissionType.PluginLoadUserAdministration, PermissionType.ShowUserManagementEntry,
            PermissionType.LicensingChangeLicense, PermissionType.ReportingIsAdmin, PermissionType.ReportingChangeServerSettings,
            PermissionType.DisableDatabaseFullWarning, PermissionType.UserAdministrationEditUserId,
            PermissionType.UserAdministrationEditUserName, PermissionType.UserAdministrationAddUser,
            PermissionType.UserAdministrationDeleteUser, PermissionType.UserAdministrationSynchronizeUser,
            PermissionType.EnableUserAdministrationByLicense, PermissionType.BasicUserEditRealName, PermissionType.BasicUserEditUserId,
            PermissionType.EditUserAdministration, PermissionType.MaintenanceDatabase, PermissionType.ManageUsers,
            PermissionType.UserAdministration
        };

        /// <summary>Rights that change data, settings or jobs: not for operators and observers.</summary>
        private static readonly HashSet<PermissionType> EngineerPermissions = new HashSet<PermissionType>
        {
            PermissionType.PlantViewCreateNewPlant, PermissionType.PlantViewCreateNewSubnodes, PermissionType.PlantViewDeleteData,
            PermissionType.PlantViewRenameNode, PermissionType.PlantViewMoveNode, PermissionType.PlantViewImportTopology,
            PermissionType.OpenSettingsDialog, PermissionType.SettingsShowExportSettingsPage, PermissionType.SettingsShowAutomaticSettingsPage,
            PermissionType.SettingsShowGeneralSettingsPage, PermissionType.MergeDevices, PermissionType.MergeConfigurations,
            PermissionType.MoveTemplate, PermissionType.RenameTemplate, PermissionType.DeleteTemplate, PermissionType.OpenTemplateManagement,
            PermissionType.ImportSettings, PermissionType.ExportSettings, PermissionType.AutomaticModifyActions,
            PermissionType.ReportingAssignDashboards, PermissionType.ReportingHandleProjects, PermissionType.AddAreaOrProcessCell,
            PermissionType.AddOrEditCommunicationSettings, PermissionType.AddSite, PermissionType.AllowSelectedAutomaticReadoutTaskModification,
            PermissionType.AutomaticSettings, PermissionType.CanChangeAutomaticBinaryExportLogJob, PermissionType.CanEditTemplates,
            PermissionType.CanManageTemplates, PermissionType.CreateOrDeleteDevice, PermissionType.DeleteNode,
            PermissionType.EXPORTED_DEVICE_SETTINGS, PermissionType.EditPlantTopology, PermissionType.ExportAutomatic,
            PermissionType.GenerateSchedules, PermissionType.PermBpiDashboardNewReport
        };

        /// <summary>Rights of the roles that only look at data.</summary>
        private static readonly HashSet<PermissionType> ObserverPermissions = new HashSet<PermissionType>
        {
            PermissionType.ShowTaskPane, PermissionType.ShowPlantViewTaskPaneEntry, PermissionType.PluginLoadVisualizationPlugin,
            PermissionType.PluginLoadAuditTrailPlugin, PermissionType.PluginLoadReportingPlugin, PermissionType.ShowVisualizationTaskPaneEntry,
            PermissionType.OpenVisualization, PermissionType.ShowAuditTrailLog, PermissionType.ReportingViewDashboards,
            PermissionType.UserAdministrationChangePassword, PermissionType.BasicUserEditUserPassword, PermissionType.CanOpenSavedVisualization,
            PermissionType.DataVisualization, PermissionType.PermBpiReporting, PermissionType.ViewSoftwareLog
        };

        /// <summary>
        /// Roles that IsAllowed limits to ObserverPermissions; an Anonymous, AuditViewer or Viewer
        /// user gets no more than an Observer.
        /// </summary>
        private static readonly UserRoleType[] ObserverRoles =
        {
            UserRoleType.Observer, UserRoleType.Anonymous, UserRoleType.AuditViewer, UserRoleType.Viewer
        };

        private readonly IDatabaseService _databaseService;
        /// <summary>
        /// Guards only the writes of _currentUser. Readers copy the field into a local first, so
        /// one call works on a single user even if another thread logs in or out meanwhile.
        /// </summary>
        private readonly object _sync = new object();
        private ILicensing _licensing;
        private ILicensing _simpleLicensing;
        private ILdapManagement _ldap;
        private IUser _currentUser;
        /// <summary>
        /// Cache of the settings read from the database; null means they have not been read yet.
        /// </summary>
        private IUserAdminSettings _userAdminSettings;
        /// <summary>
        /// Set when the last settings read threw a DatabaseException. IsUserAdministrationEnabled
        /// then reports the administration as enabled, so no right is granted until a user logs in.
        /// </summary>
        private bool _userAdminSettingsReadFailed;

        public AccessControlService(IDatabaseService databaseService)
        {
            if (databaseService == null)
                throw new ArgumentNullException("databaseService");
            _databaseService = databaseService;
            // Dropping the cache makes the next settings read go to the newly connected database.
            _databaseService.ConnectionSettingChanged += (sender, e) => _userAdminSettings = null;
        }

        #region Events

        public event EventHandler<EventArgs> UserChanged;
        public event EventHandler<LogoffEventArgs> LoggingOut;
        public event EventHandler<LogoffEventArgs> LoggedOut;
        public event EventHandler<EventArgs> LoggedIn;
        public event EventHandler<UserAuthenticationEventArgs> ExecutingFdaAction;
        public event EventHandler<FdaAuthenticationFailedEventArgs> FdaAuthenticationFailed;
        public event EventHandler<EventArgs> SettingsChanged;

        #endregion

        public string Name
        {
            get { return "AccessControlService"; }
        }

        public IDatabaseService DatabaseService
        {
            get { return _databaseService; }
        }

        #region Current user

        public virtual string UserName
        {
            get
            {
                IUser user = _currentUser;
                if (user != null)
                    return user.RealName;
                // With no one logged in, an active user administration gives an empty text, while
                // without one the Windows account name stands in; UserId works the same way.
                return IsUserAdministrationEnabled ? string.Empty : Environment.UserName;
            }
        }

        public virtual string UserId
        {
            get
            {
                IUser user = _currentUser;
                if (user != null)
                    return user.UserId;
                return IsUserAdministrationEnabled ? string.Empty : Environment.UserName;
            }
        }

        public UserRoleType UserRole
        {
            get
            {
                IUser user = _currentUser;
                if (user != null)
                    return user.AccessRole;
                // Without user administration everyone acts as Administrator, which matches
                // IsAllowed granting every right.
                return IsUserAdministrationEnabled ? UserRoleType.NoRole : UserRoleType.Administrator;
            }
        }

        public bool IsUserAdministrationEnabled
        {
            get
            {
                IUserAdminSettings settings = UserAdministrationSettings;
                // Settings that were read decide. If none were read, the failure flag decides:
                // true after a failed database read, false when no database layer is available.
                return settings != null ? settings.Enabled : _userAdminSettingsReadFailed;
            }
        }

        public bool IsLoggedOut
        {
            // Without user administration there is never a login, so nobody counts as logged out.
            get { return IsUserAdministrationEnabled && _currentUser == null; }
        }

        #endregion

        #region Rights

        /// <summary>
        /// Checks run in a fixed order. The reporting licence comes first and applies even without
        /// user administration; no administration then grants everything. A missing or disabled
        /// user gets nothing, and Administrator gets all. Administrator-only rights are refused to
        /// every other role, observer roles get only the observer list, Operator gets everything
        /// outside the engineer list, and any other role gets the rest. Example: an Operator asking
        /// for DeleteTemplate is refused by the engineer list, but is granted OpenVisualization.
        /// </summary>
        public bool IsAllowed(PermissionType permissionType)
        {
            if (permissionType == PermissionType.PermBpiReporting && !Licensing.IsReportingAllowed)
                return false;
            if (!IsUserAdministrationEnabled)
                return true;

            IUser user = _currentUser;
            if (user == null || !user.Enabled)
                return false;
            if (user.AccessRole == UserRoleType.Administrator)
                return true;
            if (AdministratorPermissions.Contains(permissionType))
                return false;
            if (ObserverRoles.Contains(user.AccessRole))
                return ObserverPermissions.Contains(permissionType);
            if (user.AccessRole == UserRoleType.Operator)
                return !EngineerPermissions.Contains(permissionType);
            return true;
        }

        public bool RequestFdaPermission(PermissionType permissionType)
        {
            string reason;
            return RequestFdaPermission(permissionType, out reason);
        }

        /// <summary>
        /// With no settings, administration off or FDA 21 mode off, every request passes. Otherwise
        /// the logged-in user must confirm: the ExecutingFdaAction handlers fill the entered
        /// password, the reason and IsValidPassword. The password is then checked against the user
        /// record read afresh from the database.
        /// </summary>
        public bool RequestFdaPermission(PermissionType permissionType, out string reason)
        {
            reason = string.Empty;
            IUserAdminSettings settings = UserAdministrationSettings;
            if (settings == null || !settings.Enabled || !settings.Fda21Enabled)
                return true;

            IUser user = _currentUser;
            if (user == null)
                return false;

            var args = new UserAuthenticationEventArgs(user.UserId, true);
            var handler = ExecutingFdaAction;
            if (handler != null)
                handler(this, args);
            // A handler that leaves IsValidPassword false cancels the action with no password
            // check and no FdaAuthenticationFailed event.
            if (!args.IsValidPassword)
                return false;

            // The reason is handed out even when the password check that follows fails.
            reason = args.Reason ?? string.Empty;
            if (Authenticate(GetUserByUserId(user.UserId), args.EnteredPassword, settings))
                return true;

            var failed = FdaAuthenticationFailed;
            // The failure is reported with the same text that LogIn's InvalidPassword state maps
            // to.
            if (failed != null)
                failed(this, new FdaAuthenticationFailedEventArgs(LoginStateType.InvalidPassword, GetLoginFailureString(LoginStateType.InvalidPassword)));
            return false;
        }

        public IList<int> GetUserAccessRights()
        {
            return GetUserAccessRights(_currentUser);
        }

        /// <summary>
        /// The plant nodes assigned to the user; null means all of them (no user administration, administrator).
        /// </summary>
        public IList<int> GetUserAccessRights(IUser user)
        {
            // Administrators, and every user when there is no administration, get null, meaning no
            // restriction. A user with no rows gets an empty list, meaning no plant node.
            if (!IsUserAdministrationEnabled || user == null || user.AccessRole == UserRoleType.Administrator)
                return null;

            // SelectIds reads the ids as long, and they are narrowed to int here.
            return SelectIds(_databaseService.StructuralDatabaseLayer.RawUserInTopologyTable, user, "plantNodeId")
                .Select(id => (int)id).ToList();
        }

        /// <summary>
        /// The configurations below the plant nodes assigned to the current user; null means all of them.
        /// </summary>
        public IList<long> GetUserConfigurationAccessRights()
        {
            IUser user = _currentUser;
            if (!IsUserAdministrationEnabled || user == null || user.AccessRole == UserRoleType.Administrator)
                return null;

            // Unlike GetUserAccessRights, only the current user can be asked here.
            return SelectIds(_databaseService.StructuralDatabaseLayer.RawUserConfigurationInTopologyTable, user, "configurationId");
        }

        #endregion

        #region Login

        /// <summary>
        /// A missing user id, an unknown user and unreadable settings all give InvalidPassword, so
        /// the answer does not reveal whether the id exists.
        /// </summary>
        public LoginStateType LogIn(string userId, string password)
        {
            IUserAdminSettings settings = UserAdministrationSettings;
            IUser user = string.IsNullOrEmpty(userId) ? null : GetUserByUserId(userId.Trim());
            if (user == null || settings == null)
                return LoginStateType.InvalidPassword;
            if (!user.Enabled)
                return LoginStateType.AccountDisabled;

            int maxRetries = GetMaxRetries(settings.MaxRetries);
            // An account is locked while its failure count has reached the limit and the last
            // attempt is less than LockMinutes old. Example with limit 3: a third failure at 10:00
            // locks it until 10:10, after which attempts are checked normally again.
            bool isLocked = user.FailedLogins >= maxRetries && DateTime.Now - user.LoginTimeStamp < TimeSpan.FromMinutes(LockMinutes);
            if (isLocked)
                return LoginStateType.ExceededNumberOfLoginAttempts;

            if (!Authenticate(user, password, settings))
            {
                // After an expired lock the count restarts at 1 instead of growing on. The byte
                // cap stops the count from wrapping past 255, and with the unlimited setting
                // (int.MaxValue) it stays at 255 without ever locking. Example with limit 3: the
                // counts go 1, 2, 3, and the third failure returns ExceededNumberOfLoginAttempts
                // at once.
                user.FailedLogins = (byte)Math.Min(byte.MaxValue, (user.FailedLogins >= maxRetries ? 0 : user.FailedLogins) + 1);
                user.LoginTimeStamp = DateTime.Now;
                _databaseService.StructuralDatabaseLayer.UpdateUser(user);
                return user.FailedLogins >= maxRetries ? LoginStateType.ExceededNumberOfLoginAttempts : LoginStateType.InvalidPassword;
            }

            // A success clears the count, so only failures that follow each other lead to a lock.
            user.FailedLogins = 0;
            user.LoginTimeStamp = DateTime.Now;
            _databaseService.StructuralDatabaseLayer.UpdateUser(user);

            LoginStateType state = LoginStateType.Valid;
            int expirationDays = GetExpirationDays(settings.Expiration);
            // An expiration of 0 means never. The age check applies only to local accounts, while
            // a pending first-login change marks any user. The user is still logged in with this
            // state. Example: with 90 days and a password set 100 days ago, the result is
            // ValidPasswordExpired.
            if (user.ChangePasswordAfterFirstLogin || (user.UserType == UserAuthenticationMode.LocalAccess
                && expirationDays > 0 && DateTime.Now - user.PasswordTimestamp > TimeSpan.FromDays(expirationDays)))
            {
                state = LoginStateType.ValidPasswordExpired;
            }

            lock (_sync)
            {
                _currentUser = user;
            }
            // The events are raised outside the lock and after the user is set, so handlers see
            // the new user.
            Raise(UserChanged);
            Raise(LoggedIn);
            return state;
        }

        public void LogOut(bool isAutomaticLogout = false)
        {
            IUser user = _currentUser;
            if (user == null)
                return;

            var args = new LogoffEventArgs(user.RealName, user.AccessRole, isAutomaticLogout);
            var loggingOut = LoggingOut;
            // LoggingOut is raised while the user is still current, so handlers can still read the
            // name and rights. LoggedOut gets the same arguments after the user is cleared.
            if (loggingOut != null)
                loggingOut(this, args);
            lock (_sync)
            {
                _currentUser = null;
            }
            var loggedOut = LoggedOut;
            if (loggedOut != null)
                loggedOut(this, args);
            Raise(UserChanged);
        }

        /// <summary>
        /// Successful states give an empty text. Every state not listed, such as InvalidPassword,
        /// gives the general not-allowed text. The four lock states share the ten-minute lock
        /// message, which matches LockMinutes.
        /// </summary>
        public string GetLoginFailureString(LoginStateType loginStateType)
        {
            switch (loginStateType)
            {
                case LoginStateType.Allowed:
                case LoginStateType.AllowedWithMasterPassword:
                case LoginStateType.Valid:
                case LoginStateType.ValidDefaultAdministrator:
                    return string.Empty;
                case LoginStateType.AccountDisabled:
                    return UserAdministrationResources.Str_AccountDisabled;
                case LoginStateType.MaxRetriesReached:
                case LoginStateType.AdminMaxRetriesReached:
                case LoginStateType.ExceededNumberOfLoginAttempts:
                case LoginStateType.AccountLockoutByOtherUser:
                    return UserAdministrationResources.Str_LockedFor10Minutes;
                case LoginStateType.AllowedNewPasswordRequired:
                    return UserAdministrationResources.Str_NotAllowedNewPasswordRequired;
                case LoginStateType.ValidPasswordExpired:
                case LoginStateType.ValidPasswordMustBeChanged:
                    return UserAdministrationResources.Str_ChangePasswordAlert;
                default:
                    return UserAdministrationResources.Str_NotAllowed;
            }
        }

        #endregion

        #region Users

        public IEnumerable<IUser> AllUsers
        {
            get { return _databaseService.StructuralDatabaseLayer.GetAllUsers(); }
        }

        /// <summary>
        /// The users that log in with an FDM password, or (LDAP modes) the users without one, who log in through the directory.
        /// </summary>
        public IEnumerable<IUser> AllUsersByMode(UserAuthenticationMode mode)
        {
            bool isDirectory = IsDirectoryMode(mode);
            // In directory modes the NoLogin users are returned, otherwise all the others. ToList
            // fixes the result, so it does not change with later reads of the database.
            return AllUsers.Where(u => (u.UserType == UserAuthenticationMode.NoLogin) == isDirectory).ToList();
        }

        public IUser GetUserByUserId(string userId)
        {
            return _databaseService.StructuralDatabaseLayer.GetUserByUserId(userId);
        }

        public bool CreateUser(IUser user)
        {
            try
            {
                // The user limit is checked against the database before anything is written.
                // Reaching it, or any DatabaseException, returns false instead of throwing.
                if (_databaseService.StructuralDatabaseLayer.GetAllUsers().Count >= Constants.MAX_ALLOWED_USERS)
                    return false;

                bool hasPassword = !string.IsNullOrEmpty(user.Password);
                if (hasPassword)
                {
                    // The plain text in user.Password is replaced by its hash on the passed object
                    // itself. Users without a password, such as directory users, get no hash, no
                    // timestamp and no history entry.
                    user.Password = HashPassword(user.Password);
                    user.PasswordTimestamp = DateTime.Now;
                }
                _databaseService.StructuralDatabaseLayer.CreateUser(user);
                // The history entry is written only after CreateUser has stored the user.
                if (hasPassword)
                    _databaseService.StructuralDatabaseLayer.InsertUsedPassword(user, user.Password);
                return true;
            }
            catch (DatabaseException e)
            {
                logger.Error(e, "AccessControlService.CreateUser");
                return false;
            }
        }

        public bool UpdateUser(IUser user, bool isPasswordChanged)
        {
            try
            {
                // When isPasswordChanged is true, user.Password must hold the new plain text. Here
                // it is hashed, stamped and recorded in the password history before the user row
                // is updated, so the flag must be set only once per new password.
                if (isPasswordChanged && !string.IsNullOrEmpty(user.Password))
                {
                    user.Password = HashPassword(user.Password);
                    user.PasswordTimestamp = DateTime.Now;
                    _databaseService.StructuralDatabaseLayer.InsertUsedPassword(user, user.Password);
                }
                _databaseService.StructuralDatabaseLayer.UpdateUser(user);
            }
            catch (DatabaseException e)
            {
                logger.Error(e, "AccessControlService.UpdateUser");
                return false;
            }

            IUser current = _currentUser;
            // When the edited user is the logged-in one, the current user is replaced by
            // user.Clone() and UserChanged is raised. Role and enabled changes then apply to
            // rights checks at once.
            if (current != null && current.DatabaseId == user.DatabaseId)
            {
                lock (_sync)
                {
                    _currentUser = (IUser)user.Clone();
                }
                Raise(UserChanged);
            }
            return true;
        }

        public bool RemoveUser(IUser user)
        {
            try
            {
                // Topology assignments are revoked before the user row is removed; if the removal
                // then fails, the assignments stay revoked.
                _databaseService.StructuralDatabaseLayer.RevokeUserFromTopology(user);
                _databaseService.StructuralDatabaseLayer.RemoveUser(user);
                return true;
            }
            catch (DatabaseException e)
            {
                logger.Error(e, "AccessControlService.RemoveUser");
                return false;
            }
        }

        /// <summary>
        /// Changes the password when the old one is right and the new one keeps the password rules.
        /// </summary>
        public bool ChangePassword(IUser user, string oldPassword, string newPassword)
        {
            IUser stored = user == null ? null : GetUserByUserId(user.UserId);
            // The old password is checked against the record read from the database, not against
            // the passed object, and the new one must pass the password rules.
            if (stored == null || !VerifyPassword(oldPassword, stored.Password))
                return false;
            if (new CheckPasswordSettings(_databaseService).CheckPassword(stored, newPassword, true) != PasswordFailureType.None)
                return false;

            // The new password is set here as plain text because UpdateUser with isPasswordChanged
            // true hashes it, stamps it and records it in the history.
            stored.Password = newPassword;
            stored.ChangePasswordAfterFirstLogin = false;
            if (!UpdateUser(stored, true))
                return false;
            // Only after a successful update are the hash, timestamp and flag copied back to the
            // caller's object; otherwise the object keeps its old values.
            user.Password = stored.Password;
            user.PasswordTimestamp = stored.PasswordTimestamp;
            user.ChangePasswordAfterFirstLogin = false;
            return true;
        }

        public int MaxPasswordLength
        {
            get { return 32; }
        }

        #endregion

        #region Settings and licensing

        /// <summary>
        /// The user administration settings of the database, read once per database connection.
        /// </summary>
        public IUserAdminSettings UserAdministrationSettings
        {
            get
            {
                try
                {
                    // The failure flag is cleared on every read and set again only if this read
                    // throws. The database is asked only while nothing is cached and a database
                    // layer is available; otherwise the cached value, possibly null, is returned.
                    _userAdminSettingsReadFailed = false;
                    if (_userAdminSettings == null && _databaseService.IsDatabaseLayerAvailable)
                        _userAdminSettings = _databaseService.StructuralDatabaseLayer.UserAdminSettings;
                    return _userAdminSettings;
                }
                catch (DatabaseException e)
                {
                    logger.Error(e, "AccessControlService.UserAdministrationSettings");
                    _userAdminSettingsReadFailed = true;
                    return null;
                }
            }
            set
            {
                // The database is written first; if that throws, the cache and SettingsChanged
                // stay untouched.
                _databaseService.StructuralDatabaseLayer.UpdateUserAdminSettings(value);
                _userAdminSettings = value;
                Raise(SettingsChanged);
            }
        }

        public ILdapManagement Ldap
        {
            get { return _ldap ?? (_ldap = new LdapManagement(_databaseService)); }
        }

        public virtual ILicensing Licensing
        {
            get { return _licensing ?? (_licensing = LicensingFactory.CreateLicensing(_databaseService)); }
        }

        public ILicensing SimpleLicensing
        {
            // Simple licensing is built from this service itself, not from the database service.
            get { return _simpleLicensing ?? (_simpleLicensing = LicensingFactory.CreateSimpleLicensing(this)); }
        }

        #endregion

        public void Dispose()
        {
            if (_licensing != null)
                _licensing.Dispose();
            // The second check keeps an instance that serves as both licensing and simple
            // licensing from being disposed twice. Clearing the fields lets the next read create
            // new instances.
            if (_simpleLicensing != null && _simpleLicensing != _licensing)
                _simpleLicensing.Dispose();
            _licensing = null;
            _simpleLicensing = null;
        }

        /// <summary>
        /// The form in which passwords are stored: the Base64 of a random salt followed by the PBKDF2 (HMAC-SHA-256) key
        /// of the UTF-8 text.
        /// </summary>
        internal static string HashPassword(string password)
        {
            // The string overload of Rfc2898DeriveBytes draws a random 16-byte salt and encodes
            // the text as UTF-8, which VerifyPassword matches. The 16 salt bytes plus 32 key bytes
            // make 48 bytes, which give a 64-character Base64 string.
            using (var pbkdf2 = new Rfc2898DeriveBytes(password ?? string.Empty, SaltLength, HashIterations, HashAlgorithmName.SHA256))
            {
                return Convert.ToBase64String(pbkdf2.Salt.Concat(pbkdf2.GetBytes(KeyLength)).ToArray());
            }
        }

        /// <summary>
        /// Whether the password is the stored one; a password stored in the earlier form, the Base64 SHA-256 hash of the
        /// UTF-8 text, is still read.
        /// </summary>
        internal static bool VerifyPassword(string password, string storedPassword)
        {
            // The stored form is told apart by length: 48 bytes encode to 48 / 3 * 4 = 64
            // characters, while a 32-byte SHA-256 hash encodes to 44. Any other length, or null,
            // goes to the older check, where null never matches.
            if (storedPassword == null || storedPassword.Length != (SaltLength + KeyLength) / 3 * 4)
            {
                using (SHA256 sha = SHA256.Create())
                {
                    return storedPassword == Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? string.Empty)));
                }
            }
            byte[] stored = Convert.FromBase64String(storedPassword);
            // The first 16 stored bytes are the salt. Deriving with the same salt and rounds must
            // reproduce the remaining 32 bytes.
            using (var pbkdf2 = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(password ?? string.Empty), stored.Take(SaltLength).ToArray(), HashIterations, HashAlgorithmName.SHA256))
            {
                return pbkdf2.GetBytes(KeyLength).SequenceEqual(stored.Skip(SaltLength));
            }
        }

        private bool Authenticate(IUser user, string password, IUserAdminSettings settings)
        {
            if (user == null)
                return false;
            // NoLogin users have no FDM password, so they can log in only through the directory
            // and only while a directory mode is set. Everyone else is checked against the stored
            // hash.
            if (user.UserType == UserAuthenticationMode.NoLogin)
                return IsDirectoryMode(settings.AuthenticationMode) && Ldap.Authenticate(new LoginData(user.UserId, password));
            return VerifyPassword(password, user.Password);
        }

        private static bool IsDirectoryMode(UserAuthenticationMode mode)
        {
            return mode == UserAuthenticationMode.Ldap || mode == UserAuthenticationMode.Active_Directory || mode == UserAuthenticationMode.WindowsLdap;
        }

        private static int GetMaxRetries(MaxRetriesType maxRetries)
        {
            switch (maxRetries)
            {
                case MaxRetriesType.Three: return 3;
                case MaxRetriesType.Five: return 5;
                // Any other setting means no limit, because the byte counter never reaches
                // int.MaxValue.
                default: return int.MaxValue;
            }
        }

        private static int GetExpirationDays(PasswordExpirationType expiration)
        {
            switch (expiration)
            {
                case PasswordExpirationType.ThirtyDays: return 30;
                case PasswordExpirationType.SixtyDays: return 60;
                case PasswordExpirationType.NinetyDays: return 90;
                case PasswordExpirationType.OneHundredAndTwentyDays: return 120;
                // 0 stands for no expiration, and LogIn treats it as never expiring.
                default: return 0;
            }
        }

        /// <summary>
        /// The ids of one column in the rows of a user-in-topology table that belong to the user (column "userId").
        /// </summary>
        private static IList<long> SelectIds(DataTable table, IUser user, string column)
        {
            // Rows with a null id in the requested column are skipped, and duplicate ids are
            // removed.
            return table.Rows.Cast<DataRow>()
                .Where(row => Convert.ToInt64(row["userId"]) == user.DatabaseId && row[column] != DBNull.Value)
                .Select(row => Convert.ToInt64(row[column])).Distinct().ToList();
        }

        private void Raise(EventHandler<EventArgs> handler)
        {
            // A null handler means there are no subscribers.
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
