/*
 * Reads and stores channel reports and batches in the PostgreSQL measurement store. Methods that
 * query directly open a connection from _factory, run PGResources SQL inside a transaction where
 * one is used, and rewrap NpgsqlException as DatabaseException; the store and analog read paths
 * also rewrap InvalidOperationException. Both GetReports overloads collect reports and then raise
 * the returned search id to the analysis ref of the last report read, so a caller can pass it back
 * for the next page. The remaining getters and storers delegate to helpers or to
 * SelectAnalogChannelReports and SelectDigitalChannelReports, differing only in the period, kind
 * and flag arguments they pass.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties;
using Npgsql;
using BatchStates = Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports.ReportBatchStates;

namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
{
  internal partial class PostgreMeasurementDatabaseLayer : IMeasurementDatabaseLayer
  {
    /// <summary>
    /// Returns the alarm reports whose AnalysisKind equals analysisType, taken from one
    /// GetAlarmReports call bounded by reportStopId and maxResults, together with the next search
    /// id.
    /// </summary>
    public DatabaseResultListWithIdInfo<IReportBase> GetReports(long configDatabaseId, AnalysisType analysisType, long reportStopId, int maxResults)
    {
      // Only DatabaseId is set, so GetAlarmReports gets a configuration that carries just the id,
      // and no database read fills in the rest.
      var configuration = new Configuration() { DatabaseId = configDatabaseId };
      var combinedReports = new List<IReportBase>();

      var alarmResult = GetAlarmReports(configuration, reportStopId, maxResults);
      foreach (var alarmReport in alarmResult.Results)
      {
        if (alarmReport.AnalysisKind == analysisType)
        {
          combinedReports.Add(alarmReport);
        }
      }
      // The returned id is the larger of reportStopId and the analysis ref of the last alarm
      // report read. It uses the unfiltered list, so the id also moves past reports of other
      // kinds. For example, reportStopId 100 with a last ref of 140 gives 140, while a last ref of
      // 90 keeps 100. With no alarm reports the id stays at reportStopId.
      var idRangeToSearch = reportStopId;
      if (alarmResult.Results.Count > 0)
      {
        var updatedTime = ReadAnalysisRef(configDatabaseId, alarmResult.Results[alarmResult.Results.Count - 1]);
        if (idRangeToSearch < updatedTime)
        {
          idRangeToSearch = updatedTime;
        }
      }
      // The checksum flag covers the whole alarm read, including any reports the kind filter
      // dropped.
      return new DatabaseResultListWithIdInfo<IReportBase>(combinedReports, alarmResult.IsChecksumValid, idRangeToSearch);
    }

    /// <summary>
    /// Same paging contract as the overload above, but for one channel. The configuration is first
    /// loaded in full, and reports for the channel and kind then come from
    /// DatabaseHelper.GetReportsForChannel.
    /// </summary>
    public DatabaseResultListWithIdInfo<IReportBase> GetReports(long configDatabaseId, AnalysisType analysisType, IChannel channel, long reportStopId, int maxResults)
    {
      IConfiguration configuration;
      using (var dbConn = _factory.Create(true))
      {
        try
        {
          var connection = dbConn.Open();
          using (var command = connection.CreateCommand())
          {
            var res = PostgreStructuralDatabaseLayerHelper.GetConfiguration(configDatabaseId, command);
            // Zero or several matching configurations give an empty list, the caller's
            // reportStopId unchanged, and the checksum flag of the configuration read.
            if (res.Results.Count != 1)
            {
              return new DatabaseResultListWithIdInfo<IReportBase>(new List<IReportBase>(), res.IsChecksumValid, reportStopId);
            }
            configuration = res.Results[0];
          }
        }
        catch (NpgsqlException sqlEx)
        {
          throw new DatabaseException(PGResources.Txt_DatabaseError, sqlEx);
        }
      }

      // Runs after the using block has disposed the first connection, so this read does not share
      // that connection.
      var channelReportResult = DatabaseHelper.GetReportsForChannel(this, configuration, channel, reportStopId, maxResults, analysisType);
      // As in the overload above, the id moves to the last report's analysis ref only when that
      // ref is larger.
      var idRangeToSearch = reportStopId;
      if (channelReportResult.Results.Count > 0)
      {
        var updatedTime = ReadAnalysisRef(configDatabaseId, channelReportResult.Results[channelReportResult.Results.Count - 1]);
        if (idRangeToSearch < updatedTime)
        {
          idRangeToSearch = updatedTime;
        }
      }
      return new DatabaseResultListWithIdInfo<IReportBase>(channelReportResult.Results, channelReportResult.IsChecksumValid, idRangeToSearch);
    }

    /// <summary>
    /// Finds or inserts the batch under the analysis row for its time range, offsets, kind, period
    /// and additional-hour flag, and sets batch.DatabaseId in both cases. The analysis lookup, the
    /// select and the possible insert all run in one serializable transaction, so they see one
    /// consistent snapshot and commit or fail together.
    /// </summary>
    public DatabaseIdInfo StoreIfNewBatch(long configurationId, long batchSettingsId, IBatch batch)
    {
      if (batch == null)
      {
        throw new ArgumentNullException("batch");
      }

      // The checksum is computed before DatabaseId is assigned below and is written only on
      // insert. An existing row keeps its stored crc.
      var crc = Checksum.CalculateChecksum(batch);

      using (var dbConn = _factory.Create(true))
      {
        try
        {
          var connection = dbConn.Open();

          using (var transaction = connection.BeginTransaction(IsolationLevel.Serializable))
          {
            // Runs on the same connection and transaction, so the analysis row it resolves commits
            // or rolls back together with the batch.
            var analysisRef = GetAnalysisId(connection, transaction, configurationId, batch.StartTime, batch.StartTimeOffset,
                                            batch.StopTime, batch.StopTimeOffset, batch.AnalysisKind, batch.TimePeriod,
                                            batch.IsAdditionalHour);

            using (var command = connection.CreateCommand())
            {
              command.Transaction = transaction;
              try
              {
                // batch
                command.CommandText = PGResources.Sql_SelectBatchId;
                // These six values identify an existing batch. They stay on the command and are
                // reused by the insert below.
                command.Parameters.AddWithValue("@analysisRef", analysisRef);
                command.Parameters.AddWithValue("@batchSettingsRef", batchSettingsId);
                command.Parameters.AddWithValue("@description", batch.Description);
                command.Parameters.AddWithValue("@name", batch.Name);
                command.Parameters.AddWithValue("@batchNumber", batch.BatchNumber);
                // DataIntegrity is passed to the database as a byte, not as the enum.
                command.Parameters.AddWithValue("@dataIntegrity", Convert.ToByte(batch.DataIntegrity));

                using (var dataset = new DataSet())
                {
                  dataset.Locale = CultureInfo.InvariantCulture;
                  using (var adapter = new NpgsqlDataAdapter(command))
                  {
                    adapter.Fill(dataset);
                  }

                  // A found row means the batch already exists. Only its id is taken and nothing
                  // is written, so values such as the flag or the user names in the database stay
                  // as they were.
                  if (dataset.Tables.Count > 0 && dataset.Tables[0].Rows.Count > 0)
                  {
                    var row = dataset.Tables[0].Rows[0];
                    batch.DatabaseId = (long)row["id"];
                  }
                  else
                  {
                    // The insert adds only the remaining columns to the same parameter list, so it
                    // relies on the six select parameters already being present.
                    command.CommandText = PGResources.Sql_InsertBatch;
                    command.Parameters.AddWithValue("@statusFlag", batch.Flag);
                    command.Parameters.AddWithValue("@startUserId", batch.StartUserId);
                    command.Parameters.AddWithValue("@startUserName", batch.StartUserName);
                    command.Parameters.AddWithValue("@stopUserId", batch.StopUserId);
                    command.Parameters.AddWithValue("@stopUserName", batch.StopUserName);
                    command.Parameters.AddWithValue("@crc", crc);

                    // ExecuteScalar yields the first column of the first row the insert returns,
                    // and Convert.ToInt64 turns whatever numeric type the driver gives into the
                    // id.
                    batch.DatabaseId = Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);
                  }
                }
                transaction.Commit();

                // The returned pair starts one below the analysis ref and ends at it; for example,
                // analysisRef 57 gives (56, 57).
                return new DatabaseIdInfo(analysisRef - 1, analysisRef);
              }
              catch (NpgsqlException sqlEx)
              {
                // Rolls back before rewrapping, so neither the analysis work nor the batch insert
                // survives a failed select or insert.
                transaction.Rollback();
                throw new DatabaseException(PGResources.Txt_DatabaseError, sqlEx);
              }
            }
          }
        }
        catch (NpgsqlException sqlEx)
        {
          // Catches failures from opening the connection, beginning the transaction and
          // GetAnalysisId, because these run outside the inner try.
          throw new DatabaseException(PGResources.Txt_DatabaseError, sqlEx);
        }
        catch (InvalidOperationException invOpEx)
        {
          throw new DatabaseException(PGResources.Txt_DatabaseError, invOpEx);
        }
      }
    }

    /// <summary>
    /// Both GetBatches overloads delegate to GetBatchesInternal. This one passes no reportStopId or
    /// maxResults.
    /// </summary>
    public DatabaseResultList<IBatch> GetBatches(long batchSettingsId)
    {
      return GetBatchesInternal(batchSettingsId);
    }

    public DatabaseResultList<IBatch> GetBatches(long batchSettingsId, long reportStopId, int maxResults)
    {
      return GetBatchesInternal(batchSettingsId, reportStopId, maxResults);
    }

    public DatabaseIdInfo StoreIfNewAnalogChannelReports(long configurationId, IList<IAnalogChannelReport> analogChannelReports)
    {
      return PostgreMeasurementDatabaseLayerHelper.StoreIfNewAnalogChannelReports(_factory, configurationId, analogChannelReports);
    }

    /// <summary>
    /// Reads up to maxResults analog reports for one channel, configuration and kind within the
    /// period, and rebuilds each report from its row. useStopTimeOnly picks one of two query texts;
    /// which time columns each one filters on is defined in the SQL resources.
    /// </summary>
    public DatabaseResultList<IAnalogChannelReport> GetAnalogChannelReports(IChannel analogChannel, long configurationId, IPeriod period, AnalysisType analysisType, bool useStopTimeOnly, int maxResults)
    {
      using (var dbConn = _factory.Create(true))
      {
        try
        {
          NpgsqlConnection connection = dbConn.Open();          

          // The transaction wraps a single select and is committed right after the fill. All
          // mapping below works on the in-memory data set.
          using(var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
          {
            using (var command = connection.CreateCommand())
            {
              command.Transaction = transaction;
              try
              {
                if (useStopTimeOnly)
                {
                  command.CommandText = PGResources.Sql_SelectAnalogChannelReportBatchWithKindByStopTimeAndLimit;
                }
                else
                {
                  command.CommandText = PGResources.Sql_SelectAnalogChannelReportBatchWithKindAndLimit;
                }
                command.Parameters.AddWithValue("@analogChannelRef", analogChannel.DatabaseId);
                command.Parameters.AddWithValue("@configurationRef", configurationId);
                command.Parameters.AddWithValue("@kind", Convert.ToByte(analysisType));
                command.Parameters.AddWithValue("@startTime", period.StartTime);
                command.Parameters.AddWithValue("@stopTime", period.StopTime);
                command.Parameters.AddWithValue("@maxResults", maxResults);


                using (var dataset = new DataSet())
                {
                  dataset.Locale = CultureInfo.InvariantCulture;

                  using (var adapter = new NpgsqlDataAdapter(command))
                  {
                    adapter.Fill(dataset);
                  }
                  transaction.Commit();
                  if (dataset.Tables.Count > 0)
                  {
                    var result = new List<IAnalogChannelReport>();
                    var crcValid = true;
                    foreach (DataRow row in dataset.Tables[0].Rows)
                    {
                      // Time offsets and the period are stored as tick counts in bigint columns;
                      // for example, 36000000000 ticks becomes a one-hour TimeSpan. Min, Max and
                      // Average come from int columns and the counters from long columns, each
                      // converted back through DatabaseHelper. Enum columns are read as bytes,
                      // except kind, which is read as an int.
                      var report = new AnalogChannelReport
                      {
                        DatabaseId = (long)row["id"],
                        Channel = analogChannel,
                        StartTime = (DateTime)row["startTime"],
                        StartTimeOffset = new TimeSpan((long)row["startTimeOffset"]),
                        StopTime = (DateTime)row["stopTime"],
                        StopTimeOffset = new TimeSpan((long)row["stopTimeOffset"]),
                        AnalysisKind = (AnalysisType)Enum.ToObject(typeof(AnalysisType), (int)row["kind"]),
                        DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), Convert.ToByte(row["dataIntegrity"], CultureInfo.InvariantCulture)),
                        Min = DatabaseHelper.IntToFloat((int)row["minValue"]),
                        MinTimestamp = (DateTime)row["minTimestamp"],
                        MinTimestampOffset = new TimeSpan((long)row["minTimestampOffset"]),
                        Max = DatabaseHelper.IntToFloat((int)row["maxValue"]),
                        MaxTimestamp = (DateTime)row["maxTimestamp"],
                        MaxTimestampOffset = new TimeSpan((long)row["maxTimestampOffset"]),
                        Average = DatabaseHelper.IntToFloat((int)row["averageValue"]),
                        ValueState = (StateType)Enum.ToObject(typeof(StateType), Convert.ToByte(row["valueState"], CultureInfo.InvariantCulture)),
                        ValueLimit = (LimitType)Enum.ToObject(typeof(LimitType), Convert.ToByte(row["valueLimit"], CultureInfo.InvariantCulture)),
                        ValueMode = (CounterType)Enum.ToObject(typeof(CounterType), Convert.ToByte(row["valueMode"], CultureInfo.InvariantCulture)),
                        Counter = DatabaseHelper.LongToDouble((long)row["counterValue"]),
                        TotalCounter = DatabaseHelper.LongToDouble((long)row["totalCounterValue"]),
                        CounterState = (StateType)Enum.ToObject(typeof(StateType), Convert.ToByte(row["counterState"], CultureInfo.InvariantCulture)),
                        CounterLimit = (LimitType)Enum.ToObject(typeof(LimitType), Convert.ToByte(row["counterLimit"], CultureInfo.InvariantCulture)),
                        CounterMode = (CounterType)Enum.ToObject(typeof(CounterType), Convert.ToByte(row["counterMode"], CultureInfo.InvariantCulture)),
                        Precision = Convert.ToByte(row["precision"], CultureInfo.InvariantCulture),
                        TimePeriod = new TimeSpan(Convert.ToInt64(row["duration"], CultureInfo.InvariantCulture))
                      };

                      // The flags byte carries the additional-hour marker, which
                      // DatabaseHelper.IsAdditionalHour extracts.
                      var flags = Convert.ToByte(row["flags"], CultureInfo.InvariantCulture);
                      report.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(flags);

                      // Batch details are attached only for kinds that AnalyisTypeCheck.IsExternal
                      // accepts, and only when the row has a non-null batchNumber.
                      if (AnalyisTypeCheck.IsExternal(analysisType) && !row.IsNull("batchNumber"))
                      {
                        var batch = new AnalogChannelReportBatch
                        {
                          BatchName = (string)row["name"],
                          BatchNumber = Convert.ToUInt32(row["batchNumber"], CultureInfo.InvariantCulture),
                          Status = (BatchStates)Enum.ToObject(typeof(BatchStates), Convert.ToByte(row["batchState"], CultureInfo.InvariantCulture))
                        };

                        report.BatchInformation = batch;
                      }
                      // The checksum is recomputed only after every field and any batch
                      // information are set, and is then compared with the stored crc. A mismatch,
                      // or an integrity value already marked checksum-invalid, adds the Checksum
                      // flag and marks the whole list invalid, but the report is still returned.
                      var dbCrc = (int)row["crc"];
                      var cCrc = Checksum.CalculateChecksum(report);
                      if (dbCrc != cCrc || report.DataIntegrity.IsChecksumInvalid())
                      {
                        // The bitwise OR keeps the integrity flags already set, and the byte cast
                        // narrows the combined value before it becomes a DataIntegrityType again.
                        report.DataIntegrity = (DataIntegrityType)(byte)(report.DataIntegrity | DataIntegrityType.Checksum);
                        crcValid = false;
                      }
                      result.Add(report);
                    }
                    return new DatabaseResultList<IAnalogChannelReport>(result, crcValid);
                  }
                }
              }
              catch (NpgsqlException sqlEx)
              {
                transaction.Rollback();
                throw new DatabaseException(PGResources.Txt_DatabaseError, sqlEx);
              }
            }
          }
        }
        catch (NpgsqlException sqlEx)
        {
          throw new DatabaseException(PGResources.Txt_DatabaseError, sqlEx);
        }
        catch (InvalidOperationException invOpEx)
        {
          throw new DatabaseException(PGResources.Txt_DatabaseError, invOpEx);
        }
      }
      // Reached only when the fill produced no table. The result is then an empty list marked
      // valid.
      return new DatabaseResultList<IAnalogChannelReport>(new List<IAnalogChannelReport>(), true);
    }

    /// <summary>
    /// The paged overload passes no period, the Normal kind and both flags false, together with
    /// reportStopId and maxResults.
    /// </summary>
    public DatabaseResultList<IAnalogChannelReport> GetAnalogChannelReports(IChannel analogChannel, long configurationId, long reportStopId, int maxResults)
    {
      return SelectAnalogChannelReports(analogChannel, configurationId, null, AnalysisType.Normal, false, false, reportStopId, maxResults);
    }

    /// <summary>
    /// Period-only read: Normal kind, both flags false.
    /// </summary>
    public DatabaseResultList<IAnalogChannelReport> GetAnalogChannelReports(IChannel analogChannel, long configurationId, IPeriod period)
    {
      return SelectAnalogChannelReports(analogChannel, configurationId, period, AnalysisType.Normal, false, false);
    }

    /// <summary>
    /// Stop-time variant: passes the caller's kind with the first flag false and the second flag
    /// true.
    /// </summary>
    public DatabaseResultList<IAnalogChannelReport> GetAnalogChannelReportsByStopTime(IChannel analogChannel, long configurationId, IPeriod period, AnalysisType kind)
    {
      return SelectAnalogChannelReports(analogChannel, configurationId, period, kind, false, true);
    }

    /// <summary>
    /// Passes the caller's kind with the first flag true and the second flag false.
    /// </summary>
    public DatabaseResultList<IAnalogChannelReport> GetAnalogChannelReports(IChannel analogChannel, long configurationId, IPeriod period, AnalysisType kind)
    {
      return SelectAnalogChannelReports(analogChannel, configurationId, period, kind, true, false);
    }

    public DatabaseIdInfo StoreIfNewDigitalChannelReports(long configurationId, IList<IDigitalChannelReport> digitalChannelReports)
    {
      return PostgreMeasurementDatabaseLayerHelper.StoreIfNewDigitalChannelReports(_factory, configurationId, digitalChannelReports);
    }

    /// <summary>
    /// The digital overloads below pass the same arguments as their analog counterparts, except the
    /// stop-time one.
    /// </summary>
    public DatabaseResultList<IDigitalChannelReport> GetDigitalChannelReports(IChannel digitalChannel, long configurationId, long reportStopId, int maxResults)
    {
      return SelectDigitalChannelReports(digitalChannel, configurationId, null, AnalysisType.Normal, false, false, reportStopId, maxResults);
    }

    public DatabaseResultList<IDigitalChannelReport> GetDigitalChannelReports(IChannel digitalChannel, long configurationId, IPeriod period)
    {
      return SelectDigitalChannelReports(digitalChannel, configurationId, period, AnalysisType.Normal, false, false);
    }

    public DatabaseResultList<IDigitalChannelReport> GetDigitalChannelReports(IChannel digitalChannel, long configurationId, IPeriod period, AnalysisType kind)
    {
      return SelectDigitalChannelReports(digitalChannel, configurationId, period, kind, true, false);
    }

    /// <summary>
    /// Passes the caller's kind with both flags true.
    /// </summary>
    public DatabaseResultList<IDigitalChannelReport> GetDigitalChannelReportsByStopTime(IChannel digitalChannel, long configurationId, IPeriod period, AnalysisType kind)
    {
      return SelectDigitalChannelReports(digitalChannel, configurationId, period, kind, true, true);
    }
  }
}
