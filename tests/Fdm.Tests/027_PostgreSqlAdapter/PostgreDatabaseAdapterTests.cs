using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Database.PostgreSqlAdapter;
using Npgsql;
using Xunit;

namespace Fdm.Tests.PostgreSqlAdapter
{
    /// <summary>
    /// Runs against the PostgreSQL on 127.0.0.1 that .ci/run starts; each test uses its own database.
    /// </summary>
    public sealed class PostgreDatabaseAdapterTests : IDisposable
    {
        private readonly string _database = "fdm_test_" + Guid.NewGuid().ToString("N");
        private readonly PostgreConnectionSetting _setting;

        public PostgreDatabaseAdapterTests()
        {
            _setting = new PostgreConnectionSetting(null);
            _setting.ConnectionString = new NpgsqlConnectionStringBuilder(_setting.ConnectionString) { Database = _database, Pooling = false }.ConnectionString;
        }

        public void Dispose()
        {
            var builder = new NpgsqlConnectionStringBuilder(_setting.ConnectionString) { Database = "postgres" };
            using (var connection = new NpgsqlConnection(builder.ConnectionString))
            {
                connection.Open();
                using (var command = new NpgsqlCommand("DROP DATABASE IF EXISTS \"" + _database + "\";", connection))
                {
                    command.ExecuteNonQuery();
                }
            }
        }

        private object Scalar(string sql)
        {
            using (var connection = new NpgsqlConnection(_setting.ConnectionString))
            {
                connection.Open();
                using (var command = new NpgsqlCommand(sql, connection))
                {
                    return command.ExecuteScalar();
                }
            }
        }

        [Fact]
        public void UpdateDatabaseSchema_CreatesTheDatabaseAtTheNewestVersion_AndASecondRunFindsItCurrent()
        {
            var adapter = new PostgreDatabaseAdapter(_setting);

            Assert.Equal(RecreateErrorCode.Success, adapter.UpdateDatabaseSchema(false));
            Assert.Equal(47, Convert.ToInt32(Scalar("SELECT \"version\" FROM \"FdmSchema\";")));
            var dbid = (string)Scalar("SELECT \"dbid\" FROM \"FdmSchema\";");
            Assert.False(string.IsNullOrEmpty(dbid));

            Assert.Equal(RecreateErrorCode.Success, new PostgreDatabaseAdapter(_setting).UpdateDatabaseSchema(false));
            Assert.Equal(dbid, (string)Scalar("SELECT \"dbid\" FROM \"FdmSchema\";"));
        }

        [Fact]
        public void UpdateDatabaseSchema_StepsAnOlderVersionUpToTheNewest_AndRefusesANewerOne()
        {
            var adapter = new PostgreDatabaseAdapter(_setting);
            adapter.UpdateDatabaseSchema(false);

            Scalar("UPDATE \"FdmSchema\" SET \"version\" = 30;");
            Assert.Equal(RecreateErrorCode.Success, adapter.UpdateDatabaseSchema(false));
            Assert.Equal(47, Convert.ToInt32(Scalar("SELECT \"version\" FROM \"FdmSchema\";")));

            Scalar("UPDATE \"FdmSchema\" SET \"version\" = 48;");
            Assert.Equal(RecreateErrorCode.DatabaseTooNew, adapter.UpdateDatabaseSchema(false));
        }

        [Fact]
        public void AnalogMeasurements_StoredTwice_AreReadBackOnceForThePeriod()
        {
            var adapter = new PostgreDatabaseAdapter(_setting);
            adapter.UpdateDatabaseSchema(false);
            long deviceId = Convert.ToInt64(Scalar("INSERT INTO \"Device\" (\"name\", \"deviceType\", \"subType\", \"serialNumber\", \"dataIntegrity\", \"crc\") VALUES ('d', 0, 0, 'S1', 0, 0) RETURNING \"id\";"));
            long configurationId = Convert.ToInt64(Scalar("INSERT INTO \"Configuration\" (\"deviceRef\", \"tag\", \"configNumber\", \"dataIntegrity\", \"crc\") VALUES (" + deviceId + ", 'c', 1, 0, 0) RETURNING \"id\";"));
            long channelId = Convert.ToInt64(Scalar("INSERT INTO \"AnalogChannel\" (\"configurationRef\", \"channelNumber\", \"typeFlag\", \"dataIntegrity\", \"tag\", \"unit\", \"processValue\", \"precision\", \"integration\", \"integrationDim\", \"scale\", \"standardUnit\", \"guiUnit\", \"standardFormat\", \"guiFormat\", \"crc\") VALUES (" + configurationId + ", 1, 0, 0, 'T', 'C', '', 1, 0, '', 0, 0, 0, 0, 0, 0) RETURNING \"id\";"));
            var channel = new AnalogChannel { DatabaseId = channelId, ChannelNumber = 1 };
            var start = new DateTime(2024, 1, 1, 0, 0, 0);
            var measurements = new List<IAnalogMeasurement>();
            for (int i = 0; i < 10; i++)
            {
                measurements.Add(new AnalogMeasurement { Timestamp = start.AddMinutes(i), Value = i * 1.5f });
            }

            var layer = adapter.MeasurementDatabaseLayer;
            layer.StoreIfNewAnalogMeasurements(measurements, channel);
            layer.StoreIfNewAnalogMeasurements(measurements, channel);
            var read = layer.GetAnalogMeasurements(channel, new Period(start, start.AddMinutes(9)), 100);

            Assert.Equal(10, read.Results.Count);
            Assert.Equal(13.5f, read.Results[9].Value);
            Assert.Equal(start.AddMinutes(3), read.Results[3].Timestamp);
        }
    }
}
