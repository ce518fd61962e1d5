/*
 * Writes analog and digital measurement series into Oracle as blobs, keeping only what BlobEncoder
 * reports as new or merged against the blobs already stored for a channel. Each public method runs
 * the same sequence inside one read-committed transaction: run a table lock statement, read the
 * channel's stored blobs for the span of the incoming measurements through a procedure returning a
 * cursor, insert the new blobs, update the merged ones, then commit. While writing, each method
 * tracks the earliest start and latest stop of every written blob and returns them as a
 * DatabaseIdInfo, or null when no blob was written. Connections come from one factory built in the
 * constructor, and Oracle and invalid-operation failures are rethrown as DatabaseException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Oracle.DataAccess.Client;

namespace Jalvirio.Fdm.Database.OracleAdapter
{
    /// <summary>
    /// Provides measurement layer for Oracle database.
    /// </summary>
    internal partial class OracleMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {
        #region Constants

        /// <summary>
        /// Connection timeout in seconds, as OracleConnectionStringBuilder.ConnectionTimeout takes
        /// it. It is applied only to the second creation delegate given to the factory; the first
        /// delegate uses the configured string unchanged.
        /// </summary>
        private const int CONNECTION_TIMEOUT = 3;

        #endregion

        #region Fields

        /// <summary>
        /// Source of every connection these methods open, shared by both store methods; each call
        /// creates, opens and disposes its own connection through it.
        /// </summary>
        private readonly DatabaseConnectionFactory<OracleConnection> _factory;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OracleMeasurementDatabaseLayer"/> class.
        /// </summary>
        /// <param name="connectionSetting">The connection setting.</param>
        internal OracleMeasurementDatabaseLayer(IDatabaseConnectionSetting connectionSetting)
        {
            // Two creation delegates are passed. One uses the configured string as is, and the
            // other rebuilds it with Connection Timeout set to 3 while keeping the other settings
            // of the original string. Both read connectionSetting.ConnectionString each time they
            // run, so the string is taken when a connection is created, not here.
            _factory = new DatabaseConnectionFactory<OracleConnection>(
                () => new OracleConnection(connectionSetting.ConnectionString),
                () => new OracleConnection(new OracleConnectionStringBuilder(connectionSetting.ConnectionString) { ConnectionTimeout = CONNECTION_TIMEOUT }.ConnectionString));
        }

        #endregion

        /// <summary>
        /// Reports the factory's flag; this class keeps no connection state of its own.
        /// </summary>
        internal bool IsConnectionOpened { get { return _factory.IsConnectionOpened; } }

        #region IMeasurementDatabaseLayer Members

        /// <summary>
        /// Stores new analog measurements (measurements tha are not already part of the database) to the database
        /// as <see cref="IBlob"/> objects.
        /// </summary>
        /// <param name="measurements">Analog measurement objects of same type that are to be transformed to blobs.
        /// Must not be <b>null</b>.</param>
        /// <param name="channel">Channel the measurements belong to. Must not be <b>null</b>.</param>
        /// <returns>The database ids of the all data available for given channel. Can be <b>null</b>.</returns>
        /// <exception cref="ArgumentNullException">Thrown if paramter <paramref name="measurements"/> is <b>null</b> or
        /// if parameter <paramref name="channel"/> is <b>null</b>.</exception>
        public DatabaseIdInfo StoreIfNewAnalogMeasurements(IList<IAnalogMeasurement> measurements, IChannel channel)
        {
            // Null checks come before the empty check, so a null list throws while an empty list
            // is accepted.
            if (measurements == null)
            {
                throw new ArgumentNullException("measurements");
            }
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            // An empty list returns null without opening a connection, the same value returned
            // when no blob was written.
            if (measurements.Count == 0)
            {
                return null;
            }

            // The read span is taken from the first and last elements only, so the list is
            // expected in ascending timestamp order. For stamps 10:00, 10:01 and 10:02 the stored
            // blobs are read for 10:00 to 10:02; an unordered list would give a different span.
            DateTime storageStartTime = measurements[0].Timestamp;
            DateTime storageStopTime = measurements[measurements.Count - 1].Timestamp;
            // Running bounds start inverted: the start holds AllDataAvailable's stop time and the
            // stop holds its start time, so the first written blob replaces both. If no blob is
            // written they keep these values, which the check after the connection block reads as
            // nothing written.
            DateTime allDataAvailableStartTimeLastLock = Period.AllDataAvailable.StopTime;
            DateTime allDataAvailableStopTimeLastLock = Period.AllDataAvailable.StartTime;
            // The connection is disposed when this block ends, whether the method returns normally
            // or throws.
            using (DatabaseConnection<OracleConnection> connection = _factory.Create(true))
            {
                try
                {
                    // Open and BeginTransaction sit inside the outer try, so Oracle or
                    // invalid-operation failures while connecting are wrapped too, not only those
                    // from the statements.
                    OracleConnection oracleConnection = connection.Open();
                    // All reads and writes below share this transaction, so the inserts and
                    // updates take effect together on Commit or are undone together on Rollback.
                    using (OracleTransaction transaction = oracleConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (OracleCommand command = oracleConnection.CreateCommand())
                        {
                            // Every statement here, the lock, the select, the inserts and the
                            // updates, is issued through this one command and so runs in the
                            // transaction.
                            command.Transaction = transaction;
                            try
                            {
                                // The lock statement from the resources runs first, as plain text
                                // with the command's default type. Reading and writing the blobs
                                // then happen after it within the same transaction.
                                command.CommandText = Properties.ORResources.Sql_LockAnalogValueTable;
                                command.ExecuteNonQuery();

                                // From here on the command stays a stored-procedure call; the
                                // insert and update loops reuse it.
                                command.CommandText = "selectAnalogValue";
                                command.CommandType = CommandType.StoredProcedure;
                                // Parameters are read back by index, so their Add order fixes
                                // positions 0 to 3. The channel id and the two timestamps bound
                                // the select, and the cursor is the output the adapter reads rows
                                // from.
                                command.Parameters.Add(new OracleParameter("analogChannelRefParam", OracleDbType.Int64));
                                command.Parameters[0].Value = channel.DatabaseId;
                                command.Parameters.Add(new OracleParameter("startTimeParam", OracleDbType.TimeStamp));
                                command.Parameters[1].Value = storageStartTime;
                                command.Parameters.Add(new OracleParameter("stopTimeParam", OracleDbType.TimeStamp));
                                command.Parameters[2].Value = storageStopTime;
                                command.Parameters.Add(new OracleParameter("outCursor", OracleDbType.RefCursor));
                                command.Parameters[3].Direction = ParameterDirection.Output;

                                // Holds the channel's stored blobs returned for the span. It stays
                                // empty when the procedure returns no rows or no table.
                                var dbBlobInformationList = new List<IBlob>();

                                using (DataSet dataSet = new DataSet())
                                {
                                    // Invariant locale keeps the DataSet's culture-dependent
                                    // behaviour the same whatever the thread's culture.
                                    dataSet.Locale = CultureInfo.InvariantCulture;
                                    using (OracleDataAdapter adapter = new OracleDataAdapter(command))
                                    {
                                        // Fill executes the procedure and copies the output
                                        // cursor's rows into the first table of the data set.
                                        adapter.Fill(dataSet);
                                    }

                                    // A fill that yields no table leaves the list empty, so
                                    // BlobEncoder then gets no stored blobs to compare with.
                                    if (dataSet.Tables.Count > 0)
                                    {
                                        foreach (DataRow row in dataSet.Tables[0].Rows)
                                        {
                                            // Each row becomes a Blob. Timestamps are cast
                                            // directly, and offsets are tick counts turned into
                                            // TimeSpans, so an offset column of 10000 becomes 1
                                            // millisecond. A null column makes the cast or
                                            // conversion throw, and that exception type is not one
                                            // the catches below wrap.
                                            DateTime blobStartTime = (DateTime)row["startTime"];
                                            var blobStartTimeOffset = new TimeSpan(Convert.ToInt64(row["startTimeOffset"],
                                                                                                   CultureInfo.InvariantCulture));
                                            DateTime blobStopTime = (DateTime)row["stopTime"];
                                            var blobStopTimeOffset = new TimeSpan(Convert.ToInt64(row["stopTimeOffset"], CultureInfo.InvariantCulture));
                                            var blobPeriod = new Period(blobStartTime, blobStartTimeOffset, blobStopTime, blobStopTimeOffset);

                                            // valueCount goes through Convert, so any numeric
                                            // column type is accepted; value must come back as a
                                            // byte array or the cast throws.
                                            int valueCount = Convert.ToInt32(row["valueCount"], CultureInfo.InvariantCulture);
                                            byte[] value = (byte[])row["value"];
                                            var dbBlob = new Blob(blobPeriod, value, valueCount);
                                            dbBlobInformationList.Add(dbBlob);
                                        }
                                    }
                                }

                                // BlobEncoder receives the incoming measurements and the stored
                                // blobs and supplies NewBlobs, written with insert, and
                                // MergedBlobs, written with update. The database is written only
                                // through these two loops.
                                var blobEncoder = new BlobEncoder(measurements, dbBlobInformationList);

                                // CommandType is still StoredProcedure from the select, so only
                                // the procedure name changes.
                                command.CommandText = "insertAnalogValue";
                                foreach (IBlob dbBlob in blobEncoder.NewBlobs)
                                {
                                    // Clearing is needed each pass because the command keeps the
                                    // previous call's parameters. Without it, new parameters would
                                    // be appended and the indexes below would point at stale
                                    // entries.
                                    command.Parameters.Clear();
                                    // Eight parameters in fixed order: channel, start time, start
                                    // offset in ticks, stop time, stop offset in ticks, value
                                    // count, the bytes sized to their length, and a checksum
                                    // computed from the blob being written.
                                    command.Parameters.Add(new OracleParameter("analogChannelRefParam", OracleDbType.Int64));
                                    command.Parameters[0].Value = channel.DatabaseId;
                                    command.Parameters.Add(new OracleParameter("startTimeParam", OracleDbType.TimeStamp));
                                    command.Parameters[1].Value = dbBlob.Period.StartTime;
                                    command.Parameters.Add(new OracleParameter("startTimeParamOffset", OracleDbType.Int64));
                                    command.Parameters[2].Value = dbBlob.Period.StartTimeOffset.Ticks;
                                    command.Parameters.Add(new OracleParameter("stopTimeParam", OracleDbType.TimeStamp));
                                    command.Parameters[3].Value = dbBlob.Period.StopTime;
                                    command.Parameters.Add(new OracleParameter("stopTimeParamOffset", OracleDbType.Int64));
                                    command.Parameters[4].Value = dbBlob.Period.StopTimeOffset.Ticks;
                                    command.Parameters.Add(new OracleParameter("valueCountParam", OracleDbType.Int32));
                                    command.Parameters[5].Value = dbBlob.ValueCount;
                                    command.Parameters.Add(new OracleParameter("valueParam", OracleDbType.Blob, dbBlob.Values.Length));
                                    command.Parameters[6].Value = dbBlob.Values;
                                    command.Parameters.Add(new OracleParameter("crcParam", OracleDbType.Int32));
                                    command.Parameters[7].Value = Checksum.CalculateChecksum(dbBlob);

                                    // One call per new blob; a failure here also rolls back every
                                    // earlier insert of this call.
                                    command.ExecuteNonQuery();

                                    // Widens the running bounds to cover this blob. After a blob
                                    // from 10:00 to 10:05 the bounds are 10:00 and 10:05, and a
                                    // later blob from 09:55 to 10:02 moves only the start to
                                    // 09:55.
                                    if (allDataAvailableStopTimeLastLock < dbBlob.Period.StopTime)
                                    {
                                        allDataAvailableStopTimeLastLock = dbBlob.Period.StopTime;
                                    }

                                    if (dbBlob.Period.StartTime < allDataAvailableStartTimeLastLock)
                                    {
                                        allDataAvailableStartTimeLastLock = dbBlob.Period.StartTime;
                                    }
                                }

                                // Updates reuse the same command and transaction and run only
                                // after all inserts.
                                command.CommandText = "updateAnalogValue";
                                foreach (IBlob dbBlob in blobEncoder.MergedBlobs)
                                {
                                    // Update takes seven parameters. Unlike insert it passes no
                                    // start offset, so the later positions shift down and the
                                    // checksum ends up at index 6.
                                    command.Parameters.Clear();
                                    command.Parameters.Add(new OracleParameter("analogChannelRefParam", OracleDbType.Int64));
                                    command.Parameters[0].Value = channel.DatabaseId;
                                    command.Parameters.Add(new OracleParameter("startTimeParam", OracleDbType.TimeStamp));
                                    command.Parameters[1].Value = dbBlob.Period.StartTime;
                                    command.Parameters.Add(new OracleParameter("stopTimeParam", OracleDbType.TimeStamp));
                                    command.Parameters[2].Value = dbBlob.Period.StopTime;
                                    command.Parameters.Add(new OracleParameter("stopTimeParamOffset", OracleDbType.Int64));
                                    command.Parameters[3].Value = dbBlob.Period.StopTimeOffset.Ticks;
                                    command.Parameters.Add(new OracleParameter("valueCountParam", OracleDbType.Int32));
                                    command.Parameters[4].Value = dbBlob.ValueCount;
                                    command.Parameters.Add(new OracleParameter("valueParam", OracleDbType.Blob, dbBlob.Values.Length));
                                    command.Parameters[5].Value = dbBlob.Values;
                                    command.Parameters.Add(new OracleParameter("crcParam", OracleDbType.Int32));
                                    command.Parameters[6].Value = Checksum.CalculateChecksum(dbBlob);

                                    // Merged blobs widen the same running bounds, so the returned
                                    // range covers inserted and updated blobs together.
                                    command.ExecuteNonQuery();

                                    if (allDataAvailableStopTimeLastLock < dbBlob.Period.StopTime)
                                    {
                                        allDataAvailableStopTimeLastLock = dbBlob.Period.StopTime;
                                    }

                                    if (dbBlob.Period.StartTime < allDataAvailableStartTimeLastLock)
                                    {
                                        allDataAvailableStartTimeLastLock = dbBlob.Period.StartTime;
                                    }
                                }
                                
                                // Commit runs only after every insert and update succeeded; under
                                // read-committed isolation, other sessions see none of them until
                                // then.
                                transaction.Commit();
                            }
                            catch (OracleException exception)
                            {
                                // Only OracleException triggers this explicit rollback; other
                                // exception types leave this block without it.
                                transaction.Rollback();

                                // The thrown exception is a DatabaseException, so the outer catch
                                // for OracleException does not catch it again.
                                throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, exception);
                            }
                        }
                    }
                }
                catch (OracleException exception)
                {
                    // Reached for Oracle failures outside the inner block, such as opening the
                    // connection, starting the transaction, or the rollback itself.
                    throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, exception);
                }
                catch (InvalidOperationException exception)
                {
                    // InvalidOperationException from anywhere inside, including the inner block,
                    // is wrapped with the same message.
                    throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, exception);
                }
            }
            
            // Both bounds must have moved off their starting values, which happens once at least
            // one blob was inserted or updated.
            if (allDataAvailableStartTimeLastLock != Period.AllDataAvailable.StopTime &&
                allDataAvailableStopTimeLastLock != Period.AllDataAvailable.StartTime)
            {
                // The start is moved back one millisecond before conversion, and the stop is
                // converted as is. A written range of 10:00:00.000 to 10:05:00.000 is reported as
                // 09:59:59.999 to 10:05:00.000, each turned into a long by DatabaseHelper.
                return new DatabaseIdInfo(DatabaseHelper.DateTimeToLong(allDataAvailableStartTimeLastLock.AddMilliseconds(-1)), DatabaseHelper.DateTimeToLong(allDataAvailableStopTimeLastLock));
            }

            // Null here means the encoder produced neither new nor merged blobs, so no blob was
            // written by this call.
            return null;
        }

        /// <summary>
        /// Stores new digital measurements (measurements tha are not already part of the database) to the database
        /// as <see cref="IBlob"/> objects.
        /// </summary>
        /// <param name="measurements">Digital measurement objects of same type that are to be transformed to blobs.
        /// Must not be <b>null</b>.</param>
        /// <param name="channel">Channel the measurements belong to. Must not be <b>null</b>.</param>
        /// <returns>The database ids of the all data available for given channel. Can be <b>null</b>.</returns>
        /// <exception cref="ArgumentNullException">Thrown if paramter <paramref name="measurements"/> is <b>null</b> or
        /// if parameter <paramref name="channel"/> is <b>null</b>.</exception>
        public DatabaseIdInfo StoreIfNewDigitalMeasurements(IList<IDigitalMeasurement> measurements, IChannel channel)
        {
            // Same argument rules as the analog method: null arguments throw, and an empty list
            // returns null without touching the database.
            if (measurements == null)
            {
                throw new ArgumentNullException("measurements");
            }
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            if (measurements.Count == 0)
            {
                return null;
            }

            // As in the analog path, the first and last timestamps bound the read of stored blobs,
            // so the list is expected in time order. The running bounds start from the same
            // inverted values.
            DateTime storageStartTime = measurements[0].Timestamp;
            DateTime storageStopTime = measurements[measurements.Count - 1].Timestamp;
            DateTime allDataAvailableStartTimeLastLock = Period.AllDataAvailable.StopTime;
            DateTime allDataAvailableStopTimeLastLock = Period.AllDataAvailable.StartTime;
            // Each call opens its own connection from the shared factory and does all its work in
            // one read-committed transaction.
            using (DatabaseConnection<OracleConnection> connection = _factory.Create(true))
            {
                try
                {
                    OracleConnection oracleConnection = connection.Open();
                    using (OracleTransaction transaction = oracleConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (OracleCommand command = oracleConnection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            try
                            {
                                // Runs the digital table's lock statement before reading, in the
                                // same order as the analog path: lock, select, insert, update,
                                // commit.
                                command.CommandText = Properties.ORResources.Sql_LockDigitalValueTable;
                                command.ExecuteNonQuery();

                                command.CommandText = "selectDigitalValue";
                                command.CommandType = CommandType.StoredProcedure;
                                // The digital procedures name the channel parameter
                                // digitalChannelRefParam; the other parameter names and positions
                                // match the analog ones.
                                command.Parameters.Add(new OracleParameter("digitalChannelRefParam", OracleDbType.Int64));
                                command.Parameters[0].Value = channel.DatabaseId;
                                command.Parameters.Add(new OracleParameter("startTimeParam", OracleDbType.TimeStamp));
                                command.Parameters[1].Value = storageStartTime;
                                command.Parameters.Add(new OracleParameter("stopTimeParam", OracleDbType.TimeStamp));
                                command.Parameters[2].Value = storageStopTime;
                                command.Parameters.Add(new OracleParameter("outCursor", OracleDbType.RefCursor));
                                command.Parameters[3].Direction = ParameterDirection.Output;

                                var dbBlobInformationList = new List<IBlob>();

                                using (DataSet dataSet = new DataSet())
                                {
                                    dataSet.Locale = CultureInfo.InvariantCulture;
                                    using (OracleDataAdapter adapter = new OracleDataAdapter(command))
                                    {
                                        adapter.Fill(dataSet);
                                    }

                                    if (dataSet.Tables.Count > 0)
                                    {
                                        // Rows are decoded as in the analog method: tick offsets
                                        // become TimeSpans, and each row becomes one Blob with its
                                        // period, bytes and value count.
                                        foreach (DataRow row in dataSet.Tables[0].Rows)
                                        {
                                            DateTime blobStartTime = (DateTime)row["startTime"];
                                            var blobStartTimeOffset = new TimeSpan(Convert.ToInt64(row["startTimeOffset"], CultureInfo.InvariantCulture));
                                            DateTime blobStopTime = (DateTime)row["stopTime"];
                                            var blobStopTimeOffset = new TimeSpan(Convert.ToInt64(row["stopTimeOffset"], CultureInfo.InvariantCulture));
                                            var blobPeriod = new Period(blobStartTime, blobStartTimeOffset, blobStopTime, blobStopTimeOffset);

                                            int valueCount = Convert.ToInt32(row["valueCount"], CultureInfo.InvariantCulture);
                                            byte[] value = (byte[])row["value"];
                                            var dbBlob = new Blob(blobPeriod, value, valueCount);
                                            dbBlobInformationList.Add(dbBlob);
                                        }
                                    }
                                }

                                // Digital measurements go through the same BlobEncoder, which
                                // yields the blobs to insert and to merge.
                                var blobEncoder = new BlobEncoder(measurements, dbBlobInformationList);

                                command.CommandText = "insertDigitalValue";
                                // The type is already StoredProcedure from the select; setting it
                                // here keeps the insert and update calls as procedure calls.
                                command.CommandType = CommandType.StoredProcedure;
                                foreach (IBlob dbBlob in blobEncoder.NewBlobs)
                                {
                                    // Parameters are rebuilt for each blob in the same eight-slot
                                    // order as the analog insert.
                                    command.Parameters.Clear();
                                    command.Parameters.Add(new OracleParameter("digitalChannelRefParam", OracleDbType.Int64));
                                    command.Parameters[0].Value = channel.DatabaseId;
                                    command.Parameters.Add(new OracleParameter("startTimeParam", OracleDbType.TimeStamp));
                                    command.Parameters[1].Value = dbBlob.Period.StartTime;
                                    command.Parameters.Add(new OracleParameter("startTimeParamOffset", OracleDbType.Int64));
                                    command.Parameters[2].Value = dbBlob.Period.StartTimeOffset.Ticks;
                                    command.Parameters.Add(new OracleParameter("stopTimeParam", OracleDbType.TimeStamp));
                                    command.Parameters[3].Value = dbBlob.Period.StopTime;
                                    command.Parameters.Add(new OracleParameter("stopTimeParamOffset", OracleDbType.Int64));
                                    command.Parameters[4].Value = dbBlob.Period.StopTimeOffset.Ticks;
                                    command.Parameters.Add(new OracleParameter("valueCountParam", OracleDbType.Int32));
                                    command.Parameters[5].Value = dbBlob.ValueCount;
                                    command.Parameters.Add(new OracleParameter("valueParam", OracleDbType.Blob, dbBlob.Values.Length));
                                    command.Parameters[6].Value = dbBlob.Values;
                                    command.Parameters.Add(new OracleParameter("crcParam", OracleDbType.Int32));
                                    command.Parameters[7].Value = Checksum.CalculateChecksum(dbBlob);

                                    command.ExecuteNonQuery();

                                    // Each inserted blob widens the running start and stop that
                                    // become the returned range.
                                    if (allDataAvailableStopTimeLastLock < dbBlob.Period.StopTime)
                                    {
                                        allDataAvailableStopTimeLastLock = dbBlob.Period.StopTime;
                                    }

                                    if (dbBlob.Period.StartTime < allDataAvailableStartTimeLastLock)
                                    {
                                        allDataAvailableStartTimeLastLock = dbBlob.Period.StartTime;
                                    }
                                }

                                command.CommandText = "updateDigitalValue";
                                foreach (IBlob dbBlob in blobEncoder.MergedBlobs)
                                {
                                    // The update again omits the start offset, so the checksum
                                    // sits at index 6.
                                    command.Parameters.Clear();
                                    command.Parameters.Add(new OracleParameter("digitalChannelRefParam", OracleDbType.Int64));
                                    command.Parameters[0].Value = channel.DatabaseId;
                                    command.Parameters.Add(new OracleParameter("startTimeParam", OracleDbType.TimeStamp));
                                    command.Parameters[1].Value = dbBlob.Period.StartTime;
                                    command.Parameters.Add(new OracleParameter("stopTimeParam", OracleDbType.TimeStamp));
                                    command.Parameters[2].Value = dbBlob.Period.StopTime;
                                    command.Parameters.Add(new OracleParameter("stopTimeParamOffset", OracleDbType.Int64));
                                    command.Parameters[3].Value = dbBlob.Period.StopTimeOffset.Ticks;
                                    command.Parameters.Add(new OracleParameter("valueCountParam", OracleDbType.Int32));
                                    command.Parameters[4].Value = dbBlob.ValueCount;
                                    command.Parameters.Add(new OracleParameter("valueParam", OracleDbType.Blob, dbBlob.Values.Length));
                                    command.Parameters[5].Value = dbBlob.Values;
                                    command.Parameters.Add(new OracleParameter("crcParam", OracleDbType.Int32));
                                    command.Parameters[6].Value = Checksum.CalculateChecksum(dbBlob);

                                    command.ExecuteNonQuery();

                                    // Updated blobs widen the same bounds as inserted ones.
                                    if (allDataAvailableStopTimeLastLock < dbBlob.Period.StopTime)
                                    {
                                        allDataAvailableStopTimeLastLock = dbBlob.Period.StopTime;
                                    }

                                    if (dbBlob.Period.StartTime < allDataAvailableStartTimeLastLock)
                                    {
                                        allDataAvailableStartTimeLastLock = dbBlob.Period.StartTime;
                                    }
                                }

                                // Commit makes all digital inserts and updates of this call take
                                // effect together.
                                transaction.Commit();
                            }
                            catch (OracleException exception)
                            {
                                // Rollback undoes every digital insert and update made in this
                                // call before the wrapped exception is thrown.
                                transaction.Rollback();

                                throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, exception);
                            }
                        }
                    }
                }
                catch (OracleException exception)
                {
                    // Failures opening the connection or starting the transaction are wrapped
                    // here, as in the analog method.
                    throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, exception);
                }
                catch (InvalidOperationException exception)
                {
                    throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, exception);
                }
            }

            // A range is returned only when some blob was written. The start is moved back one
            // millisecond, so 08:00:00.000 is reported as 07:59:59.999.
            if (allDataAvailableStartTimeLastLock != Period.AllDataAvailable.StopTime &&
                allDataAvailableStopTimeLastLock != Period.AllDataAvailable.StartTime)
            {
                return new DatabaseIdInfo(DatabaseHelper.DateTimeToLong(allDataAvailableStartTimeLastLock.AddMilliseconds(-1)), DatabaseHelper.DateTimeToLong(allDataAvailableStopTimeLastLock));
            }

            // When no blob was written the result is null, the same as for an empty input list.
            return null;
        }

        #endregion
    }
}
