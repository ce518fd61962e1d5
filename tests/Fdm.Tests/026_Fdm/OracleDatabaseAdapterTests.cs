using System;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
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
            var setting = new OracleConnectionSetting(null);
            var adapter = new OracleDatabaseAdapter(setting);

            var schema = Assert.Throws<DatabaseException>(() => adapter.UpdateDatabaseSchema(false));
            Assert.Equal(12541, Assert.IsType<OracleException>(schema.InnerException).Number);
            var layer = Assert.Throws<DatabaseException>(() => adapter.StructuralDatabaseLayer.DeleteDevice(1L));
            Assert.IsType<OracleException>(layer.InnerException);
            Assert.Equal(ConnectionSettingsErrorCode.NoConnection, setting.IsDatabaseConfigurationValid());
        }

        [Fact]
        public void AnAdapterRejectsASettingOfAnotherDatabase()
        {
            var other = new Jalvirio.Fdm.Database.SqlServerAdapter.SqlServerConnectionSetting(null);
            Assert.Throws<ArgumentException>(() => new OracleDatabaseAdapter(other));
        }

        [Fact]
        public void TheDataSourceTheControlWrites_IsReadBackIntoHostPortAndSid()
        {
            string dataSource = OracleConnectionSetting.EncodeDataSource("db.example", 1522, "FDM");

            Assert.Equal("db.example", OracleConnectionSetting.DecodeHost(dataSource));
            Assert.Equal("1522", OracleConnectionSetting.DecodePort(dataSource));
            Assert.Equal("FDM", OracleConnectionSetting.DecodeSid(dataSource));
            Assert.Equal(string.Empty, OracleConnectionSetting.DecodeSid("not a data source"));
        }
    }
}
