/*
 * Runs PostgreSqlInitializer against a live PostgreSQL server, in a database named uniquely for
 * each test instance, and drops that database afterwards. The constructor points the default
 * connection setting at the new database with pooling off. DatabaseIdAndVersion reads the
 * FdmSchema row so the test can compare runs.
 */
using System;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Database.PostgreSqlAdapter;
using Lanlavan.Fdm.Database.InitPostgreSql;
using Npgsql;
using Xunit;

namespace Fdm.Tests.InitPostgreSql
{
    /// <summary>
    /// Runs against the PostgreSQL on 127.0.0.1 that .ci/run starts, in a database of its own.
    /// </summary>
    public sealed class PostgreSqlInitializerTests : IDisposable
    {
        private readonly string _database = "fdm_test_" + Guid.NewGuid().ToString("N");
        private readonly PostgreConnectionSetting _setting;

        public PostgreSqlInitializerTests()
        {
            _setting = new PostgreConnectionSetting(null);
            // With pooling off, each connection really closes, so no pooled session still holds
            // the database when Dispose drops it.
            _setting.ConnectionString = new NpgsqlConnectionStringBuilder(_setting.ConnectionString) { Database = _database, Pooling = false }.ConnectionString;
        }

        public void Dispose()
        {
            // A database cannot be dropped while a connection is open to it, so the drop runs from
            // the postgres maintenance database.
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

        private string DatabaseIdAndVersion()
        {
            using (var connection = new NpgsqlConnection(_setting.ConnectionString))
            {
                connection.Open();
                using (var command = new NpgsqlCommand("SELECT \"dbid\" || '/' || \"version\" FROM \"FdmSchema\";", connection))
                {
                    return (string)command.ExecuteScalar();
                }
            }
        }

        [Fact]
        public void InitDatabase_CreatesTheDatabaseAndSchema_AndASecondRunFindsItCurrent()
        {
            Assert.Equal(RecreateErrorCode.Success, new PostgreSqlInitializer().InitDatabase(_setting));
            string first = DatabaseIdAndVersion();

            // The second run on the existing database must also succeed, and the assertion below
            // expects the schema's id and version to stay as the first run wrote them.
            Assert.Equal(RecreateErrorCode.Success, new PostgreSqlInitializer().InitDatabase(_setting));

            Assert.EndsWith("/47", first);
            Assert.Equal(first, DatabaseIdAndVersion());
        }
    }
}
