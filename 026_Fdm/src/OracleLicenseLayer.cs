/*
 * Stores and checks licensing records in an Oracle database: license containers, per-user usage
 * checkouts, and serial registrations bound to a machine. Each public operation opens its own
 * connection from the shared connection setting. The write paths run inside a ReadCommitted
 * transaction: they run a table statement first, then read, decide, write, and either commit or
 * roll back. Rows written here carry a checksum from Checksum, and reads recompute it to spot rows
 * that were changed outside this code. Container writes end with UpdateLicenseContainerChecksum,
 * which rereads all containers through SelectLicenseContainers and GetDatabaseId and stores one
 * checksum for the whole set; Oracle and invalid-operation failures come back as DatabaseException
 * with the original kept as inner exception.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.OracleAdapter.Properties;

using Oracle.DataAccess.Client;
using Oracle.DataAccess.Types;

namespace Jalvirio.Fdm.Database.OracleAdapter
{
    /// <summary>
    ///     Class representing the license layer for database adapters using the Oracle library.
    /// </summary>
    internal class OracleLicenseLayer : ILicenseDatabaseLayer
    {
        /// <summary>
        ///     License usage expires after this amount of minutes.
        /// </summary>
        private const int LICENSE_USAGE_EXPIRATION_IN_MINUTES = 15;

        /// <summary>
        ///     The connection setting used for licensing tables.
        /// </summary>
        private readonly IDatabaseConnectionSetting _connectionSetting;

        /// <summary>
        ///     Initializes a new instance of the <see cref="OracleLicenseLayer" /> class.
        /// </summary>
        /// <param name="connectionSetting">The connection setting used for licensing tables.</param>
        public OracleLicenseLayer(IDatabaseConnectionSetting connectionSetting)
        {
            // Only the ConnectionString of this setting is used, and it is read fresh at the start
            // of every operation, so each call builds its connection from the current value.
            this._connectionSetting = connectionSetting;
        }

        #region Methods

        /// <summary>
        ///     Adds or updates the license container.
        /// </summary>
        /// <param name="container">The license container to add/update.</param>
        public void AddOrUpdateContainer(ILicenseContainer container)
        {
            // Each call gets its own connection, and the using block disposes it at the end,
            // including when an exception is rethrown below.
            using (var dbConnection = new OracleConnection(this._connectionSetting.ConnectionString))
            {
                try
                {
                    // Open sits inside the outer try so that a failure to connect also comes back
                    // as DatabaseException.
                    dbConnection.Open();

                    // One ReadCommitted transaction covers the table statement, the lookup, the
                    // insert or update and the checksum refresh, so they commit together or the
                    // rollback undoes them together.
                    using (OracleTransaction dbTransaction = dbConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (OracleCommand dbCommand = dbConnection.CreateCommand())
                        {
                            // Binding the command to the transaction puts every statement below
                            // into it, including those run by the helpers that reuse this same
                            // command.
                            dbCommand.Transaction = dbTransaction;

                            try
                            {
                                // This resource statement runs before the lookup, inside the
                                // transaction, so the select and the write that follow happen
                                // after it.
                                dbCommand.CommandText = ORResources.SqlLockLicenseContainerTable;
                                dbCommand.ExecuteNonQuery();

                                dbCommand.CommandText = ORResources.SqlSelectLicenseContainerById;
                                // ODP.NET's OracleCommand binds parameters by position unless
                                // BindByName is set, so in every block here the order of the Add
                                // calls must follow the placeholder order of the matching
                                // statement.
                                dbCommand.Parameters.Add(":softwareId", container.SoftwareId);

                                // ExecuteScalar returns null when no row matches the software id,
                                // which selects the insert branch; otherwise the first column of
                                // the first row is taken as the existing row id.
                                object result = dbCommand.ExecuteScalar();

                                if (result == null)
                                {
                                    dbCommand.CommandText = ORResources.SqlInsertLicenseContainer;
                                    // Clearing drops the lookup parameter so that the insert binds
                                    // only its own list in its own order.
                                    dbCommand.Parameters.Clear();
                                    // Text columns get an explicit NVarchar2 type here, while the
                                    // numeric and date values below have their Oracle type
                                    // inferred from the .NET value.
                                    dbCommand.Parameters.Add(":softwareId", OracleDbType.NVarchar2, container.SoftwareId, ParameterDirection.Input);
                                    dbCommand.Parameters.Add(":hostName", OracleDbType.NVarchar2, container.HostName, ParameterDirection.Input);
                                    dbCommand.Parameters.Add(":quantity", container.Quantity);
                                    dbCommand.Parameters.Add(":reportingQuantity", container.ReportingQuantity);
                                    dbCommand.Parameters.Add(":lastUpdated", container.LastUpdated);
                                    // The license bytes are bound explicitly as a Blob.
                                    dbCommand.Parameters.Add(":licenseData", OracleDbType.Blob, container.BinaryData, ParameterDirection.Input);
                                    // This per-container checksum is the same call that
                                    // SelectLicenseContainers repeats on read, so a later change
                                    // to any of these columns makes that row show up as Replaced.
                                    dbCommand.Parameters.Add(":crc", Checksum.CalculateChecksum(container));
                                    // The checksum column is written as 0 here;
                                    // UpdateLicenseContainerChecksum, called after this branch,
                                    // writes the real set-wide value in the same transaction.
                                    dbCommand.Parameters.Add(":checksum", OracleDbType.Int32, 0, ParameterDirection.Input);

                                    // An unnamed output parameter is added last, so with
                                    // positional binding it matches the statement's final
                                    // placeholder and receives the new row id.
                                    using (var parameter = new OracleParameter())
                                    {
                                        parameter.DbType = DbType.Decimal;
                                        parameter.Direction = ParameterDirection.Output;
                                        dbCommand.Parameters.Add(parameter);

                                        dbCommand.ExecuteNonQuery();

                                        // The output value is unboxed as decimal and then
                                        // narrowed, for example 42m becomes 42L. It is stored in
                                        // DatabaseId so that usage calls can later refer to this
                                        // container by its row id.
                                        container.DatabaseId = (long)(decimal)parameter.Value;
                                        ((IBusinessEntity)container).DataIntegrity = DataIntegrityType.Locked;
                                    }
                                }
                                else
                                {
                                    // The update is keyed by this row id rather than the software
                                    // id. Software id and host name are not rebound, so they keep
                                    // their stored values.
                                    long currentId = Convert.ToInt64(result, CultureInfo.InvariantCulture);
                                    dbCommand.CommandText = ORResources.SqlUpdateLicenseContainer;
                                    dbCommand.Parameters.Clear();
                                    dbCommand.Parameters.Add(":quantity", container.Quantity);
                                    dbCommand.Parameters.Add(":reportingQuantity", container.ReportingQuantity);
                                    dbCommand.Parameters.Add(":lastUpdated", container.LastUpdated);
                                    dbCommand.Parameters.Add(":licenseData", container.BinaryData);
                                    dbCommand.Parameters.Add(":crc", Checksum.CalculateChecksum(container));
                                    dbCommand.Parameters.Add(":id", currentId);
                                    dbCommand.ExecuteNonQuery();
                                }

                                // This runs after the write and before Commit. The reread
                                // therefore sees this transaction's own change, and the stored set
                                // checksum matches what gets committed.
                                UpdateLicenseContainerChecksum(dbCommand);
                                dbTransaction.Commit();
                            }
                            catch (OracleException oex)
                            {
                                // Rollback undoes every statement of this call before the error is
                                // wrapped with the OracleException as inner exception.
                                dbTransaction.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, oex);
                            }
                        }
                    }
                }
                catch (OracleException oex)
                {
                    // This outer handler covers failures outside the inner try, such as Open,
                    // BeginTransaction or CreateCommand.
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oex);
                }
                catch (InvalidOperationException ioex)
                {
                    // An InvalidOperationException from the provider calls is wrapped the same
                    // way, so callers see DatabaseException for both kinds.
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ioex);
                }
            }
        }

        /// <summary>
        ///     Removes the container.
        /// </summary>
        /// <param name="softwareId">The software identifier of the container.</param>
        public void RemoveContainer(string softwareId)
        {
            // Uses the same per-call connection, transaction and error-wrapping pattern as
            // AddOrUpdateContainer.
            using (var dbConnection = new OracleConnection(this._connectionSetting.ConnectionString))
            {
                try
                {
                    dbConnection.Open();

                    using (OracleTransaction dbTransaction = dbConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (OracleCommand dbCommand = dbConnection.CreateCommand())
                        {
                            dbCommand.Transaction = dbTransaction;

                            try
                            {
                                // The same container-table statement runs first, inside the
                                // transaction, before the delete.
                                dbCommand.CommandText = ORResources.SqlLockLicenseContainerTable;
                                dbCommand.ExecuteNonQuery();

                                dbCommand.CommandText = ORResources.SqlDeleteLicenseContainer;
                                // If no row has this software id, the delete affects nothing, but
                                // the set checksum is still refreshed and committed.
                                dbCommand.Parameters.Add(":softwareId", softwareId);
                                dbCommand.ExecuteNonQuery();

                                // The refresh reads the table after the delete, so the stored set
                                // checksum covers only the containers that remain.
                                UpdateLicenseContainerChecksum(dbCommand);
                            }
                            catch (OracleException oex)
                            {
                                // On an Oracle error both the delete and the checksum refresh are
                                // rolled back.
                                dbTransaction.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, oex);
                            }
                        }

                        // Commit runs after the command is disposed but still inside the
                        // transaction's using block. It is reached only when the inner block did
                        // not throw.
                        dbTransaction.Commit();
                    }
                }
                catch (OracleException oex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oex);
                }
                catch (InvalidOperationException ioex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ioex);
                }
            }
        }

        /// <summary>
        ///     Gets the license containers.
        /// </summary>
        /// <value>
        ///     The license containers.
        /// </value>
        public DatabaseResultList<ILicenseContainer> Containers
        {
            // Every read of this property opens a new connection and queries again; nothing is
            // cached between reads.
            get
            {
                using (var dbConnection = new OracleConnection(this._connectionSetting.ConnectionString))
                {
                    try
                    {
                        dbConnection.Open();

                        // No transaction is used, so the container select and the database-id
                        // select run as separate statements on this one connection.
                        using (OracleCommand dbCommand = dbConnection.CreateCommand())
                        {
                            // The result carries the containers and a flag that is true only when
                            // every row passed both checksum checks; the connection is disposed
                            // once the value is built.
                            return SelectLicenseContainers(dbCommand);
                        }
                    }
                    catch (OracleException oex)
                    {
                        throw new DatabaseException(ORResources.Txt_DatabaseError, oex);
                    }
                    catch (InvalidOperationException ioex)
                    {
                        throw new DatabaseException(ORResources.Txt_DatabaseError, ioex);
                    }
                }
            }
        }

        /// <summary>
        ///     Adds or updates the license.
        /// </summary>
        /// <param name="container">The license container.</param>
        /// <param name="product">The product that is checking out a license.</param>
        /// <param name="hostName">Name of the host.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="currentTime">The current time.</param>
        /// <returns>
        ///     <see cref="LicenseErrorState.LicenseAdded"/> or <see cref="LicenseErrorState.NoLicense"/>.
        /// </returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed. Suppression is OK here.")]
        public LicenseErrorState AddOrUpdateLicense(ILicenseContainer container, Product product, string hostName, string userName, DateTime currentTime)
        {
            // The checksum for a new or renewed usage row includes currentTime, which ties the row
            // to its timestamp. An existing row is checked further down by recomputing with its
            // own stored time.
            int crc = Checksum.CalculateChecksum(container, hostName, userName, product, currentTime);
            // NoLicense is the default; only the renew path and the insert path set LicenseAdded.
            LicenseErrorState result = LicenseErrorState.NoLicense;

            using (var dbConnection = new OracleConnection(this._connectionSetting.ConnectionString))
            {
                try
                {
                    dbConnection.Open();

                    using (OracleTransaction dbTransaction = dbConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (OracleCommand dbCommand = dbConnection.CreateCommand())
                        {
                            dbCommand.Transaction = dbTransaction;

                            try
                            {
                                // The usage-table statement runs first, inside the transaction,
                                // before the lookup of an existing checkout.
                                dbCommand.CommandText = ORResources.SqlLockLicenseUsageTable;
                                dbCommand.ExecuteNonQuery();

                                dbCommand.CommandText = ORResources.SqlSelectExistingLicenseUsage;
                                // A checkout is found by container row id, host, user and product,
                                // with the product enum bound as its byte value.
                                dbCommand.Parameters.Add(":licenseContainerRef", container.DatabaseId);
                                dbCommand.Parameters.Add(":hostName", hostName);
                                dbCommand.Parameters.Add(":userName", userName);
                                dbCommand.Parameters.Add(":product", (byte)product);
                                // noEntry stays true when no row was found, and also when the
                                // found row was deleted for a bad checksum or expiry, so both
                                // cases go on to the fresh-checkout path below.
                                bool noEntry = true;

                                // The adapter fills a DataSet through the same transaction-bound
                                // command, and only the first returned row is used.
                                using (var ds = new DataSet())
                                {
                                    ds.Locale = CultureInfo.InvariantCulture;

                                    using (var adapter = new OracleDataAdapter(dbCommand))
                                    {
                                        adapter.Fill(ds);
                                    }

                                    if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                                    {
                                        DataRow row = ds.Tables[0].Rows[0];

                                        // These direct casts expect a non-null DateTime and an id
                                        // that arrives as decimal; the crc goes through Convert
                                        // with invariant culture.
                                        DateTime lastUpdated = (DateTime)row["lastUpdated"];
                                        long rowId = (long)(decimal)row["id"];
                                        int existingCrc = Convert.ToInt32(row["crc"], CultureInfo.InvariantCulture);
                                        int calcCrc = Checksum.CalculateChecksum(container, hostName, userName, product, lastUpdated);

                                        bool isChecksumAltered = existingCrc != calcCrc;
                                        // Worked example: with lastUpdated at 10:00 the checkout
                                        // lasts until 10:15. A currentTime of 10:16 counts as
                                        // expired, while exactly 10:15 does not, because the
                                        // comparison is strict.
                                        bool isCheckoutExpired = lastUpdated.AddMinutes(LICENSE_USAGE_EXPIRATION_IN_MINUTES) < currentTime;

                                        // A tampered or stale checkout is deleted rather than
                                        // renewed, so the caller has to win a slot again under the
                                        // count check below.
                                        if (isChecksumAltered || isCheckoutExpired)
                                        {
                                            dbCommand.CommandText = ORResources.SqlRemoveLicenseUsageById;
                                            dbCommand.Parameters.Clear();
                                            dbCommand.Parameters.Add(":id", rowId);
                                            dbCommand.ExecuteNonQuery();
                                        }
                                        else
                                        {
                                            // A valid checkout is renewed with the new time and
                                            // checksum without checking quantity, so a current
                                            // holder keeps its slot even if the container's limit
                                            // has since been lowered.
                                            dbCommand.CommandText = ORResources.SqlUpdateLicenseUsageById;
                                            dbCommand.Parameters.Clear();
                                            dbCommand.Parameters.Add(":lastUpdated", currentTime);
                                            dbCommand.Parameters.Add(":crc", crc);
                                            dbCommand.Parameters.Add(":id", rowId);
                                            dbCommand.ExecuteNonQuery();

                                            result = LicenseErrorState.LicenseAdded;
                                            noEntry = false;
                                        }
                                    }

                                    if (noEntry)
                                    {
                                        // We only keep license usage for 15 minutes 
                                        DateTime expirationTime = currentTime.AddMinutes(-1 * LICENSE_USAGE_EXPIRATION_IN_MINUTES);
                                        // With currentTime at 10:20 the cutoff is 10:05, and that
                                        // cutoff is bound as :lastUpdated. The purge runs before
                                        // the count, so rows it removes are not counted.
                                        dbCommand.CommandText = ORResources.SqlDeleteLicenseUsageOutdated;
                                        dbCommand.Parameters.Clear();
                                        dbCommand.Parameters.Add(":lastUpdated", expirationTime);
                                        dbCommand.ExecuteNonQuery();

                                        // Try to insert
                                        dbCommand.CommandText = ORResources.SqlCountLicenseUsage;
                                        dbCommand.Parameters.Clear();
                                        dbCommand.Parameters.Add(":licenseContainerRef", container.DatabaseId);
                                        dbCommand.Parameters.Add(":product", (byte)product);

                                        // The count is taken per container and product;
                                        // Convert.ToInt32 turns a null scalar into 0.
                                        int currentLicensesUsed = Convert.ToInt32(dbCommand.ExecuteScalar(), CultureInfo.InvariantCulture);

                                        // Example: with Quantity 5 and 5 checkouts in use the
                                        // result is NoLicense, and with 4 in use the insert makes
                                        // it 5. SeeQReporting is limited by ReportingQuantity, and
                                        // any other product value reaches the insert with no count
                                        // limit.
                                        if (product == Product.SeeQ && currentLicensesUsed >= container.Quantity)
                                        {
                                            result = LicenseErrorState.NoLicense;
                                        }
                                        else if (product == Product.SeeQReporting && currentLicensesUsed >= container.ReportingQuantity)
                                        {
                                            result = LicenseErrorState.NoLicense;
                                        }
                                        else
                                        {
                                            // The new checkout row stores the checksum computed
                                            // from currentTime at the top of the method.
                                            dbCommand.CommandText = ORResources.SqlInsertLicenseUsage;
                                            dbCommand.Parameters.Clear();

                                            dbCommand.Parameters.Add(":licenseContainerRef", container.DatabaseId);
                                            dbCommand.Parameters.Add(":hostName", hostName);
                                            dbCommand.Parameters.Add(":userName", userName);
                                            dbCommand.Parameters.Add(":product", (byte)product);
                                            dbCommand.Parameters.Add(":lastUpdated", currentTime);
                                            dbCommand.Parameters.Add(":crc", crc);

                                            // The unnamed output parameter is bound last, after
                                            // the six inputs, to match the statement's final
                                            // placeholder.
                                            using (var parameter = new OracleParameter())
                                            {
                                                parameter.DbType = DbType.Decimal;
                                                parameter.Direction = ParameterDirection.Output;
                                                dbCommand.Parameters.Add(parameter);

                                                dbCommand.ExecuteNonQuery();
                                            }

                                            result = LicenseErrorState.LicenseAdded;
                                        }
                                    }
                                }

                                // Commit runs on every path without an exception. Even when the
                                // result is NoLicense, the purge and any removal of a bad or stale
                                // row are kept.
                                dbTransaction.Commit();
                            }
                            catch (OracleException oex)
                            {
                                // Rollback covers the purge, any removal and any insert or update
                                // before the error is wrapped.
                                dbTransaction.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, oex);
                            }
                        }
                    }
                }
                catch (OracleException oex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oex);
                }
                catch (InvalidOperationException ioex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ioex);
                }
            }

            // The result is returned only after the connection has been disposed; an exception
            // above means no value is returned at all.
            return result;
        }

        /// <summary>
        ///     Removes the license.
        /// </summary>
        /// <param name="product">The product that is checking out a license.</param>
        /// <param name="hostName">Name of the host.</param>
        /// <param name="userName">Name of the user.</param>
        public void RemoveLicense(Product product, string hostName, string userName)
        {
            // Runs a single statement with no transaction and no table statement first.
            using (var dbConnection = new OracleConnection(this._connectionSetting.ConnectionString))
            {
                try
                {
                    dbConnection.Open();

                    using (OracleCommand dbCommand = dbConnection.CreateCommand())
                    {
                        dbCommand.CommandText = ORResources.SqlRemoveLicenseUsage;
                        // Only host, user and product are bound, with no container id, and the
                        // product is bound as its byte value.
                        dbCommand.Parameters.Add(":hostName", hostName);
                        dbCommand.Parameters.Add(":userName", userName);
                        dbCommand.Parameters.Add(":product", (byte)product);
                        // No checksum is checked and nothing tells the caller whether any row
                        // matched.
                        dbCommand.ExecuteNonQuery();
                    }
                }
                catch (OracleException oex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oex);
                }
                catch (InvalidOperationException ioex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ioex);
                }
            }
        }

        /// <summary>
        ///     Registers the license.
        /// </summary>
        /// <param name="machineId">The machine identifier.</param>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="expirationTime">The expiration time.</param>
        /// <returns>A <see cref="LicenseErrorState"/>.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed. Suppression is OK here.")]
        public LicenseErrorState RegisterLicense(string machineId, string serialNumber, DateTime expirationTime)
        {
            // UnauthorizedSerialUsage is the default. It is returned when the serial belongs to
            // another machine whose registration has not expired, or when the stored row fails its
            // checksum below.
            LicenseErrorState result = LicenseErrorState.UnauthorizedSerialUsage;
            // The checksum covers the requested machine id, serial and expiration; it is
            // recomputed below if the machine id is replaced.
            int crc = Checksum.CalculateChecksum(machineId, serialNumber, expirationTime);

            using (var dbConnection = new OracleConnection(this._connectionSetting.ConnectionString))
            {
                try
                {
                    dbConnection.Open();

                    using (OracleTransaction dbTransaction = dbConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (OracleCommand dbCommand = dbConnection.CreateCommand())
                        {
                            dbCommand.Transaction = dbTransaction;

                            try
                            {
                                // The license-table statement runs first, inside the transaction,
                                // before the lookup by serial.
                                dbCommand.CommandText = ORResources.Sql_LockLicense;
                                dbCommand.ExecuteNonQuery();

                                dbCommand.CommandText = ORResources.Sql_SelectLicense;
                                // The lookup is by serial number only; the machine id is compared
                                // in code below.
                                dbCommand.Parameters.Add(":serialNumber", serialNumber);

                                using (var ds = new DataSet())
                                {
                                    ds.Locale = CultureInfo.InvariantCulture;

                                    using (var adapter = new OracleDataAdapter(dbCommand))
                                    {
                                        adapter.Fill(ds);
                                    }

                                    if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                                    {
                                        DataRow row = ds.Tables[0].Rows[0];
                                        // A null machineId becomes an empty string, so the
                                        // comparison below never sees DBNull.
                                        string fetchedMachineId = row.IsNull("machineId") ? string.Empty : (string)row["machineId"];
                                        // A null expirationTime keeps 1 December 1800, which lies
                                        // before any current clock, so such a row counts as
                                        // expired and can be taken over.
                                        DateTime existingExpirationTime = new DateTime(1800, 12, 1);

                                        if (!row.IsNull("expirationTime"))
                                        {
                                            existingExpirationTime = (DateTime)row["expirationTime"];
                                        }

                                        long id = Convert.ToInt64(row["id"], CultureInfo.InvariantCulture);

                                        // crcInDbExists stays false for a null crc, which skips
                                        // the checksum check below, so the 0 default is never
                                        // compared.
                                        int existingCrc = 0;
                                        bool crcInDbExists = false;
                                        if (!row.IsNull("crc"))
                                        {
                                            existingCrc = Convert.ToInt32(row["crc"], CultureInfo.InvariantCulture);
                                            crcInDbExists = true;
                                        }

                                        // If this key has already been registered to this machine, it may be updated
                                        if (string.Compare(fetchedMachineId, machineId, StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            // The comparison is ordinal and ignores case, so "ABC"
                                            // and "abc" count as the same machine, which may then
                                            // renew its expiration.
                                            result = LicenseErrorState.LicenseAdded;
                                        }
                                        else if (existingExpirationTime < DateTime.Now)
                                        {
                                            // If the license has expired, you can overwrite its machineId
                                            result = LicenseErrorState.LicenseAdded;
                                        }

                                        // Expiry is judged by the local DateTime.Now, unlike the
                                        // usage methods, which take currentTime from the caller.
                                        if (result == LicenseErrorState.LicenseAdded)
                                        {
                                            // The stored checksum is recomputed from the stored
                                            // machine, serial and expiration. On a mismatch the
                                            // machine id is replaced by a fresh 32-hex-digit Guid
                                            // in format N and the result becomes
                                            // UnauthorizedSerialUsage, but the update below still
                                            // runs, so the row is rebound to that new id.
                                            if (crcInDbExists && existingCrc != Checksum.CalculateChecksum(fetchedMachineId, serialNumber, existingExpirationTime))
                                            {
                                                machineId = Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture);
                                                crc = Checksum.CalculateChecksum(machineId, serialNumber, expirationTime);
                                                result = LicenseErrorState.UnauthorizedSerialUsage;
                                            }

                                            // The update is keyed by the row id and writes the
                                            // caller's expirationTime together with the checksum
                                            // that matches the machine id bound here.
                                            dbCommand.CommandText = ORResources.Sql_UpdateLicense;
                                            dbCommand.Parameters.Clear();
                                            dbCommand.Parameters.Add(":machineId", machineId);
                                            dbCommand.Parameters.Add(":serialNumber", serialNumber);
                                            dbCommand.Parameters.Add(":expirationTime", expirationTime);
                                            dbCommand.Parameters.Add(":checksum", crc);
                                            dbCommand.Parameters.Add(":id", id);

                                            dbCommand.ExecuteNonQuery();
                                        }
                                    }
                                    else
                                    {
                                        // Remove any existing registration of this machine
                                        dbCommand.CommandText = ORResources.Sql_RemoveLicenseByMachineId;
                                        dbCommand.Parameters.Clear();
                                        dbCommand.Parameters.Add(":machineId", machineId);
                                        // This delete runs before the insert in the same
                                        // transaction, so if the insert fails the rollback
                                        // restores the removed rows.
                                        dbCommand.ExecuteNonQuery();

                                        // Try to insert
                                        dbCommand.CommandText = ORResources.Sql_InsertLicense;
                                        dbCommand.Parameters.Clear();
                                        dbCommand.Parameters.Add(":machineId", machineId);
                                        dbCommand.Parameters.Add(":serialNumber", serialNumber);
                                        dbCommand.Parameters.Add(":expirationTime", expirationTime);
                                        dbCommand.Parameters.Add(":checksum", crc);

                                        // The unnamed output parameter is bound last, after the
                                        // four inputs, to match the statement's final placeholder.
                                        using (var parameter = new OracleParameter())
                                        {
                                            parameter.DbType = DbType.Decimal;
                                            parameter.Direction = ParameterDirection.Output;
                                            dbCommand.Parameters.Add(parameter);

                                            dbCommand.ExecuteNonQuery();
                                        }

                                        // An unknown serial always ends as LicenseAdded once the
                                        // insert has succeeded.
                                        result = LicenseErrorState.LicenseAdded;
                                    }
                                }

                                // Commit also runs when the result stayed UnauthorizedSerialUsage
                                // and no write happened.
                                dbTransaction.Commit();
                            }
                            catch (OracleException oex)
                            {
                                // Rollback also undoes the machine-id delete of the insert path
                                // before the error is wrapped.
                                dbTransaction.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, oex);
                            }
                        }
                    }
                }
                catch (OracleException oex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oex);
                }
                catch (InvalidOperationException ioex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ioex);
                }
            }

            return result;
        }

        /// <summary>
        ///     Unregisters the license.
        /// </summary>
        /// <param name="machineId">The machine identifier.</param>
        /// <param name="serialNumber">The serial number.</param>
        public void UnregisterLicense(string machineId, string serialNumber)
        {
            // Runs a single statement with no transaction and no table statement first.
            using (var dbConnection = new OracleConnection(this._connectionSetting.ConnectionString))
            {
                try
                {
                    dbConnection.Open();

                    using (OracleCommand dbCommand = dbConnection.CreateCommand())
                    {
                        dbCommand.CommandText = ORResources.Sql_RemoveLicense;
                        // Both the machine id and the serial are bound, and nothing is returned
                        // about how many rows matched.
                        dbCommand.Parameters.Add(":machineId", machineId);
                        dbCommand.Parameters.Add(":serialNumber", serialNumber);
                        dbCommand.ExecuteNonQuery();
                    }
                }
                catch (OracleException oex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oex);
                }
                catch (InvalidOperationException ioex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ioex);
                }
            }
        }

        /// <summary>
        ///     Gets the database user count.
        /// </summary>
        /// <returns>The number of licensed users in the database.</returns>
        public int DatabaseUserCount()
        {
            using (var dbConnection = new OracleConnection(this._connectionSetting.ConnectionString))
            {
                try
                {
                    dbConnection.Open();

                    using (OracleCommand dbCommand = dbConnection.CreateCommand())
                    {
                        // Convert.ToInt32 turns a null scalar into 0; the connection is disposed
                        // after the count is read.
                        dbCommand.CommandText = ORResources.Sql_SelectLicenseCount;
                        return Convert.ToInt32(dbCommand.ExecuteScalar(), CultureInfo.InvariantCulture);
                    }
                }
                catch (OracleException oex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oex);
                }
                catch (InvalidOperationException ioex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ioex);
                }
            }
        }

        /// <summary>
        ///     Updates the license container checksum.
        /// </summary>
        /// <param name="command">The command object used to execute the SQL.</param>
        private void UpdateLicenseContainerChecksum(OracleCommand command)
        {
            // The helper overwrites the command text but keeps the transaction, so the reread
            // includes the caller's uncommitted insert, update or delete.
            DatabaseResultList<ILicenseContainer> containers = SelectLicenseContainers(command);
            // If the id cannot be read, this is Guid.Empty, and the set checksum is then computed
            // with that empty id.
            Guid id = GetDatabaseId(command);

            // The same list-plus-id checksum is recomputed in SelectLicenseContainers and compared
            // with each row's crc2 value.
            int crc = Checksum.CalculateChecksum(containers.Results, id);

            command.CommandText = ORResources.SqlUpdateLicenseContainerChecksum;
            // Clearing leaves only the checksum bound; no row key is passed to this statement.
            command.Parameters.Clear();
            command.Parameters.Add(":checksum", crc);
            command.ExecuteNonQuery();
        }

        /// <summary>
        ///     Selects the license containers.
        /// </summary>
        /// <param name="command">The command object used to execute the SQL.</param>
        /// <returns>The list of license containers parsed from the database.</returns>
        private DatabaseResultList<ILicenseContainer> SelectLicenseContainers(OracleCommand command)
        {
            // Maps each software id to the crc2 value of the first row seen for it, for the
            // set-wide check after the loop.
            var overallCRCs = new Dictionary<string, int>();
            List<ILicenseContainer> containers = new List<ILicenseContainer>();
            // The flag is cleared by any row that fails either the per-row check or the set-wide
            // check.
            bool allContainersPristine = true;

            command.CommandText = ORResources.SqlSelectLicenseContainers;

            using (var dataset = new DataSet())
            {
                dataset.Locale = CultureInfo.InvariantCulture;

                using (var adapter = new OracleDataAdapter(command))
                {
                    adapter.Fill(dataset);
                }

                if (dataset.Tables.Count > 0)
                {
                    foreach (DataRow row in dataset.Tables[0].Rows)
                    {
                        // The casts expect non-null columns; numeric columns come back as decimal
                        // and are narrowed to long.
                        LicenseContainer container = new LicenseContainer((string)row["softwareId"])
                        {
                            DatabaseId = (long)(decimal)row["id"],
                            HostName = (string)row["hostName"],
                            Quantity = (long)(decimal)row["quantity"],
                            ReportingQuantity = (long)(decimal)row["reportingQuantity"],
                            LastUpdated = (DateTime)row["lastUpdated"],
                            BinaryData = (byte[])row["licenseData"]
                        };

                        // Per-row check: the checksum is recomputed from the fields just read and
                        // compared with the stored crc, and a mismatch marks the container
                        // Replaced.
                        int currentCRC = Checksum.CalculateChecksum(container);
                        int dbCRC = Convert.ToInt32(row["crc"], CultureInfo.InvariantCulture);

                        if (currentCRC != dbCRC)
                        {
                            container.DataIntegrity = DataIntegrityType.Replaced;
                            allContainersPristine = false;
                        }

                        // For duplicate software ids only the first row is kept. A later duplicate
                        // has still gone through the per-row check above, so a mismatch there
                        // clears the flag even though that object is dropped.
                        if (!overallCRCs.ContainsKey(container.SoftwareId))
                        {
                            int individualCRC = 0;
                            // crc2 is optional. When the column is absent the value stays 0, which
                            // turns off the set-wide check for that container.
                            if (dataset.Tables[0].Columns.Contains("crc2"))
                            {
                                individualCRC = Convert.ToInt32(row["crc2"], CultureInfo.InvariantCulture);
                            }

                            overallCRCs.Add(container.SoftwareId, individualCRC);
                            containers.Add(container);
                        }
                    }
                }
            }

            // The expected set checksum covers the kept containers in query order plus the
            // database id. GetDatabaseId changes the command text and clears its parameters, so
            // callers must rebind before reusing the command.
            int expectedOverallCrc = Checksum.CalculateChecksum(containers, GetDatabaseId(command));

            foreach (ILicenseContainer container in containers)
            {
                int foundOverallCrc = overallCRCs[container.SoftwareId];
                // A stored value of 0 is skipped. Any other value that differs from the expected
                // set checksum marks the container Replaced and clears the pristine flag.
                if (foundOverallCrc != 0 && foundOverallCrc != expectedOverallCrc)
                {
                    container.DataIntegrity = DataIntegrityType.Replaced;
                    allContainersPristine = false;
                }
            }

            // The caller gets the deduplicated list together with the overall pristine flag.
            return new DatabaseResultList<ILicenseContainer>(containers, allContainersPristine);
        }

        /// <summary>
        /// Reads the database id from the first returned row as a Guid string. A null dbId, an
        /// empty result or any exception, including a malformed Guid string, gives Guid.Empty.
        /// </summary>
        private Guid GetDatabaseId(OracleCommand command)
        {
            try
            {
                command.CommandText = ORResources.SqlSelectDatabaseId;
                // Clearing removes the caller's bindings, so the command must be rebound before
                // its next parameterised use.
                command.Parameters.Clear();

                using (var dataset = new DataSet())
                {
                    dataset.Locale = CultureInfo.InvariantCulture;

                    using (var adapter = new OracleDataAdapter(command))
                    {
                        adapter.Fill(dataset);
                    }

                    if (dataset.Tables.Count > 0)
                    {
                        foreach (DataRow row in dataset.Tables[0].Rows)
                        {
                            if (row.IsNull("dbId"))
                            {
                                return Guid.Empty;
                            }

                            // The Guid constructor accepts the standard string forms; anything
                            // else throws FormatException, which the catch below turns into
                            // Guid.Empty.
                            string text = (string)row["dbid"];
                            return new Guid(text);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Do nothing
            }

            // Reached when the query returned no table or no rows, or after a swallowed exception.
            return Guid.Empty;
        }

        #endregion
    }
}
