/*
 * Builds the Oracle connection factory and carries out the write operations: merging two devices,
 * merging two configurations of one device, and deleting devices, configurations or their data
 * inside a time period. The merge and delete methods pass a work delegate to Execute. Execute
 * opens a connection from _factory, starts a serializable transaction, hands the delegate one
 * OracleCommand and commits when the delegate returns. The merge methods first run the
 * configuration-table lock statement on that command. They then reuse the same command for the
 * overlap checks and the stored procedures, clearing its parameters before each procedure call.
 * Oracle and invalid-operation errors come back as DatabaseException, and any exception raised
 * inside the work leaves without a commit.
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
using Jalvirio.Fdm.Database.OracleAdapter.Properties;
using Oracle.DataAccess.Client;

namespace Jalvirio.Fdm.Database.OracleAdapter
{
    /// <summary>
    /// Constructor, connection state, the public create entries, delete and merge of the Oracle
    /// <see cref="IStructuralDatabaseLayer" />, written after the PostgreSQL adapter's members of the same names.
    /// </summary>
    internal partial class OracleStructuralDatabaseLayer
    {
        /// <summary>
        /// Timeout in seconds, as OracleConnectionStringBuilder.ConnectionTimeout counts it,
        /// applied only to connections made by the second factory delegate.
        /// </summary>
        private const int CONNECTION_TIMEOUT = 3;

        internal OracleStructuralDatabaseLayer(IDatabaseConnectionSetting connectionSetting)
        {
            _databaseConnectionSetting = connectionSetting;
            // The factory gets two ways to build a connection: from the configured string as it
            // is, or from that string parsed by the builder with only ConnectionTimeout
            // overridden, so every other setting in it is kept.
            _factory = new DatabaseConnectionFactory<OracleConnection>(
                () => new OracleConnection(connectionSetting.ConnectionString),
                () => new OracleConnection(new OracleConnectionStringBuilder(connectionSetting.ConnectionString) { ConnectionTimeout = CONNECTION_TIMEOUT }.ConnectionString));
        }

        /// <summary>
        /// Reports the factory's state; this class keeps no connection state of its own.
        /// </summary>
        internal bool IsConnectionOpened { get { return _factory.IsConnectionOpened; } }

        public DeviceResult CreateIfNewDevice(IAccessControlService accessControlService, DeviceInfo deviceInfo, ConfigurationInfo configInfo)
        {
            // Forwards with the flag false and no parent node.
            return CreateIfNewDevice(accessControlService, deviceInfo, configInfo, false, null);
        }

        public DeviceResult CreateIfNewDevice(IAccessControlService accessControlService, DeviceInfo deviceInfo, ConfigurationInfo configInfo, IPlantNode parentNode)
        {
            // Same forwarding, but with the flag true so the given parent node is passed on.
            return CreateIfNewDevice(accessControlService, deviceInfo, configInfo, true, parentNode);
        }

        public DeviceResult CreateDeviceIgnoreChannels(IAccessControlService accessControlService, DeviceInfo deviceInfo, ConfigurationInfo configInfo)
        {
            // Forwards with the flag false and no parent node.
            return CreateDeviceIgnoreChannels(accessControlService, deviceInfo, configInfo, false, null);
        }

        /// <summary>
        /// Checks the arguments outside any transaction, then works inside one serializable
        /// transaction. It locks the configuration table and refuses the merge when a source
        /// configuration's range overlaps a target configuration's range. Otherwise it calls the
        /// mergeDevices procedure and saves the target device with StateChanged set.
        /// </summary>
        public MergeDevicesResult MergeDevices(IPlantNode sourceNode, IPlantNode targetNode, IDevice sourceDevice, IDevice targetDevice)
        {
            if (sourceDevice == null)
                throw new ArgumentNullException("sourceDevice");
            if (targetDevice == null)
                throw new ArgumentNullException("targetDevice");
            // A null node is caught here too, because || stops before PlantNodeType is read; both
            // nodes must be of type Device.
            if (sourceNode == null || targetNode == null ||
                sourceNode.PlantNodeType != PlantNodeType.Device || targetNode.PlantNodeType != PlantNodeType.Device)
                throw new ArgumentException("SourceNode or TargetNode have wrong type!");
            if (!sourceDevice.TargetDeviceCanBeMerged(targetDevice))
                throw new ArgumentException("Incompatible device types or devices don't exist.");

            return Execute(command =>
            {
                // Runs the configuration-table lock statement on this transaction before the
                // overlap reads and the merge, so both come after it.
                command.CommandText = ORResources.Sql_LockConfigurationTable;
                command.ExecuteNonQuery();

                // Check overlapping configuration periods
                IPeriod period = new Period(new DateTime(3000, 1, 1), new DateTime(1000, 1, 1));
                // The seed period starts in year 3000 and stops in year 1000; the range methods of
                // this class treat a result still equal to such a seed as no data. Every
                // source/target pair is checked, and the source range is fetched again for each
                // target configuration.
                foreach (IConfiguration sourceConfig in sourceDevice.Configurations)
                {
                    foreach (IConfiguration targetConfig in targetDevice.Configurations)
                    {
                        IPeriod sourcePeriod = OracleStructuralDatabaseLayerHelper.GetPartialConfigurationRange(sourceConfig.DatabaseId, period, command);
                        IPeriod targetPeriod = OracleStructuralDatabaseLayerHelper.GetPartialConfigurationRange(targetConfig.DatabaseId, period, command);
                        // The comparisons are strict, so ranges that only touch do not overlap.
                        // Example: source 1 Jan–5 Jan and target 5 Jan–9 Jan gives 5 Jan > 5 Jan,
                        // which is false, so the pair passes. A range handed back unchanged from
                        // the seed stops in year 1000, so it does not overlap a real range.
                        if (sourcePeriod.StopTime > targetPeriod.StartTime && sourcePeriod.StartTime < targetPeriod.StopTime)
                        {
                            // Returning instead of throwing lets Execute commit, which ends the
                            // transaction after only the lock statement has run.
                            return MergeDevicesResult.IncompatibleDevices;
                        }
                    }
                }

                // Switches the reused command from the lock text to a stored procedure. Clear
                // drops any parameters left on it, and the five parameters are then addressed by
                // position 0–4 in the order they were added.
                command.CommandText = "mergeDevices";
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Clear();
                command.Parameters.Add(new OracleParameter("sourceDeviceId", OracleDbType.Int64));
                // Both device ids and both plant node ids come from the nodes, not from
                // sourceDevice and targetDevice.
                command.Parameters[0].Value = sourceNode.DeviceOrConfigurationId;
                command.Parameters.Add(new OracleParameter("sourcePlantNodeId", OracleDbType.Int64));
                command.Parameters[1].Value = sourceNode.DatabaseId;
                command.Parameters.Add(new OracleParameter("targetDeviceId", OracleDbType.Int64));
                command.Parameters[2].Value = targetNode.DeviceOrConfigurationId;
                command.Parameters.Add(new OracleParameter("targetPlantNodeId", OracleDbType.Int64));
                command.Parameters[3].Value = targetNode.DatabaseId;
                command.Parameters.Add(new OracleParameter("result", OracleDbType.Int32));
                command.Parameters[4].Direction = ParameterDirection.Output;
                command.ExecuteNonQuery();

                // The output value is turned into a string and parsed, and any value other than 0
                // is a refusal by the procedure. The exception leaves the work before Commit, so
                // the merge is not committed.
                if (Convert.ToInt32(command.Parameters[4].Value.ToString()) != 0)
                {
                    throw new ArgumentException("Incompatible device types or devices don't exist.");
                }

                // OR keeps every status flag already set on the target and adds StateChanged
                // before the device is written back on the same command and transaction.
                targetDevice.Status = targetDevice.Status | DeviceStatus.StateChanged;
                OracleStructuralDatabaseLayerHelper.UpdateDevice(command, targetDevice);
                return MergeDevicesResult.Successful;
            });
        }

        /// <summary>
        /// Validates the indexes and compatibility in memory before any connection is opened.
        /// Inside the transaction it then locks, rejects overlapping time spans, moves every
        /// reference from the source configuration and its channels, limits and batch settings onto
        /// the target's, deletes the source configuration and drops it from device.Configurations.
        /// </summary>
        public MergeConfigurationsResult MergeConfigurations(IDevice device, int sourceConfigIndex, int targetConfigIndex)
        {
            if (device == null)
                throw new ArgumentNullException("device");

            int configsCount = device.Configurations.Count;
            // Either index at or past the count, or both indexes equal, ends the merge. Example:
            // with 3 configurations, sourceConfigIndex 3 gives 3 <= 3, so
            // UnableToMergeConfigurations is returned.
            if (configsCount <= sourceConfigIndex || configsCount <= targetConfigIndex || sourceConfigIndex == targetConfigIndex)
            {
                return MergeConfigurationsResult.UnableToMergeConfigurations;
            }

            IConfiguration sourceConfig = device.Configurations[sourceConfigIndex];
            IConfiguration targetConfig = device.Configurations[targetConfigIndex];

            // Check merge compatibility
            var mergeHelper = new MergeConfigurationHelper(sourceConfig, targetConfig);
            // The same helper instance also supplies the channel, limit and batch-settings id
            // pairs that the work delegate moves below.
            if (!mergeHelper.IsCompatible)
                return MergeConfigurationsResult.ErrorNotCompatible;

            return Execute(command =>
            {
                command.CommandText = ORResources.Sql_LockConfigurationTable;
                command.ExecuteNonQuery();

                // As in MergeDevices, the overlap check runs after the lock, and this early return
                // still lets Execute commit.
                if (OracleStructuralDatabaseLayerHelper.IsOverlappingTimeSpan(sourceConfig.DatabaseId, targetConfig.DatabaseId, command))
                    return MergeConfigurationsResult.ErrorOverlappingTimespans;

                // Configuration references are moved before the per-item ones; each move is a
                // separate procedure call on the same command, all inside one transaction.
                MoveReferences(command, "updateConfigurationReferences", "sourceConfigurationId", sourceConfig.DatabaseId, "targetConfigurationId", targetConfig.DatabaseId);
                foreach (ReferenceMapping channelMapping in mergeHelper.ChannelReferences)
                {
                    // Each channel mapping picks the analog or the digital procedure from its own
                    // flag.
                    MoveReferences(command, channelMapping.IsAnalogChannel ? "updateAnalogChannelReferences" : "updateDigitalChannelReferences",
                        "sourceChannelId", channelMapping.SourceDatabaseId, "targetChannelId", channelMapping.TargetDatabaseId);
                }
                foreach (ReferenceMapping limitMapping in mergeHelper.LimitReferences)
                {
                    MoveReferences(command, "updateAlarmReportsLimitReferences",
                        "sourceLimitSettingsId", limitMapping.SourceDatabaseId, "targetLimitSettingsId", limitMapping.TargetDatabaseId);
                }
                foreach (ReferenceMapping batchMapping in mergeHelper.BatchSettingsReferences)
                {
                    MoveReferences(command, "updateBatchSettingsReferences",
                        "sourceBatchSettingsId", batchMapping.SourceDatabaseId, "targetBatchSettingsId", batchMapping.TargetDatabaseId);
                }

                // Delete old configuration
                OracleStructuralDatabaseLayerHelper.DeleteConfiguration(sourceConfig.DatabaseId, command);

                // Update in memory representation
                device.Configurations.RemoveAt(sourceConfigIndex);
                // RemoveAt has already run at this point, before Execute commits. Configurations
                // that followed sourceConfigIndex now sit one index lower, so a targetConfigIndex
                // greater than sourceConfigIndex no longer points at the target.
                return MergeConfigurationsResult.Successful;
            });
        }

        /// <summary>
        /// Deletes one configuration's data between period.StartTime and period.StopTime with
        /// deleteConfigurationData. The helper then deletes the measurements for the same
        /// configuration and period, in the same transaction.
        /// </summary>
        public void DeleteConfiguration(IConfiguration configuration, IPeriod period)
        {
            if (configuration == null)
                throw new ArgumentNullException("configuration");
            if (period == null)
                throw new ArgumentNullException("period");

            Execute(command =>
            {
                command.CommandText = "deleteConfigurationData";
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(new OracleParameter("configurationId", OracleDbType.Int64));
                command.Parameters[0].Value = configuration.DatabaseId;
                command.Parameters.Add(new OracleParameter("startTime", OracleDbType.TimeStamp));
                command.Parameters[1].Value = period.StartTime;
                command.Parameters.Add(new OracleParameter("stopTime", OracleDbType.TimeStamp));
                command.Parameters[2].Value = period.StopTime;
                // 0 removes the command time limit, so a long delete is not cut off.
                command.CommandTimeout = 0;
                command.ExecuteNonQuery();

                OracleStructuralDatabaseLayerHelper.DeleteMeasurements(configuration, period, command);
                // The true only satisfies Execute's generic return; this method returns nothing.
                return true;
            });
        }

        public void DeleteConfiguration(long configurationId)
        {
            Execute(command =>
            {
                // The whole delete is left to the helper, inside a serializable transaction.
                OracleStructuralDatabaseLayerHelper.DeleteConfiguration(configurationId, command);
                return true;
            });
        }

        public void DeleteDevice(long deviceId)
        {
            Execute(command =>
            {
                // Removes the device with the deleteDevice procedure; the command has no time
                // limit.
                command.CommandText = "deleteDevice";
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(new OracleParameter("deviceId", OracleDbType.Int64));
                command.Parameters[0].Value = deviceId;
                command.CommandTimeout = 0;
                command.ExecuteNonQuery();
                return true;
            });
        }

        /// <summary>
        /// Deletes the device's data in the period, then the measurements of each configuration
        /// held in device.Configurations, all in one transaction.
        /// </summary>
        public bool DeleteDevice(IDevice device, IPeriod period)
        {
            if (device == null)
                throw new ArgumentNullException("device");
            if (period == null)
                throw new ArgumentNullException("period");

            return Execute(command =>
            {
                command.CommandText = "deleteDeviceData";
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(new OracleParameter("deviceId", OracleDbType.Int64));
                command.Parameters[0].Value = device.DatabaseId;
                command.Parameters.Add(new OracleParameter("startTime", OracleDbType.TimeStamp));
                command.Parameters[1].Value = period.StartTime;
                command.Parameters.Add(new OracleParameter("stopTime", OracleDbType.TimeStamp));
                command.Parameters[2].Value = period.StopTime;
                command.Parameters.Add(new OracleParameter("deletedCount", OracleDbType.Int32));
                command.Parameters[3].Direction = ParameterDirection.Output;
                command.CommandTimeout = 0;
                command.ExecuteNonQuery();
                // The procedure reports through the output parameter how many configurations it
                // deleted; the value is read back as a string and parsed.
                int configurationDeletedCount = Convert.ToInt32(command.Parameters[3].Value.ToString());

                // Measurements are deleted for each configuration in the in-memory list,
                // independent of the count the procedure reported.
                foreach (IConfiguration configuration in device.Configurations)
                {
                    OracleStructuralDatabaseLayerHelper.DeleteMeasurements(configuration, period, command);
                }
                // True only when exactly one configuration was deleted; a count of 0 or 2 both
                // give false.
                return configurationDeletedCount == 1;
            });
        }

        /// <summary>
        /// Turns the reused command into a two-parameter stored procedure call. Clearing first
        /// drops the previous call's parameters, so positions 0 and 1 are the source id and the
        /// target id.
        /// </summary>
        private static void MoveReferences(OracleCommand command, string procedure, string sourceName, long sourceId, string targetName, long targetId)
        {
            command.CommandText = procedure;
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Clear();
            command.Parameters.Add(new OracleParameter(sourceName, OracleDbType.Int64));
            command.Parameters[0].Value = sourceId;
            command.Parameters.Add(new OracleParameter(targetName, OracleDbType.Int64));
            command.Parameters[1].Value = targetId;
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Runs the work in one serializable transaction; it is committed when the work returns.
        /// </summary>
        private T Execute<T>(Func<OracleCommand, T> work)
        {
            // The inner catch rolls back and wraps Oracle errors raised by the work or by Commit.
            // The outer catches wrap Oracle errors from Open and BeginTransaction, and
            // invalid-operation errors from anywhere in the block. Other exceptions, such as
            // MergeDevices' ArgumentException, leave without Commit and unwrapped.
            using (DatabaseConnection<OracleConnection> connectionWrapper = _factory.Create(true))
            {
                try
                {
                    OracleConnection connection = connectionWrapper.Open();
                    // Every merge and delete in this class runs at serializable isolation.
                    using (OracleTransaction transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (OracleCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            try
                            {
                                T result = work(command);
                                // Commit runs only after the work returns normally, including the
                                // early-return results of the merge methods.
                                transaction.Commit();
                                return result;
                            }
                            catch (OracleException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (OracleException ex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                }
            }
        }
    }
}
