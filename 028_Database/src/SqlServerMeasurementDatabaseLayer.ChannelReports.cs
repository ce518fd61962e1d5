/*
 * Reads and writes per-channel measurement reports in SQL Server. GetAnalogChannelReports runs one
 * of two stored query texts in a read-committed transaction. It turns each row into an
 * AnalogChannelReport and recomputes every row's checksum, returning the list with a flag that is
 * false when any row fails the check. StoreIfNewDigitalChannelReports makes one stored-procedure
 * call per report inside a single serializable transaction and builds an id range from the
 * procedure's output parameter. The remaining public methods only forward to
 * SelectAnalogChannelReports or SelectDigitalChannelReports with fixed flag values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;

namespace Jalvirio.Fdm.Database.SqlServerAdapter
{
  internal partial class SqlServerMeasurementDatabaseLayer : IMeasurementDatabaseLayer
  {
      /// <summary>
      /// Forwards with both boolean flags set to true and with no report id and no result limit;
      /// what those arguments do is decided in SelectAnalogChannelReports.
      /// </summary>
      public DatabaseResultList<IAnalogChannelReport> GetAnalogChannelReportsByStopTime(IChannel analogChannel, long configurationId, IPeriod period, AnalysisType kind)
      {
          return SelectAnalogChannelReports(analogChannel, configurationId, period, kind, true, true, null, null);
      }

    public DatabaseResultList<IAnalogChannelReport> GetAnalogChannelReports(IChannel analogChannel,
        long configurationId, 
        IPeriod period,
        AnalysisType analysisType,
        bool useStopTimeOnly,
        int maxResults)
    {
      // Both argument checks run before any connection is opened, so a null argument costs no
      // database round trip.
      if (analogChannel == null)
      {
        throw new ArgumentNullException("analogChannel");
      }
      if (period == null)
      {
        throw new ArgumentNullException("period");
      }
      // The connection wrapper is disposed however the block is left, including the early return
      // from inside the row loop.
      using (DatabaseConnection<SqlConnection> conn = _factory.Create(true))
      {
        try
        {
          SqlConnection c = conn.Open();
          // Read committed is used because the transaction only reads; it is committed right after
          // the fill, before any row is converted.
          using (SqlTransaction t = c.BeginTransaction(IsolationLevel.ReadCommitted))
          {
            using (SqlCommand cmd = c.CreateCommand())
            {
              cmd.Transaction = t;
              try
              {
                  // useStopTimeOnly chooses the stored query text: true takes the resource whose
                  // name ends in AndLimit, false takes the other one. The same parameters are
                  // bound below for both texts.
                  if (useStopTimeOnly)
                  {
                      cmd.CommandText = Properties.MSResources.Sql_SelectAnalogChannelReportBatchWithKindByStopTimeAndLimit;
                  }
                  else
                  {
                      cmd.CommandText = Properties.MSResources.Sql_SelectAnalogChannelReportBatchWithKindByStopTime;
                  }
                

                // @maxResults is bound whichever text was chosen; a text that does not reference
                // it simply does not use it.
                cmd.Parameters.AddWithValue("@maxResults", maxResults);
                cmd.Parameters.AddWithValue("@analogChannelRef", analogChannel.DatabaseId);
                cmd.Parameters.AddWithValue("@configurationRef", configurationId);
                // The analysis kind is sent as a single byte, so its numeric value must lie in
                // 0..255.
                cmd.Parameters.AddWithValue("@kind", (Byte)analysisType);
                cmd.Parameters.AddWithValue("@startTime", period.StartTime);
                cmd.Parameters.AddWithValue("@stopTime", period.StopTime);
                using (DataSet ds = new DataSet())
                {
                  // An invariant locale keeps the DataSet's string comparisons and conversions
                  // independent of the machine's culture.
                  ds.Locale = CultureInfo.InvariantCulture;
                  using (SqlDataAdapter a = new SqlDataAdapter(cmd))
                  {
                    // Fill reads the whole result into memory and closes the reader, so the
                    // transaction can be committed before any row is converted.
                    a.Fill(ds);
                  }
                  t.Commit();
                  // When the query yields no result table, control falls through the using blocks
                  // to the empty list returned at the end, with the checksum flag true.
                  if (ds.Tables.Count > 0)
                  {
                    List<IAnalogChannelReport> result = new List<IAnalogChannelReport>();
                    // The flag starts true and can only turn false. One bad row marks the whole
                    // list false, and each bad report also carries its own integrity flag.
                    bool checksumOk = true;
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                      AnalogChannelReport report = new AnalogChannelReport();
                      // These direct casts need exact column types (bigint id, datetime times,
                      // bigint offsets); any other type throws InvalidCastException, which passes
                      // out unwrapped.
                      report.DatabaseId = (long)row["id"];
                      report.Channel = analogChannel;
                      report.StartTime = (DateTime)row["startTime"];
                      // Offsets are stored as tick counts; for example, 36,000,000,000 ticks
                      // becomes a TimeSpan of one hour.
                      report.StartTimeOffset = new TimeSpan((long)row["startTimeOffset"]);
                      report.StopTime = (DateTime)row["stopTime"];
                      report.StopTimeOffset = new TimeSpan((long)row["stopTimeOffset"]);
                      // kind is read as an int column, while the state, limit and mode columns
                      // below are read as bytes.
                      report.AnalysisKind = (AnalysisType)Enum.ToObject(typeof(AnalysisType), (int)row["kind"]);
                      report.DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), (Byte)row["dataIntegrity"]);
                      // Convert.ToSingle accepts whatever numeric type the column holds and
                      // narrows it to float; for example, the double 12.3456789 becomes the
                      // nearest float value.
                      report.Min = Convert.ToSingle(row["minValue"], CultureInfo.InvariantCulture);
                      report.MinTimestamp = (DateTime)row["minTimestamp"];
                      report.MinTimestampOffset = new TimeSpan((long)row["minTimestampOffset"]);
                      report.Max = Convert.ToSingle(row["maxValue"], CultureInfo.InvariantCulture);
                      report.MaxTimestamp = (DateTime)row["maxTimestamp"];
                      report.MaxTimestampOffset = new TimeSpan((long)row["maxTimestampOffset"]);
                      report.Average = Convert.ToSingle(row["averageValue"], CultureInfo.InvariantCulture);
                      report.ValueState = (StateType)Enum.ToObject(typeof(StateType), (Byte)row["valueState"]);
                      report.ValueLimit = (LimitType)Enum.ToObject(typeof(LimitType), (Byte)row["valueLimit"]);
                      report.ValueMode = (CounterType)Enum.ToObject(typeof(CounterType), (Byte)row["valueMode"]);
                      // Counter values are unboxed directly, so these columns must arrive as float
                      // (double).
                      report.Counter = (Double)row["counterValue"];
                      report.TotalCounter = (Double)row["totalCounterValue"];
                      report.CounterState = (StateType)Enum.ToObject(typeof(StateType), (Byte)row["counterState"]);
                      report.CounterLimit = (LimitType)Enum.ToObject(typeof(LimitType), (Byte)row["counterLimit"]);
                      report.CounterMode = (CounterType)Enum.ToObject(typeof(CounterType), (Byte)row["counterMode"]);
                      report.Precision = (Byte)row["precision"];
                      // duration is a tick count like the offsets; Convert.ToInt64 accepts any
                      // integer column type.
                      report.TimePeriod = new TimeSpan(Convert.ToInt64(row["duration"], CultureInfo.InvariantCulture));
                      Byte flags = Convert.ToByte(row["flags"], CultureInfo.InvariantCulture);
                      // Only the additional-hour meaning of the flag byte is decoded, through
                      // DatabaseHelper.
                      report.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(flags);
                      // Batch details are attached only for external analysis kinds, and only when
                      // the column at ordinal 30 holds a value; otherwise BatchInformation stays
                      // unset. The test uses the method's analysisType argument, not the kind read
                      // from the row.
                      if (AnalyisTypeCheck.IsExternal(analysisType) && !(row.IsNull(30)))
                      {
                        report.BatchInformation = new AnalogChannelReportBatch()
                        {
                          BatchName = (string)row["name"],
                          BatchNumber = Convert.ToUInt32(row["batchNumber"], CultureInfo.InvariantCulture),
                          Status = (ReportBatchStates)Enum.ToObject(typeof(ReportBatchStates), Convert.ToByte(row["batchState"], CultureInfo.InvariantCulture))
                        };
                      }
                      // The checksum is recomputed from the report exactly as rebuilt, batch
                      // details included, and compared with the stored crc. ChecksumInvalid is
                      // added only after the comparison, so that flag never affects the value that
                      // is checked.
                      int readChecksum = (int)row["crc"];
                      int checksum = Jalvirio.Fdm.Common.BusinessEntities.DataConversion.Checksum.CalculateChecksum(report);
                      
                      // A row fails if the two checksums differ, or if its stored integrity
                      // already carried the invalid-checksum mark.
                      if (checksum != readChecksum || report.DataIntegrity.IsChecksumInvalid())
                      {
                        report.DataIntegrity |= DataIntegrityType.ChecksumInvalid; // set flag checksum error
                        checksumOk = false;
                      }

                      result.Add(report);
                    }

                    DatabaseResultList<IAnalogChannelReport> res = new DatabaseResultList<IAnalogChannelReport>((IList<IAnalogChannelReport>)result, checksumOk);

                    return res;
                  }
                }
              }
              catch (SqlException e)
              {
                // The transaction is rolled back before the error is wrapped. The resulting
                // DatabaseException is not a SqlException, so the outer handlers let it pass
                // unchanged.
                t.Rollback();
                throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, e);
              }
            }
          }
        }
        catch (SqlException exc)
        {
          // This catch receives SQL errors raised outside the inner try, such as those from
          // opening the connection or beginning the transaction.
          throw new Jalvirio.Fdm.Common.Interfaces.Exceptions.DatabaseException(Properties.MSResources.Txt_DatabaseError, exc);
        }
        catch (InvalidOperationException exc)
        {
          // An InvalidOperationException, for example from Open or BeginTransaction on a
          // connection in the wrong state, is reported as the same database error.
          throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, exc);
        }
      }
        // This line is reached only when the query returned no result table.
        return new DatabaseResultList<IAnalogChannelReport>((IList<IAnalogChannelReport>)new List<IAnalogChannelReport>(), true);
    }

    public DatabaseIdInfo StoreIfNewDigitalChannelReports(long configurationId, IList<IDigitalChannelReport> digitalChannelReports)
    {
      // Despite their names, min tracks the largest returned id and max the smallest. For example,
      // ids 41, 42 and 43 leave min at 43 and max at 41, and the method returns DatabaseIdInfo(40,
      // 43).
      long min = -1;
      long max = Int64.MaxValue;
      if (digitalChannelReports == null)
      {
        throw new ArgumentNullException("digitalChannelReports");
      }

      using (DatabaseConnection<SqlConnection> conn = _factory.Create(true))
      {
        try
        {
          SqlConnection c = conn.Open();
          // Serializable isolation keeps the whole batch in one transaction: either all reports
          // are committed or, on a SQL error, none are.
          using (SqlTransaction t = c.BeginTransaction(IsolationLevel.Serializable))
          {
            try
            {
              using (SqlCommand cmd = c.CreateCommand())
              {
                cmd.Transaction = t;
                // The stored procedure handles each report; this code only reads back the id it
                // returns in @analysisRef.
                cmd.CommandText = "insertDigitalChannelReports2";
                cmd.CommandType = System.Data.CommandType.StoredProcedure;

                foreach (IDigitalChannelReport report in digitalChannelReports)
                {
                  // These assignments change the caller's report objects. They run before the
                  // checksum, so the stored crc matches the converted counter values.
                  report.Counter = SqlServerConverter.ConvertDouble(report.Counter);
                  report.TotalCounter = SqlServerConverter.ConvertDouble(report.TotalCounter);
                  int checksum = Jalvirio.Fdm.Common.BusinessEntities.DataConversion.Checksum.CalculateChecksum(report);

                  // One command is reused for every report, so its parameters are cleared and
                  // re-added each time; the index-based assignments below depend on this exact
                  // order of adds.
                  cmd.Parameters.Clear();
                  cmd.Parameters.Add(new SqlParameter("@configurationRef", SqlDbType.BigInt));
                  cmd.Parameters[0].Value = configurationId;
                  cmd.Parameters.Add(new SqlParameter("@startTime", SqlDbType.DateTime));
                  cmd.Parameters[1].Value = report.StartTime;
                  cmd.Parameters.Add(new SqlParameter("@stopTime", SqlDbType.DateTime));
                  cmd.Parameters[2].Value = report.StopTime;
                  cmd.Parameters.Add(new SqlParameter("@kind", SqlDbType.Int));
                  cmd.Parameters[3].Value = (int)report.AnalysisKind;
                  cmd.Parameters.Add(new SqlParameter("@digitalChannelRef", SqlDbType.BigInt));
                  // report.Channel must be set, because its DatabaseId is sent as the channel
                  // reference.
                  cmd.Parameters[4].Value = report.Channel.DatabaseId;
                  cmd.Parameters.Add(new SqlParameter("@counterValue", SqlDbType.Float));
                  cmd.Parameters[5].Value = report.Counter;
                  cmd.Parameters.Add(new SqlParameter("@totalCounterValue", SqlDbType.Float));
                  cmd.Parameters[6].Value = report.TotalCounter;
                  cmd.Parameters.Add(new SqlParameter("@precision", SqlDbType.TinyInt));
                  cmd.Parameters[7].Value = report.Precision;
                  cmd.Parameters.Add(new SqlParameter("@counterState", SqlDbType.TinyInt));
                  cmd.Parameters[8].Value = (byte)report.CounterState;
                  cmd.Parameters.Add(new SqlParameter("@counterLimit", SqlDbType.TinyInt));
                  cmd.Parameters[9].Value = (byte)report.CounterLimit;
                  cmd.Parameters.Add(new SqlParameter("@counterMode", SqlDbType.TinyInt));
                  cmd.Parameters[10].Value = (byte)report.CounterMode;
                  cmd.Parameters.Add(new SqlParameter("@dataIntegrity", SqlDbType.TinyInt));
                  cmd.Parameters[11].Value = (byte)report.DataIntegrity;
                  cmd.Parameters.Add(new SqlParameter("@crc", SqlDbType.Int));
                  cmd.Parameters[12].Value = checksum;
                  cmd.Parameters.Add(new SqlParameter("@duration", SqlDbType.BigInt));
                  // Duration and both offsets are stored as tick counts, which the read path turns
                  // back into TimeSpans.
                  cmd.Parameters[13].Value = report.TimePeriod.Ticks;
                  cmd.Parameters.Add(new SqlParameter("@flags", SqlDbType.TinyInt));
                  cmd.Parameters[14].Value = DatabaseHelper.ReportFlagsToByte(report.IsAdditionalHour);
                  cmd.Parameters.Add(new SqlParameter("@startTimeOffset", SqlDbType.BigInt));
                  cmd.Parameters[15].Value = report.StartTimeOffset.Ticks;
                  cmd.Parameters.Add(new SqlParameter("@stopTimeOffset", SqlDbType.BigInt));
                  cmd.Parameters[16].Value = report.StopTimeOffset.Ticks;
                  SqlParameter p = new SqlParameter("@analysisRef", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
                  cmd.Parameters.Add(p);
                  cmd.ExecuteNonQuery();

                  // Whatever id the procedure returns for a report counts toward the range.
                  long x = Convert.ToInt64(p.Value, CultureInfo.InvariantCulture);

                  if (min < x)
                  {
                    min = x;
                  }
                  if (x < max)
                  {
                    max = x;
                  }
                }
                // The commit follows the last report, so a failure in any call leaves none of them
                // committed.
                t.Commit();
              }
            }
            catch (SqlException e)
            {
              t.Rollback();
              throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, e);
            }
          }
        }
        catch (SqlException exc)
        {
          throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, exc);
        }
        catch (InvalidOperationException exc)
        {
          throw new DatabaseException(Properties.MSResources.Txt_DatabaseError, exc);
        }
      }

      // With an empty list the loop never runs, and the method returns
      // DatabaseIdInfo(Int64.MaxValue - 1, -1).
      return new DatabaseIdInfo(max - 1L, min);
    }

    /// <summary>
    /// Selects by report id and result limit, passing no period, a default kind and both flags
    /// false.
    /// </summary>
    public DatabaseResultList<IDigitalChannelReport> GetDigitalChannelReports(IChannel digitalChannel, 
        long configurationId, 
        long reportStopId,
        int maxResults)
    {
        return SelectDigitalChannelReports(digitalChannel, configurationId, null, default(AnalysisType), false, false, reportStopId, maxResults);
    }

      /// <summary>
      /// Selects by period only, with a default kind, both flags false, and no id or limit.
      /// </summary>
      public DatabaseResultList<IDigitalChannelReport> GetDigitalChannelReports(IChannel digitalChannel, long configurationId, IPeriod period)
      {
          return SelectDigitalChannelReports(digitalChannel, configurationId, period, default(AnalysisType), false, false, null, null);
      }

    /// <summary>
    /// Selects by period and kind, with the first flag true and the second false.
    /// </summary>
    public DatabaseResultList<IDigitalChannelReport> GetDigitalChannelReports(IChannel digitalChannel, long configurationId, IPeriod period, AnalysisType kind)
    {
      return SelectDigitalChannelReports(digitalChannel, configurationId, period, kind, true, false, null, null);
    }

      /// <summary>
      /// Identical to the previous overload except that both flags are true.
      /// </summary>
      public DatabaseResultList<IDigitalChannelReport> GetDigitalChannelReportsByStopTime(IChannel digitalChannel, long configurationId, IPeriod period, AnalysisType kind)
      {
          return SelectDigitalChannelReports(digitalChannel, configurationId, period, kind, true, true, null, null);
      }
 
  }
}
