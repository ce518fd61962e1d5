/*
 * Reads and writes the structural database through Npgsql for a partial class that implements
 * IStructuralDatabaseLayer. Every member opens its own connection from the shared _factory and
 * disposes it before returning. Two properties run stored procedures that return user-to-topology
 * tables. Three members store and read key/value settings, each row guarded by a checksum. One
 * member reports the database location and local free disk space. Two private methods find or
 * insert a device and add its configuration inside one serializable transaction, then update the
 * device after commit if its version changed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties;
using Npgsql;

using AccessControlService = Jalvirio.Fdm.Common.Interfaces.AccessControlService.IAccessControlService;
using IDbNpgsqlConnection = Jalvirio.Fdm.Common.BusinessEntities.Database.DatabaseConnection<Npgsql.NpgsqlConnection>;

namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
{
    /// <summary>
    /// Provides functionality to deal with the structural database.
    /// </summary>
    internal partial class PostgreStructuralDatabaseLayer :
        IStructuralDatabaseLayer
    {
        /// <summary>
        /// Gets the raw table containing all user and their assigned plant areas as table.
        /// </summary>
        public DataTable RawUserInTopologyTable
        {
            // Runs the stored procedure selectUserInTopology in a read-committed transaction and
            // returns the first result table. A result set with no tables raises
            // DatabaseException. An NpgsqlException from the procedure call is rolled back and
            // wrapped. One raised while opening or beginning the transaction is wrapped by the
            // outer handler.
            get
            {
                using (IDbNpgsqlConnection dbConnection = _factory.Create(true))
                {
                    try
                    {
                        // Open returns the underlying NpgsqlConnection. The wrapper in
                        // dbConnection owns it and disposes it when the using block ends.
                        NpgsqlConnection connection = dbConnection.Open();

                        using (NpgsqlTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                        {
                            using (NpgsqlCommand command = connection.CreateCommand())
                            {
                                // Assigning the transaction makes the procedure call part of the
                                // read-committed transaction begun just above.
                                command.Transaction = transaction;
                                try
                                {
                                    DataSet dataSet = new DataSet();
                                    // Because CommandType is StoredProcedure, CommandText holds
                                    // the routine's name rather than SQL text.
                                    command.CommandText = "selectUserInTopology";
                                    command.CommandType = CommandType.StoredProcedure;
                                    // The invariant locale keeps sorting, comparison and
                                    // formatting in the DataSet independent of the machine's
                                    // culture.
                                    dataSet.Locale = CultureInfo.InvariantCulture;

                                    using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(command))
                                    {
                                        // Fill reads every row into memory, so the returned table
                                        // stays usable after the connection is disposed.
                                        dataAdapter.Fill(dataSet);
                                    }

                                    // Commit runs before the table check, so the exception below
                                    // leaves nothing to roll back.
                                    transaction.Commit();

                                    if (dataSet.Tables.Count > 0)
                                    {
                                        return dataSet.Tables[0];
                                    }

                                    // This is not an NpgsqlException, so neither catch below
                                    // handles it and it reaches the caller unchanged.
                                    throw new DatabaseException(PGResources.Txt_DatabaseError);
                                }
                                catch (NpgsqlException e)
                                {
                                    // Rolls back before wrapping, so a partly read transaction is
                                    // not left open when the connection is disposed.
                                    transaction.Rollback();
                                    throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                                }
                            }
                        }
                    }
                    catch (NpgsqlException e)
                    {
                        // Catches Npgsql failures from Open, BeginTransaction or CreateCommand,
                        // which lie outside the inner handler's reach.
                        throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the raw table containing all user and their assigned configurations as table.
        /// </summary>
        public DataTable RawUserConfigurationInTopologyTable
        {
            // Works step for step like RawUserInTopologyTable, but calls the stored procedure
            // selectUserConfigurationInTopology and returns its first table.
            get
            {
                using (IDbNpgsqlConnection dbConnection = _factory.Create(true))
                {
                    try
                    {
                        NpgsqlConnection connection = dbConnection.Open();

                        using (NpgsqlTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                        {
                            using (NpgsqlCommand command = connection.CreateCommand())
                            {
                                command.Transaction = transaction;
                                try
                                {
                                    DataSet dataSet = new DataSet();
                                    command.CommandText = "selectUserConfigurationInTopology";
                                    command.CommandType = CommandType.StoredProcedure;
                                    dataSet.Locale = CultureInfo.InvariantCulture;

                                    using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(command))
                                    {
                                        dataAdapter.Fill(dataSet);
                                    }

                                    transaction.Commit();

                                    // If the procedure returns no table at all, the call fails
                                    // instead of returning null.
                                    if (dataSet.Tables.Count > 0)
                                    {
                                        return dataSet.Tables[0];
                                    }

                                    throw new DatabaseException(PGResources.Txt_DatabaseError);
                                }
                                catch (NpgsqlException e)
                                {
                                    // Rolls back before wrapping, as the other property does.
                                    transaction.Rollback();
                                    throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                                }
                            }
                        }
                    }
                    catch (NpgsqlException e)
                    {
                        // Wraps connection or transaction start failures in the same
                        // DatabaseException message.
                        throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                    }
                }
            }
        }

        /// <summary>
        /// store settings in non structural database
        /// </summary>
        /// <param name="key">settings key</param>
        /// <param name="value">settings</param>
        /// <returns>true in case of success otherwise false</returns>
        public bool SetSetting(string key, string value)
        {
            // A null or empty connection string returns false at once, without creating a
            // connection.
            string connectionString = _databaseConnectionSetting.ConnectionString;
            if (string.IsNullOrEmpty(connectionString))
            {
                return false;
            }

            try
            {
                using (IDbNpgsqlConnection dbConnection = _factory.Create(false))
                {
                    NpgsqlConnection connection = dbConnection.Open();

                    // Serializable isolation makes the delete and the insert below one atomic
                    // unit, so readers see either the old row or the new one.
                    using (NpgsqlTransaction transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (NpgsqlCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // Deleting any row for the key before inserting makes the pair act as
                            // a replace. For a new key the delete affects nothing and the insert
                            // adds the row.
                            command.CommandText = PGResources.SqlDeleteSetting;
                            command.Parameters.AddWithValue("@key", key);
                            command.ExecuteNonQuery();

                            command.CommandText = PGResources.SqlInsertSetting;
                            // The same command is reused, so the delete's @key parameter must be
                            // cleared before the three insert parameters are added.
                            command.Parameters.Clear();
                            command.Parameters.AddWithValue("@key", key);
                            command.Parameters.AddWithValue("@value", value);
                            // The stored crc comes from both key and value. TryGetSetting and
                            // GetAllSettings recompute it on read and ignore any row whose crc no
                            // longer matches.
                            command.Parameters.AddWithValue("@crc", Checksum.CalculateChecksum(key, value));
                            command.ExecuteNonQuery();

                            // Commit happens only after both statements succeed. Any earlier
                            // exception leaves the transaction uncommitted when it is disposed, so
                            // neither change persists.
                            transaction.Commit();
                            return true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Every exception, including a failed open, is turned into false, and the cause is
                // not passed on.
                return false;
            }
        }

        /// <summary>
        /// Tries to load a value from the database
        /// </summary>
        /// <param name="key">the key of the value requested</param>
        /// <param name="value">the loaded value</param>
        /// <returns>True if the value could be loaded otherwise false</returns>
        public bool TryGetSetting(string key, out string value)
        {
            // As in SetSetting, a missing connection string yields false with value set to null.
            string connectionString = _databaseConnectionSetting.ConnectionString;
            if (string.IsNullOrEmpty(connectionString))
            {
                value = null;
                return false;
            }

            try
            {
                using (IDbNpgsqlConnection dbConnection = _factory.Create(false))
                {
                    NpgsqlConnection connection = dbConnection.Open();

                    // A single read needs no explicit transaction, unlike the write in SetSetting.
                    using (NpgsqlCommand command = connection.CreateCommand())
                    {
                        command.CommandText = PGResources.SqlSelectSetting;
                        command.Parameters.AddWithValue("@key", key);

                        using (DataSet dataSet = new DataSet())
                        {
                            dataSet.Locale = CultureInfo.InvariantCulture;

                            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(command))
                            {
                                dataAdapter.Fill(dataSet);
                            }

                            // No table or no rows means the key is unknown. Control falls through
                            // to the null/false result at the end.
                            if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                            {
                                // Only the first returned row is examined.
                                DataRow dataRow = dataSet.Tables[0].Rows[0];

                                // A DBNull in value or crc makes these casts throw
                                // InvalidCastException. The empty catch below swallows it, so the
                                // caller gets false.
                                string valueTmp = (string)dataRow["value"];
                                int crc = (int)dataRow["crc"];
                                // A checksum mismatch is treated like a missing key. Example: a
                                // value changed directly in the table without updating crc returns
                                // false here.
                                if (Checksum.CalculateChecksum(key, valueTmp) == crc)
                                {
                                    value = valueTmp;
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Reached on every path except a verified hit: no rows, a bad checksum, or any
            // swallowed exception.
            value = null;
            return false;
        }

        /// <summary>
        /// Gets all settings.
        /// </summary>
        /// <returns>A dictionary including all settings.</returns>
        public IDictionary<string, string> GetAllSettings()
        {
            // Unlike TryGetSetting, this does not check the connection string first. Failures
            // surface as DatabaseException instead of an empty result.
            Dictionary<string, string> settings = new Dictionary<string, string>();

            try
            {
                using (IDbNpgsqlConnection dbConnection = _factory.Create(false))
                {
                    NpgsqlConnection connection = dbConnection.Open();

                    using (NpgsqlCommand command = connection.CreateCommand())
                    {
                        command.CommandText = PGResources.SqlSelectAllSettings;

                        using (DataSet dataSet = new DataSet())
                        {
                            dataSet.Locale = CultureInfo.InvariantCulture;

                            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(command))
                            {
                                dataAdapter.Fill(dataSet);
                            }

                            if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                            {
                                // Each row is verified on its own. Rows that fail the checksum are
                                // skipped, and the rest are still returned.
                                foreach (DataRow dataRow in dataSet.Tables[0].Rows)
                                {
                                    var key = (string)dataRow["key"];
                                    var value = (string)dataRow["value"];
                                    var crc = (int)dataRow["crc"];
                                    if (Checksum.CalculateChecksum(key, value) == crc)
                                    {
                                        // Dictionary.Add throws ArgumentException on a repeated
                                        // key. The catch below wraps it, so no settings are
                                        // returned at all.
                                        settings.Add(key, value);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, including a cast failure on a DBNull column, is wrapped in
                // DatabaseException with the original as inner exception.
                throw new DatabaseException(PGResources.Txt_DatabaseError, e);
            }

            return settings;
        }

        /// <summary>
        /// Gets the database information.
        /// The database location and the free hard drive space.
        /// </summary>
        /// <returns>The database information</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "object is disposed in finally block")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "retreieving Size is best effort")]
        public DatabaseInformation GetDatabaseInformation()
        {
            // Works on a best-effort basis. Any failure, from opening the connection to reading
            // the drive, yields DatabaseInformation with both parts null.
            try
            {
                using (IDbNpgsqlConnection dbConnection = _factory.Create(false))
                {
                    NpgsqlConnection connection = dbConnection.Open();

                    using (NpgsqlCommand command = connection.CreateCommand())
                    {
                        command.CommandText = PGResources.SqlSelectDatabaseLocation;

                        // With the as cast, a null or non-string scalar becomes a null location.
                        // That null then skips the disk-space lookup.
                        string location = command.ExecuteScalar() as string;
                        int? size = null;

                        // Parses the connection's own connection string to learn the server host
                        // it points at.
                        NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder(connection.ConnectionString);
                        string host = builder.Host;

                        // DriveInfo only inspects drives of the machine running this code. Free
                        // space is therefore taken only when the host counts as local, and
                        // otherwise size stays null.
                        if (!string.IsNullOrEmpty(location) && NetworkAccess.IsLocalIpAddress(host))
                        {
                            // GetPathRoot reduces the location to its drive root. For example, a
                            // Windows path such as C:\pgdata\base gives C:\.
                            DriveInfo info = new DriveInfo(Path.GetPathRoot(location));
                            // Dividing bytes by 1048576 (1024 × 1024) gives whole mebibytes, and
                            // the integer division drops any remainder. Example: 5,368,709,120
                            // free bytes gives 5120.
                            size = (int)(info.AvailableFreeSpace / 1048576);
                        }

                        return new DatabaseInformation(location, size);
                    }
                }
            }
            catch (Exception)
            {
            }

            return new DatabaseInformation(null, null);
        }

        /// <summary>
        /// Finds a matching device or inserts a new one, then adds a configuration built by
        /// CreateConfigurationIgnoreChannels, all in one serializable transaction. The status is
        /// ExistingDeviceUsed when an existing row is reused, and Saved when a row and plant node
        /// are created. On the reuse path createdNode stays null. UpdateDevice runs only after
        /// commit and only if the stored version differs from the incoming one.
        /// </summary>
        private DeviceResult CreateDeviceIgnoreChannels(AccessControlService accessControlService, DeviceInfo deviceInfo, ConfigurationInfo configInfo, bool useParentNode, IPlantNode parentNode)
        {
            // create Device BusinessEntity
            Device newDevice = new Device
                                   {
                                       Name = deviceInfo.Name,
                                       HumanReadableDeviceName = deviceInfo.HumanReadableDeviceName,
                                       DeviceType = deviceInfo.DeviceType,
                                       Subtype = deviceInfo.Subtype,
                                       SerialNumber = deviceInfo.SerialNumber,
                                       VersionNumber = deviceInfo.VersionNumber,
                                       DataIntegrity = deviceInfo.DataIntegrity,
                                       CommunicationSetting = deviceInfo.OnlineSetting,
                                       OrderCode = deviceInfo.OrderCode,
                                       OrderIdent = deviceInfo.OrderIdent,
                                       ProgramInformation = deviceInfo.ProgramInformation,
                                       EnpVersion = deviceInfo.EnpVersion,
                                       ManufacturerIdent = deviceInfo.ManufacturerIdent,
                                       Status = deviceInfo.Status
                                   };

            // The checksum is taken from the device as built from deviceInfo, before any database
            // values are applied. It is written only by the insert branch.
            int deviceChecksum = Checksum.CalculateChecksum(newDevice);

            // Starts as Saved. The reuse branch switches it to ExistingDeviceUsed.
            CreateDeviceStatus createConfigurationStatus = CreateDeviceStatus.Saved;
            IPlantNode createdNode = null;

            // Set inside the transaction but acted on only after the connection is disposed.
            // UpdateDevice therefore never runs within this transaction.
            bool configurationUpdateRequired = false;

            try
            {
                using (IDbNpgsqlConnection dbConnection = _factory.Create(true))
                {
                    NpgsqlConnection connection = dbConnection.Open();

                    // Serializable isolation keeps the duplicate lookup and the possible insert in
                    // one consistent unit.
                    using (NpgsqlTransaction transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (NpgsqlCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                // check database for existing device
                                PrepareSelectExistingDeviceCommand(deviceInfo, command);

                                using (DataSet existingDevicesSet = new DataSet())
                                {
                                    existingDevicesSet.Locale = CultureInfo.InvariantCulture;
                                    using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(command))
                                    {
                                        dataAdapter.Fill(existingDevicesSet);
                                    }

                                    // Reuse needs both at least one matching row and the
                                    // AssignDataToExistingDevice behaviour. Matches under any
                                    // other behaviour fall to the insert branch and create another
                                    // device.
                                    if (existingDevicesSet.Tables.Count > 0 &&
                                        existingDevicesSet.Tables[0].Rows.Count > 0 &&
                                        deviceInfo.ResolveDuplicateDeviceConflict == DuplicateDeviceBehavior.AssignDataToExistingDevice)
                                    {
                                        DataRow existingDeviceRow = null;
                                        // A preferred id wins only if one of the returned rows
                                        // carries it. Otherwise the fallback below applies.
                                        if (deviceInfo.ExistingDeviceDatabaseId.HasValue)
                                        {
                                            foreach (DataRow deviceRow in existingDevicesSet.Tables[0].Rows)
                                            {
                                                var id = (long)deviceRow["id"];
                                                if (id == deviceInfo.ExistingDeviceDatabaseId.Value)
                                                {
                                                    existingDeviceRow = deviceRow;
                                                    break;
                                                }
                                            }
                                        }

                                        if (existingDeviceRow == null)
                                        {
                                            // Falls back to the last row returned. Example: with
                                            // three matches and no preferred id found, index is 2.
                                            int index = existingDevicesSet.Tables[0].Rows.Count - 1;
                                            existingDeviceRow = existingDevicesSet.Tables[0].Rows[index];
                                        }

                                        // The stored online setting and id replace the incoming
                                        // values. Later steps therefore work against the existing
                                        // record.
                                        newDevice.CommunicationSetting = new OnlineCommunicationSetting((string)existingDeviceRow["onlineSetting"]);
                                        newDevice.DatabaseId = (long)existingDeviceRow["id"];

                                        string deviceVersion = (string)existingDeviceRow["versionNumber"];
                                        // Any difference other than letter case counts as a
                                        // change, in either direction. Example: 2.0 against 2.1
                                        // sets the flag, while V2.0 against v2.0 does not.
                                        if (string.Compare(deviceVersion, newDevice.VersionNumber, StringComparison.OrdinalIgnoreCase) != 0)
                                        {
                                            configurationUpdateRequired = true;
                                        }

                                        // Loads the existing configurations through the same
                                        // command, so they are read within the serializable
                                        // transaction.
                                        DatabaseResultList<IConfiguration> configurations = PostgreStructuralDatabaseLayerHelper.GetConfigurationsForDevice(newDevice.DatabaseId, command);
                                        newDevice.Configurations = configurations.Results;

                                        createConfigurationStatus = CreateDeviceStatus.ExistingDeviceUsed;
                                    }
                                    else
                                    {
                                        // DeviceCreate permission is checked only when a new
                                        // device row would be inserted. Reusing an existing device
                                        // needs no such permission.
                                        if (!accessControlService.IsAllowed(PermissionType.DeviceCreate))
                                        {
                                            // Returning here leaves the transaction uncommitted
                                            // when its using block disposes it, so nothing is
                                            // written.
                                            return new DeviceResult(null, CreateDeviceStatus.Failed, null);
                                        }

                                        command.CommandText = PGResources.Sql_InsertDevice;
                                        command.Parameters.AddWithValue("@humanReadableName", newDevice.HumanReadableDeviceName);
                                        command.Parameters.AddWithValue("@versionNumber", newDevice.VersionNumber);
                                        command.Parameters.AddWithValue("@onlineSetting", newDevice.CommunicationSetting.Settings);
                                        command.Parameters.AddWithValue("@orderCode", newDevice.OrderCode);
                                        command.Parameters.AddWithValue("@orderIdent", newDevice.OrderIdent);
                                        command.Parameters.AddWithValue("@programInfo", newDevice.ProgramInformation);
                                        command.Parameters.AddWithValue("@enpVersion", newDevice.EnpVersion);
                                        command.Parameters.AddWithValue("@manufacturerId", newDevice.ManufacturerIdent);
                                        command.Parameters.AddWithValue("@status", (int)newDevice.Status);
                                        command.Parameters.AddWithValue("@crc", deviceChecksum);

                                        // ExecuteScalar yields the new device's id. It is
                                        // converted to long invariantly and becomes the DatabaseId
                                        // used by the plant node and configuration.
                                        newDevice.DatabaseId = Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);

                                        // the user defined project folder as parent
                                        long topNodeId = useParentNode ? parentNode.DatabaseId : PostgreStructuralDatabaseLayerHelper.GetPlantNodeRootId(connection, transaction);

                                        // The new node is a Device-type plant node named after
                                        // deviceInfo.PlantNodeName and linked to the new id. Its
                                        // parent is parentNode only when useParentNode is true;
                                        // otherwise it is the root node id read within this
                                        // transaction.
                                        createdNode = PostgreStructuralDatabaseLayerHelper.CreatePlantNodeAddTo(topNodeId, deviceInfo.PlantNodeName, PlantNodeType.Device, newDevice.DatabaseId, command);
                                        createConfigurationStatus = CreateDeviceStatus.Saved;
                                    }
                                }

                                // Runs on both branches before commit, so the device, its plant
                                // node and the configuration are committed together or not at all.
                                PostgreStructuralDatabaseLayerHelper.CreateConfigurationIgnoreChannels(newDevice, configInfo, command);
                                transaction.Commit();
                            }
                            catch (NpgsqlException e)
                            {
                                // Rolls back and wraps Npgsql failures raised inside the
                                // transaction.
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                            }
                            catch (DatabaseException e)
                            {
                                // A DatabaseException from the helpers is also rolled back, then
                                // wrapped again in a new DatabaseException.
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                            }
                        }
                    }
                }
            }
            catch (NpgsqlException e)
            {
                // Catches Npgsql failures from opening the connection or starting the transaction.
                throw new DatabaseException(PGResources.Txt_DatabaseError, e);
            }
            catch (InvalidOperationException e)
            {
                // Also wraps InvalidOperationException, including one thrown inside the
                // transaction. The inner handlers do not catch it, so the transaction is disposed
                // uncommitted before it lands here.
                throw new DatabaseException(PGResources.Txt_DatabaseError, e);
            }

            if (configurationUpdateRequired)
            {
                // Runs after commit on a separate call. If it fails, the committed configuration
                // stays in place.
                UpdateDevice(newDevice);
            }

            return new DeviceResult(newDevice, createConfigurationStatus, createdNode);
        }

        /// <summary>
        /// Follows CreateDeviceIgnoreChannels step for step with two differences. The configuration
        /// is added through CreateConfiguration. The version check triggers UpdateDevice only when
        /// the stored version compares lower than the incoming one.
        /// </summary>
        private DeviceResult CreateIfNewDevice(AccessControlService accessControlService, DeviceInfo deviceInfo, ConfigurationInfo configInfo, bool useParentNode, IPlantNode parentNode)
        {
            // create Device BusinessEntity
            Device newDevice = new Device
                                   {
                                       Name = deviceInfo.Name,
                                       HumanReadableDeviceName = deviceInfo.HumanReadableDeviceName,
                                       DeviceType = deviceInfo.DeviceType,
                                       Subtype = deviceInfo.Subtype,
                                       SerialNumber = deviceInfo.SerialNumber,
                                       VersionNumber = deviceInfo.VersionNumber,
                                       DataIntegrity = deviceInfo.DataIntegrity,
                                       CommunicationSetting = deviceInfo.OnlineSetting,
                                       OrderCode = deviceInfo.OrderCode,
                                       OrderIdent = deviceInfo.OrderIdent,
                                       ProgramInformation = deviceInfo.ProgramInformation,
                                       EnpVersion = deviceInfo.EnpVersion,
                                       ManufacturerIdent = deviceInfo.ManufacturerIdent,
                                       Status = deviceInfo.Status
                                   };

            // Computed before any database values replace the incoming ones, exactly as in the
            // sibling method.
            int deviceChecksum = Checksum.CalculateChecksum(newDevice);

            CreateDeviceStatus createConfigurationStatus = CreateDeviceStatus.Saved;
            IPlantNode createdNode = null;

            bool configurationUpdateRequired = false;

            try
            {
                using (IDbNpgsqlConnection dbConnection = _factory.Create(true))
                {
                    NpgsqlConnection connection = dbConnection.Open();

                    // One serializable transaction covers lookup, insert and configuration
                    // creation.
                    using (NpgsqlTransaction transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (NpgsqlCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                // check database for existing device
                                PrepareSelectExistingDeviceCommand(deviceInfo, command);

                                using (DataSet existingDevicesSet = new DataSet())
                                {
                                    existingDevicesSet.Locale = CultureInfo.InvariantCulture;
                                    using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(command))
                                    {
                                        dataAdapter.Fill(existingDevicesSet);
                                    }

                                    // Reuse requires both a matching row and the
                                    // AssignDataToExistingDevice behaviour. Otherwise a new device
                                    // is inserted.
                                    if (existingDevicesSet.Tables.Count > 0 &&
                                        existingDevicesSet.Tables[0].Rows.Count > 0 &&
                                        deviceInfo.ResolveDuplicateDeviceConflict == DuplicateDeviceBehavior.AssignDataToExistingDevice)
                                    {
                                        DataRow existingDeviceRow = null;
                                        if (deviceInfo.ExistingDeviceDatabaseId.HasValue)
                                        {
                                            foreach (DataRow deviceRow in existingDevicesSet.Tables[0].Rows)
                                            {
                                                var id = (long)deviceRow["id"];
                                                if (id == deviceInfo.ExistingDeviceDatabaseId.Value)
                                                {
                                                    existingDeviceRow = deviceRow;
                                                    break;
                                                }
                                            }
                                        }

                                        if (existingDeviceRow == null)
                                        {
                                            // Without a matching preferred id, the last returned
                                            // row is used.
                                            int index = existingDevicesSet.Tables[0].Rows.Count - 1;
                                            existingDeviceRow = existingDevicesSet.Tables[0].Rows[index];
                                        }

                                        // The stored online setting and id override the incoming
                                        // device's values.
                                        newDevice.CommunicationSetting = new OnlineCommunicationSetting((string)existingDeviceRow["onlineSetting"]);
                                        newDevice.DatabaseId = (long)existingDeviceRow["id"];

                                        string deviceVersion = (string)existingDeviceRow["versionNumber"];
                                        // VersionComparer decides the order. Only a negative
                                        // result, meaning the stored version sorts before the
                                        // incoming one, marks an update. Equal or higher stored
                                        // versions leave the device unchanged.
                                        if (new VersionComparer().Compare(deviceVersion, newDevice.VersionNumber) < 0)
                                        {
                                            // device version has changed
                                            configurationUpdateRequired = true;
                                        }

                                        // Existing configurations are attached to the device
                                        // before the new configuration is created.
                                        DatabaseResultList<IConfiguration> configurations = PostgreStructuralDatabaseLayerHelper.GetConfigurationsForDevice(newDevice.DatabaseId, command);
                                        newDevice.Configurations = configurations.Results;

                                        createConfigurationStatus = CreateDeviceStatus.ExistingDeviceUsed;
                                    }
                                    else
                                    {
                                        // Only the insert path requires DeviceCreate permission. A
                                        // denied call returns Failed, and nothing is committed.
                                        if (!accessControlService.IsAllowed(PermissionType.DeviceCreate))
                                        {
                                            return new DeviceResult(null, CreateDeviceStatus.Failed, null);
                                        }

                                        command.CommandText = PGResources.Sql_InsertDevice;
                                        command.Parameters.AddWithValue("@humanReadableName", newDevice.HumanReadableDeviceName);
                                        command.Parameters.AddWithValue("@versionNumber", newDevice.VersionNumber);
                                        command.Parameters.AddWithValue("@onlineSetting", newDevice.CommunicationSetting.Settings);
                                        command.Parameters.AddWithValue("@orderCode", newDevice.OrderCode);
                                        command.Parameters.AddWithValue("@orderIdent", newDevice.OrderIdent);
                                        command.Parameters.AddWithValue("@programInfo", newDevice.ProgramInformation);
                                        command.Parameters.AddWithValue("@enpVersion", newDevice.EnpVersion);
                                        command.Parameters.AddWithValue("@manufacturerId", newDevice.ManufacturerIdent);
                                        command.Parameters.AddWithValue("@status", (int)newDevice.Status);
                                        command.Parameters.AddWithValue("@crc", deviceChecksum);

                                        // The id returned by the insert is used for both the plant
                                        // node and the configuration.
                                        newDevice.DatabaseId = Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);

                                        // the user defined project folder as parent
                                        long topNodeId = useParentNode ? parentNode.DatabaseId : PostgreStructuralDatabaseLayerHelper.GetPlantNodeRootId(connection, transaction);

                                        // The parent is parentNode when useParentNode is true,
                                        // otherwise the root plant node.
                                        createdNode = PostgreStructuralDatabaseLayerHelper.CreatePlantNodeAddTo(topNodeId, deviceInfo.PlantNodeName, PlantNodeType.Device, newDevice.DatabaseId, command);
                                        createConfigurationStatus = CreateDeviceStatus.Saved;
                                    }
                                }

                                // Uses CreateConfiguration, where the sibling method uses
                                // CreateConfigurationIgnoreChannels. It runs on both branches
                                // before commit.
                                PostgreStructuralDatabaseLayerHelper.CreateConfiguration(newDevice, configInfo, command);
                                transaction.Commit();
                            }
                            catch (NpgsqlException e)
                            {
                                // Rolls back before wrapping, so a failed helper leaves no partial
                                // device.
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                            }
                            catch (DatabaseException e)
                            {
                                transaction.Rollback();
                                // A helper's DatabaseException is wrapped again after rollback.
                                throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                            }
                        }
                    }
                }
            }
            catch (NpgsqlException e)
            {
                throw new DatabaseException(PGResources.Txt_DatabaseError, e);
            }
            catch (InvalidOperationException e)
            {
                throw new DatabaseException(PGResources.Txt_DatabaseError, e);
            }

            if (configurationUpdateRequired)
            {
                // Runs after commit, outside the transaction, and only for an older stored
                // version.
                UpdateDevice(newDevice);
            }

            return new DeviceResult(newDevice, createConfigurationStatus, createdNode);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "returns null if unkown")]
        private long GetDeviceId(IBusinessEntity configuration)
        {
            // Looks up the device reference for a configuration by the configuration's DatabaseId,
            // with no explicit transaction.
            using (IDbNpgsqlConnection dbConnection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection connection = dbConnection.Open();

                    using (NpgsqlCommand command = connection.CreateCommand())
                    {
                        // The @id parameter is filled from the configuration's DatabaseId on the
                        // next step.
                        command.CommandText = PGResources.Sql_SelectDeviceRefFromConfigurationId;

                        command.Parameters.AddWithValue("@id", configuration.DatabaseId);

                        long id;
                        using (NpgsqlDataReader reader = command.ExecuteReader())
                        {
                            // A missing row raises DatabaseException. The catch below handles only
                            // NpgsqlException, so this one reaches the caller unwrapped.
                            if (!reader.HasRows)
                            {
                                throw new DatabaseException(PGResources.Txt_DatabaseError);
                            }

                            reader.Read();
                            // Reads the first column of the first row as Int64. Any further rows
                            // are ignored, and a DBNull value would make GetInt64 throw.
                            id = reader.GetInt64(0);
                        }

                        return id;
                    }
                }
                catch (NpgsqlException e)
                {
                    // Npgsql failures from opening, executing or reading are wrapped with the
                    // original as inner exception.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                }
            }
        }
    }
}
