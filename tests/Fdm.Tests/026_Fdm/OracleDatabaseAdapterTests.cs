/*
 * Checks the Oracle adapter without a reachable server. Choosing Oracle in DatabaseService must
 * yield a layer and a schema update that both fail with a DatabaseException wrapping an
 * OracleException. The adapter must refuse a SQL Server setting. Every update script has to be
 * embedded in the adapter assembly. The configuration control, once closed with true, must write
 * host, port, SID and user back into the connection string.
 */
using System;
using Jalvirio.Fdm.Common.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.OracleAdapter;
using Oracle.DataAccess.Client;
using Xunit;

namespace Fdm.Tests.OracleAdapter
{
    /// <summary>
    /// No Oracle server runs here: the Oracle.DataAccess stand-in fails to open as against a host without a listener.
    /// </summary>
    public class OracleDatabaseAdapterTests
    {
        [Fact]
        public void TheAdapterSelectedForAnOracleSetting_FailsAsAnUnreachableServerDoes()
        {
            // The service gets no reporting tester. Only the database adapter behind it is
            // exercised here.
            var service = new DatabaseService((IReportingConnectionTester)null);
            var setting = service.GetConnectionSetting(DatabaseAdapterType.Oracle);
            // ChangeConnectionSettings accepts the setting even though the server cannot be
            // reached; the failure only appears when a layer is used.
            Assert.True(service.ChangeConnectionSettings(setting));

            // Any layer call surfaces the connect failure. DeleteDevice must wrap it in a
            // DatabaseException whose InnerException is the OracleException.
            var layer = Assert.Throws<DatabaseException>(() => service.StructuralDatabaseLayer.DeleteDevice(1L));
            Assert.Equal(12541, Assert.IsType<OracleException>(layer.InnerException).Number);
            // The setting's own validation reports the same failure as NoConnection instead of
            // throwing.
            Assert.Equal(ConnectionSettingsErrorCode.NoConnection, setting.IsDatabaseConfigurationValid());
            // A schema update on an adapter built directly from the setting fails the same way,
            // again with the OracleException as the inner exception.
            var schema = Assert.Throws<DatabaseException>(() => new OracleDatabaseAdapter(setting).UpdateDatabaseSchema(false));
            Assert.IsType<OracleException>(schema.InnerException);
        }

        [Fact]
        public void AnAdapterRejectsASettingOfAnotherDatabase()
        {
            var other = new Jalvirio.Fdm.Database.SqlServerAdapter.SqlServerConnectionSetting(null);
            // The constructor checks the setting's type and throws ArgumentException for a
            // SqlServerConnectionSetting.
            Assert.Throws<ArgumentException>(() => new OracleDatabaseAdapter(other));
        }

        [Fact]
        public void EveryScriptTheSchemaUpdateRuns_IsEmbedded()
        {
            // Scripts are looked up by manifest resource name, so a script that is not embedded
            // under this exact prefix makes Contains fail.
            var names = typeof(OracleDatabaseAdapter).Assembly.GetManifestResourceNames();
            const string prefix = "Jalvirio.Fdm.Database.OracleAdapter.Properties.";

            Assert.Contains(prefix + "InitDatabase_SqlServer.sql", names);
            // The bounds are inclusive, so the update scripts numbered 1 to 46 must all be
            // present.
            for (int step = 1; step <= 46; step++)
            {
                Assert.Contains(prefix + "UpdateDatabase" + step + "_Oracle.sql", names);
            }
        }

        [Fact]
        public void TheConfigurationControl_ShowsAndWritesBackHostPortSidAndUser()
        {
            var setting = new OracleConnectionSetting(null);
            // EncodeDataSource packs host, port and SID into the builder's single DataSource
            // value, and the Decode helpers below take it apart again.
            setting.ConnectionString = new OracleConnectionStringBuilder
            {
                DataSource = OracleConnectionSetting.EncodeDataSource("db.example", 1522, "FDM"),
                UserID = "fdm",
                Password = "secret"
            }.ConnectionString;

            // Opening the control loads the current connection string into it. Closing it with
            // true writes the control's values back into the setting, so this round trip must keep
            // every field.
            var control = setting.OpenConfigurationControl(CheckConnectionBehavior.DefaultBehavior, DisplayOptions.DatabaseSection);
            Assert.IsType<OracleConfigurationUserControl>(control);
            setting.CloseConfigurationControl(true);

            var builder = new OracleConnectionStringBuilder(setting.ConnectionString);
            Assert.Equal("db.example", OracleConnectionSetting.DecodeHost(builder.DataSource));
            // DecodePort returns text, so the port comes back as the string "1522" rather than a
            // number.
            Assert.Equal("1522", OracleConnectionSetting.DecodePort(builder.DataSource));
            Assert.Equal("FDM", OracleConnectionSetting.DecodeSid(builder.DataSource));
            Assert.Equal("fdm", builder.UserID);
            // DecodeSid gives an empty string, not an exception, for text that is not an encoded
            // data source.
            Assert.Equal(string.Empty, OracleConnectionSetting.DecodeSid("not a data source"));
        }
    }
}
