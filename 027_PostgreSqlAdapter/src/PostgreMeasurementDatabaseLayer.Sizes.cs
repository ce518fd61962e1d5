/*
 * Estimates storage sizes for a device's stored data and reads batch rows back into Batch objects.
 * Each size method gets a connection from _factory and starts a read-committed transaction. It
 * walks device.Configurations, and for four of the methods each configuration's channels, adding
 * up per-configuration or per-channel counts. It then commits and multiplies the total by a fixed
 * constant. Event and logbook counts come from stored procedures, while value and report counts
 * come from GetAvailableMeasurementsPeriod and GetAvailableReportsPeriod, which all receive the
 * same command bound to the transaction. GetBatchesInternal fills a DataSet without a transaction,
 * maps each row and recomputes its checksum, flagging both the row and the whole result on a
 * mismatch.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Npgsql;
using Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties;
using Jalvirio.Fdm.Common.BusinessEntities;

namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
{
    internal partial class PostgreMeasurementDatabaseLayer: IMeasurementDatabaseLayer
    {
        /// <summary>
        /// Returns the summed event count of every configuration of the device, multiplied by 143.
        /// For example, configurations holding 10, 0 and 5 events give 15 × 143 = 2145, and a
        /// device with no configurations gives 0. A null device raises ArgumentNullException before
        /// any connection is opened.
        /// </summary>
        public long GetEventSize(IDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            // The positional true is the factory's observeOpenedConnection flag, named as such in
            // the report methods. The using block disposes the connection wrapper on every exit
            // path, including the rethrows below.
            using (var connection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection sqlConnection = connection.Open();
                    // Read committed means each per-configuration call sees only data committed
                    // before that call starts. The total can therefore combine counts taken at
                    // slightly different moments if rows change between iterations.
                    using (NpgsqlTransaction transaction = sqlConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        // One command object is reused for every configuration. Only its parameter
                        // list changes from one iteration to the next.
                        using (NpgsqlCommand command = sqlConnection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // StoredProcedure makes CommandText a function name rather than SQL
                            // text, so the parameter set below is passed to that function.
                            command.CommandType = CommandType.StoredProcedure;

                            try
                            {
                                command.CommandText = "getConfigurationEventSize";
                                var eventCount = 0L;
                                foreach (var configuration in device.Configurations)
                                {
                                    // Clearing is required because the command is reused. Without
                                    // it, each pass would append another @configruationId
                                    // parameter, and the call would carry the previous
                                    // configuration's id as well.
                                    command.Parameters.Clear();
                                    command.Parameters.AddWithValue("@configruationId", configuration.DatabaseId);
                                    // Convert.ToInt64 accepts whatever integral type the driver
                                    // returns for the scalar, and a null reference converts to 0.
                                    // Accumulating in a long keeps large per-device totals out of
                                    // int range.
                                    eventCount = eventCount + Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);
                                }
                                // Committing ends the read transaction before returning; nothing
                                // was written inside it.
                                transaction.Commit();
                                return eventCount * 143;
                            }
                            catch (NpgsqlException ex)
                            {
                                // Rolls back the open transaction first, then wraps the driver
                                // error so callers only have to handle DatabaseException.
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                            }
                            catch (DatabaseException ex)
                            {
                                // A DatabaseException raised inside the loop is rolled back too
                                // and wrapped once more, so the first one becomes the
                                // InnerException of the thrown one.
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (NpgsqlException ex)
                {
                    // Catches driver errors that arise outside the inner handler, such as while
                    // opening the connection or beginning the transaction. No rollback is
                    // attempted at this level.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    // An InvalidOperationException that reaches this level is wrapped in the same
                    // way. This keeps the method's failures to ArgumentNullException and
                    // DatabaseException.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Follows the same flow as GetEventSize, but calls getConfigurationLogbookSize for each
        /// configuration. The total is again multiplied by 143: two configurations with 7 and 3
        /// entries give 10 × 143 = 1430.
        /// </summary>
        public long GetLogbookSize(IDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            using (var connection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection sqlConnection = connection.Open();
                    // A new read-committed transaction is opened for each call. Nothing is shared
                    // with GetEventSize, so calling both gives two independent snapshots.
                    using (NpgsqlTransaction transaction = sqlConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (NpgsqlCommand command = sqlConnection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandType = CommandType.StoredProcedure;

                            try
                            {
                                command.CommandText = "getConfigurationLogbookSize";
                                var logbookCount = 0L;
                                foreach (var configuration in device.Configurations)
                                {
                                    // The reused command must start every iteration with an empty
                                    // parameter list, exactly as in GetEventSize.
                                    command.Parameters.Clear();
                                    command.Parameters.AddWithValue("@configruationId", configuration.DatabaseId);
                                    // The per-configuration counts accumulate in a long, starting
                                    // from 0, so an empty Configurations collection returns 0.
                                    logbookCount = logbookCount + Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);
                                }
                                transaction.Commit();
                                return logbookCount * 143;
                            }
                            catch (NpgsqlException ex)
                            {
                                // Rollback precedes the wrap so the transaction is not left open
                                // while the exception unwinds.
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                            }
                            catch (DatabaseException ex)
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
        /// Sums MeasurementCount over every analog channel of every configuration across all stored
        /// data, then multiplies by 11. Analog channels with 100 and 250 measurements give 350 × 11
        /// = 3850.
        /// </summary>
        public long GetAnalogValueSize(IDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            using (var connection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection sqlConnection = connection.Open();
                    using (NpgsqlTransaction transaction = sqlConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (NpgsqlCommand command = sqlConnection.CreateCommand())
                        {
                            // No CommandText or CommandType is set here. The command, already tied
                            // to this transaction, is handed to GetAvailableMeasurementsPeriod for
                            // each channel.
                            command.Transaction = transaction;
                            try
                            {
                                var analogValueCount = 0L;
                                foreach (var configuration in device.Configurations)
                                {
                                    foreach (IChannel channel in configuration.Channels)
                                    {
                                        // IsAnalog splits the channels, so each channel is counted
                                        // either here or in GetDigitalValueSize, never in both.
                                        if (channel.IsAnalog)
                                        {
                                            // Period.AllDataAvailable asks for the whole stored
                                            // range rather than a window. Only MeasurementCount is
                                            // taken from the returned context.
                                            var context = GetAvailableMeasurementsPeriod(channel, Period.AllDataAvailable, command);
                                            analogValueCount += context.MeasurementCount;
                                        }
                                    }
                                }
                                transaction.Commit();
                                return analogValueCount * 11;
                            }
                            catch (NpgsqlException ex)
                            {
                                // A driver error from any channel's query rolls back the whole
                                // read and discards the partial total.
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                            }
                            catch (DatabaseException ex)
                            {
                                // A DatabaseException from the helper is rolled back and wrapped
                                // again in the same way.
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
        /// Mirrors GetAnalogValueSize for channels whose IsAnalog is false, multiplying by 8
        /// instead. Non-analog channels with 40 and 60 measurements give 100 × 8 = 800.
        /// </summary>
        public long GetDigitalValueSize(IDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            using (var connection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection sqlConnection = connection.Open();
                    using (NpgsqlTransaction transaction = sqlConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (NpgsqlCommand command = sqlConnection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            try
                            {
                                var digitalValueCount = 0L;
                                foreach (var configuration in device.Configurations)
                                {
                                    foreach (IChannel channel in configuration.Channels)
                                    {
                                        // The negated test selects exactly the channels that
                                        // GetAnalogValueSize skips.
                                        if (!channel.IsAnalog)
                                        {
                                            var context = GetAvailableMeasurementsPeriod(channel, Period.AllDataAvailable, command);
                                            digitalValueCount += context.MeasurementCount;
                                        }
                                    }
                                }
                                // The commit happens only after every configuration and channel
                                // has been visited.
                                transaction.Commit();
                                return digitalValueCount * 8;
                            }
                            catch (NpgsqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                            }
                            catch (DatabaseException ex)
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
        /// Sums the report counts of analog channels over all stored data, then multiplies by 192.
        /// Five reports on one channel and three on another give 8 × 192 = 1536.
        /// </summary>
        public long GetAnalogChannelReportSize(IDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            using (var connection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection sqlConnection = connection.Open();
                    using (NpgsqlTransaction transaction = sqlConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (NpgsqlCommand command = sqlConnection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            try
                            {
                                var reportCount = 0L;
                                foreach (var configuration in device.Configurations)
                                {
                                    foreach (IChannel channel in configuration.Channels)
                                    {
                                        if (channel.IsAnalog)
                                        {
                                            // Unlike the value methods, the report lookup is also
                                            // keyed by the configuration's DatabaseId, so each
                                            // configuration and channel pair is counted
                                            // separately. The count is read from the context's
                                            // MeasurementCount.
                                            var context = GetAvailableReportsPeriod(configuration.DatabaseId, channel, Period.AllDataAvailable, command);
                                            reportCount += context.MeasurementCount;
                                        }
                                    }
                                }
                                transaction.Commit();
                                return reportCount * 192;
                            }
                            catch (NpgsqlException ex)
                            {
                                // As in the other size methods, the rollback precedes wrapping the
                                // driver error.
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                            }
                            catch (DatabaseException ex)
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
        /// The digital counterpart of GetAnalogChannelReportSize, multiplying by 146: four reports
        /// across non-analog channels give 4 × 146 = 584.
        /// </summary>
        public long GetDigitalChannelReportSize(IDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            using (var connection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection sqlConnection = connection.Open();
                    using (NpgsqlTransaction transaction = sqlConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (NpgsqlCommand command = sqlConnection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            try
                            {
                                var reportCount = 0L;
                                foreach (var configuration in device.Configurations)
                                {
                                    foreach (IChannel channel in configuration.Channels)
                                    {
                                        if (!channel.IsAnalog)
                                        {
                                            // The same configuration-keyed report lookup as the
                                            // analog version, but restricted to channels whose
                                            // IsAnalog is false.
                                            var context = GetAvailableReportsPeriod(configuration.DatabaseId, channel, Period.AllDataAvailable, command);
                                            reportCount += context.MeasurementCount;
                                        }
                                    }
                                }
                                transaction.Commit();
                                return reportCount * 146;
                            }
                            catch (NpgsqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                            }
                            catch (DatabaseException ex)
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
        /// Loads the batches for one batch settings id and checks each row's stored checksum. The
        /// query filtered by stop id runs only when reportStopId and maxResults both have values.
        /// If either is null, both are ignored and every batch for the settings is loaded. When no
        /// rows come back, the result is an empty list with validity true.
        /// </summary>
        private DatabaseResultList<IBatch> GetBatchesInternal(long batchSettingsId, Nullable<long> reportStopId = null, Nullable<int> maxResults = null)
        {
            var checksumIsValid = true;
            var batches = new List<IBatch>();
            using (var connection = _factory.Create(true))
            {
                try
                {
                    // No transaction is started here; the only database work is the single adapter
                    // fill.
                    NpgsqlConnection sqlConnection = connection.Open();
                    using (NpgsqlCommand command = sqlConnection.CreateCommand())
                    {
                        // Supplying just one of the two optional values falls back to the
                        // unfiltered query.
                        if (reportStopId.HasValue && maxResults.HasValue)
                        {
                            command.CommandText = PGResources.Sql_SelectBatchesByStopId;
                            command.Parameters.AddWithValue("@batchSettingsRef", batchSettingsId);
                            // The nullable itself is bound, and it is known to hold a value in
                            // this branch.
                            command.Parameters.AddWithValue("@id", reportStopId);
                            command.Parameters.AddWithValue("@maxResults", maxResults.Value);
                        }
                        else
                        {
                            command.CommandText = PGResources.Sql_SelectBatches;
                            command.Parameters.AddWithValue("@batchSettingsRef", batchSettingsId);
                        }
                        // An invariant locale keeps culture-sensitive DataSet operations
                        // independent of the host culture.
                        using (var dataSet = new DataSet { Locale = CultureInfo.InvariantCulture })
                        {
                            using (var adapter = new NpgsqlDataAdapter(command))
                            {
                                // The connection is already open, so Fill uses it as is and leaves
                                // it open afterwards.
                                adapter.Fill(dataSet);
                            }

                            //is table filled?
                            if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                            {
                                //read every row of the table
                                foreach (DataRow row in dataSet.Tables[0].Rows)
                                {
                                    // The direct casts require these columns to be non-null with
                                    // exact types: bigint for id and offsets, integer for kind,
                                    // text for strings. Offsets and duration are tick counts, so
                                    // 36000000000 ticks gives one hour. Byte-sized columns go
                                    // through Convert.ToByte, so any small integer type is
                                    // accepted.
                                    var batch = new Batch
                                    {
                                        DatabaseId = (long)row["id"],
                                        DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), Convert.ToByte(row["dataIntegrity"], CultureInfo.InvariantCulture)),
                                        StartTime = (DateTime)row["startTime"],
                                        StartTimeOffset = new TimeSpan((long)row["startTimeOffset"]),
                                        StopTime = (DateTime)row["stopTime"],
                                        StopTimeOffset = new TimeSpan((long)row["stopTimeOffset"]),
                                        AnalysisKind = (AnalysisType)Enum.ToObject(typeof(AnalysisType), (int)row["kind"]),
                                        Description = (string)row["description"],
                                        Name = (string)row["name"],
                                        BatchNumber = (string)row["batchNumber"],
                                        Flag = Convert.ToByte(row["statusFlag"], CultureInfo.InvariantCulture),
                                        StartUserId = (string)row["startUserId"],
                                        StartUserName = (string)row["startUserName"],
                                        StopUserId = (string)row["stopUserId"],
                                        StopUserName = (string)row["stopUserName"],
                                        TimePeriod = new TimeSpan(Convert.ToInt64(row["duration"], CultureInfo.InvariantCulture))
                                    };

                                    // The flags column is separate from statusFlag.
                                    // DatabaseHelper.IsAdditionalHour derives the IsAdditionalHour
                                    // property from it.
                                    var batchFlags = Convert.ToByte(row["flags"], CultureInfo.InvariantCulture);
                                    batch.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(batchFlags);

                                    // The checksum is recomputed only after every field, including
                                    // IsAdditionalHour, has been set, and before DataIntegrity is
                                    // changed below.
                                    var checksumFromDb = (int)row["crc"];
                                    var checksumFromBatch = Checksum.CalculateChecksum(batch);
                                    // A row is flagged either when the stored and recomputed
                                    // checksums differ or when its stored integrity already
                                    // reports an invalid checksum.
                                    if (checksumFromDb != checksumFromBatch || batch.DataIntegrity.IsChecksumInvalid())
                                    {
                                        // The OR keeps the stored integrity bits and adds the
                                        // warning. The flagged batch is still returned, but a
                                        // single bad row makes the whole result invalid.
                                        batch.DataIntegrity = DataIntegrityType.WarningChecksumNotFlag | batch.DataIntegrity;
                                        checksumIsValid = false;
                                    }
                                    batches.Add(batch);
                                }
                            }
                        }
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
            // The validity flag stays true only if every row passed, so an empty result counts as
            // valid.
            return new DatabaseResultList<IBatch>(batches, checksumIsValid);
        }
    }
}
