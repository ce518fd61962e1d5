namespace Jalvirio.Fdm.Common.Interfaces.AccessControlService
{
  public enum LdapResultType
  {
    Success,
    ErrorInvalidSettings
  }

  /// <summary>
  /// Rreturns detailled information about result of sync operation or testing the settings.
  /// </summary>
  public class LdapResult
  {
    /// <summary>
    /// Can be Synchronize or TestSettings.
    /// </summary>
    public LdapResultType ResultType { get; set; }
  }
}
