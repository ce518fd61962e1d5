/*
 * Stores and checks license data in SQL Server: license containers keyed by software id,
 * concurrent license usage entries with a 15-minute lifetime, and machine-bound registrations
 * keyed by serial number. Every public method opens its own connection from the stored connection
 * setting, and multi-step writes run on one reused SqlCommand inside a read-committed transaction,
 * swapping its text and parameters between statements. Each inserted or updated row carries a
 * checksum from Checksum, and reads recompute it to flag rows whose stored values no longer match.
 * Containers also share a database-wide crc2, built from all containers and the database id and
 * rewritten after each container change. SqlException and InvalidOperationException reach callers
 * wrapped in DatabaseException.
 */
namespace Jalvirio.Fdm.Database.SqlServerAdapter
{
    #region Using Directives

    #region Using .NET Directives

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Globalization;

    #endregion using .NET Directives

    #region Using Custom Directives

    using Jalvirio.Fdm.Common.BusinessEntities;
    using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
    using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Interfaces.Exceptions;
    using Jalvirio.Shared.Logging;

    #endregion using Custom Directives

    #endregion using Directives

    /// <summary>
    /// Implementation of the license database access for Microsoft SQL.
    /// </summary>
    internal class SqlServerLicenseLayer : ILicenseDatabaseLayer
    {
        #region Constants

        /// <summary>
        /// Defines the expiration time of a license usage entry in minutes.<para/>
        /// An entry will be removed in case the update timestamp is older than this number.
        /// </summary>
        private const Int32 LICENSE_USAGE_EXPIRATION_IN_MINUTES = 15;
        #endregion Constants

        #region Fields

        /// <summary>
        /// Defines the connection to setting application.
        /// </summary>
        private readonly IDatabaseConnectionSetting _connectionSetting;

        /// <summary>
        /// Defines the event logger.
        /// </summary>
        private readonly EventLogger _logger = EventLogger.Instance;
        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlServerLicenseLayer"/> class.
        /// </summary>
        /// <param name="connectionSetting">The connection setting.</param>
        public SqlServerLicenseLayer(IDatabaseConnectionSetting connectionSetting)
        {
            // The setting is only stored here; its ConnectionString is read anew by every method,
            // so each operation opens a fresh connection rather than holding one for the object's
            // lifetime.
            this._connectionSetting = connectionSetting;
        }
        #endregion Constructor

        #region ILicenseDatabaseLayer implementation

        /// <summary>
        /// Adds or updates a license container.
        /// </summary>
        /// <param name="container">The container to add or to updates.</param>
        public void AddOrUpdateContainer(ILicenseContainer container)
        {
            // Disposing the connection at the end of the using block also closes it, whether the
            // method returns normally or throws.
            using (SqlConnection conn = new SqlConnection(this._connectionSetting.ConnectionString))
            {
                // The outer handlers catch failures outside the inner try, such as opening the
                // connection or beginning the transaction; a DatabaseException rethrown by the
                // inner handler is not a SqlException and passes through them unchanged.
                try
                {
                    conn.Open();

                    // The lookup, the insert or update and the crc2 refresh share this
                    // transaction, so the container row and the database-wide checksum are
                    // committed together or rolled back together.
                    using (SqlTransaction transaction = conn.BeginTransaction(IsolationLevel.ReadCommitted))
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        // SqlCommand must be enlisted in the connection's pending transaction
                        // before it executes, otherwise execution throws
                        // InvalidOperationException.
                        command.Transaction = transaction;
                        try
                        {
                            #region Determine the license container id

                            // ExecuteScalar returns null when the select yields no row, which is
                            // what sends an unknown software id to the insert branch.
                            command.CommandText = Properties.MSResources.SqlSelectLicenseContainerById;
                            command.Parameters.AddWithValue("@softwareId", container.SoftwareId);

                            Object value = command.ExecuteScalar();
                            if (value == null)
                            {
                                // Insert new license container
                                command.CommandText = Properties.MSResources.SqlInsertLicenseContainer;
                                // The same command object is reused for every statement, so old
                                // parameters are cleared first or they would stay attached to the
                                // next statement.
                                command.Parameters.Clear();
                                command.Parameters.AddWithValue("@softwareId", container.SoftwareId);
                                command.Parameters.AddWithValue("@hostName", container.HostName);
                                command.Parameters.AddWithValue("@quantity", container.Quantity);
                                command.Parameters.AddWithValue("@reportingQuantity", container.ReportingQuantity);
                                command.Parameters.AddWithValue("@lastUpdated", container.LastUpdated);
                                command.Parameters.AddWithValue("@licenseData", container.BinaryData);
                                // The per-row checksum is computed from the container's own
                                // fields; SelectLicenseContainers recomputes it the same way on
                                // every read and flags the container when the stored value
                                // differs.
                                command.Parameters.AddWithValue("@crc", Checksum.CalculateChecksum(container));
                                // crc2 starts at 0, the value SelectLicenseContainers skips when
                                // checking the database-wide checksum;
                                // UpdateLicenseContainerChecksum writes the real value before
                                // commit.
                                command.Parameters.AddWithValue("@crc2", 0);

                                // The insert's scalar result becomes the new row id and is written
                                // back into the caller's container object; Convert.ToInt64 accepts
                                // whatever numeric type the statement returns.
                                container.DatabaseId = Convert.ToInt64(
                                    command.ExecuteScalar(), CultureInfo.InvariantCulture);

                                // Only the insert branch marks the caller's object as original
                                // data; on the update branch DataIntegrity is left as it was.
                                container.DataIntegrity = DataIntegrityType.OriginalData;
                            }
                            else
                            {
                                // Update license container
                                Int64 databaseId = (Int64)value;
                                // The value found above is unboxed with a direct Int64 cast, so
                                // the id column must be bigint. Only quantities, timestamp,
                                // license data and a recomputed checksum are passed, matched by
                                // that id.
                                command.CommandText = Properties.MSResources.SqlUpdateLicenseContainer;
                                command.Parameters.Clear();
                                command.Parameters.AddWithValue("@quantity", container.Quantity);
                                command.Parameters.AddWithValue("@reportingQuantity", container.ReportingQuantity);
                                command.Parameters.AddWithValue("@lastUpdated", container.LastUpdated);
                                command.Parameters.AddWithValue("@licenseData", container.BinaryData);
                                command.Parameters.AddWithValue("@crc", Checksum.CalculateChecksum(container));
                                command.Parameters.AddWithValue("@id", databaseId);

                                command.ExecuteNonQuery();
                            }

                            #endregion Determine the license container id

                            // Update checksums
                            this.UpdateLicenseContainerChecksum(command);

                            // Commit comes only after the crc2 refresh, so the changed container
                            // row and its matching database-wide checksum become visible to other
                            // connections at the same time.
                            transaction.Commit();
                        }
                        catch (SqlException ex)
                        {
                            // Rollback undoes the container write and any crc2 change; the
                            // original SqlException is kept as the inner exception.
                            transaction.Rollback();
                            throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, ex);
                        }
                    }
                }
                catch (SqlException ex)
                {
                    // Reached for SQL errors raised before or outside the transaction block, for
                    // example when opening the connection.
                    throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    // Covers state errors such as an unusable connection, so both kinds of failure
                    // reach the caller as DatabaseException.
                    throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Removes a license container.
        /// </summary>
        /// <param name="softwareId">The id of the software for which the container should be removed.</param>
        public void RemoveContainer(String softwareId)
        {
            using (SqlConnection conn = new SqlConnection(this._connectionSetting.ConnectionString))
            {
                try
                {
                    conn.Open();

                    // The delete and the crc2 refresh share one transaction; crc2 has to be
                    // recomputed because it is built from the whole set of remaining containers.
                    using (SqlTransaction transaction = conn.BeginTransaction(IsolationLevel.ReadCommitted))
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        command.Transaction = transaction;
                        try
                        {
                            // Delete license container
                            command.CommandText = Properties.MSResources.SqlDeleteLicenseContainer;
                            // The affected-row count from ExecuteNonQuery is ignored, so a
                            // software id with no container raises no error and the checksum
                            // refresh still runs.
                            command.Parameters.AddWithValue("@softwareId", softwareId);

                            command.ExecuteNonQuery();

                            // Update checksums
                            this.UpdateLicenseContainerChecksum(command);
                        }
                        catch (SqlException ex)
                        {
                            transaction.Rollback();
                            throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, ex);
                        }

                        // Commit sits after the inner try, so it runs only when neither the delete
                        // nor the checksum refresh threw; a failing commit is caught by the outer
                        // SqlException or InvalidOperationException handler.
                        transaction.Commit();
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Gets a list of all license containers.
        /// </summary>
        /// <returns>A list containing license container.</returns>
        public DatabaseResultList<ILicenseContainer> Containers
        {
            get
            {
                using (SqlConnection conn = new SqlConnection(this._connectionSetting.ConnectionString))
                {
                    try
                    {
                        conn.Open();

                        using (SqlCommand command = conn.CreateCommand())
                        {
                            // Reads without a transaction; SelectLicenseContainers builds the
                            // objects and flags any whose checksums fail, and the result list's
                            // validity flag is false if any container failed a check.
                            return SelectLicenseContainers(command);
                        }
                    }
                    catch (SqlException ex)
                    {
                        throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, ex);
                    }
                    catch (InvalidOperationException ex)
                    {
                        throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Tries to add a new license usage entry for the given container and product.
        /// </summary>
        /// <param name="container">The license container.</param>
        /// <param name="product">The requesting product.</param>
        /// <param name="hostName">The host name of the client PC which requests the license.</param>
        /// <param name="userName">The user name of the user who is currently logged in on the client PC.</param>
        /// <param name="currentTime">The client time.</param>
        /// <returns>A error state.</returns>
        public LicenseErrorState AddOrUpdateLicense(ILicenseContainer container, 
            Product product, String hostName, String userName, DateTime currentTime)
        {
            // The checksum for the row about to be written is based on currentTime, the value
            // stored as lastUpdated, so a later call can rebuild it from the stored timestamp and
            // compare.
            Int32 newChecksum = Checksum.CalculateChecksum(container, hostName, userName, product, currentTime);
            // Defaults to Full; only the refresh branch and the insert branch set None, and an
            // expired or altered entry that gets removed still goes through the capacity check
            // below.
            LicenseErrorState retState = LicenseErrorState.Full;

            using (SqlConnection conn = new SqlConnection(this._connectionSetting.ConnectionString))
            {
                try
                {
                    conn.Open();

                    using (SqlTransaction transaction = conn.BeginTransaction(IsolationLevel.ReadCommitted))
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        command.Transaction = transaction;
                        try
                        {
                            #region Check for existing license usage

                            // Looks for an entry matching container, host, user and product; the
                            // product enum is passed as its Byte value here and in every other
                            // usage statement.
                            command.CommandText = Properties.MSResources.SqlSelectExistingLicenseUsage;
                            command.Parameters.AddWithValue("@licenseContainerRef", container.DatabaseId);
                            command.Parameters.AddWithValue("@hostName", hostName);
                            command.Parameters.AddWithValue("@userName", userName);
                            command.Parameters.AddWithValue("@product", (Byte)product);

                            // Stays true unless an existing valid entry is refreshed; both the
                            // no-entry case and a removed entry lead to a new insert attempt.
                            Boolean isNewInsertRequired = true;
                            using (DataSet usageSet = new DataSet())
                            {
                                usageSet.Locale = CultureInfo.InvariantCulture;
                                using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                                {
                                    // Fill runs the select through the command with its
                                    // transaction and leaves the already open connection open.
                                    adapter.Fill(usageSet);
                                }

                                if (usageSet.Tables.Count > 0 && usageSet.Tables[0].Rows.Count > 0)
                                {
                                    // Only the first matching row is examined; any further rows
                                    // for the same key are ignored.
                                    DataRow usageRow = usageSet.Tables[0].Rows[0];
                                    DateTime usageLastUpdated = (DateTime)usageRow["lastUpdated"];
                                    long usageId = (Int64)usageRow["id"];
                                    // These direct casts require lastUpdated, id and crc to be
                                    // non-null datetime, bigint and int values; anything else
                                    // throws InvalidCastException, which propagates without being
                                    // wrapped in DatabaseException.
                                    Int32 existingChecksum = (Int32)usageRow["crc"];

                                    // Rebuilt from the stored timestamp rather than currentTime,
                                    // matching how the checksum was computed when the entry was
                                    // last written.
                                    Int32 checksum = Checksum.CalculateChecksum(
                                        container, hostName, userName, product, usageLastUpdated);

                                    Boolean isUsageChecksumInvalid = existingChecksum != checksum;
                                    // Example: an entry last updated at 10:00 is expired once
                                    // currentTime is later than 10:15; at exactly 10:15 it is
                                    // still valid because the comparison is strict.
                                    Boolean isUsageExpired = usageLastUpdated.AddMinutes(
                                        LICENSE_USAGE_EXPIRATION_IN_MINUTES) < currentTime;

                                    // An altered or expired entry is deleted rather than
                                    // refreshed, and the client must then obtain a free slot again
                                    // exactly like a new client.
                                    if (isUsageChecksumInvalid || isUsageExpired)
                                    {
                                        // Update fails, remove old usage
                                        command.CommandText = Properties.MSResources.SqlRemoveLicenseUsageById;
                                        command.Parameters.Clear();
                                        command.Parameters.AddWithValue("@id", usageId);

                                        command.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        // Update last used timestamp
                                        command.CommandText = Properties.MSResources.SqlUpdateLicenseUsageById;
                                        command.Parameters.Clear();
                                        // Refreshing moves lastUpdated to currentTime and stores
                                        // the checksum computed over that same time, keeping the
                                        // pair consistent for the next check.
                                        command.Parameters.AddWithValue("@lastUpdated", currentTime);
                                        command.Parameters.AddWithValue("@crc", newChecksum);
                                        command.Parameters.AddWithValue("@id", usageId);

                                        command.ExecuteNonQuery();

                                        retState = LicenseErrorState.None;
                                        isNewInsertRequired = false;
                                    }
                                }

                                if (isNewInsertRequired)
                                {
                                    #region Remove old usages

                                    // Example: currentTime 10:30 gives a cutoff of 10:15 for the
                                    // delete. This delete runs before the count below, so any
                                    // entries it removes no longer count against the quantity.
                                    DateTime usageTimestamp = currentTime.AddMinutes(
                                        -LICENSE_USAGE_EXPIRATION_IN_MINUTES);

                                    command.CommandText = Properties.MSResources.SqlDeleteLicenseUsageOutdated;
                                    command.Parameters.Clear();
                                    command.Parameters.AddWithValue("@lastUpdated", usageTimestamp);

                                    command.ExecuteNonQuery();

                                    #endregion Remove old usages

                                    #region Query for the actual usage count

                                    command.CommandText = Properties.MSResources.SqlCountLicenseUsage;
                                    command.Parameters.Clear();
                                    command.Parameters.AddWithValue("@licenseContainerRef", container.DatabaseId);
                                    command.Parameters.AddWithValue("@product", (Byte)product);

                                    // Convert.ToInt32 accepts whatever numeric type the count
                                    // statement returns.
                                    Int32 actualUsageCount = Convert.ToInt32(
                                        command.ExecuteScalar(), CultureInfo.InvariantCulture);

                                    // Capacity is checked per product: FieldDataManager against
                                    // Quantity and Reporting against ReportingQuantity. Example:
                                    // Quantity 5 with 5 counted entries gives Full, with 4 the
                                    // insert proceeds. Any other product value skips both checks
                                    // and goes straight to the insert.
                                    if (product == Product.FieldDataManager && actualUsageCount >= container.Quantity)
                                    {
                                        retState = LicenseErrorState.Full;
                                    }
                                    else if (product == Product.Reporting && actualUsageCount >= container.ReportingQuantity)
                                    {
                                        retState = LicenseErrorState.Full;
                                    }
                                    else
                                    {
                                        #region Insert new usage

                                        // The new entry stores currentTime together with the
                                        // checksum computed from it at the start of the method.
                                        command.CommandText = Properties.MSResources.SqlInsertLicenseUsage;
                                        command.Parameters.Clear();
                                        command.Parameters.AddWithValue("@licenseContainerRef", container.DatabaseId);
                                        command.Parameters.AddWithValue("@hostName", hostName);
                                        command.Parameters.AddWithValue("@userName", userName);
                                        command.Parameters.AddWithValue("@product", (Byte)product);
                                        command.Parameters.AddWithValue("@lastUpdated", currentTime);
                                        command.Parameters.AddWithValue("@crc", newChecksum);

                                        command.ExecuteNonQuery();

                                        retState = LicenseErrorState.None;

                                        #endregion Insert new usage
                                    }

                                    #endregion Query for the actual usage count
                                }
                            }

                            // Commit covers every path including the Full outcome, so deletions of
                            // stale or altered entries persist even when no slot is granted.
                            transaction.Commit();

                            #endregion Check for existing license usage
                        }
                        catch (SqlException ex)
                        {
                            // Rollback undoes any deletion or insert made in this call before the
                            // error is wrapped.
                            transaction.Rollback();
                            throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, ex);
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, ex);
                }
            }

            // Returned after the connection is disposed; when any wrapped exception is thrown this
            // line is not reached.
            return retState;
        }

        /// <summary>
        /// Removes a license usage for the given host and (PC) user name.
        /// </summary>
        /// <param name="product">The product type to release.</param>
        /// <param name="hostName">The host name of the PC which uses the license.</param>
        /// <param name="userName">The user name which uses the license (concurrent).</param>
        public void RemoveLicense(Product product, String hostName, String userName)
        {
            using (SqlConnection conn = new SqlConnection(this._connectionSetting.ConnectionString))
            {
                try
                {
                    conn.Open();

                    // A single delete without a transaction, matched by host, user and product
                    // only; no container id is passed.
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        command.CommandText = Properties.MSResources.SqlRemoveLicenseUsage;
                        command.Parameters.AddWithValue("@hostName", hostName);
                        command.Parameters.AddWithValue("@userName", userName);
                        command.Parameters.AddWithValue("@product", (Byte)product);

                        // The affected-row count is ignored, so releasing a usage that does not
                        // exist raises no error.
                        command.ExecuteNonQuery();
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Adds or updates database user if <paramref name="serialNumber"/> is registered or 
        /// machine id is in database and needs update.
        /// </summary>
        /// <param name="machineId">The ID of the user's machine.</param>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="expirationTime">The expiration time of the license.</param>
        /// <returns>The error state of action.</returns>
        public LicenseErrorState RegisterLicense(String machineId, String serialNumber, DateTime expirationTime)
        {
            // Starts as Invalid; an existing registration becomes usable only when it belongs to
            // this machine or has expired, while a serial number with no row is always registered.
            LicenseErrorState retState = LicenseErrorState.Invalid;
            // Checksum over the values about to be written; it is replaced below when the stored
            // row fails its own check.
            Int32 newChecksum = Checksum.CalculateChecksum(machineId, serialNumber, expirationTime);

            using (SqlConnection conn = new SqlConnection(this._connectionSetting.ConnectionString))
            {
                try
                {
                    conn.Open();

                    using (SqlTransaction transaction = conn.BeginTransaction(IsolationLevel.ReadCommitted))
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        command.Transaction = transaction;
                        try
                        {
                            // Looks up the registration by serial number; only the first returned
                            // row is used.
                            command.CommandText = Properties.MSResources.Sql_SelectLicense;
                            command.Parameters.AddWithValue("@serialNumber", serialNumber);

                            using (DataSet license = new DataSet())
                            {
                                license.Locale = CultureInfo.InvariantCulture;
                                using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                                {
                                    adapter.Fill(license);
                                }

                                if (license.Tables.Count > 0 && license.Tables[0].Rows.Count > 0)
                                {
                                    DataRow licenseRow = license.Tables[0].Rows[0];
                                    // The direct cast requires machineId to be non-null; a DBNull
                                    // value throws InvalidCastException.
                                    String databaseMachineId = (String)licenseRow["machineId"];

                                    // A null expirationTime is treated as 1 December 1800, earlier
                                    // than any current time, so such a row counts as expired in
                                    // the comparison below and that date is also used when the
                                    // stored checksum is recomputed.
                                    DateTime databaseExpirationTime = new DateTime(1800, 12, 1);
                                    if (!licenseRow.IsNull("expirationTime"))
                                    {
                                        databaseExpirationTime = (DateTime)licenseRow["expirationTime"];
                                    }

                                    Int64 licenseId = (Int64)licenseRow["id"];
                                    // A null crc leaves hasCRC false, and the checksum comparison
                                    // below is skipped for that row.
                                    Int32 existingChecksum = 0;
                                    Boolean hasCRC = false;
                                    if (!licenseRow.IsNull("crc"))
                                    {
                                        existingChecksum = (Int32)licenseRow["crc"];
                                        hasCRC = true;
                                    }

                                    // Machine ids compare ordinally and case-insensitively, so
                                    // "ABC" and "abc" match; a match grants the license regardless
                                    // of the stored expiration time.
                                    if (String.Compare(databaseMachineId, machineId,
                                        StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        // PC has correct license
                                        retState = LicenseErrorState.None;
                                    }
                                    else if (databaseExpirationTime < DateTime.Now)
                                    {
                                        // License is free for using
                                        retState = LicenseErrorState.None;
                                    }

                                    // Both grant paths lead here; a row held by another machine
                                    // that has not expired leaves the state Invalid and the row
                                    // unchanged.
                                    if (retState == LicenseErrorState.None)
                                    {
                                        // The stored checksum is compared against one rebuilt from
                                        // the stored values, not the new ones; a mismatch means
                                        // the stored row no longer matches the checksum written
                                        // with it.
                                        if (hasCRC && existingChecksum != Checksum.CalculateChecksum(
                                            databaseMachineId, serialNumber, databaseExpirationTime))
                                        {
                                            // License manipulated!
                                            Guid newUserId = Guid.NewGuid();
                                            // The row is rewritten with a random 32-digit hex id
                                            // the caller did not supply, so the requesting machine
                                            // no longer matches it, and the checksum is recomputed
                                            // to fit that id and the new expiration time.
                                            machineId = newUserId.ToString("N", CultureInfo.InvariantCulture);
                                            newChecksum = Checksum.CalculateChecksum(
                                                    machineId, serialNumber, expirationTime);

                                            // Overrides the None set above, so the caller is
                                            // refused even though the update below still runs.
                                            retState = LicenseErrorState.Invalid;

                                            this._logger.Error(
                                                "DB: Checksum for license {0} and PC {1} was manipulated. " + 
                                                "Lock this license.", serialNumber, databaseMachineId);
                                        }

                                        // Runs for a valid grant and for a detected mismatch
                                        // alike; the row takes the requested expiration time and
                                        // whichever machine id and checksum were settled above.
                                        command.CommandText = Properties.MSResources.Sql_UpdateLicense;
                                        command.Parameters.Clear();
                                        command.Parameters.AddWithValue("@machineId", machineId);
                                        command.Parameters.AddWithValue("@serialNumber", serialNumber);
                                        command.Parameters.AddWithValue("@expirationTime", expirationTime);
                                        command.Parameters.AddWithValue("@crc", newChecksum);
                                        command.Parameters.AddWithValue("@id", licenseId);

                                        command.ExecuteNonQuery();
                                    }
                                }
                                else
                                {
                                    // remove existing license from db
                                    command.CommandText = Properties.MSResources.Sql_RemoveLicenseByMachineId;
                                    // A delete keyed by this machine id runs before the insert,
                                    // inside the same transaction, so both are undone together on
                                    // failure.
                                    command.Parameters.Clear();
                                    command.Parameters.AddWithValue("@machineId", machineId);
                                    command.ExecuteNonQuery();

                                    // add new license
                                    command.CommandText = Properties.MSResources.Sql_InsertLicense;
                                    command.Parameters.Clear();
                                    command.Parameters.AddWithValue("@machineId", machineId);
                                    command.Parameters.AddWithValue("@serialNumber", serialNumber);
                                    command.Parameters.AddWithValue("@expirationTime", expirationTime);
                                    command.Parameters.AddWithValue("@crc", newChecksum);
                                    command.ExecuteNonQuery();

                                    // A serial number with no stored row is accepted here without
                                    // comparing any user count.
                                    retState = LicenseErrorState.None;
                                }
                            }

                            // Commit covers both the update and the delete-plus-insert paths; on
                            // the refused path nothing was written and the commit changes nothing.
                            transaction.Commit();
                        }
                        catch (SqlException ex)
                        {
                            // Rollback undoes a partial delete-plus-insert or update before the
                            // error is wrapped.
                            transaction.Rollback();
                            throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, ex);
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, ex);
                }
            }

            return retState;
        }

        /// <summary>
        /// Unregister user with given serial number and machine ID from license database.
        /// </summary>
        /// <param name="machineId">The ID of the user's machine.</param>
        /// <param name="serialNumber">The serial number.</param>
        public void UnregisterLicense(String machineId, String serialNumber)
        {
            using (SqlConnection conn = new SqlConnection(this._connectionSetting.ConnectionString))
            {
                try
                {
                    conn.Open();

                    using (SqlCommand command = conn.CreateCommand())
                    {
                        // Matched on both machine id and serial number, without a transaction; the
                        // affected-row count is ignored, so a missing registration raises no
                        // error.
                        command.CommandText = Properties.MSResources.Sql_RemoveLicense;

                        command.Parameters.AddWithValue("@machineId", machineId);
                        command.Parameters.AddWithValue("@serialNumber", serialNumber);

                        command.ExecuteNonQuery();
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Gets the actually allocated user count from database.
        /// </summary>
        /// <returns>The actual user count.</returns>
        public Int32 DatabaseUserCount()
        {
            using (SqlConnection conn = new SqlConnection(this._connectionSetting.ConnectionString))
            {
                try
                {
                    conn.Open();

                    using (SqlCommand command = conn.CreateCommand())
                    {
                        command.CommandText = Properties.MSResources.Sql_SelectLicenseCount;

                        // Convert.ToInt32 turns a null scalar into 0 and accepts whatever numeric
                        // type the count statement returns.
                        return Convert.ToInt32(command.ExecuteScalar(), CultureInfo.InvariantCulture);
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        #endregion ILicenseDatabaseLayer implementation

        #region Utilities

        /// <summary>
        /// Updates the license container checksum in the database.
        /// </summary>
        /// <param name="command">The running SQL command.</param>
        private void UpdateLicenseContainerChecksum(SqlCommand command)
        {
            // Must run on the command enlisted in the open transaction, because the just-written
            // container changes are visible only inside that transaction until it commits.
            DatabaseResultList<ILicenseContainer> containers = this.SelectLicenseContainers(command);
            // Uses the same kind of inputs, the container list and the database id, as the check
            // in SelectLicenseContainers, so a freshly written crc2 matches what the next read
            // recomputes.
            Guid dbid = GetDatabaseId(command);
            Int32 checksum = Checksum.CalculateChecksum(containers.Results, dbid);
            
            // Only @crc2 is passed; the check in SelectLicenseContainers compares every row's crc2
            // against a single database-wide value.
            command.CommandText = Properties.MSResources.SqlUpdateLicenseContainerChecksum;
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@crc2", checksum);

            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Selects the license containers contained in the database.
        /// </summary>
        /// <param name="command">The running SQL command.</param>
        /// <returns>The license containers.</returns>
        private DatabaseResultList<ILicenseContainer> SelectLicenseContainers(SqlCommand command)
        {
            // Maps software id to that row's stored crc2; filled in the first pass over the rows
            // and read in the second pass.
            Dictionary<String, Int32> containerChecksums = new Dictionary<String, Int32>();
            List<ILicenseContainer> containers = new List<ILicenseContainer>();
            // Becomes false when any row fails the per-row or the database-wide check; the list is
            // still returned in full.
            Boolean valid = true;
            command.CommandText = Properties.MSResources.SqlSelectLicenseContainers;

            using (DataSet databaseSet = new DataSet())
            {
                databaseSet.Locale = CultureInfo.InvariantCulture;
                using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                {
                    adapter.Fill(databaseSet);
                }

                // Query database for license containers
                if (databaseSet.Tables.Count > 0)
                {
                    foreach (DataRow row in databaseSet.Tables[0].Rows)
                    {
                        // Each column is cast directly, so a null in any of them throws
                        // InvalidCastException; quantities must be bigint and licenseData a byte
                        // array.
                        LicenseContainer container = new LicenseContainer((String)row["softwareId"])
                        {
                            DatabaseId = (Int64)row["id"],
                            HostName = (String)row["hostName"],
                            Quantity = (Int64)row["quantity"],
                            ReportingQuantity = (Int64)row["reportingQuantity"],
                            LastUpdated = (DateTime)row["lastUpdated"],
                            BinaryData = (Byte[])row["licenseData"]
                        };

                        // Recomputes the per-row checksum from the fields just read; a mismatch
                        // flags this container but keeps it in the result.
                        Int32 actualCRC = Checksum.CalculateChecksum(container);
                        Int32 expectedCRC = (Int32)row["crc"];
                        if (actualCRC != expectedCRC)
                        {
                            container.DataIntegrity = DataIntegrityType.ChecksumInvalid;
                            valid = false;
                        }

                        // Only the first row per software id is kept; a later duplicate is
                        // dropped, though its per-row checksum failure has already cleared valid.
                        if (!containerChecksums.ContainsKey(container.SoftwareId))
                        {
                            Int32 crc2 = 0;

                            // When the result has no crc2 column the value is 0, which skips the
                            // database-wide check for that container.
                            if (databaseSet.Tables[0].Columns.Contains("crc2"))
                            {
                                crc2 = (Int32)row["crc2"];
                            }

                            containerChecksums.Add(container.SoftwareId, crc2);
                            containers.Add(container);
                        }
                    }
                }
            }

            // Check database checksum
            Guid databaseId = this.GetDatabaseId(command);
            // The expected value is built from the deduplicated list and the database id, which is
            // Guid.Empty when the id lookup failed.
            Int32 checksum = Checksum.CalculateChecksum(containers, databaseId);

            foreach (var container in containers)
            {
                Int32 containerChecksum = containerChecksums[container.SoftwareId];

                // A stored crc2 of 0 is skipped, as for a row just inserted by
                // AddOrUpdateContainer. During UpdateLicenseContainerChecksum the container set
                // has already changed, so other rows may be flagged here, but that caller uses
                // only the container list.
                if (containerChecksum != 0 && containerChecksum != checksum)
                {
                    container.DataIntegrity = DataIntegrityType.ChecksumInvalid;
                    valid = false;
                }
            }

            // The validity flag summarizes both checks across the whole list; callers get the
            // per-container flags through each container's DataIntegrity.
            return new DatabaseResultList<ILicenseContainer>(containers, valid);
        }

        /// <summary>
        /// Queries for a database id.
        /// </summary>
        /// <param name="command">The running SQL command.</param>
        /// <returns>The database id or <see cref="Guid.Empty"/> on error.</returns>
        private Guid GetDatabaseId(SqlCommand command)
        {
            try
            {
                // Parameters left by earlier statements on the shared command are cleared before
                // this select.
                command.CommandText = Properties.MSResources.SqlSelectDatabaseId;
                command.Parameters.Clear();

                using (DataSet databaseSet = new DataSet())
                {
                    databaseSet.Locale = CultureInfo.InvariantCulture;
                    using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                    {
                        adapter.Fill(databaseSet);
                    }

                    if (databaseSet.Tables.Count > 0)
                    {
                        // Returns on the first row; an empty table falls through to Guid.Empty.
                        foreach (DataRow row in databaseSet.Tables[0].Rows)
                        {
                            String text = (String)row["dbid"];
                            // new Guid(string) throws FormatException for text it cannot parse;
                            // the catch below turns that, like any other exception in this block,
                            // into Guid.Empty.
                            Guid databaseId = new Guid(text);
                            return databaseId;
                        }
                    }
                }
            }
            catch(Exception)
            {
                //if retrieving system database fails, return empty guid
            }
            // Reached when the select returns no table or no row, or when any exception was caught
            // above.
            return Guid.Empty;
        }

        #endregion Utilities
    } // SqlServerLicenseLayer
} // Jalvirio.Fdm.Database.SqlServerAdapter
