using System;
using System.Collections.Generic;
using System.IO;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.DatabaseService;
using Jalvirio.Fdm.Database.PostgreSqlAdapter;
using Npgsql;
using Xunit;

namespace Fdm.Tests.FdmService
{
    /// <summary>
    /// A fresh FDM database of its own on the PostgreSQL on 127.0.0.1, saved as the program's database settings
    /// (DbConfig.xml, as the options dialog saves them), so that the service's FdmDatabaseAdapter connects to it.
    /// On dispose the settings file, and the log and job cache that the service writes beside it, are put back as
    /// they were, and the database is dropped.
    /// </summary>
    public sealed class ServiceDatabase : IDisposable
    {
        private readonly string _name = "fdm_service_" + Guid.NewGuid().ToString("N");
        private readonly Dictionary<string, byte[]> _savedFiles = new Dictionary<string, byte[]>();
        private readonly PostgreConnectionSetting _setting;

        public ServiceDatabase()
        {
            _setting = new PostgreConnectionSetting(null);
            _setting.ConnectionString = new NpgsqlConnectionStringBuilder(_setting.ConnectionString) { Database = _name, Pooling = false }.ConnectionString;
            new PostgreDatabaseAdapter(_setting).UpdateDatabaseSchema(false);
            string folder = PathUtilities.GetSavePath(EH.Fdm.Common.Branding.Properties.Resources.DbConfigPath);
            foreach (var name in new[] { EH.Fdm.Common.Branding.Properties.Resources.DbConfigName, "WindowsServiceLog.txt", "AutomaticJobModelSettings.xml" })
            {
                string file = Path.Combine(folder, name);
                _savedFiles[file] = File.Exists(file) ? File.ReadAllBytes(file) : null;
            }
            Service = new DatabaseService(_setting);
            Assert.True(Service.SaveCurrentConnectionSettings());
        }

        public DatabaseService Service { get; private set; }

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
            foreach (var saved in _savedFiles)
            {
                if (saved.Value != null) File.WriteAllBytes(saved.Key, saved.Value);
                else File.Delete(saved.Key);
            }
            NpgsqlConnection.ClearAllPools();
            using (var connection = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(_setting.ConnectionString) { Database = "postgres" }.ConnectionString))
            {
                connection.Open();
                using (var command = new NpgsqlCommand("DROP DATABASE IF EXISTS \"" + _name + "\" WITH (FORCE);", connection))
                {
                    command.ExecuteNonQuery();
                }
            }
        }
    }

    [CollectionDefinition("Service database")]
    public class ServiceDatabaseCollection : ICollectionFixture<ServiceDatabase>
    {
    }
}
