/*
 * Stores and checks license data in PostgreSQL for three kinds of records: license containers,
 * usage entries per host and user, and serial-number registrations tied to a machine id. Every
 * public member opens its own connection from the configured connection string. The write paths
 * run their statements in one ReadCommitted transaction on a single reused command, and they start
 * with a lock statement from PGResources. Each row carries a checksum from Checksum that is
 * recomputed when the row is read. Containers also share a table-wide checksum, which
 * UpdateLicenseContainerChecksum rebuilds through SelectLicenseContainers and GetDatabaseId before
 * the write commits. Npgsql failures and InvalidOperationException are rethrown as
 * DatabaseException with the resource error text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Npgsql;

namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
{
    /// <summary>
    /// Implements data access logic for database of type Postgre
    /// </summary>
    internal class PostgreLicenseLayer : ILicenseDatabaseLayer
    {
        /// <summary>
        /// Age in minutes after which a usage row counts as stale. AddOrUpdateLicense treats a row
        /// as expired when its lastUpdated plus this value is earlier than the current time. It
        /// also passes current time minus this value as the cutoff for pruning before it counts
        /// usage.
        /// </summary>
        const int LICENSE_USAGE_EXPIRATION_IN_MINUTES = 15;
        /// <summary>
        /// Only the connection string is kept. No connection lives between calls, so each member
        /// builds, opens and disposes its own NpgsqlConnection.
        /// </summary>
        private readonly IDatabaseConnectionSetting _connectionSetting;

        /// <summary>
        /// Initializes a new instance of the <see cref="PostgreLicenseLayer"/> class.
        /// </summary>
        /// <param name="connectionSetting">The connection setting.</param>
        public PostgreLicenseLayer(IDatabaseConnectionSetting connectionSetting)
        {
            _connectionSetting = connectionSetting;
        }

        /// <summary>
        /// Adds or updates the container.
        /// </summary>
        /// <param name="container">The container.</param>
        public void AddOrUpdateContainer(ILicenseContainer container)
        {
            // Inserts the container when no row matches its SoftwareId and otherwise overwrites
            // the matching row. It then refreshes the table-wide checksum, and all of it commits
            // together or is rolled back.
            using (NpgsqlConnection sqlCon = new NpgsqlConnection(_connectionSetting.ConnectionString))
            {
                try
                {
                    // Opening happens inside the outer try, so a failed connect is wrapped in
                    // DatabaseException like any later failure.
                    sqlCon.Open();

                    // The lock statement, the existence check, the write and the checksum refresh
                    // share this transaction, so they commit or roll back as one unit.
                    using (Npgsql.NpgsqlTransaction transaction = sqlCon.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
                    {
                        using (NpgsqlCommand command = sqlCon.CreateCommand())
                        {
                            // The command keeps this transaction for every later CommandText,
                            // including the statements the private helpers run on this same
                            // command.
                            command.Transaction = transaction;

                            try
                            {
                                // The lock statement runs first, ahead of the read-then-write
                                // sequence below. It binds no parameters, so the collection is
                                // still empty when @softwareId is added next.
                                command.CommandText = Properties.PGResources.SqlLockLicenseContainerTable;
                                command.ExecuteNonQuery();

                                command.CommandText = Properties.PGResources.SqlSelectLicenseContainerById;
                                command.Parameters.AddWithValue("@softwareId", container.SoftwareId);
                                // ExecuteScalar returns null when the select yields no row, and
                                // that null sends control to the insert branch. Otherwise the
                                // first column is cast to long as the existing row id.
                                object idObj = command.ExecuteScalar();

                                if (idObj == null)
                                {
                                    // Insert
                                    command.CommandText = Properties.PGResources.SqlInsertLicenseContainer;
                                    // Parameters build up on the reused command, so they are
                                    // cleared before the insert binds its own set.
                                    command.Parameters.Clear();
                                    command.Parameters.AddWithValue("@softwareId", container.SoftwareId);
                                    command.Parameters.AddWithValue("@hostName", container.HostName);
                                    command.Parameters.AddWithValue("@quantity", container.Quantity);
                                    command.Parameters.AddWithValue("@reportingQuantity", container.ReportingQuantity);
                                    command.Parameters.AddWithValue("@lastUpdated", container.LastUpdated);
                                    command.Parameters.AddWithValue("@licenseData", container.BinaryData);
                                    // Row checksum over the container's fields.
                                    // SelectLicenseContainers later rebuilds it from the stored
                                    // columns and compares the two.
                                    command.Parameters.AddWithValue("@crc", Checksum.CalculateChecksum(container));
                                    command.Parameters.AddWithValue("@crc2", 0); // crc2 is never calculated on containers-level, only on table-level.

                                    // The insert runs as a scalar, and its result is taken as the
                                    // new row's id and written back onto the caller's container
                                    // object. DataIntegrity is then set to OriginalData for that
                                    // object.
                                    container.DatabaseId = (long)command.ExecuteScalar();
                                    container.DataIntegrity = DataIntegrityType.OriginalData;
                                }
                                else
                                {
                                    // Update
                                    long id = (long)idObj;
                                    // The update binds only quantity, reporting quantity, time,
                                    // data, checksum and @id. SoftwareId and HostName are not
                                    // rebound here, so a HostName change on an existing container
                                    // is not passed to the database.
                                    command.CommandText = Properties.PGResources.SqlUpdateLicenseContainer;
                                    command.Parameters.Clear();
                                    command.Parameters.AddWithValue("@quantity", container.Quantity);
                                    command.Parameters.AddWithValue("@reportingQuantity", container.ReportingQuantity);
                                    command.Parameters.AddWithValue("@lastUpdated", container.LastUpdated);
                                    command.Parameters.AddWithValue("@licenseData", container.BinaryData);
                                    command.Parameters.AddWithValue("@crc", Checksum.CalculateChecksum(container));
                                    command.Parameters.AddWithValue("@id", id);
                                    command.ExecuteNonQuery();
                                }

                                // Must run after the insert or update so the table-wide checksum
                                // is computed over the new data. It reuses this command and
                                // therefore this transaction.
                                UpdateLicenseContainerChecksum(command);

                                // Commit comes only after the checksum refresh, so a failure in
                                // the refresh rolls back the container write as well.
                                transaction.Commit();
                            }
                            catch(NpgsqlException exception)
                            {
                                // Rollback discards the partial writes before the error is
                                // wrapped. The outer catches cover failures from Open and
                                // BeginTransaction, which happen outside this inner try.
                                transaction.Rollback();
                                throw new DatabaseException(Properties.PGResources.Txt_DatabaseError, exception);
                            }
                        }
                    }
                }
                catch (NpgsqlException exception)
                {
                    // Failures outside the inner try, such as opening the connection or starting
                    // the transaction, are wrapped in the same way.
                    throw new DatabaseException(Properties.PGResources.Txt_DatabaseError, exception);
                }
                catch (InvalidOperationException exception)
                {
                    // InvalidOperationException is wrapped as well, so callers see one exception
                    // type for both kinds of failure.
                    throw new DatabaseException(Properties.PGResources.Txt_DatabaseError, exception);
                }
            }
        }

        /// <summary>
        /// Removes the container from database.
        /// </summary>
        /// <param name="softwareId">The software id.</param>
        public void RemoveContainer(string softwareId)
        {
            // Deletes the container rows for one SoftwareId and rebuilds the table-wide checksum
            // over the rows that remain, all in one transaction.
            using (NpgsqlConnection sqlCon = new NpgsqlConnection(_connectionSetting.ConnectionString))
            {
                try
                {
                    sqlCon.Open();

                    // The delete and the checksum refresh share this transaction, so a failed
                    // refresh also undoes the delete.
                    using (Npgsql.NpgsqlTransaction transaction = sqlCon.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
                    {
                        using (NpgsqlCommand command = sqlCon.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                command.CommandText = Properties.PGResources.SqlLockLicenseContainerTable;
                                command.ExecuteNonQuery();

                                command.CommandText = Properties.PGResources.SqlDeleteLicenseContainer;
                                command.Parameters.AddWithValue("@softwareId", softwareId);
                                // The affected row count is not checked. An unknown SoftwareId
                                // deletes nothing, and the checksum refresh still runs and
                                // rewrites crc2 over the unchanged set.
                                command.ExecuteNonQuery();

                                // The refresh replaces the command text and parameters, so it must
                                // come after the delete has run.
                                UpdateLicenseContainerChecksum(command);
                            }
                            catch (NpgsqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Properties.PGResources.Txt_DatabaseError, ex);
                            }
                        }
                        // Commit runs after the command's using block but inside the
                        // transaction's. An exception from Commit goes to the outer catches rather
                        // than to the inner catch that calls Rollback.
                        transaction.Commit();
                    }
                }
                catch (NpgsqlException exception)
                {
                    throw new DatabaseException(Properties.PGResources.Txt_DatabaseError, exception);
                }
                catch (InvalidOperationException exception)
                {
                    throw new DatabaseException(Properties.PGResources.Txt_DatabaseError, exception);
                }
            }
        }


        /// <summary>
        /// Gets the containers.
        /// </summary>
        /// <value>The containers.</value>
        public DatabaseResultList<ILicenseContainer> Containers
        {
            get
            {
                // Reads all containers with no transaction and no lock statement. The result
                // carries a DataIntegrity flag on each container and an overall validity flag,
                // both set by SelectLicenseContainers.
                using (NpgsqlConnection sqlCon = new NpgsqlConnection(_connectionSetting.ConnectionString))
                {
                    try
                    {
                        sqlCon.Open();

                        using (NpgsqlCommand command = sqlCon.CreateCommand())
                        {
                            // Returning inside the using blocks still disposes the command and the
                            // connection, which is fine because SelectLicenseContainers has
                            // already copied the rows into its own list.
                            return SelectLicenseContainers(command);
                        }
                    }
                    catch (NpgsqlException exception)
                    {
                        throw new DatabaseException(Properties.PGResources.Txt_DatabaseError, exception);
                    }
                    catch (InvalidOperationException exception)
                    {
                        throw new DatabaseException(Properties.PGResources.Txt_DatabaseError, exception);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the or updates the license.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="product">The product.</param>
        /// <param name="hostName">Name of the host.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="currentTime">The current time.</param>
        /// <returns></returns>
        public LicenseErrorState AddOrUpdateLicense(ILicenseContainer container, Product product, string hostName, string userName, DateTime currentTime)
        {
            // Cache license data
            int crc = Checksum.CalculateChecksum(container, hostName, userName, product, currentTime);
            // Starts as a refusal, and every path that completes below sets it explicitly. The crc
            // just above is computed with currentTime, which matches the lastUpdated written with
            // it, so a later call can verify the row from its own stored time.
            LicenseErrorState licenseState = LicenseErrorState.MaxLicensesUsed;

            using (NpgsqlConnection sqlCon = new NpgsqlConnection(_connectionSetting.ConnectionString))
            {
                try
                {
                    // The connection is opened inside the outer try, so connection failures also
                    // surface as DatabaseException.
                    sqlCon.Open();

                    using (Npgsql.NpgsqlTransaction transaction = sqlCon.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
                    {
                        using (NpgsqlCommand command = sqlCon.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                // The lock statement for the usage table runs first in the
                                // transaction, before the lookup by container, host, user and
                                // product.
                                command.CommandText = Properties.PGResources.SqlLockLicenseUsageTable;
                                command.ExecuteNonQuery();

                                command.CommandText = Properties.PGResources.SqlSelectExistingLicenseUsage;
                                command.Parameters.AddWithValue("@licenseContainerRef", container.DatabaseId);
                                command.Parameters.AddWithValue("@hostName", hostName);
                                command.Parameters.AddWithValue("@userName", userName);
                                // Product is passed as its enum value cast to byte, both here and
                                // in every later usage statement, so lookups, counts and inserts
                                // use the same representation.
                                command.Parameters.AddWithValue("@product", (byte)product);
                                
                                // Stays true when no row exists or when the found row has just
                                // been deleted, which sends control to the prune, count and insert
                                // path. Only a valid, unexpired row clears it.
                                bool ifWeRunThisAddToDatabase = true;

                                using (System.Data.DataSet dataSet = new System.Data.DataSet())
                                {
                                    dataSet.Locale = CultureInfo.InvariantCulture; // All database servers work with this Culture/Locale.

                                    using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(command))
                                    {
                                        dataAdapter.Fill(dataSet);
                                    }

                                    // Only the first returned row is examined. Any further rows
                                    // for the same key are neither checked nor changed here.
                                    if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                                    {
                                        System.Data.DataRow row = dataSet.Tables[0].Rows[0];

                                        // These casts expect non-NULL columns of exactly these
                                        // types. A mismatch throws InvalidCastException, which
                                        // none of the catches in this method handle.
                                        DateTime lastUpdated = (DateTime)row["lastUpdated"];
                                        long id = (long)row["id"];
                                        int licenseUsageCrc = (int)row["crc"];
                                        // The expected checksum is rebuilt from the row's own
                                        // lastUpdated, because that time was part of the checksum
                                        // when the row was written. A row whose time or key fields
                                        // changed elsewhere will not match.
                                        int calculatedLicenseUsageCrc = Checksum.CalculateChecksum(container, hostName, userName, product, lastUpdated);

                                        bool crcOk = licenseUsageCrc == calculatedLicenseUsageCrc;
                                        // Example: a lastUpdated of 10:00 gives a limit of 10:15.
                                        // A currentTime of 10:16 counts as expired, while exactly
                                        // 10:15 does not, because the comparison is strict.
                                        bool expired = lastUpdated.AddMinutes(LICENSE_USAGE_EXPIRATION_IN_MINUTES) < currentTime;

                                        // A tampered or stale row is deleted rather than renewed,
                                        // so this caller must then win a slot through the count
                                        // check like a new user.
                                        if (!crcOk || expired)
                                        {
                                            // Remove old entry. We know that the row exists in the database
                                            command.CommandText = Properties.PGResources.SqlRemoveLicenseUsageById;
                                            // The delete binds only @id, so it removes exactly the
                                            // row that was read.
                                            command.Parameters.Clear();
                                            command.Parameters.AddWithValue("@id", id);
                                            command.ExecuteNonQuery();
                                        }
                                        else
                                        {
                                            // Update license.
                                            command.CommandText = Properties.PGResources.SqlUpdateLicenseUsageById;
                                            // Renewing writes lastUpdated and the checksum
                                            // computed for currentTime together, which keeps the
                                            // pair consistent for the next check.
                                            command.Parameters.Clear();
                                            command.Parameters.AddWithValue("@lastUpdated", currentTime);
                                            command.Parameters.AddWithValue("@crc", crc);
                                            command.Parameters.AddWithValue("@id", id);
                                            command.ExecuteNonQuery();
                                            // The slot already belongs to this host, user and
                                            // product, so no count check is made and the state is
                                            // success.
                                            licenseState = LicenseErrorState.Successful;
                                            ifWeRunThisAddToDatabase = false;
                                        }
                                    }

                                    if (ifWeRunThisAddToDatabase)
                                    {
                                        // Example: a currentTime of 10:30 gives a cutoff of 10:15.
                                        DateTime earlyTime = currentTime.AddMinutes(-LICENSE_USAGE_EXPIRATION_IN_MINUTES);

                                        // remove outdated licenses
                                        command.CommandText = Properties.PGResources.SqlDeleteLiceneseUsageOutdated;
                                        command.Parameters.Clear();
                                        command.Parameters.AddWithValue("@lastUpdated", earlyTime);
                                        // Only @lastUpdated is bound, so this prune is not
                                        // narrowed by container, host or product parameters.
                                        // Whatever the statement's time filter covers is cleared
                                        // before counting.
                                        command.ExecuteNonQuery();

                                        // Count the number of valid licenses
                                        command.CommandText = Properties.PGResources.SqlCountLicenseUsage;
                                        command.Parameters.Clear();
                                        command.Parameters.AddWithValue("@licenseContainerRef", container.DatabaseId);
                                        command.Parameters.AddWithValue("@product", (byte)product);
                                        // Convert.ToInt32 converts whatever numeric type the count
                                        // query returns, using the invariant culture, and turns a
                                        // null scalar into 0.
                                        int count = Convert.ToInt32(command.ExecuteScalar(), CultureInfo.InvariantCulture);

                                        // Add-in usage is capped by Quantity and reporting usage
                                        // by ReportingQuantity. Example: with Quantity 5, five
                                        // live rows cause a refusal, while four let this call
                                        // insert the fifth. Any other product value skips both
                                        // caps and is always inserted.
                                        if (product.Equals(Product.AddinSoftware) && count >= container.Quantity)
                                        {
                                            licenseState = LicenseErrorState.MaxLicensesUsed;
                                        }
                                        else if (product.Equals(Product.Reporting) && count >= container.ReportingQuantity)
                                        {
                                            licenseState = LicenseErrorState.MaxLicensesUsed;
                                        }
                                        else
                                        {
                                            // Add license
                                            command.CommandText = Properties.PGResources.SqlInsertLicenseUsage;
                                            command.Parameters.Clear();
                                            command.Parameters.AddWithValue("@licenseContainerRef", container.DatabaseId);                                            
                                            command.Parameters.AddWithValue("@hostName", hostName);
                                            command.Parameters.AddWithValue("@userName", userName);
                                            command.Parameters.AddWithValue("@product", (byte)product);
                                            command.Parameters.AddWithValue("@lastUpdated", currentTime);
                                            command.Parameters.AddWithValue("@crc", crc);
                                            // The new row stores the crc computed from
                                            // currentTime, the same time it is written with as
                                            // lastUpdated.
                                            command.ExecuteNonQuery();
                                            licenseState = LicenseErrorState.Successful;
                                        }
                                    }
                                }

                                // The commit also keeps the delete of a stale or tampered row and
                                // the prune, so even a refused request leaves those removals in
                                // place.
                                transaction.Commit();
                            }
                            catch (NpgsqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Properties.PGResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (NpgsqlException exception)
                {
                    throw new DatabaseException(Properties.PGResources.Txt_DatabaseError, exception);
                }
                catch (InvalidOperationException exception)
                {
                    throw new DatabaseException(Properties.PGResources.Txt_DatabaseError, exception);
                }
            }

            // Returned after the using block, so the connection has already been closed.
            return licenseState;
        }
         
        /// <summary>
        /// Removes the license.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <param name="hostName">Name of the host.</param>
        /// <param name="userName">Name of the user.</param>
        public void RemoveLicense(Product product, string hostName, string userName)
        {
            // Removes usage by host, user and product in a single statement, with no transaction,
            // lock statement or container parameter. Deleting nothing is not reported.
            using (NpgsqlConnection sqlCon = new NpgsqlConnection(_connectionSetting.ConnectionString))
            {
                try
                {
                    sqlCon.Open();

                    using (NpgsqlCommand command = sqlCon.CreateCommand())
                    {
                        command.CommandText = Properties.PGResources.SqlRemoveLicenseUsage;
                        command.Parameters.AddWithValue("@hostName", hostName);
                        command.Parameters.AddWithValue("@userName", userName);
                        command.Parameters.AddWithValue("@product", (byte)product);

                        command.ExecuteNonQuery();
                    }
                }
                catch (NpgsqlException exception)
                {
                    throw new DatabaseException(Properties.PGResources.Txt_DatabaseError, exception);
                }
                catch (InvalidOperationException exception)
                {
                    throw new DatabaseException(Properties.PGResources.Txt_DatabaseError, exception);
                }
            }
        }

        /// <summary>
        /// Registers the license, but only if previous license (the same machine) does not exists or has expired.
        /// </summary>
        /// <param name="machineId">The machine id.</param>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="expirationTime">The expiration time.</param>
        /// <returns></returns>
        public LicenseErrorState RegisterLicense(string machineId, string serialNumber, DateTime expirationTime)
        {
            // Defaults to failure. That value is returned unchanged when the serial number is held
            // by another machine and its stored expiry has not passed.
            LicenseErrorState licenseState = LicenseErrorState.LicenseExpiredOrMaxDevicesReached;
            // The checksum covers the machine id, the serial number and the new expiration time.
            // It is recomputed below if the machine id gets replaced.
            int crc = Checksum.CalculateChecksum(machineId, serialNumber, expirationTime);

            using (NpgsqlConnection sqlCon = new NpgsqlConnection(_connectionSetting.ConnectionString))
            {
                try
                {
                    // Open sits inside the outer try, so connection errors are wrapped in
                    // DatabaseException.
                    sqlCon.Open();

                    using (Npgsql.NpgsqlTransaction transaction = sqlCon.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
                    {
                        using (NpgsqlCommand command = sqlCon.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                // The lock statement for the license table runs first, before the
                                // serial-number lookup and any write.
                                command.CommandText = Properties.PGResources.Sql_LockLicenseTable;
                                command.ExecuteNonQuery();

                                command.CommandText = Properties.PGResources.Sql_SelectLicense;
                                command.Parameters.AddWithValue("@serialNumber", serialNumber);


                                using (System.Data.DataSet dataSet = new System.Data.DataSet())
                                {
                                    dataSet.Locale = CultureInfo.InvariantCulture; // All database servers work with this Culture/Locale.

                                    using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(command))
                                    {
                                        dataAdapter.Fill(dataSet);
                                    }

                                    // A row here means the serial number is already registered,
                                    // and only its first row is used. With no row, the else branch
                                    // clears this machine id and inserts a new registration.
                                    if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                                    {
                                        System.Data.DataRow row = dataSet.Tables[0].Rows[0];

                                        string dbMachineId = (string)row["machineId"];
                                        // Fallback for a NULL expirationTime: a fixed date far in
                                        // the past. It is always earlier than DateTime.Now, so
                                        // such a row counts as expired.
                                        DateTime dbExpirationTime = new DateTime(1800, 12, 1);

                                        if (!row.IsNull("expirationTime"))
                                        {
                                            dbExpirationTime = (DateTime)row["expirationTime"];
                                        }
                                        long id = (long)row["id"];
                                        int licenseUsageCrc = 0;
                                        // A NULL crc leaves crcExist false and skips the integrity
                                        // check entirely, so a row without a checksum is accepted.
                                        bool crcExist = false;

                                        if (!row.IsNull("crc"))
                                        {
                                            licenseUsageCrc = (int)row["crc"];
                                            crcExist = true;
                                        }

                                        // Ok if the machineId is the same
                                        // Also OK if previous license has expired.
                                        if (String.Compare(dbMachineId, machineId, StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            // Machine ids compare ordinally and ignore case, so
                                            // the same id in different letter case counts as the
                                            // same machine.
                                            licenseState = LicenseErrorState.Successful;
                                        }
                                        else if (dbExpirationTime < DateTime.Now)
                                        {
                                            // Expiry is judged against the local DateTime.Now, not
                                            // against the expirationTime argument. Example: a
                                            // stored expiry from yesterday lets a different
                                            // machine take over the serial number.
                                            licenseState = LicenseErrorState.Successful;
                                        }

                                        if (licenseState == LicenseErrorState.Successful)
                                        {
                                            // Checks the stored checksum against the stored
                                            // machine id and expiration, not the incoming ones. On
                                            // a mismatch the row is still rewritten, but with a
                                            // random machine id and a checksum for it, and the
                                            // caller gets failure. The row then no longer matches
                                            // the calling machine.
                                            if (crcExist && licenseUsageCrc != Checksum.CalculateChecksum(dbMachineId, serialNumber, dbExpirationTime))
                                            {
                                                // The GUID uses format N, 32 hex digits with no
                                                // hyphens, and the invariant culture.
                                                machineId = Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture);
                                                crc = Checksum.CalculateChecksum(machineId, serialNumber, expirationTime);
                                                licenseState = LicenseErrorState.LicenseExpiredOrMaxDevicesReached;
                                            }

                                            // Update license usage
                                            command.CommandText = Properties.PGResources.Sql_UpdateLicense;
                                            command.Parameters.Clear();
                                            command.Parameters.AddWithValue("@machineId", machineId);
                                            command.Parameters.AddWithValue("@serialNumber", serialNumber);
                                            // The new expirationTime argument is stored, so a
                                            // successful takeover or re-registration extends the
                                            // expiry to whatever the caller passed.
                                            command.Parameters.AddWithValue("@expirationTime", expirationTime);
                                            command.Parameters.AddWithValue("@crc", crc);
                                            command.Parameters.AddWithValue("@id", id);
                                            // Updates by @id, replacing machine id, serial number,
                                            // expiration and checksum on the row that was read.
                                            command.ExecuteNonQuery();
                                        }
                                    }
                                    else
                                    {
                                        // Remove old instances of license with the DeviceId.
                                        command.CommandText = Properties.PGResources.Sql_RemoveLicenseByMachineId;
                                        command.Parameters.Clear();
                                        command.Parameters.AddWithValue("@machineId", machineId);
                                        // Only @machineId is bound, so this removal is keyed by
                                        // machine alone, whatever serial numbers those rows hold.
                                        command.ExecuteNonQuery();

                                        // Add license
                                        command.CommandText = Properties.PGResources.Sql_InsertLicense;
                                        command.Parameters.Clear();
                                        command.Parameters.AddWithValue("@machineId", machineId);
                                        command.Parameters.AddWithValue("@serialNumber", serialNumber);
                                        command.Parameters.AddWithValue("@expirationTime", expirationTime);
                                        command.Parameters.AddWithValue("@crc", crc);
                                        command.ExecuteNonQuery();
                                        // An unregistered serial number always succeeds, because
                                        // no count of registrations is checked on this path.
                                        licenseState = LicenseErrorState.Successful;
                                    }
                                }
                                // The commit also keeps the rewrite with a random machine id from
                                // the mismatch path, even though failure is returned.
                                transaction.Commit();
                            }
                            catch (NpgsqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Properties.PGResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (NpgsqlException exception)
                {
                    throw new DatabaseException(Properties.PGResources.Txt_DatabaseError, exception);
                }
                catch (InvalidOperationException exception)
                {
                    throw new DatabaseException(Properties.PGResources.Txt_DatabaseError, exception);
                }
            }
            return licenseState;
        }

        /// <summary>
        /// Unregisters the license.
        /// </summary>
        /// <param name="machineId">The machine id.</param>
        /// <param name="serialNumber">The serial number.</param>
        public void UnregisterLicense(string machineId, string serialNumber)
        {
            using (NpgsqlConnection sqlCon = new NpgsqlConnection(_connectionSetting.ConnectionString))
            {
                try
                {
                    // The connection opens inside the try, so its failures are wrapped in
                    // DatabaseException.
                    sqlCon.Open();

                    using (NpgsqlCommand command = sqlCon.CreateCommand())
                    {
                        command.CommandText = Properties.PGResources.Sql_RemoveLicense;
                        command.Parameters.AddWithValue("@machineId", machineId);
                        command.Parameters.AddWithValue("@serialNumber", serialNumber);

                        // A single delete keyed by both machine id and serial number, with no
                        // transaction and no lock statement. Nothing reports whether a row
                        // matched.
                        command.ExecuteNonQuery();
                    }
                }
                catch (NpgsqlException exception)
                {
                    throw new DatabaseException(Properties.PGResources.Txt_DatabaseError, exception);
                }
                catch (InvalidOperationException exception)
                {
                    throw new DatabaseException(Properties.PGResources.Txt_DatabaseError, exception);
                }
            }
        }

        /// <summary>
        /// Databases the user count.
        /// </summary>
        /// <returns>Number of Max Users</returns>
        public int DatabaseUserCount()
        {
            using (NpgsqlConnection sqlCon = new NpgsqlConnection(_connectionSetting.ConnectionString))
            {
                try
                {
                    sqlCon.Open();

                    using (NpgsqlCommand command = sqlCon.CreateCommand())
                    {
                        command.CommandText = Properties.PGResources.Sql_SelectLicenseCount;
                        // The count query's scalar is converted with the invariant culture, and a
                        // null scalar becomes 0 through Convert.ToInt32.
                        return Convert.ToInt32(command.ExecuteScalar(), CultureInfo.InvariantCulture);
                    }
                }
                catch (NpgsqlException exception)
                {
                    throw new DatabaseException(Properties.PGResources.Txt_DatabaseError, exception);
                }
                catch (InvalidOperationException exception)
                {
                    throw new DatabaseException(Properties.PGResources.Txt_DatabaseError, exception);
                }
            }
        }


        #region Private Methods

        /// <summary>
        /// Updates the license container checksum.
        /// </summary>
        /// <param name="command">The command.</param>
        private void UpdateLicenseContainerChecksum(NpgsqlCommand command)
        {
            // Get all data
            DatabaseResultList<ILicenseContainer> containers = SelectLicenseContainers(command);

            // Get database id
            Guid id = GetDatabaseId(command);

            // Update crc
            int crc2 = Checksum.CalculateChecksum(containers.Results, id);

            // Update database.
            command.CommandText = Properties.PGResources.SqlUpdateLicenseContainerChecksum;
            // SelectLicenseContainers and GetDatabaseId have already replaced the text and
            // parameters on this shared command, so the update must clear and rebind after them.
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@crc2", crc2);
            // Only @crc2 is bound, so the statement text decides which rows receive it. It runs
            // inside whatever transaction the caller set on the command.
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Selects the license containers and check checksums.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns></returns>
        private DatabaseResultList<ILicenseContainer> SelectLicenseContainers(NpgsqlCommand command)
        {
            // Maps each SoftwareId to the crc2 stored on the first row seen for it. The same map
            // serves as the set used to skip later rows with that id.
            Dictionary<string, int> crcDictionary = new Dictionary<string, int>();
            List<ILicenseContainer> containers = new List<ILicenseContainer>();
            // Set to false by any failed row checksum or table checksum, including rows that are
            // later skipped as duplicates and not returned.
            bool isValid = true;

            command.CommandText = Properties.PGResources.SqlSelectLicenseContainers;
            // Clearing is needed because callers pass a command that still holds the parameters of
            // their earlier statements.
            command.Parameters.Clear();

            using (System.Data.DataSet dataSet = new System.Data.DataSet())
            {
                dataSet.Locale = CultureInfo.InvariantCulture; // All database servers work with this Culture/Locale.

                using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(command))
                {
                    dataAdapter.Fill(dataSet);
                }

                // With no result table the list stays empty. The table-level check below still
                // runs, but with no containers it has nothing to flag.
                if (dataSet.Tables.Count > 0)
                {
                    foreach (System.Data.DataRow row in dataSet.Tables[0].Rows)
                    {
                        // Each cast expects a non-NULL value of that exact type. The container is
                        // built before its checksum so the check uses exactly the values that were
                        // read.
                        LicenseContainer container = new LicenseContainer((string)row["softwareId"])
                        {
                            DatabaseId = (long)row["id"],
                            HostName = (string)row["hostName"],
                            Quantity = (long)row["quantity"],
                            ReportingQuantity = (long)row["reportingQuantity"],
                            LastUpdated = (DateTime)row["lastUpdated"],
                            BinaryData = (byte[])row["licenseData"],
                        };

                        int checksum = Checksum.CalculateChecksum(container);

                        int storedChecksum = (int)row["crc"];

                        // Per-row check: the checksum rebuilt from the read fields must equal the
                        // stored crc, otherwise the container is flagged Error.
                        if (checksum != storedChecksum)
                        {
                            container.DataIntegrity = DataIntegrityType.Error;
                            isValid = false;
                        }

                        // If we already have found a container with the same Software Id we should not
                        // read anymore containers with the same software id.
                        if (!crcDictionary.ContainsKey(container.SoftwareId))
                        {
                            int tableChecksum = 0;

                            // A missing column leaves the value at 0, which the table-level check
                            // below treats as not set.
                            if (dataSet.Tables[0].Columns.Contains("crc2")) // If it is an Old Database we do not have this column.
                            {
                                tableChecksum = (int)row["crc2"];
                            }

                            // Only the first row for each SoftwareId is kept, in the order the
                            // select returned them. Later rows with that id have still gone
                            // through the per-row check above.
                            crcDictionary.Add(container.SoftwareId, tableChecksum);
                            containers.Add(container);
                        }
                    }
                }
            }

            // Check total
            Guid id = GetDatabaseId(command);
            // One combined checksum over all kept containers and the database id. Every container
            // is compared against this same value.
            int calculatedChecksum = Checksum.CalculateChecksum(containers, id);

            foreach (ILicenseContainer licenseContainer in containers)
            {
                int storedChecksum = crcDictionary[licenseContainer.SoftwareId];

                // A stored crc2 of 0 skips the comparison, whether it was written at insert or
                // read from a schema without the column. Any other stored value must equal the
                // calculated one, or that container is flagged Error.
                if (storedChecksum != 0 && storedChecksum != calculatedChecksum)
                {
                    licenseContainer.DataIntegrity = DataIntegrityType.Error;
                    isValid = false;
                }
            }

            // isValid sums up both checks so callers can test a single flag, while each container
            // keeps its own DataIntegrity.
            return new DatabaseResultList<ILicenseContainer>(containers, isValid);
        }

        /// <summary>
        /// Gets the database id.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns></returns>
        private Guid GetDatabaseId(NpgsqlCommand command)
        {
            string databaseId;

            try
            {
                // Reuses the caller's command, and with it the caller's transaction, replacing its
                // text and parameters.
                command.CommandText = Properties.PGResources.SqlSelectDatabaseId;
                command.Parameters.Clear();

                using (System.Data.DataSet dataSet = new System.Data.DataSet())
                {
                    dataSet.Locale = CultureInfo.InvariantCulture; // All database servers work with this Culture/Locale.

                    using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(command))
                    {
                        dataAdapter.Fill(dataSet);
                    }

                    if (dataSet.Tables.Count > 0)
                    {
                        foreach (System.Data.DataRow row in dataSet.Tables[0].Rows)
                        {
                            // Only the first row is used: the loop returns on its first pass after
                            // parsing dbid as a Guid.
                            databaseId = (string)row["dbid"];
                            return new Guid(databaseId);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Reached when there is no table or no row. It is also reached after any exception in
            // the try, such as a NULL dbid or a string that is not a Guid, because the catch
            // discards the exception and Guid.Empty is returned instead.
            return Guid.Empty;
        }
        #endregion
    }
}
