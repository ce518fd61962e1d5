using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.AccessControlService
{
  /// <summary>
  ///   Access control service. Responsible for creating the access routes from 
  ///   external components to internal components (devices, topology etc.)
  /// </summary>
  public interface IAccessControlService : IServiceBase, IDisposable
  {
    #region Events

    /// <summary>
    /// Indicates that the current user changed
    /// </summary>
    event EventHandler<EventArgs> UserChanged;

    /// <summary>
    /// Informs about logging out.
    /// </summary>
    event EventHandler<LogoffEventArgs> LoggingOut;

    /// <summary>
    /// Informs about logging out.
    /// </summary>
    event EventHandler<LogoffEventArgs> LoggedOut;

    /// <summary>
    /// Logged in event ... called after successfully log in.
    /// </summary>
    event EventHandler<EventArgs> LoggedIn;

    /// <summary>
    /// Executing FDA action event ... called after successfully log in.
    /// </summary>
    event EventHandler<UserAuthenticationEventArgs> ExecutingFdaAction;

    /// <summary>
    /// Called after failed fda authentication.
    /// </summary>
    event EventHandler<FdaAuthenticationFailedEventArgs> FdaAuthenticationFailed;

    /// <summary>
    /// Called after changes of settings.
    /// </summary>
    event EventHandler<EventArgs> SettingsChanged;
    #endregion

    /// <summary>
    /// returns a boolean whether current user is allowed to perform the permission type or not
    /// </summary>
    /// <param name="permissionType"></param>
    /// <returns>
    /// true => current user is allowed to perform the permission type
    /// false => current user is not allowed to perform the permission type
    /// </returns>
    bool IsAllowed(PermissionType permissionType);

    /// <summary>
    ///   Requests FDA permission. If permission type does not require -> true is returned.
    ///   There is no restriction to Administrator rights.
    /// </summary>
    /// <param name="permissionType">Configuration type which is behind the FDA permission.</param>
    /// <returns><c>true</c> if request was successful; else, <c>false</c>.</returns>
    bool RequestFdaPermission(PermissionType permissionType);

    /// <summary>
    ///   Requests FDA permission. If permission type does not require -> true is returned.
    ///   There is no restriction to Administrator rights.
    /// </summary>
    /// <param name="permissionType">Configuration type which is behind the FDA permission.</param>
    /// <param name="reason">failure reason</param>
    /// <returns><c>true</c> if request was successful; else, <c>false</c>.</returns>
    bool RequestFdaPermission(PermissionType permissionType, out string reason);

    /// <summary>
    /// handles login to FDM for the specified user name and password, returns the login state
    /// </summary>
    /// <param name="userId"></param>
    /// <param name="password"></param>
    /// <returns>Login state</returns>
    LoginStateType LogIn(string userId, string password);

    /// <summary>
    /// handles logout from FDM
    /// </summary>
    void LogOut(bool isAutomaticLogout = false);

    /// <summary>
    /// Changes the password of an user
    /// </summary>
    /// <param name="user">The target user</param>
    /// <param name="oldPassword">The user's old password</param>
    /// <param name="newPassword">The user's new password</param>
    /// <returns>True if the user's password is changed successfully</returns>
    bool ChangePassword(IUser user, string oldPassword, string newPassword);

    /// <summary>
    /// returns user name of the current user
    /// </summary>
    /// <returns>user name of the current user</returns>
    string UserName { get; }

    /// <summary>
    /// returns user Id of the current user
    /// </summary>
    /// <returns>user Id of the current user</returns>
    string UserId { get; }

    /// <summary>
    /// returns user role of the current user
    /// </summary>
    /// <returns>user role of the current user</returns>
    UserRoleType UserRole { get; }

    /// <summary>
    /// returns whether user administration is enable or not
    /// </summary>
    /// <returns>whether user administration is enable or not</returns>
    bool IsUserAdministrationEnabled { get; }

    /// <summary>
    /// indicates whether user is logged out or not
    /// </summary>
    /// <returns>whether user is logged out or not</returns>
    bool IsLoggedOut { get; }

    /// <summary>
    /// returns login error messages for the specified login error state
    /// </summary>
    /// <param name="loginStateType">Login state from AccessControlService login method</param>
    /// <returns>the login error messages for the specified login error state</returns>
    string GetLoginFailureString(LoginStateType loginStateType);

    /// <summary>
    /// Gets list of all access rights of the specified user.
    /// </summary>
    /// <param name="user">The target user.</param>
    /// <returns>List of all access rights of the specified user.</returns>
    IList<int> GetUserAccessRights(IUser user);

    /// <summary>
    /// Gets list of all access rights of the current user
    /// </summary>
    /// <returns>List of all access rights of the current user</returns>
        IList<int> GetUserAccessRights();

    /// <summary>
    /// Gets list of the id of configurations of which the current user has the permission to access
    /// </summary>
    /// <returns>List of the is of configurations of which the current user has the permission to access</returns>
    IList<long> GetUserConfigurationAccessRights();

    /// <summary>
    /// Gets the user which the specifies user id belongs to
    /// </summary>
    /// <param name="userId">The specified user id</param>
    /// <returns>The user beloning to the specified user id</returns>
    IUser GetUserByUserId(string userId);

    /// <summary>
    /// Creates the specified user
    /// </summary>
    /// <param name="user">The target user</param>
    /// <returns>True if the user is created successfully</returns>
    bool CreateUser(IUser user);

    /// <summary>
    /// Updates the settings of the specified user
    /// </summary>
    /// <param name="user">The target user</param>
    /// <param name="isPasswordChanged">True if user's password is changed</param>
    /// <returns>True if the specified user's settings are updated successfully</returns>
    bool UpdateUser(IUser user, bool isPasswordChanged);

    /// <summary>
    /// Removes the specified user
    /// </summary>
    /// <param name="user">The target user</param>
    /// <returns>True if the user is removed successfully </returns>
    bool RemoveUser(IUser user);

    /// <summary>
    /// Returns the user administration settings. Returns null, if there are no settings available.
    /// </summary>
    IUserAdminSettings UserAdministrationSettings { get; set; }

    /// <summary>
    /// Gets the ldap management.
    /// </summary>
    ILdapManagement Ldap { get; }

    /// <summary>
    /// Gets all users.
    /// </summary>
    IEnumerable<IUser> AllUsers { get; }

    /// <summary>
    /// All users filtered by authentication mode.
    /// </summary>
    IEnumerable<IUser> AllUsersByMode(UserAuthenticationMode mode);

    /// <summary>
    /// Gets the maximum password length.
    /// </summary>
    int MaxPasswordLength { get; }

    /// <summary>
    /// Gets the licensing interface if full licensing is required (device configuration dialog etc.)
    /// </summary>
    ILicensing Licensing { get; }

    /// <summary>
    /// Returns procession bar simple licensing class
    /// </summary>
    ILicensing SimpleLicensing { get; }
  }
}
