/*
 * Reads stored analog or digital measurement blobs for a channel and period from Oracle, checks
 * each blob's CRC and decodes the blobs into measurements through an IBlobDecoder. Every public
 * overload ends in ReadMeasurements, passing a selector that takes the analog or digital results
 * from the decoder and an action that flags manipulated measurements. The overloads that take a
 * configuration id and a stop id first resolve the stored channel through SearchChannel, then read
 * everything after that stop time. The result flag is false when a blob fails its CRC or the
 * decoder reports manipulated data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.OracleAdapter.Properties;
using Oracle.DataAccess.Client;

namespace Jalvirio.Fdm.Database.OracleAdapter
{
    /// <summary>
    /// Reading the measurement blobs of the Oracle <see cref="IMeasurementDatabaseLayer" />, written after the
    /// SQL Server and PostgreSQL adapters' members of the same names.
    /// </summary>
    internal partial class OracleMeasurementDatabaseLayer
    {
        /// <summary>
        /// int.MaxValue as the limit means the value count never passes it, so every blob in the
        /// period is read with the caller's decoder.
        /// </summary>
        public DatabaseResultList<IAnalogMeasurement> GetAnalogMeasurements(IChannel channel, IPeriod period, IBlobDecoder decoder)
        {
            return ReadMeasurements(channel, period, decoder, int.MaxValue, d => d.AnalogMeasurements, m => m.MeasurementType |= MeasurementType.Manipulated);
        }

        public DatabaseResultList<IAnalogMeasurement> GetAnalogMeasurements(IChannel channel, IPeriod period, int maxResults)
        {
            // A new BlobDecoder is created for each call, so nothing decoded in an earlier call
            // carries over.
            return ReadMeasurements(channel, period, new BlobDecoder(), maxResults, d => d.AnalogMeasurements, m => m.MeasurementType |= MeasurementType.Manipulated);
        }

        /// <summary>
        /// The stop id is turned into a time and the period starts 1 ms later, so the measurement
        /// at that stop time is not returned again, and it runs to
        /// Period.AllDataAvailable.StopTime.
        /// </summary>
        public DatabaseResultList<IAnalogMeasurement> GetAnalogMeasurements(long configDatabaseId, IChannel channel, long analogStopId, int maxResults)
        {
            IChannel dbChannel;
            if (!SearchChannel(configDatabaseId, channel, out dbChannel))
            {
                // When the channel is not resolved the list is empty, and it is marked valid
                // unless the configuration lookup reported an invalid checksum, in which case
                // dbChannel is null.
                return new DatabaseResultList<IAnalogMeasurement>(new List<IAnalogMeasurement>(), dbChannel != null);
            }
            var period = new Period(DatabaseHelper.LongToDateTime(analogStopId).AddMilliseconds(1), Period.AllDataAvailable.StopTime);
            // The read uses the stored channel, whose DatabaseId drives the query, not the
            // caller's channel.
            return GetAnalogMeasurements(dbChannel, period, maxResults);
        }

        public DatabaseResultList<IDigitalMeasurement> GetDigitalMeasurements(IChannel channel, IPeriod period, IBlobDecoder decoder)
        {
            return ReadMeasurements(channel, period, decoder, int.MaxValue, d => d.DigitalMeasurements, m => m.MeasurementType |= MeasurementType.Manipulated);
        }

        public DatabaseResultList<IDigitalMeasurement> GetDigitalMeasurements(IChannel channel, IPeriod period, int maxResults)
        {
            return ReadMeasurements(channel, period, new BlobDecoder(), maxResults, d => d.DigitalMeasurements, m => m.MeasurementType |= MeasurementType.Manipulated);
        }

        /// <summary>
        /// Digital counterpart of the analog stop-id overload, with the same 1 ms offset and the
        /// same empty-result rules.
        /// </summary>
        public DatabaseResultList<IDigitalMeasurement> GetDigitalMeasurements(long configDatabaseId, IChannel channel, long digitalStopId, int maxResults)
        {
            IChannel dbChannel;
            if (!SearchChannel(configDatabaseId, channel, out dbChannel))
            {
                return new DatabaseResultList<IDigitalMeasurement>(new List<IDigitalMeasurement>(), dbChannel != null);
            }
            var period = new Period(DatabaseHelper.LongToDateTime(digitalStopId).AddMilliseconds(1), Period.AllDataAvailable.StopTime);
            return GetDigitalMeasurements(dbChannel, period, maxResults);
        }

        /// <summary>
        /// Finds the stored channel of the configuration that matches the channel. False when there is none;
        /// then dbChannel is null only when the configuration's checksum is invalid.
        /// </summary>
        private bool SearchChannel(long configDatabaseId, IChannel channel, out IChannel dbChannel)
        {
            // Uses its own connection, separate from the one the following read opens.
            using (DatabaseConnection<OracleConnection> connection = _factory.Create(true))
            {
                try
                {
                    using (OracleCommand command = connection.Open().CreateCommand())
                    {
                        DatabaseResultList<IConfiguration> configurations = OracleStructuralDatabaseLayerHelper.GetConfiguration(configDatabaseId, command);
                        // Anything but exactly one configuration counts as not found; zero rows
                        // with a valid checksum give dbChannel = channel and false, so the caller
                        // returns an empty list marked valid.
                        if (configurations.Results.Count != 1)
                        {
                            dbChannel = configurations.IsChecksumValid ? channel : null;
                            return false;
                        }
                        dbChannel = DatabaseHelper.SearchCompatibleChannel(configurations.Results[0], channel);
                        // With no compatible channel in the configuration, the caller's channel is
                        // handed back non-null, so the caller's empty result stays marked valid.
                        if (dbChannel == null)
                        {
                            dbChannel = channel;
                            return false;
                        }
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
        /// The measurements selector chooses which decoder output is collected, and markManipulated
        /// flags measurements that come from a blob whose CRC fails.
        /// </summary>
        private DatabaseResultList<T> ReadMeasurements<T>(IChannel channel, IPeriod period, IBlobDecoder decoder, int maxResults,
            Func<IBlobDecoder, IEnumerable<T>> measurements, Action<T> markManipulated)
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

            using (DatabaseConnection<OracleConnection> connection = _factory.Create(true))
            {
                try
                {
                    using (OracleCommand command = connection.Open().CreateCommand())
                    {
                        // The channel kind picks both the stored procedure and the name of its
                        // channel parameter; parameters are added in the order channel id, start,
                        // stop, output cursor.
                        command.CommandText = channel.IsAnalog ? "selectAnalogValue" : "selectDigitalValue";
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.Add(new OracleParameter(channel.IsAnalog ? "analogChannelRefParam" : "digitalChannelRefParam", OracleDbType.Int64));
                        command.Parameters[0].Value = channel.DatabaseId;
                        command.Parameters.Add(new OracleParameter("startTimeParam", OracleDbType.TimeStamp));
                        command.Parameters[1].Value = period.StartTime;
                        command.Parameters.Add(new OracleParameter("stopTimeParam", OracleDbType.TimeStamp));
                        command.Parameters[2].Value = period.StopTime;
                        command.Parameters.Add(new OracleParameter("outCursor", OracleDbType.RefCursor));
                        command.Parameters[3].Direction = ParameterDirection.Output;

                        using (var dataSet = new DataSet())
                        {
                            dataSet.Locale = CultureInfo.InvariantCulture;
                            using (var dataAdapter = new OracleDataAdapter(command))
                            {
                                dataAdapter.Fill(dataSet);
                            }

                            var blobs = new List<IBlob>();
                            var list = new List<T>();
                            bool isChecksumValid = true;
                            int numberValues = 0;
                            // When no table comes back the loop is skipped, and the final decode
                            // runs on an empty blob list.
                            if (dataSet.Tables.Count > 0)
                            {
                                foreach (DataRow row in dataSet.Tables[0].Rows)
                                {
                                    // The stored offsets are read as tick counts for TimeSpan and
                                    // combined with the start and stop times into the blob's
                                    // period.
                                    var blobPeriod = new Period((DateTime)row["startTime"], new TimeSpan(Convert.ToInt64(row["startTimeOffset"], CultureInfo.InvariantCulture)),
                                        (DateTime)row["stopTime"], new TimeSpan(Convert.ToInt64(row["stopTimeOffset"], CultureInfo.InvariantCulture)));
                                    int valueCount = Convert.ToInt32(row["valueCount"], CultureInfo.InvariantCulture);
                                    var blob = new Blob(blobPeriod, (byte[])row["value"], valueCount);

                                    // Valid blobs are batched. A blob with a bad CRC first forces
                                    // the batch collected so far to be decoded, keeping earlier
                                    // measurements ahead of it, and is then decoded alone with
                                    // each of its measurements marked Manipulated.
                                    if (Convert.ToInt32(row["crc"], CultureInfo.InvariantCulture) != Checksum.CalculateChecksum(blob))
                                    {
                                        isChecksumValid = false;
                                        decoder.Decode(blobs, period, true);
                                        list.AddRange(measurements(decoder));
                                        blobs.Clear();
                                        decoder.Decode(blob, period, true);
                                        foreach (T measurement in measurements(decoder))
                                        {
                                            markManipulated(measurement);
                                            list.Add(measurement);
                                        }
                                    }
                                    else
                                    {
                                        blobs.Add(blob);
                                    }

                                    // Counts stored values, not decoded ones, and stops once the
                                    // count passes maxResults; with maxResults 100 and blobs of 60
                                    // values, 60 continues and 120 breaks, so at most one blob
                                    // past the limit is read.
                                    numberValues += valueCount;
                                    if (numberValues > maxResults)
                                    {
                                        break;
                                    }
                                }
                            }

                            // Decodes the remaining batch, then cuts the list's tail down to
                            // maxResults, for example from 120 entries to 100.
                            decoder.Decode(blobs, period, true);
                            list.AddRange(measurements(decoder));
                            if (list.Count > maxResults)
                            {
                                list.RemoveRange(maxResults, list.Count - maxResults);
                            }
                            // Validity combines the CRC result with the decoder's
                            // ContainsManipulatedData as it stands after this final Decode call.
                            return new DatabaseResultList<T>(list, isChecksumValid && !decoder.ContainsManipulatedData);
                        }
                    }
                }
                catch (OracleException ex)
                {
                    // Oracle errors from opening, executing or filling are wrapped as
                    // DatabaseException, as are invalid-operation errors below; other exceptions
                    // pass through unchanged.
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
