using Jalvirio.Fdm.Common.AccessControlService.CodeMeterLicensing;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;

namespace Jalvirio.Fdm.Common.AccessControlService
{
    /// <summary>
    /// Creates the licensing of FDM.
    /// </summary>
    public static class LicensingFactory
    {
        /// <summary>
        /// Creates the licensing that only reads the licence (type, properties); it registers nothing in the database.
        /// </summary>
        /// <param name="owner">The object that asks for the licence.</param>
        public static ILicensing CreateSimpleLicensing(object owner)
        {
            return new CodeMeterLicense(null);
        }

        /// <summary>
        /// Creates the full licensing: the licence in use is registered in the database while it is monitored.
        /// </summary>
        public static ILicensing CreateLicensing(IDatabaseService databaseService)
        {
            return new CodeMeterLicense(databaseService);
        }
    }
}
