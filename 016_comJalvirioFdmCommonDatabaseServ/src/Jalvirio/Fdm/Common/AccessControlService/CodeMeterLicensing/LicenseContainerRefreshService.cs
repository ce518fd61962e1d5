using System;
using System.Collections.Generic;
using Com.Landezo.License;
using Com.Landezo.License.Dao;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;

namespace Jalvirio.Fdm.Common.AccessControlService.CodeMeterLicensing
{
    /// <summary>
    /// Writes the FDM licence containers found by CodeMeter into the database's licence table.
    /// </summary>
    public class LicenseContainerRefreshService : IDisposable
    {
        private readonly IDatabaseService _databaseService;
        private LicenseUtil _licenseUtil;

        public LicenseContainerRefreshService(IDatabaseService databaseService)
        {
            _databaseService = databaseService;
            _licenseUtil = new LicenseUtil();
        }

        /// <summary>
        /// Adds or updates a container entry for each FDM licence found.
        /// </summary>
        public void Recover()
        {
            IList<ILicense> licenses = _licenseUtil.GetLicenses(CodeMeterLicense.FdmProductCode);
            if (licenses == null || !_databaseService.IsDatabaseLayerAvailable)
                return;

            foreach (ILicense license in licenses)
            {
                if (license.ProductCode != CodeMeterLicense.FdmProductCode)
                    continue;
                _databaseService.LicenseLayer.AddOrUpdateContainer(CodeMeterLicense.CreateContainer(license));
            }
        }

        public void Dispose()
        {
            _licenseUtil = null;
        }
    }
}
