/*
 * Creates a uniquely named PostgreSQL database per instance, builds its schema through the
 * program's adapter, and then exposes the program's database service plus a raw scalar query over
 * it; Dispose drops the database. LicensedAccessControl keeps the real access-control logic but
 * answers Licensing with a fake whose CurrentLicense is the licence the test passed in.
 */
using System;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Database.PostgreSqlAdapter;
using Npgsql;

namespace Fdm.Tests
{
  /// <summary>
  /// A fresh FDM database of its own on the PostgreSQL on 127.0.0.1, behind the program's database service; dropped
  /// on dispose.
  /// </summary>
  internal sealed class TestDatabase : IDisposable
  {
    /// <summary>
    /// The "N" format gives 32 hex digits with no hyphens, so every instance gets its own database
    /// name.
    /// </summary>
    private readonly string _name = "fdm_test_" + Guid.NewGuid().ToString("N");
    private readonly PostgreConnectionSetting _setting = new PostgreConnectionSetting(null);

    public TestDatabase()
    {
      // With pooling off, disposed connections are closed rather than kept idle in a pool.
      _setting.ConnectionString = new NpgsqlConnectionStringBuilder(_setting.ConnectionString) { Database = _name, Pooling = false }.ConnectionString;
      // The schema must exist before the service is built on the same setting.
      new PostgreDatabaseAdapter(_setting).UpdateDatabaseSchema(false);
      Service = new DatabaseService(_setting);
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
      // The drop runs from the "postgres" database because PostgreSQL cannot drop the database a
      // session is connected to; FORCE ends other sessions still on it.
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

  /// <summary>The access-control service with a licence granted by the test (the licence check itself stays as written).</summary>
  internal sealed class LicensedAccessControl : AccessControlService
  {
    private readonly LicenseType _license;

    public LicensedAccessControl(IDatabaseService database, LicenseType license) : base(database)
    {
      _license = license;
    }

    public override ILicensing Licensing
    {
      // Each read builds a new fake, and all its other members return their type's default.
      get { return new InterfaceFake<ILicensing>().Returns("get_CurrentLicense", _license).Object; }
    }
  }
}
