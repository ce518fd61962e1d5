/*
 * Connects the program to a PostgreSQL server. It creates the application database when it is
 * missing, brings its schema up to the newest step through embedded SQL scripts, and hands out
 * lazily built layer objects for structural, measurement, license and automatic data.
 * UpdateDatabaseSchema is the entry point: it reads the stored version, then either rebuilds the
 * schema through CreateInitialDatabase or runs the chained upgrade steps, all on one shared
 * connection and command. Each upgrade done through UpdateDatabase is followed by a pass that
 * rebuilds the serialized printer settings of automatic print jobs from the printers installed on
 * this machine. The layer objects share only the connection setting given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Reflection;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties;
using Jalvirio.Shared.Serialization;
using Npgsql;

namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
{
    /// <summary>
    /// An adapter for PostgreSQL databases.
    /// </summary>
    public class PostgreDatabaseAdapter : IDatabaseAdapter
    {
        /// <summary>
        /// Passed as CommandTimeout to the upgrade command. In ADO.NET, zero means no time limit,
        /// so long schema scripts on large databases are not cut off. The command on the
        /// maintenance connection keeps its default timeout.
        /// </summary>
        private const int COMMAND_TIMEOUT = 0;
        /// <summary>
        /// The settings from which every layer and every connection of this adapter is built. The
        /// constructor checks that they are non-null and of PostgreSQL type.
        /// </summary>
        private readonly IDatabaseConnectionSetting _connectionSetting;
        /// <summary>
        /// Built on the first access of StructuralDatabaseLayer and reused afterwards. Until then
        /// it is null, which IsDatabaseInUse counts as not in use.
        /// </summary>
        private PostgreStructuralDatabaseLayer _structuralDatabaseLayer;
        /// <summary>
        /// Built on the first access of MeasurementDatabaseLayer and reused afterwards. Until then
        /// it is null, which IsDatabaseInUse counts as not in use.
        /// </summary>
        private PostgreMeasurementDatabaseLayer _measurementDatabaseLayer;
        /// <summary>
        /// Built on the first access of AutomaticDatabaseLayer and reused afterwards.
        /// IsDatabaseInUse does not consult it.
        /// </summary>
        private PostgreAutomaticDatabaseLayer _automaticDatabaseLayer;
        /// <summary>
        /// Built on the first access of LicenseLayer and reused afterwards. IsDatabaseInUse does
        /// not consult it.
        /// </summary>
        private PostgreLicenseLayer _licenseLayer;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="settings"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">The type of <paramref name="settings"/> differs from the type this class expects.</exception>
        public PostgreDatabaseAdapter(IDatabaseConnectionSetting settings)
        {
            // Both checks run before the field is set, so a constructed adapter always holds a
            // setting whose AdapterType is PostgreSql.
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            if (settings.AdapterType != Common.Interfaces.Enums.DatabaseAdapterType.PostgreSql)
            {
                throw new ArgumentException("Wrong AdapterType property.");
            }

            _connectionSetting = settings;
        }

        #region // Public Methods //

        /// <summary>
        /// Updates the structural information in the database.<br />
        /// Errors are swallowed as good as possible in order to prevent program crashes
        /// at all costs.
        /// </summary>
        /// <param name="startFromScratch"><see langword="true" />, if the database should be asserted to have the most recent version;
        /// <see langword="false" />, if the database should contain all data until the point of failure, if there is one.</param>
        /// <returns>A value of the enumeration RecreateErrorCode.</returns>
        public RecreateErrorCode UpdateDatabaseSchema(bool startFromScratch)
        {
            // Set only when the first block had to create the database. It makes the second block
            // skip the version query, so version stays at 0.
            bool forceInit = false;
            // The builder parses the configured connection string so the target database name can
            // be kept. The connection is then redirected to the server's postgres database, which
            // exists even when the application database does not yet.
            NpgsqlConnectionStringBuilder csb = new NpgsqlConnectionStringBuilder(_connectionSetting.ConnectionString);
            string database = csb.Database;
            csb.Database = "postgres";

            // the execution of a CREATE DATABASE command is not allowed inside a transaction
            using (NpgsqlConnection databaseConnection = new NpgsqlConnection(csb.ConnectionString))
            {
                // Any NpgsqlException in this block is swallowed and forceInit stays false,
                // including one from an unreachable server. An unreachable server then fails again
                // when the second connection opens, and that failure surfaces as a
                // DatabaseException.
                try
                {
                    databaseConnection.Open();
                    using (NpgsqlCommand command = databaseConnection.CreateCommand())
                    {
                        #region If SoundMeasurementsDB does not exist create SoundMeasurementsDB
                        // The lookup binds the target database name to @datname. An empty result
                        // means the server has no database of that name.
                        command.CommandText = PGResources.Sql_SelectFdmDatabase;
                        command.Parameters.AddWithValue("@datname", database);

                        using (DataSet dataSet = new DataSet())
                        {
                            // Invariant culture keeps the DataSet's parsing and comparisons
                            // independent of the machine's regional settings.
                            dataSet.Locale = CultureInfo.InvariantCulture;
                            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(command))
                            {
                                dataAdapter.Fill(dataSet);
                            }
                            
                            // Creation happens when the query returned no table, or a table with
                            // no rows. The name is spliced in with Replace because PostgreSQL does
                            // not accept parameters in place of identifiers such as a database
                            // name. Parameters are cleared so @datname is not sent along with the
                            // CREATE statement.
                            if (!(dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0))
                            {
                                command.CommandText = PGResources.Sql_CreateFdmDatabase.Replace("@FdmDatabase", database);
                                command.Parameters.Clear();
                                command.ExecuteNonQuery();
                                // A freshly created database has no schema yet. Skipping the
                                // version lookup leaves version at 0, which leads straight to
                                // CreateInitialDatabase.
                                forceInit = true;
                            }
                        }
                        #endregion
                    }
                }
                catch (NpgsqlException)
                {
                    // Swallowed in order to prevent program crashes
                }
            }

            // This connection uses the unchanged connection string and so targets the application
            // database itself. Every step below reuses the command created on it, which is why
            // each helper clears parameters or sets Transaction before use.
            using (NpgsqlConnection connection = new NpgsqlConnection(_connectionSetting.ConnectionString))
            {
                try
                {
                    connection.Open();
                    using (NpgsqlCommand command = connection.CreateCommand())
                    {
                        // Set once on the shared command, so it applies to every step and script
                        // run below.
                        command.CommandTimeout = COMMAND_TIMEOUT;
                        int version = 0;
                        if (!forceInit)
                        {
                            // SqlState 42P01 is PostgreSQL's undefined_table error. When the table
                            // holding the version does not exist, the exception is swallowed and
                            // version stays 0, so the schema is built from scratch. Other
                            // PostgreSQL errors pass the filter and reach the outer catch, which
                            // rethrows them as DatabaseException.
                            try
                            {
                                // The version is taken from the version column of the first row.
                                // An empty table, or no table at all, returns OperationFailed
                                // without touching the schema. A value Convert.ToInt32 cannot turn
                                // into an integer, such as DBNull, throws an exception that
                                // neither catch here handles.
                                command.CommandText = PGResources.Sql_SelectFdmSchema;
                                using (DataSet dataSet = new DataSet())
                                {
                                    dataSet.Locale = CultureInfo.InvariantCulture;
                                    using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(command))
                                    {
                                        dataAdapter.Fill(dataSet);
                                    }

                                    if (dataSet.Tables.Count > 0)
                                    {
                                        if (dataSet.Tables[0].Rows.Count > 0)
                                        {
                                            DataRow row = dataSet.Tables[0].Rows[0];
                                            version = Convert.ToInt32(row["version"], CultureInfo.InvariantCulture);
                                        }
                                        else
                                        {
                                            // No version info is available.
                                            // The database seems to be messed up.
                                            return RecreateErrorCode.OperationFailed;
                                        }
                                    }
                                    else
                                    {
                                        return RecreateErrorCode.OperationFailed;
                                    }
                                }
                            }
                            catch (PostgresException postgresException) when (postgresException.SqlState == "42P01")
                            {
                                // Swallowed in order to prevent program crashes
                            }
                        }

                        // Version 0 means no schema exists, either because the database is new or
                        // because the version table is missing. startFromScratch forces the same
                        // full rebuild at any stored version, even one above 47, and that case
                        // also reports Success.
                        if (version == 0 || startFromScratch) // no version info is available
                        {
                            CreateInitialDatabase(connection, command);
                            return RecreateErrorCode.Success;
                        }

                        // Update the database if necessary
                        if (version == 1 || version == 2 || version == 3)
                        {
                            // For versions 1, 2 and 3 we simply create the whole database from scratch
                            // instead of fiddling around with some small modifications
                            CreateInitialDatabase(connection, command);
                            return RecreateErrorCode.Success;
                        }
                        // From here on the checks are separate if statements, not else-if, so each
                        // step raises version and falls into the next check. One call therefore
                        // carries a database from any version between 4 and 47 through every
                        // remaining step. Example: stored version 44 runs
                        // UpdateDatabaseFromVersion44ToVersion45, then scripts 42 and 43 to reach
                        // 47, then script 43 once more, and returns Success.
                        if (version == 4)
                        {
                            // Script numbers trail the version by three: the step from version v
                            // runs script v-3. Version 4 runs script 1 and version 40 runs script
                            // 37. Each step commits on its own, so an exception partway through
                            // leaves the earlier steps committed.
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase1_PostgreSql.sql");
                            version = 5;
                        }

                        if (version == 5)
                        {
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase2_PostgreSql.sql");
                            version = 6;
                        }

                        if (version == 6)
                        {
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase3_PostgreSql.sql");
                            version = 7;
                        }

                        if (version == 7)
                        {
                            // Change signed integers into IEEE single precision values
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase4_PostgreSql.sql");
                            version = 8;
                        }

                        if (version == 8)
                        {
                            // Change the error to update all existing databases
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase5_PostgreSql.sql");
                            version = 9;
                        }

                        if (version == 9)
                        {
                            // Add a new column in order to store raw data during the frequency-time conversion
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase6_PostgreSql.sql");
                            version = 10;
                        }

                        if (version == 10)
                        {
                            // New column for deviation factor
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase7_PostgreSql.sql");
                            version = 11;
                        }

                        if (version == 11)
                        {
                            // New column for gaining history ids in SoundMeasurementsDataBackup.exe
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase8_PostgreSql.sql");
                            version = 12;
                        }

                        if (version == 12)
                        {
                            // Change the error to update all existing databases because of mojibake
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase9_PostgreSql.sql");
                            version = 13;
                        }

                        if (version == 13)
                        {
                            // Add Leq operator.
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase10_PostgreSql.sql");
                            version = 14;
                        }
                        if (version == 14)
                        {
                            // Change Color of TOP50 from/to.
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase11_PostgreSql.sql");
                            version = 15;
                        }
                        if (version == 15)
                        {
                            // Change SymbolSet of TOP50 marker.
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase12_PostgreSql.sql");
                            version = 16;
                        }
                        if (version == 16)
                        {
							// Add/modify some license types
							UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase13_PostgreSql.sql");
                            version = 17;
                        }

                        if (version == 17)
                        {
                            // Add DatabaseType and define dbType.
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase14_PostgreSql.sql");
                            version = 18;
                        }

                        if (version == 18)
                        {
                            // due to a bug in earlier versions of the AnyDB the DatabaseType was not properly initialized.
                            UpdateDatabaseFromVersion18ToVersion19(connection, command);
                            version = 19;
                        }

						if (version == 19)
						{
							// TMC - Change license types and remove usage of TMC licenses
							UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase16_PostgreSql.sql");
							version = 20;
						}
					
						if (version == 20)
						{
							// Added/modified TMC features
							UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase17_PostgreSql.sql");
							version = 21;
						}

						if (version == 21)
						{
							// Added TMC features: UST_Cleaning_MainCooling, UST_Cleaning_ExtractionVentilation
							UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase18_PostgreSql.sql");
							version = 22;
						}

						if (version == 22)
						{
							// All TMC plugins require a hardware licence ("License_ServiceAndTools"), defaults,
							UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase19_PostgreSql.sql");
							version = 23;
						}

						if (version == 23)
						{
							UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase20_PostgreSql.sql");
							version = 24;
						}

						if (version == 24)
						{
							UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase21_PostgreSql.sql");
							version = 25;
						}

						if (version == 25)
						{
							UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase22_PostgreSql.sql");
							version = 26;
						}

                        if (version == 26)
                        {
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase23_PostgreSql.sql");
                            version = 27;
                        }

                        if (version == 27)
                        {
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase24_PostgreSql.sql");
                            version = 28;
                        }

                        if (version == 28)
                        {
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase25_PostgreSql.sql");
                            version = 29;
                        }

                        if (version == 29)
                        {
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase26_PostgreSql.sql");
                            version = 30;
                        }

                        if (version == 30)
                        {
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase27_PostgreSql.sql");
                            version = 31;
                        }

                        if (version == 31)
                        {
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase28_PostgreSql.sql");
                            version = 32;
                        }

                        if (version == 32)
                        {
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase29_PostgreSql.sql");
                            version = 33;
                        }

                        if (version == 33)
                        {
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase30_PostgreSql.sql");
                            version = 34;
                        }

                        if (version == 34)
                        {
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase31_PostgreSql.sql");
                            version = 35;
                        }

                        if (version == 35)
                        {
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase32_PostgreSql.sql");
                            version = 36;
                        }

                        if (version == 36)
                        {
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase33_PostgreSql.sql");
                            version = 37;
                        }

                        if (version == 37)
                        {
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase34_PostgreSql.sql");
                            version = 38;
                        }

                        if (version == 38)
                        {
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase35_PostgreSql.sql");
                            version = 39;
                        }

                        if (version == 39)
                        {
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase36_PostgreSql.sql");
                            version = 40;
                        }

                        if (version == 40)
                        {
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase37_PostgreSql.sql");
                            version = 41;
                        }

                        if (version == 41)
                        {
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase38_PostgreSql.sql");
                            version = 42;
                        }

                        if (version == 42)
                        {
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase39_PostgreSql.sql");
                            version = 43;
                        }

                        if (version == 43)
                        {
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase40_PostgreSql.sql");
                            version = 44;
                        }

                        if (version == 44)
                        {
                            // Runs embedded script 41 and assigns a new database id in one
                            // serializable transaction. Like the 18-to-19 step, it skips the
                            // printer settings pass.
                            UpdateDatabaseFromVersion44ToVersion45(connection, command);
                            version = 45;
                        }

                        if (version == 45)
                        {
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase42_PostgreSql.sql");
                            version = 46;
                        }

                        if (version == 46)
                        {
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase43_PostgreSql.sql");
                            version = 47;
                        }

                        if (version == 47)
                        {
                            // step 43 again: a database written before the schema held the template root gains it
                            UpdateDatabase(connection, command, "Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase43_PostgreSql.sql");
                            // Version 47 is the newest this code upgrades to, so the chain ends
                            // here without raising version further.
                            return RecreateErrorCode.Success;
                        }

                        // Reached only for stored versions above 47, because every version from 4
                        // to 47 returns at the step above. The schema is left untouched.
                        if (version > 47)
                        {
                            return RecreateErrorCode.DatabaseTooNew;
                        }
                    }
                }
                catch (NpgsqlException npgsqlException)
                {
                    // Any NpgsqlException is rewrapped with the localized error text, keeping the
                    // original as the inner exception. This covers opening the connection, reading
                    // the version, and any step that lets one escape.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, npgsqlException);
                }
            }

            return RecreateErrorCode.Success;
        }

        #endregion // Public Methods

        #region // Public Properties //

        /// <summary>
        /// Is the database used at the moment by someone else?
        /// </summary>
        public bool IsDatabaseInUse
        {
            get
            {
                // Only the structural and measurement layers are consulted. A layer never
                // requested counts as not in use, so a fresh adapter reports false.
                bool structuralLayer = (_structuralDatabaseLayer != null) && _structuralDatabaseLayer.IsConnectionOpened;
                bool measurementLayer = (_measurementDatabaseLayer != null) && _measurementDatabaseLayer.IsConnectionOpened;

                return structuralLayer || measurementLayer;
            }
        }

        /// <summary>
        /// Gets the layer where you can store and retrieve structural information.
        /// </summary>
        public IStructuralDatabaseLayer StructuralDatabaseLayer
        {
            get
            {
                // Lazily built on first access and then reused, so every caller of this adapter
                // shares one structural layer instance.
                if (_structuralDatabaseLayer == null)
                {
                    _structuralDatabaseLayer = new PostgreStructuralDatabaseLayer(_connectionSetting);
                }

                return _structuralDatabaseLayer;
            }
        }

        /// <summary>
        /// Gets the layer where you can store and retrieve measurement information.
        /// </summary>
        public IMeasurementDatabaseLayer MeasurementDatabaseLayer
        {
            get
            {
                // Same lazy pattern: one measurement layer instance is created on first access and
                // shared from then on.
                if (_measurementDatabaseLayer == null)
                {
                    _measurementDatabaseLayer = new PostgreMeasurementDatabaseLayer(_connectionSetting);
                }

                return _measurementDatabaseLayer;
            }
        }

        /// <summary>
        /// Gets the layer where you can store and retrieve license information.
        /// </summary>
        public ILicenseDatabaseLayer LicenseLayer
        {
            get
            {
                // Same lazy pattern: one license layer instance is created on first access and
                // shared from then on.
                if (_licenseLayer == null)
                {
                    _licenseLayer = new PostgreLicenseLayer(_connectionSetting);
                }

                return _licenseLayer;
            }
        }

        /// <summary>
        /// Gets the layer for automatic data, built on first access from the same connection
        /// setting as the other layers.
        /// </summary>
        public IAutomaticDatabaseLayer AutomaticDatabaseLayer
        {
            get
            {
                // The null-coalescing form of the lazy pattern. The assignment expression both
                // stores the new layer and yields it as the result.
                return _automaticDatabaseLayer ?? (_automaticDatabaseLayer = new PostgreAutomaticDatabaseLayer(_connectionSetting));
            }
        }

        #endregion // Public Properties

        #region // Other Methods

        /// <summary>
        /// Creates the initial database.
        /// </summary>
        /// <param name="connection">The open connection in which to create the database.</param>
        /// <param name="command">The command used to create the database.</param>
        private static void CreateInitialDatabase(NpgsqlConnection connection, NpgsqlCommand command)
        {
            // The drop runs before the transaction begins and its failures are swallowed, so a
            // database with nothing to drop still goes on to the rebuild. The transaction covers
            // only the steps after it.
            DropAllTables(command);

            // Serializable isolation keeps schema creation, database type and new id one atomic
            // unit. On an NpgsqlException, everything after the drop is rolled back and the error
            // is rethrown as DatabaseException.
            NpgsqlTransaction transaction = connection.BeginTransaction(IsolationLevel.Serializable);
            try
            {
                command.Transaction = transaction;
                command.CommandText = PGResources.SqlSelectPublicSchema;
                // ExecuteScalar yields null when the query returns no row. That is taken to mean
                // the public schema is absent, so it is created before the init script runs.
                object schemaResult = command.ExecuteScalar();
                if (schemaResult == null)
                {
                    command.CommandText = PGResources.SqlCreatePublicSchema;
                    command.ExecuteNonQuery();
                }

                // The full schema comes from a script embedded in this assembly and is sent as a
                // single command text. The stream is disposed after reading, while the text stays
                // in CommandText for the ExecuteNonQuery below.
                using (Stream stream = Assembly.GetExecutingAssembly().
                                           GetManifestResourceStream("Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.InitDatabase_SqlServer.sql"))
                {
                    StreamReader streamReader = new StreamReader(stream);
                    command.CommandText = streamReader.ReadToEnd();
                }

                command.ExecuteNonQuery();

                // Both writes run after the script on the same command and transaction, so they
                // see what it created and commit or roll back together with it.
                InitializeDatabaseType(command);
                InitializeDatabaseId(command);
                transaction.Commit();
            }
            catch (NpgsqlException npgsqlException)
            {
                transaction.Rollback();
                throw new DatabaseException(PGResources.Txt_DatabaseError, npgsqlException);
            }
        }

        /// <summary>
        /// Drops all tables not specified as reserved by PGResources
        /// </summary>
        /// <param name="command">The command used to drop the database.</param>
        private static void DropAllTables(NpgsqlCommand command)
        {
            // The caller must pass a usable command; the assertion checks this only in debug
            // builds.
            Debug.Assert(command != null, "The given command must not be null.");

            try
            {
                // A failure here is swallowed, so CreateInitialDatabase continues even if nothing
                // could be dropped. The command text is replaced before the command is used again.
                command.CommandText = PGResources.Sql_DropTablesAndStoredProcedures_All;
                command.ExecuteNonQuery();
            }
            catch (NpgsqlException)
            {
                // Swallowed in order to prevent program crashes
            }
        }

        /// <summary>
        /// Initialize the database type
        /// </summary>
        /// <param name="command">The database command.</param>
        private static void InitializeDatabaseType(NpgsqlCommand command)
        {
            command.CommandText = PGResources.Sql_UpdateDatabaseType;
            // The reused command may still carry parameters from an earlier step, so they are
            // cleared before @dbType is bound. The bound value is the DatabaseType entry from the
            // branding resources.
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@dbType", EH.Fdm.Common.Branding.Properties.Resources.DatabaseType);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Initialize the database id
        /// </summary>
        /// <param name="command">The database command.</param>
        private static void InitializeDatabaseId(NpgsqlCommand command)
        {
            command.CommandText = PGResources.SqlUpdateDatabaseId;
            command.Parameters.Clear();
            // Each call stores a freshly generated GUID in the 36-character hyphenated D format
            // (8-4-4-4-12 hex digits). Every initial build and every 44-to-45 upgrade therefore
            // gives the database a new id.
            command.Parameters.AddWithValue("@dbid", Guid.NewGuid().ToString("D"));
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Updates the database from version 18 to version 19.<br />
        /// Due to a bug in earlier versions, a migrated database may not have
        /// both the proper version number (is still 18) nor the correct DatabaseType value
        /// (is still NULL). This function ensures these parameters are set correctly.
        /// </summary>
        /// <param name="connection">The open connection in which to update the database.</param>
        /// <param name="command">The command used to update the database.</param>
        private static void UpdateDatabaseFromVersion18ToVersion19(NpgsqlConnection connection, NpgsqlCommand command)
        {
            // Embedded script 15 and the database type write share one serializable transaction,
            // so the database gets both or neither. The using block disposes the transaction after
            // the commit or rollback.
            using (NpgsqlTransaction transaction = connection.BeginTransaction(IsolationLevel.Serializable))
            {
                try
                {
                    command.Transaction = transaction;

                    using (Stream stream = Assembly.GetExecutingAssembly().
                        GetManifestResourceStream("Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase15_PostgreSql.sql"))
                    {
                        StreamReader streamReader = new StreamReader(stream);
                        command.CommandText = streamReader.ReadToEnd();
                    }

                    command.ExecuteNonQuery();

                    InitializeDatabaseType(command);
                    transaction.Commit();
                }
                catch (NpgsqlException npgsqlException)
                {
                    transaction.Rollback();
                    throw new DatabaseException(PGResources.Txt_DatabaseError, npgsqlException);
                }
            }
        }

        /// <summary>
        /// Updates the database from version 44 to version 45.
        /// Invalidate the Iso9612 barrier results overall (part) results, as the address count has changed.
        /// </summary>
        /// <param name="connection">The open connection in which to update the database.</param>
        /// <param name="command">The command used to update the database.</param>
        private static void UpdateDatabaseFromVersion44ToVersion45(NpgsqlConnection connection, NpgsqlCommand command)
        {
            // Embedded script 41 and the new database id share one serializable transaction. A
            // failure rolls back both and is rethrown as DatabaseException.
            using (NpgsqlTransaction transaction = connection.BeginTransaction(IsolationLevel.Serializable))
            {
                try
                {
                    command.Transaction = transaction;

                    using (Stream stream = Assembly.GetExecutingAssembly().
                        GetManifestResourceStream("Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.UpdateDatabase41_PostgreSql.sql"))
                    {
                        StreamReader streamReader = new StreamReader(stream);
                        command.CommandText = streamReader.ReadToEnd();
                    }

                    command.ExecuteNonQuery();

                    InitializeDatabaseId(command);
                    transaction.Commit();
                }
                catch (NpgsqlException npgsqlException)
                {
                    transaction.Rollback();
                    throw new DatabaseException(PGResources.Txt_DatabaseError, npgsqlException);
                }
            }
        }

        /// <summary>
        /// Update the database
        /// </summary>
        /// <param name="connection">The open connection in which to update the database.</param>
        /// <param name="command">The command used to update the database.</param>
        /// <param name="resource">Resource determining which tables are updated</param>
        private static void UpdateDatabase(NpgsqlConnection connection, NpgsqlCommand command, string resource)
        {
            // The generic step used by most upgrades. It reads the named embedded script, runs it
            // as one command under ReadCommitted isolation and commits. Only after the commit
            // succeeds does it refresh the printer settings of automatic print jobs.
            using (NpgsqlTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                try
                {
                    command.Transaction = transaction;

                    using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resource))
                    {
                        StreamReader streamReader = new StreamReader(stream);
                        command.CommandText = streamReader.ReadToEnd();
                    }

                    command.ExecuteNonQuery();

                    transaction.Commit();
                    UpdateAutomaticPrinterSettings(command);
                }
                catch (NpgsqlException npgsqlException)
                {
                    // When the script fails, the transaction is rolled back and the error is
                    // rethrown as DatabaseException, so the upgrade chain in UpdateDatabaseSchema
                    // stops at this step.
                    transaction.Rollback();
                    throw new DatabaseException(PGResources.Txt_DatabaseError, npgsqlException);
                }
            }
        }

        /// <summary>
        /// Updates the automatic printer settings.
        /// Since the Windows printers are the same after the update, setting can be updated.
        /// Commit is not necessary, because it depends on the last transaction from UpdateDatabase().
        /// </summary>
        /// <param name="command">The command.</param>
        private static void UpdateAutomaticPrinterSettings(NpgsqlCommand command)
        {
            // Builds one entry per row of AutomaticPrintJob, each in the form printerName,:id.
            List<string> jsonAutomaticPrintJobSettings = GetAutomaticPrintJobSettings(command);
            foreach (string jsonAutomaticPrintJobSetting in jsonAutomaticPrintJobSettings)
            {
                // Example: "Office,:7" splits into ["Office", "7"], giving printer Office and job
                // id 7. A job without a printer name yields ",:7", which RemoveEmptyEntries
                // reduces to ["7"], so the length check skips it.
                string[] desSettingQuery = jsonAutomaticPrintJobSetting.Split(new[] { ",:" }, StringSplitOptions.RemoveEmptyEntries);
                if (desSettingQuery.Length < 2)
                {
                    continue;
                }

                string desPrinterName = desSettingQuery[0]; // Printer name
                int desSettingQueryId = int.Parse(desSettingQuery[1]); // id of the AutomaticPrintJob table
                // A printer that is neither installed here nor given as a UNC path yields null,
                // and that job's stored layout settings are left as they are.
                PrinterSettings printerSettings = GetPrinterSettings(desPrinterName);
                if (printerSettings != null)
                {
                    // The new settings set only the printer name found by GetPrinterSettings. They
                    // are wrapped in the business entity, serialized with format version 1.0, and
                    // stored as Base64 text in layoutSettings of the job with the parsed id.
                    Common.BusinessEntities.PrinterSettings printerSettingsBase64 = new Common.BusinessEntities.PrinterSettings { Settings = printerSettings };
                    using (MemoryStream stream = new MemoryStream())
                    {
                        printerSettingsBase64.Serialize(new SerializationWriter(stream, new Version(1, 0)));

                        string updatedSetting = Convert.ToBase64String(stream.ToArray());
                        command.CommandText = "UPDATE \"AutomaticPrintJob\" SET \"layoutSettings\"=@layoutSettings" +
                                              " WHERE \"id\"= " + desSettingQueryId + ";";
                        // The same command runs every job's UPDATE, so parameters are cleared on
                        // each pass before layoutSettings is bound.
                        command.Parameters.Clear();
                        command.Parameters.Add(new NpgsqlParameter("layoutSettings", updatedSetting));
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the automatic print job settings.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns></returns>
        private static List<string> GetAutomaticPrintJobSettings(NpgsqlCommand command)
        {
            List<string> retValue = new List<string>();
            // A null command yields an empty list, so the caller's loop does nothing.
            if (command == null)
            {
                return retValue;
            }

            // Selects every automatic print job. Parameters left over from the previous step are
            // cleared so none are sent with this query.
            command.CommandText = "SELECT j.\"id\" AS \"jobid\", j.\"printerName\" FROM \"AutomaticPrintJob\" j;";
            command.Parameters.Clear();

            using (NpgsqlDataReader reader = command.ExecuteReader())
            {
                string[] names = new string[reader.FieldCount];
                for (int i = 0; i < names.Length; i++)
                {
                    names[i] = reader.GetName(i);
                }

                while (reader.Read())
                {
                    object[] values = new object[reader.FieldCount];
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        values[i] = reader.GetValue(i);
                    }

                    // values[1] is the printer name and values[0] the job id. A database NULL name
                    // is not a string, so the as cast gives null and the entry becomes ,:id with
                    // an empty name part.
                    retValue.Add($"{values[1] as string},:{values[0]}");
                }

                // The reader must be closed before the caller runs its UPDATE statements on the
                // same command and connection, because Npgsql allows only one open reader per
                // connection.
                reader.Close();
            }

            return retValue;
        }

        /// <summary>
        /// Gets the printer settings.
        /// </summary>
        /// <param name="printerName">Name of the printer.</param>
        /// <returns></returns>
        private static PrinterSettings GetPrinterSettings(string printerName)
        {
            // A null or empty name returns null, which the caller treats as nothing to update.
            if (string.IsNullOrEmpty(printerName))
            {
                return null;
            }

            // Names are compared with string.Equals, an exact, case-sensitive ordinal match
            // against the printers installed on this machine. The first match builds settings for
            // that printer.
            foreach (string printer in PrinterSettings.InstalledPrinters)
            {
                if (printerName.Equals(printer))
                {
                    return new PrinterSettings { PrinterName = printer };
                }
            }

            // A name starting with two backslashes is accepted as a network printer path even when
            // it is not in the installed list.
            if (printerName.StartsWith("\\\\")) // UNC printer e.g. \\server\name
            {
                return new PrinterSettings { PrinterName = printerName };
            }

            // Any other name yields null, so that job keeps its stored settings.
            return null;
        }
        #endregion //
    }
}
