using System;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;

namespace Jalvirio.Fdm.Common.AccessControlService
{
    /// <summary>
    /// Access control of the FDM Automatic service and its tray icon: what the service does without a
    /// logged-in user is done in the name of the account that runs it.
    /// </summary>
    public class AutomaticAccessControlService : AccessControlService
    {
        private readonly bool _isLicenseMonitored;

        /// <param name="databaseService">The database of the automatic jobs.</param>
        /// <param name="isLicenseMonitored">true for the service that occupies the licence while a job runs
        /// (full licensing); false where the licence is only read.</param>
        public AutomaticAccessControlService(IDatabaseService databaseService, bool isLicenseMonitored)
            : base(databaseService)
        {
            _isLicenseMonitored = isLicenseMonitored;
        }

        public override string UserId
        {
            get { return IsLoggedOut ? Environment.UserName : base.UserId; }
        }

        public override string UserName
        {
            get { return IsLoggedOut ? Environment.UserName : base.UserName; }
        }

        public override ILicensing Licensing
        {
            get { return _isLicenseMonitored ? base.Licensing : SimpleLicensing; }
        }
    }
}
