/*
 * Implements the structural database interface on SQL Server through ADO.NET commands, most of
 * them stored procedures or SQL texts held in resources. It reads and writes devices,
 * configurations, plant and template trees, audit trail events, users, password history,
 * administration settings and key-value settings. Each database call gets a connection scope from
 * a DatabaseConnectionFactory, runs one command or a short chain of commands, and disposes
 * everything before it returns, so no connection or transaction outlives a call. Most multi-step
 * writes run in a Serializable transaction and most reads in ReadCommitted, and most members
 * rethrow a SqlException as DatabaseException with the generic error text. Many reads recompute a
 * checksum over the loaded entity, compare it with the stored crc column and report the result
 * beside the data; range lookups seed the start with the year 3000 and the stop with 1753 and
 * treat an untouched seed as no data.
 */
namespace Jalvirio.Fdm.Database.SqlServerAdapter
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Globalization;
    using System.IO;
    using Jalvirio.Fdm.Common.BusinessEntities;
    using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
    using Jalvirio.Fdm.Common.Interfaces;
    using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
    using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Interfaces.Exceptions;
    using Jalvirio.Fdm.Common.Resources.Properties;
    using Jalvirio.Fdm.Common.BusinessEntities.Database;
    using Jalvirio.Fdm.Common.BusinessEntities.Helper;
    using Jalvirio.Fdm.Common.Interfaces.TemplateService;

    /// <summary>
    /// The sql server structural database layer class.
    /// </summary>
    internal class SqlServerStructuralDatabaseLayer : IStructuralDatabaseLayer
    {
        /// <summary>
        /// The connect timeout.
        /// </summary>
        private const int CONNECT_TIMEOUT = 3;

        #region attributes
        /// <summary>
        /// The database connection setting.
        /// </summary>
        private readonly IDatabaseConnectionSetting _databaseConnectionSetting;

        /// <summary>
        /// The factory.
        /// </summary>
        private readonly DatabaseConnectionFactory<SqlConnection> _factory;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlServerStructuralDatabaseLayer" /> class.
        /// </summary> 
        /// <param name="connectionSetting">The connection setting.</param>
        internal SqlServerStructuralDatabaseLayer(IDatabaseConnectionSetting connectionSetting)
        {
            // The factory gets two connection builders. The first uses the configured connection
            // string unchanged. The second copies that string through SqlConnectionStringBuilder
            // and lowers ConnectTimeout to CONNECT_TIMEOUT, 3 seconds. Which builder a Create call
            // uses is decided inside the factory; the settings members below call Create(false)
            // and the rest call Create(). Both lambdas read connectionSetting.ConnectionString
            // each time they run, so if that property later returns another string, new
            // connections use it.
            _factory = new DatabaseConnectionFactory<SqlConnection>(() => new SqlConnection(connectionSetting.ConnectionString), () => new SqlConnection(new SqlConnectionStringBuilder(connectionSetting.ConnectionString) { ConnectTimeout = CONNECT_TIMEOUT }.ConnectionString));
            // Kept beside the factory because ConnectionFactoryWithLongerTimeout builds its own
            // connection string from it, and SetSetting and TryGetSetting read ConnectionString
            // directly to return early when it is empty.
            _databaseConnectionSetting = connectionSetting;
        }

        /// <summary>
        /// Passes through the factory's state; nothing in this class sets it.
        /// </summary>
        internal bool IsConnectionOpened
        {
            get { return _factory.IsConnectionOpened; }
        }

        #region IStructuralDatabaseLayer interface implementation

        #region Delete operations
        /// <summary>
        /// Deletes the configuration.
        /// </summary>
        /// <param name="configurationId">The configuration id.</param>
        public void DeleteConfiguration(long configurationId)
        {
            // Deletes use ConnectionFactoryWithLongerTimeout, which builds a new factory on each
            // access with a scaled connect timeout. This using block owns that factory and
            // disposes it when the method ends, whether it returns or throws.
            using (var factory = ConnectionFactoryWithLongerTimeout.Create())
            {
                try
                {
                    // A failure while opening surfaces as SqlException or
                    // InvalidOperationException and reaches the outer handlers, where there is no
                    // transaction yet to roll back.
                    var connection = factory.Open();

                    // Serializable isolation holds range locks on what the deletion reads until
                    // commit, so other sessions cannot add or change matching rows while the
                    // helper works through them.
                    using (var transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            // The command has to be enlisted explicitly; SqlClient refuses to run
                            // a command on a connection with a pending local transaction when
                            // Command.Transaction is not set, and throws InvalidOperationException
                            // instead.
                            command.Transaction = transaction;

                            try
                            {
                                // The helper receives the enlisted command, so every statement it
                                // runs belongs to this transaction and is undone by the rollback
                                // below if any of them fails.
                                SqlServerStructuralDatabaseLayerHelper.DeleteConfiguration(configurationId, command);
                                transaction.Commit();
                            }
                            catch (SqlException ex)
                            {
                                // The rollback runs before wrapping so no partial deletion
                                // remains. The inner handler covers failures during the deletion
                                // itself; the outer handlers below cover opening the connection
                                // and beginning the transaction.
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    // Reached for SqlException raised outside the inner try, that is, while
                    // opening the connection or starting the transaction.
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Deletes the configuration for the given range.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="period">The period.</param>
        public void DeleteConfiguration(IConfiguration configuration, IPeriod period)
        {
            // Both arguments are checked before any factory or connection is created, so a null
            // argument never costs a round trip to the server.
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            if (period == null)
            {
                throw new ArgumentNullException("period");
            }

            using (var factory = ConnectionFactoryWithLongerTimeout.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                // The procedure receives the configuration id and the two period
                                // bounds. Each parameter is written by index straight after its
                                // Add, so the Add order fixes the indexes 0, 1 and 2; inserting a
                                // parameter in between would shift every later index.
                                var commadText = "deleteConfigurationData";
                                command.CommandText = commadText;
                                command.CommandType = CommandType.StoredProcedure;
                                command.Parameters.Add(new SqlParameter("configurationId", SqlDbType.BigInt));
                                command.Parameters[0].Value = configuration.DatabaseId;
                                command.Parameters.Add(new SqlParameter("startTime", SqlDbType.DateTime));
                                command.Parameters[1].Value = period.StartTime;
                                command.Parameters.Add(new SqlParameter("stopTime", SqlDbType.DateTime));
                                command.Parameters[2].Value = period.StopTime;
                                // A CommandTimeout of 0 tells ADO.NET to wait without limit
                                // instead of the default 30 seconds, which matters when a long
                                // period holds many rows.
                                command.CommandTimeout = 0;
                                command.ExecuteNonQuery();

                                // Runs after the stored procedure on the same command and
                                // transaction, so the configuration data and the measurements for
                                // the period are committed together or, on a SqlException, rolled
                                // back together.
                                SqlServerStructuralDatabaseLayerHelper.DeleteMeasurements(configuration, period, command);
                                transaction.Commit();
                            }
                            catch (SqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Delete device
        /// </summary>
        /// <param name="deviceId">
        /// Database id of device
        /// </param>
        public void DeleteDevice(long deviceId)
        {
            // Like the other deletes, this one uses the factory with the scaled connect timeout
            // and a command timeout of 0.
            using (var factory = ConnectionFactoryWithLongerTimeout.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                // deleteDevice receives only the device id. No per-configuration
                                // measurement step follows here, unlike the overload that takes a
                                // period.
                                string commadText = "deleteDevice";
                                command.CommandText = commadText;
                                command.CommandType = CommandType.StoredProcedure;
                                command.Parameters.Add(new SqlParameter("deviceId", SqlDbType.BigInt));
                                command.Parameters[0].Value = deviceId;
                                command.CommandTimeout = 0;
                                command.ExecuteNonQuery();

                                transaction.Commit();
                            }
                            catch (SqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Delete device
        /// </summary>
        /// <param name="device">device entity</param>
        /// <param name="period">time range</param>
        /// <returns>true, the device has been deleted otherwise false</returns>
        public bool DeleteDevice(IDevice device, IPeriod period)
        {
            // Both null checks come first; the procedure and the per-configuration deletions below
            // all need the device id and the period bounds.
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            if (period == null)
            {
                throw new ArgumentNullException("period");
            }

            using (var factory = ConnectionFactoryWithLongerTimeout.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                string commadText = "deleteDeviceData";
                                command.CommandText = commadText;
                                command.CommandType = CommandType.StoredProcedure;
                                command.Parameters.Add(new SqlParameter("deviceId", SqlDbType.BigInt));
                                command.Parameters[0].Value = device.DatabaseId;
                                command.Parameters.Add(new SqlParameter("startTime", SqlDbType.DateTime));
                                command.Parameters[1].Value = period.StartTime;
                                command.Parameters.Add(new SqlParameter("stopTime", SqlDbType.DateTime));
                                command.Parameters[2].Value = period.StopTime;
                                // returnValue is an output parameter filled by the procedure. It
                                // is read as int after execution, so the procedure must set it; a
                                // NULL arrives as DBNull.Value and the cast would throw
                                // InvalidCastException.
                                command.Parameters.Add(new SqlParameter("returnValue", SqlDbType.Int));
                                command.Parameters[3].Direction = ParameterDirection.Output;
                                command.CommandTimeout = 0;
                                command.ExecuteNonQuery();

                                // Read right after ExecuteNonQuery, before the same command object
                                // is handed to the helper once per configuration.
                                var returnValue = (int)command.Parameters[3].Value;

                                // Each configuration of the device has its measurements removed
                                // for the same period, on the shared command and transaction. An
                                // empty Configurations collection skips this step and only the
                                // procedure's work is committed.
                                foreach (var currentConfig in device.Configurations)
                                {
                                    SqlServerStructuralDatabaseLayerHelper.DeleteMeasurements(currentConfig, period, command);
                                }

                                transaction.Commit();

                                // The result reflects only the procedure's flag: true when it set
                                // 1, false for any other value such as 0 or 2. The measurement
                                // deletions above have been committed either way.
                                return returnValue == 1;
                            }
                            catch (SqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }
        #endregion

        #region CRUD device operations
        /// <summary>
        /// Create device ignore channels
        /// </summary>
        /// <param name="accessControlService"> access control service</param>
        /// <param name="deviceInfo">device information</param>
        /// <param name="configInfo">config info</param>
        /// <returns>device result entity</returns>
        public DeviceResult CreateDeviceIgnoreChannels(IAccessControlService accessControlService, DeviceInfo deviceInfo, ConfigurationInfo configInfo)
        {
            // Entry without a drop target: passes useParentNode false and a null parent, so a
            // newly inserted device gets its plant node under the tree root that the helper looks
            // up.
            return CreateDeviceIgnoreChannels(accessControlService, deviceInfo, configInfo, false, null);
        }

        /// <summary>
        /// Create if new device.
        /// </summary>
        /// <param name="accessControlService">
        /// access control service 
        /// </param>
        /// <param name="deviceInfo">
        /// device information
        /// </param>
        /// <param name="configInfo">
        /// config info
        /// </param>
        /// <returns>
        /// device result entity
        /// </returns>
        public DeviceResult CreateIfNewDevice(IAccessControlService accessControlService, DeviceInfo deviceInfo, ConfigurationInfo configInfo)
        {
            // Same defaults as CreateDeviceIgnoreChannels above: no drop target, so a new device's
            // plant node goes under the root, and the configuration step is
            // CreateIfNewConfiguration.
            return CreateIfNewDevice(accessControlService, deviceInfo, configInfo, false, null);
        }

        /// <summary>
        /// Create if new device.
        /// </summary>
        /// <param name="accessControlService"> access control service</param>
        /// <param name="deviceInfo">device information</param>
        /// <param name="configInfo">config info</param>
        /// <param name="parentNode">parent node (where drop event happened)</param>
        /// <returns> device result entity</returns>
        public DeviceResult CreateIfNewDevice(IAccessControlService accessControlService, DeviceInfo deviceInfo, ConfigurationInfo configInfo, IPlantNode parentNode)
        {
            // Drop-target variant. useParentNode true makes a new device's plant node a child of
            // parentNode. parentNode.DatabaseId is read only on the insert path, so a null parent
            // passes unnoticed when an existing device is reused and fails only when a device is
            // actually created.
            return CreateIfNewDevice(accessControlService, deviceInfo, configInfo, true, parentNode);
        }

        /// <summary>
        /// Get device
        /// </summary>
        /// <param name="configuration">
        /// The configuration. 
        /// </param>
        /// <returns>
        /// DatabaseResult with requested device from database
        /// </returns>
        public DatabaseResult<IDevice> GetDevice(IBusinessEntity configuration)
        {
            // Two queries in sequence: GetDeviceId first resolves the owning device id through its
            // own factory scope, then GetDevice loads that device through another. A configuration
            // without a device row throws DatabaseException before the second query runs.
            return GetDevice(GetDeviceId(configuration));
        }

        /// <summary>
        /// Get devices
        /// </summary>
        /// <param name="deviceInfo">
        /// The device Info. 
        /// </param>
        /// <returns>
        /// Devices that fulfill the conditions in the device info parameter.
        /// </returns>
        /// <remarks>
        /// Only use this method to get existing devices from the database.
        /// </remarks>
        public DatabaseResultList<IDevice> GetDevices(DeviceInfo deviceInfo)
        {
            // Starts true and is only ever lowered, so a single device with a bad checksum, or a
            // bad configuration checksum inside one, marks the whole list invalid.
            bool checksumsAreValid = true;
            var devices = new List<IDevice>();

            // No transaction here; each device is loaded afterwards by GetDevice with its own
            // ReadCommitted transaction.
            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var command = connection.CreateCommand())
                    {
                        // Sets the SQL text and binds the identifying values from deviceInfo; the
                        // comparison method chosen inside decides which of those values the query
                        // actually matches on.
                        PrepareSelectExistingDeviceCommand(deviceInfo, command);

                        using (var dataset = new DataSet())
                        {
                            dataset.Locale = CultureInfo.InvariantCulture;

                            using (var adapter = new SqlDataAdapter(command))
                            {
                                adapter.Fill(dataset);
                            }

                            // Any result set, even one with zero rows, takes this branch; zero
                            // rows give an empty list flagged valid. Only a query that produces no
                            // result set at all gives a null list, also flagged valid.
                            if (dataset.Tables.Count > 0)
                            {
                                foreach (DataRow row in dataset.Tables[0].Rows)
                                {
                                    // Unboxing to long requires the id column to arrive as a
                                    // 64-bit integer, SQL bigint; any other integer width throws
                                    // InvalidCastException.
                                    long deviceId = (long)row["id"];

                                    // GetDevice creates its own factory scope and transaction
                                    // while this method's scope is still open, so N matching ids
                                    // mean N further device loads, each with its own configuration
                                    // queries. An id deleted between the two queries makes
                                    // GetDevice throw, which ends the whole call instead of
                                    // skipping that device.
                                    DatabaseResult<IDevice> tempDevice = this.GetDevice(deviceId);

                                    if (tempDevice.Result != null)
                                    {
                                        devices.Add(tempDevice.Result);
                                    }

                                    // The per-device flag already includes that device's
                                    // configurations, as computed inside GetDevice.
                                    if (!tempDevice.IsChecksumValid)
                                    {
                                        checksumsAreValid = false;
                                    }
                                }
                            }
                            else
                            {
                                // A missing result set is reported as a null list rather than an
                                // error; callers must test the list for null.
                                return new DatabaseResultList<IDevice>(null, true);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }

            return new DatabaseResultList<IDevice>(devices, checksumsAreValid);
        }

        /// <summary>
        /// Get device
        /// </summary>
        /// <param name="deviceDatabaseId">The device Database id. </param>
        /// <returns>
        /// DatabaseResult with device entity
        /// </returns>
        public DatabaseResult<IDevice> GetDevice(long deviceDatabaseId)
        {
            // Reads use the default factory with the connection string as configured.
            using (var factory = _factory.Create())
            {
                try
                {
                    // Created before the connection is opened and filled straight from the row; it
                    // is returned only when the select finds a row.
                    var device = new Jalvirio.Fdm.Common.BusinessEntities.Device();

                    var connection = factory.Open();

                    // ReadCommitted suffices for this read-only sequence: the device row and then
                    // its configurations are read through one command inside one transaction,
                    // committed just before returning.
                    using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            // Resource SQL text with a single @id parameter; CommandType stays
                            // Text.
                            command.CommandText = Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Sql_SelectDeviceById;
                            command.Transaction = transaction;
                            command.Parameters.AddWithValue("@id", deviceDatabaseId);

                            try
                            {
                                using (var dataset = new DataSet())
                                {
                                    dataset.Locale = CultureInfo.InvariantCulture;

                                    using (var adapter = new SqlDataAdapter(command))
                                    {
                                        adapter.Fill(dataset);
                                    }

                                    // Only the first row is used. When no row matches, control
                                    // leaves the using blocks without a commit, disposing the
                                    // SqlTransaction rolls it back, and the DeviceIdNotFound
                                    // exception at the end of the method is thrown.
                                    if (dataset.Tables.Count > 0 && dataset.Tables[0].Rows.Count > 0)
                                    {
                                        var row = dataset.Tables[0].Rows[0];

                                        device.DatabaseId = deviceDatabaseId;
                                        // Each direct cast unboxes and needs the exact column
                                        // type: text columns as strings, subType as smallint
                                        // (short), manufacturerId and crc as int, dataIntegrity as
                                        // tinyint (byte). A NULL in any of them throws
                                        // InvalidCastException. status goes through
                                        // Convert.ToInt32 and deviceType through Enum.ToObject,
                                        // and both accept any integer width.
                                        device.Name = (string)row["name"];
                                        device.HumanReadableDeviceName = (string)row["humanReadableName"];
                                        device.DeviceType = (DeviceType)Enum.ToObject(typeof(DeviceType), row["deviceType"]);
                                        device.Subtype = (short)row["subType"];
                                        device.SerialNumber = (string)row["serialNumber"];
                                        device.VersionNumber = (string)row["versionNumber"];
                                        device.CommunicationSetting = new OnlineCommunicationSetting((string)row["onlineSetting"]);
                                        device.OrderCode = (string)row["orderCode"];
                                        device.OrderIdent = (string)row["orderIdent"];
                                        device.ProgramInformation = (string)row["programInfo"];
                                        device.EnpVersion = (string)row["enpVersion"];
                                        device.ManufacturerIdent = (int)row["manufacturerId"];
                                        device.Status = (DeviceStatus)Enum.ToObject(typeof(DeviceStatus), Convert.ToInt32(row["status"], CultureInfo.InvariantCulture));
                                        device.DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), (byte)row["dataIntegrity"]);

                                        // Calculated from the fields just loaded, before
                                        // Configurations is assigned, and compared with the stored
                                        // crc. A device field added later must be loaded above
                                        // this line, or the recomputed value will differ from the
                                        // value stored with the row.
                                        var existingChecksum = (int)row["crc"];
                                        var calculatedChecksum = Checksum.CalculateChecksum(device);
                                        var isChecksumValid = existingChecksum == calculatedChecksum;

                                        // Loads the device's configurations with the same enlisted
                                        // command, so the helper's queries run inside this
                                        // transaction; the helper returns its own checksum verdict
                                        // for all of them together.
                                        var getConfigsResult = SqlServerStructuralDatabaseLayerHelper.GetConfigurationsForDevice(device.DatabaseId, command);

                                        device.Configurations = getConfigsResult.Results;

                                        // A configuration checksum failure, or an integrity value
                                        // that already marks the checksum invalid, adds the
                                        // ChecksumInvalid bit and forces a false result. A
                                        // mismatch of the device row's own crc lowers only
                                        // isChecksumValid and leaves DataIntegrity as read.
                                        if (!getConfigsResult.IsChecksumValid || device.DataIntegrity.IsChecksumInvalid())
                                        {
                                            device.DataIntegrity |= DataIntegrityType.ChecksumInvalid;
                                            isChecksumValid = false;
                                        }

                                        transaction.Commit();

                                        return new DatabaseResult<IDevice>(device, isChecksumValid);
                                    }
                                }
                            }
                            catch (SqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }

            // Reached only when the select returned no row for the id; the text differs from the
            // generic database error so callers can tell the two apart.
            throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DeviceIdNotFound);
        }

        /// <summary>
        /// Get all devices
        /// </summary>
        /// <returns>
        /// DatabaseResultList with devices
        /// </returns>
        public DatabaseResultList<IDevice> GetAllDevices()
        {
            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            // Selects every device row; the configuration queries below then run
                            // one after another on the same command and transaction.
                            command.CommandText = Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Sql_SelectAllDevices;
                            command.Transaction = transaction;

                            try
                            {
                                using (var dataset = new DataSet())
                                {
                                    dataset.Locale = CultureInfo.InvariantCulture;

                                    using (var adapter = new SqlDataAdapter(command))
                                    {
                                        adapter.Fill(dataset);
                                    }

                                    {
                                        // Aggregated over every device and its configurations; one
                                        // mismatch anywhere makes the whole list report invalid.
                                        bool checksumIsValid = true;

                                        var result = new List<IDevice>();
                                        if (dataset.Tables.Count > 0 && dataset.Tables[0].Rows.Count > 0)
                                        {
                                            for (int i = 0; i < dataset.Tables[0].Rows.Count; i++)
                                            {
                                                var row = dataset.Tables[0].Rows[i];
                                                // Same column mapping and type rules as GetDevice,
                                                // except that the id comes from the row rather than
                                                // from an argument.
                                                var currentDevice =
                                                    new Jalvirio.Fdm.Common.BusinessEntities.Device
                                                    {
                                                        DatabaseId = (long)row["id"],
                                                        Name = (string)row["name"],
                                                        HumanReadableDeviceName = (string)row["humanReadableName"],
                                                        DeviceType = (DeviceType)Enum.ToObject(typeof(DeviceType), row["deviceType"]),
                                                        Subtype = (short)row["subType"],
                                                        SerialNumber = (string)row["serialNumber"],
                                                        VersionNumber = (string)row["versionNumber"],
                                                        CommunicationSetting = new OnlineCommunicationSetting((string)row["onlineSetting"]),
                                                        OrderCode = (string)row["orderCode"],
                                                        OrderIdent = (string)row["orderIdent"],
                                                        ProgramInformation = (string)row["programInfo"],
                                                        EnpVersion = (string)row["enpVersion"],
                                                        ManufacturerIdent = (int)row["manufacturerId"],
                                                        Status = (DeviceStatus)Enum.ToObject(typeof(DeviceStatus), Convert.ToInt32(row["status"], CultureInfo.InvariantCulture)),
                                                        DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), (byte)row["dataIntegrity"])
                                                    };

                                                // Added before its configurations are loaded; the
                                                // same object is filled in place afterwards, so the
                                                // list entry carries the configurations too.
                                                result.Add(currentDevice);

                                                // Unlike GetDevice, a mismatch here only lowers the
                                                // list flag; the device's DataIntegrity keeps the
                                                // value stored in its row and gains no
                                                // ChecksumInvalid bit.
                                                if ((int)row["crc"] != Checksum.CalculateChecksum(currentDevice))
                                                {
                                                    checksumIsValid = false;
                                                }

                                                // One helper call per device on the shared command;
                                                // for N devices this issues N further queries inside
                                                // the same ReadCommitted transaction.
                                                var getConfigsResult = SqlServerStructuralDatabaseLayerHelper.GetConfigurationsForDevice(currentDevice.DatabaseId, command);

                                                currentDevice.Configurations = getConfigsResult.Results;

                                                if (!getConfigsResult.IsChecksumValid)
                                                {
                                                    checksumIsValid = false;
                                                }
                                            }

                                            transaction.Commit();
                                        }

                                        // With no rows the list is empty and checksumIsValid stays
                                        // true.
                                        return new DatabaseResultList<IDevice>(result, checksumIsValid);
                                    }
                                }
                            }
                            catch (SqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Get configuration
        /// </summary>
        /// <param name="configurationDatabaseId">
        /// The configuration database id. 
        /// </param>
        /// <returns>
        /// DatabaseResult with requested configuration from database
        /// </returns>
        public DatabaseResult<IConfiguration> GetConfiguration(long configurationDatabaseId)
        {
            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();
                    using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                // The helper returns a list even for one id; the count below
                                // decides what counts as found.
                                var getConfigsResult = SqlServerStructuralDatabaseLayerHelper.GetConfiguration(configurationDatabaseId, command);

                                // Committed before the result is examined, since only in-memory
                                // data is used afterwards.
                                transaction.Commit();

                                // Zero rows and several rows both produce a null configuration
                                // flagged valid: a count of 0 gives null, 1 gives that
                                // configuration with the helper's checksum verdict, 2 gives null
                                // again.
                                if (getConfigsResult.Results.Count != 1)
                                {
                                    return new DatabaseResult<IConfiguration>(null, true);
                                }
                                else
                                {
                                    return new DatabaseResult<IConfiguration>(getConfigsResult.Results[0], getConfigsResult.IsChecksumValid);
                                }
                            }
                            catch (SqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Merge configurations
        /// </summary>
        /// <param name="device">device entity</param>
        /// <param name="sourceConfigIndex">
        /// first config index
        /// </param>
        /// <param name="targetConfigIndex">
        /// second config index
        /// </param>
        /// <returns>merge configurations result value</returns>
        public MergeConfigurationsResult MergeConfigurations(IDevice device, int sourceConfigIndex, int targetConfigIndex)
        {
            // The null check comes first because Configurations is read at once to validate the
            // indexes.
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            // Both indexes are compared with the count before any database access. With 3
            // configurations, source 3, target 5, or source equal to target, such as 1 and 1, all
            // return Error.
            int configCount = device.Configurations.Count;
            if (configCount <= sourceConfigIndex || configCount <= targetConfigIndex || sourceConfigIndex == targetConfigIndex)
            {
                return MergeConfigurationsResult.Error;
            }

            IConfiguration sourceConfiguration = device.Configurations[sourceConfigIndex];
            IConfiguration targetConfiguration = device.Configurations[targetConfigIndex];

            // The helper compares the two in-memory configurations and produces the channel, limit
            // and batch settings pairs used below. When it reports them incompatible,
            // ChannelOverhead is returned without touching the database.
            var mergeConfigurationHelper = new MergeConfigurationHelper(sourceConfiguration, targetConfiguration);

            if (!mergeConfigurationHelper.IsCompatible)
            {
                return MergeConfigurationsResult.ChannelOverhead;
            }

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    // The overlap test, every reference update and the deletion of the source
                    // configuration run in one Serializable transaction, so the overlap answer
                    // cannot be changed by other sessions before the rewrite commits.
                    using (var transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                // Checked inside the transaction on the same command. Returning
                                // here leaves the transaction uncommitted; nothing has been
                                // written, and disposing the SqlTransaction rolls it back.
                                bool isOverlapping = SqlServerStructuralDatabaseLayerHelper.IsOverlappingTimeSpan(sourceConfiguration.DatabaseId, targetConfiguration.DatabaseId, command);

                                if (isOverlapping)
                                {
                                    return MergeConfigurationsResult.ErrorOverlappingTimespans;
                                }

                                // First the configuration-level references move from source to
                                // target. Parameters.Clear is needed before each procedure switch
                                // because parameters are addressed by index 0 and 1, which would
                                // otherwise still point at the previous call's values.
                                command.CommandText = "updateConfigurationReferences";
                                command.CommandType = CommandType.StoredProcedure;
                                command.Parameters.Clear();
                                command.Parameters.Add(new SqlParameter("sourceConfigurationId", SqlDbType.BigInt));
                                command.Parameters[0].Value = sourceConfiguration.DatabaseId;
                                command.Parameters.Add(new SqlParameter("targetConfigurationId", SqlDbType.BigInt));
                                command.Parameters[1].Value = targetConfiguration.DatabaseId;
                                command.ExecuteNonQuery();

                                // One call per channel pair. Analog and digital channels go to
                                // different procedures, chosen by IsAnalogChannel, and both
                                // receive the source and target channel ids.
                                foreach (var reference in mergeConfigurationHelper.ChannelReferences)
                                {
                                    if (reference.IsAnalogChannel)
                                    {
                                        command.CommandText = "updateAnalogChannelReferences";
                                        command.CommandType = CommandType.StoredProcedure;
                                        command.Parameters.Clear();
                                        command.Parameters.Add(new SqlParameter("sourceChannelId", SqlDbType.BigInt));
                                        command.Parameters[0].Value = reference.SourceDatabaseId;
                                        command.Parameters.Add(new SqlParameter("targetChannelId", SqlDbType.BigInt));
                                        command.Parameters[1].Value = reference.TargetDatabaseId;
                                        command.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        command.CommandText = "updateDigitalChannelReferences";
                                        command.CommandType = CommandType.StoredProcedure;
                                        command.Parameters.Clear();
                                        command.Parameters.Add(new SqlParameter("sourceChannelId", SqlDbType.BigInt));
                                        command.Parameters[0].Value = reference.SourceDatabaseId;
                                        command.Parameters.Add(new SqlParameter("targetChannelId", SqlDbType.BigInt));
                                        command.Parameters[1].Value = reference.TargetDatabaseId;
                                        command.ExecuteNonQuery();
                                    }
                                }

                                // Limit settings pairs follow the same source-to-target pattern
                                // with their own procedure and parameter names.
                                foreach (var reference in mergeConfigurationHelper.LimitReferences)
                                {
                                    command.CommandText = "updateAlarmReportsLimitReferences";
                                    command.CommandType = CommandType.StoredProcedure;
                                    command.Parameters.Clear();
                                    command.Parameters.Add(new SqlParameter("sourceLimitSettingsId", SqlDbType.BigInt));
                                    command.Parameters[0].Value = reference.SourceDatabaseId;
                                    command.Parameters.Add(new SqlParameter("targetLimitSettingsId", SqlDbType.BigInt));
                                    command.Parameters[1].Value = reference.TargetDatabaseId;
                                    command.ExecuteNonQuery();
                                }

                                // Batch settings pairs are handled last, again with Clear before
                                // each call so indexes 0 and 1 hold this pair's ids.
                                foreach (var reference in mergeConfigurationHelper.BatchSettingsReferences)
                                {
                                    command.CommandText = "updateBatchSettingsReferences";
                                    command.CommandType = CommandType.StoredProcedure;
                                    command.Parameters.Clear();
                                    command.Parameters.Add(new SqlParameter("sourceBatchSettingsId", SqlDbType.BigInt));
                                    command.Parameters[0].Value = reference.SourceDatabaseId;
                                    command.Parameters.Add(new SqlParameter("targetBatchSettingsId", SqlDbType.BigInt));
                                    command.Parameters[1].Value = reference.TargetDatabaseId;
                                    command.ExecuteNonQuery();
                                }

                                // Runs after every reference update, so all of them are applied
                                // before the source configuration row is deleted.
                                SqlServerStructuralDatabaseLayerHelper.DeleteConfiguration(sourceConfiguration.DatabaseId, command);

                                // The caller's device object is changed too: the source entry is
                                // removed by its index, and configurations after it in that list
                                // move down one position.
                                device.Configurations.RemoveAt(sourceConfigIndex);

                                // Everything above commits in one step; a SqlException before this
                                // point rolls back all reference updates and the deletion
                                // together.
                                transaction.Commit();

                                return MergeConfigurationsResult.Successful;
                            }
                            catch (SqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Merge devices
        /// </summary>
        /// <param name="sourceNode">source node to store new answer in database</param>
        /// <param name="targetNode">target node to store new answer in database</param>
        /// <param name="sourceDevice">source device entity</param>
        /// <param name="targetDevice">target device entity</param>
        /// <returns>merge devices result value</returns>
        public MergeDevicesResult MergeDevices(IPlantNode sourceNode, IPlantNode targetNode, IDevice sourceDevice, IDevice targetDevice)
        {
            if (sourceDevice == null)
            {
                throw new ArgumentNullException("sourceDevice");
            }

            if (targetDevice == null)
            {
                throw new ArgumentNullException("targetDevice");
            }

            // Both nodes must exist and be device nodes; a null node and a node of another type
            // produce the same ArgumentException.
            if (sourceNode == null || targetNode == null || sourceNode.PlantNodeType != PlantNodeType.Device || targetNode.PlantNodeType != PlantNodeType.Device)
            {
                throw new ArgumentException("SourceNode or TargetNode have wrong type!");
            }

            // The compatibility rule lives in the device entity; an incompatible pair is rejected
            // before any connection is opened.
            if (!sourceDevice.TargetDeviceCanBeMerged(targetDevice))
            {
                throw new ArgumentException("Incompatible device types or devices don't exist.");
            }

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                // Check, if the time spans of the configurations are overlapping because
                                // merging causes DatabaseErrors when merging two devices with overlapping configs.
                                foreach (var sourceConfig in sourceDevice.Configurations)
                                {
                                    foreach (var targetConfig in targetDevice.Configurations)
                                    {
                                        DateTime dateTimeToStart = new DateTime(3000, 1, 1); // I cannot use .MaxValues, because SQL Server supports dates only until 9999
                                        DateTime dateTimeFromEnd = new DateTime(1754, 1, 1);
                                        // The seed is reversed, start after stop, and rebuilt for
                                        // every pair. Configurations are compared pairwise, so N
                                        // source and M target configurations issue 2·N·M range
                                        // queries on the shared command.
                                        IPeriod totalPeriod = new Period(dateTimeToStart, dateTimeFromEnd);

                                        var sourceConfigPeriod = SqlServerStructuralDatabaseLayerHelper.GetPartialConfigurationRange(sourceConfig.DatabaseId, totalPeriod, command);
                                        var targetConfigPeriod = SqlServerStructuralDatabaseLayerHelper.GetPartialConfigurationRange(targetConfig.DatabaseId, totalPeriod, command);

                                        // Open-interval overlap: source 1–5 and target 5–9 do not
                                        // overlap, since 5 > 5 is false, while source 1–6 and
                                        // target 5–9 do. If the helper hands back the seed
                                        // unchanged for a configuration without data, start 3000
                                        // and stop 1754 fail both comparisons against any real
                                        // range, so such a configuration never overlaps.
                                        if (sourceConfigPeriod.StopTime > targetConfigPeriod.StartTime && sourceConfigPeriod.StartTime < targetConfigPeriod.StopTime)
                                        {
                                            // Returning here leaves the transaction uncommitted;
                                            // nothing has been written yet.
                                            return MergeDevicesResult.ErrorOverlappingTimespans;
                                        }
                                    }
                                }

                                // mergeDevices takes the device ids from the plant nodes'
                                // DeviceOrConfigurationId, not from sourceDevice and targetDevice,
                                // so the nodes and the entities must describe the same two
                                // devices.
                                command.CommandText = "mergeDevices";
                                command.CommandType = CommandType.StoredProcedure;
                                command.Parameters.Clear();
                                command.Parameters.Add(new SqlParameter("sourceDeviceId", SqlDbType.BigInt));
                                command.Parameters[0].Value = sourceNode.DeviceOrConfigurationId;
                                command.Parameters.Add(new SqlParameter("sourcePlantNodeId", SqlDbType.BigInt));
                                command.Parameters[1].Value = sourceNode.DatabaseId;
                                command.Parameters.Add(new SqlParameter("targetDeviceId", SqlDbType.BigInt));
                                command.Parameters[2].Value = targetNode.DeviceOrConfigurationId;
                                command.Parameters.Add(new SqlParameter("targetPlantNodeId", SqlDbType.BigInt));
                                command.Parameters[3].Value = targetNode.DatabaseId;
                                command.Parameters.Add(new SqlParameter("returnValue", SqlDbType.Int));
                                command.Parameters[4].Direction = ParameterDirection.Output;
                                command.ExecuteNonQuery();

                                // Any nonzero value counts as failure and is thrown as
                                // ArgumentException. That exception is not a SqlException, so the
                                // inner handler does not run, disposing the transaction rolls the
                                // merge back, and the caller receives the ArgumentException.
                                int returnValue = (int)command.Parameters[4].Value;

                                if (returnValue != 0)
                                {
                                    throw new ArgumentException("Incompatible device types or devices don't exist.");
                                }

                                // set status flag InUnmanagedFolder for target device
                                targetDevice.Status |= DeviceStatus.InUnmanagedFolder;
                                // Writes the target device, including the status flag added just
                                // above, through the same enlisted command, so the update commits
                                // together with the merge.
                                SqlServerStructuralDatabaseLayerHelper.UpdateDevice(command, targetDevice);

                                transaction.Commit();

                                return MergeDevicesResult.Successful;
                            }
                            catch (SqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Create configuration if new
        /// </summary>
        /// <param name="device">device entity</param>
        /// <param name="configInfo">config info</param>
        /// <returns>config entity</returns>
        public IConfiguration CreateIfNewConfiguration(IDevice device, ConfigurationInfo configInfo)
        {
            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                // All the work is in the helper; this method only supplies a
                                // Serializable transaction, so whatever the helper reads and
                                // writes commits as one unit or is rolled back on a SqlException.
                                var config = SqlServerStructuralDatabaseLayerHelper.CreateIfNewConfiguration(device, configInfo, command);
                                transaction.Commit();

                                return config;
                            }
                            catch (SqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }
        #endregion

        #region helper methods for configurations operations - simple checks
        /// <summary>
        /// Check if database has data for this configuration in this period.
        /// </summary>
        /// <param name="configuration">
        ///     the configuration
        /// </param>
        /// <param name="period">
        ///     the time range
        /// </param>
        /// <returns>
        /// true if database has data for this configuration in this period
        /// </returns>
        public bool IsDataAvailable(IConfiguration configuration, IPeriod period)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            if (period == null)
            {
                throw new ArgumentNullException("period");
            }

            using (var factory = _factory.Create())
            {
                try
                {
                    // Only SqlException is translated in this method; an InvalidOperationException
                    // while opening propagates unchanged.
                    var connection = factory.Open();

                    using (var command = connection.CreateCommand())
                    {
                        // The helper receives a bare BusinessEntity carrying only the
                        // configuration's DatabaseId; nothing else of the configuration reaches
                        // it.
                        IBusinessEntity configurationEntity = new BusinessEntity { DatabaseId = configuration.DatabaseId };

                        //reverse time periode
                        IPeriod reversedPeriode = new Period(period.StopTime, period.StartTime);
                        // The reversed period is the seed. For a request of 10:00–12:00 the seed
                        // is start 12:00, stop 10:00, and comparing the result with it below tells
                        // whether the helper found anything.
                        IPeriod result = SqlServerStructuralDatabaseLayerHelper.GetConfigurationRange(configurationEntity, reversedPeriode, command);

                        // Both ends must still equal the seed to mean no data; for the example
                        // above, a result of start 12:00, stop 10:00 returns false.
                        if (result.StartTime == reversedPeriode.StartTime && result.StopTime == reversedPeriode.StopTime)
                        {
                            //-- no data in database
                            return false;
                        }

                        // Ranges that only touch count as outside. Data 08:00–10:00 against a
                        // request of 10:00–12:00 gives 12:00 <= 08:00 false and 10:00 <= 10:00
                        // true, so false. Data 09:00–11:00 fails both tests and yields true.
                        if (period.StopTime <= result.StartTime || result.StopTime <= period.StartTime)
                        {
                            //-- requested Period is not included in available range
                            return false;
                        }

                        return true;
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Check if database has data for this channel.
        /// </summary>
        /// <param name="channel">
        /// the channel
        /// </param>    
        /// <returns>
        /// true if database has data for this channel, otherwise false
        /// </returns>
        public bool IsDataAvailable(IChannel channel)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var command = connection.CreateCommand())
                    {
                        // Analog and digital channels are checked by different SQL texts with
                        // differently named parameters, chosen by IsAnalog.
                        if (channel.IsAnalog)
                        {
                            command.CommandText = Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Sql_CheckAnalogChannelData;
                            command.Parameters.AddWithValue("@analogChannelRef", channel.DatabaseId);
                        }
                        else
                        {
                            command.CommandText = Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Sql_CheckDigitalChannelData;
                            command.Parameters.AddWithValue("@digitalChannelRef", channel.DatabaseId);
                        }

                        // ExecuteScalar returns null when the query yields no row. A row whose
                        // first column is NULL returns DBNull.Value, which is not null and so
                        // counts as data being available.
                        object result = command.ExecuteScalar();

                        return result != null;
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }
        #endregion

        #region helper methods for (partial) configurations operations
        /// <summary>
        /// Get device range
        /// </summary>
        /// <param name="device">The device. </param>
        /// <returns>IPeriod with range</returns>
        public IPeriod GetDeviceRange(IDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            //Start reference date
            DateTime dateTimeToStart = new DateTime(3000, 1, 1);

            //End reference date
            DateTime dateTimeFromEnd = new DateTime(1753, 1, 1);
            // The running period is passed through every configuration: each helper call receives
            // the range built up by the previous one. An empty Configurations list leaves the seed
            // untouched and the method returns null.
            IPeriod totalPeriod = new Period(dateTimeToStart, dateTimeFromEnd);

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var command = connection.CreateCommand())
                    {
                        foreach (var currentConfig in device.Configurations)
                        {
                            totalPeriod = SqlServerStructuralDatabaseLayerHelper.GetConfigurationRange(currentConfig, totalPeriod, command);
                        }

                        // Both ends must have moved from the seed. If either still equals it, for
                        // example when the start is still 3000-01-01, null is returned even though
                        // the other end changed.
                        if (totalPeriod.StartTime != dateTimeToStart && totalPeriod.StopTime != dateTimeFromEnd)
                        {
                            return totalPeriod;
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Get configuration range
        /// </summary>
        /// <param name="configuration">
        /// The config. 
        /// </param>
        /// <returns>
        /// IPeriod with range
        /// </returns>
        public IPeriod GetConfigurationRange(IConfiguration configuration)
        {
            //Start reference date
            DateTime dateTimeToStart = new DateTime(3000, 1, 1);

            //End reference date
            DateTime dateTimeFromEnd = new DateTime(1753, 1, 1);
            IPeriod totalPeriod = new Period(dateTimeToStart, dateTimeFromEnd);

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var command = connection.CreateCommand())
                    {
                        // The same seed-and-compare rule as GetDeviceRange, applied to one
                        // configuration; null means the helper left at least one end at its seed
                        // value.
                        IPeriod result = SqlServerStructuralDatabaseLayerHelper.GetConfigurationRange(configuration, totalPeriod, command);

                        if (result.StartTime != totalPeriod.StartTime && result.StopTime != totalPeriod.StopTime)
                        {
                            return result;
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the partial configuration range.
        /// </summary>
        /// <param name="databaseId">The database id.</param>
        /// <returns>
        /// see summary
        /// </returns>
        public IPeriod GetPartialConfigurationRange(long databaseId)
        {
            var dateTimeToStart = new DateTime(3000, 1, 1);

            // use a conventional end time for fdm config ranges, (min and max values aren't comperable afterwards)
            var dateTimeFromEnd = new DateTime(1753, 1, 1);
            var totalPeriod = new Period(dateTimeToStart, dateTimeFromEnd);

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var command = connection.CreateCommand())
                    {
                        // Takes only the id and hands it to the helper; null is returned under the
                        // same rule as the other range methods.
                        IPeriod result = SqlServerStructuralDatabaseLayerHelper.GetPartialConfigurationRange(databaseId, totalPeriod, command);

                        if (result.StartTime != totalPeriod.StartTime && result.StopTime != totalPeriod.StopTime)
                        {
                            return result;
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }

            return null;
        }
        #endregion

        #region complete configuration range operations
        /// <summary>
        /// Get data range
        /// </summary>
        /// <param name="configurationDatabaseId">
        /// The config database Id. 
        /// </param>
        /// <returns>
        /// IPeriod with range
        /// </returns>
        public IPeriod GetDataRange(long configurationDatabaseId)
        {
            var dateTimeToStart = new DateTime(3000, 1, 1);

            // use a conventional end time for fdm config ranges, (min and max values aren't comperable afterwards)
            var dateTimeFromEnd = new DateTime(1753, 1, 1);
            var totalPeriod = new Period(dateTimeToStart, dateTimeFromEnd);

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var command = connection.CreateCommand())
                    {
                        // The procedure answers through two InputOutput parameters seeded with the
                        // reversed range. ExecuteNonQuery returns no rows; the values are read
                        // back from the parameter objects afterwards.
                        command.CommandText = "getconfigurationdatarange";
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.Clear();
                        command.Parameters.Add(new SqlParameter("configurationId", SqlDbType.BigInt));
                        command.Parameters[0].Value = configurationDatabaseId;
                        command.Parameters.Add(new SqlParameter("earliestTimestamp", SqlDbType.DateTime));
                        command.Parameters[1].Direction = ParameterDirection.InputOutput;
                        command.Parameters[1].Value = dateTimeToStart;
                        command.Parameters.Add(new SqlParameter("latestTimestamp", SqlDbType.DateTime));
                        command.Parameters[2].Direction = ParameterDirection.InputOutput;
                        command.Parameters[2].Value = dateTimeFromEnd;
                        command.ExecuteNonQuery();

                        // The casts need non-NULL output values; a NULL comes back as DBNull.Value
                        // and the cast throws InvalidCastException. If the earliest stays
                        // 3000-01-01 while the latest becomes a real time, the check below returns
                        // null.
                        IPeriod result = new Period((DateTime)command.Parameters[1].Value, (DateTime)command.Parameters[2].Value);

                        // if result equals the reference range, no values were found
                        if (result.StartTime != totalPeriod.StartTime && result.StopTime != totalPeriod.StopTime)
                        {
                            return result;
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Get event range
        /// </summary>
        /// <param name="configurationDatabaseId">
        /// The config database Id. 
        /// </param>
        /// <returns>
        /// IPeriod with range
        /// </returns>
        public IPeriod GetEventRange(long configurationDatabaseId)
        {
            var dateTimeToStart = new DateTime(3000, 1, 1);

            // use a conventional end time for fdm config ranges, (min and max values aren't comperable afterwards)
            var dateTimeFromEnd = new DateTime(1753, 1, 1);
            var totalPeriod = new Period(dateTimeToStart, dateTimeFromEnd);

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var command = connection.CreateCommand())
                    {
                        // Same InputOutput pattern as GetDataRange, against the procedure for the
                        // event range; the same both-ends-moved rule decides between the result
                        // and null.
                        command.CommandText = "getconfigurationeventrange";
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.Clear();
                        command.Parameters.Add(new SqlParameter("configurationId", SqlDbType.BigInt));
                        command.Parameters[0].Value = configurationDatabaseId;
                        command.Parameters.Add(new SqlParameter("earliestTimestamp", SqlDbType.DateTime));
                        command.Parameters[1].Direction = ParameterDirection.InputOutput;
                        command.Parameters[1].Value = dateTimeToStart;
                        command.Parameters.Add(new SqlParameter("latestTimestamp", SqlDbType.DateTime));
                        command.Parameters[2].Direction = ParameterDirection.InputOutput;
                        command.Parameters[2].Value = dateTimeFromEnd;
                        command.ExecuteNonQuery();
                        IPeriod result = new Period((DateTime)command.Parameters[1].Value, (DateTime)command.Parameters[2].Value);

                        // if result equals the reference range, no values were found
                        if (result.StartTime != totalPeriod.StartTime && result.StopTime != totalPeriod.StopTime)
                        {
                            return result;
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Update configuration range
        /// </summary>
        /// <param name="configurationDatabaseId">
        /// The config database Id. 
        /// </param>
        /// <returns>
        /// IPeriod[] with range
        /// </returns>
        public IPeriod[] UpdateConfigurationRange(long configurationDatabaseId)
        {
            // use a conventional end time for fdm config ranges, (min and max values aren't comperable afterwards)
            var invalidPeriod = new Period(new DateTime(3000, 1, 1), new DateTime(1753, 1, 1));

            // The event seed reuses the invalidPeriod object, while the data seed is a separate
            // Period with the same dates; both serve only as sentinels compared after the call.
            IPeriod eventRangeBeforeUpdate = invalidPeriod;

            IPeriod dataRangeBeforeUpdate = new Period(new DateTime(3000, 1, 1), new DateTime(1753, 1, 1));

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var command = connection.CreateCommand())
                    {
                        // One procedure call returns four InputOutput values: the event range in
                        // parameters 1 and 2 and the data range in 3 and 4, each seeded with the
                        // reversed sentinel.
                        command.CommandText = "updateconfigurationrange";
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.Clear();
                        command.Parameters.Add(new SqlParameter("configurationId", SqlDbType.BigInt));
                        command.Parameters[0].Value = configurationDatabaseId;
                        command.Parameters.Add(new SqlParameter("event_earliestTimestamp", SqlDbType.DateTime));
                        command.Parameters[1].Direction = ParameterDirection.InputOutput;
                        command.Parameters[1].Value = eventRangeBeforeUpdate.StartTime;
                        command.Parameters.Add(new SqlParameter("event_latestTimestamp", SqlDbType.DateTime));
                        command.Parameters[2].Direction = ParameterDirection.InputOutput;
                        command.Parameters[2].Value = eventRangeBeforeUpdate.StopTime;
                        command.Parameters.Add(new SqlParameter("data_earliestTimestamp", SqlDbType.DateTime));
                        command.Parameters[3].Direction = ParameterDirection.InputOutput;
                        command.Parameters[3].Value = dataRangeBeforeUpdate.StartTime;
                        command.Parameters.Add(new SqlParameter("data_latestTimestamp", SqlDbType.DateTime));
                        command.Parameters[4].Direction = ParameterDirection.InputOutput;
                        command.Parameters[4].Value = dataRangeBeforeUpdate.StopTime;
                        command.ExecuteNonQuery();

                        // Index 0 of the array holds the event range and index 1 the data range.
                        // Each entry is null when the returned pair is Equal to its sentinel, and
                        // otherwise a new Period built from the returned values; the test is
                        // whole-period equality rather than the both-ends rule of GetDataRange.
                        return new IPeriod[]
                            {
                                (eventRangeBeforeUpdate.Equals(new Period((DateTime)command.Parameters[1].Value, (DateTime)command.Parameters[2].Value)) ? null : new Period((DateTime)command.Parameters[1].Value, (DateTime)command.Parameters[2].Value)), 
                                (dataRangeBeforeUpdate.Equals(new Period((DateTime)command.Parameters[3].Value, (DateTime)command.Parameters[4].Value)) ? null : new Period((DateTime)command.Parameters[3].Value, (DateTime)command.Parameters[4].Value))
                            };
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }
        #endregion

        #region plant node operations
        /// <summary>
        /// Get plant node view topology
        /// </summary>
        /// <returns>
        /// The <see cref="DataTable"/>.
        /// </returns>
        public DataTable RawPlantView
        {
            get
            {
                using (var factory = _factory.Create())
                {
                    try
                    {
                        var connection = factory.Open();

                        using (var command = connection.CreateCommand())
                        {
                            // Single select without a transaction; the whole plant node table is
                            // returned as it comes from the server.
                            command.CommandText = Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Sql_SelectPlantNodes;

                            var result = new DataSet();
                            result.Locale = CultureInfo.InvariantCulture;

                            using (var adapter = new SqlDataAdapter(command))
                            {
                                adapter.Fill(result);
                            }

                            // A select that produces no result set is treated as a database error;
                            // an empty table is returned normally.
                            if (result.Tables.Count > 0)
                            {
                                return result.Tables[0];
                            }

                            throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError);
                        }
                    }
                    catch (SqlException ex)
                    {
                        throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the device node children.
        /// </summary>
        /// <param name="device">The device to determine the tree structure for.</param>
        /// <returns>Tree node with device children.</returns>
        public IPlantNode GetDeviceNodeWithChildren(IDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();
                    using (var command = connection.CreateCommand())
                    {
                        // The helper builds the node for the device id and its children through
                        // this connection; no transaction wraps its queries.
                        return SqlServerStructuralDatabaseLayerHelper.GetDeviceNodeWithChildren(device.DatabaseId, command);
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Update device.
        /// </summary>
        /// <param name="device">device</param>
        public void UpdateDevice(IDevice device)
        {
            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();
                    using (var command = connection.CreateCommand())
                    {
                        // Runs without a transaction and translates only SqlException. The two
                        // device-creation paths call this after their own transaction has
                        // committed and its scope has been disposed.
                        SqlServerStructuralDatabaseLayerHelper.UpdateDevice(command, device);
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Update database plant node
        /// </summary>
        /// <param name="node">
        /// The node. 
        /// </param>
        public void UpdatePlantNode(IPlantNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                // With a parent, the node is renamed and attached under that
                                // parent's id; a node with Parent null only gets its name changed.
                                if (node.Parent != null)
                                {
                                    command.CommandText = Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Sql_UpdatePlantNodeAndParentRef;
                                    command.Parameters.AddWithValue("@name", node.Name);
                                    command.Parameters.AddWithValue("@parentRef", node.Parent.DatabaseId);
                                    command.Parameters.AddWithValue("@id", node.DatabaseId);
                                }
                                else
                                {
                                    command.CommandText = Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Sql_UpdatePlantNode;
                                    command.Parameters.AddWithValue("@name", node.Name);
                                    command.Parameters.AddWithValue("@id", node.DatabaseId);
                                }

                                command.ExecuteNonQuery();
                                transaction.Commit();
                            }
                            catch (SqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Create plant node as child of parent node
        /// </summary>
        /// <param name="parentId">
        /// The id of the parent. 
        /// </param>
        /// <param name="name">
        /// The name. 
        /// </param>
        /// <param name="type">
        /// The type. 
        /// </param>
        /// <param name="deviceOrConfigurationId">
        /// The device or Configuration Id. 
        /// </param>
        /// <returns>
        /// the created plant node
        /// </returns>
        public IPlantNode CreatePlantNode(long parentId, string name, PlantNodeType type, long deviceOrConfigurationId)
        {
            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();
                    using (var command = connection.CreateCommand())
                    {
                        // The helper creates the node under parentId and returns it; this call
                        // runs without a transaction, so each statement the helper issues commits
                        // on its own.
                        return SqlServerStructuralDatabaseLayerHelper.CreatePlantNodeAddTo(parentId, name, type, deviceOrConfigurationId, command);
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Remove subtree controlled by node
        /// </summary>
        /// <param name="node">
        /// The node to remove.
        /// </param>
        public void RemoveSubtree(IPlantNode node)
        {
            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                // The helper removes the subtree of node through the enlisted
                                // command; inside one Serializable transaction a failure partway
                                // through rolls back every removal already made.
                                SqlServerStructuralDatabaseLayerHelper.RemoveRootFirst(node, command);

                                transaction.Commit();
                            }
                            catch (SqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }
        #endregion

        #region audit trail event operations
        /// <summary>
        /// Creates the audit trail event.
        /// </summary>
        /// <param name="auditTrailEvent">The audit trail.</param>
        public void CreateAuditTrailEvent(IAuditTrailEvent auditTrailEvent)
        {
            if (auditTrailEvent == null)
            {
                throw new ArgumentNullException("auditTrailEvent");
            }

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();
                    using (var command = connection.CreateCommand())
                    {
                        // No transaction: the single insert commits on its own.
                        string commandText = "insertFdmEvent";
                        command.CommandText = commandText;
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.Add(new SqlParameter("@timestmp", SqlDbType.DateTime));
                        command.Parameters[0].Value = auditTrailEvent.TimeStamp;
                        command.Parameters.Add(new SqlParameter("@eventCategory", SqlDbType.SmallInt));
                        // Category and flags are narrowed to byte and sent as SmallInt; in the
                        // default unchecked context an enum value above 255 would keep only its
                        // low eight bits.
                        command.Parameters[1].Value = (byte)auditTrailEvent.Category;
                        command.Parameters.Add(new SqlParameter("@eventId", SqlDbType.SmallInt));
                        command.Parameters[2].Value = auditTrailEvent.EventId;
                        command.Parameters.Add(new SqlParameter("@eventText", SqlDbType.NVarChar));
                        command.Parameters[3].Value = auditTrailEvent.Text;
                        command.Parameters.Add(new SqlParameter("@userId", SqlDbType.NVarChar));
                        command.Parameters[4].Value = auditTrailEvent.UserId;
                        command.Parameters.Add(new SqlParameter("@userName", SqlDbType.NVarChar));
                        command.Parameters[5].Value = auditTrailEvent.UserName;
                        command.Parameters.Add(new SqlParameter("@eventFlags", SqlDbType.SmallInt));
                        command.Parameters[6].Value = (byte)auditTrailEvent.Flags;
                        command.Parameters.Add(new SqlParameter("@deviceOrConfigurationRef", SqlDbType.BigInt));
                        command.Parameters[7].Value = auditTrailEvent.DeviceOrConfigurationId;
                        command.Parameters.Add(new SqlParameter("@checkSum", SqlDbType.Int));
                        // The same Checksum overload is applied on read in GetAuditTrailEvents, so
                        // every field that feeds it must round-trip through these parameters
                        // unchanged, or the loaded event will report a checksum mismatch.
                        command.Parameters[8].Value = Checksum.CalculateChecksum(auditTrailEvent);

                        command.ExecuteNonQuery();
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Gets the audit trail events.
        /// </summary>
        /// <returns>see summary</returns>
        public DatabaseResultList<IAuditTrailEvent> GetAuditTrailEvents()
        {
            // One mismatch among all events sets this false; every event is still returned.
            bool checksumsAreValid = true;
            var events = new List<IAuditTrailEvent>();

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();
                    using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                string commandText = "selectFdmEvents";
                                command.CommandText = commandText;
                                command.CommandType = CommandType.StoredProcedure;

                                var result = new DataSet();
                                result.Locale = CultureInfo.InvariantCulture;

                                using (var adapter = new SqlDataAdapter(command))
                                {
                                    adapter.Fill(result);
                                }

                                // Committed right after Fill; the rows are already in the DataSet,
                                // so the mapping below needs no open transaction.
                                transaction.Commit();

                                if (result.Tables.Count > 0)
                                {
                                    foreach (DataRow row in result.Tables[0].Rows)
                                    {
                                        var auditTrailEvent = new Jalvirio.Fdm.Common.BusinessEntities.AuditTrailEvent();
                                        auditTrailEvent.DatabaseId = (long)row["id"];
                                        auditTrailEvent.TimeStamp = (DateTime)row["timestamp"];
                                        // eventCategory goes through Convert.ToByte to match the
                                        // byte written on insert; eventFlags is passed to
                                        // Enum.ToObject as read, which accepts any integral column
                                        // type.
                                        auditTrailEvent.Category = (AuditTrailCategoryType)Enum.ToObject(typeof(AuditTrailCategoryType), Convert.ToByte(row["eventCategory"], CultureInfo.InvariantCulture));
                                        auditTrailEvent.EventId = (short)row["eventId"];
                                        auditTrailEvent.Text = (string)row["eventText"];
                                        auditTrailEvent.UserId = (string)row["userId"];
                                        auditTrailEvent.UserName = (string)row["userName"];
                                        auditTrailEvent.Flags = (AuditTrailEventFlags)Enum.ToObject(typeof(AuditTrailEventFlags), row["eventFlags"]);

                                        // A NULL reference leaves DeviceOrConfigurationId at the
                                        // entity's default.
                                        if (!row.IsNull("deviceOrConfigurationRef"))
                                        {
                                            auditTrailEvent.DeviceOrConfigurationId = Convert.ToInt64(row["deviceOrConfigurationRef"], CultureInfo.InvariantCulture);
                                        }

                                        // crc is unboxed as int, so the column must be a SQL int;
                                        // the comparison uses the event as mapped above, including
                                        // DatabaseId.
                                        var existingChecksum = (int)row["crc"];
                                        var calculatedChecksum = Checksum.CalculateChecksum(auditTrailEvent);
                                        if (existingChecksum != calculatedChecksum)
                                        {
                                            checksumsAreValid = false;
                                        }

                                        events.Add(auditTrailEvent);
                                    }
                                }

                                return new DatabaseResultList<IAuditTrailEvent>(events, checksumsAreValid);
                            }
                            catch (SqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }
        #endregion

        #region template operations
        /// <summary>
        /// Get template view topology
        /// </summary>
        /// <returns>
        /// data table with template view topology
        /// </returns>
        public DataTable RawTemplateView
        {
            get
            {
                using (var factory = _factory.Create())
                {
                    try
                    {
                        var connection = factory.Open();

                        using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                        {
                            using (var command = connection.CreateCommand())
                            {
                                command.Transaction = transaction;

                                try
                                {
                                    var result = new DataSet();

                                    // The same procedure that GetTemplateType scans; here the
                                    // whole table is returned to the caller.
                                    command.CommandText = "selectTemplates";
                                    command.CommandType = CommandType.StoredProcedure;
                                    result.Locale = CultureInfo.InvariantCulture;

                                    using (var adapter = new SqlDataAdapter(command))
                                    {
                                        adapter.Fill(result);
                                    }

                                    transaction.Commit();

                                    if (result.Tables.Count > 0)
                                    {
                                        return result.Tables[0];
                                    }

                                    // A missing result set is an error; an empty table is returned
                                    // normally.
                                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError);
                                }
                                catch (SqlException ex)
                                {
                                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                                }
                            }
                        }
                    }
                    catch (SqlException ex)
                    {
                        throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                    }
                }
            }
        }

        /// <summary>
        /// get template based on template node
        /// </summary>
        /// <param name="templateNode">template node</param>
        /// <returns>template</returns>
        public ITemplate GetVisualizationTemplate(ITemplateNode templateNode)
        {
            if (templateNode == null)
            {
                throw new ArgumentNullException("templateNode");
            }

            ITemplate template;

            // The node type selects the class to fill: LiveTemplate gives a LiveViewTemplate,
            // VisualizationTemplate a VisualizationTemplate, and any other type, such as a folder,
            // returns null without a database call.
            switch (templateNode.NodeType)
            {
                case TemplateNodeType.LiveTemplate:
                    template = new Jalvirio.Fdm.Common.BusinessEntities.Templates.LiveViewTemplate();
                    break;

                case TemplateNodeType.VisualizationTemplate:
                    template = new Jalvirio.Fdm.Common.BusinessEntities.Templates.VisualizationTemplate();
                    break;

                default:
                    return null;
            }

            // Loads by the node's VisualizationTemplateRef, not by the node's own DatabaseId.
            return GetTemplate(templateNode.VisualizationTemplateRef, template);
        }

        /// <summary>
        /// get visualization template
        /// </summary>
        /// <param name="databaseId">database id for template</param>
        /// <returns>visualization template</returns>
        public ITemplate GetVisualizationTemplate(long databaseId)
        {
            // Two round trips: GetTemplateType scans all templates to find the node type for this
            // id, then GetTemplate loads the template. An id with no template node throws
            // DatabaseException in the first step.
            TemplateNodeType templateNodeType = this.GetTemplateType(databaseId);

            ITemplate template;

            // Only LiveTemplate is tested; every other type gets a VisualizationTemplate object.
            if (templateNodeType == TemplateNodeType.LiveTemplate)
            {
                template = new Jalvirio.Fdm.Common.BusinessEntities.Templates.LiveViewTemplate();
            }
            else
            {
                template = new Jalvirio.Fdm.Common.BusinessEntities.Templates.VisualizationTemplate();
            }

            return GetTemplate(databaseId, template);
        }

        /// <summary>
        /// update visualization template
        /// </summary>
        /// <param name="visualizationTemplate">visualization template</param>
        public void UpdateVisualizationTemplate(ITemplate visualizationTemplate)
        {
            if (visualizationTemplate == null)
            {
                throw new ArgumentNullException("visualizationTemplate");
            }

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // Set once for all three procedures below; each change of CommandText
                            // is paired with Parameters.Clear so indexes start at 0 again.
                            command.CommandType = CommandType.StoredProcedure;

                            try
                            {
                                // The configuration references are removed first and rebuilt after
                                // the update, so the stored set ends up equal to the template's
                                // current TemplateData. A template that is not an
                                // IVisualizationTemplate ends with no references.
                                command.CommandText = "deleteTemplateConfigurations";
                                command.Parameters.Clear();
                                command.Parameters.Add(new SqlParameter("templateId", SqlDbType.BigInt));
                                command.Parameters[0].Value = visualizationTemplate.Id;
                                command.ExecuteNonQuery();

                                command.CommandText = "updateVisualizationTemplate";
                                command.Parameters.Clear();
                                command.Parameters.Add(new SqlParameter("templateId", SqlDbType.BigInt));
                                command.Parameters[0].Value = visualizationTemplate.Id;
                                command.Parameters.Add(new SqlParameter("templateName", SqlDbType.NVarChar));
                                command.Parameters[1].Value = visualizationTemplate.Name;
                                command.Parameters.Add(new SqlParameter("templateString", SqlDbType.Text));
                                // Serialize produces the text stored as the template body; the
                                // reverse step is Deserialize in GetTemplate.
                                command.Parameters[2].Value = visualizationTemplate.Serialize();
                                command.ExecuteNonQuery();

                                if (visualizationTemplate is IVisualizationTemplate)
                                {
                                    // One insert per TemplateData entry, each linking the template
                                    // id to that entry's configuration id.
                                    foreach (ITemplateData templateData in ((IVisualizationTemplate)visualizationTemplate).TemplateData)
                                    {
                                        command.CommandText = "insertTemplateConfigurationRef";
                                        command.Parameters.Clear();
                                        command.Parameters.Add(new SqlParameter("templateRef", SqlDbType.BigInt));
                                        command.Parameters[0].Value = visualizationTemplate.Id;
                                        command.Parameters.Add(new SqlParameter("configRef", SqlDbType.BigInt));
                                        command.Parameters[1].Value = templateData.ConfigurationDatabaseId;
                                        command.ExecuteNonQuery();
                                    }
                                }

                                transaction.Commit();
                            }
                            catch (SqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                            catch (DatabaseException ex)
                            {
                                // A DatabaseException raised inside the try is also rolled back
                                // and wrapped once more, so the caller sees the generic error text
                                // with the original as inner exception.
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Update template node name and parent
        /// </summary>
        /// <param name="templateNode">template node</param>
        public void UpdateTemplateNodeNameAndParent(ITemplateNode templateNode)
        {
            if (templateNode == null)
            {
                throw new ArgumentNullException("templateNode");
            }

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.CommandType = CommandType.StoredProcedure;
                            command.Transaction = transaction;

                            try
                            {
                                // Mirrors UpdatePlantNode: with a parent the node is renamed and
                                // attached under it, without one it is only renamed. The single
                                // statement still runs in a Serializable transaction.
                                if (templateNode.Parent != null)
                                {
                                    command.CommandText = "updateTemplateNodeNameAndParent";
                                    command.Parameters.Clear();
                                    command.Parameters.Add(new SqlParameter("templateName", SqlDbType.NVarChar));
                                    command.Parameters[0].Value = templateNode.Name;
                                    command.Parameters.Add(new SqlParameter("parentId", SqlDbType.BigInt));
                                    command.Parameters[1].Value = templateNode.Parent.DatabaseId;
                                    command.Parameters.Add(new SqlParameter("templateId", SqlDbType.BigInt));
                                    command.Parameters[2].Value = templateNode.DatabaseId;
                                }
                                else
                                {
                                    command.CommandText = "updateTemplateNodeName";
                                    command.Parameters.Clear();
                                    command.Parameters.Add(new SqlParameter("templateName", SqlDbType.NVarChar));
                                    command.Parameters[0].Value = templateNode.Name;
                                    command.Parameters.Add(new SqlParameter("templateId", SqlDbType.BigInt));
                                    command.Parameters[1].Value = templateNode.DatabaseId;
                                }

                                command.ExecuteNonQuery();
                                transaction.Commit();
                            }
                            catch (SqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                            catch (DatabaseException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// create template folder node as child of parent node
        /// </summary>
        /// <param name="parentNode">
        /// The parent id. 
        /// </param>
        /// <param name="name">
        /// The name. 
        /// </param>
        /// <returns>
        /// the created tenplate node
        /// </returns>
        public ITemplateNode CreateTemplateFolderNode(ITemplateNode parentNode, string name)
        {
            if (parentNode == null)
            {
                throw new ArgumentNullException("parentNode");
            }

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();
                    using (var command = connection.CreateCommand())
                    {
                        // Runs without a transaction; insertTemplateNode returns the new node id
                        // through returnValue, parameter index 4.
                        command.CommandText = "insertTemplateNode";
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.Clear();
                        command.Parameters.Add(new SqlParameter("parentId", SqlDbType.BigInt));
                        command.Parameters[0].Value = parentNode.DatabaseId;
                        command.Parameters.Add(new SqlParameter("templateName", SqlDbType.NVarChar));
                        command.Parameters[1].Value = name;
                        command.Parameters.Add(new SqlParameter("templateNodeType", SqlDbType.SmallInt));
                        // The enum value is bound as it is; a folder refers to no template, hence
                        // DBNull for visualizationTemplateId.
                        command.Parameters[2].Value = TemplateNodeType.FolderNode;
                        command.Parameters.Add(new SqlParameter("visualizationTemplateId", SqlDbType.BigInt));
                        command.Parameters[3].Value = DBNull.Value;
                        command.Parameters.Add(new SqlParameter("returnValue", SqlDbType.BigInt));
                        command.Parameters[4].Direction = ParameterDirection.Output;
                        command.ExecuteNonQuery();
                        // Unboxing as long requires the procedure to set the output. The returned
                        // node is built from the arguments plus this id and has no
                        // VisualizationTemplateRef.
                        long result = (long)command.Parameters[4].Value;
                        return new Jalvirio.Fdm.Common.BusinessEntities.Templates.TemplateNode 
                        {
                            Parent = parentNode,
                            Name = name,
                            NodeType = TemplateNodeType.FolderNode,
                            DatabaseId = result
                        };
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// create template node as child of parent node
        /// </summary>
        /// <param name="parentNode">
        /// The parent node. 
        /// </param>
        /// <param name="name">
        /// The name. 
        /// </param>
        /// <param name="visualizationTemplate">
        /// The visualization Template. 
        /// </param>
        /// <returns>
        /// the created tenplate node
        /// </returns>
        public ITemplateNode CreateTemplateNode(ITemplateNode parentNode, string name, ITemplate visualizationTemplate)
        {
            if (parentNode == null)
            {
                throw new ArgumentNullException("parentNode");
            }

            if (visualizationTemplate == null)
            {
                throw new ArgumentNullException("visualizationTemplate");
            }

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.CommandType = CommandType.StoredProcedure;
                            command.Transaction = transaction;

                            try
                            {
                                // Three steps share one transaction in this order: insert the
                                // template body and obtain its id, link that id to configurations,
                                // then insert the tree node pointing at it. Each later step needs
                                // the id from the first, so the order is fixed.
                                command.CommandText = "insertVisualizationTemplate";
                                command.Parameters.Clear();
                                command.Parameters.Add(new SqlParameter("templateName", SqlDbType.NVarChar));
                                command.Parameters[0].Value = visualizationTemplate.Name;
                                command.Parameters.Add(new SqlParameter("templateText", SqlDbType.Text));
                                command.Parameters[1].Value = visualizationTemplate.Serialize();
                                command.Parameters.Add(new SqlParameter("returnValue", SqlDbType.BigInt));
                                command.Parameters[2].Direction = ParameterDirection.Output;
                                command.ExecuteNonQuery();
                                long templateIdentifier = (long)command.Parameters[2].Value;
                                // The caller's template object receives the new id at once, before
                                // the remaining steps and the commit.
                                visualizationTemplate.Id = templateIdentifier;

                                // Only visualization templates carry configuration links; a live
                                // template skips the loop and is stored with the LiveTemplate node
                                // type below.
                                var visTemplate = visualizationTemplate as IVisualizationTemplate;
                                if (visTemplate != null && visTemplate.TemplateData != null)
                                {
                                    foreach (var templateData in visTemplate.TemplateData)
                                    {
                                        command.CommandText = "insertTemplateConfigurationRef";
                                        command.Parameters.Clear();
                                        command.Parameters.Add(new SqlParameter("templateRef", SqlDbType.BigInt));
                                        command.Parameters[0].Value = templateIdentifier;
                                        command.Parameters.Add(new SqlParameter("configRef", SqlDbType.BigInt));
                                        command.Parameters[1].Value = templateData.ConfigurationDatabaseId;
                                        command.ExecuteNonQuery();
                                    }
                                }

                                command.CommandText = "insertTemplateNode";
                                command.Parameters.Clear();
                                command.Parameters.Add(new SqlParameter("parentId", SqlDbType.BigInt));
                                command.Parameters[0].Value = parentNode.DatabaseId;
                                command.Parameters.Add(new SqlParameter("templateName", SqlDbType.NVarChar));
                                command.Parameters[1].Value = name;
                                command.Parameters.Add(new SqlParameter("templateNodeType", SqlDbType.SmallInt));

                                if (visTemplate != null)
                                {
                                    // The node type is derived from the template's interface
                                    // rather than from caller input, and narrowed to byte for the
                                    // SmallInt parameter.
                                    command.Parameters[2].Value = (byte)TemplateNodeType.VisualizationTemplate;
                                }
                                else
                                {
                                    command.Parameters[2].Value = (byte)TemplateNodeType.LiveTemplate;
                                }

                                command.Parameters.Add(new SqlParameter("visualizationTemplateId", SqlDbType.BigInt));
                                command.Parameters[3].Value = templateIdentifier;
                                command.Parameters.Add(new SqlParameter("returnValue", SqlDbType.BigInt));
                                command.Parameters[4].Direction = ParameterDirection.Output;
                                command.ExecuteNonQuery();
                                long result = (long)command.Parameters[4].Value;
                                transaction.Commit();

                                // The returned node repeats the type decision and carries both
                                // ids: DatabaseId from the node insert and
                                // VisualizationTemplateRef from the template insert.
                                return 
                                    new Jalvirio.Fdm.Common.BusinessEntities.Templates.TemplateNode 
                                    { 
                                        Parent = parentNode, 
                                        Name = name, 
                                        NodeType = visTemplate == null ? TemplateNodeType.LiveTemplate : TemplateNodeType.VisualizationTemplate, 
                                        DatabaseId = result, 
                                        VisualizationTemplateRef = templateIdentifier
                                    };                              
                            }
                            catch (SqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                            catch (DatabaseException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Remove template node
        /// </summary>
        /// <param name="node">
        /// template node.
        /// </param>
        public void RemoveTemplateNode(ITemplateNode node)
        {
            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                // The helper's removals share this Serializable transaction, so a
                                // SqlException partway through rolls all of them back.
                                SqlServerStructuralDatabaseLayerHelper.RemoveTemplateRootFirst(node, command);

                                transaction.Commit();
                            }
                            catch (SqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// get list of visualizationtemplate ids for configuration
        /// </summary>
        /// <param name="configurationId">configuration id</param>
        /// <returns>list of visualizationtemplate ids</returns>
        public IList<long> GetTemplateIdsForConfiguration(long configurationId)
        {
            var result = new List<long>();

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                // Resource SQL text with one @configurationRef parameter. Each row
                                // contributes its visualizationTemplateRef, so a configuration
                                // used by no template returns an empty list rather than null.
                                command.CommandText = Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Sql_SelectTemplateConfigurations;
                                command.Parameters.Clear();
                                command.Parameters.Add(new SqlParameter("@configurationRef", SqlDbType.BigInt));
                                command.Parameters[0].Value = configurationId;

                                var dataSet = new DataSet();
                                dataSet.Locale = CultureInfo.InvariantCulture;

                                using (var adapter = new SqlDataAdapter(command))
                                {
                                    adapter.Fill(dataSet);
                                }

                                transaction.Commit();

                                if (dataSet.Tables.Count > 0)
                                {
                                    foreach (DataRow row in dataSet.Tables[0].Rows)
                                    {
                                        // Unboxing as long requires the column to be a non-NULL
                                        // bigint.
                                        long templateId = (long)row["visualizationTemplateRef"];
                                        result.Add(templateId);
                                    }
                                }
                            }
                            catch (SqlException ex)
                            {
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }

            return result;
        }

        /// <summary>
        /// get template node for node name and node type
        /// </summary>
        /// <param name="nodeName">node name</param>
        /// <param name="nodeType">node type</param>
        /// <returns>template node for node name and node type</returns>
        public ITemplateNode GetNodeByNameAndType(string nodeName, TemplateNodeType nodeType)
        {
            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Sql_SelectTemplateNodeByName;
                        // The node type is narrowed to byte before binding. Only the first
                        // matching row is used, so duplicate names of one type resolve to
                        // whichever row the query returns first.
                        command.Parameters.AddWithValue("@nodeTypeRef", (byte)nodeType);
                        command.Parameters.AddWithValue("@nameRef", nodeName);

                        var dataSet = new DataSet();
                        dataSet.Locale = CultureInfo.InvariantCulture;

                        using (var adapter = new SqlDataAdapter(command))
                        {
                            adapter.Fill(dataSet);
                        }

                        if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                        {
                            var row = dataSet.Tables[0].Rows[0];

                            // Name and type come from the arguments and Parent is not set. A NULL
                            // template reference becomes -1, so a folder found this way carries -1
                            // rather than a template id.
                            return new Jalvirio.Fdm.Common.BusinessEntities.Templates.TemplateNode
                                {
                                    DatabaseId = (long)row["id"],
                                    Name = nodeName,
                                    NodeType = nodeType,
                                    VisualizationTemplateRef = 
                                        row.IsNull("visualizationTemplateRef") ? 
                                        -1 : 
                                        (long)row["visualizationTemplateRef"]
                                };
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }

            // No matching row returns null rather than throwing.
            return null;
        }
        #endregion

        #region user operations - CRUD
        /// <summary>
        /// Create user in database
        /// </summary>
        /// <param name="newUser">new user to create</param>
        public void CreateUser(IUser newUser)
        {
            if (newUser == null)
            {
                throw new ArgumentNullException("newUser");
            }

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                // The user row and the first password-history entry are written in
                                // one ReadCommitted transaction; the history insert needs the id
                                // the first procedure returns.
                                command.CommandText = "insertUser";
                                command.CommandType = CommandType.StoredProcedure;
                                command.Parameters.Clear();
                                command.Parameters.Add(new SqlParameter("userId", SqlDbType.NVarChar));
                                command.Parameters[0].Value = newUser.UserId;
                                command.Parameters.Add(new SqlParameter("realName", SqlDbType.NVarChar));
                                command.Parameters[1].Value = newUser.RealName;
                                command.Parameters.Add(new SqlParameter("userRole", SqlDbType.SmallInt));
                                command.Parameters[2].Value = (byte)newUser.AccessRole;
                                command.Parameters.Add(new SqlParameter("userPassword", SqlDbType.NVarChar));
                                // An empty or null password is stored as SQL NULL, and in that
                                // case no history entry is written below.
                                command.Parameters[3].Value = !string.IsNullOrEmpty(newUser.Password) ? newUser.Password : (object)DBNull.Value;
                                command.Parameters.Add(new SqlParameter("changePassword", SqlDbType.SmallInt));
                                // Convert.ToByte maps true to 1 and false to 0. If FailedLogins is
                                // of a wider type, values outside 0–255 make Convert.ToByte throw
                                // OverflowException before the command runs.
                                command.Parameters[4].Value = Convert.ToByte(newUser.ChangePasswordAfterFirstLogin);
                                command.Parameters.Add(new SqlParameter("failedLogins", SqlDbType.SmallInt));
                                command.Parameters[5].Value = Convert.ToByte(newUser.FailedLogins);
                                command.Parameters.Add(new SqlParameter("loginTimestamp", SqlDbType.DateTime));
                                command.Parameters[6].Value = newUser.LoginTimeStamp;
                                command.Parameters.Add(new SqlParameter("passwordTimestamp", SqlDbType.DateTime));
                                command.Parameters[7].Value = newUser.PasswordTimestamp;
                                command.Parameters.Add(new SqlParameter("passwordEnabled", SqlDbType.SmallInt));
                                command.Parameters[8].Value = Convert.ToByte(newUser.Enabled);
                                command.Parameters.Add(new SqlParameter("returnValue", SqlDbType.BigInt));
                                command.Parameters[9].Direction = ParameterDirection.Output;
                                command.ExecuteNonQuery();

                                // The procedure reports the new row id through the output
                                // parameter; it is written back to the caller's object, and the
                                // history insert uses it.
                                long newId = (long)command.Parameters[9].Value;

                                newUser.DatabaseId = newId;

                                // The history row uses the same PasswordTimestamp as the user row,
                                // so both records agree on when the password was set.
                                if (!string.IsNullOrEmpty(newUser.Password))
                                {
                                    command.CommandText = "insertUserPassword";
                                    command.CommandType = CommandType.StoredProcedure;
                                    command.Parameters.Clear();
                                    command.Parameters.Add(new SqlParameter("userRef", SqlDbType.BigInt));
                                    command.Parameters[0].Value = newUser.DatabaseId;
                                    command.Parameters.Add(new SqlParameter("passwordTimestamp", SqlDbType.DateTime));
                                    command.Parameters[1].Value = newUser.PasswordTimestamp;
                                    command.Parameters.Add(new SqlParameter("userPassword", SqlDbType.NVarChar));
                                    command.Parameters[2].Value = newUser.Password;
                                    command.Parameters.Add(new SqlParameter("returnValue", SqlDbType.BigInt));
                                    command.Parameters[3].Direction = ParameterDirection.Output;
                                    // ExecuteScalar is called for its side effect only; neither
                                    // the scalar nor the returnValue output is read.
                                    command.ExecuteScalar();
                                }

                                transaction.Commit();
                            }
                            catch (SqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Update user information such as real name, status, or password
        /// </summary>
        /// <param name="user">user to update</param>
        public void UpdateUser(IUser user)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();
                    using (var command = connection.CreateCommand())
                    {
                        // Runs without a transaction and writes every field, including a NULL
                        // password when Password is empty; unlike CreateUser and
                        // InsertUsedPassword it adds no history entry.
                        command.CommandText = "updateUser";
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.Clear();
                        command.Parameters.Add(new SqlParameter("userId", SqlDbType.NVarChar));
                        command.Parameters[0].Value = user.UserId;
                        command.Parameters.Add(new SqlParameter("realName", SqlDbType.NVarChar));
                        command.Parameters[1].Value = user.RealName;
                        command.Parameters.Add(new SqlParameter("userRole", SqlDbType.SmallInt));
                        command.Parameters[2].Value = (byte)user.AccessRole;
                        command.Parameters.Add(new SqlParameter("userPassword", SqlDbType.NVarChar));
                        command.Parameters[3].Value = !string.IsNullOrEmpty(user.Password) ? user.Password : (object)DBNull.Value;
                        command.Parameters.Add(new SqlParameter("changePassword", SqlDbType.SmallInt));
                        command.Parameters[4].Value = Convert.ToByte(user.ChangePasswordAfterFirstLogin);
                        command.Parameters.Add(new SqlParameter("failedLogins", SqlDbType.SmallInt));
                        command.Parameters[5].Value = Convert.ToByte(user.FailedLogins);
                        command.Parameters.Add(new SqlParameter("loginTimestamp", SqlDbType.DateTime));
                        command.Parameters[6].Value = user.LoginTimeStamp;
                        command.Parameters.Add(new SqlParameter("passwordTimestamp", SqlDbType.DateTime));
                        command.Parameters[7].Value = user.PasswordTimestamp;
                        command.Parameters.Add(new SqlParameter("passwordEnabled", SqlDbType.SmallInt));
                        command.Parameters[8].Value = Convert.ToByte(user.Enabled);
                        command.Parameters.Add(new SqlParameter("databaseId", SqlDbType.BigInt));
                        command.Parameters[9].Value = user.DatabaseId;
                        command.ExecuteNonQuery();
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Remove a user from the database
        /// </summary>
        /// <param name="user">user to delete</param>
        public void RemoveUser(IUser user)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();
                    using (var command = connection.CreateCommand())
                    {
                        // Only DatabaseId identifies the user; the other properties of the object
                        // are not sent.
                        command.CommandText = "deleteUser";
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.Clear();
                        command.Parameters.Add(new SqlParameter("databaseId", SqlDbType.BigInt));
                        command.Parameters[0].Value = user.DatabaseId;
                        command.ExecuteNonQuery();
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Get all users
        /// </summary>
        /// <returns>
        /// IList<IUser>
        /// </returns>
        public IList<IUser> GetAllUsers()
        {
            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                var result = new List<IUser>();
                                command.CommandText = "selectAllUsers";
                                command.CommandType = CommandType.StoredProcedure;
                                var dataSet = new DataSet();
                                dataSet.Locale = CultureInfo.InvariantCulture;

                                using (var adapter = new SqlDataAdapter(command))
                                {
                                    adapter.Fill(dataSet);
                                }

                                // Committed before mapping; the rows are already copied into the
                                // DataSet.
                                transaction.Commit();
                                if (dataSet.Tables.Count > 0)
                                {
                                    foreach (DataRow row in dataSet.Tables[0].Rows)
                                    {
                                        var user = new Jalvirio.Fdm.Common.BusinessEntities.User();
                                        user.DatabaseId = (long)row["id"];
                                        user.UserId = (string)row["userId"];
                                        user.RealName = (string)row["name"];
                                        // role, changePassword, failedLogins and enabled go
                                        // through Convert.ToByte, so any integer column width
                                        // works. id must unbox as long and both timestamps as
                                        // DateTime, so a NULL in any of those throws
                                        // InvalidCastException.
                                        user.AccessRole = (UserRoleType)Enum.ToObject(typeof(UserRoleType), Convert.ToByte(row["role"], CultureInfo.InvariantCulture));
                                        // password is the one column allowed to be NULL here; it
                                        // maps to a null Password.
                                        user.Password = row.IsNull("password") ? null : (string)row["password"];
                                        user.ChangePasswordAfterFirstLogin = DatabaseHelper.ByteToBool(Convert.ToByte(row["changePassword"], CultureInfo.InvariantCulture));
                                        user.FailedLogins = Convert.ToByte(row["failedLogins"], CultureInfo.InvariantCulture);
                                        user.LoginTimeStamp = (DateTime)row["loginTimestamp"];
                                        user.PasswordTimestamp = (DateTime)row["passwordTimestamp"];
                                        user.Enabled = DatabaseHelper.ByteToBool(Convert.ToByte(row["enabled"], CultureInfo.InvariantCulture));

                                        result.Add(user);
                                    }

                                    // An empty result set yields an empty list; only a missing
                                    // result set throws.
                                    return result;
                                }

                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError);
                            }
                            catch (SqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Get user by userId
        /// </summary>
        /// <param name="userId">
        /// user Id.
        /// </param>
        /// <returns>
        /// requested user
        /// </returns>
        public IUser GetUserByUserId(string userId)
        {
            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                command.CommandText = "selectUserByUserId";
                                command.CommandType = CommandType.StoredProcedure;
                                command.Parameters.Clear();
                                command.Parameters.Add(new SqlParameter("userId", SqlDbType.NVarChar));
                                command.Parameters[0].Value = userId;
                                var dataSet = new DataSet();
                                dataSet.Locale = CultureInfo.InvariantCulture;

                                using (var adapter = new SqlDataAdapter(command))
                                {
                                    adapter.Fill(dataSet);
                                }

                                transaction.Commit();

                                // Exactly one row is required: zero rows and several rows both
                                // return null, so a duplicate user id looks the same to the caller
                                // as an unknown one.
                                if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count == 1)
                                {
                                    var row = dataSet.Tables[0].Rows[0];
                                    IUser user = new Jalvirio.Fdm.Common.BusinessEntities.User();
                                    user.DatabaseId = (long)row["id"];
                                    user.UserId = (string)row["userId"];
                                    user.RealName = (string)row["name"];
                                    user.AccessRole = (UserRoleType)Enum.ToObject(typeof(UserRoleType), Convert.ToByte(row["role"], CultureInfo.InvariantCulture));
                                    user.Password = row.IsNull("password") ? null : (string)row["password"];
                                    user.ChangePasswordAfterFirstLogin = DatabaseHelper.ByteToBool(Convert.ToByte(row["changePassword"], CultureInfo.InvariantCulture));
                                    user.FailedLogins = Convert.ToByte(row["failedLogins"], CultureInfo.InvariantCulture);
                                    user.LoginTimeStamp = (DateTime)row["loginTimestamp"];
                                    user.PasswordTimestamp = (DateTime)row["passwordTimestamp"];
                                    user.Enabled = DatabaseHelper.ByteToBool(Convert.ToByte(row["enabled"], CultureInfo.InvariantCulture));

                                    return user;
                                }

                                return null;
                            }
                            catch (SqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Get user by databaseId
        /// </summary>
        /// <param name="databaseId">
        /// user databaseId.
        /// </param>
        /// <returns>
        /// requested user
        /// </returns>
        public IUser GetUserByDatabaseId(long databaseId)
        {
            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                command.CommandText = "selectUserByDatabaseId";
                                command.CommandType = CommandType.StoredProcedure;
                                command.Parameters.Clear();
                                command.Parameters.Add(new SqlParameter("databaseId", SqlDbType.BigInt));
                                command.Parameters[0].Value = databaseId;
                                var dataSet = new DataSet();
                                dataSet.Locale = CultureInfo.InvariantCulture;

                                using (var adapter = new SqlDataAdapter(command))
                                {
                                    adapter.Fill(dataSet);
                                }

                                transaction.Commit();

                                // Unlike GetUserByUserId, anything other than exactly one row
                                // throws DatabaseException instead of returning null.
                                if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count == 1)
                                {
                                    var row = dataSet.Tables[0].Rows[0];
                                    IUser user = new Jalvirio.Fdm.Common.BusinessEntities.User();
                                    user.DatabaseId = (long)row["id"];
                                    user.UserId = (string)row["userId"];
                                    user.RealName = (string)row["name"];
                                    user.AccessRole = (UserRoleType)Enum.ToObject(typeof(UserRoleType), Convert.ToByte(row["role"], CultureInfo.InvariantCulture));
                                    user.Password = row.IsNull("password") ? null : (string)row["password"];
                                    user.ChangePasswordAfterFirstLogin = DatabaseHelper.ByteToBool(Convert.ToByte(row["changePassword"], CultureInfo.InvariantCulture));
                                    user.FailedLogins = Convert.ToByte(row["failedLogins"], CultureInfo.InvariantCulture);
                                    user.LoginTimeStamp = (DateTime)row["loginTimestamp"];
                                    user.PasswordTimestamp = (DateTime)row["passwordTimestamp"];
                                    user.Enabled = DatabaseHelper.ByteToBool(Convert.ToByte(row["enabled"], CultureInfo.InvariantCulture));

                                    return user;
                                }

                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError);
                            }
                            catch (SqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Get list of all passwords used
        /// </summary>
        /// <param name="user">user</param>
        /// <returns>ilist of all passwords user</returns>
        public IList<string> GetUsedPasswords(IUser user)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                var result = new List<string>();
                                command.CommandText = "selectOldPasswords";
                                command.CommandType = CommandType.StoredProcedure;
                                command.Parameters.Clear();
                                command.Parameters.Add(new SqlParameter("userRef", SqlDbType.BigInt));
                                command.Parameters[0].Value = user.DatabaseId;
                                var dataSet = new DataSet();
                                dataSet.Locale = CultureInfo.InvariantCulture;

                                using (var adapter = new SqlDataAdapter(command))
                                {
                                    adapter.Fill(dataSet);
                                }

                                transaction.Commit();
                                if (dataSet.Tables.Count > 0)
                                {
                                    foreach (DataRow row in dataSet.Tables[0].Rows)
                                    {
                                        // Each history row adds its password in the order the
                                        // procedure returns them; a NULL password would fail the
                                        // string cast with InvalidCastException.
                                        result.Add((string)row["password"]);
                                    }

                                    return result;
                                }

                                // A missing result set is an error; a user with no history gets an
                                // empty list.
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError);
                            }
                            catch (SqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Insert used password
        /// </summary>
        /// <param name="user">user</param>
        /// <param name="password">password</param>
        /// <remarks>
        /// The stored password of the user is also set to this password.
        /// </remarks>
        public void InsertUsedPassword(IUser user, string password)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                // Taken once and used for both the user row and the history row,
                                // so the two carry identical timestamps; it is local time from
                                // DateTime.Now, not UTC.
                                var now = DateTime.Now;
                                // The user's current password is changed first and then appended
                                // to the history; Serializable keeps both in one unit, so neither
                                // row is left without the other after a failure.
                                command.CommandText = "updateUserPassword";
                                command.CommandType = CommandType.StoredProcedure;
                                command.Parameters.Clear();
                                command.Parameters.Add(new SqlParameter("userPassword", SqlDbType.NVarChar));
                                command.Parameters[0].Value = password;
                                command.Parameters.Add(new SqlParameter("databaseId", SqlDbType.BigInt));
                                command.Parameters[1].Value = user.DatabaseId;
                                command.Parameters.Add(new SqlParameter("passwordTimestamp", SqlDbType.DateTime));
                                command.Parameters[2].Value = now;
                                command.ExecuteScalar();

                                command.CommandText = "insertUserPassword";
                                command.CommandType = CommandType.StoredProcedure;
                                command.Parameters.Clear();
                                command.Parameters.Add(new SqlParameter("userRef", SqlDbType.BigInt));
                                command.Parameters[0].Value = user.DatabaseId;
                                command.Parameters.Add(new SqlParameter("passwordTimestamp", SqlDbType.DateTime));
                                command.Parameters[1].Value = now;
                                command.Parameters.Add(new SqlParameter("userPassword", SqlDbType.NVarChar));
                                command.Parameters[2].Value = password;
                                command.Parameters.Add(new SqlParameter("returnValue", SqlDbType.BigInt));
                                command.Parameters[3].Direction = ParameterDirection.Output;
                                command.ExecuteScalar();

                                transaction.Commit();
                            }
                            catch (SqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }
        #endregion

        #region administration settings operations
        /// <summary>
        /// Stores the specified settings in the database.
        /// </summary>
        /// <param name="settings">The settings.</param>
        public void UpdateUserAdminSettings(IUserAdminSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var command = connection.CreateCommand())
                    {
                        // Single update without a transaction. The crc in parameter 10 is computed
                        // from the settings object, and the UserAdminSettings getter recomputes it
                        // on read.
                        command.CommandText = "updateUserAdminSettings";
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.Clear();
                        command.Parameters.Add(new SqlParameter("maxRetries", SqlDbType.SmallInt));
                        // MaxRetries and Expiration are narrowed to byte, MinimumLength and
                        // MaxDifferentPasswords are bound with their own types, and the boolean
                        // flags become 0 or 1 through Convert.ToByte.
                        command.Parameters[0].Value = (byte)settings.MaxRetries;
                        command.Parameters.Add(new SqlParameter("passwordExpiration", SqlDbType.SmallInt));
                        command.Parameters[1].Value = (byte)settings.Expiration;
                        command.Parameters.Add(new SqlParameter("minimumLength", SqlDbType.SmallInt));
                        command.Parameters[2].Value = settings.MinimumLength;
                        command.Parameters.Add(new SqlParameter("requiresNumbers", SqlDbType.SmallInt));
                        command.Parameters[3].Value = Convert.ToByte(settings.RequiresNumbers);
                        command.Parameters.Add(new SqlParameter("requiresUpperLowerCase", SqlDbType.SmallInt));
                        command.Parameters[4].Value = Convert.ToByte(settings.RequiresUpperLowerCase);
                        command.Parameters.Add(new SqlParameter("requiresSpecialCharacters", SqlDbType.SmallInt));
                        command.Parameters[5].Value = Convert.ToByte(settings.RequiresSpecialCharacters);
                        command.Parameters.Add(new SqlParameter("maxDifferentPasswords", SqlDbType.SmallInt));
                        command.Parameters[6].Value = settings.MaxDifferentPasswords;
                        command.Parameters.Add(new SqlParameter("passwordEnabled", SqlDbType.SmallInt));
                        command.Parameters[7].Value = Convert.ToByte(settings.Enabled);
                        command.Parameters.Add(new SqlParameter("fdaEnabled", SqlDbType.SmallInt));
                        command.Parameters[8].Value = Convert.ToByte(settings.Fda21Enabled);
                        command.Parameters.Add(new SqlParameter("authMode", SqlDbType.SmallInt));
                        // AuthenticationMode is stored as a byte; on read it is restored only when
                        // the authMode column is present.
                        command.Parameters[9].Value = Convert.ToByte(settings.AuthenticationMode);
                        command.Parameters.Add(new SqlParameter("crc", SqlDbType.Int));
                        command.Parameters[10].Value = Checksum.CalculateChecksum(settings);
                        command.Parameters.Add(new SqlParameter("databaseId", SqlDbType.BigInt));
                        command.Parameters[11].Value = settings.DatabaseId;
                        command.ExecuteNonQuery();
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Gets the administration settings.
        /// </summary>
        /// <value>The administration settings.</value>
        /// <exception cref="DatabaseException">Throws an Exception whenever the settings cannot be read</exception>
        public IUserAdminSettings UserAdminSettings
        {
            get
            {
                // Uses Create(false), like the key-value setting methods, rather than the default
                // Create().
                using (var factory = _factory.Create(false))
                {
                    try
                    {
                        var connection = factory.Open();

                        using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                        {
                            using (var command = connection.CreateCommand())
                            {
                                command.Transaction = transaction;
                                command.CommandText = Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.SqlSelectUserAdminSettings;
                                command.CommandType = CommandType.Text;

                                try
                                {
                                    using (var dataset = new DataSet())
                                    {
                                        dataset.Locale = CultureInfo.InvariantCulture;

                                        using (var adapter = new SqlDataAdapter(command))
                                        {
                                            adapter.Fill(dataset);
                                        }

                                        transaction.Commit();

                                        // Exactly one settings row must exist; zero or several
                                        // rows end in DatabaseException after the commit.
                                        if (dataset.Tables.Count > 0 && dataset.Tables[0].Rows.Count == 1)
                                        {
                                            var row = dataset.Tables[0].Rows[0];

                                            var newSettings = new Jalvirio.Fdm.Common.BusinessEntities.UserAdminSettings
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

                                            // The authMode column is optional: when the result
                                            // lacks it, AuthenticationMode keeps the entity's
                                            // default and the checksum below is computed with that
                                            // default.
                                            if (row.Table.Columns.Contains("authMode"))
                                            {
                                                newSettings.AuthenticationMode = (UserAuthenticationMode)Enum.ToObject(typeof(UserAuthenticationMode), Convert.ToByte(row["authMode"], CultureInfo.InvariantCulture));
                                            }

                                            var existingChecksum = Convert.ToInt32(row["crc"], CultureInfo.InvariantCulture);
                                            var calculatedChecksum = Checksum.CalculateChecksum(newSettings);

                                            // A stored crc of 0 is accepted as valid in addition
                                            // to an exact match, so a row stored with crc 0 never
                                            // reports a failure: stored 0 against a calculated
                                            // 12345 is still valid.
                                            bool checksumIsValid = existingChecksum == calculatedChecksum || existingChecksum == 0;

                                            // The verdict is stored on the entity itself rather
                                            // than returned in a DatabaseResult wrapper.
                                            newSettings.DataIntegrity = checksumIsValid ? DataIntegrityType.OriginalData : DataIntegrityType.ChecksumInvalid;

                                            return newSettings;
                                        }
                                    }
                                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError);
                                }
                                catch (SqlException ex)
                                {
                                    transaction.Rollback();
                                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                                }
                            }
                        }
                    }
                    catch (SqlException ex)
                    {
                        throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                    }
                }
            }
        }
        #endregion

        #region user in topology operations
        /// <summary>
        /// Assign a user to the topology
        /// </summary>
        /// <param name="user">user for which to insert configurations</param>
        /// <param name="plantNodeDatabaseId">database id of the plant node</param>
        public void AssignUserToTopology(IUser user, int plantNodeDatabaseId)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var command = connection.CreateCommand())
                    {
                        // plantNodeDatabaseId is an int widened to the BigInt parameter, so node
                        // ids above Int32.MaxValue cannot be passed through this method.
                        command.CommandText = "insertUserInTopology";
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.Clear();
                        command.Parameters.Add(new SqlParameter("plantNodeId", SqlDbType.BigInt));
                        command.Parameters[0].Value = plantNodeDatabaseId;
                        command.Parameters.Add(new SqlParameter("userId", SqlDbType.BigInt));
                        command.Parameters[1].Value = user.DatabaseId;
                        command.Parameters.Add(new SqlParameter("returnValue", SqlDbType.BigInt));
                        command.Parameters[2].Direction = ParameterDirection.Output;
                        // The returnValue output is declared for the procedure but not read.
                        command.ExecuteScalar();
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Revokes a user from a certain topology node
        /// </summary>
        /// <param name="plantNode">topology node to delete user from</param>
        /// <param name="user">user to delete</param>
        public void RevokeUserFromTopology(IPlantNode plantNode, IUser user)
        {
            if (plantNode == null)
            {
                throw new ArgumentNullException("plantNode");
            }

            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var command = connection.CreateCommand())
                    {
                        // Removes one node assignment of one user; the overload below removes
                        // every assignment of the user.
                        command.CommandText = "deleteUserInTopology";
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.Clear();
                        command.Parameters.Add(new SqlParameter("plantNodeId", SqlDbType.BigInt));
                        command.Parameters[0].Value = plantNode.DatabaseId;
                        command.Parameters.Add(new SqlParameter("userId", SqlDbType.BigInt));
                        command.Parameters[1].Value = user.DatabaseId;
                        command.ExecuteNonQuery();
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Revokes a user from the configuration topology
        /// </summary>
        /// <param name="user">user to delete</param>
        public void RevokeUserFromTopology(IUser user)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var command = connection.CreateCommand())
                    {
                        // Only the user's database id is sent, so all topology links of that user
                        // are addressed at once.
                        command.CommandText = "deleteUserInTopologyByUserId";
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.Clear();
                        command.Parameters.Add(new SqlParameter("userId", SqlDbType.BigInt));
                        command.Parameters[0].Value = user.DatabaseId;
                        command.ExecuteNonQuery();
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Gets the raw user in topology table.
        /// </summary>
        /// <value>The raw user in topology table.</value>
        public DataTable RawUserInTopologyTable
        {
            get
            {
                using (var factory = _factory.Create())
                {
                    try
                    {
                        var connection = factory.Open();

                        using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                        {
                            using (var command = connection.CreateCommand())
                            {
                                command.Transaction = transaction;

                                try
                                {
                                    var result = new DataSet();
                                    // Returns the raw assignment table; an empty table is valid, a
                                    // missing result set throws.
                                    command.CommandText = "selectUserInTopology";
                                    command.CommandType = CommandType.StoredProcedure;
                                    result.Locale = CultureInfo.InvariantCulture;

                                    using (var adapter = new SqlDataAdapter(command))
                                    {
                                        adapter.Fill(result);
                                    }

                                    transaction.Commit();
                                    if (result.Tables.Count > 0)
                                    {
                                        return result.Tables[0];
                                    }

                                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError);
                                }
                                catch (SqlException ex)
                                {
                                    transaction.Rollback();
                                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                                }
                            }
                        }
                    }
                    catch (SqlException ex)
                    {
                        throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the raw user configuration in topology table.
        /// </summary>
        /// <value>The raw user configuration in topology table.</value>
        public DataTable RawUserConfigurationInTopologyTable
        {
            get
            {
                using (var factory = _factory.Create())
                {
                    try
                    {
                        var connection = factory.Open();

                        using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                        {
                            using (var command = connection.CreateCommand())
                            {
                                command.Transaction = transaction;

                                try
                                {
                                    var result = new DataSet();
                                    // Same shape as RawUserInTopologyTable, against the procedure
                                    // for configuration assignments.
                                    command.CommandText = "selectUserConfigurationInTopology";
                                    command.CommandType = CommandType.StoredProcedure;
                                    result.Locale = CultureInfo.InvariantCulture;

                                    using (var adapter = new SqlDataAdapter(command))
                                    {
                                        adapter.Fill(result);
                                    }

                                    transaction.Commit();

                                    if (result.Tables.Count > 0)
                                    {
                                        return result.Tables[0];
                                    }

                                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError);
                                }
                                catch (SqlException ex)
                                {
                                    transaction.Rollback();
                                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                                }
                            }
                        }
                    }
                    catch (SqlException ex)
                    {
                        throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                    }
                }
            }
        }
        #endregion

        #region Database connection and settings support
        /// <summary>
        /// Stores a <see paramref="value" /> of the global application setting <paramref name="key" /> in the database.
        /// </summary>
        /// <param name="key">The key of the setting.</param>
        /// <param name="value">The value of the setting.</param>
        /// <returns>A value to indicate if the setting could be stored in the database.</returns>
        public bool SetSetting(string key, string value)
        {
            string connectionString = _databaseConnectionSetting.ConnectionString;
            // A missing connection string short-circuits to false without creating a factory or
            // contacting the server.
            if (string.IsNullOrEmpty(connectionString))
            {
                return false;
            }
            
            // Every exception, connection failures included, is swallowed and reported as false;
            // callers only learn that the value was not stored.
            try
            {
                using (var factory = _factory.Create(false))
                {
                    var connection = factory.Open();

                    using (var transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            // Delete followed by insert replaces the value for the key. Both run
                            // in one Serializable transaction, so an exception before the commit
                            // disposes the transaction and rolls back, leaving the old value in
                            // place.
                            command.CommandText = Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.SqlDeleteSetting;
                            command.Parameters.AddWithValue("@key", key);
                            command.ExecuteNonQuery();

                            command.CommandText = Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.SqlInsertSetting;
                            // Clear drops the @key bound for the delete, so the insert's three
                            // parameters are bound fresh.
                            command.Parameters.Clear();
                            command.Parameters.AddWithValue("@key", key);
                            command.Parameters.AddWithValue("@value", value);
                            // The crc covers key and value together; TryGetSetting and
                            // GetAllSettings recompute it with the same overload and reject rows
                            // whose value differs.
                            command.Parameters.AddWithValue("@crc", Checksum.CalculateChecksum(key, value));
                            command.ExecuteNonQuery();

                            transaction.Commit();

                            return true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Tries to retrieve the value of the global application setting identified by <see paramref="key" />.
        /// </summary>
        /// <param name="key">The key of the setting.</param>
        /// <param name="value">The value of the setting.</param>
        /// <returns>Whether the setting could be retrieved.</returns>
        public bool TryGetSetting(string key, out string value)
        {
            string connectionString = _databaseConnectionSetting.ConnectionString;
            if (string.IsNullOrEmpty(connectionString))
            {
                value = null;
                return false;
            }

            try
            {
                using (var factory = _factory.Create(false))
                {
                    var connection = factory.Open();

                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.SqlSelectSetting;
                        command.Parameters.AddWithValue("@key", key);

                        using (var dataSet = new DataSet())
                        {
                            dataSet.Locale = CultureInfo.InvariantCulture;

                            using (var adapter = new SqlDataAdapter(command))
                            {
                                adapter.Fill(dataSet);
                            }

                            // Only the first row for the key is read. A crc mismatch is treated
                            // exactly like a missing key: value null, result false.
                            if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                            {
                                var row = dataSet.Tables[0].Rows[0];
                                // A NULL value column fails the string cast; that exception is
                                // caught below and also yields false.
                                string val = (string)row["value"];
                                int crc = Convert.ToInt32(row["crc"], CultureInfo.InvariantCulture);
                                bool checksumOk = Checksum.CalculateChecksum(key, val) == crc;

                                if (checksumOk)
                                {
                                    value = val;
                                    return true;
                                }
                            }

                            value = null;
                            return false;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, from opening the connection to converting a column, ends as false
                // with a null value.
                value = null;
                return false;
            }
        }

        /// <summary>
        /// Loads every key-value setting whose crc still matches; rows failing the check are left
        /// out silently. Unlike TryGetSetting, failures are not swallowed: any exception, including
        /// ArgumentException from Dictionary.Add when a key appears twice in the result, is wrapped
        /// in DatabaseException.
        /// </summary>
        public IDictionary<string, string> GetAllSettings()
        {
            var result = new Dictionary<string, string>();
            
            try
            {
                using (var factory = _factory.Create(false))
                {
                    var connection = factory.Open();

                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.SqlSelectAllSettings;

                        using (var dataSet = new DataSet())
                        {
                            dataSet.Locale = CultureInfo.InvariantCulture;

                            using (var adapter = new SqlDataAdapter(command))
                            {
                                adapter.Fill(dataSet);
                            }

                            if (dataSet.Tables.Count > 0)
                            {
                                foreach (DataRow row in dataSet.Tables[0].Rows)
                                {
                                    var key = (string)row["key"];
                                    var value = (string)row["value"];
                                    int crc = Convert.ToInt32(row["crc"], CultureInfo.InvariantCulture);
                                    bool checksumOk = Checksum.CalculateChecksum(key, value) == crc;

                                    if (checksumOk)
                                    {
                                        result.Add(key, value);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
            }

            return result;
        }

        /// <summary>
        /// Returns the database file path and an estimate of free space in megabytes. Any failure,
        /// including an empty result that makes Tables[0].Rows[0] throw, is swallowed and produces
        /// a result with both values null.
        /// </summary>
        public DatabaseInformation GetDatabaseInformation()
        {
            try
            {
                using (var factory = _factory.Create(false))
                {
                    var connection = factory.Open();

                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.SqlSelectDatabaseLocationAndMaxSize;

                        using (var dataSet = new DataSet())
                        {
                            dataSet.Locale = CultureInfo.InvariantCulture;

                            using (var adapter = new SqlDataAdapter(command))
                            {
                                adapter.Fill(dataSet);
                            }

                            // Only the first row is read; size and max_size go through
                            // Convert.ToInt64, so any integer column width works, and senName
                            // holds the size value.
                            var row = dataSet.Tables[0].Rows[0];
                            var senName = Convert.ToInt64(row["size"]);
                            var maxSize = Convert.ToInt64(row["max_size"]);
                            string path = (string)row["physical_name"];

                            int? hostDriveAvailableSpace = null;

                            // Calculate host drive available space if server is running on local machine
                            var builder = new SqlConnectionStringBuilder(connection.ConnectionString);
                            // DataSource is taken from the opened connection's own string, so it
                            // names the server this connection actually uses.
                            string dataSource = builder.DataSource;

                            if (!string.IsNullOrEmpty(path))
                            {
                                // The server counts as local when the data source begins with a
                                // dot and a backslash, the local named-instance form, or when
                                // NetworkAccess recognises it as a local address; only then is the
                                // file path resolved against this machine's drives.
                                if (dataSource.StartsWith(".\\") || NetworkAccess.IsLocalIpAddress(dataSource))
                                {
                                    var driveInfo = new DriveInfo(Path.GetPathRoot(path));
                                    // Free bytes divided by 1,048,576 give megabytes:
                                    // 10,737,418,240 free bytes become 10240. The quotient is cast
                                    // to int.
                                    hostDriveAvailableSpace = (int)(driveInfo.AvailableFreeSpace / (1024 * 1024)); // Megabytes
                                }
                            }

                            int? availableSpace;
                            // A max_size of -1 takes the branch that uses drive space alone, which
                            // stays null for a server that is not local.
                            if (maxSize == -1)
                            {
                                availableSpace = hostDriveAvailableSpace; // Megabytes
                            }
                            else
                            {
                                // size and max_size are counted in 8 KB units here: (max_size −
                                // size) × 8 / 1024 gives megabytes, so (12800 − 6400) × 8 / 1024 =
                                // 50.
                                availableSpace = (int)((maxSize - senName) * 8 / 1024); // Megabytes

                                if (hostDriveAvailableSpace.HasValue)
                                {
                                    // On a local server the smaller of the two limits is reported:
                                    // 50 MB of file headroom against 10240 MB free on the drive
                                    // gives 50.
                                    availableSpace = Math.Min(availableSpace.Value, hostDriveAvailableSpace.Value);
                                }
                            }

                            return new DatabaseInformation(path, availableSpace);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return new DatabaseInformation(null, null);
        }
        #endregion

        #endregion

        #region private methods
        /// <summary>
        /// Finds or creates the device row for deviceInfo and then adds a configuration without
        /// channels, all in one Serializable transaction. An existing device is reused when the
        /// lookup returns rows and no duplicate-conflict behaviour is set; otherwise, if the caller
        /// may create devices, a device row and its plant node are inserted. A version difference
        /// triggers UpdateDevice after the transaction has closed.
        /// </summary>
        private DeviceResult CreateDeviceIgnoreChannels(IAccessControlService accessControlService, DeviceInfo deviceInfo, ConfigurationInfo configInfo, bool useParentNode, IPlantNode parentNode)
        {
            var deviceToInsert = new Jalvirio.Fdm.Common.BusinessEntities.Device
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

            // Computed from deviceInfo's values before any database id exists; it is sent as @crc
            // only on the insert path.
            int checksum = Checksum.CalculateChecksum(deviceToInsert);

            CreateDeviceStatus status;
            IPlantNode newPlantNode = null;

            bool upgradeVersion = false;

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                // The lookup's @name, @deviceType, @subType, @serialNumber and
                                // @dataIntegrity parameters stay on the command. The insert below
                                // adds its own parameters without Clear, so these five remain
                                // bound for Sql_InsertDevice as well.
                                PrepareSelectExistingDeviceCommand(deviceInfo, command);

                                var dataset = new DataSet();

                                try
                                {
                                    dataset.Locale = CultureInfo.InvariantCulture;

                                    using (var adapter = new SqlDataAdapter(command))
                                    {
                                        adapter.Fill(dataset);
                                    }

                                    // Reuse needs at least one matching row and
                                    // ResolveDuplicateDeviceConflict still NotSet; any other
                                    // behaviour value takes the insert branch even when matches
                                    // exist, creating another device row.
                                    if (dataset.Tables.Count > 0 && dataset.Tables[0].Rows.Count > 0 && deviceInfo.ResolveDuplicateDeviceConflict == DuplicateDeviceBehavior.NotSet)
                                    {
                                        DataRow deviceRow = null;
                                        // A caller-chosen existing id wins when it is among the
                                        // matches; an id that matches none of the rows falls back
                                        // to the last row.
                                        if (deviceInfo.ExistingDeviceDatabaseId.HasValue)
                                        {
                                            foreach (DataRow row in dataset.Tables[0].Rows)
                                            {
                                                long dbId = (long)row["id"];
                                                if (dbId == deviceInfo.ExistingDeviceDatabaseId.Value)
                                                {
                                                    deviceRow = row;
                                                    break;
                                                }
                                            }
                                        }

                                        if (deviceRow == null)
                                        {
                                            // Get the row with the highest database id
                                            int lastRowIndex = dataset.Tables[0].Rows.Count - 1;
                                            deviceRow = dataset.Tables[0].Rows[lastRowIndex];
                                        }

                                        // The stored online setting replaces the one from
                                        // deviceInfo, so a reused device keeps its saved
                                        // connection settings.
                                        deviceToInsert.CommunicationSetting = new OnlineCommunicationSetting((string)deviceRow["onlineSetting"]);

                                        // From here on deviceToInsert stands for the stored row;
                                        // its id is what the configuration step and UpdateDevice
                                        // use.
                                        deviceToInsert.DatabaseId = (long)deviceRow["id"];

                                        string versionNumberString = (string)deviceRow["versionNumber"];

                                        // Any textual difference, ignoring case, counts here:
                                        // stored "1.2" against incoming "1.10" differs and
                                        // triggers UpdateDevice, and so would an older incoming
                                        // version. CreateIfNewDevice uses VersionComparer instead.
                                        if (string.Compare(versionNumberString, deviceToInsert.VersionNumber, StringComparison.OrdinalIgnoreCase) != 0)
                                        {
                                            upgradeVersion = true;
                                        }

                                        // Existing configurations are attached before the
                                        // configuration step below, which receives this device.
                                        var configsResult = SqlServerStructuralDatabaseLayerHelper.GetConfigurationsForDevice(deviceToInsert.DatabaseId, command);

                                        deviceToInsert.Configurations = configsResult.Results;
                                        status = CreateDeviceStatus.Updated;
                                    }
                                    else
                                    {
                                        // The permission is checked only when a new row would be
                                        // inserted; reusing an existing device needs none.
                                        // Returning here leaves the transaction uncommitted, so
                                        // nothing is written, and the finally block still disposes
                                        // the DataSet.
                                        if (!accessControlService.IsAllowed(PermissionType.CreateNewDevice))
                                        {
                                            return new DeviceResult(null, CreateDeviceStatus.ErrorNoRightsToCreateNewDevice, null);
                                        }

                                        command.CommandText = Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Sql_InsertDevice;
                                        command.Parameters.AddWithValue("@humanReadableName", deviceToInsert.HumanReadableDeviceName);
                                        command.Parameters.AddWithValue("@onlineSetting", deviceToInsert.CommunicationSetting.Settings);
                                        command.Parameters.AddWithValue("@versionNumber", deviceToInsert.VersionNumber);
                                        command.Parameters.AddWithValue("@orderCode", deviceToInsert.OrderCode);
                                        command.Parameters.AddWithValue("@orderIdent", deviceToInsert.OrderIdent);
                                        command.Parameters.AddWithValue("@programInfo", deviceToInsert.ProgramInformation);
                                        command.Parameters.AddWithValue("@enpVersion", deviceToInsert.EnpVersion);
                                        command.Parameters.AddWithValue("@manufacturerId", deviceToInsert.ManufacturerIdent);
                                        command.Parameters.AddWithValue("@status", (int)deviceToInsert.Status);
                                        command.Parameters.AddWithValue("@crc", checksum);

                                        // Convert.ToInt64 accepts whatever numeric type the
                                        // insert's scalar comes back as, decimal or bigint alike.
                                        deviceToInsert.DatabaseId = Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);

                                        // create plantnode
                                        long plantdeviceParentId = useParentNode ? parentNode.DatabaseId : SqlServerStructuralDatabaseLayerHelper.GetPlantNodeRootId(connection, transaction);

                                        // The parent is the drop target when useParentNode is
                                        // true, otherwise the root id read by the helper inside
                                        // this transaction; the new plant node refers to the
                                        // device id just inserted.
                                        newPlantNode = SqlServerStructuralDatabaseLayerHelper.CreatePlantNodeAddTo(plantdeviceParentId, deviceInfo.PlantNodeName, PlantNodeType.Device, deviceToInsert.DatabaseId, command);

                                        status = CreateDeviceStatus.Created;
                                    }
                                }
                                finally
                                {
                                    // Disposed in finally so the early permission return also
                                    // releases it.
                                    if (dataset != null)
                                    {
                                        dataset.Dispose();
                                    }
                                }

                                // create configuration
                                SqlServerStructuralDatabaseLayerHelper.CreateConfigurationIgnoreChannels(deviceToInsert, configInfo, command);

                                // Device row, plant node and configuration commit together; the
                                // configuration call above runs for both the reuse and the insert
                                // branch.
                                transaction.Commit();
                            }
                            catch (SqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                            catch (DatabaseException ex)
                            {
                                // A DatabaseException from a helper also triggers rollback, so a
                                // failed configuration step undoes a device row inserted moments
                                // before.
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }

            // UpdateDevice runs through a new factory scope after this transaction has committed;
            // it receives the device with its database id, the stored online setting and the
            // incoming version number.
            if (upgradeVersion)
            {
                this.UpdateDevice(deviceToInsert);
            }

            // newPlantNode stays null for a reused device; status tells the two outcomes apart.
            return new DeviceResult(deviceToInsert, status, newPlantNode);
        }

        /// <summary>
        /// Calculates the device checksum and returns the device (create, if not existing) together with CreateDeviceStatus value.
        /// </summary>
        /// <param name="accessControlService">provides access control</param>
        /// <param name="deviceInfo">wrapping device information</param>
        /// <param name="configInfo">wrapping configuration information</param>
        /// <param name="useParentNode">uses parent where drop event happened</param>
        /// <param name="parentNode">parent node (where drop event happened)</param>
        /// <returns>
        /// device result entity wrapping the device, the CreateDeviceStatus value and the new plant node.
        /// </returns>
        private DeviceResult CreateIfNewDevice(IAccessControlService accessControlService, DeviceInfo deviceInfo, ConfigurationInfo configInfo, bool useParentNode, IPlantNode parentNode)
        {
            // Same flow as CreateDeviceIgnoreChannels with three differences: the upgrade test
            // uses VersionComparer, the new id is read by unboxing decimal, and the configuration
            // step is CreateIfNewConfiguration rather than the channel-less variant.
            var deviceToInsert = new Jalvirio.Fdm.Common.BusinessEntities.Device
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

            int checksum = Checksum.CalculateChecksum(deviceToInsert);

            CreateDeviceStatus status;
            IPlantNode newPlantNode = null;
            bool upgradeVersion = false;

            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                // Binds the five identifying parameters that stay on the command
                                // through the insert below, as in the sibling method.
                                PrepareSelectExistingDeviceCommand(deviceInfo, command);

                                var dataset = new DataSet();

                                try
                                {
                                    dataset.Locale = CultureInfo.InvariantCulture;

                                    using (var adapter = new SqlDataAdapter(command))
                                    {
                                        adapter.Fill(dataset);
                                    }

                                    // Same reuse rule as the sibling method: at least one match
                                    // and the duplicate behaviour still NotSet.
                                    if (dataset.Tables.Count > 0 && dataset.Tables[0].Rows.Count > 0 && deviceInfo.ResolveDuplicateDeviceConflict == DuplicateDeviceBehavior.NotSet)
                                    {
                                        DataRow deviceRow = null;
                                        if (deviceInfo.ExistingDeviceDatabaseId.HasValue)
                                        {
                                            foreach (DataRow row in dataset.Tables[0].Rows)
                                            {
                                                long dbId = (long)row["id"];
                                                if (dbId == deviceInfo.ExistingDeviceDatabaseId.Value)
                                                {
                                                    deviceRow = row;
                                                    break;
                                                }
                                            }
                                        }

                                        if (deviceRow == null)
                                        {
                                            // Get the row with the highest database id
                                            int lastRowIndex = dataset.Tables[0].Rows.Count - 1;
                                            deviceRow = dataset.Tables[0].Rows[lastRowIndex];
                                        }

                                        deviceToInsert.DatabaseId = (long)deviceRow["id"];

                                        deviceToInsert.CommunicationSetting = new OnlineCommunicationSetting((string)deviceRow["onlineSetting"]);

                                        string versionNumberString = (string)deviceRow["versionNumber"];
                                        var comparer = new VersionComparer();

                                        // Only a stored version that compares lower than the
                                        // incoming one triggers UpdateDevice; an equal or newer
                                        // stored version leaves the row as it is.
                                        if (comparer.Compare(versionNumberString, deviceToInsert.VersionNumber) < 0)
                                        {
                                            upgradeVersion = true;
                                        }

                                        // Get all configs that contain this device
                                        var configsResult = SqlServerStructuralDatabaseLayerHelper.GetConfigurationsForDevice(deviceToInsert.DatabaseId, command);

                                        deviceToInsert.Configurations = configsResult.Results;
                                        status = CreateDeviceStatus.Updated;
                                    }
                                    else
                                    {
                                        // Same permission gate as the sibling method; returning
                                        // here writes nothing, since the transaction is never
                                        // committed.
                                        if (!accessControlService.IsAllowed(PermissionType.CreateNewDevice))
                                        {
                                            return new DeviceResult(null, CreateDeviceStatus.ErrorNoRightsToCreateNewDevice, null);
                                        }

                                        command.CommandText = Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Sql_InsertDevice;
                                        command.Parameters.AddWithValue("@humanReadableName", deviceToInsert.HumanReadableDeviceName);
                                        // Parameters are bound by name, so the Add order differing
                                        // from the sibling method does not affect binding.
                                        command.Parameters.AddWithValue("@crc", checksum);
                                        command.Parameters.AddWithValue("@onlineSetting", deviceToInsert.CommunicationSetting.Settings);
                                        command.Parameters.AddWithValue("@versionNumber", deviceToInsert.VersionNumber);
                                        command.Parameters.AddWithValue("@orderCode", deviceToInsert.OrderCode);
                                        command.Parameters.AddWithValue("@orderIdent", deviceToInsert.OrderIdent);
                                        command.Parameters.AddWithValue("@programInfo", deviceToInsert.ProgramInformation);
                                        command.Parameters.AddWithValue("@enpVersion", deviceToInsert.EnpVersion);
                                        command.Parameters.AddWithValue("@manufacturerId", deviceToInsert.ManufacturerIdent);
                                        command.Parameters.AddWithValue("@status", (int)deviceToInsert.Status);

                                        // The scalar must arrive boxed as decimal, the CLR type
                                        // for SQL numeric and decimal values; an int or bigint
                                        // scalar would make this unboxing throw
                                        // InvalidCastException.
                                        deviceToInsert.DatabaseId = (long)((decimal)command.ExecuteScalar());

                                        // create plantnode
                                        long plantdeviceParentId = useParentNode ? parentNode.DatabaseId : SqlServerStructuralDatabaseLayerHelper.GetPlantNodeRootId(connection, transaction);

                                        // Same parent choice as the sibling method: the drop
                                        // target or the root id read inside this transaction.
                                        newPlantNode = SqlServerStructuralDatabaseLayerHelper.CreatePlantNodeAddTo(plantdeviceParentId, deviceInfo.PlantNodeName, PlantNodeType.Device, deviceToInsert.DatabaseId, command);

                                        status = CreateDeviceStatus.Created;
                                    }
                                }
                                finally
                                {
                                    if (dataset != null)
                                    {
                                        dataset.Dispose();
                                    }
                                }

                                // create configuration
                                SqlServerStructuralDatabaseLayerHelper.CreateIfNewConfiguration(deviceToInsert, configInfo, command);

                                // Device row, plant node and configuration commit as one unit.
                                transaction.Commit();
                            }
                            catch (SqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                            catch (DatabaseException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }

            if (upgradeVersion)
            {
                // Runs after the commit on a separate factory scope, only when the stored version
                // compared lower.
                this.UpdateDevice(deviceToInsert);
            }

            return new DeviceResult(deviceToInsert, status, newPlantNode);
        }

        /// <summary>
        /// Resolves the device that owns a configuration with one select on its own connection: no
        /// row throws DatabaseException, otherwise the first column of the first row is returned.
        /// </summary>
        private long GetDeviceId(IBusinessEntity configuration)
        {
            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Sql_SelectDeviceRefFromConfigurationId;
                        command.Parameters.AddWithValue("@id", configuration.DatabaseId);

                        using (var dataReader = command.ExecuteReader())
                        {
                            if (!dataReader.HasRows)
                            {
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError);
                            }

                            dataReader.Read();
                            // GetInt64 requires the first column to be a bigint; any further rows
                            // are ignored.
                            return dataReader.GetInt64(0);
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Builds a new factory on every access; the delete methods wrap it in using and so own and
        /// dispose it. Both connection builders share one string whose connect timeout is the
        /// configured one multiplied by a factor read from resources.
        /// </summary>
        private DatabaseConnectionFactory<SqlConnection> ConnectionFactoryWithLongerTimeout
        {
            get
            {
                var builder = new SqlConnectionStringBuilder(_databaseConnectionSetting.ConnectionString);

                int factor;
                // An unparsable or missing resource value falls back to a factor of 1, keeping the
                // configured timeout.
                if (!int.TryParse(Resources.DeleteTimeoutMultiplicator, NumberStyles.Integer, CultureInfo.InvariantCulture, out factor))
                {
                    factor = 1;
                }

                // With a connect timeout of 15 seconds and a factor of 4 this becomes 60. Only
                // ConnectTimeout is scaled; the delete methods set their command timeouts to 0
                // separately.
                builder.ConnectTimeout = builder.ConnectTimeout * factor;

                // Both delegates return the same lengthened string, so this factory has no
                // 3-second variant like the one built in the constructor.
                return new DatabaseConnectionFactory<SqlConnection>(() => new SqlConnection(builder.ConnectionString), () => new SqlConnection(builder.ConnectionString));
            }
        }

        /// <summary>
        /// Fills a command with the SQL text that finds stored devices matching deviceInfo and
        /// binds the five identifying values. The caller executes it, and the insert paths keep
        /// adding parameters to the same command afterwards.
        /// </summary>
        private static void PrepareSelectExistingDeviceCommand(DeviceInfo deviceInfo, SqlCommand command)
        {
            // The helper decides how strictly to match; the chosen text matches on all fields,
            // without the name, or without the name and subtype.
            var comparisonMethod = DatabaseHelper.GetDeviceComparisonMethod(deviceInfo);

            switch (comparisonMethod)
            {
                case ExistingDeviceComparisonMethod.FullCompare:
                    command.CommandText = Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Sql_SelectExistingDevice;
                    break;

                case ExistingDeviceComparisonMethod.WithoutName:
                    command.CommandText = Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Sql_SelectExistingDeviceWithoutName;
                    break;

                case ExistingDeviceComparisonMethod.WithoutNameAndSubDeviceType:
                    command.CommandText = Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Sql_SelectExistingDeviceWithoutNameAndDeviceSubType;
                    break;
            }

            // All five parameters are added whichever text was chosen, so a text that ignores
            // @name or @subType leaves them unused.
            command.Parameters.AddWithValue("@name", deviceInfo.Name);
            command.Parameters.AddWithValue("@deviceType", deviceInfo.DeviceType);
            command.Parameters.AddWithValue("@subType", deviceInfo.Subtype);
            command.Parameters.AddWithValue("@serialNumber", deviceInfo.SerialNumber);
            // The integrity flags are narrowed to byte before binding.
            command.Parameters.AddWithValue("@dataIntegrity", (byte)deviceInfo.DataIntegrity);
        }

        /// <summary>
        /// Finds the node type of the template node that refers to databaseId by scanning every row
        /// of selectTemplates in memory; the first matching row wins, and no match throws
        /// DatabaseException.
        /// </summary>
        private TemplateNodeType GetTemplateType(long databaseId)
        {
            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                command.CommandText = "selectTemplates";
                                command.CommandType = CommandType.StoredProcedure;
                                var dataSet = new DataSet();
                                dataSet.Locale = CultureInfo.InvariantCulture;

                                using (var adapter = new SqlDataAdapter(command))
                                {
                                    adapter.Fill(dataSet);
                                }

                                transaction.Commit();

                                if (dataSet.Tables.Count > 0)
                                {
                                    DataRowCollection rows = dataSet.Tables[0].Rows;

                                    foreach (DataRow row in rows)
                                    {
                                        // The is-long test skips rows whose reference is DBNull,
                                        // such as folders, before the unboxing comparison.
                                        if (row["visualizationTemplateRef"] is long && (long)row["visualizationTemplateRef"] == databaseId)
                                        {
                                            // nodeType is passed to Enum.ToObject as read, so any
                                            // integral column type works.
                                            var type = (TemplateNodeType)Enum.ToObject(typeof(TemplateNodeType), row["nodeType"]);

                                            return type;
                                        }
                                    }
                                }

                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError);
                            }
                            catch (SqlException ex)
                            {
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Gets template
        /// </summary>
        /// <param name="databaseId">database id of template</param>
        /// <param name="template">template</param>
        /// <returns>template with database id</returns>
        private ITemplate GetTemplate(long databaseId, ITemplate template)
        {
            // Fills the template object supplied by the caller instead of creating one, so each
            // public overload picks the concrete class before loading.
            using (var factory = _factory.Create())
            {
                try
                {
                    var connection = factory.Open();

                    using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                command.CommandText = "selectVisualizationTemplate";
                                command.CommandType = CommandType.StoredProcedure;
                                command.Parameters.Clear();
                                command.Parameters.Add(new SqlParameter("templateId", SqlDbType.BigInt));
                                command.Parameters[0].Value = databaseId;
                                var dataSet = new DataSet();
                                dataSet.Locale = CultureInfo.InvariantCulture;

                                using (var adapter = new SqlDataAdapter(command))
                                {
                                    adapter.Fill(dataSet);
                                }

                                transaction.Commit();

                                // Exactly one row is required; zero or several rows throw
                                // DatabaseException.
                                if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count == 1)
                                {
                                    var row = dataSet.Tables[0].Rows[0];

                                    var databaseIdFromDataSet = (long)row["id"];
                                    var name = (string)row["name"];
                                    var templateString = (string)row["template"];
                                    // Deserialize runs first and Id and Name are assigned after
                                    // it, so the row's id and name replace anything Deserialize
                                    // may have set on those properties.
                                    template.Deserialize(templateString);
                                    template.Id = databaseIdFromDataSet;
                                    template.Name = name;
                                    
                                    return template;
                                }
                                else
                                {
                                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError);
                                }
                            }
                            catch (SqlException ex)
                            {
                                throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.SqlServerAdapter.Properties.MSResources.Txt_DatabaseError, ex);
                }
            }
        }
        #endregion
    }
}
