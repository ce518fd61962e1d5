namespace Jalvirio.Fdm.Common.Interfaces.AccessControlService
{
  /// <summary>
  /// LDAP functionality.
  /// </summary>
  public interface ILdapManagement
  {
    /// <summary>
    /// Currently used settings.
    /// </summary>
    ILdapSettings Settings { get; set; }

    /// <summary>
    /// Tests settings.
    /// </summary>
    /// <param name="settings">settings</param>
    /// <param name="loginData">login data (to test access if FDA is not set up)</param>
    /// <returns></returns>
    LdapResult TestSettings(ILdapSettings settings, LoginData loginData = null);

    /// <summary>
    /// Synchronization of FDM user database with LDAP server.
    /// </summary>
    /// <param name="settings">settings</param>
    /// <param name="loginData">login data (to test access if FDA is not set up)</param>
    /// <returns></returns>
    LdapResult Synchronize(ILdapSettings settings, LoginData loginData = null);

    /// <summary>
    /// Authenticate user over LDAP server.
    /// </summary>
    /// <param name="loginData">login data</param>
    /// <returns>loggedin user if authentication succeeded; otherwise, <c>null</c>.</returns>
    bool Authenticate(LoginData loginData);
  }
}
