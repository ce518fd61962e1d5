namespace Jalvirio.Fdm.Common.Interfaces.AccessControlService
{
  /// <summary>
  /// License property type.
  /// </summary>
  public enum LicenseProperty
  {
    EvvavexSerialNumber,
    EvvavexLicenseKey,
    /// <summary>
    /// Full version string (e.g. 1.2.3.4321)
    /// </summary>
    Version,
    /// <summary>
    /// Short version string (e.g. 1.2.3)
    /// </summary>
    VersionShort,
    Product,
    UsagePeriod,
    Edition,
    MasterPasswordInput,
    SoftwareIdFormatted,
    LicenseSerialNumber,
    Licensee,
    ProductClass,
    UserClass,
    LicenseUsage,
    SingleVolumeLicense,
    Reporting,
    ApplicationName,
    ApplicationVersion,
    ExpirationMessage
  }
}
