/*
 * Maps a license type to the number of devices one template may hold.
 */
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;

namespace Jalvirio.Fdm.Common.BusinessEntities.Templates
{
    public static class TemplateLicenseInfo
    {
        public static int MaxAllowedDevicesPerTemplate(LicenseType currentLicense)
        {
            // Full and Premium get int.MaxValue, which is effectively no cap; every other value,
            // including values not listed here, gets 1.
            switch (currentLicense)
            {
                case LicenseType.Unknown:
                case LicenseType.Demo:
                case LicenseType.Edit:
                    return 1;
                case LicenseType.Full:
                case LicenseType.Premium:
                    return int.MaxValue;
                default:
                    return 1;
            }
        }
    }
}
