/*
 * Stores alarm reports and device events in Oracle only when a matching row is not already there,
 * and forwards alarm report and device event queries to shared selection overloads. Each store
 * method opens a connection from _factory and starts one read-committed transaction. It locks the
 * tables, then checks every item with a select and inserts it when no row is found. All statements
 * run on a single reused command whose parameters are cleared before each statement. Each store
 * method returns the span of ids it wrote as a DatabaseIdInfo. Oracle failures inside the
 * transaction roll it back, and every caught database error is rethrown wrapped in
 * DatabaseException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Data;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Oracle.DataAccess.Client;

namespace Jalvirio.Fdm.Database.OracleAdapter
{
  internal partial class OracleMeasurementDatabaseLayer : IMeasurementDatabaseLayer
  {
    #region IMeasurementDatabaseLayer Members

    #region AlarmReport

    public DatabaseIdInfo StoreIfNewAlarmReports(long configurationId, IList<IAlarmReport> alarmReports)
    {
      // These start at values that any real id replaces, so the first insert sets both. If nothing
      // is inserted they stay put, and the method returns (Int64.MaxValue - 1, -1).
      var maxDatabaseId = -1L;
      var minDatabaseId = Int64.MaxValue;

      // A null list is rejected before any connection opens. An empty list still opens a
      // connection, runs both locks and commits without writing anything.
      if (alarmReports == null)
      {
        throw new ArgumentNullException(@"alarmReports");
      }
      using (var connection = _factory.Create(true))
      {
        try
        {
          OracleConnection conn = connection.Open();
          // Under ReadCommitted each select sees committed rows plus this transaction's own
          // inserts, so a duplicate appearing twice in the same list is found by the later check
          // and stored once.
          using (OracleTransaction transaction = conn.BeginTransaction(IsolationLevel.ReadCommitted))
          {
            try
            {
              using (OracleCommand command = conn.CreateCommand())
              {
                // Every lock, select and insert below shares this command and transaction, so they
                // all commit or roll back as one unit.
                command.Transaction = transaction;

                // Do not insert concurrently into the alarm report or analysis to avoid duplicates
                command.CommandText = Properties.ORResources.Sql_LockAnalysisTable;
                command.ExecuteNonQuery();

                // The check-then-insert loop depends on these locks: with ReadCommitted alone, two
                // callers could both find no row for the same report and both insert it.
                command.CommandText = Properties.ORResources.Sql_LockAlarmReports;
                command.ExecuteNonQuery();

                // For each report
                foreach (IAlarmReport report in alarmReports)
                {
                  // Select/insert the analysis-
                  Int64 analysisId = GetAnalysisId(command, configurationId, report.StartTime, report.StartTimeOffset, report.StopTime, report.StopTimeOffset, report.AnalysisKind, report.TimePeriod, report.IsAdditionalHour);
                  // Insert the report if it does not exist.
                  int crc = Checksum.CalculateChecksum(report);
                  // A report counts as existing only if limit, analysis, data integrity and
                  // checksum all match. A report whose checksum differs is therefore inserted as a
                  // new row even under the same limit and analysis.
                  command.CommandText = Properties.ORResources.Sql_SelectExistingAlarmReports;
                  // Clearing is required because the command still holds the previous statement's
                  // parameters. ODP.NET binds by position unless BindByName is set, so leftover
                  // parameters would shift every placeholder.
                  command.Parameters.Clear();
                  // report.Limit must be set. A null Limit throws NullReferenceException, and none
                  // of the catch blocks here handle that.
                  command.Parameters.Add(":limitSettingsRef", report.Limit.DatabaseId);
                  command.Parameters.Add(":analysisRef", analysisId);
                  command.Parameters.Add(":dataIntegrity", (byte)report.DataIntegrity);
                  command.Parameters.Add(":crc", crc);

                  using (DataSet ds = new DataSet())
                  {
                    // An invariant locale keeps the DataSet's culture-sensitive behaviour
                    // independent of the calling thread's culture.
                    ds.Locale = CultureInfo.InvariantCulture;
                    using (OracleDataAdapter adapter = new OracleDataAdapter(command))
                      adapter.Fill(ds);
                    // A missing result table and an empty one both mean no match, so either leads
                    // to the insert.
                    if (ds.Tables.Count <= 0 || ds.Tables[0].Rows.Count <= 0)
                    {
                      command.CommandText = Properties.ORResources.Sql_InsertAlarmReport;
                      command.Parameters.Clear();
                      command.Parameters.Add(":limitSettingsRef", report.Limit.DatabaseId);
                      command.Parameters.Add(":analysisRef", analysisId);
                      command.Parameters.Add(":limitFailureCount", (int)report.FailureCount);
                      command.Parameters.Add(":limitFailureDuration",  (int)report.FailureDuration);
                      command.Parameters.Add(":dataIntegrity", (byte)report.DataIntegrity);
                      command.Parameters.Add(":crc", crc);
                      command.ExecuteNonQuery();

                      // Only inserted reports widen the range, and the value tracked is the
                      // analysis id. For example, reports inserted under analyses 7, 9 and 7 again
                      // give min 7 and max 9.
                      if (maxDatabaseId < analysisId)
                      {
                        maxDatabaseId = analysisId;
                      }
                      if (analysisId < minDatabaseId)
                      {
                        minDatabaseId = analysisId;
                      }
                    }
                  }
                }

                // Commit runs only after every report has been checked, so the reports become
                // visible to others together.
                transaction.Commit();
              }
            }
            catch (OracleException ex)
            {
              // Rollback discards everything written in this transaction, including rows for
              // earlier reports in the list, so a failure partway through stores none of them.
              transaction.Rollback();
              throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
            }
          }
        }
        catch (OracleException ex)
        {
          // This catches Oracle errors from opening the connection or beginning the transaction.
          // Errors from inside the transaction arrive here already wrapped as DatabaseException,
          // so they pass through unchanged.
          throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
        }
        catch (InvalidOperationException ex)
        {
          // An InvalidOperationException raised inside the transaction block skips the explicit
          // Rollback above and is only wrapped here.
          throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
        }
      }
      // The lower bound is one below the smallest tracked value: tracked values 42 and 45 return
      // (41, 45).
      return new DatabaseIdInfo(minDatabaseId - 1, maxDatabaseId);
    }

    public DatabaseResultList<IAlarmReport> GetAlarmReports(IConfiguration configuration, long reportStopId, int maxResults)
    {
      // This overload pages by stop id and result limit, with no period and no kind filter.
      return SelectAlarmReports(configuration, null, AnalysisType.None, false, reportStopId, maxResults);
    }

    public DatabaseResultList<IAlarmReport> GetAlarmReports(IConfiguration configuration, IPeriod period)
    {
      // This overload filters by period only, passing no kind and no paging values.
      return SelectAlarmReports(configuration, period, AnalysisType.None, false, null, null);
    }

    public DatabaseResultList<IAlarmReport> GetAlarmReports(IConfiguration configuration, IPeriod period, AnalysisType kind)
    {
      // Only this overload passes true together with a real kind. The other overloads pass
      // AnalysisType.None and false.
      return SelectAlarmReports(configuration, period, kind, true, null, null);
    }

    #endregion AlarmReport
    #region DeviceEvent

    /// <summary>
    /// Stores all events which couldn't be found in the database during a synchronization.
    /// </summary>
    public DatabaseIdInfo StoreIfNewDeviceEvents(long configurationId, IList<IDeviceEvent> deviceEvents)
    {
      // This uses the same sentinel scheme as alarm reports, but here the range covers ids of
      // newly inserted device events.
      long minDatabaseId = Int64.MaxValue;
      long maxDatabaseId = -1;

      if (deviceEvents == null)
      {
        throw new ArgumentNullException(@"deviceEvents");
      }

      using (var connection = _factory.Create(true))
      {
        try
        {
          OracleConnection conn = connection.Open();
          using (OracleTransaction transaction = conn.BeginTransaction(IsolationLevel.ReadCommitted))
          {
            try
            {
              using (OracleCommand command = conn.CreateCommand())
              {
                command.Transaction = transaction;

                // Do not insert concurrently into the device event table to avoid duplicates.
                command.CommandText = Properties.ORResources.Sql_LockDeviceEventsTable;
                // Without this lock, two concurrent synchronizations could both miss the same
                // event under ReadCommitted and insert it twice.
                command.ExecuteNonQuery();

                foreach (IDeviceEvent deviceEvent in deviceEvents)
                {
                  // The checksum is computed for every event but bound only on the insert path.
                  // The existence checks below do not compare it.
                  int crc = Checksum.CalculateChecksum(deviceEvent);

                  // User-text events also match on their text, so two entries with the same
                  // timestamp and sequence number are separate events when their texts differ.
                  if (deviceEvent.EventCategory == DeviceEventCategoryType.UserText)
                  {
                    command.CommandText = Properties.ORResources.Sql_SelectDeviceEventIdWithEventText;
                    command.Parameters.Clear();
                    command.Parameters.Add(":configurationRef", configurationId);
                    command.Parameters.Add(":timeStamp", deviceEvent.TimeStamp);
                    // In the default unchecked context this cast keeps only the low 16 bits: 40000
                    // becomes -25536. The lookup and the insert use the same cast, so they stay
                    // consistent.
                    command.Parameters.Add(":seqNumber", (short)deviceEvent.SeqNumber);
                    // An explicit NVarchar2 type binds the text as Unicode rather than letting the
                    // provider infer the type.
                    command.Parameters.Add(":eventText", OracleDbType.NVarchar2, deviceEvent.EventText, ParameterDirection.Input);
                    command.Parameters.Add(":dataIntegrity", (byte)deviceEvent.DataIntegrity);
                  }
                  else
                  {
                    command.CommandText = Properties.ORResources.Sql_SelectDeviceEventId;
                    command.Parameters.Clear();
                    command.Parameters.Add(":configurationRef", configurationId);
                    command.Parameters.Add(":timeStamp", deviceEvent.TimeStamp);
                    command.Parameters.Add(":seqNumber", (short)deviceEvent.SeqNumber);
                    command.Parameters.Add(":dataIntegrity", (byte)deviceEvent.DataIntegrity);
                  }

                  using (var dataSet = new DataSet())
                  {
                    dataSet.Locale = CultureInfo.InvariantCulture;
                    using (var adapter = new OracleDataAdapter(command))
                      adapter.Fill(dataSet);

                    // An existing event gets its stored id written back, so callers see an id on
                    // every event. Only inserted events affect min and max.
                    if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                    {
                      // This event already exists.
                      DataRow row = dataSet.Tables[0].Rows[0];
                      deviceEvent.DatabaseId = Convert.ToInt64(row["id"], CultureInfo.InvariantCulture);
                    }
                    else
                    {
                      command.CommandText = Properties.ORResources.Sql_InsertDeviceEvent;
                      command.Parameters.Clear();
                      command.Parameters.Add(":configurationRef", configurationId);
                      command.Parameters.Add(":timeStamp", deviceEvent.TimeStamp);
                      // The offset is stored as TimeSpan ticks of 100 ns. An offset of +01:00 is
                      // stored as 36,000,000,000.
                      command.Parameters.Add(":timeStampOffset", deviceEvent.TimeStampOffset.Ticks);
                      command.Parameters.Add(":seqNumber", (short)deviceEvent.SeqNumber);
                      command.Parameters.Add(":eventCategory", (byte)deviceEvent.EventCategory);
                      command.Parameters.Add(":eventText", OracleDbType.NVarchar2, deviceEvent.EventText, ParameterDirection.Input);
                      command.Parameters.Add(":eventFlags", (byte)deviceEvent.Flags);
                      // A null user id or user name is stored as an empty string, while the event
                      // text is passed through as it is.
                      command.Parameters.Add(":userId", OracleDbType.NVarchar2, deviceEvent.UserId ?? String.Empty, ParameterDirection.Input);
                      command.Parameters.Add(":userName", OracleDbType.NVarchar2, deviceEvent.UserName ?? String.Empty, ParameterDirection.Input);
                      command.Parameters.Add(":dataIntegrity", (byte)deviceEvent.DataIntegrity);
                      command.Parameters.Add(":crc", crc);

                      // This output parameter is added after all inputs, matching positional
                      // binding. After execution it holds the new row's id, which is converted to
                      // long below.
                      using (var param = new OracleParameter
                                   {
                                     DbType = DbType.Decimal,
                                     Direction = ParameterDirection.Output
                                   })
                      {
                        command.Parameters.Add(param);

                        command.ExecuteNonQuery();

                        deviceEvent.DatabaseId = Convert.ToInt64(param.Value, CultureInfo.InvariantCulture);
                        if (maxDatabaseId < deviceEvent.DatabaseId)
                        {
                          maxDatabaseId = deviceEvent.DatabaseId;
                        }
                        if (deviceEvent.DatabaseId < minDatabaseId)
                        {
                          minDatabaseId = deviceEvent.DatabaseId;
                        }
                      }

                      // The child rows need the parent's new id, so they are written only after
                      // the output parameter is read. Events that already existed get no child
                      // rows here.
                      if (deviceEvent.AdditionalEventInfo != null)
                      {
                        command.CommandText = Properties.ORResources.Sql_InsertAdditionalEventInfo;
                        command.Parameters.Clear();
                        command.Parameters.Add(":deviceEventRef", deviceEvent.DatabaseId);
                        command.Parameters.Add(":flags", deviceEvent.AdditionalEventInfo.Flags);
                        command.Parameters.Add(":channelNumber", deviceEvent.AdditionalEventInfo.ChannelNumber);
                        command.Parameters.Add(":startTime", deviceEvent.AdditionalEventInfo.StartTime);
                        command.Parameters.Add(":startTimeOffset", deviceEvent.AdditionalEventInfo.StartTimeOffset.Ticks);
                        command.Parameters.Add(":duration", (decimal)deviceEvent.AdditionalEventInfo.Duration);
                        // The float and double values go through DatabaseHelper conversions to
                        // integer types before binding.
                        command.Parameters.Add(":highValue", DatabaseHelper.FloatToInt(deviceEvent.AdditionalEventInfo.HighValue));
                        command.Parameters.Add(":highValueDimension", deviceEvent.AdditionalEventInfo.HighValueDimension);
                        command.Parameters.Add(":amount", DatabaseHelper.DoubleToLong(deviceEvent.AdditionalEventInfo.Amount));
                        command.Parameters.Add(":amountDimension", OracleDbType.NVarchar2, deviceEvent.AdditionalEventInfo.AmountDimension, ParameterDirection.Input);
                        command.Parameters.Add(":crc", Checksum.CalculateChecksum(deviceEvent.AdditionalEventInfo));
                        command.ExecuteNonQuery();
                      }

                      // Calibration details are optional, and an event may carry both this and
                      // additional event info.
                      IAdditionalCalibrationInfo additionalCalibrationInfo = deviceEvent.AdditionalCalibrationInfo;
                      if (additionalCalibrationInfo != null)
                      {
                        command.CommandText = Properties.ORResources.SqlInsertAdditionalCalibrationInfo;
                        command.Parameters.Clear();
                        command.Parameters.Add(":deviceEventRef", deviceEvent.DatabaseId);
                        command.Parameters.Add(":deviceTag", OracleDbType.NVarchar2, additionalCalibrationInfo.DeviceTag, ParameterDirection.Input);
                        command.Parameters.Add(":serialNumber", OracleDbType.NVarchar2, additionalCalibrationInfo.SerialNumber, ParameterDirection.Input);
                        command.Parameters.Add(":deviceName", OracleDbType.NVarchar2, additionalCalibrationInfo.DeviceName, ParameterDirection.Input);
                        command.Parameters.Add(":orderCode", OracleDbType.NVarchar2, additionalCalibrationInfo.OrderCode, ParameterDirection.Input);
                        command.Parameters.Add(":temperatureUnit", (int)additionalCalibrationInfo.TemperatureUnit);
                        command.Parameters.Add(":decimalPlaces", additionalCalibrationInfo.Decimal);
                        command.Parameters.Add(":operationHours", (decimal)additionalCalibrationInfo.OperationHour);
                        command.Parameters.Add(":referenceTemperature", DatabaseHelper.FloatToInt(additionalCalibrationInfo.ReferenceTemperatur));
                        command.Parameters.Add(":measuredTemperature", DatabaseHelper.FloatToInt(additionalCalibrationInfo.MeasuredTemperatur));
                        command.Parameters.Add(":deviation", DatabaseHelper.FloatToInt(additionalCalibrationInfo.Deviation));
                        command.Parameters.Add(":uncertainty", DatabaseHelper.FloatToInt(additionalCalibrationInfo.Uncertainty));
                        command.Parameters.Add(":adjustment", DatabaseHelper.FloatToInt(additionalCalibrationInfo.Adjustment));
                        command.Parameters.Add(":lowerAlarmLimit", DatabaseHelper.FloatToInt(additionalCalibrationInfo.LowerAllowedDeviationLimit));
                        command.Parameters.Add(":upperAlarmLimit", DatabaseHelper.FloatToInt(additionalCalibrationInfo.UpperAllowedDeviationLimit));
                        command.Parameters.Add(":lowerWarningValue", DatabaseHelper.FloatToInt(additionalCalibrationInfo.LowerWarningValue));
                        command.Parameters.Add(":upperWarningValue", DatabaseHelper.FloatToInt(additionalCalibrationInfo.UpperWarningValue));
                        command.Parameters.Add(":assessment", (int)additionalCalibrationInfo.Assessment);
                        command.Parameters.Add(":calibrationId", (decimal)additionalCalibrationInfo.CalibrationId);
                        command.Parameters.Add(":status", (int)additionalCalibrationInfo.Status);
                        command.Parameters.Add(":certificateNumber", OracleDbType.NVarchar2, additionalCalibrationInfo.CertificateNumber, ParameterDirection.Input);
                        // The checksum sits between certificate number and extended order code.
                        // With positional binding, the SQL placeholders must follow this exact
                        // order.
                        command.Parameters.Add(":crc", Checksum.CalculateChecksum(additionalCalibrationInfo));
                        command.Parameters.Add(":extendedOrderCode", OracleDbType.NVarchar2, additionalCalibrationInfo.ExtendedOrderCode, ParameterDirection.Input);
                        command.Parameters.Add(":ehOrderNumber", OracleDbType.NVarchar2, additionalCalibrationInfo.EhOrderNumber, ParameterDirection.Input);
                        command.Parameters.Add(":customerOrderNumber", OracleDbType.NVarchar2, additionalCalibrationInfo.CustomerOrderNumber, ParameterDirection.Input);
                        command.Parameters.Add(":buildInCeramicReference", OracleDbType.NVarchar2, additionalCalibrationInfo.BuildInCeramicReference, ParameterDirection.Input);
                        command.ExecuteNonQuery();
                      }
                    }
                  }
                }

                // Events, additional info and calibration rows commit together. The ids already
                // assigned to events are valid only once this succeeds.
                transaction.Commit();
              }
            }
            catch (OracleException ex)
            {
              // Rollback also discards ids already written back onto events earlier in the list,
              // yet those objects keep the values set on them.
              transaction.Rollback();
              throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
            }
          }
        }
        catch (OracleException ex)
        {
          throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
        }
        catch (InvalidOperationException ex)
        {
          throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
        }
      }
      // Ids 100 through 104 inserted return (99, 104). If only existing events were found, the
      // result is (Int64.MaxValue - 1, -1).
      return new DatabaseIdInfo(minDatabaseId - 1, maxDatabaseId);
    }

    /// <summary>
    /// Loads a certain amount of device events younger than an event.
    /// </summary>
    /// <param name="configDatabaseId">Database ID of the latest corresponding device configuration.</param>
    /// <param name="maxResults">Maximum count of device events to return.</param>
    public DatabaseResultList<IDeviceEvent> GetDeviceEvents(long configDatabaseId, long eventStopId, Int32 maxResults)
    {
      // Wrapping the id in a new Configuration with only DatabaseId set lets callers holding just
      // the id use the configuration-based overload.
      var configuration = new Configuration() { DatabaseId = configDatabaseId };
      return GetDeviceEvents(configuration, null, eventStopId, maxResults);
    }

    public DatabaseResultList<IDeviceEvent> GetDeviceEvents(IConfiguration config, DateTime startTime, DateTime stopTime)
    {
      // The period comes from the two times, with no stop id and no result limit.
      return GetDeviceEvents(config, new Period(startTime, stopTime), null, null);
    }

    public DatabaseResultList<IDeviceEvent> GetDeviceEvents(IConfiguration config, IPeriod timeslot, int maxResults)
    {
      // This pairs the timeslot with a result limit and no stop id.
      return GetDeviceEvents(config, timeslot, null, maxResults);
    }

    #endregion DeviceEvent
    #endregion IMeasurementDatabaseLayer Members

  }
}
