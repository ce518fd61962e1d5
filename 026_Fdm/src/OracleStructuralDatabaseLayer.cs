/*
 * Implements the structural database layer against Oracle: user passwords, user administration
 * settings, user-to-topology assignments and a key/value general settings table. Most members
 * create a connection through the shared factory, open it, run either a stored procedure or SQL
 * text taken from resources, and turn OracleException into DatabaseException. Rows for the admin
 * settings and the general settings carry a checksum that is written with the data and recomputed
 * on read to judge whether the row is intact. The settings accessors differ in error style:
 * SetSetting and TryGetSetting report failure as false, while GetAllSettings and the other members
 * throw.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.OracleAdapter.Properties;

using Oracle.DataAccess.Client;




namespace Jalvirio.Fdm.Database.OracleAdapter
{
    #region OracleStructuralDatabaseLayer

    internal partial class OracleStructuralDatabaseLayer : IStructuralDatabaseLayer
    {
        #region private fields

        /// <summary>
        /// Source of connections; each call to Create returns a disposable wrapper whose Open
        /// yields the OracleConnection used for commands, and the using blocks dispose it when the
        /// operation ends.
        /// </summary>
        private readonly Jalvirio.Fdm.Common.BusinessEntities.Database.DatabaseConnectionFactory<OracleConnection> _factory;
        /// <summary>
        /// Only its ConnectionString is read, by SetSetting and TryGetSetting, which return false
        /// when it is null or empty.
        /// </summary>
        private readonly IDatabaseConnectionSetting _databaseConnectionSetting;

        #endregion private fields

        #region IStructuralDatabaseLayer

        /// <summary>
        /// This method "inserts used passwords" that means it updates the
        /// current and used password of the specified user in the database.
        /// This should only be called for users with user passwords and should be
        /// done only once.
        /// </summary>
        /// <param name="user">the user</param>
        /// <param name="password">the new user password</param>
        /// <exception cref="ArgumentNullException">if parameter. user is <c>null</c></exception>
        /// <exception cref="DatabaseException">if something went wrong</exception>
        public void InsertUsedPassword(IUser user, string password)
        {
            // Checked before any connection is created, so a null user never opens a connection.
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            // The wrapper is disposed by the using block on every path, including the exception
            // paths below.
            using (var connection = _factory.Create(true))
            {
                // This outer try catches Oracle failures raised while opening the connection or
                // starting the transaction, which happen before the inner try exists.
                try
                {
                    // A failure here lands in the outer catch; no transaction exists yet, so
                    // nothing is rolled back.
                    OracleConnection connection1 = connection.Open();
                    // The two procedure calls below share this transaction, so the current
                    // password update and the used-password insert commit or roll back together.
                    using (OracleTransaction transaction = connection1.BeginTransaction(IsolationLevel.ReadCommitted))
                    using (OracleCommand command = connection1.CreateCommand())
                    {
                        // The command must be enlisted in the transaction explicitly, otherwise
                        // its statements would run outside it.
                        command.Transaction = transaction;

                        // This inner try owns the rollback; the DatabaseException it throws is not
                        // an OracleException, so the outer catch does not wrap it a second time.
                        try
                        {
                            // Captured once so the current password row and the used password row
                            // get the same timestamp value.
                            var dateTimeNow = DateTime.Now;

                            // first update password in current user password
                            command.CommandText = "updateUserPassword";
                            command.CommandType = CommandType.StoredProcedure;

                            // ODP.NET binds parameters by position unless BindByName is set, so
                            // the order of the Add calls below must follow the procedure's
                            // parameter order, not the names.
                            command.Parameters.Clear();
                            command.Parameters.Add(new OracleParameter("userPassword", OracleDbType.NVarchar2));
                            command.Parameters[0].Value = password;

                            command.Parameters.Add(new OracleParameter("databaseId", OracleDbType.Int64));
                            command.Parameters[1].Value = user.DatabaseId;

                            command.Parameters.Add(new OracleParameter("passwordTimestamp", OracleDbType.TimeStamp));
                            command.Parameters[2].Value = dateTimeNow;
                            
                            // Execute 
                            command.ExecuteScalar();

                            // second insert password in used passwords 
                            command.CommandText = "insertUserPassword";
                            command.CommandType = CommandType.StoredProcedure;

                            // The same command object is reused, so the three parameters of the
                            // first call must be removed before the second call's four are added.
                            command.Parameters.Clear();
                            command.Parameters.Add(new OracleParameter("userId", OracleDbType.Int64));
                            command.Parameters[0].Value = user.DatabaseId;

                            command.Parameters.Add(new OracleParameter("passwordTimestamp", OracleDbType.TimeStamp));
                            command.Parameters[1].Value = dateTimeNow;

                            command.Parameters.Add(new OracleParameter("userPassword", OracleDbType.NVarchar2));
                            command.Parameters[2].Value = password;

                            command.Parameters.Add(new OracleParameter("resultValue", OracleDbType.Decimal));
                            command.Parameters[3].Direction = ParameterDirection.Output;
                            // Execute 
                            command.ExecuteScalar();
                            
                            // Commit is reached only after both procedures ran without an
                            // OracleException.
                            transaction.Commit();
                        }
                        catch (OracleException databaseException)
                        {
                            // Undoes the password update if the insert failed, so the user never
                            // has a current password without its used-password entry.
                            transaction.Rollback();
                            throw new DatabaseException(ORResources.Txt_DatabaseError, databaseException);
                        }
                    }
                }
                catch (OracleException databaseException)
                {
                    // Only open and transaction-start failures reach here; they are wrapped in the
                    // same DatabaseException as the inner failures.
                    throw new DatabaseException(ORResources.Txt_DatabaseError, databaseException);
                }
            }
        }

        /// <summary>
        /// This method update the user administration settings in the database.
        /// </summary>
        /// <param name="settings">New value of settings</param>
        /// <exception cref="ArgumentNullException">Throwing exception if parameter ist <c>null</c></exception>
        /// <exception cref="DatabaseException">if something went wrong</exception>
        public void UpdateUserAdminSettings(IUserAdminSettings settings)
        {
            // Validated before a connection is created.
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            // A single procedure call, so no explicit transaction is started here.
            using (var connection = _factory.Create(true))
            {
                try
                {
                    OracleConnection connection1 = connection.Open();
                    using (OracleCommand command = connection1.CreateCommand())
                    {
                        command.CommandText = "updateUserAdminSettings";
                        // Parameters bind by position, so the twelve Add calls below must keep the
                        // order the procedure declares.
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.Clear();
                        
                        command.Parameters.Add(new OracleParameter("maxRetriesParam", OracleDbType.Byte));
                        // The enum is cast to its underlying numeric value so it fits the byte
                        // parameter.
                        command.Parameters[0].Value = (byte)settings.MaxRetries;

                        command.Parameters.Add(new OracleParameter("passwordExpirationParam", OracleDbType.Byte));
                        command.Parameters[1].Value = (byte)settings.Expiration;

                        command.Parameters.Add(new OracleParameter("minimumLengthParam", OracleDbType.Byte));
                        command.Parameters[2].Value = settings.MinimumLength;

                        command.Parameters.Add(new OracleParameter("requiresNumbersParam", OracleDbType.Byte));
                        // Convert.ToByte on a bool yields 1 for true and 0 for false; the same
                        // encoding is used for the other flags below.
                        command.Parameters[3].Value = Convert.ToByte(settings.RequiresNumbers);

                        command.Parameters.Add(new OracleParameter("requiresUpperLowerCaseParam", OracleDbType.Byte));
                        command.Parameters[4].Value = Convert.ToByte(settings.RequiresUpperLowerCase);

                        command.Parameters.Add(new OracleParameter("requiresSpecialCharactersParam", OracleDbType.Byte));
                        command.Parameters[5].Value = Convert.ToByte(settings.RequiresSpecialCharacters);

                        command.Parameters.Add(new OracleParameter("maxDifferentPasswordsParam", OracleDbType.Byte));
                        command.Parameters[6].Value = settings.MaxDifferentPasswords;

                        command.Parameters.Add(new OracleParameter("passwordEnabledParam", OracleDbType.Byte));
                        command.Parameters[7].Value = Convert.ToByte(settings.Enabled);

                        command.Parameters.Add(new OracleParameter("fdaEnabledParam", OracleDbType.Byte));
                        command.Parameters[8].Value = Convert.ToByte(settings.Fda21Enabled);

                        command.Parameters.Add(new OracleParameter("authModeParam", OracleDbType.Byte));
                        // Convert.ToByte turns the enum into its numeric value; the getter maps it
                        // back with Enum.ToObject.
                        command.Parameters[9].Value = Convert.ToByte(settings.AuthenticationMode);

                        command.Parameters.Add(new OracleParameter("checksum", OracleDbType.Int32));
                        // The checksum covers the settings object as passed in; the
                        // UserAdminSettings getter recomputes it from the stored columns to mark
                        // the row valid or invalid.
                        command.Parameters[10].Value = Checksum.CalculateChecksum(settings);

                        command.Parameters.Add(new OracleParameter("databaseParam", OracleDbType.Int32));
                        // Identifies which settings row the procedure updates.
                        command.Parameters[11].Value = settings.DatabaseId;
                        
                        // Execute 
                        command.ExecuteNonQuery();
                    }
                }
                catch (OracleException databaseException)
                {
                    // Open failures and procedure failures both surface as DatabaseException.
                    throw new DatabaseException(ORResources.Txt_DatabaseError, databaseException);
                }
            }
        }

        /// <summary>
        /// Read the user administration settings from the base layer.
        /// </summary>
        /// <exception cref="DatabaseException">if something went wrong</exception>
        public IUserAdminSettings UserAdminSettings
        {
            // Reads the single admin settings row, rebuilds the object from it, and sets
            // DataIntegrity from a checksum comparison; zero rows or more than one row end in
            // DatabaseException.
            get
            {
                // Uses Create(false), unlike the write methods above, which use Create(true).
                using (var connection = _factory.Create(false))
                {
                    try
                    {
                        OracleConnection connection1 = connection.Open();
                        using (OracleTransaction transaction = connection1.BeginTransaction(IsolationLevel.ReadCommitted))
                        using (OracleCommand command = connection1.CreateCommand())
                        {
                            // The command must be enlisted in the transaction opened above.
                            command.Transaction = transaction;

                            try
                            {
                                command.CommandText = "selectUserAdminSettings";
                                command.CommandType = CommandType.StoredProcedure;
                                command.Parameters.Clear();
                                // The procedure returns its rows through this ref cursor output,
                                // which the data adapter reads into the DataSet.
                                command.Parameters.Add(new OracleParameter("outCursor", OracleDbType.RefCursor));
                                command.Parameters[0].Direction = ParameterDirection.Output;

                                using (var dataSet = new DataSet())
                                {
                                    // Invariant culture keeps the DataSet's comparisons and
                                    // conversions independent of the machine's locale.
                                    dataSet.Locale = CultureInfo.InvariantCulture;
                                    using (var dataAdapter = new OracleDataAdapter(command))
                                    {
                                        dataAdapter.Fill(dataSet);
                                    }
                                    // Committed as soon as the data is in memory; the mapping
                                    // below no longer needs the database.
                                    transaction.Commit();
                                    // Exactly one row is required; zero or several rows fall
                                    // through to the DatabaseException after this block.
                                    if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count == 1)
                                    {
                                        DataRow row = dataSet.Tables[0].Rows[0];
                                        // Enum.ToObject does not reject numbers outside the
                                        // defined members, so an unexpected byte becomes an
                                        // undefined enum value rather than an error.
                                        var settings = new UserAdminSettings
                                            {
                                                Enabled = Convert.ToBoolean(row["enabled"], CultureInfo.InvariantCulture),                                                
                                                Fda21Enabled = Convert.ToBoolean(row["fdaEnabled"], CultureInfo.InvariantCulture),
                                                MaxRetries = (MaxRetriesType)Enum.ToObject(typeof(MaxRetriesType), Convert.ToByte(row["maxRetries"], CultureInfo.InvariantCulture)),
                                                Expiration = (PasswordExpirationType)Enum.ToObject(typeof(PasswordExpirationType), Convert.ToByte(row["expiration"], CultureInfo.InvariantCulture)),
                                                MaxDifferentPasswords = Convert.ToByte(row["maxDifferentPasswords"], CultureInfo.InvariantCulture),
                                                MinimumLength = Convert.ToByte(row["minimumLength"], CultureInfo.InvariantCulture),
                                                RequiresNumbers = Convert.ToBoolean(row["requiresNumbers"], CultureInfo.InvariantCulture),
                                                RequiresSpecialCharacters = Convert.ToBoolean(row["requiresSpecialCharacters"], CultureInfo.InvariantCulture),
                                                RequiresUpperLowerCase = Convert.ToBoolean(row["requiresUpperLowerCase"], CultureInfo.InvariantCulture)
                                            };

                                        // The authMode column is optional; when the result lacks
                                        // it, AuthenticationMode keeps whatever value the
                                        // UserAdminSettings object starts with, and that value
                                        // goes into the checksum below.
                                        if (row.Table.Columns.Contains("authMode"))
                                        {
                                            settings.AuthenticationMode =  (UserAuthenticationMode)Enum.ToObject(typeof(UserAuthenticationMode), Convert.ToByte(row["authMode"], CultureInfo.InvariantCulture));
                                        }

                                        // The stored checksum as written by
                                        // UpdateUserAdminSettings.
                                        var crc = Convert.ToInt32(row["crc"], CultureInfo.InvariantCulture);
                                        // Recomputed from the object just built, so any column
                                        // changed outside UpdateUserAdminSettings gives a
                                        // different value.
                                        var calcChk = Checksum.CalculateChecksum(settings);
                                        // For example, a stored crc of 0 is accepted whatever the
                                        // data is, while a nonzero crc that differs from calcChk
                                        // makes the row invalid.
                                        var isValid = crc == calcChk || crc == 0; // 0 for backwards compatibility => no crc
                                        // An invalid row is still returned; callers must check
                                        // DataIntegrity rather than expect an exception.
                                        settings.DataIntegrity = isValid ? Jalvirio.Fdm.Common.Interfaces.Enums.DataIntegrityType.OriginalData : Jalvirio.Fdm.Common.Interfaces.Enums.DataIntegrityType.Invalid;
                                            
                                        return settings;
                                    }
                                }
                                // Thrown without an inner exception; it is not an OracleException,
                                // so neither catch below handles it and no rollback runs, the
                                // transaction being committed already.
                                throw new DatabaseException(ORResources.Txt_DatabaseError);
                            }
                            catch (OracleException databaseException)
                            {
                                // Only reached for Oracle failures during the fill or the commit.
                                transaction.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, databaseException);
                            }
                        }
                    }
                    catch (OracleException databaseException)
                    {
                        // Covers failures while opening the connection or starting the
                        // transaction.
                        throw new DatabaseException(ORResources.Txt_DatabaseError, databaseException);
                    }
                }
            }
        }

        /// <summary>
        /// This method assigns the specified user to a specified topology
        /// </summary>
        /// <param name="user">user</param>
        /// <param name="plantNodeDatabaseId">plant node database id</param>
        /// <exception cref="ArgumentNullException">Throwing exception if parameter ist <c>null</c></exception>
        /// <exception cref="DatabaseException">if something went wrong</exception>
        public void AssignUserToTopology(IUser user, int plantNodeDatabaseId)
        {
            // Validated before any connection is created.
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            // Single procedure call, so no explicit transaction is used.
            using (var connection = _factory.Create(true))
            {
                try
                {
                    OracleConnection connection1 = connection.Open();
                    using (OracleCommand command = connection1.CreateCommand())
                    {
                        command.CommandText = "insertUserInTopology";
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.Clear();
                        // The int plant node id widens to the Int64 parameter without loss.
                        command.Parameters.Add(new OracleParameter("plantNodeId", OracleDbType.Int64));
                        command.Parameters[0].Value = plantNodeDatabaseId;
                        command.Parameters.Add(new OracleParameter("userId", OracleDbType.Int64));
                        command.Parameters[1].Value = user.DatabaseId;
                        // The procedure declares an output parameter, so it has to be registered
                        // in position three even though only the execution matters here.
                        command.Parameters.Add(new OracleParameter("resultValue", OracleDbType.Decimal));
                        command.Parameters[2].Direction = ParameterDirection.Output;
                        // Execute 
                        command.ExecuteScalar();
                    }
                }
                catch (OracleException e)
                {
                    // Every Oracle failure, from open or execute, becomes a DatabaseException.
                    throw new DatabaseException(ORResources.Txt_DatabaseError, e);
                }
            }
        }

        /// <summary>
        /// Revokes a user from topology with the specified user.
        /// </summary>
        /// <param name="user">user</param>
        /// <exception cref="ArgumentNullException">Throwing exception if parameter: is null</exception>        
        public void RevokeUserFromTopology(IUser user)
        {
            // Validated before any connection is created.
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            using (var connection = _factory.Create(true))
            {
                try
                {
                    OracleConnection connection1 = connection.Open();
                    using (OracleCommand command = connection1.CreateCommand())
                    {
                        // Only the user id is passed, no plant node id, so which rows are removed
                        // is decided by the user alone.
                        command.CommandText = "deleteUserInTopologyByUserId";
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.Clear();
                        command.Parameters.Add(new OracleParameter("userId", OracleDbType.Int64));
                        command.Parameters[0].Value = user.DatabaseId;
                        // Execute 
                        command.ExecuteNonQuery();
                    }
                }
                catch (OracleException e)
                {
                    // Oracle failures are wrapped; the doc comment above lists only the null
                    // argument, but this DatabaseException can also escape.
                    throw new DatabaseException(ORResources.Txt_DatabaseError, e);
                }
            }
        }

        /// <summary>
        /// Read raw user in topology table from database.
        /// </summary>        
        /// <value>userintopology table</value>   
        /// <exception cref="DatabaseException">if something went wrong</exception>     
        public DataTable RawUserInTopologyTable
        {
            // Returns the first table of the procedure's result as is, with no mapping; a table
            // with zero rows is returned, not treated as an error.
            get
            {
                // Uses Create(true), while the UserAdminSettings getter uses Create(false) for its
                // read.
                using (var connection = _factory.Create(true))
                {
                    try
                    {
                        OracleConnection connection1 = connection.Open();
                        using (OracleTransaction transaction = connection1.BeginTransaction(IsolationLevel.ReadCommitted))
                        using (OracleCommand command = connection1.CreateCommand())
                        {
                            // The command must be enlisted in the transaction started above.
                            command.Transaction = transaction;

                            try
                            {
                                // The returned table belongs to this DataSet, so the DataSet is
                                // not wrapped in a using block here.
                                var dataSet = new DataSet();
                                
                                command.CommandText = "selectUserInTopology";
                                command.CommandType = CommandType.StoredProcedure;
                                command.Parameters.Clear();
                                // Rows come back through this ref cursor output, read by the data
                                // adapter.
                                command.Parameters.Add(new OracleParameter("outCursor", OracleDbType.RefCursor));
                                command.Parameters[0].Direction = ParameterDirection.Output;

                                dataSet.Locale = CultureInfo.InvariantCulture;
                                using (var dataAdapter = new OracleDataAdapter(command))
                                {
                                    dataAdapter.Fill(dataSet);
                                }
                                // Committed before the table is returned; the table is already in
                                // memory.
                                transaction.Commit();
                                    
                                // Only a result with no table at all throws; an empty table counts
                                // as success.
                                if (dataSet.Tables.Count > 0)
                                {
                                    return dataSet.Tables[0];
                                }
                                // Thrown without an inner exception and outside the
                                // OracleException catch, so no rollback runs for it.
                                throw new DatabaseException(ORResources.Txt_DatabaseError);
                            }
                            catch (OracleException databaseException)
                            {
                                // Reached only for Oracle failures during the fill or the commit.
                                transaction.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, databaseException);
                            }
                        }
                    }
                    catch (OracleException databaseException)
                    {
                        // Covers failures while opening the connection or starting the
                        // transaction.
                        throw new DatabaseException(ORResources.Txt_DatabaseError, databaseException);
                    }
                }
            }
        }

        /// <summary>
        /// Read raw user configuration in topology table from database.
        /// </summary>        
        /// <value>userconfigurationintopology table</value> 
        /// <exception cref="DatabaseException">if something went wrong</exception>       
        public DataTable RawUserConfigurationInTopologyTable
        {
            // Same read pattern as RawUserInTopologyTable; only the procedure name differs, so
            // changes to one usually apply to both.
            get
            {
                // Uses Create(true), as RawUserInTopologyTable does.
                using (var connection = _factory.Create(true))
                {
                    try
                    {
                        OracleConnection connection1 = connection.Open();
                        using (OracleTransaction transaction = connection1.BeginTransaction(IsolationLevel.ReadCommitted))
                        using (OracleCommand command = connection1.CreateCommand())
                        {
                            // Enlists the command in the transaction started above.
                            command.Transaction = transaction;

                            try
                            {
                                // Kept alive, not disposed, because the returned table belongs to
                                // it.
                                var dataSet = new DataSet();
                                
                                command.CommandText = "selectUserConfigInTopology";
                                command.CommandType = CommandType.StoredProcedure;
                                command.Parameters.Clear();
                                // The procedure returns its rows through this ref cursor.
                                command.Parameters.Add(new OracleParameter("outCursor", OracleDbType.RefCursor));
                                command.Parameters[0].Direction = ParameterDirection.Output;

                                dataSet.Locale = CultureInfo.InvariantCulture;
                                using (var dataAdapter = new OracleDataAdapter(command))
                                {
                                    dataAdapter.Fill(dataSet);
                                }
                                // Committed before returning the in-memory table.
                                transaction.Commit();
                                
                                // An empty table is returned normally; only a missing table
                                // throws.
                                if (dataSet.Tables.Count > 0)
                                {
                                    return dataSet.Tables[0];
                                }
                                throw new DatabaseException(ORResources.Txt_DatabaseError);
                            }
                            catch (OracleException databaseException)
                            {
                                // Reached only for Oracle failures during the fill or the commit.
                                transaction.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, databaseException);
                            }
                        }
                    }
                    catch (OracleException databaseException)
                    {
                        // Covers failures while opening the connection or starting the
                        // transaction.
                        throw new DatabaseException(ORResources.Txt_DatabaseError, databaseException);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the value with the specified key in the general settings
        /// table. If there is already a value with the specified key it will be
        /// overwritten.
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="value">value</param>
        /// <returns><c>true</c> if the value was stored successfully</returns>
        public bool SetSetting(string key, string value)
        {
            // Checked first, so with no connection string configured the method returns false
            // without touching the factory.
            var connectionString = _databaseConnectionSetting.ConnectionString;
            if (string.IsNullOrEmpty(connectionString))
            {
                return false;
            }
            try
            {
                // This using sits inside the try, so a failure to create or open the connection
                // also ends in false.
                using (var connection = _factory.Create(false))
                {
                    OracleConnection connection1 = connection.Open();
                    // Serializable isolation keeps the delete and the insert together as one
                    // overwrite; until Commit, neither change is visible to others.
                    using (OracleTransaction transaction = connection1.BeginTransaction(IsolationLevel.Serializable))
                    using (OracleCommand command = connection1.CreateCommand())
                    {
                        command.Transaction = transaction;
                        // SQL text from resources; CommandType stays at its default, Text, unlike
                        // the stored procedure calls above.
                        command.CommandText = ORResources.SqlDeleteSetting;
                        // Parameters bind by position, so the order of the Add calls must match
                        // the placeholders in the resource SQL.
                        command.Parameters.Add(":key", OracleDbType.NVarchar2);
                        command.Parameters[0].Value = key;
                        // Removes any existing row for the key first, so the insert below cannot
                        // collide with an old value.
                        command.ExecuteNonQuery();

                        command.CommandText = ORResources.SqlInsertSetting;
                        // The delete's key parameter must be removed before the insert's three
                        // parameters are added in their own order.
                        command.Parameters.Clear();
                        command.Parameters.Add(":key", OracleDbType.NVarchar2);
                        command.Parameters[0].Value = key;
                        command.Parameters.Add(":value", OracleDbType.NVarchar2);
                        command.Parameters[1].Value = value;
                        command.Parameters.Add(":crc", OracleDbType.Int32);
                        // Stored with the row; TryGetSetting and GetAllSettings recompute it and
                        // ignore rows where it does not match.
                        command.Parameters[2].Value = Checksum.CalculateChecksum(key, value);
                        command.ExecuteNonQuery();
                        // Reached only after both statements ran; on any exception the transaction
                        // is disposed without Commit.
                        transaction.Commit();
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                // Every exception, not only Oracle ones, is turned into false, so callers cannot
                // tell a connection failure from a SQL failure.
                return false;
            }
        }

        /// <summary>
        /// Returns the value of the specified key in the general settings table.
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="value">value</param>
        /// <returns><c>true</c> if the value was found</returns>
        public bool TryGetSetting (string key, out string value)
        {
            // Without a connection string the method reports not found and does not query.
            string connectionString = _databaseConnectionSetting.ConnectionString;
            if (string.IsNullOrEmpty(connectionString))
            {
                value = null;
                return false;
            }
            try
            {
                using (var connection = _factory.Create(false))
                {
                    OracleConnection connection1 = connection.Open();
                    using (OracleCommand command = connection1.CreateCommand())
                    {
                        // Parameterised SQL text from resources; the key is bound to its single
                        // placeholder.
                        command.CommandText = ORResources.SqlSelectSetting;
                        command.Parameters.Add(":key", OracleDbType.NVarchar2);
                        command.Parameters[0].Value = key;
                        using (var dataSet = new DataSet())
                        {
                            dataSet.Locale = CultureInfo.InvariantCulture;
                            using (var dataAdapter = new OracleDataAdapter(command))
                            {
                                dataAdapter.Fill(dataSet);
                            }
                            // If several rows are returned, only the first is used.
                            if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                            {
                                var row = dataSet.Tables[0].Rows[0];
                                // A null value is read as an empty string, so it is checked
                                // against a checksum over the empty string, not over null.
                                var val = row.IsNull("value") ? string.Empty : (string)row["value"];
                                var crc = Convert.ToInt32(row["crc"], CultureInfo.InvariantCulture);
                                // A checksum mismatch yields false with a null value, exactly as
                                // if the key were absent, so callers cannot tell a tampered row
                                // from a missing one.
                                if (Checksum.CalculateChecksum(key, val) == crc)
                                {
                                    value = val;
                                    return true;
                                }
                            }
                            // Reached when there is no table, no row, or a checksum mismatch.
                            value = null;
                            return false;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception is reported as not found instead of being thrown.
                value = null;
                return false;
            }
        }

        /// <summary>
        /// Returns a dictionary with all key/value pairs of the general settings
        /// table.
        /// </summary>
        /// <returns>dictionary</returns>
        public IDictionary<string, string> GetAllSettings ()
        {
            
            // Filled only with rows whose checksum matches; rows that fail the check are left out
            // without any signal.
            var result = new Dictionary<string, string>();
            try
            {
                // Unlike the two methods above, there is no connection string guard; a failure
                // here is thrown as DatabaseException.
                using (var connection = _factory.Create(false))
                {
                    OracleConnection connection1 = connection.Open();
                    using (OracleCommand command = connection1.CreateCommand())
                    {
                        // The SQL has no parameters, so none are added to the command.
                        command.CommandText = ORResources.SqlSelectAllSettings;
                        using (var dataSet = new DataSet())
                        {
                            dataSet.Locale = CultureInfo.InvariantCulture;
                            using (var dataAdapter = new OracleDataAdapter(command))
                            {
                                dataAdapter.Fill(dataSet);
                            }
                            if (dataSet.Tables.Count > 0)
                            {
                                foreach (DataRow row in dataSet.Tables[0].Rows)
                                {
                                    // A null key becomes the empty string, both for the dictionary
                                    // and for the checksum.
                                    var key = row.IsNull("key") ? string.Empty : (string)row["key"];
                                    var val = row.IsNull("value") ? string.Empty : (string)row["value"];
                                    var crc = Convert.ToInt32(row["crc"], CultureInfo.InvariantCulture);
                                    // Same check as TryGetSetting, so a key that one of them
                                    // rejects is also rejected by the other.
                                    if (Checksum.CalculateChecksum(key, val) == crc)
                                    {
                                        // Dictionary.Add throws on a repeated key, for example two
                                        // rows whose keys are both null and so both become empty;
                                        // that ArgumentException is caught below and rethrown as
                                        // DatabaseException.
                                        result.Add(key, val);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure, including duplicate keys and conversion errors, is wrapped,
                // unlike the bool-returning settings methods.
                throw new DatabaseException(ORResources.Txt_DatabaseError, e);
            }
            return result;
        }

        /// <summary>
        /// Gets the database info.
        /// </summary>        
        public DatabaseInformation GetDatabaseInformation()
        {
            // Built without any database access; both constructor arguments are null.
            return new DatabaseInformation((string)null, (int?)null);
        }

        #endregion
    }

    #endregion OracleStructuralDatabaseLayer
}
