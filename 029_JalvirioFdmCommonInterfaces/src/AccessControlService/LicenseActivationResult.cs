namespace Jalvirio.Fdm.Common.Interfaces.AccessControlService
{
  public enum LicenseActivationResult
  {
    /// <summary>
    /// Activation of the new license was successful
    /// </summary>
    ActivationSuccessful,

    /// <summary>
    /// Activation has failed due to a tampering of the license data
    /// </summary>
    ErrorInvalidLicenseInformation,

    ErrorCannotActivateNewLicense,
  }
}
