/*
 * Stores batches of analog or digital measurements for one channel in SQL Server, merging them
 * with blobs already stored over the same time range. Each store call opens a connection from the
 * shared factory and starts a serializable transaction. It reads the overlapping rows through a
 * stored procedure and hands them, with the new measurements, to BlobEncoder. It then inserts the
 * encoder's new blobs and updates its merged blobs with one reused command before committing, and
 * returns the earliest start and latest stop written as a DatabaseIdInfo, or null when nothing was
 * written. The analog and digital paths differ only in procedure and parameter names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using IBlob = Jalvirio.Fdm.Common.Interfaces.DatabaseService.IBlob;

namespace Jalvirio.Fdm.Database.SqlServerAdapter
{
  internal partial class SqlServerMeasurementDatabaseLayer : IMeasurementDatabaseLayer
  {
    /// <summary>
    /// Seconds used as ConnectTimeout for the second kind of connection the factory can build.
    /// </summary>
    private const int CONNECT_TIMEOUT = 3;

    /// <summary>
    /// Shared by both store methods and by IsConnectionOpened; every store call takes a fresh
    /// connection from it and disposes it at the end.
    /// </summary>
    private readonly DatabaseConnectionFactory<SqlConnection> _factory;

    /// <summary>
    /// Initializes a new instance of the <see cref="SqlServerMeasurementDatabaseLayer"/> class.
    /// </summary>
    internal SqlServerMeasurementDatabaseLayer(IDatabaseConnectionSetting connectionSetting)
    {
      // The factory gets two builders: one uses the configured connection string unchanged, the
      // other copies it through SqlConnectionStringBuilder with ConnectTimeout replaced by
      // CONNECT_TIMEOUT, leaving every other setting as configured.
      _factory =
          new DatabaseConnectionFactory<SqlConnection>(() => new SqlConnection(connectionSetting.ConnectionString),
                                                       () => new SqlConnection((new SqlConnectionStringBuilder(connectionSetting.ConnectionString)
                                                                                  {ConnectTimeout = CONNECT_TIMEOUT}).ConnectionString));
    }

    #region Implementation of IMeasurementDatabaseLayer

    #region Implementation of IMeasurementDatabaseLayer

    /// <summary>
    /// Writes an analog batch and returns the widened period it touched; null means the list was
    /// empty or the encoder produced no blobs, so no row was inserted or updated.
    /// </summary>
    public DatabaseIdInfo StoreIfNewAnalogMeasurements(IList<IAnalogMeasurement> measurements, IChannel channel)
    {
      if (measurements == null)
        throw new ArgumentNullException("measurements");
      if (channel == null)
        throw new ArgumentNullException("channel");

      // If there are no new measurements then do nothing
      if (measurements.Count == 0)
        return null;

      // The lock range comes from the first and last element only, so it covers the whole batch
      // only when the list is in ascending time order.
      var firstTimeStampInNewMeasurements = measurements[0].Timestamp;
      var lastTimeStampInNewMeasurements = measurements[measurements.Count - 1].Timestamp;
      // The two trackers start inverted, stop at the earliest and start at the latest possible
      // value, so the first blob written replaces both and later blobs can only widen them.
      var newStopTime = Period.AllDataAvailable.StartTime;
      var newStartTime = Period.AllDataAvailable.StopTime;

      // Hold connection and transaction for insert operation
      using (var temporaryConnection = _factory.Create(true))
      {
        // Wraps failures from Open, BeginTransaction and from a failing Rollback; the
        // DatabaseException thrown by the inner catch is not a SqlException, so it passes through
        // here unchanged.
        try
        {
          // Open connection to database
          var connection = temporaryConnection.Open();
          // Serializable isolation keeps the range read by the select procedure locked until
          // commit or rollback, so a concurrent store for the same channel and period waits
          // instead of writing a conflicting blob.
          using (var transaction = connection.BeginTransaction(IsolationLevel.Serializable))
          {
            using (var command = connection.CreateCommand())
            {
              // Every command on a connection with an open transaction must be enlisted in it, or
              // ExecuteNonQuery and Fill fail.
              command.Transaction = transaction;
              try
              {
                // Procedure to lock overlapping analog values
                command.CommandText = "selectAnalogValueWithUpdlock";
                command.CommandType = CommandType.StoredProcedure;
                // Parameters are then addressed by index, so each Value line must follow the order
                // of the Add calls.
                command.Parameters.Add(new SqlParameter("@analogChannelRef", SqlDbType.BigInt));
                command.Parameters[0].Value = channel.DatabaseId;
                command.Parameters.Add(new SqlParameter("@startTime", SqlDbType.DateTime));
                command.Parameters[1].Value = firstTimeStampInNewMeasurements;
                command.Parameters.Add(new SqlParameter("@stopTime", SqlDbType.DateTime));
                command.Parameters[2].Value = lastTimeStampInNewMeasurements;

                // Load blobs from database with overlapping period
                var overlappingBlobs = new List<IBlob>();
                using (var dataSet = new DataSet())
                {
                  // The invariant culture keeps the DataSet's sorting and comparison independent
                  // of the machine's regional settings.
                  dataSet.Locale = System.Globalization.CultureInfo.InvariantCulture;
                  using (var dataAdapter = new SqlDataAdapter(command))
                  {
                    // Fill opens no second connection here because the command already carries the
                    // open connection and transaction.
                    dataAdapter.Fill(dataSet);
                  }

                  // Convert blobs from database into generic type (cannot pass data row)
                  if (dataSet.Tables.Count > 0)
                  {
                    // Only the first result table is read; if the procedure returns none, the
                    // encoder gets an empty list and the whole batch is treated as new data.
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                      var startTime = (DateTime) row["startTime"];
                      // Offsets are stored as BIGINT tick counts; for example 36000000000 ticks
                      // becomes a one hour TimeSpan.
                      var startTimeOffset = new TimeSpan((long) row["startTimeOffset"]);
                      var stopTime = (DateTime) row["stopTime"];
                      var stopTimeOffset = new TimeSpan((long) row["stopTimeOffset"]);
                      var period = new Period(startTime, startTimeOffset, stopTime, stopTimeOffset);
                      var valueCount = (int) row["valueCount"];
                      var values = (byte[]) row["value"];
                      // Rebuilding each row as a Blob lets the encoder compare and merge stored
                      // data with the new measurements without depending on ADO.NET rows.
                      var blob = new Blob(period, values, valueCount);
                      overlappingBlobs.Add(blob);
                    }
                  }
                }

                // Encode non overlapping data in database format
                var blobEncoder = new BlobEncoder(measurements, overlappingBlobs);

                // Insert non overlapping data into database
                command.CommandText = "insertAnalogValue";
                // CommandType stays StoredProcedure from the select step; only the procedure name
                // and parameters change per blob.
                foreach (var newBlob in blobEncoder.NewBlobs)
                {
                  // Reset command parameter
                  command.Parameters.Clear();

                  // Insert complete new data
                  command.Parameters.Add(new SqlParameter("@analogChannelRef", SqlDbType.BigInt));
                  command.Parameters[0].Value = channel.DatabaseId;
                  command.Parameters.Add(new SqlParameter("@startTime", SqlDbType.DateTime));
                  command.Parameters[1].Value = newBlob.Period.StartTime;
                  command.Parameters.Add(new SqlParameter("@startTimeOffset", SqlDbType.BigInt));
                  // TimeSpan offsets are written back as ticks, the same form the select step
                  // reads.
                  command.Parameters[2].Value = newBlob.Period.StartTimeOffset.Ticks;
                  command.Parameters.Add(new SqlParameter("@stopTime", SqlDbType.DateTime));
                  command.Parameters[3].Value = newBlob.Period.StopTime;
                  command.Parameters.Add(new SqlParameter("@stopTimeOffset", SqlDbType.BigInt));
                  command.Parameters[4].Value = newBlob.Period.StopTimeOffset.Ticks;
                  command.Parameters.Add(new SqlParameter("@valueCount", SqlDbType.Int));
                  command.Parameters[5].Value = newBlob.ValueCount;
                  command.Parameters.Add(new SqlParameter("@value", SqlDbType.VarBinary));
                  // Size is set to the exact byte count so the VARBINARY parameter is sent without
                  // truncation.
                  command.Parameters[6].Size = newBlob.Values.Length;
                  command.Parameters[6].Value = newBlob.Values;
                  command.Parameters.Add(new SqlParameter("@crc", SqlDbType.Int));
                  // The CRC is computed per blob from its encoded content and stored with it.
                  command.Parameters[7].Value = Checksum.CalculateChecksum(newBlob);
                  command.ExecuteNonQuery();

                  // Keeps the latest stop seen so far; for blobs ending 10:05 and 10:10 the result
                  // is 10:10.
                  if (newStopTime < newBlob.Period.StopTime)
                  {
                    newStopTime = newBlob.Period.StopTime;
                  }

                  if (newBlob.Period.StartTime < newStartTime)
                  {
                    newStartTime = newBlob.Period.StartTime;
                  }
                }

                // Update blobs that are merged with existing data in database
                command.CommandText = "updateAnalogValue";
                // Merged blobs replace stored rows that overlapped the batch; they are written
                // after all inserts, inside the same transaction.
                foreach (var mergedBlob in blobEncoder.MergedBlobs)
                {
                  // Reset command parameter
                  command.Parameters.Clear();

                  // Replace existing overlapping data in database with merged data
                  command.Parameters.Add(new SqlParameter("@analogChannelRef", SqlDbType.BigInt));
                  command.Parameters[0].Value = channel.DatabaseId;
                  command.Parameters.Add(new SqlParameter("@startTime", SqlDbType.DateTime));
                  command.Parameters[1].Value = mergedBlob.Period.StartTime;
                  command.Parameters.Add(new SqlParameter("@stopTime", SqlDbType.DateTime));
                  command.Parameters[2].Value = mergedBlob.Period.StopTime;
                  // Unlike the insert, no start offset is sent, so the indices here run one lower
                  // than in the insert loop.
                  command.Parameters.Add(new SqlParameter("@stopTimeOffset", SqlDbType.BigInt));
                  command.Parameters[3].Value = mergedBlob.Period.StopTimeOffset.Ticks;
                  command.Parameters.Add(new SqlParameter("@valueCount", SqlDbType.Int));
                  command.Parameters[4].Value = mergedBlob.ValueCount;
                  command.Parameters.Add(new SqlParameter("@value", SqlDbType.VarBinary));
                  command.Parameters[5].Size = mergedBlob.Values.Length;
                  command.Parameters[5].Value = mergedBlob.Values;
                  command.Parameters.Add(new SqlParameter("@crc", SqlDbType.Int));
                  command.Parameters[6].Value = Checksum.CalculateChecksum(mergedBlob);
                  command.ExecuteNonQuery();

                  // Merged blobs widen the same trackers, so the returned period also covers
                  // stored data that was rewritten.
                  if (newStopTime < mergedBlob.Period.StopTime)
                  {
                    newStopTime = mergedBlob.Period.StopTime;
                  }

                  if (mergedBlob.Period.StartTime < newStartTime)
                  {
                    newStartTime = mergedBlob.Period.StartTime;
                  }
                }
                
                // Nothing is visible to other sessions until this commit; any failure before it
                // leaves the database as it was.
                transaction.Commit();
              }
              catch (SqlException ex)
              {
                // Undoes every insert and update of this call before the error is wrapped; other
                // exception types skip this catch, and disposing the uncommitted transaction then
                // rolls it back.
                transaction.Rollback();
                throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, ex);
              }
            }
          }
        }
        catch (SqlException ex)
        {
          // Reached for failures opening the connection or starting the transaction, before any
          // data was written.
          throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, ex);
        }
        catch (InvalidOperationException ex)
        {
          throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, ex);
        }
      }
      // Both trackers change together for every written blob, so either one still holding its
      // start value means nothing was written.
      if (newStopTime != Period.AllDataAvailable.StartTime && newStartTime != Period.AllDataAvailable.StopTime)
      {
        // The start is moved back one millisecond before conversion; a period beginning
        // 10:00:00.000 is reported from 09:59:59.999 to the latest stop.
        return new DatabaseIdInfo(DatabaseHelper.DateTimeToLong(newStartTime.AddMilliseconds(-1)), DatabaseHelper.DateTimeToLong(newStopTime));
      }
      return null;
    }


    public DatabaseIdInfo StoreIfNewDigitalMeasurements(IList<IDigitalMeasurement> measurements, IChannel channel)
    {
      if (measurements == null)
        throw new ArgumentNullException("measurements");
      if (channel == null)
        throw new ArgumentNullException("channel");

      // If there are no new measurements then do nothing
      if (measurements.Count == 0)
        return null;

      // As in the analog path, the batch must be in time order for these two values to bound it.
      var firstTimeStampInNewMeasurements = measurements[0].Timestamp;
      var lastTimeStampInNewMeasurements = measurements[measurements.Count - 1].Timestamp;
      // Inverted start values, so the first written blob sets both trackers.
      var newStopTime = Period.AllDataAvailable.StartTime;
      var newStartTime = Period.AllDataAvailable.StopTime;

      // Hold connection and transaction for insert operation
      using (var temporaryConnection = _factory.Create(true))
      {
        try
        {
          // Open connection to database
          var connection = temporaryConnection.Open();
          // Serializable so the overlapping digital rows read next stay locked until the
          // transaction ends.
          using (var transaction = connection.BeginTransaction(IsolationLevel.Serializable))
          {
            using (var command = connection.CreateCommand())
            {
              command.Transaction = transaction;
              try
              {
                // Procedure to lock overlapping digital values
                command.CommandText = "selectDigitalValueWithUpdlock";
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(new SqlParameter("@digitalChannelRef", SqlDbType.BigInt));
                command.Parameters[0].Value = channel.DatabaseId;
                command.Parameters.Add(new SqlParameter("@startTime", SqlDbType.DateTime));
                command.Parameters[1].Value = firstTimeStampInNewMeasurements;
                command.Parameters.Add(new SqlParameter("@stopTime", SqlDbType.DateTime));
                command.Parameters[2].Value = lastTimeStampInNewMeasurements;

                // Load blobs from database with overlapping period
                var overlappingBlobs = new List<IBlob>();
                using (var dataSet = new DataSet())
                {
                  dataSet.Locale = System.Globalization.CultureInfo.InvariantCulture;
                  using (var dataAdapter = new SqlDataAdapter(command))
                  {
                    dataAdapter.Fill(dataSet);
                  }

                  // Convert blobs from database into generic type (cannot pass data row)
                  if (dataSet.Tables.Count > 0)
                  {
                    // Row layout is the same as in the analog select: times, tick offsets, value
                    // count and encoded bytes.
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                      var startTime = (DateTime)row["startTime"];
                      var startTimeOffset = new TimeSpan((long)row["startTimeOffset"]);
                      var stopTime = (DateTime)row["stopTime"];
                      var stopTimeOffset = new TimeSpan((long)row["stopTimeOffset"]);
                      var period = new Period(startTime, startTimeOffset, stopTime, stopTimeOffset);
                      var valueCount = (int)row["valueCount"];
                      var values = (byte[])row["value"];
                      var blob = new Blob(period, values, valueCount);
                      overlappingBlobs.Add(blob);
                    }
                  }
                }

                // Encode non overlapping data in database format
                var blobEncoder = new BlobEncoder(measurements, overlappingBlobs);

                // Insert non overlapping data into database
                command.CommandText = "insertDigitalValue";
                // Inserts reuse the stored-procedure command; parameters are rebuilt for each
                // blob.
                foreach (var newBlob in blobEncoder.NewBlobs)
                {
                  // Reset command parameter
                  command.Parameters.Clear();

                  // Insert complete new data
                  command.Parameters.Add(new SqlParameter("@digitalChannelRef", SqlDbType.BigInt));
                  command.Parameters[0].Value = channel.DatabaseId;
                  command.Parameters.Add(new SqlParameter("@startTime", SqlDbType.DateTime));
                  command.Parameters[1].Value = newBlob.Period.StartTime;
                  command.Parameters.Add(new SqlParameter("@startTimeOffset", SqlDbType.BigInt));
                  command.Parameters[2].Value = newBlob.Period.StartTimeOffset.Ticks;
                  command.Parameters.Add(new SqlParameter("@stopTime", SqlDbType.DateTime));
                  command.Parameters[3].Value = newBlob.Period.StopTime;
                  command.Parameters.Add(new SqlParameter("@stopTimeOffset", SqlDbType.BigInt));
                  command.Parameters[4].Value = newBlob.Period.StopTimeOffset.Ticks;
                  command.Parameters.Add(new SqlParameter("@valueCount", SqlDbType.Int));
                  command.Parameters[5].Value = newBlob.ValueCount;
                  command.Parameters.Add(new SqlParameter("@value", SqlDbType.VarBinary));
                  command.Parameters[6].Size = newBlob.Values.Length;
                  command.Parameters[6].Value = newBlob.Values;
                  command.Parameters.Add(new SqlParameter("@crc", SqlDbType.Int));
                  // Checksum of the encoded blob, stored alongside it as in the analog insert.
                  command.Parameters[7].Value = Checksum.CalculateChecksum(newBlob);
                  command.ExecuteNonQuery();

                  if (newStopTime < newBlob.Period.StopTime)
                  {
                    newStopTime = newBlob.Period.StopTime;
                  }

                  if (newBlob.Period.StartTime < newStartTime)
                  {
                    newStartTime = newBlob.Period.StartTime;
                  }
                }

                // Update blobs that are merged with existing data in database
                command.CommandText = "updateDigitalValue";
                // Merged digital blobs overwrite the stored overlapping rows, again without a
                // start offset.
                foreach (var mergedBlob in blobEncoder.MergedBlobs)
                {
                  // Reset command parameter
                  command.Parameters.Clear();

                  // Replace existing overlapping data in database with merged data
                  command.Parameters.Add(new SqlParameter("@digitalChannelRef", SqlDbType.BigInt));
                  command.Parameters[0].Value = channel.DatabaseId;
                  command.Parameters.Add(new SqlParameter("@startTime", SqlDbType.DateTime));
                  command.Parameters[1].Value = mergedBlob.Period.StartTime;
                  command.Parameters.Add(new SqlParameter("@stopTime", SqlDbType.DateTime));
                  command.Parameters[2].Value = mergedBlob.Period.StopTime;
                  command.Parameters.Add(new SqlParameter("@stopTimeOffset", SqlDbType.BigInt));
                  command.Parameters[3].Value = mergedBlob.Period.StopTimeOffset.Ticks;
                  command.Parameters.Add(new SqlParameter("@valueCount", SqlDbType.Int));
                  command.Parameters[4].Value = mergedBlob.ValueCount;
                  command.Parameters.Add(new SqlParameter("@value", SqlDbType.VarBinary));
                  command.Parameters[5].Size = mergedBlob.Values.Length;
                  command.Parameters[5].Value = mergedBlob.Values;
                  command.Parameters.Add(new SqlParameter("@crc", SqlDbType.Int));
                  command.Parameters[6].Value = Checksum.CalculateChecksum(mergedBlob);
                  command.ExecuteNonQuery();

                  if (newStopTime < mergedBlob.Period.StopTime)
                  {
                    newStopTime = mergedBlob.Period.StopTime;
                  }

                  if (mergedBlob.Period.StartTime < newStartTime)
                  {
                    newStartTime = mergedBlob.Period.StartTime;
                  }
                }
                
                // Commits inserts and updates together.
                transaction.Commit();
              }
              catch (SqlException ex)
              {
                // Rolls back everything written in this call before wrapping the error.
                transaction.Rollback();
                throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, ex);
              }
            }
          }
        }
        catch (SqlException ex)
        {
          throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, ex);
        }
        catch (InvalidOperationException ex)
        {
          throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, ex);
        }
      }
      // Null when no blob was written, otherwise the period widened by all written blobs.
      if (newStopTime != Period.AllDataAvailable.StartTime && newStartTime != Period.AllDataAvailable.StopTime)
      {
        // Same one millisecond shift of the start as in the analog path.
        return new DatabaseIdInfo(DatabaseHelper.DateTimeToLong(newStartTime.AddMilliseconds(-1)), DatabaseHelper.DateTimeToLong(newStopTime));
      }
      return null;
    }

    #endregion

    /// <summary>
    /// Reports the factory's connection state; the store methods dispose their connections, so this
    /// reflects only what the factory tracks.
    /// </summary>
    internal bool IsConnectionOpened
    {
      get { return _factory.IsConnectionOpened; }
    }
    #endregion
  }
}
