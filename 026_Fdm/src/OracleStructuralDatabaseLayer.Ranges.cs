/*
 * Provides the read side of the Oracle structural layer together with configuration creation:
 * range and availability queries, the raw plant view, device node trees and device lookup by id.
 * Each public method opens its own connection from _factory and creates one command on it. It then
 * calls an OracleStructuralDatabaseLayerHelper method, a stored procedure or a resource SQL
 * statement, and wraps OracleException in DatabaseException. The range methods seed an inverted
 * Period, starting in year 3000 and stopping in year 1000 or 1753, and treat a result that keeps
 * seed bounds as no data. Only CreateIfNewConfiguration and GetDevice open an explicit
 * transaction, both at ReadCommitted.
 */
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Oracle.DataAccess.Client;
using Oracle.DataAccess.Types;
using System;
using System.Data;
using System.Globalization;
using EB=Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using System.Linq;
using Jalvirio.Fdm.Database.OracleAdapter.Properties;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using IPlantNode = Jalvirio.Fdm.Common.Interfaces.IPlantNode;

namespace Jalvirio.Fdm.Database.OracleAdapter
{
    internal partial class OracleStructuralDatabaseLayer : IStructuralDatabaseLayer
    {
        /// <summary>
        /// Creates a configuration if it is new to the database.
        /// </summary>
        /// <remarks>
        /// Matches the device_ref, absIndicHash, and signaturesHash of the configInfo data to configuration 
        /// in the Database. Creates a new configuration if no existing match found.
        /// </remarks>
        /// <param name="device">Device to add configuration to.</param>
        /// <param name="configInfo">Configuration information.</param>
        /// <returns>Configuration.</returns>
        public IConfiguration CreateIfNewConfiguration(IDevice device, ConfigurationInfo configInfo)
        {
            // Same connection, transaction and error-wrapping shape as Execute, but at
            // ReadCommitted isolation instead of serializable.
            using (var conn = _factory.Create(true))
            {
                try
                {
                    OracleConnection connection = conn.Open();
                    using (OracleTransaction trans = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (OracleCommand command = connection.CreateCommand())
                        {
                            command.Transaction = trans;
                            try
                            {
                                // The helper does the matching and any insert on this command, so
                                // its work is part of this transaction and is kept only by the
                                // Commit below.
                                var configuration = OracleStructuralDatabaseLayerHelper.CreateIfNewConfiguration(device, configInfo, command);
                                trans.Commit();
                                return configuration;
                            }
                            catch (OracleException ex)
                            {
                                // Only Oracle errors roll back here; any other exception leaves
                                // the block without Commit.
                                trans.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (OracleException ex)
                {
                    // Catches Oracle errors from Open and BeginTransaction; an
                    // InvalidOperationException is wrapped the same way below.
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Is any data available within the configuration.
        /// </summary>
        /// <param name="configuration">Configuration.</param>
        /// <param name="period">Period.</param>
        /// <returns>true if data is available within the configuration.</returns>
        public bool IsDataAvailable(IConfiguration configuration, IPeriod period)
        {
            if (configuration == null)
                throw new ArgumentNullException("configuration");

            if (period == null)
                throw new ArgumentNullException("period");

            // A new connection is opened for each call; no transaction is used because the method
            // only reads.
            using (var conn = _factory.Create(true))
            {
                try
                {
                    OracleConnection connection = conn.Open();
                    using (OracleCommand command = connection.CreateCommand())
                    {
                        // Only DatabaseId is set; the entity carries the configuration's id to the
                        // helper.
                        var deviceEntity = new BusinessEntity() {DatabaseId = configuration.DatabaseId};

                        // The seed swaps the requested bounds: StartTime is the requested stop and
                        // StopTime is the requested start. Example: a request for 10:00–12:00
                        // seeds start 12:00 and stop 10:00.
                        IPeriod configurationPeriod = new Period(period.StopTime, period.StartTime);
                        // Unlike GetConfigurationRange, this treats the result as nothing found
                        // only when both bounds equal the seed; if only one bound moved, the
                        // overlap test below decides.
                        IPeriod result = OracleStructuralDatabaseLayerHelper.GetConfigurationRange(
                            deviceEntity,
                            configurationPeriod,
                            command);

                        //returned the same period as before, so no data configuration range was found.
                        if (result.StartTime == configurationPeriod.StartTime &&
                            result.StopTime == configurationPeriod.StopTime)
                            return false;

                        // The comparisons are half-open, so a range that only touches the request
                        // counts as no data. Example: request 10:00–12:00 and result 12:00–14:00
                        // gives 12:00 <= 12:00, so false; a result of 11:00–13:00 gives true.
                        if ((period.StopTime <= result.StartTime) || (result.StopTime <= period.StartTime))
                            return false;

                        return true;
                    }
                }
                catch (OracleException ex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Is any online data available within the channel.
        /// </summary>
        /// <param name="channel">Channel.</param>
        /// <returns>true if online data is available within the channel.</returns>
        public bool IsDataAvailable(IChannel channel)
        {
            if (channel == null)
                throw new ArgumentNullException("channel");

            using (var conn = _factory.Create(true))
            {
                try
                {
                    OracleConnection connection = conn.Open();
                    using (OracleCommand command = connection.CreateCommand())
                    {
                        // Analog and digital channels use different resource queries and parameter
                        // names; both bind the channel id at position 0 as OracleDbType.Raw.
                        if (channel.IsAnalog)
                        {
                            command.CommandText = ORResources.Sql_CheckAnalogChannelData;
                            command.Parameters.Add(":analogChannelRef", OracleDbType.Raw);
                            command.Parameters[0].Value = channel.DatabaseId;
                        }
                        else
                        {
                            command.CommandText = ORResources.Sql_CheckDigitalChannelData;
                            command.Parameters.Add(":digitalChannelRef", OracleDbType.Raw);
                            command.Parameters[0].Value = channel.DatabaseId;
                        }

                        object result = command.ExecuteScalar();
                        // ExecuteScalar gives null only when the query returns no row, so any
                        // returned row counts as data, even one whose first column is DBNull.
                        return result != null;
                    }
                }
                catch (OracleException ex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                }
            }
        }

        
        /// <summary>
        /// Gets the date/time for the earliest recorded data in a device and the latest for the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <returns>Earliest date/time in result member StartTime.</returns>
        public IPeriod GetDeviceRange(IDevice device)
        {
            if (device == null)
                throw new ArgumentNullException("device");

            // Seeds the running period with start year 3000 and stop year 1000, the reverse of a
            // real range.
            DateTime max = new DateTime(3000, 1, 1);
            DateTime min = new DateTime(1000, 1, 1);
            IPeriod devicePeriod = new Period(max, min);
            using (var conn = _factory.Create(true))
            {
                try
                {
                    OracleConnection connection = conn.Open();
                    using (OracleCommand command = connection.CreateCommand())
                    {
                        // The period returned for one configuration is passed as the seed for the
                        // next, so each call works on the period built from the configurations
                        // before it. With no configurations the seed is never replaced and the
                        // method returns null.
                        foreach (IConfiguration configuration in device.Configurations)
                        {
                            devicePeriod = OracleStructuralDatabaseLayerHelper.GetConfigurationRange(
                                configuration,
                                devicePeriod,
                                command);
                        }

                        // Both bounds must have moved off the seed; if either is still year 3000
                        // or year 1000, the connection is released and null is returned.
                        if (devicePeriod.StartTime != max && devicePeriod.StopTime != min)
                            return devicePeriod;
                    }
                }
                catch (OracleException ex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                }
            }

            // Also reached when device.Configurations is empty.
            return null;
        }

        /// <summary>
        /// Gets the range of the configuration.
        /// </summary>
        /// <returns>Returns the earliest or latest timestamp in the StartTime and/or the StopTime members.</returns>
        public IPeriod GetConfigurationRange(IConfiguration configuration)
        {
            // Seed bounds are start year 3000 and stop year 1753 here and in the three methods
            // that follow, not the year 1000 that GetDeviceRange uses.
            DateTime max = new DateTime(3000, 1, 1);
            DateTime min = new DateTime(1753, 1, 1);
            IPeriod configurationPeriod = new Period(max, min);
            using (var conn = _factory.Create(true))
            {
                try
                {
                    OracleConnection connection = conn.Open();
                    using (OracleCommand command = connection.CreateCommand())
                    {
                        // The helper receives the whole configuration object and the seed; the
                        // connection is opened without a transaction.
                        IPeriod result = OracleStructuralDatabaseLayerHelper.GetConfigurationRange(
                            configuration,
                            configurationPeriod,
                            command);

                        // If either bound still equals its seed value, the method falls through
                        // and returns null.
                        if (result.StartTime != configurationPeriod.StartTime && 
                            result.StopTime != configurationPeriod.StopTime)
                            return result;
                    }
                }
                catch (OracleException ex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the range of a partial configuration.
        /// </summary>
        /// <param name="databaseId">The database id of the partial configuration.</param>
        /// <returns>Returns the earliest or latest timestamp in the StartTime and/or the StopTime members.</returns>
        public IPeriod GetPartialConfigurationRange(long databaseId)
        {
            // Same flow as GetConfigurationRange, but the helper is given the database id of a
            // partial configuration instead of a configuration object.
            DateTime max = new DateTime(3000, 1, 1);
            DateTime min = new DateTime(1753, 1, 1);
            IPeriod configurationPeriod = new Period(max, min);
            using (var conn = _factory.Create(true))
            {
                try
                {
                    OracleConnection connection = conn.Open();
                    using (OracleCommand command = connection.CreateCommand())
                    {
                        IPeriod result = OracleStructuralDatabaseLayerHelper.GetPartialConfigurationRange(
                            databaseId,
                            configurationPeriod,
                            command);

                        // Again both bounds must differ from the seed for a result; otherwise
                        // null.
                        if (result.StartTime != configurationPeriod.StartTime &&
                            result.StopTime != configurationPeriod.StopTime)
                            return result;
                    }
                }
                catch (OracleException ex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Gets earliest timestamp found in the RawData table associated with the configuration.
        /// </summary>
        /// <param name="configurationDatabaseId">Device configuration database identifier.</param>
        /// <returns>Earliest timestamp.</returns>
        public IPeriod GetDataRange(long configurationDatabaseId)
        {
            DateTime max = new DateTime(3000, 1, 1);
            DateTime min = new DateTime(1753, 1, 1);
            IPeriod configurationPeriod = new Period(max, min);
            using (var conn = _factory.Create(true))
            {
                try
                {
                    OracleConnection connection = conn.Open();
                    using (OracleCommand command = connection.CreateCommand())
                    {
                        // Calls GetConfigurationDataRange with the two seed bounds as InputOutput
                        // values, and reads both parameters back after the call.
                        command.CommandText = "GetConfigurationDataRange";
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.Clear();
                        // The configuration id is a long bound as OracleDbType.Raw, the same
                        // binding IsDataAvailable uses for channel ids.
                        command.Parameters.Add(new OracleParameter("configurationId", OracleDbType.Raw));
                        command.Parameters[0].Value = configurationDatabaseId;
                        command.Parameters.Add(new OracleParameter("earliestTimestamp", OracleDbType.TimeStamp));
                        command.Parameters[1].Direction = ParameterDirection.InputOutput;
                        command.Parameters[1].Value = max;
                        command.Parameters.Add(new OracleParameter("latestTimestamp", OracleDbType.TimeStamp));
                        command.Parameters[2].Direction = ParameterDirection.InputOutput;
                        command.Parameters[2].Value = min;

                        command.ExecuteNonQuery();
                        // The values come back as OracleTimeStamp and are unwrapped to DateTime
                        // through Value to build the result.
                        IPeriod result = new Period(((OracleTimeStamp)command.Parameters[1].Value).Value,
                            ((OracleTimeStamp)command.Parameters[2].Value).Value);

                        // If the procedure left either bound at its seed value, null is returned.
                        if (result.StartTime != configurationPeriod.StartTime &&
                            result.StopTime != configurationPeriod.StopTime)
                            return result;
                    }
                }
                catch (OracleException ex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Gets earliest timestamp found in the Event table associated with the configuration.
        /// </summary>
        /// <param name="configurationDatabaseId">Device configuration database identifier.</param>
        /// <returns>Earliest timestamp.</returns>
        public IPeriod GetEventRange(long configurationDatabaseId)
        {
            DateTime max = new DateTime(3000, 1, 1);
            DateTime min = new DateTime(1753, 1, 1);
            IPeriod configurationPeriod = new Period(max, min);
            using (var conn = _factory.Create(true))
            {
                try
                {
                    OracleConnection connection = conn.Open();
                    using (OracleCommand command = connection.CreateCommand())
                    {
                        // Same call pattern as GetDataRange; only the procedure name differs.
                        command.CommandText = "GetConfigurationEventRange";
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.Clear();
                        command.Parameters.Add(new OracleParameter("configurationId", OracleDbType.Raw));
                        command.Parameters[0].Value = configurationDatabaseId;
                        command.Parameters.Add(new OracleParameter("earliestTimestamp", OracleDbType.TimeStamp));
                        command.Parameters[1].Direction = ParameterDirection.InputOutput;
                        command.Parameters[1].Value = max;
                        command.Parameters.Add(new OracleParameter("latestTimestamp", OracleDbType.TimeStamp));
                        command.Parameters[2].Direction = ParameterDirection.InputOutput;
                        command.Parameters[2].Value = min;

                        command.ExecuteNonQuery();
                        // Positions 1 and 2 hold the earliest and latest event timestamps after
                        // the call.
                        IPeriod result = new Period(((OracleTimeStamp)command.Parameters[1].Value).Value,
                            ((OracleTimeStamp)command.Parameters[2].Value).Value);

                        // Null is returned when either bound is still at its seed value.
                        if (result.StartTime != configurationPeriod.StartTime &&
                            result.StopTime != configurationPeriod.StopTime)
                            return result;
                    }
                }
                catch (OracleException ex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Updates the configuration's range.
        /// </summary>
        /// <remarks>
        /// 1. Updates the configuration's event range values by finding the earliest and latest event entries associated with the 
        /// configuration. Returns the earliest and latest times if those values are modified, and null if the existing values are 
        /// still valid. 
        /// 2. Updates the configuration's data range values by finding the earliest and latest raw data entries associated with the 
        /// configuration. Returns the earliest and latest times if those values are modified, and null if the existing values are 
        /// still valid. 
        /// </remarks>
        /// <param name="configurationDatabaseId">Device configuration database identifier.</param>
        public IPeriod[] UpdateConfigurationRange(long configurationDatabaseId)
        {
            // Both seeds start in year 3000 and stop in year 1753, and are sent as the four
            // InputOutput timestamps: event bounds at positions 1 and 2, data bounds at positions
            // 3 and 4.
            IPeriod configurationEventRange = new Period(new DateTime(3000, 1, 1), new DateTime(1753, 1, 1));
            IPeriod configurationDataRange = new Period(new DateTime(3000, 1, 1), new DateTime(1753, 1, 1));
            using (var conn = _factory.Create(true))
            {
                try
                {
                    OracleConnection connection = conn.Open();
                    using (OracleCommand command = connection.CreateCommand())
                    {
                        command.CommandText = "UpdateConfigurationRange";
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.Clear();
                        command.Parameters.Add(new OracleParameter("configurationId", OracleDbType.Raw));
                        command.Parameters[0].Value = configurationDatabaseId;
                        command.Parameters.Add(new OracleParameter("event_earliestTimestamp", OracleDbType.TimeStamp));
                        command.Parameters[1].Direction = ParameterDirection.InputOutput;
                        command.Parameters[1].Value = configurationEventRange.StartTime;
                        command.Parameters.Add(new OracleParameter("event_latestTimestamp", OracleDbType.TimeStamp));
                        command.Parameters[2].Direction = ParameterDirection.InputOutput;
                        command.Parameters[2].Value = configurationEventRange.StopTime;
                        command.Parameters.Add(new OracleParameter("data_earliestTimestamp", OracleDbType.TimeStamp));
                        command.Parameters[3].Direction = ParameterDirection.InputOutput;
                        command.Parameters[3].Value = configurationDataRange.StartTime;
                        command.Parameters.Add(new OracleParameter("data_latestTimestamp", OracleDbType.TimeStamp));
                        command.Parameters[4].Direction = ParameterDirection.InputOutput;
                        command.Parameters[4].Value = configurationDataRange.StopTime;

                        command.ExecuteNonQuery();
                        // Positions 1–2 are read back as the event range and positions 3–4 as the
                        // data range.
                        IPeriod eventRange =
                            new Period(((OracleTimeStamp)command.Parameters[1].Value).Value,
                                       ((OracleTimeStamp)command.Parameters[2].Value).Value);

                        IPeriod dataRange =
                            new Period(((OracleTimeStamp)command.Parameters[3].Value).Value,
                                       ((OracleTimeStamp)command.Parameters[4].Value).Value);

                        // Index 0 of the result is the event range and index 1 the data range.
                        // Each is null where the returned period Equals its seed, and otherwise is
                        // the returned period.
                        return new [] {configurationEventRange.Equals(eventRange) ? null : eventRange,
                            configurationDataRange.Equals(dataRange) ? null : dataRange};
                    }
                }
                catch (OracleException ex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Gets a raw view of the Plant, Substation, and Device tables.
        /// </summary>
        public DataTable RawPlantView
        {
            get
            {
                // Each read of the property opens a new connection and runs the plant-node query
                // again; nothing is cached.
                using (var conn = _factory.Create(true))
                {
                    try
                    {
                        OracleConnection connection = conn.Open();
                        using (OracleCommand command = connection.CreateCommand())
                        {
                            command.CommandText = ORResources.Sql_SelectPlantNodes;
                            var ds = new DataSet();
                            // The invariant locale keeps the DataSet's string comparisons
                            // independent of the thread culture.
                            ds.Locale = CultureInfo.InvariantCulture; 
                            using (var da = new OracleDataAdapter(command))
                            {
                                da.Fill(ds);
                            }

                            // Only the first table is returned. A fill that produces no table
                            // becomes a DatabaseException with no inner exception.
                            if (ds.Tables.Count > 0)
                            {
                                return ds.Tables[0];
                            }

                            throw new DatabaseException(ORResources.Txt_DatabaseError);
                        }
                    }
                    catch (OracleException ex)
                    {
                        throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Gets all Database nodes underneath a device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <returns>Returns the child nodes.</returns>
        public IPlantNode GetDeviceNodeWithChildren(IDevice device)
        {
            if (device == null)
                throw new ArgumentNullException("device");

            using (var conn = _factory.Create(true))
            {
                try
                {
                    OracleConnection connection = conn.Open();
                    using (OracleCommand command = connection.CreateCommand())
                    {
                        // Only the device's DatabaseId is used; the node returned is whatever the
                        // helper builds from that id on this command.
                        return OracleStructuralDatabaseLayerHelper.GetDeviceNodeWithChildren(device.DatabaseId, command);
                    }
                }
                catch (OracleException ex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Gets a device from the DB using its database id.
        /// </summary>
        /// <param name="deviceDatabaseId">The database id of the device to read from the DB.</param>
        /// <returns>The device that was read from the DB.</returns>
        public DatabaseResult<IDevice> GetDevice(long deviceDatabaseId)
        {
            using (var conn = _factory.Create(true))
            {
                try
                {
                    // The device object is created before the connection opens and is filled only
                    // if a row is found.
                    var device = new Jalvirio.Fdm.Common.BusinessEntities.Device();

                    OracleConnection connection = conn.Open();
                    using (OracleTransaction trans = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (OracleCommand command = connection.CreateCommand())
                        {
                            command.CommandText = ORResources.Sql_SelectDeviceById;
                            command.Transaction = trans;
                            command.Parameters.Add(":id", deviceDatabaseId);
                            try
                            {
                                using (var ds = new DataSet() { Locale = CultureInfo.InvariantCulture })
                                {
                                    using (var da = new OracleDataAdapter(command))
                                    {
                                        da.Fill(ds);
                                    }

                                    // When there is no table or no row, execution falls through to
                                    // the DeviceIdNotFound exception, and the transaction and
                                    // connection are released without a commit.
                                    if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                                    {
                                        DataRow result = ds.Tables[0].Rows[0];
                                        device.DatabaseId = deviceDatabaseId;
                                        // Text columns that may be NULL become string.Empty;
                                        // deviceType, subType, manufacturerId and status go
                                        // through Convert with the invariant culture.
                                        device.Name =
                                            result.IsNull("name") ? string.Empty : (string) result["name"];
                                        device.HumanReadableDeviceName =
                                            result.IsNull("humanReadableName")
                                                ? string.Empty
                                                : (string) result["humanReadableName"];
                                        device.DeviceType =
                                            (DeviceType) Enum.ToObject(typeof (DeviceType),
                                                                       Convert.ToInt16(result["deviceType"],
                                                                                       CultureInfo.InvariantCulture));
                                        device.Subtype = Convert.ToInt16(result["subType"], CultureInfo.InvariantCulture);
                                        device.SerialNumber = result.IsNull("serialNumber") ? string.Empty : (string)result["serialNumber"];
                                        device.VersionNumber = result.IsNull("versionNumber") ? string.Empty : (string)result["versionNumber"];
                                        device.CommunicationSetting = new OnlineCommunicationSetting((string) result["onlineSetting"]);
                                        device.OrderCode = result.IsNull("orderCode") ? string.Empty : (string) result["orderCode"];
                                        device.OrderIdent = result.IsNull("orderIdent") ? string.Empty : (string) result["orderIdent"];
                                        device.ProgramInformation = result.IsNull("programInfo") ? string.Empty : (string)result["programInfo"];
                                        device.EnpVersion = result.IsNull("enpVersion") ? string.Empty : (string)result["enpVersion"];
                                        device.ManufacturerIdent = Convert.ToInt32(result["manufacturerId"], CultureInfo.InvariantCulture);
                                        device.Status = (DeviceStatus) Enum.ToObject(typeof (DeviceStatus), Convert.ToInt32(result["status"], CultureInfo.InvariantCulture));
                                        // The value is unboxed directly as short, so this column's
                                        // provider type must be Int16; the other numeric columns
                                        // go through Convert instead.
                                        device.DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), (short)result["dataIntegrity"]);

                                        // Check the CRC
                                        int crcDatabase = Convert.ToInt32(result["crc"], CultureInfo.InvariantCulture);
                                        // Computed from the fields set above and before
                                        // Configurations is assigned; it is compared with the crc
                                        // column read from the row.
                                        int crcCalculated = Jalvirio.Fdm.Common.BusinessEntities.DataConversion.Checksum.CalculateChecksum(device);
                                        var isChecksumValid = crcDatabase == crcCalculated;

                                        // Configurations are read on the same command and
                                        // transaction, and their own checksum result feeds the
                                        // device's result.
                                        DatabaseResultList<IConfiguration> configurationResult =
                                            OracleStructuralDatabaseLayerHelper.GetConfigurationsForDevice(device.DatabaseId, command);
                                        device.Configurations = configurationResult.Results;

                                        // A configuration checksum failure, or IsChecksumInvalid
                                        // returning true for the device's integrity value, sets
                                        // ChecksumInvalid on the device and marks the result
                                        // invalid even when the crc matched.
                                        if (!configurationResult.IsChecksumValid || device.DataIntegrity.IsChecksumInvalid())
                                        {
                                            device.DataIntegrity |= DataIntegrityType.ChecksumInvalid;
                                            isChecksumValid = false;
                                        }

                                        trans.Commit();
                                        // The validity flag is false if the crc differed, a
                                        // configuration checksum failed or the integrity value was
                                        // already flagged.
                                        return new DatabaseResult<IDevice>(device, isChecksumValid);
                                    }
                                }
                            }
                            catch (OracleException ex)
                            {
                                // Only Oracle errors roll back here; the outer catches wrap Oracle
                                // and invalid-operation errors from Open and BeginTransaction.
                                trans.Rollback();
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

            // Thrown outside the try, so it reaches the caller as it is instead of being wrapped
            // again.
            throw new DatabaseException(ORResources.Txt_DeviceIdNotFound);
        }
    }
}
