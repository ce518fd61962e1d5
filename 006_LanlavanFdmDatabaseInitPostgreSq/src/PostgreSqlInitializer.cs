/*
 * Wires a database service to the access-control, audit-trail and BPI dashboard services and a
 * settings observer, then uses it to set up a PostgreSQL schema. The parameterless InitDatabase
 * picks the current connection setting or builds a default one from branding resources. It hands
 * that setting to the overload, which applies it and recreates the schema, and then persists the
 * setting. SaveConnectionSetting and RefreshLicense work through the same database service
 * instance.
 */
using System;
using System.Data.Common;
using System.Globalization;

using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.DatabaseService;
using Jalvirio.Fdm.Common.AuditTrailService;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.AccessControlService.CodeMeterLicensing;
using Jalvirio.Fdm.Common.BpiDashboardAccessService;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using EH.Fdm.Common.Branding.Properties;

using Npgsql;

namespace Lanlavan.Fdm.Database.InitPostgreSql
{
    public class PostgreSqlInitializer
    {
        private readonly IDatabaseService _databaseService;
        private readonly DatabaseSettingsObserver _observer;

        public IDatabaseConnectionSetting CurrentConnectionSetting
        {
            get
            {
                return _databaseService.CurrentConnectionSetting;
            }
        }

        /// <summary>
        /// Set once in the constructor; the same instance is passed to the audit-trail, dashboard
        /// and observer services, so callers share their access-control state.
        /// </summary>
        public IAccessControlService AccessControlService { get; private set;}
      
        /// <summary>
        /// The database service is created first because every other service takes it, and access
        /// control comes before the two services that depend on it.
        /// </summary>
        public PostgreSqlInitializer()
        {
            _databaseService = new DatabaseService(new ReportingConnectionTester());
            AccessControlService = new AccessControlService(_databaseService);
            var auditTrailService = new AuditTrailService(_databaseService, AccessControlService);
            var bpiDashboardAccessService = new BpiDashboardAccessService(_databaseService, AccessControlService);
            _observer = new DatabaseSettingsObserver(_databaseService, auditTrailService, AccessControlService, bpiDashboardAccessService);
        }

     

        public RecreateErrorCode InitDatabase()
        {
            IDatabaseConnectionSetting connectionSetting = _databaseService.CurrentConnectionSetting;
          
            // A null setting or an empty connection string both fall back to the PostgreSQL
            // setting with defaults from resources.
            if (connectionSetting == null || string.IsNullOrEmpty(connectionSetting.ConnectionString))
            {
                connectionSetting = _databaseService.GetConnectionSetting(DatabaseAdapterType.PostgreSql);
                // Port and timeout are parsed with the invariant culture so the machine locale has
                // no effect; non-numeric resource text makes Int32.Parse throw before anything is
                // applied or saved.
                NpgsqlConnectionStringBuilder npgsqlConnectionStringBuilder = new NpgsqlConnectionStringBuilder
                {
                    Host = Resources.PostgreDefaultServer,
                    CommandTimeout = Int32.Parse(Resources.PostgreDefaultTimeout, NumberStyles.Integer, CultureInfo.InvariantCulture),
                    Port = Int32.Parse(Resources.PostgreDefaultPort, NumberStyles.Integer, CultureInfo.InvariantCulture),
                    Database = Resources.PostgreDefaultDatabaseName,
                    Username = Resources.PostgreDefaultUserName,
                    Password = Resources.PostgreDefaultPassword
                };
                connectionSetting.ConnectionString = npgsqlConnectionStringBuilder.ConnectionString;
            }
            RecreateErrorCode recreateErrorCode = InitDatabase(connectionSetting);

            // Runs whatever code comes back, so the applied setting is persisted even when schema
            // recreation failed.
            _databaseService.SaveCurrentConnectionSettings();

            return recreateErrorCode;
        }

        public RecreateErrorCode InitDatabase(IDatabaseConnectionSetting connectionSetting)
        {
            _databaseService.ChangeConnectionSettings(connectionSetting);

            // An unavailable database layer and a DatabaseException during recreation both end in
            // LicensingError; other exception types propagate to the caller.
            if (_databaseService.IsDatabaseLayerAvailable)
            {
                try
                {
                    return _databaseService.RecreateDatabaseSchema(false);
                }
                catch (DatabaseException)
                {
                    // schema should be created by system integrator.
                }
            }
            return RecreateErrorCode.LicensingError;
        }

        public void SaveConnectionSetting(IDatabaseConnectionSetting connectionSetting)
        {
            _databaseService.ChangeConnectionSettings(connectionSetting);
            _databaseService.SaveCurrentConnectionSettings();
        }

        public void RefreshLicense()
        {
            // The using block disposes the refresh service even when Recover throws.
            using (var refreshService = new LicenseContainerRefreshService(_databaseService))
            {
                refreshService.Recover();
            }
        }
    }
}
