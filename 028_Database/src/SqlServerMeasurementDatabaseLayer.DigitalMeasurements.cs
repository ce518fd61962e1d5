/*
 * Reads digital-channel measurements and the available measurement range from SQL Server. Each
 * GetDigitalMeasurements overload runs the selectDigitalValue stored procedure for one channel and
 * period, turns every returned row into a Blob, compares the row's crc with
 * Checksum.CalculateChecksum, and passes the blobs to a blob decoder that produces the
 * measurements. The overloads taking maxResults stop reading once the value counts of all blobs
 * after the first exceed the limit, then trim the decoded list. The two overloads taking an
 * IPeriod decode a blob with a bad checksum on its own and mark its measurements as
 * SourceMismatch. GetAvailableMeasurementsRange uses the decoder-taking overload to narrow a
 * stored range that extends past the requested period on both sides.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.SqlServerAdapter.Properties;

using IBlob=Jalvirio.Fdm.Common.Interfaces.DatabaseService.IBlob;
using MeasurementRangeInfo_=Jalvirio.Fdm.Common.BusinessEntities.MeasurementRangeInfo;
using Period=Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Period;

namespace Jalvirio.Fdm.Database.SqlServerAdapter
{
    internal partial class SqlServerMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {
        /// <summary>
        /// Returns the digital measurements of a channel that follow the instant encoded by
        /// digitalStopId, capped at maxResults. The channel is resolved against the configuration
        /// with id configDatabaseId. The validity flag reflects the blob checksums only, and no
        /// measurement is marked SourceMismatch here.
        /// </summary>
        public DatabaseResultList<IDigitalMeasurement> GetDigitalMeasurements(long configDatabaseId, IChannel channel,
                                                                              long digitalStopId, int maxResults)
        {
            // Assigned inside the first using block and used after that connection is disposed, so
            // the configuration lookup and the measurement query run on separate connections.
            IConfiguration configuration;
            using (DatabaseConnection<SqlConnection> connection = _factory.Create(true))
            {
                try
                {
                    SqlConnection sqlConnection = connection.Open();
                    using (SqlCommand command = sqlConnection.CreateCommand())
                    {
                        DatabaseResultList<IConfiguration> configurationResult =
                            SqlServerStructuralDatabaseLayerHelper.GetConfiguration(configDatabaseId, command);
                        // Exactly one configuration must match. With zero or several matches the
                        // result is an empty list that carries the checksum flag of the
                        // configuration lookup.
                        if (configurationResult.Results.Count != 1)
                        {
                            return new DatabaseResultList<IDigitalMeasurement>(new List<IDigitalMeasurement>(), configurationResult.IsChecksumValid);
                        }
                        configuration = configurationResult.Results[0];
                    }
                }
                catch (SqlException ex)
                {
                    // Driver errors from opening the connection or reading the configuration reach
                    // callers only as DatabaseException.
                    throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                }
            }
            // The caller's channel is mapped to the equivalent channel of the loaded
            // configuration, and the query uses that channel's DatabaseId. If there is no match,
            // the result is an empty list flagged as valid.
            IChannel compatibleChannel = DatabaseHelper.SearchCompatibleChannel(configuration, channel);
            if (compatibleChannel == null)
            {
                return new DatabaseResultList<IDigitalMeasurement>(new List<IDigitalMeasurement>(), true);
            }

            // Adding one millisecond makes the query start just after the time encoded by
            // digitalStopId, so a measurement stamped at exactly that time is not part of the
            // requested span.
            DateTime startTime = DatabaseHelper.LongToDateTime(digitalStopId).AddMilliseconds(1d);
            // The period is open-ended. Its stop is the stop time of Period.AllDataAvailable, so
            // only maxResults limits how much is read.
            Period period = new Period(startTime, Period.AllDataAvailable.StopTime);
            BlobDecoder blobDecoder = new BlobDecoder();
            // A second connection, opened only after the configuration read has succeeded and a
            // compatible channel was found.
            using (DatabaseConnection<SqlConnection> connection1 = _factory.Create(true))
            {
                try
                {
                    SqlConnection sqlConnection = connection1.Open();

                    using (SqlTransaction transaction = sqlConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (SqlCommand command = sqlConnection.CreateCommand())
                        {
                            try
                            {
                                command.Transaction = transaction;
                                command.CommandText = "selectDigitalValue";
                                command.CommandType = CommandType.StoredProcedure;

                                // Parameters are filled by index in the order they are added:
                                // channel reference, start time, stop time.
                                command.Parameters.Add(new SqlParameter("@digitalChannelRef", SqlDbType.BigInt));
                                command.Parameters[0].Value = compatibleChannel.DatabaseId;

                                command.Parameters.Add(new SqlParameter("@startTime", SqlDbType.DateTime));
                                command.Parameters[1].Value = period.StartTime;

                                command.Parameters.Add(new SqlParameter("@stopTime", SqlDbType.DateTime));
                                command.Parameters[2].Value = period.StopTime;

                                // Holds every blob read, including one whose checksum fails. In
                                // this overload a bad checksum only clears checksumsValid, and its
                                // blob is still decoded together with the others.
                                List<IBlob> blobs = new List<IBlob>();
                                bool checksumsValid = true;
                                int measurementCount = 0;
                                using (SqlDataReader reader = command.ExecuteReader())
                                {
                                    while (reader.Read())
                                    {
                                        // The stored start and stop times are rebuilt together
                                        // with their offsets into the blob's own Period, which is
                                        // then used for the checksum and for decoding.
                                        DateTime blobStartTime = reader.GetDateTime(reader.GetOrdinal("startTime"));
                                        TimeSpan blobStartTimeOffset = new TimeSpan(reader.GetInt64(reader.GetOrdinal("startTimeOffset")));
                                        DateTime blobStopTime = reader.GetDateTime(reader.GetOrdinal("stopTime"));
                                        TimeSpan blobStopTimeOffset = new TimeSpan(reader.GetInt64(reader.GetOrdinal("stopTimeOffset")));
                                        Period blobPeriod = new Period(blobStartTime, blobStartTimeOffset, blobStopTime, blobStopTimeOffset);

                                        int blobValueCount = reader.GetInt32(reader.GetOrdinal("valueCount"));
                                        byte[] blobValue = (byte[])reader.GetValue(reader.GetOrdinal("value"));
                                        // The blob is built before its checksum is checked, so the
                                        // checksum covers the period, the raw bytes and the value
                                        // count exactly as read.
                                        Blob blob = new Blob(blobPeriod, blobValue, blobValueCount);

                                        blobs.Add(blob);

                                        //check if the checksum is valid
                                        int databaseCrc = reader.GetInt32(reader.GetOrdinal("crc"));
                                        // A single mismatch makes the whole result invalid, but
                                        // reading goes on.
                                        int calculatedCrc = Checksum.CalculateChecksum(blob);
                                        if (databaseCrc != calculatedCrc)
                                        {
                                            checksumsValid = false;
                                        }

                                        //if blobs are collected that form more than maxResults measurements, quit the loop
                                        if (blobs.Count > 1)
                                        {
                                            measurementCount += blobValueCount;
                                        }
                                        if (measurementCount > maxResults)
                                        {
                                            // The break comes after the blob is added, so the blob
                                            // that pushes the count over the limit is still
                                            // decoded. The trim below then removes the surplus.
                                            break;
                                        }
                                    }
                                }

                                // Decoding is clipped to the requested period, so values in the
                                // first blob that lie before startTime are left out. This is why
                                // that blob's count is skipped above.
                                blobDecoder.Decode(blobs, period, false);
                                // The cast to List gives access to RemoveRange for the trim that
                                // follows.
                                List<IDigitalMeasurement> measurements = (List<IDigitalMeasurement>)blobDecoder.DigitalMeasurements;
                                if (measurements.Count > maxResults)
                                {
                                    // Keeps the first maxResults measurements. Example: 130
                                    // decoded with maxResults 100 removes 30 items starting at
                                    // index 100.
                                    measurements.RemoveRange(maxResults, measurements.Count - maxResults);
                                }
                                return new DatabaseResultList<IDigitalMeasurement>(measurements, checksumsValid);
                            }
                            catch (SqlException ex)
                            {
                                // The inner handler rolls back before wrapping the error. The
                                // DatabaseException it throws is not a SqlException, so the outer
                                // handlers pass it through unchanged.
                                transaction.Rollback();
                                throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    // Catches failures that occur before or outside the inner try, such as opening
                    // the connection or beginning the transaction.
                    throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    // InvalidOperationException from connection or reader use is wrapped the same
                    // way as driver errors.
                    throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Returns every digital measurement of the channel within period, decoded with the
        /// caller's decoder. The channel is used as given, with no configuration lookup, and no
        /// result limit applies. Blobs with a bad checksum are kept but flagged.
        /// </summary>
        public DatabaseResultList<IDigitalMeasurement> GetDigitalMeasurements(IChannel channel, IPeriod period, IBlobDecoder decoder)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            if (period == null)
            {
                throw new ArgumentNullException("period");
            }
            if (decoder == null)
            {
                throw new ArgumentNullException("decoder");
            }

            // The three null checks throw before any connection is opened.
            using (DatabaseConnection<SqlConnection> connection = _factory.Create(true))
            {
                try
                {
                    SqlConnection sqlConnection = connection.Open();

                    using (SqlTransaction transaction = sqlConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (SqlCommand command = sqlConnection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            try
                            {
                                command.CommandText = "selectDigitalValue";
                                command.CommandType = CommandType.StoredProcedure;

                                command.Parameters.Add(new SqlParameter("@digitalChannelRef", SqlDbType.BigInt));
                                command.Parameters[0].Value = channel.DatabaseId;

                                command.Parameters.Add(new SqlParameter("@startTime", SqlDbType.DateTime));
                                command.Parameters[1].Value = period.StartTime;

                                command.Parameters.Add(new SqlParameter("@stopTime", SqlDbType.DateTime));
                                command.Parameters[2].Value = period.StopTime;
                                // The whole result set is buffered in a DataSet, so the
                                // transaction can be committed before any decoding work starts.
                                using (DataSet dataSet = new DataSet())
                                {
                                    // Invariant culture keeps locale-dependent DataSet behaviour
                                    // independent of the thread's current culture.
                                    dataSet.Locale = CultureInfo.InvariantCulture;
                                    using (SqlDataAdapter dataAdapter = new SqlDataAdapter(command))
                                    {
                                        dataAdapter.Fill(dataSet);
                                    }

                                    transaction.Commit();

                                    if (dataSet.Tables.Count > 0)
                                    {
                                        // Collects consecutive blobs whose checksums match so they
                                        // can be decoded as one batch.
                                        List<IBlob> blobsBuffer = new List<IBlob>();
                                        List<IDigitalMeasurement> measurementsResult = new List<IDigitalMeasurement>();
                                        bool checksumsValid = true;
                                        foreach (DataRow row in dataSet.Tables[0].Rows)
                                        {
                                            DateTime blobStartTime = (DateTime)row["startTime"];
                                            TimeSpan blobStartTimeOffset = new TimeSpan((long)row["startTimeOffset"]);
                                            DateTime blobStopTime = (DateTime)row["stopTime"];
                                            TimeSpan blobStopTimeOffset = new TimeSpan((long)row["stopTimeOffset"]);
                                            Period blobPeriod = new Period(blobStartTime, blobStartTimeOffset, blobStopTime, blobStopTimeOffset);

                                            int blobValueCount = (int)row["valueCount"];
                                            byte[] blobValue = (byte[])row["value"];
                                            Blob blob = new Blob(blobPeriod, blobValue, blobValueCount);

                                            //check if the checksum is valid
                                            int databaseCrc = (int)row["crc"];
                                            int calculatedCrc = Checksum.CalculateChecksum(blob);
                                            // On a mismatch, the pending good blobs are decoded
                                            // first and then the bad blob alone, which keeps row
                                            // order in the result. Example rows good, good, bad,
                                            // good: the two good blobs are decoded together, then
                                            // the bad one with SourceMismatch set, and the last
                                            // good one in the final flush.
                                            if (databaseCrc != calculatedCrc)
                                            {
                                                checksumsValid = false;
                                                decoder.Decode(blobsBuffer, period, false);
                                                // AddRange copies the decoded items into the result
                                                // before the next Decode call on the same decoder.
                                                measurementsResult.AddRange(decoder.DigitalMeasurements);
                                                // The buffer is cleared after its flush, so those
                                                // blobs are not decoded a second time at the end.
                                                blobsBuffer.Clear();
                                                decoder.Decode(blob, period, false);
                                                foreach (IDigitalMeasurement measurement in decoder.DigitalMeasurements)
                                                {
                                                    // SourceMismatch is OR-ed in, so any type bits the
                                                    // decoder already set are kept.
                                                    measurement.MeasurementType = measurement.MeasurementType | MeasurementType.SourceMismatch;
                                                }
                                                measurementsResult.AddRange(decoder.DigitalMeasurements);
                                            }
                                            else
                                            {
                                                blobsBuffer.Add(blob);
                                            }
                                        }

                                        //decode remaining blobs of buffer
                                        decoder.Decode(blobsBuffer, period, false);
                                        measurementsResult.AddRange(decoder.DigitalMeasurements);

                                        // The result is valid only if every checksum matched and
                                        // the decoder reports no manipulated data after its last
                                        // Decode call.
                                        return new DatabaseResultList<IDigitalMeasurement>(measurementsResult, (checksumsValid && !decoder.ContainsManipulatedData));
                                    }
                                }
                                // Reached only when the adapter produced no table. An empty table
                                // instead goes through the loop and returns an empty list with the
                                // flags computed above.
                                return new DatabaseResultList<IDigitalMeasurement>(new List<IDigitalMeasurement>(), true);
                            }
                            catch (SqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Combines the other two overloads. It uses the channel as given and isolates blobs with
        /// bad checksums, and it stops reading once the counted values exceed maxResults. It uses a
        /// fresh BlobDecoder for each call.
        /// </summary>
        public DatabaseResultList<IDigitalMeasurement> GetDigitalMeasurements(IChannel channel, IPeriod period, int maxResults)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            if (period == null)
            {
                throw new ArgumentNullException("period");
            }

            BlobDecoder blobDecoder = new BlobDecoder();
            using (DatabaseConnection<SqlConnection> connection = _factory.Create(true))
            {
                try
                {
                    SqlConnection sqlConnection = connection.Open();

                    using (SqlTransaction transaction = sqlConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (SqlCommand command = sqlConnection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            try
                            {
                                command.CommandText = "selectDigitalValue";
                                command.CommandType = CommandType.StoredProcedure;

                                command.Parameters.Add(new SqlParameter("@digitalChannelRef", SqlDbType.BigInt));
                                command.Parameters[0].Value = channel.DatabaseId;

                                command.Parameters.Add(new SqlParameter("@startTime", SqlDbType.DateTime));
                                command.Parameters[1].Value = period.StartTime;

                                command.Parameters.Add(new SqlParameter("@stopTime", SqlDbType.DateTime));
                                command.Parameters[2].Value = period.StopTime;

                                List<IBlob> blobsBuffer = new List<IBlob>();
                                List<IDigitalMeasurement> measurementsList = new List<IDigitalMeasurement>();
                                bool checksumsValid = true;

                                int measurementCount = 0;
                                // Counts the rows read, so the first blob can be left out of
                                // measurementCount whether it went into the buffer or was decoded
                                // on its own.
                                int blobCounter = 0;
                                using (SqlDataReader reader = command.ExecuteReader())
                                {
                                    while (reader.Read())
                                    {
                                        DateTime blobStartTime = reader.GetDateTime(reader.GetOrdinal("startTime"));
                                        TimeSpan blobStartTimeOffset = new TimeSpan(reader.GetInt64(reader.GetOrdinal("startTimeOffset")));
                                        DateTime blobStopTime = reader.GetDateTime(reader.GetOrdinal("stopTime"));
                                        TimeSpan blobStopTimeOffset = new TimeSpan(reader.GetInt64(reader.GetOrdinal("stopTimeOffset")));
                                        Period blobPeriod = new Period(blobStartTime, blobStartTimeOffset, blobStopTime, blobStopTimeOffset);

                                        int blobValueCount = reader.GetInt32(reader.GetOrdinal("valueCount"));
                                        byte[] blobValue = (byte[])reader.GetValue(reader.GetOrdinal("value"));
                                        Blob blob = new Blob(blobPeriod, blobValue, blobValueCount);

                                        //check if the checksum is valid
                                        int databaseCrc = reader.GetInt32(reader.GetOrdinal("crc"));
                                        int calculatedCrc = Checksum.CalculateChecksum(blob);
                                        // Same flush order as the decoder-taking overload:
                                        // buffered good blobs first, then the bad blob alone with
                                        // SourceMismatch set.
                                        if (databaseCrc != calculatedCrc)
                                        {
                                            checksumsValid = false;
                                            blobDecoder.Decode(blobsBuffer, period, false);
                                            measurementsList.AddRange(blobDecoder.DigitalMeasurements);
                                            blobsBuffer.Clear();
                                            blobDecoder.Decode(blob, period, false);
                                            foreach (IDigitalMeasurement measurement in blobDecoder.DigitalMeasurements)
                                            {
                                                measurement.MeasurementType = measurement.MeasurementType | MeasurementType.SourceMismatch;
                                            }
                                            measurementsList.AddRange(blobDecoder.DigitalMeasurements);
                                        }
                                        else
                                        {
                                            blobsBuffer.Add(blob);
                                        }

                                        blobCounter++;
                                        // Skips the first blob's count, as in the overload that
                                        // takes configDatabaseId. The limit check still runs after
                                        // a bad blob has already been decoded and added, so those
                                        // measurements are trimmed like any others.
                                        if (blobCounter > 1)
                                        {
                                            measurementCount += blobValueCount;
                                        }
                                        if (measurementCount > maxResults)
                                        {
                                            break;
                                        }
                                    }
                                }
                                //decode remaining blobs of buffer
                                blobDecoder.Decode(blobsBuffer, period, false);
                                measurementsList.AddRange(blobDecoder.DigitalMeasurements);

                                if (measurementsList.Count > maxResults)
                                {
                                    // The trim runs after all flushes, so the first maxResults
                                    // measurements in list order are kept, whether they are
                                    // flagged or not.
                                    measurementsList.RemoveRange(maxResults, measurementsList.Count - maxResults);
                                }
                                return new DatabaseResultList<IDigitalMeasurement>(measurementsList, (checksumsValid && !blobDecoder.ContainsManipulatedData));
                            }
                            catch (SqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Returns the span of stored measurements for the channel, bounded by maximumPeriod. It
        /// returns null when the lookup yields nothing.
        /// </summary>
        public IMeasurementRangeInfo GetAvailableMeasurementsRange(IChannel channel, IPeriod maximumPeriod)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            if (maximumPeriod == null)
            {
                throw new ArgumentNullException("maximumPeriod");
            }
            IMeasurementRangeInfo availableMeasurements;
            using (DatabaseConnection<SqlConnection> connection = _factory.Create(true))
            {
                try
                {
                    SqlConnection sqlConnection = connection.Open();

                    using (SqlCommand command = sqlConnection.CreateCommand())
                    {
                        // The three-argument overload reads the stored range using this
                        // connection's command. The connection is closed before any further query
                        // runs.
                        availableMeasurements = GetAvailableMeasurementsRange(channel, maximumPeriod, command);
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                }
            }

            if (availableMeasurements == null)
            {
                return null;
            }

            // When the stored range starts before maximumPeriod and ends after it, the stored
            // bounds say nothing about where data lies inside the period. The measurements within
            // maximumPeriod are then read to find the real first and last timestamps.
            if ((availableMeasurements.DatabaseContainsMeasurements)
                && (availableMeasurements.MeasurementRange.StartTime < maximumPeriod.StartTime)
                && (availableMeasurements.MeasurementRange.StopTime > maximumPeriod.StopTime))
            {
                BlobDecoder blobDecoder = new BlobDecoder();
                // Analog and digital channels use their matching measurement readers. Both share
                // this fresh decoder and ignore the returned checksum flag.
                if (channel.IsAnalog)
                {
                    DatabaseResultList<IAnalogMeasurement> measurementsResult = GetAnalogMeasurements(channel, maximumPeriod, blobDecoder);
                    IList<IAnalogMeasurement> measurements = measurementsResult.Results;
                    if (measurements.Count > 0)
                    {
                        // The span runs from the timestamp of the first item to the timestamp of
                        // the last, in the order the reader returned them.
                        IPeriod measurementRange = new Period(measurements[0].Timestamp, measurements[measurements.Count - 1].Timestamp);
                        return new MeasurementRangeInfo_(measurementRange, true);
                    }
                    // When nothing is decoded inside the period, the whole maximumPeriod is
                    // returned, still flagged as containing measurements.
                    return new MeasurementRangeInfo_(maximumPeriod, true);
                }
                else
                {
                    DatabaseResultList<IDigitalMeasurement> measurementsResult = GetDigitalMeasurements(channel, maximumPeriod, blobDecoder);
                    IList<IDigitalMeasurement> measurements = measurementsResult.Results;
                    if (measurements.Count > 0)
                    {
                        IPeriod measurementRange = new Period(measurements[0].Timestamp, measurements[measurements.Count - 1].Timestamp);
                        return new MeasurementRangeInfo_(measurementRange, true);
                    }
                    return new MeasurementRangeInfo_(maximumPeriod, true);
                }
            }

            // Otherwise the stored range is clamped to maximumPeriod. Example: stored 08:00–12:00
            // with maximum 09:00–18:00 gives 09:00–12:00. The bounds are set on the period object
            // returned by MeasurementRange.
            IPeriod range = availableMeasurements.MeasurementRange;
            if (range.StartTime < maximumPeriod.StartTime)
            {
                range.StartTime = maximumPeriod.StartTime;
            }
            if (range.StopTime > maximumPeriod.StopTime)
            {
                range.StopTime = maximumPeriod.StopTime;
            }

            // The stored DatabaseContainsMeasurements flag is passed through unchanged with the
            // clamped range.
            return new MeasurementRangeInfo_(range, availableMeasurements.DatabaseContainsMeasurements);
        }
    }
}
