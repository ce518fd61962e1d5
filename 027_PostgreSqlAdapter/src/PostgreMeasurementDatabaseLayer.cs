/*
 * Merges analog or digital measurement lists into per-channel blob rows in PostgreSQL and reports
 * the time span that changed. Each store call takes a connection from the shared factory and
 * starts a serializable transaction. It then runs a lock statement and reads the blobs for the
 * measurements' time range into Blob objects, which it hands with the measurements to a
 * BlobEncoder. The encoder's new blobs are inserted and its merged blobs updated through stored
 * procedures in that same transaction, while the earliest start and latest stop written are
 * tracked. After commit those two times become the returned DatabaseIdInfo, or null when nothing
 * was written.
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

using Npgsql;
using NpgsqlTypes;

namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
{
    internal partial class PostgreMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {
        /// <summary>
        /// Seconds passed as the Npgsql connection-open Timeout in the second connection string the
        /// constructor builds.
        /// </summary>
        private const int OPEN_TIMEOUT = 3;

        /// <summary>
        /// Shared by both store methods and IsConnectionOpened; each store call gets its own
        /// DatabaseConnection from it through Create and disposes it before returning.
        /// </summary>
        private readonly DatabaseConnectionFactory<NpgsqlConnection> _factory;

        /// <summary>
        /// Gives the factory two connection builders from the same setting. One uses the connection
        /// string unchanged. The other reparses it through NpgsqlConnectionStringBuilder and sets
        /// Timeout to OPEN_TIMEOUT, which overrides any timeout the setting's string carried. Which
        /// builder a Create call uses is decided inside the factory.
        /// </summary>
        internal PostgreMeasurementDatabaseLayer(IDatabaseConnectionSetting connectionSetting)
        {
            _factory = new DatabaseConnectionFactory<NpgsqlConnection>(
                () => new NpgsqlConnection(connectionSetting.ConnectionString),
                () => new NpgsqlConnection(new NpgsqlConnectionStringBuilder(connectionSetting.ConnectionString)
                {
                    Timeout = OPEN_TIMEOUT
                }.ConnectionString));
        }

        /// <summary>
        /// Passes the factory's connection state through as is; the class holds no other state
        /// besides the factory.
        /// </summary>
        internal bool IsConnectionOpened
        {
            get { return _factory.IsConnectionOpened; }
        }

        #region IMeasurementDatabaseLayer Members

        /// <summary>
        /// Null arguments throw ArgumentNullException, and an empty list returns null without
        /// opening a connection. Npgsql and invalid-operation failures surface as DatabaseException
        /// carrying the resource error text and the original exception.
        /// </summary>
        public DatabaseIdInfo StoreIfNewAnalogMeasurements(IList<IAnalogMeasurement> measurements, IChannel channel)
        {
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

            // Collect information about the array that will be sent to the database
            DateTime beginTime = measurements[0].Timestamp;
            // Only the first and last timestamps bound the select, so the list is taken to be in
            // ascending timestamp order.
            DateTime endTime = measurements[measurements.Count - 1].Timestamp;
            // minModTime starts at Period.AllDataAvailable.StartTime and is raised to the latest
            // StopTime written. maxModTime starts at Period.AllDataAvailable.StopTime and is
            // lowered to the earliest StartTime written. Despite the names, minModTime ends as the
            // upper bound of the change and maxModTime as the lower bound.
            DateTime minModTime = Period.AllDataAvailable.StartTime;
            DateTime maxModTime = Period.AllDataAvailable.StopTime;

            // The using disposes the connection wrapper on every path, including the
            // DatabaseException rethrows below.
            using (DatabaseConnection<NpgsqlConnection> dbCon = _factory.Create(true))
            {
                try
                {
                    // Opening happens inside the outer try, so a failure here is wrapped as
                    // DatabaseException like the rest.
                    NpgsqlConnection databaseConnection = dbCon.Open();

                    // Serializable isolation keeps the select and the later inserts and updates
                    // consistent as one unit. A conflicting concurrent transaction makes one side
                    // fail with an NpgsqlException, which the handlers below turn into a
                    // DatabaseException.
                    using (NpgsqlTransaction transaction = databaseConnection.BeginTransaction(System.Data.IsolationLevel.Serializable))
                    {
                        using (NpgsqlCommand command = databaseConnection.CreateCommand())
                        {
                            // Every statement below runs through this one command, so it is bound
                            // to the transaction before the first execute.
                            command.Transaction = transaction;

                            // This inner try exists so an NpgsqlException from any statement rolls
                            // the transaction back before being wrapped.
                            try
                            {
                                // The resource lock statement runs first in the transaction.
                                // PostgreSQL holds any lock it takes until commit or rollback, so
                                // the lock covers the read and all writes that follow.
                                command.CommandText = Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.PGResources.Sql_LockAnalogValue;
                                command.ExecuteNonQuery();


                                // Select blobs from the database that are affected by merging all new measurements
                                // The select statement is done this way to take the least number of blobs, also for
                                // existing blobs, into account
                                command.CommandText = Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.PGResources.Sql_SelectAnalogValues;
                                // Set explicitly because the same command object switches to
                                // StoredProcedure further down.
                                command.CommandType = CommandType.Text;

                                // Create input parameters
                                command.Parameters.Add(new NpgsqlParameter("@analogChannelRef", NpgsqlDbType.Bigint));
                                // Values are assigned by index, so the add order must stay channel
                                // id, then the first and the last measurement timestamp.
                                command.Parameters[0].Value = channel.DatabaseId;
                                command.Parameters.Add(new NpgsqlParameter("@startTime", NpgsqlDbType.Timestamp));
                                command.Parameters[1].Value = beginTime;
                                command.Parameters.Add(new NpgsqlParameter("@stopTime", NpgsqlDbType.Timestamp));
                                command.Parameters[2].Value = endTime;

                                // Holds every row of the select as a Blob; it stays empty when the
                                // select returns no rows.
                                var existingBlobs = new List<IBlob>();
                                // InvariantCulture fixes the DataSet locale independent of the
                                // current thread's culture.
                                using (var dataSet = new DataSet { Locale = CultureInfo.InvariantCulture })
                                {
                                    using (var adapter = new NpgsqlDataAdapter(command))
                                    {
                                        // Fill executes the select through the command, which
                                        // still carries the transaction, so the read happens
                                        // inside it.
                                        adapter.Fill(dataSet);
                                    }

                                    // Without a result table nothing is added, and the encoder
                                    // receives an empty list of existing blobs.
                                    if (dataSet.Tables.Count > 0)
                                    {
                                        foreach (DataRow row in dataSet.Tables[0].Rows)
                                        {
                                            // Each column is unboxed to an exact type, so the
                                            // select must return non-null timestamp, bigint,
                                            // integer and bytea values under these names. Offsets
                                            // come back as tick counts; for example 36000000000
                                            // becomes a one-hour TimeSpan.
                                            var startTime = (DateTime)row["startTime"];
                                            var startTimeOffset = new TimeSpan((long)row["startTimeOffset"]);
                                            var stopTime = (DateTime)row["stopTime"];
                                            var stopTimeOffset = new TimeSpan((long)row["stopTimeOffset"]);
                                            var valueCount = (int)row["valueCount"];
                                            var period = new Period(startTime, startTimeOffset, stopTime, stopTimeOffset);
                                            var values = (byte[])row["value"];

                                            // The stored value count travels with the bytes into
                                            // the Blob.
                                            var blob = new Blob(period, values, valueCount);
                                            existingBlobs.Add(blob);
                                        }
                                    }
                                }

                                // The encoder gets the new measurements together with the existing
                                // blobs. Below, its NewBlobs are inserted and its MergedBlobs
                                // updated.
                                var encoder = new BlobEncoder(measurements, existingBlobs);

                                // Create command used for new blobs
                                command.CommandText = "insertAnalogValue";
                                // From here the command text names a stored procedure, and the
                                // parameter names drop the @ prefix used by the text query.
                                command.CommandType = CommandType.StoredProcedure;
                                // Each new blob is one insertAnalogValue call within the same
                                // transaction.
                                foreach (IBlob blob in encoder.NewBlobs)
                                {
                                    // Clearing first removes the select's three parameters on the
                                    // first pass and the previous blob's eight later on. This
                                    // keeps indexes 0 to 7 pointing at this call's list.
                                    command.Parameters.Clear();
                                    command.Parameters.Add(new NpgsqlParameter("analogChannelRef", NpgsqlDbType.Bigint));
                                    command.Parameters[0].Value = channel.DatabaseId;
                                    command.Parameters.Add(new NpgsqlParameter("startTime", NpgsqlDbType.Timestamp));
                                    command.Parameters[1].Value = blob.Period.StartTime;
                                    command.Parameters.Add(new NpgsqlParameter("startTimeOffset", NpgsqlDbType.Bigint));
                                    // Offsets are written as tick counts in bigint columns, the
                                    // same form the select turns back into TimeSpan.
                                    command.Parameters[2].Value = blob.Period.StartTimeOffset.Ticks;
                                    command.Parameters.Add(new NpgsqlParameter("stopTime", NpgsqlDbType.Timestamp));
                                    command.Parameters[3].Value = blob.Period.StopTime;
                                    command.Parameters.Add(new NpgsqlParameter("stopTimeOffset", NpgsqlDbType.Bigint));
                                    command.Parameters[4].Value = blob.Period.StopTimeOffset.Ticks;
                                    command.Parameters.Add(new NpgsqlParameter("valueCount", NpgsqlDbType.Integer));
                                    command.Parameters[5].Value = blob.ValueCount;
                                    command.Parameters.Add(new NpgsqlParameter("blob", NpgsqlDbType.Bytea));
                                    // Size is set to the byte length of the encoded values.
                                    command.Parameters[6].Size = blob.Values.Length;
                                    command.Parameters[6].Value = blob.Values;
                                    command.Parameters.Add(new NpgsqlParameter("checksum", NpgsqlDbType.Integer));
                                    // A checksum computed from the blob is stored with it.
                                    command.Parameters[7].Value = Checksum.CalculateChecksum(blob);
                                    command.ExecuteNonQuery();

                                    // Tracks the latest StopTime written. For example, blobs
                                    // 10:00–10:05 then 10:05–10:10 leave minModTime at 10:10.
                                    if (minModTime < blob.Period.StopTime)
                                    {
                                        minModTime = blob.Period.StopTime;

                                    }
                                    // Tracks the earliest StartTime written; in the same example
                                    // maxModTime ends at 10:00.
                                    if (blob.Period.StartTime < maxModTime)
                                    {
                                        maxModTime = blob.Period.StartTime;
                                    }
                                }

                                // Create command used for updating existing blobs
                                command.CommandText = "updateAnalogValue";
                                // Unlike the insert, updateAnalogValue takes seven parameters with
                                // no start offset. It gets the channel, the start time, the stop
                                // time with its offset, the count, the bytes and the checksum.
                                command.CommandType = CommandType.StoredProcedure;
                                // Merged blobs count toward the changed span too, because their
                                // contents are rewritten.
                                foreach (IBlob blob in encoder.MergedBlobs)
                                {
                                    // Cleared again so the last insert's eight parameters do not
                                    // sit ahead of these seven.
                                    command.Parameters.Clear();
                                    command.Parameters.Add(new NpgsqlParameter("analogChannelRef", NpgsqlDbType.Bigint));
                                    command.Parameters[0].Value = channel.DatabaseId;
                                    command.Parameters.Add(new NpgsqlParameter("startTime", NpgsqlDbType.Timestamp));
                                    command.Parameters[1].Value = blob.Period.StartTime;
                                    command.Parameters.Add(new NpgsqlParameter("stopTime", NpgsqlDbType.Timestamp));
                                    command.Parameters[2].Value = blob.Period.StopTime;
                                    command.Parameters.Add(new NpgsqlParameter("stopTimeOffset", NpgsqlDbType.Bigint));
                                    command.Parameters[3].Value = blob.Period.StopTimeOffset.Ticks;
                                    command.Parameters.Add(new NpgsqlParameter("valueCount", NpgsqlDbType.Integer));
                                    command.Parameters[4].Value = blob.ValueCount;
                                    command.Parameters.Add(new NpgsqlParameter("blob", NpgsqlDbType.Bytea));
                                    command.Parameters[5].Size = blob.Values.Length;
                                    command.Parameters[5].Value = blob.Values;
                                    command.Parameters.Add(new NpgsqlParameter("checksum", NpgsqlDbType.Integer));
                                    command.Parameters[6].Value = Checksum.CalculateChecksum(blob);
                                    command.ExecuteNonQuery();

                                    // Same span tracking as for new blobs, so the result covers
                                    // inserts and updates together.
                                    if (minModTime < blob.Period.StopTime)
                                    {
                                        minModTime = blob.Period.StopTime;

                                    }
                                    if (blob.Period.StartTime < maxModTime)
                                    {
                                        maxModTime = blob.Period.StartTime;
                                    }
                                }

                                // Commit is reached only after every insert and update succeeded.
                                // An NpgsqlException earlier leaves all of them uncommitted.
                                transaction.Commit();
                            }
                            catch (NpgsqlException ex)
                            {
                                // Undoes every insert and update made by this call. The error is
                                // then rethrown as DatabaseException with the Npgsql exception
                                // kept as inner exception.
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.PGResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (NpgsqlException ex)
                {
                    // Catches Npgsql failures raised outside the inner try, such as while opening
                    // the connection or beginning the transaction.
                    throw new DatabaseException(Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.PGResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    // An InvalidOperationException from anywhere in the block is wrapped the same
                    // way. The inner handler does not catch it, so no explicit Rollback call
                    // precedes it.
                    throw new DatabaseException(Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.PGResources.Txt_DatabaseError, ex);
                }
            }

            // Without a written blob, both variables keep their initial values and the method
            // returns null.
            if (minModTime != Period.AllDataAvailable.StartTime && maxModTime != Period.AllDataAvailable.StopTime)
            {
                // The lower bound is moved one millisecond earlier, and both bounds are converted
                // through DatabaseHelper.DateTimeToLong. With the example above, the result is
                // built from 09:59:59.999 and 10:10.
                return new DatabaseIdInfo(DatabaseHelper.DateTimeToLong(maxModTime.AddMilliseconds(-1)), DatabaseHelper.DateTimeToLong(minModTime));
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Follows the analog method step for step, using the digital lock, select and stored
        /// procedures and the digitalChannelRef parameter name. Argument checks, the null result
        /// for an empty list and the error wrapping are the same.
        /// </summary>
        public DatabaseIdInfo StoreIfNewDigitalMeasurements(IList<IDigitalMeasurement> measurements, IChannel channel)
        {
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

            // Collect information about the array that will be sent to the database
            DateTime minModTime = Period.AllDataAvailable.StartTime;
            DateTime maxModTime = Period.AllDataAvailable.StopTime;
            // Only the first and last timestamps bound the select, so this list is also taken to
            // be in ascending timestamp order.
            DateTime beginTime = measurements[0].Timestamp;
            DateTime endTime = measurements[measurements.Count - 1].Timestamp;

            using (DatabaseConnection<NpgsqlConnection> dbCon = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection databaseConnection = dbCon.Open();

                    // Serializable isolation, as for analog values, keeps the read and the writes
                    // consistent as one unit.
                    using (NpgsqlTransaction transaction = databaseConnection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (NpgsqlCommand command = databaseConnection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                // The digital lock statement runs first and is held until commit
                                // or rollback.
                                command.CommandText = Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.PGResources.Sql_LockDigitalValue;
                                command.ExecuteNonQuery();

                                // Select blobs from the database that are affected by merging all new measurements
                                // The select statement is done this way to take the least number of blobs, also for
                                // existing blobs, into account
                                command.CommandText = Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.PGResources.Sql_SelectDigitalValues;
                                // Set explicitly because the command switches to StoredProcedure
                                // after the read.
                                command.CommandType = CommandType.Text;

                                // Create input parameters
                                command.Parameters.Add(new NpgsqlParameter("@digitalChannelRef", NpgsqlDbType.Bigint));
                                // Index assignment relies on the add order: channel id, then the
                                // first and the last timestamp.
                                command.Parameters[0].Value = channel.DatabaseId;
                                command.Parameters.Add(new NpgsqlParameter("@startTime", NpgsqlDbType.Timestamp));
                                command.Parameters[1].Value = beginTime;
                                command.Parameters.Add(new NpgsqlParameter("@stopTime", NpgsqlDbType.Timestamp));
                                command.Parameters[2].Value = endTime;

                                var existingBlobs = new List<IBlob>();
                                using (var dataSet = new DataSet { Locale = CultureInfo.InvariantCulture })
                                {
                                    using (var adapter = new NpgsqlDataAdapter(command))
                                    {
                                        // Runs the select inside the transaction through the bound
                                        // command.
                                        adapter.Fill(dataSet);
                                    }

                                    if (dataSet.Tables.Count > 0)
                                    {
                                        foreach (DataRow row in dataSet.Tables[0].Rows)
                                        {
                                            // Same exact-type unboxing as for analog rows; offsets
                                            // are rebuilt from tick counts.
                                            var startTime = (DateTime)row["startTime"];
                                            var startTimeOffset = new TimeSpan((long)row["startTimeOffset"]);
                                            var stopTime = (DateTime)row["stopTime"];
                                            var stopTimeOffset = new TimeSpan((long)row["stopTimeOffset"]);
                                            var valueCount = (int)row["valueCount"];
                                            var period = new Period(startTime, startTimeOffset, stopTime, stopTimeOffset);
                                            var values = (byte[])row["value"];

                                            var blob = new Blob(period, values, valueCount);
                                            existingBlobs.Add(blob);
                                        }
                                    }
                                }

                                // The same BlobEncoder is used with digital measurements and the
                                // existing digital blobs.
                                var encoder = new BlobEncoder(measurements, existingBlobs);

                                // Create command used for new blobs
                                command.CommandText = "insertDigitalValue";
                                // Stored procedure mode; parameter names drop the @ prefix from
                                // here on.
                                command.CommandType = CommandType.StoredProcedure;
                                foreach (IBlob blob in encoder.NewBlobs)
                                {
                                    // Clearing drops the select's parameters, or the previous
                                    // blob's, before building this call's eight.
                                    command.Parameters.Clear();
                                    command.Parameters.Add(new NpgsqlParameter("digitalChannelRef", NpgsqlDbType.Bigint));
                                    command.Parameters[0].Value = channel.DatabaseId;
                                    command.Parameters.Add(new NpgsqlParameter("startTime", NpgsqlDbType.Timestamp));
                                    command.Parameters[1].Value = blob.Period.StartTime;
                                    command.Parameters.Add(new NpgsqlParameter("startTimeOffset", NpgsqlDbType.Bigint));
                                    command.Parameters[2].Value = blob.Period.StartTimeOffset.Ticks;
                                    command.Parameters.Add(new NpgsqlParameter("stopTime", NpgsqlDbType.Timestamp));
                                    command.Parameters[3].Value = blob.Period.StopTime;
                                    command.Parameters.Add(new NpgsqlParameter("stopTimeOffset", NpgsqlDbType.Bigint));
                                    command.Parameters[4].Value = blob.Period.StopTimeOffset.Ticks;
                                    command.Parameters.Add(new NpgsqlParameter("valueCount", NpgsqlDbType.Integer));
                                    command.Parameters[5].Value = blob.ValueCount;
                                    command.Parameters.Add(new NpgsqlParameter("blob", NpgsqlDbType.Bytea));
                                    command.Parameters[6].Size = blob.Values.Length;
                                    command.Parameters[6].Value = blob.Values;
                                    command.Parameters.Add(new NpgsqlParameter("checksum", NpgsqlDbType.Integer));
                                    // A checksum of the blob is stored alongside it.
                                    command.Parameters[7].Value = Checksum.CalculateChecksum(blob);
                                    command.ExecuteNonQuery();

                                    // Raises minModTime to the latest StopTime written.
                                    if (minModTime < blob.Period.StopTime)
                                    {
                                        minModTime = blob.Period.StopTime;

                                    }
                                    // Lowers maxModTime to the earliest StartTime written.
                                    if (blob.Period.StartTime < maxModTime)
                                    {
                                        maxModTime = blob.Period.StartTime;
                                    }
                                }

                                // Create command used for updating existing blobs
                                command.CommandText = "updateDigitalValue";
                                // Updates use seven parameters with no start offset, as in the
                                // analog update.
                                command.CommandType = CommandType.StoredProcedure;
                                foreach (IBlob blob in encoder.MergedBlobs)
                                {
                                    // Cleared so no insert parameters remain ahead of these seven.
                                    command.Parameters.Clear();
                                    command.Parameters.Add(new NpgsqlParameter("digitalChannelRef", NpgsqlDbType.Bigint));
                                    command.Parameters[0].Value = channel.DatabaseId;
                                    command.Parameters.Add(new NpgsqlParameter("startTime", NpgsqlDbType.Timestamp));
                                    command.Parameters[1].Value = blob.Period.StartTime;
                                    command.Parameters.Add(new NpgsqlParameter("stopTime", NpgsqlDbType.Timestamp));
                                    command.Parameters[2].Value = blob.Period.StopTime;
                                    command.Parameters.Add(new NpgsqlParameter("stopTimeOffset", NpgsqlDbType.Bigint));
                                    command.Parameters[3].Value = blob.Period.StopTimeOffset.Ticks;
                                    command.Parameters.Add(new NpgsqlParameter("valueCount", NpgsqlDbType.Integer));
                                    command.Parameters[4].Value = blob.ValueCount;
                                    command.Parameters.Add(new NpgsqlParameter("blob", NpgsqlDbType.Bytea));
                                    command.Parameters[5].Size = blob.Values.Length;
                                    command.Parameters[5].Value = blob.Values;
                                    command.Parameters.Add(new NpgsqlParameter("checksum", NpgsqlDbType.Integer));
                                    command.Parameters[6].Value = Checksum.CalculateChecksum(blob);
                                    command.ExecuteNonQuery();

                                    // Merged blobs widen the changed span just as inserted ones
                                    // do.
                                    if (minModTime < blob.Period.StopTime)
                                    {
                                        minModTime = blob.Period.StopTime;

                                    }
                                    if (blob.Period.StartTime < maxModTime)
                                    {
                                        maxModTime = blob.Period.StartTime;
                                    }
                                }

                                // Commits only when every insert and update succeeded.
                                transaction.Commit();
                            }
                            catch (NpgsqlException ex)
                            {
                                // Rolls back all writes of this call before the error is wrapped
                                // as DatabaseException.
                                transaction.Rollback();
                                throw new DatabaseException(Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.PGResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.PGResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    // InvalidOperationException is wrapped without an explicit Rollback call, as
                    // in the analog method.
                    throw new DatabaseException(Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties.PGResources.Txt_DatabaseError, ex);
                }
            }

            // When no blob was written, both variables keep their initial values and null is
            // returned.
            if (minModTime != Period.AllDataAvailable.StartTime && maxModTime != Period.AllDataAvailable.StopTime)
            {
                // Lower bound one millisecond earlier, then both bounds are converted through
                // DatabaseHelper.DateTimeToLong.
                return new DatabaseIdInfo(DatabaseHelper.DateTimeToLong(maxModTime.AddMilliseconds(-1)), DatabaseHelper.DateTimeToLong(minModTime));
            }
            else
            {
                return null;
            }
        }

        #endregion
    }
}
