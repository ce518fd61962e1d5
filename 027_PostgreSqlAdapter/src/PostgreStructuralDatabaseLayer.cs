/*
 * Implements the structural write operations of a PostgreSQL-backed database layer: creating
 * devices and configurations, merging devices or configurations, and deleting devices,
 * configurations and their data for a period. Each database method opens a connection through a
 * factory wrapper, starts a serializable transaction, and runs stored procedures and helper calls
 * on one NpgsqlCommand bound to that transaction, committing only after every step succeeds. An
 * NpgsqlException during those steps is rolled back and rethrown as DatabaseException. Failures
 * while opening the connection or starting the transaction are wrapped the same way, with nothing
 * to roll back. Lookups, device updates and measurement deletions are delegated to
 * PostgreStructuralDatabaseLayerHelper, which always receives the same command and so runs inside
 * the caller's transaction.
 */
using System;
using System.Data;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties;
using Npgsql;
using NpgsqlTypes;

namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
{
    /// <summary>
    /// Structural Database Layer
    /// </summary>
    internal partial class PostgreStructuralDatabaseLayer : IStructuralDatabaseLayer
    {
        #region Properties

        /// <summary>
        /// Open timeout in seconds, written into the connection string of the second connection
        /// delegate. Npgsql's Timeout setting bounds how long establishing a connection may wait.
        /// It does not limit command execution time, which the delete methods set separately
        /// through CommandTimeout.
        /// </summary>
        private const int OPEN_TIMEOUT = 3; 

        /// <summary>
        /// Holds the settings passed to the constructor. The factory delegates capture the
        /// parameter itself and read its ConnectionString each time they build a connection, so a
        /// changed string affects later connections.
        /// </summary>
        private readonly IDatabaseConnectionSetting _databaseConnectionSetting;
        /// <summary>
        /// Creates the connection wrappers used by the create and merge methods and answers
        /// IsConnectionOpened. It gets two ways to build a connection: one uses the configured
        /// string unchanged, the other forces the open timeout to OPEN_TIMEOUT.
        /// </summary>
        private readonly DatabaseConnectionFactory<NpgsqlConnection> _factory;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PostgreStructuralDatabaseLayer" /> class.
        /// </summary>
        /// <param name="connectionSetting">Connection settings of the database to connect to</param>
        internal PostgreStructuralDatabaseLayer(IDatabaseConnectionSetting connectionSetting)
        {
            _databaseConnectionSetting = connectionSetting;
            // The builder parses the configured string, overrides only Timeout and serializes it
            // again, so every other setting stays the same. For example, a string containing
            // Timeout=15 yields one with Timeout=3.
            _factory = new DatabaseConnectionFactory<NpgsqlConnection>
                (() => new NpgsqlConnection(connectionSetting.ConnectionString),
                 () => new NpgsqlConnection(
                     new NpgsqlConnectionStringBuilder(connectionSetting.ConnectionString)
                     {
                         Timeout = OPEN_TIMEOUT
                     }.ConnectionString));
        }

        #endregion

        #region Create-Related Methods

        /// <summary>
        /// Returns a <see cref="DeviceResult" /> indicating whether the operation was successful and containing
        /// the <see cref="IDevice" /> object added to the table or updated.
        /// </summary>
        /// <param name="deviceInfo">A <see cref="DeviceInfo"/> containing the new device's settings.</param>
        /// <param name="configInfo">A <see cref="ConfigurationInfo"/> containing the new device's configuration settings.
        /// </param>
        /// <param name="accessControlService">Optional access control service to add device access rights for</param>
        /// <returns>Returns a <see cref="DeviceResult" /> indicating the operation's success and contains the parent
        /// <see cref="IDevice" />.</returns>
        /// <exception cref="DatabaseException">Thrown if any errors occur when accessing the database</exception>
        public DeviceResult CreateIfNewDevice(IAccessControlService accessControlService, DeviceInfo deviceInfo, ConfigurationInfo configInfo)
        {
            // Forwards to the shared five-argument implementation with false and a null parent.
            // The parent-node overload below passes true together with its node, which is the only
            // difference between the two entry points.
            return CreateIfNewDevice(accessControlService, deviceInfo, configInfo, false, null);
        }

        /// <summary>
        /// Returns a <see cref="DeviceResult" /> indicating whether the operation was successful and containing
        /// the <see cref="IDevice" /> object added to the table or updated.
        /// </summary>
        /// <param name="accessControlService">Optional access control service to add device access rights for</param>
        /// <param name="deviceInfo">A <see cref="DeviceInfo" /> containing the new device's settings.</param>
        /// <param name="configInfo">A <see cref="ConfigurationInfo" /> containing the new device's configuration settings.
        /// </param>
        /// <param name="parentNode">Parent <see cref="IPlantNode"/></param>
        /// <exception cref="DatabaseException">Thrown if any errors occur when accessing the database</exception>
        /// <returns>Returns a <see cref="DeviceResult" /> indicating the operation's success and contains the parent
        /// <see cref="IDevice" />.</returns>
        public DeviceResult CreateIfNewDevice(IAccessControlService accessControlService, DeviceInfo deviceInfo, ConfigurationInfo configInfo, IPlantNode parentNode)
        {
            // Takes the same path as the overload above, but passes true and the given parent node
            // through unchanged.
            return CreateIfNewDevice(accessControlService, deviceInfo, configInfo, true, parentNode);
        }

        public DeviceResult CreateDeviceIgnoreChannels(IAccessControlService accessControlService, DeviceInfo deviceInfo, ConfigurationInfo configInfo)
        {
            // Forwards to the five-argument CreateDeviceIgnoreChannels with false and no parent
            // node, mirroring the first CreateIfNewDevice overload.
            return CreateDeviceIgnoreChannels(accessControlService, deviceInfo, configInfo, false, null);
        }

        #endregion

        #region Update/Delete-Related Methods

        /// <summary>
        /// Merges sourceDevice into targetDevice in the database. Argument checks run first,
        /// without touching the database. Then, inside one serializable transaction, every pair of
        /// source and target configurations is tested for overlapping time ranges. Only when none
        /// overlap does mergeDevices run and the target device get flagged and saved. An overlap
        /// returns IncompatibleDevices without committing, and a non-zero procedure result throws
        /// ArgumentException.
        /// </summary>
        public MergeDevicesResult MergeDevices(IPlantNode sourceNode, IPlantNode targetNode, IDevice sourceDevice, IDevice targetDevice)
        {
            if (sourceDevice == null)
                throw new ArgumentNullException("sourceDevice");
            if (targetDevice == null)
                throw new ArgumentNullException("targetDevice");
            // Both plant nodes must exist and be device nodes, because their
            // DeviceOrConfigurationId and DatabaseId are later passed to mergeDevices as device
            // and plant-node ids.
            if (sourceNode == null || targetNode == null ||
                sourceNode.PlantNodeType != PlantNodeType.Device || targetNode.PlantNodeType != PlantNodeType.Device)
                throw new ArgumentException("SourceNode or TargetNode have wrong type!");

            // Compatibility of the two device objects is decided in memory before a connection is
            // opened, so an incompatible pair costs no database round trip.
            if (!sourceDevice.TargetDeviceCanBeMerged(targetDevice))
                throw new ArgumentException("Incompatible device types or devices don't exist.");


            using (DatabaseConnection<NpgsqlConnection> connectionWrapper = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection connection = connectionWrapper.Open();

                    // Serializable isolation makes the overlap checks and the merge behave as if
                    // no other transaction ran between them. If a concurrent transaction
                    // conflicts, PostgreSQL aborts one with a serialization error, which arrives
                    // as an NpgsqlException and is rolled back and wrapped below.
                    using (NpgsqlTransaction transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (NpgsqlCommand cmd = connection.CreateCommand())
                        {
                            cmd.Transaction = transaction;

                            try
                            {
                                // Runs the Sql_LockConfigurationTable resource statement as the
                                // first command of the transaction, before any configuration range
                                // is read. The command is still in its default Text mode here; the
                                // later stored-procedure calls change that.
                                cmd.CommandText = PGResources.Sql_LockConfigurationTable;
                                cmd.ExecuteNonQuery();

                                // Check overlapping configuration periods
                                foreach (IConfiguration sourceConfig in sourceDevice.Configurations)
                                {
                                    foreach (IConfiguration targetConfig in targetDevice.Configurations)
                                    {
                                        // The same fixed bounds, year 1000 and year 3000, are
                                        // rebuilt for every pair and handed to the helper for both
                                        // configurations, so both ranges are queried against
                                        // identical limits.
                                        DateTime stopTime = new DateTime(3000, 1, 1);
                                        DateTime startTime = new DateTime(1000, 1, 1);
                                        IPeriod period = new Period(stopTime, startTime);

                                        // Each pair costs two helper queries on the shared
                                        // command, so m source and n target configurations mean
                                        // 2·m·n round trips. For example, 3 and 4 configurations
                                        // give 24 queries. The target range is read again for
                                        // every source configuration.
                                        IPeriod sourcePeriod =
                                            PostgreStructuralDatabaseLayerHelper.GetPartialConfigurationRange(
                                                sourceConfig.DatabaseId, period, cmd);
                                        IPeriod targetPeriod =
                                            PostgreStructuralDatabaseLayerHelper.GetPartialConfigurationRange(
                                                targetConfig.DatabaseId, period, cmd);

                                        // Two ranges overlap when each starts before the other
                                        // stops; touching ends do not count. Example: source
                                        // 08:00–12:00 and target 12:00–16:00 give 12:00 > 12:00
                                        // false, so there is no overlap. A source stopping at
                                        // 13:00 gives 13:00 > 12:00 and 08:00 < 16:00, so the
                                        // merge is refused.
                                        if (sourcePeriod.StopTime > targetPeriod.StartTime &&
                                            sourcePeriod.StartTime < targetPeriod.StopTime)
                                        {
                                            // Returning here leaves the transaction uncommitted.
                                            // Disposing it at the end of its using block rolls it
                                            // back, so nothing done so far persists.
                                            return MergeDevicesResult.IncompatibleDevices;
                                        }
                                    }
                                }

                                // The shared command switches to stored-procedure mode, so
                                // CommandText is now taken as the name of the procedure to call
                                // with the parameters added below.
                                cmd.CommandText = "mergeDevices";
                                cmd.CommandType = CommandType.StoredProcedure;
                                // Clearing discards any parameters that earlier commands on this
                                // shared command left behind, so the procedure receives exactly
                                // the four added next.
                                cmd.Parameters.Clear();

                                // Values are assigned through indexes 0 to 3, which line up only
                                // because the parameters are added in this order. Inserting a
                                // parameter elsewhere shifts every later index.
                                cmd.Parameters.Add(new NpgsqlParameter("sourceDeviceId", NpgsqlDbType.Bigint));
                                cmd.Parameters[0].Value = sourceNode.DeviceOrConfigurationId;
                                cmd.Parameters.Add(new NpgsqlParameter("sourcePlantNodeId", NpgsqlDbType.Bigint));
                                cmd.Parameters[1].Value = sourceNode.DatabaseId;
                                cmd.Parameters.Add(new NpgsqlParameter("targetDeviceId", NpgsqlDbType.Bigint));
                                cmd.Parameters[2].Value = targetNode.DeviceOrConfigurationId;
                                cmd.Parameters.Add(new NpgsqlParameter("targetPlantNodeId", NpgsqlDbType.Bigint));
                                cmd.Parameters[3].Value = targetNode.DatabaseId;

                                // The procedure's scalar is unboxed directly to int, so the
                                // procedure must return a non-null 32-bit integer for this cast to
                                // succeed.
                                int result = (int)cmd.ExecuteScalar();

                                // Zero is the only success value. Any other result throws
                                // ArgumentException, which no catch here handles, so the
                                // transaction is disposed uncommitted and rolled back before the
                                // exception reaches the caller.
                                if (result == 0)
                                {
                                    // Adds the StateChanged flag while keeping whatever status
                                    // bits were already set. The helper then receives the command
                                    // still in stored-procedure mode, with the mergeDevices
                                    // parameters attached.
                                    targetDevice.Status = targetDevice.Status | DeviceStatus.StateChanged;
                                    PostgreStructuralDatabaseLayerHelper.UpdateDevice(cmd, targetDevice);

                                    // Commit happens only after both the procedure and the device
                                    // update succeeded, so the merge and the target's changed
                                    // state persist together or not at all.
                                    transaction.Commit();

                                    return MergeDevicesResult.Successful;
                                }
                                else
                                {
                                    throw new ArgumentException("Incompatible device types or devices don't exist.");
                                }
                            }
                            catch (NpgsqlException ex)
                            {
                                // Any NpgsqlException from the lock, the range queries, the
                                // procedure, the device update or the commit undoes the whole
                                // transaction. It is then wrapped in DatabaseException with the
                                // original as inner exception.
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (NpgsqlException ex)
                {
                    // Reached for an NpgsqlException thrown outside the inner try, such as while
                    // opening the connection or starting the transaction, where no work has been
                    // done that would need rolling back.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    // InvalidOperationException, which ADO.NET raises for operations on a
                    // connection or transaction in the wrong state, reaches callers as the same
                    // DatabaseException.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Folds the configuration at sourceConfigIndex into the one at targetConfigIndex of the
        /// same device. It repoints configuration, channel, limit and batch-settings references
        /// from source ids to target ids, deletes the source configuration and removes it from
        /// device.Configurations, all in one serializable transaction. Rule violations come back as
        /// result values rather than exceptions.
        /// </summary>
        public MergeConfigurationsResult MergeConfigurations(IDevice device, int sourceConfigIndex, int targetConfigIndex)
        {
            if (device == null)
                throw new ArgumentNullException("device");

            int configsCount = device.Configurations.Count;
            // Both indexes must be below the configuration count and must differ. Example: with 3
            // configurations, source 2 and target 0 pass, while source 3, or source 1 with target
            // 1, returns UnableToMergeConfigurations.
            if (configsCount <= sourceConfigIndex || configsCount <= targetConfigIndex ||
                sourceConfigIndex == targetConfigIndex)
            {
                return MergeConfigurationsResult.UnableToMergeConfigurations;
            }

            IConfiguration sourceConfig = device.Configurations[sourceConfigIndex];
            IConfiguration targetConfig = device.Configurations[targetConfigIndex];

            // Check merge compatibility
            MergeConfigurationHelper mergeHelper = new MergeConfigurationHelper(sourceConfig, targetConfig);
            // The helper compares the two configurations in memory and also supplies the channel,
            // limit and batch-settings mappings read during the move. An incompatible pair is
            // rejected before any connection is opened.
            if (!mergeHelper.IsCompatible)
                return MergeConfigurationsResult.ErrorNotCompatible;


            // Merges use the regular factory, whereas the delete methods below open their
            // connections through ConnectionFactoryWithLongerTimeout.
            using (DatabaseConnection<NpgsqlConnection> connectionWrapper = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection connection = connectionWrapper.Open();

                    using (NpgsqlTransaction transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (NpgsqlCommand cmd = connection.CreateCommand())
                        {
                            cmd.Transaction = transaction;

                            try
                            {
                                // The same lock statement as in MergeDevices runs before the
                                // overlap check, so the check and all reference updates happen
                                // inside one transaction after it.
                                cmd.CommandText = PGResources.Sql_LockConfigurationTable;
                                cmd.ExecuteNonQuery();

                                // Check overlapping configuration periods
                                bool overlappingPeriod =
                                    PostgreStructuralDatabaseLayerHelper.IsOverlappingTimeSpan(
                                        sourceConfig.DatabaseId, targetConfig.DatabaseId, cmd);
                                // An overlap ends the merge with ErrorOverlappingTimespans. The
                                // uncommitted transaction is rolled back when it is disposed.
                                if (overlappingPeriod)
                                    return MergeConfigurationsResult.ErrorOverlappingTimespans;

                                // Configuration-level references are moved first, then the
                                // per-item mappings. All moves finish before the source
                                // configuration is deleted, so each one runs while the source
                                // still exists.
                                cmd.CommandText = "updateConfigurationReferences";
                                cmd.CommandType = CommandType.StoredProcedure;
                                cmd.Parameters.Clear();

                                cmd.Parameters.Add(new NpgsqlParameter("sourceConfigurationId", NpgsqlDbType.Bigint));
                                cmd.Parameters[0].Value = sourceConfig.DatabaseId;
                                cmd.Parameters.Add(new NpgsqlParameter("targetConfigurationId", NpgsqlDbType.Bigint));
                                cmd.Parameters[1].Value = targetConfig.DatabaseId;
                                cmd.ExecuteNonQuery();

                                // Move data
                                foreach (ReferenceMapping channelMapping in mergeHelper.ChannelReferences)
                                {
                                    // Each channel mapping goes to one of two procedures depending
                                    // on its analog flag. Both take the same two bigint ids, and
                                    // parameters are cleared each time because the command is
                                    // reused for every call.
                                    if (channelMapping.IsAnalogChannel)
                                    {
                                        cmd.CommandText = "updateAnalogChannelReferences";
                                        cmd.CommandType = CommandType.StoredProcedure;
                                        cmd.Parameters.Clear();

                                        cmd.Parameters.Add(new NpgsqlParameter("sourceChannelId", NpgsqlDbType.Bigint));
                                        cmd.Parameters[0].Value = channelMapping.SourceDatabaseId;
                                        cmd.Parameters.Add(new NpgsqlParameter("targetChannelId", NpgsqlDbType.Bigint));
                                        cmd.Parameters[1].Value = channelMapping.TargetDatabaseId;
                                        cmd.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        cmd.CommandText = "updateDigitalChannelReferences";
                                        cmd.CommandType = CommandType.StoredProcedure;
                                        cmd.Parameters.Clear();

                                        cmd.Parameters.Add(new NpgsqlParameter("sourceChannelId", NpgsqlDbType.Bigint));
                                        cmd.Parameters[0].Value = channelMapping.SourceDatabaseId;
                                        cmd.Parameters.Add(new NpgsqlParameter("targetChannelId", NpgsqlDbType.Bigint));
                                        cmd.Parameters[1].Value = channelMapping.TargetDatabaseId;
                                        cmd.ExecuteNonQuery();
                                    }
                                }
                                // Limit mappings are applied with one
                                // updateAlarmReportsLimitReferences call per mapping. An empty
                                // mapping list simply makes no calls.
                                foreach (ReferenceMapping limitMapping in mergeHelper.LimitReferences)
                                {
                                    cmd.CommandText = "updateAlarmReportsLimitReferences";
                                    cmd.CommandType = CommandType.StoredProcedure;
                                    cmd.Parameters.Clear();

                                    cmd.Parameters.Add(
                                        new NpgsqlParameter("sourceLimitSettingsId", NpgsqlDbType.Bigint));
                                    cmd.Parameters[0].Value = limitMapping.SourceDatabaseId;
                                    cmd.Parameters.Add(
                                        new NpgsqlParameter("targetLimitSettingsId", NpgsqlDbType.Bigint));
                                    cmd.Parameters[1].Value = limitMapping.TargetDatabaseId;
                                    cmd.ExecuteNonQuery();
                                }
                                // Batch-settings mappings follow the same pattern. All these calls
                                // run on the one command inside the same transaction, so a failure
                                // in any of them rolls back every earlier move.
                                foreach (ReferenceMapping batchMapping in mergeHelper.BatchSettingsReferences)
                                {
                                    cmd.CommandText = "updateBatchSettingsReferences";
                                    cmd.CommandType = CommandType.StoredProcedure;
                                    cmd.Parameters.Clear();

                                    cmd.Parameters.Add(
                                        new NpgsqlParameter("sourceBatchSettingsId", NpgsqlDbType.Bigint));
                                    cmd.Parameters[0].Value = batchMapping.SourceDatabaseId;
                                    cmd.Parameters.Add(
                                        new NpgsqlParameter("targetBatchSettingsId", NpgsqlDbType.Bigint));
                                    cmd.Parameters[1].Value = batchMapping.TargetDatabaseId;
                                    cmd.ExecuteNonQuery();
                                }

                                // Delete old configuration
                                PostgreStructuralDatabaseLayerHelper.DeleteConfiguration(sourceConfig.DatabaseId, cmd);

                                // Update in memory representation
                                device.Configurations.RemoveAt(sourceConfigIndex);

                                // The source entry was removed by index just before this commit,
                                // which shifts later entries. For configurations [A, B, C],
                                // merging index 0 into index 2 leaves [B, C] with the target now
                                // at index 1, so callers holding indexes must read them again.
                                transaction.Commit();

                                return MergeConfigurationsResult.Successful;
                            }
                            catch (NpgsqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Deletes the data of one configuration within the given period. The
        /// deleteConfigurationData procedure runs first, then the helper deletes measurements for
        /// the same configuration and period on the same command, and both commit together.
        /// </summary>
        public void DeleteConfiguration(IConfiguration configuration, IPeriod period)
        {
            if (configuration == null)
                throw new ArgumentNullException("configuration");
            if (period == null)
                throw new ArgumentNullException("period");

            // Deletes use ConnectionFactoryWithLongerTimeout rather than _factory, alongside the
            // unlimited command timeout set below.
            using (DatabaseConnection<NpgsqlConnection> connectionWrapper = ConnectionFactoryWithLongerTimeout.Create(true))
            {
                try
                {
                    NpgsqlConnection connection = connectionWrapper.Open();

                    using (NpgsqlTransaction transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (NpgsqlCommand cmd = connection.CreateCommand())
                        {
                            cmd.Transaction = transaction;

                            try
                            {
                                // CommandType stays StoredProcedure, and these three parameters
                                // stay attached, when the command is handed to DeleteMeasurements
                                // afterwards.
                                cmd.CommandText = "deleteConfigurationData";
                                cmd.CommandType = CommandType.StoredProcedure;

                                cmd.Parameters.Add(new NpgsqlParameter("configurationId", NpgsqlDbType.Bigint));
                                cmd.Parameters[0].Value = configuration.DatabaseId;
                                cmd.Parameters.Add(new NpgsqlParameter("startTime", NpgsqlDbType.Timestamp));
                                cmd.Parameters[1].Value = period.StartTime;
                                cmd.Parameters.Add(new NpgsqlParameter("stopTime", NpgsqlDbType.Timestamp));
                                cmd.Parameters[2].Value = period.StopTime;                            
                                // A CommandTimeout of 0 removes the client-side limit, so the call
                                // waits until the server finishes. The setting stays on the
                                // command for the helper call that follows.
                                cmd.CommandTimeout = 0;

                                cmd.ExecuteNonQuery();

                                PostgreStructuralDatabaseLayerHelper.DeleteMeasurements(configuration, period, cmd);                               

                                transaction.Commit();
                            }
                            catch (NpgsqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Removes a configuration by id through the helper alone, inside its own serializable
        /// transaction. Unlike the period overload, this method makes no deleteConfigurationData
        /// call and leaves CommandTimeout unchanged; what gets removed is decided by the helper.
        /// </summary>
        public void DeleteConfiguration(Int64 configurationId)
        {
            
            using (DatabaseConnection<NpgsqlConnection> connectionWrapper = ConnectionFactoryWithLongerTimeout.Create(true))
            {
                try
                {
                    NpgsqlConnection connection = connectionWrapper.Open();

                    using (NpgsqlTransaction transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (NpgsqlCommand cmd = connection.CreateCommand())
                        {
                            cmd.Transaction = transaction;                         
                            try
                            {
                                PostgreStructuralDatabaseLayerHelper.DeleteConfiguration(configurationId, cmd);
                                transaction.Commit();
                            }
                            catch (NpgsqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Deletes a device by id with the deleteDevice procedure in one transaction, with no
        /// client-side command timeout. No in-memory objects are touched.
        /// </summary>
        public void DeleteDevice(long deviceId)
        {
            using (DatabaseConnection<NpgsqlConnection> connectionWrapper = ConnectionFactoryWithLongerTimeout.Create(true))
            {
                try
                {
                    NpgsqlConnection connection = connectionWrapper.Open();

                    using (NpgsqlTransaction transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (NpgsqlCommand cmd = connection.CreateCommand())
                        {
                            cmd.Transaction = transaction;

                            try
                            {
                                cmd.CommandText = "deleteDevice";
                                cmd.CommandType = CommandType.StoredProcedure;

                                cmd.Parameters.Add(new NpgsqlParameter("deviceId", NpgsqlDbType.Bigint));
                                cmd.Parameters[0].Value = deviceId;
                                cmd.CommandTimeout = 0;

                                cmd.ExecuteNonQuery();

                                transaction.Commit();
                            }
                            catch (NpgsqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Deletes a device's data within a period. deleteDeviceData runs first and returns a
        /// count, then the helper deletes measurements for every configuration in
        /// device.Configurations with the same period. The result reports whether that count was
        /// exactly one.
        /// </summary>
        public bool DeleteDevice(IDevice device, IPeriod period)
        {
            if (device == null)
                throw new ArgumentNullException("device");
            if (period == null)
                throw new ArgumentNullException("period");

            using (DatabaseConnection<NpgsqlConnection> connectionWrapper = ConnectionFactoryWithLongerTimeout.Create(true))
            {
                try
                {
                    NpgsqlConnection connection = connectionWrapper.Open();

                    using (NpgsqlTransaction transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (NpgsqlCommand cmd = connection.CreateCommand())
                        {
                            cmd.Transaction = transaction;

                            try
                            {
                                cmd.CommandText = "deleteDeviceData";
                                cmd.CommandType = CommandType.StoredProcedure;

                                cmd.Parameters.Add(new NpgsqlParameter("deviceId", NpgsqlDbType.Bigint));
                                cmd.Parameters[0].Value = device.DatabaseId;
                                cmd.Parameters.Add(new NpgsqlParameter("startTime", NpgsqlDbType.Timestamp));
                                cmd.Parameters[1].Value = period.StartTime;
                                cmd.Parameters.Add(new NpgsqlParameter("stopTime", NpgsqlDbType.Timestamp));
                                cmd.Parameters[2].Value = period.StopTime;
                                cmd.CommandTimeout = 0;

                                // The scalar is unboxed directly to int, so the procedure must
                                // return a non-null 32-bit integer.
                                int configurationDeletedCount = (int)cmd.ExecuteScalar();

                                // The loop walks the in-memory configuration list with the same
                                // command, so measurement deletion covers exactly the
                                // configurations the device object holds. An empty list skips the
                                // helper entirely.
                                foreach (IConfiguration configuration in device.Configurations)
                                {
                                    PostgreStructuralDatabaseLayerHelper.DeleteMeasurements(configuration, period, cmd);
                                }

                                transaction.Commit();
                                // True only when the procedure's count is exactly 1. For example,
                                // 0 and 2 both give false, although the deletions are committed
                                // either way.
                                return (configurationDeletedCount == 1);
                            }
                            catch (NpgsqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        #endregion

        #region Configuration Methods

        /// <summary>
        /// Creates a configuration for the device through the helper inside a serializable
        /// transaction. The helper's object is returned only after the commit succeeds; on an
        /// NpgsqlException nothing is returned and the helper's work is rolled back.
        /// </summary>
        public IConfiguration CreateIfNewConfiguration(IDevice device, ConfigurationInfo configInfo)
        {
            using (DatabaseConnection<NpgsqlConnection> connectionWrapper = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection connection = connectionWrapper.Open();

                    using (NpgsqlTransaction transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (NpgsqlCommand cmd = connection.CreateCommand())
                        {
                            cmd.Transaction = transaction;
                            try
                            {
                                IConfiguration config = PostgreStructuralDatabaseLayerHelper.CreateConfiguration(device, configInfo, cmd);
                                transaction.Commit();
                                return config;
                            }
                            catch (NpgsqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        #endregion

        #region Connection State
        
        /// <summary>
        /// Exposes the factory's IsConnectionOpened state to the rest of the assembly, since the
        /// property is internal.
        /// </summary>
        internal bool IsConnectionOpened
        {
            get { return _factory.IsConnectionOpened; }
        }

        #endregion
    }
}
