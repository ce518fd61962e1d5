/*
 * Brings an Oracle database's schema up to the current version and hands out lazily created
 * data-access layers that all share one connection setting. The update path opens a connection and
 * starts a serializable transaction. It reads the stored schema version and then either runs the
 * embedded creation script, followed by the database type, database id and statistics setup, or
 * walks a chain of embedded upgrade scripts one version at a time up to version 50. Every script
 * is loaded from the assembly's manifest resources and executed on one shared command bound to
 * that transaction. Steps that need more than SQL, such as turning stored printer names into
 * serialized printer settings, run between scripts on the same command. Oracle errors during the
 * steps roll back the transaction and surface as DatabaseException, while IsDatabaseInUse reports
 * whether the structural or measurement layer has an open connection.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Drawing.Printing;
using System.IO;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using System.Reflection;
using Jalvirio.Fdm.Database.GenericAdapter;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using EH.Fdm.Common.Branding.Properties;
using Oracle.DataAccess.Client;

namespace Jalvirio.Fdm.Database.OracleAdapter
{
    using System.Data;
    using System.Globalization;

    using Shared.Serialization;

    /// <summary>
    /// Adapter for the Oracle adapter type: an instance holds one validated connection setting and
    /// caches at most one layer object of each kind.
    /// </summary>
    public class OracleDatabaseAdapter : IDatabaseAdapter
    {
        #region Fields

        /// <summary>
        /// Checked in the constructor to be non-null with AdapterType Oracle; passed unchanged to
        /// every layer and read for its connection string by UpdateDatabaseSchema.
        /// </summary>
        private readonly IDatabaseConnectionSetting _connectionSetting;
        /// <summary>
        /// Null until StructuralDatabaseLayer is first read; held as the concrete type, and
        /// IsDatabaseInUse reads its IsConnectionOpened.
        /// </summary>
        private OracleStructuralDatabaseLayer _structuralDatabaseLayer;
        /// <summary>
        /// Null until MeasurementDatabaseLayer is first read; also consulted by IsDatabaseInUse.
        /// </summary>
        private OracleMeasurementDatabaseLayer _measurementDatabaseLayer;
        /// <summary>
        /// Null until AutomaticDatabaseLayer is first read; not part of the IsDatabaseInUse result.
        /// </summary>
        private IAutomaticDatabaseLayer _automaticDatabaseeLayer;
        /// <summary>
        /// Null until LicenseLayer is first read; not part of the IsDatabaseInUse result.
        /// </summary>
        private ILicenseDatabaseLayer _licenseLayer; 

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="OracleDatabaseAdapter"/> class.
        /// </summary>
        /// <param name="settings">The settings (cannot be null).</param>
        /// <exception cref="ArgumentNullException">settings is null.</exception>
        /// <exception cref="ArgumentException">Wrong AdapterType property.</exception>
        public OracleDatabaseAdapter(IDatabaseConnectionSetting settings)
        {
            // Checked before the adapter type, so a null argument gives ArgumentNullException
            // instead of a NullReferenceException when AdapterType is read.
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            // Settings of any other DatabaseAdapterType are rejected, so Oracle layers are only
            // built from Oracle settings.
            if (settings.AdapterType != DatabaseAdapterType.Oracle)
            {
                throw new ArgumentException("Wrong AdapterType property.");
            }

            // The setting is stored as given and shared by reference with every layer created
            // later.
            _connectionSetting = settings;
        }

        #region IDatabaseAdapter Members

        /// <summary>
        /// Creates and initializes the database if not existing or updates it if necessary.
        /// </summary>
        /// <param name="startFromScratch">if set to <c>true</c> recreates database from version 1 and deletes everything.</param>
        /// <returns></returns>
        /// <exception cref="DatabaseException">Errors detected while creating or updating the database.</exception>
        public RecreateErrorCode UpdateDatabaseSchema(bool startFromScratch)
        {
            // The connection string is parsed so the user id can be handed to
            // CreateInitialDatabase for the statistics statement; the builder's connection string
            // is what opens the connection.
            OracleConnectionStringBuilder builder = new OracleConnectionStringBuilder(_connectionSetting.ConnectionString);
            string userId = builder.UserID;
            using (OracleConnection conn = new OracleConnection(builder.ConnectionString))
            {
                try
                {
                    // A failure here or in BeginTransaction is caught by the outer handler and
                    // wrapped without a rollback, since no transaction exists yet.
                    conn.Open();
                    using (OracleCommand command = conn.CreateCommand())
                    {
                        // Every statement in this method, from the version check to the last
                        // upgrade script, runs on this one command bound to this transaction,
                        // which is committed only on the paths that return Success after creating
                        // or finishing the upgrade.
                        using (OracleTransaction tx = conn.BeginTransaction(IsolationLevel.Serializable))
                        {
                            try
                            {
                                // Assigned before the first query so the check, the version read
                                // and all scripts run inside the transaction.
                                command.Transaction = tx;
                                // Stays 0 when the check finds no schema or the version query
                                // returns no row, which selects the full create below.
                                int dbVersion = 0;
                                // The schema counts as present only when the first cell of the
                                // first row equals 1; any other value, no table or no row leaves
                                // dbVersion at 0.
                                command.CommandText = Properties.ORResources.Sql_CheckFdmSchema;
                                using (DataSet resultSet = new DataSet())
                                {
                                    // Invariant locale for the DataSet, matching the invariant
                                    // conversions of the values read from it.
                                    resultSet.Locale = CultureInfo.InvariantCulture;
                                    using (OracleDataAdapter resultAdapter = new OracleDataAdapter(command))
                                    {
                                        resultAdapter.Fill(resultSet);
                                    }

                                    // Short-circuit order matters: the table and row counts are
                                    // tested before the first cell is indexed.
                                    if (resultSet.Tables.Count > 0
                                        && resultSet.Tables[0].Rows.Count > 0
                                        && Convert.ToInt32(
                                            resultSet.Tables[0].Rows[0][0], CultureInfo.InvariantCulture) == 1)
                                    {
                                        // The same command is reused with new text; only the
                                        // "version" column of the first returned row is read.
                                        command.CommandText = Properties.ORResources.Sql_SelectFdmSchema;
                                        using (DataSet resultSet2 = new DataSet())
                                        {
                                            resultSet2.Locale = CultureInfo.InvariantCulture;
                                            using (OracleDataAdapter resultAdapter = new OracleDataAdapter(command))
                                            {
                                                resultAdapter.Fill(resultSet2);
                                            }

                                            if (resultSet2.Tables.Count > 0
                                                && resultSet2.Tables[0].Rows.Count > 0)
                                            {
                                                DataRow dataRow = resultSet2.Tables[0].Rows[0];
                                                // For example a stored version of 21 sets dbVersion
                                                // to 21, so the chain below starts at the step for
                                                // 21 and runs every later step.
                                                dbVersion = Convert.ToInt32(dataRow["version"], CultureInfo.InvariantCulture);
                                            }
                                        }
                                    }
                                }

                                // recreate database
                                if (dbVersion == 0 || startFromScratch)
                                {
                                    // When startFromScratch is true the found version is ignored;
                                    // the creation script runs over the existing database and the
                                    // transaction is committed at once, skipping every upgrade
                                    // step below.
                                    CreateInitialDatabase(command, userId);
                                    tx.Commit();
                                    return RecreateErrorCode.Success;
                                }
                                 
                                // Old Versions are recreated using the setup since BugDart: 11217
                                if(dbVersion == 1 || dbVersion == 2 || dbVersion == 3)
                                {
                                     // Versions 1 to 3 take the same full-create path as version 0
                                     // instead of being upgraded step by step.
                                     CreateInitialDatabase(command, userId);
                                     tx.Commit();
                                     return RecreateErrorCode.Success;    
                                }

                                // update database from version 4
                                if (dbVersion == 4)
                                {
                                    // Each step tests the value left by the previous one and then
                                    // raises it by one, so a database found at 4 runs every step
                                    // through 49 in this single call. The script number trails the
                                    // version by three: version 4 runs script 1 and version 49
                                    // runs script 46. string.Format with no arguments returns the
                                    // name unchanged.
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase1_Oracle.sql"));
                                    dbVersion = 5;
                                }

                                if (dbVersion == 5)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase2_Oracle.sql"));
                                    dbVersion = 6;
                                }

                                if (dbVersion == 6)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase3_Oracle.sql"));
                                    dbVersion = 7;
                                }

                                // Update Alarms
                                if (dbVersion == 7)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase4_Oracle.sql"));
                                    dbVersion = 8;
                                }

                                // Update Alarm Triggers
                                if (dbVersion == 8)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase5_Oracle.sql"));
                                    dbVersion = 9;
                                }

                                // Update FieldLimits
                                if (dbVersion == 9)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase6_Oracle.sql"));
                                    dbVersion = 10;
                                }

                                // Update Unique Measurement Id
                                if (dbVersion == 10)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase7_Oracle.sql"));
                                    dbVersion = 11;
                                }

                                // Update Chart Types Enum From Database
                                if (dbVersion == 11)
                                {
                                     UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase8_Oracle.sql"));
                                     dbVersion = 12;    
                                }

                                // Update Database to Support Alarm Levels
                                if (dbVersion == 12)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase9_Oracle.sql"));
                                    dbVersion = 13;
                                }

                                // Update Database to Support "Lower Limits for Alarms"
                                if (dbVersion == 13)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase10_Oracle.sql"));
                                    dbVersion = 14;
                                }

                                // Update Automatic Print Job To Support Files and Sequence Numbers
                                if (dbVersion == 14)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase11_Oracle.sql"));
                                    dbVersion = 15;
                                }

                                // Update Database to Support Messages instead of or in addition to Alarms. 
                                if (dbVersion == 15)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase12_Oracle.sql"));
                                    dbVersion = 16;
                                }

                                // Update Labels for Export. 
                                if (dbVersion == 16)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase13_Oracle.sql"));
                                    dbVersion = 17;
                                }

                                // Update Conversions. 
                                if (dbVersion == 17)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase14_Oracle.sql"));
                                    dbVersion = 18;
                                }

                                // Update Conversion Label as Reference. 
                                if (dbVersion == 18)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase15_Oracle.sql"));
                                    dbVersion = 19;
                                }

                                // Update Message Basic.
                                if (dbVersion == 19)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase16_Oracle.sql"));
                                    dbVersion = 20;
                                }

                                // Update Message Trigger. 
                                if (dbVersion == 20)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase17_Oracle.sql"));
                                    dbVersion = 21;
                                }

                                // Update Database to support Managed Users and Roles.
                                if (dbVersion == 21)
                                {
                                    // Version 21 runs script 18 through a helper that also writes
                                    // the database type value after the script.
                                    UpdateDatabaseFromVersion21ToVersion22(command);
                                    dbVersion = 22;
                                }

                                // Update Printer Settings.
                                if (dbVersion == 22)
                                {
                                    // Script 19 runs first; then every automatic print job whose
                                    // printer can be resolved gets serialized printer settings
                                    // written into its layoutSettings.
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase19_Oracle.sql"));
                                    UpdateAutomaticPrinterSettings(command);
                                    dbVersion = 23;
                                }

                                // Moved Measurement, Software and also History Level into History Configuration
                                if (dbVersion == 23)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase20_Oracle.sql"));
                                    dbVersion = 24;
                                }

                                // Regulations for History Configuration
                                if (dbVersion == 24)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase21_Oracle.sql"));
                                    dbVersion = 25;
                                }

                                // Update Device Connection Timeout.
                                if (dbVersion == 25)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase22_Oracle.sql"));
                                    dbVersion = 26;
                                }

                                // Update Processes with Effective Tracking Gain Information.
                                if (dbVersion == 26)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase23_Oracle.sql"));
                                    dbVersion = 27;
                                }

                                // Update SnapshotDashboard with SnapshotId
                                if (dbVersion == 27)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase24_Oracle.sql"));
                                    dbVersion = 28;
                                }

                                // Update Primary Keys for Process Tables
                                if (dbVersion == 28)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase25_Oracle.sql"));
                                    dbVersion = 29;
                                }

                                // Update Foreign Keys on Process Tables
                                if (dbVersion == 29)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase26_Oracle.sql"));
                                    // A stored procedure run after script 26; with CommandType set
                                    // to StoredProcedure the CommandText is taken as the procedure
                                    // name.
                                    command.CommandText = "UpdateExistingConfigurationRan";
                                    command.CommandType = CommandType.StoredProcedure;
                                    command.ExecuteNonQuery();
                                    // Reset to Text because every later step only replaces
                                    // CommandText on this same command; left as StoredProcedure,
                                    // the next script's SQL would be sent as a procedure name.
                                    command.CommandType = CommandType.Text;
                                    dbVersion = 30;
                                }

                                // Add backupFile to measurement
                                if (dbVersion == 30)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase27_Oracle.sql"));
                                    dbVersion = 31;
                                }

                                // Added/Change Columns for Process-Tables
                                if (dbVersion == 31)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase28_Oracle.sql"));
                                    dbVersion = 32;
                                }

                                // Rework Process Table and columns
                                if (dbVersion == 32)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase29_Oracle.sql"));
                                    dbVersion = 33;
                                }

                                // Add backupStartTime and backupEndTime to Measurement
                                if (dbVersion == 33)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase30_Oracle.sql"));
                                    dbVersion = 34;
                                }

                                // Add Process summary column to Process header table
                                if (dbVersion == 34)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase31_Oracle.sql"));
                                    dbVersion = 35;
                                }

                                // Add operator column to Process header table
                                if (dbVersion == 35)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase32_Oracle.sql"));
                                    dbVersion = 36;
                                }

                                // Extend columns to Process header table
                                if (dbVersion == 36)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase33_Oracle.sql"));
                                    dbVersion = 37;
                                }

                                // Extend more columns to Process header table
                                if (dbVersion == 37)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase34_Oracle.sql"));
                                    dbVersion = 38;
                                }

                                // Extend more columns to Process header table
                                if (dbVersion == 38)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase35_Oracle.sql"));
                                    dbVersion = 39;
                                }

                                // Extend more columns to Process header table
                                if (dbVersion == 39)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase36_Oracle.sql"));
                                    dbVersion = 40;
                                }

                                // Extend more columns to Process header table
                                if (dbVersion == 40)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase37_Oracle.sql"));
                                    dbVersion = 41;
                                }

                                // Extend more columns to Process header table
                                if (dbVersion == 41)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase38_Oracle.sql"));
                                    dbVersion = 42;
                                }

                                // Extend more columns to Process header table
                                if (dbVersion == 42)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase39_Oracle.sql"));
                                    dbVersion = 43;
                                }

                                // Extend more columns to Process header table
                                if (dbVersion == 43)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase40_Oracle.sql"));
                                    dbVersion = 44;
                                }

                                // Extend columns and objects to Process header table
                                if (dbVersion == 44)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase41_Oracle.sql"));
                                    dbVersion = 45;
                                }

                                // New Process header table and result tables
                                if (dbVersion == 45)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase42_Oracle.sql"));
                                    dbVersion = 46;
                                }

                                // Update some columns to the new process header
                                if (dbVersion == 46)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase43_Oracle.sql"));
                                    dbVersion = 47;
                                }

                                // Update Unique Measurement Id
                                if (dbVersion == 47)
                                {
                                    // Version 47 runs script 44 through a helper that then stores
                                    // a newly generated database id.
                                    UpdateDatabaseFromVersion47ToVersion48(command);
                                    dbVersion = 48;
                                }

                                // Some changes for the import export.
                                if (dbVersion == 48)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase45_Oracle.sql"));
                                    dbVersion = 49;
                                }

                                // Update columns to the new process header
                                if (dbVersion == 49)
                                {
                                    UpdateDatabase(command, string.Format("Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase46_Oracle.sql"));
                                    dbVersion = 50;
                                }

                                // Updating complete
                                if (dbVersion == 50)
                                {
                                    // Reached with 50 either when the database was found at 50 or
                                    // when the chain above arrived there; this is the only commit
                                    // on the upgrade path.
                                    tx.Commit();
                                    return RecreateErrorCode.Success;
                                }

                                // A stored version newer than 50 returns NotPossible without
                                // running any step or calling Commit.
                                if (dbVersion > 50)
                                {
                                    return RecreateErrorCode.NotPossible;
                                }
                            }
                            catch (OracleException ex)
                            {
                                // Rolls back the work done in this call before wrapping; the
                                // resulting DatabaseException is not an OracleException, so the
                                // outer handler does not catch it again.
                                tx.Rollback();
                                throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (OracleException ex)
                {
                    // Covers failures opening the connection or starting the transaction, and an
                    // OracleException thrown by Rollback itself.
                    throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
                }
            }
            // Reached only when no branch above returned, which with the checks above means a
            // negative stored version: no step ran and Commit was not called.
            return RecreateErrorCode.Success;
        }

        /// <summary>
        /// Runs the embedded creation script as one command, then records the database type and a
        /// new database id, and finally runs the statistics statement with the connection's user
        /// id; used for versions 0 to 3 and for startFromScratch.
        /// </summary>
        private static void CreateInitialDatabase(OracleCommand command, string userId)
        {
            // If the resource is not found, GetManifestResourceStream returns null and the
            // StreamReader constructor throws ArgumentNullException.
            using (Stream stream = Assembly.GetExecutingAssembly().
                                        GetManifestResourceStream("Jalvirio.Fdm.Database.OracleAdapter.Properties.InitDatabase_SqlServer.sql"))
            {
                StreamReader reader = new StreamReader(stream);
                command.CommandText = reader.ReadToEnd();
                // Every carriage return becomes a line feed, so a CRLF pair turns into two line
                // feeds; the whole script is then sent as a single CommandText.
                command.CommandText = command.CommandText.Replace('\r', '\n');
            }
            command.ExecuteNonQuery();

            // Set Database Type
            InitializeDatabaseType(command);

            // Set Database Id
            InitializeDatabaseId(command);

            // Aktiviere Statistik
            command.CommandText = string.Format(CultureInfo.InvariantCulture, Properties.ORResources.Sql_EnableStatistics, userId);
            // The user id taken from the connection string is formatted with invariant culture
            // into the statistics statement before it runs.
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Drop all FDM tables, for factory reset purpose. Get the create table script to extract the table names.
        /// </summary>
        /// <param name="command">The command used to delete.</param>
        /// <exception cref="System.ArgumentNullException">command is null.</exception>
        protected static void DropAllTables(DbCommand command)
        {
            // Guard for callers outside this class; the private helpers take the command without
            // such a check.
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // Reads the same creation script that CreateInitialDatabase uses, so no separate list
            // of tables to drop is kept.
            using (Stream stream = Assembly.GetExecutingAssembly()
                .GetManifestResourceStream("Jalvirio.Fdm.Database.OracleAdapter.Properties.InitDatabase_SqlServer.sql"))
            {
                StreamReader reader = new StreamReader(stream);
                string sqlScript = reader.ReadToEnd();
                sqlScript = sqlScript.Replace('\r', '\n');
                // The marker is found case-insensitively; if the script lacks it, IndexOf returns
                // -1 and Substring throws ArgumentOutOfRangeException.
                int indexOfCreateTable = sqlScript.IndexOf(
                    "-- Create tables", StringComparison.OrdinalIgnoreCase);
                // Only the text before the marker runs, with "END;" appended to close it; for
                // example, a prefix "BEGIN x;\n" is sent as "BEGIN x;\nEND;".
                command.CommandText = sqlScript.Substring(0, indexOfCreateTable) + "END;";
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Writes the branding DatabaseType value through the :dbtype parameter; called after the
        /// initial creation and after the version 21 to 22 script.
        /// </summary>
        private static void InitializeDatabaseType(OracleCommand command)
        {
            command.CommandText = Properties.ORResources.Sql_UpdateDatabaseType;
            // Clears parameters left by earlier statements on the shared command, so only :dbtype
            // is bound.
            command.Parameters.Clear();
            
            command.Parameters.Add(
                new OracleParameter(":dbtype", OracleDbType.NVarchar2)
                {
                    Value = Resources.DatabaseType,
                    Direction = ParameterDirection.Input,
                });

            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Stores a new GUID as the database id; called on initial creation and after script 44, so
        /// each such run yields a different id.
        /// </summary>
        private static void InitializeDatabaseId(OracleCommand command)
        {
            command.CommandText = Properties.ORResources.SqlUpdateDatabaseId;
            command.Parameters.Clear();

            // Format "D" gives 32 hex digits in hyphenated groups of 8-4-4-4-12, 36 characters in
            // all.
            command.Parameters.Add(
                new OracleParameter(":dbid", OracleDbType.NVarchar2)
                {
                    Value = Guid.NewGuid().ToString("D"),
                    Direction = ParameterDirection.Input
                });

            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Same load-and-execute steps as UpdateDatabase, for script 18, followed by the database
        /// type update on the same command.
        /// </summary>
        private static void UpdateDatabaseFromVersion21ToVersion22(OracleCommand command)
        {
            using (Stream stream = Assembly.GetExecutingAssembly().
                                        GetManifestResourceStream(
                                        "Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase18_Oracle.sql"))
            {
                StreamReader reader = new StreamReader(stream);
                command.CommandText = reader.ReadToEnd();
                command.CommandText = command.CommandText.Replace('\r', '\n');
            }

            command.ExecuteNonQuery();

            // Update Database Type
            InitializeDatabaseType(command);
        }

        /// <summary>
        /// Same load-and-execute steps as UpdateDatabase, for script 44, followed by storing a new
        /// database id on the same command.
        /// </summary>
        private static void UpdateDatabaseFromVersion47ToVersion48(OracleCommand command)
        {
            using (Stream stream = Assembly.GetExecutingAssembly().
                                        GetManifestResourceStream(
                                            "Jalvirio.Fdm.Database.OracleAdapter.Properties.UpdateDatabase44_Oracle.sql"))
            {
                StreamReader reader = new StreamReader(stream);
                command.CommandText = reader.ReadToEnd();
                command.CommandText = command.CommandText.Replace('\r', '\n');
            }

            command.ExecuteNonQuery();

            // Update Database Id
            InitializeDatabaseId(command);
        }

        /// <summary>
        /// Loads the named manifest resource, turns carriage returns into line feeds and executes
        /// the text as one statement on the shared command and transaction. A wrong resource name
        /// gives a null stream, and the reader constructor then throws ArgumentNullException.
        /// </summary>
        private static void UpdateDatabase(OracleCommand command, string resource)
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resource))
            {
                StreamReader reader = new StreamReader(stream);
                command.CommandText = reader.ReadToEnd();
                command.CommandText = command.CommandText.Replace('\r', '\n');
            }

            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Converts each automatic print job's stored printer name into serialized printer
        /// settings; jobs whose printer cannot be resolved keep their layoutSettings untouched.
        /// </summary>
        private static void UpdateAutomaticPrinterSettings(OracleCommand command)
        {
            // The whole job list is read and its reader closed before any UPDATE is issued on the
            // same command.
            List<string> printJobSettings = GetAutomaticPrintJobSettings(command);

            // foreach format is: printerName,:jobId
            foreach (string pl in printJobSettings)
            {
                // Splits on the ",:" joiner: "Office,:7" gives printer "Office" and job id 7, and
                // a job with no printer name arrives as ",:7", giving an empty name.
                string[] settings = pl.Split(new[] { ",:" }, StringSplitOptions.None);
                string printerName = settings[0];
                int jobId = int.Parse(settings[1]);

                // Null for an empty name or for a printer that is neither installed here nor a UNC
                // path; that job is then skipped.
                PrinterSettings printerSettings = GetPrinterSettings(printerName);
                if (printerSettings != null)
                {
                    Jalvirio.Fdm.Common.BusinessEntities.PrinterSettings fdmSettings =
                        new Jalvirio.Fdm.Common.BusinessEntities.PrinterSettings
                        {
                            Settings = printerSettings
                        };
                    // The settings are wrapped in the business entity and serialized with format
                    // version 1.0, and the bytes are stored as a Base64 string.
                    MemoryStream memoryStream = new MemoryStream();
                    fdmSettings.Serialize(new SerializationWriter(memoryStream, new Version(1, 0)));
                    string layoutSettingsBase64String = Convert.ToBase64String(memoryStream.ToArray());

                    // The job id is inlined from the parsed integer, while the Base64 text is
                    // bound through the layoutSettings parameter; Parameters is cleared first so
                    // only that one is sent.
                    command.CommandText = "UPDATE \"AutomaticPrintJob\" SET layoutSettings=:layoutSettings WHERE \"AutomaticPrintJob\".id= " + jobId;
                    command.Parameters.Clear();
                    command.Parameters.Add(new OracleParameter("layoutSettings", layoutSettingsBase64String));
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Returns one "printerName,:jobId" string per AutomaticPrintJob row; a null command yields
        /// an empty list, and the caller then runs no updates.
        /// </summary>
        private static List<string> GetAutomaticPrintJobSettings(OracleCommand command)
        {
            List<string> list = new List<string>();
            if (command == null)
            {
                return list;
            }

            // Column order matters: position 0 is the job id and position 1 the printer name, as
            // read below.
            command.CommandText = "SELECT j.id AS \"jobid\", j.printerName FROM \"AutomaticPrintJob\" j";
            command.Parameters.Clear();

            using (OracleDataReader reader = command.ExecuteReader())
            {
                string[] fieldNames = new string[reader.FieldCount];
                for (int i = 0; i < fieldNames.Length; i++)
                {
                    fieldNames[i] = reader.GetName(i);
                }

                // Each row's values are copied in column order; a NULL printer name comes back as
                // DBNull, which 'as string' turns into null and string.Format writes as empty.
                while (reader.Read())
                {
                    object[] values = new object[reader.FieldCount];
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        values[i] = reader.GetValue(i);
                    }
                    // For example, job 7 with printer "Office" gives "Office,:7", the form the
                    // caller splits on ",:".
                    list.Add(string.Format("{0},:{1}", values[1] as string, values[0]));
                }

                // The reader is closed explicitly before the using block disposes it, so the
                // command is free for the updates that follow.
                reader.Close();
            }
            return list;
        }

        /// <summary>
        /// Resolves a printer name to PrinterSettings: first an exact match against printers
        /// installed on the running machine, then any name starting with two backslashes as given,
        /// otherwise null.
        /// </summary>
        private static PrinterSettings GetPrinterSettings(string printerName)
        {
            if (string.IsNullOrEmpty(printerName))
            {
                return null;
            }

            // Equals is ordinal and case-sensitive, so "office" does not match an installed
            // "Office".
            foreach (string installedPrinters in PrinterSettings.InstalledPrinters)
            {
                if (printerName.Equals(installedPrinters))
                {
                    return new PrinterSettings
                    {
                        PrinterName = installedPrinters
                    };
                }
            }

            // The C# literal is two backslash characters, so a UNC name such as \\server\queue is
            // accepted even when it is not installed locally.
            if (printerName.StartsWith("\\\\"))
            {
                return new PrinterSettings() { PrinterName = printerName };
            }

            return null;
        }

        #endregion

        #region IDatabaseReadonlyDatabaseInformation members

        /// <summary>
        /// Gets a value indicating whether database is being used by any client.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is database in use; otherwise, <c>false</c>.
        /// </value>
        public bool IsDatabaseInUse
        {
            // Only layers already created through their properties are checked; reading this
            // property never creates one.
            get
            {
                // A layer that was never created counts as not in use; the automatic and license
                // layers are not part of this result.
                bool isStructuralInUse = (_structuralDatabaseLayer == null) ? false : _structuralDatabaseLayer.IsConnectionOpened;
                bool isMeasurementInUse = (_measurementDatabaseLayer == null) ? false : _measurementDatabaseLayer.IsConnectionOpened;
                return isStructuralInUse || isMeasurementInUse;
            }
        }

        /// <summary>
        /// Gets the structural database layer.
        /// </summary>
        /// <value>
        /// The structural database layer.
        /// </value>
        public IStructuralDatabaseLayer StructuralDatabaseLayer
        {
            get
            {
                // Created on first read from the adapter's connection setting and cached, so later
                // reads return the same instance.
                return _structuralDatabaseLayer ?? (_structuralDatabaseLayer = new OracleStructuralDatabaseLayer(_connectionSetting));
            }
        }

        /// <summary>
        /// Gets the measurement database layer.
        /// </summary>
        /// <value>
        /// The measurement database layer.
        /// </value>
        public IMeasurementDatabaseLayer MeasurementDatabaseLayer
        {
            get
            {
                // Created on first read and cached in the same way; once it exists, it takes part
                // in IsDatabaseInUse.
                return _measurementDatabaseLayer ?? (_measurementDatabaseLayer = new OracleMeasurementDatabaseLayer(_connectionSetting));
            }
        }

        /// <summary>
        /// Gets the automatic database layer.
        /// </summary>
        /// <value>
        /// The automatic database layer.
        /// </value>
        public IAutomaticDatabaseLayer AutomaticDatabaseLayer
        {
            get
            {
                // Created on first read and cached; it is not part of IsDatabaseInUse.
                return _automaticDatabaseeLayer ?? (_automaticDatabaseeLayer = new OracleAutomaticDatabaseLayer(_connectionSetting));
            }
        }

        /// <summary>
        /// Gets the license database layer.
        /// </summary>
        public ILicenseDatabaseLayer LicenseLayer
        {
            get
            {
                // Created on first read and cached; like the automatic layer, it is not part of
                // IsDatabaseInUse.
                return _licenseLayer ?? (_licenseLayer = new OracleLicenseLayer(_connectionSetting));
                
            }
        }

        #endregion
    }
}
