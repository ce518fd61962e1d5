using System;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Database.PostgreSqlAdapter;
using Npgsql;

namespace Fdm.Tests.ArchivServiceTests
{
    /// <summary>
    /// A fresh FDM database of its own on the PostgreSQL on 127.0.0.1, handed to the services as the program's
    /// database service hands on its adapter's layers; dropped on dispose.
    /// </summary>
    internal sealed class ArchiveDatabase : IDisposable
    {
        private readonly string _name = "fdm_archive_" + Guid.NewGuid().ToString("N");
        private readonly PostgreConnectionSetting _setting;

        public ArchiveDatabase()
        {
            _setting = new PostgreConnectionSetting(null);
            _setting.ConnectionString = new NpgsqlConnectionStringBuilder(_setting.ConnectionString) { Database = _name, Pooling = false }.ConnectionString;
            var adapter = new PostgreDatabaseAdapter(_setting);
            adapter.UpdateDatabaseSchema(false);
            Service = new InterfaceFake<IDatabaseService>()
                .Returns("get_IsDatabaseLayerAvailable", true)
                .Returns("get_StructuralDatabaseLayer", adapter.StructuralDatabaseLayer)
                .Returns("get_MeasurementDatabaseLayer", adapter.MeasurementDatabaseLayer)
                .Returns("get_AutomaticDatabaseLayer", adapter.AutomaticDatabaseLayer)
                .Returns("get_LicenseLayer", adapter.LicenseLayer)
                .Returns("get_CurrentConnectionSetting", _setting).Object;
        }

        public IDatabaseService Service { get; private set; }

        public object Scalar(string sql)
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

        public void Dispose()
        {
            using (var connection = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(_setting.ConnectionString) { Database = "postgres" }.ConnectionString))
            {
                connection.Open();
                using (var command = new NpgsqlCommand("DROP DATABASE IF EXISTS \"" + _name + "\";", connection))
                {
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
