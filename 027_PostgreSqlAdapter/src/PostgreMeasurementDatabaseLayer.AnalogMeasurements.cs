/*
 * Reads analog measurement blobs for one channel from PostgreSQL with the Sql_SelectAnalogValues
 * query, compares each row's stored crc with Checksum.CalculateChecksum of the rebuilt blob, and
 * decodes the blobs into IAnalogMeasurement lists. The paging overload first loads the
 * configuration by id on one connection and finds the channel compatible with it. It then queries
 * from just after the given stop id on a second connection and trims the result to maxResults. The
 * period overload loads all rows through a DataSet, decodes runs of matching blobs together and
 * decodes each mismatching blob on its own, marking its measurements. Both read inside
 * ReadCommitted transactions and wrap failures in DatabaseException.
 */
namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;

    using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
    using Jalvirio.Fdm.Common.BusinessEntities.Database;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
    using Jalvirio.Fdm.Common.Interfaces.Exceptions;

    using Npgsql;

    using Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties;

    /// <summary>
    /// Database layer class for measurements.
    /// </summary>
    internal partial class PostgreMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {
        #region Methods

        /// <summary>
        /// Returns a list of analog measurements contained in the database that was created with the specified configuration. Start time is exluded.
        /// </summary>
        /// <param name="configDatabaseId">Configuration in which the channel was used during measuring.</param>
        /// <param name="channel">The channel to load analog measurements from.</param>
        /// <param name="analogStopId">Start time of the period to load analog measurement data from.</param>
        /// <param name="maxResults">The maxmimum number of analog measurements to retrieve.</param>
        /// <returns>Returns a list of analog measurements contained in the database that was created with the specified configuration.</returns>
        public DatabaseResultList<IAnalogMeasurement> GetAnalogMeasurements(long configDatabaseId, IChannel channel, long analogStopId, int maxResults)
        {
            // Assigned only in the first connection block, and used afterwards to find the channel
            // within this configuration.
            IConfiguration config;
            using (var connection = this._factory.Create(true))
            {
                try
                {
                    var conn = connection.Open();
                    using (var comm = conn.CreateCommand())
                    {
                        // The configuration is looked up by id on a separate short-lived
                        // connection before the measurement query runs.
                        var configList = PostgreStructuralDatabaseLayerHelper.GetConfiguration(configDatabaseId, comm);
                        if (configList.Results.Count != 1)
                            return new DatabaseResultList<IAnalogMeasurement>(new List<IAnalogMeasurement>(), configList.IsChecksumValid);
                        config = configList.Results[0];
                    }
                }
                catch (NpgsqlException e)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                }
            }

            // The passed channel is mapped to the matching channel of the loaded configuration,
            // and that channel's DatabaseId is used in the query below.
            var compatibleChannel = DatabaseHelper.SearchCompatibleChannel(config, channel);
            if (compatibleChannel == null)
            {
                // An empty result with checksums reported as valid when the configuration has no
                // compatible channel.
                return new DatabaseResultList<IAnalogMeasurement>(new List<IAnalogMeasurement>(), true);
            }

            // The extra millisecond excludes the stop instant itself. If the id converts to
            // 10:00:00.000, the query starts at 10:00:00.001.
            var start = DatabaseHelper.LongToDateTime(analogStopId).AddMilliseconds(1);
            // The period is open-ended, ending at the stop time of Period.AllDataAvailable, and
            // the amount read is bounded by maxResults instead.
            var period = new Period(start, Period.AllDataAvailable.StopTime);
            var decoder = new BlobDecoder();
            using (var connection = this._factory.Create(true))
            {
                try
                {
                    var conn = connection.Open();
                    using (var transaction = conn.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (var comm = conn.CreateCommand())
                        {
                            comm.Transaction = transaction;
                            try
                            {
                                comm.CommandText = PGResources.Sql_SelectAnalogValues;
                                comm.CommandType = CommandType.Text;
                                // The parameters are set by index in the order they are added:
                                // channel reference, start time, stop time.
                                comm.Parameters.Add(new NpgsqlParameter("@analogChannelRef", NpgsqlTypes.NpgsqlDbType.Bigint));
                                comm.Parameters[0].Value = compatibleChannel.DatabaseId;
                                comm.Parameters.Add(new NpgsqlParameter("@startTime", NpgsqlTypes.NpgsqlDbType.Timestamp));
                                comm.Parameters[1].Value = period.StartTime;
                                comm.Parameters.Add(new NpgsqlParameter("@stopTime", NpgsqlTypes.NpgsqlDbType.Timestamp));
                                comm.Parameters[2].Value = period.StopTime;

                                var blobList = new List<IBlob>();
                                // Becomes false on the first row whose stored crc differs from the
                                // recomputed one. All rows, matching or not, are still decoded.
                                var checksumsOk = true;
                                var totalValueCount = 0;
                                using (var reader = comm.ExecuteReader())
                                {
                                    while (reader.Read())
                                    {
                                        var startTime = reader.GetDateTime(reader.GetOrdinal("startTime"));
                                        var startTimeOffset = new TimeSpan(reader.GetInt64(reader.GetOrdinal("startTimeOffset")));
                                        var stopTime = reader.GetDateTime(reader.GetOrdinal("stopTime"));
                                        var stopTimeOffset = new TimeSpan(reader.GetInt64(reader.GetOrdinal("stopTimeOffset")));
                                        var dataPeriod = new Period(startTime, startTimeOffset, stopTime, stopTimeOffset);
                                        var valueCount = reader.GetInt32(reader.GetOrdinal("valueCount"));
                                        // The blob bytes arrive as an object and are cast to a
                                        // byte array.
                                        var data = (byte[])reader.GetValue(reader.GetOrdinal("value"));
                                        var blob = new Blob(dataPeriod, data, valueCount);
                                        blobList.Add(blob);
                                        var crc = reader.GetInt32(reader.GetOrdinal("crc"));
                                        // The checksum is recomputed from the rebuilt Blob,
                                        // including its period and value count, not from the raw
                                        // bytes alone.
                                        var calculatedCrc = Checksum.CalculateChecksum(blob);
                                        if (crc != calculatedCrc)
                                        {
                                            checksumsOk = false;
                                        }
                                        if (blobList.Count > 1)
                                        {
                                            totalValueCount += valueCount;
                                        }
                                        // Reading stops as soon as the running count exceeds
                                        // maxResults, so the decoded list can be longer than
                                        // needed and is trimmed below.
                                        if (totalValueCount > maxResults)
                                            break;
                                    }
                                }
                                // All collected blobs are decoded in one call against the
                                // requested period.
                                decoder.Decode(blobList, period, true);
                                var result = (List<IAnalogMeasurement>)decoder.AnalogMeasurements;
                                // For example, with maxResults 100 and 130 decoded values,
                                // RemoveRange(100, 30) keeps the first 100.
                                if (result.Count > maxResults)
                                {
                                    result.RemoveRange(maxResults, result.Count - maxResults);
                                }
                                return new DatabaseResultList<IAnalogMeasurement>(result, checksumsOk);
                            }
                            catch (InvalidCastException e)
                            {
                                // Each catch rolls back and wraps the exception, so callers see
                                // DatabaseException whatever the cause.
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                            }
                            catch (NpgsqlException e)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                            }
                            catch (DataException e)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                            }
                            catch (Exception e)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                            }
                        }
                    }
                }
                catch (NpgsqlException e)
                {
                    // The outer catches cover failures while opening the connection or beginning
                    // the transaction.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                }
                catch (InvalidOperationException e)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                }
            }
        }

        /// <summary>
        /// Returns a list of analog measurements of the channel in the corresponding period.
        /// </summary>
        /// <param name="channel">The channel for which to get analog measurements.</param>
        /// <param name="period">The period in which to get analog measurements from.</param>
        /// <param name="decoder">The decoder to use to decode blobs to measurements.</param>
        /// <returns>Returns a list of analog measurements of the channel in the corresponding period.</returns>
        /// <exception cref="ArgumentNullException">Thrown if channel is null.</exception>
        /// <exception cref="ArgumentNullException">Thrown if period is null.</exception>
        /// <exception cref="ArgumentNullException">Thrown if decoder is null.</exception>
        public DatabaseResultList<IAnalogMeasurement> GetAnalogMeasurements(IChannel channel, IPeriod period, IBlobDecoder decoder)
        {
            // All three arguments are checked before any connection is opened.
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

            // Unlike the paging overload, this one queries channel.DatabaseId directly, with no
            // configuration lookup or compatible channel search.
            using (var connection = this._factory.Create(true))
            {
                try
                {
                    var conn = connection.Open();
                    using (var transaction = conn.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (var comm = conn.CreateCommand())
                        {
                            comm.Transaction = transaction;
                            try
                            {
                                comm.CommandText = PGResources.Sql_SelectAnalogValues;
                                comm.CommandType = CommandType.Text;
                                comm.Parameters.Add(new NpgsqlParameter("@analogChannelRef", NpgsqlTypes.NpgsqlDbType.Bigint));
                                comm.Parameters[0].Value = channel.DatabaseId;
                                comm.Parameters.Add(new NpgsqlParameter("@startTime", NpgsqlTypes.NpgsqlDbType.Timestamp));
                                comm.Parameters[1].Value = period.StartTime;
                                comm.Parameters.Add(new NpgsqlParameter("@stopTime", NpgsqlTypes.NpgsqlDbType.Timestamp));
                                comm.Parameters[2].Value = period.StopTime;

                                // The DataSet buffers every row in memory, so the transaction can
                                // be committed before any decoding starts.
                                using (var dataSet = new DataSet())
                                {
                                    // The invariant locale keeps DataSet behaviour independent of
                                    // the thread culture.
                                    dataSet.Locale = CultureInfo.InvariantCulture;
                                    using (var dataAdapter = new NpgsqlDataAdapter(comm))
                                    {
                                        dataAdapter.Fill(dataSet);
                                    }

                                    // Committed right after the fill, because the rest of the work
                                    // only reads the DataSet already held in memory.
                                    transaction.Commit();

                                    // With no result table the method falls through to the empty
                                    // result reported as valid.
                                    if (dataSet.Tables.Count > 0)
                                    {
                                        // blobList holds the current run of blobs whose checksum
                                        // matched. result collects the decoded measurements in row
                                        // order.
                                        var blobList = new List<IBlob>();
                                        var result = new List<IAnalogMeasurement>();
                                        var checksumsOk = true;
                                        foreach (DataRow row in dataSet.Tables[0].Rows)
                                        {
                                            var startTime = (DateTime)row["startTime"];
                                            var startTimeOffset = new TimeSpan((long)row["startTimeOffset"]);
                                            var stopTime = (DateTime)row["stopTime"];
                                            var stopTimeOffset = new TimeSpan((long)row["stopTimeOffset"]);
                                            var dataPeriod = new Period(startTime, startTimeOffset, stopTime, stopTimeOffset);
                                            var valueCount = (int)row["valueCount"];
                                            var data = (byte[])row["value"];
                                            var blob = new Blob(dataPeriod, data, valueCount);
                                            var crc = (int)row["crc"];
                                            var calculatedCrc = Checksum.CalculateChecksum(blob);
                                            // For rows A (matching), B (mismatching) and C
                                            // (matching): A is decoded and added here, then B is
                                            // decoded alone and flagged, and C is decoded after
                                            // the loop, so the order A, B, C is kept.
                                            if (crc != calculatedCrc)
                                            {
                                                checksumsOk = false;
                                                // The pending run of matching blobs is decoded and
                                                // added first, so measurements stay in row order
                                                // around the bad blob.
                                                decoder.Decode(blobList, period, true);
                                                result.AddRange(decoder.AnalogMeasurements);
                                                // Emptied so the blobs just decoded are not decoded
                                                // again with the next run.
                                                blobList.Clear();
                                                // The mismatching blob is decoded on its own, so
                                                // only its measurements get the flag.
                                                decoder.Decode(blob, period, true);
                                                foreach (var measurm in decoder.AnalogMeasurements)
                                                {
                                                    // A bitwise OR in byte arithmetic adds the
                                                    // IsChecksumInvalid bit and keeps the measurement's
                                                    // existing type bits.
                                                    measurm.MeasurementType = (MeasurementType)((byte)((byte)(measurm.MeasurementType)
                                                        | (byte)(MeasurementType.IsChecksumInvalid)));
                                                }
                                                // The flagged measurements are copied into result
                                                // before the decoder is used again.
                                                result.AddRange(decoder.AnalogMeasurements);
                                            }
                                            else
                                            {
                                                blobList.Add(blob);
                                            }
                                        }
                                        // Decodes the last run of matching blobs. When every row
                                        // matched, this is the only decode call.
                                        decoder.Decode(blobList, period, true);
                                        result.AddRange(decoder.AnalogMeasurements);
                                        // checksumsOk is false if any row mismatched, even though
                                        // those rows' measurements are included with the flag set.
                                        return new DatabaseResultList<IAnalogMeasurement>(result, checksumsOk);
                                    }
                                }

                                // Reached only when the DataSet has no tables.
                                return new DatabaseResultList<IAnalogMeasurement>(new List<IAnalogMeasurement>(), true);
                            }
                            catch (InvalidCastException e)
                            {
                                // These catches run for failures during the fill, the commit or
                                // the decoding, and all are rethrown as DatabaseException.
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                            }
                            catch (NpgsqlException e)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                            }
                            catch (DataException e)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                            }
                            catch (Exception e)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                            }
                        }
                    }
                }
                catch (NpgsqlException e)
                {
                    // Covers Npgsql errors raised while opening the connection or beginning the
                    // transaction.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                }
                catch (InvalidOperationException e)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                }
            }
        }

        #endregion
    }
}
