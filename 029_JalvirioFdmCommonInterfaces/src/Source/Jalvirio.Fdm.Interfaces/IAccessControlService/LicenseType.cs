namespace Jalvirio.Fdm.Common.Interfaces.AccessControlService
{
  public enum LicenseType
  {
    Manipulated = -1,
    Essential = 0,
    ProfessionalDemoNotExpired = 1,
    ProfessionalDemoExpired = 2,
    Professional = 3,
    NoLicense = 4
  };
}
