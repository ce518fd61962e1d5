/*
 * Stores and reads user records in an Oracle database by calling stored procedures, as the user
 * part of the structural database layer. Each public method gets its own connection wrapper from
 * _factory, opens it, builds an OracleCommand whose parameters are added in a fixed order, and
 * turns any OracleException into a DatabaseException carrying ORResources.Txt_DatabaseError.
 * Creating a user runs two procedures inside one ReadCommitted transaction, so the user row and
 * its first password entry are committed or rolled back together. The read methods fill a DataSet
 * from a ref cursor output parameter and map each row onto a Common.BusinessEntities.User. The two
 * single-user lookups share one generic helper that differs only in the procedure, the parameter
 * and whether a missing row throws or yields null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.OracleAdapter.Properties;
using Oracle.DataAccess.Client;
using Oracle.DataAccess.Types;

namespace Jalvirio.Fdm.Database.OracleAdapter
{
    internal partial class OracleStructuralDatabaseLayer : IStructuralDatabaseLayer
    {
        /// <summary>
        /// Inserts the user, writes the id returned by the database back into newUser.DatabaseId,
        /// and then, only when a password is set, adds that password under the new id; the caller's
        /// object is therefore changed by this call.
        /// </summary>
        public void CreateUser(IUser newUser)
        {
            if (newUser == null)
            {
                throw new ArgumentNullException("newUser");
            }

            // The using block disposes the connection wrapper when the method leaves, whether it
            // returns normally or throws.
            using (DatabaseConnection<OracleConnection> databaseConnection = _factory.Create(true))
            {
                try
                {
                    OracleConnection connection = databaseConnection.Open();

                    // The transaction and the command belong to the same connection, and both
                    // procedure calls below must run in this one transaction for the rollback in
                    // the inner catch to undo them together.
                    using (OracleTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    using (OracleCommand command = connection.CreateCommand())
                    {
                        // Ties the command to the transaction started above before any procedure
                        // is executed.
                        command.Transaction = transaction;

                        try
                        {
                            command.CommandText = "insertUser";
                            command.CommandType = CommandType.StoredProcedure;

                            // ODP.NET binds parameters by position unless BindByName is set, so
                            // the order of the Add calls below must match the procedure's
                            // parameter order; the names are not what matches them.
                            command.Parameters.Clear();

                            command.Parameters.Add(new OracleParameter("userId", OracleDbType.Varchar2));
                            command.Parameters[0].Value = newUser.UserId;

                            command.Parameters.Add(new OracleParameter("realName", OracleDbType.Varchar2));
                            command.Parameters[1].Value = newUser.RealName;

                            command.Parameters.Add(new OracleParameter("userRole", OracleDbType.Byte));
                            command.Parameters[2].Value = (byte)newUser.AccessRole;

                            command.Parameters.Add(new OracleParameter("userPassword", OracleDbType.Varchar2));
                            // A null or empty password is sent as DBNull, so for example "" is
                            // stored as NULL rather than as an empty string.
                            command.Parameters[3].Value = (!String.IsNullOrEmpty(newUser.Password) ? newUser.Password : (object)DBNull.Value);

                            command.Parameters.Add(new OracleParameter("changePassword", OracleDbType.Byte));
                            // Convert.ToByte turns the boolean into 1 for true and 0 for false,
                            // the form used for every flag column here.
                            command.Parameters[4].Value = Convert.ToByte(newUser.ChangePasswordAfterFirstLogin);

                            command.Parameters.Add(new OracleParameter("failedLogins", OracleDbType.Byte));
                            // Convert.ToByte throws OverflowException for a value outside 0 to
                            // 255; that is not an OracleException, so neither catch below wraps
                            // it.
                            command.Parameters[5].Value = Convert.ToByte(newUser.FailedLogins);

                            command.Parameters.Add(new OracleParameter("loginTimestamp", OracleDbType.TimeStamp));
                            command.Parameters[6].Value = newUser.LoginTimeStamp;

                            command.Parameters.Add(new OracleParameter("passwordTimestamp", OracleDbType.TimeStamp));
                            command.Parameters[7].Value = newUser.PasswordTimestamp;

                            command.Parameters.Add(new OracleParameter("passwordEnabled", OracleDbType.Byte));
                            command.Parameters[8].Value = Convert.ToByte(newUser.Enabled);

                            // The output parameter receives the database id of the new row; it has
                            // no input value and only its Direction is set.
                            command.Parameters.Add(new OracleParameter("returnValue", OracleDbType.Decimal));
                            command.Parameters[9].Direction = ParameterDirection.Output;

                            command.ExecuteNonQuery();

                            // The output arrives as an OracleDecimal, whose Value is a .NET
                            // decimal; for example 42 becomes the long 42 through the
                            // invariant-culture conversion.
                            var returnValue = (OracleDecimal)command.Parameters[9].Value;
                            newUser.DatabaseId = Convert.ToInt64(returnValue.Value, CultureInfo.InvariantCulture);

                            // The password history row is written only when a password was given,
                            // matching the DBNull case above, so a user created without a password
                            // has no history entry.
                            if (!string.IsNullOrEmpty(newUser.Password))
                            {
                                command.CommandText = "insertUserPassword";
                                command.CommandType = CommandType.StoredProcedure;

                                // The same command object is reused, so the ten parameters of the
                                // first call must be cleared before the four for this procedure
                                // are added.
                                command.Parameters.Clear();

                                // This uses the numeric DatabaseId read from the first call, so
                                // this block must stay after the returnValue is read.
                                command.Parameters.Add(new OracleParameter("userId", OracleDbType.Int64));
                                command.Parameters[0].Value = newUser.DatabaseId;

                                command.Parameters.Add(new OracleParameter("passwordTimestamp", OracleDbType.TimeStamp));
                                command.Parameters[1].Value = newUser.PasswordTimestamp;

                                command.Parameters.Add(new OracleParameter("userPassword", OracleDbType.Varchar2));
                                command.Parameters[2].Value = newUser.Password;

                                command.Parameters.Add(new OracleParameter("returnValue", OracleDbType.Decimal));
                                command.Parameters[3].Direction = ParameterDirection.Output;

                                command.ExecuteNonQuery();
                            }

                            // Committing only after both calls means a failure in the password
                            // insert also undoes the user insert; newUser.DatabaseId keeps the
                            // value read earlier even after such a rollback.
                            transaction.Commit();
                        }
                        catch (OracleException oEx)
                        {
                            // Rolls back before wrapping; the DatabaseException thrown here is not
                            // an OracleException, so the outer catch does not wrap it a second
                            // time.
                            transaction.Rollback();
                            throw new DatabaseException(ORResources.Txt_DatabaseError, oEx);
                        }
                    }
                }
                catch (OracleException oEx)
                {
                    // Handles errors raised outside the inner try, such as opening the connection,
                    // starting the transaction or creating the command.
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oEx);
                }
            }
        }

        /// <summary>
        /// Sends every field of the user, plus its DatabaseId as the last positional value, to a
        /// single procedure call with no explicit transaction; unlike CreateUser it writes no
        /// password history entry.
        /// </summary>
        public void UpdateUser(IUser user)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            using (DatabaseConnection<OracleConnection> databaseConnection = _factory.Create(true))
            {
                try
                {
                    OracleConnection connection = databaseConnection.Open();

                    using (OracleCommand command = connection.CreateCommand())
                    {
                        command.CommandText = "updateUser";
                        command.CommandType = CommandType.StoredProcedure;

                        command.Parameters.Clear();

                        command.Parameters.Add(new OracleParameter("userIdParam", OracleDbType.Varchar2));
                        command.Parameters[0].Value = user.UserId;

                        command.Parameters.Add(new OracleParameter("realNameParam", OracleDbType.Varchar2));
                        command.Parameters[1].Value = user.RealName;

                        command.Parameters.Add(new OracleParameter("userRoleParam", OracleDbType.Byte));
                        command.Parameters[2].Value = (byte)user.AccessRole;

                        command.Parameters.Add(new OracleParameter("userPasswordParam", OracleDbType.Varchar2));
                        // As in CreateUser, a null or empty password is sent as DBNull.
                        command.Parameters[3].Value = (!String.IsNullOrEmpty(user.Password) ? user.Password : (object)DBNull.Value);

                        command.Parameters.Add(new OracleParameter("changePasswordParam", OracleDbType.Byte));
                        command.Parameters[4].Value = Convert.ToByte(user.ChangePasswordAfterFirstLogin);

                        command.Parameters.Add(new OracleParameter("failedLoginsParam", OracleDbType.Byte));
                        command.Parameters[5].Value = Convert.ToByte(user.FailedLogins);

                        command.Parameters.Add(new OracleParameter("loginTimestampParam", OracleDbType.TimeStamp));
                        command.Parameters[6].Value = user.LoginTimeStamp;

                        command.Parameters.Add(new OracleParameter("passwordTimestampParam", OracleDbType.TimeStamp));
                        command.Parameters[7].Value = user.PasswordTimestamp;

                        command.Parameters.Add(new OracleParameter("passwordEnabledParam", OracleDbType.Byte));
                        command.Parameters[8].Value = Convert.ToByte(user.Enabled);

                        command.Parameters.Add(new OracleParameter("databaseIdParam", OracleDbType.Int64));
                        // DatabaseId is bound tenth, after all the column values, so its position
                        // must match the procedure's last parameter.
                        command.Parameters[9].Value = user.DatabaseId;

                        command.ExecuteNonQuery();
                    }
                }
                catch (OracleException oEx)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oEx);
                }
            }
        }

        /// <summary>
        /// Only the user's DatabaseId is sent to the delete procedure; every other field of the
        /// object is ignored.
        /// </summary>
        public void RemoveUser(IUser user)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            using (DatabaseConnection<OracleConnection> databaseConnection = _factory.Create(true))
            {
                try
                {
                    OracleConnection connection = databaseConnection.Open();

                    using (OracleCommand command = connection.CreateCommand())
                    {
                        command.CommandText = "deleteUser";
                        command.CommandType = CommandType.StoredProcedure;

                        command.Parameters.Clear();

                        command.Parameters.Add(new OracleParameter("databaseId", OracleDbType.Int64));
                        command.Parameters[0].Value = user.DatabaseId;

                        command.ExecuteNonQuery();
                    }
                }
                catch (OracleException oEx)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oEx);
                }
            }
        }

        /// <summary>
        /// Reads every user through a ref cursor and returns them as a list; a cursor with no rows
        /// gives an empty list, while a DataSet with no table at all raises DatabaseException.
        /// </summary>
        public IList<IUser> GetAllUsers()
        {
            using (DatabaseConnection<OracleConnection> databaseConnection = _factory.Create(true))
            {
                try
                {
                    OracleConnection connection = databaseConnection.Open();

                    using (OracleTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    using (OracleCommand command = connection.CreateCommand())
                    {
                        command.Transaction = transaction;

                        try
                        {
                            var collection = new List<IUser>();

                            command.CommandText = "selectAllUsers";
                            command.CommandType = CommandType.StoredProcedure;
                            command.Parameters.Clear();

                            // The ref cursor is declared as an output parameter, and the data
                            // adapter reads its rows when it fills the DataSet.
                            command.Parameters.Add(new OracleParameter("outCursor", OracleDbType.RefCursor));
                            command.Parameters[0].Direction = ParameterDirection.Output;

                           // An invariant locale keeps the DataSet's culture-sensitive handling,
                           // such as sorting and string comparison, independent of the machine's
                           // settings.
                           using(var dataSet = new DataSet { Locale = CultureInfo.InvariantCulture })
                           {
                               using (var adapter = new OracleDataAdapter(command))
                               {
                                   // Fill executes the command and copies all cursor rows into the
                                   // DataSet, so the transaction can be committed right after.
                                   adapter.Fill(dataSet);
                               }
                               transaction.Commit();

                               // This check fails only if no table at all was produced; a table
                               // with zero rows still passes and yields an empty list.
                               if (dataSet.Tables.Count > 0)
                               {
                                   foreach (DataRow dataRow in dataSet.Tables[0].Rows)
                                   {
                                       // Enum.ToObject accepts any byte, including values not
                                       // defined in UserRoleType, without throwing; a NULL
                                       // password becomes null, while a NULL in a timestamp column
                                       // makes the DateTime cast throw InvalidCastException, which
                                       // passes out unwrapped.
                                       IUser user = new Common.BusinessEntities.User
                                           {
                                               DatabaseId = Convert.ToInt64(dataRow["id"], CultureInfo.InvariantCulture),
                                               UserId = (String)dataRow["userId"],
                                               RealName = (String)dataRow["name"],
                                               AccessRole = (UserRoleType)Enum.ToObject(typeof(UserRoleType), Convert.ToByte(dataRow["role"], CultureInfo.InvariantCulture)),
                                               Password = (dataRow.IsNull("password") ? null : (String)dataRow["password"]),
                                               ChangePasswordAfterFirstLogin = DatabaseHelper.ByteToBool(Convert.ToByte(dataRow["changePassword"], CultureInfo.InvariantCulture)),
                                               FailedLogins = Convert.ToByte(dataRow["failedLogins"], CultureInfo.InvariantCulture),
                                               LoginTimeStamp = (DateTime)dataRow["loginTimestamp"],
                                               PasswordTimestamp = (DateTime)dataRow["passwordTimestamp"],
                                               Enabled = DatabaseHelper.ByteToBool(Convert.ToByte(dataRow["enabled"], CultureInfo.InvariantCulture))
                                           };

                                       collection.Add(user);
                                   }

                                   return collection;
                               }
                               // This exception has no inner exception and is thrown after the
                               // commit, and since it is not an OracleException the catch blocks
                               // let it pass unchanged.
                               throw new DatabaseException(ORResources.Txt_DatabaseError);
                           }
                            
                        }
                        catch (OracleException oEx)
                        {
                            // Runs only for Oracle errors from Fill or Commit; mapping errors in
                            // the loop are not OracleExceptions and skip the rollback.
                            transaction.Rollback();
                            throw new DatabaseException(ORResources.Txt_DatabaseError, oEx);
                        }
                    }
                }
                catch (OracleException oEx)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oEx);
                }
            }
        }

        /// <summary>
        /// Runs the named procedure with one identifier and returns the single matching user, or
        /// handles a missing user as throwIfNotFound says; the two public lookups below are its
        /// only callers in this file.
        /// </summary>
        private IUser GetUserByIdentifier<T>(string commandName, string paramName, T identifier, bool throwIfNotFound)
        {
            using (DatabaseConnection<OracleConnection> databaseConnection = _factory.Create(true))
            {
                try
                {
                    OracleConnection connection = databaseConnection.Open();

                    using (OracleTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    using (OracleCommand command = connection.CreateCommand())
                    {
                        command.Transaction = transaction;

                        try
                        {
                            command.CommandText = commandName;
                            command.CommandType = CommandType.StoredProcedure;
                            command.Parameters.Clear();

                            // The Oracle type follows T: a long identifier is bound as Int64, any
                            // other type as Varchar2; for example GetUserByDatabaseId passes 7L
                            // and gets Int64, while GetUserByUserId passes a string and gets
                            // Varchar2.
                            command.Parameters.Add(new OracleParameter(paramName, typeof(T) == typeof(long) ? OracleDbType.Int64 : OracleDbType.Varchar2));
                            command.Parameters[0].Value = identifier;

                            command.Parameters.Add(new OracleParameter("outCursor", OracleDbType.RefCursor));
                            // The ref cursor output comes second, after the identifier, because
                            // parameters are bound by position.
                            command.Parameters[1].Direction = ParameterDirection.Output;

                            using(var dataSet = new DataSet { Locale = CultureInfo.InvariantCulture })
                            {
                                using (var adapter = new OracleDataAdapter(command))
                                {
                                    adapter.Fill(dataSet);
                                }
                                transaction.Commit();

                                // Exactly one row is required; zero rows, or two or more rows for
                                // the same identifier, fall through to the not-found handling
                                // below.
                                if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count == 1)
                                {
                                    DataRow dataRow = dataSet.Tables[0].Rows[0];

                                    // The column mapping is the same as in GetAllUsers, with the
                                    // same handling of NULL passwords and timestamps.
                                    IUser user = new Common.BusinessEntities.User
                                    {
                                        DatabaseId = Convert.ToInt64(dataRow["id"], CultureInfo.InvariantCulture),
                                        UserId = (String)dataRow["userId"],
                                        RealName = (String)dataRow["name"],
                                        AccessRole = (UserRoleType)Enum.ToObject(typeof(UserRoleType), Convert.ToByte(dataRow["role"], CultureInfo.InvariantCulture)),
                                        Password = (dataRow.IsNull("password") ? null : (String)dataRow["password"]),
                                        ChangePasswordAfterFirstLogin = DatabaseHelper.ByteToBool(Convert.ToByte(dataRow["changePassword"], CultureInfo.InvariantCulture)),
                                        FailedLogins = Convert.ToByte(dataRow["failedLogins"], CultureInfo.InvariantCulture),
                                        LoginTimeStamp = (DateTime)dataRow["loginTimestamp"],
                                        PasswordTimestamp = (DateTime)dataRow["passwordTimestamp"],
                                        Enabled = DatabaseHelper.ByteToBool(Convert.ToByte(dataRow["enabled"], CultureInfo.InvariantCulture))
                                    };

                                    return user;
                                }
                            }
                            // Reached after the commit when no single row was found: with
                            // throwIfNotFound set this raises a DatabaseException without an inner
                            // exception, and otherwise it returns null.
                            if (throwIfNotFound)
                            {
                                throw new DatabaseException(ORResources.Txt_DatabaseError);
                            }
                            return null;
                        }
                        catch (OracleException oEx)
                        {
                            transaction.Rollback();
                            throw new DatabaseException(ORResources.Txt_DatabaseError, oEx);
                        }
                    }
                }
                catch (OracleException oEx)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oEx);
                }
            }
        }

        /// <summary>
        /// A userId that matches no row returns null rather than throwing, so callers must check
        /// the result.
        /// </summary>
        public IUser GetUserByUserId(string userId)
        {
            return GetUserByIdentifier("selectUserByUserId", "userIdParam", userId, false);
        }

        /// <summary>
        /// A databaseId that matches no row, or that matches more than one, raises
        /// DatabaseException instead of returning null.
        /// </summary>
        public IUser GetUserByDatabaseId(long databaseId)
        {
            return GetUserByIdentifier("selectUserByDatabaseId", "databaseId", databaseId, true);
        }

        /// <summary>
        /// Returns the stored password strings for the user, found by the user's DatabaseId, in the
        /// order the cursor delivers them.
        /// </summary>
        public IList<string> GetUsedPasswords(IUser user)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            using (DatabaseConnection<OracleConnection> databaseConnection = _factory.Create(true))
            {
                try
                {
                    OracleConnection connection = databaseConnection.Open();

                    using (OracleTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    using (OracleCommand command = connection.CreateCommand())
                    {
                        command.Transaction = transaction;

                        try
                        {
                            var collection = new List<string>();

                            command.CommandText = "selectOldPasswords";
                            command.CommandType = CommandType.StoredProcedure;
                            command.Parameters.Clear();

                            command.Parameters.Add(new OracleParameter("userRef", OracleDbType.Int64));
                            // Only DatabaseId is sent, so the user must already have the id that
                            // CreateUser or a lookup filled in.
                            command.Parameters[0].Value = user.DatabaseId;

                            command.Parameters.Add(new OracleParameter("outCursor", OracleDbType.RefCursor));
                            command.Parameters[1].Direction = ParameterDirection.Output;

                            using(var dataSet = new DataSet { Locale = CultureInfo.InvariantCulture })
                            {
                                using (var adapter = new OracleDataAdapter(command))
                                {
                                    adapter.Fill(dataSet);
                                }
                                transaction.Commit();

                                // As in GetAllUsers, a table with zero rows returns an empty list,
                                // and only a DataSet without any table throws.
                                if (dataSet.Tables.Count > 0)
                                {
                                    foreach (DataRow row in dataSet.Tables[0].Rows)
                                    {
                                        // The direct string cast throws InvalidCastException for a
                                        // NULL password column; that exception is neither wrapped
                                        // nor followed by a rollback.
                                        collection.Add((string)row["password"]);
                                    }

                                    return collection;
                                }
                                throw new DatabaseException(ORResources.Txt_DatabaseError);
                            }
                        }
                        catch (OracleException oEx)
                        {
                            // The commit has already run by the time the rows are mapped, so this
                            // rollback covers only Oracle errors raised by Fill or Commit.
                            transaction.Rollback();
                            throw new DatabaseException(ORResources.Txt_DatabaseError, oEx);
                        }
                    }
                }
                catch (OracleException oEx)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oEx);
                }
            }
        }
    }
}
