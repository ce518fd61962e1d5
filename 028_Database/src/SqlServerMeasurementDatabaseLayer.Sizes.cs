/*
 * Estimates how much storage a device's logbook entries, analog and digital measurement values,
 * and analog and digital channel reports take up, and reads device events and batches back from
 * SQL Server with their checksums verified. Each size method opens a pooled connection from
 * _factory, starts a read-committed transaction, counts records per configuration or channel
 * inside it, commits, and multiplies the total count by a fixed per-record size. The two private
 * readers load result rows into a DataSet, map each row to a business entity, and recompute its
 * checksum. Any row whose stored checksum does not match is flagged ChecksumInvalid, and the whole
 * result is reported as not fully valid. Failures from the SQL client surface to callers as
 * DatabaseException wrapping the original error.
 */
namespace Jalvirio.Fdm.Database.SqlServerAdapter
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Globalization;

    using Jalvirio.Fdm.Common.BusinessEntities;
    using Jalvirio.Fdm.Common.BusinessEntities.Database;
    using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Interfaces.Exceptions;

    using Properties;

    #endregion


    internal partial class SqlServerMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {
        #region Interface implementations of IMeasurementDatabaseLayer

        /// <summary>
        /// Sums the logbook entries of every configuration of the device by calling a stored
        /// procedure once per configuration, all inside one transaction, and returns the count
        /// scaled by the logbook record size. Throws ArgumentNullException for a null device and
        /// DatabaseException for database failures.
        /// </summary>
        public long GetLogbookSize(IDevice device)
        {
            #region Sanity Checks

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            #endregion

            // The connection wrapper is disposed when the method leaves, including on the
            // exception paths, so the connection is released even when a query fails.
            using (DatabaseConnection<SqlConnection> dbConnection = _factory.Create(true))
            {
                try
                {
                    var sqlConnection = dbConnection.Open();
                    // Read-committed isolation means the per-configuration counts are read in one
                    // transaction but can still see rows committed by other sessions between
                    // iterations.
                    using (var transaction = sqlConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (var sqlCmd = sqlConnection.CreateCommand())
                        {
                            sqlCmd.Transaction = transaction;
                            sqlCmd.CommandType = CommandType.StoredProcedure;
                            try
                            {
                                // The command text and command type are set once, and only the
                                // parameters change for each configuration.
                                sqlCmd.CommandText = "getConfigurationLogbookSize";

                                long count = 0;
                                // A device with no configurations skips the loop, so the result is
                                // 0 after an empty commit.
                                foreach (var c in device.Configurations)
                                {
                                    // The same command object is reused, so the previous
                                    // configuration's input and output parameters must be removed
                                    // first; otherwise Parameters[1] would not be this iteration's
                                    // output parameter.
                                    sqlCmd.Parameters.Clear();
                                    sqlCmd.Parameters.AddWithValue("@configruationId", c.DatabaseId);
                                    // The output parameter is added second, which is why it is
                                    // later addressed by index 1; BigInt maps to a .NET long,
                                    // matching the cast below.
                                    sqlCmd.Parameters.Add(new SqlParameter("logbookCount", SqlDbType.BigInt));
                                    sqlCmd.Parameters[1].Direction = ParameterDirection.Output;
                                    sqlCmd.ExecuteNonQuery();

                                    // The output value is read only after ExecuteNonQuery has
                                    // returned, because output parameters are filled in when the
                                    // command completes.
                                    count += (long) sqlCmd.Parameters[1].Value;
                                }
                                transaction.Commit(); // commit the modifications

                                // Worked example: three configurations with 10, 0 and 5 logbook
                                // entries give count 15, so the method returns 15 × 113 = 1695.
                                return count*113; // 113 is the record size
                            }
                            catch (SqlException exception)
                            {
                                // Rolls back before wrapping, so a failed count leaves no open
                                // transaction on the pooled connection.
                                transaction.Rollback();
                                throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                            }
                            catch (DatabaseException exception)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                            }
                        }
                    }
                }
                catch (SqlException exception)
                {
                    // Catches errors raised outside the inner try, such as when opening the
                    // connection or starting the transaction, and wraps them the same way as query
                    // errors.
                    throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                }
                catch (InvalidOperationException exception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                }
            }
        }

        /// <summary>
        /// Adds up the stored measurements of every analog channel across all configurations of the
        /// device and scales the total by the analog value record size. Each channel is counted
        /// through GetAvailableMeasurementsPeriod over all available data, using one shared command
        /// and transaction.
        /// </summary>
        public long GetAnalogValueSize(IDevice device)
        {
            #region Sanity Checks

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            #endregion

            using (DatabaseConnection<SqlConnection> dbConnection = _factory.Create(true))
            {
                try
                {
                    var sqlConnection = dbConnection.Open();
                    using (var transaction = sqlConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (var sqlCmd = sqlConnection.CreateCommand())
                        {
                            // Only the transaction is set on the shared command here; the command
                            // text and parameters are left to the helper it is passed to.
                            sqlCmd.Transaction = transaction;
                            try
                            {
                                long count = 0;
                                foreach (var c in device.Configurations)
                                {
                                    foreach (var ch in c.Channels)
                                    {
                                        // Channels with IsAnalog false are left to
                                        // GetDigitalValueSize, so each channel is counted by
                                        // exactly one of the two methods.
                                        if (ch.IsAnalog)
                                        {
                                            // Passes the command that is already bound to the open
                                            // transaction, so the helper's query for every channel
                                            // runs in the same transaction.
                                            var reportCount = GetAvailableMeasurementsPeriod(ch, Period.AllDataAvailable, sqlCmd);
                                            count += reportCount.MeasurementCount;
                                        }
                                    }
                                }
                                transaction.Commit(); // commit the modifications

                                // Worked example: two analog channels holding 200 and 50
                                // measurements give count 250, so the method returns 250 × 16 =
                                // 4000.
                                return count*16; // 16 is the record size
                            }
                            catch (SqlException exception)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                            }
                            catch (DatabaseException exception)
                            {
                                // A DatabaseException raised inside the loop also rolls the
                                // transaction back and is wrapped once more in a new
                                // DatabaseException carrying the same message.
                                transaction.Rollback();
                                throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                            }
                        }
                    }
                }
                catch (SqlException exception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                }
                catch (InvalidOperationException exception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                }
            }
        }

        /// <summary>
        /// Mirror of GetAnalogValueSize for digital channels: sums the stored measurements of every
        /// non-analog channel over all available data and scales the total by the digital value
        /// record size.
        /// </summary>
        public long GetDigitalValueSize(IDevice device)
        {
            #region Sanity Checks

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            #endregion

            using (DatabaseConnection<SqlConnection> dbConnection = _factory.Create(true))
            {
                try
                {
                    var sqlConnection = dbConnection.Open();
                    using (var transaction = sqlConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (var sqlCmd = sqlConnection.CreateCommand())
                        {
                            sqlCmd.Transaction = transaction;
                            try
                            {
                                long count = 0;
                                foreach (var c in device.Configurations)
                                {
                                    foreach (var ch in c.Channels)
                                    {
                                        // Selects exactly the channels GetAnalogValueSize skips,
                                        // so the analog and digital totals together cover every
                                        // channel.
                                        if (!ch.IsAnalog)
                                        {
                                            var reportCount = GetAvailableMeasurementsPeriod(ch, Period.AllDataAvailable, sqlCmd);
                                            count += reportCount.MeasurementCount;
                                        }
                                    }
                                }
                                transaction.Commit(); // commit the modifications

                                // Worked example: one digital channel with 40 measurements and
                                // another with 0 give count 40, so the method returns 40 × 11 =
                                // 440.
                                return count*11; // 11 is the record size
                            }
                            catch (SqlException exception)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                            }
                            catch (DatabaseException exception)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                            }
                        }
                    }
                }
                catch (SqlException exception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                }
                catch (InvalidOperationException exception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                }
            }
        }

        /// <summary>
        /// Counts the stored channel reports of every analog channel across all configurations of
        /// the device through GetAvailableReportsPeriod over all available data, and scales the
        /// total by the analog report record size.
        /// </summary>
        public long GetAnalogChannelReportSize(IDevice device)
        {
            #region Sanity Checks

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            #endregion

            using (DatabaseConnection<SqlConnection> dbConnection = _factory.Create(true))
            {
                try
                {
                    var sqlConnection = dbConnection.Open();
                    using (var transaction = sqlConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (var sqlCmd = sqlConnection.CreateCommand())
                        {
                            sqlCmd.Transaction = transaction;
                            try
                            {
                                long count = 0;
                                foreach (var c in device.Configurations)
                                {
                                    foreach (var ch in c.Channels)
                                    {
                                        if (ch.IsAnalog)
                                        {
                                            // Unlike the measurement counts, the report lookup
                                            // also receives the owning configuration's database
                                            // id; the helper's result exposes the count through
                                            // MeasurementCount, which is summed here.
                                            var reportCount = GetAvailableReportsPeriod(c.DatabaseId, ch, Period.AllDataAvailable, sqlCmd);
                                            count += reportCount.MeasurementCount;
                                        }
                                    }
                                }
                                transaction.Commit(); // commit the modifications

                                // Worked example: analog channels with 4 and 6 reports give count
                                // 10, so the method returns 10 × 155 = 1550.
                                return count*155; // 155 is the record size
                            }
                            catch (SqlException exception)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                            }
                            catch (DatabaseException exception)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                            }
                        }
                    }
                }
                catch (SqlException exception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                }
                catch (InvalidOperationException exception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                }
            }
        }

        /// <summary>
        /// Counterpart of GetAnalogChannelReportSize for digital channels: sums the report counts
        /// of every non-analog channel and scales the total by the digital report record size.
        /// </summary>
        public long GetDigitalChannelReportSize(IDevice device)
        {
            #region Sanity Checks

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            #endregion

            using (DatabaseConnection<SqlConnection> dbConnection = _factory.Create(true))
            {
                try
                {
                    var sqlConnection = dbConnection.Open();
                    using (var transaction = sqlConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (var sqlCmd = sqlConnection.CreateCommand())
                        {
                            sqlCmd.Transaction = transaction;
                            try
                            {
                                long count = 0;
                                foreach (var c in device.Configurations)
                                {
                                    foreach (var ch in c.Channels)
                                    {
                                        if (!ch.IsAnalog)
                                        {
                                            // The configuration id of the outer loop is passed
                                            // along, so each channel's reports are counted within
                                            // its own configuration.
                                            var reportCount = GetAvailableReportsPeriod(c.DatabaseId, ch, Period.AllDataAvailable, sqlCmd);
                                            count += reportCount.MeasurementCount;
                                        }
                                    }
                                }
                                transaction.Commit(); // commit the modifications

                                // Worked example: a single digital channel with 3 reports returns
                                // 3 × 134 = 402.
                                return count*134; // 134 is the record size
                            }
                            catch (SqlException exception)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                            }
                            catch (DatabaseException exception)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                            }
                        }
                    }
                }
                catch (SqlException exception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                }
                catch (InvalidOperationException exception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                }
            }
        }

        #endregion


        #region Private Methodes

        /// <summary>
        /// Reads the device events of a configuration and maps each row to a DeviceEvent, attaching
        /// additional event info and calibration info when their columns are present. It selects
        /// one of three queries depending on which of reportStopId and maxResults are given. Every
        /// stored checksum is compared with a recomputed one, and mismatches mark the event
        /// ChecksumInvalid and the result not fully valid.
        /// </summary>
        private DatabaseResultList<IDeviceEvent> GetDeviceEventsInternal(IConfiguration config, IPeriod period, long? reportStopId, int? maxResults)
        {
            #region Sanity Checks

            if (config == null)
            {
                throw new ArgumentNullException("config");
            }

            #endregion

            try
            {
                using (var dbConnection = _factory.Create(true))
                {
                    var sqlConnection = dbConnection.Open();
                    using (var transaction = sqlConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (var sqlCmd = sqlConnection.CreateCommand())
                        {
                            sqlCmd.Transaction = transaction;
                            try
                            {
                                // With neither limit given, all events of the configuration
                                // between the period's start and stop times are selected.
                                if (!reportStopId.HasValue && !maxResults.HasValue)
                                {
                                    sqlCmd.CommandText = MSResources.Sql_SelectDeviceEvent;
                                    sqlCmd.Parameters.AddWithValue("@configurationRef", config.DatabaseId);
                                    sqlCmd.Parameters.AddWithValue("@startTime", period.StartTime);
                                    sqlCmd.Parameters.AddWithValue("@stopTime", period.StopTime);
                                }
                                else if (!reportStopId.HasValue)
                                {
                                    // maxResults without reportStopId keeps the time-period filter
                                    // and caps the number of rows returned.
                                    sqlCmd.CommandText = MSResources.Sql_SelectDeviceEventByMaxResult;
                                    sqlCmd.Parameters.AddWithValue("@maxResults", maxResults.Value);
                                    sqlCmd.Parameters.AddWithValue("@configurationRef", config.DatabaseId);
                                    sqlCmd.Parameters.AddWithValue("@startTime", period.StartTime);
                                    sqlCmd.Parameters.AddWithValue("@stopTime", period.StopTime);
                                }
                                else if (maxResults.HasValue)
                                {
                                    // reportStopId with maxResults ignores the period and pages by
                                    // event id instead, so the period's times are not sent in this
                                    // case.
                                    sqlCmd.CommandText = MSResources.Sql_SelectDeviceEventByStopId;
                                    sqlCmd.Parameters.AddWithValue("@configurationRef", config.DatabaseId);
                                    sqlCmd.Parameters.AddWithValue("@id", reportStopId.Value);
                                    sqlCmd.Parameters.AddWithValue("@maxResults", maxResults.Value);
                                }
                                else
                                {
                                    // reportStopId without maxResults is rejected; this exception
                                    // is not caught by the inner SqlException handler, so the
                                    // outer handler turns it into a DatabaseException, and
                                    // disposing the uncommitted transaction rolls it back.
                                    throw new InvalidOperationException("Not supported");
                                }
                                // The invariant culture keeps the DataSet's locale-dependent
                                // operations independent of the machine's regional settings.
                                var dataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
                                using (var adapter = new SqlDataAdapter(sqlCmd))
                                {
                                    adapter.Fill(dataSet);
                                }
                                // All rows are already in memory after Fill, so the transaction is
                                // committed before the rows are mapped.
                                transaction.Commit(); // commit the modifications
                                // When the query returns no result table, control falls through to
                                // the empty, fully valid result at the end of the method.
                                if (dataSet.Tables.Count > 0)
                                {
                                    var instances = new List<IDeviceEvent>();
                                    // Starts true and is cleared by any event whose event,
                                    // additional event or calibration checksum fails, so one bad
                                    // row marks the whole list.
                                    bool allChecksumsValid = true;
                                    foreach (DataRow row in dataSet.Tables[0].Rows)
                                    {
                                        // timeStampOffset is stored as ticks; for example
                                        // 36000000000 becomes a one-hour offset. Nullable user
                                        // columns become null strings rather than failing the
                                        // cast.
                                        var instance = new DeviceEvent
                                        {
                                            DatabaseId = (long)row["id"],
                                            TimeStamp = (DateTime)row["timeStamp"],
                                            TimeStampOffset = new TimeSpan((long)row["timeStampOffset"]),
                                            SeqNumber = (byte)row["seqNumber"],
                                            EventCategory = (DeviceEventCategoryType)Enum.ToObject(typeof(DeviceEventCategoryType), row["eventCategory"]),
                                            EventText = row["eventText"].ToString(),
                                            Flags = (DeviceEventTypes)Enum.ToObject(typeof(DeviceEventTypes), row["eventFlags"]),
                                            UserId = row.IsNull("userId") ? (string)null : (string)row["userId"],
                                            UserName = row.IsNull("userName") ? (string)null : (string)row["userName"],
                                            DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), (byte)row["dataIntegrity"])
                                        };
                                        // Column 10 holds the event's stored checksum, which is
                                        // read by position rather than by name.
                                        int dbChecksum = (int)row[10]; // get database checksum
                                        int chksum = Checksum.CalculateChecksum(instance);
                                        // The event is also flagged when the stored integrity
                                        // value already reports an invalid checksum, even if the
                                        // recomputed checksum matches.
                                        if (dbChecksum != chksum || instance.DataIntegrity.IsChecksumInvalid())
                                        {
                                            instance.DataIntegrity |= DataIntegrityType.ChecksumInvalid;
                                            allChecksumsValid = false;
                                        }
                                        // A null in column 20, the additional info's checksum
                                        // column, means the event has no additional event info, so
                                        // that object is built only when the column is filled.
                                        if (!row.IsNull(20))
                                        {
                                            var additinalEvent = new AdditionalEventInfo
                                            {
                                                Flags = (short)row["flags"],
                                                ChannelNumber = (int)row["channelNumber"],
                                                StartTime = (DateTime)row["startTime"],
                                                StartTimeOffset = new TimeSpan((long)row["startTimeOffset"]),
                                                Duration = decimal.ToUInt32((decimal)row["duration"]),
                                                HighValue = Convert.ToSingle(row["highValue"], CultureInfo.InvariantCulture),
                                                HighValueDimension = (string)row["highValueDimension"],
                                                Amount = (double)row["amount"],
                                                AmountDimension = (string)row["amountDimension"]
                                            };
                                            // The additional info has its own checksum; a mismatch
                                            // marks the parent event rather than dropping the
                                            // info, which is still attached below.
                                            dbChecksum = (int)row[20]; // get database checksum
                                            chksum = Checksum.CalculateChecksum(additinalEvent);
                                            if (dbChecksum != chksum)
                                            {
                                                instance.DataIntegrity |= DataIntegrityType.ChecksumInvalid;
                                                allChecksumsValid = false;
                                            }
                                            instance.AdditionalEventInfo = additinalEvent;
                                        }
                                        // Column 41 is the calibration checksum, so a null there
                                        // means no calibration info is attached to this event.
                                        if (!row.IsNull(41)) // Check CalibrationProtocol for null
                                        {
                                            // Calibration fields are read by column position 21 to
                                            // 45, so the query's column order must stay exactly as
                                            // these indices expect; columns 42 to 45 may be null
                                            // and map to null strings.
                                            var info = new AdditionalCalibrationInfo
                                            {
                                                DeviceTag = (string)row[21],
                                                SerialNumber = (string)row[22],
                                                DeviceName = (string)row[23],
                                                OrderCode = (string)row[24],
                                                TemperatureUnit = (CalibrationInfoUnitKeys)(int)row[25],
                                                Decimal = (byte)row[26],
                                                OperationHour = Convert.ToUInt32(row[27], CultureInfo.InvariantCulture),
                                                ReferenceTemperatur = Convert.ToSingle(row[28], CultureInfo.InvariantCulture),
                                                MeasuredTemperatur = Convert.ToSingle(row[29], CultureInfo.InvariantCulture),
                                                Deviation = Convert.ToSingle(row[30], CultureInfo.InvariantCulture),
                                                Uncertainty = Convert.ToSingle(row[31], CultureInfo.InvariantCulture),
                                                Adjustment = Convert.ToSingle(row[32], CultureInfo.InvariantCulture),
                                                LowerAllowedDeviationLimit = Convert.ToSingle(row[33], CultureInfo.InvariantCulture),
                                                UpperAllowedDeviationLimit = Convert.ToSingle(row[34], CultureInfo.InvariantCulture),
                                                LowerWarningValue = Convert.ToSingle(row[35], CultureInfo.InvariantCulture),
                                                UpperWarningValue = Convert.ToSingle(row[36], CultureInfo.InvariantCulture),
                                                Assessment = (CalibrationInfoAssessmentKeys)(int)row[37],
                                                CalibrationId = Convert.ToUInt32(row[38], CultureInfo.InvariantCulture),
                                                Status = (CalibrationInfoValueStatus)(int)row[39],
                                                CertificateNumber = (string)row[40],
                                                ExtendedOrderCode = row.IsNull(42) ? (string)null : (string)row[42],
                                                EhOrderNumber = row.IsNull(43) ? (string)null : (string)row[43],
                                                CustomerOrderNumber = row.IsNull(44) ? (string)null : (string)row[44],
                                                BuildInCeramicReference = row.IsNull(45) ? (string)null : (string)row[45]
                                            };
                                            // The calibration checksum is compared against the
                                            // fully built info, and a mismatch again flags the
                                            // parent event.
                                            dbChecksum = (int)row[41];
                                            chksum = Checksum.CalculateChecksum(info);
                                            if (dbChecksum != chksum)
                                            {
                                                instance.DataIntegrity |= DataIntegrityType.ChecksumInvalid;
                                                allChecksumsValid = false;
                                            }
                                            instance.AdditionalCalibrationInfo = info;
                                        }
                                        instances.Add(instance);
                                    }
                                    // Every mapped event is returned, including those flagged
                                    // ChecksumInvalid; callers learn of failures from the flags
                                    // and the overall validity value.
                                    return new DatabaseResultList<IDeviceEvent>(instances, allChecksumsValid);
                                }
                            }
                            catch (SqlException exception)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                            }
                        }
                    }
                }
            }
            catch (SqlException exception)
            {
                throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
            }
            catch (InvalidOperationException exception)
            {
                throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
            }
            // Reached only when the query produced no result table; returns an empty list marked
            // fully valid.
            return new DatabaseResultList<IDeviceEvent>(new List<IDeviceEvent>(), true);
        }

        /// <summary>
        /// Reads the batches that belong to one batch settings record, maps each row to a Batch,
        /// and verifies each batch's stored checksum. Unlike the other queries in this class, it
        /// runs without an explicit transaction and wraps only SqlException in DatabaseException.
        /// </summary>
        private DatabaseResultList<IBatch> GetBatchesInternal(long batchSettingsId, long? reportStopId = null, int? maxResults = null)
        {
            bool allChecksumsValid = true;
            var instances = new List<IBatch>();

            using (var dbConnection = _factory.Create(true))
            {
                try
                {
                    SqlConnection sqlConnection = dbConnection.Open();
                    using (SqlCommand sqlCmd = sqlConnection.CreateCommand())
                    {
                        // The paged query is used only when both reportStopId and maxResults are
                        // given; if only one of them is set, every batch of the settings record is
                        // returned.
                        if (reportStopId.HasValue && maxResults.HasValue)
                        {
                            sqlCmd.CommandText = MSResources.Sql_SelectBatchesByStopId;
                            sqlCmd.Parameters.AddWithValue("@batchSettingsRef", batchSettingsId);
                            sqlCmd.Parameters.AddWithValue("@id", reportStopId.Value);
                            sqlCmd.Parameters.AddWithValue("@maxResults", maxResults.Value);
                        }
                        else
                        {
                            // The unpaged query filters on the batch settings id alone.
                            sqlCmd.CommandText = MSResources.Sql_SelectBatches;
                            sqlCmd.Parameters.AddWithValue("@batchSettingsRef", batchSettingsId);
                        }
                        using (var dataSet = new DataSet { Locale = CultureInfo.InvariantCulture })
                        {
                            using (var adapter = new SqlDataAdapter(sqlCmd))
                            {
                                adapter.Fill(dataSet);
                            }
                            // An empty table or a missing result table skips the mapping, so the
                            // method returns an empty list marked fully valid.
                            if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow row in dataSet.Tables[0].Rows)
                                {
                                    // All string columns are cast directly, so they must be
                                    // non-null in the result; durations and offsets are stored as
                                    // ticks and become TimeSpan values.
                                    var instance = new Batch
                                    {
                                        DatabaseId = (long)row["id"], 
                                        DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), (byte)row["dataIntegrity"]), 
                                        StartTime = (DateTime)row["startTime"], 
                                        StartTimeOffset = new TimeSpan((long)row["startTimeOffset"]), 
                                        StopTime = (DateTime)row["stopTime"], 
                                        StopTimeOffset = new TimeSpan((long)row["stopTimeOffset"]), 
                                        AnalysisKind = (AnalysisType)Enum.ToObject(typeof(AnalysisType), (int)row["kind"]), 
                                        Description = (string)row["description"], 
                                        Name = (string)row["name"], 
                                        BatchNumber = (string)row["batchNumber"], 
                                        Flag = (byte)row["statusFlag"], 
                                        StartUserId = (string)row["startUserId"], 
                                        StartUserName = (string)row["startUserName"], 
                                        StopUserId = (string)row["stopUserId"], 
                                        StopUserName = (string)row["stopUserName"], 
                                        TimePeriod = new TimeSpan(Convert.ToInt64(row["duration"], CultureInfo.InvariantCulture))
                                    };

                                    // The separate flags column is converted to a byte and used
                                    // only to derive IsAdditionalHour through DatabaseHelper.
                                    var flags = Convert.ToByte(row["flags"], CultureInfo.InvariantCulture);
                                    instance.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(flags);
                                    var dbChecksum = (int)row["crc"]; // get database checksum
                                    // The checksum is computed on the fully populated batch,
                                    // including IsAdditionalHour, before any ChecksumInvalid flag
                                    // is added.
                                    var chksum = Checksum.CalculateChecksum(instance);
                                    if (dbChecksum != chksum || instance.DataIntegrity.IsChecksumInvalid())
                                    {
                                        instance.DataIntegrity |= DataIntegrityType.ChecksumInvalid;
                                        allChecksumsValid = false;
                                    }
                                    instances.Add(instance);
                                }
                            }
                        }
                    }
                }
                catch (SqlException exception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                }
            }
            // Returns every batch read, with flagged batches included; allChecksumsValid is false
            // if any batch failed its checksum.
            return new DatabaseResultList<IBatch>(instances, allChecksumsValid);
        }

        #endregion
    }
}
