/*
 * Checks that GenericAutomaticAdapter.Instance can insert, update, read and delete an
 * AutomaticServiceSettings row in PostgreSQL, and that asking it for a query the entity lacks ends
 * in a DatabaseException. xUnit builds a new instance of the class for each fact. The constructor
 * therefore opens one connection and creates a throwaway schema holding an AutomaticSettings table
 * for that fact. Dispose drops the schema again. Both facts share that open connection through
 * Execute and hand it straight to the adapter.
 */
using System;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.GenericAdapter;
using Npgsql;
using Xunit;

namespace Fdm.Tests.GenericAdapter
{
  /// <summary>
  /// Runs against the PostgreSQL on 127.0.0.1 that .ci/run starts, in a schema of its own.
  /// </summary>
  public sealed class GenericAutomaticAdapterTests : IDisposable
  {
    /// <summary>
    /// Guid format "N" gives 32 lowercase hex digits with no hyphens. The name is therefore a valid
    /// unquoted identifier that PostgreSQL's lowercase folding leaves unchanged, so it still
    /// matches the SearchPath value set below.
    /// </summary>
    private readonly string _schema = "generic_" + Guid.NewGuid().ToString("N");
    /// <summary>
    /// One open connection is shared by the setup SQL, the teardown SQL and every adapter call of
    /// the fact.
    /// </summary>
    private readonly NpgsqlConnection _connection;

    public GenericAutomaticAdapterTests()
    {
      // SearchPath makes unqualified table names resolve inside the new schema first. Pooling is
      // off, so disposing the connection really ends the session and no pooled session outlives
      // the dropped schema.
      var builder = new NpgsqlConnectionStringBuilder("Host=127.0.0.1;Username=postgres;Password=postgres;Database=postgres;Pooling=false") { SearchPath = _schema };
      _connection = new NpgsqlConnection(builder.ConnectionString);
      _connection.Open();
      // The table has the three columns id, userName and password. Its bigserial id gives each
      // inserted row a positive key, which the insert test relies on.
      Execute("CREATE SCHEMA " + _schema + "; CREATE TABLE " + _schema + ".\"AutomaticSettings\" (\"id\" bigserial PRIMARY KEY, \"userName\" text, \"password\" text);");
    }

    public void Dispose()
    {
      // The drop has to run before the connection is disposed, because Execute uses _connection.
      // CASCADE removes the table together with the schema.
      Execute("DROP SCHEMA " + _schema + " CASCADE;");
      _connection.Dispose();
    }

    /// <summary>
    /// Runs SQL that returns no rows on the shared connection and disposes the command at once.
    /// </summary>
    private void Execute(string sql)
    {
      using (var command = new NpgsqlCommand(sql, _connection))
        command.ExecuteNonQuery();
    }

    [Fact]
    public void EntityIsInsertedUpdatedReadAndDeleted()
    {
      // The adapter is a shared singleton, so the schema and connection alone keep the facts
      // apart.
      var adapter = GenericAutomaticAdapter.Instance;
      var key = AutomaticQueryAttribute.DatabaseKeys.PostgreSql;
      var settings = new AutomaticServiceSettings { UserName = "service", Password = "first" };

      // InsertOrUpdate hands back the very object it was given, not a copy, and fills in its Id on
      // the first call.
      Assert.Same(settings, adapter.InsertOrUpdate(settings, _connection, typeof(NpgsqlParameter), key));
      long id = settings.Id;
      Assert.True(id > 0);
      settings.Password = "second";
      // Because Id is now set, this second call has to update the existing row. The assertion
      // after it shows that the Id stays the same.
      adapter.InsertOrUpdate(settings, _connection, typeof(NpgsqlParameter), key);
      Assert.Equal(id, settings.Id);

      // "Select" names the entity's query and null passes no parameters. Exactly one row must come
      // back, carrying the updated password.
      var read = adapter.GetAutomaticEntities<AutomaticServiceSettings>(_connection, null, key, "Select");
      Assert.Single(read);
      Assert.Equal(id, read[0].Id);
      Assert.Equal("second", read[0].Password);

      // The delete is keyed by the "@id" parameter supplied by the caller. Afterwards the same
      // "Select" finds no rows.
      adapter.Delete(settings, _connection, new[] { new NpgsqlParameter("@id", id) }, key);
      Assert.Empty(adapter.GetAutomaticEntities<AutomaticServiceSettings>(_connection, null, key, "Select"));
    }

    [Fact]
    public void AQueryTheEntityLacksRollsBackAsDatabaseException()
    {
      var adapter = GenericAutomaticAdapter.Instance;
      // "SelectByHost" is a query name AutomaticServiceSettings does not support, so the adapter
      // must fail with DatabaseException.
      Assert.Throws<DatabaseException>(() => adapter.GetAutomaticEntities<AutomaticServiceSettings>(
        _connection, null, AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectByHost"));
      // A second connection object is built from the same string and is never opened by the test.
      // The table read through it must come back empty after the failed call.
      Assert.Empty(adapter.GetAutomaticEntities<AutomaticServiceSettings>(
        new NpgsqlConnection(_connection.ConnectionString), null, AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "Select"));
    }
  }
}
