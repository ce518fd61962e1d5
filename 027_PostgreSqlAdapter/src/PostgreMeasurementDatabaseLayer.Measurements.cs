/*
 * Reads analog and digital measurement blobs from PostgreSQL for a channel and time window, checks
 * each blob's stored checksum and decodes the blobs into measurement lists through BlobDecoder.
 * Both read methods run a text query inside a read-committed transaction and stream rows with a
 * data reader. They stop reading once the counted values exceed maxResults, then trim the decoded
 * list to maxResults. The analog path decodes valid blobs in runs and marks values from
 * mismatching blobs as manipulated. The digital path decodes everything at once and only reports
 * the checksum flag. Before its query, the digital path loads the configuration on a separate
 * connection to find a channel compatible with the one passed in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Npgsql;
using NpgsqlTypes;
using Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties;

namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
{
    /// <summary>
    /// this is the database adapter for a postgreSQL database.
    /// This class is responsible for inserting, updating and deleting
    /// measurements.
    ///
    /// NOTE: that the insert methods don't check if, for example, the
    /// spatial channel actually exists! The adapter doesn't have to
    /// ensure correctness of the data. This is job of the service layer, because
    /// the adapter might be directly called from it.
    /// </summary>
    internal partial class PostgreMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {
        /// <summary>
        /// returns all analog measurements that belongs to the given channel
        /// between the two given timestamps
        /// </summary>
        /// <exception cref="DatabaseException">will be thrown if a database error occurs</exception>
        /// <exception cref="ArgumentNullException">either channel or period is null</exception>
        /// <param name="channel">from this specific channel</param>
        /// <param name="period">which time frame-</param>
        /// <param name="maxResults">limits the maximum returned results</param>
        /// <returns>the filtered analog measurements</returns>
        public DatabaseResultList<IAnalogMeasurement> GetAnalogMeasurements(IChannel channel, IPeriod period, int maxResults)
        {
            // Both arguments are checked before any connection is opened.
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
        
            if (period == null)
            {
                throw new ArgumentNullException("period");
            }

            // A single decoder serves every Decode call below. Its AnalogMeasurements are copied
            // out with AddRange right after each call and before the next one, and that order must
            // be kept.
            BlobDecoder decoder = new BlobDecoder();

            using(DatabaseConnection<NpgsqlConnection> connectionObject =  _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection connection = connectionObject.Open();
                    using (NpgsqlTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    using (NpgsqlCommand cmd = connection.CreateCommand())
                    {
                        cmd.Transaction = transaction;
                        try
                        {
                            // The parameters carry @-prefixed names but are filled by index, so
                            // the Add order channel, start, stop must match indexes 0, 1 and 2.
                            cmd.CommandText = PGResources.Sql_SelectAnalogValues;
                            cmd.CommandType = CommandType.Text;
                            cmd.Parameters.Add(new NpgsqlParameter("@analogChannelRef", NpgsqlDbType.Bigint));
                            cmd.Parameters[0].Value = channel.DatabaseId;
                            cmd.Parameters.Add(new NpgsqlParameter("@startTime", NpgsqlDbType.Timestamp));
                            cmd.Parameters[1].Value = period.StartTime;
                            cmd.Parameters.Add(new NpgsqlParameter("@stopTime", NpgsqlDbType.Timestamp));
                            cmd.Parameters[2].Value = period.StopTime;

                            // validBlobList holds the current run of consecutive blobs whose
                            // checksum matched, to be decoded together; allMeasurements gathers
                            // decoded values in row order.
                            List<IBlob> validBlobList = new List<IBlob>();
                            List<IAnalogMeasurement> allMeasurements = new List<IAnalogMeasurement>();

                            bool isChecksumValid = true;
                            // recordsPerCustomer counts the rows read so far, and cumulatedValues
                            // sums the valueCount of every row except the first.
                            int cumulatedValues = 0, recordsPerCustomer = 0;

                            using (NpgsqlDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    DateTime blobStartTime = reader.GetDateTime(reader.GetOrdinal("startTime"));
                                    // Offsets are stored as int64 tick counts and rebuilt with the
                                    // TimeSpan tick constructor.
                                    TimeSpan blobStartTimeOffset = new TimeSpan(reader.GetInt64(reader.GetOrdinal("startTimeOffset")));
                                    DateTime blobStopTime = reader.GetDateTime(reader.GetOrdinal("stopTime"));
                                    TimeSpan blobStopTimeOffset = new TimeSpan(reader.GetInt64(reader.GetOrdinal("stopTimeOffset")));
                                    Period blobPeriod = new Period(blobStartTime, blobStartTimeOffset, blobStopTime,
                                        blobStopTimeOffset);
                                    int blobValueCount = reader.GetInt32(reader.GetOrdinal("valueCount"));

                                    byte[] bytes = (byte[])reader.GetValue(reader.GetOrdinal("value"));

                                    Blob readBlob = new Blob(blobPeriod, bytes, blobValueCount);

                                    int originalCrc = reader.GetInt32(reader.GetOrdinal("crc"));
                                    // The checksum is recomputed over the rebuilt blob and
                                    // compared with the stored crc column.
                                    int actualCrc = Checksum.CalculateChecksum(readBlob);

                                    if (originalCrc != actualCrc)
                                    {
                                        isChecksumValid = false;

                                        // On a mismatch, the pending valid run is decoded first so
                                        // the output keeps row order. For example, rows A ok, B
                                        // bad, C ok decode as [A], then [B] marked manipulated,
                                        // then [C] after the loop.
                                        decoder.Decode(validBlobList, period, true);
                                        allMeasurements.AddRange(decoder.AnalogMeasurements);
                                        validBlobList.Clear();

                                        decoder.Decode(readBlob, period, true);
                                        foreach (IAnalogMeasurement measurement in decoder.AnalogMeasurements)
                                        {
                                            // ManipulatedValue is ORed in, so any flags the
                                            // decoder already set on the measurement are kept.
                                            measurement.MeasurementType = measurement.MeasurementType |
                                                                          MeasurementType.ManipulatedValue;
                                        }
                                        allMeasurements.AddRange(decoder.AnalogMeasurements);

                                    }
                                    else
                                    {
                                        validBlobList.Add(readBlob);
                                    }

                                    ++recordsPerCustomer;

                                    // count all datapoints, but ingore headers!
                                    if (recordsPerCustomer > 1)
                                    {
                                        // Example with maxResults 100 and valueCounts 50, 60, 50:
                                        // the first row is not counted, the sum is 60 after the
                                        // second row and 110 after the third, which triggers the
                                        // break below.
                                        cumulatedValues += blobValueCount;
                                    }

                                    // NOTE: that this pretty efficient for breaking, although the database doesn't
                                    //       support returning a limited number of rows, so it returns everything.
                                    if (cumulatedValues > maxResults)
                                    {
                                        // The row that crossed the limit has already been queued
                                        // or decoded, so the collected values can exceed
                                        // maxResults; they are trimmed after decoding.
                                        break;
                                    }
                                }
                            }

                            // Decodes the valid blobs still pending when the loop ends or breaks.
                            decoder.Decode(validBlobList, period, true);
                            allMeasurements.AddRange(decoder.AnalogMeasurements);

                            // checks if there are more measurements as requested (maximum)
                            // if so, only the first measurements up to maximum are used.
                            if (allMeasurements.Count > maxResults)
                            {
                                // Keeps the first maxResults measurements in row order. With
                                // maxResults 0 the list ends up empty; a negative maxResults makes
                                // RemoveRange throw, and the last catch rewraps that as
                                // DatabaseException.
                                allMeasurements.RemoveRange(maxResults, allMeasurements.Count - maxResults);
                            }


                            // The result counts as valid only if every blob read matched its
                            // checksum and the decoder reports no manipulated data.
                            return new DatabaseResultList<IAnalogMeasurement>(allMeasurements,
                                                                              isChecksumValid &&
                                                                              (!decoder.ContainsManipulatedData));
                        }
                        catch (InvalidCastException ex)
                        {
                            // Every failure after the transaction starts is rolled back and
                            // rewrapped as DatabaseException.
                            transaction.Rollback();

                            throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                        }
                        catch (NpgsqlException ex)
                        {
                            transaction.Rollback();
                            throw new DatabaseException(PGResources.Txt_DatabaseError,
                                                            ex);
                        }
                        catch (DataException ex)
                        {
                            transaction.Rollback();
                            throw new DatabaseException(PGResources.Txt_DatabaseError,
                                                            ex);
                        }
                        catch(Exception ex)
                        {
                            // This catch takes any exception type not listed above it, such as a
                            // failure inside the decoder.
                            transaction.Rollback();
                            throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                        }
                    }
                }
                catch(NpgsqlException ex)
                {
                    // The outer handlers cover opening the connection and starting the
                    // transaction, before a rollback is possible.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
                catch(System.InvalidOperationException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// returns all digital measurements after the given stop id.
        /// If the given configuration or a compatible channel doesn't exist, the method returns an
        /// empty list.
        /// </summary>
        /// <exception cref="DatabaseException">will be thrown if a database error occurs</exception>
        /// <param name="configDatabaseId">from this configuration</param>
        /// <param name="channel">from this digital channel </param>
        /// <param name="digitalStopId">stop behind this measurement</param>
        /// <param name="maxResults">limits the maximum returned results, set to max results if every measurements shell be returned</param>
        /// <returns> the filtered digital measurements</returns>
        public DatabaseResultList<IDigitalMeasurement> GetDigitalMeasurements(long configDatabaseId, IChannel channel, long digitalStopId, int maxResults)
        {
            // config is filled through a first connection without a transaction that only looks up
            // the configuration; the measurement query runs on a second connection below.
            IConfiguration config;
            using (DatabaseConnection<NpgsqlConnection> connectionObject = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection connection = connectionObject.Open();
                    using (NpgsqlCommand cmd = connection.CreateCommand())
                    {
                        // The command is handed to the structural helper, which runs the
                        // configuration lookup on it.
                        DatabaseResultList<IConfiguration> result = PostgreStructuralDatabaseLayerHelper.GetConfiguration(configDatabaseId, cmd);
                        // Anything other than exactly one configuration returns an empty list that
                        // carries the lookup's own checksum flag.
                        if (result.Results.Count != 1)
                        {
                            return new DatabaseResultList<IDigitalMeasurement>(new List<IDigitalMeasurement>(), result.IsChecksumValid);
                        }
                        config = result.Results[0];
                    }
                }
                catch (NpgsqlException ex)
                {
                    // Only NpgsqlException is rewrapped in this first block; other exceptions from
                    // the lookup propagate unchanged.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }

            // The given channel is mapped onto the matching channel of the loaded configuration,
            // and that channel's DatabaseId is used in the query. With no match, the method
            // returns an empty list marked valid.
            IChannel compatibleChannel = DatabaseHelper.SearchCompatibleChannel(config, channel);
            if (compatibleChannel == null)
            {
                return new DatabaseResultList<IDigitalMeasurement>(new List<IDigitalMeasurement>(), true);
            }

            // The window starts one millisecond after the time the stop id maps to, for example
            // 10:00:00.001 for an id at 10:00:00.000. It runs to Period.AllDataAvailable.StopTime.
            DateTime pivtotDateTime = DatabaseHelper.LongToDateTime(digitalStopId).AddMilliseconds(1);
            IPeriod period = new Period(pivtotDateTime, Period.AllDataAvailable.StopTime);

            BlobDecoder decoder = new BlobDecoder();

            using (DatabaseConnection<NpgsqlConnection> connectionObject = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection connection = connectionObject.Open();
                    using (NpgsqlTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    using (NpgsqlCommand cmd = connection.CreateCommand())
                    {
                        cmd.Transaction = transaction;
                        try
                        {
                            // get the digital blobs
                            cmd.CommandText = PGResources.Sql_SelectDigitalValues;
                            cmd.CommandType = CommandType.Text;
                            cmd.Parameters.Add(new NpgsqlParameter("@digitalChannelRef", NpgsqlDbType.Bigint));
                            cmd.Parameters[0].Value = compatibleChannel.DatabaseId;
                            cmd.Parameters.Add(new NpgsqlParameter("@startTime", NpgsqlDbType.Timestamp));
                            cmd.Parameters[1].Value = period.StartTime;
                            cmd.Parameters.Add(new NpgsqlParameter("@stopTime", NpgsqlDbType.Timestamp));
                            cmd.Parameters[2].Value = period.StopTime;

                            // Unlike the analog path, every blob goes into this list whatever its
                            // checksum; a mismatch only clears isChecksumValid, and the values are
                            // not marked manipulated.
                            List<IBlob> blobList = new List<IBlob>();

                            // assume that the checksum is valid if there are no measurments
                            bool isChecksumValid = true;

                            int cumulatedValues = 0;

                            using (NpgsqlDataReader reader = cmd.ExecuteReader())
                            {
                                // read all returned blobs
                                while(reader.Read())
                                {
                                    DateTime blobStartTime = reader.GetDateTime(reader.GetOrdinal("startTime"));
                                    TimeSpan blobStartTimeOffset = new TimeSpan(reader.GetInt64(reader.GetOrdinal("startTimeOffset")));
                                    DateTime blobStopTime = reader.GetDateTime(reader.GetOrdinal("stopTime"));
                                    TimeSpan blobStopTimeOffset = new TimeSpan(reader.GetInt64(reader.GetOrdinal("stopTimeOffset")));
                                    Period blobPeriod = new Period(blobStartTime, blobStartTimeOffset, blobStopTime, blobStopTimeOffset);
                                    int blobValueCount = reader.GetInt32(reader.GetOrdinal("valueCount"));

                                    byte[] bytes = (byte[]) reader.GetValue(reader.GetOrdinal("value"));

                                    Blob blob = new Blob(blobPeriod, bytes, blobValueCount);
                                    blobList.Add(blob);

                                    int originalCrc = reader.GetInt32(reader.GetOrdinal("crc"));
                                    int actualCrc = Checksum.CalculateChecksum(blob);

                                    if (originalCrc != actualCrc)
                                    {
                                        isChecksumValid = false;
                                    }

                                    // blobList already holds the current blob, so on the first row
                                    // its count is 1 and that row's values are not summed,
                                    // matching the analog path's rule.
                                    if (blobList.Count > 1)
                                    {
                                        cumulatedValues += blobValueCount;
                                    }

                                    // NOTE: that this pretty efficient for breaking, although the database doesn't
                                    //       support returning a limited number of rows, so it returns everything.
                                    if (cumulatedValues > maxResults)
                                    {
                                        // The blob that crossed the limit is already in blobList;
                                        // the excess values are trimmed after decoding.
                                        break;
                                    }
                                }
                            }    

                            // now that our list is ready, we're able to decode it.
                            // --> decode = decompress
                            decoder.Decode(blobList, period, false);

                            // The cast requires DigitalMeasurements to be a
                            // List<IDigitalMeasurement>; otherwise an InvalidCastException is
                            // thrown and rewrapped below. RemoveRange then trims this list in
                            // place.
                            List<IDigitalMeasurement> digitalMeasurements = (List<IDigitalMeasurement>)decoder.DigitalMeasurements;

                            // test if there are more than we want (maximum)
                            if (digitalMeasurements.Count > maxResults)
                            {
                                // Keeps the first maxResults decoded measurements.
                                digitalMeasurements.RemoveRange(maxResults, digitalMeasurements.Count - maxResults);
                            }

                            // The flag reflects only the blob checksums; unlike the analog path,
                            // the decoder's manipulated-data state is not consulted.
                            return
                                new DatabaseResultList<IDigitalMeasurement>(
                                    (IList<IDigitalMeasurement>)digitalMeasurements, isChecksumValid);
                        }
                        catch (InvalidCastException ex)
                        {
                            // Each failure after the transaction starts is rolled back and
                            // rewrapped; the last catch takes any remaining exception type.
                            transaction.Rollback();

                            throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                        }
                        catch (NpgsqlException ex)
                        {
                            transaction.Rollback();
                            throw new DatabaseException(PGResources.Txt_DatabaseError,
                                                            ex);
                        }
                        catch (DataException ex)
                        {
                            transaction.Rollback();
                            throw new DatabaseException(PGResources.Txt_DatabaseError,
                                                            ex);
                        }
                        catch (Exception ex)
                        {
                            transaction.Rollback();
                            throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                        }
                    } 
                }
                catch (NpgsqlException ex)
                {
                    // These handlers cover opening the second connection and starting its
                    // transaction.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
                catch (System.InvalidOperationException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }
    }
}
