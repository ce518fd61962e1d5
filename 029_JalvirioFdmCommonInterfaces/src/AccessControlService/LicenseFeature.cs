namespace Jalvirio.Fdm.Common.Interfaces.AccessControlService
{
  /// <summary>
  /// Enumeration of lincese features.
  /// </summary>
  public enum LicenseFeature: byte
  {
    Essential = 0,
    Professional = 1,
    ProfessionalDemo = 2,
    FdmInvalid = 3
  }
}
