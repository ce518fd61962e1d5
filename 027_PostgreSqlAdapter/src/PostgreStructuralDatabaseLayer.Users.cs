/*
 * Reads and writes user accounts, password history, the user administration settings row and
 * user-to-topology links by calling PostgreSQL stored procedures through Npgsql. Each member opens
 * its own connection from _factory, runs one or two procedures and disposes everything before
 * returning, so calls share no state beyond that factory. Readers fill a DataSet inside a
 * ReadCommitted transaction, commit, and then map the first result table into User or
 * UserAdminSettings objects. The password change runs its two procedures in one Serializable
 * transaction, while the settings update and the topology calls use no explicit transaction.
 * NpgsqlException is wrapped in DatabaseException with the same resource message, after a rollback
 * when a transaction is open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using NpgsqlTypes;
using Npgsql;
using P = Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;

namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
{
    internal partial class PostgreStructuralDatabaseLayer : IStructuralDatabaseLayer
    {
        #region IStructuralDatabaseLayer Members

        /// <summary>
        /// Returns one User per row of the first result table of selectAllUsers, in the order the
        /// procedure yields them. A result with a table but no rows gives an empty list, and a
        /// result with no table at all raises DatabaseException. Only NpgsqlException is wrapped. A
        /// cast or conversion failure while mapping a row, such as a NULL id or a role above 255,
        /// escapes as InvalidCastException or OverflowException.
        /// </summary>
        public IList<IUser> GetAllUsers()
        {
            // The using block disposes the connection wrapper on every path, including the
            // DatabaseException throws below.
            using (DatabaseConnection<NpgsqlConnection> connection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection conn = connection.Open();
                    // ReadCommitted is enough here because the method only reads; the transaction
                    // exists so that the inner catch has something to roll back.
                    using (NpgsqlTransaction transaction = conn.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (NpgsqlCommand qry = conn.CreateCommand())
                        {
                            qry.Transaction = transaction;
                            // This inner try covers only work done after the transaction exists,
                            // so it can roll back before wrapping. Failures in Open or
                            // BeginTransaction reach the outer catch instead.
                            try
                            {
                                IList<IUser> vList = new List<IUser>();
                                using (DataSet dataSet = new DataSet())
                                {
                                    // The invariant culture keeps DataSet sorting and comparison
                                    // from depending on the culture of the machine running the
                                    // code.
                                    dataSet.Locale = CultureInfo.InvariantCulture;
                                    qry.CommandText = "selectAllUsers";
                                    qry.CommandType = CommandType.StoredProcedure;
                                    using (NpgsqlDataAdapter da = new NpgsqlDataAdapter(qry))
                                    {
                                        // Fill runs the procedure and copies the whole result into
                                        // memory, so the rows stay readable after the commit
                                        // below.
                                        da.Fill(dataSet);
                                    }
                                    // The commit comes before mapping, so the transaction is
                                    // already closed when any row fails to convert. No rollback is
                                    // attempted for mapping errors.
                                    transaction.Commit();
                                    if (dataSet.Tables.Count > 0)
                                    {
                                        foreach (DataRow row in dataSet.Tables[0].Rows)
                                        {
                                            // The direct casts need exact column types: id must
                                            // arrive as a long, the text columns as string and the
                                            // timestamps as DateTime. Only password is checked for
                                            // DBNull. Enum.ToObject accepts any byte, so a role
                                            // value of 9 becomes UserRoleType 9 even if no member
                                            // has that value.
                                            User user = new User
                                            {
                                                DatabaseId = (long)row["id"],
                                                UserId = (string)row["userId"],
                                                RealName = (string)row["name"],
                                                AccessRole = (UserRoleType)Enum.ToObject(typeof(UserRoleType),
                                                                                         Convert.ToByte(row["role"],
                                                                                                        CultureInfo.InvariantCulture)),
                                                Password = row.IsNull("password") ? null : (string)row["password"],
                                                ChangePasswordAfterFirstLogin =
                                                    DatabaseHelper.ByteToBool(Convert.ToByte(row["changePassword"], CultureInfo.InvariantCulture)),
                                                FailedLogins = Convert.ToByte(row["failedLogins"], CultureInfo.InvariantCulture),
                                                LoginTimeStamp = (DateTime)row["loginTimestamp"],
                                                PasswordTimestamp = (DateTime)row["passwordTimestamp"],
                                                Enabled = DatabaseHelper.ByteToBool(Convert.ToByte(row["enabled"], CultureInfo.InvariantCulture))
                                            };
                                            vList.Add(user);
                                        }
                                        // The list goes back only after every row has converted.
                                        // One bad row discards the users already built.
                                        return vList;
                                    }
                                    // Reached only when the procedure returned no result table at
                                    // all.
                                    throw new DatabaseException(P.PGResources.Txt_DatabaseError);
                                }
                            }
                            catch (NpgsqlException ne)
                            {
                                // The rollback runs only when Fill, the command setup or the
                                // commit raised NpgsqlException. The original exception then
                                // travels on as the inner exception.
                                transaction.Rollback();
                                throw new DatabaseException(P.PGResources.Txt_DatabaseError, ne);
                            }
                        }
                    }
                }
                catch (NpgsqlException ne)
                {
                    // Catches Npgsql failures raised while opening the connection or starting the
                    // transaction, before the inner try exists.
                    throw new DatabaseException(P.PGResources.Txt_DatabaseError, ne);
                }
            }
        }

        /// <summary>
        /// Looks up one user by login name through selectUserByUserId. It returns null when the
        /// result has zero rows or more than one, so a duplicated login name is reported the same
        /// way as an unknown one. The mapping is the same column-by-column conversion used by
        /// GetAllUsers, with the same exception behaviour.
        /// </summary>
        public IUser GetUserByUserId(string userId)
        {
            using (DatabaseConnection<NpgsqlConnection> connection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection conn = connection.Open();
                    using (NpgsqlTransaction transaction = conn.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (NpgsqlCommand qry = conn.CreateCommand())
                        {
                            qry.Transaction = transaction;
                            try
                            {
                                using (DataSet dataSet = new DataSet())
                                {
                                    dataSet.Locale = CultureInfo.InvariantCulture;
                                    qry.CommandText = "selectUserByUserId";
                                    qry.CommandType = CommandType.StoredProcedure;
                                    // The command is new, so Clear only makes sure the single
                                    // parameter lands at index 0, which the next lines address by
                                    // position.
                                    qry.Parameters.Clear();
                                    // Varchar is declared explicitly; a null userId is passed on
                                    // unchanged to the procedure.
                                    qry.Parameters.Add(new NpgsqlParameter("userId", NpgsqlDbType.Varchar));
                                    qry.Parameters[0].Value = userId;
                                    using (NpgsqlDataAdapter da = new NpgsqlDataAdapter(qry))
                                    {
                                        da.Fill(dataSet);
                                    }
                                    transaction.Commit();
                                    // This needs exactly one row. With two matching rows the
                                    // method does not pick one and returns null below.
                                    if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count == 1)
                                    {
                                        DataRow row = dataSet.Tables[0].Rows[0];
                                        IUser user = new User
                                        {
                                            DatabaseId = (long)row["id"],
                                            UserId = (string)row["userId"],
                                            RealName = (string)row["name"],
                                            AccessRole = (UserRoleType)Enum.ToObject(typeof(UserRoleType),
                                                                                     Convert.ToByte(row["role"],
                                                                                                    CultureInfo.InvariantCulture)),
                                            Password = row.IsNull("password") ? null : (string)row["password"],
                                            ChangePasswordAfterFirstLogin =
                                                DatabaseHelper.ByteToBool(Convert.ToByte(row["changePassword"], CultureInfo.InvariantCulture)),
                                            FailedLogins = Convert.ToByte(row["failedLogins"], CultureInfo.InvariantCulture),
                                            LoginTimeStamp = (DateTime)row["loginTimestamp"],
                                            PasswordTimestamp = (DateTime)row["passwordTimestamp"],
                                            Enabled = DatabaseHelper.ByteToBool(Convert.ToByte(row["enabled"], CultureInfo.InvariantCulture))
                                        };
                                        return user;
                                    }
                                    // Callers must treat null as "no single matching user", not as
                                    // an error.
                                    return null;
                                }
                            }
                            catch (NpgsqlException ne)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(P.PGResources.Txt_DatabaseError, ne);
                            }
                        }
                    }
                }
                catch (NpgsqlException ne)
                {
                    throw new DatabaseException(P.PGResources.Txt_DatabaseError, ne);
                }
            }
        }

        /// <summary>
        /// Fetches one user by primary key through selectUserByDatabaseId. Unlike GetUserByUserId,
        /// a missing or duplicated row throws DatabaseException instead of returning null, so
        /// callers must already know the id exists.
        /// </summary>
        public IUser GetUserByDatabaseId(long databaseId)
        {
            using (DatabaseConnection<NpgsqlConnection> connection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection conn = connection.Open();
                    using (NpgsqlTransaction transaction = conn.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (NpgsqlCommand qry = conn.CreateCommand())
                        {
                            qry.Transaction = transaction;
                            try
                            {
                                qry.CommandText = "selectUserByDatabaseId";
                                qry.CommandType = CommandType.StoredProcedure;
                                qry.Parameters.Clear();
                                // Bigint matches the long id, so the full 64-bit range reaches the
                                // procedure without narrowing.
                                qry.Parameters.Add(new NpgsqlParameter("databaseId", NpgsqlDbType.Bigint));
                                qry.Parameters[0].Value = databaseId;
                                using (DataSet dataSet = new DataSet())
                                {
                                    dataSet.Locale = CultureInfo.InvariantCulture;
                                    using (NpgsqlDataAdapter da = new NpgsqlDataAdapter(qry))
                                    {
                                        da.Fill(dataSet);
                                    }
                                    transaction.Commit();
                                    // Zero rows, several rows or no table all fall through to the
                                    // throw after the using block.
                                    if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count == 1)
                                    {
                                        DataRow row = dataSet.Tables[0].Rows[0];
                                        User user = new User
                                        {
                                            DatabaseId = (long)row["id"],
                                            UserId = (string)row["userId"],
                                            RealName = (string)row["name"],
                                            AccessRole = (UserRoleType)Enum.ToObject(typeof(UserRoleType),
                                                                                     Convert.ToByte(row["role"],
                                                                                                    CultureInfo.InvariantCulture)),
                                            Password = row.IsNull("password") ? null : (string)row["password"],
                                            ChangePasswordAfterFirstLogin =
                                                DatabaseHelper.ByteToBool(Convert.ToByte(row["changePassword"], CultureInfo.InvariantCulture)),
                                            FailedLogins = Convert.ToByte(row["failedLogins"], CultureInfo.InvariantCulture),
                                            LoginTimeStamp = (DateTime)row["loginTimestamp"],
                                            PasswordTimestamp = (DateTime)row["passwordTimestamp"],
                                            Enabled = DatabaseHelper.ByteToBool(Convert.ToByte(row["enabled"], CultureInfo.InvariantCulture))
                                        };
                                        return user;
                                    }
                                }
                                // This throw sits inside the inner try, but DatabaseException is
                                // not one of the caught types, so no rollback runs. The
                                // transaction was already committed anyway.
                                throw new DatabaseException(P.PGResources.Txt_DatabaseError);
                            }
                            catch (NpgsqlException ne)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(P.PGResources.Txt_DatabaseError, ne);
                            }
                        }
                    }
                }
                catch (NpgsqlException ne)
                {
                    throw new DatabaseException(P.PGResources.Txt_DatabaseError, ne);
                }
            }
        }

        /// <summary>
        /// Returns the stored password strings of the user's history rows from selectOldPasswords,
        /// keyed by user.DatabaseId. A user with no history gives an empty list. Each value is cast
        /// directly to string, so a NULL password in the history raises InvalidCastException rather
        /// than being skipped.
        /// </summary>
        public IList<string> GetUsedPasswords(IUser user)
        {
            // Only the reference is checked. A user whose DatabaseId was never assigned still goes
            // to the database and simply matches whatever rows the procedure returns for that id.
            if(user == null)
            {
                throw new ArgumentNullException("user");
            }
            using (DatabaseConnection<NpgsqlConnection> connection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection conn = connection.Open();
                    using (NpgsqlTransaction transaction = conn.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (NpgsqlCommand qry = conn.CreateCommand())
                        {
                            qry.Transaction = transaction;
                            try
                            {
                                // The list is filled only from the first result table; any further
                                // tables are ignored.
                                IList<string> vList = new List<string>();
                                qry.CommandText = "selectOldPasswords";
                                qry.CommandType = CommandType.StoredProcedure;
                                qry.Parameters.Clear();
                                qry.Parameters.Add(new NpgsqlParameter("userRef", NpgsqlDbType.Bigint));
                                qry.Parameters[0].Value = user.DatabaseId;
                                using (DataSet dataSet = new DataSet())
                                {
                                    dataSet.Locale = CultureInfo.InvariantCulture;
                                    using (NpgsqlDataAdapter da = new NpgsqlDataAdapter(qry))
                                    {
                                        da.Fill(dataSet);
                                    }
                                    transaction.Commit();
                                    // With a table present, the method returns even if it holds no
                                    // rows; only a missing table reaches the throw below.
                                    if (dataSet.Tables.Count > 0)
                                    {
                                        foreach (DataRow row in dataSet.Tables[0].Rows)
                                        {
                                            vList.Add((string)row["password"]);
                                        }
                                        return vList;
                                    }
                                }
                                // No result table at all. As with the other lookups, this
                                // DatabaseException bypasses the rollback catch.
                                throw new DatabaseException(P.PGResources.Txt_DatabaseError);
                            }
                            catch (NpgsqlException ne)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(P.PGResources.Txt_DatabaseError, ne);
                            }
                        }
                    }
                }
                catch (NpgsqlException ne)
                {
                    throw new DatabaseException(P.PGResources.Txt_DatabaseError, ne);
                }
            }
        }

        /// <summary>
        /// Records a password change as two steps in one transaction. updateUserPassword sets the
        /// user's current password and timestamp, then insertUserPassword appends the same value to
        /// the history that GetUsedPasswords reads. Either both writes commit or neither does. The
        /// password is written exactly as given, and a null password is passed on as null.
        /// </summary>
        public void InsertUsedPassword(IUser user, string password)
        {
            if(user == null)
            {
                throw new ArgumentNullException("user");
            }
            using (DatabaseConnection<NpgsqlConnection> connection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection conn = connection.Open();
                    // Serializable isolation keeps the two writes from interleaving with a
                    // concurrent password change for the same user. The database may then refuse
                    // the commit, which surfaces as a wrapped NpgsqlException.
                    using (NpgsqlTransaction transaction = conn.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (NpgsqlCommand qry = conn.CreateCommand())
                        {
                            qry.Transaction = transaction;
                            try
                            {
                                // One DateTime.Now value, in local time, is shared by both
                                // procedures, so the user row's passwordTimestamp and the new
                                // history entry carry the same instant. Reading the clock twice
                                // could make them differ by a few ticks.
                                DateTime timestamp = DateTime.Now;
                                qry.CommandText = "updateUserPassword";
                                qry.CommandType = CommandType.StoredProcedure;
                                qry.Parameters.Clear();
                                // The parameters are addressed by index, so each Add must stay
                                // directly before the assignment to the same position. The two
                                // procedures take their arguments in different orders: password,
                                // id, timestamp here, and id, timestamp, password below.
                                qry.Parameters.Add(new NpgsqlParameter("userPassword", NpgsqlDbType.Varchar));
                                qry.Parameters[0].Value = password;
                                qry.Parameters.Add(new NpgsqlParameter("databaseId", NpgsqlDbType.Bigint));
                                qry.Parameters[1].Value = user.DatabaseId;
                                qry.Parameters.Add(new NpgsqlParameter("passwordTimestamp", NpgsqlDbType.Timestamp));
                                qry.Parameters[2].Value = timestamp;
                                // ExecuteScalar is used only to run the procedure; whatever it
                                // returns is discarded.
                                qry.ExecuteScalar();
                                // The same command object is reused. Clearing the parameters
                                // before adding the new set is what keeps the old three from being
                                // sent to the second procedure.
                                qry.CommandText = "insertUserPassword";
                                qry.CommandType = CommandType.StoredProcedure;
                                qry.Parameters.Clear();
                                qry.Parameters.Add(new NpgsqlParameter("userRef", NpgsqlDbType.Bigint));
                                qry.Parameters[0].Value = user.DatabaseId;
                                qry.Parameters.Add(new NpgsqlParameter("passwordTimestamp", NpgsqlDbType.Timestamp));
                                qry.Parameters[1].Value = timestamp;
                                qry.Parameters.Add(new NpgsqlParameter("userPassword", NpgsqlDbType.Varchar));
                                qry.Parameters[2].Value = password;
                                qry.ExecuteScalar();
                                // Nothing is visible to other sessions until this commit. If the
                                // second procedure fails, the first update is rolled back in the
                                // catch below.
                                transaction.Commit();
                            }
                            catch (NpgsqlException ne)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(P.PGResources.Txt_DatabaseError, ne);
                            }
                        }
                    }
                }
                catch (NpgsqlException ne)
                {
                    throw new DatabaseException(P.PGResources.Txt_DatabaseError, ne);
                }
            }
        }

        /// <summary>
        /// Writes every field of the user administration settings in a single
        /// updateUserAdminSettings call, together with a checksum computed from the same object.
        /// The UserAdminSettings getter later recomputes this checksum to detect rows edited
        /// outside this code. There is no explicit transaction, so the single statement runs on its
        /// own.
        /// </summary>
        public void UpdateUserAdminSettings(IUserAdminSettings settings)
        {
            if(settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            // Here the try wraps the using block, so the connection is disposed before the catch
            // runs. The other members dispose after it.
            try
            {
                using (DatabaseConnection<NpgsqlConnection> connection = _factory.Create(true))
                {
                    NpgsqlConnection conn = connection.Open();
                    using (NpgsqlCommand qry = conn.CreateCommand())
                    {
                        qry.CommandText = "updateUserAdminSettings";
                        qry.CommandType = CommandType.StoredProcedure;
                        qry.Parameters.Clear();
                        qry.Parameters.Add(new NpgsqlParameter("maxRetries", NpgsqlDbType.Smallint));
                        // The enum is cast to int and then to byte without a checked context, so
                        // values above 255 wrap around. For example, 300 is sent as 44, and the
                        // getter would then read back 44.
                        qry.Parameters[0].Value = (byte)(int)settings.MaxRetries;
                        qry.Parameters.Add(new NpgsqlParameter("passwordExpiration", NpgsqlDbType.Smallint));
                        qry.Parameters[1].Value = (byte)(int)settings.Expiration;
                        qry.Parameters.Add(new NpgsqlParameter("minimumLength", NpgsqlDbType.Smallint));
                        // MinimumLength and MaxDifferentPasswords are passed as-is, while the
                        // flags go through Convert.ToByte. Convert.ToByte turns true into 1 and
                        // false into 0, and the getter's Convert.ToBoolean maps any non-zero value
                        // back to true.
                        qry.Parameters[2].Value = settings.MinimumLength;
                        qry.Parameters.Add(new NpgsqlParameter("requiresNumbers", NpgsqlDbType.Smallint));
                        qry.Parameters[3].Value = Convert.ToByte(settings.RequiresNumbers);
                        qry.Parameters.Add(new NpgsqlParameter("requiresUpperLowerCase", NpgsqlDbType.Smallint));
                        qry.Parameters[4].Value = Convert.ToByte(settings.RequiresUpperLowerCase);
                        qry.Parameters.Add(new NpgsqlParameter("requiresSpecialCharacters", NpgsqlDbType.Smallint));
                        qry.Parameters[5].Value = Convert.ToByte(settings.RequiresSpecialCharacters);
                        qry.Parameters.Add(new NpgsqlParameter("maxDifferentPasswords", NpgsqlDbType.Smallint));
                        qry.Parameters[6].Value = settings.MaxDifferentPasswords;
                        qry.Parameters.Add(new NpgsqlParameter("passwordEnabled", NpgsqlDbType.Smallint));
                        qry.Parameters[7].Value = Convert.ToByte(settings.Enabled);
                        qry.Parameters.Add(new NpgsqlParameter("fdaEnabled", NpgsqlDbType.Smallint));
                        qry.Parameters[8].Value = Convert.ToByte(settings.Fda21Enabled);
                        qry.Parameters.Add(new NpgsqlParameter("authMode", NpgsqlDbType.Smallint));
                        // Convert.ToByte on the enum converts its underlying value and throws
                        // OverflowException for values outside 0 to 255. That exception is not
                        // wrapped, because only NpgsqlException is caught.
                        qry.Parameters[9].Value = Convert.ToByte(settings.AuthenticationMode);
                        qry.Parameters.Add(new NpgsqlParameter("checksum", NpgsqlDbType.Integer));
                        // The checksum is taken from the settings object as passed in, not from
                        // what the database stores after the update. A field that the byte casts
                        // above would wrap can therefore produce a checksum that fails
                        // verification when read back.
                        qry.Parameters[10].Value = Checksum.CalculateChecksum(settings);
                        // The id is declared as Integer, where the user ids in this class use
                        // Bigint.
                        qry.Parameters.Add(new NpgsqlParameter("databaseId", NpgsqlDbType.Integer));
                        qry.Parameters[11].Value = settings.DatabaseId;
                        // The affected-row count is ignored, so a DatabaseId that matches no row
                        // completes without any error.
                        qry.ExecuteNonQuery();
                    }
                }
            }
            catch (NpgsqlException ne)
            {
                throw new DatabaseException(P.PGResources.Txt_DatabaseError, ne);
            }
        }

        /// <summary>
        /// Reads the single settings row from selectUserAdminSettings and marks it OriginalData or
        /// Corrupted by comparing the stored crc with a checksum recomputed from the mapped values.
        /// Anything other than exactly one row raises DatabaseException.
        /// </summary>
        public IUserAdminSettings UserAdminSettings
        {
            get
            {
                // This is the only call in this class that passes false to _factory.Create.
                using (DatabaseConnection<NpgsqlConnection> connection = _factory.Create(false))
                {
                    try
                    {
                        NpgsqlConnection conn = connection.Open();
                        using (NpgsqlTransaction transaction = conn.BeginTransaction(IsolationLevel.ReadCommitted))
                        {
                            using (NpgsqlCommand qry = conn.CreateCommand())
                            {
                                qry.Transaction = transaction;
                                try
                                {
                                    qry.CommandText = "selectUserAdminSettings";
                                    qry.CommandType = CommandType.StoredProcedure;
                                    using (DataSet dataSet = new DataSet())
                                    {
                                        dataSet.Locale = CultureInfo.InvariantCulture;
                                        using (NpgsqlDataAdapter da = new NpgsqlDataAdapter(qry))
                                        {
                                            da.Fill(dataSet);
                                        }
                                        transaction.Commit();
                                        // Zero rows or several rows both fall through to the
                                        // throw; the getter never picks one of several settings
                                        // rows.
                                        if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count == 1)
                                        {
                                            DataRow row = dataSet.Tables[0].Rows[0];
                                            // Convert.ToBoolean treats any non-zero number as
                                            // true. Enum.ToObject accepts byte values that name no
                                            // enum member without complaint. The column names
                                            // differ from the update parameters, such as
                                            // expiration here against passwordExpiration there.
                                            UserAdminSettings settings = new UserAdminSettings
                                            {
                                                Enabled = Convert.ToBoolean(row["enabled"], CultureInfo.InvariantCulture),
                                                Fda21Enabled =
                                                    Convert.ToBoolean(row["fdaEnabled"], CultureInfo.InvariantCulture),
                                                MaxRetries = (MaxRetriesType)
                                                                  Enum.ToObject(typeof(MaxRetriesType),
                                                                                Convert.ToByte(row["maxRetries"],
                                                                                               CultureInfo.InvariantCulture)),
                                                Expiration = (PasswordExpirationType)
                                                                  Enum.ToObject(typeof(PasswordExpirationType),
                                                                                Convert.ToByte(row["expiration"],
                                                                                               CultureInfo.InvariantCulture)),
                                                MaxDifferentPasswords =
                                                    Convert.ToByte(row["maxDifferentPasswords"], CultureInfo.InvariantCulture),
                                                MinimumLength = Convert.ToByte(row["minimumLength"], CultureInfo.InvariantCulture),
                                                RequiresNumbers = Convert.ToBoolean(row["requiresNumbers"], CultureInfo.InvariantCulture),
                                                RequiresSpecialCharacters =
                                                    Convert.ToBoolean(row["requiresSpecialCharacters"], CultureInfo.InvariantCulture),
                                                RequiresUpperLowerCase =
                                                    Convert.ToBoolean(row["requiresUpperLowerCase"], CultureInfo.InvariantCulture),
                                            };
                                            // authMode is read only when the result has that
                                            // column. Otherwise AuthenticationMode keeps the value
                                            // the new object starts with, and that value then
                                            // feeds the checksum below.
                                            if(row.Table.Columns.Contains("authMode"))
                                            {
                                                settings.AuthenticationMode = (UserAuthenticationMode)Enum.ToObject(typeof(UserAuthenticationMode), Convert.ToByte(row["authMode"], CultureInfo.InvariantCulture));
                                            }
                                            // The direct cast needs crc to arrive as a 32-bit
                                            // integer. A NULL crc raises InvalidCastException,
                                            // which is not wrapped.
                                            int checksumdb = (int)row["crc"];
                                            int checksumCalc = Checksum.CalculateChecksum(settings);
                                            // A stored crc of 0 is always accepted. For example,
                                            // crc 0 with a computed 12345 gives OriginalData, crc
                                            // 500 with a computed 501 gives Corrupted, and crc 500
                                            // with a computed 500 gives OriginalData.
                                            bool checksumOk = checksumdb == checksumCalc || checksumdb == 0;
                                            settings.DataIntegrity = checksumOk
                                                                          ? DataIntegrityType.OriginalData
                                                                          : DataIntegrityType.Corrupted;
                                            return settings;
                                        }
                                    }
                                    // Reached when there is no table or the row count is not
                                    // exactly one.
                                    throw new DatabaseException(P.PGResources.Txt_DatabaseError);
                                }
                                catch (NpgsqlException ne)
                                {
                                    transaction.Rollback();
                                    throw new DatabaseException(P.PGResources.Txt_DatabaseError, ne);
                                }
                            }
                        }
                    }
                    catch (NpgsqlException ne)
                    {
                        throw new DatabaseException(P.PGResources.Txt_DatabaseError, ne);
                    }
                }
            }
        }

        /// <summary>
        /// Links the user to a plant node by calling insertUserInTopology with the node id and the
        /// user's DatabaseId, outside any explicit transaction. What happens when the same link
        /// already exists depends on that procedure; a database error comes back as
        /// DatabaseException.
        /// </summary>
        public void AssignUserToTopology(IUser user, int plantNodeDatabaseId)
        {
            if(user == null)
            {
                throw new ArgumentNullException("user");
            }
            using (DatabaseConnection<NpgsqlConnection> connection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection conn = connection.Open();
                    using (NpgsqlCommand qry = conn.CreateCommand())
                    {
                        qry.CommandText = "insertUserInTopology";
                        qry.CommandType = CommandType.StoredProcedure;
                        qry.Parameters.Clear();
                        qry.Parameters.Add(new NpgsqlParameter("plantNodeId", NpgsqlDbType.Bigint));
                        // The int node id is widened into a Bigint parameter, so every int value
                        // is sent unchanged.
                        qry.Parameters[0].Value = plantNodeDatabaseId;
                        qry.Parameters.Add(new NpgsqlParameter("userId", NpgsqlDbType.Bigint));
                        qry.Parameters[1].Value = user.DatabaseId;
                        // The scalar result is discarded; the call is made only for its side
                        // effect.
                        qry.ExecuteScalar();
                    }
                }
                catch (NpgsqlException ne)
                {
                    throw new DatabaseException(P.PGResources.Txt_DatabaseError, ne);
                }
            }
        }

        /// <summary>
        /// Calls deleteUserInTopology with only the user's DatabaseId. No node is given, so the
        /// procedure decides from the user id alone which links to remove.
        /// </summary>
        public void RevokeUserFromTopology(IUser user)
        {
            if(user == null)
            {
                throw new ArgumentNullException("user");
            }
            using (DatabaseConnection<NpgsqlConnection> connection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection conn = connection.Open();
                    using (NpgsqlCommand qry = conn.CreateCommand())
                    {
                        qry.CommandText = "deleteUserInTopology";
                        qry.CommandType = CommandType.StoredProcedure;
                        qry.Parameters.Clear();
                        qry.Parameters.Add(new NpgsqlParameter("userId", NpgsqlDbType.Bigint));
                        qry.Parameters[0].Value = user.DatabaseId;
                        // The affected-row count is ignored, so revoking a user with no links
                        // finishes silently.
                        qry.ExecuteNonQuery();
                    }
                }
                catch (NpgsqlException ne)
                {
                    throw new DatabaseException(P.PGResources.Txt_DatabaseError, ne);
                }
            }
        }

        #endregion
    }
}
