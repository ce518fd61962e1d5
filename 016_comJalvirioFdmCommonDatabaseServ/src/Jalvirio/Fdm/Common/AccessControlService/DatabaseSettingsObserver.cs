/*
 * Reacts to the database service's ConnectionSettingChanged event, subscribed in the constructor.
 * When the database layer is available it writes a DatabaseSettingChanged audit trail event. If a
 * dashboard access service exists, the licence allows reporting and the dashboard can connect, it
 * also updates the dashboard connection. Errors are logged, not passed on.
 */
using System;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.DashboardAccessService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.AccessControlService
{
    /// <summary>
    /// Follows the database connection settings: a change is written to the audit trail and, where the licence
    /// allows reporting, handed on to the reporting server's connection.
    /// </summary>
    public class DatabaseSettingsObserver
    {
        private static readonly EventLogger logger = EventLogger.Instance;
        private readonly IDatabaseService _databaseService;
        private readonly IAuditTrailService _auditTrailService;
        private readonly IAccessControlService _accessControlService;
        private readonly IDashboardAccessService _dashboardAccessService;

        public DatabaseSettingsObserver(IDatabaseService databaseService, IAuditTrailService auditTrailService,
                                        IAccessControlService accessControlService, IDashboardAccessService dashboardAccessService)
        {
            _databaseService = databaseService;
            _auditTrailService = auditTrailService;
            _accessControlService = accessControlService;
            _dashboardAccessService = dashboardAccessService;
            _databaseService.ConnectionSettingChanged += OnConnectionSettingChanged;
        }

        private void OnConnectionSettingChanged(object sender, EventArgs e)
        {
            // Nothing is recorded while the database layer is unavailable.
            if (!_databaseService.IsDatabaseLayerAvailable)
                return;

            try
            {
                _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.DatabaseSettingChanged);
                // The dashboard service is optional; the conditions are tested in order, so
                // CanConnect is only tried with a reporting licence.
                if (_dashboardAccessService != null && _accessControlService.Licensing.IsReportingAllowed && _dashboardAccessService.CanConnect())
                    _dashboardAccessService.UpdateConnection(null, null);
            }
            catch (Exception ex)
            {
                // Catching here keeps a failing audit entry or dashboard update from reaching the
                // code that raised the setting change.
                logger.Error(ex, "DatabaseSettingsObserver.OnConnectionSettingChanged");
            }
        }
    }
}
