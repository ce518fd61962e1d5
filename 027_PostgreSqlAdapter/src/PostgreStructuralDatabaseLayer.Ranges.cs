/*
 * Reads and maintains the time ranges, data availability and device records that the PostgreSQL
 * layer stores for devices, configurations and channels. Each public member opens its own
 * connection from _factory, creates one command on it and releases both before returning, so no
 * state is shared between calls. The range methods seed a period whose start (3000-01-01) lies
 * after its stop (1000-01-01), hand it to a helper or stored procedure, and treat the result as
 * real data only when it differs from that seed. GetDevices collects matching ids and loads each
 * one through GetDevice(long), which reads the device row and its configurations inside one
 * read-committed transaction and reports checksum validity alongside the result. NpgsqlException
 * is rethrown as DatabaseException with the original kept as the inner exception.
 */
using System;
using System.Data;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties;
using Npgsql;
using NpgsqlTypes;
using Device = Jalvirio.Fdm.Common.BusinessEntities.Device;

namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
{
    /// <summary>
    /// Implementation of <see cref="IStructuralDatabaseLayer"/> for the PostgreSQL adapter.
    /// </summary>
    internal partial class PostgreStructuralDatabaseLayer : IStructuralDatabaseLayer
    {
        /// <summary>
        /// Determines whether the specified <paramref name="period"/> is covered by measured data linked to 
        /// the indicated <paramref name="configuration"/>.
        /// </summary>
        /// <param name="configuration">A <see cref="IConfiguration"/> object.</param>
        /// <param name="period">An <see cref="IPeriod"/> object.</param>
        /// <returns>True, if measurement data exists linked to the <paramref name="configuration"/> for the specified <paramref name="period"/>;
        /// otherwise, false.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="configuration"/> or <paramref name="period"/> is null.</exception>
        /// <exception cref="DatabaseException">Database error occurred.</exception>
        public bool IsDataAvailable(IConfiguration configuration, IPeriod period)
        {
            // Both arguments are checked before any connection is taken, so a null argument never
            // opens a connection.
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }
            if (period == null)
            {
                throw new ArgumentNullException("period");
            }

            // The connection wrapper is disposed when the using block ends, on both the return
            // paths and the exception paths below.
            using (DatabaseConnection<NpgsqlConnection> connection = _factory.Create(true))
            {
                // The try covers opening the connection as well as running the query, so a failure
                // at either step reaches the caller as a DatabaseException.
                try
                {
                    NpgsqlConnection connectionObject = connection.Open();

                    using (NpgsqlCommand command = connectionObject.CreateCommand())
                    {
                        // Only the configuration's DatabaseId is carried into the BusinessEntity
                        // that is handed to the helper.
                        var config = new BusinessEntity { DatabaseId = configuration.DatabaseId };
                        // The seed is the caller's period with its ends swapped. If the period is
                        // 10:00–12:00, the seed starts at 12:00 and stops at 10:00, so the test
                        // below can tell whether the helper changed it.
                        IPeriod periodToCheck = new Period(period.StopTime, period.StartTime);
                        // The helper receives the swapped seed and the open command, and returns
                        // the boundaries it derives for the configuration.
                        IPeriod boundaries = PostgreStructuralDatabaseLayerHelper.GetConfigurationRange(config, periodToCheck, command);
                        // If both ends come back exactly as seeded, the helper found no range for
                        // the configuration. The method then answers false instead of guessing.
                        if (boundaries.StartTime == periodToCheck.StartTime &&
                            boundaries.StopTime == periodToCheck.StopTime)
                        {
                            // No constraints have been set for the configuration natural period (-> the value of 
                            // data availablity cannot be determined).
                            return false;
                        }

                        // This is an overlap test in which touching ends count as no overlap. With
                        // a period of 10:00–12:00 and boundaries of 11:00–13:00, neither condition
                        // holds and the method returns true. With a period of 08:00–10:00 and
                        // boundaries starting at 10:00, 10:00 <= 10:00 holds and the method
                        // returns false.
                        if (period.StopTime <= boundaries.StartTime || boundaries.StopTime <= period.StartTime)
                        {
                            // The period is totally outside the constraints.
                            return false;
                        }

                        // The period is totally or partially covered by measured data.
                        return true;
                    }
                }
                catch (NpgsqlException exc)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, exc);
                }
            }
        }

        /// <summary>
        /// Determines whether data is available for the specified channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns>
        /// true, if data entries exist for the specified channel; otherwise, false.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="channel"/> is null.</exception>
        /// <exception cref="DatabaseException">Database error occurred.</exception>
        public bool IsDataAvailable(IChannel channel)
        {
            // The check runs before the connection is created, so a null channel never touches the
            // database.
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            using (DatabaseConnection<NpgsqlConnection> connection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection connectionObject = connection.Open();

                    using (NpgsqlCommand command = connectionObject.CreateCommand())
                    {
                        // The command runs as a stored procedure. Its name and its single
                        // parameter are set below.
                        command.CommandType = CommandType.StoredProcedure;
                        // Analog and digital channels are checked by different stored procedures,
                        // and IsAnalog selects between them.
                        command.CommandText = channel.IsAnalog ? "checkAnalogChannelData" : "checkDigitalChannelData";
                        // The parameter is added first and then read back by index 0, so it must
                        // remain the only entry in the collection.
                        command.Parameters.Add(new NpgsqlParameter("databaseIdRef", NpgsqlDbType.Bigint));
                        command.Parameters[0].Value = channel.DatabaseId;

                        // The procedure's single scalar result carries the answer.
                        object result = command.ExecuteScalar();
                        // The scalar is converted with the invariant culture. A null reference
                        // converts to false.
                        return Convert.ToBoolean(result, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                catch (NpgsqlException exc)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, exc);
                }
            }
        }

        /// <summary>
        /// Gets the range of dates for the whole configurations of the specified device taken from the database fields.
        /// </summary>
        /// <param name="device">The device (of type <see cref="IDevice"/>).</param>
        /// <returns>The earliest and latest date for events and measured data. If no data is available, null is returned.</returns>
        /// <exception cref="ArgumentNullException">device is null.</exception>
        /// <exception cref="DatabaseException">Database error occurred.</exception>
        public IPeriod GetDeviceRange(IDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            // The seed uses the same sentinel pair as the other range methods: its start is later
            // than its stop. The end checks below compare against these two values.
            var defaultNewer = new DateTime(3000, 1, 1);
            var defaultOlder = new DateTime(1000, 1, 1);
            IPeriod period = new Period(defaultNewer, defaultOlder);
            using (DatabaseConnection<NpgsqlConnection> connection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection connectionObject = connection.Open();

                    using (NpgsqlCommand command = connectionObject.CreateCommand())
                    {
                        // The period is folded through all configurations: each helper call
                        // receives the result of the previous one as its seed, and the last call
                        // yields the device-wide range. For a device with no configurations, the
                        // loop does not run and the seed is left unchanged.
                        foreach (IConfiguration configuration in device.Configurations)
                        {
                            period = PostgreStructuralDatabaseLayerHelper.GetConfigurationRange(configuration, period, command);
                        }

                        // A range is returned only when both ends have moved away from their
                        // sentinels. If either end still holds 3000-01-01 or 1000-01-01, no range
                        // is reported.
                        if (period.StartTime != defaultNewer && period.StopTime != defaultOlder)
                        {
                            return period;
                        }
                        // This path covers a device with no configurations, as well as
                        // configurations for which the helper left the seed unchanged.
                        return null;
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Gets the range of dates for the specified configuration taken from the database fields.
        /// </summary>
        /// <param name="configuration">The configuration (of type <see cref="Configuration"/>).</param>
        /// <returns>The earliest and latest date for events and measured data. If no data is available, null is returned.</returns>
        public IPeriod GetConfigurationRange(IConfiguration configuration)
        {
            var defaultNewer = new DateTime(3000, 1, 1);
            var defaultOlder = new DateTime(1000, 1, 1);
            // The seed is the same sentinel period as in GetDeviceRange, with start 3000-01-01 and
            // stop 1000-01-01.
            IPeriod period = new Period(defaultNewer, defaultOlder);
            using (DatabaseConnection<NpgsqlConnection> connection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection connectionObject = connection.Open();

                    using (NpgsqlCommand command = connectionObject.CreateCommand())
                    {
                        // A single helper call on the same open command. Its result is compared
                        // against the seed rather than against the sentinel variables, which hold
                        // the same values.
                        IPeriod IPeriod = PostgreStructuralDatabaseLayerHelper.GetConfigurationRange(configuration, period, command);
                        // Both ends must differ from the seed for the range to be returned. For
                        // example, a result of 2021-03-01 to 2021-09-30 is returned, while a
                        // result whose start is still 3000-01-01 gives null.
                        if (IPeriod.StartTime != period.StartTime && IPeriod.StopTime != period.StopTime)
                        {
                            return IPeriod;
                        }
                        
                        return null;
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Gets the range of dates for the partial configuration taken from the database fields.
        /// </summary>
        /// <param name="databaseId">The database-Id of the partial configuration node.</param>
        /// <returns>The earliest and latest date for events and measured data. If no data is available, null is returned.</returns>
        public IPeriod GetPartialConfigurationRange(long databaseId)
        {
            var defaultNewer = new DateTime(3000, 1, 1);
            var defaultOlder = new DateTime(1000, 1, 1);
            // The sentinel seed is the same one used by the configuration-level method.
            IPeriod period = new Period(defaultNewer, defaultOlder);
            using (DatabaseConnection<NpgsqlConnection> connection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection connectionObject = connection.Open();

                    using (NpgsqlCommand command = connectionObject.CreateCommand())
                    {
                        // The helper looks the range up by the node's database id alone, with no
                        // configuration object involved.
                        IPeriod IPeriod = PostgreStructuralDatabaseLayerHelper.GetPartialConfigurationRange(databaseId, period, command);
                        // The rule is the same as for configurations: if either end is still equal
                        // to the seed, null is returned.
                        if (IPeriod.StartTime != period.StartTime && IPeriod.StopTime != period.StopTime)
                        {
                            return IPeriod;
                        }

                        return null;
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Updates the range of dates for the stored procedure <c>updateconfigurationrange</c>.
        /// </summary>
        /// <param name="configurationDatabaseId">The database id of the configuration.</param>
        /// <returns>Array of IPeriods. 0 => the event-date-range; 1 => data-date-range.</returns>
        public IPeriod[] UpdateConfigurationRange(long configurationDatabaseId)
        {
            // There are two independent sentinel seeds, one for events and one for data. Each is
            // later compared with its own output period.
            IPeriod period = new Period(new DateTime(3000, 1, 1), new DateTime(1000, 1, 1));
            IPeriod dataperiod = new Period(new DateTime(3000, 1, 1), new DateTime(1000, 1, 1));
            using (DatabaseConnection<NpgsqlConnection> connection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection connectionObject = connection.Open();

                    using (NpgsqlCommand command = connectionObject.CreateCommand())
                    {
                        // The procedure is called by name as a stored procedure. Parameters are
                        // then addressed by position, so the order of the Add calls below fixes
                        // indices 0 to 4.
                        command.CommandText = "updateconfigurationrange";
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.Clear();
                        // Index 0 is the configuration id, passed as a bigint input.
                        command.Parameters.Add(new NpgsqlParameter("configurationId", NpgsqlDbType.Bigint));
                        command.Parameters[0].Value = configurationDatabaseId;

                        // Indices 1 and 2 carry the event range and indices 3 and 4 carry the data
                        // range. Each is sent as InputOutput with the sentinel value, so the
                        // procedure can overwrite it and the new value is visible after execution.
                        command.Parameters.Add(new NpgsqlParameter("event_earliestTimestamp", NpgsqlDbType.Timestamp));
                        command.Parameters[1].Direction = ParameterDirection.InputOutput;
                        command.Parameters[1].Value = period.StartTime;
                        command.Parameters.Add(new NpgsqlParameter("event_latestTimestamp", NpgsqlDbType.Timestamp));
                        command.Parameters[2].Direction = ParameterDirection.InputOutput;
                        command.Parameters[2].Value = period.StopTime;
                        command.Parameters.Add(new NpgsqlParameter("data_earliestTimestamp", NpgsqlDbType.Timestamp));
                        command.Parameters[3].Direction = ParameterDirection.InputOutput;
                        command.Parameters[3].Value = dataperiod.StartTime;
                        command.Parameters.Add(new NpgsqlParameter("data_latestTimestamp", NpgsqlDbType.Timestamp));
                        command.Parameters[4].Direction = ParameterDirection.InputOutput;
                        command.Parameters[4].Value = dataperiod.StopTime;

                        // Only the parameter values matter here; no result set or row count is
                        // read.
                        command.ExecuteNonQuery();

                        // The event and data periods are rebuilt from the values the procedure
                        // wrote back into the InputOutput parameters.
                        var outputEventPeriod = new Period((DateTime)command.Parameters[1].Value, (DateTime)command.Parameters[2].Value);
                        var outputDataPeriod = new Period((DateTime)command.Parameters[3].Value, (DateTime)command.Parameters[4].Value);

                        // Element 0 is the event range and element 1 is the data range. Unlike the
                        // other range methods, each element becomes null only when the whole
                        // period equals its seed under Equals. A result in which only one end
                        // moved is still returned.
                        return new[]
                            {
                                period.Equals(outputEventPeriod) ? null : outputEventPeriod, 
                                dataperiod.Equals(outputDataPeriod) ? null : outputDataPeriod
                            };
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Gets the range of dates of the data for the configuration with the passed id from the resp. data tables.
        /// </summary>
        /// <param name="configurationDatabaseId">The database-id of the configuration.</param>
        /// <returns>The earliest and latest date for measured data. If no data is available, null is returned.</returns>
        public IPeriod GetDataRange(long configurationDatabaseId)
        {
            var defaultNewer = new DateTime(3000, 1, 1);
            var defaultOlder = new DateTime(1000, 1, 1);
            IPeriod period = new Period(defaultNewer, defaultOlder);
            using (DatabaseConnection<NpgsqlConnection> connection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection connectionObject = connection.Open();

                    using (NpgsqlCommand command = connectionObject.CreateCommand())
                    {
                        // The stored procedure is called with positional parameters: the
                        // configuration id at 0, then the earliest and latest timestamps at 1 and
                        // 2.
                        command.CommandText = "getconfigurationdatarange";
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.Clear();
                        command.Parameters.Add(new NpgsqlParameter("configurationId", NpgsqlDbType.Bigint));
                        command.Parameters[0].Value = configurationDatabaseId;

                        // The earliest timestamp goes in as the 3000-01-01 sentinel and the latest
                        // as the 1000-01-01 sentinel. Both are InputOutput, so the procedure's
                        // values replace them.
                        command.Parameters.Add(new NpgsqlParameter("earliestTimestamp", NpgsqlDbType.Timestamp));
                        command.Parameters[1].Direction = ParameterDirection.InputOutput;
                        command.Parameters[1].Value = defaultNewer;
                        command.Parameters.Add(new NpgsqlParameter("latestTimestamp", NpgsqlDbType.Timestamp));
                        command.Parameters[2].Direction = ParameterDirection.InputOutput;
                        command.Parameters[2].Value = defaultOlder;

                        // The results arrive through the InputOutput parameters, not through a
                        // result set.
                        command.ExecuteNonQuery();

                        // The period is built from the two values that were written back.
                        IPeriod outputPeriod = new Period(
                            (DateTime)command.Parameters[1].Value,
                            (DateTime)command.Parameters[2].Value);

                        // Suppose the procedure writes 2020-01-01 and 2020-06-30. Both differ from
                        // the seed, so that period is returned. If either value is still a
                        // sentinel, the configuration is treated as having no data.
                        if (outputPeriod.StartTime != period.StartTime && outputPeriod.StopTime != period.StopTime)
                        {
                            return outputPeriod;
                        }

                        return null;
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Gets the range of dates of the events for the configuration with the passed id from the 
        /// resp. events table.
        /// </summary>
        /// <param name="configurationDatabaseId">The database-id of the configuration.</param>
        /// <returns>The earliest and latest date for events. If no events are available, null is returned.</returns>
        public IPeriod GetEventRange(long configurationDatabaseId)
        {
            var defaultNewer = new DateTime(3000, 1, 1);
            var defaultOlder = new DateTime(1000, 1, 1);
            IPeriod period = new Period(defaultNewer, defaultOlder);
            using (DatabaseConnection<NpgsqlConnection> connection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection connectionObject = connection.Open();

                    using (NpgsqlCommand command = connectionObject.CreateCommand())
                    {
                        // This mirrors GetDataRange with the same parameter layout and sentinels,
                        // but calls the event-range procedure.
                        command.CommandText = "getconfigurationeventrange";
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.Clear();
                        command.Parameters.Add(new NpgsqlParameter("configurationId", NpgsqlDbType.Bigint));
                        command.Parameters[0].Value = configurationDatabaseId;

                        command.Parameters.Add(new NpgsqlParameter("earliestTimestamp", NpgsqlDbType.Timestamp));
                        command.Parameters[1].Direction = ParameterDirection.InputOutput;
                        command.Parameters[1].Value = defaultNewer;
                        command.Parameters.Add(new NpgsqlParameter("latestTimestamp", NpgsqlDbType.Timestamp));
                        command.Parameters[2].Direction = ParameterDirection.InputOutput;
                        command.Parameters[2].Value = defaultOlder;

                        command.ExecuteNonQuery();

                        IPeriod outputPeriod = new Period(
                            (DateTime)command.Parameters[1].Value,
                            (DateTime)command.Parameters[2].Value);

                        // Null is returned when either written-back end still matches its
                        // sentinel, meaning no events were found.
                        if (outputPeriod.StartTime != period.StartTime && outputPeriod.StopTime != period.StopTime)
                        {
                            return outputPeriod;
                        }

                        return null;
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Gets the dataset of the table 'plant_raw', ordered by id. Even inactive devices are returned.
        /// </summary>
        /// <value>The raw plant view.</value>
        /// <exception cref="DatabaseException">Database error occurred.</exception>
        public DataTable RawPlantView
        {
            get
            {
                using (DatabaseConnection<NpgsqlConnection> connection = _factory.Create(true))
                {
                    try
                    {
                        NpgsqlConnection connectionObject = connection.Open();

                        using (NpgsqlCommand command = connectionObject.CreateCommand())
                        {
                            // The SELECT text comes from the resource file and runs as plain
                            // command text. Every read of the property runs the query again.
                            command.CommandText = PGResources.Sql_SelectPlantNodes;

                            // The DataSet uses the invariant culture, so values read into it do
                            // not depend on the machine's locale.
                            var dataSet = new DataSet { Locale = System.Globalization.CultureInfo.InvariantCulture };
                            using (var npgsqlDataAdapter = new NpgsqlDataAdapter(command))
                            {
                                npgsqlDataAdapter.Fill(dataSet);
                            }

                            // Only the first table is returned. It stays attached to the DataSet
                            // created above.
                            if (dataSet.Tables.Count > 0)
                            {
                                return dataSet.Tables[0];
                            }

                            // If the query produced no table at all, that counts as a database
                            // error, even though no NpgsqlException was raised.
                            throw new DatabaseException(PGResources.Txt_DatabaseError);
                        }
                    }
                    catch (NpgsqlException exception)
                    {
                        throw new DatabaseException(PGResources.Txt_DatabaseError, exception);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the device plant node for a device with given database id 
        /// and getting its children node usage count for each configuration.
        /// </summary>
        /// <param name="device">Device to use for finding its database id and with it's plant node.</param>
        /// <returns>Gets the device plant node with it's children usage count.</returns>
        /// <exception cref="ArgumentNullException">device is null.</exception>
        public IPlantNode GetDeviceNodeWithChildren(IDevice device)
        {
            // The null check comes before the connection is opened.
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            using (DatabaseConnection<NpgsqlConnection> connection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection connectionObject = connection.Open();

                    using (NpgsqlCommand command = connectionObject.CreateCommand())
                    {
                        // The helper is given only the device's DatabaseId and the open command.
                        // It builds the node and its children's usage counts from those.
                        return PostgreStructuralDatabaseLayerHelper.GetDeviceNodeWithChildren(device.DatabaseId, command);
                    }
                }
                catch (NpgsqlException exception)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, exception);
                }
            }
        }

        /// <summary>
        /// Updates the device, its configurations and channels and channel registers.
        /// </summary>
        /// <param name="device">The device to update.</param>
        /// <exception cref="DatabaseException">Database error occurred.</exception>
        public void UpdateDevice(IDevice device)
        {
            using (DatabaseConnection<NpgsqlConnection> connection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection connectionObject = connection.Open();

                    using (NpgsqlCommand command = connectionObject.CreateCommand())
                    {
                        // The helper performs the whole update on one command. No transaction is
                        // started here.
                        PostgreStructuralDatabaseLayerHelper.UpdateDevice(command, device);
                    }
                }
                catch (NpgsqlException exception)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, exception);
                }
                catch (InvalidOperationException exc)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, exc);
                }
            }
        }

        /// <summary>
        /// Gets the device which owns the specified configuration.
        /// </summary>
        /// <param name="configuration">The configuration for which the device is to be found.</param>
        /// <returns>The result of the device search.</returns>
        public DatabaseResult<IDevice> GetDevice(IBusinessEntity configuration)
        {
            // The owning device's id is resolved first, then the device is loaded by that id. If
            // the id does not match a stored device, GetDevice(long) throws DatabaseException.
            return GetDevice(GetDeviceId(configuration));
        }

        /// <summary>
        /// Gets all devices in the database which corresponds to the criteria.
        /// </summary>
        /// <param name="deviceInfo">The device info.</param>
        /// <returns>
        /// A list of devices of all devices which corresponds to the specified criteria.
        /// </returns>
        public DatabaseResultList<IDevice> GetDevices(DeviceInfo deviceInfo)
        {
            // This flag starts true and turns false as soon as any loaded device reports an
            // invalid checksum.
            bool checkedAll = true;
            var devices = new System.Collections.Generic.List<IDevice>();

            using (DatabaseConnection<NpgsqlConnection> connection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection connectionObject = connection.Open();

                    using (NpgsqlCommand command = connectionObject.CreateCommand())
                    {
                        // The command text and the parameters that express the deviceInfo criteria
                        // are applied here before the query runs.
                        PrepareSelectExistingDeviceCommand(deviceInfo, command);

                        using (var dataSet = new DataSet { Locale = System.Globalization.CultureInfo.InvariantCulture })
                        {
                            using (var npgsqlDataAdapter = new NpgsqlDataAdapter(command))
                            {
                                npgsqlDataAdapter.Fill(dataSet);
                            }

                            if (dataSet.Tables.Count > 0)
                            {
                                foreach (DataRow row in dataSet.Tables[0].Rows)
                                {
                                    // The id column is unboxed directly to long.
                                    long id = (long)row["id"];
                                    // Each device is loaded through GetDevice(long). That opens a
                                    // second connection and its own transaction while this
                                    // connection is still open.
                                    DatabaseResult<IDevice> readDevice = GetDevice(id);
                                    // Devices whose result is null are left out of the list. Their
                                    // checksum flag is still considered below.
                                    if (readDevice.Result != null)
                                    {
                                        devices.Add(readDevice.Result);
                                    }

                                    if (!readDevice.IsChecksumValid)
                                    {
                                        checkedAll = false;
                                    }
                                }

                                // A single invalid checksum marks the whole list as not fully
                                // checked. The devices that were read are still returned.
                                return new DatabaseResultList<IDevice>(devices, checkedAll);
                            }

                            // If the query produced no table, the method returns an empty list
                            // marked as checked. A DatabaseException thrown by GetDevice(long) is
                            // not caught here and reaches the caller unchanged.
                            return new DatabaseResultList<IDevice>(new System.Collections.Generic.List<IDevice>(), true);
                        }
                    }
                }
                catch (NpgsqlException exception)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, exception);
                }
                catch (InvalidOperationException exception)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, exception);
                }
            }
        }

        /// <summary>
        /// Gets the device with the specified id.
        /// </summary>
        /// <param name="deviceDatabaseId">The device database id.</param>
        /// <returns>The device with the specifed id.</returns>
        /// <exception cref="DatabaseException">Database error occurred or the device is not found.</exception>
        public DatabaseResult<IDevice> GetDevice(long deviceDatabaseId)
        {
            using (DatabaseConnection<NpgsqlConnection> connection = _factory.Create(true))
            {
                try
                {
                    // The Device is created before the query and is populated only if a row is
                    // found.
                    var device = new Device();
                    NpgsqlConnection connectionObject = connection.Open();

                    // The device row and its configurations are read inside one read-committed
                    // transaction, so both come from the same transaction.
                    using (NpgsqlTransaction transaction = connectionObject.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (NpgsqlCommand command = connectionObject.CreateCommand())
                        {
                            command.CommandText = PGResources.Sql_SelectDeviceById;
                            // The same command object is later passed to the configuration helper,
                            // and it already carries this transaction.
                            command.Transaction = transaction;
                            // The id is bound by name, so the placeholder in the resource SQL
                            // needs to match "@id".
                            command.Parameters.AddWithValue("@id", deviceDatabaseId);

                            try
                            {
                                using (var dataSet = new DataSet { Locale = System.Globalization.CultureInfo.InvariantCulture })
                                {
                                    using (var adapter = new NpgsqlDataAdapter(command))
                                    {
                                        adapter.Fill(dataSet);
                                    }

                                    // Only the first row is used. If no table or no row comes
                                    // back, control falls through to the not-found exception at
                                    // the end.
                                    if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                                    {
                                        DataRow row = dataSet.Tables[0].Rows[0];

                                        // The id is taken from the argument rather than from the
                                        // row.
                                        device.DatabaseId = deviceDatabaseId;
                                        device.Name = (string)row["name"];
                                        device.HumanReadableDeviceName = (string)row["humanReadableName"];
                                        // The stored numeric column is converted to a byte and
                                        // mapped onto DeviceType by value.
                                        device.DeviceType =
                                            (DeviceType)
                                            Enum.ToObject(
                                                typeof(DeviceType),
                                                Convert.ToByte(row["deviceType"], System.Globalization.CultureInfo.InvariantCulture));
                                        device.Subtype = (short)row["subType"];
                                        device.SerialNumber = (string)row["serialNumber"];
                                        device.VersionNumber = (string)row["versionNumber"];
                                        device.CommunicationSetting =
                                            new OnlineCommunicationSetting((string)row["onlineSetting"]);
                                        device.OrderCode = (string)row["orderCode"];
                                        device.OrderIdent = (string)row["orderIdent"];
                                        device.ProgramInformation = (string)row["programInfo"];
                                        device.EnpVersion = (string)row["enpVersion"];
                                        device.ManufacturerIdent = (int)row["manufacturerId"];
                                        // Status is read as an int and mapped onto DeviceStatus in
                                        // the same way.
                                        device.Status =
                                            (DeviceStatus)
                                            Enum.ToObject(
                                                typeof(DeviceStatus),
                                                Convert.ToInt32(row["status"], System.Globalization.CultureInfo.InvariantCulture));
                                        // DataIntegrity is read as a byte. It is used as a set of
                                        // flags further down.
                                        device.DataIntegrity =
                                            (DataIntegrityType)
                                            Enum.ToObject(
                                                typeof(DataIntegrityType),
                                                Convert.ToByte(row["dataIntegrity"], System.Globalization.CultureInfo.InvariantCulture));
                                        // The stored crc is compared with a value computed from
                                        // the device object populated so far.
                                        var storedChecksum = (int)row["crc"];

                                        // The checksum is calculated before Configurations is
                                        // assigned below. The validity of the configurations is
                                        // judged separately through
                                        // configurations.IsChecksumValid.
                                        int calculatedChecksum = Checksum.CalculateChecksum(device);
                                        var isChecksumValid = storedChecksum == calculatedChecksum;

                                        // Read configurations and channel node trees and recordings attached to the configurations
                                        DatabaseResultList<IConfiguration> configurations =
                                            PostgreStructuralDatabaseLayerHelper.GetConfigurationsForDevice(
                                            device.DatabaseId,
                                            command);

                                        // The configurations are attached to the device whatever
                                        // their checksum state.
                                        device.Configurations = configurations.Results;
                                        // The device is treated as invalid if any configuration
                                        // failed its check, or if the stored integrity already
                                        // carries the ChecksumInvalid flag. In the second case
                                        // this happens even when the crc matched.
                                        if (!configurations.IsChecksumValid || device.DataIntegrity.IsChecksumInvalid())
                                        {
                                            // A bitwise OR adds the ChecksumInvalid flag and keeps
                                            // any integrity flags that were already set.
                                            device.DataIntegrity = (DataIntegrityType)((byte)device.DataIntegrity | (byte)DataIntegrityType.ChecksumInvalid);
                                            isChecksumValid = false;
                                        }

                                        // The commit happens only on this success path. On the
                                        // not-found path the transaction is disposed without a
                                        // commit.
                                        transaction.Commit();
                                        return new DatabaseResult<IDevice>(device, isChecksumValid);
                                    }
                                }
                            }
                            catch (NpgsqlException exc)
                            {
                                // The transaction is rolled back before wrapping the error. The
                                // DatabaseException then passes through the outer catch blocks
                                // without being wrapped again.
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, exc);
                            }
                        }
                    }
                }
                catch (NpgsqlException exc)
                {
                    // This catch handles driver errors that occur outside the inner try, such as
                    // opening the connection or beginning the transaction.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, exc);
                }
                catch (InvalidOperationException exc)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, exc);
                }
            }

            // This point is reached only when the query returned no device row for the id.
            throw new DatabaseException(PGResources.Txt_DeviceIdNotFound);
        }
    }
}
