/*
 * Creates, initializes and migrates an SQL Server database schema, and hands out lazily built
 * data-access layers that all share one connection setting. UpdateDatabaseSchema connects through
 * the master catalog and creates the target database when it is absent. It then switches to that
 * database and, inside one serializable transaction, either rebuilds the schema from embedded
 * scripts or walks it version by version up to 44. Every schema step reuses a single SqlCommand,
 * so command text, parameters, timeout and transaction flow from step to step through that object.
 * Migration scripts are embedded resources split into batches on GO before they run, and one step
 * also rewrites stored printer settings for automatic print jobs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Reflection;

using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;

using Jalvirio.Shared.Serialization;

using EH.Fdm.Common.Branding;
using Jalvirio.Fdm.Database.SqlServerAdapter.Properties;

namespace Jalvirio.Fdm.Database.SqlServerAdapter
{
    /// <summary>
    /// SQL Server implementation of <see cref="Jalvirio.Fdm.Common.Interfaces.DatabaseService.IDatabaseAdapter" />
    /// interface.
    ///
    /// Provides concrete implementation for accessing the database and controlling database layers on this database.
    /// </summary>
    public class SqlServerDatabaseAdapter : IDatabaseAdapter
    {
        /// <summary>
        /// Measured in seconds, as SqlCommand.CommandTimeout is. It is set once on the shared
        /// command in UpdateDatabaseSchema, so it covers every create, drop and migration batch run
        /// through that command.
        /// </summary>
        private const int COMMAND_TIMEOUT = 5000;

        /// <summary>
        /// Kept from the constructor and passed unchanged to each layer. Its ConnectionString also
        /// supplies the catalog name that UpdateDatabaseSchema creates and migrates.
        /// </summary>
        private readonly IDatabaseConnectionSetting _connectionSetting;
        /// <summary>
        /// The four layer fields stay null until their property is first read, then hold the one
        /// instance that property returns from then on.
        /// </summary>
        private SqlServerStructuralDatabaseLayer _structuralDatabaseLayer;
        private SqlServerMeasurementDatabaseLayer _measurementDatabaseLayer;
        private SqlServerAutomaticDatabaseLayer _automaticDatabaseLayer;
        private SqlServerLicenseLayer _licenseLayer;

        /// <summary>
        /// Rejects a null setting and any adapter type other than SqlServer2005, so every later
        /// member can assume a SQL Server connection string.
        /// </summary>
        public SqlServerDatabaseAdapter(IDatabaseConnectionSetting settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            // Only the SqlServer2005 adapter type is accepted; any other type throws
            // ArgumentException even when the connection string itself would work.
            if (settings.AdapterType != Jalvirio.Fdm.Common.Interfaces.Enums.DatabaseAdapterType.SqlServer2005)
            {
                throw new ArgumentException("Wrong AdapterType property.");
            }

            _connectionSetting = settings;
        }

        /// <summary>
        /// Connects to a default database called 'master' to create the actual database if one does not exist.
        /// </summary>
        /// <param name="startFromScratch">
        /// Indicates whether the database should be updated or just initialized from the
        /// most current schema. For installations of new version of AP branded versions this should be false.
        /// </param>
        /// <returns>A <see cref="RecreateErrorCode"> value indicating the outcome of the schema update</see></returns>
        public RecreateErrorCode UpdateDatabaseSchema(bool startFromScratch)
        {
            // Parses the configured connection string so the target catalog can be remembered and
            // then swapped for master, which lets the lookup query run even when the target
            // database does not exist yet.
            var masterConnectionStringBuilder = new SqlConnectionStringBuilder(_connectionSetting.ConnectionString);
            var connectionToDatabase = masterConnectionStringBuilder.InitialCatalog;
            masterConnectionStringBuilder.InitialCatalog = "master";
            // With pooling off, disposing this connection closes the physical connection instead
            // of returning it to the pool.
            masterConnectionStringBuilder.Pooling = false;

            // Set when the database is created here. A new database then skips the version check,
            // so schemaVersion stays 0 and the full initial schema is built.
            bool isAnyTableCreated = false;
            using (var dbConnection = new SqlConnection(masterConnectionStringBuilder.ConnectionString))
            {
                try
                {
                    dbConnection.Open();

                    using (var selectCommand = dbConnection.CreateCommand())
                    {
                        // The timeout and the @databaseName parameter stay on this command for the
                        // create statement below and for every later step that reuses it; several
                        // later steps clear the parameters before setting their own.
                        selectCommand.CommandTimeout = COMMAND_TIMEOUT;
                        selectCommand.CommandText = MSResources.Sql_SelectFdmDatabase;
                        // The catalog name read from the configured connection string is passed as
                        // @databaseName.
                        selectCommand.Parameters.AddWithValue("@databaseName", connectionToDatabase);

                        using (var dataSet = new DataSet())
                        {
                            dataSet.Locale = CultureInfo.InvariantCulture;
                            using (var adapter = new SqlDataAdapter(selectCommand))
                            {
                                // Fill uses the connection that is already open and leaves it open
                                // for the steps that follow.
                                adapter.Fill(dataSet);
                            }

                            // No result table or no row means the named database was not found, so
                            // the create statement runs on the same command, reusing
                            // @databaseName.
                            if (dataSet.Tables.Count <= 0 || dataSet.Tables[0].Rows.Count <= 0)
                            {
                                selectCommand.CommandText = MSResources.Sql_CreateDatabase;
                                selectCommand.ExecuteNonQuery();

                                isAnyTableCreated = true;
                            }
                        }

                        // Moves the still-open connection from master to the target catalog;
                        // everything after this, including the transaction, runs against that
                        // database.
                        dbConnection.ChangeDatabase(connectionToDatabase);

                        // Serializable isolation keeps the schema read and every change in one
                        // unit. On a SqlException it is rolled back below, and on an early return
                        // without Commit, disposing the transaction rolls it back.
                        using (var trans = dbConnection.BeginTransaction(IsolationLevel.Serializable))
                        {
                            selectCommand.Transaction = trans;

                            try
                            {
                                int schemaVersion = 0;

                                if (!isAnyTableCreated)
                                {
                                    // A first query tests whether the schema bookkeeping exists;
                                    // if it returns nothing, schemaVersion stays 0 and the
                                    // database is treated as empty.
                                    selectCommand.CommandText = MSResources.Sql_CheckFdmSchema;
                                    using (var dataSet = new DataSet())
                                    {
                                        dataSet.Locale = CultureInfo.InvariantCulture;
                                        using (var adapter = new SqlDataAdapter(selectCommand))
                                        {
                                            adapter.Fill(dataSet);
                                        }

                                        if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                                        {
                                            // The version row is read only when the marker query
                                            // returned rows; both queries run inside the
                                            // transaction on the target database.
                                            selectCommand.CommandText = MSResources.Sql_SelectFdmSchema;
                                            using (var myDataSet = new DataSet())
                                            {
                                                myDataSet.Locale = CultureInfo.InvariantCulture;
                                                using (var adapter = new SqlDataAdapter(selectCommand))
                                                {
                                                    adapter.Fill(myDataSet);
                                                }

                                                // If the schema marker exists but yields no version
                                                // row, an error code is returned and the database is
                                                // left untouched, because the transaction is never
                                                // committed.
                                                if (myDataSet.Tables.Count > 0 && myDataSet.Tables[0].Rows.Count > 0)
                                                {
                                                    var row = myDataSet.Tables[0].Rows[0];
                                                    // The version is read from the first row only;
                                                    // invariant culture keeps the conversion independent
                                                    // of the machine's locale.
                                                    schemaVersion = Convert.ToInt32(row["version"],
                                                                                       CultureInfo.InvariantCulture);
                                                }
                                                else
                                                {
                                                    return RecreateErrorCode.ERROR_AMOUNT_OF_RETURNED_TABLES_WRONG;
                                                }
                                            }
                                        }
                                    }
                                }

                                // Version 0 covers both a new database and one with no schema
                                // marker. A caller asking to start from scratch also rebuilds
                                // here, dropping every table and stored procedure, whatever the
                                // stored version.
                                if (schemaVersion == 0 || startFromScratch)
                                {
                                    this.CreateInitialDatabase(selectCommand);
                                    trans.Commit();
                                    return RecreateErrorCode.SUCESS;
                                }

                                // Versions 1 to 3 have no step-by-step path and are rebuilt from
                                // the initial script in the same way, after all tables are
                                // dropped.
                                if (schemaVersion == 1 || schemaVersion == 2 || schemaVersion == 3)
                                {
                                    this.CreateInitialDatabase(selectCommand);
                                    trans.Commit();
                                    return RecreateErrorCode.SUCESS;
                                }
                                else
                                {
                                    // From here each block handles one version and then sets the
                                    // next, so a database falls through every later block in
                                    // order; for versions 4 to 43, script N is applied to version
                                    // N+3. For example, a database at version 42 runs
                                    // UpdateDatabase39 (42 to 43), then UpdateDatabase40 (43 to
                                    // 44), and is committed at 44. A failing script raises a
                                    // SqlException, and nothing is committed.
                                    if (schemaVersion == 4)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase1_SqlServer.sql");
                                        schemaVersion = 5;
                                    }

                                    if (schemaVersion == 5)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase2_SqlServer.sql");
                                        schemaVersion = 6;
                                    }

                                    if (schemaVersion == 6)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase3_SqlServer.sql");
                                        schemaVersion = 7;
                                    }

                                    if (schemaVersion == 7)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase4_SqlServer.sql");
                                        schemaVersion = 8;
                                    }

                                    if (schemaVersion == 8)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase5_SqlServer.sql");
                                        schemaVersion = 9;
                                    }

                                    if (schemaVersion == 9)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase6_SqlServer.sql");
                                        schemaVersion = 10;
                                    }

                                    if (schemaVersion == 10)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase7_SqlServer.sql");
                                        schemaVersion = 11;
                                    }

                                    if (schemaVersion == 11)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase8_SqlServer.sql");
                                        schemaVersion = 12;
                                    }

                                    if (schemaVersion == 12)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase9_SqlServer.sql");
                                        schemaVersion = 13;
                                    }

                                    if (schemaVersion == 13)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase10_SqlServer.sql");
                                        schemaVersion = 14;
                                    }

                                    if (schemaVersion == 14)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase11_SqlServer.sql");
                                        schemaVersion = 15;
                                    }

                                    if (schemaVersion == 15)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase12_SqlServer.sql");
                                        schemaVersion = 16;
                                    }

                                    if (schemaVersion == 16)
                                    {
                                        // This step runs script 13 through a helper that also
                                        // rewrites the database type after the script.
                                        this.UpdateDatabaseFromVersion16ToVersion17(selectCommand);
                                        schemaVersion = 17;
                                    }

                                    if (schemaVersion == 17)
                                    {
                                        // Script 14 must run before the printer fix-up below,
                                        // which reads and updates the AutomaticPrintJob table in
                                        // the same transaction.
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase14_SqlServer.sql");
                                        this.UpdateAutomaticPrinterSettings(selectCommand);
                                        schemaVersion = 18;
                                    }

                                    if (schemaVersion == 18)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase15_SqlServer.sql");
                                        schemaVersion = 19;
                                    }

                                    if (schemaVersion == 19)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase16_SqlServer.sql");
                                        schemaVersion = 20;
                                    }

                                    if (schemaVersion == 20)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase17_SqlServer.sql");
                                        schemaVersion = 21;
                                    }

                                    if (schemaVersion == 21)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase18_SqlServer.sql");
                                        schemaVersion = 22;
                                    }

                                    if (schemaVersion == 22)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase19_SqlServer.sql");
                                        schemaVersion = 23;
                                    }

                                    if (schemaVersion == 23)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase20_SqlServer.sql");
                                        schemaVersion = 24;
                                    }

                                    if (schemaVersion == 24)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase21_SqlServer.sql");
                                        schemaVersion = 25;
                                    }

                                    if (schemaVersion == 25)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase22_SqlServer.sql");
                                        schemaVersion = 26;
                                    }

                                    if (schemaVersion == 26)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase23_SqlServer.sql");
                                        schemaVersion = 27;
                                    }

                                    if (schemaVersion == 27)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase24_SqlServer.sql");
                                        schemaVersion = 28;
                                    }

                                    if (schemaVersion == 28)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase25_SqlServer.sql");
                                        schemaVersion = 29;
                                    }

                                    if (schemaVersion == 29)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase26_SqlServer.sql");
                                        schemaVersion = 30;
                                    }

                                    if (schemaVersion == 30)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase27_SqlServer.sql");
                                        schemaVersion = 31;
                                    }

                                    if (schemaVersion == 31)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase28_SqlServer.sql");
                                        schemaVersion = 32;
                                    }

                                    if (schemaVersion == 32)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase29_SqlServer.sql");
                                        schemaVersion = 33;
                                    }

                                    if (schemaVersion == 33)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase30_SqlServer.sql");
                                        schemaVersion = 34;
                                    }

                                    if (schemaVersion == 34)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase31_SqlServer.sql");
                                        schemaVersion = 35;
                                    }

                                    if (schemaVersion == 35)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase32_SqlServer.sql");
                                        schemaVersion = 36;
                                    }

                                    if (schemaVersion == 36)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase33_SqlServer.sql");
                                        schemaVersion = 37;
                                    }

                                    if (schemaVersion == 37)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase34_SqlServer.sql");
                                        schemaVersion = 38;
                                    }

                                    if (schemaVersion == 38)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase35_SqlServer.sql");
                                        schemaVersion = 39;
                                    }

                                    if (schemaVersion == 39)
                                    {
                                        // This step runs script 36 through a helper that also
                                        // assigns a fresh database id after the script.
                                        this.UpdateDatabaseFromVersion39ToVersion40(selectCommand);
                                        schemaVersion = 40;
                                    }

                                    if (schemaVersion == 40)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase37_SqlServer.sql");
                                        schemaVersion = 41;
                                    }

                                    if (schemaVersion == 41)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase38_SqlServer.sql");
                                        schemaVersion = 42;
                                    }

                                    if (schemaVersion == 42)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase39_SqlServer.sql");
                                        schemaVersion = 43;
                                    }

                                    if (schemaVersion == 43)
                                    {
                                        this.UpdateDatabase(selectCommand, "Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase40_SqlServer.sql");
                                        schemaVersion = 44;
                                    }

                                    // 44 is the highest version handled here; the transaction is
                                    // committed only when the chain reaches it.
                                    if (schemaVersion == 44)
                                    {
                                        trans.Commit();
                                        return RecreateErrorCode.SUCESS;
                                    }
                                    else
                                    {
                                        // A stored version above 44 matches no block, so the error
                                        // code is returned and, with no commit, the transaction is
                                        // rolled back when it is disposed.
                                        if (schemaVersion > 44)
                                        {
                                            return RecreateErrorCode.ERROR_DATABASE_VERSION_COULD_NOT_BE_MATCHED;
                                        }
                                    }
                                }

                            }
                            catch (SqlException ex)
                            {
                                // Rolls back before wrapping, so the database stays at its
                                // previous version. The resulting DatabaseException is not a
                                // SqlException, so the outer handler lets it pass unchanged.
                                trans.Rollback();
                                throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    // Catches failures outside the transaction, such as opening the connection,
                    // looking up or creating the database, changing the catalog or starting the
                    // transaction, and wraps them in the same exception type.
                    throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                }
            }

            return RecreateErrorCode.SUCESS;
        }

        public bool IsDatabaseInUse
        {
            get
            {
                // Only the structural and measurement layers are consulted. A layer that was never
                // requested counts as not in use, so reading this property never creates a layer.
                bool isLayerInitialized = (_structuralDatabaseLayer != null) ? _structuralDatabaseLayer.IsConnectionOpened : false;
                bool isMeasurementInitialized = (_measurementDatabaseLayer != null) ? _measurementDatabaseLayer.IsConnectionOpened : false;

                return isLayerInitialized || isMeasurementInitialized;
            }
        }

        /// <summary>
        /// Returns <see cref="Jalvirio.Fdm.Common.Interfaces.DatabaseService.IStructuralDatabaseLayer">IStructuralDatabaseLayer</see> object that is used for
        /// structural objects.
        /// </summary>
        public IStructuralDatabaseLayer StructuralDatabaseLayer
        {
            get
            {
                // Built on first read from the shared connection setting and cached, so callers
                // get the same instance each time; the other three layer properties follow the
                // same pattern.
                return _structuralDatabaseLayer ?? (_structuralDatabaseLayer = new SqlServerStructuralDatabaseLayer(_connectionSetting));
            }
        }

        /// <summary>
        /// Returns <see cref="Jalvirio.Fdm.Common.Interfaces.DatabaseService.IMeasurementDatabaseLayer">IMeasurementDatabaseLayer</see> object that is used for
        /// measurements.
        /// </summary>
        public IMeasurementDatabaseLayer MeasurementDatabaseLayer
        {
            get
            {
                return _measurementDatabaseLayer ?? (_measurementDatabaseLayer = new SqlServerMeasurementDatabaseLayer(_connectionSetting));
            }
        }

        /// <summary>
        /// Returns <see cref="Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic.IAutomaticDatabaseLayer">IAutomaticDatabaseLayer</see> object that is used for
        /// automatic printing and automatic ESDP.
        /// </summary>
        public Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic.IAutomaticDatabaseLayer AutomaticDatabaseLayer
        {
            get
            {
                return _automaticDatabaseLayer ?? (_automaticDatabaseLayer = new SqlServerAutomaticDatabaseLayer(_connectionSetting));
            }
        }

        /// <summary>
        /// Returns <see cref="Jalvirio.Fdm.Common.Interfaces.DatabaseService.ILicenseDatabaseLayer" /> object that is used for
        /// storing and retrieving license items..
        /// </summary>
        public ILicenseDatabaseLayer LicenseLayer
        {
            get
            {
                return _licenseLayer ?? (_licenseLayer = new SqlServerLicenseLayer(_connectionSetting));
            }
        }


        /// <summary>
        /// Creates a new empty database.
        /// </summary>
        /// <remarks>No changes are committed. Callee is responsible for making any transaction commits.</remarks>
        private void CreateInitialDatabase(SqlCommand command)
        {
            // Tables are dropped before the creation script runs, so any existing data is lost.
            // UpdateDatabaseSchema runs this inside its transaction and commits afterwards.
            this.DropAllTables(command);

            // The creation script runs as one batch, without GO splitting. A missing resource name
            // yields a null stream, and the StreamReader constructor then throws
            // ArgumentNullException, which the SqlException handlers do not catch.
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Jalvirio.Fdm.Database.SqlServerAdapter.Properties.InitDatabase_SqlServer.sql"))
            {
                var reader = new StreamReader(stream);
                command.CommandText = reader.ReadToEnd();
            }
            // Clears parameters left from earlier statements, such as @databaseName, before the
            // script runs.
            command.Parameters.Clear();
            command.ExecuteNonQuery();

            // Stored procedures are dropped first, so the script below can create each one afresh
            // without clashing with an existing definition.
            this.DropAllStoredProcedures(command);
            {
                ////Drop, then create the store procedures.
                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Jalvirio.Fdm.Database.SqlServerAdapter.Properties.StoredProcedures.sql"))
                {
                    var reader = new StreamReader(stream);
                    // GO is a client-side separator that the server does not accept, and
                    // statements such as CREATE PROCEDURE need their own batch. The text is split
                    // by deleting every semicolon, turning each GO (with its CRLF when present)
                    // into a semicolon, and splitting there. For example, "CREATE PROC a AS SELECT
                    // 1; CRLF GO CRLF CREATE PROC b ..." becomes two batches. The scripts can
                    // therefore use the uppercase letters GO only as separators, and only
                    // semicolons whose removal changes nothing.
                    var commands = reader.ReadToEnd().Replace(";", string.Empty).Replace("GO\r\n", ";").Replace("GO", ";").Split(new[] { ';' });

                    foreach (var commandText in commands)
                    {
                        // Splitting leaves empty pieces, for example after a trailing GO, and
                        // these are skipped rather than sent to the server.
                        if (!String.IsNullOrEmpty(commandText))
                        {
                            command.CommandText = commandText;
                            command.Parameters.Clear();
                            command.ExecuteNonQuery();
                        }
                    }
                }
            }

            // Runs after the schema and procedure scripts, so the branded type and a new id are
            // written into the freshly built database.
            this.InitializeDatabaseType(command);

            this.InitializeDatabaseId(command);
        }

        /// <summary>
        /// Does not clear parameters, so whatever the caller left on the command is still attached
        /// when the drop statement runs.
        /// </summary>
        private void DropAllStoredProcedures(SqlCommand command)
        {
            command.CommandText = MSResources.Sql_DropAllStoredProcedures;
            command.ExecuteNonQuery();
        }

        private void DropAllTables(SqlCommand command)
        {
            // Drop all tables
            command.CommandText = MSResources.Sql_DropAllTables;
            command.ExecuteNonQuery();
        }

        private void InitializeDatabaseType(SqlCommand command)
        {
            command.CommandText = MSResources.Sql_UpdateDatabaseType;
            command.Parameters.Clear();
            // The value comes from the branding resources, so each branded build stamps its own
            // type into the database; parameters are cleared first so only @dbType is sent.
            command.Parameters.AddWithValue("@dbType", EH.Fdm.Common.Branding.Properties.Resources.DatabaseType);
            command.ExecuteNonQuery();
        }

        private void InitializeDatabaseId(SqlCommand command)
        {
            command.CommandText = MSResources.SqlUpdateDatabaseId;
            command.Parameters.Clear();
            // Format D gives 32 hex digits in hyphen-separated groups of 8-4-4-4-12, 36 characters
            // in all. A new value is made on every call, so each rebuild gives the database a new
            // id.
            command.Parameters.AddWithValue("@dbId", Guid.NewGuid().ToString("D"));
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Differs from UpdateDatabase only in the InitializeDatabaseType call at the end, which
        /// runs on the same command and transaction.
        /// </summary>
        private void UpdateDatabaseFromVersion16ToVersion17(SqlCommand command)
        {
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase13_SqlServer.sql"))
            {
                var reader = new StreamReader(stream);
                var commands = reader.ReadToEnd().Replace(";", string.Empty).Replace("GO\r\n", ";").Replace("GO", ";").Split(new[] { ';' });

                foreach (var commandText in commands)
                {
                    if (!String.IsNullOrEmpty(commandText))
                    {
                        command.CommandText = commandText;
                        command.Parameters.Clear();
                        command.ExecuteNonQuery();
                    }
                }
            }
            command.Parameters.Clear();
            command.ExecuteNonQuery();

            this.InitializeDatabaseType(command);
        }

        /// <summary>
        /// Differs from UpdateDatabase only in the closing InitializeDatabaseId call, which
        /// replaces the database id with a new GUID.
        /// </summary>
        private void UpdateDatabaseFromVersion39ToVersion40(SqlCommand command)
        {
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Jalvirio.Fdm.Database.SqlServerAdapter.Properties.UpdateDatabase36_SqlServer.sql"))
            {
                var reader = new StreamReader(stream);
                var commands = reader.ReadToEnd().Replace(";", string.Empty).Replace("GO\r\n", ";").Replace("GO", ";").Split(new[] { ';' });

                foreach (var commandText in commands)
                {
                    if (!String.IsNullOrEmpty(commandText))
                    {
                        command.CommandText = commandText;
                        command.Parameters.Clear();
                        command.ExecuteNonQuery();
                    }
                }
            }
            command.Parameters.Clear();
            command.ExecuteNonQuery();

            InitializeDatabaseId(command);
        }

        /// <summary>
        /// Runs one embedded migration script on the caller's command and transaction, batch by
        /// batch. It commits nothing, so a failure in any batch is left to the caller's rollback.
        /// </summary>
        private void UpdateDatabase(SqlCommand command, string resourceFile)
        {
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceFile))
            {
                var reader = new StreamReader(stream);
                // Uses the same semicolon and GO splitting as the stored procedure script; each
                // batch runs with parameters cleared, so the scripts cannot rely on parameters.
                var commands = reader.ReadToEnd().Replace(";", string.Empty).Replace("GO\r\n", ";").Replace("GO", ";").Split(new[] { ';' });

                foreach (var commandText in commands)
                {
                    if (!String.IsNullOrEmpty(commandText))
                    {
                        command.CommandText = commandText;
                        command.Parameters.Clear();
                        command.ExecuteNonQuery();
                    }
                }
            }
            command.Parameters.Clear();
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// The old layoutSettings stored in the automatic print jobs which was previously automatically populated with
        /// the wrong printer name in the MetricalPaperLayoutSettings.
        /// </summary>
        private void UpdateAutomaticPrinterSettings(SqlCommand command)
        {
            // All job ids and printer names are read into memory first, because the data reader
            // must be closed before the same connection can run the UPDATE statements below.
            List<string> jobIds = this.GetAutomaticPrintJobSettings(command);

            foreach (string jobItem in jobIds)
            {
                // Each entry has the form printerName,:id built by GetAutomaticPrintJobSettings;
                // for example, "Office,:7" splits into "Office" and "7".
                string[] tokenList = jobItem.Split(new[] { ",:" }, StringSplitOptions.None);

                // A job whose printer name was NULL arrives as ",:7", giving an empty name.
                // GetPrinterSettings returns null for it, so the job is left unchanged.
                var printerName = tokenList[0];
                var jobId = int.Parse(tokenList[1]);
                var printerSettings = GetPrinterSettings(printerName);

                // Jobs whose printer is neither installed on this machine nor given as a UNC path
                // are skipped and keep their old layout settings.
                if (printerSettings != null)
                {
                    var settings = new Jalvirio.Fdm.Common.BusinessEntities.PrinterSettings { Settings = printerSettings };
                    var memoryStream = new MemoryStream();
                    // Settings are serialized with format version 1.0 and stored as Base64 text in
                    // the layoutSettings column.
                    settings.Serialize(new SerializationWriter(memoryStream, new Version(1, 0)));
                    string result = Convert.ToBase64String(memoryStream.ToArray());

                    // The id is concatenated only after int.Parse, so it is numeric text; the
                    // serialized settings are passed as a parameter instead.
                    command.CommandText = "UPDATE \"AutomaticPrintJob\" SET \"layoutSettings\"=@layoutSettings WHERE \"id\"= " + jobId + ";";
                    command.Parameters.Clear();
                    command.Parameters.Add(new SqlParameter("layoutSettings", result));
                    command.ExecuteNonQuery();
                }
            }
        }

        private List<string> GetAutomaticPrintJobSettings(SqlCommand command)
        {
            var jobProperties = new List<string>();

            // A null command gives an empty list, so UpdateAutomaticPrinterSettings then updates
            // nothing.
            if (command == null)
            {
                return jobProperties;
            }

            // Parameters are cleared so that values left from earlier steps are not sent with this
            // query.
            command.CommandText = "SELECT j.\"id\" AS \"jobid\", j.\"printerName\" FROM \"AutomaticPrintJob\" j;";
            command.Parameters.Clear();

            using (var reader = command.ExecuteReader())
            {
                string[] fieldNames = new string[reader.FieldCount];

                for (int fieldIndex = 0; fieldIndex < fieldNames.Length; fieldIndex++)
                {
                    fieldNames[fieldIndex] = reader.GetName(fieldIndex);
                }

                // Columns are read by position: index 0 is jobid and index 1 is printerName, in
                // the order the SELECT lists them.
                while (reader.Read())
                {
                    // Getting Matching Values
                    object[] records = new object[reader.FieldCount];

                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        records[i] = reader.GetValue(i);
                    }

                    // A NULL printerName comes back as DBNull, which the as-cast turns into null
                    // and string.Format writes as empty text.
                    jobProperties.Add(string.Format("{0},:{1}", records[1] as string, records[0]));
                }
                reader.Close();
            }

            return jobProperties;
        }

        /// <summary>
        /// Returns settings only when the name exactly matches an installed printer, compared
        /// case-sensitively, or looks like a UNC path; otherwise it returns null, and an empty or
        /// null name returns null at once.
        /// </summary>
        private PrinterSettings GetPrinterSettings(string printerName)
        {
            if (String.IsNullOrEmpty(printerName))
            {
                return null;
            }

            // InstalledPrinters lists the printers known to the machine running this migration, so
            // the outcome can differ from one machine to another.
            foreach (string printer in PrinterSettings.InstalledPrinters)
            {
                if (printerName.Equals(printer))
                {
                    return new PrinterSettings { PrinterName = printer };
                }
            }

            // Names starting with two backslashes, such as \\srv\queue, are accepted even when
            // that printer is not installed on this machine.
            if (printerName.StartsWith(@"\\"))
            {
                return new PrinterSettings { PrinterName = printerName };
            }

            return null;
        }
    }
}
