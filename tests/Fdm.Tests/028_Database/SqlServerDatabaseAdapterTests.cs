/*
 * Checks the SQL Server adapter against a port on which nothing listens. Choosing SqlServer2005 in
 * DatabaseService must yield a layer and a schema update that both fail with a DatabaseException
 * wrapping a SqlException. Storing an empty list of device events must be answered without
 * touching the server. All scripts have to be embedded, and an Oracle setting must be refused.
 * UnreachableSetting is the shared setup that redirects a setting's connection string to the
 * closed port.
 */
using System;
using System.Data.SqlClient;
using System.Net;
using System.Net.Sockets;
using Jalvirio.Fdm.Common.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.SqlServerAdapter;
using Xunit;

namespace Fdm.Tests.SqlServerAdapter
{
    /// <summary>
    /// No SQL Server runs here: the setting points at a closed port on this machine.
    /// </summary>
    public class SqlServerDatabaseAdapterTests
    {
        /// <summary>
        /// Changes the connection string of the setting it is given and returns that same object.
        /// </summary>
        private static IDatabaseConnectionSetting UnreachableSetting(IDatabaseConnectionSetting setting)
        {
            // Binding to port 0 lets the operating system pick a free loopback port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            // Stopping the listener leaves nothing on that port, so connection attempts there are
            // refused.
            listener.Stop();

            // "host,port" is SQL Server's DataSource syntax for an explicit port. SQL login
            // replaces integrated security, a 3-second ConnectTimeout keeps the failure quick, and
            // pooling is off so every attempt opens a new connection.
            setting.ConnectionString = new SqlConnectionStringBuilder(setting.ConnectionString)
            {
                DataSource = "127.0.0.1," + closedPort,
                IntegratedSecurity = false,
                UserID = "fdm",
                Password = "fdm",
                ConnectTimeout = 3,
                Pooling = false
            }.ConnectionString;
            return setting;
        }

        [Fact]
        public void TheAdapterSelectedForASqlServerSetting_FailsAsAnUnreachableServerDoes()
        {
            var service = new DatabaseService((IReportingConnectionTester)null);
            var setting = UnreachableSetting(service.GetConnectionSetting(DatabaseAdapterType.SqlServer2005));
            Assert.True(service.ChangeConnectionSettings(setting));

            // Even an empty logbook array reaches the server, so the call fails with the
            // SqlException as the inner exception.
            var layer = Assert.Throws<DatabaseException>(() => service.MeasurementDatabaseLayer.StoreIfNewLogbookEntry(1L, new Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer.ILogbook[0]));
            Assert.IsType<SqlException>(layer.InnerException);
            // The setting's own validation reports the same failure as NoConnection.
            Assert.Equal(ConnectionSettingsErrorCode.NoConnection, setting.IsDatabaseConfigurationValid());
            // A schema update on an adapter built directly from the setting fails with a
            // SqlException as the inner exception as well.
            var schema = Assert.Throws<DatabaseException>(() => new SqlServerDatabaseAdapter(setting).UpdateDatabaseSchema(false));
            Assert.IsType<SqlException>(schema.InnerException);
        }

        [Fact]
        public void NoDeviceEventsToStore_IsAnsweredWithoutTheServer()
        {
            var adapter = new SqlServerDatabaseAdapter(UnreachableSetting(new SqlServerConnectionSetting(null)));

            // Unlike the logbook call, an empty set of device events returns null before any
            // connection is opened, so the closed port is never hit.
            Assert.Null(adapter.MeasurementDatabaseLayer.StoreIfNewDeviceEvents(1L, new Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IDeviceEvent[0]));
        }

        [Fact]
        public void EveryScriptTheSchemaUpdateRuns_IsEmbedded()
        {
            var names = typeof(SqlServerDatabaseAdapter).Assembly.GetManifestResourceNames();
            const string prefix = "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.";

            Assert.Contains(prefix + "InitDatabase_SqlServer.sql", names);
            Assert.Contains(prefix + "StoredProcedures.sql", names);
            // Update scripts 1 to 40, both ends included, must be embedded next to the init and
            // stored-procedure scripts.
            for (int step = 1; step <= 40; step++)
            {
                Assert.Contains(prefix + "UpdateDatabase" + step + "_SqlServer.sql", names);
            }
        }

        [Fact]
        public void AnAdapterRejectsASettingOfAnotherDatabase()
        {
            var other = new Jalvirio.Fdm.Database.OracleAdapter.OracleConnectionSetting(null);
            // The constructor checks the setting's type and throws ArgumentException for an
            // OracleConnectionSetting.
            Assert.Throws<ArgumentException>(() => new SqlServerDatabaseAdapter(other));
        }
    }
}
